// Stand-in for WyglClass.ParingCloud.ParkingCloud, the client of the car-park platform (car fees,
// paid orders, the barriers it opens). No platform is reachable from here, so each call fails
// the way a call to an unreachable platform does.
using System;

namespace WyglClass.ParingCloud
{
    public class ParkingCloud
    {
        public ParkingCloud()
        {
        }

        /// <summary>A client of the platform of the database the connection string names.</summary>
        public ParkingCloud(string connectionString)
        {
        }

        /// <summary>Sends (or, with "1", withdraws) the extended stay of a car in a car park.</summary>
        public void PostCarDelaySystem(string houseID, string carNum, string beginDate, string endDate, string type)
        {
            throw new InvalidOperationException("No car-park platform is reachable: the stay of " + carNum + " was not sent");
        }

        /// <summary>Tells the car-park platform that the order is paid, so the car may leave.</summary>
        public void NotifyOrderStatusToParking(string orderNo)
        {
            throw new InvalidOperationException("No car-park platform is reachable: order " + orderNo + " was not notified");
        }
    }
}
