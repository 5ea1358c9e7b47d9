/*
 * Receives interface requests and relays them. A request flagged as an upload is re-posted file by
 * file. A binary body matching a fixed set of byte patterns is answered locally by
 * Package.DealRequestByte. Any other body, or a JSONPDATA value, is logged, partly URL-encoded and
 * posted on by DealRequest, and the target's answer becomes this page's output. The target comes
 * from a per-precinct lookup on PrecinctShortName, falling back to sydebex.aspx beside this page,
 * and GetResponse is shared with the test pages so that error statuses still yield a readable
 * response.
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
    public class APIRoute : System.Web.UI.Page
    {
        /// <summary>
        /// Target address for forwarding; it is set anew on every load before any branch reads it.
        /// </summary>
        private string RouteUrl = String.Empty;
      
        protected void Page_Load(object sender, EventArgs e)
        {
            if (Request.InputStream != null)
            {
                // The precinct name is URL-decoded as GB2312, so percent-encoded GB2312 bytes
                // become the right characters; Request[...] searches the query string, form,
                // cookies and server variables in turn.
                string FJ_SHORT_NAME = System.Web.HttpUtility.UrlDecode(Request["PrecinctShortName"], System.Text.Encoding.GetEncoding("gb2312"));
                
                if (!string.IsNullOrEmpty(FJ_SHORT_NAME))
                {
                    System.Data.DataTable dt_ConnString = new System.Data.DataTable();
                    dt_ConnString = COSystemLib.Base.DBAccessPageUrl.CONN_ROUTE.GetPrecinctConnString(FJ_SHORT_NAME);
                    // Only the first row's RouteUrl column is used; a null or empty lookup result
                    // falls back to the local default address.
                    if (dt_ConnString != null && dt_ConnString.Rows.Count > 0)
                    {
                        RouteUrl = COSystemLib.Base.PublicFuction.CNullToStr(dt_ConnString.Rows[0]["RouteUrl"]);

                    }
                    else
                    {
                        RouteUrl = Request.Url.GetLeftPart(UriPartial.Path).ToLower().Replace("apiroute.aspx", "sydebex.aspx") + Request.Url.Query;
                    }
                }
                else
                {
                    // The same default applies when no precinct name is sent.
                    RouteUrl = Request.Url.GetLeftPart(UriPartial.Path).ToLower().Replace("apiroute.aspx", "sydebex.aspx") + Request.Url.Query;
                }
               // Logs the chosen target before any branch runs, so upload and binary requests
               // record it too.
               new SydeBex.Common().AddLog(0, "转发接口地址：" + RouteUrl, "", "", 1);
                //1 上传文件 
                if (Request["UploadFile"] != null && Request["UploadFile"].Equals("1"))
                {
                    // Upload branch, taken only when UploadFile is exactly "1"; each posted file,
                    // or else the raw body, is re-sent to the target path with a query string
                    // built here.
                    SydeBex.Common common = new SydeBex.Common();
                    SydeBex.BLL.SystemBase.FileUpload.CommonFileUploadHandler handler = SydeBex.BLL.SystemBase.FileUpload.FileUploadHandlerFactory.CreateFileUploadHandler(COSystemLib.Base.PublicFuction.CNullToInt(Request["BusinessFlag"]));
                    // A new GUID is put in front of the client's file name, and that same name is
                    // used for every file in this request.
                    string fileName = Guid.NewGuid() + COSystemLib.Base.PublicFuction.CNullToStr(Request["FileName"]);
                    string filePath = COSystemLib.Base.PublicFuction.CNullToStr(Request["FilePath"]);
                    string fileID = COSystemLib.Base.PublicFuction.CNullToStr(Request["FileID"]);
                    // Drops the target's own query string, since the upload URL carries its own
                    // parameters.
                    string uploadUrl = RouteUrl.Split('?')[0];
                    string result = string.Empty;

                    // Attached files take precedence; the raw request body is sent only when no
                    // files are attached.
                    if (Request.Files.Count > 0)
                    {
                        for (int i = 0; i < Request.Files.Count; i++)
                        {
                            HttpPostedFile file = Request.Files[i];

                            //容量大于0才执行上传
                            if (file.ContentLength > 0)
                            {
                                // Empty files are skipped; each non-empty one is posted with
                                // BusinessFlag fixed at 3 and URL-encoded names, and result keeps
                                // only the last reply.
                                byte[] bytesList = new byte[file.InputStream.Length];
                                file.InputStream.Read(bytesList, 0, bytesList.Length);
                                string url = uploadUrl + "?UploadFile=1&BusinessFlag=3&FileName=" + HttpUtility.UrlEncode(fileName) + "&FilePath=" + HttpUtility.UrlEncode(filePath) + "&FileID=" + HttpUtility.UrlEncode(fileID);
                                result = common.DoHttpPostFile(bytesList, url);
                            }

                        }
                    }
                    else
                    {
                        long len = Request.InputStream.Length;
                        // An empty body posts nothing and leaves result empty.
                        if (len > 0)
                        {
                            byte[] bytesList = new byte[len];
                            Request.InputStream.Read(bytesList, 0, bytesList.Length);
                             string url = uploadUrl + "?UploadFile=1&BusinessFlag=3&FileName=" + HttpUtility.UrlEncode(fileName) + "&FilePath=" + HttpUtility.UrlEncode(filePath) + "&FileID=" + HttpUtility.UrlEncode(fileID);
                             result = common.DoHttpPostFile(bytesList, url);
                        }
                    }
                    // Replaces earlier output with the upload reply; Response.End aborts the rest
                    // of Page_Load, so nothing is forwarded afterwards.
                    Response.Clear();
                    Response.Write(result);
                    Response.End();

                }

                string Data = "";
                //JSON报文
                if (Request["JSONPDATA"] != null)
                {
                    // A JSONPDATA value takes the place of the body and is never tested for the
                    // binary patterns; the header lets pages from any origin read the reply.
                    Data = Request["JSONPDATA"].ToString();
                    Response.AddHeader("Access-Control-Allow-Origin", "*");
                }
                else
                {
                    // Otherwise the whole body is read as bytes so it can be tested before it is
                    // treated as text.
                    byte[] RequestByte = new byte[Request.InputStream.Length];
                    Request.InputStream.Read(RequestByte, 0, RequestByte.Length);

                    // The body counts as text unless it matches one of the byte patterns below.
                    bool pskPackage = true;
                    // At least 33 bytes are required, so offsets 26 to 31 are always inside the
                    // array.
                    if (RequestByte.Length >= 33)
                    {

                        // A match needs bytes 26, 29 and 30, and for some entries byte 31, to
                        // equal one listed combination exactly; matching bodies are handled
                        // locally instead of forwarded.
                        if ((RequestByte[26] == 0x01 && RequestByte[29] == 0x04 && RequestByte[30] == 0x01 && RequestByte[31] == 0x00)
                            || (RequestByte[26] == 0x01 && RequestByte[29] == 0x04 && RequestByte[30] == 0x01 && RequestByte[31] == 0x01)
                            || (RequestByte[26] == 0x01 && RequestByte[29] == 0x04 && RequestByte[30] == 0x03)
                            || (RequestByte[26] == 0x60 && RequestByte[29] == 0x04 && RequestByte[30] == 0x01 && RequestByte[31] == 0x00)
                            || (RequestByte[26] == 0x60 && RequestByte[29] == 0x04 && RequestByte[30] == 0x01 && RequestByte[31] == 0x01)
                            || (RequestByte[26] == 0x60 && RequestByte[29] == 0x04 && RequestByte[30] == 0x02 && RequestByte[31] == 0x01)
                            || (RequestByte[26] == 0x60 && RequestByte[29] == 0x04 && RequestByte[30] == 0x03)
                            || (RequestByte[26] == 0x60 && RequestByte[29] == 0x04 && RequestByte[30] == 0x04)
                            || (RequestByte[26] == 0x60 && RequestByte[29] == 0x06 && RequestByte[30] == 0x01)
                            || (RequestByte[26] == 0x60 && RequestByte[29] == 0x06 && RequestByte[30] == 0x02)
                            || (RequestByte[26] == 0x60 && RequestByte[29] == 0x06 && RequestByte[30] == 0x03)
                            || (RequestByte[26] == 0x60 && RequestByte[29] == 0x06 && RequestByte[30] == 0x04)
                            )
                        {
                            pskPackage = false;
                        }
                    }
                    if (pskPackage == false)
                    {
                        // The package handler builds the binary reply, which is written as is
                        // before Response.End stops the page.
                        SydeBex.Package pk = new SydeBex.Package();
                        byte[] res = pk.DealRequestByte(RequestByte);
                        Response.BinaryWrite(res);
                        Response.End();
                    }
                    else
                    {
                        // Bodies that match no pattern, including any shorter than 33 bytes, are
                        // decoded as UTF-8 text.
                        Data = System.Text.Encoding.UTF8.GetString(RequestByte);
                    }

                }
                 new SydeBex.Common().AddLog(0, "请求参数：" + Data, "", "", 1);
                // Plus signs and spaces are replaced by %2B and %20, so "a+b c" is forwarded as
                // "a%2Bb%20c".
                Data = Data.Replace("+", "%2B").Replace(" ", "%20");
                // In the default case RouteUrl still carries the incoming query string.
                DealRequest(RouteUrl, Data);
            }
        }

        /// <summary>
        /// Posts json to url and writes the target's answer, or a status message, into this page's
        /// output.
        /// </summary>
        public void DealRequest(string url, string json)
        {
            // Package configuration is loaded only on first use, when no encryption key is set
            // yet; the key itself is not applied here.
            if (String.IsNullOrEmpty(SydeBex.Package.EncryptKey))
            {
                SydeBex.Package.GetConfig();
            }
            string strResult = "";
            byte[] bJson = System.Text.Encoding.UTF8.GetBytes(json);
            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
            req.Method = "POST";
            // ContentLength is the UTF-8 byte count, not the character count; one Chinese
            // character counts as 3.
            req.ContentLength = bJson.Length;
            req.ContentType = "text/xml";

            // The using block closes the request stream before the response is requested.
            using (Stream reqStream = req.GetRequestStream())
            {
                reqStream.Write(bJson, 0, bJson.Length);
            }

            // Error statuses come back here as a response instead of an exception.
            HttpWebResponse response = APIRoute.GetResponse(req);

            // Any status other than 200, including other 2xx codes, yields a message such as "POST
            // failed. Received HTTP NotFound" in place of the body.
            if (!(response.StatusCode == HttpStatusCode.OK))
            {
                String message = String.Format("POST failed. Received HTTP {0}", response.StatusCode);
                strResult = message;               
             }
            else
            {
                Stream ReceiveStream = response.GetResponseStream();
                StreamReader sr = new StreamReader(ReceiveStream);
                // StreamReader decodes as UTF-8 unless the body starts with a byte-order mark for
                // another encoding.
                strResult = sr.ReadToEnd();
                sr.Close();
                ReceiveStream.Close();

            }
            // Appends to whatever the page has already written; nothing is cleared first.
            Response.Write(strResult);
            response.Close();

        }

        /// <summary>The answer to the request, also where the server answers with an error status.</summary>
        internal static HttpWebResponse GetResponse(HttpWebRequest req)
        {
            try
            {
                return (HttpWebResponse)req.GetResponse();
            }
            catch (WebException ex)
            {
                // HttpWebRequest throws WebException for error statuses; returning the response
                // attached to the exception lets callers read its status and body.
                HttpWebResponse response = ex.Response as HttpWebResponse;
                if (response == null)
                {
                    // When there is no HTTP response, as with a failed connection or name lookup,
                    // the original exception propagates unchanged.
                    throw;
                }
                return response;
            }
        }
    }
}
