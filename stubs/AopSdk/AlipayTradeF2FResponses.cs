// Stands in for the alipay.trade.pay, alipay.trade.precreate and alipay.trade.refund responses of the Alipay AopSdk.dll.
using Newtonsoft.Json;

namespace Aop.Api.Response
{
    /// <summary>
    /// Keeps just trade_no and out_trade_no, while the AopSdk response also reads the paid amounts
    /// and the buyer.
    /// </summary>
    public class AlipayTradePayResponse : AopResponse
    {
        [JsonProperty("trade_no")]
        public string TradeNo { get; set; }

        [JsonProperty("out_trade_no")]
        public string OutTradeNo { get; set; }
    }

    public class AlipayTradePrecreateResponse : AopResponse
    {
        [JsonProperty("out_trade_no")]
        public string OutTradeNo { get; set; }

        [JsonProperty("qr_code")]
        public string QrCode { get; set; }
    }

    public class AlipayTradeRefundResponse : AopResponse
    {
        [JsonProperty("trade_no")]
        public string TradeNo { get; set; }

        [JsonProperty("out_trade_no")]
        public string OutTradeNo { get; set; }

        [JsonProperty("refund_fee")]
        public string RefundFee { get; set; }
    }
}
