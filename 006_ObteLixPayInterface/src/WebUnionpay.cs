/*
 * Builds a UnionPay front-end payment form for a property charge. CallPay fills the fixed
 * transaction fields, the merchant and callback URLs from SDKConfig, and the order number, time
 * and amount. It signs the dictionary and renders it as a form for SDKConfig.FrontTransUrl. It
 * then stores the order and returns the form only when AddOrder gives a positive code. Pay does
 * nothing.
 */
using System;
using System.Collections.Generic;
using System.Text;
using COSystemLib.Base;
using ObteLix.PayInterface.Unionpay;

namespace ObteLix.PayInterface
{
    public class WebUnionpay:IPayBase
    {
        public string CallPay(string payAmount, string contractNo,string dcontractNo, 
            string subjectName, string precinctShortName, string orderAddress,
            string chargePredetail, byte payType, int isUsingDBAccess,decimal ScoreBankPaid, string ThirdTransData, int IsNotRound,
            long ChargeCustomerID, string ChargeCustomerPhone,string PayChannel)
        {

            Dictionary<string, string> param = new Dictionary<string, string>();

            // The same orderNo is sent as orderId and stored by AddOrder.
            string orderNo= GuidTo16String() ;
            param["version"] = "5.0.0";
            param["encoding"] = SDKConfig.Encoding;
            param["certId"] = CertUtil.GetSignCertId();
            param["txnType"] = "01";
            param["txnSubType"] = "01";
            param["bizType"] = "000000";
            param["accessType"] = "0";
            param["channelType"] = "07";
            param["merId"] = SDKConfig.MerId;
            param["frontUrl"] = SDKConfig.FrontUrl;
            param["backUrl"] = SDKConfig.BackUrl;
            string subject = precinctShortName + "-" + subjectName;
            // Capped at 200 characters before being sent in reqReserved and stored as the order
            // subject.
            if (subject.Length > 200)
            {
                subject = subject.Substring(0, 200);
            }
            param["reqReserved"] = subject;//字节数<=1024
            param["reserved"] = "reserved";
            param["orderId"] = orderNo;
            param["txnTime"] = DateTime.Now.ToString("yyyyMMddHHmmss");
            // Example: "0.5" becomes 50.0 and is sent as "50".
            param["txnAmt"] = (decimal.Parse(payAmount) * 100).ToString("0"); //金额这里要乘以100
            param["currencyCode"] = "156";
            // Sign is called on the finished dictionary, so every field must be assigned before
            // it. The signed dictionary is what the form carries.
            SDKUtil.Sign(param, Encoding.UTF8);
            string html = SDKUtil.CreateAutoSubmitFormNew(SDKConfig.FrontTransUrl, param, Encoding.UTF8);


            //添加订单
            Common common = new Common();
            // The seller argument is empty for this gateway. A non-positive code is returned as a
            // string instead of the form.
            ReturnCode rCode = common.AddOrder("", orderNo, precinctShortName, contractNo,dcontractNo, subject, orderAddress, chargePredetail, decimal.Parse(payAmount), payType, isUsingDBAccess, ScoreBankPaid, ThirdTransData, IsNotRound, ChargeCustomerID, ChargeCustomerPhone, PayChannel);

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
            long i = 1;
            foreach (byte b in Guid.NewGuid().ToByteArray())
                i *= ((int)b + 1);
            return string.Format("{0:x}", i - DateTime.Now.Ticks);
        }

    }
}
