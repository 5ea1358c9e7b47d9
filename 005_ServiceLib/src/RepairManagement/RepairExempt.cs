/*
 * Stores and reads SR_RepairExempt rows, each tying a house to a precinct and to the users and
 * times that created or changed it. Writes come in three forms. The typed Insert and Update derive
 * PrecinctID from the house inside the same SQL batch, the Hashtable Insert and Update build their
 * column lists from key/value pairs, and Save calls the SR_RepairExempt_Save procedure. Reads go
 * through Get for one row or the SR_RepairExempt_GetByQuery procedure for a page, and
 * ConvertEntity maps either result into RepairExemptEntity, so each read query must supply every
 * column it indexes.
 */
using System;
using System.Data;
using System.Text;
using System.Collections;
using COSystemLib;
using COSystemLib.Base;
using System.Data.SqlClient;
using System.Collections.Generic;
using COSystemLib.Ado;
namespace ServiceLib.RepairManagement
{
	public class RepairExempt
	{
        /// <summary>
        /// Inserts one row and returns the new identity through id; only HouseID comes from the
        /// entity, while PrecinctID, the creator and the date are filled in by the batch.
        /// </summary>
        public ReturnCode Insert(RepairExemptEntity repairExempt, out long id)
        {
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@HouseID", SqlDbType.BigInt, 8, repairExempt.HouseID);   
            parameterList.addParameter("@CreateUserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
          
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("declare @PrecinctID BIGINT");
            // PrecinctID is taken from the house's AncestorID through the database function with
            // separator '|' and index 3; if no CRM_HouseInfo row has @HouseID, the select assigns
            // nothing and @PrecinctID stays NULL.
            sb.AppendLine("select @PrecinctID=dbo.Get_StrArrayStrOfIndex(a.AncestorID,'|',3) from CRM_HouseInfo a where a.ID=@HouseID");

            sb.AppendLine("Insert into  SR_RepairExempt(PrecinctID,HouseID,CreateUserID,CreateDate)");
            sb.AppendLine("     values(@PrecinctID,@HouseID,@CreateUserID,GETDATE())");
            // SCOPE_IDENTITY gives the identity made by the insert in this batch, so the query
            // yields a one-cell table that is read as the new id.
            sb.AppendLine("select SCOPE_IDENTITY()");

            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.Query(sb.ToString(), parameterList, dt);
            // id falls back to 0 when no result row comes back; rc is returned as DataSource.Query
            // gave it.
            if (dt.Rows.Count > 0)
            {
                id = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            }
            else
            {
                id = 0;
            }
            return rc;
        }
        /// <summary>
        /// Rewrites HouseID for the row with the entity's ID and recomputes PrecinctID from that
        /// house in the same batch, so PrecinctID follows the new house; the creator columns are
        /// not touched.
        /// </summary>
        public ReturnCode Update(RepairExemptEntity repairExempt)
        {
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@ID", SqlDbType.BigInt, 8, repairExempt.ID);
            parameterList.addParameter("@HouseID", SqlDbType.BigInt, 8, repairExempt.HouseID);
            parameterList.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, SystemUsers.UserID);

            StringBuilder sb = new StringBuilder();
            sb.AppendLine("declare @PrecinctID BIGINT");
            sb.AppendLine("select @PrecinctID=dbo.Get_StrArrayStrOfIndex(a.AncestorID,'|',3) from CRM_HouseInfo a where a.ID=@HouseID");

            sb.AppendLine("Update SR_RepairExempt set PrecinctID=@PrecinctID,HouseID=@HouseID,UpdateUserID=@UpdateUserID,UpdateDate=GETDATE()");
            sb.AppendLine("where ID=@ID");
            ReturnCode rc = DataSource.Execute(sb.ToString(), parameterList);
            return rc;
        }

        /// <summary>
        /// 通过此方法可以插入一个户
        /// </summary>
        /// <param name="HouseID">户的ID</param>
        /// <param name="Type">1表示整户</param>
        public ReturnCode Save(string HouseID, int Type, out long id)
        {
            DataTable dt = new DataTable();
            ParameterList parameterList = new ParameterList();
            // The house id string is passed as NVarChar under the name @HouseIDs, and the
            // procedure's first result cell becomes id, or 0 when it returns no row.
            parameterList.addParameter("@HouseIDs", SqlDbType.NVarChar, 0, HouseID);
            parameterList.addParameter("@HouseType", SqlDbType.Int, 8, Type);
            parameterList.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            ReturnCode rc = DataSource.RunProc("SR_RepairExempt_Save", parameterList, dt);
            if (dt.Rows.Count > 0)
            {
                id = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            }
            else
            {
                id = 0;
            }
            return rc;
        }

        /// <summary>
        /// 通过此方法可以删除多条
        /// </summary>
        /// <param name="ids">用逗号分隔连接的字符串</param>
        public ReturnCode Delete(string ids)
        {
            StringBuilder safeIds = new StringBuilder();
            // Each comma-separated part is trimmed and kept only if it parses as a long, and a
            // null ids is treated as empty; for "12, x,34" the list becomes "12,34".
            foreach (string part in (ids ?? string.Empty).Split(','))
            {
                long value;
                if (long.TryParse(part.Trim(), out value))
                {
                    // A comma goes in front of every kept value after the first, so skipped parts
                    // leave no empty slots such as "12,,34".
                    if (safeIds.Length > 0)
                    {
                        safeIds.Append(",");
                    }
                    safeIds.Append(value);
                }
            }
            ReturnCode rc = new ReturnCode();
            // Only the rebuilt list of numbers is concatenated into the statement; if no part
            // parsed, the IN list is empty.
            rc = DataSource.Execute("Delete from SR_RepairExempt where id in(" + safeIds.ToString() + ")", null);
            return rc;
        }
        public ReturnCode Delete(long id)
        {
            // A single id goes through the same parsing path as a one-item list.
            return Delete(id.ToString());
        }
        public RepairExemptEntity GetEntity(long id)
        {
            DataTable dt = Get(id);
            // Takes the first row that Get returns; the ID must exist, because with no row Rows[0]
            // throws instead of returning null.
            RepairExemptEntity entity = ConvertEntity(dt.Rows[0]);
            return entity;

        }
        /// <summary>
        /// Maps each row of the current page to an entity; the procedure's rows must carry every
        /// column ConvertEntity reads, such as NCID, PrecinctName and HouseName, or the DataRow
        /// indexer throws.
        /// </summary>
        public List<RepairExemptEntity> GetListByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            DataTable dt = GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
            List<RepairExemptEntity> list = new List<RepairExemptEntity>();
            RepairExemptEntity entity;
            foreach (DataRow dr in dt.Rows)
            {
                entity = ConvertEntity(dr);
                list.Add(entity);
            }
            return list;
        }
        /// <summary>
        /// Same as the overload above, with HouseIDs also passed to the procedure.
        /// </summary>
        public List<RepairExemptEntity> GetListByQuery(int pageSize, int currentPage, string condition, string HouseIDs, string orderby, out int totalCount)
        {
            DataTable dt = GetByQuery(pageSize, currentPage, condition, HouseIDs,orderby, out totalCount);
            List<RepairExemptEntity> list = new List<RepairExemptEntity>();
            RepairExemptEntity entity;
            foreach (DataRow dr in dt.Rows)
            {
                entity = ConvertEntity(dr);
                list.Add(entity);
            }
            return list;
        }
        public ReturnCode Insert(Hashtable ht, out long id)
        {
            // Column and value lists are filled in the same loop over one enumerator, so the nth
            // column lines up with the nth value even though Hashtable order is not fixed.
            IDictionaryEnumerator e = ht.GetEnumerator();
            StringBuilder sb = new StringBuilder();
            StringBuilder sb_Column = new StringBuilder();
            StringBuilder sb_Value = new StringBuilder();
            while (e.MoveNext())
            {
                // After CStrToSqlStr, spaces are removed and the name is bracket-quoted; a key
                // "House ID" that CStrToSqlStr leaves unchanged becomes [HouseID].
                sb_Column.Append(QuoteColumnName(PublicFuction.CStrToSqlStr(e.Key.ToString()).Replace(" ", "")) + ",");
                // An empty string value is written as SQL Null; any other value is quoted as a
                // string literal after CStrToSqlStr and left to SQL Server's implicit conversion
                // to the column type.
                if (!e.Value.ToString().Equals(""))
                {
                    sb_Value.Append("'" + PublicFuction.CStrToSqlStr(e.Value.ToString()) + "',");
                }
                else
                {
                    sb_Value.Append("Null,");
                }
            }
            if (sb_Column.Length > 0)
            {
                sb.AppendLine("Insert into SR_RepairExempt ");
                sb.AppendLine("(");
                // Substring drops the trailing comma the loop appended; for columns A and B the
                // list "[A],[B]," becomes "[A],[B]".
                sb.AppendLine(sb_Column.ToString().Substring(0, sb_Column.ToString().Length - 1));
                sb.AppendLine(")");
                sb.AppendLine("values");
                sb.AppendLine("(");
                sb.AppendLine(sb_Value.ToString().Substring(0, sb_Value.ToString().Length - 1));
                sb.AppendLine(")");
                sb.AppendLine("select SCOPE_IDENTITY()");
            }
            DataTable dttmp = new DataTable();
            ReturnCode rc = DataSource.Query(sb.ToString(), null, dttmp);
            // id is the SCOPE_IDENTITY cell when a row comes back, else 0.
            id = dttmp.Rows.Count > 0 ? PublicFuction.CNullToInt64(dttmp.Rows[0][0]) : 0;
            return rc;
        }
        public ReturnCode Update(Hashtable ht, long id)
        {
            StringBuilder sb = new StringBuilder();
            IDictionaryEnumerator e = ht.GetEnumerator();
            sb.AppendLine("Update SR_RepairExempt Set");
            // i only marks whether the first pair has been written: the first pass raises it to 2
            // without a comma, and every later pass puts a comma in front.
            int i = 1;
            while (e.MoveNext())
            {
                if (i > 1)
                {
                    sb.Append(",");
                }
                else
                {
                    i++;
                }
                // Unlike the Hashtable Insert, keys here are only bracket-quoted, without
                // CStrToSqlStr or space removal.
                sb.Append(QuoteColumnName(e.Key.ToString()) + "=");
                // The emptiness test trims the value but the stored literal does not, so " "
                // becomes Null while " a " keeps its spaces; single quotes are doubled, so it's is
                // written as 'it''s'.
                if (!e.Value.ToString().Trim().Equals(""))
                {
                    sb.Append("'" + e.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    sb.Append("Null");
                }
            }
            string condi = string.Empty;
            if (sb.Length > 0)
            {
                // For {A:"x", B:""} and id 5 the statement reads Update SR_RepairExempt Set, then
                // [A]='x',[B]=Null where ID=5, with the pairs in whatever order the Hashtable
                // yields.
                sb.AppendLine(" where ID=" + id);
            }
            ReturnCode rc = DataSource.Execute(sb.ToString(), null);
            return rc;
        }
        private static string QuoteColumnName(string name)
        {
            // Wraps a name as a T-SQL bracketed identifier and doubles any ']' so it cannot end
            // the identifier early: "a]b" becomes [a]]b].
            return "[" + name.Replace("]", "]]") + "]";
        }
        private DataTable Get(long id)
        {
            StringBuilder sb = new StringBuilder();

            // Adds display names: creator and updater from System_Users, the precinct name from
            // the CRM_HouseInfo row at PrecinctID and the house name from the row at HouseID; left
            // joins keep the row when a reference has no match, and nolock reads without shared
            // locks, so uncommitted changes can be seen.
            sb.AppendLine("select a.*,a4.UserName as CreateUserName,a6.UserName as UpdateUserName,b.HouseName PrecinctName,c.HouseName from SR_RepairExempt a with(nolock) ");

            sb.AppendLine("          left join System_Users a4 with(nolock) on a.CreateUserID=a4.UserID ");
            sb.AppendLine("          left join System_Users a6 with(nolock) on a.UpdateUserID=a6.UserID ");
            sb.AppendLine("          left join CRM_HouseInfo b with(nolock) on b.id=a.PrecinctID ");
            sb.AppendLine("          left join CRM_HouseInfo c with(nolock) on c.ID=a.HouseID ");
            sb.AppendLine("where a.Id=" + id);
            DataTable dt = new DataTable();
            DataSource.Query(sb.ToString(), null, dt);
            return dt;
        }
        /// <summary>
        /// Builds an entity from a row of either Get or the paged procedure, so it expects the
        /// columns both produce.
        /// </summary>
        private RepairExemptEntity ConvertEntity(DataRow dr)
        {
            RepairExemptEntity entity = new RepairExemptEntity();
            
            // The checks against "" also cover DBNull, whose ToString is empty, so NULL columns
            // keep the entity's defaults instead of failing in Parse.
            if (dr["ID"].ToString() != "")
            {
                entity.ID = long.Parse(dr["ID"].ToString());
            }
            if (dr["PrecinctID"].ToString() != "")
            {
                entity.PrecinctID = long.Parse(dr["PrecinctID"].ToString());
            }
            if (dr["HouseID"].ToString() != "")
            {
                entity.HouseID = long.Parse(dr["HouseID"].ToString());
            }

            entity.NCID = dr["NCID"].ToString();

            if (dr["CreateUserID"].ToString() != "")
            {
                entity.CreateUserID = long.Parse(dr["CreateUserID"].ToString());
            }

            // HouseName from the join becomes HouseRoomName; both names are empty strings when the
            // joined house row is missing.
            entity.PrecinctName = dr["PrecinctName"].ToString();
            entity.HouseRoomName = dr["HouseName"].ToString();
            if (dr["CreateDate"].ToString() != "")
            {
                entity.CreateDate = DateTime.Parse(dr["CreateDate"].ToString());
            }
            entity.CreateUserName = dr["CreateUserName"].ToString();
            if (dr["CreateDate"].ToString() != "")
            {
                entity.CreateDate = DateTime.Parse(dr["CreateDate"].ToString());
            }
            entity.UpdateUserName = dr["UpdateUserName"].ToString();
            if (dr["UpdateDate"].ToString() != "")
            {
                entity.UpdateDate = DateTime.Parse(dr["UpdateDate"].ToString());
            }
            return entity;
        }

        
	    /// <summary>
	    /// The procedure returns two result sets: table 0 holds the requested page and the first
	    /// cell of table 1 the total number of matches, which feeds totalCount.
	    /// </summary>
	    public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
	    {
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
	        parameterList.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
	        parameterList.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
	        parameterList.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
	
	        DataSet ds = new DataSet();
	        ReturnCode rc = DataSource.RunProc("SR_RepairExempt_GetByQuery", parameterList, ds);
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
	        return ds.Tables[0];
	    }
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string HouseIDs, string orderby, out int totalCount)
        {
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            parameterList.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            parameterList.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            // HouseIDs is the only extra parameter; the same procedure serves both overloads.
            parameterList.addParameter("@HouseIDs", SqlDbType.NVarChar, 0, HouseIDs);
            parameterList.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);

            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("SR_RepairExempt_GetByQuery", parameterList, ds);
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }
		/// <summary>
		/// Convenience form that discards the total count.
		/// </summary>
		private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
		{
		    int totalCount = 0;
		    return GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
		}
		/// <summary>
		/// Counts matches through a separate procedure whose first result cell holds the number.
		/// </summary>
		private int GetByQueryCount(string condition)
		{
		    ParameterList parameterList = new ParameterList();
	        parameterList.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);

	        DataSet ds = new DataSet();
	        ReturnCode rc = DataSource.RunProc("SR_RepairExempt_GetByQueryCount", parameterList, ds);
	        return PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
		}
	 
		
	}
}
