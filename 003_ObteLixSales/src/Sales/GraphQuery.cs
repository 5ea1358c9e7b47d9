/*
 * Runs two reporting stored procedures for charts and returns each result as a DataTable: a sales
 * ranking over a date range and a sales detail for one house. Each method builds its own parameter
 * list, so calls share no state.
 */
using System;
using System.Data;

namespace ObteLix.Sales.Sales
{
    /// <summary>
    /// 图形查询
    /// </summary>
    public class GraphQuery
    {
        /// <summary>
        /// 销售排行
        /// </summary>
        /// <param name="userId">当前登录用户编号</param>
        /// <param name="precinctId">项目编号</param>
        /// <param name="st">开始日期</param>
        /// <param name="et">结束日期</param>
        /// <returns>统计结果集</returns>
        public DataTable GetSalesRank(int userId, int precinctId, string st, string et)
        {
            DataTable dt = new DataTable();
            COSystemLib.Base.ParameterList parameters = new COSystemLib.Base.ParameterList();
            parameters.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, precinctId);
            // The dates go to the procedure as strings exactly as given; nothing here parses or
            // checks them.
            parameters.addParameter("@BeginDate", System.Data.SqlDbType.VarChar, 0, st);
            parameters.addParameter("@EndDate", System.Data.SqlDbType.VarChar, 0, et);
            parameters.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, userId);
            COSystemLib.DataSource.RunProc("Sales_Report_SalesRank", parameters, dt);
            return dt;
        }

        /// <summary>
        /// 房间图销售详情
        /// </summary>
        /// <param name="userId">当前登录用户编号</param>
        /// <param name="precinctId">项目编号</param>
        /// <param name="houseId">房间编号</param>
        public DataTable GetTombSalesDetail(int userId, int precinctId, int houseId, int reskind)
        {
            DataTable dt = new DataTable();
            COSystemLib.Base.ParameterList parameters = new COSystemLib.Base.ParameterList();
            parameters.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, precinctId);
            parameters.addParameter("@HouseID", System.Data.SqlDbType.BigInt, 0, houseId);
            // Both bounds are the current local time as text in the current culture's format, so
            // the range passed to the procedure is a single moment.
            parameters.addParameter("@BeginDate", System.Data.SqlDbType.DateTime, 0, DateTime.Now.ToString());
            parameters.addParameter("@EndDate", System.Data.SqlDbType.DateTime, 0, DateTime.Now.ToString());
            parameters.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, userId);
            // reskind is passed through unchanged as bigint; its meaning is decided by
            // Sales_Report_HouseSalesDetail.
            parameters.addParameter("@Reskind", System.Data.SqlDbType.BigInt, 0, reskind);
            COSystemLib.DataSource.RunProc("Sales_Report_HouseSalesDetail", parameters, dt);
            return dt;
        }
    }
}
