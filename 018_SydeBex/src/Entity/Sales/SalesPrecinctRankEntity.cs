/*
 * Holds one project's target and achieved figures for a ranking. Its completion percentage is
 * derived the same way as in SalesPaymentSumEntity.
 */
using System;
using COSystemLib.Base;

namespace SydeBex.Entity.Sales
{
    public class SalesPrecinctRankEntity : NSEntityBase
    {
        private long _precinctid;
        private string _precinctname;
        private double _goal;
        private double _complete;

        /// <summary>
        /// 项目ID
        /// </summary>
        public long PrecinctID { get { return _precinctid; } set { _precinctid = value; } }
        /// <summary>
        /// 项目名称
        /// </summary>
        public string PrecinctName { get { return _precinctname; } set { _precinctname = value; } }
        /// <summary>
        /// 目标
        /// </summary>
        public double Goal { get { return _goal; } set { _goal = value; } }
        /// <summary>
        /// 完成
        /// </summary>
        public double Complete { get { return _complete; } set { _complete = value; } }

        /// <summary>
        /// 完成率
        /// </summary>
        public double CompletionRate
        {
            get
            {
                // A zero goal yields 0 rather than a division result. Otherwise Complete*100/Goal
                // is rounded to two places using Math.Round's default round-half-to-even rule; for
                // example, 45 against 60 gives 75. A negative goal takes the normal division path.
                if (Goal == 0)
                    return 0;
                else
                    return Math.Round(Complete * 100 / Goal, 2);
            }
        }
    }
}
