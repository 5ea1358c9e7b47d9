/*
 * Reads and writes project news rows in the ProjectExpand_ProjectNews table: inserts, full-row
 * updates, soft and hard deletes, single-row lookups, neighbour lookups, paged and filtered lists,
 * and rankings built from read-log counts. Most readers share one pattern. They build a cache key
 * from their arguments and return the cached object if one exists. Otherwise they query through
 * SqlLib and store the DataTable, or the ProjectNewsInfo bound by RearderBind, under that key.
 * Writes call RemoveAllCache, which drops every entry grouped under the table name. The paged
 * lists instead hand ChangePage its own cache key, and the GetMaxOrderID methods are not cached at
 * all.
 */
using System;
using System.Collections;
using System.Data;
using System.Text;
using Zalbevo.Common;
using Zalbevo.Model;

namespace Zalbevo.SqlServer
{
    /// <summary>
    /// 项目新闻表数据库类
    /// </summary>
    public class ProjectNewsDB
    {
        /// <summary>
        /// The same string serves as the SQL table name in every query and as the parent key that
        /// groups this class's cache entries, so changing it moves both.
        /// </summary>
        private static string tableName = "ProjectExpand_ProjectNews";

        #region 缓存相关
        /// <summary>
        /// 移除项目新闻表所有缓存
        /// </summary>
        public static void RemoveAllCache()
        {
            DoCache.RemoveCacheByParentKey(tableName);//移除项目新闻表所有缓存
        }
        /// <summary>
        /// 删除指定KEY的项目新闻表缓存
        /// </summary>
        /// <param name="key">KEY</param>
        public static void RemoveCache(string key)
        {
            DoCache.RemoveCache(tableName, key);
        }
        /// <summary>
        /// 设置项目新闻表缓存数据
        /// </summary>
        /// <param name="key">要保存的键名</param>
        /// <param name="val">要保存的对象</param>
        public static void SetCache(string key, object val)
        {
            // The last argument, 60, is passed unchanged for every entry this class stores, so all
            // cached lookups and lists here share the same setting.
            DoCache.SetCache(tableName, key, val, 60);
        }
        /// <summary>
        /// 获取项目新闻表缓存数据
        /// </summary>
        /// <param name="key">要保存的键名</param>
        /// <returns>缓存对象</returns>
        public static object GetCache(string key)
        {
            // Callers cast the returned object to the type they stored under that key:
            // ProjectNewsInfo for single rows and DataTable for lists. Reusing a key for another
            // type would make that cast throw.
            return DoCache.GetCache(tableName, key);
        }
        #endregion

        #region 绑定
        /// <summary>
        /// 绑定（内部方法）
        /// </summary>
        /// <param name="dt">DataTable表</param>
        /// <returns>绑定对象</returns>
        private static ProjectNewsInfo RearderBind(DataTable dt)
        {
            // A new object is returned even when the table is null or empty, so this method never
            // returns null. A missing row yields an object holding only ProjectNewsInfo's own
            // defaults, and callers cache that object like a real hit.
            ProjectNewsInfo  iInfo = new ProjectNewsInfo();
            if (dt != null && dt.Rows.Count > 0)
            {
                // Only the first row is read and any further rows are ignored. Each column is
                // looked up by name, so the queries feeding this method must return all of these
                // columns, and select * is used for that.
                iInfo.NewsID = SqlLib.GetInt(dt.Rows[0]["NewsID"]);
                iInfo.ProjectID = SqlLib.GetInt(dt.Rows[0]["ProjectID"]);
                iInfo.ProductName = SqlLib.GetString(dt.Rows[0]["ProductName"]);
                iInfo.ClassID = SqlLib.GetInt(dt.Rows[0]["ClassID"]);
                iInfo.Title = SqlLib.GetString(dt.Rows[0]["Title"]);
                iInfo.Title2 = SqlLib.GetString(dt.Rows[0]["Title2"]);
                iInfo.Images = SqlLib.GetString(dt.Rows[0]["Images"]);
                iInfo.Author = SqlLib.GetString(dt.Rows[0]["Author"]);
                iInfo.Source = SqlLib.GetString(dt.Rows[0]["Source"]);
                iInfo.Summary = SqlLib.GetString(dt.Rows[0]["Summary"]);
                iInfo.Details = SqlLib.GetString(dt.Rows[0]["Details"]);
                iInfo.OrderID = SqlLib.GetInt(dt.Rows[0]["OrderID"]);
                // The status text is turned back into a StatusType here; Add and Update write it
                // as the enum's ToString() text, so the two must stay in step.
                iInfo.Status = ClassInfo.StringToStatusType(dt.Rows[0]["Status"]);
                iInfo.Veiws = SqlLib.GetInt(dt.Rows[0]["Veiws"]);
                iInfo.Recommend = SqlLib.GetString(dt.Rows[0]["Recommend"]);
	            iInfo.PublishTime = SqlLib.GetDateTime(dt.Rows[0]["PublishTime"]);
	            iInfo.CreateUserID = SqlLib.GetInt(dt.Rows[0]["CreateUserID"]);
	            iInfo.CreateDate = SqlLib.GetDateTime(dt.Rows[0]["CreateDate"]);
	            iInfo.UpdateUserID = SqlLib.GetInt(dt.Rows[0]["UpdateUserID"]);
	            iInfo.UpdateDate = SqlLib.GetDateTime(dt.Rows[0]["UpdateDate"]);
            }
            return iInfo;
        }
        #endregion

        #region 增删改
        /// <summary>
        /// 增加一条记录
        /// </summary>
        /// <param name="Info"></param>
        /// <returns></returns>
        public static int Add(ProjectNewsInfo Info)
        {
            // Stays 0 when the insert batch returns no row, and the cache is then left untouched.
            int returnValue = 0;
            SqlLib d = new SqlLib();
            StringBuilder iSql = new StringBuilder();
            // NewsID is left out of the column list because the database assigns it; the trailing
            // select reads that value back.
            iSql.Append("INSERT INTO " + tableName + "(");
            iSql.Append("[ClassID],[ProjectID],[ProductName],[Title],[Title2],[Images],[Author],[Source],[Summary],[Details],[OrderID],[Status],[Veiws],[Recommend],[PublishTime],[CreateUserID],[CreateDate],[UpdateUserID],[UpdateDate]");
            iSql.Append(")VALUES(");
            iSql.Append("@ClassID,@ProjectID,@ProductName,@Title,@Title2,@Images,@Author,@Source,@Summary,@Details,@OrderID,@Status,@Veiws,@Recommend,@PublishTime,@CreateUserID,@CreateDate,@UpdateUserID,@UpdateDate");
            iSql.Append(")\r\n");
            // The second statement in the batch returns the identity value as a one-row result
            // named newsid, which is why the batch runs through DoExecuteSqlString and not a
            // non-query call.
            iSql.Append("select @@IDENTITY as newsid");
            ArrayList iParamList = new ArrayList();
            iParamList.Add(d.CreateParameter("@ClassID", SqlDbType.Int, Info.ClassID));
            iParamList.Add(d.CreateParameter("@ProjectID", SqlDbType.Int, Info.ProjectID));
            iParamList.Add(d.CreateParameter("@ProductName", SqlDbType.VarChar, Info.ProductName));
            iParamList.Add(d.CreateParameter("@Title", SqlDbType.VarChar, Info.Title));
            iParamList.Add(d.CreateParameter("@Title2", SqlDbType.VarChar, Info.Title2));
            iParamList.Add(d.CreateParameter("@Images", SqlDbType.VarChar, Info.Images));
            iParamList.Add(d.CreateParameter("@Author", SqlDbType.VarChar, Info.Author));
            iParamList.Add(d.CreateParameter("@Source", SqlDbType.VarChar, Info.Source));
            iParamList.Add(d.CreateParameter("@Summary", SqlDbType.VarChar, Info.Summary));
            iParamList.Add(d.CreateParameter("@Details", SqlDbType.VarChar, Info.Details));
            iParamList.Add(d.CreateParameter("@OrderID", SqlDbType.Int, Info.OrderID));
            // Status is stored as the enum name text, the same form the status filters elsewhere
            // in this class compare against.
            iParamList.Add(d.CreateParameter("@Status", SqlDbType.VarChar, Info.Status.ToString()));
            iParamList.Add(d.CreateParameter("@Veiws", SqlDbType.Int, Info.Veiws));
            iParamList.Add(d.CreateParameter("@Recommend", SqlDbType.VarChar, Info.Recommend));
            iParamList.Add(d.CreateParameter("@PublishTime", SqlDbType.DateTime, Info.PublishTime));
            iParamList.Add(d.CreateParameter("@CreateUserID", SqlDbType.Int, Info.CreateUserID));
            iParamList.Add(d.CreateParameter("@CreateDate", SqlDbType.DateTime, Info.CreateDate));
            iParamList.Add(d.CreateParameter("@UpdateUserID", SqlDbType.Int, Info.UpdateUserID));
            iParamList.Add(d.CreateParameter("@UpdateDate", SqlDbType.DateTime, Info.UpdateDate));
            DataTable dt = d.DoExecuteSqlString(iSql.ToString(), iParamList);
            if (dt != null && dt.Rows.Count > 0)
            {
                RemoveAllCache();
                // If the database gives the new row identity 57, the method returns 57; the caller
                // uses this ID for later GetInfo or Update calls.
                returnValue = SqlLib.GetInt(dt.Rows[0]["newsid"]);
            }
            return returnValue;
        }

        /// <summary>
        /// 更新一条记录
        /// </summary>
        /// <param name="Info"></param>
        /// <returns></returns>
        public static int Update(ProjectNewsInfo Info)
        {
            int returnValue = 0;
            SqlLib d = new SqlLib();
            StringBuilder iSql = new StringBuilder();
            // Every column is overwritten, including CreateUserID and CreateDate, so the caller
            // must pass a fully populated object, such as one loaded with GetInfo and then edited,
            // or those fields will be replaced with whatever the object holds.
            iSql.Append("UPDATE " + tableName + " SET ");
            iSql.Append(" [ClassID] = @ClassID, [ProjectID]=@ProjectID,[Title] = @Title,[ProductName] = @ProductName,[Title2] = @Title2,[Images] = @Images");
            iSql.Append(",[Author] = @Author,[Source] = @Source,[Summary] = @Summary,[Details] = @Details,[OrderID] = @OrderID");
            iSql.Append(",[Status] = @Status,[Veiws] = @Veiws,[Recommend] = @Recommend,[PublishTime] = @PublishTime");
            iSql.Append(",[CreateUserID] = @CreateUserID,[CreateDate] = @CreateDate,[UpdateUserID] = @UpdateUserID,[UpdateDate] = @UpdateDate");
            iSql.Append(" WHERE NewsID=@NewsID");
            ArrayList iParamList = new ArrayList();
            iParamList.Add(d.CreateParameter("@ClassID", SqlDbType.Int, Info.ClassID));
            iParamList.Add(d.CreateParameter("@ProjectID", SqlDbType.Int, Info.ProjectID));
            iParamList.Add(d.CreateParameter("@ProductName", SqlDbType.VarChar, Info.ProductName));
            iParamList.Add(d.CreateParameter("@Title", SqlDbType.VarChar, Info.Title));
            iParamList.Add(d.CreateParameter("@Title2", SqlDbType.VarChar, Info.Title2));
            iParamList.Add(d.CreateParameter("@Images", SqlDbType.VarChar, Info.Images));
            iParamList.Add(d.CreateParameter("@Author", SqlDbType.VarChar, Info.Author));
            iParamList.Add(d.CreateParameter("@Source", SqlDbType.VarChar, Info.Source));
            iParamList.Add(d.CreateParameter("@Summary", SqlDbType.VarChar, Info.Summary));
            iParamList.Add(d.CreateParameter("@Details", SqlDbType.VarChar, Info.Details));
            iParamList.Add(d.CreateParameter("@OrderID", SqlDbType.Int, Info.OrderID));
            iParamList.Add(d.CreateParameter("@Status", SqlDbType.VarChar, Info.Status.ToString()));
            iParamList.Add(d.CreateParameter("@Veiws", SqlDbType.Int, Info.Veiws));
            iParamList.Add(d.CreateParameter("@Recommend", SqlDbType.VarChar, Info.Recommend));
            iParamList.Add(d.CreateParameter("@PublishTime", SqlDbType.DateTime, Info.PublishTime));
            iParamList.Add(d.CreateParameter("@CreateUserID", SqlDbType.Int, Info.CreateUserID));
            iParamList.Add(d.CreateParameter("@CreateDate", SqlDbType.DateTime, Info.CreateDate));
            iParamList.Add(d.CreateParameter("@UpdateUserID", SqlDbType.Int, Info.UpdateUserID));
            iParamList.Add(d.CreateParameter("@UpdateDate", SqlDbType.DateTime, Info.UpdateDate));
            // NewsID only selects the row and is not itself changed. An ID that matches nothing
            // updates no rows.
            iParamList.Add(d.CreateParameter("@NewsID", SqlDbType.Int, Info.NewsID));
            returnValue = d.DoExecuteSqlStringNonQuery(iSql.ToString(), iParamList);
            // The cache is cleared whatever count the update returns, so even an update that
            // changed nothing drops all cached lookups and lists.
            RemoveAllCache();
            return returnValue;
        }
        #endregion

        #region 获取实例
        /// <summary>
        /// 获取实例
        /// </summary>
        /// <param name="newsid">新闻ID</param>
        /// <returns>ProjectNewsInfo对象实例</returns>
        public static ProjectNewsInfo GetInfo(int newsid)
        {
            // The int and string overloads use different key prefixes, so a product name that
            // looks like a number cannot hit an entry cached by ID.
            string key = "ProjectNewsGetInfoById@" + newsid;
            if (GetCache(key) != null)
            {
                return (ProjectNewsInfo)GetCache(key);
            }
            else
            {
                ArrayList iList = new ArrayList();
                SqlLib d = new SqlLib();
                iList.Add(d.CreateParameter("@newsid", SqlDbType.Int, newsid));
                // StatusType.DELETE is written in as its name, so a row sent to the recycle bin by
                // Delete is no longer found and the caller gets an empty object.
                string sql = "select * from " + tableName + " where newsid=@newsid and status!='" + StatusType.DELETE + "'";
                ProjectNewsInfo info = RearderBind(d.DoExecuteSqlString(sql, iList));
                // The empty object for a missing ID is cached too. Repeated lookups of that ID
                // skip the database until a write clears the cache.
                SetCache(key, info);
                return info;
            }
        }

        /// <summary>
        /// 获取实例
        /// </summary>
        /// <param name="ProductName">产品名称</param>
        /// <returns>ProjectNewsInfo对象实例</returns>
        public static ProjectNewsInfo GetInfo(string ProductName)
        {
            string key = "ProjectNewsGetInfoByProductName@" + ProductName;
            if (GetCache(key) != null)
            {
                return (ProjectNewsInfo)GetCache(key);
            }
            else
            {
                ArrayList iList = new ArrayList();
                SqlLib d = new SqlLib();
                iList.Add(d.CreateParameter("@ProductName", SqlDbType.VarChar, ProductName));
                // There is no ORDER BY here, so if several non-deleted rows share a product name,
                // RearderBind binds whichever row the database returns first.
                string sql = "select * from " + tableName + " where ProductName=@ProductName and status!='" + StatusType.DELETE + "'";
                ProjectNewsInfo info = RearderBind(d.DoExecuteSqlString(sql, iList));
                SetCache(key, info);
                return info;
            }
        }
        #endregion



        #region 获取相邻新闻实体对象
        /// <summary>
        /// 获取上一条记录
        /// </summary>
        /// <param name="classid">栏目ID</param>
        /// <param name="newsid">新闻ID</param>
        /// <returns></returns>
        public static ProjectNewsInfo GetPrevInfo(int classid, int newsid)
        {
            // The $ separator keeps the pair unambiguous: class 1 with news 23 gives "1$23", while
            // class 12 with news 3 gives "12$3".
            string key = "ProjectNewsGetPrevInfo@" + classid + "$" + newsid;
            if (GetCache(key) != null)
            {
                return (ProjectNewsInfo)GetCache(key);
            }
            else
            {
                ArrayList iList = new ArrayList();
                SqlLib d = new SqlLib();
                iList.Add(d.CreateParameter("@classid", SqlDbType.Int, classid));
                iList.Add(d.CreateParameter("@newsid", SqlDbType.Int, newsid));
                // Previous means the largest NORMAL newsid below the given one in the same class.
                // With NORMAL ids 3, 7 and 12 in a class, newsid 12 gives 7 and newsid 3 gives an
                // empty object. The given newsid itself need not exist.
                string sql = "select top 1 * from " + tableName + " where newsid<@newsid and classid=@classid and status='" + StatusType.NORMAL + "' order by newsid desc";
                ProjectNewsInfo info = RearderBind(d.DoExecuteSqlString(sql, iList));
                SetCache(key, info);
                return info;
            }
        }

        /// <summary>
        /// 获取下一条记录
        /// </summary>
        /// <param name="classid">栏目ID</param>
        /// <param name="newsid">新闻ID</param>
        /// <returns></returns>
        public static ProjectNewsInfo GetNextInfo(int classid, int newsid)
        {
            string key = "ProjectNewsGetNextInfo@" + classid + "$" + newsid;
            if (GetCache(key) != null)
            {
                return (ProjectNewsInfo)GetCache(key);
            }
            else
            {
                ArrayList iList = new ArrayList();
                SqlLib d = new SqlLib();
                iList.Add(d.CreateParameter("@classid", SqlDbType.Int, classid));
                iList.Add(d.CreateParameter("@newsid", SqlDbType.Int, newsid));
                // The mirror of GetPrevInfo: it returns the smallest larger NORMAL id in the
                // class. With ids 3, 7 and 12, newsid 7 gives 12 and newsid 12 gives an empty
                // object.
                string sql = "select top 1 * from " + tableName + " where newsid>@newsid and classid=@classid and status='" + StatusType.NORMAL + "' order by newsid asc";
                ProjectNewsInfo info = RearderBind(d.DoExecuteSqlString(sql, iList));
                SetCache(key, info);
                return info;
            }
        }

        /// <summary>
        /// 获取最新发布的新闻
        /// </summary>
        /// <param name="classid">栏目ID</param>
        /// <param name="proid">项目ID</param>
        /// <returns></returns>
        public static ProjectNewsInfo GetRecentlyInfo(int classid, int proid)
        {
            string key = "ProjectGetRecentlyInfo@" + classid + "$" + proid;
            if (GetCache(key) != null)
            {
                return (ProjectNewsInfo)GetCache(key);
            }
            else
            {
                ArrayList iList = new ArrayList();
                SqlLib d = new SqlLib();
                iList.Add(d.CreateParameter("@classid", SqlDbType.Int, classid));
                iList.Add(d.CreateParameter("@proid", SqlDbType.Int, proid));
                // Recency is judged by the highest newsid, not by PublishTime, so a row inserted
                // later but given an older publish time still wins.
                string sql = "select top 1 * from " + tableName + " where projectid=@proid and classid=@classid and status='" + StatusType.NORMAL + "' order by newsid desc";
                ProjectNewsInfo info = RearderBind(d.DoExecuteSqlString(sql, iList));
                SetCache(key, info);
                return info;
            }
        }
        #endregion

        #region 获取项目新闻列表


        /// <summary>
        /// 获取数据
        /// </summary>
        /// <param name="pagesize">每页大小</param>
        /// <param name="pageindex">页索引</param>
        /// <param name="q">搜索关键词</param>
        /// <param name="status">审核状态,NULL表示搜索全部</param>
        /// <param name="projectid">项目ID</param>
		/// <param name="createuserid">创建人ID</param>
        /// <param name="recommend">推荐类型,
        /// 如果是由字母、数字组成的字符串，则进行精确搜索是否推荐</param>
        /// <param name="ordercolumn">排序字段名称</param>
        /// <param name="ordertype">排序规则</param>
        public static DataTable GetList(
            int pagesize
            , int pageindex, string q,StatusType status
            , int projectid
            , int createuserid
            , string recommend,
            string ordercolumn, OrderType ordertype
    )
        {
            ChangePage p = new ChangePage();
            p.SetPageSize = pagesize;
            p.SetPageIndex = pageindex;
            p.IsCacheData = true;
            // Every argument is part of the key, so each filter, sort and page combination is
            // cached separately by ChangePage.
            p.SetCacheKey = tableName + "$" + pagesize + "$" + pageindex + "$" + q + "$" + status + "$" + projectid + "$" + createuserid + "$" + recommend + "$" + ordercolumn + "$" + ordertype;

            SqlLib d = new SqlLib();
            StringBuilder iStrWhere = new StringBuilder();
            ArrayList iParamList = new ArrayList();
            // Deleted rows are always excluded. Each later condition starts with " and ", so the
            // string stays a chain of and-clauses.
            iStrWhere.Append(" and status!='" + StatusType.DELETE + "'");
            if (q != "")
            {
                // The keyword goes in as a parameter and is wrapped with % inside SQL, so it
                // matches any substring of the title or the Summary. An empty q skips this filter.
                iStrWhere.Append(" and ([title] like '%' + @q + '%' or Summary like '%' + @q + '%')");
                iParamList.Add(d.CreateParameter("@q", SqlDbType.VarChar, q));
            }
            if (createuserid > 0)
            {
                // These IDs are ints written straight into the SQL. A value of 0 or below adds no
                // filter at all.
                iStrWhere.Append(" and CreateUserID=" + createuserid);
            }
            if (projectid > 0)
            {
                iStrWhere.Append(" and projectid=" + projectid);
            }
            // StatusType.NULL means no status filter. The "or @status=''" part also lets every row
            // through whenever the status text is empty.
            if (status !=  StatusType.NULL)
            {
                iStrWhere.Append(" and ([status]=@status or @status='')");
				iParamList.Add(d.CreateParameter("@status",SqlDbType.VarChar,status.ToString()));
            }

            // The recommend filter applies only to a value of 1 to 50 letters, digits and hyphens.
            // An empty value, or one with commas or other characters, adds no recommend condition,
            // and this check also limits what text can be written into the charindex clause.
            if (Zalbevo.Common.Utils.IsMatch(recommend, @"^[a-zA-Z\d-]{1,50}$"))
            {
                // Wraps the value in commas. Because the value itself holds no comma, the
                // charindex test below matches rows whose comma-separated Recommend field holds
                // the value as one whole item.
                recommend = "," + recommend + ",";
                // For recommend "hot", ",hot," is found in ",new,hot," and the row matches; it is
                // not found in ",hotter,", so that row does not.
                iStrWhere.Append(" and charindex('" + recommend + "', ',' + recommend + ',')>0");
            }

            string iOrderColumn = "orderid";
            // ToLower is called on ordercolumn, so it must not be null. The switch below maps it
            // to a fixed set of columns, and only those column texts ever reach the ORDER BY.
            ordercolumn = ordercolumn.ToLower();
            switch (ordercolumn)
            {
                case "classid": iOrderColumn = "[classid]"; break;
                case "status": iOrderColumn = "status"; break;
                case "orderid": iOrderColumn = "orderid"; break;
                // "hits" and "veiws" both sort by the Veiws column, "addtime" sorts by
                // PublishTime, and any unknown name falls back to orderid.
                case "hits": iOrderColumn = "Veiws"; break;
                case "veiws": iOrderColumn = "Veiws"; break;
                case "addtime": iOrderColumn = "PublishTime"; break;
                default: iOrderColumn = "orderid"; break;
            }

            // The trailing "newsid desc" breaks ties between rows with equal sort values, so the
            // rows stay in a fixed order from page to page. "newsid" is also passed to ChangePage
            // as the key column.
            DataTable iDt = p.GetDataTable(tableName, "*", "newsid", iStrWhere.ToString(), " order by " + iOrderColumn + " " + ordertype + ",newsid desc",iParamList);
            return iDt;
        }



        /// <summary>
        /// 获取数据
        /// </summary>
        /// <param name="pagesize">每页大小</param>
        /// <param name="pageindex">页索引</param>
        /// <param name="status">审核状态,NULL表示搜索全部</param>
        /// <param name="projectid">项目ID</param>
		/// <param name="createuserid">创建人ID</param>
        /// <param name="recommend">推荐类型,
        /// 如果是由字母、数字组成的字符串，则进行精确搜索是否推荐</param>
        /// <param name="ordercolumn">排序字段名称</param>
        /// <param name="ordertype">排序规则</param>
        public static DataTable GetList(
            int pagesize
            , int pageindex,StatusType status
            , int projectid
            , int createuserid
            , string recommend,
            string ordercolumn, OrderType ordertype
)
        {
            // Passes an empty keyword, so no title or Summary filter is added and the cache key
            // has an empty segment in that place.
            return GetList(pagesize,pageindex,"",status,projectid,createuserid,recommend,ordercolumn,ordertype);
        }
        #endregion

        #region 获取项目新闻列表 指定新闻ID列表


        /// <summary>
        /// 按指定新闻为列表，指定ID获取项目新闻列表
        /// </summary>
        /// <param name="projectid">项目ID,小于1时不限制</param>
        /// <param name="idList">新闻ID列表</param>
        public static DataTable GetList(int projectid,string idList)
        {
            // A list that fails IsIdList returns a new empty table at once, without touching the
            // database or the cache.
            if (!SqlLib.IsIdList(idList)) return new DataTable();
            string key = "NewsGetListByIdList@" + projectid + "$" + idList;
            if (GetCache(key) != null)
            {
                return (DataTable)GetCache(key);
            }
            else
            {
                StringBuilder iSql = new StringBuilder();
                iSql.Append("select * from " + tableName + " as t");
                // The "or N<1" test makes any projectid below 1 match every project. f_splitstr
                // splits idList on commas into column f1, and each part is compared with newsid as
                // text, so only the listed IDs are returned.
                iSql.Append(" where (projectid=" + projectid + " or " + projectid + "<1) and status!='" + StatusType.DELETE + "' and exists(select 1 from f_splitstr('" + idList + "',',') where [f1]=convert(nvarchar(36),t.newsid))");
                // Rows come back in the order the IDs were given. For "9,3,15", the text
                // ",9,3,15," holds ",9," at position 1, ",3," at 3 and ",15," at 5, so the rows
                // are returned as 9, 3, 15. A repeated ID is ordered by its first place in the
                // list.
                iSql.Append(" order by charindex(',' + convert(nvarchar(36),newsid) + ',' , '," + idList + ",') asc");
                // No parameters are used; every value is already in the SQL text, and the IsIdList
                // check above decides which lists can get here.
                DataTable iDt = new SqlLib().DoExecuteSqlString(iSql.ToString());
                SetCache(key, iDt);
                return iDt;
            }
        }


        #endregion

        #region 扩展方法

        /// <summary>
        /// 得到某个栏目下最大排序
        /// </summary>
        /// <param name="classid">栏目ID</param>
        /// <param name="projectid">项目ID</param>
        /// <returns>排序</returns>
        public static int GetMaxOrderID(int classid,int projectid)
        {
            SqlLib q = new SqlLib();
            // Only the first row is read. This gives the highest orderid in the class, counting
            // deleted rows, and in the given project unless projectid is below 1. If orderids 4, 9
            // and 2 exist, the result is 9, and it is 0 when the class has no rows. The value is
            // not cached, so each call queries the database.
            string sql = "select top 2 orderid from " + tableName + " where classid=" + classid + " and (projectid=" + projectid + " or " + projectid + "<1) order by orderid desc";
            DataTable dt = q.DoExecuteSqlString(sql);
            int id = 0;
            if (dt.Rows.Count > 0) id = SqlLib.GetInt(dt.Rows[0]["orderid"]);
            return id;
        }



        /// <summary>
        /// 放入回收站
        /// </summary>
        /// <param name="idlist">新闻ID列表</param>
        public static int Delete(string idlist)
        {
            if (!SqlLib.IsIdList(idlist)) return 0;
            // This is a soft delete: the rows stay in the table with DELETE status, GetInfo and
            // the lists stop returning them, and DeleteForever can later remove them. The idlist
            // goes straight into in(...), and only lists that pass IsIdList reach it.
            string strSql = "update [" + tableName + "] set [status]='" + StatusType.DELETE + "' where newsid in(" + idlist + ")";
            SqlLib q = new SqlLib();
            RemoveAllCache();
            return q.DoExecuteSqlStringNonQuery(strSql);
        }

        /// <summary>
        /// 放入回收站
        /// </summary>
        /// <param name="newsid">新闻ID</param>
        public static int Delete(int newsid)
        {
            // The int parameter needs no list check. An ID that matches no row changes nothing,
            // but the cache is still cleared.
            string strSql = "update " + tableName + " set [status]='" + StatusType.DELETE + "' where newsid=" + newsid;
            SqlLib q = new SqlLib();
            RemoveAllCache();
            return q.DoExecuteSqlStringNonQuery(strSql);
        }

        /// <summary>
        /// 删除（清空回收站）
        /// </summary>
        /// <param name="idlist">新闻ID列表</param>
        public static int DeleteForever(string idlist)
        {
            if (!SqlLib.IsIdList(idlist)) return 0;
            // Rows are removed for good whatever their status, not only those already in the
            // recycle bin. Read-log rows in other tables are not touched here.
            string strSql = "delete " + tableName + " where newsid in(" + idlist + ")";
            SqlLib q = new SqlLib();
            RemoveAllCache();
            return q.DoExecuteSqlStringNonQuery(strSql);
        }

        /// <summary>
        /// 删除（清空回收站）
        /// </summary>
        /// <param name="newsid">新闻ID</param>
        public static int DeleteForever(int newsid)
        {
            // Same physical delete for a single ID; the statement's result is returned unchanged.
            string strSql = "delete " + tableName + " where newsid=" + newsid;
            SqlLib q = new SqlLib();
            RemoveAllCache();
            return q.DoExecuteSqlStringNonQuery(strSql);
        }

        /// <summary>
        /// 得到某个栏目下最大排序
        /// </summary>
        /// <param name="classid">栏目ID</param>
        /// <returns>排序</returns>
        public static int GetMaxOrderID(int classid)
        {
            SqlLib d = new SqlLib();
            // Same as the two-argument overload but without any project filter, so the highest
            // orderid across the whole class is returned.
            string sql = "select top 2 orderid from " + tableName + " where classid=" + classid + " order by orderid desc";
            DataTable dt = d.DoExecuteSqlString(sql);
            int id = 0;
            if (dt.Rows.Count > 0) id = SqlLib.GetInt(dt.Rows[0]["orderid"]);
            return id;
        }
        #endregion



        #region 按日期时段搜索分页方法
        /// <summary>
        /// 按日期时段为搜索条件获取列表
        /// </summary>
        /// <param name="pagesize">每页大小</param>
        /// <param name="pageindex">页索引</param>
        /// <param name="ProductName">产品名称</param>
        /// <param name="q">搜索关键词</param>
        /// <param name="status">审核状态,NULL表示搜索全部</param>
        /// <param name="classid">栏目ID,如果为0则表示搜索全部</param>
        /// <param name="recommend">推荐类型,
        /// 如果是1,2,3,40型的字符串，则根据逗号进行拆字符串查询每个数值是否在推荐中</param>
        /// <param name="startDate">开始时间</param>
        /// <param name="endDate">结束时间</param>
        /// <param name="isBetween">是否按时段搜索,
        /// 如果为True则按时段搜索</param>
        /// <param name="ordercolumn">排序字段名称</param>
        /// <param name="ordertype">排序规则</param>
        /// <returns>数据集DataTable对象实例</returns>
        public static DataTable GetList(
            int pagesize,
            int pageindex, string ProductName, string q, StatusType status, int classid, string recommend,
            DateTime startDate,
            DateTime endDate,
            bool isBetween,
            string ordercolumn, OrderType ordertype
)
        {
            ChangePage p = new ChangePage();
            p.SetPageSize = pagesize;
            p.SetPageIndex = pageindex;
            p.IsCacheData = true;
            // The dates are written into the key only to the second and are included even when
            // isBetween is false. Calls that differ only below a second therefore share one cached
            // page.
            p.SetCacheKey = tableName + "$" + pagesize + "$" + pageindex + "$" + ProductName + "$" + q + "$" + status + "$" + classid + "$" + recommend + "$" + ordercolumn + "$" + ordertype + "$" + startDate.ToString("yyyy-MM-dd HH:mm:ss") + "$" + endDate.ToString("yyyy-MM-dd HH:mm:ss") + "$" + isBetween;
            SqlLib d = new SqlLib();

            StringBuilder iStrWhere = new StringBuilder();
            iStrWhere.Append(" and status!='" + StatusType.DELETE + "'");
            ArrayList iParamList = new ArrayList();
            if (q != "")
            {
                iStrWhere.Append(" and ([title] like '%' + @q + '%' or Summary like '%' + @q + '%')");
                iParamList.Add(d.CreateParameter("@q", SqlDbType.VarChar, q));
            }
            // A positive classid widens the filter to that class and all its descendants. For
            // class 4 with children 7 and 9, the clause becomes "classid in(4,7,9)". A classid of
            // 0 or below adds no class filter.
            if (classid > 0)
            {
                DataTable csdt = ClassDB.GetAllChildsByParentID(classid);
                string classids = classid.ToString();
                for (int i = 0; i < csdt.Rows.Count; i++)
                {
                    classids += "," + SqlLib.GetInt(csdt.Rows[i]["classid"]);
                }
                iStrWhere.Append(" and classid in(" + classids + ")");
            }
            if (status != StatusType.NULL)
            {
                iStrWhere.Append(" and ([status]=@status or @status='')");
				iParamList.Add(d.CreateParameter("@status",SqlDbType.VarChar,status.ToString()));
            }
            if (ProductName != "")
            {
                // Here the product name must match exactly, unlike the keyword, which matches
                // substrings. An empty ProductName skips this filter.
                iStrWhere.Append(" and (ProductName=@ProductName)");
                iParamList.Add(d.CreateParameter("@ProductName", SqlDbType.VarChar, ProductName));
            }

            // A row matches if its comma-separated Recommend field holds any one of the listed
            // values. With recommend "1,3", a row with Recommend "3,5" matches because ",3," is
            // found in ",3,5,". The column is qualified with the table name so it is not confused
            // with the f1 column inside the subquery.
            if (SqlLib.IsIdList(recommend))
            {
                //格式为int的值，如果为类似1,2.3,40的字符串
                iStrWhere.Append(" and exists(select 1 from f_splitstr('"+recommend+"',',') where charindex(','+f1+',',',' + "+tableName+".[Recommend] + ',')>0)" );
            }


            if (isBetween)
            {
                // Both ends are inclusive. When isBetween is false the dates are ignored for
                // filtering but still form part of the cache key.
                iStrWhere.Append(" and PublishTime>=@startDate and PublishTime<=@endDate");
                iParamList.Add(d.CreateParameter("@startDate", SqlDbType.DateTime, startDate));
                iParamList.Add(d.CreateParameter("@endDate", SqlDbType.DateTime, endDate));
            }

            string iOrderColumn = "orderid";
            ordercolumn = ordercolumn.ToLower();
            switch (ordercolumn)
            {
                case "classid": iOrderColumn = "[classid]"; break;
                case "status": iOrderColumn = "status"; break;
                case "orderid": iOrderColumn = "orderid"; break;
                case "hits": iOrderColumn = "Veiws"; break;
                case "veiws": iOrderColumn = "Veiws"; break;
                case "addtime": iOrderColumn = "PublishTime"; break;
                default: iOrderColumn = "orderid"; break;
            }

            // Same ordering rule as the other paged list: the mapped column first, then newsid
            // desc as the tie-break.
            DataTable iDt = p.GetDataTable(tableName, "*", "newsid", iStrWhere.ToString(), " order by " + iOrderColumn + " " + ordertype + ",newsid desc", iParamList);
            return iDt;
        }
        #endregion

        #region 统计排序列表


        /// <summary>
        /// 按阅读次数获取项目新闻排行列表
        /// </summary>
        /// <param name="pagesize">获取条数</param>
        /// <param name="status">状态,NULL表示搜索全部</param>
        /// <param name="startDate">开始时间</param>
        /// <param name="endDate">结束时间</param>
        /// <param name="isBetween">是否按时段统计</param>
        public static DataTable GetTopList(int pagesize,
            StatusType status,
            DateTime startDate,
            DateTime endDate,
            bool isBetween)
        {
            // The key holds the dates only to the second, and it stays the same whether or not the
            // status is used.
            string key = "GetProjectNewsTopList@$" + pagesize
                + "$" + status
                + "$" + startDate.ToString("yyyy-MM-dd HH:mm:ss")
                + "$" + endDate.ToString("yyyy-MM-dd HH:mm:ss")
                + "$" + isBetween;
            if (GetCache(key) != null)
            {
                return (DataTable)GetCache(key);
            }
            else
            {
                SqlLib d = new SqlLib();
                ArrayList iList = new ArrayList();
                StringBuilder iSql = new StringBuilder();



                // The count is written straight into TOP, so it is raised to at least 1 first; a
                // value of 0 or less returns one row.
                if (pagesize < 1) pagesize = 1;
                iSql.AppendLine("SELECT top " + pagesize + " *,");

                // This correlated subquery counts the read-log rows for each news row. The bare
                // [NewsID] resolves to the read-log table inside the subquery, while y.NewsID
                // refers to the outer row.
                iSql.AppendLine("(SELECT COUNT([NewsID]) as Hits ");
                iSql.AppendLine(" FROM [ProjectExpand_ProjectNewsReadLog]");

                // A news item with no matching log rows gets a Hits value of 0 and still appears,
                // ranked below items that have reads.
                iSql.AppendLine(" where y.NewsID=[NewsID]");
                if (isBetween)
                {
                    // The time window applies to the read-log CreateDate, that is when each read
                    // happened, not to the news row's own dates.
                    iSql.AppendLine("  and CreateDate>=@startDate and CreateDate<=@endDate");
                    iList.Add(d.CreateParameter("@startDate", SqlDbType.DateTime, startDate));
                    iList.Add(d.CreateParameter("@endDate", SqlDbType.DateTime, endDate));
                }
                iSql.AppendLine(") as Hits");
                iSql.AppendLine("FROM " + tableName + " as y");
                // "1=1" lets the optional status clause begin with "and". Without a status filter,
                // deleted rows are ranked too, since no DELETE check is added here.
                iSql.AppendLine(" where 1=1");
                if (status != StatusType.NULL)
                {
                    iSql.AppendLine(" and (y.[status]=@status or @status='')");
                    iList.Add(d.CreateParameter("@status",SqlDbType.VarChar,status.ToString()));
                }
                // Ties in Hits go to the newer NewsID first.
                iSql.AppendLine("  order by [Hits] desc, NewsID desc");

                DataTable dt = d.DoExecuteSqlString(iSql.ToString(), iList);
                SetCache(key, dt);
                return dt;
            }
        }



        #region 周次月统计


        /// <summary>
        /// 得到一个日期所在周的星期日
        /// </summary>
        /// <param name="dt">日期</param>
        /// <returns>返回本周的星期日</returns>
        public static DateTime GetSunday(DateTime dt)
        {
            // DayOfWeek counts Sunday as 0 and Saturday as 6, and an enum's hash code is its
            // underlying integer. On a Wednesday this subtracts 3 days, landing on the Sunday
            // before it; the time of day is kept.
            return dt.AddDays(-dt.DayOfWeek.GetHashCode());           //本周周日
        }



        /// <summary>
        /// 获取本周人气最高
        /// </summary>
        /// <param name="pagesize">页大小</param>
        public static DataTable GetThisWeekHits(int pagesize)
        {
            DateTime startDate;
            DateTime nowDate = GetSunday(DateTime.Now);
            // Moves from that Sunday to the following day. For a Wednesday this is the Monday two
            // days before it, which is used as the start of the week. On a Sunday it steps back to
            // the Monday six days earlier.
            nowDate = nowDate.AddDays(nowDate.Date == DateTime.Now.Date ? -6 : 1); //再添加1天就变成一周的开始了
            // Formatting to a date-only string and parsing it back drops the time, so the window
            // starts at midnight on that Monday.
            startDate = DateTime.Parse(nowDate.ToString(@"yyyy-MM-dd"));
            // The window runs from that Monday up to the current moment and counts only NORMAL
            // news.
            return GetTopList(pagesize, StatusType.NORMAL, startDate, System.DateTime.Now, true);
        }

        /// <summary>
        /// 获取本月人气最高
        /// </summary>
        /// <param name="pagesize">页大小</param>
        public static DataTable GetThisMonthHits(int pagesize)
        {
            DateTime startDate;
            DateTime nowDate = DateTime.Now;
            // On the 15th this adds -14 days, landing on the 1st of the same month with the
            // current time of day; the next line strips that time.
            nowDate = nowDate.AddDays(-System.DateTime.Now.Day + 1); //回到本月1日，即月的开始
            startDate = DateTime.Parse(nowDate.ToString(@"yyyy-MM-dd"));
            // The window runs from midnight on the 1st up to now, and only NORMAL news is ranked.
            return GetTopList(pagesize, StatusType.NORMAL, startDate, DateTime.Now, true);
        }
        #endregion

        #endregion
        #region 获取当前用户 阅读过的新闻列表


        /// <summary>
        /// 获取当前用户 阅读过的新闻列表
        /// </summary>
        /// <param name="pagesize">页大小</param>
        /// <param name="userid">用户ID</param>
        /// <param name="status">状态</param>
        public static DataTable GetMyReadList(int pagesize,int userid,StatusType status)
        {
            // The key covers page size, status and user, so each user's list is cached separately.
            string key = "GetMyReadList@" + tableName + "$" + pagesize
                + "$" + status
                +"$"+userid;
            if (GetCache(key) != null)
            {
                return (DataTable)GetCache(key);
            }
            else
            {
                SqlLib d = new SqlLib();
                ArrayList iList = new ArrayList();
                StringBuilder iSql = new StringBuilder();
                // The count is written straight into TOP, so it is raised to at least 1 first.
                if (pagesize < 1) pagesize = 1;
                iSql.AppendLine("SELECT top " + pagesize + " *  FROM "+tableName);
                iSql.AppendLine("  where [NewsID] in(");

                // This selects the IDs of news the user has at least one read-log row for. The
                // group by gives each ID once, so news read several times is listed once.
                iSql.AppendLine("  SELECT [NewsID] from [ProjectExpand_ProjectNewsReadLog]");
                iSql.AppendLine("  where [UserID]=@UserID group by [NewsID]");

                iList.Add(d.CreateParameter("@UserID", SqlDbType.Int, userid));
                iSql.AppendLine(") ");
                // Without a status filter, deleted news the user has read is included as well.
                if (status != StatusType.NULL)
                {
                    iSql.AppendLine(" and ([status]=@status or @status='')");
                    iList.Add(d.CreateParameter("@status", SqlDbType.VarChar, status.ToString()));
                }
                // Results are ordered by newest NewsID, not by when the user read them.
                iSql.AppendLine("  order by NewsID desc");

                DataTable dt = d.DoExecuteSqlString(iSql.ToString(), iList);
                // Only the writes in this class clear this cached list. New read-log rows alone do
                // not trigger RemoveAllCache here.
                SetCache(key, dt);
                return dt;
            }
        }
        #endregion


    }


}
