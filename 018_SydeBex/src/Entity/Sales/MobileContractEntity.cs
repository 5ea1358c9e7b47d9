namespace SydeBex.Entity.Sales
{
    /// <summary>
    /// 合同实体类
    /// </summary>
    public class MobileContractEntity
    {
        #region 属性

        /// <summary>
        /// ID
        /// </summary>
        public long ID { get; set; }

        /// <summary>
        /// 房源名称
        /// </summary>
        public string HouseName { get; set; }

        /// <summary>
        /// 客户名字
        /// </summary>
        public string CustomerName { get; set; }

        /// <summary>
        /// 合同签订日期
        /// </summary>
        public string ContractDate { get; set; }

        /// <summary>
        /// 置业名称
        /// </summary>
        public string BusinessUserName { get; set; }

        /// <summary>
        /// 财务已确认收款总金额
        /// </summary>
        public decimal ActualChargeSum { get; set; }

        /// <summary>
        /// 是否退
        /// </summary>
        public int IsNegative { get; set; }
        #endregion
    }
}
