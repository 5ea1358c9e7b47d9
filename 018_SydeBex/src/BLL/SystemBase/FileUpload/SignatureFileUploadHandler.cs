/*
 * Saves a signature image under Upload/CheckHouse in the site root, allocates a new file ID, and
 * records the file. It then links that ID to the check result named by the request's
 * CheckResultID. On success the result string begins with the new ID instead of 1, for example
 * '123#' followed by the success text, so the caller can read the ID back.
 */
using System;
using System.IO;
using System.Collections;

using ObteLix.CheckHouseLib;
using COSystemLib.Ado;

namespace SydeBex.BLL.SystemBase.FileUpload
{
    public class SignatureFileUploadHandler : CommonFileUploadHandler
    {
        public override string DoFileUpload(byte[] bt)
        {
            if (string.IsNullOrEmpty(FileName))
            {
                return "-1#文件名为空";
            }

            // Starts empty but is always set in try or in catch before the return.
            string returnStr = "";
            long CheckResultID = COSystemLib.Base.PublicFuction.CNullToInt64(System.Web.HttpContext.Current.Request["CheckResultID"]);


            string savePath = System.Web.HttpContext.Current.Server.MapPath("~");
            savePath = System.IO.Path.Combine(savePath, "Upload/CheckHouse");
            // Checked before the extension, so a name that escapes the folder is refused with the
            // path message.
            if (!IsInsideFolder(savePath, System.IO.Path.Combine(savePath, FileName)))
            {
                return "-1#文件路径不正确";
            }
            if (!COSystemLib.Tools.FileUoload.CheckAllowExt(System.IO.Path.GetExtension(FileName.TrimEnd('.', ' '))))
            {
                return "-1#文件类型检测未通过";
            }
            if (!System.IO.Directory.Exists(savePath))
            {
                System.IO.Directory.CreateDirectory(savePath);
            }

            FileStream vFileStream = null;
            MemoryStream vMemoryStream = null;

            COSystemLib.Ado.SystemFile busi = new COSystemLib.Ado.SystemFile();
            // The ID is taken before the write, so it can go into both the record and the result
            // string; a later failure does not give it back.
            long FileID = busi.getFileId();
            try
            {
                vMemoryStream = new MemoryStream(bt);
                vFileStream = new FileStream(System.IO.Path.Combine(savePath, FileName), FileMode.Create);
                vMemoryStream.WriteTo(vFileStream);

                Hashtable ht = new Hashtable();
                ht.Add("FileID", FileID);
                ht.Add("FileName", FileName);
                // The stored URL uses the prefix CheckHouseUpload/, which differs from the
                // Upload/CheckHouse folder the file is written to on disk.
                ht.Add("URL", "CheckHouseUpload/" + FileName);
                ht.Add("DateTime", System.DateTime.Now.ToString());
                ht.Add("FileSize", bt.Length);
                COSystemLib.Base.ReturnCode rc = new COSystemLib.Ado.SystemFile().Add(ht);
                if (rc.Code < 0)
                {
                    returnStr = "-2#" + rc.Summary;
                }
                else
                {
                    returnStr = FileID + "#上传成功";
                }
                // Runs whatever rc returned. If this call throws after a good insert, the result
                // becomes -2 even though the file and its record exist.
                CCheckResult us = new CCheckResult();
                us.UpdateSignature(CheckResultID, FileID);

            }
            catch (Exception ex)
            {
                returnStr = "-2#" + ex.Message;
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
