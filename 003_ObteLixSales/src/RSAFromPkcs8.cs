using System;
using System.Security.Cryptography;
using System.Text;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Security;

namespace ObteLix.Sales
{
    /// <summary>
    /// The RSA signatures of the bank's API gateway (ApiClient): SHA1withRSA with a PKCS#8 private
    /// key given in base64, checked against the gateway's public key in XML form; texts are UTF-8.
    /// </summary>
    public class RSAFromPkcs8
    {
        public static string sign(string content, string privateKey)
        {
            return sign(Encoding.UTF8.GetBytes(content), privateKey);
        }

        public static string sign(byte[] data, string privateKey)
        {
            ISigner signer = SignerUtilities.GetSigner("SHA1withRSA");
            signer.Init(true, PrivateKeyFactory.CreateKey(Convert.FromBase64String(privateKey)));
            signer.BlockUpdate(data, 0, data.Length);
            return Convert.ToBase64String(signer.GenerateSignature());
        }

        /// <summary>Whether signedString (base64) is the signature of content under the public key given as RSA XML.</summary>
        public static bool verifyXML(string content, string signedString, string publicKeyXml)
        {
            try
            {
                using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider())
                {
                    rsa.FromXmlString(publicKeyXml);
                    return rsa.VerifyData(Encoding.UTF8.GetBytes(content), new SHA1CryptoServiceProvider(), Convert.FromBase64String(signedString));
                }
            }
            catch (FormatException)
            {
                return false;
            }
        }
    }
}
