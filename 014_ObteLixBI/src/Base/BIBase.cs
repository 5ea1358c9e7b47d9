/*
 * Base class giving the business-scale data classes two helpers. GetIndexType reads one parameter
 * type from System_ParamValue into a name-to-value map. ConditionToDict unpacks the encoded filter
 * strings that subclasses such as PrecinctDetail receive.
 */
using System;
using System.Collections.Generic;
using COSystemLib.Base;
using System.Data.SqlClient;
using System.Data;

namespace ObteLix.BI.Base
{
    public class BIBase
    {
        /// <summary>
        /// 获取系统参数指标-类型
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, int> GetIndexType()
        {
            Dictionary<string, int> dict = new Dictionary<string, int>();

            string strSql = "SELECT * FROM dbo.System_ParamValue WHERE ParamTypeID = 30320015";
            DataTable dt = new DataTable();
            // Uses the Query overload without a connection argument, unlike the warehouse queries
            // that pass one built from DwConnectionString.
            COSystemLib.DataSource.Query(strSql, null, dt);

            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    string paramValueName = dt.Rows[i]["ParamValueName"].ToString();
                    int paramValue = PublicFuction.CNullToInt(dt.Rows[i]["ParamValue"]);
                    // Indexer assignment lets a repeated ParamValueName overwrite the earlier
                    // value instead of throwing.
                    dict[paramValueName] = paramValue;
                }
            }
            return dict;
        }

        #region 解析接收的条件
        /// <summary>
        /// 将条件转换为字典集合
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        protected Dictionary<string, string> ConditionToDict(string condition)
        {
            Dictionary<string, string> dictCondition = null;
            if (!string.IsNullOrEmpty(condition))
            {
                dictCondition = new Dictionary<string, string>();
                // Example: "RegionID∝3§ManageState∝1§" gives {RegionID: "3", ManageState: "1"} and
                // skips the empty trailing piece. A repeated key keeps its last value, and a piece
                // without ∝ makes unitCons[1] throw IndexOutOfRangeException.
                string[] conditions = condition.Split(new char[] { '§' });
                for (int i = 0; i < conditions.Length; i++)
                {
                    if (!string.IsNullOrEmpty(conditions[i]))
                    {
                        string[] unitCons = conditions[i].Split(new char[] { '∝' });
                        dictCondition[unitCons[0]] = unitCons[1];
                    }
                }
            }
            // Null, not an empty dictionary, when condition is null or empty.
            return dictCondition;
        }
        #endregion
    }
}
