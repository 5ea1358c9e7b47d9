/*
 * Reads and writes repair tax-rate rows in SR_RepairTaxRate. Each row holds a precinct id, three
 * decimal rates and a close flag. The entity overloads of Insert and Update both call the
 * SR_RepairTaxRate_Save procedure and take the acting user from SystemUsers.UserID. The Hashtable
 * overloads build INSERT or UPDATE text from key/value pairs instead. Reads go through the private
 * Get and GetByQuery, which return DataTables that ConvertEntity maps column by column into
 * RepairTaxRateEntity objects; Delete takes a comma-separated id list, and the single-id overload
 * forwards to it.
 */
using System;
using System.Data;
using System.Collections;
using System.Text;
using System.Collections.Generic;
using System.Data.SqlClient;
using COSystemLib;
using COSystemLib.Base;

namespace ServiceLib.RepairManagement
{
    /// <summary>
    /// 维修税点设置
    /// </summary>
    public class RepairTaxRate
    {

        #region  增加
        /// <summary>
        /// 增加
        /// </summary>
        /// <param name="repairTaxRate">实体类</param>       
        public ReturnCode Insert(RepairTaxRateEntity repairTaxRate,out long id)
        {
            // Insert calls the same save procedure that Update uses but sends no @ID. The new key
            // is then read from the row that the procedure returns.
            ParameterList paralist = new ParameterList();
            paralist.addParameter("@PrecinctID", SqlDbType.BigInt, 8,repairTaxRate.PrecinctID);
            paralist.addParameter("@SumRate", SqlDbType.Decimal, 9, repairTaxRate.SumRate);
            paralist.addParameter("@ProfitRate", SqlDbType.Decimal, 9, repairTaxRate.ProfitRate);
            paralist.addParameter("@TaxRate", SqlDbType.Decimal, 9, repairTaxRate.TaxRate);
            paralist.addParameter("@IsClose", SqlDbType.TinyInt, 1, repairTaxRate.IsClose);
            // The creator always comes from the logged-in user held by SystemUsers, so any
            // CreateUserID set on repairTaxRate is not sent.
            paralist.addParameter("@CreateUserID", SqlDbType.BigInt, 8, COSystemLib.Ado.SystemUsers.UserID);
            DataTable dt=new DataTable();
            ReturnCode rCode= DataSource.RunProc("SR_RepairTaxRate_Save", paralist,dt);
            // If the procedure returns no row, id falls back to 0, so callers can treat 0 as "no
            // id produced". Otherwise the first cell of the first row is converted with
            // CNullToInt64.
            if(dt.Rows.Count>0)
            {
                id=PublicFuction.CNullToInt64(dt.Rows[0][0]);
            }
            else
            {
                id=0;
            }
            return rCode;
        }
        #endregion

        #region  修改
        /// <summary>
        /// 修改
        /// </summary>
        /// <param name="repairTaxRate">实体类</param>      
        public ReturnCode Update(RepairTaxRateEntity repairTaxRate)
        {
            ParameterList paralist = new ParameterList();
            // @ID is the only parameter Insert lacks, and it names the row to change. The update
            // user comes from SystemUsers.UserID, not from the entity.
            paralist.addParameter("@ID", SqlDbType.BigInt, 8,repairTaxRate.ID);
            paralist.addParameter("@PrecinctID", SqlDbType.BigInt, 8,repairTaxRate.PrecinctID);
            paralist.addParameter("@SumRate", SqlDbType.Decimal, 9, repairTaxRate.SumRate);
            paralist.addParameter("@ProfitRate", SqlDbType.Decimal, 9, repairTaxRate.ProfitRate);
            paralist.addParameter("@TaxRate", SqlDbType.Decimal, 9, repairTaxRate.TaxRate);
            paralist.addParameter("@IsClose", SqlDbType.TinyInt, 1, repairTaxRate.IsClose);
            paralist.addParameter("@UpdateUserID", SqlDbType.BigInt, 8,COSystemLib.Ado.SystemUsers.UserID);
            // No result table is passed, so only the ReturnCode reports the outcome.
            ReturnCode rCode = DataSource.RunProc("SR_RepairTaxRate_Save", paralist);
            return rCode;
        }
        #endregion

        #region  删除
        /// <summary>
        /// 删除指定编号
        /// </summary>
        /// <param name="ids">主键列表，以逗号分隔</param>       
        public ReturnCode Delete(string ids)
        {
            ReturnCode returnCode = new ReturnCode();
            List<string> idList = new List<string>();
            // A null ids is treated as empty. Each comma-separated part is trimmed of spaces and
            // then of single quotes, and is kept only if it parses as a long; the kept number is
            // written back from the parsed value. For example, " 12,'7',abc" yields the list 12,7,
            // and abc is dropped.
            foreach (string part in (ids ?? "").Split(','))
            {
                long value;
                if (long.TryParse(part.Trim().Trim('\''), out value)) idList.Add(value.ToString());
            }
            returnCode = DataSource.Execute("Delete from SR_RepairTaxRate where id in("+string.Join(",", idList)+")", null);
            return returnCode;
        }
         /// <summary>
        /// 删除指定编号
        /// </summary>
        /// <param name="id">主键</param>       
        public ReturnCode Delete(long id)
        {
            // Routes through the string overload, so a single id takes the same parse-and-join
            // path as a list.
            return Delete(id.ToString ());       
        }
        #endregion

        #region  获取对象

        /// <summary>
        ///  获取对象 
        /// </summary> 
        /// <returns>返回 对象</returns>  
        public RepairTaxRateEntity GetEntity(long id)
        {
            // Get returns its table without checking for rows, so the id must exist. With no
            // matching row, Rows[0] throws instead of returning null.
            DataTable dt = Get(id);
            return ConvertEntity(dt.Rows[0]);
        }

        #endregion

        #region  按查询条件获取列表

        /// <summary>
        ///  按查询条件获取列表
        /// </summary> 
        /// <returns>返回 列表</returns>    
        public List<RepairTaxRateEntity> GetListByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // totalCount comes from the list procedure's second result set. Each page row is
            // mapped through ConvertEntity, so the list has one entity per returned row, in the
            // procedure's order.
            DataTable dt = GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
            List<RepairTaxRateEntity> objs = new List<RepairTaxRateEntity>();
            foreach (DataRow dr in dt.Rows)
            {
                RepairTaxRateEntity param = ConvertEntity(dr);
                objs.Add(param);
            }
            return objs;
        }
        #endregion

        #region 增加
        /// <summary>
        /// 增加
        /// </summary>
        /// <param name="ht">字段列表</param>
        /// <param name="id">新增的ID</param>
        public ReturnCode Insert(Hashtable ht,out long id)
        {
            StringBuilder sql=new StringBuilder();

	        // Keys and values are read in the same enumeration pass, so the column list in sb1 and
	        // the value list in sb2 stay aligned position by position, whatever order the
	        // Hashtable yields.
	        IDictionaryEnumerator itor = ht.GetEnumerator();//键哈希接口
	
	        StringBuilder sb1=new StringBuilder();//属性
	        StringBuilder sb2=new StringBuilder();//值		
	
	        while(itor.MoveNext())
	        {
                // Column names are bracketed with spaces stripped and any ']' doubled, so each key
                // stays one bracketed identifier.
                sb1.Append("[" + PublicFuction.CStrToSqlStr(itor.Key.ToString()).Replace(" ", "").Replace("]", "]]") + "],");
		        // Only an exactly empty value becomes Null here. A whitespace-only value is quoted
		        // as text, whereas Update trims before it tests.
		        if(!itor.Value.ToString().Equals(""))
		        {
			        sb2.Append("'"+PublicFuction.CStrToSqlStr(itor.Value.ToString())+"',");
		        }
		        else
		        {
                    sb2.Append("Null,");
		        }
	        }
	
	        // With an empty Hashtable no statement is built, and sql stays empty.
	        if(sb1.Length>0)
	        {
            sql.AppendLine("Insert into SR_RepairTaxRate ");
            sql.AppendLine("(");
            // Substring drops the trailing comma left by the loop; for example, "[A],[B]," becomes
            // "[A],[B]". The value list is trimmed the same way.
            sql.AppendLine(sb1.ToString().Substring(0, sb1.ToString().Length - 1));
		    sql.AppendLine(")");
		    sql.AppendLine("values");
		    sql.AppendLine("(");
		    sql.AppendLine(sb2.ToString().Substring(0,sb2.ToString().Length-1));
		    sql.AppendLine(")");
		    // SCOPE_IDENTITY in the same batch returns the identity created by this INSERT, and
		    // that value becomes id below.
		    sql.AppendLine("select SCOPE_IDENTITY()");
            }
            DataTable dt=new DataTable();
            ReturnCode rCode=DataSource.Query(sql.ToString(),null,dt);
            id = dt.Rows.Count > 0 ? PublicFuction.CNullToInt64(dt.Rows[0][0]) : 0;
	        return rCode;
        }

        #endregion

        #region 修改
        /// <summary>
        /// 修改
        /// </summary>
        /// <param name="ht">修改的字段列表</param>
        /// <param name="id">修改的ID</param>
        public ReturnCode Update(Hashtable ht,long id)
        {
	        StringBuilder sb=new StringBuilder();

	        IDictionaryEnumerator itor=ht.GetEnumerator();//键哈希接口
	
	        sb.AppendLine("Update SR_RepairTaxRate Set");
	
	        // i only marks the first pair. The first pass raises it to 2 without writing a comma,
	        // and every later pass writes a comma first, giving e.g. [SumRate]='5',[IsClose]=Null.
	        int i=1;
	        while(itor.MoveNext())
	        {
		
		        if(i>1)
		        {
			        sb.Append(",");
		        }
		        else
		        {
			        i++;
		        }
	
		        sb.Append("["+itor.Key.ToString()+"]=");
	
		        // Values that are empty or only whitespace are written as Null. All others are
		        // quoted, with single quotes doubled.
		        if(!itor.Value.ToString().Trim().Equals(""))
		        {
                    sb.Append("'" + itor.Value.ToString().Replace("'", "''") + "'");
		        }
		        else
		        {
                    sb.Append("Null");
		        }
	        }

	        if(sb.Length>0)
	        {
            // The WHERE clause is built from the numeric id, which limits the update to that row.
            sb.AppendLine(" where ID=" + id);
            }
            ReturnCode rCode = DataSource.Execute(sb.ToString(), null);
            return rCode;
        }

        #endregion

       #region  获取对象
        /// <summary>
        ///  获取对象 
        /// </summary>
        /// <param name="id">主键</param>
        private DataTable Get(long id)
        {        
            StringBuilder sql = new StringBuilder();
            // Left joins keep the tax-rate row even when the precinct or either user record is
            // missing. In that case the joined names come back as DBNull.
            sql.AppendLine("select a.*,a6.UserName as CreateUserName,a8.UserName as UpdateUserName,b.ResName PrecinctName from SR_RepairTaxRate a with(nolock) ");
            sql.AppendLine("          left join CRM_HouseInfo b with(nolock) on b.ID=a.PrecinctID");
            sql.AppendLine("          left join System_Users a6 with(nolock) on a.CreateUserID=a6.UserID ");
            sql.AppendLine("          left join System_Users a8 with(nolock) on a.UpdateUserID=a8.UserID ");
            // The result is an empty table when no row has this id.
            sql.AppendLine("where a.Id=" + id);
            DataTable dt = new DataTable();
            DataSource.Query(sql.ToString(), null, dt);
            return dt;
        }

        /// <summary>
        /// 转换为实体
        /// </summary>
        private RepairTaxRateEntity ConvertEntity(DataRow dr)
        {
            RepairTaxRateEntity obj = new RepairTaxRateEntity();
            
                // Each column is compared with "" because DBNull.ToString() is an empty string, so
                // a null column leaves the entity's default instead of failing to parse. Every row
                // passed in must carry all the columns read here, including PrecinctName and both
                // user names, or the indexer throws.
                if (dr["id"].ToString()!="") obj.ID = long.Parse(dr["id"].ToString());
                if (dr["PrecinctID"].ToString() != "") obj.PrecinctID = long.Parse(dr["PrecinctID"].ToString());
                if (dr["PrecinctName"].ToString() != "") obj.PrecinctName =PublicFuction.CNullToStr(dr["PrecinctName"]);
                if (dr["SumRate"].ToString() != "") obj.SumRate = decimal.Parse(dr["SumRate"].ToString());
                if (dr["ProfitRate"].ToString() != "") obj.ProfitRate = decimal.Parse(dr["ProfitRate"].ToString());
                if (dr["TaxRate"].ToString() != "") obj.TaxRate = decimal.Parse(dr["TaxRate"].ToString());
                if (dr["IsClose"].ToString() != "") obj.IsClose = byte.Parse(dr["IsClose"].ToString());
                if (dr["CreateUserID"].ToString() != "") obj.CreateUserID = long.Parse(dr["CreateUserID"].ToString());
                // The user names are assigned unconditionally, so a DBNull from the left join
                // becomes an empty string rather than staying unset.
                obj.CreateUserName = dr["CreateUserName"].ToString();
                if (dr["CreateDate"].ToString() != "") obj.CreateDate = DateTime.Parse(dr["CreateDate"].ToString());
                if (dr["UpdateUserID"].ToString() != "") obj.UpdateUserID = long.Parse(dr["UpdateUserID"].ToString());
                obj.UpdateUserName = dr["UpdateUserName"].ToString();
                if (dr["UpdateDate"].ToString() != "") obj.UpdateDate = DateTime.Parse(dr["UpdateDate"].ToString());
            return obj;
        }
        #endregion

        #region 按查询条件获取列表

        /// <summary>
        /// 按查询条件获取列表
        /// </summary>
        private DataTable  GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            ParameterList paralist = new ParameterList();
            // The current user id is sent along with the paging and filter values. The parameter
            // sizes cap Condition at 1000 characters and OrderBy at 250.
            paralist.addParameter("@UserID", SqlDbType.BigInt, 8, COSystemLib.Ado.SystemUsers.UserID);
            paralist.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            paralist.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            paralist.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            paralist.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            DataSet ds = new DataSet();
            ReturnCode rCode = COSystemLib.DataSource.RunProc("SR_RepairTaxRate_GetByQuery", paralist, ds);
            // The procedure returns two result sets: the page rows in table 0, and the total count
            // in the first cell of table 1.
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        /// <summary>
        /// 按查询条件获取列表
        /// </summary>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            // Runs the same query and discards the total.
            int totalCount=0;
            return GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
        }


        /// <summary>
        /// 按查询条件获取记录数
        /// </summary>
        private int GetByQueryCount(string condition)
        {
            ParameterList paralist = new ParameterList();
            paralist.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            DataSet ds = new DataSet();
            ReturnCode rCode = COSystemLib.DataSource.RunProc("SR_RepairTaxRate_GetByQueryCount", paralist, ds);
            // The count is the first cell of the procedure's first result set.
            return PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
        }

        #endregion
    }
}
