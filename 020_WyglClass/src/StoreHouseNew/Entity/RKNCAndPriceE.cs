namespace WyglClass.StoreHouseNew.Entity
{
    /// <summary>
    /// Asset number and price update for one bill line, keyed by DetailID. Every value, the amounts
    /// included, is a string, so the receiver parses them. An empty value must be told apart from
    /// zero.
    /// </summary>
    public class RKNCAndPriceE
    {
        /// <summary>
        /// 单据详细ID
        /// </summary>
        public string  DetailID{ get; set; }
        /// <summary>
        /// 资产编码
        /// </summary>
        public string  NCCode{ get; set; }
        /// <summary>
        /// 核算单价
        /// </summary>
        public string  Price{ get; set; }
        /// <summary>
        /// 差额缴款金额
        /// </summary>
        public string ZCCL_BMMoney {get;set;}
        /// <summary>
        /// 差额缴款原因
        /// </summary>
        public string ZCCL_BFReason {get;set;}
        /// <summary>
        /// 差额缴款备注
        /// </summary>
        public string ZCCL_Remark {get;set;}
        /// <summary>
        /// 差额缴款红包总金额
        /// </summary>
        public string ZCCL_TotalMoney {get;set;}
    }
}
