/*
 * Fetches a key from a configured key-exchange URL and stores it on disk, and also offers a
 * handler that starts a batch send. ExchangeKey posts the channel customer number and a type. It
 * then drops the six-byte head of the reply and DES-decrypts the rest with a key built from the
 * customer number and today's date. The result is written in Base64 to a file chosen by type.
 * Exchange1 asks for "des" and Exchange2 for "pub". asc2bin turns hex key text into the raw key
 * bytes that both DES helpers use.
 */
using System;

using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;

using System.Configuration;


namespace ServerDemo
{
    public partial class exchangePubKey : System.Web.UI.Page
    {
         /// <summary>
         /// Static, so every request to this page shares one log instance.
         /// </summary>
         private static COSystemLib.Ado.SystemOperationLog dbOperationLog = new COSystemLib.Ado.SystemOperationLog();
        protected void Page_Load(object sender, EventArgs e)
        {

        }

        protected void Exchange1(object sender, EventArgs e)
        {

            ExchangeKey("1");

        }

        protected void Exchange2(object sender, EventArgs e)
        {

            ExchangeKey("2");
        }

        protected void MulSend(object sender, EventArgs e)
        {

            WyglClass.Charge.ChargeRemittingBank bank = new WyglClass.Charge.ChargeRemittingBank();
            // int.Parse throws FormatException if the count box does not hold a whole number, and
            // in that case the text below is not replaced.
            bank.AgentPaymentMul(TextSend.Text,int.Parse(TextSendCount.Text));

            TextSend.Text = "发送完成";
        }



        //des加密
        public static byte[] EncryptData1(byte[] b_input, string key)
        {
            DESCryptoServiceProvider des = new DESCryptoServiceProvider();
            //DES的算法的运算模式,表示加密算法按照分组(64位)为单位来处理数据，每个分组之间独立加密    
            des.Mode = CipherMode.ECB;

            byte[] keyBuffer = asc2bin(key);

            MemoryStream ms = new MemoryStream();


            // cs.Close flushes the final padded block into ms before ToArray reads it. The key
            // bytes are also passed as the IV, which ECB mode does not use.
            CryptoStream cs = new CryptoStream(ms, des.CreateEncryptor(keyBuffer, keyBuffer), CryptoStreamMode.Write);
            //加密    
            cs.Write(b_input, 0, b_input.Length);
            cs.Close();
            return ms.ToArray();

        }

        /// <summary>
        /// Converts pairs of hex characters into bytes. Each character above '9' has 7 subtracted,
        /// so 'A' (0x41) becomes 0x3A, whose low nibble is 0xA. Example "1A": 0x31 and 0x41 become
        /// 0x31 and 0x3A, giving 0x10 | 0xA = 0x1A. An odd trailing character is ignored because
        /// the output length is Length / 2.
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

        //des解密
        public static byte[] DecryptData1(byte[] b_input, string key)
        {
            DESCryptoServiceProvider des = new DESCryptoServiceProvider();
            //DES的算法的运算模式,表示加密算法按照分组(64位)为单位来处理数据，每个分组之间独立加密    
            des.Mode = CipherMode.ECB;

            byte[] keyBuffer = asc2bin(key);

            MemoryStream ms = new MemoryStream();

            CryptoStream cs = new CryptoStream(ms, des.CreateDecryptor(keyBuffer, keyBuffer), CryptoStreamMode.Write);

            cs.Write(b_input, 0, b_input.Length);
            // FlushFinalBlock decrypts the last block and strips its padding; without it the final
            // plaintext bytes would never reach ms. Input with invalid padding throws
            // CryptographicException here.
            cs.FlushFinalBlock();
            return ms.ToArray();

        }

        //流形式操作
        public void ExchangeKey(string type)
        {

            byte[] data = new byte[4096];

            string myUrl = System.Configuration.ConfigurationSettings.AppSettings["KeyExchangeUrl"];

            string chanlCustNo = System.Configuration.ConfigurationSettings.AppSettings["ChanlCustNo"];

            // Type "1" requests "des"; any other value requests "pub".
            string dataPars = string.Format("chanl_cust_no={0}&type={1}", chanlCustNo, type == "1" ? "des" : "pub");

            dbOperationLog.add(string.Format("建行秘钥交换传值：{0}", dataPars));

            string result = "";

            myUrl = myUrl + "?" + dataPars;

            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(myUrl);

            // The parameters travel in the query string, so the POST body is empty.
            byte[] bPostData = Encoding.UTF8.GetBytes("");

            // Set HTTP operation data and headers
            request.Method = "POST";
            request.ContentLength = bPostData.Length;
            using (Stream os = request.GetRequestStream())
            {
                os.Write(bPostData, 0, bPostData.Length);
            }
            HttpWebResponse response = (HttpWebResponse)request.GetResponse();
            if (response.StatusCode != HttpStatusCode.OK)
            {
                result = string.Format("POST failed. Received HTTP {0}",
                                                                response.StatusCode);
            }
            else
            {

                Stream stream = response.GetResponseStream();
                MemoryStream stream2 = new MemoryStream();
                int length = 0;
                while ((length = stream.Read(data, 0, 4096)) > 0)
                {
                    stream2.Write(data, 0, length);
                }

                // The first six bytes of the reply are a head, the same length as the head
                // mypubkey writes before its payload. A reply shorter than six bytes makes this
                // size negative and throws.
                byte[] res = new byte[stream2.Length - 6];

                Array.Copy(stream2.ToArray(), 6, res, 0, stream2.Length - 6);
                

                stream.Close();

                // The last 10 characters of the customer number plus yyMMdd give 16 hex
                // characters, which asc2bin turns into an 8-byte DES key. A reply encrypted under
                // another day's date therefore will not decrypt correctly. A customer number
                // shorter than 10 characters makes Substring throw.
                string signKey = chanlCustNo.Substring(chanlCustNo.Length - 10, 10) + DateTime.Now.ToString("yyMMdd");

                byte[] QueryKey = DecryptData1(res, signKey);

                dbOperationLog.add(string.Format("建行秘钥交换解密值长度：{0}", QueryKey.Length));

                // StreamWriter overwrites an existing file, so each exchange replaces the key
                // stored earlier for that type.
                if (type == "1")
                {

                    StreamWriter writer = new StreamWriter("D:\\DesKey.txt");                    
                    try
                    {
                        writer.WriteLine(Convert.ToBase64String(QueryKey));
                    }
                    finally
                    {
                        if (writer != null)
                            ((IDisposable)writer).Dispose();
                    }
                }

                else
                {
                    StreamWriter writer1 = new StreamWriter("D:\\OtherPublicKey.txt");                  
                    try
                    {
                        writer1.WriteLine(Convert.ToBase64String(QueryKey));
                    }
                    finally
                    {
                        if (writer1 != null)
                            ((IDisposable)writer1).Dispose();
                    }
                }

               
            }

            response.Close();
        }
    }
}
