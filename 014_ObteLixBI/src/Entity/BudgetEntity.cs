/*
 * Holds budget control figures for one indicator, pairing actual execution amounts with declared
 * budget amounts for three periods, with IndexType naming the indicator.
 */
using COSystemLib.Base;

namespace ObteLix.BI.Entity
{
    /// <summary>
    /// 政府预决算 预决算控制指标
    /// </summary>
    public class BudgetEntity : NSEntityBase
    {
        /// <summary>
        /// C_ and P_ fields carry current-year and previous-year figures as their comments state,
        /// while T_ fields carry the figure without a year qualifier.
        /// </summary>
        private decimal _T_RealAmount;
        /// <summary>
        /// 实际执行数（实际数据）
        /// </summary>
        public decimal T_RealAmount
        {
            get { return this._T_RealAmount; }
            set { this._T_RealAmount = value; }
        }
        private decimal _C_RealAmount;
        /// <summary>
        /// 当年实际执行数（实际数据）
        /// </summary>
        public decimal C_RealAmount
        {
            get { return this._C_RealAmount; }
            set { this._C_RealAmount = value; }
        }
        private decimal _P_RealAmount;
        /// <summary>
        /// 上年实际执行数（实际数据）
        /// </summary>
        public decimal P_RealAmount
        {
            get { return this._P_RealAmount; }
            set { this._P_RealAmount = value; }
        }
        /// <summary>
        /// PreAmount fields are declared budget figures, to be set against the RealAmount execution
        /// figures of the same period.
        /// </summary>
        private decimal _T_PreAmount;
        /// <summary>
        /// 预算申报数（实际数据）
        /// </summary>
        public decimal T_PreAmount
        {
            get { return this._T_PreAmount; }
            set { this._T_PreAmount = value; }
        }
        private decimal _C_PreAmount;
        /// <summary>
        /// 当年预算申报数（实际数据）
        /// </summary>
        public decimal C_PreAmount
        {
            get { return this._C_PreAmount; }
            set { this._C_PreAmount = value; }
        }
        private decimal _P_PreAmount;
        /// <summary>
        /// 上年预算申报数（实际数据）
        /// </summary>
        public decimal P_PreAmount
        {
            get { return this._P_PreAmount; }
            set { this._P_PreAmount = value; }
        }
        private string _IndexType;
        /// <summary>
        /// 指标
        /// </summary>
        public string IndexType
        {
            get { return this._IndexType; }
            set { this._IndexType = value; }
        }
    }
}
