using System.Collections.Generic;

namespace ObteLix.PayInterface.Entity {
    /// <summary>
    /// Plain data holder with no logic. PreDetail, DepositDetail, TempDetail and DiscountList stay
    /// null until assigned, so code reading them must handle null as well as an empty list. Numeric
    /// members read 0 when never set. CustomerID, ChargeCustomerID and the CustomerID on each
    /// detail line are separate values that nothing here keeps in step.
    /// </summary>
    public class OrderEntity {
        /// <summary>
        /// 共用故厂区编码
        /// </summary>
        private string _PrecinctShortName;
        /// <summary>
        /// 订单编号：唯一订单号,用于微信付款提供使用
        /// </summary>
        private string _OrderNo;

        /// <summary>
        /// 付款主体：微信付款时提供使用
        /// </summary>
        private string _SubjectName;

        /// <summary>
        /// 描述信息
        /// </summary>
        private string _OrderAddress;

        /// <summary>
        /// 总计金额
        /// </summary>
        private decimal _OrderAmount;

        /// <summary>
        /// 付款类型：支付宝Alipay=1;微信支付WXPay=2;易付宝F2FPay=3
        /// </summary>
        private byte _PayType;

        /// <summary>
        /// 微信退款提供使用
        /// </summary>
        private int _UsingDBAccess;

        /// <summary>
        /// F2F反扫是否成功
        /// </summary>
        private string _Return_code;

        /// <summary>
        /// These accessors only read and write the private fields, with no trimming, validation or
        /// change notice. They behave like automatic properties.
        /// </summary>
        public string PrecinctShortName {
            get { return _PrecinctShortName; }
            set { _PrecinctShortName = value; }
        }

        public string OrderNo {
            get { return _OrderNo; }
            set { _OrderNo = value; }
        }

        public string SubjectName {
            get { return _SubjectName; }
            set { _SubjectName = value; }
        }

        public string OrderAddress {
            get { return _OrderAddress; }
            set { _OrderAddress = value; }
        }

        /// <summary>
        /// Kept exactly as assigned. This class applies no rounding, whatever IsNotRound holds, and
        /// never checks the amount against the sum of the detail lines or discounts.
        /// </summary>
        public decimal OrderAmount {
            get { return _OrderAmount; }
            set { _OrderAmount = value; }
        }

        /// <summary>
        /// A byte, so any value from 0 to 255 fits. An unset order reads 0, which matches none of
        /// the codes listed on the field.
        /// </summary>
        public byte PayType {
            get { return _PayType; }
            set { _PayType = value; }
        }

        public int UsingDBAccess {
            get { return _UsingDBAccess; }
            set { _UsingDBAccess = value; }
        }

        /// <summary>
        /// Text rather than a flag, so an order that never set it holds null here.
        /// </summary>
        public string Return_code {
            get { return _Return_code; }
            set { _Return_code = value; }
        }

        // 2017-05-22 非扣费   wechat易生扫码退款提供使用
        public string Mweb_url { get; set; }
        //2018-10-12 非扣费 易生消费查询交易提供使用
        public string appId { get; set; }

        /// <summary>
        /// Kept as text, so no parsing or number formatting happens here. The value is passed on
        /// exactly as it was set.
        /// </summary>
        public string timeStamp { get; set; }

        public string nonceStr { get; set; }

        public string paySign { get; set; }
        /// <summary>
        /// 合同编号
        /// </summary>
        public string ContractNos { get; set; }
        /// <summary>
        /// 第三方交易号
        /// </summary>
        public string TradeNo { get; set; }
        /// <summary>
        /// 数据库存放订单表示
        /// </summary>
        public string DBID { get; set; }
        /// <summary>
        /// 类型：1,交物业费；2,交物业费组合；3后台易付宝交易
        /// </summary>
        public byte Flag { get; set; }
        /// <summary>
        /// 微信交易订单编号
        /// </summary>
        public string PrepayId { get; set; }
        /// <summary>
        /// 应付款详情
        /// </summary>
        public List<ChargePreDetail> PreDetail { get; set; }
        /// <summary>
        /// 押金详情
        /// </summary>
        public List<ChargeDepositDetail> DepositDetail { get; set; }
        /// <summary>
        /// 临时停车详情
        /// </summary>
        public List<ChargeTempDetail> TempDetail { get; set; }
        /// <summary>
        /// 物业费预售编号
        /// </summary>
        public string PreSaleNo { get; set; }
        // 非扣费部分  2018-08-28  购物车新增信息集合
        /// <summary>
        /// 代客户缴费合同编号
        /// </summary>
        public string dContractNos { get; set; }
        /// <summary>
        /// 客户编号
        /// </summary>
        public string CustomerCode { get; set; }
        /// <summary>
        /// 客服代码
        /// </summary>
        public string CW_Code { get; set; }
        /// <summary>
        /// 客服公司代码
        /// </summary>
        public string CW_CompanyCode { get; set; }
        /// <summary>
        /// 缴费分组买单，优惠类型  0不分组优惠-1分组优惠
        /// </summary>
        public int DiscountMode { get; set; }
        /// <summary>
        /// 优惠集合新增
        /// </summary>
        public List<ChargeDiscountE> DiscountList { get; set; }
        //2021-06-22  小程序分期付款 
        /// <summary>
        /// 应收积分银行支付积分
        /// </summary>
        public decimal ScoreBankPaid { get; set; }
        // 2022-07-15 兼容第三方交易数据
        public string ThirdTransData { get; set; }
        //2022-10-18  费用向下取整判断当前物业公司是否需要使用向下取整
        /// <summary>
        /// 费用向下取整  1是不使用  0 取整计算
        /// </summary>
        public int IsNotRound { get; set; }
        //2023-10-27 远期余额支付
        /// <summary>
        /// 客户ID
        /// </summary>
        public long ChargeCustomerID { get; set; }
        /// <summary>
        /// 客户手机号码
        /// </summary>
        public string ChargeCustomerPhone { get; set; }
        /// <summary>
        /// 远期余额缴费客户ID
        /// </summary>
        public long CustomerID { get; set; }
        /// <summary>
        /// 终端账单号
        /// </summary>
        public long BillID { get; set; }
        /// <summary>
        /// 推送提示类型
        /// </summary>
        public int PushType { get; set; }

        public string PayBankID { get; set; }

        public string PayChannel { get; set; }

        public long UserID { get; set; }

        /// <summary>
        /// Long ids read 0 when unset, so a stored 0 cannot be told apart from a value that was
        /// never given.
        /// </summary>
        public long ChargePaymentID { get; set; }
        // 37段 2023-12-04  费用锁定时用于区分是扫脸支付还是微信支付还是支付宝支付
        public string chyy { get; set; }
        //2024-04-19  组合订单
        public long ChargeBundleID { get; set; }
    }
    /// <summary>
    /// 物业费详情
    /// </summary>
    public class ChargePreDetail {
        /// <summary>
        /// 房产ID
        /// </summary>
        public long HouseID { get; set; }
        /// <summary>
        /// 客户ID
        /// </summary>
        public long CustomerID { get; set; }
        /// <summary>
        /// 账单项目ID
        /// </summary>
        public long ChargeItemID { get; set; }
        /// <summary>
        /// 物业费
        /// </summary>
        public decimal Balance { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }
        /// <summary>
        /// 客户名称
        /// </summary>
        public string CustomerName { get; set; }
        /// <summary>
        /// 计费开始日期
        /// </summary>
        public string CalcStartDate { get; set; }
        /// <summary>
        /// 计费结束日期
        /// </summary>
        public string CalcEndDate { get; set; }
    }

    /// <summary>
    /// 押金详情
    /// </summary>
    public class ChargeDepositDetail {
        /// <summary>
        /// 房产ID
        /// </summary>
        public long HouseID { get; set; }
        /// <summary>
        /// 客户ID
        /// </summary>
        public long CustomerID { get; set; }
        /// <summary>
        /// 账单ID
        /// </summary>
        public long ChargeID { get; set; }
        /// <summary>
        /// 押金
        /// </summary>
        public decimal Balance { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }
        /// <summary>
        /// 客户名称
        /// </summary>
        public string CustomerName { get; set; }
    }
    /// <summary>
    /// 临时停车详情
    /// </summary>
    public class ChargeTempDetail {
        /// <summary>
        /// 房产ID
        /// </summary>
        public long HouseID { get; set; }
        /// <summary>
        /// 客户ID
        /// </summary>
        public long CustomerID { get; set; }
        /// <summary>
        /// 接触车ID
        /// </summary>
        public long ChargeID { get; set; }
        /// <summary>
        /// 余额
        /// </summary>
        public decimal Balance { get; set; }
        /// <summary>
        /// Dates are held as text, as in ChargePreDetail. No format or start-before-end order is
        /// checked here.
        /// </summary>
        public string CalcStartDate { get; set; }
        /// <summary>
        /// 计费结束日期
        /// </summary>
        public string CalcEndDate { get; set; }
        /// <summary>
        /// An int, not a bool, so values other than 0 and 1 can be stored.
        /// </summary>
        public int IsSplit { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }
    }
    /// <summary>
    /// 支付优惠
    /// </summary>
    public class ChargeDiscountE {
        /// <summary>
        /// 订单ID
        /// </summary>
        public long OrderID { get; set; }
        /// <summary>
        /// 缴费ID
        /// </summary>
        public long ChargeDetailID { get; set; }
        /// <summary>
        /// 优惠类型-存储
        /// </summary>
        public int DiscountTypeID { get; set; }
        /// <summary>
        /// 优惠金额
        /// </summary>
        public decimal DiscountAmount { get; set; }
        /// <summary>
        /// 合同编号
        /// </summary>
        public string ContractNo { get; set; }
    }
    /// <summary>
    /// Repeats the first members of OrderEntity but does not derive from it. It cannot be passed
    /// where an OrderEntity is expected, and a change to one class is not carried over to the
    /// other.
    /// </summary>
    public class ParkingCloudOrderEntity {
        /// <summary>
        /// 共用故厂区编码
        /// </summary>
        private string _PrecinctShortName;
        /// <summary>
        /// 订单编号：唯一订单号,用于微信付款提供使用
        /// </summary>
        private string _OrderNo;

        /// <summary>
        /// 付款主体：微信付款时提供使用
        /// </summary>
        private string _SubjectName;

        /// <summary>
        /// 描述信息
        /// </summary>
        private string _OrderAddress;

        /// <summary>
        /// 总计金额
        /// </summary>
        private decimal _OrderAmount;

        /// <summary>
        /// 付款类型：支付宝Alipay=1;微信支付WXPay=2;易付宝F2FPay=3
        /// </summary>
        private byte _PayType;

        /// <summary>
        /// F2F反扫是否成功
        /// </summary>
        private string _Return_code;

        /// <summary>
        /// Plain field access as in OrderEntity, with no checks.
        /// </summary>
        public string PrecinctShortName {
            get { return _PrecinctShortName; }
            set { _PrecinctShortName = value; }
        }

        public string OrderNo {
            get { return _OrderNo; }
            set { _OrderNo = value; }
        }

        public string SubjectName {
            get { return _SubjectName; }
            set { _SubjectName = value; }
        }

        public string OrderAddress {
            get { return _OrderAddress; }
            set { _OrderAddress = value; }
        }

        public decimal OrderAmount {
            get { return _OrderAmount; }
            set { _OrderAmount = value; }
        }

        /// <summary>
        /// Same byte codes as OrderEntity.PayType. An unset value reads 0.
        /// </summary>
        public byte PayType {
            get { return _PayType; }
            set { _PayType = value; }
        }

        public string Return_code {
            get { return _Return_code; }
            set { _Return_code = value; }
        }

        // 2017-05-22 非扣费   wechat易生扫码退款提供使用
        public string Mweb_url { get; set; }
    }
    /// <summary>
    /// 微信支付宝配置参数
    /// </summary>
    public class PayConfigEntity {
        /// <summary>
        /// 支付方式 1支付 2微信 3POS机
        /// </summary>
        public int PayType { get; set; }
        public string SellerEmail { get; set; }
        /// <summary>
        /// Addresses are plain strings. Nothing here checks that they are absolute or well-formed.
        /// </summary>
        public string NotifyUrl { get; set; }
        /// <summary>
        /// 返回地址
        /// </summary>
        public string CallBackUrl { get; set; }
        /// <summary>
        /// 支付域名
        /// </summary>
        public string MerchantUrl { get; set; }
    }
}
