/*
 * Represents one attendance entry for a student in a class on a report day, with a leave reason
 * code, a status flag, the name of the recording user, and display names for the student and
 * class. Each property wraps a private field with no logic, so unset values read as 0, false, null
 * or DateTime.MinValue.
 */
using COSystemLib.Base;
using System;

namespace ObteLix.TrainActivity.Entity
{
    /// <summary>
    /// 实体类 。(属性说明自动提取数据库字段的描述信息)
    /// </summary>
    public class StudentAttendanceEntity : NSEntityBase
    {
        /// <summary>
        /// 每日考勤记录的ID值
        /// </summary>
        public long DailyID
        {
            get
            {
                return this._DailyID;
            }
            set
            {
                this._DailyID = value;
            }
        }
        private long _DailyID;

        /// <summary>
        /// 学员信息ID值
        /// </summary>
        public int StudentID
        {
            get
            {
                return this._StudentID;
            }
            set
            {
                this._StudentID = value;
            }
        }
        /// <summary>
        /// StudentID is an int, while DailyID and ClassID are longs, so assigning a long student ID
        /// here needs an explicit cast.
        /// </summary>
        private int _StudentID;

        /// <summary>
        /// 请假原因
        /// </summary>
        public int Reason
        {
            get
            {
                return this._Reason;
            }
            set
            {
                this._Reason = value;
            }
        }
        /// <summary>
        /// Reason is an int code, not text, and 0 is both the default and a possible code.
        /// </summary>
        private int _Reason;

        /// <summary>
        /// 班级信息ID值
        /// </summary>
        public long ClassID
        {
            get
            {
                return this._ClassID;
            }
            set
            {
                this._ClassID = value;
            }
        }
        private long _ClassID;

        /// <summary>
        /// 创作用户Name值：指明记录考勤的人员
        /// </summary>
        public string CreateUserName
        {
            get
            {
                return this._CreateUserName;
            }
            set
            {
                this._CreateUserName = value;
            }
        }
        private string _CreateUserName;

        /// <summary>
        /// 状态
        /// </summary>
        public bool Status
        {
            get
            {
                return this._Status;
            }
            set
            {
                this._Status = value;
            }
        }
        /// <summary>
        /// Status is a bool, so only two states fit, and a new entity reads false until a caller
        /// sets it.
        /// </summary>
        private bool _Status;

        /// <summary>
        /// 日报天
        /// </summary>
        public System.DateTime ReportDay { get => _ReportDay; set => _ReportDay = value; }
        /// <summary>
        /// ReportDay keeps the full DateTime, including the time of day. Nothing strips the time,
        /// so two entries for the same date can differ in their time part.
        /// </summary>
        private System.DateTime _ReportDay;

        /// <summary>
        /// StudentName and ClassName are copies kept beside the IDs and are not kept in sync with
        /// them.
        /// </summary>
        public string StudentName { get => _StudentName; set => _StudentName = value; }
        private string _StudentName;

        public string ClassName { get => _ClassName; set => _ClassName = value; }
        private string _ClassName;
    }
}
