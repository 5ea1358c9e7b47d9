/*
 * Encrypts and decrypts UTF-8 strings with Rijndael and moves them in and out as Base64 text. Both
 * methods build the key the same way from a key string and use the shared static array as IV, so
 * text from Encode decodes only with the same key string. Encode lets exceptions escape, while
 * Decode turns any failure into an empty string.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Zalbevo.Common
{
    /// <summary>
    /// AES加密解密法(128位密钥)
    /// </summary>
    public class AES
    {
        #region 密钥
        //密钥必须为16、24、32位字符串，否则会出错
        static byte[] Keys = { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
        #endregion

        #region AES加密
        /// <summary>
        /// AES加密
        /// </summary>
        /// <param name="encryptString">加密字符串</param>
        /// <param name="encryptKeyt">密钥</param>
        /// <returns></returns>
        public static string Encode(string encryptString, string encryptKey)
        {
            // The key is cut to at most 32 characters and padded with spaces to exactly 32. For
            // example, "abc" becomes "abc" plus 29 spaces, which is 32 UTF-8 bytes and a 256-bit
            // key. Non-ASCII characters take more than one byte each and give a key size the Key
            // setter rejects.
            encryptKey = Utils.CutString(encryptKey, 0, 32);
            encryptKey = encryptKey.PadRight(32, ' ');

            RijndaelManaged rijndaelCipher = new RijndaelManaged();
            rijndaelCipher.Key = Encoding.UTF8.GetBytes(encryptKey.Substring(0, 32));
            rijndaelCipher.IV = Keys;
            ICryptoTransform transform = rijndaelCipher.CreateEncryptor();

            byte[] plainText = Encoding.UTF8.GetBytes(encryptString);
            // With the default CBC mode and PKCS7 padding, output is rounded up to whole 16-byte
            // blocks: 5 input bytes give 16 bytes, which is 24 Base64 characters.
            byte[] cipherBytes = transform.TransformFinalBlock(plainText, 0, plainText.Length);

            return Convert.ToBase64String(cipherBytes);
        }
        #endregion

        #region AES解密
        /// <summary>
        /// AES解密
        /// </summary>
        /// <param name="decryptString">解密字符串</param>
        /// <param name="decryptKeyt">密钥</param>
        /// <returns></returns>
        public static string Decode(string decryptString, string decryptKey)
        {
            try
            {
                decryptKey = Utils.CutString(decryptKey, 0, 32);
                decryptKey = decryptKey.PadRight(32, ' ');

                RijndaelManaged rijndaelCipher = new RijndaelManaged();
                rijndaelCipher.Key = Encoding.UTF8.GetBytes(decryptKey);
                rijndaelCipher.IV = Keys;
                ICryptoTransform transform = rijndaelCipher.CreateDecryptor();

                byte[] encryptedData = Convert.FromBase64String(decryptString);
                byte[] plainText = transform.TransformFinalBlock(encryptedData, 0, encryptedData.Length);

                return Encoding.UTF8.GetString(plainText);
            }
            catch
            {
                // Bad Base64, a wrong key or bad padding all end here, so an empty result means
                // either an empty plaintext or a failure.
                return "";
            }
        }
        #endregion
    }
}
