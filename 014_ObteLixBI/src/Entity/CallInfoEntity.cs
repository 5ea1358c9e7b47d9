/*
 * Holds one row of call figures for a date and place: call counts, a satisfaction rate, an average
 * call length, and a province name with latitude, longitude and a boundary string. Every value is
 * stored as given except CallDuration, whose getter converts the raw figure held in _callDuration.
 * TotalNum is also stored as given; nothing here adds CallInNum and CallOutNum.
 */
using COSystemLib.Base;
using System;

namespace ObteLix.BI.Entity
{
    public class CallInfoEntity : NSEntityBase
    {
        /// <summary>
        /// 统计日期
        /// </summary>
        private DateTime summaryDate;

        public DateTime SummaryDate
        {
            get { return summaryDate; }
            set { summaryDate = value; }
        }
        /// <summary>
        /// 年份
        /// </summary>
        private DateTime year;

        public DateTime Year
        {
            get { return year; }
            set { year = value; }
        }
        /// <summary>
        /// 呼入数
        /// </summary>
        private int callInNum;

        public int CallInNum
        {
            get { return callInNum; }
            set { callInNum = value; }
        }
        /// <summary>
        /// 呼出数
        /// </summary>
        private int callOutNum;

        public int CallOutNum
        {
            get { return callOutNum; }
            set { callOutNum = value; }
        }
        /// <summary>
        /// 呼入总数（呼入数+呼出数）
        /// </summary>
        private int totalNum;

        public int TotalNum
        {
            get { return totalNum; }
            set { totalNum = value; }
        }
        /// <summary>
        /// 满意率
        /// </summary>
        private decimal satisfyRate;

        public decimal SatisfyRate
        {
            get { return satisfyRate; }
            set { satisfyRate = value; }
        }
        /// <summary>
        /// 平均通话时长（通话总时长/（呼入次数+呼出次数））
        /// </summary>
        public int CallDuration
        {
            get {
                // Integer division by 60 truncates before one is added, so a raw 150 reads as 150
                // / 60 = 2, plus 1 = 3, and a raw 0 reads as 1. The 1 branch is reached only for a
                // raw value of -60 or below.
                return _callDuration / 60 < 0 ? 1 : _callDuration / 60 + 1;
            }
            set {
                // The raw figure is stored unchanged, so reading the property back does not return
                // what was set. Copying one object's CallDuration into another's applies the
                // conversion twice: 150 reads as 3, and 3 then reads as 1.
                _callDuration = value;
            }
        }
        /// <summary>
        /// 排队放弃率
        /// </summary>
        private int queuingAbandonmentRate;

        public int QueuingAbandonmentRate
        {
            get { return queuingAbandonmentRate; }
            set { queuingAbandonmentRate = value; }
        }
        /// <summary>
        /// 省份名称
        /// </summary>
        private string provinceName;

        public string ProvinceName
        {
            get { return provinceName; }
            set { provinceName = value; }
        }
        /// <summary>
        /// 纬度
        /// </summary>
        private decimal lat;

        public decimal Lat
        {
            get { return lat; }
            set { lat = value; }
        }
        /// <summary>
        /// 经度
        /// </summary>
        private decimal lng;

        public decimal Lng
        {
            get { return lng; }
            set { lng = value; }
        }
        /// <summary>
        /// 来电数量
        /// </summary>
        private int callDetailCount;

        public int CallDetailCount
        {
            get { return callDetailCount; }
            set { callDetailCount = value; }
        }
        /// <summary>
        /// 总数
        /// </summary>
        private int totalCount;

        public int TotalCount
        {
            get { return totalCount; }
            set { totalCount = value; }
        }
        /// <summary>
        /// 边界
        /// </summary>
        private string boundary;

        public string Boundary
        {
            get { return boundary; }
            set { boundary = value; }
        }

        /// <summary>
        /// Raw value behind CallDuration. It is public, so callers can read or set the unconverted
        /// number directly; it defaults to 0.
        /// </summary>
        public int _callDuration = 0;
    }
}
