using System;
using System.IO;
using System.Web;

namespace SydeBex.BLL.SystemBase.FileDownload
{
    /// <summary>
    /// 统一文件下载处理父类: sends the file FilePath/FileName (FilePath from the site's root, as the
    /// upload handler takes it: Upload/PublicRepair/) as an attachment, only from the site's Upload
    /// folder; answers "-1#..." as the upload does when it cannot.
    /// </summary>
    public class CommonFileDownloadHandler
    {
        public string FilePath { get; set; }

        public string FileName { get; set; }

        /// <summary>
        /// 执行文件下载操作
        /// </summary>
        public virtual void DoDownload()
        {
            HttpResponse response = HttpContext.Current.Response;
            string result = null;
            string rootPath = HttpContext.Current.Server.MapPath("~");
            string uploadPath = Path.GetFullPath(Path.Combine(rootPath, "Upload")) + Path.DirectorySeparatorChar;
            string fullName = Path.Combine(Path.Combine(rootPath, FilePath ?? string.Empty), FileName ?? string.Empty);
            if (string.IsNullOrEmpty(FileName))
            {
                result = "-1#文件名为空";
            }
            else if (!Path.GetFullPath(fullName).StartsWith(uploadPath, StringComparison.OrdinalIgnoreCase))
            {
                result = "-1#文件路径不正确";
            }
            else if (!System.IO.File.Exists(fullName))
            {
                result = "-1#文件不存在";
            }
            response.Clear();
            if (result != null)
            {
                response.Write(result);
            }
            else
            {
                response.ContentType = "application/octet-stream";
                response.AddHeader("Content-Disposition", "attachment; filename=" + HttpUtility.UrlEncode(Path.GetFileName(fullName)));
                response.WriteFile(fullName);
            }
            response.End();
        }
    }
}
