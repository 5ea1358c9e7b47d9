/*
 * Tests charge and billing, quality surveys and some report and asset entities of the mobile API
 * layer against a SQL Server address that cannot be reached. Business calls are checked for how
 * they report failure: a ReturnCode equal to DataSource.FailureCode, or a ResponseData with
 * NWRespCode 4000, an error message and an empty Record. Where the SQL matters, DbLog.FailedSql
 * captures it so that filters and procedure names can be checked. Pure calculations are checked
 * with exact values: rounded rates, mapping codes to names and grouping a DataTable by bill.
 */
using System;
using COSystemLib.Base;
using SydeBex.BLL.Charge;
using SydeBex.BLL.Quality;
using SydeBex.Entity.Charge;
using SydeBex.Entity.Quality;
using SydeBex.Entity.Report;
using SydeBex.Entity.StoreHouseE;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>018: charge and billing, quality surveys, and the report and asset entities of the mobile API.</summary>
    public class SydeBexChargeTests
    {
        public SydeBexChargeTests()
        {
            // Port 1 on the local machine with a one-second timeout, set before each test so that
            // every database call fails quickly.
            SysConfig.ConnectionString = "Data Source=127.0.0.1,1;Connect Timeout=1";
        }

        [Fact]
        public void ChargeDetailSplitReachesItsProcedureAndKeepsTheConnectionMessage()
        {
            // IDs is a comma-separated list of charge detail ids. The period and amount go to the
            // procedure, whose failure comes back in Code and a non-empty Summary.
            ChargeDetailSplitE_Req request = new ChargeDetailSplitE_Req { IDs = "11,12", StartDate = "2026-01-01", EndDate = "2026-06-30", UserID = 7, ChargeSum1 = 120.5m, UsingDBAccess = 0 };
            ReturnCode rc = new ChargeDetail().Split(request);
            Assert.Equal(COSystemLib.DataSource.FailureCode, rc.Code);
            Assert.False(string.IsNullOrEmpty(rc.Summary));
        }

        [Fact]
        public void AlipayChargeWithoutTheDatabaseReturnsTheProcedureCodeAndIssuesNoInvoice()
        {
            QueryAlipayCharge pay = new QueryAlipayCharge { OutTradeNo = "T202612130001", CompanyID = 2, ContractNo = "C1", PayAmount = 88.5m, BillNo = "B1", PayDate = "2026-12-13", ChargeDetailIDList = "5,6", DBID = "0" };
            SydeBex.ResponseData result = new ChargeBll().AlipayCharge(pay);
            // Record must hold exactly one ResultAlipayCharge. Its ReturnCode is the absolute
            // value of FailureCode as text, BillNo is echoed back, and BillNum stays null because
            // no invoice was issued.
            ResultAlipayCharge model = Assert.IsType<ResultAlipayCharge>(Assert.Single(result.Record));
            Assert.Equal(Math.Abs(COSystemLib.DataSource.FailureCode).ToString(), model.ReturnCode);
            Assert.Equal("B1", model.BillNo);
            Assert.Null(model.BillNum);
        }

        [Fact]
        public void BillReversalWithNoPaymentFoundAnswersThatTheOrderHasNoPayments()
        {
            BillInputSaveEntity bill = new BillInputSaveEntity { ChargeDetailIDList = "5,6", IsInputBill = 0, UsingDBAccess = 0, DBID = "0", MainDataCode = "M1" };
            // With no payment rows found for details 5 and 6, the answer is 4000 with the message
            // that the order has no linked payment data.
            SydeBex.ResponseData result = new ChargeBll().BillInputSave(bill);
            Assert.Equal("4000", result.NWRespCode);
            Assert.Contains("该订单在系统中未关联明细缴款数据", result.NWErrMsg);
        }

        [Fact]
        public void ChargeOrderReturnTextReachesItsProcedure()
        {
            ChargeOrderE order = new ChargeOrderE { OrderNo = "P202612130001", ReturnStr = "{\"result\":\"ok\"}" };
            // UpdateReturnStr stores ReturnStr against OrderNo and returns the failed procedure's
            // FailureCode.
            Assert.Equal(COSystemLib.DataSource.FailureCode, new ChargeOrder().UpdateReturnStr(order).Code);
        }

        [Fact]
        public void QualitySurveyObjectIsSentAsXmlAndFindsNoResultWithoutTheDatabase()
        {
            QualitySurveyPlanE_SaveObject survey = new QualitySurveyPlanE_SaveObject { SurveyPlanID = 3, HouseID = 42, CustomerName = "Li", MobilePhone = "13800000000", HouseStatus = 1 };
            // The call reads a result table that the failed insert never produced, so
            // IndexOutOfRangeException escapes.
            Assert.Throws<IndexOutOfRangeException>(() => new QualitySurveyPlan().ObjectInsertByOpUserID(survey, 7));
        }

        [Fact]
        public void RepairPassRatesAreRoundedPercentagesAndZeroWithoutCompletedWork()
        {
            // EquipBugRate is EquipBugCount divided by EquipCompCount, as a percentage rounded to
            // two decimals. So 3/40 gives 7.5, 1/3 gives 33.33, and zero completed work gives 0
            // instead of dividing by zero.
            Assert.Equal(7.5, new BugRateE { EquipBugCount = 3, EquipCompCount = 40 }.EquipBugRate);
            Assert.Equal(33.33, new BugRateE { EquipBugCount = 1, EquipCompCount = 3 }.EquipBugRate);
            Assert.Equal(0, new BugRateE { EquipBugCount = 5, EquipCompCount = 0 }.EquipBugRate);
        }

        [Fact]
        public void FixedAssetBillTypeReadsBackAsTheNameOfItsCode()
        {
            // The BusType setter maps a known code to its name, so 9001 reads back as the purchase
            // stock-in name; an unknown code such as 1 reads back as null.
            Assert.Equal("购置入库", new FixAssetHistoryE { BusType = "9001" }.BusType);
            Assert.Null(new FixAssetHistoryE { BusType = "1" }.BusType);
        }

        [Fact]
        public void PurchaseApprovalHistoryIsEmptyAndNoOpenFlowIsFoundWithoutTheDatabase()
        {
            CGAndBXBll bll = new CGAndBXBll();
            SydeBex.ResponseData history = bll.GetBPMCGAndBXInfo(new CGAndBXInfoEntity { UserAccount = "li", Number = 20261213, Type = 0 });
            // The history query answers 100 with an empty Record, while CheckCGBPM answers false
            // because no open flow can be found.
            Assert.Equal("100", history.NWRespCode);
            Assert.Empty(history.Record);
            Assert.False(bll.CheckCGBPM(20261213));
        }

        [Fact]
        public void DepositOrderReachesItsProcedureAndReportsTheFailedInsert()
        {
            DepositEntity order = new DepositEntity { HouseID = 42, PayAmount = 300m, ContractNo = "C20261213", Detail = new System.Collections.Generic.List<ChargeDepositDetail> { new ChargeDepositDetail { Balance = 300m, ChargeID = 5, Remark = "deposit" } } };
            SydeBex.ResponseData result = new ChargeBll().AddDepositOrder(order);
            Assert.Equal("4000", result.NWRespCode);
            // The failure code appears in square brackets inside NWErrMsg.
            Assert.Contains("[" + COSystemLib.DataSource.FailureCode + "]", result.NWErrMsg);
        }

        [Fact]
        public void DepositOrderOnThePartitionedDatabaseReportsTheFailedInsert()
        {
            // UsingDBAccess 1 with DBID "0" takes the partitioned path but still answers 4000 with
            // the bracketed failure code.
            DepositEntity order = new DepositEntity { HouseID = 42, PayAmount = 300m, ContractNo = "C20261213", UsingDBAccess = 1, DBID = "0", Detail = new System.Collections.Generic.List<ChargeDepositDetail> { new ChargeDepositDetail { Balance = 300m, ChargeID = 5, Remark = "deposit" } } };
            SydeBex.ResponseData result = new ChargeBll().AddDepositOrder(order);
            Assert.Equal("4000", result.NWRespCode);
            Assert.Contains("[" + COSystemLib.DataSource.FailureCode + "]", result.NWErrMsg);
        }

        [Fact]
        public void DepositResultOnThePartitionedSetupWithoutADatabaseIdReadsTheMainDatabase()
        {
            QueryChargeDepositResult query = new QueryChargeDepositResult { HouseID = 42, UsingDBAccess = 1, DBID = "0" };
            // With DBID "0" on the partitioned setup, the call reads
            // Charge_API_ChargeDepositResult on the main database instead of refusing with the
            // project short-name message.
            string sql = DbLog.FailedSql(() => Assert.DoesNotContain("项目简称", new ChargeBll().ChargeResultDeposit(query).NWErrMsg));
            Assert.Contains("Charge_API_ChargeDepositResult", sql);
        }

        [Fact]
        public void DepositSettingOfAHouseEndsInTheFailedQuery()
        {
            SydeBex.ResponseData result = new DepositSettingServer().GetDepositSetting(new WyglClass.Charge.Entity.DepositSettingModel { HouseID = 42, DepositType = "1" });
            // The failed query answers 4000 with an empty Record.
            Assert.Equal("4000", result.NWRespCode);
            Assert.Empty(result.Record);
        }

        [Fact]
        public void DepositSettingFiltersOnTheRequestedDepositType()
        {
            string sql = DbLog.FailedSql(() => new DepositSettingServer().GetDepositSetting(new WyglClass.Charge.Entity.DepositSettingModel { HouseID = 42, DepositType = "2" }));
            // The requested type goes into the SQL as the @DepositType parameter, never as a fixed
            // literal 1.
            Assert.Contains("ds.DepositType = @DepositType", sql);
            Assert.DoesNotContain("ds.DepositType = 1", sql);
        }

        [Fact]
        public void HangingChargesAreGroupedByBillWithTheirBalanceSummed()
        {
            // All columns are untyped strings, so the balances "10.5", "1" and "2" must be parsed
            // as decimals.
            System.Data.DataTable dt = new System.Data.DataTable();
            foreach (string c in new[] { "BillNum", "CustomerID", "CustomerName", "HouseID", "HouseName", "RealDoDate", "UserID", "UserName", "UnEnterAccountBalance", "ID", "ChargeItemID", "ChargeItemName", "CalcStartDate", "CalcEndDate" })
            {
                dt.Columns.Add(c);
            }
            dt.Rows.Add("B1", 1, "c", 2, "h", "2026-01-02", 3, "u", "10.5", 11, 5, "fee", "", "");
            dt.Rows.Add("B2", 1, "c", 2, "h", "2026-01-02", 3, "u", "1", 12, 5, "fee", "", "");
            dt.Rows.Add("B1", 1, "c", 2, "h", "2026-01-02", 3, "u", "2", 13, 6, "water", "", "");
            // Rows group by BillNum in first-seen order: B1 holds rows 11 and 13 with 10.5 + 2 =
            // 12.5, and B2 holds row 12 with 1.
            var groups = new ChargeBll().ChargeHangGroupByBillNum(dt);
            Assert.Equal(2, groups.Count);
            Assert.Equal(12.5m, groups[0].Balance);
            Assert.Equal(2, groups[0].Detail.Count);
        }

        [Fact]
        public void OrderCancelThroughTheChargeDaoAnswersFailureWithoutTheDatabase()
        {
            // On the unpartitioned path the charge dao fails and the answer is 4000.
            var answer = new ChargeBll().ChargeOrderCancel(new ChargeOrderDetailEntity { OrderNo = "O1", DBID = "1", UsingDBAccess = 0 });
            Assert.Equal("4000", answer.NWRespCode);
        }

        [Fact]
        public void EasyPayQrIsRefusedWhenItsSettingsCannotBeRead()
        {
            // The settings for short name p1 cannot be read, so the QR code is refused with 4000.
            var answer = new ChargeBll().EsayPayParseQr(new EsayPayParseQrRequestEntity { PrecinctShortName = "p1" }, 0);
            Assert.Equal("4000", answer.NWRespCode);
        }

        [Fact]
        public void ChargeInfoOfAHouseIsEmptyWhenItsProcedureFails()
        {
            // Unlike the other calls, a failed procedure here still answers 0000, with an empty
            // Record.
            var answer = new ChargeBll().GetChargeInfo(new RequestChargeInfo { HouseID = 5, ChargeIDs = "1,2" });
            Assert.Equal("0000", answer.NWRespCode);
            Assert.Empty(answer.Record);
        }

        [Fact]
        public void FitmentCheckItemSaveReachesItsProcedure()
        {
            // Save reaches its procedure and returns FailureCode in Code.
            Assert.Equal(COSystemLib.DataSource.FailureCode, new SydeBex.BLL.FitmentCheckDetail().Save(new SydeBex.Entity.FitmentCheckDetailE { MasterID = 1, HouseID = 2 }).Code);
        }

        [Fact]
        public void BillQueryOfAnUnknownPartitionIsRefused()
        {
            // DBID "5" names no known partition, so the query is refused with 4000 and a message
            // about the partition database.
            var answer = new ChargeBll().QueryCharge(new QueryChargeEntity { UsingDBAccess = 1, DBID = "5", CustomerName = "Li" });
            Assert.Equal("4000", answer.NWRespCode);
            Assert.Contains("分区数据库", answer.NWErrMsg);
        }

        [Fact]
        public void CarParkFeeOfACarIsRefusedWhenThePlatformCannotBeReached()
        {
            // The unreachable platform gives 4000, an empty Record and a message that names the
            // car number.
            var answer = new ChargeParkingCloudBll().GetCarOrderInfo(new CarOrderEntity { CarNum = "A12345" });
            Assert.Equal("4000", answer.NWRespCode);
            Assert.Contains("A12345", answer.NWErrMsg);
            Assert.Empty(answer.Record);
        }
    }
}
