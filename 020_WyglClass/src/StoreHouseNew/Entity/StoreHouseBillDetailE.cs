namespace WyglClass.StoreHouseNew.Entity
{
    /// <summary>
    /// One line of a stock bill. Numeric fields such as Amount, Price, Balance, NoTaxAmount and
    /// TaxRate are kept as strings, so arithmetic needs explicit parsing with a known culture. An
    /// empty string is a likely value for any of them.
    /// </summary>
    public class StoreHouseBillDetailE
    {
        /// <summary>
        /// Backing field for AssetCode, kept so the getter can replace a placeholder value.
        /// </summary>
        private string _assetCode;

        /// <summary>
        /// 明细ID
        /// </summary>
        public long ID { get; set; }

        /// <summary>
        /// 单据编号
        /// </summary>
        public string StoreHouseBillID { get; set; }

        /// <summary>
        /// 采购计划编号
        /// </summary>
        public string OrderID { get; set; }

        /// <summary>
        /// 物料ID
        /// </summary>
        public string MaterialID { get; set; }

        /// <summary>
        /// 批次号
        /// </summary>
        public string BatchNo { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public string Amount { get; set; }

        /// <summary>
        /// 价格
        /// </summary>
        public string Price { get; set; }

        /// <summary>
        /// 更新人
        /// </summary>
        public string UpdateUserID { get; set; }

        /// <summary>
        /// 更改时间
        /// </summary>
        public string UpdateDate { get; set; }

        /// <summary>
        /// 领用日期
        /// </summary>
        public string LossMaterialOutDate { get; set; }

        /// <summary>
        /// 领用检查结果
        /// </summary>
        public string LossCheckResult { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// 报损采购日期
        /// </summary>
        public string LossMaterialBuyDate { get; set; }

        /// <summary>
        /// 差额
        /// </summary>
        public string Balance { get; set; }


        /// <summary>
        /// 费用项目ID
        /// </summary>
        public string CostCheckItemID { get; set; }

        /// <summary>
        /// 领用人
        /// </summary>
        public string DrawUserID { get; set; }

        /// <summary>
        /// 采购供应商
        /// </summary>
        public string Purvey { get; set; }

        /// <summary>
        /// 采购供应商电话
        /// </summary>
        public string PurveyPhone { get; set; }

        /// <summary>
        /// 单据ID
        /// </summary>
        public string FromDetialID { get; set; }

        /// <summary>
        /// 回冲单申领明细ID
        /// </summary>
        public string BackflushDetailId { get; set; }

        /// <summary>
        /// 发票号
        /// </summary>
        public string InvoiceNo { get; set; }

        /// <summary>
        /// 红字回冲
        /// </summary>
        public string RedBackFlag { get; set; }

        /// <summary>
        /// 生产日期
        /// </summary>
        public string ProductDate { get; set; }

        /// <summary>
        /// 有效日期
        /// </summary>
        public string ValidDate { get; set; }

        /// <summary>
        /// 采购供方协议ID
        /// </summary>
        public string PurveyID { get; set; }

        /// <summary>
        /// 领用人姓名
        /// </summary>
        public string DrawUserName { get; set; }

        /// <summary>
        /// 物料备注
        /// </summary>
        public string MaterialRemark { get; set; }

        /// <summary>
        /// 未税总金额
        /// </summary>
        public string NoTaxAmount { get; set; }

        /// <summary>
        /// 税率
        /// </summary>
        public string TaxRate { get; set; }

        /// <summary>
        /// 用途
        /// </summary>
        public string Application { get; set; }

        /// <summary>
        /// 发票抬头
        /// </summary>
        public string InvoiceTitle { get; set; }

        /// <summary>
        /// 到期日
        /// </summary>
        public string ExpirationDate { get; set; }

        /// <summary>
        /// 保修到期日
        /// </summary>
        public string WarrantyDate { get; set; }

        /// <summary>
        /// 资产编码
        /// </summary>
        public string AssetCode
        {
            // The stored value is left as it is; the mapping happens only on read.
            get
            {
                // The HTML non-breaking-space entity, as a grid renders an empty cell, means "no
                // asset code", so it reads back as an empty string. Only that exact text is
                // mapped: null stays null, and a padded or upper-case variant passes through
                // unchanged.
                if (_assetCode == "&nbsp;")
                    return "";
                else
                {
                    return _assetCode;
                }
            }
            // No normalisation on write, so the entity is what gets stored if it is assigned and
            // the object is persisted directly.
            set
            {
                _assetCode = value;
            }
        }

        /// <summary>
        /// 单位类型
        /// </summary>
        public string UnitType { get; set; }

        /// <summary>
        /// Quantity in the assist unit; pairs with AssistPrice and UnitType.
        /// </summary>
        public string AssistMount { get; set; }


        /// <summary>
        /// Price per assist unit, held as a string like Price.
        /// </summary>
        public string AssistPrice { get; set; }

        /// <summary>
        /// 报损/领用事由
        /// </summary>
        public string ReceiveReason { get; set; }

        /// <summary>
        /// 采购日期
        /// </summary>
        public string BuyDate { get; set; }

        /// <summary>
        /// 已使用年限
        /// </summary>
        public string HadUseYear { get; set; }

    }
}
