/*
 * Serves a web entry point that turns client requests into responses, either as raw byte frames
 * from controllers and locks or as JSON envelopes from apps. DealRequest decrypts and parses the
 * JSON, maps the head's NWCode to a method name, validates the NWExID session token, then calls by
 * reflection the public method of that name with (UserID, Data JSON, specialPermission). Each
 * handler fills the shared packresponse and serializes it into the Response field, which
 * DealRequest wraps, logs with keys masked, and optionally encrypts. Tokens live both in
 * Application state and through Login, and are checked by IsRightNWExID under the shared lck lock.
 * The GetResponseData overloads give every handler the same result envelope.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using System.Web;

using Newtonsoft.Json;//JsonConvert
using Newtonsoft.Json.Linq;//JObject
using AlipaySDKNet;
using AlipaySDKNet.net.sf.json.util;
using COSystemLib.Base;

namespace SydeBex
{
    public partial class Package
    {
        #region Method

        /// <summary>
        /// Builds the standard envelope from a plain list: a negative ReturnCode wins and its code
        /// and summary are returned, a null list gives "-1", and any other list, even an empty one,
        /// gives "0000" with RecordCount equal to the number of items copied into Record.
        /// </summary>
        public static ResponseData GetResponseData<T>(List<T> lst, COSystemLib.Base.ReturnCode rc)
        {
            // A null rc is treated as success, so callers with no ReturnCode pass null here and
            // only the list decides the result.
            if (rc != null && rc.Code < 0)
            {
                return new ResponseData(rc.Code.ToString(), rc.Summary);
            }
            if (lst == null)
            {
                return new ResponseData("-1", "数据为空");
            }
            else
            {
                ResponseData resInfo = new ResponseData("0000", "处理成功");
                resInfo.RecordCount = lst.Count;
                foreach (T o in lst)
                {
                    resInfo.Record.Add(o);
                }
                return resInfo;
            }

        }

        /// <summary>
        /// Same envelope for NSList results. Unlike the List overload, an empty NSList is reported
        /// as "-1" rather than "0000" with zero records, and RecordCount comes from RecodeCount
        /// rather than from the items actually copied.
        /// </summary>
        public static ResponseData GetResponseData<T>(COSystemLib.Base.NSList<T> lst, COSystemLib.Base.ReturnCode rc)
            where T : COSystemLib.Base.NSEntityBase, new()
        {
            if (rc != null && rc.Code < 0)
            {
                return new ResponseData(rc.Code.ToString(), rc.Summary);
            }
            if (lst == null || lst.Count <= 0)
            {
                return new ResponseData("-1", "数据为空");
            }
            else
            {
                ResponseData resInfo = new ResponseData("0000", "处理成功");
                // RecodeCount is copied as is, so RecordCount can differ from the number of
                // entries placed in Record.
                resInfo.RecordCount = lst.RecodeCount;
                foreach (T o in lst)
                {
                    resInfo.Record.Add(o);
                }
                return resInfo;
            }

        }

        /// <summary>
        /// Wraps one object in a one-item list and reuses the List overload with no ReturnCode, so
        /// the result is always "0000" with RecordCount 1, even when o is null.
        /// </summary>
        public static ResponseData GetResponseData<T>(T o)
        {
            List<T> lst = new List<T>() { o };
            return GetResponseData<T>(lst, null);

        }

        /// <summary>
        /// Envelope for a single ValueEntity: the entity itself, not its inner value, is added as
        /// the only record, with RecordCount fixed at 1.
        /// </summary>
        public static ResponseData GetResponseData<T>(SydeBex.Entity.ValueEntity<T> ev, COSystemLib.Base.ReturnCode rc)
        {
            if (rc != null && rc.Code < 0)
            {
                return new ResponseData(rc.Code.ToString(), rc.Summary);
            }
            if (ev == null)
            {
                return new ResponseData("-1", "数据为空");
            }
            else
            {
                ResponseData resInfo = new ResponseData("0000", "处理成功");
                resInfo.RecordCount = 1;
                resInfo.Record.Add(ev);
                return resInfo;
            }

        }

        /// <summary>
        /// Convenience form with no ReturnCode, so only a null entity can produce "-1".
        /// </summary>
        public static ResponseData GetResponseData<T>(SydeBex.Entity.ValueEntity<T> ev)
        {
            return GetResponseData<T>(ev, null);
        }

        /// <summary>
        /// List form with no ReturnCode; an empty list still returns "0000".
        /// </summary>
        public static ResponseData GetResponseData<T>(List<T> lst)
        {
            return GetResponseData<T>(lst, null);
        }

        /// <summary>
        /// NSList form with no ReturnCode; an empty or null NSList returns "-1".
        /// </summary>
        public static ResponseData GetResponseData<T>(COSystemLib.Base.NSList<T> lst)
            where T:COSystemLib.Base.NSEntityBase, new()
        {
            return GetResponseData<T>(lst, null);
        }

        /// <summary>
        /// Turns a bare ReturnCode into the envelope. Null means the call produced nothing and maps
        /// to "-1"; any Code of 0 or above counts as success, and the ReturnCode object itself
        /// becomes the single record so the client can read its fields.
        /// </summary>
        public static ResponseData GetResponseData(COSystemLib.Base.ReturnCode rc)
        {
            if (rc == null)
            {
                return new ResponseData("-1", "服务器执行出错");
            }

            if (rc.Code < 0)
            {
                return new ResponseData(rc.Code.ToString(), rc.Summary);
            }
            else
            {
                ResponseData resInfo = new ResponseData("0000", "处理成功");
                resInfo.Record.Add(rc);
                return resInfo;
            }
        }
        #endregion

        /// <summary>
        /// Creates a new session token as "&lt;32 hex guid&gt;,&lt;UserID&gt;,&lt;mac&gt;" encoded
        /// by COSystemLib.Util.Encode. DealRequest decodes it and splits on commas, reading index 1
        /// as UserID and index 2 as the client type, so this field order must stay fixed.
        /// </summary>
        private string GetExID(long UserID, string mac)
        {
            string exID = Guid.NewGuid().ToString("n") + "," + UserID.ToString() + "," + mac;
            exID = COSystemLib.Util.Encode(exID);
            return exID;
        }

        #region.DealRequestByte


        /// <summary>
        /// Handles a binary frame. Only frames of at least 33 bytes whose bytes 26, 29, 30 and 31
        /// match one of the listed combinations are dispatched to a Home handler; any other frame
        /// returns null without logging.
        /// </summary>
        public byte[] DealRequestByte(byte[] byteRequest)
        {
            // 记录访问IP
            string strIP = HttpContext.Current.Request.UserHostAddress;

            // Stays null when no branch runs or the handler throws, so the caller gets null in
            // both cases.
            byte[] byteResponse = null;
            // No user is resolved from a binary frame, so the log entry below is always written
            // under UserID 0.
            long UserID = 0;

            // The length check guarantees that indexes 26 to 31 exist before any byte is read. The
            // combinations here must match the dispatch branches below, or an accepted frame would
            // fall through with a null response.
            if ((byteRequest.Length >= 33) && (
                (
                    (byteRequest[26] == 0x01 && byteRequest[29] == 0x04 && byteRequest[30] == 0x01 && byteRequest[31] == 0x00) ||//01控制器发心跳
                    (byteRequest[26] == 0x01 && byteRequest[29] == 0x04 && byteRequest[30] == 0x01 && byteRequest[31] == 0x01) ||//01控制器发签到
                    (byteRequest[26] == 0x01 && byteRequest[29] == 0x04 && byteRequest[30] == 0x03) ||//01控制器 检查更新
                    (byteRequest[26] == 0x60 && byteRequest[29] == 0x04 && byteRequest[30] == 0x01 && byteRequest[31] == 0x00) ||//60锁发心跳
                    (byteRequest[26] == 0x60 && byteRequest[29] == 0x04 && byteRequest[30] == 0x01 && byteRequest[31] == 0x01) ||//60锁发签到
                    (byteRequest[26] == 0x60 && byteRequest[29] == 0x04 && byteRequest[30] == 0x02 && byteRequest[31] == 0x01) ||//锁向平台发门锁状态报告
                    (byteRequest[26] == 0x60 && byteRequest[29] == 0x04 && byteRequest[30] == 0x03) ||//锁向平台发数字状态报告
                    (byteRequest[26] == 0x60 && byteRequest[29] == 0x04 && byteRequest[30] == 0x04) ||//锁向平台发模拟量报告
                    (byteRequest[26] == 0x60 && byteRequest[29] == 0x06 && byteRequest[30] == 0x01) ||//锁向平台发送锁用户报告
                    (byteRequest[26] == 0x60 && byteRequest[29] == 0x06 && byteRequest[30] == 0x02) ||//锁向平台发送锁新增用户报告
                    (byteRequest[26] == 0x60 && byteRequest[29] == 0x06 && byteRequest[30] == 0x03) ||//锁向平台发送锁删除用户报告
                    (byteRequest[26] == 0x60 && byteRequest[29] == 0x06 && byteRequest[30] == 0x04)//锁向平台发送最近开锁用户报告
                )
            ))
        {
            {
                string methodName = "";
                // The hex form is taken before dispatch so the request can still be logged if the
                // handler throws.
                string hexRequest = new Home().ByteToHexStr(byteRequest);

                // Branches are tested in this order; the two heartbeat/sign-in pairs differ only
                // in byte 31, so both byte 30 and byte 31 must be compared for them.
                try
                {

                    //控制器发通讯测试
                    if (byteRequest[26] == 0x01 && byteRequest[29] == 0x04 && byteRequest[30] == 0x01 && byteRequest[31] == 0x00)
                    {
                        methodName = "控制器向平台发通讯测试";
                        byteResponse = new Home().ControllerHeartBeat(byteRequest);
                    }
                    //控制器发签到
                    else if (byteRequest[26] == 0x01 && byteRequest[29] == 0x04 && byteRequest[30] == 0x01 && byteRequest[31] == 0x01)
                    {
                        methodName = "控制器向平台发终端签到";
                        byteResponse = new Home().ControllerSign(byteRequest);
                    }
                    //控制器发检查更新
                    else if (byteRequest[26] == 0x01 && byteRequest[29] == 0x04 && byteRequest[30] == 0x03)
                    {
                        methodName = "控制器向平台发检查更新";
                        byteResponse = new Home().CheckUpDateBind(byteRequest);
                    }

                    //锁发通讯测试
                    else if (byteRequest[26] == 0x60 && byteRequest[29] == 0x04 && byteRequest[30] == 0x01 && byteRequest[31] == 0x00)
                    {
                        methodName = "锁向平台发通讯测试";
                        byteResponse = new Home().DoorLockHeartBeat(byteRequest);
                    }
                    //锁发签到
                    else if (byteRequest[26] == 0x60 && byteRequest[29] == 0x04 && byteRequest[30] == 0x01 && byteRequest[31] == 0x01)
                    {
                        methodName = "锁向平台发终端签到";
                        byteResponse = new Home().DoorLockSign(byteRequest);
                    }
                    //锁向平台发门锁状态报告
                    else if (byteRequest[26] == 0x60 && byteRequest[29] == 0x04 && byteRequest[30] == 0x02 && byteRequest[31] == 0x01)
                    {
                        methodName = "锁向平台发门锁状态报告";
                        byteResponse = new Home().DoorLockStatusReport(byteRequest);
                    }
                    //锁向平台发数字状态报告
                    else if (byteRequest[26] == 0x60 && byteRequest[29] == 0x04 && byteRequest[30] == 0x03)
                    {
                        methodName = "锁向平台发数字状态报告";
                        byteResponse = new Home().DoorLockDigitalStatusReport(byteRequest);
                    }
                    //锁向平台发模拟量报告
                    else if (byteRequest[26] == 0x60 && byteRequest[29] == 0x04 && byteRequest[30] == 0x04)
                    {
                        methodName = "锁向平台发模拟量报告";
                        byteResponse = new Home().DoorLockAnalogReport(byteRequest);
                    }
                    //锁向平台发送锁用户报告
                    else if (byteRequest[26] == 0x60 && byteRequest[29] == 0x06 && byteRequest[30] == 0x01)
                    {
                        methodName = "锁向平台发锁用户报告";
                        byteResponse = new Home().DoorLockLocalUserReport(byteRequest);
                    }
                    //锁向平台发送锁新增用户报告
                    else if (byteRequest[26] == 0x60 && byteRequest[29] == 0x06 && byteRequest[30] == 0x02)
                    {
                        methodName = "锁向平台发新增用户报告";
                        byteResponse = new Home().DoorLockAddLocalUserReport(byteRequest);
                    }
                    //锁向平台发送锁删除用户报告
                    else if (byteRequest[26] == 0x60 && byteRequest[29] == 0x06 && byteRequest[30] == 0x03)
                    {
                        methodName = "锁向平台发删除用户报告";
                        byteResponse = new Home().DoorLockDeleteLocalUserReport(byteRequest);
                    }
                    //锁向平台发送最近开锁用户报告
                    else if (byteRequest[26] == 0x60 && byteRequest[29] == 0x06 && byteRequest[30] == 0x04)
                    {
                        methodName = "锁向平台发最近开锁用户报告";
                        byteResponse = new Home().DoorLockOpenUserReport(byteRequest);
                    }
                }
                catch (Exception ex)
                {

                    // A handler failure is logged at level 0 with the stage name reached so far,
                    // and byteResponse is left as it was.
                    new Common().AddLog(0, "{SydeBex}  方法：" + methodName + ",原因：" + ex.Message + "堆栈：" + ex.StackTrace, strIP, methodName, 0, ex);

                }
                finally
                {
                    #region 添加日志
                    // Runs whether or not the handler succeeded, so every accepted frame is logged
                    // once at level 2 with its full hex payload.
                    string strLog = "{SydeBex}  方法：" + methodName + "  ，请求报文：" + hexRequest + "   ";

                    new Common().AddLog((int)UserID, strLog, strIP, methodName, 2);
                    #endregion
                }
            }
        }

            return byteResponse;
        }
        #endregion

        #region .DealRequest(String JsonRequest)




        /// <summary>
        /// Main JSON dispatcher. Expects {"Request":{"Head":...,"Data":...}}, returns
        /// {"Response":...}, and reports every failure inside that same envelope through NWRespCode
        /// rather than by throwing.
        /// </summary>
        public string DealRequest(String JsonRequest)
        {
            // Uses the configured EncryptKey when it is set and a built-in key otherwise; the same
            // key decrypts the request and encrypts the reply.
            String Key = (String.IsNullOrEmpty(EncryptKey) ? "01234567890123456789012345678901" : EncryptKey);//解密暗号


            String strHead = "";
            String strData = "";
            String methodName = string.Empty;
            // 记录访问IP
            string strIP = HttpContext.Current.Request.UserHostAddress;
            long UserID = 0;
            // Progress marker: after the method name is resolved it holds that name, and it is
            // appended to the error text in the generic catch to show how far the request got.
            String flag = "1";
            // Captured early so the encryption decision after the try block still works when
            // parsing fails; an empty value means the reply is encrypted whenever IsEncrypt is on.
            string strNwCode = "";

            //方法返回结果异常处理
            packresponse.Data = new ResponseData();
            // Copied out of the head so the finally block can mask the incoming token in the logs
            // even if later steps fail.
            string NWExID = string.Empty;
            try
            {
                //对请求密文解密.
                if (IsEncrypt)
                {
                    // Decryption happens before parsing, so a wrong key or malformed cipher text
                    // ends in the generic catch with code "0001".
                    JsonRequest = new Common().Decrypt(JsonRequest, Key);
                }

                Newtonsoft.Json.Converters.IsoDateTimeConverter timeConverter = new Newtonsoft.Json.Converters.IsoDateTimeConverter();
                timeConverter.DateTimeFormat = "yyyy-MM-dd HH:mm:ss";

                // CR/LF pairs are removed before parsing; a missing Request.Head or Request.Data
                // path makes SelectToken return null, and the ToString that follows throws into
                // the generic catch.
                JObject jobjRequest = JObject.Parse(JsonRequest.Replace("\r\n", ""));// 替换 \r\n
                strHead = jobjRequest.SelectToken("Request.Head").ToString();
                strData = jobjRequest.SelectToken("Request.Data").ToString();

                packrequest.Head = new Head();
                // Record is reset before the handler runs so nothing from an earlier call on this
                // instance leaks into the reply.
                packresponse.Data.Record = new List<object>();
                int specialPermission = 0;//特殊角色类型，0物管，1内勤

                packrequest.Head = JsonConvert.DeserializeObject<Head>(strHead);
                NWExID = packrequest.Head.NWExID;

                // The response head echoes the request head, including NWExID; Login replaces
                // NWExID on success, and MobileTokenKeySave reads the token back from here.
                packresponse.Head = packrequest.Head;
                // An NWCode missing from dict throws and is answered with "0001".
                methodName = dict[packrequest.Head.NWCode];
                flag = "methodName=" + methodName;

                //接口号
                strNwCode = packrequest.Head.NWCode;

                // A token that decodes to an empty string is treated as absent; only login-free
                // methods may proceed without one.
                string deStr = COSystemLib.Util.Decode(packrequest.Head.NWExID);

                string[] relationArr = new string[] { "", "", "" };
                //APP发过来的NWExID为密文
                if (!String.IsNullOrEmpty(deStr))
                {
                    // Splitting "<guid>,<UserID>,<clientType>" puts the UserID at index 1; a token
                    // without a comma leaves UserID at 0.
                    relationArr = deStr.Split(',');
                    //截取出UserID
                    if (relationArr.Length > 1)
                    {
                        // TryParse leaves UserID at 0 when the text is not a number, and the
                        // Session value is set before the token has been checked.
                        long.TryParse(relationArr[1], out UserID);
                        HttpContext.Current.Session["UserID"] = UserID;
                    }
                }
                // Every method except the login-free ones, and any request with NWCode "99", must
                // carry a valid token.
                if (methodName != "Login" && methodName != "IsExistsIpad" && methodName != "TestConnection" && !unNeedLoginMethodDict.ContainsValue(methodName)
                   && strNwCode != "99")
                {
                    if (String.IsNullOrEmpty(deStr))
                    {
                        throw new NWExIDIsNullException();//NWExID为空异常
                    }

                    #region NWExID有效性验证

                    string clientType = string.Empty;
                    if (relationArr.Length > 2)
                    {
                        clientType = relationArr[2];
                    }
                    // The cache key is "<UserID>_<clientType>", the same form Login builds as
                    // "<UserID>_<Mac>", so a token from GetExID finds its own entry.
                    string appKey = UserID.ToString() + "_" + clientType;
                    // The check and the save happen under one lock so two requests with the same
                    // key cannot interleave between validation and the KeyTime refresh.
                    lock (lck)
                    {
                        if (IsRightNWExID(appKey, packrequest.Head.NWExID))
                        {
                            // Passing false moves KeyTime to now but keeps DBKeyTime, giving a
                            // sliding expiry without a database write on every request.
                            SaveNWExID(appKey, packrequest.Head.NWExID, false);
                        }
                        else
                        {
                            throw new BadRequestException();//验证出错异常
                        }
                    }

                    #endregion
                    // The special role is looked up only after the token passes; otherwise
                    // specialPermission stays 0.
                    HttpContext.Current.Session["UserID"] = UserID;

                    //取得特殊角色信息
                    specialPermission = new ObteLix.Sales.SalesMap.SalesMapDao().GetSpecialPermission((int)UserID);
                }
                else if (unNeedLoginMethodDict.ContainsValue(methodName))
                {
                    // Login-free methods still validate a token when one is supplied with a
                    // non-zero UserID and IsNoNWexIDCheck equals 1; without a token they run with
                    // UserID 0 and no check.
                    if (!String.IsNullOrEmpty(deStr) && UserID != 0 && IsNoNWexIDCheck == 1)
                    {
                        //不需要UserID，但需要验证的LIST
                        string clientType = string.Empty;
                        if (relationArr.Length > 2)
                        {
                            clientType = relationArr[2];
                        }
                        string appKey = UserID.ToString() + "_" + clientType;
                        lock (lck)
                        {
                            if (IsRightNWExID(appKey, packrequest.Head.NWExID))
                            {
                                SaveNWExID(appKey, packrequest.Head.NWExID, false);
                            }
                            else
                            {
                                throw new BadRequestException();//验证出错异常
                            }
                        }
                        HttpContext.Current.Session["UserID"] = UserID;
                        //取得特殊角色信息
                        specialPermission = new ObteLix.Sales.SalesMap.SalesMapDao().GetSpecialPermission((int)UserID);
                    }
                }


                // GetMethod finds only public members by this exact name, so each reachable
                // handler must be public and take (long, string, int) in that order to match
                // parms.
                System.Reflection.MethodInfo method = this.GetType().GetMethod(methodName);

                if (method == null)
                {
                    flag = "2";
                }
                object[] parms = { UserID, strData, specialPermission };

                flag = methodName;
                // Handlers return nothing; they write the Response field. Any exception they throw
                // arrives wrapped in TargetInvocationException.
                method.Invoke(this, parms);
                flag = "4";
            }
            catch (NWExIDIsNullException nwEX)
            {
                // A missing token on a method that needs one is answered with code "-111".
                new Common().AddLog(0, "{SydeBex}  方法:" + methodName + ",原因：" + nwEX.Message + "堆栈：" + nwEX.StackTrace, strIP, methodName, 0, nwEX);

                //客户端要求的NWExID错误返回码
                packresponse.Data.NWErrMsg = "处理失败，原因：" + nwEX.Message;
                packresponse.Data.NWRespCode = "-111";

                Response = JsonConvert.SerializeObject(packresponse);

            }
            catch (BadRequestException ex)
            {

                // A token that fails IsRightNWExID is answered with "-998".
                new Common().AddLog(0, "{SydeBex}  方法：" + methodName + ",原因：" + ex.Message + "堆栈：" + ex.StackTrace, strIP, methodName, 0, ex);

                //客户端要求的NWExID错误返回码
                packresponse.Data.NWErrMsg = "处理失败，原因：" + ex.Message;
                packresponse.Data.NWRespCode = "-998";

                Response = JsonConvert.SerializeObject(packresponse);

            }
            catch (System.Reflection.TargetInvocationException tEx)
            {
                // Reflection wraps handler failures, so the inner exception carries the real
                // message and stack; the wrapper is used only when there is no inner one.
                Exception innerException = tEx.InnerException;
                if (innerException != null)
                {
                    new Common().AddLog(0, "{SydeBex}  方法：" + methodName + ",原因10：" + innerException.Message + "堆栈：" + innerException.StackTrace, strIP, methodName, 0, innerException);

                    packresponse.Data.NWErrMsg = "处理失败，原因：" + innerException.Message;
                    packresponse.Data.NWRespCode = "0001";

                    Response = JsonConvert.SerializeObject(packresponse);
                }
                else
                {
                    new Common().AddLog(0, "{SydeBex}  方法：" + methodName + ",原因10：" + tEx.Message + "堆栈：" + tEx.StackTrace, strIP, methodName, 0, tEx);

                    packresponse.Data.NWErrMsg = "处理失败，原因：" + tEx.Message;
                    packresponse.Data.NWRespCode = "0001";

                    Response = JsonConvert.SerializeObject(packresponse);
                }

            }
            catch (Exception ex)
            {

                // Any other failure, such as bad JSON, an unknown NWCode or a decrypt error, gives
                // "0001" with the progress flag appended to the message.
                new Common().AddLog(0, "{SydeBex}  方法：" + methodName + ",原因：" + ex.Message + "堆栈：" + ex.StackTrace, strIP, methodName, 0, ex);

                packresponse.Data.NWErrMsg = "处理失败，原因：" + ex.Message + flag;
                packresponse.Data.NWRespCode = "0001";

                Response = JsonConvert.SerializeObject(packresponse);

            }
            finally
            {
                #region 添加日志
                // On success the response head may carry a newly issued token, so both the old and
                // new tokens are masked in the request and response text.
                string returnKey = (packresponse.Head != null) ? packresponse.Head.NWExID : null;
                string logMsg = "{SydeBex} 方法：" + methodName;
                // HideKeys only replaces tokens longer than 8 characters, so shorter ones stay
                // readable in the log.
                logMsg += "，请求报文：" + HideKeys(JsonRequest, NWExID, returnKey);
                logMsg += "，返回报文：" + HideKeys(Response, NWExID, returnKey);
                logMsg += "， 返回密钥：";
                if (packrequest.Head != null)
                {                    
                    logMsg += MaskKey(packresponse.Head.NWExID);
                }
                new Common().AddLog((int)UserID, logMsg, strIP, methodName, 2);
                #endregion
            }

            // The handler's or catch block's JSON is wrapped here, after logging, so the log holds
            // the unwrapped body.
            Response = "{\"Response\":" + Response + "}";

            // The NC002 to NC005, OrgSync and UserSync codes, compared in lower case, are always
            // answered in plain text; every other code is encrypted when IsEncrypt is set.
            if (IsEncrypt && strNwCode.ToLower() != "nc002" && strNwCode.ToLower() != "nc003"
                && strNwCode.ToLower() != "nc004" && strNwCode.ToLower() != "nc005"
                && strNwCode.ToLower() != "orgsync" && strNwCode.ToLower() != "usersync")
            {
                Response = new Common().Encrypt(Response, Key);
            }
            return Response;
        }

        /// <summary>
        /// Encrypts the given text into the Response field when IsEncrypt is set; when it is not,
        /// the field is returned as it already stands and the argument is not used.
        /// </summary>
        public string EncryptResponse(String JsonRequest)
        {
            String Key = (String.IsNullOrEmpty(EncryptKey) ? "01234567890123456789012345678901" : EncryptKey);//解密暗号

            if (IsEncrypt)
            {
                Response = new Common().Encrypt(JsonRequest, Key);
            }

            return Response;
        }

        /// <summary>
        /// Writes the token entry for a key into Application state. KeyTime is always set to now;
        /// DBKeyTime is set to now for a new entry or when updateDBKeyTime is true, and otherwise
        /// keeps the cached entry's value.
        /// </summary>
        public void SaveNWExID(string key, string nwExId, bool updateDBKeyTime)
        {
            // Application state is shared by all requests in the application, so the entry is
            // replaced as a whole instead of being changed in place.
            object value = HttpContext.Current.Application.Get(key);
            DateTime DBKeyTime = DateTime.Now;
            TokenKey tokenParam = new TokenKey()
            {
                NWExID = nwExId,
                KeyTime = DateTime.Now,
                DBKeyTime = DBKeyTime
            };
            if (value != null)
            {
                TokenKey token = (TokenKey)value;
                if (!updateDBKeyTime)
                {
                    tokenParam.DBKeyTime = token.DBKeyTime;
                }
                HttpContext.Current.Application[key] = tokenParam;
            }
            else
            {
                HttpContext.Current.Application.Add(key, tokenParam);
            }
        }

        /// <summary>
        /// Accepts a token when it equals the stored one and its KeyTime is less than 4320 minutes
        /// (72 hours) old. Application state is tried first and the Login store is the fallback; on
        /// success the database copy is refreshed at most about every 2160 minutes.
        /// </summary>
        public bool IsRightNWExID(string key, string nwExId)
        {

            bool Result = false;
            DateTime now = DateTime.Now;
            int KeyMinute = 4320;//钥匙时效时间分钟

            object valueOb = HttpContext.Current.Application.Get(key);
            // With no cache entry, or with IsNoCache equal to 1, the stored token is read through
            // Login; a database hit refreshes both the database copy and the cache with a new
            // DBKeyTime.
            if (valueOb == null || IsNoCache == 1)
            {
                TokenKey token = new Login().MobileTokenKeyGet(key);
                TimeSpan timespan = now - token.KeyTime;
                // Example: a token saved 4000 minutes ago passes, since 4000 < 4320; one saved
                // 4400 minutes ago fails even if the text matches.
                Result = (token.NWExID == nwExId && (timespan.TotalMinutes < KeyMinute));
                if (Result)
                {
                    new Login().MobileTokenKeySave(key, nwExId);
                    SaveNWExID(key, nwExId, true);
                }
                // This log line is written whether or not the check passed, and both tokens are
                // masked.
                new Common().AddLog(0, "{SydeBex}  Application[key]被回收，传递的Key："
                    + MaskKey(nwExId) + "，保存的Key：" + MaskKey(token.NWExID) + "；当前时间：" + now + "，Key时间："
                    + token.KeyTime + "，DBKey时间：" + token.DBKeyTime, "", "", 2);
            }
            else
            {
                TokenKey token = (TokenKey)valueOb;
                TimeSpan timespan = now - token.KeyTime;
                TimeSpan timespanDBkey = now - token.DBKeyTime;
                // KeyTime here was last moved forward by SaveNWExID on a successful request, so
                // the 72 hours count from the token's last use, not from login.
                Result = (token.NWExID == nwExId && (timespan.TotalMinutes < KeyMinute));
                if (Result)
                {
                    // The database write is skipped until the last DB save is more than 2160
                    // minutes old. Example: DBKeyTime 3000 minutes ago and a valid token means
                    // MobileTokenKeySave runs and DBKeyTime resets to now.
                    if (timespanDBkey.TotalMinutes > KeyMinute / 2)
                    {
                        new Login().MobileTokenKeySave(key, nwExId);
                        SaveNWExID(key, nwExId, true);
                    }
                    new Common().AddLog(0, "{SydeBex}  Application[key]存在，传递的Key："
                        + MaskKey(nwExId) + "，保存的Key：" + MaskKey(token.NWExID) + "；当前时间：" + now + "，Key时间："
                        + token.KeyTime + "，DBKey时间：" + token.DBKeyTime, "", "", 2); 
                }
                else
                {
                    // A cache mismatch is checked again against the Login store, since a newer
                    // token for the same key may have been saved there without this cache seeing
                    // it; a match there replaces the cached entry.
                    token = new Login().MobileTokenKeyGet(key);
                    timespan = now - token.KeyTime;
                    Result = (token.NWExID == nwExId && (timespan.TotalMinutes < KeyMinute));
                    if (Result)
                    {
                        new Login().MobileTokenKeySave(key, nwExId);
                        SaveNWExID(key, nwExId, true);
                    }
                    new Common().AddLog(0, "{SydeBex}  Application[key]多线程，传递的Key："
                       + MaskKey(nwExId) + "，保存的Key：" + MaskKey(token.NWExID) + "；当前时间：" + now + "，Key时间："
                       + token.KeyTime + "，DBKey时间：" + token.DBKeyTime, "", "", 2);
                }
            }


            return Result;
        }

        /// <summary>
        /// Keeps the first 4 characters of keys longer than 8 and replaces everything else with
        /// "****". Example: "abcdefghij" gives "abcd****", "abcdefgh" gives "****", and null or ""
        /// come back unchanged.
        /// </summary>
        private static string MaskKey(string key)
        {
            if (String.IsNullOrEmpty(key))
            {
                return key;
            }
            return (key.Length > 8 ? key.Substring(0, 4) : "") + "****";
        }

        /// <summary>
        /// Masks each given key in the text; null or empty keys and keys of 8 characters or fewer
        /// are skipped, and a null or empty text is returned as is.
        /// </summary>
        private static string HideKeys(string text, params string[] keys)
        {
            if (String.IsNullOrEmpty(text) || keys == null)
            {
                return text;
            }
            foreach (string key in keys)
            {
                if (!String.IsNullOrEmpty(key) && key.Length > 8)
                {
                    text = text.Replace(key, MaskKey(key));
                }
            }
            return text;
        }
        #endregion
        #region .Login(long UserID, string DataJson)


        /// <summary>
        /// Authenticates the user, and on "0000" issues a new token and stores it in Application
        /// state and through Login under "&lt;UserID&gt;_&lt;Mac&gt;". Other devices are then sent
        /// a logout message. The whole body runs under lck, the same lock used for token checks.
        /// </summary>
        public void Login(long UserID, string DataJson, int specialPermission)
        {
            lock (lck)
            {
                Login obj = new Login();
                obj = JsonConvert.DeserializeObject<Login>(DataJson);
                packrequest.Data = new RequestData<object>();
                packrequest.Data = obj;
                // Auth fills UserID through ref; the token and cache key below depend on that
                // value, not on the 0 that DealRequest passes in.
                packresponse.Data = obj.Auth(ref UserID);

                if (packresponse.Data.NWRespCode == "0000")
                {

                    // The new token replaces the echoed request token in the response head, which
                    // DealRequest then masks in its log.
                    packresponse.Head.NWExID = GetExID(UserID, obj.Mac);

                    String key = UserID.ToString() + "_" + obj.Mac;

                    // true sets DBKeyTime to now, so the next 2160 minutes of requests do not
                    // write the token to the database again.
                    SaveNWExID(key, packresponse.Head.NWExID, true);

                    obj.MobileTokenKeySave(key, packresponse.Head.NWExID, obj.PushClientID, obj.HouseID, obj.DeviceInfo, obj.PackageName, obj.ClientVersionID, obj.ClientFlag, obj.PushClientToken);

                    //向其它CLIENT推送登出消息
                    obj.SendLogoutMsgToOtherDev(UserID, key);
                }

                Response = JsonConvert.SerializeObject(packresponse);
            }
        }

        /// <summary>
        /// Registers or updates the push details for a device. Kind 2 accounts skip the token
        /// check, while other accounts must present a still-valid token for
        /// "&lt;UserID&gt;_&lt;Mac&gt;".
        /// </summary>
        public void MobileTokenKeySave(long UserID, string DataJson, int specialPermission)
        {
            Login obj = new Login();
            obj = JsonConvert.DeserializeObject<Login>(DataJson);
            packrequest.Data = new RequestData<object>();
            packrequest.Data = obj;


            if (obj.AccountKind == 2)
            {//AccountKind为2，mac中存的是数据库的用户名,倒查UserID
                // For AccountKind 2 the incoming UserID is replaced by 1 before saving.
                UserID = 1;//处理客户端程序的问题.由于现在没有后台推送程序,先卸载UserID
                // Account, Mac and PushClientID are checked in this order; the first empty one
                // returns "-999" and nothing is saved.
                if (String.IsNullOrEmpty(obj.Account))
                {
                    packresponse.Data.NWRespCode = "-999";
                    packresponse.Data.NWErrMsg = "Account不能为空";
                    Response = JsonConvert.SerializeObject(packresponse);
                    return;
                }

                if (String.IsNullOrEmpty(obj.Mac))
                {
                    packresponse.Data.NWRespCode = "-999";
                    packresponse.Data.NWErrMsg = "Mac不能为空";
                    Response = JsonConvert.SerializeObject(packresponse);
                    return;
                }

                if (String.IsNullOrEmpty(obj.PushClientID))
                {
                    packresponse.Data.NWRespCode = "-999";
                    packresponse.Data.NWErrMsg = "PushClientID不能为空";
                    Response = JsonConvert.SerializeObject(packresponse);
                    return;
                }


                packresponse.Data = GetResponseData(obj.MobileTokenKeySave(UserID, obj.Mac, obj.Account, obj.PushClientID, obj.ClientFlag, obj.PushClientToken));
                Response = JsonConvert.SerializeObject(packresponse);
            }
            else
            {//AccountKind为1，mac中存的是物业服务APP的

                string key = UserID.ToString() + "_" + obj.Mac;
                key = UserID.ToString() + "_" + obj.Mac;
                // The token checked is the one echoed from the request head into
                // packresponse.Head; an invalid or expired one gives "-998" with a re-login
                // message.
                if (IsRightNWExID(key, packresponse.Head.NWExID) && !string.IsNullOrEmpty(packresponse.Head.NWExID))
                {
                    packresponse.Data = GetResponseData(obj.MobileTokenKeySave(key, packresponse.Head.NWExID, obj.PushClientID, obj.HouseID, obj.DeviceInfo, obj.PackageName, obj.ClientVersionID, obj.ClientFlag, obj.PushClientToken));
                }
                else
                {
                    packresponse.Data.NWRespCode = "-998";
                    packresponse.Data.NWErrMsg = "您的登录信息已失效，请重新登录";
                }

                Response = JsonConvert.SerializeObject(packresponse);
            }




        }
        #endregion
        #region 操作员配置


        /// <summary>
        /// Returns the special role rights for the caller and the requested TypeID through the List
        /// envelope, so an empty result is still "0000".
        /// </summary>
        public void GetSpecialRole(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.Entity.SpecialRoleRightE queryE = JsonConvert.DeserializeObject<SydeBex.Entity.SpecialRoleRightE>(DataJson);
            SydeBex.BLL.SystemBase.SystemRoleRight dao = new SydeBex.BLL.SystemBase.SystemRoleRight();
            List<SydeBex.Entity.SpecialRoleRightE> lst = dao.GetSystemSpecialRole(UserID, queryE.TypeID);

            packresponse.Data = GetResponseData<SydeBex.Entity.SpecialRoleRightE>(lst);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 缴费账单详情
        /// <summary>
        /// Returns the bill detail role rights for the caller; only UserID is passed to the lookup.
        /// </summary>
        public void GetDzBillInfoRole(long UserID, string DataJson, int specialPermission)
        {

            SydeBex.Entity.SpecialRoleRightE queryE = JsonConvert.DeserializeObject<SydeBex.Entity.SpecialRoleRightE>(DataJson);
            SydeBex.BLL.SystemBase.SystemRoleRight dao = new SydeBex.BLL.SystemBase.SystemRoleRight();
            List<SydeBex.Entity.SpecialRoleRightE> lst = dao.GetDzBillInfoRole(UserID);

            packresponse.Data = GetResponseData<SydeBex.Entity.SpecialRoleRightE>(lst);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion
        #region  即时通讯消息推送

        /// <summary>
        /// Stores an instant message from the posted data and returns the resulting ReturnCode; a
        /// null ReturnCode is reported as "-1".
        /// </summary>
        public void AddTimeMessage(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.Entity.System.ZNYWTimeMessageAdd objE = JsonConvert.DeserializeObject<SydeBex.Entity.System.ZNYWTimeMessageAdd>(DataJson);
            packrequest.Data = objE;

            packresponse.Data = GetResponseData( new SydeBex.BLL.SystemBase.SystemTimeMessage().AddTimeMessage(objE));
            Response = JsonConvert.SerializeObject(packresponse);

        }

        #endregion

        #region 查询通知置顶消息列表
        /// <summary>
        /// Queries push messages for the caller; the NSList envelope reports an empty list as "-1".
        /// </summary>
        public void GetPushMsgList(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.Entity.System.PushMsgQueryE queryE = JsonConvert.DeserializeObject<SydeBex.Entity.System.PushMsgQueryE>(DataJson);
            COSystemLib.Base.NSList<SydeBex.Entity.System.PushMsgE> lst = new SydeBex.BLL.SystemBase.PushMessage().Query(UserID, queryE);

            packrequest.Data = queryE;
            packresponse.Data = GetResponseData<SydeBex.Entity.System.PushMsgE>(lst);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 设置消息已读
        /// <summary>
        /// Marks one push message as read for this user and device Mac; the ReturnCode decides
        /// success.
        /// </summary>
        public void SetPushMsgRead(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.Entity.System.PushMsgQueryE queryE = JsonConvert.DeserializeObject<SydeBex.Entity.System.PushMsgQueryE>(DataJson);
            COSystemLib.Base.ReturnCode rc = new SydeBex.BLL.SystemBase.PushMessage().SetPushMsgRead(queryE.PushMsgID, UserID, queryE.Mac);


            packrequest.Data = queryE;
            packresponse.Data = GetResponseData(rc);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 设置消息已读_通过业务ID
        /// <summary>
        /// Marks messages read by business reference, with the branch chosen by the IDs. Example:
        /// BusinessID 5 with BusinessSubID 0 uses the two-level call; BusinessID 5 with SubID 3
        /// adds the sub ID; BusinessID 0 returns -9010.
        /// </summary>
        public void SetPushMsgRead_ByBusinessID(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.Entity.System.PushMsgQueryE_SetRead queryE = JsonConvert.DeserializeObject<SydeBex.Entity.System.PushMsgQueryE_SetRead>(DataJson);

            COSystemLib.Base.ReturnCode rc;

            if (queryE.BusinessID > 0 && queryE.BusinessSubID <= 0)
            {
                rc = new COSystemLib.Ado.SystemMobileMsgPush().SetPushMsgRead(queryE.BusinessKind, queryE.BusinessID, UserID);
            }
            else if (queryE.BusinessID > 0 && queryE.BusinessSubID > 0)
            {
                rc = new COSystemLib.Ado.SystemMobileMsgPush().SetPushMsgRead(queryE.BusinessKind, queryE.BusinessID, (long)queryE.BusinessSubID, UserID);
            }
            else
            {
                rc = new COSystemLib.Base.ReturnCode() { Code = -9010, Summary = "BusinessID不能为空" };
            }

            packrequest.Data = queryE;
            packresponse.Data = GetResponseData(rc);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 是否接收推送消息
        /// <summary>
        /// Turns push delivery on or off for this user and device Mac according to IsEnabled.
        /// </summary>
        public void SetIsReceivePush(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.Entity.System.PushMsgQueryE queryE = JsonConvert.DeserializeObject<SydeBex.Entity.System.PushMsgQueryE>(DataJson);
            COSystemLib.Base.ReturnCode rc = new SydeBex.BLL.SystemBase.PushMessage().SetIsReceivePush(queryE.IsEnabled, UserID, queryE.Mac);


            packrequest.Data = queryE;
            packresponse.Data = GetResponseData(rc);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion
        #region 位置更新
        /// <summary>
        /// Saves the location sent in the request; UserID is not passed, so the entity must
        /// identify the device itself.
        /// </summary>
        public void MobileTokenKeyLocationSave(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.Entity.System.MobileTokenKeyLocationE queryE = JsonConvert.DeserializeObject<SydeBex.Entity.System.MobileTokenKeyLocationE>(DataJson);
            COSystemLib.Base.ReturnCode rc = new SydeBex.BLL.SystemBase.MobileTokenKeyLocation().Save(queryE);


            packrequest.Data = queryE;
            packresponse.Data = GetResponseData(rc);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region .Logout(long UserID, string DataJson)
        /// <summary>
        /// Logs the user out for the Mac in the request; the envelope returned by Login.Logout is
        /// sent back unchanged.
        /// </summary>
        public void Logout(long UserID, string DataJson, int specialPermission)
        {
            Login obj = new Login();
            obj = JsonConvert.DeserializeObject<Login>(DataJson);
            packrequest.Data = new RequestData<object>();
            packrequest.Data = obj;
            packresponse.Data = obj.Logout(UserID, obj.Mac);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion
        #region .ChangePassWord(long UserID, string DataJson)
        /// <summary>
        /// Password change is carried out entirely by the Login object built from the request data;
        /// its envelope is returned as is.
        /// </summary>
        public void ChangePassWord(long UserID, string DataJson, int specialPermission)
        {

            Login obj = new Login();
            obj = JsonConvert.DeserializeObject<Login>(DataJson);
            packrequest.Data = new RequestData<object>();
            packrequest.Data = obj;
            packresponse.Data = obj.ChangePassWord();
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region .QueryCity(long UserID, string DataJson)
        /// <summary>
        /// Returns cities for the requested CityID through the envelope built by City.GetCitys.
        /// </summary>
        public void QueryCity(long UserID, String DataJson, int specialPermission)
        {
            City obj = new City();
            CityE objE = JsonConvert.DeserializeObject<CityE>(DataJson);

            packresponse.Data = obj.GetCitys(objE.CityID);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region .QueryProject(long UserID, string DataJson)
        /// <summary>
        /// Returns the project list filtered by the request entity and the caller's UserID.
        /// </summary>
        public void QueryProject(long UserID, String DataJson, int specialPermission)
        {
            Project obj = new Project();
            ProjectEntity objE = JsonConvert.DeserializeObject<ProjectEntity>(DataJson);
            packresponse.Data = obj.GetProjectList(objE, UserID);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion
    }
}
