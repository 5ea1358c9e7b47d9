/*
 * Tests the WyglClass.Charge classes without a reachable database. Most tests run a method and
 * check either the value it gives on failure or the SQL text DbLog.FailedSql collects while it
 * runs, which shows what would have been sent even though no statement succeeds. Filter strings
 * use "§" between fields and "￡" between a name and its value or between parts of one item. The
 * two nested subclasses expose the protected WhereSql so the built filter text can be read. The
 * signature test needs a matching key pair under Alipay_Private_key and Alipay_Public_key in the
 * test configuration.
 */
using WyglClass.Charge;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>020_WyglClass: charging classes that build on the e-invoice (BillTax) and charge (ChargeDao) work.</summary>
    public class WyglClassChargeTests
    {
        public WyglClassChargeTests()
        {
            // Loopback port 1 with a one-second timeout, so each database call fails quickly.
            COSystemLib.Base.SysConfig.ConnectionString = "Data Source=127.0.0.1,1;Connect Timeout=1";
        }

        [Fact]
        public void HouseChargeStandardAddReachesTheDatabaseAndGivesItsFailure()
        {
            // On the failed insert, add returns DataSource.FailureCode and does not throw.
            Assert.Equal(COSystemLib.DataSource.FailureCode, new ChargeHouse().add("1", "2", "2024-01-01", "note"));
        }

        [Fact]
        public void HouseChargeStandardAddWritesTheHouseChargeAndBeginDate()
        {
            // The insert names the house, the charge, the begin date and the remark, in that
            // order.
            Assert.Contains("([HouseID],[ChargeID],[BeginDate],[Remark])", DbLog.FailedSql(() => new ChargeHouse().add("1", "2", "2024-01-01", "note")));
        }

        [Fact]
        public void DepositListTurnsDateAndBalanceIntoWhereText()
        {
            DepositList list = new DepositList();
            // Two filters: the operator date becomes an upper bound on the add date, and Balance1
            // with value 1 becomes a minimum balance of 0.01.
            list.SetWhereSql("OperatorDate￡2024-01-31§Balance1￡1");
            Assert.Contains("convert(varchar(10),a.AddDate,120)<= '2024-01-31'", list.Where);
            Assert.Contains("a.Balance >= 0.01", list.Where);
        }

        [Fact]
        public void DepositOccurListTakesTheWholeEndDay()
        {
            DepositOccurList list = new DepositOccurList();
            // The end date becomes a strict bound on the next day, so entries at any time on the
            // end day are still included.
            list.SetWhereSql("BeginDate￡2024-01-01§EndDate￡2024-01-31");
            Assert.Contains("a.OperatorDate >= '2024-01-01'", list.Where);
            Assert.Contains("a.OperatorDate < '2024-02-01'", list.Where);
        }

        [Fact]
        public void ParkingMonthlyCardDeleteGivesZeroWhenThePlatformIsUnreachable()
        {
            // Port 1 on localhost is unreachable; MonthlyCarDel answers "0" instead of throwing.
            Assert.Equal("0", new DoyleDao().MonthlyCarDel("token", "P1", "A12345", "http://localhost:1"));
        }

        [Fact]
        public void InvoiceLinkSmsFindsNothingToSendWithoutTheDatabase()
        {
            // Without the database no invoice links are found, and the fixed "-1|" message is
            // returned.
            Assert.Equal("-1|无可发送数据", new BillUseInfoMuitiple("s1", "").SendSmsSydelin("5"));
        }

        [Fact]
        public void ChargeDaoFindsNoPartitionForAPrecinctWithoutTheMainDatabase()
        {
            // 0 means no partition, so charges of that precinct stay on the main database.
            Assert.Equal(0, new ChargeDao().SubDBIDRoute("p1"));
        }

        [Fact]
        public void PrePaymentSaveWithoutAPartitionNumberGoesToTheMainDatabaseAsTheSearchDoes()
        {
            // The two calls differ only in the eleventh argument; both have an empty partition
            // value.
            COSystemLib.Base.ReturnCode main = new ChargeDao().ChargePrePaymentSave(5, 7, 3, 100m, "", "B1", 1, "", "", "", 0, "0");
            COSystemLib.Base.ReturnCode routed = new ChargeDao().ChargePrePaymentSave(5, 7, 3, 100m, "", "B1", 1, "", "", "", 1, "0");
            // Equal summaries show both calls took the same database path.
            Assert.Equal(main.Summary, routed.Summary);
        }

        [Fact]
        public void AlipaySettlementOnTheDefaultDatabaseGoesOnToTheFailureAlert()
        {
            string bankBillNo;
            // The captured SQL includes the query on System_Users, so the failed settlement
            // reaches its alert step.
            string sql = DbLog.FailedSql(() => new ChargeDao().AlipayCharge("", 0, "", 100m, "B1", "2024-01-01", "", 0m, "99", 1, "", "", "0", "", "", "", 0m, out bankBillNo));
            Assert.Contains("from System_Users", sql);
        }

        [Fact]
        public void ABillPurchaseTakesItsTaxFlagAndThenEachDetail()
        {
            // The bill string is master fields joined by "§" followed by one detail whose parts
            // are joined by "￡"; InsertData throws on the database failure, but its SQL is still
            // captured.
            string sql = DbLog.FailedSql(() => Assert.ThrowsAny<System.Exception>(() => new BillBuy().InsertData("B1§2024-01-01§Co§FP01§1§D1￡T1￡0001￡0050￡50", "7")));
            // The master insert ends with the company, the user ID 7 and the flag 1.
            Assert.Contains("'Co', 7,1)", sql);
            // The detail insert takes the new master ID from @MaxID and keeps the number text as
            // given, with the amount 50 unquoted.
            Assert.Contains("(@MaxID, 'D1', 'T1', '0001', '0050', 50)", sql);
        }

        [Fact]
        public void BillTaxFindsNoUncancelledPaymentsWithoutTheDatabase()
        {
            // No payments can be read, so the ID list comes back empty.
            Assert.Equal("", new BillTax().GetChargePaymentID("12,15"));
        }

        [Fact]
        public void InvoiceQueryWithoutAServerGivesTheReason()
        {
            // The failed query is reported through errorMsg and not by an exception.
            Assert.False(string.IsNullOrEmpty(new BillTax().QueryElectricKp("k1", "", "Q1", 1).errorMsg));
        }

        [Fact]
        public void HouseAndResourceNamesOfNoHouseIDsRunNoQuery()
        {
            string sql = DbLog.FailedSql(() =>
            {
                // An empty list and the value "x" both give an empty result.
                Assert.Equal("", new BillTax().GetHouseNameList(""));
                Assert.Equal("", new BillTax().GetResNameList("x"));
            });
            // No query with an empty IN list is built for these inputs.
            Assert.DoesNotContain("IN ()", sql);
        }

        [Fact]
        public void GuoxinInvoiceFailsWhenTheTaxSettingCannotBeRead()
        {
            // Every setting is empty, so the tax setting cannot be found.
            var invoice = new Obtelix.ElecInvoice.InvoiceTorvomex("", "", "", "", "", "", "", "");
            Assert.ThrowsAny<System.Exception>(() => invoice.PostDZFPBillInfo("FP2024010100001", "Title", "1", "", "s1", "", ""));
        }

        [Fact]
        public void BillTypesOfTheUsersRolesGiveAnEmptyListWithoutTheDatabase()
        {
            Assert.Empty(new PaymentInfo().BindBillType().Rows);
        }

        [Fact]
        public void PointsBankCallFailsWhenTheServiceIsUnreachable()
        {
            // Port 1 on localhost refuses the connection, and doRequest lets the WebException
            // through.
            var agent = new ChargeScoreBankAgent("http://localhost:1/api", "app1", "secret");
            Assert.ThrowsAny<System.Net.WebException>(() => agent.doRequest("SCORE_PAY", "{}"));
        }

        [Fact]
        public void PaymentRequestSignatureVerifiesWithThePublicKey()
        {
            string source = "authCode=134567&orderInfo=fee&tradeAmt=100";
            // The signature is made with the configured private key and returned as Base64.
            string sign = ChargePoints.SHA256withRSA2(source, System.Configuration.ConfigurationManager.AppSettings["Alipay_Private_key"]);

            var verifier = Org.BouncyCastle.Security.SignerUtilities.GetSigner("SHA256withRSA");
            // The configured public key is Base64 DER, read with BouncyCastle's PublicKeyFactory.
            verifier.Init(false, Org.BouncyCastle.Security.PublicKeyFactory.CreateKey(System.Convert.FromBase64String(System.Configuration.ConfigurationManager.AppSettings["Alipay_Public_key"])));
            // The text is UTF-8 encoded, so signing must use the same bytes for the check to pass.
            byte[] data = System.Text.Encoding.UTF8.GetBytes(source);
            verifier.BlockUpdate(data, 0, data.Length);
            Assert.True(verifier.VerifySignature(System.Convert.FromBase64String(sign)));
        }

        /// <summary>The deposit list with its where text readable.</summary>
        private class DepositList : ChargeDepositMultipleNew
        {
            /// <summary>
            /// "s1" and "1" are the constructor values every test here uses for these lists.
            /// </summary>
            public DepositList() : base("s1", "1")
            {
            }

            public string Where
            {
                // WhereSql is filled by SetWhereSql, so it must be called before this is read.
                get { return WhereSql; }
            }
        }

        /// <summary>The deposit occurrence list with its where text readable.</summary>
        private class DepositOccurList : DepositOccurDetailMultipleNew
        {
            /// <summary>
            /// Same constructor values as DepositList.
            /// </summary>
            public DepositOccurList() : base("s1", "1")
            {
            }

            public string Where
            {
                get { return WhereSql; }
            }
        }

        [Fact]
        public void DeletingChargeItemsSparesThoseThatChargeStandardsUse()
        {
            // Deleting item 5 fails, but the SQL it built is captured.
            string sql = DbLog.FailedSql(() => new ChargeItem().delAll("5"));
            // The delete excludes items that appear in charge standards, matching by ChargeItemID.
            Assert.Contains("ID NOT IN ( Select ChargeItemID From Wygl_Charge_ChargeStandard Where ChargeItemID IN ('+@ID+') )", sql);
            // The standard's own ID column must not be used for that match.
            Assert.DoesNotContain("Select ID From Wygl_Charge_ChargeStandard", sql);
        }

        [Fact]
        public void ADepositRefundRollsBackItsGuardAndNumbersItsBillForTheDepositsHouse()
        {
            // The refund of deposit 5 throws on the database failure; its batch is still captured.
            string sql = DbLog.FailedSql(() => Assert.ThrowsAny<System.Exception>(() => new ChargeDepositSingle().UpdateBalance("5", "1", "302101", 100m, "", "", "1", "2024-01-01", "", "", "", 0, 0, 0, "")));
            // On the guard check the batch rolls back and returns -1 as the business ID.
            Assert.Contains("BEGIN\r\n    ROLLBACK TRANSACTION\r\n    select -1 BusinessID", sql);
            // The house is looked up from the deposit's own row, so the bill number follows that
            // house.
            Assert.Contains("select @HouseID = HouseID from Wygl_Charge_ChargeDeposit with(nolock) where ID = 5", sql);
        }

        [Fact]
        public void APrepaymentTransferOfTwoItemsIsOneBatchWithOneErrorHandler()
        {
            // Two transfer items, joined by "§", each with four parts joined by "￡".
            string sql = DbLog.FailedSql(() => Assert.ThrowsAny<System.Exception>(() => new ChargePrePaymentSingle().SaveData("1", "2", "3", "4￡5￡6￡10§7￡8￡9￡20", "1")));
            // One error handler and one transaction for both items show the whole transfer is a
            // single batch.
            Assert.Single(System.Text.RegularExpressions.Regex.Matches(sql, "ERROR_HANDLER:"));
            Assert.Single(System.Text.RegularExpressions.Regex.Matches(sql, "begin transaction"));
        }

        [Fact]
        public void AMeterNumberCountsAsTakenWhenItCannotBeChecked()
        {
            // When the check cannot run, the number counts as taken, with a list holding a
            // non-numeric ID and with a plain ID alike.
            Assert.True(new HouseMeter().testMeterID("M1", "1,x"));
            Assert.True(new HouseMeter().testMeterID("M1", "1"));
        }

        [Fact]
        public void MeterWithOnlyAThirdChargeGetsItsThirdSubMeters()
        {
            // The item has a third charge and no second charge, plus a specification.
            string xml = "<Root><Item><MeterID>W{0}</MeterID><MeterTypeID CID=\"1\"/><ChargeID CID=\"3\"/><ChargeID3>7</ChargeID3>"
                + "<Specification>DN20</Specification></Item></Root>";

            string sql = DbLog.FailedSql(() => new HouseMeter().add("5", xml, 0));

            // The Max(ID) select must come before the third sub-meter is named with its "_3"
            // suffix, so the ID is known when that sub-meter is written.
            int count = sql.IndexOf("select @Count1=Max(ID)");
            Assert.True(count >= 0 && count < sql.IndexOf("MeterID+'_3'"));
            // The specification is written as a quoted value.
            Assert.Contains("'DN20'", sql);
        }

        [Fact]
        public void EachBulkAddedMeterKeepsItsOwnSecondCharge()
        {
            // Two items with different meter types, charges and second charges.
            string xml = "<Root><Item><MeterID>W{0}</MeterID><MeterTypeID CID=\"1\"/><ChargeID CID=\"3\"/><ChargeID2>7</ChargeID2></Item>"
                + "<Item><MeterID>E{0}</MeterID><MeterTypeID CID=\"2\"/><ChargeID CID=\"4\"/><ChargeID2>8</ChargeID2></Item></Root>";

            string sql = DbLog.FailedSql(() => new HouseMeter().add("5", xml, 0));

            // The leading number is the item's position, 0 then 1, and each row keeps its own
            // charge and second charge; "{0}" in the meter ID stays as literal text.
            Assert.Contains("values(0,'W{0}','1',3,7,0,", sql);
            Assert.Contains("values(1,'E{0}','2',4,8,0,", sql);
        }

        [Fact]
        public void KftBatchCollectionMakesNoBatchWhenTheBillsCannotBeRead()
        {
            // With no bills readable, the result must not be the success message, and it must not
            // be empty.
            string msg = new ChargeRemittingBank().Batchacp("HouseName￡A1§RemittingBankBeginDate￡2024-01-01");
            Assert.NotEqual("托收单产生成功，请到快付通回盘页面确认后发送托收单", msg);
            Assert.False(string.IsNullOrEmpty(msg));
        }

        [Fact]
        public void AKftBatchThatFailsBeforeItsIDMarksNoOtherBatchAndReportsTheFailure()
        {
            // The batch ID is still 0 when the failure happens, so the status update only touches
            // ID 0.
            Assert.Contains("set KStatus=-1  where ID=0", DbLog.FailedSql(() => new ChargeRemittingBank().Batchacp("HouseName￡A1§RemittingBankBeginDate￡2024-01-01")));
            // Batchacp3 fails the same way and must report it instead of claiming success.
            string msg = new ChargeRemittingBank().Batchacp3("HouseName￡A1§RemittingBankBeginDate￡2024-01-01");
            Assert.DoesNotContain("托收单产生成功", msg);
            Assert.False(string.IsNullOrEmpty(msg));
        }

        [Fact]
        public void AHouseThatCannotBeReadIsNoGarageForTheCommunityPlatform()
        {
            // A house that cannot be read counts as no garage, and its old customer ID is empty.
            Assert.False(new SmartCommunity().IsCarRoom("5"));
            Assert.Equal("", new SmartCommunity().GetOldCustomerID("5"));
        }

        [Fact]
        public void ArrearsWithoutARecentLetterKeepThePrecinctFilter()
        {
            // Precinct 7, with the period and letter options given as strings.
            string sql = DbLog.FailedSql(() => new ChargeSentLetter().GetArrearageChargeDetail_bak("", "", 7, "", "", "", "", "",
                "2024-01-01", "2024-01-31", "", "", "2", "", ""));
            // Arrears qualify when no letter was sent or the last one came before the start of the
            // window.
            Assert.Contains("AND (f.SentDate IS NULL OR f.SentDate < @LastSentStartDate", sql);
        }

        [Fact]
        public void PrePaymentOccurrencePageIsReadWhenTheListIsNotRestarted()
        {
            int total;
            PrePaymentOccurDetailMultipleNew list = new PrePaymentOccurDetailMultipleNew("s1", "1");
            // Record.Exception swallows the failure so the SQL built for the page is still
            // captured.
            string sql = DbLog.FailedSql(() => Record.Exception(() => list.BindDataNew(false, 2, 10, "", out total)));
            // Page 2 with 10 rows per page: from (2-1)*10+1 = 11 to 2*10 = 20.
            Assert.Contains("RowNo BETWEEN 11 AND 20", sql);
        }

        [Fact]
        public void HouseCustomersWithoutAHouseNeedNoHouseTree()
        {
            // With house 0, neither query joins the house tree.
            Assert.DoesNotContain("join cte", DbLog.FailedSql(() => new DummyMeter().queryHouseCustomer(0, "", "1")));
            Assert.DoesNotContain("join cte", DbLog.FailedSql(() => new DummyMeter().queryHouseCusterMeter(0, 3, "")));
        }

        [Fact]
        public void AgentPaymentBulkSendGivesBackTheFailureWhenTheBankCannotBeReached()
        {
            // The bank cannot be reached, and the failure comes back as a non-empty message.
            Assert.False(string.IsNullOrEmpty(new ChargeRemittingBank().AgentPaymentMul("<msg/>", 2)));
        }

        [Fact]
        public void AnApprovalWhoseChargeIsNotMadeLeavesTheChangeUnchecked()
        {
            // Set to true first, so false can only come from DoCheck itself.
            bool done = true;
            string sql = DbLog.FailedSql(() => done = new ShouldChargeModify().DoCheck("5", 1));
            Assert.False(done);
            // The change is never marked checked when the charge was not made.
            Assert.DoesNotContain("Set IsCheck", sql);
        }
    }
}
