/*
 * Carries one week of a user's plan for data-contract serialization. It holds current-week and
 * future-week flags; the year, month and week number; the chosen week's date range; and the range
 * of the week containing the system date. It also holds topic lists for this week and the previous
 * week.
 */
using System;
using System.Web;
using System.Runtime.Serialization;
using COSystemLib.Base;

namespace SydeBex.Entity.OfficeManagement.ProjectManager
{
    /// <summary>
    /// Every member is optional on input, so absent ints stay 0, absent dates stay
    /// DateTime.MinValue, and the two NSList&lt;WeekPlanTopicE&gt; lists stay null. IsCurrWeek and
    /// IsFutureWeek are ints rather than booleans, so producer and consumer must agree on their
    /// values.
    /// </summary>
    [DataContract()]
    public class WeekPlanE : NSEntityBase
    {
        /// <summary>
        /// 是否是当前周
        /// </summary>
        [DataMember(IsRequired = false, Name = "IsCurrWeek")]
        public int IsCurrWeek { get; set; }

        /// <summary>
        /// 是否是未来周
        /// </summary>
        [DataMember(IsRequired = false, Name = "IsFutureWeek")]
        public int IsFutureWeek { get; set; }

        /// <summary>
        /// 年份
        /// </summary>
        [DataMember(IsRequired = false, Name = "Year")]
        public int Year { get; set; }

        /// <summary>
        /// 月份
        /// </summary>
        [DataMember(IsRequired = false, Name = "Month")]
        public int Month { get; set; }

        /// <summary>
        /// 周次
        /// </summary>
        [DataMember(IsRequired = false, Name = "Week")]
        public int Week { get; set; }

        /// <summary>
        /// 本周开始日期
        /// </summary>
        [DataMember(IsRequired = false, Name = "BeginDate")]
        public DateTime BeginDate { get; set; }

        /// <summary>
        /// 本周结束日期
        /// </summary>
        [DataMember(IsRequired = false, Name = "EndDate")]
        public DateTime EndDate { get; set; }

        /// <summary>
        /// 系统日期所在周的开始时间
        /// </summary>
        [DataMember(IsRequired = false, Name = "CurrWeekBeginDate")]
        public DateTime CurrWeekBeginDate { get; set; }

        /// <summary>
        /// 系统日期所在周的结束时间
        /// </summary>
        [DataMember(IsRequired = false, Name = "CurrWeekEndDate")]
        public DateTime CurrWeekEndDate { get; set; }

        /// <summary>
        /// 本周计划
        /// </summary>
        [DataMember(IsRequired = false, Name = "WeekPlan")]
        public NSList<WeekPlanTopicE> WeekPlan { get; set; }

        /// <summary>
        /// 上周计划
        /// </summary>
        [DataMember(IsRequired = false, Name = "PrevWeekPlan")]
        public NSList<WeekPlanTopicE> PrevWeekPlan { get; set; }
    }
}
