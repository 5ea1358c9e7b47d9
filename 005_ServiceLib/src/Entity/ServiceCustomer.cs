/*
 * Holds one owner record tied to a community, a house and a call-log entry, as a plain entity on
 * NSEntityBase. Each property reads and writes its own backing field with no checks, so any value
 * is kept as given. Until set, strings are null, numbers are 0 and Createtime is
 * DateTime.MinValue.
 */
using System;
using COSystemLib.Base;

namespace ServiceLib.Entity
{
    /// <summary>
    /// 业主类
    /// </summary>
    public class ServiceCustomer : NSEntityBase
    {
        private long _CustomerOwnerID;
        /// <summary>
        ///业主ID
        /// </summary>
        public long CustomerOwnerID
        {
            get { return _CustomerOwnerID; }
            set { _CustomerOwnerID = value; }
        }

        private string _CustomerName;
        /// <summary>
        /// 业主名称
        /// </summary>
        public string CustomerName
        {
            get { return _CustomerName; }
            set { _CustomerName = value; }
        }

        /// <summary>
        /// PrecinctID is a long here, while the call log query takes its precinct filter as a
        /// string.
        /// </summary>
        private long _PrecinctID;
        /// <summary>
        /// 小区ID
        /// </summary>
        public long PrecinctID
        {
            get { return _PrecinctID; }
            set { _PrecinctID = value; }
        }
 
        /// <summary>
        /// LogId, HouseID and PrecinctID are longs that stay 0 until assigned; nothing here checks
        /// that they refer to the same house or community.
        /// </summary>
        private long _LogId;
        /// <summary>
        /// 话务主键
        /// </summary>
        public long LogId
        {
            get { return _LogId; }
            set { _LogId = value; }
        }

        /// <summary>
        /// CallPhoneType, CustomerRelationID and CustomerSex are plain ints; the setters accept any
        /// integer, including negatives.
        /// </summary>
        private int _CallPhoneType;
        /// <summary>
        /// 呼入类型
        /// </summary>
        public int CallPhoneType
        {
            get { return _CallPhoneType; }
            set { _CallPhoneType = value; }
        }

        private long _HouseID;
        /// <summary>
        /// 房屋ID
        /// </summary>
        public long HouseID
        {
            get { return _HouseID; }
            set { _HouseID = value; }
        }

        private string _HouseName;
        /// <summary>
        /// 房屋名称
        /// </summary>
        public string HouseName
        {
            get { return _HouseName; }
            set { _HouseName = value; }
        }

        /// <summary>
        /// CustomerPhone is a free string with no format check; the call log query passes its phone
        /// filter as NVarChar(200).
        /// </summary>
        private string _CustomerPhone;
        /// <summary>
        /// 业主电话
        /// </summary>
        public string CustomerPhone
        {
            get { return _CustomerPhone; }
            set { _CustomerPhone = value; }
        }

        private int _CustomerRelationID;
        /// <summary>
        /// 业主关系
        /// </summary>
        public int CustomerRelationID
        {
            get { return _CustomerRelationID; }
            set { _CustomerRelationID = value; }
        }

        private int _CustomerSex;
        /// <summary>
        /// 业主性别
        /// </summary>
        public int CustomerSex
        {
            get { return _CustomerSex; }
            set { _CustomerSex = value; }
        }

        private string _Remark;
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            get { return _Remark; }
            set { _Remark = value; }
        }

        /// <summary>
        /// IsAlidate is an int holding a yes/no value rather than a bool, so values other than 0
        /// and 1 are stored as given.
        /// </summary>
        private int _IsAlidate;
        /// <summary>
        /// 是否认证
        /// </summary>
        public int IsAlidate
        {
            get { return _IsAlidate; }
            set { _IsAlidate = value; }
        }

        private DateTime _Createtime;
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime Createtime
        {
            get { return _Createtime; }
            set { _Createtime = value; }
        }
    }
}
