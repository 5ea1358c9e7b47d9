/*
 * Holds per-house customer and public repair counts with their completed counts, and derives two
 * percentages, completed over total, rounded to two decimals. Both getters read the current
 * property values on each call and return 0 when the matching total is 0.
 */
using System;

namespace SydeBex.Entity.Report
{
    /// <summary>
    /// 维修完成率类
    /// </summary>
    public class RepaiRateE
    {
        #region 计算属性
        //客户报修工单合格率计算
        public double CustomerCompRate
        {
            get
            {
                // Zero customer repairs yields 0 instead of a double division that would give
                // Infinity or NaN.
                if (this.CustomerRepairCount == 0)
                {
                    return 0;
                }
                else
                {
                    // The 100.0 factor forces double arithmetic. For example, 19 completed of 24
                    // gives 1900.0 / 24 = 79.1666…, which rounds to 79.17.
                    return global::System.Math.Round(this.CustomerCompCount * 100.0 / this.CustomerRepairCount, 2);
                }
            }
        }

        //公共报修工单合格率计算
        public double PublicCompRate
        {
            get
            {
                if (this.PublicRepaiCount == 0)
                {
                    return 0;
                }
                else
                {
                    // The public rate divides PublicCompCount by PublicRepaiCount the same way: 7
                    // of 7 gives 100.
                    return global::System.Math.Round(this.PublicCompCount * 100.0 / this.PublicRepaiCount, 2);
                }
            }
        }


        #endregion

        #region 变量定义
        private string _HouseName;
        private int _CustomerRepairCount;
        private int _CustomerCompCount;
        private int _PublicRepaiCount;
        private int _PublicCompCount;
        #endregion
        #region 属性
        public string HouseName
        {
            get { return _HouseName; }
            set { _HouseName = value; }
        }

        /// <summary>
        /// 客户报修
        /// </summary>
        public int CustomerRepairCount
        {
            get { return _CustomerRepairCount; }
            set { _CustomerRepairCount = value; }
        }
        public int CustomerCompCount
        {
            get { return _CustomerCompCount; }
            set { _CustomerCompCount = value; }
        }

        /// <summary>
        /// 公共报修
        /// </summary>
        public int PublicRepaiCount
        {
            get { return _PublicRepaiCount; }
            set { _PublicRepaiCount = value; }
        }
        public int PublicCompCount
        {
            get { return _PublicCompCount; }
            set { _PublicCompCount = value; }
        }
        #endregion
    }
}
