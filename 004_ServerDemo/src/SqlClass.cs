/*
 * Wraps one SqlConnection per instance and runs stored procedures or raw SQL text against it,
 * returning readers, DataSets, scalar values or affected-row counts. Each method reuses the shared
 * connection and opens it only when its State is Closed. Most methods close it again before
 * returning, but the two reader methods leave it open until the caller closes the reader.
 * Stored-procedure calls share BuilderQueryCommand to attach parameters, and the write calls wrap
 * execution in a transaction. Most methods catch errors and return null, 0 or the count reached so
 * far, so a failure can look like an empty result.
 */
using System;
using System.Data;
using System.Data.SqlClient;

/// <summary>
/// 与数据库连接数据处理类,sqlserver
/// </summary>
public class SqlClass
{
    /// <summary>
    /// Every call on this instance shares this connection. Methods open it on demand and close it
    /// after use, so one instance runs its commands one after another on the same connection.
    /// </summary>
    protected SqlConnection Connection;
    protected string connectionstring;
    /// <summary>
    /// 数据层构造器(构造访问连接数据库对象) 
    /// </summary>
    public SqlClass()
    {
        //我们实现服务器端连接池的初始化
        connectionstring = COSystemLib.Base.SysConfig.ConnectionString;
        //设置连接对象，准备连接到数据库中去
        Connection = new SqlConnection(connectionstring);

    }

    /// <summary>
    /// 数据层构造器(构造某类型对象)
    /// </summary>
    /// <param name="connstring"></param>
    public SqlClass(string connstring)
    {

        // Builds the connection from the given string instead of the configured one. Nothing is
        // opened until a query method runs.
        connectionstring = connstring;
        Connection = new SqlConnection(connectionstring);
    }


    //生成存储过程中的command
    private SqlCommand BuilderQueryCommand(string storedProcName, SqlParameter[] parameters)
    {
        // The command is bound to the shared connection but has no transaction; GetEffect attaches
        // one afterwards. The name is trimmed, so a null name throws here.
        SqlCommand command = new SqlCommand();
        command.Connection = Connection;
        command.CommandText = storedProcName.Trim();
        command.CommandType = CommandType.StoredProcedure;
        // A null array yields a command with no parameters. Each SqlParameter is added as is, so
        // the same instance cannot be added to another command's collection while this one holds
        // it.
        if (parameters != null)
        {
            foreach (SqlParameter p in parameters)
            {
                command.Parameters.Add(p);
            }
        }
        return command;
    }
    /// <summary>
    ///  数据处理控制工厂方法->datareader
    /// </summary>
    /// <param name="procName"></param>
    /// <param name="parameters"></param>
    /// <returns></returns>
    public SqlDataReader GetDataReader(string storedProcName, SqlParameter[] parameters)
    {
        SqlDataReader sqldatreader;
        SqlCommand _command = BuilderQueryCommand(storedProcName, parameters);
        // Exceptions from Open or ExecuteReader are not caught here and reach the caller.
        if (Connection.State == ConnectionState.Closed)
        {
            Connection.Open();
        }

        // CloseConnection ties the connection to the reader, so the caller must close or dispose
        // the reader to close the connection.
        sqldatreader = _command.ExecuteReader(CommandBehavior.CloseConnection);
        return sqldatreader;

    }
    /// <summary>
    ///  数据处理控制工厂方法->int
    /// </summary>
    /// <param name="procName"></param>
    /// <param name="parameters"></param>
    /// <returns></returns>
    public int GetEffect(string storedProcName, SqlParameter[] parameters)
    {
        int effect = 0;
        try
        {

            if (Connection.State == ConnectionState.Closed)
            {
                Connection.Open();
            }

            // The procedure runs inside its own transaction, committed only after ExecuteNonQuery
            // returns.
            SqlTransaction tran = Connection.BeginTransaction();
            try
            {
                SqlCommand _command = BuilderQueryCommand(storedProcName, parameters);

                _command.Transaction = tran;
                effect = _command.ExecuteNonQuery();
                tran.Commit();
                Connection.Close();
                return effect;
            }
            catch (Exception error)
            {
                // tran is assigned before this try, so this branch rolls back and returns effect.
                // That is 0 if ExecuteNonQuery threw, or the row count if Commit failed afterward.
                if (tran != null)
                {
                    tran.Rollback();
                    return effect;
                }
                else
                {
                    throw error;
                }
            }
            finally
            {
                if (tran != null)
                {
                    tran.Dispose();
                }
                Connection.Close();
            }
        }
        catch (Exception)
        {
            return 0;
        }
    }
    public DataSet GetDataSet(string ProcName, SqlParameter[] parameters, string tableName)
    {
        try
        {
            DataSet ds = new DataSet();
            if (Connection.State == ConnectionState.Closed)
            {
                Connection.Open();
            }

            SqlDataAdapter da = new SqlDataAdapter();
            da.SelectCommand = BuilderQueryCommand(ProcName, parameters);

            // Fill loads the procedure's first result set into a table named tableName. Any
            // exception gives null instead of a partly filled DataSet.
            da.Fill(ds, tableName);

            return ds;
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

    public DataTable GetDataTableFromPagedSP(string sql, int currentpage, int pagesize, out int totalcount)
    {
        try
        {
            DataSet ds = new DataSet();
            if (Connection.State == ConnectionState.Closed)
            {
                Connection.Open();
            }
            // The parameter names have no @ prefix. SP_Tol_PageData receives the SQL text, page
            // number and page size, and reports the total through the rowcount output parameter.
            SqlParameter p1 = new SqlParameter("sqlstr", SqlDbType.NVarChar);
            p1.Value = sql;
            SqlParameter p2 = new SqlParameter("currentpage", SqlDbType.Int);
            p2.Value = currentpage;
            SqlParameter p3 = new SqlParameter("pagesize", SqlDbType.Int);
            p3.Value = pagesize;
            SqlParameter p4 = new SqlParameter("rowcount", SqlDbType.Int);
            p4.Direction = ParameterDirection.Output;
            SqlParameter[] s = new SqlParameter[] { p1, p2, p3, p4 };

            SqlDataAdapter da = new SqlDataAdapter();

            da.SelectCommand = BuilderQueryCommand("SP_Tol_PageData", s);

            da.Fill(ds);
            // The output value is read only after Fill has consumed the results. If it is missing
            // or empty, the parse throws, and the catch turns that into totalcount 0 and a null
            // table.
            totalcount = int.Parse(p4.Value.ToString());
            // Returns the third result set. If the procedure yields fewer than three, the index
            // error is caught in the same way.
            return ds.Tables[2];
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
    public DataSet GetDataSet(string ProcName, SqlParameter[] parameters, int start, int maxRecord, string tableName)
    {
        try
        {
            DataSet ds = new DataSet();
            if (Connection.State == ConnectionState.Closed)
            {
                Connection.Open();
            }
            SqlDataAdapter da = new SqlDataAdapter();
            da.SelectCommand = BuilderQueryCommand(ProcName, parameters);

            // Fill skips the first start records and keeps at most maxRecord of them. For example,
            // start 20 with maxRecord 10 keeps records 21 to 30; earlier rows are still read, just
            // not kept.
            da.Fill(ds, start, maxRecord, tableName);

            return ds;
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
    ///  数据处理控制工厂方法->object
    /// </summary>
    /// <param name="procName"></param>
    /// <param name="parameters"></param>
    /// <returns></returns>
    public object GetObject(string storedProcName, SqlParameter[] parameters)
    {
        object obj = null;
        // Open sits outside the try, so a connection failure reaches the caller, while an error
        // from ExecuteScalar returns null.
        if (Connection.State == ConnectionState.Closed)
        {
            Connection.Open();
        }

        try
        {
            SqlCommand command = BuilderQueryCommand(storedProcName, parameters);
            // ExecuteScalar gives the first column of the first row, or null when no rows come
            // back.
            obj = command.ExecuteScalar();
            Connection.Close();
            return obj;
        }
        catch
        {
            return obj;
        }
        finally
        {
            Connection.Close();
        }
    }
    /// <summary>
    /// 依据ID,运行存储过程
    /// </summary>
    /// <param name="ProcName">存储过程名称</param>
    /// <param name="ID">主键</param>
    /// <returns></returns>
    public int RunProcByID(string ProcName, int id, string paraname)
    {
        try
        {
            // Builds one Int parameter under the given name and delegates to GetEffect, which
            // already returns 0 on failure and closes the connection.
            SqlParameter[] parameters = new SqlParameter[]{
				new SqlParameter(paraname	, SqlDbType.Int) };
            parameters[0].Value = id;

            return GetEffect(ProcName, parameters);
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
    /// 根据ID,修改某字段值
    /// </summary>
    /// <param name="ProcName">存储过程名称</param>
    /// <param name="keyValue">主键值</param>
    /// <param name="paraKeyName">主键参数</param>
    /// <param name="paraFieldName">参数字段</param>
    /// <param name="FieldValue">字段值</param>
    /// <param name="length">字段长度</param>
    /// <returns></returns>
    public int UpdateByID(string ProcName, int keyValue, string paraKeyName, string paraFieldName, string FieldValue, int length)
    {
        try
        {
            // The field value is sent as VarChar of the given length and the key as Int. For a
            // stored procedure they bind by name, not by array order.
            SqlParameter[] parameters = new SqlParameter[]{
				new SqlParameter(paraFieldName	, SqlDbType.VarChar	,length),
				new SqlParameter(paraKeyName	, SqlDbType.Int	) };
            parameters[0].Value = FieldValue;
            parameters[1].Value = keyValue;

            return GetEffect(ProcName, parameters);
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
    /// 设置查询的SQL语句,返回一个DataSet
    /// </summary>
    /// <param name="strSql"></param>
    /// <returns></returns>
    public DataSet RunSql(string strSql, string tableName)
    {
        try
        {
            DataSet ds = new DataSet();
            if (Connection.State == ConnectionState.Closed)
            {
                Connection.Open();
            }
            SqlDataAdapter da = new SqlDataAdapter();
            // Runs strSql as command text with no parameters.
            da.SelectCommand = new SqlCommand(strSql, Connection);
            da.Fill(ds, tableName);
            return ds;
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
    /// 执行 SQL 语句,增删改sql语句
    /// </summary>
    /// <param name="strSql">SQL 语句</param>
    /// <returns>返回受影响的行数</returns>
    public int RunSql(string strSql, out int effect)
    {
        effect = 0;
        if (Connection.State == ConnectionState.Closed)
        {
            Connection.Open();
        }
        // Open and BeginTransaction sit outside the try, so their failures reach the caller. Both
        // the return value and effect carry the affected-row count, which is 0 after a rollback.
        SqlTransaction tran = Connection.BeginTransaction();
        try
        {
            SqlCommand cmd = new SqlCommand(strSql, Connection);
            cmd.Transaction = tran;
            effect = cmd.ExecuteNonQuery();
            tran.Commit();
            return effect;
        }
        catch
        {
            tran.Rollback();
            Connection.Close();
            return effect;
        }
        finally
        {
            Connection.Close();
        }
    }
    /// <summary>
    /// 执行SQL语句,添加sal用。
    /// </summary>
    /// <param name="strSql"></param>
    /// <param name="pk"></param>
    /// <returns></returns>
    public int RunInsertSql(string strSql, out int pk)
    {
        pk = 0;

        if (Connection.State == ConnectionState.Closed)
        {
            Connection.Open();
        }
        SqlTransaction tran = Connection.BeginTransaction();
        try
        {
            SqlCommand cmd = new SqlCommand(strSql, Connection);
            cmd.Transaction = tran;
            // The row count stored in pk here is kept only until the identity query below
            // overwrites it.
            pk = cmd.ExecuteNonQuery();
            tran.Commit();
            // Reuses the command on the still-open connection to read @@IDENTITY, the last
            // identity value generated in this session, and returns it converted to int.
            cmd.CommandText = "SELECT @@IDENTITY";
            pk = Convert.ToInt32(cmd.ExecuteScalar());
            return pk;
        }
        catch
        {
            tran.Rollback();
            Connection.Close();
            return pk;
        }
        finally
        {
            Connection.Close();
        }
    }

    /// <summary>
    /// 设置查询的SQL语句,返回datarst
    /// </summary>
    /// <param name="strSql"></param>
    /// <returns></returns>
    public SqlDataReader RunSql(string strsql)
    {
        if (Connection.State == ConnectionState.Closed)
        {
            Connection.Open();
        }
        try
        {
            SqlCommand cmd = new SqlCommand(strsql, Connection);
            // On success the connection stays open until the caller closes the returned reader. On
            // failure it is closed here and null is returned.
            return cmd.ExecuteReader(CommandBehavior.CloseConnection);
        }
        catch
        {
            Connection.Close();
            return null;
        }
    }

    /// <summary>
    /// 设置查询的SQL语句,返回object
    /// </summary>
    /// <param name="strSql"></param>
    /// <returns></returns>
    public object GetObjectByRunSQL(string strsql)
    {
        // Works like GetObject but for plain SQL text: open errors reach the caller, and query
        // errors return null.
        if (Connection.State == ConnectionState.Closed)
        {
            Connection.Open();
        }

        object obj = null;

        try
        {
            SqlCommand cmd = new SqlCommand(strsql, Connection);
            obj = cmd.ExecuteScalar();
            Connection.Close();
            return obj;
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
