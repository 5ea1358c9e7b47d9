/*
 * Pushes one salary payment batch to a remote audit service as signed JSON and records the outcome
 * in the database. PostSalarySync loads the batch header, its salary items and its per-person pay
 * relations, then either sends everyone in one push or splits people by listed level-3 department,
 * with a last push for the rest. Each push goes through DoPushData, which builds the body with
 * GetSalaryJson, sends it with HttpPostWithSecret to the address from GetUrl and, when the reply
 * status is "1", reopens the batch and flags the pushed relations. The two static fields are read
 * once from system parameters and joined to form that address.
 */
using System;
using System.Linq;
using System.Text;
using System.Net;
using System.IO;
using System.Data;
using System.Security.Cryptography;

using COSystemLib.Log;
using COSystemLib.Base;
using COSystemLib.Ado;
using COSystemLib;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;


namespace Obtelix.Interface
{
    public static class RenteRenSalarySync
    {
        /// <summary>
        /// Both values are read once, when the class is first used; GetUrl joins them with no
        /// separator in between.
        /// </summary>
        static readonly string PostServer = (new COSystemLib.Ado.SystemParamValue()).getParamValue("60200068", "2");//推送服务
        static readonly string SalarySyncPath = (new COSystemLib.Ado.SystemParamValue()).getParamValue("60200068", "3"); //薪酬推送服务


        #region 地产薪酬审核数据推送
        /// <summary>
        /// Returns the raw reply text of the last push made, a fixed Chinese message when the batch
        /// cannot be pushed, or an empty string when every split push is skipped.
        /// </summary>
        public static string PostSalarySync(long CAID)
        {
            string Msg = string.Empty;
            DataTable MainData = new DataTable();
            // Style 25 converted to seven characters keeps only the year and month as "yyyy-mm";
            // style 120 gives createTime as "yyyy-mm-dd hh:mi:ss".
            string SQLStr = @"SELECT ID salaryBatchId, convert(varchar(7),PayMonth,25) PayMonth, SubjectText, CONVERT(VARCHAR(20),OpDate,120) AS createTime,SalaryDepartmentID 
                           FROM HR_CompanyAccount (NOLOCK) 
                           WHERE ID='" + CAID + @"' ";
            DataSource.Query(SQLStr, null, MainData);

            // Nothing is pushed unless the batch row exists and names at least one salary
            // department; only the first row is used from here on.
            if (MainData == null || MainData.Rows.Count == 0 || MainData.Rows[0]["SalaryDepartmentID"].ToString().Equals(""))
            {
                Msg = "本次发放，不能推送到地产审核";
                return Msg;
            }

            // Holds every salary item of the batch, one row per user and item; GetSalaryJson
            // filters it per person.
            DataTable SalaryData = new DataTable();
            SQLStr = @"SELECT UserID,
                           SalaryID,
                           PersonMoney 
                    From dbo.HR_Salary
                    WHERE CAID='" + CAID + @"' ";
            DataSource.Query(SQLStr, null, SalaryData);

            /////////////推送审核人员
            string SalaryDepartmentID = MainData.Rows[0]["SalaryDepartmentID"].ToString();
            // SalaryDepartmentID is a comma-separated list split by f_splitstr; only the listed
            // departments at LevelID 3 become separate push groups.
            SQLStr = @"Select DepartmentID,DepartmentName From System_department (NOLOCK) Where LevelID = 3 And DepartmentID IN (Select F1 From dbo.f_splitstr('" + SalaryDepartmentID.Replace("'", "''") + @"',','))";
            DataTable Level3Departments = new DataTable();
            DataSource.Query(SQLStr, null, Level3Departments);

            DataTable MainUserData = new DataTable();
            // With no level-3 department in the list, the whole batch goes in one push with no
            // department suffix on the batch id or subject.
            if (Level3Departments == null || Level3Departments.Rows.Count == 0)
            {
                // operateType is '1' when the relation has no VerifyFlag yet, '2' when it has one
                // and was updated after creation, and '' when it has one but CreateTime equals
                // UpdateTime.
                SQLStr = @"SELECT SU.Account userLoginName, 
                                  SP.ID salaryId,
                                  Left(sp.PayMonth,4)+'-'+RIGHT(sp.PayMonth,2) salaryMonth,
                                  Case When SP.VerifyFlag Is Not NULL 
                                       Then 
                                            Case When SP.CreateTime = SP.UpdateTime Then '' Else '2' End
                                       Else '1'
                                  End operateType,
                                  SP.Remark,
                                  SP.UserID,
                                  SD.LevelID,
                                  SD.DepartmentName
                            FROM HR_SalaryPayRelation (NOLOCK) SP
                            LEFT JOIN dbo.System_Users (NOLOCK) SU  ON SP.userid = SU.UserID
                            Left Join System_department (NoLock) SD ON SU.DepartmentID =SD.DepartmentID
                            WHERE CAID='" + CAID + @"' ";
                DataSource.Query(SQLStr, null, MainUserData);
                Msg = DoPushData(CAID, MainData, MainUserData, SalaryData, "", "");
            }
            else
            {
                //判断之前是否已经有审核，有则只推送为被推送对象
                bool IsAfterVerify = false;
                // Any relation of the batch that already carries a VerifyFlag marks the batch as
                // pushed before; from then on a group is sent again only if it still holds a row
                // whose VerifyFlag is null.
                SQLStr = @"Select count(1) From HR_SalaryPayRelation (NOLOCK) Where CAID='" + CAID + @"' And VerifyFlag is not null";
                DataTable CountData = new DataTable();
                DataSource.Query(SQLStr, null, CountData);
                // A count query returns exactly one row, so reading the first cell does not need a
                // row check.
                if (PublicFuction.CNullToInt(CountData.Rows[0][0]) > 0)
                {
                    IsAfterVerify = true;
                }

                //检查是否存在未分入地产组织的记录
                string querystr = "Select -1 ";
                foreach (DataRow row in Level3Departments.Rows)
                {
                    MainUserData = new DataTable();
                    string LevelDepartmentID = row["DepartmentID"].ToString();
                    string LevelDepartmentName = row["DepartmentName"].ToString();

                    // Gathers each level-3 department and all its descendants, so the remainder
                    // query below can find people outside every group.
                    querystr += @" Union Select DepartmentID From dbo.FN_System_Department_ChildrenALL('" + LevelDepartmentID.Replace("'", "''") + @"')";

                    // Selects the people whose department lies anywhere in this level-3
                    // department's subtree; a null VerifyFlag is read as 0.
                    SQLStr = @"SELECT SU.Account userLoginName, 
                                  SP.ID salaryId,
                                  Left(sp.PayMonth,4)+'-'+RIGHT(sp.PayMonth,2) salaryMonth,
                                  Case When SP.VerifyFlag Is Not NULL 
                                       Then 
                                            Case When SP.CreateTime = SP.UpdateTime Then '' Else '2' End
                                       Else '1'
                                  End operateType,
                                  SP.Remark,
                                  SP.UserID,
                                  IsNull(SP.VerifyFlag,0) VerifyFlag
                            FROM HR_SalaryPayRelation (NOLOCK) SP
                            LEFT JOIN dbo.System_Users (NOLOCK) SU  ON SP.userid = SU.UserID
                            WHERE CAID='" + CAID + @"' And SU.DepartmentID IN (Select DepartmentID From dbo.FN_System_Department_ChildrenALL('" + LevelDepartmentID.Replace("'", "''") + @"') ) ";
                    DataSource.Query(SQLStr, null, MainUserData);
                    // When a group qualifies, all its rows are sent, including ones already
                    // flagged; Msg keeps only the reply of the latest push.
                    if (IsAfterVerify)
                    {
                        if (MainUserData.Select(" VerifyFlag = 0 ").Length > 0)
                        {
                            // The department id and name go into the push, so the batch id becomes
                            // "<batch>-<departmentId>" and the subject gets " - <name>".
                            Msg = DoPushData(CAID, MainData, MainUserData, SalaryData, LevelDepartmentID, LevelDepartmentName);
                        }
                    }
                    else
                    { 
                        Msg = DoPushData(CAID, MainData, MainUserData, SalaryData, LevelDepartmentID, LevelDepartmentName);
                    }
                }

                //判断是否全部参数薪酬的地产部门是否都进行分组
                MainUserData = new DataTable();
                // Remainder group: people whose department is not under any listed level-3
                // department, pushed under the plain batch id.
                SQLStr = @"SELECT SU.Account userLoginName, 
                                  SP.ID salaryId,
                                  Left(sp.PayMonth,4)+'-'+RIGHT(sp.PayMonth,2) salaryMonth,
                                  Case When SP.VerifyFlag Is Not NULL 
                                       Then 
                                            Case When SP.CreateTime = SP.UpdateTime Then '' Else '2' End
                                       Else '1'
                                  End operateType,
                                  SP.Remark,
                                  SP.UserID,
                                  IsNull(SP.VerifyFlag,0) VerifyFlag
                            FROM HR_SalaryPayRelation (NOLOCK) SP
                            LEFT JOIN dbo.System_Users (NOLOCK) SU  ON SP.userid = SU.UserID
                            WHERE CAID='" + CAID + @"' And SU.DepartmentID Not IN (" + querystr + @") ";
                DataSource.Query(SQLStr, null, MainUserData);
                if (MainUserData != null && MainUserData.Rows.Count > 0)
                {
                    if (IsAfterVerify)
                    {
                        if (MainUserData.Select(" VerifyFlag = 0 ").Length > 0)
                        {
                            Msg = DoPushData(CAID, MainData, MainUserData, SalaryData, "", "");
                        }
                    }
                    else
                    {
                        Msg = DoPushData(CAID, MainData, MainUserData, SalaryData, "", "");
                    }
                }
            }
            return Msg;
        }

        /// <summary>
        /// Sends one group and returns the reply text; any failure inside the try, from the request
        /// or from reading the reply, is logged and turned into a fixed JSON reply with status "0".
        /// </summary>
        private static string DoPushData(long CAID, DataTable dataMain, DataTable MainUserData, DataTable SalaryData, string Level3DepartmentID, string Level3DepartmentName)
        {
            string url = GetUrl("SalaryAudit");
            try
            {
                string visitmessage = string.Empty;
                visitmessage = HttpPostWithSecret(url, GetSalaryJson(dataMain, MainUserData, SalaryData, Level3DepartmentID, Level3DepartmentName));

                new Logger().LogException("地产薪酬审核提交返回:" + visitmessage, new Exception("地产薪酬审核提交"));
                // A reply that is not JSON, or has no status token, throws here and ends in the
                // catch block.
                JObject jo = JObject.Parse(visitmessage);
                if ((jo.SelectToken("status")).ToString() == "1")
                {
                    // On success the batch is reopened (IsClose 0) and set to FlowStatus 1, once
                    // for each successful group push.
                    string SQLStr = @"UPDATE  HR_CompanyAccount
                                    SET     IsClose = 0 ,
                                            FlowStatus = 1
                                    WHERE ID='" + CAID + @"'";
                    DataSource.Query(SQLStr, null, new DataTable());

                    //更新推送状态
                    string RelationID = string.Empty;
                    // Builds a comma list of the pushed relation ids; rows 5 and 9 give "5,9," and
                    // the trimming below turns it into "5,9".
                    foreach (DataRow row in MainUserData.Rows)
                    {
                        RelationID += row["salaryId"].ToString() + ",";
                    }
                    if (RelationID.Length > 0)
                    {
                        RelationID = RelationID.Substring(0, RelationID.LastIndexOf(","));
                        SQLStr = @" Update HR_SalaryPayRelation
                             Set VerifyFlag = -1
                             WHERE ID IN (" + RelationID + @") And CAID='" + CAID + @"' And ISNUll(VerifyFlag, -1) != 1  ";
                        DataSource.Query(SQLStr, null, new DataTable());
                    }
                }
                else
                {
                    new Logger().LogException("地产薪酬审核提交失败:" + (jo.SelectToken("message")).ToString(), new Exception("地产薪酬审核提交"));
                }
                return visitmessage;
            }
            catch (Exception e)
            {
                new Logger().LogException("地产薪酬审核提交失败:" + e.ToString(), new Exception("地产薪酬审核提交"));
                // Returns the same shape as a service reply, so PostSalarySync passes on JSON text
                // in both cases.
                return "{\"status\":\"0\",\"message\":\"提交失败\"}";
            }
        }

        //薪酬审核
        private static string GetSalaryJson(DataTable MainData, DataTable MainUserData, DataTable SalaryData, string Level3DepartmentID, string Level3DepartmentName)
        {
            // Parameter type 60200069 lists the salary item types: each row's ParamValue is
            // matched to a SalaryID and its ParamValueName becomes a JSON key.
            COSystemLib.Ado.SystemParamValue paramValue = new COSystemLib.Ado.SystemParamValue();
            DataTable SalaryTypeData = paramValue.queryParam(" And ParamTypeID = '60200069' ");

            StringBuilder sbRow = new StringBuilder();
            sbRow.Append("{");
            // The JSON is assembled by hand; only subject and remark pass through JsonEscape, the
            // other values are inserted as they are.
            sbRow.Append("\"salaryBatchId\":\"" + MainData.Rows[0]["salaryBatchId"] + (Level3DepartmentID.Equals("") ? "" : "-" + Level3DepartmentID) + "\",");
            // An empty SubjectText is replaced by the pay month followed by "月薪酬".
            sbRow.Append("\"subject\":\"" + JsonEscape((MainData.Rows[0]["SubjectText"].ToString().Equals("") ? (MainData.Rows[0]["PayMonth"] + "月薪酬") : MainData.Rows[0]["SubjectText"].ToString()) + (Level3DepartmentID.Equals("") ? "" : " - " + Level3DepartmentName)) + "\",");
            sbRow.Append("\"createTime\":\"" + MainData.Rows[0]["createTime"] + "\",\"salaryList\":[");
            foreach (DataRow row in MainUserData.Rows)
            {
                sbRow.Append("{");
                sbRow.Append("\"userLoginName\":\"").Append(row["userLoginName"].ToString()).Append("\",");
                sbRow.Append("\"salaryMonth\":\"").Append(row["salaryMonth"].ToString()).Append("\",");
                sbRow.Append("\"salaryId\":\"").Append(row["salaryId"].ToString()).Append("\",");
                sbRow.Append("\"operateType\":\"").Append(row["operateType"].ToString()).Append("\",");
                // The filter puts UserID in without quotes, so it is compared as a number against
                // the UserID column.
                DataRow[] SalaryItems = SalaryData.Select("UserID=" + row["UserID"].ToString());
                bool IsHaveItem = false;
                // Every configured item type gets a key for each person, so all records carry the
                // same set of keys; matching ignores case and the first matching item wins.
                foreach (DataRow dr in SalaryTypeData.Rows)
                {
                    IsHaveItem = false;
                    foreach (DataRow item in SalaryItems)
                    {
                        if (dr["ParamValue"].ToString().ToLower() == item["SalaryID"].ToString().ToLower())
                        {
                            // The amount is written as a quoted string after CNullToDec, not as a
                            // JSON number.
                            sbRow.Append("\"" + dr["ParamValueName"].ToString() + "\":\"" + PublicFuction.CNullToDec(item["PersonMoney"]) + "\",");
                            IsHaveItem = true;
                            break;
                        }
                    }
                    //不存在给0
                    if (!IsHaveItem)
                    {
                        // A type the person has no item for is sent as "0" rather than left out.
                        sbRow.Append("\"" + dr["ParamValueName"].ToString() + "\":\"0\",");
                    }
                }
                sbRow.Append("\"remark\":\"").Append(JsonEscape(row["Remark"].ToString())).Append("\"");
                sbRow.Append("},");
            }

            // Drops the comma after the last salary record, if any, before the list is closed.
            if (sbRow[sbRow.Length - 1] == ',')
            {
                sbRow.Length--;
            }
            // With no people the last character is '[', nothing is trimmed and the list closes as
            // "salaryList":[]}.
            sbRow.Append("]}");
            return sbRow.ToString();
        }

        /// <summary>
        /// JsonConvert.ToString returns a quoted JSON string literal; cutting its first and last
        /// characters leaves the escaped content for the hand-written quotes around it.
        /// </summary>
        private static string JsonEscape(string value)
        {
            string quoted = JsonConvert.ToString(value);
            return quoted.Substring(1, quoted.Length - 2);
        }

        /// <summary>
        /// Only "SalaryAudit" is known; any other type yields an empty string, which the Uri
        /// constructor in HttpPostWithSecret rejects.
        /// </summary>
        private static string GetUrl(string SyncType)
        {
            switch (SyncType)
            {
                case "SalaryAudit":
                    return PostServer + SalarySyncPath;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Posts the JSON as UTF-8 with clientKey, reqTime and authCode headers and returns the
        /// reply body, also for HTTP error replies.
        /// </summary>
        private static string HttpPostWithSecret(string visitUrl, string jsonvisit)
        {
            HttpWebRequest embodyRequest = null;
            // ServicePointManager settings are process-wide, so this callback and the TLS setting
            // below apply to every request the process makes afterwards.
            ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(CheckValidationResult);
            Uri ApiUri = new Uri(visitUrl);
            if (ApiUri.ToString().StartsWith("https", StringComparison.OrdinalIgnoreCase))
            {
                // HTTPS requests use HTTP/1.0 without keep-alive and force TLS 1.2.
                embodyRequest = WebRequest.Create(ApiUri) as HttpWebRequest;
                embodyRequest.ProtocolVersion = HttpVersion.Version10;
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                embodyRequest.KeepAlive = false;

            }
            else
            {
                embodyRequest = (HttpWebRequest)WebRequest.Create(ApiUri);
            }

            embodyRequest.ContentType = "application/json";
            embodyRequest.Method = "POST";

            string CHB_DEP_KEY = new COSystemLib.Ado.SystemParamValue().getParamValue("60200068", "4");
            // reqTime is the current UTC time in whole milliseconds since the Unix epoch.
            string time = ((long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalMilliseconds).ToString();

            string CHB_DEP_SECRET = new COSystemLib.Ado.SystemParamValue().getParamValue("60200068", "5");
            // authCode is the lowercased Util.MD5_32 of key, secret and time concatenated in that
            // order, so the time sent in reqTime must be the same value hashed here.
            string Md5CodeString = Util.MD5_32(CHB_DEP_KEY + CHB_DEP_SECRET + time).ToLower();

            embodyRequest.Headers.Add("clientKey", CHB_DEP_KEY);
            embodyRequest.Headers.Add("reqTime", time);
            embodyRequest.Headers.Add("authCode", Md5CodeString);

            // The log entry holds the key, time, address and body, but not the secret.
            new Logger().LogException("地产薪酬审核提交内容:" + "clientKey:" + CHB_DEP_KEY + ";reqTime:" + time + ";visitUrl:" + visitUrl + ";jsonvisit" + jsonvisit, new Exception("地产薪酬审核提交"));

            // The body must be written and the stream closed before GetResponse is called.
            using (Stream stream = embodyRequest.GetRequestStream())
            {
                byte[] buffer = System.Text.Encoding.UTF8.GetBytes(jsonvisit);
                stream.Write(buffer, 0, buffer.Length);
            }

            string visitmessage = string.Empty;
            WebResponse answerResponse;
            // For an HTTP error status the WebException carries the response and its body is read
            // as usual; with no response at all the value is null and reading it throws, which
            // DoPushData catches.
            try
            {
                answerResponse = embodyRequest.GetResponse();
            }
            catch (WebException webEx)
            {
                answerResponse = (HttpWebResponse)webEx.Response;
            }

            using (StreamReader answerReader = new StreamReader(answerResponse.GetResponseStream(), Encoding.UTF8))
            {
                visitmessage = answerReader.ReadToEnd();
            }

            return visitmessage;
        }

        /// <summary>
        /// Accepts a server certificate only when the platform reports no policy errors for it.
        /// </summary>
        private static bool CheckValidationResult(object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors errors)
        {
            return errors == SslPolicyErrors.None;
        }

        #endregion
    }
}
