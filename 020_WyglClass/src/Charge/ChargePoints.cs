using System;
using System.Text;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Security;

namespace WyglClass.Charge
{
    /// <summary>
    /// Signing for the payment channels that take RSA2 (SHA256withRSA).
    /// </summary>
    public class ChargePoints
    {
        /// <summary>
        /// SHA256withRSA signature of the UTF-8 text, Base64; privateKey is the PKCS#8 key in Base64.
        /// </summary>
        public static string SHA256withRSA2(string source, string privateKey)
        {
            ISigner signer = SignerUtilities.GetSigner("SHA256withRSA");
            signer.Init(true, PrivateKeyFactory.CreateKey(Convert.FromBase64String(privateKey)));
            byte[] data = Encoding.UTF8.GetBytes(source);
            signer.BlockUpdate(data, 0, data.Length);
            return Convert.ToBase64String(signer.GenerateSignature());
        }
    }
}
