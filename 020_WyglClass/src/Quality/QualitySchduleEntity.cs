/*
 * Carries one quality-check schedule row between the data layer and its callers, with no logic of
 * its own. Beside most stored IDs it holds the display name the queries join in: standard, house,
 * department, schedule user, and creating and updating users. ScheduleScaleName likewise sits
 * beside ScheduleScale. The dates are DateTime values, so one that is never set reads as
 * DateTime.MinValue rather than null.
 */
using System;

namespace WyglClass.Quality
{
    /// <summary>
    /// A quality-check schedule (Quality_QualitySchdule) with the names QualitySchdule's queries
    /// join in.
    /// </summary>
    public class QualitySchduleEntity
    {
        public long ID { get; set; }
        public long StandardID { get; set; }
        public string StandardName { get; set; }
        public long PrecinctID { get; set; }
        public string HouseName { get; set; }
        /// <summary>
        /// DepartmentID is a string, unlike the long IDs beside it, so compare it as text.
        /// </summary>
        public string DepartmentID { get; set; }
        public string DepartmentName { get; set; }
        public string SchduleName { get; set; }
        public byte CheckLayer { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public DateTime SchduleMonth { get; set; }
        public DateTime SchduleDate { get; set; }
        public long SchduleUserID { get; set; }
        public string SchduleUserName { get; set; }
        public string Remark { get; set; }
        public long CreateUserID { get; set; }
        public string CreateUserName { get; set; }
        public DateTime CreateDate { get; set; }
        public long UpdateUserID { get; set; }
        public string UpdateUserName { get; set; }
        public DateTime UpdateDate { get; set; }
        public byte IsCreate { get; set; }
        public string SchduleRule { get; set; }
        public int ScheduleScale { get; set; }
        public string ScheduleScaleName { get; set; }
        public int IsNewMode { get; set; }
        public int WeekDayInterval { get; set; }
        public decimal ComPercent { get; set; }
    }
}
