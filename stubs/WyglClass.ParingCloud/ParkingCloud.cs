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

        /// <summary>Asks the car-park platform for the fee of a car still parked; precinctID gives the project of the car park.</summary>
        public ParkingResponse GetCarPaymentInfo(string carNum, string uuid, out long precinctID)
        {
            throw new InvalidOperationException("No car-park platform is reachable: the fee of " + carNum + " was not read");
        }

        /// <summary>Records the fee the platform gave for a car as a local order (the row holds OrderNo).</summary>
        public System.Data.DataTable SaveParkingCloud(string orderNo, string carNum, long inParkTime, decimal receivableMoney, long precinctID)
        {
            throw new InvalidOperationException("No car-park platform is reachable: no fee of " + carNum + " to record");
        }

        /// <summary>Tells the car-park platform that the order is paid, so the car may leave.</summary>
        public void NotifyOrderStatusToParking(string orderNo)
        {
            throw new InvalidOperationException("No car-park platform is reachable: order " + orderNo + " was not notified");
        }
    }

    /// <summary>An answer of the car-park platform: success 1 with data, else errMsg.</summary>
    public class ParkingResponse
    {
        public int success { get; set; }
        public object data { get; set; }
        public string errMsg { get; set; }
    }
}
