/*
 * Copies departments and people from an organisation sync web service into the staging tables
 * System_Department_GTOA and System_Users_GTOA, and then hands them to a stored procedure. Each
 * Sync* method builds a request, calls the service through the lazily created App client,
 * deserializes the JSON message into DeptE or UserE lists and passes them to DepToGOTO or
 * UserToGOTO. Those methods truncate the table and then insert the rows in batches. SyncUpdate
 * refreshes both staging tables from the changed-element call and then runs
 * Wygl_System_SynDepartmentUsers. Sync only runs that procedure, so the staging tables must
 * already be filled.
 */
using System;
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;
using System.Data;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json;
using Obtelix.Interface.CFLDORG;
using System.Timers;
using System.Web;

//组织人员同步对接
namespace Obtelix.Interface
{
    /// <summary>
    /// All members are instance members except SqlText, so the cached service client in _App lives
    /// as long as one CFLDORGProcess object.
    /// </summary>
    public class CFLDORGProcess
    {

        /// <summary>
        /// The member names equal the "type" strings that the Sync* methods put into returnOrgType.
        /// </summary>
        public enum _type
        {
            /// <summary>
            /// 2.人员
            /// </summary>
            person, //人员编号

         /// <summary>
         /// 1group_logogram和2person_logogram 部门人员编号
         /// </summary>
            dept  //部门编号
        }
      

        /// <summary>
        /// Public backing field for App. A non-null value, set here or through the App setter, is
        /// returned as is, and parameter 901012 is then never read.
        /// </summary>
        public ISysSynchroGetOrgWebServiceService _App = null;                             //查询服务
        public ISysSynchroGetOrgWebServiceService App
        {
            get
            {
                if (_App != null)
                    return _App;
                // The client is built only on the first get. Its URL comes from system parameter
                // 901012, key "1", and later changes to that parameter do not reach an existing
                // instance.
                _App = new ISysSynchroGetOrgWebServiceService();
                SystemParamValue pvalue = new SystemParamValue();
                _App.Url = pvalue.getParamValue("901012", "1");
                return _App;
            }
            set
            {
                _App = value;
            }
        }
        /// <summary>
        /// Makes a value fit inside a '...' SQL literal. Null becomes an empty string and each
        /// single quote is doubled, so O'Neil becomes O''Neil.
        /// </summary>
        private static string SqlText(string value)
        {
            return (value ?? string.Empty).Replace("'", "''");
        }
        /// <summary>
        /// An empty list returns before the truncate, so the existing staging rows stay. A null
        /// list, for example from a JSON message of "null", throws at list.Count.
        /// </summary>
        private void DepToGOTO(List<DeptE> list)
        {
            if (list.Count == 0) return;
            StringBuilder sb = new StringBuilder();
            // The truncate runs on its own before any insert. If a later batch fails, the table is
            // left holding only the rows already flushed.
            sb.AppendLine("  truncate table System_Department_GTOA ");
            ReturnCode rcode = DataSource.Execute(sb.ToString());
            sb.Length = 0;
            for (int i = 0; i < list.Count; i++)
            {
                DeptE d = list[i];
                // The values are placed by index. isavailable ({4}) goes into LEVEL_ID, and
                // FULL_NAME, REQUEST_ID and PARENT_ID are fixed at '', -1 and -1.
                sb.AppendLine(string.Format(" insert into System_Department_GTOA (REQUEST_ID,FULL_NAME,LEVEL_ID,PARENT_ID,ID_STRING,SHORT_NAME,ParentID_STRING,ORDER_STRING) values(-1,'',{4},-1,'{0}','{1}','{2}','{3}')", SqlText(d.id), SqlText(d.name), SqlText(d.parent), SqlText(d.order), PublicFuction.CNullToInt(d.isavailable)));
                // Flushes the buffered inserts. Because i starts at 0, the first row is sent
                // alone, rows 1–100 are sent at i=100, rows 101–200 at i=200, and so on.
                if (i % 100 == 0)
                {
                    rcode = DataSource.Execute(sb.ToString());
                    sb.Length = 0;
                }
            }
            // Sends whatever inserts were buffered after the last flush.
            if (sb.Length >= 0)
                rcode = DataSource.Execute(sb.ToString());
        }
        /// <summary>
        /// Same truncate-then-batch pattern as DepToGOTO, with the same empty-list early return and
        /// the same flush at every i divisible by 100.
        /// </summary>
        private void UserToGOTO(List<UserE> list)
        {
            if (list.Count == 0) return;
            StringBuilder sb = new StringBuilder();
            sb.Append("truncate table System_Users_GTOA \r\n");
            ReturnCode rcode = DataSource.Execute(sb.ToString());
            sb.Length = 0;
            for (int i = 0, length = list.Count; i < length; i++)
            {
                UserE d = list[i];
                // SEX is fixed at 1 and PARENT_ID at -1. The parent id goes into Full_Dept_Desc,
                // and isavailable, converted to int, goes into UserStatus.
                sb.Append(string.Format("  insert into System_Users_GTOA (REQUEST_ID,User_ID,User_NAME,SEX,PARENT_ID,TITLE_DESC,Work_Phone,Mobile_Phone,Full_Dept_Desc,Email,loginname,ORDER_STRING,UserStatus) values(  -1,'{0}','{1}',1,-1,'','','{2}','{3}','{4}','{5}','{6}',{7})", SqlText(d.id), SqlText(d.name), SqlText(d.mobileno), SqlText(d.parent), SqlText(d.email), SqlText(d.loginname), SqlText(d.order), PublicFuction.CNullToInt(d.isavailable)));
                if (i % 100 == 0)
                {
                    rcode = DataSource.Execute(sb.ToString());
                    sb.Length = 0;
                }

            }
            if (sb.Length >= 0)
                rcode = DataSource.Execute(sb.ToString());
        }
        /// <summary>
        /// 同步部门
        /// </summary>
        public void SyncDept()
        {
            sysSynchroGetOrgBaseInfoContext _request = new sysSynchroGetOrgBaseInfoContext();
            // returnOrgType is a JSON array text naming the element type, here departments.
            _request.returnOrgType = "[{\"type\":\"dept\"}]";
            try
            {
                var sysSynchroOrgResult = App.getElementsBaseInfo(_request);
                // Any returnState other than 2 is treated as a failure, and the service message
                // text is used as the error.
                if (sysSynchroOrgResult.returnState == 2)//2成功（全量返回）
                {
                    List<DeptE> dept = JsonConvert.DeserializeObject<List<DeptE>>(sysSynchroOrgResult.message);
                    DepToGOTO(dept);
                }
                else
                {
                    Exception _e = new Exception(sysSynchroOrgResult.message);
                    new SystemOperationLog().add(string.Format("getElementsBaseInfo失败，returnState=2,message:{0}", sysSynchroOrgResult.message));
                    // This throw is caught by the catch below and wrapped a second time. The
                    // caller then sees "getElementsBaseInfo" → "getElementsBaseInfo获取失败" → the
                    // service message, and two log rows are written.
                    throw new Exception("getElementsBaseInfo获取失败", _e);
                }
            }
            catch (Exception _e)
            {
                // Logs every failure, including deserialization and database errors from
                // DepToGOTO, before rethrowing it wrapped.
                new SystemOperationLog().add(string.Format("getElementsBaseInfo出错,message:{0},Source:{1}", _e.Message, _e.Source));
                throw new Exception("getElementsBaseInfo", _e);
            }
        }
        /// <summary>
        /// 同步更新部门
        /// </summary>
        public void SyncUpdateDept()
        {
            sysSynchroGetOrgInfoContext _request = new sysSynchroGetOrgInfoContext();
            _request.returnOrgType = "[{\"type\":\"dept\"}]";
            // Requests up to 99999 changed elements that follow the timestamp in parameter 901012,
            // key "2", read as yyyy-MM-dd HH:mm. Nothing in this class writes that parameter back.
            _request.count = 99999;
            _request.beginTimeStamp = PublicFuction.CNullToDate(new SystemParamValue().getParamValue("901012", "2"), "yyyy-MM-dd HH:mm");
            try
            {
                var sysSynchroOrgResult = App.getUpdatedElements(_request);
                if (sysSynchroOrgResult.returnState == 2)//2成功(更新信息返回)
                {
                    List<DeptE> dept = JsonConvert.DeserializeObject<List<DeptE>>(sysSynchroOrgResult.message);
                    // DepToGOTO truncates first, so after an update sync the staging table holds
                    // only the changed departments, not the full set.
                    DepToGOTO(dept);
                }
                else
                {
                    Exception _e = new Exception(sysSynchroOrgResult.message);
                    new SystemOperationLog().add(string.Format("getUpdatedElements失败，returnState=2,message:{0}", sysSynchroOrgResult.message));
                    throw new Exception("getUpdatedElements获取失败", _e);
                }
            }
            catch (Exception _e)
            {
                new SystemOperationLog().add(string.Format("getUpdatedElements出错,message:{0},Source:{1}", _e.Message, _e.Source));
                throw new Exception("getUpdatedElements", _e);
            }
        }
        /// <summary>
        /// 同步人员
        /// </summary>
        public void SyncUser()
        {
            // Full person list. UserToGOTO replaces the whole user staging table with this result.
            sysSynchroGetOrgBaseInfoContext _request = new sysSynchroGetOrgBaseInfoContext();
            _request.returnOrgType = "[{\"type\":\"person\"}]";
            try
            {
                var sysSynchroOrgResult = App.getElementsBaseInfo(_request);
                if (sysSynchroOrgResult.returnState == 2)//2成功
                {
                    List<UserE> user = JsonConvert.DeserializeObject<List<UserE>>(sysSynchroOrgResult.message);
                    UserToGOTO(user);
                }
                else
                {
                    Exception _e = new Exception(sysSynchroOrgResult.message);
                    new SystemOperationLog().add(string.Format("getElementsBaseInfo失败，returnState=2,message:{0}", sysSynchroOrgResult.message));
                    throw new Exception("getElementsBaseInfo获取失败", _e);
                }
            }
            catch (Exception _e)
            {
                new SystemOperationLog().add(string.Format("getElementsBaseInfo出错,message:{0},Source:{1}", _e.Message, _e.Source));
                throw new Exception("getElementsBaseInfo", _e);
            }
        }

        /// <summary>
        /// JSON target for one person. Newtonsoft maps the JSON property names to these public
        /// fields. altertime is deserialized but is not written by UserToGOTO.
        /// </summary>
        public class UserE
        {
            public string id;
            public string name;
            public string order;
            public   string parent;
            public  string isavailable;
            public   DateTime altertime;
            public  string loginname;
            public  string email;
            public string mobileno;
        }
        /// <summary>
        /// JSON target for one department. altertime is read from the JSON, but DepToGOTO does not
        /// store it.
        /// </summary>
        public class DeptE
        {
            public string id;
            public string name;
            public string order;
            public   string parent;
            public  string isavailable;
            public   DateTime altertime;
        }
        /// <summary>
        /// 同步更新人员
        /// </summary>
        public void SyncUpdateUser()
        {
            // Uses the same timestamp parameter and count as SyncUpdateDept. Its log and exception
            // texts carry the name getElementsBaseInfo even though it calls getUpdatedElements.
            sysSynchroGetOrgInfoContext _request = new sysSynchroGetOrgInfoContext();
            _request.returnOrgType = "[{\"type\":\"person\"}]";
            _request.count = 99999;
            _request.beginTimeStamp = PublicFuction.CNullToDate(new SystemParamValue().getParamValue("901012", "2"), "yyyy-MM-dd HH:mm");
            try
            {
                var sysSynchroOrgResult = App.getUpdatedElements(_request);
                if (sysSynchroOrgResult.returnState == 2)//2成功
                {
                    List<UserE> user = JsonConvert.DeserializeObject<List<UserE>>(sysSynchroOrgResult.message);
                    UserToGOTO(user);
                }
                else
                {
                    Exception _e = new Exception(sysSynchroOrgResult.message);
                    new SystemOperationLog().add(string.Format("getElementsBaseInfo失败，returnState=2,message:{0}", sysSynchroOrgResult.message));
                    throw new Exception("getElementsBaseInfo获取失败", _e);
                }
            }
            catch (Exception _e)
            {
                new SystemOperationLog().add(string.Format("getElementsBaseInfo出错,message:{0},Source:{1}", _e.Message, _e.Source));
                throw new Exception("getElementsBaseInfo", _e);
            }
        }

        /// <summary>
        /// 从GoTo获取数据
        /// </summary>
        public ReturnCode Sync()
        {
            // @TypeID is fixed at 1 and @UserID is the current SystemUsers.UserID. The procedure
            // works on whatever the staging tables currently hold.
            ParameterList pl = new ParameterList();
            pl.addParameter("@TypeID", System.Data.SqlDbType.BigInt, 0, 1);
            pl.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, SystemUsers.UserID);
            return DataSource.RunProc("Wygl_System_SynDepartmentUsers", pl);
        }
        /// <summary>
        /// 更新同步从GoTo获取数据
        /// </summary>
        public ReturnCode SyncUpdate()
        {
            // Runs departments before users. An exception from either call propagates, so the
            // procedure runs only after both staging tables were refreshed.
            SyncUpdateDept();
            SyncUpdateUser();
            ParameterList pl = new ParameterList();
            pl.addParameter("@TypeID", System.Data.SqlDbType.BigInt, 0, 1);
            pl.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, SystemUsers.UserID);
            return DataSource.RunProc("Wygl_System_SynDepartmentUsers", pl);
        }
    }
}
