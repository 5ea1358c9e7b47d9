/*
 * Holds one index data point: a count date, an integer Season value and two decimal index values,
 * plus who created and last updated it.
 */
using System;

namespace Zalbevo.Model
{
    /// <summary>
    /// Serializable lets instances pass through .NET serializers that require the attribute, such
    /// as BinaryFormatter.
    /// </summary>
    [Serializable]
    public class PMIExponentInfo
    {
        #region Model
        private int _id = 0;
        /// <summary>
        /// CountTime defaults to the creation moment, so an object whose date was never set still
        /// carries a real-looking date.
        /// </summary>
        private DateTime _counttime = DateTime.Now;
        private int _season = 0;
        /// <summary>
        /// The index values are decimal, so a reading like 50.2 is stored exactly rather than as a
        /// binary floating-point approximation.
        /// </summary>
        private decimal _manufacturing = 0;
        private decimal _chain = 0;
        /// <summary>
        /// User IDs are long while ID is int, so assigning a user ID to an int needs an explicit
        /// cast.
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
        /// 统计日期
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
        /// 制造业指数
        /// </summary>
        public decimal Manufacturing
        {
            set { _manufacturing = value; }
            get { return _manufacturing; }
        }
        /// <summary>
        /// 采购经理人指数
        /// </summary>
        public decimal Chain
        {
            set { _chain = value; }
            get { return _chain; }
        }
        /// <summary>
        /// 创建人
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
