/*
 * Declares plain property bags nested in ChargeBll for an exchange with an outside service.
 * EsayQr2 carries organisation identifiers, a signature and an EsayQrData2 payload of original
 * trace values. EsayQrData carries an auth code, order info and a trade amount. OuterResponse
 * nests a token under NData. None of these types holds any logic.
 */
using System.Data.SqlClient;
using System.Security.Cryptography;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Ado;
using static COSystemLib.Util;
using System.Transactions;
using SydeBex.Entity.Charge;
using WyglClass.Charge;
using PrideNex.Service.Workflow;
using System.DirectoryServices;
using WyglClass.ParingCloud;

namespace SydeBex.BLL.Charge
{
    /// <summary>
    /// 业务逻辑类ChargeBll
    /// </summary>
    public partial class ChargeBll
    {
        #region   ==BasicMethod==
        public partial class EsayQr
        {
            /// <summary>
            /// 签名类型
            /// </summary>
            public string signType
            {
                // signType has no field of its own and forwards both reads and writes to dc.
                get { return dc; }
                set { dc = value; }
            }
        };

        public class EsayQr2
        {
            /// <summary>
            /// If these types are serialized with Newtonsoft's default settings, the lowercase
            /// property names become the JSON keys exactly as written, so renaming a property
            /// changes the wire format.
            /// </summary>
            public string orgId { get; set; }
            public string orgMercode { get; set; }
            public string orgTermno { get; set; }
            public string orgTrace { get; set; }
            public string sign { get; set; }
            public string signType { get; set; }
            public EsayQrData2 data { get; set; }
        };

        public class EsayQrData
        {
            public string authCode { get; set; }
            public string orderInfo { get; set; }
            /// <summary>
            /// tradeAmt is held as text, so the caller chooses its number format.
            /// </summary>
            public string tradeAmt { get; set; }
        };

        public class EsayQrData2
        {
            public string oriOrgTrace { get; set; }
            public string oriOutTrace { get; set; }
        };

        public class OuterResponse
        {
            public string code { get; set; }
            public NData data { get; set; }
        }

        public class NData
        {
            public string token { get; set; }
        }

        #endregion
    }
}
