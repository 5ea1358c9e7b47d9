/*
 * Manages repair visa items in SR_RepairVisa, which form a tree through ParentID, with OrderID and
 * OrderStr giving sibling and listing order. Inserts, updates and deletes either build SQL text
 * from Hashtable pairs and id lists, or call stored procedures. TreeInsertUpdate saves a whole
 * node through SR_RepairVisaTreeInsertUpdate. Reads come in two styles: hand-built SELECTs that
 * append a caller-supplied condition after "where 1=1", and procedure calls for paging, tree
 * nodes, precincts and visa numbers. No state is kept between calls, because every method runs its
 * own query through DataSource.
 */
using System.Data.SqlClient;
using System.Data;
using System.Text;
using System.Web;
using COSystemLib;
using COSystemLib.Base;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web.UI;

namespace ServiceLib.RepairManagement
{
    /// <summary>
    /// Holds no fields, so one instance can serve any number of calls.
    /// </summary>
    public class RepairVisa
    {
        #region  增加
        /// <summary>
        /// 增加
        /// </summary>
        public ReturnCode Insert(Hashtable ht,out long id)
        {
            IDictionaryEnumerator itor = ht.GetEnumerator();//键哈希接口

            StringBuilder sql = new StringBuilder();
            StringBuilder sb1 = new StringBuilder();//属性
            StringBuilder sb2 = new StringBuilder();//值


            // The column and value lists are filled in the same enumeration pass, which keeps them
            // aligned. Keys are bracketed with spaces removed and ']' doubled, and only an exactly
            // empty value is written as Null.
            while (itor.MoveNext())
            {
                sb1.Append("[" + PublicFuction.CStrToSqlStr(itor.Key.ToString()).Replace(" ", "").Replace("]", "]]") + "],");
                if (!itor.Value.ToString().Equals(""))
                {
                    sb2.Append("'" + PublicFuction.CStrToSqlStr(itor.Value.ToString()) + "',");
                }
                else
                {
                    sb2.Append("Null,");
                }
            }

            // An empty Hashtable leaves sql empty, and that empty text is still passed to Query.
            if (sb1.Length > 0)
            {
                sql.AppendLine("Insert into SR_RepairVisa ");
                sql.AppendLine("(");
                sql.AppendLine(sb1.ToString().Substring(0, sb1.ToString().Length - 1));
                sql.AppendLine(")");
                sql.AppendLine("values");
                sql.AppendLine("(");
                sql.AppendLine(sb2.ToString().Substring(0, sb2.ToString().Length - 1));
                sql.AppendLine(")");
                // SCOPE_IDENTITY returns the identity created by this INSERT in the same batch. id
                // becomes 0 when no row comes back.
                sql.AppendLine("select SCOPE_IDENTITY()");
            }
            DataTable dt=new DataTable();
            ReturnCode rCode = DataSource.Query(sql.ToString (), null, dt);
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
        public ReturnCode Update(Hashtable ht, long id)
        {
            StringBuilder sql=new StringBuilder();
            IDictionaryEnumerator itor = ht.GetEnumerator();//键哈希接口

            sql.AppendLine("Update SR_RepairVisa Set");

            // The first pair gets no leading comma: i goes from 1 to 2 on that pass, and each
            // later pass writes a comma first.
            int i = 1;
            while (itor.MoveNext())
            {
                if (i > 1)
                {
                    sql.Append(",");
                }
                else
                {
                    i++;
                }

                // Doubling ']' keeps each key a single bracketed column name.
                sql.Append("[" + itor.Key.ToString().Replace("]", "]]") + "]=");

                // Values that are empty after trimming become Null. Other values are quoted, with
                // single quotes doubled.
                if (!itor.Value.ToString().Trim().Equals(""))
                {
                    sql.Append("'" + itor.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    sql.Append("Null");
                }

            }

            if (sql.Length > 0)
            {
                sql.AppendLine(" where ID=" + id);
            }
            ReturnCode rCode = DataSource.Execute(sql.ToString(), null);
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
            // Parts are trimmed of spaces and single quotes and kept only when they parse as a
            // long; for example, "3,'9', x" gives 3,9. A null ids counts as empty.
            foreach (string part in (ids ?? "").Split(','))
            {
                long value;
                if (long.TryParse(part.Trim().Trim('\''), out value)) idList.Add(value.ToString());
            }
            returnCode = DataSource.Execute("Delete from SR_RepairVisa where id in("+string.Join(",", idList)+")", null);
            return returnCode;
        }

        /// <summary>
        /// 删除指定编号
        /// </summary>
        /// <param name="id">主键</param>       
        public ReturnCode Delete(long id)
        {
            // This overload deletes through SR_RepairVisaDelete rather than SQL text. The table it
            // fills is not handed back, so only the ReturnCode reaches the caller.
            DataTable dt = new DataTable();
            ParameterList paralist = new ParameterList();
            paralist.addParameter("@ID", SqlDbType.BigInt, 8, id);
            ReturnCode rCode = DataSource.RunProc("SR_RepairVisaDelete", paralist, dt);
            return rCode;
        }
        /// <summary>
        /// 删除返回消息
        /// </summary>
        /// <param name="Code">状态码</param>
        public string ActionMessage(int Code,DataTable dt)
        {
            string msg = "";
            string names = "";
            // Names are gathered only for negative codes. For zero or positive codes, or when dt
            // has no rows, the result is an empty string.
            if (Code < 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    // Each row's AncestorName is appended with a trailing comma, and the last
                    // comma is cut afterwards, so rows A and B give "A,B". dt must have an
                    // AncestorName column whenever Code is negative.
                    names = names + PublicFuction.CNullToStr(dr["AncestorName"]) + ",";
                }

                if (names.Length > 0) names = names.Substring(0, names.Length - 1);
            }

            msg = names;
            return msg;
        }


        #endregion

        #region  获取对象
        /// <summary>
        ///  按查询条件分页获取列表
        /// </summary>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // Without a given ordering, rows come highest ID first.
            orderby = string.IsNullOrEmpty(orderby) ? "A.ID desc" : orderby;

            StringBuilder sql = new StringBuilder();

            sql.AppendLine("select * from ");
            sql.AppendLine("(");
            // condition is appended after "where 1=1", so it must be empty or begin with " and ".
            // The same text feeds the count query below.
            sql.AppendLine("	    select row_number()over (order by " + orderby + ") rowIndex,");
            sql.AppendLine("         a.*");
            sql.AppendLine("     from SR_RepairVisa a with(nolock)");
            sql.AppendLine("     where 1=1 " + condition);
            sql.AppendLine(") mail");
            // currentPage is zero-based. With pageSize 20 and currentPage 2, rowIndex 41 through
            // 60 is selected.
            sql.AppendLine("where mail.rowIndex between " + (pageSize * currentPage + 1) + " and  " + (pageSize * (currentPage + 1)));
            sql.AppendLine("");

            // A second SELECT in the same batch returns the total number of matching rows, which
            // arrives as ds.Tables[1].
            sql.AppendLine("select COUNT(*) from SR_RepairVisa a with(nolock) where 1=1 " + condition);


            DataSet ds = new DataSet();
            DataSource.Query(sql.ToString(), ds);

            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);

            return ds.Tables[0];
        }
        /// <summary>
        ///  按查询条件分页获取列表
        /// </summary>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            // This overload pages through the SR_RepairVisa_GetByQuery procedure instead of inline
            // SQL. It applies no default ordering here and gives no total.
            ParameterList paralist = new ParameterList();
            paralist.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            paralist.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            paralist.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            paralist.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);

            DataTable dt = new DataTable();
            ReturnCode rCode2 = COSystemLib.DataSource.RunProc("SR_RepairVisa_GetByQuery", paralist, dt);

            return dt;
        }
        public int GetByQueryCount(string condition)
        {
            StringBuilder sql = new StringBuilder();

            // Uses the same "where 1=1" plus condition form as GetByQuery, so the count covers the
            // same filter.
            sql.AppendLine("select COUNT(*) from SR_RepairVisa a with(nolock) where 1=1 " + condition);


            DataSet ds = new DataSet();
            DataSource.Query(sql.ToString(), ds);

            return PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
        }

        public DataTable Get(long id)
        {
            DataTable dt = new DataTable();
            StringBuilder sql = new StringBuilder();
            sql.AppendLine("declare @ChildMaxOrderID int");
            // ChildMaxOrderID is the largest OrderID among this node's children, or 0 when it has
            // none. It is returned as an extra column on the node's row.
            sql.AppendLine("select  @ChildMaxOrderID=isnull(MAX(OrderID),0) from SR_RepairVisa a with(nolock) where a.ParentID=@ID");
            sql.AppendLine("select a.*,@ChildMaxOrderID ChildMaxOrderID,b.AncestorID as ParentAncestorID,b.AncestorName as ParentAncestorName,C.HouseName ");
            sql.AppendLine("from SR_RepairVisa a with(nolock) ");
            // The self-join on ParentID supplies the parent's AncestorID and AncestorName, and the
            // house-info join supplies HouseName from PrecinctID. Both are left joins, so a root
            // node or an unmatched precinct still returns its row.
            sql.AppendLine("     left join SR_RepairVisa b with(nolock) on a.ParentID=b.ID ");
            sql.AppendLine("     left join crm_houseinfo c with(nolock) on c.id=a.PrecinctID ");
            sql.AppendLine("where a.ID=@ID");
            ParameterList paralist = new ParameterList();
            paralist.addParameter("@ID", SqlDbType.BigInt, 8, id);
            DataSource.Query(sql.ToString(), paralist, dt);
            return dt;
        }

        /// <summary>
        /// 获取签证单编号
        /// </summary>
        public string GetVisaNo(long parentID, long precinctID)
        {
            string number = "";
            ParameterList paralist = new ParameterList();
            paralist.addParameter("@ParentID", SqlDbType.BigInt, 8, parentID);
            paralist.addParameter("@PrecinctID", SqlDbType.BigInt, 8, precinctID);
            DataTable dt = new DataTable();
            ReturnCode rCode = DataSource.RunProc("SR_Repair_RepairVisaGetNo", paralist, dt);
            // Returns the first cell as text, or an empty string when the procedure yields no row.
            if (dt.Rows.Count != 0) number = dt.Rows[0][0].ToString();
            return number;
        }

        public int GetChildMaxOrderID(long id)
        {
            DataTable dt = new DataTable();
            StringBuilder sql = new StringBuilder();
            // MAX over no rows gives one NULL row, and isnull turns it into 0. So Rows[0] is there
            // whenever the query succeeds, and a childless node gives 0.
            sql.AppendLine("select  isnull(MAX(OrderID),0) from SR_RepairVisa a with(nolock) where a.ParentID=@ID");
            ParameterList paralist = new ParameterList();
            paralist.addParameter("@ID", SqlDbType.BigInt, 8, id);
            DataSource.Query(sql.ToString(), paralist, dt);
            return PublicFuction.CNullToInt(dt.Rows[0][0]);
        }

        public DataTable GetTreeNode(long parentID)
        {
            // Wraps the string overload and keeps only the direct children of parentID.
            string where = " and A.ParentID=" + parentID;
            return GetTreeNode(where);

        }

        public DataTable GetTreeNode(long parentID,long precinctID,int showOpen)
        {
            ParameterList paralist = new ParameterList();
            // All three values go to SR_RepairVisa_GetTreeNode, which does the filtering.
            paralist.addParameter("@ShowOpen", SqlDbType.Int, 8, showOpen);
            paralist.addParameter("@ParentID", SqlDbType.BigInt, 8, parentID);
            paralist.addParameter("@PrecinctID", SqlDbType.BigInt, 8, precinctID);
            DataTable dt = new DataTable();
            ReturnCode rCode = DataSource.RunProc("SR_RepairVisa_GetTreeNode", paralist, dt);
            return dt;
        }

        public DataTable GetPrecinct(long userID)
        {
            ParameterList paralist = new ParameterList();
            paralist.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            DataTable dt = new DataTable();
            ReturnCode rCode = DataSource.RunProc("SR_RepairVisa_GetPrecinct", paralist, dt);
            return dt;
        }

        public DataTable GetTreeNode(string where)
        {
            // The child join repeats a node once per child. Since no child column is selected
            // except inside the HasChildren expression, DISTINCT folds those copies back to one
            // row; for example, a node with three children yields a single row with HasChildren 1.
            // where follows "where 1=1", so it must start with " and ".
            string sql = @"SELECT distinct a.*,parent.VisaName as ParentVisaName,case when isnull(child.ID,0)>0 then 1 else 0 end HasChildren   
     FROM SR_RepairVisa a with(nolock) 
     left join SR_RepairVisa child with(nolock) on a.ID=child.ParentID
     left join SR_RepairVisa parent with(nolock) on a.ParentID=parent.ID where 1=1 " + where + " Order By A.OrderStr ";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// insert或update签证单的层次节点
        /// </summary>
        /// <param name="iD">主建，当主键没有传时或主键=-1则insert一条数据，都应返回ID</param>
        /// <param name="parentID">父类ID,传-1表示根父类（最后在procedure进行）</param>
        /// <param name="name">签证单名称，不可没有</param>
        /// <param name="orderID">序之后的树节点孩子最大序号</param>
        /// <param name="remark">备注</param>
        /// <param name="userID">当前操作用户ID</param>
        public ReturnCode TreeInsertUpdate(long iD, long parentID, string name, int orderID, string remark,long userID, 
                                            string Brand, string Unit, string JY, double MaterialPrice, double MaterialLoss, double OtherFee, double DismantlePrice, 
                                            string Code, int IsClose, string PrecinctID, int CalTaxRate, string VisaNo)
        {
            // Every field of the node goes to the procedure in one call. Note that PrecinctID is
            // sent as text, not as a number.
            ParameterList paralist = new ParameterList();
            paralist.addParameter("@ID", SqlDbType.BigInt, 8, iD);
            paralist.addParameter("@ParentID", SqlDbType.BigInt, 8, parentID);
            paralist.addParameter("@Name", SqlDbType.VarChar, 500, name);
            paralist.addParameter("@OrderID", SqlDbType.Int, 4, orderID);
            paralist.addParameter("@Remark", SqlDbType.VarChar, 8000, remark);
            paralist.addParameter("@UserID", SqlDbType.BigInt, 8, userID);

            paralist.addParameter("@Brand", SqlDbType.NVarChar, 300, Brand);
            paralist.addParameter("@Unit", SqlDbType.NVarChar, 300, Unit);
            paralist.addParameter("@JY", SqlDbType.NVarChar, 100, JY);
            paralist.addParameter("@MaterialPrice", SqlDbType.Decimal, 0, MaterialPrice);
            paralist.addParameter("@MaterialLoss", SqlDbType.Decimal, 0, MaterialLoss);
            paralist.addParameter("@OtherFee", SqlDbType.Decimal, 0, OtherFee);
            paralist.addParameter("@DismantlePrice", SqlDbType.Decimal, 0, DismantlePrice);
            paralist.addParameter("@Code", SqlDbType.VarChar, 500, Code);
            paralist.addParameter("@IsClose", SqlDbType.Int, 4, IsClose);
            paralist.addParameter("@PrecinctID", SqlDbType.VarChar, 50, PrecinctID);
            paralist.addParameter("@CalTaxRate", SqlDbType.Int, 4, CalTaxRate);
            paralist.addParameter("@VisaNo", SqlDbType.VarChar, 500, VisaNo);
            // Only the ReturnCode comes back, and no id is read out here.
            ReturnCode rCode = DataSource.RunProc("SR_RepairVisaTreeInsertUpdate", paralist);
            return rCode;
        }

        /// <summary>
        /// 得到层级编号层序
        /// </summary>
        public DataTable GetVisaLayerByID(long ID)
        {
            // Returns an empty table when no row has this ID.
            string sql = "select LayerID from SR_RepairVisa with(nolock) where id=" + PublicFuction.CNullToStr(ID);
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }
        #endregion
    }
}
