/*
 * Builds file and image URLs by prefixing stored paths with a file server address read once from
 * app settings and shared by every instance. GetFileUrl handles comma-separated paths, while
 * GetImageUrl looks up file records by ID.
 */
using COSystemLib.Base;
using SydeBex.BLL.SystemBase;
using SydeBex.Entity.System;
using System;
using System.Linq;

namespace SydeBex.BLL.O2O.Base
{
    public class O2OBase
    {

        protected static string FileServerAddress { get; set; }

        static O2OBase()
        {
            // If the key is missing this stays null, and concatenation then yields the bare paths.
            FileServerAddress = global::System.Configuration.ConfigurationSettings.AppSettings["FileServerAddress"];
        }

        protected string GetFileUrl(string path)
        {
            string result = "";
            if (!string.IsNullOrEmpty(path))
            {
                var paths = path.Split(',');
                // For example, "a.jpg,b.jpg" becomes the server address plus "a.jpg", a comma,
                // then the address plus "b.jpg".
                result = string.Join(",", paths.Select(_path => FileServerAddress + _path).ToArray());
            }
            return result;
        }

        protected string GetImageUrl(long fileid, bool isFirst)
        {
            string result = "";
            var systemFile = new SystemFile() { FileID = fileid };
            NSList<SystemFileE> files = systemFile.GetByFileID();
            foreach (var file in files)
            {
                result += FileServerAddress + "ImageShow.aspx?fileid=" + fileid + "&fileName=" + file.FileName + ",";
                // With isFirst set, only the first record's URL is kept; no records gives an empty
                // string.
                if (isFirst)
                {
                    break;
                }
            }
            // Drops the separator appended after the last URL.
            return result.TrimEnd(',');
        }

        protected string GetImageUrl(long fileid)
        {
            return GetImageUrl(fileid, true);
        }

    }
}
