/*
 * Reads and updates internal mail for the current user. Select builds mail rows with sender and
 * read count, Inbox narrows them to mails the user received, and InboxCondition, TitleCondition
 * and Page append filters and paging. The condition builders put their parameters into the same
 * ParameterList the final query runs with, so they must be called before it. Read, ReadAll and Del
 * change only the user's own Office_MailReceive rows.
 */
using System.Collections;
using System.Data;
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;

namespace AdministrationLib.Mail
{
    /// <summary>
    /// 内部邮件(Office_Mail)：收件人各一行 Office_MailReceive(IsRead、ReadDate、IsDel)。
    /// </summary>
    public class Mail
    {
        /// <summary>邮件及其发件人、已读人数</summary>
        private const string Select = "Select M.ID,M.ID As EmailId,M.Title,M.Content,M.FileCount,M.SendDate,M.CreateTime,M.CreateUserID,M.EmailType,M.Status,"
            + "U.UserName As SendUserName,U.HeadPicID,"
            + "(Select Count(1) From Office_MailReceive X With(NoLock) Where X.MailID=M.ID And X.IsRead=1) As ReadCount"
            + " From Office_Mail M With(NoLock) Left Join System_Users U With(NoLock) On U.UserID=M.CreateUserID";

        /// <summary>userID 的收件(M 与其收件行 V)</summary>
        private const string Inbox = "Select Q.*,V.IsRead,V.ReadDate,V.IsDel From (" + Select + ") Q"
            + " Join Office_MailReceive V With(NoLock) On V.MailID=Q.ID And V.UserID=@UserID Where Q.Status=1";

        /// <summary>标题含 @Title</summary>
        private static string TitleCondition(Hashtable h, ParameterList pl)
        {
            // Without @Title in h, no filter and no parameter are added.
            if (!h.ContainsKey("@Title"))
            {
                return "";
            }
            pl.addParameter("@Title", SqlDbType.NVarChar, 200, PublicFuction.CNullToStr(h["@Title"]));
            return " And Q.Title Like '%'+@Title+'%'";
        }

        /// <summary>收件的条件：@IsRead 0/1、@IsDel 1 为已删除的(缺省为未删除的)、@Title</summary>
        private static string InboxCondition(Hashtable h, ParameterList pl)
        {
            // Only @IsDel equal to 1 lists deleted mail. Any other value, or no key, lists
            // undeleted mail, with a null IsDel counted as 0.
            string condition = PublicFuction.CNullToInt(h["@IsDel"]) == 1 ? " And IsNull(V.IsDel,0)=1" : " And IsNull(V.IsDel,0)=0";
            if (h.ContainsKey("@IsRead"))
            {
                condition += " And IsNull(V.IsRead,0)=@IsRead";
                pl.addParameter("@IsRead", SqlDbType.Int, 0, PublicFuction.CNullToInt(h["@IsRead"]));
            }
            // Inbox refers to @UserID, so every query built from Inbox plus this condition gets
            // the parameter here.
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            return condition + TitleCondition(h, pl);
        }

        /// <summary>一页(@PageSize 条，@Page 从 0 起)，每行带总数 ObteLix_Count</summary>
        private static DataTable Page(string sql, Hashtable h, ParameterList pl)
        {
            int pageSize = PublicFuction.CNullToInt(h["@PageSize"]);
            // @Skip is the page number times the page size. For example, @Page 2 with @PageSize 20
            // skips 40 rows and returns rows 41 to 60.
            pl.addParameter("@Skip", SqlDbType.Int, 0, PublicFuction.CNullToInt(h["@Page"]) * pageSize);
            pl.addParameter("@PageSize", SqlDbType.Int, 0, pageSize);
            DataTable dt = new DataTable();
            // Count(1) Over() is taken before Offset/Fetch, so each row carries the total number
            // of matches rather than the page's size. ID Desc breaks SendDate ties so that pages
            // do not overlap.
            DataSource.Query("Select N.*,Count(1) Over() As ObteLix_Count From (" + sql + ") N Order By N.SendDate Desc,N.ID Desc Offset @Skip Rows Fetch Next @PageSize Rows Only", pl, dt);
            return dt;
        }

        /// <summary>当前用户的收件箱一页</summary>
        public DataTable Query(Hashtable h)
        {
            ParameterList pl = new ParameterList();
            // InboxCondition is evaluated before Page runs, so pl already holds @UserID and the
            // filter parameters when the paging ones are added.
            return Page(Inbox + InboxCondition(h, pl), h, pl);
        }

        /// <summary>收件数(ObteLix_Count)</summary>
        public DataTable QueryForCount(Hashtable h)
        {
            ParameterList pl = new ParameterList();
            DataTable dt = new DataTable();
            // This uses the same inbox query and filters as Query without paging, so the count
            // equals the ObteLix_Count that Query returns for the same h.
            DataSource.Query("Select Count(1) As ObteLix_Count From (" + Inbox + InboxCondition(h, pl) + ") N", pl, dt);
            return dt;
        }

        /// <summary>当前用户发出的邮件一页，@Status 为状态(1 已发送)，@Title</summary>
        public DataTable SendSearch(Hashtable h)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            // The status comes from h instead of being fixed at 1 as in Inbox. No receive rows are
            // joined, so IsRead and IsDel are absent.
            pl.addParameter("@Status", SqlDbType.Int, 0, PublicFuction.CNullToInt(h["@Status"]));
            return Page("Select * From (" + Select + ") Q Where Q.CreateUserID=@UserID And Q.Status=@Status" + TitleCondition(h, pl), h, pl);
        }

        /// <summary>当前用户可看的一封(发件人或收件人)；收件人读时记为已读</summary>
        public DataTable Read(long id)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 0, id);
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataTable dt = new DataTable();
            // The update runs before the select in the same batch, so the returned ReadCount
            // already includes this read. IsNull keeps the first ReadDate on later reads, and a
            // sender who is not also a receiver updates nothing.
            DataSource.Query("Update Office_MailReceive Set IsRead=1,ReadDate=IsNull(ReadDate,GetDate()) Where MailID=@ID And UserID=@UserID;"
                + "Select * From (" + Select + ") Q Where Q.ID=@ID And (Q.CreateUserID=@UserID Or Exists(Select 1 From Office_MailReceive V With(NoLock) Where V.MailID=Q.ID And V.UserID=@UserID))", pl, dt);
            // The table is empty when the mail does not exist or the user is neither its sender
            // nor a receiver. Status and IsDel are not checked.
            return dt;
        }

        /// <summary>当前用户的收件全部记为已读</summary>
        public ReturnCode ReadAll()
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            // Only unread rows are touched, so mails already read keep their ReadDate.
            ReturnCode rc = DataSource.Execute("Update Office_MailReceive Set IsRead=1,ReadDate=GetDate() Where UserID=@UserID And IsNull(IsRead,0)=0", pl);
            if (rc.Code >= 0)
            {
                rc.Code = 100;
            }
            return rc;
        }

        /// <summary>当前用户删除收到的邮件 ID(放入已删除)</summary>
        public ReturnCode Del(Hashtable h)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(h["ID"]));
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            // The receive row is marked rather than removed. The mail then appears in Query only
            // with @IsDel 1.
            ReturnCode rc = DataSource.Execute("Update Office_MailReceive Set IsDel=1 Where MailID=@ID And UserID=@UserID", pl);
            if (rc.Code >= 0)
            {
                rc.Code = 100;
            }
            return rc;
        }

        /// <summary>userID 的收件(未删除)，前 @TopNum 条；@ShowAll 为 "0" 时只要未读的</summary>
        public DataTable HomeMyReceive(Hashtable h, long userID)
        {
            ParameterList pl = new ParameterList();
            // The given userID is used, not the current user.
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, userID);
            pl.addParameter("@TopNum", SqlDbType.Int, 0, PublicFuction.CNullToInt(h["@TopNum"]));
            // ShowAll is compared as text: only "0" limits the list to unread mail, while any
            // other value or none lists all. The @Title and @IsRead keys are ignored here.
            string condition = " And IsNull(V.IsDel,0)=0" + (PublicFuction.CNullToStr(h["@ShowAll"]) == "0" ? " And IsNull(V.IsRead,0)=0" : "");
            DataTable dt = new DataTable();
            DataSource.Query("Select Top(@TopNum) N.* From (" + Inbox + condition + ") N Order By N.SendDate Desc,N.ID Desc", pl, dt);
            return dt;
        }
    }
}
