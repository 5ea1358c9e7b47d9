/*
 * Base for the statistics entities, carrying period dates, a parameter string and two keyed
 * dictionaries that subclasses use to store figures (Value) and display names (Label).
 */
using System.Collections.Generic;

namespace ObteLix.BI.NewBI.Entity
{
    public class BaseEntity
    {
        /// <summary>
        /// 当前时间日期:年月，年月日，看具体实现
        /// </summary>
        public System.DateTime SummaryDate { get; set; }

        /// <summary>
        /// 当月父对象最小日期(十五号一样的)
        /// </summary>
        public System.DateTime SummaryMonthDate { get; set; }

        /// <summary>
        /// 对应数据,数据对应的单位中文名，由页面指定类型
        /// </summary>
        public Dictionary<string, object> Value { get; set; }

        /// <summary>
        /// 对应Value的标签
        /// </summary>
        public Dictionary<string, string> Label { get; set; }

        /// <summary>
        /// 对应方法的参数
        /// </summary>
        public string FuncParam { get; set; }

        /// <summary>
        /// Both dictionaries are created here, so subclass setters can write at once; getters still
        /// throw until their key is set.
        /// </summary>
        public BaseEntity()
        {
            Value = new Dictionary<string, object>();
            Label = new Dictionary<string, string>();
        }
    }
}
