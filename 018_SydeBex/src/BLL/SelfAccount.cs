/*
 * Runs the self-service account operations against a second database. Its connection string is
 * stored encrypted in one System_ParamValue row and decrypted on each call. Every public method
 * builds a ResponseData that starts as code "0000" with a success message. Code and message are
 * overwritten only where a negative return code is mapped or, in the verify-code method, an
 * exception is caught. Registration and password saving write to that database first. When its
 * decrypted connection string differs from the application's configured ConnectionString, they
 * repeat the change through DataSource calls that take no connection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Configuration;
using System.Data; 
using System.Data.SqlClient;
using COSystemLib;
using COSystemLib.Base;
using ObteLix.Schema;
using System.Resources;
using System.Web.UI;
using SydeBex.Entity;
using SydeBex.Entity.System;
using SydeBex;
using SydeBex.Entity.Weixin;
using SydeBex.BLL.SystemBase;

namespace SydeBex.BLL
{
    public class SelfAccount
    {
        /// <summary>
        /// Looks up the account's mobile phone and user name through the
        /// System_Users_GetSelfAccountInfo procedure on the parameter-row database. It returns them
        /// as one GetUserInfoResponse in Record.
        /// </summary>
        public ResponseData GetSelfAccountInfo(SydeBex.Entity.GetUserInfoRequest o, long UserID)
        {
            ResponseData data = new ResponseData();
            DataTable dt = new DataTable();
            data.Record = new List<object>();
            // Defaults to success; only the mapped failure codes below replace it.
            data.NWRespCode = "0000";
            data.NWErrMsg = "处理成功！";
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@Account", System.Data.SqlDbType.VarChar, 200, o.Account);
            #region 自服务基础数据
            paramList.addParameter("@Type", System.Data.SqlDbType.Int, 8, o.Type);
            DataTable dt_ServerHome = new DataTable();
            // Reads the row holding the encrypted connection string. Every method of this class
            // queries the same fixed ParamTypeID and ParamValueID pair.
            string sql_Home = "select * from System_ParamValue where ParamTypeID = 90100585 and ParamValueID=1 ";
            DataSource.Query(sql_Home, null, dt_ServerHome);
            // When the row is missing, no procedure runs and the default success response with an
            // empty Record is returned.
            if (dt_ServerHome != null && dt_ServerHome.Rows.Count > 0)
            {
                // Only the first matching row is used, even if several rows share the pair.
                string conStr_Home = PublicFuction.Decrypt(PublicFuction.CNullToStr(dt_ServerHome.Rows[0]["ParamValue"]));
                SqlConnection con_Home = new SqlConnection(conStr_Home);
                // The procedure's return code decides the outcome. Negative values are errors;
                // anything else is treated as a found account, and its first result row is read.
                ReturnCode rtn = DataSource.RunProc(con_Home, "System_Users_GetSelfAccountInfo", paramList, dt);
                if (rtn.Code < 0)
                {
                    string strMsg = string.Empty;
                    // -9507, -9508 and -9509 map to messages saying the account is already
                    // registered in the ERP system, the EMS account does not exist, and the EMS
                    // account is not registered. The numeric code is echoed as NWRespCode text.
                    switch (rtn.Code)
                    {
                        case -9507:
                            data.NWRespCode = "-9507";
                            data.NWErrMsg = "该帐号已在ERP系统中注册!";
                            break;
                        case -9508:
                            data.NWRespCode = "-9508";
                            data.NWErrMsg = "输入的EMS账号不存在!";
                            break;
                        case -9509:
                            data.NWRespCode = "-9509";
                            data.NWErrMsg = "输入的EMS账号不是已注册账号!";
                            break;
                    }
                }
                else
                {
                    // RecordCount is 1 because exactly one response object is added.
                    data.RecordCount = 1;
                    SydeBex.Entity.GetUserInfoResponse response = new GetUserInfoResponse();
                    response.MobilePhone = dt.Rows[0]["MobilePhone"].ToString();
                    response.UserName = dt.Rows[0]["UserName"].ToString();
                    data.Record.Add(response);
                }
            }
            #endregion
            return data;
        }

        /// <summary>
        /// Fetches a verification code for queryEntity.MobilePhone from
        /// SystemUsers.GetCustomerVerifyCodeZhu on the parameter-row database. It returns the code
        /// as the Number of a NumberResponse, and paramValueID is passed through unchanged to that
        /// call.
        /// </summary>
        public ResponseData GetSelfAccountVerifyCode(SydeBex.Entity.System.UserE_GetMobilePhone queryEntity, string paramValueID)
        {
            ResponseData data = new ResponseData();
            data.Record = new List<object>();
            data.NWRespCode = "0000";
            data.NWErrMsg = "处理成功！";
            if (string.IsNullOrEmpty(queryEntity.MobilePhone))
            {
                data.NWErrMsg = "手机号码不能为空！";
            }
            // Unlike the other methods, failures in the row lookup or the code call are caught
            // here rather than thrown to the caller.
            try
            {
                DataTable dt_Server = new DataTable();
                string sql_SysPressSync = "select * from System_ParamValue where ParamTypeID = 90100585 and ParamValueID=1 ";
                DataSource.Query(sql_SysPressSync, null, dt_Server);
                if (dt_Server != null && dt_Server.Rows.Count > 0)
                {
                    string conStr = PublicFuction.Decrypt(PublicFuction.CNullToStr(dt_Server.Rows[0]["ParamValue"]));
                    SqlConnection con = new SqlConnection(conStr);
                    SystemUsers users = new SystemUsers();
                    // The new SqlConnection is handed over as built here, without being opened in
                    // this method.
                    string VerifyCode = users.GetCustomerVerifyCodeZhu(queryEntity, paramValueID, con);
                    data.RecordCount = 1;
                    NumberResponse entity = new NumberResponse();
                    entity.Number = VerifyCode;
                    data.Record.Add(entity);
                }

            }
            catch (Exception ex)
            {
                // 4000 is the generic failure code, also used by SelfAccountSavePassword. The
                // exception message is appended to the failure text.
                data.NWRespCode = "4000";
                data.NWErrMsg = "处理失败：" + ex.Message;
            }

            return data;            
        }

        /// <summary>
        /// Registers a self-service account on the parameter-row database. It takes a new user ID
        /// from numbering rule 10400502, then runs System_Users_SelfAccountRegister with the phone,
        /// account and verification number. On success it may copy the new user into the default
        /// data source.
        /// </summary>
        public ResponseData SelfAccountRegister(SydeBex.Entity.SaveUserInfo o, long UserID)
        {
            ResponseData data = new ResponseData();
            data.Record = new List<object>();
            data.NWRespCode = "0000";
            data.NWErrMsg = "处理成功！";
            DataTable dt = new DataTable();
            #region 注册
            // Stays 0 if the parameter row is missing; in that case nothing is registered and the
            // success response is returned.
            long tempUserID = 0;
            DataTable dt_ServerHome = new DataTable();
            string sql_Home = "select * from System_ParamValue where ParamTypeID = 90100585 and ParamValueID=1 ";
            DataSource.Query(sql_Home, null, dt_ServerHome);

            if (dt_ServerHome != null && dt_ServerHome.Rows.Count > 0)
            {
                string conStr_Home = PublicFuction.Decrypt(PublicFuction.CNullToStr(dt_ServerHome.Rows[0]["ParamValue"]));
                SqlConnection con_Home = new SqlConnection(conStr_Home);
                #region 获取编号规则
                // The next code for the rule is read first and confirmed immediately after, both
                // on the same connection. Both steps happen before the register procedure runs.
                string sysCode = PublicFuction.GetRoleCodeZhu("10400502", con_Home).ToString();
                // Every '&' is stripped so the rest can be parsed as a number. For example, a code
                // of "&000123" becomes "000123" and then user ID 123.
                string sCode = sysCode.Replace("&", "");
                PublicFuction.ConfirmRoleCodeZhu("10400502", "", "", "", con_Home);
                // Convert.ToInt64 throws FormatException if the stripped text is not a valid
                // Int64, and nothing in this method catches it.
                tempUserID = Convert.ToInt64(sCode);
                #endregion

                ParameterList paramList = new ParameterList();
                // The same tempUserID is sent again later if the user is synced, so both databases
                // get one ID.
                paramList.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, tempUserID);
                paramList.addParameter("@MobilePhone", System.Data.SqlDbType.VarChar, 100, o.MobilePhone);
                paramList.addParameter("@Account", System.Data.SqlDbType.VarChar, 200, o.Account);
                // @Number carries the verification code that the procedure checks. The procedure
                // returns -9501 when the code is wrong and -9502 when it has expired.
                paramList.addParameter("@Number", System.Data.SqlDbType.VarChar, 200, o.Number);
                ReturnCode rtn = DataSource.RunProc(con_Home, "System_Users_SelfAccountRegister", paramList, dt);
                if (rtn.Code < 0)
                {
                    string strMsg = string.Empty;
                    // -9503 and -9504 mean an employee with this account or phone number already
                    // exists. -9510 to -9512 mean no matching IDM department, position or role was
                    // found.
                    switch (rtn.Code)
                    {
                        case -9501:
                            data.NWRespCode = "-9501";
                            data.NWErrMsg = "验证码错误！";
                            break;
                        case -9502:
                            data.NWRespCode = "-9502";
                            data.NWErrMsg = "验证码超时！";
                            break;
                        case -9503:
                            data.NWRespCode = "-9503";
                            data.NWErrMsg = "系统中已经存在该账号的员工！";                            
                            break;
                        case -9504:
                            data.NWRespCode = "-9504";
                            data.NWErrMsg = "系统中已经存在该手机号码的员工！";
                            break;
                        case -9510:
                            data.NWRespCode = "-9510";
                            data.NWErrMsg = "未匹配到IDM对应部门！";
                            break;
                        case -9511:
                            data.NWRespCode = "-9511";
                            data.NWErrMsg = "未匹配到IDM对应职位！";
                            break;
                        case -9512:
                            data.NWRespCode = "-9512";
                            data.NWErrMsg = "未匹配到IDM对应角色！";
                            break;

                    }
                }
                else
                {
                    #region 同步
                    // Syncing needs at least one row back from the procedure. The decrypted
                    // parameter-row connection string must also differ from the decrypted
                    // ConnectionString app setting, so nothing is repeated when both strings are
                    // identical.
                    if (dt != null && dt.Rows.Count > 0 && conStr_Home != PublicFuction.Decrypt(ConfigurationSettings.AppSettings["ConnectionString"].ToString()))
                    {
                        ParameterList paramList_Sync = new ParameterList();
                        paramList_Sync.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, tempUserID);
                        paramList_Sync.addParameter("@MobilePhone", System.Data.SqlDbType.VarChar, 100, o.MobilePhone);
                        paramList_Sync.addParameter("@Account", System.Data.SqlDbType.VarChar, 200, o.Account);
                        // User name, password, departments, business and role come from the first
                        // row returned by the register procedure. ID, phone and account reuse the
                        // values sent to it, and @DepartmentName is filled from the
                        // ManageDepartmentsName column.
                        paramList_Sync.addParameter("@UserName", System.Data.SqlDbType.VarChar, 100, dt.Rows[0]["UserName"]);
                        paramList_Sync.addParameter("@Password", System.Data.SqlDbType.VarChar, 100, dt.Rows[0]["Password"]);
                        paramList_Sync.addParameter("@DepartmentID", System.Data.SqlDbType.VarChar, 100, dt.Rows[0]["DepartmentID"]);
                        paramList_Sync.addParameter("@ManageDepartmentsID", System.Data.SqlDbType.VarChar, 4000, dt.Rows[0]["ManageDepartmentsID"]);
                        paramList_Sync.addParameter("@DepartmentName", System.Data.SqlDbType.VarChar, 500, dt.Rows[0]["ManageDepartmentsName"]);
                        paramList_Sync.addParameter("@Business", System.Data.SqlDbType.VarChar, 20, dt.Rows[0]["Business"]);
                        paramList_Sync.addParameter("@RoleID", System.Data.SqlDbType.Int, 8, dt.Rows[0]["RoleID"]);
                        DataSet ds = new DataSet();
                        // Uses the RunProc overload that takes no connection argument and fills a
                        // DataSet instead of a DataTable.
                        ReturnCode rtn_Sync = DataSource.RunProc("System_Users_SelfAccountRegisterSync", paramList_Sync, ds);
                    }
                    #endregion
                }
            }
            #endregion

            return data;
        }

        /// <summary>
        /// Checks the verification number for the account and phone through
        /// System_Users_SelfAccountResetPasswordVerify. No Record is added, so the outcome is
        /// carried by NWRespCode alone: -9501 means a wrong code, -9502 an expired one.
        /// </summary>
        public ResponseData SelfAccountResetPasswordVerify(SydeBex.Entity.SaveUserInfo o, long UserID)
        {
            ResponseData data = new ResponseData();
            data.Record = new List<object>();
            data.NWRespCode = "0000";
            data.NWErrMsg = "处理成功！";
            DataTable dt = new DataTable();
            #region
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@MobilePhone", System.Data.SqlDbType.VarChar, 100, o.MobilePhone);
            paramList.addParameter("@Account", System.Data.SqlDbType.VarChar, 200, o.Account);
            paramList.addParameter("@Number", System.Data.SqlDbType.VarChar, 200, o.Number);
            DataTable dt_ServerHome = new DataTable();
            string sql_Home = "select * from System_ParamValue where ParamTypeID = 90100585 and ParamValueID=1 ";
            DataSource.Query(sql_Home, null, dt_ServerHome);
            if (dt_ServerHome != null && dt_ServerHome.Rows.Count > 0)
            {
                string conStr_Home = PublicFuction.Decrypt(PublicFuction.CNullToStr(dt_ServerHome.Rows[0]["ParamValue"]));
                SqlConnection con_Home = new SqlConnection(conStr_Home);
                ReturnCode rtn = DataSource.RunProc(con_Home, "System_Users_SelfAccountResetPasswordVerify", paramList, dt);
                if (rtn.Code < 0)
                {
                    string strMsg = string.Empty;
                    switch (rtn.Code)
                    {
                        case -9501:
                            data.NWRespCode = "-9501";
                            data.NWErrMsg = "验证码错误！";
                            break;
                        case -9502:
                            data.NWRespCode = "-9502";
                            data.NWErrMsg = "验证码超时！";
                            break;
                    }
                }
            }
            #endregion
            return data;
        }

        /// <summary>
        /// Stores an encoded new password with a direct UPDATE that also sets chargePwdDate to the
        /// server's current time. The update runs first on the parameter-row database, then on the
        /// default data source when its connection string differs.
        /// </summary>
        public ResponseData SelfAccountSavePassword(SydeBex.Entity.SaveUserInfo o, long UserID)
        {
            ResponseData data = new ResponseData();
            data.Record = new List<object>();
            data.NWRespCode = "0000";
            data.NWErrMsg = "处理成功！";
            // Encoded once, so both UPDATEs write the same value.
            string newPwd = Util.Encode(o.Password);            
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@Password", System.Data.SqlDbType.VarChar, 200, newPwd);
            paramList.addParameter("@Account", System.Data.SqlDbType.VarChar, 200, o.Account);
            // The same SQL text serves both databases. Rows are matched by Account alone, so every
            // System_Users row with that account value is updated.
            string sql = "UPDATE System_Users SET Password=@Password,chargePwdDate=GETDATE() WHERE Account=@Account";
            #region
            DataTable dt_ServerHome = new DataTable();
            string sql_Home = "select * from System_ParamValue where ParamTypeID = 90100585 and ParamValueID=1 ";
            DataSource.Query(sql_Home, null, dt_ServerHome);
            if (dt_ServerHome != null && dt_ServerHome.Rows.Count > 0)
            {
                string conStr_Home = PublicFuction.Decrypt(PublicFuction.CNullToStr(dt_ServerHome.Rows[0]["ParamValue"]));
                SqlConnection con_Home = new SqlConnection(conStr_Home);
                // A negative Execute code maps to the generic 4000 failure and skips the second
                // write.
                ReturnCode rtn = DataSource.Execute(con_Home, sql, paramList);
                if (rtn.Code < 0)
                {
                    data.NWRespCode = "4000";
                    data.NWErrMsg = "处理失败！";
                }
                else if (conStr_Home != PublicFuction.Decrypt(ConfigurationSettings.AppSettings["ConnectionString"].ToString()))
                {
                    // A fresh parameter list with the same password and account values is built
                    // for the second Execute rather than reusing paramList.
                    ParameterList paramList_Sync = new ParameterList();
                    paramList_Sync.addParameter("@Password", System.Data.SqlDbType.VarChar, 200, newPwd);
                    paramList_Sync.addParameter("@Account", System.Data.SqlDbType.VarChar, 200, o.Account);
                    DataSource.Execute(sql, paramList_Sync);
                }
            }
            #endregion
            return data;
        }

    }
}
