/*
 * Carries a fitment application posted from the mobile side. Every date is kept as text, so
 * nothing here checks or parses it.
 */
namespace WyglClass.Tenement
{
    /// <summary>
    /// A fitment (decoration) application as the mobile side posts it (JSON) to FitmentInfo.
    /// </summary>
    public class EntityFitmentInfo
    {
        public string FitmentName { get; set; }
        public string CustomerID { get; set; }
        public string MainDataCode { get; set; }
        public long FitmentID { get; set; }
        public string ApplyDate { get; set; }
        public string AuditDate { get; set; }
        public string BeginDate { get; set; }
        public string EndDate { get; set; }
        /// <summary>
        /// The int and long members hold 0 unless they are set.
        /// </summary>
        public int ProcessState { get; set; }
        public int RoomStatus { get; set; }
        public string CheckDate { get; set; }
        public int DbID { get; set; }
        public string Remark { get; set; }
        public string CancelRemark { get; set; }
        public string SuggestR { get; set; }
        public long UserID { get; set; }
    }
}
