/*
 * Encrypts and decrypts UTF-8 strings with DES and moves them in and out as Base64 text. Each
 * method writes bytes through a CryptoStream into a MemoryStream, using the shared static array as
 * IV and a key derived the same way from the key string. Encode lets exceptions escape, while
 * Decode returns an empty string on any failure.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;

namespace Zalbevo.Common
{
    /// <summary>
    /// DES加密解密(64位密钥)
    /// </summary>
    public class DES
    {
        #region 定义密钥向量
        //密钥向量
        static byte[] Keys = { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
        #endregion

        #region DES加密，使用指定密钥
        /// <summary>
        /// DES加密，使用指定密钥
        /// </summary>
        /// <param name="encryptString">加密字符串</param>
        /// <param name="encryptKeyt">密钥</param>
        /// <returns></returns>
        public static string Encode(string encryptString, string encryptKey)
        {
            // DES needs exactly 8 key bytes, so the key string is cut to 8 characters and padded
            // with spaces; "ab" becomes "ab" plus six spaces. Non-ASCII characters push the byte
            // count past 8, and creating the encryptor then throws.
            encryptKey = Utils.CutString(encryptKey, 0, 8);
            encryptKey = encryptKey.PadRight(8, ' ');
            byte[] _encryptKey = Encoding.UTF8.GetBytes(encryptKey.Substring(0, 8));
            byte[] _Keys = Keys;
            byte[] _encryptString = Encoding.UTF8.GetBytes(encryptString);
            DESCryptoServiceProvider dsp = new DESCryptoServiceProvider();//导入矩阵类库
            MemoryStream mStream = new MemoryStream();//定义使用内存存储的读写方式
            CryptoStream cStream = new CryptoStream(mStream, dsp.CreateEncryptor(_encryptKey, _Keys), CryptoStreamMode.Write); //使用定义的密钥向量与密钥动态创建加密转储流
            cStream.Write(_encryptString, 0, _encryptString.Length);//把需要加密的字符串放到加密内存流中
            // Until this call the padded last block stays inside the CryptoStream and ToArray
            // would miss it. With PKCS7 padding, 5 input bytes give 8 bytes (12 Base64
            // characters), and 8 input bytes give a full extra block, 16 bytes.
            cStream.FlushFinalBlock();//将加密流的最终缓存写入内存流
            return Convert.ToBase64String(mStream.ToArray());//返回的是加密后的字符串
        }
        #endregion

        #region DES解密，使用指定密钥
        /// <summary>
        /// DES解密，使用指定密钥
        /// </summary>
        /// <param name="decryptString">解密字符串</param>
        /// <param name="decryptKeyt">密钥</param>
        /// <returns></returns>
        public static string Decode(string decryptString, string decryptKey)
        {
            try {

                decryptKey = Utils.CutString(decryptKey, 0, 8);
                decryptKey = decryptKey.PadRight(8, ' ');
                byte[] _decryptKey = Encoding.UTF8.GetBytes(decryptKey);
                byte[] _Keys = Keys;
                byte[] _decryptString = Convert.FromBase64String(decryptString);
                DESCryptoServiceProvider dsp = new DESCryptoServiceProvider();
                MemoryStream mStream = new MemoryStream();
                CryptoStream cStream = new CryptoStream(mStream, dsp.CreateDecryptor(_decryptKey, _Keys), CryptoStreamMode.Write);
                cStream.Write(_decryptString, 0, _decryptString.Length);
                // Flushing before ToArray lets the decryptor check and strip the padding. A wrong
                // key can fail that check and end in the catch below.
                cStream.FlushFinalBlock();
                return Encoding.UTF8.GetString(mStream.ToArray());
            }
            catch
            {
                // Any failure, from bad Base64 to bad padding, returns an empty string, the same
                // result an empty plaintext would give.
                return "";
            }
        }
        #endregion
    }
}
