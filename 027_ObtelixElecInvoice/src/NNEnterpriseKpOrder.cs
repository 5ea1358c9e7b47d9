namespace Obtelix.ElecInvoice
{
    /// <summary>
    /// Wrapper whose single order property is the serialised request body for enterprise issuing.
    /// </summary>
    public class NNEnterpriseKpOrder
    {
        #region 属性（Property）

        /// <summary>
        /// 发票信息同步
        /// </summary>
        public NNEnterpriseKpOrderSync order { get; set; }

        #endregion
    }

    /// <summary>
    /// Line item for enterprise issuing. The rules between fields are checked by the platform, not
    /// here. invoiceLineProperty is 0 for a normal line, 1 for a discount line and 2 for a
    /// discounted line. A discounted line needs num, price and a tax code, must have withTaxFlag
    /// set to 1, and cannot use a preferential policy. Discount lines leave num and unit empty.
    /// deduction must be empty whenever price and num are set. zeroRateFlag is only allowed when
    /// favouredPolicyFlag is 1 and taxrate is 0. favouredPolicyFlag may be 1 only for exempt or
    /// non-taxed rates. An unknown goodsCode makes the issue fail.
    /// </summary>
    public class NNEnterpriseKpDetail
    {
        #region 属性(Property)

        /// <summary>
        /// 规格型号
        /// </summary>
        public string specType { get; set; }

        /// <summary>
        /// 不含税金额
        /// </summary>
        public string taxExcludedAmount { get; set; }

        /// <summary>
        /// 发票行性质：
        ///    0、正常行
        ///    1、折扣行
        ///    2、被折扣行
        ///在被折扣的情况下，需要注意：
        ///1、被折扣行的数量(amount)和单价(price)不能省略
        ///2、被折扣行的税收的分类编码(taxOnlyCode)不能省略
        ///3、被折扣行的含税标志不能省略，只能为1(price字段必须为含税价格)
        ///4、被折扣行不支持优惠政策
        /// </summary>
        public string invoiceLineProperty { get; set; }

        /// <summary>
        /// 优惠政策名称，当且仅当favouredPolicyFlag的值为0时，这个字段才必须填写
        /// </summary>
        public string favouredPolicyName { get; set; }

        /// <summary>
        /// 数量（折扣行不填数量字段，正常行和被折扣行，数量字段可以省略或者填写负数）
        /// </summary>
        public string num { get; set; }

        /// <summary>
        /// 含税标志 ： 0、不含税  1、含税
        /// </summary>
        public string withTaxFlag { get; set; }

        /// <summary>
        /// 税额
        /// </summary>
        public string tax { get; set; }

        /// <summary>
        /// 是否使用优惠政策（只有税率为免税、不征税或本年免税时，优惠政策标识才能为1），优惠政策标识：0-不使用、1-使用
        /// </summary>
        public string favouredPolicyFlag { get; set; }

        /// <summary>
        /// 税率(税率最好按照国家税目表的标准)
        /// </summary>
        public string taxrate { get; set; }

        /// <summary>
        /// 单位 （折扣行不填单位字段）
        /// </summary>
        public string unit { get; set; }

        /// <summary>
        /// 扣除额 （如果单价、数量不为空，则扣除额不允许有值）
        /// </summary>  
        public string deduction { get; set; }

        /// <summary>
        /// 单价
        /// </summary>  
        public string price { get; set; }

        /// <summary>
        /// 零税率标识（优惠政策标识为1，且税率为0%时，才允许有值） ： 空，非零税率   1，出口退税 2，免税  3、  普通零税率
        /// </summary>
        public string zeroRateFlag { get; set; }

        /// <summary>
        /// 商品编码（如果编码不存在，或者编码不符合系统要求的编码，则会导致开票失败）
        /// </summary>
        public string goodsCode { get; set; }

        /// <summary>
        /// 自行编码
        /// </summary>
        public string selfCode { get; set; }

        /// <summary>
        /// 商品名称（折扣行可以不填商品名称字段）
        /// </summary>
        public string goodsname { get; set; }

        /// <summary>
        /// 金额（折扣行可以不填金额字段）
        /// </summary>
        public string taxIncludedAmount { get; set; }

        #endregion
    }
}
