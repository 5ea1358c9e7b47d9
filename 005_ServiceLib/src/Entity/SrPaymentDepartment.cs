/*
 * Holds a department name, a department code kept in ParamUserID, a payment type and a
 * ParamUserName as four unchecked strings on an NSEntityBase entity.
 */
using COSystemLib.Base;

namespace ServiceLib.Entity
{
    public class SrPaymentDepartment : NSEntityBase
    {
        /// <summary>
        /// 科室名称
        /// </summary>
        private string _paramDepartmentName;
        public string ParamDepartmentName
        {
            get { return _paramDepartmentName; }
            set { _paramDepartmentName = value; }
        }
        /// <summary>
        /// 科室HIS 编码
        /// </summary>
        private string _paramUserID;
        public string ParamUserID
        {
            get { return _paramUserID; }
            set { _paramUserID = value; }
        }
        /// <summary>
        /// 支付类型
        /// </summary>
        private string _paymentType;
        public string PaymentType
        {
            get { return _paymentType; }
            set { _paymentType = value; }
        }
        /// <summary>
        /// All four strings default to null, and nothing here ties ParamUserName to ParamUserID.
        /// </summary>
        private string _paramUserName;
        public string ParamUserName
        {
            get { return _paramUserName; }
            set { _paramUserName = value; }
        }
    }
}
