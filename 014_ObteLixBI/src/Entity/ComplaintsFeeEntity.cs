/*
 * Holds cost amounts in two parallel groups, prefixed FC and SG, each split into the same four
 * categories, plus a separate owner-shared amount. Each category total adds the matching FC and SG
 * amounts. TotalAmount adds the category totals, so it equals the sum of all nine stored amounts.
 * Every total is computed on each read and never stored.
 */
using COSystemLib.Base;

namespace ObteLix.BI.Entity
{
    /// <summary>
    /// 整改率报表实体类
    /// </summary>
    public class ComplaintsFeeEntity : NSEntityBase
    {
        /// <summary>
        /// 外墙金额
        /// </summary>
        private decimal fcwxAmount;

        public decimal FCWXAmount
        {
            get { return fcwxAmount; }
            set { fcwxAmount = value; }
        }
        /// <summary>
        /// 保洁金额
        /// </summary>
        private decimal fcbcAmount;

        public decimal FCBCAmount
        {
            get { return fcbcAmount; }
            set { fcbcAmount = value; }
        }
        /// <summary>
        /// 危险处理金额
        /// </summary>
        private decimal fczsAmount;

        public decimal FCZSAmount
        {
            get { return fczsAmount; }
            set { fczsAmount = value; }
        }
        /// <summary>
        /// 其他金额
        /// </summary>
        private decimal fcotherAmount;

        public decimal FCOtherAmount
        {
            get { return fcotherAmount; }
            set { fcotherAmount = value; }
        }
        /// <summary>
        /// 外墙金额
        /// </summary>
        private decimal sgwxAmount;

        /// <summary>
        /// The SG amounts repeat the four FC categories in the same order, and each total below
        /// pairs an SG field with its FC counterpart.
        /// </summary>
        public decimal SGWXAmount
        {
            get { return sgwxAmount; }
            set { sgwxAmount = value; }
        }
        /// <summary>
        /// 保洁金额
        /// </summary>
        private decimal sgbcAmount;

        public decimal SGBCAmount
        {
            get { return sgbcAmount; }
            set { sgbcAmount = value; }
        }
        /// <summary>
        /// 危险处理金额
        /// </summary>
        private decimal sgzsAmount;

        public decimal SGZSAmount
        {
            get { return sgzsAmount; }
            set { sgzsAmount = value; }
        }
        /// <summary>
        /// 其他金额
        /// </summary>
        private decimal sgotherAmount;

        public decimal SGOtherAmount
        {
            get { return sgotherAmount; }
            set { sgotherAmount = value; }
        }
        /// <summary>
        /// 因业主分摊费
        /// </summary>
        private decimal ownerAmount;

        public decimal OwnerAmount
        {
            get { return ownerAmount; }
            set { ownerAmount = value; }
        }
        /// <summary>
        /// 外墙总计
        /// </summary>
        public decimal WXTotalAmount
        {
            // For example, FC 60 plus SG 40 gives 100.
            get { return FCWXAmount + SGWXAmount; }
        }
        /// <summary>
        /// 保洁总计
        /// </summary>
        public decimal BCTotalAmount
        {
            get { return FCBCAmount + SGBCAmount; }
        }
        /// <summary>
        /// 危险处理总计
        /// </summary>
        public decimal ZSTotalAmount
        {
            get { return FCZSAmount + SGZSAmount; }
        }
        /// <summary>
        /// 其他费用总计
        /// </summary>
        public decimal OtherTotalAmount
        {
            // OwnerAmount is added only into this total, so it reaches TotalAmount through the
            // other-costs line rather than as a category of its own.
            get { return FCOtherAmount + SGOtherAmount + OwnerAmount; }
        }
        /// <summary>
        /// 总计
        /// </summary>
        public decimal TotalAmount
        {
            // For example, category totals of 100, 50, 20 and 30 give 200; no rounding is applied.
            get { return WXTotalAmount + BCTotalAmount + ZSTotalAmount + OtherTotalAmount; }
        }
    }
}
