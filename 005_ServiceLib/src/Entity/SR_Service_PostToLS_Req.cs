namespace ServiceLib.Entity
{
    /// <summary>
    /// The group platform's answer: resultCode "0" for success, its message, and its data (the platform's ticket ID on submit).
    /// </summary>
    public class SR_Service_PostToLS_Req
    {
        public string resultCode { get; set; }

        public string resultMsg { get; set; }

        public object data { get; set; }
    }
}
