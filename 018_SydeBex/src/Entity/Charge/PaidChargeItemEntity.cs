namespace SydeBex.Entity.Charge
{
    /// <summary>
    /// Carries one paid charge line. Dates and the pay time are plain strings that are never parsed
    /// here, so their format is whatever the producer supplies. ShouldSum is a decimal, which keeps
    /// currency amounts exact.
    /// </summary>
    public class PaidChargeItemEntity
    {
        /// <summary>
        /// 账单编号
        /// </summary>
        private string billNo;

        /// <summary>
        /// 客户手机号
        /// </summary>
        private string chargeCustomerPhone;

        /// <summary>
        /// 园区简称
        /// </summary>
        private string precinctShortName;

        /// <summary>
        /// 房屋地址
        /// </summary>
        private string houseName;

        /// <summary>
        /// 费项类别
        /// </summary>
        private string chargeItemTypeName;

        /// <summary>
        /// 费项名称
        /// </summary>
        private string chargeItemName;

        /// <summary>
        /// 计费开始日期
        /// </summary>
        private string calcStartDate;

        /// <summary>
        /// 计费结束日期
        /// </summary>
        private string calcEndDate;

        /// <summary>
        /// 应收金额
        /// </summary>
        private decimal shouldSum;

        /// <summary>
        /// 缴费时间
        /// </summary>
        private string orderPayTime;

        /// <summary>
        /// 账单编号
        /// </summary>
        public string BillNo
        {
            get { return billNo; }
            set { billNo = value; }
        }

        /// <summary>
        /// 客户手机号
        /// </summary>
        public string ChargeCustomerPhone
        {
            get { return chargeCustomerPhone; }
            set { chargeCustomerPhone = value; }
        }

        /// <summary>
        /// 园区简称
        /// </summary>
        public string PrecinctShortName
        {
            get { return precinctShortName; }
            set { precinctShortName = value; }
        }

        /// <summary>
        /// 房屋地址
        /// </summary>
        public string HouseName
        {
            get { return houseName; }
            set { houseName = value; }
        }

        /// <summary>
        /// 费项类别
        /// </summary>
        public string ChargeItemTypeName
        {
            get { return chargeItemTypeName; }
            set { chargeItemTypeName = value; }
        }

        /// <summary>
        /// 费项名称
        /// </summary>
        public string ChargeItemName
        {
            get { return chargeItemName; }
            set { chargeItemName = value; }
        }

        /// <summary>
        /// 计费开始日期
        /// </summary>
        public string CalcStartDate
        {
            // Neither setter checks that the start date falls on or before the end date, or that
            // either is a valid date.
            get { return calcStartDate; }
            set { calcStartDate = value; }
        }

        /// <summary>
        /// 计费结束日期
        /// </summary>
        public string CalcEndDate
        {
            get { return calcEndDate; }
            set { calcEndDate = value; }
        }

        /// <summary>
        /// 应收金额
        /// </summary>
        public decimal ShouldSum
        {
            // When no value is set, this reads as 0, so an amount that was never filled in cannot
            // be told apart from a real zero.
            get { return shouldSum; }
            set { shouldSum = value; }
        }

        /// <summary>
        /// 缴费时间
        /// </summary>
        public string OrderPayTime
        {
            // Stored as text, so sorting or comparing pay times here is by string, not by time.
            get { return orderPayTime; }
            set { orderPayTime = value; }
        }
    }
}
