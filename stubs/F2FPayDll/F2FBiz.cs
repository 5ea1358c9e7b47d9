// Stands in for Com.Alipay.F2FBiz and IAlipayTradeService of the Alipay F2FPayDll.dll.
using Com.Alipay.Domain;
using Com.Alipay.Model;

namespace Com.Alipay
{
    public interface IAlipayTradeService
    {
        AlipayF2FPayResult tradePay(AlipayTradePayContentBuilder builder, string notify_url);

        AlipayF2FPrecreateResult tradePrecreate(AlipayTradePrecreateContentBuilder builder, string notify_url);

        AlipayF2FRefundResult tradeRefund(AlipayTradeRefundContentBuilder builder);
    }

    public class F2FBiz
    {
        public static IAlipayTradeService CreateClientInstance(string serverUrl, string appId, string merchant_private_key, string version, string sign_type, string alipay_public_key, string charset)
        {
            return new Com.Alipay.Business.AlipayTradeImpl(serverUrl, appId, merchant_private_key, "json", version, sign_type, alipay_public_key, charset);
        }
    }
}
