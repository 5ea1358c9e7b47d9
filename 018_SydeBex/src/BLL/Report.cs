/*
 * Produces three monthly report responses: inspection completion rate, inspection miss rate and
 * repair completion rate. Each report runs one stored procedure through DataSource.RunProc into a
 * DataTable and converts the rows into a typed entity list with ConvertHelper. The two inspection
 * reports share GetInspectCompData, so they read the same procedure result and differ only in the
 * entity type they fill. Each public report method starts from a success response and replaces it
 * with code -901 when the table has no rows.
 */
using System.Collections.Generic;
using System.Data;
using COSystemLib;
using SydeBex.Entity;
using COSystemLib.Base;
using SydeBex.Entity.Report;

namespace SydeBex.BLL
{
    public class Report
    {
        /// <summary>
        /// 查询巡检完成率（按月统计）
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        public ResponseData GetInspectCompRate(QueryE query)
        {
            // The response starts as a success and is changed only on the empty path below, so no
            // other outcome sets a different code.
            ResponseData rd = new ResponseData("0000", "处理成功");
            rd.Record = new List<object>();

            DataTable dt = GetInspectCompData(query);
            // No rows is not treated as an exception: Record is still the empty list created
            // above, and callers must check NWRespCode (-901) to tell this case from a success.
            if (dt.Rows.Count == 0)
            {
                rd.NWRespCode = "-901";
                rd.NWErrMsg = "无符合查询统计条件的数据记录";
                return rd;
            }

            // ConvertHelper turns the table into a typed list, so the procedure's columns must
            // line up with InspectRateE for the values to come through.
            List<InspectRateE> list = ConvertHelper<InspectRateE>.FillModel(dt);
            // Items are copied one by one because Record is a List<object>, and a
            // List<InspectRateE> cannot be assigned to it directly.
            foreach (var l in list)
            {
                rd.Record.Add(l);
            }
            return rd;
        }


        /// <summary>
        /// 获取巡检漏检率（按月统计）
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        public ResponseData GetInspectBugRate(QueryE query)
        {
            ResponseData rd = new ResponseData("0000", "处理成功");
            rd.Record = new List<object>();

            // This reads the same procedure as the completion-rate report, so BugRateE has to be
            // fillable from that same result set.
            DataTable dt = GetInspectCompData(query);
            if (dt.Rows.Count == 0)
            {
                rd.NWRespCode = "-901";
                rd.NWErrMsg = "无符合查询统计条件的数据记录";
                return rd;
            }

            List<BugRateE> list = ConvertHelper<BugRateE>.FillModel(dt);
            foreach (var l in list)
            {
                rd.Record.Add(l);
            }
            return rd;
        }


        /// <summary>
        /// 获取维修完成率（按月统计）
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        public ResponseData GetRepaiRate(QueryE query)
        {
            ResponseData rd = new ResponseData("0000", "处理成功");
            rd.Record = new List<object>();

            // The repair report uses its own procedure through GetRepaiData rather than the shared
            // inspection query.
            DataTable dt = GetRepaiData(query);
            if (dt.Rows.Count == 0)
            {
                rd.NWRespCode = "-901";
                rd.NWErrMsg = "无符合查询统计条件的数据记录";
                return rd;
            }

            List<RepaiRateE> list = ConvertHelper<RepaiRateE>.FillModel(dt);
            foreach (var l in list)
            {
                rd.Record.Add(l);
            }
            return rd;
        }

        /// <summary>
        /// 获取巡检完成数据
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        private DataTable GetInspectCompData(QueryE query)
        {
            DataTable dt = new DataTable();
            ParameterList list = new ParameterList();
            list.addParameter("@houseid", System.Data.SqlDbType.BigInt, 8, query.HouseID);
            // Only the date part is sent, as a yyyy-MM-dd string, so any time of day on BeginDate
            // is dropped.
            list.addParameter("@begin", System.Data.SqlDbType.VarChar, 0, query.BeginDate.ToString("yyyy-MM-dd"));
            // The end bound is the day after EndDate, so an EndDate on the 31st of a month is sent
            // as the 1st of the next month. AddDays(1) throws ArgumentOutOfRangeException when
            // EndDate is DateTime.MaxValue.
            list.addParameter("@end", System.Data.SqlDbType.VarChar, 0, query.EndDate.AddDays(1).ToString("yyyy-MM-dd"));
            // RunProc writes the procedure's result set into dt, which is returned as is and may
            // have zero rows.
            DataSource.RunProc("Wygl_Tenement_Report_InspectComp", list, dt);
            return dt;
        }

        /// <summary>
        /// 获取维修
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        public DataTable GetRepaiData(QueryE query)
        {
            DataTable dt = new DataTable();
            ParameterList list = new ParameterList();
            // The parameters match GetInspectCompData exactly, with HouseID as a BigInt and the
            // same day-after end bound, so the two reports cover the same date window.
            list.addParameter("@houseid", System.Data.SqlDbType.BigInt, 8, query.HouseID);
            list.addParameter("@begin", System.Data.SqlDbType.VarChar, 0, query.BeginDate.ToString("yyyy-MM-dd"));
            list.addParameter("@end", System.Data.SqlDbType.VarChar, 0, query.EndDate.AddDays(1).ToString("yyyy-MM-dd"));
            DataSource.RunProc("Wygl_Tenement_Report_ServiceComp", list, dt);
            return dt;
        }
    }

}
