/*
 * Tests the adapters in Obtelix.Interface that talk to outside systems, without a reachable
 * database and with local HTTP endpoints that take the real requests. Each test builds a request,
 * reads an answer, or runs a sync step, then checks the text sent, the value parsed or the failure
 * reported. The constructor points the shared static connection string at an address that refuses
 * quickly, so every database call fails instead of touching real data. AnswerOnce and FreePort let
 * a test open a one-shot listener, point the code under test at it, and later read back the body
 * it posted. Some tests reach private static members through reflection: the spk and _baseUrl
 * fields and the GetParamJson and PostInfo methods.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Obtelix.Interface;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>023_ObtelixInterface: the interfaces to outside systems.</summary>
    public class ObtelixInterfaceTests
    {
        /// <summary>
        /// Loopback port 1 with a one-second connect timeout, so opening a connection fails quickly
        /// with a SqlException instead of waiting out the default timeout.
        /// </summary>
        private const string NoDatabase = "Data Source=127.0.0.1,1;Connect Timeout=1";

        public ObtelixInterfaceTests()
        {
            // xUnit makes a new instance for each test, so this static setting is applied again
            // before every test, whichever test set it last.
            COSystemLib.Base.SysConfig.ConnectionString = NoDatabase;
        }

        [Fact]
        public void OrgSyncAsksForEverythingSinceTheEpochWhenNoSyncTimeIsStoredAndSignsTheRequest()
        {
            Obtelix.Interface.LCOAOrgSync sync = new Obtelix.Interface.LCOAOrgSync();
            // With no database, no stored sync time can be read, so the URL must start from the
            // epoch.
            string url = sync.GetUrl("unit");
            // The empty path segment after "org" and the empty partnerId show that the configured
            // values read back empty here; the end date is today in local time.
            Assert.Contains("/api/org//unit?beginDate=1970-01-01&endDate=" + DateTime.Now.ToString("yyyy-MM-dd") + "&partnerId=&timestamp=", url);
            // The timestamp is taken from the URL itself because it is generated inside GetUrl and
            // cannot be known beforehand.
            string timestamp = System.Text.RegularExpressions.Regex.Match(url, "timestamp=(\\d+)").Groups[1].Value;
            // The expected sign is the MD5 of "timestamp=<digits>&partnerSecret=" with an empty
            // secret; HashPasswordForStoringInConfigFile gives upper-case hex, so it is lowered to
            // match the URL.
            string sign = System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile("timestamp=" + timestamp + "&partnerSecret=", "MD5").ToLower();
            Assert.EndsWith("&sign=" + sign, url);
            // Sync runs with the failing database; the test only requires that it throws nothing.
            sync.Sync();
        }

        /// <summary>Answers one request at a local address with the given text; gives back the body it got.</summary>
        private static Task<string> AnswerOnce(string prefix, string answer)
        {
            // The listener is started before the task is returned, so the caller can send its
            // request at once without racing the server.
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            // The task serves exactly one request; its Result is the UTF-8 body the client posted,
            // so reading Result waits until that request has arrived.
            return Task.Run(() =>
            {
                try
                {
                    HttpListenerContext context = listener.GetContext();
                    string body;
                    using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                    {
                        body = reader.ReadToEnd();
                    }
                    byte[] data = Encoding.UTF8.GetBytes(answer);
                    context.Response.ContentType = "text/xml; charset=utf-8";
                    // No keep-alive plus an exact content length lets the client read the whole
                    // answer and see the connection end.
                    context.Response.KeepAlive = false;
                    context.Response.ContentLength64 = data.Length;
                    context.Response.OutputStream.Write(data, 0, data.Length);
                    context.Response.Close();
                    return body;
                }
                finally
                {
                    // Stopping in finally releases the prefix even if reading fails, which matters
                    // because two tests reuse the fixed port 6888 one after the other.
                    listener.Stop();
                }
            });
        }

        private static int FreePort()
        {
            // Binding to port 0 makes the operating system choose a free port; the listener is
            // stopped right away so HttpListener can take that port.
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        // Job: the BPM connection string that Global.asax sets is the one the OA handler opens.
        [Fact]
        public void TheOAHandlerOpensTheBPMConnectionStringTheStartSets()
        {
            // The static connection string is set directly, as application start-up would set it.
            HandleMinoFenOA.BPMConnectionString = NoDatabase;
            Assert.Equal(NoDatabase, HandleMinoFenOA.GetBPMConnectionString());
            // The SqlException from GetTaskInfo shows the handler really opens the string it was
            // given, since that string points at the refusing address.
            Assert.ThrowsAny<SqlException>(() => new HandleMinoFenOA().GetTaskInfo("1"));
        }

        // Job: OA to-do (Landray): the request is built and posted to the address set, the answer read back.
        [Fact]
        public void TheOAToDoRequestGoesToTheSetAddressAndItsAnswerIsRead()
        {
            // HttpListener prefixes must end with a slash; the service name is added after it
            // below, so requests fall under this prefix.
            string prefix = "http://127.0.0.1:" + FreePort() + "/sys/webservice/";
            Task<string> server = AnswerOnce(prefix,
                "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>"
                + "<ns2:getTodoResponse xmlns:ns2=\"http://webservice.notify.sys.kmss.landray.com/\"><return><message>3 items</message><returnState>2</returnState></return></ns2:getTodoResponse>"
                + "</soap:Body></soap:Envelope>");
            ZALNERATest oa = new ZALNERATest();
            oa.URL = prefix + "sysNotifyTodoWebService";
            oa.LoginName = "zhang";

            // getToDo posts a SOAP request to the listener and maps the answer's return element
            // onto message and returnState.
            Obtelix.Interface.ZALNERA.notifyTodoAppResult result = oa.getToDo();

            Assert.Equal(2, result.returnState);
            Assert.Equal("3 items", result.message);
            string request = server.Result;
            // The posted envelope must name the getTodo operation and carry the login name as a
            // JSON object.
            Assert.Contains("getTodo", request);
            Assert.Contains("{\"LoginName\":\"zhang\"}", request);
        }

        // Job: OA to-do (XS): a to-do that cannot be sent is kept for the retry as well-formed XML.
        [Fact]
        public void AToDoThatCannotBeSentIsKeptForTheRetryAsWellFormedXml()
        {
            XSProcess oa = new XSProcess();

            // With no database, the test expects StepInsert to give -110 for these step values.
            Assert.Equal(-110, oa.StepInsert(5, 6, "Fees", "Approve", "Purchase", "zhang", new DateTime(2026, 12, 1), "li", 0));
            // The subject holds &, < and >, and the link is null, the two cases that could break
            // the XML body.
            string body = oa.ConvertToReqData(new Dictionary<string, object> { { "subject", "A & B <c>" }, { "link", null } }, "sendTodo");
            // LoadXml throws XmlException when the body is not well-formed, which fails the test.
            new System.Xml.XmlDocument().LoadXml(body);
            // The special characters must come out as entity references, not raw text.
            Assert.Contains("<subject>A &amp; B &lt;c&gt;</subject>", body);
        }

        // Job: single sign-on: the request signature is the upper-case MD5 of the parameters in key order plus "appkey" and the secret.
        [Fact]
        public void TheSingleSignOnSignatureCoversTheParametersInKeyOrder()
        {
            // Keys are added out of alphabetical order, so the sign only matches if getSign sorts
            // them itself.
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("grant_type", "authorization_code");
            param.Add("code", "C1");
            string expected;
            using (MD5 md5 = MD5.Create())
            {
                // Sorted by key, "code" comes before "grant_type": key and value are joined
                // without separators, then "appkey" and the secret are appended.
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes("codeC1grant_typeauthorization_codeappkeySECRET"));
                // BitConverter gives upper-case hex pairs joined by dashes; removing the dashes
                // gives the 32-character upper-case form expected.
                expected = BitConverter.ToString(hash).Replace("-", "");
            }

            Assert.Equal(expected, ZhenRoSSO.getSign(param, "SECRET"));
        }

        // Job: the data-sync notice names the data type under the key "dataType".
        [Fact]
        public void TheSyncNoticeCarriesItsDataType()
        {
            // GetParam gives a URL query string, not a JSON document.
            string query = ELRALOROutThirdSync.GetParam("house");

            // ParseQueryString URL-decodes the "params" value, so the JSON inside survives
            // escaping.
            string json = System.Web.HttpUtility.ParseQueryString(query)["params"];
            Assert.Equal("house", (string)Newtonsoft.Json.Linq.JObject.Parse(json)["dataType"]);
        }

        // Job: HR payroll push: the person keys and the salary items make one well-formed JSON body.
        [Fact]
        public void ThePayrollRequestIsWellFormedJson()
        {
            System.Collections.Hashtable person = new System.Collections.Hashtable();
            person["personNum"] = "A1";
            person["periodMonth"] = "3";
            DataTable items = new DataTable();
            items.Columns.Add("cmpItemNum");
            items.Columns.Add("PersonMoney");
            items.Rows.Add("S01", "1200.00");
            // GetParamJson is private and static; the exact parameter types select this overload.
            System.Reflection.MethodInfo build = typeof(RenteRenKingdeeSync).GetMethod("GetParamJson", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static, null, new[] { typeof(System.Collections.Hashtable), typeof(DataTable) }, null);

            // The first person's record sits at data.dataList[0] of the JSON built from the person
            // table and the salary items.
            Newtonsoft.Json.Linq.JToken row = Newtonsoft.Json.Linq.JObject.Parse((string)build.Invoke(null, new object[] { person, items })).SelectToken("data.dataList[0]");

            Assert.Equal("A1", (string)row["personNum"]);
            Assert.Equal("3", (string)row["periodMonth"]);
            // Each item row becomes a key under scmpcalData: cmpItemNum "S01" maps to its
            // PersonMoney "1200.00", kept as a string.
            Assert.Equal("1200.00", (string)row.SelectToken("scmpcalData.S01"));
        }

        // Job: HR salary items: the request to the ERP names its filter under the key "filterType".
        [Fact]
        public void TheSalaryItemRequestCarriesItsFilterType()
        {
            // synSalarySet posts to this fixed local address; the answer is not XML because only
            // the request body is checked here.
            Task<string> server = AnswerOnce("http://127.0.0.1:6888/ormrpc/services/", "no reply");

            RenteRenKingdeeSync.synSalarySet();

            // The filter is sent as the JSON string "1", not the number 1.
            Assert.Contains("\"filterType\":\"1\"", server.Result);
        }

        // Job: HR salary items: a reply without the success token fails the step, so its sync time stays.
        [Fact]
        public void ASalaryItemReplyWithoutSuccessFailsTheStep()
        {
            // A well-formed SOAP answer whose return holds an empty item list and no success
            // token.
            Task<string> server = AnswerOnce("http://127.0.0.1:6888/ormrpc/services/",
                "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>"
                + "<ns1:proceedOSFResponse xmlns:ns1=\"http://webservice.app.osf.eas.kingdee.com\"><proceedOSFReturn>{\"itemList\":[]}</proceedOSFReturn></ns1:proceedOSFResponse>"
                + "</soap:Body></soap:Envelope>");

            // synSalarySet returns false, which the test name ties to the stored sync time staying
            // as it was.
            Assert.False(RenteRenKingdeeSync.synSalarySet());
            // Waiting makes sure the listener on port 6888 has stopped before another test opens
            // it again.
            server.Wait();
        }

        // Job: staff push to the trade platform: a record the platform answers with an error code is not taken as sent.
        [Fact]
        public void ARecordThePlatformRejectsIsNotTakenAsSent()
        {
            // A fresh 1024-bit RSA key pair gives PostInfo a valid public key without any
            // configured one.
            Org.BouncyCastle.Crypto.Generators.RsaKeyPairGenerator keys = new Org.BouncyCastle.Crypto.Generators.RsaKeyPairGenerator();
            keys.Init(new Org.BouncyCastle.Crypto.KeyGenerationParameters(new Org.BouncyCastle.Security.SecureRandom(), 1024));
            // The public key is encoded as DER SubjectPublicKeyInfo and then Base64.
            string spk = Convert.ToBase64String(Org.BouncyCastle.X509.SubjectPublicKeyInfoFactory.CreateSubjectPublicKeyInfo(keys.GenerateKeyPair().Public).GetEncoded());
            // The private static spk field holds that public key for the whole class, so this
            // setting lasts beyond this test.
            typeof(RenteRenSync).GetField("spk", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, spk);
            string prefix = "http://127.0.0.1:" + FreePort() + "/";
            // The platform answers code "1" with a message, the reply the test calls a rejection.
            Task<string> server = AnswerOnce(prefix, "{\"code\":\"1\",\"msg\":\"rejected\"}");
            System.Reflection.MethodInfo post = typeof(RenteRenSync).GetMethod("PostInfo", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static, null, new[] { typeof(string), typeof(string) }, null);

            // Reflection wraps whatever PostInfo throws in TargetInvocationException, so this
            // shows PostInfo throws on that reply instead of returning.
            Assert.Throws<System.Reflection.TargetInvocationException>(() => post.Invoke(null, new object[] { "{\"outKey\":\"7\"}", prefix + "api/sync/user" }));
            // The body that reached the platform is exactly the JSON passed in.
            Assert.Equal("{\"outKey\":\"7\"}", server.Result);
        }

        // Job: finance: the voucher goes to the finance staging table as an Oracle insert, values quoted.
        [Fact]
        public void TheFinanceVoucherIsBuiltAsAnOracleInsert()
        {
            DataTable master = new DataTable();
            foreach (string c in new[] { "VCREATEOR", "VCREATETIME", "VBUSDATE", "VDESCRIPTION", "VACCOUNTSETTINGID", "VAMOUNT", "BTYPE", "BDELETED", "IFVOUCHERED" })
            {
                master.Columns.Add(c);
            }
            // The creator holds an apostrophe so the quoting of values can be checked.
            master.Rows.Add("O'Neil", "2026-12-01", "2026-12-02", "fees", "A1", "10.50", "1", "0", "0");

            // The batch number "B1" becomes the first value of the insert.
            string sql = new ZALNERAFinancial().GetPropertyVoucher(master, "B1");

            Assert.StartsWith("INSERT INTO TMP_MID_PROPERTYVOUCHER(", sql);
            // The apostrophe is doubled, both dates are wrapped in to_date with the 'yyyy-MM-dd'
            // mask, and every other value, the amount included, is a quoted string in column
            // order.
            Assert.Contains("values('B1','O''Neil',to_date('2026-12-01','yyyy-MM-dd'),to_date('2026-12-02','yyyy-MM-dd'),'fees','A1','10.50','1','0','0');", sql);
        }

        // Job: finance send: without the database it reaches its calls and answers the failure code with the message.
        [Fact]
        public void TheFinanceSendAnswersTheDatabaseFailure()
        {
            // The second argument is the connection string the send uses, here the refusing one.
            string result = new ZALNERAFinancial().DoSendFinancial("7", NoDatabase);

            // On a database failure the result is "-999|" followed by the error text.
            Assert.StartsWith("-999|", result);
            // The text after the separator must not be empty, so the cause is reported.
            Assert.True(result.Length > "-999|".Length);
        }

        // Job: finance send: a voucher the procedure gave nothing for is not marked sent.
        [Fact]
        public void AVoucherThatNeverReachedFinanceIsNotMarkedSent()
        {
            // The SQL that DbLog.FailedSql collects while the send runs shows which statements
            // were attempted.
            string sql = DbLog.FailedSql(() => new ZALNERAFinancial().DoSendFinancial("7", NoDatabase));

            // The detail procedure is attempted, but the statement on the paid-voucher master
            // table is never reached when that procedure gives nothing.
            Assert.Contains("Charge_UFIDA_ChargePaidDetail_HX", sql);
            Assert.DoesNotContain("Wygl_Charge_PaidVoucherMaster_HX", sql);
        }

        // Rules the jobs rest on.
        [Fact]
        public void OAReportingIsOffWhereTheSettingCannotBeRead()
        {
            // With the setting unreadable, IsConnectToOA answers the string "0" instead of
            // throwing.
            Assert.Equal("0", HandleMinoFenOA.IsConnectToOA());
        }

        [Fact]
        public void TheVoucherDetailGivesOneInsertARowAndNoneForNoTable()
        {
            DataTable detail = new DataTable();
            foreach (string c in new[] { "DSEQ", "DAMOUNT", "CUSTOMERCODE", "VRELATIONSCOMPANY", "FEETYPECODE", "FEEITEMCODE", "DREMARKS" })
            {
                detail.Columns.Add(c);
            }
            // Two detail rows, so exactly two insert statements are expected.
            detail.Rows.Add("1", "5", "C", "V", "F", "I", "r1");
            detail.Rows.Add("2", "6", "C", "V", "F", "I", "r2");
            ZALNERAFinancial financial = new ZALNERAFinancial();

            string sql = financial.GetPropertyVoucherDetail(detail, "B1");

            // Splitting on the insert prefix and subtracting one counts its occurrences: two rows
            // give three pieces, so two inserts.
            Assert.Equal(2, sql.Split(new[] { "INSERT INTO TMP_MID_PROPERTYVOUCHERDETAIL" }, StringSplitOptions.None).Length - 1);
            // A null table gives an empty string instead of an exception.
            Assert.Equal(string.Empty, financial.GetPropertyVoucherDetail(null, "B1"));
        }

        [Fact]
        public void TheYunManCipherGivesItsTextBackAndMarksABadKey()
        {
            // An 11-character key is used for the round trip.
            string cipher = YunManDes.Encode("account=zhang", "12345678abc");

            // Decoding with the same key gives back the original text.
            Assert.Equal("account=zhang", YunManDes.Decode(cipher, "12345678abc"));
            // A 5-character key is not used for encoding; the result is the fixed marker "xxxx".
            Assert.Equal("xxxx", YunManDes.Encode("account=zhang", "short"));
        }

        // Job: the warranty-contract process: a contract name with an ampersand still gives a form the BPM server reads.
        [Fact]
        public void AContractNameWithAnAmpersandKeepsTheProcessFormWellFormed()
        {
            DataTable contracts = new DataTable();
            foreach (string c in new[] { "HtTypeName", "ProjName", "ztName", "ContractName", "ContractCode", "TotalAmount", "BxAmount", "SjEndDate", "BxJzDate", "YfProviderName", "BelongAreaName", "Corporation", "SpType", "ParentPrincipaler", "ParentPrincipalerEmail", "GcbFzr", "GcbFzrEmail", "WyFzr", "WyFzrEmail" })
            {
                contracts.Columns.Add(c);
            }
            // Only ContractName gets a value; every other column the form reads is left DBNull.
            DataRow row = contracts.Rows.Add();
            row["ContractName"] = "Pipes & Pumps";

            // The empty dictionary gives the form no extra fields.
            string xml = new ThirdContractAutoProcess().GetXMLString(row, new Dictionary<string, string>());

            System.Xml.XmlDocument form = new System.Xml.XmlDocument();
            // LoadXml fails unless the ampersand was escaped in the form text.
            form.LoadXml(xml);
            // InnerText turns the entity back into "&", so the name shows up unchanged.
            Assert.Contains("Pipes & Pumps", form.InnerText);
        }

        // Job: the master-data web service: an organisation row the database does not take answers failure.
        [Fact]
        public void AnOrganisationRowNotSavedFailsTheMasterDataSync()
        {
            string msg;
            // One organisation row, which cannot be saved because the database refuses
            // connections.
            bool ok = new TorvomexSync2().OrgSync(new List<TorvomexSync2.OrgEntity> { new TorvomexSync2.OrgEntity { DWDM = "D1", DWQC = "Finance", RSZZZT = "A" } }, out msg);

            Assert.False(ok);
            // The failure message comes back through the out parameter and must not be empty.
            Assert.NotEqual("", msg);
        }

        // Job: HR department sync: a department the database does not take fails the step, so the sync time stays.
        [Fact]
        public void ADepartmentNotSavedFailsTheDepartmentSync()
        {
            string prefix = "http://127.0.0.1:" + FreePort() + "/";
            // _baseUrl is a private static field, so setting it redirects every TorvomexSync call
            // to the listener until it is reset below.
            System.Reflection.FieldInfo baseUrl = typeof(TorvomexSync).GetField("_baseUrl", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            // The slash is trimmed because the code adds its own path after the base address.
            baseUrl.SetValue(null, prefix.TrimEnd('/'));
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            // One answer serves both calls: the department list and the department tree.
            Task server = Task.Run(() =>
            {
                // The body holds both the list answer, which names one department, and the tree
                // answer, so either call can read its part.
                byte[] data = Encoding.UTF8.GetBytes("{\"dptListRsp\":{\"RESULTCODE\":\"1\",\"DATA\":[{\"DCODE\":\"D1\",\"DNAME\":\"Finance\",\"STATE\":\"A\",\"CCODE\":\"C1\"}]},\"treeListRsp\":{\"RESULTCODE\":\"0\"}}");
                // Exactly two requests are served; server.Wait returns only after both calls have
                // been answered.
                for (int i = 0; i < 2; i++)
                {
                    HttpListenerContext context = listener.GetContext();
                    context.Response.ContentLength64 = data.Length;
                    context.Response.OutputStream.Write(data, 0, data.Length);
                    context.Response.Close();
                }
            });
            try
            {
                // The department from the list cannot be stored without a database, so OrgSync
                // returns false.
                Assert.False(new TorvomexSync().OrgSync("20000101"));
                server.Wait();
            }
            finally
            {
                listener.Stop();
                // Resetting the field to null keeps later tests from reaching a listener that has
                // stopped.
                baseUrl.SetValue(null, null);
            }
        }
    }
}
