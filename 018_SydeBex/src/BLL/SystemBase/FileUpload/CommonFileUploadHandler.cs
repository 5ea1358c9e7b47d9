/*
 * Writes an uploaded byte array to a file under the web application's root. The destination comes
 * from the FilePath and FileName properties, which callers set before calling DoFileUpload. An
 * upload is refused if the name is empty, if the folder or name resolves outside its parent, or if
 * the shared allow-list refuses the extension. Otherwise the folder is created, any existing file
 * is overwritten, and the outcome is logged with the client address. Results are code#message
 * strings: 1 for success, -1 for a refused request, -2 for a write error. Subclasses override
 * DoFileUpload to store files elsewhere and to record them in the database.
 */
using System;
using System.IO;

namespace SydeBex.BLL.SystemBase.FileUpload
{
    /// <summary>
    /// 统一文件上传处理父类
    /// </summary>
    public class CommonFileUploadHandler
    {
        private string _filePath;
        private string _fileName;

        /// <summary>
        /// Folder relative to the storage root, combined with that root on each upload, so it must
        /// be set before DoFileUpload is called.
        /// </summary>
        public string FilePath
        {
            set { _filePath = value; }
            get { return _filePath; }
        }
        /// <summary>
        /// Name of the file to write inside FilePath; it is checked for emptiness, containment and
        /// extension before use.
        /// </summary>
        public string FileName
        {
            set { _fileName = value; }
            get { return _fileName; }
        }


        /// <summary>
        /// 执行文件上传操作
        /// </summary>
        public virtual string DoFileUpload(byte[] bt)
        {
            if (string.IsNullOrEmpty(FileName))
            {
                return "-1#文件名为空";
            }
            string rootPath = System.Web.HttpContext.Current.Server.MapPath("~");
            string folderPath = System.IO.Path.Combine(rootPath, FilePath);
            // Two containment checks. FilePath must stay within the site root, and FileName must
            // stay within that folder. A name such as '..\x' or an absolute path (Path.Combine
            // then returns the second argument) is refused before anything is written.
            if (!IsInsideFolder(rootPath, folderPath) || !IsInsideFolder(folderPath, System.IO.Path.Combine(folderPath, FileName)))
            {
                return "-1#文件路径不正确";
            }
            // The extension is taken from the last dot. A name without a dot goes on without an
            // extension check.
            int Index = FileName.LastIndexOf(".");//1.检查后缀
            if (Index >= 0)
            {
                string filetype = FileName.Substring(Index, FileName.Length - Index);
                // A backslash after the last dot, as in 'a.b\c', means the text after the dot is a
                // folder part rather than an extension, so the extension becomes empty and is
                // tested against the allow-list as such.
                int indextype = filetype.LastIndexOf("\\");
                if (indextype > 0)
                {
                    filetype = "";
                }
                // Refused extensions are written to the operation log with the name, the extension
                // and the dot position before -1 is returned.
                if (!COSystemLib.Tools.FileUoload.CheckAllowExt(filetype))
                {
                    new COSystemLib.Ado.SystemOperationLog().add(string.Format("文件{0}后缀{1}位置{2},文件类型检测未通过，上传失败！", FileName, filetype, Index));
                    return "-1#文件类型检测未通过";
                }
            }

            string returnStr = "1#上传成功";
            string BaseURL = "";

            string SavePath = string.Empty;
            if (string.IsNullOrEmpty(BaseURL))
            {
                SavePath = System.Web.HttpContext.Current.Server.MapPath("~");
            }
            else
            {
                SavePath = BaseURL;
            }

            SavePath = System.IO.Path.Combine(SavePath, FilePath);

            // Created on demand so the first upload into a new folder works; CreateDirectory also
            // makes any missing parent folders.
            if (!System.IO.Directory.Exists(SavePath))
            {
                System.IO.Directory.CreateDirectory(SavePath);
            }

            FileStream vFileStream = null;
            MemoryStream vMemoryStream = null;
            try
            {
                vMemoryStream = new MemoryStream(bt);
                // FileMode.Create replaces an existing file of the same name without any notice.
                vFileStream = new FileStream(System.IO.Path.Combine(SavePath, FileName), FileMode.Create);
                vMemoryStream.WriteTo(vFileStream);
            }
            catch (Exception ex)
            {
                // Write errors are not rethrown. They become a -2 result carrying the exception
                // message, and the log step below still runs.
                returnStr = "-2#" + ex.Message;
            }
            finally
            {
                // Both streams are closed in finally, so the file handle is released even when
                // WriteTo fails partway.
                if (vMemoryStream != null)
                {
                    vMemoryStream.Close();
                }
                if (vFileStream != null)
                {
                    vFileStream.Close();
                }
            }

            Common cm = new Common();
            // Logged after every attempt that passed validation, successful or not; requests
            // refused above return earlier and leave no entry here.
            cm.AddLog(0, "上传附件：" + System.IO.Path.Combine(SavePath, FileName), System.Web.HttpContext.Current.Request.UserHostAddress + ",上传结果：" + returnStr, "DoFileUpload", 2);

            return returnStr;
        }

        /// <summary>
        /// Follows the same steps as the overload above. The request parameter is for overrides
        /// that need the incoming request.
        /// </summary>
        public virtual string DoFileUpload(byte[] bt, System.Web.HttpRequest Request)
        {
            if (string.IsNullOrEmpty(FileName))
            {
                return "-1#文件名为空";
            }
            string rootPath = System.Web.HttpContext.Current.Server.MapPath("~");
            string folderPath = System.IO.Path.Combine(rootPath, FilePath);
            if (!IsInsideFolder(rootPath, folderPath) || !IsInsideFolder(folderPath, System.IO.Path.Combine(folderPath, FileName)))
            {
                return "-1#文件路径不正确";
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
            string BaseURL = "";

            string SavePath = string.Empty;
            if (string.IsNullOrEmpty(BaseURL))
            {
                SavePath = System.Web.HttpContext.Current.Server.MapPath("~");
            }
            else
            {
                SavePath = BaseURL;
            }

            SavePath = System.IO.Path.Combine(SavePath, FilePath);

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

            Common cm = new Common();
            cm.AddLog(0, "上传附件：" + System.IO.Path.Combine(SavePath, FileName), System.Web.HttpContext.Current.Request.UserHostAddress + ",上传结果：" + returnStr, "DoFileUpload", 2);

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
