/*
 * Posts a workflow step notification to an external HTTP endpoint and records every outcome in
 * System_OperationLog. SendBPMStep fills bizCode, flowInstance and flowType from the step summary
 * table through GetTBInfo, while the caller supplies flowState. It then builds a fixed-order
 * key=value string ending with a secret from system parameter 30320001/10. Sign hashes that string
 * with MD5, the hash goes into the JSON body, and DoHttpPost sends it to the URL from parameter
 * 30320001/9. Failures are logged rather than thrown to the caller.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Security.Cryptography;
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;
using System.Data;
namespace Obtelix.Interface
{
    /// <summary>
    /// 绿城步骤信息接口
    /// </summary>
    public class Tb_SendBPMStepInfo
    {
        /// <summary>
        /// Reads the first row for the task from the summary table, whose database prefix comes
        /// from BPMDBSetting.DBNameSql. With no row the entity is left unchanged. flowType codes
        /// map 1 → bid_invite, 2 → bid_win and 3 → bid_fail, and any other code keeps the entity's
        /// previous flowType.
        /// </summary>
        public static void GetTBInfo(Tb_BPMStepInfoEntity entity, long taskID)
        {
            string StrSql = string.Empty;

            StrSql = @"SELECT 自定义字段03_500 as bizCode,TaskID as flowInstance,TenderingType as flowType FROM " + COSystemLib.BPMWorkFlow.BPMDBSetting.DBNameSql + "BPM_2018_流程表单步骤汇总表 where TaskID=@TaskID";

            DataTable dt = new DataTable();
            ParameterList plist = new ParameterList();
            plist.addParameter("@TaskID", SqlDbType.BigInt, 0, taskID);
            DataSource.Query(StrSql, plist, dt);

            if (dt != null)
            {
                if (dt.Rows.Count > 0)
                {
                    entity.bizCode = PublicFuction.CNullToStr(dt.Rows[0]["bizCode"]);
                    entity.flowInstance = PublicFuction.CNullToStr(dt.Rows[0]["flowInstance"]);
                    if (PublicFuction.CNullToStr(dt.Rows[0]["flowType"]) == "1")
                        entity.flowType = "bid_invite";
                    else if (PublicFuction.CNullToStr(dt.Rows[0]["flowType"]) == "2")
                        entity.flowType = "bid_win";
                    else if (PublicFuction.CNullToStr(dt.Rows[0]["flowType"]) == "3")
                        entity.flowType = "bid_fail";
                }
            }
        }

        /// <summary>
        /// entity.flowState must be set before the call, because only the other fields are loaded
        /// here. Every exception is caught, and the log then holds whatever StrResult had reached,
        /// possibly empty.
        /// </summary>
        public static void SendBPMStep(Tb_BPMStepInfoEntity entity, long taskID,string stepID,int type)
        {
            string StrJson = string.Empty;
            string StrResult = string.Empty;
            string msg = "流程";
            try
            {
                GetTBInfo(entity, taskID);
                string url = GetPostUrl(entity);
                string securityKey = new SystemParamValue().getParamValue("30320001", "10").ToString();
                string sign = string.Empty;
                // The signed text uses this exact field order with the key appended bare. For
                // example, bizCode=B1, flowInstance=42, flowState=S and flowType=bid_win give
                // "bizCode=B1&flowInstance=42&flowState=S&flowType=bid_win&<key>".
                sign += "bizCode=" + entity.bizCode;
                sign += "&flowInstance=" + entity.flowInstance;
                sign += "&flowState=" + entity.flowState;
                sign += "&flowType=" + entity.flowType;
                sign += "&" + securityKey;
                string s1 = Sign(sign, "utf-8");
                // The JSON is assembled by concatenation in the same field order, with the MD5 hex
                // in "sign".
                StrJson = "{\"bizCode\":\"" + entity.bizCode + "\",\"flowInstance\":\"" + entity.flowInstance + "\",\"flowState\":\"" + entity.flowState + "\",\"flowType\":\"" + entity.flowType + "\",\"sign\":\"" + s1 + "\"}";
                // DoHttpPost returns a WebException's message instead of throwing, so a network or
                // HTTP error is logged here as if it were the response text.
                StrResult = DoHttpPost(StrJson,url);
                msg = string.Format("{0}TaskID={1}, json信息：{2} 步骤信息发送结果：{3}", msg, taskID, StrJson, StrResult);
                AddLog(msg);
            }
            catch (Exception ex)
            {
                msg = string.Format("{0}TaskID={1} 步骤信息发送结果:{2},{3}", msg, taskID, StrResult, ex.Message);
                AddLog(msg);
            }
        }
        //获取处理人姓名
        public static string GetHandlerUserName(string account)
        {
            string name = string.Empty;
            string strsql = string.Empty;
            strsql = "SELECT * FROM dbo.System_Users WHERE Account=@Account";
            ParameterList pList = new ParameterList();
            pList.addParameter("@Account", SqlDbType.VarChar, 0, account);
            DataTable dt = new DataTable();
            DataSource.Query(strsql, pList, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
               name= PublicFuction.CNullToStr(dt.Rows[0]["UserName"]);
            }
            return name;
        }
        //发送URL
        public static string GetPostUrl(Tb_BPMStepInfoEntity entity )
        {
            // The URL is read from the parameter on every call and logged each time.
            SystemParamValue pValue = new SystemParamValue();
            //绿城步骤信息发送URL
            string url = pValue.getParamValue("30320001", "9").ToString();
            string msg = string.Format("步骤信息发送URL:{0}", url);
            AddLog(msg);
            return url;
        }
        #region Http请求接口
        /// <summary>
        /// The body is UTF-8, and ContentLength is the byte count, not the character count, so a
        /// three-byte Chinese character counts 3. Only WebException is caught, so other errors,
        /// such as a malformed URL, reach the caller.
        /// </summary>
        public static string DoHttpPost(string json, string url)
        {
            string result = "";
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "POST";
                request.ContentType = "application/json";
                byte[] data = Encoding.UTF8.GetBytes(json);
                request.ContentLength = data.Length;
                using (Stream reqStream = request.GetRequestStream())
                {
                    reqStream.Write(data, 0, data.Length);
                    reqStream.Close();
                }
                // HttpWebRequest.GetResponse throws WebException for non-success HTTP statuses, so
                // those end in the catch and return the exception message.
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                Stream resStream = response.GetResponseStream();
                using (StreamReader reader = new StreamReader(resStream, Encoding.UTF8))
                {
                    result = reader.ReadToEnd();
                }
            }
            catch (WebException ex)
            {
                result = ex.Message;
            }
            string msg = string.Format("绿城招标接口:{0},{1}", url, result);
            AddLog(msg);
            return result;
        }
        #endregion

        #region MD5加密
        /// <summary>
        /// MD5加密
        /// </summary>
        public static string Sign(string prestr, string _input_charset)
        {
            // Hashes the text encoded in the given charset and returns 32 lowercase hex
            // characters. Each byte is padded to two digits, so 0x0A becomes "0a" rather than "a".
            StringBuilder sb = new StringBuilder(32);

            MD5 md5 = new MD5CryptoServiceProvider();
            byte[] t = md5.ComputeHash(Encoding.GetEncoding(_input_charset).GetBytes(prestr));
            for (int i = 0; i < t.Length; i++)
            {
                sb.Append(t[i].ToString("x").PadLeft(2, '0'));
            }

            return sb.ToString();
        }
        #endregion

        /// <summary>
        /// Writes one operation-log row for the current user with TypeID 0 and an empty IP. The
        /// summary parameter is declared with size 500.
        /// </summary>
        private static void AddLog(string msg)
        {
            string sql = @"INSERT INTO dbo.System_OperationLog(UserID,Summary,OperatorDate,IP,TypeID )
                            VALUES (@UserID,@Summary,GETDATE(),'',0)";
            ParameterList pList = new ParameterList();
            pList.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            pList.addParameter("@Summary", SqlDbType.VarChar, 500, msg);
            DataSource.Execute(sql, pList);
        }
    }
}
