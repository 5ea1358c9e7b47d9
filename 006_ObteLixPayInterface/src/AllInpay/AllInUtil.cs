/*
 * Builds a signed payment request for a gateway and checks signatures on data that comes back.
 * GetUrlParam copies dictionary entries into Request and RequestStr and serializes them to JSON.
 * It percent-encodes the JSON with UrlEncoderUpper, signs sysid plus that encoded text plus
 * timestamp with Sign, and returns a query string, which CreateAutoSubmitForm wraps in a
 * self-posting HTML form. Sign and verify load the certificate file at AllInConfig.CertPath with
 * AllInConfig.CertPwd through the current HTTP context, so they work only during a web request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using System.Web;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Newtonsoft.Json;

namespace ObteLix.PayInterface.AllInpay
{
    public class AllInUtil
    {

        public static string LEFTParentheses = "_L_";
        public static string RightParentheses = "_R_";







        /// <summary>
        /// 生成UrlParam 对象
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static string GetUrlParam(Dictionary<string, string> data)
        {

            // Every key read below must be present in data, or the indexer throws
            // KeyNotFoundException; sysid, timestamp and v are required as well as the request
            // fields.
            Request request = new Request();
            request.service = data["service"];
            request.method = data["method"];

            RequestStr requestStr = new RequestStr();
            requestStr.frontUrl = data["frontUrl"];
            requestStr.backUrl = data["backUrl"];
            requestStr.language = data["language"];
            requestStr.orderNo = data["orderNo"];
            requestStr.orderMoney = data["orderMoney"];
            requestStr.orderDatetime = data["orderDatetime"];
            requestStr.ordErexpireDatetime = data["ordErexpireDatetime"];
            requestStr.transactionType = data["transactionType"];
            requestStr.productName = data["productName"];
            requestStr.productDesc = data["productDesc"];
            requestStr.ext = data["ext"];
            requestStr.bizBuyerUserId = data["bizBuyerUserId"];
            requestStr.sellerUserId = data["sellerUserId"];
            requestStr.industryCode = data["industryCode"];
            requestStr.industryName = data["industryName"];
            requestStr.rulesId = data["rulesId"];
            requestStr.subBusinessType = data["subBusinessType"];

            request.param = requestStr;


            string reqStr = JsonConvert.SerializeObject(request);

            //2、辅助日志
            Common biz = new Common();
            biz.AddLog("通联支付请求报文Request参数:" + reqStr);




            // The signed text joins sysid, the already-encoded JSON and the timestamp with no
            // separators: sysid "S1", encoded JSON "X" and timestamp "T9" give "S1XT9". The req
            // parameter reuses the same encoded string, so the receiver sees exactly what was
            // signed; v is sent but not signed.
            string text = data["sysid"] + UrlEncoderUpper(reqStr) + data["timestamp"];
            
            string sign = Sign((text));
            string urlParam = "";

            // The result starts with "?", so the base URL passed to CreateAutoSubmitForm must not
            // already carry a query string.
            urlParam = urlParam + "?" + "sysid=" + data["sysid"];
            urlParam = urlParam + "&" + "timestamp=" + data["timestamp"];
            urlParam = urlParam + "&" + "v=" + data["v"];
            urlParam = urlParam + "&" + "req=" + UrlEncoderUpper(reqStr);
            // The Base64 signature can contain '+', '/' and '=', which are encoded here; for
            // example, '+' becomes "%2B".
            urlParam = urlParam + "&" + "sign=" + UrlEncoderUpper(sign);


            //2、辅助日志
            
            biz.AddLog("通联支付请求报文URL参数:" + urlParam);
            return urlParam;
        }




        /// <summary>
        /// 生成自动提交的Html主体
        /// <param name="url"></param>
        /// <param name="data"></param>
        /// </summary>        
        public static string CreateAutoSubmitForm(string url, Dictionary<string, string> data)
        {
            StringBuilder sbHtml = new StringBuilder();

            // The form has no input fields; every value travels in the action URL's query string,
            // and the script submits the form as soon as the page loads.
            string urlParam = GetUrlParam(data);

            string postUrl = url + urlParam;
            sbHtml.AppendFormat("<form id=\"pay_form\" action=\"{0}\" method=\"post\">", postUrl);
            sbHtml.AppendLine("</form>");
            sbHtml.AppendLine("<script type=\"text/javascript\">");
            sbHtml.AppendLine("<!--");
            sbHtml.AppendLine("document.getElementById(\"pay_form\").submit();");
            sbHtml.AppendLine("//-->");
            sbHtml.AppendLine("</script>");

            //2、辅助日志
            Common biz = new Common();
            biz.AddLog("生成提交的Html文本:" + sbHtml.ToString());

            return sbHtml.ToString();
        }















        //RSA签名

        public static string Sign(string text)
        {

            // Any failure is logged and becomes an empty string, so the request then goes out with
            // an empty sign value. Failures include a missing HTTP context, a wrong password, or a
            // key that is not an RSACryptoServiceProvider.
            try
            {
                String certpath = HttpContext.Current.Server.MapPath(AllInConfig.CertPath);


                Common biz = new Common();
                biz.AddLog("签名证书路径:" + certpath);

                X509Certificate2 cer = new X509Certificate2(certpath, AllInConfig.CertPwd);

                RSACryptoServiceProvider privateKey = (RSACryptoServiceProvider)cer.PrivateKey;
                RSAPKCS1SignatureFormatter f = new RSAPKCS1SignatureFormatter(privateKey);

                // Produces a PKCS#1 v1.5 signature over the SHA-1 hash of the UTF-8 bytes of text,
                // returned as Base64.
                f.SetHashAlgorithm("SHA1");
                SHA1CryptoServiceProvider sha = new SHA1CryptoServiceProvider();
                byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(text));

                byte[] signData = f.CreateSignature(hash);
                //页面签名
                return Convert.ToBase64String(signData);
            }
            catch (Exception e)
            {

                //2、辅助日志
                Common biz = new Common();
                biz.AddLog("需要签名的内容错误:" + e.Message);
                return "";
            }
        }


        /// <summary>
        /// 验证签名
        /// </summary>
        /// <returns></returns>
        public static Boolean verify(String text, String signData)
        {

            // Returns false both when the signature does not match and when anything throws, such
            // as a signData that is not valid Base64, so callers cannot tell the two cases apart.
            try
            {

                //验签证书

                String certpath = HttpContext.Current.Server.MapPath(AllInConfig.CertPath);


                X509Certificate2 cer = new X509Certificate2(certpath, AllInConfig.CertPwd);

                RSACryptoServiceProvider publicKey = (RSACryptoServiceProvider)cer.PublicKey.Key;
                publicKey.ImportCspBlob(publicKey.ExportCspBlob(false));//从公钥证书中转换过来


                RSAPKCS1SignatureDeformatter d = new RSAPKCS1SignatureDeformatter(publicKey);
                d.SetHashAlgorithm("SHA1");
                SHA1CryptoServiceProvider sha = new SHA1CryptoServiceProvider();
                byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(text));
                byte[] signData1 = Convert.FromBase64String(signData);
                return d.VerifySignature(hash, signData1);
            }
            catch (Exception e)
            {
                //2、辅助日志
                Common biz = new Common();
                biz.AddLog("签名校验时出错:" + e.Message);
                return false;
            }
        }


        public static String UrlEncoderUpper(String str)
        {
            StringBuilder str2 = new StringBuilder();
            foreach (char c in str)
            {
                // HttpUtility.UrlEncode turns a space into the single character "+", so spaces
                // need the explicit test; every other character it escapes comes back longer than
                // one character. ToUpper changes only the hex digits, so '{' becomes "%7B" rather
                // than "%7b", while plain letters and digits pass through unchanged.
                if (HttpUtility.UrlEncode(c.ToString()).Length > 1 || c.Equals(' '))
                {
                    str2.Append(HttpUtility.UrlEncode(c.ToString()).ToUpper());
                }
                else
                {
                    str2.Append(c);
                }

            }
            Console.WriteLine(str2.ToString());
            return str2.ToString();
        }
    }
}
