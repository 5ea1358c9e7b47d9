/*
 * Receives a push-message receipt posted as JSON and logs the raw body. It deserializes the body
 * into GeTuiCallbackRequest. When the code is "200" it saves the receipt through GeTuiCallBack and
 * answers with JSON code "0"; otherwise it answers with code "-1".
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using SydeBex;
using SydeBex.Entity;
using Newtonsoft.Json;
using SydeBex.BLL;

namespace ServerDemo.callback
{
    public class getuicallback : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            SydeBex.Common oCommon = new SydeBex.Common();

            string strResult = string.Empty;

            if (Request.InputStream != null)
            {
                //读取数据流
                string strPost = "";
                // The body is read with one Read call into a buffer sized from the stream length,
                // then decoded as UTF-8.
                byte[] reqBytes = new byte[Request.InputStream.Length];
                Request.InputStream.Read(reqBytes, 0, reqBytes.Length);
                strPost = System.Text.Encoding.UTF8.GetString(reqBytes);

                // The raw body is logged before parsing, so a receipt is recorded even if
                // deserialization fails afterwards.
                new SydeBex.Common().AddLog(0, "个推消息回执：" + strPost, string.Empty, string.Empty, 1);

                //反序列化
                GeTuiCallbackRequest me = new GeTuiCallbackRequest();
                // A body that deserializes to null makes the code check below throw.
                me = JsonConvert.DeserializeObject<GeTuiCallbackRequest>(strPost);

                // The code is compared as the string "200", so a receipt must carry it in that
                // form.
                if (me.code == "200")
                {
                    GeTuiCallBack geTuiCallBack = new GeTuiCallBack();

                    geTuiCallBack.SaveGeTuiCallBack(me);

                    Response.Write("{\"code\":\"0\",\"result\":\"ok\"}");
                }
                else
                {
                    Response.Write("{\"code\":\"-1\",\"result\":\"fail\"}");
                }
            }
        }
    }
}
