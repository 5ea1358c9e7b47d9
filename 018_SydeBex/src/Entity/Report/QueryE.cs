/*
 * Packs a house ID and a begin/end date pair for report queries. The only constructor assigns all
 * three values through the properties, so the DateTime.MinValue field initializers are replaced at
 * construction. No ordering between begin and end is enforced.
 */
using System;

namespace SydeBex.Entity.Report
{
    /// <summary>
    /// 查询类
    /// </summary>
    public class QueryE
    {
        #region 变量
        private int _HouseID;
        private DateTime _BeginDate = DateTime.MinValue;
        private DateTime _EndDate = DateTime.MinValue;
        #endregion
        #region 属性
        public int HouseID
        {
            get { return _HouseID; }
            set { _HouseID = value; }
        }
        public DateTime BeginDate
        {
            get { return _BeginDate; }
            set { _BeginDate = value; }
        }
        public DateTime EndDate
        {
            get { return _EndDate; }
            set { _EndDate = value; }
        }
        #endregion
        #region 初始化
        public QueryE(int houseid, DateTime begin, DateTime end)
        {
            this.HouseID = houseid;
            this.BeginDate = begin;
            this.EndDate = end;
        }
        #endregion
    }
}
