namespace WyglClass.StoreHouseNew.Entity
{
    /// <summary>
    /// 盘点计划明细实体表(用于显示盘点计划详情)
    /// </summary>
    public class InventoryDetail
    {
        /// <summary>
        /// ID（主键）
        /// </summary>
        public long ID { get; set; }
        /// <summary>
        /// 计划明细ID
        /// </summary>
        public long PlanDetailID { get; set; }
        /// <summary>
        /// 物料ID
        /// </summary>
        public long MaterialID { get; set; }
        /// <summary>
        /// 物料编码
        /// </summary>
        public string MaterialCode { get; set; }
        /// <summary>
        /// 库房ID
        /// </summary>
        public long StoreHouseID { get; set; }
        /// <summary>
        /// 账面数量
        /// </summary>
        public decimal AccountAmount { get; set; }
        /// <summary>
        /// 实际数量
        /// </summary>
        public decimal ActualAmount { get; set; }
        /// <summary>
        /// 调整数量
        /// </summary>
        private decimal _adjustAmount;
        /// <summary>
        /// Unit, category and material names are carried as plain text on each line for display,
        /// next to the MaterialID and MaterialCode keys.
        /// </summary>
        public string MinUnitName { get; set; }
        public string MaterialClassName { get; set; }
        public string MaterialName { get; set; }
        //AdjustAmount
        public decimal AdjustAmount
        {
            // Reading this property never returns the value last assigned; it recomputes from
            // ActualAmount and AccountAmount on every read.
            get
            {
                // The value is always derived as actual minus book quantity, so it follows every
                // change to either amount. For example, a book quantity of 10 and an actual count
                // of 7 give -3, a shortage, while an actual count of 12 gives +2, a surplus. Zero
                // means the count matched the books. Decimal subtraction keeps fractional
                // quantities exact, so 2.5 counted against 3 on the books gives exactly -0.5.
                return this.ActualAmount - this.AccountAmount;
            }
            set
            {
                // An assigned value is stored in _adjustAmount, and the getter above does not read
                // that field.
                this._adjustAmount = value;
            }
        }

        /// <summary>
        /// 账面价格
        /// </summary>
        public decimal AccountPrice { get; set; }
        /// <summary>
        /// 资产编码
        /// </summary>
        public string AssetCode { get; set; }
        /// <summary>
        /// 调整金额
        /// </summary>
        public decimal AccountBalance { get; set; }
        /// <summary>
        /// 盘点后金额
        /// </summary>
        public decimal AdjuestBalance { get; set; }
        /// <summary>
        /// 品牌
        /// </summary>
        public string Brand { get; set; }

        /// <summary>
        /// 规格型号
        /// </summary>
        public string Spec { get; set; }
        /// <summary>
        /// 型号
        /// </summary>
        public string Model { get; set; }

        /// <summary>
        /// 物料类型：7消耗品，8工器具, 9固定资产（用于盘点业务）
        /// </summary>
        public int MaterialType { get; set; }
        /// <summary>
        /// 盘点差异原因
        /// </summary>
        public string DiffReason { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }
        /// <summary>
        /// 创建者
        /// </summary>
        public string CreateUserID { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        public string CreateDate { get; set; }
        /// <summary>
        /// 修改者
        /// </summary>
        public string UpdateUserID { get; set; }
        /// <summary>
        /// 修改时间
        /// </summary>
        public string UpdateDate { get; set; }
        /// <summary>
        /// 是否已盘库
        /// </summary>
        public int IsInventory { get; set; }
        /// <summary>
        /// 盘点时间
        /// </summary>
        public string InventoryDate { get; set; }

        /// <summary>
        /// 盘点盘盈账面单价
        /// </summary>
        public decimal InventorySurplusUnitPrice { get; set; }

        /// <summary>
        /// 盘点方式 见字典[库存盘点方式InventoryMode]
        /// </summary>
        public int InventoryMode { get; set; }

        /// <summary>
        /// 是否新增行 0：不是 1：是
        /// </summary>
        public int IsAddRow { get; set; }

        /// <summary>
        /// 处理状态 见字典[InventoryState]
        /// </summary>
        public string InventoryState { get; set; }
        /// <summary>
        /// 申请人姓名
        /// </summary>
        public string OBApplyUserName { get; set; }
        /// <summary>
        /// 使用地点
        /// </summary>
        public string ODUsePlace { get; set; }
        /// <summary>
        /// 同步后是否显示 0不显示，1显示;因为同一出库单，有的材料同步过来是2条的，所以显示时候只显示一条
        /// </summary>
        public int IsShowPlace { get; set; }
        /// <summary>
        /// 出库单ID
        /// </summary>
        public string ODID { get; set; }
        /// <summary>
        /// 上报盘点时使用数量
        /// </summary>
        public decimal UseAmount { get; set; }
        /// <summary>
        /// 物料照片的文件ID
        /// </summary>
        public string FileID { get; set; }
        /// <summary>
        /// 修改人
        /// </summary>
        public string UpdateUserName { get; set; }
    }
}
