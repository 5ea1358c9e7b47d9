/*
 * Stores uploads in a dated folder upload\Service\yyyyMM\dd\ under the WyglWebRoot setting, or
 * under the site root when that setting is empty. When asked, it forwards a copy to a remote
 * server, and it records each file through SystemFile. The overload that takes the request can
 * instead stream the upload to object storage through OssHelper, when FileUoload.ISOSS is set and
 * the request's o2o value is not '1'. Both overloads overwrite any FilePath the caller set and
 * read FileID and WyFileID from the query string. They return code#message strings as the base
 * handler does.
 */
using System;
using System.IO;
using System.Collections;

using COSystemLib.Ado;
using COSystemLib.Base;
using COSystemLib.Tools;
using COSystemLib.Tools.OSS;

namespace SydeBex.BLL.SystemBase.FileUpload
{
    public class ServicesFileUploadHandler : CommonFileUploadHandler
    {
        public override string DoFileUpload(byte[] bt)
        {
            // FilePath is replaced on every call, so any value the caller set is ignored; only the
            // caller's FileName is used.
            FilePath = System.Configuration.ConfigurationManager.AppSettings["WyglWebRoot"];
            // Built from the clock: one subfolder per month (yyyyMM) and, inside it, one per day
            // (dd). Files from different days therefore land in different folders.
            string savePath = @"upload\Service\" + System.DateTime.Now.ToString("yyyyMM") + @"\" + System.DateTime.Now.ToString("dd") + @"\";
            if (string.IsNullOrEmpty(FilePath))
            {
                FilePath = System.Web.HttpContext.Current.Server.MapPath("~");
            }

            if (string.IsNullOrEmpty(FileName))
            {
                return "-1#文件名为空";
            }
            int Index = FileName.LastIndexOf(".");//1.检查后缀
            if (Index >= 0)
            {
                string filetype = FileName.Substring(Index, FileName.Length - Index);
                int indextype = filetype.LastIndexOf("\\");
                // As in the base handler, a backslash after the last dot makes the extension empty
                // before the allow-list check.
                if (indextype > 0)
                {
                    filetype = "";
                }
                if (!COSystemLib.Tools.FileUoload.CheckAllowExt(filetype))
                {
                    new COSystemLib.Ado.SystemOperationLog().add(string.Format("文件{0}后缀{1}位置{2},文件类型检测未通过，上传失败！", FileName, filetype, Index));
                    return "-1#文件类型检测未通过";
                }
            }

            string returnStr = "1#上传成功";

            FileStream vFileStream = null;
            MemoryStream vMemoryStream = null;

            Common cm = new Common();
            try
            {
                long FileID = COSystemLib.Base.PublicFuction.CNullToInt64(System.Web.HttpContext.Current.Request.QueryString["FileID"]);
                long WyFileID = COSystemLib.Base.PublicFuction.CNullToInt64(System.Web.HttpContext.Current.Request.QueryString["WyFileID"]);


                // Logged before forwarding or writing, so an entry appears even for uploads that
                // fail later.
                cm.AddLog(0, "PhotoUpload上传附件{FileID:" + FileID + "}", "", "ServicesFileUploadHandler", 1);

                //如果是报修的图片，将会上传到物业系统
                if (WyFileID > 0)
                {
                    string WyServerAddress = System.Configuration.ConfigurationSettings.AppSettings["WyServerAddress"];
                    if (string.IsNullOrEmpty(WyServerAddress))
                    {
                        throw new Exception("物业系统Server地址未配置");
                    }
                    string strIISAddress = WyServerAddress + @"sydebex.aspx?UploadFile=1&BusinessFlag=3&FileName=" + FileName + @"&FilePath=Upload/PublicRepair/&FileID=" + WyFileID;
                    string messagereturn = cm.DoHttpPostFile(bt, strIISAddress);
                }

                string folderPath = System.IO.Path.Combine(FilePath, savePath);
                // Only the file name is checked against the dated folder; the folder itself comes
                // from configuration or the site root.
                if (!IsInsideFolder(folderPath, System.IO.Path.Combine(folderPath, FileName)))
                {
                    return "-1#文件路径不正确";
                }
                if (!System.IO.Directory.Exists(System.IO.Path.Combine(FilePath, savePath)))
                {
                    System.IO.Directory.CreateDirectory(System.IO.Path.Combine(FilePath, savePath));
                }
                vMemoryStream = new MemoryStream(bt);
                vFileStream = new FileStream(System.IO.Path.Combine(System.IO.Path.Combine(FilePath, savePath), FileName), FileMode.Create);
                vMemoryStream.WriteTo(vFileStream);

                Hashtable ht = new Hashtable();
                ht.Add("FileID", FileID.ToString());
                ht.Add("FileName", FileName);
                // SavePath holds the root and URL holds the dated relative path, so the two joined
                // together give the file's location on disk.
                ht.Add("SavePath", FilePath);
                ht.Add("URL", System.IO.Path.Combine(savePath, FileName));
                ht.Add("DateTime", System.DateTime.Now.ToString());
                ht.Add("FileSize", bt.Length);
                ReturnCode rc = new COSystemLib.Ado.SystemFile().Add(ht);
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
        /// Same flow as the overload above, plus an object-storage branch chosen per request and a
        /// log entry after forwarding.
        /// </summary>
        public override string DoFileUpload(byte[] bt, System.Web.HttpRequest Request)
        {
            FilePath = System.Configuration.ConfigurationManager.AppSettings["WyglWebRoot"];
            string savePath = @"upload\Service\" + System.DateTime.Now.ToString("yyyyMM") + @"\" + System.DateTime.Now.ToString("dd") + @"\";
            if (string.IsNullOrEmpty(FilePath))
            {
                FilePath = System.Web.HttpContext.Current.Server.MapPath("~");
            }

            if (string.IsNullOrEmpty(FileName))
            {
                return "-1#文件名为空";
            }
            int Index = FileName.LastIndexOf(".");//1.检查后缀
            if (Index >= 0)
            {
                string filetype = FileName.Substring(Index, FileName.Length - Index);
                int indextype = filetype.LastIndexOf("\\");
                if (indextype > 0)
                {
                    filetype = "";
                }
                if (!COSystemLib.Tools.FileUoload.CheckAllowExt(filetype))
                {
                    new COSystemLib.Ado.SystemOperationLog().add(string.Format("文件{0}后缀{1}位置{2},文件类型检测未通过，上传失败！", FileName, filetype, Index));
                    return "-1#文件类型检测未通过";
                }
            }

            string returnStr = "1#上传成功";

            FileStream vFileStream = null;
            MemoryStream vMemoryStream = null;

            Common cm = new Common();
            try
            {
                long FileID = COSystemLib.Base.PublicFuction.CNullToInt64(System.Web.HttpContext.Current.Request.QueryString["FileID"]);
                long WyFileID = COSystemLib.Base.PublicFuction.CNullToInt64(System.Web.HttpContext.Current.Request.QueryString["WyFileID"]);


                cm.AddLog(0, "PhotoUpload上传附件{FileID:" + FileID + "}", "", "ServicesFileUploadHandler", 1);

                //如果是报修的图片，将会上传到物业系统
                if (WyFileID > 0)
                {
                    string WyServerAddress = System.Configuration.ConfigurationSettings.AppSettings["WyServerAddress"];
                    if (string.IsNullOrEmpty(WyServerAddress))
                    {
                        throw new Exception("物业系统Server地址未配置");
                    }
                    string strIISAddress = WyServerAddress + @"sydebex.aspx?UploadFile=1&BusinessFlag=3&FileName=" + FileName + @"&FilePath=Upload/PublicRepair/&FileID=" + WyFileID;
                    string messagereturn = cm.DoHttpPostFile(bt, strIISAddress);
                    // Logs the remote URL used for forwarding; the content of the reply is not
                    // part of the entry.
                    cm.AddLog(0, "O2O到物业[上传图片]：", "URL[" + strIISAddress + "]", "", 2);
                }
                Hashtable ht = new Hashtable();
                //阿里云OSS存储
                if (FileUoload.ISOSS && Request["o2o"] != "1")
                {
                    string strFileUrl = "MonoPhoto/" + System.DateTime.Now.ToString("yyyyMM") + "/" + FileName;
                    OssHelper.UploadPart(strFileUrl, Request.InputStream);

                    ht.Add("FileID", FileID.ToString());
                    ht.Add("FileName", FileName);
                    ht.Add("URL", strFileUrl);
                    // OSS set to 1 plus bucket and endpoint replace SavePath in the record, which
                    // marks where this file is stored.
                    ht.Add("OSS", 1);
                    ht.Add("BucketName", OssHelper.OssConfig.BucketName);
                    ht.Add("Endpoint", OssHelper.OssConfig.Endpoint);
                    ht.Add("DateTime", System.DateTime.Now.ToString());
                    ht.Add("FileSize", bt.Length);
                }
                else
                {
                    // Local branch: the same checks, folder creation and write as in the overload
                    // above.
                    string folderPath = System.IO.Path.Combine(FilePath, savePath);
                    if (!IsInsideFolder(folderPath, System.IO.Path.Combine(folderPath, FileName)))
                    {
                        return "-1#文件路径不正确";
                    }
                    if (!System.IO.Directory.Exists(System.IO.Path.Combine(FilePath, savePath)))
                    {
                        System.IO.Directory.CreateDirectory(System.IO.Path.Combine(FilePath, savePath));
                    }
                    vMemoryStream = new MemoryStream(bt);
                    vFileStream = new FileStream(System.IO.Path.Combine(System.IO.Path.Combine(FilePath, savePath), FileName), FileMode.Create);
                    vMemoryStream.WriteTo(vFileStream);

                    ht.Add("FileID", FileID.ToString());
                    ht.Add("FileName", FileName);
                    ht.Add("SavePath", FilePath);
                    ht.Add("URL", System.IO.Path.Combine(savePath, FileName));
                    ht.Add("DateTime", System.DateTime.Now.ToString());
                    ht.Add("FileSize", bt.Length);
                }
                // One insert covers either branch; each branch adds its own keys once, so
                // Hashtable.Add meets no duplicate key.
                ReturnCode rc = new COSystemLib.Ado.SystemFile().Add(ht);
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
        /// Same containment check as in the base handler, repeated because that copy is private.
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
