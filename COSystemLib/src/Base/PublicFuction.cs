using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;

namespace COSystemLib.Base
{
    /// <summary>
    /// Conversions that never throw on null, DBNull or text that is no number, and the
    /// Encrypt/Decrypt pair with which connection strings and phone numbers are stored.
    /// </summary>
    public static class PublicFuction
    {
        private static bool IsEmpty(object value)
        {
            return value == null || value == DBNull.Value || value.ToString().Trim().Length == 0;
        }

        public static string CNullToStr(object value)
        {
            return value == null || value == DBNull.Value ? string.Empty : value.ToString();
        }

        /// <summary>The value in the format given (a date or number format); null and DBNull give an empty string.</summary>
        public static string CNullToStr(object value, string format)
        {
            IFormattable formattable = value as IFormattable;
            return formattable != null ? formattable.ToString(format, null) : CNullToStr(value);
        }

        public static decimal CNullToDec(object value)
        {
            decimal result;
            if (IsEmpty(value) || !decimal.TryParse(value.ToString().Trim(), NumberStyles.Any, CultureInfo.InvariantCulture, out result))
            {
                return 0;
            }
            return result;
        }

        /// <summary>Null, blank or no number gives 0; a number with a fraction is cut to its whole part.</summary>
        public static int CNullToInt(object value)
        {
            if (value is bool)
            {
                return (bool)value ? 1 : 0;
            }
            int result;
            if (!IsEmpty(value) && int.TryParse(value.ToString().Trim(), out result))
            {
                return result;
            }
            decimal d = CNullToDec(value);
            return d > int.MaxValue || d < int.MinValue ? 0 : (int)decimal.Truncate(d);
        }

        public static long CNullToInt64(object value)
        {
            long result;
            if (!IsEmpty(value) && long.TryParse(value.ToString().Trim(), out result))
            {
                return result;
            }
            decimal d = CNullToDec(value);
            return d > long.MaxValue || d < long.MinValue ? 0 : (long)decimal.Truncate(d);
        }

        public static short CNullToSnt(object value)
        {
            int i = CNullToInt(value);
            return i > short.MaxValue || i < short.MinValue ? (short)0 : (short)i;
        }

        public static byte CNullToByte(object value)
        {
            int i = CNullToInt(value);
            return i < byte.MinValue || i > byte.MaxValue ? (byte)0 : (byte)i;
        }

        /// <summary>Null, blank or no date gives DateTime.MinValue.</summary>
        public static DateTime CNullToDate(object value)
        {
            if (value is DateTime)
            {
                return (DateTime)value;
            }
            DateTime result;
            if (IsEmpty(value) || !DateTime.TryParse(value.ToString().Trim(), out result))
            {
                return DateTime.MinValue;
            }
            return result;
        }

        /// <summary>The date as yyyy-MM-dd HH:mm:ss, or an empty string where there is none.</summary>
        public static string CNullToDateString(object value)
        {
            DateTime d = CNullToDate(value);
            return d == DateTime.MinValue ? string.Empty : d.ToString("yyyy-MM-dd HH:mm:ss");
        }

        /// <summary>The day as "yyyy-MM-dd"; an unset date (DateTime.MinValue) as an empty string.</summary>
        public static string CDateToStr(DateTime value)
        {
            return value == DateTime.MinValue ? string.Empty : value.ToString("yyyy-MM-dd");
        }

        public static DateTime CStrToDate(string value)
        {
            return CNullToDate(value);
        }

        public static int CStrToInt(string value)
        {
            return CNullToInt(value);
        }

        public static long CStrToInt64(string value)
        {
            return CNullToInt64(value);
        }

        public static decimal CStrToDec(string value)
        {
            return CNullToDec(value);
        }

        /// <summary>Doubles each single quote, so the text can stand between quotes in SQL.</summary>
        public static string CStrToSqlStr(string value)
        {
            return value == null ? string.Empty : value.Replace("'", "''");
        }

        public static string GuidTo32String()
        {
            return Guid.NewGuid().ToString("N");
        }

        private static readonly byte[] CipherKey = new SHA256Managed().ComputeHash(Encoding.UTF8.GetBytes("COSystemLib.PublicFuction"));

        private static readonly byte[] CipherIV = new MD5CryptoServiceProvider().ComputeHash(CipherKey);

        /// <summary>
        /// AES of the UTF-8 text, Base64; null or empty stays empty. The same text always gives the same
        /// cipher, so stored values (phone numbers, registration codes) can be compared encrypted.
        /// </summary>
        public static string Encrypt(string plain)
        {
            if (string.IsNullOrEmpty(plain))
            {
                return string.Empty;
            }
            using (Aes aes = Aes.Create())
            {
                aes.Key = CipherKey;
                aes.IV = CipherIV;
                byte[] data = Encoding.UTF8.GetBytes(plain);
                return Convert.ToBase64String(aes.CreateEncryptor().TransformFinalBlock(data, 0, data.Length));
            }
        }

        /// <summary>Gives back what Encrypt was given; text that Encrypt did not make comes back as it is.</summary>
        public static string Decrypt(string cipherText)
        {
            if (string.IsNullOrEmpty(cipherText))
            {
                return string.Empty;
            }
            try
            {
                byte[] data = Convert.FromBase64String(cipherText);
                using (Aes aes = Aes.Create())
                {
                    aes.Key = CipherKey;
                    aes.IV = CipherIV;
                    return Encoding.UTF8.GetString(aes.CreateDecryptor().TransformFinalBlock(data, 0, data.Length));
                }
            }
            catch (Exception)
            {
                return cipherText;
            }
        }

        /// <summary>
        /// A comma-separated list made safe for SQL "IN (...)": each item quoted, quotes doubled;
        /// NULL for an empty list.
        /// </summary>
        public static string FormatIN(string list)
        {
            System.Collections.Generic.List<string> items = new System.Collections.Generic.List<string>();
            foreach (string item in (list ?? string.Empty).Split(','))
            {
                if (item.Trim().Length > 0)
                {
                    items.Add("'" + item.Trim().Replace("'", "''") + "'");
                }
            }
            return items.Count == 0 ? "NULL" : string.Join(",", items);
        }

        /// <summary>The date in the format given, or an empty string where there is none.</summary>
        public static string CNullToDate(object value, string format)
        {
            DateTime d = CNullToDate(value);
            return d == DateTime.MinValue ? string.Empty : d.ToString(format);
        }
    

        /// <summary>The object as text; null and DBNull give an empty string.</summary>
        public static string CObjToStr(object value)
        {
            return CNullToStr(value);
        }
    

        /// <summary>Shows a message to the user of the current page (a script alert written into the response).</summary>
        public static void PopMsg(string msg)
        {
            System.Web.HttpContext context = System.Web.HttpContext.Current;
            if (context == null)
            {
                return;
            }
            context.Response.Write("<script type=\"text/javascript\">alert(" + System.Web.HttpUtility.JavaScriptStringEncode(CNullToStr(msg), true) + ");</script>");
        }

        /// <summary>Shows the summary of a return code, or its code where it has no summary.</summary>
        public static void PopMsg(ReturnCode rc)
        {
            PopMsg(string.IsNullOrEmpty(rc.Summary) ? rc.Code.ToString() : rc.Summary);
        }
    

        /// <summary>The number as SQL text.</summary>
        public static string CStrToSqlStr(long value)
        {
            return CStrToSqlStr(value.ToString());
        }
    

        /// <summary>
        /// The next code of a code type (System_CodeRole: Prefix, the counter BeginNo padded to
        /// Length digits, Postfix) as "prefix&amp;number&amp;postfix", without taking it; "" when the
        /// type has no rule.
        /// </summary>
        public static string GetRoleCode(string codeTypeId)
        {
            return GetRoleCode(null, codeTypeId);
        }

        /// <summary>GetRoleCode on the given database (null: the program's own).</summary>
        public static string GetRoleCode(System.Data.SqlClient.SqlConnection connection, string codeTypeId)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@CodeTypeID", System.Data.SqlDbType.VarChar, 50, codeTypeId);
            System.Data.DataTable dt = new System.Data.DataTable();
            DataSource.Query(connection, "SELECT Prefix, Postfix, Length, BeginNo FROM System_CodeRole WITH(NOLOCK) WHERE CodeTypeID=@CodeTypeID", pl, dt);
            if (dt.Rows.Count == 0)
            {
                return string.Empty;
            }
            System.Data.DataRow row = dt.Rows[0];
            string number = CNullToInt64(row["BeginNo"]).ToString().PadLeft(CNullToInt(row["Length"]), '0');
            return CNullToStr(row["Prefix"]) + "&" + number + "&" + CNullToStr(row["Postfix"]);
        }

        /// <summary>
        /// Takes the code GetRoleCode showed: the type's counter moves on by one, and the code
        /// (its three parts joined; with empty parts, the code as GetRoleCode shows it) is given back.
        /// </summary>
        public static string ConfirmRoleCode(string codeTypeId, string prefix, string number, string postfix)
        {
            return ConfirmRoleCodeZhu(codeTypeId, prefix, number, postfix, null);
        }

        /// <summary>GetRoleCode on the given (main) database.</summary>
        public static string GetRoleCodeZhu(string codeTypeId, System.Data.SqlClient.SqlConnection connection)
        {
            return GetRoleCode(connection, codeTypeId);
        }

        /// <summary>ConfirmRoleCode on the given (main) database (null: the program's own).</summary>
        public static string ConfirmRoleCodeZhu(string codeTypeId, string prefix, string number, string postfix, System.Data.SqlClient.SqlConnection connection)
        {
            string code = (prefix + number + postfix).Length > 0 ? prefix + number + postfix : GetRoleCode(connection, codeTypeId).Replace("&", "");
            ParameterList pl = new ParameterList();
            pl.addParameter("@CodeTypeID", System.Data.SqlDbType.VarChar, 50, codeTypeId);
            DataSource.Execute(connection, "UPDATE System_CodeRole SET BeginNo=BeginNo+1 WHERE CodeTypeID=@CodeTypeID", pl);
            return code;
        }
    

        /// <summary>A message made fit to show in a page or a script: no line breaks, no single quotes.</summary>
        public static string GetReplacedMessage(string message)
        {
            return new PublicFrame().GetReplacedMessage(message);
        }

        /// <summary>A value holding a date as yyyy-MM-dd; an empty string where it holds none.</summary>
        public static string CDateToStr(object value)
        {
            DateTime d = CNullToDate(value);
            return d == DateTime.MinValue ? string.Empty : CDateToStr(d);
        }

        private static string RoleCode(System.Data.DataRow row, string separator)
        {
            string prefix = CNullToStr(row["Prefix"]);
            string number = CNullToInt64(row["BeginNo"]).ToString();
            int length = CNullToInt(row["Length"]) - prefix.Length;
            if (number.Length < length)
            {
                number = number.PadLeft(length, '0');
            }
            return prefix + separator + number + separator + CNullToStr(row["Postfix"]);
        }
    }
}
