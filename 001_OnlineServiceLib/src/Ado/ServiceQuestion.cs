/*
 * Data access for help-center questions: it searches and pages questions, finds the neighbouring
 * question, adds and updates questions, records answers and view-right changes, and mails
 * servicers. The searches, the neighbour lookup and the parameterless SummaryCount first read the
 * session's SpecialFunction string to pick a RoleType. Roles other than the servicer role also
 * take the session CompanyID, and normal users also take the session UserID. The paged searches
 * then all funnel into the fourteen-argument Query, which runs Serivce_Quest_Search. Answer,
 * AnswerAndSolved and AnswerAndClosed all go through DoAnswer, which stores the reply, creates a
 * ServiceMessage and mails servicers.
 */
using System;
using System.Data;
using COSystemLib.Base;
using COSystemLib;
using System.Web;
using OnlineServiceLib.GlobalVar;
using OnlineServiceLib.Tool;
using COSystemLib.Ado;

namespace OnlineServiceLib.Ado
{
    public class ServiceQuestion : BusinessBase
    {
        /// <summary>
        /// HTML body for a new-question mail: {0} is the link to the question page, {1} the title,
        /// {2} the module (menu) name and {3} the content. SendEmailToServicers HTML-encodes every
        /// slot except the link.
        /// </summary>
        const string newQuestEmail = "<a href='{0}'><h3>{1}</h3></a>问题模块:{2};<p>{3}</p>";
        /// <summary>
        /// HTML body for a reply mail: {0} is the question link, {1} the title, {2} the reply text
        /// and {3} the replier's full name. It is filled by SendQuestAnswerEmailToServicers.
        /// </summary>
        const string answerQuestEmail = "<p>相关问题：<a href='{0}'>{1}</a></p><p>回复内容：{2}</p><p>回复人：{3}</p>";
        /// <summary>
        /// Core paged search behind every list overload. All filters go to Serivce_Quest_Search as
        /// parameters, with dates passed as strings. It returns the total match count and sets
        /// dtQuest to the rows of the requested page.
        /// </summary>
        public int     Query(int cuurPage,int pageSize,string  Keywords,
                                     int QuestStatus,string BeginDate, string EndDate,
                                     long CreateUserID, string CreateUserName, int CompanyID, string QuestInModal,
                                     string LastModifyTimeBegin, string LastModifyTimeEnd,
                                    int roleType, out DataTable dtQuest)
        {
            int totalCount = 0;
            // Zero-based offset of the first row on the page. For example, page 3 with 20 per page
            // gives (3-1)*20 = 40, and page 1 gives 0.
            int Beginindex = (cuurPage - 1) * pageSize;
            dtQuest = new DataTable();
            ParameterList pList = new ParameterList();
            pList.addParameter("@Keywords", SqlDbType.VarChar, 100, Keywords);
            pList.addParameter("@QuestStatus", SqlDbType.Int, 0, QuestStatus);
            pList.addParameter("@BeginDate", SqlDbType.VarChar, 0, BeginDate);
            pList.addParameter("@EndDate", SqlDbType.VarChar, 0, EndDate);
            pList.addParameter("@CreateUserID", SqlDbType.BigInt, 0, CreateUserID);
            pList.addParameter("@CreateUserName", SqlDbType.VarChar, 20, CreateUserName);
            pList.addParameter("@CompanyID", System.Data.SqlDbType.Int, 0, CompanyID);
            pList.addParameter("@QuestInModal", SqlDbType.VarChar, 100, QuestInModal);
            pList.addParameter("@LastModifyTimeBegin", SqlDbType.VarChar, 0, LastModifyTimeBegin);
            pList.addParameter("@LastModifyTimeEnd", SqlDbType.VarChar, 0, LastModifyTimeEnd);
            pList.addParameter("@BeginIndex", SqlDbType.Int, 0, Beginindex);
            pList.addParameter("@PageSize", SqlDbType.Int, 0, pageSize);
            pList.addParameter("@RoleType", System.Data.SqlDbType.Int, 0, roleType);
            DataSet ds = new DataSet();
            DataSource.RunProc("Serivce_Quest_Search", pList, ds);
            // Table 0 must hold a row with TotalCount and table 1 the page rows. If the procedure
            // returns any other number of result sets, the method returns 0 and dtQuest stays an
            // empty table.
            if (ds.Tables.Count == 2)
            {
                dtQuest = ds.Tables[1];
                totalCount = PublicFuction.CNullToInt(ds.Tables[0].Rows[0]["TotalCount"]);
            }
            return totalCount;
        }

        /// <summary>
        /// 查询向前或向后一条
        /// </summary>
        /// <param name="queryPrev"></param>
        /// <param name="qeustId"></param>
        /// <param name="createTime"></param>
        /// <param name="state"></param>
        /// <returns></returns>
        public DataTable QueryPrevOrNext(bool queryPrev, long qeustId, DateTime createTime, OnlineServiceLib.GlobalVar.QuestState state)
        {
            // The defaults mean no filter: CompanyID -1 and UserID 0 switch off the company and
            // creator conditions in the SQL below. The role branches then narrow these values from
            // the session.
            RoleType roleType = RoleType.Unknow;
            int CompanyID = -1;
            long UserID = 0;
            // The role comes from the session's special-function string.
            string specialFunction = HttpContext.Current.Session["SpecialFunction"].ToString();
            // IndexOf >= 0 is a substring match anywhere in the string, and the first branch wins
            // if both codes appear. ObteLixServicer keeps both defaults, WYGLSiteAdmin is limited
            // to the session company, and any other user is limited to the session company and
            // their own questions.
            if (specialFunction.IndexOf("9501") >= 0)
            {
                roleType = RoleType.ObteLixServicer;
            }
            else if (specialFunction.IndexOf("9502") >= 0)
            {
                CompanyID = Convert.ToInt32(HttpContext.Current.Session["CompanyID"]);
                roleType = RoleType.WYGLSiteAdmin;
            }
            else
            {
                CompanyID = Convert.ToInt32(HttpContext.Current.Session["CompanyID"]);
                UserID = Convert.ToInt64(HttpContext.Current.Session["UserID"]);
                roleType = RoleType.Normal;
            }
           
            // Only the comparison operator is spliced into the text, chosen by queryPrev; every
            // value goes in as a parameter. Each optional filter has the form (column = @p or @p =
            // sentinel), so @CreateUserID 0 or @CompanyID -1 disables that filter. @RoleType 0
            // restricts rows to ViewRight 0.
            string fs = " SELECT top 1 * FROM dbo.Service_Quest q  WHERE q.IsDeleted<>1  " +
                        "\tand @QuestStatus = q.QuestState  " +
                        string.Format("\tand q.id{0}@QuestID ", queryPrev ? ">" : "<") +
                        "\tand (q.CreateUserID=@CreateUserID or @CreateUserID=0) " +
                        "\tand (q.QuestCompanyID = @CompanyID or @CompanyID=-1) " +
                        "\tand\t((@RoleType=0 and ViewRight=0) or @RoleType<>0)";

            // With queryPrev, TOP 1 takes the earliest CreateTime among rows with a larger id.
            // Otherwise it takes the latest CreateTime among rows with a smaller id.
            if (queryPrev)
            {
                fs += " order by CreateTime ";
            }
            else
            {
                fs += " order by CreateTime desc";
            }
            

            ParameterList pl = new ParameterList();
            pl.addParameter("@QuestID", SqlDbType.BigInt, 0, qeustId);
            pl.addParameter("@QuestStatus", SqlDbType.Int, 0, (int)state);
            pl.addParameter("@CreateTime", SqlDbType.DateTime, 0, createTime);
            pl.addParameter("@CreateUserID", SqlDbType.BigInt, 0, UserID);
            pl.addParameter("@CompanyID", SqlDbType.Int, 0, CompanyID);
            pl.addParameter("@RoleType", SqlDbType.Int, 0, (int)roleType);
            DataTable dt = new DataTable();

            DataSource.Query(fs, pl, dt);
            // When no neighbour matches, the result is null rather than an empty table, so callers
            // must check for null.
            if (dt.Rows.Count == 1)
            {
                return dt;
            }
            return null;
        }
        /// <summary>
        /// 管理员查询
        /// </summary>
        /// <param name="keywords"></param>
        /// <param name="questState"></param>
        /// <param name="pageSize"></param>
        /// <param name="cuurPage"></param>
        /// <param name="dtQuest"></param>
        /// <returns></returns>
        public int Query(QuestState questState, string keywords, int pageSize, int cuurPage, out DataTable dtQuest)
        {
            // A pageSize of 0 falls back to 20 here, and again in the overload this calls.
            pageSize = pageSize == 0 ? 20 : pageSize;

            // This routes through the user overload below, which rereads the session. So the -1
            // CompanyID passed here survives only for the ObteLixServicer role; every other role
            // gets the session company.
            return Query(cuurPage, pageSize, keywords, questState, "", "", "", "", -1, out dtQuest);
        }

        /// <summary>
        /// 用户查询
        /// </summary>
        /// <param name="keywords"></param>
        /// <param name="questState"></param>
        /// <param name="createTimeBegin"></param>
        /// <param name="createTimeEnd"></param>
        /// <param name="createUserName"></param>
        /// <param name="questInModal"></param>
        /// <param name="CompanyID"></param>
        /// <param name="dtQuest"></param>
        /// <returns></returns>
        public int Query(int currentPage, int pageSize, String keywords, QuestState eQuestState, String createTimeBegin, String createTimeEnd,
                                String createUserName, String questInModal, int CompanyID,  out DataTable dtQuest)
        {
            // UserID stays 0 (no creator filter) unless the normal-user branch runs. The two
            // non-servicer branches also replace the CompanyID argument with the session value.
            long UserID = 0;
            RoleType roleType = RoleType.Unknow;
            string specialFunction = HttpContext.Current.Session["SpecialFunction"].ToString();
            if (specialFunction.IndexOf("9501") >= 0)
            {
                roleType = RoleType.ObteLixServicer;
            }
            else if (specialFunction.IndexOf("9502") >= 0)
            {
                CompanyID = Convert.ToInt32(HttpContext.Current.Session["CompanyID"]);
                roleType = RoleType.WYGLSiteAdmin;
            }
            else
            {
                CompanyID = Convert.ToInt32(HttpContext.Current.Session["CompanyID"]);
                UserID = Convert.ToInt64(HttpContext.Current.Session["UserID"]);
                roleType = RoleType.Normal;
            }
            pageSize = pageSize == 0 ? 20 : pageSize;
            
            // Sends an empty creator name and an empty last-modify range, so the create-time
            // range, module, role, company and user filters are what apply.
            return Query(currentPage, pageSize, keywords, (int)eQuestState, createTimeBegin, createTimeEnd, UserID, "", CompanyID,
                questInModal, "", "", (int)roleType, out dtQuest);
        }
        /// <summary>
        /// 获取最新的状态等于发帖的全部问题
        /// </summary>
        /// <returns></returns>
        public int GetLatestList(string keywords, int pageSize, int cuurPage, out DataTable dtQuest)
        {
            // Defaults to the recent-only window of the last seven days.
            return GetLatestList(keywords, pageSize, cuurPage, true, out dtQuest);
        }
        /// <summary>
        /// 获取最新的状态等于发帖的全部问题
        /// </summary>
        /// <returns></returns>
        public int GetLatestList(string keywords, int pageSize,int cuurPage,bool onlyRecently, out DataTable dtQuest)
        {

            // Unlike the other session readers, no branch here sets UserID, so @CreateUserID is
            // always 0 and no creator filter is sent, even for normal users.
            int CompanyID = -1;
            long UserID = 0;
            RoleType roleType = RoleType.Unknow;
            string specialFunction = HttpContext.Current.Session["SpecialFunction"].ToString();
            if (specialFunction.IndexOf("9501") >= 0)
            {
                roleType = RoleType.ObteLixServicer;
            }
            else if (specialFunction.IndexOf("9502") >= 0)
            {
                CompanyID = Convert.ToInt32(HttpContext.Current.Session["CompanyID"]);
                roleType = RoleType.WYGLSiteAdmin;
            }
            else
            {
                CompanyID = Convert.ToInt32(HttpContext.Current.Session["CompanyID"]);
                roleType = RoleType.Normal;
            }

            //计算一周以前的日期
            string beginDate = onlyRecently ? DateTime.Now.AddDays(-7).ToString("yyyy-MM-dd 00:00:00") : "1900-01-01 00:00:00";
            // If today is day D, the window runs from D-7 at 00:00:00 to D at 23:59:59. When
            // onlyRecently is false, it starts at 1900-01-01 00:00:00 instead.
            string endDate = DateTime.Now.ToString("yyyy-MM-dd 23:59:59");

            pageSize = pageSize == 0 ? 20 : pageSize;
            // Status -1 is sent, and the window goes into the last-modify range rather than the
            // create-time range.
            return Query(cuurPage, pageSize, keywords, -1, "", "", UserID, "", CompanyID, "",
                beginDate, endDate, (int)roleType, out dtQuest);
        }
        /// <summary>
        /// 获取未处理数量
        /// </summary>
        /// <returns></returns>
        public DataTable  SummaryCount()
        {
            // Resolves the role, company and user the same way as the paged searches, then
            // delegates to the overload below.
            int CompanyID = -1;
            long UserID = 0;
            RoleType roleType = RoleType.Unknow;
            string specialFunction = HttpContext.Current.Session["SpecialFunction"].ToString();
            if (specialFunction.IndexOf("9501") >= 0)
            {
                roleType = RoleType.ObteLixServicer;
            }
            else if (specialFunction.IndexOf("9502") >= 0)
            {
                CompanyID = Convert.ToInt32(HttpContext.Current.Session["CompanyID"]);
                roleType = RoleType.WYGLSiteAdmin;
            }
            else
            {
                CompanyID = Convert.ToInt32(HttpContext.Current.Session["CompanyID"]);
                UserID = Convert.ToInt64(HttpContext.Current.Session["UserID"]);
                roleType = RoleType.Normal;
            }
            return SummaryCount(UserID, CompanyID, roleType);
        }
        /// <summary>
        /// 获取未处理数量
        /// </summary>
        /// <param name="createUserID"></param>
        /// <param name="CompanyID"></param>
        /// <returns></returns>
        public DataTable SummaryCount(long createUserID,int companyID, RoleType roleType)
        {
            // Counts always use a fixed last-modify window from midnight seven days ago to the end
            // of today, the same as GetLatestList's default.
            string beginDate = DateTime.Now.AddDays(-7).ToString("yyyy-MM-dd 00:00:00");
            string endDate = DateTime.Now.ToString("yyyy-MM-dd 23:59:59");
            ParameterList pList = new ParameterList();
            pList.addParameter("@CreateUserID",SqlDbType.BigInt,0,createUserID);
            pList.addParameter("@CompanyID", SqlDbType.Int, 0, companyID);
            pList.addParameter("@LastModifyTimeBegin", SqlDbType.VarChar, 20, beginDate);
            pList.addParameter("@LastModifyTimeEnd", SqlDbType.VarChar, 20, endDate);
            pList.addParameter("@RoleType", SqlDbType.Int, 0, (int)roleType);
            DataTable dt = new DataTable();
            // The table is returned with whatever columns and rows the procedure produces.
            DataSource.RunProc("Serivce_Quest_SummaryCount", pList,dt);
            return dt;
        }


        /// <summary>
        /// 普通用户新增问题
        /// </summary>
        /// <param name="QuestTitle"></param>
        /// <param name="QuestModal"></param>
        /// <param name="UserID"></param>
        /// <param name="UserName"></param>
        /// <param name="CompanyID"></param>
        /// <returns></returns>
        public long Add(string QuestTitle, string QuestModal, long UserID, string UserName, int CompanyID, string PhoneNum)
        {
            // Shortcut for ordinary users: empty content, Public view right and no attachment
            // (FileID 0).
            return Add(QuestTitle, QuestModal, "", QuestViewRight.Public, 0, UserID, CompanyID, PhoneNum);
        }
        /// <summary>
        ///新增问题
        /// </summary>
        /// <param name="QuestTitle"></param>
        /// <param name="QuestModal"></param>
        /// <param name="QuestContent"></param>
        /// <param name="ViewRight"></param>
        /// <param name="FileID"></param>
        /// <param name="UserID"></param>
        /// <param name="CompanyID"></param>
        /// <returns></returns>
        public long Add(string QuestTitle, string QuestModal, string QuestContent, QuestViewRight ViewRight, long FileID,
                        long UserID, int CompanyID, string PhoneNum)
        {
            long quesID = 0;
            ParameterList pList = new ParameterList();
            pList.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);
            pList.addParameter("@QuestInModal", SqlDbType.VarChar, 100, QuestModal);
            pList.addParameter("@QuestTitle", SqlDbType.NVarChar, 200, QuestTitle);
            // QuestContent must not be null, because its Length sets the parameter size (one more
            // than the text length).
            pList.addParameter("@QuestContent", SqlDbType.NVarChar, QuestContent.Length + 1, QuestContent);
            pList.addParameter("@QuestCompanyID", SqlDbType.Int, 0, CompanyID);
            pList.addParameter("@ViewRight", SqlDbType.Int, 0, (int)ViewRight);
            pList.addParameter("@FileID", SqlDbType.BigInt, 0, FileID);
            // The IP address is taken from the current request, so this also needs a live request
            // context.
            pList.addParameter("@IPAddress", SqlDbType.VarChar, 20, Util.GetCustomerIP());
            pList.addParameter("@PhoneNum", SqlDbType.VarChar, 100, PhoneNum);
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("Serivce_Quest_Add", pList, dt);
            // Any code other than 100 counts as failure. The two known negative codes get fixed
            // messages, any other code uses the procedure's Summary, and every failure throws
            // NSBusinessException, so no ID is returned.
            if (rc.Code != 100)
            {
                string rcString = "";
                if (rc.Code == -95150102)
                {
                    rcString = "[95150102]新增问题时出错！";
                }
                else if (rc.Code == -95150101)
                {
                    rcString = "[95150101]新增问题附件失败！";
                }
                else
                {
                    rcString = rc.Summary;
                }
                throw new NSBusinessException(rcString, NSBusinessExceptionType.SystemException);
            }
            //获取ID
            if (dt.Rows.Count == 1)
            {
                // The new ID is read only when exactly one row comes back. Otherwise quesID stays
                // 0 and no mail is sent.
                quesID = PublicFuction.CNullToInt64(dt.Rows[0]["ID"]);
            }
            //发送邮件通知服务人员
            if (quesID > 0)
            {
                // The mail goes out after the insert has succeeded.
                SendEmailToServicers(quesID, QuestTitle, QuestContent, QuestModal, CompanyID, UserID);
            }
            return quesID;
        }
        /// <summary>
        /// 更新问题
        /// </summary>
        /// <param name="QuestID"></param>
        /// <param name="QuestTitle"></param>
        /// <param name="QuestModal"></param>
        /// <param name="QuestContent"></param>
        /// <param name="ViewRight"></param>
        /// <param name="State"></param>
        /// <param name="UserID"></param>
        /// <param name="CompanyID"></param>
        /// <returns></returns>
        public ReturnCode Update(long QuestID, string QuestTitle, string QuestModal, string QuestContent, QuestViewRight ViewRight, QuestState State, long UserID, int CompanyID, string PhoneNum)
        {
            ParameterList pList = new ParameterList();
            pList.addParameter("@QuestID", SqlDbType.BigInt, 0, QuestID);
            pList.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);
            pList.addParameter("@CompanyID", SqlDbType.BigInt, 0, CompanyID);
            pList.addParameter("@QuestInModal", SqlDbType.VarChar, 100, QuestModal);
            pList.addParameter("@QuestTitle", SqlDbType.NVarChar, 200, QuestTitle);
            // QuestContent must not be null here either, since its Length sizes the parameter.
            pList.addParameter("@QuestContent", SqlDbType.NVarChar, QuestContent.Length + 1, QuestContent);
            pList.addParameter("@ViewRight", SqlDbType.Int, 0, (int)ViewRight);
            pList.addParameter("@State", SqlDbType.Int, 0, (int)State);
            pList.addParameter("@PhoneNum", SqlDbType.VarChar, 100, PhoneNum);

            ReturnCode rc = DataSource.RunProc("Serivce_Quest_Update", pList);
            // Here failure means a code below -95000000; Summary is then replaced with a message
            // carrying the code. On success, servicers are mailed only when the saved State is
            // WaitDeal, so every save in that state mails again.
            if (rc.Code < -95000000)
            {
                rc.Summary = "更新问题时发生错误，错误代码：" + rc.Code;
            }
            else
            {
                //发送邮件通知服务人员
                if (State == QuestState.WaitDeal)
                {
                    SendEmailToServicers(QuestID, QuestTitle, QuestContent, QuestModal, CompanyID,UserID);
                }

            }
            return rc;
        }

        /// <summary>
        ///发送邮件
        /// </summary>
        /// <param name="QuestID"></param>
        /// <param name="QuestTitle"></param>
        /// <param name="QuestContent"></param>
        /// <param name="QuestModal"></param>
        /// <param name="CompanyID"></param>
        private void SendEmailToServicers(long QuestID, string QuestTitle, string QuestContent, string QuestModal, int CompanyID, long UserID)
        {
            string questUserName = Utility.GetUserFullName(UserID, CompanyID);
            // The subject is the current time to the minute followed by the asker's full name,
            // found from the user and company IDs.
            string subject = DateTime.Now.ToString("yyyy-MM-dd HH:mm") +" "+ questUserName+ "提交了一个问题";
            //获取问题模块名称
            SystemMenu menu = new SystemMenu();
            // The module ID is matched against MenuID through a text filter, so single quotes are
            // doubled and null becomes empty. When no menu matches, menuName stays empty.
            DataTable dt = menu.query("And MenuID='" + (QuestModal ?? "").Replace("'", "''") + "'");
            string menuName = "";
            if (dt != null && dt.Rows.Count > 0)
            {
                menuName = PublicFuction.CNullToStr(dt.Rows[0]["MenuName"]);
            }
            //发送邮件
            SystemParamValue paramValue = new SystemParamValue();
            // The link points at the help-center view page with the question ID as qid. It is
            // inserted without encoding, while the title, module name and content are
            // HTML-encoded.
            string questSummaryUrl = GlobalVar.GlobalVars.HelpCenterAddr+"/QuestionManagement/ViewQuest.aspx?qid=" + QuestID.ToString();
            string content = string.Format(newQuestEmail, questSummaryUrl, HttpUtility.HtmlEncode(QuestTitle),
                HttpUtility.HtmlEncode(menuName), HttpUtility.HtmlEncode(QuestContent));
            OnlineServiceEmail emailSender = new OnlineServiceEmail();
            // Newlines become <br/> after formatting, so multi-line content keeps its breaks in
            // the HTML body.
            emailSender.SendMailBatchAsync(subject, content.Replace("\n", "<br/>"));
        }
        /// <summary>
        /// Mails servicers about a reply. It reloads the question through Query(long) only to get
        /// its title, which stays empty when the question is not found.
        /// </summary>
        private void SendQuestAnswerEmailToServicers(long QuestID, string replyContent, int CompanyID, long UserID)
        {
            string questUserName = Utility.GetUserFullName(UserID, CompanyID);
            string subject = DateTime.Now.ToString("yyyy-MM-dd HH:mm")+" "+ questUserName + "提交了问题回复";
            string questSummaryUrl = GlobalVar.GlobalVars.HelpCenterAddr + "/QuestionManagement/ViewQuest.aspx?qid=" + QuestID.ToString();
            DataTable dt = Query(QuestID);
            string title = "";
            if (dt != null && dt.Rows.Count > 0)
            {
                title = dt.Rows[0]["QuestTitle"].ToString();
            }
            string content = string.Format(answerQuestEmail, questSummaryUrl, HttpUtility.HtmlEncode(title),
                HttpUtility.HtmlEncode(replyContent), HttpUtility.HtmlEncode(questUserName));
            OnlineServiceEmail emailSender = new OnlineServiceEmail();
            emailSender.SendMailBatchAsync(subject, content.Replace("\n", "<br/>"));
        }
        /// <summary>
        ///查看问题
        /// </summary>
        /// <param name="questID"></param>
        /// <returns></returns>
        public DataTable Query(long questID)
        { 
            // Left joins keep the question even when a lookup has no match, and the user join also
            // matches on company. The contact phone falls back to the creator's MobilePhone when
            // the question's PhoneNumber is null or empty. The state label comes from
            // System_ParamValue rows of the given type.
            string sql = "select q.*,u.UserName as CreateUserName,case when isnull(q.PhoneNumber,'')='' then u.MobilePhone else q.PhoneNumber end as CreateUserMobilePhone, p1.ParamValueName as QuestStateName,m.MenuName as QuestModalName " +
                     " from Service_Quest q" +
                     " left join System_ParamValue p1 on p1.ParamValue = q.QuestState and p1.ParamTypeID=@ParamTypeID " +
                     " left join System_Menu m on q.QuestInModal = m.MenuID" +
                     " left join System_Users u  on q.CreateUserID = u.UserID and q.QuestCompanyID=u.CompanyID" +
                     " where q.ID = @QuestID";
            ParameterList pList = new ParameterList();
            pList.addParameter("@QuestID", SqlDbType.BigInt, 0, questID);
            pList.addParameter("@ParamTypeID", SqlDbType.VarChar, 20, "95000010");
            DataTable dt = new DataTable();
            DataSource.Query(sql, pList, dt);
            return dt;
        }
        /// <summary>
        /// 浏览问题
        /// </summary>
        /// <param name="questID"></param>
        /// <param name="userID"></param>
        /// <returns></returns>
        public ReturnCode Read(long questID, RoleType roleType, long userID, int companyID)
        {
            // The question is loaded before the read procedure runs, so the state tested below is
            // the one it had before this read.
            DataTable dt = Query(questID);
            ParameterList pList = new ParameterList();
            pList.addParameter("@QuestID", SqlDbType.BigInt, 0, questID);
            pList.addParameter("@RoleType", SqlDbType.Int, 0, (int)roleType);
            pList.addParameter("@UserID", SqlDbType.BigInt, 0, userID);
            pList.addParameter("@CompanyID", SqlDbType.Int, 0, companyID);
            ReturnCode rc = DataSource.RunProc("Service_Quest_Read", pList);
            // Same failure rule as Update: a code below -95000000 only rewrites Summary and skips
            // the notification.
            if (rc.Code < -95000000)
            {
                rc.Summary = "浏览问题时发生错误，错误代码：" + rc.Code;
            }
            else
            {
                if (dt.Rows.Count > 0)
                {
                    int questState = PublicFuction.CNullToInt(dt.Rows[0]["QuestState"]);
                    // A read notification is created only when the question was WaitDeal. The
                    // answer ID is 0 because no answer is involved.
                    if (questState == (int)QuestState.WaitDeal)
                    { 
                        ServiceMessage msg = new ServiceMessage();
                        msg.CreateMessage(questID, 0, (int)ServiceMessageType.QuestReaded, userID, companyID);
                    }
                }
            }
            return rc;
        }
        /// <summary>
        /// 回复问题
        /// </summary>
        /// <param name="questID"></param>
        /// <param name="content"></param>
        /// <param name="userID"></param>
        /// <param name="companyID"></param>
        /// <returns></returns>
        public ReturnCode Answer(long questID, string content, ReplyType replyType, long userID, int companyID, string opType)
        {
            
            //问题状态处理
            return DoAnswer(questID, content, replyType, userID, companyID, -1, opType);

        }

        /// <summary>
        /// 提交给技术支持中心处理
        /// </summary>
        /// <param name="questID"></param>
        /// <param name="replyType"></param>
        /// <param name="CuurUserID"></param>
        /// <param name="CuurCompanyID"></param>
        /// <returns></returns>
        public ReturnCode AnswerToObteLix(long questID,  ReplyType replyType, long CuurUserID,int CuurCompanyID)
        {
            // Starts from a default ReturnCode. Only the SiteAdmin and ObteLixServicer reply types
            // run the update that sets QuestState to 1; for other types the default is returned
            // untouched.
            ReturnCode rc = new ReturnCode();
            if (replyType == ReplyType.SiteAdmin || replyType == ReplyType.ObteLixServicer)
            {
                ParameterList pList = new ParameterList();
                pList.addParameter("@QuestID", SqlDbType.BigInt, 0, questID);
                rc=DataSource.Execute(" Update Service_Quest set QuestState = 1 where ID=@QuestID", pList);
            }

            // The mail goes out whenever the company ID is non-zero, even when no update ran.
            if(CuurCompanyID != 0)
                {
                    SendQuestAnswerEmailToServicers(questID, "系统管理员将问题提交给技术支持中心,需技术支持中心处理！", CuurCompanyID, CuurUserID);
                }

            return rc;
        }

        /// <summary>
        /// 回复问题并解决
        /// </summary>
        /// <param name="questID"></param>
        /// <param name="content"></param>
        /// <param name="userID"></param>
        /// <param name="companyID"></param>
        /// <returns></returns>
        public ReturnCode AnswerAndSolved(long questID, string content, ReplyType replyType, long userID, int companyID)
        {

            // Passes Solved as the target state, so DoAnswer's opType rules do not apply and the
            // message type becomes Solved.
            return DoAnswer(questID, content, replyType, userID, companyID, (int)QuestState.Solved, null);
        }
        /// <summary>
        /// 回复问题并关闭
        /// </summary>
        /// <param name="questID"></param>
        /// <param name="content"></param>
        /// <param name="userID"></param>
        /// <param name="companyID"></param>
        /// <returns></returns>
        public ReturnCode AnswerAndClosed(long questID, string content, ReplyType replyType, long userID, int companyID)
        {

            // Passes Closed as the target state, so the resulting message type is Closed.
            return DoAnswer(questID, content, replyType, userID, companyID, (int)QuestState.Closed, null);
        }
        /// <summary>
        /// 处理方案
        /// </summary>
        /// <param name="questID"></param>
        /// <param name="content"></param>
        /// <param name="replyType"></param>
        /// <param name="userID"></param>
        /// <param name="companyID"></param>
        /// <param name="newQuestState"></param>
        /// <returns></returns>
        private ReturnCode DoAnswer(long questID, string content, ReplyType replyType, long userID, int companyID, int newQuestState, string oopType)
        {
            // With no explicit target state (-1) and opType "0", a SiteAdmin reply sets state 0
            // and an ObteLixServicer reply sets state 1. Every other case keeps the passed value,
            // so -1 can reach the procedure.
            if (newQuestState == -1 && oopType == "0" && replyType ==ReplyType.SiteAdmin)
                newQuestState = 0; //问题管理
            if (newQuestState == -1 && oopType == "0" && replyType == ReplyType.ObteLixServicer)
                newQuestState = 1;
            string fileid = "0";
            // Content may carry an attachment ID after the PublicFunction.ars marker. The text
            // from one character past the marker's start is parsed as a long, and content is cut
            // back to the part before the marker only when that value is positive. For example,
            // with the marker at index 5 and 42 after it, content keeps its first 5 characters and
            // FileID is 42. A marker at index 0, or no marker, leaves fileid "0".
            int index = content.LastIndexOf(PublicFunction.ars);
            if (index > 0)
            {
                fileid = content.Substring(index + 1);
                if (PublicFuction.CNullToInt64(fileid) > 0)
                {
                    content = content.Substring(0, index);
                }
            }
            ParameterList pList = new ParameterList();
            pList.addParameter("@QuestID", SqlDbType.BigInt, 0, questID);
            pList.addParameter("@UserID", SqlDbType.BigInt, 0, userID);
            // content must not be null, since both LastIndexOf above and Length here dereference
            // it.
            pList.addParameter("@AnswerContent", SqlDbType.NVarChar, content.Length + 1, content);
            pList.addParameter("@CompanyID", SqlDbType.Int, 0, companyID);
            pList.addParameter("@NewQuestState", SqlDbType.Int, 0, newQuestState);
            pList.addParameter("@ReplyType", SqlDbType.Int, 0, (int)replyType);
            pList.addParameter("@FileID", SqlDbType.Decimal, 0, PublicFuction.CNullToInt64(fileid));
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("Service_Quest_Answer", pList, dt);
            // On failure, only Summary is rewritten; no message or mail is produced.
            if (rc.Code < -95000000)
            {
                rc.Summary = "新增回答时发生错误，错误代码：" + rc.Code;
            }
            else
            {
                //获取回答ID
                long answerID = 0;
                // The answer ID is taken from the first column of a single returned row, and stays
                // 0 otherwise.
                if (dt.Rows.Count == 1)
                {
                    answerID = PublicFuction.CNullToInt64(dt.Rows[0][0]);
                }
                //发送消息
                int messageType = (int)ServiceMessageType.Commented;
                // Only Solved and Closed change the message type; ADaynamic, -1 and any other
                // state keep Commented.
                switch (newQuestState)
                { 
                    case (int)QuestState.ADaynamic:
                    {
                        messageType = (int)ServiceMessageType.Commented;
                        break; 
                    }
                    case (int)QuestState.Solved:
                    {
                        messageType = (int)ServiceMessageType.Solved;
                        break; 
                    }
                    case (int)QuestState.Closed:
                    {
                        messageType = (int)ServiceMessageType.Closed;
                        break; 
                    }
                }
                ServiceMessage msg = new ServiceMessage();
                msg.CreateMessage(questID, answerID, messageType, userID, companyID);

                // The mail is skipped when companyID is 0. The text mailed is the content after
                // any attachment suffix was cut off.
                if(companyID!=0)
                {
                    SendQuestAnswerEmailToServicers(questID, content, companyID, userID);
                }
            }
            return rc;
        }
        /// <summary>
        /// 更改问题查看权限
        /// </summary>
        /// <param name="questID"></param>
        /// <param name="questViewRight"></param>
        /// <param name="userID"></param>
        /// <param name="companyID"></param>
        /// <returns></returns>
        public ReturnCode UpdateViewRight(long questID, QuestViewRight questViewRight, long userID, int companyID)
        {
            ParameterList pList = new ParameterList();
            pList.addParameter("@QuestID", SqlDbType.BigInt, 0, questID);
            pList.addParameter("@UserID", SqlDbType.BigInt, 0, userID);
            pList.addParameter("@CompanyID", SqlDbType.Int, 0, companyID);
            pList.addParameter("@ViewRight", SqlDbType.Int, 0, (int)questViewRight);

            ReturnCode rc = DataSource.RunProc("Service_Quest_UpdateViewRight", pList);
            // Same failure rule as the other writers: a code below -95000000 gets a Summary
            // carrying the code, and the ReturnCode is returned in both cases.
            if (rc.Code < -95000000)
            {
                rc.Summary = "更新时发生错误，错误代码：" + rc.Code;
            }
            return rc;
        }
        /// <summary>
        /// 问题状态描述转换
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public static string GetQuestStateName(OnlineServiceLib.GlobalVar.QuestState state)
        {
            
            string stateName = string.Empty;
            // Maps each listed state to its display label; any value not listed, including an
            // integer cast outside the enum, gives 未知.
            switch (state)
            {
                case QuestState.AdminDealing:
                    stateName = "等待管理员处理"; break;
                case QuestState.Closed:
                    stateName = "已关闭"; break;
                case QuestState.Dealing:
                    stateName = "技术支持中心处理中"; break;
                case QuestState.Solved:
                    stateName = "已解决"; break;
                case QuestState.WaitDeal:
                    stateName = "管理员处理中"; break;
                default:
                    stateName = "未知"; break;
            }
            return stateName;
        }
        public static string GetQuestViewRightName(OnlineServiceLib.GlobalVar.QuestViewRight right)
        {
           
            string viewRightName = string.Empty;
            // Only CreaterAndAdmin and Public have labels; any other value gives 未知.
            switch (right)
            {
                case QuestViewRight.CreaterAndAdmin:
                    viewRightName = "不公开";
                    break;
                case QuestViewRight.Public:
                    viewRightName = "公开";
                    break;
                default:
                    viewRightName = "未知"; break;
            }
            return viewRightName;
        }
    }
}
