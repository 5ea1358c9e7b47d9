/*
 * Starts Alipay mobile-web payments for property charges and for parking orders. CallPay and
 * ParkingCloudPay each load Alipay settings (by precinct or by customer) and record the order
 * through Common before they contact any gateway. A private key longer than 1000 characters sends
 * the payment through RSA2Pay and the open-platform SDK. Shorter keys use a two-step WAP gateway
 * flow: the first request returns a request_token, and the second request is built from that
 * token. CallPay reports its result as a string, either HTML or a numeric code, while
 * ParkingCloudPay reports it in a ParkingCloudOrderEntity. The logger is static, so every instance
 * and the static RSA2Pay share one DBLogger.
 */
using System;
using System.Collections.Generic;
using System.Text;
using COSystemLib.Base;
using ObteLix.PayInterface.Entity;
using COSystemLib.Log;
namespace ObteLix.PayInterface
{
    public class WebAlipay : IPayBase
    {
        private string notify_url = "";//网关URL
        private string call_back_url = "";//回调URL
        private string merchant_url = "";//操作中断返回地址
        private string seller_email = "";//账号

        /// <summary>
        /// Static, so a single DBLogger serves all instances as well as the static RSA2Pay method.
        /// </summary>
        private static ILogger dbLog = new DBLogger();

        public WebAlipay()
        {

        }

        /// <summary>
        /// 生成一个16位长的字符串(字母+数字)
        /// </summary>
        /// <returns></returns>
        private string GuidTo16String()
        {
            // Multiplies (byte + 1) for each of the GUID's 16 bytes into a long, which wraps on
            // overflow in the default unchecked context. It then subtracts the current tick count
            // and formats the difference as lowercase hex. A negative difference prints as 16 hex
            // digits of its two's-complement form; a small positive one prints as fewer digits.
            long i = 1;
            foreach (byte b in Guid.NewGuid().ToByteArray())
                i *= ((int)b + 1);
            return string.Format("{0:x}", i - DateTime.Now.Ticks);
        }

        public string CallPay(string payAmount, string contractNo,string dcontractNo, 
            string subjectName, string precinctShortName, string orderAddress,
            string chargePredetail, byte payType,int isUsingDBAccess, decimal ScoreBankPaid, string ThirdTransData, int IsNotRound,
            long ChargeCustomerID,string ChargeCustomerPhone,string PayChannel)
        {
            
            string seller_email = string.Empty;
            string input_charset = string.Empty;
            string private_key = string.Empty;
            string private_key2 = string.Empty;
            string partner = string.Empty;

            Common common = new Common();
            // These locals shadow the seller_email field; GetWappaySetting fills all five from the
            // precinct short name.
            common.GetWappaySetting(precinctShortName, out seller_email, out input_charset, out private_key, out partner, out private_key2);
            // private_key2 is not part of this check. If any of the other four settings is empty,
            // "-5002" is returned before any order is written or gateway is called.
            if (string.IsNullOrEmpty(seller_email) || string.IsNullOrEmpty(input_charset) || string.IsNullOrEmpty(private_key) || string.IsNullOrEmpty(partner))
            {
                return "-5002";
            }

            string gateway = "http://wappaygw.alipay.com/service/rest.htm?";

            string format = "xml";
            string v = "2.0";

            // req_id and out_trade_no come from separate GuidTo16String calls, so the request
            // number and the merchant order number differ.
            string req_id = GuidTo16String();//本次交易流水
            string out_trade_no = this.GuidTo16String() ;
            string subject = precinctShortName + "-" + subjectName;
            // The subject is capped at 200 characters; for example, a 230-character
            // precinct-plus-item name keeps only its first 200. AddOrder stores this capped text.
            if (subject.Length > 200)
            {
                subject = subject.Substring(0, 200);
            }
            string total_Fee = payAmount;

            //添加订单
            ReturnCode rCode = common.AddOrder(seller_email, out_trade_no, precinctShortName, contractNo,dcontractNo,subject, orderAddress, chargePredetail, decimal.Parse(payAmount), payType,isUsingDBAccess,ScoreBankPaid, ThirdTransData, IsNotRound, ChargeCustomerID, ChargeCustomerPhone, PayChannel);
            // The order has already been written by AddOrder at this point. reUrl appends the
            // precinct short name as a query parameter to the configured notify URL. Only the
            // two-step flow uses it; the RSA2 path gets the bare Config.Notify_url.
            string reUrl = Alipay.Config.Notify_url + "?PrecinctShortName=" + precinctShortName;

            // '<' is replaced before the subject is pasted into the req_data XML, so it cannot
            // open a tag there. The RSA2 path receives the unreplaced subject.
            string subject2 = subject.Replace("<", AllInpay.AllInUtil.LEFTParentheses); 

            string html_text = "";
            // Only a positive code from AddOrder leads to a payment request. A zero or negative
            // code is returned to the caller as its decimal string.
            if (rCode.Code > 0)
            {
                // A key longer than 1000 characters selects the RSA2 path, whose HTML is returned
                // directly and the two-step flow below is skipped. The subject is passed as both
                // subject and body.
                if (private_key.Length > 1000)
                {
                    html_text = RSA2Pay(private_key2, private_key, input_charset, out_trade_no
                        , subject, total_Fee, subject, Alipay.Config.Call_back_url, Alipay.Config.Notify_url);
                    return html_text;
                }
                

                //支付宝支付相关信息 start 
                string req_dataToken = "<direct_trade_create_req><notify_url>" + reUrl //支付后返回的URL
                    + "</notify_url><call_back_url>" + Alipay.Config.Call_back_url //操作完成返回的URL
                    + "</call_back_url><seller_account_name>" + seller_email //账号
                    + "</seller_account_name><out_trade_no>" + out_trade_no  
                    + "</out_trade_no><subject>" + subject2 
                    + "</subject><total_fee>" + total_Fee //交易金额 一般精确到小数点后两位
                    + "</total_fee><merchant_url>" + Alipay.Config.Merchant_url //发货前的收货信息查看页面，即操作中断返回地址url
                    + "</merchant_url></direct_trade_create_req>";
                //（1）把请求参数打包成数组 
                common.AddLog("支付宝direct_trade_create_req:" + req_dataToken);
                // First step: the trade.create.direct request carries the order XML and req_id. It
                // is signed with the key and partner set on Submit just before BuildRequest.
                Dictionary<string, string> sParaTempToken = new Dictionary<string, string>();
                sParaTempToken.Add("partner", partner);//合作者ID　　
                sParaTempToken.Add("_input_charset", ObteLix.PayInterface.Alipay.Config.Input_charset.ToLower());//参数字符集编码
                sParaTempToken.Add("sec_id", ObteLix.PayInterface.Alipay.Config.Sign_type.ToUpper());//签名方式
                sParaTempToken.Add("service", "alipay.wap.trade.create.direct");//服务名
                sParaTempToken.Add("format", format);//数据格式
                sParaTempToken.Add("v", v);//版本号
                sParaTempToken.Add("req_id", req_id);//请求号
                sParaTempToken.Add("req_data", req_dataToken);//请求业务参数详细
                //（2）生成支付宝请求字符串 

                ObteLix.PayInterface.Alipay.Submit.SetPrivateKey(private_key, partner);
                // SetPrivateKey must run first, because the key and partner are held on Submit
                // rather than passed to BuildRequest. The two-argument BuildRequest yields the
                // gateway's reply text.
                string HtmlTextToken = ObteLix.PayInterface.Alipay.Submit.BuildRequest(gateway, sParaTempToken);

                // The reply is URL-decoded with Config.Input_charset, not the precinct's
                // input_charset. ParseResponse then splits it into fields.
                Encoding code = Encoding.GetEncoding(ObteLix.PayInterface.Alipay.Config.Input_charset);
                HtmlTextToken = System.Web.HttpUtility.UrlDecode(HtmlTextToken, code);

                //（3）Web服务器调用支付宝服务器通知支付宝系统产生一个请求记录。

                Dictionary<string, string> dicHtmlTextToken = ObteLix.PayInterface.Alipay.Submit.ParseResponse(HtmlTextToken);

                //如果是正确的则进行第二次请求
                string request_token = dicHtmlTextToken["request_token"];

                // request_token is read with the dictionary indexer, so a reply without that key
                // throws KeyNotFoundException and the second request is never built.
                string req_data = "<auth_and_execute_req><request_token>" + request_token + "</request_token></auth_and_execute_req>";
                // Second step: same partner, charset, sign type, format and version, but the
                // service is authAndExecute and there is no req_id. The only business data is the
                // token.
                Dictionary<string, string> sParaTemp = new Dictionary<string, string>();
                sParaTemp.Add("partner", partner);//合作者ID　　
                sParaTemp.Add("_input_charset", ObteLix.PayInterface.Alipay.Config.Input_charset.ToLower());//参数字符集编码
                sParaTemp.Add("sec_id", ObteLix.PayInterface.Alipay.Config.Sign_type.ToUpper());//签名方式
                sParaTemp.Add("service", "alipay.wap.auth.authAndExecute");//服务名
                sParaTemp.Add("format", format);//数据格式
                sParaTemp.Add("v", v);//版本号

                sParaTemp.Add("req_data", req_data);//请求业务参数详细


                // This overload takes the method "get" and the button text; its result is what
                // CallPay returns on this path.
                html_text = ObteLix.PayInterface.Alipay.Submit.BuildRequest(gateway, sParaTemp,"get", "确认");

                //支付宝支付相关信息 end 
                return html_text;
            }
            else
            {
                return rCode.Code.ToString();
            }
        }






        /// <summary>
        /// 处理支付宝返回结果
        /// </summary>
        /// <param name="trade_status">支付宝返回的支付结果</param>
        public void Pay(string out_trade_no, string trade_no, string trade_status)
        {
        }

        /// <summary>
        /// 宝交易下单API(支付宝Android Phone Ios Wap支付)
        /// </summary>
        /// <param name="app_id">1.身份ID</param>
        /// <param name="private_key">2.密钥ID</param>
        /// <param name="alipay_public_key">3.支付宝公钥ID</param>
        /// <param name="out_trade_no">4.订单ID</param>
        /// <param name="subject">5.订单标题</param>
        /// <param name="total_amout">6.交易价格(单位:人民币元)</param>
        /// <param name="body">7.交易内容</param>
        /// <param name="quit_url">8.回调URL</param>
        /// <param name="notify_url">9.逆向返回URL</param>
        public static string RSA2Pay(string app_id, string private_key, string alipay_public_key,
            string out_trade_no, string subject, string total_amout,
            string body, string quit_url, string notify_url)
        {
            // Client settings: JSON format, API version 1.0, RSA2 signing and UTF-8 charset.
            string serverUrl = "https://openapi.alipay.com/gateway.do";

            Aop.Api.DefaultAopClient client = new Aop.Api.DefaultAopClient(
            serverUrl,
            app_id,
            private_key,
            "json",
            "1.0",
            "RSA2",
            alipay_public_key,
            "UTF-8",
            false);

            // 组装业务参数model
            Aop.Api.Domain.AlipayTradeWapPayModel model = new Aop.Api.Domain.AlipayTradeWapPayModel();
            model.Body = body;
            model.Subject = subject;
            // The amount string is passed on unchanged, so it must already be in yuan, for example
            // "12.34".
            model.TotalAmount = total_amout;
            model.OutTradeNo = out_trade_no;
            model.ProductCode = "QUICK_WAP_WAY";
            model.QuitUrl = "";

            Aop.Api.Request.AlipayTradeWapPayRequest request = new Aop.Api.Request.AlipayTradeWapPayRequest();
            // quit_url becomes the return URL and notify_url the asynchronous notification URL;
            // model.QuitUrl stays empty.
            request.SetReturnUrl(quit_url);//跳转
            request.SetNotifyUrl(notify_url);//业务支付通知
            request.SetBizModel(model);
            Aop.Api.Response.AlipayTradeWapPayResponse response = null;
            try
            {
                // The response Body is written to the DB logger and to the operation log, then
                // returned as the result.
                response = client.pageExecute(request, null, "post");

                dbLog.LogMessage("支付宝支付:" + response.Body);

                new COSystemLib.Ado.SystemOperationLog().add("支付宝支付:" + response.Body);

                return response.Body;
            }
            catch (Exception ex) {
                // On an exception the message goes to both logs and is rethrown, so RSA2Pay
                // returns no value on error.
                dbLog.LogMessage("支付宝支付:" + ex.Message);
                new COSystemLib.Ado.SystemOperationLog().add("支付宝支付:" + ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// 宝交易下单API(停车云支付宝支付)
        /// </summary>
        /// <param name="orderno">停车缴费单号</param>
        public static ParkingCloudOrderEntity ParkingCloudPay(string orderno)
        {
            // Loads the amount, plate number and customer ID for the parking order. The settings
            // lookup below is keyed by that customer ID, not by precinct, and it also supplies
            // precinctShortName.
            string payAmount = "0";
            string plateNumber = "";
            long customerID = 0;

            Common common = new Common();
            common.GetParkingCloudInfo(orderno,out payAmount, out plateNumber, out customerID);

            ParkingCloudOrderEntity oc = new ParkingCloudOrderEntity();
            string return_code = "";

            string seller_email = string.Empty;
            string input_charset = string.Empty;
            string private_key = string.Empty;
            string private_key2 = string.Empty;
            string partner = string.Empty;
            string precinctShortName = string.Empty;
            common.GetZhiFuBaoSetting(customerID, out seller_email, out input_charset, out private_key, out partner, out private_key2, out precinctShortName);
            // Checks run in this order, and each failure returns an entity with only Return_code
            // set: missing Alipay settings, no parking charge item (chargePredetailID 0), then an
            // empty plate number. Nothing is recorded before all three pass.
            if (string.IsNullOrEmpty(seller_email) || string.IsNullOrEmpty(input_charset) || string.IsNullOrEmpty(private_key) || string.IsNullOrEmpty(partner))
            {
                return_code = "房号[" + customerID + "]支付宝支付信息未配置";
                oc.Return_code = return_code;
                return oc;
            }
            string chargeName = "";
            long chargePredetailID = 0;

            common.GetParkingCloudChargeName(customerID,0, out chargeName,out chargePredetailID);

            if (chargePredetailID == 0)
            {
                return_code = "房号[" + customerID + "]停车云收费项目未配置";
                oc.Return_code = return_code;
                return oc;
            }


            if (string.IsNullOrEmpty(plateNumber))
            {
                return_code = "车牌号码为空";
                oc.Return_code = return_code;
                return oc;
            }


            string gateway = "http://wappaygw.alipay.com/service/rest.htm?";

            string format = "xml";
            string v = "2.0";

            // The parking order number serves as both req_id and out_trade_no, so the gateway
            // order number matches the parking order.
            string req_id =orderno;//本次交易流水
            string out_trade_no = orderno;
            string subject = precinctShortName + "-" + chargeName;
            if (subject.Length > 200)
            {
                subject = subject.Substring(0, 200);
            }
            string total_Fee = payAmount;

            //添加订单
            ReturnCode rCode = common.AddParkingCloudOrder(seller_email, out_trade_no, PublicFuction.CNullToStr(plateNumber),
                customerID,  subject, PublicFuction.CNullToStr(precinctShortName), chargePredetailID, PublicFuction.CNullToDec(payAmount),3);

            // A negative code returns its Message. A zero code passes this check and reaches the
            // else branch below, which sets Return_code to "0" and still fills the order fields.
            if (rCode.Code < 0)
            {
                oc.Return_code = rCode.Message;
                return oc;
            }

            string reUrl = Alipay.Config.Notify_url + "?PrecinctShortName=" + precinctShortName;

            string subject2 = subject.Replace("<", AllInpay.AllInUtil.LEFTParentheses);

            string html_text = "";
            if (rCode.Code > 0)
            {
                // Same key-length split as CallPay. Both paths store the resulting HTML in
                // Mweb_url and set Return_code to "100".
                if (private_key.Length > 1000)
                {
                    html_text = RSA2Pay(private_key2, private_key, input_charset, out_trade_no
                        , subject, total_Fee, subject, Alipay.Config.Call_back_url, Alipay.Config.Notify_url);
                    oc.Mweb_url = html_text;
                    oc.Return_code = "100";
                }
                else {
                    //支付宝支付相关信息 start 
                    string req_dataToken = "<direct_trade_create_req><notify_url>" + reUrl //支付后返回的URL
                       + "</notify_url><call_back_url>" + Alipay.Config.Call_back_url //操作完成返回的URL
                       + "</call_back_url><seller_account_name>" + seller_email //账号
                       + "</seller_account_name><out_trade_no>" + out_trade_no
                       + "</out_trade_no><subject>" + subject2
                       + "</subject><total_fee>" + total_Fee //交易金额 一般精确到小数点后两位
                       + "</total_fee><merchant_url>" + Alipay.Config.Merchant_url //发货前的收货信息查看页面，即操作中断返回地址url
                       + "</merchant_url></direct_trade_create_req>";
                    //（1）把请求参数打包成数组 
                    common.AddLog("支付宝direct_trade_create_req:" + req_dataToken);
                    // Same two-step token flow as CallPay, but the parking order number is the
                    // req_id.
                    Dictionary<string, string> sParaTempToken = new Dictionary<string, string>();
                    sParaTempToken.Add("partner", partner);//合作者ID　　
                    sParaTempToken.Add("_input_charset", ObteLix.PayInterface.Alipay.Config.Input_charset.ToLower());//参数字符集编码
                    sParaTempToken.Add("sec_id", ObteLix.PayInterface.Alipay.Config.Sign_type.ToUpper());//签名方式
                    sParaTempToken.Add("service", "alipay.wap.trade.create.direct");//服务名
                    sParaTempToken.Add("format", format);//数据格式
                    sParaTempToken.Add("v", v);//版本号
                    sParaTempToken.Add("req_id", req_id);//请求号
                    sParaTempToken.Add("req_data", req_dataToken);//请求业务参数详细
                                                                  //（2）生成支付宝请求字符串 

                    ObteLix.PayInterface.Alipay.Submit.SetPrivateKey(private_key, partner);
                    string HtmlTextToken = ObteLix.PayInterface.Alipay.Submit.BuildRequest(gateway, sParaTempToken);

                    Encoding code = Encoding.GetEncoding(ObteLix.PayInterface.Alipay.Config.Input_charset);
                    HtmlTextToken = System.Web.HttpUtility.UrlDecode(HtmlTextToken, code);

                    //（3）Web服务器调用支付宝服务器通知支付宝系统产生一个请求记录。

                    Dictionary<string, string> dicHtmlTextToken = ObteLix.PayInterface.Alipay.Submit.ParseResponse(HtmlTextToken);

                    //如果是正确的则进行第二次请求
                    string request_token = dicHtmlTextToken["request_token"];

                    string req_data = "<auth_and_execute_req><request_token>" + request_token + "</request_token></auth_and_execute_req>";
                    Dictionary<string, string> sParaTemp = new Dictionary<string, string>();
                    sParaTemp.Add("partner", partner);//合作者ID　　
                    sParaTemp.Add("_input_charset", ObteLix.PayInterface.Alipay.Config.Input_charset.ToLower());//参数字符集编码
                    sParaTemp.Add("sec_id", ObteLix.PayInterface.Alipay.Config.Sign_type.ToUpper());//签名方式
                    sParaTemp.Add("service", "alipay.wap.auth.authAndExecute");//服务名
                    sParaTemp.Add("format", format);//数据格式
                    sParaTemp.Add("v", v);//版本号

                    sParaTemp.Add("req_data", req_data);//请求业务参数详细


                    html_text = ObteLix.PayInterface.Alipay.Submit.BuildRequest(gateway, sParaTemp, "get", "确认");

                    //支付宝支付相关信息 end 
                    oc.Mweb_url = html_text;
                    oc.Return_code = "100";
                }
            }
            else
            {

                oc.Return_code = rCode.Code.ToString();
            }


            // These fields are filled after a success and after a zero code. OrderAmount parses
            // payAmount again with decimal.Parse, OrderAddress repeats the precinct short name,
            // and PayType is fixed at 0.
            oc.OrderNo = out_trade_no;
            oc.PrecinctShortName = precinctShortName;
            oc.OrderAddress = precinctShortName;
            oc.OrderAmount = decimal.Parse(payAmount);
            oc.SubjectName = subject;
            oc.PayType = 0;

            return oc;
        }

    }
}
