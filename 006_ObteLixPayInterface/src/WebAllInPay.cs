/*
 * Builds the payment form for the AllInPay gateway. CallPay loads the precinct's settings and
 * fills a parameter dictionary with the order, amount in hundredths, callback URLs, split rule and
 * buyer ID. It renders that dictionary as a form for AllInConfig.PayUrl, then records the order
 * under the same orderNo. The form is returned only if that insert gives a positive code; missing
 * settings give "-5003". Pay does nothing.
 */
using System;
using System.Collections.Generic;
using COSystemLib.Base;
using ObteLix.PayInterface.AllInpay;

namespace ObteLix.PayInterface
{
    public class WebAllInPay:IPayBase
    {
        public string CallPay(string payAmount,string contractNo,string dcontractNo,
            string subjectName, string precinctShortName, string orderAddress,
            string chargePredetail, byte payType, int isUsingDBAccess, decimal ScoreBankPaid, string ThirdTransData, int IsNotRound,
            long ChargeCustomerID, string ChargeCustomerPhone, string PayChannel)
        {
            string weixin_appid = string.Empty;
            string rule_Id = string.Empty;

            Common common = new Common();
            common.GetWappaySetting(precinctShortName, out weixin_appid, out rule_Id);
            // Only weixin_appid is checked; an empty rule_Id is still sent as rulesId.
            if (string.IsNullOrEmpty(weixin_appid))
            {
                return "-5003";
            }
            Dictionary<String, string> parameters = new Dictionary<string, string>();
            // One timestamp feeds timestamp, orderDatetime, the order number and the expiry, so
            // they all agree; the expiry is 10 hours after it.
            DateTime date = DateTime.Now;

            parameters.Add("sysid", AllInConfig.MerchantId);
            parameters.Add("timestamp", date.ToString("yyyy-MM-dd HH:mm:ss"));
            parameters.Add("v", AllInConfig.Version);
            parameters.Add("service", "PayService");//method http
            parameters.Add("method", "pay");
            parameters.Add("frontUrl", AllInConfig.PickupUrl);
            parameters.Add("backUrl", AllInConfig.ReceiveUrl);
            parameters.Add("language",AllInConfig.Language.ToString());
            // The order number is the order time plus a random suffix, so payments started in the
            // same second get different orderNo values.
            parameters.Add("orderNo", "NO" + date.ToString("yyyyMMddHHmmss") + GuidTo16String());
            // Example: payAmount "12.34" becomes 1234.00 and is formatted as "1234". decimal.Parse
            // throws on text that is not a number.
            parameters.Add("orderMoney", (decimal.Parse(payAmount) * 100).ToString("0")); //金额这里要乘以100
            parameters.Add("orderDatetime", date.ToString("yyyy-MM-dd HH:mm:ss"));
            parameters.Add("ordErexpireDatetime", date.AddHours(10).ToString("yyyy-MM-dd HH:mm:ss"));
            parameters.Add("transactionType", "2");//2开通子商户支持下单和支付回单
            parameters.Add("productName", "物业缴费");
            parameters.Add("rulesId", rule_Id);//分账方业务ID是分账业务的唯一标识
                                               //以下信息非特殊情况不需要改动
            parameters.Add("subBusinessType", "0303");
            // Parentheses in the precinct name are replaced with AllInUtil.LEFTParentheses and
            // RightParentheses before the name goes into ext with "---1" appended.
            string preId = precinctShortName.Replace("(", AllInUtil.LEFTParentheses);
            preId= preId.Replace(")", AllInUtil.RightParentheses);
            parameters.Add("ext", preId + "---1");//ext:回传信息，异步通知与前端通知时原样返回
            // A buyer ID stored for the contract is reused. Without one, a fresh random hex string
            // is sent, so the same buyer can carry a different ID on each payment.
            string hasOneuuid = common.GetBizBuyerUserId(contractNo,isUsingDBAccess, precinctShortName);
            if (string.IsNullOrEmpty(hasOneuuid))
            {
                parameters.Add("bizBuyerUserId", GuidTo16String());//买家在商户网站的唯一标识
            }
            else
            {
                parameters.Add("bizBuyerUserId", hasOneuuid);
            }
            parameters.Add("sellerUserId", AllInConfig.MerchantUUID);//需要成为分账规则的收款方接受方/卖方/服务方/二级商户etc.
            parameters.Add("industryCode", "1612");//所属行业编码:物业管理
            parameters.Add("industryName", "物业管理");//所属行业名称:物业管理
            parameters.Add("account_member_uuid", weixin_appid);


            //产品描述=物业名称
            string subject = precinctShortName + "-" + subjectName;
            // Two lengths apply. subject, capped at 200, goes to AddOrder. subject2, capped at 150
            // and with parentheses removed, becomes productDesc. For example, "A(1)-Fee" is stored
            // as is but described as "A1-Fee".
            string subject2 = subject;
            if (subject.Length > 200)
            {
                subject = subject.Substring(0, 200);
            }

            if (subject2.Length > 150)
            {
                subject2 = subject2.Substring(0, 150);
            }
            //替换特殊符号
            string subject3 = subject2.Replace("(", "");
            subject3 = subject3.Replace(")", "");

            parameters.Add("productDesc", subject3);

            //请求银通平台URL
            string url = AllInConfig.PayUrl;

            //生成自动提交的Form表单
            string html = AllInUtil.CreateAutoSubmitForm(url, parameters);

            // The order is stored with parameters["orderNo"], the same number carried in the form,
            // after the form is built. A non-positive code replaces the form with that code as a
            // string.
            ReturnCode rCode = common.AddOrder(weixin_appid, parameters["orderNo"], precinctShortName, contractNo,dcontractNo, subject, orderAddress, chargePredetail, decimal.Parse(payAmount), payType,isUsingDBAccess,ScoreBankPaid, ThirdTransData, IsNotRound, ChargeCustomerID, ChargeCustomerPhone, PayChannel);

            if (rCode.Code > 0)
            {
                return html;
            }
            else
            {
                return rCode.Code.ToString();
            }
        }

        public void Pay(string out_trade_no, string trade_no, string trade_status)
        {
        }


        /// <summary>
        /// 生成一个16位长的字符串(字母+数字)
        /// </summary>
        /// <returns></returns>
        private string GuidTo16String()
        {
            // Same hex generator as the other gateways: the product of (byte + 1) over a new GUID,
            // wrapped in a long, minus the current ticks, formatted as lowercase hex.
            long i = 1;
            foreach (byte b in Guid.NewGuid().ToByteArray())
                i *= ((int)b + 1);
            return string.Format("{0:x}", i - DateTime.Now.Ticks);
        }
    }
}
