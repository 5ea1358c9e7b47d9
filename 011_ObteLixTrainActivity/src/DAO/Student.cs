/*
 * Manages training-activity students: paged searches, detail reads that join the enrollment,
 * member, site, class and state-name tables, and updates that write change logs. Update is the
 * main entry point. It keeps a snapshot of the stored row, then updates the joined member, the
 * state, the enrollment member and the student row in turn, going on only while each step returns
 * a positive code, and finally logs each tracked field that changed. UpdateState maps a state to
 * stage flags, logs the change and takes a student out of its class when the state is 8.
 * UpdateTestResult writes and logs a single result change, and CheckSite compares the intent sites
 * of children under the same enrollment.
 */
using System.Linq;
using System.Text;
using COSystemLib;
using COSystemLib.Base;
using System.Data;
using ObteLix.TrainActivity.Entity;
using ObteLix.TrainActivity.Entity.Query;

namespace ObteLix.TrainActivity.DAO
{
    /// <summary>
    /// 培训活动学员表
    /// </summary>
    public class Student : NSDAOBase
    {
        public Student()
        {
            this.TableName = "TR_Activity_Student";
        }

        public NSList<StudentEntity> Query(int pageSize, int currentPage, string condition, string orderby, bool checkRight)
        {
            // This overload passes 0 as the queryType.
            return Query(pageSize, currentPage, condition, orderby, 0, checkRight);
        }
        public NSList<StudentEntity> Query(int pageSize, int currentPage, string condition, string orderby, int queryType, bool checkRight)
        {
            ParameterList param = new ParameterList();
            param.addParameter("@PageIndex", System.Data.SqlDbType.Int, 4, currentPage);
            param.addParameter("@PageSize", System.Data.SqlDbType.Int, 4, pageSize);
            param.addParameter("@Condition", System.Data.SqlDbType.NVarChar, 1000, condition);
            param.addParameter("@OpUserID", System.Data.SqlDbType.VarChar, 100, COSystemLib.Ado.SystemUsers.UserID);
            param.addParameter("@OpDepartmentID", System.Data.SqlDbType.VarChar, 100, COSystemLib.Ado.SystemUsers.SessionDepartmentID);
            // When no ordering is given, the newest updates come first.
            param.addParameter("@OrderBy", System.Data.SqlDbType.NVarChar, 250, string.IsNullOrEmpty(orderby) ? " s.UpdateDateTime desc" : orderby);
            param.addParameter("@QueryType", System.Data.SqlDbType.Int, 0, queryType);
            param.addParameter("@CheckRight", System.Data.SqlDbType.Bit, 0, checkRight);
            DataSet data = new DataSet();
            // The procedure must return two tables: the page rows first and the total count
            // second.
            ReturnCode rc = COSystemLib.DataSource.RunProc("TR_Activity_Student_GetByQuery", param, data);
            NSList<StudentEntity> list = new NSList<StudentEntity>(data.Tables[0]);
            // The total is read from the first cell of the second table and used for paging.
            list.RecodeCount = PublicFuction.CNullToInt(data.Tables[1].Rows[0][0]);
            return list;
        }

        /// <summary>
        /// 取得学员的实体数据
        /// </summary>
        /// <param name="id"></param>
        public StudentEntity GetEntity(long id)
        {
            // The condition begins with " and " because QueryByCondition appends it after "where
            // 1=1".
            DataTable data = this.QueryByCondition(" and s.ID=" + id, "");
            StudentEntity o = new StudentEntity();

            // If there are zero rows, or the joins produce more than one, the returned entity is
            // new and unfilled, with ID 0 and default states, and is never null.
            if (data != null && data.Rows.Count == 1)
            {
                o.FillPropertyValueAuto<StudentEntity>(data.Rows[0], o);
            }
            return o;
        }

        /// <summary>
        /// 根据培训点取得学员
        /// </summary>
        /// <param name="activityID"></param>
        /// <param name="siteID"></param>
        public NSList<StudentEntity> QueryBySite(long activityID, long siteID)
        {
            // Rows are filtered by the student's own SiteID and ActivityID, not by intent site.
            DataTable data = this.QueryByCondition(" and s.SiteID=" + siteID + " and s.ActivityID=" + activityID, "");
            StudentEntity o = new StudentEntity();


            return new NSList<StudentEntity>(data);

        }

        /// <summary>
        /// condition is raw SQL that must start with " and ", or be empty. A non-empty orderby is
        /// prefixed with " order by ".
        /// </summary>
        private DataTable QueryByCondition(string condition, string orderby)
        {
            // The intent site name comes from the activity-enrollment link row, and the actual
            // site name comes from the student's class. Both s.* and the link table supply
            // IntentSiteID and IntentJoinDate, so the result carries each of those names twice.
            // Every join is a left join, so a student still appears when a related row is missing.
            string sql = "select s.*,j.MemberName as JoinMemberName,\r\n" +
            "j.DateOfBirth as JoinMemberDateOfBirth,j.MemberSex as JoinMemberSex,\r\n" +
            "s1.SiteName as IntentSiteName,s2.SiteName as ActualSiteName,\r\n" +
            "E1.IntentJoinDate,c.ClassName,pv.ParamValueName as StudentStateName,\r\n" +
            "E.MemberName as EnrollMemberName ,e.PhoneNumber as EnrollMemberPhoneNumber,\r\n" +
            "e.Phone2Number as EnrollMember2PhoneNumber,\r\n" +
            "j.Remark as JoinMemberRemark,\r\n" +
            "E.MemberType as EnrollMemberType,E1.IntentSiteID from " + this.TableName + " s\r\n" +
            "left join [TR_Activity_EnrollMember] E on s.EnrollMemberID=e.ID\r\n" +
            "left join [TR_Activity2EnrollMember] E1 on E1.EnrollMemberID=e.ID and E1.ActivityID=s.ActivityID\r\n" +
            "left join [TR_Activity_JoinMember] J on s.JoinMemberID=J.ID\r\n" +
            "left join [TR_ActivityInfo] A on E1.ActivityID=A.ID\r\n" +
            "left join TR_Activity_Site s1 on E1.IntentSiteID=s1.ID\r\n" +
            "left join TR_Activity_Class C on s.ClassID=C.ID\r\n" +
            "left join TR_Activity_Site s2 on c.SiteID=s2.ID\r\n" +
            "left join System_ParamValue pv on pv.ParamValue = s.StudentState and pv.ParamTypeID='601509'\r\n" +
            "where 1=1 \r\n" +(string.IsNullOrEmpty(condition)?"": condition)+
            (string.IsNullOrEmpty(orderby) ?  "": " order by " + orderby);
            DataTable data = new DataTable();
            DataSource.Query(sql, null, data);
            return data;
        }


        /// <summary>
        /// 更新学员信息  报名的时候可以修改很多东西。留言里面是改状态，这边是改父母的信息
        /// </summary>
        /// <param name="o"></param>
        public ReturnCode Update(StudentEntity o)
        {

            // This stored snapshot supplies the JoinMemberID and EnrollMemberID, and the old
            // values that the state check and the change logs compare against, so it must be read
            // before anything is written.
            StudentEntity s = this.GetEntity(o.ID);

            //先更新会员的信息
          JoinMemberEntity joinMember= new JoinMemberEntity();
          // Only the fields that UpdateByStudent writes are set, and the ID comes from the stored
          // row rather than from o.
          joinMember.ClassType = o.ClassType;
          joinMember.DateOfBirth = o.JoinMemberDateOfBirth;
          joinMember.MemberName = o.JoinMemberName;
          joinMember.MemberSex = o.JoinMemberSex;
          joinMember.ID = s.JoinMemberID;
          joinMember.Remark = o.JoinMemberRemark;
          JoinMember j = new JoinMember();

          // Each later step runs only while rc.Code is above 0, so a failure stops every step that
          // follows it.
          ReturnCode rc = j.UpdateByStudent(joinMember);
          if (rc.Code > 0)
          {
              // UpdateState is called only when the state really changes. It sets the stage flags,
              // writes the state log and, for state 8, takes the student out of its class.
              if (o.StudentState != s.StudentState)
              {
                  rc = UpdateState(o.ID, o.StudentState, o.NotJoinReasonType, o.NotJoinReason);
              }
          }

          if (rc.Code > 0)
          {
              // The enrollment member is identified by the stored EnrollMemberID and receives the
              // new IntentSiteID.
              EnrollMemberEntity e = new EnrollMemberEntity();
              e.IntentSiteID = o.IntentSiteID;
              e.ID = s.EnrollMemberID;
              rc=new EnrollMember().UpdateByStudent(e);
          }
            if (rc.Code > 0)
            {
                //更新状态。顺便可以更新其他的东西
                ParameterList parameters = new ParameterList();

                parameters.addParameter("@ID", SqlDbType.BigInt, 8, o.ID);
                parameters.addParameter("@StudentState", SqlDbType.Int, 0, o.StudentState);
                parameters.addParameter("@IntentSiteID", SqlDbType.BigInt, 8, o.IntentSiteID);
                parameters.addParameter("@NotJoinReasonType", SqlDbType.NVarChar, 2000, o.NotJoinReasonType);
                parameters.addParameter("@NotJoinReason", SqlDbType.NVarChar, 2000, o.NotJoinReason);
                parameters.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, COSystemLib.Ado.SystemUsers.UserID);
                parameters.addParameter("@ClassType", SqlDbType.Int, 4, o.ClassType);             
                parameters.addParameter("@TestResult", SqlDbType.Int, 4, o.TestResult);
                parameters.addParameter("@IntentTimePeroid", SqlDbType.Int, 4, o.IntentTimePeroid);
                parameters.addParameter("@IntentJoinDate", SqlDbType.Date, 4, o.IntentJoinDate);
                StringBuilder strSql = new StringBuilder();
                // StudentState is written again here, together with ClassType, the intent fields,
                // TestResult and the not-join reason fields. IntentJoinDate is sent as a Date, so
                // any time part is dropped.
                strSql.AppendLine("Update TR_Activity_Student set NotJoinReason=@NotJoinReason, StudentState=@StudentState,ClassType=@ClassType,UpdateDateTime=getdate(),UpdateUserID=@UpdateUserID,IntentSiteID=@IntentSiteID,NotJoinReasonType=@NotJoinReasonType,TestResult=@TestResult,IntentTimePeroid=@IntentTimePeroid,IntentJoinDate=@IntentJoinDate");
                strSql.AppendLine(" where ID=@ID");
                rc= DataSource.Execute(strSql.ToString(), parameters);
            }

            // The change logs below are written only when the updates above succeeded. Each
            // log insert replaces rc, so the last write decides the result.
            if (rc.Code <= 0) return rc;
            // This object is used later to turn TestResult codes into display names.
            COSystemLib.Ado.SystemParamValue data = new COSystemLib.Ado.SystemParamValue();
            //添加修改日志
            StudentChangeLog log = new StudentChangeLog();
            // Both the old and the new site IDs are looked up for their names. Logs that are not
            // state changes store -1 in both state fields.
            if (s.IntentSiteID != o.IntentSiteID)
            {

                StudentChangeLogEntity changeLog = new StudentChangeLogEntity();
                ActivitySite site = new ActivitySite();
                changeLog.NewStudentState = -1;
                changeLog.OldStudentState = -1;
                changeLog.Remark = string.Format("意向培训点从【{0}】变更为【{1}】", site.GetEntity(s.IntentSiteID).SiteName,site.GetEntity(o.IntentSiteID).SiteName);
                changeLog.StudentID = o.ID;
                rc = log.Insert(changeLog);


            }
            // The dates are compared at month level, so two days in the same month give the same
            // text and no log is written.
            string old = s.IntentJoinDate.ToString("yyyy-MM");
            string newDate = o.IntentJoinDate.ToString("yyyy-MM");
            if (old != newDate)
            {
                StudentChangeLogEntity changeLog = new StudentChangeLogEntity();
                ActivitySite site = new ActivitySite();
                changeLog.NewStudentState = -1;
                changeLog.OldStudentState = -1;
                changeLog.Remark = string.Format("意向培训时间从【{0}】变更为【{1}】", old, newDate); 
                changeLog.StudentID = o.ID;
                rc = log.Insert(changeLog);
            }
            // Periods are logged through their names, and any value other than 1 to 3 shows as
            // empty text.
            if (s.IntentTimePeroid != o.IntentTimePeroid)
            {
                StudentChangeLogEntity changeLog = new StudentChangeLogEntity();
                ActivitySite site = new ActivitySite();
                changeLog.NewStudentState = -1;
                changeLog.OldStudentState = -1;
                changeLog.Remark = string.Format("意向培训时段从【{0}】变更为【{1}】", this.GetTimePeroidName(s.IntentTimePeroid), this.GetTimePeroidName(o.IntentTimePeroid)); 
                changeLog.StudentID = o.ID;
                rc = log.Insert(changeLog);
            }
            // The result names are looked up under the same parameter type as in UpdateTestResult.
            if (s.TestResult != o.TestResult)
            {
                StudentChangeLogEntity changeLog = new StudentChangeLogEntity();
                changeLog.NewStudentState = -1;
                changeLog.OldStudentState = -1;
                string oldResult = data.getParamValueName("601505", s.TestResult.ToString());
                string newResult = data.getParamValueName("601505",o.TestResult.ToString());
                changeLog.Remark = string.Format("考核结果从【{0}】变更为【{1}】", oldResult,newResult);                
                changeLog.StudentID = o.ID;
                rc = log.Insert(changeLog);
            }


            return rc;
        }


        public ReturnCode UpdateState(long id, int StudentState, int NotJoinReasonType, string NotJoinReason)
        {


            // This stored row gives the current stage flags, the old state and the reason to fall
            // back on.
            StudentEntity s = this.GetEntity(id);
        

             //根据状态更新不同的阶段
            int checkState = s.CheckState;
            int insuranceState = s.InsuranceState;
            int joinState = s.JoinState;
           
            // An empty or null reason keeps the stored reason instead of clearing it.
            NotJoinReason = string.IsNullOrEmpty(NotJoinReason) ? s.NotJoinReason : NotJoinReason;
            // For example, state 6 sets insuranceState to 1 and keeps the stored checkState.
            // States not listed here change only StudentState and the reason fields.
            switch (StudentState)
                {
                    case 2://考核通过
                        checkState = 1;

                        break;
                    case 3:
                        checkState = 2;

                        break;
                    case 4://家长会
                        checkState = 3;


                        break;
                    case 5://入场
                        checkState = 4;
                        break;
                    case 6://领保险
                        insuranceState = 1;
                        break;
                    case 8:
                        joinState = 1;
                        break;
                }
            
            ParameterList parameters = new ParameterList();                
                parameters.addParameter("@ID", SqlDbType.BigInt, 8, id);
                parameters.addParameter("@StudentState", SqlDbType.Int, 0, StudentState);
                parameters.addParameter("@CheckState", SqlDbType.Int, 0, checkState);
                parameters.addParameter("@InsuranceState", SqlDbType.Int, 0, insuranceState);
                parameters.addParameter("@JoinState", SqlDbType.Int, 0, joinState);
                parameters.addParameter("@NotJoinReasonType", SqlDbType.Int, 0, NotJoinReasonType);
                parameters.addParameter("@NotJoinReason", SqlDbType.NVarChar, 2000, NotJoinReason);
                parameters.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, COSystemLib.Ado.SystemUsers.UserID);
                StringBuilder strSql = new StringBuilder();
                strSql.AppendLine("Update TR_Activity_Student set NotJoinReason=@NotJoinReason,JoinState=@JoinState,InsuranceState=@InsuranceState, StudentState=@StudentState,CheckState=@CheckState,UpdateDateTime=getdate(),UpdateUserID=@UpdateUserID,NotJoinReasonType=@NotJoinReasonType");
                strSql.AppendLine(" where ID=@ID");
                ReturnCode rc = COSystemLib.DataSource.Execute(strSql.ToString(), parameters);


                // A log is written only when the update succeeds and the state differs from the
                // stored one. In that case the log insert's code becomes the result.
                if (rc.Code > 0)
                {
                    if (StudentState != s.StudentState)
                    {
                        //添加修改日志
                        StudentChangeLog log = new StudentChangeLog();

                        StudentChangeLogEntity changeLog = new StudentChangeLogEntity();
                        changeLog.NewStudentState = StudentState;
                        changeLog.OldStudentState = s.StudentState;
                        changeLog.Remark = "状态变更";
                        changeLog.StudentID = id;


                        rc = log.Insert(changeLog);
                    }
                }
                //出队的时候清空班级ID
                if (StudentState == 8)
                {
                    // Insert creates students with ClassID 0, so this check skips students who
                    // have no class. The step does not look at rc, and the value RemoveStudent
                    // returns is not used.
                    if (s.ClassID > 0)
                    {
                        ActivityClass ac = new ActivityClass();
                        ac.RemoveStudent(s.ClassID, id);
                    }
                }

                return rc;
            
        }

        /// <summary>
        /// 更新考核结果
        /// </summary>
        /// <param name="id"></param>
        /// <param name="testResult"></param>
        public ReturnCode UpdateTestResult(long id, int testResult)
        {
            COSystemLib.Ado.SystemParamValue data = new COSystemLib.Ado.SystemParamValue();
            StudentEntity s = this.GetEntity(id);
            int oldTestResult = s.TestResult;
            ReturnCode rc = new ReturnCode();
            // When the result is unchanged, the method returns 100 and writes neither the row nor
            // a log.
            rc.Code = 100;
            if (oldTestResult != testResult)
            {
                ParameterList parameters = new ParameterList();
                parameters.addParameter("@ID", SqlDbType.BigInt, 8, id);
                parameters.addParameter("@TestResult", SqlDbType.Int, 4, testResult);
                parameters.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, COSystemLib.Ado.SystemUsers.UserID);
                string sql = "Update TR_Activity_Student set TestResult=@TestResult,UpdateDateTime=getdate(),UpdateUserID=@UpdateUserID where ID=@ID";
                rc = DataSource.Execute(sql, parameters);
                if (rc.Code <= 0) return rc;
                //添加修改日志
                StudentChangeLogEntity changeLog = new StudentChangeLogEntity();
                changeLog.NewStudentState = -1;
                changeLog.OldStudentState = -1;
                string oldResult = data.getParamValueName("601505", oldTestResult.ToString());
                string newResult = data.getParamValueName("601505", testResult.ToString());
                changeLog.Remark = string.Format("考核结果从【{0}】变更为【{1}】", oldResult, newResult);
                changeLog.StudentID = id;
                StudentChangeLog log = new StudentChangeLog();
                // The log insert replaces rc; it runs only after a successful update.
                rc = log.Insert(changeLog);
            }
            return rc;
        }

        /// <summary>
        /// 检查家长是不是在相同点报的名
        /// </summary>
        /// <param name="id">学员ID</param>
        /// <param name="intentSiteID">学员的意向培训点</param>
        public DataTable CheckSite(long id, long intentSiteID)
        {
            // Returns the member names of the other students under the same enrollment whose
            // IntentSiteID differs from intentSiteID. An empty table means no sibling chose a
            // different site. Rows with a NULL IntentSiteID are not returned, because <> never
            // holds against NULL.
            string sql = string.Format(@"
SELECT MemberName FROM dbo.TR_Activity_Student a JOIN dbo.TR_Activity_JoinMember b ON a.JoinMemberID=b.ID 
WHERE a.EnrollMemberID=(SELECT EnrollMemberID FROM TR_Activity_Student WHERE ID={0})
AND a.ID<>{0} AND IntentSiteID<> {1}", id,intentSiteID);
            DataTable data = new DataTable();
            DataSource.Query(sql, null, data);
            return data;
        }

        //计算出培训时段的描述
        private string GetTimePeroidName(int value)
        {
            // 1 to 3 map to morning, afternoon and evening. Any other value gives an empty string.
            string str = "";
            switch (value)
            {
                case 1:
                    str = "上午";
                    break;
                case 2:
                    str = "下午";
                    break;
                case 3:
                    str = "晚上";
                    break;
            }
            return str;
        }
    }
}
