/*
 * Runs an Alipay face-to-face barcode payment for one estate. CallPay reads that estate's app id,
 * keys and partner id, records a new order unless an order number is supplied, builds a trade-pay
 * request with BuildPayContent, sends it to the gateway and maps the outcome into an OrderEntity.
 * Missing settings or a failed order insert end the call before any gateway request. The static
 * gateway address, charset, signature type and version are used to create a new client on every
 * call, and GuidTo16String makes the merchant order number.
 */
using COSystemLib.Base;
using System;
using System.Collections.Generic;
using System.Web;
using ObteLix.PayInterface.Alipay;
using Newtonsoft.Json;
using Com.Alipay;
using Com.Alipay.Business;
using Com.Alipay.Domain;
using Com.Alipay.Model;
using ObteLix.Service;
using ObteLix.PayInterface.Entity;

namespace ObteLix.PayInterface
{
    public class BarcodePay:ItradePayBase
    {
        #region Attributes
        /// <summary>
        /// 支付宝网关地址
        /// </summary>
        public static String serverUrl = "https://openapi.alipay.com/gateway.do";

        /// <summary>
        /// 编码
        /// </summary>
        public static String charset = "utf-8";

        /// <summary>
        /// 签名类型
        /// </summary>
        public static String sign_type = "RSA";

        /// <summary>
        /// 版本号
        /// </summary>
        public static String version = "1.0";
        //暂时不用
        public static String alipay_public_key = "MIGfMA0GCSqGSIb3DQEBAQUAA4GNADCBiQKBgQDDI6d306Q8fIfCOaTXyiUeJHkrIvYISRcc73s3vF1ZT7XN8RNPwJxo8pWaJMmvyTn9N4HQ632qJBVHf8sxHi/fEsraprwCtzvzQETrNRwVxLO5jVmRGi60j8Ue1efIlzPXV9je9mkjzOmdssymZkh2QhUrCmZYI/FCEa3/cNMW0QIDAQAB";

        public static String merchant_private_key = "<MERCHANT_PRIVATE_KEY>";

        public static String merchant_public_key = "MIGfMA0GCSqGSIb3DQEBAQUAA4GNADCBiQKBgQDNjoN4eoJnAs3nAka5aghXZeRhZwAy6YbZO1eCBoeY3pDEyuGE5ntvCE9A/fl4YaF9V/ATvg1fsPKlf8AxEGysQTcJgvXgmtfTWQi6SExJTmAFQWbiWx08/g4rYDOIeh3cpd5f+zKgz/82CsdTd3k7UrKMTFHGIJyoiGkBirUjgQIDAQAB";

        public static string appId = "<ALIPAY_APP_ID>";

        public static string pid = "<ALIPAY_PARTNER_ID>";

        #endregion

        public BarcodePay()
        { }


        /// <summary>
        /// 支付
        /// </summary>
        /// <param name="payAmount">支付金额</param>
        /// <param name="contractNo">合同号</param>
        /// <param name="subjectName">费项名称</param>
        /// <param name="precinctShortName">小区简称(多个小区用;分开)</param>
        /// <param name="orderAddress">订单地址(多个小区用;分开)</param>
        /// <param name="chargePredetail">费项编号(费项编号用分号隔开)</param>
        /// <param name="payType">支付方式</param>
        /// <param name="isUsingDBAccess">是否将数据添加到数据库中 0-否 1-是</param>
        public OrderEntity CallPay(String payAmount, String contractNo, String dcontractNo, String subjectName, String precinctShortName, String orderAddress, String chargePredetail, Byte payType, int isUsingDBAccess, string dynamic_id, int trade_type, string OpenID, string OrderNo, decimal ScoreBankPaid, string ThirdTransData, int IsNotRound, Int64 ChargeCustomerID, string ChargeCustomerPhone, string PayChannel)
        {
            // Return_code ends up holding one of these: a settings or insert error, the gateway
            // code on success, the gateway sub-message on failure, or a network notice when the
            // outcome is unknown.
            string Result = "";
            string _AppID = string.Empty, _PartnerId = string.Empty, _MD5Key = string.Empty, _RSAPrivateKey = string.Empty, _RSAPublicKey = string.Empty;
            // Settings are looked up on every call by precinctShortName, so one instance serves
            // any estate; all five out values must be non-empty to continue.
            new Common().GetWappaySetting(precinctShortName, out _AppID, out _MD5Key, out _RSAPrivateKey, out _RSAPublicKey, out _PartnerId);

            // Missing settings return at once with the not-configured message; no order is
            // recorded and the gateway is not called.
            if (String.IsNullOrEmpty(_AppID) || String.IsNullOrEmpty(_MD5Key) || String.IsNullOrEmpty(_RSAPrivateKey) || String.IsNullOrEmpty(_RSAPublicKey) || String.IsNullOrEmpty(_PartnerId))
            {
                Result = precinctShortName + "支付宝支付信息未配置";
                return new OrderEntity { Return_code = Result };
            }
            string subject = precinctShortName + "-" + subjectName;
            //订单标题
            if (subject.Length > 180)
            {
                // Example: a 10-character estate prefix, the dash and a 200-character item name
                // give 211 characters, which are cut to the first 180.
                subject = subject.Substring(0, 180);
            }

            // This number is generated even when OrderNo is supplied, and in that case it is
            // replaced below.
            String out_trade_no = GuidTo16String();
            //商户订单号，商户网站订单系统中唯一订单号，必填              
            String notify_url = ObteLix.PayInterface.Alipay.Config.Notify_url + "?PrecinctShortName=" + precinctShortName;
            // A blank or missing OrderNo means a new order: it is stored under the generated
            // out_trade_no. A supplied OrderNo skips AddOrder and is sent to the gateway as
            // out_trade_no in place of the generated one. A failed insert returns before the
            // gateway is called.
            string orderNo = COSystemLib.Base.PublicFuction.CNullToStr(OrderNo);
            if (orderNo == "")
            {
                // Decimal.Parse throws a FormatException for amount text that isn't a number,
                // which ends the call here with no order stored.
                ReturnCode rc = new Common().AddOrder(_AppID, out_trade_no, precinctShortName, contractNo, dcontractNo, subject, orderAddress, chargePredetail, Decimal.Parse(payAmount), payType, isUsingDBAccess, ScoreBankPaid, ThirdTransData, IsNotRound, ChargeCustomerID, ChargeCustomerPhone, PayChannel);
                // A negative Code marks a failed insert; zero or a positive code goes on to the
                // gateway.
                if (rc.Code < 0)
                    return new OrderEntity { Return_code = "插入订单[" + out_trade_no + "]失败：" + rc.Message };
            }
            else
                out_trade_no = OrderNo;

            /// 创建：AlipayF2FPayResult
            Com.Alipay.IAlipayTradeService serviceClient = F2FBiz.CreateClientInstance(serverUrl, _PartnerId, _RSAPrivateKey, version, sign_type, _MD5Key, charset);//F2FBiz 里面包含支付、查询等各种功能相应的类
            // The fourth argument fills the builder's seller_id. GetWappaySetting gives the
            // PartnerID column in its fourth out value, so _RSAPublicKey holds the per-estate
            // partner id that goes out as the seller id here.
            AlipayTradePayContentBuilder builder = BuildPayContent(payAmount, subject, _RSAPublicKey, dynamic_id, out_trade_no);

            // tradePay sends the signed request with notify_url as the asynchronous callback
            // address. The result status then chooses what Return_code holds.
            AlipayF2FPayResult result = serviceClient.tradePay(builder, notify_url);
            var order = new OrderEntity();

            switch (result.Status)
            {
                // Only a successful payment fills TradeNo, the gateway's own trade number.
                case ResultEnum.SUCCESS:
                    Result = result.response.Code;
                    order.TradeNo = result.response.TradeNo;
                    break;
                case ResultEnum.FAILED:
                    Result = result.response.SubMsg;
                    break;
                // UNKNOWN leaves the trade outcome undecided, and the message asks for a retry
                // under a new external order number rather than the same one.
                case ResultEnum.UNKNOWN:
                    Result = "网络异常，请检查网络配置后，更换外部订单号重试";
                    break;

            }
            // These fields are set for every gateway outcome, so a failed payment still returns
            // the order number, amount and estate along with the message.
            order.OrderNo = out_trade_no;
            order.OrderAddress = orderAddress;
            order.OrderAmount = Decimal.Parse(payAmount);
            order.PrecinctShortName = precinctShortName;
            order.SubjectName = subjectName;
            order.ContractNos = contractNo;
            order.PayType = payType;
            order.Return_code = Result;
            
            return order;
        }

       

        /// <summary>
        /// Fills a bar_code scene request. auth_code is the payer's barcode from dynamic_id,
        /// seller_id comes from the _PartnerID argument, and timeout_express gives two minutes to
        /// pay. A single goods line carries the whole amount at quantity 1: for example, an amount
        /// of 25.00 gives one item priced 25.00, so the goods total matches total_amount.
        /// </summary>
        private AlipayTradePayContentBuilder BuildPayContent(string payAmount, string subject, string _PartnerID, string dynamic_id, string out_trade_no)
        {
            AlipayTradePayContentBuilder builder = new AlipayTradePayContentBuilder();
            builder.seller_id = _PartnerID; //卖家支付宝用户号
            builder.out_trade_no = out_trade_no;                      //订单号
            builder.scene = "bar_code";                         //当面付场景
            builder.auth_code=dynamic_id;  //付款条码
            builder.total_amount = payAmount;                //订单总金额
            builder.subject = subject;                          //订单标题
            builder.timeout_express = "2m";                   //订单允许的最晚付款时间              
            builder.body = "";                                   //订单描述
            // store_id and operator_id are the same fixed text for every estate.
            builder.store_id = "示例门店";
            builder.operator_id = "obtelix";

            List<GoodsInfo> goodsDetail = new List<GoodsInfo>();
            GoodsInfo goods1 = new GoodsInfo();
            goods1.goods_id = "goods id";
            goods1.goods_name = "goods name";
            goods1.price = payAmount;
            goods1.quantity = "1";
            goodsDetail.Add(goods1);
            builder.goods_detail = goodsDetail;               //商品明细列表
            return builder;
        }

        /// <summary>
        /// Multiplies (byte + 1) over all 16 bytes of a new Guid into a long, subtracts the current
        /// DateTime.Now.Ticks and formats the difference as lowercase hex. Each factor lies between
        /// 1 and 256, so the product quickly passes the range of long and wraps in the default
        /// unchecked context. A negative difference prints as 16 hex digits in two's complement,
        /// and a positive one as up to 16 digits.
        /// </summary>
        private string GuidTo16String()
        {
            long i = 1;
            byte flag;
            Guid uid = Guid.NewGuid();
            byte[] bb = uid.ToByteArray();
            foreach (byte b in bb)
            {
                flag = b;
                i *= ((int)flag + 1);
            }
            return string.Format("{0:x}", i - DateTime.Now.Ticks);
        }

    }
}
