/*
 * Handles batch user maintenance requests given as JSON arrays. Each string overload parses the
 * array, deserializes every element and hands it to the matching per-user overload, collecting one
 * UserDealResult per element. Add and edit first run CheckData, which validates fields in a fixed
 * order and stops at the first failure with a negative code. Successful adds and edits write
 * through SystemUsers, then rebuild the user's project rights with AddCRMPower. Delete changes
 * only the stored status of an existing account. Any exception escaping a batch loop sets Status
 * -1 for the whole batch and discards the results gathered so far.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SydeBex.Entity.OA;
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;

namespace SydeBex.BLL.OA
{ 
    /// <summary>
    /// Holds no state between calls: every method builds its own SystemUsers, ParameterList and
    /// DataTable.
    /// </summary>
    public class User
    {
        /// <summary>
        /// Each element is added on its own, so additions written for earlier elements stay in
        /// place when a later element fails its checks.
        /// </summary>
        public UserResponse AddUser(string paramUserInfo)
        {
            UserResponse response = new UserResponse();
            response.Status = 0;
            response.Msg = "";
            try
            {
                // CRLF pairs are stripped before parsing. Malformed or non-array input throws here
                // and lands in the catch below.
                JArray users = (JArray)JArray.Parse(paramUserInfo.Replace("\r\n", ""));
                List<UserDealResult> listDealResult = new List<UserDealResult>();
                for (int i = 0; i < users.Count; i++)
                {
                    UserE user = JsonConvert.DeserializeObject<UserE>(users[i].ToString());
                    UserDealResult dealResult = AddUser(user);

                    listDealResult.Add(dealResult); 
                }
                // This is assigned only after the loop finishes, so an exception part-way through
                // leaves ListData unset.
                response.ListData = listDealResult;
            }
            catch (Exception ex)
            {
                response.Status = -1;
                response.Msg = "参数解析失败，请检查是否是Json格式!";
            }
            return response;
        }

        /// <summary>
        /// Status is 0 only when CheckData passes and the insert returns a positive UserID.
        /// Otherwise Status is one of CheckData's negative codes, -100 for a non-positive ID, or
        /// -200 for an exception. CheckData clears msg, so a successful add returns an empty Msg
        /// instead of the initial text.
        /// </summary>
        public UserDealResult AddUser(UserE e)
        {
            UserDealResult result = new UserDealResult();
            string msg = "新增成功";
            // Passing IsAdd as true makes CheckData reject an account that already exists, with
            // code -6.
            int ret = CheckData(e, true, ref msg);
            if (ret == 0)
            {
                try
                {
                    SystemParamValue sp = new SystemParamValue();
                    // The initial password comes from a system parameter lookup, not from the
                    // request.
                    string Password= sp.getParamValue("901003", "1");
                    SystemUsers systemUsers = new SystemUsers();
                    // Most positional arguments are fixed literals, empty strings or null. Only
                    // account, password, name, department, supervisor and role vary. A positive
                    // return value is taken as the new UserID.
                    int UserID = systemUsers.add(e.UserAccount, "", Password, e.UserName, "", e.DepartmentID, "1", "", e.DirectSupervisor, "", "", e.RoleID, "1", null, "", null, "", "", null, "", "0", "", "", "1", "", "", "0", "", "");

                    if (UserID > 0)
                    {
                        // Department rights are recalculated only when a department was supplied.
                        // The new user is passed as both the subject and the creator.
                        if (!string.IsNullOrEmpty(e.DepartmentID))
                        {
                            ParameterList pl = new ParameterList();
                            pl.addParameter("@UserID", SqlDbType.VarChar, 20, UserID);
                            pl.addParameter("@CreateUserID", SqlDbType.VarChar, 20, UserID);
                            pl.addParameter("@CheckMode", SqlDbType.Int, 4, 0);
                            DataTable outmTable = new DataTable();
                            DataSource.RunProc("System_Department_UserRight", pl, outmTable);
                        }
                        // CheckData has already matched every listed project ID against project
                        // rows before this runs.
                        AddCRMPower(UserID, e.PrecinctID);
                    }
                    else
                    {
                        // A non-positive ID skips both rights steps and reports a generic message.
                        ret = -100;
                        msg = "系统发生未知级错误，请联系开发商!";
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions from the insert, the rights procedure or AddCRMPower are caught
                    // here, per user, so the batch continues. Writes made earlier in this try are
                    // not undone here.
                    ret = -200;
                    msg = ex.Message;
                }
            }
            result.Status = ret;
            result.Msg = msg;
            // The account and name are echoed back so callers can match each result to its input
            // element.
            result.UserAccount = e.UserAccount;
            result.UserName = e.UserName;

            return result;
        }

        /// <summary>
        /// Uses the same batch pattern as AddUser, but elements deserialize as UserExtendE and go
        /// to the edit overload.
        /// </summary>
        public UserResponse EditUserInfo(string paramUserInfo)
        {
            UserResponse response = new UserResponse();
            response.Status = 0;
            response.Msg = "";
            try
            {
                JArray users = (JArray)JArray.Parse(paramUserInfo.Replace("\r\n", ""));
                List<UserDealResult> listDealResult = new List<UserDealResult>();
                for (int i = 0; i < users.Count; i++)
                {
                    UserExtendE user = JsonConvert.DeserializeObject<UserExtendE>(users[i].ToString());
                    UserDealResult dealResult = EditUserInfo(user);

                    listDealResult.Add(dealResult);
                }
                response.ListData = listDealResult;
            }
            catch (Exception ex)
            {
                response.Status = -1;
                response.Msg = "参数解析失败，请检查是否是Json格式!";
            }
            return response;
        }

        /// <summary>
        /// Loads the stored row by account and rewrites it, keeping every stored field the request
        /// does not supply. Name, account and role come from the input. Department comes from the
        /// input only when it is given, and the supervisor only when a supervisor account is given.
        /// Password, status and the remaining columns are read back from the row.
        /// </summary>
        public UserDealResult EditUserInfo(UserExtendE e)
        {
            UserDealResult result = new UserDealResult();
            string msg = "修改成功";
            // Passing IsAdd as false makes CheckData reject an unknown account, with code -7.
            int ret = CheckData(e, false, ref msg);
            if (ret == 0)
            {
                try
                {
                    DataTable dtUserInfo = this.GetUserInfo(e.UserAccount);
                    // An empty result throws, which the catch turns into -200 with the not-found
                    // message.
                    if (dtUserInfo.Rows.Count>0)
                    {
                        DataRow dr = dtUserInfo.Rows[0];
                        Int64 UserID = PublicFuction.CNullToInt64(dr["UserID"]);
                        string AgentID = PublicFuction.CNullToStr(dr["AgentID"]);
                        string Password = PublicFuction.CNullToStr(dr["Password"]);
                        string UserStatus = PublicFuction.CNullToStr(dr["UserStatus"]);
                        DateTime ValidityDate = PublicFuction.CNullToDate(dr["ValidityDate"]);
                        Int64 DirectSupervisor = PublicFuction.CNullToInt64(dr["DirectSupervisor"]);
                        string underlings = PublicFuction.CNullToStr(dr["underlings"]);
                        string manageDepartmentsID = PublicFuction.CNullToStr(dr["manageDepartmentsID"]);
                        string DocDepartmentsID = PublicFuction.CNullToStr(dr["DocDepartmentsID"]);
                        string SpecialFunction = PublicFuction.CNullToStr(dr["SpecialFunction"]);
                        string underlingName = PublicFuction.CNullToStr(dr["underlingName"]);
                        string PostTitle = PublicFuction.CNullToStr(dr["PostTitle"]);
                        string AccountForThirdSystem= PublicFuction.CNullToStr(dr["AccountForThirdSystem"]);
                        string ShowState = PublicFuction.CNullToStr(dr["ShowState"]);
                        string Id = PublicFuction.CNullToStr(dr["Id"]);
                        string OwnerCompanyID = PublicFuction.CNullToStr(dr["OwnerCompanyID"]);
                        string OwnerGroupID = PublicFuction.CNullToStr(dr["OwnerGroupID"]);
                        string IDType = PublicFuction.CNullToStr(dr["IDType"]);
                        string DocSendUserNames = PublicFuction.CNullToStr(dr["DocSendUserNames"]);
                        string DocSendUserID = PublicFuction.CNullToStr(dr["DocSendUserID"]);
                        string DisCountQuota = PublicFuction.CNullToStr(dr["DisCountQuota"]);
                        string CertificateName = PublicFuction.CNullToStr(dr["CertificateName"]);

                        string DepartmentID = PublicFuction.CNullToStr(dr["DepartmentID"]);
                        if (!string.IsNullOrEmpty(e.DepartmentID))
                            DepartmentID = e.DepartmentID;
                        // The new supervisor value is read from e.DirectSupervisor, but only when
                        // DirectSupervisorAccount is non-empty. Otherwise the stored supervisor is
                        // kept.
                        if (!string.IsNullOrEmpty(e.DirectSupervisorAccount))
                            DirectSupervisor =PublicFuction.CNullToInt64(e.DirectSupervisor);

                        // UserUnitIds from the permission row is passed through unchanged in the
                        // extra parameter table.
                        Hashtable param = new Hashtable();
                        param.Add("@UserUnitIds", PublicFuction.CNullToStr(dr["UserUnitIds"]));

                        //业务逻辑
                        SystemUsers systemUsers = new SystemUsers();
                        // Two update calls run back to back: Update writes core and permission
                        // fields, then update writes profile fields. Success is judged only by the
                        // count returned from the second call.
                        ReturnCode rc = systemUsers.Update(UserID, e.UserName, e.UserAccount, AgentID, Password, DepartmentID, e.RoleID, UserStatus,
                            ValidityDate, DirectSupervisor, underlings, DepartmentID, manageDepartmentsID, DocDepartmentsID, "", SpecialFunction,
                            "", 1, param);
                        int dm = systemUsers.update(e.UserAccount, Password, e.UserName, PostTitle,
                            DepartmentID, UserStatus, ValidityDate.ToString(), underlings, underlingName, AccountForThirdSystem, ShowState, Id,OwnerCompanyID, OwnerGroupID, IDType, DocSendUserNames, DocSendUserID, DisCountQuota, CertificateName);

                        // A positive count means the profile row was written. The project rights
                        // are then replaced from PrecinctID.
                        if (dm > 0)
                        {
                            AddCRMPower(UserID, e.PrecinctID);
                        }
                        else
                        {
                            ret = -100;
                            msg = "系统发生未知级错误，请联系开发商!";
                        }
                    }
                    else
                    {
                       throw new Exception("未找到相应的用户信息");
                    }
                }
                catch (Exception ex)
                {
                    ret = -200;
                    msg = ex.Message;
                }
            }
            result.Status = ret;
            result.Msg = msg;
            result.UserAccount = e.UserAccount;
            result.UserName = e.UserName;

            return result;
        }

        //查询操作员信息
        public DataTable GetUserInfo(string Account)
        {
            // The left join keeps a user who has no permission row. That user's permission columns
            // come back null, and EditUserInfo passes them through the CNull conversion helpers.
            DataTable dtResult = new DataTable();
            string strsql = @"select U.OwnerCompanyID, U.OwnerGroupID, U.IDType, U.DocSendUserNames, U.DocSendUserID, U.DisCountQuota, U.CertificateName,
U.Id,U.UserID,U.UserName,U.Account,U.AgentID,U.Password,U.DepartmentID,U.UserStatus,U.SpecialFunction,U.ValidityDate,P.DirectSupervisor,U.PostTitle,U.DepartmentID,
U.underlings,U.underlingName,U.AccountForThirdSystem,U.ShowState,P.manageDepartmentsID,P.DocDepartmentsID,P.UserUnitIds
from System_Users U 
left join System_UserPermission P on U.UserID=P.UserID
where U.Account=@Account";
            ParameterList par = new ParameterList();
            par.addParameter("@Account", Account);
            DataSource.Query(strsql, par, dtResult);
            return dtResult;
        }

        /// <summary>
        /// 删除用户，实际为锁定
        /// </summary>
        /// <param name="paramUserInfo"></param>
        /// <returns></returns>
        public UserResponse DelUserInfo(string paramUserInfo)
        {
            // Elements deserialize as UserE, and the batch handling matches AddUser's.
            UserResponse response = new UserResponse();
            response.Status = 0;
            response.Msg = "";
            try
            {
                JArray users = (JArray)JArray.Parse(paramUserInfo.Replace("\r\n", ""));
                List<UserDealResult> listDealResult = new List<UserDealResult>();
                for (int i = 0; i < users.Count; i++)
                {
                    UserE user = JsonConvert.DeserializeObject<UserE>(users[i].ToString());
                    UserDealResult dealResult = DelUserInfo(user);

                    listDealResult.Add(dealResult);
                }
                response.ListData = listDealResult;
            }
            catch (Exception ex)
            {
                response.Status = -1;
                response.Msg = "参数解析失败，请检查是否是Json格式!";
            }
            return response;
        }

        /// <summary>
        /// 删除用户，实际为锁定
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public UserDealResult DelUserInfo(UserE e)
        {
            // CheckData is skipped: only account existence is tested. UserStatus is set to
            // whatever e.Status holds, so the resulting state depends entirely on the value sent.
            UserDealResult result = new UserDealResult();
            int ret = 0;
            string msg = "删除成功";
            // This lookup sits outside the try, so an exception from it escapes to the batch
            // method and fails the whole batch with -1.
            long userID=new SystemUsers().GetUserIDByAccount(PublicFuction.CNullToStr(e.UserAccount));
            if (userID>0)
            {
                try
                {
                    string sql = "update system_users set UserStatus=@UserStatus where Account=@Account";
                    ParameterList pl = new ParameterList();
                    pl.addParameter("@UserStatus", PublicFuction.CNullToStr(e.Status));
                    pl.addParameter("@Account", e.UserAccount);
                    ReturnCode rc = DataSource.Execute(sql, pl);
                    // A negative ReturnCode is reported as -100, with the code's own summary text
                    // as the message.
                    if (rc.Code<0)
                    {
                        ret = -100;
                        msg = rc.Summary;
                    }
                }
                catch (Exception ex)
                {
                    ret = -200;
                    msg = ex.Message;
                }
            }
            else
            {
                ret = -7;
                msg = "用户账号【"+e.UserAccount+"】在ERP系统中不存在";
            }
            result.Status = ret;
            result.Msg = msg;
            result.UserAccount = e.UserAccount;
            result.UserName = e.UserName;

            return result;
        }

        public int CheckData(UserE e, bool IsAdd, ref string msg)
        {
            // Checks run in a fixed order and return at the first failure. The codes are: empty
            // account -1, empty name -2, project mismatch -3, role mismatch or non-numeric role
            // -4, existing account on add -6, missing account on edit -7, unknown department -8,
            // unknown supervisor -9. It returns 0 with msg cleared when all checks pass.
            int ret = 0;
            msg = "";
            DataTable dt = new DataTable();
            //检查账号
            if (string.IsNullOrEmpty(e.UserAccount))
            {
                ret = -1;
                msg = "账号不能为空";
                return ret;
            }
            //检查姓名
            if (string.IsNullOrEmpty(e.UserName))
            {
                ret = -2;
                msg = "姓名不能为空";
                return ret;
            }
            //检查项目编码
            string[] precinctIDs = PublicFuction.CNullToStr(e.PrecinctID).Split(',');
            ParameterList precinctParams = new ParameterList();
            List<string> precinctParamNames = new List<string>();
            for (int i = 0; i < precinctIDs.Length; i++)
            {
                string paramName = "@PrecinctID" + i;
                precinctParamNames.Add(paramName);
                precinctParams.addParameter(paramName, precinctIDs[i].Trim());
            }
            // Only rows with ResKind 1 count as matching projects.
            string sqlCmmName = "select * from CRM_HouseInfo WITH(NOLOCK) where ResKind =1 and ID in (" + string.Join(",", precinctParamNames) + ")";
            DataSource.Query(sqlCmmName, precinctParams, dt);
            // The check passes only when the matched row count equals the number of listed IDs. A
            // duplicate such as "12,12" matches one row against two entries and fails, as does any
            // unknown ID.
            if ((!(dt.Rows.Count == 0)) && (dt.Rows.Count == PublicFuction.CNullToStr(e.PrecinctID).Split(',').Length))
            {

            }
            else
            {
                ret = -3;
                msg = "项目编码在ERP系统中不能完全匹配";
                return ret;
            }
            //检查角色编码
            SystemRoles systemRoles = new SystemRoles();
            // Role IDs are concatenated into the query text, so they are first normalized to
            // integers. Any non-numeric part returns null and fails with -4.
            string roleIDList = BuildNumericIdList(PublicFuction.CNullToStr(e.RoleID));
            if (roleIDList == null)
            {
                ret = -4;
                msg = "角色编码在ERP系统中不能完全匹配";
                return ret;
            }
            dt = systemRoles.query(" AND A.RoleID in (" + roleIDList + ")");
            // Uses the same count rule as projects: the returned row count must equal the number
            // of comma-separated role entries.
            if ((!(dt.Rows.Count == 0)) && (dt.Rows.Count == PublicFuction.CNullToStr(e.RoleID).Split(',').Length))
            {

            }
            else
            {
                ret = -4;
                msg = "角色编码在ERP系统中不能完全匹配";
                return ret;
            }

            SystemUsers systemUsers = new SystemUsers();
            //检查账户是否已在ERP系统中存在
            long userID = systemUsers.GetUserIDByAccount(PublicFuction.CNullToStr(e.UserAccount));
            // On add, any positive ID means the account is taken. On edit, only exactly 0 counts
            // as missing.
            if (IsAdd && userID>0)
            {
                ret = -6;
                msg = "用户账号【"+e.UserAccount+"】在ERP系统中已存在";
                return ret;
            }
            if (!IsAdd && userID == 0)
            {
                ret = -7;
                msg = "用户账号【"+ e.UserAccount+"】在ERP系统中不存在";
                return ret;
            }
            //检查部门编码
            if (!string.IsNullOrEmpty(e.DepartmentID))
            {
                sqlCmmName = "select 1 from System_DepartMent where DepartmentID=@DepartmentID";
                ParameterList departmentParams = new ParameterList();
                departmentParams.addParameter("@DepartmentID", e.DepartmentID);
                // A fresh table is used so the role rows do not count toward the department check.
                dt = new DataTable();
                DataSource.Query(sqlCmmName, departmentParams, dt);
                if (dt.Rows.Count < 1)
                {
                    ret = -8;
                    msg = "部门【" + e.DepartmentName + "】在ERP系统中不存在";
                    return ret;
                }
            }
            //检查主管账号
            if (!string.IsNullOrEmpty(e.DirectSupervisorAccount))
            {
                // userID is reused for the supervisor lookup, and any value below 1 means the
                // supervisor account is unknown.
                userID = systemUsers.GetUserIDByAccount(PublicFuction.CNullToStr(e.DirectSupervisorAccount));
                if (userID < 1)
                {
                    ret = -9;
                    msg = "直属领导【" + e.DirectSupervisorName + "】在ERP系统中不存在";
                    return ret;
                }
            }
            return ret;
        }
        public void AddCRMPower(Int64 UserID, string HouseIDs)
        {
            string sql = @"delete CRM_OperatorHouse where OperatorCode=@UserID 
";
            sql += "insert into CRM_OperatorHouse(OperatorCode,HouseID,AncestorID) values ";
            string[] HouseIDList = HouseIDs.Split(',');
            ParameterList pl = new ParameterList();
            for (int i = 0; i < HouseIDList.Length; i++)
            {
                sql += "(@UserID,@HouseID" + i + ",'|0|'),";
                pl.addParameter("@HouseID" + i, HouseIDList[i].Trim());
            }
            pl.addParameter("@UserID", UserID.ToString());
            // The delete and the multi-row insert go out in a single Execute, sharing one
            // parameter list.
            DataSource.Execute(sql.TrimEnd(','), pl);
        }

        /// <summary>
        /// Parses each comma-separated part as a 64-bit integer with invariant culture and writes
        /// it back in canonical form. For example, " 7, 012" becomes "7,12". A blank or non-numeric
        /// part makes the whole result null.
        /// </summary>
        private static string BuildNumericIdList(string ids)
        {
            string[] parts = ids.Split(',');
            for (int i = 0; i < parts.Length; i++)
            {
                long value;
                if (!long.TryParse(parts[i].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
                    return null;
                parts[i] = value.ToString(CultureInfo.InvariantCulture);
            }
            return string.Join(",", parts);
        }

    }
}
