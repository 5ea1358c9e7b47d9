/*
 * Holds one staff change record. It carries the person's archive ID, user ID, code and name, a
 * change date, and ID/code/name sets for company, department, staff category, post, occupation,
 * grade level and salary level, plus a job title and a remark. Each property reads and writes only
 * its own backing field, so no value is checked, trimmed or filled in from another. Keeping an ID,
 * its code and its name consistent is left to whoever fills the object. It derives from
 * NSEntityBase and adds only these fields.
 */
using System;

namespace SydeBex.Entity.HR.HumanInfo
{
    /// <summary>
    /// 职务变动
    /// </summary>
    public class UserChangeE : COSystemLib.Base.NSEntityBase
    {
        /// <summary>
        /// 电子档案ID
        /// </summary>
        private string _EHRID;
        /// <summary>
        /// 人员ID
        /// </summary>
        private long _UserID;
        /// <summary>
        /// 人员编码 
        /// </summary>
        private string _UserCode;
        /// <summary>
        /// 人员姓名
        /// </summary>
        private string _UserName;
        /// <summary>
        ///变动日期
        /// </summary>
        private DateTime _ChangeDate;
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
        /// 备注
        /// </summary>
        private string _Remark;
        /// <summary>
        /// This is a string, so an unset archive ID reads null rather than a number.
        /// </summary>
        public string EHRID
        {
            get { return _EHRID; }
            set { _EHRID = value; }
        }
        /// <summary>
        /// This is a long that defaults to 0, so a record that was never given a user reads 0 and
        /// cannot be told apart from an explicit 0.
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
        /// DateTime is a value type, so if this is never set it reads DateTime.MinValue, not null.
        /// The setter keeps the Kind it is given without converting time zones.
        /// </summary>
        public DateTime ChangeDate
        {
            get { return _ChangeDate; }
            set { _ChangeDate = value; }
        }
        /// <summary>
        /// Unlike UserID, the company and department IDs are strings here. Matching them against a
        /// long ID such as DepartmentStaff.DepartmentID needs a parse, for example "12" to 12.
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
        public string DepartmentID
        {
            get { return _DepartmentID; }
            // The text is stored as it is, so " 12" and "12" stay distinct values.
            set { _DepartmentID = value; }
        }
        public string DepartmentCode
        {
            get { return _DepartmentCode; }
            set { _DepartmentCode = value; }
        }
        /// <summary>
        /// Changing DepartmentID does not refresh the code or the name, because each of the three
        /// setters writes only its own field.
        /// </summary>
        public string DepartmentName
        {
            get { return _DepartmentName; }
            set { _DepartmentName = value; }
        }
        /// <summary>
        /// The category, post, occupation, grade and salary sets each pair a long ID with a string
        /// code and a string name. An unset ID reads 0, and an unset code or name reads null.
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
        /// Holds the post code as a string separate from PostID, so the two can disagree if only
        /// one of them is set.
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
        /// This is the only title field with no ID or code beside it, so it holds free text on its
        /// own.
        /// </summary>
        public string DetailPostName
        {
            get { return _DetailPostName; }
            set { _DetailPostName = value; }
        }
        /// <summary>
        /// The grade fields are independent of the salary fields below, and setting one never
        /// changes the other.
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
        /// <summary>
        /// Defaults to 0, like the other long IDs, until it is assigned.
        /// </summary>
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
        /// Free text with no length limit in this class; null and empty strings are both kept as
        /// given.
        /// </summary>
        public string Remark
        {
            get { return _Remark; }
            set { _Remark = value; }
        }
    }
}
