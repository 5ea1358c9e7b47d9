/*
 * Signs and verifies payment-gateway request dictionaries, and renders an HTML page that posts one
 * to a URL by itself. Sign and Validate both flatten the dictionary with CoverDictionaryToString
 * and turn that text into a lowercase SHA-1 hex string. They then RSA-sign or verify the encoded
 * bytes of that hex string, so both sides must use the same Encoding. Sign takes its certificate
 * and certId from CertUtil. Validate picks the verification certificate by the message's own
 * certId. Both methods change the dictionary they are given.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Web;

namespace ObteLix.PayInterface.Unionpay
{
    /// <summary>
    /// 银联报文签名、验签与自动提交表单
    /// </summary>
    public class SDKUtil
    {
        /// <summary>
        /// 按键名排序拼成 key1=value1&amp;key2=value2
        /// </summary>
        public static string CoverDictionaryToString(Dictionary<string, string> data)
        {
            // The ordinal comparer sorts keys by UTF-16 code unit, so upper case comes first:
            // "Zeta" sorts before "alpha". Values are joined unencoded, and an empty dictionary
            // gives "".
            SortedDictionary<string, string> sorted = new SortedDictionary<string, string>(data, StringComparer.Ordinal);
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, string> kv in sorted)
            {
                sb.Append(kv.Key + "=" + kv.Value + "&");
            }
            // Drops the separator that was appended after the last pair: {b=2, a=1} gives
            // "a=1&b=2".
            return sb.ToString().TrimEnd('&');
        }

        /// <summary>
        /// SHA1摘要的十六进制小写串
        /// </summary>
        private static string Sha1Hex(string stringData, Encoding encoding)
        {
            using (SHA1 sha1 = SHA1.Create())
            {
                // BitConverter yields dash-separated upper-case pairs such as "AB-CD-…". Removing
                // the dashes and lowering the case leaves 40 lowercase hex characters for the
                // 20-byte hash.
                return BitConverter.ToString(sha1.ComputeHash(encoding.GetBytes(stringData))).Replace("-", "").ToLower();
            }
        }

        /// <summary>
        /// 签名：写入certId，对报文摘要用签名证书私钥签名，结果写入signature
        /// </summary>
        public static bool Sign(Dictionary<string, string> data, Encoding encoding)
        {
            // certId is written before the digest is taken, so it is covered by the signature. Any
            // earlier signature is removed so it never feeds into the text being signed.
            data["certId"] = CertUtil.GetSignCertId();
            data.Remove("signature");
            string stringSignDigest = Sha1Hex(CoverDictionaryToString(data), encoding);
            RSA provider = CertUtil.GetSignProviderFromPfx();
            // SignData hashes the hex digest's bytes again with SHA-1 before the RSA signature.
            // The provider must be an RSACryptoServiceProvider, otherwise the cast throws.
            byte[] byteSign = ((RSACryptoServiceProvider)provider).SignData(encoding.GetBytes(stringSignDigest), new SHA1CryptoServiceProvider());
            data["signature"] = Convert.ToBase64String(byteSign);
            // Reports true on every path; a problem with the certificate or key comes out as an
            // exception instead.
            return true;
        }

        /// <summary>
        /// 验签：按报文的certId找验签证书，验证signature
        /// </summary>
        public static bool Validate(Dictionary<string, string> data, Encoding encoding)
        {
            // When either field is absent, the method returns false and leaves the dictionary
            // untouched.
            if (!data.ContainsKey("signature") || !data.ContainsKey("certId"))
            {
                return false;
            }
            // The signature is decoded before it is removed, so text that is not Base64 throws
            // FormatException while the entry is still present. After removal, the caller's
            // dictionary no longer holds signature, whatever the outcome.
            byte[] signByte = Convert.FromBase64String(data["signature"]);
            data.Remove("signature");
            string stringSignDigest = Sha1Hex(CoverDictionaryToString(data), encoding);
            // certId stays in the dictionary and is part of the digest, matching Sign, where it
            // was added before hashing. An unknown certId gives a null provider and a false
            // result.
            RSA provider = CertUtil.GetValidateProviderFromPath(data["certId"]);
            if (provider == null)
            {
                return false;
            }
            // The digest is recomputed the same way Sign built it, so any changed, added or
            // dropped field makes verification fail.
            return ((RSACryptoServiceProvider)provider).VerifyData(encoding.GetBytes(stringSignDigest), new SHA1CryptoServiceProvider(), signByte);
        }

        /// <summary>
        /// 生成自动提交到url的表单页面
        /// </summary>
        public static string CreateAutoSubmitFormNew(string url, Dictionary<string, string> data, Encoding encoding)
        {
            StringBuilder html = new StringBuilder();
            html.AppendLine("<html>");
            html.AppendLine("<head>");
            // The charset is taken from the Encoding's web name, for example "utf-8" for
            // UTF8Encoding.
            html.AppendFormat("<meta http-equiv=\"Content-Type\" content=\"text/html; charset={0}\" />", encoding.WebName);
            html.AppendLine("</head>");
            // The onload handler submits the form as soon as the page has loaded, so the browser
            // posts to url without any user action.
            html.AppendLine("<body onload=\"document.getElementById('pay_form').submit();\">");
            html.AppendFormat("<form id=\"pay_form\" action=\"{0}\" method=\"post\">", url);
            foreach (KeyValuePair<string, string> kvp in data)
            {
                // Each value is attribute-encoded so that quotes or '<' in a value do not break
                // the markup. Each key serves as both the field's name and its id.
                html.AppendFormat("<input type=\"hidden\" name=\"{0}\" id=\"{0}\" value=\"{1}\" />", kvp.Key, HttpUtility.HtmlAttributeEncode(kvp.Value));
            }
            html.AppendLine("</form>");
            html.AppendLine("</body>");
            html.AppendLine("</html>");
            return html.ToString();
        }
    }
}
