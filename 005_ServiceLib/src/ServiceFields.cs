using System;
using System.Data;
using COSystemLib;
using COSystemLib.Base;

namespace ServiceLib
{
    /// <summary>
    /// The state of Service that its other files read (the cached settings) and the look-ups of
    /// houses by name and by ID that add uses.
    /// </summary>
    public partial class Service
    {
        private string _StyleID = string.Empty;

        private static bool _IsShowAccomplishDate_Load;

        private static bool _IsShowAccomplishDate;

        private static int _ShowMode = -1;

        private static string _ServiceType = string.Empty;

        /// <summary>The ID of the house (CRM_HouseInfo) of that name; 0 where there is none.</summary>
        private long GetHouseID(string HouseName)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@HouseName", SqlDbType.VarChar, 200, PublicFuction.CNullToStr(HouseName));
            DataTable dt = new DataTable();
            DataSource.Query("Select Top 1 ID From CRM_HouseInfo WITH(NOLOCK) Where HouseName=@HouseName Order By ID", pl, dt);
            return dt.Rows.Count > 0 ? PublicFuction.CNullToInt64(dt.Rows[0]["ID"]) : 0;
        }

        /// <summary>The name of the house (CRM_HouseInfo) of that ID; empty where there is none.</summary>
        private string GetHouseName(long HouseID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 0, HouseID);
            DataTable dt = new DataTable();
            DataSource.Query("Select Top 1 HouseName From CRM_HouseInfo WITH(NOLOCK) Where ID=@ID", pl, dt);
            return dt.Rows.Count > 0 ? PublicFuction.CNullToStr(dt.Rows[0]["HouseName"]) : string.Empty;
        }

        /// <summary>The project (precinct) of a room (CRM_RoomInfo); -1 where the room is not found.</summary>
        private long GetPrecinctIDbyRoomID(string RoomID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@RoomID", SqlDbType.VarChar, 50, RoomID);
            DataTable dt = new DataTable();
            DataSource.Query("select PrecinctID from CRM_RoomInfo WITH(NOLOCK) where HouseID=@RoomID", pl, dt);
            return dt.Rows.Count > 0 ? PublicFuction.CNullToInt64(dt.Rows[0]["PrecinctID"]) : -1;
        }
    }
}
