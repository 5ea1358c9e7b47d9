/*
 * Reads training attendance records three ways: the rows of one daily report with student and
 * class names, one student's history with the name of the user who created each record, and one
 * student's counts. Status 3 rows are left out of the per-student reads.
 */
using System.Linq;
using COSystemLib;
using COSystemLib.Base;
using System.Data;
using ObteLix.TrainActivity.Entity;
using ObteLix.TrainActivity.Entity.Query;

namespace ObteLix.TrainActivity.DAO
{
    /// <summary>
    /// 培训活动学员考勤表
    /// </summary>
    public class StudentAttendance : NSDAOBase
    {
       public StudentAttendance()
        {
            this.TableName = "TR_Activity_Student_Attendance";
        }

        public NSList<StudentAttendanceEntity> GetListByDailyID(int dailyID,int status)
        {
            // Inner joins drop any attendance row whose student has no member or class, including
            // students with ClassID 0.
            string sql = "select a.*,c.MemberName StudentName,ClassName from TR_Activity_Student_Attendance a join TR_Activity_Student b " +
                        "on a.StudentID=b.ID  JOIN  TR_Activity_JoinMember c ON b.JoinMemberID=c.ID JOIN dbo.TR_Activity_Class d ON b.ClassID=d.ID " +
                        " where DailyID=" + dailyID + " and Status=" + status + " order by b.ID,c.MemberName";
            DataTable data = new DataTable();
            DataSource.Query(sql, null, data);
			return new NSList<StudentAttendanceEntity>(data);
        }


        public NSList<StudentAttendanceEntity> GetStudentAttendanceDetail(long studentid)
        {
            // The inner join on System_Users drops records whose creator is not found, and the
            // newest report day comes first.
            string sql = "select DailyID,Status,ReportDay,b.UserName CreateUserName from "+
                        " TR_Activity_Student_Attendance a join System_Users b on "+
                        " a.CreateUserID=b.UserID where  Status<>3 and StudentID=" + studentid + " order by ReportDay desc";
            DataTable data = new DataTable();
            DataSource.Query(sql, null, data);
            return new NSList<StudentAttendanceEntity>(data);
        }

        /// <summary>
        /// 当前学员所有考勤次数和实到次数 
        /// </summary>
        /// <param name="studentid"></param>
        public DataTable GetStudentAttendanceSum(long studentid)
        {
            // CASE gives NULL for statuses other than 0, and count skips NULL. For example,
            // statuses 0, 0, 1 and 3 give a total of 3 and a realTotal of 2.
            string sql = "select count(*) total,count(case Status WHEN 0 then 1 end) realTotal from  TR_Activity_Student_Attendance where  Status<>3 and StudentID=" + studentid;
            DataTable data = new DataTable();
            DataSource.Query(sql, null, data);
            return data;
        }
    }
}
