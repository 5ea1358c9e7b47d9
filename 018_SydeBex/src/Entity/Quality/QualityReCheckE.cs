/*
 * Holds one recheck record header: its ID, the department by ID and two names, the check standard
 * by ID and name, who checked and when, who rechecked and when, and a completion flag. Every
 * property reads and writes its own field with no checks, so the ID and name in each pair stay
 * consistent only if whoever fills the object keeps them so. Unset dates read as
 * DateTime.MinValue, unset IDs as 0 and unset strings as null.
 */
using System;

namespace SydeBex.Entity.Quality
{
    public class QualityReCheckE
    {
        private long _ID;
        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        /// <summary>
        /// A string, unlike the long IDs used here for users and the standard, so department IDs
        /// pass through as text.
        /// </summary>
        private string _DepartmentID;
        /// <summary>
        /// 所属部门
        /// </summary>
        public string DepartmentID
        {
            get { return _DepartmentID; }
            set { _DepartmentID = value; }
        }

        private string _DepartmentAncestorName;
        /// <summary>
        /// 部门全称
        /// </summary>
        public string DepartmentAncestorName
        {
            get { return _DepartmentAncestorName; }
            set { _DepartmentAncestorName = value; }
        }

        private string _DepartmentName;
        public string DepartmentName
        {
            get { return _DepartmentName; }
            set { _DepartmentName = value; }
        }

        private long _QualityCheckStandardID;
        /// <summary>
        /// 查核标准版本
        /// </summary>
        public long QualityCheckStandardID
        {
            get { return _QualityCheckStandardID; }
            set { _QualityCheckStandardID = value; }
        }

        private string _QualityCheckStandardName;
        /// <summary>
        /// 查核名称
        /// </summary>
        public string QualityCheckStandardName
        {
            get { return _QualityCheckStandardName; }
            set { _QualityCheckStandardName = value; }
        }

        private long _CheckUserID;
        /// <summary>
        /// 检查人ID
        /// </summary>
        public long CheckUserID
        {
            get { return _CheckUserID; }
            set { _CheckUserID = value; }
        }

        private string _CheckUserName;
        /// <summary>
        /// 检查人姓名
        /// </summary>
        public string CheckUserName
        {
            get { return _CheckUserName; }
            set { _CheckUserName = value; }
        }

        private DateTime _CheckDate;
        /// <summary>
        /// 检查日期
        /// </summary>
        public DateTime CheckDate
        {
            get { return _CheckDate; }
            set { _CheckDate = value; }
        }

        /// <summary>
        /// Paired with ReCheckUserName below; QualityReCheckE_GetByUserID carries a value of the
        /// same name as its only field.
        /// </summary>
        private long _ReCheckUserID;
        /// <summary>
        /// 检查人
        /// </summary>
        public long ReCheckUserID
        {
            get { return _ReCheckUserID; }
            set { _ReCheckUserID = value; }
        }

        private string _ReCheckUserName;
        /// <summary>
        /// 复查人名称
        /// </summary>
        public string ReCheckUserName
        {
            get { return _ReCheckUserName; }
            set { _ReCheckUserName = value; }
        }

        /// <summary>
        /// Non-nullable, so a record that has not been rechecked still holds a date, which is
        /// DateTime.MinValue unless set.
        /// </summary>
        private DateTime _ReCheckDate;
        /// <summary>
        /// 复查日期
        /// </summary>
        public DateTime ReCheckDate
        {
            get { return _ReCheckDate; }
            set { _ReCheckDate = value; }
        }

        /// <summary>
        /// Int16 flag stored as given; it is not computed from any detail rows.
        /// </summary>
        private Int16 _IsReChecked;
        /// <summary>
        /// 整改是否已经复查完毕
        /// </summary>
        public Int16 IsReChecked
        {
            get { return _IsReChecked; }
            set { _IsReChecked = value; }
        }
    }
}
