/*
 * Pulls subcompanies, their departments and users from a remote HR service as XML and upserts them
 * into system_department_third and system_Users_third. Sync runs under a static lock, calls
 * OrgSync and then UserSync, and records a sync time only when both return true. Each phase
 * fetches XML through the shared static client, maps each record element by child position into a
 * bean, and runs one if-exists-update-else-insert statement per bean. The service URL and the ip
 * argument are read lazily from parameters of type 90100929 and cached in static fields shared by
 * every instance.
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
    public class AlnoRoSync
    {
        ILogger dbLog = new DBLogger();

         /// <summary>
         /// Built once, when the class is first used, so its Url is whatever BaseUrl returned at
         /// that moment; the shown code never reassigns it, so a later parameter change does not
         /// reach this client in the running process.
         /// </summary>
         static HrmService lc = new HrmService() { Url = BaseUrl };
      

        private static string _baseUrl;
        /// <summary>
        /// Cached after the first non-empty read; while the lookup yields null or empty, every
        /// access queries the parameter table again.
        /// </summary>
        public static string BaseUrl
        {
            get
            {
                if (string.IsNullOrEmpty(_baseUrl))
                {
                    _baseUrl = new SystemParamValue().getParamValue("90100929", "2");
                }
                return _baseUrl;
            }
        }

        private static string _ip;
        /// <summary>
        /// Same lazy caching as BaseUrl, from value 3 of the same parameter type; it is the first
        /// argument of every service call below.
        /// </summary>
        public static string ip
        {
            get
            {
                if (string.IsNullOrEmpty(_ip))
                {
                    _ip = new SystemParamValue().getParamValue("90100929", "3");
                }
                return _ip;
            }
        }

        /// <summary>
        /// Static, so Sync calls on any instances of this class run one at a time.
        /// </summary>
        private static object _lock = new object();
        public void Sync()
        {
            lock (_lock)
            {
                // Counts successful phases; UserSync still runs after an OrgSync failure because
                // OrgSync reports failure by returning false rather than throwing.
                int flag = 0;
                try
                {
                    if (this.OrgSync()) flag++;
                    if (this.UserSync()) flag++;


                    // Both phases must succeed (flag 2); with flag 1 the previously stored sync
                    // time is left as it was.
                    if (flag >= 2)
                    {
                        UpdateSyncTime();
                    }
                }
                catch (Exception ex)
                {
                    // Both phases catch their own exceptions, so this mainly receives a failure
                    // from UpdateSyncTime.
                    new SystemOperationLog().add(ex.Message);
                }
            }
        }

        public bool OrgSync()
        {
            try
            { 
                // All subcompany records are parsed before any is written, so a malformed document
                // fails in LoadXml before the database is touched.
                var list = new List<SubCompanyBean>();
                var str = lc.getHrmSubcompanyInfoXML(ip);
              
                var xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(str);
                var xe = xmlDoc.DocumentElement;
                // Each child of the root is one subcompany read purely by position; a child with
                // fewer than ten children yields a null ChildNodes[i], GetXMLNodeValue throws, and
                // the empty catch drops that record without logging.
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
                    // Upserts by DepartmentID: an existing row gets its parent, name, status,
                    // order and company overwritten plus UpdateTime, while a new row gets
                    // CreateTime instead.
                    var sql = @"if exists (select 1 from system_department_third where departmentid =@DepartmentID)
begin
    update system_department_third set 
       [FatherDepartmentID]=@FatherDepartmentID
      ,[DepartmentName]=@DepartmentName
      ,[Status]=@Status
      ,[OrderID]=@OrderID
      ,[CompanyID]=@CompanyID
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
      ,[CompanyID]
      ,[CreateTime])
    values 
(@DepartmentID,@FatherDepartmentID,@DepartmentName,@Status,@OrderID,@CompanyID,getdate())
end";
                    var para = new ParameterList();
                    para.addParameter(new SqlParameter("@DepartmentID", record._subcompanyid));
                    para.addParameter(new SqlParameter("@FatherDepartmentID", record._supsubcompanyid));
                    para.addParameter(new SqlParameter("@DepartmentName", record._shortname));
                    // Inverts the canceled flag: "1" gives Status "0", any other value, including
                    // an empty element, gives "1".
                    para.addParameter(new SqlParameter("@Status", record._canceled == "1"?"0": "1"));
                    para.addParameter(new SqlParameter("@OrderID", record._showorder));
                    para.addParameter(new SqlParameter("@CompanyID", record._subcompanyid));
                    DataSource.Execute(sql, para);

                    #region 同步子部门
                    // Departments are fetched right after their subcompany is written, so a
                    // service or XML failure here ends OrgSync with earlier rows already saved;
                    // nothing in this method undoes them.
                    var str2 = lc.getHrmDepartmentInfoXML(ip, record._subcompanyid);
                    var list2 = new List<DepartmentBean>();

                    var xmlDoc2 = new XmlDocument();
                    xmlDoc2.LoadXml(str2);
                    var xe2 = xmlDoc2.DocumentElement;
                    foreach (XmlNode item in xe2)
                    {
                        try
                        {
                            // Department and parent IDs get a "D" prefix so they stay distinct
                            // from the unprefixed subcompany IDs in the same table; the last three
                            // positions are ordered differently from the subcompany layout.
                            var good = new DepartmentBean
                            {
                                _departmentid = "D" + GetXMLNodeValue(item.ChildNodes[0]),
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
      ,[CompanyID]=@CompanyID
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
      ,[CompanyID]
      ,[CreateTime])
    values 
(@DepartmentID,@FatherDepartmentID,@DepartmentName,@Status,@OrderID,@CompanyID,getdate())
end";
                        var para2 = new ParameterList();
                        para2.addParameter(new SqlParameter("@DepartmentID", record2._departmentid));
                        // A parent of 0 arrives as "D0" and is replaced by the subcompany ID:
                        // department 15 with parent 0 in subcompany 6 is stored as "D15" under
                        // "6", while parent 12 gives "D12". An empty parent element yields "D" and
                        // is kept as is.
                        para2.addParameter(new SqlParameter("@FatherDepartmentID", record2._supdepartmentid == "D0" ? record2._subcompanyid : record2._supdepartmentid));
                        para2.addParameter(new SqlParameter("@DepartmentName", record2._shortname));
                        para2.addParameter(new SqlParameter("@Status", record2._canceled == "1" ? "0" : "1"));
                        para2.addParameter(new SqlParameter("@OrderID", record2._showorder));
                        // Taken from the outer subcompany being processed, not from the
                        // department's own subcompany field.
                        para2.addParameter(new SqlParameter("@CompanyID", record._subcompanyid));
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
        /// Returns the Value of the first child, normally the element's text, or "" for an empty
        /// element such as &lt;code/&gt;; a null node throws, which the callers' per-record catch
        /// turns into a skipped record.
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
                        // Fields sit at fixed positions up to index 50, so any record with 50 or
                        // fewer children is skipped by the catch.
                        var good = new UserBean
                        {
                            userid = PublicFuction.CNullToInt(GetXMLNodeValue(item.ChildNodes[0])),
                            subcompanyid1 = GetXMLNodeValue(item.ChildNodes[1]),
                            departmentid = GetXMLNodeValue(item.ChildNodes[2]),
                            loginid = GetXMLNodeValue(item.ChildNodes[9]),
                            lastname = GetXMLNodeValue(item.ChildNodes[8]),
                            workcode = GetXMLNodeValue(item.ChildNodes[7]),
                            sex = GetXMLNodeValue(item.ChildNodes[12]),
                            certificatenum = GetXMLNodeValue(item.ChildNodes[32]),
                            mobile = GetXMLNodeValue(item.ChildNodes[23]),
                            accounttype = PublicFuction.CNullToInt(GetXMLNodeValue(item.ChildNodes[50])),
                            status = GetXMLNodeValue(item.ChildNodes[19]),
                        };
                        // Only records whose subcompany field is exactly the string "6" are kept.
                        if(good.subcompanyid1== "6")
                            list.Add(good);
                    }
                    catch { }
                }

                foreach (var record in list )
                {
                    // Matched on Account (the login ID), so an existing row can receive a new
                    // UserID; the insert fills UpdateTime, as it lists no creation-time column.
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
                    // The "D" prefix matches the department IDs written by OrgSync, e.g.
                    // department 15 becomes "D15".
                    para.addParameter("@DepartmentID", "D" + record.departmentid);
                    para.addParameter("@UserStatus", "0");
                    para.addParameter("@UserCode", record.workcode);
                    // Only the exact value "男" maps to "1"; anything else, including an empty
                    // element, maps to "2".
                    para.addParameter("@Sex", record.sex == "男" ? "1" : "2");
                    para.addParameter("@PostTitle", record.certificatenum);
                    para.addParameter("@MobilePhone", record.mobile);
                    para.addParameter("@IsDifficulty", record.status);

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
        /// Stamps the current local time into value 4 of this class's parameter type; Sync calls it
        /// only after both phases succeed.
        /// </summary>
        private static void UpdateSyncTime()
        {
            var sql = "update System_ParamValue set ParamValue=@ParamValue where ParamTypeID='90100929' and ParamValueID=4";
            var para = new ParameterList();
            para.addParameter("@ParamValue", DateTime.Now.ToString("yyyy-MM-dd HH:mm:sss"));
            DataSource.Execute(sql, para);
        }

    }
}
