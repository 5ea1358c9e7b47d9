using System;
using System.Collections;
using System.Web;
using COSystemLib.Base;
using System.Data;

namespace COSystemLib.Ado
{
    /// <summary>The user of the current request, as the session holds it.</summary>
    public class SystemUsers : NSDAOBase
    {
        private static object SessionValue(string key)
        {
            HttpContext context = HttpContext.Current;
            return context != null && context.Session != null ? context.Session[key] : null;
        }

        public static long UserID
        {
            get { return PublicFuction.CNullToInt64(SessionValue("UserID")); }
        }

        public static string UserName
        {
            get { return PublicFuction.CNullToStr(SessionValue("UserName")); }
        }

        public static string UserHostAddress
        {
            get
            {
                HttpContext context = HttpContext.Current;
                return context != null ? context.Request.UserHostAddress : string.Empty;
            }
        }
    

        /// <summary>
        /// Of a comma-separated list of user IDs, the ones System_Users does not hold, comma-separated
        /// ("" when all are there).
        /// </summary>
        public string CheckUserIDList(string userIDs)
        {
            System.Collections.Generic.List<string> ids = new System.Collections.Generic.List<string>();
            foreach (string id in (userIDs ?? string.Empty).Split(','))
            {
                if (id.Trim().Length > 0)
                {
                    ids.Add(id.Trim());
                }
            }
            if (ids.Count == 0)
            {
                return string.Empty;
            }

            ParameterList pl = new ParameterList();
            string[] names = new string[ids.Count];
            for (int i = 0; i < ids.Count; i++)
            {
                names[i] = "@UserID" + i;
                pl.addParameter(names[i], System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ids[i]));
            }
            System.Data.DataTable dt = new System.Data.DataTable();
            DataSource.Query("Select UserID From System_Users WITH(NOLOCK) Where UserID In (" + string.Join(",", names) + ")", pl, dt);

            System.Collections.Generic.HashSet<long> found = new System.Collections.Generic.HashSet<long>();
            foreach (System.Data.DataRow row in dt.Rows)
            {
                found.Add(PublicFuction.CNullToInt64(row[0]));
            }
            System.Collections.Generic.List<string> missing = new System.Collections.Generic.List<string>();
            foreach (string id in ids)
            {
                if (!found.Contains(PublicFuction.CNullToInt64(id)))
                {
                    missing.Add(id);
                }
            }
            return string.Join(",", missing);
        }
    

        public static long DepartmentID
        {
            get { return PublicFuction.CNullToInt64(SessionValue("DepartmentID")); }
        }
    

        public SystemUsers()
            : base("System_Users")
        {
        }

        /// <summary>Reads the user with that ID into Datatable.</summary>
        public ReturnCode findByUser(string userID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(userID));
            return find("select * from " + TableName + " where UserID = @UserID", pl);
        }
    

        /// <summary>The System_Users row of the user with that ID (no row where there is none).</summary>
        public DataTable findUser(string userID)
        {
            findByUser(userID);
            return Datatable;
        }

        /// <summary>
        /// Writes the entries of the table (key: the System_Users column) into the user's row; 100 once written
        /// (or where there is nothing to write), the negative code where the database fails.
        /// </summary>
        public int upInfo(Hashtable ht, string userID)
        {
            if (ht == null || ht.Count == 0)
            {
                return 100;
            }
            System.Text.StringBuilder sets = new System.Text.StringBuilder();
            foreach (DictionaryEntry entry in ht)
            {
                string name = entry.Key.ToString().TrimStart('@');
                sets.Append(sets.Length > 0 ? "," : "").Append("[" + name + "]=@" + name);
            }
            ParameterList pl = PublicFunction.Hashtable2PlNoTrans(ht);
            pl.addParameter("@WhereUserID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(userID));
            ReturnCode rc = DataSource.Execute("update System_Users set " + sets + " where UserID=@WhereUserID", pl);
            return rc.Code < 0 ? rc.Code : 100;
        }

        /// <summary>
        /// The staffing of a department: DepartmentID, FixedPersons (kept in System_Department_FixedPersons, 0 where
        /// none was set), CntPersons (its users in office, IsDifficulty 1 or 2) and WaitingJoinNum (its users not yet
        /// in office, IsDifficulty -1); an empty table where the department is not found.
        /// </summary>
        public Hashtable GetDeptFixed(string departmentID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@DepartmentID", SqlDbType.VarChar, 16, departmentID);
            DataTable dt = new DataTable();
            DataSource.Query(@"select D.DepartmentID,isnull(F.FixedPersons,0) as FixedPersons,
(select count(1) from System_Users U with(nolock) where U.DepartmentID=D.DepartmentID and U.IsDifficulty in (1,2)) as CntPersons,
(select count(1) from System_Users U with(nolock) where U.DepartmentID=D.DepartmentID and U.IsDifficulty=-1) as WaitingJoinNum
from System_Department D with(nolock) left join System_Department_FixedPersons F with(nolock) on F.DepartmentID=D.DepartmentID
where D.DepartmentID=@DepartmentID", pl, dt);
            Hashtable ht = new Hashtable();
            if (dt.Rows.Count > 0)
            {
                foreach (DataColumn column in dt.Columns)
                {
                    ht[column.ColumnName] = dt.Rows[0][column];
                }
            }
            return ht;
        }

        /// <summary>The login account of the current user.</summary>
        public static string Account
        {
            get { return PublicFuction.CNullToStr(SessionValue("Account")); }
        }
    

        /// <summary>The mobile phone of the current user.</summary>
        public static string Phone
        {
            get { return PublicFuction.CNullToStr(SessionValue("Phone")); }
        }

        /// <summary>The certificate (ID card) name of the current user.</summary>
        public static string CertificateName
        {
            get { return PublicFuction.CNullToStr(SessionValue("CertificateName")); }
        }
    

        /// <summary>The user rows with the given login account.</summary>
        public DataTable Login(string account)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@Account", SqlDbType.VarChar, 50, account);
            DataTable dt = new DataTable();
            DataSource.Query("select * from System_Users with(nolock) where Account = @Account", pl, dt);
            return dt;
        }

        /// <summary>The user rows with the given login account.</summary>
        public DataTable findUserByAcount(string account)
        {
            return Login(account);
        }

        /// <summary>The users (alias A) that the given condition (" AND ...") picks.</summary>
        public DataTable QuerySmartAdv(string condition)
        {
            DataTable dt = new DataTable();
            DataSource.Query("select A.* from System_Users A with(nolock) where 1=1 " + condition, dt);
            return dt;
        }
    

        /// <summary>The department of the user of the current request, as the session holds it.</summary>
        public static string SessionDepartmentID
        {
            get { return PublicFuction.CNullToStr(SessionValue("DepartmentID")); }
        }
    

        /// <summary>Writes the change of a user's login account to the operation log.</summary>
        public ReturnCode UpdateAccountLog(long userId, string oldAccount, string newAccount)
        {
            return new SystemOperationLog().add(userId.ToString(), "Account: " + oldAccount + " -> " + newAccount, UserHostAddress);
        }

        /// <summary>The names of the user's department (and its AncestorName), post, business, salary and grade levels (parameter types 30, 10400501, 27, 1040051170).</summary>
        private const string NameColumns = "A.*, D.DepartmentName, D.AncestorName, P.ParamValueName PostName, B.ParamValueName BusinessName, S.ParamValueName SalaryLevelName, G.ParamValueName GradeLevelName";

        private const string NameJoins = " from System_Users A with(nolock) "
            + "left join System_Department D with(nolock) on D.DepartmentID = A.DepartmentID "
            + "left join System_ParamValue P with(nolock) on P.ParamTypeID = '30' and P.ParamValue = convert(varchar(50), A.Post) "
            + "left join System_ParamValue B with(nolock) on B.ParamTypeID = '10400501' and B.ParamValue = convert(varchar(50), A.Business) "
            + "left join System_ParamValue S with(nolock) on S.ParamTypeID = '27' and S.ParamValue = convert(varchar(50), A.SalaryLevel) "
            + "left join System_ParamValue G with(nolock) on G.ParamTypeID = '1040051170' and G.ParamValue = convert(varchar(50), A.GradeLevel) ";

        /// <summary>The users (alias A) that the given condition (" AND ...") picks, with the names of their department, post, business, salary and grade levels; pl holds the condition's values.</summary>
        public DataTable Query(string condition, ParameterList pl = null)
        {
            DataTable dt = new DataTable();
            DataSource.Query("select " + NameColumns + NameJoins + "where 1=1 " + condition, pl, dt);
            return dt;
        }

        /// <summary>
        /// As Query, with the names of the supervisor, the main department (the user's company), sex (type 6), paper kind
        /// (1040051216) and post type (1040051165, of System_Post); the names of BelongSystem, PostState, Nation,
        /// BusinessLevel, PostRank and UserType, whose parameter types no file gives, stay empty.
        /// </summary>
        public DataTable QueryRegisterDetail(string condition)
        {
            DataTable dt = new DataTable();
            DataSource.Query("select " + NameColumns + ", U.UserName DirectSupervisorName, M.DepartmentName MainDepartmentName, X.ParamValueName SexName, "
                + "I.ParamValueName IDTypeName, T.ParamValueName PostTypeName, convert(nvarchar(100), null) BelongSystemName, convert(nvarchar(100), null) PostStateName, "
                + "convert(nvarchar(100), null) NationName, convert(nvarchar(100), null) BusinessLevelName, convert(nvarchar(100), null) PostRankName, convert(nvarchar(100), null) UserTypeName"
                + NameJoins
                + "left join System_UserPermission UP with(nolock) on UP.UserID = A.UserID "
                + "left join System_Users U with(nolock) on U.UserID = UP.DirectSupervisor "
                + "left join System_Department M with(nolock) on M.DepartmentID = A.CompanyID "
                + "left join System_ParamValue X with(nolock) on X.ParamTypeID = '6' and X.ParamValue = convert(varchar(50), A.Sex) "
                + "left join System_ParamValue I with(nolock) on I.ParamTypeID = '1040051216' and I.ParamValue = convert(varchar(50), A.IDType) "
                + "left join System_Post SP with(nolock) on SP.PostID = convert(varchar(50), A.Post) "
                + "left join System_ParamValue T with(nolock) on T.ParamTypeID = '1040051165' and T.ParamValue = convert(varchar(50), SP.TypeID) "
                + "where 1=1 " + condition, dt);
            return dt;
        }

        /// <summary>Makes supervisor the direct supervisor of the user (System_UserPermission.DirectSupervisor, the row made where he has none).</summary>
        public ReturnCode SetDirectSupervisor(long supervisor, string userID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@DirectSupervisor", SqlDbType.BigInt, 0, supervisor);
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(userID));
            return DataSource.Execute("update System_UserPermission set DirectSupervisor = @DirectSupervisor where UserID = @UserID "
                + "if @@rowcount = 0 insert into System_UserPermission(UserID, DirectSupervisor) values(@UserID, @DirectSupervisor)", pl);
        }

        /// <summary>The users (alias A) that the given condition (" and a.Account=...") picks.</summary>
        public DataTable findCondition(string condition)
        {
            return Query(condition);
        }

        /// <summary>The ID of the user with the given login account, 0 where there is none.</summary>
        public long GetUserIDByAccount(string Account)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@Account", SqlDbType.VarChar, 50, Account ?? string.Empty);
            DataTable dt = new DataTable();
            DataSource.Query("select UserID from System_Users with(nolock) where Account = @Account", pl, dt);
            return dt.Rows.Count > 0 ? PublicFuction.CNullToInt64(dt.Rows[0][0]) : 0;
        }

        /// <summary>
        /// Adds a user: the System_Users row, his System_UserPermission row and his roles (System_RoleUser, one row
        /// for each ID of RoleIDs). The new UserID; a negative code (or 0) when nothing was added.
        /// extra1, extra2 and extra3 are taken but not written: which column they fill cannot be told.
        /// </summary>
        public int add(string Account, string AgentID, string Password, string UserName, string PostTitle, string DepartmentID,
            string UserStatus, string ValidityDate, string DirectSupervisor, string underlings, string underlingName, string RoleIDs,
            string DepartmentsID, string manageDepartmentsID, string DocDepartmentsID, string extra1, string SpecialFunction, string extra2,
            string AccountForThirdSystem, string ShowState, string Id, string OwnerCompanyID, string OwnerGroupID, string IDType,
            string DocSendUserNames, string DocSendUserID, string DisCountQuota, string CertificateName, string extra3)
        {
            ParameterList pl = UserParameters(Account, Password, UserName, PostTitle, DepartmentID, UserStatus, ValidityDate, underlings,
                underlingName, AccountForThirdSystem, ShowState, Id, OwnerCompanyID, OwnerGroupID, IDType, DocSendUserNames, DocSendUserID,
                DisCountQuota, CertificateName);
            pl.addParameter("@AgentID", AgentID);
            pl.addParameter("@SpecialFunction", SpecialFunction);
            pl.addParameter("@DirectSupervisor", DirectSupervisor);
            pl.addParameter("@DepartmentsID", DepartmentsID);
            pl.addParameter("@ManageDepartmentsID", manageDepartmentsID);
            pl.addParameter("@DocDepartmentsID", DocDepartmentsID);
            pl.addParameter("@RoleIDs", RoleIDs);
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.Query(@"set xact_abort on
begin tran
declare @UserID bigint
insert into System_Users(Account,AgentID,Password,UserName,PostTitle,DepartmentID,UserStatus,ValidityDate,underlings,underlingName,SpecialFunction,
AccountForThirdSystem,ShowState,Id,OwnerCompanyID,OwnerGroupID,IDType,DocSendUserNames,DocSendUserID,DisCountQuota,CertificateName)
values(@Account,@AgentID,@Password,@UserName,@PostTitle,@DepartmentID,@UserStatus,@ValidityDate,@underlings,@underlingName,@SpecialFunction,
@AccountForThirdSystem,@ShowState,@Id,@OwnerCompanyID,@OwnerGroupID,@IDType,@DocSendUserNames,@DocSendUserID,@DisCountQuota,@CertificateName)
set @UserID = SCOPE_IDENTITY()
insert into System_UserPermission(UserID,DirectSupervisor,DepartmentsID,ManageDepartmentsID,DocDepartmentsID)
values(@UserID,@DirectSupervisor,@DepartmentsID,@ManageDepartmentsID,@DocDepartmentsID)
insert into System_RoleUser(RoleID,UserID) select F1,@UserID from dbo.f_splitstr(@RoleIDs,',')
commit tran
select @UserID", pl, dt);
            return rc.Code < 0 ? rc.Code : (dt.Rows.Count > 0 ? PublicFuction.CNullToInt(dt.Rows[0][0]) : 0);
        }

        /// <summary>
        /// Rewrites a user's System_Users row (by UserID), his System_UserPermission row (with a column for each
        /// entry of param, keyed "@Column") and his roles (System_RoleUser, one row for each ID of RoleIDs).
        /// extra1, extra2 and extra3 are taken but not written: which column they fill cannot be told.
        /// </summary>
        public ReturnCode Update(long UserID, string UserName, string Account, string AgentID, string Password, string DepartmentID,
            string RoleIDs, string UserStatus, DateTime ValidityDate, long DirectSupervisor, string underlings, string DepartmentsID,
            string manageDepartmentsID, string DocDepartmentsID, string extra1, string SpecialFunction, string extra2, int extra3,
            Hashtable param)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);
            pl.addParameter("@UserName", UserName);
            pl.addParameter("@Account", Account);
            pl.addParameter("@AgentID", AgentID);
            pl.addParameter("@Password", Password);
            pl.addParameter("@DepartmentID", DepartmentID);
            pl.addParameter("@UserStatus", UserStatus);
            pl.addParameter("@ValidityDate", SqlDbType.DateTime, 0, ValidityDate == DateTime.MinValue ? (object)DBNull.Value : ValidityDate);
            pl.addParameter("@underlings", underlings);
            pl.addParameter("@SpecialFunction", SpecialFunction);
            pl.addParameter("@DirectSupervisor", SqlDbType.BigInt, 0, DirectSupervisor);
            pl.addParameter("@DepartmentsID", DepartmentsID);
            pl.addParameter("@ManageDepartmentsID", manageDepartmentsID);
            pl.addParameter("@DocDepartmentsID", DocDepartmentsID);
            pl.addParameter("@RoleIDs", RoleIDs);
            string permissionColumns = string.Empty;
            if (param != null)
            {
                foreach (DictionaryEntry entry in param)
                {
                    string name = entry.Key.ToString().TrimStart('@');
                    permissionColumns += ",[" + name + "]=@" + name;
                    pl.addParameter("@" + name, entry.Value);
                }
            }
            return DataSource.Execute(@"set xact_abort on
begin tran
update System_Users set UserName=@UserName,Account=@Account,AgentID=@AgentID,Password=@Password,DepartmentID=@DepartmentID,
UserStatus=@UserStatus,ValidityDate=@ValidityDate,underlings=@underlings,SpecialFunction=@SpecialFunction where UserID=@UserID
update System_UserPermission set DirectSupervisor=@DirectSupervisor,DepartmentsID=@DepartmentsID,ManageDepartmentsID=@ManageDepartmentsID,
DocDepartmentsID=@DocDepartmentsID" + permissionColumns + @" where UserID=@UserID
delete System_RoleUser where UserID=@UserID
insert into System_RoleUser(RoleID,UserID) select F1,@UserID from dbo.f_splitstr(@RoleIDs,',')
commit tran", pl);
        }

        /// <summary>Rewrites the System_Users row of the given login account; the number of rows written, negative on failure.</summary>
        public int update(string Account, string Password, string UserName, string PostTitle, string DepartmentID, string UserStatus,
            string ValidityDate, string underlings, string underlingName, string AccountForThirdSystem, string ShowState, string Id,
            string OwnerCompanyID, string OwnerGroupID, string IDType, string DocSendUserNames, string DocSendUserID, string DisCountQuota,
            string CertificateName)
        {
            ParameterList pl = UserParameters(Account, Password, UserName, PostTitle, DepartmentID, UserStatus, ValidityDate, underlings,
                underlingName, AccountForThirdSystem, ShowState, Id, OwnerCompanyID, OwnerGroupID, IDType, DocSendUserNames, DocSendUserID,
                DisCountQuota, CertificateName);
            return DataSource.Execute(@"update System_Users set Password=@Password,UserName=@UserName,PostTitle=@PostTitle,DepartmentID=@DepartmentID,
UserStatus=@UserStatus,ValidityDate=@ValidityDate,underlings=@underlings,underlingName=@underlingName,AccountForThirdSystem=@AccountForThirdSystem,
ShowState=@ShowState,Id=@Id,OwnerCompanyID=@OwnerCompanyID,OwnerGroupID=@OwnerGroupID,IDType=@IDType,DocSendUserNames=@DocSendUserNames,
DocSendUserID=@DocSendUserID,DisCountQuota=@DisCountQuota,CertificateName=@CertificateName where Account=@Account", pl).Code;
        }

        /// <summary>The System_Users columns that add and update both write; a date that does not read as one is written as NULL.</summary>
        private static ParameterList UserParameters(string Account, string Password, string UserName, string PostTitle, string DepartmentID,
            string UserStatus, string ValidityDate, string underlings, string underlingName, string AccountForThirdSystem, string ShowState,
            string Id, string OwnerCompanyID, string OwnerGroupID, string IDType, string DocSendUserNames, string DocSendUserID,
            string DisCountQuota, string CertificateName)
        {
            DateTime validity = PublicFuction.CNullToDate(ValidityDate);
            ParameterList pl = new ParameterList();
            pl.addParameter("@Account", Account);
            pl.addParameter("@Password", Password);
            pl.addParameter("@UserName", UserName);
            pl.addParameter("@PostTitle", PostTitle);
            pl.addParameter("@DepartmentID", DepartmentID);
            pl.addParameter("@UserStatus", UserStatus);
            pl.addParameter("@ValidityDate", SqlDbType.DateTime, 0, validity == DateTime.MinValue ? (object)DBNull.Value : validity);
            pl.addParameter("@underlings", underlings);
            pl.addParameter("@underlingName", underlingName);
            pl.addParameter("@AccountForThirdSystem", AccountForThirdSystem);
            pl.addParameter("@ShowState", ShowState);
            pl.addParameter("@Id", Id);
            pl.addParameter("@OwnerCompanyID", OwnerCompanyID);
            pl.addParameter("@OwnerGroupID", OwnerGroupID);
            pl.addParameter("@IDType", IDType);
            pl.addParameter("@DocSendUserNames", DocSendUserNames);
            pl.addParameter("@DocSendUserID", DocSendUserID);
            pl.addParameter("@DisCountQuota", DisCountQuota);
            pl.addParameter("@CertificateName", CertificateName);
            return pl;
        }
    }
}
