// Stands in for the request builders of Com.Alipay.Domain in the Alipay F2FPayDll.dll.
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Com.Alipay.Domain
{
    public abstract class JsonBuilder
    {
        public string BuildJson()
        {
            return JsonConvert.SerializeObject(this, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
        }
    }

    public class GoodsInfo
    {
        public string goods_id { get; set; }

        public string goods_name { get; set; }

        public string price { get; set; }

        public string quantity { get; set; }
    }

    public class AlipayTradePayContentBuilder : JsonBuilder
    {
        public string out_trade_no { get; set; }

        public string scene { get; set; }

        public string auth_code { get; set; }

        public string seller_id { get; set; }

        public string total_amount { get; set; }

        public string subject { get; set; }

        public string body { get; set; }

        public string operator_id { get; set; }

        public string store_id { get; set; }

        public string timeout_express { get; set; }

        public List<GoodsInfo> goods_detail { get; set; }
    }

    public class AlipayTradePrecreateContentBuilder : JsonBuilder
    {
        public string out_trade_no { get; set; }

        public string seller_id { get; set; }

        public string total_amount { get; set; }

        public string subject { get; set; }

        public string body { get; set; }

        public string operator_id { get; set; }

        public string store_id { get; set; }

        public string time_expire { get; set; }

        public List<GoodsInfo> goods_detail { get; set; }
    }

    public class AlipayTradeRefundContentBuilder : JsonBuilder
    {
        public string out_trade_no { get; set; }

        public string trade_no { get; set; }

        public string refund_amount { get; set; }

        public string out_request_no { get; set; }

        public string refund_reason { get; set; }

        public string store_id { get; set; }

        public string operator_id { get; set; }
    }
}
