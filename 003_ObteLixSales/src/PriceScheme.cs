/*
 * Stores and changes sales price schemes through the DataSource helper. Basic insert, update,
 * delete and list methods build SQL text from a Hashtable of column/value pairs, an ID list or a
 * condition string. The lifecycle methods (save, delete, check, uncheck, run, invalidate,
 * uninvalidate) pass typed parameters to stored procedures, and each one maps its own negative
 * return codes to Chinese messages in ReturnCode.Summary. The paged queries number rows with
 * ROW_NUMBER, and currentPage starts at zero. The class holds no state: every call builds its own
 * command and result objects.
 */
using System;
using System.Linq;
using System.Text;
using COSystemLib;
using COSystemLib.Base;
using System.Data;

namespace Obtelix.Sales
{
    /// <summary>
    /// 价格方案
    /// </summary>
    public class PriceScheme
    {
        /// <summary>
        /// 添加新记录
        /// </summary>
        /// <param name="ht">键值：列名--值</param>
        /// <returns></returns>
        public ReturnCode Insert(System.Collections.Hashtable ht, out Int64 id)
        {
            // The column list and the value list are appended in the same pass, so each value
            // stays aligned with its column whatever order the Hashtable enumerates in.
            System.Collections.IDictionaryEnumerator Item = ht.GetEnumerator();

            StringBuilder sql = new StringBuilder();
            StringBuilder sqlPost = new StringBuilder();
            StringBuilder sqlColumn = new StringBuilder();
            while (Item.MoveNext())
            {
                // Each key passes through PublicFuction.CStrToSqlStr and has its spaces removed
                // before it is bracketed, so a key "Scheme Name" becomes [SchemeName].
                sqlColumn.Append("[" + PublicFuction.CStrToSqlStr(Item.Key.ToString()).Replace(" ", "") + "],");
                // An empty string is written as SQL Null rather than ''. Whitespace-only values
                // are not trimmed here, so they are stored as given. Item.Value.ToString()
                // requires every value to be non-null.
                if (!Item.Value.ToString().Equals(""))
                {
                    sqlPost.Append("'" + PublicFuction.CStrToSqlStr(Item.Value.ToString()) + "',");
                }
                else
                {
                    sqlPost.Append("Null,");
                }
            }
            // With an empty Hashtable nothing is appended, so the text passed to Query below is
            // empty.
            if (sqlColumn.Length > 0)
            {
                sql.AppendLine("Insert into Sales_PriceScheme ");
                sql.AppendLine("(");
                //去掉最后一个字符
                sql.AppendLine(sqlColumn.ToString().Substring(0, sqlColumn.ToString().Length - 1));
                sql.AppendLine(")");
                sql.AppendLine("values");
                sql.AppendLine("(");
                //去掉最后一个字符
                sql.AppendLine(sqlPost.ToString().Substring(0, sqlPost.ToString().Length - 1)); //去掉后面的.
                sql.AppendLine(")");
                // SCOPE_IDENTITY() returns the identity created by this insert in the same batch,
                // so the new ID comes back as the first cell of the result.
                sql.AppendLine("select SCOPE_IDENTITY()");
            }
            DataTable dt = new DataTable();
            ReturnCode result = DataSource.Query(sql.ToString(), null, dt);
            // id is 0 when no row comes back. Otherwise the first cell is converted by
            // PublicFuction.CNullToInt64.
            id = dt.Rows.Count > 0 ? PublicFuction.CNullToInt64(dt.Rows[0][0]) : 0;
            return result;
        }

        /// <summary>
        /// 修改记录
        /// </summary>
        /// <param name="ht">键值：列名--值</param>
        /// <param name="id">记录ID</param>
        /// <returns></returns>
        public ReturnCode Update(System.Collections.Hashtable ht, Int64 id)
        {
            StringBuilder sql = new StringBuilder();
            System.Collections.IDictionaryEnumerator Item = ht.GetEnumerator();

            //判断键值放到sql
            sql.AppendLine("Update Sales_PriceScheme Set");
            // i serves only as a first-item flag. The first pair raises it to 2 and gets no
            // leading comma, and every later pair is prefixed with ",". For example, {A:"1", B:""}
            // gives "[A]='1',[B]=Null", in the Hashtable's own order.
            int i = 1;
            while (Item.MoveNext())
            {
                if (i > 1)
                {
                    sql.Append(",");
                }
                else
                {
                    i = i + 1;
                }
                // Keys are bracketed exactly as given, and values only have their single quotes
                // doubled. This differs from Insert, which runs both through CStrToSqlStr.
                sql.Append("[" + Item.Key.ToString() + "]=");

                // The value is trimmed before the test, so whitespace-only values become Null
                // here, while Insert keeps them.
                if (!Item.Value.ToString().Trim().Equals(""))
                {
                    sql.Append("'" + Item.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    sql.Append("Null");
                }
            }
            if (sql.Length > 0)
            {
                // Limits the update to the single row whose ID matches.
                sql.AppendLine(" where ID=" + id);
            }
            ReturnCode result = DataSource.Execute(sql.ToString(), null);

            return result;
        }

        /// <summary>
        /// 删除多条记录
        /// </summary>
        /// <param name="ids">ID列表，以逗号分隔</param>
        /// <returns></returns>
        public ReturnCode Delete(string ids)
        {
            ReturnCode code = new ReturnCode();

            // Normalises the list: entries are trimmed, and any entry that does not parse as a
            // long is dropped, so " 5, x,7 " becomes "5,7". Null input gives an empty list.
            ids = string.Join(",", (ids ?? string.Empty).Split(',').Select(s => s.Trim()).Where(s => { long n; return long.TryParse(s, out n); }));

            StringBuilder sql = new StringBuilder();
            // Counts the selected schemes in status 2 (reviewed) or 3 (pushed). A single match
            // blocks the whole batch.
            sql.AppendLine("select count(*) from Sales_PriceScheme where id in(" + ids +") and SchemeStatus In(2,3)");
            DataSet ds = new DataSet();
            DataSource.Query(sql.ToString(), ds);
            if (PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]) > 0)
            {
                // The message reads "reviewed or executed price schemes cannot be deleted". Only
                // Summary is set; Code keeps the value the new ReturnCode started with.
                code.Summary = "已审核、已执行的价格方案，不能删除";
                return code;
            }
            else
            {
                // A single batch deletes the linked rows in Sales_PriceSchemeHouse before the
                // scheme rows themselves.
                code = DataSource.Execute("Delete from Sales_PriceSchemeHouse where PriceSchemeID in(" + ids + ")  Delete from Sales_PriceScheme where id in(" + ids + ")", null);
                return code;
            }
            
        }


        /// <summary>
        /// Removes only the Sales_PriceScheme row. It does no status check and leaves
        /// Sales_PriceSchemeHouse untouched, unlike the string overload.
        /// </summary>
        public ReturnCode Delete(Int64 id)
        {
            ReturnCode code = new ReturnCode();

            code = DataSource.Execute("Delete from Sales_PriceScheme where id =" + id, null);
            return code;
        }


        /// <summary>
        /// 得到全部记录
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="condition"></param>
        /// <param name="orderby"></param>
        /// <returns></returns>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // The default order is newest ID first. orderby and condition are inserted as raw SQL
            // text, so condition must start with "and" to follow "where 1=1".
            orderby = string.IsNullOrEmpty(orderby) ? "A.ID desc" : orderby;
            StringBuilder sql = new StringBuilder();
            sql.AppendLine("select * from ");
            sql.AppendLine("(");
            // rowIndex numbers the filtered rows from 1 in the chosen order, so the outer query
            // can cut out one page.
            sql.AppendLine("	    select row_number()over (order by " + orderby + ") rowIndex,");

            sql.AppendLine("         a.*,b.HouseName,a7.UserName CheckUserName,a10.UserName CreateUserName,a12.UserName RunUserName");
            // Turns the codes into display labels. Status: 1 pending review, 2 reviewed, 3 pushed,
            // 4 invalid. Sale mode: 1 gross floor area, 2 inner area, 3 per unit.
            sql.AppendLine("         ,case a.SchemeStatus when 1 then '待审核' when 2 then '已审核' when 3 then '已推盘' when 4 then '无效' end  SchemeStatusName");
            sql.AppendLine("         ,case a.SaleMode when 1 then '建筑面积' when 2 then '套内面积' when 3 then '按套(个)' end SaleModeName");
            sql.AppendLine("     from Sales_PriceScheme a");
            sql.AppendLine("         left join System_Users a7 on a.CheckUserID=a7.UserID ");
            sql.AppendLine("         left join System_Users a10 on a.CreateUserID=a10.UserID ");
            sql.AppendLine("         left join System_Users a12 on a.RunUserID=a12.UserID ");
            sql.AppendLine("         left join CRM_HouseInfo b on a.HouseID=b.ID ");
            // Appending the house's own ID and '|' to AncestorID lets LIKE match an operator house
            // that is the house itself or one of its ancestors. For example, AncestorID '|1|4|'
            // with ID 9 gives '|1|4|9|', which matches operator houses 1, 4 and 9.
            sql.AppendLine("         left join CRM_OperatorHouse c on  b.AncestorID+CONVERT(varchar(20),b.ID)+'|' like '%|'+convert(varchar(20),c.HouseID)+'|%'");
            // Rows are restricted to houses assigned to the session's UserID. This requires a
            // current HTTP context with that session value set.
            sql.AppendLine("     where 1=1 and c.OperatorCode='" + System.Web.HttpContext.Current.Session["UserID"].ToString() + "'" + condition);
            sql.AppendLine(") mail");
            // currentPage starts at zero: pageSize 20 with currentPage 2 selects rowIndex 41 to
            // 60.
            sql.AppendLine("where mail.rowIndex between " + (pageSize * (currentPage) + 1) + " and  " + (pageSize * (currentPage + 1)));
            sql.AppendLine("");
            // The second statement in the batch returns the unpaged total for the same house,
            // operator and condition filter as a second result set.
            sql.AppendLine("select COUNT(*) from Sales_PriceScheme a left join CRM_HouseInfo b on a.HouseID=b.ID  left join CRM_OperatorHouse c on  b.AncestorID+CONVERT(varchar(20),b.ID)+'|' like '%|'+convert(varchar(20),c.HouseID)+'|%'   where 1=1 and c.OperatorCode='" + System.Web.HttpContext.Current.Session["UserID"].ToString() + "'  " + condition);
            DataSet ds = new DataSet();

            DataSource.Query(sql.ToString(), ds);

            // The total is read from table 1, and table 0 holds the requested page.
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);

            return ds.Tables[0];
        }

        /// <summary>
        /// 得到全部记录(带菜单权限)
        /// </summary>
        /// <param name="pageSize">每页条数</param>
        /// <param name="currentPage">当前页</param>
        /// <param name="condition">查询条件</param>
        /// <param name="orderby">排序</param>
        /// <param name="totalCount">总条数</param>
        /// <param name="menuID">菜单ID</param>
        /// <param name="userID">用户ID</param>
        /// <returns></returns>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount, string menuID, Int64 userID)
        {
            //定义存储过程
            //存储过程参数
            ParameterList plist = new ParameterList();
            // Paging, filtering and menu permissions are left to the stored procedure. This code
            // reads the page from table 0 and the total from table 1, so the procedure must return
            // both.
            plist.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            plist.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            plist.addParameter("@Condition", SqlDbType.NVarChar, 2000, condition);
            plist.addParameter("@OrderBy", SqlDbType.NVarChar, 200, orderby);
            // menuID and userID are passed explicitly, and no session value is read.
            plist.addParameter("@MenuID", SqlDbType.VarChar, 100, menuID);
            plist.addParameter("@UserID", SqlDbType.BigInt, 8, userID);


            DataSet ds = new DataSet();
            DataSource.RunProc("Sales_PriceScheme_GetByQuery", plist, ds);

            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);

            return ds.Tables[0];
        }

        /// <summary>
        /// 得到全部记录
        /// </summary>
        /// <returns></returns>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            // Pages the same way as the first overload, but with no joins, no operator filter and
            // no total. GetByQueryCount with the same condition supplies the total.
            orderby = string.IsNullOrEmpty(orderby) ? "A.ID desc" : orderby;
            StringBuilder sql = new StringBuilder();
            sql.AppendLine("select * from ");
            sql.AppendLine("(");
            sql.AppendLine("	    select row_number()over (order by " + orderby + ") rowIndex,");
            sql.AppendLine("         a.*");
            sql.AppendLine("     from Sales_PriceScheme a");
            sql.AppendLine("     where 1=1 " + condition);
            sql.AppendLine(") mail");
            // For example, pageSize 10 with currentPage 0 returns rows 1 to 10.
            sql.AppendLine("where mail.rowIndex between " + (pageSize * (currentPage) + 1) + " and  " + (pageSize * (currentPage + 1)));
            sql.AppendLine("");

            DataSet ds = new DataSet();

            DataSource.Query(sql.ToString(), ds);

             return ds.Tables[0];
        }

        /// <summary>
        /// 得到全部记录
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        public int GetByQueryCount(string condition)
        {
            StringBuilder sql = new StringBuilder();
            // The table alias is a, as in the unjoined paged query, so the same condition string
            // works for both.
            sql.AppendLine("select COUNT(*) from Sales_PriceScheme a where 1=1 " + condition);
            DataSet ds = new DataSet();
            DataSource.Query(sql.ToString(), ds);
            return PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
        }
        /// <summary>
        /// 取得某条记录
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public DataTable Get(Int64 id)
        {
            StringBuilder sql = new StringBuilder();
            // Adds the checker, creator and updater names and the house name. The left joins keep
            // the scheme row even when any of these is missing. This joins UpdateUserID, while the
            // first paged list joins RunUserID.
            sql.AppendLine("select a.*,a7.UserName as CheckUserName,a10.UserName as CreateUserName,a12.UserName as UpdateUserName,b.HouseName from Sales_PriceScheme a ");
            sql.AppendLine("     left join System_Users a7 on a.CheckUserID=a7.UserID ");
            sql.AppendLine("     left join System_Users a10 on a.CreateUserID=a10.UserID ");
            sql.AppendLine("     left join System_Users a12 on a.UpdateUserID=a12.UserID ");
            sql.AppendLine("     left join CRM_HouseInfo b on a.HouseID=b.ID ");
            sql.AppendLine("where a.Id=" + id);

            DataTable dt = new DataTable();
            // dt is created here, so the caller always gets a table object and never null.
            DataSource.Query(sql.ToString(), null, dt);

            return dt;
        }


        /// <summary>
        /// 保存价格方案
        /// </summary>
        /// <param name="priceSchemeID">ID:有值则修改，没有则新增</param>
        /// <param name="houseID">房产ID</param>
        /// <param name="schemeName">方案名称</param>
        /// <param name="saleMode">销售方式</param>
        /// <param name="schemeDate">方案日期</param>
        /// <param name="schemeRemark">方案备注</param>
        /// <param name="createUserID">创建人</param>
        /// <param name="updateUserID">修改人</param>
        /// <param name="saveStr">保存信息</param>
        /// <param name="ip">操作人IP</param>
        /// <param name="averagePrice">批销均价</param>
        /// <returns></returns>
        public ReturnCode Save(long priceSchemeID, long houseID, string schemeName, int saleMode
            , DateTime schemeDate, string schemeRemark, long createUserID, long updateUserID, string saveStr, string ip, string averagePrice)
        {
            // One procedure both inserts and updates: a priceSchemeID above zero edits that
            // scheme, and anything else creates a new one. saveStr carries the house-level data as
            // a single string.
            ParameterList plist = new ParameterList();
            plist.addParameter("@PriceSchemeID", SqlDbType.BigInt, 8, priceSchemeID);          
            plist.addParameter("@HouseID", SqlDbType.BigInt, 8, houseID);
            plist.addParameter("@SchemeName", SqlDbType.VarChar, 800, schemeName);
            plist.addParameter("@SaleMode", SqlDbType.Int, 4, saleMode);            
            plist.addParameter("@SchemeDate", SqlDbType.DateTime, 8, schemeDate);
            plist.addParameter("@SchemeRemark", SqlDbType.VarChar, 8000, schemeRemark);
            plist.addParameter("@CreateUserID", SqlDbType.BigInt, 8, createUserID);
            plist.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, updateUserID);
            plist.addParameter("@SaveStr", SqlDbType.VarChar, -1, saveStr);
            plist.addParameter("@IP", SqlDbType.VarChar, 100, ip);
            // averagePrice arrives as text and is converted with PublicFuction.CNullToDec before
            // it is bound as a Decimal.
            plist.addParameter("@AveragePrice", SqlDbType.Decimal, 0, PublicFuction.CNullToDec(averagePrice));
            // type holds the word for "edit" or "add", which is spliced into the messages for
            // -9060 to -9090.
            string type = (priceSchemeID > 0) ? "修改" : "新增";
            ReturnCode result = DataSource.RunProc("Sales_PriceSchemeSave", plist);
            // Known codes get readable text, and other codes keep the Summary the procedure call
            // produced. -8010 means the scheme is not pending review and -9005 means the house
            // list is empty. -9010 and -9020 mean a parent or child house already has a scheme
            // dated later than this one.
            if (result.Code == -8010)
            {
                result.Summary = "当前状态不为“待审核”，不能修改价格方案";
            }
            else if (result.Code == -9005)
            {
                result.Summary = "房产列表为空！，不能新增价格方案";
            }
            else if (result.Code == -9010)
            {
                result.Summary = "已经存在父级房产价格方案晚于此方案执行日期，不能新增价格方案";
            }
            else if (result.Code == -9020)
            {
                result.Summary = "已经存在子级房产价格方案晚于此方案执行日期，不能新增价格方案";
            }
            else if (result.Code == -9060)
            {
                // Codes -9060 to -9080 require main houses and their combined or attached houses
                // to be in the scheme together and to be priced or unpriced together. -9090
                // rejects houses that lack a presale permit.
                result.Summary = "存在[主房产]在此价格方案中，[拼合房产]或[附属房产]不在此价格方案中，不能" + type + "价格方案";
            }
            else if (result.Code == -9070)
            {
                result.Summary = "存在[主房产]总价大于0，[拼合房产]或[附属房产]总价为0或未设置，不能" + type + "价格方案";
            }
            else if (result.Code == -9080)
            {
                result.Summary = "[拼合房产]或[附属房产]总价大于0，存在[主房产]总价为0或未设置，不能" + type + "价格方案";
            }
            else if (result.Code == -9090)
            {
                result.Summary = "房产列表中存在没有预售证的房产，不能" + type + "价格方案";
            }
           
            return result;
        }

        public DataTable GetPriceSchemeHouse(long houseID, long priceSchemeID)
        {
            // Loads the house rows for the given house and scheme into the returned table through
            // Sales_GetPriceSchemeHouse.
            ParameterList plist = new ParameterList();
            plist.addParameter("@HouseID", SqlDbType.BigInt, 8, houseID);
            plist.addParameter("@PriceSchemeID", SqlDbType.BigInt, 8, priceSchemeID);            
           
            DataTable mail = new DataTable();
            ReturnCode code = DataSource.RunProc("Sales_GetPriceSchemeHouse", plist, mail);
           
            return mail;
        }

        /// <summary>
        /// 方案删除
        /// </summary>
        /// <param name="priceSchemeID"></param>
        /// <param name="userID"></param>
        /// <param name="ip"></param>
        /// <returns></returns>
        public ReturnCode PriceSchemeDelete(long priceSchemeID, long userID,string ip)
        {
            ParameterList plist = new ParameterList();
            plist.addParameter("@PriceSchemeID", SqlDbType.BigInt, 8, priceSchemeID);
            plist.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            plist.addParameter("@IP", SqlDbType.VarChar, 100, ip);

            // Sales_PriceSchemeDelete checks its rules inside the procedure, unlike
            // Delete(string). -9010 means the scheme is not pending review, and -9020 and -9030
            // mean a parent or child house has a later-dated scheme.
            ReturnCode result = DataSource.RunProc("Sales_PriceSchemeDelete", plist);
            // The same numbers mean different things for each procedure, so every method keeps its
            // own mapping.
            if (result.Code == -9010)
            {
                result.Summary = "当前状态不为“待审核”，不能删除价格方案";
            }
            else if (result.Code == -9020)
            {
                result.Summary = "存在父级房产价格方案晚于此方案执行日期，不能删除价格方案";
            }
            else if (result.Code == -9030)
            {
                result.Summary = "存在子级房产价格方案晚于此方案执行日期，不能删除价格方案";
            }
            return result;
        }

        /// <summary>
        /// 方案审核
        /// </summary>
        /// <param name="priceSchemeID"></param>
        /// <param name="userID"></param>
        /// <param name="ip"></param>
        /// <returns></returns>
        public ReturnCode PriceSchemeCheck(long priceSchemeID, long userID, string ip)
        {
            ParameterList plist = new ParameterList();
            plist.addParameter("@PriceSchemeID", SqlDbType.BigInt, 8, priceSchemeID);
            plist.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            plist.addParameter("@IP", SqlDbType.VarChar, 100, ip);

            ReturnCode result = DataSource.RunProc("Sales_PriceSchemeCheck", plist);
            // -120 means the scheme has already been deleted, and -9010 means it is not pending
            // review.
            if (result.Code == -120)
            {
                result.Summary = "当前数据已经被删除，不能审核价格方案";
            }
            else if (result.Code == -9010)
            {
                result.Summary = "当前状态不为“待审核”，不能审核价格方案";
            }

            return result;
        }

        /// <summary>
        /// 方案反审核
        /// </summary>
        /// <param name="priceSchemeID"></param>
        /// <param name="userID"></param>
        /// <param name="ip"></param>
        /// <returns></returns>
        public ReturnCode PriceSchemeUnCheck(long priceSchemeID, long userID, string ip)
        {
            ParameterList plist = new ParameterList();
            plist.addParameter("@PriceSchemeID", SqlDbType.BigInt, 8, priceSchemeID);
            plist.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            plist.addParameter("@IP", SqlDbType.VarChar, 100, ip);

            ReturnCode result = DataSource.RunProc("Sales_PriceSchemeUnCheck", plist);
            // Only a reviewed scheme can be unchecked, and -9010 reports any other status.
            if (result.Code == -9010)
            {
                result.Summary = "当前状态不为“已审核”，不能反审核价格方案";
            }

            return result;
        }

        /// <summary>
        /// 方案执行
        /// 修改房间的价格方案ID
        /// 修改房产的节点价格方案ID
        /// </summary>
        /// <param name="priceSchemeID"></param>
        /// <param name="userID"></param>
        /// <param name="ip"></param>
        /// <returns></returns>
        public ReturnCode PriceSchemeRun(long priceSchemeID, long userID, string ip)
        {
            ParameterList plist = new ParameterList();
            plist.addParameter("@PriceSchemeID", SqlDbType.BigInt, 8, priceSchemeID);
            plist.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            plist.addParameter("@IP", SqlDbType.VarChar, 100, ip);

            // Run refuses on status (-9010, not reviewed) and on date (-9020, before the run
            // date). Among parent and child houses, -9025 means an earlier unexecuted parent
            // scheme must run first, and -9030 and -9040 mean later executed schemes exist. It
            // also repeats Save's main/combined/attached house rules (-9060 to -9080).
            ReturnCode result = DataSource.RunProc("Sales_PriceSchemeRun", plist);
            if (result.Code == -9010)
            {
                result.Summary = "当前状态不为“已审核”，不能执行价格方案";
            }
            else if (result.Code == -9020)
            {
                result.Summary = "当前时间早于执行日期，不能执行价格方案";
            }
            else if (result.Code == -9025)
            {
                result.Summary = "存在父级房产未执行的价格方案早于此方案执行日期，请先执行父级房产未执行的价格方案";
            }
            else if (result.Code == -9030)
            {
                result.Summary = "存在父级房产已执行的价格方案晚于此方案执行日期，不能执行价格方案";
            }
            else if (result.Code == -9040)
            {
                result.Summary = "存在子级房产已执行的价格方案晚于此方案执行日期，不能执行价格方案";
            }
            
            else if (result.Code == -9060)
            {
                result.Summary = "存在[主房产]在此价格方案中，[拼合房产]或[附属房产]不在此价格方案中，不能执行价格方案";
            }
            else if (result.Code == -9070)
            {
                result.Summary = "存在[主房产]总价大于0，[拼合房产]或[附属房产]总价为0或未设置，不能执行价格方案";
            }
            else if (result.Code == -9080)
            {
                result.Summary = "[拼合房产]或[附属房产]总价大于0，存在[主房产]总价为0或未设置，不能执行价格方案";
            }

            return result;
        }

        /// <summary>
        /// 方案失效
        /// 修改房间的价格方案ID为0
        /// 修改房产的节点价格方案ID为上级的价格方案ID
        /// </summary>
        /// <param name="priceSchemeID"></param>
        /// <param name="userID"></param>
        /// <param name="ip"></param>
        /// <returns></returns>
        public ReturnCode PriceSchemeInvalid(long priceSchemeID, long userID, string ip)
        {
            ParameterList plist = new ParameterList();
            plist.addParameter("@PriceSchemeID", SqlDbType.BigInt, 8, priceSchemeID);
            plist.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            plist.addParameter("@IP", SqlDbType.VarChar, 100, ip);

            // No codes are mapped here, so a failure keeps the Summary produced by the procedure
            // call.
            ReturnCode result = DataSource.RunProc("Sales_PriceSchemeInvalid", plist);          
            return result;
        }

         /// <summary>
        /// 方案反失效
        ///  修改房间的价格方案ID
        ///  修改房产的节点价格方案ID
        /// </summary>
        /// <param name="priceSchemeID"></param>
        /// <param name="userID"></param>
        /// <param name="ip"></param>
        /// <returns></returns>
        public ReturnCode PriceSchemeUnInvalid(long priceSchemeID, long userID, string ip)
        {
            ParameterList plist = new ParameterList();
            plist.addParameter("@PriceSchemeID", SqlDbType.BigInt, 8, priceSchemeID);
            plist.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            plist.addParameter("@IP", SqlDbType.VarChar, 100, ip);

            ReturnCode result = DataSource.RunProc("Sales_PriceSchemeUnInvalid", plist);
            // -9010, -9020 and -9030 mean a parent house, a child house, or the same house already
            // has a pushed scheme, and any of them blocks restoring this one.
            if (result.Code == -9010)
            {
                result.Summary = "存在父级房产已推盘的价格方案，不能执行价格方案反失效！";
            }
            else if (result.Code == -9020)
            {
                result.Summary = "存在子级房产已推盘的价格方案，不能执行价格方案反失效！";
            }
            else if (result.Code == -9030)
            {
                result.Summary = "存在当前房产已推盘的价格方案，不能执行价格方案反失效！";
            }
            return result;
        }

        /// <summary>
        /// 方案修改
        /// （修改价格方案对应房间的 底价比例和均价浮动比例）
        /// </summary>
        /// <param name="priceSchemeID"></param>
        /// <param name="discountRate"></param>
        /// <param name="floatDiscount"></param>
        /// <returns></returns>
        public ReturnCode DiscountModify(long priceSchemeID,string discountRate, string floatDiscount) {
            // Both updates run in one explicit transaction, so the scheme's house rows and its
            // rooms get the same DiscountRate and FloatDiscount. A room changes only if it points
            // to this scheme and its house is listed in the scheme.
            string sqlText = "Begin tran  \r\n" +
                             "update Sales_PriceSchemeHouse set DiscountRate = @DiscountRate,FloatDiscount = @FloatDiscount where PriceSchemeID = @PriceSchemeID\r\n" +
                             "update Crm_RoomInfo set DiscountRate = @DiscountRate,FloatDiscount = @FloatDiscount where PriceSchemeID = @PriceSchemeID \r\n" +
                             "and HouseID in (select HouseID from Sales_PriceSchemeHouse where PriceSchemeID = @PriceSchemeID) \r\n" +

                             "Commit tran \r\n";

            // These values are bound as parameters rather than concatenated into the text, unlike
            // the SQL-building methods above.
            ParameterList paras = new ParameterList();
            paras.addParameter("@PriceSchemeID", SqlDbType.BigInt, 0, priceSchemeID);
            paras.addParameter("@DiscountRate", SqlDbType.Decimal, 0, discountRate);
            paras.addParameter("@FloatDiscount", SqlDbType.Decimal, 0, floatDiscount);
            ReturnCode result = new ReturnCode();
            try
            {
                // Any exception from Execute becomes Code -999 with a Summary from
                // PublicFrame.GetReplacedMessage, so the caller receives a ReturnCode instead of
                // the exception.
                result = DataSource.Execute(sqlText, paras);
            }
            catch (Exception ee)
            {
                result.Summary = new PublicFrame().GetReplacedMessage(ee.Message);
                result.Code = -999;
            }

            return result;
        }
    }
}
