/*
 * Carries a single month-payment flag, IsMonthPay, which is 0 until a caller sets it.
 */
namespace SydeBex.Entity.Charge
{
    /// <summary>
    /// 是否可按月缴纳
    /// </summary>
    public class Charge_MonthlyChargeRuleEntity
    {
        int isMonthPay = 0;
        /// <summary>
        /// 是否可按月缴纳
        /// </summary>
        public int IsMonthPay
        {
            get { return isMonthPay; }
            set { isMonthPay = value; }
        }
    }
}
