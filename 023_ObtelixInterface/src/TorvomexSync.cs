/*
 * Pulls departments, the department hierarchy, employees and business-type names from an HR REST
 * service and upserts them into local SQL Server tables. Sync is the entry point. Under a static
 * lock it reads the last sync date from System_ParamValue and passes it as the UPDDT filter to
 * OrgSync, UserSync and BusinessSync, in that order. It moves the stored time forward through
 * UpdateSyncTime only when every step reports success. Each step posts a JSON request through
 * PostWebRequest, deserializes the reply into the nested response classes, and writes rows only
 * when RESULTCODE is "1". Request and parse errors propagate to Sync, which logs them and leaves
 * the sync time unchanged.
 */
using Obtelix.DataAccess.Oracle;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using COSystemLib;
using COSystemLib.Base;
using System.Net;
using COSystemLib.Ado;
using COSystemLib.Log;
using System.Data;
using System.Data.SqlClient;
using obtelix.Core.Business.Holidays;

namespace Obtelix.Interface
{
    /// <summary>
    /// 用户、部门同步
    /// </summary>
    public class TorvomexSync
    {
        /// <summary>
        /// Generic reply envelope held under its own key by the company, department and tree
        /// wrapper classes. Callers test RESULTCODE against "1" before reading DATA. Public fields
        /// work here because Json.NET fills fields as well as properties.
        /// </summary>
        public class Root<T>
        {
            public string RESULTCODE;
            public string RESULTMSG;
            public string TIME;
            public List<T> DATA;
        }
        /// <summary>
        /// 单位接口
        /// </summary>
        public class CpyListRsp
        {
            public Root<CpyEntity> cpyListRsp;
        }
        /// <summary>
        /// 单位接口实体
        /// </summary>
        public class CpyEntity
        {
            public string CCODE;
            public string STATE;
            public string CNAME;
        }
        /// <summary>
        /// 部门接口
        /// </summary>
        public class DptListRsp
        {
            /// <summary>
            /// The field name must match the top-level key of the DPTINFOLIST reply. Json.NET
            /// compares names case-insensitively by default, but a differently spelled key leaves
            /// this null, and OrgSync then throws when it reads RESULTCODE.
            /// </summary>
            public Root<DptEntity> dptListRsp;
        }
        /// <summary>
        /// 部门接口实体
        /// </summary>
        public class DptEntity
        {
            /// <summary>
            /// DCODE is both the department key and the value OrgSync writes into OrderID; CCODE
            /// becomes CompanyID.
            /// </summary>
            public string DCODE;
            public string STATE;
            public string DNAME;
            public string CCODE;
        }
        /// <summary>
        /// 部门树接口
        /// </summary>
        public class TreeListRsp
        {
            public Root<DptTreeEntity> treeListRsp;
        }
        /// <summary>
        /// 部门树接口实体
        /// </summary>
        public class DptTreeEntity
        {
            public string DCODE;
            /// <summary>
            /// PNODENM is stored as the FatherDepartmentID of the department whose key is DCODE.
            /// </summary>
            public string PNODENM;
        }

        /// <summary>
        /// 员工岗位等信息实体
        /// </summary>
        public class DATAItem
        {
            /// <summary>
            /// Each property wraps a private field of the same name. Json.NET binds through the
            /// public properties, matching JSON keys such as PERID by name.
            /// </summary>
            private string _GROUPID;
            /// <summary>
            /// 组织机构ID
            /// </summary>
            public string GROUPID
            {
                get { return _GROUPID; }
                set { _GROUPID = value; }
            }

            private string _CCODE;
            /// <summary>
            /// 公司代码
            /// </summary>
            public string CCODE
            {
                get { return _CCODE; }
                set { _CCODE = value; }
            }

            private string _CNAME;
            /// <summary>
            /// 公司名称
            /// </summary>
            public string CNAME
            {
                get { return _CNAME; }
                set { _CNAME = value; }
            }

            private string _PERNID;
            /// <summary>
            /// 证件号码
            /// </summary>
            public string PERNID
            {
                get { return _PERNID; }
                set { _PERNID = value; }
            }

            private string _COUNTRY;
            /// <summary>
            /// 国籍
            /// </summary>
            public string COUNTRY
            {
                get { return _COUNTRY; }
                set { _COUNTRY = value; }
            }

            private string _NIDTYPE;
            /// <summary>
            /// 证件类型
            /// </summary>
            public string NIDTYPE
            {
                get { return _NIDTYPE; }
                set { _NIDTYPE = value; }
            }

            private string _PERID;
            /// <summary>
            /// 员工编号
            /// </summary>
            public string PERID
            {
                get { return _PERID; }
                set { _PERID = value; }
            }

            private string _PERNM;
            /// <summary>
            /// 员工姓名
            /// </summary>
            public string PERNM
            {
                get { return _PERNM; }
                set { _PERNM = value; }
            }

            /// <summary>
            /// This property is an int, so Json.NET accepts a JSON number or a numeric string here.
            /// Non-numeric text makes JobRoot deserialization throw, which ends UserSync and is
            /// reported by Sync.
            /// </summary>
            private int _EMPRCD;
            /// <summary>
            /// 任职序号
            /// </summary>
            public int EMPRCD
            {
                get { return _EMPRCD; }
                set { _EMPRCD = value; }
            }

            private string _BGNDT;
            /// <summary>
            /// 任职起始日期
            /// </summary>
            public string BGNDT
            {
                get { return _BGNDT; }
                set { _BGNDT = value; }
            }

            private int _EMPSEQ;
            /// <summary>
            /// 雇佣序号
            /// </summary>
            public int EMPSEQ
            {
                get { return _EMPSEQ; }
                set { _EMPSEQ = value; }
            }

            private string _OPRCODE;
            /// <summary>
            /// 业务类型
            /// </summary>
            public string OPRCODE
            {
                get { return _OPRCODE; }
                set { _OPRCODE = value; }
            }

            private string _EMPSTATE;
            /// <summary>
            /// 雇佣状态
            /// </summary>
            public string EMPSTATE
            {
                get { return _EMPSTATE; }
                set { _EMPSTATE = value; }
            }

            private string _JOBINDICATOR;
            /// <summary>
            /// 任职类型
            /// </summary>
            public string JOBINDICATOR
            {
                get { return _JOBINDICATOR; }
                set { _JOBINDICATOR = value; }
            }

            private string _DCODE;
            /// <summary>
            /// 部门代码
            /// </summary>
            public string DCODE
            {
                get { return _DCODE; }
                set { _DCODE = value; }
            }

            private string _DNAME;
            /// <summary>
            /// 部门名称
            /// </summary>
            public string DNAME
            {
                get { return _DNAME; }
                set { _DNAME = value; }
            }

            private string _PSNUM;
            /// <summary>
            /// 岗位代码
            /// </summary>
            public string PSNUM
            {
                get { return _PSNUM; }
                set { _PSNUM = value; }
            }

            private string _PSNAME;
            /// <summary>
            /// 岗位名称
            /// </summary>
            public string PSNAME
            {
                get { return _PSNAME; }
                set { _PSNAME = value; }
            }

            private string _WKADR;
            /// <summary>
            /// 工作地点
            /// </summary>
            public string WKADR
            {
                get { return _WKADR; }
                set { _WKADR = value; }
            }

            private string _JOINDT;
            /// <summary>
            /// 入司日期
            /// </summary>
            public string JOINDT
            {
                get { return _JOINDT; }
                set { _JOINDT = value; }
            }

            private string _LEAVEDT;
            /// <summary>
            /// 离司日期
            /// </summary>
            public string LEAVEDT
            {
                get { return _LEAVEDT; }
                set { _LEAVEDT = value; }
            }
            
            private string _EMPTYPE;

            /// <summary>
            /// 员工类别
            /// </summary>
            public string EMPTYPE
            {
                get { return _EMPTYPE; }
                set { _EMPTYPE = value; }
            }
            
            private string _TAXCPY;
            /// <summary>
            /// 纳税公司
            /// </summary>
            public string TAXCPY
            {
                get { return _TAXCPY; }
                set { _TAXCPY = value; }
            }

            private string _BKSTR1;
            /// <summary>
            /// 保留字符串字段1
            /// </summary>
            public string BKSTR1
            {
                get { return _BKSTR1; }
                set { _BKSTR1 = value; }
            }

            private string _BKSTR2;
            /// <summary>
            /// 保留字符串字段2
            /// </summary>
            public string BKSTR2
            {
                get { return _BKSTR2; }
                set { _BKSTR2 = value; }
            }

            private string _BKSTR3;
            /// <summary>
            /// 保留字符串字段3
            /// </summary>
            public string BKSTR3
            {
                get { return _BKSTR3; }
                set { _BKSTR3 = value; }
            }

            private string _BKSTR4;
            /// <summary>
            /// 保留字符串字段4
            /// </summary>
            public string BKSTR4
            {
                get { return _BKSTR4; }
                set { _BKSTR4 = value; }
            }

            private string _BKSTR5;
            /// <summary>
            /// 保留字符串字段5
            /// </summary>
            public string BKSTR5
            {
                get { return _BKSTR5; }
                set { _BKSTR5 = value; }
            }

            private string _BKDT6;
            /// <summary>
            /// 保留日期字段6
            /// </summary>
            public string BKDT6
            {
                get { return _BKDT6; }
                set { _BKDT6 = value; }
            }

            private string _BKDT7;
            /// <summary>
            /// 保留日期字段7
            /// </summary>
            public string BKDT7
            {
                get { return _BKDT7; }
                set { _BKDT7 = value; }
            }

            private string _BKDT8;
            /// <summary>
            /// 保留日期字段8
            /// </summary>
            public string BKDT8
            {
                get { return _BKDT8; }
                set { _BKDT8 = value; }
            }

            private string _BKDT9;
            /// <summary>
            /// 保留日期字段9
            /// </summary>
            public string BKDT9
            {
                get { return _BKDT9; }
                set { _BKDT9 = value; }
            }

            private string _BKDT10;
            /// <summary>
            /// 保留日期字段10
            /// </summary>
            public string BKDT10
            {
                get { return _BKDT10; }
                set { _BKDT10 = value; }
            }
            /// <summary>
            /// 最后更新时间
            /// </summary>
            private string _UPDDTTM;
            public string UPDDTTM
            {
                get { return _UPDDTTM; }
                set { _UPDDTTM = value; }
            }
            private string _UPDPER;
            /// <summary>
            /// 修改人
            /// </summary>
            public string UPDPER
            {
                get { return _UPDPER; }
                set { _UPDPER = value; }
            }

        }
        /// <summary>
        /// 员工岗位等信息返回格式实体
        /// </summary>
        public class JobListRsp
        {
            /// <summary>
            /// Repeats the RESULTCODE, RESULTMSG, TIME and DATA shape of Root&lt;T&gt; as
            /// properties, holding a list of DATAItem.
            /// </summary>
            private string _RESULTCODE;
            public string RESULTCODE
            {
                get { return _RESULTCODE; }
                set { _RESULTCODE = value; }
            }

            private string _RESULTMSG;
            public string RESULTMSG
            {
                get { return _RESULTMSG; }
                set { _RESULTMSG = value; }
            }

            private string _TIME;
            public string TIME
            {
                get { return _TIME; }
                set { _TIME = value; }
            }

            private List<DATAItem> _DATA;
            /// <summary>
            /// 员工岗位列表
            /// </summary>
            public List<DATAItem> DATA
            {
                get { return _DATA; }
                set { _DATA = value; }
            }

        }
        /// <summary>
        /// 员工岗位等信息返回根结点实体
        /// </summary>
        public class JobRoot
        {
            private JobListRsp _JobListRsp;

            /// <summary>
            /// Binds to the JobListRsp key of the JOBINFOLIST reply; UserSync reads RESULTCODE and
            /// DATA from it.
            /// </summary>
            public JobListRsp JobListRsp
            {
                get { return _JobListRsp; }
                set { _JobListRsp = value; }
            }

        }

        /// <summary>
        /// 人员信息列表实体
        /// </summary>
        public class PerListRsp
        {
            private string _RESULTCODE;
            public string RESULTCODE
            {
                get { return _RESULTCODE; }
                set { _RESULTCODE = value; }
            }

            private string _RESULTMSG;
            public string RESULTMSG
            {
                get { return _RESULTMSG; }
                set { _RESULTMSG = value; }
            }

            private string _TIME;
            public string TIME
            {
                get { return _TIME; }
                set { _TIME = value; }
            }

            private List<PerEntity> _DATA;
            /// <summary>
            /// 员工列表
            /// </summary>
            public List<PerEntity> DATA
            {
                get { return _DATA; }
                set { _DATA = value; }
            }

        }


        /// <summary>
        /// Carries only PERID and SEX. UserSync matches PERID against Userid to set the sex of
        /// users that are already stored.
        /// </summary>
        public class PerEntity
        {
            private string _PERID;
            /// <summary>
            /// 员工编号
            /// </summary>
            public string PERID
            {
                get { return _PERID; }
                set { _PERID = value; }
            }

            private string _SEX;
            /// <summary>
            /// 性别
            /// </summary>
            public string SEX
            {
                get { return _SEX; }
                set { _SEX = value; }
            }


        }

        public class PerRoot
        {
            private PerListRsp _PerListRsp;

            /// <summary>
            /// Binds to the PerListRsp key of the PERINFOLIST reply.
            /// </summary>
            public PerListRsp PerListRsp
            {
                get { return _PerListRsp; }
                set { _PerListRsp = value; }
            }

        }

        /// <summary>
        /// 业态列表实体
        /// </summary>
        public class PosnListRsp
        {
            private string _RESULTCODE;
            public string RESULTCODE
            {
                get { return _RESULTCODE; }
                set { _RESULTCODE = value; }
            }

            private string _RESULTMSG;
            public string RESULTMSG
            {
                get { return _RESULTMSG; }
                set { _RESULTMSG = value; }
            }

            private string _TIME;
            public string TIME
            {
                get { return _TIME; }
                set { _TIME = value; }
            }

            private List<PosnEntity> _DATA;
            /// <summary>
            /// 业态列表
            /// </summary>
            public List<PosnEntity> DATA
            {
                get { return _DATA; }
                set { _DATA = value; }
            }

        }

        /// <summary>
        /// One business type. BusinessSync inserts its PSNNM as a parameter value name under type
        /// '10400501'.
        /// </summary>
        public class PosnEntity
        {
            private string _PSNNBR;
            /// <summary>
            /// 业态编码
            /// </summary>
            public string PSNNBR
            {
                get { return _PSNNBR; }
                set { _PSNNBR = value; }
            }

            private string _PSNNM;
            /// <summary>
            /// 业态名称
            /// </summary>
            public string PSNNM
            {
                get { return _PSNNM; }
                set { _PSNNM = value; }
            }

            private string _PSNNM2;
            /// <summary>
            /// 业态名称
            /// </summary>
            public string PSNNM2
            {
                get { return _PSNNM2; }
                set { _PSNNM2 = value; }
            }


        }

        public class PosnRoot
        {
            private PosnListRsp _PosnListRsp;

            /// <summary>
            /// Binds to the PosnListRsp key of the POSNINFOLIST reply.
            /// </summary>
            public PosnListRsp PosnListRsp
            {
                get { return _PosnListRsp; }
                set { _PosnListRsp = value; }
            }

        }
        /// <summary>
        /// Static, so every TorvomexSync instance shares it, and Sync runs one at a time within the
        /// application domain.
        /// </summary>
        private static object _lock = new object();
        private static string _baseUrl;
        public static string BaseUrl
        {
            get
            {
                // The value of system parameter '90100927'/'2' is cached after the first non-empty
                // read. A null or empty result is not cached, so the lookup repeats on the next
                // access. Every endpoint URL is this value followed by a fixed path.
                if(string.IsNullOrEmpty(_baseUrl))
                {
                    _baseUrl= new SystemParamValue().getParamValue("90100927", "2");
                }
                return _baseUrl;
            }
        }
        private ILogger dbLog = new DBLogger();
        /// <summary>
        /// 数据同步
        /// </summary>
        public void Sync()
        {
           
            // The lock is held across all network calls and database writes, so a second caller
            // waits for the whole run instead of overlapping it.
            lock (_lock)
            {
                int i;
                i = 0;
                try
                {
                    // Fallback filter used when the stored time row is missing, so the run
                    // requests everything updated since this fixed date.
                    string last_sync_time = "20000101";
                    string sSql = string.Format("Select ParamValue From System_ParamValue WITH(NOLOCK) Where ParamTypeID='90100927' And ParamValueID='3' ");
                    var dtReader = new DataTable();
                    // Reads the same row that UpdateSyncTime writes; DataSource.Query fills
                    // dtReader with the result.
                    DataSource.Query(sSql, null, dtReader);
                    // Only the date part survives the yyyyMMdd format, so a run after a success
                    // asks again for records changed earlier on that day. The upserts and the name
                    // check in BusinessSync absorb such repeats.
                    if (dtReader.Rows.Count > 0)
                        last_sync_time = dtReader.Rows[0][0].CNullToDate().ToString("yyyyMMdd");
                    // Each step returns true when it succeeded, and otherwise returns false or
                    // throws. The counter therefore reaches three only when all three steps succeeded.
                    if (OrgSync(last_sync_time))
                    {
                        i++;
                    }
                    if (UserSync(last_sync_time))
                    {
                        i++;
                      
                    }
                    if (BusinessSync(last_sync_time))
                    {
                        i++;
                        
                    }
                    // Example: OrgSync true, UserSync false because one employee row failed, and
                    // BusinessSync true give i = 2. The stored time stays put, and the next run
                    // requests the same window again.
                    if (i >= 3)
                    {
                        // Runs inside the lock and the try, so a failure here is logged by the
                        // catch below like a failure in any step.
                        UpdateSyncTime();
                    }
                }
                catch (Exception ex)
                {
                    // An exception from any step skips the remaining steps and UpdateSyncTime.
                    // Only the message text is logged.
                    new SystemOperationLog().add("国信部门人员同步出现错误,错误信息:" + ex.Message);
                }
            }
          
        }

        /// <summary>
        /// 部门信息同步
        /// </summary>
        /// <param name="LastUpdateDatetime"></param>
        public bool OrgSync(string LastUpdateDatetime)
        {
            //部门信息列表
            string postData = "{\"DptListReq\":{\"GROUPID\":\"GXJT\",\"DCODE\":\"\",\"UPDDT\":\"" + LastUpdateDatetime + "\"}}";
            // LastUpdateDatetime is the yyyyMMdd text from Sync and DCODE is sent empty.
            // PostWebRequest sits outside the try, so a network error reaches Sync directly.
            string json = PostWebRequest(BaseUrl + "/PSIGW/RESTListeningConnector/PSFT_HR/DPTINFOLIST.v1/", postData, Encoding.UTF8);
            DptListRsp dptList;
            // Stays true unless a row fails. A reply whose RESULTCODE is not "1" writes nothing
            // and still leaves it true.
            bool rowsOk = true;

            try
            {
                // Deserialization, the RESULTCODE check and the loop share this try. An error
                // outside the per-row catch, such as a missing envelope or a null DATA, is
                // rethrown to Sync.
                dptList = JsonConvert.DeserializeObject<DptListRsp>(json);
                if (dptList.dptListRsp.RESULTCODE == "1")
                {
                    foreach (var item in dptList.dptListRsp.DATA)
                    {
                        // Failures are caught per row, so one bad department does not block the
                        // rest. A failed row makes the step report failure, so the window is retried.
                        try
                        {
                            //修改更新 已有部门更新 新增使用insert by 201901
                            string sql = @"if exists (select 1 from system_department_third where departmentid =@DepartmentID)
begin
update system_department_third set 
   [DepartmentName]=@DepartmentName
  ,[Status]=@Status
  ,[OrderID]=@OrderID
  ,[UpdateTime]=getdate()
  ,[CompanyID]=@CompanyID
where [DepartmentID]=@DepartmentID
end
Else
begin
insert into system_department_third 
  ([DepartmentID]
  ,[DepartmentName]
  ,[Status]
  ,[OrderID]
  ,[CreateTime]
  ,[CompanyID])
values 
(@DepartmentID,@DepartmentName,@Status,@OrderID,getdate(),@CompanyID)
end";
                            ParameterList pms = new ParameterList();
                            pms.addParameter(new SqlParameter("@DepartmentID", item.DCODE));
                            pms.addParameter(new SqlParameter("@DepartmentName", item.DNAME));
                            // Example: STATE "A" is stored as Status "1"; any other value,
                            // including an empty string or null, is stored as "0".
                            pms.addParameter(new SqlParameter("@Status", item.STATE == "A" ? "1" : "0"));
                            // OrderID receives the department code itself.
                            pms.addParameter(new SqlParameter("@OrderID", item.DCODE));
                            pms.addParameter(new SqlParameter("@CompanyID", item.CCODE));
                            // A negative ReturnCode.Code is turned into an exception, so the row
                            // catch below logs it together with the department code.
                            ReturnCode rc = DataSource.Execute(sql, pms);
                            if (rc.Code < 0)
                                throw new Exception(rc.Message);
                        }
                        catch (Exception rowEx)
                        {
                            rowsOk = false;
                            new SystemOperationLog().add("国信部门同步出现错误,部门:" + item.DCODE + ",错误信息:" + rowEx.Message);
                        }

                    }
                }
            }
            catch(Exception ex)
            {
                throw ex;
            }

            //部门上下级关系数
            try
            {
                // The tree request runs only after every department row has been tried, because
                // the update below changes only departments that already exist. A tree row for a
                // department that the first pass could not insert matches nothing and changes no
                // row.
                postData = "{\"TreeListReq\":{\"GROUPID\":\"GXJT\",\"UPDDT\":\"" + LastUpdateDatetime + "\"}}";
                json = PostWebRequest(BaseUrl + "/PSIGW/RESTListeningConnector/PSFT_HR/TREEINFOLIST.v1/", postData, Encoding.UTF8);
                TreeListRsp treeList = JsonConvert.DeserializeObject<TreeListRsp>(json);
                if (treeList.treeListRsp.RESULTCODE == "1")
                {
                    foreach (var item in treeList.treeListRsp.DATA)
                    {
                        try
                        {
                            string sql = @"if exists (select 1 from system_department_third where departmentid =@DepartmentID)
begin
update system_department_third set 
   [FatherDepartmentID]= @FatherDepartmentID
  ,[UpdateTime]=getdate()
where [DepartmentID]=@DepartmentID
end
";
                            ParameterList pms = new ParameterList();
                            pms.addParameter(new SqlParameter("@DepartmentID", item.DCODE));
                            pms.addParameter(new SqlParameter("@FatherDepartmentID", item.PNODENM));
                            // Failures in this pass clear rowsOk but are not logged, unlike
                            // failures in the department pass.
                            if (DataSource.Execute(sql, pms).Code < 0)
                                rowsOk = false;
                        }
                        catch
                        {
                            rowsOk = false;
                        }
                        
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            // True only if both passes finished without a row failure.
            return rowsOk;

        }

        /// <summary>
        /// 员工信息同步
        /// </summary>
        /// <param name="LastUpdateDatetime"></param>
        public bool UserSync(string LastUpdateDatetime)
        {
            // Employee job list request, with CCODE sent empty and UPDDT carrying the last sync
            // date.
            string postData = "{\"JobListReq\":{\"GROUPID\":\"GXJT\",\"CCODE\":\"\",\"UPDDT\":\"" + LastUpdateDatetime + "\"}}";
            string json = PostWebRequest(BaseUrl + "/PSIGW/RESTListeningConnector/PSFT_HR/JOBINFOLIST.v1/", postData, Encoding.UTF8);
            JobRoot jobList;
            bool rowsOk = true;
            try
            {
                // The request above is outside the try, so a network error reaches Sync directly;
                // a parse or envelope error is rethrown from the catch below.
                jobList = JsonConvert.DeserializeObject<JobRoot>(json);
                if (jobList.JobListRsp.RESULTCODE == "1")
                {
                    foreach (var item in jobList.JobListRsp.DATA)
                    {
                        try
                        {
                            // Upsert keyed on Account. Account and UserID both receive PERID, so
                            // the later sex pass, which matches on Userid, finds the same row.
                            string sql = @"if exists (select 1 from system_Users_third where Account =@Account)
            begin
            	update system_Users_third set 
            		[UserID]=@UserID
            	  ,[UserName]=@UserName
            	  ,[DepartmentID]=@DepartmentID
            	  ,[UserStatus]=@UserStatus
            	  ,[UpdateTime]=getdate()
                  ,[BusinessName]=@BusinessName
            	where Account =@Account
            end
            Else
            begin
            	insert into system_Users_third 
            	  (UserID
            	  ,[Account]
            	  ,[UserName]
            	  ,[DepartmentID]
                  ,[Sex]
            	  ,[UserStatus]
            	  ,[UpdateTime]
                  ,[BusinessName])
            	values 
            (@UserID,@Account,@UserName,@DepartmentID,@Sex,@UserStatus,getdate(),@BusinessName)
            end";
                            ParameterList pms1 = new ParameterList();
                            pms1.addParameter("@UserID", item.PERID);
                            pms1.addParameter("@Account", item.PERID);
                            pms1.addParameter("@UserName", item.PERNM);
                            pms1.addParameter("@DepartmentID", item.DCODE);
                            // Example: EMPSTATE "A" becomes UserStatus "1"; any other value,
                            // including null, becomes "2".
                            pms1.addParameter("@UserStatus", item.EMPSTATE == "A" ? "1" : "2");
                            // Sex is always "1" here, and only the insert branch writes it. The
                            // PERINFOLIST pass below then sets the real value for stored users.
                            pms1.addParameter("@Sex", "1");
                            // BusinessName receives the position name PSNAME from the job record.
                            pms1.addParameter("@BusinessName", item.PSNAME);
                            ReturnCode rc = DataSource.Execute(sql, pms1);
                            if (rc.Code < 0)
                                throw new Exception(rc.Message);

                        }
                        catch (Exception rowEx)
                        {
                            rowsOk = false;
                            new SystemOperationLog().add("国信人员同步出现错误,员工:" + item.PERID + ",错误信息:" + rowEx.Message);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            
            //员工信息列表
            postData = "{\"PerListReq\":{\"GROUPID\":\"GXJT\",\"CCODE\": \"\",\"UPDDT\":\"" + LastUpdateDatetime + "\"}}";
            // This pass must follow the job pass. The update below changes only users that already
            // exist, so a person new in this window gets their sex only because the job pass
            // inserted the row first.
            json = PostWebRequest(BaseUrl + "/PSIGW/RESTListeningConnector/PSFT_HR/PERINFOLIST.v1/", postData, Encoding.UTF8);
            PerRoot perSon;
            try
            {
                perSon = JsonConvert.DeserializeObject<PerRoot>(json);
                if (perSon.PerListRsp.RESULTCODE == "1")
                {
                    foreach (var item in perSon.PerListRsp.DATA)
                    {
                        try
                        {
                            string sql = @"if exists (select 1 from system_users_third where Userid =@Userid)
begin
update system_users_third set 
   [SEX]= @SEX
  ,[UpdateTime]=getdate()
where [Userid]=@Userid
end
";
                            ParameterList pms = new ParameterList();
                            pms.addParameter(new SqlParameter("@Userid", item.PERID));
                            // Example: SEX "F" becomes "2"; "M", an empty string or null all
                            // become "1".
                            pms.addParameter(new SqlParameter("@SEX", item.SEX == "F" ? "2" : "1"));
                            if (DataSource.Execute(sql, pms).Code < 0)
                                rowsOk = false;
                        }
                        catch
                        {
                            rowsOk = false;
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            // True only when no job row and no person row failed. As in OrgSync, a RESULTCODE
            // other than "1" adds no failure.
            return rowsOk;

        }

        /// <summary>
        /// 业态信息
        /// </summary>
        /// <param name="LastUpdateDatetime"></param>
        public bool BusinessSync(string LastUpdateDatetime)
        {
            //业态信息列表
            string postData = "{\"PosnListReq\":{\"GROUPID\":\"GXJT\",\"CCODE\":\"\",\"UPDDT\":\"" + LastUpdateDatetime + "\"}}";
            // Unlike the other steps, no try surrounds the request, parsing or writes, so any
            // exception here goes straight to Sync and skips UpdateSyncTime.
            string json = PostWebRequest(BaseUrl + "/PSIGW/RESTListeningConnector/PSFT_HR/POSNINFOLIST.v1/", postData, Encoding.UTF8);
            PosnRoot business = JsonConvert.DeserializeObject<PosnRoot>(json);
            if (business.PosnListRsp.RESULTCODE == "1")
            {
                foreach (var item in business.PosnListRsp.DATA)
                {
                    // The name is inserted only if no value of type '10400501' already has it, so
                    // repeated runs add nothing twice. The WHILE loop steps the candidate id past
                    // every existing ParamValue equal to it, and the final id fills ParamValueID,
                    // ParamValue and OrderID alike.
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
                    // Computed for each item as getMaxBusinessId plus one. Example: a return of 12
                    // gives a candidate of 13; if rows with ParamValue 13 and 14 already exist,
                    // the loop ends at 15 and the new row stores 15 in all three columns.
                    long maxValue = new COSystemLib.Ado.SystemParamValue().getMaxBusinessId("10400501") + 1;
                    ParameterList pms = new ParameterList();
                    pms.addParameter("@ParamValueID", maxValue.ToString());
                    pms.addParameter("@BusinessName", item.PSNNM);
                    // Only an exception from Execute stops the loop; the returned code does not
                    // affect the result.
                    DataSource.Execute(sql, pms);
                }
            }
            // Reached whenever no exception escaped, including when RESULTCODE was not "1".
            return true;
        }




        /// <summary>
        /// 更新同步时间
        /// </summary>
        public void UpdateSyncTime()
        {
            // Stores the current local time as text in the row that Sync reads at start. Sync
            // converts it back to a date and keeps only yyyyMMdd, so the next window begins on the
            // day of this successful run.
            string sSql = "update System_ParamValue set ParamValue='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:sss") + "' where ParamTypeID='90100927' and ParamValueID=3";
            // No parameter list is passed, because the value is built into the statement text.
            DataSource.Execute(sSql, (ParameterList)null);
        }
        /// <summary>
        /// post请求
        /// </summary>
        /// <param name="postUrl"></param>
        /// <param name="paramData"></param>
        /// <param name="dataEncode"></param>
        /// <returns></returns>
        public static string PostWebRequest(string postUrl, string paramData, Encoding dataEncode)
        {
            #region 程序体
            // Collects the decoded body; it stays empty if the server sends no content.
            string ret2 = string.Empty;
            try
            {
                // A null encoding falls back to Encoding.Default, which is then used both to
                // encode the request body and to decode the reply.
                if (dataEncode == null)
                    dataEncode = Encoding.Default;

                byte[] byteArray = dataEncode.GetBytes(paramData);
                HttpWebRequest webReq = (HttpWebRequest)WebRequest.Create(new Uri(postUrl));
                webReq.Method = "POST";
                webReq.ContentType = "application/json;encoding=\"UTF-8\"";
                // Announces that compressed replies are accepted; the code below unwraps a gzip
                // reply.
                webReq.Headers.Add("Accept-Encoding", "gzip,deflate");
                // ContentLength must equal the encoded byte count, not paramData.Length. For
                // example, a Chinese character is one char but three bytes in UTF-8, and
                // HttpWebRequest checks the written bytes against this value.
                webReq.ContentLength = byteArray.Length;
                System.IO.Stream newStream = webReq.GetRequestStream();
                newStream.Write(byteArray, 0, byteArray.Length);//写入参数
                newStream.Close();
                // GetResponse throws WebException for error status codes, and the catch below
                // passes it on to the sync step.
                HttpWebResponse response = (HttpWebResponse)webReq.GetResponse();
                System.IO.Stream stream = response.GetResponseStream();
                string contentEncode = response.ContentEncoding;
                // Wraps the network stream in a GZipStream when the reply reports gzip, so the
                // reader sees plain text; ToLower makes the check ignore case.
                if (contentEncode.ToLower() == "gzip")
                {
                    stream = new System.IO.Compression.GZipStream(stream, System.IO.Compression.CompressionMode.Decompress);
                }
                System.IO.StreamReader sr = new System.IO.StreamReader(stream, dataEncode);

                // The body is read in chunks of at most 4000 chars until Read returns 0, appending
                // each chunk. Example: a 9000-character body can arrive as reads of 4000, 4000 and
                // 1000, followed by a final 0.
                Char[] read = new Char[4000];

                int count = sr.Read(read, 0, read.Length);
                while (count > 0)
                {
                    String str = new String(read, 0, count);
                    ret2 += str;
                    count = sr.Read(read, 0, read.Length);
                }
                sr.Close();
                response.Close();
                newStream.Close();
            }
            catch (Exception)
            {
                // A bare throw rethrows the same exception with its stack trace intact for the
                // caller.
                throw;
            }
            return ret2;
            #endregion


        }
    }
}
