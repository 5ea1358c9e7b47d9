/*
 * Wraps SQL Server calls for repair job assignments: paged log queries, saves through stored
 * procedures, status changes, cancellation, deletion and a repair state lookup. Each method is
 * independent and runs its command through COSystemLib.DataSource. The saves and the log query
 * stamp the current user from COSystemLib.Ado.SystemUsers.UserID. Comma-separated ID strings for
 * Check and Review pass through ToIdList before they are placed in SQL text, so only entries that
 * parse as long reach the statement.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Data.SqlClient;
using COSystemLib.Base;

namespace ServiceLib.RepairManagement
{
    public class RepairAssignJob
    {
        /// <summary>
        /// 分页查询
        /// </summary>
        public DataTable AssignJobLogGetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // The procedure must return two result sets: table 0 holds the requested page and
            // table 1 a single cell with the total row count, which is read into totalCount.
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.BigInt, 8, COSystemLib.Ado.SystemUsers.UserID);
            pl.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            pl.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            pl.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            pl.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            DataSet ds = new DataSet();
            ReturnCode rc = COSystemLib.DataSource.RunProc("SR_RepairAssignJobLog_GetByQuery", pl, ds);
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }
        /// <summary>
        /// 保存
        /// </summary>
        public ReturnCode Save(string saveStr)
        {
            ParameterList pl = new ParameterList();
            // @ErrMsg is added first, with no value, so that getParameter(0) after the call reads
            // it back; reordering the parameters would break that lookup.
            pl.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            pl.addParameter("@SaveStr", SqlDbType.NVarChar, -1, saveStr);
            pl.addParameter("@OpUserID", SqlDbType.BigInt, 8, COSystemLib.Ado.SystemUsers.UserID);
            //分派维修工
            ReturnCode rc = COSystemLib.DataSource.RunProc("SR_RepairAssignJob_Save", pl);
            // Only codes at or below -9010 take the procedure's @ErrMsg text as Summary; other
            // codes keep whatever Summary RunProc set.
            if (rc.Code <= -9010)
            {
                rc.Summary = pl.getParameter(0).Value.ToString();
            }
            return rc;
        }
        /// <summary>
        /// 保存
        /// </summary>
        public ReturnCode SaveOtherAssignJob(string saveStr)
        {
            ParameterList pl = new ParameterList();
            // Same shape as Save, but the user goes in as @CreateUserID and a different procedure
            // runs; @ErrMsg again has to stay at index 0.
            pl.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            pl.addParameter("@SaveStr", SqlDbType.NVarChar, -1, saveStr);
            pl.addParameter("@CreateUserID", SqlDbType.BigInt, 8, COSystemLib.Ado.SystemUsers.UserID);
            //分派维修工
            ReturnCode rc = COSystemLib.DataSource.RunProc("SR_RepairOtherAssignJob_Save", pl);
            if (rc.Code <= -9010)
            {
                rc.Summary = pl.getParameter(0).Value.ToString();
            }
            return rc;
        }
        /// <summary>
        /// 确认
        /// </summary>
        public ReturnCode Check(string ids)
        {
            ReturnCode rc = new ReturnCode();
            // Sets Status to 3 for each listed ID; if ids has no numeric entry the IN list is
            // empty and the statement fails at the database.
            rc = COSystemLib.DataSource.Execute("update SR_RepairAssignJob set Status=3 where ID in(" + ToIdList(ids) + ")");
            return rc;
        }

        /// <summary>
        /// 审核
        /// </summary>
        public ReturnCode Review(string ids)
        {
            ReturnCode rc = new ReturnCode();
            // Same as Check, but writes Status 5.
            rc = COSystemLib.DataSource.Execute("update SR_RepairAssignJob set Status=5 where ID in(" + ToIdList(ids) + ")");
            return rc;
        }
        /// <summary>
        /// 取消,该方法是对于维修工，有24点的时间控制
        /// </summary>
        public ReturnCode Cancel(string ids)
        {
            ParameterList pl = new ParameterList();
            // Unlike Check and Review, ids reach the procedure as one varchar(500) string without
            // ToIdList filtering.
            pl.addParameter("@IDs", SqlDbType.VarChar, 500, ids);
            ReturnCode rc = COSystemLib.DataSource.RunProc("SR_RepairAssignJob_Cancel", pl);
            // Any negative code gets the same fixed message about records past 24:00 of their
            // creation date, whatever the procedure's own reason was.
            if (rc.Code < 0)
                rc.Summary = "存在已过创建日期24点的记录";
            return rc;
        }

        public ReturnCode DeleteAssignJob(long id)
        {
            ReturnCode rc = new ReturnCode();
            // id is a long, so the IN list holds exactly one number.
            rc = COSystemLib.DataSource.Execute("delete from SR_RepairAssignJob where ID in(" + id + ")");
            return rc;
        }

        public DataTable GetAssignJobList(long id)
        {
            DataTable dataTable = new DataTable();
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@ID", SqlDbType.BigInt, 8, id);

            ReturnCode returnCode = COSystemLib.DataSource.RunProc("SR_Repair_GetAssignJobList", parameterList, dataTable);
            // The name is set after the load, so the returned table always carries AssignJobList.
            dataTable.TableName = "AssignJobList";
            return dataTable;
        }
        public string GetRepairState(long id)
        {
            // "0" is returned when no repair has this ID; a NULL State yields an empty string
            // through ToString.
            string result = "0";
            DataTable dataTable = new DataTable();
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@RepairID", SqlDbType.BigInt, 0, id);
            string sql = "select State from SR_Repair with(nolock) where ID=@RepairID";
            COSystemLib.DataSource.Query(sql, parameterList, dataTable);

            if (dataTable.Rows.Count != 0)
            {
                result = dataTable.Rows[0][0].ToString();
            }
            return result;
        }

        private static string ToIdList(string ids)
        {
            // Splits on commas, trims spaces and single quotes from each part, and keeps only
            // parts that parse as long, e.g. "1, '22',abc" gives "1,22" and null or empty input
            // gives "".
            List<string> list = new List<string>();
            if (!string.IsNullOrEmpty(ids))
            {
                foreach (string item in ids.Split(','))
                {
                    long value;
                    if (long.TryParse(item.Trim().Trim('\''), out value))
                        list.Add(value.ToString());
                }
            }
            return string.Join(",", list.ToArray());
        }
    }
}
