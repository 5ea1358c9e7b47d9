// Stands in for the results of Com.Alipay.Model in the Alipay F2FPayDll.dll.
using Aop.Api.Response;

namespace Com.Alipay.Model
{
    public enum ResultEnum
    {
        SUCCESS,
        FAILED,
        UNKNOWN
    }

    public class AlipayF2FPayResult
    {
        public ResultEnum Status { get; set; }

        public AlipayTradePayResponse response { get; set; }
    }

    public class AlipayF2FPrecreateResult
    {
        public ResultEnum Status { get; set; }

        public AlipayTradePrecreateResponse response { get; set; }
    }

    public class AlipayF2FRefundResult
    {
        public ResultEnum Status { get; set; }

        public AlipayTradeRefundResponse response { get; set; }
    }
}
