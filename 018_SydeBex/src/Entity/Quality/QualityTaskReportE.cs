/*
 * Holds the figures for a quality task report, grouped into check, revise and review sections.
 * Most figures come as a decimal rate alongside a long count with the same name stem, such as
 * CheckFinishRate and CheckFinishCount, and three totals close the class. The class only stores
 * values: no rate is computed from its counts or totals, and nothing checks that they agree.
 */
namespace SydeBex.Entity.Quality
{
    public class QualityTaskReportE
    {
        /// <summary>
        /// 检查任务按时完成率
        /// </summary>
        private decimal _CheckFinishRate;

        /// <summary>
        /// A rate and its count are set independently; setting CheckFinishCount does not update
        /// CheckFinishRate.
        /// </summary>
        public decimal CheckFinishRate
        {
            get { return _CheckFinishRate; }
            set { _CheckFinishRate = value; }
        }
        /// <summary>
        /// 检查项发现问题率
        /// </summary>
        private decimal _CheckProblemRate;

        public decimal CheckProblemRate
        {
            get { return _CheckProblemRate; }
            set { _CheckProblemRate = value; }
        }
        /// <summary>
        /// 检查任务超时完成率
        /// </summary>
        private decimal _CheckOverRate;

        /// <summary>
        /// CheckOverRate and CheckDelayRate are distinct fields, so over-time and delayed
        /// completion are kept apart.
        /// </summary>
        public decimal CheckOverRate
        {
            get { return _CheckOverRate; }
            set { _CheckOverRate = value; }
        }
        /// <summary>
        /// 检查任务延期完成率
        /// </summary>
        private decimal _CheckDelayRate;

        public decimal CheckDelayRate
        {
            get { return _CheckDelayRate; }
            set { _CheckDelayRate = value; }
        }
        /// <summary>
        /// 检查任务按时完成数
        /// </summary>
        private long _CheckFinishCount;

        /// <summary>
        /// Counts are long and start at 0; no property rejects negative values.
        /// </summary>
        public long CheckFinishCount
        {
            get { return _CheckFinishCount; }
            set { _CheckFinishCount = value; }
        }
        /// <summary>
        /// 检查项发现问题数
        /// </summary>
        private long _CheckProblemCount;

        public long CheckProblemCount
        {
            get { return _CheckProblemCount; }
            set { _CheckProblemCount = value; }
        }
        /// <summary>
        /// 检查任务超时完成数
        /// </summary>
        private long _CheckOverCount;

        public long CheckOverCount
        {
            get { return _CheckOverCount; }
            set { _CheckOverCount = value; }
        }
        /// <summary>
        /// 检查任务延期完成数
        /// </summary>
        private long _CheckDelayCount;

        public long CheckDelayCount
        {
            get { return _CheckDelayCount; }
            set { _CheckDelayCount = value; }
        }
        /// <summary>
        /// 整改任务按时完成率
        /// </summary>
        private decimal _ReviseFinishRate;

        /// <summary>
        /// The revise group has finish, pass and delay measures but, unlike the check group, no
        /// over-time measure.
        /// </summary>
        public decimal ReviseFinishRate
        {
            get { return _ReviseFinishRate; }
            set { _ReviseFinishRate = value; }
        }
        /// <summary>
        /// 问题项整改后合格率
        /// </summary>
        private decimal _RevisePassRate;

        public decimal RevisePassRate
        {
            get { return _RevisePassRate; }
            set { _RevisePassRate = value; }
        }
        /// <summary>
        /// 整改任务延期完成率
        /// </summary>
        private decimal _ReviseDelayRate;

        public decimal ReviseDelayRate
        {
            get { return _ReviseDelayRate; }
            set { _ReviseDelayRate = value; }
        }
        /// <summary>
        /// 整改任务按时完成数
        /// </summary>
        private long _ReviseFinishCount;

        public long ReviseFinishCount
        {
            get { return _ReviseFinishCount; }
            set { _ReviseFinishCount = value; }
        }
        /// <summary>
        /// 问题项整改后合格数
        /// </summary>
        private long _RevisePassCount;

        public long RevisePassCount
        {
            get { return _RevisePassCount; }
            set { _RevisePassCount = value; }
        }
        /// <summary>
        /// 整改任务延期完成数
        /// </summary>
        private long _ReviseDelayCount;

        public long ReviseDelayCount
        {
            get { return _ReviseDelayCount; }
            set { _ReviseDelayCount = value; }
        }
        /// <summary>
        /// 复查任务按时完成率
        /// </summary>
        private decimal _ReviewFinishRate;

        /// <summary>
        /// The review group carries only an on-time finish rate and its count.
        /// </summary>
        public decimal ReviewFinishRate
        {
            get { return _ReviewFinishRate; }
            set { _ReviewFinishRate = value; }
        }
        /// <summary>
        /// 复查任务按时完成数
        /// </summary>
        private long _ReviewFinishCount;

        public long ReviewFinishCount
        {
            get { return _ReviewFinishCount; }
            set { _ReviewFinishCount = value; }
        }
        /// <summary>
        /// 检查总数
        /// </summary>
        private long _CheckTotalCount;

        /// <summary>
        /// The three totals are stored separately from the group counts; nothing here sums the
        /// counts into them or checks that the counts stay within them.
        /// </summary>
        public long CheckTotalCount
        {
            get { return _CheckTotalCount; }
            set { _CheckTotalCount = value; }
        }
        /// <summary>
        /// 整改总数
        /// </summary>
        private long _ReviseTotalCount;

        public long ReviseTotalCount
        {
            get { return _ReviseTotalCount; }
            set { _ReviseTotalCount = value; }
        }
        /// <summary>
        /// 复查总数
        /// </summary>
        private long _ReviewTotalCount;

        public long ReviewTotalCount
        {
            get { return _ReviewTotalCount; }
            set { _ReviewTotalCount = value; }
        }
    }
}
