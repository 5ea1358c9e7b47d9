/*
 * Groups payment figures for a service: decimal amounts, numeric ids, and PaymentMode and PayTime
 * kept as strings, so no parsing or date checks happen here.
 */
using System;

namespace SydeBex.Entity.CRM.ServiceManagement
{
    /// <summary>
    /// 缴费明细
    /// </summary>
    public class SR_Services_ChargeDetail
    {
        //应缴所需费用（actual）
        private decimal paidChargeSum;
        public decimal PaidChargeSum { get { return this.paidChargeSum; } set { this.paidChargeSum = value; } }

        //订单ID
        private Int64 serviceid;
        public Int64 ServiceID { get { return this.serviceid; } set { this.serviceid = value; } }

        //税金
        private decimal taxAmount;
        /// <summary>
        /// TaxAmount and NoTaxAmount are set independently; nothing computes either one or checks
        /// that they add up to PaidChargeSum.
        /// </summary>
        public decimal TaxAmount { get { return this.taxAmount; } set { this.taxAmount = value; } }

        //不含税金额
        private decimal noTaxAmount;
        public decimal NoTaxAmount { get { return this.noTaxAmount; } set { this.noTaxAmount = value; } }

        //楼宇ID
        private int dbid;
        /// <summary>
        /// DBID is a 32-bit int, while ServiceID and ChargeDetailID are 64-bit.
        /// </summary>
        public int DBID { get { return this.dbid; } set { this.dbid = value; } }
        //支付方式

        private string paymentMode;
        public string PaymentMode { get { return this.paymentMode; } set { this.paymentMode = value; } }

        //缴费表ID
        private long chargeDetailID;
        public long ChargeDetailID { get { return this.chargeDetailID; } set { this.chargeDetailID = value; } }

        //支付时间
        private string payTime;
        /// <summary>
        /// PayTime is text, so its format is whatever the caller writes.
        /// </summary>
        public string PayTime { get { return this.payTime; } set { this.payTime = value; } }
    }
}
