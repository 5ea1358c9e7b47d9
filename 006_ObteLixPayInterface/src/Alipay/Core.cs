/*
 * Helpers shared by the Alipay request and notify code. FilterPara drops the sign fields and empty
 * values, and CreateLinkString joins what remains as key=value pairs. RSAFromPkcs8 signs or
 * verifies that text through BouncyCastle and decrypts block-wise RSA ciphertext. GetResponseTxt
 * makes the HTTP call that Notify uses to confirm a notify_id.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Encodings;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Security;

namespace ObteLix.PayInterface.Alipay
{
    /// <summary>
    /// 支付宝接口公用函数：参数过滤、拼接、签名与通知校验请求
    /// </summary>
    public class Core
    {
        /// <summary>
        /// 除去数组中的空值和签名参数
        /// </summary>
        public static Dictionary<string, string> FilterPara(IDictionary<string, string> dicArrayPre)
        {
            Dictionary<string, string> dicArray = new Dictionary<string, string>();
            foreach (KeyValuePair<string, string> temp in dicArrayPre)
            {
                // Keys are compared lower-cased, so "Sign" or "SIGN_TYPE" are dropped as well;
                // entries with null or empty values never reach the string to sign.
                if (temp.Key.ToLower() != "sign" && temp.Key.ToLower() != "sign_type" && !string.IsNullOrEmpty(temp.Value))
                {
                    dicArray.Add(temp.Key, temp.Value);
                }
            }
            return dicArray;
        }

        /// <summary>
        /// 把数组所有元素按参数名排序，按照“参数=参数值”的模式用“&amp;”字符拼接成字符串
        /// </summary>
        public static string CreateLinkString(IDictionary<string, string> dicArray, bool isSort)
        {
            IEnumerable<KeyValuePair<string, string>> pairs = dicArray;
            if (isSort)
            {
                // Ordinal order sorts by character code, so uppercase names come before lowercase
                // ones: "Z" precedes "a". Without sorting, the dictionary's own enumeration order
                // is kept, which Notify relies on for its fixed notify order.
                pairs = new SortedDictionary<string, string>(dicArray, StringComparer.Ordinal);
            }
            StringBuilder prestr = new StringBuilder();
            foreach (KeyValuePair<string, string> temp in pairs)
            {
                prestr.Append(temp.Key + "=" + temp.Value + "&");
            }
            if (prestr.Length > 0)
            {
                // Removes the trailing "&", so {a=1, b=2} yields "a=1&b=2"; with no entries the
                // result is an empty string.
                prestr.Remove(prestr.Length - 1, 1);
            }
            return prestr.ToString();
        }

        /// <summary>
        /// 向支付宝询问通知是否由其发出，返回其应答（“true”或其他）
        /// </summary>
        public static string GetResponseTxt(string veryfy_url, int timeout)
        {
            try
            {
                HttpWebRequest myReq = (HttpWebRequest)WebRequest.Create(veryfy_url);
                myReq.Timeout = timeout;
                using (HttpWebResponse response = (HttpWebResponse)myReq.GetResponse())
                using (StreamReader sr = new StreamReader(response.GetResponseStream(), Encoding.Default))
                {
                    return sr.ReadToEnd();
                }
            }
            catch (Exception exp)
            {
                // Any failure becomes reply text instead of an exception. Callers accept only the
                // exact reply "true", so this text counts as not verified.
                return "错误：" + exp.Message;
            }
        }
    }

    /// <summary>
    /// RSA签名、验签与解密（PKCS#8私钥、X.509公钥，均为base64）
    /// </summary>
    public class RSAFromPkcs8
    {
        public static string sign(string content, string privateKey, string input_charset)
        {
            // SHA1 with RSA over the content bytes in the given charset; the private key is base64
            // PKCS#8 and the signature is returned as base64.
            ISigner signer = SignerUtilities.GetSigner("SHA1withRSA");
            signer.Init(true, PrivateKeyFactory.CreateKey(Convert.FromBase64String(privateKey)));
            byte[] data = Encoding.GetEncoding(input_charset).GetBytes(content);
            signer.BlockUpdate(data, 0, data.Length);
            return Convert.ToBase64String(signer.GenerateSignature());
        }

        public static bool verify(string content, string signedString, string publicKey, string input_charset)
        {
            try
            {
                ISigner signer = SignerUtilities.GetSigner("SHA1withRSA");
                signer.Init(false, PublicKeyFactory.CreateKey(Convert.FromBase64String(publicKey)));
                byte[] data = Encoding.GetEncoding(input_charset).GetBytes(content);
                signer.BlockUpdate(data, 0, data.Length);
                return signer.VerifySignature(Convert.FromBase64String(signedString));
            }
            catch (Exception)
            {
                // Bad base64, a wrong key or a malformed signature all give false instead of
                // throwing.
                return false;
            }
        }

        /// <summary>
        /// 按密钥长度分段解密base64密文
        /// </summary>
        public static string decryptData(string resData, string privateKey, string input_charset)
        {
            IAsymmetricBlockCipher cipher = new Pkcs1Encoding(new RsaEngine());
            cipher.Init(false, PrivateKeyFactory.CreateKey(Convert.FromBase64String(privateKey)));
            byte[] data = Convert.FromBase64String(resData);
            // When decrypting, the input block is the key's modulus size, for example 128 bytes
            // for a 1024-bit key. So 256 ciphertext bytes decrypt as two blocks, and their plain
            // parts are joined before decoding.
            int blockSize = cipher.GetInputBlockSize();
            MemoryStream plain = new MemoryStream();
            for (int offset = 0; offset < data.Length; offset += blockSize)
            {
                byte[] block = cipher.ProcessBlock(data, offset, Math.Min(blockSize, data.Length - offset));
                plain.Write(block, 0, block.Length);
            }
            return Encoding.GetEncoding(input_charset).GetString(plain.ToArray());
        }
    }
}
