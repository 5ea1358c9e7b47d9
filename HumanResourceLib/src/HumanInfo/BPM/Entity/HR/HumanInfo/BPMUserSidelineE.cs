/*
 * Holds the fields of a side-post process from the BPM as plain settable properties, with no
 * checks or defaults of its own.
 */
namespace HumanResourceLib.HumanInfo.BPM.Entity.HR.HumanInfo
{
    /// <summary>A side-post process sent by the BPM (form ygjz).</summary>
    public class BPMUserSidelineE
    {
        public string BPMType { get; set; }
        public string InstanceID { get; set; }
        public int ActionCode { get; set; }
        public string CreateUserID { get; set; }
        public string TaskCode { get; set; }
        /// <summary>
        /// Left unset, UserID stays 0 and ChangeDate stays DateTime.MinValue, while the strings
        /// stay null.
        /// </summary>
        public long UserID { get; set; }
        public string UserName { get; set; }
        public string DepartmentID { get; set; }
        public string Post { get; set; }
        public System.DateTime ChangeDate { get; set; }
        public string Remark { get; set; }
    }
}
