/*
 * Test page for the forwarding endpoint: it posts the JSON in TextBox1 to the address in TextBox3
 * and shows the result in TextBox2. It can encrypt the request and decrypt the reply with
 * Package.EncryptKey. The radio buttons swap TextBox1 between a login and a logout request
 * template, and the first load points TextBox3 at apiroute.aspx beside this page. Status handling
 * reuses APIRoute.GetResponse.
 */
using System;
using System.Data;
using System.IO;
using System.Net;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace ServerDemo
{
    public class APIRouteShow : System.Web.UI.Page
    {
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

        /// <summary>
        /// Request templates copied into TextBox1; they differ in NWCode and in their Data fields.
        /// </summary>
        private string LoginJson = "{\"Request\":{\"Head\":{\"NWVersion\":\"1\",\"NWCode\":\"1\",\"NWGUID\":\"201109090001\",\"NWExID\":\"2011\"},\"Data\":{\"Account\":\"admin\",\"PassWord\":\"<password>\",\"Mac\":\"mac\"}}}";
        private string LogOutJson = "{\"Request\":{\"Head\":{\"NWVersion\":\"1\",\"NWCode\":\"2\",\"NWGUID\":\"201109090001\",\"NWExID\":\"2011\"},\"Data\":{\"Account\":\"admin\",}}}";
         private string RouteUrl = String.Empty;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Defaults are set only on the first GET, so edits survive postbacks.
            if (!IsPostBack)
            {
                TextBox1.Text = LoginJson;
                TextBox2.Text = "";
                // The whole absolute URL, query included, is lowercased before the page name is
                // swapped, so .../APIRouteShow.aspx?A=1 becomes .../apiroute.aspx?a=1.
                TextBox3.Text = Request.Url.AbsoluteUri.ToLower().Replace("apirouteshow.aspx", "apiroute.aspx");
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
        public void DealRequest()
        {
            // Configuration is loaded lazily so that EncryptKey is available when encryption is
            // chosen.
            if (String.IsNullOrEmpty(SydeBex.Package.EncryptKey))
            {
                SydeBex.Package.GetConfig();
            }
            string json = TextBox1.Text;
            // The value "1" in rdlEn turns on encryption of the request and decryption of a 200
            // reply; an item must be selected, since SelectedItem is read without a null check.
            if (rdlEn.SelectedItem.Value == "1")
            {
                json = new SydeBex.Common().Encrypt(json, SydeBex.Package.EncryptKey);
            }
            string url = TextBox3.Text;
            string strResult = "";
            byte[] bJson = System.Text.Encoding.UTF8.GetBytes(json);
            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
            req.Method = "POST";
            req.ContentLength = bJson.Length;
            req.ContentType = "text/xml";

            using (Stream reqStream = req.GetRequestStream())
            {
                reqStream.Write(bJson, 0, bJson.Length);
            }

            HttpWebResponse response = APIRoute.GetResponse(req);

            // Non-200 replies show only a status message and are never decrypted.
            if (!(response.StatusCode == HttpStatusCode.OK))
            {
                String message = String.Format("POST failed. Received HTTP {0}", response.StatusCode);
                    strResult = message;
            }
            else
            {
                Stream ReceiveStream = response.GetResponseStream();
                StreamReader sr = new StreamReader(ReceiveStream);
                strResult = sr.ReadToEnd();
                sr.Close();
                ReceiveStream.Close();
                if (rdlEn.SelectedItem.Value == "1")
                {
                    strResult = new SydeBex.Common().Decrypt(strResult, SydeBex.Package.EncryptKey);
                }
            }
            TextBox2.Text = strResult;            
            response.Close();

        }
    }
}
