/*
 * Drives the sales request codes through MobileApi and checks what reaches the caller when SQL
 * Server cannot answer. Post opens one MobileApi per request and returns only the Response.Data
 * object, whose NWRespCode and NWErrMsg the tests compare. Unreachable yields the driver's own
 * failure text, so expected messages follow whatever the connection error says. Refusals made
 * before any query are pinned by their exact text. Calls that get as far as the database are
 * pinned by their failure code, their message or, through FailedSql, the SQL they sent. One test
 * checks the code table itself by reflection, and one calls SalesMapDao directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using ObteLix.Sales.SalesMap;
using Xunit;
using static Enterprise.Tests.DbLog;

namespace Enterprise.Tests
{
    /// <summary>018 sales app of the mobile API (SalesDicInit of Package.Sales/.SalesReports): each job group sent as its NWCode through DealRequest with a seeded token, up to its database call.</summary>
    public class SydeBexSalesTests
    {
        /// <summary>
        /// One complete customer with CustomerID 4, spliced into the CustomerInfoList arrays of the
        /// reserve and contract requests; empty strings stand for the absent home phone, mail
        /// address and post code.
        /// </summary>
        private const string Customer = "{\"CustomerID\":4,\"CustomerName\":\"张三\",\"IDType\":\"1\",\"IDNumber\":\"110101199001011234\",\"Gender\":\"1\",\"Birthday\":\"1990-01-01\",\"MobilePhone\":\"13800000000\",\"HomePhone\":\"\",\"MailAddress\":\"\",\"PostCode\":\"\"}";

        /// <summary>What the failed connection answers, as the callers pass it on.</summary>
        private static string Unreachable()
        {
            // Port 1 on the loopback address with a one-second timeout fails fast. The value is
            // assigned on the shared SysConfig type rather than on an instance, so later database
            // calls use it as well.
            COSystemLib.Base.SysConfig.ConnectionString = "Data Source=127.0.0.1,1;Connect Timeout=1";
            // The Summary of this failed query is the text that handlers append after their own
            // prefix. This lets the expected messages below match whatever the driver reports.
            return COSystemLib.DataSource.Execute("select 1").Summary;
        }

        /// <summary>
        /// Returns only the Response.Data object. The cast yields null when that path is missing,
        /// and the caller's indexer then throws, so a reply of another shape fails the test.
        /// </summary>
        private static JObject Post(string nwCode, string data)
        {
            // A fresh MobileApi is created for each request and disposed as soon as the reply is
            // read.
            using (MobileApi api = new MobileApi())
            {
                return (JObject)api.Post(nwCode, data).SelectToken("Response.Data");
            }
        }

        [Fact]
        public void EveryRegisteredCodeNamesABuiltPackageMethod()
        {
            // dict is a private static field of SydeBex.Package, so reflection needs Static
            // together with NonPublic. If the field is renamed, GetField yields null and the next
            // call throws.
            BindingFlags flags = BindingFlags.Static | BindingFlags.NonPublic;
            Dictionary<string, string> dict = (Dictionary<string, string>)typeof(SydeBex.Package).GetField("dict", flags).GetValue(null);
            // Sales codes are the five-character keys that start with 12, such as 12025 or 12083;
            // a seven-character storage code such as 6000351 is not counted.
            List<KeyValuePair<string, string>> sales = dict.Where(p => p.Key.Length == 5 && p.Key.StartsWith("12")).ToList();
            Assert.Equal(91, sales.Count);
            // Unlike the count above, this loop checks every registered code, not only the sales
            // ones.
            foreach (KeyValuePair<string, string> code in dict)
            {
                // The handler must take exactly a long, a string and an int. GetMethod with a type
                // array returns null when no public method has that signature, and the assertion
                // message names the failing key and method.
                MethodInfo method = typeof(SydeBex.Package).GetMethod(code.Value, new[] { typeof(long), typeof(string), typeof(int) });
                Assert.True(method != null && method.IsPublic, code.Key + " " + code.Value);
            }
            // unNeedLoginMethodDict holds the codes served without the login check; 12102 must map
            // to the customer look-up by phone.
            Dictionary<string, string> open = (Dictionary<string, string>)typeof(SydeBex.Package).GetField("unNeedLoginMethodDict", flags).GetValue(null);
            Assert.Equal("GetCustomerByPhoneInPrecinct", open["12102"]);
        }

        [Fact]
        public void ClueListReachesTheClueSearch()
        {
            JObject data = null;
            // data is assigned inside the lambda, so the test can inspect both the SQL that
            // FailedSql captured and the reply itself.
            string sql = FailedSql(() => data = Post("12025", "{\"PrecinctID\":3,\"PageSize\":10,\"CurrentPage\":0}"));
            Assert.Contains("Sales_CustomerClue_Search", sql);
            // This handler answers 0001 with the prefix meaning "processing failed, reason:". The
            // reserve and contract handlers below answer 4000 with a shorter prefix.
            Assert.Equal("0001", (string)data["NWRespCode"]);
            Assert.Equal("处理失败，原因：" + Unreachable(), (string)data["NWErrMsg"]);
        }

        [Fact]
        public void NewClueWithoutMobilePhoneIsRefused()
        {
            // An empty MobilePhone is refused before any query, so the exact message can be pinned
            // without a database.
            JObject data = Post("12026", "{\"PrecinctID\":3,\"CustomerName\":\"张三\",\"MobilePhone\":\"\"}");
            Assert.Equal("0001", (string)data["NWRespCode"]);
            Assert.Equal("处理失败，原因：手机号码不能为空！", (string)data["NWErrMsg"]);
        }

        [Fact]
        public void FollowUpOfAClueThatCannotBeReadIsRefused()
        {
            // Clue 5 cannot be read, and the handler reports this as a clue that does not exist
            // rather than as a connection failure.
            JObject data = Post("12002", "{\"ClueID\":5,\"ReceptionUserID\":7,\"ActualTalkContent\":\"回访\"}");
            Assert.Equal("处理失败，原因：销售线索不存在", (string)data["NWErrMsg"]);
        }

        [Fact]
        public void ReserveWithACustomerReachesItsSave()
        {
            // A reserve with one customer and no charges passes the checks and fails at its save,
            // so the reply carries the connection failure text.
            JObject data = Post("12085", "{\"HouseID\":3,\"ReserveDate\":\"2024-03-01\",\"EndDate\":\"2024-03-08\",\"PaidType\":\"1\",\"BargainType\":\"1\",\"DiscountRemark\":\"\",\"Remark\":\"\","
                + "\"CustomerInfoList\":[" + Customer + "],\"ChargeInfoList\":[]}");
            Assert.Equal("4000", (string)data["NWRespCode"]);
            Assert.Equal("处理失败：" + Unreachable(), (string)data["NWErrMsg"]);
        }

        [Fact]
        public void ContractWithACustomerAndAPaymentReachesItsSave()
        {
            // ActualChargeSum equals the single charge's ShouldChargeSum of 900000, and the
            // request gets as far as its save.
            JObject data = Post("12083", "{\"HouseID\":3,\"ContractDate\":\"2024-03-01\",\"PaidType\":\"1\",\"BargainType\":\"1\",\"DiscountRemark\":\"\",\"Remark\":\"\",\"ActualChargeSum\":900000,"
                + "\"CustomerInfoList\":[" + Customer + "],\"ChargeInfoList\":[{\"ChargeType\":1,\"ShouldChargeSum\":900000,\"ShouldChargeDate\":\"2024-03-10\"}]}");
            Assert.Equal("4000", (string)data["NWRespCode"]);
            Assert.Equal("处理失败：" + Unreachable(), (string)data["NWErrMsg"]);
        }

        [Fact]
        public void ContractWithoutCustomerIsRefused()
        {
            // This is the same 4000 code as a failed save; only the message tells a missing
            // customer apart from a database failure.
            JObject data = Post("12083", "{\"HouseID\":3,\"ContractDate\":\"2024-03-01\",\"CustomerInfoList\":[],\"ChargeInfoList\":[]}");
            Assert.Equal("4000", (string)data["NWRespCode"]);
            Assert.Equal("处理失败：客户信息不能为空", (string)data["NWErrMsg"]);
        }

        [Fact]
        public void ContractDetailReportsTheFailedRead()
        {
            JObject data = Post("12048", "{\"ID\":5}");
            Assert.Equal("4000", (string)data["NWRespCode"]);
            Assert.Equal("处理失败：" + Unreachable(), (string)data["NWErrMsg"]);
        }

        [Fact]
        public void HouseBusinessReportsTheFailedRead()
        {
            JObject data = Post("12099", "{\"HouseID\":3}");
            Assert.Equal("4000", (string)data["NWRespCode"]);
            Assert.Equal("处理失败：" + Unreachable(), (string)data["NWErrMsg"]);
        }

        [Fact]
        public void HouseViewCountReachesTheDatabase()
        {
            JObject data = Post("12041", "{\"HouseID\":3}");
            // Here the database's own FailureCode is passed on unchanged as NWRespCode, instead of
            // a fixed handler code.
            Assert.Equal(COSystemLib.DataSource.FailureCode.ToString(), (string)data["NWRespCode"]);
        }

        [Fact]
        public void PrecinctRankReachesItsProcedure()
        {
            // The failed procedure answers a generic failure message and an empty Record array,
            // rather than a missing one.
            JObject data = Post("12014", "{\"PrecinctID\":3}");
            Assert.Equal("处理失败！", (string)data["NWErrMsg"]);
            Assert.Empty(data["Record"]);
        }

        [Fact]
        public void PrecinctRankThatCannotBeReadKeepsTheFailureCode()
        {
            // The same request as the test above, pinned on its response code 4000.
            Assert.Equal("4000", (string)Post("12014", "{\"PrecinctID\":3}")["NWRespCode"]);
        }

        [Fact]
        public void ClueAnalysisOfAnUnknownKindIsRefused()
        {
            // The request carries no statistic kind besides PrecinctID, so it is refused as an
            // invalid statistic type.
            JObject data = Post("12055", "{\"PrecinctID\":3}");
            Assert.Equal("处理失败，原因：无效统计类型", (string)data["NWErrMsg"]);
        }

        [Fact]
        public void RoomStatusIsNamedByItsHighestFlag()
        {
            SalesMapDao dao = new SalesMapDao();
            // The status string is read as flags by position. Here positions 0, 4 and 7 are set
            // and position 7 decides. Clearing position 7 leaves position 4 to decide, position 0
            // alone gives unsold, and a clear position 0 gives not for sale yet.
            Assert.Equal("销控", dao.ToRoomStatus("1000100100"));
            Assert.Equal("签约", dao.ToRoomStatus("1000100000"));
            Assert.Equal("未售", dao.ToRoomStatus("1000000000"));
            Assert.Equal("暂不可售", dao.ToRoomStatus("0000000000"));
            // An empty string yields an empty name instead of throwing.
            Assert.Equal("", dao.ToRoomStatus(""));
        }
    }
}
