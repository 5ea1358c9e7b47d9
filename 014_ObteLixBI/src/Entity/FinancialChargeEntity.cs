/*
 * Fee summary row for one charge-item class. It holds three measures (amount charged, amount
 * actually received, and discounts) at three scopes marked by prefix: T_ for the current month, C_
 * for the year to date, and P_ for the same period last year. All nine figures are plain stored
 * decimals. No totals, differences or rates are derived here, so any comparison between scopes is
 * left to the caller.
 */
using COSystemLib.Base;

namespace ObteLix.BI.Entity
{
    /// <summary>
    /// 收费一览表实体类
    /// </summary>
    public class FinancialChargeEntity : NSEntityBase
    {
        /// <summary>
        /// 当月已收合计
        /// </summary>
        private decimal t_ChargeSum;

        public decimal T_ChargeSum
        {
            get { return t_ChargeSum; }
            set { t_ChargeSum = value; }
        }
        /// <summary>
        /// 本年累计已收合计
        /// </summary>
        private decimal c_ChargeSum;

        public decimal C_ChargeSum
        {
            get { return c_ChargeSum; }
            set { c_ChargeSum = value; }
        }
        /// <summary>
        /// 上年同期已收合计
        /// </summary>
        private decimal p_ChargeSum;

        public decimal P_ChargeSum
        {
            get { return p_ChargeSum; }
            set { p_ChargeSum = value; }
        }
        /// <summary>
        /// 当月实收合计
        /// </summary>
        private decimal t_ChargePaid;

        public decimal T_ChargePaid
        {
            get { return t_ChargePaid; }
            set { t_ChargePaid = value; }
        }
        /// <summary>
        /// 本年累计实收合计
        /// </summary>
        private decimal c_ChargePaid;

        public decimal C_ChargePaid
        {
            get { return c_ChargePaid; }
            set { c_ChargePaid = value; }
        }
        /// <summary>
        /// 上年同期实收合计
        /// </summary>
        private decimal p_ChargePaid;

        public decimal P_ChargePaid
        {
            get { return p_ChargePaid; }
            set { p_ChargePaid = value; }
        }
        /// <summary>
        /// 当月减免合计
        /// </summary>
        private decimal t_Discount;

        /// <summary>
        /// Discounts are stored separately; neither ChargeSum nor ChargePaid is adjusted by them
        /// here.
        /// </summary>
        public decimal T_Discount
        {
            get { return t_Discount; }
            set { t_Discount = value; }
        }
        /// <summary>
        /// 本年累计减免合计
        /// </summary>
        private decimal c_Discount;

        public decimal C_Discount
        {
            get { return c_Discount; }
            set { c_Discount = value; }
        }
        /// <summary>
        /// 上年同期减免合计
        /// </summary>
        private decimal p_Discount;

        public decimal P_Discount
        {
            get { return p_Discount; }
            set { p_Discount = value; }
        }
        /// <summary>
        /// 费项分类ID
        /// </summary>
        private int chargeItemClassID;

        /// <summary>
        /// Identifies the charge-item class that the nine figures belong to. ChargeItemClassName is
        /// its display text and is not checked against the ID.
        /// </summary>
        public int ChargeItemClassID
        {
            get { return chargeItemClassID; }
            set { chargeItemClassID = value; }
        }
        /// <summary>
        /// 费项分类名称
        /// </summary>
        private string chargeItemClassName;

        public string ChargeItemClassName
        {
            get { return chargeItemClassName; }
            set { chargeItemClassName = value; }
        }
    }
}
