/*
 * Requests a WeChat Pay refund for an order and returns a status string. Refund loads the
 * precinct's WeChat settings and builds a signed request for the full payAmount. It posts the
 * request with the merchant's client certificate and logs both request and reply through Common.
 * The reply maps the same way as in the micropay code: "10000" on success, return_msg on FAIL,
 * otherwise empty. Missing settings return a not-configured message before anything is sent.
 */
using System;
using COSystemLib.Base;
using ObteLix.PayInterface.Entity;

namespace ObteLix.PayInterface
{
    public class WxRefund:IRefundBase
    {
        public string Refund(string payAmount,string precinctShortName,string orderNo,int isUsingDBAccess)
        {
            string return_code = "";

            Common common = new Common();

            string wx_mchid = string.Empty;
            string wx_appid = string.Empty;
            string wx_key = string.Empty;
            string wx_seller = string.Empty;

            string spbill_create_ip = "8.8.8.8";//终端IP

            common.GetWXpaySetting(precinctShortName, out wx_mchid, out wx_appid, out wx_key, out wx_seller);
            // Missing settings return the precinct name followed by a not-configured note, not a
            // numeric code.
            if (string.IsNullOrEmpty(wx_mchid) || string.IsNullOrEmpty(wx_appid) || string.IsNullOrEmpty(wx_key) || string.IsNullOrEmpty(wx_seller))
            {
                return_code = precinctShortName + "微信支付信息未配置";
                return return_code;
            }

            string url = "https://api.mch.weixin.qq.com/secapi/pay/refund";

            WxPayAPI.WxPayData data = new WxPayAPI.WxPayData();
            // The client certificate is found per merchant at a relative path; for example, mch_id
            // "abc" gives certs/abc/apiclient_cert.p12.
            string certsPath = "certs/" + wx_mchid + "/apiclient_cert.p12";
            data.SetValue("out_trade_no", orderNo);
            // total_fee and refund_fee carry the same value, so each call refunds the whole amount
            // passed in. For example, "20" sends 2000 for both.
            data.SetValue("total_fee", PublicFuction.CNullToInt(double.Parse(payAmount) * 100));
            data.SetValue("refund_fee", PublicFuction.CNullToInt(double.Parse(payAmount) * 100));
            // A new out_refund_no is generated on every call, so repeating the call sends a
            // different refund number each time.
            data.SetValue("out_refund_no", WxPayAPI.WxPayApi.GenerateOutTradeNo());
            data.SetValue("op_user_id", wx_seller);//操作员帐号
            data.SetValue("spbill_create_ip", spbill_create_ip);
            data.SetValue("appid", wx_appid);
            data.SetValue("mch_id", wx_mchid);
            data.SetValue("nonce_str", System.Guid.NewGuid().ToString().Replace("-", ""));
            // MakeSign runs with wx_key after every other field has been set.
            data.SetValue("sign", data.MakeSign(wx_key));


            string strRequestData = data.ToXml();
            common.AddLog("微信退款请求:" + strRequestData);

            System.DateTime time_start = System.DateTime.Now;

            // This Post overload also takes the certificate path and mch_id, unlike the one used
            // for micropay.
            string strResult = WxPayAPI.HttpService.Post(strRequestData,url, certsPath,wx_mchid, true, 10);
            common.AddLog("调用HTTP通信接口以提交数据到API:" + strResult);

            //报告耗时
            System.DateTime time_expire = System.DateTime.Now;
            int totalTimeCost = (int)(time_expire - time_start).TotalMilliseconds;

            WxPayAPI.WxPayData resData = new WxPayAPI.WxPayData();
            resData.FromXml(strResult);

            ReportCostTime(url, totalTimeCost,resData);

            OrderEntity oe = new OrderEntity();

            // A missing or FAIL return_code yields return_msg, or empty. Only SUCCESS in both
            // return_code and result_code gives "10000".
            if (!resData.IsSet("return_code") || resData.GetValue("return_code").ToString() == "FAIL")
            {
                return_code = resData.IsSet("return_msg") ? resData.GetValue("return_msg").ToString() : "";
            }



            if (resData.IsSet("return_code") && resData.GetValue("return_code").ToString() == "SUCCESS" && resData.GetValue("result_code").ToString() == "SUCCESS")
            {
                return_code = "10000";
            }


            return return_code;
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
                // The URL and elapsed milliseconds are always copied; each listed reply field is
                // copied only when present.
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
