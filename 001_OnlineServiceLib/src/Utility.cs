/*
 * Static helpers for web pages: parsing a packed key–value string, reading the current user's role
 * from session, and building a display name from user and company records.
 */
using System;
using System.Collections.Generic;
using System.Web;
using COSystemLib.Ado;
using System.Data;
using OnlineServiceLib.GlobalVar;
using OnlineServiceLib.Ado;

namespace OnlineServiceLib
{
    public class Utility
    {

        public static Dictionary<String, String> StringToDictionary(String aStr)
        {

            // Pairs are separated by '§' and key from value by '∝'; e.g. "Name∝Tom§Age∝dbnull§x"
            // gives {"name":"Tom","age":null} and drops "x", which has no separator.
            String[] strAry = aStr.Split('§');

            Dictionary<String, String> rets = new Dictionary<String, String>();

            for (int i = 0; i < strAry.Length; i++)
            {
                String[] tmpAry = strAry[i].Split('∝');
                if (tmpAry.Length == 2)
                {
                    if (tmpAry[1].ToLower().Equals("dbnull"))
                    {
                        tmpAry[1] = null;
                    }
                    // Keys are lowercased, so two keys that differ only in case make Add throw.
                    rets.Add(tmpAry[0].ToLower(), tmpAry[1]);
                }
            }
            return rets;
        }

        /// <summary>
        /// 获取当前角色,目前只有operation.js使用此函数,向前台输出json字符串
        /// </summary>
        /// <returns></returns>
        public static RoleType GetCurrRoleType()
        {
            RoleType roleType = RoleType.Unknow;
            // The session must hold SpecialFunction; the servicer code is checked first, so a
            // value containing both codes yields the servicer role, and Unknow is never returned.
            String func = HttpContext.Current.Session["SpecialFunction"].ToString();
            if (func.IndexOf(GlobalVars.OBTELIX_SERVICE_SPECIALFUNCTION) >= 0)
            {
                roleType = RoleType.ObteLixServicer;
            }
            else
                if (func.IndexOf(GlobalVars.WYGLSITE_ADMIN_SPECIALFUNCTION) >= 0)
                {
                    roleType = RoleType.WYGLSiteAdmin;
                }
                else
                {
                    roleType = RoleType.Normal;
                }

            return roleType;
        }

        /// <summary>
        /// 根据用户ID或者公司ID获取相应的名字
        /// </summary>
        /// <returns></returns>
        public static String GetUserFullName(Int64 userId, Int32 companyId)
        {
            String uName = String.Empty;
            SystemUsers users = new SystemUsers();
            users.findByUser(userId.ToString());
            if (users.Datatable != null && users.Datatable.Rows.Count > 0)
            {
                uName = users.Datatable.Rows[0]["UserName"].ToString();
            }

            ServiceCompany sc = new ServiceCompany();
            sc.findByCompanyID(companyId);
            DataTable dtCompany = sc.Datatable;
            if (dtCompany != null && dtCompany.Rows.Count > 0)
            {
                // The company name is prefixed with ">>", e.g. "CompanyA>>alice"; with no user row
                // the result is "CompanyA>>", and with no company row it is just the user name.
                uName = sc.CompanyName+">>" + uName;
            }
            return uName;
        }

    }
}
