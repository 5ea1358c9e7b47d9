/*
 * One customer row in search results: IDs, name, gender, mobile phone, address, house ID and audit
 * ID. CustomerID and CustomerAuditID are longs, while HouseID is a string.
 */
namespace SydeBex.Entity
{
    /// <summary>
    /// 客户列表输出参数
    /// </summary>
    public class SearchCustomerListResponse
    {
        //客户ID
        private long _CustomerID;
        /// <summary>
        /// 客户ID
        /// </summary>
        public long CustomerID
        {
            get { return _CustomerID; }
            set { _CustomerID = value; }
        }

        //客户姓名
        private string _CustomerName;
        /// <summary>
        /// 客户姓名
        /// </summary>
        public string CustomerName
        {
            get { return _CustomerName; }
            set { _CustomerName = value; }
        }

        //性别
        private string _gender;
        /// <summary>
        /// 性别（1男2女3保密）
        /// </summary>
        public string Gender
        {
            // Gender is a string even though its listed values are the digits 1 to 3, so callers
            // compare text such as "1", not the number 1.
            get { return _gender; }
            set { _gender = value; }
        }

        //手机号
        private string _mobilePhone;
        /// <summary>
        /// 手机号
        /// </summary>
        public string MobilePhone
        {
            get { return _mobilePhone; }
            set { _mobilePhone = value; }
        }
        //地址
        private string _Address;
        /// <summary>
        /// 地址
        /// </summary>
        public string  Address
        {
            get { return _Address; }
            set { _Address = value; }
        }
        //房屋ID
        private string  _HouseId;
        /// <summary>
        /// 房屋ID
        /// </summary>
        public string  HouseID
        {
            // HouseID is a string backed by _HouseId, unlike the long IDs in the same class, so
            // any parsing to a number is up to the reader.
            get { return _HouseId; }
            set { _HouseId = value; }
        }
        //客户审核ID
        private long _CustomerAuditId;
        /// <summary>
        /// 客户审核ID
        /// </summary>
        public long CustomerAuditID
        {
            // CustomerAuditID is backed by _CustomerAuditId, and only the casing differs.
            get { return _CustomerAuditId; }
            set { _CustomerAuditId = value; }
        }
    }
}
