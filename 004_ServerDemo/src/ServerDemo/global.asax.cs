/*
 * Test page for posting a JSON request by hand and showing the reply. The first load fills the
 * request box with the login sample and the URL box with this page's address pointed at
 * getuicallback.aspx. The radio buttons swap the sample between login and logout. Button1 clears
 * the reply box and calls DealRequest, which POSTs the request text as UTF-8 and shows the
 * response body or an HTTP status message.
 */
using System;
using System.Net;
using System.Web;
using System.Web.UI;
using System.Web.SessionState;
using System.IO;

namespace ServerDemo
{
    public class Show : System.Web.UI.Page
    {
        /// <summary>
        /// These control fields are bound by ID to the page markup.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.RadioButton radioLogin;
        protected System.Web.UI.WebControls.Label Label3;
        protected System.Web.UI.WebControls.RadioButton radioLogout;
        protected System.Web.UI.WebControls.Label Label4;
        protected System.Web.UI.WebControls.TextBox TextBox3;
        protected System.Web.UI.WebControls.Label Label2;
        protected System.Web.UI.WebControls.RadioButtonList rdlEn;
        protected System.Web.UI.WebControls.TextBox TextBox1;
        protected System.Web.UI.WebControls.Label Label1;
        protected System.Web.UI.WebControls.TextBox TextBox2;
        protected System.Web.UI.WebControls.Button Button1;

        //生成Device.Login请求报文json
        private string LoginJson = "{\"Request\":{\"Head\":{\"NWVersion\":\"1\",\"NWCode\":\"1\",\"NWGUID\":\"201109090001\",\"NWExID\":\"2011\"},\"Data\":{\"Account\":\"admin\",\"PassWord\":\"admin1\",\"Mac\":\"mac\"}}}";
        //注销Device.Logout请求报文
        private string LogOutJson = "{\"Request\":{\"Head\":{\"NWVersion\":\"1\",\"NWCode\":\"2\",\"NWGUID\":\"201109090001\",\"NWExID\":\"2011\"},\"Data\":{\"Account\":\"admin\",}}}";

        private string RouteUrl = string.Empty;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs only on the first load, so text edited in the boxes survives later postbacks.
            if (!IsPostBack)
            {
                TextBox1.Text = LoginJson;
                TextBox2.Text = "";
                TextBox3.Text = Request.Url.AbsoluteUri.ToLower().Replace("show.aspx", "getuicallback.aspx");
            }
        }

        protected void Button1_Click(object sender, EventArgs e)
        {
            TextBox2.Text = "";
            DealRequest();
        }

        protected void radioLogin_CheckedChanged(object sender, EventArgs e)
        {
            TextBox1.Text = LoginJson;
        }

        protected void radioLogout_CheckedChanged(object sender, EventArgs e)
        {
            TextBox1.Text = LogOutJson;
        }
        /// <summary>
        /// 用于测试使用 
        /// 请求 请求报文
        /// </summary>
        public void DealRequest()
        {
            // GetConfig runs only while EncryptKey is null or empty, so later requests skip it
            // once the key is set.
            if (string.IsNullOrEmpty(SydeBex.Package.EncryptKey))
            {
                SydeBex.Package.GetConfig();
            }

            string strPOSTXML = TextBox1.Text;
            string strURL = TextBox3.Text;
            string strResult = "";

            byte[] btPOSTData = System.Text.Encoding.UTF8.GetBytes(strPOSTXML);

            System.Net.HttpWebRequest oRequest = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(strURL);

            oRequest.Method = "POST";
            // The length is the UTF-8 byte count, not the character count, and must be set before
            // the request stream is opened.
            oRequest.ContentLength = btPOSTData.Length;
            oRequest.ContentType = "text/xml";

            // Disposing the request stream completes the body before the response is requested.
            using (Stream oPOSTStream = oRequest.GetRequestStream())
            {
                oPOSTStream.Write(btPOSTData, 0, btPOSTData.Length);
            }

            HttpWebResponse oHttpWebResponse = APIRoute.GetResponse(oRequest);

            // A non-OK status puts a message in the reply box instead of the response body.
            if (oHttpWebResponse.StatusCode != HttpStatusCode.OK)
            {
                string message = String.Format("POST failed. Received HTTP {0}", oHttpWebResponse.StatusCode);
                strResult = message;
            }
            else
            {
                Stream oResponseStream = oHttpWebResponse.GetResponseStream();
                StreamReader oReader = new StreamReader(oResponseStream);

                // The whole response body is read as one string into the reply box.
                strResult = oReader.ReadToEnd();

                oReader.Close();

                oResponseStream.Close();
            }

            TextBox2.Text = strResult;

            // The response is closed only after its text has been placed in TextBox2.
            oHttpWebResponse.Close();
        }
    }
}
