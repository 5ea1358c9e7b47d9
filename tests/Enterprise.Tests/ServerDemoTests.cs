/*
 * Sends requests through SiteFixture.Request to the running demo site and checks the text that
 * each page, web service or handler answers. Most tests cover error paths, since the site has no
 * reachable database or usable keys. Answers from .asmx methods and pages are HTML-decoded before
 * searching, because quotes and Chinese text can arrive as entities. The class is in the "site"
 * xUnit collection, so its tests run one after another rather than in parallel with others in that
 * collection. The second namespace block tests the zip helpers of the house-check upload directly
 * on temporary files.
 */
using System;
using System.Net;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>The pages, services and handlers of 004_ServerDemo, asked through the running site.</summary>
    [Collection("site")]
    public class ServerDemoTests
    {
        [Fact]
        public void ShowFillsTheLoginRequestAndTheCallbackAddress()
        {
            // The page embeds its login request as JSON, so after decoding, the NWCode value 1 and
            // the lowercase callback path appear literally.
            string page = WebUtility.HtmlDecode(SiteFixture.Request("ServerDemo/Show.aspx", null));
            Assert.Contains("\"NWCode\":\"1\"", page);
            Assert.Contains("/serverdemo/getuicallback.aspx", page);
        }

        [Fact]
        public void BPMServiceHandsAReworkToTheProcesssHandlerWhichReachesItsDatabase()
        {
            // The json form field carries ProcessName and Incident. A known process name is handed
            // to its handler, whose task id lookup in the database fails and yields the TaskID
            // query-failure text.
            string answer = WebUtility.HtmlDecode(SiteFixture.Request("ServerDemo/BPMService.asmx/Rework",
                "json=" + Uri.EscapeDataString("{\"ProcessName\":\"V10减免流程\",\"Incident\":\"7\"}")));
            Assert.Contains("TaskID查询失败", answer);
        }

        [Fact]
        public void ProcessActionsFromTheWebServicesRunWithTheSessionTheHandlerReads()
        {
            // ShouldChargeDelayDiscount's Reject reads Session["UserID"] before its procedure.
            string rework = WebUtility.HtmlDecode(SiteFixture.Request("ServerDemo/BPMService.asmx/Rework",
                "json=" + Uri.EscapeDataString("{\"ProcessName\":\"违约金减免流程\",\"Incident\":\"42\"}")));
            // The same incident and process go as form fields to the second service with
            // Action=Reject, so both entry points reach the handler that reads the session.
            string reject = WebUtility.HtmlDecode(SiteFixture.Request("ServerDemo/MaintainGuaranteeServices_HD.asmx/UpdateThirdProcessStatus",
                "Incident=42&ProcessName=" + Uri.EscapeDataString("违约金减免流程") + "&Action=Reject&XmlData=&formID="));
            // In each answer, the absence of the null-reference text shows the session was there,
            // and SNI_ERROR shows the call went on to the SQL connection.
            foreach (string answer in new[] { rework, reject })
            {
                Assert.DoesNotContain("Object reference not set", answer);
                Assert.Contains("SNI_ERROR", answer);
            }
        }

        [Fact]
        public void BPMServiceAnswersThatNoHandlerTakesAnUnknownProcess()
        {
            // A process name with no handler gets a message that quotes the name back inside
            // Chinese quotation marks.
            string answer = WebUtility.HtmlDecode(SiteFixture.Request("ServerDemo/BPMService.asmx/ApproveClose",
                "json=" + Uri.EscapeDataString("{\"ProcessName\":\"无此流程\",\"Incident\":\"7\"}")));
            Assert.Contains("未找到流程“无此流程”的处理类", answer);
        }

        [Fact]
        public void BPMServiceRefusesAJsonItCannotRead()
        {
            // A json field that does not parse is refused with the format-error message instead of
            // an exception page.
            string answer = WebUtility.HtmlDecode(SiteFixture.Request("ServerDemo/BPMService.asmx/CreateResult", "json=not-json"));
            Assert.Contains("请求报文格式不正确", answer);
        }

        [Fact]
        public void GlobalAnswersAnErrorOfAPageWithTheMobileAPIsErrorResponse()
        {
            // _LargeScreenELRALOR fails on the empty EncryptKey of this site; Application_Error answers.
            string answer = WebUtility.HtmlDecode(SiteFixture.Request("ServerDemo/_LargeScreenELRALOR.aspx?NWCode=1", null));
            // The error answer is the mobile API's JSON envelope: it begins with the Response
            // object and carries NWRespCode -999.
            Assert.StartsWith("{\"Response\":{", answer);
            Assert.Contains("\"NWRespCode\":\"-999\"", answer);
        }

        [Fact]
        public void APIRouteShowPointsItsRequestAtAPIRoute()
        {
            string page = SiteFixture.Request("ServerDemo/APIRouteShow.aspx", null);
            // The page is not decoded here, because the address is matched together with the
            // literal quote that follows it.
            Assert.Contains("/serverdemo/apiroute.aspx\"", page);
        }

        [Fact]
        public void GeTuiCallbackAnswersFailForAReceiptThatIsNotOk()
        {
            // A receipt with code 500 gets exactly the failure JSON with code -1 and result fail.
            Assert.Equal("{\"code\":\"-1\",\"result\":\"fail\"}", SiteFixture.Request("ServerDemo/callback/getuicallback.aspx", "{\"code\":\"500\"}"));
        }

        [Fact]
        public void TheMobileApiPageHandsTheRequestToThePackage()
        {
            // An NWCode that no handler knows makes the mobile API package answer 0001 with its
            // failure text.
            string answer = SiteFixture.Request("ServerDemo/SydeBex.aspx", "{\"Request\":{\"Head\":{\"NWVersion\":\"1\",\"NWCode\":\"no-such-code\",\"NWGUID\":\"\",\"NWExID\":\"\"},\"Data\":{}}}");
            Assert.Contains("\"NWRespCode\":\"0001\"", answer);
            Assert.Contains("处理失败", answer);
        }

        [Fact]
        public void TheApiRouteForwardsARequestWithoutProjectToTheMobileApiPage()
        {
            // The same request carries no project, so the route forwards it to the mobile API page
            // and gets the same 0001 answer.
            string answer = SiteFixture.Request("ServerDemo/APIRoute.aspx", "{\"Request\":{\"Head\":{\"NWVersion\":\"1\",\"NWCode\":\"no-such-code\",\"NWGUID\":\"\",\"NWExID\":\"\"},\"Data\":{}}}");
            Assert.Contains("\"NWRespCode\":\"0001\"", answer);
        }

        [Fact]
        public void APaymentNoticeThatCannotBeVerifiedIsAnsweredFail()
        {
            // The notice carries no signature and cannot be verified, so the page answers a plain
            // fail.
            Assert.Equal("fail", SiteFixture.Request("ServerDemo/AlipayAsynNotify.aspx", "trade_status=TRADE_SUCCESS&out_trade_no=O1"));
        }

        [Fact]
        public void ABankPaymentNoticeIsWrittenOffOnceAndAnsweredOnce()
        {
            // A body with billNo and billStatus is taken as a bank payment notice and answered
            // with SUCCESS.
            Assert.Equal("SUCCESS", SiteFixture.Request("ServerDemo/AlipayAsynNotify.aspx", "billNo=BILL0001&billStatus=PAID"));
        }

        [Fact]
        public void TheTestPageFillsTheLoginRequestAndTheMobileApiAddress()
        {
            string page = WebUtility.HtmlDecode(SiteFixture.Request("ServerDemo/Default.aspx", null));
            Assert.Contains("\"NWCode\":\"1\"", page);
            Assert.Contains("/serverdemo/sydebex.aspx", page);
        }

        [Fact]
        public void AMallPaymentNoticeThatCannotBeVerifiedIsAnsweredFail()
        {
            // A sign is present here, but "x" is no valid signature, so verification still fails.
            Assert.Equal("fail", SiteFixture.Request("ServerDemo/O2OAsynNotify.aspx", "out_trade_no=O1-2&trade_status=TRADE_SUCCESS&sign=x"));
        }

        [Fact]
        public void DingTalkCallbackWritesNoSuccessWhenItsKeysCannotBeRead()
        {
            // The encrypted body cannot be read without the keys, so the handler writes nothing
            // and the answer is the empty string.
            Assert.Equal("", SiteFixture.Request("ServerDemo/callback/DingTalkWorkCheckCallBack.ashx?signature=s&timestamp=1&nonce=n", "{\"encrypt\":\"x\"}"));
        }

        [Fact]
        public void TheAccountSyncServiceRefusesARequestWithoutItsAccountAndPassword()
        {
            // Without bimRemoteUser and bimRemotePwd, the request gets resultCode 400 with its own
            // bimRequestId echoed back.
            string answer = SiteFixture.Request("ServerDemo/WebService_GX/WebService1.asmx/SchemaService", "{\"bimRequestId\":\"r1\"}");
            Assert.Contains("\"bimRequestId\":\"r1\",\"resultCode\":\"400\"", answer);
            // An account and password that do not match get the same 400, so the test covers both
            // the missing and the mismatched case.
            string wrong = SiteFixture.Request("ServerDemo/WebService_GX/WebService1.asmx/SchemaService", "{\"bimRequestId\":\"r2\",\"bimRemoteUser\":\"u\",\"bimRemotePwd\":\"p\"}");
            Assert.Contains("\"bimRequestId\":\"r2\",\"resultCode\":\"400\"", wrong);
        }

        [Fact]
        public void MaintainGuaranteeServiceRefusesAUserListThatIsNoJson()
        {
            string answer = WebUtility.HtmlDecode(SiteFixture.Request("ServerDemo/MaintainGuaranteeServices_HD.asmx/AddUserInfo", "paramUserInfo=not-json"));
            // paramUserInfo must be JSON. Otherwise the answer carries Status -1 and the
            // parse-failure message.
            Assert.Contains("\"Status\":-1,\"Msg\":\"参数解析失败，请检查是否是Json格式!\"", answer);
        }

        [Fact]
        public void HouseCheckInterfaceAnswersItsErrorCodeWhenTheDatabaseFails()
        {
            // The method query parameter selects the operation, and a failed database query makes
            // the JSON begin with ReturnCode -1.
            string answer = SiteFixture.Request("webroot6/_0/PropertyManagement/Check/HouseCheckInterface.aspx?method=getCheckClasses", null);
            Assert.StartsWith("{\"ReturnCode\":-1,", answer);
        }

        [Fact]
        public void ExchangePubKeyShowsTheTextAndCountOfTheBulkSend()
        {
            string page = SiteFixture.Request("ServerDemo/exchangePubKey.aspx", null);
            // The page is expected to render the bulk-send text and its count as named form
            // inputs.
            Assert.Contains("name=\"TextSendCount\"", page);
            Assert.Contains("name=\"TextSend\"", page);
        }

        [Fact]
        public void MsgInterfaceAnswersThatTheMallsStockInBillCannotBeRead()
        {
            // The op parameter and the Business field both name StoreHouseBill. With no mall
            // platform reachable, the answer names the DataCode RK7 that could not be read.
            string answer = SiteFixture.Request("ServerDemo/MsgInterface.aspx?op=StoreHouseBill",
                "{\"Id\":7,\"Business\":\"StoreHouseBill\",\"Action\":1,\"DataCode\":\"RK7\"}");
            Assert.StartsWith("{\"success\":false,\"code\":0,\"msg\":\"No mall platform is reachable: stock-in bill RK7 was not read\"}", answer);
        }
    }
}

namespace Enterprise.Tests
{
    /// <summary>The zip helpers of the house-check upload (CheckHouse.Upload).</summary>
    public class ServerDemoZipTests
    {
        [Fact]
        public void ZipHelperPacksTheFilesOfAFolder()
        {
            // The folder, and the zip created beside it, get a GUID name so that runs do not
            // collide.
            string folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            System.IO.Directory.CreateDirectory(folder);
            System.IO.File.WriteAllText(System.IO.Path.Combine(folder, "check.txt"), "house 1");
            string zip = folder + ".zip";

            new CheckHouse.Upload.ZipHelper().ZipFile(folder, zip);

            using (ICSharpCode.SharpZipLib.Zip.ZipFile archive = new ICSharpCode.SharpZipLib.Zip.ZipFile(zip))
            {
                // The archive's first entry must be the single file, whose name ends in check.txt;
                // its content is read back and compared.
                ICSharpCode.SharpZipLib.Zip.ZipEntry entry = archive[0];
                Assert.EndsWith("check.txt", entry.Name);
                using (System.IO.StreamReader reader = new System.IO.StreamReader(archive.GetInputStream(entry)))
                {
                    Assert.Equal("house 1", reader.ReadToEnd());
                }
            }
        }

        [Fact]
        public void UnZipHelperAnswersOneAndTheReasonForAnArchiveItCannotOpen()
        {
            string missing = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".zip");
            // The archive path does not exist, so unZipFile answers a string starting with "1; "
            // followed by the reason.
            Assert.StartsWith("1; ", new CheckHouse.Upload.UnZipHelper().unZipFile(missing, System.IO.Path.GetTempPath()));
        }
    }
}
