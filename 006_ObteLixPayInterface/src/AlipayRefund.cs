using System;
using Com.Alipay;
using Com.Alipay.Domain;
using Com.Alipay.Model;

namespace ObteLix.PayInterface
{
    /// <summary>
    /// Alipay refund of the full paid amount through the face-to-face service with the estate's Alipay settings
    /// (as BarcodePay pays). It returns "10000" on success, the gateway's sub message on failure, or a network message.
    /// </summary>
    public class AlipayRefund : IRefundBase
    {
        public string Refund(string payAmount, string precinctShortName, string orderNo, int isUsingDBAccess)
        {
            string sellerEmail, alipayPublicKey, privateKey, partnerID, appID;
            Common common = new Common();
            common.GetWappaySetting(precinctShortName, out sellerEmail, out alipayPublicKey, out privateKey, out partnerID, out appID);
            if (String.IsNullOrEmpty(privateKey) || String.IsNullOrEmpty(appID))
            {
                return precinctShortName + "支付宝支付信息未配置";
            }

            IAlipayTradeService serviceClient = F2FBiz.CreateClientInstance(BarcodePay.serverUrl, appID, privateKey, BarcodePay.version, BarcodePay.sign_type, alipayPublicKey, BarcodePay.charset);
            AlipayTradeRefundContentBuilder builder = new AlipayTradeRefundContentBuilder();
            builder.out_trade_no = orderNo;
            builder.refund_amount = payAmount;
            common.AddLog("支付宝退款请求:" + builder.BuildJson());

            AlipayF2FRefundResult result = serviceClient.tradeRefund(builder);
            switch (result.Status)
            {
                case ResultEnum.SUCCESS:
                    return result.response.Code;
                case ResultEnum.FAILED:
                    return result.response.SubMsg;
                default:
                    return "网络异常，请检查网络配置后重试";
            }
        }
    }
}
