/*
 * Holds one land parcel record as a serializable set of properties, each backed by a private field
 * that starts at a non-null default. Two static helpers work on its LandType. StringToLandType
 * turns a raw value, such as a database column, into a LandType. GetLandTypeName then turns that
 * LandType into a Chinese display label, so a stored text code can be parsed and then shown.
 * Neither helper touches instance state, and the property setters do no checking, so any value is
 * stored as given, including null for the strings.
 */
using System;

namespace Zalbevo.Model
{
    /// <summary>
    /// 实体类 LandDataInfo (属性说明自动提取数据库字段的描述信息)
    /// </summary>
    [Serializable]
    public class LandDataInfo
    {
        /// <summary>
        /// Leaves every field at its initializer. The four DateTime fields take the clock at the
        /// moment of construction, so an unsaved instance carries the current local time rather
        /// than DateTime.MinValue.
        /// </summary>
        public LandDataInfo()
        { }

        /// <summary>
        /// Matches the value's text after upper-casing and trimming, so " reserve " and "Reserve"
        /// both give RESERVE. Null, and any text other than RESERVE or CLINCH, give BULLETIN, which
        /// is also the value a new instance holds in Type. There is no separate result for unknown
        /// input, so an unrecognised code reads as BULLETIN.
        /// </summary>
        public  static LandType StringToLandType(Object obj)
        {
            // Null is checked first because calling ToString on a null reference would throw.
            if (obj != null)
            {
                if (obj.ToString().ToUpper().Trim().Equals("RESERVE")) return LandType.RESERVE;
                if (obj.ToString().ToUpper().Trim().Equals("CLINCH")) return LandType.CLINCH;
            }
            // Reached on null or on no match, so BULLETIN itself needs no explicit test.
            return LandType.BULLETIN;
        }

        /// <summary>
        /// Maps each of the three known LandType values to a fixed Chinese label. Any other value,
        /// such as an out-of-range number cast to the enum, keeps the initial label, which means
        /// unmarked. Paired with StringToLandType, a stored code "clinch" becomes CLINCH and then
        /// the concluded-deal label.
        /// </summary>
        public static String GetLandTypeName(LandType type)
        {
            string name = "未标明";
            switch (type)
            {
                case LandType.RESERVE:
                    name = "华岳储备";
                    break;
                case LandType.BULLETIN:
                    name = "预公告";
                    break;
                case LandType.CLINCH:
                    name = "成交";
                    break;
            }
            return name;
        }

        #region Model
        /// <summary>
        /// Numeric fields start at 0, strings at "" and the four region IDs at "0". A fresh
        /// instance therefore never returns null from a getter unless null is assigned later.
        /// </summary>
        private int _landid = 0;
        private string _stateid = "0";
        private string _provinceid = "0";
        private string _cityid = "0";
        private string _countyid = "0";
        /// <summary>
        /// Starts at BULLETIN, matching the fallback of StringToLandType.
        /// </summary>
        private LandType _landtype = LandType.BULLETIN;
        private string _landno = "";
        private string _title = "";
        /// <summary>
        /// These dates hold the local time at which the object was constructed, not the time it is
        /// saved.
        /// </summary>
        private DateTime _signdate = DateTime.Now;
        private DateTime _transferdate = DateTime.Now;
        private decimal _cautionmoney = 0;
        private string _address = "";
        private decimal _transferarea = 0;
        /// <summary>
        /// A second area value carrying the same description as _transferarea. Nothing here ties
        /// the two together, so callers decide which one they fill.
        /// </summary>
        private decimal _transferarea2 = 0;
        private string _usetype = "";
        /// <summary>
        /// The floor area ratio is kept as text. Nothing here parses it, so any string is accepted.
        /// </summary>
        private string _far = "";
        private decimal _pricestarting = 0;
        private decimal _pricetransfer = 0;
        private decimal _topricestarting = 0;
        private decimal _constructionarea = 0;
        private string _companyname = "";
        /// <summary>
        /// New records start in the AUDIT state.
        /// </summary>
        private StatusType _status = StatusType.AUDIT;
        private DateTime _publishtime = DateTime.Now;
        private int _createuserid = 0;
        private DateTime _createdate = DateTime.Now;
        private int _updateuserid = 0;
        private DateTime _updatedate = DateTime.Now;
        private string _latlng = "";
        /// <summary>
        /// The flag is stored as an int. Per the property's comment, 0 means no and 1 means yes,
        /// but the setter accepts any int.
        /// </summary>
        private int _isgarvanor=0;

        /// <summary>
        /// 表记录唯一标识
        /// </summary>
        public int LandID
        {
            set { _landid = value; }
            get { return _landid; }
        }
        /// <summary>
        /// 国家ID
        /// </summary>
        public string StateID
        {
            set { _stateid = value; }
            get { return _stateid; }
        }
        /// <summary>
        /// 省份ID
        /// </summary>
        public string ProvinceID
        {
            set { _provinceid = value; }
            get { return _provinceid; }
        }
        /// <summary>
        /// 城市ID
        /// </summary>
        public string CityID
        {
            set { _cityid = value; }
            get { return _cityid; }
        }
        /// <summary>
        /// 行政区ID
        /// </summary>
        public string CountyID
        {
            set { _countyid = value; }
            get { return _countyid; }
        }
        /// <summary>
        /// 地块状态
        /// </summary>
        public LandType Type
        {
            set { _landtype = value; }
            get { return _landtype; }
        }
        /// <summary>
        /// 批准文号
        /// </summary>
        public string LandNo
        {
            set { _landno = value; }
            get { return _landno; }
        }
        /// <summary>
        /// 地块名称
        /// </summary>
        public string Title
        {
            set { _title = value; }
            get { return _title; }
        }
        /// <summary>
        /// 销控时间
        /// </summary>
        public DateTime SignDate
        {
            set { _signdate = value; }
            get { return _signdate; }
        }
        /// <summary>
        /// 挂牌日期
        /// </summary>
        public DateTime TransferDate
        {
            set { _transferdate = value; }
            get { return _transferdate; }
        }
        /// <summary>
        /// 保证金
        /// </summary>
        public decimal CautionMoney
        {
            set { _cautionmoney = value; }
            get { return _cautionmoney; }
        }
        /// <summary>
        /// 地理位置
        /// </summary>
        public string Address
        {
            set { _address = value; }
            get { return _address; }
        }
        /// <summary>
        /// 挂牌出租净地面积
        /// </summary>
        public decimal TransferArea
        {
            set { _transferarea = value; }
            get { return _transferarea; }
        }
        /// <summary>
        /// 挂牌出租净地面积2
        /// </summary>
        public decimal TransferArea2
        {
            set { _transferarea2 = value; }
            get { return _transferarea2; }
        }
        /// <summary>
        /// 允许用途
        /// </summary>
        public string UseType
        {
            set { _usetype = value; }
            get { return _usetype; }
        }
        /// <summary>
        /// 容积率
        /// </summary>
        public string FAR
        {
            set { _far = value; }
            get { return _far; }
        }
        /// <summary>
        /// 起始价
        /// </summary>
        public decimal PriceStarting
        {
            set { _pricestarting = value; }
            get { return _pricestarting; }
        }
        /// <summary>
        /// 成交价
        /// </summary>
        public decimal PriceTransfer
        {
            set { _pricetransfer = value; }
            get { return _pricetransfer; }
        }
        /// <summary>
        /// 总地价
        /// </summary>
        public decimal ToPriceStarting
        {
            set { _topricestarting = value; }
            get { return _topricestarting; }
        }
        /// <summary>
        /// 计容面积
        /// </summary>
        public decimal ConstructionArea
        {
            set { _constructionarea = value; }
            get { return _constructionarea; }
        }
        /// <summary>
        /// 买主单位
        /// </summary>
        public string CompanyName
        {
            set { _companyname = value; }
            get { return _companyname; }
        }
        /// <summary>
        /// 数据状态
        /// </summary>
        public StatusType Status
        {
            set { _status = value; }
            get { return _status; }
        }
        /// <summary>
        /// 发布时间
        /// </summary>
        public DateTime PublishTime
        {
            set { _publishtime = value; }
            get { return _publishtime; }
        }
        /// <summary>
        /// 创建人编号
        /// </summary>
        public int CreateUserID
        {
            set { _createuserid = value; }
            get { return _createuserid; }
        }
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreateDate
        {
            set { _createdate = value; }
            get { return _createdate; }
        }
        /// <summary>
        /// 修改人编号
        /// </summary>
        public int UpdateUserID
        {
            set { _updateuserid = value; }
            get { return _updateuserid; }
        }
        /// <summary>
        /// 修改时间
        /// </summary>
        public DateTime UpdateDate
        {
            set { _updatedate = value; }
            get { return _updatedate; }
        }
        /// <summary>
        /// 经纬度信息
        /// </summary>
        public string LatLng
        {
            set { _latlng = value; }
            get { return _latlng; }
        }
        /// <summary>
        /// 是否是小镇地块0，否；1，是
        /// </summary>
        public int IsGarvanor
        {
            set { _isgarvanor = value; }
            get { return _isgarvanor; }
        }
        #endregion Model

    }
}
