/*
 * Calls the CRM, mobile office and charge methods through MobileApi.Call and reads the Data part
 * of each answer, and posts one numeric code through MobileApi.Post. Each test opens an outer
 * MobileApi, and Call opens another for each call. The answers checked are those the methods give
 * when their database reads fail or their input is refused; for the mobile home and news calls,
 * FailedSql's text is searched for query fragments.
 */
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json.Linq;
using Xunit;
using static Enterprise.Tests.DbLog;

namespace Enterprise.Tests
{
    /// <summary>
    /// 018: the public calls of Package.CRM, .Mobile, .7, .15 and _Charge, and ServiceDicInit's NWCode 602020 (意见反馈)
    /// through DealRequest. No SQL Server runs here.
    /// </summary>
    public class SydeBexPackageRestTests
    {
        private static readonly string Failure = COSystemLib.DataSource.FailureCode.ToString();

        private static JToken Call(string method, string data)
        {
            using (MobileApi api = new MobileApi())
            {
                return api.Call(method, data)["Data"];
            }
        }

        [Fact]
        public void CustomerServiceLookUpsFindNothingAndTheFlowIsNotSetWhenTheDatabaseFails()
        {
            using (new MobileApi())
            {
                // A failed customer search answers the empty-data message and step users answer
                // -1. The flow step list answers that no flow is set, and the area levels come
                // back with an empty Record.
                Assert.Equal("数据为空", (string)Call("CRMServiceGetCustomerInfo", "{\"KeywordType\":1,\"Keyword\":\"张\",\"PrecinctID\":5}")["NWErrMsg"]);
                Assert.Equal("-1", (string)Call("CRMServiceGetStepUsers", "{\"PrecinctID\":5,\"HouseID\":7,\"FlowID\":3,\"CurrStepID\":1,\"ActionID\":1}")["NWRespCode"]);
                Assert.Equal("对应的流程未设置", (string)Call("CRMServiceGetFlowStepList", "{\"PrecinctID\":5,\"HouseID\":7}")["NWErrMsg"]);
                Assert.Empty(Call("GetAreaLevelList", "{\"PrecinctID\":5}")["Record"]);
            }
        }

        [Fact]
        public void MobileHomeMattersAndTheUnreadNewsPageAreReadAndAMailNotReadAnswersOne()
        {
            using (new MobileApi())
            {
                string home = FailedSql(() => Call("OAGetMatterData", "{}"));
                // The matter data reads mail filtered by @IsRead and received documents. The
                // unread news page keeps rows with ReadCount 0 and pages them with Offset @Skip
                // and Fetch Next @PageSize.
                Assert.Contains("Join Office_MailReceive V With(NoLock) On V.MailID=Q.ID And V.UserID=@UserID Where Q.Status=1 And IsNull(V.IsDel,0)=0 And IsNull(V.IsRead,0)=@IsRead", home);
                Assert.Contains("From Office_DocumentReceive V", home);
                string news = FailedSql(() => Call("OAGetNewIndexList", "{\"PageSize\":10,\"CurrentPage\":1,\"KeyWord\":\"\",\"QueryFlag\":0}"));
                Assert.Contains("And IsNull(R.ReadCount,0)=0) N Order By N.TopPoint Desc,N.PublicDate Desc,N.ID Desc Offset @Skip Rows Fetch Next @PageSize Rows Only", news);
                // Reading mail 9 answers a first record whose Value is 1.
                Assert.Equal(1, (int)Call("OAEmailRead", "{\"EmailID\":9}")["Record"][0]["Value"]);
            }
        }

        [Fact]
        public void MyTasksAreTheWorkflowMattersAndAnEmptyNewPasswordIsRefused()
        {
            using (new MobileApi())
            {
                // The task list's first record is of the MyWorkRecord kind with no rows, and the
                // share task list answers the 共享任务 kind.
                JToken tasks = Call("OAGetMyTaskList", "{\"KeyWord\":\"\",\"ProcessName\":\"\"}")["Record"][0];
                Assert.Equal("MyWorkRecord", (string)tasks["RecordTypeName"]);
                Assert.Empty(tasks["RecordList"]);
                Assert.Equal((int)ObteLix.Mobile.Common.Enums.EMatterRecordType.共享任务, (int)Call("OAGetMyShareTaskList", "{\"KeyWord\":\"\"}")["Record"][0]["RecordType"]);
                // A NewPassWord of a single space is refused with -100 as wrong input, so a blank
                // password counts as empty.
                JToken password = Call("OAUpdateUserPassWord", "{\"Account\":\"admin\",\"NewPassWord\":\" \"}");
                Assert.Equal("-100", (string)password["NWRespCode"]);
                Assert.Equal("输入参数有误", (string)password["NWErrMsg"]);
            }
        }

        [Fact]
        public void ChargeCallsAnswerNoPaymentSettingsAndNoHouse()
        {
            using (new MobileApi())
            {
                // The pre-create call names the missing payment settings with the short name P1 in
                // brackets. The QR code and cancel calls answer 4000.
                Assert.Contains("支付参数未配置[P1]", (string)Call("AllinpayPreCreate_QW", "{\"PrecinctShortName\":\"P1\",\"Paytype\":\"W01\",\"OrderNo\":\"T1\",\"Trxamt\":\"100\"}")["NWErrMsg"]);
                Assert.Equal("4000", (string)Call("WapQrCode", "{\"CustomerID\":\"5\"}")["NWRespCode"]);
                Assert.Equal("4000", (string)Call("ChargePayCancel", "{\"ContractNo\":\"C1\"}")["NWRespCode"]);
            }
        }

        [Fact]
        public void FeedbackCodeReachesItsMethodWithOrWithoutALogin()
        {
            using (MobileApi api = new MobileApi())
            {
                string data = "{\"ServiceID\":21,\"Satisfaction\":5,\"CustomerIdea\":\"好\"}";
                // The same code and data go through both Post overloads, the second with an empty
                // second argument, and both answer the failure code.
                Assert.Equal(Failure, (string)api.Post("602020", data).SelectToken("Response.Data.NWRespCode"));
                Assert.Equal(Failure, (string)api.Post("602020", "", data).SelectToken("Response.Data.NWRespCode"));
            }
        }
    }
}
