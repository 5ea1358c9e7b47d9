/*
 * Reads and writes expand groups, the users allowed to view each group, and group members, all
 * through parameterized SQL on DataSource. Save picks Add or Update depending on whether ID is 0.
 * Both keep the ProjectExpand_ExpandGroup_ViewUser rows in step with the comma-separated
 * CanViewUserIDs string. Members are not deleted outright: DeleteMember sets IsCanceled, AddMember
 * clears it again, and the member lists and counts filter on IsCanceled = 0. Delete and
 * DeleteMember first run a check query and return Code 0 with a message when linked data still
 * exists.
 */
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ObteLix.PrecinctExpand.Model;

namespace ObteLix.PrecinctExpand.Service
{
    public class GroupService
    {
        public GroupEntity Get(long id)
        {
            string sql = "SELECT * FROM ProjectExpand_ExpandGroup WHERE ID=@ID";
            ParameterList pList = new ParameterList();
            pList.addParameter("@ID", SqlDbType.BigInt, 8, id);
            var dataTable = new DataTable();
            DataSource.Query(sql, pList, dataTable);
            GroupEntity entity = null;
            // Anything other than exactly one row, including none, yields null.
            if (dataTable.Rows.Count == 1)
            {
                entity = ConvertDataRow2Entity(dataTable.Rows[0]);
            }
            return entity;
        }

        public ReturnCode Save(GroupEntity entity)
        {
            ReturnCode rc = null;
            // ID 0 marks an unsaved entity. Add writes the new identity back into entity.ID, so
            // calling Save again on the same object updates instead of inserting.
            if (entity.ID == 0)
            {
                long id;
                rc = this.Add(entity, out id);
                entity.ID = id;
            }
            else
            {
                rc = this.Update(entity);
            }
            return rc;
        }

        /// <summary>
        /// 删除拓展组，只有拓展组下面没有拓展项目和拓展线索才可以删除
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public ReturnCode Delete(long id)
        {
            // CheckGroup returns false when any clue or project is owned by a member row of this
            // group, cancelled or not.
            if (!CheckGroup(id))
            {
                return new ReturnCode() { Code = 0, Summary = "该组下已经存在拓展项目或拓展线索！" };
            }

            // The view-user and member rows are deleted before the group row itself, in one batch
            // that uses the same @ID.
            string sqlstr = @"
DELETE FROM ProjectExpand_ExpandGroup_ViewUser WHERE ExpandGroupID=@ID;
DELETE FROM ProjectExpand_ExpandGroup_Member WHERE ExpandGroupID=@ID;
DELETE FROM ProjectExpand_ExpandGroup WHERE ID=@ID;";
            ParameterList pList = new ParameterList();
            pList.addParameter("@ID", SqlDbType.BigInt, 8, id);
            return DataSource.Execute(sqlstr, pList);
        }

        public List<GroupEntity> GetList(int begin, int end, string groupName, out int count)
        {
            // Rows are numbered from 1 by OrderNO then ID and cut to the inclusive range
            // begin..end, so begin=11, end=20 gives the second page of ten. The subquery also adds
            // the creator's name and the number of active members.
            string sql = @"
SELECT * FROM (
    SELECT a.*,
           b.UserName AS CreateUserName,
           (SELECT COUNT(*) FROM ProjectExpand_ExpandGroup_Member WHERE ExpandGroupID=a.ID AND IsCanceled = 0) GroupCount,
           ROW_NUMBER() OVER (ORDER BY a.OrderNO,a.ID) _rowindex 
    FROM ProjectExpand_ExpandGroup a JOIN System_Users b ON a.CreateUserID=b.UserID";
            if (!string.IsNullOrEmpty(groupName))
            {
                // The name filter goes inside the subquery, so numbering runs over matching groups
                // only.
                sql += " WHERE GroupName LIKE @groupName";
            }
            sql += @"
)t WHERE _rowindex BETWEEN @begin AND @end";

            var dataTable = new DataTable();
            ParameterList pList = new ParameterList();
            pList.addParameter("@begin", SqlDbType.Int, 0, begin);
            pList.addParameter("@end", SqlDbType.Int, 0, end);
            // This parameter is always added, even when no filter was appended. An empty groupName
            // gives the pattern "%%".
            pList.addParameter("@groupName", SqlDbType.VarChar, 0, "%" + groupName + "%");
            DataSource.Query(sql, pList, dataTable);

            // The total comes from the group table alone, with the same name filter, and does not
            // depend on begin or end.
            sql = "SELECT COUNT(*) FROM ProjectExpand_ExpandGroup";
            if (!string.IsNullOrEmpty(groupName))
            {
                sql += " WHERE GroupName LIKE @groupName";
            }
            pList = new ParameterList();
            pList.addParameter("@groupName", SqlDbType.VarChar, 0, "%" + groupName + "%");
            var countTable = new DataTable();
            DataSource.Query(sql, pList, countTable);
            count = Convert.ToInt32(countTable.Rows[0][0]);

            var list = dataTable.Rows.Cast<DataRow>().Select(row => ConvertDataRow2Entity(row)).ToList();
            return list;
        }

        /// <summary>
        /// 添加拓展组
        /// </summary>
        /// <param name="entity"></param>
        private ReturnCode Add(GroupEntity entity, out long id)
        {
            // The insert and SELECT @@IDENTITY run in one batch, so the new group ID comes back as
            // the single cell of the result table.
            string sqlstr = @"
INSERT INTO ProjectExpand_ExpandGroup(OrderNO,GroupName,CanViewUserIDs,CanViewUserNames,Remark,CreateDateTime,CreateUserID,UpdateDateTime,UpdateUserID)
VALUES(@OrderNO,@GroupName,@CanViewUserIDs,@CanViewUserNames,@Remark,GETDATE(),@CreateUserID,GETDATE(),@UpdateUserID)
SELECT @@IDENTITY;";
            ParameterList pList = new ParameterList();
            pList.addParameter("@OrderNO", SqlDbType.Int, 0, entity.OrderNO);
            pList.addParameter("@GroupName", SqlDbType.VarChar, 50, entity.GroupName);
            pList.addParameter("@CanViewUserIDs", SqlDbType.VarChar, 2000, entity.CanViewUserIDs);
            pList.addParameter("@CanViewUserNames", SqlDbType.VarChar, 0, entity.CanViewUserNames);
            pList.addParameter("@Remark", SqlDbType.VarChar, 1000, entity.Remark);
            pList.addParameter("@CreateUserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            pList.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            var dataTalbe = new DataTable();
            var rc = DataSource.Query(sqlstr, pList, dataTalbe);
            id = 0;
            // View-user rows are written only after the group insert reports code 100. On failure,
            // id stays 0 and the insert's ReturnCode is returned.
            if (rc.Code == 100)
            {
                id = Convert.ToInt32(dataTalbe.Rows[0][0]);
                // f_splitstr splits CanViewUserIDs on commas, and each value in its F1 column
                // becomes one view-user row. For example, "3,8" gives two rows for the new group.
                sqlstr =
@"
INSERT INTO ProjectExpand_ExpandGroup_ViewUser(ExpandGroupID,UserID,CreateDateTime,CreateUserID)
SELECT @ExpandGroupID,F1,GETDATE(),@CreateUserID FROM f_splitstr(@CanViewUserIDs,',')";

                pList = new ParameterList();
                pList.addParameter("@ExpandGroupID", SqlDbType.BigInt, 0, id);
                pList.addParameter("@CanViewUserIDs", SqlDbType.VarChar, 2000, entity.CanViewUserIDs);
                pList.addParameter("@CreateUserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
                rc = DataSource.Query(sqlstr, pList, dataTalbe);
            }
            // When the view-user insert ran, its ReturnCode is the one the caller sees.
            return rc;
        }

        /// <summary>
        /// 更新拓展组
        /// </summary>
        /// <param name="entity"></param>
        private ReturnCode Update(GroupEntity entity)
        {
            // One batch updates the group, deletes all its view-user rows and re-inserts them from
            // the new CanViewUserIDs. The list is fully replaced, not merged.
            string sqlstr = @"
UPDATE ProjectExpand_ExpandGroup
SET OrderNO          = @OrderNO,
    GroupName        = @GroupName,
    CanViewUserIDs   = @CanViewUserIDs,
    CanViewUserNames = @CanViewUserNames,
    Remark           = @Remark,
    UpdateDateTime   = GETDATE(),
    UpdateUserID     = @UserID
WHERE ID=@ID

DELETE FROM ProjectExpand_ExpandGroup_ViewUser WHERE ExpandGroupID=@ID

INSERT INTO ProjectExpand_ExpandGroup_ViewUser(ExpandGroupID,UserID,CreateDateTime,CreateUserID)
SELECT @ID,F1,GETDATE(),@UserID FROM f_splitstr(@CanViewUserIDs,',')";
            ParameterList pList = new ParameterList();
            pList.addParameter("@ID", SqlDbType.BigInt, 8, entity.ID);
            pList.addParameter("@OrderNO", SqlDbType.Int, 0, entity.OrderNO);
            pList.addParameter("@GroupName", SqlDbType.VarChar, 50, entity.GroupName);
            pList.addParameter("@CanViewUserIDs", SqlDbType.VarChar, 2000, entity.CanViewUserIDs);
            pList.addParameter("@CanViewUserNames", SqlDbType.VarChar, 0, entity.CanViewUserNames);
            pList.addParameter("@Remark", SqlDbType.VarChar, 1000, entity.Remark);
            pList.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            return DataSource.Execute(sqlstr, pList);
        }

        /// <summary>
        /// 检查拓展组下面是否存在线索和拓展项目
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        private bool CheckGroup(long id)
        {
            // A row comes back only when a clue or a project is owned by a member row of this
            // group. The member join does not filter on IsCanceled.
            string sqlstr = @"
SELECT 1 WHERE EXISTS(SELECT 1 FROM ProjectExpand_ExpandClue a JOIN  ProjectExpand_ExpandGroup_Member b ON a.OwnerMemberID=b.ID AND ExpandGroupID=@ID) 
            OR EXISTS(SELECT 1 FROM ProjectExpand_ProjectInfo a JOIN  ProjectExpand_ExpandGroup_Member b ON a.OwnerMemberID=b.ID AND ExpandGroupID=@ID)";
            var dataTable = new DataTable();
            ParameterList pList = new ParameterList();
            pList.addParameter("@ID", SqlDbType.BigInt, 8, id);
            DataSource.Query(sqlstr, pList, dataTable);
            // True means the group has no linked clues or projects and may be deleted.
            return dataTable.Rows.Count == 0;
        }

        private GroupEntity ConvertDataRow2Entity(DataRow row)
        {
            var entity = new GroupEntity()
            {
                ID = PublicFuction.CNullToInt64(row["ID"]),
                OrderNO = PublicFuction.CNullToInt(row["OrderNO"]),
                CanViewUserIDs = row["CanViewUserIDs"].ToString(),
                CanViewUserNames = row["CanViewUserNames"].ToString(),
                CreateDateTime = PublicFuction.CNullToDate(row["CreateDateTime"]),
                CreateUserID = PublicFuction.CNullToInt64(row["CreateUserID"]),
                GroupName = row["GroupName"].ToString(),
                Remark = row["Remark"].ToString(),
                UpdateDateTime = PublicFuction.CNullToDate(row["UpdateDateTime"]),
                UpdateUserID = PublicFuction.CNullToInt64(row["UpdateUserID"]),
            };
            // Only rows from GetList carry CreateUserName and GroupCount. Rows read by Get leave
            // those properties unset.
            if (row.Table.Columns.Contains("CreateUserName"))
            {
                entity.CreateUserName = row["CreateUserName"].ToString();
                entity.GroupCount = PublicFuction.CNullToInt(row["GroupCount"]);
            }
            return entity;
        }

        /// <summary>
        /// 获取组下的，组可查看用户和组员树
        /// </summary>
        /// <returns></returns>
        public DataTable GetTree()
        {
            // Returns the groups the current user may see, either as a listed view user or as an
            // active member. The LEFT JOINs keep a group with no active members as one row with
            // empty member columns. Otherwise there is one row per active member, ordered by group
            // and then member user ID.
            string sqlstr = @"
SELECT a.ID GroupID,a.GroupName,b.ID AS MemberID,c.UserID,c.UserName,a.GroupName + '-' + c.UserName AS GroupUserName 
from ProjectExpand_ExpandGroup a
LEFT JOIN ProjectExpand_ExpandGroup_Member b on a.ID = b.ExpandGroupID AND b.IsCanceled = 0
LEFT JOIN System_Users c on b.MemberUserID = c.UserID
WHERE 
EXISTS(SELECT 1 FROM ProjectExpand_ExpandGroup_ViewUser d WHERE d.ExpandGroupID = a.ID AND d.UserID = @UserID)
OR
EXISTS(SELECT 1 FROM ProjectExpand_ExpandGroup_Member d WHERE d.IsCanceled = 0 AND d.ExpandGroupID = a.ID AND d.MemberUserID = @UserID)
ORDER by a.OrderNO,a.ID,b.MemberUserID";
            var dataTable = new DataTable();
            var pList = new ParameterList();
            pList.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataSource.Query(sqlstr, pList, dataTable);
            return dataTable;
        }

        /// <summary>
        /// 当前进行，选择拓展项目，拓展线索改派的时候使用
        /// </summary>
        /// <returns></returns>
        public DataTable GetCurrentMember()
        {
            // Lists the current user's active memberships, each labelled "group-user". ID is the
            // member row ID, the same value that CheckGroup matches against OwnerMemberID.
            string sqlstr = @"
SELECT a.ID,b.GroupName + '-' + c.UserName AS Name 
FROM ProjectExpand_ExpandGroup_Member a 
JOIN ProjectExpand_ExpandGroup b ON a.ExpandGroupID=b.ID
JOIN System_Users c ON a.MemberUserID=c.UserID 
WHERE a.IsCanceled = 0 AND c.UserID=" + SystemUsers.UserID + " ORDER BY b.OrderNO,c.UserID";
            var dataTable = new DataTable();
            DataSource.Query(sqlstr, null, dataTable);
            return dataTable;
        }

        /// <summary>
        /// 分配成员
        /// </summary>
        /// <param name="groupid"></param>
        /// <param name="userid"></param>
        /// <param name="remark"></param>
        public ReturnCode AddMember(long groupid, string userid, string remark)
        {
            // userid is a comma-separated list. The insert adds only users who have no member row
            // in this group at all. The update then sets IsCanceled to 0 for every listed user,
            // which brings back members removed earlier. With "5,7" where 5 was removed before, 7
            // gets a new row and 5 is reactivated with its old remark.
            string sqlstr = @"
INSERT INTO ProjectExpand_ExpandGroup_Member(ExpandGroupID,MemberUserID,Remark,CreateDateTime,CreateUserID)
SELECT @ExpandGroupID,a.F1,@Remark,GETDATE(),@CreateUserID FROM f_splitstr(@MemberUserIDs,',') a 
WHERE NOT EXISTS(SELECT 1 FROM ProjectExpand_ExpandGroup_Member b WHERE b.ExpandGroupID=@ExpandGroupID AND b.MemberUserID=a.F1)

UPDATE b SET b.IsCanceled = 0
FROM f_splitstr(@MemberUserIDs,',') a JOIN ProjectExpand_ExpandGroup_Member b ON b.MemberUserID=a.F1
WHERE b.ExpandGroupID=@ExpandGroupID";

            var pList = new ParameterList();
            pList.addParameter("@ExpandGroupID", SqlDbType.BigInt, 8, groupid);
            pList.addParameter("@MemberUserIDs", SqlDbType.VarChar, 0, userid);
            pList.addParameter("@Remark", SqlDbType.VarChar, 0, remark);
            pList.addParameter("@CreateUserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            return DataSource.Execute(sqlstr, pList);
        }

        /// <summary>
        /// 删除成员
        /// </summary>
        /// <param name="id"></param>
        public ReturnCode DeleteMember(long id)
        {
            // Removal is refused when the member owns any clue whose ClueState is neither 1 nor 2.
            if (!CheckGroupMember(id))
            {
                return new ReturnCode() { Code = 0, Summary = "该组员下存在已完成拓展线索！" };
            }

            // This is a soft delete. The row stays, so existing OwnerMemberID references keep a
            // matching row, and AddMember can reactivate it.
            string sqlstr = @"UPDATE ProjectExpand_ExpandGroup_Member SET IsCanceled = 1 WHERE ID =@ID";
            var pList = new ParameterList();
            pList.addParameter("@ID", SqlDbType.BigInt, 8, id);
            return DataSource.Execute(sqlstr, pList);
        }

        /// <summary>
        /// 获取组成员数据
        /// </summary>
        /// <param name="begin"></param>
        /// <param name="end"></param>
        /// <param name="groupid"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public DataTable GetMemberList(int begin, int end, long groupid, out int count)
        {
            // Pages the active members of one group, numbered from 1 by the department's OrderStr
            // then user ID, and cut to begin..end inclusive. The inner JOIN to System_Department
            // drops users whose department row is missing.
            string sqlstr = @"
SELECT * FROM (
    SELECT a.ID,b.UserName,c.AncestorName,ROW_NUMBER() OVER (ORDER BY c.OrderStr,b.UserID) _rowindex 
    FROM ProjectExpand_ExpandGroup_Member a JOIN System_Users b ON a.MemberUserID = b.UserID
    JOIN System_Department c ON b.DepartmentID = c.DepartmentID    
WHERE ExpandGroupID =@ExpandGroupID AND a.IsCanceled = 0
)t WHERE _rowindex BETWEEN @begin AND @end";

            var pList = new ParameterList();
            pList.addParameter("@ExpandGroupID", SqlDbType.BigInt, 8, groupid);
            pList.addParameter("@begin", SqlDbType.Int, 0, begin);
            pList.addParameter("@end", SqlDbType.Int, 0, end);
            var dataTable = new DataTable();
            DataSource.Query(sqlstr, pList, dataTable);

            // The total counts active member rows without the user and department joins.
            sqlstr = "SELECT COUNT(*) FROM ProjectExpand_ExpandGroup_Member WHERE IsCanceled = 0 AND ExpandGroupID =@ExpandGroupID";
            var countTable = new DataTable();
            pList = new ParameterList();
            pList.addParameter("@ExpandGroupID", SqlDbType.BigInt, 8, groupid);
            DataSource.Query(sqlstr, pList, countTable);
            count = Convert.ToInt32(countTable.Rows[0][0]);
            return dataTable;
        }

        /// <summary>
        /// 删除拓展组成员，只有组员下面没有拓展线索才可以删除
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        private bool CheckGroupMember(long id)
        {
            // A row comes back when the member owns a clue in any state other than 1 or 2. An
            // empty result means the member may be removed.
            string sqlstr = @"SELECT 1 WHERE EXISTS(SELECT 1 FROM ProjectExpand_ExpandClue WHERE OwnerMemberID=@ID AND ClueState NOT IN(1,2))";
            var dataTable = new DataTable();
            ParameterList pList = new ParameterList();
            pList.addParameter("@ID", SqlDbType.BigInt, 8, id);
            DataSource.Query(sqlstr, pList, dataTable);
            return dataTable.Rows.Count == 0;
        }
    }
}
