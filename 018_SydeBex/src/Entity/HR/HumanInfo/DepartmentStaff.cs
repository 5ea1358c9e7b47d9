namespace SydeBex.Entity.HR.HumanInfo
{
    /// <summary>
    /// 部门人数统计
    /// </summary>
    public class DepartmentStaff:COSystemLib.Base.NSEntityBase
    {
        /// <summary>
        /// 部门ID
        /// </summary>
        private long _DepartmentID;
        /// <summary>
        /// 部门人数
        /// </summary>
        private long _StaffCount;
        /// <summary>
        /// 部门ID
        /// </summary>
        public long DepartmentID
        {
            // This department ID is a long, while the HR records hold department IDs as strings.
            // Convert before matching the two.
            get { return _DepartmentID; }
            set { _DepartmentID = value; }
        }
        /// <summary>
        /// 部门人数
        /// </summary>
        public long StaffCount
        {
            // The count is a long and reads 0 until it is set, so 0 cannot tell an empty
            // department from a missing value.
            get { return _StaffCount; }
            set { _StaffCount = value; }
        }
    }
}
