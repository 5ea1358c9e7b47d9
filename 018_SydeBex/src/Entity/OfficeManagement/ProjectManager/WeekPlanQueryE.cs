/*
 * Identifies which week plan to fetch: the owning user, the plan and planning-table IDs, and the
 * year, month and week.
 */
using System.Web;
using System.Runtime.Serialization;

namespace SydeBex.Entity.OfficeManagement.ProjectManager
{
    /// <summary>
    /// Every member except CalcWeekFlag is IsRequired, so DataContractSerializer throws when one is
    /// missing; CalcWeekFlag may be absent and then reads 0. No Order is given, so members are
    /// serialized alphabetically by name.
    /// </summary>
    [DataContract()]
    public class WeekPlanQueryE
    {
        /// <summary>
        /// 周计划所属用户ID
        /// </summary>
        [DataMember(IsRequired = true, Name = "UserID")]
        public long UserID { get; set; }

        /// <summary>
        /// 周计划ID
        /// </summary>
        [DataMember(IsRequired = true, Name = "ID")]
        public long ID { get; set; }
        
        /// <summary>
        /// 计划表ID
        /// </summary>
        [DataMember(IsRequired = true, Name = "PlanningID")]
        public long PlanningID { get; set; }

        /// <summary>
        /// 年
        /// </summary>
        [DataMember(IsRequired = true, Name = "Year")]
        public int Year { get; set; }

        /// <summary>
        /// 月
        /// </summary>
        [DataMember(IsRequired = true, Name = "Month")]
        public int Month { get; set; }

        /// <summary>
        /// 周
        /// </summary>
        [DataMember(IsRequired = true, Name = "Week")]
        public int Week { get; set; }

        /// <summary>
        /// 计算周次标识
        /// </summary>
        [DataMember(IsRequired = false, Name = "CalcWeekFlag")]
        public int CalcWeekFlag { get; set; }
    }
}
