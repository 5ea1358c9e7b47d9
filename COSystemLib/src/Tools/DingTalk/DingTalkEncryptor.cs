/*
 * Unwraps and wraps DingTalk callback messages with the token, AES key and corp id fixed at
 * construction. getDecryptMsg first checks the signature through getSignature, then decrypts with
 * NewAes, parses the frame and compares the corp id. getEncryptedMap builds the frame in Encrypt
 * and signs the result with the same getSignature.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace COSystemLib.Tools.DingTalk
{
    /// <summary>
    /// The message crypto of DingTalk's event callbacks: AES-256-CBC with the Base64 key the callback was
    /// registered with (IV = its first 16 bytes), the plain text framed as 16 random bytes, its length
    /// (4 bytes, big-endian), the message and the corp id, padded to 32 bytes; each message carries a SHA-1
    /// signature over the sorted token, timestamp, nonce and cipher text.
    /// </summary>
    public class DingTalkEncryptor
    {
        /// <summary>
        /// AES padding is turned off in NewAes, so this 32-byte padding is the only one; any
        /// multiple of 32 is also a multiple of AES's 16-byte block.
        /// </summary>
        private const int BlockSize = 32;
        private readonly string token;
        private readonly byte[] aesKey;
        private readonly string corpId;

        public DingTalkEncryptor(string token, string encodingAesKey, string corpId)
        {
            if (encodingAesKey == null || encodingAesKey.Length != 43)
            {
                throw new ArgumentException("the callback's AES key must be 43 characters");
            }
            this.token = token;
            this.corpId = corpId;
            // 43 Base64 characters plus "=" make 44, which decode to 33 bytes less one for the
            // pad: a 32-byte AES-256 key.
            aesKey = Convert.FromBase64String(encodingAesKey + "=");
        }

        /// <summary>The plain message of a callback; throws where the signature or the corp id does not fit.</summary>
        public string getDecryptMsg(string msgSignature, string timeStamp, string nonce, string encryptMsg)
        {
            // The signature is checked before anything is decrypted; both sides are lowercase hex
            // strings.
            if (getSignature(token, timeStamp, nonce, encryptMsg) != msgSignature)
            {
                throw new CryptographicException("signature does not match");
            }
            byte[] plain;
            using (Aes aes = NewAes())
            {
                byte[] cipher = Convert.FromBase64String(encryptMsg);
                plain = aes.CreateDecryptor().TransformFinalBlock(cipher, 0, cipher.Length);
            }
            // The last byte gives the pad count; a value outside 1..32 is treated as no padding.
            int pad = plain[plain.Length - 1];
            if (pad < 1 || pad > BlockSize)
            {
                pad = 0;
            }
            // The message length sits big-endian in bytes 16-19, after the 16 random bytes.
            int length = (plain[16] << 24) | (plain[17] << 16) | (plain[18] << 8) | plain[19];
            string message = Encoding.UTF8.GetString(plain, 20, length);
            // The corp id is what lies between the message and the padding. For a 100-byte message
            // and a 10-byte corp id, the plain text is 160 bytes with pad 30, so the corp id is
            // read at 120 for 160-30-20-100 = 10 bytes.
            string receiver = Encoding.UTF8.GetString(plain, 20 + length, plain.Length - pad - 20 - length);
            if (receiver != corpId)
            {
                throw new CryptographicException("message is not for this corp id");
            }
            return message;
        }

        /// <summary>The answer to a callback: msg_signature, encrypt, timeStamp and nonce.</summary>
        public Dictionary<string, string> getEncryptedMap(string plaintext)
        {
            // Milliseconds since the Unix epoch, as decimal text.
            string timeStamp = ((long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalMilliseconds).ToString();
            string nonce = Guid.NewGuid().ToString("N").Substring(0, 12);
            string encrypt = Encrypt(plaintext);
            return new Dictionary<string, string>
            {
                { "msg_signature", getSignature(token, timeStamp, nonce, encrypt) },
                { "encrypt", encrypt },
                { "timeStamp", timeStamp },
                { "nonce", nonce },
            };
        }

        private string Encrypt(string plaintext)
        {
            byte[] random = new byte[16];
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(random);
            }
            byte[] message = Encoding.UTF8.GetBytes(plaintext);
            byte[] receiver = Encoding.UTF8.GetBytes(corpId);
            int length = 20 + message.Length + receiver.Length;
            // The pad is always 1..32; a length that is already a multiple of 32 gets a full block
            // of 32 bytes, each of value 32, which getDecryptMsg accepts.
            int pad = BlockSize - length % BlockSize;
            byte[] plain = new byte[length + pad];
            Buffer.BlockCopy(random, 0, plain, 0, 16);
            plain[16] = (byte)(message.Length >> 24);
            plain[17] = (byte)(message.Length >> 16);
            plain[18] = (byte)(message.Length >> 8);
            plain[19] = (byte)message.Length;
            Buffer.BlockCopy(message, 0, plain, 20, message.Length);
            Buffer.BlockCopy(receiver, 0, plain, 20 + message.Length, receiver.Length);
            for (int i = length; i < plain.Length; i++)
            {
                plain[i] = (byte)pad;
            }
            using (Aes aes = NewAes())
            {
                return Convert.ToBase64String(aes.CreateEncryptor().TransformFinalBlock(plain, 0, plain.Length));
            }
        }

        private Aes NewAes()
        {
            Aes aes = Aes.Create();
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.None;
            aes.Key = aesKey;
            // The IV is the key's first 16 bytes, so it is the same for every message in both
            // directions.
            aes.IV = aesKey.Take(16).ToArray();
            return aes;
        }

        public string getSignature(string token, string timestamp, string nonce, string encrypt)
        {
            string[] parts = { token, timestamp, nonce, encrypt };
            // An ordinal sort makes the hash independent of argument order and culture.
            Array.Sort(parts, StringComparer.Ordinal);
            using (SHA1 sha1 = SHA1.Create())
            {
                byte[] hash = sha1.ComputeHash(Encoding.UTF8.GetBytes(string.Concat(parts)));
                // 20 hash bytes become 40 lowercase hex characters.
                return string.Concat(hash.Select(b => b.ToString("x2")));
            }
        }
    }
}
