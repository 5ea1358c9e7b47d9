/*
 * Runs the 020_WyglClass business classes against a database that cannot be reached. Each test
 * checks one of three things: the failure code a call returns, the exception it throws, or the SQL
 * text it builds. The constructor sets a static connection string that every class under test
 * reads, so no test opens a working connection. Tests that inspect SQL wrap the call in
 * DbLog.FailedSql and assert on the returned string, including the order of its clauses. The
 * remaining tests cover in-memory helpers: the equipment tree, the parking cache and the MD5
 * signature.
 */
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Text;
using WyglClass.Charge;
using WyglClass.Equip;
using WyglClass.Quality;
using WyglClass.StoreHouse;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>020_WyglClass: charging, store house, quality and equipment, through the part's own classes.</summary>
    public class WyglClassTests
    {
        public WyglClassTests()
        {
            // xUnit creates a new instance for each test, so this runs before every test. Port 1
            // with a one-second timeout makes each database call fail quickly instead of hanging.
            COSystemLib.Base.SysConfig.ConnectionString = "Data Source=127.0.0.1,1;Connect Timeout=1";
        }

        [Fact]
        public void ChargeStandardDeleteReachesTheDatabaseAndGivesItsFailure()
        {
            // Unlike most calls here, delete returns the bare failure code rather than a
            // ReturnCode.
            Assert.Equal(COSystemLib.DataSource.FailureCode, new ChargeStandard().delete("12"));
        }

        [Fact]
        public void BillListTurnsTheBoundConditionIntoWhereText()
        {
            BillInfoMultiple list = new BillInfoMultiple("s1", "1", "", "");
            // The three conditions are separated by '§', and each key is separated from its value
            // by '￡'. The asserts trace them: the _l key gives a like with the quote in May'
            // doubled, _e gives an equality on a.ID, and bu_sBillNum_more tests 100 against the
            // d.FromNum to d.ToNum range.
            list.SetWhereSql("a_sBatchName_l￡May'§a_iID_e￡7§bu_sBillNum_more￡100");
            Assert.Contains(" and a.BatchName like '%May''%'", list.WhereSql);
            Assert.Contains(" and a.ID = 7", list.WhereSql);
            Assert.Contains("'100' BETWEEN d.FromNum AND d.ToNum", list.WhereSql);
        }

        [Fact]
        public void BillExportAndBillNumberSearchKeepTheRightsOfTheList()
        {
            BillInfoMultiple list = new BillInfoMultiple("s1", "1", "", "");
            // The export throws on the dead connection, and FailedSql hands back the SQL it
            // attempted. That SQL must not join on the user ID, and it must chain the second
            // bill-number range with a plain " or " instead of a nested group.
            string sql = DbLog.FailedSql(() => Assert.ThrowsAny<System.Exception>(() => list.QueryBillToExcel("bu_sBillNum_more￡100§bu_sBillNum_less￡200")));
            Assert.DoesNotContain("m.UserID = b.UserID", sql);
            Assert.DoesNotContain(" or ( ", sql);
            Assert.Contains(" or '100' BETWEEN d.FromNum AND d.ToNum", sql);
            BillInfoMultiple unfiltered = new BillInfoMultiple("s1", "1", "", "");
            // With both bill-number values empty, the group is still written, opened by 1=1.
            unfiltered.SetWhereSql("bu_sBillNum_more￡§bu_sBillNum_less￡");
            Assert.Contains(" and ( 1=1 ", unfiltered.WhereSql);
        }

        [Fact]
        public void BillListQueryStopsOnTheFailedConnection()
        {
            int total;
            // QueryBill throws on the failed connection rather than returning an empty page.
            Assert.ThrowsAny<System.Exception>(() => new BillInfoMultiple("s1", "1", "", "").QueryBill(1, 20, "", out total));
        }

        [Fact]
        public void ArrivalBillLinesOfAnUnreachableDatabaseAreEmpty()
        {
            // This lookup returns an empty list on the failed connection instead of throwing.
            Assert.Empty(new ArrivalBillDetail().QueryByArrivalBillID(5));
        }

        [Fact]
        public void QualityStandardCountNeedsTheDatabase()
        {
            // The count throws rather than answering zero.
            Assert.ThrowsAny<System.Exception>(() => new QualityCheckStandard().GetByQueryCount(" and a.Status=1"));
        }

        [Fact]
        public void EquipmentTreeHangsRowsUnderTheirParents()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("ID", typeof(int));
            dt.Columns.Add("ParentID", typeof(int));
            dt.Columns.Add("LayerID", typeof(int));
            // The rows form a chain 1 → 2 → 3, where row 1 has parent 0.
            dt.Rows.Add(1, 0, 1);
            dt.Rows.Add(2, 1, 2);
            dt.Rows.Add(3, 2, 3);
            Tree tree = new Tree(dt);
            Assert.Equal(2, tree.findParentById(3).ID);
            // Row 1's parent ID 0 matches no row, so no parent is found.
            Assert.Null(tree.findParentById(1));
        }
    

        [Fact]
        public void StoreHouseReturnBillLinesBecomeOneInsert()
        {
            List<WyglClass.StoreHouseNew.Entity.StoreHouseBillDetailE> lines = new List<WyglClass.StoreHouseNew.Entity.StoreHouseBillDetailE>();
            lines.Add(new WyglClass.StoreHouseNew.Entity.StoreHouseBillDetailE { MaterialID = "3", BatchNo = "B'1", Amount = "2", Price = "1.5", Balance = "3", Remark = "r", FromDetialID = "9" });
            // The bill ID 7 leads each values tuple. It is followed by material 3, the batch with
            // its quote doubled, amount 2 and price 1.5.
            string sql = new WyglClass.StoreHouseNew.StoreHouseBill().BackBillDetailAddSql("7", lines);
            Assert.StartsWith("insert into SH_StoreHouseBillDetail(", sql);
            Assert.Contains("(7,3,'B''1',2,1.5,", sql);
            // An empty line list yields an empty string, not a bare insert.
            Assert.Equal("", new WyglClass.StoreHouseNew.StoreHouseBill().BackBillDetailAddSql("7", new List<WyglClass.StoreHouseNew.Entity.StoreHouseBillDetailE>()));
        }

        [Fact]
        public void TenementSaleReachesTheDatabaseAndKeepsNoID()
        {
            Hashtable ht = new Hashtable();
            ht["HouseID"] = "12";
            ht["CustomerID"] = "34";
            Hashtable outht;
            // Add reports the failure through ReturnCode.Code and puts no ID into the output
            // table.
            COSystemLib.Base.ReturnCode rc = new WyglClass.Tenement.Sales().Add(ht, out outht);
            Assert.Equal(COSystemLib.DataSource.FailureCode, rc.Code);
            Assert.False(outht.ContainsKey("ID"));
        }

        [Fact]
        public void TenementIndividualAddKeepsTheUrgentContactAddress()
        {
            // No phone-encryption parameter row is found here; the customer is still added.
            string sql = DbLog.FailedSql(() => Assert.ThrowsAny<System.Exception>(() => new WyglClass.Tenement.CustomerInfo().AddIndividual(
                "张三", "张", "三", "", "1", "", "1", "1990-01-01", "", "", "", "", "", "", "", "", "", "", "", "13800000000", "", "", "", "", "李四", "13900000000",
                "北京路1号", "", "", "", "", "", "", "", "", "", "", "1", "1", "", "")));
            // The urgent contact's phone and address must appear side by side in the values list.
            Assert.Contains("'13900000000','北京路1号'", sql);
        }

        [Fact]
        public void SurveyAnswerDeleteReachesTheDatabase()
        {
            // DeleteSurveyAnswer wraps the failure code in a ReturnCode.
            Assert.Equal(COSystemLib.DataSource.FailureCode, new WyglClass.Survey.SurveyAnswer().DeleteSurveyAnswer(5).Code);
        }

        [Fact]
        public void InsertsWhoseNewIDCannotBeReadAnswerTheFailure()
        {
            long id;
            // When the new identity cannot be read, each insert answers the failure code and
            // leaves id at 0.
            Assert.Equal(COSystemLib.DataSource.FailureCode, new QualityCheckStandard().Insert(new Hashtable { { "Name", "Lobby" } }, out id).Code);
            Assert.Equal(0, id);
            Assert.Equal(COSystemLib.DataSource.FailureCode, new WyglClass.Survey.SurveyAnswer().InsertSurveyAnswer(new Hashtable { { "SurveyID", "3" } }, out id).Code);
            Assert.Equal(COSystemLib.DataSource.FailureCode, new WyglClass.Invest.InvestAnswer().Insert(new Hashtable { { "QuestionID", "5" } }, out id).Code);
            Assert.Equal(COSystemLib.DataSource.FailureCode, new WyglClass.Tenement.CustomerFamily().Insert(new Hashtable(), out id, "").Code);
            Assert.Equal(0, id);
        }

        [Fact]
        public void TenementFamilyPageIsOrderedByTheGivenField()
        {
            int total;
            string sql = DbLog.FailedSql(() => Assert.ThrowsAny<System.Exception>(() => new WyglClass.Tenement.CustomerFamily().GetByQuery(10, 0, "", "A.CustomerName", out total)));
            // The sort field is written verbatim into the row_number ordering of the page query.
            Assert.Contains("row_number()over (order by A.CustomerName)", sql);
        }

        [Fact]
        public void CustomerLinkManCountWithNoPhoneIsZero()
        {
            // count2 gives 0 when the phone argument is empty, even though the database is
            // unreachable.
            Assert.Equal(0, new WyglClass.Tenement.CustomerInfo().count2("1", "李四", "", "张三"));
        }

        [Fact]
        public void ParkingCloudCacheSetReplacesAndGetReads()
        {
            WyglClass.ParingCloud.CacheHelper.Set("wygl-test-key", 1);
            // The second Set overwrites the first under the same key, so Get must return 2.
            WyglClass.ParingCloud.CacheHelper.Set("wygl-test-key", 2);
            Assert.True(WyglClass.ParingCloud.CacheHelper.Exsits("wygl-test-key"));
            Assert.Equal(2, WyglClass.ParingCloud.CacheHelper.Get<int>("wygl-test-key"));
            // Exsits is false for a key that was never set.
            Assert.False(WyglClass.ParingCloud.CacheHelper.Exsits("wygl-no-such-key"));
        }

        [Fact]
        public void BriviDexSignatureIsLowerCaseMd5()
        {
            // The expected value is the well-known MD5 of "abc" in lowercase hexadecimal.
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", WyglClass.House.BriviDexInfo.md5string("abc", Encoding.UTF8));
        }

        [Fact]
        public void BriviDexProductTypeThatCannotBeSavedIsReported()
        {
            // A product type that cannot be saved surfaces as an exception, not as a return code.
            Assert.ThrowsAny<System.Exception>(() => new WyglClass.House.BriviDexInfo().UpdateERP_ProductType("01", "住宅"));
        }

        [Fact]
        public void NewContractLinesTakeTheIdOfTheContractJustInserted()
        {
            WyglClass.StoreHouseNew.Entity.ContractInfo contract = new WyglClass.StoreHouseNew.Entity.ContractInfo { ContractCode = "HT-1" };
            string sql = DbLog.FailedSql(() => new WyglClass.StoreHouseNew.Material().Save(contract, new List<WyglClass.StoreHouseNew.Entity.ContractMaterialE>()));
            // The contract's identity is read with SCOPE_IDENTITY into @ContractID in the same
            // batch, so any lines can refer to it. That statement is present even with no lines.
            Assert.Contains("SELECT @ContractID=SCOPE_IDENTITY()", sql);
        }

        [Fact]
        public void MaterialSavesRollBackWhollyOnAFailedSupplierInsert()
        {
            List<WyglClass.StoreHouseNew.Entity.MaterialPurveyCompany> suppliers = new List<WyglClass.StoreHouseNew.Entity.MaterialPurveyCompany> { new WyglClass.StoreHouseNew.Entity.MaterialPurveyCompany { PurveyID = 3 } };
            WyglClass.StoreHouseNew.Material material = new WyglClass.StoreHouseNew.Material();
            // Both update and add open with SET XACT_ABORT ON and BEGIN TRANSACTION before the
            // material statement. Under SQL Server, a runtime error in the later supplier insert
            // therefore rolls back the material change as well.
            Assert.Contains("SET XACT_ABORT ON \r\nBEGIN TRANSACTION \r\nUpdate SH_Material", DbLog.FailedSql(() => material.Update(new WyglClass.StoreHouseNew.Entity.MaterialE { ID = 5, MaterialCode = "M1" }, suppliers)));
            Assert.Contains("SET XACT_ABORT ON \r\nBEGIN TRANSACTION \r\nINSERT INTO dbo.SH_Material", DbLog.FailedSql(() => material.add(new WyglClass.StoreHouseNew.Entity.MaterialE { MaterialCode = "M1" }, suppliers)));
        }

        [Fact]
        public void TransferBillEditReplacesItsLinesUnderTheBill()
        {
            List<WyglClass.StoreHouseNew.Entity.StoreHouseBillDetailE> lines = new List<WyglClass.StoreHouseNew.Entity.StoreHouseBillDetailE>();
            lines.Add(new WyglClass.StoreHouseNew.Entity.StoreHouseBillDetailE { ID = 11, MaterialID = "3", Amount = "2", Price = "1.5", Balance = "3", FromDetialID = "9" });
            WyglClass.StoreHouseNew.Entity.StoreHouseBillE bill = new WyglClass.StoreHouseNew.Entity.StoreHouseBillE { ID = 5, StoreHouseID = 1, InStoreHouseID = 2, BusinessFlag = "9008" };
            string sql = DbLog.FailedSql(() => new WyglClass.StoreHouseNew.StoreHouseBill().MoveUpdate(bill, lines));
            // The edit deletes every line of bill 5 before inserting the new ones. The new values
            // begin with bill ID 5 and material 3, and the unset BatchNo appears as an empty
            // quoted string.
            Assert.Contains("Delete SH_StoreHouseBillDetail where StoreHouseBillID=5", sql);
            Assert.Contains("(5,1,3,''", sql);
        }

        [Fact]
        public void OutBillEditMovesFreezeOnlyInTheBillsWarehouse()
        {
            List<WyglClass.StoreHouseNew.Entity.StoreHouseBillDetailE> lines = new List<WyglClass.StoreHouseNew.Entity.StoreHouseBillDetailE>();
            lines.Add(new WyglClass.StoreHouseNew.Entity.StoreHouseBillDetailE { MaterialID = "3", BatchNo = "B1", Amount = "2", Price = "1.5", Balance = "3", FromDetialID = "9" });
            WyglClass.StoreHouseNew.Entity.StoreHouseBillE bill = new WyglClass.StoreHouseNew.Entity.StoreHouseBillE { ID = 5, StoreHouseID = 1, DrawUserID = 7 };
            string sql = DbLog.FailedSql(() => new WyglClass.StoreHouseNew.StoreHouseBill().OutSHBillUpdate(bill, lines));
            // Releasing the old freeze is limited to the warehouse stored on bill 5. That release
            // must come before the header update, and the new freeze is matched on price 1.5 in
            // warehouse 1.
            int release = sql.IndexOf("and a.StoreHouseID=(select StoreHouseID from SH_StoreHouseBill where ID=5)");
            Assert.True(release >= 0 && release < sql.IndexOf("update SH_StoreHouseBill set"));
            Assert.Contains("and Price='1.5' and StoreHouseID=1", sql);
        }

        [Fact]
        public void DrawBillDeleteOfSeveralBillsTakesThemAll()
        {
            // The comma list "5,6" goes unchanged into IN clauses for both the bills and their
            // detail lines.
            string sql = DbLog.FailedSql(() => new StoreHouseBill().DelDrawBill("5,6", 4));
            Assert.Contains("b.ID IN(5,6)", sql);
            Assert.Contains("a.StoreHouseBillID IN(5,6)", sql);
        }

        [Fact]
        public void DrawOutBillIsNotSavedWhenTheStockCheckCannotRun()
        {
            string summary = null;
            // addDrawOut gets its stock check's answer through the summary output parameter.
            string sql = DbLog.FailedSql(() => new StoreHouseBill().addDrawOut("D1", true, "2024-05-10", "9005", "3", "0", "7", "7", "1", "7", "7", "",
                new string[0], "", "0", "", "", "", "", "", "", "", out summary));
            // The stock check cannot run, so the bill header insert is never reached.
            Assert.DoesNotContain("INSERT INTO SH_StoreHouseBill(", sql);
        }

        /// <summary>
        /// updateLoss returns the bare failure code. The failure comes from the batch write that
        /// follows the two closing checks.
        /// </summary>
        [Fact]
        public void LossBillUpdatePassesTheMonthClosingChecksAndReportsTheFailedBatch()
        {
            // Neither closing query can be read, so the month counts as open and the previous one as closed.
            Assert.Equal(COSystemLib.DataSource.FailureCode, new StoreHouseBill().updateLoss("5", "L1", "2024-05-10", "3", "7", "7", "2024-05-10 10:00", "", new string[0], "7", ""));
        }
    }
}
