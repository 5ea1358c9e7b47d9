using System;
using COSystemLib.Base;

namespace ServiceLib.Entity
{
    /// <summary>
    /// The attachment groups of a service request asked for by the app: how many, and their FileIDs (comma-separated).
    /// </summary>
    public class ServiceFile : NSEntityBase
    {
        public int FileCount { get; set; }

        public string FileID { get; set; }
    }
}
