using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using COSystemLib.Base;

namespace COSystemLib.Ado
{
    /// <summary>The settings and code lists of System_ParamValue, by type and value.</summary>
    public class SystemParamValue
    {
        /// <summary>The rows of a type as SystemParamType.getValues fills them (one table).</summary>
        public DataSet Data { get; set; }

        private const string NameSql = "select ParamValueName from System_ParamValue where ParamTypeID = @ParamTypeID and ParamValue = @ParamValue";

        private static ParameterList NameParameters(string paramTypeId, string paramValue)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ParamTypeID", SqlDbType.VarChar, 50, paramTypeId);
            pl.addParameter("@ParamValue", SqlDbType.VarChar, 50, paramValue);
            return pl;
        }

        private static string FirstCell(DataTable dt)
        {
            return dt.Rows.Count > 0 ? PublicFuction.CNullToStr(dt.Rows[0][0]) : string.Empty;
        }

        private const string ValueSql = "select ParamValue from System_ParamValue where ParamTypeID = @ParamTypeID and ParamValueID = @ParamValueID";

        private static ParameterList ValueParameters(string paramTypeId, string paramValueId)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ParamTypeID", SqlDbType.VarChar, 50, paramTypeId);
            pl.addParameter("@ParamValueID", SqlDbType.VarChar, 50, paramValueId);
            return pl;
        }

        /// <summary>The setting a type holds under an item id (ParamValueID); empty where there is none.</summary>
        public string getParamValue(string paramTypeId, string paramValueId)
        {
            DataTable dt = new DataTable();
            DataSource.Query(ValueSql, ValueParameters(paramTypeId, paramValueId), dt);
            return FirstCell(dt);
        }

        public string getParamValue(SqlConnection connection, string paramTypeId, string paramValueId)
        {
            DataTable dt = new DataTable();
            DataSource.Query(connection, ValueSql, ValueParameters(paramTypeId, paramValueId), dt);
            return FirstCell(dt);
        }

        /// <summary>All the values of a type, in their order.</summary>
        public DataTable queryParam(long paramTypeId)
        {
            return RowsOfType(paramTypeId.ToString());
        }

        /// <summary>The values of a type, all columns, in the order of ParamValueID.</summary>
        public DataTable queryParam(int paramTypeId)
        {
            return RowsOfType(paramTypeId.ToString());
        }
    

        /// <summary>Stores the setting a type holds under an item id (ParamValueID), which getParamValue reads back.</summary>
        public ReturnCode SetParamValue(int paramTypeId, int paramValueId, string paramValue)
        {
            ParameterList pl = ValueParameters(paramTypeId.ToString(), paramValueId.ToString());
            pl.addParameter("@ParamValue", SqlDbType.NVarChar, 500, paramValue);
            return DataSource.Execute("update System_ParamValue set ParamValue = @ParamValue where ParamTypeID = @ParamTypeID and ParamValueID = @ParamValueID", pl);
        }
    

        private static DataTable RowsOfType(string paramTypeId)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ParamTypeID", SqlDbType.VarChar, 50, paramTypeId);
            DataTable dt = new DataTable();
            DataSource.Query("select * from System_ParamValue where ParamTypeID = @ParamTypeID order by ParamValueID", pl, dt);
            return dt;
        }

        /// <summary>The rows that the given condition (" And ...") picks.</summary>
        public DataTable queryParam(string condition)
        {
            DataTable dt = new DataTable();
            DataSource.Query("select * from System_ParamValue where 1=1 " + condition, dt);
            return dt;
        }

        /// <summary>The rows (ParamValueID, ParamValueName, ParamValue) of a type.</summary>
        public DataTable GetParamValueName(string paramTypeId)
        {
            return RowsOfType(paramTypeId);
        }

        /// <summary>The ParamValue of the item with the given ParamValueID of a type; empty where there is none.</summary>
        public string GetParamValue(long paramTypeId, int paramValueId)
        {
            return getParamValue(paramTypeId.ToString(), paramValueId.ToString());
        }

        /// <summary>The ParamValue of the item of a type set for a project (PrecinctID) under the given ParamValueName; empty where there is none.</summary>
        public string GetParamValue(long paramTypeId, string precinctId, string paramValueName)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ParamTypeID", SqlDbType.VarChar, 50, paramTypeId.ToString());
            pl.addParameter("@PrecinctID", SqlDbType.VarChar, 50, precinctId);
            pl.addParameter("@ParamValueName", SqlDbType.NVarChar, 200, paramValueName);
            DataTable dt = new DataTable();
            DataSource.Query("select ParamValue from System_ParamValue where ParamTypeID = @ParamTypeID and PrecinctID = @PrecinctID and ParamValueName = @ParamValueName", pl, dt);
            return FirstCell(dt);
        }

        /// <summary>The highest ParamValueID of a type, 0 where it has none.</summary>
        public long getMaxBusinessId(string paramTypeId)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ParamTypeID", SqlDbType.VarChar, 50, paramTypeId);
            DataTable dt = new DataTable();
            DataSource.Query("select isnull(max(ParamValueID), 0) from System_ParamValue where ParamTypeID = @ParamTypeID", pl, dt);
            return dt.Rows.Count > 0 ? PublicFuction.CNullToInt64(dt.Rows[0][0]) : 0;
        }

        /// <summary>The ParamValueID of the item of a type with the given name, 0 where there is none.</summary>
        public int GetParamValueByName(int paramTypeId, string paramValueName)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ParamTypeID", SqlDbType.VarChar, 50, paramTypeId.ToString());
            pl.addParameter("@ParamValueName", SqlDbType.NVarChar, 500, paramValueName);
            DataTable dt = new DataTable();
            DataSource.Query("select ParamValueID from System_ParamValue where ParamTypeID = @ParamTypeID and ParamValueName = @ParamValueName", pl, dt);
            return dt.Rows.Count > 0 ? PublicFuction.CNullToInt(dt.Rows[0][0]) : 0;
        }

        /// <summary>Adds an item to a type; answers the rows written (the failure code where the database fails).</summary>
        public long add2(string paramTypeId, string paramValueName, string paramValueId, string paramValue)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ParamTypeID", SqlDbType.VarChar, 50, paramTypeId);
            pl.addParameter("@ParamValueID", SqlDbType.Int, 4, PublicFuction.CNullToInt(paramValueId));
            pl.addParameter("@ParamValueName", SqlDbType.NVarChar, 500, paramValueName);
            pl.addParameter("@ParamValue", SqlDbType.VarChar, 50, paramValue);
            return DataSource.Execute("insert into System_ParamValue (ParamTypeID, ParamValueID, ParamValueName, ParamValue) values (@ParamTypeID, @ParamValueID, @ParamValueName, @ParamValue)", pl).Code;
        }
    

        /// <summary>The name set for a value of a type; empty where there is none.</summary>
        public string getParamValueName(string paramTypeId, string paramValue)
        {
            DataTable dt = new DataTable();
            DataSource.Query(NameSql, NameParameters(paramTypeId, paramValue), dt);
            return FirstCell(dt);
        }

        public string getParamValueName(string paramTypeId, int paramValue)
        {
            return getParamValueName(paramTypeId, paramValue.ToString());
        }

        /// <summary>The rows, all columns, that the given condition (" and ...") picks.</summary>
        public DataTable selectParamAll(string condition)
        {
            DataTable dt = new DataTable();
            DataSource.Query("select * from System_ParamValue WITH(NOLOCK) where 1=1 " + condition, dt);
            return dt;
        }

        /// <summary>As selectParamAll.</summary>
        public DataTable selectParam(string condition)
        {
            return selectParamAll(condition);
        }

        /// <summary>The partition databases a service may be registered on (SubDBconfingID: the DBID of Wygl_System_SubConnConfig).</summary>
        public DataTable GetParamValueConfig()
        {
            DataTable dt = new DataTable();
            DataSource.Query("select DBID as SubDBconfingID from Wygl_System_SubConnConfig WITH(NOLOCK) order by DBID", dt);
            return dt;
        }

        /// <summary>The values of a type that the HR system's ID (EHRID) names, narrowed by the name where one is given.</summary>
        public DataTable QueryByEHRID(string paramTypeId, string paramValueName, string ehrId)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ParamTypeID", SqlDbType.VarChar, 50, paramTypeId);
            pl.addParameter("@EHRID", SqlDbType.VarChar, 100, ehrId);
            pl.addParameter("@ParamValueName", SqlDbType.NVarChar, 500, paramValueName ?? string.Empty);
            DataTable dt = new DataTable();
            DataSource.Query("select * from System_ParamValue WITH(NOLOCK) where ParamTypeID = @ParamTypeID and EHRID = @EHRID and (@ParamValueName = '' or ParamValueName = @ParamValueName)", pl, dt);
            return dt;
        }

        /// <summary>Adds a row with the given columns (key: column name, value: its value).</summary>
        public ReturnCode add(Hashtable columns)
        {
            ParameterList pl = new ParameterList();
            List<string> names = new List<string>();
            foreach (DictionaryEntry column in columns)
            {
                names.Add(column.Key.ToString());
                pl.addParameter("@" + column.Key, column.Value);
            }
            return DataSource.Execute("insert into System_ParamValue (" + string.Join(",", names) + ") values (@" + string.Join(",@", names) + ")", pl);
        }

        /// <summary>Sets the given columns (key: column name, value: its value) of the row with the given ID.</summary>
        public ReturnCode update(Hashtable columns, long id)
        {
            ParameterList pl = new ParameterList();
            List<string> sets = new List<string>();
            foreach (DictionaryEntry column in columns)
            {
                sets.Add(column.Key + "=@" + column.Key);
                pl.addParameter("@" + column.Key, column.Value);
            }
            pl.addParameter("@ID__", SqlDbType.BigInt, 0, id);
            return DataSource.Execute("update System_ParamValue set " + string.Join(",", sets) + " where ID=@ID__", pl);
        }
    

        /// <summary>The values of a type (its id as text), all columns, in the order of ParamValueID.</summary>
        public DataTable findByType(string paramTypeId)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ParamTypeID", SqlDbType.VarChar, 50, paramTypeId);
            DataTable dt = new DataTable();
            DataSource.Query("select * from System_ParamValue WITH(NOLOCK) where ParamTypeID = @ParamTypeID order by ParamValueID", pl, dt);
            return dt;
        }
    }
}
