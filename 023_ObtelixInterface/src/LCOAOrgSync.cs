/*
 * Pulls departments, positions and users from a remote org-data HTTP API and upserts each record
 * into local sync tables. Connection settings and the last sync time are read lazily from system
 * parameter type 90100925 and cached on the instance. Each sync step builds a signed GET URL with
 * GetUrl, fetches JSON with GetHttp, deserializes it into the nested Root/Entity classes, flattens
 * every entity into a Hashtable and hands it to OperDB. OperDB writes one parameterized IF NOT
 * EXISTS insert-else-update statement per record. Sync chains the three steps, then records the
 * new sync time and runs a consolidation procedure.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net;
using System.IO;
using COSystemLib.Log;
using COSystemLib;
using COSystemLib.Base;
using Newtonsoft.Json;

namespace Obtelix.Interface
{

    public class LCOAOrgSync
    {
        /// <summary>
        /// Cached configuration values. Null or empty means not loaded yet, so a parameter that is
        /// stored empty is read from the database again on every access.
        /// </summary>
        string _baseUrl, _partnerID, _partnerSecret, _bsid, _lastSyncTime;

        /// <summary>
        /// Writes request and response traces through DBLogger. This is separate from AddLog, which
        /// writes to System_OperationLog.
        /// </summary>
        readonly COSystemLib.Log.ILogger dbLog = new COSystemLib.Log.DBLogger();

        public string BaseUrl
        {
            get
            {
                if (string.IsNullOrEmpty(_baseUrl))
                {
                    // Parameter 3 of type 90100925. The value is read once and reused for the life
                    // of this instance.
                    _baseUrl = new COSystemLib.Ado.SystemParamValue().getParamValue("90100925", "3");
                }
                return _baseUrl;
            }
        }

        public string PartnerID
        {
            get
            {
                if (string.IsNullOrEmpty(_partnerID))
                {
                    _partnerID = new COSystemLib.Ado.SystemParamValue().getParamValue("90100925", "4");
                }
                return _partnerID;
            }
        }

        public string PartnerSecret
        {
            get
            {
                if (string.IsNullOrEmpty(_partnerSecret))
                {
                    _partnerSecret = new COSystemLib.Ado.SystemParamValue().getParamValue("90100925", "5");
                }
                return _partnerSecret;
            }
        }

        public string BSID
        {
            get
            {
                if (string.IsNullOrEmpty(_bsid))
                {
                    _bsid = new COSystemLib.Ado.SystemParamValue().getParamValue("90100925", "6");
                }
                return _bsid;
            }
        }

        /// <summary>
        /// Builds a new signature on every read, so each URL carries its own timestamp.
        /// </summary>
        public string AttachUrl
        {
            get
            {
                // Subtracts the Unix epoch, converted to local time, from the local now, giving
                // milliseconds since the epoch. A tick is 100 ns, so dividing by 10000 turns ticks
                // into milliseconds.
                long t = (DateTime.Now.Ticks - TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1, 0, 0, 0, 0)).Ticks) / 10000;
                string s = "timestamp=" + t + "&partnerSecret=" + PartnerSecret;
                // The sign is the lowercase hex MD5 of "timestamp=<t>&partnerSecret=<secret>". It
                // uses the same t that is sent in the query, so the two must come from this one
                // computation.
                string sign = System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(s, "MD5").ToLower();
                // Starts with '&' because GetUrl appends it directly after its own query
                // parameters.
                return "&partnerId=" + PartnerID + "&timestamp=" + t + "&sign=" + sign;
            }
        }

        /// <summary>
        /// Parameter 7 of the same type is the one UpdateSyncTime overwrites. The cached copy on
        /// this instance is not refreshed after that write, so only a new instance sees the new
        /// time.
        /// </summary>
        public string LastSyncTime
        {
            get
            {
                if (string.IsNullOrEmpty(_lastSyncTime))
                {
                    _lastSyncTime = new COSystemLib.Ado.SystemParamValue().getParamValue("90100925", "7");
                }
                return _lastSyncTime;
            }
        }

        /// <summary>
        /// Runs departments, then positions, then users, then stamps the sync time and runs the
        /// consolidation procedure. Any exception skips every later step, including the time stamp,
        /// so the next run asks again from the same begin date. A step that finds no records only
        /// logs, so the time still advances.
        /// </summary>
        public void Sync()
        {
            try
            {

                DeptSync();
                PositionSync();
                UserSync();
                UpdateSyncTime();
                // Runs after the time stamp has been written, so if this procedure throws, the
                // sync time has already advanced even though the exception is caught and logged.
                DataSource.RunProc("Proc_OACRM_DeptUsersSync", null);
            }
            catch (Exception ex)
            {
                // Only the message is logged. The exception is swallowed, so callers of Sync never
                // see a failure.
                AddLog(ex.Message);
            }
        }

        public void DeptSync()
        {
            string url = GetUrl("unit");
            string jsonStr = GetHttp(url);
            DeptRoot deptRoot = JsonConvert.DeserializeObject<DeptRoot>(jsonStr);


            // Records are written only when the API reports errorcode "0" and returns at least one
            // department.
            if (deptRoot.errorcode.Equals("0") && deptRoot.data.Count > 0)
            {
                List<DeptEntity> list = deptRoot.data;

                foreach (DeptEntity item in list)
                {
                    Hashtable ht = new Hashtable();
                    ht.Add("orgUnitCode", item.orgUnitCode);
                    ht.Add("orgUnitName", item.orgUnitName);
                    ht.Add("orgUnitType", item.orgUnitType);
                    ht.Add("orgUnitTypeName", item.orgUnitTypeName);
                    ht.Add("orgUnitLever", item.orgUnitLever);
                    ht.Add("orgUnitLeverName", item.orgUnitLeverName);
                    ht.Add("orderIndex", item.orderIndex);
                    ht.Add("status", item.status);
                    ht.Add("statusText", item.statusText);
                    ht.Add("upperOrgUnitCode", item.upperOrgUnitCode);
                    ht.Add("upperOrgUnitName", item.upperOrgUnitName);
                    ht.Add("functionOfDeptCode", item.functionOfDeptCode);
                    ht.Add("functionOfDeptName", item.functionOfDeptName);
                    ht.Add("areaCode", item.areaCode);
                    ht.Add("areaName", item.areaName);
                    ht.Add("leaderCode", item.leaderCode);
                    ht.Add("leaderName", item.leaderName);
                    ht.Add("subLeaderCode", item.subLeaderCode);
                    ht.Add("subLeaderName", item.subLeaderName);
                    ht.Add("verticalUnitCode", item.verticalUnitCode);
                    ht.Add("verticalUnitName", item.verticalUnitName);

                    // Upserts into LC_OA_DepSync keyed on orgUnitCode. A code already present
                    // updates that row in place.
                    OperDB("LC_OA_DepSync", ht, "orgUnitCode");
                }
            }
            else
            {
                // The message embeds the full URL, including partnerId and sign, plus the raw
                // response body.
                string msg = "OA与CRM部门同步(" + url + "):" + jsonStr;
                if (!deptRoot.errorcode.Equals("0"))
                {
                    // A non-zero errorcode throws so that Sync skips the later steps and leaves
                    // the sync time unchanged. Errorcode "0" with an empty list only logs.
                    throw new Exception(msg);
                }
                AddLog(msg);
            }
        }

        public void PositionSync()
        {
            string url = GetUrl("position");
            string jsonStr = GetHttp(url);
            PositionRoot positionRoot = JsonConvert.DeserializeObject<PositionRoot>(jsonStr);

            // Same rule as departments: errorcode "0" with a non-empty list writes, a non-zero
            // errorcode throws, and an empty list only logs.
            if (positionRoot.errorcode.Equals("0") && positionRoot.data.Count > 0)
            {
                List<PositionEntity> list = positionRoot.data;

                foreach (PositionEntity item in list)
                {
                    Hashtable ht = new Hashtable();
                    ht.Add("positionCode", item.positionCode);
                    ht.Add("positionName", item.positionName);
                    ht.Add("jobCode", item.jobCode);
                    ht.Add("jobName", item.jobName);
                    ht.Add("status", item.status);
                    ht.Add("statusText", item.statusText);
                    ht.Add("isDirector", item.isDirector);
                    ht.Add("isLeader", item.isLeader);
                    ht.Add("outSideName", item.outSideName);
                    ht.Add("orgUnitCode", item.orgUnitCode);
                    ht.Add("orgUnitName", item.orgUnitName);
                    ht.Add("upperPositionCode", item.upperPositionCode);
                    ht.Add("upperPositionName", item.upperPositionName);
                    ht.Add("verticalUnitCode", item.verticalUnitCode);
                    ht.Add("verticalUnitName", item.verticalUnitName);
                    ht.Add("functionCode", item.functionCode);
                    ht.Add("functionName", item.functionName);
                    ht.Add("positionTypeCode", item.positionTypeCode);
                    ht.Add("positionTypeName", item.positionTypeName);

                    // Upserts into LC_OA_PositionSync keyed on positionCode.
                    OperDB("LC_OA_PositionSync", ht, "positionCode");
                }
            }
            else
            {
                string msg = "OA与CRM职位同步(" + url + "):" + jsonStr;
                if (!positionRoot.errorcode.Equals("0"))
                {
                    throw new Exception(msg);
                }
                AddLog(msg);
            }
        }

        public void UserSync()
        {
            string url = GetUrl("user");
            string jsonStr = GetHttp(url);
            UserRoot userRoot = JsonConvert.DeserializeObject<UserRoot>(jsonStr);
            // Same rule as departments: errorcode "0" with a non-empty list writes, a non-zero
            // errorcode throws, and an empty list only logs.
            if (userRoot.errorcode.Equals("0") && userRoot.data.Count > 0)
            {
                List<UserEntity> list = userRoot.data;

                foreach (UserEntity item in list)
                {
                    Hashtable ht = new Hashtable();
                    ht.Add("userLoginID", item.userLoginID);
                    ht.Add("changeUserName", item.changeUserName);
                    ht.Add("password", item.password);
                    ht.Add("userTypeCode", item.userTypeCode);
                    ht.Add("userTypeName", item.userTypeName);
                    ht.Add("userCode", item.userCode);
                    ht.Add("userName", item.userName);
                    ht.Add("mainPositionCode", item.mainPositionCode);
                    ht.Add("mainPositionName", item.mainPositionName);
                    ht.Add("otherPositionCodes", item.otherPositionCodes);
                    ht.Add("otherPositionNames", item.otherPositionNames);
                    ht.Add("email", item.email);
                    ht.Add("mobilePhone", item.mobilePhone);
                    ht.Add("businessTelephone", item.businessTelephone);
                    ht.Add("birthDay", item.birthDay);
                    ht.Add("gender", item.gender);
                    ht.Add("genderText", item.genderText);
                    ht.Add("nationalityCode", item.nationalityCode);
                    ht.Add("nationalityName", item.nationalityName);
                    ht.Add("nationCode", item.nationCode);
                    ht.Add("nationName", item.nationName);
                    ht.Add("nativePlaceCode", item.nativePlaceCode);
                    ht.Add("nativePlaceName", item.nativePlaceName);
                    ht.Add("status", item.status);
                    ht.Add("statusText", item.statusText);
                    ht.Add("paperTypeCode", item.paperTypeCode);
                    ht.Add("paperTypeName", item.paperTypeName);
                    ht.Add("paperNumber", item.paperNumber);
                    ht.Add("educationCode", item.educationCode);
                    ht.Add("educationName", item.educationName);
                    ht.Add("maritalStatusCode", item.maritalStatusCode);
                    ht.Add("maritalStatusName", item.maritalStatusName);
                    ht.Add("partyInfoCode", item.partyInfoCode);
                    ht.Add("partyInfoName", item.partyInfoName);
                    ht.Add("verticalUnitGuid", item.verticalUnitGuid);
                    ht.Add("verticalUnitCode", item.verticalUnitCode);
                    ht.Add("verticalUnitName", item.verticalUnitName);
                    ht.Add("joinDate", item.joinDate);
                    ht.Add("leaveDate", item.leaveDate);
                    ht.Add("workDate", item.workDate);
                    ht.Add("dateOfEntry", item.dateOfEntry);
                    ht.Add("isMarketing", item.isMarketing);
                    ht.Add("personalizedSignature", item.personalizedSignature);
                    ht.Add("fwrDescription", item.fwrDescription);
                    ht.Add("avatar", item.avatar);
                    ht.Add("responsibility", item.responsibility);
                    ht.Add("highestPosition", item.highestPosition);
                    ht.Add("moblileCornetGroup", item.moblileCornetGroup);
                    ht.Add("telCornetGroup", item.telCornetGroup);
                    ht.Add("projectCaseName", item.projectCaseName);


                    // User rows are matched on changeUserName, not userLoginID, so two records
                    // with the same changeUserName land on one row.
                    OperDB("LC_OA_UserSync", ht, "changeUserName");
                }
            }
            else
            {
                string msg = "OA与CRM人员同步(" + url + "):" + jsonStr;
                if (!userRoot.errorcode.Equals("0"))
                {
                    throw new Exception(msg);
                }
                AddLog(msg);
            }
        }

        /// <summary>
        /// SyncType becomes the last path segment. Sync passes "unit", "position" or "user".
        /// </summary>
        public string GetUrl(string SyncType)
        {
            string Url = string.Empty;
            // Without a stored last sync time, the request covers everything from the Unix epoch
            // onward.
            string BeginDate = "1970-01-01";
            // The end date is today's date only, without a time part.
            string EndDate = DateTime.Now.ToString("yyyy-MM-dd");
            if (!string.IsNullOrEmpty(LastSyncTime))
            {
                BeginDate = COSystemLib.Base.PublicFuction.CNullToDateString(LastSyncTime);
            }

            // Shape:
            // BaseUrl/api/org/<BSID>/<unit|position|user>?beginDate=..&endDate=..&partnerId=..&timestamp=..&sign=..
            Url = BaseUrl + "/api/org/" + BSID + "/" + SyncType + "?beginDate=" + BeginDate + "&endDate=" + EndDate + AttachUrl;
            return Url;
        }

        /// <summary>
        /// 操作数据库
        /// </summary>
        public void OperDB(string TableName, Hashtable ht, string PKName)
        {
            string sql = "";
            string InsertFieldSql = string.Empty;
            string InsertValueSql = string.Empty;
            string UpdateSql = string.Empty;
            StringBuilder sbInsertField = new StringBuilder();
            StringBuilder sbInsertValue = new StringBuilder();
            StringBuilder sbUpdate = new StringBuilder();
            // An empty table returns before anything is added. This also guarantees the builders
            // below are non-empty when their trailing comma is cut.
            if (ht.Count <= 0)
            {
                return;
            }

            // Every written row gets IsSync = 0 and a fresh UpdateTime, unless the caller already
            // supplied these keys.
            if (!ht.ContainsKey("IsSync"))
            {
                ht.Add("IsSync", 0);
            }
            if (!ht.ContainsKey("UpdateTime"))
            {
                ht.Add("UpdateTime", DateTime.Now.ToString());
            }

            ParameterList p = new ParameterList();
            int paramIndex = 0;
            IDictionaryEnumerator iDic = ht.GetEnumerator();
            // Columns, values and update pairs are all built in this single pass, so they stay
            // aligned in the Hashtable's enumeration order, whatever that order is.
            while (iDic.MoveNext())//循环新增字段和值的数组
            {
                // Parameters are numbered in enumeration order. For example, a table with 21
                // department fields plus IsSync and UpdateTime yields @p0 through @p22.
                string paramName = "@p" + paramIndex++;
                // Null values become strings before binding, so each parameter is bound as
                // VarChar.
                string value = PublicFuction.CNullToStr(iDic.Value);
                sbInsertField.Append("[" + PublicFuction.CStrToSqlStr(iDic.Key.ToString()) + "],");
                sbInsertValue.Append(paramName + ",");
                AddVarCharParameter(p, paramName, value);


                sbUpdate.Append("\n [" + iDic.Key.ToString() + "]=");//拼接修改字段和值的语句 as--(列=值)
                // The update sets an empty value to NULL, while the insert binds the same empty
                // value as an empty string. A blank field therefore differs between new rows and
                // updated rows.
                if (!value.Equals(""))
                {
                    sbUpdate.Append(paramName + ",");
                }
                else
                {
                    sbUpdate.Append("Null,");
                }
            }

            // Only user rows get a UserID, and only in the insert branch. An existing user keeps
            // its UserID on update.
            if (TableName == "LC_OA_UserSync") //处理CRM用户登录ID
            {
                string RoleCode = PublicFuction.GetRoleCode("10400502");
                // Removes every '&' from the returned code. What remains must parse as an integer,
                // or Convert.ToInt64 throws and the whole Sync stops.
                string maxId = RoleCode.Replace("&", "");
                PublicFuction.ConfirmRoleCode("10400502", "", "", "");
                long UserID = Convert.ToInt64(maxId);

                sbInsertField.Append("[" + PublicFuction.CStrToSqlStr("UserID") + "],");
                sbInsertValue.Append(PublicFuction.CStrToSqlStr(UserID) + ",");
            }

            // Cuts the trailing comma. For example, "[a],[b]," becomes "[a],[b]".
            InsertFieldSql = sbInsertField.ToString().Substring(0, sbInsertField.ToString().Length - 1);
            InsertValueSql = sbInsertValue.ToString().Substring(0, sbInsertValue.ToString().Length - 1);
            UpdateSql = sbUpdate.ToString().Substring(0, sbUpdate.ToString().Length - 1);//去掉最后一个逗号--‘,’

            // The key value is bound as its own @pk parameter, separate from the @pN that carries
            // the same value as a column.
            AddVarCharParameter(p, "@pk", ht[PKName].ToString());

            // The table and key column names are placed into the SQL text. Only the values are
            // passed as parameters.
            sql += string.Format(@"IF NOT Exists(select 1 from {0} where {1}={2}) 
BEGIN 
insert into {0} ({3}) values({4}) 
END 
ELSE 
BEGIN 
update {0} set {5} where {1}={2} END 
", TableName, PKName, "@pk", InsertFieldSql, InsertValueSql, UpdateSql);
            DataSource.Execute(sql, p);
        }

        /// <summary>
        /// Uses the value's length as the parameter size, with a floor of 1 so an empty string
        /// still gets a positive size.
        /// </summary>
        private static void AddVarCharParameter(ParameterList p, string name, string value)
        {
            p.addParameter(name, System.Data.SqlDbType.VarChar, Math.Max(value.Length, 1), value);
        }

        /// <summary>
        /// 请求
        /// </summary>
        public string GetHttp(string url)
        {
            // A non-OK status leaves result empty. An exception replaces result with the exception
            // message. In both cases the caller deserializes whatever string comes back.
            string result = string.Empty;
            try
            {
                // The logged URL includes the partnerId, timestamp and sign query values.
                dbLog.LogMessage("请求,url:" + url);
                HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(url);
                webRequest.Method = "GET";
                webRequest.ContentType = "text/html;charset=UTF-8";

                HttpWebResponse webResponse = (HttpWebResponse)webRequest.GetResponse();

                if (webResponse.StatusCode != HttpStatusCode.OK)
                {
                    string err = string.Format("请求失败，返回状态为: {0}", webResponse.StatusCode);
                    dbLog.LogMessage(err);
                    webResponse.Close();
                }
                else
                {
                    Stream responseStream = webResponse.GetResponseStream();
                    // The body is decoded as UTF-8 whatever charset the server declares.
                    using (StreamReader reader = new StreamReader(responseStream, Encoding.UTF8))
                    {
                        result = reader.ReadToEnd();
                        reader.Close();
                    }
                    responseStream.Close();
                    webResponse.Close();
                    // Only the response length is logged, not the body.
                    dbLog.LogMessage("响应内容长度:" + result.Length);
                }
            }
            catch (Exception ex)
            {
                result = ex.Message;
                dbLog.LogException("请求过程发生异常:", ex);
            }
            return result;
        }

        /// <summary>
        /// Writes the message to System_OperationLog with UserID 1, the database server's current
        /// time, an empty IP and TypeID 0.
        /// </summary>
        private void AddLog(string msg)
        {
            string sql = @"INSERT INTO dbo.System_OperationLog(UserID,Summary,OperatorDate,IP,TypeID )
                            VALUES (@UserID,@Summary,GETDATE(),'',0)";

            ParameterList p = new ParameterList();
            p.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, 1);
            p.addParameter("@Summary", System.Data.SqlDbType.VarChar, 500, msg);

            DataSource.Execute(sql, p);
        }

        private static void UpdateSyncTime()
        {
            // Writes the local current time into parameter 90100925/7, the same parameter
            // LastSyncTime reads. GetUrl then passes it through CNullToDateString as the next
            // begin date.
            string sql = "update System_ParamValue set ParamValue='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:sss") + "' where ParamTypeID='90100925' and ParamValueID=7";
            DataSource.Execute(sql, null);
        }

        #region
        /// <summary>
        /// Newtonsoft binds JSON properties to these public fields by name. Errorcode is compared
        /// as the string "0", so the API's errorcode must deserialize to that exact text.
        /// </summary>
        public class DeptRoot
        {
            public string errorcode;
            public string msg;
            public List<DeptEntity> data;
        }
        /// <summary>
        /// Every property is a string, so numeric JSON values such as orderIndex arrive as text and
        /// are stored through VarChar parameters.
        /// </summary>
        public class DeptEntity
        {
            public string orgUnitCode;
            public string orgUnitName;
            public string orgUnitType;
            public string orgUnitTypeName;
            public string orgUnitLever;
            public string orgUnitLeverName;
            public string orderIndex;
            public string status;
            public string statusText;
            public string upperOrgUnitCode;
            public string upperOrgUnitName;
            public string functionOfDeptCode;
            public string functionOfDeptName;
            public string areaCode;
            public string areaName;
            public string leaderCode;
            public string leaderName;
            public string subLeaderCode;
            public string subLeaderName;
            public string verticalUnitCode;
            public string verticalUnitName;
        }
        public class PositionRoot
        {
            public string errorcode;
            public string msg;
            public List<PositionEntity> data;
        }
        public class PositionEntity
        {
            public string positionCode;
            public string positionName;
            public string jobCode;
            public string jobName;
            public string status;
            public string statusText;
            public string isDirector;
            public string isLeader;
            public string outSideName;
            public string orgUnitCode;
            public string orgUnitName;
            public string upperPositionCode;
            public string upperPositionName;
            public string verticalUnitCode;
            public string verticalUnitName;
            public string functionCode;
            public string functionName;
            public string positionTypeCode;
            public string positionTypeName;

        }
        public class UserRoot
        {
            public string errorcode;
            public string msg;
            /// <summary>
            /// This member is a property, unlike the fields in the other root classes. Newtonsoft
            /// binds both the same way.
            /// </summary>
            public List<UserEntity> data { set; get; }
        }
        /// <summary>
        /// Each field is copied one-for-one into a column of LC_OA_UserSync, so a field added here
        /// must also be added to the Hashtable in UserSync to reach the database.
        /// </summary>
        public class UserEntity
        {
            public string userLoginID;
            public string changeUserName;
            public string password;
            public string userTypeCode;
            public string userTypeName;
            public string userCode;
            public string userName;
            public string mainPositionCode;
            public string mainPositionName;
            public string otherPositionCodes;
            public string otherPositionNames;
            public string email;
            public string mobilePhone;
            public string businessTelephone;
            public string birthDay;
            public string gender;
            public string genderText;
            public string nationalityCode;
            public string nationalityName;
            public string nationCode;
            public string nationName;
            public string nativePlaceCode;
            public string nativePlaceName;
            public string status;
            public string statusText;
            public string paperTypeCode;
            public string paperTypeName;
            public string paperNumber;
            public string educationCode;
            public string educationName;
            public string maritalStatusCode;
            public string maritalStatusName;
            public string partyInfoCode;
            public string partyInfoName;
            public string verticalUnitGuid;
            public string verticalUnitCode;
            public string verticalUnitName;
            public string joinDate;
            public string leaveDate;
            public string workDate;
            public string dateOfEntry;
            public string isMarketing;
            public string personalizedSignature;
            public string fwrDescription;
            public string avatar;
            public string responsibility;
            public string highestPosition;
            public string moblileCornetGroup;
            public string telCornetGroup;
            public string projectCaseName;

        }
        #endregion
    }
}
