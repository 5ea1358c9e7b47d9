/*
 * Serves mobile-client workflow queries: listing a user's pending human approval steps, running a
 * stored-procedure search of their approvals, looking up the account for a user ID, and formatting
 * timestamps for display. The pending-task query first turns the user ID into an account name
 * through GetUserAccount and binds that as its only parameter. BPM tables are prefixed with the
 * database name from BPMDBSetting, while System_Users is read without a prefix. All results come
 * back as DataTable or DataSet objects filled by DataSource.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using COSystemLib.Base;
using COSystemLib;
using COSystemLib.BPMWorkFlow;
using SydeBex.Entity.Sales;

namespace SydeBex.BLL.Sales
{
    /// <summary>
    /// 此类为移动客户端相关方法类
    /// </summary>
    public class MobileTask
    {
        /// <summary>
        /// 获取当前账户的待办任务数据
        /// </summary>
        /// <returns></returns>
        public DataTable GetTaskListByAccount(long UserID)
        {
            StringBuilder sb = new StringBuilder();
            #region SQL
            sb.Append("  SELECT  ps.TaskID,ps.StepID,t.ProcessName,t.UrgentLevel,");
            sb.Append("  p.MemberFullName  as OwnerPosition,t.OwnerAccount,u.UserName AS OwnerDisplayName,");
            sb.Append("  t.CreateAt,t.Description,ps.NodeName as StepName,ps.ReceiveAt,");
            sb.Append("  t.SerialNum ");
            // The BPM database-name prefix is concatenated into each table reference, so every BPM
            // table resolves in that database.
            sb.Append("  FROM " + BPMDBSetting.DBNameSql + "BPMInstProcSteps ps");
            sb.Append("  LEFT JOIN  " + BPMDBSetting.DBNameSql + "BPMInstTasks t ON ps.TaskID = t.TaskID ");
            sb.Append("  LEFT JOIN System_Users u ON u.account = t.OwnerAccount ");
            sb.Append("     LEFT JOIN " + BPMDBSetting.DBNameSql + "BPMSysMemberIDMap p ON t.OwnerPositionID = p.ID  ");
            // Keeps only steps of running tasks that have not been finished yet, limited to the
            // fixed list of approval process names below.
            sb.Append("  WHERE t.State='Running' AND ps.FinishAt IS NULL ");
            sb.Append("  AND t.ProcessName in ('签约审批流程','购房折扣审批流程','换房申请审批流程','退房申请审批流程','更名审批流程','退预定审批流程','延期签约审批流程') ");
            // A step belongs to the user when no agent is assigned and the user is the owner, or
            // when an agent is assigned and the user is that agent; an owner whose step has an
            // agent does not see it.
            sb.Append("  AND ps.HumanStep=1 AND (");
            sb.Append("  (ps.AgentAccount IS NULL AND ps.OwnerAccount=@Account) ");
            sb.Append("  OR (ps.AgentAccount IS NOT NULL AND ps.AgentAccount=@Account)");
            sb.Append("  ) ORDER BY ps.StepID DESC");
            #endregion
            ParameterList parameters = new ParameterList();
            // The account is looked up again on every call, costing one extra query before the
            // main one.
            parameters.addParameter("@Account", SqlDbType.VarChar, 100, GetUserAccount(UserID));
            DataTable dt = new DataTable();
            DataSource.Query(sb.ToString(), parameters, dt);
            return dt;
        }
        /// <summary>
        /// 移动端我的审批查询操作
        /// </summary>
        /// <param name="qe"></param>
        /// <returns></returns>
        public DataSet MobileMyWorkFlowQuery(MobileMyWorkFlowQueryEntity qe,long UserID)
        {
            DataSet ds = new DataSet();
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@SearchContent", System.Data.SqlDbType.VarChar, 200, qe.SearchContent);
            parameters.addParameter("@TypeID", System.Data.SqlDbType.Int, 0, qe.TypeID);
            parameters.addParameter("@PageSize", System.Data.SqlDbType.Int, 0, qe.PageSize);
            parameters.addParameter("@PageIndex", System.Data.SqlDbType.Int, 0, qe.PageIndex);
            parameters.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, UserID);
            // Filtering and paging by SearchContent, TypeID, PageSize and PageIndex happen inside
            // the stored procedure; the DataSet holds whatever tables it returns.
            DataSource.RunProc("Sales_MobileMyWorkFlow_Search", parameters, ds);
            return ds;
        }
        /// <summary>
        /// 获取用户账号
        /// </summary>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public string GetUserAccount(long UserID)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("  select account from system_users where userid = @UserID  ");
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, UserID);
            DataTable dt = new DataTable();
            DataSource.Query(sb.ToString(), parameters,dt);
            // Reads the first column of the first row; when no user matches, an empty string is
            // returned instead.
            if (dt != null && dt.Rows.Count > 0)
            {
                return PublicFuction.CNullToStr(dt.Rows[0][0]);
            }
            else
                return "";
        }

        /// <summary>
        /// 如果是当天按早中下 晚 显示
        /// </summary>
        /// <param name="paramDateTime"></param>
        /// <returns></returns>
        public string GetDateTimeDisplayStr(DateTime paramDateTime)
        {
            // Compares calendar dates against the local current date, so the time of day does not
            // affect which branch is taken.
            if (paramDateTime.Date == DateTime.Now.Date)
            {
                int nowHour = paramDateTime.Hour;
                string strDay = "早上";
                // Hours 0 to 11 keep the morning label; for example 14:30 today gives "下午 14:30"
                // and 09:05 gives "早上09:05".
                if (nowHour >= 12 && nowHour < 18)
                {
                    strDay = "下午 ";
                }
                else if (nowHour >= 18 && nowHour < 24)
                {
                    strDay = "晚上";
                }
                return strDay + paramDateTime.ToString("HH:mm");//混用24格式
            }
            else if (paramDateTime.AddDays(1).Date == DateTime.Now.Date)
            {
                return "昨天 " + paramDateTime.ToString("HH:mm");
            }
            else if (paramDateTime.AddDays(2).Date == DateTime.Now.Date)
            {
                return "前天 " + paramDateTime.ToString("HH:mm");
            }
            else if (paramDateTime.Year == DateTime.Now.Year)
            {
                return paramDateTime.ToString("MM月dd日");
            }
            else
            {
                // Dates in any other year include the year.
                return paramDateTime.ToString("yyyy年MM月dd日");
            }
        }
    }
}
