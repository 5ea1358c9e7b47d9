/*
 * Backs the receivable-discount screens and workflow by sending parameter lists to stored
 * procedures and inline SQL. These query receivables, compute merged discount results, check
 * discount policy, find charge details already held by an active discount or modify workflow, and
 * re-run failed discount lines for a finished task. Query conditions arrive as one string that
 * ConditionToDict splits into a key map, and each method indexes the keys it needs. A DefGuid made
 * by GuidTo16String links the merge step to later detail queries, and GetTaskID maps that DefGuid
 * to a task. When the UsingDBAccess setting is "1", detail reads go to a per-task business
 * database whose encrypted connection string is looked up on the main server. Lookup errors and
 * per-line batch failures are written to the operation log through AddLog.
 */
using COSystemLib;
using COSystemLib.Ado;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using COSystemLib.Base;
using System.Configuration;
using COSystemLib.BPMWorkFlow;
namespace WyglClass.Charge
{
    /// <summary>
    /// Holds no instance state: each method builds its own ParameterList and DataTable, and the
    /// current user is read from SystemUsers.UserID at call time.
    /// </summary>
    public class ShouldChargeDiscount
    {
        /// <summary> 应收款减免撤销查询
        /// </summary>
        /// <param name="condition">Dictionary用§作行分隔符，∝作字段内容分隔符</param>
        /// <returns></returns>
        public DataTable GetDisCountRevokeInfo(string condition)
        {
            // Every key read below must be in the map, or the indexer throws KeyNotFoundException;
            // a null or empty condition gives a null map, so the first index throws
            // NullReferenceException.
            Dictionary<string, string> condCollection = ConditionToDict(condition);
            ParameterList prams = new ParameterList();
            // Condition keys feed parameters under other names: CalcStartDate and CalcEndDate
            // become @BeginDate and @EndDate, and IsPaid becomes @IsPaidArray.
            prams.addParameter("@TaskID", SqlDbType.VarChar, -1, condCollection["TaskID"]);
            prams.addParameter("@HouseID", SqlDbType.VarChar, -1, condCollection["HouseID"]);
            prams.addParameter("@CustomerName", SqlDbType.VarChar, 80, condCollection["CustomerName"]);
            prams.addParameter("@ChargeItemID", SqlDbType.VarChar, 10, condCollection["ChargeItemID"]);
            prams.addParameter("@ChargeID", SqlDbType.VarChar, 10, condCollection["ChargeID"]);
            prams.addParameter("@BeginDate", SqlDbType.VarChar, 10, condCollection["CalcStartDate"]);
            prams.addParameter("@EndDate", SqlDbType.VarChar, 10, condCollection["CalcEndDate"]);
            prams.addParameter("@IsPaidArray", SqlDbType.VarChar, 10, condCollection["IsPaid"]);
            // Paging is fixed to the first page with 20000 rows per page, and the current user's
            // ID is sent with it.
            prams.addParameter("@PageIndex", SqlDbType.Int, 0, 1);
            prams.addParameter("@PageRows", SqlDbType.Int, 0, 20000);
            prams.addParameter("@UserID", SqlDbType.Int, 0, SystemUsers.UserID);
            DataTable dt = new DataTable();
            ReturnCode code = DataSource.RunProc("Charge_Calc_BindShouldForDisCountRevoke", prams, dt);
            return dt;
        }
        /// <summary> 应收款修改查询
        /// </summary>
        /// <param name="condition">Dictionary用§作行分隔符，∝作字段内容分隔符</param>
        /// <returns></returns>
        public DataTable GetModifyInfo(string condition)
        {
            // Uses the same condition format as GetDisCountRevokeInfo, but TaskID is not read, so
            // the map needs only the remaining keys.
            Dictionary<string, string> condCollection = ConditionToDict(condition);
            ParameterList prams = new ParameterList();
            prams.addParameter("@HouseID", SqlDbType.VarChar, -1, condCollection["HouseID"]);
            prams.addParameter("@CustomerName", SqlDbType.VarChar, 80, condCollection["CustomerName"]);
            prams.addParameter("@ChargeItemID", SqlDbType.VarChar, 10, condCollection["ChargeItemID"]);
            prams.addParameter("@ChargeID", SqlDbType.VarChar, 10, condCollection["ChargeID"]);
            prams.addParameter("@BeginDate", SqlDbType.VarChar, 10, condCollection["CalcStartDate"]);
            prams.addParameter("@EndDate", SqlDbType.VarChar, 10, condCollection["CalcEndDate"]);
            prams.addParameter("@IsPaidArray", SqlDbType.VarChar, 10, condCollection["IsPaid"]);
            // @IsExcludeDelay is always sent as 0 from here.
            prams.addParameter("@IsExcludeDelay", SqlDbType.Int, 0, 0);
            prams.addParameter("@PageIndex", SqlDbType.Int, 0, 1);
            prams.addParameter("@PageRows", SqlDbType.Int, 0, 20000);
            prams.addParameter("@UserID", SqlDbType.Int, 0, SystemUsers.UserID);
            DataTable dt = new DataTable();
            ReturnCode code = DataSource.RunProc("Charge_Calc_BindShouldForModify", prams, dt);
            return dt;
        }
        /// <summary>
        /// 绑定键值对字典类型
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        protected Dictionary<string, string> ConditionToDict(string condition)
        {
            // Stays null when condition is null or empty, so callers that index the result need a
            // non-empty string.
            Dictionary<string, string> condCollection = null;
            if (!String.IsNullOrEmpty(condition))
            {
                condCollection = new Dictionary<string, string>();
                // Terms are separated by §, and empty terms, such as the one after a trailing §,
                // are skipped. Example: "HouseID∝12§IsPaid∝0§" gives {HouseID: "12", IsPaid: "0"}.
                foreach (string aTerm in condition.Split('§'))
                {
                    if (!String.IsNullOrEmpty(aTerm))
                    {
                        // Each term must contain ∝, or keyValue[1] throws
                        // IndexOutOfRangeException. Text after a second ∝ is dropped, and a
                        // repeated key keeps its last value.
                        string[] keyValue = aTerm.Split('∝');
                        condCollection[keyValue[0]] = keyValue[1];
                    }
                }
            }
            return condCollection;
        }
        /// <summary> 获取详情表
        /// </summary>
        /// <param name="queryGuid"></param>
        /// <returns></returns>
        public DataTable GetModifyInfoDetail(string queryGuid)
        {
            ParameterList prams = new ParameterList();
            // queryGuid is matched against DefGuid, the same key MergeSelct sends to its procedure
            // as @DefGuid.
            prams.addParameter("@QueryGuid", SqlDbType.VarChar, 50, queryGuid);
            // Base query returns every detail row of the DefGuid. It adds the customer name, the
            // charge name and the discount-type label from System_ParamValue, exposes BeforeAmount
            // as ActualChargeSum, and shows the period as "yyyy-mm-dd~yyyy-mm-dd" (style 120 cut
            // to 10 characters).
            var sql = @"SELECT a.*,b.CustomerName,c.ChargeName,a.BeforeAmount AS ActualChargeSum,a.ChargeDetailID ,
                            (CONVERT(VARCHAR(10),a.CalcStartDate,120) + '~' + CONVERT(VARCHAR(10),a.CalcEndDate,120)) AS CalcDate
                            ,a.ChargeSum,a.Discount,p1.ParamValueName as DiscountTypeName,a.FrozenChargeSum
                            FROM Wygl_BPM_ShouldChargeDiscountInfoDetail a with (nolock) 
                            LEFT  JOIN dbo.Wygl_Tenement_CustomerInfo b with (nolock)  ON a.CustomerID = b.ID
                            LEFT JOIN dbo.Wygl_Charge_ChargeStandard c with (nolock)  ON c.ID = a.ChargeID
                            LEFT JOIN System_ParamValue p1  with (nolock) on p1.ParamValue = a.DiscountType and p1.ParamTypeID = 30350016
                            WHERE a.DefGuid = @QueryGuid";
            // GetTaskID reads the header on the default connection. A value above 0 means the
            // DefGuid already has a task, and the query is then narrowed to rows carrying that
            // TaskID too; 0 leaves the base query in place.
            long taskId = GetTaskID(queryGuid);
            if (taskId > 0)
            {
                prams.addParameter("@TaskID", SqlDbType.BigInt, 0, taskId);
                sql = @"SELECT a.*,b.CustomerName,c.ChargeName,a.BeforeAmount AS ActualChargeSum,a.ChargeDetailID ,
                            (CONVERT(VARCHAR(10),a.CalcStartDate,120) + '~' + CONVERT(VARCHAR(10),a.CalcEndDate,120)) AS CalcDate
                            ,a.ChargeSum,a.Discount,p1.ParamValueName as DiscountTypeName,a.FrozenChargeSum
                            FROM Wygl_BPM_ShouldChargeDiscountInfoDetail a with (nolock) 
                            LEFT  JOIN dbo.Wygl_Tenement_CustomerInfo b with (nolock)  ON a.CustomerID = b.ID
                            LEFT JOIN dbo.Wygl_Charge_ChargeStandard c with (nolock)  ON c.ID = a.ChargeID
                            LEFT JOIN System_ParamValue p1  with (nolock) on p1.ParamValue = a.DiscountType and p1.ParamTypeID = 30350016
                            WHERE a.DefGuid = @QueryGuid and a.TaskID=@TaskID";
            }

            DataTable dtDetail = new DataTable();
            // With UsingDBAccess set to "1", rows are read from the business database tied to this
            // DefGuid; any other value, including a missing setting, uses the default connection.
            if (ConfigurationSettings.AppSettings["UsingDBAccess"] == "1")
            {
                DBAccessPageUrl dbpage = new DBAccessPageUrl();
                string maindbconnstr = dbpage.GetMainServer();
                // GetBllServer gives null when no matching connection row exists or when its
                // lookup throws.
                SqlConnection bllConn = GetBllServer(queryGuid, maindbconnstr);
                DataSource.Query(bllConn, sql, prams, dtDetail);
            }
            else
            {
                DataSource.Query(sql, prams, dtDetail);
            }
            return dtDetail;
        }
        /// <summary> 获取对应taskID
        /// </summary>
        /// <param name="defGuid"></param>
        /// <returns></returns>
        public long GetTaskID(string defGuid)
        {
            // Defaults to 0 when no header row matches defGuid, and callers read 0 as no task.
            long taskId = 0;
            string sql = @"SELECT TaskID FROM dbo.Wygl_BPM_ShouldChargeDiscountInfo  with (nolock) WHERE DefGuid = @DefGuid";
            ParameterList prams = new ParameterList();
            prams.addParameter("@DefGuid", SqlDbType.VarChar, 50, defGuid);
            DataTable dt = new DataTable();
            // Runs on the default connection whatever the UsingDBAccess setting is.
            DataSource.Query(sql, prams, dt);
            if (dt.Rows.Count > 0)
            {
                // Only the first column of the first row is used, converted by CNullToInt64.
                taskId = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            }
            return taskId;
        }
        /// <summary> 更新临时表数据，返回计算结果
        /// </summary>
        /// <param name="info">前台传回来的串（chargeDetails-新价-减免类型-计算方式-发生金额，...）</param>
        /// <returns></returns>
        public DataTable MergeSelct(string info, out string guid)
        {
            // A new DefGuid is made on each call and handed back through out, so the caller keeps
            // the key sent as @DefGuid. GetTaskID, GetModifyInfoDetail and GetModifyInfo2 look
            // rows up by DefGuid.
            guid = GuidTo16String();
            ParameterList parms = new ParameterList();
            // info goes to the procedure as one string and is not parsed here.
            parms.addParameter("@ItemInfo", SqlDbType.VarChar, 0, info);
            parms.addParameter("@DefGuid", SqlDbType.VarChar, 50, guid);
            parms.addParameter("@UserID", SqlDbType.Int, 0, SystemUsers.UserID);
            DataTable dt = new DataTable();
            var code = DataSource.RunProc("Charge_ShouldChargeDiscount_SelectMerge", parms, dt);
            return dt;
        }
        /// <summary> 编辑页面设置单一减免策略
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public DataTable MergeSelct(string info, string DiscountType, string DiscountCalcType, string NewSubCharge, out string guid)
        {
            // Like the first overload, but one discount type, calculation mode and new amount are
            // sent as separate parameters alongside info, and a different procedure computes the
            // merge.
            guid = GuidTo16String();
            ParameterList parms = new ParameterList();
            parms.addParameter("@ItemInfo", SqlDbType.VarChar, 0, info);
            parms.addParameter("@DiscountType", SqlDbType.VarChar, 50, DiscountType);
            parms.addParameter("@DiscountCalcType", SqlDbType.VarChar, 50, DiscountCalcType);
            parms.addParameter("@NewSubCharge", SqlDbType.VarChar, 50, NewSubCharge);
            parms.addParameter("@DefGuid", SqlDbType.VarChar, 50, guid);
            parms.addParameter("@UserID", SqlDbType.Int, 0, SystemUsers.UserID);
            DataTable dt = new DataTable();
            var code = DataSource.RunProc("Charge_ShouldChargeDiscount_SelectAllMerge", parms, dt);
            return dt;
        }
        /// <summary> 校验详情中的数据是否在流程中存在
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public bool IsInDiscountBPM(string ids)
        {
            // Becomes true as soon as the query returns a row, and the query stops at TOP 1.
            bool flag = false;
            // A detail counts as in workflow when its header is not cancelled (IsCanceled null or
            // 0), IsSubmitCheck is 1, 2 or 3, and ErrorMsg is exactly ''. Because the WHERE clause
            // filters on b, only headers with a matching detail row qualify despite the LEFT JOIN.
            // ids are spliced in only after ToIdList keeps whole numbers.
            string sql = @"SELECT top 1 1
                            FROM Wygl_BPM_ShouldChargeDiscount a with (nolock) 
                            LEFT JOIN Wygl_BPM_ShouldChargeDiscountInfoDetail b  with (nolock) ON a.TaskID = b.TaskID
                            WHERE isnull(a.IsCanceled,0) = 0 AND a.IsSubmitCheck IN(1,2,3) and b.ErrorMsg=''
                            AND b.ChargeDetailID IN(" + ToIdList(ids) + ")";
            DataTable dt = new DataTable();
            // No parameters are passed, because the id list is already part of the SQL text.
            DataSource.Query(sql, null, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                flag = true;
            }
            return flag;
        }
        /// <summary> 获取详情中的数据是否在流程中存在
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public string GetInDiscountBPM(string ids)
        {
            // Uses the same filter as IsInDiscountBPM, but collects each distinct workflow Number
            // instead of a yes or no.
            string flag = "";
            string sql = @"SELECT distinct a.Number
                            FROM Wygl_BPM_ShouldChargeDiscount a with (nolock) 
                            LEFT JOIN Wygl_BPM_ShouldChargeDiscountInfoDetail b  with (nolock) ON a.TaskID = b.TaskID
                            WHERE isnull(a.IsCanceled,0) = 0 AND a.IsSubmitCheck IN(1,2,3) and b.ErrorMsg=''
                            AND b.ChargeDetailID IN(" + ToIdList(ids) + ")";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Each number is appended as "[n],", so for numbers N1 and N2 the loop builds
                    // "[N1],[N2],".
                    flag = flag + "[" + PublicFuction.CNullToStr(dt.Rows[i][0]) + "],";
                }
            }
            if (flag.Length > 0)
            {
                // Drops the trailing comma, so the example becomes "[N1],[N2]"; with no rows the
                // result stays "".
                flag = flag.Substring(0, flag.Length - 1);
            }
            return flag;
        }

        /// <summary> 获取详情中的数据是否在修改流程中存在
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public string GetInModifyBPM(string ids)
        {
            // Works the same as GetInDiscountBPM, but against the modify workflow header and
            // detail tables.
            string flag = "";
            string sql = @"SELECT distinct a.Number
                            FROM Wygl_BPM_ShouldChargeModify a with (nolock) 
                            LEFT JOIN Wygl_BPM_ShouldChargeModifyInfoDetail b  with (nolock) ON a.TaskID = b.TaskID
                            WHERE isnull(a.IsCanceled,0) = 0 AND a.IsSubmitCheck IN(1,2,3) and b.ErrorMsg=''
                            AND b.ChargeDetailID IN(" + ToIdList(ids) + ")";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    flag = flag + "[" + PublicFuction.CNullToStr(dt.Rows[i][0]) + "],";
                }
            }
            if (flag.Length > 0)
            {
                flag = flag.Substring(0, flag.Length - 1);
            }
            return flag;
        }

        /// <summary> 将逗号分隔的ID串整理为只含数字的列表
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        private string ToIdList(string ids)
        {
            // Rebuilds the list from parsed longs, so only digits and an optional leading minus
            // reach the SQL text.
            List<string> idList = new List<string>();
            // A null ids is treated as empty. Example: " 12, abc,007 ," gives "12,7": spaces are
            // trimmed, "abc" and empty tokens fail TryParse and are dropped, and "007" comes back
            // as 7.
            foreach (string id in (ids ?? "").Split(','))
            {
                long value;
                if (long.TryParse(id.Trim(), out value))
                {
                    idList.Add(value.ToString());
                }
            }
            // Duplicates are kept, and input with no numeric token returns "".
            return string.Join(",", idList.ToArray());
        }

        /// <summary> 获取业务库连接
        /// </summary>
        /// <param name="defGuid"></param>
        /// <param name="mainConnString"></param>
        /// <returns></returns>
        private SqlConnection GetBllServer(string defGuid, string mainConnString)
        {
            // Stays null unless a connection row is found; an exception is logged and also leaves
            // it null.
            SqlConnection conn = null;
            string connStr = String.Empty;
            // Resolves the DefGuid to its task through the info table and takes the DBID of the
            // first discount-workflow header with that TaskID. It then reads the System_ParamValue
            // row under a fixed ParamTypeID whose ParamValueID equals that DBID.
            string sqlServerInfo = @"select * from System_ParamValue  with (nolock) where ParamTypeID = 90100585 and ParamValueID = (
                                SELECT TOP 1 DBID FROM dbo.Wygl_BPM_ShouldChargeDiscount  with (nolock) WHERE TaskID IN(
		                            SELECT TaskID FROM dbo.Wygl_BPM_ShouldChargeDiscountInfo  with (nolock) WHERE DefGuid = @DefGuid
                                )
                            )";
            DataTable dt = new DataTable();
            try
            {
                // This lookup runs against the main server passed in by the caller, not the
                // default connection.
                SqlConnection con1 = new SqlConnection(mainConnString);
                ParameterList prams = new ParameterList();
                prams.addParameter("@DefGuid", SqlDbType.VarChar, 50, defGuid);
                DataSource.Query(con1, sqlServerInfo, prams, dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    // ParamValue holds an encrypted connection string, and PublicFuction.Decrypt
                    // turns it into the one used for the business database. Only the first row is
                    // read.
                    connStr = PublicFuction.Decrypt(PublicFuction.CNullToStr(dt.Rows[0]["ParamValue"]));
                    conn = new SqlConnection(connStr);
                }
            }
            catch (Exception ex)
            {
                // The log entry carries the DefGuid, the exception message and the stack trace,
                // and the exception does not propagate.
                string sumerry = string.Format("应收款减免流程DefGuid={0}" + ex.Message + " " + ex.StackTrace, defGuid);
                AddLog(sumerry);
            }
            return conn;
        }
        //将错误写入日志
        private void AddLog(string msg)
        {
            // Writes one System_OperationLog row stamped with GETDATE(), with an empty IP and
            // TypeID 0.
            var sql = @"INSERT INTO dbo.System_OperationLog( UserID ,Summary ,OperatorDate ,IP ,TypeID )
                            VALUES (@UserID,@Summary,GETDATE(),'',0)";
            var prams = new ParameterList();
            //记录操作日志
            prams.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, SystemUsers.UserID);
            // Summary is declared as VarChar(500).
            prams.addParameter("@Summary", System.Data.SqlDbType.VarChar, 500, msg);
            DataSource.Execute(sql, prams);
        }
        /// <summary> 生成16进制字符串形式的Guid
        /// 
        /// </summary>
        /// <returns></returns>
        public string GuidTo16String()
        {
            // Multiplies (byte + 1) over the 16 bytes of a new Guid, so each factor is 1 to 256.
            // The product usually exceeds the long range and wraps when overflow checking is off,
            // which is the C# default.
            long i = 1;
            byte j;
            foreach (byte b in Guid.NewGuid().ToByteArray())
            {
                j = b;
                i *= ((int)j + 1);
            }
            // Subtracts the current tick count and formats the long as lowercase hex with no
            // leading zeros. A negative result prints in 64-bit two's-complement form, e.g. -1
            // becomes "ffffffffffffffff", so the text is at most 16 characters and fits the
            // VarChar(50) DefGuid parameters.
            return string.Format("{0:x}", i - System.DateTime.Now.Ticks);
        }

        /// <summary> 获取对应taskID获取对应库连接
        /// </summary>
        /// <param name="TaskID"></param>
        /// <returns></returns>
        private SqlConnection GetTaskServer(string TaskID, string mainConnString)
        {
            // Stays null if no connection row is found or the lookup throws.
            SqlConnection conn = null;
            string connStr = String.Empty;
            // Works like GetBllServer, but the task is already known, so DBID comes straight from
            // the first discount-workflow header with this TaskID.
            string sqlServerInfo = @"select * from System_ParamValue  with (nolock) where ParamTypeID = 90100585 and ParamValueID = (
                                SELECT TOP 1 DBID FROM dbo.Wygl_BPM_ShouldChargeDiscount  with (nolock) WHERE TaskID =@TaskID)";
            DataTable dt = new DataTable();
            try
            {
                SqlConnection con1 = new SqlConnection(mainConnString);
                ParameterList prams = new ParameterList();
                // TaskID is sent as VarChar and compared with the header's TaskID column.
                prams.addParameter("@TaskID", SqlDbType.VarChar, 50, TaskID);
                DataSource.Query(con1, sqlServerInfo, prams, dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    connStr = PublicFuction.Decrypt(PublicFuction.CNullToStr(dt.Rows[0]["ParamValue"]));
                    conn = new SqlConnection(connStr);
                }
            }
            catch (Exception ex)
            {
                // Logged with the TaskID, the exception message and the stack trace, and the
                // exception does not propagate.
                string sumerry = string.Format("应收款减免流程TaskID={0}" + ex.Message + " " + ex.StackTrace, TaskID);
                AddLog(sumerry);
            }
            return conn;
        }
        /// <summary> 获取详情表失败记录
        /// </summary>
        /// <param name="TaskID"></param>
        /// <returns></returns>
        public DataTable GetModifyInfoFailDetail(string TaskID)
        {
            ParameterList prams = new ParameterList();
            prams.addParameter("@TaskID", SqlDbType.VarChar, 50, TaskID);
            // Lists the task's detail rows whose errormsg is not '成功'. Rows with a NULL errormsg
            // also drop out, because <> with NULL is not true in SQL.
            var sql = @"SELECT a.*,b.CustomerName,c.ChargeName,a.BeforeAmount AS ActualChargeSum,
                            (CONVERT(VARCHAR(10),a.CalcStartDate,120) + '~' + CONVERT(VARCHAR(10),a.CalcEndDate,120)) AS CalcDate
                            ,a.ChargeSum,a.Discount,p1.ParamValueName as DiscountTypeName,a.FrozenChargeSum
                            FROM Wygl_BPM_ShouldChargeDiscountInfoDetail a with (nolock) 
                            LEFT  JOIN dbo.Wygl_Tenement_CustomerInfo b  with (nolock) ON a.CustomerID = b.ID
                            LEFT JOIN dbo.Wygl_Charge_ChargeStandard c  with (nolock) ON c.ID = a.ChargeID
                            LEFT JOIN System_ParamValue p1  with (nolock) on p1.ParamValue = a.DiscountType and p1.ParamTypeID = 30350016
                            WHERE a.TaskID = @TaskID and  a.errormsg <> '成功'";

            DataTable dtDetail = new DataTable();
            // Picks the connection as GetModifyInfoDetail does, but finds the business database by
            // TaskID through GetTaskServer.
            if (ConfigurationSettings.AppSettings["UsingDBAccess"] == "1")
            {
                DBAccessPageUrl dbpage = new DBAccessPageUrl();
                string maindbconnstr = dbpage.GetMainServer();
                SqlConnection bllConn = GetTaskServer(TaskID, maindbconnstr);
                DataSource.Query(bllConn, sql, prams, dtDetail);
            }
            else
            {
                DataSource.Query(sql, prams, dtDetail);
            }
            return dtDetail;
        }

        /// <summary>批量调整
        /// </summary>
        /// <param name="IDs"></param>
        /// <param name="TaskID"></param>
        /// <returns></returns>
        public string DoModifyFailDiscount(string IDs, string TaskID)
        {
            // The business connection is resolved before the approval check but used only after
            // the check passes.
            DBAccessPageUrl dbpage = new DBAccessPageUrl();
            string maindbconnstr = dbpage.GetMainServer();
            SqlConnection conn = GetTaskServer(TaskID, maindbconnstr);
            // CheckTask returns 0 unless the workflow task finished at least two calendar days
            // ago. In that case nothing is changed and the refusal message is returned.
            if (CheckTask(TaskID, maindbconnstr) == 0)
            {
                return "流程未批准 或 批准未超过一天 ,暂不允许手动调整！";
            }
            // string.Split always returns at least one element, so the Length check below always
            // passes, and an empty IDs yields one empty element that is still processed and
            // counted.
            string[] i_IDs = IDs.Split(',');
            int num = 0;
            if (i_IDs.Length > 0)
            {
                for (var i = 0; i < i_IDs.Length; i++)
                {
                    DataTable dt = new DataTable();
                    ParameterList wPms = new ParameterList();
                    // Each ID is converted with CNullToInt64 and re-run on its own through the
                    // batch discount procedure on the task's business database, with the current
                    // user recorded.
                    wPms.addParameter("@InfoID", System.Data.SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(i_IDs[i]));
                    wPms.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, SystemUsers.UserID);
                    ReturnCode code = DataSource.RunProc(conn, "Wygl_ShouldChargeModify_BPM_BatchDiscount_2", wPms, dt);
                    // A return code of 0 or below counts as a failure and is logged with the
                    // TaskID and the raw ID text; later IDs are still processed.
                    if (code.Code <= 0)
                    {
                        num++;
                        var sum = string.Format("应收款减免流程出错:TaskID={0},InfoID={1}", TaskID, i_IDs[i]);
                        AddLog(sum);
                    }
                }
            }
            // The total is the number of ID elements, and successes are the total minus failures.
            // Example: IDs "5,6,7" with one failing return 共调整3个，成功2个，失败1个！, and the same text is
            // logged.
            var sumerry = string.Format("重新调整减免未成功的记录TaskID={0},InfoID={1}", TaskID, "共调整" + i_IDs.Length + "个，成功" + (i_IDs.Length - num) + "个，失败" + num + "个！");
            AddLog(sumerry);
            return "共调整" + i_IDs.Length + "个，成功" + (i_IDs.Length - num) + "个，失败" + num + "个！";
        }

        /// <summary> 编辑页面设置单一减免策略
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public DataTable EditMergeSelct(string info, string guid)
        {
            // Unlike MergeSelct, passes the caller's existing guid as @DefGuid instead of
            // generating a new one.
            ParameterList parms = new ParameterList();
            parms.addParameter("@ItemInfo", SqlDbType.VarChar, 0, info);
            parms.addParameter("@DefGuid", SqlDbType.VarChar, 50, guid);
            parms.addParameter("@UserID", SqlDbType.Int, 0, SystemUsers.UserID);
            DataTable dt = new DataTable();
            DataSource.RunProc("Charge_ShouldChargeDiscount_EditSelectMerge", parms, dt);
            return dt;
        }

        /// <summary> 调整校验流程是否过了一天
        /// </summary>
        /// <param name="TaskID"></param>
        /// <param name="mainConnString"></param>
        /// <returns></returns>
        private int CheckTask(string TaskID, string mainConnString)
        {
            // Runs on the main server, where BPMInstTasks is reached through the database name in
            // BPMDBSetting.DBName.
            SqlConnection conn = new SqlConnection(mainConnString);
            ParameterList prams = new ParameterList();
            prams.addParameter("@TaskID", SqlDbType.VarChar, 50, TaskID);
            // Both sides are "yyyy-mm-dd" strings (style 120, 10 characters), so the comparison is
            // by calendar day and ignores the time. Example: a task finished on day D passes only
            // when today is D+2 or later, because on D+1 the strings are equal. A NULL FinishAt
            // never matches.
            string sql = " SELECT * FROM " + BPMDBSetting.DBName + "..BPMInstTasks   with (nolock) WHERE convert(varchar(10),dateadd(day,1,FinishAt),120)<convert(varchar(10),GETDATE(),120) and TaskID=@TaskID ";
            DataTable dt = new DataTable();
            DataSource.Query(conn, sql, prams, dt);
            if (dt.Rows.Count > 0)
            {
                // 1 means adjustment is allowed, and callers compare the result against 0.
                return 1;
            }
            return 0;
        }

        /// <summary>批量调整
        /// </summary>
        /// <param name="TaskID"></param>
        /// <returns></returns>
        public string DoModifyAllFailDiscount(string TaskID)
        {
            DBAccessPageUrl dbpage = new DBAccessPageUrl();
            string maindbconnstr = dbpage.GetMainServer();
            // Resolves the connection and applies the approval gate the same way as
            // DoModifyFailDiscount.
            SqlConnection conn = GetTaskServer(TaskID, maindbconnstr);
            if (CheckTask(TaskID, maindbconnstr) == 0)
            {
                return "流程未批准 或 批准未超过一天 ,暂不允许手动调整！";
            }
            // Rather than caller-given IDs, every detail of the task whose errormsg is not '成功' is
            // re-run; rows with a NULL errormsg are not selected.
            String sql_1 = @"select * from Wygl_BPM_ShouldChargeDiscountInfoDetail  with (nolock) where taskID=@TaskID and errormsg <> '成功'   ";
            ParameterList prams = new ParameterList();
            prams.addParameter("@TaskID", SqlDbType.VarChar, 50, TaskID);
            DataTable dt1 = new DataTable();
            // The failed rows are read from the task's business database, the same connection the
            // procedure runs on.
            DataSource.Query(conn, sql_1, prams, dt1);
            int num = 0;
            for (var i = 0; i < dt1.Rows.Count; i++)
            {
                DataTable dt = new DataTable();
                ParameterList wPms = new ParameterList();
                wPms.addParameter("@InfoID", System.Data.SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(dt1.Rows[i]["ID"]));
                wPms.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, SystemUsers.UserID);
                // Each row's ID becomes @InfoID. Failures (code 0 or below) are counted and
                // logged, and the loop continues.
                ReturnCode code = DataSource.RunProc(conn, "Wygl_ShouldChargeModify_BPM_BatchDiscount_2", wPms, dt);
                if (code.Code <= 0)
                {
                    num++;
                    var sum = string.Format("应收款减免流程出错:TaskID={0},InfoID={1}", TaskID, PublicFuction.CNullToStr(dt1.Rows[i]["ID"]));
                    AddLog(sum);
                }
            }
            // Counts come from the rows read, so with no failed rows the result is
            // 共调整0个，成功0个，失败0个！
            var sumerry = string.Format("重新调整减免未成功的记录TaskID={0},InfoID={1}", TaskID, "共调整" + dt1.Rows.Count + "个，成功" + (dt1.Rows.Count - num) + "个，失败" + num + "个！");
            AddLog(sumerry);
            return "共调整" + dt1.Rows.Count + "个，成功" + (dt1.Rows.Count - num) + "个，失败" + num + "个！";
        }

        /// <summary> 更新临时表数据，返回计算结果
        /// </summary>
        /// <param name="info">前台传回来的串（chargeDetails-新价-减免类型-计算方式-发生金额，...）</param>
        /// <returns></returns>
        public DataTable CheckDisCountPolicy(string info, int type)
        {
            ParameterList parms = new ParameterList();
            // info and the integer type go to the policy-check procedure unchanged, and only its
            // result table is returned.
            parms.addParameter("@ItemInfo", SqlDbType.VarChar, -1, info);
            parms.addParameter("@type", SqlDbType.Int, 0, type);
            DataTable dt = new DataTable();
            var code = DataSource.RunProc("Wygl_Charge_BPM_CheckDisCountPolicy", parms, dt);
            return dt;
        }
        /// <summary> 更新临时表数据，返回计算结果
        /// </summary>
        /// <param name="info">前台传回来的串（chargeDetails-新价-减免类型-计算方式-发生金额，...）</param>
        /// <returns></returns>
        public DataTable CheckDisCountPolicy(string info, string DiscountType, string DiscountCalcType, string NewSubCharge, int type)
        {
            ParameterList parms = new ParameterList();
            // Single-policy variant that sends one discount type, calculation mode and new amount
            // alongside info to the ALL procedure.
            parms.addParameter("@ItemInfo", SqlDbType.VarChar, 0, info);
            parms.addParameter("@DiscountType", SqlDbType.VarChar, 50, DiscountType);
            parms.addParameter("@DiscountCalcType", SqlDbType.VarChar, 50, DiscountCalcType);
            parms.addParameter("@NewSubCharge", SqlDbType.VarChar, 50, NewSubCharge);
            parms.addParameter("@type", SqlDbType.Int, 0, type);
            DataTable dt = new DataTable();
            var code = DataSource.RunProc("Wygl_Charge_BPM_CheckDisCountPolicyALL", parms, dt);
            return dt;
        }

        /// <summary> 应收款修改查询提交
        /// </summary>
        /// <param name="condition">Dictionary用§作行分隔符，∝作字段内容分隔符</param>
        /// <returns></returns>
        public DataTable GetModifyInfo2(string condition)
        {
            // Requires the keys QueryGuid, HouseID, CustomerID, ChargeItemID and Price; a missing
            // one throws KeyNotFoundException.
            Dictionary<string, string> condCollection = ConditionToDict(condition);
            string queryGuid = PublicFuction.CNullToStr(condCollection["QueryGuid"]);
            ParameterList prams = new ParameterList();
            // HouseID and CustomerID are declared BigInt but are passed as the text read from the
            // condition map.
            prams.addParameter("@HouseID", SqlDbType.BigInt, 0, condCollection["HouseID"]);
            prams.addParameter("@CustomerID", SqlDbType.BigInt, 0, condCollection["CustomerID"]);
            prams.addParameter("@ChargeItemID", SqlDbType.VarChar, 10, condCollection["ChargeItemID"]);
            prams.addParameter("@Price", SqlDbType.VarChar, 10, condCollection["Price"]);
            prams.addParameter("@QueryGuid", SqlDbType.VarChar, 50, condCollection["QueryGuid"]);

            // Uses the same detail query as GetModifyInfoDetail, narrowed to one house, customer,
            // charge item and price.
            var sql = @"SELECT a.*,b.CustomerName,c.ChargeName,a.BeforeAmount AS ActualChargeSum,a.ChargeDetailID ,
                            (CONVERT(VARCHAR(10),a.CalcStartDate,120) + '~' + CONVERT(VARCHAR(10),a.CalcEndDate,120)) AS CalcDate
                            ,a.ChargeSum,a.Discount,p1.ParamValueName as DiscountTypeName,a.FrozenChargeSum
                            FROM Wygl_BPM_ShouldChargeDiscountInfoDetail a with (nolock) 
                            LEFT  JOIN dbo.Wygl_Tenement_CustomerInfo b with (nolock)  ON a.CustomerID = b.ID
                            LEFT JOIN dbo.Wygl_Charge_ChargeStandard c with (nolock)  ON c.ID = a.ChargeID
                            LEFT JOIN System_ParamValue p1  with (nolock) on p1.ParamValue = a.DiscountType and p1.ParamTypeID = 30350016
                            WHERE a.DefGuid = @QueryGuid and a.CustomerID=@CustomerID and a.HouseID=@HouseID and a.ChargeItemID=@ChargeItemID and a.Price=@Price";
            // As in GetModifyInfoDetail, a task ID above 0 adds the TaskID filter.
            long taskId = GetTaskID(queryGuid);
            if (taskId > 0)
            {
                prams.addParameter("@TaskID", SqlDbType.BigInt, 0, taskId);
                sql = @"SELECT a.*,b.CustomerName,c.ChargeName,a.BeforeAmount AS ActualChargeSum,a.ChargeDetailID ,
                            (CONVERT(VARCHAR(10),a.CalcStartDate,120) + '~' + CONVERT(VARCHAR(10),a.CalcEndDate,120)) AS CalcDate
                            ,a.ChargeSum,a.Discount,p1.ParamValueName as DiscountTypeName,a.FrozenChargeSum
                            FROM Wygl_BPM_ShouldChargeDiscountInfoDetail a with (nolock) 
                            LEFT  JOIN dbo.Wygl_Tenement_CustomerInfo b with (nolock)  ON a.CustomerID = b.ID
                            LEFT JOIN dbo.Wygl_Charge_ChargeStandard c with (nolock)  ON c.ID = a.ChargeID
                            LEFT JOIN System_ParamValue p1  with (nolock) on p1.ParamValue = a.DiscountType and p1.ParamTypeID = 30350016
                            WHERE a.DefGuid = @QueryGuid and a.TaskID=@TaskID and a.CustomerID=@CustomerID and a.HouseID=@HouseID and a.ChargeItemID=@ChargeItemID and a.Price=@Price";
            }

            DataTable dtDetail = new DataTable();
            if (ConfigurationSettings.AppSettings["UsingDBAccess"] == "1")
            {
                DBAccessPageUrl dbpage = new DBAccessPageUrl();
                string maindbconnstr = dbpage.GetMainServer();
                // The business database is found from the QueryGuid, as in GetModifyInfoDetail.
                SqlConnection bllConn = GetBllServer(queryGuid, maindbconnstr);
                DataSource.Query(bllConn, sql, prams, dtDetail);
            }
            else
            {
                DataSource.Query(sql, prams, dtDetail);
            }
            return dtDetail;
        }


        /// <summary> 打印数据
        /// </summary>
        /// <param name="flag"></param>
        /// <param name="TaskID"></param>
        /// <returns></returns>
        public DataTable DisCountInfoPrintData(int flag, long TaskID)
        {
            ParameterList prams = new ParameterList();
            // flag and TaskID go straight to the print procedure, and only its result table is
            // returned.
            prams.addParameter("@flag", SqlDbType.Int, 0, flag);
            prams.addParameter("@TaskID", SqlDbType.BigInt, 0, TaskID);
            DataTable dt = new DataTable();
            var reCode = DataSource.RunProc("Wygl_Charge_BPM_DisCountInfoPrintData", prams, dt);
            return dt;
        }


    }
}
