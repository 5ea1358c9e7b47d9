using System;
using System.Configuration;
using System.IO;
using System.Security.Cryptography;

namespace COSystemLib.Tools
{
    /// <summary>
    /// The program's file store: a folder (appSettings FileStorePath, else the site's own folder) that
    /// holds uploaded files by their URL; a file may be stored encrypted as name.enf with its key in name.key.
    /// </summary>
    public class FileUoload
    {
        /// <summary>Whether uploads go to the Aliyun OSS store (appSettings ISOSS "1") rather than the file store.</summary>
        public static bool ISOSS
        {
            get { return ConfigurationManager.AppSettings["ISOSS"] == "1"; }
        }

        private static string StoreRoot
        {
            get
            {
                string root = ConfigurationManager.AppSettings["FileStorePath"];
                if (string.IsNullOrEmpty(root))
                {
                    root = AppDomain.CurrentDomain.BaseDirectory;
                }
                return root;
            }
        }

        private static string StorePath(string url)
        {
            return Path.Combine(StoreRoot, (url ?? string.Empty).Replace('\\', '/').TrimStart('/'));
        }

        /// <summary>Whether the store holds the file of this URL, and its size.</summary>
        public bool IsExists(string url, out long fileSize)
        {
            fileSize = 0;
            if (string.IsNullOrEmpty(url))
            {
                return false;
            }
            FileInfo file = new FileInfo(StorePath(url));
            if (!file.Exists)
            {
                return false;
            }
            fileSize = file.Length;
            return true;
        }

        /// <summary>Up to length bytes of the stored file from offset on.</summary>
        public byte[] FileDownload(string url, long offset, int length, out long fileSize)
        {
            using (FileStream stream = File.OpenRead(StorePath(url)))
            {
                fileSize = stream.Length;
                stream.Seek(offset, SeekOrigin.Begin);
                byte[] buffer = new byte[(int)Math.Max(0, Math.Min(length, fileSize - offset))];
                int read = 0;
                while (read < buffer.Length)
                {
                    int n = stream.Read(buffer, read, buffer.Length - read);
                    if (n <= 0)
                    {
                        break;
                    }
                    read += n;
                }
                return buffer;
            }
        }

        /// <summary>Writes the plain file of an encrypted one: the key file holds the AES key and IV, Base64, one a line.</summary>
        public void DecryptFile(string encryptedPath, string keyPath, string plainPath)
        {
            string[] key = File.ReadAllLines(keyPath);
            using (Aes aes = Aes.Create())
            {
                aes.Key = Convert.FromBase64String(key[0].Trim());
                aes.IV = Convert.FromBase64String(key[1].Trim());
                using (FileStream input = File.OpenRead(encryptedPath))
                using (CryptoStream crypto = new CryptoStream(input, aes.CreateDecryptor(), CryptoStreamMode.Read))
                using (FileStream output = File.Create(plainPath))
                {
                    crypto.CopyTo(output);
                }
            }
        }

        /// <summary>Gives back the memory that a large download or image held.</summary>
        public static void InitMoney()
        {
            GC.Collect();
        }
    

        /// <summary>Saves an uploaded file under the given full path, making its folder where there is none.</summary>
        public static void SaveAsFile(System.Web.HttpPostedFile file, string fullPath)
        {
            string folder = System.IO.Path.GetDirectoryName(fullPath);
            if (!string.IsNullOrEmpty(folder) && !System.IO.Directory.Exists(folder))
            {
                System.IO.Directory.CreateDirectory(folder);
            }
            file.SaveAs(fullPath);
        }

        /// <summary>The FileID the next upload takes (one above the largest in System_File).</summary>
        public static long GetMaxFileID
        {
            get { return new COSystemLib.Ado.SystemFile().getFileId(); }
        }

        /// <summary>
        /// Whether an uploaded file of this extension (".jpg", case ignored) may be stored in the site:
        /// every extension but those the web server would run or that change how it runs.
        /// </summary>
        public static bool CheckAllowExt(string ext)
        {
            string[] denied = { ".aspx", ".asp", ".ascx", ".ashx", ".asmx", ".asax", ".axd", ".svc", ".cshtml", ".vbhtml",
                ".config", ".cs", ".vb", ".dll", ".exe", ".bat", ".cmd", ".com", ".ps1", ".sh", ".php", ".jsp", ".cer", ".cdx", ".htaccess", ".shtml" };
            string value = (ext ?? string.Empty).Trim().TrimEnd('.', ' ').ToLowerInvariant();
            return Array.IndexOf(denied, value) < 0;
        }

        /// <summary>The module a file is uploaded for; it names the store's folder of the file.</summary>
        public enum FILEMODULESOURCE
        {
            DataSyncSalarySY
        }

        /// <summary>
        /// Keeps the files posted with the current request in the store, under
        /// module/fileID/file name; nothing without a request.
        /// </summary>
        public void Upload(long fileID, FILEMODULESOURCE module)
        {
            System.Web.HttpContext context = System.Web.HttpContext.Current;
            if (context == null)
            {
                return;
            }
            string folder = StorePath(module + "/" + fileID);
            for (int i = 0; i < context.Request.Files.Count; i++)
            {
                System.Web.HttpPostedFile file = context.Request.Files[i];
                if (file == null || string.IsNullOrEmpty(file.FileName))
                {
                    continue;
                }
                Directory.CreateDirectory(folder);
                file.SaveAs(Path.Combine(folder, Path.GetFileName(file.FileName)));
            }
        }

        /// <summary>The folder where the employees' photos and papers are kept (appSettings UserPhotoPath); empty where none is set.</summary>
        public static string GetUserPhotoPath
        {
            get { return ConfigurationManager.AppSettings["UserPhotoPath"] ?? string.Empty; }
        }

        /// <summary>Splits a file name into its name before the last dot and its extension with the dot ("a.b.jpg": "a.b", ".jpg"; no dot: the name, "").</summary>
        public void GetSuffix(string fileName, ref string strPre, ref string strExt)
        {
            string name = fileName ?? string.Empty;
            int dot = name.LastIndexOf('.');
            strPre = dot < 0 ? name : name.Substring(0, dot);
            strExt = dot < 0 ? string.Empty : name.Substring(dot);
        }

        /// <summary>The extensions an upload may have (the product's list, as OnlineServiceLib's GlobalVars.ALLOWED_EXT gives it).</summary>
        private const string AllowedExt = ".txt,.swf,.zip,.rar,.gif,.jpg,.jpeg,.png,.xls,.doc,.bmp,.xlsx,.docx";
    }
}
