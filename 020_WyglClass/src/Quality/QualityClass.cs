/*
 * Maintains the Quality_QualityClass category tree, whose rows carry ParentID, OrderID and an
 * AncestorID path that subtree queries match with like '%|id|%'. Insert, Update, the id-list
 * delete and the paging queries build SQL text against this table. Creating or editing a node with
 * its tree fields goes through the QualityClassTreeInsertUpdate procedure. Get and
 * GetChildMaxOrderID also report the highest OrderID among a node's children, 0 when it has none.
 * Deleting a single node refuses while any Quality_QualityCheckStandard row refers to the node or
 * one of its descendants, and otherwise removes the whole subtree.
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
	///Quality_QualityClass	质检分类树
	/// Template Version : 2, Language : CS
	/// </summary>
	public class QualityClass
	{
		/// <summary>
		///增加 质检分类树
		/// </summary> 
		public ReturnCode Insert(Hashtable ht, out long id) 
		{
			// Builds matching column and value lists in one pass over the hashtable so both follow
			// the same enumeration order.
			IDictionaryEnumerator myEnumerator = ht.GetEnumerator();
			StringBuilder strSql=new StringBuilder();
			StringBuilder StrSql1=new StringBuilder();
			StringBuilder strSql2=new StringBuilder();
			while(myEnumerator.MoveNext())
			{
				StrSql1.Append("["+PublicFuction.CStrToSqlStr(myEnumerator.Key.ToString ()).Replace (" ","").Replace("]","]]")+"],");
				// An exactly empty value becomes SQL Null; anything else is quoted after
				// CStrToSqlStr.
				if(!myEnumerator.Value.ToString ().Equals (""))
				{
					strSql2.Append("'"+PublicFuction.CStrToSqlStr(myEnumerator.Value.ToString())+"',");
				}
				else
				{
					strSql2.Append("Null,");
				}
			}
			if(StrSql1.Length>0)
			{
				strSql.AppendLine ("Insert into Quality_QualityClass ");
				strSql.AppendLine ("(");
				strSql.AppendLine (StrSql1.ToString().Substring(0,StrSql1.ToString().Length-1));
				strSql.AppendLine (")");
				strSql.AppendLine ("values");
				strSql.AppendLine ("(");
				strSql.AppendLine (strSql2.ToString().Substring(0,strSql2.ToString().Length-1));
				strSql.AppendLine (")");
				// SCOPE_IDENTITY is the only result set in this batch, so its value becomes id;
				// unlike the item table, no total is recomputed afterwards.
				strSql.AppendLine("select SCOPE_IDENTITY()");
			}
			DataTable dt=new DataTable ();
			ReturnCode rc= DataSource.Query(strSql.ToString(),null,dt);
            // id is 0 when the query returns no row.
            id = dt.Rows.Count > 0 ? PublicFuction.CNullToInt64(dt.Rows[0][0]) : 0;
			return rc;
		}

		/// <summary>
		///修改 质检分类树
		/// </summary> 
		public ReturnCode Update(Hashtable ht,long id) 
		{
			StringBuilder strSql=new StringBuilder();
			IDictionaryEnumerator myEnumerator = ht.GetEnumerator();
			strSql.AppendLine("Update Quality_QualityClass Set");
			// i only marks whether the first assignment is written, so commas go between
			// assignments and not before the first.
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
				strSql.Append("["+myEnumerator.Key.ToString().Replace("]","]]")+"]=");
				// Empty or whitespace-only values are set to Null; others are quoted with single
				// quotes doubled.
				if(!myEnumerator.Value.ToString().Trim().Equals (""))
				{
					strSql.Append("'"+myEnumerator.Value.ToString().Replace("'","''")+"'");
				}
				else
				{
					strSql.Append("Null");
				}
			}
			// The Update header is already in strSql, so the where clause is appended in every
			// case.
			if(strSql.Length>0)
			{
                strSql.AppendLine(" where ID=" + id);
			}

			ReturnCode rc= DataSource.Execute(strSql.ToString());
			return rc;
		}
        /// <summary>
        ///删除 质检分类树[可批量删除]
        /// </summary> 
        public ReturnCode Delete(string ids) 
		{
			ReturnCode rc=new ReturnCode ();
            StringBuilder safeIds = new StringBuilder();
            // Keeps only comma-separated parts that parse as long after trimming spaces and single
            // quotes. Example: "4,'5',,x" becomes "4,5".
            foreach (string idTemp in (ids ?? string.Empty).Split(','))
            {
                long idValue;
                if (long.TryParse(idTemp.Trim(' ', '\''), out idValue))
                    safeIds.Append(safeIds.Length > 0 ? "," : "").Append(idValue);
            }
			rc=DataSource.Execute("Delete from Quality_QualityClass where id in("+safeIds+")");
			return rc;
		}

		/// <summary>
		///删除质检分类树
		///根据节点元素删除
		/// </summary> 
		public ReturnCode Delete(long id) 
		{
			ReturnCode rc=new ReturnCode ();
            DataTable dt = new DataTable();
            // Counts standards linked to the node or to any class whose AncestorID contains |id|.
            // Example: for id 12 the pattern '%|12|%' matches a path holding |12| but not |112|,
            // because the pipes bound the number.
            DataSource.Query(" select count(*) from Quality_QualityCheckStandard a with(nolock) where a.QualityClassID =" + id + " or a.QualityClassID in (select c.ID from Quality_QualityClass c with(nolock) where c.AncestorID like '%|" + id + "|%')", null, dt);
            // Any non-zero count returns Code -99 with a message and deletes nothing.
            if (dt.Rows[0][0].ToString() != "0")
            {
                rc.Code = -99;
                rc.Summary = "该检查分类已经存在相关联的模板数据，不能删除！";
                return rc;
            }
            StringBuilder sql = new StringBuilder();
            // Descendants are removed by the same AncestorID pattern, then the node itself, both
            // in one batch.
            sql.AppendLine("Delete from Quality_QualityClass where AncestorID like '%|" + id + "|%'");
            sql.AppendLine("Delete from Quality_QualityClass where id =" + id);
            rc=DataSource.Execute(sql.ToString());
			return rc;
		}
		/// <summary>
		///GetByQuery 质检分类树
		/// </summary> 
		public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount) 
		{
			orderby = string.IsNullOrEmpty(orderby)?"A.ID desc":orderby;
			StringBuilder strSql=new StringBuilder();
			strSql.AppendLine("select * from ");
			strSql.AppendLine("(");
			strSql.AppendLine("	    select row_number()over (order by "+orderby+") rowIndex,");
			strSql.AppendLine("         a.*");
            strSql.AppendLine("     from Quality_QualityClass a with(nolock)");
			strSql.AppendLine("     where 1=1 "+condition);
			strSql.AppendLine(") mail");
			// currentPage is zero-based: pageSize 10 and currentPage 0 select rows 1 to 10.
			strSql.AppendLine("where mail.rowIndex between "+(pageSize*currentPage+1)+" and  "+(pageSize*(currentPage+1)));
			strSql.AppendLine("");
            strSql.AppendLine("select COUNT(*) from Quality_QualityClass a with(nolock) where 1=1 " + condition);
			DataSet ds = new DataSet();
			DataSource.Query(strSql.ToString(), ds);
            // Read without a row check; COUNT(*) returns one row even when nothing matches.
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
			return ds.Tables[0];
		}
        /// <summary>
        ///GetByQuery 质检分类树
        /// </summary> 
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            orderby = string.IsNullOrEmpty(orderby) ? "A.ID desc" : orderby;
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("select * from ");
            strSql.AppendLine("(");
            strSql.AppendLine("	    select row_number()over (order by " + orderby + ") rowIndex,");
            strSql.AppendLine("         a.*");
            strSql.AppendLine("     from Quality_QualityClass a with(nolock)");
            strSql.AppendLine("     where 1=1 " + condition);
            strSql.AppendLine(") mail");
            strSql.AppendLine("where mail.rowIndex between " + (pageSize * currentPage + 1) + " and  " + (pageSize * (currentPage + 1)));
            strSql.AppendLine("");
            DataSet ds = new DataSet();
            DataSource.Query(strSql.ToString(), ds);
            return ds.Tables[0];
        }
        /// <summary>
        ///GetByQuery 质检分类树
        /// </summary> 
        public int GetByQueryCount(string condition)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("select COUNT(*) from Quality_QualityClass a with(nolock) where 1=1 " + condition);
            DataSet ds = new DataSet();
            DataSource.Query(strSql.ToString(), ds);
            return PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
        }
		/// <summary>
		///Get 质检分类树
		/// </summary> 
		public DataTable Get(long id) 
		{
            DataTable dt = new DataTable();
            StringBuilder strSql = new StringBuilder();
            // Both statements share the @ID parameter; the child maximum is computed first into a
            // variable so it can be repeated as a column on the node row, with isnull turning a
            // childless node's MAX into 0.
            strSql.AppendLine("declare @ChildMaxOrderID int");
            strSql.AppendLine("select  @ChildMaxOrderID=isnull(MAX(OrderID),0) from Quality_QualityClass a with(nolock) where a.parentID=@ID");
            strSql.AppendLine("select a.*,@ChildMaxOrderID ChildMaxOrderID,b.AncestorID as ParentAncestorID,b.AncestorName as ParentAncestorName,p.ParamValueName ClassTypeName  ");
            strSql.AppendLine("from Quality_QualityClass a with(nolock) ");
            strSql.AppendLine("     left join Quality_QualityClass b with(nolock) on a.ParentID=b.ID ");
            // Looks up a display name for ClassType in System_ParamValue under a fixed
            // ParamTypeID; without a matching entry ClassTypeName is null.
            strSql.AppendLine("     left join System_ParamValue p with(nolock) on p.ParamValue=a.ClassType and p.ParamTypeID='30550615' ");
            strSql.AppendLine("where a.Id=@ID");
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ID", System.Data.SqlDbType.BigInt, 8, id);
            DataSource.Query(strSql.ToString(), paramList, dt);
            return dt;
		}

        /// <summary>
        ///Get 质检分类树
        /// </summary> 
        public int GetChildMaxOrderID(long id) 
		{
            DataTable dt = new DataTable();
            StringBuilder strSql = new StringBuilder();
            // isnull guarantees one row holding 0 for a node without children, so row 0 can be
            // read directly.
            strSql.AppendLine("select  isnull(MAX(OrderID),0) from Quality_QualityClass a with(nolock) where a.parentID=@ID");
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ID", System.Data.SqlDbType.BigInt, 8, id);
            DataSource.Query(strSql.ToString(), paramList, dt);            
            return PublicFuction.CNullToInt(dt.Rows[0][0]);
		}

		/// <summary>
		///根据父节点id检索子节点列表
		/// </summary> 
		public DataTable GetTreeNode(long parentID) 
		{
			// Builds a ParentID fragment and delegates, so both overloads run the same query.
			string where = " and A.ParentID="+parentID;
			return GetTreeNode(where);
		}

		/// <summary>
		///根据条件检索节点列表
		/// </summary> 
		public DataTable GetTreeNode(string where) 
		{
			// The left join gives one row per child and distinct folds them into one row per node
			// with HasChildren set; ordering by AncestorID then OrderID keeps nodes of the same
			// path together in sibling order.
			string strSql= @"SELECT distinct a.*,case when isnull(child.ID,0)>0 then 1 else 0 end HasChildren   
     FROM Quality_QualityClass a with(nolock) 
     left join Quality_QualityClass child with(nolock) on a.ID=child.ParentID where 1=1 "+where+" Order By A.AncestorID,A.OrderID ";

			DataTable dt=new DataTable();
			DataSource.Query(strSql,null,dt);
			return dt;
		}
        /// <summary>
        ///节点数据的增加或修改操作
        /// </summary>
        public ReturnCode QualityClassTreeInsertUpdate(long iD, long parentID, string name, int orderID, string remark, long userID, int TypeID)
        {
            // TypeID is sent as @ClassType; the ReturnCode from the procedure is returned without
            // reading any parameter back.
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ID", System.Data.SqlDbType.BigInt, 8, iD);
            paramList.addParameter("@ParentID", System.Data.SqlDbType.BigInt, 8, parentID);
            paramList.addParameter("@Name", System.Data.SqlDbType.VarChar, 500, name);
            paramList.addParameter("@OrderID", System.Data.SqlDbType.Int, 4, orderID);
            paramList.addParameter("@Remark", System.Data.SqlDbType.VarChar, 8000, remark);
            paramList.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, userID);
            paramList.addParameter("@ClassType", System.Data.SqlDbType.Int, 4, TypeID);

            ReturnCode rc = DataSource.RunProc("Quality_QualityClassTreeInsertUpdate", paramList);
            return rc;
        }
	}
}
