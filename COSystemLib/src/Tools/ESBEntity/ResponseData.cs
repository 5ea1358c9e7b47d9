using System.Collections.Generic;

namespace COSystemLib.Tools.ESBEntity
{
    /// <summary>The body of an answer to the service bus: code, message and the records found.</summary>
    public class ResponseData
    {
        /// <summary>"1000" for success, "-1000" for a failure.</summary>
        public string NWRespCode { get; set; }

        public string NWErrMsg { get; set; }

        public int RecordCount { get; set; }

        /// <summary>The total over all pages, given by the caller.</summary>
        public int TotalRecordCount { get; set; }

        public List<object> Record { get; set; }
    }
}
