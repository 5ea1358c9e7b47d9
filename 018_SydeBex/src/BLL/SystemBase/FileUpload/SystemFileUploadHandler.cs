/*
 * Saves system-management uploads under a base folder read from a system parameter, or under the
 * site root when that value is empty, and records them through SystemFile. Both the caller's
 * FilePath and FileName are checked against the base before the extension check and before any
 * write. The result is either the success text or, when the request had no FileID, the newly
 * allocated ID.
 */
using System;
using System.IO;
using System.Collections;
using COSystemLib.Ado;
using COSystemLib.Tools;
using COSystemLib.Base;

namespace SydeBex.BLL.SystemBase.FileUpload
{
    /// <summary>
    /// 系统管理文件上传
    /// </summary>
    public class SystemFileUploadHandler: CommonFileUploadHandler
    {
        public override string DoFileUpload(byte[] bt)
        {
            if (string.IsNullOrEmpty(FileName))
            {
                return "-1#文件名为空";
            }

            string returnStr = "1#上传成功";
            long FileID = COSystemLib.Base.PublicFuction.CNullToInt64(System.Web.HttpContext.Current.Request.QueryString["FileID"]);

            // With FileID 0 a new ID is allocated and the result becomes just that number, for
            // example '123', with no code# prefix. With a FileID the result is '1#' followed by
            // the success text.
            if (FileID == 0)
            {
                FileID = new COSystemLib.Ado.SystemFile().getFileId();      //获取FileID
                returnStr = FileID.ToString();
            }

            string BaseURL = new SystemParamValue().getParamValue("772301", "1");

            string SavePath = string.Empty;
            if (string.IsNullOrEmpty(BaseURL))
            {
                SavePath = System.Web.HttpContext.Current.Server.MapPath("~");
            }
            else
            {
                SavePath = BaseURL;
            }

            // BasePath keeps the root so that FilePath can be checked against it, and FileName is
            // then checked against the combined folder.
            string BasePath = SavePath;
            SavePath = System.IO.Path.Combine(SavePath, FilePath);

            if (!IsInsideFolder(BasePath, SavePath) || !IsInsideFolder(SavePath, System.IO.Path.Combine(SavePath, FileName)))
            {
                return "-1#文件路径不正确";
            }

            // Trailing dots and spaces are trimmed before the extension is taken, as in the O2O
            // handler.
            if (!FileUoload.CheckAllowExt(Path.GetExtension(FileName.TrimEnd('.', ' '))))
            {
                return "-1#文件类型检测未通过";
            }

            if (!System.IO.Directory.Exists(SavePath))
            {
                System.IO.Directory.CreateDirectory(SavePath);
            }

            FileStream vFileStream = null;
            MemoryStream vMemoryStream = null;

            try
            {
                vMemoryStream = new MemoryStream(bt);
                vFileStream = new FileStream(System.IO.Path.Combine(SavePath, FileName), FileMode.Create);
                vMemoryStream.WriteTo(vFileStream);

                string URL = System.IO.Path.Combine(FilePath, FileName);   //获取文件URL

                Hashtable ht = new Hashtable();
                ht.Add("FileID", FileID.ToString());
                ht.Add("FileName", FileName);
                // For FilePath upload/contract in any letter case, the record's SavePath is empty;
                // other folders store FilePath there. URL always joins FilePath and FileName.
                if (FilePath.ToLower() == "upload/contract")
                {
                    ht.Add("SavePath", "");
                }
                else
                {
                    ht.Add("SavePath", FilePath);
                }
                ht.Add("URL", URL);
                ht.Add("DateTime", System.DateTime.Now.ToString());
                ht.Add("FileSize", bt.Length);

                // FileLength is a separate value the client sends in the query and is stored as
                // given, next to FileSize, the number of bytes received.
                int FileLength = PublicFuction.CNullToInt(System.Web.HttpContext.Current.Request.QueryString["FileLength"]);
                ht.Add("FileLength", FileLength);

                COSystemLib.Base.ReturnCode rc = new COSystemLib.Ado.SystemFile().Add(ht);
                if (rc.Code < 0)
                {
                    returnStr = "-2#" + rc.Summary;
                }
            }
            catch (Exception ex)
            {
                returnStr = "-2#" + ex.Message;
                // The full exception is also logged, beyond the message returned to the caller.
                new Common().AddLog(0, ex.ToString(), "", "", 0, ex);
            }
            finally
            {
                if (vMemoryStream != null)
                {
                    vMemoryStream.Close();
                }
                if (vFileStream != null)
                {
                    vFileStream.Close();
                }
            }

            return returnStr;
        } 

        private static bool IsInsideFolder(string folder, string path)
        {
            try
            {
                string root = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                string full = Path.GetFullPath(string.IsNullOrEmpty(path) ? "." : path).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
