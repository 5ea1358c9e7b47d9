/*
 * Converts strings to and from uppercase hex ciphertext with DES, using the provider's default CBC
 * mode and PKCS7 padding. Both key and IV are taken from the first eight characters of the key
 * argument. Encode turns GB2312 text into hex and Decode reverses it, so a value only round-trips
 * when both calls get keys with the same first eight characters. Neither method lets an exception
 * out: Encode returns "xxxx" and Decode returns an empty string on any failure.
 */
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;

namespace Obtelix.Interface
{
    /// <summary>
    /// 秘钥生成
    /// </summary>
    public class YunManDes
    {
        #region DES双向加密方法 - string Encode(string str, string key) 和 string Decode(string str, string key)
        public static string Encode(string str, string key)
        {
            try
            {
                DESCryptoServiceProvider des = new DESCryptoServiceProvider();
                // Key and IV are both the ASCII bytes of key[0..8]. A key shorter than eight
                // characters makes Substring throw, which lands in the catch and yields "xxxx".
                des.Key = System.Text.Encoding.ASCII.GetBytes(key.Substring(0, 8));
                des.IV = System.Text.Encoding.ASCII.GetBytes(key.Substring(0, 8));
                // Plaintext is encoded as GB2312, so Decode has to use the same code page to get
                // the original text back.
                byte[] b = System.Text.Encoding.GetEncoding("GB2312").GetBytes(str);
                System.IO.MemoryStream ms = new System.IO.MemoryStream();
                CryptoStream cs = new CryptoStream(ms, des.CreateEncryptor(), CryptoStreamMode.Write);
                cs.Write(b, 0, b.Length);

                // FlushFinalBlock writes the padded last block; without it the trailing block
                // would be missing from ms. With PKCS7 padding, 5 input bytes become 8 cipher
                // bytes and 8 input bytes become 16.
                cs.FlushFinalBlock();
                StringBuilder ret = new StringBuilder();
                foreach (byte bb in ms.ToArray())
                {
                    // Each cipher byte becomes two uppercase hex digits (for example 0x0A gives
                    // "0A"), so the output is twice as long as the ciphertext.
                    ret.AppendFormat("{0:X2}", bb);
                }
                ms.Close();
                return ret.ToString();
            }
            catch (Exception )
            {
                // Any failure (short key, encoding or crypto error) is reported only through this
                // fixed string, never an exception.
                return "xxxx";
            }

        }

        public static string Decode(string str, string key)
        {
            try
            {
                /* 1.	创建DES算法对象 */
                DESCryptoServiceProvider desCryptoServiceProvider = new DESCryptoServiceProvider();

                /* 2.	生成标准密钥和初始化向量 */
                desCryptoServiceProvider.Key = System.Text.Encoding.ASCII.GetBytes(key.Substring(0, 8));
                desCryptoServiceProvider.IV = System.Text.Encoding.ASCII.GetBytes(key.Substring(0, 8));

                // Hex pairs are parsed into bytes. An odd-length string drops its last character
                // (7 characters give 3 bytes). A non-hex pair makes Convert.ToInt32 throw, which
                // returns "".
                byte[] targetBytes = new byte[str.Length / 2];
                for (int i = 0; i < str.Length / 2; i++)
                {
                    int x;
                    x = Convert.ToInt32(str.Substring(i * 2, 2), 16);
                    targetBytes[i] = (byte)x;
                }
                /* 3.	将密文输出到内存流中 */
                MemoryStream mStream = new MemoryStream();
                CryptoStream cStream = new CryptoStream(
                mStream,
                desCryptoServiceProvider.CreateDecryptor(),
                CryptoStreamMode.Write);
                cStream.Write(targetBytes, 0, targetBytes.Length);
                // Padding is checked and removed here. Invalid padding, which can come from a
                // different key or a cut-off string, throws and ends in the catch.
                cStream.FlushFinalBlock();
                // MemoryStream.ToArray still works after Close, so the decrypted bytes can be read
                // after this line and decoded as GB2312.
                mStream.Close();

                /* 4.	将解密后的序列转换成解密前的字符串 */
                return System.Text.Encoding.GetEncoding("GB2312").GetString(mStream.ToArray());
            }
            catch (Exception )
            {
                return "";
            }
        } 
        #endregion
    }
}
