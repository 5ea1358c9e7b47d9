/*
 * Copies the group OA department, user and disabled-user data from Oracle into the SQL Server
 * tables System_Department_GTOA, System_Users_GTOA and System_UnUsedUsers_GTOA, then runs a stored
 * procedure that processes them. Each Query method reads one Oracle query into a DataTable,
 * truncates its target table and writes the rows back as batched parameterized INSERT statements.
 * SynDepartmentUsers calls the three in a fixed order and stops at the first negative return code,
 * so Wygl_System_SynDepartmentUsers runs only after all three loads pass. Exceptions inside the
 * Query methods are logged and turned into code -1000 instead of being thrown.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Log;
using COSystemLib.Ado;
using Obtelix.DataAccess.Oracle;


namespace Obtelix.Interface
{
    /// <summary>
    /// 集团OA组织结构
    /// </summary>
    public class SolvoZaOAOrg
    {
        /// <summary>
        /// Per-instance logger used by the catch blocks of the three Query methods.
        /// </summary>
        private ILogger dbLog = new DBLogger();

        /// <summary>
        /// 查询OA组织
        /// </summary>
        public ReturnCode QueryDepartment()
        {
            ReturnCode rc = new ReturnCode();
            DataTable dt = new DataTable();
            string query = @"select * from renvoria.oadept ";

            try
            {
                // Only the first table of the returned DataSet is used; a null DataSet leaves dt
                // as the empty table created above.
                DataSet ds = OracleHelper.ExecuteTextDataSet(query);
                if (ds != null)
                {
                    dt = ds.Tables[0];
                }

                // The target table is truncated only when Oracle returned rows, so an empty source
                // leaves the previous copy in place and reports -1000.
                if (dt != null && dt.Rows.Count > 0)
                {
                    StringBuilder sql = new StringBuilder();
                    sql.Append("  truncate table System_Department_GTOA \r\n");
                    // The truncate runs as its own statement before any insert, so every later
                    // batch appends to an emptied table.
                    rc = DataSource.Execute(sql.ToString(), null);
                    sql.Length = 0;
                    ParameterList pl = new ParameterList();

                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // Each row adds one INSERT whose parameter names end with the row index,
                        // which keeps the names unique within a batch that holds many rows.
                        sql.Append(" insert into System_Department_GTOA " +
                                   "(REQUEST_ID,SHORT_NAME,FULL_NAME,LEVEL_ID,PARENT_ID) " +
                                   "values(  @REQUEST_ID" + i + ",@SHORT_NAME" + i + ",@FULL_NAME" + i + ",@LEVEL_ID" + i + ",@PARENT_ID" + i + ") \r\n"
                                   );
                        pl.addParameter(new SqlParameter("@REQUEST_ID" + i, dt.Rows[i]["REQUEST_ID"]));
                        pl.addParameter(new SqlParameter("@SHORT_NAME" + i, dt.Rows[i]["SHORT_NAME"].ToString()));
                        pl.addParameter(new SqlParameter("@FULL_NAME" + i, dt.Rows[i]["FULL_NAME"].ToString()));
                        pl.addParameter(new SqlParameter("@LEVEL_ID" + i, dt.Rows[i]["LEVEL_ID"].ToString()));
                        pl.addParameter(new SqlParameter("@PARENT_ID" + i, dt.Rows[i]["PARENT_ID"]));
                        // A batch is flushed whenever i is a multiple of 100, so the first batch
                        // holds only row 0 and later ones hold 100 rows each. Example with 250
                        // rows: row 0, then rows 1-100, then rows 101-200, then rows 201-249 in
                        // the final flush below.
                        if ((i % 100) == 0)
                        {
                            // Each batch's result is checked, and a failed batch returns at once.
                            rc = DataSource.Execute(sql.ToString(), pl);
                            // Rows already flushed stay in the table when a later batch fails,
                            // because every batch is a separate Execute call.
                            if (rc.Code < 0)
                                return rc;
                            sql.Length = 0;
                            pl = new ParameterList();
                        }
                    }

                    // Flushes the rows left after the last multiple of 100; rc then holds the
                    // result of this last batch.
                    if (sql.Length > 0)
                        rc = DataSource.Execute(sql.ToString(), pl);
                }
                else
                {
                    rc.Summary = "OA系统中无部门数据！";
                    rc.Code = -1000;
                }


            }
            catch (Exception ex)
            {
                // Any exception, including a column missing from the Oracle result, is logged and
                // reported as -1000 with the exception message as the summary.
                dbLog.LogException("同步集团OA组织机构错误:", ex);
                rc.Summary = ex.Message;
                rc.Code = -1000;
            }

            return rc;
        }

        /// <summary>
        /// 查询员工
        /// </summary>
        public ReturnCode QueryUsers()
        {
            ReturnCode rc = new ReturnCode();
            DataTable dt = new DataTable();
            string query = @"select * from renvoria.oauser ";

            try
            {
                DataSet ds = OracleHelper.ExecuteTextDataSet(query);
                if (ds != null)
                {
                    dt = ds.Tables[0];
                }

                if (dt != null && dt.Rows.Count > 0)
                {
                    StringBuilder sql = new StringBuilder();

                    //删除在用员工
                    sql.Append("truncate table System_Users_GTOA \r\n");
                    rc = DataSource.Execute(sql.ToString(), null);
                    sql.Length = 0;
                    ParameterList pl = new ParameterList();

                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        sql.Append("  insert into System_Users_GTOA " +
                                   "(REQUEST_ID,User_ID,User_NAME,SEX,PARENT_ID,TITLE_DESC,Work_Phone,Mobile_Phone,Full_Dept_Desc) " +
                                   "values(  @REQUEST_ID" + i + ",@User_ID" + i + ",@User_NAME" + i + ",@SEX" + i + ",@PARENT_ID" + i + ",@TITLE_DESC" + i + ",@Work_Phone" + i + ",@Mobile_Phone" + i + ",@Full_Dept_Desc" + i + ") \r\n"
                                   );
                        // REQUEST_ID and PARENT_ID are passed as raw column values rather than
                        // strings, so SqlParameter infers their SQL type from the value.
                        pl.addParameter(new SqlParameter("@REQUEST_ID" + i, dt.Rows[i]["REQUEST_ID"]));
                        pl.addParameter(new SqlParameter("@User_ID" + i, dt.Rows[i]["User_ID"].ToString()));
                        // The stored name is LAST_NAME followed directly by FIRST_NAME, with no
                        // separator.
                        pl.addParameter(new SqlParameter("@User_NAME" + i, dt.Rows[i]["LAST_NAME"].ToString() + dt.Rows[i]["FIRST_NAME"].ToString()));
                        pl.addParameter(new SqlParameter("@SEX" + i, dt.Rows[i]["SEX"].ToString()));
                        pl.addParameter(new SqlParameter("@PARENT_ID" + i, dt.Rows[i]["PARENT_ID"]));
                        pl.addParameter(new SqlParameter("@TITLE_DESC" + i, dt.Rows[i]["TITLE_DESC"].ToString()));
                        // These three text columns go through CNullToStr and have single quotes
                        // removed; the other text columns are passed through ToString as they are.
                        pl.addParameter(new SqlParameter("@Work_Phone" + i, dt.Rows[i]["Work_Phone"].CNullToStr().Replace("'", "")));
                        pl.addParameter(new SqlParameter("@Mobile_Phone" + i, dt.Rows[i]["Mobile_Phone"].CNullToStr().Replace("'", "")));
                        pl.addParameter(new SqlParameter("@Full_Dept_Desc" + i, dt.Rows[i]["Full_Dept_Desc"].CNullToStr().Replace("'", "")));
                        // Same batching as QueryDepartment: row 0 alone, then 100 rows per batch,
                        // with the remainder flushed after the loop.
                        if ((i % 100) == 0)
                        {
                            rc = DataSource.Execute(sql.ToString(), pl);
                            if (rc.Code < 0)
                                return rc;
                            sql.Length = 0;
                            pl = new ParameterList();
                        }

                    }

                    if (sql.Length > 0)
                        rc = DataSource.Execute(sql.ToString(), pl);
                }
                else
                {
                    rc.Summary = "OA系统中无员工数据！";
                    rc.Code = -1000;
                }

            }
            catch (Exception ex)
            {
                rc.Summary = ex.Message;
                rc.Code = -1000;
                dbLog.LogException("同步员工错误：", ex);
            }

            return rc;
        }

        /// <summary>
        /// 查询禁用员工
        /// </summary>
        public ReturnCode QueryUnUsedUsers()
        {
            ReturnCode rc = new ReturnCode();
            DataTable dt = new DataTable();
            // Only users whose status_code is '2' are copied, and only their User_ID is kept.
            string query = @"select User_ID from renvoria.user_table where status_code ='2' ";

            try
            {
                DataSet ds = OracleHelper.ExecuteTextDataSet(query);
                if (ds != null)
                {
                    dt = ds.Tables[0];
                }

                // Unlike the other two loads, an empty result sets no error code: the table keeps
                // its earlier contents and rc is returned as constructed.
                if (dt != null && dt.Rows.Count > 0)
                {
                    StringBuilder sql = new StringBuilder();

                    //删除禁用用户
                    sql.Append("truncate table System_UnUsedUsers_GTOA \r\n");
                    rc = DataSource.Execute(sql.ToString(), null);
                    sql.Length = 0;
                    ParameterList pl = new ParameterList();

                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        sql.Append("  insert into System_UnUsedUsers_GTOA " +
                                   "(User_ID) " +
                                   "values(  @User_ID" + i + ") \r\n"
                                   );
                        pl.addParameter(new SqlParameter("@User_ID" + i, dt.Rows[i]["User_ID"].ToString()));
                        if ((i % 100) == 0)
                        {
                            rc = DataSource.Execute(sql.ToString(), pl);
                            if (rc.Code < 0)
                                return rc;
                            sql.Length = 0;
                            pl = new ParameterList();
                        }
                    }

                    if (sql.Length > 0)
                        rc = DataSource.Execute(sql.ToString(), pl);
                }

            }
            catch (Exception ex)
            {
                rc.Summary = ex.Message;
                rc.Code = -1000;
                dbLog.LogException("同步禁用员工错误：", ex);
            }

            return rc;
        }
        /// <summary>
        /// 同步集团OA组织机构
        /// </summary>
        public ReturnCode SynDepartmentUsers(string UserID)
        {
            // The three loads run in this order and each negative code returns at once, so later
            // tables are not refreshed when an earlier load fails.
            ReturnCode rc = new ReturnCode();

            //查询集团OA系统组织机构Department并保存
            rc = QueryDepartment();
            if (rc.Code < 0)
                return rc;

            //查询集团OA系统员工Users并保存
            rc = QueryUsers();
            if (rc.Code < 0)
                return rc;

            //查询禁用员工
            rc = QueryUnUsedUsers();
            if (rc.Code < 0)
                return rc;

            //处理集团OA系统组织机构
            string sql = "Wygl_System_SynDepartmentUsers";
            ParameterList pl = new ParameterList();
            // UserID must parse as a 32-bit integer; otherwise int.Parse throws, and nothing in
            // this method catches it. The parsed value is sent as a BigInt parameter once all
            // three tables are loaded.
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, int.Parse(UserID));
            rc = DataSource.RunProc(sql, pl);

            return rc;
        }
    }
}
