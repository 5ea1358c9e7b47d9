namespace ServiceLib.Entity
{
    /// <summary>
    /// A return-visit assessment sent to the group platform (eval/submit).
    /// </summary>
    public class SR_Service_Asses_LS
    {
        public string taskId { get; set; }

        public int type { get; set; }

        public string assesScore { get; set; }

        public string assesContent { get; set; }

        public string assesTime { get; set; }
    }
}
