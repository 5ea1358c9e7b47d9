/*
 * Checks user, customer and department calls against a database that cannot answer, some through
 * MobileApi and some on the business classes directly. Writes are pinned by the database
 * FailureCode they pass on, and reads by the empty or default result they fall back to. Two
 * queries are pinned by the SQL that FailedSql captures. The MobileApi field is built for each
 * test and disposed after it.
 */
using System;
using System.IO;
using System.Web;
using System.Web.SessionState;
using COSystemLib.Base;
using Newtonsoft.Json.Linq;
using SydeBex.BLL;
using SydeBex.BLL.SystemBase;
using SydeBex.Entity.System;
using Xunit;
using static Enterprise.Tests.DbLog;

namespace Enterprise.Tests
{
    /// <summary>
    /// 018: a mobile user's default project and own account, a customer's houses and verify code, the department tree
    /// and the projects and staffing of a department (Package.CheckHouse/.SystemBase, Customer, SelfAccount, SystemBase), each up to its
    /// database call. No SQL Server runs here.
    /// </summary>
    public class SydeBexUserTests : IDisposable
    {
        /// <summary>
        /// The database's failure code as text, for comparison with the NWRespCode strings.
        /// </summary>
        private static readonly string Failure = COSystemLib.DataSource.FailureCode.ToString();

        private readonly MobileApi api = new MobileApi();

        public void Dispose()
        {
            api.Dispose();
        }

        private JObject Call(string method, string data)
        {
            return api.Call(method, data);
        }

        [Fact]
        public void DefaultProjectIsKeptAsTheUsersSettingAndReadBackAsNoneWithoutSettingOrProject()
        {
            // Saving the default project passes on the database failure code.
            Assert.Equal(Failure, (string)Call("SetDefaultPrecinct", "{\"PrecinctID\":12}").SelectToken("Data.NWRespCode"));
            JObject read = Call("GetDefaultPrecinct", "{}");
            Assert.Equal("0000", (string)read.SelectToken("Data.NWRespCode"));
            // With neither a setting nor a project readable, the default project is answered as
            // PrecinctID -1 with success code 0000.
            Assert.Equal(-1L, (long)read.SelectToken("Data.Record[0].PrecinctID"));
        }

        [Fact]
        public void OwnProfileIsWrittenToTheUsersRow()
        {
            JObject response = Call("UpdateUserInfo", "{\"UserID\":7,\"MobilePhone\":\"13800000000\",\"QQ\":\"10001\"}");
            Assert.Equal(Failure, (string)response.SelectToken("Data.NWRespCode"));
        }

        [Fact]
        public void SelfAccountVerifyCodeNamesAnEmptyPhone()
        {
            // SelfAccount answers an empty phone with a message and an empty Record, whereas
            // Customer below throws for the same input.
            SydeBex.ResponseData data = new SelfAccount().GetSelfAccountVerifyCode(new UserE_GetMobilePhone { MobilePhone = "" }, "1");
            Assert.Equal("手机号码不能为空！", data.NWErrMsg);
            Assert.Empty(data.Record);
        }

        [Fact]
        public void CustomerVerifyCodeFailsAtItsProcedureAndRefusesAnEmptyPhone()
        {
            SydeBex.ResponseData data = new Customer().GetCustomerVerifyCode(new UserE_GetMobilePhone { MobilePhone = "13800000000" });
            // A filled phone reaches the procedure and fails with 4000.
            Assert.Equal("4000", data.NWRespCode);
            Assert.StartsWith("处理失败：", data.NWErrMsg);
            Exception refused = Assert.Throws<Exception>(() => new Customer().GetCustomerVerifyCode(new UserE_GetMobilePhone { MobilePhone = "" }));
            Assert.Equal("手机号码不能为空", refused.Message);
        }

        [Fact]
        public void CustomersHousesAreTheHousesTheyHoldNow()
        {
            // Only houses whose TenementStatus is 1 for the given customer are selected.
            Assert.Contains("where b.CustomerID=@CustomerID and b.TenementStatus=1", FailedSql(() => new Customer().GetHouseForCustomerID(5, "")));
        }

        [Fact]
        public void DepartmentTreeAnswersNoChildrenWhenTheDatabaseCannotBeRead()
        {
            JObject response = Call("SystemGetDepartmentList", "{\"ParentId\":\"10\",\"Action\":\"\"}");
            // The failed read answers success with zero children rather than an error.
            Assert.Equal("0000", (string)response.SelectToken("Data.NWRespCode"));
            Assert.Equal(0, (int)response.SelectToken("Data.RecordCount"));
        }

        [Fact]
        public void DepartmentProjectsAreTheUsersProjectsUnderTheDepartments()
        {
            // Department reads the query's two tables unchecked, so without a database it throws after the query.
            string sql = FailedSql(() => Record.Exception(() => new Department().HouseForDepartGetList("10")));
            // Projects are restricted to the user's operator rows with ResKind 1, in departments
            // directly under ParentID.
            Assert.Contains("where B.OperatorCode=@UserID and H.ResKind=1 and H.DepartmentID in (select ID from System_Department with(nolock) where FatherDepartmentID=@ParentID)", sql);
            // The parent-department query computes a department ID for each house through
            // F_GetFengZiDepartmentID.
            Assert.Contains("select dbo.F_GetFengZiDepartmentID(H.ID,1)", FailedSql(() => new Department().HouseForParentDepartGetList()));
        }

        [Fact]
        public void DepartmentStaffingIsNotFoundAndNotSavedWhenTheDatabaseFails()
        {
            // The failed read yields an empty staffing list.
            Assert.Empty(new COSystemLib.Ado.SystemUsers().GetDeptFixed("10"));
            // SetPersons is passed as a long, and the save passes on the database failure code.
            System.Collections.Hashtable ht = new System.Collections.Hashtable { { "@DepartmentID", "10" }, { "@SetPersons", 12L } };
            Assert.Equal(COSystemLib.DataSource.FailureCode, new COSystemLib.Ado.SystemDepartment().SaveFixedPersons(ht).Code);
        }
    }
}
