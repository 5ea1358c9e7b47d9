/*
 * Handles four inbound employee-lifecycle sync requests: hire, confirmation after probation,
 * position change and leave. Each Sync method first validates the incoming entity and maps its
 * external IDs for department, group, post, position, grade and salary level to local values, then
 * writes or edits a history record through HumanResourceLib's ChangeDetail. It copies the new
 * values onto the employee row through SystemUsers.upInfo only once the effective date has
 * arrived, or when the record it edits was already executed. The IsDifficulty column of the
 * employee row drives every branch: hire sets it to 1, confirmation to 2 and leave to 3. Every
 * value the Sync methods return comes from Addlog, which logs the outcome and wraps it in a
 * ResponseData.
 */
using System;
using System.Collections.Generic;
using System.Text;

using COSystemLib.Ado;
using COSystemLib.Base;
using System.Collections;
using System.Data;
using SydeBex.Entity.HR.HumanInfo;
using AlipaySDKNet.Util;
using HumanResourceLib.HumanInfo;

namespace SydeBex.HR.HumanInfo
{
    /// <summary>
    /// Holds no fields, so nothing carries over between calls; each method creates fresh library
    /// objects (SystemUsers, SystemDepartment, ChangeDetail and so on) for every query or write.
    /// </summary>
    public class ChangeDetail
    {
        public ChangeDetail()
        {
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal, for example
        /// O'Neil becomes O''Neil; null comes back as an empty string. Only the department and
        /// company filters in the confirmation and change paths use it.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

        //同步记录写入方法
        public ResponseData Addlog(string code, string Summary, string NWErrMsg, string BusinessID,string TypeName,string Account)
        {
            // Writes the sync log entry before building the reply. The Record list always holds
            // exactly one JoinResponseE carrying Account. Callers leave Account empty on every
            // failure and fill it from the employee row only just before the success call.
            ResponseData rd = new ResponseData();
            HumanResourceLib.HumanInfo.SystemEHRLog syslog = new HumanResourceLib.HumanInfo.SystemEHRLog();
            // The second argument is a fixed code shared by every sync log entry. BusinessID and
            // TypeName carry the employee ID and the literal "UserID", so each entry is keyed to
            // one employee.
            syslog.add(Summary, "10400510", BusinessID, TypeName);
            //返回结果
            rd.NWRespCode = code;
            // NWRespCode is set from code just above. Across this class, callers pass "100" only
            // for success and "-100" for every failure, so a client can branch on that string
            // alone. NWErrMsg is the short message meant for the reply.
            rd.NWErrMsg = NWErrMsg;
            rd.Record = new List<object>();
            JoinResponseE jre = new JoinResponseE();
            jre.Account = Account;
            rd.Record.Add(jre);
            return rd;
        }

        //入职

        /// <summary>
        /// 同步员工入职：员工须已由员工信息同步建立且未在职（IsDifficulty -1 或 3）；写入入职记录（TypeID 1），
        /// 入职日期已到时员工转为试用（IsDifficulty 1），其部门、族群、岗位、职位、职级、薪酬档级取入职信息。
        /// </summary>
        public ResponseData SyncUserJoin(UserJoinE UserJoin)
        {
            // Stays empty until the final success call, so every failure reply carries an empty
            // account.
            string Account = "";
            // UserID is converted with CNullToInt64, so null and 0 are both rejected. JoinDate
            // equal to DateTime.MinValue means the date was never set. All four checks share one
            // message.
            if (PublicFuction.CNullToInt64(UserJoin.UserID) == 0 || string.IsNullOrEmpty(UserJoin.UserCode) || string.IsNullOrEmpty(UserJoin.UserName) || UserJoin.JoinDate == DateTime.MinValue)
            {
                return Addlog("-100", "同步员工入职信息失败，员工ID、工号、姓名和入职日期不能为空！" + PublicFunction.Entity2Json(UserJoin), "入职失败,员工ID、工号、姓名和入职日期不能为空！", UserJoin.UserID.ToString(), "UserID", Account);
            }
            ParameterList pl = new ParameterList();
            // Unlike the other Sync methods, this lookup binds UserID as a BigInt parameter
            // instead of concatenating it into the filter text.
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, UserJoin.UserID);
            DataTable dtUser = new SystemUsers().Query(" And A.UserID=@UserID", pl);
            if (dtUser == null || dtUser.Rows.Count == 0)
            {
                return Addlog("-100", "同步员工入职信息失败，员工不存在！" + PublicFunction.Entity2Json(UserJoin), "入职失败,员工不存在！", UserJoin.UserID.ToString(), "UserID", Account);
            }
            // Hire is allowed only from IsDifficulty -1 or 3. A value of 1 or 2 (probation or
            // confirmed) is rejected as already employed. The raw status is also passed to add1 as
            // the previous status.
            string UserStatus = dtUser.Rows[0]["IsDifficulty"].ToString();
            if (UserStatus != "-1" && UserStatus != "3")
            {
                return Addlog("-100", "同步员工入职信息失败，员工已经在职！" + PublicFunction.Entity2Json(UserJoin), "入职失败,员工已经在职！", UserJoin.UserID.ToString(), "UserID", Account);
            }
            // The department is optional. Without a DepartmentCode the entity's own DepartmentID,
            // possibly empty, flows on unchanged.
            if (!string.IsNullOrEmpty(UserJoin.DepartmentCode))
            {
                ParameterList dpl = new ParameterList();
                dpl.addParameter("@DepartmentCode", SqlDbType.VarChar, 0, UserJoin.DepartmentCode);
                dpl.addParameter("@CompanyCode", SqlDbType.VarChar, 0, UserJoin.CompanyCode);
                // With a CompanyCode, the D2 clause also requires the department to sit under that
                // company. Without one, any department with that code matches and the first row
                // wins.
                DataTable dt = new SystemDepartment().Query(" AND A.DepartmentCode=@DepartmentCode" + (string.IsNullOrEmpty(UserJoin.CompanyCode) ? "" : " AND D2.DepartmentCode=@CompanyCode"), dpl);
                if (dt.Rows.Count == 0)
                {
                    return Addlog("-100", "同步员工入职信息失败，部门不存在！" + PublicFunction.Entity2Json(UserJoin), "入职失败,部门不存在！", UserJoin.UserID.ToString(), "UserID", Account);
                }
                // Overwrites any DepartmentID the caller sent with the local ID found by code.
                UserJoin.DepartmentID = dt.Rows[0]["DepartmentID"].ToString();
            }
            // 族群、岗位、职位、职级、薪酬档级：以三方ID取本系统的参数值
            string[,] kinds = { { "1040051160", "族群" }, { "30", "岗位" }, { "10400501", "职位" }, { "1040051170", "职级" }, { "27", "薪酬档级" } };
            // The ids, names and kinds arrays are parallel by index: 0 group, 1 post, 2 position,
            // 3 grade, 4 salary level. Reordering any one of them pairs an ID with the wrong
            // lookup code and the wrong error label.
            long[] ids = { UserJoin.GroupsTypeID, UserJoin.PostID, UserJoin.BusinessID, UserJoin.GradeLevelID, UserJoin.SalaryLevelID };
            string[] names = { UserJoin.GroupsTypeName, UserJoin.PostName, UserJoin.BusinessName, UserJoin.GradeLevelName, UserJoin.SalaryLevelName };
            // Entries stay null for every skipped ID. The ?? assignments below then keep the value
            // already on the entity instead of blanking it.
            string[] values = new string[5];
            for (int i = 0; i < 5; i++)
            {
                // An ID of zero or below means "not supplied" and skips the lookup entirely, so no
                // error is raised for it.
                if (ids[i] <= 0) continue;
                // The lookup uses the kind code, the external name and the external ID together.
                // For example, i = 1 searches with the post code, PostName and PostID.
                DataTable dt = new SystemParamValue().QueryByEHRID(kinds[i, 0], names[i], ids[i].ToString());
                if (dt.Rows.Count == 0)
                {
                    // The label comes from the same row of kinds, so a failed lookup at i = 3
                    // replies with the grade label followed by "不存在". The first failure ends the
                    // whole hire.
                    return Addlog("-100", "同步员工入职信息失败，" + kinds[i, 1] + "不存在！" + PublicFunction.Entity2Json(UserJoin), "入职失败," + kinds[i, 1] + "不存在！", UserJoin.UserID.ToString(), "UserID", Account);
                }
                // Only the first matching row's ParamValue is used.
                values[i] = dt.Rows[0]["ParamValue"].ToString();
            }
            UserJoin.GroupsType = values[0] ?? UserJoin.GroupsType;
            UserJoin.Post = values[1] ?? UserJoin.Post;
            UserJoin.Business = values[2] ?? UserJoin.Business;
            UserJoin.GradeLevel = values[3] ?? UserJoin.GradeLevel;
            UserJoin.SalaryLevel = values[4] ?? UserJoin.SalaryLevel;
            // Formatted once and reused for the history record, the operation log and the
            // effective-date test below. Any time of day in JoinDate is dropped.
            string JoinDate = UserJoin.JoinDate.ToString("yyyy-MM-dd");
            // Type "1" marks a hire record. The old department, post, position, salary level,
            // grade and BusinessLevel come from the employee row as read before any update. The
            // new values come from the mapped entity. UserStatus is passed as the status before
            // the hire, and the static SystemUsers.UserID is passed as well.
            int code = new HumanResourceLib.HumanInfo.ChangeDetail().add1("1", UserJoin.UserName + "入职", UserJoin.UserID.ToString(), dtUser.Rows[0]["DepartmentID"].ToString(), dtUser.Rows[0]["Post"].ToString(),
                dtUser.Rows[0]["Business"].ToString(), dtUser.Rows[0]["SalaryLevel"].ToString(), UserJoin.DepartmentID, UserJoin.Post, UserJoin.Business, UserJoin.SalaryLevel,
                UserJoin.Remark, UserStatus, null, JoinDate, SystemUsers.UserID.ToString(), dtUser.Rows[0]["GradeLevel"].ToString(), UserJoin.GradeLevel, dtUser.Rows[0]["BusinessLevel"].ToString(), null);
            // Only a negative code from add1 counts as failure; zero and positive codes continue.
            if (code < 0)
            {
                return Addlog("-100", "同步员工入职信息失败！" + PublicFunction.Entity2Json(UserJoin), "入职失败,入职记录保存失败！", UserJoin.UserID.ToString(), "UserID", Account);
            }
            // The operation log is written as soon as the record exists, whether or not the join
            // date has arrived yet.
            new SystemOperationLog().add("员工" + UserJoin.UserName + "入职,入职日期:" + JoinDate + ".", "1040051056", "UserID", UserJoin.UserID);
            // JoinDate is parsed back from its yyyy-MM-dd text, so it sits at midnight. A join
            // date of today therefore counts as arrived and updates the row now. A future date
            // stores only the history record.
            if (PublicFuction.CStrToDate(JoinDate) <= DateTime.Now)
            {
                Hashtable userHT = new Hashtable();
                // IsDifficulty 1 moves the employee to probation, and WorkDate records the join
                // date on the row itself.
                userHT.Add("IsDifficulty", "1");
                userHT.Add("WorkDate", JoinDate);
                // The columns and given arrays are parallel by index. Empty or null values are
                // left out of the hashtable, so upInfo receives only the columns the hire actually
                // supplies.
                string[] columns = { "DepartmentID", "GroupsType", "Post", "Business", "GradeLevel", "SalaryLevel", "DetailPostName" };
                string[] given = { UserJoin.DepartmentID, UserJoin.GroupsType, UserJoin.Post, UserJoin.Business, UserJoin.GradeLevel, UserJoin.SalaryLevel, UserJoin.DetailPostName };
                for (int i = 0; i < columns.Length; i++)
                {
                    if (!string.IsNullOrEmpty(given[i])) userHT.Add(columns[i], given[i]);
                }
                // By this point the history record and operation log are already written. A
                // failure here returns -100 without touching them.
                if (new SystemUsers().upInfo(userHT, UserJoin.UserID.ToString()) < 0)
                {
                    return Addlog("-100", "同步员工入职信息失败！" + PublicFunction.Entity2Json(UserJoin), "入职失败,员工信息保存失败！", UserJoin.UserID.ToString(), "UserID", Account);
                }
            }
            // Read from the row fetched at the start, so it reflects the account before this
            // update.
            Account = dtUser.Rows[0]["Account"].ToString();
            return Addlog("100", "同步员工入职信息成功！" + PublicFunction.Entity2Json(UserJoin), "同步员工入职信息成功", UserJoin.UserID.ToString(), "UserID", Account);
        }

        //转正

        public ResponseData SyncUserZhuanzheng(UserZhuangZE UserZhuangZ)
        {
            // The default reply is replaced on every return path by the result of Addlog.
            ResponseData rd = new ResponseData();
            string Account = "";
            #region 验证数据
            //用户
            if (PublicFuction.CNullToInt64(UserZhuangZ.UserID) == 0)
            {
                // Each validation failure builds two texts: Summary, which appends the entity
                // serialized as JSON, goes into the sync log, and NWErrMsg goes back to the
                // caller.
                string Summary = "同步员工转正信息失败，员工ID为空或者0！" + PublicFunction.Entity2Json(UserZhuangZ);
                string NWErrMsg = "转正失败,员工ID为空或者0！";
                rd = Addlog("-100", Summary, NWErrMsg, UserZhuangZ.UserID.ToString(), "UserID", Account);
                return rd;
            }

            // Null and empty work numbers are both rejected.
            if (string.IsNullOrEmpty(UserZhuangZ.UserCode))
            {
                string Summary = "同步员工转正信息失败，员工工号不能为空！" + PublicFunction.Entity2Json(UserZhuangZ);
                string NWErrMsg = "转正失败,员工工号不能为空！";
                rd = Addlog("-100", Summary, NWErrMsg, UserZhuangZ.UserID.ToString(), "UserID", Account);
                return rd;
            }

            if (string.IsNullOrEmpty(UserZhuangZ.UserName))
            {
                string Summary = "同步员工转正信息失败，员工姓名不能为空！" + PublicFunction.Entity2Json(UserZhuangZ);
                string NWErrMsg = "转正失败,员工姓名不能为空！";
                rd = Addlog("-100", Summary, NWErrMsg, UserZhuangZ.UserID.ToString(), "UserID", Account);
                return rd;
            }
            if (string.IsNullOrEmpty(UserZhuangZ.BeginWorkDate.ToString()))
            {
                string Summary = "同步员工转正信息失败，转正日期不能为空！" + PublicFunction.Entity2Json(UserZhuangZ);
                string NWErrMsg = "转正失败,转正日期不能为空！";
                rd = Addlog("-100", Summary, NWErrMsg, UserZhuangZ.UserID.ToString(), "UserID", Account);
                return rd;
            }
            // The filter here is built as text, not as a parameter list as in SyncUserJoin. The
            // result is read for status, current placement and display names throughout the
            // method.
            DataTable dtUser = new SystemUsers().Query(" And A.UserID='" + UserZhuangZ.UserID.ToString() + "'");
            if (dtUser == null || dtUser.Rows.Count == 0)
            {
                string Summary = "同步员工转正信息失败，员工不存在！" + PublicFunction.Entity2Json(UserZhuangZ);
                string NWErrMsg = "转正失败,员工不存在！";
                rd = Addlog("-100", Summary, NWErrMsg, UserZhuangZ.UserID.ToString(), "UserID", Account);
                return rd;
            }
            #region 查询是否有新增公司相关字段
            // A company is looked up in the department table by its code, and by its name as well
            // unless CompanyName is exactly "". A null name still adds the name clause, which
            // EscapeSql turns into an empty literal.
            if (!string.IsNullOrEmpty(UserZhuangZ.CompanyCode))
            {
                DataTable dt = new DataTable();
                string WhereCondition = " AND A.DepartmentCode='" + EscapeSql(UserZhuangZ.CompanyCode) + "'";
                if (UserZhuangZ.CompanyName != "")
                    WhereCondition += " AND A.DepartmentName='" + EscapeSql(UserZhuangZ.CompanyName) + "'";
                dt = new SystemDepartment().Query(WhereCondition);
                if (dt.Rows.Count == 0)
                {
                    string Summary = "同步员工转正信息失败，公司不存在！" + PublicFunction.Entity2Json(UserZhuangZ);
                    string NWErrMsg = "转正失败,公司不存在！";
                    rd = Addlog("-100", Summary, NWErrMsg, UserZhuangZ.UserID.ToString(), "UserID", Account);

                    return rd;
                }
                // CompanyID comes from the matched row. A department lookup below overwrites it
                // when a DepartmentCode is also given.
                UserZhuangZ.CompanyID = dt.Rows[0]["CompanyID"].ToString();
            }
            #endregion

            #region 查询是否有新增部门相关字段
            // The department name narrows the match only when it is non-empty. Both DepartmentID
            // and CompanyID are taken from the first matching row.
            if (!string.IsNullOrEmpty(UserZhuangZ.DepartmentCode))
            {
                DataTable dt = new DataTable();
                string WhereCondition = " AND A.DepartmentCode='" + EscapeSql(UserZhuangZ.DepartmentCode) + "'";
                if (!string.IsNullOrEmpty(UserZhuangZ.DepartmentName))
                    WhereCondition += " AND A.DepartmentName='" + EscapeSql(UserZhuangZ.DepartmentName) + "'";
                dt = new SystemDepartment().Query(WhereCondition);
                if (dt == null || dt.Rows.Count == 0)
                {
                    string Summary = "同步员工转正信息失败，部门不存在！" + PublicFunction.Entity2Json(UserZhuangZ);
                    string NWErrMsg = "转正失败,部门不存在！";
                    rd = Addlog("-100", Summary, NWErrMsg, UserZhuangZ.UserID.ToString(), "UserID", Account);
                    return rd;
                }
                UserZhuangZ.DepartmentID = dt.Rows[0]["DepartmentID"].ToString();
                // This replaces the CompanyID set from the company lookup, so when both codes are
                // given the department's own CompanyID is the one kept.
                UserZhuangZ.CompanyID = dt.Rows[0]["CompanyID"].ToString();
            }
            #endregion

            #region 验证公司下是否存在该部门
            // Runs only when both codes are present and checks, through the D2 alias, that the
            // department belongs to that company. Each code was already shown to exist on its own
            // above.
            if (!string.IsNullOrEmpty(UserZhuangZ.CompanyCode) && !string.IsNullOrEmpty(UserZhuangZ.DepartmentCode))
            {
                DataTable dt = new DataTable();
                string WhereCondition = " AND A.DepartmentCode='" + EscapeSql(UserZhuangZ.DepartmentCode) + "' AND D2.DepartmentCode='" + EscapeSql(UserZhuangZ.CompanyCode) + "'";
                dt = new SystemDepartment().Query(WhereCondition);
                if (dt == null || dt.Rows.Count == 0)
                {
                    string Summary = "同步员工转正信息失败，该公司下不存在该部门！" + PublicFunction.Entity2Json(UserZhuangZ);
                    string NWErrMsg = "转正失败,该公司下不存在该部门！";
                    rd = Addlog("-100", Summary, NWErrMsg, UserZhuangZ.UserID.ToString(), "UserID", Account);
                    return rd;
                }

            }
            #endregion

            #region 查询是否提供族群
            // Maps the external group ID to the local value. An ID of zero or below skips the
            // lookup and leaves GroupsType as sent.
            if (PublicFuction.CNullToInt64(UserZhuangZ.GroupsTypeID) > 0)
            {
                DataTable dt = new SystemParamValue().QueryByEHRID("1040051160", UserZhuangZ.GroupsTypeName, UserZhuangZ.GroupsTypeID.ToString());
                if (dt == null || dt.Rows.Count == 0)
                {
                    string Summary = "同步员工转正信息失败，族群不存在！" + PublicFunction.Entity2Json(UserZhuangZ);
                    string NWErrMsg = "转正失败,族群不存在！";
                    rd = Addlog("-100", Summary, NWErrMsg, UserZhuangZ.UserID.ToString(), "UserID", Account);
                    return rd;
                }
                UserZhuangZ.GroupsType = dt.Rows[0]["ParamValue"].ToString();
            }
            #endregion

            #region 查询是否提供岗位
            // Same mapping for the post; the local value replaces Post.
            if (PublicFuction.CNullToInt64(UserZhuangZ.PostID) > 0)
            {
                DataTable dt = new SystemParamValue().QueryByEHRID("30", UserZhuangZ.PostName, UserZhuangZ.PostID.ToString());
                if (dt == null || dt.Rows.Count == 0)
                {
                    string Summary = "同步员工转正信息失败，岗位不存在！" + PublicFunction.Entity2Json(UserZhuangZ);
                    string NWErrMsg = "转正失败,岗位不存在！";
                    rd = Addlog("-100", Summary, NWErrMsg, UserZhuangZ.UserID.ToString(), "UserID", Account);
                    return rd;
                }
                UserZhuangZ.Post = dt.Rows[0]["ParamValue"].ToString();
            }
            #endregion
            #region 验证族群和岗位是否匹配
            // Checks the pair of mapped local values, not the external IDs. It therefore relies on
            // both lookups above having replaced GroupsType and Post first.
            if (PublicFuction.CNullToInt64(UserZhuangZ.GroupsTypeID) > 0 && PublicFuction.CNullToInt64(UserZhuangZ.PostID) > 0)
            {
                DataTable dt = new DataTable();
                string WhereCondition = " And A.GroupsTypeID='" + UserZhuangZ.GroupsType + "' AND A.PostID ='" + UserZhuangZ.Post + "'";
                dt = new SystemPostBusiness().QueryPostByGroups(WhereCondition);
                if (dt.Rows.Count == 0)
                {
                    string Summary = "同步员工转正信息失败，族群和岗位关联关系不存在！" + PublicFunction.Entity2Json(UserZhuangZ);
                    string NWErrMsg = "转正失败,族群和岗位关联关系不存在！";
                    rd = Addlog("-100", Summary, NWErrMsg, UserZhuangZ.UserID.ToString(), "UserID", Account);
                    return rd;
                }
            }
            // When only a post is given, the group is taken from the post's own row. If no row is
            // found, nothing changes and no error is raised.
            if (PublicFuction.CNullToInt64(UserZhuangZ.GroupsTypeID) == 0 && PublicFuction.CNullToInt64(UserZhuangZ.PostID) > 0)
            {
                DataTable dt = new SystemPostBusiness().QueryPost(" AND A.PostID='" + UserZhuangZ.Post + "'");
                if (dt.Rows.Count > 0)
                {
                    // Both the local group ID and its name are replaced, so later logging uses the
                    // name that belongs to the post.
                    UserZhuangZ.GroupsType = dt.Rows[0]["GroupsTypeID"].ToString();
                    UserZhuangZ.GroupsTypeName = dt.Rows[0]["GroupsTypeName"].ToString();
                }
            }
            #endregion
            #region 查询是否提供职位
            // Position lookup with the same pattern; the local value replaces Business.
            if (PublicFuction.CNullToInt64(UserZhuangZ.BusinessID) > 0)
            {
                DataTable dt = new SystemParamValue().QueryByEHRID("10400501", UserZhuangZ.BusinessName, UserZhuangZ.BusinessID.ToString());
                if (dt == null || dt.Rows.Count == 0)
                {
                    string Summary = "同步员工转正信息失败，职位不存在！" + PublicFunction.Entity2Json(UserZhuangZ);
                    string NWErrMsg = "转正失败,职位不存在！";
                    rd = Addlog("-100", Summary, NWErrMsg, UserZhuangZ.UserID.ToString(), "UserID", Account);
                    return rd;
                }
                UserZhuangZ.Business = dt.Rows[0]["ParamValue"].ToString();
            }
            #endregion
            #region 查询是否提供职级
            // Grade lookup; the local value replaces GradeLevel.
            if (PublicFuction.CNullToInt64(UserZhuangZ.GradeLevelID) > 0)
            {
                DataTable dt = new SystemParamValue().QueryByEHRID("1040051170", UserZhuangZ.GradeLevelName, UserZhuangZ.GradeLevelID.ToString());
                if (dt == null || dt.Rows.Count == 0)
                {
                    string Summary = "同步员工转正信息失败，职级不存在！" + PublicFunction.Entity2Json(UserZhuangZ);
                    string NWErrMsg = "转正失败,职级不存在！";
                    rd = Addlog("-100", Summary, NWErrMsg, UserZhuangZ.UserID.ToString(), "UserID", Account);
                    return rd;
                }
                UserZhuangZ.GradeLevel = dt.Rows[0]["ParamValue"].ToString();
            }
            #endregion
            #region 查询是否提供薪酬档级
            // Salary level lookup; the local value replaces SalaryLevel.
            if (PublicFuction.CNullToInt64(UserZhuangZ.SalaryLevelID) > 0)
            {
                DataTable dt = new SystemParamValue().QueryByEHRID("27", UserZhuangZ.SalaryLevelName, UserZhuangZ.SalaryLevelID.ToString());
                if (dt == null || dt.Rows.Count == 0)
                {
                    string Summary = "同步员工转正信息失败，薪酬档级不存在！" + PublicFunction.Entity2Json(UserZhuangZ);
                    string NWErrMsg = "转正失败,薪酬档级不存在！";
                    rd = Addlog("-100", Summary, NWErrMsg, UserZhuangZ.UserID.ToString(), "UserID", Account);
                    return rd;
                }
                UserZhuangZ.SalaryLevel = dt.Rows[0]["ParamValue"].ToString();
            }
            #endregion
            #region 验证备注是否过长
            if (!string.IsNullOrEmpty(UserZhuangZ.Remark))
            {
                // The limit is 800 bytes of the trimmed remark under Encoding.Default. For text at
                // two bytes per character, 800 bytes is the 400 characters quoted in the reply.
                if (Encoding.Default.GetByteCount(UserZhuangZ.Remark.Trim()) > 800)
                {
                    string Summary = "同步员工转正信息失败，备注内容过长！！" + PublicFunction.Entity2Json(UserZhuangZ);
                    string NWErrMsg = "转正失败,备注内容过长,最长备注内容为400！";
                    rd = Addlog("-100", Summary, NWErrMsg, UserZhuangZ.UserID.ToString(), "UserID", Account);
                    return rd;
                }
            }
            #endregion
            #endregion
            // userHT collects the employee-row columns that the final upInfo call writes. RC holds
            // each library return code and its Summary for the failure messages.
            ReturnCode RC = new ReturnCode(); Hashtable userHT = new Hashtable();
            // Becomes "1" only when an existing confirmation record is edited and that record was
            // already executed. That forces the row update even for a future date.
            string run = "0";
            // The code treats Rows[0] as the latest history record and Rows[1], when present, as
            // the one before it.
            DataTable dtLast = new HumanResourceLib.HumanInfo.ChangeDetail().QueryLastDetail(" AND A.UserID='" + UserZhuangZ.UserID.ToString() + "'");

                // Status 1 is probation and 2 confirmed. The checks below combine this status with
                // the type of the latest record.
                string UserStatus = dtUser.Rows[0]["IsDifficulty"].ToString();
                // With no history at all, the employee was never hired through a record, and the
                // request fails with the "no entry info" message further down.
                if (dtLast.Rows.Count > 0)
                {
                    DataRow drLast = dtLast.Rows[0];
                    // Type codes as written by this class: "1" hire, "2" confirmation, "3" change,
                    // "4" leave.
                    string lastType = drLast["TypeId"].ToString();
                    //锁定log
                    if (lastType != "2" && UserStatus == "2")
                    {
                        // An already confirmed employee whose latest record is something other
                        // than a confirmation has changes after the confirmation, so the
                        // confirmation can no longer be edited.
                        string Summary = "同步员工转正信息失败，员工已经转正，并且存在转正时间后的变动！" + PublicFunction.Entity2Json(UserZhuangZ);
                        string NWErrMsg = "转正失败,员工已经转正，并且存在转正时间后的变动！";
                        rd = Addlog("-100", Summary, NWErrMsg, UserZhuangZ.UserID.ToString(), "UserID", Account);
                        return rd;
                    }
                    // Empty or unparsable ForceDate text goes through CStrToDate; its result for
                    // such input is whatever that helper returns.
                    DateTime lastDateTime = PublicFuction.CStrToDate(drLast["ForceDate"].ToString());
                    // For an employee on probation, the new confirmation date may not precede the
                    // latest record's date. Equal dates pass, because only a later stored date is
                    // rejected.
                    if (UserStatus == "1" && lastType != "2" && lastDateTime > UserZhuangZ.BeginWorkDate)
                    {
                        string Summary = "同步员工转正信息失败，转正日期必须大于历史变动最后一次的变动时间！" + PublicFunction.Entity2Json(UserZhuangZ);
                        string NWErrMsg = "转正失败,转正日期必须大于历史变动最后一次的变动时间！";
                        rd = Addlog("-100", Summary, NWErrMsg, UserZhuangZ.UserID.ToString(), "UserID", Account);
                        return rd;
                    }
                    // When the latest record is itself a confirmation, it is being edited. Its new
                    // date is checked against the record before it (Rows[1]), not against its own
                    // old date.
                    if (lastType == "2" && dtLast.Rows.Count > 1)
                    {
                        DateTime userStartDate = PublicFuction.CStrToDate(dtLast.Rows[1]["ForceDate"].ToString());
                        if (userStartDate > UserZhuangZ.BeginWorkDate)
                        {
                            string Summary = "同步员工转正信息失败，转正日期必须大于转正前最后一次的变动时间！" + PublicFunction.Entity2Json(UserZhuangZ);
                            string NWErrMsg = "转正失败,转正日期必须大于转正前最后一次的变动时间！";
                            rd = Addlog("-100", Summary, NWErrMsg, UserZhuangZ.UserID.ToString(), "UserID", Account);
                            return rd;
                        }
                        // IsRun is accepted as "1" or "True", so both text forms of an executed
                        // flag count.
                        if (drLast["IsRun"].ToString().Equals("1") || drLast["IsRun"].ToString().Equals("True"))
                        {
                            // The edited confirmation was already executed, so the row must be
                            // updated to match even when the new date lies in the future.
                            run = "1";
                        }
                    }
                    else
                    {
                        // Covers every latest type other than confirmation, and also a
                        // confirmation that is the only record. The latest record must already be
                        // executed before a new confirmation can follow it.
                        if (!drLast["IsRun"].ToString().Equals("1") && !drLast["IsRun"].ToString().Equals("True"))
                        {
                            //未执行 不能重新转正
                            string Summary = "同步员工转正信息失败，最后一次变动还没有执行不能转正！" + PublicFunction.Entity2Json(UserZhuangZ);
                            string NWErrMsg = "转正失败,最后一次变动还没有执行不能转正！";
                            rd = Addlog("-100", Summary, NWErrMsg, UserZhuangZ.UserID.ToString(), "UserID", Account);
                            return rd;
                        }
                    }

                    if (lastType == "2")
                    {
                        // BeginWorkDate and IsDifficulty 2 are always written on the edit path,
                        // together with the placement columns gathered below.
                        userHT.Add("BeginWorkDate", UserZhuangZ.BeginWorkDate.ToString("yyyy-MM-dd"));
                        userHT.Add("IsDifficulty", "2");
                        // The existing confirmation record, found by drLast["ID"], is edited with
                        // update1 instead of adding a new one. Each new value is passed as "" when
                        // it is missing or equal to the record's Now* column. For example, a Post
                        // equal to NowPost is sent as "".
                        RC.Code = new HumanResourceLib.HumanInfo.ChangeDetail().update1(null, null, null, null, null, null, null, string.IsNullOrEmpty(UserZhuangZ.DepartmentID) || UserZhuangZ.DepartmentID == drLast["NowDep"].ToString() ? "" : UserZhuangZ.DepartmentID
                                                        , string.IsNullOrEmpty(UserZhuangZ.Post) || UserZhuangZ.Post == drLast["NowPost"].ToString() ? "" : UserZhuangZ.Post
                                                        , string.IsNullOrEmpty(UserZhuangZ.Business) || UserZhuangZ.Business == drLast["NowBusiness"].ToString() ? "" : UserZhuangZ.Business
                                                        , string.IsNullOrEmpty(UserZhuangZ.SalaryLevel) || UserZhuangZ.SalaryLevel == drLast["NowSalaryLevel"].ToString() ? "" : UserZhuangZ.SalaryLevel
                                                        , UserZhuangZ.Remark, null, "0", null,
                                                        UserZhuangZ.BeginWorkDate.ToString("yyyy-MM-dd"), null, null,
                                                        SystemUsers.UserID.ToString(), drLast["ID"].ToString(), null, null, null, string.IsNullOrEmpty(UserZhuangZ.GradeLevel) || UserZhuangZ.GradeLevel == drLast["NowGradeLevel"].ToString() ? "" : UserZhuangZ.GradeLevel);
                        // Reads the edited record back by its ID to get current values and display
                        // names for the row update and the log text.
                        DataTable dtAdv = new HumanResourceLib.HumanInfo.ChangeDetail().AdvQuery(" And A.ID=" + drLast["ID"].ToString());
                        
                        // If the record is not found, userHT keeps only BeginWorkDate and
                        // IsDifficulty, and no operation log is written.
                        if (dtAdv.Rows.Count > 0)
                        {
                            DataRow drAdv = dtAdv.Rows[0];
                            string NewDepartmentName = drAdv["NewDepartmentName"].ToString();
                            string NewPostName = drAdv["NewPostName"].ToString();
                            string NewBusinessName = drAdv["NewBusinessName"].ToString();
                            string NewSalaryLevelName = drAdv["NewSalaryLevelName"].ToString();
                            // Formatted as yyyy-MM-dd so it can be compared as text with the new
                            // confirmation date in the log string.
                            string ForceDate = PublicFuction.CNullToDate(drAdv["ForceDate"], "yyyy-MM-dd");
                            string NewGradeLevelName = drAdv["NewGradeLevelName"].ToString();
                            // A missing department falls back to the record's NowDep value. Post,
                            // position, salary level and grade below use the same fallback, so
                            // this path always writes all five columns.
                            if (string.IsNullOrEmpty(UserZhuangZ.DepartmentID))
                            {
                                userHT.Add("DepartmentID", drAdv["NowDep"].ToString());
                            }
                            else
                            {
                                userHT.Add("DepartmentID", UserZhuangZ.DepartmentID);
                            }

                            if (string.IsNullOrEmpty(UserZhuangZ.Post))
                            {
                                userHT.Add("Post", drAdv["NowPost"].ToString());
                            }
                            else
                            {
                                userHT.Add("Post", UserZhuangZ.Post);
                            }
                            if (string.IsNullOrEmpty(UserZhuangZ.Business))
                            {
                                userHT.Add("Business", drAdv["NowBusiness"].ToString());
                            }
                            else
                            {
                                userHT.Add("Business", UserZhuangZ.Business);
                                // BusinessDate is stamped only when the supplied position differs
                                // from the record's NowBusiness.
                                if (UserZhuangZ.Business != drAdv["NowBusiness"].ToString())
                                {
                                    userHT.Add("BusinessDate", UserZhuangZ.BeginWorkDate.ToString("yyyy-MM-dd"));
                                }
                            }
                            if (string.IsNullOrEmpty(UserZhuangZ.SalaryLevel))
                            {
                                userHT.Add("SalaryLevel", drAdv["NowSalaryLevel"].ToString());
                            }
                            else
                            {
                                userHT.Add("SalaryLevel", UserZhuangZ.SalaryLevel);
                                // fixSalaryDate is stamped whenever a salary level is supplied,
                                // even if it equals the current one.
                                userHT.Add("fixSalaryDate", UserZhuangZ.BeginWorkDate.ToString("yyyy-MM-dd"));
                            }
                            //职级
                            if (string.IsNullOrEmpty(UserZhuangZ.GradeLevel))
                            {
                                userHT.Add("GradeLevel", drAdv["NowGradeLevel"].ToString());
                            }
                            else
                            {
                                userHT.Add("GradeLevel", UserZhuangZ.GradeLevel);                          
                            }
                            // CNullToStr turns a null group into "", so only a real value is
                            // written.
                            if (PublicFuction.CNullToStr(UserZhuangZ.GroupsType) != "")
                            {
                                userHT.Add("GroupsType", UserZhuangZ.GroupsType);
                            }
                            if (!string.IsNullOrEmpty(UserZhuangZ.DetailPostName))
                            {
                                userHT.Add("DetailPostName", UserZhuangZ.DetailPostName);
                            }
                            // Each clause is added only when the stored new name differs from the
                            // entity's name. The old side shows New*Name when non-empty, else
                            // Now*Name. For example, NewPostName "" with NowPostName "A" and
                            // PostName "B" adds ",岗位:A调整为B". The date clause appears only when the
                            // date text changed.
                            string remarkstr = "调整员工" + UserZhuangZ.UserName + "的转正信息"
                                + (NewPostName != PublicFuction.CNullToStr(UserZhuangZ.PostName) ? ",岗位:" + (NewPostName != "" ? NewPostName : drAdv["NowPostName"].ToString()) + "调整为" + PublicFuction.CNullToStr(UserZhuangZ.PostName) : string.Empty)
                                + (NewBusinessName != PublicFuction.CNullToStr(UserZhuangZ.BusinessName) ? ",职位:" + (NewBusinessName != "" ? NewBusinessName : drAdv["NowBusinessName"].ToString()) + "调整为" + PublicFuction.CNullToStr(UserZhuangZ.BusinessName) : string.Empty)
                                + (NewGradeLevelName != PublicFuction.CNullToStr(UserZhuangZ.GradeLevelName) ? ",职级:" + (NewGradeLevelName != "" ? NewGradeLevelName : drAdv["NowGradeLevelName"].ToString()) + "调整为" + PublicFuction.CNullToStr(UserZhuangZ.GradeLevelName) : string.Empty)
                                + (NewSalaryLevelName != PublicFuction.CNullToStr(UserZhuangZ.SalaryLevelName) ? ",薪资等级:" + (NewSalaryLevelName != "" ? NewSalaryLevelName : drAdv["NowSalaryLevelName"].ToString()) + "调整为" + PublicFuction.CNullToStr(UserZhuangZ.SalaryLevelName) : string.Empty)
                                + (ForceDate != UserZhuangZ.BeginWorkDate.ToString("yyyy-MM-dd") ? ",转正日期:" + ForceDate + "调整为" + UserZhuangZ.BeginWorkDate.ToString("yyyy-MM-dd") : string.Empty) + ".";
                            new SystemOperationLog().add(remarkstr, "1040051056", "UserID", UserZhuangZ.UserID);
                        }
                    }
                    else
                    {
                         // New confirmation path. Each placement column is written only when
                         // supplied, so columns that were not sent keep their row values.
                         if (!string.IsNullOrEmpty(UserZhuangZ.DepartmentID))
                            {
                                userHT.Add("DepartmentID", UserZhuangZ.DepartmentID);                              
                            }

                         if (!string.IsNullOrEmpty(UserZhuangZ.Post))
                            {
                                userHT.Add("Post", UserZhuangZ.Post);
                            }
                         if (!string.IsNullOrEmpty(UserZhuangZ.Business))
                            {
                                userHT.Add("Business", UserZhuangZ.Business);
                            }
                         if (!string.IsNullOrEmpty(UserZhuangZ.SalaryLevel))
                            {
                                userHT.Add("SalaryLevel", UserZhuangZ.SalaryLevel);
                            }
                         if (!string.IsNullOrEmpty(UserZhuangZ.GradeLevel))
                         {
                             userHT.Add("GradeLevel", UserZhuangZ.GradeLevel);  
                         }                          
                            if(!string.IsNullOrEmpty(UserZhuangZ.GroupsType))
                            {
                                userHT.Add("GroupsType", UserZhuangZ.GroupsType);
                            }
                            if (!string.IsNullOrEmpty(UserZhuangZ.DetailPostName))
                            {
                                userHT.Add("DetailPostName", UserZhuangZ.DetailPostName);
                            }
                        // Both are always written, so userHT is never empty on this path.
                        userHT.Add("BeginWorkDate", UserZhuangZ.BeginWorkDate.ToString("yyyy-MM-dd"));
                        userHT.Add("IsDifficulty", "2");
                        string oldBeginWorkDate = dtUser.Rows[0]["BeginWorkDate"].ToString();
                        // The old values are captured from the row as read at the start. They
                        // serve both the null-when-unchanged arguments to add1 and the log text
                        // below.
                        string oldDepId = dtUser.Rows[0]["DepartmentID"].ToString();
                        string oldPost = dtUser.Rows[0]["Post"].ToString();
                        string oldBusiness = dtUser.Rows[0]["Business"].ToString();
                        string oldSalaryLevel = dtUser.Rows[0]["SalaryLevel"].ToString();
                        string probationPost = dtUser.Rows[0]["probationPost"].ToString();
                        // BusinessDate is stamped only when the position actually changes. Here
                        // the DateTime value itself is stored, where the other paths store a
                        // yyyy-MM-dd string.
                        if (!string.IsNullOrEmpty(UserZhuangZ.Business) && UserZhuangZ.Business != dtUser.Rows[0]["Business"].ToString())
                        {
                            userHT.Add("BusinessDate", UserZhuangZ.BeginWorkDate);
                        }
                        string oldGradeLevel = dtUser.Rows[0]["GradeLevel"].ToString();
                        string oldBusinessLevel = dtUser.Rows[0]["BusinessLevel"].ToString();
                            // Type "2" adds a confirmation record. Old values come from the
                            // employee row. Each new value is passed as null when it is missing or
                            // unchanged, for example a Post equal to oldPost becomes null. The
                            // current IsDifficulty is passed as the previous status.
                            RC.Code = new HumanResourceLib.HumanInfo.ChangeDetail().add1("2", UserZhuangZ.UserName + "转正", UserZhuangZ.UserID.ToString(), dtUser.Rows[0]["DepartmentID"].ToString(), dtUser.Rows[0]["Post"].ToString(), dtUser.Rows[0]["Business"].ToString(), dtUser.Rows[0]["SalaryLevel"].ToString(),
                                string.IsNullOrEmpty(UserZhuangZ.DepartmentID) || UserZhuangZ.DepartmentID == oldDepId ? null : UserZhuangZ.DepartmentID,
                                 string.IsNullOrEmpty(UserZhuangZ.Post) || UserZhuangZ.Post == oldPost ? null : UserZhuangZ.Post,
                                 string.IsNullOrEmpty(UserZhuangZ.Business) || UserZhuangZ.Business == oldBusiness ? null : UserZhuangZ.Business,
                                  string.IsNullOrEmpty(UserZhuangZ.SalaryLevel) || UserZhuangZ.SalaryLevel == oldSalaryLevel ? null : UserZhuangZ.SalaryLevel,
                                   UserZhuangZ.Remark, dtUser.Rows[0]["IsDifficulty"].ToString(), null,
                                 UserZhuangZ.BeginWorkDate.ToString("yyyy-MM-dd"),
                                 SystemUsers.UserID.ToString(), 
                                 dtUser.Rows[0]["GradeLevel"].ToString(), 
                                 string.IsNullOrEmpty(UserZhuangZ.GradeLevel) || UserZhuangZ.GradeLevel == oldGradeLevel ? null : UserZhuangZ.GradeLevel,
                                  oldBusinessLevel, null);
                            // A negative code ends the request before any operation log or row
                            // update.
                            if (RC.Code < 0)
                            {
                                string Summary = "同步员工转正信息失败！" + PublicFunction.Entity2Json(UserZhuangZ);
                                rd = Addlog("-100", Summary, "转正失败" + RC.Summary, UserZhuangZ.UserID.ToString(), "UserID", Account);
                                return rd;
                            }

                            // Unlike the change log, this text always names all four fields. The
                            // row's current name is used when the value is missing or unchanged,
                            // and the entity's name otherwise.
                            string remarkstr = "员工" + UserZhuangZ.UserName + "转正,部门:"
                       + (string.IsNullOrEmpty(UserZhuangZ.DepartmentID) || oldDepId == PublicFuction.CNullToStr(UserZhuangZ.DepartmentID)
                         ? dtUser.Rows[0]["DepartmentName"].ToString() : UserZhuangZ.DepartmentName) + "、岗位:"

                       + (string.IsNullOrEmpty(UserZhuangZ.Post) || oldPost == PublicFuction.CNullToStr(UserZhuangZ.Post) ?
                             dtUser.Rows[0]["PostName"].ToString() : UserZhuangZ.PostName) + "、职位:"

                       + (string.IsNullOrEmpty(UserZhuangZ.Business) || oldBusiness == PublicFuction.CNullToStr(UserZhuangZ.Business) ?
                            dtUser.Rows[0]["BusinessName"].ToString() : UserZhuangZ.BusinessName) + "、薪酬档级:"

                       + (string.IsNullOrEmpty(UserZhuangZ.SalaryLevel) || oldSalaryLevel == PublicFuction.CNullToStr(UserZhuangZ.SalaryLevel) ?
                            dtUser.Rows[0]["SalaryLevelName"].ToString() : UserZhuangZ.SalaryLevelName) + "、转正日期:"

                       + PublicFuction.CNullToDate(UserZhuangZ.BeginWorkDate, "yyyy-MM-dd")

                       + string.Empty + ".";
                            // Logged right after the record is added, whether or not the
                            // confirmation date has arrived.
                            new SystemOperationLog().add(remarkstr, "1040051056", "UserID", UserZhuangZ.UserID);
                        }
                }
                else
                {
                    // Reached only when QueryLastDetail returns no rows for the employee.
                    string Summary = "同步员工转正信息失败，员工没有入职信息！" + PublicFunction.Entity2Json(UserZhuangZ);
                    rd = Addlog("-100", Summary, "转正失败，员工没有入职信息！", UserZhuangZ.UserID.ToString(), "UserID", Account);
                    return rd;
                }

                // The date text is parsed back to midnight, so a confirmation dated today applies
                // now. On the new-record path run is always "0", so a future date stores only the
                // history record.
                if (PublicFuction.CStrToDate(UserZhuangZ.BeginWorkDate.ToString("yyyy-MM-dd")) <= DateTime.Now || run == "1")
                {
                    // Writes every column gathered in userHT in one call; a negative code is
                    // reported with RC.Summary.
                    RC.Code = new SystemUsers().upInfo(userHT, UserZhuangZ.UserID.ToString());
                    if (RC.Code < 0)
                    {
                        string Summary = "同步员工转正信息失败！" + PublicFunction.Entity2Json(UserZhuangZ);
                        rd = Addlog("-100", Summary, "转正失败" + RC.Summary, UserZhuangZ.UserID.ToString(), "UserID", Account);
                        return rd;
                    }

                }
            // Taken from the row as first read, just before the success reply.
            Account = dtUser.Rows[0]["Account"].ToString();
            string Summarym = "同步员工转正信息成功！" + PublicFunction.Entity2Json(UserZhuangZ);
            rd = Addlog("100", Summarym, "同步员工转正信息成功", UserZhuangZ.UserID.ToString(), "UserID", Account);
            return rd;
        }

        //变动

        public ResponseData SyncUserChange(UserChangeE UserChange)
        {
            // Validation below follows the same order and messages as SyncUserZhuanzheng, with the
            // change labels.
            ResponseData rd = new ResponseData();
            string Account = "";
            #region 验证数据
            //用户
            if (PublicFuction.CNullToInt64(UserChange.UserID) == 0)
            {
                // Null and 0 user IDs are both rejected here, before any database access.
                string Summary = "同步员工变动信息失败，员工ID为空或者0！" + PublicFunction.Entity2Json(UserChange);
                string NWErrMsg = "变动失败,员工ID为空或者0！";
                rd=Addlog("-100", Summary, NWErrMsg, UserChange.UserID.ToString(), "UserID", Account);
                return rd;
            }

            if (string.IsNullOrEmpty(UserChange.UserCode))
            {
                string Summary = "同步员工变动信息失败，员工工号不能为空！" + PublicFunction.Entity2Json(UserChange);
                string NWErrMsg = "变动失败,员工工号不能为空！";
                rd = Addlog("-100", Summary, NWErrMsg, UserChange.UserID.ToString(), "UserID", Account);
                return rd;
            }

            if (string.IsNullOrEmpty(UserChange.UserName))
            {
                string Summary = "同步员工变动信息失败，员工姓名不能为空！" + PublicFunction.Entity2Json(UserChange);
                string NWErrMsg = "变动失败,员工姓名不能为空！";
                rd = Addlog("-100", Summary, NWErrMsg, UserChange.UserID.ToString(), "UserID", Account);
                return rd;
            }
            if (string.IsNullOrEmpty(UserChange.ChangeDate.ToString()))
            {
                string Summary = "同步员工变动信息失败，变动日期不能为空！" + PublicFunction.Entity2Json(UserChange);
                string NWErrMsg = "变动失败,变动日期不能为空！";
                rd = Addlog("-100", Summary, NWErrMsg, UserChange.UserID.ToString(), "UserID", Account);
                return rd;
            }
            // The row is the source of the current status, placement values and account.
            DataTable dtUser = new SystemUsers().Query(" And A.UserID='" + UserChange.UserID.ToString() + "'");
            if (dtUser == null || dtUser.Rows.Count == 0)
            {
                string Summary = "同步员工变动信息失败，员工不存在！" + PublicFunction.Entity2Json(UserChange);
                string NWErrMsg = "变动失败,员工不存在！";
                rd = Addlog("-100", Summary, NWErrMsg, UserChange.UserID.ToString(), "UserID", Account);
                return rd;
            }
            #region 查询是否有新增公司相关字段
            // Company lookup as in the confirmation path: by code, plus the name unless
            // CompanyName is exactly "".
            if (!string.IsNullOrEmpty(UserChange.CompanyCode))
            {
                DataTable dt = new DataTable();
                string WhereCondition = " AND A.DepartmentCode='" + EscapeSql(UserChange.CompanyCode) + "'";
                if (UserChange.CompanyName != "")
                    WhereCondition += " AND A.DepartmentName='" + EscapeSql(UserChange.CompanyName) + "'";
                dt = new SystemDepartment().Query(WhereCondition);
                if (dt.Rows.Count == 0)
                {
                    string Summary = "同步员工变动信息失败，公司不存在！" + PublicFunction.Entity2Json(UserChange);
                    string NWErrMsg = "变动失败,公司不存在！";
                    rd = Addlog("-100", Summary, NWErrMsg, UserChange.UserID.ToString(), "UserID", Account);

                    return rd;
                }
                UserChange.CompanyID = dt.Rows[0]["CompanyID"].ToString();
            }
            #endregion

            #region 查询是否有新增部门相关字段
            // The department lookup overwrites both DepartmentID and CompanyID with the first
            // matching row.
            if (!string.IsNullOrEmpty(UserChange.DepartmentCode))
            {
                DataTable dt = new DataTable();
                string WhereCondition = " AND A.DepartmentCode='" + EscapeSql(UserChange.DepartmentCode) + "'";
                if (!string.IsNullOrEmpty(UserChange.DepartmentName))
                    WhereCondition += " AND A.DepartmentName='" + EscapeSql(UserChange.DepartmentName) + "'";
                dt = new SystemDepartment().Query(WhereCondition);
                if (dt == null || dt.Rows.Count == 0)
                {
                    string Summary = "同步员工变动信息失败，部门不存在！" + PublicFunction.Entity2Json(UserChange);
                    string NWErrMsg = "变动失败,部门不存在！";
                    rd = Addlog("-100", Summary, NWErrMsg, UserChange.UserID.ToString(), "UserID", Account);
                    return rd;
                }
                UserChange.DepartmentID = dt.Rows[0]["DepartmentID"].ToString();
                UserChange.CompanyID = dt.Rows[0]["CompanyID"].ToString();
            }
            #endregion

            #region 验证公司下是否存在该部门
            // Runs only when both codes are given and checks the department belongs to that
            // company through D2.
            if (!string.IsNullOrEmpty(UserChange.CompanyCode) && !string.IsNullOrEmpty(UserChange.DepartmentCode))
            {
                DataTable dt = new DataTable();
                string WhereCondition = " AND A.DepartmentCode='" + EscapeSql(UserChange.DepartmentCode) + "' AND D2.DepartmentCode='" + EscapeSql(UserChange.CompanyCode) + "'";
                dt = new SystemDepartment().Query(WhereCondition);
                if (dt == null || dt.Rows.Count == 0)
                {
                    string Summary = "同步员工变动信息失败，该公司下不存在该部门！" + PublicFunction.Entity2Json(UserChange);
                    string NWErrMsg = "变动失败,该公司下不存在该部门！";
                    rd = Addlog("-100", Summary, NWErrMsg, UserChange.UserID.ToString(), "UserID", Account);
                    return rd;
                }

            }
            #endregion

            #region 查询是否提供族群
            // Maps the external group ID to the local group value; zero or below skips it.
            if (PublicFuction.CNullToInt64(UserChange.GroupsTypeID) > 0)
            {
                DataTable dt = new SystemParamValue().QueryByEHRID("1040051160", UserChange.GroupsTypeName, UserChange.GroupsTypeID.ToString());
                if (dt == null || dt.Rows.Count == 0)
                {
                    string Summary = "同步员工变动信息失败，族群不存在！" + PublicFunction.Entity2Json(UserChange);
                    string NWErrMsg = "变动失败,族群不存在！";
                    rd = Addlog("-100", Summary, NWErrMsg, UserChange.UserID.ToString(), "UserID", Account);
                    return rd;
                }
                UserChange.GroupsType = dt.Rows[0]["ParamValue"].ToString();
            }
            #endregion

            #region 查询是否提供岗位
            // Maps the external post ID to the local post value.
            if (PublicFuction.CNullToInt64(UserChange.PostID) > 0)
            {
                DataTable dt = new SystemParamValue().QueryByEHRID("30", UserChange.PostName, UserChange.PostID.ToString());
                if (dt == null || dt.Rows.Count == 0)
                {
                    string Summary = "同步员工变动信息失败，岗位不存在！" + PublicFunction.Entity2Json(UserChange);
                    string NWErrMsg = "变动失败,岗位不存在！";
                    rd = Addlog("-100", Summary, NWErrMsg, UserChange.UserID.ToString(), "UserID", Account);
                    return rd;
                }
                UserChange.Post = dt.Rows[0]["ParamValue"].ToString();
            }
            #endregion
            #region 验证族群和岗位是否匹配
            // Checks the mapped local group and post together, so both lookups above must run
            // first.
            if (PublicFuction.CNullToInt64(UserChange.GroupsTypeID) > 0 && PublicFuction.CNullToInt64(UserChange.PostID)>0)
            {
                DataTable dt = new DataTable();
                string WhereCondition = " And A.GroupsTypeID='" + UserChange.GroupsType + "' AND A.PostID ='" + UserChange.Post + "'";
                dt = new SystemPostBusiness().QueryPostByGroups(WhereCondition);
                if (dt.Rows.Count == 0)
                {
                    string Summary = "同步员工变动信息失败，族群和岗位关联关系不存在！" + PublicFunction.Entity2Json(UserChange);
                    string NWErrMsg = "变动失败,族群和岗位关联关系不存在！";
                    rd = Addlog("-100", Summary, NWErrMsg, UserChange.UserID.ToString(), "UserID", Account);
                    return rd;
                }
            }
            // With a post but no group, the group and its name are copied from the post's row if
            // one exists; otherwise nothing changes.
            if (PublicFuction.CNullToInt64(UserChange.GroupsTypeID) == 0 && PublicFuction.CNullToInt64(UserChange.PostID) > 0)
            {
                DataTable dt = new SystemPostBusiness().QueryPost(" AND A.PostID='" + UserChange.Post + "'");
                if (dt.Rows.Count > 0)
                {
                    UserChange.GroupsType = dt.Rows[0]["GroupsTypeID"].ToString();
                    UserChange.GroupsTypeName = dt.Rows[0]["GroupsTypeName"].ToString();
                }
            }
            #endregion
            #region 查询是否提供职位
            // Position lookup; the local value replaces Business.
            if (PublicFuction.CNullToInt64(UserChange.BusinessID) > 0)
            {
                DataTable dt = new SystemParamValue().QueryByEHRID("10400501", UserChange.BusinessName, UserChange.BusinessID.ToString());
                if (dt == null || dt.Rows.Count == 0)
                {
                    string Summary = "同步员工变动信息失败，职位不存在！" + PublicFunction.Entity2Json(UserChange);
                    string NWErrMsg = "变动失败,职位不存在！";
                    rd = Addlog("-100", Summary, NWErrMsg, UserChange.UserID.ToString(), "UserID", Account);
                    return rd;
                }
                UserChange.Business = dt.Rows[0]["ParamValue"].ToString();
            }
            #endregion
            #region 查询是否提供职级
            // Grade lookup; the local value replaces GradeLevel.
            if (PublicFuction.CNullToInt64(UserChange.GradeLevelID) > 0)
            {
                DataTable dt = new SystemParamValue().QueryByEHRID("1040051170", UserChange.GradeLevelName, UserChange.GradeLevelID.ToString());
                if (dt == null || dt.Rows.Count == 0)
                {
                    string Summary = "同步员工变动信息失败，职级不存在！" + PublicFunction.Entity2Json(UserChange);
                    string NWErrMsg = "变动失败,职级不存在！";
                    rd = Addlog("-100", Summary, NWErrMsg, UserChange.UserID.ToString(), "UserID", Account);
                    return rd;
                }
                UserChange.GradeLevel = dt.Rows[0]["ParamValue"].ToString();
            }
            #endregion
            #region 查询是否提供薪酬档级
            // Salary level lookup; the local value replaces SalaryLevel.
            if (PublicFuction.CNullToInt64(UserChange.SalaryLevelID) > 0)
            {
                DataTable dt = new SystemParamValue().QueryByEHRID("27", UserChange.SalaryLevelName, UserChange.SalaryLevelID.ToString());
                if (dt == null || dt.Rows.Count == 0)
                {
                    string Summary = "同步员工变动信息失败，薪酬档级不存在！" + PublicFunction.Entity2Json(UserChange);
                    string NWErrMsg = "变动失败,薪酬档级不存在！";
                    rd = Addlog("-100", Summary, NWErrMsg, UserChange.UserID.ToString(), "UserID", Account);
                    return rd;
                }
                UserChange.SalaryLevel = dt.Rows[0]["ParamValue"].ToString();
            }
            #endregion
            // Changes are allowed only for status 1 or 2. This check runs after all lookups, so a
            // missing department or post is reported first.
            string UserStatus = dtUser.Rows[0]["IsDifficulty"].ToString();
            if (UserStatus != "1" && UserStatus != "2")
            {
                string Summary = "同步员工变动信息失败，员工未入职或者已离职！" + PublicFunction.Entity2Json(UserChange);
                string NWErrMsg = "变动失败,员工未入职或者已离职！";
                rd = Addlog("-100", Summary, NWErrMsg, UserChange.UserID.ToString(), "UserID", Account);
                return rd;
            }
            // At least one of the five target fields must be set after mapping. A request that
            // carries only a group or a DetailPostName is rejected here.
            if (string.IsNullOrEmpty(UserChange.DepartmentID) && string.IsNullOrEmpty(UserChange.Post) && string.IsNullOrEmpty(UserChange.Business)
                    && string.IsNullOrEmpty(UserChange.SalaryLevel)
                && string.IsNullOrEmpty(UserChange.GradeLevel)
                )
            {
                string Summary = "同步员工变动信息失败，部门、岗位、职位、薪酬档级或者职级至少提供一个！" + PublicFunction.Entity2Json(UserChange);
                string NWErrMsg = "变动失败,部门、岗位、职位、薪酬档级或者职级至少提供一个！";
                rd = Addlog("-100", Summary, NWErrMsg, UserChange.UserID.ToString(), "UserID", Account);
                return rd;
            }

            
            #region 验证备注是否过长
            if (!string.IsNullOrEmpty(UserChange.Remark))
            {
                // Same 800-byte limit on the trimmed remark as in the other sync paths.
                if (Encoding.Default.GetByteCount(UserChange.Remark.Trim()) > 800)
                {
                    string Summary = "同步员工变动信息失败，备注内容过长！！" + PublicFunction.Entity2Json(UserChange);
                    string NWErrMsg = "变动失败,备注内容过长,最长备注内容为400！";
                    rd = Addlog("-100", Summary, NWErrMsg, UserChange.UserID.ToString(), "UserID", Account);
                    return rd;
                }
            }
            #endregion
            #endregion
            // userHT stays empty on the date-correction path unless a date column or
            // DetailPostName or group is added below.
            ReturnCode RC = new ReturnCode(); Hashtable userHT = new Hashtable();
            string run = "0";
            // Rows[0] is treated as the latest record and Rows[1] as the one before it.
            DataTable dtLast = new HumanResourceLib.HumanInfo.ChangeDetail().QueryLastDetail(" AND A.UserID='" + UserChange.UserID.ToString() + "'");

                // With no history rows, the request fails as having no entry info.
                if (dtLast.Rows.Count > 0)
                {
                    DataRow drLast = dtLast.Rows[0];
                    // When all five supplied values equal the latest record's New* columns (nulls
                    // compared as ""), the request is read as a date correction of that record
                    // rather than a new change. For example, DepartmentID "12" against NewDep
                    // "12", with the other four empty on both sides, matches.
                    if ((PublicFuction.CNullToStr(UserChange.DepartmentID) == drLast["NewDep"].ToString())
                           && (PublicFuction.CNullToStr(UserChange.Post) == drLast["NewPost"].ToString())
                           && (PublicFuction.CNullToStr(UserChange.Business) == drLast["NewBusiness"].ToString())
                           && (PublicFuction.CNullToStr(UserChange.SalaryLevel) == drLast["NewSalaryLevel"].ToString())
                           && (PublicFuction.CNullToStr(UserChange.GradeLevel) == drLast["NewGradeLevel"].ToString())
                           )
                    {
                        // The corrected date may not precede the record before the latest one.
                        // With only one record there is nothing to check against.
                        if (dtLast.Rows.Count > 1)
                        {
                            if (PublicFuction.CNullToDate(dtLast.Rows[1]["ForceDate"]) > UserChange.ChangeDate)
                            {
                                string Summary = "同步员工变动信息失败，变动日期必须大于历史最后一条变动的生效日期！" + PublicFunction.Entity2Json(UserChange);
                                string NWErrMsg = "变动失败,变动日期必须大于历史最后一条变动的生效日期！";
                                rd = Addlog("-100", Summary, NWErrMsg, UserChange.UserID.ToString(), "UserID", Account);
                                return rd;
                            }
                            
                        }
                        Hashtable htReqChange = new Hashtable();
                        // The record's ForceDate is replaced with the new change date.
                        htReqChange.Add("ForceDate", UserChange.ChangeDate.ToString("yyyy-MM-dd"));
                    
                        //处理从入职过来的生效日期
                        if (drLast["TypeID"].ToString() == "5")
                        {
                            // For a latest record of type "5", NewDepDate gets the same date.
                            htReqChange.Add("NewDepDate", UserChange.ChangeDate.ToString("yyyy-MM-dd"));
                        }

                        // Edit receives the column hashtable, the record ID and the user ID. A
                        // negative code ends the request with RC.Summary in both messages.
                        RC = new HumanResourceLib.HumanInfo.ChangeDetail().Edit(htReqChange, PublicFuction.CNullToInt64(drLast["ID"]),UserChange.UserID);
                        if (RC.Code < 0)
                        {
                            string Summary = "同步员工变动信息失败!" + RC.Summary + PublicFunction.Entity2Json(UserChange);
                            string NWErrMsg = "变动失败!" + RC.Summary;
                            rd = Addlog("-100", Summary, NWErrMsg, UserChange.UserID.ToString(), "UserID", Account);
                            return rd;
                        }
                        //自定义日志
                        if (PublicFuction.CNullToDate(drLast["ForceDate"]) != UserChange.ChangeDate)
                        {
                            // Logged only when the stored date differs from the new change date,
                            // so a resend with the same date leaves no operation log.
                            string remarkstr = "调整员工" + UserChange.UserName + "的变动信息,变动日期:"
                                + PublicFuction.CNullToDate(drLast["ForceDate"]).ToString("yyyy-MM-dd")
                                + "调整为" + UserChange.ChangeDate.ToString("yyyy-MM-dd") + ".";
                            new SystemOperationLog().add(remarkstr, "1040051056", "UserID", UserChange.UserID);
                        }
                        // DetailPostName is carried to the row whenever supplied.
                        if (!string.IsNullOrEmpty(UserChange.DetailPostName))
                        {
                            userHT.Add("DetailPostName", UserChange.DetailPostName);
                        }
                        // The group is written only when it differs from the row's current group.
                        if (!string.IsNullOrEmpty(UserChange.GroupsType) && UserChange.GroupsType != dtUser.Rows[0]["GroupsType"].ToString())
                        {
                            userHT.Add("GroupsType", UserChange.GroupsType);
                        }
                        // The corrected date goes to the row column that belongs to the latest
                        // record's type. For type "3" or any other code nothing is added, so
                        // userHT may stay empty.
                        switch (drLast["TypeID"].ToString())
                        { 
                            case "1":
                                // For a hire record, the new date becomes the row's Workdate.
                                userHT.Add("Workdate", UserChange.ChangeDate.ToString("yyyy-MM-dd"));
                                var beginWorkDate = dtUser.Rows[0]["BeginWorkDate"].ToString();
                                // If the employee already has a confirmation date earlier than the
                                // new hire date, the correction is rejected. The Workdate already
                                // added is never written because the method returns.
                                if (!string.IsNullOrEmpty(beginWorkDate) && PublicFuction.CNullToDate(beginWorkDate) < PublicFuction.CNullToDate(UserChange.ChangeDate.ToString("yyyy-MM-dd")))
                                {
                                    string Summary = "同步员工变动信息失败，入职日期大于转正日期！" + PublicFunction.Entity2Json(UserChange);
                                    string NWErrMsg = "变动失败,入职日期大于转正日期！";
                                    rd = Addlog("-100", Summary, NWErrMsg, UserChange.UserID.ToString(), "UserID", Account);
                                    return rd;
                                }
                                break;
                            case "2"://转正
                                // For a confirmation record, the corrected date moves the row's
                                // BeginWorkDate.
                                userHT.Add("BeginWorkDate", UserChange.ChangeDate.ToString("yyyy-MM-dd"));
                                break;
                            case "4"://离职
                                // For a leave record, the corrected date moves the row's Children
                                // column, the same column SyncUserFire fills with the leave date.
                                userHT.Add("Children", UserChange.ChangeDate.ToString("yyyy-MM-dd"));
                                break;
                            case "5":
                                userHT.Add("Workdate", UserChange.ChangeDate.ToString("yyyy-MM-dd"));
                                  break;
                        }
                        // An executed latest record sets run, so the row update applies even for a
                        // future date.
                        if (drLast["IsRun"].ToString().Equals("1") || drLast["IsRun"].ToString().Equals("True"))
                        {
                            run = "1";
                        }
                    }
                    else
                    {
                        // A real change may not be dated before the latest record's effective
                        // date; equal dates pass.
                        if (PublicFuction.CNullToDate(drLast["ForceDate"]) > UserChange.ChangeDate)
                        {
                            string Summary = "同步员工变动信息失败，变动日期必须大于历史最后一条变动的生效日期！" + PublicFunction.Entity2Json(UserChange);
                            string NWErrMsg = "变动失败,变动日期必须大于历史最后一条变动的生效日期！";
                            rd = Addlog("-100", Summary, NWErrMsg, UserChange.UserID.ToString(), "UserID", Account);
                            return rd;
                        }
                        // The latest record must already be executed before another change can be
                        // stacked on it.
                        if (!drLast["IsRun"].ToString().Equals("1") && !drLast["IsRun"].ToString().Equals("True"))
                        {
                            //未执行 不能重新变动
                            string Summary = "同步员工变动信息失败，最后一次变动还没有执行不能变动！" + PublicFunction.Entity2Json(UserChange);
                            string NWErrMsg = "变动失败,最后一次变动还没有执行不能变动！";
                            rd = Addlog("-100", Summary, NWErrMsg, UserChange.UserID.ToString(), "UserID", Account);
                            return rd;
                        }
                        // Type "3" adds a change record. Old values come from the row. Each new
                        // value is null when missing or equal to the row's current value, so only
                        // real differences are passed. UserStatus is passed as the status at the
                        // time.
                        RC.Code = new HumanResourceLib.HumanInfo.ChangeDetail().add1("3", UserChange.UserName + "变动", UserChange.UserID.ToString(), dtUser.Rows[0]["DepartmentID"].ToString(), dtUser.Rows[0]["Post"].ToString(), dtUser.Rows[0]["Business"].ToString(), dtUser.Rows[0]["SalaryLevel"].ToString(),
                                        string.IsNullOrEmpty(UserChange.DepartmentID) || UserChange.DepartmentID == dtUser.Rows[0]["DepartmentID"].ToString() ? null : UserChange.DepartmentID,
                                        string.IsNullOrEmpty(UserChange.Post) || UserChange.Post == dtUser.Rows[0]["Post"].ToString() ? null : UserChange.Post,
                                        string.IsNullOrEmpty(UserChange.Business) || UserChange.Business == dtUser.Rows[0]["Business"].ToString() ? null : UserChange.Business,
                                        string.IsNullOrEmpty(UserChange.SalaryLevel) || UserChange.SalaryLevel == dtUser.Rows[0]["SalaryLevel"].ToString() ? null : UserChange.SalaryLevel
                                        , UserChange.Remark, UserStatus, null,
                                        UserChange.ChangeDate.ToString("yyyy-MM-dd"), SystemUsers.UserID.ToString()
                                        , dtUser.Rows[0]["GradeLevel"].ToString(),
                                        string.IsNullOrEmpty(UserChange.GradeLevel) || UserChange.GradeLevel == dtUser.Rows[0]["GradeLevel"].ToString() ? null : UserChange.GradeLevel, dtUser.Rows[0]["BusinessLevel"].ToString(), null);
                        // A failure here returns before the operation log and row update.
                        if (RC.Code < 0)
                        {
                            string Summary = "同步员工变动信息失败！" + PublicFunction.Entity2Json(UserChange);
                            rd = Addlog("-100", Summary, "变动失败" + RC.Summary, UserChange.UserID.ToString(), "UserID", Account);
                            return rd;
                        }

                        //自定义
                        string remarkstr = "员工" + UserChange.UserName + "新增变动"
                            + (string.IsNullOrEmpty(UserChange.DepartmentID) || UserChange.DepartmentID == dtUser.Rows[0]["DepartmentID"].ToString() ?
                                  string.Empty : ",新部门:" + UserChange.DepartmentName)
                             + (string.IsNullOrEmpty(UserChange.Post) || UserChange.Post == dtUser.Rows[0]["Post"].ToString() ?
                                  string.Empty : ",新岗位:" + UserChange.PostName)
                             + (string.IsNullOrEmpty(UserChange.Business) || UserChange.Business == dtUser.Rows[0]["Business"].ToString() ?
                                string.Empty : ",新职位:" + UserChange.BusinessName)
                             + (string.IsNullOrEmpty(UserChange.GradeLevel) || UserChange.GradeLevel == dtUser.Rows[0]["GradeLevel"].ToString() ?
                                string.Empty : ",新职级:" + UserChange.GradeLevelName)
                             + (string.IsNullOrEmpty(UserChange.SalaryLevel) || UserChange.SalaryLevel == dtUser.Rows[0]["SalaryLevel"].ToString() ?
                                 string.Empty : ",新薪酬档级:" + UserChange.SalaryLevelName)
                             + ",变动日期:" + UserChange.ChangeDate.ToString("yyyy-MM-dd") + ".";
                        // The log names only the fields that actually change and always ends with
                        // the change date.
                        new SystemOperationLog().add(remarkstr, "1040051056", "UserID", UserChange.UserID);

                        // Because at least one of the five fields passed the earlier check, userHT
                        // is never empty on this path.
                        if (!string.IsNullOrEmpty(UserChange.DepartmentID))
                        {
                            userHT.Add("DepartmentID", UserChange.DepartmentID);
                        }

                        if (!string.IsNullOrEmpty(UserChange.Post))
                        {
                            userHT.Add("Post", UserChange.Post);
                        }
                        if (!string.IsNullOrEmpty(UserChange.Business))
                        {
                            userHT.Add("Business", UserChange.Business);
                            // BusinessDate is stamped only when the position actually differs from
                            // the row's current one.
                            if (UserChange.Business != dtUser.Rows[0]["Business"].ToString())
                            {
                                userHT.Add("BusinessDate", UserChange.ChangeDate.ToString("yyyy-MM-dd"));
                            }
                        }
                      
                        if (!string.IsNullOrEmpty(UserChange.SalaryLevel))
                        {
                            userHT.Add("SalaryLevel", UserChange.SalaryLevel);
                            // fixSalaryDate is stamped whenever a salary level is supplied,
                            // changed or not.
                            userHT.Add("fixSalaryDate", UserChange.ChangeDate.ToString("yyyy-MM-dd"));
                        }
                        if (!string.IsNullOrEmpty(UserChange.GradeLevel))
                        {
                            userHT.Add("GradeLevel", UserChange.GradeLevel);
                        }
                        // Unlike the correction path, the group is written whenever it is
                        // supplied, even if unchanged.
                        if (!string.IsNullOrEmpty(UserChange.GroupsType))
                        {
                            userHT.Add("GroupsType", UserChange.GroupsType);
                        }
                        // DetailPostName is written whenever it is supplied.
                        if (!string.IsNullOrEmpty(UserChange.DetailPostName))
                        {
                            userHT.Add("DetailPostName", UserChange.DetailPostName);
                        }
                    }
                }
                else
                {
                    // Reached only when the employee has no history records.
                    string Summary = "同步员工变动信息失败，员工没有入职信息！" + PublicFunction.Entity2Json(UserChange);
                    rd = Addlog("-100", Summary, "变动失败，员工没有入职信息！", UserChange.UserID.ToString(), "UserID", Account);
                    return rd;
                }
            // userHT stays empty when a date correction moves no field of the employee; then only
            // the history record's date was written.
            if (userHT.Count > 0)
            {
                // The date text is parsed back to midnight, so a change dated today applies now. A
                // future change updates the row only when run is "1".
                if (PublicFuction.CStrToDate(UserChange.ChangeDate.ToString("yyyy-MM-dd")) <= DateTime.Now || run == "1")
                {
                    // A negative code from upInfo is reported with RC.Summary.
                    RC.Code = new SystemUsers().upInfo(userHT, UserChange.UserID.ToString());
                    if (RC.Code < 0)
                    {
                        string Summary = "同步员工变动信息失败！" + PublicFunction.Entity2Json(UserChange);
                        rd = Addlog("-100", Summary, "变动失败" + RC.Summary, UserChange.UserID.ToString(), "UserID", Account);
                        return rd;
                    }

                }
            }
            // Taken from the row as first read, just before the success reply.
            Account = dtUser.Rows[0]["Account"].ToString();
            string Summarym = "同步员工变动信息成功！" + PublicFunction.Entity2Json(UserChange);
            rd = Addlog("100", Summarym, "同步员工变动信息成功", UserChange.UserID.ToString(), "UserID", Account);
            return rd;
        }
        //离职

        public ResponseData SyncUserFire(UserFireE UserFire)
        {
            // The default reply is replaced on every return path by the result of Addlog.
            ResponseData rd = new ResponseData();
            string Account = "";
            #region 验证数据
            //用户
            if (PublicFuction.CNullToInt64(UserFire.UserID) == 0)
            {
                // Null and 0 user IDs are both rejected before any database access.
                string Summary = "同步员工离职信息失败，员工ID为空或者0！"+PublicFunction.Entity2Json(UserFire);
                string NWErrMsg = "离职失败,员工ID为空或者0！";
                rd=Addlog("-100", Summary, NWErrMsg, UserFire.UserID.ToString(), "UserID", Account);
                return rd;
            }

            if (string.IsNullOrEmpty(UserFire.UserCode))
            {
                string Summary = "同步员工离职信息失败，员工工号不能为空！" + PublicFunction.Entity2Json(UserFire);
                string NWErrMsg = "离职失败,员工工号不能为空！";
                rd = Addlog("-100", Summary, NWErrMsg, UserFire.UserID.ToString(), "UserID", Account);
                return rd;
            }

            if (string.IsNullOrEmpty(UserFire.UserName))
            {
                string Summary = "同步员工离职信息失败，员工姓名不能为空！" + PublicFunction.Entity2Json(UserFire);
                string NWErrMsg = "离职失败,员工姓名不能为空！";
                rd = Addlog("-100", Summary, NWErrMsg, UserFire.UserID.ToString(), "UserID", Account);
                return rd;
            }
            if (string.IsNullOrEmpty(UserFire.FireDate.ToString()))
            {
                string Summary = "同步员工离职信息失败，离职日期不能为空！" + PublicFunction.Entity2Json(UserFire);
                string NWErrMsg = "离职失败,离职日期不能为空！";
                rd = Addlog("-100", Summary, NWErrMsg, UserFire.UserID.ToString(), "UserID", Account);
                return rd;
            }
            // The row supplies status, placement values, dates and display names for the leave
            // record and the logs.
            DataTable dtUser = new SystemUsers().Query(" And A.UserID='" + UserFire.UserID.ToString() + "'");
            if (dtUser == null || dtUser.Rows.Count == 0)
            {
                string Summary = "同步员工离职信息失败，员工不存在！" + PublicFunction.Entity2Json(UserFire);
                string NWErrMsg = "离职失败,员工不存在！";
                rd = Addlog("-100", Summary, NWErrMsg, UserFire.UserID.ToString(), "UserID", Account);
                return rd;
            }
            #region 验证备注是否过长
            // The trimmed remark may take at most 800 bytes under Encoding.Default. Unlike the
            // change path, leave checks no status before this point.
            if (!string.IsNullOrEmpty(UserFire.Remark))
            {
                if (Encoding.Default.GetByteCount(UserFire.Remark.Trim()) > 800)
                {
                    string Summary = "同步员工离职信息失败，备注内容过长！！" + PublicFunction.Entity2Json(UserFire);
                    string NWErrMsg = "离职失败,备注内容过长,最长备注内容为400！";
                    rd = Addlog("-100", Summary, NWErrMsg, UserFire.UserID.ToString(), "UserID", Account);
                    return rd;
                }
            }
            #endregion
            #endregion
            // userHT always gets Children, IsDifficulty and userStatus below, so the final row
            // update is never empty.
            ReturnCode RC = new ReturnCode(); Hashtable userHT = new Hashtable();
            // Becomes "1" only when an existing leave record that was already executed is edited.
            string run = "0";
            // Rows[0] is treated as the latest record and Rows[1] as the one before it.
            DataTable dtLast = new HumanResourceLib.HumanInfo.ChangeDetail().QueryLastDetail(" AND A.UserID='" + UserFire.UserID.ToString() + "'");
            // Status 1 or 2 means employed and 3 means left; the checks below pair it with the
            // latest record's type.
            string UserStatus = dtUser.Rows[0]["IsDifficulty"].ToString();
                // With no history rows, the request fails as having no entry info.
                if (dtLast.Rows.Count > 0)
                {
                    DataRow drLast = dtLast.Rows[0];
                    // Type "4" is the leave record type that this method writes.
                    string lastType = drLast["TypeId"].ToString();
                    //锁定log
                    if (lastType != "4" && UserStatus == "3")
                    {
                        // An employee marked as left whose latest record is not a leave has
                        // records after the leave, so the leave can no longer be edited.
                        string Summary = "同步员工离职信息失败，员工已经离职，并且存在离职时间后的变动！" + PublicFunction.Entity2Json(UserFire);
                        string NWErrMsg = "离职失败,员工已经离职，并且存在离职时间后的变动！";
                        rd = Addlog("-100", Summary, NWErrMsg, UserFire.UserID.ToString(), "UserID", Account);
                        return rd;
                    }
                    // The latest record's ForceDate text is parsed with CStrToDate.
                    DateTime lastDateTime = PublicFuction.CStrToDate(drLast["ForceDate"].ToString());
                    // An employed employee's leave date may not precede the latest record's date;
                    // equal dates pass.
                    if ((UserStatus == "1" || UserStatus == "2") && lastType != "4" && lastDateTime > UserFire.FireDate)
                    {
                        string Summary = "同步员工离职信息失败，离职日期必须大于历史变动最后一次的变动时间！" + PublicFunction.Entity2Json(UserFire);
                        string NWErrMsg = "离职失败,离职日期必须大于历史变动最后一次的变动时间！";
                        rd = Addlog("-100", Summary, NWErrMsg, UserFire.UserID.ToString(), "UserID", Account);
                        return rd;
                    }
                    // When the latest record is a leave, it is being edited, and the new date is
                    // checked against the record before it. Unlike confirmation and change, leave
                    // never requires the latest record to be executed.
                    if (lastType == "4" && dtLast.Rows.Count>1)
                    {
                        DateTime userStartDate = PublicFuction.CStrToDate(dtLast.Rows[1]["ForceDate"].ToString());
                        if (userStartDate > UserFire.FireDate)
                        {
                            string Summary = "同步员工离职信息失败，离职日期必须大于离职前最后一次的变动时间！" + PublicFunction.Entity2Json(UserFire);
                            string NWErrMsg = "离职失败,离职日期必须大于离职前最后一次的变动时间！";
                            rd = Addlog("-100", Summary, NWErrMsg, UserFire.UserID.ToString(), "UserID", Account);
                            return rd;
                        }
                        
                    }
                    // Packs four row values into one string passed to the record. For example,
                    // workDate A, beginWorkDate B, FlowStatus C and UserStatus D give
                    // "||A|B||C|D". Null values become "" through CNullToStr.
                    string remarkNowPost = "||"+ PublicFuction.CNullToStr(dtUser.Rows[0]["workDate"]) + "|" + PublicFuction.CNullToStr(dtUser.Rows[0]["beginWorkDate"]) ;
                    remarkNowPost += "||" + PublicFuction.CNullToStr(dtUser.Rows[0]["FlowStatus"]) + "|" + PublicFuction.CNullToStr(dtUser.Rows[0]["UserStatus"]);
                    // A latest leave record is edited in place; any other type gets a new leave
                    // record.
                    if (lastType == "4")
                    {
                        // Children takes the leave date, IsDifficulty 3 marks the employee as
                        // left, and userStatus is set to 2.
                        userHT.Add("Children", UserFire.FireDate.ToString("yyyy-MM-dd"));
                        userHT.Add("IsDifficulty", "3");
                        userHT.Add("userStatus", "2");
                        // update1 edits the leave record by drLast["ID"]. The fire date is passed
                        // twice, matching the leave date and the last working date that the log
                        // reports, and remarkNowPost and the row's grade go along with it.
                        RC.Code = new HumanResourceLib.HumanInfo.ChangeDetail().update1("4", UserFire.UserName + "离职", UserFire.UserID.ToString(), dtUser.Rows[0]["DepartmentID"].ToString(), dtUser.Rows[0]["Post"].ToString(), dtUser.Rows[0]["Business"].ToString(), dtUser.Rows[0]["SalaryLevel"].ToString(), null
                                                   , null, null, null,
                                                   UserFire.Remark, null, "1", dtUser.Rows[0]["certificateName"].ToString(),
                                                   UserFire.FireDate.ToString("yyyy-MM-dd"), UserFire.FireDate.ToString("yyyy-MM-dd"),
                                                   remarkNowPost,
                                                   SystemUsers.UserID.ToString(), PublicFuction.CNullToInt64(drLast["ID"]).ToString(), null, null, dtUser.Rows[0]["GradeLevel"].ToString(), null);
                        // An executed leave record forces the row update below even for a future
                        // date.
                        if (drLast["IsRun"].ToString().Equals("1") || drLast["IsRun"].ToString().Equals("True"))
                        {
                            run = "1";
                        }
                        string IsNowExecute = "";
                        // Compares the full FireDate with the current time, while the later
                        // row-update test uses the date parsed at midnight.
                        if (UserFire.FireDate <= DateTime.Now)
                        {
                            IsNowExecute = ",是否立即执行：是";
                        }
                        else
                        {
                            IsNowExecute = ",是否立即执行：否";
                        }
                        // The log always reports the fire date as both the leave date and the last
                        // working date, followed by the immediate-execution flag.
                        string logstr = "修改员工" + dtUser.Rows[0]["UserName"].ToString() + "的离职记录,离职日期:" + UserFire.FireDate.ToString("yyyy-MM-dd") + (UserFire.FireDate.ToString("yyyy-MM-dd").Length > 0 ? ",最后工作日期:" + UserFire.FireDate.ToString("yyyy-MM-dd") : "") + IsNowExecute + ".";
                        new SystemOperationLog().add(logstr, "1040051056", "UserID", UserFire.UserID.ToString());
                    }
                    else
                    {
                        // The same three columns are prepared as on the edit path.
                        userHT.Add("Children", UserFire.FireDate.ToString("yyyy-MM-dd"));
                        userHT.Add("IsDifficulty", "3");
                        userHT.Add("userStatus", "2");
                        // Leave uses ChangeDetail.add rather than add1. Old values and the current
                        // IsDifficulty come from the row, all new placement values are null, and
                        // the fire date is passed twice with remarkNowPost.
                        RC.Code = new HumanResourceLib.HumanInfo.ChangeDetail().add(
                                    "4", UserFire.UserName + "离职", UserFire.UserID.ToString(),
                                    dtUser.Rows[0]["DepartmentID"].ToString(), dtUser.Rows[0]["Post"].ToString(),
                                    dtUser.Rows[0]["Business"].ToString(), dtUser.Rows[0]["SalaryLevel"].ToString(),
                                    null, null, null, null,
                                    UserFire.Remark, dtUser.Rows[0]["IsDifficulty"].ToString(), "1", dtUser.Rows[0]["CertificateName"].ToString(),
                                    UserFire.FireDate.ToString("yyyy-MM-dd"), UserFire.FireDate.ToString("yyyy-MM-dd"), remarkNowPost,
                                    SystemUsers.UserID.ToString(),
                                    null, null, dtUser.Rows[0]["GradeLevel"].ToString(), null, 
                                    dtUser.Rows[0]["BusinessLevel"].ToString(), null, null);
                        // A negative code returns before the work-class and attendance removals
                        // below.
                        if (RC.Code < 0)
                        {
                            string Summary = "同步员工离职信息失败！" + PublicFunction.Entity2Json(UserFire);
                            rd = Addlog("-100", Summary, "离职失败" + RC.Summary, UserFire.UserID.ToString(), "UserID", Account);
                            return rd;
                        }


                        // UserWorkClass.Del receives the user ID and the fire date as ForceDate.
                        // It runs right after the record is added, whether or not the leave date
                        // has arrived.
                        Hashtable userWorkHT = new Hashtable();
                        userWorkHT.Add("UserID", UserFire.UserID.ToString());
                        userWorkHT.Add("ForceDate", UserFire.FireDate.ToString("yyyy-MM-dd"));
                        // Only the new-record path removes work classes and attendance entries;
                        // editing an existing leave does not.
                        new HumanResourceLib.WorkClass.UserWorkClass().Del(userWorkHT);
                        //删除考勤的个人班次
                        new HumanResourceLib.Assess.WorkCheck.WorkCheck().DelWorkCheck(UserFire.FireDate.ToString("yyyy-MM-dd"), UserFire.UserID.ToString());
                        // Same immediate-execution flag as on the edit path, comparing the full
                        // FireDate with the current time.
                        string IsNowExecute = "";
                        if (UserFire.FireDate <= DateTime.Now)
                        {
                            IsNowExecute = ",是否立即执行：是";
                        }
                        else
                        {
                            IsNowExecute = ",是否立即执行：否";
                        }
                        // Same log layout as the edit path, worded as a new leave record.
                        string logstr = "新增员工" + dtUser.Rows[0]["UserName"].ToString() + "的离职记录,离职日期:" + UserFire.FireDate.ToString("yyyy-MM-dd") + (UserFire.FireDate.ToString("yyyy-MM-dd").Length > 0 ? ",最后工作日期:" + UserFire.FireDate.ToString("yyyy-MM-dd") : "") + IsNowExecute + ".";
                        new SystemOperationLog().add(logstr, "1040051056", "UserID", UserFire.UserID.ToString());

                    }
                }
                else
                {
                    // Reached only when the employee has no history records.
                    string Summary = "同步员工离职信息失败，员工没有入职信息！" + PublicFunction.Entity2Json(UserFire);
                    rd = Addlog("-100", Summary, "离职失败，员工没有入职信息！", UserFire.UserID.ToString(), "UserID", Account);
                    return rd;
                }
                // The fire date is parsed back to midnight, so a leave dated today applies now. A
                // future leave on the new-record path stores only the record and the removals
                // above.
                if (PublicFuction.CStrToDate(UserFire.FireDate.ToString("yyyy-MM-dd")) <= DateTime.Now || run == "1")
                {
                    //办理
                    new HumanResourceLib.HumanInfo.Contract().Balk(UserFire.FireDate.ToString("yyyy-MM-dd"), UserFire.UserID.ToString());
                    // Contract.Balk runs first with the fire date and user ID. Then the row takes
                    // the leave date and left status in one upInfo call.
                    RC.Code = new SystemUsers().upInfo(userHT, UserFire.UserID.ToString());
                    if (RC.Code < 0)
                    {
                        string Summary = "同步员工离职信息失败！" + PublicFunction.Entity2Json(UserFire);
                        rd = Addlog("-100", Summary, "离职失败" + RC.Summary, UserFire.UserID.ToString(), "UserID", Account);
                        return rd;
                    }

                }
            // Taken from the row as first read, just before the success reply.
            Account = dtUser.Rows[0]["Account"].ToString();
            string Summarym = "同步员工离职信息成功！" + PublicFunction.Entity2Json(UserFire);
            rd = Addlog("100", Summarym,"同步员工离职信息成功", UserFire.UserID.ToString(), "UserID", Account);
            return rd;
        }

    }
}
