/*
 * Checks an employee number and password against active System_Users rows and returns the matching
 * user's login name, real name and ID in a ResponseData. The outcomes are coded: "0000" success,
 * "-100" blank input, "-200" no active user with that number, "-300" wrong password and "-400" any
 * exception. Numbers starting with A or B are checked against AD when system parameter "90100105"
 * reads "1". Otherwise, or when AD rejects the password, the stored password is decoded and
 * compared.
 */
using COSystemLib.Ado;
using COSystemLib.Base;
using Obtelix.Interface;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace SydeBex.BLL.OA
{
    public class EmpNoCheck
    {
        public ResponseData EmpNoPwdCheck(EmpCheckInfoE e)
        {
            var resp = new ResponseData();
            resp.Record = new List<object>();
            resp.NWRespCode = "0000";
            resp.NWErrMsg = "验证成功!";

            try
            {
                if (string.IsNullOrEmpty(e.EmpNo) || string.IsNullOrEmpty(e.PWD))
                {
                    resp.NWRespCode = "-100";
                    resp.NWErrMsg = "验证失败，原因:员工工号和密码不能为空！";
                    return resp;
                }

                DataTable dt = new DataTable();

                // UserStatus=1 restricts the lookup to active users, and the number is matched
                // exactly against CertificateName through a parameter.
                string sql = @"select CertificateName,UserID,UserName,Account,Password from System_Users with (nolock) where UserStatus=1 and CertificateName=@EmpNo";

                ParameterList idp = new ParameterList();
                idp.addParameter("@EmpNo", e.EmpNo);
                COSystemLib.DataSource.Query(sql, idp, dt);

                if (dt.Rows.Count < 1)
                {
                    resp.NWRespCode = "-200";
                    resp.NWErrMsg = "验证失败，原因:员工工号不存在！";
                    return resp;
                }

                string pass = "";

                // isVeryPass becomes true only when the AD branch runs and CheckConnectAD returns
                // true. For example, EmpNo "A1001" with the parameter at "1" and an AD rejection
                // still falls through to the decoded-password comparison below, so either check
                // can admit the user.
                bool isVeryPass = false;
                //密码比对（两种方式：1、A或B开头的员工，如果开启，使用集成AD比对方式。2、按解密比对。）
                if ((PublicFuction.CNullToStr(e.EmpNo).StartsWith("A") || PublicFuction.CNullToStr(e.EmpNo).StartsWith("B")) && new SystemParamValue().getParamValue("90100105", "3") == "1")
                {
                    isVeryPass = true;
                    AgileOA oa = new AgileOA();
                    var res = oa.CheckConnectAD(PublicFuction.CNullToStr(dt.Rows[0]["Account"]), e.PWD); //前往AD比对密码
                    if (!res)
                    {
                        isVeryPass = false;
                    }
                }
                
                if(!isVeryPass)
                {
                    // The comparison is an exact, case-sensitive match against the decoded stored
                    // value.
                    pass = COSystemLib.Util.Decode(PublicFuction.CNullToStr(dt.Rows[0]["Password"]));
                    //判断密码
                    if (e.PWD != pass)
                    {
                        resp.NWRespCode = "-300";
                        resp.NWErrMsg = "验证失败，原因:员工工号和密码不匹配！";
                        return resp;
                    }
                }

                // Only the first matched row is returned, and RecordCount 1 marks success.
                ResultUser ru = new ResultUser();
                ru.LoginName = PublicFuction.CNullToStr(dt.Rows[0]["Account"]);
                ru.TrueName = PublicFuction.CNullToStr(dt.Rows[0]["UserName"]);
                ru.PKID = PublicFuction.CNullToInt64(dt.Rows[0]["UserID"]);

                resp.Record.Add(ru);
                resp.RecordCount = 1;
            }
            catch (Exception ex)
            {
                resp.NWRespCode = "-400";
                resp.NWErrMsg = "验证失败，原因:"+ex.Message;
            }

            return resp;
        }
    }

    public class EmpCheckInfoE
    {
        /// <summary>
        /// 员工工号
        /// </summary>
        public string EmpNo { set; get; }

        /// <summary>
        /// 密码
        /// </summary>
        public string PWD { set; get; }
    }

    public class ResultUser
    {
        /// <summary>
        /// 登录名
        /// </summary>
        public string LoginName { set; get; }

        /// <summary>
        /// 真实姓名
        /// </summary>
        public string TrueName { set; get; }

        /// <summary>
        /// 用户pkid
        /// </summary>
        public long PKID { set; get; }
    }
}
