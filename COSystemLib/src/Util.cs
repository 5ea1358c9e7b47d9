using COSystemLib.Base;

namespace COSystemLib
{
    /// <summary>
    /// The token of the mobile API (NWExID): Encode makes it from "x,UserID,..." and Decode gives the
    /// text back; anything Encode did not make decodes to an empty string.
    /// </summary>
    public static class Util
    {
        private const string Mark = "NW:";

        public static string Encode(string source)
        {
            return PublicFuction.Encrypt(Mark + (source ?? string.Empty));
        }

        public static string Decode(string token)
        {
            string plain = PublicFuction.Decrypt(token);
            return plain.StartsWith(Mark) ? plain.Substring(Mark.Length) : string.Empty;
        }

        /// <summary>The address of the client of the current request; the first of X-Forwarded-For behind a proxy.</summary>
        public static string GetCustomerIP()
        {
            System.Web.HttpContext context = System.Web.HttpContext.Current;
            if (context == null)
            {
                return string.Empty;
            }
            string forwarded = context.Request.ServerVariables["HTTP_X_FORWARDED_FOR"];
            if (!string.IsNullOrEmpty(forwarded))
            {
                return forwarded.Split(',')[0].Trim();
            }
            return context.Request.UserHostAddress ?? string.Empty;
        }
    

        /// <summary>The 32-character MD5 of the UTF-8 text, in upper-case hex.</summary>
        public static string MD5_32(string source)
        {
            using (System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create())
            {
                byte[] hash = md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(source ?? string.Empty));
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                foreach (byte b in hash)
                {
                    sb.Append(b.ToString("X2"));
                }
                return sb.ToString();
            }
        }
    

        /// <summary>The 32-character MD5 of the UTF-8 text (as MD5_32).</summary>
        public static string MD5_32_UTF8(string source)
        {
            return MD5_32(source);
        }
    }
}
