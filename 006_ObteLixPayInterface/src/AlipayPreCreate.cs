/*
 * CallPay turns one payment request into an Alipay face-to-face precreate (QR code) order for a
 * precinct. It loads that precinct's Alipay settings, builds and logs the request, and records a
 * local order first unless an existing OrderNo is being reused for a renewal. Only then does it
 * call tradePrecreate. On success, DoWaitProcess renders the returned QR text to an image file
 * under ~/Images/ and its file name is put in Return_code. On failure, Return_code holds the error
 * text and OrderNo stays unset, so callers tell the outcomes apart by whether OrderNo is filled.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web;
using System.Web.Security;
using System.IO;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Runtime.Remoting;
using ThoughtWorks.QRCode.Codec;
using ObteLix.PayInterface.Alipay;
using ObteLix.PayInterface.AllInpay;
using ObteLix.PayInterface.Entity;
using Com.Alipay;
using Com.Alipay.Business;
using Com.Alipay.Domain;
using Com.Alipay.Model;
using Newtonsoft.Json;
using COSystemLib.Complex;

namespace ObteLix.PayInterface
{
    #region 当面付
    /// <summary>
    /// 支付宝【当面付】接口
    /// 支付宝当面付模式，也叫扫码支付。即扫商户二维码(正扫)或自己生成二维码让客户扫。
    /// 支付宝当面付的api方式有下面3个：
    //1、alipay.trade.precreate  扫码支付预下单（适合大部分线上线下结合的支付场景）
    //2、alipay.trade.create   统一下单（老，貌似已经不建议使用了）
    //3、alipay.trade.pay    条码支付                   （反扫方式）
    /// 我们使用是alipay.trade.precreate。
    /// </summary>
    public class AlipayPreCreate : ItradePayBase
    {
        #region 当面付公共参数
        /// <summary>
        /// Gateway address passed to F2FBiz.CreateClientInstance for every precreate call.
        /// </summary>
        public static string serverUrl = "https://openapi.alipay.com/gateway.do";
        public static string charset = "utf-8";
        /// <summary>
        /// Default signing type, replaced by RSA2 in CallPay when its conditions hold.
        /// </summary>
        public static string sign_type = "RSA";
        // Request   支付宝版本只提供 1.0
        public static string version = "1.0";
        /// <summary>
        /// 支付宝公钥
        /// </summary>
        public static string alipay_public_key = "MIGfMA0GCSqGSIb3DQEBAQUAA4GNADCBiQKBgQDDI6d306Q8fIfCOaTXyiUeJHkrIvYISRcc73s3vF1ZT7XN8RNPwJxo8pWaJMmvyTn9N4HQ632qJBVHf8sxHi/fEsraprwCtzvzQETrNRwVxLO5jVmRGi60j8Ue1efIlzPXV9je9mkjzOmdssymZkh2QhUrCmZYI/FCEa3/cNMW0QIDAQAB";
        //应用私钥   请勿泄漏该密钥
        public static string merchant_private_key = "YOUR_MERCHANT_PRIVATE_KEY";
        public static string merchant_public_key = "MIGfMA0GCSqGSIb3DQEBAQUAA4GNADCBiQKBgQDNjoN4eoJnAs3nAka5aghXZeRhZwAy6YbZO1eCBoeY3pDEyuGE5ntvCE9A/fl4YaF9V/ATvg1fsPKlf8AxEGysQTcJgvXgmtfTWQi6SExJTmAFQWbiWx08/g4rYDOIeh3cpd5f+zKgz/82CsdTd3k7UrKMTFHGIJyoiGkBirUjgQIDAQAB";
        public static string appId = "YOUR_APP_ID";
        public static string pid = "YOUR_PARTNER_ID"; 

        /// <summary>
        /// One static logger shared by all instances, used to log each request and response as
        /// JSON.
        /// </summary>
        private static COSystemLib.Log.ILogger dbLog = new COSystemLib.Log.DBLogger();
        #endregion

        #region 当面付实现

        /// <summary>
        /// 
        /// </summary>
        /// <param name="payAmount">总付款金额以 “元” 结尾</param>
        /// <param name="contractNo"></param>
        /// <param name="dcontractNo"></param>
        /// <param name="subjectName"></param>
        /// <param name="precinctShortName"></param>
        /// <param name="orderAddress"></param>
        /// <param name="chargePredetail"></param>
        /// <param name="payType"></param>
        /// <param name="isUsingDBAccess"></param>
        /// <param name="dynamic_id"></param>
        /// <param name="trade_type">1=正常微信用户，2=满月钱包</param>
        /// <returns></returns>
        public OrderEntity CallPay(string payAmount, string contractNo, string dcontractNo, string subjectName, string precinctShortName, string orderAddress, string chargePredetail, byte payType, int isUsingDBAccess,
              string dynamic_id, int trade_type, string OpenID, string OrderNo, decimal ScoreBankPaid, string ThirdTransData, int IsNotRound, long ChargeCustomerID, string ChargeCustomerPhone,string PayChannel)
        {
            // The single result object returned on every path; Return_code carries either an error
            // message or, on success, the QR image file name.
            OrderEntity precreateResult = new OrderEntity();
            string message = "";

            string _SmallProgramConfignID = string.Empty;
            string _AlipayPublicKey = string.Empty;
            string _MerchantPrivateKey = string.Empty;
            string _PartnerID = string.Empty;
            string _AppID = string.Empty;

            //获取配置信息
            Common com = new Common();
            // Fills the five settings for this precinct; all five must be non-empty or the call
            // stops below without touching Alipay or the order table.
            com.GetWappaySetting(precinctShortName, out _SmallProgramConfignID, out _AlipayPublicKey, out _MerchantPrivateKey, out _PartnerID, out _AppID);
            if (string.IsNullOrEmpty(_SmallProgramConfignID) || string.IsNullOrEmpty(_AlipayPublicKey) || string.IsNullOrEmpty(_MerchantPrivateKey) ||
                string.IsNullOrEmpty(_PartnerID) || string.IsNullOrEmpty(_AppID))
            {
                message = precinctShortName + "支付宝支付信息未配置";
                precreateResult.Return_code = message;

                return precreateResult;
            }

            // (必填) 订单标题，粗略描述用户的支付目的。如“xxx品牌xxx门店当面付扫码消费”
            string subject = precinctShortName + "-" + subjectName;
            // Truncation runs before the '<' replacement, so the 50-character cap applies to the
            // raw "precinct-subject" text.
            if (subject.Length > 50)
            {
                subject = subject.Substring(0, 50);
            }
            subject = subject.Replace("<", AllInUtil.LEFTParentheses);
            // (必填) 商户网站订单系统中唯一订单号，64个字符以内，只能包含字母、数字、下划线，
            // 需保证商户系统端不能重复，建议通过数据库sequence生成，
            string outTradeNo;
            //续费订单重新创建支付二维码，使用原订单
            if (COSystemLib.Base.PublicFuction.CNullToStr(OrderNo) == "")
                outTradeNo = GuidTo16String();
            else
                outTradeNo = OrderNo;

            //支付宝服务器主动通知商户网站里指定的页面http路径。
            string Url = Alipay.Config.Notify_url;
            // Example: trade_type 2 with a 1,200-character private key still switches to RSA2
            // because of the length test; trade_type 1 always uses RSA2.
            string signtype = sign_type;
            if (trade_type == 1 || _MerchantPrivateKey.Length > 1000)
                signtype = "RSA2";
            // The client is built from the per-precinct app id and keys loaded above.
            IAlipayTradeService serviceClient = F2FBiz.CreateClientInstance(serverUrl, _AppID, _MerchantPrivateKey, version, signtype, _AlipayPublicKey, charset);

            // 创建请求builder，设置请求参数
            AlipayTradePrecreateContentBuilder builder = BuildPrecreateContent(payAmount, subject, _PartnerID, outTradeNo);
            // Request is logged to both stores before the order insert, so it is recorded even
            // when the insert fails.
            string requestdata = Newtonsoft.Json.JsonConvert.SerializeObject(builder);
            dbLog.LogMessage("支付宝支付请求:" + requestdata);
            new COSystemLib.Ado.SystemOperationLog().add("支付宝支付请求:" + requestdata);
            precreateResult.OrderAddress = orderAddress;
            // decimal.Parse throws on non-numeric text, which escapes CallPay before any order is
            // inserted or Alipay is called.
            precreateResult.OrderAmount = decimal.Parse(payAmount);
            precreateResult.PrecinctShortName = precinctShortName;
            precreateResult.SubjectName = subjectName;
            precreateResult.ContractNos = contractNo;
            precreateResult.PayType = payType;

            //预交易订单从第一单预下订开始，后面修支付宝返回条件只处理不插入订单
            //续费订单重新创建支付二维码，不需重新预下订单（保证重新支付，使用的是同一OrderNos）
            if (COSystemLib.Base.PublicFuction.CNullToStr(OrderNo) == "")
            {
                // Runs only for new orders; a renewal passes its existing OrderNo, so the same
                // order number is sent again and no second row is added.
                var ret = com.AddOrder(_SmallProgramConfignID, outTradeNo, precinctShortName, contractNo, dcontractNo, subject, orderAddress,
                                   chargePredetail, decimal.Parse(payAmount), payType, isUsingDBAccess, ScoreBankPaid, ThirdTransData, IsNotRound, ChargeCustomerID, ChargeCustomerPhone, PayChannel);
                // A negative Code aborts before the Alipay call, leaving OrderNo unset and the
                // insert error in Return_code.
                if (ret.Code < 0)
                {
                    precreateResult.Return_code = "插入订单[" + outTradeNo + "]失败：" + ret.Message;
                    return precreateResult;
                }
            }

            // Url is the notify address Alipay calls back asynchronously; this call itself only
            // returns the precreate status.
            AlipayF2FPrecreateResult result = serviceClient.tradePrecreate(builder, Url);
            string responseData = Newtonsoft.Json.JsonConvert.SerializeObject(result);
            dbLog.LogMessage("支付宝支返回:" + responseData);
            new COSystemLib.Ado.SystemOperationLog().add("支付宝支返回:" + responseData);
            //根据状态值进行业务处理
            switch (result.Status)
            {
                case ResultEnum.SUCCESS:  //下发生二维码
                    message = DoWaitProcess(result);
                    // OrderNo is set only here, so callers can treat a filled OrderNo as success.
                    precreateResult.OrderNo = outTradeNo;
                    break;

                case ResultEnum.FAILED:  //为错误响应 
                    // The raw response body becomes Return_code, so callers get Alipay's error
                    // text rather than an image name.
                    message = result.response.Body;
                    break;
                // 未返回明确结果，接口调用超时或支付宝服务发生错误，根据App 定时查询交易状态

                case ResultEnum.UNKNOWN:
                    // A null response means no reply arrived at all, reported as a configuration
                    // or network problem rather than a gateway error.
                    if (result.response == null)
                        message = "配置或网络异常，请检查后重试";
                    else
                        message = "系统异常，请更新外部订单后重新发起请求";
                    break;
            }
            precreateResult.Return_code = message;
            return precreateResult;

        }
        #endregion

        #region 辅助方法
        /// <summary>
        /// 当面付的预下单：创建商户请求的参数务必和支付宝返回的参数完整匹配
        /// </summary>
        /// <param name="payAmount"></param>
        /// <param name="subject"></param>
        /// <param name="_PartnerID"></param>
        /// <param name="out_trade_no"></param>
        /// <returns></returns>
        private AlipayTradePrecreateContentBuilder BuildPrecreateContent(string payAmount, string subject, string _PartnerID, string out_trade_no)
        {
            // 创建请求builder，设置请求参数
            AlipayTradePrecreateContentBuilder builder = new AlipayTradePrecreateContentBuilder()
            {
                seller_id = _PartnerID,
                out_trade_no = out_trade_no,
                total_amount = payAmount,
                subject = subject,
                time_expire = DateTime.Now.AddMinutes(2).ToString("yyyy-MM-dd HH:mm:ss"),
                body = "",
                store_id = "示例门店",
                operator_id = "obtelix"
            };

            // One synthetic goods line priced at the full amount with quantity 1, so the goods
            // total matches total_amount; for "12.50" the item is 12.50 × 1.
            List<GoodsInfo> goodsDetail = new List<GoodsInfo>();
            GoodsInfo goods1 = new GoodsInfo()
            {
                goods_id = "goods id",
                goods_name = "goods name",
                price = payAmount,
                quantity = "1"
            };
            goodsDetail.Add(goods1);
            builder.goods_detail = goodsDetail;
            return builder;
        }

        /// <summary>
        /// 生成二维码图片并返回图片文件名
        /// </summary>
        /// <param name="precreateResult"></param>
        /// <returns></returns>
        private string DoWaitProcess(AlipayF2FPrecreateResult precreateResult)
        {

            // Builds a QR code from the QrCode text in the precreate response and saves it as an
            // image, returning just the file name.
            Bitmap objImage;
            string strEncoderContent = precreateResult.response.QrCode;
            QRCodeEncoder qrCodeEncoder = new QRCodeEncoder();
            //编码样式
            qrCodeEncoder.QRCodeEncodeMode = QRCodeEncoder.ENCODE_MODE.BYTE;
            //纠错级别
            qrCodeEncoder.QRCodeErrorCorrect = QRCodeEncoder.ERROR_CORRECTION.H;
            //缩放比例
            qrCodeEncoder.QRCodeScale = 3;
            //版本
            qrCodeEncoder.QRCodeVersion = 8;
            // Content is encoded as UTF-8 bytes with the byte mode, level H error correction,
            // scale 3 and fixed version 8 set above.
            objImage = qrCodeEncoder.Encode(strEncoderContent, Encoding.UTF8);

            // Name is the 14-digit local timestamp, then a new GUID as 32 hex digits, so two
            // requests in the same instant still get different names.
            string strImageName = System.DateTime.Now.ToString("yyyyMMddHHmmss") + Guid.NewGuid().ToString("N") + ".jpg";
            // Depends on HttpContext.Current, so it only works inside a web request; outside one
            // the context is null and this line throws.
            string path = HttpContext.Current.Server.MapPath("~/Images/");
            // Creating the folder on demand lets the first call on a fresh deployment succeed.
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            // The file stays on disk; only its name is returned, so callers must build the
            // ~/Images/ URL themselves.
            objImage.Save(path + strImageName);
            return strImageName;
        }


        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        private string GuidTo16String()
        {
            // Multiplies (byte + 1) over the 16 GUID bytes in a long, then subtracts the current
            // ticks and formats the result as lowercase hex.
            long i = 1;
            foreach (byte b in Guid.NewGuid().ToByteArray())
                i *= ((int)b + 1);
            // A negative difference prints as 16 two's-complement hex digits; a positive one drops
            // leading zeros, so the string can be shorter than 16.
            return string.Format("{0:x}", i - DateTime.Now.Ticks);

        }


        #endregion
        #endregion
    }
}
