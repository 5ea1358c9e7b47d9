/*
 * Holds a user's ID, name and account with four nullable decimal amounts.
 */
namespace SydeBex.Entity.HR.WorkCheck
{
    public class HR_WorkCheckYearByAccountForReponse
    {
        public long UserID { get; set; }
        public string UserName { get; set; }
        public string Account { get; set; }
        /// <summary>
        /// Nullable, so a missing amount stays null instead of reading as 0.
        /// </summary>
        public decimal? LastSum { get; set; }
        public decimal? LeftHoliday { get; set; }
        public decimal? AbsentDays { get; set; }
        public decimal? LaterDays { get; set; }
    }
}
