/*
 * Reads and writes rows of the student state change log. QueryByStudent builds one select that
 * joins each log row to department, user and parameter-value tables so it carries display names.
 * It loads the rows into a DataTable and wraps them in an NSList of entities. Insert sends the
 * entity's values as typed parameters and stamps creator, updater and department from the current
 * SystemUsers session. It takes the times from the database clock and reads the new identity back
 * into entity.ID.
 */
using System.Text;
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Ado;
using System.Data;
using ObteLix.TrainActivity.Entity;


namespace ObteLix.TrainActivity.DAO
{
    /// <summary>
    /// 学生状态变化管理
    /// </summary>
    public class StudentChangeLog : NSDAOBase
    {
        public StudentChangeLog()
        {
            // Only QueryByStudent's FROM clause uses TableName; Insert spells the table name out,
            // so renaming the table means changing both.
            this.TableName = "TR_Activity_Student_ChangeLog";
        }

        #region 查询方法
        /// <summary>
        /// 查询学员状态改变记录
        /// </summary>
        /// <returns>查询结果</returns>
        public NSList<StudentChangeLogEntity> QueryByStudent(long studentID)
        {
            // Both ParamValue joins use the same ParamTypeID, so old and new states take their
            // names from one value list. A left join keeps a log row whose state has no match,
            // with a null name. Rows come newest first.
            string sSQL = @"select a.*,a6.AncestorName as CreateDepartmentAncestorName,
	            a12.UserName as CreateUserName,
	            a12.MobilePhone as CreateUserMobilePhone,
	            a12.OfficePhone as CreateUserOfficePhone,
                pv1.ParamValueName as OldStudentStateName,                
                pv2.ParamValueName as NewStudentStateName                
                from " + TableName + @" a
                left join System_Department a6 on a.CreateDepartmentID=a6.DepartmentID 
                left join System_Users a12 on a.CreateUserID=a12.UserID 
                left join System_ParamValue pv1 on a.OldStudentState=pv1.ParamValue and pv1.ParamTypeID='601509' 
                left join System_ParamValue pv2 on a.NewStudentState=pv2.ParamValue and pv2.ParamTypeID='601509' 
                where studentID=" + studentID + @" order by CreateDateTime desc";

            DataTable dataTable = new DataTable();
            // The ReturnCode of this call is not checked; the list is built from whatever rows the
            // table holds.
            DataSource.Query(sSQL, null, dataTable);

            return new NSList<StudentChangeLogEntity>(dataTable);
        }

        #endregion
        #region 更新数据库

        /// <summary>
        /// 更新到数据库
        /// </summary>
        /// <param name="entity">实体信息</param>
        /// <returns>返回结果</returns>
        public ReturnCode Insert(StudentChangeLogEntity entity)
        {
            // Creator and updater both come from the session user, so CreateUserID or UpdateUserID
            // values set on the entity are never stored.
            ParameterList p = new ParameterList();
            p.addParameter("@NewStudentState", SqlDbType.Int, 0, entity.NewStudentState);
            p.addParameter("@OldStudentState", SqlDbType.Int, 0, entity.OldStudentState);
            p.addParameter("@Remark", SqlDbType.NVarChar, 1000, entity.Remark);
            p.addParameter("@StudentID", SqlDbType.BigInt, 0, entity.StudentID);
            p.addParameter("@CreateUserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            p.addParameter("@UpdateUserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            p.addParameter("@CreateDepartmentID", SqlDbType.NVarChar, 2000, SystemUsers.SessionDepartmentID);
            p.addParameter("@ClassID", SqlDbType.BigInt, 0, entity.ClassID);

            StringBuilder sql = new StringBuilder();
            // After the insert, SCOPE_IDENTITY is captured in @ID and selected, so the new key
            // comes back in the same batch. It ignores identities made by triggers in other
            // scopes.
            sql.AppendLine(@"  declare @ID bigint ");
            sql.AppendLine(@" Insert TR_Activity_Student_ChangeLog(StudentID,OldStudentState,NewStudentState,CreateDepartmentID,Remark,CreateDateTime,CreateUserID,UpdateDateTime,UpdateUserID,ClassID)");
            sql.AppendLine(@" values(@StudentID,@OldStudentState,@NewStudentState,@CreateDepartmentID,@Remark,getdate(),@CreateUserID,getdate(),@UpdateUserID,@ClassID)");
            sql.AppendLine(@"  set @ID=SCOPE_IDENTITY()");
            sql.AppendLine(@"  select @ID as ID");

            DataTable dataTable = new DataTable();
            ReturnCode rc = DataSource.Query(sql.ToString(), p, dataTable);
            // entity.ID changes only when a row came back; otherwise it keeps its prior value, and
            // rc is returned in both cases.
            if (dataTable.Rows.Count > 0)
            {
                entity.ID = PublicFuction.CNullToInt64(dataTable.Rows[0][0]);
            }

            return rc;
        }

        #endregion
    }
}
