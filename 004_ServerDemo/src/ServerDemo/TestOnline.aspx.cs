/*
 * Serves a small endpoint driven by the query string. Page_Load reads the Code parameter and
 * writes a plain response: a fixed value, an upload result from GetResponeStr, or a JSON push
 * result. The upload path reads IDs from the query string or form and falls back to the session
 * user ID. It then checks the inputs and the file extension, hands the request to the file
 * business layer to store the upload and save its record, and answers with "code#summary" text.
 * The push path needs a logged-in session user before it sends a message to an account.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace ServerDemo
{
    public partial class TestOnline : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Code is compared as an exact string. A missing Code is null, matches no branch and
            // falls to the final else, which writes 1, just as Code "0" does.
            if (Request.QueryString["Code"] == "0")
            {
                Response.Write(1);
            }
            else if (Request.QueryString["Code"] == "1")
            {
                Response.Write(GetResponeStr());
            }
            else if (Request.QueryString["Code"] == "2")
            {
                Response.Write("1.0.20131204");
            }
            else if (Request.QueryString["Code"] == "3")
            {
                //推送
                if (Session == null || Session["UserID"] == null || COSystemLib.Base.PublicFuction.CNullToInt64(Session["UserID"]) <= 0)
                {
                    // A session with no UserID, or one that converts to zero or less, gets a JSON
                    // ReturnCode with Code -1, and the request stops here.
                    COSystemLib.Base.ReturnCode denied = new COSystemLib.Base.ReturnCode();
                    denied.Code = -1;
                    denied.Summary = "未登录";
                    Response.Write(COSystemLib.Base.PublicFunction.Object2Json(denied));
                    return;
                }
                // Request[...] searches the query string, form, cookies and server variables, so
                // these values may arrive by GET or POST.
                string pushAccount = Request["Account"];
                string pushMsgText = Request["MsgText"];
                string pushMsgTitle = Request["MsgTitle"];
                COSystemLib.Base.ReturnCode rt = new SydeBex.BLL.SystemBase.PushMessage().AddByAccount(pushAccount, pushMsgTitle, pushMsgText);
                Response.Write(COSystemLib.Base.PublicFunction.Object2Json(rt));
            }
            else if (Request.QueryString["Code"] == "9")
            {
                Response.Write("测试");
            }
            else
            {
                Response.Write(1);
            }
        }


        private string GetResponeStr()
        {
            // Each value goes through the library's CNullTo converters instead of being parsed
            // directly.
            long serverTableID = COSystemLib.Base.PublicFuction.CNullToInt64(Request.QueryString["ServerTableID"]);
            short fileKind = COSystemLib.Base.PublicFuction.CNullToSnt(Request.QueryString["FileKind"]);
            int fileIndex = COSystemLib.Base.PublicFuction.CNullToInt(Request.QueryString["FileIndex"]);
            long userId = COSystemLib.Base.PublicFuction.CNullToInt64(Request["UserID"]);
            string soleGuid = COSystemLib.Base.PublicFuction.CNullToStr(Request["Guid"]);
            // A UserID that converts to zero or less, including an absent one, is replaced by the
            // session's user ID when the session has one; otherwise it stays as converted.
            if (userId <= 0)
            {
                if (Session != null && Session["UserID"] != null)
                {
                    userId = COSystemLib.Base.PublicFuction.CNullToInt64(Session["UserID"]);
                }
            }
            string filename = Request.QueryString["FileName"];

            if (Request.InputStream == null)
            {
                return "-1#字节流为空";
            }
            // Only one of ServerTableID and Guid is required. For example, ServerTableID=0 with an
            // empty Guid is rejected, while either one set passes.
            if (serverTableID <= 0 && string.IsNullOrEmpty(soleGuid))
            {
                return "-1#ServerTableID、Guid不能同时为空";
            }
            if (fileKind <= 0)
            {
                return "-1#未传递fileKind有误";
            }

            //检查上传文件类型
            int extNameindex = filename.LastIndexOf(".");
            // The check runs only when the last dot sits after the first character. A name with no
            // dot, or only a leading dot, skips the extension check and goes straight to upload.
            // Example: "img.png" gives index 3 and extName ".png".
            if (extNameindex > 0)
            {
                string extName = filename.Substring(extNameindex, filename.Length - extNameindex);
                int xindex = extName.LastIndexOf("\\");
                // A backslash after the dot means the dot was in a folder name. For example,
                // "a.b\photo" gives ".b\photo"; extName is then blanked, and the empty string goes
                // to CheckAllowExt.
                if (xindex > 0)
                {
                    extName = string.Empty;
                }

                if (!COSystemLib.Tools.FileUoload.CheckAllowExt(extName))
                {
                    new COSystemLib.Ado.SystemOperationLog().add(string.Format("文件{0}后缀{1}位置{2},文件类型检测未通过，上传失败！", filename, extName, extNameindex));
                    return "-1#文件类型检测未通过";
                }
            }


            COSystemLib.Base.ReturnCode rtn = new COSystemLib.Base.ReturnCode();
            try
            {
                // "jpg" is passed whatever the real extension is. Upload and save share one try,
                // so a failure in either is logged with status 3 and reported as -9010 with the
                // exception message.
                SydeBex.Entity.FileE Fober = new SydeBex.BLL.File().PhotoUpload(Request, filename, "jpg", fileKind);
                rtn = new SydeBex.BLL.File().Save(Fober, fileKind, serverTableID, soleGuid, fileIndex);
                // The long user ID is narrowed to int for both log calls.
                new SydeBex.Common().AddLog((int)userId, "PhotoUpload上传附件", "", "PhotoUpload", 1);
            }
            catch (Exception ex)
            {
                new SydeBex.Common().AddLog((int)userId, "PhotoUpload上传附件", "", "PhotoUpload", 3, ex);
                rtn.Code = -9010;
                rtn.Summary = ex.Message;
            }


            // The reply is the code and summary joined by '#', the same shape as the -1 messages
            // above.
            return rtn.Code + "#" + rtn.Summary;
        }

    }
}
