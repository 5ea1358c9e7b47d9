/*
 * Holds per-house planned and completed counts for the same four categories. Each completion rate
 * is derived as completed over planned, given as a percentage rounded to two decimals. The rate
 * getters compute from the current property values on every read, and a category with zero planned
 * items reports 0. The setters write straight to the private fields with no validation, so a
 * completed count above the planned count yields a rate above 100.
 */
using System;

namespace SydeBex.Entity.Report
{
    /// <summary>
    /// 巡检完成率类
    /// </summary>
    public class InspectRateE
    {
        #region 计算属性
        //派工计划完成率计算
        public double EquipCompRate
        {
            get
            {
                // Guards the division: with no planned items the rate is 0 rather than Infinity or
                // NaN.
                if (this.EquipPlanCount == 0)
                {
                    return 0;
                }
                else
                {
                    // Completed times 100.0 is computed in double before dividing. For example, 45
                    // completed of 60 planned gives 4500.0 / 60 = 75.0, and 2 of 3 gives 66.666…,
                    // which rounds to 66.67.
                    return global::System.Math.Round(this.EquipCompCount * 100.0 / this.EquipPlanCount, 2);
                }
            }
        }

        //车位计划完成率计算
        public double ParkCompRate
        {
            get
            {
                if (this.ParkPlanCount == 0)
                {
                    return 0;
                }
                else
                {
                    // Park uses the same completed-over-planned formula: 5 of 8 gives 62.5.
                    return global::System.Math.Round(this.ParkCompCount * 100.0 / this.ParkPlanCount, 2);
                }
            }
        }

        //空置房计划完成率计算
        public double EmptyCompRate
        {
            get
            {
                if (this.EmptyPlanCount == 0)
                {
                    return 0;
                }
                else
                {
                    // Empty works the same way. A midpoint such as 0.125 (1 of 800) rounds to
                    // 0.12, because Math.Round defaults to round-half-to-even.
                    return global::System.Math.Round(this.EmptyCompCount * 100.0 / this.EmptyPlanCount, 2);
                }
            }
        }

        //外立面计划完成率计算
        public double FitCompRate
        {
            get
            {
                if (this.FitPlanCount == 0)
                {
                    return 0;
                }
                else
                {
                    // Fit likewise reads FitCompCount and FitPlanCount when called, so setting
                    // either one changes the next result.
                    return global::System.Math.Round(this.FitCompCount * 100.0 / this.FitPlanCount, 2);
                }
            }
        }


        #endregion

        #region 变量定义
        private string _HouseName;
        private int _EquipPlanCount;
        private int _EquipCompCount;
        private int _ParkPlanCount;
        private int _ParkCompCount;
        private int _EmptyPlanCount;
        private int _EmptyCompCount;
        private int _FitPlanCount;
        private int _FitCompCount;
        #endregion
        #region 属性

        /// <summary>
        /// 小区名字
        /// </summary>
        public string HouseName
        {
            get { return _HouseName; }
            set { _HouseName = value; }
        }

        /// <summary>
        /// 派工
        /// </summary>
        public int EquipPlanCount
        {
            get { return _EquipPlanCount; }
            set { _EquipPlanCount = value; }
        }
        public int EquipCompCount
        {
            get { return _EquipCompCount; }
            set { _EquipCompCount = value; }
        }

        /// <summary>
        /// 车库
        /// </summary>
        public int ParkPlanCount
        {
            get { return _ParkPlanCount; }
            set { _ParkPlanCount = value; }
        }
        public int ParkCompCount
        {
            get { return _ParkCompCount; }
            set { _ParkCompCount = value; }
        }

        /// <summary>
        /// 空置房
        /// </summary>
        public int EmptyPlanCount
        {
            get { return _EmptyPlanCount; }
            set { _EmptyPlanCount = value; }
        }
        public int EmptyCompCount
        {
            get { return _EmptyCompCount; }
            set { _EmptyCompCount = value; }
        }

        /// <summary>
        /// 外立面
        /// </summary>
        public int FitPlanCount
        {
            get { return _FitPlanCount; }
            set { _FitPlanCount = value; }
        }
        public int FitCompCount
        {
            get { return _FitCompCount; }
            set { _FitCompCount = value; }
        }
        #endregion
    }
}
