/*
 * Handles the workflow events of a penalty-discount request and keeps the request's rows in step
 * between a main database and a region database chosen for each request. Most event overrides
 * follow one pattern: build a ParameterList with the task and user, run a matching
 * Wygl_ShouldChargeDelayDiscount_BPM_* stored procedure, read a "code|summary" string from the
 * first cell of the result, and treat only code 100 as success. When the UsingDBAccess app setting
 * is "1", the region connection comes either from the page's DBAccess or from the DBID stored on
 * the task's main row, which GetBllServer and GetDBAccess look up. DoCustomBusiness drives the
 * copying. On the start step it bulk-copies the request and its detail rows to the region with
 * AddDataToSubServer and records the DBID. On later steps CheckDataToSubServer compares totals and
 * the newest DefGuid and copies again when they differ. Most stages write a line to
 * System_OperationLog through AddLog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Data;
using System.Configuration;
using System.Data.SqlClient;
using COSystemLib.BPMWorkFlow;

using XFormDesigner.Framework;
using COSystemLib;
using System.Xml.Serialization;
using System.Xml;
using System.Collections;
using COSystemLib.Base;

namespace PrideNex.Process
{
    #region 违约金减免BPM实例
    /// <summary>
    /// Overrides the CustomBPMHandler event hooks. The inherited taskID, TaskID and StepName
    /// members identify the running task and step for every query and log line below.
    /// </summary>
    public class ShouldChargeDelayDiscount : COSystemLib.BPMWorkFlow.CustomBPMHandler
    {
        #region 构造函数
        /// <summary>
        /// For use before any task is bound: only the process name is set, and taskID keeps
        /// whatever the base class gives it.
        /// </summary>
        public ShouldChargeDelayDiscount()
        {
            this.processName = "违约金减免流程"; //注：此行代码可以更改。  
        }

        /// <summary>
        /// Binds the handler to an existing task through the base constructor, then sets the fixed
        /// process name.
        /// </summary>
        public ShouldChargeDelayDiscount(int taskid)
            : base(taskid)
        {
            this.processName = "违约金减免流程"; //注：此行代码可以更改。  
        }

        public ShouldChargeDelayDiscount(int taskid, string processName)
            : base(taskid, processName)
        {
            // The processName argument goes to the base constructor and is then replaced here, so
            // every instance carries the same process name whichever constructor built it.
            this.processName = "违约金减免流程"; //注：此行代码可以更改。
        }
        #endregion

        #region 拒绝
        public override string Reject(bool fromBPM)
        {
            // Writes the reject procedure's result to the main database and, when a region
            // applies, to the region as well, so both sides record the same status. The method
            // returns an empty string on code 100 and the summary otherwise.
            DataTable mtable = new DataTable();
            ReturnCode result = new ReturnCode();
            try
            {
                ParameterList p = new ParameterList();
                // Convert.ToInt32 throws on a TaskID that is not a number, and the catch below
                // turns that into code -999.
                p.addParameter("@TaskID", SqlDbType.Int, 0, Convert.ToInt32(this.TaskID));
                // Passes the session's UserID when there is one, otherwise "1". Outside a web
                // request HttpContext.Current is null, so this line throws and ends in the catch
                // with code -999.
                p.addParameter("@UserID", SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"] != null ? HttpContext.Current.Session["UserID"].ToString() : "1");
                string proc = "Wygl_ShouldChargeDelayDiscount_BPM_Reject";
                DBAccessPageUrl dbPageUrl = new DBAccessPageUrl();
                DBAccess dbAccess = null;
                // A DBAccess is fetched from the page only when UsingDBAccess is exactly "1". Any
                // other value, or a missing key, leaves dbAccess null.
                if (System.Configuration.ConfigurationSettings.AppSettings["UsingDBAccess"] == "1")
                {
                    dbAccess = dbPageUrl.GetDBAccess();
                }

                SqlConnection bllsqlconn = null;
                if (dbAccess != null)
                {
                    string bllConnString = string.Empty;
                    string mainConnString = dbPageUrl.GetMainServer();
                    // The region is found from the DBID stored on the task's main row, not from
                    // the page's DBAccess, so a task keeps the region it was bound to when it
                    // started. bllsqlconn is null when that lookup finds no row or fails.
                    bllsqlconn = GetBllServer(mainConnString, out bllConnString);

                    // The procedure runs on the main database first and then on the region. The
                    // second call's ReturnCode replaces the first, and both calls are given the
                    // same mtable.
                    result = COSystemLib.DataSource.RunProc(proc, p, mtable);
                    result = COSystemLib.DataSource.RunProc(bllsqlconn, proc, p, mtable);

                    string msg = string.Format("违约金减免流程TaskID={0} 流程拒绝状态同步", TaskID);
                    AddLog(msg);
                }
                else
                {
                    // Reached only when dbAccess is null. With the setting off, the procedure runs
                    // on the main database only. With the setting on but no page DBAccess, the
                    // region is still resolved from the task's DBID.
                    if (ConfigurationSettings.AppSettings["UsingDBAccess"] == null
                        || ConfigurationSettings.AppSettings["UsingDBAccess"] != "1")
                    {
                        result = COSystemLib.DataSource.RunProc(proc, p, mtable);

                    }
                    else
                    {
                        string bllConnString = string.Empty;
                        string mainConnString = dbPageUrl.GetMainServer();
                        bllsqlconn = GetBllServer(mainConnString, out bllConnString);

                        result = COSystemLib.DataSource.RunProc(proc, p, mtable);
                        result = COSystemLib.DataSource.RunProc(bllsqlconn, proc, p, mtable);

                        string msg = string.Format("违约金减免流程(主服务器拒绝)TaskID={0} 流程拒绝状态同步", TaskID);
                        AddLog(msg);
                    }
                }

                if (mtable != null && mtable.Rows.Count > 0)
                {
                    string str = mtable.Rows[0][0].ToString();
                    // Example: a first cell of "100|OK" sets the code to 100 and the summary to
                    // "OK". IndexOf must be above 0, so a value with no bar, or one that starts
                    // with a bar, leaves the ReturnCode from RunProc as it was.
                    if (str.IndexOf("|") > 0)
                    {
                        // Split keeps only the text between the first and second bar as the
                        // summary, so "0|a|b" gives the summary "a".
                        result.Code = PublicFuction.CNullToInt(str.Split('|')[0]);
                        result.Summary = str.Split('|')[1];
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a missing session or an unreadable task ID, is reported
                // as code -999. The message passes through GetReplacedMessage first.
                result.Summary = new PublicFrame().GetReplacedMessage(ex.Message);
                result.Code = -999;
            }
            // Code 100 is the only success value. The workflow receives an empty string on success
            // and the summary text as the failure message.
            if (result.Code == 100)
                return "";
            else
                return result.Summary;
        }
        #endregion

        #region 退回重填:直接将修改后的金额恢复成为修改前的金额，不保留版本记录。
        public override string RecedeRestart(bool fromBPM)
        {
            // Uses the same main-then-region pattern as Reject. The only difference is where the
            // region connection comes from when the page supplies a DBAccess.
            DataTable mtable = new DataTable();
            ReturnCode result = new ReturnCode();
            try
            {
                ParameterList p = new ParameterList();
                p.addParameter("@TaskID", SqlDbType.Int, 0, Convert.ToInt32(this.TaskID));
                p.addParameter("@UserID", SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"] != null ? HttpContext.Current.Session["UserID"].ToString() : "1");
                string proc = "Wygl_ShouldChargeDelayDiscount_BPM_RecedeRestart";
                DBAccessPageUrl dbPageUrl = new DBAccessPageUrl();
                DBAccess dbAccess = null;
                if (System.Configuration.ConfigurationSettings.AppSettings["UsingDBAccess"] == "1")
                {
                    dbAccess = dbPageUrl.GetDBAccess();
                }

                SqlConnection bllsqlconn = null;
                if(dbAccess != null)
                {
                    // Unlike Reject, this branch decrypts the page DBAccess's ConnStr and uses
                    // that region, instead of looking up the DBID recorded on the task.
                    bllsqlconn = new SqlConnection(PublicFuction.Decrypt(dbAccess.ConnStr));

                    result = COSystemLib.DataSource.RunProc(proc, p, mtable);
                    result = COSystemLib.DataSource.RunProc(bllsqlconn, proc, p, mtable);
                    string msg = string.Format("违约金减免流程TaskID={0} 流程退回重填状态同步", TaskID);
                    AddLog(msg);
                }
                else
                {
                    // With the setting on but no page DBAccess, this falls back to the task's
                    // recorded DBID through GetBllServer, as Reject does in both cases.
                    if (ConfigurationSettings.AppSettings["UsingDBAccess"] == null
                        || ConfigurationSettings.AppSettings["UsingDBAccess"] != "1")
                    {
                        result = COSystemLib.DataSource.RunProc(proc, p, mtable);

                    }
                    else
                    {
                        string connString = string.Empty;
                        string mainConnString = dbPageUrl.GetMainServer();
                        bllsqlconn = GetBllServer(mainConnString, out connString);

                        result = COSystemLib.DataSource.RunProc(proc, p, mtable);
                        result = COSystemLib.DataSource.RunProc(bllsqlconn, proc, p, mtable);
                        string msg = string.Format("违约金减免流程(主服务器退回重填)TaskID={0} 流程退回重填状态同步", TaskID);
                        AddLog(msg);
                    }
                }

                // The same "code|summary" parsing as Reject: only a bar after the first character
                // replaces the code and summary.
                if (mtable != null && mtable.Rows.Count > 0)
                {
                    string str = mtable.Rows[0][0].ToString();
                    if (str.IndexOf("|") > 0)
                    {
                        result.Code = PublicFuction.CNullToInt(str.Split('|')[0]);
                        result.Summary = str.Split('|')[1];
                    }
                }
            }
            catch (Exception ex)
            {
                result.Summary = new PublicFrame().GetReplacedMessage(ex.Message);
                result.Code = -999;
            }
            if (result.Code == 100)
                return "";
            else
                return result.Summary;
        }
        #endregion

        private DataTable GetDataFromMain(string sql,string mainConn)
        {
            // Runs any query on the connection string it is given. CheckDataToSubServer also uses
            // it for the region, so despite its name it is not limited to the main server.
            DataTable dt = new DataTable();
            SqlConnection conn = new SqlConnection(mainConn);
            DataSource.Query(conn, sql,null, dt);
            return dt;
        }

        
        /// <summary>
        ///获取列
        /// </summary>
        /// <param name="connStr">传入字符串</param>
        /// <param name="tableName">传入表名</param>
        /// <returns></returns>
        private Hashtable GetColumnName(string connStr, string tableName)
        {
            try
            {
                // Maps each column name of tableName to itself, read from syscolumns on the given
                // connection. AddDataToSubServer uses the map to match source and destination
                // columns by name.
                Hashtable ht = new Hashtable();//实例化一个Hashtable类

                DataTable dt = new DataTable();
                SqlConnection conn = new SqlConnection(connStr);
                // object_id resolves the name on the target database. An unknown table gives NULL
                // there, which matches no rows, so the result is an empty map rather than null.
                string sql = @"select name from syscolumns where id=object_id(N'" + tableName + "')";
                DataSource.Query(conn, sql, null, dt);


                if (dt != null)//判断集合不为null
                {
                    for (int k = 0; k < dt.Rows.Count; k++)//循坏创集合，将上方找到的列名创成一个集合
                    {
                        string key = dt.Rows[k]["name"].ToString();
                        // The comparison is upper-cased, so a column named Id or id is skipped as
                        // well as ID, which keeps the identity column out of the mapping.
                        if (!key.ToUpper().Equals("ID"))
                        {
                            ht.Add(key, key);//添加到Hashtable实例化的类（Ht）当中
                        }
                    }
                }

                return ht;
            }
            catch (Exception)
            {
                // Any failure returns null. AddDataToSubServer then adds no explicit mappings.
                return null;
            }
        }

        private void AddLog(string msg)
        {
            // Writes one row to System_OperationLog, stamped with the database server's GETDATE(),
            // an empty IP and TypeID 0. It runs through DataSource.Execute with no connection
            // argument, unlike the region calls that pass one.
            var logSql = @"INSERT INTO dbo.System_OperationLog( UserID ,Summary ,OperatorDate ,IP ,TypeID )
                            VALUES (@UserID,@Summary,GETDATE(),'',0)";
            ParameterList logParam = new ParameterList();
            // The user comes from SystemUsers.UserID, not from the session value that the stored
            // procedures receive.
            logParam.addParameter("@UserID", SqlDbType.BigInt, 0, COSystemLib.Ado.SystemUsers.UserID);
            logParam.addParameter("@Summary", System.Data.SqlDbType.VarChar, 500, msg);

            // There is no try here, so a failed log insert throws to whichever method called
            // AddLog.
            COSystemLib.DataSource.Execute(logSql, logParam);
        }

        private static string HideSecret(string connString)
        {
            try
            {
                // Returns the connection string with its Password entry removed so it can be
                // written to the log. A null input is parsed as an empty string, and text the
                // builder cannot parse gives an empty string.
                SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder(connString ?? string.Empty);
                builder.Remove("Password");
                return builder.ConnectionString;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        private ReturnCode AddDataToSubServer(string tableName, string mainConn, string subConn)
        {
            // Copies every row of tableName for this task from the main database into the
            // same-named table on the region, inside one transaction. It does not delete existing
            // region rows itself; CheckDataToSubServer deletes them before calling it.
            ReturnCode rs = new ReturnCode();
            SqlTransaction SbTran = null;
            SqlConnection conn_sub = new SqlConnection(subConn);

            try
            {
                // Only the two fixed table names Wygl_BPM_ShouldChargeDelayDiscount and
                // Wygl_BPM_ShouldChargeDelayDiscountInfo are passed in by the callers here.
                string queryCmd = "SELECT * FROM " + tableName + " WHERE TaskID = " + taskID;
                DataTable queryTable = GetDataFromMain(queryCmd, mainConn);

                /**因当表是空表时会报列找不到的错误，故需加判断*/
                if (queryTable != null && queryTable.Rows.Count > 0)
                {
                    // Column names are read from the destination table. Every mapped name must
                    // also exist in queryTable, or WriteToServer fails and the catch rolls back.
                    Hashtable columnHash = GetColumnName(subConn, tableName);

                    // BeginTransaction needs an open connection. conn_sub was created just above,
                    // so this opens it on every call that gets this far.
                    if (conn_sub.State == ConnectionState.Closed)
                        conn_sub.Open();

                    using (SbTran = conn_sub.BeginTransaction())//此字段最好写在try里
                    {
                        // KeepIdentity keeps source identity values for any mapped identity
                        // column. ID itself is never mapped, because GetColumnName leaves it out.
                        using (SqlBulkCopy bulkCopy
                            = new SqlBulkCopy(conn_sub, SqlBulkCopyOptions.KeepIdentity, SbTran))
                        {
                            // With a null map no mappings are added, and SqlBulkCopy then matches
                            // columns by their position.
                            if (columnHash != null)
                            {
                                foreach (string key in columnHash.Keys)
                                {
                                    // A second guard on ID. GetColumnName has already dropped any
                                    // casing of it.
                                    if (key != "ID")
                                    {
                                        bulkCopy.ColumnMappings.Add(key, columnHash[key].ToString());
                                    }
                                }
                            }


                            //批量插入的临时表
                            bulkCopy.BatchSize = 3000;
                            // BatchSize sends the rows in groups of 3000. BulkCopyTimeout is in
                            // seconds, so the copy may run up to 6000 seconds before timing out.
                            bulkCopy.BulkCopyTimeout = 6000;
                            bulkCopy.DestinationTableName = tableName;
                            bulkCopy.WriteToServer(queryTable);

                        }

                        // Commit makes all copied rows visible together. A throw before this point
                        // leaves the transaction uncommitted and lands in the catch.
                        SbTran.Commit();
                    }

                    // Code 100 is set only after a commit. With no source rows, rs keeps the code
                    // it was constructed with. The callers in this class do not read the result
                    // either way.
                    rs.Code = 100;


                    string msg = string.Format("违约金减免流程TaskID={0} 主服务器表{1}同步完成", taskID, tableName);
                    AddLog(msg);
                }
                else
                {
                    string msg = string.Format("违约金减免流程TaskID={0} 主服务器表[{1}]无数据", taskID, tableName);
                    AddLog(msg);
                }
            }
            catch (Exception e)
            {
                // Rollback is attempted only while the transaction exists and is still tied to a
                // connection.
                if (null != SbTran && SbTran.Connection != null)
                {
                    SbTran.Rollback();
                }
                // -100 marks a failed copy. The replaced message is also logged with the task ID.
                rs.Code = -100;
                rs.Summary = new PublicFrame().GetReplacedMessage(e.Message);

                string msg = string.Format("违约金减免流程TaskID={0} 异常[{1}]", taskID, rs.Summary);
                AddLog(msg);
            }
            finally
            {
                // Closes and disposes the region connection only when it is open.
                if (conn_sub != null && conn_sub.State == System.Data.ConnectionState.Open)
                {
                    conn_sub.Close();
                    conn_sub.Dispose();
                }
            }
            return rs;
        }

        private ReturnCode CheckDataToSubServer(string mainConn, string subConn)
        {
            // Decides whether the region copy of this task is out of date and, if so, replaces it
            // from the main database. It returns code 100 on every path that does not throw,
            // whatever the copies report.
            ReturnCode rs = new ReturnCode();
            SqlConnection conn_sub = new SqlConnection(subConn);
            try
            {
                // The same query runs against both servers, and the three totals are then compared
                // as strings.
                string mesql = @"SELECT TotalBeforeAmount,TotalModifyAmount,TotalAfterAmount FROM Wygl_BPM_ShouldChargeDelayDiscount WHERE TaskID = " + taskID;
                string subsql = @"SELECT TotalBeforeAmount,TotalModifyAmount,TotalAfterAmount FROM Wygl_BPM_ShouldChargeDelayDiscount WHERE TaskID = " + taskID;


                DataTable mainTable = GetDataFromMain(mesql, mainConn);
                DataTable subTable = GetDataFromMain(subsql, subConn);

                string mainBefore = string.Empty;
                string mainModify = string.Empty;
                string mainAfter = string.Empty;
                // A missing row leaves the strings empty, so a task that is on main but absent
                // from the region has empty region values and differs from any non-empty main
                // totals.
                if (mainTable != null && mainTable.Rows.Count > 0)
                {
                    mainBefore = PublicFuction.CNullToStr(mainTable.Rows[0]["TotalBeforeAmount"]);
                    mainModify = PublicFuction.CNullToStr(mainTable.Rows[0]["TotalModifyAmount"]);
                    mainAfter = PublicFuction.CNullToStr(mainTable.Rows[0]["TotalAfterAmount"]);
                }

                string subBefore = string.Empty;
                string subModify = string.Empty;
                string subAfter = string.Empty;
                if (subTable != null && subTable.Rows.Count > 0)
                {
                    subBefore = PublicFuction.CNullToStr(subTable.Rows[0]["TotalBeforeAmount"]);
                    subModify = PublicFuction.CNullToStr(subTable.Rows[0]["TotalModifyAmount"]);
                    subAfter = PublicFuction.CNullToStr(subTable.Rows[0]["TotalAfterAmount"]);
                }

                // Example: main totals 500/100/400 and region totals 500/100/400 match, so the
                // detail versions are checked next. Region totals 500/0/500 differ, so the else
                // branch copies again. With no row on either side, all six strings are empty and
                // equal.
                if (mainBefore.Equals(subBefore) && mainModify.Equals(subModify) && mainAfter.Equals(subAfter))//适用于打回重发的操作，使得最近的版本同步主服务器
                {
                    // The detail row with the highest ID on each side supplies the DefGuid that is
                    // compared as the version marker.
                    mesql = @"SELECT top 1 DefGuid FROM Wygl_BPM_ShouldChargeDelayDiscountInfo WHERE TaskID = " + taskID + " order by ID desc ";
                    subsql = @"SELECT top 1 DefGuid FROM Wygl_BPM_ShouldChargeDelayDiscountInfo WHERE TaskID = " + taskID + " order by ID desc ";
                    DataTable mainInfoTable = GetDataFromMain(mesql, mainConn);
                    DataTable subInfoTable = GetDataFromMain(subsql, subConn);

                    string mainInfoDteGuid = string.Empty;
                    string subInfoDefGuid = string.Empty;

                    // An empty result leaves the GUID string empty, so a task with no detail rows
                    // on either side counts as in step.
                    if (mainInfoTable.Rows.Count > 0)
                    {
                        mainInfoDteGuid = PublicFuction.CNullToStr(mainInfoTable.Rows[0]["DefGuid"]);

                    }
                    if (subInfoTable.Rows.Count > 0)
                    {
                        subInfoDefGuid = PublicFuction.CNullToStr(subInfoTable.Rows[0]["DefGuid"]);

                    }

                    // The totals match but the newest detail row differs. The region rows for the
                    // task are dropped from both tables and copied again.
                    if (mainInfoDteGuid != subInfoDefGuid)//版本不一致（不考虑打回重发的情况）
                    {
                        //删除分区服务器数据
                        string deleteOldSubData = @" DELETE FROM Wygl_BPM_ShouldChargeDelayDiscount WHERE TaskID=" + taskID;
                        // Both DELETE statements go to the region as one batch on conn_sub, which
                        // DataSource.Execute receives unopened.
                        deleteOldSubData += @" DELETE FROM Wygl_BPM_ShouldChargeDelayDiscountInfo WHERE TaskID=" + taskID;
                        DataSource.Execute(conn_sub, deleteOldSubData, null);

                        // Connection strings are logged through HideSecret, so the log shows the
                        // servers without their passwords.
                        string msg = string.Format("违约金减免流程TaskID={0} mainConn={1}", taskID, HideSecret(mainConn));
                        string msg2 = string.Format("违约金减免流程TaskID={0} SubConn={1}", taskID, HideSecret(subConn));
                        AddLog(msg);
                        AddLog(msg2);
                        //重新写入新的数据
                        AddDataToSubServer("Wygl_BPM_ShouldChargeDelayDiscount", mainConn, subConn);
                        // The header table is copied before its detail table. Neither copy's
                        // ReturnCode is examined.
                        AddDataToSubServer("Wygl_BPM_ShouldChargeDelayDiscountInfo", mainConn, subConn);

                        rs.Code = 100;
                    }
                    else
                    {
                        // Totals and the newest DefGuid both match, so nothing on the region is
                        // changed.
                        rs.Code = 100;
                    }


                }
                else
                {
                    //删除分区服务器上已有此任务版本的的数据
                    string deleteOldSubData = @" DELETE FROM Wygl_BPM_ShouldChargeDelayDiscount WHERE TaskID=" + taskID;
                    deleteOldSubData += @" DELETE FROM Wygl_BPM_ShouldChargeDelayDiscountInfo WHERE TaskID=" + taskID;
                    // The totals differ, so the region rows are replaced without comparing
                    // DefGuid. The delete runs before the copies so the task's rows are not
                    // doubled on the region.
                    DataSource.Execute(conn_sub, deleteOldSubData, null);

                    string msg = string.Format("违约金减免流程TaskID={0} mainConn={1}", taskID, HideSecret(mainConn));
                    string msg2 = string.Format("违约金减免流程TaskID={0} SubConn={1}", taskID, HideSecret(subConn));
                    AddLog(msg);
                    AddLog(msg2);


                    //重新写入新的数据
                    AddDataToSubServer("Wygl_BPM_ShouldChargeDelayDiscount", mainConn, subConn);
                    AddDataToSubServer("Wygl_BPM_ShouldChargeDelayDiscountInfo", mainConn, subConn);
                    rs.Code = 100;
                }
            }
            catch (Exception e)
            {
                // The error is logged with the task ID and returned as -100. DoCustomBusiness does
                // not read this result.
                rs.Code = -100;
                rs.Summary = new PublicFrame().GetReplacedMessage(e.Message);
                string msg = string.Format("违约金减免流程TaskID={0} 异常[{1}]", TaskID, rs.Summary);
                AddLog(msg);
            }

            return rs;
        }

        private SqlConnection GetBllServer(string mainConnString, out string connString)
        {
            // Resolves the region connection for this task from the main database. It reads the
            // task's DBID from Wygl_BPM_ShouldChargeDelayDiscount and picks the System_ParamValue
            // row with ParamTypeID 90100585 and that ParamValueID.
            SqlConnection conn = null;
            connString = string.Empty;
            string dbSql =
                @"select * from System_ParamValue where ParamTypeID = 90100585 and ParamValueID = (
	                            SELECT TOP 1 DBID FROM dbo.Wygl_BPM_ShouldChargeDelayDiscount WHERE TaskID = "
                            + taskID +
                            @"
                            )";

            DataTable temptable = new DataTable();
            try
            {
                SqlConnection mainSqlConn = new SqlConnection(mainConnString);
                DataSource.Query(mainSqlConn, dbSql, null, temptable);
                if (temptable != null && temptable.Rows.Count > 0)
                {
                    // ParamValue goes through PublicFuction.Decrypt. The result is returned
                    // through connString, and the connection is created but not opened.
                    connString = PublicFuction.Decrypt(PublicFuction.CNullToStr(temptable.Rows[0]["ParamValue"]));
                    conn = new SqlConnection(connString);
                }
            }
            catch (Exception e)
            {
                // The exception's message and stack trace are logged together with the task ID.
                string msg = string.Format("违约金减免流程TaskID={0}" + e.Message +" "+e.StackTrace, taskID);
                AddLog(msg);

            }

            // Returns null, with connString left empty, when no row matches or the query fails.
            return conn;
        }

        #region 提交后销售台帐修改明细操作
        /// <summary>
        /// Runs after each submit. An empty StepID with a valid taskID means the request is being
        /// started. In that case it binds the request to the current region, copies the request's
        /// rows there and records the DBID. On later steps it re-syncs and, when IsFinished is "1",
        /// marks the request as finished on both sides. Errors are logged; unless the procedure
        /// reports code 100, the summary is returned to the workflow as the failure message.
        /// </summary>
        public override string DoCustomBusiness(string TaskID, string StepID, string Method, string IsFinished, System.Xml.XmlDocument doc, string isSaved)
        {
            // Logged before the try. If this first AddLog throws, DoCustomBusiness exits with that
            // exception instead of returning a message.
            string yy = string.Format("违约金减免流程TaskID={0} DoCustomBusiness开始 StepID={1} IsFinished={2}",TaskID,StepID, IsFinished);
            AddLog(yy);

            DataTable memoTable = new DataTable();
            ReturnCode result = new ReturnCode();
            try
            {
                string sql = string.Empty;
                SqlConnection bllsqlconn = null;
                DBAccessPageUrl dbAccessPageUrl = new DBAccessPageUrl();
                DBAccess dbAccess = null;

                // dbAccess first comes from the page. On the start step it names the region that
                // the new task is bound to.
                if (ConfigurationSettings.AppSettings["UsingDBAccess"] == "1")
                {
                    dbAccess = dbAccessPageUrl.GetDBAccess();
                }
                
                ParameterList p = new ParameterList();
                // @TaskID comes from the inherited taskID field; the TaskID argument appears only
                // in log text. All four flags are passed as strings, so IsFinished is compared
                // with "0" and "1" as text.
                p.addParameter("@TaskID", SqlDbType.VarChar, 50, taskID);
                p.addParameter("@StepID", SqlDbType.VarChar, 50, StepID);
                p.addParameter("@IsSaved", SqlDbType.VarChar, 50, isSaved);
                p.addParameter("@IsFinished", SqlDbType.VarChar, 50, IsFinished);
                p.addParameter("@UserID", SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"] != null ? HttpContext.Current.Session["UserID"].ToString() : "1");
                string proc = "Wygl_ShouldChargeDelayDiscount_BPM_CustomBusiness";
                string bllConnString = string.Empty;
                // On later steps with no page DBAccess and the setting on, the region is looked up
                // from the DBID recorded at the start. GetDBAccess returns an object even when no
                // row matches, so dbAccess is non-null after this call.
                if (StepID != "" && dbAccess == null)
                {
                    if (ConfigurationSettings.AppSettings["UsingDBAccess"] == "1")
                    {
                        dbAccess = GetDBAccess(dbAccessPageUrl.GetMainServer());

                    }
                }

                //使用业务分区
                if (dbAccess != null && ConfigurationSettings.AppSettings["UsingDBAccess"] == "1")
                {
                    // This region branch needs both a DBAccess and the setting. Otherwise the else
                    // branch runs the procedure on the main database only.
                    string mainConnString = dbAccessPageUrl.GetMainServer();

                    // A start step (empty StepID and a bound task) uses the page's DBAccess,
                    // because that step is where the DBID gets written. Later steps use the DBID
                    // saved on the task's main row, via GetBllServer.
                    if (StepID == "" && taskID != -1)
                    {
                        bllConnString = PublicFuction.Decrypt(dbAccess.ConnStr);
                        bllsqlconn = new SqlConnection(bllConnString);
                    }
                    else
                    {
                        bllsqlconn = GetBllServer(mainConnString, out bllConnString);
                    }
                    //绑定分区，给分区赋值，只有发起步骤才如此操作
                    if (StepID == "" && taskID != -1)
                    {
                        // The start step passes @DBID to the procedure. It then does the following
                        // in order: log both connections, copy the header and detail rows, then
                        // mark the main row.
                        p.addParameter("@DBID", SqlDbType.Int, 0, dbAccess.DBAccessID);
                        string msg = string.Format("违约金减免流程TaskID={0} mainConn={1}", taskID, HideSecret(mainConnString));
                        string msg2 = string.Format("违约金减免流程TaskID={0} SubConn={1}", taskID, HideSecret(bllConnString));
                        AddLog(msg);
                        AddLog(msg2);

                        // The copies run before the UPDATE below, so the region rows carry
                        // IsSubmitCheck and DBID as they were before this step.
                        AddDataToSubServer("Wygl_BPM_ShouldChargeDelayDiscount", mainConnString, bllConnString);
                        AddDataToSubServer("Wygl_BPM_ShouldChargeDelayDiscountInfo", mainConnString, bllConnString);

                        // IsSubmitCheck 1 and the DBID are written only to the main database.
                        // GetBllServer and GetDBAccess read that DBID on every later step.
                        sql = @"UPDATE Wygl_BPM_ShouldChargeDelayDiscount SET IsSubmitCheck = 1,DBID = " + dbAccess.DBAccessID + @" WHERE TaskID = " + taskID;
                        string msg3 = string.Format("更新分区编号sql={0} TaskID={1}", sql, taskID);
                        AddLog(msg3);
                        DataSource.Execute(sql, null);
                    }

                    //每个中间步骤同步一次
                    if (StepID != "" && IsFinished == "0")
                    {
                        // An intermediate step (IsFinished "0") brings the region in line with
                        // main through CheckDataToSubServer, then marks the main row with
                        // IsSubmitCheck 1.
                        CheckDataToSubServer(mainConnString, bllConnString);
                        sql = @"UPDATE Wygl_BPM_ShouldChargeDelayDiscount SET IsSubmitCheck = 1 WHERE TaskID = " + taskID;
                        DataSource.Execute(sql, null);
                    }

                    //最后一个步骤需要更新结束状态，并需要同步到主服务器
                    if (StepID != "" && IsFinished == "1")
                    {
                        // The last step looks the region up again and writes IsSubmitCheck 2, to
                        // the main row first and then to the region row.
                        bllsqlconn = GetBllServer(mainConnString, out bllConnString);
                        string msg = string.Format("违约金减免流程TaskID={0} 流程结束", taskID);
                        AddLog(msg);
                        sql = @"UPDATE Wygl_BPM_ShouldChargeDelayDiscount SET IsSubmitCheck = 2 WHERE TaskID = " + taskID;
                        DataSource.Execute(sql, null);
                        DataSource.Execute(bllsqlconn, sql, null);
                    }

                    // In this branch the procedure runs only on the region, with the additional
                    // value 1800 passed to RunProc. A later step whose IsFinished is neither "0"
                    // nor "1" reaches this point without any sync.
                    result = COSystemLib.DataSource.RunProc(bllsqlconn, proc, p, memoTable, 1800);
                }
                else
                {
                    //公共服务器上执行更新
                    string msg = string.Format("违约金减免流程TaskID={0} dbAccess=null", taskID);
                    // dbAccess is null or the setting is off: only the main database runs the
                    // procedure, and all region copying is skipped.
                    AddLog(msg);
                    result = COSystemLib.DataSource.RunProc(proc, p, memoTable);
                }
                // The same "code|summary" parsing as the other handlers, applied to memoTable.
                if (memoTable != null && memoTable.Rows.Count > 0)
                {
                    string str = memoTable.Rows[0][0].ToString();
                    if (str.IndexOf("|") > 0)
                    {
                        result.Code = PublicFuction.CNullToInt(str.Split('|')[0]);
                        result.Summary = str.Split('|')[1];
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged under the TaskID argument and returned as the failure
                // message with code -999.
                result.Summary = new PublicFrame().GetReplacedMessage(ex.Message);
                result.Code = -999;

                string msg = string.Format("违约金减免流程TaskID={0} DoCustomBusiness异常[{1}]", TaskID, result.Summary);
                AddLog(msg);

            }
            if (result.Code == 100)
                return "";
            else
                return result.Summary;
        }

        #endregion


        #region 批量同意前
        public override bool BeforeStepApproved(bool isBatchApproved, string Method, System.Xml.XmlDocument doc)
        {
            // A null doc is treated as the batch path here; isBatchApproved itself is not read.
            // Only the step whose name matches the literal below is blocked, by throwing. Every
            // other case returns true.
            if (doc == null)
            {
                if (base.StepName == "主责部门备案归档")
                {
                    throw new NSBPMException("违约金减免流程-主责部门备案归档步骤不能使用批量同意功能！");
                }
            }
            return true;
        }
        #endregion
        /// <summary>
        /// 批量同意
        /// </summary>
        /// <param name="isTaskFinish">流程是否结束</param>
        /// <param name="stepid">同意的步骤ID</param>
        /// <returns></returns>
        public override string StepBtachApproved(bool isTaskFinish, int stepid)
        {
            // Batch approval does none of the copying that DoCustomBusiness does. It only updates
            // IsSubmitCheck on the main row and runs the batch procedure.
            DataTable mtable = new DataTable();
            ReturnCode result = new ReturnCode();
            try
            {
                string sql = string.Empty;
                SqlConnection bllsqlconn = null;
                DBAccessPageUrl dbAccessPageUrl = new DBAccessPageUrl();
                DBAccess dbAccess = null;

                if (ConfigurationSettings.AppSettings["UsingDBAccess"] == "1")
                {
                    dbAccess = dbAccessPageUrl.GetDBAccess();
                }

                ParameterList p = new ParameterList();
                p.addParameter("@TaskID", SqlDbType.Int, 0, Convert.ToInt32(this.TaskID));
                p.addParameter("@StepID", SqlDbType.Int, 0, stepid);
                // @IsFinished is passed as a bit here, unlike the string flags in
                // DoCustomBusiness.
                p.addParameter("@IsFinished", SqlDbType.Bit, 0, isTaskFinish);
                p.addParameter("@UserID", SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"] != null ? HttpContext.Current.Session["UserID"].ToString() : "1");
                string proc = "Wygl_ShouldChargeDelayDiscount_BPM_StepBtachApproved";

                // With the setting on, the page's DBAccess is replaced by the one found from the
                // task's DBID. GetDBAccess always returns an object, so the region branch is taken
                // whenever the setting is "1".
                if (ConfigurationSettings.AppSettings["UsingDBAccess"] == "1")
                {
                    dbAccess = GetDBAccess(dbAccessPageUrl.GetMainServer());
                }

                //使用业务分区
                if (dbAccess != null)
                {
                    // ConnStr from System_ParamValue is decrypted here, the same way GetBllServer
                    // decrypts ParamValue.
                    bllsqlconn = new SqlConnection(PublicFuction.Decrypt(dbAccess.ConnStr));
                    // A stepid of 0 skips both status updates. Otherwise IsSubmitCheck becomes 1
                    // while the task continues and 2 when it finishes, on the main row only.
                    if (stepid != 0 && !isTaskFinish)
                    {
                        sql = @"UPDATE Wygl_BPM_ShouldChargeDelayDiscount SET IsSubmitCheck = 1 WHERE TaskID = " + TaskID;
                        DataSource.Execute(sql, null);
                    }

                    if (stepid != 0 && isTaskFinish)
                    {
                        sql = @"UPDATE Wygl_BPM_ShouldChargeDelayDiscount SET IsSubmitCheck = 2 WHERE TaskID = " + TaskID;
                        DataSource.Execute(sql, null);
                    }

                    // In this branch the batch procedure runs on the region only.
                    result = DataSource.RunProc(bllsqlconn, proc, p, mtable);

                }
                else
                {
                    //公共服务器上执行更新
                    result = DataSource.RunProc(proc, p, mtable);
                }



                if (mtable != null && mtable.Rows.Count > 0)
                {
                    string str = mtable.Rows[0][0].ToString();
                    if (str.IndexOf("|") > 0)
                    {
                        result.Code = PublicFuction.CNullToInt(str.Split('|')[0]);
                        result.Summary = str.Split('|')[1];
                    }
                }
            }
            catch (Exception ex)
            {
                result.Summary = new PublicFrame().GetReplacedMessage(ex.Message);
                result.Code = -999;
            }
            if (result.Code == 100)
                return "";
            else
                return result.Summary;
        }

        #region 删除前
        public override bool BeforeDelete(bool fromBPM)
        {
            // Asks the main database whether the task may be deleted. Any answer other than code
            // 100, including a caught exception, is thrown as NSBPMException carrying the summary,
            // so this method never returns false.
            DataTable mtable = new DataTable();
            ReturnCode result = new ReturnCode();
            try
            {

                ParameterList p = new ParameterList();
                p.addParameter("@TaskID", SqlDbType.Int, 0, Convert.ToInt32(this.TaskID));
                p.addParameter("@UserID", SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"] != null ? HttpContext.Current.Session["UserID"].ToString() : "1");
                string proc = "Wygl_ShouldChargeDelayDiscount_BPM_BeforeDelete";

                result = COSystemLib.DataSource.RunProc(proc, p, mtable);

                if (mtable != null && mtable.Rows.Count > 0)
                {
                    string str = mtable.Rows[0][0].ToString();
                    if (str.IndexOf("|") > 0)
                    {
                        result.Code = PublicFuction.CNullToInt(str.Split('|')[0]);
                        result.Summary = str.Split('|')[1];
                    }
                }
            }
            catch (Exception ex)
            {
                result.Summary = new PublicFrame().GetReplacedMessage(ex.Message);
                result.Code = -999;
            }

            if (result.Code == 100)
                return true;
            else
                throw new COSystemLib.BPMWorkFlow.NSBPMException(result.Summary.ToString());
        }
        #endregion

        #region 退回重填前
        public override bool BeforeRecedeRestart(bool fromBPM)
        {
            // Has the same check-and-throw shape as BeforeDelete, using the before-restart
            // procedure on the main database only.
            DataTable mtable = new DataTable();
            ReturnCode result = new ReturnCode();
            try
            {

                ParameterList p = new ParameterList();
                p.addParameter("@TaskID", SqlDbType.Int, 0, Convert.ToInt32(this.TaskID));
                p.addParameter("@UserID", SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"] != null ? HttpContext.Current.Session["UserID"].ToString() : "1");
                string proc = "Wygl_ShouldChargeDelayDiscount_BPM_BeforeRestart";

                result = COSystemLib.DataSource.RunProc(proc, p, mtable);

                if (mtable != null && mtable.Rows.Count > 0)
                {
                    string str = mtable.Rows[0][0].ToString();
                    if (str.IndexOf("|") > 0)
                    {
                        result.Code = PublicFuction.CNullToInt(str.Split('|')[0]);
                        result.Summary = str.Split('|')[1];
                    }
                }
            }
            catch (Exception ex)
            {
                result.Summary = new PublicFrame().GetReplacedMessage(ex.Message);
                result.Code = -999;
            }

            if (result.Code == 100)
                return true;
            else
                throw new COSystemLib.BPMWorkFlow.NSBPMException(result.Summary.ToString());
        }
        #endregion

        #region 删除
        public override string TaskDelete(bool fromBPM)
        {
            // Deletion follows Reject's pattern. The delete procedure runs on main and, when a
            // region is resolved from the task's DBID, on the region as well.
            DataTable mtable = new DataTable();
            ReturnCode result = new ReturnCode();
            try
            {
                ParameterList p = new ParameterList();
                p.addParameter("@TaskID", SqlDbType.Int, 0, Convert.ToInt32(this.TaskID));
                p.addParameter("@UserID", SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"] != null ? HttpContext.Current.Session["UserID"].ToString() : "1");
                string proc = "Wygl_ShouldChargeDelayDiscount_BPM_Delete";
                DBAccessPageUrl dbPageUrl = new DBAccessPageUrl();
                DBAccess dbAccess = null;
                if (System.Configuration.ConfigurationSettings.AppSettings["UsingDBAccess"] == "1")
                {
                    dbAccess = dbPageUrl.GetDBAccess();
                }

                SqlConnection bllsqlconn = null;
                if (dbAccess != null)
                {
                    string bllConnString = string.Empty;
                    string mainConnString = dbPageUrl.GetMainServer();
                    bllsqlconn = GetBllServer(mainConnString, out bllConnString);

                    // Main runs first and then the region. When both run, the returned code is the
                    // region's.
                    result = COSystemLib.DataSource.RunProc(proc, p, mtable);
                    result = COSystemLib.DataSource.RunProc(bllsqlconn, proc, p, mtable);

                    string msg = string.Format("违约金减免流程TaskID={0} 流程删除状态同步", TaskID);
                    AddLog(msg);
                }
                else
                {
                    if (ConfigurationSettings.AppSettings["UsingDBAccess"] == null
                        || ConfigurationSettings.AppSettings["UsingDBAccess"] != "1")
                    {
                        result = COSystemLib.DataSource.RunProc(proc, p, mtable);

                    }
                    else
                    {
                        string bllConnString = string.Empty;
                        string mainConnString = dbPageUrl.GetMainServer();
                        bllsqlconn = GetBllServer(mainConnString, out bllConnString);

                        result = COSystemLib.DataSource.RunProc(proc, p, mtable);
                        result = COSystemLib.DataSource.RunProc(bllsqlconn, proc, p, mtable);
                        string msg = string.Format("违约金减免流程(主服务器流程删除)TaskID={0} 流程删除状态同步", TaskID);
                        AddLog(msg);
                    }
                }

                if (mtable != null && mtable.Rows.Count > 0)
                {
                    string str = mtable.Rows[0][0].ToString();
                    if (str.IndexOf("|") > 0)
                    {
                        result.Code = PublicFuction.CNullToInt(str.Split('|')[0]);
                        result.Summary = str.Split('|')[1];
                    }
                }
            }
            catch (Exception ex)
            {
                result.Summary = new PublicFrame().GetReplacedMessage(ex.Message);
                result.Code = -999;
            }
            if (result.Code == 100)
                return "";
            else
                return result.Summary;
        }
        #endregion

        #region 跳转
        /// <summary>
        /// 跳转
        /// </summary>
        /// <param name="fromBPM">true表示从BPM发出调用，false表示通过代码操作触发</param>
        /// <param name="fromStepIds">起始步骤，可能同步，则为多个</param>
        /// <param name="toStepName">要跳转到的目标步骤名</param>
        /// <returns>返回提示信息</returns>
        public override string Jump(bool fromBPM, int[] fromStepIds, string toStepName)
        {
            // Jump runs only on the main database; no region call is made here.
            DataTable memoTable = new DataTable();
            ReturnCode result = new ReturnCode();
            try
            {
                ParameterList p = new ParameterList();
                p.addParameter("@TaskID", SqlDbType.Int, 0, Convert.ToInt32(this.TaskID));
                // Only the first source step is sent. An empty fromStepIds throws, and the catch
                // returns that as code -999.
                p.addParameter("@StepID", SqlDbType.Int, 0, fromStepIds[0]);
                p.addParameter("@ToStepName", SqlDbType.NVarChar, 200, toStepName);
                // The user comes from SystemUsers.UserID rather than from the session.
                p.addParameter("@UserID", SqlDbType.BigInt, 0, COSystemLib.Ado.SystemUsers.UserID);
                string proc = "Wygl_ShouldChargeDelayDiscount_BPM_Jump";
                result = COSystemLib.DataSource.RunProc(proc, p, memoTable);
                if (memoTable != null && memoTable.Rows.Count > 0)
                {
                    string str = memoTable.Rows[0][0].ToString();
                    if (str.IndexOf("|") > 0)
                    {
                        result.Code = PublicFuction.CNullToInt(str.Split('|')[0]);
                        result.Summary = str.Split('|')[1];
                    }
                }
            }
            catch (Exception ex)
            {
                result.Summary = new PublicFrame().GetReplacedMessage(ex.Message);
                result.Code = -999;
            }
            if (result.Code == 100)
                return "";
            else
                return result.Summary;
        }
        #endregion

        #region 跳转前
        /// <summary>
        /// 跳转前
        /// </summary>
        /// <param name="fromBPM">true表示从BPM发出调用，false表示通过代码操作触发</param>
        /// <param name="fromStepIds">起始步骤，可能同步，则为多个</param>
        /// <param name="toStepName">要跳转到的目标步骤名</param>
        /// <returns>返回提示信息</returns>
        public override bool BeforeJump(bool fromBPM, int[] fromStepIds, string toStepName)
        {
            // Validates the jump through the before-jump procedure on main. Unless it returns code
            // 100, it throws NSBPMException with the summary.
            DataTable memoTable = new DataTable();
            ReturnCode result = new ReturnCode();
            try
            {
                ParameterList p = new ParameterList();
                p.addParameter("@TaskID", SqlDbType.Int, 0, Convert.ToInt32(this.TaskID));
                p.addParameter("@StepID", SqlDbType.Int, 0, fromStepIds[0]);
                p.addParameter("@ToStepName", SqlDbType.NVarChar, 200, toStepName);
                p.addParameter("@UserID", SqlDbType.BigInt, 0, COSystemLib.Ado.SystemUsers.UserID);
                string proc = "Wygl_ShouldChargeDelayDiscount_BPM_BeforeJump";
                result = COSystemLib.DataSource.RunProc(proc, p, memoTable);
                if (memoTable != null && memoTable.Rows.Count > 0)
                {
                    string str = memoTable.Rows[0][0].ToString();
                    if (str.IndexOf("|") > 0)
                    {
                        result.Code = PublicFuction.CNullToInt(str.Split('|')[0]);
                        result.Summary = str.Split('|')[1];
                    }
                }
            }
            catch (Exception ex)
            {
                result.Summary = new PublicFrame().GetReplacedMessage(ex.Message);
                result.Code = -999;
            }
            if (result.Code == 100)
                return true;
            else
                throw new COSystemLib.BPMWorkFlow.NSBPMException(result.Summary.ToString());

        }
        #endregion

        #region 取回前
        /// <summary>
        /// 取回前  业主需求项目为独立调度
        /// </summary>
        /// <param name="fromStepID">起始步骤</param>
        /// <param name="toStepIDs">要取回到的目标步骤，可能同步，则为多个</param>
        /// <returns>true继续,false中断</returns>
        public override bool BeforeRecedeBack(int fromStepID, int[] toStepIDs)
        {
            // Every recall attempt that passes through this check is refused by throwing, with the
            // message given in the literal.
            throw new COSystemLib.BPMWorkFlow.NSBPMException("该流程不能取回，请使用调度功能！");
        }
        #endregion

        #region 中断前
        /// <summary>
        /// 中断前
        /// </summary>
        /// <param name="fromBPM">true表示从BPM发出调用，false表示通过代码操作触发</param>
        /// <returns></returns>
        public override bool BeforeAbort(bool fromBPM)
        {
            // Abort is checked with the same procedure BeforeDelete uses, so the rules that allow
            // deleting a task also decide whether it can be aborted.
            DataTable memoTable = new DataTable();
            ReturnCode result = new ReturnCode();
            try
            {

                ParameterList p = new ParameterList();
                p.addParameter("@TaskID", SqlDbType.Int, 0, Convert.ToInt32(this.TaskID));
                p.addParameter("@UserID", SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"] != null ? HttpContext.Current.Session["UserID"].ToString() : "1");
                string proc = "Wygl_ShouldChargeDelayDiscount_BPM_BeforeDelete";

                result = COSystemLib.DataSource.RunProc(proc, p, memoTable);

                if (memoTable != null && memoTable.Rows.Count > 0)
                {
                    string str = memoTable.Rows[0][0].ToString();
                    if (str.IndexOf("|") > 0)
                    {
                        result.Code = PublicFuction.CNullToInt(str.Split('|')[0]);
                        result.Summary = str.Split('|')[1];
                    }
                }
            }
            catch (Exception ex)
            {
                result.Summary = new PublicFrame().GetReplacedMessage(ex.Message);
                result.Code = -999;
            }

            if (result.Code == 100)
                return true;
            else
                throw new COSystemLib.BPMWorkFlow.NSBPMException(result.Summary.ToString());
        }
        #endregion


        #region 中断
        /// <summary>
        /// 中断
        /// </summary>
        /// <param name="fromBPM">true表示从BPM发出调用，false表示通过代码操作触发</param>
        /// <returns>返回提示信息</returns>
        public override string Abort(bool fromBPM)
        {

            // Abort runs the delete procedure, the same as TaskDelete, on main and on the region
            // resolved from the task's DBID. Its log text also matches TaskDelete's.
            DataTable memoTable = new DataTable();
            ReturnCode result = new ReturnCode();
            try
            {
                ParameterList p = new ParameterList();
                p.addParameter("@TaskID", SqlDbType.Int, 0, Convert.ToInt32(this.TaskID));
                p.addParameter("@UserID", SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"] != null ? HttpContext.Current.Session["UserID"].ToString() : "1");
                string proc = "Wygl_ShouldChargeDelayDiscount_BPM_Delete";
                DBAccessPageUrl dbPageUrl = new DBAccessPageUrl();
                DBAccess dbAccess = null;
                if (System.Configuration.ConfigurationSettings.AppSettings["UsingDBAccess"] == "1")
                {
                    dbAccess = dbPageUrl.GetDBAccess();
                }

                SqlConnection bllsqlconn = null;
                if (dbAccess != null)
                {
                    string bllConnString = string.Empty;
                    string mainConnString = dbPageUrl.GetMainServer();
                    bllsqlconn = GetBllServer(mainConnString, out bllConnString);

                    result = COSystemLib.DataSource.RunProc(proc, p, memoTable);
                    result = COSystemLib.DataSource.RunProc(bllsqlconn, proc, p, memoTable);

                    string msg = string.Format("违约金减免流程TaskID={0} 流程删除状态同步", TaskID);
                    AddLog(msg);
                }
                else
                {
                    if (ConfigurationSettings.AppSettings["UsingDBAccess"] == null
                        || ConfigurationSettings.AppSettings["UsingDBAccess"] != "1")
                    {
                        result = COSystemLib.DataSource.RunProc(proc, p, memoTable);

                    }
                    else
                    {
                        string bllConnString = string.Empty;
                        string mainConnString = dbPageUrl.GetMainServer();
                        bllsqlconn = GetBllServer(mainConnString, out bllConnString);

                        result = COSystemLib.DataSource.RunProc(proc, p, memoTable);
                        result = COSystemLib.DataSource.RunProc(bllsqlconn, proc, p, memoTable);
                        string msg = string.Format("违约金减免流程(主服务器流程删除)TaskID={0} 流程删除状态同步", TaskID);
                        AddLog(msg);
                    }
                }

                if (memoTable != null && memoTable.Rows.Count > 0)
                {
                    string str = memoTable.Rows[0][0].ToString();
                    if (str.IndexOf("|") > 0)
                    {
                        result.Code = PublicFuction.CNullToInt(str.Split('|')[0]);
                        result.Summary = str.Split('|')[1];
                    }
                }
            }
            catch (Exception ex)
            {
                result.Summary = new PublicFrame().GetReplacedMessage(ex.Message);
                result.Code = -999;
            }
            if (result.Code == 100)
                return "";
            else
                return result.Summary;

        }
        #endregion

        #region 取回
        /// <summary>
        /// 取回
        /// </summary>
        /// <param name="fromBPM">true表示从BPM发出调用，false表示通过代码操作触发</param>
        /// <param name="fromStepID">起始步骤，可能同步，则为多个</param>
        /// <param name="toStepIDs">要取回到的目标步骤，可能同步，则为多个</param>
        /// <returns>返回提示信息</returns>
        public override string RecedeBack(bool fromBPM, int fromStepID, int[] toStepIDs)
        {
            // Recall runs its procedure on the main database here, before the region check, and
            // again inside each branch below. The last call's ReturnCode is the one kept.
            DataTable memoTable = new DataTable();
            ReturnCode result = new ReturnCode();
            try
            {
                ParameterList p = new ParameterList();
                p.addParameter("@TaskID", SqlDbType.Int, 0, Convert.ToInt32(this.TaskID));
                // @StepID is the first target step; an empty toStepIDs throws and is returned as
                // code -999. No @UserID is passed to this procedure.
                p.addParameter("@StepID", SqlDbType.Int, 0, toStepIDs[0]);
                string proc = "Wygl_ShouldChargeDelayDiscount_BPM_RecedeBack";
                result = COSystemLib.DataSource.RunProc(proc, p, memoTable);

                DBAccessPageUrl dbPageUrl = new DBAccessPageUrl();
                DBAccess dbAccess = null;
                if (System.Configuration.ConfigurationSettings.AppSettings["UsingDBAccess"] == "1")
                {
                    dbAccess = dbPageUrl.GetDBAccess();
                }

                SqlConnection bllsqlconn = null;
                if (dbAccess != null)
                {
                    // The region comes from the page's DBAccess, as in RecedeRestart, not from the
                    // task's DBID.
                    bllsqlconn = new SqlConnection(PublicFuction.Decrypt(dbAccess.ConnStr));

                    result = COSystemLib.DataSource.RunProc(proc, p, memoTable);
                    result = COSystemLib.DataSource.RunProc(bllsqlconn, proc, p, memoTable);
                    string msg = string.Format("违约金减免流程TaskID={0} 流程取回至发起步骤时状态同步", TaskID);
                    AddLog(msg);
                }
                else
                {
                    // With the setting off, main runs the procedure a second time here. With the
                    // setting on but no page DBAccess, GetBllServer supplies the region.
                    if (ConfigurationSettings.AppSettings["UsingDBAccess"] == null
                         || ConfigurationSettings.AppSettings["UsingDBAccess"] != "1")
                    {
                        result = COSystemLib.DataSource.RunProc(proc, p, memoTable);

                    }
                    else
                    {
                        string connString = string.Empty;
                        string mainConnString = dbPageUrl.GetMainServer();
                        bllsqlconn = GetBllServer(mainConnString, out connString);

                        result = COSystemLib.DataSource.RunProc(proc, p, memoTable);
                        result = COSystemLib.DataSource.RunProc(bllsqlconn, proc, p, memoTable);
                        string msg = string.Format("违约金减免流程(主服务器取回)TaskID={0} 流程取回至发起步骤时状态同步", TaskID);
                        AddLog(msg);
                    }
                }

                if (memoTable != null && memoTable.Rows.Count > 0)
                {
                    string str = memoTable.Rows[0][0].ToString();
                    if (str.IndexOf("|") > 0)
                    {
                        result.Code = PublicFuction.CNullToInt(str.Split('|')[0]);
                        result.Summary = str.Split('|')[1];
                    }
                }
            }
            catch (Exception ex)
            {
                result.Summary = new PublicFrame().GetReplacedMessage(ex.Message);
                result.Code = -999;
            }
            if (result.Code == 100)
                return "";
            else
                return result.Summary;
        }
        #endregion

        #region 查询数据库地址
        public COSystemLib.Base.DBAccess GetDBAccess(string mainConnString)
        {
            // Builds a DBAccess for the task's region from the same System_ParamValue lookup as
            // GetBllServer. ConnStr is left as stored, and the callers pass it through
            // PublicFuction.Decrypt.
            string dbSql =
                @"select * from System_ParamValue where ParamTypeID = 90100585 and ParamValueID = (
	                            SELECT TOP 1 DBID FROM dbo.Wygl_BPM_ShouldChargeDelayDiscount WHERE TaskID = "
                            + taskID +
                            @"
                            )";
            DataTable temptable = new DataTable();
            // Always returned, even when no row matches. In that case its fields keep whatever the
            // DBAccess constructor gives them.
            COSystemLib.Base.DBAccess dbAccess = new COSystemLib.Base.DBAccess();
            SqlConnection mainSqlConn = new SqlConnection(mainConnString);
            // There is no try here. A query failure, or a ParamValueID that long.Parse rejects,
            // throws to the caller's catch.
            DataSource.Query(mainSqlConn, dbSql, null, temptable);
            if (temptable.Rows.Count > 0)
            {
                dbAccess.DBAccessID = long.Parse(temptable.Rows[0]["ParamValueID"].ToString());
                dbAccess.DBAccessName = temptable.Rows[0]["ParamValueName"].ToString();
                dbAccess.ConnStr = temptable.Rows[0]["ParamValue"].ToString();
            }
            return dbAccess;
        }
        #endregion

        /// <summary>
        /// 取回至发起步骤：主服务器与分区服务器同步执行取回处理
        /// </summary>
        public override string PickBackRestart(bool fromBPM)
        {
            // Recall to the start step reuses the RecedeBack procedure with @StepID fixed at 0.
            // Like RecedeBack, it runs the procedure on main before the region branches and again
            // inside them.
            DataTable mtable = new DataTable();
            ReturnCode result = new ReturnCode();
            try
            {
                ParameterList p = new ParameterList();
                p.addParameter("@TaskID", SqlDbType.Int, 0, Convert.ToInt32(this.TaskID));
                p.addParameter("@StepID", SqlDbType.Int, 0, 0);
                string proc = "Wygl_ShouldChargeDelayDiscount_BPM_RecedeBack";
                result = COSystemLib.DataSource.RunProc(proc, p, mtable);

                DBAccessPageUrl dbPageUrl = new DBAccessPageUrl();
                DBAccess dbAccess = null;
                if (System.Configuration.ConfigurationSettings.AppSettings["UsingDBAccess"] == "1")
                {
                    dbAccess = dbPageUrl.GetDBAccess();
                }

                SqlConnection bllsqlconn = null;
                if (dbAccess != null)
                {
                    // The region is taken from the page's DBAccess, decrypted, as in RecedeBack.
                    bllsqlconn = new SqlConnection(PublicFuction.Decrypt(dbAccess.ConnStr));

                    result = COSystemLib.DataSource.RunProc(proc, p, mtable);
                    result = COSystemLib.DataSource.RunProc(bllsqlconn, proc, p, mtable);
                    string msg = string.Format("违约金减免流程TaskID={0} 流程取回至发起步骤时状态同步", TaskID);
                    AddLog(msg);
                }
                else
                {
                    // With the setting on but no page DBAccess, the task's recorded DBID is used
                    // through GetBllServer.
                    if (ConfigurationSettings.AppSettings["UsingDBAccess"] == null
                         || ConfigurationSettings.AppSettings["UsingDBAccess"] != "1")
                    {
                        result = COSystemLib.DataSource.RunProc(proc, p, mtable);

                    }
                    else
                    {
                        string connString = string.Empty;
                        string mainConnString = dbPageUrl.GetMainServer();
                        bllsqlconn = GetBllServer(mainConnString, out connString);

                        result = COSystemLib.DataSource.RunProc(proc, p, mtable);
                        result = COSystemLib.DataSource.RunProc(bllsqlconn, proc, p, mtable);
                        string msg = string.Format("违约金减免流程(主服务器取回)TaskID={0} 流程取回至发起步骤时状态同步", TaskID);
                        AddLog(msg);
                    }
                }

                if (mtable != null && mtable.Rows.Count > 0)
                {
                    string str = mtable.Rows[0][0].ToString();
                    if (str.IndexOf("|") > 0)
                    {
                        result.Code = PublicFuction.CNullToInt(str.Split('|')[0]);
                        result.Summary = str.Split('|')[1];
                    }
                }
            }
            catch (Exception ex)
            {
                result.Summary = new PublicFrame().GetReplacedMessage(ex.Message);
                result.Code = -999;
            }
            // Same return rule as the other string handlers: an empty string for code 100,
            // otherwise the summary.
            if (result.Code == 100)
                return "";
            else
                return result.Summary;
        }
    }
    #endregion
}
