/*
 * Stores an upload under a storage root read from a system parameter and records the file through
 * SystemFile. When asked, it first forwards a copy of the bytes to a remote server at
 * WyServerAddress. FileID, WyFileID and PrecinctID come from the current HTTP request rather than
 * from properties, so this handler only works inside a request. It returns the same code#message
 * strings as the base handler.
 */
using System;
using System.IO;
using System.Collections;

using ObteLix.O2O.Property.Service;
using COSystemLib.Ado;
using COSystemLib.Tools;
using COSystemLib.Base;

namespace SydeBex.BLL.SystemBase.FileUpload
{
    public class O2OFileUploadHandler : CommonFileUploadHandler
    {
        public override string DoFileUpload(byte[] bt)
        {
            // Read before any validation; this value is the root that FilePath is combined with
            // and checked against.
            string savePath = new SystemParamValue().getParamValue("90100511", "10");//取系統管理中圖片存放地址

            if (string.IsNullOrEmpty(FileName))
            {
                return "-1#文件名为空";
            }

            // Trailing dots and spaces are trimmed first, so 'a.exe.' or 'a.exe ' still yields
            // '.exe'. A name with no extension passes an empty string to the allow-list.
            if (!FileUoload.CheckAllowExt(Path.GetExtension(FileName.TrimEnd('.', ' '))))
            {
                return "-1#文件类型检测未通过";
            }

            string returnStr = "1#上传成功";

            FileStream vFileStream = null;
            MemoryStream vMemoryStream = null;

            Common cm = new Common();
            try
            {
                string savePath2 = System.IO.Path.Combine(savePath, FilePath);
                // Runs inside try, so this early return still passes through finally, where both
                // streams are still null.
                if (!IsInsideFolder(savePath, savePath2) || !IsInsideFolder(savePath2, System.IO.Path.Combine(savePath2, FileName)))
                {
                    return "-1#文件路径不正确";
                }
                long FileID = COSystemLib.Base.PublicFuction.CNullToInt64(System.Web.HttpContext.Current.Request.QueryString["FileID"]);
                long WyFileID = COSystemLib.Base.PublicFuction.CNullToInt64(System.Web.HttpContext.Current.Request.QueryString["WyFileID"]);
                //如果是报修的图片，将会上传到物业系统
                if (WyFileID > 0)
                {
                    int PrecinctID = COSystemLib.Base.PublicFuction.CNullToInt(System.Web.HttpContext.Current.Request["PrecinctID"]);
                    string WyServerAddress = new PrecinctService().GetServerAddress(PrecinctID);
                    if (string.IsNullOrEmpty(WyServerAddress))
                    {
                        WyServerAddress = System.Configuration.ConfigurationSettings.AppSettings["WyServerAddress"];
                    }
                    if (string.IsNullOrEmpty(WyServerAddress))
                    {
                        throw new Exception("物业系统Server地址未配置");
                    }
                    // The remote URL carries FileName, the fixed folder Upload/PublicRepair/ and
                    // WyFileID as query values, with business flag 3 on the receiving side.
                    string strIISAddress = WyServerAddress + @"sydebex.aspx?UploadFile=1&BusinessFlag=3&FileName=" + FileName + @"&FilePath=Upload/PublicRepair/&FileID=" + WyFileID;
                    string messagereturn = cm.DoHttpPostFile(bt, strIISAddress);
                }
                if (!System.IO.Directory.Exists(savePath2))
                {
                    System.IO.Directory.CreateDirectory(savePath2);
                }
                vMemoryStream = new MemoryStream(bt);
                vFileStream = new FileStream(System.IO.Path.Combine(savePath2, FileName), FileMode.Create);
                vMemoryStream.WriteTo(vFileStream);

                // The record stores the storage root and a URL relative to it. For example,
                // FilePath 'img/' and FileName 'a.jpg' give the URL 'img/a.jpg'.
                Hashtable ht = new Hashtable();
                ht.Add("FileID", FileID.ToString());
                ht.Add("FileName", FileName);
                ht.Add("SavePath", savePath);
                ht.Add("URL", System.IO.Path.Combine(FilePath, FileName));
                ht.Add("DateTime", System.DateTime.Now.ToString());
                ht.Add("FileSize", bt.Length);
                ReturnCode rc = new COSystemLib.Ado.SystemFile().Add(ht);
                // Only a negative code counts as failure; the file already written stays on disk
                // when the record insert fails.
                if (rc.Code < 0)
                {
                    returnStr = "-2#" + rc.Summary;
                }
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

        /// <summary>
        /// Same containment check as in the base handler, whose copy is private and so cannot be
        /// called from here.
        /// </summary>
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
