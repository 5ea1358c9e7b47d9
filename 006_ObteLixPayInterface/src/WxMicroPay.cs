/*
 * Charges a WeChat Pay code presented by the buyer through the micropay API and reports the
 * outcome as an OrderEntity. CallPay loads the precinct's WeChat settings and records a new order
 * unless an order number is supplied. It then signs and posts the request XML and reads
 * return_code and result_code from the reply. Return_code is "10000" with TradeNo set on success,
 * the gateway's return_msg on a FAIL return, and empty when neither applies. ReportCostTime
 * receives the elapsed milliseconds and the reply after the post.
 */
using System;
using COSystemLib.Base;
using ObteLix.PayInterface.Entity;

namespace ObteLix.PayInterface
{
    public class WxMicroPay : ItradePayBase
    {
        public WxMicroPay() { }

        public OrderEntity CallPay(string payAmount,string contractNo,string dcontractNo,
            string subjectName,string precinctShortName ,string orderAddress,
            string chargePredetail,byte payType,int isUsingDBAccess,string dynamic_id, int trade_type, string OpenID,string OrderNo,
            decimal ScoreBankPaid, string ThirdTransData,int IsNotRound,
            long ChargeCustomerID,string ChargeCustomerPhone,string PayChannel)
        {
            string return_code = "";
            Common common = new Common();

            string wx_mchid = string.Empty;
            string wx_appid = string.Empty;
            string wx_key = string.Empty;
            string wx_seller = string.Empty;
            
            string spbill_create_ip = "8.8.8.8";//终端IP

            common.GetWXpaySetting(precinctShortName, out wx_mchid, out wx_appid, out wx_key, out wx_seller);
            // Missing configuration sets return_code and returns without posting.
            if (string.IsNullOrEmpty(wx_mchid) || string.IsNullOrEmpty(wx_appid) || string.IsNullOrEmpty(wx_key) || string.IsNullOrEmpty(wx_seller))
            {
                return_code = precinctShortName + "微信支付信息未配置";
                OrderEntity cfgOe = new OrderEntity();
                cfgOe.Return_code = return_code;
                return cfgOe;
            }


            var url = "https://api.mch.weixin.qq.com/pay/micropay";

            // The body is capped at 40 characters before '<' is replaced. AddOrder stores this
            // body as the subject, but the returned entity keeps the original subjectName.
            string body = precinctShortName + "-" + subjectName;
            //替换特殊符号
            if (body.Length > 40)
            {
                body = body.Substring(0, 40);
            }
            body = body.Replace("<", AllInpay.AllInUtil.LEFTParentheses);


            // A fresh number is drawn even when OrderNo is supplied; in that case OrderNo
            // overwrites it below.
            string out_trade_no = this.GuidTo16String();
            string notifyUrl = Alipay.Config.Notify_url + "?PrecinctShortName=" + precinctShortName;

            // An empty OrderNo creates a new order. A supplied OrderNo reuses that order, for
            // example a retry, without adding a second record. A failed insert returns without
            // posting, so no buyer is charged for an order that was never recorded.
            if (PublicFuction.CNullToStr(OrderNo) == "")
            {
                ReturnCode rc = common.AddOrder(wx_mchid, out_trade_no,
                    precinctShortName, contractNo,dcontractNo,body, orderAddress, chargePredetail, decimal.Parse(payAmount), payType,isUsingDBAccess,ScoreBankPaid ,ThirdTransData,IsNotRound, ChargeCustomerID, ChargeCustomerPhone, PayChannel);
                if (rc.Code < 0)
                {
                    OrderEntity addOe = new OrderEntity();
                    addOe.Return_code = "插入订单[" + out_trade_no + "]失败：" + rc.Message;
                    return addOe;
                }
            }
            else {
                out_trade_no = OrderNo;
            }
            

             
            //统一下单
            WxPayAPI.WxPayData data = new WxPayAPI.WxPayData();
            data.SetValue("auth_code", dynamic_id);
            data.SetValue("body", body);
            // Yuan times 100, for example "12.5" gives 1250.0 before CNullToInt converts it.
            data.SetValue("total_fee", PublicFuction.CNullToInt(double.Parse(payAmount) * 100));
            data.SetValue("out_trade_no", out_trade_no);
            data.SetValue("spbill_create_ip", spbill_create_ip);
            data.SetValue("appid", wx_appid);
            data.SetValue("mch_id", wx_mchid);
            
            // The nonce is a new GUID without dashes, 32 hex characters. MakeSign runs with wx_key
            // after every other field has been set.
            data.SetValue("nonce_str", System.Guid.NewGuid().ToString().Replace("-", ""));
            data.SetValue("sign", data.MakeSign(wx_key));

            string strRequestData = data.ToXml();

            // The measured time covers only the HTTP post and is truncated to whole milliseconds.
            System.DateTime time_start = System.DateTime.Now;

            string strResult = WxPayAPI.HttpService.Post(strRequestData, url, false, 10);


            //报告耗时
            System.DateTime time_expire = System.DateTime.Now;
            int totalTimeCost = (int)(time_expire - time_start).TotalMilliseconds;

            WxPayAPI.WxPayData resData = new WxPayAPI.WxPayData();
            resData.FromXml(strResult);

            ReportCostTime(url, totalTimeCost, resData);

            OrderEntity oe = new OrderEntity();

            // Two separate checks. A missing or FAIL return_code takes return_msg, or empty. Only
            // SUCCESS in both return_code and result_code overwrites that with "10000". Any other
            // mix, such as return SUCCESS with result FAIL, leaves the code empty.
            if (!resData.IsSet("return_code") || resData.GetValue("return_code").ToString() == "FAIL")
            {
                return_code = resData.IsSet("return_msg") ? resData.GetValue("return_msg").ToString() : "";
            }


            if (resData.IsSet("return_code") && resData.GetValue("return_code").ToString() == "SUCCESS" && resData.GetValue("result_code").ToString() == "SUCCESS")
            {
                return_code = "10000";
                oe.TradeNo = resData.GetValue("transaction_id").ToString();
            }

            // OrderNo is whichever number was used, new or supplied. These fields are filled in
            // every outcome after the post.
            oe.OrderNo = out_trade_no;
            oe.OrderAddress = orderAddress;
            oe.OrderAmount = decimal.Parse(payAmount);
            oe.PrecinctShortName = precinctShortName;
            oe.SubjectName = subjectName;
            oe.ContractNos = contractNo;
            oe.PayType = payType;
            oe.Return_code = return_code;

            return oe;
        }

        /// <summary>
        /// 生成一个16位长的字符串(字母+数字)
        /// </summary>
        /// <returns></returns>
        private string GuidTo16String()
        {
            long i = 1;
            foreach (byte b in Guid.NewGuid().ToByteArray())
                i *= ((int)b + 1);
            return string.Format("{0:x}", i - DateTime.Now.Ticks);
        }

        /// <summary>
        /// 上报数据， 上报的时候将屏蔽所有异常流程
        /// </summary>
        ///<param name="interface_url">微信接口的URL</param>
        ///<param name="timeCost">执行时间(毫秒)</param>
        ///<param name="inputObj">返回从微信的结果 返回null时表示网络异常</param>
        private static void ReportCostTime(string interface_url, int timeCost, WxPayAPI.WxPayData inputObj)
        {
            //交易成功,且api性能达标,则返回
            if (inputObj.IsSet("return_code") && inputObj.GetValue("return_code").ToString() == "SUCCESS" &&
                inputObj.IsSet("result_code") && inputObj.GetValue("result_code").ToString() == "SUCCESS")
            {
                // Both codes SUCCESS means nothing is collected.
                return;
            }
            else
            {
                //失败时，需要收集数据
                WxPayAPI.WxPayData data = new WxPayAPI.WxPayData();
                // Reached when either code is missing or not SUCCESS. The URL and elapsed
                // milliseconds are always copied; each reply field below is copied only when the
                // reply carries it.
                data.SetValue("interface_url", interface_url);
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
    }
}
