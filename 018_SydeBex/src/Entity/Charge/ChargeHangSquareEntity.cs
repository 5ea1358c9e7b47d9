namespace SydeBex.Entity.Charge
{
    #region 挂账入账

    /// <summary>
    /// 挂账入账(已入账数据查询)
    /// </summary>
    public class EnterAccountEntity
    {
        /// <summary>
        /// Several row keys packed into one string. The separator and the order are set by whoever
        /// fills the record.
        /// </summary>
        public string IDs { get; set; }

        /// <summary>
        /// Order number of the posting. ThirdTransDataEntity carries an OrderNo too, which lets a
        /// wallet payment be tied to this posting.
        /// </summary>
        public string OrderNo { get; set; }

        /// <summary>
        /// Receipt number of the posted charges. It is kept apart from OrderNo, which identifies
        /// the payment order.
        /// </summary>
        public string BillNo { get; set; }

        /// <summary>
        /// Amount paid for this posting. It is a decimal, so sums over postings keep exact cents.
        /// </summary>
        public decimal PayAmount { get; set; }

        /// <summary>
        /// Payment date kept as text. Date filters and sorting depend on the format the caller
        /// supplies.
        /// </summary>
        public string PayDate { get; set; }

        /// <summary>
        /// Payment channel type as text, the same type as SquareTypeID on the barcode request, so
        /// values carry over between the two.
        /// </summary>
        public string SquareTypeID { get; set; }

        /// <summary>
        /// Raw transaction data from the third-party payer, stored as given and not parsed by this
        /// record.
        /// </summary>
        public string ThirdTransData { get; set; }

        /// <summary>
        /// User who did the posting.
        /// </summary>
        public long UserID { get; set; }

        /// <summary>
        /// Free-text note about the posting.
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// Contract the posting belongs to.
        /// </summary>
        public string ContractNo { get; set; }

        /// <summary>
        /// Number of rows in the posting. It is worth checking against the number of keys packed in
        /// IDs when the two are used together.
        /// </summary>
        public int Count { get; set; }
    }

    /// <summary>
    /// 微信支付/支付宝支付- 传参
    /// </summary>
    public class ThirdTransDataEntity
    {
        /// <summary>
        /// Order this third-party payment belongs to.
        /// </summary>
        public string OrderNo { get; set; }

        /// <summary>
        /// Transaction data for the WeChat or Alipay payment, passed on as a string.
        /// </summary>
        public string ThirdTransData { get; set; }
    }

    /// <summary>
    /// 微信支付/支付宝支付- 返回参数
    /// </summary>
    public class ScoreBankAgentResponseEntity
    {
        /// <summary>
        /// Response data from the payment agent, left as a raw string for the caller to read.
        /// </summary>
        public string ResData { get; set; }
    }

    /// <summary>
    /// 获取缴费客户紫马币信息 - 传参
    /// </summary>
    public class ScoreBankAccountRequestEntity
    {
        /// <summary>
        /// 收费客户ID
        /// </summary>
        public long CustomerID { get; set; }
    }

    /// <summary>
    /// 收银宝-解析条码 - 传参
    /// </summary>
    public class EsayPayParseQrRequestEntity
    {
        /// <summary>
        /// 授权码
        /// </summary>
        public string AuthCode { get; set; }

        /// <summary>
        /// 合同号
        /// </summary>
        public string ContractNo { get; set; }

        /// <summary>
        /// 缴费金额
        /// </summary>
        public decimal PayAmount { get; set; }

        /// <summary>
        /// 外部订单号
        /// </summary>
        public string OutTradeNo { get; set; }

        /// <summary>
        /// 缴费日期
        /// </summary>
        public string PayDate { get; set; }

        /// <summary>
        /// 平方通道类型
        /// </summary>
        public string SquareTypeID { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// 项目名称
        /// </summary>
        public string PrecinctShortName { get; set; }

        /// <summary>
        /// 设备号/设备类型(是)
        /// </summary>
        public string devicetype { get; set; }

        /// <summary>
        /// 支付方式编码
        /// </summary>
        public string PayChannelCode { get; set; }

        /// <summary>
        /// 支付终端(是)
        /// </summary>
        public string Termno { get; set; }
    }

    /// <summary>
    /// 获取缴费客户紫马币信息 - 返回参数
    /// </summary>
    public class ScoreBankAccountResponseEntity
    {
        /// <summary>
        /// 手机号码
        /// </summary>
        public string MobilePhone { get; set; }
    }

    /// <summary>
    /// 挂账入账(账单重新开票) - 传参
    /// </summary>
    public class BillInputAgainRequestEntity
    {
        /// <summary>
        /// 交账缴费ID
        /// </summary>
        public string DzIDs { get; set; }
    }

    /// <summary>
    /// 获取可开票抬头列表 - 传参
    /// </summary>
    public class GetBillTitleListRequestEntity
    {
        /// <summary>
        /// 收费客户ID
        /// </summary>
        public long CustomerID { get; set; }
    }

    /// <summary>
    /// 获取可开票抬头列表
    /// </summary>
    public class BillTitleInfoEntity
    {
        /// <summary>
        /// 客户ID
        /// </summary>
        public long CustomerID { get; set; }

        /// <summary>
        /// 客户开票跟踪表主键
        /// </summary>
        public long BillID { get; set; }

        /// <summary>
        /// 客户抬头
        /// </summary>
        public string BillTitle { get; set; }

        /// <summary>
        /// 纳税人识别码
        /// </summary>
        public string CustomerTaxCode { get; set; }
    }

    /// <summary>
    /// 获取联系人电话
    /// </summary>
    public class ContactInfoEntity
    {
        /// <summary>
        /// 客户ID
        /// </summary>
        public long CustomerID { get; set; }

        /// <summary>
        /// 联系人手机
        /// </summary>
        public string MobilePhone { get; set; }

        /// <summary>
        /// 联系人邮箱
        /// </summary>
        public string Email { get; set; }
    }

    /// <summary>
    /// 获取最后开票抬头信息 - 传参
    /// </summary>
    public class GetLastBillInfoRequestEntity
    {
        /// <summary>
        /// 客户
        /// </summary>
        public long CustomerID { get; set; }
    }

    /// <summary>
    /// 获取最后开票抬头信息
    /// </summary>
    public class LastBillInfoEntity
    {
        /// <summary>
        /// 客户开票跟踪表主键
        /// </summary>
        public long BillID { get; set; }

        /// <summary>
        /// 客户抬头
        /// </summary>
        public string BillTitle { get; set; }

        /// <summary>
        /// 纳税人识别号
        /// </summary>
        public string CustomerTaxCode { get; set; }

        /// <summary>
        /// 发送方式
        /// </summary>
        public int PushType { get; set; }

        /// <summary>
        /// 联系人手机
        /// </summary>
        public string MobilePhone { get; set; }

        /// <summary>
        /// 联系人邮箱
        /// </summary>
        public string Email { get; set; }
    }

    /// <summary>
    /// 导出统计明细CSV - 传参
    /// </summary>
    public class ExportChargeEasyRequestEntity
    {
        /// <summary>
        /// 支付方式名称(多个以逗号隔开)
        /// </summary>
        public string PayTypeName { get; set; }

        /// <summary>
        /// 开始日期
        /// </summary>
        public string StartDate { get; set; }

        /// <summary>
        /// 结束日期
        /// </summary>
        public string EndDate { get; set; }

        /// <summary>
        /// 缴费类型 0费用 1减免费用
        /// </summary>
        public int CollectType { get; set; }
    }

    /// <summary>
    /// 导出统计明细CSV - 结果
    /// </summary>
    public class ExportChargeEasyResponseEntity
    {
        /// <summary>
        /// 公司ID
        /// </summary>
        public long CompanyID { get; set; }

        /// <summary>
        /// 公司名称
        /// </summary>
        public string CompanyName { get; set; }

        /// <summary>
        /// 项目名称
        /// </summary>
        public string PrecinctName { get; set; }

        /// <summary>
        /// 合计
        /// </summary>
        public decimal ChargeSum_Total { get; set; }

        /// <summary>
        /// 微信
        /// </summary>
        public decimal ChargeSum_WX { get; set; }

        /// <summary>
        /// 支付宝
        /// </summary>
        public decimal ChargeSum_ZFB { get; set; }

        /// <summary>
        /// 刷卡
        /// </summary>
        public decimal ChargeSum_SK { get; set; }

        /// <summary>
        /// 借记卡
        /// </summary>
        public decimal ChargeSum_JJK { get; set; }

        /// <summary>
        /// 贷记卡
        /// </summary>
        public decimal ChargeSum_DJK { get; set; }
    }
    
    /// <summary>
    /// 查询缴费记录缴费项
    /// </summary>
    public class PaidChargeItemRequestEntity
    {
        /// <summary>
        /// 项目名称
        /// </summary>
        public string PrecinctShortName { get; set; }

        /// <summary>
        /// 客户手机号
        /// </summary>
        public string ChargeCustomerPhone { get; set; }

        /// <summary>
        /// 开始时间   
        /// </summary>
        public string StartPayTime { get; set; }

        /// <summary>
        /// 结束时间
        /// </summary>
        public string EndPayTime { get; set; }

        /// <summary>
        /// 费项类型
        /// </summary>
        public string ChargeItemTypeID { get; set; }

        /// <summary>
        /// 页码
        /// </summary>
        public int  PageIndex { get; set; }

        /// <summary>
        /// 每页条数
        /// </summary>
        public int PageSize { get; set; }
    }
    #endregion
}
