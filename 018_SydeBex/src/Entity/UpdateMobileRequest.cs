/*
 * Request for changing a customer's mobile number. It gives the house ID, the customer name, an
 * integer identity document type and the mobile phone.
 */
namespace SydeBex.Entity
{
     /// <summary>
        /// 更换手机号码
        /// </summary>
    public class UpdateMobileRequest
    {
        /// <summary>
        /// This explicit empty constructor does the same as the implicit default one, leaving
        /// HouseID and IdentityType at 0 and the strings null.
        /// </summary>
        public UpdateMobileRequest() { }

        //房屋ID
        private long _HouseID;
        /// <summary>
        /// 房屋ID
        /// </summary>
        public long HouseID
        {
            get { return _HouseID; }
            set { _HouseID = value;}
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

        //证件类别
        private int _IdentityType;
        /// <summary>
        /// 证件类别
        /// </summary>
        public int IdentityType
        {
            // IdentityType is a bare int with no range check, so any value is stored as given.
            get { return _IdentityType; }
            set { _IdentityType = value; }
        }


        //手机号
        private string _MobilePhone;
        /// <summary>
        /// 手机号
        /// </summary>
        public string MobilePhone
        {
            get { return _MobilePhone; }
            set { _MobilePhone = value; }
        }
    }
}
