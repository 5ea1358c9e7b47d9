/*
 * Manages a tree of project cities in Sales_ProjectCity and their properties in
 * Sales_ProjectCityProperty by building SQL text and passing it to DataSource.Query, Execute or
 * RunProc. Rows link to their parent through ParentID and also carry an AncestorID string that
 * wraps ancestor IDs in pipes, so subtree deletes and ancestor lookups match substrings such as
 * "|12|". Paged reads number rows with row_number and take the window pageSize*currentPage+1 to
 * pageSize*(currentPage+1), so currentPage counts from zero. GetByQuery's four-argument form and
 * GetByQueryByHouseID read a system parameter through the shared spv field, and when it equals "1"
 * they list areas from System_Area instead of Sales_ProjectCity. GetAccordData chains a nested FOR
 * XML query, per-user project counts and XML parsing into one string that holds a menu
 * description, a '∝' separator and HTML fragments.
 */
using System;
using System.Data;
using System.Text;
using COSystemLib.Base;
using System.Collections;
using System.Xml;
using System.Collections.Generic;
using COSystemLib;
using COSystemLib.Ado;

namespace Obtelix.Sales
{
    /// <summary>
    /// 项目城市相关方法
    /// </summary>
    public class ProjectCity
    {
        /// <summary>
        /// Read by GetByQuery and GetByQueryByHouseID. Only the string "1" selects their
        /// System_Area queries; any other value keeps them on Sales_ProjectCity.
        /// </summary>
        private SystemParamValue spv = new SystemParamValue();
        
        /// <summary>
        /// 按照区域添加项目所在城市库
        /// </summary>
        public ReturnCode Insert(Hashtable ht,out long id)
        {
            // Each key becomes a bracketed column name and each value becomes a literal, in the
            // same enumeration order, so column and value lists stay paired by position even
            // though Hashtable order is not fixed.
            IDictionaryEnumerator enumerator = ht.GetEnumerator();
            StringBuilder stb = new StringBuilder();
            StringBuilder stb_sql_key = new StringBuilder();//域名
            StringBuilder stb_sql_values = new StringBuilder();//值

            while (enumerator.MoveNext())// 域名，值的对应
            {
                // Spaces are removed from the column name and the name is passed through
                // CStrToSqlStr before it is wrapped in brackets.
                stb_sql_key.Append("[" + PublicFuction.CStrToSqlStr(enumerator.Key.ToString()).Replace(" ", "") + "],");

                // Only an exactly empty string becomes Null here; a value of spaces is quoted as
                // is, whereas Update trims before the same test.
                if (!enumerator.Value.ToString().Equals(""))
                {
                    stb_sql_values.Append("'" + PublicFuction.CStrToSqlStr(enumerator.Value.ToString()) + "',");
                }
                else
                {
                    stb_sql_values.Append("Null,");
                }
            }
            // Substring drops the trailing comma from each list. For example {CityName:"A",
            // Remark:""} gives ([CityName],[Remark]) values ('A',Null), with the pairs in whatever
            // order the table enumerates them.
            if (stb_sql_key.Length > 0)//添加sql语句
            {
                stb.AppendLine("Insert into Sales_ProjectCity ");
                stb.AppendLine("(");
                stb.AppendLine(stb_sql_key.ToString().Substring(0, stb_sql_key.ToString().Length - 1));
                stb.AppendLine(")");
                stb.AppendLine("values");
                stb.AppendLine("(");
                stb.AppendLine(stb_sql_values.ToString().Substring(0, stb_sql_values.ToString().Length - 1));
                stb.AppendLine(")");
                // SCOPE_IDENTITY in the same batch returns the identity of the row just inserted,
                // which becomes the first cell of dt.
                stb.AppendLine("select SCOPE_IDENTITY()");

            }
            DataTable dt = new DataTable();
            ReturnCode rcode = DataSource.Query(stb.ToString(), null,dt);
            // id is 0 when the query returns no row.
            id = dt.Rows.Count > 0 ? dt.Rows[0][0].CNullToInt64() : 0;

            return rcode;
        }


        /// <summary>
        /// 更改项目所在城市
        /// </summary>
        public ReturnCode Update(Hashtable ht, long id )
        {
            StringBuilder sb = new StringBuilder();
            IDictionaryEnumerator numerator = ht.GetEnumerator();
            sb.AppendLine("Update Sales_ProjectCity Set");

            // n only marks whether the first pair has been written; every later pair is preceded
            // by a comma. Keys A and B give "[A]='x',[B]=Null".
            int n = 1;
            while (numerator.MoveNext())
            {
                if (n > 1)
                {
                    sb.Append(",");
                }
                else
                {
                    n++;
                }
                // Doubling "]" keeps a key that contains a bracket inside its [..] quoting.
                sb.Append("[" + numerator.Key.ToString().Replace("]", "]]") + "]=");
                // A value that is blank after trimming is stored as Null; any other value is
                // written untrimmed, with single quotes doubled.
                if (!numerator.Value.ToString().Trim().Equals(""))
                {
                    sb.Append("'" + numerator.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    sb.Append("Null");
                }
            }

            if (sb.Length > 0)
            {
                // The where clause follows the last assignment on the same line, so only the row
                // with this id is updated.
                sb.AppendLine(" where ID=" + id);
            }

            ReturnCode rcode = DataSource.Execute(sb.ToString(), null);
            return rcode;

        }

        /// <summary>
        /// 根据ID删除项目选址信息
        /// </summary>
        public ReturnCode Delete(string ids)
        {
            ReturnCode rc = new ReturnCode();
            ParameterList paras = new ParameterList();
            StringBuilder inList = new StringBuilder();
            // A null ids string is treated as empty, and empty entries between commas are dropped.
            string[] parts = (ids ?? string.Empty).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            int n = 0;
            foreach (string part in parts)
            {
                // Surrounding spaces and single quotes are stripped, so "'5', '7'" yields 5 and 7.
                string value = part.Trim().Trim('\'').Trim();
                if (value.Length == 0)
                {
                    continue;
                }
                // Each kept value gets its own VarChar(50) parameter. n counts only kept values,
                // so the names run @ID0, @ID1, … without gaps.
                string name = "@ID" + n;
                if (n > 0)
                {
                    inList.Append(",");
                }
                inList.Append(name);
                paras.addParameter(name, SqlDbType.VarChar, 50, value);
                n++;
            }
            // For example, "3,,'8'" produces "where id in(@ID0,@ID1)" with the values 3 and 8.
            rc = DataSource.Execute("Delete from Sales_ProjectCity where id in(" + inList.ToString() + ")", paras);
            return rc;
        }

        /// <summary>
        /// 根据ID删除项目选址信息
        /// </summary>
        public ReturnCode Delete(long id)
        {
            ReturnCode rc = new ReturnCode();
            DataSet ds = new DataSet();
            // Looks for any Knowledge_ProjectProduct row whose CityID is this city or a
            // descendant, meaning any row whose AncestorID contains "|id|".
            DataSource.Query("select  1 from Knowledge_ProjectProduct where CityID iN(select ID from Sales_ProjectCity where ID= " + id + " or AncestorID like '%|" + id + "|%')", null, ds);
            if (ds.Tables[0].Rows.Count > 0)
            {
                // When a reference is found, the method returns code -9010 with a message and
                // deletes nothing.
                rc.Code = -9010;
                rc.Summary = "已经有项目的所在城市设置为当前城市(或子结点城市)，不能删除！"; 
                return rc;
            }

            StringBuilder sb = new StringBuilder();
            // Both statements run in one batch. Descendants matched through AncestorID go first,
            // then the node itself.
            sb.AppendLine("Delete from Sales_ProjectCity where AncestorID like '%|" + id + "|%'");
            sb.AppendLine("Delete from Sales_ProjectCity where id =" + id);
            rc = DataSource.Execute(sb.ToString(), null);
            return rc;
        }

        /// <summary>
        /// 分页显示
        /// </summary>
        /// <param name="pageSize">每页条数</param>
        /// <param name="currentPage">当前页</param>
        /// <param name="condition">查询条件</param>
        /// <param name="orderby">orderby 子句</param>
        /// <param name="totalCount">记录总条数</param>
        /// <returns></returns>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // With no orderby, the default "A.ID desc" uses the inner alias a. The condition text
            // follows "where 1=1", so it must be empty or start with "and".
            orderby = string.IsNullOrEmpty(orderby) ? "A.ID desc" : orderby;
            StringBuilder stb = new StringBuilder();
            stb.AppendLine("select * from ");
            stb.AppendLine("(");
            stb.AppendLine("	    select row_number()over (order by " + orderby + ") rowIndex,");
            stb.AppendLine("         a.*");
            stb.AppendLine("     from Sales_ProjectCity a");
            stb.AppendLine("     where 1=1 " + condition);
            stb.AppendLine(") mail");
            // For example, pageSize 20 and currentPage 2 select rowIndex 41 through 60.
            stb.AppendLine("where mail.rowIndex between " + (pageSize * currentPage + 1) + " and  " + (pageSize * (currentPage + 1)));
            stb.AppendLine("");
            // A second statement in the batch counts with the same condition, so the total lands
            // in Tables[1] and the page in Tables[0].
            stb.AppendLine("select COUNT(*) from Sales_ProjectCity a where 1=1 " + condition);
            DataSet ds = new DataSet();
            DataSource.Query(stb.ToString(), ds);
            totalCount = ds.Tables[1].Rows[0][0].CNullToInt();
            return ds.Tables[0];
        }

        /// <summary>
        /// 分页显示
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="condition"></param>
        /// <param name="orderby"></param>
        /// <returns></returns>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            orderby = string.IsNullOrEmpty(orderby) ? "A.ID desc" : orderby;
            StringBuilder stb = new StringBuilder();
            // Decides which source the page is read from. In the "1" branch, condition is ignored.
            string stSystemArea = PublicFuction.CNullToStr(spv.getParamValue("30150590", "1"));
            DataSet ds;
            // In this branch orderby must refer to the union's columns LayerID, CityName,
            // AncestorName, OrderStr and ID. The default "A.ID desc" still resolves through the
            // derived table's alias a.
            if (stSystemArea == "1")
            {
                stb.AppendLine("select * from ");
                stb.AppendLine("(");
                stb.AppendLine("	    select row_number()over (order by " + orderby + ") rowIndex,");
                stb.AppendLine("         a.*");
                stb.AppendLine("     from (");
                // Takes three levels below the literal area code: children as LayerID 1,
                // grandchildren as 2, great-grandchildren as 3. AncestorName joins the names along
                // the path with "->", and areacode serves as OrderStr.
                stb.AppendLine("             select  1 as LayerID,a.areaname as CityName, a.areaname as AncestorName,a.areacode as OrderStr,a.ID");
                stb.AppendLine("             from system_area a with(nolock)");
                stb.AppendLine("             where a.parentareacode='0001'");
                stb.AppendLine("             union");
                stb.AppendLine("             select  2 as LayerID,a.areaname as CityName, pre.areaname+'->'+a.areaname as AncestorName,a.areacode as OrderStr,a.ID");
                stb.AppendLine("             from system_area a with(nolock)");
                stb.AppendLine("             left join system_area pre with(nolock) on pre.areacode=a.parentareacode");
                stb.AppendLine("             left join system_area pre2 with(nolock) on pre2.areacode=pre.parentareacode  ");
                stb.AppendLine("             where pre2.areacode='0001'");
                stb.AppendLine("             union");
                stb.AppendLine("             select  3 as LayerID,a.areaname as CityName, pre2.areaname+'->'+pre.areaname+'->'+a.areaname as AncestorName,a.areacode as OrderStr,a.ID ");
                stb.AppendLine("              from system_area a with(nolock)");
                stb.AppendLine("             left join system_area pre with(nolock) on pre.areacode=a.parentareacode ");
                stb.AppendLine("             left join system_area pre2 with(nolock) on pre2.areacode=pre.parentareacode  ");
                stb.AppendLine("             left join system_area pre3 with(nolock) on pre3.areacode=pre2.parentareacode ");
                stb.AppendLine("              where pre3.areacode='0001' )a ");
                stb.AppendLine(") mail");
                stb.AppendLine("where mail.rowIndex between " + (pageSize * currentPage + 1) + " and  " + (pageSize * (currentPage + 1)));
                stb.AppendLine("");
            }
            else {
                // Same query as the five-argument overload, but no count statement follows, so no
                // total is produced.
                stb.AppendLine("select * from ");
                stb.AppendLine("(");
                stb.AppendLine("	    select row_number()over (order by " + orderby + ") rowIndex,");
                stb.AppendLine("         a.*");
                stb.AppendLine("     from Sales_ProjectCity a");
                stb.AppendLine("     where 1=1 " + condition);
                stb.AppendLine(") mail");
                stb.AppendLine("where mail.rowIndex between " + (pageSize * currentPage + 1) + " and  " + (pageSize * (currentPage + 1)));
                stb.AppendLine("");
             }
            ds = new DataSet();
            DataSource.Query(stb.ToString(), ds);
            return ds.Tables[0];
        }

        /// <summary>
        /// 根据楼盘售楼信息表取出城市
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <returns></returns>
        public DataTable GetByQueryByHouseID(int pageSize, int currentPage)
        {
            // A cityKind of 0 applies no level filter.
            return GetByQueryByHouseID(pageSize, currentPage, 0);
        }

        /// <summary>
        /// 根据楼盘售楼信息表取出城市
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="cityKind">城市名称，1：直辖市  2：地区<市州>  3：区/县/自治县(区)</param>
        /// <returns></returns>
        public DataTable GetByQueryByHouseID(int pageSize, int currentPage, int cityKind)
        {
            StringBuilder stb = new StringBuilder();
            string stSystemArea = PublicFuction.CNullToStr(spv.getParamValue("30150590", "1"));
            DataSet ds;
            if (stSystemArea == "1")
            {
                // Collects the province, city and county areas referenced by Wygl_Res_Precinct as
                // layers 1, 2 and 3. Because the joins are inner, a precinct missing any of the
                // three codes adds nothing, and UNION removes repeated areas.
                stb.AppendLine("select * from( ");
                stb.AppendLine("select row_number() over (order by a.AncestorName) rowIndex,a.* ");
                stb.AppendLine("from( ");
                stb.AppendLine("select distinct b2.ID,3 LayerID,");
                stb.AppendLine("b2.AreaName as CityName,b.AreaName+'->'+b1.AreaName+'->'+b2.AreaName as AncestorName ");
                stb.AppendLine("from Wygl_Res_Precinct a with(nolock) ");
                stb.AppendLine("inner join System_Area b with(nolock) on a.ProvinceCode=b.AreaCode ");
                stb.AppendLine("inner join System_Area b1 with(nolock) on a.CityCode=b1.AreaCode ");
                stb.AppendLine("inner join System_Area b2 with(nolock) on a.CountryCode=b2.AreaCode ");
                stb.AppendLine("union ");
                stb.AppendLine("select b1.ID,2 LayerID,");
                stb.AppendLine("b1.AreaName as CityName,b.AreaName+'->'+b1.AreaName as AncestorName ");
                stb.AppendLine("from Wygl_Res_Precinct a with(nolock) ");
                stb.AppendLine("inner join System_Area b with(nolock) on a.ProvinceCode=b.AreaCode ");
                stb.AppendLine("inner join System_Area b1 with(nolock) on a.CityCode=b1.AreaCode ");
                stb.AppendLine("inner join System_Area b2 with(nolock) on a.CountryCode=b2.AreaCode ");
                stb.AppendLine("union ");
                stb.AppendLine("select b.ID,1 LayerID,");
                stb.AppendLine("b.AreaName as CityName,b.AreaName as AncestorName ");
                stb.AppendLine("from Wygl_Res_Precinct a with(nolock) ");
                stb.AppendLine("inner join System_Area b with(nolock) on a.ProvinceCode=b.AreaCode ");
                stb.AppendLine("inner join System_Area b1 with(nolock) on a.CityCode=b1.AreaCode ");
                stb.AppendLine("inner join System_Area b2 with(nolock) on a.CountryCode=b2.AreaCode ");
                stb.AppendLine(")a  ");
                // The layer filter sits inside the numbered set, so the page bounds count only
                // rows of the chosen layer.
                if (cityKind != 0)
                {
                    stb.AppendLine(" where LayerID=" + cityKind ); 
                }
                stb.AppendLine(")b  ");
                stb.AppendLine("where rowIndex between " + (pageSize * currentPage + 1) + " and  " + (pageSize * (currentPage + 1)));
                stb.AppendLine("");
            }
            else {
                // The recursive CTE starts from cities used by Knowledge_ProjectProduct and walks
                // up through ParentID, adding each ancestor. The table variable then holds the
                // distinct IDs, optionally limited to one CityKind.
                stb.AppendLine("DECLARE @TempCity TABLE(CityID BIGINT)");
                stb.AppendLine(";WITH cte AS (");
                stb.AppendLine("     SELECT a.ID,a.ParentID,a.CityKind FROM Sales_ProjectCity a WITH(NOLOCK) ");
                stb.AppendLine("     INNER JOIN Knowledge_ProjectProduct b WITH(NOLOCK) ON a.ID=b.CityID");
                stb.AppendLine("     UNION ALL");
                stb.AppendLine("     SELECT a.ID,a.ParentID,a.CityKind FROM dbo.Sales_ProjectCity a WITH(NOLOCK) ");
                stb.AppendLine("     INNER JOIN cte b ON a.ID=b.ParentID");
                stb.AppendLine(")");
                stb.AppendLine("INSERT INTO @TempCity(CityID)");
                if (cityKind == 0)
                {
                    stb.AppendLine("SELECT DISTINCT ID FROM cte");
                }
                else
                {
                    stb.AppendLine("SELECT DISTINCT ID FROM cte WHERE CityKind=" + cityKind);
                }
                stb.AppendLine("select * from ");
                stb.AppendLine("(");
                // Rows are ordered by OrderStr before the page window is cut.
                stb.AppendLine("	    select row_number() over (order by " + "a.OrderStr" + ") rowIndex,a.*");
                stb.AppendLine("     from Sales_ProjectCity a WITH(NOLOCK) ");
                stb.AppendLine("     INNER JOIN @TempCity b ON a.ID=b.CityID");
                stb.AppendLine(") mail");
                stb.AppendLine("where mail.rowIndex between " + (pageSize * currentPage + 1) + " and  " + (pageSize * (currentPage + 1)));
                stb.AppendLine("");
            }
           
            ds = new DataSet();
            DataSource.Query(stb.ToString(), ds);
            return ds.Tables[0];
        }

        /// <summary>
        /// 取得记录条数
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        public int GetByQueryCount(string condition)
        {
            StringBuilder stb = new StringBuilder();
            // The condition follows "where 1=1" and must begin with "and" when it is not empty.
            stb.AppendLine("select COUNT(*) from Sales_ProjectCity a where 1=1 " + condition);
            DataSet ds = new DataSet();
            DataSource.Query(stb.ToString(), ds);
            return ds.Tables[0].Rows[0][0].CNullToInt();
        }

        /// <summary>
        /// 根据ID查询城市信息
        /// </summary>
        /// <returns></returns>
        public DataTable Get(long id)
        {
            DataTable dt = new DataTable();
            StringBuilder stb = new StringBuilder();
            stb.AppendLine("declare @ChildMaxOrderID int");
            // ChildMaxOrderID is the largest OrderID among direct children, or 0 when there are
            // none. The left self-join adds the parent's AncestorID and AncestorName, which are
            // null for a node without a parent row. An unknown id returns an empty table.
            stb.AppendLine("select  @ChildMaxOrderID=isnull(MAX(OrderID),0) from Sales_ProjectCity a where a.ParentID=@ID");
            stb.AppendLine("select a.*,@ChildMaxOrderID ChildMaxOrderID,b.AncestorID as ParentAncestorID,b.AncestorName as ParentAncestorName ");
            stb.AppendLine("from Sales_ProjectCity a ");
            stb.AppendLine("     left join Sales_ProjectCity b on a.ParentID=b.ID ");
            stb.AppendLine("where a.ID=@ID");
            ParameterList paras = new ParameterList();
            paras.addParameter("@ID", SqlDbType.BigInt, 8, id);
            DataSource.Query(stb.ToString(), paras, dt);
            return dt;
        }

        /// <summary>
        /// 根据ID查询城市信息
        /// </summary>
        /// <returns></returns>
        public int GetChildMaxOrderID(long id)
        {
            DataTable dt = new DataTable();
            StringBuilder stb = new StringBuilder();
            stb.AppendLine("select  isnull(MAX(OrderID),0) from Sales_ProjectCity a where a.ParentID=@ID");
            ParameterList paras = new ParameterList();
            paras.addParameter("@ID", SqlDbType.BigInt, 8, id);
            DataSource.Query(stb.ToString(), paras, dt);
            // isnull around MAX ensures one row exists, so a node without children yields 0.
            return dt.Rows[0][0].CNullToInt();
        }

        /// <summary>
        /// 取得下级树节点
        /// </summary>
        /// <returns></returns>
        public DataTable GetTreeNode(long parentID)
        {
            // Restricts the query to the direct children of parentID.
            string where = " and A.ParentID=" + parentID;
            return GetTreeNode(where);
        }

        /// <summary>
        /// 取得树节点
        /// </summary>
        /// <returns></returns>
        public DataTable GetTreeNode(string @where)
        {
            // The left join yields one row per child, and distinct folds those into one row per
            // node because HasChildren is 1 for all of them. A node without children appears once
            // with HasChildren 0. Rows are ordered by OrderStr.
            string sql = "SELECT distinct a.*,case when isnull(child.ID,0)>0 then 1 else 0 end HasChildren   \n     FROM Sales_ProjectCity a \n     left join Sales_ProjectCity child on a.ID=child.ParentID where 1=1 " + @where + " Order By A.OrderStr ";

            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;

        }

        /// <summary>
        /// Passes the node fields to the stored procedure Sales_ProjectCityTreeInsertUpdate as
        /// typed parameters and returns the ReturnCode from RunProc.
        /// </summary>
        public ReturnCode TreeInsertUpdate(long iD, long parentID, string name, int orderID, string remark,string propSaveStr,long userID)
        {
            ParameterList paras = new ParameterList();
            paras.addParameter("@ID", SqlDbType.BigInt,8, iD);
            paras.addParameter("@ParentID", SqlDbType.BigInt,8, parentID);
            paras.addParameter("@Name", SqlDbType.VarChar, 500, name);
            paras.addParameter("@OrderID", SqlDbType.Int,4, orderID);
            paras.addParameter("@Remark", SqlDbType.VarChar,8000, remark);
            paras.addParameter("@PropSaveStr", SqlDbType.NVarChar, -1, propSaveStr);
            paras.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            ReturnCode rc = DataSource.RunProc("Sales_ProjectCityTreeInsertUpdate", paras);
            return rc;
        }

        /// <summary>
        /// 取城市属性列表
        /// </summary>
        /// <param name="projectCityID">根据城市获得</param>
        /// <returns></returns>
       public   DataTable GetProjectCityProperty(long projectCityID)
        {
            ParameterList paras = new ParameterList();
            paras.addParameter("@ProjectCityID", SqlDbType.BigInt,8, projectCityID);
            // Returns every property row of the given city, of any kind.
            string sSql = @"select * from Sales_ProjectCityProperty where projectCityID=@ProjectCityID";

            DataTable dt = new DataTable();
            DataSource.Query(sSql.ToString(), paras, dt);
            return dt;
        }

        /// <summary>
        /// 取得不同属性
        /// </summary>
        /// <param name="precinctID"></param>
        /// <param name="newspaperList"></param>
        /// <param name="cityAreaList"></param>
       public void GetAllPropertyByPrecinct(long precinctID, List<ProjectCityPropertyEntity> newspaperList, List<ProjectCityPropertyEntity> cityAreaList, bool includeOther)
       {
           // A fresh list receives the kind-3 entries and is dropped when the call returns, so
           // callers of this overload get only area and newspaper properties.
           GetAllPropertyByPrecinct(precinctID, newspaperList, cityAreaList, new List<ProjectCityPropertyEntity>(), includeOther);
        }

        /// <summary>
        /// 取得不同属性别
        /// </summary>
        /// <param name="precinctID"></param>
        /// <param name="newspaperList"></param>
        /// <param name="cityAreaList"></param>
        /// <param name="houseList">物业类型</param>
        public void GetAllPropertyByPrecinct(long precinctID, List<ProjectCityPropertyEntity> newspaperList, List<ProjectCityPropertyEntity> cityAreaList,List<ProjectCityPropertyEntity> houseList, bool includeOther)
        {
            StringBuilder stb = new StringBuilder();
            // For a precinct, the batch first stores the CityID and AncestorID of its
            // Knowledge_ProjectProduct row. It then reads the properties of that city and of the
            // ancestors whose "|ID|" occurs in AncestorID, subject to the PropertyKind<>3 test.
            if (precinctID > 0)
            {
                stb.Append(" declare @CityID bigint, @AncestorID varchar(1024) ");
                stb.Append("  select @CityID = CityID,@AncestorID=pc.AncestorID ");
                stb.Append("  from Knowledge_ProjectProduct kp, Sales_ProjectCity pc ");
                stb.Append("  where kp.CityID = pc.ID ");
                stb.Append("  and ProjectHouseID=@precinctID \n");
                stb.Append("  select * from Sales_ProjectCityProperty where ProjectCityID in ( ");
                stb.Append("        select ID from Sales_ProjectCity where ID=@CityID or (CHARINDEX('|'+convert(varchar,ID)+'|',@AncestorID)>0  AND PropertyKind<>3) ");
                stb.Append(" )");
            }
            else
            {
                // With precinctID 0 or less, properties of all cities are loaded.
                stb.Append("  select * from Sales_ProjectCityProperty ");
            }
            ParameterList paras = new ParameterList();
            // The parameter is added in both branches; the query without a precinct does not
            // reference it.
            paras.addParameter("@precinctID", SqlDbType.BigInt, 0, precinctID);
            DataTable dt = new DataTable();
            DataSource.Query(stb.ToString(), paras, dt);
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                Int32 propertyKind = dt.Rows[i]["PropertyKind"].CNullToInt();
                long propertyID = dt.Rows[i]["ID"].CNullToInt64();
                string propertyName = dt.Rows[i]["PropertyName"].CNullToStr();

                ProjectCityPropertyEntity ent = new ProjectCityPropertyEntity(propertyID, propertyName);
                ent.ParentID = dt.Rows[i]["ParentID"].CNullToInt64();

                // PropertyKind 1 goes to the area list, 2 to the newspaper list and 3 to the house
                // list; any other kind is ignored.
                if (propertyKind == 1)//区域属性
                {
                    cityAreaList.Add(ent);
                }
                else if (propertyKind == 2)//报纸属性
                {
                    newspaperList.Add(ent);
                }
                else if (propertyKind == 3)//物业属性
                {
                    houseList.Add(ent);
                }
            }
            // One shared instance with ID 0 is appended to all three lists, so changing it through
            // one list changes it in the others.
            if (includeOther)//添加其他属性
            {
                ProjectCityPropertyEntity others = new ProjectCityPropertyEntity(0, "其他");
                newspaperList.Add( others);
                cityAreaList.Add(others);
                houseList.Add(others);
            }
        }
        /// <summary>       
        /// 根据对应的id，加载下一级的信息        
        /// </summary>     
        /// <param name="pId">ID</param>  
        /// <param name="userId">用户ID</param>
        /// <returns>XML数据</returns>       
        public string GetAccordData(int pId, int userId)
        {
            // Nested FOR XML: each child of pId gets an XmlData column listing its own children as
            // row elements. Each of those carries an XmlCity attribute listing the next level
            // under a 'citys' root.
            StringBuilder stb = new StringBuilder();
            stb.Append(" select a.ID,a.ParentID,a.CityName, ");
            stb.Append(" (select b.ID,b.ParentID,b.CityName, ");
            stb.Append(" (select c.ID,c.ParentID,c.CityName from Sales_ProjectCity c where c.ParentID = b.ID for xml raw,root('citys')) as XmlCity ");
            stb.Append(" from Sales_ProjectCity b where b.ParentID = a.ID for xml raw,root) as XmlData ");
            stb.AppendFormat(" from Sales_ProjectCity a where a.ParentID = {0} ", pId);
            DataTable dt = new DataTable();
            DataSource.Query(stb.ToString(), null, dt);
            // The counts are keyed by city name and are looked up by name while the XML is turned
            // into HTML.
            Dictionary<string, int> dict = GetProjectNumOfCity(userId);
            return GetXmlData(dt, dict);
        }


        /// <summary>
        /// 获得个人项目数
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        private Dictionary<string,int> GetProjectNumOfCity(int userId)
        {
            Dictionary<string, int> dict = new Dictionary<string, int>();
            // Counts CRM_HouseInfo rows with resKind 1 that are linked to this operator, grouped
            // by city name. Houses without a city fall under the name ''.
            StringBuilder stb = new StringBuilder(" select count(h.Id) as TotalProject, max(h.ID) as HouseId,max(h.ResName) as ResName,max(isnull(c.ID,0)) as CityId, ");
            stb.Append(" isnull(c.CityName,'') as CityName,max(isnull(c.CityKind,0)) as CityKind ");
            stb.Append(" from CRM_HouseInfo h ");
            stb.Append(" left join Knowledge_ProjectProduct a on h.ID = a.ProjectHouseId ");
            stb.Append(" left join Sales_ProjectCity c on c.ID = a.CityID ");
            stb.Append(" left join CRM_OperatorHouse d on d.HouseID = h.ID ");
            stb.AppendFormat(" where resKind = 1 and d.OperatorCode = {0} ",userId);
            stb.Append(" group by c.CityName ");
            DataTable dt = new DataTable();
            DataSource.Query(stb.ToString(), null, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    string name = dt.Rows[i]["CityName"].ToString();
                    // The '' group from houses without a city is skipped. Cities that share a name
                    // share one count.
                    if (!string.IsNullOrEmpty(name))
                    {
                        dict[name] = int.Parse(dt.Rows[i]["TotalProject"].ToString());
                    }
                }
            }
            return dict;
        }

        /// <summary>
        /// 获得XML数据
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        private string GetXmlData(DataTable dt,Dictionary<string,int> dict)
        {
            StringBuilder stb = new StringBuilder();
            string strDiv = string.Empty;
            if (dt != null && dt.Rows.Count > 0)
            {
                // The menu description has parent "divAccordion" and one item per row, with id "a"
                // followed by the city ID and the city name as text.
                stb.Append("{");
                stb.Append("parent: \"divAccordion\",");
                stb.Append("items: [");
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    stb.Append("{");
                    stb.AppendFormat("id: \"a{0}\",", dt.Rows[i]["ID"].ToString());
                    stb.AppendFormat("text: \"{0}\",", dt.Rows[i]["CityName"].ToString());
                    stb.AppendFormat("open: {0}", i == 0 ?"false":"false");
                    stb.Append("},");
                    // Each row's HTML fragment uses the row's position plus one, not its ID, so
                    // the third row yields a div with id "a_3".
                    strDiv += ParseXmlData(dt.Rows[i]["XmlData"].ToString(), i + 1,dict);
                }
                // Replace removes the comma left after the last item. An empty table returns an
                // empty string.
                stb.Append("]}").Replace(",]","]");
                // The '∝' character separates the menu description from the HTML that follows.
                stb.Append("∝");
                stb.Append(strDiv);
            }
            return stb.ToString();
        }


        /// <summary>
        /// 解析XML数据
        /// </summary>
        /// <param name="xml"></param>
        /// <returns></returns>
        private string ParseXmlData(string xml, int id,Dictionary<string,int> dict)
        {
            StringBuilder stb = new StringBuilder();
            if (!string.IsNullOrEmpty(xml))
            {
                XmlDocument xdc = new XmlDocument();
                // With no resolver set, LoadXml does not fetch external DTDs or entities.
                xdc.XmlResolver = null;
                xdc.LoadXml(xml);
                // Each row element is one child of the top-level city, with its CityName, ID and
                // optional XmlCity attributes.
                XmlNodeList lstNode = xdc.GetElementsByTagName("row");
                stb.AppendFormat("<div id=\"a_{0}\" style=\" width:100%; height:99%;overflow-y:auto;\">",id);
                for (int i = 0; i < lstNode.Count; i++)
                {
                    // The span id joins the row index and the fragment id directly. For example,
                    // i=1 and id=12 give "c_112".
                    string strSpan = "c_" + i + "" + id;
                    string text = lstNode[i].Attributes["CityName"].Value;
                    // FOR XML RAW omits null columns, so XmlCity is present only when this city
                    // has children.
                    if (lstNode[i].Attributes["XmlCity"] != null)
                    {
                        string strXML = lstNode[i].Attributes["XmlCity"].Value;
                        XmlDocument xdc2 = new XmlDocument();
                        xdc2.XmlResolver = null;
                        xdc2.LoadXml(strXML);
                        XmlNodeList lstNode2 = xdc2.GetElementsByTagName("row");
                        // The "()" after the name is a placeholder that is filled once the
                        // grandchildren have been summed.
                        stb.AppendFormat("<a onclick=\"SalesProject.showCity({1},'{0}','{2}');\" href=\"javascript:void(0)\" style=\" margin-left:20px; margin-top:5px; cursor:pointer; width:100%;display:block\">{0}()</a>", text, strSpan,lstNode[i].Attributes["ID"].Value);
                        int total2 = 0;
                        if (lstNode2.Count > 0)
                        {
                            stb.AppendFormat("<div style=\" display:none;width:auto;\" id=\"{0}\">", strSpan);
                            for (int j = 0; j < lstNode2.Count; j++)
                            {
                                string tmpStr = lstNode2[j].Attributes["CityName"].Value;
                                string tmpCityId = lstNode2[j].Attributes["ID"].Value;
                                // The count for each grandchild is looked up by its name, with 0
                                // when the name is absent, and added to the total.
                                total2 += dict.ContainsKey(tmpStr) ? dict[tmpStr] : 0;
                                stb.AppendFormat("<a onclick=\"SalesProject.showProject({1},'{0}');\" href=\"javascript:void(0)\" style=\" margin-left:30px; margin-top:5px; cursor:pointer;width:100%;display:block\">{0}({2})</a>", tmpStr,tmpCityId,dict.ContainsKey(tmpStr)?dict[tmpStr]:0);
                            }
                            stb.Append("</div>");
                        }
                        // Earlier placeholders were already filled, so only the current link's
                        // "()" is left to replace. A city without grandchild rows gets "(0)".
                        stb.Replace("()", "(" + total2.ToString() + ")");
                    }
                    else
                    {
                        // With no XmlCity attribute, the link is written with a fixed count of 0
                        // and no hidden child div.
                        stb.AppendFormat("<a onclick=\"SalesProject.showCity({1},'{0}','{2}');\" href=\"javascript:void(0)\" style=\" margin-left:20px; margin-top:5px; cursor:pointer; width:100%;display:block\">{0}(0)</a>", text, strSpan, lstNode[i].Attributes["ID"].Value);
                    }
                }
                stb.Append("</div>");

            }
            return stb.ToString();
        }

        /// <summary>
        /// 删除属性
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public ReturnCode DeleteCityProp(long id,long userID)
        {
           ParameterList paras=new ParameterList();
           // Deletion is left to the stored procedure, which receives the property ID and the
           // acting user.
           paras.addParameter("@ID",SqlDbType.BigInt,0,id);
           paras.addParameter("@OpUserID", SqlDbType.BigInt,0, userID);
           return DataSource.RunProc("Sales_ProjectCityProperty_Delete", paras);
        }

        /// <summary>
        /// 增加属性
        /// </summary>
        /// <param name="parentID"></param>
        /// <param name="projectCityID"></param>
        /// <param name="name"></param>
        /// <param name="kind"></param>
        /// <param name="userID"></param>
        /// <returns></returns>
      public  ReturnCode AddCityProp(long parentID,long projectCityID,string name,int kind,long userID)
        {
            ParameterList paras=new ParameterList();
            // Kind uses the same codes that GetAllPropertyByPrecinct sorts on: 1 area, 2
            // newspaper, 3 house.
            paras.addParameter("@Kind",SqlDbType.Int,0,kind);
            paras.addParameter("@ParentID",SqlDbType.BigInt,0, parentID);
            paras.addParameter("@ProjectCityID",SqlDbType.BigInt,0, projectCityID);
            paras.addParameter("@Name",SqlDbType.VarChar,100, name);
            paras.addParameter("@OpUserID", SqlDbType.BigInt, 0, userID);
            return DataSource.RunProc("Sales_ProjectCityProperty_Add", paras);
        }

        /// <summary>
        /// 更改属性
        /// </summary>
        /// <param name="id"></param>
        /// <param name="name"></param>
        /// <param name="userID"></param>
        /// <returns></returns>
       public ReturnCode UpdateCityProp(long id,string name,long userID)
        {
            // Only the name is passed as a parameter. userID and id are numbers written into the
            // SQL text, and UpdateDate comes from the server's getdate().
            string strsql = "update Sales_ProjectCityProperty set PropertyName=@Name,UpdateDate=getdate(),UpdateUserID=" + userID + " where ID=" + id;
            ParameterList paras = new ParameterList();
            paras.addParameter("@Name", SqlDbType.VarChar, 100, name);
           return  DataSource.Execute(strsql, paras);
        }
    }

    /// <summary>
    /// 项目城市属性
    /// </summary>
    public class ProjectCityPropertyEntity
    {
        /// <summary>
        /// ID and Name are set by the constructor; the two fields below are set through their
        /// properties.
        /// </summary>
        private long _id;
        private string _name;
        /// <summary>
        /// 0--非叶结点，1--叶结点
        /// </summary>
        private int _isLeaf;
        /// <summary>
        /// 上级结点ID
        /// </summary>
        private long _parentID;

        /// <summary>
        /// IsLeaf and ParentID stay 0 until assigned; GetAllPropertyByPrecinct sets ParentID from
        /// the row.
        /// </summary>
        public ProjectCityPropertyEntity(long id, string name)
        {
            _id = id;
            _name = name;
        }

        /// <summary>
        /// 获取_id的值域设置_id的值
        /// </summary>
        public long ID { get { return _id; } set { _id = value; } }

        /// <summary>
        /// 获取_name的值域设置_name的值
        /// </summary>
        public string Name { get { return _name; } set { _name = value; } }

        /// <summary>
        /// 获取_isLeaf的值域设置_isLeaf的值0--非叶结点，1--叶结点
        /// </summary>
        public int IsLeaf { get { return _isLeaf; } set { _isLeaf = value; } }


        /// <summary>
        /// 获取_parentID的值域设置_parentID的值上级结点ID
        /// </summary>
        public long ParentID { get { return _parentID; } set { _parentID = value; } }
    }
}
