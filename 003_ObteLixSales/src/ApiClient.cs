/*
 * Builds signed requests for an API gateway, sends them, and can check the signature on the
 * gateway's reply. A caller adds its own fields with AddField and then calls executeRQ or
 * doUpload. Each of these puts the app id, the API name, the fixed format, version and sign type,
 * a fresh timestamp and the caller's fields into the shared parameters dictionary. It then joins
 * them sorted by key, signs the result with the private key, adds apigw_sign, URL-escapes every
 * value, drops apigw_apiname and sends the request. To check the reply, apigw_rspdata is rebuilt
 * as text with ParseJson and verified against pub.cer in PubKeyDir, and the outcome is kept in
 * checkValid. Entries stay in parameters after a call, so ClearField must run before the next
 * request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.IO;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace ObteLix.Sales
{
    /// <summary>
    /// An instance carries one request at a time: parameters and request_fields keep growing until
    /// ClearField, and checkValid holds the outcome of the most recent verification.
    /// </summary>
    class ApiClient
    {
        //加签私钥路径
        private String priKey = null;
        //验签公钥路径（此公钥由网关管理员提供）
        private String pubKeyDir = null;
        //参数Map
        private Dictionary<String, String> parameters;
        //检查返回是否验签，默认打开
        private bool checkValid = true;
        //API返回的格式，包含json和xml两种格式
        private String apigw_format = "json";
        //API版本
        private String apigw_version = "1.0";
        //暂只支持RSA方式验签
        private String apigw_signtype = "RSA";
        //调用API发起时的系统时间，格式：“yyyy-MM-dd HH:mm:ss”
        private String apigw_timestamp = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        //请求域
        private Dictionary<String, String> request_fields;
        //检查返回是否验签，默认打开
        public bool CheckValid
        {
            get
            {
                // checkValid starts true and only doUpload, or executeRQ with checkSign set,
                // changes it, so it reads true until a verification has run.
                return checkValid;
            }
        }
        //加签私钥路径
        public String PriKey
        {
            //设置加签私钥路径，提供接口维护者
            set
            {
                priKey = value;
            }
            //获取设置加签私钥路径，提供接口维护者
            get
            {
                return priKey;
            }
        }
        //验签公钥路径（此公钥由网关管理员提供）
        public String PubKeyDir
        {
            //设置验签公钥路径，提供接口维护者
            set
            {
                pubKeyDir = value;
            }
            //获取设置验签公钥路径，提供接口维护者
            get
            {
                return pubKeyDir;
            }
        }
        /**
         * 构造方法，将初始化好的参数Map
         */
        public ApiClient()
        {
            parameters = new Dictionary<string, string>();
            request_fields = new Dictionary<string, string>();

        }
        /**
	 * 构造方法，将初始化好的参数Map
	 * @param priKey 加签私钥路径
	 * @param pubKeyDir 验签公钥路径（此公钥由网关管理员提供）
	 */
        public ApiClient(String priKey, String pubKeyDir)
        {
            // Both paths are used as given: PriKey goes straight to RSAFromPkcs8.sign, and
            // PubKeyDir has "\\pub.cer" appended when a certificate is loaded.
            this.PriKey = priKey;
            this.PubKeyDir = pubKeyDir;

            parameters = new Dictionary<string, string>();
            request_fields = new Dictionary<string, string>();
        }
        /**
         * 模拟方法域
         * @param key
         * @param value
         */
        public void AddField(String key, String value)
        {
            // Dictionary.Add throws ArgumentException on a repeated key, so each field name can be
            // added once until ClearField; a field named like a gateway parameter, such as
            // apigw_format, makes fillRequestParameters throw.
            request_fields.Add(key, value);
        }
        /**
         * 请求清空
         */
        public void ClearField()
        {
            // Both dictionaries must be emptied because executeRQ and doUpload leave the gateway
            // parameters, the signature and the escaped values in parameters; otherwise the next
            // call's Add of apigw_appid throws.
            request_fields.Clear();
            parameters.Clear();
        }
        /**
         * 模拟请求做请求处理
         * @param url
         * @param postDataStr
         * @return
         */
        private HttpWebResponse doPost(String url, String postDataStr)
        {
            // Posts the sorted, escaped parameter string as a form body over HTTP/1.0 and returns
            // the response unread; executeRQ reads and closes its stream.
            HttpWebRequest httpRequest = (HttpWebRequest)HttpWebRequest.Create(url);
            httpRequest.ProtocolVersion = HttpVersion.Version10;
            httpRequest.Method = "POST";
            httpRequest.ContentType = "application/x-www-form-urlencoded";
            Stream streamRequest = httpRequest.GetRequestStream();
            StreamWriter swRequest = new StreamWriter(streamRequest);
            swRequest.Write(postDataStr, 0, httpRequest.ContentLength);
            swRequest.Close();
            HttpWebResponse webResponse = (HttpWebResponse)httpRequest.GetResponse();
            return webResponse;
        }
        /**
         * 文件上传
         * @param url
         * @param path
         * @return
         */
        private String httpUploadFile(String url, String path)
        {
            // Sends the file's raw bytes as a text/plain body, while the signed parameters travel
            // in the query string that doUpload builds into the url.
            HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(url);
            webRequest.ContentType = "text/plain";
            webRequest.Method = "POST";

            byte[] bArr;
            int size;
            int numBytesToRead;

            using (Stream newStream = webRequest.GetRequestStream())
            {
                bArr = new byte[1024];
                size = 0;
                numBytesToRead = 0;
                using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read))
                {
                    // Copies the file in 1024-byte chunks until Read returns 0, and totals the
                    // bytes only for the log line.
                    while ((size = fs.Read(bArr, 0, bArr.Length)) != 0)
                    {
                        newStream.Write(bArr, 0, size);
                        numBytesToRead += size;
                    }
                    fs.Close();
                    Console.WriteLine("已发送文件长度：" + numBytesToRead + "字节");

                }
                newStream.Close();
            }
            HttpWebResponse webResponse2 = (HttpWebResponse)webRequest.GetResponse();

            // The whole reply is read as UTF-8 text and returned for doUpload to parse as JSON.
            using (StreamReader reader2 = new StreamReader(webResponse2.GetResponseStream(), System.Text.Encoding.UTF8))
            {
                string responseStr = reader2.ReadToEnd();
                reader2.Close();
                return responseStr;
            }
        }
        /**
         * 文件下载
         * @param url
         * @param path
         * @return
         */
        private String httpDownloadFile(String url, String path)
        {
            // Writes nothing over an existing path: it returns null without sending a request, and
            // otherwise copies the response body to the new file in 1024-byte chunks and returns
            // the path.
            FileInfo finfo = new FileInfo(path);
            if (finfo.Exists)
            {
                Console.WriteLine("文件已存在,请检查路径:" + path);
                return null;
            }
            HttpWebRequest webRequest = WebRequest.Create(url) as HttpWebRequest;
            webRequest.Method = "POST";
            webRequest.ContentType = "text/plain";
            HttpWebResponse webResponse = webRequest.GetResponse() as HttpWebResponse;
            Stream s = webResponse.GetResponseStream();
            FileStream fs = finfo.OpenWrite();
            byte[] buffer = new byte[1024];
            int size = s.Read(buffer, 0, buffer.Length);
            while (size > 0)
            {
                fs.Write(buffer, 0, size);
                size = s.Read(buffer, 0, buffer.Length);
            }
            fs.Close();
            s.Close();
            return path;

        }
        /**
         * 文件上传
         * @param filepath
         * @param apiUrl
         * @param apigw_apiname
         * @param apigw_appid
         * @return
         * @throws Exception
         */
        public String doUpload(String filepath, String apiUrl, String apigw_apiname, String apigw_appid)
        {
            parameters.Add("apigw_appid", apigw_appid);
            parameters.Add("apigw_apiname", apigw_apiname);
            fillRequestParameters();
            // The file is checked only after the parameters are filled, so a missing file returns
            // null with parameters already populated, and ClearField is needed before trying
            // again.
            FileInfo finfo = new FileInfo(filepath);
            if (!finfo.Exists)
            {
                Console.WriteLine("文件不存在,请检查路径:" + filepath);
                return null;
            }
            parameters.Add("apigw_upload_file_name", finfo.Name);
            // The whole file is read into one array sized by its length. Its signature is added as
            // apigw_upload_file_sign before the main signing, so apigw_sign covers it too.
            FileStream fs = finfo.OpenRead();
            long llen = fs.Length;
            Byte[] dataArray = new Byte[llen];
            fs.Read(dataArray, 0, dataArray.Length);
            fs.Close();
            String filesign = RSAFromPkcs8.sign(dataArray, this.PriKey);
            parameters.Add("apigw_upload_file_sign", filesign);

            // The string that gets signed uses the raw, unescaped values, including apigw_apiname;
            // for example appid A, apiname B and a field x=1 give
            // "apigw_apiname=B&apigw_appid=A&x=1".
            String urlstr = getSortedString(parameters);
            Console.WriteLine("参与签名的数据：" + urlstr);
            String sign = RSAFromPkcs8.sign(urlstr, this.PriKey);
            parameters.Add("apigw_sign", sign);
            // Escaping happens after signing, so the signature value itself is escaped as well.
            // apigw_apiname is removed because it goes into the URL path instead of the query.
            urlEncode();
            parameters.Remove("apigw_apiname");
            urlstr = getSortedString(parameters);
            // Two getApiUrl calls build base/upload/apiname, for example "gw" gives "gw/upload"
            // and then "gw/upload/B", before the query string is appended.
            apiUrl = getApiUrl(apiUrl, "upload");
            apiUrl = getApiUrl(apiUrl, apigw_apiname);
            apiUrl = apiUrl + "?" + urlstr;
            Console.WriteLine("请求URL为：" + apiUrl);
            Console.WriteLine("开始上传文件...");
            String rs = httpUploadFile(apiUrl, filepath);
            // The reply must parse as a JSON object. Unlike executeRQ, a failed or impossible
            // verification here is only logged, and the raw reply is returned in every case.
            JObject jb = (JObject)JObject.Parse(rs);
            String apigw_sign = (String)jb["apigw_sign"];
            if (this.PubKeyDir == null)
            {
                checkValid = false;
                Console.WriteLine("验签失败");
            }
            else if (apigw_sign == null)
            {
                checkValid = false;
                Console.WriteLine("验签失败");
            }
            else
            {
                // apigw_rspdata is turned back into text with ParseJson, and that text is checked
                // against apigw_sign using the certificate's public key in XML form.
                JObject rspdata = (JObject)jb["apigw_rspdata"];
                String rspdataStr = ParseJson(rspdata);
                Console.WriteLine("收到回复信息.apigw_rspdata字段为:" + rspdataStr);
                Console.WriteLine("针对apigw_rspdata字段开始验签...");
                X509Certificate2 cert = new X509Certificate2(this.PubKeyDir + "\\pub.cer");
                
                checkValid = RSAFromPkcs8.verifyXML(rspdataStr, apigw_sign, cert.PublicKey.Key.ToXmlString(false));
                if (checkValid)
                    Console.WriteLine("验签通过");
                else
                    Console.WriteLine("验签失败");
            }
            return rs;

        }

        /**
         * 执行请求
         * @param apiUrl
         * @param apigw_apiname
         * @param apigw_appid
         * @param checkSign 针对返回是否进行验签的标志
         * @return
         * @throws Exception
         */
        public String executeRQ(String apiUrl, String apigw_apiname, String apigw_appid, Boolean checkSign)
        {
            // Follows the same add, fill, sort, sign, escape and remove sequence as doUpload, but
            // sends the parameters as a POST body to apiUrl/apiname.
            parameters.Add("apigw_appid", apigw_appid);
            parameters.Add("apigw_apiname", apigw_apiname);
            //准备要请求的数据信息
            fillRequestParameters();
            String urlstr = getSortedString(parameters);
            //针对加签信息进行加签
            String sign = RSAFromPkcs8.sign(urlstr, this.PriKey);
            parameters.Add("apigw_sign", sign);
            urlEncode();
            parameters.Remove("apigw_apiname");
            urlstr = getSortedString(parameters);
            //开始请求
            HttpWebResponse webResponse = doPost(getApiUrl(apiUrl, apigw_apiname), urlstr);
            Stream streamResponse = webResponse.GetResponseStream();
            StreamReader srReadStream = new StreamReader(streamResponse, Encoding.GetEncoding("utf-8"));
            //获取返回数据
            String responseStr = srReadStream.ReadToEnd();

            srReadStream.Close();
            streamResponse.Close();

            //针对返回数据进行验签
            if (checkSign)
            {

                //解析返回数据
                JObject jb = JObject.Parse(responseStr);
                String apigw_sign = (String)jb["apigw_sign"];
                // With checkSign set, a null PubKeyDir, a missing apigw_sign or a failed check
                // sets checkValid false and throws. With checkSign false the reply is returned
                // unchecked and checkValid keeps its old value.
                if (this.PubKeyDir == null)
                {
                    checkValid = false;
                    throw new Exception("验签失败");
                }
                else if (apigw_sign == null)
                {
                    checkValid = false;
                    throw new Exception("验签失败");
                }
                else
                {
                    //获取返回数据
                    JObject rspdata = (JObject)jb["apigw_rspdata"];
                    String rspdataStr = ParseJson(rspdata);
                    X509Certificate2 cert = new X509Certificate2(this.PubKeyDir + "\\pub.cer");

                    checkValid = RSAFromPkcs8.verifyXML(rspdataStr, apigw_sign, cert.PublicKey.Key.ToXmlString(false));

                    if (!checkValid)
                    {
                        throw new Exception("验签失败");
                    }
                }
            }
            return responseStr;
        }
        /**
         * 文件验签
         * @param finfo
         * @return
         */
        private Boolean doVerifyFile(FileInfo finfo)
        {
            // Expects a header line "signStr\tsignature\tlength" ending in '\n', followed by the
            // signed data. It verifies the next length bytes against the signature and returns
            // false when no newline appears in the first 1024 bytes, when length is negative, or
            // after a logged IOException.
            Boolean checkFileValid = false;
            FileStream fs = finfo.OpenRead();
            try
            {
                Byte[] buffer = new Byte[1024];
                int len = fs.Read(buffer, 0, buffer.Length);
                if (len > 0)
                {
                    String rspHeadStr = null;
                    int i = 0;
                    for (; i < len; i++)
                    {
                        if (buffer[i] == '\n')
                        {
                            // The header is the text before the first '\n', not counting it.
                            rspHeadStr = new String(Encoding.Default.GetChars(buffer), 0, i);
                            break;
                        }
                    }
                    if (rspHeadStr != null)
                    {
                        String[] headAttrs = rspHeadStr.Split('\t');
                        String signStr = headAttrs[0];
                        String signature = headAttrs[1];
                        int length = int.Parse(headAttrs[2]);
                        if (length >= 0)
                        {
                            //不能直接读到结尾
                            Byte[] verifyBuffer = new Byte[length];
                            // Bytes already read after the newline start the data buffer, and the
                            // loop reads the rest; for example, a newline at i=49 with len=1024
                            // and length=2000 copies 974 bytes and then reads the remaining 1026.
                            Array.ConstrainedCopy(buffer, i + 1, verifyBuffer, 0, len - i - 1);
                            int verifyLen = len - i - 1;
                            int remainLen = length - verifyLen;
                            int numBytesToRead = 0;
                            while (remainLen > 0 && (numBytesToRead = fs.Read(verifyBuffer, verifyLen, remainLen)) > 0)
                            {
                                verifyLen += numBytesToRead;
                                remainLen -= numBytesToRead;
                            }
                            X509Certificate2 cert = new X509Certificate2(this.PubKeyDir + "\\pub.cer");
                            checkFileValid = RSAFromPkcs8.verifyXML(Encoding.Default.GetString(verifyBuffer), signature, cert.PublicKey.Key.ToXmlString(false));
                        }
                    }
                }

            }
            catch (IOException ioe)
            {
                Console.WriteLine(ioe.ToString());

            }
            return checkFileValid;
        }
        //准备请求parms
        private Dictionary<String, String> fillRequestParameters()
        {
            // Adds the four gateway parameters, with the timestamp taken at call time, and then
            // every request field, in that order into the same dictionary.
            parameters.Add("apigw_format", apigw_format);
            parameters.Add("apigw_version", apigw_version);
            parameters.Add("apigw_signtype", apigw_signtype);
            apigw_timestamp = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            parameters.Add("apigw_timestamp", apigw_timestamp);
            foreach (var item in this.request_fields)
            {
                parameters.Add(item.Key, item.Value);
            }
            return parameters;
        }
        /**
         * 解析json字符串
         * @param jobject
         * @return
         */
        private string ParseJson(JObject jobject)
        {
            // Rebuilds the object's JSON text in its property order. Arrays are appended with
            // their token ToString, and nested objects are handled by recursion. Every other value
            // is written inside quotes, so {"a":1,"b":{"c":"x"}} becomes {"a":"1","b":{"c":"x"}}.
            // This text must match what the gateway signed for the check to pass.
            String json = "{";
            int i = 0;
            foreach (var map in jobject)
            {
                if (i != 0)
                    json += ",";

                json += "\"" + map.Key + "\":";
                if (map.Value.Type == JTokenType.Array)
                {
                    json += map.Value;
                }
                else if (map.Value.Type == JTokenType.Object)
                {
                    json += ParseJson((JObject)map.Value);
                }
                else
                {
                    json += "\"" + map.Value + "\"";
                }

                i++;
            }
            json += "}";
            return json;
        }
        /**
         * 通过Map方式有参与签名的数据拼接成字符串
         * @param parms
         * @return
         */
        private String getSortedString(Dictionary<String, String> parms)
        {
            // Returns null for an empty dictionary. Otherwise it sorts by key with the default
            // string ordering and joins key=value pairs with '&', leaving values exactly as
            // stored.
            String urlstr = null;
            if (parms.Count > 0)
            {

                parms = parms.OrderBy(d => d.Key).ToDictionary(k => k.Key, v => v.Value);
                int i = 0;
                foreach (var item in parms)
                {
                    if (i == 0)
                        urlstr = urlstr + item.Key + "=" + item.Value;
                    else
                        urlstr = urlstr + "&" + item.Key + "=" + item.Value;
                    i++;
                }
            }
            return urlstr;
        }
        //url编码
        private void urlEncode()
        {
            // The keys are copied first so that values are not reassigned while the dictionary's
            // own Keys collection is being enumerated.
            List<String> lst = new List<String>();
            lst.AddRange(parameters.Keys);
            foreach (var item in lst)
            {
                parameters[item] = Uri.EscapeDataString(parameters[item]);
            }
        }
        /**
         * 获得请求的url
         * @param apiUrl
         * @param apiName
         * @return
         */
        public String getApiUrl(String apiUrl, String apiName)
        {
            // Joins the two parts with exactly one '/' unless apiUrl already ends in one, and
            // returns "" when either part is null.
            if (apiUrl != null && apiName != null)
            {
                if (apiUrl[apiUrl.Length - 1] == '/')
                    return apiUrl + apiName;
                return apiUrl + "/" + apiName;
            }
            return "";
        }
    }
}
