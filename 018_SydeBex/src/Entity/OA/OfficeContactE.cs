/*
 * Carries one address-book contact for data-contract serialization: sex, whether the contact is
 * external, department ID and name, job, name, office and mobile phones, and a name abbreviation.
 * The properties are written in DataMember Order 0 to 9. Apart from ContactId, each property reads
 * or writes its own private field with no validation, so null strings and any int pass through
 * exactly as given. ContactId's value is read from the ID held by the NSEntityBase base class.
 */
using System.Web;
using System.Runtime.Serialization;
using COSystemLib.Base;
using SydeBex.Entity.System;

namespace SydeBex.Entity.OA
{
    /// <summary>
    /// 通讯录数据实体
    /// </summary>
    [DataContract()]
    public class OfficeContactE : NSEntityBase
    {
        #region 联系人的Fields
        private long _contactId;
        private string _sexName;
        /// <summary>
        /// Holds Business as a raw int. The setter stores any value, so callers must keep it to the
        /// 0 and 1 meanings listed on the property; 2 or -1 would be stored and serialized
        /// unchanged.
        /// </summary>
        private int _business;
        /// <summary>
        /// The department is kept twice, as a string ID and as a display name. The two fields are
        /// set independently, so nothing in this class keeps them in step.
        /// </summary>
        private string _departmentID;
        private string _department;
        private string _jobs;
        private string _userName;
        /// <summary>
        /// Office and mobile numbers are plain strings with no format check; an empty or null value
        /// is stored and serialized as given.
        /// </summary>
        private string _officePhone;
	    private string _mobilePhone;
        private string _mobileCutty;
        #endregion

        #region 联系人Property
        /// <summary>
        /// 获取/设置联系人ID。
        /// </summary>
        [DataMember(Order = 0)]
        public long ContactId
        {
            get
            {
                return base.ID;
            }
            set
            {
                this._contactId = value;
            }
        }

        /// <summary>
        /// 获取/设置性别
        /// </summary>
        [DataMember(Order = 1)]
        public string SexName
        {
            get
            {
                return this._sexName;
            }
            set
            {
                this._sexName = value;
            }
        }

        /// <summary>
        /// 获取/设置是否是外部联系人(0：否(本系统联系人)，1：是(外部联系人))。
        /// </summary>
        [DataMember(Order = 2)]
        public int Business
        {
            get
            {
                return this._business;
            }
            set
            {
                this._business = value;
            }
        }

        /// <summary>
        /// 获取/设置部门ID。
        /// </summary>
        [DataMember(Order = 3)]
        public string DepartmentID
        {
            get
            {
                return this._departmentID;
            }
            set
            {
                this._departmentID = value;
            }
        }

        /// <summary>
        /// 获取/设置部门名称。
        /// </summary>
        [DataMember(Order = 4)]
        public string Department
        {
            get
            {
                return this._department;
            }
            set
            {
                this._department = value;
            }
        }

        /// <summary>
        /// 获取/设置职务。
        /// </summary>
        [DataMember(Order = 5)]
        public string Jobs
        {
            get
            {
                return this._jobs;
            }
            set
            {
                this._jobs = value;
            }
        }

        /// <summary>
        /// 获取/设置名称。
        /// </summary>
        [DataMember(Order = 6)]
        public string UserName
        {
            get
            {
                return this._userName;
            }
            set
            {
                this._userName = value;
            }
        }

        /// <summary>
        /// 获取/设置办公电话。
        /// </summary>
        /// 
		[DataMember(Order = 7)]
        public string OfficePhone
        {
            get
            {
                return this._officePhone;
            }
            set
            {
                this._officePhone = value;
            }
        }

        /// <summary>
        /// 获取/设置手机号码。
        /// </summary>
        [DataMember(Order = 8)]
        public string MobilePhone
        {
            get
            {
                return this._mobilePhone;
            }
            set
            {
                this._mobilePhone = value;
            }
        }

        /// <summary>
        /// 姓名简拼
        /// </summary>
        [DataMember(Order = 9)]
        public string MobileCutty
        {
            get
            {
                return _mobileCutty;
            }
            set
            {
                _mobileCutty = value;
            }
        }
        #endregion
    }
}
