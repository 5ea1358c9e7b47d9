/*
 * Runs the same two-phase pull for parameter type 90100926: subcompanies with their departments,
 * then users, are fetched as XML through a shared static client, parsed by element position and
 * upserted one row at a time into system_department_third and system_Users_third. Sync holds a
 * static lock so runs of this class never overlap, and stores a sync time only when OrgSync and
 * UserSync both return true. The department statements here write no CompanyID column, and users
 * are kept by account type and login ID rather than by subcompany.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using COSystemLib.Log;
using System.Data.SqlClient;
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Ado;
using Obtelix.Interface.MelvaVex;
using System.Xml;

namespace Obtelix.Interface
{
    public class MelvaVexSync
    {
        ILogger dbLog = new DBLogger();

         /// <summary>
         /// Its Url is fixed from BaseUrl when the class is first used; the shown code never
         /// reassigns it afterwards.
         /// </summary>
         static HrmService lc = new HrmService() { Url = BaseUrl };
      

        private static string _baseUrl;
        /// <summary>
        /// Lazily read from value 2 of type 90100926 and cached; an empty result makes each access
        /// query the parameter table again.
        /// </summary>
        public static string BaseUrl
        {
            get
            {
                if (string.IsNullOrEmpty(_baseUrl))
                {
                    _baseUrl = new SystemParamValue().getParamValue("90100926", "2");
                }
                return _baseUrl;
            }
        }

        private static string _ip;
        /// <summary>
        /// Cached the same way from value 3 of type 90100926 and passed as the first argument of
        /// every service call.
        /// </summary>
        public static string ip
        {
            get
            {
                if (string.IsNullOrEmpty(_ip))
                {
                    _ip = new SystemParamValue().getParamValue("90100926", "3");
                }
                return _ip;
            }
        }

        /// <summary>
        /// Static, so concurrent Sync calls on different instances of this class wait for each
        /// other.
        /// </summary>
        private static object _lock = new object();
        public void Sync()
        {
            lock (_lock)
            {
                // Incremented once per successful phase; OrgSync returns false on failure instead
                // of throwing, so UserSync always gets its turn.
                int flag = 0;
                try
                {
                    if (this.OrgSync()) flag++;
                    if (this.UserSync()) flag++;


                    // A single failed phase keeps the old sync time, so the stored time reflects
                    // only fully successful runs.
                    if (flag >= 2)
                    {
                        UpdateSyncTime();
                    }
                }
                catch (Exception ex)
                {
                    new SystemOperationLog().add(ex.Message);
                }
            }
        }

        public bool OrgSync()
        {
            try
            { 
                var list = new List<SubCompanyBean>();
                var str = lc.getHrmSubcompanyInfoXML(ip);
              
                var xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(str);
                var xe = xmlDoc.DocumentElement;
                // Children lacking any of the ten positional fields make ChildNodes[i] null,
                // GetXMLNodeValue throw, and the empty catch drop the record silently.
                foreach (XmlNode item in xe)
                {
                    try
                    {
                        var good = new SubCompanyBean
                        {
                            _subcompanyid = GetXMLNodeValue(item.ChildNodes[0]),
                            _shortname = GetXMLNodeValue(item.ChildNodes[1]),
                            _fullname = GetXMLNodeValue(item.ChildNodes[2]),
                            _supsubcompanyid = GetXMLNodeValue(item.ChildNodes[3]),
                            _website = GetXMLNodeValue(item.ChildNodes[4]),
                            _showorder = GetXMLNodeValue(item.ChildNodes[5]),
                            _code = GetXMLNodeValue(item.ChildNodes[6]),
                            _canceled = GetXMLNodeValue(item.ChildNodes[7]),
                            action = GetXMLNodeValue(item.ChildNodes[8]),
                            lastChangdate = GetXMLNodeValue(item.ChildNodes[9]),
                        };
                        list.Add(good);
                    }
                    catch { }
                }

                foreach (var record in list )
                {
                    // Upserts by DepartmentID without touching CompanyID; existing rows get
                    // UpdateTime and new rows CreateTime.
                    var sql = @"if exists (select 1 from system_department_third where departmentid =@DepartmentID)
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
                    para.addParameter(new SqlParameter("@DepartmentID", record._subcompanyid));
                    para.addParameter(new SqlParameter("@FatherDepartmentID", record._supsubcompanyid));
                    para.addParameter(new SqlParameter("@DepartmentName", record._shortname));
                    // Canceled "1" becomes Status "0"; every other value, including empty, becomes
                    // "1".
                    para.addParameter(new SqlParameter("@Status", record._canceled == "1"?"0": "1"));
                    para.addParameter(new SqlParameter("@OrderID", record._showorder));
                    DataSource.Execute(sql, para);

                    #region 同步子部门
                    // Called once per subcompany after its row is written, so an exception here
                    // aborts OrgSync with earlier rows already stored.
                    var str2 = lc.getHrmDepartmentInfoXML(ip, record._subcompanyid);
                    var list2 = new List<DepartmentBean>();

                    var xmlDoc2 = new XmlDocument();
                    xmlDoc2.LoadXml(str2);
                    var xe2 = xmlDoc2.DocumentElement;
                    foreach (XmlNode item in xe2)
                    {
                        try
                        {
                            // The "D" prefix on department and parent IDs keeps them apart from
                            // the plain subcompany IDs stored in the same table.
                            var good = new DepartmentBean
                            {
                                _departmentid ="D"+ GetXMLNodeValue(item.ChildNodes[0]),
                                _shortname = GetXMLNodeValue(item.ChildNodes[1]),
                                _fullname = GetXMLNodeValue(item.ChildNodes[2]),
                                _subcompanyid = GetXMLNodeValue(item.ChildNodes[3]),
                                _supdepartmentid = "D" + GetXMLNodeValue(item.ChildNodes[4]),
                                _showorder = GetXMLNodeValue(item.ChildNodes[5]),
                                _code = GetXMLNodeValue(item.ChildNodes[6]),
                                action = GetXMLNodeValue(item.ChildNodes[7]),
                                lastChangdate = GetXMLNodeValue(item.ChildNodes[8]),
                                _canceled = GetXMLNodeValue(item.ChildNodes[9]),
                            };
                            list2.Add(good);
                        }
                        catch { }
                    }

                    foreach (var record2 in list2 )
                    {
                        var sql2 = @"if exists (select 1 from system_department_third where departmentid =@DepartmentID)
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
                        var para2 = new ParameterList();
                        para2.addParameter(new SqlParameter("@DepartmentID", record2._departmentid));
                        // Parent "D0" (parent 0) is swapped for the subcompany ID, so top-level
                        // department 15 of subcompany 6 is stored as "D15" under "6"; any other
                        // parent keeps its prefixed form.
                        para2.addParameter(new SqlParameter("@FatherDepartmentID", record2._supdepartmentid == "D0" ? record2._subcompanyid : record2._supdepartmentid));
                        para2.addParameter(new SqlParameter("@DepartmentName", record2._shortname));
                        para2.addParameter(new SqlParameter("@Status", record2._canceled == "1" ? "0" : "1"));
                        para2.addParameter(new SqlParameter("@OrderID", record2._showorder));
                        DataSource.Execute(sql2, para2);
                    }
                    #endregion
                }
            }
            catch (Exception ex)
            {
                var error = "同步部门失败:" + ex.Message;
                new SystemOperationLog().add(error);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Yields the first child's Value, usually the text, or "" when the element has no
        /// children; a null argument throws, which callers catch per record.
        /// </summary>
        public string GetXMLNodeValue(XmlNode xm)
        {
            string str = "";
            if (xm.ChildNodes.Count > 0)
            {
                str = xm.ChildNodes[0].Value;
            }
            return str;
        }


        public bool UserSync()
        {
            try
            { 
                var list = new List<UserBean>();
                var str = lc.getHrmUserInfoXML(ip, "", "", "", "", "");
             
                var xmlDoc =new XmlDocument();
                xmlDoc.LoadXml(str);
                var xe = xmlDoc.DocumentElement;
                foreach (XmlNode item in xe)
                {
                    try
                    {
                        // The user layout here is offset from positions 7 and beyond, e.g. login
                        // ID at 7 and account type at 48, so records with 48 or fewer children are
                        // skipped.
                        var good = new UserBean
                        {
                            userid = PublicFuction.CNullToInt(GetXMLNodeValue(item.ChildNodes[0])),
                            departmentid = GetXMLNodeValue(item.ChildNodes[2]),
                            loginid = GetXMLNodeValue(item.ChildNodes[7]),
                            lastname = GetXMLNodeValue(item.ChildNodes[6]),
                            workcode = GetXMLNodeValue(item.ChildNodes[5]),
                            sex = GetXMLNodeValue(item.ChildNodes[10]),
                            certificatenum = GetXMLNodeValue(item.ChildNodes[30]),
                            mobile = GetXMLNodeValue(item.ChildNodes[21]),
                            accounttype = PublicFuction.CNullToInt(GetXMLNodeValue(item.ChildNodes[48])),
                        };
                        // Drops records with account type 1 and records with an empty login ID, so
                        // every written row has a non-empty Account key.
                        if(good.accounttype!=1 && !string.IsNullOrEmpty(good.loginid))
                            list.Add(good);
                    }
                    catch { }
                }

                foreach (var record in list )
                {
                    // Keyed on Account, so a returning login ID updates the existing row,
                    // including its UserID, instead of adding a second one.
                    var sql = @"if exists (select 1 from system_Users_third where Account =@Account)
                    begin
                        update system_Users_third set 
                            [UserID]=@UserID
                          ,[UserName]=@UserName
                          ,[DepartmentID]=@DepartmentID
                          ,[UserStatus]=@UserStatus
                          ,[MobilePhone]=@MobilePhone
                          ,[UserCode]=@UserCode
                          ,[Sex]=@Sex
                          ,[PostTitle]=@PostTitle
                          ,[IsDifficulty]=@IsDifficulty
                          ,[UpdateTime]=getdate()
                        where Account =@Account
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
                          ,[Sex]
                          ,[PostTitle]
                          ,[IsDifficulty]
                          ,[UpdateTime])
                        values 
                    (@UserID,@Account,@UserName,@DepartmentID,@UserStatus,@MobilePhone,@UserCode,
                        @Sex,@PostTitle,@IsDifficulty,getdate())
                    end";

                    var para = new ParameterList();
                    para.addParameter("@UserID", record.userid.ToString());
                    para.addParameter("@Account", record.loginid);
                    para.addParameter("@UserName", record.lastname);
                    // Matches the "D"-prefixed department IDs written by OrgSync; department 15
                    // becomes "D15".
                    para.addParameter("@DepartmentID", "D"+record.departmentid);
                    para.addParameter("@UserStatus", "0");
                    para.addParameter("@UserCode", record.workcode);
                    // Exactly "男" gives "1"; any other value gives "2".
                    para.addParameter("@Sex", record.sex=="男" ? "1":"2");
                    para.addParameter("@PostTitle", record.certificatenum);
                    para.addParameter("@MobilePhone", record.mobile);
                    // Every user written here gets IsDifficulty "1" and UserStatus "0", whatever
                    // the source record holds.
                    para.addParameter("@IsDifficulty", "1");

                    DataSource.Execute(sql, para);
                }
            }
            catch (Exception ex)
            {
                var error = "同步人员失败:" + ex.Message;
                new SystemOperationLog().add(error);
                return false;
            }
            return true;
           
        }

        /// <summary>
        /// Writes the current local time into value 4 of type 90100926; reached only from Sync
        /// after both phases succeed.
        /// </summary>
        private static void UpdateSyncTime()
        {
            var sql = "update System_ParamValue set ParamValue=@ParamValue where ParamTypeID='90100926' and ParamValueID=4";
            var para = new ParameterList();
            para.addParameter("@ParamValue", DateTime.Now.ToString("yyyy-MM-dd HH:mm:sss"));
            DataSource.Execute(sql, para);
        }

    }
}
