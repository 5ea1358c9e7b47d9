/*
 * Stores and reads rows of SR_RepairCoefficient, each holding a days-from-contract value with a
 * coefficient and a house-count rate. The entity-based Insert and Update use parameterized SQL and
 * stamp the current user. The Hashtable overloads build column lists and literal values as text.
 * Reads load rows through Get or the paged procedure and map each DataRow to a
 * RepairCoefficientEntity with ConvertEntity, which tolerates NULL columns. Delete accepts either
 * a comma-separated ID string filtered by ToIdList or a single long.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Linq;
using System.Data.SqlClient;
using COSystemLib.Base;

namespace ServiceLib.RepairManagement
{

    public class RepairCoefficient
    {
        // <summary>
        // 新增记录
        // </summary>
        public ReturnCode Insert(RepairCoefficientEntity repairCoefficient, out long id)
        {
            // The entity's ID, NCID and update fields are ignored here; CreateDate comes from the
            // server's getdate().
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@DaysFromContract", SqlDbType.Int, 4, repairCoefficient.DaysFromContract);
            parameterList.addParameter("@Coefficient", SqlDbType.Decimal, 9, repairCoefficient.Coefficient);
            parameterList.addParameter("@HouseCountRate", SqlDbType.Decimal, 9, repairCoefficient.HouseCountRate);
            parameterList.addParameter("@CreateUserID", SqlDbType.BigInt, 8, COSystemLib.Ado.SystemUsers.UserID);

            StringBuilder sb = new StringBuilder();
            sb.AppendLine("Insert into  SR_RepairCoefficient(DaysFromContract,Coefficient,HouseCountRate,CreateUserID,CreateDate)");
            sb.AppendLine("     values(@DaysFromContract,@Coefficient,@HouseCountRate,@CreateUserID,getdate())");
            // SCOPE_IDENTITY() in the same batch returns the identity created by this insert, so
            // id becomes the new row's key; it is 0 when no row comes back.
            sb.AppendLine("select SCOPE_IDENTITY()");
            DataTable dataTableResult = new DataTable();
            ReturnCode rc = COSystemLib.DataSource.Query(sb.ToString(), parameterList, dataTableResult);
            if (dataTableResult.Rows.Count > 0)
            {
                id = PublicFuction.CNullToInt64(dataTableResult.Rows[0][0]);
            }
            else
            {
                id = 0;
            }

            return rc;
        }

        /// <summary>
        /// 修改记录
        /// </summary>
        public ReturnCode Update(RepairCoefficientEntity repairCoefficient)
        {
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@ID", SqlDbType.BigInt, 8, repairCoefficient.ID);
            parameterList.addParameter("@DaysFromContract", SqlDbType.Int, 4, repairCoefficient.DaysFromContract);
            parameterList.addParameter("@Coefficient", SqlDbType.Decimal, 9, repairCoefficient.Coefficient);
            parameterList.addParameter("@HouseCountRate", SqlDbType.Decimal, 9, repairCoefficient.HouseCountRate);
            parameterList.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, COSystemLib.Ado.SystemUsers.UserID);

            StringBuilder sb = new StringBuilder();
            // Only the three value columns and the update stamp change; CreateUserID and
            // CreateDate keep their stored values, and an ID with no row updates nothing.
            sb.AppendLine("Update SR_RepairCoefficient set DaysFromContract=@DaysFromContract,Coefficient=@Coefficient,HouseCountRate=@HouseCountRate,UpdateUserID=@UpdateUserID,UpdateDate=getdate()");
            sb.AppendLine("where ID=@ID");
            ReturnCode rc = COSystemLib.DataSource.Execute(sb.ToString(), parameterList);
            return rc;
        }

        /// <summary>
        /// 删除记录
        /// </summary>
        public ReturnCode Delete(string ids)
        {
            ReturnCode rc = new ReturnCode();
            // Non-numeric entries are dropped first; an input with no numeric entry leaves in()
            // empty and the statement fails at the database.
            rc = COSystemLib.DataSource.Execute("Delete from SR_RepairCoefficient where id in(" + ToIdList(ids) + ")");
            return rc;
        }

        public ReturnCode Delete(long id)
        {
            // Routes a single ID through the string overload, so both overloads share the same
            // filtering.
            return Delete(id.ToString());
        }

        public RepairCoefficientEntity GetEntity(long id)
        {
            // The ID must exist: with no matching row, Rows[0] throws instead of returning null.
            DataTable dataTable = Get(id);
            return ConvertEntity(dataTable.Rows[0]);
        }

        public List<RepairCoefficientEntity> GetListByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // Row order follows the procedure's paging and orderby, and ConvertEntity maps each
            // row.
            DataTable dataTable = GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
            List<RepairCoefficientEntity> list = new List<RepairCoefficientEntity>();
            RepairCoefficientEntity repairCoefficient;
            foreach (DataRow dr in dataTable.Rows)
            {
                repairCoefficient = ConvertEntity(dr);
                list.Add(repairCoefficient);
            }
            return list;
        }

        /// <summary>
        /// 新增记录
        /// </summary>
        public ReturnCode Insert(Hashtable ht, out long id)
        {
            IDictionaryEnumerator myEnumerator = ht.GetEnumerator();

            StringBuilder sql = new StringBuilder();
            StringBuilder sqlName = new StringBuilder();
            StringBuilder sqlValue = new StringBuilder();

            // Key and value are appended in the same pass, so the column and value lists stay
            // aligned even though Hashtable order is not fixed. For example, Coefficient="1.5" and
            // NCID="" give ([Coefficient],[NCID]) values ('1.5',Null), in whatever order the table
            // yields them.
            while (myEnumerator.MoveNext())
            {
                // Spaces are removed from the key and ] is doubled inside the brackets; each entry
                // ends with a comma that the Substring below cuts off.
                sqlName.Append("[" + PublicFuction.CStrToSqlStr(myEnumerator.Key.ToString()).Replace(" ", "").Replace("]", "]]") + "],");
                // Only an exactly empty value becomes NULL; a whitespace-only value is stored as a
                // quoted string, whereas Update(Hashtable) trims before this check.
                if (!myEnumerator.Value.ToString().Equals(""))
                {
                    sqlValue.Append("'" + PublicFuction.CStrToSqlStr(myEnumerator.Value.ToString()) + "',");
                }
                else
                {
                    sqlValue.Append("Null,");
                }
            }
            // An empty table produces no SQL, so the query below fails and id falls back to 0.
            if (sqlName.Length > 0)
            {
                sql.AppendLine("Insert into SR_RepairCoefficient ");
                sql.AppendLine("(");
                sql.AppendLine(sqlName.ToString().Substring(0, sqlName.ToString().Length - 1));
                sql.AppendLine(")");
                sql.AppendLine("values");
                sql.AppendLine("(");
                sql.AppendLine(sqlValue.ToString().Substring(0, sqlValue.ToString().Length - 1));
                sql.AppendLine(")");
                sql.AppendLine("select SCOPE_IDENTITY()");
            }
            DataTable dt = new DataTable();
            ReturnCode rc = COSystemLib.DataSource.Query(sql.ToString(), null, dt);
            // id is 0 when the query returns no row.
            id = dt.Rows.Count > 0 ? PublicFuction.CNullToInt64(dt.Rows[0][0]) : 0;
            return rc;
        }

        /// <summary>
        /// 修改记录
        /// </summary>
        public ReturnCode Update(Hashtable ht, long id)
        {
            StringBuilder sql = new StringBuilder();
            IDictionaryEnumerator myEnumerator = ht.GetEnumerator();
            sql.AppendLine("Update SR_RepairCoefficient Set");
            // i only marks the first pair: it is 1 for the first key and then moves to 2, so every
            // later pair is preceded by a comma.
            int i = 1;
            while (myEnumerator.MoveNext())
            {
                if (i > 1)
                {
                    sql.Append(",");
                }
                else
                {
                    i++;
                }

                sql.Append("[" + myEnumerator.Key.ToString().Replace("]", "]]") + "]=");
                // Values that are empty or whitespace after trimming become NULL; other values are
                // quoted with their single quotes doubled, and the stored text keeps its original
                // spacing.
                if (!myEnumerator.Value.ToString().Trim().Equals(""))
                {
                    sql.Append("'" + myEnumerator.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    sql.Append("Null");
                }
            }

            if (sql.Length > 0)
            {
                // The WHERE clause uses the numeric id, so only that row changes.
                sql.AppendLine(" where ID=" + id);
            }
            ReturnCode rc = COSystemLib.DataSource.Execute(sql.ToString());
            return rc;
        }

        private DataTable Get(long id)
        {
            StringBuilder sb = new StringBuilder();
            // System_Users is joined twice, once for the creator and once for the last editor; the
            // left joins keep the row when either user is missing and leave that name NULL.
            sb.AppendLine("select a.*,a4.UserName as CreateUserName,a6.UserName as UpdateUserName from SR_RepairCoefficient a with(nolock) ");
            sb.AppendLine("          left join System_Users a4 with(nolock) on a.CreateUserID=a4.UserID ");
            sb.AppendLine("          left join System_Users a6 with(nolock) on a.UpdateUserID=a6.UserID ");
            sb.AppendLine("where a.Id=" + id);
            DataTable dataTable = new DataTable();
            COSystemLib.DataSource.Query(sb.ToString(), null, dataTable);
            return dataTable;
        }

        private RepairCoefficientEntity ConvertEntity(DataRow dr)
        {
            RepairCoefficientEntity repairCoefficient = new RepairCoefficientEntity();
            // A NULL column reads as an empty string, so each check leaves the entity's default (0
            // or DateTime.MinValue) instead of failing in Parse; the name columns are copied
            // directly and become "" for NULL.
            if (dr["ID"].ToString() != "")
            {
                repairCoefficient.ID = long.Parse(dr["ID"].ToString());
            }
            if (dr["DaysFromContract"].ToString() != "")
            {
                repairCoefficient.DaysFromContract = int.Parse(dr["DaysFromContract"].ToString());
            }
            if (dr["Coefficient"].ToString() != "")
            {
                repairCoefficient.Coefficient = decimal.Parse(dr["Coefficient"].ToString());
            }
            if (dr["HouseCountRate"].ToString() != "")
            {
                repairCoefficient.HouseCountRate = decimal.Parse(dr["HouseCountRate"].ToString());
            }
            if (dr["CreateUserID"].ToString() != "")
            {
                repairCoefficient.CreateUserID = long.Parse(dr["CreateUserID"].ToString());
            }
            repairCoefficient.CreateUserName = dr["CreateUserName"].ToString();
            if (dr["CreateDate"].ToString() != "")
            {
                repairCoefficient.CreateDate = DateTime.Parse(dr["CreateDate"].ToString());
            }
            if (dr["UpdateUserID"].ToString() != "")
            {
                repairCoefficient.UpdateUserID = long.Parse(dr["UpdateUserID"].ToString());
            }
            repairCoefficient.UpdateUserName = dr["UpdateUserName"].ToString();
            if (dr["UpdateDate"].ToString() != "")
            {
                repairCoefficient.UpdateDate = DateTime.Parse(dr["UpdateDate"].ToString());
            }
            // NCID is read by column name, so the row must contain that column or the indexer
            // throws.
            repairCoefficient.NCID = dr["NCID"].ToString();
            return repairCoefficient;
        }

        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // The procedure returns the page as table 0 and the total row count as a one-cell
            // table 1.
            ParameterList pl = new ParameterList();
            pl.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            pl.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            pl.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            pl.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            DataSet ds = new DataSet();
            ReturnCode rc = COSystemLib.DataSource.RunProc("SR_RepairCoefficient_GetByQuery", pl, ds);
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        /// <summary>
        /// 分页查询
        /// </summary>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            // Discards the total count for callers that only need the page.
            int totalCount = 0;
            return GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
        }

        /// <summary>
        /// 取得结果集总记录数
        /// </summary>
        private int GetByQueryCount(string condition)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            DataSet ds = new DataSet();
            // Counts rows for the same condition string without fetching a page; the count is the
            // first cell of the first table returned.
            ReturnCode rc = COSystemLib.DataSource.RunProc("SR_RepairCoefficient_GetByQueryCount", pl, ds);
            return PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
        }

        private static string ToIdList(string ids)
        {
            // Same ID filter as the other repair classes: only comma-separated parts that parse as
            // long survive.
            List<string> list = new List<string>();
            if (!string.IsNullOrEmpty(ids))
            {
                foreach (string item in ids.Split(','))
                {
                    long value;
                    if (long.TryParse(item.Trim().Trim('\''), out value))
                        list.Add(value.ToString());
                }
            }
            return string.Join(",", list.ToArray());
        }
    }
}
