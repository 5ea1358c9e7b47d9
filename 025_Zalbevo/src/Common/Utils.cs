using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;

namespace Zalbevo.Common
{
    /// <summary>The string, path and hash helpers of the project-expansion module.</summary>
    public class Utils
    {
        /// <summary>The part of the text from startIndex on; empty where the text is shorter.</summary>
        public static string CutString(string str, int startIndex)
        {
            return CutString(str, startIndex, str == null ? 0 : str.Length);
        }

        /// <summary>At most length characters from startIndex; empty where the text is shorter.</summary>
        public static string CutString(string str, int startIndex, int length)
        {
            if (string.IsNullOrEmpty(str) || startIndex >= str.Length || length <= 0)
            {
                return string.Empty;
            }
            if (startIndex < 0)
            {
                startIndex = 0;
            }
            return str.Substring(startIndex, Math.Min(length, str.Length - startIndex));
        }

        /// <summary>The file's path on disk for a site path ("~/...", "/..."); outside the site, under the application's folder.</summary>
        public static string GetMapPath(string strPath)
        {
            if (System.Web.Hosting.HostingEnvironment.IsHosted)
            {
                return System.Web.Hosting.HostingEnvironment.MapPath(strPath);
            }
            string relative = (strPath ?? string.Empty).TrimStart('~').TrimStart('/', '\\').Replace('/', Path.DirectorySeparatorChar).Replace('\\', Path.DirectorySeparatorChar);
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, relative);
        }

        /// <summary>Whether the file exists.</summary>
        public static bool FileIsBegin(string filename)
        {
            return File.Exists(filename);
        }

        /// <summary>The whole number in the value; 0 where there is none.</summary>
        public static int StrToInt(object strValue)
        {
            int result;
            if (strValue != null && strValue != DBNull.Value && int.TryParse(strValue.ToString().Trim(), out result))
            {
                return result;
            }
            return 0;
        }

        /// <summary>The MD5 of the UTF-8 text as 32 lower-case hex digits.</summary>
        public static string MD5(string str)
        {
            using (System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(str ?? string.Empty));
                StringBuilder sb = new StringBuilder(32);
                foreach (byte b in hash)
                {
                    sb.Append(b.ToString("x2"));
                }
                return sb.ToString();
            }
        }

        public static bool IsMatch(string input, string pattern)
        {
            return input != null && Regex.IsMatch(input, pattern);
        }

        /// <summary>Whether the text is a number: digits with an optional sign and decimal point.</summary>
        public static bool IsNumber(string strNumber)
        {
            return strNumber != null && Regex.IsMatch(strNumber, @"^[-+]?\d+(\.\d+)?$");
        }

        /// <summary>The time now as yyyyMMddHHmmssfff, for names that must not repeat.</summary>
        public static string GetDateTimeString
        {
            get { return DateTime.Now.ToString("yyyyMMddHHmmssfff"); }
        }

        /// <summary>Writes the text as the answer to the current request and ends it; without a request, to the trace.</summary>
        public static void CoutEnd(string str)
        {
            HttpContext context = HttpContext.Current;
            if (context == null)
            {
                System.Diagnostics.Trace.WriteLine(str);
                return;
            }
            context.Response.Write(str);
            context.Response.End();
        }
    }
}
