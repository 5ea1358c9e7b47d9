/*
 * Holds the single row of twelve indicators returned by BPMInfo.QueryBPMIndex, one property per
 * selected measure with a matching name. Total values cover every month up to the chosen month,
 * Cur values run from January to that month of the same year, and Pre values cover the same span
 * one year earlier. The class only stores values and recomputes none of them from one another.
 */
using COSystemLib.Base;

namespace ObteLix.BI.Entity
{
    /// <summary>
    /// 内部流程办理指标
    /// </summary>
    public class BPMIndexEntity : NSEntityBase
    {
        /// <summary>
        /// The three counts are sums of the BPMCount measure over their month ranges, so for a
        /// 2024-03 date CurBPMCount covers 2024-01 to 2024-03 and PreBPMCount 2023-01 to 2023-03.
        /// </summary>
        private decimal _TotalBPMCount;
        /// <summary>
        /// 总办事件数
        /// </summary>
        public decimal TotalBPMCount
        {
            get { return this._TotalBPMCount; }
            set { this._TotalBPMCount = value; }
        }
        private decimal _CurBPMCount;
        /// <summary>
        /// 当年办事件数
        /// </summary>
        public decimal CurBPMCount
        {
            get { return this._CurBPMCount; }
            set { this._CurBPMCount = value; }
        }
        private decimal _PreBPMCount;
        /// <summary>
        /// 去年办事件数
        /// </summary>
        public decimal PreBPMCount
        {
            get { return this._PreBPMCount; }
            set { this._PreBPMCount = value; }
        }
        /// <summary>
        /// The rates are fractions between 0 and 1, which the query formats to four decimals; each
        /// timely rate equals 1 minus the timeout rate of the same range, for example 0.9250 beside
        /// 0.0750.
        /// </summary>
        private decimal _TotalTimeoutRate;
        /// <summary>
        /// 总超时率
        /// </summary>
        public decimal TotalTimeoutRate
        {
            get { return this._TotalTimeoutRate; }
            set { this._TotalTimeoutRate = value; }
        }
        private decimal _CurTimeoutRate;
        /// <summary>
        /// 当年超时率
        /// </summary>
        public decimal CurTimeoutRate
        {
            get { return this._CurTimeoutRate; }
            set { this._CurTimeoutRate = value; }
        }
        private decimal _PreTimeoutRate;
        /// <summary>
        /// 去年超时率
        /// </summary>
        public decimal PreTimeoutRate
        {
            get { return this._PreTimeoutRate; }
            set { this._PreTimeoutRate = value; }
        }
        private decimal _TotalTimelyRate;
        /// <summary>
        /// 总按时办理率
        /// </summary>
        public decimal TotalTimelyRate
        {
            get { return this._TotalTimelyRate; }
            set { this._TotalTimelyRate = value; }
        }
        private decimal _CurTimelyRate;
        /// <summary>
        /// 当年按时办理率
        /// </summary>
        public decimal CurTimelyRate
        {
            get { return this._CurTimelyRate; }
            set { this._CurTimelyRate = value; }
        }
        private decimal _PreTimelyRate;
        /// <summary>
        /// 去年按时办理率
        /// </summary>
        public decimal PreTimelyRate
        {
            get { return this._PreTimelyRate; }
            set { this._PreTimelyRate = value; }
        }
        /// <summary>
        /// Average handling times are the summed HandleTime divided by the process count and then
        /// by 24, which the query's "0" format rounds to whole numbers, for example 960 over 10
        /// gives 4.
        /// </summary>
        private decimal _TotalAvgHandleTime;
        /// <summary>
        /// 总平均办理时长
        /// </summary>
        public decimal TotalAvgHandleTime
        {
            get { return this._TotalAvgHandleTime; }
            set { this._TotalAvgHandleTime = value; }
        }
        private decimal _CurAvgHandleTime;
        /// <summary>
        /// 当年平均办理时长
        /// </summary>
        public decimal CurAvgHandleTime
        {
            get { return this._CurAvgHandleTime; }
            set { this._CurAvgHandleTime = value; }
        }
        private decimal _PreAvgHandleTime;
        /// <summary>
        /// 去年平均办理时长
        /// </summary>
        public decimal PreAvgHandleTime
        {
            get { return this._PreAvgHandleTime; }
            set { this._PreAvgHandleTime = value; }
        }



    }
}
