/*
 * Wraps a remote seal-application HTTP API: it builds request URLs from configured base addresses,
 * adds a bearer token and returns either raw JSON or deserialized entities. The constructor reads
 * the front-end URL, API URL, client credentials, default file type and file root path from system
 * parameters, then calls GetToken, so each new instance makes one token request and every later
 * call reuses mToken without refreshing it. Most operations format a URL and an Authorization
 * header and go through DoHttp. File uploads instead go through UploadFile, which resolves
 * attachment rows to disk paths with FileIdToPath and sends them with DoHttpByMultipart. Apart
 * from GetToken and the URL builders, the public operations catch exceptions, log ex.Message and
 * return an empty string, empty list or default entity, so failures reach callers as empty
 * results. The nested entity classes mirror the JSON fields the service returns.
 */
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Web;

namespace Obtelix.Interface
{
    public class ZGJInterface
    {
        #region 变量
        COSystemLib.Log.ILogger dbLog = new COSystemLib.Log.DBLogger();

        //前端URL
        public string mFrontUrl = string.Empty;

        //接口URL
        public string mApiUrl = string.Empty;

        //客户端ID 无加入证书数据库
        public string mClientID = string.Empty;

        //客户端秘钥
        public string mClientSecret = string.Empty;

        //默认文件类型ID
        public string mDefaultFileTypeID = string.Empty;

        //Token
        public string mToken = string.Empty;

        //系统文件根目录
        public string mFileRootPath = string.Empty;
        #endregion

        #region ZGJInterface
        /// <summary>
        /// ZGJInterface
        /// </summary>
        public ZGJInterface()
        {
            //获取前端URL
            mFrontUrl = (new COSystemLib.Ado.SystemParamValue()).getParamValue("10000001", "26");

            //获取接口URL
            mApiUrl = (new COSystemLib.Ado.SystemParamValue()).getParamValue("10000001", "27");

            //获取客户端ID
            mClientID = (new COSystemLib.Ado.SystemParamValue()).getParamValue("10000001", "28");

            //获取客户端秘钥
            mClientSecret = (new COSystemLib.Ado.SystemParamValue()).getParamValue("10000001", "29");

            //获取默认文件类型
            mDefaultFileTypeID = (new COSystemLib.Ado.SystemParamValue()).getParamValue("10000001", "30");

            //获取系统文件根目录
            mFileRootPath = (new COSystemLib.Ado.SystemParamValue()).getParamValue("90100580", "7");

            //获取Token
            mToken = GetToken();
        }
        #endregion

        #region 接口调用

        #region 获取Token
        /// <summary>
        /// 获取Token
        /// </summary>
        /// <returns>Token</returns>
        public string GetToken()
        {
            //请求URL
            string url = String.Format("{0}/api/getToken.htm?client_id={1}&client_secret={2}&grant_type=code&response_type=json", mApiUrl, mClientID, mClientSecret);


            #region 请求
            // Credentials travel in the query string with no header and no body, so DoHttp sends a
            // bare GET; its log line replaces the client_secret value with ***.
            var result = DoHttp(url, "", null, "GET");
            // DoHttp returns an empty string on a non-OK status or any exception, so a failed
            // token request leaves mToken empty instead of throwing.
            if (string.IsNullOrEmpty(result))
            {
                return string.Empty;
            }

            //返回消息
            Newtonsoft.Json.Linq.JObject jsons = Newtonsoft.Json.Linq.JObject.Parse(result);
            // There is no try block here, so a non-JSON reply makes JObject.Parse throw out of
            // GetToken and out of the constructor. A reply without accessToken makes the indexer
            // yield null, which is passed to CNullToStr.
            string ret = COSystemLib.Base.PublicFuction.CNullToStr(jsons["accessToken"]);

            return ret;
            #endregion

        }
        #endregion

        #region 获取免登页面跳转URL
        /// <summary>
        /// 获取免登页面跳转URL
        /// </summary>
        /// <returns>URL</returns>
        public string GetSSOUrl(string terminal)
        {
            //返回消息
            string result = "";

            #region 发起调用
            // When DoHttp returns an empty string, JObject.Parse throws and control lands in the
            // catch below, so the method returns an empty string rather than the front URL.
            try
            {
                //请求URL
                string url = String.Format("{0}/api/login/mobile.htm?mobile={1}", mApiUrl, COSystemLib.Ado.SystemUsers.Account);

                //请求头
                Hashtable header = new Hashtable();
                // mToken is set once in the constructor; if token retrieval failed, the header is
                // just "Bearer " and the service decides the outcome.
                header.Add("Authorization", "Bearer " + mToken);


                // The current user's account is sent as the mobile query value; the reply is
                // expected to carry a login_token property.
                string jsonstr = DoHttp(url, "", header, "GET");
                Newtonsoft.Json.Linq.JObject jsons = Newtonsoft.Json.Linq.JObject.Parse(jsonstr);
                string login_token = COSystemLib.Base.PublicFuction.CNullToStr(jsons["login_token"]);
                // A missing or empty login_token means no single sign-on is possible, and the else
                // branch falls back to the plain front-end URL.
                if (login_token != "")
                {
                    //登录域名
                    switch (terminal)
                    {
                        // Example: with front URL F and token abc, PC yields
                        // F/web/apiLogin/abc.htm, while Mobile yields F/web/apiH5Login/abc.htm.
                        case "PC":
                            //登录URL
                            result = String.Format("{0}/web/apiLogin/{1}.htm", mFrontUrl, login_token);
                            break;
                        // Any terminal value other than "PC" or "Mobile" matches no case and
                        // leaves result as the empty string.
                        case "Mobile":
                            result = String.Format("{0}/web/apiH5Login/{1}.htm", mFrontUrl, login_token);
                            break;
                    }
                }
                else
                {
                    // Returned when the service answered but gave no token, so the caller lands on
                    // the front end's normal login.
                    result = mFrontUrl;
                }
            }
            catch (Exception ex)
            {
                // Only the exception message is logged; the caller receives whatever result held
                // when the exception was thrown, normally the empty string.
                new COSystemLib.Ado.SystemOperationLog().add("[章管家][GetSSOUrl]处理过程发生系统异常：" + ex.Message);
            }
            #endregion

            //返回
            return result;

        }
        #endregion

        #region 获取合同类型
        /// <summary>
        /// 获取合同类型
        /// </summary>
        /// <param name="Name">名称</param>
        /// <returns>合同类型列表</returns>
        public List<FileTypeEntity> GetFileTypeList(string Name = "")
        {
            //返回消息
            List<FileTypeEntity> res = new List<FileTypeEntity>();

            #region 发起调用
            // Page 1 with a page size of 99999 is requested in the URL path, so every contract
            // type is fetched in one call and filtered locally.
            try
            {
                //请求URL
                string url = String.Format("{0}/api/contractType/list/1/99999.htm", mApiUrl);

                //请求头
                Hashtable header = new Hashtable();
                header.Add("Authorization", "Bearer " + mToken);

                // If DoHttp returns an empty string, Json.NET deserializes it to null and the next
                // line's member access throws into the catch, leaving res empty.
                string jsonstr = DoHttp(url, "", header, "GET");
                ResultEntity<FileTypeEntity> result = JsonConvert.DeserializeObject<ResultEntity<FileTypeEntity>>(jsonstr);
                if (result.data_list != null && result.data_list.Count > 0)
                {
                    // Ordinal-free, case-sensitive substring match. Example: Name "Lease" keeps
                    // "Lease A" and drops "Sale". An empty Name keeps everything, because
                    // IndexOf("") is 0. A whitespace-only Name keeps everything through the Trim
                    // test. A null name on any item throws and leaves res empty.
                    res = result.data_list.Where(p => p.name.IndexOf(Name) > -1 || Name.Trim() == "").ToList();
                }
            }
            catch (Exception ex)
            {
                new COSystemLib.Ado.SystemOperationLog().add("[章管家][GetFileTypeList]处理过程发生系统异常：" + ex.Message);
            }
            #endregion

            //返回
            return res;

        }
        #endregion

        #region 获取印章类型
        /// <summary>
        /// 获取印章类型
        /// </summary>
        /// <param name="Name">名称</param>
        /// <returns>印章类型列表</returns>
        public List<SealTypeEntity> GetSealTypeList(string Name = "")
        {
            //返回消息
            List<SealTypeEntity> res = new List<SealTypeEntity>();

            #region 发起调用
            // Same flow as GetFileTypeList but against the seal-info list endpoint, again fetching
            // one page of up to 99999 entries.
            try
            {
                //请求URL
                string url = String.Format("{0}/api/sealInfo/list/1/99999.htm", mApiUrl);

                //请求头
                Hashtable header = new Hashtable();
                header.Add("Authorization", "Bearer " + mToken);


                string jsonstr = DoHttp(url, "", header, "GET");
                // The int fields of SealTypeEntity must hold numeric JSON values; otherwise
                // deserialization throws and the empty list is returned.
                ResultEntity<SealTypeEntity> result = JsonConvert.DeserializeObject<ResultEntity<SealTypeEntity>>(jsonstr);
                if (result.data_list != null && result.data_list.Count > 0)
                {
                    // Same filter rule as the contract-type list: substring match on name, with a
                    // blank Name returning all entries.
                    res = result.data_list.Where(p => p.name.IndexOf(Name) > -1 || Name.Trim() == "").ToList();
                }
            }
            catch (Exception ex)
            {
                new COSystemLib.Ado.SystemOperationLog().add("[章管家][GetSealTypeList]处理过程发生系统异常：" + ex.Message);
            }
            #endregion

            //返回
            return res;

        }
        #endregion

        #region 用印申请
        /// <summary>
        /// 用印申请
        /// </summary>
        /// <param name="requestJson">请求参数JSON</param>
        /// <returns>用印申请结果</returns>
        public string CreateSealApply(string requestJson)
        {
            //返回消息
            string result = "";

            #region 发起调用
            // requestJson is forwarded unchanged; building and validating the batch payload is the
            // caller's job.
            try
            {
                //请求URL
                string url = String.Format("{0}/api/sealApply/batchCreate.htm", mApiUrl);

                //请求头
                Hashtable header = new Hashtable();
                header.Add("Authorization", "Bearer " + mToken);

                // Sent as application/json. The raw response body is returned unparsed, so the
                // caller must read errcode/errmsg itself; an empty string means HTTP failure or an
                // exception.
                result = DoHttp(url, requestJson, header, "POST", "application/json");
            }
            catch (Exception ex)
            {
                new COSystemLib.Ado.SystemOperationLog().add("[章管家][CreateSealApply]处理过程发生系统异常：" + ex.Message);
            }
            #endregion

            //返回
            return result;

        }
        #endregion

        #region 编辑用印申请
        /// <summary>
        /// 用印申请
        /// </summary>
        /// <param name="requestJson">请求参数JSON</param>
        /// <returns>用印申请结果</returns>
        public string UpdateSealApply(string requestJson)
        {
            //返回消息
            string result = "";

            #region 发起调用
            // Mirrors CreateSealApply but uses PUT against the update endpoint.
            try
            {
                //请求URL
                string url = String.Format("{0}/api/sealApply/update.htm", mApiUrl);

                //请求头
                Hashtable header = new Hashtable();
                header.Add("Authorization", "Bearer " + mToken);

                // The body is written only because requestJson is non-blank; DoHttp skips the body
                // for blank input.
                result = DoHttp(url, requestJson, header, "PUT", "application/json");
            }
            catch (Exception ex)
            {
                new COSystemLib.Ado.SystemOperationLog().add("[章管家][UpdateSealApply]处理过程发生系统异常：" + ex.Message);
            }
            #endregion

            //返回
            return result;

        }
        #endregion

        #region 删除用印申请
        /// <summary>
        /// 删除用印申请
        /// </summary>
        /// <param name="sealApplyIds">用印申请ID列表，逗号分隔</param>
        /// <returns>删除用印申请结果</returns>
        public string DeleteSealApply(string sealApplyIds)
        {
            //返回消息
            string result = "";

            #region 发起调用
            // sealApplyIds goes into the query string as given, for example "12,34", with no URL
            // encoding applied here.
            try
            {
                //请求URL
                string url = String.Format("{0}/api/sealApply/batchDelete.htm?sealapply_ids={1}", mApiUrl, sealApplyIds);

                //请求头
                Hashtable header = new Hashtable();
                header.Add("Authorization", "Bearer " + mToken);

                // DELETE with no body; the response text is returned raw for the caller to
                // interpret.
                result = DoHttp(url, "", header, "DELETE");
            }
            catch (Exception ex)
            {
                new COSystemLib.Ado.SystemOperationLog().add("[章管家][DeleteSealApply]处理过程发生系统异常：" + ex.Message);
            }
            #endregion

            //返回
            return result;

        }
        #endregion

        #region 获取用印申请信息
        /// <summary>
        /// 获取用印申请信息
        /// </summary>
        /// <param name="sealApplyId">用印申请ID</param>
        /// <returns>获取用印申请结果</returns>
        public SealResultEntity GetSealApplyInfo(string sealApplyId)
        {
            //返回消息
            SealResultEntity result = new SealResultEntity();

            #region 发起调用
            // A failure inside the try keeps the default SealResultEntity created above, whose
            // errcode is 0 and whose strings are null.
            try
            {
                //请求URL
                string url = String.Format("{0}/api/sealApply/view.htm?sealapply_id={1}", mApiUrl, sealApplyId);

                //请求头
                Hashtable header = new Hashtable();
                header.Add("Authorization", "Bearer " + mToken);


                // The empty ContentType is harmless for a body-less GET, since DoHttp writes no
                // body when json is blank.
                string jsonstr = DoHttp(url, "", header, "GET", "");
                // An empty response deserializes to null, so this method can return null rather
                // than the default entity.
                result = JsonConvert.DeserializeObject<SealResultEntity>(jsonstr);
            }
            catch (Exception ex)
            {
                new COSystemLib.Ado.SystemOperationLog().add("[章管家][GetSealApplyInfo]处理过程发生系统异常：" + ex.Message);
            }
            #endregion

            //返回
            return result;

        }
        #endregion

        #region 组织用印结果URL
        /// <summary>
        /// 组织用印结果URL
        /// </summary>
        /// <param name="sealApplyId">用印申请ID</param>
        /// <returns>加密的URL</returns>
        public string GetSealResultEncryptUrl(string sealApplyId)
        {
            // Makes no HTTP call and uses no token. Example: sealApplyId 42 with client id C and
            // secret S gives the text sealapply_id:42,client_id:C,client_secret:S, which is
            // Base64-encoded as UTF-8 and appended as the result parameter on the front-end URL,
            // not the API URL.
            string result = "";

            //加密原始字符串
            string sourceStr = string.Format("sealapply_id:{0},client_id:{1},client_secret:{2}", sealApplyId, mClientID, mClientSecret);

            //Base64加密
            string encryptStr = Base64Encode(Encoding.UTF8, sourceStr);

            //加密URL
            result = string.Format("{0}/api/sealApply/viewSealResultEncryptUrl.htm?result={1}", mFrontUrl, encryptStr);

            return result;
        }
        #endregion

        #region 组织批量下载电子章文件水印文件压缩包URL
        /// <summary>
        /// 组织批量下载电子章文件水印文件压缩包URL
        /// </summary>
        /// <param name="sealApplyId">用印申请ID</param>
        /// <returns>加密的URL</returns>
        public string GetWatermarkAttachmentEncryptUrl(string sealApplyId)
        {
            // Same encoding scheme as GetSealResultEncryptUrl; only the endpoint path on the
            // front-end URL differs.
            string result = "";

            //加密原始字符串
            string sourceStr = string.Format("sealapply_id:{0},client_id:{1},client_secret:{2}", sealApplyId, mClientID, mClientSecret);

            //Base64加密
            string encryptStr = Base64Encode(Encoding.UTF8, sourceStr);

            //加密URL
            result = string.Format("{0}/api/sealApply/queryEncryptWatermarkFile.htm?result={1}", mFrontUrl, encryptStr);

            return result;
        }
        #endregion

        #region Base64加密
        /// <summary>
        /// Base64加密
        /// </summary>
        /// <param name="encodeType">加密格式</param>
        /// <param name="source">加密的字符串</param>
        /// <returns>加密后字符串</returns>
        private static string Base64Encode(Encoding encodeType, string source)
        {
            // Returns plain Base64 text; anyone holding the URL can reverse it with a standard
            // decoder.
            string result = string.Empty;
            // GetBytes runs outside the try, so a null source throws to the caller rather than
            // taking the fallback below.
            byte[] bytes = encodeType.GetBytes(source);
            try
            {
                result = Convert.ToBase64String(bytes);
            }
            catch
            {
                // If Base64 conversion fails, the unencoded source text is returned instead.
                result = source;
            }
            return result;
        }
        #endregion

        #region 上传文件
        /// <summary>
        /// 上传文件
        /// </summary>
        /// <param name="sealApplyId">用印申请ID</param>
        /// <param name="fileIds">要上传的文件ID</param>
        /// <param name="uid">用印账号</param>
        /// <param name="isWaterMark">是否转水印文件证章合成文件</param>
        /// <returns>上传结果</returns>
        public string UploadFile(string sealApplyId, string fileIds, string uid = "", string isWaterMark = "")
        {
            //返回消息
            string result = "";

            #region 发起调用
            try
            {
                // With no explicit account, the signed-in user's account is sent as uid.
                if (uid == null || uid == "")
                {
                    //赋值用印账号
                    uid = COSystemLib.Ado.SystemUsers.Account;
                }

                //查询文件列表
                DataTable dt = new COSystemLib.BPMWorkFlow.BPMUtility().GetAttachment(fileIds);

                // An empty result short-circuits with a serialized error entity (errcode -1) and
                // no call to the service. A null table skips this branch, and the Columns access
                // below then throws into the catch.
                if (dt != null && dt.Rows.Count <= 0)
                {
                    SealResultEntity _result = new SealResultEntity();
                    _result.errcode = -1;
                    _result.errmsg = "没有找到要上传的文件";
                    // Json.NET includes null members by default, so the text also carries
                    // fast_seal_code and sealResultUrl as null.
                    return JsonConvert.SerializeObject(_result);
                }

                //增加文件系统路径列
                dt.Columns.Add("FullName");

                // Each row gets its disk path from FileID. An id shorter than 8 characters makes
                // Substring throw, which aborts the whole upload through the catch.
                for (int i = 0; i <= dt.Rows.Count - 1; i++)
                {
                    //获取文件的系统路径
                    dt.Rows[i]["FullName"] = FileIdToPath(COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[i]["FileID"]));

                }

                //文件ID数组
                List<string> arrFileIds = fileIds.Split(',').ToList();

                //请求URL
                string url = String.Format("{0}/api/sealApply/uploadFile.htm?sealapply_id={1}&uid={2}&is_watermark={3}", mApiUrl, sealApplyId, uid, isWaterMark);

                //请求头
                Hashtable header = new Hashtable();
                // DoHttpByMultipart copies every entry of this table into the request headers, the
                // same way DoHttp does.
                header.Add("Authorization", "Bearer " + mToken);

                // The table must hold FileID, Name and FullName columns; DoHttpByMultipart reads
                // those three per row to build one file part each.
                result = DoHttpByMultipart(url, header, dt);
            }
            catch (Exception ex)
            {
                new COSystemLib.Ado.SystemOperationLog().add("[章管家][UploadFile]处理过程发生系统异常：" + ex.Message);
            }
            #endregion

            //返回
            return result;

        }
        #endregion

        #region 获取文件
        /// <summary>
        /// 获取文件
        /// </summary>
        /// <param name="fileIds">要获取的文件ID</param>
        /// <returns>文件</returns>
        public DataTable GetAttachment(string fileIds)
        {
            //查询SQL
            string sqlSelect = "SELECT FileID,Name,Size FROM " + COSystemLib.BPMWorkFlow.BPMDBSetting.DBNameSql + "YZAppAttachment WITH(NOLOCK) WHERE FileID in (select F1 from f_splitstr(@FileID,','))";

            //定义返回结果的数据截为
            DataTable dt = new DataTable();

            //定义参数实体类
            COSystemLib.Base.ParameterList pars = new COSystemLib.Base.ParameterList();

            //增加参数
            pars.addParameter("@FileID", SqlDbType.NVarChar, 1000, fileIds);

            //执行查询
            COSystemLib.DataSource.Query(sqlSelect, pars, dt);

            //返回
            return dt;
        }
        #endregion

        #region 文件ID转存储路径
        /// <summary>
        /// 文件ID转存储路径
        /// </summary>
        /// <param name="fileID">附件ID</param>
        /// <returns>系统全路径</returns>
        public string FileIdToPath(string fileID)
        {
            // Splits the id into two 4-character folders plus the remainder. Example:
            // "ABCD1234xyz" becomes root\ABCD\1234\xyz. An 8-character id gives an empty last
            // segment, and a shorter one throws ArgumentOutOfRangeException.
            string result = Path.Combine(mFileRootPath, fileID.Substring(0, 4) + "\\" + fileID.Substring(4, 4) + "\\" + fileID.Substring(8));
            return result;
        }
        #endregion

        #endregion

        #region 通用方法

        #region HTTP请求接口
        /// <summary>
        /// 普通请求
        /// </summary>
        /// <param name="url">请求URL</param>
        /// <param name="json">请求参数JSON</param>
        /// <param name="header">请求头</param>
        /// <param name="method">请求方式</param>
        /// <param name="ContentType">请求内容类型</param>
        /// <returns>请求返回内容</returns>
        public string DoHttp(string url, string json, Hashtable header, string method = "POST", string ContentType = "application/x-www-form-urlencoded;charset=utf-8")
        {
            // Stays empty unless a 200 response body is read, so callers treat an empty string as
            // failure.
            string retString = string.Empty;
            System.Net.HttpWebRequest request = null;
            try
            {
                //打印日志（隐藏客户端秘钥）
                string logUrl = url == null ? url : System.Text.RegularExpressions.Regex.Replace(url, "client_secret=[^&]*", "client_secret=***");
                new COSystemLib.Ado.SystemOperationLog().add(string.Format("[章管家]请求发起请求,请求url:{0},请求JSON：{1}", logUrl, json));

                // A null or malformed URL throws here and is caught below, giving an empty return.
                request = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(url);
                request.Method = method;
                // ContentType is set even for body-less requests; callers pass an empty string or
                // the form-urlencoded default.
                request.ContentType = ContentType;


                //设置请求头
                if (header != null && header.Count > 0)
                {
                    foreach (DictionaryEntry header1 in header)
                    {
                        // Keys and values are turned into strings with ToString, so a null value
                        // in the Hashtable throws and aborts the request.
                        request.Headers.Add(header1.Key.ToString(), header1.Value.ToString());
                    }
                }

                // A body is written only for non-blank JSON, which keeps GET and DELETE calls
                // body-less.
                if (json != null && json.Trim() != "")
                {
                    byte[] paramBytes = Encoding.UTF8.GetBytes(json);
                    // ContentLength must be set before GetRequestStream, because the request is
                    // sent with a fixed length rather than chunked.
                    request.ContentLength = paramBytes.Length;

                    using (var writer = request.GetRequestStream())
                    {
                        writer.Write(paramBytes, 0, paramBytes.Length);
                    }
                }

                // GetResponse throws WebException for error statuses such as 4xx and 5xx, so those
                // end in the catch; only non-error statuses other than 200 reach the else branch.
                using (System.Net.HttpWebResponse response = (System.Net.HttpWebResponse)request.GetResponse())
                {
                    if (response.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        using (System.IO.Stream streamReceive = response.GetResponseStream())
                        {
                            using (System.IO.StreamReader streamReader = new System.IO.StreamReader(streamReceive, Encoding.UTF8))
                            {

                                //获取请求返回内容
                                retString = streamReader.ReadToEnd();
                                streamReader.Close();
                            }
                            streamReceive.Close();
                        }
                        response.Close();

                        //打印日志
                        new COSystemLib.Ado.SystemOperationLog().add("[章管家]响应内容:" + retString);


                    }
                    else
                    {
                        // A non-200 status is only logged; retString stays empty.
                        new COSystemLib.Ado.SystemOperationLog().add("[章管家]请求失败,返回状态为:" + response.StatusCode);
                    }

                }




            }
            catch (Exception ex)
            {
                // Only the message is logged, so server error bodies carried by a WebException are
                // not captured.
                new COSystemLib.Ado.SystemOperationLog().add("[章管家][DoHttp]处理过程发生系统异常：" + ex.Message);
            }
            finally
            {
                // Abort runs on every path, after the response has been read, and releases the
                // underlying connection.
                if (request != null)
                {
                    //释放连接
                    request.Abort();
                }
            }

            // The raw body is returned without parsing; each caller decides whether it is JSON.
            return retString;
        }
        #endregion

        #region HTTP请求 表单数据请求
        /// <summary>
        ///  Multipart 表单数据请求（可上传文件）
        /// </summary>
        /// <param name="url">请求URL</param>
        /// <param name="header">请求头</param>
        /// <param name="fileDt">存储上传文件的Datatable,需放被上传的文件路径转换为系统路径的列 FullName(文件路径) Name(文件名) FileID(文件ID编号)</param>
        /// <param name="kVDatas">存储表单参数的Namevaluecollection</param>
        /// <param name="method">请求方式</param>
        /// <param name="timeOut">超时时间</param>
        /// <returns></returns>
        public string DoHttpByMultipart(string url, Hashtable header, DataTable fileDt, NameValueCollection kVDatas = null, string method = "POST", int timeOut = -1)
        {
            //打印日志
            new COSystemLib.Ado.SystemOperationLog().add("[章管家]请求发起请求,请求url:" + url);

            // Builds the whole multipart body in a MemoryStream first, so its exact length is
            // known before sending and file sizes are bounded by available memory.
            System.Net.HttpWebRequest request = null;
            string retString = string.Empty;
            // Example: the boundary is six asterisks, the current DateTime.Now.Ticks value, then
            // three asterisks, which makes a collision with file content unlikely.
            string boundaryString = string.Format("******{0}***", DateTime.Now.Ticks);
            // The opening delimiter for each part: two dashes, the boundary, then CRLF.
            byte[] fileSplit = Encoding.UTF8.GetBytes("--" + boundaryString + "\r\n");
            // The closing delimiter begins with CRLF to end the last part's content, then two
            // dashes, the boundary and two trailing dashes.
            byte[] endSplit = Encoding.UTF8.GetBytes("\r\n--" + boundaryString + "--\r\n");
            // Written before every file part except the first, so the previous file's raw bytes
            // are followed by CRLF before the next delimiter.
            byte[] loop = Encoding.UTF8.GetBytes("\r\n");
            using (MemoryStream ms = new MemoryStream())
            {
                try
                {
                    request = System.Net.WebRequest.Create(url) as System.Net.HttpWebRequest;
                    if (header != null && header.Count > 0)
                    {
                        //设置请求头
                        foreach (DictionaryEntry dicEnrty in header)
                        {
                            // Headers are added before ContentType and Method are set; those two
                            // are assigned directly, not through this table.
                            request.Headers.Add(dicEnrty.Key.ToString(), dicEnrty.Value.ToString());
                        }
                    }
                    request.ContentType = string.Format("multipart/form-data; boundary={0}", boundaryString);
                    request.Method = method;
                    request.KeepAlive = true;
                    // The default of -1 equals Timeout.Infinite, so the request never times out
                    // unless the caller passes a value.
                    request.Timeout = timeOut;

                    //准备POST FORM表单数据->在数据流里面带上表单参数
                    if (kVDatas != null)
                    {
                        //模板
                        string dataFormatStr = "Content-Disposition: form-data; name=\"{0}\"\r\n\r\n{1}\r\n";

                        //存储键值对数据数据流中
                        foreach (string key in kVDatas.Keys)
                        {
                            // Each text field's template already ends in CRLF, so no separator is
                            // needed before the delimiter that follows it.
                            string formItem = string.Format(dataFormatStr, key, kVDatas[key]);
                            byte[] data = Encoding.UTF8.GetBytes(formItem);

                            // Every part, text or file, starts with the same opening delimiter.
                            ms.Write(fileSplit, 0, fileSplit.Length);
                            ms.Write(data, 0, data.Length);
                        }
                    }

                    //准备POST FILE表单数据
                    for (int i = 0; i <= fileDt.Rows.Count - 1; i++)
                    {
                        //获取文件的存储路径
                        string filepath = COSystemLib.Base.PublicFuction.CNullToStr(fileDt.Rows[i]["FullName"]);

                        //获取文件名
                        string fileName = COSystemLib.Base.PublicFuction.CNullToStr(fileDt.Rows[i]["Name"]);

                        //获取文件的ID
                        string fileID = COSystemLib.Base.PublicFuction.CNullToStr(fileDt.Rows[i]["FileID"]);

                        //准备POST第一块数据

                        string filePartFormatStr = string.Format("Content-Disposition: form-data; name=\"{0}\"; filename=\"{1}\"\r\nContent-Type: application/octet-stream\r\n\r\n", fileID, fileName);

                        // The FileID is used as the form field name and Name as the filename, so
                        // the service can map each uploaded part back to its attachment id.
                        byte[] data = Encoding.UTF8.GetBytes(filePartFormatStr);

                        // Only parts after the first need this CRLF; the first part follows either
                        // nothing or a text field that already ends in CRLF.
                        if (i > 0)
                        {
                            //换行
                            ms.Write(loop, 0, loop.Length);
                        }

                        // Delimiter and part headers are written before the file bytes, in that
                        // order, as multipart framing requires.
                        ms.Write(fileSplit, 0, fileSplit.Length);
                        ms.Write(data, 0, data.Length);

                        //读取文件流数据到MemoryStream中
                        byte[] buffer = new byte[1024];
                        int bytesRead = 0;
                        // A missing or locked file throws here, which abandons the whole request
                        // through the catch with an empty result.
                        using (FileStream fs = new FileStream(filepath, FileMode.Open, FileAccess.Read))
                        {
                            // Copies the file in 1 KB chunks until Read returns 0 at end of file.
                            while ((bytesRead = fs.Read(buffer, 0, buffer.Length)) != 0)
                            {
                                ms.Write(buffer, 0, bytesRead);
                            }
                        }
                    }

                    //准备POST结尾数据
                    ms.Write(endSplit, 0, endSplit.Length);
                    // Set after the closing delimiter is written, so it counts the full body.
                    request.ContentLength = ms.Length;

                    //提交请求,将提交的数据写入到流中
                    Stream stream = request.GetRequestStream();
                    // Rewinds the buffer before copying it into a byte array of the same size for
                    // the network stream.
                    ms.Position = 0;
                    byte[] tempBuffer = new byte[ms.Length];
                    ms.Read(tempBuffer, 0, tempBuffer.Length);
                    // The MemoryStream is closed here after its bytes were copied out; the using
                    // block's dispose afterwards has nothing left to release.
                    ms.Close();
                    stream.Write(tempBuffer, 0, tempBuffer.Length);
                    stream.Close();

                    //读取服务器端返回的消息
                    using (System.Net.HttpWebResponse response = (System.Net.HttpWebResponse)request.GetResponse())
                    {
                        // As in DoHttp, error statuses arrive as WebException in the catch, so
                        // only other non-200 statuses reach the else branch.
                        if (response.StatusCode == System.Net.HttpStatusCode.OK) //返回状态为OK则为上传附件插入成功
                        {
                            using (Stream resposeStream = response.GetResponseStream())
                            {
                                using (StreamReader reader = new StreamReader(resposeStream, Encoding.UTF8))
                                {
                                    //获取返回接口数据
                                    retString = reader.ReadToEnd();
                                    reader.Close();
                                }
                                resposeStream.Close();
                            }
                            response.Close();

                            //打印日志
                            new COSystemLib.Ado.SystemOperationLog().add("[章管家]响应内容:" + retString);
                        }
                        else
                        {
                            new COSystemLib.Ado.SystemOperationLog().add("[章管家]请求失败,返回状态为:" + response.StatusCode);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Log entries from this method carry the DoHttp tag, so both HTTP paths appear
                    // under the same label in the operation log.
                    new COSystemLib.Ado.SystemOperationLog().add("[章管家][DoHttp]处理过程发生系统异常：" + ex.Message);
                }
                finally
                {
                    if (request != null)
                    {
                        //释放连接
                        request.Abort();
                    }
                }

                // Empty unless a 200 response was read; UploadFile returns this string unchanged.
                return retString;
            }
        }
        #endregion


        #endregion

        #region 内部类
        /// <summary>
        /// 合同类型实体
        /// </summary>
        public class FileTypeEntity
        {
            /// <summary>
            /// Property names match the JSON keys, and Json.NET binds them to these string
            /// properties by name.
            /// </summary>
            public string code { get; set; }
            public string is_take_picture { get; set; }
            public string is_limit_count { get; set; }
            public string is_result_upload { get; set; }
            public string is_display_price { get; set; }
            public string contracttype_id { get; set; }
            public string is_mandatory_price { get; set; }
            public string is_spit_seal { get; set; }
            /// <summary>
            /// GetFileTypeList filters on this field, so a null name in any returned item makes
            /// that call return an empty list.
            /// </summary>
            public string name { get; set; }
            public string is_person_confirm { get; set; }
            public string id { get; set; }

        }

        /// <summary>
        /// 印章类型实体
        /// </summary>
        public class SealTypeEntity
        {
            public string department_name { get; set; }
            public string department_id { get; set; }
            public string custodian_dept_name { get; set; }
            /// <summary>
            /// apply_status, bind_status and seal_status are ints, so a non-numeric JSON value
            /// fails the whole list deserialization.
            /// </summary>
            public int apply_status { get; set; }
            public string remark { get; set; }
            public string seal_no { get; set; }
            public int bind_status { get; set; }
            public string password { get; set; }
            public int seal_status { get; set; }
            public string createTime { get; set; }
            /// <summary>
            /// GetSealTypeList filters on this field with the same substring rule as the
            /// contract-type list.
            /// </summary>
            public string name { get; set; }
            public string sealinfo_id { get; set; }
            public string id { get; set; }
            public string custodian_name { get; set; }
            public string seal_type_name { get; set; }
            public string is_intelligent { get; set; }

        }

        /// <summary>
        /// 返回基类实体
        /// </summary>
        public class ResultEntity<T>
        {

            /// <summary>
            /// Null when the response has no data_list key; both list methods check for null and
            /// zero count before filtering.
            /// </summary>
            public List<T> data_list { get; set; }
            /// <summary>
            /// Carried from the service response but not checked by the list methods; they rely
            /// only on data_list.
            /// </summary>
            public int errcode { get; set; }
            public string errmsg { get; set; }
        }

        /// <summary>
        /// 印章结果实体
        /// </summary>
        public class SealResultEntity
        {
            /// <summary>
            /// UploadFile sets -1 here for a local "no files found" error; other values come from
            /// the service.
            /// </summary>
            public int errcode { get; set; }
            public string errmsg { get; set; }
            public string fast_seal_code { get; set; }
            /// <summary>
            /// Filled only by deserializing the view response in GetSealApplyInfo; the URL builders
            /// do not read it.
            /// </summary>
            public string sealResultUrl { get; set; }
        }
        #endregion
    }
}
