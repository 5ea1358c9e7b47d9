/*
 * Drives the office classes inside an open MobileApi: home matters, news, documents, mail,
 * contacts, tasks and week plans. Each test checks either the query text FailedSql returns for a
 * call, or the code, message or empty result a class gives when its read fails. One FailedSql
 * action can yield text holding several queries, so a single call is checked for many fragments.
 * The single reads of news and mail answer -1 with a message, ReadAll methods answer the failure
 * code, and list and count methods answer empty lists and zeros. Week plan details go through
 * Call, and their first record's dates are checked against the calendar.
 */
using System;
using System.Collections.Generic;
using COSystemLib.Base;
using Newtonsoft.Json.Linq;
using ObteLix.Mobile.Index;
using SydeBex.BLL.OA;
using SydeBex.BLL.OfficeManagement.ProjectManager;
using SydeBex.Entity.OA;
using SydeBex.Entity.OfficeManagement.ProjectManager;
using Xunit;
using static Enterprise.Tests.DbLog;
using static ObteLix.Mobile.Common.Enums;

namespace Enterprise.Tests
{
    /// <summary>
    /// 018 and 007 office work: the home matters, news, documents, mail, contacts, tasks and week plans, each up to
    /// its database or BPM server call. No SQL Server and no BPM server run here.
    /// </summary>
    public class SydeBexOATests
    {
        /// <summary>
        /// An int here, since it is compared with ReturnCode.Code.
        /// </summary>
        private static readonly int Failure = COSystemLib.DataSource.FailureCode;

        private static JObject Call(string method, string data)
        {
            using (MobileApi api = new MobileApi())
            {
                return api.Call(method, data);
            }
        }

        [Fact]
        public void HomeMattersReadTheRecordsOfTheirKindAndTheHomePageChecksTheUsersRights()
        {
            using (new MobileApi())
            {
                // Each record kind maps to one fragment of its own query. Read and ReadCount run
                // in one FailedSql, so the fragment may come from either query.
                Dictionary<EMatterRecordType, string> kinds = new Dictionary<EMatterRecordType, string>
                {
                    { EMatterRecordType.MyWorkRecord, "from System_ParamValue" }, { EMatterRecordType.Email, "Join Office_MailReceive V" },
                    { EMatterRecordType.Message, "from System_TimeMessage" }, { EMatterRecordType.News, "From WEB_Resource A" },
                    { EMatterRecordType.WeekPlan, "From Project_PerPlanning P" }, { EMatterRecordType.Doc, "From Office_DocumentReceive V" },
                    { EMatterRecordType.MyQTask, "join Quality_TaskStep b" }, { EMatterRecordType.MyQCheck, "join Quality_QualitySchduleUser y" },
                    { EMatterRecordType.MyQRevise, "on u.UserID=a1.ReviseUserID" }, { EMatterRecordType.MyQReview, "on u.UserID=a1.ReviewUserID" },
                    { EMatterRecordType.MyServices, "Services_GetMyServicesCount" }, { EMatterRecordType.MyMobileAudit, "Quality_MobileAudit_GetMobileAuditPage_PDA" },
                    { EMatterRecordType.MyQCheckV10, "on u.UserID=a1.ReviseUserID" }, { EMatterRecordType.经办流程, "JOIN BPMDB..BPMInstProcSteps ps" }
                };
                foreach (KeyValuePair<EMatterRecordType, string> kind in kinds)
                {
                    MatterRecord matter = MatterRecord.Create(kind.Key);
                    Assert.Contains(kind.Value, FailedSql(() => { matter.Read(); matter.ReadCount(); }));
                }
                // A kind cast from 15 is not one Create builds, and it throws a plain Exception
                // with this message.
                Assert.Equal("创建对象失败,参数错误!", Assert.Throws<Exception>(() => MatterRecord.Create((EMatterRecordType)15)).Message);
                IndexMatter home = new IndexMatter();
                // The home page first checks the user's role right on a menu. Once that query
                // fails, NewsRight stays false and news stays null.
                Assert.Contains("From System_RoleUser RU WITH(NOLOCK) Inner Join System_RoleRight RR WITH(NOLOCK) On RR.RoleID = RU.RoleID Where RU.UserID = @UserID And RR.MenuID = @MenuID", FailedSql(() => home.InitDataForIndex()));
                Assert.False(home.NewsRight);
                Assert.Null(home.news);
            }
        }

        [Fact]
        public void NewsAndDocumentsAnswerTheMissingNoticeTheirWayAndReachTheReadLog()
        {
            using (new MobileApi())
            {
                // A missing notice answers -1 and its failure message. ReadAllNews answers the
                // failure code, the recent count is 0 and the news list is empty.
                ReturnCode read = new NewsAndNotice { NewsID = 5 }.ReadNews();
                Assert.Equal(-1, read.Code);
                Assert.Equal("获取信息失败!", read.Summary);
                Assert.Equal(Failure, new NewsAndNotice().ReadAllNews().Code);
                Assert.Equal(0, new NewsAndNotice().GetRecentCount());
                Assert.Empty(new MatterNewsRecord().GetNewsList(10, 1, "0101", 0));

                // Documents follow the same split: ReadAll answers the failure code, the paging
                // list is empty, and ReadList leaves RecordList empty.
                Assert.Equal(Failure, new Document().ReadAll().Code);
                Assert.Empty(new Document { ClassID = "3", IsValid = "1" }.GetPagingList());
                MatterDocumentRecord documents = new MatterDocumentRecord();
                documents.ReadList(10, 1, "通知", 2, 4);
                Assert.Empty(documents.RecordList);
            }
        }

        [Fact]
        public void MailOfNoOneAnswersNoRightAndContactsAreEmptyWhenTheDatabaseFails()
        {
            using (new MobileApi())
            {
                // Reading mail 9 answers -1 with the no-permission message, and deleting it
                // reaches the database and answers the failure code.
                ReturnCode read = new Email { EmailID = 9 }.Read();
                Assert.Equal(-1, read.Code);
                Assert.Equal("您没有权限查看该邮件！", read.Summary);
                Assert.Equal(Failure, new Email { EmailID = 9 }.Delete().Code);
                Assert.Equal(Failure, new Email().ReadAll().Code);
                Assert.Equal(0, new Email().GetInboxUnReadCount());
                Assert.Empty(new OfficeContact { DepartmentId = "01", Keyword = "张" }.Search());
            }
        }

        [Fact]
        public void MobileCountsOfTheLoginCountTasksNewsMailAndMessagesAndReadTheMobileMenus()
        {
            using (new MobileApi())
            {
                // DataFlag lists flags 1 to 5 between commas. This single call's text holds five
                // queries: workflow steps, news, mail, timed messages, and the mobile menus whose
                // MenuID begins with 77.
                string sql = FailedSql(() => new SydeBex.BLL.MobileUserData { UserId = MobileApi.UserID, Account = "a", DataFlag = ",1,2,3,4,5," }.GetFromCollection());
                Assert.Contains("SELECT  count(1)   FROM BPMDB..BPMInstProcSteps ps", sql);
                Assert.Contains("Select Count(1) From (Select A.*,A.ID As ResourceID", sql);
                Assert.Contains("Select Count(1) As ObteLix_Count From (Select Q.*,V.IsRead", sql);
                Assert.Contains("select count(1) from System_TimeMessage", sql);
                Assert.Contains("select * from System_Menu WITH(NOLOCK) where MenuID like '77%'", sql);
            }
        }

        [Fact]
        public void HomeListsReadTheirTopRecordsAndTheTasksOfEachKind()
        {
            using (new MobileApi())
            {
                V10Index index = new V10Index();
                // KindId goes into the query as a literal and TopNum as the @Top parameter; IsBar
                // 1 adds the bar filter instead.
                string news = FailedSql(() => index.GetNewsList(new V10IndexNewsRequest { KindId = "0101", IsHomePic = 0, IsBar = 0, IsMix = 0, TopNum = 5 }, MobileApi.UserID));
                Assert.Contains("And A.KindID = '0101'", news);
                Assert.Contains("Top (@Top)", news);
                Assert.Contains("and A.IsBar=1", FailedSql(() => index.GetNewsList(new V10IndexNewsRequest { IsHomePic = 0, IsBar = 1, IsMix = 0, TopNum = 5 }, MobileApi.UserID)));
                Assert.Contains("N.ClassTypeID=@ClassTypeID", FailedSql(() => index.GetDocumentList(new V10IndexDocumentRequest { TopNum = 5, ClassTypeID = 2 }, MobileApi.UserID)));
                Assert.Contains("Select Top(@TopNum) N.* From (Select Q.*,V.IsRead", FailedSql(() => index.GetMailList(new V10IndexMailRequest { TopNum = 5 }, MobileApi.UserID)));
                // Task types 1 to 3 index this array from zero. Type 1 reads ThirdSystemTasks by
                // DealAccount, type 2 reads workflow steps by handler or owner, and type 3 reads
                // by OwnerAccount.
                string[] tasks = { "FROM ThirdSystemTasks WITH(NOLOCK) WHERE DealAccount=@Account", "IsNull(ps.HandlerAccount,ps.OwnerAccount)=@Account", "AND t.OwnerAccount=@Account" };
                for (int taskType = 1; taskType <= 3; taskType++)
                {
                    Assert.Contains(tasks[taskType - 1], FailedSql(() => index.GetTaskList(new V10IndexTaskRequest { Account = "a", TopNum = 5, TaskType = taskType }, MobileApi.UserID)));
                }
            }
        }

        [Fact]
        public void TasksRefuseAnEmptyBatchAndFailAsTheBPMServerIsUnreachable()
        {
            using (new MobileApi())
            {
                // An empty StepIDs is refused with -101 and the parameter message. Picking up a
                // shared task answers -101 with a BPM server message, while Approve throws
                // BPMException instead of answering.
                ReturnCode batch = new Task { Account = "a", StepIDs = "" }.BatchApprove();
                Assert.Equal(-101, batch.Code);
                Assert.Equal("处理失败，参数有误", batch.Summary);
                ReturnCode pickup = new Task { StepID = 5 }.PickupShareTask();
                Assert.Equal(-101, pickup.Code);
                Assert.StartsWith("取回失败，原因：BPM服务器", pickup.Summary);
                Assert.Throws<BPM.BPMException>(() => new Task().Approve(5));
                Assert.Equal(0, new Task { Account = "a" }.GetTaskCountByAccount());
                Assert.Equal(0, new Task { Account = "a" }.GetMyShareTaskCount());

                MatterMyDealWork history = new MatterMyDealWork();
                // Asks for page 2 of 5 with a keyword; the failed read leaves the list empty and
                // the count at 0.
                history.OAGetMyHistoryTaskList(new MatterDetailListQueryE { KeyWord = "报销", BindType = 1, CurrentPage = 2, PageSize = 5 });
                Assert.Empty(history.RecordList);
                Assert.Equal(0, history.RecordCount);
            }
        }

        [Fact]
        public void WeekPlanDetailOfAWeekPastTheMonthMovesOnOrStaysByTheCalcFlag()
        {
            using (new MobileApi())
            {
                // March 2024 begins on a Friday, so its Mondays fall on the 4th, 11th, 18th and
                // 25th. Week 2 therefore begins on the 11th, and no plan rows come back.
                JToken week = Call("GetWeekPlanDetail", "{\"UserID\":7,\"ID\":0,\"PlanningID\":0,\"Year\":2024,\"Month\":3,\"Week\":2,\"CalcWeekFlag\":0}").SelectToken("Data.Record[0]");
                Assert.Equal(new DateTime(2024, 3, 11), (DateTime)week["BeginDate"]);
                Assert.Empty((JArray)week["WeekPlan"]);
                // Week 6 lies past March's four weeks. With CalcWeekFlag 0 it moves on to April 1,
                // the first Monday of April, as month 4 week 1.
                JToken next = Call("GetWeekPlanDetail", "{\"UserID\":7,\"ID\":0,\"PlanningID\":0,\"Year\":2024,\"Month\":3,\"Week\":6,\"CalcWeekFlag\":0}").SelectToken("Data.Record[0]");
                Assert.Equal(new DateTime(2024, 4, 1), (DateTime)next["BeginDate"]);
                Assert.Equal(4, (int)next["Month"]);
                Assert.Equal(1, (int)next["Week"]);
                // With CalcWeekFlag 1 the same request stays in March as its last week, 4, which
                // begins on the 25th.
                JToken last = Call("GetWeekPlanDetail", "{\"UserID\":7,\"ID\":0,\"PlanningID\":0,\"Year\":2024,\"Month\":3,\"Week\":6,\"CalcWeekFlag\":1}").SelectToken("Data.Record[0]");
                Assert.Equal(new DateTime(2024, 3, 25), (DateTime)last["BeginDate"]);
                Assert.Equal(4, (int)last["Week"]);
            }
        }

        [Fact]
        public void WeekPlanItemsAreCheckedBeforeTheirCalendarAndPlanRows()
        {
            using (new MobileApi())
            {
                WeekPlan plan = new WeekPlan();
                // A 251-character Remark answers -120. ID 3 with flag 0 answers -101, and flag 1
                // alone answers -112. Flag 2 alone asks for the actual begin time, and ID 3 with
                // PlanningID 3 and flag 1 answers -123.
                Assert.Equal(-120, plan.Save(new WeekPlanTopicE { Remark = new string('a', 251) }).Code);
                Assert.Equal(-101, plan.Save(new WeekPlanTopicE { ID = 3, OperationFlag = 0 }).Code);
                Assert.Equal(-112, plan.Save(new WeekPlanTopicE { OperationFlag = 1 }).Code);
                Assert.Equal("实际开始时间不能为空!", plan.Save(new WeekPlanTopicE { OperationFlag = 2 }).Summary);
                Assert.Equal(-123, plan.Save(new WeekPlanTopicE { ID = 3, PlanningID = 3, OperationFlag = 1 }).Code);
                // A complete new item gets past the field checks and fails at the database with
                // -102. Deleting ID 3 answers that the data does not exist or was deleted.
                Assert.Equal(-102, plan.Save(new WeekPlanTopicE { OperationFlag = 0, Topic = "巡检", BeginDate = new DateTime(2024, 3, 11), UserID = 7 }).Code);
                Assert.Equal("数据不存在或已删除!", plan.DeleteByID(3, 3, 7).Summary);
            }
        }
    }
}
