/*
 * Reads, inserts and updates the members who join a training activity under an enrollment, and
 * keeps each member's row in step with a linked row in TR_Activity_Student. QueryByEnrollMember
 * returns members together with the ClassType from their student row. BatchSave sends each entity
 * to Update when it already has an ID and to Insert when it does not. Insert creates the member
 * row and its student row in a single SQL batch and writes the new key back to the entity. Delete
 * goes through a stored procedure, and UpdateByStudent changes only the member's personal fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using COSystemLib;
using COSystemLib.Base;
using System.Data;


namespace ObteLix.TrainActivity.DAO
{
    /// <summary>
    /// 培训活动加入会员表
    /// </summary>
    public class JoinMember : NSDAOBase
    {
        public JoinMember()
        {
            // QueryByEnrollMember builds its SQL from this TableName, so the constructor must set
            // it first.
            this.TableName = "TR_Activity_JoinMember";
        }

        /// <summary>
        /// 根据报名ID查找相关加入会员的列表
        /// </summary>
        /// <param name="enrollMemberID">报名ID</param>
        public NSList<ObteLix.TrainActivity.Entity.JoinMemberEntity> QueryByEnrollMember(long enrollMemberID)
        {
            // The left join keeps members that have no student row, and for them ClassType comes
            // back as NULL. A member with several student rows is returned once for each of those
            // rows.
            string sql = "select a.*,s.ClassType from " + this.TableName + " a " +
                "left join TR_Activity_Student s on s.JoinMemberID=a.ID " +
                "where a.enrollMemberID = " + enrollMemberID;
            DataTable data = new DataTable();
            // The ReturnCode from Query is discarded, so a failed query shows up only as an empty
            // or partly filled table.
            DataSource.Query(sql, null, data);
            return new NSList<ObteLix.TrainActivity.Entity.JoinMemberEntity>(data);
        }


        /// <summary>
        /// 保存加入会员列表
        /// </summary>
        /// <param name="joinList"></param>
        /// <param name="activityID"></param>
        public ReturnCode BatchSave(
            List<ObteLix.TrainActivity.Entity.JoinMemberEntity> joinList,
            long activityID)
        {
            ReturnCode rc = new ReturnCode();
            // The result starts at 100, so a null or empty list writes nothing and still reports
            // success.
            rc.Code = 100;
            if (joinList != null && joinList.Count > 0)
            {
                foreach (ObteLix.TrainActivity.Entity.JoinMemberEntity o in joinList)
                {

                    // An ID of 0 or below marks a new row. Insert then sets that entity's ID, so
                    // saving the same list again updates the row instead of inserting a second
                    // one.
                    if (o.ID > 0)
                    {
                        //已经存在的记录
                        rc = this.Update(o);
                    }
                    else
                    {
                        //不存在的记录
                        rc = Insert(o, activityID);
                    }
                    // Only a negative code stops the loop, so a code of 0 lets the next item go
                    // ahead. Items saved before the failing one stay written, because this method
                    // does not undo them.
                    if (rc.Code < 0)
                    {
                        return rc;
                    }
                }
            }

            // Without a failure, this is the ReturnCode of the last item in the list.
            return rc;
        }

        /// <summary>
        /// 删除报名记录
        ///业务规则.只能删除学员表中数据为空的记录
        /// </summary>
        public ReturnCode Delete(long id, long activityID, long enrollMemberID, long opUserID)
        {
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@JoinMemberID", SqlDbType.BigInt, 0, id);
            parameters.addParameter("@ActivityID", SqlDbType.BigInt, 0, activityID);
            parameters.addParameter("@OpUserID", SqlDbType.BigInt, 0, opUserID);
            parameters.addParameter("@EnrollMemberID", SqlDbType.BigInt, 0, enrollMemberID);
            // The procedure gets the member, activity, enrollment and operator IDs, and its
            // ReturnCode is passed back to the caller.
            ReturnCode rc = DataSource.RunProc("TR_Activity_JoinMember_Delete", parameters);
            // The procedure's -1 result gets a readable summary here. Every other code is returned
            // as the procedure produced it.
            if (rc.Code == -1)
            {
                rc.Summary = "该学员已存在培训记录信息,不能删除";
            }
            return rc;
        }




        public ReturnCode Insert(ObteLix.TrainActivity.Entity.JoinMemberEntity joinMember, long activityID)
        {


            ParameterList parameters = new ParameterList();

            // Name, enrollment, relation, sex, birth date and remark go into the member row.
            // ClassType and the intent fields go only into the student row created in the same
            // batch.
            parameters.addParameter("@MemberName", SqlDbType.NVarChar,200, joinMember.MemberName);
            parameters.addParameter("@EnrollMemberID", SqlDbType.BigInt,8, joinMember.EnrollMemberID);
            parameters.addParameter("@RelationType", SqlDbType.Int,4, joinMember.RelationType);
            parameters.addParameter("@ClassType", SqlDbType.Int, 4, joinMember.ClassType);
            parameters.addParameter("@MemberSex", SqlDbType.Int,4, joinMember.MemberSex);
            parameters.addParameter("@DateOfBirth", SqlDbType.DateTime,8, joinMember.DateOfBirth);
            parameters.addParameter("@Remark", SqlDbType.NVarChar,2000, joinMember.Remark);
            // The creating department and user come from the current session, not from the entity.
            parameters.addParameter("@CreateDepartmentID", SqlDbType.VarChar,20, COSystemLib.Ado.SystemUsers.SessionDepartmentID);
            parameters.addParameter("@CreateUserID", SqlDbType.BigInt,8, COSystemLib.Ado.SystemUsers.UserID);
            parameters.addParameter("@UpdateUserID", SqlDbType.BigInt,8, COSystemLib.Ado.SystemUsers.UserID);
            parameters.addParameter("@ActivityID", SqlDbType.BigInt, 8, activityID);
            parameters.addParameter("@IntentSiteID", SqlDbType.BigInt, 8, joinMember.IntentSiteID);
            // IntentJoinDate is passed as date text in a VarChar, not as a DateTime.
            parameters.addParameter("@IntentJoinDate", SqlDbType.VarChar, 20, joinMember.IntentJoinDate.ToDateString());
            parameters.addParameter("@SecondIntentSiteID", SqlDbType.BigInt, 8, joinMember.SecondIntentSiteID);
            parameters.addParameter("@IntentTimePeroid", SqlDbType.Int, 0, joinMember.IntentTimePeroid);

            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("Insert into  TR_Activity_JoinMember(MemberName,EnrollMemberID,RelationType,MemberSex,DateOfBirth,Remark,CreateDateTime,CreateUserID,UpdateDateTime,UpdateUserID,CreateDepartmentID)");
            strSql.AppendLine("     values(@MemberName,@EnrollMemberID,@RelationType,@MemberSex,@DateOfBirth,@Remark,getdate(),@CreateUserID,getdate(),@UpdateUserID,@CreateDepartmentID)");

            // SCOPE_IDENTITY must run right after the member insert and in the same batch, so the
            // student row is linked to the key just created. The new student row starts with
            // ClassID 0, meaning it has no class yet.
            strSql.AppendLine("declare @JoinMemberID bigint  select @JoinMemberID=SCOPE_IDENTITY()");
            strSql.AppendLine("INsert into TR_Activity_Student(ClassID,JoinMemberID,EnrollMemberID,ActivityID,CreateDateTime,CreateUserID,UpdateDateTime,UpdateUserID,ClassType,IntentSiteID,IntentJoinDate,SecondIntentSiteID,IntentTimePeroid\t)");
            strSql.AppendLine(" values(0,@JoinMemberID,@EnrollMemberID,@ActivityID,getdate(),@CreateUserID,getdate(),@UpdateUserID,@ClassType,@IntentSiteID,@IntentJoinDate,@SecondIntentSiteID,@IntentTimePeroid)");

            strSql.AppendLine("  select @JoinMemberID as ID");
            DataTable dt = new DataTable();
            ReturnCode rc = COSystemLib.DataSource.Query(strSql.ToString(), parameters, dt);
            // The key is written to the entity whatever rc holds. If no row comes back, the ID is
            // set to 0.
            if (dt.Rows.Count > 0)
            {
                joinMember.ID = COSystemLib.Base.PublicFuction.CNullToInt64(dt.Rows[0][0]);
            }
            else
            {
                joinMember.ID = 0;
            }


            return rc;
        }



        public ReturnCode Update(ObteLix.TrainActivity.Entity.JoinMemberEntity joinMember)
        {
            ParameterList parameters = new ParameterList();

           

            // @ID selects the member row and, through JoinMemberID, its student rows.
            parameters.addParameter("@ID", SqlDbType.BigInt,8, joinMember.ID);

         


            parameters.addParameter("@MemberName", SqlDbType.NVarChar,200, joinMember.MemberName);
            parameters.addParameter("@EnrollMemberID", SqlDbType.BigInt,8, joinMember.EnrollMemberID);
            parameters.addParameter("@RelationType", SqlDbType.Int, 4, joinMember.RelationType);
            parameters.addParameter("@MemberSex", SqlDbType.Int,4, joinMember.MemberSex);
            parameters.addParameter("@DateOfBirth", SqlDbType.DateTime,8, joinMember.DateOfBirth);
            parameters.addParameter("@Remark", SqlDbType.NVarChar,2000, joinMember.Remark);
            parameters.addParameter("@UpdateUserID", SqlDbType.BigInt,8, COSystemLib.Ado.SystemUsers.UserID);
            parameters.addParameter("@ClassType", SqlDbType.Int, 4, joinMember.ClassType);

            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("Update TR_Activity_JoinMember set MemberName=@MemberName,EnrollMemberID=@EnrollMemberID,RelationType=@RelationType,MemberSex=@MemberSex,DateOfBirth=@DateOfBirth,Remark=@Remark,UpdateDateTime=getdate(),UpdateUserID=@UpdateUserID");
            strSql.AppendLine(" where ID=@ID");
            // Every student row linked to this member gets the new ClassType. Intent site, date
            // and period are not changed here.
            strSql.AppendLine("Update TR_Activity_Student set ClassType=@ClassType,UpdateDateTime=getdate(),UpdateUserID=@UpdateUserID");
            strSql.AppendLine(" where JoinMemberID=@ID");

            // One Execute runs both UPDATE statements.
            ReturnCode rc = COSystemLib.DataSource.Execute(strSql.ToString(), parameters);
            return rc;
        }

        /// <summary>
        /// 学员那边点修改学员信息的时候调用的方法
        /// </summary>
        /// <param name="joinMember"></param>
        public ReturnCode UpdateByStudent(ObteLix.TrainActivity.Entity.JoinMemberEntity joinMember)
        {
            ParameterList parameters = new ParameterList();



            // This is narrower than Update: it leaves EnrollMemberID, RelationType and the student
            // table untouched. Student.Update calls it with an entity that holds only these fields
            // and the stored JoinMemberID.
            parameters.addParameter("@ID", SqlDbType.BigInt, 8, joinMember.ID);




            parameters.addParameter("@MemberName", SqlDbType.NVarChar, 200, joinMember.MemberName);
            parameters.addParameter("@MemberSex", SqlDbType.Int, 4, joinMember.MemberSex);
            parameters.addParameter("@DateOfBirth", SqlDbType.DateTime, 8, joinMember.DateOfBirth);
            parameters.addParameter("@Remark", SqlDbType.NVarChar, 2000, joinMember.Remark);
            parameters.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, COSystemLib.Ado.SystemUsers.UserID);

            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("Update TR_Activity_JoinMember set MemberName=@MemberName,MemberSex=@MemberSex,Remark=@Remark,DateOfBirth=@DateOfBirth,UpdateDateTime=getdate(),UpdateUserID=@UpdateUserID");
            strSql.AppendLine(" where ID=@ID");
            ReturnCode rc = COSystemLib.DataSource.Execute(strSql.ToString(), parameters);
            return rc;
        }
    }
}
