/*
 * Runs the pay channels, the notification checks and the helper rules of the pay interface against
 * a database connection that cannot open, so each call goes on until it meets missing site
 * settings or a failed query. Before every test the constructor resets the shared static state:
 * the connection string and HttpContext.Current, which one test sets. Keys are made as each test
 * runs, with BouncyCastle. NewKeyPair feeds the base64 helpers and UnionpayCertificates, which
 * writes a signing pfx and a verifying certificate and points SDKConfig at them. The Alipay tests
 * sign with the key read from configuration instead. A test that swaps a static hook puts it back
 * in a finally block, and the collection attribute keeps these tests from running in parallel with
 * others of the same collection.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Reflection;
using System.Text;
using System.Web;
using COSystemLib.Base;
using Newtonsoft.Json.Linq;
using ObteLix.PayInterface;
using ObteLix.PayInterface.Alipay;
using ObteLix.PayInterface.Entity;
using ObteLix.PayInterface.Unionpay;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Encodings;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using Xunit;

namespace Enterprise.Tests
{
    [Collection("ObteLixPayInterface")]
    public class ObteLixPayInterfaceTests
    {
        /// <summary>
        /// Port 1 on the loopback address with a one-second connect timeout: opening this
        /// connection fails within about a second, and every test that needs the database relies on
        /// that failure.
        /// </summary>
        private const string NoServer = "Data Source=127.0.0.1,1;Connect Timeout=1";

        public ObteLixPayInterfaceTests()
        {
            // xUnit builds a new instance for each test, so these two assignments run before every
            // test and undo what an earlier test set, such as the request context of the
            // unified-order test.
            SysConfig.ConnectionString = NoServer;
            HttpContext.Current = null;
        }

        static ObteLixPayInterfaceTests()
        {
            // A static constructor runs once, before the first test's instance constructor.
            MonoTestConfig.KeepAssemblyConfig();
        }

        private static AsymmetricCipherKeyPair NewKeyPair()
        {
            RsaKeyPairGenerator generator = new RsaKeyPairGenerator();
            // 1024-bit keys drawn from a fresh SecureRandom: each call gives a different pair, so
            // a signature a test makes verifies only with the pair that test made.
            generator.Init(new KeyGenerationParameters(new SecureRandom(), 1024));
            return generator.GenerateKeyPair();
        }

        private static string PrivateKeyBase64(AsymmetricCipherKeyPair pair)
        {
            // DER encoding of the PKCS#8 PrivateKeyInfo, in base64; the Allinpay signing test
            // passes its key to Sign in this form.
            return Convert.ToBase64String(PrivateKeyInfoFactory.CreatePrivateKeyInfo(pair.Private).GetDerEncoded());
        }

        private static string PublicKeyBase64(AsymmetricCipherKeyPair pair)
        {
            // DER encoding of the X.509 SubjectPublicKeyInfo, in base64, the public counterpart of
            // PrivateKeyBase64.
            return Convert.ToBase64String(SubjectPublicKeyInfoFactory.CreateSubjectPublicKeyInfo(pair.Public).GetDerEncoded());
        }

        // ---- the pay channels ----

        [Fact]
        public void BarcodePay_WithoutSiteSettings_StopsBeforeAnyOrder()
        {
            // With the connection failing, no site settings for project TEST can be read, so the
            // call returns at the settings check: the message begins with the project name, and no
            // order or trade number is set.
            OrderEntity order = new BarcodePay().CallPay("12.50", "C-1", "", "物业费", "TEST", "1-101", "", 1, 0, "28763443825664394", 1, "", "", 0, "", 0, 0, "", "");

            Assert.Equal("TEST支付宝支付信息未配置", order.Return_code);
            Assert.Null(order.OrderNo);
            Assert.Null(order.TradeNo);
        }

        [Fact]
        public void AlipayPreCreate_WithoutSiteSettings_StopsBeforeAnyOrder()
        {
            OrderEntity order = new AlipayPreCreate().CallPay("8", "C-1", "", "物业费", "TEST", "1-101", "", 2, 0, "", 1, "", "", 0, "", 0, 0, "", "");

            Assert.Equal("TEST支付宝支付信息未配置", order.Return_code);
            Assert.Null(order.OrderNo);
        }

        [Fact]
        public void WebAlipay_WithoutSiteSettings_ReturnsMinus5002()
        {
            // The web channel reports missing settings as the string code -5002 rather than as an
            // OrderEntity.
            string result = new WebAlipay().CallPay("8", "C-1", "", "物业费", "TEST", "1-101", "", 2, 0, 0, "", 0, 0, "", "");

            Assert.Equal("-5002", result);
        }

        [Fact]
        public void WxMicroPay_WithoutSiteSettings_PostsNothing()
        {
            string posted = null;
            // Keep the static hook so the finally block can restore it; otherwise later tests
            // would post through this fake.
            Func<string, string, string> old = WxPayAPI.HttpService.PayServer;
            // The fake records any XML it is given and answers with a successful reply, so a call
            // that got past the settings check would come back with a trade number.
            WxPayAPI.HttpService.PayServer = (url, xml) =>
            {
                posted = xml;
                return "<xml><return_code>SUCCESS</return_code><result_code>SUCCESS</result_code><transaction_id>4200000001</transaction_id></xml>";
            };
            try
            {
                OrderEntity order = new WxMicroPay().CallPay("0.29", "C-1", "", "物业费", "TEST", "1-101", "", 3, 0, "134567890123456789", 1, "", "", 0, "", 0, 0, "", "");

                Assert.Equal("TEST微信支付信息未配置", order.Return_code);
                Assert.Null(order.TradeNo);
                // posted is still null, which shows the settings check stopped the call before any
                // request was sent.
                Assert.Null(posted);
            }
            finally
            {
                WxPayAPI.HttpService.PayServer = old;
            }
        }

        [Fact]
        public void WxMicroPay_WithoutSiteSettings_ReturnsNotConfigured()
        {
            // Same stop without a fake server in place: the settings check comes before any
            // network use.
            OrderEntity order = new WxMicroPay().CallPay("5", "C-1", "", "物业费", "TEST", "1-101", "", 3, 0, "134567890123456789", 1, "", "", 0, "", 0, 0, "", "");

            Assert.Equal("TEST微信支付信息未配置", order.Return_code);
            Assert.Null(order.TradeNo);
        }

        [Fact]
        public void WxUnifiedOrder_WithoutSiteSettings_ReturnsNotConfigured()
        {
            // WxUnifiedOrder runs here with a current request on the loopback address; the
            // constructor sets HttpContext.Current back to null before the next test.
            HttpContext.Current = new HttpContext(new HttpRequest("", "http://127.0.0.1/", ""), new HttpResponse(new StringWriter()));

            OrderEntity order = new WxUnifiedOrder().CallPay("5", "C-1", "", "物业费", "TEST", "1-101", "", 3, 0, "", 0, "", "", 0, "", 0, 0, "", "");

            Assert.Equal("TEST微信支付信息未配置", order.Return_code);
        }

        [Fact]
        public void WxRefund_WithoutSiteSettings_ReturnsNotConfigured()
        {
            // Refund gives the not-configured message as a plain string, in the same form as the
            // pay calls' Return_code.
            Assert.Equal("TEST微信支付信息未配置", new WxRefund().Refund("5", "TEST", "ORDER1", 0));
        }

        [Fact]
        public void WebAllInPay_WithoutSiteSettings_ReturnsMinus5003()
        {
            // WebAllInPay's code for missing settings is -5003, distinct from WebAlipay's -5002.
            Assert.Equal("-5003", new WebAllInPay().CallPay("5", "C-1", "", "物业费", "TEST", "1-101", "", 4, 0, 0, "", 0, 0, "", ""));
        }

        [Fact]
        public void WebUnionpay_SignsWithTheMerchantCertificateThenReachesTheOrderDatabase()
        {
            // Building it writes a fresh pfx and verifying certificate and points SDKConfig at
            // them before CallPay signs.
            UnionpayCertificates certs = new UnionpayCertificates();

            string result = new WebUnionpay().CallPay("10.00", "C-1", "", "物业费", "TEST", "1-101", "", 5, 0, 0, "", 0, 0, "", "");

            // Signing succeeds, so the call goes on to store the order; the failed connection then
            // turns the result string into DataSource.FailureCode.
            Assert.Equal(COSystemLib.DataSource.FailureCode.ToString(), result);
        }

        // ---- notification checks ----

        [Fact]
        public void UnionpayNotify_ValidatesItsSignatureAndRejectsAChangedField()
        {
            // Points SDKConfig at a certificate with serial 12345, which both signs and, through
            // the verify directory, validates.
            UnionpayCertificates certs = new UnionpayCertificates();
            Dictionary<string, string> data = new Dictionary<string, string>
            {
                { "orderId", "A1" }, { "txnAmt", "1000" }, { "respCode", "00" }
            };
            // Sign adds certId, taken from the signing certificate's serial number, to the
            // dictionary along with the signature, which is why 12345 appears here.
            SDKUtil.Sign(data, Encoding.UTF8);
            Assert.Equal("12345", data["certId"]);

            // Each check gets its own copy of the signed data, so changing the copy below leaves
            // the signed original as it was.
            Dictionary<string, string> notify = new Dictionary<string, string>(data);
            Assert.True(SDKUtil.Validate(notify, Encoding.UTF8));

            Dictionary<string, string> changed = new Dictionary<string, string>(data);
            // Changing the amount from 1000 to 1 after signing makes the content differ from what
            // was signed, so Validate has to fail.
            changed["txnAmt"] = "1";
            Assert.False(SDKUtil.Validate(changed, Encoding.UTF8));
        }

        /// <summary>
        /// The test key pair of App.config stands for both the merchant's key and Alipay's key.
        /// </summary>
        private static AsymmetricCipherKeyPair ConfiguredAlipayKeys()
        {
            // The configured key parses as a CRT private key, which carries the public exponent,
            // so the public half can be rebuilt from the modulus and that exponent.
            RsaPrivateCrtKeyParameters key = (RsaPrivateCrtKeyParameters)PrivateKeyFactory.CreateKey(Convert.FromBase64String(Config.Private_key));
            // false marks these parameters as a public key; text encrypted with this half is what
            // Notify.Decrypt recovers with the configured private key in the test below.
            return new AsymmetricCipherKeyPair(new RsaKeyParameters(false, key.Modulus, key.PublicExponent), key);
        }

        [Fact]
        public void AlipayNotify_Verify_ChecksTheRsaSignatureOfTheSortedFields()
        {
            SortedDictionary<string, string> fields = new SortedDictionary<string, string>
            {
                { "out_trade_no", "ABC" }, { "trade_status", "TRADE_SUCCESS" }, { "total_fee", "8.00" }, { "sign_type", "RSA" }
            };
            // The signed text lists out_trade_no, total_fee and trade_status in key order and
            // leaves out sign_type; Verify must rebuild exactly this string from the
            // SortedDictionary for the first assertion to hold.
            string sign = RSAFromPkcs8.sign("out_trade_no=ABC&total_fee=8.00&trade_status=TRADE_SUCCESS", Config.Private_key, "utf-8");

            Assert.True(new Notify().Verify(fields, "", sign));
            // Once the amount changes from 8.00 to 0.01, the rebuilt text no longer matches the
            // signed one, so the same signature is refused.
            fields["total_fee"] = "0.01";
            Assert.False(new Notify().Verify(fields, "", sign));
        }

        [Fact]
        public void AlipayNotify_VerifyNotify_DecryptsNotifyDataAndChecksItsSignature()
        {
            AsymmetricCipherKeyPair keys = ConfiguredAlipayKeys();
            string notifyData = "<notify><out_trade_no>ABC</out_trade_no><trade_status>TRADE_FINISHED</trade_status><notify_id></notify_id></notify>";

            // PKCS#1 v1.5 padding over raw RSA, encrypting with the public half; Notify.Decrypt
            // must undo this with the private key.
            IAsymmetricBlockCipher cipher = new Pkcs1Encoding(new RsaEngine());
            cipher.Init(true, keys.Public);
            byte[] plain = Encoding.UTF8.GetBytes(notifyData);
            MemoryStream encrypted = new MemoryStream();
            // RSA encrypts at most one input block per call, so the plain text is cut into blocks.
            // For a 1024-bit key a block is 117 bytes (128 minus 11 for padding), so a 130-byte
            // text would go out as 117 and 13 bytes, each giving 128 bytes of ciphertext.
            for (int offset = 0; offset < plain.Length; offset += cipher.GetInputBlockSize())
            {
                // Math.Min trims the last block to the bytes that are left, so the loop never
                // reads past the end.
                byte[] block = cipher.ProcessBlock(plain, offset, Math.Min(cipher.GetInputBlockSize(), plain.Length - offset));
                encrypted.Write(block, 0, block.Length);
            }
            // The signature covers the four fields in this fixed order, with notify_data as plain
            // XML rather than the base64 ciphertext that is posted.
            string sign = RSAFromPkcs8.sign("service=alipay.wap.trade.create.direct&v=1.0&sec_id=0001&notify_data=" + notifyData, Config.Private_key, "utf-8");
            Dictionary<string, string> posted = new Dictionary<string, string>
            {
                { "service", "alipay.wap.trade.create.direct" }, { "v", "1.0" }, { "sec_id", "0001" }, { "notify_data", Convert.ToBase64String(encrypted.ToArray()) }
            };

            // Each call gets a fresh copy, because three calls reuse the posted dictionary.
            Assert.True(new Notify().VerifyNotify(new Dictionary<string, string>(posted), sign));
            // A signature over different text must fail even though the posted fields are
            // unchanged.
            Assert.False(new Notify().VerifyNotify(new Dictionary<string, string>(posted), RSAFromPkcs8.sign("tampered", Config.Private_key, "utf-8")));
            // Decrypt returns the fields with notify_data turned back into the original XML.
            Assert.Equal(notifyData, new Notify().Decrypt(new Dictionary<string, string>(posted))["notify_data"]);
        }

        // ---- rules the jobs rest on ----

        [Fact]
        public void Common_PartitionNumberOfAnOrder_IsFoundByDBIDAsItsConnectionIs()
        {
            // FailedSql returns the SQL text the action sent to the failing connection, so the
            // test can check the shape of the query without a server.
            string sql = DbLog.FailedSql(() => new Common().SubDBIDRoute("P1"));

            Assert.Contains("WHERE DBID = (", sql);
        }

        [Fact]
        public void Common_AlipayConfigOfAProject_IsReadForThatProject()
        {
            // The settings lookup filters on both the project short name and the pay type, so each
            // project has its settings read separately for each channel.
            string sql = DbLog.FailedSql(() => new Common().GetAlipayConfig("P1", 2));

            Assert.Contains("PrecinctShortName = @PrecinctShortName AND PayType = @PayType", sql);
        }

        [Fact]
        public void Allinpay_ReturnCode_MapsTheAnswerToCodes()
        {
            Allinpay pay = new Allinpay();

            // Success needs both retcode SUCCESS and trxstatus 0000, and maps to 100; Json.NET
            // accepts the unquoted keys and single quotes used here.
            Assert.Equal(100, pay.getReturnCode(JObject.Parse("{retcode:'SUCCESS',trxstatus:'0000'}")).Code);
            // retcode SUCCESS with any other trxstatus, here 3045, maps to -2 and takes errmsg as
            // the message.
            ReturnCode refused = pay.getReturnCode(JObject.Parse("{retcode:'SUCCESS',trxstatus:'3045',errmsg:'余额不足'}"));
            Assert.Equal(-2, refused.Code);
            Assert.Equal("余额不足", refused.Message);
            // retcode FAIL maps to -1 and takes retmsg as the message.
            ReturnCode failed = pay.getReturnCode(JObject.Parse("{retcode:'FAIL',retmsg:'签名错误'}"));
            Assert.Equal(-1, failed.Code);
            Assert.Equal("签名错误", failed.Message);
        }

        [Fact]
        public void Allinpay_Sign_IsAnMd5WithRsaSignatureTheKeyVerifies()
        {
            AsymmetricCipherKeyPair pair = NewKeyPair();

            // Signed with the PKCS#8 key of a fresh pair, so only that pair's public half can
            // verify it.
            string signed = new Allinpay().Sign("a=1&b=2", PrivateKeyBase64(pair));

            // The result is base64 twice over: decoding it once gives base64 text, and decoding
            // that gives the raw signature bytes.
            byte[] raw = Convert.FromBase64String(Encoding.UTF8.GetString(Convert.FromBase64String(signed)));
            // MD5withRSA over the UTF-8 bytes of the same text; a true result shows that Sign used
            // this algorithm and this encoding.
            ISigner verifier = SignerUtilities.GetSigner("MD5withRSA");
            verifier.Init(false, pair.Public);
            byte[] data = Encoding.UTF8.GetBytes("a=1&b=2");
            verifier.BlockUpdate(data, 0, data.Length);
            Assert.True(verifier.VerifySignature(raw));
        }

        /// <summary>
        /// A merchant signing certificate (pfx, serial 12345) and its verifying certificate in a directory,
        /// set into SDKConfig.
        /// </summary>
        private class UnionpayCertificates
        {
            /// <summary>
            /// Issuer and subject carry the same name and the certificate is signed with its own
            /// key, so it serves both as the merchant's signing certificate and as the certificate
            /// that validates it.
            /// </summary>
            public UnionpayCertificates()
            {
                AsymmetricCipherKeyPair pair = NewKeyPair();
                X509V3CertificateGenerator generator = new X509V3CertificateGenerator();
                generator.SetSerialNumber(Org.BouncyCastle.Math.BigInteger.ValueOf(12345));
                generator.SetIssuerDN(new X509Name("CN=acp test"));
                generator.SetSubjectDN(new X509Name("CN=acp test"));
                // Valid from a day before now to a day after, so the current time falls inside the
                // period at any time of day.
                generator.SetNotBefore(DateTime.UtcNow.AddDays(-1));
                generator.SetNotAfter(DateTime.UtcNow.AddDays(1));
                generator.SetPublicKey(pair.Public);
                X509Certificate cert = generator.Generate(new Asn1SignatureFactory("SHA256WITHRSA", pair.Private));

                // Each instance gets a new directory named by a GUID, so certificates from
                // different tests never overwrite each other.
                string dir = Path.Combine(Path.GetTempPath(), "acp" + Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(dir);
                Pkcs12Store store = new Pkcs12StoreBuilder().Build();
                // The private key and its certificate are stored under the alias sign, and the
                // store is saved with the same password that SDKConfig gets below.
                store.SetKeyEntry("sign", new AsymmetricKeyEntry(pair.Private), new[] { new X509CertificateEntry(cert) });
                string pfx = Path.Combine(dir, "sign.pfx");
                using (FileStream fs = File.Create(pfx))
                {
                    store.Save(fs, "000000".ToCharArray(), new SecureRandom());
                }
                string verifyDir = Path.Combine(dir, "verify");
                Directory.CreateDirectory(verifyDir);
                // The verify directory holds only the DER-encoded certificate, the public side of
                // the signing key.
                File.WriteAllBytes(Path.Combine(verifyDir, "verify.cer"), cert.GetEncoded());

                // These settings are static: they stay in force for every later Unionpay call in
                // the process until another instance replaces them.
                SDKConfig.SignCertPath = pfx;
                SDKConfig.SignCertPwd = "000000";
                SDKConfig.ValidateCertDir = verifyDir;
            }
        }
    }
}
