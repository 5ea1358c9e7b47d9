/*
 * Stores and queries construction-unit rows in SR_RepairConstruction on the central database,
 * through hand-built SQL or stored procedures run by DataSource, and pushes that table to
 * partition databases. Each per-server routine compares the target with the central connection and
 * claims the target's DataSyncState flag in System_Configs. It then bulk-copies the central table
 * into a "_Temp" table there, runs a remote procedure and resets the flag in a finally block.
 * JudgeConstruction and DeleteConstruction run that routine for each decrypted connection string
 * read from system parameters. The class keeps no fields, and every call opens its own
 * connections.
 */
namespace ServiceLib.RepairManagement
{
    using System;
    using System.Collections;
    using System.Data;
    using System.Data.SqlClient;
    using System.Linq;
    using System.Text;
    using System.Text.RegularExpressions;

    using COSystemLib;
    using COSystemLib.Base;
    using COSystemLib.Ado;

    /// <summary>
    /// 施工单位维护
    /// </summary>
    public class RepairConstruction
    {
        /// <summary>
        /// 新增施工单位数据，返回施工单位的ID
        /// </summary>
        /// <param name="ht">要新增的哈希表</param>
        /// <returns>返回代码(Code属性)：0:失败、1：成功</returns>
        public ReturnCode Insert(Hashtable ht ,out long id)
        {
            // Column names and values are appended in the same pass over the hashtable, so the two
            // lists keep matching positions whatever order the enumerator yields. A null value
            // would throw at ToString, so callers must pass empty strings rather than null.
            IDictionaryEnumerator enumerator = ht.GetEnumerator();
            StringBuilder stringBuilder = new StringBuilder();
            StringBuilder stringBuilder2 = new StringBuilder();
            StringBuilder stringBuilder3 = new StringBuilder();
            while (enumerator.MoveNext())
            {
                // Spaces are stripped from each key and any "]" is doubled so the name stays
                // inside its brackets; for example the key "Phone Num" becomes "[PhoneNum]".
                stringBuilder2.Append("[" + PublicFuction.CStrToSqlStr(enumerator.Key.ToString()).Replace(" ", "").Replace("]", "]]") + "],");
                // An empty value is written as SQL Null instead of an empty string, so {Name:"A",
                // Remark:""} produces the values 'A',Null.
                if (!enumerator.Value.ToString().Equals(""))
                {
                    stringBuilder3.Append("'" + PublicFuction.CStrToSqlStr(enumerator.Value.ToString()) + "',");
                }
                else
                {
                    stringBuilder3.Append("Null,");
                }
            }
            // With an empty hashtable nothing is appended here, so the text sent to Query is empty
            // and id ends up 0.
            if (stringBuilder2.Length > 0)
            {
                stringBuilder.AppendLine("Insert into SR_RepairConstruction ");
                stringBuilder.AppendLine("(");
                // Substring drops the trailing comma that the loop leaves after the last column;
                // the same is done for the value list below.
                stringBuilder.AppendLine(stringBuilder2.ToString().Substring(0, stringBuilder2.ToString().Length - 1));
                stringBuilder.AppendLine(")");
                stringBuilder.AppendLine("values");
                stringBuilder.AppendLine("(");
                stringBuilder.AppendLine(stringBuilder3.ToString().Substring(0, stringBuilder3.ToString().Length - 1));
                stringBuilder.AppendLine(")");
                // SCOPE_IDENTITY() runs in the same batch as the insert, so the single row
                // returned carries the identity value of the new record, which is read into id
                // below.
                stringBuilder.AppendLine("select SCOPE_IDENTITY()");
            }
            DataTable oDataTable = new DataTable();
            ReturnCode returnCode = DataSource.Query(stringBuilder.ToString(), (ParameterList)null, oDataTable);
            // When the query returns no row, id is 0; otherwise the first cell is converted with
            // CNullToInt64.
            id = oDataTable.Rows.Count > 0 ? PublicFuction.CNullToInt64(oDataTable.Rows[0][0]) : 0;
            return returnCode;
        }

        /// <summary>
        /// 更新施工单位数据
        /// </summary>
        /// <param name="ht">要更新的哈希表</param>
        /// <param name="id">施工单位ID</param>
        /// <returns>返回代码(Code属性)：0:失败、1：成功，（Summary属性）说明文字</returns>
        public ReturnCode Update(Hashtable ht, long id)
        {
            StringBuilder stringBuilder = new StringBuilder();
            IDictionaryEnumerator enumerator = ht.GetEnumerator();
            stringBuilder.AppendLine("Update SR_RepairConstruction Set");
            // num only records whether the first pair has been written: it becomes 2 after the
            // first key, and from then on a comma is put before each further pair.
            int num = 1;
            while (enumerator.MoveNext())
            {
                if (num > 1)
                {
                    stringBuilder.Append(",");
                }
                else
                {
                    num++;
                }
                stringBuilder.Append("[" + enumerator.Key.ToString().Replace("]", "]]") + "]=");
                // The emptiness test trims, so a whitespace-only value is stored as Null, but a
                // non-empty value is written untrimmed with single quotes doubled; {Name:"A'B",
                // Remark:" "} gives [Name]='A''B',[Remark]=Null.
                if (!enumerator.Value.ToString().Trim().Equals(""))
                {
                    stringBuilder.Append("'" + enumerator.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    stringBuilder.Append("Null");
                }
            }
            string text = string.Empty;
            // The header line already makes the builder non-empty, so the where clause is always
            // appended; with id 5 the statement ends in "where ID=5".
            if (stringBuilder.Length > 0)
            {
                stringBuilder.AppendLine(" where ID=" + id);
            }
            ReturnCode returnCode = DataSource.Execute(stringBuilder.ToString(), (ParameterList)null);
            return returnCode;
        }

        /// <summary>
        /// 删除施工单位
        /// </summary>
        /// <param name="ids">施工单位ID</param>
        /// <returns>返回代码(Code属性)：0:失败、1：成功，（Summary属性）说明文字</returns>
        public ReturnCode Delete( string ids)
        {
            DataTable oDataTable = new DataTable();
            ParameterList oParameterList = new ParameterList();
            // The whole ID list goes in one NVarChar parameter of size -1, that is unlimited
            // length; how the list is split is decided by the procedure.
            oParameterList.addParameter("@IDs", SqlDbType.NVarChar, -1, (object)ids);
            ReturnCode returnCode = DataSource.RunProc("SR_RepairConstructionDelete", oParameterList, oDataTable);
            return returnCode;
        }
        public ReturnCode DeleteNoValidate(string ids)
        {
            DataTable oDataTable = new DataTable();
            ParameterList oParameterList = new ParameterList();
            oParameterList.addParameter("@IDs", SqlDbType.NVarChar, -1, (object)ids);
            ReturnCode returnCode = DataSource.RunProc("SR_RepairConstructionDeleteNoValidate", oParameterList, oDataTable);
            return returnCode;
        }
        /// <summary>
        /// 删除施工单位记录
        /// </summary>
        /// <param name="id">施工单位ID</param>
        /// <returns>返回代码(Code属性)：0:失败、1：成功，（Summary属性）说明文字</returns>
        public ReturnCode Delete(long id)
        {
            // A single ID is turned into its decimal text and goes through the same list-based
            // procedure, so 42 is sent as "42".
            return Delete(id.ToString());
        }

        /// <summary>
        /// 获取施工单位信息
        /// </summary>
        /// <param name="pageSize">每页容量</param>
        /// <param name="currentPage">页码</param>
        /// <param name="condition">查询条件</param>
        /// <param name="orderby">排序字符串</param>
        /// <param name="totalCount">总记录数</param>
        /// <returns>施工单位信息集合</returns>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            ParameterList oParameterList = new ParameterList();
            // PageIndex takes currentPage as given; whether pages count from 0 or 1 is set by the
            // procedure.
            oParameterList.addParameter("@PageIndex", SqlDbType.Int, 4, (object)currentPage);
            oParameterList.addParameter("@PageSize", SqlDbType.Int, 4, (object)pageSize);
            oParameterList.addParameter("@Condition", SqlDbType.NVarChar, 1000, (object)condition);
            oParameterList.addParameter("@OrderBy", SqlDbType.NVarChar, 250, (object)orderby);
            DataSet oDataSet = new DataSet();
            ReturnCode returnCode = DataSource.RunProc("SR_RepairConstruction_GetByQuery", oParameterList, oDataSet);
            // The procedure must return two result sets, the page rows in the first and the total
            // count in the first cell of the second; with fewer sets Tables[1] throws.
            totalCount = PublicFuction.CNullToInt(oDataSet.Tables[1].Rows[0][0]);
            return oDataSet.Tables[0];
        }
        /// <summary>
        /// Runs the same query as the overload above and throws the total count away.
        /// </summary>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            int totalCount = 0;
            return GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
        }

        public int GetByQueryCount(string condition)
        {
            StringBuilder sb = new StringBuilder();
            // condition is appended verbatim after "where 1=1", so it must start with a connective
            // and may use the alias a, for example " and a.ParentID=0".
            sb.AppendLine("select COUNT(*) from SR_RepairConstruction a with(nolock) where 1=1 " + condition);
            DataSet oDataSet = new DataSet();
            ReturnCode returnCode = DataSource.Query(sb.ToString(), oDataSet);
            // COUNT(*) always returns one row, so Rows[0] exists even when nothing matches, giving
            // 0.
            return PublicFuction.CNullToInt(oDataSet.Tables[0].Rows[0][0]);
        }

        /// <summary>
        /// 获取施工单位记录
        /// </summary>
        /// <param name="id">施工单位ID</param>
        /// <returns>施工单位记录</returns>
        public DataTable Get(long id)
        {
            DataTable oDataTable = new DataTable();
            ParameterList oParameterList = new ParameterList();
            oParameterList.addParameter("@ID", SqlDbType.BigInt, 8, (object)id);
            ReturnCode returnCode = DataSource.RunProc("SR_RepairConstruction_GetByID", oParameterList, oDataTable);
            return oDataTable;
        }

        /// <summary>
        /// 获取子节点最大排序
        /// </summary>
        /// <param name="id">节点ID</param>
        /// <returns>节点最大排序码</returns>
        public int GetChildMaxOrderID(long id)
        {
            DataTable oDataTable = new DataTable();
            StringBuilder sb = new StringBuilder();
            // isnull turns the MAX over no rows into 0; children with OrderID 1 and 3 give 3, and
            // a node without children gives 0.
            sb.AppendLine("select  isnull(MAX(OrderID),0) from SR_RepairConstruction a with(nolock) where a.ParentID=@ID");
            ParameterList oParameterList = new ParameterList();
            oParameterList.addParameter("@ID", SqlDbType.BigInt, 8, (object)id);
            ReturnCode returnCode = DataSource.Query(sb.ToString(), oParameterList, oDataTable);
            return PublicFuction.CNullToInt(oDataTable.Rows[0][0]);
        }

        /// <summary>
        /// 施工单位树节点查询
        /// </summary>
        /// <param name="parentID">父节点ID</param>
        /// <param name="precinctID">小区ID</param>
        /// <param name="showAll">是否包含下级（1包括，其他字符不包括）</param>
        /// <returns>下级节点的数据源</returns>
        public DataTable GetTreeNode(long parentID, long precinctID, int showAll, int showOpen)
        {
            ParameterList oParameterList = new ParameterList();
            oParameterList.addParameter("@ParentID", SqlDbType.BigInt, 8, (object)parentID);
            oParameterList.addParameter("@PrecinctID", SqlDbType.BigInt, 8, (object)precinctID);
            // ShowAll and ShowOpen are sent as Int; their effect on the result is applied inside
            // SR_RepairConstruction_GetTreeNode.
            oParameterList.addParameter("@ShowAll", SqlDbType.Int, 8, (object)showAll);
            oParameterList.addParameter("@ShowOpen", SqlDbType.Int, 8, (object)showOpen);
            DataTable oDataTable = new DataTable();
            ReturnCode returnCode = DataSource.RunProc("SR_RepairConstruction_GetTreeNode", oParameterList, oDataTable);
            return oDataTable;
        }
       
        public DataTable GetTreeNode(long parentID, long precinctID, int showAll, int showOpen, string keymsg)
        {
            ParameterList oParameterList = new ParameterList();
            oParameterList.addParameter("@ParentID", SqlDbType.BigInt, 8, (object)parentID);
            oParameterList.addParameter("@PrecinctID", SqlDbType.BigInt, 8, (object)precinctID);
            oParameterList.addParameter("@ShowAll", SqlDbType.Int, 8, (object)showAll);
            oParameterList.addParameter("@ShowOpen", SqlDbType.Int, 8, (object)showOpen);
            oParameterList.addParameter("@KeyMessage", SqlDbType.VarChar, 500, (object)keymsg);
            DataTable oDataTable = new DataTable();
            ReturnCode returnCode = DataSource.RunProc("SR_RepairConstruction_GetTreeNode", oParameterList, oDataTable);
            return oDataTable;
        }
        /// <summary>
        /// 按条件获取树节点
        /// </summary>
        /// <param name="where">查询条件</param>
        /// <returns>节点的数据源</returns>
        public DataTable GetTreeNode(string @where)
        {
            // The left join repeats a parent row once per child; every such row has HasChildren 1
            // and distinct folds them back into one, while a node without children keeps one row
            // with child.ID null and HasChildren 0. The where text follows "where 1=1" as in
            // GetByQueryCount and may use the alias a.
            string sql = @"SELECT distinct a.*,case when isnull(child.ID,0)>0 then 1 else 0 end HasChildren   
     FROM SR_RepairConstruction a with(nolock) 
     left join SR_RepairConstruction child with(nolock) on a.ID=child.ParentID where 1=1 " + @where + " Order By A.OrderStr ";
          
            DataTable oDataTable = new DataTable();
            DataSource.Query(sql, (ParameterList)null, oDataTable);
            return oDataTable;
        }

        /// <summary>
        /// 树数据表新增修改
        /// </summary>
        public ReturnCode TreeInsertUpdate(long iD, long precinctID, string Code, long parentID, string name, int orderID, string remark, long userID,int IsClose,string PhoneNum)
        {
            // One procedure serves both new and existing nodes; the choice between insert and
            // update is made inside SR_RepairConstructionTreeInsertUpdate.
            ParameterList oParameterList = new ParameterList();
            oParameterList.addParameter("@ID", SqlDbType.BigInt, 8, (object)iD);
            oParameterList.addParameter("@ParentID", SqlDbType.BigInt, 8, (object)parentID);
            oParameterList.addParameter("@PrecinctID", SqlDbType.BigInt, 8, (object)precinctID);
            oParameterList.addParameter("@Code", SqlDbType.VarChar, 500, (object)Code);
            oParameterList.addParameter("@Name", SqlDbType.VarChar, 500, (object)name);
            oParameterList.addParameter("@OrderID", SqlDbType.Int, 4, (object)orderID);
            oParameterList.addParameter("@Remark", SqlDbType.VarChar, 8000, (object)remark);
            oParameterList.addParameter("@UserID", SqlDbType.BigInt, 8, (object)userID);
            oParameterList.addParameter("@IsClose", SqlDbType.Int, 8, (object)IsClose);
            oParameterList.addParameter("@PhoneNum", SqlDbType.VarChar, 500, (object)PhoneNum);
            // This RunProc call passes no result table, so only the ReturnCode comes back.
            ReturnCode returnCode = DataSource.RunProc("SR_RepairConstructionTreeInsertUpdate", oParameterList);
            return returnCode;
        }
        /// <summary>
        /// 根据ID获取所在层级
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public DataTable GetConstructionLayerByID(long ID)
        {
            // Returns a one-column LayerID table, which is empty when no row has that ID.
            string sql = "select LayerID from SR_RepairConstruction with(nolock) where id=" + PublicFuction.CNullToStr(ID);
            DataTable oDataTable = new DataTable();
            DataSource.Query(sql, (ParameterList)null, oDataTable);
            return oDataTable;
        }
        /// <summary>
        /// 获取新编码
        /// </summary>
        /// <returns></returns>
        public string GetCode()
        {
            // The highest Code cast to int plus one is padded with zeros and cut to its last five
            // characters; a current maximum of "00042" gives 42+1=43 and then "00043". Every Code
            // must be numeric text or the cast fails.
            string sql = "select RIGHT('00000000000'+ CONVERT(varchar(10),max(cast(Code as int))+1),5) Code from SR_RepairConstruction with(nolock) ";
            DataTable oDataTable = new DataTable();
            DataSource.Query(sql, (ParameterList)null, oDataTable);
            // With no rows MAX yields null and so does the padded text; when the cell converts to
            // an empty string the first code "00001" is used.
            string code = PublicFuction.CNullToStr(oDataTable.Rows[0]["Code"])=="" ? "00001": PublicFuction.CNullToStr(oDataTable.Rows[0]["Code"]);
            return code;
        }
        /// <summary>
        /// 单个数据同步
        /// </summary>
        /// <returns></returns>
        public ReturnCode DataSyncOneServer(string connectStr,string code,string name,string priName)
        {
            // Steps run in this order: build the two connections, return early when the target is
            // the central database, claim the target's sync flag, copy the central table into its
            // temp table, run SR_RepairConstructionDataSync on the target and finally release the
            // flag.
            ReturnCode rc = new ReturnCode();
            SqlConnection sc = null;
            SqlConnection scCenter = null;
            try
            {
                // Constructing a SqlConnection only parses the string and does not connect, so
                // this catch handles malformed connection strings; connection failures surface
                // later when the command opens the connection.
                sc = new SqlConnection(connectStr);
                scCenter = new SqlConnection(SysConfig.ConnectionString);

            }
            catch (Exception ex)
            {

                DBAccessPageUrl.WriteLog("DataSyncError.txt", GetSafeConnStr(connectStr), "连接分区数据库服务器失败！", ex);
                rc.Code = 0;
                rc.Summary = ex.Message;
                return rc;
            }

            // A target that names the same server and database as the central connection is
            // treated as already synchronised and reports success without touching the flag.
            if (sc.DataSource == scCenter.DataSource && sc.Database == scCenter.Database)
            {
                rc.Code = 1;
                return rc;
            }
            rc = StartDataSyncFromSub(connectStr);

            // Only negative codes from StartDataSyncFromSub abort here: -1 when the flag is not in
            // its stopped state and -100 when the flag query threw.
            if (rc.Code < 0)
                return rc;

            //1、覆盖数据库中的表 
            rc = MainDataBak(SysConfig.ConnectionString, connectStr);
            // If the temp table copy fails, the flag is released here because the finally block
            // below has not been entered yet.
            if (rc.Code != 1)
            {
                StopDataSyncFromSub(connectStr);
                return rc;
            }

            string[] UIDPWD = GetUIDPWD(scCenter.ConnectionString);
            string strShareServer = "MainServer_" + scCenter.Database;

            // The remote procedure receives code, name and priName; the overload below sends empty
            // strings for all three.
            SqlCommand oCommand = new SqlCommand("SR_RepairConstructionDataSync", sc);
            oCommand.CommandType = CommandType.StoredProcedure;
            oCommand.Parameters.Add("@Code", SqlDbType.VarChar, 500).Value = code;
            oCommand.Parameters.Add("@Name", SqlDbType.VarChar, 500).Value = name;
            oCommand.Parameters.Add("@PriName", SqlDbType.VarChar, 500).Value = priName;
            // CommandTimeout is in seconds, so the procedure may run for up to 12000 seconds.
            oCommand.CommandTimeout = 12000;
            try
            {
                if (sc.State == ConnectionState.Closed)
                    sc.Open();

                int i = oCommand.ExecuteNonQuery();

                DBAccessPageUrl.WriteLog("DataSyncOK.txt", GetSafeConnStr(connectStr), "exec SR_RepairConstructionDataSync", null);

                rc.Code = 1;

                return rc;

            }
            catch (Exception ex)
            {

                DBAccessPageUrl.WriteLog("DataSyncError.txt", GetSafeConnStr(connectStr), "exec SR_RepairConstructionDataSync", ex);

                rc.Code = 0;
                rc.Summary = ex.Message;

                return rc;
            }
            finally
            {
                // StopDataSyncFromSub runs on success and failure alike, setting the flag back to
                // 'Stoped' and stamping SystemDataLastSyncDateTime.
                StopDataSyncFromSub(connectStr);
                // The connection is closed only when it reached the Open state.
                if (sc != null && sc.State == ConnectionState.Open)
                {
                    sc.Close();
                    sc.Dispose();
                }
            }
        }
        public ReturnCode DataSyncOneServer(string connectStr)
        {
            return DataSyncOneServer(connectStr, "","","");
        }

        /// <summary>
        /// 远程服务器连接上，是否可以进行数据同步操作
        /// </summary>
        private ReturnCode StartDataSyncFromSub(string strSubConn)
        {
            SqlConnection sc = new SqlConnection(strSubConn);

            ReturnCode rc = new ReturnCode();

            // When the flag is null or 'Stoped', the batch sets DataSyncState to 'Running' on
            // every System_Configs row and returns 1; otherwise it returns 0 and changes nothing.
            string sql = @"if exists (select 1 from System_Configs where isnull(DataSyncState,'Stoped')='Stoped')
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
                // The query runs on a connection built from the target string, not on the central
                // connection.
                rc = DataSource.Query(sc, sql, null, dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    // A result of 1 keeps the ReturnCode from the query, while 0 turns it into -1
                    // so callers abort. If no row comes back, the query's ReturnCode is returned
                    // unchanged.
                    if (PublicFuction.CNullToInt(dt.Rows[0][0]) == 1)
                    {
                        DBAccessPageUrl.WriteLog("", "", "修改同步状态", null);
                    }
                    else
                    {
                        DBAccessPageUrl.WriteLog("DataSyncOK.txt", GetSafeConnStr(strSubConn), "分区数据库服务器正在同步中，不能重复执行！", null);

                        rc.Code = -1;
                        rc.Summary = "分区数据库服务器正在同步中，不能重复执行";
                    }
                }
            }
            catch (Exception ex)
            {
                // -100 separates a failing script from the already-running case (-1); both are
                // negative and abort the caller.
                rc.Code = -100;
                rc.Summary = "数据库脚本运行失败,原因请查看具体日志";
                DBAccessPageUrl.WriteLog("", "", "修改同步状态失败:" + ex.Message, null);
            }
            return rc;
        }

        private string GetSafeConnStr(string connStr)
        {
            // Before the string is logged, everything after "Pwd=" or "Password=" up to the next
            // semicolon is masked, ignoring case; "Server=s;Password=abc;" becomes
            // "Server=s;Password=***;". A null input yields an empty string.
            return Regex.Replace(connStr ?? string.Empty, @"(?<=(Pwd|Password)\s*=\s*)[^;]*", "***", RegexOptions.IgnoreCase);
        }

        private string GetParametersExecStr(SqlParameterCollection ps)
        {
            string exec = "";

            for (int i = 0; i < ps.Count; i++)
            {
                if (ps[i].ParameterName.ToLower() == "@password")
                {
                    exec = exec + ps[i].ParameterName + "='***'" + ",";
                }
                else
                {
                    exec = exec + ps[i].ParameterName + "='" + ps[i].Value + "'" + ",";
                }
            }

            // TrimEnd removes the comma left after the last pair; an empty collection gives an
            // empty string.
            return exec.TrimEnd(new char[] { ',' });
        }

        private string[] GetUIDPWD(string ConnectionString)
        {

            // Both lookbehinds need a semicolon before the key and the lookahead needs a semicolon
            // after the value, so a key at the very start of the string, or a last value without a
            // trailing semicolon, yields an empty match. "Server=s;User Id=sa;Password=abc;" gives
            // "sa" and "abc".
            string password = Regex.Match(ConnectionString, @"(?<=;\s*(Pwd|Password)\s*\=\s*'?)[^'\s].+?(?='?\s*;\s*)", RegexOptions.IgnoreCase).Value;

            string uid = Regex.Match(ConnectionString, @"(?<=;\s*(UId|User Id)\s*\=\s*'?)[^'\s].+?(?='?\s*;\s*)", RegexOptions.IgnoreCase).Value;


            // The array holds the user name first and the password second.
            return new string[] { uid, password };
        }
        /// <summary>
        /// Only SR_RepairConstruction is copied, from connFrom (the central database in both
        /// callers) to connTo (the target), keeping its identity values.
        /// </summary>
        private ReturnCode MainDataBak(string connFrom, string connTo)
        {
            ReturnCode rc = new ReturnCode();

            rc = InsertDataToTempIdentity(connFrom, connTo, "SR_RepairConstruction");
            if (rc.Code != 1)
                return rc;
           
            rc.Code = 1;
            return rc;
        }

        /// <summary>
        /// The Identity overloads pass identity true. A lastSyncDate of "" requests the full
        /// per-table query from GetSyncSql, and precinctID defaults to 0.
        /// </summary>
        private ReturnCode InsertDataToTempIdentity(string connFrom, string connTo, string tableName, string lastSyncDate)
        {
            return InsertDataToTemp(connFrom, connTo, tableName, true, lastSyncDate);
        }

        private ReturnCode InsertDataToTempIdentity(string connFrom, string connTo, string tableName)
        {
            return InsertDataToTemp(connFrom, connTo, tableName, true, "");
        }

        private ReturnCode InsertDataToTempIdentity(string connFrom, string connTo, string tableName, long precinctID)
        {
            return InsertDataToTemp(connFrom, connTo, tableName, true, "", precinctID);
        }

        /// <summary>
        /// Passes identity false, so no IDENTITY_INSERT statements are issued for the temp table.
        /// </summary>
        private ReturnCode InsertDataToTempNoIdentity(string connFrom, string connTo, string tableName)
        {
            return InsertDataToTemp(connFrom, connTo, tableName, false, "");
        }

        private ReturnCode InsertDataToTemp(string connFrom, string connTo, string tableName, bool identity, string lastSyncDate)
        {
            return InsertDataToTemp(connFrom, connTo, tableName, identity, lastSyncDate, 0);
        }

        /// <summary>
        /// Reads the rows and the column names from connFrom before opening connTo, so the source
        /// read is not part of the destination transaction.
        /// </summary>
        private ReturnCode InsertDataToTemp(string connFrom, string connTo, string tableName, bool identity, string lastSyncDate, long precinctID)
        {
            ReturnCode rc = new ReturnCode();
            SqlConnection sc = new SqlConnection(connTo);
            SqlTransaction tran = null;
            // The copy always lands in "<tableName>_Temp"; the real table on the target is only
            // read here for its structure.
            string tableTempName = tableName + "_Temp";
            try
            {
                DBAccessPageUrl.WriteLog("", "", "开始创建临时表:" + tableName, null);
                DataTable dtSource = GetDataFromSourceDB(connFrom, tableName, lastSyncDate, precinctID);
                Hashtable colTable = getColumnName(connFrom, tableName);

                if (sc.State == ConnectionState.Closed)
                    sc.Open();

                //创建表
                using (tran = sc.BeginTransaction())
                {
                    // Drops any earlier temp table and recreates it empty from the target's own
                    // tableName with select into ... where 1=0. That carries over column types and
                    // the identity property but no rows, so tableName must already exist on the
                    // target.
                    string strExec = "if exists (select * from dbo.sysobjects where id = object_id(N'[dbo].[" + tableTempName + "]') and OBJECTPROPERTY(id, N'IsUserTable') = 1)drop table [dbo].[" + tableTempName + "] \nselect * into " + tableTempName + " from " + tableName + " where 1=0 \n";


                    if (identity)
                    {
                        // IDENTITY_INSERT is switched on for the temp table in the same batch and
                        // switched off again after the bulk copy.
                        strExec += " set IDENTITY_INSERT " + tableTempName + " on \n";
                    }

                    SqlCommand oComm = new SqlCommand(strExec, sc, tran);
                    oComm.ExecuteNonQuery();

                    // KeepIdentity writes the source identity values instead of letting the temp
                    // table generate new ones, so IDs on the target match the central IDs.
                    using (SqlBulkCopy sqlBC = new SqlBulkCopy(sc, SqlBulkCopyOptions.KeepIdentity, tran))
                    {

                        // Each source column is mapped to a destination column of the same name,
                        // so column order may differ between servers. When the column lookup
                        // failed and returned null, no mappings are added and SqlBulkCopy matches
                        // columns by position.
                        if (colTable != null)
                        {
                            foreach (string str in colTable.Keys)
                            {
                                sqlBC.ColumnMappings.Add(str, colTable[str].ToString());
                            }

                        }

                        // Rows are sent 3000 per batch, and the whole copy may take up to 6000
                        // seconds.
                        sqlBC.BatchSize = 3000;
                        sqlBC.BulkCopyTimeout = 6000;
                        sqlBC.DestinationTableName = tableTempName;
                        sqlBC.WriteToServer(dtSource);
                    }

                    if (identity)
                    {
                        SqlCommand oComm2 = new SqlCommand("set IDENTITY_INSERT " + tableTempName + " off ", sc, tran);
                        oComm2.ExecuteNonQuery();
                    }

                    // The drop, the create and the copy commit together, so a rollback leaves the
                    // previous temp table in place.
                    tran.Commit();
                }

                rc.Code = 1;
                DBAccessPageUrl.WriteLog("", "", "完成创建临时表:" + tableName, null);
                return rc;
            }
            catch (Exception ex)
            {
                // After a commit or a rollback the transaction's Connection is null, so the
                // rollback only runs for a transaction that is still active; a failure before
                // BeginTransaction leaves tran null.
                if (null != tran && null != tran.Connection)
                {
                    tran.Rollback();
                }
                // Sets Code 0 with the table name and the error message in Summary; the finally
                // block still closes the connection.
                rc.Code = 0;
                rc.Summary = "数据表[" + tableName + "]:" + ex.Message;
                DBAccessPageUrl.WriteLog("", "", "创建临时表失败:" + rc.Summary, null);
                return rc;
            }
            finally
            {
                if (sc != null && sc.State == ConnectionState.Open)
                {
                    sc.Close();
                    sc.Dispose();
                }
            }
        }
        private Hashtable getColumnName(string connFrom, string tableName)
        {
            try
            {
                Hashtable colTable = new Hashtable();

                DataTable dtColumnName = new DataTable();
                SqlConnection sc = new SqlConnection(connFrom);
                // Reads the column names of tableName from syscolumns on the source, and each name
                // is mapped to itself.
                string strSql = "select name from syscolumns where id=object_id(N'" + tableName + "')";

                DataSource.Query(sc, strSql, null, dtColumnName);

                if (dtColumnName != null)
                {
                    for (int i = 0; i < dtColumnName.Rows.Count; i++)
                    {
                        string colstr = dtColumnName.Rows[i]["name"].ToString();
                        colTable.Add(colstr, colstr);
                    }
                }

                return colTable;
            }
            catch (Exception)
            {
                return null;
            }
        }

        private DataTable GetDataFromSourceDB(string connFrom, string tableName, string lastSyncDate, long precinctID)
        {
            DataTable dt = new DataTable();
            SqlConnection sc = new SqlConnection(connFrom);

            string strSql = "";
            // An empty lastSyncDate selects the full per-table query. Any other value is placed
            // inside convert(datetime, ...), and only rows with a later LastUpdateDateTime are
            // read. A null value would throw at Equals.
            if (lastSyncDate.Equals(""))
            {
                strSql = GetSyncSql(tableName, precinctID);
            }
            else
            {
                strSql = " select * from " + tableName + " where LastUpdateDateTime > convert(datetime,'" + lastSyncDate + "') ";
            }

            DataSource.Query(sc, strSql, null, dt);
            return dt;
        }
        /// <summary>
        /// 获取要进行分区同步的SQL
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        private string GetSyncSql(string tableName, long precinctID)
        {
            string strSql = "";
            #region 客户相关SQL
            StringBuilder sb = new StringBuilder();

            #region 根据小区ID获取所有的房屋ID
            // The prelude first gathers the precinct's house tree. The recursive CTE starts at the
            // CRM_HouseInfo row whose ID is precinctID and adds each row whose ParentID is already
            // in the set, up to SQL Server's default recursion limit of 100 levels.
            sb.AppendLine("DECLARE @TempHouseID TABLE(HouseID BIGINT)");
            sb.AppendLine(";WITH cte AS (");
            sb.AppendLine("     SELECT ID FROM dbo.CRM_HouseInfo WITH(NOLOCK) WHERE ID=" + precinctID);
            sb.AppendLine("     UNION ALL");
            sb.AppendLine("     SELECT a.ID FROM dbo.CRM_HouseInfo a WITH(NOLOCK) ");
            sb.AppendLine("     INNER JOIN cte b ON a.ParentID=b.ID");
            sb.AppendLine(")");
            sb.AppendLine("INSERT INTO @TempHouseID(HouseID)");
            sb.AppendLine("SELECT ID FROM cte");
            #endregion

            //租约相关的客户
            sb.AppendLine("DECLARE @tempCustomerID TABLE(CustomerID BIGINT)");
            // Customer IDs are then collected from active sales and from rent records on those
            // houses, and from checked charge details, uncancelled prepayments, deposits and
            // charge standards. Later inserts can repeat IDs already present, which the IN (...)
            // filters below tolerate.
            sb.AppendLine("INSERT INTO @tempCustomerID(CustomerID)");
            sb.AppendLine("SELECT CustomerID FROM Wygl_Tenement_Sales WITH(NOLOCK) WHERE HouseID in(select HouseID from @TempHouseID) AND CustomerID <> 0 AND TenementStatus=1");
            sb.AppendLine("UNION");
            sb.AppendLine("SELECT RentCustomerID FROM Wygl_Tenement_RentMaster WITH(NOLOCK) WHERE HouseID in(select HouseID from @TempHouseID) AND RentCustomerID <> 0");

            //收费相关的客户
            sb.AppendLine("INSERT INTO @tempCustomerID(CustomerID)");
            sb.AppendLine("SELECT DISTINCT CustomerID FROM Wygl_Charge_CustomerChargeDetail WITH(NOLOCK) WHERE IsCheck=1 AND PrecinctID=" + precinctID);

            //预缴账相关的客户
            sb.AppendLine("INSERT INTO @tempCustomerID(CustomerID)");
            sb.AppendLine("SELECT DISTINCT CustomerID FROM Wygl_Charge_PrePaymentDetail WITH(NOLOCK) WHERE ISNULL(IsCanceled,0)=0 AND PrecinctID=" + precinctID);

            //押金相关的客户
            sb.AppendLine("INSERT INTO @tempCustomerID(CustomerID)");
            sb.AppendLine("SELECT DISTINCT CustomerID FROM Wygl_Charge_ChargeDepositDetail WITH(NOLOCK) WHERE PrecinctID=" + precinctID);

            //收费方案相关的客户
            sb.AppendLine("INSERT INTO @tempCustomerID(CustomerID)");
            sb.AppendLine("SELECT DISTINCT a.CustomerID FROM Wygl_Charge_HouseChargeStandardCustomer a WITH(NOLOCK)");
            sb.AppendLine("INNER JOIN dbo.Wygl_Charge_HouseChargeStandard b WITH(NOLOCK) ON a.HouseChargeID=b.ID");
            sb.AppendLine("WHERE b.HouseID IN(SELECT HouseID FROM @TempHouseID)");

            // Only the four customer tables use the prelude; the other branches replace it with a
            // plain select, and the prelude text in sb is discarded.
            if (tableName == "CRM_RoomInfo")
            {
                strSql = " select * from CRM_RoomInfo WITH(NOLOCK) WHERE PrecinctID= " + precinctID;
            }
            else if (tableName == "CRM_HouseInfo")
            {
                // Matches houses whose AncestorID contains "|0|<precinctID>|", plus the precinct
                // row itself; for precinctID 12 the pattern is '%|0|12|%'.
                strSql = " select * from CRM_HouseInfo WITH(NOLOCK) WHERE AncestorID LIKE '%|0|" + precinctID + "|%' OR ID= " + precinctID;
            }
            else if (tableName == "Wygl_Res_Precinct")
            {
                strSql = " select * from Wygl_Res_Precinct WITH(NOLOCK) WHERE HouseID= " + precinctID;
            }
            else if (tableName == "Wygl_Tenement_CustomerInfo")
            {
                sb.AppendLine("SELECT * FROM dbo.Wygl_Tenement_CustomerInfo with(nolock) WHERE ID IN(SELECT CustomerID FROM @tempCustomerID)");

                strSql = sb.ToString();
            }
            else if (tableName == "Wygl_Tenement_IndividualInfo")
            {
                sb.AppendLine("SELECT * FROM dbo.Wygl_Tenement_IndividualInfo with(nolock) WHERE CustomerID IN(SELECT CustomerID FROM @tempCustomerID)");

                strSql = sb.ToString();
            }
            else if (tableName == "Wygl_Tenement_GroupInfo")
            {
                sb.AppendLine("SELECT * FROM dbo.Wygl_Tenement_GroupInfo with(nolock) WHERE CustomerID IN(SELECT CustomerID FROM @tempCustomerID)");

                strSql = sb.ToString();
            }
            else if (tableName == "CRM_CustomerBusiness")
            {
                sb.AppendLine("SELECT DISTINCT * FROM dbo.CRM_CustomerBusiness a with(nolock)");
                sb.AppendLine("INNER JOIN Wygl_Tenement_CustomerInfo b with(nolock) ON a.CustomerID=b.CustomerID ");
                sb.AppendLine("WHERE b.ID IN(SELECT CustomerID FROM @tempCustomerID)");

                strSql = sb.ToString();
            }
            else
            {
                // Any other table, SR_RepairConstruction included, is read in full and precinctID
                // is ignored.
                strSql = " select * from " + tableName + " with(nolock) ";
            }
            #endregion


            return strSql;
        }
        private string getLastSyncDate(string connStr)
        {
            string str = string.Empty;
            SqlConnection sc = new SqlConnection(connStr);
            // Style 120 formats the timestamp as yyyy-mm-dd hh:mi:ss, a text that
            // convert(datetime, ...) in GetDataFromSourceDB accepts; no row gives an empty string.
            string sql = " select convert(varchar(20),SystemDataLastSyncDateTime,120) from dbo.System_Configs ";

            DataTable dt = new DataTable();
            DataSource.Query(sc, sql, null, dt);

            if (dt != null)
            {
                if (dt.Rows.Count > 0)
                {
                    str = PublicFuction.CNullToStr(dt.Rows[0][0]);
                }
            }

            return str;
        }

        private bool StopDataSyncFromSub(string strSubConn)
        {
            SqlConnection sc = new SqlConnection(strSubConn);

            // Sets every System_Configs row back to 'Stoped' and records the current server time
            // as the last sync time, whatever the current state is.
            string sql = @"update System_Configs set DataSyncState='Stoped',SystemDataLastSyncDateTime=GETDATE() ";

            ReturnCode rc = DataSource.Execute(sc, sql, null);

            // True only when Execute reports a positive code.
            return rc.Code > 0;
        }

        /// <summary>
        /// 获取施工单位
        /// </summary>
        public DataTable GetConstructionTable(string IDs)
        {
            ParameterList oParameterList = new ParameterList();
            // The ID list goes to SR_RepairGetConstructionName as a single VarChar parameter.
            oParameterList.addParameter("@IDs", SqlDbType.VarChar, 0, (object)IDs);
            DataTable oDataTable = new DataTable();
            ReturnCode returnCode = DataSource.RunProc("SR_RepairGetConstructionName", oParameterList, oDataTable);
            return oDataTable;
        }
        /// <summary>
        /// 获取施工单位名称
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public string GetConstructionName(DataTable dt)
        {
            // Joins the first column of every row with commas and removes the last comma; rows "A"
            // and "B" give "A,B", and an empty table gives "".
            string Names = "";
            foreach (DataRow row in dt.Rows)
            {
                Names += row[0].ToString() + ",";
            }
            if (Names.Length > 0)
                Names = Names.Substring(0,Names.Length - 1);
            return Names;
        }
        /// <summary>
        /// 判断施工单位维护是否有程序引用单位名称
        /// </summary>
        /// <param name="Names"></param>
        /// <returns></returns>
        public ReturnCode JudgeConstruction(string Names)
        {
            SystemParamValue sp = new SystemParamValue();
            DataTable dt = sp.queryParam(90100585);//获取分区服务器
            ReturnCode Rtn = new ReturnCode() { Code = 1};
            string ConnStr;
            string PrecinctName = string.Empty;
            string str = "";
            // The loop starts at row 1, so row 0 of the parameter table is never checked. Each
            // ParamValue is decrypted into a connection string and checked with Flag 0.
            for (int i = 1; i < dt.Rows.Count; i++)
            {
                ConnStr = dt.Rows[i]["ParamValue"].ToString();
                PrecinctName = dt.Rows[i]["ParamValueName"].ToString();
                ConnStr = PublicFuction.Decrypt(ConnStr);
                Rtn = ConstructionDataJudgeOneServer(ConnStr,Names,0);
                // The first server that reports Code 0 or less stops the loop with Code -1 and the
                // fixed message, and servers after it are not checked.
                if(Rtn.Code <= 0)
                {
                    Rtn.Code = -1;
                    str += "存在分区单据已引用施工单位，无法删除！";
                    Rtn.Summary = str;
                    return Rtn;
                }
            }
            
            // When every server passes, the result is the ReturnCode of the last server checked,
            // or the initial Code 1 when there are no rows after row 0.
            return Rtn;
        }
        /// <summary>
        /// 删除施工单位维护具体批量删除
        /// </summary>
        /// <param name="Names"></param>
        /// <returns></returns>
        public ReturnCode DeleteConstruction(string Names)
        {
            SystemParamValue sp = new SystemParamValue();
            DataTable dt = sp.queryParam(90100585);//获取分区服务器
            ReturnCode Rtn = new ReturnCode() { Code = 1 };
            string ConnStr;
            string PrecinctName = string.Empty;
            string str = "";
            ReturnCode rc;
            // This loop visits every server, starting at row 1, and runs the per-server routine
            // with Flag 1 without stopping early.
            for (int i = 1; i < dt.Rows.Count; i++)
            {
                ConnStr = dt.Rows[i]["ParamValue"].ToString();
                PrecinctName = dt.Rows[i]["ParamValueName"].ToString();
                ConnStr = PublicFuction.Decrypt(ConnStr);
                rc = ConstructionDataJudgeOneServer(ConnStr,Names,1);
                // One failure sets the overall Code to -1, but the loop goes on; each server adds
                // its ParamValueName with a success or failure text and a "|" separator.
                if (rc.Code <=0)
                {
                    Rtn.Code = -1;
                    str += PrecinctName + "删除失败！|";
                }
                else
                {
                    str += PrecinctName + "删除成功！|";
                }
            }

            // Removes the trailing "|". With server A succeeding and server B failing, Summary
            // lists A's success text, then B's failure text separated by one "|", and Code is -1.
            if (str.Length > 0)
                str = str.Substring(0, str.Length - 1);
            Rtn.Summary = str;
            return Rtn;
        }
        /// <summary>
        /// 单个数据判断
        /// </summary>
        /// <param name="Names">施工单位名称</param>
        /// <param name="Flag">标识(0 判断 1 删除)</param>
        /// <returns></returns>
        public ReturnCode ConstructionDataJudgeOneServer(string connectStr,string Names,int Flag)
        {
            // Follows the same steps as DataSyncOneServer, including claiming the sync flag and
            // refreshing the temp table. It then runs SR_RepairGetConstructionJudge and takes the
            // procedure's return value as the result code.
            ReturnCode rc = new ReturnCode();
            SqlConnection sc = null;
            SqlConnection scCenter = null;
            try
            {
                sc = new SqlConnection(connectStr);
                scCenter = new SqlConnection(SysConfig.ConnectionString);

            }
            catch (Exception ex)
            {

                DBAccessPageUrl.WriteLog("DataSyncError.txt", GetSafeConnStr(connectStr), "连接分区数据库服务器失败！", ex);
                rc.Code = 0;
                rc.Summary = ex.Message;
                return rc;
            }

            // A target equal to the central database returns Code 1 without running the check.
            if (sc.DataSource == scCenter.DataSource && sc.Database == scCenter.Database)
            {
                rc.Code = 1;
                return rc;
            }
            //开启数据判断
            rc = StartDataSyncFromSub(connectStr);

            // A sync already running yields -1, which JudgeConstruction and DeleteConstruction
            // count as a failure.
            if (rc.Code < 0)
                return rc;

            //1、覆盖数据库中的表 
            rc = MainDataBak(SysConfig.ConnectionString, connectStr);
            if (rc.Code != 1)
            {
                StopDataSyncFromSub(connectStr);
                return rc;
            }

            string[] UIDPWD = GetUIDPWD(scCenter.ConnectionString);
            string strShareServer = "MainServer_" + scCenter.Database;

            SqlCommand oCommand = new SqlCommand("SR_RepairGetConstructionJudge", sc);
            oCommand.CommandType = CommandType.StoredProcedure;
            oCommand.Parameters.Add("@Names", SqlDbType.VarChar, 0).Value = Names;
            oCommand.Parameters.Add("@Flag", SqlDbType.Int, 8).Value = Flag;
            // The ReturnValue parameter picks up the integer that the procedure returns with
            // RETURN.
            oCommand.Parameters.Add(new SqlParameter("@return", SqlDbType.Int));
            oCommand.Parameters["@return"].Direction = ParameterDirection.ReturnValue;
            oCommand.CommandTimeout = 12000;
            try
            {
                if (sc.State == ConnectionState.Closed)
                    sc.Open();

                int i = oCommand.ExecuteNonQuery();

                // The parameter string is built after execution, so the log includes the returned
                // value.
                DBAccessPageUrl.WriteLog("DataSyncOK.txt", GetSafeConnStr(connectStr), "exec SR_RepairGetConstructionJudge" + GetParametersExecStr(oCommand.Parameters), null);
                
                // The procedure's return value becomes rc.Code directly, converted through
                // CNullToInt; callers treat 0 or less as failure.
                rc.Code = PublicFuction.CNullToInt(oCommand.Parameters["@return"].Value);

                return rc;

            }
            catch (Exception ex)
            {

                DBAccessPageUrl.WriteLog("DataSyncError.txt", GetSafeConnStr(connectStr), "exec SR_RepairGetConstructionJudge" + GetParametersExecStr(oCommand.Parameters), ex);

                rc.Code = 0;
                rc.Summary = ex.Message;

                return rc;
            }
            finally
            {
                // As in DataSyncOneServer, the flag is released whether the procedure succeeded or
                // threw.
                StopDataSyncFromSub(connectStr);
                if (sc != null && sc.State == ConnectionState.Open)
                {
                    sc.Close();
                    sc.Dispose();
                }
            }
        }
        /// <summary>
        /// 根据ID查询顶级
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public DataTable GetTopConstruction(long ID)
        {
            // Returns the row only when that ID sits at LayerID 1; otherwise the table is empty.
            string sql = "select * from SR_RepairConstruction with(nolock) where ID="+ ID + " and LayerID=1  \n";
            DataTable oDataTable = new DataTable();
            DataSource.Query(sql, (ParameterList)null, oDataTable);
            return oDataTable;
        }
    }
}
