namespace HumanResourceLib.HumanInfo.BPM.Entity
{
    /// <summary>Which salary base of which user to read.</summary>
    public class UserWellE
    {
        public long UserID { get; set; }
        public string WellName { get; set; }
    }
}
