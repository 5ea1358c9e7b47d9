/*
 * Holds one QR-code order request as public properties, with data carrying the order payload. The
 * class is nested in ChargeBll and declared partial, so its members can be spread over more than
 * one file.
 */
namespace SydeBex.BLL.Charge
{
    public partial class ChargeBll
    {
        /// <summary>
        /// 易生二维码下单请求(签名类型signType见ChargeBll.EsayQrModels.cs)
        /// </summary>
        public partial class EsayQr
        {
            private string dc;

            public string orgId { get; set; }
            public string orgMercode { get; set; }
            public string orgTermno { get; set; }
            public string orgTrace { get; set; }
            public string sign { get; set; }
            public EsayQrData data { get; set; }
        }
    }
}
