/*
 * Reads and writes sales groups in Sales_SalesGroup and their member rows in
 * Sales_SalesGroup2User, using SQL built here and sent through DataSource. Add and Update first
 * look up the project and name with Query(PrecinctID, GroupName) to refuse a duplicate. They then
 * write the group row and call DoAddGroup2User to replace the member list from the comma-separated
 * userIDs. Update also calls SalesGroup2Consultant.UpdatePrecinct with the project and group ID.
 * Add and Update report success as an empty string and failure as a message, while Delete returns
 * the ReturnCode of its batch.
 */
using System;
using System.Text;
using System.Data;
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;

namespace ObteLix.Sales.SalesGroup
{
    public class SalesGroup
    {
        /// <summary>
        /// 根据权限查询销售组
        /// </summary>
        /// <param name="precinctID">项目ID</param>
        /// <param name="userID">用户ID</param>
        /// <returns>DataTable</returns>
        public DataTable QueryByPrecinct(long precinctID, long userID)
        {
            // With a non-zero precinctID, only that project is returned. With 0, a project is
            // dropped when the user holds some role there without the @MenuID right and no role
            // there with it. Every result must also be a project listed for the user in
            // CRM_OperatorHouse. ConsultantCount comes from a grouped count joined left, so a
            // group with no consultants shows 0. The comma join with CRM_HouseInfo drops groups
            // whose project has no row there.
            string select = @"select sg.*,hi.ResName,isnull(gcc.ConsultantCount,0) as ConsultantCount from Sales_SalesGroup sg
                             left join (select SalesGroupID,COUNT(*) as ConsultantCount
                                from Sales_SalesGroup2Consultant gc with(nolock) group by gc.SalesGroupID
                             ) gcc on sg.ID = gcc.SalesGroupID
                             ,CRM_HouseInfo hi
                             where sg.PrecinctID = hi.ID and ((hi.ID=@PrecinctID and @PrecinctID<>0) or (@PrecinctID=0 and sg.PrecinctID not in (select PrecinctID from Sales_UserPrecinctRole where UserID = @UserID and RoleID not in (SELECT RoleID FROM System_RoleRight where MenuID = @MenuID) and PrecinctID not in ( select PrecinctID from Sales_UserPrecinctRole where UserID = @UserID  and RoleID in (SELECT RoleID FROM System_RoleRight where MenuID = @MenuID)))))
AND sg.PrecinctID IN (select HouseID from CRM_OperatorHouse with(nolock) where OperatorCode=@UserID)
order by sg.PrecinctID, sg.OrderNO";

            ParameterList pl = new ParameterList();
            pl.addParameter("@PrecinctID", SqlDbType.BigInt, 0, precinctID);
            pl.addParameter("@UserID", SqlDbType.VarChar, 20, userID);
            pl.addParameter("@MenuID", SqlDbType.VarChar, 20, "250512");//销售组维护

            DataTable dt = new DataTable();
            DataSource.Query(select, pl, dt);

            return dt;
        }


        /// <summary>
        /// 根据Precinct查询
        /// </summary>
        /// <param name="precinctID">precinctID</param>
        /// <returns>DataTable</returns>
        public DataTable QueryByPrecinct(long precinctID)
        {
            // Returns only ID and GroupName of one project's groups, in OrderNO order, with none
            // of the permission rules of the overload above.
            string select = "SELECT ID,GroupName FROM Sales_SalesGroup with(nolock) WHERE PrecinctID=@precinctID ORDER BY OrderNO";

            ParameterList pl = new ParameterList();
            pl.addParameter("@PrecinctID", SqlDbType.BigInt, 0, precinctID);

            DataTable dt = new DataTable();
            DataSource.Query(select, pl, dt);

            return dt;
        }

        /// <summary>
        /// 根据销售组ID查询销售组信息
        /// </summary>
        /// <param name="id">销售组ID</param>
        /// <returns>DataTable</returns>
        public DataTable Query(long id)
        {
            // The inner JOIN means a group whose project has no CRM_HouseInfo row comes back as an
            // empty table.
            string select = "select sg.*,hi.ResName from Sales_SalesGroup sg with(nolock) JOIN CRM_HouseInfo hi with(nolock) ON sg.PrecinctID = hi.ID where sg.ID=@GroupID";

            ParameterList pl = new ParameterList();
            pl.addParameter("@GroupID", SqlDbType.BigInt, 0, id);

            DataTable dt = new DataTable();
            DataSource.Query(select, pl, dt);

            return dt;
        }

        /// <summary>
        /// 根据项目和名称查询
        /// </summary>
        /// <param name="PrecinctID">项目ID</param>
        /// <param name="GroupName">名称</param>
        /// <returns></returns>
        public DataTable Query(long PrecinctID, string GroupName)
        {
            // Matches the exact name inside one project. Add and Update use this as their
            // duplicate check, so more than one row appears only if duplicates already exist.
            string select = "select sg.*,hi.ResName from Sales_SalesGroup sg with(nolock),CRM_HouseInfo hi with(nolock) where sg.PrecinctID = hi.ID and sg.PrecinctID=@PrecinctID and sg.GroupName=@GroupName";

            ParameterList pl = new ParameterList();
            pl.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PrecinctID);
            pl.addParameter("@GroupName", SqlDbType.NVarChar, 50, GroupName);

            DataTable dt = new DataTable();
            DataSource.Query(select, pl, dt);

            return dt;
        }

        /// <summary>
        /// 新增销售组
        /// </summary>
        /// <param name="PrecinctID">项目ID</param>
        /// <param name="GroupName">销售组名称</param>
        /// <param name="OrderNO">排序号</param>
        /// <param name="UserID">创建人</param>
        /// <returns></returns>
        public string Add(long PrecinctID, string GroupName, int OrderNO,string userIDs, string userNames, long UserID, string VerifyUserID, string VerifyUserName)
        {
            string re = "";

            DataTable dt = Query(PrecinctID, GroupName);
            // Any existing group with the same name in the same project blocks the insert, and the
            // message is returned before anything is written.
            if (dt != null && dt.Rows.Count > 0)
            {
                re = "新增失败,改项目下已存在相同名称的销售组!";
                return re;
            }

            // One batch inserts the row and selects SCOPE_IDENTITY() as ID, so re_dt comes back
            // holding the new group's ID in its first cell.
            string sql = "declare @MaxID bigint insert Sales_SalesGroup(PrecinctID,GroupName,OrderNO,CanViewUserIDs,CanViewUserNames,CreateUserID,VerifyUserID,VerifyUserName) values(@PrecinctID,@GroupName,@OrderNO,@UserIDs,@UserNames,@CreateUserID,@VerifyUserID,@VerifyUserName) " +
                        " set @MaxID= SCOPE_IDENTITY() select @MaxID as ID";

            ParameterList pl = new ParameterList();
            pl.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PrecinctID);
            pl.addParameter("@GroupName", SqlDbType.NVarChar, 50, GroupName);
            pl.addParameter("@OrderNO", SqlDbType.Int, 0, OrderNO);
            pl.addParameter("@CreateUserID", SqlDbType.Int, 0, UserID);
            // The same userIDs string is stored as CanViewUserIDs and later parsed into member
            // rows by DoAddGroup2User.
            pl.addParameter("@UserIDs", SqlDbType.VarChar, 2000, userIDs);
            pl.addParameter("@UserNames", SqlDbType.NVarChar, 0, userNames);
            pl.addParameter("@VerifyUserID", SqlDbType.VarChar, 0, VerifyUserID);
            pl.addParameter("@VerifyUserName", SqlDbType.VarChar, 0, VerifyUserName);

            DataTable re_dt = new DataTable();
            ReturnCode return_code = DataSource.Query(sql, pl, re_dt);

            // A negative code stops here with its Summary, before any member rows are written.
            if (return_code.Code < 0)
            {
                re = return_code.Summary;
                return re;
            }

            long GroupID = PublicFuction.CNullToInt64(re_dt.Rows[0][0]);

            // The group row already exists at this point. If writing members fails, the returned
            // message reports that while the group stays saved.
            re = DoAddGroup2User(PrecinctID, GroupID, userIDs, UserID);
            
            return re;
        }

        private string DoAddGroup2User(long PrecinctID, long groupID, string userIDs, long UserID) {
            // Builds one batch that deletes every member row of the group and inserts the new ones
            // between BEGIN and COMMIT TRANSACTION, so the old list is replaced rather than
            // merged.
            StringBuilder sb = new StringBuilder("BEGIN TRANSACTION");
            sb.AppendLine(" delete Sales_SalesGroup2User where SalesGroupID=" + groupID); 
            //增加销售组与人员的对应关系
            string[] ss = userIDs.Split(',');
            for (int i = 0; i < ss.Length; i++)
            {
                long memberID;
                // Entries that are empty, blank or not numbers are skipped. Example: "12, ,abc,7"
                // inserts members 12 and 7 only, and an empty userIDs leaves the group with no
                // members. userIDs must not be null, since Split is called on it.
                if (!string.IsNullOrEmpty(ss[i]) && long.TryParse(ss[i].Trim(), out memberID))
                {
                    sb.Append("insert into Sales_SalesGroup2User(PrecinctID,SalesGroupID,UserID,CreateUserID) values(").Append(PrecinctID).Append(",").Append(groupID).Append(",")
                    .Append(memberID).Append(",").Append(UserID).AppendLine(")");
                }
            }
            sb.Append("COMMIT TRANSACTION");
            // No parameters are passed, because every value is already written into the SQL text
            // as a number.
            ReturnCode re = DataSource.Execute(sb.ToString(), null);
            if (re.Code < 0)
            {
                return re.Summary;
            }

            // An empty string means success, which Add and Update pass on to their callers.
            return "";
        }
        /// <summary>
        /// 修改销售组
        /// </summary>
        /// <param name="GroupID">销售组ID</param>
        /// <param name="PrecinctID">项目ID</param>
        /// <param name="GroupName">销售组名称</param>
        /// <param name="OrderNO">排序号</param>
        /// <param name="UserID">修改人</param>
        /// <returns></returns>
        public string Update(long GroupID, long PrecinctID, string GroupName, int OrderNO, string userIDs, string userNames, long UserID, string VerifyUserID, string VerifyUserName)
        {
            string re = "";
            DataTable dt = Query(PrecinctID, GroupName);
            // A match on the group's own ID is allowed, so a group can be saved under its current
            // name. Example: updating group 5 named "A" finds row 5 and goes on, while renaming
            // group 6 to "A" is refused.
            if (dt != null && dt.Rows.Count > 0 && PublicFuction.CNullToInt64(dt.Rows[0]["ID"]) != GroupID)
            {
                re = "修改失败,该项目下已存在相同名称的销售组!";
                return re;
            }

            string sql = @"update Sales_SalesGroup set PrecinctID=@PrecinctID  " +
                 ",GroupName=@GroupName  " +
                ",OrderNO=@OrderNO  " +
                ",CanViewUserIDs=@UserIDs  " +
                ",CanViewUserNames=@UserNames  " +
                ",UpdateUserID=@UserID  " +
                ",UpdateTime = GETDATE()  " +
                ",VerifyUserID=@VerifyUserID " +
                ",VerifyUserName=@VerifyUserName where ID = @ID";

            ParameterList pl = new ParameterList();
            pl.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PrecinctID);
            pl.addParameter("@GroupName", SqlDbType.NVarChar, 50, GroupName);
            pl.addParameter("@OrderNO", SqlDbType.Int, 0, OrderNO);
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);
            pl.addParameter("@ID", SqlDbType.BigInt, 0, GroupID);
            pl.addParameter("@UserIDs", SqlDbType.VarChar, 2000, userIDs);
            pl.addParameter("@UserNames", SqlDbType.NVarChar, 0, userNames);
            pl.addParameter("@VerifyUserID", SqlDbType.VarChar, 0, VerifyUserID);
            pl.addParameter("@VerifyUserName", SqlDbType.VarChar, 0, VerifyUserName);

            ReturnCode code = DataSource.Execute(sql, pl);
            // Only code 100 counts as success here. Any other code returns the update's Summary
            // and skips both follow-up steps.
            if (code.Code == 100)
            {
                SalesGroup2Consultant group2Consultant = new SalesGroup2Consultant();
                code = group2Consultant.UpdatePrecinct(PrecinctID,GroupID);
                if (code.Code != 100)
                {
                    // This message takes precedence over the DoAddGroup2User result below.
                    re = code.Summary;
                }

                // The member list is rewritten even when UpdatePrecinct failed.
                string memberRe = DoAddGroup2User(PrecinctID, GroupID, userIDs, UserID);
                if (re == "")
                {
                    re = memberRe;
                }
            }
            else
            {
                re = code.Summary;
            }

            return re;          
        }

        /// <summary>
        /// 删除销售组和人员的关联
        /// </summary>
        /// <param name="gid">销售组ID</param>
        /// <returns>ReturnCode</returns>
        public ReturnCode Delete(long gid)
        {
            // Removes consultants and the rows in Sales_SalesGroup2User. After a rollback, the
            // batch stops.
            string sql = @"begin transaction delete Sales_SalesGroup where ID=@ID if @@Error<>0  begin  rollback transaction return end delete Sales_SalesGroup2Consultant where SalesGroupID=@ID if @@Error<>0  begin  rollback transaction return end delete Sales_SalesGroup2User where SalesGroupID=@ID if @@Error<>0  begin  rollback transaction return end commit transaction";
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 0, gid);

            // The group row itself is deleted first, then its consultant and member links. The
            // ReturnCode from Execute is returned unchanged.
            ReturnCode code = DataSource.Execute(sql, pl);

            return code;
        }
    }
}
