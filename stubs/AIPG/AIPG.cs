// Stands in for com.aipg.AIPG, the Allinpay (通联支付) AIPG gateway client: a request is written as the AIPG
// XML (GBK), signed SHA1withRSA with the merchant's certificate into INFO/SIGNED_MSG, handed to Gateway, which
// answers that nothing is paid (RET_CODE 3999, "unpaid": no Allinpay gateway can be reached) unless a test sets it.
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using com.aipg.package;

namespace com.aipg
{
    public enum AccountType
    {
        PERSONAL,
        CORPORATE
    }

    public class AIPG
    {
        private static readonly Regex SignedMsg = new Regex("<SIGNED_MSG>[^<]*</SIGNED_MSG>");

        public string url { get; set; }
        public X509Certificate2 SigneCert { get; set; }
        public X509Certificate2 VerifyCert { get; set; }
        public string LastErr { get; private set; }
        public string LastErrMsg { get; private set; }

        /// <summary>Sends the request; the answer read as a Response (a TradeResponse where it holds details), null when it failed.</summary>
        public Response Send(Request request)
        {
            string xml = Send2(request);
            if (xml == null)
            {
                return null;
            }
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);
            XmlNode info = doc.DocumentElement.SelectSingleNode("INFO");
            XmlNodeList details = doc.DocumentElement.SelectNodes("//RET_DETAIL");
            Response resp;
            if (details.Count > 0)
            {
                TradeResponse trade = new TradeResponse();
                foreach (XmlNode d in details)
                {
                    RetDetailResponse r = new RetDetailResponse();
                    r.Sn = Text(d, "SN");
                    r.RetCode = Text(d, "RET_CODE");
                    r.ErrMsg = Text(d, "ERR_MSG");
                    trade.Details.Add(r);
                }
                resp = trade;
            }
            else
            {
                resp = new Response();
            }
            resp.RetCode = Text(info, "RET_CODE");
            resp.ErrMsg = Text(info, "ERR_MSG");
            return resp;
        }

        /// <summary>
        /// Takes the gateway's url and the signed request XML and gives the answer's AIPG XML. No Allinpay
        /// gateway can be reached here: it answers that nothing is paid, unless a test sets it to something else.
        /// </summary>
        public static Func<string, string, string> Gateway = UnpaidGateway;

        private static string UnpaidGateway(string url, string xml)
        {
            Match code = Regex.Match(xml, "<TRX_CODE>([^<]*)</TRX_CODE>");
            return "<AIPG><INFO><TRX_CODE>" + code.Groups[1].Value + "</TRX_CODE><RET_CODE>3999</RET_CODE><ERR_MSG>unpaid</ERR_MSG></INFO></AIPG>";
        }

        /// <summary>Signs the request and hands it to Gateway; the answer's XML, or null when it failed (LastErr, LastErrMsg say why).</summary>
        public string Send2(Request request)
        {
            LastErr = null;
            LastErrMsg = null;
            try
            {
                Encoding gbk = Encoding.GetEncoding(936);
                string xml = request.ToXml();
                RSACryptoServiceProvider key = (RSACryptoServiceProvider)SigneCert.PrivateKey;
                string sign = ToHex(key.SignData(gbk.GetBytes(SignedMsg.Replace(xml, "")), "SHA1"));
                xml = SignedMsg.Replace(xml, "<SIGNED_MSG>" + sign + "</SIGNED_MSG>");
                return Gateway(url, "<?xml version=\"1.0\" encoding=\"GBK\"?>" + xml);
            }
            catch (Exception ex)
            {
                LastErr = "1";
                LastErrMsg = ex.Message;
                return null;
            }
        }

        private static string Text(XmlNode node, string name)
        {
            XmlNode n = node == null ? null : node.SelectSingleNode(name);
            return n == null ? "" : n.InnerText;
        }

        private static string ToHex(byte[] bytes)
        {
            StringBuilder sb = new StringBuilder();
            foreach (byte b in bytes)
            {
                sb.Append(b.ToString("x2"));
            }
            return sb.ToString();
        }
    }
}
