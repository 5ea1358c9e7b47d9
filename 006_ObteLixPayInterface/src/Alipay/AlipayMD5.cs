/*
 * Builds MD5 signatures by hashing the string to sign with the key appended, using the given
 * charset; Verify recomputes the signature and compares it with the given one as text.
 */
using System.Security.Cryptography;
using System.Text;

namespace ObteLix.PayInterface.Alipay
{
    /// <summary>
    /// MD5签名：待签名串后接密钥，取MD5的小写十六进制
    /// </summary>
    public sealed class AlipayMD5
    {
        public static string Sign(string prestr, string key, string _input_charset)
        {
            StringBuilder sb = new StringBuilder(32);
            prestr = prestr + key;
            using (MD5 md5 = new MD5CryptoServiceProvider())
            {
                byte[] hash = md5.ComputeHash(Encoding.GetEncoding(_input_charset).GetBytes(prestr));
                for (int i = 0; i < hash.Length; i++)
                {
                    // Bytes below 16 format to a single digit, so PadLeft keeps two characters per
                    // byte: 0x0A gives "0a", and 16 bytes give 32 characters.
                    sb.Append(hash[i].ToString("x").PadLeft(2, '0'));
                }
            }
            return sb.ToString();
        }

        public static bool Verify(string prestr, string sign, string key, string _input_charset)
        {
            return Sign(prestr, key, _input_charset) == sign;
        }
    }
}
