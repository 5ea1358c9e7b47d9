// Stand-in for WyglClass.Charge.MeterSync, the client of the smart-meter platform (meter readings,
// meter prices). No platform is reachable from here: nothing is read, and a price is not set.
using System;

namespace WyglClass.Charge
{
    public class MeterSync
    {
        /// <summary>Fetches the meters' readings from the platform; false when none were synchronised.</summary>
        public bool SyncMeterData(int isUsingDBAccess = 0)
        {
            return false;
        }

        /// <summary>Sends the price of a house meter to the platform.</summary>
        public void SetMeterPrice(long houseMeterID)
        {
            throw new InvalidOperationException("No meter platform is reachable: the price of meter " + houseMeterID + " was not set");
        }
    }
}
