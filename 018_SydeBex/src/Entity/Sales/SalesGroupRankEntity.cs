/*
 * Holds one ranking row for a sales group: a title, the project it belongs to, a sales count and a
 * total amount.
 */
using COSystemLib.Base;

namespace SydeBex.Entity.Sales
{
    public class SalesGroupRankEntity : NSEntityBase
    {
        private string _title;
        private long _precinctid;
        private string _precinctname;
        private int _count;
        /// <summary>
        /// The backing field is _totalamount but the public property is Amount. It is a double,
        /// unlike SalesBriefingEntity's int amount.
        /// </summary>
        private double _totalamount;

        /// <summary>
        /// 名称
        /// </summary>
        public string Title { get { return _title; } set { _title = value; } }
        /// <summary>
        /// 项目ID
        /// </summary>
        public long PrecinctID { get { return _precinctid; } set { _precinctid = value; } }
        /// <summary>
        /// 项目名称
        /// </summary>
        public string PrecinctName { get { return _precinctname; } set { _precinctname = value; } }
        /// <summary>
        /// 销售数量
        /// </summary>
        public int Count { get { return _count; } set { _count = value; } }
        /// <summary>
        /// 回款总额
        /// </summary>
        public double Amount { get { return _totalamount; } set { _totalamount = value; } }
    }
}
