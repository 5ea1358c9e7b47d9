/*
 * Reads official documents (Office_Document) for list and home views and marks received ones read.
 * Every query is built on the Select constant, whose read counts refer to @UserID, so each method
 * binds @UserID even when it does not filter by receiver. Receiver queries append Received and
 * wrap the result as derived table N so filters can use the computed MyReadNum. Most methods take
 * the user from SystemUsers.UserID, and HomeMyReceive takes it as an argument.
 */
using System.Collections;
using System.Data;
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;

namespace AdministrationLib.Document
{
    /// <summary>
    /// 公文(Office_Document)：分类 Office_DocumentClass，收文人 Office_DocumentReceive，阅读 Office_ReadLog。
    /// </summary>
    public class Document
    {
        /// <summary>公文及其分类、发文人与阅读数(@UserID 的为 MyReadNum)</summary>
        private const string Select = "Select D.*,D.ID As DocumentID,C.ClassName,C.ClassTypeID,U.UserName As SendUserName,U.UserName As CreateUserName,U.HeadPicID,"
            + "(Select Count(1) From Office_ReadLog L With(NoLock) Where L.TableName='Office_Document' And L.KeyID=D.ID) As ReadNum,"
            + "(Select Count(1) From Office_ReadLog L With(NoLock) Where L.TableName='Office_Document' And L.KeyID=D.ID And L.UserID=@UserID) As MyReadNum"
            + " From Office_Document D With(NoLock)"
            + " Left Join Office_DocumentClass C With(NoLock) On C.ID=D.ClassID"
            + " Left Join System_Users U With(NoLock) On U.UserID=D.CreateUserID Where 1=1";

        /// <summary>userID 收到的公文</summary>
        private const string Received = " And Exists(Select 1 From Office_DocumentReceive V With(NoLock) Where V.DocumentID=D.ID And V.UserID=@UserID)";

        /// <summary>符合条件(" And D.Title Like ...")的公文，新发在前</summary>
        public DataTable query(string condition)
        {
            // @UserID is required because MyReadNum in Select refers to it, even though this query
            // does not limit results to received documents.
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataTable dt = new DataTable();
            // The condition is appended verbatim after "Where 1=1", so it must start with " And"
            // and use alias D. Ties on SendDate are ordered by ID.
            DataSource.Query(Select + condition + " Order By D.SendDate Desc,D.ID Desc", pl, dt);
            return dt;
        }

        /// <summary>
        /// 当前用户的收文一页(@PageSize 条，缺省 10；@Page 从 0 起)，每行带总数 ObteLix_Count。条件：
        /// @IsRead 0 未读、2 已读且发文日期在 @BeginDate 与 @EndDate 之间；@Title 标题含；@ClassTypeID 非 0 时
        /// 为分类类型；ClassID 分类；IsValid 是否有效。
        /// </summary>
        public DataTable queryMyReceive(Hashtable h)
        {
            ParameterList pl = new ParameterList();
            string condition = "";
            if (h.ContainsKey("@IsRead"))
            {
                // Only 0 means unread. Any other value, not just 2, selects documents with at
                // least one read by this user.
                int isRead = PublicFuction.CNullToInt(h["@IsRead"]);
                condition += isRead == 0 ? " And N.MyReadNum=0" : " And N.MyReadNum>0";
            }
            if (h.ContainsKey("@BeginDate"))
            {
                // Both date bounds are inclusive and can be given separately.
                condition += " And N.SendDate>=@BeginDate";
                pl.addParameter("@BeginDate", SqlDbType.DateTime, 0, PublicFuction.CNullToDate(h["@BeginDate"]));
            }
            if (h.ContainsKey("@EndDate"))
            {
                condition += " And N.SendDate<=@EndDate";
                pl.addParameter("@EndDate", SqlDbType.DateTime, 0, PublicFuction.CNullToDate(h["@EndDate"]));
            }
            if (h.ContainsKey("@Title"))
            {
                // The title is concatenated inside SQL with wildcards, so % or _ typed in the
                // title also act as LIKE wildcards.
                condition += " And N.Title Like '%'+@Title+'%'";
                pl.addParameter("@Title", SqlDbType.NVarChar, 200, PublicFuction.CNullToStr(h["@Title"]));
            }
            // This filter depends on the value, not the key: a ClassTypeID of 0 disables it.
            if (PublicFuction.CNullToInt(h["@ClassTypeID"]) != 0)
            {
                condition += " And N.ClassTypeID=@ClassTypeID";
                pl.addParameter("@ClassTypeID", SqlDbType.Int, 0, PublicFuction.CNullToInt(h["@ClassTypeID"]));
            }
            // ClassID and IsValid have no @ prefix in the Hashtable, and the filter applies as
            // soon as the key is present.
            if (h.ContainsKey("ClassID"))
            {
                condition += " And N.ClassID=@ClassID";
                pl.addParameter("@ClassID", SqlDbType.Int, 0, PublicFuction.CNullToInt(h["ClassID"]));
            }
            if (h.ContainsKey("IsValid"))
            {
                condition += " And N.IsValid=@IsValid";
                pl.addParameter("@IsValid", SqlDbType.Int, 0, PublicFuction.CNullToInt(h["IsValid"]));
            }
            // The page size defaults to 10 only when the key is absent. Example: @Page 2 with size
            // 10 gives @Skip 20, that is, rows 21 to 30.
            int pageSize = h.ContainsKey("@PageSize") ? PublicFuction.CNullToInt(h["@PageSize"]) : 10;
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            pl.addParameter("@Skip", SqlDbType.Int, 0, PublicFuction.CNullToInt(h["@Page"]) * pageSize);
            pl.addParameter("@PageSize", SqlDbType.Int, 0, pageSize);
            DataTable dt = new DataTable();
            // Count(1) Over() is evaluated before OFFSET/FETCH, so each row carries the total
            // number of matches. A page past the end returns no rows, and so no total.
            DataSource.Query("Select N.*,Count(1) Over() As ObteLix_Count From (" + Select + Received + ") N Where 1=1" + condition
                + " Order By N.SendDate Desc,N.ID Desc Offset @Skip Rows Fetch Next @PageSize Rows Only", pl, dt);
            return dt;
        }

        /// <summary>当前用户未读的收文数</summary>
        public int GetUnReadDocumentCount()
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataTable dt = new DataTable();
            DataSource.Query("Select Count(1) From (" + Select + Received + ") N Where N.MyReadNum=0", pl, dt);
            // Returns 0 when the query yields no row.
            return dt.Rows.Count > 0 ? PublicFuction.CNullToInt(dt.Rows[0][0]) : 0;
        }

        /// <summary>
        /// userID 的收文，前 @TopNum 条，新发在前；@ShowAll 为 "0" 时只要未读的，@ClassTypeID 为分类类型。
        /// </summary>
        public DataTable HomeMyReceive(Hashtable h, long userID)
        {
            ParameterList pl = new ParameterList();
            string condition = "";
            // Only the exact string "0" limits the list to unread documents. A missing key or any
            // other value shows all.
            if (PublicFuction.CNullToStr(h["@ShowAll"]) == "0")
            {
                condition += " And N.MyReadNum=0";
            }
            // Unlike queryMyReceive, this filter depends on the key's presence, so a ClassTypeID
            // of 0 selects class type 0.
            if (h.ContainsKey("@ClassTypeID"))
            {
                condition += " And N.ClassTypeID=@ClassTypeID";
                pl.addParameter("@ClassTypeID", SqlDbType.Int, 0, PublicFuction.CNullToInt(h["@ClassTypeID"]));
            }
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, userID);
            // With a @TopNum of 0, Top returns no rows.
            pl.addParameter("@TopNum", SqlDbType.Int, 0, PublicFuction.CNullToInt(h["@TopNum"]));
            DataTable dt = new DataTable();
            DataSource.Query("Select Top(@TopNum) N.* From (" + Select + Received + ") N Where 1=1" + condition + " Order By N.SendDate Desc,N.ID Desc", pl, dt);
            return dt;
        }

        /// <summary>当前用户的收文全部记为已读</summary>
        public ReturnCode ReadAll()
        {
            // The inner query names @UserID, which ReadLog.ReadAll must supply. It selects each
            // received DocumentID as ID for the Office_Document read log.
            return new ReadLog().ReadAll("Office_Document", "Select DocumentID As ID From Office_DocumentReceive With(NoLock) Where UserID=@UserID");
        }
    }
}
