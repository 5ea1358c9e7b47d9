/*
 * Builds the request signature and nonce for the ESB header. CreateNonce returns a non-negative
 * random integer, and SHA1Encode hashes a string into 40 lowercase hex characters.
 */
using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;

namespace ObteLix.ESBClient
{
    /// <summary>
    /// 加密处理
    /// </summary>
    class EncryptHandler
    {
        private static char[] HEX_DIGITS = { '0', '1', '2', '3', '4', '5', '6',
                    '7', '8', '9', 'a', 'b', 'c', 'd', 'e', 'f' };

        public static string Token = "YOUR_ESB_TOKEN";

        /// <summary>
        /// 将字符串Sha1加密 
        /// </summary>
        /// <param name="sourceSign"></param>
        /// <returns></returns>
        public static string SHA1Encode(string sourceSign)
        {
            try
            {
                // An empty input is returned unchanged rather than hashed; a null input throws
                // here, and the catch returns null.
                if (sourceSign.Length == 0)
                    return sourceSign;

                SHA1 algorithm = new SHA1CryptoServiceProvider();

                byte[] bytes = Encoding.Default.GetBytes(sourceSign);

                byte[] resultBytes = algorithm.ComputeHash(bytes);

                int j = resultBytes.Length;
                StringBuilder sb = new StringBuilder(j * 2);
                for (int i = 0; i < j; i++)
                {
                    // High nibble first, then low: byte 0xA7 becomes "a7", so a 20-byte SHA-1
                    // digest yields 40 characters.
                    sb.Append(HEX_DIGITS[(resultBytes[i] >> 4) & 0x0f]);
                    sb.Append(HEX_DIGITS[resultBytes[i] & 0x0f]);
                }
                return sb.ToString();
            }
            catch (Exception ex)
            {
                // Any failure returns the input itself, so the caller gets plain text instead of a
                // hash.
                return sourceSign;
            }
        }

        /// <summary>
        /// 生成随机数
        /// </summary>
        /// <returns></returns>
        public static int CreateNonce()
        {
            byte[] buffer = new byte[4];
            using (RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider())
            {
                rng.GetBytes(buffer);
            }
            // Masking off the sign bit keeps the result in 0..int.MaxValue; bytes that read as -5
            // give 2147483643.
            return BitConverter.ToInt32(buffer, 0) & int.MaxValue;
        }
    }
}
