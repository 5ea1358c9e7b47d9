/*
 * Stores uploaded photos either in object storage or on the web server's disk, and records them in
 * the database. PhotoUpload reads the raw request body, builds a unique file name and checks its
 * extension. It then either uploads to OSS or hands off to PhotoUpload_Local. The FileE it returns
 * holds the name, size and location fields that Save sends to the photo-save procedure, together
 * with the kind, inspection ID and index.
 */
using System;
using System.Web;
using System.Configuration;
using SydeBex.Entity;
using COSystemLib;
using COSystemLib.Base;
using System.IO;
using System.Data;
using System.Data.SqlClient;
using COSystemLib.Tools;
using COSystemLib.Tools.OSS;

namespace SydeBex.BLL
{
    public class File
    {
        public ReturnCode Save(FileE f, short fileKind, long inspectID, string guid,int fileIndex)
        {
            ParameterList Paras = new ParameterList();
            Paras.addParameter("@FileName", SqlDbType.NVarChar, 500, f.FileName);
            Paras.addParameter("@SavePath", SqlDbType.NVarChar, 500, f.SavePath);
            Paras.addParameter("@Url", SqlDbType.NVarChar, 800, f.Url);
            Paras.addParameter("@FileSize", SqlDbType.Int, 8, f.FileSize);
            Paras.addParameter("@FileKind", SqlDbType.SmallInt, 8, fileKind);
            Paras.addParameter("@Guid", SqlDbType.NVarChar, 100, guid);
            Paras.addParameter("@InspectID", SqlDbType.BigInt, 8, inspectID);
            Paras.addParameter("@FileIndex", SqlDbType.Int, 8, fileIndex);
            Paras.addParameter("@UserID", SqlDbType.BigInt, 8,f.UserID);
            Paras.addParameter("@BucketName", SqlDbType.NVarChar, 400, f.BucketName);
            Paras.addParameter("@Endpoint", SqlDbType.VarChar, 200, f.Endpoint);
            Paras.addParameter("@OSS", SqlDbType.Int, 8, f.OSS);
            // The listed file kinds run the same procedure on a connection opened from
            // SysConfig.ConnectionString, which the using block disposes, with a DataTable to
            // receive results. Every other kind uses the default RunProc overload.
            switch (fileKind)
            {
                case 60:
                case 61:
                case 62:
                case 63:
                case 70:
                case 71:
                case 80:
                case 85:
                case 94:
                case 96:
                case 97:
                case 99:
                    {
                        System.Data.DataTable dt = new System.Data.DataTable();
                        using (SqlConnection oConn = new SqlConnection(SysConfig.ConnectionString))
                        {
                            return DataSource.RunProc(oConn, "Wygl_Equip_EquipCheckItemInspect_PhotoSave", Paras, dt);
                        }
                    }
                default:
                    return DataSource.RunProc("Wygl_Equip_EquipCheckItemInspect_PhotoSave", Paras);
            }
        }

        public FileE PhotoUpload_Local(byte[] bt, string fileSaveName, string orgFileName, string fileType, short fileKind)
        {

            string serverpath = string.Empty;
            string urlpath = string.Empty;
            string root = System.Configuration.ConfigurationManager.AppSettings["WyglWebRoot"];//文件存储根目录
            // Files are grouped into year-month folders and then day folders, and the same
            // relative path is used for both the disk location and the stored Url.
            string urlfolderpath = "upload\\PDAPhoto\\" + System.DateTime.Now.ToString("yyyyMM") + "\\" + System.DateTime.Now.ToString("dd") + "\\";
            if (string.IsNullOrEmpty(root))
            {
                // Without the WyglWebRoot setting, the current request's mapped application path
                // serves as the root, so this branch needs an active HttpContext.
                root = System.Web.HttpContext.Current.Server.MapPath("").TrimEnd(new char[] { '\\' }) + "\\";
                serverpath = root + urlfolderpath;
                urlpath = urlfolderpath + fileSaveName;
            }
            else
            {
                root = root.TrimEnd(new char[] { '\\' }) + "\\";
                serverpath = root + urlfolderpath;
                urlpath = urlfolderpath + fileSaveName;
            }

            if (!Directory.Exists(serverpath))//文件夹不存在时创建
            {
                Directory.CreateDirectory(serverpath);
            }
            MemoryStream ms = new MemoryStream(bt);

            // FileMode.Create overwrites any existing file with the same name in that folder.
            FileStream fs = new FileStream(serverpath + fileSaveName, FileMode.Create);
            ms.WriteTo(fs);
            ms.Close();
            fs.Close();
            ms = null;
            fs = null;

            // SavePath holds only the root and Url holds the relative folder plus file name, so
            // the full disk path is the two joined together.
            FileE f = new FileE() { FileName = orgFileName, FileSize = bt.Length, Url = urlpath, SavePath = root };

            return f;
        }

        public FileE PhotoUpload(System.Web.HttpRequest Request, string fileName, string fileType, short fileKind)
        {
            string serverpath = string.Empty;
            string urlpath = string.Empty;
            string bucketname = string.Empty;
            string orgfileremark = string.Empty;

            // Splitting on both kinds of slash drops any client-side directory; for example,
            // C:\pics\a.jpg becomes a.jpg.
            string[] strarr = fileName.Split(new char[] { '\\', '/' });
            fileName = strarr[strarr.Length - 1];

            // An empty name, or one ending in a slash, leaves an empty last segment, so a GUID
            // with fileType as its extension is used. Otherwise a yyyyMMddHHmmssffff timestamp
            // prefix and an underscore keep repeated names apart.
            if (string.IsNullOrEmpty(fileName))
            {
                urlpath = System.Guid.NewGuid() + "." + fileType;
                orgfileremark = urlpath;
            }
            else
            {
                urlpath = System.DateTime.Now.ToString("yyyyMMddHHmmssffff") + "_" + fileName;
                orgfileremark = fileName;
            }
            // The extension is checked on the final name, so in the GUID branch it is fileType
            // that gets validated.
            if (!FileUoload.CheckAllowExt(Path.GetExtension(urlpath)))
            {
                throw new ArgumentException("Unsupported file type.", "fileName");
            }

            // The buffer is sized to the whole request body, which is read in a single call.
            byte[] bt = new byte[Request.InputStream.Length];
            Request.InputStream.Read(bt, 0, bt.Length);

            FileE f = new FileE();
            if (FileUoload.ISOSS)
            {
                // OSS object keys group uploads by year-month under MonoPhoto, and the stored Url
                // is that key rather than a web path; the bucket and endpoint come from the OSS
                // configuration.
                bucketname = "MonoPhoto/" + System.DateTime.Now.ToString("yyyyMM") + "/" + urlpath;
                using (MemoryStream ossStream = new MemoryStream(bt))
                {
                    OssHelper.UploadPart(bucketname, ossStream);
                }

                f.FileName = orgfileremark;
                f.FileSize = bt.Length;
                f.Url = bucketname;
                f.OSS = 1;
                f.BucketName = OssHelper.OssConfig.BucketName;
                f.Endpoint = OssHelper.OssConfig.Endpoint;
            }
            else
            {
                f = PhotoUpload_Local(bt, urlpath, orgfileremark, fileType, fileKind);
            }
            return f;
        }
    }
}
