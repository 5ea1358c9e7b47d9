/*
 * Registers an account from a handheld request: it checks a system switch, resolves a configured
 * role code to a numeric role ID, encrypts the password and runs the System_Users_AccountRegister
 * procedure. The result is always a ResponseData whose code and message start as success. Only the
 * closed-switch check or a negative procedure code overwrites them.
 */
using System;
using System.Collections.Generic;
using COSystemLib.Base;
using COSystemLib.Ado;
using System.Data.SqlClient;
using System.Data;
using COSystemLib;

namespace SydeBex.BLL
{
    public class Account
    {
        /// <summary>
        /// 账号注册 (PDA)
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public ResponseData AccountRegister(SydeBex.Entity.AccountUserInfo o,long UserID)
        {
            // Record is set to an empty list and nothing adds to it, so callers always receive an
            // empty record list.
            ResponseData d = new ResponseData();
            d.Record = new List<object>();

            d.NWRespCode = "0000";
            d.NWErrMsg = "处理成功！";
            // Registration continues only when the parameter value is exactly the string "1";
            // anything else returns -9602 before any role lookup or database call.
            if (new SystemParamValue().getParamValue("9010051508", "4") != "1") 
            {
                d.NWRespCode = "-9602";
                d.NWErrMsg = "暂不开放注册!";            
                return d;
            }
            long RoleID = 0;
            string RoleCode = PublicFuction.GetRoleCode("10400502");
            string roleCode = RoleCode.Replace("&", "");
            PublicFuction.ConfirmRoleCode("10400502", "", "", "");
            // Every '&' is stripped before parsing, so "&12&" gives RoleID 12; any other non-digit
            // character makes Convert.ToInt64 throw FormatException.
            RoleID = Convert.ToInt64(roleCode);

            string password = string.Empty;
            // Only the Encrypt output is sent to the procedure; the plain password is not passed
            // on.
            password = PublicFuction.Encrypt(o.Password);
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@UserID", SqlDbType.VarChar, 200, RoleID);
            parameterList.addParameter("@Account", SqlDbType.VarChar, 200, o.Account);
            parameterList.addParameter("@Password", SqlDbType.VarChar, 100, password);

            DataSet ds = new DataSet();
            ReturnCode ReturnCode = DataSource.RunProc("System_Users_AccountRegister", parameterList, ds);

            // Only -9599, -9600 and -9601 get their own messages. Any other negative code is
            // reported with its own code and a general failure message.
            if (ReturnCode.Code < 0)
            {
                string str = string.Empty;
                switch (ReturnCode.Code)
                {
                    case -9599:
                        d.NWRespCode = "-9599";
                        d.NWErrMsg = "需设置默认部门!";
                        break;
                    case -9600:
                        d.NWRespCode = "-9600";
                        d.NWErrMsg = "需设置默认角色!";
                        break;
                    case -9601:
                        d.NWRespCode = "-9601";
                        d.NWErrMsg = "账号已存在!";
                        break;
                    default:
                        d.NWRespCode = ReturnCode.Code.ToString();
                        d.NWErrMsg = "处理失败！";
                        break;
                }
            }
            return d;
        }
   }
}
