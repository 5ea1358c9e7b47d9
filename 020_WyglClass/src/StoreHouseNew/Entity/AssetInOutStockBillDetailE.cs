using System;

namespace WyglClass.StoreHouseNew.Entity
{
    /// <summary>				
    /// 表名：AssetInOutStockBillDetail
    /// </summary>				
    public class AssetInOutStockBillDetailE
    {
        #region Model

        /// <summary>
        /// Zero here is the marker for "not set". MinUnitAmount computes its value while this field
        /// is zero.
        /// </summary>
        private decimal _minUnitAmount = 0;
        /// <summary>
        /// Zero here is the marker for "not set". StockPrice fills this field on its first read
        /// once MinUnitAmount is nonzero.
        /// </summary>
        private decimal _stockPrice = 0;
        #endregion Model

        #region 属性

        /// <summary>
        /// 编号
        /// </summary>
        public long ID { get; set; }

        /// <summary>
        /// 单据编号
        /// </summary>
        public long BillID { get; set; }

        /// <summary>
        /// 物资编号
        /// </summary>
        public string MaterialCode { get; set; }

        /// <summary>
        /// 物资名称
        /// </summary>
        public string MaterialName { get; set; }

        /// <summary>
        /// 物资档案编号
        /// </summary>
        public long MaterialID { get; set; }

        /// <summary>
        /// 资产类
        /// </summary>
        public int AssetClass { get; set; }

        /// <summary>
        /// 资产编码
        /// </summary>
        public string AssetCode { get; set; }

        /// <summary>
        /// NC编码
        /// </summary>
        public string NCCode { get; set; }

        /// <summary>
        /// 品牌
        /// </summary>
        public string Brand { get; set; }

        /// <summary>
        /// 规格
        /// </summary>
        public string Spec { get; set; }

        /// <summary>
        /// 型号
        /// </summary>
        public string Model { get; set; }

        /// <summary>
        /// 单位
        /// </summary>
        public string Unit { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public decimal Amount { get; set; }

        /// <summary>
        /// 单位换算元素数量
        /// </summary>
        public decimal MinUnitAmount
        {
            get
            {
                // Zero means no value has been set, so the getter derives the amount from Amount
                // times UnitConvertRate on every read. For example, 5 boxes at a rate of 12 gives
                // 60. Assigning 0 restores this derived value, and an explicitly set nonzero value
                // always takes priority.
                return _minUnitAmount == 0 ? Amount * this.UnitConvertRate : _minUnitAmount;
            }
            set
            {
                _minUnitAmount = value;
            }
        }

        /// <summary>
        /// 单价
        /// </summary>
        public decimal Price { get; set; }

        /// <summary>
        /// 库存单价
        /// </summary>
        public decimal StockPrice
        {
            get
            {
                // Zero means no price has been set, so the getter computes one from the total and
                // stores it in the field. Any later read returns that first result. The
                // MinUnitAmount check prevents division by zero; in that case the getter returns 0
                // and retries on the next read.
                if (_stockPrice == 0 && this.MinUnitAmount != 0)
                {
                    // Truncates the price toward zero to two decimal places; it does not round.
                    // For example, TotalMoney 100 over MinUnitAmount 3 gives 33.333…, times 100 is
                    // 3333.33…, truncated to 3333, so the result is 33.33. The cached value is not
                    // recomputed when TotalMoney or the quantities change later.
                    _stockPrice = Math.Truncate(this.TotalMoney / this.MinUnitAmount * 100) / 100;
                }
                return _stockPrice;
            }
            set
            {
                // Assigning a nonzero value overrides the computed price. Assigning 0 causes the
                // price to be computed again on the next read.
                _stockPrice = value;
            }
        }

        /// <summary>
        /// 单位换算
        /// </summary>
        public decimal UnitConvertRate { get; set; }

        /// <summary>
        /// 金额
        /// </summary>
        public decimal TotalMoney { get; set; }

        /// <summary>
        /// 处理金额
        /// </summary>
        public decimal HandleMony { get; set; }

        /// <summary>
        /// 是否有保修
        /// </summary>
        public string Warranty { get; set; }

        /// <summary>
        /// 保质期
        /// </summary>
        public string WarrantyPeriod { get; set; }

        /// <summary>
        /// 生产日期
        /// </summary>
        public string ProductionDate { get; set; }

        /// <summary>
        /// 供应商
        /// </summary>
        public string Supplier { get; set; }

        /// <summary>
        /// 供应商联系方式
        /// </summary>
        public string SupplierContact { get; set; }

        /// <summary>
        /// 采购单未入库数量
        /// </summary>
        public decimal BuyUnInStockAmount { get; set; }

        /// <summary>
        /// 图片附件编号
        /// </summary>
        public long PicFileID { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// 来源子表编号
        /// </summary>
        public long FromDetailID { get; set; }

        /// <summary>
        /// 用途
        /// </summary>
        public string UsedTo { get; set; }

        /// <summary>
        /// 使用地点
        /// </summary>
        public string UsePlace { get; set; }

        /// <summary>
        /// 库存数量
        /// </summary>
        public decimal StockAmount { get; set; }

        /// <summary>
        /// 发票号
        /// </summary>
        public string Invoice { get; set; }

        /// <summary>
        /// 发票类型：0 增值税 1 普票  默认-1
        /// </summary>
        public int InvoiceType
        {
            get
            {
                return _invoiceType;
            }
            set
            {
                _invoiceType = value;
            }
        }
        /// <summary>
        /// Starts at -1, meaning no invoice type has been chosen, so that a new line is not taken
        /// as type 0.
        /// </summary>
        private int _invoiceType = -1;


        /// <summary>
        /// 入库日期
        /// </summary>
        public string RKDate { get; set; }

        /// <summary>
        /// 报废原因
        /// </summary>
        public string BFReason { get; set; }

        /// <summary>
        /// 计划使用时间
        /// </summary>
        public string UseTime { get; set; }

        /// <summary>
        /// 已使用时间
        /// </summary>
        public string HasUseTime { get; set; }

        /// <summary>
        /// 来源单据编号
        /// </summary>
        public string FromBillNo { get; set; }

        /// <summary>
        /// 已归还数量
        /// </summary>
        public decimal BackAmount { get; set; }

        /// <summary>
        /// 处理方式
        /// </summary>
        public int HandleType { get; set; }

        /// <summary>
        /// 最小单位名称
        /// </summary>
        public string MinUnitName { get; set; }

        /// <summary>
        /// 剩余数量
        /// </summary>
        public decimal SurplusAmount { get; set; }




        #endregion 属性

    }
}
