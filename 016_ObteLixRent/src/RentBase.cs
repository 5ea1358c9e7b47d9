/*
 * Base class that gives the rent classes ConditionToDict, which parses §-separated key∝value
 * strings into a dictionary.
 */
using System;
using System.Collections.Generic;

namespace ObteLix.Rent
{
    /// <summary>
    /// 租赁管理系统基类
    /// </summary>
    public class RentBase
    {
        /// <summary>
        /// 将条件参数转为键值对
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        protected Dictionary<string, string> ConditionToDict(string condition)
        {
            // Null or empty input returns null, not an empty dictionary, so callers must handle
            // that case themselves.
            Dictionary<string, string> dt = null;
            //解析条件参数
            if (!string.IsNullOrEmpty(condition))
            {
                dt = new Dictionary<string, string>();
                string[] cs = condition.Split('§');
                for (int i = 0; i < cs.Length; i++)
                {
                    if (!string.IsNullOrEmpty(cs[i]))
                    {
                        string[] sl = cs[i].Split('∝');
                        // Each non-empty segment must contain ∝, or sl[1] is out of range. Text
                        // after a second ∝ is dropped, and a repeated key keeps its last value;
                        // e.g. "A∝1§§A∝2" gives {A: "2"}.
                        dt[sl[0]] = sl[1];
                    }
                }
            }
            return dt;
        }


    }
}
