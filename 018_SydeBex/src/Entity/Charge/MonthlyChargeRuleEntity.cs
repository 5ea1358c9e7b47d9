namespace SydeBex.Entity.Charge
{
    /// <summary>
    /// 月缴费规则实体对象
    /// </summary>
    public class MonthlyChargeRuleEntity
    {

     
        /// <summary>
        /// 项目
        /// </summary>
        private string _HouseName;
        /// <summary>
        /// 项目
        /// </summary>
        public string HouseName
        {
            get { return _HouseName; }
            set { _HouseName = value; }
        }
        /// <summary>
        /// 缴费项目
        /// </summary>
        private long _ChargeID;
        /// <summary>
        /// 缴费项目
        /// </summary>
        public long ChargeID
        {
            // ChargeID is a long while the prepayment records carry charge item IDs as strings, so
            // matching them needs a conversion.
            get { return _ChargeID; }
            set { _ChargeID = value; }
        }
        /// <summary>
        /// 缴费名称
        /// </summary>
        private string _ChargeName;
        /// <summary>
        /// 缴费名称
        /// </summary>
        public string ChargeName
        {
            get { return _ChargeName; }
            set { _ChargeName = value; }
        }
        /// <summary>
        /// 天
        /// </summary>
        private int _Day;
        /// <summary>
        /// 天
        /// </summary>
        public int Day
        {
            // Day is a plain int with no range check, so out-of-range values pass through
            // unchanged.
            get { return _Day; }
            set { _Day = value; }
        }
        /// <summary>
        /// 账期应收
        /// </summary>
        private decimal _ChargeSum;
        /// <summary>
        /// 账期应收
        /// </summary>
        public decimal ChargeSum
        {
            // ChargeSum is decimal, so amounts are held exactly with no binary rounding.
            get { return _ChargeSum; }
            set { _ChargeSum = value; }
        }
        /// <summary>
        /// 是否有缴费宽限期0-否；1-是
        /// </summary>
        private int _IsAllowExpire;
        /// <summary>
        /// 是否有缴费宽限期0-否；1-是
        /// </summary>
        public int IsAllowExpire
        {
            // IsAllowExpire is an int flag, not a bool: 0 means no grace period and 1 means one
            // exists. Other values are not rejected here.
            get { return _IsAllowExpire; }
            set { _IsAllowExpire = value; }
        }
        /// <summary>
        /// 续缴周期
        /// </summary>
        private string _RenewalPeriod;
        /// <summary>
        /// 续缴周期
        /// </summary>
        public string RenewalPeriod
        {
            // RenewalPeriod is a string, so callers must parse it before doing period arithmetic.
            get { return _RenewalPeriod; }
            set { _RenewalPeriod = value; }
        }
        /// <summary>
        /// 是否按天计费0-否；1-是
        /// </summary>
        private int _CalcByDay;
        /// <summary>
        /// 是否按天计费0-否；1-是
        /// </summary>
        public int CalcByDay
        {
            // CalcByDay uses the same 0/1 int convention; 1 means the fee is charged by day.
            get { return _CalcByDay; }
            set { _CalcByDay = value; }
        }
        /// <summary>
        /// 价格
        /// </summary>
        private decimal _Price;
        /// <summary>
        /// 价格
        /// </summary>
        public decimal Price
        {
            // Price is decimal like ChargeSum, so price-times-count calculations stay exact.
            get { return _Price; }
            set { _Price = value; }
        }
        /// <summary>
        /// 是否车场计费规则获取停车费0-否；1-是
        /// </summary>
        private int _IsCarInterface;
        /// <summary>
        /// 是否车场计费规则获取停车费0-否；1-是
        /// </summary>
        public int IsCarInterface
        {
            // IsCarInterface uses 0/1: 1 means the parking fee comes from the car park's own
            // billing rules rather than from Price.
            get { return _IsCarInterface; }
            set { _IsCarInterface = value; }
        }

        /// <summary>
        /// 业委会续缴是否按自然月
        /// </summary>
        private int _IsNaturalMonth;
        /// <summary>
        /// 按自然月
        /// </summary>
        public int IsNaturalMonth
        {
            // IsNaturalMonth is an int flag rather than a bool, like the other switches in this
            // class.
            get { return _IsNaturalMonth; }
            set { _IsNaturalMonth = value; }
        }

        /// <summary>
        /// 业委会一次性续费月数
        /// </summary>
        private string _RenewMonth;
        /// <summary>
        /// 业委会一次性续费月数
        /// </summary>
        public string RenewMonth
        {
            // RenewMonth is text, not a number; an empty or non-numeric value must be handled
            // before it is used as a month count.
            get { return _RenewMonth; }
            set { _RenewMonth = value; }
        }

        /// <summary>
        /// 业委会一次性其它续费月数
        /// </summary>
        private string _RenewMonthOther;
        /// <summary>
        /// 业委会一次性其它续费月数
        /// </summary>
        public string RenewMonthOther
        {
            // RenewMonthOther is also text and is kept apart from RenewMonth.
            get { return _RenewMonthOther; }
            set { _RenewMonthOther = value; }
        }

        /// <summary>
        /// 活动类型01
        /// </summary>
        private string _ActivityType;
        /// <summary>
        /// 活动类型
        /// </summary>
        public string ActivityType
        {
            get { return _ActivityType; }
            set { _ActivityType = value; }
        }

        /// <summary>
        /// 活动日期-开始01
        /// </summary>
        private string _ActivityStartDate;
        /// <summary>
        /// 活动日期-开始
        /// </summary>
        public string ActivityStartDate
        {
            // The activity start and end dates are strings with no fixed format here, so comparing
            // them needs parsing first.
            get { return _ActivityStartDate; }
            set { _ActivityStartDate = value; }
        }

        /// <summary>
        /// 活动日期-结束01
        /// </summary>
        private string _ActivityEndDate;
        /// <summary>
        /// 活动日期-结束
        /// </summary>
        public string ActivityEndDate
        {
            get { return _ActivityEndDate; }
            set { _ActivityEndDate = value; }
        }

        /// <summary>
        /// 活动备注01
        /// </summary>
        private string _ActivityRemark;
        /// <summary>
        /// 活动备注
        /// </summary>
        public string ActivityRemark
        {
            get { return _ActivityRemark; }
            set { _ActivityRemark = value; }
        }

        /// <summary>
        /// 是否参加活动
        /// </summary>
        private int _IsJoinActivity;
        /// <summary>
        /// 是否参加活动
        /// </summary>
        public int IsJoinActivity
        {
            // IsJoinActivity is an int flag; the activity fields above only matter when it is set.
            get { return _IsJoinActivity; }
            set { _IsJoinActivity = value; }
        }
    }
}
