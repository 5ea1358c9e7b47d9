/*
 * Places WeChat Pay unified orders for property charges and for parking-cloud parking fees, and
 * fetches OAuth tokens for a code. CallPay and ParkingCloudPay follow the same path: load merchant
 * settings through Common, return early with a message in Return_code if they are incomplete,
 * record the order locally, build and sign a WxPayData request, post it, log request and response,
 * and copy the answer into an entity. Both read the client IP from HttpContext.Current, so they
 * need a live web request. CallPay picks the trade type from OpenID and trade_type, then shapes
 * its result for that type: a QR image file, client signing fields, or an H5 URL.
 */
using COSystemLib.Ado;
using COSystemLib.Base;
using COSystemLib.Log;
using System;
using WxPayAPI;
using System.Web;
using ThoughtWorks.QRCode.Codec;
using System.Drawing;
using System.IO;
using ThoughtWorks.QRCode.Codec.Data;
using System.Drawing.Imaging;
using ObteLix.PayInterface.Entity;


namespace ObteLix.PayInterface
{
    /// <summary>
    /// Implements ItradePayBase for WeChat Pay; instances hold no state of their own.
    /// </summary>
    public class WxUnifiedOrder : ItradePayBase
    {
        /// <summary>
        /// Static, so one logger serves every instance and the static ParkingCloudPay.
        /// </summary>
        private static ILogger dbLog = new DBLogger();
        public WxUnifiedOrder()
        {

        }
        public OrderEntity CallPay(string payAmount, string contractNo, string dcontractNo, string subjectName, string precinctShortName, string orderAddress, string chargePredetail, byte payType, int isUsingDBAccess, string dynamic_id, int trade_type, string OpenID, string OrderNo, decimal ScoreBankPaid, string ThirdTransData, int IsNotRound, long ChargeCustomerID, string ChargeCustomerPhone, string PayChannel)
        {
            // When contract numbers are given, any chargePredetail passed with them is cleared
            // before AddOrder sees it.
            if (PublicFuction.CNullToStr(contractNo) != "")
            { 
                chargePredetail = ""; 
            }
            OrderEntity Entity = new OrderEntity();
            string return_msg = "";
            string mch_id = string.Empty;
            string appid = string.Empty;
            string Key = string.Empty;
            string sub_appid = string.Empty;
            string sub_mch_id = string.Empty;
            string wxpaykey = string.Empty;
            int wxPayType = 0;
            // Reads the caller address from the current web request; with no HttpContext this line
            // throws NullReferenceException.
            string client_ip = PublicFuction.CNullToStr(System.Web.HttpContext.Current.Request.UserHostAddress);
            ISetBaseInfo baseinfo = new Common();
            baseinfo.GetWXpaySetting(precinctShortName, PayChannel, out mch_id, out appid, out Key, out wxpaykey, out sub_appid, out sub_mch_id, out wxPayType);

            // Settings are per precinct and pay channel; any of these four coming back null or
            // empty stops the call before an order is recorded, while sub_appid and sub_mch_id are
            // optional.
            if (string.IsNullOrEmpty(mch_id) || string.IsNullOrEmpty(appid) || string.IsNullOrEmpty(Key) || string.IsNullOrEmpty(wxpaykey))
            {
                return_msg = precinctShortName + "微信支付信息未配置";
                Entity.Return_code = return_msg;
                return Entity;
            }
            string unifiedUrl = "https://api.mch.weixin.qq.com/pay/unifiedorder";
            string subject = subjectName;
            // The goods description is cut to its first 40 characters before '<' is replaced, e.g.
            // a 45-character subject keeps characters 0 to 39.
            if (subject.Length > 40)
            {
                subject = subject.Substring(0, 40);
            }
            subject = subject.Replace("<", AllInpay.AllInUtil.LEFTParentheses);
            // A fresh id is made on each call but is kept only when no OrderNo is passed in.
            string id = this.GuidTo16String();
            string notify_url = ObteLix.PayInterface.Alipay.Config.Notify_url;
            // Empty OrderNo means a new payment: the order is recorded locally under the fresh id
            // before WeChat is called, so a failure to record it returns here with no request
            // sent.
            if (PublicFuction.CNullToStr(OrderNo) == "")
            {
                ReturnCode rc = baseinfo.AddOrder(mch_id, id, precinctShortName, contractNo, dcontractNo, subject, orderAddress, chargePredetail, decimal.Parse(payAmount), payType, isUsingDBAccess, ScoreBankPaid, ThirdTransData, IsNotRound, ChargeCustomerID, ChargeCustomerPhone, PayChannel);
                // Negative codes abort. -5002 to -5004 get their own messages and any other
                // negative code gets the generic -5001 text, e.g. -7 shows the -5001 message.
                if (rc.Code < 0)
                {
                    string msg = "发起支付失败：请刷新待缴费列表后重试(-5001)";
                    if (rc.Code == -5002)
                    {
                        msg = "此应收款在银行托收单中已存在(-5002)";
                    }
                    if (rc.Code == -5003)
                    {
                        msg = "此应收款已经在应收数减免申请中审批(-5003)";
                    }
                    if (rc.Code == -5004)
                    {
                        msg = "此应收款已经在应收数调整流程中审批(-5004)";
                    }
                    Entity.Return_code = msg;
                    return Entity;
                }
            }
            else
            {
                // A given OrderNo pays an existing order again: its number is reused as
                // out_trade_no and the subject is reloaded from storage, so the 40-character cut
                // and '<' replacement above do not apply to it.
                id = OrderNo;
                subject = baseinfo.getWXpaySubject(id, precinctShortName, isUsingDBAccess);

            }
            WxPayData data = new WxPayData();
            data.SetValue("body", subject);//商品描述 
            data.SetValue("attach", precinctShortName);
            data.SetValue("out_trade_no", id);//商户订单号
            // Yuan become fen through a double product, e.g. "12.5" gives 1250; payAmount must
            // parse as a number or double.Parse throws.
            data.SetValue("total_fee", PublicFuction.CNullToInt(double.Parse(payAmount) * 100));//总金额
            data.SetValue("time_start", DateTime.Now.ToString("yyyyMMddHHmmss"));//交易起始时间
            // The order can be paid only within two minutes of being placed.
            data.SetValue("time_expire", DateTime.Now.AddMinutes(2).ToString("yyyyMMddHHmmss"));//交易结束时间
            data.SetValue("goods_tag", "obtelix");//商品标记
            // A non-empty OpenID overrides trade_type with 3 (JSAPI) whatever the caller passed.
            if (PublicFuction.CNullToStr(OpenID) != "")
            {
                trade_type = 3;
                data.SetValue("trade_type", "JSAPI");//交易类型
                // With both sub ids configured, wxPayType 1 sends the payer's OpenID as sub_openid
                // and any other value sends it as openid; without them it is always openid.
                if (!string.IsNullOrEmpty(sub_appid) && !string.IsNullOrEmpty(sub_mch_id))
                {
                    if (wxPayType == 1)
                    {
                        data.SetValue("sub_openid", PublicFuction.CNullToStr(OpenID));
                    }
                    else
                    {
                        data.SetValue("openid", PublicFuction.CNullToStr(OpenID));
                    }
                }
                else
                {
                    data.SetValue("openid", PublicFuction.CNullToStr(OpenID));
                }
            }
            else if (trade_type == 2)
            {
                data.SetValue("trade_type", "MWEB");//交易类型
                data.SetValue("scene_info", "{\"h5_info\": {\"type\":\"Wap\",\"wap_url\": \"" + notify_url + "\",\"wap_name\": \"云邻物业缴费\"}} ");
            }
            else if (trade_type == 1)
            {
                data.SetValue("trade_type", "APP");//交易类型
            }
            else
            {
                data.SetValue("trade_type", "NATIVE");//交易类型
            }
            data.SetValue("product_id", id);//商品ID
            data.SetValue("notify_url", notify_url);
            data.SetValue("appid", appid);//公众账号ID
            data.SetValue("mch_id", mch_id);//商户号
            // The sub ids are sent only as a pair; one alone is ignored, the same test used for
            // the openid choice above.
            if (!string.IsNullOrEmpty(sub_appid) && !string.IsNullOrEmpty(sub_mch_id))
            {
                data.SetValue("sub_appid", sub_appid);
                data.SetValue("sub_mch_id", sub_mch_id);
            }
            data.SetValue("spbill_create_ip", client_ip);//终端IP
            data.SetValue("nonce_str", Guid.NewGuid().ToString().Replace("-", ""));//随机字符串
            // The signature covers the fields set so far, using wxpaykey, so it is added last; a
            // field set after this line would go unsigned.
            data.SetValue("sign", data.MakeSign(wxpaykey));//sign nonce_str

            string xml = data.ToXml2();
            dbLog.LogMessage("微信支付请求:" + xml);
            new SystemOperationLog().add("微信支付请求:" + xml);
            DateTime requestStartTime = DateTime.Now;
            // Blocking POST with a timeout argument of 10; ParkingCloudPay passes 60.
            string response = HttpService.Post(xml, unifiedUrl, false, 10);
            dbLog.LogMessage("微信支付返回:" + response);
            new SystemOperationLog().add("微信支付返回:" + response);
            DateTime requestEndTime = DateTime.Now;
            // Round-trip time in milliseconds, handed on with the parsed response.
            int timeCost = (Int32)(requestEndTime - requestStartTime).TotalMilliseconds;
            WxPayData result_data = new WxPayData();
            result_data.FromXml(response);
            ReportCostTime(unifiedUrl, timeCost, result_data);
            // Success needs both the communication code and the business code to equal SUCCESS.
            if (result_data.IsSet("return_code") && result_data.GetValue("return_code").ToString() == "SUCCESS" &&
                 result_data.IsSet("result_code") && result_data.GetValue("result_code").ToString() == "SUCCESS")
            {
                // Only trade_type 0 turns code_url into a QR image, whose file name goes back
                // through Return_code. A NATIVE request made for any other unmatched value, e.g.
                // 5, fills none of the result fields below.
                if (trade_type == 0)
                {
                    string code_url = result_data.GetValue("code_url").ToString();
                    return_msg = this.DoWaitProcess(code_url);
                }
                // APP (1) and JSAPI (3) get the fields a client needs to invoke payment. paySign
                // is a second MD5 signature over appId, timeStamp, nonceStr, package and signType,
                // made with the same key as the order request.
                if (trade_type == 1 || trade_type == 3)
                {
                    Entity.PrepayId = result_data.GetValue("prepay_id").ToString();
                    Entity.appId = appid;
                    Entity.timeStamp = WxPayApi.GenerateTimeStamp();
                    Entity.nonceStr = WxPayApi.GenerateNonceStr();
                    WxPayData jsSign = new WxPayData();
                    jsSign.SetValue("appId", appid);
                    jsSign.SetValue("timeStamp", Entity.timeStamp);
                    jsSign.SetValue("nonceStr", Entity.nonceStr);
                    jsSign.SetValue("package", "prepay_id=" + result_data.GetValue("prepay_id").ToString());
                    jsSign.SetValue("signType", "MD5");
                    Entity.paySign = jsSign.MakeSign(wxpaykey);
                }
                // H5 returns the URL the browser opens to pay.
                if (trade_type == 2)
                {
                    Entity.Mweb_url = result_data.GetValue("mweb_url").ToString();
                }
            }
            else
            {
                // On failure WeChat's return_msg becomes the Return_code text.
                return_msg = result_data.GetValue("return_msg").ToString();
            }
            // These fields are filled on success and failure alike, so OrderNo is set even when
            // WeChat refused the order. On success Return_code is empty, except for NATIVE, where
            // it holds the QR file name.
            Entity.OrderNo = id;
            Entity.OrderAddress = orderAddress;
            Entity.OrderAmount = decimal.Parse(payAmount);
            Entity.PrecinctShortName = precinctShortName;
            Entity.SubjectName = subject;
            Entity.ContractNos = contractNo;
            Entity.PayType = payType;
            Entity.Return_code = return_msg;
            return Entity;
        }
        /// <summary>
        /// Renders code_url as a QR image under ~/Images/ and returns only the file name. The name
        /// is built from the timestamp and a new GUID as 32 hex digits, so two calls in the same
        /// second get different names.
        /// </summary>
        private string DoWaitProcess(string code_url)
        {
            QRCodeEncoder qrCodeEncoder = new QRCodeEncoder();
            qrCodeEncoder.QRCodeEncodeMode =
                QRCodeEncoder.ENCODE_MODE.BYTE;
            qrCodeEncoder.QRCodeScale = 3;
            qrCodeEncoder.QRCodeVersion = 8;
            qrCodeEncoder.QRCodeErrorCorrect = QRCodeEncoder.ERROR_CORRECTION.H;
            Bitmap image = qrCodeEncoder.Encode(code_url, System.Text.Encoding.UTF8);
            string fileName = System.DateTime.Now.ToString("yyyyMMddHHmmss") + Guid.NewGuid().ToString("N") + ".jpg";
            // The folder is created on demand so the first save does not fail on a missing
            // directory.
            string path = HttpContext.Current.Server.MapPath("~/Images/");
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            image.Save(path + fileName);
            return fileName;
        }
        /// <summary>
        /// Multiplies each of the 16 GUID bytes plus one into a long, letting overflow wrap in the
        /// default unchecked context. It then subtracts the current ticks and prints the result as
        /// lowercase hex with no padding, so the id may be shorter than 16 digits, and a negative
        /// result prints as 16 two's-complement digits.
        /// </summary>
        private string GuidTo16String()
        {
            long i = 1;
            foreach (byte b in Guid.NewGuid().ToByteArray())
            {
                i *= ((int)b + 1);
            }
            return string.Format("{0:x}", i - DateTime.Now.Ticks);
        }
        /// <summary>
        /// 整理出现错误的接口调用数据（不再上报微信）
        /// </summary>
        /// <param name="inputObj">参数集合</param>
        private static void ReportCostTime(string interface_url, int timeCost, WxPayData inputObj)
        {
            // Only a failed response is handled: the interface URL, the elapsed time and whichever
            // status and error fields are present are copied into a new WxPayData.
            if (inputObj.IsSet("return_code") && inputObj.GetValue("return_code").ToString() == "SUCCESS" &&
                inputObj.IsSet("result_code") && inputObj.GetValue("result_code").ToString() == "SUCCESS")
            {
               
            }
            else
            {
                WxPayData data = new WxPayData();
                data.SetValue("interface_url", interface_url);
                //api请求总耗时
                data.SetValue("execute_time_", timeCost);
                if (inputObj.IsSet("return_code"))
                {
                    data.SetValue("return_code", inputObj.GetValue("return_code"));
                }
                if (inputObj.IsSet("return_msg"))
                {
                    data.SetValue("return_msg", inputObj.GetValue("return_msg"));
                }
                if (inputObj.IsSet("result_code"))
                {
                    data.SetValue("result_code", inputObj.GetValue("result_code"));
                }
                if (inputObj.IsSet("err_code"))
                {
                    data.SetValue("err_code", inputObj.GetValue("err_code"));
                }
                if (inputObj.IsSet("err_code_des"))
                {
                    data.SetValue("err_code_des", inputObj.GetValue("err_code_des"));
                }
                if (inputObj.IsSet("out_trade_no"))
                {
                    data.SetValue("out_trade_no", inputObj.GetValue("out_trade_no"));
                }
                if (inputObj.IsSet("device_info"))
                {
                    data.SetValue("device_info", inputObj.GetValue("device_info"));
                }
            }
        }


        public void Pay(string out_trade_no, string trade_no, string trade_status)
        {

           
        }

        #region 停车云停车费微信支付
        /// <summary>
        /// 发起停车云微信统一下单
        /// </summary>
        /// <param name="orderno">交易单号</param>
        public static ParkingCloudOrderEntity ParkingCloudPay(string orderno)
        {
            // Amount, flowno and room are looked up from the parking order number. amount starts
            // as "0" and is later parsed by both double.Parse and decimal.Parse.
            string amount = "0";
            string flowno = "";
            ISetBaseInfo serviceLib = new Common();
            long RoomID = 0;
            serviceLib.GetParkingCloudInfo(orderno, out amount, out flowno, out RoomID);
            ParkingCloudOrderEntity Entity = new ParkingCloudOrderEntity();
            string return_msg = "";
            string mch_id = string.Empty;
            string appid = string.Empty;
            string Key = string.Empty;
            string wxpaykey = string.Empty;
            string chargeItemName = string.Empty;
            string wxpaySubject = string.Empty;
            long chargeItemID = 0;
            string client_ip = PublicFuction.CNullToStr(System.Web.HttpContext.Current.Request.UserHostAddress);
            // Merchant settings here are keyed by room, not by precinct and channel. This overload
            // yields no sub-merchant ids, so the request carries no sub_appid or sub_mch_id.
            serviceLib.GetWXpaySetting(RoomID, out mch_id, out appid, out Key, out wxpaykey, out wxpaySubject);
            if (string.IsNullOrEmpty(mch_id) || string.IsNullOrEmpty(appid) || string.IsNullOrEmpty(Key) || string.IsNullOrEmpty(wxpaykey))
            {
                return_msg = "房号[" + RoomID + "]微信支付信息未配置";
                Entity.Return_code = return_msg;
                return Entity;
            }
            // Checks run in order: merchant settings, then charge item (an id of 0 counts as
            // unconfigured), then flowno. The first failure returns its message with no order
            // recorded.
            serviceLib.GetParkingCloudChargeName(RoomID, 0, out chargeItemName, out chargeItemID);
            if (chargeItemID == 0)
            {
                return_msg = "房号[" + RoomID + "]停车云收费项目未配置";
                Entity.Return_code = return_msg;
                return Entity;
            }
            if (string.IsNullOrEmpty(flowno))
            {
                return_msg = "车牌号码为空";
                Entity.Return_code = return_msg;
                return Entity;
            }
            string unifiedUrl = "https://api.mch.weixin.qq.com/pay/unifiedorder";
            // The settings' subject and the charge item name are joined by '-' and cut to 60
            // characters; unlike in CallPay, this text is also sent as attach.
            string subject = wxpaySubject + "-" + chargeItemName;
            if (subject.Length > 60)
            {
                subject = subject.Substring(0, 60);
            }
            subject = subject.Replace("<", AllInpay.AllInUtil.LEFTParentheses);
            // The parking order number itself becomes out_trade_no, so no new id is generated.
            string id = orderno;
            string notify_url = ObteLix.PayInterface.Alipay.Config.Notify_url;

            // The order is recorded with pay type 3 before WeChat is called; a negative code
            // returns the store's own message unchanged.
            ReturnCode rc = serviceLib.AddParkingCloudOrder(mch_id, id, PublicFuction.CNullToStr(flowno), RoomID, subject, PublicFuction.CNullToStr(wxpaySubject), chargeItemID, PublicFuction.CNullToDec(amount), 3);
            if (rc.Code < 0)
            {
                Entity.Return_code = rc.Message;
                return Entity;
            }
            WxPayData data = new WxPayData();
            data.SetValue("body", subject);//商品描述 
            data.SetValue("attach", subject);
            data.SetValue("out_trade_no", id);//商户订单号
            data.SetValue("total_fee", PublicFuction.CNullToInt(double.Parse(amount) * 100));//总金额
            data.SetValue("time_start", DateTime.Now.ToString("yyyyMMddHHmmss"));//交易起始时间
            data.SetValue("time_expire", DateTime.Now.AddMinutes(2).ToString("yyyyMMddHHmmss"));//交易结束时间
            data.SetValue("goods_tag", "obtelix");//商品标记
            // Parking fees use only the H5 (MWEB) flow.
            data.SetValue("trade_type", "MWEB");//交易类型
            data.SetValue("scene_info", "{\"h5_info\": {\"type\":\"Wap\",\"wap_url\": \"" + notify_url + "\",\"wap_name\": \"停车物业缴费\"}} ");
            data.SetValue("product_id", id);//商品ID
            data.SetValue("notify_url", notify_url);
            data.SetValue("appid", appid);//公众账号ID
            data.SetValue("mch_id", mch_id);//商户号
            data.SetValue("spbill_create_ip", client_ip);//终端IP
            data.SetValue("nonce_str", Guid.NewGuid().ToString().Replace("-", ""));//随机字符串
            data.SetValue("sign", data.MakeSign(wxpaykey));//sign nonce_str

            string xml = data.ToXml2();
            DateTime requestStartTime = DateTime.Now;
            dbLog.LogMessage("微信支付请求:" + xml);
            new SystemOperationLog().add("微信支付请求:" + xml);
            string response = HttpService.Post(xml, unifiedUrl, false, 60);
            dbLog.LogMessage("微信支付返回:" + response);
            new SystemOperationLog().add("微信支付返回:" + response);
            DateTime requestEndTime = DateTime.Now;
            int timeCost = (Int32)(requestEndTime - requestStartTime).TotalMilliseconds;
            WxPayData result_data = new WxPayData();
            result_data.FromXml(response);
            ReportCostTime(unifiedUrl, timeCost, result_data);
            if (result_data.IsSet("return_code") && result_data.GetValue("return_code").ToString() == "SUCCESS" &&
                 result_data.IsSet("result_code") && result_data.GetValue("result_code").ToString() == "SUCCESS")
            {
                Entity.Mweb_url = result_data.GetValue("mweb_url").ToString();
                // Success is signalled by Return_code "100", whereas CallPay leaves it empty, so
                // callers must test each method's own success value.
                Entity.Return_code = "100";
            }
            else
            {
                return_msg = result_data.GetValue("return_msg").ToString();
                Entity.Return_code = return_msg;
            }
            // Filled for both outcomes; the settings' subject is used as both the precinct name
            // and the address.
            Entity.OrderNo = id;
            Entity.PrecinctShortName = wxpaySubject;
            Entity.OrderAddress = wxpaySubject;
            Entity.OrderAmount = decimal.Parse(amount);
            Entity.SubjectName = subject;
            Entity.PayType = 3;
            return Entity;
        }
        #endregion
        /// <summary>
        /// 发起请求获得access_token
        /// </summary>
        /// <returns>返回</returns>
        public string GetOpenidAndAccessTokenFromCode(string AppID, string AppSecret, string Code)
        {
            // Builds the OAuth query from appid, secret, code and grant_type authorization_code,
            // then sends a GET. The raw response body is returned unparsed, so the caller must
            // read the token and openid from it.
            WxPayData data = new WxPayData();
            data.SetValue("appid", AppID);
            data.SetValue("secret", AppSecret);
            data.SetValue("code", Code);
            data.SetValue("grant_type", "authorization_code");
            string url = "https://api.weixin.qq.com/sns/oauth2/access_token?" + data.ToUrl();
            //请求url以获取数据
            string result = HttpService.Get(url);
            return result;
        }
    }
}
