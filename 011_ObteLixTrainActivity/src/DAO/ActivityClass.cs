/*
 * Reads and writes training-activity classes in TR_Activity_Class and moves students into and out
 * of them. Reads go through QueryByCondition, which joins System_ParamValue twice to add
 * AgeRangeName and PeriodName columns and appends a filter built by the caller; QueryBySite and
 * Query both feed it. Writes send parameterised SQL through DataSource.Execute, and Insert and
 * Update build a bracketed class name in SQL when none is given. AddStudent and RemoveStudent
 * change a student's ClassID and recount ActualStudentCount, then call Query for the class name
 * and write a StudentChangeLog row. Delete logs, unassigns and deletes inside one SQL transaction,
 * with the acting user and department taken from SystemUsers.
 */
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;
using ObteLix.TrainActivity.Entity;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;

namespace ObteLix.TrainActivity.DAO
{
    public class ActivityClass : NSDAOBase
    {
        public ActivityClass() {
            // TableName is set on the NSDAOBase base; the statements in this class still name
            // TR_Activity_Class directly in their SQL text.
            this.TableName = "TR_Activity_Class";
        }
        /// <summary>
        /// Returns the classes of one activity at one site, with the lookup names added. The ids
        /// are concatenated into the filter, so activityID 5 and siteID 2 give " and a.ActivityID=5
        /// and a.SiteID=2".
        /// </summary>
        public NSList<ActivityClassEntity> QueryBySite(Int64 activityID, Int64 siteID)
        {
            DataTable dt = this.QueryByCondition(" and a.ActivityID=" + activityID + " and a.SiteID=" + siteID);
            NSList<ActivityClassEntity> list = new NSList<ActivityClassEntity>(dt);
            return list;
        }

        /// <summary>
        /// The condition must begin with " and " because it is appended after "where 1=1"; a null
        /// or empty condition returns every class. The left joins keep classes whose AgeRange or
        /// PeriodID has no matching param value, and those rows get a null name.
        /// </summary>
        private DataTable QueryByCondition(String condition)
        {
            String sql = @"select a.*,vAge.ParamValueName as AgeRangeName,
        vPeriod.ParamValueName as PeriodName
        from TR_Activity_Class a 
	    left join System_ParamValue vAge on a.AgeRange = vAge.ParamValue and vAge.paramTypeID='601511'
	    left join System_ParamValue vPeriod on a.PeriodID = vPeriod.ParamValue and vPeriod.paramTypeID='601512'
        where 1=1 ";
            if (!String.IsNullOrEmpty(condition))
            {
                sql += condition;
            }
            DataTable entities = new DataTable();
            // No parameter list is passed, so every filter value must already be written into the
            // SQL text.
            DataSource.Query(sql, (ParameterList)null, entities);
            return entities;
        }

        /// <summary>
        /// Unassigns every student of the class, logs each one, and deletes the class, all in one
        /// SQL transaction that rolls back and returns at the first error.
        /// </summary>
        public ReturnCode Delete(long classID) {
            // The log insert runs first because it finds the students by joining on
            // s.ClassID=c.ID; after the update sets ClassID to 0, or after the class row is
            // deleted, that join would match nothing. Students are set to ClassID 0, the same
            // value AddStudent treats as "in no class".
            String sql = @"
                begin transaction
	                insert into TR_Activity_Student_ChangeLog(StudentID,OldStudentState,NewStudentState,CreateDepartmentID,Remark,CreateDateTime,CreateUserID,UpdateDateTime,UpdateUserID)
                    select s.ID,-1,-1, @CreateDepartmentID,'从班级['+Period.ParamValueName+'|'+age.ParamValueName+']班级中',getdate(),@CreateUserID,getdate(),@CreateUserID from 
                    TR_Activity_Student s,TR_Activity_Class c 
                    left join System_ParamValue Period on Period.ParamValue=c.PeriodID and Period.ParamTypeID='601512'
                    left join System_ParamValue age on age.ParamValue=c.AgeRange and age.ParamTypeID='601511'
                    where s.ClassID=c.ID and  s.ClassID=@ClassID
                    if @@Error<>0  
	                begin   
		                rollback transaction 
		                return
	                end 
                    update TR_Activity_Student set ClassID=0 where ClassID=@ClassID
	                if @@Error<>0  
	                begin   
		                rollback transaction 
		                return
	                end 
                   
                    delete TR_Activity_Class where ID=@ClassID
	                if @@Error<>0  
	                begin   
		                rollback transaction 
		                return
	                end 
                commit transaction";
            // The department and user that the log rows record come from the current SystemUsers
            // session, not from the caller.
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@ClassID", SqlDbType.BigInt, 0, classID);
            parameters.addParameter("@CreateDepartmentID", SqlDbType.VarChar, 100, SystemUsers.SessionDepartmentID);
            parameters.addParameter("@CreateUserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            ReturnCode code = DataSource.Execute(sql, parameters);
            // Replaces the summary for the two negative codes DataSource.Execute can return here:
            // -1 gets a student-state-change error message and -2 gets a class-deletion error
            // message. Other codes pass through unchanged.
            if (code.Code==-1)
            {
                code.Summary = "更改学员状态出错";
            }
            if (code.Code == -2)
            {
                code.Summary = "删除班级信息出错";
            }

            return code;
        }

        /// <summary>
        /// Saves each entity in list order. Because every item runs in its own Execute call, items
        /// saved before a failure stay saved.
        /// </summary>
        public ReturnCode BatchSave(List<ActivityClassEntity> classList) {
            // The starting code of 100 is what a null or empty list returns, without any database
            // call.
            ReturnCode code = new ReturnCode();
            code.Code = 100;
            if (classList!=null && classList.Count>0)
            {
                foreach (ActivityClassEntity item in classList)
                {
                    // An ID above zero marks an existing row to update. Zero or a negative ID
                    // inserts a new row.
                    if (item.ID>0)
                    {
                        code = this.Update(item);
                    }
                    else
                    {
                        code = this.Insert(item);
                    }
                    // The first negative code stops the loop and is returned; otherwise the code
                    // of the last item is returned.
                    if (code.Code<0)
                    {
                        return code;
                    }
                }
            }
            return code;
        }

        /// <summary>
        /// Overwrites every column of the class row with the entity's values and stamps the update
        /// time and user.
        /// </summary>
        public ReturnCode Update(ActivityClassEntity classEntity)
        {
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@ID", SqlDbType.BigInt, 8, classEntity.ID);
            parameters.addParameter("@PeriodID", SqlDbType.Int, 0, classEntity.PeriodID);
            parameters.addParameter("@PeriodBegin", SqlDbType.Int, 0, classEntity.PeriodBegin);
            parameters.addParameter("@PeriodEnd", SqlDbType.Int, 0, classEntity.PeriodEnd);
            parameters.addParameter("@SiteID", SqlDbType.BigInt, 0, classEntity.SiteID);
            parameters.addParameter("@ActivityID", SqlDbType.BigInt, 8, classEntity.ActivityID);
            parameters.addParameter("@ClassType", SqlDbType.Int, 0, classEntity.ClassType);
            parameters.addParameter("@AgeRange", SqlDbType.Int, 0, classEntity.AgeRange);
            parameters.addParameter("@AgeBegin", SqlDbType.Int, 0, classEntity.AgeBegin);
            parameters.addParameter("@AgeEnd", SqlDbType.Int, 0, classEntity.AgeEnd);
            parameters.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            parameters.addParameter("@PeriodBeginMinute", SqlDbType.Int, 0, classEntity.PeriodBeginMinute);
            parameters.addParameter("@PeriodEndMinute", SqlDbType.Int, 0, classEntity.PeriodEndMinute);
            parameters.addParameter("@BeginDate", SqlDbType.Date, 0, classEntity.BeginDate);
            parameters.addParameter("@EndDate", SqlDbType.Date, 0, classEntity.EndDate);
            StringBuilder sql = new StringBuilder();        
            // Without a ClassName, SQL builds one as "[PeriodName|AgeRangeName]", taking the names
            // from System_ParamValue. When a lookup finds nothing, it falls back to the numeric
            // range. For example, PeriodBegin 8, PeriodEnd 10, AgeBegin 6 and AgeEnd 8 with no
            // matching lookups give "[8-10点|6-8岁]".
            if (string.IsNullOrEmpty( classEntity.ClassName ))
            {
                sql.AppendLine(" declare @ClassName nvarchar(100),@PeriodName nvarchar(100),@AgeRangeName nvarchar(100)");
                sql.AppendLine(" select @PeriodName =ParamValuename from System_paramValue where paramValue=@PeriodID and ParamTypeID='601512' ");
                sql.AppendLine(" select @AgeRangeName =ParamValuename from System_paramValue where paramValue=@AgeRange and ParamTypeID='601511' ");
                sql.AppendLine(" IF(@PeriodName IS NULL)	SET @PeriodName= CAST(@PeriodBegin AS VARCHAR) + '-' + CAST(@PeriodEnd AS VARCHAR)+'点'");
                sql.AppendLine(" IF(@AgeRangeName IS NULL) SET @AgeRangeName=  CAST(@AgeBegin AS VARCHAR)+'-' + CAST(@AgeEnd AS VARCHAR)+'岁'");
                sql.AppendLine(" select @ClassName ='['+@PeriodName+'|'+@AgeRangeName+']' ");
            }else
            {
                // @ClassName is a declared SQL variable in one branch and a command parameter in
                // the other. Either way it exists before the update statement uses it.
                parameters.addParameter("@ClassName", SqlDbType.VarChar, 100, classEntity.ClassName);
            }
            sql.AppendLine("Update TR_Activity_Class set AgeRange=@AgeRange, ClassName=@ClassName,PeriodID=@PeriodID,SiteID=@SiteID,ActivityID=@ActivityID,ClassType=@ClassType,UpdateDateTime=getdate(),UpdateUserID=@UpdateUserID,PeriodBegin=@PeriodBegin,PeriodEnd=@PeriodEnd,AgeBegin=@AgeBegin,AgeEnd=@AgeEnd,PeriodBeginMinute=@PeriodBeginMinute,PeriodEndMinute=@PeriodEndMinute,BeginDate=@BeginDate,EndDate=@EndDate");
            sql.AppendLine(" where ID=@ID");
            ReturnCode code = DataSource.Execute(sql.ToString(), parameters);
            return code;
        }

        /// <summary>
        /// Creates the class row. Its name is built the same way as in Update.
        /// </summary>
        public ReturnCode Insert(ActivityClassEntity classEntity)
        {
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@PeriodID", SqlDbType.Int, 0, classEntity.PeriodID);
            parameters.addParameter("@PeriodBegin", SqlDbType.Int, 0, classEntity.PeriodBegin);
            parameters.addParameter("@PeriodEnd", SqlDbType.Int, 0, classEntity.PeriodEnd);
            parameters.addParameter("@SiteID", SqlDbType.BigInt, 0, classEntity.SiteID);
            parameters.addParameter("@ActivityID", SqlDbType.BigInt, 8, classEntity.ActivityID);
            parameters.addParameter("@ClassType", SqlDbType.Int, 0, classEntity.ClassType);
            parameters.addParameter("@AgeRange", SqlDbType.Int, 0, classEntity.AgeRange);
            parameters.addParameter("@AgeBegin", SqlDbType.Int, 0, classEntity.AgeBegin);
            parameters.addParameter("@AgeEnd", SqlDbType.Int, 0, classEntity.AgeEnd);
            parameters.addParameter("@CreateUserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            parameters.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            parameters.addParameter("@PeriodBeginMinute", SqlDbType.Int, 0, classEntity.PeriodBeginMinute);
            parameters.addParameter("@PeriodEndMinute", SqlDbType.Int, 0, classEntity.PeriodEndMinute);
            parameters.addParameter("@BeginDate", SqlDbType.Date, 0, classEntity.BeginDate);
            parameters.addParameter("@EndDate", SqlDbType.Date, 0, classEntity.EndDate);
            StringBuilder sql = new StringBuilder();          
            if (string.IsNullOrEmpty(classEntity.ClassName))
            {
                sql.AppendLine(" declare @ClassName nvarchar(100),@PeriodName nvarchar(100),@AgeRangeName nvarchar(100)");
                sql.AppendLine(" select @PeriodName =ParamValuename from System_paramValue where paramValue=@PeriodID and ParamTypeID='601512' ");
                sql.AppendLine(" select @AgeRangeName =ParamValuename from System_paramValue where paramValue=@AgeRange and ParamTypeID='601511' ");
                sql.AppendLine(" IF(@PeriodName IS NULL)	SET @PeriodName= CAST(@PeriodBegin AS VARCHAR) + '-' + CAST(@PeriodEnd AS VARCHAR)+'点'");
                sql.AppendLine(" IF(@AgeRangeName IS NULL) SET @AgeRangeName=  CAST(@AgeBegin AS VARCHAR)+'-' + CAST(@AgeEnd AS VARCHAR)+'岁'");
                sql.AppendLine(" select @ClassName ='['+@PeriodName+'|'+@AgeRangeName+']' ");
            }
            else
            {
                parameters.addParameter("@ClassName", SqlDbType.VarChar, 100, classEntity.ClassName);
            }
            // ActualStudentCount starts at 0. AddStudent and RemoveStudent later keep it in step
            // by recounting the students.
            sql.AppendLine("INsert into TR_Activity_Class(ClassName,PeriodID,SiteID,ActivityID,ClassType,AgeRange,ActualStudentCount,CreateUserID,CreateDateTime,UpdateUserID,UpdateDateTime,PeriodBegin,PeriodEnd,AgeBegin,AgeEnd,PeriodBeginMinute,PeriodEndMinute,BeginDate,EndDate)");
            sql.AppendLine(" values(@ClassName,@PeriodID,@SiteID,@ActivityID,@ClassType,@AgeRange,0,@CreateUserID,getdate(),@UpdateUserID,getdate(),@PeriodBegin,@PeriodEnd,@AgeBegin,@AgeEnd,@PeriodBeginMinute,@PeriodEndMinute,@BeginDate,@EndDate)");
            // SCOPE_IDENTITY gives the identity generated by this insert in this batch. It is then
            // selected as a one-row ID result.
            sql.AppendLine("declare @ID bigint  select @ID=SCOPE_IDENTITY()");
            sql.AppendLine("  select @ID as ID");
            ReturnCode code = DataSource.Execute(sql.ToString(), parameters);
            return code;
        }

        /// <summary>
        /// Expects classID to exist. With no matching row, dt.Rows[0] throws before any entity is
        /// filled.
        /// </summary>
        public ActivityClassEntity Query(Int64 classID) {
            DataTable dt = this.QueryByCondition(" and a.ID=" + classID);
            ActivityClassEntity entity = new ActivityClassEntity();
            entity.FillPropertyValueAuto<ActivityClassEntity>(dt.Rows[0],entity);
            return entity;
        }

        /// <summary>
        /// Clears the student's ClassID only when the student is in this class. It then recounts
        /// the class from TR_Activity_Student rather than decrementing the stored count.
        /// </summary>
        public ReturnCode RemoveStudent(Int64 classID, Int64 studentID) {
            String sql = @"
                begin transaction
                update TR_Activity_Student set ClassID=0 where ID=@StudentID and ClassID=@ClassID
                if @@Error<>0  
                begin   
	                rollback transaction 
                end 
                update TR_Activity_Class set ActualStudentCount=(select count(1) from TR_Activity_Student where ClassID=@ClassID)
                where ID=@ClassID 
                if @@Error<>0  
	                begin   
		                rollback transaction 
	                end 
                commit transaction
            ";
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@ClassID", SqlDbType.BigInt,0, classID);
            parameters.addParameter("@StudentID", SqlDbType.BigInt, 0, studentID);
            ReturnCode code=DataSource.Execute(sql, parameters);
            // The log is written only after a positive code. Query is called for the class name
            // used in the remark.
            if (code.Code>0)
            {
                //更改班级之后记录日志
                ActivityClassEntity clsssEntity = this.Query(classID);
                StudentChangeLogEntity changeLog = new StudentChangeLogEntity();
                changeLog.NewStudentState = -1;
                changeLog.OldStudentState = -1;
                changeLog.Remark = "从" + clsssEntity.ClassName + "班级中移除";
                changeLog.StudentID = studentID;
                changeLog.ClassID = classID;
                // The returned code becomes the result of the log insert, so a failed log is
                // reported even though the class change succeeded.
                code=new StudentChangeLog().Insert(changeLog);
            }
            return code;
        }

        /// <summary>
        /// Moves a student who is in no class (ClassID 0) into the class, recounts
        /// ActualStudentCount, and then logs the move.
        /// </summary>
        public ReturnCode AddStudent(Int64 classID, Int64 studentID)
        {
            // @@Error and @@ROWCOUNT are read in a single select because each statement resets
            // them. If the update matched no row, because the student is missing or already has a
            // class, the transaction is rolled back. Raiserror with severity 16 then reports a
            // student-missing-or-in-another-class message as an error.
            String sql = @"
                begin transaction
                update TR_Activity_Student set ClassID=@ClassID 
                where ID=@StudentID and ClassID=0
                declare @Err int, @Rows int
                select @Err=@@Error, @Rows=@@ROWCOUNT
                if @Err<>0 or @Rows=0
                begin   
	                rollback transaction 
	                if @Err=0 raiserror('学员不存在或已在其他班级中',16,1)
	                return
                end 
                update TR_Activity_Class set ActualStudentCount=(select count(1) from TR_Activity_Student where ClassID=@ClassID)
                where ID=@ClassID 
                if @@Error<>0  
	                begin   
		                rollback transaction 
	                end 
                commit transaction
            ";
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@ClassID", SqlDbType.BigInt, 0, classID);
            parameters.addParameter("@StudentID", SqlDbType.BigInt, 0, studentID);
            ReturnCode code = DataSource.Execute(sql, parameters);
            // As in RemoveStudent, a positive code leads to a Query for the class name and a
            // change-log row. The log's code is what the caller receives.
            if(code.Code > 0)
            {
                //更改班级之后记录日志
                ActivityClassEntity clsssEntity = this.Query(classID);
                StudentChangeLogEntity changeLog = new StudentChangeLogEntity();
                changeLog.NewStudentState = -1;
                changeLog.OldStudentState = -1;
                changeLog.StudentID = studentID;
                changeLog.ClassID = classID;
                changeLog.Remark = "安排到" + clsssEntity.ClassName + "班级中";
                code = new StudentChangeLog().Insert(changeLog);
                
            }
            return code;
        }
    }
}
