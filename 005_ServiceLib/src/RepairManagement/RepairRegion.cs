/*
 * Reads and saves repair region data on the main database and pushes region changes to partition
 * databases. RegionSyncOneServer handles one partition: it skips a connection string that names
 * the main database itself, sets a Running flag in the partition's System_Configs, copies
 * SR_RepairConstruction from main into an SR_RepairConstruction_Temp table there, runs
 * SR_RepairRegion_Save on the partition and then resets the flag. RegionSync applies this to every
 * configured partition precinct, while SyncSave saves on the main side first and pushes only to
 * the one matching partition. Results travel back as ReturnCode objects whose Code values the
 * callers check.
 */
using COSystemLib;
using COSystemLib.Base;
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Text;

namespace ServiceLib.RepairManagement
{
    /// <summary>
    /// 报修片区操作类
    /// </summary>
    public class RepairRegion
    {
        /// <summary>
        /// 分页查询报修片区数据
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="condition"></param>
        /// <param name="orderby"></param>
        /// <param name="totalCount"></param>
        /// <returns></returns>
        public DataTable GetByQuery(
            int pageSize,
            int currentPage,
            string condition,
            string orderby,
            out int totalCount)
        {
            // Builds the four paging inputs for SR_RepairRegion_GetByQuery. Condition and orderby
            // are sent as text capped at 1000 and 250 characters. The page index is passed through
            // unchanged, so whether it counts from 0 or 1 is set by the procedure.
            var paraList = new ParameterList();
            paraList.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            paraList.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            paraList.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            paraList.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            // The procedure must return at least two result sets: the page rows first, then a
            // table whose first cell holds the total row count across all pages. With fewer
            // tables, or an empty second table, the indexing below throws.
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("SR_RepairRegion_GetByQuery", paraList, ds);
            totalCount = ds.Tables[1].Rows[0][0].CNullToInt();
            return ds.Tables[0];

        }
        /// <summary>
        /// 分页查询报修片区数据
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="condition"></param>
        /// <param name="orderby"></param>
        /// <param name="totalCount"></param>
        /// <returns></returns>
        public DataTable GetByQueryPrecinct(
            int pageSize,
            int currentPage,
            string condition,
            string orderby,
            out int totalCount)
        {
            // Same paging contract as GetByQuery, but against SR_RepairRegionPrecinct_GetByQuery:
            // rows come from the first result set and the total count from the first cell of the
            // second.
            var paraList = new ParameterList();
            paraList.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            paraList.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            paraList.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            paraList.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("SR_RepairRegionPrecinct_GetByQuery", paraList, ds);
            totalCount = ds.Tables[1].Rows[0][0].CNullToInt();
            return ds.Tables[0];

        }
        /// <summary>
        /// 报修片区新增、修改
        /// </summary>
        /// <param name="PrecinctID"></param>
        /// <param name="RegionName"></param>
        /// <param name="WYName"></param>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public ReturnCode Save(long PrecinctID, string RegionName, string WYName, long UserID)
        {
            // Saves on the main database through SR_RepairRegion_Save, keyed by precinct.
            // RegionSyncOneServer calls the same procedure name on a partition connection with the
            // same four parameter names.
            ReturnCode rc = new ReturnCode();
            ParameterList paraList = new ParameterList();

            paraList.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PrecinctID);
            paraList.addParameter("@RegionName", SqlDbType.VarChar, 500, RegionName);
            paraList.addParameter("@WYName", SqlDbType.VarChar, 500, WYName);
            paraList.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);

            // The procedure's ReturnCode is passed back unchanged, so the caller sees its Code and
            // Summary directly.
            rc = DataSource.RunProc("SR_RepairRegion_Save", paraList);

            return rc;
        }
        #region 同步数据
        /// <summary>
        /// 同步所有分区的报修片区
        /// </summary>
        /// <returns></returns>
        public ReturnCode RegionSync()
        {
            // Code starts at 100, so an empty partition list returns 100 without any sync;
            // otherwise each per-partition call overwrites rc.
            ReturnCode rc = new ReturnCode();
            rc.Code = 100;
            string conn = "";
            // Each row carries an encrypted partition connection string plus the region values
            // stored on the main side for that partition precinct.
            DataTable dt = MainGetRegion();
            string statistics = "";
            string WYName = "";
            string ShortName = "";
            string summary = "";
            long PrecinctID;
            int zero = 0;
            foreach (DataRow dr in dt.Rows)
            {
                // The stored connection string is decrypted before use; MaskConnStr hides its
                // password only when it is written to logs.
                conn = PublicFuction.Decrypt(dr["ConnStr"].ToString());
                PrecinctID = PublicFuction.CNullToInt64(dr["PrecinctID"]);
                statistics = PublicFuction.CNullToStr(dr["RegionName"]);
                WYName = PublicFuction.CNullToStr(dr["WYName"]);
                ShortName = PublicFuction.CNullToStr(dr["PrecinctShortName"]);
                // Any Code of zero or less counts as a failure, such as 0 for connection, copy or
                // save errors and -1 when the partition is already syncing. A partition pointing
                // at the main database returns 1 and counts as success.
                rc = RegionSyncOneServer(conn, PrecinctID, statistics, WYName);
                if (rc.Code <= 0) 
                { 
                    zero++; 
                    // Short names of failing precincts accumulate with trailing commas. For
                    // example, failures on A and C over rows A, B, C give Code -1 and Summary
                    // "A,C,同步失败".
                    summary += ShortName+",";
                } 
            }
            // After any failure, the aggregate -1 replaces the last partition's result; with no
            // failures the caller receives the ReturnCode of the last partition processed.
            if (zero>0)
            {
                rc.Code=-1;
                rc.Summary =  summary+ "同步失败";
            }
                return rc;
        }
        /// <summary>
        /// 报修片区修改并同步到分区
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="RegionName"></param>
        /// <param name="WYName"></param>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public ReturnCode SyncSave(long ID, string RegionName, string WYName, long UserID)
        {
            // Saves on the main side first. Only a Code of exactly 100 from SaveMain lets the
            // change go on to the partition; otherwise SaveMain's result is returned untouched.
            ReturnCode rc = new ReturnCode();
            rc = SaveMain(ID, RegionName, WYName, UserID);
            if (rc.Code == 100)
            {
                // ID is the Wygl_System_SubPrecinctConfig row ID, which resolves the partition
                // precinct and its encrypted connection string. The first row must exist, or the
                // indexing throws.
                DataTable dt_conn = GetConnConfigID(ID);
                string SubConnConfigID = dt_conn.Rows[0]["SubConnConfigID"].ToString();
                long PrecinctID = PublicFuction.CNullToInt64( dt_conn.Rows[0]["PrecinctID"].ToString());
                string ConnStr = PublicFuction.Decrypt(dt_conn.Rows[0]["ConnStr"].ToString());
                // The returned result is now the outcome of the partition push rather than the
                // main save's 100, so a completed push reports 1.
                rc = RegionSyncOneServer(ConnStr, PrecinctID, RegionName, WYName);
            }
            return rc;
        }
        /// <summary>
        /// 查询
        /// </summary>
        /// <returns></returns>
        public DataTable MainGetRegion()
        {
            // The inner join keeps only partition precincts that have a row in
            // SR_RepairRegionForMain matched on both SubConnConfigID and PrecinctID. The left join
            // fetches the encrypted connection string from System_ParamValue by parameter type,
            // leaving ConnStr null when none is stored.
            string strSql = @" select a.SubConnConfigID,c.ParamValue ConnStr,a.PrecinctID,a.PrecinctShortName,b.RegionName,b.WYName from Wygl_System_SubPrecinctConfig a with(nolock) 
 inner join SR_RepairRegionForMain b with(nolock) on b.SubConnConfigID=a.SubConnConfigID and b.PrecinctID=a.PrecinctID 
left join System_ParamValue c with(nolock) on c.ParamTypeID='90100585' and c.ParamValueID=a.SubConnConfigID
";
            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);
            return dt;

        }
        /// <summary>
        /// 报修片区修改
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="RegionName"></param>
        /// <param name="WYName"></param>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public ReturnCode SaveMain(long ID, string RegionName, string WYName, long UserID)
        {
            // Passes the main-side region values of one partition precinct config to
            // SR_RepairRegion_SaveMain. SyncSave treats Code 100 from here as success.
            ReturnCode rc = new ReturnCode();
            ParameterList paraList = new ParameterList();

            paraList.addParameter("@ID", SqlDbType.BigInt, 0, ID);
            paraList.addParameter("@RegionName", SqlDbType.VarChar, 500, RegionName);
            paraList.addParameter("@WYName", SqlDbType.VarChar, 500, WYName);
            paraList.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);

            rc = DataSource.RunProc("SR_RepairRegion_SaveMain", paraList);

            return rc;
        }
        public DataTable GetConnConfigID(long ID)
        {
            // Returns the partition key, precinct and encrypted connection string for one config
            // row. The ID is concatenated into the query text as a number, and no matching row
            // gives an empty table.
            string strSql = @" select a.SubConnConfigID,a.PrecinctID,b.ParamValue ConnStr from Wygl_System_SubPrecinctConfig a with(nolock) 
  left join System_ParamValue b with(nolock) on b.ParamTypeID='90100585' and b.ParamValueID=a.SubConnConfigID
 where a.ID=" + ID;
            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);
            return dt;

        }
        /// <summary>
        /// 报修片区同步到指定分区服务器
        /// </summary>
        /// <param name="connectStr"></param>
        /// <param name="PrecinctID"></param>
        /// <param name="RegionName"></param>
        /// <param name="WYName"></param>
        /// <returns></returns>
        public ReturnCode RegionSyncOneServer(string connectStr, long PrecinctID, string RegionName, string WYName)
        {
            ReturnCode rc = new ReturnCode();
            SqlConnection cn = null;
            SqlConnection mainCn = null;
            try
            { 
                // Constructing the connections parses both connection strings without opening
                // them. A malformed partition string throws here, is logged with its password
                // masked, and yields Code 0.
                cn = new SqlConnection(connectStr);
                mainCn = new SqlConnection(SysConfig.ConnectionString);
            }
            catch (Exception e)
            {
                DBAccessPageUrl.WriteLog("DataSyncError.txt", MaskConnStr(connectStr), "连接分区数据库服务器失败！", e);
                rc.Code = 0;
                rc.Summary = e.Message;
                return rc;
            }
            // Comparing the parsed server and database names detects a partition that is the main
            // database itself. That case is reported as success (Code 1) without taking the flag,
            // copying or saving.
            if (cn.DataSource == mainCn.DataSource && cn.Database == mainCn.Database)
            {
                rc.Code = 1;
                return rc;
            }
            // Takes the partition's sync flag before any writes. A negative Code means the flag
            // was not taken (already Running, or the check failed), so nothing is written and the
            // flag is left alone.
            rc = StartDataSyncFromSub(connectStr);
            if (rc.Code < 0) 
            { 
                DBAccessPageUrl.WriteLog("DataSyncOK.txt", MaskConnStr(connectStr), "分区数据库服务器正在同步中，不能重复执行！", null); 
                return rc; 
            }
            // Copies SR_RepairConstruction from the main database into the partition before the
            // save. On any result other than 1 the flag is reset here, because the finally block
            // below has not been entered yet.
            rc = MainDataBak(SysConfig.ConnectionString, connectStr);
            if (rc.Code != 1){ StopDataSyncFromSub(connectStr); return rc; }

            string[] serverInfo = GetUIDPWD(mainCn.ConnectionString);
            string mainServerName = "MainServer_" + mainCn.Database;

            // The save runs on the partition connection with UserID fixed at 1 and a
            // CommandTimeout of 12000 seconds.
            SqlCommand cmd = new SqlCommand("SR_RepairRegion_Save", cn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.Add("@PrecinctID", SqlDbType.BigInt, 2000).Value = PrecinctID;
            cmd.Parameters.Add("@RegionName", SqlDbType.NVarChar, 4000).Value = RegionName;
            cmd.Parameters.Add("@WYName", SqlDbType.NVarChar, 4000).Value = WYName;
            cmd.Parameters.Add("@UserID", SqlDbType.Int, 200).Value = 1;
            cmd.CommandTimeout = 12000;
            try
            {
                if (cn.State == ConnectionState.Closed)
                    cn.Open();
                //同步数据
                int result = cmd.ExecuteNonQuery();
                // The log line renders every parameter as name='value' through
                // GetParametersExecStr, with the connection string masked.
                DBAccessPageUrl.WriteLog("DataSyncOK.txt", MaskConnStr(connectStr), " exec SR_RepairConstructionDataSync " + GetParametersExecStr(cmd.Parameters), null);
                rc.Code = 1;
                return rc;
            }
            catch (Exception e)
            {
                DBAccessPageUrl.WriteLog("DataSyncError.txt", MaskConnStr(connectStr), " exec SR_RepairConstructionDataSync " + GetParametersExecStr(cmd.Parameters), e);
                rc.Code = 0;
                rc.Summary = e.Message;
            }
            finally
            {
                // Every exit after the flag was taken and the copy succeeded passes through here,
                // so the partition's DataSyncState is reset whether the save succeeded or threw.
                StopDataSyncFromSub(connectStr);
                if (cn != null && cn.State == ConnectionState.Open)
                {
                    cn.Close();
                    cn.Dispose();
                }
            }
            return rc;
        }
        /// <summary>
        /// 隐藏连接字符串中的密码
        /// </summary>
        /// <param name="connStr"></param>
        /// <returns></returns>
        private static string MaskConnStr(string connStr)
        {
            // Null or empty input is returned unchanged. Otherwise the value after Pwd= or
            // Password=, up to the next semicolon, is replaced case-insensitively, keeping the key
            // and any spaces around '='. For example, "Server=s;User Id=u;password =
            // abc;Database=d" becomes "Server=s;User Id=u;password = ***;Database=d".
            if (string.IsNullOrEmpty(connStr)) return connStr;
            return System.Text.RegularExpressions.Regex.Replace(connStr, @"((Pwd|Password)\s*=\s*)[^;]*", "$1***", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
        }
        /// <summary>
        /// 获取执行参数
        /// </summary>
        /// <param name="ps"></param>
        /// <returns></returns>
        private string GetParametersExecStr(SqlParameterCollection ps)
        {
            // Joins each parameter as name='value' separated by commas, masking a parameter named
            // @password in any letter case. For example, @PrecinctID 5 and @UserID 1 give
            // "@PrecinctID='5',@UserID='1'", and an empty collection gives "".
            string str = "";
            for (int x = 0; x < ps.Count; x++)
            {
                if (ps[x].ParameterName.ToLower() == "@password")
                {
                    str += ps[x].ParameterName + "='***',";
                    continue;
                }
                str += ps[x].ParameterName + "='" + ps[x].Value + "',";
            }
            return str.TrimEnd(',');
        }

        /// <summary>
        /// 开启从机同步数据
        /// </summary>
        /// <param name="strSubConn"></param>
        /// <returns></returns>
        private ReturnCode StartDataSyncFromSub(string strSubConn)
        {
            // Acts as a test-and-set on the partition's System_Configs in one batch. If any row's
            // DataSyncState is 'Stoped' (a null state counts as 'Stoped'), every row is set to
            // 'Running' and the batch selects 1; otherwise it selects 0 and nothing changes.
            SqlConnection cn = new SqlConnection(strSubConn);
            ReturnCode rc = new ReturnCode();
            string strSql = @"if exists (select 1 from System_Configs where isnull(DataSyncState,'Stoped')='Stoped')
            begin 
                update System_Configs set DataSyncState='Running' 
                select 1
            end
            else 
            begin 
                select 0
            end ";
            try
            {
                DataTable dt = new DataTable();
                rc = DataSource.Query(cn, strSql, null, dt);
                // On 1, the query's own ReturnCode is returned. On 0 the call is refused with Code
                // -1, which RegionSyncOneServer treats as already syncing. An empty result leaves
                // the query's ReturnCode as it is.
                if (dt != null && dt.Rows.Count > 0)
                {
                    if (PublicFuction.CNullToInt(dt.Rows[0][0]) == 1)
                    {
                        DBAccessPageUrl.WriteLog("", "", "修改同步状态", null);

                    }
                    else
                    {
                        DBAccessPageUrl.WriteLog("DataSyncOK.txt", MaskConnStr(strSubConn), "分区数据库服务器正在同步中，不能重复执行！", null);

                        rc.Code = -1;
                        rc.Summary = "分区数据库服务器正在同步中，不能重复执行";
                    }

                }


            }
            catch (Exception e)
            {
                // An exception while running the batch gives Code -100; RegionSyncOneServer stops
                // on this too, because it is negative.
                rc.Code = -100;
                rc.Summary = "数据库脚本运行失败,原因请查看具体日志";
                DBAccessPageUrl.WriteLog("", "", "修改同步状态失败:" + e.Message, null);
            }
            return rc;
        }

        //得到用户名及密码
        private string[] GetUIDPWD(string ConnectionString)
        {
            // Returns the user name in slot 0 and the password in slot 1. Each value must follow a
            // semicolon-prefixed key and be followed by a semicolon, optionally in single quotes.
            // For example, "Data Source=s;User Id=u1;Password=p1;Database=d" gives ["u1", "p1"]. A
            // key at the start of the string, or a last pair with no trailing semicolon, gives an
            // empty string.
            string[] info = new string[2];
            string strRegex = @"(?<=;\s*(UId|User Id)\s*\=\s*'?)[^'\s].+?(?='?\s*;\s*)";
            string a = System.Text.RegularExpressions.Regex.Match(ConnectionString, strRegex, System.Text.RegularExpressions.RegexOptions.IgnoreCase).Value;
            string b = System.Text.RegularExpressions.Regex.Match(ConnectionString, @"(?<=;\s*(Pwd|Password)\s*\=\s*'?)[^'\s].+?(?='?\s*;\s*)", System.Text.RegularExpressions.RegexOptions.IgnoreCase).Value;
            info[0] = a;
            info[1] = b;

            return info;
        }

        /// <summary>
        /// 主从同步生成表
        /// </summary>
        /// <param name="connFrom"></param>
        /// <param name="connTo"></param>
        /// <returns></returns>
        private ReturnCode MainDataBak(string connFrom, string connTo)
        {
            // Copies the whole SR_RepairConstruction table from connFrom into
            // SR_RepairConstruction_Temp on connTo, keeping identity values. With no sync date and
            // precinct 0, GetSyncSql falls through to its unfiltered select. Any Code other than 1
            // from the copy is returned as is.
            ReturnCode rc = new ReturnCode();
            //创建临时表:SR_RepairConstruction_Temp
            rc = InsertDataToTempIdentity(connFrom, connTo, "SR_RepairConstruction");
            if (rc.Code != 1) { return rc; }
            rc.Code = 1;
            return rc;
        }


        /// <summary>
        /// 数据从来表拷贝到目标表创建临时表 Identity
        /// </summary>
        /// <param name="connFrom"></param>
        /// <param name="connTo"></param>
        /// <param name="tableName"></param>
        /// <returns></returns>
        private ReturnCode InsertDataToTempIdentity(string connFrom, string connTo, string tableName, string lastSyncDate)
        {
            // Identity copy filtered to rows whose LastUpdateDateTime is later than lastSyncDate;
            // an empty date means a full copy.
            return InsertDataToTemp(connFrom, connTo, tableName, true, lastSyncDate);
        }
        private ReturnCode InsertDataToTempIdentity(string connFrom, string connTo, string tableName)
        {
            // Identity copy with no date filter, the form MainDataBak uses.
            return InsertDataToTemp(connFrom, connTo, tableName, true, "");
        }
        /// <summary>
        /// 数据从来表拷贝到目标表创建临时表 Identity
        /// </summary>
        /// <param name="connFrom"></param>
        /// <param name="connTo"></param>
        /// <param name="tableName"></param>
        /// <param name="precinctID"></param>
        /// <returns></returns>
        private ReturnCode InsertDataToTempIdentity(string connFrom, string connTo, string tableName, long precinctID)
        {
            // Identity copy of the rows GetSyncSql selects for the given precinct.
            return InsertDataToTemp(connFrom, connTo, tableName, true, "", precinctID);
        }
        /// <summary>
        /// 数据从来表拷贝到目标表创建临时表 非Identity
        /// </summary>
        /// <param name="connFrom"></param>
        /// <param name="connTo"></param>
        /// <param name="tableName"></param>
        /// <returns></returns>
        private ReturnCode InsertDataToTempNoIdentity(string connFrom, string connTo, string tableName)
        {
            // Non-identity copy: IDENTITY_INSERT is not switched on for the temp table.
            return InsertDataToTemp(connFrom, connTo, tableName, false, "");
        }

        /// <summary>
        /// 数据从来表拷贝到目标表创建临时表
        /// </summary>
        /// <param name="connFrom"></param>
        /// <param name="connTo"></param>
        /// <param name="tableName"></param>
        /// <returns></returns>
        private ReturnCode InsertDataToTemp(string connFrom, string connTo, string tableName, bool identity, string lastSyncDate)
        {
            // Passes precinct 0; only the precinct-filtered table names in GetSyncSql make use of
            // the precinct value.
            return InsertDataToTemp(connFrom, connTo, tableName, identity, lastSyncDate, 0);
        }

        /// <summary>
        /// 数据从来表拷贝到目标表创建临时表
        /// </summary>
        /// <param name="connFrom"></param>
        /// <param name="connTo"></param>
        /// <param name="tableName"></param>
        /// <returns></returns>
        private ReturnCode InsertDataToTemp(string connFrom, string connTo, string tableName, bool identity, string lastSyncDate, long precinctID)
        {
            // The temp table name is the source name plus "_Temp", so SR_RepairConstruction
            // becomes SR_RepairConstruction_Temp. Rows are read from connFrom, but the table is
            // created and filled on connTo.
            ReturnCode rc = new ReturnCode();
            SqlConnection cn = new SqlConnection(connTo);
            SqlTransaction trans = null;
            string newtableName = tableName + "_Temp";
            try
            {
                DBAccessPageUrl.WriteLog("", "", "开始创建临时表:" + tableName, null);
                //从源上读取数据
                DataTable dt_source_data = new DataTable();
                // Source rows and column names are read before the destination is opened. If
                // reading throws here, trans is still null and the catch below skips the rollback.
                dt_source_data = GetDataFromSourceDB(connFrom, tableName, lastSyncDate, precinctID);
                //获取源表所有字段
                Hashtable cols = getColumnName(connFrom, tableName);

                //数据插入到表里
                if (cn.State == ConnectionState.Closed) cn.Open();
                trans = cn.BeginTransaction();
                try
                {
                    //创建或清空临时表
                    string strSql = "if exists (select * from dbo.sysobjects where id = object_id(N'[dbo].[" + newtableName + "]') and OBJECTPROPERTY(id, N'IsUserTable') = 1)" +
                             "drop table [dbo].[" + newtableName + "] \n";
                    strSql += "select * into " + newtableName + " from " + tableName + " where 1=0 \n";
                    if (identity)
                    {
                        strSql += " set IDENTITY_INSERT " + newtableName + " on \n";
                    }
                    SqlCommand cmd2 = new SqlCommand(strSql, cn, trans);
                    cmd2.ExecuteNonQuery();
                    // KeepIdentity writes the source identity values instead of generating new
                    // ones. Each source column is mapped by name to the same name; if the column
                    // lookup returned null, no mappings are added and SqlBulkCopy matches columns
                    // by position.
                    using (SqlBulkCopy bulkcopy = new SqlBulkCopy(cn, SqlBulkCopyOptions.KeepIdentity, trans))
                    {
                        if (cols != null)
                        {
                            foreach (string key in cols.Keys)
                            {
                                bulkcopy.ColumnMappings.Add(key, cols[key].ToString());
                            }
                        }
                        // Rows go in batches of 3000 with a 6000-second timeout, all inside the
                        // one transaction, so a failure also undoes the drop and create.
                        bulkcopy.BatchSize = 3000;
                        bulkcopy.BulkCopyTimeout = 6000;
                        bulkcopy.DestinationTableName = newtableName;
                        bulkcopy.WriteToServer(dt_source_data);
                    }
                    // IDENTITY_INSERT is switched off again before commit whenever it was switched
                    // on above.
                    if (identity)
                    {
                        SqlCommand cmd = new SqlCommand("set IDENTITY_INSERT " + newtableName + " off ", cn, trans);
                        cmd.ExecuteNonQuery();
                    }
                    //提交
                    trans.Commit();
                }
                finally
                {
                    trans.Dispose();
                }
                rc.Code = 1;
                DBAccessPageUrl.WriteLog("", "", "完成创建临时表:" + tableName, null);
                return rc;
            }
            catch (Exception e)
            {
                // Rolls back only if the transaction was created and is not yet committed; a
                // committed SqlTransaction reports a null Connection. The error text is prefixed
                // with the table name in Summary.
                if (trans != null && trans.Connection != null) trans.Rollback();
                rc.Code = 0;
                rc.Summary = "数据表[" + tableName + "]:" + e.Message;
                DBAccessPageUrl.WriteLog("", "", "创建临时表失败:" + rc.Summary, null);
                return rc;
            }
            finally
            {
                // The destination connection is closed in every outcome, after the transaction has
                // been disposed.
                if (cn != null && cn.State == ConnectionState.Open)
                {
                    cn.Close();
                    cn.Dispose();
                }
            }

        }

        /// <summary>
        /// 获取指定表中所有列名
        /// </summary>
        /// <param name="connFrom"></param>
        /// <param name="tableName"></param>
        /// <returns></returns>
        private Hashtable getColumnName(string connFrom, string tableName)
        {
            // Maps each column name of tableName in the source database to itself, read from
            // syscolumns by object_id. An unknown table yields an empty map, and any exception
            // yields null.
            try
            {
                Hashtable ht = new Hashtable();
                DataTable dt_col = new DataTable();
                SqlConnection cn = new SqlConnection(connFrom);
                string strSql = "select name from syscolumns where id=object_id(N'" + tableName + "')";
                DataSource.Query(cn, strSql, null, dt_col);
                if (dt_col != null)
                {
                    for (int i = 0; i < dt_col.Rows.Count; i++)
                    {
                        string cname = dt_col.Rows[i]["name"].ToString();
                        ht.Add(cname, cname);

                    }
                }
                return ht;
            }
            catch (Exception)
            {

                return null;
            }
        }

        /// <summary>
        /// 从源上读取数据
        /// </summary>
        /// <param name="connFrom"></param>
        /// <param name="tableName"></param>
        /// <param name="lastSyncDate"></param>
        /// <param name="precinctID"></param>
        /// <returns></returns>
        private DataTable GetDataFromSourceDB(string connFrom, string tableName, string lastSyncDate, long precinctID)
        {
            // An empty lastSyncDate selects the table- or precinct-specific full query from
            // GetSyncSql. Otherwise only rows whose LastUpdateDateTime is later than lastSyncDate,
            // as converted by SQL Server, are read.
            DataTable dt = new DataTable();
            SqlConnection cn = new SqlConnection(connFrom);
            string strSql = "";
            if (lastSyncDate.Equals(""))
            {
                strSql = GetSyncSql(tableName, precinctID);
            }
            else
            {
                strSql = " select * from " + tableName + " where LastUpdateDateTime > convert(datetime,'" + lastSyncDate + "') ";
            }
            DataSource.Query(cn, strSql, null, dt);
            return dt;
        }

        /// <summary>
        /// 得到生成sql
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="precinctID"></param>
        /// <returns></returns>
        private string GetSyncSql(string tableName, long precinctID)
        {
            // Builds a T-SQL batch for one table. The shared preamble collects into @TempHouseID
            // the precinct house and all its descendants, using a recursive CTE over ParentID. It
            // then fills @tempCustomerID from active sales (TenementStatus 1), rentals, checked
            // charge details, uncancelled prepayments, deposits and house charge standards.
            string strSql = "";
            StringBuilder str = new StringBuilder();

            //处理表关系
            str.AppendLine("DECLARE @TempHouseID TABLE(HouseID BIGINT)");
            str.AppendLine(";WITH cte AS (");
            str.AppendLine("     SELECT ID FROM dbo.CRM_HouseInfo WITH(NOLOCK) WHERE ID=" + precinctID);
            str.AppendLine("     UNION ALL");
            str.AppendLine("     SELECT a.ID FROM dbo.CRM_HouseInfo a WITH(NOLOCK) ");
            str.AppendLine("     INNER JOIN cte b ON a.ParentID=b.ID");
            str.AppendLine(")");
            str.AppendLine("INSERT INTO @TempHouseID(HouseID)");
            str.AppendLine("SELECT ID FROM cte");

            // Later inserts add customer IDs without removing ones already present, so the
            // variable can hold duplicates; the IN filters below are not affected by them.
            str.AppendLine("DECLARE @tempCustomerID TABLE(CustomerID BIGINT)");
            str.AppendLine("INSERT INTO @tempCustomerID(CustomerID)");
            str.AppendLine("SELECT CustomerID FROM Wygl_Tenement_Sales WITH(NOLOCK) WHERE HouseID in(select HouseID from @TempHouseID) AND CustomerID <> 0 AND TenementStatus=1");
            str.AppendLine("UNION");
            str.AppendLine("SELECT RentCustomerID FROM Wygl_Tenement_RentMaster WITH(NOLOCK) WHERE HouseID in(select HouseID from @TempHouseID) AND RentCustomerID <> 0");
            str.AppendLine("INSERT INTO @tempCustomerID(CustomerID)");
            str.AppendLine("SELECT DISTINCT CustomerID FROM Wygl_Charge_CustomerChargeDetail WITH(NOLOCK) WHERE IsCheck=1 AND PrecinctID=" + precinctID);
            str.AppendLine("INSERT INTO @tempCustomerID(CustomerID)");
            str.AppendLine("SELECT DISTINCT CustomerID FROM Wygl_Charge_PrePaymentDetail WITH(NOLOCK) WHERE ISNULL(IsCanceled,0)=0 AND PrecinctID=" + precinctID);
            str.AppendLine("INSERT INTO @tempCustomerID(CustomerID)");
            str.AppendLine("SELECT DISTINCT CustomerID FROM Wygl_Charge_ChargeDepositDetail WITH(NOLOCK) WHERE PrecinctID=" + precinctID);
            str.AppendLine("INSERT INTO @tempCustomerID(CustomerID)");
            str.AppendLine("SELECT DISTINCT a.CustomerID FROM Wygl_Charge_HouseChargeStandardCustomer a WITH(NOLOCK)");
            str.AppendLine("INNER JOIN dbo.Wygl_Charge_HouseChargeStandard b WITH(NOLOCK) ON a.HouseChargeID=b.ID");
            str.AppendLine("WHERE b.HouseID IN(SELECT HouseID FROM @TempHouseID)");

            // Only the customer-related branches below append to the preamble and return it; the
            // other branches return a standalone select and discard the built text.
            if (tableName == "CRM_RoomInfo")
            {
                strSql = " select * from CRM_RoomInfo WITH(NOLOCK) WHERE PrecinctID= " + precinctID;
            }
            else if (tableName == "CRM_HouseInfo")
            {
                // Matches the precinct row itself and any house whose AncestorID path contains
                // |0|<id>|; for example, precinct 12 gives the pattern '%|0|12|%'.
                strSql = " select * from CRM_HouseInfo WITH(NOLOCK) WHERE AncestorID LIKE '%|0|" + precinctID + "|%' OR ID= " + precinctID;
            }
            else if (tableName == "Wygl_Res_Precinct")
            {
                strSql = " select * from Wygl_Res_Precinct WITH(NOLOCK) WHERE HouseID= " + precinctID;
            }
            else if (tableName == "Wygl_Tenement_CustomerInfo")
            {
                str.AppendLine("SELECT * FROM dbo.Wygl_Tenement_CustomerInfo with(nolock) WHERE ID IN(SELECT CustomerID FROM @tempCustomerID)");
                strSql = str.ToString();
            }
            else if (tableName == "Wygl_Tenement_IndividualInfo")
            {
                str.AppendLine("SELECT * FROM dbo.Wygl_Tenement_IndividualInfo with(nolock) WHERE CustomerID IN(SELECT CustomerID FROM @tempCustomerID)");
                strSql = str.ToString();
            }
            else if (tableName == "Wygl_Tenement_GroupInfo")
            {
                str.AppendLine("SELECT * FROM dbo.Wygl_Tenement_GroupInfo with(nolock) WHERE CustomerID IN(SELECT CustomerID FROM @tempCustomerID)");
                strSql = str.ToString();
            }
            else if (tableName == "CRM_CustomerBusiness")
            {
                str.AppendLine("SELECT DISTINCT * FROM dbo.CRM_CustomerBusiness a with(nolock)");
                str.AppendLine("INNER JOIN Wygl_Tenement_CustomerInfo b with(nolock) ON a.CustomerID=b.CustomerID ");
                str.AppendLine("WHERE b.ID IN(SELECT CustomerID FROM @tempCustomerID)");
                strSql = str.ToString();
            }
            else
            {
                // Any other table name, such as SR_RepairConstruction from MainDataBak, is copied
                // whole without a precinct filter.
                strSql = " select * from " + tableName + " with(nolock) ";
            }
            return strSql;
        }
        /// <summary>
        /// 结束从机同步数据
        /// </summary>
        /// <param name="strSubConn"></param>
        /// <returns></returns>
        private bool StopDataSyncFromSub(string strSubConn)
        {
            // Resets DataSyncState to 'Stoped' on every System_Configs row of the partition and
            // stamps SystemDataLastSyncDateTime with the database server's current time. True
            // means Execute reported a positive Code.
            SqlConnection cn = new SqlConnection(strSubConn);
            string strSql = "update System_Configs set DataSyncState='Stoped',SystemDataLastSyncDateTime=GETDATE() ";
            ReturnCode rc = DataSource.Execute(cn, strSql, null);
            return rc.Code > 0;
        }

        #endregion

        public System.Data.DataTable GetRegion(int RegionID)
        {
            // Returns the name and type of one repair region, reading a null Type as 1. The ID is
            // concatenated into the query as a number.
            string strSql = "select RegionName,ISNULL(Type,1) Type from SR_RepairRegion where ID=" + RegionID;
            DataTable dt = new System.Data.DataTable();
            DataSource.Query(strSql, null, dt);
            return dt;
        }
        /// <summary>
        /// 获取业主的维修角色
        /// </summary>
        /// <returns></returns>
        public System.Data.DataTable GetOpRoleList()
        {
            // Returns the UI_ControlProperty rows named 'Name' for controls on pages of one fixed
            // menu that any role of the current user is granted. The user comes from
            // SystemUsers.UserID, not from a parameter. A control granted through several of the
            // user's roles appears once per granting role.
            string strSql = @"select b.* from [UI_ControlRoleRights] a with(nolock) 
	join UI_ControlProperty b with(nolock) on a.ControlID=b.ControlID and b.PropertyName='Name'
where a.RoleID in(select RoleID from System_RoleUser with(nolock) where UserID=@UserID) 
and a.ControlID IN( 
	select ControlID from UI_Controls with(nolock) where  PageID IN(	select PageID from UI_Page with(nolock) where  MenuID='602260')
)
";
            ParameterList paraList = new ParameterList();
            paraList.addParameter("@UserID", SqlDbType.BigInt, 8, COSystemLib.Ado.SystemUsers.UserID);
            System.Data.DataTable dt = new System.Data.DataTable();
            DataSource.Query(strSql, paraList, dt);
            dt.TableName = "OpRoleList";
            return dt;
        }

        /// <summary>
        /// 获取报修片区名称和维修角色
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public System.Data.DataTable GetRegionByID(long id)
        {
            StringBuilder sql = new StringBuilder();
            // For a level-1 house, returns its name together with its type 1 region name as
            // RegionName and its type 2 region name as WYName, each '' when missing. Several
            // regions of one type on the same house give several rows.
            sql.AppendLine("select a.ID,a.HouseName,isnull(c.RegionName,'') RegionName,isnull(d.RegionName,'') WYName from crm_houseinfo a with(nolock) ");
            sql.AppendLine(" left join (select a.*,b.PrecinctID from SR_RepairRegion a with(nolock) left join SR_RepairRegionPrecinct b with(nolock) on b.RegionID=a.ID where Type=1) c on c.PrecinctID=a.ID ");
            sql.AppendLine(" left join (select a.*,b.PrecinctID from SR_RepairRegion a with(nolock) left join SR_RepairRegionPrecinct b with(nolock) on b.RegionID=a.ID where Type=2) d on d.PrecinctID=a.ID ");
            sql.AppendLine(" where a.level=1 and a.ID=" + id);

            System.Data.DataTable dt = new System.Data.DataTable();
            DataSource.Query(sql.ToString(), null, dt);
            return dt;
        }
        public System.Data.DataTable GetRegionByIDOne(long id)
        {
            StringBuilder sql = new StringBuilder();
            // Returns one partition precinct config row with its main-side region values. The left
            // join leaves RegionName and WYName null when SR_RepairRegionForMain has no row for
            // it, whereas MainGetRegion drops such precincts.
            sql.AppendLine(" select a.ID,a.SubConnConfigID,a.PrecinctID,a.PrecinctShortName HouseName,b.RegionName,b.WYName from Wygl_System_SubPrecinctConfig a with(nolock) ");
            sql.AppendLine(" left join SR_RepairRegionForMain b with(nolock) on b.SubConnConfigID=a.SubConnConfigID and b.PrecinctID=a.PrecinctID ");
            sql.AppendLine(" where a.ID=" + id);

            System.Data.DataTable dt = new System.Data.DataTable();
            DataSource.Query(sql.ToString(), null, dt);
            return dt;
        }
    }
}
