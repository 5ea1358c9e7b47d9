/*
 * Stores and retrieves recommendation records in the ProjectExpand_Recommend table, sending
 * parameterised SQL through SqlLib and mapping result rows onto RecommendInfo. Single-record
 * reads, by record id or by project number, and the ordered id-list read first look in a cache
 * partition named after the table, and fill it after a database hit. Add, Update and both
 * DeleteForever overloads drop that whole partition, so cached reads cannot outlive a write. The
 * two paged searches build a chain of " and ..." filter fragments with matching parameters. They
 * hand that chain, a sort clause and a cache key made from every argument to ChangePage.
 */
using System;
using System.Data;
using System.Collections;
using System.Text;
using System.Data.SqlClient;
using System.Security.Cryptography;
using Zalbevo;
using Zalbevo.Common;
using Zalbevo.Model;

namespace Zalbevo.SqlServer
{
    /// <summary>
    /// 数据访问类:Recommend
    /// </summary>
    public class RecommendDB
    {


        /// <summary>
        /// Serves three roles: the table named in every SQL statement, the parent key of every
        /// cache entry in the cache region, and the first segment of the paged-list cache keys.
        /// </summary>
        private static string tableName = "ProjectExpand_Recommend";


        #region 缓存区(清楚/写入/读取)


        /// <summary>
        /// 清空所有缓存
        /// </summary>
        public static void RemoveAllCache()
        {
            // Drops every entry stored under the table's parent key, which includes each GetInfo
            // and id-list entry written through SetCache. One change can affect lookups by id, by
            // project number and by list, so the write methods clear everything rather than single
            // keys.
            DoCache.RemoveCacheByParentKey(tableName);
        }


        /// <summary>
        /// 移除指定键值的缓存
        /// </summary>
        /// <param name="key">缓存地址（相对路径）</param>
        public static void RemoveCache(string key)
        {
            // Removes only the entry stored under key inside this table's partition, leaving the
            // other entries in place.
            DoCache.RemoveCache(tableName, key);
        }


        /// <summary>
        /// 写入指定缓存(过期时间60分钟)
        /// </summary>
        /// <param name="key">缓存地址（相对路径）</param>
        /// <param name="val">缓存值</param>
        public static void SetCache(string key, object val)
        {
            // Every entry this class writes goes to DoCache with the same expiry argument of 60.
            DoCache.SetCache(tableName, key, val, 60);
        }


        /// <summary>
        /// 读取指定缓存
        /// </summary>
        /// <param name="key">缓存地址（相对路径）</param>
        public static object GetCache(string key)
        {
            return DoCache.GetCache(tableName, key);
        }

        #endregion

        #region RecommendInfo binder
        /// <summary>
        /// Copies the first row of dt onto a new RecommendInfo, converting each column with
        /// SqlLib's typed getters, while the two status columns go through enum parsers. Further
        /// rows are ignored, so callers rely on their WHERE clause to pick the record they want.
        /// </summary>
        private static RecommendInfo RearderBind(DataTable dt)
        {
            RecommendInfo info = new RecommendInfo();
            // A null or empty table leaves the object exactly as constructed, which is how both
            // GetInfo overloads report "not found" and why IsExists tests RecID.
            if (dt != null && dt.Rows.Count > 0)
            {
                info.RecID = SqlLib.GetInt(dt.Rows[0]["RecID"]);
                info.TaskID = SqlLib.GetInt(dt.Rows[0]["TaskID"]);//TaskID
                info.ProjectNo = SqlLib.GetString(dt.Rows[0]["ProjectNo"]);//ProjectNo
                info.Title = SqlLib.GetString(dt.Rows[0]["Title"]);//Title
                info.Detailed = SqlLib.GetString(dt.Rows[0]["Detailed"]);//Detailed
                // RecStatus and Status are stored as enum member names, because Add and Update
                // write ToString(). These parsers turn that text back into RecStatusType and
                // StatusType.
                info.RecStatus = RecommendInfo.StringToRecStatusType(dt.Rows[0]["RecStatus"]);//RecStatus
                info.Status = ClassInfo.StringToStatusType(dt.Rows[0]["Status"]);
                info.ProjectType = SqlLib.GetString(dt.Rows[0]["ProjectType"]);//ProjectType
                info.StateID = SqlLib.GetString(dt.Rows[0]["StateID"]);//StateID
                info.ProvinceID = SqlLib.GetString(dt.Rows[0]["ProvinceID"]);//ProvinceID
                info.CityID = SqlLib.GetString(dt.Rows[0]["CityID"]);//CityID
                info.CountyID = SqlLib.GetString(dt.Rows[0]["CountyID"]);//CountyID
                info.LandArea = SqlLib.GetFloat(dt.Rows[0]["LandArea"]);//LandArea
                info.LnddArea2 = SqlLib.GetFloat(dt.Rows[0]["LnddArea2"]);//LnddArea2
                info.ConstructionArea = SqlLib.GetFloat(dt.Rows[0]["ConstructionArea"]);//ConstructionArea
                info.HousingArea = SqlLib.GetFloat(dt.Rows[0]["HousingArea"]);//HousingArea
                info.PublicArea = SqlLib.GetFloat(dt.Rows[0]["PublicArea"]);//PublicArea
                info.Type = SqlLib.GetString(dt.Rows[0]["Type"]);//Type
                info.FAR = SqlLib.GetString(dt.Rows[0]["FAR"]);//FAR
                info.BuildingDensity = SqlLib.GetString(dt.Rows[0]["BuildingDensity"]);//BuildingDensity
                info.GreenRate = SqlLib.GetString(dt.Rows[0]["GreenRate"]);//GreenRate
                info.MaxHigh = SqlLib.GetString(dt.Rows[0]["MaxHigh"]);//MaxHigh
                info.PriceStartCount = SqlLib.GetFloat(dt.Rows[0]["PriceStartCount"]);//PriceStartCount
                info.PriceStart = SqlLib.GetFloat(dt.Rows[0]["PriceStart"]);//PriceStart
                info.PriceForecastCount = SqlLib.GetFloat(dt.Rows[0]["PriceForecastCount"]);//PriceForecastCount
                info.PriceForecast = SqlLib.GetFloat(dt.Rows[0]["PriceForecast"]);//PriceForecast
                info.CreateUserID = SqlLib.GetInt(dt.Rows[0]["CreateUserID"]);//CreateUserID
                info.CreateDate = SqlLib.GetDateTime(dt.Rows[0]["CreateDate"]);//CreateDate
                info.UpdateUserID = SqlLib.GetInt(dt.Rows[0]["UpdateUserID"]);//UpdateUserID
                info.UpdateDate = SqlLib.GetDateTime(dt.Rows[0]["UpdateDate"]);//UpdateDate
            }
            return info;
        }
        #endregion


        #region GetInfo
        /// <summary>
        /// 按记录ID读取实体类信息
        /// <param name="recid">记录ID</param>
        /// </summary>
        public static RecommendInfo GetInfo(int recid)
        {
            // The key carries the id, e.g. recid 42 gives "RecommendProjectGetInfo@42". It is kept
            // apart from the project-number keys even when both point at the same row.
            string cacheKey = "RecommendProjectGetInfo@" + recid;
            // A hit skips the database entirely and returns whatever the last miss stored,
            // including an empty not-found result.
            if (GetCache(cacheKey) != null)
            {
                return (RecommendInfo)GetCache(cacheKey);
            }
            else
            {
                ArrayList parmsArray = new ArrayList();
                SqlLib lib = new SqlLib();
                parmsArray.Add(lib.CreateParameter("@recid", SqlDbType.Int, recid));
                string sqlstr = "select * from " + tableName + " where recid=@recid";
                // The id is bound as an Int parameter, and the returned table goes straight to
                // RearderBind, so a missing row yields an empty RecommendInfo rather than null.
                RecommendInfo recinfo = RearderBind(lib.DoExecuteSqlString(sqlstr, parmsArray));
                // The result is cached whether or not a row was found. Repeated lookups of a
                // missing id stay off the database until a write clears the partition or the entry
                // lapses.
                SetCache(cacheKey, recinfo);
                return recinfo;
            }
        }
        /// <summary>
        /// 按项目编号读取实体类信息
        /// <param name="projectNo">项目编号</param>
        /// </summary>
        public static RecommendInfo GetInfo(string projectNo)
        {
            // The lookup by project number uses its own cache prefix and the same not-found
            // caching as the lookup by record id.
            string cacheKey = "RecommendProjectGetInfoByNo@" + projectNo;
            if (GetCache(cacheKey) != null)
            {
                return (RecommendInfo)GetCache(cacheKey);
            }
            else
            {
                ArrayList parmsArray = new ArrayList();
                SqlLib lib = new SqlLib();
                // projectNo is bound as VarChar and compared for equality with ProjectNo. If
                // several rows share that number, only the first row returned is bound.
                parmsArray.Add(lib.CreateParameter("@projectNo", SqlDbType.VarChar, projectNo));
                string sqlstr = "select * from " + tableName + " where projectNo=@projectNo";
                RecommendInfo recinfo = RearderBind(lib.DoExecuteSqlString(sqlstr, parmsArray));
                SetCache(cacheKey, recinfo);
                return recinfo;
            }
        }
        #endregion


        #region 是否存在该记录
        /// <summary>
        /// 是否存在该记录
        /// </summary>
        public static bool IsExists(string projectNo)
        {
            // Goes through the cached GetInfo, so the answer follows the cache. A RecID above zero
            // counts as present, and the empty object produced for no row is meant to fail that
            // test.
            RecommendInfo recinfo = GetInfo(projectNo);
            if (recinfo.RecID > 0)
                return true;
            else
                return false;
        }
        /// <summary>
        /// 是否存在该记录
        /// </summary>
        public static bool IsExists(int recid)
        {
            // Applies the same rule keyed by record id, using the query and cache entry of
            // GetInfo(int).
            RecommendInfo recinfo = GetInfo(recid);
            if (recinfo.RecID > 0)
                return true;
            else
                return false;
        }
        #endregion



        #region  增加一条数据
        /// <summary>
        /// 增加一条数据
        /// </summary>
        public static int Add(RecommendInfo Info)
        {
            // Stays 0 unless the insert returns a row, so 0 tells the caller that no new id was
            // obtained.
            int Result = 0;
            SqlLib lib = new SqlLib();

            StringBuilder strSql = new StringBuilder();
            strSql.Append("INSERT INTO " + tableName + "(");
            strSql.Append("[TaskID],[ProjectNo],[Title],[Detailed],[RecStatus],[ProjectType],[StateID],[ProvinceID],[CityID],[CountyID],[LandArea],[LnddArea2],[ConstructionArea],[HousingArea],[PublicArea],[Type],[FAR],[BuildingDensity],[GreenRate],[MaxHigh],[PriceStartCount],[PriceStart],[PriceForecastCount],[PriceForecast],[CreateUserID],[CreateDate],[UpdateUserID],[UpdateDate],[Status]");
            strSql.Append(")VALUES(");
            strSql.Append("@TaskID,@ProjectNo,@Title,@Detailed,@RecStatus,@ProjectType,@StateID,@ProvinceID,@CityID,@CountyID,@LandArea,@LnddArea2,@ConstructionArea,@HousingArea,@PublicArea,@Type,@FAR,@BuildingDensity,@GreenRate,@MaxHigh,@PriceStartCount,@PriceStart,@PriceForecastCount,@PriceForecast,@CreateUserID,@CreateDate,@UpdateUserID,@UpdateDate,@Status");
            strSql.Append(")\r\n");
            // The identity select runs in the same batch, so the INSERT returns a one-row table
            // whose newsid column holds the identity value just generated. That is why the
            // statement goes through the query method rather than the non-query one.
            strSql.Append("select @@IDENTITY as newsid");
            //参数
            ArrayList parmsArray = new ArrayList();
            // SqlClient matches parameters to placeholders by name, so the list order need not
            // follow the column list. @Status, last in the column list, is added right after
            // @RecStatus here.
            parmsArray.Add(lib.CreateParameter("@TaskID", SqlDbType.Int, Info.TaskID));
            parmsArray.Add(lib.CreateParameter("@ProjectNo", SqlDbType.VarChar, Info.ProjectNo));
            parmsArray.Add(lib.CreateParameter("@Title", SqlDbType.VarChar, Info.Title));
            parmsArray.Add(lib.CreateParameter("@Detailed", SqlDbType.VarChar, Info.Detailed));
            // Enums are written as their member names, the same text that RearderBind parses back
            // and that the list filters compare against.
            parmsArray.Add(lib.CreateParameter("@RecStatus", SqlDbType.VarChar, Info.RecStatus.ToString()));
            parmsArray.Add(lib.CreateParameter("@Status", SqlDbType.VarChar, Info.Status.ToString()));
            parmsArray.Add(lib.CreateParameter("@ProjectType", SqlDbType.VarChar, Info.ProjectType));
            parmsArray.Add(lib.CreateParameter("@StateID", SqlDbType.VarChar, Info.StateID));
            parmsArray.Add(lib.CreateParameter("@ProvinceID", SqlDbType.VarChar, Info.ProvinceID));
            parmsArray.Add(lib.CreateParameter("@CityID", SqlDbType.VarChar, Info.CityID));
            parmsArray.Add(lib.CreateParameter("@CountyID", SqlDbType.VarChar, Info.CountyID));
            parmsArray.Add(lib.CreateParameter("@LandArea", SqlDbType.Float, Info.LandArea));
            parmsArray.Add(lib.CreateParameter("@LnddArea2", SqlDbType.Float, Info.LnddArea2));
            parmsArray.Add(lib.CreateParameter("@ConstructionArea", SqlDbType.Float, Info.ConstructionArea));
            parmsArray.Add(lib.CreateParameter("@HousingArea", SqlDbType.Float, Info.HousingArea));
            parmsArray.Add(lib.CreateParameter("@PublicArea", SqlDbType.Float, Info.PublicArea));
            parmsArray.Add(lib.CreateParameter("@Type", SqlDbType.VarChar, Info.Type));
            parmsArray.Add(lib.CreateParameter("@FAR", SqlDbType.VarChar, Info.FAR));
            parmsArray.Add(lib.CreateParameter("@BuildingDensity", SqlDbType.VarChar, Info.BuildingDensity));
            parmsArray.Add(lib.CreateParameter("@GreenRate", SqlDbType.VarChar, Info.GreenRate));
            parmsArray.Add(lib.CreateParameter("@MaxHigh", SqlDbType.VarChar, Info.MaxHigh));
            parmsArray.Add(lib.CreateParameter("@PriceStartCount", SqlDbType.Float, Info.PriceStartCount));
            parmsArray.Add(lib.CreateParameter("@PriceStart", SqlDbType.Float, Info.PriceStart));
            parmsArray.Add(lib.CreateParameter("@PriceForecastCount", SqlDbType.Float, Info.PriceForecastCount));
            parmsArray.Add(lib.CreateParameter("@PriceForecast", SqlDbType.Float, Info.PriceForecast));
            parmsArray.Add(lib.CreateParameter("@CreateUserID", SqlDbType.Int, Info.CreateUserID));
            parmsArray.Add(lib.CreateParameter("@CreateDate", SqlDbType.DateTime, Info.CreateDate));
            parmsArray.Add(lib.CreateParameter("@UpdateUserID", SqlDbType.Int, Info.UpdateUserID));
            parmsArray.Add(lib.CreateParameter("@UpdateDate", SqlDbType.DateTime, Info.UpdateDate));

            DataTable newsinfo = lib.DoExecuteSqlString(strSql.ToString(), parmsArray);
            // The cache is cleared only when the insert produced an identity row. With a null or
            // empty result the partition is left alone and 0 is returned.
            if (newsinfo != null && newsinfo.Rows.Count > 0)
            {
                RemoveAllCache();
                Result = SqlLib.GetInt(newsinfo.Rows[0]["newsid"]);
            }

            return Result;
        }
        #endregion

        #region 更新 信息
        /// <summary>
        /// 更新信息
        /// </summary>
        public static int Update(RecommendInfo Info)
        {
            int Result = 0;
            SqlLib lib = new SqlLib();

            StringBuilder strSql = new StringBuilder();
            strSql.Append("UPDATE " + tableName + " SET ");
            // Every column except RecID is overwritten from Info, including CreateUserID and
            // CreateDate. Callers must pass a fully loaded record, or those fields take whatever
            // Info currently holds.
            strSql.Append(" [TaskID] = @TaskID,[ProjectNo] = @ProjectNo,[Title] = @Title,[Detailed] = @Detailed,[RecStatus] = @RecStatus,[ProjectType] = @ProjectType,[StateID] = @StateID,[ProvinceID] = @ProvinceID,[CityID] = @CityID,[CountyID] = @CountyID,[LandArea] = @LandArea,[LnddArea2] = @LnddArea2,[ConstructionArea] = @ConstructionArea,[HousingArea] = @HousingArea,[PublicArea] = @PublicArea,[Type] = @Type,[FAR] = @FAR,[BuildingDensity] = @BuildingDensity,[GreenRate] = @GreenRate,[MaxHigh] = @MaxHigh,[PriceStartCount] = @PriceStartCount,[PriceStart] = @PriceStart,[PriceForecastCount] = @PriceForecastCount,[PriceForecast] = @PriceForecast,[CreateUserID] = @CreateUserID,[CreateDate] = @CreateDate,[UpdateUserID] = @UpdateUserID,[UpdateDate] = @UpdateDate,[Status]=@Status");
            strSql.Append(" WHERE RecID=@RecID");
            ArrayList parmsArray = new ArrayList();
            parmsArray.Add(lib.CreateParameter("@TaskID", SqlDbType.Int, Info.TaskID));
            parmsArray.Add(lib.CreateParameter("@ProjectNo", SqlDbType.VarChar, Info.ProjectNo));
            parmsArray.Add(lib.CreateParameter("@Title", SqlDbType.VarChar, Info.Title));
            parmsArray.Add(lib.CreateParameter("@Detailed", SqlDbType.VarChar, Info.Detailed));
            parmsArray.Add(lib.CreateParameter("@RecStatus", SqlDbType.VarChar, Info.RecStatus.ToString()));
            parmsArray.Add(lib.CreateParameter("@Status", SqlDbType.VarChar, Info.Status.ToString()));
            parmsArray.Add(lib.CreateParameter("@ProjectType", SqlDbType.VarChar, Info.ProjectType));
            parmsArray.Add(lib.CreateParameter("@StateID", SqlDbType.VarChar, Info.StateID));
            parmsArray.Add(lib.CreateParameter("@ProvinceID", SqlDbType.VarChar, Info.ProvinceID));
            parmsArray.Add(lib.CreateParameter("@CityID", SqlDbType.VarChar, Info.CityID));
            parmsArray.Add(lib.CreateParameter("@CountyID", SqlDbType.VarChar, Info.CountyID));
            parmsArray.Add(lib.CreateParameter("@LandArea", SqlDbType.Float, Info.LandArea));
            parmsArray.Add(lib.CreateParameter("@LnddArea2", SqlDbType.Float, Info.LnddArea2));
            parmsArray.Add(lib.CreateParameter("@ConstructionArea", SqlDbType.Float, Info.ConstructionArea));
            parmsArray.Add(lib.CreateParameter("@HousingArea", SqlDbType.Float, Info.HousingArea));
            parmsArray.Add(lib.CreateParameter("@PublicArea", SqlDbType.Float, Info.PublicArea));
            parmsArray.Add(lib.CreateParameter("@Type", SqlDbType.VarChar, Info.Type));
            parmsArray.Add(lib.CreateParameter("@FAR", SqlDbType.VarChar, Info.FAR));
            parmsArray.Add(lib.CreateParameter("@BuildingDensity", SqlDbType.VarChar, Info.BuildingDensity));
            parmsArray.Add(lib.CreateParameter("@GreenRate", SqlDbType.VarChar, Info.GreenRate));
            parmsArray.Add(lib.CreateParameter("@MaxHigh", SqlDbType.VarChar, Info.MaxHigh));
            parmsArray.Add(lib.CreateParameter("@PriceStartCount", SqlDbType.Float, Info.PriceStartCount));
            parmsArray.Add(lib.CreateParameter("@PriceStart", SqlDbType.Float, Info.PriceStart));
            parmsArray.Add(lib.CreateParameter("@PriceForecastCount", SqlDbType.Float, Info.PriceForecastCount));
            parmsArray.Add(lib.CreateParameter("@PriceForecast", SqlDbType.Float, Info.PriceForecast));
            parmsArray.Add(lib.CreateParameter("@CreateUserID", SqlDbType.Int, Info.CreateUserID));
            parmsArray.Add(lib.CreateParameter("@CreateDate", SqlDbType.DateTime, Info.CreateDate));
            parmsArray.Add(lib.CreateParameter("@UpdateUserID", SqlDbType.Int, Info.UpdateUserID));
            parmsArray.Add(lib.CreateParameter("@UpdateDate", SqlDbType.DateTime, Info.UpdateDate));
            // RecID only feeds the WHERE clause, so an id that matches no row changes nothing.
            parmsArray.Add(lib.CreateParameter("@RecID", SqlDbType.Int, Info.RecID));

            // Result is whatever SqlLib's non-query call reports, handed straight back to the
            // caller.
            Result = lib.DoExecuteSqlStringNonQuery(strSql.ToString(), parmsArray);
            // The partition is cleared after every update call, whether or not a row changed.
            RemoveAllCache();
            return Result;
        }
        #endregion

        #region 彻底删除
        /// <summary>
        /// 彻底删除指定ID的项目
        /// </summary>
        public static int DeleteForever(string idlist)
        {
            // The id list is written into the SQL text rather than bound, so it is used only when
            // SqlLib.IsIdList accepts it. Otherwise nothing is deleted and 0 comes back.
            if (!SqlLib.IsIdList(idlist))
                return 0;
            // For idlist "3,8" the statement becomes "delete ProjectExpand_Recommend where recid
            // in(3,8)". This removes the rows themselves, unlike a Status of DELETE, which only
            // hides rows from the list queries.
            string strSql = "delete " + tableName + " where recid in(" + idlist + ")";
            SqlLib lib = new SqlLib();
            // The cache is cleared before the delete is sent, so no cached GetInfo result for
            // these ids remains in the partition once the call returns.
            RemoveAllCache();
            return lib.DoExecuteSqlStringNonQuery(strSql);
        }
        /// <summary>
        /// 彻底删除指定ID的项目
        /// </summary>
        public static int DeleteForever(int recid)
        {
            // recid is an int, so the text gains only a number, e.g. 42 gives "delete
            // ProjectExpand_Recommend where recid=42".
            string strSql = "delete " + tableName + " where recid=" + recid;
            SqlLib lib = new SqlLib();
            RemoveAllCache();
            return lib.DoExecuteSqlStringNonQuery(strSql);
        }
        #endregion


        #region 按列表读取

        /// <summary>
        /// 按列表读取推荐信息
        /// </summary>
        public static DataTable GetList(string idList)
        {
            //验证 敏感信息
            if (!SqlLib.IsIdList(idList))
                return new DataTable();

            // An invalid list returns a fresh empty table without touching the cache. A valid list
            // is cached under its exact text, so "3,8" and "8,3" are separate entries with
            // different orderings.
            string cacheKey = "RecommendGetListByIdList@" + idList;
            if (GetCache(cacheKey) != null)
            {
                return (DataTable)GetCache(cacheKey);
            }
            else
            {
                StringBuilder _sql = new StringBuilder();
                _sql.Append("select * from " + tableName + " as t");
                // Keeps rows whose recid, converted to text, equals an f1 value that f_splitstr
                // returns for the list and a comma. The list itself is embedded in the SQL text,
                // which is why IsIdList has to pass first.
                _sql.Append(" where exists(select 1 from f_splitstr('" + idList + "',',') where [f1]=convert(nvarchar(36),t.recid))");
                // Sorts by where ",recid," first occurs inside "," + idList + ",". For "7,3,9" the
                // padded string is ",7,3,9,", giving positions 1 for 7, 3 for 3 and 5 for 9, so
                // rows come back 7, 3, 9. The padding commas stop id 3 from matching inside 13 or
                // 30.
                _sql.Append(" order by charindex(',' + convert(nvarchar(36),recid) + ',' , ',");
                _sql.Append(idList + ",') asc");
                // The query runs without parameters, and the table produced is both cached and
                // returned, even when it has no rows.
                DataTable dt = new SqlLib().DoExecuteSqlString(_sql.ToString());
                SetCache(cacheKey, dt);
                return dt;
            }
        }

        #endregion

        #region 读出符合条件的记录

        /// <summary>
        /// 读出符合条件的记录
        /// </summary>
        public static DataTable GetList(int pagesize, int pageindex, int createuserid, string cityid, float area1, float area2, float sprice1, float sprice2, float price1, float price2, RecStatusType recStatus, StatusType Status, DateTime startDate, DateTime endDate, bool isBetween, string landType, string projectType, string q, string ordercolumn, OrderType ordertype)
        {
            ChangePage _change = new ChangePage();
            _change.SetPageSize = pagesize;
            _change.SetPageIndex = pageindex;
            _change.IsCacheData = true;
            // The key joins every argument with '$', with dates at second precision, so any change
            // in filter, page or sort yields a different key for ChangePage's data caching.
            _change.SetCacheKey = tableName + "$" + pagesize + "$" + pageindex + "$" + createuserid + "$" + cityid + "$" + area1 + "$" + area2 + "$" + sprice1 + "$" + sprice2 + "$" + price1 + "$" + price2 + "$" + recStatus.ToString() + "$" + Status.ToString() + "$" + startDate.ToString("yyyy-MM-dd HH:mm:ss") + "$" + endDate.ToString("yyyy-MM-dd HH:mm:ss") + "$" + isBetween.ToString() + "$" + landType + "$" + projectType + "$" + q + "$" + ordercolumn + "$" + ordertype.ToString();

            SqlLib _dosql = new SqlLib();

            StringBuilder strWhere = new StringBuilder();
            ArrayList whereArray = new ArrayList();

            // Status has three cases: NULL hides rows whose Status is DELETE, and any other value
            // but DELETE keeps only rows with exactly that status. DELETE adds no status condition
            // at all, so deleted and live rows are returned together.
            if (Status == StatusType.NULL)
            {
                strWhere.Append(" and [Status]!='" + StatusType.DELETE.ToString() + "'");
            }
            else if (Status != StatusType.DELETE)
            {
                strWhere.Append(" and ([Status]=@Status and [Status]!='DELETE')");
                whereArray.Add(_dosql.CreateParameter("@Status", SqlDbType.VarChar, Status.ToString()));
            }

            // createuserid is an int written straight into the text, and 0 or below means no owner
            // filter.
            if (createuserid > 0)
            {
                strWhere.Append(" and CreateUserID=" + createuserid);
            }
            // q is bound and wrapped in '%' on the SQL side, so "park" matches any title
            // containing it. An empty string skips the filter.
            if (q != "")
            {
                strWhere.Append(" and ([title] like '%' + @q + '%')");
                whereArray.Add(_dosql.CreateParameter("@q", SqlDbType.VarChar, q));
            }

            // CityID is a prefix match, applied only when Utils.IsNumber accepts cityid. For
            // example, "3301" keeps rows whose CityID starts with 3301, such as "330102".
            if (Utils.IsNumber(cityid))
            {
                strWhere.Append(" and [CityID] like @CityID + '%' ");
                whereArray.Add(_dosql.CreateParameter("@CityID", SqlDbType.VarChar, cityid));
            }
            // Each range bound is optional and applies only when positive. area1 of 100 with area2
            // of 0 keeps LandArea >= 100 with no upper limit, and both at 0 leave land area
            // unfiltered.
            if (area1 > 0)
            {
                strWhere.Append(" and [LandArea]>=@area1 ");
                whereArray.Add(_dosql.CreateParameter("@area1", SqlDbType.Float, area1));
            }
            if (area2 > 0)
            {
                strWhere.Append(" and [LandArea]<=@area2 ");
                whereArray.Add(_dosql.CreateParameter("@area2", SqlDbType.Float, area2));
            }

            // The same optional-bound rule covers PriceStartCount through sprice1 and sprice2, and
            // PriceStart through price1 and price2.
            if (sprice1 > 0)
            {
                strWhere.Append(" and [PriceStartCount]>=@sprice1 ");
                whereArray.Add(_dosql.CreateParameter("@sprice1", SqlDbType.Float, sprice1));
            }
            if (sprice2 > 0)
            {
                strWhere.Append(" and [PriceStartCount]<=@sprice2 ");
                whereArray.Add(_dosql.CreateParameter("@sprice2", SqlDbType.Float, sprice2));
            }
            if (price1 > 0)
            {
                strWhere.Append(" and [PriceStart]>=@price1 ");
                whereArray.Add(_dosql.CreateParameter("@price1", SqlDbType.Float, price1));
            }
            if (price2 > 0)
            {
                strWhere.Append(" and [PriceStart]<=@price2 ");
                whereArray.Add(_dosql.CreateParameter("@price2", SqlDbType.Float, price2));
            }


            // The bound value is an enum member name, which is never empty, so rows match on that
            // exact RecStatus text. RecStatusType.NULL skips the condition.
            if (recStatus != RecStatusType.NULL)
            {
                strWhere.Append(" and ([RecStatus]=@RecStatus or @RecStatus='')");
                whereArray.Add(_dosql.CreateParameter("@RecStatus", SqlDbType.VarChar, recStatus.ToString()));
            }
            // Land type and project type are exact matches against Type and ProjectType, and empty
            // strings turn them off.
            if (landType != "")
            {
                strWhere.Append(" and [Type]=@landType");
                whereArray.Add(_dosql.CreateParameter("@landType", SqlDbType.VarChar, landType));
            }
            if (projectType != "")
            {
                strWhere.Append(" and [ProjectType]=@projectType");
                whereArray.Add(_dosql.CreateParameter("@projectType", SqlDbType.VarChar, projectType));
            }


            // With isBetween false the dates stay out of the WHERE clause but remain in the cache
            // key. When true, both ends are inclusive, so an endDate at midnight leaves out later
            // times that day.
            if (isBetween)
            {
                strWhere.Append(" and CreateDate>=@startDate and CreateDate<=@endDate");
                whereArray.Add(_dosql.CreateParameter("@startDate", SqlDbType.DateTime, startDate));
                whereArray.Add(_dosql.CreateParameter("@endDate", SqlDbType.DateTime, endDate));
            }

            #region 制定排序属性

            string order = "CreateDate";
            // Only "projectno", in any letter case, sorts by ProjectNo; "addtime" and every other
            // value sort by CreateDate. ordercolumn itself never reaches the SQL, so only these
            // two columns can appear in the ORDER BY.
            switch (ordercolumn.ToLower())
            {
                case "projectno":
                    order = "[ProjectNo]";
                    break;
                case "addtime":
                    order = "CreateDate";
                    break;
                default:
                    order = "CreateDate";
                    break;
            }

            #endregion

            // The direction is the OrderType member name, and recid desc breaks ties between equal
            // sort keys. The filter string is empty or a chain of fragments each starting with "
            // and ", passed with the table, "*", "recid", the order clause and the bound
            // parameters.
            DataTable dt = _change.GetDataTable(tableName, "*", "recid", strWhere.ToString(), " order by " + order + " " + ordertype.ToString() + ",recid desc", whereArray);
            return dt;

        }

        /// <summary>
        /// 读出符合条件的记录
        /// </summary>
        public static DataTable GetList(int pagesize, int pageindex, int createuserid, string q, string landType, string projectType, RecStatusType recStatus, StatusType status, DateTime startDate, DateTime endDate, bool isBetween, string ordercolumn, OrderType ordertype)
        {
            ChangePage _change = new ChangePage();
            _change.SetPageSize = pagesize;
            _change.SetPageIndex = pageindex;
            _change.IsCacheData = true;
            // Sets up paging the same way as the longer overload, with a key built from this
            // overload's narrower argument set, which has no city, area or price filters.
            _change.SetCacheKey = tableName + "$" + pagesize + "$" + pageindex + "$" + q + "$" + createuserid + "$" + landType + "$" + projectType + "$" + recStatus.ToString() + "$" + status.ToString() + "$" + ordercolumn + "$" + ordertype.ToString() + "$" + startDate.ToString("yyyy-MM-dd HH:mm:ss") + "$" + endDate.ToString("yyyy-MM-dd HH:mm:ss") + "$" + isBetween.ToString();

            SqlLib _dosql = new SqlLib();

            StringBuilder strWhere = new StringBuilder();
            ArrayList whereArray = new ArrayList();

            if (q != "")
            {
                strWhere.Append(" and ([title] like '%' + @q + '%')");
                whereArray.Add(_dosql.CreateParameter("@q", SqlDbType.VarChar, q));
            }

            // An owner id of 0 or below leaves records from every creator in the result.
            if (createuserid > 0)
            {
                strWhere.Append(" and CreateUserID=" + createuserid);
            }

            // Matches the exact RecStatus name as in the longer overload, with RecStatusType.NULL
            // turning the condition off.
            if (recStatus != RecStatusType.NULL)
            {
                strWhere.Append(" and ([RecStatus]=@RecStatus or @RecStatus='')");
                whereArray.Add(_dosql.CreateParameter("@RecStatus", SqlDbType.VarChar, recStatus.ToString()));
            }

            // Uses the same three-way status rule as the longer overload, so passing
            // StatusType.DELETE applies no status filter at all.
            if (status == StatusType.NULL)
            {
                strWhere.Append(" and [Status]!='" + StatusType.DELETE.ToString() + "'");
            }
            else if (status != StatusType.DELETE)
            {
                strWhere.Append(" and ([Status]=@Status and [Status]!='DELETE')");
                whereArray.Add(_dosql.CreateParameter("@Status", SqlDbType.VarChar, status.ToString()));
            }

            if (landType != "")
            {
                strWhere.Append(" and [Type]=@landType");
                whereArray.Add(_dosql.CreateParameter("@landType", SqlDbType.VarChar, landType));
            }
            if (projectType != "")
            {
                strWhere.Append(" and [ProjectType]=@projectType");
                whereArray.Add(_dosql.CreateParameter("@projectType", SqlDbType.VarChar, projectType));
            }

            if (isBetween)
            {
                strWhere.Append(" and CreateDate>=@startDate and CreateDate<=@endDate");
                whereArray.Add(_dosql.CreateParameter("@startDate", SqlDbType.DateTime, startDate));
                whereArray.Add(_dosql.CreateParameter("@endDate", SqlDbType.DateTime, endDate));
            }

            #region 制定排序属性

            string order = "CreateDate";
            // Maps the sort column exactly as the longer overload does, falling back to CreateDate
            // for anything but "projectno".
            switch (ordercolumn.ToLower())
            {
                case "projectno":
                    order = "[ProjectNo]";
                    break;
                case "addtime":
                    order = "CreateDate";
                    break;
                default:
                    order = "CreateDate";
                    break;
            }

            #endregion

            // Uses the same call shape as the longer overload, so both searches return pages with
            // identical columns and the same recid desc tie-break.
            DataTable dt = _change.GetDataTable(tableName, "*", "recid", strWhere.ToString(), " order by " + order + " " + ordertype.ToString() + ",recid desc", whereArray);
            return dt;

        }

        #endregion


    }
}
