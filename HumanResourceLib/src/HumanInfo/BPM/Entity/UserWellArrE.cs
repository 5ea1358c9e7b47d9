namespace HumanResourceLib.HumanInfo.BPM.Entity
{
    /// <summary>One salary base to set: its id, its name and the value as text.</summary>
    public class UserWellArrE
    {
        public long WellID { get; set; }
        public string WellName { get; set; }
        public string WellValue { get; set; }
    }
}
