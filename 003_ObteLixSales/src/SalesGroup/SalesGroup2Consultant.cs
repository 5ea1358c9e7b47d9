/*
 * Reads and maintains the Sales_SalesGroup2Consultant rows that attach a consultant to a sales
 * group within a precinct, and returns results as DataTables joined with user and department
 * details. Most lookups build a short " and ..." filter and hand it to the private Query(string,
 * ParameterList), which prefixes the shared join, so every condition must start with " and".
 * QueryByPrecinctUser narrows its result through CanSeeAllSales, a role-setting check, and
 * QueryPlanByPrecinctUser matches a user against the comma-separated VerifyUserID lists that the
 * seven-argument Add and Update write. IsExistsInGroup reuses the two-argument Query to detect a
 * consultant already in a group before insert or update.
 */
using System;
using System.Linq;
using System.Data;
using COSystemLib;
using System.Data.SqlClient;
using COSystemLib.Base;
using COSystemLib.Ado;
namespace ObteLix.Sales.SalesGroup
{
    /// <summary>
    /// 销售小组成员
    /// </summary>
    public class SalesGroup2Consultant
    {
        /// <summary>
        /// 根据销售小组查询
        /// </summary>
        /// <param name="groupID"></param>
        /// <returns></returns>
        public System.Data.DataTable QueryByGroup(Int64 groupID)
        {
            // The leading space and "and" are required because the text is appended directly after
            // the shared WHERE clause in the private Query.
            string conditional = " and gc.SalesGroupID = @GroupID";
            ParameterList param = new ParameterList();
            param.addParameter("@GroupID", SqlDbType.BigInt, 0, groupID);
            // Returns every member row of the group, or an empty table when the group has none.
            return Query(conditional, param);
        }
        /// <summary>
        /// 根据ID查询
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public System.Data.DataTable Query(Int64 ID)
        {
            // Filters on the link row's own ID, so at most one row comes back.
            string conditional = " and gc.ID = @ID";
            ParameterList param = new ParameterList();
            param.addParameter("@ID", SqlDbType.BigInt, 0, ID);
            return Query(conditional, param);
        }
        /// <summary>
        /// 查询一个员工是否在销售小组中
        /// </summary>
        /// <param name="consultantUserID"></param>
        /// <param name="GroupID"></param>
        /// <returns></returns>
        public System.Data.DataTable Query(Int64 consultantUserID, Int64 GroupID)
        {
            // Matches on both group and consultant, which lets IsExistsInGroup treat any returned
            // row as an existing membership.
            string conditional = " and gc.SalesGroupID = @GroupID and gc.ConsultantID=@ConsultantID";
            ParameterList param = new ParameterList();
            param.addParameter("@GroupID", SqlDbType.BigInt, 0, GroupID);
            param.addParameter("@ConsultantID", SqlDbType.BigInt, 0, consultantUserID);
            return Query(conditional, param);
        }
        /// <summary>
        /// Shared base for the filtered lookups: Condition is concatenated as raw SQL after the
        /// join predicate, and its placeholders must match the names added to param.
        /// </summary>
        private System.Data.DataTable Query(string Condition, ParameterList param)
        {
            // The comma join with System_Users acts as an inner join through the WHERE clause, so
            // link rows whose consultant has no user row are dropped, while the LEFT JOIN keeps
            // users without a department (department columns become null).
            string sql = " select gc.*,u.UserName,d.AncestorName as DepartmentFullName,d.DepartmentName  from Sales_SalesGroup2Consultant gc with(nolock) ,System_Users u with(nolock) left join System_Department d with(nolock) on u.DepartmentID = d.DepartmentID where gc.ConsultantID = u.UserID";
            sql += Condition;
            System.Data.DataTable dt = new System.Data.DataTable();
            DataSource.Query(sql, param, dt);
            return dt;
        }
        /// <summary>
        /// 按项目查询
        /// </summary>
        /// <param name="PrecinctID"></param>
        /// <returns></returns>
        public System.Data.DataTable QueryByPrecinct(Int64 PrecinctID)
        {
            // Sales_SalesGroup is left-joined, so a member row whose group no longer exists still
            // appears with a null GroupName; ordering is by the group's OrderNO.
            string sql = " select gc.*,sg.GroupName,u.UserName,u.Account,d.AncestorName as DepartmentFullName,d.DepartmentName  from Sales_SalesGroup2Consultant gc with(nolock) left join Sales_SalesGroup sg with(nolock) on gc.SalesGroupID = sg.ID  ,System_Users u  with(nolock) left join System_Department d with(nolock) on u.DepartmentID = d.DepartmentID where gc.ConsultantID = u.UserID and gc.PrecinctID = @PrecinctID order by sg.OrderNO";
            ParameterList param = new ParameterList();
            param.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PrecinctID);
            System.Data.DataTable dt = new System.Data.DataTable();
            DataSource.Query(sql, param, dt);
            return dt;
        }
        /// <summary>
        /// 按项目以及当前登录用户查询
        /// </summary>
        /// <param name="PrecinctID"></param>
        /// <param name="userID"></param>
        /// <returns></returns>
        public System.Data.DataTable QueryByPrecinctUser(Int64 PrecinctID, Int64 userID)
        {
            // QueryType 0 means the full precinct list is returned only when CanSeeAllSales allows
            // it.
            return QueryByPrecinctUser(PrecinctID, 0, userID);
        }

        public System.Data.DataTable QueryByPrecinctUser(Int64 PrecinctID, Int32 QueryType, Int64 userID)
        {
            string sql = "";
            ParameterList param = new ParameterList();
            // CanSeeAllSales checks SystemUsers.UserID, not the userID argument, while QueryType 1
            // forces the full list regardless of that setting.
            if (CanSeeAllSales() || QueryType == 1)
            {
                sql = @" 
SELECT  gc.* ,
        sg.GroupName ,
        u.UserName ,
        u.Account ,
        u.MobilePhone,
        u.UserStatus,
        d.AncestorName AS DepartmentFullName ,
        d.DepartmentName
FROM    Sales_SalesGroup2Consultant gc with(nolock)
        LEFT JOIN Sales_SalesGroup sg with(nolock) ON gc.SalesGroupID = sg.ID ,
        System_Users u with(nolock)
        LEFT JOIN System_Department d with(nolock) ON u.DepartmentID = d.DepartmentID
WHERE  
        gc.ConsultantID = u.UserID
        and gc.PrecinctID = @PrecinctID
ORDER BY sg.OrderNO";
            }
            else
            {
                //只能看到自己所在组的组员
                sql = " select gc.*,sg.GroupName,u.UserName,u.Account,u.MobilePhone,u.UserStatus,d.AncestorName as DepartmentFullName,d.DepartmentName  from Sales_SalesGroup2Consultant gc with(nolock) left join Sales_SalesGroup sg with(nolock) on gc.SalesGroupID = sg.ID ,Sales_SalesGroup2User sgu with(nolock), System_Users u with(nolock)  left join System_Department d with(nolock) on u.DepartmentID = d.DepartmentID where sgu.SalesGroupID=gc.SalesGroupID AND sgu.UserID=@UserID and gc.ConsultantID = u.UserID and gc.PrecinctID = @PrecinctID order by sg.OrderNO";
                param.addParameter("@UserID", SqlDbType.BigInt, 0, userID);
            }
            // Added in both branches because both queries filter on @PrecinctID, whereas @UserID
            // exists only in the restricted query.
            param.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PrecinctID);
            System.Data.DataTable dt = new System.Data.DataTable();
            DataSource.Query(sql, param, dt);
            return dt;
        }

        /// <summary>
        /// 按项目以及审核人查询
        /// </summary>
        /// <param name="PrecinctID"></param>
        /// <param name="userID"></param>
        /// <returns></returns>
        public System.Data.DataTable QueryPlanByPrecinctUser(Int64 PrecinctID, Int64 userID)
        {
            // Wrapping both sides in commas makes the search match whole IDs only: for
            // VerifyUserID "12,34" the list becomes ",12,34," and user 34 finds ",34,", but user 3
            // does not match ",3,". A row qualifies if the user is listed either on the member row
            // or on its group.
            string sql = @"
select gc.SalesGroupID,gc.ConsultantID,u.Account,sg.GroupName,u.UserName,d.DepartmentName 
from Sales_SalesGroup2Consultant gc with(nolock)
left join Sales_SalesGroup sg with(nolock) on gc.SalesGroupID = sg.ID 
,System_Users u  with(nolock)
left join System_Department d with(nolock) on u.DepartmentID = d.DepartmentID
where gc.ConsultantID = u.UserID and gc.PrecinctID = @PrecinctID 
AND (( CHARINDEX(',' + CAST(@UserID AS VARCHAR(10)) + ',', ',' + gc.VerifyUserID + ',') > 0
           OR CHARINDEX(',' + CAST(@UserID AS VARCHAR(10)) + ',',',' + sg.VerifyUserID + ',') > 0))
order by sg.OrderNO";
            ParameterList param = new ParameterList();
            param.addParameter("@UserID", SqlDbType.BigInt, 0, userID);
            param.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PrecinctID);
            System.Data.DataTable dt = new System.Data.DataTable();
            DataSource.Query(sql, param, dt);
            return dt;
        }
        /// <summary>
        /// 按员工及项目查询
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="PrecinctID"></param>
        /// <returns></returns>
        public System.Data.DataTable QueryByConsultant(Int64 UserID, Int64 PrecinctID)
        {
            // Returns one row per group the consultant belongs to in that precinct, which can be
            // several.
            string sql = " select gc.*,sg.GroupName,u.UserName,u.Account,d.AncestorName as DepartmentFullName,d.DepartmentName  from Sales_SalesGroup2Consultant gc with(nolock) left join Sales_SalesGroup sg with(nolock) on gc.SalesGroupID = sg.ID  ,System_Users u with(nolock) left join System_Department d with(nolock) on u.DepartmentID = d.DepartmentID where gc.ConsultantID = u.UserID and gc.ConsultantID = @UserID and gc.PrecinctID=@PrecinctID order by sg.OrderNO";
            ParameterList param = new ParameterList();
            param.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);
            param.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PrecinctID);
            System.Data.DataTable dt = new System.Data.DataTable();
            DataSource.Query(sql, param, dt);
            return dt;
        }
        /// <summary>
        /// 批量添加
        /// </summary>
        /// <param name="PrecinctID"></param>
        /// <param name="UserID"></param>
        /// <param name="GroupID"></param>
        /// <param name="Groups"></param>
        public string BatchAdd(Int64 PrecinctID, Int64 UserID, Int64 GroupID, string Groups)
        {
            string strResult = "";
            // A null or empty Groups string adds nothing and returns "", the success value.
            if (!string.IsNullOrEmpty(Groups))
            {
                // Despite the parameter name, each item is a consultant ID added to the single
                // GroupID. Empty items are skipped, so "5,,7," adds consultants 5 and 7.
                string[] arryGroups = Groups.Split(',');
                for (int i = 0; i < arryGroups.Length; i++)
                {
                    if (string.IsNullOrEmpty(arryGroups[i])) continue;
                    // A failed Add does not stop the loop: later IDs are still inserted, and the
                    // result only records that at least one failed.
                    if (Add(PrecinctID, GroupID, PublicFuction.CStrToInt64(arryGroups[i])) <= 0)
                    {
                        strResult = "关联组员失败!";
                    }
                }
            }
            // An empty string means every attempted insert returned a positive ID.
            return strResult;
        }

        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="PrecinctID"></param>
        /// <param name="GroupID"></param>
        /// <param name="ConsultantID"></param>
        /// <returns></returns>
        public Int64 Add(Int64 PrecinctID, Int64 GroupID, Int64 ConsultantID)
        {
            Int64 id = 0;
            // SCOPE_IDENTITY returns the identity created by this insert in this batch, and
            // selecting it as ID gives the caller the new row's key.
            string sql = "declare @MaxID bigint insert Sales_SalesGroup2Consultant(PrecinctID,SalesGroupID,ConsultantID) values(@PrecinctID,@SalesGroupID,@ConsultantID)  set @MaxID= SCOPE_IDENTITY() select @MaxID as ID";
            ParameterList param = new ParameterList();
            param.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PrecinctID);
            param.addParameter("@SalesGroupID", SqlDbType.BigInt, 0, GroupID);
            param.addParameter("@ConsultantID", SqlDbType.BigInt, 0, ConsultantID);

            System.Data.DataTable dt = new System.Data.DataTable();
            DataSource.Query(sql, param, dt);
            // If no row comes back, id stays 0, which BatchAdd treats as a failure.
            if (dt != null && dt.Rows.Count > 0)
            {
                id = PublicFuction.CNullToInt64(dt.Rows[0]["ID"]);
            }
            return id;
        }
        /// <summary>
        /// 按小组删除
        /// </summary>
        /// <param name="GroupID"></param>
        /// <returns></returns>
        public ReturnCode DeleteByGroup(Int64 GroupID)
        {
            // Removes every member of the group in one statement, not a single membership.
            string sql = "delete Sales_SalesGroup2Consultant where SalesGroupID=@SalesGroupID";
            ParameterList param = new ParameterList();
            param.addParameter("@SalesGroupID", SqlDbType.BigInt, 0, GroupID);
            return DataSource.Execute(sql, param);
        }
        /// <summary>
        /// 删除分组中的员工
        /// </summary>
        /// <param name="cid"></param>
        /// <returns></returns>
        public ReturnCode Delete(Int64 cid)
        {
            // cid is the link row's ID, not the consultant's user ID.
            string sql = "delete Sales_SalesGroup2Consultant where ID=@ID";
            ParameterList param = new ParameterList();
            param.addParameter("@ID", SqlDbType.BigInt, 0, cid);
            return DataSource.Execute(sql, param);
        }
        /// <summary>
        /// 根据姓名及项目获取员工
        /// </summary>
        /// <param name="name"></param>
        /// <param name="pid"></param>
        /// <returns></returns>
        public System.Data.DataTable GetConsultantCountByName(string name, long pid)
        {
            // GROUP BY gives one row per distinct consultant, so the row count is the number of
            // consultants in the precinct whose UserName equals name exactly.
            string sql = @"select gc.ConsultantID from Sales_SalesGroup2Consultant gc with(nolock),System_Users u with(nolock)  where gc.ConsultantID = u.UserID  and UserName=@UserName and gc.PrecinctID = @PrecinctID  group by gc.ConsultantID";
            ParameterList param = new ParameterList();
            param.addParameter("@PrecinctID", SqlDbType.BigInt, 0, pid);
            // The parameter is declared as NVarChar with size 20.
            param.addParameter("@UserName", SqlDbType.NVarChar, 20, name);
            System.Data.DataTable dt = new System.Data.DataTable();
            DataSource.Query(sql, param, dt);
            return dt;

        }

        /// <summary>
        /// 获取客户公海名称
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string GetIsCustomerPublicName(int value)
        {
            string result = "";
            // Only 1 maps to "是"; any other value, including 0 or negative numbers, yields "否".
            if (value == 1)
            {
                result = "是";
            }
            else
            {
                result = "否";
            }

            return result;
        }

        /// <summary>
        /// 加入销售小组
        /// </summary>
        /// <param name="precinctID"></param>
        /// <param name="groupID"></param>
        /// <param name="consultantUserID"></param>
        /// <param name="verifyUserID"></param>
        /// <param name="isCustomerPublic"></param>
        /// <param name="id"></param>
        /// <param name="VerifyUserName"></param>
        /// <returns></returns>
        public ReturnCode Add(Int64 precinctID, Int64 groupID, Int64 consultantUserID, string verifyUserID, int isCustomerPublic, out Int64 id, string VerifyUserName)
        {
            // id starts at 0 so the out value is defined even when the insert returns no row.
            id = 0;
            string sql = "declare @MaxID bigint insert Sales_SalesGroup2Consultant(PrecinctID,SalesGroupID,ConsultantID,IsCustomerPublic,VerifyUserID,VerifyUserName) values(@PrecinctID,@SalesGroupID,@ConsultantID,@IsCustomerPublic,@VerifyUserID,@VerifyUserName)  set @MaxID= SCOPE_IDENTITY() select @MaxID as ID";
            ParameterList param = new ParameterList();
            param.addParameter("@PrecinctID", SqlDbType.BigInt, 0, precinctID);
            param.addParameter("@SalesGroupID", SqlDbType.BigInt, 0, groupID);
            param.addParameter("@ConsultantID", SqlDbType.BigInt, 0, consultantUserID);
            param.addParameter("@IsCustomerPublic", SqlDbType.Int, 0, isCustomerPublic);
            // verifyUserID is stored as given; QueryPlanByPrecinctUser later reads it as a
            // comma-separated list of user IDs.
            param.addParameter("@VerifyUserID", SqlDbType.VarChar, 0, verifyUserID);
            param.addParameter("@VerifyUserName", SqlDbType.VarChar, 0, VerifyUserName);

            System.Data.DataTable dt = new System.Data.DataTable();
            // The ReturnCode from the query is passed back unchanged, so the caller must check
            // both it and id.
            ReturnCode rturnCode = DataSource.Query(sql, param, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                id = PublicFuction.CNullToInt64(dt.Rows[0]["ID"]);
            }
            return rturnCode;
        }
        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="id"></param>
        /// <param name="consultantUserID"></param>
        /// <param name="verifyUserID"></param>
        /// <param name="isCustomerPublic"></param>
        /// <param name="VerifyUserName"></param>
        /// <returns></returns>
        public ReturnCode Update(Int64 id, Int64 consultantUserID, string verifyUserID, int isCustomerPublic, string VerifyUserName)
        {
            // PrecinctID and SalesGroupID are not changed here; moving a group's members to
            // another precinct goes through UpdatePrecinct.
            string sql = "update Sales_SalesGroup2Consultant set ConsultantID=@ConsultantID,VerifyUserID=@VerifyUserID,IsCustomerPublic=@IsCustomerPublic,VerifyUserName=@VerifyUserName where ID=@ID ";
            ParameterList param = new ParameterList();
            param.addParameter("@ConsultantID", SqlDbType.BigInt, 0, consultantUserID);
            param.addParameter("@IsCustomerPublic", SqlDbType.Int, 0, isCustomerPublic);
            param.addParameter("@VerifyUserID", SqlDbType.VarChar, 0, verifyUserID);
            param.addParameter("@VerifyUserName", SqlDbType.VarChar, 0, VerifyUserName);
            param.addParameter("@ID", SqlDbType.BigInt, 0, id);
            ReturnCode rturnCode = DataSource.Execute(sql, param);
            return rturnCode;
        }



        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="newPrecinct"></param>
        /// <param name="GroupID"></param>
        /// <returns></returns>
        public ReturnCode UpdatePrecinct(Int64 newPrecinct, Int64 GroupID)
        {
            // Rewrites the precinct of every member row in the group at once, keeping members in
            // the same precinct as their group.
            string sql = "update Sales_SalesGroup2Consultant set PrecinctID=@PrecinctID where SalesGroupID=@SalesGroupID ";
            ParameterList param = new ParameterList();
            param.addParameter("@PrecinctID", SqlDbType.BigInt, 0, newPrecinct);
            param.addParameter("@SalesGroupID", SqlDbType.BigInt, 0, GroupID);

            ReturnCode rturnCode = DataSource.Execute(sql, param);
            return rturnCode;
        }


        /// <summary>
        /// 验证员工已在小组中
        /// </summary>
        /// <param name="consultantUserID"></param>
        /// <param name="GroupID"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool IsExistsInGroup(Int64 consultantUserID, Int64 GroupID, Int64 id)
        {
            bool flag = false;
            // Reuses the group-and-consultant lookup, so a row means the consultant is already in
            // that group.
            System.Data.DataTable dt = Query(consultantUserID, GroupID);
            if (dt != null && dt.Rows.Count > 0)
            {
                // When id > 0 the caller is editing an existing row, and the match counts as a
                // duplicate only if it is a different row. Editing row 8 when the consultant's
                // only row is 8 gives false, but a match on row 9 gives true. Only the first
                // returned row is compared.
                if (id > 0)
                {
                    if (PublicFuction.CNullToInt64(dt.Rows[0]["ID"]) != id)
                    {
                        flag = true;
                    }
                }
                else
                {
                    // With id 0 (a new insert), any existing membership is a duplicate.
                    flag = true;
                }
            }
            return flag;
        }

        #region 权限验证 判断是否设置为可查看所有销售

        /// <summary>
        /// 判断是否设置为可查看所有销售
        /// </summary>
        /// <returns></returns>
        private bool CanSeeAllSales()
        {
            // Gathers the TypeValue for TypeID 30 from every role the user holds; the WHERE filter
            // on b.UserID makes the LEFT JOIN behave as an inner join.
            string sqlCheck = @"
SELECT  TypeValue
FROM    dbo.System_RoleSpecialValue a with(nolock)
        LEFT JOIN System_RoleUser b with(nolock) ON a.RoleID = b.RoleID
WHERE   b.UserID = @userid
        AND TypeID = 30";
            ParameterList param = new ParameterList();
            param.addParameter("@userid", SqlDbType.BigInt, 0, SystemUsers.UserID);
            System.Data.DataSet checkds = new DataSet();
            DataSource.Query(sqlCheck.ToString(), param, checkds);
            bool canSee = false;
            // A single role with TypeValue "1" is enough. With no matching rows, or no value equal
            // to "1", the result stays false.
            foreach (System.Data.DataRow checkdr in checkds.Tables[0].Rows)
            {
                if (checkdr[0].ToString() == "1")
                {
                    canSee = true;
                    break;
                }
            }
            return canSee;
        }
        #endregion

    }
}
