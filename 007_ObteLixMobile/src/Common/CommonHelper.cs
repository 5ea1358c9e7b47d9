using COSystemLib.Ado;
using System;
using System.Net.Sockets;
using ObteLix.Mobile.Common;
using COSystemLib.Base;
using System.Security.Cryptography;
using System.Text.RegularExpressions;

namespace ObteLix.Mobile.Common
{
    public class CommonHelper
    {
        public static string ParseHTMLTags(string HTMLStr)
        {
            // Strips anything from a '<' to the next '>', so a lone '<' with no closing '>' is
            // left in place.
            return Regex.Replace(HTMLStr, @"<[^>]*>", "");
        }


        /// <summary>
        /// Unicode转Html，主要是将&quot;、&amp;等转回原来的值，其它的也会转回原来的值
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static String Escape2Html(String str)
        {
            // Order matters: "&amp;" is decoded after "&quot;", so "&amp;quot;" becomes "&quot;"
            // rather than a double quote.
            str = str.Replace("&quot;", "\"");
            str = str.Replace("&amp;", "&");
            str = str.Replace("&nbsp;", " ");
            str = str.Replace("&ldquo;", "“");
            str = str.Replace("&rdquo;", "”");
            str = str.Replace("&lsquo;", "‘");
            str = str.Replace("&rsquo;", "’");
            str = str.Replace("&sbquo;", "'");
            return str;
        }
    }
}
