/*
 * Sends store-house NWCodes through MobileApi with the seeded token and keeps only the answer's
 * Response; a few business classes and entities are also called directly. Every database read and
 * write fails here. List requests are therefore checked for an empty Record and their total count,
 * saves and bill checks for their failure codes, and inputs that need no lookup for an empty
 * answer. Several filters carry an apostrophe, as in O'Brien, so those requests must reach the
 * database and come back empty rather than throw while their query text is built.
 */
using System;
using System.IO;
using System.Web;
using System.Web.SessionState;
using COSystemLib.Base;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>
    /// 018: the mobile store-house NWCodes of Package.StoreHouse (material in/out bills, apply bills, stock) over
    /// StoreHouseBillBll, StoreHouseBillDetailBll and MaterialBalanceBll, sent through Package.DealRequest with a
    /// seeded token; InventoryBll and the mall's stock-in message. No SQL Server runs here.
    /// </summary>
    public class SydeBexStorageTests : IDisposable
    {
        private readonly MobileApi api = new MobileApi();

        public void Dispose()
        {
            api.Dispose();
        }

        /// <summary>
        /// The NWCode sent through Package.DealRequest with a seeded token; the answer's Response.
        /// </summary>
        private static JObject Post(string nwCode, string data)
        {
            // Each call makes and disposes its own MobileApi, so the answer is taken before
            // disposal and tests read Data.* straight off the Response object.
            using (MobileApi api = new MobileApi())
            {
                return (JObject)api.Post(nwCode, data).SelectToken("Response");
            }
        }

        [Fact]
        public void OutBillCheckOfSeveralBillsCountsEachFailure()
        {
            // IDs names two bills and both fail, so the reply is -1000 and the message counts 2
            // failed bill numbers.
            JObject response = Post("6000326", "{\"IDs\":\"5,6\",\"CheckType\":1}");
            Assert.Equal("-1000", (string)response.SelectToken("Data.NWRespCode"));
            Assert.Equal("操作失败了2条单据号！", (string)response.SelectToken("Data.NWErrMsg"));
        }

        [Fact]
        public void InBillListOfAnUnreadableDatabaseIsEmpty()
        {
            // Page 2 of 10 with an apostrophe in KeyWord must still build a runnable query and
            // answer an empty Record.
            JObject response = Post("6000306", "{\"StoreHouseID\":3,\"KeyWord\":\"O'Brien\",\"PageSize\":10,\"PageIndex\":2}");
            Assert.Empty((JArray)response.SelectToken("Data.Record"));
            // QueryCount answers -1 when its count query returns no row.
            Assert.Equal(-1, (int)response.SelectToken("Data.TotalRecordCount"));
        }

        [Fact]
        public void ApplyBillSaveReportsTheFailedConnection()
        {
            // One detail line of amount 2 at price 1.5 passes the checks, reaches the database and
            // answers FailureCode.
            JObject response = Post("6000332", "{\"StoreHouseID\":3,\"DrawUserID\":7,\"InOutOpdate\":\"2026-12-01\",\"MaterialDetail\":[{\"MaterialCode\":\"M1\",\"Amount\":2,\"Price\":1.5,\"Balance\":3}]}");
            Assert.Equal(COSystemLib.DataSource.FailureCode.ToString(), (string)response.SelectToken("Data.NWRespCode"));
        }

        [Fact]
        public void BatchesOfNoAmountAreNotLookedUp()
        {
            // Amount 0 asks for no batches, so Record is empty.
            JObject response = Post("6000110", "{\"MaterialID\":\"4\",\"StoreHouseID\":3,\"Amount\":0}");
            Assert.Empty((JArray)response.SelectToken("Data.Record"));
        }

        [Fact]
        public void StockMaterialOfNoIdIsEmpty()
        {
            // ID 0 is answered with an empty Record.
            JObject response = Post("6000201", "{\"ID\":0}");
            Assert.Empty((JArray)response.SelectToken("Data.Record"));
        }

        [Fact]
        public void StoreHouseAndApplyBillListsTakeAQuotedFilterToTheDatabase()
        {
            // With apostrophes in both code and name, the list still answers 0000 with an empty
            // Record.
            JObject houses = Post("6000101", "{\"StoreHouseCode\":\"A'1\",\"StoreHouseName\":\"O'Brien\"}");
            Assert.Equal("0000", (string)houses.SelectToken("Data.NWRespCode"));
            Assert.Empty((JArray)houses.SelectToken("Data.Record"));
            JObject bills = Post("6000330", "{\"StoreHouseID\":3,\"IsCheck\":\"1\",\"BeginDate\":\"2026-01-01\",\"KeyWord\":\"O'Brien\",\"PageIndex\":1,\"PageSize\":10}");
            Assert.Empty((JArray)bills.SelectToken("Data.Record"));
            // Unlike 6000306, this list's count comes back 0 when the database cannot be read.
            Assert.Equal(0, (int)bills.SelectToken("Data.TotalRecordCount"));
        }

        [Fact]
        public void AMallStockInBillMessageFailsWhenTheMallCannotBeReached()
        {
            SydeBex.Entity.StorageEntity.StoreHouseBillMsgBody body = new SydeBex.Entity.StorageEntity.StoreHouseBillMsgBody();
            body.Id = 7;
            body.DataCode = "RK7";
            // A stock-in message for bill 7, code RK7, fails with -100 and a message saying no
            // mall platform is reachable.
            SydeBex.ResponseData response = new SydeBex.BLL.StorageBll.StoreHouseBillBll().ReceiveThirdBillMessage(body);
            Assert.Equal("-100", response.NWRespCode);
            Assert.Contains("No mall platform is reachable", response.NWErrMsg);
        }

        [Fact]
        public void AReadArrivalBillKeepsItsUpdateTimeAndUser()
        {
            WyglClass.StoreHouse.Model.ArrivalBillEntity stored = new WyglClass.StoreHouse.Model.ArrivalBillEntity();
            stored.ID = 5;
            stored.UpdateDateTime = new DateTime(2026, 12, 1, 9, 30, 0);
            stored.UpdateUserID = 7;
            stored.DetailList = new System.Collections.Generic.List<WyglClass.StoreHouse.Model.ArrivalBillDetailEntity>();
            SydeBex.Entity.StoreHouse.ArrivalBillE bill = new SydeBex.Entity.StoreHouse.ArrivalBillE();
            // Read copies from the stored entity, with DetailList set to an empty list first. The
            // asserts hold that UpdateDateTime and UpdateUserID carry over unchanged.
            bill.Read(stored);
            Assert.Equal(new DateTime(2026, 12, 1, 9, 30, 0), bill.UpdateDateTime);
            Assert.Equal(7, bill.UpdateUserID);
        }

        [Fact]
        public void TheStockCountPlansOfAnUnreadableDatabaseAreEmpty()
        {
            SydeBex.Entity.StoreHouseE.MobileQueryPlanE query = new SydeBex.Entity.StoreHouseE.MobileQueryPlanE();
            query.PageIndex = 1;
            query.PageSize = 10;
            query.StoreHouseId = 3;
            query.PlanName = "O'Brien";
            // Page 1 of 10 for store-house 3, with an apostrophe in PlanName, gives an empty list
            // rather than an exception.
            Assert.Empty(new SydeBex.BLL.StoreHouse.InventoryBll().GetInventoryPlanList(query));
        }
    }
}
