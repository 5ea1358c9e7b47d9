/*
 * Inserts, updates and reads rows of the rectification detail table. It uses the same
 * Hashtable-to-SQL steps as the sheet class. Its paging helpers are private, call stored
 * procedures and are used only by each other.
 */
using System;
using System.Linq;
using System.Data;
using System.Text;
using COSystemLib;
using COSystemLib.Base;

namespace WyglClass.Quality
{
    /// <summary>
    /// 整改单明细表
    /// </summary>
    public class QualityReCheckDetail
    {
        /// <summary>
        /// Builds the same Insert plus SCOPE_IDENTITY batch as the sheet class. Here id is taken
        /// whenever the result has a row, whatever Code says, and it is 0 otherwise.
        /// </summary>
        public COSystemLib.Base.ReturnCode Insert(System.Collections.Hashtable ht, out long id)
        {
            System.Collections.IDictionaryEnumerator htenum = ht.GetEnumerator();
            StringBuilder sql = new StringBuilder();
            StringBuilder _field = new StringBuilder();
            StringBuilder _values = new StringBuilder();

            while (htenum.MoveNext())
            {
                _field.Append("[" + COSystemLib.Base.PublicFuction.CStrToSqlStr(htenum.Key.ToString()).Replace(" ", "") + "],");
                if (!htenum.Value.ToString().Equals(""))
                {
                    _values.Append("'" + COSystemLib.Base.PublicFuction.CStrToSqlStr(htenum.Value.ToString()) + "',");
                }
                else
                {
                    _values.Append("Null,");
                }
            }
            if (_field.Length > 0)
            {
                sql.AppendLine("Insert into Quality_QualityReCheckDetail ");
                sql.AppendLine("(");
                sql.AppendLine(_field.ToString().Substring(0, _field.ToString().Length - 1));
                sql.AppendLine(")");
                sql.AppendLine("values");
                sql.AppendLine("(");
                sql.AppendLine(_values.ToString().Substring(0, _values.ToString().Length - 1));
                sql.AppendLine(")");

                sql.AppendLine("select SCOPE_IDENTITY()");

            }
            DataTable dt=new DataTable();
            ReturnCode rtn=  DataSource.Query(sql.ToString(), null, dt);
            if (dt.Rows.Count > 0)
            {
                id=PublicFuction.CNullToInt64(dt.Rows[0][0]);
            }
            else
            {
                id= 0;
            }
            return rtn;
        }

        /// <summary>
        /// Works like the sheet Update: quotes are doubled, and empty or whitespace values become
        /// Null.
        /// </summary>
        public COSystemLib.Base.ReturnCode Update(System.Collections.Hashtable ht, long id, string appendSql)
        {
            StringBuilder sql = new StringBuilder();
            System.Collections.IDictionaryEnumerator htenum = ht.GetEnumerator();
            sql.AppendLine("Update Quality_QualityReCheckDetail Set");

            int ic = 1;
            while (htenum.MoveNext())
            {
                if (ic > 1)
                {
                    sql.Append(",");
                }
                else
                {
                    ic++;
                }

                sql.Append("[" + htenum.Key.ToString() + "]=");

                if (!htenum.Value.ToString().Trim().Equals(""))
                {
                    sql.Append("'" + htenum.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    sql.Append("Null");
                }
            }
            string _where = string.Empty;

            if (sql.Length > 0)
            {
                sql.AppendLine(" where ID=" + id);

            }
            // appendSql is added after the ID filter and runs in the same batch as the update. It
            // must be complete SQL or empty.
            sql.AppendLine(appendSql);
            COSystemLib.Base.ReturnCode rtn = COSystemLib.DataSource.Execute(sql.ToString(), null);
            return rtn;
        }

        /// <summary>
        /// 获取指定信息
        /// </summary>
        public DataTable Get(long id)
        {
            StringBuilder sql = new StringBuilder();
            sql.AppendLine("select a.* from Quality_QualityReCheckDetail a with(nolock) ");
            sql.AppendLine("where a.Id=" + id);
            DataTable dt = new DataTable();
            DataSource.Query(sql.ToString(), null, dt);
            return dt;
        }

        /// <summary>
        /// 参数1，每页显示多少条记录，参数2，当前是第几页显示，参数3，查询条件，参数4，排序
        /// 参数5：数据总行数
        /// </summary>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            ParameterList parm = new ParameterList();
            parm.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            parm.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            parm.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            parm.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            DataSet dt = new DataSet();
            ReturnCode rc = DataSource.RunProc("Quality_QualityReCheckDetail_GetByQuery", parm, dt);
            totalCount = PublicFuction.CNullToInt(dt.Tables[1].Rows[0][0]);
            return dt.Tables[0];
        }


        /// <summary>
        /// Calls the five-argument overload and discards the total.
        /// </summary>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            int count = 0;
            DataTable dt = GetByQuery(pageSize, currentPage, condition, orderby, out count);
            return dt;
        }

        /// <summary>
        /// Reads the count from the first cell of the procedure's first result table.
        /// </summary>
        private int GetByQueryCount(string condition)
        {
            ParameterList parm = new ParameterList();
            parm.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            DataSet dt = new DataSet();
            ReturnCode rc = DataSource.RunProc("Quality_QualityReCheckDetail_GetByQueryCount", parm, dt);
            return PublicFuction.CNullToInt(dt.Tables[0].Rows[0][0]);

        }
       
    }
}
