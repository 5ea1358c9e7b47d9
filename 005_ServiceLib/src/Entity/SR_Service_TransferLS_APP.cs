using System;

namespace ServiceLib.Entity
{
    /// <summary>
    /// The app's request to transfer a service request to the group platform; each property goes to Services_TransferToLS by its name.
    /// </summary>
    public class SR_Service_TransferLS_APP
    {
        public long ID { get; set; }

        public string Reason { get; set; }

        public long UserID { get; set; }
    }
}
