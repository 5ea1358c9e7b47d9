/*
 * Wraps ADO.NET access to SQL Server behind one class whose connection, command and adapter live
 * in instance fields. Each DoExecute method opens a new connection, builds a stored-procedure or
 * text command on it, and runs it through either a data adapter or ExecuteNonQuery. It then calls
 * Close in a finally block. Because every call replaces these shared fields, one instance runs one
 * command at a time. Overloads that take a single SqlParameter or an ArrayList convert it to an
 * array and delegate to the array form. Paging, counting and table-lookup helpers build SQL text
 * and route it through DoExecuteSqlString, while static helpers convert column values and test
 * input strings against regular expressions.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using System.Collections;
using System.Text.RegularExpressions;

namespace Zalbevo.SqlServer
{
    public class SqlLib
    {
        /// <summary>
        /// Set by one of the two constructors and read by CreateConn on every call, so a new
        /// connection to the same database is opened each time.
        /// </summary>
        private string connectionString = "";
        /// <summary>
        /// Starts as an empty object so the field is never null; CreateConn, CreateCommand and
        /// CreateSqlDataAdapter replace these three objects on each call, and Close disposes
        /// whichever ones are current.
        /// </summary>
        private SqlConnection conn = new SqlConnection();
        private SqlCommand comm = new SqlCommand();
        private SqlDataAdapter sda = new SqlDataAdapter();
        /// <summary>
        /// 构造函数
        /// </summary>
        public SqlLib()
        {
            // Reads the ConnectionString app setting and passes it through Decrypt before storing
            // it. If the key is absent, the indexer returns null and ToString throws
            // NullReferenceException before the class can be used.
            connectionString = COSystemLib.Base.PublicFuction.Decrypt(ConfigurationSettings.AppSettings["ConnectionString"].ToString());
        }
        /// <summary>
        /// 构造数据库操作类(运行时指定连接字符串)
        /// </summary>
        /// <param name="connstring">连接字符串</param>
        public SqlLib(string connstring)
        {
            // The string is stored as given, with no Decrypt step.
            connectionString = connstring;
        }
        /// <summary>
        /// 创建数据库连接
        /// </summary>
        private void CreateConn()
        {
            // A new SqlConnection is built every time, so its state here is Closed and Open always
            // runs; no connection is carried over from an earlier call.
            conn = new SqlConnection(connectionString);
            if (conn.State != ConnectionState.Open)
                conn.Open();
        }

        /// <summary>
        /// 创建存储过程命令
        /// </summary>
        /// <param name="ProName">存储过程名称</param>
        /// <param name="SpList">参数集合</param>
        private void CreateCommand(string ProName, SqlParameter[] SpList)
        {
            // Binds the command to the connection that CreateConn just opened, so CreateConn must
            // be called first or execution fails on a closed connection.
            comm = new SqlCommand(ProName, conn);
            comm.CommandType = CommandType.StoredProcedure;
            // SpList must be non-null here. This overload does not have the early return used by
            // CreateSqlStringCommand, so callers with no parameters use the one-argument overload
            // instead.
            for (int i = 0; i < SpList.Length; i++)
            {
                comm.Parameters.Add(SpList[i]);
            }
        }

        private void CreateCommand(string ProName)
        {
            comm = new SqlCommand(ProName, conn);
            comm.CommandType = CommandType.StoredProcedure;
        }
        /// <summary>
        /// 创建SQL语句命令
        /// </summary>
        /// <param name="sqlString">SQL语句</param>
        /// <param name="SpList">参数集合</param>
        private void CreateSqlStringCommand(string sqlString, SqlParameter[] SpList)
        {
            comm = new SqlCommand(sqlString, conn);
            comm.CommandType = CommandType.Text;
            // A null list is allowed and leaves the text command without parameters.
            if (SpList == null) return;
            for (int i = 0; i < SpList.Length; i++)
            {
                comm.Parameters.Add(SpList[i]);
            }
        }

        private void CreateSqlStringCommand(string sqlString)
        {
            try
            {
                comm = new SqlCommand(sqlString, conn);
                comm.CommandType = CommandType.Text;
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// The adapter wraps whatever command is current, so it must be created after CreateCommand
        /// or CreateSqlStringCommand for the call.
        /// </summary>
        private void CreateSqlDataAdapter()
        {
            sda = new SqlDataAdapter(comm);
        }

        /// <summary>
        /// Each execute method calls this from its finally block, so after every call the adapter,
        /// command and connection are disposed, and the next call builds fresh ones.
        /// </summary>
        public void Close()
        {
            sda.Dispose();
            comm.Dispose();
            if (conn.State != ConnectionState.Open)
                conn.Close();
            conn.Dispose();
        }
        #region 针对数据库执行存储过程的操作
        /// <summary>
        /// 执行存储过程（查询存储过程）
        /// </summary>
        /// <param name="ProcedureName">存储过程名称</param>
        /// <param name="SpList">输入输出参数集合</param>
        /// <returns>返回的数据表</returns>
        public DataTable DoExecuteProcedure(string ProcedureName, SqlParameter[] SpList)
        {
            DataTable dt = new DataTable();
            try
            {
                // The order connection, then command, then adapter, then Fill is required: each
                // step uses the object the previous step stored in a field.
                CreateConn();
                this.CreateCommand(ProcedureName, SpList);
                this.CreateSqlDataAdapter();
                sda.Fill(dt);
                // Clears the parameters from this command so the caller's SqlParameter objects can
                // be added to another command later, because a parameter may belong to only one
                // collection at a time. Output values stay readable on the caller's objects.
                comm.Parameters.Clear();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                this.Close();
            }
            return dt;
        }
        public DataTable DoExecuteProcedure(string ProcedureName, SqlParameter Sparameter)
        {
            // Wraps the single parameter in a one-element array and reuses the array overload.
            SqlParameter[] SpList = { Sparameter };
            return DoExecuteProcedure(ProcedureName, SpList);
        }
        public DataTable DoExecuteProcedure(string ProcedureName, ArrayList SpList)
        {
            // ArrayList.ToArray with a type throws InvalidCastException if any element is not a
            // SqlParameter.
            return DoExecuteProcedure(ProcedureName, (SqlParameter[])SpList.ToArray(typeof(SqlParameter)));
        }
        public DataTable DoExecuteProcedure(string ProcedureName)
        {
            DataTable dt = new DataTable();
            try
            {
                CreateConn();
                // Uses the parameterless CreateCommand, so no parameter collection is touched.
                this.CreateCommand(ProcedureName);
                this.CreateSqlDataAdapter();
                sda.Fill(dt);
                comm.Parameters.Clear();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                this.Close();
            }
            return dt;
        }
        /// <summary>
        /// 执行存储过程（非查询）
        /// </summary>
        /// <param name="ProcedureName">存储过程名称</param>
        /// <param name="SpList">存储过程输入输出参数</param>
        /// <returns>返回影响行数</returns>
        public int DoExecuteNonQuery(string ProcedureName, SqlParameter[] SpList)
        {
            int result = 0;
            try
            {
                this.CreateConn();
                this.CreateCommand(ProcedureName, SpList);
                // Returns the row count reported by the server; ADO.NET gives -1 when no rows are
                // counted, for example with SET NOCOUNT ON.
                result = comm.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                throw;
            }
            finally
            {
                this.Close();
            }
            return result;
        }
        public int DoExecuteNonQuery(string ProcedureName, ArrayList SpList)
        {
            // Converts the ArrayList to a typed array; a non-SqlParameter element throws
            // InvalidCastException.
            return DoExecuteNonQuery(ProcedureName, (SqlParameter[])SpList.ToArray(typeof(SqlParameter)));
        }
        public int DoExecuteNonQuery(string ProcedureName, SqlParameter Sparameter)
        {
            SqlParameter[] SpList = { Sparameter };
            return DoExecuteNonQuery(ProcedureName, SpList);
        }
        public int DoExecuteNonQuery(string ProcedureName)
        {
            int result = 0;
            try
            {
                this.CreateConn();
                this.CreateCommand(ProcedureName);
                result = comm.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                throw;
            }
            finally
            {
                this.Close();
            }
            return result;
        }
        #endregion

        #region 针对数据库执行SQL语句的方法
        public DataTable DoExecuteSqlString(string sqlString, SqlParameter[] SpList)
        {
            DataTable dt = new DataTable();
            try
            {
                this.CreateConn();
                // The text may hold named placeholders such as @id that match ParameterName values
                // in SpList; a null SpList runs the text as is.
                CreateSqlStringCommand(sqlString, SpList);
                this.CreateSqlDataAdapter();
                sda.Fill(dt);
                comm.Parameters.Clear();
            }
            catch (Exception ex)
            {
                throw;
            }
            finally
            {
                this.Close();
            }
            return dt;
        }
        public DataTable DoExecuteSqlString(string sqlString, SqlParameter Sparameter)
        {
            SqlParameter[] SpList = { Sparameter };
            return DoExecuteSqlString(sqlString, SpList);
        }
        public DataTable DoExecuteSqlString(string sqlString, ArrayList SpList)
        {
            return DoExecuteSqlString(sqlString, (SqlParameter[])SpList.ToArray(typeof(SqlParameter)));
        }
        public DataTable DoExecuteSqlString(string sqlString)
        {
            DataTable dt = new DataTable();
            try
            {
                this.CreateConn();
                this.CreateSqlStringCommand(sqlString);
                this.CreateSqlDataAdapter();
                // No Parameters.Clear is needed, because this overload never adds parameters.
                sda.Fill(dt);
            }
            catch (Exception ex)
            {
                throw;
            }
            finally
            {
                this.Close();
            }
            return dt;
        }
        public int DoExecuteSqlStringNonQuery(string sqlString, SqlParameter[] SpList)
        {
            int result = 0;
            try
            {
                this.CreateConn();
                this.CreateSqlStringCommand(sqlString, SpList);
                result = comm.ExecuteNonQuery();
                // Detaches the parameters after execution so the same objects can be reused in
                // another call.
                comm.Parameters.Clear();
            }
            catch (Exception ex)
            {
                throw;
            }
            finally
            {
                this.Close();
            }
            return result;
        }
        public int DoExecuteSqlStringNonQuery(string sqlString, ArrayList SpList)
        {
            return DoExecuteSqlStringNonQuery(sqlString, (SqlParameter[])SpList.ToArray(typeof(SqlParameter)));
        }
        public int DoExecuteSqlStringNonQuery(string sqlString, SqlParameter Sparameter)
        {
            SqlParameter[] SpList = { Sparameter };
            return DoExecuteSqlStringNonQuery(sqlString, SpList);
        }
        public int DoExecuteSqlStringNonQuery(string sqlString)
        {
            int result = 0;
            try
            {
                this.CreateConn();
                this.CreateSqlStringCommand(sqlString);
                result = comm.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                throw;
            }
            finally
            {
                this.Close();
            }
            return result;
        }
        #endregion

        #region 构建SqlParameter参数
        public SqlParameter CreateParameter(string name, SqlDbType dbType, object val)
        {
            SqlParameter _param = new SqlParameter();
            _param.ParameterName = name;
            _param.SqlDbType = dbType;
            // A null value is sent as DBNull.Value, so the server receives SQL NULL rather than
            // treating the parameter as unset.
            if (val == null)
            {
                _param.SqlValue = DBNull.Value;
            }
            else
            {
                _param.SqlValue = val;
            }
            return _param;
        }
        public SqlParameter CreateParameter(string name, SqlDbType dbType, object val, int dbLen)
        {
            SqlParameter _param = new SqlParameter();
            _param.ParameterName = name;
            _param.SqlDbType = dbType;
            // Size sets the maximum length for variable-length types; for example, an output
            // VarChar needs it to hold the returned text.
            _param.Size = dbLen;
            if (val == null)
            {
                _param.SqlValue = DBNull.Value;
            }
            else
            {
                _param.SqlValue = val;
            }
            return _param;
        }
        public SqlParameter CreateParameter(string name, SqlDbType dbType, object val, int dbLen, ParameterDirection pDirection)
        {
            SqlParameter _param = new SqlParameter();
            _param.ParameterName = name;
            _param.SqlDbType = dbType;
            _param.Size = dbLen;
            if (val == null)
            {
                _param.SqlValue = DBNull.Value;
            }
            else
            {
                _param.SqlValue = val;
            }
            // Direction lets the parameter be Output, InputOutput or ReturnValue; after execution
            // the caller reads the result from the same SqlParameter object.
            _param.Direction = pDirection;
            return _param;
        }
        public SqlParameter CreateParameter(string name, SqlDbType dbType, object val, ParameterDirection pDirection)
        {
            SqlParameter _param = new SqlParameter();
            _param.ParameterName = name;
            _param.SqlDbType = dbType;
            if (val == null)
            {
                _param.SqlValue = DBNull.Value;
            }
            else
            {
                _param.SqlValue = val;
            }
            _param.Direction = pDirection;
            return _param;
        }
        /// <summary>
        /// Returns the argument unchanged.
        /// </summary>
        public SqlParameter CreateParameter(SqlParameter sp)
        {
            return sp;
        }
        #endregion
        #region 执行事物
        /// <summary>
        /// 执行事物
        /// </summary>
        /// <param name="sqlString">sql语句集合</param>
        /// <param name="spList">SqlParameter集合集合</param>
        public int DoTransaction(System.Collections.Generic.List<string> sqlString, System.Collections.Generic.List<ArrayList> spList)
        {
            // Runs every statement on one connection inside one Serializable transaction, so
            // either all of them commit or none do.
            int result = 0;
            this.CreateConn();
            SqlTransaction myTrans = conn.BeginTransaction(IsolationLevel.Serializable);
            try
            {
                // Statements run in list order, and spList[i] supplies the parameters for
                // sqlString[i]. If spList is shorter than sqlString, the later statements run
                // without parameters.
                for (int i = 0; i < sqlString.Count; i++)
                {
                    // Passing the transaction is required: while a transaction is pending on the
                    // connection, SqlCommand refuses to execute a command that lacks it.
                    this.comm = new SqlCommand(sqlString[i], conn, myTrans);
                    this.comm.CommandType = CommandType.Text;
                    if (spList != null)
                    {
                        if (spList.Count > i)
                        {
                            SqlParameter[] parameters = (SqlParameter[])spList[i].ToArray(typeof(SqlParameter));
                            for (int j = 0; j < parameters.Length; j++)
                            {
                                comm.Parameters.Add(parameters[j]);
                            }
                        }
                    }
                    // Overwritten on each pass, so the return value is the count of the last
                    // statement only. For example, three statements affecting 2, 5 and 1 rows
                    // return 1.
                    result = comm.ExecuteNonQuery();
                    comm.Dispose();
                }
                myTrans.Commit();
            }
            catch (Exception e)
            {
                // On any failure, all statements are rolled back and 0 is returned. The exception
                // is passed to Utils.CoutEnd instead of being rethrown, so callers detect failure
                // only by the result.
                result = 0;
                myTrans.Rollback();
                Zalbevo.Common.Utils.CoutEnd(e.ToString());
            }
            finally
            {
                myTrans.Dispose();
            }
            this.Close();
            return result;
        }
        public int DoTransaction(System.Collections.Generic.List<string> sqlString)
        {
            // No parameter lists, so each statement runs as plain text.
            return DoTransaction(sqlString, null);
        }
        #endregion

        #region 数据转换方法
        public static int GetInt(object obj, int defvalue)
        {
            // Both null and DBNull count as missing and yield the default. Otherwise
            // Convert.ToInt32 runs, which throws FormatException on non-numeric text and
            // OverflowException outside the int range.
            if (obj != null && obj != DBNull.Value)
            {
                return Convert.ToInt32(obj);
            }
            return defvalue;
        }
        public static int GetInt(object obj)
        {
            return GetInt(obj, 0);
        }

        public static string GetString(object obj, string defvalue)
        {
            if (obj != null && obj != DBNull.Value)
            {
                return obj.ToString();
            }
            return defvalue;
        }
        public static string GetString(object obj)
        {
            return GetString(obj, "");
        }

        public static DateTime GetDateTime(object obj, DateTime dt)
        {
            if (obj != null && obj != DBNull.Value)
            {
                return Convert.ToDateTime(obj);
            }
            return dt;
        }
        public static DateTime GetDateTime(object obj)
        {
            // The default is the current time at the moment of the call, not a fixed date.
            return GetDateTime(obj, DateTime.Now);
        }

        public static decimal GetDecimal(object obj, decimal defvalue)
        {
            if (obj != null && obj != DBNull.Value)
            {
                return Convert.ToDecimal(obj);
            }
            return defvalue;
        }
        public static decimal GetDecimal(object obj)
        {
            return GetDecimal(obj, 0);
        }

        public static float GetFloat(object obj, float defvalue)
        {
            if (obj != null && obj != DBNull.Value)
            {
                // Converts through the value's string form with float.Parse, so the parse follows
                // the current culture's number format.
                return float.Parse(obj.ToString());
            }
            return defvalue;
        }
        public static float GetFloat(object obj)
        {
            return GetFloat(obj, 0);
        }

        public static double GetDouble(object obj, double defvalue)
        {
            if (obj != null && obj != DBNull.Value)
            {
                return Convert.ToDouble(obj);
            }
            return defvalue;
        }
        public static double GetDouble(object obj)
        {
            return GetDouble(obj, 0);
        }

        public static bool GetBoolean(object obj, bool defvalue)
        {
            if (obj != null && obj != DBNull.Value)
            {
                // Convert.ToBoolean accepts "True"/"False" strings and numbers, where any non-zero
                // number gives true.
                return Convert.ToBoolean(obj);
            }
            return defvalue;
        }
        public static bool GetBoolean(object obj)
        {
            return GetBoolean(obj, false);
        }

        public static Guid GetGuid(object obj, Guid defvalue)
        {
            // An empty string also counts as missing. Other text is passed to the Guid
            // constructor, which throws FormatException when the text is malformed.
            if (obj != null && obj != DBNull.Value && !obj.ToString().Equals(""))
            {
                return new Guid(obj.ToString().ToLower());
            }
            return defvalue;
        }
        public static Guid GetGuid(object obj)
        {
            return GetGuid(obj, new Guid("00000000-0000-0000-0000-000000000000"));
        }
        #endregion

        #region 常用数据获取及执行的方法
        /// <summary>
        /// 获取数据集行数
        /// </summary>
        /// <param name="where">条件语句-多条件用and连接</param>
        /// <param name="spList">条件SqlParameter集合</param>
        public int GetDataCount(string tbName, string where, ArrayList spList)
        {
            StringBuilder sbSql = new StringBuilder();
            // "where 1=1" lets the where argument start with "and". For example, " and state=@s"
            // gives "select count(*) as datacount from T where 1=1  and state=@s", and an empty
            // where still forms valid SQL. tbName and where go in as SQL text; only spList values
            // are sent as parameters.
            sbSql.Append("select count(*) as datacount from " + tbName + " where 1=1 ");
            sbSql.Append(where);
            DataTable dt = new DataTable();
            if (spList != null)
                dt = DoExecuteSqlString(sbSql.ToString(), spList);
            else
                dt = DoExecuteSqlString(sbSql.ToString());
            // A count query returns one row, so this reads that row; the 0 below is reached only
            // when no row comes back.
            if (dt.Rows.Count > 0)
            {
                return GetInt(dt.Rows[0]["datacount"]);
            }
            return 0;
        }
        /// <summary>
        /// 获取数据集行数
        /// </summary>
        /// <param name="where">条件语句-多条件用and连接</param>
        public int GetDataCount(string tbName, string where)
        {
            return GetDataCount(tbName, where, null);
        }
        /// <summary>
        /// 做分页
        /// </summary>
        /// <param name="pagesize">页面大小</param>
        /// <param name="pageindex">当前页码</param>
        /// <param name="tbName">表名或临时表名(from )</param>
        /// <param name="columns">返回列</param>
        /// <param name="colIndex">分页索引(一般设置ID为唯一列)</param>
        /// <param name="where">条件语句-多条件用and连接</param>
        /// <param name="spList">条件SqlParameter集合</param>
        /// <param name="order">排序语句</param>
        public DataTable ChangePage(int pagesize, int pageindex, string tbName, string columns, string colIndex, string where, string order, ArrayList spList)
        {
            // Page size is raised to at least 1 so the division below never divides by zero. An
            // empty column list becomes "*".
            if (pagesize < 1) pagesize = 1;
            if (columns.Equals("")) columns = "*";
            where = " " + where;
            order = " " + order;
            // Runs as a separate query that opens and closes its own connection before the page
            // query.
            int count = this.GetDataCount(tbName, where, spList);//记录数
            // Ceiling division: count 23 with pagesize 10 gives 3 pages, count 20 gives 2, and
            // count 0 gives 0.
            int pagecount = (count % pagesize == 0 ? count / pagesize : count / pagesize + 1);//页数
            StringBuilder sbSql = new StringBuilder();
            // Every returned row carries the totals. For example: "select top 10 23 as dbcount,3
            // as pagecount,* from T where 1=1 ...".
            sbSql.Append(@"select top " + pagesize + " " + count + @" as dbcount,"
                + pagecount + " as pagecount," + columns);
            sbSql.Append(" from " + tbName);
            sbSql.Append(@" where 1=1 ");
            sbSql.Append(where);
            // For later pages, the subquery skips the key values of all earlier pages. For
            // example, pageindex 3 with pagesize 10 adds "and ID not in(select top 20 ID from T
            // where 1=1 ... order)". Any pageindex of 1 or less returns the first page.
            if (pageindex > 1)
            {
                sbSql.Append(@" and " + colIndex + @" not in(select top "
                    + (pageindex - 1) * pagesize + @" " + colIndex);
                sbSql.Append(" from " + tbName);
                sbSql.Append(@" where 1=1 ");
                // where appears in both the outer query and the subquery, so a placeholder it
                // names is filled by the same SqlParameter in both places.
                sbSql.Append(where);
                sbSql.Append(order);
                sbSql.Append(@")");
            }
            // order is appended verbatim and must be a complete clause such as "order by ID desc".
            // It should also give a stable order, so that the subquery's first rows match the
            // earlier pages.
            sbSql.Append(order);
            DataTable dt = new DataTable();
            // An empty list is treated the same as null, so the text runs without parameters.
            if (spList != null && spList.Count > 0)
                dt = DoExecuteSqlString(sbSql.ToString(), spList);
            else
                dt = DoExecuteSqlString(sbSql.ToString());
            return dt;
        }
        /// <summary>
        /// 做分页
        /// </summary>
        /// <param name="pagesize">页面大小</param>
        /// <param name="pageindex">当前页码</param>
        /// <param name="tbName">表名或临时表名(from )</param>
        /// <param name="columns">返回列</param>
        /// <param name="colIndex">分页索引(一般设置ID为唯一列)</param>
        /// <param name="where">条件语句-多条件用and连接</param>
        /// <param name="order">排序语句</param>
        public DataTable ChangePage(int pagesize, int pageindex, string tbName, string columns, string colIndex, string where, string order)
        {
            return this.ChangePage(pagesize, pageindex, tbName, columns, colIndex, where, order, null);
        }
        /// <summary>
        /// 判断表是否存在
        /// </summary>
        /// <param name="tableName">表名称</param>
        public bool TableIsBegin(string tableName)
        {
            // Asks the gbt_pro_tableIsCreate procedure about the table. Only a first row whose
            // "result" column equals 1 gives true; no rows, NULL or any other value gives false.
            DataTable dt = DoExecuteProcedure("gbt_pro_tableIsCreate", CreateParameter("@tableName", SqlDbType.VarChar, tableName));
            if (dt != null && dt.Rows.Count > 0)
            {
                if (GetInt(dt.Rows[0]["result"]) == 1)
                    return true;
            }
            return false;
        }
        #endregion

        #region 常用数据验证方法（静态可直接调用）
        /// <summary>
        /// 是否为Sql语句中合法的数字（正小数/负小数/整数）
        /// </summary>
        public static bool IsNumber(string val)//是否为数字-一般是price字段等
        {
            // Allows an optional leading '-' or '.', then 1 to 20 digits, then an optional
            // fraction of 1 to 20 digits. For example, "-12.5" and "3" match, while "+3", "1e5"
            // and "1,000" do not.
            Regex regex = new Regex(@"^[-\.]?\d{1,20}(\.\d{1,20})?$");
            return regex.IsMatch(val);
        }
        /// <summary>
        /// 是否为Sql语句中合法的数字（正小数/负小数/整数）
        /// </summary>
        public static bool IsNumber(object val)//是否为数字
        {
            // val must be non-null, because ToString is called on it directly.
            return IsNumber(val.ToString());
        }
        /// <summary>
        /// 是否为Sql语句中合法的可以为负数的整形数值
        /// </summary>
        public static bool IsInt(string val)
        {
            // An optional minus sign and then 1 to 20 digits. "-42" matches; "4.0" and " 42" do
            // not.
            Regex regex = new Regex(@"^-?\d{1,20}$");
            return regex.IsMatch(val);
        }
        /// <summary>
        /// 是否为Sql语句中合法的可以为负数的整形数值
        /// </summary>
        public static bool IsInt(object val)
        {
            return IsInt(val.ToString());
        }
        /// <summary>
        /// 是否为合法的Guid
        /// </summary>
        public static bool IsGuid(string val)//验证一个值是否为GUID  id字段用的
        {
            // Checks only the shape: groups of 8, 4, 4, 4 and 12 ASCII letters or digits separated
            // by hyphens, with no braces or spaces allowed.
            Regex regex = new Regex(@"^[a-zA-Z\d]{8}-[a-zA-Z\d]{4}-[a-zA-Z\d]{4}-[a-zA-Z\d]{4}-[a-zA-Z\d]{12}$");
            return regex.IsMatch(val);
        }
        /// <summary>
        /// 是否为合法的Guid
        /// </summary>
        public static bool IsGuid(object val)//验证一个值是否为GUID  id字段用的
        {
            return IsGuid(val.ToString());
        }
        /// <summary>
        /// 是否为Sql语句中Guid的集合（用","号分开）
        /// </summary>
        public static bool IsGuidList(string val)//验证一个字符串，是否为id guid的集合-用,分开
        {
            // An empty string is rejected. After splitting on commas, every piece must pass
            // IsGuid, so a trailing comma, a doubled comma or a space after a comma makes the
            // whole list fail.
            if (val.Length < 1) return false;
            string[] vals = ((string)val).Split(",".ToCharArray());
            for (int i = 0; i < vals.Length; i++)
            {
                if (!IsGuid(vals[i])) return false;
            }
            return true;
        }
        /// <summary>
        /// 是否为Sql语句中合法的整数集合（逗号隔开）
        /// </summary>
        public static bool IsIdList(string val)//验证一个字符串，是否为id字段集合-，号隔开
        {
            // Rejects null, empty or over-1000-character input. Otherwise only unsigned digit
            // groups separated by single commas pass: "1,22,333" matches, while "1, 2" and "-1,2"
            // do not.
            if (val == null || val.Equals("") || val.Length > 1000) return false;
            Regex regex = new Regex(@"^\d{1,20}(,\d{1,20})*$");
            return regex.IsMatch(val);
        }
        /// <summary>
        /// 获取库中包含某个关键字的表的名称
        /// </summary>
        /// <param name="key">关键字</param>
        public static System.Collections.Generic.List<string> GetTableName(string key)//获取库中包含某个关键字的表名
        {
            // Uses the parameterless constructor, so the lookup runs against the database named by
            // the configured connection string.
            SqlLib sqlLib = new SqlLib();
            // sysobjects rows with xtype 'u' are user tables, and charindex(@key,[name])>0 keeps
            // the names that contain key anywhere. The key is sent as a parameter rather than
            // spliced into the text.
            DataTable dt = sqlLib.DoExecuteSqlString("select [name] from sysobjects where xtype='u' and charindex(@key,[name])>0", sqlLib.CreateParameter("@key", SqlDbType.NVarChar, key));
            System.Collections.Generic.List<string> result = new System.Collections.Generic.List<string>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                result.Add(GetString(dt.Rows[i]["name"]));
            }
            return result;
        }
        #endregion
    }
}
