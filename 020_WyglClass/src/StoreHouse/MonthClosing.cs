using System;
using System.Data;
using COSystemLib;
using COSystemLib.Base;

namespace WyglClass.StoreHouse
{
    /// <summary>
    /// 仓库月结: the month closing of the store houses, kept per precinct in System_MonthClosing
    /// (PrecinctID, ClosingYear, ClosingMonth, IsClosing, UpdateDate). A store house belongs to the
    /// precinct named by SH_StoreHouse.HouseId. The store house ids come as text; "0" stands for
    /// no second store house.
    /// </summary>
    public class MonthClosing
    {
        private static ParameterList Parameters(int year, int month, string storeHouseID, string otherStoreHouseID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@StoreHouseID", SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(storeHouseID));
            pl.addParameter("@OtherStoreHouseID", SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(otherStoreHouseID));
            pl.addParameter("@ClosingYear", SqlDbType.Int, 0, year);
            pl.addParameter("@ClosingMonth", SqlDbType.Int, 0, month);
            return pl;
        }

        private static int Count(string sql, ParameterList pl)
        {
            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);
            return dt.Rows.Count > 0 ? PublicFuction.CNullToInt(dt.Rows[0][0]) : 0;
        }

        /// <summary>
        /// 当月是否已结账: true when the month of opDate is closed for the precinct of either store house.
        /// </summary>
        public static bool IsThisMonthClosing(string opDate, string storeHouseID, string otherStoreHouseID)
        {
            DateTime date = DateTime.Parse(opDate);
            string sql = @"SELECT COUNT(1) FROM System_MonthClosing m WITH(NOLOCK)
INNER JOIN SH_StoreHouse s WITH(NOLOCK) ON m.PrecinctID = s.HouseId
WHERE s.ID IN (@StoreHouseID, @OtherStoreHouseID) AND m.IsClosing = 1 AND m.ClosingYear = @ClosingYear AND m.ClosingMonth = @ClosingMonth";
            return Count(sql, Parameters(date.Year, date.Month, storeHouseID, otherStoreHouseID)) > 0;
        }

        /// <summary>
        /// 上月是否已结账: false while the month before opDate stands open (a row not yet closed) for
        /// the precinct of either store house.
        /// </summary>
        public static bool IsLastMonthClosing(string opDate, string storeHouseID, string otherStoreHouseID)
        {
            DateTime date = DateTime.Parse(opDate).AddMonths(-1);
            string sql = @"SELECT COUNT(1) FROM System_MonthClosing m WITH(NOLOCK)
INNER JOIN SH_StoreHouse s WITH(NOLOCK) ON m.PrecinctID = s.HouseId
WHERE s.ID IN (@StoreHouseID, @OtherStoreHouseID) AND ISNULL(m.IsClosing, 0) = 0 AND m.ClosingYear = @ClosingYear AND m.ClosingMonth = @ClosingMonth";
            return Count(sql, Parameters(date.Year, date.Month, storeHouseID, otherStoreHouseID)) == 0;
        }

        /// <summary>
        /// 预月结: opens the month (not closed) for the precinct of the store house, where it has no row yet,
        /// so that the month is there to be closed.
        /// </summary>
        public ReturnCode DoPreMonthClosing(string year, string month, string updateUserID, string storeHouseID)
        {
            string sql = @"INSERT INTO System_MonthClosing(PrecinctID, ClosingYear, ClosingMonth, IsClosing, UpdateDate)
SELECT DISTINCT s.HouseId, @ClosingYear, @ClosingMonth, 0, GETDATE() FROM SH_StoreHouse s WITH(NOLOCK)
WHERE s.ID = @StoreHouseID AND s.HouseId IS NOT NULL AND NOT EXISTS (SELECT 1 FROM System_MonthClosing m
WHERE m.PrecinctID = s.HouseId AND m.ClosingYear = @ClosingYear AND m.ClosingMonth = @ClosingMonth)";
            return DataSource.Execute(sql, Parameters(PublicFuction.CNullToInt(year), PublicFuction.CNullToInt(month), storeHouseID, "0"));
        }
    }
}
