/*
 * Serializable data holder for a count time, a season and paired supply and growth figures, plus
 * audit fields. It has no loading method, so callers set each property themselves. Numbers start
 * at 0 and the three dates start at the construction time.
 */
using System;

namespace Zalbevo.Model
{
    /// <summary>
    /// 省统计局 房价指数统计
    /// </summary>
    [System.Serializable]
    public class MPPExponentInfo
    {
        /// <summary>
        /// The empty constructor lets serializers and object initializers create instances; field
        /// initializers run before its body and set the defaults below.
        /// </summary>
        public MPPExponentInfo()
        { }
        private int _id = 0;
        public int ID
        {
            get { return _id; }
            set { _id = value; }
        }
        /// <summary>
        /// 统计时间
        /// </summary>
        private DateTime _counttime = DateTime.Now;
        /// <summary>
        /// CountTime defaults to DateTime.Now at construction, so an instance that is never
        /// assigned carries its creation moment.
        /// </summary>
        public DateTime CountTime
        {
            get { return _counttime; }
            set { _counttime = value; }
        }
        /// <summary>
        /// 季度
        /// </summary>
        private int _season = 0;
        public int Season
        {
            get { return _season; }
            set { _season = value; }
        }
        /// <summary>
        /// 下面的是等级别统计
        /// 当月_供应量
        /// </summary>
        private decimal _supplym0 = 0;
        /// <summary>
        /// The figures are decimal, which holds base-ten values exactly, so an entry such as 0.1 is
        /// stored without binary rounding.
        /// </summary>
        public decimal SupplyM0
        {
            get { return _supplym0; }
            set { _supplym0 = value; }
        }
        /// <summary>
        /// 当月_成交量
        /// </summary>
        private decimal _growthm0 = 0;
        public decimal GrowthM0
        {
            get { return _growthm0; }
            set { _growthm0 = value; }
        }
        /// <summary>
        /// 全年_供应量
        /// </summary>
        private decimal _supplym1 = 0;
        public decimal SupplyM1
        {
            get { return _supplym1; }
            set { _supplym1 = value; }
        }
        /// <summary>
        /// 全年_成交量
        /// </summary>
        private decimal _growthm1 = 0;
        public decimal GrowthM1
        {
            get { return _growthm1; }
            set { _growthm1 = value; }
        }
        /// <summary>
        /// 季度_供应量
        /// </summary>
        private decimal _supplym2 = 0;
        public decimal SupplyM2
        {
            get { return _supplym2; }
            set { _supplym2 = value; }
        }
        /// <summary>
        /// 季度_成交量
        /// </summary>
        private decimal _growthm2 = 0;
        public decimal GrowthM2
        {
            get { return _growthm2; }
            set { _growthm2 = value; }
        }

        #region 记录信息
        /// <summary>
        /// The audit user IDs are non-nullable longs starting at 0, and both audit dates start at
        /// the construction time, so an instance left unset appears created and updated at that
        /// moment.
        /// </summary>
        private long _createuserid = 0;
        public long CreateUserID
        {
            get { return _createuserid; }
            set { _createuserid = value; }
        }
        private DateTime _createdate = DateTime.Now;
        public DateTime CreateDate
        {
            get { return _createdate; }
            set { _createdate = value; }
        }
        private long _updateuserid = 0;
        public long UpdateUserID
        {
            get { return _updateuserid; }
            set { _updateuserid = value; }
        }
        private DateTime _updatedate = DateTime.Now;
        public DateTime UpdateDate
        {
            get { return _updatedate; }
            set { _updatedate = value; }
        }
        #endregion
    }
}
