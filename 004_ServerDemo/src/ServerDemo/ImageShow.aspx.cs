/*
 * Sends one image file to the browser as a JPEG response, choosing the file from query parameters
 * in several ways. Page_Load first tries an encrypted ID or a FileID record. Failing that, it uses
 * the FileName parameter, but only if it resolves under the application root. If no plain file
 * exists, it decrypts an .enf/.key pair, downloads by URL through FileUoload, or uses a file under
 * the application root. When W and H are given, ToImage and CompressPicture swap in a cached
 * resized copy. Draw and GetWebServiceFile write the bytes in 10000-byte chunks, and GoError
 * reports errors as a generated picture showing the message.
 */
using System;
using System.IO;
using System.Data;
using System.Web.UI;
using COSystemLib.Base;
using System.Drawing;
using COSystemLib.Tools;
using COSystemLib.Ado;
using System.Collections.Generic;

namespace ServerDemo
{
    public partial class ImageShow : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // path starts as the raw FileName parameter and is empty when that parameter is
            // absent.
            string path = Request.QueryString["FileName"] != null ? Request.QueryString["FileName"] : string.Empty;
            string url = Request.QueryString["URL"] != null ? PublicFunction.unescape(Request.QueryString["URL"].ToString()) : string.Empty;
            string fileName = Request.QueryString["textname"];
            long FileSize = 0;
            bool isDbPath = false;
            //新版方式文件归档查看
            if (Request.QueryString["ID"] != null && Request.Url.Query.Length > 4)
            {
                // The encrypted ID is taken from the raw query, not from Request.QueryString, so
                // it must be the first parameter. For ?ID=abc&W=10, the first '&' segment is
                // "?ID=abc", and Remove(0,4) drops "?ID=" to leave "abc". The Length > 4 test
                // ensures there is text after that prefix.
                string IDString = Request.Url.Query.Split(new char[] { '&' })[0];
                // A value that decrypts to zero or less skips the record lookup, so path stays as
                // the FileName parameter.
                long fileId = PublicFuction.CNullToInt64(PublicFuction.Decrypt(IDString.Remove(0, 4)));
                if (fileId > 0)
                {
                    DataTable dataTable = new SystemFile().getFile(fileId);
                    if (dataTable.Rows.Count > 0)
                    {
                        url = dataTable.Rows[0]["URL"].ToString();
                        string filePath = dataTable.Rows[0]["SavePath"].ToString();
                        // Adds a trailing backslash to SavePath so that URL can be appended
                        // directly. A one-character SavePath is left unchanged.
                        if (filePath.Length > 1 && !filePath.Substring(filePath.Length - 1, 1).Equals("\\"))
                            filePath += "\\";
                        // If both URL and SavePath are set, the file is SavePath plus URL; for
                        // example, D:\files and a\b.jpg give D:\files\a\b.jpg. If only URL is set,
                        // it is mapped under the site root. If URL is empty, path becomes empty.
                        path = !url.Equals(string.Empty) && !filePath.Equals(string.Empty) ? filePath + url : (!url.Equals(string.Empty) ? Server.MapPath("~\\" + url) : "");
                        fileName = dataTable.Rows[0]["FileName"].ToString();
                        FileSize = PublicFuction.CNullToInt64(dataTable.Rows[0]["FileSize"]);
                        // isDbPath marks path as coming from a stored record, which exempts it
                        // from the application-root check below.
                        isDbPath = true;
                    }
                }
            }
            //单文件归档查看模式，针对内部系统附件的查看方式
            if (Request["FileID"] != null)
            {
                // In this mode path is the FileName parameter, decoded and used as an extra filter
                // on the record's FileName. The filter is added only when a name was given.
                path = Server.UrlDecode(path);
                long ID = PublicFuction.CNullToInt64(Request["FileID"]);
                string strCon = " And FileID=" + ID;
                if (!string.IsNullOrEmpty(path))
                    strCon += " And FileName='" + PublicFuction.CStrToSqlStr(path) + "' ";
                // Only the first matching row is used. The path is then built the same way as in
                // the ID branch above.
                DataTable dataTable = new SystemFile().QueryDesc(strCon);
                if (dataTable.Rows.Count > 0)
                {
                    url = dataTable.Rows[0]["URL"].ToString();
                    string filePath = dataTable.Rows[0]["SavePath"].ToString();
                    if (filePath.Length > 1 && !filePath.Substring(filePath.Length - 1, 1).Equals("\\"))
                        filePath += "\\";
                    path = !url.Equals(string.Empty) && !filePath.Equals(string.Empty) ? filePath + url : (!url.Equals(string.Empty) ? Server.MapPath("~\\" + url) : "");
                    fileName = dataTable.Rows[0]["FileName"].ToString();
                    FileSize = PublicFuction.CNullToInt64(dataTable.Rows[0]["FileSize"]);
                    isDbPath = true;
                }
            }
            // A path taken straight from the query string is cleared unless its full form lies
            // inside the application's physical root.
            if (!isDbPath && !string.IsNullOrEmpty(path) && !IsUnderAppRoot(path))
                path = string.Empty;

            bool isEnf = false;
            bool isDelWhenEnd = false;
            string decryptedPath = path;
            // isEnf becomes true once a readable local file exists at path, either as found or
            // after decryption.
            if (File.Exists(path))
            {
                isEnf = true;
            }
            if (!isEnf)
            {
                // If only the encrypted form exists, path.enf is decrypted with path.key into path
                // itself. isDelWhenEnd then asks for that plaintext copy to be removed after
                // sending.
                if (File.Exists(path + ".enf") && File.Exists(path + ".key"))
                {
                    FileUoload uoload = new FileUoload();
                    uoload.DecryptFile(path + ".enf", path + ".key", path);
                    isEnf = true;
                    isDelWhenEnd = true;
                }
            }
            if (!isEnf)
            {
                // IsExists fills FileSize, which bounds the chunked remote download. The request
                // ends there.
                if (new FileUoload().IsExists(url, out FileSize))
                {
                    GetWebServiceFile(url, FileSize);
                    return;
                }
                else
                {
                    // A relative URL is tried against the physical application path and accepted
                    // only if it stays inside the root. url then becomes that absolute path.
                    if (IsUnderAppRoot(Request.PhysicalApplicationPath + url) && File.Exists(Request.PhysicalApplicationPath + url))
                    {
                        url = Request.PhysicalApplicationPath + url;
                    }
                    else
                    {
                        GoError("您要打开的文件遭破坏或不存在！");
                        return;
                    }
                }
            }
            // An empty path falls back to the url resolved above.
            path = string.IsNullOrEmpty(path) ? url : path;
            // Resizing needs both W and H. BG and NO default to images under the application path:
            // the background behind the scaled picture and the placeholder for non-images.
            if (Request["W"] != null && Request["H"] != null)
            {
                // An ApplicationPath of "/" becomes empty, so the joined default paths do not
                // start with a double slash.
                string appPath = (Request.ApplicationPath == "/" ? "" : Request.ApplicationPath);
                string bg = (Request["BG"] != null ? Request["BG"] : appPath + "/Elearning/26_LC/images/imgbg.gif");
                string no = (Request["NO"] != null ? Request["NO"] : appPath + "/Elearning/26_LC/images/noimg.jpg");
                path = ToImage(path, PublicFuction.CNullToInt(Request["W"]), PublicFuction.CNullToInt(Request["H"]), bg, no);
            }
            if (path != null && path != "")
            {
                try
                {
                    string file_path = path;
                    string filename = Path.GetFileName(file_path);
                    // The stream is closed in the inner finally even when Draw fails, so the file
                    // is no longer held open when the delete below runs.
                    Stream iStream = File.OpenRead(file_path);
                    try
                    {
                        Draw(iStream);
                    }
                    catch (Exception exception)
                    {
                        GoError(exception.Message);
                    }
                    finally
                    {
                        iStream.Close();
                        iStream.Dispose();
                    }
                    // Only a plaintext copy that this request created by decryption is deleted.
                    if (isDelWhenEnd)
                    {
                        File.Delete(decryptedPath);
                    }
                }
                catch (Exception exception)
                {
                    // Catches failures to open the file and failures to delete the decrypted copy.
                    GoError(exception.Message);
                }
            }
            else
            {
                GoError("找不到您要下载的文件！");
            }
        }
        #region 缩略图

        /// <summary>
        /// 生成缩略图
        /// </summary>
        /// <param name="sourcePath">原图路径（绝对路径）</param>
        /// <param name="targetPath">目标路径（绝对路径）</param>
        private bool CompressPicture(string sourcePath, string targetPath, int Width, int Height, string BG)
        {
            try
            {
                // An existing target file is treated as an already built thumbnail and reused.
                if (File.Exists(targetPath)) return true;

                // BG is an application-relative path, mapped here to a physical file.
                string path = Server.MapPath(BG);

                //创建背景层
                System.Drawing.Image img_Bg = new System.Drawing.Bitmap(path);

                //定义被调用的图样
                System.Drawing.Image img = new System.Drawing.Bitmap(sourcePath);

                // Each ratio is target size over source size on one axis. The smaller ratio scales
                // both sides, so the picture fits inside Width x Height with its aspect kept. For
                // a 800x400 source into 200x200, the ratios are 0.25 and 0.5, so _Width is 200 and
                // _Height is round(400*0.25), which is 100. Y = (200-100)/2 = 50 centres the
                // picture vertically.
                double standard = Width * 1.0 / img.Width;
                double s_standard = Height * 1.0 / img.Height;

                int _Width = standard <= s_standard ? Width : int.Parse(Math.Round(img.Width * s_standard, 0).ToString());
                int _Height = standard <= s_standard ? int.Parse(Math.Round(img.Height * standard, 0).ToString()) : Height;

                //图片显示默认居中
                int X = (Width - _Width) / 2;
                int Y = (Height - _Height) / 2;

                // 创建新图，作为模板，以背景图方式读取图片
                System.Drawing.Image twimg = img_Bg.GetThumbnailImage(Width, Height, null, System.IntPtr.Zero);

                // 创建画板
                Graphics gh = Graphics.FromImage(twimg);

                // 将被调用的图片显示在画板中
                gh.DrawImage(img, X, Y, _Width, _Height);
                // The canvas is released before saving so the drawing is complete in twimg.
                gh.Dispose();

                // 裁剪并保存到文件
                twimg.Save(targetPath);

                // 释放图像资源
                img.Dispose();
                img_Bg.Dispose();
                twimg.Dispose();

                GC.Collect();
                return true;
            }
            catch (Exception ex)
            {
                // On failure the error image is written to the response and false is returned.
                GoError(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// 生成按指定大小的图片
        /// </summary>
        /// <param name="ScorePath">绝对路径</param>
        public string ToImage(string ScorePath, int Width, int Height, string BG, string NO)
        {
            string Source = string.Empty;
            string Extions = string.Empty;
            string Dir = string.Empty;
            string FileName = string.Empty;

            // Only a non-empty path that PublicFunction.IsImg accepts is resized. Anything else
            // returns the mapped NO placeholder.
            if (!string.IsNullOrEmpty(ScorePath) && PublicFunction.IsImg(ScorePath))
            {
                Source = ScorePath;

                // The path is split at its last dot: Dir keeps everything before the dot and
                // Extions everything after it.
                int n = ScorePath.LastIndexOf(".");
                if (n > 0)
                {
                    Dir = Source.Substring(0, n);
                    int m = Dir.LastIndexOf("/");
                    Extions = Source.Substring(n + 1, Source.Length - n - 1);
                    FileName = Dir.Substring(m + 1, Dir.Length - m - 1);
                }
            }

            if (string.IsNullOrEmpty(Source)) return Server.MapPath(NO);

            // The resized copy sits beside the original, named with the size. For example,
            // D:\img\a.jpg at 200x100 becomes D:\img\a_200_100.jpg, so later requests for the same
            // size find it.
            string newPath = Dir + "_" + Width.ToString() + "_" + Height.ToString() + "." + Extions;

            if (File.Exists(newPath)) return newPath;

            CompressPicture(ScorePath, newPath, Width, Height, BG);

            return newPath;
        }
        #endregion

        /// <summary>
        /// Normalises both the application root and p with Path.GetFullPath, which resolves ".."
        /// segments, then compares the prefix without regard to case. Any path that GetFullPath
        /// rejects counts as outside the root.
        /// </summary>
        private bool IsUnderAppRoot(string p)
        {
            try
            {
                string root = Path.GetFullPath(Request.PhysicalApplicationPath);
                return Path.GetFullPath(p).StartsWith(root, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Replaces any pending output with a 400x280 JPEG that shows msg in red. If building the
        /// picture fails, the exception text is written instead.
        /// </summary>
        private void GoError(string msg)
        {
            Response.Clear();
            Response.ContentType = "image/Jpeg";
            try
            {
                #region 空白图片
                int a = 400;
                int b = 280;

                System.Drawing.Bitmap spaceImage = new System.Drawing.Bitmap(a, b);

                // 绘图对象
                System.Drawing.Bitmap tImage = new System.Drawing.Bitmap(a, b, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
                Graphics gTemp = Graphics.FromImage(tImage);
                gTemp.Clear(Color.WhiteSmoke);
                gTemp.DrawString(msg, new Font("Verdana", 14), new SolidBrush(Color.Red), 0, 90);
                gTemp.Save();
                //获取图片对象HTML画板
                Graphics g = Graphics.FromImage(spaceImage);
                // The loops start at 1, so row 0 and column 0 are not copied. Each remaining pixel
                // is redrawn as a 1x1 ellipse.
                for (int i = 1; i < a; i++)
                {
                    for (int j = 1; j < b; j++)
                    {
                        int alp = tImage.GetPixel(i, j).A;
                        int r = tImage.GetPixel(i, j).R;
                        int gg = tImage.GetPixel(i, j).G;
                        int bb = tImage.GetPixel(i, j).B;
                        // The alpha read above is replaced with a fixed 70. Each channel above 50
                        // is lowered by 50, so a WhiteSmoke pixel (245,245,245) becomes
                        // (195,195,195) at alpha 70.
                        alp = 70;
                        if ((r - 50) > 0) r -= 50;
                        if ((gg - 50) > 0) gg -= 50;
                        if ((bb - 50) > 0) bb -= 50;
                        g.DrawEllipse(new Pen(new SolidBrush(Color.FromArgb(alp, r, gg, bb))), i, j, 1, 1);
                    }
                }
                g.Save();
                g.Dispose();

                #endregion
                //提示图片信息
                spaceImage.Save(Response.OutputStream, System.Drawing.Imaging.ImageFormat.Jpeg);

                gTemp.Dispose();
                spaceImage.Dispose();
                tImage.Dispose();

            }
            catch (Exception ex)
            {
                Response.Write(ex.Message);
            }
            finally
            {
                // FileUoload.InitMoney runs after every error image, as it does after both
                // streaming methods.
                FileUoload.InitMoney();
            }
        }

        //边读边写
        private void Draw(Stream st)
        {
            Response.Clear();
            Response.ContentType = "image/Jpeg";

            // Writes the stream in 10000-byte chunks, flushing after each one. A 25000-byte file
            // goes out as 10000, 10000 and 5000 bytes.
            int readLength = 10000;
            int len;

            long maxLen = st.Length;
            long jishu = 0;

            try
            {
                // The loop ends when the bytes sent reach the stream length, when a read returns
                // nothing, or when the client has disconnected.
                while (jishu < maxLen)
                {
                    if (Response.IsClientConnected)
                    {
                        byte[] buffer = new byte[readLength];
                        len = st.Read(buffer, 0, readLength);
                        if (len <= 0) break;
                        Response.OutputStream.Write(buffer, 0, len);
                        buffer = null;
                        Response.Flush();
                        jishu += len;
                    }
                    else
                    {
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                // A failure mid-stream calls GoError, which clears the buffered output and writes
                // the error image.
                GoError(e.Message);
            }
            finally
            {
                FileUoload.InitMoney();
            }
        }

        public void GetWebServiceFile(string url, long FileSize)
        {
            int length = 10000;
            int len;
            long length2 = 0;

            Response.Clear();
            Response.ContentType = "image/Jpeg";

            try
            {
                while (length2 < FileSize)
                {
                    if (Response.IsClientConnected)
                    {
                        // Requests 10000 bytes starting at offset length2. The out parameter
                        // refreshes FileSize, so the loop bound follows the size FileDownload
                        // reports.
                        byte[] b = new FileUoload().FileDownload(url, length2, length, out FileSize);
                        len = b.Length;
                        Response.BinaryWrite(b);
                        b = null;
                        Response.Flush();
                        // The offset advances by the number of bytes actually received.
                        length2 += len;
                    }
                    else
                    {
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                GoError(e.Message);
            }
            finally
            {
                FileUoload.InitMoney();
            }
        }
    }
}
