/*
 * Gives two shapes for bill results. BillInfo_QW_Rsp holds summary figures as decimals: this
 * month's and yesterday's amounts, two household counts and two ratios. BillInfoDetail_QW_Rsp
 * holds one row per house, with its owner, contact and per-house amounts. Neither class computes
 * anything, so each figure is only what the producer assigned, and every decimal reads 0 until
 * set.
 */
namespace SydeBex.Entity.Charge
{
    public class BillInfo_QW_Rsp
    {
        private decimal _currentShouldPay;

        /// <summary>
        /// 本月应收
        /// </summary>
        public decimal currentShouldPay
        {
            get { return _currentShouldPay; }
            set { _currentShouldPay = value; }
        }
        private decimal _yesterdayChargePaid;

        /// <summary>
        /// 昨日新增缴费
        /// </summary>
        public decimal yesterdayChargePaid
        {
            get { return _yesterdayChargePaid; }
            set { _yesterdayChargePaid = value; }
        }
        /// <summary>
        /// The household counts are typed decimal like the money fields, so a count of 12 is held
        /// as 12m rather than as an int.
        /// </summary>
        private decimal _currentHouseHolds;

        /// <summary>
        /// 本月已认证户数
        /// </summary>
        public decimal currentHouseHolds
        {
            get { return _currentHouseHolds; }
            set { _currentHouseHolds = value; }
        }

        private decimal _yesterdayHouseHolds;

        /// <summary>
        /// 昨日认证户数
        /// </summary>
        public decimal yesterdayHouseHolds
        {
            get { return _yesterdayHouseHolds; }
            set { _yesterdayHouseHolds = value; }
        }

        /// <summary>
        /// MonthRate and ringRatio are bare decimals, and this class does not fix whether a rate is
        /// a fraction or a percentage.
        /// </summary>
        private decimal _MonthRate;

        /// <summary>
        /// 本月缴费率
        /// </summary>
        public decimal MonthRate
        {
            get { return _MonthRate; }
            set { _MonthRate = value; }
        }
        private decimal _ringRatio;

        /// <summary>
        /// 季度环比
        /// </summary>
        public decimal ringRatio
        {
            get { return _ringRatio; }
            set { _ringRatio = value; }
        }
        /// <summary>
        /// Nothing here links currentChargePaid, currentShouldPay and MonthRate, so each one is set
        /// independently of the others.
        /// </summary>
        private decimal _currentChargePaid;

        public decimal currentChargePaid
        {
            get { return _currentChargePaid; }
            set { _currentChargePaid = value; }
        }
    }

    /// <summary>
    /// Describes one house per row. Its houseId, precinctId and ownerId are ints, while
    /// HouseInfo_QW_Rsp carries ids of the same names as strings, so mapping between the two needs
    /// conversion.
    /// </summary>
    public class BillInfoDetail_QW_Rsp
    {
        private string _houseName;

        public string houseName
        {
            get { return _houseName; }
            set { _houseName = value; }
        }
        private int _houseId;

        public int houseId
        {
            get { return _houseId; }
            set { _houseId = value; }
        }

        private int _precinctId;

        public int precinctId
        {
            get { return _precinctId; }
            set { _precinctId = value; }
        }

        private decimal _chargePaid;

        public decimal chargePaid
        {
            get { return _chargePaid; }
            set { _chargePaid = value; }
        }

        private string _ownerName;

        public string ownerName
        {
            get { return _ownerName; }
            set { _ownerName = value; }
        }
        private int _ownerId;

        public int ownerId
        {
            get { return _ownerId; }
            set { _ownerId = value; }
        }

        /// <summary>
        /// ownerType is free text, and no allowed values are defined here.
        /// </summary>
        private string _ownerType;

        public string ownerType
        {
            get { return _ownerType; }
            set { _ownerType = value; }
        }
        private string _mobilePhone;

        public string mobilePhone
        {
            get { return _mobilePhone; }
            set { _mobilePhone = value; }
        }


        /// <summary>
        /// externalUserId has the same name as the identifier carried by HouseInfo_QW_Req and the
        /// UnBind classes.
        /// </summary>
        private string _externalUserId;

        public string externalUserId
        {
            get { return _externalUserId; }
            set { _externalUserId = value; }
        }
        /// <summary>
        /// The per-house currentShouldPay and currentChargePaid share names with the summary
        /// figures, but this class does not sum them into BillInfo_QW_Rsp.
        /// </summary>
        private decimal _currentShouldPay;

        /// <summary>
        /// 本月应收
        /// </summary>
        public decimal currentShouldPay
        {
            get { return _currentShouldPay; }
            set { _currentShouldPay = value; }
        }

        private decimal _currentChargePaid;

        public decimal currentChargePaid
        {
            get { return _currentChargePaid; }
            set { _currentChargePaid = value; }
        }
    }
}
