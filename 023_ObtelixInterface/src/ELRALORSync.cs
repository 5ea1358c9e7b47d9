/*
 * Pulls organizations, departments, people and job names from a remote HR service over HTTP POST
 * and upserts them into local tables. Sync runs the four pulls in a fixed order under a static
 * lock and tries each one up to four times. It records the current time as the new sync point only
 * when all four succeed. Each pull builds its URL with GetUrl, sends the shared secret key plus a
 * ts date derived from LastSyncTime, and deserializes the reply into its matching Root class. It
 * then executes one parameterized SQL statement per returned item. Connection settings come lazily
 * from system parameter type 90100925 and are cached per instance.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using COSystemLib.Ado;
using COSystemLib;
using COSystemLib.Base;
using System.Threading.Tasks;
using COSystemLib.Log;

namespace Obtelix.Interface
{
    public class ELRALORSync
    {
        /// <summary>
        /// Static, so every ELRALORSync instance shares it, and concurrent Sync calls run one after
        /// another even across instances.
        /// </summary>
        private static object _lock = new object();
        public string BaseUrl
        {
            get {
                if (string.IsNullOrEmpty(_baseUrl))
                {
                    _baseUrl = new SystemParamValue().getParamValue("90100925", "3");
                }
                return _baseUrl;
            }
        }
        public string SecretKey
        {
            get {
                // Same lazy pattern as BaseUrl, using value 2; it is sent as the key field in
                // every request body.
                if (string.IsNullOrEmpty(_secretKey))
                {
                    _secretKey = new SystemParamValue().getParamValue("90100925", "2");
                }
                return _secretKey;
            }
        }
        public string LastSyncTime
        {
            get {
                // Value 7 is the one UpdateSyncTime overwrites. Because the value is cached here,
                // a later Sync on the same instance still sends the older ts; only a new instance
                // rereads it.
                if (string.IsNullOrEmpty(_lastSyncTime))
                {
                    _lastSyncTime = new SystemParamValue().getParamValue("90100925", "7");
                }
                return _lastSyncTime;
            }
        }
        private string _baseUrl;
        private string _secretKey;
        private string _lastSyncTime;
        /// <summary>
        /// Used only for the background logging of raw response bodies in the first three pulls.
        /// </summary>
        private ILogger dbLog = new DBLogger();
        /// <summary>
        /// Runs the pulls in the order organizations, departments, users, job names. A step that
        /// keeps failing does not stop the later steps; after its attempts run out, the next loop
        /// starts.
        /// </summary>
        public void Sync()
        {
            lock (_lock)
            {
                // Counts the steps that succeeded within their attempts. Each loop adds at most
                // one, so the maximum is 4.
                int flag = 0;
                try
                {
                    // Up to four attempts, breaking on the first true. Example: OrgSync fails
                    // twice then succeeds, so it runs three times and flag becomes 1.
                    for (int i = 0; i < 4; i++)
                        if (OrgSync())
                        {
                            flag++;
                            break;
                        }

                    for (int i = 0; i < 4; i++)
                        if (DeptSync())
                        {
                            flag++;
                            break;
                        }


                    for (int i = 0; i < 4; i++)
                        if (UserSync())
                        {
                            flag++;
                            break;
                        }

                    for (int i = 0; i < 4; i++)
                        if (BusinessSync())
                        {
                            flag++;
                            break;
                        }

                    // The sync point moves forward only when all four steps succeeded. After a
                    // partial failure, the next run asks again from the same ts and the upserts
                    // are reapplied.
                    if (flag >= 4)
                    {
                        UpdateSyncTime();
                    }
                }
                catch (Exception ex)
                {
                    // Catches failures from UpdateSyncTime or elsewhere in the lock body; the pull
                    // methods catch their own exceptions and return false instead.
                    new SystemOperationLog().add(ex.Message);
                }
            }
        }

        /// <summary>
        /// Returns true only when the reply parsed, had statusCode "200" and every upsert ran
        /// without throwing. A database error midway leaves the earlier rows written and returns
        /// false.
        /// </summary>
        public bool OrgSync()
        {
            string requestUrl = GetUrl("syncOrg");
            // Fallback start date for when no last sync time is stored, so the first run requests
            // everything since that date.
            var ts = "2010-01-01";
            if (!string.IsNullOrEmpty(LastSyncTime))
            {
                ts = PublicFuction.CNullToDateString(LastSyncTime);
            }
            // The body is assembled by string concatenation into JSON of the form {"key": ...,
            // "ts": ...}, with the secret and ts inserted as they are.
            var requestBody = "{\"key\": \"" + SecretKey + "\", \"ts\": \"" + ts + "\"}";
            string resposne;
            try
            {
                resposne = PublicFunction.PostWebRequest(requestUrl, requestBody, System.Text.Encoding.UTF8);
                // Response logging runs on a thread-pool task so the database log write does not
                // delay processing; the task is not awaited.
                Task.Factory.StartNew(() =>
                {
                    this.dbLog.LogMessage("EHR组织返回JSON:" + resposne);
                });

                OrgRoot response = JsonConvert.DeserializeObject<OrgRoot>(resposne);

                // A null statusCode or a null data list throws here or in the loop and ends in the
                // catch, returning false.
                if (response.statusCode.Equals("200"))
                {
                    foreach (var item in response.data)
                    {
                        // Only rows whose isseal is exactly "N" are written. Any other value,
                        // including null, is skipped, and any existing row for it is left as it
                        // is.
                        if (item.isseal == "N")
                        {
                            // Upsert into system_department_third keyed by DepartmentID: update if
                            // the row is present, otherwise insert with CreateTime. Organizations
                            // and departments share this table.
                            string sql = @"if exists (select 1 from system_department_third where departmentid =@DepartmentID)
begin
    update system_department_third set 
       [FatherDepartmentID]=@FatherDepartmentID
      ,[DepartmentName]=@DepartmentName
      ,[Status]=@Status
      ,[OrderID]=@OrderID
      ,[UpdateTime]=getdate() 
    where [DepartmentID]=@DepartmentID
end
Else
begin
    insert into system_department_third 
      ([DepartmentID]
      ,[FatherDepartmentID]
      ,[DepartmentName]
      ,[Status]
      ,[OrderID]
      ,[CreateTime])
    values 
(@DepartmentID,@FatherDepartmentID,@DepartmentName,@Status,@OrderID,getdate())
end";
                            var para = new ParameterList();
                            para.addParameter("@DepartmentID", item.pk_corp);
                            para.addParameter("@FatherDepartmentID", item.fathercorp);
                            para.addParameter("@DepartmentName", item.unitname);
                            // Organizations are always stored with status 1.
                            para.addParameter("@Status", "1");
                            // OrderID is the last two characters of unitcode; e.g. "010203" gives
                            // "03". Null or one-character codes pass through unchanged, which
                            // keeps Substring from getting a negative start.
                            para.addParameter("@OrderID", item.unitcode == null || item.unitcode.Length < 2 ? item.unitcode : item.unitcode.Substring(item.unitcode.Length - 2));

                            DataSource.Execute(sql, para);
                        }
                    }
                }
                else
                {
                    // Non-200 replies log only the URL, not the reply message.
                    string sqlerr = @"同步组织失败(" + requestUrl + "):";
                    new SystemOperationLog().add(sqlerr);
                    return false;
                }


            }
            catch (Exception ex)
            {
                string sqlerr = @"同步组织失败(" + requestUrl + "):" + ex.Message;
                new SystemOperationLog().add(sqlerr);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Same request and upsert flow as OrgSync on the same table, except that every returned
        /// department is written, with no isseal filter.
        /// </summary>
        public bool DeptSync()
        {
            string requestUrl = GetUrl("syncDept");
            var ts = "2010-01-01";
            if (!string.IsNullOrEmpty(LastSyncTime))
            {
                ts = PublicFuction.CNullToDateString(LastSyncTime);
            }
            var requestBody = "{\"key\": \"" + SecretKey + "\", \"ts\": \"" + ts + "\"}";
            string resposne;
            try
            {
                resposne = PublicFunction.PostWebRequest(requestUrl, requestBody, System.Text.Encoding.UTF8);
                Task.Factory.StartNew(() =>
                {
                    this.dbLog.LogMessage("EHR部门返回JSON:" + resposne);
                });

                DeptRoot response = JsonConvert.DeserializeObject<DeptRoot>(resposne);

                if (response.statusCode.Equals("200"))
                {
                    foreach (var item in response.data)
                    {
                        string sql = @"if exists (select 1 from system_department_third where departmentid =@DepartmentID)
begin
    update system_department_third set 
       [FatherDepartmentID]=@FatherDepartmentID
      ,[DepartmentName]=@DepartmentName
      ,[Status]=@Status
      ,[OrderID]=@OrderID
      ,[UpdateTime]=getdate() 
    where [DepartmentID]=@DepartmentID
end
Else
begin
    insert into system_department_third 
      ([DepartmentID]
      ,[FatherDepartmentID]
      ,[DepartmentName]
      ,[Status]
      ,[OrderID]
      ,[CreateTime])
    values 
(@DepartmentID,@FatherDepartmentID,@DepartmentName,@Status,@OrderID,getdate())
end";
                        var para = new ParameterList();
                        para.addParameter("@DepartmentID", item.pk_deptdoc);
                        // A department without a parent department is attached to its pk_corp.
                        // Top-level departments therefore sit under the organization rows that
                        // OrgSync writes to the same table.
                        para.addParameter("@FatherDepartmentID", string.IsNullOrEmpty(item.pk_fatherdept) ? item.pk_corp : item.pk_fatherdept);
                        para.addParameter("@DepartmentName", item.deptname);
                        // Status is 1 only when enablestate trims to "2". For example, " 2 " gives
                        // 1, while null (treated as empty) or "3" gives 0.
                        para.addParameter("@Status", (item.enablestate ?? "").Trim() == "2" ? "1" : "0");
                        // Same last-two-characters rule as for unitcode; e.g. "0105" gives "05".
                        para.addParameter("@OrderID", item.deptcode == null || item.deptcode.Length < 2 ? item.deptcode : item.deptcode.Substring(item.deptcode.Length - 2));

                        DataSource.Execute(sql, para);
                    }
                }
                else
                {
                    string sqlerr = @"同步部门失败(" + requestUrl + "):";
                    new SystemOperationLog().add(sqlerr);
                    return false;
                }
            }
            catch (Exception ex)
            {
                string sqlerr = @"同步部门失败(" + requestUrl + "):" + ex.Message;
                new SystemOperationLog().add(sqlerr);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Upserts people into system_Users_third keyed by UserID, with the same request, logging
        /// and return rules as OrgSync.
        /// </summary>
        public bool UserSync()
        {
            string requestUrl = GetUrl("syncPer");
            var ts = "2010-01-01";
            if (!string.IsNullOrEmpty(LastSyncTime))
            {
                ts = PublicFuction.CNullToDateString(LastSyncTime);
            }
            var requestBody = "{\"key\": \"" + SecretKey + "\", \"ts\": \"" + ts + "\"}";
            string resposne;
            try
            {
                resposne = PublicFunction.PostWebRequest(requestUrl, requestBody, System.Text.Encoding.UTF8);
                Task.Factory.StartNew(() =>
                {
                    this.dbLog.LogMessage("EHR人员返回JSON:" + resposne);
                });
                UserRoot response = JsonConvert.DeserializeObject<UserRoot>(resposne);

                if (response.statusCode.Equals("200"))
                {
                    foreach (var item in response.data)
                    {
                        // The update branch leaves creation data untouched; the insert branch
                        // stamps UpdateTime, not a creation column.
                        string sql = @"if exists (select 1 from system_Users_third where UserID =@UserID)
begin
    update system_Users_third set 
      [Account]=@Account
      ,[UserName]=@UserName
      ,[DepartmentID]=@DepartmentID
      ,[UserStatus]=@UserStatus
      ,[MobilePhone]=@MobilePhone
      ,[UserCode]=@UserCode
      ,[BusinessName]=@BusinessName
      ,[Sex]=@Sex
      ,[PostTitle]=@PostTitle
      ,[IsDifficulty]=@IsDifficulty
      ,[WorkDate]=@WorkDate
      ,[FireDate]=@FireDate
      ,[BeginWorkDate]=@BeginWorkDate
	  ,[IsRegular]=@IsRegular
      ,[BusinessLevelName]=@BusinessLevelName
      ,[FinanceCompanyName]=@FinanceCompanyName
      ,[EMail]=@email
      ,[UpdateTime]=getdate()
    where [UserID]=@UserID
end
Else
begin
    insert into system_Users_third 
      (UserID
      ,[Account]
      ,[UserName]
      ,[DepartmentID]
      ,[UserStatus]
      ,[MobilePhone]
      ,[UserCode]
      ,[BusinessName]
      ,[Sex]
      ,[PostTitle]
      ,[IsDifficulty]
      ,[WorkDate]
      ,[FireDate]
      ,[BeginWorkDate]
      ,[IsRegular]
      ,[BusinessLevelName]
      ,[FinanceCompanyName]
      ,[UpdateTime],EMail)
    values 
(@UserID,@Account,@UserName,@DepartmentID,@UserStatus,@MobilePhone,@UserCode,@BusinessName,
    @Sex,@PostTitle,@IsDifficulty,@WorkDate,@FireDate,@BeginWorkDate,@IsRegular,@BusinessLevelName,@FinanceCompanyName,getdate(),@email)
end";
                        var para = new ParameterList();
                        para.addParameter("@UserID", item.pk_psndoc);
                        para.addParameter("@Account", item.loginname);
                        para.addParameter("@UserName", item.psnname);
                        para.addParameter("@DepartmentID", item.pk_dept);
                        // Every returned person is stored with status 1; no field from the reply
                        // changes it.
                        para.addParameter("@UserStatus", "1");
                        para.addParameter("@UserCode", item.psncode);
                        para.addParameter("@BusinessName", item.jobname);
                        para.addParameter("@Sex", item.sex);
                        // Several columns take differently named source fields: PostTitle from id,
                        // IsDifficulty from state, WorkDate from joindate, FireDate from
                        // outdutydate and BeginWorkDate from regulardate.
                        para.addParameter("@PostTitle", item.id);
                        para.addParameter("@WorkDate", item.joindate);
                        para.addParameter("@FireDate", item.outdutydate);
                        para.addParameter("@MobilePhone", item.mobile);
                        para.addParameter("@IsDifficulty", item.state);
                        para.addParameter("@BeginWorkDate", item.regulardate);
                        para.addParameter("@IsRegular", item.regular);
                        para.addParameter("@BusinessLevelName", item.JOBLEVEL);
                        para.addParameter("@FinanceCompanyName", item.cwfy);
                        para.addParameter("@email", item.email);

                        DataSource.Execute(sql, para);
                    }
                }
                else
                {
                    string sqlerr = @"同步人员失败(" + requestUrl + "):";
                    new SystemOperationLog().add(sqlerr);
                    return false;
                }
            }
            catch (Exception ex)
            {
                string sqlerr = @"同步人员失败(" + requestUrl + "):" + ex.Message;
                new SystemOperationLog().add(sqlerr);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Adds each job name from the reply as a parameter value of type 10400501; names already
        /// present are left alone and nothing is deleted. Unlike the other pulls, it does not log
        /// the raw response.
        /// </summary>
        public bool BusinessSync()
        {
            string requestUrl = GetUrl("syncPost");
            var ts = "2010-01-01";
            if (!string.IsNullOrEmpty(LastSyncTime))
            {
                ts = PublicFuction.CNullToDateString(LastSyncTime);
            }
            // This endpoint's body also carries pkcorp, pkdefdoc and isstd, all sent as empty
            // strings.
            var requestBody = "{\"key\": \"" + SecretKey + "\", \"ts\": \"" + ts + "\",\"pkcorp\":\"\",\"pkdefdoc\":\"\",\"isstd\":\"\"}";
            try
            {
                var resposne = PublicFunction.PostWebRequest(requestUrl, requestBody, System.Text.Encoding.UTF8);

                PostRoot response = JsonConvert.DeserializeObject<PostRoot>(resposne);

                if (response.statusCode.Equals("200"))
                {
                    foreach (var item in response.data)
                    {
                        // The name check, ID search and insert run as one batch. Starting from the
                        // passed ID, the WHILE loop steps up until no row of this type has that
                        // ParamValue, then uses that number as ID, value and order. Example: 16 is
                        // passed and ParamValue 16 and 17 exist, so the row is inserted with 18.
                        string sql = @"IF NOT EXISTS (SELECT 1 FROM System_ParamValue WITH(NOLOCK) 
                                    WHERE ParamTypeID='10400501' AND ParamValueName=@BusinessName)
                            begin
                                WHILE EXISTS(SELECT 1 FROM System_ParamValue WITH(NOLOCK)  WHERE ParamTypeID='10400501' AND ParamValue=@ParamValueID)
                                BEGIN
                                    SELECT @ParamValueID=@ParamValueID+1
                                END
                                Insert Into System_ParamValue(ParamTypeID,ParamValueID,ParamValueName,ParamValue,OrderID)
                                values 
                            ('10400501',@ParamValueID,@BusinessName,@ParamValueID,@ParamValueID)
                            end";
                        // The candidate ID is the current maximum plus one, queried again for each
                        // item before that item's statement runs.
                        long count_value = new SystemParamValue().getMaxBusinessId("10400501") + 1;
                        var para = new ParameterList();
                        para.addParameter("@ParamValueID", count_value.ToString());
                        // A job name repeated within one reply is inserted once; the later copy
                        // finds the name already present and is skipped.
                        para.addParameter("@BusinessName", item.jobname);

                        DataSource.Execute(sql, para);
                    }
                }
                else
                {
                    string sqlerr = @"同步岗位失败(" + requestUrl + "):";
                    new SystemOperationLog().add(sqlerr);
                    return false;
                }
            }
            catch (Exception ex)
            {

                string sqlerr = @"同步岗位失败(" + requestUrl + "):" + ex.Message;
                new SystemOperationLog().add(sqlerr);
                return false;
            }

            return true;
        }

        /// <summary>
        /// 拼接地址
        /// </summary>
        /// <returns></returns>
        public string GetUrl(string SyncType)
        {
            string strGetUrl = string.Empty;

            strGetUrl = "http://" + this.BaseUrl + "/hrssc/portal/plantform/xscsync/" + SyncType;
            return strGetUrl;
        }

        /// <summary>
        /// Reply envelope for syncOrg. Json.NET fills these public fields from the matching JSON
        /// keys and by default ignores keys it has no member for.
        /// </summary>
        public class OrgRoot
        {
            public string statusCode;
            public string message;
            public List<OrgEntity> data;
        }

        /// <summary>
        /// One organization. OrgSync reads pk_corp, fathercorp, unitname, unitcode and isseal; the
        /// other fields are deserialized but not stored.
        /// </summary>
        public class OrgEntity
        {
            public string pk_corp;
            public string unitcode;
            public string unitname;
            public string ts;
            public string unitname2;
            public string corplevel;
            public string psname;
            public string isseal;
            public string unitcode2;
            public string principal;
            public string pk_corp2;
            public string fathercorp;
            public string psncode;
            public string def2;
            public string def1;

        }

        /// <summary>
        /// Envelope for syncDept, with the same shape as OrgRoot.
        /// </summary>
        public class DeptRoot
        {
            public string statusCode;
            public string message;
            public List<DeptEntity> data;
        }

        /// <summary>
        /// DeptSync reads pk_deptdoc, pk_fatherdept, pk_corp, deptname, enablestate and deptcode
        /// from each entry.
        /// </summary>
        public class DeptEntity
        {
            public string pk_corp;
            public string principal;
            public string ts;
            public string psnname;
            public string deptcode;
            public string enablestate;
            public string deptlevel;
            public string pk_deptdoc;
            public string deptname;
            public string psncode;
            public string isseal;
            public string pk_fatherdept;
        }

        /// <summary>
        /// Envelope that uses errorcode and msg in place of statusCode and message.
        /// </summary>
        public class PositionRoot
        {
            public string errorcode;
            public string msg;
            public List<PositionEntity> data;
        }
        public class PositionEntity
        {
            /// <summary>
            /// 岗位编码
            /// </summary>
            public string positionCode;
            /// <summary>
            /// 岗位名称
            /// </summary>
            public string positionName;
            /// <summary>
            /// 职务编码
            /// </summary>
            public string jobCode;
            /// <summary>
            /// 职务名称
            /// </summary>
            public string jobName;
            /// <summary>
            /// 状态 0 是 1 否
            /// </summary>
            public string status;
            /// <summary>
            /// 状态名称
            /// </summary>
            public string statusText;
            /// <summary>
            /// 是否主管岗
            /// </summary>
            public string isDirector;
            /// <summary>
            /// 是否领导
            /// </summary>
            public string isLeader;
            /// <summary>
            /// 对外岗位
            /// </summary>
            public string outSideName;
            /// <summary>
            /// 归属组织编码
            /// </summary>
            public string orgUnitCode;
            /// <summary>
            /// 归属组织名称
            /// </summary>
            public string orgUnitName;
            /// <summary>
            /// 岗位上级编码
            /// </summary>
            public string upperPositionCode;
            /// <summary>
            /// 岗位上级名称
            /// </summary>
            public string upperPositionName;
            /// <summary>
            /// 岗位汇报编码 （编制内） 直接上级岗位编码
            /// </summary>
            public string verticalUnitCode;
            /// <summary>
            /// 岗位汇报名称  （编制内）    
            /// </summary>
            public string verticalUnitName;
            /// <summary>
            /// 职能线条编码
            /// </summary>
            public string functionCode;
            /// <summary>
            /// 职能线条名称
            /// </summary>
            public string functionName;
            /// <summary>
            /// 岗位分类编码
            /// </summary>
            public string positionTypeCode;
            /// <summary>
            /// 岗位分类名称
            /// </summary>
            public string positionTypeName;
        }

        /// <summary>
        /// Envelope for syncPost; BusinessSync uses only jobname from each PostEntity.
        /// </summary>
        public class PostRoot
        {
            public string statusCode;
            public string message;
            public List<PostEntity> data;
        }
        public class PostEntity
        {
            public string jobname;
            public string pk_om_job;
            public string jobcode;
        }

        /// <summary>
        /// Envelope for syncPer. Here data is a property rather than a field, which Json.NET fills
        /// the same way.
        /// </summary>
        public class UserRoot
        {
            public string statusCode;
            public string message;
            public List<UserEntity> data { get; set; }


        }

        /// <summary>
        /// Fields that UserSync does not map to a column are deserialized but not stored.
        /// </summary>
        public class UserEntity
        {
            public string pk_psndoc;
            public string sex;
            public string jobname;
            public string unitname;
            public string ts;
            public string state;
            public string pk_dept;
            public string pk_post;
            public string loginname;
            public string officephone;
            public string pk_org;
            public string deptcode;
            public string name;
            public string regulardate;
            public string birthdate;
            public string outdutydate;
            public string deptname;
            public string psncode;
            public string indutydate;
            public string unitcode;
            public string regular;
            public string psnname;
            public string equal;
            public string email;
            public string passcode;
            public string pk_postlevel;
            public string basgroupdef30;
            public string JOBLEVEL;
            public string jobcode;
            public string mobile;
            public string id;
            public string joindate;
            public string cwfy;

        }

        /// <summary>
        /// Writes the local current time into parameter 90100925, value 7, which LastSyncTime reads
        /// in later instances. The statement is built by concatenation with a fixed format and runs
        /// with no parameters.
        /// </summary>
        private static void UpdateSyncTime()
        {
            string sql = @"update System_ParamValue set ParamValue='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:sss") + "' where ParamTypeID='90100925' and ParamValueID=7";
            DataSource.Execute(sql, null);
        }
    }
}
