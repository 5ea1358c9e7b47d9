namespace SydeBex.Entity.Charge
{
    /// <summary>
    /// 挂账明细表
    /// </summary>
    public class ChargeHangResult
    {
        /// <summary>
        /// Primary key of one on-account charge row. Each row covers one charge item for one room
        /// and customer.
        /// </summary>
        public long ID { get; set; }

        /// <summary>
        /// 房间ID
        /// </summary>
        public long HouseID { get; set; }

        /// <summary>
        /// Customer the charge is on account for. It is kept with HouseID because a room can have
        /// more than one customer.
        /// </summary>
        public long CustomerID { get; set; }

        /// <summary>
        /// Charge item behind this row. ChargeItemName is its display name.
        /// </summary>
        public long ChargeItemID { get; set; }

        /// <summary>
        /// 客户名称
        /// </summary>
        public string CustomerName { get; set; }

        /// <summary>
        /// 费项名称
        /// </summary>
        public string ChargeItemName { get; set; }

        /// <summary>
        /// 费类名称
        /// </summary>
        public string ChargeName { get; set; }

        /// <summary>
        /// 房间名称
        /// </summary>
        public string HouseName { get; set; }

        /// <summary>
        /// 挂账时间
        /// </summary>
        public string RealDoDate { get; set; }

        /// <summary>
        /// 总计
        /// </summary>
        public decimal ChargePaid { get; set; }

        /// <summary>
        /// 费用起始日期
        /// </summary>
        public string CalcStartDate { get; set; }

        /// <summary>
        /// 费用截止日期
        /// </summary>
        public string CalcEndDate { get; set; }

        /// <summary>
        /// 合同号
        /// </summary>
        public string ContractNo { get; set; }

        /// <summary>
        /// 是否已结日
        /// </summary>
        public int IsDayClosing { get; set; }

        /// <summary>
        /// 挂账金额(未入账/挂账结平后金额/挂账退款后的金额)
        /// </summary>
        public decimal Balance { get; set; }
    }
}
