/*
 * Holds plain data shapes for charge payment orders, for printing an order, and for parking fee
 * lookup and payment by plate number. Every class is private fields behind get/set properties with
 * no checks, so any value passes through unchanged, including null strings, negative counts and
 * default dates. The parking classes share fields such as UUID, HouseID, CarNum and OrderNo, but
 * nothing here links one object to another; any pairing is up to the code that fills them.
 */
using System;

namespace SydeBex.Entity.Charge
{
    /// <summary>
    /// ChargeOrderE
    /// 捷顺缴纳
    /// 20190314
    /// </summary>
    public class ChargeOrderE
    {
        private long _ID;
        /// <summary>
        /// Defaults to 0 when never set, so an order built without an ID cannot be told apart from
        /// one whose ID really is 0.
        /// </summary>
        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        /// <summary>
        /// 订单号
        /// </summary>
        private string _OrderNo;
        /// <summary>
        /// 订单号
        /// </summary>
        public string OrderNo
        {
            get { return _OrderNo; }
            set { _OrderNo = value; }
        }

        /// <summary>
        /// 小区简称
        /// </summary>
        private string _PrecinctShortName;
        /// <summary>
        /// 小区简称
        /// </summary>
        public string PrecinctShortName
        {
            get { return _PrecinctShortName; }
            set { _PrecinctShortName = value; }
        }

        /// <summary>
        /// 订单类型
        /// </summary>
        private byte _OrderType;
        /// <summary>
        /// 订单类型
        /// </summary>
        public byte OrderType
        {
            // Held as a byte, so only 0 to 255 fit; the meaning of each number is not defined in
            // this class.
            get { return _OrderType; }
            set { _OrderType = value; }
        }

        /// <summary>
        /// 订单名称
        /// </summary>
        private string _OrderName;
        /// <summary>
        /// 订单名称
        /// </summary>
        public string OrderName
        {
            get { return _OrderName; }
            set { _OrderName = value; }
        }

        /// <summary>
        /// 缴费地址
        /// </summary>
        private string _OrderAddress;
        /// <summary>
        /// 缴费地址
        /// </summary>
        public string OrderAddress
        {
            get { return _OrderAddress; }
            set { _OrderAddress = value; }
        }

        /// <summary>
        /// 订单金额
        /// </summary>
        private decimal _OrderAmount;
        /// <summary>
        /// 订单金额
        /// </summary>
        public decimal OrderAmount
        {
            // Decimal keeps cents exact, so 12.30 plus 0.10 gives 12.40 with no binary rounding;
            // an unset amount reads as 0.
            get { return _OrderAmount; }
            set { _OrderAmount = value; }
        }

        /// <summary>
        /// 订单创建时间
        /// </summary>
        private DateTime _OrderTime;
        /// <summary>
        /// 订单创建时间
        /// </summary>
        public DateTime OrderTime
        {
            // DateTime is a value type, so an unset creation time reads as DateTime.MinValue
            // rather than null.
            get { return _OrderTime; }
            set { _OrderTime = value; }
        }

        /// <summary>
        /// 订单支付成功时间
        /// </summary>
        private DateTime _OrderPayTime;
        /// <summary>
        /// 订单支付成功时间
        /// </summary>
        public DateTime OrderPayTime
        {
            // Also a non-nullable DateTime, so an order that was never paid still returns a date
            // (DateTime.MinValue unless set) and "not paid" cannot be signalled with null here.
            get { return _OrderPayTime; }
            set { _OrderPayTime = value; }
        }

        /// <summary>
        /// 订单状态
        /// </summary>
        private byte _OrderStatus;
        /// <summary>
        /// 订单状态
        /// </summary>
        public byte OrderStatus
        {
            // Byte range 0 to 255; the class does not check that the status is a known value.
            get { return _OrderStatus; }
            set { _OrderStatus = value; }
        }

        /// <summary>
        /// 支付方式
        /// </summary>
        private byte _PayType;
        /// <summary>
        /// 支付方式
        /// </summary>
        public byte PayType
        {
            // Byte here, while ParkingCloudPayEntity.PayType is an int. Copying the int across
            // needs an explicit cast, and a value above 255 wraps in an unchecked context or
            // throws OverflowException in a checked one.
            get { return _PayType; }
            set { _PayType = value; }
        }

        /// <summary>
        /// 错误次数
        /// </summary>
        private int _ErrCount;
        /// <summary>
        /// 错误次数
        /// </summary>
        public int ErrCount
        {
            // A plain int with no upper bound or reset; whatever code counts errors must keep it
            // in range itself.
            get { return _ErrCount; }
            set { _ErrCount = value; }
        }


        /// <summary>
        /// 支付宝账户ID
        /// </summary>
        private string _PartnerAccount;
        /// <summary>
        /// 支付宝账户ID
        /// </summary>
        public string PartnerAccount
        {
            get { return _PartnerAccount; }
            set { _PartnerAccount = value; }
        }

        /// <summary>
        /// 调用支付接口标志——通道标识
        /// </summary>
        private string _ChannelType;
        /// <summary>
        /// 调用支付接口标志——通道标识
        /// </summary>
        public string ChannelType
        {
            get { return _ChannelType; }
            set { _ChannelType = value; }
        }

        /// <summary>
        /// 交易号
        /// </summary>
        private string _TransID;
        /// <summary>
        /// 交易号
        /// </summary>
        public string TransID
        {
            get { return _TransID; }
            set { _TransID = value; }
        }

        /// <summary>
        /// 支付系统订单号
        /// </summary>
        private string _PayOrderID;
        /// <summary>
        /// 支付系统订单号
        /// </summary>
        public string PayOrderID
        {
            get { return _PayOrderID; }
            set { _PayOrderID = value; }
        }

        /// <summary>
        /// 打印次数
        /// </summary>
        private int _PrintCount;
        /// <summary>
        /// 打印次数
        /// </summary>
        public int PrintCount
        {
            // The setter takes any int, including negatives; ChargeOrderE_PrintCount carries the
            // same count on its own.
            get { return _PrintCount; }
            set { _PrintCount = value; }
        }


        /// <summary>
        /// 状态机返回值
        /// </summary>
        private string _ReturnStr;
        /// <summary>
        /// 状态机返回值
        /// </summary>
        public string ReturnStr
        {
            // Raw text stored as given, null until assigned; its format is not parsed here.
            get { return _ReturnStr; }
            set { _ReturnStr = value; }
        }

        /// <summary>
        /// 支付人员
        /// </summary>
        private long _UserID;
        /// <summary>
        /// 支付人员
        /// </summary>
        public long UserID
        {
            get { return _UserID; }
            set { _UserID = value; }
        }



        /// <summary>
        /// 状态时间
        /// </summary>
        private DateTime _ReturnStrDate;
        /// <summary>
        /// 状态时间
        /// </summary>
        public DateTime ReturnStrDate
        {
            // Set separately from ReturnStr, so nothing keeps the two in step; updating one
            // without the other leaves a stale time or text.
            get { return _ReturnStrDate; }
            set { _ReturnStrDate = value; }
        }

    }

    /// <summary>
    /// 打印入参
    /// </summary>
    public class ChargeOrderE_PrintIn
    {
        private long _ID;
        /// <summary>
        /// Together with OrderNo, this identifies the order to print. The class requires neither
        /// value and does not check that both point to the same order.
        /// </summary>
        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        /// <summary>
        /// 订单号
        /// </summary>
        private string _OrderNo;
        /// <summary>
        /// 订单号
        /// </summary>
        public string OrderNo
        {
            get { return _OrderNo; }
            set { _OrderNo = value; }
        }
    }

    /// <summary>
    /// 打印输出
    /// </summary>
    public class ChargeOrderE_PrintOut
    {
        private string _PrintMsg;
        public string PrintMsg
        {
            get { return _PrintMsg; }
            set { _PrintMsg = value; }
        }

        /// <summary>
        /// Plain string content for a QR code, null when not set; the class does not build or
        /// validate the code.
        /// </summary>
        private string _QrCodeStr;
        public string QrCodeStr
        {
            get { return _QrCodeStr; }
            set { _QrCodeStr = value; }
        }
    }

    /// <summary>
    /// Carries only the print count, apart from the full order object.
    /// </summary>
    public class ChargeOrderE_PrintCount
    {
        private int _PrintCount;
        public int PrintCount
        {
            get { return _PrintCount; }
            set { _PrintCount = value; }
        }
    }

    /// <summary>
    /// Groups a URL, a token and a UUID under a house ID. No expiry time is stored, so this object
    /// alone cannot show whether the token is still usable.
    /// </summary>
    public class CarTokenEntity
    {
        /// <summary>
        /// 楼大Id
        /// </summary>
        private long _HouseID;
        /// <summary>
        /// 楼大Id
        /// </summary>
        public long HouseID
        {
            get { return _HouseID; }
            set { _HouseID = value; }
        }

        /// <summary>
        /// Url
        /// </summary>
        private string _Url;
        /// <summary>
        /// Url
        /// </summary>
        public string Url
        {
            get { return _Url; }
            set { _Url = value; }
        }

        /// <summary>
        /// token
        /// </summary>
        private string _Token;
        /// <summary>
        /// token
        /// </summary>
        public string Token
        {
            get { return _Token; }
            set { _Token = value; }
        }

        /// <summary>
        /// UUid
        /// </summary>
        private string _UUID;
        /// <summary>
        /// UUid
        /// </summary>
        public string UUID
        {
            get { return _UUID; }
            set { _UUID = value; }
        }
    }

    /// <summary>
    /// Request shape pairing a plate number with a UUID; both stay null until set.
    /// </summary>
    public class CarOrderEntity
    {
        /// <summary>
        /// 车牌
        /// </summary>
        private string _CarNum;
        /// <summary>
        /// 车牌
        /// </summary>
        public string CarNum
        {
            get { return _CarNum; }
            set { _CarNum = value; }
        }

        private string _UUID;
        public string UUID
        {
            get { return _UUID; }
            set { _UUID = value; }
        }
    }

    /// <summary>
    /// Property names are lower-case and kept exactly as they stand; renaming one changes the
    /// member name that any reflection- or name-based mapping sees.
    /// </summary>
    public class CarOrderResult
    {
        private string _carNum;
        public string carNum
        {
            get { return _carNum; }
            set { _carNum = value; }
        }

        /// <summary>
        /// A long rather than a DateTime, and the unit is not recorded here, so converting it to a
        /// time needs the unit used by whatever produced it.
        /// </summary>
        private long _inParkTime;
        public long inParkTime
        {
            get { return _inParkTime; }
            set { _inParkTime = value; }
        }

        /// <summary>
        /// Decimal, unlike PayAmount on ParkingCloudPayEntity, which is text; carrying this value
        /// into a payment means formatting it as a string.
        /// </summary>
        private decimal _receivableMoney;
        public decimal receivableMoney
        {
            get { return _receivableMoney; }
            set { _receivableMoney = value; }
        }

        private string _orderNo;
        public string orderNo
        {
            get { return _orderNo; }
            set { _orderNo = value; }
        }
    }

    public class ParkingCloudPayEntity
    {
        private string _OrderNo;
        public string OrderNo
        {
            get { return _OrderNo; }
            set { _OrderNo = value; }
        }

        /// <summary>
        /// The amount is text, so turning it back into a number (for example
        /// decimal.Parse("12.50")) depends on the string's format and culture, and a null or empty
        /// value will not parse.
        /// </summary>
        private string _PayAmount;
        public string PayAmount
        {
            get { return _PayAmount; }
            set { _PayAmount = value; }
        }

        private long _HouseID;
        public long HouseID
        {
            get { return _HouseID; }
            set { _HouseID = value; }
        }

        private string _CarNum;
        public string CarNum
        {
            get { return _CarNum; }
            set { _CarNum = value; }
        }

        /// <summary>
        /// An int, so values outside the 0 to 255 range of ChargeOrderE.PayType fit here.
        /// </summary>
        private int _PayType;
        public int PayType
        {
            get { return _PayType; }
            set { _PayType = value; }
        }
    }
}
