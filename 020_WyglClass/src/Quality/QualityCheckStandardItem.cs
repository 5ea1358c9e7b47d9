/*
 * Reads and writes rows of the Quality_QualityCheckStandardItem table, mostly by concatenating SQL
 * text and passing it to DataSource, while the single-row deletes, batch save and item lookup go
 * through stored procedures with a ParameterList. Insert and Update each append a second batch to
 * their statement. That batch recomputes the owning Quality_QualityCheckStandard.SumScore as the
 * sum of ItemScore over that standard's items with ItemKind 3. Paging queries number rows with
 * row_number() and return one zero-based page, optionally with a total count read from a second
 * result set. Tree helpers read nodes by ParentID or a caller-supplied where fragment and flag
 * whether each node has children.
 */
using System;
using System.Collections;
using System.Text;
using System.Data;
using COSystemLib;
using COSystemLib.Base;
using System.Web;


namespace WyglClass.Quality
{
	/// <summary>
	///Quality_QualityCheckStandardItem 质量巡检标准明细库
	/// Template Version : 2, Language : CS
	/// </summary>
	public class QualityCheckStandardItem
	{
		/// <summary>
		///增加 质量巡检标准明细库
		/// </summary> 
		public ReturnCode Insert(Hashtable ht, out long id) 
		{
			// Builds a column list and a value list in one pass over the hashtable, so both share
			// the enumeration order and line up position by position.
			IDictionaryEnumerator myEnumerator = ht.GetEnumerator();
			StringBuilder strSql=new StringBuilder();
			StringBuilder StrSql1=new StringBuilder();
			StringBuilder strSql2=new StringBuilder();
			while(myEnumerator.MoveNext())
			{
				// Each key becomes a bracketed column name: after CStrToSqlStr, spaces are removed
				// and any closing bracket is doubled so it stays inside the brackets; the trailing
				// comma is cut off later.
				StrSql1.Append("["+PublicFuction.CStrToSqlStr(myEnumerator.Key.ToString ()).Replace (" ","").Replace("]","]]")+"],");
				// An exactly empty value is written as SQL Null, otherwise it is quoted after
				// CStrToSqlStr; unlike Update, a whitespace-only value is quoted rather than
				// turned into Null.
				if(!myEnumerator.Value.ToString ().Equals (""))
				{
					strSql2.Append("'"+PublicFuction.CStrToSqlStr(myEnumerator.Value.ToString())+"',");
				}
				else
				{
					strSql2.Append("Null,");
				}
			}
			// With an empty hashtable nothing is appended, so the empty text is still passed to
			// DataSource.Query and id depends on whether any row comes back.
			if(StrSql1.Length>0)
			{
				strSql.AppendLine ("Insert into Quality_QualityCheckStandardItem ");
				strSql.AppendLine ("(");
				// Substring drops the final comma left by the loop, in both the column and the
				// value list.
				strSql.AppendLine (StrSql1.ToString().Substring(0,StrSql1.ToString().Length-1));
				strSql.AppendLine (")");
				strSql.AppendLine ("values");
				strSql.AppendLine ("(");
				strSql.AppendLine (strSql2.ToString().Substring(0,strSql2.ToString().Length-1));
				strSql.AppendLine (")");

                strSql.AppendLine("declare @StandardID bigint ,@SumScore decimal(18,2)");
                // The selects that follow only assign variables and return no result set, so this
                // identity is the single result set and is what dt receives.
                strSql.AppendLine("select SCOPE_IDENTITY()");
                // Finds the standard the new item belongs to, then sums ItemScore over its
                // ItemKind 3 items into SumScore. Example: kind 3 items scored 10 and 15.5 give
                // SumScore 25.50; with no kind 3 items SUM yields NULL and SumScore is set to
                // NULL.
                strSql.AppendLine("select @StandardID = QualityCheckStandardID from Quality_QualityCheckStandardItem with(nolock) where ID = SCOPE_IDENTITY()");
                strSql.AppendLine("select @SumScore=SUM(ItemScore) from Quality_QualityCheckStandardItem with(nolock) where ItemKind=3 and QualityCheckStandardID=@StandardID");
                strSql.AppendLine("update Quality_QualityCheckStandard set SumScore=@SumScore where ID=@StandardID");
			}
			DataTable dt=new DataTable ();
			ReturnCode rc= DataSource.Query(strSql.ToString(),null,dt);
            // The first column of the first row is the new ID; when no row comes back id is 0.
            id = dt.Rows.Count > 0 ? PublicFuction.CNullToInt64(dt.Rows[0][0]) : 0;
			return rc;
		}

		/// <summary>
		///修改 质量巡检标准明细库
		/// </summary> 
		public ReturnCode Update(Hashtable ht, long id) 
		{
			StringBuilder strSql=new StringBuilder();
			IDictionaryEnumerator myEnumerator = ht.GetEnumerator();
			strSql.AppendLine("Update Quality_QualityCheckStandardItem Set");
			// i only records whether the first assignment has been written: the first pass raises
			// it to 2 without a comma, and every later pass prefixes a comma.
			int i=1;
			while(myEnumerator.MoveNext())
			{
				if(i>1)
				{
					strSql.Append(",");
				}
				else
				{
					i++;
				}
				// The column name is bracketed with closing brackets doubled; unlike Insert,
				// spaces are kept and CStrToSqlStr is not applied.
				strSql.Append("["+myEnumerator.Key.ToString().Replace("]","]]")+"]=");
				// Values that are empty or only whitespace become Null; others are quoted with
				// embedded single quotes doubled.
				if(!myEnumerator.Value.ToString().Trim().Equals (""))
				{
					strSql.Append("'"+myEnumerator.Value.ToString().Replace("'","''")+"'");
				}
				else
				{
					strSql.Append("Null");
				}
			}
			// strSql already holds the Update header at this point, so the length test passes and
			// the where clause is appended in every case.
			if(strSql.Length>0)
			{
                strSql.AppendLine(" where ID=" + id);
			}


            // Recomputes SumScore of the standard the updated item points to, in the same batch
            // after the update, so a changed ItemScore or ItemKind is reflected in the total.
            strSql.AppendLine("declare @StandardID bigint ,@SumScore decimal(18,2)");
            strSql.AppendLine("select @StandardID = QualityCheckStandardID from Quality_QualityCheckStandardItem with(nolock) where ID = " + id);
            strSql.AppendLine("select @SumScore=SUM(ItemScore) from Quality_QualityCheckStandardItem with(nolock) where ItemKind=3 and QualityCheckStandardID=@StandardID");
            strSql.AppendLine("update Quality_QualityCheckStandard set SumScore=@SumScore where ID=@StandardID");
			ReturnCode rc= DataSource.Execute(strSql.ToString());
			return rc;
		}
        /// <summary>
        ///删除 质量巡检标准明细库[可批量删除]
        /// </summary> 
        public ReturnCode Delete(string ids) 
		{
			ReturnCode rc=new ReturnCode ();
            StringBuilder safeIds = new StringBuilder();
            // Splits on commas, trims spaces and single quotes from each part and keeps only parts
            // that parse as long. Example: "1, '2',x,3" becomes "1,2,3"; null or input without
            // numbers leaves the list empty.
            foreach (string idTemp in (ids ?? string.Empty).Split(','))
            {
                long idValue;
                if (long.TryParse(idTemp.Trim(' ', '\''), out idValue))
                    safeIds.Append(safeIds.Length > 0 ? "," : "").Append(idValue);
            }
			// Unlike Insert and Update, this batch deletes the listed rows without touching any
			// SumScore.
			rc=DataSource.Execute("Delete from Quality_QualityCheckStandardItem where id in("+safeIds+")");
			return rc;
		}

		/// <summary>
		///删除 质量巡检标准明细库
		/// </summary> 
		public ReturnCode Delete(long id, int isNewMode) 
		{
			// @ErrMsg is added first because its value is read back by index 0 after the call.
			ParameterList paramList=new ParameterList ();
			paramList.addParameter("@ErrMsg" , System.Data.SqlDbType .NVarChar ,100);
			paramList.addParameter("@ID" , System.Data.SqlDbType .BigInt ,8,id);
			paramList.addParameter("@IsNewMode" , System.Data.SqlDbType .Int ,8,isNewMode);

			ReturnCode rc = DataSource.RunProc ("Quality_QualityCheckStandardItem_Delete",paramList);
			// A positive Code returns the result as is; otherwise Summary is filled from the
			// @ErrMsg parameter.
			if (rc.Code > 0)
				return rc;
			rc.Summary = paramList.getParameter (0).Value .ToString ();
			return rc ;
		}

		/// <summary>
		///强制删除 质量巡检标准明细库
		/// </summary> 
		public ReturnCode ForceDelete(long id, int isNewMode) 
		{
			// Same parameter layout and Code rule as Delete(long, int), but the force-delete
			// procedure is called.
			ParameterList paramList=new ParameterList ();
			paramList.addParameter("@ErrMsg" , System.Data.SqlDbType .NVarChar ,100);
			paramList.addParameter("@ID" , System.Data.SqlDbType .BigInt ,8,id);
			paramList.addParameter("@IsNewMode" , System.Data.SqlDbType .Int ,8,isNewMode);

			ReturnCode rc = DataSource.RunProc ("Quality_QualityCheckStandardItem_ForceDelete",paramList);
			if (rc.Code > 0)
				return rc;
			rc.Summary = paramList.getParameter (0).Value .ToString ();
			return rc ;
		}
		/// <summary>
		///GetByQuery 质量巡检标准明细库
		/// </summary> 
		public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount) 
		{
			// orderby defaults to descending ID; condition is appended after where 1=1, so it has
			// to begin with its own and.
			orderby = string.IsNullOrEmpty(orderby)?"A.ID desc":orderby;
			StringBuilder strSql=new StringBuilder();
			strSql.AppendLine("select * from ");
			strSql.AppendLine("(");
			strSql.AppendLine("	    select row_number()over (order by "+orderby+") rowIndex,");
			strSql.AppendLine("         a.*");
            strSql.AppendLine("     from Quality_QualityCheckStandardItem a with(nolock)");
			strSql.AppendLine("     where 1=1 "+condition);
			strSql.AppendLine(") mail");
			// currentPage is zero-based: pageSize 20 and currentPage 2 select rows 41 to 60.
			strSql.AppendLine("where mail.rowIndex between "+(pageSize*currentPage+1)+" and  "+(pageSize*(currentPage+1)));
			strSql.AppendLine("");
            // The count uses the same condition without paging and arrives as the second result
            // set, Tables[1].
            strSql.AppendLine("select COUNT(*) from Quality_QualityCheckStandardItem a with(nolock) where 1=1 " + condition);
			DataSet ds = new DataSet();
			DataSource.Query(strSql.ToString(), ds);
			totalCount = 0;
			// totalCount stays 0 when the count table has no row.
			if (ds.Tables[1]!=null && ds.Tables[1].Rows.Count>0)
                totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
			return ds.Tables[0];
		}
        /// <summary>
        ///GetByQuery 质量巡检标准明细库
        /// </summary> 
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            // Same page query without the count statement; GetByQueryCount supplies the total
            // separately.
            orderby = string.IsNullOrEmpty(orderby) ? "A.ID desc" : orderby;
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("select * from ");
            strSql.AppendLine("(");
            strSql.AppendLine("	    select row_number()over (order by " + orderby + ") rowIndex,");
            strSql.AppendLine("         a.*");
            strSql.AppendLine("     from Quality_QualityCheckStandardItem a with(nolock)");
            strSql.AppendLine("     where 1=1 " + condition);
            strSql.AppendLine(") mail");
            strSql.AppendLine("where mail.rowIndex between " + (pageSize * currentPage + 1) + " and  " + (pageSize * (currentPage + 1)));
            strSql.AppendLine("");
            DataSet ds = new DataSet();
            DataSource.Query(strSql.ToString(), ds);
            return ds.Tables[0];
        }
        /// <summary>
        ///GetByQuery 质量巡检标准明细库
        /// </summary> 
        public int GetByQueryCount(string condition)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("select COUNT(*) from Quality_QualityCheckStandardItem a with(nolock) where 1=1 " + condition);
            DataSet ds = new DataSet();
            DataSource.Query(strSql.ToString(), ds);
            // COUNT(*) returns one row even when nothing matches, so row 0 is read directly.
            return  PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
        }
        /// <summary>
        ///Get 质量巡检标准明细库
        /// </summary> 
        public DataTable Get(long id) 
		{
            DataTable dt = new DataTable();
            // Self-joins on ParentID to add the parent's AncestorID, AncestorName and OrderStr;
            // for a root item the left join finds no parent and these columns are null, and an
            // unknown id gives an empty table.
            DataSource.Query("select a.*,b.AncestorID as ParentAncestorID,b.AncestorName as ParentAncestorName,b.OrderStr ParentOrderStr  from Quality_QualityCheckStandardItem a with(nolock)  left join Quality_QualityCheckStandardItem b with(nolock) on a.ParentID=b.ID where a.Id=" + id, null, dt);
            return dt;
		}


        /// <summary>
        ///Get 质量巡检标准明细库
        /// </summary> 
        public DataTable Get(long id, out int maxChildrenOrderID) 
		{
            DataSet ds = new DataSet();
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("select a.*,b.AncestorID as ParentAncestorID,b.AncestorName as ParentAncestorName ");
            strSql.AppendLine("from Quality_QualityCheckStandardItem a with(nolock) ");
            strSql.AppendLine("     left join Quality_QualityCheckStandardItem b with(nolock) on a.ParentID=b.ID");
            strSql.AppendLine("where a.Id=" + id);
            // The second result set holds the largest OrderID among direct children, passed
            // through CNullToInt because MAX is NULL for a node without children. Example:
            // children with OrderID 1, 2 and 5 give 5.
            strSql.AppendLine("select max(orderID) from Quality_QualityCheckStandardItem a with(nolock) where a.ParentID=" + id);
            strSql.AppendLine("");
            strSql.AppendLine("");
            strSql.AppendLine("");
            DataSource.Query(strSql.ToString(), ds);
            maxChildrenOrderID = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
		}

		/// <summary>
		///根据父节点id检索子节点列表
		/// </summary> 
		public DataTable GetTreeNode(long parentID) 
		{
			// Builds a where fragment and delegates, so both overloads run the same query.
			string where = " and A.ParentID="+parentID;
			return GetTreeNode(where);
		}

		/// <summary>
		///根据条件检索节点列表
		/// </summary> 
		public DataTable GetTreeNode(string where) 
		{
			// The left join yields one row per child and distinct folds them back to one row per
			// node, with HasChildren 1 when any child joined. Example: a node with three children
			// gives three joined rows that collapse to one with HasChildren 1. Rows are ordered by
			// OrderStr.
			string strSql= @"SELECT distinct a.*,case when isnull(child.ID,0)>0 then 1 else 0 end HasChildren   
     FROM Quality_QualityCheckStandardItem a with(nolock) 
     left join Quality_QualityCheckStandardItem child with(nolock) on a.ID=child.ParentID where 1=1 "+where+" Order By A.OrderStr ";

			DataTable dt=new DataTable();
			DataSource.Query(strSql,null,dt);
			return dt;
		}
        /// <summary>
        ///批量保存质量巡检标准明细
        /// </summary> 
        public ReturnCode SaveBatch(long standardID, long masterID, string saveStr, string newSaveStr, long userID)
        {
            // saveStr and newSaveStr are passed as NVarChar with size -1, which lets text of any
            // length through; @ErrMsg stays at index 0 for reading back.
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ErrMsg", System.Data.SqlDbType.NVarChar, 100);
            paramList.addParameter("@standardID", System.Data.SqlDbType.BigInt, 8, standardID);
            paramList.addParameter("@masterID", System.Data.SqlDbType.BigInt, 8, masterID);
            paramList.addParameter("@userID", System.Data.SqlDbType.BigInt, 8, userID);
            paramList.addParameter("@saveStr", System.Data.SqlDbType.NVarChar, -1, saveStr);
            paramList.addParameter("@newSaveStr", System.Data.SqlDbType.NVarChar, -1, newSaveStr);
            ReturnCode rc = DataSource.RunProc("Quality_QualityCheckStandardItem_SaveBatch", paramList);
            // Only codes of -9010 or lower take Summary from @ErrMsg; other results are returned
            // as the procedure left them.
            if (rc.Code <= -9010)
                rc.Summary = paramList.getParameter(0).Value.ToString();
            return rc;
        }
        /// <summary>
        /// 根据巡检标准和当前数据主键，以及巡检模板主键获取巡检标准项目数据
        /// </summary>
        /// <param name="standardID">巡检标准主键</param>
        /// <param name="masterID">当前数据的主键值</param>
        /// <param name="tempStandardID">巡检模板主键</param>
        /// <returns></returns>
        public DataTable GetStandardItems(long standardID, long masterID, long tempStandardID)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@standardID", System.Data.SqlDbType.BigInt, 8, standardID);
            paramList.addParameter("@masterID", System.Data.SqlDbType.BigInt, 8, masterID);
            paramList.addParameter("@tempStandardID", System.Data.SqlDbType.BigInt, 8, tempStandardID);
            DataTable dt = new DataTable();
            // rc is not inspected; the caller receives whatever rows the procedure placed in dt,
            // possibly none.
            ReturnCode rc = DataSource.RunProc("Quality_QualityCheckStandardItem_GetStandardItems", paramList, dt);
            return dt;
        }
	}
}
