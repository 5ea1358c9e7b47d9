/*
 * Loads the UnionPay signing certificate from the pfx path and password in SDKConfig on every
 * call, and turns certificate serial numbers into the decimal certId form. Verification keys are
 * found by scanning the .cer files in the validation directory for a matching certId.
 */
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace ObteLix.PayInterface.Unionpay
{
    /// <summary>
    /// 银联证书工具：签名证书的序列号与私钥，验签证书按序列号查找。
    /// </summary>
    public class CertUtil
    {
        private static X509Certificate2 GetSignCert()
        {
            return new X509Certificate2(SDKConfig.SignCertPath, SDKConfig.SignCertPwd, X509KeyStorageFlags.Exportable);
        }

        /// <summary>
        /// 证书序列号（十进制），即certId
        /// </summary>
        public static string GetCertId(X509Certificate2 cert)
        {
            // SerialNumber is a hex string; it is read in base 16 and printed in decimal, so
            // "0A1B" gives "2587".
            return new Org.BouncyCastle.Math.BigInteger(cert.SerialNumber, 16).ToString();
        }

        public static string GetSignCertId()
        {
            return GetCertId(GetSignCert());
        }

        public static RSA GetSignProviderFromPfx()
        {
            return (RSA)GetSignCert().PrivateKey;
        }

        /// <summary>
        /// 在验签证书目录下找序列号为certId的证书，返回其公钥；找不到时返回null
        /// </summary>
        public static RSA GetValidateProviderFromPath(string certId)
        {
            if (string.IsNullOrEmpty(SDKConfig.ValidateCertDir) || !Directory.Exists(SDKConfig.ValidateCertDir))
            {
                // Also null when the directory is unset or absent, so a caller cannot tell this
                // case from an unknown certId.
                return null;
            }
            foreach (string file in Directory.GetFiles(SDKConfig.ValidateCertDir, "*.cer"))
            {
                X509Certificate2 cert = new X509Certificate2(file);
                if (GetCertId(cert) == certId)
                {
                    // The first matching file wins, in the order Directory.GetFiles returns the
                    // files.
                    return (RSA)cert.PublicKey.Key;
                }
            }
            return null;
        }
    }
}
