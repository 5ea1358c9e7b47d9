/*
 * Drives charging, meter, house, car-park and push code two ways: through the mobile API by method
 * name and JSON text, and by calling ChargeBll and the WyglClass classes directly. xUnit builds a
 * new instance per test, so each test gets its own MobileApi, and Dispose releases it afterwards.
 * Answers are read as NWRespCode and NWErrMsg, with a Record entry per item for batch methods.
 * DbLog.FailedSql, imported statically, runs an action and returns text holding the SQL it sent,
 * which the push and car-park tests compare with expected statements.
 */
using System;
using System.IO;
using System.Web;
using System.Web.SessionState;
using COSystemLib.Base;
using Newtonsoft.Json.Linq;
using SydeBex.BLL.Charge;
using SydeBex.Entity.Charge;
using Xunit;
using static Enterprise.Tests.DbLog;

namespace Enterprise.Tests
{
    /// <summary>
    /// 018: charging in the mobile API (Package.ChargeBills, .ChargeSync and the ChargeBll members of .QingdaoCharges and _Charge), the meter,
    /// house and car-park work of 020 and the pushes to outside platforms. No SQL Server and no platform runs here.
    /// </summary>
    public class SydeBexChargeMobileTests : IDisposable
    {
        private readonly MobileApi api = new MobileApi();

        public void Dispose()
        {
            api.Dispose();
        }

        private JToken Call(string method, string data)
        {
            // Returns only the Data member of the API's answer, which holds NWRespCode, NWErrMsg
            // and Record.
            return api.Call(method, data)["Data"];
        }

        [Fact]
        public void ChargeNoticeIsRecordedThroughTheMobileApiAndAnswersTheFailedConnection()
        {
            // Answers 4000 with an error message that begins with the failure prefix.
            JToken data = Call("SaveChargeNotice", "{\"PrecinctID\":3,\"HouseIDs\":\"11,12\",\"CustomerID\":5,\"CustomerPhone\":\"13800000000\",\"ChargeSum\":120.5,\"NoticeType\":1}");
            Assert.Equal("4000", (string)data["NWRespCode"]);
            Assert.StartsWith("处理失败：", (string)data["NWErrMsg"]);
        }

        [Fact]
        public void BillInputAgainWithoutPaymentIDsIsRefused()
        {
            // A DzIDs value of a single space counts as empty and is refused with 4000.
            JToken data = Call("BillInputAgain", "{\"DzIDs\":\" \"}");
            Assert.Equal("4000", (string)data["NWRespCode"]);
            Assert.Contains("交账缴费ID不能为空", (string)data["NWErrMsg"]);
        }

        [Fact]
        public void BillTitleIsSavedForTheCustomerButAnEmptyTitleIsRefused()
        {
            // The first call gets past the title check and fails at the database with 4000; the
            // second has an empty title and is refused by that check.
            Assert.Equal("4000", (string)Call("SaveBillTitle", "{\"CustomerID\":5,\"BillTitle\":\"Acme Ltd\",\"CustomerTaxCode\":\"91350100\"}")["NWRespCode"]);
            Assert.Contains("发票抬头不能为空", (string)Call("SaveBillTitle", "{\"CustomerID\":5,\"BillTitle\":\"\"}")["NWErrMsg"]);
        }

        [Fact]
        public void ArrearsAndTemporaryPaymentsReachTheirProcedures()
        {
            // Both searches pass their inputs to their procedures and answer 4000 on the failed
            // connection.
            Assert.Equal("4000", new ChargeBll().ReceivablesSearch(new ReceivablesSearchEntity { ChargeMonth = "2026-05" }).NWRespCode);
            Assert.Equal("4000", new ChargeBll().ChargeTemporaryPaymentSearch(new QueryChargePaymentTempSearch { HouseID = 11, CustomerID = 5, StartDate = "2026-01-01", EndDate = "2026-06-30" }).NWRespCode);
        }

        [Fact]
        public void AllinpayPreOrderAnswersThatThePrecinctHasNoPaymentSettings()
        {
            // Precinct P1 has no payment settings that can be read, so the pre-order answers 4000
            // with a message naming P1.
            var answer = new ChargeBll().AllinpayPreCreate_QW(new AllinpayPreCreateEntity { PrecinctShortName = "P1", Paytype = "W01", OrderNo = "T1", Trxamt = "100" }, 0);
            Assert.Equal("4000", answer.NWRespCode);
            Assert.Contains("支付参数未配置[P1]", answer.NWErrMsg);
        }

        [Fact]
        public void AiPayPreOrderFailsWhenItsGatewayCannotBeReached()
        {
            // Answers 4000 with an empty Record when the gateway call fails.
            var answer = new ChargeBll().AiPayPreCreate_YT(new AiPayPreCreateAuthEntity { mchnt_order_no = "T1", order_amt = "100" }, 0);
            Assert.Equal("4000", answer.NWRespCode);
            Assert.Empty(answer.Record);
        }

        [Fact]
        public void WapQrCodeGivesThePayPageOfTheHouseAndRefusesNoHouse()
        {
            var answer = new ChargeBll().WapQrCode(new WapQrCodeRequest { HouseID = "11", CustomerID = "5", CustomerName = "Li Lei" });
            // House 11, customer 5 and the name "Li Lei" become query parameters after a fixed
            // local base address, with the space encoded as '+' and DBID left empty. The same
            // request without HouseID answers 4000.
            Assert.Equal("http://127.0.0.1:8080/WapPay?HouseID=11&CustomerID=5&CustomerName=Li+Lei&DBID=", Assert.IsType<WapQrCodeResponse>(Assert.Single(answer.Record)).qrCodeUrl);
            Assert.Equal("4000", new ChargeBll().WapQrCode(new WapQrCodeRequest { CustomerID = "5" }).NWRespCode);
        }

        [Fact]
        public void PaymentCancelReachesItsProcedureAndGivesItsFailure()
        {
            var answer = new ChargeBll().ChargePayCancel(new ChargeCancelEntity { ContractNo = "C1" }, 7);
            Assert.Equal("4000", answer.NWRespCode);
            // The message must differ from the bare failure prefix, so it carries more than the
            // prefix alone.
            Assert.NotEqual("处理失败：", answer.NWErrMsg);
        }

        [Fact]
        public void ExternalChargeDetailWithAStandardNotFoundIsRefused()
        {
            var answer = new ChargeBll().ChargeDetailAdd(new ChargeDetailAddRequest { HouseID = "11", ChargeName = "物业费", CustomerID = "5", Amount = 80m });
            Assert.Equal("4000", answer.NWRespCode);
            Assert.Contains("收费标准[物业费]不存在", answer.NWErrMsg);
        }

        [Fact]
        public void NcBillStatesAreAnsweredOneByOne()
        {
            // One JSON item per bill. Each Record echoes its DocNo with State 0, and the overall
            // code is 4000.
            JToken data = Call("UpdateNcBillState", "[{\"DocNo\":\"D1\",\"BillType\":\"F2\",\"State\":\"1\"}]");
            Assert.Equal("4000", (string)data["NWRespCode"]);
            Assert.Equal("D1", (string)data["Record"][0]["DocNo"]);
            Assert.Equal(0, (int)data["Record"][0]["State"]);
        }

        [Fact]
        public void MeterChangeThroughTheMobileApiReportsEachMeterAndRefusesText()
        {
            // A JSON array gives -100 overall, with each meter's Key and RetCode -1. Plain text in
            // place of JSON gives one Record whose RetMsg reports the format error.
            JToken data = Call("MeterChange", "[{\"MeterID\":\"W-1\",\"BaseDegree\":12.5}]");
            Assert.Equal("-100", (string)data["NWRespCode"]);
            Assert.Equal("W-1", (string)data["Record"][0]["Key"]);
            Assert.Equal("-1", (string)data["Record"][0]["RetCode"]);
            Assert.Contains("数据格式错误", (string)Call("MeterChange", "W-1=12.5")["Record"][0]["RetMsg"]);
        }

        [Fact]
        public void MeterAddRefusesAMeterWithoutItsHouseAndReadingsAreNotSyncedWithoutThePlatform()
        {
            // A meter without a house ID gives a single result with RetCode -1 and the
            // missing-fields message; SyncMeterData gives false when no platform answers.
            WyglClass.Charge.SyncResult result = Assert.Single(new WyglClass.Charge.MeterSync().MeterAdd("[{\"MeterID\":\"W-1\"}]"));
            Assert.Equal("-1", result.RetCode);
            Assert.Contains("房间ID和表号不能为空", result.RetMsg);
            Assert.False(new WyglClass.Charge.MeterSync().SyncMeterData());
        }

        [Fact]
        public void HouseSyncRefusesARoomWithoutItsCodeAndSavesTheOthers()
        {
            // The first room has no housecode and is refused with its message. The second is keyed
            // by A-101 and gets -1 at the save, and the overall code is -100.
            JToken data = Call("HouseSyncLS", "[{\"housename\":\"101\"},{\"housecode\":\"A-101\",\"housename\":\"101\",\"recearea\":\"88.5\"}]");
            Assert.Equal("-100", (string)data["NWRespCode"]);
            Assert.Contains("房产编码不能为空", (string)data["Record"][0]["RetMsg"]);
            Assert.Equal("A-101", (string)data["Record"][1]["Key"]);
            Assert.Equal("-1", (string)data["Record"][1]["RetCode"]);
        }

        [Fact]
        public void PushesToTheErpIotAndFinancePlatformsReadTheirRecordsAndLogWhenThePlatformFails()
        {
            // Each push returns an empty string, and the captured text includes both the read of
            // its records and the failure text it logs.
            string sql = FailedSql(() => Assert.Equal("", new WyglClass.Charge.ChargeDao().PushChargeDetailToERP("5,6", 0, null)));
            Assert.Contains("select * from Wygl_Charge_ChargePayment with(nolock) where ID IN (SELECT F1 FROM dbo.f_splitstr(@IDs, ','))", sql);
            Assert.Contains("推送账房ERP失败：", sql);
            sql = FailedSql(() => Assert.Equal("", new WyglClass.Charge.ChargeDao().PushToCounpHouseERP(1, "3", "0350", "00012345")));
            Assert.Contains("select * from Bill_BillUsed with(nolock) where BillNum=@BillNum and BillCode=@BillCode", sql);
            Assert.Contains("推送账房ERP失败：", sql);
            Assert.Contains("推送IOT失败：", FailedSql(() => Assert.Equal("", new ChargeBll().PushIOT("5,6", "0350", "00012345", 7, ""))));
            string answer = null;
            sql = FailedSql(() => answer = new WyglClass.Charge.PushBillHH().PushReceipt("BX-1"));
            Assert.Equal("select * from Wygl_Charge_VoucherBudget_VerHH with(nolock) where Number=@Number", sql);
            // The expected summary comes from running select 1 through DataSource.Query on the
            // same unreachable connection. The answer is therefore 0| followed by the connection
            // failure's own text.
            Assert.Equal("0|" + COSystemLib.DataSource.Query("select 1", null, new System.Data.DataTable()).Summary, answer);
        }

        [Fact]
        public void MallShoppingDetailReachesTheDatabase()
        {
            // Every argument after the first is passed as a string; the insert is reached and
            // returns the failure code.
            ReturnCode rc = new ChargeBll().InsertShoppingDetail(9, "Supplier", "2026-05-01", "GC1", "G1", "Tea", "S1", "2", "10", "20", "4", "2", "8", "16", "O1", "2026-05-02");
            Assert.Equal(COSystemLib.DataSource.FailureCode, rc.Code);
        }

        [Fact]
        public void CarParkOrderIsRecordedAndReadBackAndAFailedPaidNoticeIsLogged()
        {
            WyglClass.ParingCloud.ParkingCloud cloud = new WyglClass.ParingCloud.ParkingCloud();
            // The captured text begins with the insert of the order and ends with the select that
            // reads it back by OrderNo.
            string sql = FailedSql(() => cloud.SaveParkingCloud("P1", "A12345", 1767225600, 15m, 3));
            Assert.StartsWith("insert into Wygl_Charge_ParkingCloudDH(OrderNo,CarNum,InParkTime,ReceivableMoney,HouseID) values(@OrderNo,@CarNum,@InParkTime,@ReceivableMoney,@HouseID)", sql);
            Assert.EndsWith("select OrderNo,CarNum,InParkTime,ReceivableMoney,HouseID from Wygl_Charge_ParkingCloudDH where OrderNo=@OrderNo", sql);
            // A failed paid notice for order P1 writes an entry through the operation-log insert.
            Assert.Equal("insert into System_OperationLog (UserID, Summary, OperatorDate, IP, TypeID) values (@UserID, @Summary, getdate(), @IP, @TypeID)", FailedSql(() => cloud.NotifyOrderStatusToParking("P1")));
        }
    }
}
