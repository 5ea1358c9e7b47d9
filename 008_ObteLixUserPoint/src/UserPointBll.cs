/*
 * Queries coupons and coupon send records, changes and deletes coupons, and works out which
 * departments a user manages. GetCouponsBase supplies shared select and join text ending in a
 * WHERE clause, so both GetCoupons overloads only append "and" filters and an order by;
 * GetSendDetail builds its own text the same way. Filters come from '|'-separated strings with a
 * fixed position for each field: typed text is bound as parameters, while numeric values and
 * session department lists are formatted into the SQL. GetSendDetail combines GetUserManageUnit
 * from here with GetSendTypePermissionByUserId and ToIdList from the other part of the class.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using COSystemLib.Base;
using COSystemLib;
using COSystemLib.Ado;
using System.Web;

namespace ObteLix.UserPoint
{
    public partial class UserPointBll
    {
        /// <summary>
        /// 获取用户管理单元权限
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public List<string> GetUserManageUnit(long userId)
        {
            List<string> li = new List<string>();
            StringBuilder sb = new StringBuilder();
            // A recursive CTE starts from the departments listed for the user in the manage table
            // and keeps adding every department whose FatherDepartmentID is already in the set, so
            // it covers the whole subtree under each managed department.
            sb.Append("WITH cte AS\r\n");
            sb.Append("(\r\n");
            sb.Append("SELECT DepartmentID,FatherDepartmentID,IsManage FROM dbo.System_Department \r\n");
            sb.Append("WHERE DepartmentID IN(\r\n");
            // userId is a long, formatted into both user lookups of this SQL.
            sb.AppendFormat("SELECT DepartmentID FROM dbo.System_UserDepartmentManage WHERE UserID = {0}\r\n", userId);
            sb.Append(")\r\n");
            sb.Append("UNION ALL\r\n");
            sb.Append("SELECT d.DepartmentID,d.FatherDepartmentID,d.IsManage FROM cte c \r\n");
            sb.Append("INNER JOIN System_Department d ON c.DepartmentID = d.FatherDepartmentID\r\n");
            sb.Append(")\r\n");
            //是管理单元
            sb.Append("SELECT DISTINCT DepartmentID FROM cte WHERE IsManage = 1\r\n");
            // UNION ALL keeps duplicates between the two halves, so a department can appear twice
            // in the returned list.
            sb.Append("UNION ALL\r\n");
            //如果管理单元权限为一级成本部门，那么以下部门为所有二级部门
            sb.Append("Select AA.DepartmentID From System_Department AA \r\n");
            // This half adds every department in the table with IsManage = 1, but only when the
            // user has a manage row whose DepartmentID is 0.
            sb.Append("Where Exists(\r\n");
            sb.AppendFormat("Select 1 From System_UserDepartmentManage M Where M.UserID={0}\r\n", userId);
            sb.Append("And M.DepartmentID=0\r\n");
            sb.Append(")\r\n");
            sb.Append("And AA.IsManage=1\r\n");
            DataTable dt = new DataTable();
            DataSource.Query(sb.ToString(), null, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // IDs are returned as strings in query order, and an empty list means no
                    // managed departments were found.
                    string depId = dt.Rows[i]["DepartmentID"].ToString();
                    li.Add(depId);
                }
            }
            return li;
        }

        /// <summary>
        /// 查询优惠劵数据
        /// </summary>
        /// <param name="condition"></param>
        /// <param name="isToExcel">是否要导出Excel</param>
        /// <returns></returns>
        public DataTable GetCoupons(string condition, bool isToExcel)
        {
            // The base text already ends with "where a.IsCanceled = 0", so every filter below
            // begins with "and".
            StringBuilder sb = GetCouponsBase(isToExcel);
            ParameterList parameter = new ParameterList();
            if (!string.IsNullOrEmpty(condition))
            {
              
                    string[] strArr = condition.Split('|');
                    // A condition with no '|' is treated as a single coupon ID and parsed as long,
                    // so a non-numeric single value throws FormatException.
                    if (strArr.Length == 1)
                    {
                        sb.AppendFormat("and a.ID = {0}", long.Parse(condition));
                    }
                    else
                    {
                        // Otherwise the positions are 0 coupon no, 1 owner name, 2 company path, 3
                        // and 4 send date range, 5 status list, 6 mobile, 7 send type and 8 send
                        // year. At least nine fields are needed, and an empty field adds no
                        // filter.
                        if (!string.IsNullOrEmpty(strArr[0]))
                        {
                            sb.Append(" and a.CouponsNo like '%' + @CouponsNo + '%'");
                            parameter.addParameter("@CouponsNo", SqlDbType.VarChar, 200, strArr[0].Trim());
                        }
                        if (!string.IsNullOrEmpty(strArr[1]))
                        {
                            sb.Append(" and f.UserName like '%' + @UserName + '%'");
                            parameter.addParameter("@UserName", SqlDbType.VarChar, 200, strArr[1].Trim());
                        }
                        if (!string.IsNullOrEmpty(strArr[2]))
                        {
                            sb.Append(" and d.AncestorName like '%' + @AncestorName + '%'");
                            parameter.addParameter("@AncestorName", SqlDbType.VarChar, 500, strArr[2].Trim());
                        }
                        if (!string.IsNullOrEmpty(strArr[3]))
                        {
                            // The send date is compared as yyyy-mm-dd text from style 120, so the
                            // range is only correct when the inputs use that same form.
                            sb.Append(" and convert(varchar(10),a.SendDate,120) >= @BeginSendDate");
                            parameter.addParameter("@BeginSendDate", SqlDbType.VarChar, 50, strArr[3]);
                        }
                        if (!string.IsNullOrEmpty(strArr[4]))
                        {
                            sb.Append(" and convert(varchar(10),a.SendDate,120) <= @EndSendDate");
                            parameter.addParameter("@EndSendDate", SqlDbType.VarChar, 50, strArr[4]);
                        }
                        if (!string.IsNullOrEmpty(strArr[5]))
                        {
                            // The status list goes through ToIdList, so only numeric entries reach
                            // IN(...), and a list with none gives IN(-1).
                            sb.AppendFormat(" and a.IsSubmitCheck in({0})", ToIdList(strArr[5]));
                        }
                        if (!string.IsNullOrEmpty(strArr[6]))
                        {
                            sb.Append(" and a.MobilePhone like '%' + @MobilePhone + '%'");
                            parameter.addParameter("@MobilePhone", SqlDbType.VarChar, 200, strArr[6].Trim());
                        }
                        if (!string.IsNullOrEmpty(strArr[7]))
                        {
                            // A send type of "-1" means all types and adds no filter.
                            if (!strArr[7].Equals("-1"))
                            {
                                sb.Append(" and p1.ParamValue = @SendType");
                                parameter.addParameter("@SendType", SqlDbType.VarChar, 50, strArr[7]);
                            }
                        }
                        if (!string.IsNullOrEmpty(strArr[8]))
                        {
                            sb.Append(" and j.SendYear like '%' + @SendYear + '%'");
                            parameter.addParameter("@SendYear", SqlDbType.VarChar, 50, strArr[8]);
                        }
                        // The session's ManageDepartmentsID text is used as is, and the department
                        // restriction is skipped when the session has none. It applies only in
                        // this multi-field branch; a lookup by a single ID has no department
                        // check.
                        string manageDepIDs = HttpContext.Current.Session["ManageDepartmentsID"] == null ? "" : HttpContext.Current.Session["ManageDepartmentsID"].ToString();
                        string userId = HttpContext.Current.Session["UserID"].ToString();
                        if (!string.IsNullOrEmpty(manageDepIDs))
                        {
                            sb.AppendFormat(" and d.DepartmentID in ({0})", manageDepIDs);
                            
                        }

                    }
                
            }
            // The single-ID and filtered branches, and an empty condition, all finish with the
            // same ordering by coupon number.
            sb.Append(" order by a.CouponsNo");
            DataTable dt = new DataTable();
            DataSource.Query(sb.ToString(), parameter, dt);
            return dt;
        }

        /// <summary>
        /// 根据用户Id获取优惠券集合
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public DataTable GetCoupons(long userId)
        {

            StringBuilder sb = GetCouponsBase(false);
            // Returns only the owner's coupons that have IsSubmitCheck 2, with the screen column
            // set.
            sb.AppendFormat("and a.UserID = {0} and a.IsSubmitCheck = 2", userId);
            sb.Append(" order by a.CouponsNo");
            DataTable dt = new DataTable();
            DataSource.Query(sb.ToString(), null, dt);
            return dt;
        }

        /// <summary>
        /// 获取SQL语句
        /// </summary>
        /// <param name="isToExcel"></param>
        /// <returns></returns>
        private static StringBuilder GetCouponsBase(bool isToExcel)
        {
            StringBuilder sb = new StringBuilder();
            // The screen variant selects every coupon column plus joined user and department
            // names, a status label and '|'-joined attachment URLs, names and IDs. The export
            // variant selects a fixed set of columns with Chinese aliases that serve as sheet
            // headers.
            if (!isToExcel)
            {
                sb.Append("select a.*,b.UserName as SendUserName,d.DepartmentName as SendCompany,d.AncestorName as SendCompanyFullName\r\n");
                sb.Append(",isnull(c.UserName,'') as CheckUserName,\r\n");
                sb.Append("isnull(e.UserName,'') as ModifyUserName,");
                sb.Append("isnull(f.UserName,'') as UserName,");
                // IsSubmitCheck 0 to 5 get a display label, and any other value gets an empty one;
                // the export variant uses the same mapping.
                sb.Append("case a.IsSubmitCheck\r\n");
                sb.Append("when 0 then '待提交'\r\n");
                sb.Append("when 1 then '已提交'\r\n");
                sb.Append("when 2 then '已审核'\r\n");
                sb.Append("when 3 then '已退回'\r\n");
                sb.Append("when 4 then '已拒绝'\r\n");
                sb.Append("when 5 then '反审核'\r\n");
                sb.Append("else '' end as SubmitCheckName,g.AncestorName,p1.ParamValueName as SendTypeName,j.SendYear,j.SendType\r\n");
                sb.Append(",(SELECT STUFF(\r\n");
                sb.Append("(SELECT '|' + REPLACE(URL,'\\','/') FROM dbo.System_File WHERE FileID = a.FileID FOR XML PATH('')),1,1,''\r\n");
                sb.Append(")) AS Files,\r\n");
                sb.Append("(SELECT STUFF(\r\n");
                sb.Append("(SELECT '|' + [FileName] FROM dbo.System_File WHERE FileID = a.FileID FOR XML PATH('')),1,1,''\r\n");
                sb.Append(")) AS FileNames,\r\n");
                sb.Append("(SELECT STUFF(\r\n");
                sb.Append("(SELECT '|' + CONVERT(VARCHAR(10),ID) FROM dbo.System_File WHERE FileID = a.FileID FOR XML PATH('')),1,1,''\r\n");
                sb.Append(")) AS FileIDS\r\n");
            }
            else
            {
                sb.Append("select a.CouponsNo as 优惠劵号,isnull(f.UserName,'') as 姓名,a.MobilePhone as 手机号码,\r\n");
                sb.Append("a.FaceValue as 面额,a.CanUseAmount as 可用余额,a.UsedAmount as 使用金额,\r\n");
                sb.Append("a.FreezeAmount as 冻结金额,\r\n");
                sb.Append("case a.IsSubmitCheck\r\n");
                sb.Append("when 0 then '待提交'\r\n");
                sb.Append("when 1 then '已提交'\r\n");
                sb.Append("when 2 then '已审核'\r\n");
                sb.Append("when 3 then '已退回'\r\n");
                sb.Append("when 4 then '已拒绝'\r\n");
                sb.Append("when 5 then '反审核'\r\n");
                sb.Append("else '' end as 审核状态,\r\n");
                sb.Append("isnull(c.UserName,'') as 审核人,d.AncestorName as 发放公司,p1.ParamValueName as 发放类型,j.SendYear as 发放年份,\r\n");
                sb.Append("b.UserName as 发放人,convert(varchar(10),a.SendDate,120) as 发放时间\r\n");
            }
            // Both variants share these joins and the closing "where a.IsCanceled = 0" line, which
            // callers extend with "and ..." clauses and an order by.
            sb.Append("from Sales_Coupons a\r\n");
            sb.Append("left join System_Users b on a.SendUserID = b.UserID\r\n");
            sb.Append("left join System_Users c on a.CheckUserID = c.UserID\r\n");
            sb.Append("left join System_Department d on d.DepartmentID = a.DepartmentID\r\n");
            sb.Append("left join System_Users e on a.ModifyUserID = e.UserID\r\n");
            sb.Append("left join System_Users f on a.UserID = f.UserID\r\n");
            sb.Append("left join System_Department g on g.DepartmentID = f.DepartmentID\r\n");
            sb.Append("left join System_UserPermission h on h.UserID = b.UserID\r\n");
            sb.Append("left join Sales_SendDetail j on j.CouponsID = a.ID\r\n");
            // The send-type name is found by matching SendType, converted to text, within one
            // fixed parameter type.
            sb.Append("left join System_ParamValue p1 on p1.ParamValue = convert(varchar(10),j.SendType) and p1.ParamTypeID = 25081510\r\n");
            sb.Append("where a.IsCanceled = 0\r\n");
            return sb;
        }

        /// <summary>
        /// 删除优惠劵数据
        /// </summary>
        /// <param name="id"></param>
        /// <param name="dataTable"></param>
        /// <returns></returns>
        public ReturnCode DeleteCoupons(string id, out DataTable dataTable)
        {
            ParameterList parameter = new ParameterList();
            // id is parsed as long, so an empty or non-numeric id throws before the call; the
            // procedure's rows come back through dataTable.
            parameter.addParameter("@Id", SqlDbType.BigInt,0, long.Parse(id));
            parameter.addParameter("@OperatorUserID",SqlDbType.BigInt,0,SystemUsers.UserID);
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("Sales_UserPoint_Delete",parameter,dt);
            dataTable = dt;
            return rc;

        }

        /// <summary>
        /// 批量删除优惠券
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public ReturnCode BatchDeleteCoupons(string ids)
        {
            ParameterList parameter = new ParameterList();
            // Unlike the batch check and SMS methods, ids is sent exactly as given, without
            // removing a trailing character.
            parameter.addParameter("@Ids", SqlDbType.VarChar,2000, ids);
            parameter.addParameter("@OperatorUserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("Sales_UserPoint_BatchDelete", parameter, dt);
            return rc;
        }
  

        /// <summary>
        /// 修改优惠劵数据
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public ReturnCode ModifyCoupins(string data,long fileId, out DataTable dataTable)
        {
            // data must contain every key read below, or KeyNotFoundException is thrown. ID,
            // FaceValue, UserID, SendCompanyId and SendType are parsed, so an empty value in any
            // of them throws FormatException.
            Dictionary<string,string> dic = ConditionToDict(data);
            ParameterList parameter = new ParameterList();

                parameter.addParameter("@CardID", SqlDbType.VarChar,50, dic["CardID"]);
                parameter.addParameter("@MobilePhone", SqlDbType.VarChar,20, dic["MobilePhone"]);
                parameter.addParameter("@ID", SqlDbType.Int,0, int.Parse(dic["ID"]));
                parameter.addParameter("@FaceValue", SqlDbType.Decimal,20, decimal.Parse(dic["FaceValue"]));
                parameter.addParameter("@UserName", SqlDbType.VarChar,100, dic["UserName"]);
                parameter.addParameter("@UserID", SqlDbType.Int,0, int.Parse(dic["UserID"]));
                parameter.addParameter("@SendCompany", SqlDbType.VarChar,200, dic["SendCompany"]);
                parameter.addParameter("@SendCompanyId", SqlDbType.Int,0, int.Parse(dic["SendCompanyId"]));
                parameter.addParameter("@OperatorUserID", SqlDbType.Int, 0, SystemUsers.UserID);
                parameter.addParameter("@SendType", SqlDbType.Int,0, dic["SendType"] == null ? -1 : int.Parse(dic["SendType"]));
                parameter.addParameter("@ChangeData", SqlDbType.VarChar,2000, dic["ChangeData"]);
                parameter.addParameter("@FileId", SqlDbType.BigInt,0, fileId);
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("Sales_UserPoint_Modify",parameter,dt);
            dataTable = dt;
            return rc;

        }

        /// <summary>
        /// 获取个人优惠劵发放情况
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        public DataTable GetPersonalSendDetail(string condition)
        {
            // When condition is empty or has only one field, all filters are sent empty and the
            // send type is sent as 0.
            string couponsNo = string.Empty;
            string userName = string.Empty;
            string sendCompanyName = string.Empty;
            string beginSendDate = string.Empty;
            string endSendDate = string.Empty;
            string mobilePhone = string.Empty;
            string sendType = "0";
            string sendYear = string.Empty;
            if (!string.IsNullOrEmpty(condition))
            {     
                string[] strArr = condition.Split('|');
                // With two or more fields, positions 0 to 5, 7 and 8 are read, so at least nine
                // fields are needed. The phone comes from position 4 and the company name from
                // position 5, which is a different order from the other filter strings.
                if (strArr.Length > 1)
                {
                    couponsNo = strArr[0].Trim();
                    userName = strArr[1].Trim();
                    sendCompanyName = strArr[5].Trim();
                    beginSendDate = strArr[2].Trim();
                    endSendDate = strArr[3].Trim();
                    mobilePhone = strArr[4].Trim();
                    sendType = strArr[7].Trim();
                    sendYear = strArr[8].Trim();

                }
                
            }
            ParameterList parameter = new ParameterList();
            parameter.addParameter("@CouponsNo", SqlDbType.NVarChar,50, couponsNo);
            parameter.addParameter("@UserName", SqlDbType.NVarChar,50, userName);
            parameter.addParameter("@SendCompanyName", SqlDbType.NVarChar,200, sendCompanyName);
            parameter.addParameter("@BeginSendDate", SqlDbType.VarChar,10, beginSendDate);
            parameter.addParameter("@EndSendDate", SqlDbType.VarChar,10, endSendDate);
            parameter.addParameter("@MobilePhone", SqlDbType.VarChar, 20, mobilePhone);
            // int.Parse also runs on a send type taken from condition, so an empty field 7 throws
            // FormatException.
            parameter.addParameter("@SendType", SqlDbType.Int, 0, int.Parse(sendType));
            parameter.addParameter("@SendYear",SqlDbType.VarChar,10,sendYear);
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("UserPoint_PersonalSendDetail",parameter,dt);

            // The ReturnCode is not inspected; only the rows are returned.
            return dt;

        }

        /// <summary>
        /// 查询优惠劵发放详情
        /// </summary>
        /// <param name="condition"></param>
        /// <param name="isToExcel">是否要导出Excel</param>
        /// <returns></returns>
        public DataTable GetSendDetail(string condition,bool isToExcel)
        {
            StringBuilder sb = new StringBuilder();
            ParameterList parameter = new ParameterList();

            // The screen variant returns send-record columns with coupon amounts, status label,
            // use and transfer counts, checker and attachments. The export variant returns fixed
            // columns with Chinese aliases that serve as sheet headers.
            if (!isToExcel)
            {
                sb.Append("select a.*,isnull(b.UserName,'') as UserName,isnull(c.DepartmentName,'') as SendCompany,c.AncestorName as SendCompanyFullName,c.DepartmentId as SendCompanyId\r\n");
                sb.Append(",d.IsSubmitCheck,d.CouponsNo,d.FaceValue,d.CanUseAmount as CouponsCanUseAmount,d.UsedAmount,d.FreezeAmount,convert(varchar(10),a.SendDate,120) as SendDateF,\r\n");
                sb.Append("case d.IsSubmitCheck\r\n");
                sb.Append("when 0 then '待提交'\r\n");
                sb.Append("when 1 then '已提交'\r\n");
                sb.Append("when 2 then '已审核'\r\n");
                sb.Append("when 3 then '已退回'\r\n");
                sb.Append("when 4 then '已拒绝'\r\n");
                sb.Append("when 5 then '反审核'\r\n");
                sb.Append("else '' end as SubmitCheckName,e.AncestorName,p1.ParamValueName as SendTypeName,a.SendYear\r\n");
                // UsedCount and TransferCount count the coupon's detail rows with TradeType 4 and
                // TradeType 1.
                sb.Append(",(select count(*) from Sales_CouponsDetail where CouponsID = d.ID and TradeType in (4)) as UsedCount\r\n");
                sb.Append(",(select count(*) from Sales_CouponsDetail where CouponsID = d.ID and TradeType in (1)) as TransferCount\r\n");
                sb.Append(",u1.UserName AS CheckUserName,d.CheckIdea\r\n");
                sb.Append(",(SELECT STUFF(\r\n");
                sb.Append("(SELECT '|' + REPLACE(URL,'\\','/') FROM dbo.System_File WHERE FileID = d.FileID FOR XML PATH('')),1,1,''\r\n");
                sb.Append(")) AS Files,\r\n");
                sb.Append("(SELECT STUFF(\r\n");
                sb.Append("(SELECT '|' + [FileName] FROM dbo.System_File WHERE FileID = d.FileID FOR XML PATH('')),1,1,''\r\n");
                sb.Append(")) AS FileNames,\r\n");
                sb.Append("(SELECT STUFF(\r\n");
                sb.Append("(SELECT '|' + CONVERT(VARCHAR(10),ID) FROM dbo.System_File WHERE FileID = d.FileID FOR XML PATH('')),1,1,''\r\n");
                sb.Append(")) AS FileIDS\r\n");
            }
            else
            {
                sb.Append("select d.CouponsNo as 优惠劵号,isnull(b.UserName,'') as 姓名,a.MobilePhone as 手机号码,\r\n");
                sb.Append("a.CardID as 证件号码,a.SendAmount as 发放金额,c.AncestorName as 发放公司,p1.ParamValueName as 发放类型,\r\n");
                sb.Append("a.SendYear as 发放年份,convert(varchar(10),a.SendDate,120) as 发放时间,\r\n");
                sb.Append("case d.IsSubmitCheck\r\n");
                sb.Append("when 0 then '待提交'\r\n");
                sb.Append("when 1 then '已提交'\r\n");
                sb.Append("when 2 then '已审核'\r\n");
                sb.Append("when 3 then '已退回'\r\n");
                sb.Append("when 4 then '已拒绝'\r\n");
                sb.Append("when 5 then '反审核'\r\n");
                sb.Append("else '' end as 审核状态,\r\n");
                sb.Append("a.Remark as 备注\r\n");
            }
            sb.Append("from Sales_SendDetail a\r\n");
            sb.Append("left join Sales_Coupons d on a.CouponsID = d.ID\r\n");
            sb.Append("left join System_Users b on a.UserID = b.UserID\r\n");
            sb.Append("LEFT JOIN System_users u1 ON u1.UserID = d.CheckUserID\r\n");
            sb.Append("left join System_Department c on c.DepartmentID = a.DepartmentID\r\n");
            sb.Append("left join System_Department e on e.DepartmentID = b.DepartmentID\r\n");
            sb.Append("left join System_ParamValue p1 on p1.ParamValue = convert(varchar(10),a.SendType) and p1.ParamTypeID = 25081510\r\n");
            // Testing d.IsCanceled in the WHERE clause drops send records whose coupon is missing
            // or canceled, even though the coupon join is a left join.
            sb.Append("where d.IsCanceled = 0\r\n");
            if (!string.IsNullOrEmpty(condition))
            {
                string[] strArr = condition.Split('|');
                if (strArr.Length == 1)
                {
                    // A condition with no '|' is a single coupon ID, parsed as long and formatted
                    // in; no permission filter applies in this branch.
                    sb.AppendFormat("and d.ID = {0}", long.Parse(condition));
                }
                else
                {
                    // Some of these appends have no leading space and rely on the line break or trailing
                    // space before them; a new filter needs its own leading space.
                    if (!string.IsNullOrEmpty(strArr[0]))
                    {
                        sb.Append("and d.CouponsNo like '%' + @CouponsNo + '%'");
                        parameter.addParameter("@CouponsNo", SqlDbType.VarChar, 200, strArr[0].Trim());
                    }
                    if (!string.IsNullOrEmpty(strArr[1]))
                    {
                        sb.Append("and b.UserName like '%' + @UserName + '%'");
                        parameter.addParameter("@UserName", SqlDbType.VarChar, 200, strArr[1].Trim());
                    }
                    if (!string.IsNullOrEmpty(strArr[2]))
                    {
                        sb.Append("and convert(varchar(10),d.SendDate,120) >= @BeginSendDate");
                        parameter.addParameter("@BeginSendDate", SqlDbType.VarChar, 50, strArr[2]);
                    }
                    if (!string.IsNullOrEmpty(strArr[3]))
                    {
                        sb.Append(" and convert(varchar(10),d.SendDate,120) <= @EndSendDate");
                        parameter.addParameter("@EndSendDate", SqlDbType.VarChar, 50, strArr[3]);
                    }
                    if (!string.IsNullOrEmpty(strArr[4]))
                    {
                        sb.Append(" and d.MobilePhone like '%' + @MobilePhone + '%'");
                        parameter.addParameter("@MobilePhone", SqlDbType.VarChar, 200, strArr[4].Trim());
                    }
                    if (!string.IsNullOrEmpty(strArr[5]))
                    {
                        sb.Append(" and c.AncestorName like '%' + @AncestorName + '%'");
                        parameter.addParameter("@AncestorName", SqlDbType.VarChar, 500, strArr[5].Trim());
                    }
                    // Only field 6 has a length guard. Fields 7, 8 and 9 are read without one, so
                    // a multi-field condition must still carry at least ten fields.
                    if (strArr.Length > 6)
                    {
                        if (!string.IsNullOrEmpty(strArr[6]))
                        {
                            sb.AppendFormat(" and d.IsSubmitCheck in({0})", ToIdList(strArr[6]));
                        }
                    }

                    if (!string.IsNullOrEmpty(strArr[7]))
                    {
                        if (strArr[7] != "-1")
                        {
                            sb.Append(" and p1.ParamValue = @SendType");
                            parameter.addParameter("@SendType", SqlDbType.VarChar, 50, strArr[7]);
                        }
                    }
                    if (!string.IsNullOrEmpty(strArr[8]))
                    {
                        sb.Append(" and a.SendYear like '%' + @SendYear + '%'");
                        parameter.addParameter("@SendYear", SqlDbType.VarChar, 50, strArr[8].Trim());
                    }
                    // When field 9 equals the exact literal tested here, the results are further
                    // limited by the user's send-type permissions and managed departments.
                    if (strArr[9] == "250815")
                    { 
                        string userId = HttpContext.Current.Session["UserID"].ToString();                  
                        // 判断用户是否有发放类型权限
                        string values = GetSendTypePermissionByUserId(long.Parse(userId));
                        // With no permitted send types the clause becomes IN(-1), so only rows
                        // whose SendType is -1 could match.
                        sb.AppendFormat(" and a.SendType in({0})", string.IsNullOrEmpty(values) ? "-1" : values);
                        //获取用户管理单元权限
                        List<string> list = GetUserManageUnit(SystemUsers.UserID);
                        string manageUnit = string.Empty;
                        if (list != null && list.Count > 0)
                        {
                            // Unit IDs are joined with commas, so [3, 7] becomes "3,7". When the
                            // list is empty no department clause is added, and send records are
                            // then not limited by department.
                            for (int i = 0; i < list.Count; i++)
                            {
                                manageUnit += list[i] + ",";
                            }
                            manageUnit = manageUnit.Substring(0, manageUnit.Length - 1);
                            sb.AppendFormat(" and c.DepartmentId in({0}) ", manageUnit);
                        }
                    }
                }
            }
            // Every branch ends with the same ordering by coupon number, and the collected
            // parameters are bound for the whole text.
            sb.Append(" order by d.CouponsNo");
            DataTable dt = new DataTable();
            DataSource.Query(sb.ToString(), parameter, dt);
            return dt;

        }
    }
}
