/*
 * Returns counts for one precinct: a precinct ID and five int totals. The property names are
 * lowercase, and C# treats case as part of a name, so callers must match it exactly.
 */
using System;

namespace SydeBex.Entity.Charge
{
    public class QWAdditionRateRsp
    {
        /// <summary>
        /// 小区ID
        /// </summary>
        private Int64 _precinct;

        /// <summary>
        /// precinct is Int64 while every count is an int, so each count is limited to the int
        /// range.
        /// </summary>
        public Int64 precinct
        {
            get { return _precinct; }
            set { _precinct = value; }
        }


        /// <summary>
        /// 总户数
        /// </summary>
        private int _totalHouses;

        public int totalHouses
        {
            get { return _totalHouses; }
            set { _totalHouses = value; }
        }


        /// <summary>
        /// 车位数
        /// </summary>
        private int _totalCustomers;

        public int totalCustomers
        {
            get { return _totalCustomers; }
            set { _totalCustomers = value; }
        }


        /// <summary>
        /// 已售数量
        /// </summary>
        private int _forSale;

        /// <summary>
        /// forSale, unclaimed and claimed are independent numbers. Nothing here keeps them
        /// consistent with each other or with totalHouses.
        /// </summary>
        public int forSale
        {
            get { return _forSale; }
            set { _forSale = value; }
        }


        /// <summary>
        /// 未领取安装
        /// </summary>
        private int _unclaimed;

        public int unclaimed
        {
            get { return _unclaimed; }
            set { _unclaimed = value; }
        }


        /// <summary>
        /// 已领取安装
        /// </summary>
        private int _claimed;

        public int claimed
        {
            get { return _claimed; }
            set { _claimed = value; }
        }
    }
}
