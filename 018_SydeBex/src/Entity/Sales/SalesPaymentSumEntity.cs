/*
 * Holds a target and an achieved figure for one of two summary types, labelled sales and
 * collections. It derives both the label and a completion percentage from these values.
 */
using System;

namespace SydeBex.Entity.Sales
{
    public class SalesPaymentSumEntity : COSystemLib.Base.NSEntityBase
    {
        private int _typeid;
        private double _goal;
        private double _complete;

        /// <summary>
        /// 类型
        /// </summary>
        public int TypeID { get { return _typeid; } set { _typeid = value; } }
        /// <summary>
        /// 目标
        /// </summary>
        public double Goal { get { return _goal; } set { _goal = value; } }
        /// <summary>
        /// 完成
        /// </summary>
        public double Complete { get { return _complete; } set { _complete = value; } }

        /// <summary>
        /// 类型名称
        /// </summary>
        public string TypeName
        {
            get
            {
                switch (TypeID)
                {
                    case 1:
                        return "销售";
                    case 2:
                        return "回款";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// 完成率
        /// </summary>
        public double CompletionRate
        {
            get
            {
                // Returns 0 when Goal is 0 instead of dividing by zero. Otherwise it returns
                // Complete*100/Goal rounded to two places: Complete 37 with Goal 120 gives
                // 3700/120 = 30.833, so 30.83. Values above 100 are not capped, so 150 against 100
                // gives 150.
                if (Goal == 0)
                    return 0;
                else
                    return Math.Round(Complete * 100 / Goal, 2);
            }
        }
    }
}
