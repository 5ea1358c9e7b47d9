namespace ServiceLib.Entity
{
    /// <summary>
    /// A failed worksheet sent back to the group platform for resubmission.
    /// </summary>
    public class SR_Service_Back_Ls
    {
        public long workSheetId { get; set; }

        public string remark { get; set; }

        public int workSubject { get; set; }

        public int appUDID { get; set; }
    }
}
