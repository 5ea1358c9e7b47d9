/*
 * Reads and writes warehouse records in SH_StoreHouse, joined to users, departments, projects and
 * materials, and returns most results as DataTables. Query methods build SQL text, run it through
 * the inherited DataSource and hand back the filled table. Several queries take the current user
 * from the web session and narrow warehouses to the departments in that user's
 * System_UserPermission row, found by QueryUserManageDepartmentsID. The add and update overloads
 * stage values in the inherited Parameters list and call submit. delete first checks for
 * referencing bills, and updateMaterial replaces a warehouse's material links inside one
 * transaction.
 */
using System;
using System.Linq;
using System.Text;
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Ado;
using System.Data;

using System.Web;
using System.Collections;
using COSystemLib.AbcQueryClass;

using WyglClass.StoreHouse;

namespace WyglClass.StoreHouse
{
    /// <summary>
    /// Business object for warehouses; every query below runs through the DataSource member it
    /// inherits from BusinessBase.
    /// </summary>
    public class StoreHouse : BusinessBase
    {
        /// <summary>
        /// Gives BusinessBase the table name SH_StoreHouse; the add and update overloads name no
        /// table themselves before calling submit.
        /// </summary>
        public StoreHouse()
            : base("SH_StoreHouse")
        {

        }

        /// <summary>
        /// 根据用户ID查询所在的管理部门
        /// </summary>
        private string QueryUserManageDepartmentsID(string UserID)
        {
            // UserID is placed into the text unquoted, so it is expected to be numeric text such
            // as "12".
            String SqlString = "SELECT * FROM System_UserPermission   with (nolock) WHERE UserID=" + UserID;
            DataTable dt = new DataTable();
            DataSource.Query(SqlString, null, dt);

            // Only a single permission row is used; zero rows or several rows both fall through to
            // the "''" result.
            if (dt.Rows.Count == 1)
            {
                string SplitString = ",";
                // Splits the stored list on commas, drops pieces that are blank after trimming,
                // and rejoins the kept pieces unchanged: "3, ,5," gives pieces "3", " ", "5", ""
                // and yields "3,5".
                string ManageDepartmentsIDs = string.Join(SplitString,
                 ((from p in dt.Rows[0]["ManageDepartmentsID"].ToString().Split(',').AsEnumerable() where p.Trim() != "" select p).ToArray()));
                // An empty list becomes the literal '' so that every caller can drop the result
                // into IN(...) and still produce valid SQL.
                string outStr = ManageDepartmentsIDs == "" ? "''" : ManageDepartmentsIDs;
                return outStr;
            }
            else
                return "''";
        }

        /// <summary>
        /// 查询仓库号
        /// </summary>
        public DataTable QueryStoreHouseCodes()
        {
            // Session["UserID"] must be set; if it is missing, ToString on the null value throws
            // NullReferenceException.
            string UserID =HttpContext.Current.Session["UserID"].ToString();
            string ManageDepartments = this.QueryUserManageDepartmentsID(UserID);

            String SqlString = "SELECT DISTINCT StoreHouseCode,StoreHouseName FROM SH_StoreHouse  with (nolock) ";
            // QueryUserManageDepartmentsID returns at least "''", so this WHERE clause is added on
            // every call, giving for example IN(3,5) or IN('').
            if (!string.IsNullOrEmpty(ManageDepartments))
            {
                SqlString = SqlString + " WHERE DepartmentID IN(" + ManageDepartments + ")";
            }

            SqlString += " Order By StoreHouseCode ";

            DataTable dt = new DataTable();
            DataSource.Query(SqlString, null, dt);

            return dt;
        }

        /// <summary>
        /// 查询仓库名称
        /// </summary>
        public DataTable QueryStoreHouseNameNoRight(string strWhere)
        {
            // Resolves the manager, department, creator and updater names through left joins, so a
            // warehouse still appears when any of them is missing; unlike QueryStoreHouse, no
            // department filter from the session is applied.
            string SqlString = @" Select A.*,
 u.username As managerusername , 
 b.departmentname ,c.username  As createusername,d.username As updateusername 
 From SH_StoreHouse A   with (nolock) 
 Left Join system_users u   with (nolock) on A.manageruserid=u.userid 
 Left Join System_department b   with (nolock) On A.departmentID=b.departmentid  Left Join system_users C   with (nolock) On A.createuserid=C.userid 
 Left Join system_users d   with (nolock) On A.updateuserID=d.userid 
";

            // "Where 1=1" lets strWhere be appended as-is, so callers pass conditions that begin
            // with AND, such as " AND A.DepartmentID=3".
            SqlString += " Where 1=1 ";

            // strWhere is appended as raw SQL text; a null value adds no condition.
            if (strWhere != null) SqlString += strWhere;

            SqlString += " Order By A.ID ";

            DataTable dt = new DataTable();
            DataSource.Query(SqlString, null, dt);

            return dt;
        }


        /// <summary>
        /// 根据查询条件，查询出相应的记录
        /// </summary>
        /// <param name="strWhere">查询条件</param>
        /// <returns>DataTable</returns>
        public DataTable QueryStoreHouse(string strWhere, ParameterList pl = null)
        {
            // The shm join keeps only the text before the first comma of SHManageUserID: for
            // "12,15", CHARINDEX gives 3 and SUBSTRING(...,0,3) returns "12", which is compared
            // with the user ID cast to text; without a comma the whole value is compared.
            string SqlString = @" Select A.*,
 u.username As managerusername , 
 b.departmentname ,c.username  As createusername,d.username As updateusername, ProjectName, 
shm.UserID AS SHKeeperID,ISNULL(shm.Account,'') AS SHKeeperAccount,ISNULL(shm.UserName,'') AS SHKeeperName 
 From SH_StoreHouse A   with (nolock) 
 Left Join system_users u   with (nolock) on A.manageruserid=u.userid 
 Left Join System_department b   with (nolock) On A.departmentID=b.departmentid  Left Join system_users C   with (nolock) On A.createuserid=C.userid 
 Left Join system_users d   with (nolock) On A.updateuserID=d.userid 
 LEFT JOIN Project_ProjectInfo e   with (nolock) ON A.ProjectID = e.ID 
 LEFT JOIN system_users shm with (nolock) ON (case when CHARINDEX(',',SHManageUserID) > 0 then SUBSTRING(SHManageUserID,0,CHARINDEX(',',SHManageUserID)) else SHManageUserID end) = CAST(shm.UserID AS VARCHAR(20)) ";

            // Stays empty when the session user ID is "1", and in that case no department IN
            // filter is added.
            string UserManageDepartments = "";
            //如果用户不是管理员
            if (!HttpContext.Current.Session["UserID"].ToString().Equals("1"))
            {
                string UserID = HttpContext.Current.Session["UserID"].ToString();
                UserManageDepartments = this.QueryUserManageDepartmentsID(UserID);
            }
            // For other users the lookup returns at least "''", so this branch always adds the IN
            // filter for them.
            if (!string.IsNullOrEmpty(UserManageDepartments))
            {
                SqlString = SqlString + " WHERE A.DepartmentID IN(" + UserManageDepartments + ")";
            }
            else
            {
                SqlString += " Where 1=1 ";

            }
            // strWhere may refer to parameters, which must then be supplied in pl.
            if (strWhere != null) SqlString += strWhere;

            SqlString += " Order By A.ID ";
            DataTable dt = new DataTable();
            // pl may be null when strWhere uses no parameters.
            DataSource.Query(SqlString, pl, dt);

            return dt;
        }

        /// <summary>
        /// Works in two queries: it first reads the warehouse's ServiceDepartmentID and
        /// SHManageUserID lists, then builds name columns from them and selects the full row under
        /// the same session department filter as QueryStoreHouse; an empty ID skips the first query
        /// and the ID filter and returns every visible warehouse.
        /// </summary>
        public DataTable GetStoreHouseByID(string ID)
        {
            DataTable dt = new DataTable();
            string sqlString = string.Empty;
            string ServiceDepartmentID = string.Empty;
            string SHManageUserID = string.Empty;
            ParameterList pList = new ParameterList();
            if (!string.IsNullOrEmpty(ID))
            {
                pList.addParameter("@ID", ID);
                // @ID is added only when ID is given, and the same pList is reused for the main
                // query further down.
                DataSource.Query("select ServiceDepartmentID,SHManageUserID from SH_StoreHouse with (nolock) where ID=@ID",pList,dt);
                if (dt.Rows.Count > 0)
                {
                    ServiceDepartmentID = PublicFuction.CNullToStr(dt.Rows[0]["ServiceDepartmentID"]);
                    SHManageUserID = PublicFuction.CNullToStr(dt.Rows[0]["SHManageUserID"]);
                }
            }
            string strColumns = string.Empty;
            if (!string.IsNullOrEmpty(ServiceDepartmentID))
            {
                // FOR XML PATH concatenates ",name" for each matching department, and STUFF
                // removes the first character: names A and B give ",A,B", which becomes "A,B". The
                // stored ID list is inserted into IN({0}) as raw text, so it must be
                // comma-separated IDs such as "3,5".
                strColumns += string.Format(@",STUFF((SELECT ','+ CAST(DepartmentName AS VARCHAR(50)) FROM (select DepartmentName from System_department with (nolock) where departmentid in({0})) a FOR XML PATH('')),1,1,'') as ServiceRangeName ",ServiceDepartmentID);
            }
            else
            {
                // Keeps a ServiceRangeName column in the result even when the warehouse has no
                // service departments.
                strColumns += @",'' AS ServiceRangeName";
            }
            if (!string.IsNullOrEmpty(SHManageUserID))
            {
                strColumns += string.Format(@",STUFF((SELECT ','+ CAST(UserName AS VARCHAR(50)) FROM (select UserName from System_Users with (nolock) where UserID in({0})) a FOR XML PATH('')),1,1,'') as SHManageUserName ",SHManageUserID);
            }
            else
            {
                // This name differs only in letter case from the SHManageUserName branch;
                // DataTable lookup by column name ignores case when only one column matches.
                strColumns += @",'' AS shManageUserName";
            }

            // strColumns is inserted straight after ProjectName, and each piece starts with its
            // own comma to keep the column list valid.
            sqlString += @"Select A.*,u.username As managerusername,
 b.departmentname ,c.username As createusername,d.username As updateusername,ProjectName 
" + strColumns + @" From SH_StoreHouse A   with (nolock) 
 Left Join system_users u   with (nolock) on A.manageruserid=u.userid 
 Left Join System_department b   with (nolock) On A.departmentID=b.departmentid  Left Join system_users C   with (nolock) On A.createuserid=C.userid 
 Left Join system_users d   with (nolock) On A.updateuserID=d.userid 
 LEFT JOIN Project_ProjectInfo e   with (nolock) ON A.ProjectID = e.ID";

            // Same session-based department filter as QueryStoreHouse: user "1" gets "Where 1=1",
            // and any other user gets the IN list.
            string UserManageDepartments = "";
            //如果用户不是管理员
            if (!HttpContext.Current.Session["UserID"].ToString().Equals("1"))
            {
                string UserID = HttpContext.Current.Session["UserID"].ToString();
                UserManageDepartments = this.QueryUserManageDepartmentsID(UserID);
            }
            if (!string.IsNullOrEmpty(UserManageDepartments))
            {
                sqlString = sqlString + " WHERE A.DepartmentID IN(" + UserManageDepartments + ")";
            }
            else
            {
                sqlString += " Where 1=1 ";

            }
            if (!string.IsNullOrEmpty(ID))
            {
                // Adds the @ID parameter that was placed in pList earlier; this line is reached
                // only when ID is non-empty, so the parameter always exists when it is used.
                sqlString = sqlString + "And A.ID=@ID";

            }

            sqlString += " Order By A.ID ";

            DataTable dtStoreHouse = new DataTable();
            // When ID is empty, pList holds no parameters and none are referenced in the text.
            DataSource.Query(sqlString, pList, dtStoreHouse);
            return dtStoreHouse;
        }

        /// <summary>
        /// 统计仓库出库单按成本项
        /// </summary>
        public DataTable OutStoreHouseSummaryByCost(String StoreHouseID, String IsCheck, DateTime startDate, DateTime endDate)
        {
            // All the grouping and totals are done by the stored procedure
            // SH_OutStoreHouseSummaryByCost; this method only types and sizes its four inputs.
            DataTable tableObj = new DataTable();
            ParameterList pList = new ParameterList();
            // StoreHouseID is typed as VarChar with room for up to 8000 characters, and IsCheck
            // for up to 500.
            pList.addParameter("@StoreHouseID", SqlDbType.VarChar, 8000, StoreHouseID);
            pList.addParameter("@IsCheck", SqlDbType.VarChar, 500, IsCheck);
            pList.addParameter("@StartDate", SqlDbType.DateTime, 8, startDate);
            pList.addParameter("@endDate", SqlDbType.DateTime, 8, endDate);

            // RunProc fills tableObj with the procedure's result set, and the filled table is
            // returned unchanged.
            DataSource.RunProc("SH_OutStoreHouseSummaryByCost", pList, tableObj);
            return tableObj;
        }

        /// <summary>
        /// 判断仓库是否存在 
        /// </summary>
        public bool IsExistStoreHouse(String StoreHouseID, String StoreHouseName)
        {
            // Returns true only when one row matches both the ID and the name; a null argument is
            // searched as an empty string.
            try
            {
                string SqlString = @" Select count(0)  from SH_StoreHouse WHERE ID=@StoreHouseID and StoreHouseName = @StoreHouseName";
                ParameterList pList = new ParameterList();
                pList.addParameter("@StoreHouseID", StoreHouseID ?? "");
                pList.addParameter("@StoreHouseName", StoreHouseName ?? "");
                DataTable dt = new DataTable();
                DataSource.Query(SqlString, pList, dt);
                // count(0) always returns exactly one row, so Rows[0] exists whenever the query
                // itself ran.
                if (PublicFuction.CStrToInt(dt.Rows[0][0].ToString()) > 0)
                {
                    return true;
                }
                else
                    return false;
            }
            catch (Exception e)
            {
                // Any exception, including a failed query, returns false, which callers cannot
                // tell apart from "not found".
                return false;
            }
        }

        /// <summary>
        /// Returns true when any warehouse already uses this StoreHouseCode; a null code is
        /// searched as an empty string.
        /// </summary>
        private bool IsExistBillNo(string StoreHouseCode)
        {
            string SqlString = "SELECT 1 FROM SH_StoreHouse A   with (nolock) WHERE  A.StoreHouseCode=@StoreHouseCode \n";
            ParameterList pList = new ParameterList();
            pList.addParameter("@StoreHouseCode", StoreHouseCode ?? "");

            DataTable dt = new DataTable();
            DataSource.Query(SqlString, pList, dt);

            if (dt.Rows.Count > 0)
            {
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// 增加数据
        /// </summary>

        public int add(String StoreHouseCode, String StoreHouseName, String DepartmentID, String ManagerUserID, String CreateUserID, String UpdateUserID, string Remark, long projectid)
        {
            // Fills serviceDepartmentID, shManageUserID and storeHouseAddress with empty strings
            // and forwards to the full overload.
            return add(StoreHouseCode, StoreHouseName, DepartmentID, ManagerUserID, CreateUserID, UpdateUserID, Remark, projectid, "", "", "");
        }

        public int add(String StoreHouseCode, String StoreHouseName, String DepartmentID, String ManagerUserID, String CreateUserID, String UpdateUserID, string Remark, long projectid, string serviceDepartmentID, string shManageUserID, string storeHouseAddress)
        {
            // A code that is already in use returns -3 before anything is staged, so Parameters is
            // left untouched on this path.
            if (IsExistBillNo(StoreHouseCode))
            {
                return -3;
            }
            Parameters.addParameter("@StoreHouseCode", StoreHouseCode);
            Parameters.addParameter("@StoreHouseName", StoreHouseName);
            Parameters.addParameter("@DepartmentID", DepartmentID);
            Parameters.addParameter("@ManagerUserID", ManagerUserID);
            Parameters.addParameter("@CreateUserID", CreateUserID);
            Parameters.addParameter("@UpdateUserID", UpdateUserID);
            Parameters.addParameter("@Remark", Remark);
            // projectid is staged as its decimal text, for example 42 becomes "42".
            Parameters.addParameter("@ProjectID", projectid.ToString());
            Parameters.addParameter("@ServiceDepartmentID", serviceDepartmentID);
            Parameters.addParameter("@SHManageUserID", shManageUserID);
            Parameters.addParameter("@StoreHouseAddress", storeHouseAddress);
            // Returns whatever submit reports for the staged insert.
            return submit(OperatorType.Add, LoggerType.AddRoleInfo);
        }

        /// <summary>
        /// 增加数据
        /// </summary>
        /// <param name="ht">包含有字段和值的键值对</param>
        public int add(System.Collections.Hashtable ht)
        {
            // Hashtable keys are case-sensitive by default, so ht must contain each key exactly as
            // spelled here, including "projectid" and "serviceDepartmentID"; a missing key yields
            // null and ToString throws NullReferenceException.
            if (IsExistBillNo(ht["StoreHouseCode"].ToString()))
            {
                return -3;
            }
            // This overload also stages finance, consignee, region, cost and out-store attribute
            // fields that the string overload does not pass.
            Parameters.addParameter("@StoreHouseCode", ht["StoreHouseCode"].ToString());
            Parameters.addParameter("@StoreHouseName", ht["StoreHouseName"].ToString());
            Parameters.addParameter("@DepartmentID", ht["DepartmentID"].ToString());
            Parameters.addParameter("@ManagerUserID", ht["ManagerUserID"].ToString());
            Parameters.addParameter("@CreateUserID", ht["CreateUserID"].ToString());
            Parameters.addParameter("@UpdateUserID", ht["UpdateUserID"].ToString());
            Parameters.addParameter("@Remark", ht["Remark"].ToString());
            Parameters.addParameter("@ProjectID", ht["projectid"].ToString());
            Parameters.addParameter("@ServiceDepartmentID", ht["serviceDepartmentID"].ToString());
            Parameters.addParameter("@SHManageUserID", ht["shManageUserID"].ToString());
            Parameters.addParameter("@StoreHouseAddress", ht["storeHouseAddress"].ToString());
            Parameters.addParameter("@FinanceCompany", ht["FinanceCompany"].ToString());
            Parameters.addParameter("@ConsigneeID", ht["ConsigneeID"].ToString());
            Parameters.addParameter("@ConsigneeName", ht["ConsigneeName"].ToString());
            Parameters.addParameter("@LinkPhone", ht["LinkPhone"].ToString());
            Parameters.addParameter("@CompanyAddress", ht["CompanyAddress"].ToString());
            Parameters.addParameter("@IdentificationNumber", ht["IdentificationNumber"].ToString());
            Parameters.addParameter("@OpeningBank", ht["OpeningBank"].ToString());
            Parameters.addParameter("@OpeningBankAccount", ht["OpeningBankAccount"].ToString());
            Parameters.addParameter("@CompanyLinkPhone", ht["CompanyLinkPhone"].ToString());
            Parameters.addParameter("@TaxpayerType", ht["TaxpayerType"].ToString());
            Parameters.addParameter("@provinceCode", ht["provinceCode"].ToString());
            Parameters.addParameter("@cityCode", ht["cityCode"].ToString());
            Parameters.addParameter("@areaCode", ht["areaCode"].ToString());
            Parameters.addParameter("@CostCode", ht["CostCode"].ToString());
            Parameters.addParameter("@CostName", ht["CostName"].ToString());
            Parameters.addParameter("@OutStoreAttributeCode", ht["OutStoreAttributeCode"].ToString());
            Parameters.addParameter("@OutStoreAttributeName", ht["OutStoreAttributeName"].ToString());

            return submit(OperatorType.Add, LoggerType.AddRoleInfo);
        }

        /// <summary>
        /// 根据ID删除相应的记录。
        /// </summary>
        /// <param name="ID">主键</param>
        /// <returns>删除的记录条数</returns>
        public ReturnCode delete(string ID)
        {
            // ID is passed with ',' to dbo.f_splitstr and compared with its F1 column, so callers
            // pass one ID or a comma-separated list such as "3,7".
            string sql = "SELECT 1 WHERE EXISTS (SELECT 1 FROM SH_MaterialArrivalBill   with (nolock) WHERE StoreHouseID IN (SELECT F1 FROM dbo.f_splitstr(@ID,',')))";
            ParameterList pList = new ParameterList();
            pList.addParameter("@ID", SqlDbType.VarChar, 8000, ID ?? "");
            DataTable dt = new DataTable();
            DataSource.Query(sql, pList, dt);
            // Any returned row means at least one arrival bill references one of the IDs; the
            // method returns -1 with a message and deletes nothing.
            if (dt.Rows.Count != 0)
            {

                ReturnCode returnCode = new ReturnCode();
                returnCode.Code = -1;
                returnCode.Summary = "该仓库下存在到货通知单";
                return returnCode;
            }
            // The second guard does the same for SH_StoreHouseBill and runs only after the first
            // guard passes.
            sql = "SELECT 1 WHERE EXISTS (SELECT 1 FROM SH_StoreHouseBill   with (nolock) WHERE StoreHouseID IN (SELECT F1 FROM dbo.f_splitstr(@ID,',')))";
            ParameterList pList1 = new ParameterList();
            pList1.addParameter("@ID", SqlDbType.VarChar, 8000, ID ?? "");
            DataTable dt1 = new DataTable();
            DataSource.Query(sql, pList1, dt1);
            if (dt1.Rows.Count != 0)
            {

                ReturnCode returnCode = new ReturnCode();
                returnCode.Code = -1;
                returnCode.Summary = "该仓库下存在物资出入库单";
                return returnCode;
            }
            // SELECT @@ROWCOUNT right after the DELETE returns the number of rows removed as the
            // query's single result row.
            sql = @"Delete FROM SH_StoreHouse Where  ID IN( SELECT F1 FROM dbo.f_splitstr(@ID,','));SELECT @@ROWCOUNT";
            ParameterList pList2 = new ParameterList();
            pList2.addParameter("@ID", SqlDbType.VarChar, 8000, ID ?? "");
            DataTable delcount = new DataTable();
            ReturnCode res = DataSource.Query(sql, pList2, delcount);
            // When the query reports code 100, the code is replaced by the deleted count: deleting
            // "3,7" when both rows exist gives Code 2. Any other code is returned unchanged.
            if (res.Code == 100) res.Code = PublicFuction.CNullToInt(delcount.Rows[0][0]);
            return res;
        }
        /// <summary>
        /// Deletes every warehouse of the project without the bill checks that delete performs;
        /// because projectid is a long, only digits reach the SQL text.
        /// </summary>
        public ReturnCode DeleteByProjectID(long projectid)
        {
            string sql = " DELETE FROM SH_StoreHouse WHERE ProjectID = " + projectid;
            return DataSource.Execute(sql, null);
        }
        /// <summary>
        /// 修改
        /// </summary>
        public int update(String ID, String StoreHouseCode, String StoreHouseName, String DepartmentID, String ManagerUserID, String UpdateUserID, String UpdateDate, string Remark, long projectid, string serviceDepartmentID, string shManageUserID, string storeHouseAddress)
        {
            Parameters.addParameter("@StoreHouseName", StoreHouseName);
            Parameters.addParameter("@DepartmentID", DepartmentID);
            Parameters.addParameter("@ManagerUserID", ManagerUserID);
            Parameters.addParameter("@UpdateUserID", UpdateUserID);
            // UpdateDate is staged as the caller's string, as given.
            Parameters.addParameter("@UpdateDate", UpdateDate);
            Parameters.addParameter("@Remark", Remark);
            Parameters.addParameter("@ProjectID", projectid.ToString());
            Parameters.addParameter("@ServiceDepartmentID", serviceDepartmentID);
            Parameters.addParameter("@SHManageUserID", shManageUserID);
            Parameters.addParameter("@StoreHouseAddress", storeHouseAddress);
            
            // The row is chosen by the condition "ID=" plus the ID text, so ID is expected to be
            // numeric text such as "15".
            Parameters.addConditions("AND", "ID=" + ID);
            return submit(OperatorType.Update, LoggerType.AddRoleInfo);
        }

        /// <summary>
        /// 修改
        /// </summary>
        /// <param name="ht">包含有字段和值的键值对</param>
        public int update(System.Collections.Hashtable ht)
        {
            // Unlike add, this overload stages StoreHouseCode without checking it against
            // IsExistBillNo, and ht must also contain an "ID" key for the condition.
            Parameters.addParameter("@StoreHouseCode", ht["StoreHouseCode"].ToString());
            Parameters.addParameter("@StoreHouseName", ht["StoreHouseName"].ToString());
            Parameters.addParameter("@DepartmentID", ht["DepartmentID"].ToString());
            Parameters.addParameter("@ManagerUserID", ht["ManagerUserID"].ToString());
            Parameters.addParameter("@UpdateUserID", ht["UpdateUserID"].ToString());
            Parameters.addParameter("@UpdateDate", ht["UpdateDate"].ToString());
            Parameters.addParameter("@Remark", ht["Remark"].ToString());
            Parameters.addParameter("@ProjectID", ht["projectid"].ToString());
            Parameters.addParameter("@ServiceDepartmentID", ht["serviceDepartmentID"].ToString());
            Parameters.addParameter("@SHManageUserID", ht["shManageUserID"].ToString());
            Parameters.addParameter("@StoreHouseAddress", ht["storeHouseAddress"].ToString());
            Parameters.addParameter("@FinanceCompany", ht["FinanceCompany"].ToString());
            Parameters.addParameter("@ConsigneeID", ht["ConsigneeID"].ToString());
            Parameters.addParameter("@ConsigneeName", ht["ConsigneeName"].ToString());
            Parameters.addParameter("@LinkPhone", ht["LinkPhone"].ToString());
            Parameters.addParameter("@CompanyAddress", ht["CompanyAddress"].ToString());
            Parameters.addParameter("@IdentificationNumber", ht["IdentificationNumber"].ToString());
            Parameters.addParameter("@OpeningBank", ht["OpeningBank"].ToString());
            Parameters.addParameter("@OpeningBankAccount", ht["OpeningBankAccount"].ToString());
            Parameters.addParameter("@CompanyLinkPhone", ht["CompanyLinkPhone"].ToString());
            Parameters.addParameter("@TaxpayerType", ht["TaxpayerType"].ToString());
            Parameters.addParameter("@provinceCode", ht["provinceCode"].ToString());
            Parameters.addParameter("@cityCode", ht["cityCode"].ToString());
            Parameters.addParameter("@areaCode", ht["areaCode"].ToString());
            Parameters.addParameter("@CostCode", ht["CostCode"].ToString());
            Parameters.addParameter("@CostName", ht["CostName"].ToString());
            Parameters.addParameter("@OutStoreAttributeCode", ht["OutStoreAttributeCode"].ToString());
            Parameters.addParameter("@OutStoreAttributeName", ht["OutStoreAttributeName"].ToString());
            // ht["ID"] picks the row to update, in the same way as the string overload.
            Parameters.addConditions("AND", "ID=" + ht["ID"].ToString());
            return submit(OperatorType.Update, LoggerType.AddRoleInfo);
        }

        /// <summary>
        /// 判断仓库服务范围是否重复
        /// </summary>
        public int IsHavaServiceRange(long storeID, string serviceDepartmentIDs)
        {
            // Holds the script's single result, 0 or 1.
            int isHava = 0; //0:不存在 1：表示存在
            StringBuilder sb = new StringBuilder();
            // The script gathers the ServiceDepartmentID lists of all other warehouses, splits
            // both that list and the new list, and reports 1 on any shared ID: other warehouses
            // "3,5" and "8" with new "5,9" share 5, giving 1.
            sb.AppendLine("DECLARE @AllServiceDepartmentID VARCHAR(max),@NewServiceDepartmentID VARCHAR(max)");
            sb.AppendLine("Select @NewServiceDepartmentID=@DepartmentID");
            // An empty new list skips the lookup and returns 0; a NULL list also takes the ELSE
            // branch, because the comparison is not true.
            sb.AppendLine("IF(@NewServiceDepartmentID !='')");
            sb.AppendLine("BEGIN");
            // ID <> @StoreID leaves out the warehouse being edited, so its own current range never
            // counts as a clash.
            sb.AppendLine("     select @AllServiceDepartmentID=STUFF((select ',' + convert(varchar(max),ServiceDepartmentID) from SH_StoreHouse WITH(NOLOCK) where ID <> @StoreID for xml path('')),1,1,'')");
            sb.AppendLine("     SELECT F1 AS DepartmentID INTO #TempDepID FROM dbo.f_splitstr(@AllServiceDepartmentID,',')");
            sb.AppendLine("     SELECT F1 AS DepartmentID INTO #TempNewDepID FROM dbo.f_splitstr(@NewServiceDepartmentID,',')	");
            sb.AppendLine("     IF EXISTS(SELECT TOP 1 1 FROM #TempNewDepID WHERE DepartmentID IN(SELECT DepartmentID FROM #TempDepID))");
            sb.AppendLine("     BEGIN");
            sb.AppendLine("         SELECT 1");
            sb.AppendLine("     END");
            sb.AppendLine("     ELSE");
            sb.AppendLine("     BEGIN");
            sb.AppendLine("         SELECT 0");
            sb.AppendLine("     END");
            // Dropping the temp tables lets a later run on the same connection create #TempDepID
            // and #TempNewDepID again without a name clash.
            sb.AppendLine("     DROP TABLE #TempDepID");
            sb.AppendLine("     DROP TABLE #TempNewDepID");
            sb.AppendLine("END");
            sb.AppendLine("ELSE");
            sb.AppendLine("BEGIN");
            sb.AppendLine("     SELECT 0");
            sb.AppendLine("END");

            DataTable dtTem = new DataTable();
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@StoreID", SqlDbType.BigInt, 0,storeID);
            parameters.addParameter("@DepartmentID", SqlDbType.VarChar, 0, serviceDepartmentIDs);

            DataSource.Query(sb.ToString(), parameters, dtTem);

            // dtTem is created above and is never null; every branch of the script selects one
            // value, so Rows[0] holds the result.
            if (dtTem != null)
            {
                isHava = PublicFuction.CNullToInt(dtTem.Rows[0][0]);
            }
            return isHava;
        }

        /// <summary>
        /// 获取除该仓库之外的所有仓库服务范围
        /// </summary>
        public string GetHaveServiceRange(string ID)
        {
            // Collects the ServiceRangeIDs of every warehouse, or of every warehouse except ID,
            // into one comma list without repeated IDs: rows "1,2" and "2,3" give "1,2,2,3", which
            // becomes "1,2,3".
            string entring = string.Empty;
            DataTable dt = new DataTable();
            string sql = "";
            ParameterList pList = new ParameterList();
            if (!string.IsNullOrEmpty(ID))
            {
                pList.addParameter("@ID", ID);
                sql = @"SELECT ServiceRangeIDs= STUFF((SELECT ','+ ServiceRangeIDs FROM (SELECT ServiceRangeIDs FROM SH_StoreHouse with (nolock) WHERE ID !=@ID )a FOR XML PATH('')),1,1,'')";
            }
            else
            {
                // With no ID there is no parameter, and every warehouse is included.
                sql = "SELECT ServiceRangeIDs= STUFF((SELECT ','+ ServiceRangeIDs FROM SH_StoreHouse with (nolock) FOR XML PATH('')),1,1,'') ";
            }

            DataSource.Query(sql, pList, dt);
            if (dt.Rows.Count > 0)
            {
                entring = PublicFuction.CNullToStr(dt.Rows[0]["ServiceRangeIDs"]);
            }
            // An empty or NULL concatenation becomes "", splits to a single empty piece, and joins
            // back to "".
            entring = string.Join(",", ((from p in entring.Split(',').Distinct<String>() select p).ToArray()));
            return entring;
        }
        /// <summary>
        /// 检查仓库名称是否有重复
        /// </summary>
        public int CheckStoreHouseName(string storeHouseName, long storeHouseID)
        {
            // Returns 1 when another warehouse already has the name, otherwise 0.
            int haveSHName = 0;
            string sql = string.Empty;
            ParameterList pList = new ParameterList();
            pList.addParameter("@StoreHouseName", storeHouseName ?? "");
            // A positive storeHouseID excludes that warehouse's own row, so renaming a record to
            // its current name is not reported; 0 or less checks every row.
            if (storeHouseID > 0)
            {
                sql = @"
                    IF EXISTS(SELECT 1 FROM SH_StoreHouse WITH(NOLOCK) WHERE StoreHouseName=@StoreHouseName and ID <> " + storeHouseID + @")
                    BEGIN
	                    SELECT 1
                    END
                    ELSE
                    BEGIN
	                    SELECT 0
                    END
                ";
            }
            else
            {
                sql = @"
                    IF EXISTS(SELECT 1 FROM SH_StoreHouse WITH(NOLOCK) WHERE StoreHouseName=@StoreHouseName)
                    BEGIN
	                    SELECT 1
                    END
                    ELSE
                    BEGIN
	                    SELECT 0
                    END
                ";
            }
            DataTable dtTem = new DataTable();
            DataSource.Query(sql, pList, dtTem);
            if (dtTem.Rows.Count > 0)
            {
                haveSHName = PublicFuction.CNullToInt(dtTem.Rows[0][0]);
            }
            
            return haveSHName;
        }
        /// <summary>
        /// 获取服务范围包含用户所在部门的仓库
        /// </summary>
        public DataTable GetStoreHouseServiceArea(long DepartmentID)
        {
            // Wrapping the stored list in commas makes the LIKE match only whole IDs: for
            // department 5, ",3,5,8," matches '%,5,%' while ",15," does not. Warehouses owned
            // directly by the department also match.
            string SqlString = "SELECT ID,DepartmentID,StoreHouseName,ServiceDepartmentID FROM SH_StoreHouse WHERE ',' + ServiceDepartmentID + ',' LIKE '%," + DepartmentID.ToString() + ",%' OR DepartmentID="
                + DepartmentID.ToString();
            DataTable dt = new DataTable();
            DataSource.Query(SqlString, null, dt);
            return dt;
        }



        /// <summary>
        /// 根据部门获取仓库前缀和序号
        /// </summary>
        /// <param name="deparementID">部门ID</param>
        /// <returns>仓库编码</returns>
        public string getStoreHouseID(string deparementID)
        {
            // Builds the next warehouse code from the code rule row: the {DeptAbbreviation}
            // placeholder in the prefix is filled from getDeptAbbreviation, then the largest
            // numeric suffix plus one is padded to Length. Prefix "AB", existing codes "AB0007"
            // and "AB0012", and Length 4 give 12 + 1 = 13, so the result is "AB0013".
            string deptAbbreviation = getDeptAbbreviation(deparementID);
            string sql = string.Empty;
            string codePrefix = string.Empty;
            string StoreHouseID = string.Empty;
            ParameterList pList = new ParameterList();
            pList.addParameter("@deptAbbreviation", deptAbbreviation);

            sql = "declare @Prefix varchar(50),@Length int,@MaxMaterialCodeID BIGINT \n";
            sql += " select @Prefix=Prefix,@Length=Length from System_CodeRole WITH(NOLOCK) where CodeTypeID = '305005' \n ";
            sql += " SELECT @Prefix=ISNULL(@Prefix,'') ";
            sql += " SELECT @Prefix=replace(@Prefix,'{DeptAbbreviation}',@deptAbbreviation) ";
            // Without a configured rule the suffix length defaults to 4 digits and the prefix to
            // an empty string.
            sql += " if @Length is null set @Length=4 ";
            // Only codes that start with the prefix and whose remainder passes ISNUMERIC are
            // counted; when none qualify the maximum is NULL, and ISNULL below turns it into 0 so
            // the first code ends in 0001.
            sql += "  SELECT @MaxMaterialCodeID=MAX(convert(bigint,replace(A.StoreHouseCode,@Prefix,'')))  FROM SH_StoreHouse a with (nolock)  where A.StoreHouseCode like @Prefix + '%' and ISNUMERIC(REVERSE(replace(A.StoreHouseCode,@Prefix,'')))>0  ";

            sql += " SELECT  @Prefix + right('0000000000'+ CONVERT(varchar(10),(isnull(@MaxMaterialCodeID,0)+1)),@Length) as StoreHouseCode";

            DataTable dt = new DataTable();
            DataSource.Query(sql, pList, dt);
            // If no row, or a NULL code, comes back, the bare "0001" is returned with no prefix.
            if (dt.Rows.Count > 0 && !(dt.Rows[0]["StoreHouseCode"] is DBNull))
            {
                return dt.Rows[0]["StoreHouseCode"].ToString();
            }
            else
            {
                return "0001";
            }
        }

        /// <summary>
        /// 获取ABN8系统中的部门缩写
        /// </summary>
        public string getDeptAbbreviation(string deparementID)
        {

            // Looks up the deptAbbreviation of a department on the given department's path, built
            // from its AncestorID plus its own ID and passed to f_splitstrlOne with '|' and 4.
            DataTable dt = new DataTable();
            string deptAbbreviation = string.Empty;
            string sql = string.Empty;
            ParameterList pList = new ParameterList();
            pList.addParameter("@DepartmentID", deparementID ?? "");

            sql = @"select D1.deptAbbreviation from System_Department D1,System_Department D2 
                     where D1.DepartmentID in (
                      select F1 from f_splitstrlOne (D2.AncestorID + D2.DepartmentID  ,'|' ,4))
                      and D2.DepartmentID =@DepartmentID ";

            DataSource.Query(sql, pList, dt);

            // Only the first matching row is used; when nothing matches, "" is returned, and
            // getStoreHouseID then fills the prefix placeholder with nothing.
            if (dt.Rows.Count > 0)
            {
                deptAbbreviation = PublicFuction.CNullToStr(dt.Rows[0]["deptAbbreviation"]);
            }


            return deptAbbreviation;
        }


        /// <summary>
        /// 仓库关联物资(优化版)
        /// </summary>
        /// <param name="MaterialDetails">物资ID与下限，上限详情</param>
        /// <param name="storeHoseCode">仓库编号</param>
        public ReturnCode updateMaterial(string[] MaterialDetails, string storeHoseCode)
        {
            // Replaces the whole material list of the warehouse found by code: one DELETE of its
            // SH_StoreHouseMaterial rows, then one INSERT per detail string. A null array returns
            // Code 100 without touching the database, while an empty array only deletes.
            ReturnCode res = new ReturnCode();
            res.Code = 100;
            string sql = string.Empty;

            if (MaterialDetails != null)
            {
                // The counter makes each row's parameter names unique, for example @MaterialID1,
                // @Low1 and @High1, then @MaterialID2, and so on.
                int i = 0;
                ParameterList pList = new ParameterList();
                pList.addParameter("@StoreHouseCode", storeHoseCode ?? "");
                sql += " DECLARE @StoreHouseID VARCHAR(200) \n";
                // If no warehouse has the code, @StoreHouseID stays NULL, the DELETE matches no
                // rows, and the inserts receive a NULL StoreHouseID.
                sql += " select @StoreHouseID=id from SH_StoreHouse where StoreHouseCode=@StoreHouseCode \n";
                sql += " DELETE FROM SH_StoreHouseMaterial WHERE StoreHouseID=@StoreHouseID ";
                foreach (string details in MaterialDetails)
                {
                    i++;
                    // Each detail string is a set of '∴'-separated Name⊙value fields, such as
                    // "MaterialID⊙7∴MaterialCode⊙M1∴Low⊙2∴High⊙10"; a missing field makes First
                    // throw InvalidOperationException before any SQL runs.
                    string MaterialCode = details.Split('∴').Where(p => p.StartsWith("MaterialCode⊙")).First().Split("⊙".ToCharArray())[1];
                    string Low = details.Split('∴').Where(p => p.StartsWith("Low⊙")).First().Split("⊙".ToCharArray())[1];
                    string High = details.Split('∴').Where(p => p.StartsWith("High⊙")).First().Split("⊙".ToCharArray())[1];
                    string MaterialID = details.Split('∴').Where(p => p.StartsWith("MaterialID⊙")).First().Split("⊙".ToCharArray())[1];
                    sql += " INSERT INTO SH_StoreHouseMaterial(StoreHouseID,MaterialID,AmountLow,AmountHigh) VALUES ";
                    pList.addParameter("@MaterialID" + i, MaterialID);
                    pList.addParameter("@Low" + i, Low);
                    pList.addParameter("@High" + i, High);
                    sql += " (@StoreHouseID,@MaterialID" + i + ",@Low" + i + ",@High" + i + ")";
                }
                // XACT_ABORT ON rolls back the whole transaction on a runtime error, so the delete
                // and every insert either all apply or none do.
                sql = "SET XACT_ABORT ON \r\nBEGIN TRANSACTION \r\n" + sql + " \r\nCOMMIT TRANSACTION";
                return DataSource.Execute(sql, pList);
            }
            else
            {
                return res;
            }
        }

        /// <summary>
        /// 根据查询条件，查询出相应的记录
        /// </summary>
        /// <param name="strWhere">查询条件</param>
        /// <returns>DataTable</returns>
        public DataTable QueryStoreHouseMaterial(string strWhere)
        {
            // Adds each linked material's name and code; strWhere is appended after "Where 1=1" in
            // the same way as the other filtered queries.
            string SqlString = @" Select A.*,m.MaterialName,m.MaterialCode 
 From SH_StoreHouseMaterial A   with (nolock) 
 Left Join SH_Material m   with (nolock) on A.MaterialID=m.ID 
";
            SqlString += " Where 1=1 ";

            if (strWhere != null) SqlString += strWhere;

            SqlString += " Order By A.ID ";
            DataTable dt = new DataTable();
            DataSource.Query(SqlString, null, dt);

            return dt;
        }

        /// <summary>
        /// 根据用户查询仓库ID
        /// </summary>
        public DataTable GetStoreHouseByUserID(DataTable dt)
        {
            // Fills the DataTable the caller passes in with warehouses visible to
            // SystemUsers.UserID and returns that same table; a system parameter value of "1"
            // selects the hierarchy-aware query, and any other value selects plain list matching.
            string SqlString = "";
            if (PublicFuction.CNullToStr(new SystemParamValue().getParamValue("30502020", "55")) == "1")
            {
                SqlString = "DECLARE @UserDepartmentID BIGINT \r\n";
                SqlString += " SELECT @UserDepartmentID=DepartmentID FROM System_Users WHERE UserID='" + SystemUsers.UserID + "' \r\n";
                // The recursive CTE turns each ServiceDepartmentID list into one row per ID: "3,5"
                // gives an anchor row "3" with the remainder "5,", and the next pass gives "5"
                // with an empty remainder, which stops the recursion.
                SqlString += " ;with tmpTable AS (SELECT ID,ServiceDepartmentID=cast(left(ServiceDepartmentID,charindex(',',ServiceDepartmentID+',')-1) AS VARCHAR(MAX)),Split=cast(stuff(ServiceDepartmentID+',',1,charindex(',',ServiceDepartmentID+','),'') as VARCHAR(MAX)) ";
                SqlString += " FROM SH_StoreHouse  WHERE LEN(ServiceDepartmentID) > 0 \r\n";
                SqlString += " UNION ALL \r\n";
                SqlString += " SELECT id,ServiceDepartmentID=cast(left(Split,charindex(',',Split)-1) AS VARCHAR(MAX)),Split= cast(stuff(Split,1,charindex(',',Split),'') AS VARCHAR(MAX)) FROM tmpTable  WHERE split>'') \r\n";

                // A warehouse matches when its owning department is one of the user's rights
                // departments, or when one of its service departments is the user's own department
                // or an ancestor of it.
                SqlString += " SELECT * FROM SH_StoreHouse where DepartmentID in (select DepartmentID from System_UserDepartmentRight where UserID='" + SystemUsers.UserID + "') OR \r\n";
                SqlString += " ID IN ( \r\n";
                SqlString += "    SELECT DISTINCT t.ID FROM tmpTable t LEFT JOIN System_Department sd ON t.ServiceDepartmentID = sd.DepartmentID \r\n";
                // The second join finds departments whose AncestorID contains |ID| of a service
                // department, which lets the service range reach that department's descendants.
                SqlString += "    LEFT JOIN System_Department c ON  c.AncestorID LIKE '%|' +  sd.DepartmentID  + '|%' WHERE sd.DepartmentID=@UserDepartmentID OR c.DepartmentID=@UserDepartmentID   \r\n";
                SqlString += " ) \r\n";

            }
            else
            {
                SqlString = "DECLARE @UserDepartmentID BIGINT \r\n";
                SqlString += " SELECT @UserDepartmentID=DepartmentID FROM System_Users WHERE UserID='" + SystemUsers.UserID + "' \r\n";
                SqlString += " SELECT * FROM SH_StoreHouse where DepartmentID in (select DepartmentID from System_UserDepartmentRight where UserID='" + SystemUsers.UserID + "') \r\n";
                // These four patterns cover the user's department as the whole list, its first
                // item, a middle item or its last item: for department 5 they match "5", "5,8",
                // "3,5,8" and "3,5".
                SqlString += "  OR ServiceDepartmentID = CAST(@UserDepartmentID AS VARCHAR(100)) \r\n";
                SqlString += "  OR ServiceDepartmentID LIKE ''+ CAST(@UserDepartmentID AS VARCHAR(100)) +',%' \r\n";
                SqlString += "  OR ServiceDepartmentID LIKE '%,'+ CAST(@UserDepartmentID AS VARCHAR(100)) +',%' \r\n";
                SqlString += "  OR ServiceDepartmentID LIKE '%,'+ CAST(@UserDepartmentID AS VARCHAR(100)) +'' \r\n";
            }


            DBAccessPageUrl DbAccessUrl = new DBAccessPageUrl();
            String mainServer = DbAccessUrl.GetMainServer();
            DataSource.Query(SqlString, null, dt);
            return dt;
        }

   


    }
}
