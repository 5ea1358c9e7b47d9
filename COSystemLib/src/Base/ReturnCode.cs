using System;

namespace COSystemLib.Base
{
    /// <summary>
    /// What a data or business call answers: a code (100 or another non-negative value for success,
    /// negative for failure) and a summary text.
    /// </summary>
    [Serializable]
    public class ReturnCode
    {
        public ReturnCode()
        {
            Summary = string.Empty;
        }

        public ReturnCode(int code, string summary)
        {
            Code = code;
            Summary = summary;
        }

        public int Code { get; set; }

        public string Summary { get; set; }

        public string Message
        {
            get { return Summary; }
            set { Summary = value; }
        }

        public override string ToString()
        {
            return Code + "|" + Summary;
        }
    

        /// <summary>What the call gives back besides its code (a new id, a bill number, ...).</summary>
        public object ReturnData { get; set; }
    }
}
