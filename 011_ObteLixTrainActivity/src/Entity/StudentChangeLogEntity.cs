/*
 * Records one change to a student's state: the old and new state codes with their names, a remark,
 * the class, and creator data. The creator data includes the ID, name, time, department, ancestor
 * department name and two phone numbers. Properties are plain field wrappers, except
 * CreateDepartmentDisplayName, which has no field and is recomputed from
 * CreateDepartmentAncestorName on each read. Nothing in the class compares the old and new states
 * or fills the names from the codes; all of them hold whatever the caller assigns.
 */
using COSystemLib.Base;
using System;

namespace ObteLix.TrainActivity.Entity
{
    /// <summary>
    /// 实体类 。(属性说明自动提取数据库字段的描述信息)
    /// </summary>
    public class StudentChangeLogEntity : NSEntityBase
    {
        /// <summary>
        /// StudentID
        /// </summary>
        public long StudentID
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
        /// StudentID is a long that reads 0 until set.
        /// </summary>
        private long _StudentID;

        /// <summary>
        /// Remark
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
        /// OldStudentState
        /// </summary>
        public int OldStudentState
        {
            get
            {
                return this._OldStudentState;
            }
            set
            {
                this._OldStudentState = value;
            }
        }
        /// <summary>
        /// OldStudentState and OldStudentStateName are stored separately. Setting the code leaves
        /// the name unchanged, so both must be assigned to keep them consistent.
        /// </summary>
        private int _OldStudentState;

        /// <summary>
        /// OldStudentStateName
        /// </summary>
        public string OldStudentStateName
        {
            get
            {
                return this._OldStudentStateName;
            }
            set
            {
                this._OldStudentStateName = value;
            }
        }
        private string _OldStudentStateName;

        /// <summary>
        /// NewStudentState
        /// </summary>
        public int NewStudentState
        {
            get
            {
                return this._NewStudentState;
            }
            set
            {
                this._NewStudentState = value;
            }
        }
        /// <summary>
        /// The same pairing applies to the new state, and nothing rejects a log entry whose new
        /// state equals the old one.
        /// </summary>
        private int _NewStudentState;

        /// <summary>
        /// NewStudentStateName
        /// </summary>
        public string NewStudentStateName
        {
            get
            {
                return this._NewStudentStateName;
            }
            set
            {
                this._NewStudentStateName = value;
            }
        }
        private string _NewStudentStateName;

        /// <summary>
        /// CreateUserID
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
        /// CreateDateTime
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
        /// <summary>
        /// The creation time is not stamped automatically; if never set, it reads
        /// DateTime.MinValue.
        /// </summary>
        private DateTime _CreateDateTime;

        /// <summary>
        /// CreateUserName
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
        /// 创建用户所属部门ID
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
        private string _CreateDepartmentID;

        /// <summary>
        /// 创建用户所属部门祖先名称
        /// </summary>
        public string CreateDepartmentAncestorName
        {
            get
            {
                return this._CreateDepartmentAncestorName;
            }
            set
            {
                this._CreateDepartmentAncestorName = value;
            }
        }
        /// <summary>
        /// This is the input to CreateDepartmentDisplayName, so assign it before reading that
        /// property.
        /// </summary>
        private string _CreateDepartmentAncestorName;

        /// <summary>
        /// 创建用户所属机构
        /// </summary>
        public string CreateDepartmentDisplayName
        {
            get
            {
                // There is no setter and no cache. Each read passes the current ancestor name to
                // SystemDepartment.GetUnitNameFromAncestorName, so the result follows later
                // changes to CreateDepartmentAncestorName, and its behaviour on null input is
                // decided by that method.
                return COSystemLib.Ado.SystemDepartment.GetUnitNameFromAncestorName(this.CreateDepartmentAncestorName);
            }
        }

        /// <summary>
        /// 电话
        /// </summary>     
        public string CreateUserMobilePhone
        {
            get
            {
                return this._CreateUserMobilePhone;
            }
            set
            {
                this._CreateUserMobilePhone = value;
            }
        }
        private string _CreateUserMobilePhone;

        /// <summary>
        /// 联系电话
        /// </summary>     
        public string CreateUserOfficePhone
        {
            get
            {
                return this._CreateUserOfficePhone;
            }
            set
            {
                this._CreateUserOfficePhone = value;
            }
        }
        /// <summary>
        /// The creator's mobile and office phones are independent strings with no format check.
        /// </summary>
        private string _CreateUserOfficePhone;
        /// <summary>
        /// ClassID, written in expression-bodied form, is a long that reads 0 until set.
        /// </summary>
        public long ClassID { get => _ClassID; set => _ClassID = value; }
        private long _ClassID;
    }
}
