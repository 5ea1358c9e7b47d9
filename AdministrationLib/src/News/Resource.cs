/*
 * Reads news from WEB_Resource with its kind, its creator and a given user's reads. Reads are
 * logged by ReadLog, and this code counts the rows per item as ReadCount. Select builds the shared
 * query with aliases A (news), K (kind), U (creator) and R (reads); callers append conditions
 * starting with " And" after its Where 1=1. The public methods combine Released and InTime, but
 * query, getResource and GetUnReadNews apply only what the caller passes.
 */
using System.Collections;
using System.Data;
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;
using AdministrationLib.Document;

namespace AdministrationLib.News
{
    /// <summary>
    /// 新闻公告(WEB_Resource)：条件中 A 为新闻，R 为当前用户的阅读(ReadCount、ReadDate)。
    /// </summary>
    public class Resource
    {
        /// <summary>已发布</summary>
        private const string Released = " And A.IsRelease=1 ";

        /// <summary>有效期内(LimitDay 为 0 或空时不过期)</summary>
        private const string InTime = " And DateDiff(day,A.StartDate,getDate())<=(Case When IsNull(A.LimitDay,0) =0 Then 999999 Else A.LimitDay End) ";

        /// <summary>
        /// Highest TopPoint first, then the newest PublicDate, with ID breaking ties.
        /// </summary>
        private const string DefaultOrder = " A.TopPoint Desc,A.PublicDate Desc,A.ID Desc";

        /// <summary>新闻及其分类、发布人与某用户的阅读</summary>
        private static string Select(int top)
        {
            // Top (@Top) appears only when top > 0, matching Query, which adds @Top only then. R
            // groups this user's log rows by KeyID, so a missing R row means ReadCount 0: unread,
            // IsRead 0, ShowNewImage 1.
            return "Select " + (top > 0 ? "Top (@Top) " : "") + "A.*,A.ID As ResourceID,K.KindName,U.UserName As CreateUserName,"
                + "IsNull(R.ReadCount,0) As ReadCount,R.ReadDate,Case When IsNull(R.ReadCount,0)>0 Then 1 Else 0 End As IsRead,"
                + "Case When IsNull(R.ReadCount,0)=0 Then 1 Else 0 End As ShowNewImage"
                + " From WEB_Resource A With(NoLock)"
                + " Left Join WEB_ResourceKind K With(NoLock) On K.KindID=A.KindID"
                + " Left Join System_Users U With(NoLock) On U.UserID=A.CreateUserID"
                + " Left Join (Select KeyID,Count(1) As ReadCount,Max(ReadDate) As ReadDate From Office_ReadLog With(NoLock)"
                + " Where TableName='WEB_Resource' And UserID=@UserID Group By KeyID) R On R.KeyID=A.ID"
                + " Where 1=1 ";
        }

        private static DataTable Query(int top, string condition, long userID, string orderBy, ParameterList pl)
        {
            // Select always refers to @UserID, so it is added on every path. Callers may fill pl
            // first, as getResource does with @ID.
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, userID);
            if (top > 0)
            {
                pl.addParameter("@Top", SqlDbType.Int, 0, top);
            }
            DataTable dt = new DataTable();
            // An empty or null orderBy falls back to DefaultOrder.
            DataSource.Query(Select(top) + condition + " Order By " + (string.IsNullOrEmpty(orderBy) ? DefaultOrder : orderBy), pl, dt);
            return dt;
        }

        /// <summary>当前用户可见的新闻，condition 形如 " And A.KindID='...'"</summary>
        public DataTable query(string condition)
        {
            // No release or date filter is added here; the caller's condition is the only one.
            return query(0, condition, "");
        }

        /// <summary>前 top 条(0 为全部)，orderBy 为空时置顶在前、新发布在前</summary>
        public DataTable query(int top, string condition, string orderBy)
        {
            return query(top, condition, SystemUsers.UserID, orderBy);
        }

        /// <summary>同上，阅读按 userID 计</summary>
        public DataTable query(int top, string condition, long userID, string orderBy)
        {
            return Query(top, condition, userID, orderBy, new ParameterList());
        }

        /// <summary>一条新闻</summary>
        public DataTable getResource(long id)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 0, id);
            // No release or date filter is applied, so an unreleased or expired item is still
            // returned by its ID.
            return Query(0, " And A.ID=@ID", SystemUsers.UserID, "", pl);
        }

        /// <summary>一条新闻(ID 为文本)</summary>
        public DataTable geResource(string id)
        {
            return getResource(PublicFuction.CNullToInt64(id));
        }

        /// <summary>当前用户符合条件的新闻数</summary>
        public int GetUnReadNews(string condition)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataTable dt = new DataTable();
            // Counts whatever rows the condition selects; GetNoReadCount is the caller that adds
            // the unread filter. Select(0) has no Top, so only @UserID is needed.
            DataSource.Query("Select Count(1) From (" + Select(0) + condition + ") N", pl, dt);
            return dt.Rows.Count > 0 ? PublicFuction.CNullToInt(dt.Rows[0][0]) : 0;
        }

        /// <summary>当前用户未读的有效新闻数</summary>
        public int GetNoReadCount()
        {
            // InTime compares days since StartDate with LimitDay. For example, a start 10 days ago
            // with LimitDay 7 gives 10 <= 7, which is false, so the item is expired. A LimitDay of
            // 0 or null compares against 999999.
            return GetUnReadNews(Released + InTime + " And IsNull(R.ReadCount,0)=0");
        }

        /// <summary>首页文字新闻</summary>
        public DataTable queryIndex()
        {
            return query(Released + InTime + " And IsNull(A.IsHomeText,0)=1");
        }

        /// <summary>有图片的新闻(前 top 条)</summary>
        public DataTable GetHomePicNews(int top, string condition, string orderBy, long userID)
        {
            // ImgFileID above 0 is required in addition to the caller's condition.
            return query(top, condition + " And IsNull(A.ImgFileID,0)>0", userID, orderBy);
        }

        /// <summary>首页图片新闻</summary>
        public DataTable GetHomePicNews()
        {
            return GetHomePicNews(0, Released + InTime + " And A.IsHomePic=1", "", SystemUsers.UserID);
        }

        /// <summary>APP 首页图片新闻：分类在 APP 显示的首页图片新闻</summary>
        public DataTable GetMobileHomePicNews()
        {
            // K comes from a left join, so an item without a matching kind has a null IsAppShow
            // and is left out.
            return GetHomePicNews(0, Released + InTime + " And A.IsHomePic=1 And K.IsAppShow=1", "", SystemUsers.UserID);
        }

        /// <summary>滚动新闻</summary>
        public DataTable GetScroll()
        {
            return query(Released + InTime + " And A.IsBar=1");
        }

        /// <summary>全部在用的新闻分类</summary>
        public DataTable queryKind()
        {
            return new ResourceKind().QueryKind(new Hashtable { { "@State", 1 } });
        }

        /// <summary>
        /// 按分类(@KindID)、未读(@IsRead 为 0)查询已发布新闻的一页(@PageSize 条，@Page 从 0 起)，
        /// 每行带总数 ObteLix_Count
        /// </summary>
        public DataTable Query(Hashtable h)
        {
            ParameterList pl = new ParameterList();
            // Released is applied here but InTime is not, so expired items are listed.
            string condition = Released;
            if (h.ContainsKey("@KindID"))
            {
                condition += " And A.KindID=@KindID";
                pl.addParameter("@KindID", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(h["@KindID"]));
            }
            // Only @IsRead 0 filters, to unread items; any other value lists all.
            if (h.ContainsKey("@IsRead") && PublicFuction.CNullToInt(h["@IsRead"]) == 0)
            {
                condition += " And IsNull(R.ReadCount,0)=0";
            }
            int pageSize = PublicFuction.CNullToInt(h["@PageSize"]);
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            // For example, @Page 3 with @PageSize 10 skips 30 rows.
            pl.addParameter("@Skip", SqlDbType.Int, 0, PublicFuction.CNullToInt(h["@Page"]) * pageSize);
            pl.addParameter("@PageSize", SqlDbType.Int, 0, pageSize);
            DataTable dt = new DataTable();
            // The order repeats DefaultOrder under the outer alias N, and every row carries the
            // total count taken before paging.
            DataSource.Query("Select N.*,Count(1) Over() As ObteLix_Count From (" + Select(0) + condition + ") N"
                + " Order By N.TopPoint Desc,N.PublicDate Desc,N.ID Desc Offset @Skip Rows Fetch Next @PageSize Rows Only", pl, dt);
            return dt;
        }

        /// <summary>当前用户未读的已发布新闻全部记为已读</summary>
        public ReturnCode ReadAll()
        {
            // The keys query yields a column named ID, which ReadLog.ReadAll reads as K.ID. Every
            // released item without a log row is marked, whatever its InTime.
            return new ReadLog().ReadAll("WEB_Resource", "Select A.ID From WEB_Resource A With(NoLock) Where 1=1" + Released);
        }
    }
}
