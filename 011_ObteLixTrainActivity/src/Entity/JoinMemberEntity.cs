/*
 * Holds one person who joins alongside an enrollment: name, relation type, sex, birth date, class
 * type, intended join date, sites and time period, plus creator and updater IDs and times.
 * EnrollMemberID is the link back to the enrolling record, and nothing in this class fills it.
 * Every property is a plain field wrapper, so an unset DateTime reads as DateTime.MinValue and
 * unset numbers read as 0.
 */
using COSystemLib.Base;
using System;

namespace ObteLix.TrainActivity.Entity
{
    /// <summary>
    /// 实体类 。(属性说明自动提取数据库字段的描述信息)
    /// </summary>
    public class JoinMemberEntity : NSEntityBase
    {
        /// <summary>
        /// 姓名
        /// </summary>
        public string MemberName
        {
            get
            {
                return this._MemberName;
            }
            set
            {
                this._MemberName = value;
            }
        }
        private string _MemberName;

        /// <summary>
        /// 报名者ID
        /// </summary>
        public long EnrollMemberID
        {
            get
            {
                return this._EnrollMemberID;
            }
            set
            {
                this._EnrollMemberID = value;
            }
        }
        /// <summary>
        /// The ID is stored by value only. Adding this object to EnrollMemberEntity.JoinMemberList
        /// does not set it, so it has to be assigned explicitly.
        /// </summary>
        private long _EnrollMemberID;

        /// <summary>
        /// 关系类型
        /// </summary>
        public int RelationType
        {
            get
            {
                return this._RelationType;
            }
            set
            {
                this._RelationType = value;
            }
        }
        /// <summary>
        /// RelationType and MemberSex are int codes with no range check, and 0 is both the default
        /// and a possible code.
        /// </summary>
        private int _RelationType;

        /// <summary>
        /// 性别
        /// </summary>
        public int MemberSex
        {
            get
            {
                return this._MemberSex;
            }
            set
            {
                this._MemberSex = value;
            }
        }
        private int _MemberSex;

        /// <summary>
        /// 出生日期
        /// </summary>
        public DateTime DateOfBirth
        {
            get
            {
                return this._DateOfBirth;
            }
            set
            {
                this._DateOfBirth = value;
            }
        }
        /// <summary>
        /// An unset birth date is DateTime.MinValue (year 1). Age arithmetic on it gives an age of
        /// roughly two thousand years instead of failing.
        /// </summary>
        private DateTime _DateOfBirth;

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            get
            {
                return this._Remark;
            }
            set
            {
                this._Remark = value;
            }
        }
        private string _Remark;

        /// <summary>
        /// 创建时所属机构编号
        /// </summary>
        public string CreateDepartmentID
        {
            get
            {
                return this._CreateDepartmentID;
            }
            set
            {
                this._CreateDepartmentID = value;
            }
        }
        /// <summary>
        /// Only the creator's department ID is kept here. Unlike EnrollMemberEntity, there is no
        /// ancestor name or derived display name.
        /// </summary>
        private string _CreateDepartmentID;

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreateDateTime
        {
            get
            {
                return this._CreateDateTime;
            }
            set
            {
                this._CreateDateTime = value;
            }
        }
        private DateTime _CreateDateTime;

        /// <summary>
        /// 创建人
        /// </summary>
        public long CreateUserID
        {
            get
            {
                return this._CreateUserID;
            }
            set
            {
                this._CreateUserID = value;
            }
        }
        private long _CreateUserID;

        /// <summary>
        /// 最后修改时间
        /// </summary>
        public DateTime UpdateDateTime
        {
            get
            {
                return this._UpdateDateTime;
            }
            set
            {
                this._UpdateDateTime = value;
            }
        }
        private DateTime _UpdateDateTime;

        /// <summary>
        /// 最后修改人
        /// </summary>
        public long UpdateUserID
        {
            get
            {
                return this._UpdateUserID;
            }
            set
            {
                this._UpdateUserID = value;
            }
        }
        /// <summary>
        /// Only user IDs are kept for the creator and the last updater; no user names are stored
        /// with them.
        /// </summary>
        private long _UpdateUserID;

        /// <summary>
        /// 班型
        /// </summary>
        public long ClassType
        {
            get
            {
                return this._ClassType;
            }
            set
            {
                this._ClassType = value;
            }
        }
        /// <summary>
        /// ClassType is a long, while RelationType and MemberSex are ints, so code that assigns
        /// between them must match these types.
        /// </summary>
        private long _ClassType;
        /// <summary>
        /// These four properties match the like-named ones on EnrollMemberEntity in name and type,
        /// but they are independent fields. Nothing here copies the enrolling member's choices, so
        /// each person's values must be set separately.
        /// </summary>
        public DateTime IntentJoinDate { get => _IntentJoinDate; set => _IntentJoinDate = value; }
        private DateTime _IntentJoinDate;
        public long IntentSiteID { get => _IntentSiteID; set => _IntentSiteID = value; }
        private long _IntentSiteID;
        public long SecondIntentSiteID { get => _SecondIntentSiteID; set => _SecondIntentSiteID = value; }
        private long _SecondIntentSiteID;
        public int IntentTimePeroid { get => _IntentTimePeroid; set => _IntentTimePeroid = value; }
        private int _IntentTimePeroid;
    }
}
