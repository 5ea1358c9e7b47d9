

namespace ProjectManagerLib.WeekPlan.Entity
{
    /// <summary>A user whose week plan the current user may see, with that week's plan state.</summary>
    public class ShareUserEntity
    {
        public string DepartmentID { get; set; }

        public string DepartmentName { get; set; }

        public long UserID { get; set; }

        public string UserName { get; set; }

        /// <summary>The status of the user's plan for the week; 0 when there is none.</summary>
        public int PlanStatus { get; set; }

        /// <summary>Whether the current user has viewed that plan.</summary>
        public bool HasView { get; set; }
    }
}
