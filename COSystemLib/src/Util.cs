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
    }
}
