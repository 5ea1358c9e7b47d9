namespace ServiceLib.Entity
{
    /// <summary>
    /// The real-estate platform's answer: code 200 for success, and its message.
    /// </summary>
    public class SR_Service_PostToGX_Req
    {
        public int code { get; set; }

        public string message { get; set; }
    }
}
