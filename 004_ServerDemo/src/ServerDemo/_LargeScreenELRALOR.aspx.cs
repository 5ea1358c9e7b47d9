/*
 * Relays a large-screen data request. DealRequest builds a JSON request that carries only the
 * NWCode parameter and encrypts it with Package.EncryptKey. It POSTs that request to a fixed local
 * endpoint, decrypts the reply, converts it with QualityLargeScreen.StrToJson and writes the
 * result.
 */
using System;
using System.IO;
using System.Net;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;

namespace ServerDemo
{
    public partial class _LargeScreenELRALOR : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            DealRequest();
        }

        //新加请求新视窗大数据首页接口
        public void DealRequest()
        {
            string NWCode = Request["NWCode"];


            // Loads the configuration when no key is set yet. Both the encryption below and the
            // later decryption depend on that key.
            if (string.IsNullOrEmpty(SydeBex.Package.EncryptKey))
            {
                SydeBex.Package.GetConfig();
            }

            // JavaScriptStringEncode escapes quotes and backslashes so NWCode stays inside its
            // JSON string.
            string requestStr1 = "{\"Request\":{\"Head\":{\"NWCode\":\"" + HttpUtility.JavaScriptStringEncode(NWCode) + "\"},\"Data\":{}}}";
            requestStr1 = (new SydeBex.Common()).Encrypt(requestStr1, SydeBex.Package.EncryptKey);

            string url = "http://localhost:8007/sydebex.aspx";
            string responseStr = "";

            //按照接口文档调用接口
            byte[] bytesToWrite = System.Text.Encoding.UTF8.GetBytes(requestStr1);
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "POST";
            request.ContentLength = bytesToWrite.Length;
            request.ContentType = "text/xml";
            using (Stream stm = request.GetRequestStream())
            {
                stm.Write(bytesToWrite, 0, bytesToWrite.Length);

            }
            HttpWebResponse response = (HttpWebResponse)request.GetResponse();
            // A status other than OK replaces the reply with a plain message. That message is not
            // decrypted but still goes through StrToJson.
            if (response.StatusCode != HttpStatusCode.OK)
            {
                string message = String.Format(
                "POST failed. Received HTTP {0}",
                response.StatusCode);
                responseStr = message;

            }
            else
            {
                Stream responseStream = response.GetResponseStream();
                StreamReader streamReader = new StreamReader(responseStream);
                responseStr = streamReader.ReadToEnd();
                streamReader.Close();
                responseStream.Close();

                responseStr = (new SydeBex.Common()).Decrypt(responseStr, SydeBex.Package.EncryptKey);
            }

            SydeBex.BLL.Quality.QualityLargeScreen qualityLargeScreen = new SydeBex.BLL.Quality.QualityLargeScreen();
            string ResponseXml = qualityLargeScreen.StrToJson(responseStr);
            //写入返回报文
            Response.Write(ResponseXml);
            // Response.End stops further page output after the converted reply.
            Response.End();

        }
    }
}
