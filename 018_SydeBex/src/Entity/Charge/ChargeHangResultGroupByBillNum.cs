using System.Collections.Generic;

namespace SydeBex.Entity.Charge
{
    /// <summary>
    /// 挂账明细表(按小票号分组合并)
    /// </summary>
    public class ChargeHangResultGroupByBillNum
    {
        /// <summary>
        /// 挂账小票号
        /// </summary>
        public string BillNum { get; set; }

        /// <summary>
        /// 客户ID
        /// </summary>
        public long CustomerID { get; set; }

        /// <summary>
        /// 客户名称
        /// </summary>
        public string CustomerName { get; set; }

        /// <summary>
        /// 房间ID
        /// </summary>
        public long HouseID { get; set; }

        /// <summary>
        /// 房间名称
        /// </summary>
        public string HouseName { get; set; }

        /// <summary>
        /// 挂账金额
        /// </summary>
        public decimal Balance { get; set; }

        /// <summary>
        /// 挂账时间
        /// </summary>
        public string RealDoDate { get; set; }

        /// <summary>
        /// 挂账人ID
        /// </summary>
        public long UserID { get; set; }

        /// <summary>
        /// 挂账人姓名
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// 费用明细
        /// </summary>
        public List<ChargeHangResultGroupByBillNumDetail> Detail { get; set; }

    }
}
