using System;
using System.Collections;
using System.Data;
using COSystemLib;
using COSystemLib.Base;

namespace HumanResourceLib.Assess.WorkCheck
{
    /// <summary>
    /// The attendance clients (考勤机/客户端, HR_WorkCheckInstallation: brand of parameter type 10401512, the manager, the
    /// condition on System_Users that picks its employees) and the employees each one keeps (HR_WorkCheckInstallationUser,
    /// IsSync 1 once the client has taken them).
    /// </summary>
    public class App : BusinessBase
    {
        public App()
            : base("HR_WorkCheckInstallation")
        {
        }

        /// <summary>Adds a client with the given columns; ID and AppCode (the code the client uses) of the new one.</summary>
        public ReturnCode Add(Hashtable columns, ref long ID, ref string AppCode)
        {
            string code = Guid.NewGuid().ToString("N");
            columns["AppCode"] = code;
            int id = submit(OperatorType.Add, columns, null);
            if (id <= 0)
            {
                return new ReturnCode(id, "考勤客户端保存失败！");
            }
            ID = id;
            AppCode = code;
            return new ReturnCode(id, string.Empty);
        }

        /// <summary>Sets the given columns of the client with that ID.</summary>
        public ReturnCode Edit(Hashtable columns, long ID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 0, ID);
            int code = submit(OperatorType.Update, columns, "And ID=@ID", pl);
            return new ReturnCode(code, code < 0 ? "考勤客户端保存失败！" : string.Empty);
        }

        /// <summary>The clients (alias A) that the condition picks, with the name of their brand; the values of the condition in pl.</summary>
        public DataTable Query(string condition, ParameterList pl = null)
        {
            DataTable dt = new DataTable();
            DataSource.Query("select A.*, P.ParamValueName BrandsName from HR_WorkCheckInstallation A with(nolock) "
                + "left join System_ParamValue P with(nolock) on P.ParamTypeID = '10401512' and P.ParamValue = A.Brands where 1=1 " + condition, pl, dt);
            return dt;
        }

        /// <summary>The clients the user manages.</summary>
        public DataTable GetAppList(long UserID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);
            return Query(" And A.ManageUserID=@UserID", pl);
        }

        /// <summary>How many employees the client keeps.</summary>
        public long GetAppUserCount(long AppID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@AppID", SqlDbType.BigInt, 0, AppID);
            DataTable dt = new DataTable();
            DataSource.Query("select count(1) from HR_WorkCheckInstallationUser with(nolock) where AppID = @AppID", pl, dt);
            return dt.Rows.Count > 0 ? PublicFuction.CNullToInt64(dt.Rows[0][0]) : 0;
        }

        /// <summary>Up to top employees of the client that it has not taken yet, now marked as taken.</summary>
        public DataTable SyncUser(long AppID, int top)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@AppID", SqlDbType.BigInt, 0, AppID);
            pl.addParameter("@Top", SqlDbType.Int, 0, top);
            DataTable dt = new DataTable();
            DataSource.Query(@"select top (@Top) A.ID into #Sync from HR_WorkCheckInstallationUser A where A.AppID = @AppID and A.IsSync = 0 order by A.ID
update A set IsSync = 1 from HR_WorkCheckInstallationUser A inner join #Sync S on S.ID = A.ID
select U.UserID, U.UserName, U.CertificateName UserCode, D.DepartmentName, D.AncestorName, A.CreateTime from HR_WorkCheckInstallationUser A
inner join #Sync S on S.ID = A.ID inner join System_Users U with(nolock) on U.UserID = A.UserID
left join System_Department D with(nolock) on D.DepartmentID = U.DepartmentID order by A.ID
drop table #Sync", pl, dt);
            return dt;
        }

        /// <summary>Adds to the client the employees at work (IsDifficulty 1, 2) with a number that its condition (ConditionString, on System_Users U) picks and it does not keep yet.</summary>
        public ReturnCode SyncUser(long AppID, string AppName)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@AppID", SqlDbType.BigInt, 0, AppID);
            DataTable app = Query(" And A.ID=@AppID", pl);
            if (app.Rows.Count == 0)
            {
                return new ReturnCode(-100, "考勤客户端" + AppName + "不存在！");
            }
            return DataSource.Execute("insert into HR_WorkCheckInstallationUser (AppID, UserID, IsSync, CreateTime) select @AppID, U.UserID, 0, getdate() from System_Users U with(nolock) "
                + "where U.IsDifficulty in (1, 2) and U.CertificateName <> '' and not exists (select 1 from HR_WorkCheckInstallationUser A where A.AppID = @AppID and A.UserID = U.UserID) "
                + PublicFuction.CNullToStr(app.Rows[0]["ConditionString"]), pl);
        }

        /// <summary>The employees (alias A, with the user U and his department) of the clients that the condition picks.</summary>
        public DataTable QueryMethodUser(string condition)
        {
            DataTable dt = new DataTable();
            DataSource.Query("select A.*, U.UserName, U.CertificateName UserCode, D.DepartmentName, D.AncestorName from HR_WorkCheckInstallationUser A with(nolock) "
                + "inner join System_Users U with(nolock) on U.UserID = A.UserID left join System_Department D with(nolock) on D.DepartmentID = U.DepartmentID where 1=1 " + condition, dt);
            return dt;
        }
    }
}
