/*
 * Builds signed requests to the Alipay WAP gateway. Callers set the key with SetPrivateKey first,
 * because every method reads static fields that are shared by all callers in the process.
 * BuildRequestPara filters the parameters, signs the sorted link string and adds "sign". One
 * BuildRequest turns that into a self-submitting HTML form; the other POSTs it and returns the
 * reply text, which ParseResponse splits and decrypts to get request_token.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Web;
using System.Xml;

namespace ObteLix.PayInterface.Alipay
{
    /// <summary>
    /// 支付宝WAP接口请求提交：签名参数、向网关请求令牌、生成跳转表单
    /// </summary>
    public class Submit
    {
        private static string _private_key = "";
        private static string _partner = "";
        private static string _input_charset = Config.Input_charset.Trim().ToLower();
        private static string _sign_type = Config.Sign_type.Trim().ToUpper();

        /// <summary>
        /// 设置本次请求所用的商户私钥与合作者ID
        /// </summary>
        public static void SetPrivateKey(string private_key, string partner)
        {
            // Overwrites static state, so a later call replaces the key for every request built
            // after it.
            _private_key = private_key;
            _partner = partner;
        }

        /// <summary>
        /// 生成请求时的签名
        /// </summary>
        private static string BuildRequestMysign(Dictionary<string, string> sPara)
        {
            string prestr = Core.CreateLinkString(sPara, true);
            if (_sign_type == "0001")
            {
                return RSAFromPkcs8.sign(prestr, _private_key, _input_charset);
            }
            return "";
        }

        /// <summary>
        /// 生成要请求给支付宝的参数数组（过滤后加上签名）
        /// </summary>
        private static Dictionary<string, string> BuildRequestPara(Dictionary<string, string> sParaTemp)
        {
            Dictionary<string, string> sPara = Core.FilterPara(sParaTemp);
            // Signing runs on the filtered set, so any sign or sign_type passed in is never part
            // of the signed text; the new "sign" entry is added only after signing.
            sPara.Add("sign", BuildRequestMysign(sPara));
            return sPara;
        }

        /// <summary>
        /// 建立请求，以表单HTML形式构造（默认）
        /// </summary>
        public static string BuildRequest(string gateway, Dictionary<string, string> sParaTemp, string strMethod, string strButtonValue)
        {
            Dictionary<string, string> dicPara = BuildRequestPara(sParaTemp);

            StringBuilder sbHtml = new StringBuilder();
            // The charset parameter is appended directly to gateway, so gateway must already end
            // with "?" or "&"; the method text is lower-cased and trimmed.
            sbHtml.Append("<form id='alipaysubmit' name='alipaysubmit' action='" + gateway + "_input_charset=" + _input_charset + "' method='" + strMethod.ToLower().Trim() + "'>");
            foreach (KeyValuePair<string, string> temp in dicPara)
            {
                // Values are attribute-encoded, while keys and the button text are inserted as
                // given.
                sbHtml.Append("<input type='hidden' name='" + temp.Key + "' value='" + HttpUtility.HtmlAttributeEncode(temp.Value) + "'/>");
            }
            sbHtml.Append("<input type='submit' value='" + strButtonValue + "' style='display:none;'></form>");
            // The script submits the form as soon as the page renders it, so the hidden button
            // never needs a click.
            sbHtml.Append("<script>document.forms['alipaysubmit'].submit();</script>");
            return sbHtml.ToString();
        }

        /// <summary>
        /// 建立请求，以模拟远程HTTP的POST请求方式构造并获取支付宝的处理结果
        /// </summary>
        public static string BuildRequest(string gateway, Dictionary<string, string> sParaTemp)
        {
            Encoding code = Encoding.GetEncoding(_input_charset);
            Dictionary<string, string> dicPara = BuildRequestPara(sParaTemp);
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, string> temp in dicPara)
            {
                // Values are URL-encoded in the configured charset, and the trailing "&" is
                // trimmed before the body is turned into bytes.
                sb.Append(temp.Key + "=" + HttpUtility.UrlEncode(temp.Value, code) + "&");
            }
            byte[] bytesRequestData = code.GetBytes(sb.ToString().TrimEnd('&'));
            string strUrl = gateway + "_input_charset=" + _input_charset;

            try
            {
                HttpWebRequest myReq = (HttpWebRequest)WebRequest.Create(strUrl);
                myReq.Method = "post";
                myReq.ContentType = "application/x-www-form-urlencoded";
                myReq.ContentLength = bytesRequestData.Length;
                using (Stream requestStream = myReq.GetRequestStream())
                {
                    requestStream.Write(bytesRequestData, 0, bytesRequestData.Length);
                }
                using (HttpWebResponse HttpWResp = (HttpWebResponse)myReq.GetResponse())
                using (StreamReader reader = new StreamReader(HttpWResp.GetResponseStream(), code))
                {
                    return reader.ReadToEnd();
                }
            }
            catch (Exception exp)
            {
                // A failure comes back as text with this prefix instead of an exception, so
                // callers must tell it apart from a gateway reply.
                return "报错：" + exp.Message;
            }
        }

        /// <summary>
        /// 解析远程模拟提交后返回的信息：拆分“参数=值”，解密res_data并取出request_token
        /// </summary>
        public static Dictionary<string, string> ParseResponse(string strText)
        {
            string[] strSplitText = strText.Split('&');
            Dictionary<string, string> dicText = new Dictionary<string, string>();
            for (int i = 0; i < strSplitText.Length; i++)
            {
                int nPos = strSplitText[i].IndexOf('=');
                if (nPos < 0)
                {
                    continue;
                }
                // Only the first "=" splits a part, so base64 values with "=" padding stay whole.
                // A repeated name keeps its last value, and parts without "=" are skipped.
                dicText[strSplitText[i].Substring(0, nPos)] = strSplitText[i].Substring(nPos + 1);
            }

            if (dicText.ContainsKey("res_data"))
            {
                if (_sign_type == "0001")
                {
                    // res_data is decrypted in place before parsing, so the returned dictionary
                    // holds the plain XML.
                    dicText["res_data"] = RSAFromPkcs8.decryptData(dicText["res_data"], _private_key, _input_charset);
                }
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.LoadXml(dicText["res_data"]);
                // Throws if the XML has no node at this path, since SelectSingleNode then returns
                // null.
                dicText["request_token"] = xmlDoc.SelectSingleNode("/direct_trade_create_res/request_token").InnerText;
            }
            return dicText;
        }
    }
}
