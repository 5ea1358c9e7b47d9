/*
 * Carries the summary figures for the quality plan home page: three task totals as ints and five
 * rates as decimals. Each value is set from outside; the class computes nothing and does not tie
 * the rates to the totals.
 */
namespace SydeBex.Entity.Quality
{
    /// <summary>
    /// 质量检查计划首页统计信息
    /// </summary>
    public class QualityPlanHomePageInfoE
    {
        /// <summary>
        /// 检查完成任务总数
        /// </summary>
        private int _CheckTotalQuantity;

        /// <summary>
        /// These totals are int, unlike the long counts in QualityTaskReportE, and start at 0.
        /// </summary>
        public int CheckTotalQuantity
        {
            get { return _CheckTotalQuantity; }
            set { _CheckTotalQuantity = value; }
        }
        /// <summary>
        /// 整改任务总数
        /// </summary>
        private int _ReviseTotalQuantity;

        public int ReviseTotalQuantity
        {
            get { return _ReviseTotalQuantity; }
            set { _ReviseTotalQuantity = value; }
        }
        /// <summary>
        /// 复查任务总数
        /// </summary>
        private int _ReviewTotalQuantity;

        public int ReviewTotalQuantity
        {
            get { return _ReviewTotalQuantity; }
            set { _ReviewTotalQuantity = value; }
        }
        /// <summary>
        /// 检查任务按时完成率
        /// </summary>
        private decimal _CheckFinishRate;

        /// <summary>
        /// Rates are stored exactly as assigned; the class neither scales them to a percentage nor
        /// limits them to a range, so readers must follow whatever scale the assigned values use.
        /// </summary>
        public decimal CheckFinishRate
        {
            get { return _CheckFinishRate; }
            set { _CheckFinishRate = value; }
        }
        /// <summary>
        /// 问题发现率
        /// </summary>
        private decimal _ProblemRate;

        public decimal ProblemRate
        {
            get { return _ProblemRate; }
            set { _ProblemRate = value; }
        }
        /// <summary>
        /// 复查通过率
        /// </summary>
        private decimal _ReviewPassRate;

        /// <summary>
        /// ReviewPassRate and ReviewFinishRate are separate values; neither is derived from the
        /// other here.
        /// </summary>
        public decimal ReviewPassRate
        {
            get { return _ReviewPassRate; }
            set { _ReviewPassRate = value; }
        }
        /// <summary>
        /// 整改按时完成率
        /// </summary>
        private decimal _ReviseFinishRate;

        public decimal ReviseFinishRate
        {
            get { return _ReviseFinishRate; }
            set { _ReviseFinishRate = value; }
        }
        /// <summary>
        /// 复查按时完成率
        /// </summary>
        private decimal _ReviewFinishRate;

        public decimal ReviewFinishRate
        {
            get { return _ReviewFinishRate; }
            set { _ReviewFinishRate = value; }
        }
    }
}
