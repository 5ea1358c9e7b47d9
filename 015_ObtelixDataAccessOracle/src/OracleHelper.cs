/*
 * Static gateway to an Oracle database through ODP.NET. Public entry points take SQL text or a
 * procedure name and resolve a connection string from ConnectionEnum through GetConnectionString;
 * most of them throw an ArgumentException when the result is empty. Each public call opens its own
 * connection and builds a command with PrepareCommand, which opens a closed connection and
 * attaches parameters through AttachParameters. It then executes the command and disposes the
 * connection when the call returns. Besides plain non-query and DataSet calls, it offers array
 * binding, a multi-statement transaction, change-notification registration and bulk copy. The only
 * shared state is the static ConnectionString and the once-only dependency flag.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Oracle.DataAccess.Client;

namespace Obtelix.DataAccess.Oracle
{
    /// <summary>
    /// Oracle数据库访问类
    /// </summary>
    public sealed class OracleHelper
    {
        #region "变量定义和属性"

        /// <summary>数据库连接字符串</summary>
        public static string ConnectionString = "user id=crmlinker;password=<PASSWORD>;data source=.";
        /// <summary>
        /// Message of the ArgumentException thrown by the entry points that check the resolved
        /// connection string.
        /// </summary>
        private const string NoConnectionString = "连接字符串为空";
        

        /// <summary>连接类型</summary>
        public enum ConnectionEnum
        {
            /// <summary>主连接</summary>
            Master
        };

        #endregion

        /// <summary>标识是否已经设置ORACLE依赖</summary>
        private static bool _isOracleDependencySetted = false;

        #region "构造函数"
        /// <summary>
        /// 构造函数
        /// </summary>
        private OracleHelper()
        {

        }

        #endregion

        #region "GetConnectionString"

        /// <summary>
        /// 通过连接类型,得到相应的唯一标识
        /// </summary>
        /// <param name="connectionEnum">连接类型</param>
        /// <returns>连接唯一标识</returns>
        private static string GetConnectionString(ConnectionEnum connectionEnum)
        {
            // Result stays null for any ConnectionEnum value without a case below, such as an
            // integer cast to the enum, and the checking callers then reject it.
            string strConnectionString = null;
            string key = null;

            // The key only acts as a gate: a recognised value reads the same static
            // ConnectionString, so a new enum member given a case here would still reach that same
            // text.
            switch (connectionEnum)
            {
                case ConnectionEnum.Master:
                    key = "MasterConnection";
                    break;
            }

            if (!string.IsNullOrEmpty(key))
            {
                // Example: with ConnectionString "user id=u;data source=db;" the result is "user
                // id=u;data source=db; Statement Cache Size=100;Min Pool Size=10;..." ending in
                // "Decr Pool Size=2". The text is rebuilt on every call, so a change to
                // ConnectionString takes effect on the next call.
                strConnectionString = ConnectionString;
                if (!string.IsNullOrEmpty(strConnectionString))
                {
                    // The pool options are appended after the configured text, separated by a
                    // single ';' whether or not ConnectionString already ends in one.
                    strConnectionString = strConnectionString.TrimEnd().TrimEnd(';') + "; Statement Cache Size=100;Min Pool Size=10;Connection Lifetime=120;"
                        + "Connection Timeout=30;Incr Pool Size=5;Decr Pool Size=2";
                }
                else
                {
                    // Left empty whenever ConnectionString has been set to null or empty, so
                    // callers reject it.
                    strConnectionString = null;
                }
            }
            //返回连接字符串
            return strConnectionString;
        }

        #endregion

        #region "私有方法"
        /// <summary>
        /// 添加参数
        /// </summary>
        /// <param name="command">command</param>
        /// <param name="commandParameters">参数</param>
        private static void AttachParameters(OracleCommand command, OracleParameter[] commandParameters)
        {
            // A null commandParameters array never reaches here because PrepareCommand checks it.
            // A null element inside the array would throw on its Direction read.
            foreach (OracleParameter p in commandParameters)
            {
                //检查未分配值的输出参数,将其分配以DBNull.Value.
                if ((p.Direction == ParameterDirection.InputOutput) && (p.Value == null))
                {
                    // Only InputOutput parameters are changed. Output and ReturnValue parameters
                    // are added as they are, and Input parameters with a null Value stay null.
                    p.Value = DBNull.Value;
                }

                // Parameters are added in array order. This matters for stored procedures, since
                // the command does not set BindByName and ODP.NET then binds by position.
                command.Parameters.Add(p);
            }
        }

        /// <summary>
        /// 预处理命令
        /// </summary>
        /// <param name="command">SQL命令对象</param>
        /// <param name="connection">数据库连接对象,用它来生成该命令</param>
        /// <param name="transaction">SqlTransaction,用来生成该命令</param>
        /// <param name="commandType">cmdType: such as CommandType.StoredProcedure or CommandType.Text</param>
        /// <param name="commandText">命令文本(存储过程名或SQL语句)</param>
        /// <param name="commandParameters">参数</param>
        private static void PrepareCommand(OracleCommand command, OracleConnection connection,
            OracleTransaction transaction, CommandType commandType,
            string commandText, OracleParameter[] commandParameters)
        {
            //判断连接的状态,如果是关闭状态,则打开
            if (connection.State != ConnectionState.Open)
            {
                // Overloads that receive a connection string have already opened it, so this only
                // opens connections passed in closed. The caller still owns and disposes the
                // connection.
                connection.Open();
            }

            //command绑定连接
            command.Connection = connection;
            command.CommandType = commandType;
            command.CommandText = commandText;

            //是否需要事务处理
            if (transaction != null)
            {
                // Without a transaction the command runs in ODP.NET's autocommit mode, so each
                // statement commits on its own.
                command.Transaction = transaction;
            }

            if (commandParameters != null)
            {
                AttachParameters(command, commandParameters);
            }
        }

        #endregion

        #region "ExecuteNonQuery"
        /// <summary>
        /// 执行返回某影响行数
        /// </summary>
        /// <param name="connectionString">连接字符串</param>
        /// <param name="commandType">命令类型</param>
        /// <param name="commandText">SQL语句或存储过程名</param>
        /// <param name="commandParameters">参数</param>
        /// <returns>影响的记录数</returns>
        private static int ExecuteNonQuery(string connectionString, CommandType commandType, string commandText, params OracleParameter[] commandParameters)
        {
            // The using block returns the connection to the pool after the inner call finishes,
            // also when it throws.
            using (OracleConnection connection = new OracleConnection(connectionString))
            {
                connection.Open();
                return ExecuteNonQuery(connection, commandType, commandText, commandParameters);
            }
        }
        /// <summary>
        /// 执行返回某影响行数
        /// </summary>
        /// <param name="connection">连接字符串</param>
        /// <param name="commandType">命令类型</param>
        /// <param name="commandText">SQL语句或存储过程名</param>
        /// <param name="commandParameters">参数</param>
        /// <returns>影响的记录数</returns>
        private static int ExecuteNonQuery(OracleConnection connection, CommandType commandType, string commandText, params OracleParameter[] commandParameters)
        {
            using (OracleCommand cmd = new OracleCommand())
            {
                PrepareCommand(cmd, connection, null, commandType, commandText, commandParameters);
                return cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// 执行返回某影响行数
        /// </summary>
        /// <param name="transaction">SqlTransaction对象</param>
        /// <param name="commandType">命令类型</param>
        /// <param name="commandText">SQL语句或存储过程名</param>
        /// <returns>影响的记录数</returns>
        private static int ExecuteNonQuery(OracleTransaction transaction, CommandType commandType, string commandText)
        {
            // Passing null as the params argument makes commandParameters itself null, not an
            // array holding null, so no parameters are attached.
            return ExecuteNonQuery(transaction, commandType, commandText, null);
        }

        /// <summary>
        /// 执行返回某影响行数
        /// </summary>
        /// <param name="transaction">SqlTransaction对象</param>
        /// <param name="commandType">命令类型</param>
        /// <param name="commandText">SQL语句或存储过程名</param>
        /// <param name="commandParameters">参数</param>
        /// <returns>影响的记录数</returns>
        private static int ExecuteNonQuery(OracleTransaction transaction, CommandType commandType, string commandText, params OracleParameter[] commandParameters)
        {
            using (OracleCommand cmd = new OracleCommand())
            {
                // The command runs on the transaction's own connection, so that transaction must
                // still be open. Commit and rollback stay with the caller.
                PrepareCommand(cmd, transaction.Connection, transaction, commandType, commandText, commandParameters);
                return cmd.ExecuteNonQuery();
            }
        }

        #endregion

        #region "ExecuteDataSet"
        /// <summary>
        /// 执行返回DataSet
        /// </summary>
        /// <param name="connectionString">连接字符串</param>
        /// <param name="commandType">命令类型</param>
        /// <param name="commandText">SQL语句或存储过程名</param>
        /// <param name="commandParameters">参数</param>
        /// <returns>DataSet</returns>
        private static DataSet ExecuteDataSet(string connectionString, CommandType commandType, string commandText, params OracleParameter[] commandParameters)
        {
            using (OracleConnection connection = new OracleConnection(connectionString))
            {
                connection.Open();
                return ExecuteDataSet(connection, commandType, commandText, commandParameters);
            }
        }

        /// <summary>
        /// 执行返回DataSet
        /// </summary>
        /// <param name="connection">SQLConnection连接</param>
        /// <param name="commandType">命令类型</param>
        /// <param name="commandText">SQL语句或存储过程名</param>
        /// <returns>DataSet</returns>
        private static DataSet ExecuteDataSet(OracleConnection connection, CommandType commandType, string commandText)
        {
            return ExecuteDataSet(connection, commandType, commandText, null);
        }

        /// <summary>
        /// 执行返回DataSet
        /// </summary>
        /// <param name="connection">SQLConnection连接</param>
        /// <param name="commandType">命令类型</param>
        /// <param name="commandText">SQL语句或存储过程名</param>
        /// <param name="commandParameters">参数</param>
        /// <returns>DataSet</returns>
        private static DataSet ExecuteDataSet(OracleConnection connection, CommandType commandType, string commandText, params OracleParameter[] commandParameters)
        {
            using (OracleCommand cmd = new OracleCommand())
            {
                PrepareCommand(cmd, connection, null, commandType, commandText, commandParameters);
                // The adapter fills from the already prepared command. With an open connection,
                // Fill leaves it open, and each result set becomes a table named Table, Table1 and
                // so on.
                OracleDataAdapter adapter = new OracleDataAdapter(cmd);
                DataSet ds = new DataSet();
                adapter.Fill(ds);
                // The DataSet is fully filled before return, so disposing the command and
                // connection afterwards does not affect it.
                return ds;
            }
        }

        /// <summary>
        /// 执行返回DataSet
        /// </summary>
        /// <param name="transaction">SqlTransaction</param>
        /// <param name="commandType">命令类型</param>
        /// <param name="commandText">SQL语句或存储过程名</param>
        /// <returns>DataSet</returns>
        private static DataSet ExecuteDataSet(OracleTransaction transaction, CommandType commandType, string commandText)
        {
            return ExecuteDataSet(transaction, commandType, commandText, null);
        }

        /// <summary>
        /// 执行返回DataSet
        /// </summary>
        /// <param name="transaction">SqlTransaction</param>
        /// <param name="commandType">命令类型</param>
        /// <param name="commandText">SQL语句或存储过程名</param>
        /// <param name="commandParameters">参数</param>
        /// <returns>DataSet</returns>
        private static DataSet ExecuteDataSet(OracleTransaction transaction, CommandType commandType, string commandText, params OracleParameter[] commandParameters)
        {
            using (OracleCommand cmd = new OracleCommand())
            {
                PrepareCommand(cmd, transaction.Connection, transaction, commandType, commandText, commandParameters);
                OracleDataAdapter adapter = new OracleDataAdapter(cmd);
                DataSet ds = new DataSet();
                adapter.Fill(ds);
                return ds;
            }
        }
        #endregion

        #region "ExecuteText"
        /// <summary>
        /// 执行SQLText返回操作结果
        /// </summary>
        /// <param name="sqlText">sqlText</param>
        /// <returns>操作结果</returns>
        public static int ExecuteTextNonQuery(string sqlText)
        {
            // Uses the Master connection; an empty connection string surfaces as the
            // ArgumentException from the overload below.
            return ExecuteTextNonQuery(ConnectionEnum.Master, sqlText);
        }


        /// <summary>
        /// 执行SQLText返回操作结果
        /// </summary>
        /// <param name="connectionEnum">connection标识</param>
        /// <param name="sqlText">sqlText</param>
        /// <returns></returns>
        public static int ExecuteTextNonQuery(ConnectionEnum connectionEnum, string sqlText)
        {
            // The null here becomes parameterArray itself rather than a one-element array, so the
            // statement runs with no parameters.
            return ExecuteTextNonQuery(connectionEnum, sqlText, null);
        }

        /// <summary>
        /// 执行SQLText返回操作结果
        /// </summary>
        /// <param name="connectionEnum">connection标识</param>
        /// <param name="sqlText">sqlText</param>
        /// <param name="parameterArray">参数</param>
        /// <returns></returns>
        public static int ExecuteTextNonQuery(ConnectionEnum connectionEnum,
            string sqlText, params OracleParameter[] parameterArray)
        {
            string connectionString = GetConnectionString(connectionEnum);

            if (string.IsNullOrEmpty(connectionString))
            {
                throw new ArgumentException(NoConnectionString);
            }

            // Runs on a fresh pooled connection that is released when this returns, so the
            // statement commits on its own.
            return ExecuteNonQuery(connectionString, CommandType.Text, sqlText, parameterArray);
        }


        /// <summary>
        /// 执行SQLText返回操作结果
        /// </summary>
        /// <param name="sqlText">sqlText</param>
        /// <returns>操作结果</returns>
        public static int ExecuteTextNonQuery(string connectionString, string sqlText)
        {
            // The given connectionString is used unchanged: no pool options are appended and no
            // empty check is made, so a bad string fails only when the connection opens.
            return ExecuteNonQuery(connectionString, CommandType.Text, sqlText, null);
        }

        /// <summary>
        /// 执行SQLText返回DataSet
        /// </summary>
        /// <param name="sqlText">sqlText</param>
        /// <returns>DataSet</returns>
        public static DataSet ExecuteTextDataSet(string sqlText)
        {
            return ExecuteTextDataSet(ConnectionEnum.Master, sqlText, null);
        }

        /// <summary>
        /// 执行SQLText返回DataSet
        /// </summary>
        /// <param name="connectionEnum">connection标识</param>
        /// <param name="sqlText">sqlText</param>
        /// <returns>DataSet</returns>
        public static DataSet ExecuteTextDataSet(ConnectionEnum connectionEnum, string sqlText)
        {
            return ExecuteTextDataSet(connectionEnum, sqlText, null);
        }

        /// <summary>
        /// 执行SQLText返回DataSet
        /// </summary>
        /// <param name="sqlText">sqlText</param>
        /// <returns>DataSet</returns>
        public static DataSet ExecuteTextDataSet(string connectionString, string sqlText)
        {
            // Two string arguments resolve here, not to ExecuteTextDataSet(string, params
            // OracleParameter[]), because the second string cannot convert to OracleParameter. The
            // string is used unchanged, without pool options or an empty check.
            return ExecuteDataSet(connectionString, CommandType.Text, sqlText, null);
        }

        /// <summary>
        /// 执行SQLText返回DataSet
        /// </summary>
        /// <param name="sqlText">sqlText</param>
        /// <param name="parameterArray">参数</param>
        /// <returns>DataSet</returns>
        public static DataSet ExecuteTextDataSet(string sqlText, params OracleParameter[] parameterArray)
        {
            // A call with only sqlText binds to the one-argument overload, which the compiler
            // prefers over this expanded params form; both reach the Master connection.
            return ExecuteTextDataSet(ConnectionEnum.Master, sqlText, parameterArray);
        }

        /// <summary>
        /// 执行SQLText返回DataSet
        /// </summary>
        /// <param name="connectionEnum">connection标识</param>
        /// <param name="sqlText">sqlText</param>
        /// <param name="parameterArray">参数</param>
        /// <returns>DataSet</returns>
        public static DataSet ExecuteTextDataSet(ConnectionEnum connectionEnum,
            string sqlText, params OracleParameter[] parameterArray)
        {
            string connectionString = GetConnectionString(connectionEnum);

            if (string.IsNullOrEmpty(connectionString))
            {
                throw new ArgumentException(NoConnectionString);
            }

            return ExecuteDataSet(connectionString, CommandType.Text, sqlText, parameterArray);
        }

        #endregion

        #region "ExecuteProc"
        /// <summary>
        /// 执行存储过程返回操作结果
        /// </summary>
        /// <param name="procName">存储过程名称</param>
        /// <returns>操作结果(返回受影响行数)</returns>
        public static int ExecuteProcNonQuery(string procName)
        {
            return ExecuteProcNonQuery(ConnectionEnum.Master, procName);
        }

        /// <summary>
        /// 执行存储过程返回操作结果
        /// </summary>
        /// <param name="connectionEnum">connection标识</param>
        /// <param name="procName">存储过程名称</param>
        /// <returns></returns>
        public static int ExecuteProcNonQuery(ConnectionEnum connectionEnum, string procName)
        {
            return ExecuteProcNonQuery(connectionEnum, procName, null);
        }

        /// <summary>
        /// 执行存储过程返回操作结果
        /// </summary>
        /// <param name="procName">存储过程名称</param>
        /// <param name="parameterArray">参数</param>
        /// <returns></returns>
        public static int ExecuteProcNonQuery(string procName, params OracleParameter[] parameterArray)
        {
            return ExecuteProcNonQuery(ConnectionEnum.Master, procName, parameterArray);
        }


        /// <summary>
        /// 执行存储过程返回操作结果
        /// </summary>
        /// <param name="connectionEnum">connection标识</param>
        /// <param name="procName">存储过程名称</param>
        /// <param name="parameterArray">参数</param>
        /// <returns></returns>
        public static int ExecuteProcNonQuery(ConnectionEnum connectionEnum, string procName, params OracleParameter[] parameterArray)
        {
            string connectionString = GetConnectionString(connectionEnum);

            if (string.IsNullOrEmpty(connectionString))
            {
                throw new ArgumentException(NoConnectionString);
            }

            // Unlike ExecuteProcDataSet, no cursor parameter is added here, so parameterArray must
            // describe every argument of the procedure.
            return ExecuteNonQuery(connectionString, CommandType.StoredProcedure, procName, parameterArray);
        }

        /// <summary>
        /// 执行存储过程返回结果集
        /// </summary>
        public static DataSet ExecuteProcDataSet(string procName)
        {
            return ExecuteProcDataSet(ConnectionEnum.Master, procName);
        }

        /// <summary>
        /// 执行存储过程返回结果集
        /// </summary>
        /// <param name="connectionEnum">connection标识</param>
        /// <param name="procName">存储过程名称</param>
        /// <returns>DataSet</returns>
        public static DataSet ExecuteProcDataSet(ConnectionEnum connectionEnum, string procName)
        {
            return ExecuteProcDataSet(connectionEnum, procName, null);
        }

        /// <summary>
        /// 执行存储过程返回结果集
        /// </summary>
        /// <param name="procName">存储过程名称</param>
        /// <param name="parameterArray">参数</param>
        /// <returns>DataSet</returns>
        public static DataSet ExecuteProcDataSet(string procName, params OracleParameter[] parameterArray)
        {
            return ExecuteProcDataSet(ConnectionEnum.Master, procName, parameterArray);
        }

        /// <summary>
        /// 执行存储过程返回结果集
        /// </summary>
        /// <param name="connectionEnum">connection标识</param>
        /// <param name="procName">存储过程名称</param>
        /// <param name="parameterArray">参数</param>
        /// <returns>DataSet</returns>
        public static DataSet ExecuteProcDataSet(ConnectionEnum connectionEnum,
            string procName, params OracleParameter[] parameterArray)
        {
            string connectionString = GetConnectionString(connectionEnum);

            if (string.IsNullOrEmpty(connectionString))
            {
                throw new ArgumentException(NoConnectionString);
            }

            // The procedure must take a REF CURSOR OUT argument as its first parameter. This one
            // is placed ahead of all caller parameters and binding is positional, so the name
            // ResultCursor is not matched against the procedure.
            OracleParameter parameter =
                   new OracleParameter("ResultCursor", OracleDbType.RefCursor);

            parameter.Direction = ParameterDirection.Output;

            List<OracleParameter> parameterList = new List<OracleParameter>();

            parameterList.Add(parameter);

            // A null parameterArray, which the shorter overloads pass, leaves the cursor as the
            // only parameter.
            if (parameterArray != null)
            {
                foreach (OracleParameter paramter in parameterArray)
                {
                    parameterList.Add(paramter);
                }
            }

            // Fill reads the returned REF CURSOR into the DataSet as a table.
            return ExecuteDataSet(connectionString, CommandType.StoredProcedure, procName, parameterList.ToArray());
        }

        #endregion
        
        #region "ExecuteTextArrayBinding"

        /// <summary>
        /// 数组绑定，ODATA会默认执行事务，Oracle约定数组个数最大为32767
        /// </summary>
        /// <param name="sqlText">Sql语句</param>
        /// <param name="arrayBindingParameterArray">绑定参数数组</param>
        /// <remarks>
        /// 数组绑定传入的数组元素个数必须一致
        /// </remarks>
        public static void ExecuteTextArrayBinding(string sqlText, params ArrayBindingParameter[] arrayBindingParameterArray)
        {
            // Always uses Master, since the overload taking ConnectionEnum is private.
            ExecuteTextArrayBinding(ConnectionEnum.Master, sqlText, arrayBindingParameterArray);
        }

        /// <summary>
        /// 数组绑定，ODATA会默认执行事务，Oracle约定数组个数最大为32767
        /// </summary>
        /// <param name="connectionEnum">连接枚举值</param>
        /// <param name="sqlText">Sql语句</param>
        /// <param name="arrayBindingParameterArray">绑定参数数组</param>
        /// <remarks>
        /// 数组绑定传入的数组元素个数必须一致
        /// </remarks>
        private static void ExecuteTextArrayBinding(ConnectionEnum connectionEnum, string sqlText, params ArrayBindingParameter[] arrayBindingParameterArray)
        {
            string connectionString = GetConnectionString(connectionEnum);

            if (string.IsNullOrEmpty(connectionString))
            {
                throw new ArgumentException(NoConnectionString);
            }

            using (OracleConnection conn = new OracleConnection(connectionString))
            {
                conn.Open();

                using (OracleCommand cmd = new OracleCommand(sqlText, conn))
                {
                    // A null array throws here. An empty array adds no parameters and runs sqlText
                    // once, with ArrayBindCount left at zero.
                    foreach (ArrayBindingParameter arrayBindingParameter in arrayBindingParameterArray)
                    {
                        OracleParameter oracleParameter = new OracleParameter(arrayBindingParameter.ParameterName, arrayBindingParameter.ParameterType);
                        oracleParameter.Direction = ParameterDirection.Input;
                        // Each value array is the parameter's whole column; a parameter that never
                        // received values gives a null Value.
                        oracleParameter.Value = arrayBindingParameter.ParameterValueArray;
                        cmd.Parameters.Add(oracleParameter);
                        // This is overwritten on every pass, so the count of the last parameter
                        // decides how many rows run; that is why all parameters must hold the same
                        // number of values. Example: three parameters with 500 values each execute
                        // the statement 500 times in one call.
                        cmd.ArrayBindCount = arrayBindingParameter.ParameterCount;
                    }

                    cmd.ExecuteNonQuery();
                }
            }
        }

        #endregion

        #region "ExecuteNonQueryWithTransaction"
        /// <summary>
        /// 使用OracleTransaction事务执行SQLText语句的非查询语句
        /// </summary>
        /// <param name="sqlTextWrapperArray">SqlText与参数对象的封装数组</param>
        public static void ExecuteTextNonQueryWithTransaction(params SqlTextWrapper[] sqlTextWrapperArray)
        {
            // Always the Master connection; there is no ConnectionEnum overload of this method.
            string connectionString = GetConnectionString(ConnectionEnum.Master);

            if (string.IsNullOrEmpty(connectionString))
            {
                throw new ArgumentException(NoConnectionString);
            }

            using (OracleConnection conn = new OracleConnection(connectionString))
            {
                conn.Open();

                // Each statement below is given this transaction through PrepareCommand, so all of
                // them commit or roll back together.
                OracleTransaction transaction = conn.BeginTransaction();
                try
                {
                    // Statements run in array order on the same open connection. An empty array
                    // just commits an empty transaction. A null array throws inside the try, which
                    // triggers a rollback.
                    foreach (SqlTextWrapper sqlTextWrapper in sqlTextWrapperArray)
                    {
                        OracleCommand cmd = new OracleCommand();
                        // Each wrapper's ParameterArray builds a new array from its list; a
                        // wrapper without parameters passes null and runs unbound.
                        PrepareCommand(cmd, conn, transaction, CommandType.Text, sqlTextWrapper.SqlText, sqlTextWrapper.ParameterArray);
                        cmd.ExecuteNonQuery();
                    }

                    transaction.Commit();
                }
                catch (Exception e)
                {
                    // A failure from any statement or from Commit rolls back all work done since
                    // BeginTransaction, and the exception is then thrown on to the caller.
                    transaction.Rollback();
                    throw e;
                }
            }
        }

        #endregion

        #region 'AddDataChangeNotification'
        /// <summary>
        /// 按照给定得SQL给注册数据改变事件
        /// </summary>
        /// <param name="sqlText">SQL语句</param>
        /// <param name="handler">处理数据更改的方法</param>
        public static void AddDataChangeNotification(string sqlText, OracleNotificationEventHandler handler)
        {
            string connectionString = GetConnectionString(ConnectionEnum.Master);

            if (string.IsNullOrEmpty(connectionString))
            {
                throw new ArgumentException(NoConnectionString);
            }

            using (OracleConnection conn = new OracleConnection(connectionString))
            {
                conn.Open();

                using (OracleCommand cmd = new OracleCommand(sqlText, conn))
                {
                    // The static flag makes the port setting run only on the first registration in
                    // the process; later calls skip it.
                    if (!_isOracleDependencySetted)
                    {
                        OracleDependency.Port = -1;
                        _isOracleDependencySetted = true;
                    }

                    // The dependency must be created from the command before it executes, so that
                    // executing the command registers sqlText for change notification.
                    OracleDependency dependency = new OracleDependency(cmd);
                    // The helper's own delegate type is adapted to the library's OnChange event
                    // through its Invoke method.
                    dependency.OnChange += handler.Invoke;

                    // Execution is needed only to register the query. No rows are read, and this
                    // method does not keep the dependency object.
                    cmd.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Oracle通知事件处理方法委托
        /// </summary>
        /// <param name="src"></param>
        /// <param name="arg"></param>
        public delegate void OracleNotificationEventHandler(object src, OracleNotificationEventArgs arg);
        #endregion


        #region 'IsDatabaseConnected'
        /// <summary>
        /// IsConnected
        /// </summary>
        /// <returns></returns>
        public static bool IsDatabaseConnected()
        {
            // Any exception, including one from a missing connection string, makes the check
            // report false instead of throwing.
            bool result = false;
            OracleConnection conn = null;

            try
            {
                conn = new OracleConnection(GetConnectionString(ConnectionEnum.Master));
                // Success only means a connection could be opened; no statement is run against the
                // database.
                conn.Open();
                result = true;
            }
            catch (Exception)
            {
                result = false;
            }
            finally
            {
                if (conn != null)
                {
                    // Dispose releases the connection object whether or not Open succeeded.
                    conn.Dispose();
                }
            }

            return result;
        }
        #endregion

        #region "BulkCopy"
        /// <summary>
        /// 数据大容量插入操作
        /// </summary>
        /// <param name="tableName">数据表名称</param>
        /// <param name="dataTable">数据表</param>
        public static void BulkCopy(string tableName, DataTable dataTable)
        {
            // No empty-string check here, unlike the other entry points; an empty string fails
            // when the connection is opened.
            string connectionString = GetConnectionString(ConnectionEnum.Master);
            // The whole DataTable is written to tableName on this connection in one WriteToServer
            // call.
            using (OracleConnection conn = new OracleConnection(connectionString))
            {
                conn.Open();
                OracleBulkCopy bulck = new OracleBulkCopy(conn);
                bulck.DestinationTableName = tableName;
                bulck.WriteToServer(dataTable);
            }
        }
        #endregion
    }
}
