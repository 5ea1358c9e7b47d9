/*
 * Acts as one POST endpoint for packaged JSON requests. While SysUpGrade.UpdateState is set, it
 * answers with an encrypted upgrade notice. Requests flagged UploadFile=1 or DownloadFile=1 go to
 * handlers chosen by BusinessFlag. Any other request passes its body, or the JSONPDATA parameter,
 * through Package.DealRequest. The reply is written as-is, or wrapped as a JSONP call when the
 * callback name passes a pattern check.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;
using System.Web;
using System.Data;
using SydeBex;
using SydeBex.BLL.SystemBase.FileDownload;
using SydeBex.BLL.SystemBase.FileUpload;
using COSystemLib.Base;
using COSystemLib.Ado;

namespace ServerDemo
{
    public partial class SydeBex : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

            DateTime dt = System.DateTime.Now;
            Common com = new Common();
            Package pack = new Package();

            // The default reply is a request-format error. It is what gets written when no branch
            // below replaces it, for example when InputStream is null.
            string Result = "{\"Response\":{\"Head\":{\"NWVersion\":\"1\",\"NWCode\":\"0\",\"NWGUID\":\"\",\"NWExID\":\"\"},\"Data\":{\"NWRespCode\":\"0001\",\"NWErrMsg\":\"请求有错误，请检查格式！\"}}}";
            // Only the upgrade reply is passed through EncryptResponse on this page. It also sets
            // a UTF-8 content type and encoding.
            if (SysUpGrade.UpdateState)
            {
                Result = "{\"Response\":{\"Head\":{\"NWVersion\":\"1\",\"NWCode\":\"0\",\"NWGUID\":\"\",\"NWExID\":\"\"},\"Data\":{\"NWRespCode\":\"-997\",\"NWErrMsg\":\"系统升级中，请稍后再试！\"}}}";
                Response.ContentType = "text/html;charset=" + "utf-8";

                Response.ContentEncoding = System.Text.Encoding.GetEncoding("utf-8");
                Result = pack.EncryptResponse(Result);
            }
            else if (Request.InputStream != null)
            {
                if (Request["UploadFile"] != null && Request["UploadFile"].Equals("1"))
                {
                    UploadFile();
                    return;
                }

                if (Request["DownloadFile"] != null && Request["DownloadFile"].Equals("1"))
                {
                    DownloadFile();
                    return;
                }

                //设置网站请求超时
                if (Package.Timeout > 10)
                    Server.ScriptTimeout = Package.Timeout;

                // Taking the request from JSONPDATA adds a header that allows any origin.
                // Otherwise the raw body is read as UTF-8.
                string stream = string.Empty;
                if (Request["JSONPDATA"] != null)
                {
                    stream = Request["JSONPDATA"].ToString();
                    Response.AddHeader("Access-Control-Allow-Origin", "*");
                }//跨域请求
                else
                {
                    byte[] byte_request = new byte[Request.InputStream.Length];
                    // Rewinds the input stream before reading, since it may already have been
                    // consumed.
                    Request.InputStream.Seek(0, SeekOrigin.Begin);
                    Request.InputStream.Read(byte_request, 0, byte_request.Length);
                    stream = System.Text.Encoding.UTF8.GetString(byte_request);
                }
                com.AddLog(0, String.Format("接收时间:{0}-{1},请求参数：{2}",dt.ToString("HH:mm:ss"),System.DateTime.Now.ToString("HH:mm:ss"), stream), SystemUsers.UserHostAddress, string.Empty, 1);
                // Escapes literal '+' and spaces before UrlDecode, so a '+' survives instead of
                // turning into a space. For example, "a+b c%41" becomes "a%2Bb%20c%41", which
                // decodes to "a+b cA".
                stream = stream.Replace("+", "%2B").Replace(" ", "%20");
                stream = Server.UrlDecode(stream);
                Result = pack.DealRequest(stream);
                Request.InputStream.Flush();
                Request.InputStream.Close();
                Request.InputStream.Dispose();
            }

            #region 组织响应报文
            // Encoding to UTF-8 and decoding back returns the same text, except that unpaired
            // surrogates become replacement characters.
            byte[] buf = System.Text.Encoding.UTF8.GetBytes(Result);
            Result = System.Text.Encoding.UTF8.GetString(buf);
            // The callback must start with a letter, underscore or $, then contain only letters,
            // digits, _, $ and dots. For example, app.cb1 passes but cb() does not. The result
            // goes inside single quotes.
            if (Request["callback"] != null && Regex.IsMatch(Request["callback"], @"^[A-Za-z_$][A-Za-z0-9_$.]*$"))
            {
                Response.Write(string.Format("{0}('{1}')", Request["callback"], Result));//JsonP
            }
            else
            {
                Response.Write(Result);
            }
            #endregion
        }

        private void UploadFile()
        {
            // BusinessFlag selects the handler. The stored name is a new GUID followed by the
            // client's FileName.
            CommonFileUploadHandler fileHander = FileUploadHandlerFactory.CreateFileUploadHandler(PublicFuction.CNullToInt(Request["BusinessFlag"]));
            fileHander.FileName = Guid.NewGuid() + PublicFuction.CNullToStr(Request["FileName"]);
            fileHander.FilePath = PublicFuction.CNullToStr(Request["FilePath"]);
            string result = "";
            if (Request.Files.Count > 0)
            {
                // Each non-empty posted file is uploaded, but result keeps only the reply for the
                // last one. BusinessFlag 3 also passes the Request to the handler.
                for (int f = 0; f < Request.Files.Count; f++)
                {
                    HttpPostedFile hpff = Request.Files[f];
                    if (hpff.ContentLength > 0)
                    {
                        byte[] buffer = new byte[hpff.InputStream.Length];
                        hpff.InputStream.Read(buffer, 0, buffer.Length);
                        if (PublicFuction.CNullToInt(Request["BusinessFlag"]) == 3)
                        {
                            result = fileHander.DoFileUpload(buffer, Request);
                        }
                        else
                        {
                            result = fileHander.DoFileUpload(buffer);
                        }
                    }
                }
            }
            else
            {
                // Without multipart files, the raw request body is treated as the file content.
                long len = Request.InputStream.Length;
                if (len > 0)
                {
                    byte[] buffer = new byte[len];
                    Request.InputStream.Read(buffer, 0, buffer.Length);
                    if (PublicFuction.CNullToInt(Request["BusinessFlag"]) == 3)
                    {
                        result = fileHander.DoFileUpload(buffer, Request);
                    }
                    else
                    {
                        result = fileHander.DoFileUpload(buffer);
                    }
                    Request.InputStream.Flush();
                    Request.InputStream.Close();
                    Request.InputStream.Dispose();
                }
            }
        
            Response.Clear();
            Response.Write(result);
            // Response.End stops the page here, so Page_Load writes nothing after the upload
            // reply.
            Response.End();
        }

        private void DownloadFile()
        {
            CommonFileDownloadHandler fileHander = FileDownloadHandlerFactory.CreateFileDownloadHandler(PublicFuction.CNullToInt(Request["BusinessFlag"]));
            fileHander.FileName = PublicFuction.CNullToStr(Request["FileName"]);
            fileHander.FilePath = PublicFuction.CNullToStr(Request["FilePath"]);
            // DoDownload is expected to write the response itself, since nothing is written after
            // it.
            fileHander.DoDownload();
        }
    }
}
