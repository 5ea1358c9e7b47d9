/*
 * Holds per-house counts for four categories (Equip, Park, Empty, Fit) and derives a percentage
 * for each, computed as the bug count over the completed count. The private fields are plain
 * storage behind the properties. The four rate getters read those properties on every access, so a
 * rate always reflects the counts currently set and nothing is cached. Each rate is 0 when its
 * completed count is 0.
 */
using System;

namespace SydeBex.Entity.Report
{
    /// <summary>
    /// 检修合格率类
    /// </summary>
    public class BugRateE
    {
        #region 扩展
        //派工合格率计算
        public double EquipBugRate
        {
            get
            {
                // A zero denominator returns 0 instead of dividing, because double division by
                // zero would give Infinity or NaN rather than throw.
                if (this.EquipCompCount == 0)
                {
                    return 0;
                }
                else
                {
                    // Multiplying by 100.0 turns the int count into a double before the division,
                    // so integer division cannot truncate the result and the product cannot
                    // overflow int. For example, 3 bugs over 7 completed gives 300.0 / 7 =
                    // 42.857…, which rounds to 42.86. Math.Round with two digits uses
                    // round-half-to-even at exact midpoints.
                    return global::System.Math.Round(this.EquipBugCount * 100.0 / this.EquipCompCount, 2);
                }
            }
        }

        //车位派工合格率计算
        public double ParkBugRate
        {
            get
            {
                if (this.ParkCompCount == 0)
                {
                    return 0;
                }
                else
                {
                    // Uses the same formula as EquipBugRate on the Park counts: 1 over 3 gives
                    // 33.33.
                    return global::System.Math.Round(this.ParkBugCount * 100.0 / this.ParkCompCount, 2);
                }
            }
        }

        //空置房派工合格率计算
        public double EmptyBugRate
        {
            get
            {
                if (this.EmptyCompCount == 0)
                {
                    return 0;
                }
                else
                {
                    // Empty counts follow the same rule; when EmptyCompCount is 0, this line is
                    // never reached.
                    return global::System.Math.Round(this.EmptyBugCount * 100.0 / this.EmptyCompCount, 2);
                }
            }
        }

        //		外立面派工合格率计算
        public double FitBugRate
        {
            get
            {
                if (this.FitCompCount == 0)
                {
                    return 0;
                }
                else
                {
                    // Fit uses the same calculation; because the rate is rounded to two places, 2
                    // over 9 gives 22.22.
                    return global::System.Math.Round(this.FitBugCount * 100.0 / this.FitCompCount, 2);
                }
            }
        }


        #endregion

        #region 变量
        private string _HouseName;
        private int _EquipCompCount;
        private int _EquipBugCount;
        private int _ParkCompCount;
        private int _ParkBugCount;
        private int _EmptyCompCount;
        private int _EmptyBugCount;
        private int _FitCompCount;
        private int _FitBugCount;
        #endregion
        #region 属性
        public string HouseName
        {
            get { return _HouseName; }
            set { _HouseName = value; }
        }
        public int EquipCompCount
        {
            get { return _EquipCompCount; }
            set { _EquipCompCount = value; }
        }
        public int EquipBugCount
        {
            get { return _EquipBugCount; }
            set { _EquipBugCount = value; }
        }
        public int ParkCompCount
        {
            get { return _ParkCompCount; }
            set { _ParkCompCount = value; }
        }
        public int ParkBugCount
        {
            get { return _ParkBugCount; }
            set { _ParkBugCount = value; }
        }
        public int EmptyCompCount
        {
            get { return _EmptyCompCount; }
            set { _EmptyCompCount = value; }
        }
        public int EmptyBugCount
        {
            get { return _EmptyBugCount; }
            set { _EmptyBugCount = value; }
        }
        public int FitCompCount
        {
            get { return _FitCompCount; }
            set { _FitCompCount = value; }
        }
        public int FitBugCount
        {
            get { return _FitBugCount; }
            set { _FitBugCount = value; }
        }
        #endregion
    }
}
