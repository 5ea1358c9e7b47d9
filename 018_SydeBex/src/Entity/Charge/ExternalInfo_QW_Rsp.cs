/*
 * Gives two shapes for results. ExternalInfo_QW_Rsp gathers summary counters as ints, for this
 * month and yesterday across adds, authentications and maintained contacts, plus a total house
 * count and two rates held as strings. ExternalInfoDetail_QW_Rsp is a single row naming a house, a
 * customer, a customer type and a phone number. Nothing is computed here, so each value is
 * whatever the producer set.
 */
namespace SydeBex.Entity.Charge
{
    public class ExternalInfo_QW_Rsp
    {
        /// <summary>
        /// The counters are ints that read 0 when unset, so a real zero cannot be told apart from a
        /// counter that was never filled in.
        /// </summary>
        private int _currentShouldAdd;

        /// <summary>
        /// 本月应添加
        /// </summary>
        public int currentShouldAdd
        {
            get { return _currentShouldAdd; }
            set { _currentShouldAdd = value; }
        }
        private int _yesterdayHasAdd;

        /// <summary>
        /// 昨日已添加
        /// </summary>
        public int yesterdayHasAdd
        {
            get { return _yesterdayHasAdd; }
            set { _yesterdayHasAdd = value; }
        }
        private int _currentAuthentication;

        /// <summary>
        /// 本月已认证
        /// </summary>
        public int currentAuthentication
        {
            get { return _currentAuthentication; }
            set { _currentAuthentication = value; }
        }

        private int _yesterdayHasAuthentication;

        /// <summary>
        /// 昨日新增认证统一
        /// </summary>
        public int yesterdayHasAuthentication
        {
            get { return _yesterdayHasAuthentication; }
            set { _yesterdayHasAuthentication = value; }
        }

        private int _currentMaintain;

        /// <summary>
        /// 本月新增维系统计
        /// </summary>
        public int currentMaintain
        {
            get { return _currentMaintain; }
            set { _currentMaintain = value; }
        }
        private int _yesterdayHasMaintain;

        /// <summary>
        /// 昨日已维系统计
        /// </summary>
        public int yesterdayHasMaintain
        {
            get { return _yesterdayHasMaintain; }
            set { _yesterdayHasMaintain = value; }
        }
        /// <summary>
        /// totalHouse is a plain int, and the rates below are not derived from it in this class.
        /// </summary>
        private int _totalHouse;

        /// <summary>
        /// 楼栋总户数
        /// </summary>
        public int totalHouse
        {
            get { return _totalHouse; }
            set { _totalHouse = value; }
        }
        /// <summary>
        /// Unlike the numeric counters, the two rates are strings, so their formatting is fixed by
        /// whoever fills them, and they need parsing before any arithmetic or numeric comparison.
        /// </summary>
        private string _currentShouldRate;

        /// <summary>
        /// 上月缴费率
        /// </summary>
        public string currentShouldRate
        {
            get { return _currentShouldRate; }
            set { _currentShouldRate = value; }
        }
        private string _yesterdayHasAddRate;

        /// <summary>
        /// 昨日缴费率
        /// </summary>
        public string yesterdayHasAddRate
        {
            get { return _yesterdayHasAddRate; }
            set { _yesterdayHasAddRate = value; }
        }
        /// <summary>
        /// currentHasAdd pairs with currentShouldAdd, but nothing here checks that it stays at or
        /// below that value.
        /// </summary>
        private int _currentHasAdd;

        /// <summary>
        /// 本月已添加
        /// </summary>
        public int currentHasAdd
        {
            get { return _currentHasAdd; }
            set { _currentHasAdd = value; }
        }
    }

    /// <summary>
    /// The detail row holds only four strings and no ids, so this class alone cannot join a row
    /// back to a house or customer record.
    /// </summary>
    public class ExternalInfoDetail_QW_Rsp
    {
        private string _houseName;

        public string houseName
        {
            get { return _houseName; }
            set { _houseName = value; }
        }
        private string _customerName;

        public string customerName
        {
            get { return _customerName; }
            set { _customerName = value; }
        }
        private string _customerType;

        public string customerType
        {
            get { return _customerType; }
            set { _customerType = value; }
        }
        private string _mobilePhone;

        public string mobilePhone
        {
            get { return _mobilePhone; }
            set { _mobilePhone = value; }
        }
    }
}
