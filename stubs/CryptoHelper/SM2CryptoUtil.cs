// Stands in for CryptoHelper.SM2CryptoUtil of the CryptoHelper library: SM2 encryption and SM2/SM3
// signing (curve sm2p256v1) with the keys a bank gives, done with BouncyCastle. Keys, ciphertexts
// and signatures are Base64 where base64 is set, else hex; the public key is the point (04||X||Y),
// the private key the number D.
using System;
using System.Text;
using Org.BouncyCastle.Asn1.GM;
using Org.BouncyCastle.Asn1.X9;
using Org.BouncyCastle.Crypto.Digests;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Crypto.Signers;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Utilities.Encoders;

namespace CryptoHelper
{
    public class SM2CryptoUtil
    {
        /// <summary>Order of the ciphertext parts; BC is as BouncyCastle's engine gives it (C1||C2||C3).</summary>
        public enum Mode { C1C2C3, C1C3C2, BC }

        private static readonly X9ECParameters Curve = GMNamedCurves.GetByName("sm2p256v1");
        private static readonly ECDomainParameters Domain = new ECDomainParameters(Curve.Curve, Curve.G, Curve.N, Curve.H);
        private readonly ECPublicKeyParameters publicKey;
        private readonly ECPrivateKeyParameters privateKey;
        private readonly Mode mode;
        private readonly bool base64;

        public SM2CryptoUtil(string publicKey, string privateKey, Mode mode, bool base64)
        {
            this.mode = mode;
            this.base64 = base64;
            if (!string.IsNullOrEmpty(publicKey))
            {
                this.publicKey = new ECPublicKeyParameters(Curve.Curve.DecodePoint(Decode(publicKey)), Domain);
            }
            if (!string.IsNullOrEmpty(privateKey))
            {
                this.privateKey = new ECPrivateKeyParameters(new BigInteger(1, Decode(privateKey)), Domain);
            }
        }

        /// <summary>The SM3 digest of the text followed by the ciphertext, each encoded.</summary>
        public string Encrypt2(string text)
        {
            byte[] data = Encoding.UTF8.GetBytes(text);
            return Encode(Sm3(data)) + Encode(Encrypt(data));
        }

        /// <summary>Undoes Encrypt2: takes the digest off, decrypts, and checks the digest.</summary>
        public string Decrypt2(string text)
        {
            int digestLength = Encode(new byte[32]).Length;
            byte[] data = Decrypt(Decode(text.Substring(digestLength)));
            if (Encode(Sm3(data)) != text.Substring(0, digestLength))
            {
                throw new InvalidOperationException("SM3 digest does not match the decrypted text");
            }
            return Encoding.UTF8.GetString(data);
        }

        /// <summary>The ciphertext alone, encoded.</summary>
        public string Encrypt3(string text)
        {
            return Encode(Encrypt(Encoding.UTF8.GetBytes(text)));
        }

        public string Decrypt3(string text)
        {
            return Encoding.UTF8.GetString(Decrypt(Decode(text)));
        }

        /// <summary>SM2 signature (DER) over the text with SM3; userId null takes the standard 1234567812345678.</summary>
        public string Sign2(string text, string userId)
        {
            SM2Signer signer = new SM2Signer();
            if (userId == null)
            {
                signer.Init(true, new ParametersWithRandom(privateKey, new SecureRandom()));
            }
            else
            {
                signer.Init(true, new ParametersWithID(new ParametersWithRandom(privateKey, new SecureRandom()), Encoding.UTF8.GetBytes(userId)));
            }
            byte[] data = Encoding.UTF8.GetBytes(text);
            signer.BlockUpdate(data, 0, data.Length);
            return Encode(signer.GenerateSignature());
        }

        public string Sign3(string text, string userId)
        {
            return Sign2(text, userId);
        }

        private byte[] Encrypt(byte[] data)
        {
            SM2Engine engine = new SM2Engine();
            engine.Init(true, new ParametersWithRandom(publicKey, new SecureRandom()));
            return Reorder(engine.ProcessBlock(data, 0, data.Length), true);
        }

        private byte[] Decrypt(byte[] data)
        {
            SM2Engine engine = new SM2Engine();
            engine.Init(false, privateKey);
            byte[] c1c2c3 = Reorder(data, false);
            return engine.ProcessBlock(c1c2c3, 0, c1c2c3.Length);
        }

        /// <summary>Between the engine's C1||C2||C3 and C1||C3||C2 (C1 65 bytes, C3 32).</summary>
        private byte[] Reorder(byte[] data, bool fromEngine)
        {
            if (mode != Mode.C1C3C2)
            {
                return data;
            }
            byte[] result = new byte[data.Length];
            int c2Length = data.Length - 65 - 32;
            Array.Copy(data, 0, result, 0, 65);
            if (fromEngine)
            {
                Array.Copy(data, 65 + c2Length, result, 65, 32);
                Array.Copy(data, 65, result, 65 + 32, c2Length);
            }
            else
            {
                Array.Copy(data, 65 + 32, result, 65, c2Length);
                Array.Copy(data, 65, result, 65 + c2Length, 32);
            }
            return result;
        }

        private static byte[] Sm3(byte[] data)
        {
            SM3Digest digest = new SM3Digest();
            digest.BlockUpdate(data, 0, data.Length);
            byte[] result = new byte[digest.GetDigestSize()];
            digest.DoFinal(result, 0);
            return result;
        }

        private string Encode(byte[] data)
        {
            return base64 ? Convert.ToBase64String(data) : Hex.ToHexString(data);
        }

        private byte[] Decode(string text)
        {
            return base64 ? Convert.FromBase64String(text) : Hex.Decode(text);
        }
    }
}
