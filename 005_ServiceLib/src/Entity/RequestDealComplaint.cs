using System;
using COSystemLib.Base;

namespace ServiceLib.Entity
{
    /// <summary>
    /// The app's request to deal with a complaint: the request, who answers it and what was found on the spot.
    /// </summary>
    public class RequestDealComplaint : NSEntityBase
    {
        public long BusinessID { get; set; }

        public long BackOrderUserID { get; set; }

        public string SpotCircs { get; set; }
    }
}
