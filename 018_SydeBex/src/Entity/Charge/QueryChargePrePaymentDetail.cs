/*
 * Holds one item of a pre-payment detail: item name, amount, mobile phone and child order number,
 * each behind a property that reads or writes its private field unchanged.
 */
namespace SydeBex.Entity.Charge
{
    public class QueryChargePrePaymentDetail
    {
        /// <summary>
        /// 缴费项目名称
        /// </summary>
        private string name;

        /// <summary>
        /// 缴费金额
        /// </summary>
        private decimal amount;

        /// <summary>
        /// 手机号码
        /// </summary>
        private string mobilePhone;

        /// <summary>
        /// 子订单号
        /// </summary>
        private string  childOrderNo;
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                this.name = value;
            }
        }

        /// <summary>
        /// Amount is a decimal and reads 0 until set.
        /// </summary>
        public decimal Amount
        {
            get
            {
                return this.amount;
            }
            set
            {
                this.amount = value;
            }
        }

        /// <summary>
        /// Phone is plain text with no format check.
        /// </summary>
        public string MobilePhone
        {
            get
            {
                return mobilePhone;
            }
            set
            {
                 mobilePhone = value;
            }
        }

        /// <summary>
        /// Sub-order number of this item, kept as a string.
        /// </summary>
        public string ChildOrderNo
        {
            get
            {
                return childOrderNo;
            }
            set
            {
                childOrderNo = value;
            }
        }
    }
}
