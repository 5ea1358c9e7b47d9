/*
 * Handles an asynchronous payment notification for O2O orders. Page_Load has GetPostAndVerify
 * gather the posted form fields into a sorted dictionary and check them with Notify.Verify, using
 * notify_id and sign. Only a verified post is read for order and trade fields. A finished or
 * successful trade is settled through MallAPIDao.OrderCharge and answered with "success". Any
 * other status is echoed back, and a failed check is answered with "fail". Every step is logged
 * through the shared dao.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Text;
using System.Web;
using ObteLix.O2O.Mall.Dao;
using ObteLix.PayInterface.Alipay;

namespace ServerDemo
{
    public class O2OAsynNotify : System.Web.UI.Page
    {
        /// <summary>
        /// A single static dao instance serves all requests to this page.
        /// </summary>
        private static readonly MallAPIDao dao = new MallAPIDao();

        /// <summary>
        /// Returns false for any flag other than 1. It also returns false when the form is empty,
        /// in which case it writes a no-parameters message.
        /// </summary>
        private bool GetPostAndVerify(int flag, Notify aliNotify)
        {
            bool verifyResult = false;
            if (flag == 1)
            {
                SortedDictionary<string, string> requestParams = GetRequestPostIos();
                if (requestParams.Count > 0)
                {
                    verifyResult = aliNotify.Verify(requestParams, Request.Form["notify_id"], Request.Form["sign"]);
                    dao.AddLog("O2O订单支付验证结果：" + verifyResult + "[notify_id]=" + Request.Form["notify_id"] + " [sign]=" + Request.Form["sign"]);
                }
                else
                {
                    dao.AddLog("支付宝移动支付无通知参数", 2);
                    Response.Write("无通知参数");
                }
            }
            return verifyResult;
        }

        /// <summary>
        /// Copies every posted form field into a dictionary sorted by key and logs each pair as
        /// [key]=value. Verify receives this dictionary.
        /// </summary>
        public SortedDictionary<string, string> GetRequestPostIos()
        {
            SortedDictionary<string, string> requestParams = new SortedDictionary<string, string>();
            NameValueCollection coll = Request.Form;
            string[] keys = coll.AllKeys;
            string logText = "";
            for (int i = 0; i < keys.Length; i++)
            {
                requestParams.Add(keys[i], Request.Form[keys[i]]);
                logText += string.Format("[{0}]={1}", keys[i], Request.Form[keys[i]]);
            }
            dao.AddLog("支付宝校验参数：" + logText);
            return requestParams;
        }

        /// <summary>
        /// Returns 1 when the raw body contains os=android or os=ios, and 0 otherwise, including
        /// when the input stream is null.
        /// </summary>
        private int JudgeFrom()
        {
            int from = 0;
            if (Request.InputStream != null)
            {
                byte[] buffer = new byte[Request.InputStream.Length];
                Request.InputStream.Read(buffer, 0, buffer.Length);
                string content = Encoding.UTF8.GetString(buffer);
                if (content.Contains("os=android") || content.Contains("os=ios"))
                {
                    from = 1;
                }
            }
            else
            {
                dao.AddLog("[JudgeForm]Request.InputStream is null", 2);
            }
            return from;
        }

        /// <summary>
        /// Logs the request path, the form fields as key:value pairs joined by commas, and the raw
        /// body. Any exception is logged at level 2 rather than thrown.
        /// </summary>
        private void PrintLog()
        {
            try
            {
                dao.AddLog(Request.Url.AbsolutePath);
                string[] keys = Request.Form.AllKeys;
                string keyText = string.Empty;
                for (int i = 0; i < keys.Length; i++)
                {
                    keyText += keys[i] + ":" + Request.Form[keys[i]] + ",";
                }
                if (keyText.Length > 0)
                {
                    // Drops the trailing comma left by the loop.
                    keyText = keyText.Substring(0, keyText.Length - 1);
                    dao.AddLog("[Key]" + keyText);
                }
                if (Request.InputStream != null)
                {
                    byte[] buffer = new byte[Request.InputStream.Length];
                    Request.InputStream.Read(buffer, 0, buffer.Length);
                    string content = Encoding.UTF8.GetString(buffer);
                    dao.AddLog("[Req]" + content);
                }
            }
            catch (Exception ex)
            {
                dao.AddLog(ex.Message + " " + ex.StackTrace, 2);
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            Notify aliNotify = new Notify();
            // With flag fixed at 1, the mobile-payment verification and field-reading branches are
            // the ones that run.
            int flag = 1;
            string payName = "支付宝移动支付";
            bool verifyResult = GetPostAndVerify(flag, aliNotify);
            if (verifyResult)
            {
                string outTradeNo = "";
                string tradeNo = "";
                string tradeStatus = "";
                string subject = "";
                if (flag == 1)
                {
                    outTradeNo = Request.Form["out_trade_no"];
                    tradeNo = Request.Form["trade_no"];
                    tradeStatus = Request.Form["trade_status"];
                    subject = HttpUtility.UrlDecode(Request.Form["subject"]);
                }
                // Only the part of out_trade_no before the first '-' is the order number; for
                // example, 1001-2 becomes 1001.
                outTradeNo = outTradeNo.Split(new char[] { '-' })[0];
                string message;
                // Only TRADE_FINISHED and TRADE_SUCCESS settle the order. OrderCharge's result is
                // logged, and "success" is written whatever that result is.
                if (tradeStatus == "TRADE_FINISHED" || tradeStatus == "TRADE_SUCCESS")
                {
                    int chargeResult = dao.OrderCharge(outTradeNo, tradeNo, tradeStatus);
                    message = string.Format(payName + " O2O订单销账 订单号：{0} 支付宝交易号：{1} 交易状态：{2} 销账结果：{3}", outTradeNo, tradeNo, tradeStatus, chargeResult.ToString());
                    dao.AddLog(message);
                    Response.Write("success");
                }
                else
                {
                    message = string.Format(payName + " O2O订单销账失败 订单号：{0} 支付宝交易号：{1} 交易状态：{2}", outTradeNo, tradeNo, tradeStatus);
                    dao.AddLog(message, 2);
                    // For other statuses the response body is the status text itself.
                    Response.Write(tradeStatus);
                }
            }
            else
            {
                dao.AddLog(payName + "交易验证失败", 2);
                Response.Write("fail");
            }
        }
    }
}
