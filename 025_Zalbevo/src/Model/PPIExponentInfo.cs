/*
 * Holds one price index data point: a count date, an integer Season value and two decimal
 * readings, ThisMonth and Accumulative, plus the users and times of creation and last update.
 */
using System;

namespace Zalbevo.Model
{
    /// <summary>
    /// Serializable lets the type pass through serializers that check for the attribute. Every
    /// field is an int, long, decimal or DateTime.
    /// </summary>
    [Serializable]
    public class PPIExponentInfo
    {
        #region Model
        private int _id = 0;
        /// <summary>
        /// The date defaults to DateTime.Now at construction, so an unset CountTime cannot be told
        /// apart from a real one by its value alone.
        /// </summary>
        private DateTime _counttime = DateTime.Now;
        private int _season = 0;
        /// <summary>
        /// ThisMonth and Accumulative default to 0 and are decimal, which keeps exact decimal
        /// digits such as 101.3.
        /// </summary>
        private decimal _thismonth = 0;
        private decimal _accumulative = 0;
        /// <summary>
        /// Creator and updater IDs are long, as in PMIExponentInfo, while the record's own ID is
        /// int.
        /// </summary>
        private long _createuserid = 0;
        private DateTime _createdate = DateTime.Now;
        private long _updateuserid = 0;
        private DateTime _updatedate = DateTime.Now;
        public int ID
        {
            set { _id = value; }
            get { return _id; }
        }
        /// <summary>
        /// 统计时间
        /// </summary>
        public DateTime CountTime
        {
            set { _counttime = value; }
            get { return _counttime; }
        }
        /// <summary>
        /// 统计数
        /// </summary>
        public int Season
        {
            set { _season = value; }
            get { return _season; }
        }
        /// <summary>
        /// 当月指数
        /// </summary>
        public decimal ThisMonth
        {
            set { _thismonth = value; }
            get { return _thismonth; }
        }
        /// <summary>
        /// 同比累计指数
        /// </summary>
        public decimal Accumulative
        {
            set { _accumulative = value; }
            get { return _accumulative; }
        }
        /// <summary>
        /// 创建人ID
        /// </summary>
        public long CreateUserID
        {
            set { _createuserid = value; }
            get { return _createuserid; }
        }
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreateDate
        {
            set { _createdate = value; }
            get { return _createdate; }
        }
        /// <summary>
        /// 更新人
        /// </summary>
        public long UpdateUserID
        {
            set { _updateuserid = value; }
            get { return _updateuserid; }
        }
        /// <summary>
        /// 更新时间
        /// </summary>
        public DateTime UpdateDate
        {
            set { _updatedate = value; }
            get { return _updatedate; }
        }
        #endregion
    }
}
