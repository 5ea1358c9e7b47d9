// Stands in for SOFAtl_proxy.SOFCtl / SOFCtlClass, the COM interop of a certificate authority's SOF
// control with which the tax-control interface's messages are signed and enveloped (PKCS#7) and the
// answers opened. Only the members WyglClass calls are here, done with .NET's CMS classes.
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace SOFAtl_proxy
{
    public interface SOFCtl
    {
        bool setTrusts(string trusts);

        bool setDecryptPfx(byte[] pfx, string password);

        bool setSignedPfx(byte[] pfx, string password);

        int validateCert(string cert);

        object signedAndEnveloped(string certs, byte[] data);

        object unpack(byte[] data, ref string contentType, ref string digestAlg, ref string signerCertSn);
    }

    public class SOFCtlClass : SOFCtl
    {
        private readonly X509Certificate2Collection trusts = new X509Certificate2Collection();
        private X509Certificate2 decryptCert;
        private X509Certificate2 signedCert;

        /// <summary>Takes the trusted (CA) certificates, PEM or Base64; true when at least one was read.</summary>
        public bool setTrusts(string trustsText)
        {
            foreach (X509Certificate2 cert in ReadCerts(trustsText))
            {
                trusts.Add(cert);
            }
            return trusts.Count > 0;
        }

        /// <summary>Takes the certificate with private key with which answers are opened.</summary>
        public bool setDecryptPfx(byte[] pfx, string password)
        {
            decryptCert = LoadPfx(pfx, password);
            return decryptCert != null;
        }

        /// <summary>Takes the certificate with private key with which messages are signed.</summary>
        public bool setSignedPfx(byte[] pfx, string password)
        {
            signedCert = LoadPfx(pfx, password);
            return signedCert != null;
        }

        /// <summary>1 when the certificate can be read and is within its validity, else 0.</summary>
        public int validateCert(string cert)
        {
            X509Certificate2Collection certs = ReadCerts(cert);
            if (certs.Count == 0)
            {
                return 0;
            }
            DateTime now = DateTime.Now;
            return now >= certs[0].NotBefore && now <= certs[0].NotAfter ? 1 : 0;
        }

        /// <summary>Signs the data with the signing certificate and envelopes it for the receiver's certificate (PKCS#7, DER).</summary>
        public object signedAndEnveloped(string certs, byte[] data)
        {
            if (signedCert == null)
            {
                throw new InvalidOperationException("No signing certificate is set.");
            }
            X509Certificate2Collection receivers = ReadCerts(certs);
            if (receivers.Count == 0)
            {
                throw new ArgumentException("No receiver certificate.", "certs");
            }
            SignedCms signed = new SignedCms(new ContentInfo(data), false);
            signed.ComputeSignature(new CmsSigner(signedCert));
            EnvelopedCms enveloped = new EnvelopedCms(new ContentInfo(signed.Encode()));
            enveloped.Encrypt(new CmsRecipient(receivers[0]));
            return enveloped.Encode();
        }

        /// <summary>Opens an enveloped, signed message: checks the signature and gives back the content.</summary>
        public object unpack(byte[] data, ref string contentType, ref string digestAlg, ref string signerCertSn)
        {
            if (decryptCert == null)
            {
                throw new InvalidOperationException("No decryption certificate is set.");
            }
            EnvelopedCms enveloped = new EnvelopedCms();
            enveloped.Decode(data);
            enveloped.Decrypt(new X509Certificate2Collection(decryptCert));
            SignedCms signed = new SignedCms();
            signed.Decode(enveloped.ContentInfo.Content);
            signed.CheckSignature(true);
            contentType = signed.ContentInfo.ContentType.Value;
            if (signed.SignerInfos.Count > 0)
            {
                digestAlg = signed.SignerInfos[0].DigestAlgorithm.Value;
                signerCertSn = signed.SignerInfos[0].Certificate == null ? null : signed.SignerInfos[0].Certificate.SerialNumber;
            }
            return signed.ContentInfo.Content;
        }

        private static X509Certificate2 LoadPfx(byte[] pfx, string password)
        {
            try
            {
                X509Certificate2 cert = new X509Certificate2(pfx, password, X509KeyStorageFlags.Exportable);
                return cert.HasPrivateKey ? cert : null;
            }
            catch (CryptographicException)
            {
                return null;
            }
        }

        private static X509Certificate2Collection ReadCerts(string text)
        {
            X509Certificate2Collection certs = new X509Certificate2Collection();
            if (string.IsNullOrEmpty(text))
            {
                return certs;
            }
            const string begin = "-----BEGIN CERTIFICATE-----";
            const string end = "-----END CERTIFICATE-----";
            if (text.IndexOf(begin, StringComparison.Ordinal) < 0)
            {
                AddBase64(certs, text);
                return certs;
            }
            int start = 0;
            while ((start = text.IndexOf(begin, start, StringComparison.Ordinal)) >= 0)
            {
                int stop = text.IndexOf(end, start, StringComparison.Ordinal);
                if (stop < 0)
                {
                    break;
                }
                AddBase64(certs, text.Substring(start + begin.Length, stop - start - begin.Length));
                start = stop + end.Length;
            }
            return certs;
        }

        private static void AddBase64(X509Certificate2Collection certs, string base64)
        {
            try
            {
                certs.Add(new X509Certificate2(Convert.FromBase64String(base64.Replace("\r", "").Replace("\n", "").Trim())));
            }
            catch (FormatException)
            {
            }
            catch (CryptographicException)
            {
            }
        }
    }
}
