using System;
using System.Security.Cryptography;
using System.Text;

namespace COSystemLib
{
    /// <summary>
    /// AES of the interfaces. The key is the UTF-8 bytes of the key text, filled with zeros up to the
    /// next AES key size (16, 24 or 32 bytes) and cut at 32. EncodeAES/DecodeAES: CBC with the given IV,
    /// cipher as upper-case hex. Encrypt/Decrypt: ECB, cipher as Base64.
    /// </summary>
    public static class AES
    {
        private static byte[] KeyBytes(string key)
        {
            byte[] raw = Encoding.UTF8.GetBytes(key ?? string.Empty);
            int size = raw.Length <= 16 ? 16 : raw.Length <= 24 ? 24 : 32;
            byte[] result = new byte[size];
            Array.Copy(raw, result, Math.Min(raw.Length, size));
            return result;
        }

        private static byte[] Transform(byte[] data, string key, string iv, CipherMode mode, bool encrypt)
        {
            using (RijndaelManaged aes = new RijndaelManaged())
            {
                aes.Mode = mode;
                aes.Padding = PaddingMode.PKCS7;
                aes.Key = KeyBytes(key);
                if (iv != null)
                {
                    aes.IV = Encoding.UTF8.GetBytes(iv);
                }
                using (ICryptoTransform transform = encrypt ? aes.CreateEncryptor() : aes.CreateDecryptor())
                {
                    return transform.TransformFinalBlock(data, 0, data.Length);
                }
            }
        }

        public static string EncodeAES(string text, string key, string iv)
        {
            byte[] cipher = Transform(Encoding.UTF8.GetBytes(text ?? string.Empty), key, iv, CipherMode.CBC, true);
            StringBuilder sb = new StringBuilder();
            foreach (byte b in cipher)
            {
                sb.Append(b.ToString("X2"));
            }
            return sb.ToString();
        }

        public static string DecodeAES(string hex, string key, string iv)
        {
            byte[] cipher = new byte[hex.Length / 2];
            for (int i = 0; i < cipher.Length; i++)
            {
                cipher[i] = Convert.ToByte(hex.Substring(i * 2, 2), 16);
            }
            return Encoding.UTF8.GetString(Transform(cipher, key, iv, CipherMode.CBC, false));
        }

        public static string Encrypt(string text, string key)
        {
            return Convert.ToBase64String(Transform(Encoding.UTF8.GetBytes(text ?? string.Empty), key, null, CipherMode.ECB, true));
        }

        public static string Decrypt(string base64, string key)
        {
            return Encoding.UTF8.GetString(Transform(Convert.FromBase64String(base64), key, null, CipherMode.ECB, false));
        }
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
