/*
 * Encrypts text under an RSA public key given as Base64 DER SubjectPublicKeyInfo. EncryptPublic
 * decodes the key through ReadPublicKey, which walks the DER bytes with ReadHeader and
 * ReadInteger; both move one shared position passed by ref. It then encrypts the text in blocks
 * and joins the cipher blocks.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace COSystemLib
{
    /// <summary>RSA with the Base64 X.509 (SubjectPublicKeyInfo) public keys that Java platforms hand out.</summary>
    public static class RSAConverter
    {
        /// <summary>
        /// Encrypts the UTF-8 text with the public key, PKCS#1 v1.5, in blocks of (key size - 11)
        /// bytes, and gives the joined cipher blocks as Base64.
        /// </summary>
        public static string EncryptPublic(string content, string publicKey)
        {
            using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider())
            {
                // Only the modulus and exponent are imported, which is all that encryption needs.
                rsa.ImportParameters(ReadPublicKey(Convert.FromBase64String(publicKey)));
                // PKCS#1 v1.5 takes 11 bytes of padding per block. With a 2048-bit key, each block
                // holds 245 plain bytes and yields 256 cipher bytes, so 600 bytes of text become
                // blocks of 245, 245 and 110, giving 768 cipher bytes.
                int blockSize = rsa.KeySize / 8 - 11;
                // Null content becomes empty, so the loop never runs and no cipher block is
                // written.
                byte[] data = Encoding.UTF8.GetBytes(content ?? string.Empty);
                using (MemoryStream output = new MemoryStream())
                {
                    for (int offset = 0; offset < data.Length; offset += blockSize)
                    {
                        // Only the last block can be shorter than blockSize.
                        byte[] block = new byte[Math.Min(blockSize, data.Length - offset)];
                        Buffer.BlockCopy(data, offset, block, 0, block.Length);
                        byte[] cipher = rsa.Encrypt(block, false);
                        output.Write(cipher, 0, cipher.Length);
                    }
                    return Convert.ToBase64String(output.ToArray());
                }
            }
        }

        /// <summary>Modulus and exponent out of SEQUENCE { SEQUENCE { algorithm }, BIT STRING { SEQUENCE { n, e } } }.</summary>
        private static RSAParameters ReadPublicKey(byte[] der)
        {
            int pos = 0;
            ReadHeader(der, ref pos, 0x30);
            int algorithmLength = ReadHeader(der, ref pos, 0x30);
            // The algorithm identifier's content is skipped whole.
            pos += algorithmLength;
            ReadHeader(der, ref pos, 0x03);
            // The first content byte of a BIT STRING counts its unused bits and is not part of the
            // key.
            pos++; // unused bits
            ReadHeader(der, ref pos, 0x30);
            byte[] modulus = ReadInteger(der, ref pos);
            byte[] exponent = ReadInteger(der, ref pos);
            return new RSAParameters { Modulus = modulus, Exponent = exponent };
        }

        private static byte[] ReadInteger(byte[] der, ref int pos)
        {
            int length = ReadHeader(der, ref pos, 0x02);
            int start = pos;
            // pos moves past the whole INTEGER before trimming, so the next read starts at the
            // right byte.
            pos += length;
            // A DER INTEGER is signed, so a modulus with its top bit set carries a leading 0x00; a
            // 257-byte value becomes 256 bytes. At least one byte is always kept.
            while (length > 1 && der[start] == 0)
            {
                start++;
                length--;
            }
            byte[] value = new byte[length];
            Buffer.BlockCopy(der, start, value, 0, length);
            return value;
        }

        private static int ReadHeader(byte[] der, ref int pos, byte tag)
        {
            if (der[pos++] != tag)
            {
                throw new CryptographicException("Not an X.509 RSA public key.");
            }
            int length = der[pos++];
            // In long form the low 7 bits count the length bytes that follow: 0x82 0x01 0x0F gives
            // 0x010F = 271.
            if ((length & 0x80) != 0)
            {
                int count = length & 0x7F;
                length = 0;
                for (int i = 0; i < count; i++)
                {
                    length = (length << 8) | der[pos++];
                }
            }
            return length;
        }
    }
}
