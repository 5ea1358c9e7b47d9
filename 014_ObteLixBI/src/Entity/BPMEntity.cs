/*
 * Holds one row of internal-process figures, with stored counts, durations and percentage rates
 * plus rates and averages derived on read. Its property names match the columns returned by
 * QueryHistoryBPMCount, Year and BPMCount, and by QueryTimeoutRate, ProcessName, TimelyRateN and
 * TimeoutRateN, in BPMInfo.
 */
using System;
using COSystemLib.Base;

namespace ObteLix.BI.Entity
{
    /// <summary>
    /// 内部流程
    /// </summary>
    public class BPMEntity : NSEntityBase
    {
        private DateTime _Year;
        /// <summary>
        /// 年
        /// </summary>
        public DateTime Year
        {
            get { return this._Year; }
            set { this._Year = value; }
        }
        private DateTime _SummaryDate;
        /// <summary>
        /// 月
        /// </summary>
        public DateTime SummaryDate
        {
            get { return this._SummaryDate; }
            set { this._SummaryDate = value; }
        }
        private string _ProcessName;
        /// <summary>
        /// 办件类型名称
        /// </summary>
        public string ProcessName
        {
            get { return this._ProcessName; }
            set { this._ProcessName = value; }
        }
        private int _StateID;
        /// <summary>
        /// 办件状态
        /// </summary>
        public int StateID
        {
            get { return this._StateID; }
            set { this._StateID = value; }
        }
        private decimal _BPMCount;
        /// <summary>
        /// 办件数
        /// </summary>
        public decimal BPMCount
        {
            get { return this._BPMCount; }
            set { this._BPMCount = value; }
        }
        private decimal _HandleTime;
        /// <summary>
        /// 办结时长
        /// </summary>
        public decimal HandleTime
        {
            get { return this._HandleTime; }
            set { this._HandleTime = value; }
        }
        /// <summary>
        /// 平均办理时长
        /// </summary>
        public decimal AvgHandleTime
        {
            // Returns 0 when there are no processes and also when the per-process average is below
            // 24, otherwise the average divided by 24. HandleTime 600 over BPMCount 10 gives 60
            // and then 2.5, while 200 over 10 gives 20 and so 0.
            get
            {
                if (BPMCount == 0)
                {
                    return 0;
                }
                else
                {
                    if ((HandleTime / BPMCount) < 24)
                    {
                        return 0;
                    }
                    else
                    {
                        return (HandleTime / BPMCount) / 24;
                    }
                }
            }
        }
        private decimal _TimeoutCount;
        /// <summary>
        /// 超时数
        /// </summary>
        public decimal TimeoutCount
        {
            get { return this._TimeoutCount; }
            set { this._TimeoutCount = value; }
        }
        /// <summary>
        /// 超时率
        /// </summary>
        public decimal TimeoutRate
        {
            // A fraction of TimeoutCount over BPMCount, returned as 0 when BPMCount is 0 so no
            // division by zero occurs; 3 over 12 gives 0.25.
            get
            {
                if (BPMCount == 0)
                {
                    return 0;
                }
                else
                {
                    return TimeoutCount / BPMCount;
                }
            }
        }
        /// <summary>
        /// 按时办理率
        /// </summary>
        public decimal TimelyRate
        {
            // Derived from TimeoutRate, so it reports 1 when BPMCount is 0.
            get { return 1 - TimeoutRate; }
        }
        /// <summary>
        /// Unlike TimelyRate and TimeoutRate, the N properties are stored values on the 0–100 scale
        /// computed by the cube query, not derived from the counts here.
        /// </summary>
        private decimal _TimelyRateN;
        /// <summary>
        /// 按时办理率
        /// </summary>
        public decimal TimelyRateN
        {
            get { return this._TimelyRateN; }
            set { this._TimelyRateN = value; }
        }
        private decimal _TimeoutRateN;
        /// <summary>
        /// 超时率
        /// </summary>
        public decimal TimeoutRateN
        {
            get { return this._TimeoutRateN; }
            set { this._TimeoutRateN = value; }
        }
    }
}
