/*
 * Checks Alipay notifications in two steps. First the notify_id is confirmed with Alipay through
 * Core.GetResponseTxt. Then the parameters are verified against the RSA signature with the Alipay
 * public key. Partner and keys come either from Config or from Common.GetWappaySetting for a
 * precinctShortName, while charset and sign type always come from Config. Verify handles sorted
 * mobile-payment notifies; VerifyNotify handles WAP notifies, whose notify_data may first need
 * decrypting.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace ObteLix.PayInterface.Alipay
{
    /// <summary>
    /// 支付宝通知处理：校验通知是否由支付宝发出（notify_id）以及签名是否正确
    /// </summary>
    public class Notify
    {
        private string _partner = "";
        private string _private_key = "";
        private string _public_key = "";
        private string _input_charset = "";
        private string _sign_type = "";

        public Notify()
        {
            _partner = Config.Partner.Trim();
            _private_key = Config.Private_key.Trim();
            _public_key = Config.Public_key.Trim();
            // Charset is lower-cased and sign type upper-cased, so the Encoding lookups and the
            // comparisons with "0001" always see a single form.
            _input_charset = Config.Input_charset.Trim().ToLower();
            _sign_type = Config.Sign_type.Trim().ToUpper();
        }

        /// <summary>
        /// 按项目简称取该项目的支付宝合作者ID与密钥
        /// </summary>
        public Notify(string precinctShortName)
        {
            string sellerEmail, publicKey, privateKey, partner, appId;
            new Common().GetWappaySetting(precinctShortName, out sellerEmail, out publicKey, out privateKey, out partner, out appId);
            _partner = partner.Trim();
            _private_key = privateKey.Trim();
            _public_key = publicKey.Trim();
            _input_charset = Config.Input_charset.Trim().ToLower();
            _sign_type = Config.Sign_type.Trim().ToUpper();
        }

        /// <summary>
        /// 移动支付通知验证：参数按名排序后验签，并向支付宝确认notify_id
        /// </summary>
        public bool Verify(SortedDictionary<string, string> inputPara, string notify_id, string sign)
        {
            // With no notify_id the Alipay confirmation is skipped, and only the signature
            // decides.
            string responseTxt = "true";
            if (!string.IsNullOrEmpty(notify_id))
            {
                responseTxt = GetResponseTxt(notify_id);
            }
            bool isSign = false;
            if (!string.IsNullOrEmpty(sign))
            {
                string preSignStr = Core.CreateLinkString(Core.FilterPara(inputPara), true);
                isSign = RSAFromPkcs8.verify(preSignStr, sign, _public_key, _input_charset);
            }
            // Both checks must pass; a missing sign leaves isSign false, so an unsigned notify is
            // always rejected.
            return responseTxt == "true" && isSign;
        }

        /// <summary>
        /// WAP支付异步通知验证：解密notify_data，取notify_id向支付宝确认，按固定顺序验签
        /// </summary>
        public bool VerifyNotify(Dictionary<string, string> inputPara, string sign)
        {
            if (_sign_type == "0001")
            {
                // notify_data is decrypted before its notify_id is read, and the signature is then
                // checked over the decrypted value.
                inputPara = Decrypt(inputPara);
            }

            string responseTxt = "true";
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                // External entities are not resolved while the notify XML is parsed.
                xmlDoc.XmlResolver = null;
                xmlDoc.LoadXml(inputPara["notify_data"]);
                string notify_id = xmlDoc.SelectSingleNode("/notify/notify_id").InnerText;
                if (notify_id != "")
                {
                    responseTxt = GetResponseTxt(notify_id);
                }
            }
            catch (Exception e)
            {
                // A missing notify_data key, invalid XML or a missing notify_id node puts the
                // exception text into responseTxt, so the method returns false.
                responseTxt = e.ToString();
            }

            bool isSign = false;
            if (!string.IsNullOrEmpty(sign))
            {
                // Not sorted and not filtered: the signed text keeps the order service, v, sec_id,
                // notify_data, including any empty values.
                string preSignStr = Core.CreateLinkString(SortNotifyPara(inputPara), false);
                isSign = RSAFromPkcs8.verify(preSignStr, sign, _public_key, _input_charset);
            }
            return responseTxt == "true" && isSign;
        }

        /// <summary>
        /// 解密notify_data（RSA方式时）
        /// </summary>
        public Dictionary<string, string> Decrypt(Dictionary<string, string> inputPara)
        {
            // The dictionary passed in is changed in place and is also returned.
            if (_sign_type == "0001" && inputPara.ContainsKey("notify_data"))
            {
                inputPara["notify_data"] = RSAFromPkcs8.decryptData(inputPara["notify_data"], _private_key, _input_charset);
            }
            return inputPara;
        }

        /// <summary>
        /// 异步通知时，对参数做固定排序
        /// </summary>
        private static Dictionary<string, string> SortNotifyPara(Dictionary<string, string> dicArrayPre)
        {
            Dictionary<string, string> sPara = new Dictionary<string, string>();
            // Missing keys are added with empty values, so all four names always appear in the
            // signed text, for example as "v=".
            sPara.Add("service", dicArrayPre.ContainsKey("service") ? dicArrayPre["service"] : "");
            sPara.Add("v", dicArrayPre.ContainsKey("v") ? dicArrayPre["v"] : "");
            sPara.Add("sec_id", dicArrayPre.ContainsKey("sec_id") ? dicArrayPre["sec_id"] : "");
            sPara.Add("notify_data", dicArrayPre.ContainsKey("notify_data") ? dicArrayPre["notify_data"] : "");
            return sPara;
        }

        private string GetResponseTxt(string notify_id)
        {
            string veryfy_url = Config.Https_veryfy_url + "partner=" + _partner + "&notify_id=" + notify_id;
            // A timeout of 120000 ms gives the confirmation request two minutes before it fails
            // and comes back as error text.
            return Core.GetResponseTxt(veryfy_url, 120000);
        }
    }
}
