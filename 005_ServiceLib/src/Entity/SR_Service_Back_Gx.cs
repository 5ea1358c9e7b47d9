namespace ServiceLib.Entity
{
    /// <summary>
    /// A service request transferred to the real-estate platform.
    /// </summary>
    public class SR_Service_Back_Gx
    {
        public string id { get; set; }

        public string code { get; set; }

        public string cause { get; set; }

        public string remark { get; set; }

        public long timeStamp { get; set; }
    }
}
