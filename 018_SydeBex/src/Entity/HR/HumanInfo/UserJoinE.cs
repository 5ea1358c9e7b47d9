/*
 * Holds one joining record. It carries a job-seeker ID next to the archive ID, user ID, code and
 * name, plus an integer join type and a join date. It also has ID/code/name sets for company,
 * department, staff category, post, occupation, grade and salary, a job title, an integer status
 * and a remark. The fields match the change record's, with JoinDate in place of ChangeDate and
 * JobSeekerID, JoinType and UserStatus added. It derives from NSEntityBase, and every property
 * reads or writes only its own backing field, so nothing is checked, copied between fields or
 * defaulted beyond the language defaults.
 */
using System;
using COSystemLib.Base;
using Obtelix.Common;

namespace SydeBex.Entity.HR.HumanInfo
{
    /// <summary>
    /// 入职管理
    /// </summary>
    public class UserJoinE : NSEntityBase
    {
        /// <summary>
        /// 应聘人员序列号
        /// </summary>
        private long _JobSeekerID;
        /// <summary>
        /// 电子档案ID
        /// </summary>
        private string _EHRID;
        /// <summary>
        /// 人员ID
        /// </summary>
        private long _UserID;
         /// <summary>
        ///人员编号
        /// </summary>
        private string _UserCode;
        /// <summary>
        /// 人员姓名
        /// </summary>
        private string _UserName;
        /// <summary>
        /// 入职类型
        /// </summary>
        private int _JoinType;
        /// <summary>
        /// 入职时间
        /// </summary>
        private DateTime _JoinDate;
        /// <summary>
        /// 公司ID
        /// </summary>
        private string _CompanyID;
        /// <summary>
        /// 公司编码
        /// </summary>
        private string _CompanyCode;
        /// <summary>
        /// 公司名称
        /// </summary>
        private string _CompanyName;
        /// <summary>
        /// 部门ID
        /// </summary>
        private string _DepartmentID;
        /// <summary>
        /// 部门编码
        /// </summary>
        private string _DepartmentCode;
        /// <summary>
        /// 部门名称
        /// </summary>
        private string _DepartmentName;
        /// <summary>
        /// 人员类别ID
        /// </summary>
        private long _GroupsTypeID;
        /// <summary>
        /// 人员类别编号
        /// </summary>
        private string _GroupsType;
        /// <summary>
        /// 人员类别名称
        /// </summary>
        private string _GroupsTypeName;
        /// <summary>
        /// 职务ID
        /// </summary>
        private long _PostID;
        /// <summary>
        /// 职务编号
        /// </summary>
        private string _Post;
        /// <summary>
        /// 职务名称
        /// </summary>
        private string _PostName;
        /// <summary>
        /// 职业ID
        /// </summary>
        private long _BusinessID;
        /// <summary>
        /// 职业编号
        /// </summary>
        private string _Business;
        /// <summary>
        /// 职业名称
        /// </summary>
        private string _BusinessName;
        /// <summary>
        /// 岗位名称
        /// </summary>
        private string _DetailPostName;
        /// <summary>
        /// 职等ID
        /// </summary>
        private long _GradeLevelID;
        /// <summary>
        /// 职等编号
        /// </summary>
        private string _GradeLevel;
        /// <summary>
        /// 职等名称
        /// </summary>
        private string _GradeLevelName;
        /// <summary>
        /// 薪等ID
        /// </summary>
        private long _SalaryLevelID;
        /// <summary>
        /// 薪等编号
        /// </summary>
        private string _SalaryLevel;
        /// <summary>
        /// 薪等名称
        /// </summary>
        private string _SalaryLevelName;
        /// <summary>
        /// 在职状态
        /// </summary>
        private int _UserStatus ;
        /// <summary>
        /// 备注
        /// </summary>
        private string _Remark ;
        /// <summary>
        /// A long that defaults to 0, so a join created without a job seeker reads 0 here. Nothing
        /// in this class ties it to UserID.
        /// </summary>
        public long JobSeekerID
        {
            get { return _JobSeekerID; }
            set { _JobSeekerID = value; }
        }
        /// <summary>
        /// The archive ID is a string while UserID is a long, so the two cannot be compared
        /// directly.
        /// </summary>
        public string EHRID
        {
            get { return _EHRID; }
            set { _EHRID = value; }
        }
        /// <summary>
        /// Defaults to 0 like JobSeekerID, and both longs are stored exactly as set.
        /// </summary>
        public long UserID
        {
            get { return _UserID; }
            set { _UserID = value; }
        }
        public string UserCode
        {
            get { return _UserCode; }
            set { _UserCode = value; }
        }
        public string UserName
        {
            get { return _UserName; }
            set { _UserName = value; }
        }
        /// <summary>
        /// An int with no range check. If unset it reads 0, and any value, including a negative
        /// one, is stored as given.
        /// </summary>
        public int JoinType
        {
            get { return _JoinType; }
            set { _JoinType = value; }
        }
        /// <summary>
        /// If unset it reads DateTime.MinValue. The setter keeps the given Kind, so local and UTC
        /// values are stored unchanged.
        /// </summary>
        public DateTime JoinDate
        {
            get { return _JoinDate; }
            set { _JoinDate = value; }
        }
        /// <summary>
        /// The company and department IDs are strings, unlike the long IDs below, so they compare
        /// as text: "07" and "7" are different values.
        /// </summary>
        public string CompanyID
        {
            get { return _CompanyID; }
            set { _CompanyID = value; }
        }
        public string CompanyCode
        {
            get { return _CompanyCode; }
            set { _CompanyCode = value; }
        }
        public string CompanyName
        {
            get { return _CompanyName; }
            set { _CompanyName = value; }
        }
        /// <summary>
        /// Stored as a string, whereas DepartmentStaff keys departments by a long, so matching the
        /// two needs a conversion.
        /// </summary>
        public string DepartmentID
        {
            get { return _DepartmentID; }
            set { _DepartmentID = value; }
        }
        public string DepartmentCode
        {
            get { return _DepartmentCode; }
            set { _DepartmentCode = value; }
        }
        /// <summary>
        /// The code and the name are separate fields, so changing DepartmentID leaves them as they
        /// were.
        /// </summary>
        public string DepartmentName
        {
            get { return _DepartmentName; }
            set { _DepartmentName = value; }
        }
        /// <summary>
        /// From here on, the long IDs read 0 until assigned, while their code and name strings read
        /// null.
        /// </summary>
        public long GroupsTypeID
        {
            get { return _GroupsTypeID; }
            set { _GroupsTypeID = value; }
        }
        public string GroupsType
        {
            get { return _GroupsType; }
            set { _GroupsType = value; }
        }
        public string GroupsTypeName
        {
            get { return _GroupsTypeName; }
            set { _GroupsTypeName = value; }
        }
        public long PostID
        {
            get { return _PostID; }
            set { _PostID = value; }
        }
        /// <summary>
        /// The post code string is independent of PostID and PostName, so the caller has to keep
        /// the three consistent.
        /// </summary>
        public string Post
        {
            get { return _Post; }
            set { _Post = value; }
        }
        public string PostName
        {
            get { return _PostName; }
            set { _PostName = value; }
        }
        public long BusinessID
        {
            get { return _BusinessID; }
            set { _BusinessID = value; }
        }
        public string Business
        {
            get { return _Business; }
            set { _Business = value; }
        }
        public string BusinessName
        {
            get { return _BusinessName; }
            set { _BusinessName = value; }
        }
        /// <summary>
        /// A job title with no ID or code beside it, stored as free text.
        /// </summary>
        public string DetailPostName
        {
            get { return _DetailPostName; }
            set { _DetailPostName = value; }
        }
        /// <summary>
        /// The grade set and the salary set are independent, and neither set's setters touch the
        /// other set.
        /// </summary>
        public long GradeLevelID
        {
            get { return _GradeLevelID; }
            set { _GradeLevelID = value; }
        }
        public string GradeLevel
        {
            get { return _GradeLevel; }
            set { _GradeLevel = value; }
        }
        public string GradeLevelName
        {
            get { return _GradeLevelName; }
            set { _GradeLevelName = value; }
        }
        public long SalaryLevelID
        {
            get { return _SalaryLevelID; }
            set { _SalaryLevelID = value; }
        }
        public string SalaryLevel
        {
            get { return _SalaryLevel; }
            set { _SalaryLevel = value; }
        }
        public string SalaryLevelName
        {
            get { return _SalaryLevelName; }
            set { _SalaryLevelName = value; }
        }
        /// <summary>
        /// An int with no checks. A new object reads 0 until this is set, and no other property
        /// updates it.
        /// </summary>
        public int UserStatus
        {
            get { return _UserStatus; }
            set { _UserStatus = value; }
        }
        /// <summary>
        /// Free text with no length limit here; null and empty strings are both kept.
        /// </summary>
        public string Remark
        {
            get { return _Remark; }
            set { _Remark = value; }
        }
    }
}
