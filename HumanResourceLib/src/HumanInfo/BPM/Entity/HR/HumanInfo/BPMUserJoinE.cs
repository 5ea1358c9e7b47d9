using System.Collections;

namespace HumanResourceLib.HumanInfo.BPM.Entity.HR.HumanInfo
{
    /// <summary>A hiring process sent by the BPM (form ygrz). SalaryBaseStr holds name=value pairs; SalaryBaseList and UserHashtable hold them as name=NewSalaryN and NewSalaryN=value.</summary>
    public class BPMUserJoinE
    {
        public string BPMType { get; set; }
        public string InstanceID { get; set; }
        public int ActionCode { get; set; }
        public string CreateUserID { get; set; }
        public int IsVerify { get; set; }
        public string SalaryBaseStr { get; set; }
        public string SalaryBaseList { get; set; }
        public Hashtable UserHashtable { get; set; }
    }
}
