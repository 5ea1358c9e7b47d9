/*
 * Records the outcome of one charge reminder follow-up, keyed by ChargeReminderLetterID, with the
 * operator, progress, result, rejection reason, follow date, handling user and attached files.
 */
using System;
using System.Web;



namespace SydeBex.Entity.Charge
{
    public class ChargeReminderSaveE
    {




        public long ChargeReminderLetterID { get; set; }


        public DateTime OperatorDate { get; set; }


        public long UserID { get; set; }


        public string UserName { get; set; }


        /// <summary>
        /// Each coded field has a matching Name string, and nothing here keeps a code and its name
        /// in step, so both must be set together.
        /// </summary>
        public int ProgressStatus { get; set; }


        public string ProgressStatusName { get; set; }


        public int ReminderResult { get; set; }


        public string ReminderResultName { get; set; }


        public int RejectReasonType { get; set; }


        public string RejectReasonTypeName { get; set; }


        public string DetailReason { get; set; }


        public string FollowDate { get; set; }


        public long DealUserID { get; set; }


        public string Remark { get; set; }


        public long FileID { get; set; }


        public int FileCount { get; set; }


    }
}
