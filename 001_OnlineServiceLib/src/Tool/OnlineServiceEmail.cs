/*
 * Mail subclass that takes its sender settings and extra recipients from system parameters.
 * ConfigMailSettings runs the base setup first, then overwrites the sender fields from PBase
 * parameter rows, falling back to constants when a row is missing. GetToAddressList appends the
 * addresses stored under PToEmailAddress.
 */
using System;
using System.Collections.Generic;
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Tools;
using COSystemLib.Ado;
using System.Data;
using OnlineServiceLib.GlobalVar;
using SystemParamType = OnlineServiceLib.GlobalVar.SystemParamType;

namespace OnlineServiceLib.Tool
{
    public class OnlineServiceEmail : Mail
    {
        public override bool ConfigMailSettings()
        {
            bool RetVal = false;
            // The base result is discarded; the return value depends only on whether the parameter
            // table has rows.
            RetVal=base.ConfigMailSettings();
            //基础邮箱设置
            SystemParamValue spv = new SystemParamValue();
            try
            {
                // Parameter type codes are strings holding integers, e.g. "95000005" becomes
                // 95000005.
                int paraID = Convert.ToInt32(SystemParamType.PBase);
                DataTable dt = spv.queryParam(paraID);
                if (dt != null && dt.Rows.Count > 0)
                {
                    //获取发件人
                    DataRow[] drs = dt.Select("ParamValueID=3");
                    // Each setting is the ParamValue of the row with a fixed ParamValueID: 3
                    // sender address, 5 sender name, 4 password, 6 SMTP address, 8 port, 9 login
                    // name.
                    this.FromAddress = drs.Length > 0 ? 
                        drs[0]["ParamValue"].ToString() : GlobalVars.DEFAULT_EMAIL_ADDRESS;
                    //发送人名字
                    drs = dt.Select("ParamValueID=5");
                    this.FromName = drs.Length > 0 ? 
                        drs[0]["ParamValue"].ToString() : GlobalVars.SYSTEM_NAME;
                    //发送人密码
                    drs = dt.Select("ParamValueID=4");
                    // The stored password text is passed through Util.Decode before use, and so is
                    // the fallback constant.
                    this.Password = Util.Decode(
                        drs.Length > 0 ? drs[0]["ParamValue"].ToString() :
                        GlobalVars.DEFAULT_EMAIL_PASSWORD); ;
                    //发件人SMTP

                    drs = dt.Select("ParamValueID=6");
                    this.SMTPAddress = drs.Length > 0 ? drs[0]["ParamValue"].ToString() : GlobalVars.DEFAULT_EMAIL_SMTPADDRESS;

                    //UAT邮件服务器的端口
                    drs = dt.Select("ParamValueID=8");
                    // The port falls back to 25, and the login name to whatever the base setup
                    // left in place.
                    this.EmailServerPort = drs.Length > 0 ?
                        PublicFuction.CNullToInt(drs[0]["ParamValue"]) : 25;
                    //UAT邮件服务器的登录用户名
                    drs = dt.Select("ParamValueID=9");
                    this.EmailUserName = drs.Length > 0 ?
                        drs[0]["ParamValue"].ToString() : this.EmailUserName;

                    RetVal = true;
                }
                else
                {
                    RetVal = false;
                }
                
            }
            catch (Exception)
            {
                // An exception returns false, but fields assigned before it keep their new values.
                RetVal = false;
            }
            return RetVal;
        }

        /// <summary>
        /// 添加额外的邮件地址
        /// </summary>
        /// <returns></returns>
        public override List<string> GetToAddressList()
        {
            List<string> address = base.GetToAddressList();
            SystemParamValue spv = new SystemParamValue();
            DataTable dt = spv.queryParam(Convert.ToInt32(SystemParamType.PToEmailAddress));
            if (dt != null && dt.Rows.Count > 0)
            {
                String emailAdr;
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    emailAdr = PublicFuction.CNullToStr(dt.Rows[i]["ParamValue"]);
                    // Duplicates are skipped by exact, case-sensitive comparison, so the list
                    // keeps the base addresses first and new ones after.
                    if (address.Contains(emailAdr))
                    {
                        continue;
                    }
                    address.Add(emailAdr);
                }
            }
            return address;
        }
    }
}
