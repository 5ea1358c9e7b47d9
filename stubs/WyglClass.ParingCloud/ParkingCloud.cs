// Stand-in for WyglClass.ParingCloud.ParkingCloud, the client of the car-park platform (car fees,
// paid orders, the barriers it opens). No platform is reachable from here, so each call fails
// the way a call to an unreachable platform does.
using System;

namespace WyglClass.ParingCloud
{
    public class ParkingCloud
    {
        /// <summary>Tells the car-park platform that the order is paid, so the car may leave.</summary>
        public void NotifyOrderStatusToParking(string orderNo)
        {
            throw new InvalidOperationException("No car-park platform is reachable: order " + orderNo + " was not notified");
        }
    }
}
