/*
 * Receives employee data from outside systems, writes it into the HR tables, and answers lookups
 * on employees, subordinates, attendance photos, salary levels and departments. SyncUserInfo
 * checks an incoming record one field at a time and turns the codes and names it carries into
 * internal IDs by looking up parameters, departments and users. It then writes the record through
 * UpdateUserInfo or AddUserInfo and sets the direct supervisor. SyncUserPhoto decodes a base64
 * image and hands it to SaveFile, which writes the file and registers it. UpFamilyInfo and
 * DelFamilyInfo keep family members keyed by HISID. The sync and attendance-photo methods report
 * each outcome through Addlog, which writes a log entry and builds the response; the other methods
 * fill ResponseData themselves.
 */
using SydeBex.Entity.HR.HumanInfo;
using HumanResource.MangeControl.HumanInfo;
using System;
using System.Collections.Generic;
using System.Linq;
using COSystemLib.Ado;
using System.Collections;
using HumanResourceLib.HumanInfo;
using COSystemLib.Base;
using System.Data;
using System.Web;
using COSystemLib.Tools;
using System.IO;
using HumanResourceLib.Manager;
using HumanResource.LaborControl;
using HumanResourceLib.WorkTime;
using HumanResource.Assess;
using HumanResourceLib.Assess.WorkCheck;
using SydeBex.Entity.HR.WorkCheck;

namespace SydeBex.HR.HumanInfo
{
    public partial class SystemUsers
    {
        public SystemUsers()
        {
        }


        /// <summary>
        /// 保存返回数据
        /// </summary>
        /// <param name="code"></param>
        /// <param name="Summary">正确/错误原因</param>
        /// <param name="NWErrMsg">错误信息</param>
        /// <param name="BusinessID">业务id</param>
        /// <param name="TypeName">业务类型</param>
        /// <returns></returns>
        public ResponseData Addlog(string code, string Summary, string NWErrMsg, string BusinessID, string TypeName, long UserID)
        {
            ResponseData result = new ResponseData();
            // Each call writes a SystemEHRLog entry before the response is built, so every failure
            // and every success routed through this method leaves a log row. The fixed second
            // argument is passed on unchanged, and BusinessID and TypeName tell which key the
            // entry belongs to.
            new HumanResourceLib.HumanInfo.SystemEHRLog().add(Summary, "10400510", BusinessID, TypeName);
            // The code becomes the response code unchanged. Every caller in this class passes
            // "-100" for a failure or "100" for a success.
            result.NWRespCode = code;
            result.NWErrMsg = NWErrMsg;
            // Record always holds exactly one UserResponseE that carries only UserID, which is why
            // RecordCount is fixed at 1. When a request is rejected before the employee is
            // inserted, this is whatever UserID the request held.
            result.Record = new List<object>();
            UserResponseE R = new UserResponseE();
            R.UserID = UserID;
            result.Record.Add(R);
            result.RecordCount = 1;
            return result;
        }

        /// <summary>
        /// 接收员工信息同步
        /// </summary>
        /// <param name="UserInfo"></param>
        /// <returns></returns>
        public ResponseData SyncUserInfo( UserInfoE UserInfo)
        {
            // This initial value is never returned. Each exit path below replaces result with the
            // object Addlog builds.
            ResponseData result = new ResponseData();
            string str;
            string msg;
            //验证参数
            if (string.IsNullOrEmpty(UserInfo.EHRID))
            {
                // Every failure branch in this method follows one pattern: str holds the long log
                // text with the whole request serialised as JSON, and msg is the short text
                // returned to the caller. EHRID is checked first because it is the BusinessID of
                // every log entry this method writes.
                str = "同步员工信息失败，第三方系统ID不能为空！"+PublicFunction.Entity2Json(UserInfo);
                msg = "第三方系统ID不能为空";
                result = Addlog("-100", str, msg, UserInfo.EHRID, "EHRID", UserInfo.UserID);
                return result;

            }
            else if (string.IsNullOrEmpty(UserInfo.UserName))
            {
                str = "同步员工信息失败，姓名不能为空！" + PublicFunction.Entity2Json(UserInfo);
                msg = "姓名不能为空";
                result = Addlog("-100", str, msg, UserInfo.EHRID, "EHRID", UserInfo.UserID);
                return result;
            }

            // dtUser is a scratch table that each later lookup block reassigns. No rows carry over
            // from one block to the next.
            DataTable dtUser;
            //处理证件类型
            if (!string.IsNullOrEmpty(UserInfo.IDType))
            {
                // The ID type arrives as a display name and is matched against ParamValueName
                // under a fixed parameter type. The ParamValue of the first match becomes
                // IDTypeID, and UpdateUserInfo writes that value only when IDType was supplied.
                DataTable dtIDType = new SystemParamValue().selectParam(" AND ParamTypeID='1040051216' AND ParamValueName='" + SqlText(UserInfo.IDType) + "'");
                if (dtIDType == null || dtIDType.Rows.Count == 0)
                {
                    str = "同步员工信息失败，证件类型不存在！" + PublicFunction.Entity2Json(UserInfo);
                    msg = "证件类型不存在！";
                    result = Addlog("-100", str, msg, UserInfo.EHRID, "EHRID", UserInfo.UserID);
                    return result;
                }
                UserInfo.IDTypeID = dtIDType.Rows[0]["ParamValue"].ToString();
            }


            //验证修改的员工是否存在
            if (PublicFuction.CNullToInt64(UserInfo.UserID)>0)
            {
                // A positive UserID means the request updates an existing employee, so that row
                // must already exist. A UserID of 0 skips this check and, further down, leads to
                // insertion through AddUserInfo.
                DataTable dtUser2 = new COSystemLib.Ado.SystemUsers().findUser(UserInfo.UserID.ToString());
                if (dtUser2 == null || dtUser2.Rows.Count == 0)
                {
                    str = "同步员工信息失败，" + UserInfo.UserID.ToString() + "员工不存在！" + PublicFunction.Entity2Json(UserInfo);
                    msg = UserInfo.UserID.ToString()+"的员工不存在！";
                    result = Addlog("-100", str, msg, UserInfo.EHRID, "EHRID", UserInfo.UserID);
                    return result;
                }
            }

            // The ID number is required for inserts and updates alike. Because it is checked after
            // the ID-type and existing-user checks, those errors are reported first.
            if (string.IsNullOrEmpty(UserInfo.IDCard))
            {
                str = "同步员工信息失败，证件号码不能为空！" + PublicFunction.Entity2Json(UserInfo);
                msg = "证件号码不能为空";
                result = Addlog("-100", str, msg, UserInfo.EHRID, "EHRID", UserInfo.UserID);
                return result;
            }
            else
            {
                dtUser = new DataTable();
                // The ID number is stored in the PostTitle column, so any user row with the same
                // PostTitle rejects the request. On an update the employee's own UserID is
                // excluded from the search. Example: resending user 42 with the ID number only
                // user 42 holds finds zero rows and passes.
                String sqlw = " AND A.PostTitle='" + SqlText(UserInfo.IDCard) + "'";
                if (UserInfo.UserID > 0)
                {
                    sqlw += " AND A.UserID<>'" + UserInfo.UserID + "'";
                }
                dtUser = new COSystemLib.Ado.SystemUsers().Query(sqlw);
                if (dtUser.Rows.Count > 0)
                {
                    str = "同步员工信息失败，该证件号码的员工已经存在！" + PublicFunction.Entity2Json(UserInfo);
                    msg = "该证件号码的员工已经存在！";
                    result = Addlog("-100", str, msg, UserInfo.EHRID, "EHRID", UserInfo.UserID);
                    return result;
                }

                //黑名单验证
                DataTable dtHmd = new BlackList().Query(" and A.PostTitle='" + SqlText(UserInfo.IDCard) + "' ");
                // Blacklist check by ID number. The name on the first matching blacklist row is
                // quoted in both messages.
                if (dtHmd.Rows.Count > 0)
                {
                    str = "同步员工信息失败，该证件号码的人员【" + dtHmd.Rows[0]["UserName"].ToString() + "】已列入黑名单，不予录用！" + PublicFunction.Entity2Json(UserInfo);
                    msg = "该证件号码的人员【" + dtHmd.Rows[0]["UserName"].ToString() + "】已列入黑名单，不予录用！";
                    result = Addlog("-100", str, msg, UserInfo.EHRID, "EHRID", UserInfo.UserID);
                    return result;
                }
                else
                {
                    // Reached only when no blacklist row carries this ID number. A blacklist entry
                    // with a null PostTitle is matched by name alone, so a blacklisted name
                    // without a recorded ID number rejects anyone who has that name.
                    DataTable dtHmd2 = new BlackList().Query(" and A.UserName='" + SqlText(UserInfo.UserName) + "' and A.PostTitle is null ");
                    if (dtHmd2.Rows.Count > 0)
                    {
                        str = "同步员工信息失败，该证件号码的人员【" + dtHmd2.Rows[0]["UserName"].ToString() + "】已列入黑名单，不予录用！" + PublicFunction.Entity2Json(UserInfo);
                        msg = "姓名为【" + dtHmd2.Rows[0]["UserName"].ToString() + "】的人员已被列入黑名单，不予录用！";
                        result = Addlog("-100", str, msg, UserInfo.EHRID, "EHRID", UserInfo.UserID);
                        return result;
                    }
                }
            }

            //处理公司
            if (!string.IsNullOrEmpty(UserInfo.CompanyCode))
            {
                dtUser = new DataTable();
                // The company is resolved through the department table by its code. The name
                // filter is added whenever CompanyName differs from the empty string, and the
                // first matching row supplies CompanyID.
                String sqlw = " AND A.DepartmentCode='" + SqlText(UserInfo.CompanyCode) + "'";
                if (UserInfo.CompanyName != "")
                {
                    sqlw += " AND A.DepartmentName='" + SqlText(UserInfo.CompanyName) + "'";
                }
                dtUser = new SystemDepartment().Query(sqlw);
                if (dtUser.Rows.Count == 0)
                {
                    str = "同步员工信息失败，公司不存在！" + PublicFunction.Entity2Json(UserInfo);
                    msg = "公司不存在！";
                    result = Addlog("-100", str, msg, UserInfo.EHRID, "EHRID", UserInfo.UserID);
                    return result;
                }
                UserInfo.CompanyID = dtUser.Rows[0]["DepartmentID"].ToString();
            }

            //处理部门
            if (!string.IsNullOrEmpty(UserInfo.DepartmentCode))
            {
                dtUser = new DataTable();
                // The department uses the same code-plus-name scheme. The DepartmentID found here
                // is written by UpdateUserInfo only for employees whose IsDifficulty is -1.
                String sqlw = " AND A.DepartmentCode='" + SqlText(UserInfo.DepartmentCode) + "'";
                if (UserInfo.DepartmentName != "")
                {
                    sqlw += " AND A.DepartmentName='" + SqlText(UserInfo.DepartmentName) + "'";
                }
                dtUser = new SystemDepartment().Query(sqlw);
                if (dtUser == null || dtUser.Rows.Count == 0)
                {
                    str = "同步员工信息失败，部门不存在！" + PublicFunction.Entity2Json(UserInfo);
                    msg = "部门不存在！";
                    result = Addlog("-100", str, msg, UserInfo.EHRID, "EHRID", UserInfo.UserID);
                    return result;
                }
                UserInfo.DepartmentID = dtUser.Rows[0]["DepartmentID"].ToString();
            }
            //归属部门在公司下
            if (!string.IsNullOrEmpty(UserInfo.CompanyCode) && !string.IsNullOrEmpty(UserInfo.DepartmentCode))
            {
                dtUser = new DataTable();
                // The D2.DepartmentCode condition ties the department to the given company. A
                // department code that is valid on its own but belongs to a different company
                // passes the earlier check and fails here.
                String sqlw = " AND A.DepartmentCode='" + SqlText(UserInfo.DepartmentCode) + "' AND D2.DepartmentCode='"+ SqlText(UserInfo.CompanyCode)+ "'";
                dtUser = new SystemDepartment().Query(sqlw);
                if (dtUser == null || dtUser.Rows.Count == 0)
                {
                    str = "同步员工信息失败，该公司下不存在该部门！" + PublicFunction.Entity2Json(UserInfo);
                    msg = "该公司下不存在该部门！";
                    result = Addlog("-100", str, msg, UserInfo.EHRID, "EHRID", UserInfo.UserID);
                    return result;
                }
            }

            //处理族群
            if (!string.IsNullOrEmpty(UserInfo.GroupsTypeID.ToString()) && UserInfo.GroupsTypeID > 0)
            {
                // Group, post, position, grade and salary level are each matched in the parameter
                // table by their external ID and name under a fixed type code. The ParamValue
                // found becomes the internal value stored on UserInfo, and a missing row aborts
                // the sync. An ID of 0 or less skips the lookup and leaves the internal field
                // empty, so UpdateUserInfo does not write it.
                DataTable dtParam = new SystemParamValue().QueryByEHRID("1040051160", UserInfo.GroupsTypeName, UserInfo.GroupsTypeID.ToString());
                if (dtParam == null || dtParam.Rows.Count == 0)
                {
                    str = "同步员工信息失败，族群不存在！" + PublicFunction.Entity2Json(UserInfo);
                    msg = "族群不存在！";
                    result = Addlog("-100", str, msg, UserInfo.EHRID, "EHRID", UserInfo.UserID);
                    return result;
                }
                UserInfo.GroupsType = dtParam.Rows[0]["ParamValue"].ToString();
            }
            //处理岗位
            if (!string.IsNullOrEmpty(UserInfo.PostID.ToString()) && UserInfo.PostID > 0)
            {
                // Post lookup. The Post value found here also feeds the group–post relation check
                // below.
                DataTable dtParam = new SystemParamValue().QueryByEHRID("30", UserInfo.PostName, UserInfo.PostID.ToString());
                if (dtParam == null || dtParam.Rows.Count == 0)
                {
                    str = "同步员工信息失败，岗位不存在！" + PublicFunction.Entity2Json(UserInfo);
                    msg = "岗位不存在！";
                    result = Addlog("-100", str, msg, UserInfo.EHRID, "EHRID", UserInfo.UserID);
                    return result;
                }
                UserInfo.Post = dtParam.Rows[0]["ParamValue"].ToString();
            }

            //判断族群和岗位关联关系是否存在
            if (PublicFuction.CNullToInt64(UserInfo.GroupsTypeID) > 0 && PublicFuction.CNullToInt64(UserInfo.PostID) > 0)
            {
                // This check runs only when both the group ID and the post ID are positive. It
                // filters on the internal values resolved just above, so it must stay after both
                // lookups.
                dtUser = new DataTable();
                String sqlw = " And A.GroupsTypeID='" + UserInfo.GroupsType + "' AND A.PostID ='"+ UserInfo.Post + "'";
                dtUser = new SystemPostBusiness().QueryPostByGroups(sqlw);
                if (dtUser.Rows.Count == 0)
                {
                    str = "同步员工信息失败，族群和岗位关联关系不存在！" + PublicFunction.Entity2Json(UserInfo);
                    msg = "族群和岗位关联关系不存在！";
                    result = Addlog("-100", str, msg, UserInfo.EHRID, "EHRID", UserInfo.UserID);
                    return result;
                }
            }

            //处理职位
            if (!string.IsNullOrEmpty(UserInfo.BusinessID.ToString()) && UserInfo.BusinessID > 0)
            {
                // Position lookup. The resolved Business value is written only for employees whose
                // IsDifficulty is -1.
                DataTable dtParam = new SystemParamValue().QueryByEHRID("10400501", UserInfo.BusinessName, UserInfo.BusinessID.ToString());
                if (dtParam == null || dtParam.Rows.Count == 0)
                {
                    str = "同步员工信息失败，职位不存在！" + PublicFunction.Entity2Json(UserInfo);
                    msg = "职位不存在！";
                    result = Addlog("-100", str, msg, UserInfo.EHRID, "EHRID", UserInfo.UserID);
                    return result;
                }
                UserInfo.Business = dtParam.Rows[0]["ParamValue"].ToString();
            }
            //处理职级
            if (!string.IsNullOrEmpty(UserInfo.GradeLevelID.ToString()) && UserInfo.GradeLevelID > 0)
            {
                // Grade lookup. The resolved value is stored as GradeLevel.
                DataTable dtParam = new SystemParamValue().QueryByEHRID("1040051170", UserInfo.GradeLevelName, UserInfo.GradeLevelID.ToString());
                if (dtParam == null || dtParam.Rows.Count == 0)
                {
                    str = "同步员工信息失败，职级不存在！" + PublicFunction.Entity2Json(UserInfo);
                    msg = "职级不存在！";
                    result = Addlog("-100", str, msg, UserInfo.EHRID, "EHRID", UserInfo.UserID);
                    return result;
                }
                UserInfo.GradeLevel = dtParam.Rows[0]["ParamValue"].ToString();
            }
            //处理薪酬档级
            if (!string.IsNullOrEmpty(UserInfo.SalaryLevelID.ToString()) && UserInfo.SalaryLevelID > 0)
            {
                // Salary-level lookup. A resolved SalaryLevel also makes UpdateUserInfo set
                // fixSalaryDate.
                DataTable dtParam = new SystemParamValue().QueryByEHRID("27", UserInfo.SalaryLevelName, UserInfo.SalaryLevelID.ToString());
                if (dtParam == null || dtParam.Rows.Count == 0)
                {
                    str = "同步员工信息失败，薪酬档级不存在！" + PublicFunction.Entity2Json(UserInfo);
                    msg = "薪酬档级不存在！";
                    result = Addlog("-100", str, msg, UserInfo.EHRID, "EHRID", UserInfo.UserID);
                    return result;
                }
                UserInfo.SalaryLevel = dtParam.Rows[0]["ParamValue"].ToString();
            }

            //处理上级
            if (!string.IsNullOrEmpty(UserInfo.SuperiorUserCode))
            {
                dtUser = new DataTable();
                // The superior is found by CertificateName, the same column into which
                // UpdateUserInfo writes UserCode, optionally narrowed by the superior's name when
                // that name is not the empty string. Exactly one match is required; zero matches
                // and several matches both fail.
                String sqlw = " AND A.CertificateName='" + SqlText(UserInfo.SuperiorUserCode) + "'";
                if (UserInfo.SuperiorName != "")
                {
                    sqlw += " AND A.UserName='" + SqlText(UserInfo.SuperiorName) + "'";
                }
                dtUser = new COSystemLib.Ado.SystemUsers().Query(sqlw);
                if (dtUser == null || dtUser.Rows.Count == 0)
                {
                    str = "同步员工信息失败，行政上级不存在！" + PublicFunction.Entity2Json(UserInfo);
                    msg = "行政上级不存在！";
                    result = Addlog("-100", str, msg, UserInfo.EHRID, "EHRID", UserInfo.UserID);
                    return result;
                }

                if (dtUser.Rows.Count > 1)
                {
                    str = "同步员工信息失败，存在多个行政上级！" + PublicFunction.Entity2Json(UserInfo);
                    msg = "存在多个行政上级！";
                    result = Addlog("-100", str, msg, UserInfo.EHRID, "EHRID", UserInfo.UserID);
                    return result;
                }
                // Only the ID is recorded at this point. SetDirectSupervisor applies it after the
                // employee row is written, because a new employee has no UserID until AddUserInfo
                // returns.
                UserInfo.SuperiorUserID = PublicFuction.CNullToInt64(dtUser.Rows[0]["UserID"].ToString());
            }

            //处理带教辅导员
            if (!string.IsNullOrEmpty(UserInfo.CareerGuideUserCode))
            {
                dtUser = new DataTable();
                // The tutor is matched on CertificateName alone, with no name filter, so two users
                // sharing a code make the sync fail.
                String sqlw = " AND A.CertificateName='" + SqlText(UserInfo.CareerGuideUserCode) + "'";
                dtUser = new COSystemLib.Ado.SystemUsers().Query(sqlw);
                if (dtUser == null || dtUser.Rows.Count == 0)
                {
                    str = "同步员工信息失败，带教辅导员不存在！" + PublicFunction.Entity2Json(UserInfo);
                    msg = "带教辅导员不存在！";
                    result = Addlog("-100", str, msg, UserInfo.EHRID, "EHRID", UserInfo.UserID);
                    return result;
                }

                if (dtUser.Rows.Count > 1)
                {
                    str = "同步员工信息失败，存在多个带教辅导员！" + PublicFunction.Entity2Json(UserInfo);
                    msg = "存在多个带教辅导员！";
                    result = Addlog("-100", str, msg, UserInfo.EHRID, "EHRID", UserInfo.UserID);
                    return result;
                }
                // UpdateUserInfo writes this value into CareerGuide whenever it is non-zero.
                UserInfo.CareerGuideUserID = PublicFuction.CNullToInt64(dtUser.Rows[0]["UserID"].ToString());
            }

            //处理性别
            if (!string.IsNullOrEmpty(UserInfo.SexName))
            {
                // Sex arrives as a display name and is turned into its stored value through a
                // fixed parameter type.
                DataTable dtParam = new SystemParamValue().selectParam(" AND ParamTypeID='6' AND ParamValueName='" + SqlText(UserInfo.SexName) + "'");
                if (dtParam == null || dtParam.Rows.Count == 0)
                {
                    str = "同步员工信息失败，性别不存在！" + PublicFunction.Entity2Json(UserInfo);
                    msg = "性别不存在！";
                    result = Addlog("-100", str, msg, UserInfo.EHRID, "EHRID", UserInfo.UserID);
                    return result;
                }
                UserInfo.Sex = dtParam.Rows[0]["ParamValue"].ToString();
            }
            //处理用工类型
            if (!string.IsNullOrEmpty(UserInfo.WorkTypeName))
            {
                // Work type is resolved by name in the same way and written as workType.
                DataTable dtParam = new SystemParamValue().selectParam(" AND ParamTypeID='28' AND ParamValueName='" + SqlText(UserInfo.WorkTypeName) + "'");
                if (dtParam == null || dtParam.Rows.Count == 0)
                {
                    str = "同步员工信息失败，用工类型不存在！" + PublicFunction.Entity2Json(UserInfo);
                    msg = "用工类型不存在！";
                    result = Addlog("-100", str, msg, UserInfo.EHRID, "EHRID", UserInfo.UserID);
                    return result;
                }
                UserInfo.WorkType = dtParam.Rows[0]["ParamValue"].ToString();
            }

            // R first holds the update result and is then reused for the supervisor result.
            ReturnCode R = new ReturnCode();
            //更新员工数据
            if (PublicFuction.CNullToInt64(UserInfo.UserID) == 0)//新增
            {
                // A UserID of 0 means a new employee. The ID AddUserInfo returns is what the
                // supervisor step and the final log entry use.
                UserInfo.UserID = AddUserInfo(UserInfo);
            }
            else
            {
                // Only a negative code from UpdateUserInfo counts as failure; zero and positive
                // codes let the sync go on.
                R.Code = UpdateUserInfo(UserInfo);
                if (R.Code < 0)
                {
                    str = "同步员工信息失败！" + PublicFunction.Entity2Json(UserInfo);
                    msg = "同步失败！" + R.Summary;
                    result = Addlog("-100", str, msg, UserInfo.EHRID, "EHRID", UserInfo.UserID);
                    return result;
                }
            }

            //处理上级
            if (PublicFuction.CNullToInt64(UserInfo.SuperiorUserID) != 0)
            {
                // Runs for new and updated employees alike. The employee row has already been
                // written at this point, so a failure here returns -100 even though the employee
                // data change stays in place.
                R = new COSystemLib.Ado.SystemUsers().SetDirectSupervisor(UserInfo.SuperiorUserID, UserInfo.UserID.ToString());
                if (R.Code < 0)
                {
                    str = "同步员工信息失败！" + PublicFunction.Entity2Json(UserInfo);
                    msg = "同步失败！" + R.Summary;
                    result = Addlog("-100", str, msg, UserInfo.EHRID, "EHRID", UserInfo.UserID);
                    return result;
                }
            }

            // Success is logged with code 100, and the response carries the employee's UserID,
            // which is the new ID for an insert.
            str = "同步员工信息成功！" + PublicFunction.Entity2Json(UserInfo);
            result = Addlog("100", str, "同步成功！", UserInfo.EHRID, "EHRID", UserInfo.UserID);
            return result;
        }

        /// <summary>
        /// 员工信息修改接口，仅修改传入的字段对应的数据
        /// </summary>
        /// <param name="UserInfo"></param>
        /// <returns></returns>
        public int UpdateUserInfo(UserInfoE UserInfo)
        {
            // Reads the stored IsDifficulty flag before the update. If no row comes back, the flag
            // stays an empty string, so the fields that depend on it are skipped while upInfo
            // still runs.
            DataTable dtIsDifficulty = new COSystemLib.Ado.SystemUsers().findUser(UserInfo.UserID.ToString());
            string isDifficulty = "";
            if (dtIsDifficulty.Rows.Count > 0)
            {
                isDifficulty = dtIsDifficulty.Rows[0]["IsDifficulty"].ToString();
            }
            ReturnCode R = new ReturnCode();

            long UserID = UserInfo.UserID;

            // Keys are the column names handed to upInfo. Optional values are added only when
            // present, so fields absent from the request leave the stored columns as they are.
            // Hashtable.Add throws on a duplicate key, so each key must be added at most once.
            Hashtable ht = new Hashtable();
            // EHRID, the name and (below) the ID number are written on every call. SyncUserInfo
            // has already rejected empty values for all three.
            ht.Add("EHRID", UserInfo.EHRID);
            ht.Add("userName", UserInfo.UserName);
            if (!string.IsNullOrEmpty(UserInfo.UserCode))
            {
                // UserCode is stored as CertificateName, the column SyncUserInfo searches when it
                // resolves superiors and tutors.
                ht.Add("CertificateName", UserInfo.UserCode);
            }
            //证件类型(更换编码)
            if (!string.IsNullOrEmpty(UserInfo.IDType))
            {
                // The condition tests the raw IDType but writes the resolved IDTypeID. A request
                // without an ID type therefore keeps the stored one.
                ht.Add("IDType", UserInfo.IDTypeID);
            }
            ht.Add("PostTitle", UserInfo.IDCard);
            if (!string.IsNullOrEmpty(UserInfo.Sex))
            {
                ht.Add("sex", UserInfo.Sex);
            }
            // The birthday is written only when CDateToStr returns a non-empty string for it.
            if (PublicFuction.CDateToStr(UserInfo.Birthday.ToString()) != "")
            {
                ht.Add("birthday", UserInfo.Birthday);
            }
            //正式员工才修改以下字段
            if (isDifficulty == "-1")
            {
                if (!string.IsNullOrEmpty(UserInfo.DepartmentID))
                {
                    ht.Add("departmentID", UserInfo.DepartmentID);
                }
                if (!string.IsNullOrEmpty(UserInfo.Post))
                {
                    ht.Add("post", UserInfo.Post);
                }
                if (!string.IsNullOrEmpty(UserInfo.Business))
                {
                    ht.Add("business", UserInfo.Business);
                }
                if (!string.IsNullOrEmpty(UserInfo.GroupsType))
                {
                    ht.Add("GroupsType", UserInfo.GroupsType);
                }
                if (!string.IsNullOrEmpty(UserInfo.GradeLevel))
                {
                    ht.Add("GradeLevel", UserInfo.GradeLevel);
                }
                if (!string.IsNullOrEmpty(UserInfo.SalaryLevel))
                {
                    // Setting a salary level also sets fixSalaryDate. It uses JoinWorkDate when
                    // CDateToStr gives a non-empty result for it, otherwise the current date as
                    // yyyy-MM-dd. Example: SalaryLevel given and JoinWorkDate empty gives today's
                    // date.
                    ht.Add("SalaryLevel", UserInfo.SalaryLevel);
                    if (PublicFuction.CDateToStr(UserInfo.JoinWorkDate) != "")
                    {
                        ht.Add("fixSalaryDate", UserInfo.JoinWorkDate);
                    }
                    else
                    {
                        ht.Add("fixSalaryDate", DateTime.Now.ToString("yyyy-MM-dd"));
                    }
                }
            }
            // CompanyID is taken from SystemCompany rather than from the request, and it is
            // written on every update.
            ht.Add("CompanyID", new SystemCompany().CompanyID.ToString());
            if (!string.IsNullOrEmpty(UserInfo.WorkType))
            {
                ht.Add("workType", UserInfo.WorkType);
            }
            if (!string.IsNullOrEmpty(UserInfo.DetailPostName))
            {
                ht.Add("DetailPostName", UserInfo.DetailPostName);
            }
            // CompanyAgeAdjust and BeforeWorkYear are added whenever their string form is
            // non-empty.
            if (!string.IsNullOrEmpty(UserInfo.CompanyAgeAdjust.ToString()))
            {
                ht.Add("CompanyAgeAdjust", UserInfo.CompanyAgeAdjust);
            }
            if (!string.IsNullOrEmpty(UserInfo.BeforeWorkYear.ToString()))
            {
                ht.Add("BeforeWorkYear", UserInfo.BeforeWorkYear);
            }
            // JoinWorkDate is written on its own here as well as serving as the fixSalaryDate
            // source above.
            if (PublicFuction.CDateToStr(UserInfo.JoinWorkDate) != "")
            {
                ht.Add("JoinWorkDate", UserInfo.JoinWorkDate);
            }
            //座机号
            if (!string.IsNullOrEmpty(UserInfo.OfficePhone))
            {
                ht.Add("OfficePhone", UserInfo.OfficePhone);
            }
            //手机号
            if (!string.IsNullOrEmpty(UserInfo.MobilePhone))
            {
                ht.Add("MobilePhone", UserInfo.MobilePhone);
            }
            //手机尾号
            if (!string.IsNullOrEmpty(UserInfo.MobileCutty))
            {
                ht.Add("MobileCutty", UserInfo.MobileCutty);
            }
            //工位座机
            if (!string.IsNullOrEmpty(UserInfo.CompanyPhone))
            {
                ht.Add("CompanyPhone", UserInfo.CompanyPhone);
            }
            //工位手机
            if (!string.IsNullOrEmpty(UserInfo.CompanyCutty))
            {
                ht.Add("CompanyCutty", UserInfo.CompanyCutty);
            }
            //带教辅导员
            if (!string.IsNullOrEmpty(UserInfo.CareerGuideUserID.ToString()) && UserInfo.CareerGuideUserID != 0)
            {
                // Filled by SyncUserInfo's tutor lookup. Zero means no tutor was resolved, and the
                // stored value is then left as it is.
                ht.Add("CareerGuide", UserInfo.CareerGuideUserID);
            }
            // Every update records the local server time as SyncTime, formatted to the second.
            ht.Add("SyncTime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            string ChineseDate = "";
            // ChineseDate is derived from the birthday through
            // SystemChineseDate.GetChineseDateTime and is written only together with a usable
            // birthday.
            if (PublicFuction.CDateToStr(UserInfo.Birthday) != "")
            {
                ChineseDate = SystemChineseDate.GetChineseDateTime(UserInfo.Birthday);
                ht.Add("ChineseDate", ChineseDate);
            }
            // upInfo's code is returned as it is, and SyncUserInfo treats a negative value as
            // failure.
            R.Code = new COSystemLib.Ado.SystemUsers().upInfo(ht, UserID.ToString());
            return R.Code;
        }
        /// <summary>
        /// 同步员工头像
        /// </summary>
        /// <param name="UserPhoto"></param>
        /// <returns></returns>
        public ResponseData SyncUserPhoto( UserPhotoE UserPhoto)
        {
            ResponseData result = new ResponseData();
            string str;
            string msg;
            //验证参数
            if (PublicFuction.CNullToInt64(UserPhoto.UserID) == 0)
            {
                // Checks run in order: UserID, then file name, then content. Each log entry uses
                // the UserID text as the business ID under the type "UserID".
                str = "同步员工头像失败，员工ID为空或者0！" + PublicFunction.Entity2Json(UserPhoto);
                msg = "员工编号不存在！";
                result = Addlog("-100", str, msg, UserPhoto.UserID.ToString(), "UserID", UserPhoto.UserID);
                return result;

            }
            if (string.IsNullOrEmpty(UserPhoto.FileName))
            {
                str = "同步员工头像失败，文件名不能为空！" + PublicFunction.Entity2Json(UserPhoto);
                msg = "文件名不能为空！";
                result = Addlog("-100", str, msg, UserPhoto.UserID.ToString(), "UserID", UserPhoto.UserID);
                return result;
            }
            else if (string.IsNullOrEmpty(UserPhoto.FileContent))
            {
                str = "同步员工头像失败，文件内容不能为空！" + PublicFunction.Entity2Json(UserPhoto);
                msg = "文件内容不能为空！";
                result = Addlog("-100", str, msg, UserPhoto.UserID.ToString(), "UserID", UserPhoto.UserID);
                return result;
            }

            // The user row is read here both to prove the employee exists and to get its PhotoID.
            DataTable dtUser = new COSystemLib.Ado.SystemUsers().findUser(UserPhoto.UserID.ToString());
            if (dtUser == null || dtUser.Rows.Count == 0)
            {
                str = "同步员工头像失败，员工不存在！" + PublicFunction.Entity2Json(UserPhoto);
                msg = "员工不存在！";
                result = Addlog("-100", str, msg, UserPhoto.UserID.ToString(), "UserID", UserPhoto.UserID);
                return result;
            }

            // PhotoID on the user row is the file ID the photo is stored under. When it is empty
            // or "0", a fresh ID from SystemFile.getFileId is written back to the user first, so
            // later syncs reuse the same ID.
            string FileID = dtUser.Rows[0]["PhotoID"].ToString();
            if (string.IsNullOrEmpty(FileID) || FileID == "0")
            {
                FileID = new SystemFile().getFileId().ToString();
                Hashtable ht = new Hashtable();
                ht.Add("PhotoID", FileID);
                new COSystemLib.Ado.SystemUsers().upInfo(ht, UserPhoto.UserID.ToString());
            }
            // SaveFile writes the bytes to disk and adds a SystemFile row under this FileID. Its
            // Summary is added to the failure message when the code is negative.
            ReturnCode R = SaveFile(UserPhoto.FileName, UserPhoto.FileContent, UserPhoto.FileSize, FileID);
            if (R.Code < 0)
            {
                str = "同步员工头像失败！" + R.Summary + PublicFunction.Entity2Json(UserPhoto);
                msg = "员工头像同步失败！"+ R.Summary;
                result = Addlog("-100", str, msg, UserPhoto.UserID.ToString(), "UserID", UserPhoto.UserID);
                return result;
            }

            str = "同步员工头像成功！" + PublicFunction.Entity2Json(UserPhoto);
            result = Addlog("100", str, "员工头像同步成功", UserPhoto.UserID.ToString(), "UserID", UserPhoto.UserID);
            return result;
        }
       

        /// <summary>
        /// 保存附件
        /// </summary>
        /// <param name="FileName"></param>
        /// <param name="FileContent"></param>
        /// <param name="FileSize"></param>
        /// <param name="FileID"></param>
        /// <returns></returns>
        public ReturnCode SaveFile(string FileName, string FileContent, int FileSize, string FileID)
        {
            ReturnCode R = new ReturnCode();
            // savePath is the configured photo root. When it is empty, the physical path of the
            // web application is used instead, read through HttpContext.Current, so this branch
            // needs a current ASP.NET request.
            string savePath = FileUoload.GetUserPhotoPath;
            // Relative folder: the "upload/" prefix is used only when no photo path is configured
            // and ISOSS is false. "User/" and a year-month folder follow. Example: no configured
            // path and ISOSS false give upload/User/ followed by six digits for the year and month
            // and a slash.
            string ourl = (string.IsNullOrEmpty(FileUoload.GetUserPhotoPath) && !FileUoload.ISOSS ? "upload/" : string.Empty) + "User/" + DateTime.Now.ToString("yyyyMM/");
            string str_file_uri = string.IsNullOrEmpty(savePath) ? HttpContext.Current.Request.PhysicalApplicationPath : savePath;
            // This error is returned only when both the configured path and the application path
            // are empty.
            if (string.IsNullOrEmpty(str_file_uri))
            {
                R.Code = -100; R.Summary = "员工照片身份证等信息存放路径未设置!";
                return R;
            }
            string strPre = string.Empty;
            string strExt = string.Empty;
            // GetSuffix fills strPre and strExt from the bare file name, so any folder part in the
            // incoming name is dropped first.
            new FileUoload().GetSuffix(Path.GetFileName(FileName), ref strPre, ref strExt);
            // The stored name is the prefix, a 14-digit timestamp to the second, the literal "1",
            // then the extension. Example: prefix "a" and extension ".jpg" give "a" +
            // yyyyMMddHHmmss + "1.jpg", so uploads with the same name in different seconds get
            // different names.
            FileName = string.Format("{0}{1}{2}{3}", strPre, DateTime.Now.ToString("yyyyMMddHHmmss"), "1", strExt);
            // If Path.GetFileName would cut anything from the rebuilt name, a directory separator
            // came through the prefix or extension, and the save is refused.
            if (Path.GetFileName(FileName) != FileName)
            {
                R.Code = -100; R.Summary = "文件名无效!";
                return R;
            }
            string rpath = Path.Combine(ourl, FileName);
            // The year-month folder is created on the first upload of each month.
            if (!Directory.Exists(str_file_uri + ourl)) Directory.CreateDirectory(str_file_uri + ourl);
            //写入附件
            byte[] byteArray = Convert.FromBase64String(FileContent);
            // Content that is not valid base64 makes Convert.FromBase64String throw a
            // FormatException, which propagates to the caller. The full path is the root joined by
            // plain concatenation, so the root has to end with a separator.
            string file = str_file_uri + ourl + FileName;
            // FileMode.Append creates the file when it is missing and otherwise writes at its end.
            Stream stream2 = new FileStream(file, FileMode.Append);
            stream2.Write(byteArray, 0, byteArray.Length);
            stream2.Close();
            // The file row records the ID, the stored name, the configured root (empty when the
            // application path was used) and the relative URL. FileSize is the size reported by
            // the caller, not the decoded byte count.
            Hashtable ht = new Hashtable();
            ht.Add("FileID", FileID);
            ht.Add("FileName", FileName);
            ht.Add("SavePath", savePath);
            ht.Add("URL", ourl + FileName);
            ht.Add("DateTime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            ht.Add("FileSize", FileSize.ToString());

            // The code from SystemFile.Add is the method's result, so a failure to register the
            // file is reported even though the bytes are already on disk.
            R = new SystemFile().Add(ht);
            return R;
        }

        /// <summary>
        /// 获取员工信息
        /// </summary>
        /// <param name="UserInfo"></param>
        /// <returns></returns>
        public ResponseData GetUserInfo(UserInfoE UserInfo)
        {
            string sqlWhere = string.Empty;
            ResponseData R = new ResponseData();
            // At least one of name, ID number, mobile phone or account is required. Each is
            // normalised through CNullToStr before the emptiness test.
            if (string.IsNullOrEmpty(PublicFuction.CNullToStr(UserInfo.UserName)) && string.IsNullOrEmpty(PublicFuction.CNullToStr(UserInfo.IDCard))
                && string.IsNullOrEmpty(PublicFuction.CNullToStr(UserInfo.MobilePhone)) && string.IsNullOrEmpty(PublicFuction.CNullToStr(UserInfo.Account)))
            {
                R.NWErrMsg = "员工信息不能全部为空！";
                R.NWRespCode = "-100";
                return R;
            }   
            // The supplied filters are joined with AND, so every given value must match. Example:
            // a name plus a mobile number returns only users who have both.
            if (!string.IsNullOrEmpty(PublicFuction.CNullToStr(UserInfo.UserName)))
            {
                sqlWhere += " And A.UserName='" + SqlText(UserInfo.UserName) + "'";
            }
            if (!string.IsNullOrEmpty(PublicFuction.CNullToStr(UserInfo.IDCard)))
            {
                sqlWhere += " And A.PostTitle='" + SqlText(UserInfo.IDCard) + "'";
            }
            if (!string.IsNullOrEmpty(PublicFuction.CNullToStr(UserInfo.MobilePhone)))
            {
                sqlWhere += " And A.MobilePhone='" + SqlText(UserInfo.MobilePhone) + "'";
            }
            if (!string.IsNullOrEmpty(PublicFuction.CNullToStr(UserInfo.Account)))
            {
                sqlWhere += " And A.Account='" + SqlText(UserInfo.Account) + "'";
            }
            DataTable dtUser = new COSystemLib.Ado.SystemUsers().Query(sqlWhere);
            // No match gives -100 with no Record list at all.
            if (dtUser.Rows.Count == 0)
            {
                R.NWErrMsg = "员工不存在！";
                R.NWRespCode = "-100";
                return R;
            }
            R.NWErrMsg = "成功";
            R.NWRespCode = "100";
            R.Record = new List<object>();
            //在职状态（0离职  1在职）
            UserResponseEForMoreInfo userResponse;
            for (int i = 0; i < dtUser.Rows.Count; i++)
            {
                userResponse = new UserResponseEForMoreInfo();
                userResponse.UserID = PublicFuction.CNullToInt64(dtUser.Rows[i]["UserID"]);
                userResponse.UserName = PublicFuction.CNullToStr(dtUser.Rows[i]["UserName"]);
                userResponse.MobilePhone = PublicFuction.CNullToStr(dtUser.Rows[i]["MobilePhone"]);
                userResponse.DepartmentName = PublicFuction.CNullToStr(dtUser.Rows[i]["DepartmentName"]);
                // An IsDifficulty of 3 maps to Status 0 and every other value to 1. Example: 3
                // gives 0 and -1 gives 1.
                userResponse.Status = (PublicFuction.CNullToInt(dtUser.Rows[i]["IsDifficulty"]) == 3 ? 0 : 1);
                R.Record.Add(userResponse);
            }
            // RecordCount equals the number of matched rows, which can be more than one when the
            // filters are loose.
            R.RecordCount = dtUser.Rows.Count;
            return R;
        }

        /// <summary>
        /// 更新子女信息
        /// </summary>
        /// <param name="UserInfo"></param>
        /// <returns></returns>
        public ResponseData UpFamilyInfo(UserFamilyInfoE UserInfo)
        {
            string sqlWhere = string.Empty;
            string FamilyInfo = string.Empty;
            ResponseData R = new ResponseData();
            // Checks run in order: HISID, UserID, member name, relation. The first missing value
            // decides the error message.
            if (string.IsNullOrEmpty(PublicFuction.CNullToStr(UserInfo.HISID)))
            {
                R.NWErrMsg = "HIS标识不能为空！";
                R.NWRespCode = "-100";
                return R;
            }
            if (PublicFuction.CNullToInt64(UserInfo.UserID) == 0)
            {
                R.NWErrMsg = "员工ID不能为空！";
                R.NWRespCode = "-100";
                return R;
            }
            if (string.IsNullOrEmpty(PublicFuction.CNullToStr(UserInfo.MemberName)))
            {
                R.NWErrMsg = "家庭信息中的姓名不能为空！";
                R.NWRespCode = "-100";
                return R;
            }   
            if (string.IsNullOrEmpty(PublicFuction.CNullToStr(UserInfo.Relation)))
            {
                R.NWErrMsg = "家庭信息中的关系不能为空！";
                R.NWRespCode = "-100";
                return R;
            }

            // The UserID must belong to an existing user before any family row is saved.
            sqlWhere = " And A.UserID='" + UserInfo.UserID + "'";
            DataTable dtUser = new COSystemLib.Ado.SystemUsers().Query(sqlWhere);
            if (dtUser.Rows.Count == 0)
            {
                R.NWErrMsg = "员工ID不存在！";
                R.NWRespCode = "-100";
                return R;
            }

            // The relation text must match a RelationName exactly. The ID of the first match is
            // stored as RelationId alongside the text.
            sqlWhere = " And RelationName='" + SqlText(UserInfo.Relation) + "'";
            DataTable dtRelation = new FamilyInfo().RelationSet(sqlWhere);
            if (dtRelation.Rows.Count == 0)
            {
                R.NWErrMsg = "家庭信息中的关系不存在！";
                R.NWRespCode = "-100";
                return R;
            }
            
            // FamilyInfo.Save takes one serialised record: each field is written as Name∝value,
            // fields are separated by §, and the record ends with ζ. Example: member "A" for user
            // 5 starts "MemberName∝A§UserID∝5§Relation∝...".
            FamilyInfo = "MemberName∝" + UserInfo.MemberName + "§UserID∝" + UserInfo.UserID + "§Relation∝" + UserInfo.Relation + "§Age∝" + UserInfo.Age
                + "§WorkDep∝" + UserInfo.WorkDep + "§Phone∝" + UserInfo.Phone + "§Mobile∝" + UserInfo.Mobile
                + "§Addresss∝" + UserInfo.Addresss + "§ZipCode∝" + UserInfo.ZipCode + "§RelationId∝" + dtRelation.Rows[0]["ID"]
                +"§HISID∝" + UserInfo.HISID;

            // The birthday field is appended only when it converts to a non-empty date string, so
            // it can be missing from the record.
            if (PublicFuction.CDateToStr(UserInfo.Birthday) != "")
            {
                FamilyInfo += "§Birthday∝" + UserInfo.Birthday;
            }
            sqlWhere = " And A.HISID='" + SqlText(UserInfo.HISID) + "'";
            // HISID is the external key. When a family row already carries it, that row's ID is
            // appended to the record; otherwise the record has no ID field.
            DataTable dtHIS = new FamilyInfo().Query(sqlWhere);
            if(dtHIS.Rows.Count > 0)
            {
                FamilyInfo += "§ID∝" + dtHIS.Rows[0]["ID"];
            }
            FamilyInfo += "ζ";
            ReturnCode R1 = new FamilyInfo().Save(FamilyInfo);
            // Only code 100 counts as success, and any other code passes R1.Message back as the
            // error text.
            if(R1.Code != 100)
            {
                R.NWErrMsg = R1.Message;
                R.NWRespCode = "-100";
                return R;
            }
            R.NWErrMsg = "成功";
            R.NWRespCode = "100";
            return R;
        }
        /// <summary>
        /// 删除员工家庭信息
        /// </summary>
        /// <param name="UserInfo"></param>
        /// <returns></returns>
        public ResponseData DelFamilyInfo(UserFamilyInfoE UserInfo)
        {
            string sqlWhere = string.Empty;
            ResponseData R = new ResponseData();
            // Deletion needs only HISID. No user or relation check is made before DeleteForHIS
            // runs.
            if (string.IsNullOrEmpty(PublicFuction.CNullToStr(UserInfo.HISID)))
            {
                R.NWErrMsg = "HIS标识不能为空！";
                R.NWRespCode = "-100";
                return R;
            }
   
            // Any code other than 100 from DeleteForHIS is reported as -100 with its Message.
            ReturnCode R1 = new FamilyInfo().DeleteForHIS(UserInfo.HISID);
            if(R1.Code != 100)
            {
                R.NWErrMsg = R1.Message;
                R.NWRespCode = "-100";
                return R;
            }
            R.NWErrMsg = "成功";
            R.NWRespCode = "100";
            return R;
        }
        /// <summary>
        /// 获取员工考勤头像文件编号
        /// </summary>
        /// <param name="UserWorkCheck"></param>
        /// <returns></returns>
        public ResponseData GetUserWorkCheckFileID(UserWorkCheckE UserWorkCheck)
        {
            ResponseData result = new ResponseData();
            string str;
            string msg;
            //验证参数
            if (PublicFuction.CNullToInt64(UserWorkCheck.UserID) == 0)
            {
                // Checks run in order: UserID, then device ID. The log entries are keyed by the
                // UserID text under the type "UserID".
                str = "获取员工考勤头像失败，员工ID为空或者0！" + PublicFunction.Entity2Json(UserWorkCheck);
                msg = "员工ID为空或者0！";
                result = Addlog("-100", str, msg, UserWorkCheck.UserID.ToString(), "UserID", UserWorkCheck.UserID);
                return result;

            }
            if (string.IsNullOrEmpty(UserWorkCheck.DeviceID))
            {
                str = "获取员工考勤头像失败，设备识别码为空！" + PublicFunction.Entity2Json(UserWorkCheck);
                msg = "设备识别码为空！";
                result = Addlog("-100", str, msg, UserWorkCheck.UserID.ToString(), "UserID", UserWorkCheck.UserID);
                return result;
            }

            // The employee must exist before the user-file row is read.
            DataTable dtUser = new COSystemLib.Ado.SystemUsers().findUser(UserWorkCheck.UserID.ToString());
            if (dtUser == null || dtUser.Rows.Count == 0)
            {
                str = "获取员工考勤头像失败，员工不存在！" + PublicFunction.Entity2Json(UserWorkCheck);
                msg = "员工不存在！";
                result = Addlog("-100", str, msg, UserWorkCheck.UserID.ToString(), "UserID", UserWorkCheck.UserID);
                return result;
            }

            String sqlw = " AND A.UserID='" + UserWorkCheck.UserID + "'";
            // The user-file row holds the attendance file ID, device data, audit status and this
            // month's switch count.
            DataTable dtUserFile = new PhoneWorkCheck().QueryUserFile(sqlw);
            //每月考勤图片切换次数
            int MonthSwitchNum = PublicFuction.CNullToInt(new SystemParamValue().getParamValue("10401589", "1"));

            // MonthSwitchNum is the monthly allowance read from a parameter, and each returned
            // entry shows the allowance minus the switches already used. Example: an allowance of
            // 3 with 1 used gives 2. With no user-file row, Record is never filled, yet the
            // response still reports success.
            if (dtUserFile.Rows.Count > 0)
            {
                // The user-file row's FileID is preferred. FileUpdateTime starts at 1900-01-01 and
                // keeps that value whenever no file row is found.
                long FileID = PublicFuction.CNullToInt64(dtUserFile.Rows[0]["FileID"].ToString());
                DateTime FileUpdateTime = PublicFuction.CNullToDate("1900-01-01");
                if (FileID > 0)
                {
                    #region 查询fileID所对应的图片
                    // The date of the file row is taken as the photo's update time.
                    DataTable dtFile = new SystemFile().QueryDesc(" AND FileID=" + FileID);
                    if (dtFile.Rows.Count > 0)
                    {
                        FileUpdateTime = PublicFuction.CNullToDate(dtFile.Rows[0]["DateTime"].ToString());
                    }
                    else
                    {
                        // When the FileID has no file row, the profile PhotoID is used instead
                        // unless parameter "10401591" reads "1".
                        SystemParamValue sp = new SystemParamValue();
                        if (!sp.getParamValue("10401591", "2").Equals("1"))
                        {
                            FileID = PublicFuction.CNullToInt64(dtUserFile.Rows[0]["PhotoID"].ToString());
                            #region 兼容没有使用其他图片的人员 
                            DataTable dtFile2 = new SystemFile().QueryDesc(" AND FileID=" + FileID);
                            if (dtFile2.Rows.Count > 0)
                            {
                                FileUpdateTime = PublicFuction.CNullToDate(dtFile2.Rows[0]["DateTime"].ToString());
                            }
                            #endregion
                        }
                    }


                    #endregion
                }
                else
                {
                    // The same PhotoID fallback for a FileID of 0 or less. When the parameter
                    // reads "1", FileID stays as read, which here means 0 or less.
                    SystemParamValue sp = new SystemParamValue();
                    if (!sp.getParamValue("10401591", "2").Equals("1"))
                    {
                        FileID = PublicFuction.CNullToInt64(dtUserFile.Rows[0]["PhotoID"].ToString());
                        #region 兼容没有使用其他图片的人员 
                        DataTable dtFile2 = new SystemFile().QueryDesc(" AND FileID=" + FileID);
                        if (dtFile2.Rows.Count > 0)
                        {
                            FileUpdateTime = PublicFuction.CNullToDate(dtFile2.Rows[0]["DateTime"].ToString());
                        }
                        #endregion
                    }
                }

                // The caller's own entry always comes first in Record, ahead of any subordinates.
                var t = new List<object>();
                var userWorkCheck = new UserWorkCheckE();
                userWorkCheck.UserID = UserWorkCheck.UserID;
                userWorkCheck.UserName = dtUserFile.Rows[0]["UserName"].ToString();
                userWorkCheck.DeviceID = dtUserFile.Rows[0]["CurrentDeviceId"].ToString();
                userWorkCheck.DeviceInfo = dtUserFile.Rows[0]["CurrentDeviceInfo"].ToString();
                userWorkCheck.AuditStatus = dtUserFile.Rows[0]["AuditStatus"].ToString();
                userWorkCheck.MonthSwitchNum = MonthSwitchNum - PublicFuction.CNullToInt(dtUserFile.Rows[0]["MonthSwitchNum"].ToString());
                userWorkCheck.Approximation = PublicFuction.CNullToDec(dtUserFile.Rows[0]["Approximation"].ToString());

                userWorkCheck.FileID = FileID;
                userWorkCheck.FileUpdateTime = FileUpdateTime;
                t.Add(userWorkCheck);

                //如果是班组长，加上自己的班组人员
                sqlw = " AND E.DirectSupervisor='" + UserWorkCheck.UserID + "'";
                // Appends every user whose DirectSupervisor is the caller. Their FileID and
                // FileUpdateTime come straight from their own rows, without the PhotoID fallback
                // used for the caller.
                DataTable dtChildUserFile = new PhoneWorkCheck().QueryChildUserFile(sqlw);
                if (dtChildUserFile.Rows.Count > 0)
                {
                    for (int i = 0; i < dtChildUserFile.Rows.Count; i++)
                    {
                        var _userWorkCheck = new UserWorkCheckE();
                        _userWorkCheck.UserID = PublicFuction.CNullToInt64(dtChildUserFile.Rows[i]["UserID"].ToString());
                        _userWorkCheck.UserName = dtChildUserFile.Rows[i]["UserName"].ToString();
                        _userWorkCheck.DeviceID = dtChildUserFile.Rows[i]["CurrentDeviceId"].ToString();
                        _userWorkCheck.DeviceInfo = dtChildUserFile.Rows[i]["CurrentDeviceInfo"].ToString();
                        _userWorkCheck.AuditStatus = dtChildUserFile.Rows[i]["AuditStatus"].ToString();
                        _userWorkCheck.MonthSwitchNum = MonthSwitchNum - PublicFuction.CNullToInt(dtChildUserFile.Rows[i]["MonthSwitchNum"].ToString());
                        _userWorkCheck.Approximation = PublicFuction.CNullToDec(dtChildUserFile.Rows[i]["Approximation"].ToString());
                        _userWorkCheck.FileID = PublicFuction.CNullToInt64(dtChildUserFile.Rows[i]["FileID"].ToString());
                        _userWorkCheck.FileUpdateTime = PublicFuction.CNullToDate(dtChildUserFile.Rows[i]["FileUpdateTime"].ToString());
                        t.Add(_userWorkCheck);
                    }
                }

                result.Record = t;
                // RecordCount is set to 1 whatever the number of entries in Record.
                result.RecordCount = 1;
            }

            // The success code here is "0000", unlike the "100" of the sync methods, and it is
            // also returned when no user-file row existed.
            result.NWErrMsg = "获取成功";
            result.NWRespCode = "0000";
            return result;
        }

        /// <summary>
        /// 获取员工考勤小组权限
        /// </summary>
        /// <param name="UserTeamWorkCheckRight">员工id</param>
        /// <returns></returns>
        public ResponseData GetUserTeamWorkCheckRight(UserTeamWorkCheckRightE UserTeamWorkCheckRight)
        {
            // When parameter "10401591" reads "1", the right is granted only to users whose
            // SpecialFunction contains ",1027," with both commas. Example: ",5,1027,9," gives 1,
            // while a bare "1027" gives 0. With any other parameter value, everyone gets 1.
            if (new SystemParamValue().getParamValue("10401591", "1") == "1")
            {
                // Starts at 0, so a user row that is missing leaves the right at 0.
                UserTeamWorkCheckRight.Right = 0;

                DataTable dtUser = new COSystemLib.Ado.SystemUsers().findUser(UserTeamWorkCheckRight.UserID.ToString());
                if (dtUser.Rows.Count > 0)
                {
                    string SpecialFunction = dtUser.Rows[0]["SpecialFunction"].ToString();
                    if (SpecialFunction.IndexOf(",1027,") >= 0)
                    {
                        UserTeamWorkCheckRight.Right = 1;
                    }
                }
            }
            else
            {
                UserTeamWorkCheckRight.Right = 1;
            }
            
            

            // The request object itself is returned, with Right filled in, under code "0" and an
            // empty message.
            ResponseData result = new ResponseData();
            result.NWRespCode = "0";
            result.NWErrMsg = "";
            result.Record = new List<object>();
            result.Record.Add(UserTeamWorkCheckRight);
            result.RecordCount = 1;
            return result;
        }

        /// <summary>
        /// 获取员工下属人员及考勤头像文件编号
        /// </summary>
        /// <param name="UserWorkCheck"></param>
        /// <returns></returns>
        public ResponseData GetUserSubordinates(UserWorkCheckE UserWorkCheck)
        {
            ResponseData result = new ResponseData();
            string str;
            string msg;
            //验证参数
            if (PublicFuction.CNullToInt64(UserWorkCheck.UserID) == 0)
            {
                // Only the UserID is required here; unlike GetUserWorkCheckFileID, no device ID is
                // asked for.
                str = "获取员工下属失败，员工ID为空或者0！" + PublicFunction.Entity2Json(UserWorkCheck);
                msg = "员工ID为空或者0！";
                result = Addlog("-100", str, msg, UserWorkCheck.UserID.ToString(), "UserID", UserWorkCheck.UserID);
                return result;
            }

            DataTable dtUser = new COSystemLib.Ado.SystemUsers().findUser(UserWorkCheck.UserID.ToString());
            if (dtUser == null || dtUser.Rows.Count == 0)
            {
                str = "获取员工下属失败，员工不存在！" + PublicFunction.Entity2Json(UserWorkCheck);
                msg = "员工不存在！";
                result = Addlog("-100", str, msg, UserWorkCheck.UserID.ToString(), "UserID", UserWorkCheck.UserID);
                return result;
            }

            // QueryChildUserInfo receives its filters as a Hashtable. CheckDate is included only
            // when the request supplies one.
            Hashtable ht = new Hashtable();
            ht.Add("UserID", UserWorkCheck.UserID);
            if (UserWorkCheck.CheckDate != null)
            {
                ht.Add("CheckDate", UserWorkCheck.CheckDate);
            }
            
            DataTable dtChildUserFile = new PhoneWorkCheck().QueryChildUserInfo(ht);

            var t = new List<object>();

            //如果是班组长，加上自己的班组人员
            if (dtChildUserFile.Rows.Count > 0)
            {
                for (int i = 0; i < dtChildUserFile.Rows.Count; i++)
                {
                    var _userWorkCheck = new UserWorkCheckE();
                    _userWorkCheck.UserID = PublicFuction.CNullToInt64(dtChildUserFile.Rows[i]["UserID"].ToString());
                    _userWorkCheck.UserName = dtChildUserFile.Rows[i]["UserName"].ToString();
                    _userWorkCheck.DeviceID = dtChildUserFile.Rows[i]["CurrentDeviceId"].ToString();
                    _userWorkCheck.DeviceInfo = dtChildUserFile.Rows[i]["CurrentDeviceInfo"].ToString();
                    _userWorkCheck.AuditStatus = dtChildUserFile.Rows[i]["AuditStatus"].ToString();
                    _userWorkCheck.Approximation = PublicFuction.CNullToDec(dtChildUserFile.Rows[i]["Approximation"].ToString());
                    _userWorkCheck.FileID = PublicFuction.CNullToInt64(dtChildUserFile.Rows[i]["FileID"].ToString());
                    _userWorkCheck.FileUpdateTime = PublicFuction.CNullToDate(dtChildUserFile.Rows[i]["FileUpdateTime"].ToString());
                    _userWorkCheck.DepartmentName = dtChildUserFile.Rows[i]["DepartmentName"].ToString();
                    _userWorkCheck.AncestorName = dtChildUserFile.Rows[i]["AncestorName"].ToString();
                    _userWorkCheck.Account = dtChildUserFile.Rows[i]["Account"].ToString();
                    _userWorkCheck.WorkRecord = dtChildUserFile.Rows[i]["WorkRecord"].ToString();
                    _userWorkCheck.RealRecord = dtChildUserFile.Rows[i]["RealRecord"].ToString();
                    // PhotoUrl is set only for a positive FileID and is a relative page path
                    // carrying the file ID as a query value.
                    if (PublicFuction.CNullToInt64(dtChildUserFile.Rows[i]["FileID"].ToString()) > 0)
                    {
                        _userWorkCheck.PhotoUrl = "OfficeManagement/SystemManager/system/imgShow.aspx?fileID=" + dtChildUserFile.Rows[i]["FileID"].ToString();
                    }
                    t.Add(_userWorkCheck);
                }
            }
            result.Record = t;
            // RecordCount is 1 and the code is "0000" even when the list is empty.
            result.RecordCount = 1;
            result.NWErrMsg = "获取成功";
            result.NWRespCode = "0000";
            return result;
        }

        /// <summary>
        /// 获取员工薪资级别
        /// </summary>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public ResponseData GetUserSalaryLevel(long UserID)
        {
            // A UserID of 0 returns "-1000" at once without querying.
            if (PublicFuction.CNullToInt64(UserID) == 0)
            {
                return new ResponseData() { NWRespCode = "-1000", NWErrMsg = "获取员工薪资级别失败，员工ID为空！" };
            }

            // The UserID is placed in the filter without quotes, as a number.
            DataTable dt = new COSystemLib.Ado.SystemUsers().Query(" And A.UserID=" + UserID);
            if (dt != null && dt.Rows.Count > 0)
            {
                var result = new ResponseData() { NWRespCode = "1000", Record = new List<object>() };
                // Each matched row becomes a dictionary holding the SalaryLevel value and its
                // display name, under success code "1000".
                foreach (var item in dt.Rows)
                {
                    var data = new Dictionary<string, string>();
                    data.Add("SalaryLevel", ((DataRow)item)["SalaryLevel"].ToString());
                    data.Add("SalaryLevelName", ((DataRow)item)["SalaryLevelName"].ToString());
                    result.Record.Add(data);
                }
                return result;
            }
            return new ResponseData() { NWRespCode = "-1000", NWErrMsg = "获取员工薪资级别失败，员工不存在！" };
        }


        /// <summary>
        /// 员工信息获取接口(暂时仅集团环保)
        /// 可按部门及更新时间筛选
        /// </summary>
        /// <param name="UserInfo"></param>
        /// <returns></returns>
        public ResponseData GetUserInfoForHT(UserInfoEForHT UserInfo)
        {
            string sqlWhere = string.Empty;
            ResponseData R = new ResponseData();

            // Both filters are optional. With neither supplied, every row from QueryRegisterDetail
            // is returned.
            if (!string.IsNullOrEmpty(PublicFuction.CNullToStr(UserInfo.DepartmentID)))
            {
                sqlWhere += " And A.DepartmentID='" + SqlText(UserInfo.DepartmentID) + "'";
            }
            if (!string.IsNullOrEmpty(PublicFuction.CNullToStr(UserInfo.UpdateTime)))
            {
                // datediff(MINUTE, LastUpdateDateTime, UpdateTime) is negative only when the row
                // changed in a later minute than UpdateTime. Example: UpdateTime 10:00 and a
                // change at 10:05 give -5, so the row is included, while a change at 10:00:30
                // gives 0 and is left out.
                sqlWhere += " And datediff(MINUTE,A.LastUpdateDateTime,'" + SqlText(UserInfo.UpdateTime) + "')<0";
            }
            DataTable dtUser = new COSystemLib.Ado.SystemUsers().QueryRegisterDetail(sqlWhere);
            R.NWErrMsg = "成功";
            R.NWRespCode = "100";
            R.Record = new List<object>();
            UserResponseEForHT userResponse;
            for (int i = 0; i < dtUser.Rows.Count; i++)
            {
                userResponse = new UserResponseEForHT();
                // UserID is returned as a string here, while DepartmentID is returned as a number.
                userResponse.UserID = PublicFuction.CNullToStr(dtUser.Rows[i]["UserID"]);
                userResponse.UserName = PublicFuction.CNullToStr(dtUser.Rows[i]["UserName"]);
                userResponse.DepartmentName = PublicFuction.CNullToStr(dtUser.Rows[i]["DepartmentName"]);
                userResponse.DepartmentID = PublicFuction.CNullToInt64(dtUser.Rows[i]["DepartmentID"]);
                userResponse.DirectSupervisorName = PublicFuction.CNullToStr(dtUser.Rows[i]["DirectSupervisorName"]);
                userResponse.Email = PublicFuction.CNullToStr(dtUser.Rows[i]["Email"]);
                userResponse.GradeLevelName = PublicFuction.CNullToStr(dtUser.Rows[i]["GradeLevelName"]);
                userResponse.BelongSystemName = PublicFuction.CNullToStr(dtUser.Rows[i]["BelongSystemName"]);
                userResponse.PostStateName = PublicFuction.CNullToStr(dtUser.Rows[i]["PostStateName"]);
                userResponse.WorkAddress = PublicFuction.CNullToStr(dtUser.Rows[i]["WorkAddress"]);
                userResponse.NationName = PublicFuction.CNullToStr(dtUser.Rows[i]["NationName"]);
                userResponse.BusinessLevelName = PublicFuction.CNullToStr(dtUser.Rows[i]["BusinessLevelName"]);
                userResponse.PostRankName = PublicFuction.CNullToStr(dtUser.Rows[i]["PostRankName"]);
                userResponse.MainDepartmentName = PublicFuction.CNullToStr(dtUser.Rows[i]["MainDepartmentName"]);
                userResponse.IDTypeName = PublicFuction.CNullToStr(dtUser.Rows[i]["IDTypeName"]);
                userResponse.PostTitle = PublicFuction.CNullToStr(dtUser.Rows[i]["PostTitle"]);
                // The response's Sex field gets the display name, SexName, rather than the stored
                // value.
                userResponse.Sex = PublicFuction.CNullToStr(dtUser.Rows[i]["SexName"]);
                userResponse.UserType = PublicFuction.CNullToStr(dtUser.Rows[i]["UserTypeName"]);
                userResponse.WorkDate = PublicFuction.CNullToStr(dtUser.Rows[i]["WorkDate"]);
                userResponse.BeginWorkDate = PublicFuction.CNullToStr(dtUser.Rows[i]["BeginWorkDate"]);
                userResponse.Birthday = PublicFuction.CNullToStr(dtUser.Rows[i]["Birthday"]);
                userResponse.Business = PublicFuction.CNullToStr(dtUser.Rows[i]["BusinessName"]);
                userResponse.CertificateName = PublicFuction.CNullToStr(dtUser.Rows[i]["CertificateName"]);
                userResponse.Children = PublicFuction.CNullToStr(dtUser.Rows[i]["Children"]);
                userResponse.Homeplace = PublicFuction.CNullToStr(dtUser.Rows[i]["Homeplace"]);
                userResponse.MobilePhone = PublicFuction.CNullToStr(dtUser.Rows[i]["MobilePhone"]);
                userResponse.postType = PublicFuction.CNullToStr(dtUser.Rows[i]["PostTypeName"]);
                userResponse.post = PublicFuction.CNullToStr(dtUser.Rows[i]["PostName"]);
                R.Record.Add(userResponse);
            }
            R.RecordCount = dtUser.Rows.Count;
            return R;
        }

        /// <summary>
        /// 部门获取接口(暂时仅集团环保)
        /// 未传父部门时返回第一层部门，否则返回父部门的下级部门
        /// </summary>
        /// <param name="UserInfo">DepartmentID表示父部门</param>
        /// <returns></returns>
        public ResponseData GetDepartmentInfoForHT(UserInfoEForHT UserInfo)
        {
            string sqlWhere = string.Empty;
            ResponseData R = new ResponseData();

            // Without a DepartmentID the top-layer departments (Layer 1) are returned. With one,
            // only the direct children of that parent are returned, not deeper levels.
            if (string.IsNullOrEmpty(PublicFuction.CNullToStr(UserInfo.DepartmentID)))
            {
                sqlWhere += " And A.Layer=1";
            }
            else
            {
                sqlWhere += " And A.FatherDepartmentID='" + SqlText(UserInfo.DepartmentID) + "'";
            }
            DataTable dtDepartment = new SystemDepartment().Query(sqlWhere);
            R.NWErrMsg = "成功";
            R.NWRespCode = "100";
            R.Record = new List<object>();

            DepartmentResponseEForHT userResponse;
            for (int i = 0; i < dtDepartment.Rows.Count; i++)
            {
                userResponse = new DepartmentResponseEForHT();
                userResponse.DepartmentID = PublicFuction.CNullToInt64(dtDepartment.Rows[i]["DepartmentID"]);
                userResponse.DepartmentName = PublicFuction.CNullToStr(dtDepartment.Rows[i]["DepartmentName"]);
                userResponse.FatherDepartmentID = PublicFuction.CNullToInt64(dtDepartment.Rows[i]["FatherDepartmentID"]);
                // The response's Code is taken from the CW_Code column, not from DepartmentCode.
                userResponse.Code = PublicFuction.CNullToStr(dtDepartment.Rows[i]["CW_Code"]);
                userResponse.OrderID = PublicFuction.CNullToInt64(dtDepartment.Rows[i]["OrderID"]);
                userResponse.UpdateTime = PublicFuction.CNullToStr(dtDepartment.Rows[i]["UpdateTime"]);
                userResponse.Status = PublicFuction.CNullToInt(dtDepartment.Rows[i]["Status"]);
                R.Record.Add(userResponse);
            }
            R.RecordCount = dtDepartment.Rows.Count;
            return R;
        }

        /// <summary>
        /// 转义SQL条件中的字符串值
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string SqlText(object value)
        {
            // Doubles every single quote so the value can sit between quotes in a SQL condition,
            // and turns null into an empty string. Example: it's becomes it''s. The callers always
            // wrap the result in quotes themselves.
            return value == null ? string.Empty : value.ToString().Replace("'", "''");
        }

    }
}
