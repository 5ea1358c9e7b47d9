/*
 * Serves this server's RSA public key to a caller, DES-encrypted under a key built from the
 * channel customer number and the current date. On a type "pub" request with no saved public key
 * file, it creates an RSA key pair. Both halves are converted from the .NET XML form into Base64
 * DER: X.509 SubjectPublicKeyInfo for the public key and PKCS#8 for the private key, each saved to
 * a file. Later requests read the saved public key instead. Every reply is raw bytes with a
 * six-character head: "000000" before the encrypted key, "111111" before an error text.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

using Org.BouncyCastle.Crypto;

using Org.BouncyCastle.Security;

using Org.BouncyCastle.Crypto.Parameters;

using Org.BouncyCastle.Math;



using System.Xml;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Pkcs;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.X509;
using System.Configuration;

namespace ServerDemo
{
    public class mypubkey : System.Web.UI.Page
    {
        private static COSystemLib.Ado.SystemOperationLog dbOperationLog = new COSystemLib.Ado.SystemOperationLog();

        protected void Page_Load(object sender, EventArgs e)
        {

            // The 2048-byte buffer is only a placeholder; every path below replaces it before
            // writing.
            Byte[] byteReturen = new Byte[2048];

            try
            {
                string type = Request.Params["type"];
                string strRSAPublicString = "";
                string strRSAPrivateBase64 = "";

                // Only the exact value "pub" is served; a missing or different type gets the
                // "111111" error reply.
                if (type != null && type == "pub")
                {
                    // The public key file alone decides whether a pair is generated. If it is
                    // missing, both files are rewritten with a new pair, and the private key file
                    // is never read here.
                    if (!File.Exists("D:\\PublicKey.txt"))
                    {
                        RSACryptoServiceProvider key = new RSACryptoServiceProvider();

                        // false exports only Modulus and Exponent; the true call below adds the
                        // private CRT parts that RSAPrivateKeyDotNet2Java reads.
                        strRSAPublicString = RSAPublicKeyDotNet2Java(key.ToXmlString(false));

                        //生成私钥文件
                        strRSAPrivateBase64 = RSAPrivateKeyDotNet2Java(key.ToXmlString(true));

                        StreamWriter writer = new StreamWriter("D:\\PrivateKey.txt");                      
                        try
                        {
                            writer.WriteLine(strRSAPrivateBase64);
                        }
                        finally
                        {
                            if (writer != null)
                                ((IDisposable)writer).Dispose();
                        }

                
                        //生成公钥文件
                        StreamWriter writer1 = new StreamWriter("D:\\PublicKey.txt");
                 
                        try
                        {
                            writer1.WriteLine(strRSAPublicString);
                        }
                        finally
                        {
                            if (writer1 != null)
                                ((IDisposable)writer1).Dispose();
                        }
                    }
                    else {
                        string filename = "D:\\PublicKey.txt";
                        string txtfile = "";
                        string temp = "";
                        StreamReader sr = new StreamReader(filename);
                        try
                        {
                            // ReadLine drops the line break added by WriteLine, so joining the
                            // lines restores the single Base64 string.
                            while ((temp = sr.ReadLine()) != null)
                            {
                                txtfile += temp;
                            }
                        }
                        finally
                        {
                            if (sr != null)
                                ((IDisposable)sr).Dispose();
                        }

                        strRSAPublicString = txtfile;
                    }

                    string chanlCustNo = System.Configuration.ConfigurationSettings.AppSettings["ChanlCustNo"];

                    // Same derivation as in exchangePubKey: the last 10 characters of the customer
                    // number plus yyMMdd give 16 hex characters, which asc2bin turns into an
                    // 8-byte DES key. The receiver must therefore decrypt on the same date.
                    string signKey = chanlCustNo.Substring(chanlCustNo.Length - 10, 10) + DateTime.Now.ToString("yyMMdd");

                    // The DER bytes of the public key are encrypted, not its Base64 text.
                    byte[] sendKey = EncryptData1(Convert.FromBase64String(strRSAPublicString), signKey);

                    byte[] head = System.Text.Encoding.UTF8.GetBytes("000000");
                    //根据合作方代码加密 后的公钥 
                    byte[] transMyKey = new byte[sendKey.Length + head.Length];

                    // The layout is the head in bytes 0 to 5 followed by the ciphertext, so a
                    // reader strips exactly six bytes.
                    head.CopyTo(transMyKey, 0);
                    sendKey.CopyTo(transMyKey, head.Length); ;
                    byteReturen = transMyKey;

                }
                else
                {
                    byte[] head = System.Text.Encoding.UTF8.GetBytes("111111");
                    byte[] error = System.Text.Encoding.UTF8.GetBytes("请求参数不正确");

                    byte[] erroCret = new byte[error.Length + head.Length];

                    head.CopyTo(erroCret, 0);
                    error.CopyTo(erroCret, head.Length); ;

                    byteReturen = erroCret;
                }

                // Written as raw bytes rather than through Response.Write, so no text encoding is
                // applied to the ciphertext.
                Response.OutputStream.Write(byteReturen, 0, byteReturen.Length);
            }
            catch (Exception ex)
            {

                // Any exception becomes "111111" followed by its message in UTF-8, including
                // config, file, Base64 and crypto errors.
                byte[] head = System.Text.Encoding.UTF8.GetBytes("111111");
                byte[] error = System.Text.Encoding.UTF8.GetBytes(ex.Message);

                byte[] erroCret = new byte[error.Length + head.Length];

                head.CopyTo(erroCret, 0);
                error.CopyTo(erroCret, head.Length); ;

                byteReturen = erroCret;

                Response.OutputStream.Write(byteReturen, 0, byteReturen.Length);
            }         
        }

        /// <summary>
        /// 将.NET中生成的Base64内容通过openssl的pubkey工具转换成Java示例中传入的publickey内容
        /// </summary>
        /// <param name="publicKey"></param>
        /// <returns></returns>
        public static string RSAPublicKeyDotNet2Java(string publicKey)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(publicKey);
            // BigInteger(1, bytes) reads the value as an unsigned big-endian magnitude; without
            // the sign 1, a modulus with its top bit set would be read as negative.
            BigInteger m = new BigInteger(1, Convert.FromBase64String(xmlDoc.DocumentElement.GetElementsByTagName("Modulus")[0].InnerText));
            BigInteger exp = new BigInteger(1, Convert.FromBase64String(xmlDoc.DocumentElement.GetElementsByTagName("Exponent")[0].InnerText));
            // false marks the parameters as a public key; the SubjectPublicKeyInfo built next
            // wraps them with the RSA algorithm identifier before DER encoding.
            RsaKeyParameters pub = new RsaKeyParameters(false, m, exp);
            SubjectPublicKeyInfo publicKeyInfo = SubjectPublicKeyInfoFactory.CreateSubjectPublicKeyInfo(pub);
            byte[] serializedPublicBytes = publicKeyInfo.ToAsn1Object().GetDerEncoded();
            return Convert.ToBase64String(serializedPublicBytes);
        }

        /// <summary>
        /// 将.NET中生成的Base64内容通过openssl的pkcs8工具转换成Java示例中传入的privatekey内容
        /// </summary>
        /// <param name="privateKey"></param>
        /// <returns></returns>
        public static string RSAPrivateKeyDotNet2Java(string privateKey)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(privateKey);
            // Each XML element maps to one CRT field: Modulus, public Exponent, private exponent
            // D, primes P and Q, DP and DQ as the exponents mod P-1 and Q-1, and InverseQ as the
            // coefficient u.
            BigInteger m = new BigInteger(1, Convert.FromBase64String(xmlDoc.DocumentElement.GetElementsByTagName("Modulus")[0].InnerText));
            BigInteger exp = new BigInteger(1, Convert.FromBase64String(xmlDoc.DocumentElement.GetElementsByTagName("Exponent")[0].InnerText));
            BigInteger d = new BigInteger(1, Convert.FromBase64String(xmlDoc.DocumentElement.GetElementsByTagName("D")[0].InnerText));
            BigInteger p = new BigInteger(1, Convert.FromBase64String(xmlDoc.DocumentElement.GetElementsByTagName("P")[0].InnerText));
            BigInteger q = new BigInteger(1, Convert.FromBase64String(xmlDoc.DocumentElement.GetElementsByTagName("Q")[0].InnerText));
            BigInteger dp = new BigInteger(1, Convert.FromBase64String(xmlDoc.DocumentElement.GetElementsByTagName("DP")[0].InnerText));
            BigInteger dq = new BigInteger(1, Convert.FromBase64String(xmlDoc.DocumentElement.GetElementsByTagName("DQ")[0].InnerText));
            BigInteger u = new BigInteger(1, Convert.FromBase64String(xmlDoc.DocumentElement.GetElementsByTagName("InverseQ")[0].InnerText));
            RsaPrivateCrtKeyParameters privateKeyParam = new RsaPrivateCrtKeyParameters(m, exp, d, p, q, dp, dq, u);
            // The factory wraps the key in a PKCS#8 PrivateKeyInfo structure, which is then
            // encoded and returned as Base64.
            PrivateKeyInfo privateKeyInfo = PrivateKeyInfoFactory.CreatePrivateKeyInfo(privateKeyParam);
            byte[] serializedPrivateBytes = privateKeyInfo.ToAsn1Object().GetEncoded();
            return Convert.ToBase64String(serializedPrivateBytes);
        }

        //加密   
        public static byte[] EncryptData(byte[] b_input, string key)
        {
            //创建TripleDES对象    
            TripleDESCryptoServiceProvider des = new TripleDESCryptoServiceProvider();
            //TripleDES的算法的运算模式,表示加密算法按照分组(64位)为单位来处理数据，每个分组之间独立加密    
            des.Mode = CipherMode.ECB;

            byte[] keyBuffer = asc2bin(key);

            MemoryStream ms = new MemoryStream();

            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();

            // The 16-byte MD5 hash of the decoded key bytes is the TripleDES key, so any length of
            // hex key text yields a valid two-key size.
            byte[] md516 = md5.ComputeHash(keyBuffer);

            CryptoStream cs = new CryptoStream(ms, des.CreateEncryptor(md516, md516), CryptoStreamMode.Write);
            //加密    
            cs.Write(b_input, 0, b_input.Length);
            // cs.Close flushes the padded final block into ms before ToArray reads it.
            cs.Close();
            return ms.ToArray();

        }


        //解密   
        public static byte[] DecryptData(byte[] b_input, string key)
        {
            //创建TripleDES对象    
            TripleDESCryptoServiceProvider des = new TripleDESCryptoServiceProvider();
            //TripleDES的算法的运算模式,表示加密算法按照分组(64位)为单位来处理数据，每个分组之间独立加密    
            des.Mode = CipherMode.ECB;

            byte[] keyBuffer = asc2bin(key);

            MemoryStream ms = new MemoryStream();

            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();

            // Uses the same hash derivation as EncryptData, which a round trip needs.
            byte[] md516 = md5.ComputeHash(keyBuffer);

            CryptoStream cs = new CryptoStream(ms, des.CreateDecryptor(md516, md516), CryptoStreamMode.Write);

            cs.Write(b_input, 0, b_input.Length);
            // FlushFinalBlock emits the last block and removes its padding before ms is read.
            cs.FlushFinalBlock();
            return ms.ToArray();

        }

        //des加密
        public static byte[] EncryptData1(byte[] b_input, string key)
        {
            // Single DES with the 8-byte asc2bin key, identical to EncryptData1 in exchangePubKey;
            // Page_Load produces its encrypted reply here.
            DESCryptoServiceProvider des = new DESCryptoServiceProvider();
            //DES的算法的运算模式,表示加密算法按照分组(64位)为单位来处理数据，每个分组之间独立加密    
            des.Mode = CipherMode.ECB;

            byte[] keyBuffer = asc2bin(key);

            MemoryStream ms = new MemoryStream();


            CryptoStream cs = new CryptoStream(ms, des.CreateEncryptor(keyBuffer, keyBuffer), CryptoStreamMode.Write);
            //加密    
            cs.Write(b_input, 0, b_input.Length);
            cs.Close();
            return ms.ToArray();

        }

        //des解密
        public static byte[] DecryptData1(byte[] b_input, string key)
        {
            // Counterpart of EncryptData1 with the same key bytes; FlushFinalBlock below is what
            // emits the last block.
            DESCryptoServiceProvider des = new DESCryptoServiceProvider();
            //DES的算法的运算模式,表示加密算法按照分组(64位)为单位来处理数据，每个分组之间独立加密    
            des.Mode = CipherMode.ECB;

            byte[] keyBuffer = asc2bin(key);

            MemoryStream ms = new MemoryStream();

            CryptoStream cs = new CryptoStream(ms, des.CreateDecryptor(keyBuffer, keyBuffer), CryptoStreamMode.Write);

            cs.Write(b_input, 0, b_input.Length);
            cs.FlushFinalBlock();
            return ms.ToArray();

        }

        /// <summary>
        /// Same hex conversion as in exchangePubKey. Example "FF": each 'F' (0x46) minus 7 gives
        /// 0x3F, both low nibbles are 0xF, and the result is 0xFF.
        /// </summary>
        public static byte[] asc2bin(string hexString)
        {
            byte[] bv = System.Text.Encoding.UTF8.GetBytes(hexString);
            var outArr = new byte[bv.Length / 2];
            for (int i = 0; i < outArr.Length; i++)
            {
                bv[i * 2] = (byte)(bv[i * 2] - (bv[i * 2] > 0x39 ? 0x07 : 0));
                bv[i * 2 + 1] = (byte)(bv[i * 2 + 1] - (bv[i * 2 + 1] > 0x39 ? 0x07 : 0));
                outArr[i] = (byte)(bv[i * 2] << 4 & 0xF0 | bv[i * 2 + 1] & 0xF);
            }
            return outArr;
        }
    }
}
