// Stands in for com.aisino.DESDZFP of the DESDZFP library: the DES with which the e-invoice
// platform (Aisino/Nuonuo) takes the "order" form field. The platform's key is not shipped with
// the program: appSettings DESDZFPKey holds it (8 characters).
using System;
using System.Configuration;
using System.Security.Cryptography;
using System.Text;

namespace com.aisino
{
    public class DESDZFP
    {
        private static byte[] Key()
        {
            string key = ConfigurationManager.AppSettings["DESDZFPKey"];
            if (string.IsNullOrEmpty(key) || Encoding.UTF8.GetByteCount(key) < 8)
            {
                throw new InvalidOperationException("appSettings DESDZFPKey (8 characters) is not set.");
            }
            byte[] bytes = new byte[8];
            Buffer.BlockCopy(Encoding.UTF8.GetBytes(key), 0, bytes, 0, 8);
            return bytes;
        }

        /// <summary>DES (ECB, PKCS7) of the UTF-8 text, as Base64.</summary>
        public string Encrypt(string source)
        {
            using (DESCryptoServiceProvider des = new DESCryptoServiceProvider())
            {
                des.Mode = CipherMode.ECB;
                des.Padding = PaddingMode.PKCS7;
                des.Key = Key();
                byte[] data = Encoding.UTF8.GetBytes(source ?? string.Empty);
                return Convert.ToBase64String(des.CreateEncryptor().TransformFinalBlock(data, 0, data.Length));
            }
        }
    }
}
