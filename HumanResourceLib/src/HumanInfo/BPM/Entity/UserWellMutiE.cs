namespace HumanResourceLib.HumanInfo.BPM.Entity
{
    /// <summary>Salary bases to set for a user from a date; IsVerify 1 only checks them. BusinessName and GradeLevelName stand for the post and grade where the user gives none.</summary>
    public class UserWellMutiE
    {
        public long UserID { get; set; }
        public string StartDate { get; set; }
        public int IsVerify { get; set; }
        public string BusinessName { get; set; }
        public string GradeLevelName { get; set; }
        public UserWellArrE[] WellArray { get; set; }
    }
}
