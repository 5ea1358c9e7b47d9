/*
 * Sends request codes and method calls through MobileApi and reads the Data part of each answer.
 * The tests check the response code and message that the OA and callback handlers give when input
 * is missing, when a lookup fails, or when no handling is needed. Post goes by numeric code and
 * reads Response.Data; Call goes by method name and reads Data. Callback builds the body those
 * callback methods take: a Task with its event and action, and the form's data under BoData keyed
 * by the form name.
 */
using Newtonsoft.Json.Linq;
using Xunit;
using static Enterprise.Tests.DbLog;

namespace Enterprise.Tests
{
    /// <summary>
    /// 018: the OA NWCodes of OADicInit sent through Package.DealRequest with a seeded token, and the public calls of
    /// Package.HotentHr and Package.IcbcCustomers that no *DicInit registers (the BPM's HR and salary callbacks, the purchase-apply callback
    /// 30502010 sent the same way; the work-order request), called the way DealRequest invokes a method. No SQL Server runs here.
    /// </summary>
    public class SydeBexOACodesTests
    {
        private static readonly string Failure = COSystemLib.DataSource.FailureCode.ToString();

        /// <summary>
        /// Post and Call each open and dispose their own MobileApi, so each request uses a fresh
        /// instance.
        /// </summary>
        private static JObject Post(string nwCode, string data)
        {
            using (MobileApi api = new MobileApi())
            {
                return (JObject)api.Post(nwCode, data).SelectToken("Response.Data");
            }
        }

        private static JObject Call(string method, string data)
        {
            using (MobileApi api = new MobileApi())
            {
                return (JObject)api.Call(method, data)["Data"];
            }
        }

        /// <summary>
        /// eventType and actionName are spliced in as text and data as raw JSON, so data must
        /// already be JSON. For example, ("endevent","agree","yglz","{...}") gives
        /// {"Task":{"eventType":"endevent",...,"actionName":"agree"},"BoData":{"yglz":{...}}}.
        /// </summary>
        private static string Callback(string eventType, string actionName, string form, string data)
        {
            return "{\"Task\":{\"eventType\":\"" + eventType + "\",\"instId\":\"i1\",\"taskId\":\"t1\",\"actionName\":\"" + actionName + "\"},\"BoData\":{\"" + form + "\":" + data + "}}";
        }

        [Fact]
        public void GoingOutIsSavedAndDeletedThroughItsProcedures()
        {
            // Saving and deleting a going-out record both reach their procedures and answer the
            // failure code.
            Assert.Equal(Failure, (string)Post("254401", "{\"UserID\":7,\"Title\":\"拜访业主\",\"OutType\":1,\"BeginTime\":\"2024-05-01 09:00\",\"EndTime\":\"2024-05-01 11:00\"}")["NWRespCode"]);
            Assert.Equal(Failure, (string)Post("254403", "{\"UserID\":7}")["NWRespCode"]);
        }

        [Fact]
        public void TheHomeMattersOfAUserWithoutRightsAreAnsweredEmpty()
        {
            // Empty data answers 0000, and the first record carries NewsRight false.
            JObject data = Post("253205", "{}");
            Assert.Equal("0000", (string)data["NWRespCode"]);
            Assert.False((bool)data["Record"][0]["NewsRight"]);
        }

        [Fact]
        public void TheWechatPushOfTheDayIsMadeOnlyForAFoundCompany()
        {
            // The company query fails, so the push procedure after it never runs; the text holds
            // the first query and not the second.
            string sql = FailedSql(() => Post("104067", "{}"));
            Assert.Contains("Select CompanyID From System_Company", sql);
            Assert.DoesNotContain("Proc_InsertPushMessageForWechat_Timing", sql);
        }

        [Fact]
        public void TheV10HomeListsCheckTheAccountFirst()
        {
            // An empty Account answers -100 and its message. A non-empty account that cannot be
            // found gives the not-existing message on each of the four codes.
            JObject empty = Post("250001", "{\"Account\":\"\",\"KindId\":\"3\"}");
            Assert.Equal("-100", (string)empty["NWRespCode"]);
            Assert.Equal("提交失败!详细原因:Account值为空", (string)empty["NWErrMsg"]);
            foreach (string code in new[] { "250001", "250002", "250003", "250004" })
            {
                JObject data = Post(code, "{\"Account\":\"zhang\",\"KindId\":\"3\"}");
                Assert.Equal("提交失败!详细原因:Account值不存在", (string)data["NWErrMsg"]);
            }
        }

        [Fact]
        public void TheEndOfAResignationLooksUpTheEmployeeBeforeWritingIt()
        {
            JObject data = null;
            // data is assigned inside the lambda that FailedSql runs. The failed lookup by
            // A.UserID is answered with -1000 and the employee-not-existing message.
            Assert.Contains("A.UserID=@UserID", FailedSql(() => data = Call("HTUserFire", Callback("endevent", "agree", "yglz", "{\"TaskCode\":\"T1\",\"UserID\":5,\"UserName\":\"张三\",\"FireDate\":\"2024-05-01\",\"CreateUserID\":\"7\"}"))));
            Assert.Equal("-1000", (string)data["NWRespCode"]);
            Assert.Equal("操作失败,员工不存在！", (string)data["NWErrMsg"]);
            // The contract callback carries no TaskCode, so the flow-code message comes back.
            JObject contract = Call("HTSignLaborContract", Callback("taskcomplete", "agree", "Ldht", "{\"UserID\":5,\"contractCode\":\"HT-1\"}"));
            Assert.Equal("操作失败,流程Code不能为空！", (string)contract["NWErrMsg"]);
        }

        [Fact]
        public void AnHRCallbackThatNeedsNoHandlingIsAnsweredSo()
        {
            JObject data = Call("HTUserSideline", Callback("TaskComplete", "Reject", "ygjz", "{\"TaskCode\":\"T1\",\"UserID\":5}"));
            Assert.Equal("-1000", (string)data["NWRespCode"]);
            // The message shows eventType and actionName lower-cased, TaskComplete as taskcomplete
            // and Reject as reject. A pair that needs no handling answers -1000.
            Assert.Equal("eventType=taskcomplete;actionName=reject:无需业务处理！！", (string)data["NWErrMsg"]);
        }

        [Fact]
        public void SalaryCallbacksCheckTheirFormAndPublishTheBatchWhenAgreed()
        {
            // IsVerify 1 only checks the form and answers 1000. Without sub_xcjsxq the detail
            // check fails. With details and no IsVerify, the user lookup fails with -1000 and the
            // not-existing message.
            JObject check = Call("HTSetUserWell", Callback("endevent", "agree", "xcjs", "{\"TaskCode\":\"T2\",\"UserID\":\"5\",\"IsVerify\":1,\"sub_xcjsxq\":[{\"WellName\":\"社保基数\",\"WellValue\":\"3000\"}]}"));
            Assert.Equal("1000", (string)check["NWRespCode"]);
            Assert.Equal("校验成功！", (string)check["NWErrMsg"]);
            JObject noDetail = Call("HTSetUserWell", Callback("endevent", "agree", "xcjs", "{\"TaskCode\":\"T2\",\"UserID\":\"5\"}"));
            Assert.Equal("操作失败,基数明细Detail不能为空！", (string)noDetail["NWErrMsg"]);
            JObject set = Call("HTSetUserWell", Callback("endevent", "agree", "xcjs", "{\"TaskCode\":\"T2\",\"UserID\":\"5\",\"sub_xcjsxq\":[{\"WellName\":\"社保基数\",\"WellValue\":\"3000\"}]}"));
            Assert.Equal("-1000", (string)set["NWRespCode"]);
            Assert.Equal("员工不存在！", (string)set["NWErrMsg"]);
            // An agreed salary batch answers -1000 with a non-empty message whose text is not
            // pinned.
            JObject publish = Call("HTSalaryAction", Callback("endevent", "agree", "xcsplc", "{\"TaskCode\":\"T3\",\"CAID\":\"12\"}"));
            Assert.Equal("-1000", (string)publish["NWRespCode"]);
            Assert.False(string.IsNullOrEmpty((string)publish["NWErrMsg"]));
        }

        [Fact]
        public void ThePurchaseApplyCallbackEndsTheBillOnCloseAndLeavesASave()
        {
            string bill = "{\"ID\":5,\"BillNo\":\"SG-1\",\"sub_wlsgzbs\":[]}";
            // Close sent by code reaches the database and answers the failure code. A Save is not
            // handled, and unlike the HR callbacks its message keeps the case of "Save". Close
            // with only BillNo answers -1000.
            Assert.Equal(Failure, (string)Post("30502010", Callback("2", "Close", "wlsg", bill))["NWRespCode"]);
            JObject save = Call("MaterialApply", Callback("0", "Save", "wlsg", bill));
            Assert.Equal("-1000", (string)save["NWRespCode"]);
            Assert.Equal("eventType=0;actionName=Save:无需业务处理！！", (string)save["NWErrMsg"]);
            Assert.Equal("-1000", (string)Call("MaterialApply", Callback("2", "Close", "wlsg", "{\"BillNo\":\"SG-1\"}"))["NWRespCode"]);
        }

        [Fact]
        public void AWorkOrderRequestRunsItsProcedureWithItsParameters()
        {
            // A named procedure runs and fails at the database; without ProcName the request
            // answers -100.
            Assert.Equal(Failure, (string)Call("SqlConvertion", "{\"ProcName\":\"WO_Work_Get\",\"Parameters\":{\"UserID\":\"7\"}}")["NWRespCode"]);
            Assert.Equal("-100", (string)Call("SqlConvertion", "{\"Parameters\":{}}")["NWRespCode"]);
        }
    }
}
