using System;
using System.Security.Cryptography;
using System.Text;

namespace COSystemLib
{
    /// <summary>AES as the invoice platforms take it: ECB, PKCS7 padding, the key as UTF-8 text.</summary>
    public static class AES
    {
        /// <summary>
        /// Encrypts the UTF-8 text with the key and gives the cipher as upper-case hex. A key that is
        /// not 16, 24 or 32 bytes long is cut or padded with zero bytes to the next of those sizes.
        /// </summary>
        public static string EncryptAesToHex(string content, string key)
        {
            byte[] keyBytes = Encoding.UTF8.GetBytes(key ?? string.Empty);
            if (keyBytes.Length != 16 && keyBytes.Length != 24 && keyBytes.Length != 32)
            {
                int size = keyBytes.Length < 16 ? 16 : keyBytes.Length < 24 ? 24 : 32;
                Array.Resize(ref keyBytes, size);
            }
            using (Aes aes = Aes.Create())
            {
                aes.Mode = CipherMode.ECB;
                aes.Padding = PaddingMode.PKCS7;
                aes.Key = keyBytes;
                byte[] data = Encoding.UTF8.GetBytes(content ?? string.Empty);
                byte[] cipher = aes.CreateEncryptor().TransformFinalBlock(data, 0, data.Length);
                StringBuilder sb = new StringBuilder(cipher.Length * 2);
                foreach (byte b in cipher)
                {
                    sb.Append(b.ToString("X2"));
                }
                return sb.ToString();
            }
        }
    }
}
