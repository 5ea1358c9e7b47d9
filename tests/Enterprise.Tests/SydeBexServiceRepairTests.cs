/*
 * Exercises the service-repair class directly and the customer-service methods through MobileApi,
 * with no database to answer. Validation failures are pinned by their exact message. Calls that
 * pass validation are pinned by the code or message of the failed database step, and the workflow
 * actions each report their own negative code. The MobileApi field lives for one test only,
 * because xUnit builds a new instance per test and calls Dispose after it. Call hands back the
 * whole reply, which is read at Data.NWRespCode and Data.NWErrMsg.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
using System.Web.SessionState;
using COSystemLib.Base;
using Newtonsoft.Json.Linq;
using SydeBex;
using SydeBex.BLL.CRM.ServiceManagement;
using SydeBex.Entity.CRM.ServiceManagement;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>
    /// 018's service repairs (ServiceRepair over ServiceLib, WorkFlowLib and COSystemLib's workflow) and the
    /// customer-service calls of Package.ServiceCreation and .WorkOrders, each up to its database call. No SQL Server runs here.
    /// </summary>
    public class SydeBexServiceRepairTests : IDisposable
    {
        private readonly MobileApi api = new MobileApi();

        public void Dispose()
        {
            api.Dispose();
        }

        private JObject Call(string method, string data)
        {
            return api.Call(method, data);
        }

        /// <summary>
        /// Builds one repair with every checked field filled, so a test that changes only Content
        /// isolates the content check.
        /// </summary>
        private static ServiceRepairE Repair(string content)
        {
            return new ServiceRepairE { FlowID = 3, StyleID = "W", CustomerRoomID = 7, ServiceTypeID = 5, IsWarranty = -1, ContactName = "张三", ContactPhone = "13800000000", Content = content };
        }

        [Fact]
        public void RepairOfARoomUnderWarrantyReachesTheInsertOfTheRequest()
        {
            // A complete repair passes validation and fails when the transaction for the insert is
            // opened, which yields -100 and this prefix.
            ResponseData rd = new ServiceRepair().CreateOneServices(new List<ServiceRepairE> { Repair("水管漏水") });
            Assert.Equal("-100", rd.NWRespCode);
            Assert.StartsWith("提交失败!详细原因：事务创建失败！", rd.NWErrMsg);
        }

        [Fact]
        public void RepairWithoutContentIsRefusedBeforeTheDatabase()
        {
            // Empty Content is refused before the database, and the message names the field.
            ResponseData rd = new ServiceRepair().CreateOneServices(new List<ServiceRepairE> { Repair("") });
            Assert.Equal("提交失败!详细原因：内容描述(Content)信息不能为空！", rd.NWErrMsg);
        }

        [Fact]
        public void StepSubmitAndAcceptStopWhereTheFlowCannotBeRead()
        {
            ServiceRepair repair = new ServiceRepair();
            // Submitting to the next step gets -1 because the flow cannot be read. Accept then
            // finds no step waiting to be received.
            Assert.Equal(-1, repair.SubmitToNextStep(11, 3, 2, "已派单", 21).Code);
            ReturnCode accept = repair.Accept(21);
            Assert.Equal(-1, accept.Code);
            Assert.Equal("工单当前没有待接收的环节", accept.Summary);
        }

        [Fact]
        public void TransferBackAndCancelNeedTheUsersRight()
        {
            ServiceRepair repair = new ServiceRepair();
            // Each action answers its own code, -301 for Transfer, -302 for Back and -303 for
            // Cancel, so the caller can tell which one refused.
            Assert.Equal(-301, repair.Transfer(21, "8", "不在辖区", 0).Code);
            Assert.Equal(-302, repair.Back(21, "信息不全", 3, 2).Code);
            Assert.Equal(-303, repair.Cancel(21, "重复报事").Code);
        }

        [Fact]
        public void VisitFeedbackFromTheAppReachesItsTable()
        {
            ServiceLib.Entity.FeedBackEntity feedback = new ServiceLib.Entity.FeedBackEntity { ServiceID = 21, Satisfaction = 5, CustomerIdea = "满意" };
            // The app feedback passes on the database's FailureCode as its result code.
            Assert.Equal(COSystemLib.DataSource.FailureCode, new ServiceRepair().FeedBackFromApp(feedback, 7).Code);
        }

        [Fact]
        public void CustomerServiceAddChecksTheContactThenLooksUpTheProject()
        {
            // The contact name is checked first: an empty one is refused with -100 before the
            // project is looked up.
            JObject noContact = Call("CRMServiceAddService", "{\"PrecinctID\":5,\"CustomerRoomID\":7,\"ContactName\":\"\",\"ContactPhone\":\"138\",\"Content\":\"门坏了\"}");
            Assert.Equal("-100", (string)noContact.SelectToken("Data.NWRespCode"));
            Assert.EndsWith("联系人(ContactName)信息不能为空！", (string)noContact.SelectToken("Data.NWErrMsg"));
            // With a contact given, PrecinctID 5 is looked up, and the unreadable project is
            // reported as not existing.
            JObject project = Call("CRMServiceAddService", "{\"PrecinctID\":5,\"CustomerRoomID\":7,\"ContactName\":\"张三\",\"ContactPhone\":\"138\",\"Content\":\"门坏了\"}");
            Assert.EndsWith("项目id(5)不存在", (string)project.SelectToken("Data.NWErrMsg"));
            // Without PrecinctID and CustomerRoomID, the MYPrecinctID and CustomerRoomCode pair is
            // mapped instead, and the failed mapping gets its own message.
            JObject outside = Call("CRMServiceAddService", "{\"MYPrecinctID\":\"p-1\",\"CustomerRoomCode\":\"r-1\",\"ContactName\":\"张三\",\"ContactPhone\":\"138\",\"Content\":\"门坏了\"}");
            Assert.EndsWith("项目id无法对应！", (string)outside.SelectToken("Data.NWErrMsg"));
        }

        [Fact]
        public void ServiceCloseStopsWhereTheFlowCannotBeFound()
        {
            // Closing service 21 stops at -5 because its flow cannot be found.
            JObject response = Call("ServiceCloseById", "{\"ServicesID\":21,\"Reason\":\"客户取消\"}");
            Assert.Equal("-5", (string)response.SelectToken("Data.NWRespCode"));
        }
    }
}
