/*
 * Logs an operation on a monthly report work item. The task ID is looked up through
 * ManagerMonthSum.GetManagerMonthWorkFlowByTaskID, and the first matching workflow row supplies
 * the IDs and title for one insert into the operation log table.
 */
using System;
using System.Data;
using COSystemLib;
using COSystemLib.Base;

namespace ObteLix.Sales.ManagerSum
{
    /// <summary>
    /// 月报操作日志
    /// </summary>
    public class ManagerMonthOpLog
    {
        #region 月度报告操作日志
        /// <summary>
        /// 月度报告操作日志
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="TaskID"></param>
        /// <returns></returns>
        public ReturnCode Save(string UserID,string TaskID)
        {
            ReturnCode rc = new ReturnCode();
            ManagerMonthSum managerMonthSum = new ManagerMonthSum();
            // Only the first row is used. When the lookup finds no rows, nothing is written and
            // the new default ReturnCode is returned.
            DataTable dt = managerMonthSum.GetManagerMonthWorkFlowByTaskID(TaskID);

            if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                ParameterList ps = new ParameterList();
                ps.addParameter("@OperUserID",SqlDbType.BigInt,8,UserID);
                ps.addParameter("@MonthSumID", SqlDbType.BigInt, 8, PublicFuction.CNullToStr(dr["MonthSumID"]));
                ps.addParameter("@MonthItemID", SqlDbType.BigInt, 8, PublicFuction.CNullToStr(dr["MonthItemID"]));
                ps.addParameter("@OperDate", SqlDbType.DateTime, 8, DateTime.Now);
                // The remark joins the user ID, the item title and the current time to the minute.
                // DateTime.Now is read again here, so it can differ slightly from @OperDate.
                ps.addParameter("@Remark", SqlDbType.NVarChar, 300, "用户ID:"+UserID+"操作了"
                    + PublicFuction.CNullToStr(dr["Title"]) + "，操作时间"+DateTime.Now.ToString("yyyy-MM-dd HH:mm"));
                DataTable dt2 = new DataTable();
                rc = DataSource.Execute(@"insert into Sales_BPM_ManagerMonthOpLog(MonthSumID,MonthItemID,OperUserID,OperDate,Remark)
                values(@MonthSumID,@MonthItemID,@OperUserID,@OperDate,@Remark)", ps);
            }
            return rc;
        }

        #endregion
    }
}
