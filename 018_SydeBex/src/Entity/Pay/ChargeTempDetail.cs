/*
 * Holds one temporary-payment entry for a house, customer and charge item, with its balance,
 * calculation date range and split flag.
 */
using System;

namespace SydeBex.Entity.Pay
{
    /// <summary>
    /// 暂存款
    /// </summary>
    public class ChargeTempDetail
    {
        public long HouseID { get; set; }
        public long CustomerID { get; set; }
        public long ChargeID { get; set; }
        public Decimal Balance { get; set; }
        /// <summary>
        /// Dates are kept as strings, so their format is not checked here.
        /// </summary>
        public String CalcStartDate { get; set; }
        public String CalcEndDate{ get; set; }
        public Int32 IsSplit{ get; set; }
        public String Remark { get; set; }
        public string SubOutTradeNo { get; set; }
    }
}
