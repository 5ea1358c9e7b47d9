/*
 * Encrypts and decrypts short strings with DES under one fixed key and IV. A value from
 * EncryStrHex, read back by DecryStrHex in this or any other instance, gives the original text.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Obtelix.Interface
{
    /// <summary>
    /// DES of the account handed to the OA pages as "session": EncryStrHex gives the cipher as
    /// upper-case hex, DecryStrHex gives the text back (empty where the text is no such cipher).
    /// </summary>
    public class OADes
    {
        /// <summary>
        /// DES takes an 8-byte key and IV; each string here is 8 ASCII characters, so each gives
        /// exactly 8 bytes.
        /// </summary>
        private static readonly byte[] Key = Encoding.ASCII.GetBytes("ObteLxOA");
        private static readonly byte[] IV = Encoding.ASCII.GetBytes("OASessio");

        public string EncryStrHex(string source)
        {
            using (DESCryptoServiceProvider des = new DESCryptoServiceProvider())
            using (ICryptoTransform encryptor = des.CreateEncryptor(Key, IV))
            {
                byte[] plain = Encoding.UTF8.GetBytes(source ?? string.Empty);
                // The provider's default padding fills out the last 8-byte block, so a 3-byte text
                // gives 8 cipher bytes and 16 hex digits. An empty text still gives one block.
                byte[] cipher = encryptor.TransformFinalBlock(plain, 0, plain.Length);
                StringBuilder sb = new StringBuilder();
                foreach (byte b in cipher)
                {
                    sb.Append(b.ToString("X2"));
                }
                return sb.ToString();
            }
        }

        public string DecryStrHex(string hex)
        {
            try
            {
                // Reads two hex digits per byte and ignores an odd last digit. Null input, bad
                // hex, or a cipher whose padding does not check out all throw, and the catch below
                // turns each into an empty string.
                byte[] cipher = new byte[hex.Length / 2];
                for (int i = 0; i < cipher.Length; i++)
                {
                    cipher[i] = Convert.ToByte(hex.Substring(i * 2, 2), 16);
                }
                using (DESCryptoServiceProvider des = new DESCryptoServiceProvider())
                using (ICryptoTransform decryptor = des.CreateDecryptor(Key, IV))
                {
                    return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(cipher, 0, cipher.Length));
                }
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }
    }
}
