// Stands in for the alipay.trade.create model, request and response of the Alipay AopSdk.dll.
using Newtonsoft.Json;

namespace Aop.Api.Domain
{
    public class AlipayTradeCreateModel : AopObject
    {
        [JsonProperty("out_trade_no")]
        public string OutTradeNo { get; set; }

        [JsonProperty("total_amount")]
        public string TotalAmount { get; set; }

        [JsonProperty("subject")]
        public string Subject { get; set; }

        [JsonProperty("timeout_express")]
        public string TimeoutExpress { get; set; }

        [JsonProperty("buyer_open_id")]
        public string BuyerOpenId { get; set; }

        [JsonProperty("product_code")]
        public string ProductCode { get; set; }

        [JsonProperty("seller_id")]
        public string SellerId { get; set; }
    }
}

namespace Aop.Api.Response
{
    public class AlipayTradeCreateResponse : AopResponse
    {
        [JsonProperty("trade_no")]
        public string TradeNo { get; set; }

        [JsonProperty("out_trade_no")]
        public string OutTradeNo { get; set; }
    }
}

namespace Aop.Api.Request
{
    using Aop.Api.Response;

    public class AlipayTradeCreateRequest : IAopRequest<AlipayTradeCreateResponse>
    {
        private string notifyUrl;
        private AopObject bizModel;

        public void SetNotifyUrl(string notifyUrl)
        {
            this.notifyUrl = notifyUrl;
        }

        public void SetBizModel(AopObject bizModel)
        {
            this.bizModel = bizModel;
        }

        public string GetApiName()
        {
            return "alipay.trade.create";
        }

        public string GetNotifyUrl()
        {
            return notifyUrl;
        }

        /// <summary>
        /// Gives a fixed null in this stub and has no setter, while the AopSdk request carries a
        /// return url set through SetReturnUrl.
        /// </summary>
        public string GetReturnUrl()
        {
            return null;
        }

        public AopObject GetBizModel()
        {
            return bizModel;
        }
    }
}
