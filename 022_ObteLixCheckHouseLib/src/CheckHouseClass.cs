/*
 * Provides a data-access helper, a self-nesting tree node and two code enums. SqlClass keeps one
 * SqlConnection, built from the constructor's string, for its whole life. Each method opens that
 * connection if it is closed, runs a stored procedure built by BuilderQueryCommand or a raw SQL
 * text, then closes it. The two methods that return a SqlDataReader instead leave the connection
 * open until the reader is closed. Most methods catch errors and hand back null or 0 instead of
 * throwing. InputAssistTreeResult nests itself to form a tree of CCheckClassInputAssistBase items.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using WyglClass;
using Newtonsoft.Json;
using ObteLix.CheckHouseLib;
namespace ObteLix.CheckHouseLib
{
    /// <summary>
    /// One tree node: Node holds the item and NodeList holds child nodes of the same type, so a
    /// tree of any depth is built by nesting.
    /// </summary>
    public class InputAssistTreeResult
    {
        private CCheckClassInputAssistBase _node;
        /// <summary>
        /// Not initialised, so NodeList is null until a caller assigns it; code walking the tree
        /// must treat both null and an empty list as a leaf.
        /// </summary>
        private List<InputAssistTreeResult> _nodelist;
        /// <summary>
        /// 主节点内容
        /// </summary>
        public CCheckClassInputAssistBase Node
        {
            get { return _node; }
            set { _node = value; }
        }
        /// <summary>
        /// 子节点列表
        /// </summary>
        public List<InputAssistTreeResult> NodeList
        {
            get { return _nodelist; }
            set { _nodelist = value; }
        }
    }
}

namespace ObteLix.CheckHouseLib
{
    /// <summary>
    /// Every method shares the Connection field, so calls on one instance use the same connection
    /// one after another. While a returned reader is still open, the connection stays open and
    /// later calls skip their Open step.
    /// </summary>
    public class SqlClass
    {
        protected SqlConnection Connection;    //连接对象
        protected string connectionstring;     //数据库访问的连接字符串
        /// <summary>
        /// 创建连接的SqlConnection对象
        /// </summary>
        /// <param name="connStr">连接字符串</param>
        public SqlClass(string connStr)
        {
            connectionstring = connStr;
            // Only constructs the connection; it is first opened lazily by whichever method runs
            // first.
            Connection = new SqlConnection(connectionstring);
        }

        /// <summary>
        /// 创建对象
        /// </summary>
        /// <param name="storedProcName">存储过程名</param>
        /// <param name="parameters">参数</param>
        /// <returns></returns>
        public SqlCommand BuilderQueryCommand(string storedProcName, SqlParameter[] parameters)
        {
            // The command is bound to the shared connection but not opened or run here; callers
            // decide whether to execute it, wrap it in a transaction or hand it to an adapter.
            SqlCommand command = new SqlCommand();                       //创建SqlCommand对象
            command.Connection = Connection;                             //将上面创建的连接对象赋给Command
            command.CommandText = storedProcName.Trim();                 //存储过程名赋给CommandText
            command.CommandType = CommandType.StoredProcedure;           //设置命令类型为存储过程
            // A null array means a procedure with no parameters. Each SqlParameter object can
            // belong to only one command, so the same array cannot be passed to two commands that
            // are both still alive.
            if (parameters != null)
            {
                foreach (SqlParameter parameter in parameters)
                {
                    command.Parameters.Add(parameter);
                }
            }
            return command;         //将command返回
        }

        /// <summary>
        /// 执行存储过程，返回DataReader对象
        /// </summary>
        /// <param name="storedProcName">存储过程名</param>
        /// <param name="parameters">参数</param>
        /// <returns></returns>
        public SqlDataReader GetDataReader(string storedProcName, SqlParameter[] parameters)
        {
            SqlDataReader object_read;
            SqlCommand object_cmd = BuilderQueryCommand(storedProcName, parameters);   //创建command对象
            if (Connection.State == ConnectionState.Closed)
            {
                Connection.Open();  //如果连接处于关闭状态,则打开连接
            }
            // CloseConnection ties the shared connection's lifetime to the reader: the caller must
            // close the reader, or the connection stays open. No catch here, so a failed Open or
            // ExecuteReader reaches the caller.
            object_read = object_cmd.ExecuteReader(CommandBehavior.CloseConnection);   //执行command的查询命令，并将数据赋给 object_read
            return object_read;      //返回DataReader
        }


        /// <summary>
        /// 执行增删改操作
        /// </summary>
        /// <param name="storedProcName">存储过程名</param>
        /// <param name="parameters">参数</param>
        /// <returns></returns>
        public int GetEffect(string storedProcName, SqlParameter[] parameters)
        {
            // Stays 0 unless ExecuteNonQuery completes, so a failure before that point returns 0.
            int i = 0;                                                //存储返回结果
            try
            {
                if (Connection.State == ConnectionState.Closed) { Connection.Open(); }
                // The single statement runs inside its own transaction; a failure after it starts
                // rolls its changes back.
                SqlTransaction object_tran = Connection.BeginTransaction();            //开启事物
                try
                {
                    SqlCommand object_cmd = BuilderQueryCommand(storedProcName, parameters);      //创建command对象
                    object_cmd.Transaction = object_tran;                                         //将事物应用到command中
                    i = object_cmd.ExecuteNonQuery();                                             //执行command命令
                    object_tran.Commit();                                                         //提交事物
                    Connection.Close();                                                           //关闭连接
                    return i;                                                                     //返回影响的行数
                }
                catch (Exception e)
                {
                    if (object_tran != null)
                    {
                        object_tran.Rollback();                                                   //进行事物回滚
                        return i;
                    }
                    // The outer catch below turns any exception that gets this far, including a
                    // failed Open or BeginTransaction, into a return of 0.
                    throw e;                                                                      //否则直接抛出异常
                }
                finally
                {
                    if (object_tran != null)
                    {
                        object_tran.Dispose();                                                    //释放事物占用的资源
                    }
                    // Runs after the Close in the try block too; closing an already closed
                    // SqlConnection does nothing, so the repeat is harmless.
                    Connection.Close();                                                           //连接关闭
                }
            }
            catch (Exception)
            {
                // A return of 0 therefore covers both "no rows affected" and "the call failed".
                return 0;
            }
        }


        /// <summary>
        /// 执行存储过程，返回DataSet对象
        /// </summary>
        /// <param name="ProcName">存储过程名</param>
        /// <param name="parameters">参数</param>
        /// <param name="tableName">表名</param>
        /// <returns></returns>
        public DataSet GetDataSet(string ProcName, SqlParameter[] parameters, string tableName)
        {
            try
            {
                DataSet theData = new DataSet();
                if (Connection.State == ConnectionState.Closed) { Connection.Open(); }
                SqlDataAdapter adapter = new SqlDataAdapter();                  //创建适配器
                adapter.SelectCommand = BuilderQueryCommand(ProcName, parameters);     //创建SqlCommand对象
                // Fill names the first result table tableName. Further result sets from the
                // procedure are added as tableName1, tableName2 and so on.
                adapter.Fill(theData, tableName);               //填充适配器
                return theData;                                 //返回DataSet对象
            }
            catch
            {
                // Null means failure; an empty DataSet means the procedure ran but returned no
                // rows.
                return null;
            }
            finally
            {
                Connection.Close();
            }
        }
        /// <summary>
        /// Sends the SQL text, the page number and the page size to the stored procedure
        /// SP_Tol_PageData. It reads the total row count back through the rowcount output parameter
        /// and returns only the third result set the procedure yields.
        /// </summary>
        public DataTable GetDataTableFromPagedSP(string sql, int currentpage, int pagesize, out int totalcount)
        {
            try
            {
                DataSet theData = new DataSet();
                if (Connection.State == ConnectionState.Closed) { Connection.Open(); }
                SqlParameter p1 = new SqlParameter("sqlstr", SqlDbType.NVarChar); p1.Value = sql;
                SqlParameter p2 = new SqlParameter("currentpage", SqlDbType.Int); p2.Value = currentpage;
                SqlParameter p3 = new SqlParameter("pagesize", SqlDbType.Int); p3.Value = pagesize;
                // Output only: its value is filled in by the server and can be read only after
                // Fill has consumed the results.
                SqlParameter p4 = new SqlParameter("rowcount", SqlDbType.Int); p4.Direction = ParameterDirection.Output;
                SqlParameter[] parameters = {
					//创建SqlParameter对象数组
					p1,
                    p2,
                    p3,
                    p4
				};
                SqlDataAdapter adapter = new SqlDataAdapter();
                adapter.SelectCommand = BuilderQueryCommand("SP_Tol_PageData", parameters);
                adapter.Fill(theData);
                // If the output value is DBNull, ToString gives an empty string and int.Parse
                // throws. The catch then reports totalcount 0 and returns null.
                totalcount = int.Parse(p4.Value.ToString());
                // Index 2 is the third table Fill created. A procedure that yields fewer than
                // three result sets throws IndexOutOfRangeException here, which leads to the null
                // result below.
                return theData.Tables[2];
            }
            catch
            {
                Connection.Close();
                totalcount = 0;
                return null;
            }
            finally
            {
                Connection.Close();
            }
        }
        /// <summary>
        /// 执行存储过程，返回DataSet对象
        /// </summary>
        /// <param name="ProcName">存储过程名</param>
        /// <param name="parameters">参数</param>
        /// <param name="tableName">表名</param>
        /// <returns></returns>
        public DataSet GetDataSet(string ProcName, SqlParameter[] parameters, int start, int maxRecord, string tableName)
        {
            try
            {
                DataSet theData = new DataSet();
                if (Connection.State == ConnectionState.Closed) { Connection.Open(); }
                SqlDataAdapter adapter = new SqlDataAdapter();                  //创建适配器
                adapter.SelectCommand = BuilderQueryCommand(ProcName, parameters);     //创建SqlCommand对象
                // Skips the first start rows and keeps at most maxRecord rows after them. For
                // example, start 20 and maxRecord 10 keeps rows 21 to 30. A maxRecord of 0 keeps
                // every row after start.
                adapter.Fill(theData, start, maxRecord, tableName);               //填充适配器
                return theData;                                 //返回DataSet对象
            }
            catch
            {
                Connection.Close();
                return null;
            }
            finally
            {
                Connection.Close();
            }
        }

        /// <summary>
        /// 执行存储过程，返回object对象
        /// </summary>
        /// <param name="storedProcName">存储过程名</param>
        /// <param name="parameters">参数</param>
        /// <returns></returns>
        public object GetObject(string storedProcName, SqlParameter[] parameters)
        {
            // Stays null if ExecuteScalar throws, so the catch returns null for any error.
            object result = null;
            //如果连接为关闭状态
            if (Connection.State == ConnectionState.Closed)
            {
                Connection.Open();  //打开连接
            }
            try
            {
                SqlCommand obj_cmd = BuilderQueryCommand(storedProcName, parameters);  //实例化command对象
                // ExecuteScalar gives the first column of the first row and ignores the rest; it
                // gives null when there are no rows.
                result = obj_cmd.ExecuteScalar();                                       //执行command命令
                Connection.Close();                                                     //关闭连接
                return result;                                                          //返回结果对象
            }
            catch
            {
                return result;
            }
            finally
            {
                Connection.Close();
            }
        }

        /// <summary>
        /// 执行带主键参数存储过程返回影响行数
        /// </summary>
        /// <param name="ProcName">存储过程名</param>
        /// <param name="id">要执行操作的记录主键</param>
        /// <param name="paraname">主键字段名</param>
        /// <returns></returns>
        public int RunProcByID(string ProcName, int id, string paraname)
        {
            try
            {
                // Builds a single Int parameter named by paraname. The procedure must declare a
                // parameter with that exact name or the call fails, which GetEffect reports as 0.
                SqlParameter[] paramsValue = {
				                                 new SqlParameter(paraname,SqlDbType.Int)
			                                 };
                paramsValue[0].Value = id;
                // GetEffect already catches and closes, so the catch here is reached only if
                // building the parameter fails.
                return GetEffect(ProcName, paramsValue);
            }
            catch
            {
                Connection.Close();
                return 0;
            }
            finally
            {
                Connection.Close();
            }
        }

        /// <summary>
        /// 执行带主键参数存储过程返回影响行数
        /// </summary>
        /// <param name="ProcName"></param>
        /// <param name="keyValue">主键值</param>
        /// <param name="paraKeyName">主键字段</param>
        /// <param name="FieldValue">需要更新的字段值</param>
        /// <param name="paraFieldName">需要更新的字段名</param>
        /// <returns></returns>
        public int UpdateByID(string ProcName, int keyValue, string paraKeyName, string paraFieldName, string FieldValue, int length)
        {
            try
            {
                SqlParameter[] paramsValue = {
                    new SqlParameter(paraFieldName,SqlDbType.VarChar,length),
                    new SqlParameter(paraKeyName,SqlDbType.Int),
			    };
                paramsValue[0].Value = FieldValue;
                paramsValue[1].Value = keyValue;
                return GetEffect(ProcName, paramsValue);
            }
            catch
            {
                Connection.Close();
                return 0;
            }
            finally
            {
                Connection.Close();
            }
        }

        /// <summary>
        /// 执行SQL语句，返回DataSet对象
        /// </summary>
        /// <param name="strSql">SQL语句</param>
        /// <param name="tableName">表名</param>
        /// <returns></returns>
        public DataSet RunSql(string strSql, string tableName)
        {
            try
            {
                DataSet theData = new DataSet();                    //创建DataSet
                if (Connection.State == ConnectionState.Closed) { Connection.Open(); }  //如果连接为关闭状态，那么打开之前的连接
                SqlDataAdapter theResult = new SqlDataAdapter();    //创建适配器
                // The SQL text runs as given. Any values must already be placed in strSql, because
                // no parameters are attached.
                theResult.SelectCommand = new SqlCommand(strSql, Connection);  //生成SelectCommand对象
                theResult.Fill(theData, tableName);                 //填充适配器
                return theData;                                     //返回DataSet对象
            }
            catch
            {
                return null;
            }
            finally
            {
                Connection.Close();
            }
        }

        /// <summary>
        /// 执行SQL语句，返回影响行数
        /// </summary>
        /// <param name="strSql">SQL语句</param>
        /// <param name="effect">收影响行数</param>
        /// <returns></returns>
        public int RunSql(string strSql, out int effect)
        {
            effect = 0;                                                   //为接收受影响行数赋初值为0
            // Open and BeginTransaction sit outside the try, so their failures reach the caller
            // instead of giving 0.
            if (Connection.State == ConnectionState.Closed) { Connection.Open(); }  //如果连接为关闭状态，那么打开之前的连接

            SqlTransaction objTran = Connection.BeginTransaction();       //开启事物
            try
            {
                SqlCommand objCmd = new SqlCommand(strSql, Connection);     //生成command对象
                objCmd.Transaction = objTran;                               //事物应用于cmd对象
                // effect is an out value and is also returned, so callers can read the row count
                // either way; both stay 0 if execution fails.
                effect = objCmd.ExecuteNonQuery();                          //执行command命令
                objTran.Commit();                                           //提交更改
                return effect;                                              //返回影响行数
            }
            catch
            {
                objTran.Rollback();                                         //事物回滚
                Connection.Close();                                         //连接关闭
                return effect;                                              //返回影响行数
            }
            finally
            {
                Connection.Close();                                         //连接关闭
            }
        }

        /// <summary>
        /// 执行SQL语句插入语句
        /// </summary>
        /// <param name="strSql"></param>
        /// <param name="pk">返回主键</param>
        /// <returns></returns>
        public int RunInsertSql(string strSql, out int pk)
        {
            pk = 0;                                                //为接收主键赋初值为0

            if (Connection.State == ConnectionState.Closed) { Connection.Open(); }  //如果连接为关闭状态，那么打开之前的连接

            SqlTransaction objTran = Connection.BeginTransaction();       //开启事物
            try
            {
                SqlCommand objCmd = new SqlCommand(strSql, Connection);     //生成command对象
                objCmd.Transaction = objTran;                               //事物应用于cmd对象
                // The row count lands in pk only briefly; the identity query two lines down
                // overwrites it.
                pk = objCmd.ExecuteNonQuery();                          //执行command命令
                objTran.Commit();                                           //提交更改
                // Reuses the same command on the same connection after the commit. @@IDENTITY
                // gives the last identity value produced on this connection in any scope,
                // including one made by a trigger fired by the insert.
                objCmd.CommandText = "SELECT @@IDENTITY";
                // For example, an insert that creates row 57 returns 57. The value is converted to
                // Int32, so identity values beyond Int32 range cause an overflow and go to the
                // catch.
                pk = Convert.ToInt32(objCmd.ExecuteScalar());
                return pk;                                            //返回主键
            }
            catch
            {
                objTran.Rollback();                                         //事物回滚
                Connection.Close();                                         //连接关闭
                return pk;                                            //返回主键
            }
            finally
            {
                Connection.Close();                                         //连接关闭
            }
        }
        /// <summary>
        /// 执行SQL语句，返回SqlDataReader对象
        /// </summary>
        /// <param name="strsql">数据库的SQL语句</param>
        /// <returns></returns>
        public SqlDataReader RunSql(string strsql)
        {
            if (Connection.State == ConnectionState.Closed) { Connection.Open(); }  //如果连接为关闭状态，那么打开之前的连接
            try
            {
                SqlCommand cmd = new SqlCommand(strsql, Connection);           //创建command对象
                // On success the connection stays open and is closed only when the caller closes
                // the returned reader. Null means the command failed.
                return cmd.ExecuteReader(CommandBehavior.CloseConnection);     //调用SqlCommand.ExecuteReader方法返回SqlDataReader对象
            }
            catch
            {
                Connection.Close();                                 //关闭连接
                return null;                                        //返回空值
            }
        }

        /// <summary>
        /// 执行SQL语句，返回object对象
        /// </summary>
        /// <param name="strsql">数据库的SQL语句</param>
        /// <returns></returns>
        public object GetObjectByRunSQL(string strsql)
        {
            // Unlike the catch below, a failure to open here is thrown to the caller instead of
            // giving null.
            if (Connection.State == ConnectionState.Closed) { Connection.Open(); }    //如果连接为关闭，那么打开
            object result = null;                                       //创建一个空的对象
            try
            {
                SqlCommand obj_cmd = new SqlCommand(strsql, Connection);             //创建command对象
                // Returns the first column of the first row, or null when the query yields no
                // rows. A NULL database value comes back as DBNull, not null.
                result = obj_cmd.ExecuteScalar();                                     //调用SqlCommand.ExecuteScalar方法返回结果
                Connection.Close();                                                   //执行完毕后关闭
                return result;                                                        //返回object对象
            }
            catch
            {
                Connection.Close();
                return null;
            }
            finally
            {
                Connection.Close();
            }
        }


    }
}

namespace ObteLix.CheckHouseLib
{
    /// <summary>
    /// 巡检计划明细内容模板类型 巡检计划内容填写模板
    /// </summary>
    public enum ECheckPlanDetailTemplateType
    {
        /// <summary>
        /// 默认模板，所有非下面列出的对象类型填写时都用默认模板
        /// </summary>
        Default = 0,
        /// <summary>
        /// 小区
        /// </summary>
        Precinct = 1,
        /// <summary>
        /// 组团
        /// </summary>
        Group = 2,
        /// <summary>
        /// 楼宇
        /// </summary>
        Building = 3,
        /// <summary>
        /// 单元
        /// </summary>
        Unit = 4,
        /// <summary>
        /// 房屋
        /// </summary>
        House = 5,
        /// <summary>
        /// 楼层
        /// </summary>
        Floor = 99,
        /// <summary>
        /// 房屋模板: the template of one house (SaveByHouse), the value of House
        /// </summary>
        HouseTemplate = House
    }
    /// <summary>
    /// Four query options numbered 0 to 3, in the order day, week, month and year given by their
    /// names.
    /// </summary>
    public enum EnumCheckStatusHistoryOptions
    {
        按日查询 = 0,
        按周查询 = 1,
        按月查询 = 2,
        按年查询 = 3
    }

}
