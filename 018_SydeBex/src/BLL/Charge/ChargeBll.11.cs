/*
 * Request and response shapes for a QR-code store order exchange. EsayQr2 carries org, merchant,
 * terminal and trace identifiers, a signature and a nested EsayQrData2, and OuterResponse wraps a
 * code around a token.
 */
using COSystemLib.Base;
using SydeBex.Entity.Charge;
using COSystemLib;
using ObteLix.PayInterface;
using ObteLix.O2O.Services.ChargeO2OServices;
using WyglClass;

namespace SydeBex.BLL.Charge
{
    public partial class ChargeBll
    {
        #region 二维码门店下单JSON实体

        public partial class EsayQr
        {
            /// <summary>
            /// signType has no storage of its own: it reads and writes the dc field of EsayQr, so
            /// setting either changes both.
            /// </summary>
            public string signType
            {
                get { return dc; }
                set { dc = value; }
            }
        }

        public class EsayQr2
        {
            public string orgId { get; set; }

            public string orgMercode { get; set; }

            public string orgTermno { get; set; }

            public string orgTrace { get; set; }

            public string sign { get; set; }

            public string signType { get; set; }

            public EsayQrData2 data { get; set; }
        }

        /// <summary>
        /// Holds the payer's auth code, the order description and the trade amount, all as strings.
        /// </summary>
        public class EsayQrData
        {
            public string authCode { get; set; }

            public string orderInfo { get; set; }

            public string tradeAmt { get; set; }
        }

        /// <summary>
        /// Points back to an earlier transaction by its org-side and outside trace numbers; EsayQr2
        /// embeds it as data.
        /// </summary>
        public class EsayQrData2
        {
            public string oriOrgTrace { get; set; }

            public string oriOutTrace { get; set; }
        }

        public class OuterResponse
        {
            public string code { get; set; }

            public NData data { get; set; }
        }

        /// <summary>
        /// Holds only the token carried inside OuterResponse.data.
        /// </summary>
        public class NData 
        {
             public string token { get; set; }
        }
        #endregion
    }
}
