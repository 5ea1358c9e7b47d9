// Stands in for DESDZFP.RSAConverter of the DESDZFP library: turning a Java (PKCS#8, Base64)
// RSA private key into .NET's XML form, and encrypting with the private key.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Org.BouncyCastle.Crypto.Encodings;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Security;

namespace DESDZFP
{
    public static class RSAConverter
    {
        public static string RSAPrivateKeyJava2DotNet(string privateKey)
        {
            RsaPrivateCrtKeyParameters key = (RsaPrivateCrtKeyParameters)PrivateKeyFactory.CreateKey(Convert.FromBase64String(privateKey));
            return string.Format(
                "<RSAKeyValue><Modulus>{0}</Modulus><Exponent>{1}</Exponent><P>{2}</P><Q>{3}</Q><DP>{4}</DP><DQ>{5}</DQ><InverseQ>{6}</InverseQ><D>{7}</D></RSAKeyValue>",
                B64(key.Modulus), B64(key.PublicExponent), B64(key.P), B64(key.Q), B64(key.DP), B64(key.DQ), B64(key.QInv), B64(key.Exponent));
        }

        /// <summary>PKCS#1 v1.5 with the private key of the XML, in blocks of (key size - 11) bytes, as Base64.</summary>
        public static string RSAEncryptByPrivateKey(string xmlPrivateKey, string content)
        {
            RSAParameters p;
            using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider())
            {
                rsa.FromXmlString(xmlPrivateKey);
                p = rsa.ExportParameters(true);
            }
            RsaPrivateCrtKeyParameters key = new RsaPrivateCrtKeyParameters(
                Big(p.Modulus), Big(p.Exponent), Big(p.D), Big(p.P), Big(p.Q), Big(p.DP), Big(p.DQ), Big(p.InverseQ));
            Pkcs1Encoding engine = new Pkcs1Encoding(new RsaEngine());
            engine.Init(true, key);
            int blockSize = engine.GetInputBlockSize();
            byte[] data = Encoding.UTF8.GetBytes(content ?? string.Empty);
            using (MemoryStream output = new MemoryStream())
            {
                for (int offset = 0; offset < data.Length; offset += blockSize)
                {
                    byte[] cipher = engine.ProcessBlock(data, offset, Math.Min(blockSize, data.Length - offset));
                    output.Write(cipher, 0, cipher.Length);
                }
                return Convert.ToBase64String(output.ToArray());
            }
        }

        private static string B64(BigInteger value)
        {
            return Convert.ToBase64String(value.ToByteArrayUnsigned());
        }

        private static BigInteger Big(byte[] value)
        {
            return new BigInteger(1, value);
        }
    }
}
