// Stands in for the alipay.trade.wap.pay model, request and response of the Alipay AopSdk.dll.
using Newtonsoft.Json;

namespace Aop.Api.Domain
{
    /// <summary>
    /// Only six of the alipay.trade.wap.pay business fields are modelled here, while the AopSdk
    /// model has more, such as timeout_express.
    /// </summary>
    public class AlipayTradeWapPayModel : AopObject
    {
        [JsonProperty("body")]
        public string Body { get; set; }

        [JsonProperty("subject")]
        public string Subject { get; set; }

        [JsonProperty("out_trade_no")]
        public string OutTradeNo { get; set; }

        [JsonProperty("total_amount")]
        public string TotalAmount { get; set; }

        [JsonProperty("product_code")]
        public string ProductCode { get; set; }

        [JsonProperty("quit_url")]
        public string QuitUrl { get; set; }
    }
}

namespace Aop.Api.Response
{
    public class AlipayTradeWapPayResponse : AopResponse
    {
    }
}

namespace Aop.Api.Request
{
    using Aop.Api.Response;

    public class AlipayTradeWapPayRequest : IAopRequest<AlipayTradeWapPayResponse>
    {
        private string notifyUrl;
        private string returnUrl;
        private AopObject bizModel;

        public void SetNotifyUrl(string notifyUrl)
        {
            this.notifyUrl = notifyUrl;
        }

        public void SetReturnUrl(string returnUrl)
        {
            this.returnUrl = returnUrl;
        }

        public void SetBizModel(AopObject bizModel)
        {
            this.bizModel = bizModel;
        }

        public string GetApiName()
        {
            return "alipay.trade.wap.pay";
        }

        public string GetNotifyUrl()
        {
            return notifyUrl;
        }

        public string GetReturnUrl()
        {
            return returnUrl;
        }

        public AopObject GetBizModel()
        {
            return bizModel;
        }
    }
}
