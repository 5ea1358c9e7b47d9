/*
 * Reads and writes product rows of the ProjectExpand_Product table through SqlLib. A single row is
 * mapped into a ProductInfo by RearderBind, and lists come back as DataTable objects; the class
 * also runs a few reads and one update on the Knowledge_ProjectProduct table. Lookups by project
 * name and by id list store their results through DoCache, using the table name as parent key.
 * Update, Delete and DeleteForever always call RemoveAllCache, and Add calls it once the insert
 * returns a row. Delete only sets the status column to the StatusType.DELETE text, which GetInfo
 * and the paged GetList filter out, while DeleteForever removes rows outright.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Collections;
using System.Data.SqlClient;
using Zalbevo.Model;
using Zalbevo.Common;
namespace Zalbevo.SqlServer
{
    /// <summary>
    /// Product数据访问类。
    /// </summary>
    public class ProductDB
    {
        /// <summary>
        /// Serves both as the table name spliced into every ProductInfo SQL string and as the
        /// parent key for all cache entries of this class, so changing it moves both the table and
        /// the cache group.
        /// </summary>
        private static string tableName = "ProjectExpand_Product";

        /// <summary>
        /// 清理所有数据表缓存
        /// </summary>
        public static void RemoveAllCache()
        {
            // Drops every entry stored under the tableName parent key, which covers both the name
            // lookups and the id-list lookups cached through SetCache in this class.
            DoCache.RemoveCacheByParentKey(tableName);
        }
        /// <summary>
        /// 清理指定缓存
        /// </summary>
        public static void RemoveCache(string key)
        {
            // Removes one entry within the tableName group, identified by the same key string that
            // SetCache was given.
            DoCache.RemoveCache(tableName, key);
        }
        /// <summary>
        /// 设置缓存
        /// </summary>
        /// <returns></returns>
        public static void SetCache(string key, object val)
        {
            // Every entry goes into the tableName group with the fixed value 60 passed to DoCache,
            // so all cached lookups here share that setting.
            DoCache.SetCache(tableName, key, val, 60);
        }
        /// <summary>
        /// 获取缓存数据
        /// </summary>
        /// <returns></returns>
        public static Object GetCache(string key)
        {
            // Callers treat a null result as a miss and cast any other result back to the type
            // they stored under that key.
            return DoCache.GetCache(tableName, key);
        }

        #region A1 私有方法 RearderBind(DataTable dt)
        /// <summary>
        /// 把查询的第一条数据绑定到实体对象中
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        private static ProductInfo RearderBind(DataTable dt)
        {
            // The entity is created before the row check, so a null or empty table yields a
            // ProductInfo with default field values rather than null. Callers such as GetInfo
            // therefore never receive null and must test a field such as ProID to detect that
            // nothing was found.
            ProductInfo Info = new ProductInfo();
            if (dt != null && dt.Rows.Count > 0)
            {
                // Only the first row is read and any further rows are ignored. Each column is
                // looked up by name, and the DataRow indexer throws ArgumentException if the query
                // did not return that column, so every select feeding this method must include all
                // of these columns.
                Info.ProID = SqlLib.GetInt(dt.Rows[0]["ProID"]);
                Info.ProjectName = SqlLib.GetString(dt.Rows[0]["ProjectName"]);
                Info.ProjectHouseID = SqlLib.GetString(dt.Rows[0]["ProjectHouseID"]);
                Info.ProvinceID = SqlLib.GetString(dt.Rows[0]["ProvinceID"]);
                Info.CityID = SqlLib.GetString(dt.Rows[0]["CityID"]);
                Info.CountyID = SqlLib.GetString(dt.Rows[0]["CountyID"]);
                Info.ProjectCatagory = SqlLib.GetString(dt.Rows[0]["ProjectCatagory"]);
                Info.FloorAreaRatio = SqlLib.GetString(dt.Rows[0]["FloorAreaRatio"]);
                Info.GreeningRate = SqlLib.GetString(dt.Rows[0]["GreeningRate"]);
                Info.SalesTelePhone = SqlLib.GetString(dt.Rows[0]["SalesTelePhone"]);
                Info.SalsAddress = SqlLib.GetString(dt.Rows[0]["SalsAddress"]);
                Info.PropertyAddress = SqlLib.GetString(dt.Rows[0]["PropertyAddress"]);
                Info.Developers = SqlLib.GetString(dt.Rows[0]["Developers"]);
                Info.PropertyCompany = SqlLib.GetString(dt.Rows[0]["PropertyCompany"]);
                Info.ProjectIntroduce = SqlLib.GetString(dt.Rows[0]["ProjectIntroduce"]);
                Info.Image1 = SqlLib.GetString(dt.Rows[0]["Image1"]);
                Info.Image2 = SqlLib.GetString(dt.Rows[0]["Image2"]);
                Info.Image3 = SqlLib.GetString(dt.Rows[0]["Image3"]);
                Info.Image4 = SqlLib.GetString(dt.Rows[0]["Image4"]);
                Info.LatLng = SqlLib.GetString(dt.Rows[0]["LatLng"]);
                Info.PriceRange = SqlLib.GetString(dt.Rows[0]["PriceRange"]);
                Info.OrderID = SqlLib.GetInt(dt.Rows[0]["OrderID"]);
                // Status is stored as the enum's text, since Add and Update write
                // Status.ToString(), and it is converted back here through
                // ClassInfo.StringToStatusType.
                Info.Status = ClassInfo.StringToStatusType(dt.Rows[0]["Status"]);
                Info.Veiws = SqlLib.GetInt(dt.Rows[0]["Veiws"]);
                Info.Recommend = SqlLib.GetString(dt.Rows[0]["Recommend"]);
                Info.PublishTime = SqlLib.GetDateTime(dt.Rows[0]["PublishTime"]);
                Info.CreateUserID = SqlLib.GetInt(dt.Rows[0]["CreateUserID"]);
                Info.CreateDate = SqlLib.GetDateTime(dt.Rows[0]["CreateDate"]);
                Info.UpdateUserID = SqlLib.GetInt(dt.Rows[0]["UpdateUserID"]);
                Info.UpdateDate = SqlLib.GetDateTime(dt.Rows[0]["UpdateDate"]);
                Info.East = SqlLib.GetString(dt.Rows[0]["East"]);
                Info.South = SqlLib.GetString(dt.Rows[0]["South"]);
                Info.Western = SqlLib.GetString(dt.Rows[0]["Western"]);
                Info.North = SqlLib.GetString(dt.Rows[0]["North"]);
                Info.PropertyAge = SqlLib.GetString(dt.Rows[0]["PropertyAge"]);
                Info.TotalArea = SqlLib.GetString(dt.Rows[0]["TotalArea"]);
                Info.BuildingArea = SqlLib.GetString(dt.Rows[0]["BuildingArea"]);
                Info.TotalNumberOfPlanning = SqlLib.GetString(dt.Rows[0]["TotalNumberOfPlanning"]);
                Info.ParkingRatio = SqlLib.GetString(dt.Rows[0]["ParkingRatio"]);
                Info.ArchitecturalForm = SqlLib.GetString(dt.Rows[0]["ArchitecturalForm"]);
                Info.ArchitecturalStyle = SqlLib.GetString(dt.Rows[0]["ArchitecturalStyle"]);
                Info.FitOut = SqlLib.GetString(dt.Rows[0]["FitOut"]);
                Info.EarliestDate = SqlLib.GetDateTime(dt.Rows[0]["EarliestDate"]);
                Info.SalesStatus = SqlLib.GetString(dt.Rows[0]["SalesStatus"]);
                Info.BelongsToGroup = SqlLib.GetString(dt.Rows[0]["BelongsToGroup"]);
                Info.Investors = SqlLib.GetString(dt.Rows[0]["Investors"]);
                Info.PlanningAndDesign = SqlLib.GetString(dt.Rows[0]["PlanningAndDesign"]);
                Info.ArchitecturalDesign = SqlLib.GetString(dt.Rows[0]["ArchitecturalDesign"]);
                Info.LandscapeDesign = SqlLib.GetString(dt.Rows[0]["LandscapeDesign"]);
                Info.InteriorDesign = SqlLib.GetString(dt.Rows[0]["InteriorDesign"]);
                Info.SalesAgent = SqlLib.GetString(dt.Rows[0]["SalesAgent"]);
                Info.PushCase = SqlLib.GetString(dt.Rows[0]["PushCase"]);
            }
            return Info;
        }
        #endregion

        #region A2 公共方法 Add(ProductInfo Info)
        /// <summary>
        /// 添加产品
        /// </summary>
        /// <param name="Info">产品信息类</param>
        public static int Add(ProductInfo Info)
        {
            // Stays 0 when the insert batch returns no row, which is how callers can tell that no
            // new id was produced.
            int id = 0;
            SqlLib sqllib = new SqlLib();
            StringBuilder strSql = new StringBuilder();
            // The column list, the VALUES list and the parameters below must name the same fields.
            // Parameters are matched by name, so their order in CmdPms need not follow the column
            // order; PriceRange, for example, sits at a different position in each.
            strSql.Append("INSERT INTO " + tableName + "(");
            strSql.Append("[ProjectName],[ProjectHouseID],[ProvinceID],[CityID],[CountyID],[ProjectCatagory],[FloorAreaRatio],[GreeningRate],[SalesTelePhone],[SalsAddress],[PropertyAddress],[Developers],[PropertyCompany],[ProjectIntroduce],[Image1],[Image2],[Image3],[Image4],[LatLng],[OrderID],[Status],[Veiws],[Recommend],[PublishTime],[CreateUserID],[CreateDate],[UpdateUserID],[UpdateDate],[PriceRange],[East],[South],[Western],[North],[PropertyAge],[TotalArea],[BuildingArea],[TotalNumberOfPlanning],[ParkingRatio],[ArchitecturalForm],[ArchitecturalStyle],[FitOut],[EarliestDate],[SalesStatus],[BelongsToGroup],[Investors],[PlanningAndDesign],[ArchitecturalDesign],[LandscapeDesign],[InteriorDesign],[SalesAgent],[PushCase]");
            strSql.Append(")VALUES(");
            strSql.Append("@ProjectName,@ProjectHouseID,@ProvinceID,@CityID,@CountyID,@ProjectCatagory,@FloorAreaRatio,@GreeningRate,@SalesTelePhone,@SalsAddress,@PropertyAddress,@Developers,@PropertyCompany,@ProjectIntroduce,@Image1,@Image2,@Image3,@Image4,@LatLng,@OrderID,@Status,@Veiws,@Recommend,@PublishTime,@CreateUserID,@CreateDate,@UpdateUserID,@UpdateDate,@PriceRange,@East,@South,@Western,@North,@PropertyAge,@TotalArea,@BuildingArea,@TotalNumberOfPlanning,@ParkingRatio,@ArchitecturalForm,@ArchitecturalStyle,@FitOut,@EarliestDate,@SalesStatus,@BelongsToGroup,@Investors,@PlanningAndDesign,@ArchitecturalDesign,@LandscapeDesign,@InteriorDesign,@SalesAgent,@PushCase");
            strSql.Append(")\r\n");
            // The SELECT runs in the same batch right after the INSERT, so @@IDENTITY gives the
            // identity value generated in this session. It is aliased newsid and read back after
            // execution.
            strSql.Append("select @@IDENTITY as newsid");
            ArrayList CmdPms = new ArrayList();
            CmdPms.Add(sqllib.CreateParameter("@ProjectName", SqlDbType.VarChar, Info.ProjectName));
            CmdPms.Add(sqllib.CreateParameter("@ProjectHouseID", SqlDbType.VarChar, Info.ProjectHouseID));
            CmdPms.Add(sqllib.CreateParameter("@ProvinceID", SqlDbType.VarChar, Info.ProvinceID));
            CmdPms.Add(sqllib.CreateParameter("@CityID", SqlDbType.VarChar, Info.CityID));
            CmdPms.Add(sqllib.CreateParameter("@CountyID", SqlDbType.VarChar, Info.CountyID));
            CmdPms.Add(sqllib.CreateParameter("@ProjectCatagory", SqlDbType.VarChar, Info.ProjectCatagory));
            CmdPms.Add(sqllib.CreateParameter("@FloorAreaRatio", SqlDbType.VarChar, Info.FloorAreaRatio));
            CmdPms.Add(sqllib.CreateParameter("@GreeningRate", SqlDbType.VarChar, Info.GreeningRate));
            CmdPms.Add(sqllib.CreateParameter("@SalesTelePhone", SqlDbType.VarChar, Info.SalesTelePhone));
            CmdPms.Add(sqllib.CreateParameter("@SalsAddress", SqlDbType.VarChar, Info.SalsAddress));
            CmdPms.Add(sqllib.CreateParameter("@PropertyAddress", SqlDbType.VarChar, Info.PropertyAddress));
            CmdPms.Add(sqllib.CreateParameter("@Developers", SqlDbType.VarChar, Info.Developers));
            CmdPms.Add(sqllib.CreateParameter("@PropertyCompany", SqlDbType.VarChar, Info.PropertyCompany));
            CmdPms.Add(sqllib.CreateParameter("@ProjectIntroduce", SqlDbType.VarChar, Info.ProjectIntroduce));
            CmdPms.Add(sqllib.CreateParameter("@Image1", SqlDbType.VarChar, Info.Image1));
            CmdPms.Add(sqllib.CreateParameter("@Image2", SqlDbType.VarChar, Info.Image2));
            CmdPms.Add(sqllib.CreateParameter("@Image3", SqlDbType.VarChar, Info.Image3));
            CmdPms.Add(sqllib.CreateParameter("@Image4", SqlDbType.VarChar, Info.Image4));
            CmdPms.Add(sqllib.CreateParameter("@LatLng", SqlDbType.VarChar, Info.LatLng));
            CmdPms.Add(sqllib.CreateParameter("@PriceRange", SqlDbType.VarChar, Info.PriceRange));
            CmdPms.Add(sqllib.CreateParameter("@OrderID", SqlDbType.Int, Info.OrderID));
            // The enum is written as its ToString text, the same form used in the status
            // comparisons of GetInfo, Delete and GetList.
            CmdPms.Add(sqllib.CreateParameter("@Status", SqlDbType.VarChar, Info.Status.ToString()));
            CmdPms.Add(sqllib.CreateParameter("@Veiws", SqlDbType.Int, Info.Veiws));
            CmdPms.Add(sqllib.CreateParameter("@Recommend", SqlDbType.VarChar, Info.Recommend));
            CmdPms.Add(sqllib.CreateParameter("@PublishTime", SqlDbType.DateTime, Info.PublishTime));
            CmdPms.Add(sqllib.CreateParameter("@CreateUserID", SqlDbType.Int, Info.CreateUserID));
            CmdPms.Add(sqllib.CreateParameter("@CreateDate", SqlDbType.DateTime, Info.CreateDate));
            CmdPms.Add(sqllib.CreateParameter("@UpdateUserID", SqlDbType.Int, Info.UpdateUserID));
            CmdPms.Add(sqllib.CreateParameter("@UpdateDate", SqlDbType.DateTime, Info.UpdateDate));
            CmdPms.Add(sqllib.CreateParameter("@East", SqlDbType.VarChar, Info.East));
            CmdPms.Add(sqllib.CreateParameter("@South", SqlDbType.VarChar, Info.South));
            CmdPms.Add(sqllib.CreateParameter("@Western", SqlDbType.VarChar, Info.Western));
            CmdPms.Add(sqllib.CreateParameter("@North", SqlDbType.VarChar, Info.North));
            CmdPms.Add(sqllib.CreateParameter("@PropertyAge", SqlDbType.VarChar, Info.PropertyAge));
            CmdPms.Add(sqllib.CreateParameter("@TotalArea", SqlDbType.VarChar, Info.TotalArea));
            CmdPms.Add(sqllib.CreateParameter("@BuildingArea", SqlDbType.VarChar, Info.BuildingArea));
            CmdPms.Add(sqllib.CreateParameter("@TotalNumberOfPlanning", SqlDbType.VarChar, Info.TotalNumberOfPlanning));
            CmdPms.Add(sqllib.CreateParameter("@ParkingRatio", SqlDbType.VarChar, Info.ParkingRatio));
            CmdPms.Add(sqllib.CreateParameter("@ArchitecturalForm", SqlDbType.VarChar, Info.ArchitecturalForm));
            CmdPms.Add(sqllib.CreateParameter("@ArchitecturalStyle", SqlDbType.VarChar, Info.ArchitecturalStyle));
            CmdPms.Add(sqllib.CreateParameter("@FitOut", SqlDbType.VarChar, Info.FitOut));
            CmdPms.Add(sqllib.CreateParameter("@EarliestDate", SqlDbType.DateTime, Info.EarliestDate));
            CmdPms.Add(sqllib.CreateParameter("@SalesStatus", SqlDbType.VarChar, Info.SalesStatus));
            CmdPms.Add(sqllib.CreateParameter("@BelongsToGroup", SqlDbType.VarChar, Info.BelongsToGroup));
            CmdPms.Add(sqllib.CreateParameter("@Investors", SqlDbType.VarChar, Info.Investors));
            CmdPms.Add(sqllib.CreateParameter("@PlanningAndDesign", SqlDbType.VarChar, Info.PlanningAndDesign));
            CmdPms.Add(sqllib.CreateParameter("@ArchitecturalDesign", SqlDbType.VarChar, Info.ArchitecturalDesign));
            CmdPms.Add(sqllib.CreateParameter("@LandscapeDesign", SqlDbType.VarChar, Info.LandscapeDesign));
            CmdPms.Add(sqllib.CreateParameter("@InteriorDesign", SqlDbType.VarChar, Info.InteriorDesign));
            CmdPms.Add(sqllib.CreateParameter("@SalesAgent", SqlDbType.VarChar, Info.SalesAgent));
            // PushCase is the only field sent as NText; every other text field goes as VarChar.
            CmdPms.Add(sqllib.CreateParameter("@PushCase", SqlDbType.NText, Info.PushCase));
            DataTable retusr = sqllib.DoExecuteSqlString(strSql.ToString(), CmdPms);
            if (retusr != null && retusr.Rows.Count > 0)
            {
                // The cache is cleared only when the new id came back, so an insert that returns
                // nothing leaves existing cached lookups in place.
                RemoveAllCache();
                id = SqlLib.GetInt(retusr.Rows[0]["newsid"]);
            }
            return id;
        }
        #endregion

        #region A3 公共方法 Update(ProductInfo Info)
        /// <summary>
        /// 更新产品
        /// </summary>
        /// <param name="Info">产品信息类</param>
        public static int Update(ProductInfo Info)
        {
            // Holds the value DoExecuteSqlStringNonQuery returns, which is passed straight to the
            // caller.
            int RetVal = 0;
            SqlLib sqllib = new SqlLib();
            StringBuilder strSql = new StringBuilder();
            strSql.Append("UPDATE " + tableName + " SET ");
            // Every column, including CreateUserID and CreateDate, is overwritten from Info.
            // Callers must load the full entity, for example via GetInfo, before changing fields,
            // or unset values replace what is stored.
            strSql.Append(" [ProjectName] = @ProjectName,[ProjectHouseID] = @ProjectHouseID,[ProvinceID] = @ProvinceID,[CityID] = @CityID,[CountyID] = @CountyID,[ProjectCatagory] = @ProjectCatagory,[FloorAreaRatio] = @FloorAreaRatio,[GreeningRate] = @GreeningRate,[SalesTelePhone] = @SalesTelePhone,[SalsAddress] = @SalsAddress,[PropertyAddress] = @PropertyAddress,[Developers] = @Developers,[PropertyCompany] = @PropertyCompany,[ProjectIntroduce] = @ProjectIntroduce,[Image1] = @Image1,[Image2] = @Image2,[Image3] = @Image3,[Image4] = @Image4,[LatLng] = @LatLng,[OrderID] = @OrderID,[Status] = @Status,[Veiws] = @Veiws,[Recommend] = @Recommend,[PublishTime] = @PublishTime,[CreateUserID] = @CreateUserID,[CreateDate] = @CreateDate,[UpdateUserID] = @UpdateUserID,[UpdateDate] = @UpdateDate,[PriceRange] = @PriceRange,[East] = @East,[South] = @South,[Western] = @Western,[North] = @North,[PropertyAge] = @PropertyAge,[TotalArea] = @TotalArea,[BuildingArea] = @BuildingArea,[TotalNumberOfPlanning] = @TotalNumberOfPlanning,[ParkingRatio] = @ParkingRatio,[ArchitecturalForm] = @ArchitecturalForm,[ArchitecturalStyle] = @ArchitecturalStyle,[FitOut] = @FitOut,[EarliestDate] = @EarliestDate,[SalesStatus] = @SalesStatus,[BelongsToGroup] = @BelongsToGroup,[Investors] = @Investors,[PlanningAndDesign] = @PlanningAndDesign,[ArchitecturalDesign] = @ArchitecturalDesign,[LandscapeDesign] = @LandscapeDesign,[InteriorDesign] = @InteriorDesign,[SalesAgent] = @SalesAgent,[PushCase] = @PushCase");
            // ProID is the only key. If Info.ProID is 0 or matches no row, nothing changes, yet
            // the cache is still cleared below.
            strSql.Append(" WHERE ProID=@ProID");
            ArrayList CmdPms = new ArrayList();
            CmdPms.Add(sqllib.CreateParameter("@ProjectName", SqlDbType.VarChar, Info.ProjectName));
            CmdPms.Add(sqllib.CreateParameter("@ProjectHouseID", SqlDbType.VarChar, Info.ProjectHouseID));
            CmdPms.Add(sqllib.CreateParameter("@ProvinceID", SqlDbType.VarChar, Info.ProvinceID));
            CmdPms.Add(sqllib.CreateParameter("@CityID", SqlDbType.VarChar, Info.CityID));
            CmdPms.Add(sqllib.CreateParameter("@CountyID", SqlDbType.VarChar, Info.CountyID));
            CmdPms.Add(sqllib.CreateParameter("@ProjectCatagory", SqlDbType.VarChar, Info.ProjectCatagory));
            CmdPms.Add(sqllib.CreateParameter("@FloorAreaRatio", SqlDbType.VarChar, Info.FloorAreaRatio));
            CmdPms.Add(sqllib.CreateParameter("@GreeningRate", SqlDbType.VarChar, Info.GreeningRate));
            CmdPms.Add(sqllib.CreateParameter("@SalesTelePhone", SqlDbType.VarChar, Info.SalesTelePhone));
            CmdPms.Add(sqllib.CreateParameter("@SalsAddress", SqlDbType.VarChar, Info.SalsAddress));
            CmdPms.Add(sqllib.CreateParameter("@PropertyAddress", SqlDbType.VarChar, Info.PropertyAddress));
            CmdPms.Add(sqllib.CreateParameter("@Developers", SqlDbType.VarChar, Info.Developers));
            CmdPms.Add(sqllib.CreateParameter("@PropertyCompany", SqlDbType.VarChar, Info.PropertyCompany));
            CmdPms.Add(sqllib.CreateParameter("@ProjectIntroduce", SqlDbType.VarChar, Info.ProjectIntroduce));
            CmdPms.Add(sqllib.CreateParameter("@Image1", SqlDbType.VarChar, Info.Image1));
            CmdPms.Add(sqllib.CreateParameter("@Image2", SqlDbType.VarChar, Info.Image2));
            CmdPms.Add(sqllib.CreateParameter("@Image3", SqlDbType.VarChar, Info.Image3));
            CmdPms.Add(sqllib.CreateParameter("@Image4", SqlDbType.VarChar, Info.Image4));
            CmdPms.Add(sqllib.CreateParameter("@LatLng", SqlDbType.VarChar, Info.LatLng));
            CmdPms.Add(sqllib.CreateParameter("@PriceRange", SqlDbType.VarChar, Info.PriceRange));
            CmdPms.Add(sqllib.CreateParameter("@OrderID", SqlDbType.Int, Info.OrderID));
            CmdPms.Add(sqllib.CreateParameter("@Status", SqlDbType.VarChar, Info.Status.ToString()));
            CmdPms.Add(sqllib.CreateParameter("@Veiws", SqlDbType.Int, Info.Veiws));
            CmdPms.Add(sqllib.CreateParameter("@Recommend", SqlDbType.VarChar, Info.Recommend));
            CmdPms.Add(sqllib.CreateParameter("@PublishTime", SqlDbType.DateTime, Info.PublishTime));
            CmdPms.Add(sqllib.CreateParameter("@CreateUserID", SqlDbType.Int, Info.CreateUserID));
            CmdPms.Add(sqllib.CreateParameter("@CreateDate", SqlDbType.DateTime, Info.CreateDate));
            CmdPms.Add(sqllib.CreateParameter("@UpdateUserID", SqlDbType.Int, Info.UpdateUserID));
            CmdPms.Add(sqllib.CreateParameter("@UpdateDate", SqlDbType.DateTime, Info.UpdateDate));
            CmdPms.Add(sqllib.CreateParameter("@East", SqlDbType.VarChar, Info.East));
            CmdPms.Add(sqllib.CreateParameter("@South", SqlDbType.VarChar, Info.South));
            CmdPms.Add(sqllib.CreateParameter("@Western", SqlDbType.VarChar, Info.Western));
            CmdPms.Add(sqllib.CreateParameter("@North", SqlDbType.VarChar, Info.North));
            CmdPms.Add(sqllib.CreateParameter("@PropertyAge", SqlDbType.VarChar, Info.PropertyAge));
            CmdPms.Add(sqllib.CreateParameter("@TotalArea", SqlDbType.VarChar, Info.TotalArea));
            CmdPms.Add(sqllib.CreateParameter("@BuildingArea", SqlDbType.VarChar, Info.BuildingArea));
            CmdPms.Add(sqllib.CreateParameter("@TotalNumberOfPlanning", SqlDbType.VarChar, Info.TotalNumberOfPlanning));
            CmdPms.Add(sqllib.CreateParameter("@ParkingRatio", SqlDbType.VarChar, Info.ParkingRatio));
            CmdPms.Add(sqllib.CreateParameter("@ArchitecturalForm", SqlDbType.VarChar, Info.ArchitecturalForm));
            CmdPms.Add(sqllib.CreateParameter("@ArchitecturalStyle", SqlDbType.VarChar, Info.ArchitecturalStyle));
            CmdPms.Add(sqllib.CreateParameter("@FitOut", SqlDbType.VarChar, Info.FitOut));
            CmdPms.Add(sqllib.CreateParameter("@EarliestDate", SqlDbType.DateTime, Info.EarliestDate));
            CmdPms.Add(sqllib.CreateParameter("@SalesStatus", SqlDbType.VarChar, Info.SalesStatus));
            CmdPms.Add(sqllib.CreateParameter("@BelongsToGroup", SqlDbType.VarChar, Info.BelongsToGroup));
            CmdPms.Add(sqllib.CreateParameter("@Investors", SqlDbType.VarChar, Info.Investors));
            CmdPms.Add(sqllib.CreateParameter("@PlanningAndDesign", SqlDbType.VarChar, Info.PlanningAndDesign));
            CmdPms.Add(sqllib.CreateParameter("@ArchitecturalDesign", SqlDbType.VarChar, Info.ArchitecturalDesign));
            CmdPms.Add(sqllib.CreateParameter("@LandscapeDesign", SqlDbType.VarChar, Info.LandscapeDesign));
            CmdPms.Add(sqllib.CreateParameter("@InteriorDesign", SqlDbType.VarChar, Info.InteriorDesign));
            CmdPms.Add(sqllib.CreateParameter("@SalesAgent", SqlDbType.VarChar, Info.SalesAgent));
            CmdPms.Add(sqllib.CreateParameter("@PushCase", SqlDbType.NText, Info.PushCase));
            // @ProID is added last because it feeds the WHERE clause rather than the SET list.
            CmdPms.Add(sqllib.CreateParameter("@ProID", SqlDbType.Int, Info.ProID));
            RetVal = sqllib.DoExecuteSqlStringNonQuery(strSql.ToString(), CmdPms);
            // Runs regardless of the returned count, so cached name and id-list lookups are
            // dropped after every Update call.
            RemoveAllCache();
            return RetVal;
        }
        #endregion

        #region A4 公共方法 GetInfo(int proid)
        /// <summary>
        /// 获取指定产品数据实体
        /// </summary>
        /// <param name="proid">指定id</param>
        /// <returns></returns>
        public static ProductInfo GetInfo(int proid)
        {
            ArrayList CmdPms = new ArrayList();
            SqlLib sqllib = new SqlLib();
            CmdPms.Add(sqllib.CreateParameter("@proid", SqlDbType.Int, proid));
            // StatusType.DELETE is turned into text and placed inside quotes, matching what Delete
            // writes, so a soft-deleted product comes back as an empty ProductInfo. This lookup is
            // not cached, unlike the lookup by name.
            string sql = "select * from " + tableName + " where proid=@proid and status!='" + StatusType.DELETE + "'";
            ProductInfo Info = RearderBind(sqllib.DoExecuteSqlString(sql, CmdPms));
            return Info;
        }
        #endregion

        #region A5 公共方法 GetInfo(string ProductName)
        /// <summary>
        /// 获取指定产品数据实体
        /// </summary>
        /// <param name="ProductName">指定产品ProductName</param>
        /// <returns>指定实体</returns>
        public static ProductInfo GetInfo(string ProductName)
        {
            // The key embeds the raw name after the "@" separator, so each distinct name gets its
            // own entry in the tableName group.
            string key = "ProductInfoGetInfoByProductName@" + ProductName;
            // A hit returns the stored object without querying. A miss costs two GetCache calls
            // plus the query.
            if (GetCache(key) != null) return (ProductInfo)GetCache(key);

            ArrayList CmdPms = new ArrayList();
            SqlLib sqllib = new SqlLib();
            CmdPms.Add(sqllib.CreateParameter("@ProductName", SqlDbType.VarChar, ProductName));
            string sql = "select * from " + tableName + " where ProjectName=@ProductName and status!='" + StatusType.DELETE + "'";
            ProductInfo Info = RearderBind(sqllib.DoExecuteSqlString(sql, CmdPms));
            // The result is cached even when no row matched, so an unknown name keeps returning
            // the empty ProductInfo from cache until a write through this class calls
            // RemoveAllCache.
            SetCache(key, Info);
            return Info;
        }
        #endregion

        #region A6 公共方法 Delete(string idlist)
        /// <summary>
        /// 批量删除产品
        /// </summary>
        /// <param name="idlist">输入id列表格式如：1,2,3</param>
        /// <returns></returns>
        public static int Delete(string idlist)
        {
            // The id list is spliced into the SQL text, so it must first pass SqlLib.IsIdList. A
            // list that fails returns 0 without touching the database or the cache.
            if (!SqlLib.IsIdList(idlist)) return 0;
            // This is a soft delete: rows stay in the table with status set to the DELETE text,
            // which GetInfo and the paged GetList exclude. For input "1,2,3" the clause reads
            // proid in(1,2,3).
            string sql = "update [" + tableName + "] set [status]='" + StatusType.DELETE + "' where proid in(" + idlist + ")";
            SqlLib sqllib = new SqlLib();
            // The cache is cleared before the update runs, and it is cleared even when no row
            // matches.
            RemoveAllCache();
            return sqllib.DoExecuteSqlStringNonQuery(sql);
        }
        /// <summary>
        /// 删除指定产品
        /// </summary>
        /// <param name="newsid">输入ID</param>
        /// <returns></returns>
        public static int Delete(int newsid)
        {
            // The id is an int concatenated directly, so it can only add digits and a sign to the
            // SQL text.
            string sql = "update " + tableName + " set [status]='" + StatusType.DELETE + "' where proid=" + newsid;
            SqlLib sqllib = new SqlLib();
            RemoveAllCache();
            return sqllib.DoExecuteSqlStringNonQuery(sql);
        }
        #endregion

        #region A7 公共方法 DeleteForever(string idlist)
        /// <summary>
        /// 批量永久删除产品
        /// </summary>
        /// <param name="idlist">输入id列表格式如：1,2,3</param>
        /// <returns></returns>
        public static int DeleteForever(string idlist)
        {
            // Uses the same IsIdList check as Delete: an invalid list returns 0 and leaves the
            // cache alone.
            if (!SqlLib.IsIdList(idlist)) return 0;
            // Rows are physically removed, unlike Delete, which only marks status, so they cannot
            // be brought back through this class.
            string sql = "delete " + tableName + " where proid in(" + idlist + ")";
            SqlLib sqllib = new SqlLib();
            RemoveAllCache();
            return sqllib.DoExecuteSqlStringNonQuery(sql);
        }
        /// <summary>
        /// 永久删除指定产品
        /// </summary>
        /// <param name="newsid">输入id</param>
        /// <returns></returns>
        public static int DeleteForever(int newsid)
        {
            // This is the single-id form of the permanent delete. The cache is cleared before the
            // statement whether or not the row exists.
            string sql = "delete " + tableName + " where proid=" + newsid;
            SqlLib sqllib = new SqlLib();
            RemoveAllCache();
            return sqllib.DoExecuteSqlStringNonQuery(sql);
        }
        #endregion

        #region B1 公共方法 GetList(int pagesize, int pageindex, string q, StatusType status, string ProjectCatagory, string province, string city, string recommend, DateTime startDate, DateTime endDate, bool isBetween, string ordercolumn, OrderType ordertype)
        /// <summary>
        /// 获取产品列表
        /// </summary>
        /// <param name="pagesize">页面大小</param>
        /// <param name="pageindex">当前页数</param>
        /// <param name="q">输入项目名称查寻关键字 '' 为查询所有</param>
        /// <param name="status">选择状态 如：StatusType.NULL查询所有, StatusType.STOP停用，StatusTyep.NORMAL正常, </param>
        /// <param name="ProjectCatagory">搜索类别 ''为查询所有</param>
        /// <param name="province">省 ''为查询所有</param>
        /// <param name="city">市 ''为查询所有</param>
        /// <param name="recommend">搜索属性 ''为查询所有 (多个属性用“,”隔开)</param>
        /// <param name="startDate">搜索的范围的开始时间 如：2008-9-18 8:38:10</param>
        /// <param name="endDate">搜索的范围的结束时间 如：2008-9-18 8:38:10</param>
        /// <param name="isBetween">是否按时间范围搜索</param>
        /// <param name="ordercolumn">排序的列 orderid|veiws|hits|addtime</param>
        /// <param name="ordertype">排序方式 asc|desc</param>
        /// <returns>产品列表</returns>
        public static DataTable GetList(
            int pagesize,
            int pageindex,
            string q,
            StatusType status,
            string ProjectCatagory,
			string province,
			string city,
			string recommend,
            DateTime startDate,
            DateTime endDate,
            bool isBetween,
            string ordercolumn,
            OrderType ordertype
            )
        {
            // ChangePage receives the table, column list, key column, where fragment, order clause
            // and parameters on the final call. IsCacheData is set true and the key below is
            // handed to it.
            ChangePage cp = new ChangePage();
            cp.SetPageSize = pagesize;
            cp.SetPageIndex = pageindex;
            cp.IsCacheData = true;
            // The key combines every argument, so two calls share a key only when all filters,
            // paging and ordering match. Dates are formatted to whole seconds, so dates that
            // differ only in milliseconds give the same key. The dates are part of the key even
            // when isBetween is false and the query ignores them.
            cp.SetCacheKey = tableName + "$" + pagesize + "$" + pageindex + "$" + q
                + "$" + status.ToString() + "$" + ProjectCatagory
                + "$" + province + "$" + city + "$" + recommend
                + "$" + ordercolumn + "$" + ordertype.ToString()
                + "$" + startDate.ToString("yyyy-MM-dd HH:mm:ss") + "$" + endDate.ToString("yyyy-MM-dd HH:mm:ss") + "$" + isBetween.ToString();
            SqlLib sqllib = new SqlLib();
            StringBuilder strWhere = new StringBuilder();
            // Every fragment begins with " and ", and this first one always excludes soft-deleted
            // rows, so deleted products never reach the paged list.
            strWhere.Append(" and status!='" + StatusType.DELETE + "'");
            ArrayList CmdPms = new ArrayList();
            // Only the empty string turns a text filter off. Null is not equal to "", so a null
            // argument still adds the condition.
            if (q != "")
            {
                // The keyword is bound as a parameter and wrapped in % on the SQL side, so a
                // keyword of "Park" matches any project name containing "Park".
                strWhere.Append(" and (ProjectName like '%' + @q + '%')");
                CmdPms.Add(sqllib.CreateParameter("@q", SqlDbType.VarChar, q));
            }

            #region 省
            if (province != "")
            {
                // Province, city and category are exact matches against their columns, each bound
                // as a parameter.
                strWhere.Append(" and [ProvinceID]=@ProvinceID");
                CmdPms.Add(sqllib.CreateParameter("@ProvinceID", SqlDbType.VarChar, province));
            }
            #endregion

            #region 市
            if (city != "")
            {
                strWhere.Append(" and [CityID]=@CityID");
                CmdPms.Add(sqllib.CreateParameter("@CityID", SqlDbType.VarChar, city));
            }
            #endregion

            #region 类别
            if (ProjectCatagory != "")
            {
                strWhere.Append(" and [ProjectCatagory]=@ProjectCatagory");
                CmdPms.Add(sqllib.CreateParameter("@ProjectCatagory", SqlDbType.VarChar, ProjectCatagory));
            }
            #endregion


            #region 状态
            // StatusType.NULL means no status filter. Any other value compares the column with the
            // enum's text, and the "@status=''" branch lets the condition pass when that text is
            // empty.
            if (status != StatusType.NULL)
            {
                strWhere.Append(" and ([status]=@status or @status='')");
                CmdPms.Add(sqllib.CreateParameter("@status", SqlDbType.VarChar, status.ToString()));
            }
            #endregion
            #region 属性
            // recommend is spliced into the SQL, which is why it must pass IsIdList. An empty or
            // invalid list simply skips this filter.
            if (SqlLib.IsIdList(recommend))
            {
                // Both the row's Recommend column and each item are wrapped in commas before
                // charindex, so only whole items match. For recommend "2,5", a row with Recommend
                // "1,5" contains ",5," in ",1,5," and is kept. A row with "15" gives ",15," and
                // matches neither ",2," nor ",5,". Because of exists, one matching item is enough.
                strWhere.Append(" and exists(select 1 from f_splitstr('" + recommend + "',',') where charindex(','+f1+',',',' + " + tableName + ".[Recommend] + ',')>0)");
            }
            #endregion

            #region 搜索周期
            if (isBetween)
            {
                // Both ends of the range are inclusive. When isBetween is false, neither the
                // condition nor the date parameters are added.
                strWhere.Append(" and PublishTime>=@startDate and PublishTime<=@endDate");
                CmdPms.Add(sqllib.CreateParameter("@startDate", SqlDbType.DateTime, startDate));
                CmdPms.Add(sqllib.CreateParameter("@endDate", SqlDbType.DateTime, endDate));
            }
            #endregion

            #region 处理要排序的列
            string strOrder = "orderid";
            // ToLower makes the column choice case-insensitive. A null ordercolumn would throw
            // NullReferenceException here.
            ordercolumn = ordercolumn.ToLower();
            // Only fixed column names ever reach the SQL. "veiws" and "hits" both sort by Veiws,
            // "addtime" sorts by PublishTime, and anything else, including "orderid", falls back
            // to orderid.
            switch (ordercolumn)
            {
                case "orderid":
                    strOrder = "orderid";
                    break;
                case "veiws":
                case "hits":
                    strOrder = "Veiws";
                    break;
                case "addtime":
                    strOrder = "PublishTime";
                    break;
                default:
                    strOrder = "orderid";
                    break;
            }
            #endregion
            // The direction is OrderType's ToString text. ",proid desc" breaks ties, so rows with
            // equal sort values keep one order across pages. For ordercolumn "hits" and an
            // OrderType whose text is desc, the clause becomes " order by Veiws desc,proid desc".
            DataTable dt = cp.GetDataTable(tableName, "*", "proid", strWhere.ToString(), " order by " + strOrder + " " + ordertype.ToString() + ",proid desc", CmdPms);
            return dt;
        }

        /// <summary>
        /// 获取产品列表
        /// </summary>
        public static DataTable GetList(
            int pagesize,
            int pageindex,
            StatusType status,
            string ProjectCatagory,
            string recommend,
            DateTime startDate,
            DateTime endDate,
            bool isBetween,
            string ordercolumn,
            OrderType ordertype
            )
        {
            // Passes "" for q, province and city so those three filters are skipped. All other
            // arguments go through unchanged, so the cache key still includes them.
            return GetList(pagesize, pageindex, "", status, ProjectCatagory, "", "", recommend, startDate, endDate, isBetween, ordercolumn, ordertype);
        }

        /// <summary>
        /// 通过 id列表 获取产品列表
        /// </summary>
        /// <param name="idList">如：1,2,3</param>
        /// <returns></returns>
        public static DataTable GetList(string idList)
        {
            // An invalid or empty list returns a new DataTable with no columns rather than null,
            // and nothing is cached.
            if (!SqlLib.IsIdList(idList)) return new DataTable();
            string key = "ProductGetListByIdList@" + idList;
            // Cached tables are returned as stored. This lookup does not filter soft-deleted rows,
            // so it can return products that GetInfo reports as missing.
            if (GetCache(key) != null) return (DataTable)GetCache(key);
            StringBuilder strWhere = new StringBuilder();
            strWhere.Append("select * from " + tableName + " as t");
            // ProID is converted to nvarchar and compared with the f1 column of f_splitstr, which
            // is called on the list with ',' as its second argument.
            strWhere.Append(" where exists(select 1 from f_splitstr('" + idList + "',',') where [f1]=convert(nvarchar(36),t.ProID))");
            // Wrapping both sides in commas makes charindex return each id's position in the
            // input, so rows come back in the caller's order. For idList "3,1,2", ProID 3 gives 1,
            // ProID 1 gives 3 and ProID 2 gives 5, so the order is 3, 1, 2.
            strWhere.Append(" order by charindex(',' + convert(nvarchar(36),ProID) + ',' , '," + idList + ",') asc");
            DataTable dt = new SqlLib().DoExecuteSqlString(strWhere.ToString());
            // Even an empty result is cached, and it stays there until a product write clears the
            // tableName group.
            SetCache(key, dt);
            return dt;
        }

        /// <summary>
        /// 根据关键词获取产品列表给suggest
        /// </summary>
        /// <param name="pagesize">显示的条数</param>
        /// <param name="q">输入项目名称查寻关键字 '' 为查询所有</param>
        /// <returns></returns>
        public static List<string> GetListForSuggest(int pagesize, string q)
        {
            List<string> l = new List<string>();
            // A pagesize below 1 is raised to 1, so at least TOP 1 is requested. As an int it can
            // be placed in the SQL text directly.
            if (pagesize < 1) pagesize = 1;
            ArrayList CmdPms = new ArrayList();
            SqlLib sqllib = new SqlLib();
            CmdPms.Add(sqllib.CreateParameter("@q", SqlDbType.VarChar, q));
            // No status filter is applied here, so soft-deleted names can appear. The newest ProID
            // comes first, and an empty q matches every non-null name because the pattern becomes
            // '%%'.
            string sql = "select top " + pagesize + " ProjectName from " + tableName + " where ProjectName like '%' + @q + '%' order by ProID desc";
            DataTable dt = sqllib.DoExecuteSqlString(sql, CmdPms);
            // Each row contributes one name in query order, and duplicates are kept when two
            // products share a name.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                l.Add(SqlLib.GetString(dt.Rows[i]["ProjectName"]));
            }
            return l;
        }
        #endregion

        #region 获取经纬度
        /// <summary>
        /// 修改经纬度
        /// </summary>
        public static int KngProjectProductSetLatLng(string latlng, string ProjectHouseID)
        {
            // Works on Knowledge_ProjectProduct rather than tableName, and it does not clear any
            // cache entry.
            ArrayList CmdPms = new ArrayList();
            SqlLib sqllib = new SqlLib();
            CmdPms.Add(sqllib.CreateParameter("@latlng", SqlDbType.VarChar, latlng));
            CmdPms.Add(sqllib.CreateParameter("@ProjectHouseID", SqlDbType.VarChar, ProjectHouseID));
            // Every row with the given ProjectHouseID is updated, so the returned count can be
            // above 1 if several rows share it.
            string sql = "update Knowledge_ProjectProduct set latlng=@latlng where ProjectHouseID=@ProjectHouseID";
            return sqllib.DoExecuteSqlStringNonQuery(sql, CmdPms);
        }

        /// <summary>
        /// 根据ProjectHouseID获取数据表的详细
        /// </summary>
        public static DataTable GetKngProjectProductInfo(string ProjectHouseID)
        {
            ArrayList CmdPms = new ArrayList();
            SqlLib sqllib = new SqlLib();
            CmdPms.Add(sqllib.CreateParameter("@ProjectHouseID", SqlDbType.VarChar, ProjectHouseID));
            // top 1 limits the result to one row even if ProjectHouseID repeats. With no ordering,
            // which row comes back is up to the server.
            string sql = "select top 1 * from Knowledge_ProjectProduct where ProjectHouseID=@ProjectHouseID";
            return sqllib.DoExecuteSqlString(sql, CmdPms);
        }

        /// <summary>
        /// 获取全部的地图
        /// </summary>
        public static DataTable GetKngProjectProductList()
        {
            // An empty parameter list is passed because the query has no placeholders.
            ArrayList CmdPms = new ArrayList();
            SqlLib sqllib = new SqlLib();
            // Only the listed columns are returned, ordered by ProjectHouseID. There is no filter,
            // so every row of the table is read.
            string sql = "select [ID],[ProjectName],[ProjectHouseID],[CityName],[ProjectCatagory],[PropertyAddress],[SalsAddress],[ProjectImageUrl],[LatLng] from Knowledge_ProjectProduct order by ProjectHouseID asc";
            return sqllib.DoExecuteSqlString(sql, CmdPms);
        }
        #endregion

        #region 根据id列表获取楼盘列表
        /// <summary>
        /// 通过 id列表 获取产品列表
        /// </summary>
        /// <param name="idList">如：1,2,3</param>
        /// <returns></returns>
        public static DataTable GetKnowledge_ProjectProductListByIdList(string idList)
        {
            // Uses the same validation as GetList(string): the list is spliced into the SQL, so
            // anything IsIdList rejects returns an empty table.
            if (!SqlLib.IsIdList(idList)) return new DataTable();
            // The entry is stored in the tableName group, so Add, Update, Delete and DeleteForever
            // clear it, while KngProjectProductSetLatLng does not.
            string key = "GetKnowledge_ProjectProductListByIdList@" + idList;
            if (GetCache(key) != null) return (DataTable)GetCache(key);
            StringBuilder strWhere = new StringBuilder();
            strWhere.Append("select * from Knowledge_ProjectProduct as t");
            // Only rows with SalesStatus 1 are kept. Each row's ID is matched against the
            // f_splitstr items the same way as in GetList(string), and the charindex ordering on
            // the next line returns them in list order.
            strWhere.Append(" where SalesStatus=1 and exists(select 1 from f_splitstr('" + idList + "',',') where [f1]=convert(nvarchar(36),t.ID))");
            strWhere.Append(" order by charindex(',' + convert(nvarchar(36),ID) + ',' , '," + idList + ",') asc");
            DataTable dt = new SqlLib().DoExecuteSqlString(strWhere.ToString());
            SetCache(key, dt);
            return dt;
        }
        #endregion
    }
}
