using System;

namespace ProjectManagerLib.WeekPlan.Entity
{
    /// <summary>A week plan (Project_WeekPlan) as a to-read item: whose, which week, when it was made.</summary>
    public class PlanEntity
    {
        public long ID { get; set; }

        /// <summary>"{UserName}{Month}月第{WeekIndex}周计划"</summary>
        public string Title { get; set; }

        public string UserName { get; set; }

        public DateTime CreateDateTime { get; set; }
    }
}
