/*
 * Sends storage request codes through MobileApi and pins what each handler answers when nothing
 * can be read from the database. Three kinds of outcome appear. Some requests are refused by
 * checks made before any query. Some failed reads come back as success with no rows. Some writes
 * pass their checks and then fail with -1000 or -100. Post opens and disposes one MobileApi per
 * request and returns only Response.Data. Two tests also capture the SQL through DbLog.FailedSql
 * to pin the shape of the query.
 */
using Newtonsoft.Json.Linq;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>
    /// 018: the store-house NWCodes of StorageDicInit (buy bills 600035x, returned bills 600045x, stock count
    /// 600046x, stock-in from an apply bill 600036x, assets 6000500-6000513) sent through Package.DealRequest
    /// with a seeded token. No SQL Server runs here.
    /// </summary>
    public class SydeBexStorageCodesTests
    {
        private static JObject Post(string nwCode, string data)
        {
            using (MobileApi api = new MobileApi())
            {
                return (JObject)api.Post(nwCode, data).SelectToken("Response.Data");
            }
        }

        [Fact]
        public void AStorageCodeWithoutATokenIsAskedToLogIn()
        {
            using (MobileApi api = new MobileApi())
            {
                // Unlike Post, this call passes an empty middle argument, and the answer -111 is
                // the login request the test name describes.
                Assert.Equal("-111", (string)api.Post("6000102", "", "{\"ParentID\":0}").SelectToken("Response.Data.NWRespCode"));
            }
        }

        [Fact]
        public void ABuyBillOrItsDetailAskedWithoutIdIsEmpty()
        {
            // An ID of 0 is answered with -1, both for the bill and for its detail.
            Assert.Equal("-1", (string)Post("6000352", "{\"ID\":0,\"BillNo\":\"\"}")["NWRespCode"]);
            Assert.Equal("-1", (string)Post("6000353", "{\"ID\":0}")["NWRespCode"]);
        }

        [Fact]
        public void TheBuyBillPageOfAnUnreadableDatabaseIsEmpty()
        {
            // The apostrophe in KeyWord puts a quote into the filter. The failed read still
            // answers 0000, with an empty page and a zero total.
            JObject data = Post("6000351", "{\"BillNo\":\"\",\"TaksCheckStatus\":\"1\",\"CheckType\":\"1\",\"InStoreHouseStatus\":\"0\",\"KeyWord\":\"O'Brien\",\"PageIndex\":2,\"PageSize\":10}");
            Assert.Equal("0000", (string)data["NWRespCode"]);
            Assert.Empty((JArray)data["Record"]);
            Assert.Equal(0, (int)data["TotalRecordCount"]);
        }

        [Fact]
        public void TheOpenBuyBillFilterCountsEachLinesStockInsOnce()
        {
            // InStoreHouseStatus 0 selects the open-bill filter whose SQL is captured here.
            string sql = DbLog.FailedSql(() => Post("6000351", "{\"BillNo\":\"\",\"TaksCheckStatus\":\"\",\"CheckType\":\"\",\"InStoreHouseStatus\":\"0\",\"KeyWord\":\"\",\"PageIndex\":1,\"PageSize\":10}"));
            // Stock-ins are grouped per MaterialBuyDetailID in a derived table before the join. A
            // bill line with several stock-ins therefore still yields one joined row and is
            // counted once.
            Assert.Contains("GROUP BY MaterialBuyDetailID) mbi ON mbi.MaterialBuyDetailID=mbbd.ID WHERE mbbd.MaterialBuyBillID=a.ID) > 0", sql);
        }

        [Fact]
        public void AReturnedBillCheckOfAnUnknownTypeIsRefused()
        {
            // CheckType 3 is refused with -1000 before any update.
            JObject data = Post("6000454", "{\"IDs\":\"5\",\"CheckType\":3}");
            Assert.Equal("-1000", (string)data["NWRespCode"]);
            Assert.Equal("请检查CheckType！", (string)data["NWErrMsg"]);
        }

        [Fact]
        public void DeletingAReturnedBillReachesItsDatabaseCall()
        {
            // Both IDs reach the delete. Only the presence of the driver's message is checked, not
            // its text.
            JObject data = Post("6000455", "{\"IDs\":\"5,6\"}");
            Assert.Equal("-1000", (string)data["NWRespCode"]);
            Assert.False(string.IsNullOrEmpty((string)data["NWErrMsg"]));
        }

        [Fact]
        public void CountingIsRefusedWhileThePlanIsNotBeingCounted()
        {
            // The plan's status cannot be read, so the plan is not seen as being counted, and the
            // count is refused with -100.
            JObject data = Post("6000463", "{\"ID\":5,\"ActualAmount\":3}");
            Assert.Equal("-100", (string)data["NWRespCode"]);
            Assert.Equal("盘点作业处于非盘点状态，无法进行盘点作业！", (string)data["NWErrMsg"]);
        }

        [Fact]
        public void TheCountPlansAndLinesOfAnUnreadableDatabaseAreEmpty()
        {
            // KeyWord again carries an apostrophe, and the plan page comes back empty with a zero
            // total.
            JObject plans = Post("6000460", "{\"KeyWord\":\"O'Brien\",\"PageIndex\":1,\"PageSize\":10}");
            Assert.Empty((JArray)plans["Record"]);
            Assert.Equal(0, (int)plans["TotalRecordCount"]);
            // No line read: the plan detail answers no list at all.
            Assert.Equal("-1", (string)Post("6000462", "{\"ID\":5,\"MaterialName\":\"O'Brien\",\"PageIndex\":1,\"PageSize\":10}")["NWRespCode"]);
        }

        [Fact]
        public void AStockInFromAnUnreadableApplyBillHasNoLines()
        {
            // Even with nothing read, the reply holds one header record whose List is empty.
            JObject data = Post("6000360", "{\"ID\":5}");
            Assert.Equal(1, (int)data["RecordCount"]);
            Assert.Empty((JArray)data["Record"][0]["List"]);
        }

        [Fact]
        public void EditingAStockInFromAnApplyBillReachesItsDatabaseCall()
        {
            // A full edit with one line reaches the database and passes its FailureCode on as the
            // response code.
            JObject data = Post("6000361", "{\"ID\":9,\"MaterialApplyBuyBillID\":5,\"StoreHouseID\":3,\"InOutOpDateStr\":\"2026-12-01\",\"BillType\":\"9001\",\"List\":[{\"MaterialApplyBuyDetailID\":8,\"MaterialID\":4,\"Amount\":2,\"Price\":1.5,\"Balance\":3}]}");
            Assert.Equal(COSystemLib.DataSource.FailureCode.ToString(), (string)data["NWRespCode"]);
        }

        [Fact]
        public void AnAssetWithoutIdOrCodeIsNotLookedUp()
        {
            // With neither an ID nor a code in the request, the handler answers success with no
            // records.
            JObject data = Post("6000500", "{\"AssetsStatus\":\"1\"}");
            Assert.Equal("0000", (string)data["NWRespCode"]);
            Assert.Empty((JArray)data["Record"]);
        }

        [Fact]
        public void AnApplyApprovalOfAnUnknownStatusIsRefusedAndAKnownOneReachesItsDatabaseCall()
        {
            // Status 9 has no matching approval code and is refused with a message naming it.
            // Status 4 passes that check and fails at the database, with the same -1000.
            JObject refused = Post("6000504", "{\"ID\":5,\"CheckStatus\":9}");
            Assert.Equal("-1000", (string)refused["NWRespCode"]);
            Assert.Equal("未找到相应的审核代码：9", (string)refused["NWErrMsg"]);
            JObject returned = Post("6000504", "{\"ID\":5,\"CheckStatus\":4}");
            Assert.Equal("-1000", (string)returned["NWRespCode"]);
            Assert.False(string.IsNullOrEmpty((string)returned["NWErrMsg"]));
        }

        [Fact]
        public void OnlyASavedOrReturnedApplyCanBeDeleted()
        {
            // CheckStatus is taken from the request, and 2 is refused before the delete.
            JObject data = Post("6000510", "{\"ID\":5,\"CheckStatus\":\"2\"}");
            Assert.Equal("-100", (string)data["NWRespCode"]);
            Assert.Equal("只有状态为保存未提交或者已退回的可以删除！", (string)data["NWErrMsg"]);
        }

        [Fact]
        public void ASavedApplyThatCannotBeDeletedIsNotReportedDeleted()
        {
            // Status 1 passes the delete check, and the failed delete answers -100 rather than
            // success.
            Assert.Equal("-100", (string)Post("6000510", "{\"ID\":5,\"CheckStatus\":\"1\"}")["NWRespCode"]);
        }

        [Fact]
        public void AnApplyThatCannotBeReadIsNotHandedOut()
        {
            // An apply that cannot be read is treated as missing, and nothing is handed out.
            JObject data = Post("6000511", "{\"ID\":5}");
            Assert.Equal("-100", (string)data["NWRespCode"]);
            Assert.Equal("未找到该记录!", (string)data["NWErrMsg"]);
        }

        [Fact]
        public void AReturnWhoseApprovalCannotBeWrittenFails()
        {
            JObject data = null;
            // The approval update returns its affected row count through SELECT @@ROWCOUNT. When
            // the write fails, the handler answers -100 with a generic failure message.
            Assert.Contains("WHERE ID = @ID SELECT @@ROWCOUNT", DbLog.FailedSql(() => data = Post("6000512", "{\"ID\":5,\"CheckStatus\":3}")));
            Assert.Equal("-100", (string)data["NWRespCode"]);
            Assert.Equal("处理失败！", (string)data["NWErrMsg"]);
        }
    }
}
