/*
 * Holds one row of financial figures: income, outlay, surplus, and fee collection and arrears
 * rates. Each figure is kept as a boxed decimal in the inherited Value dictionary, and each
 * category name is kept in Label. The int type codes are plain properties, while their names go
 * through Label. ProfitFee is stored on its own rather than derived from the other amounts.
 */
namespace ObteLix.BI.NewBI.Entity
{
    /// <summary>
    /// Subclass of BaseEntity, so both dictionaries already exist when construction finishes and
    /// the setters can run at once.
    /// </summary>
    public class CWInfoEntity : BaseEntity
    {
        /// <summary>
        /// 收入金额
        /// </summary>
        public decimal IncomeFee
        {
            // The unboxing cast needs a boxed decimal under this key; a stored int or double
            // throws InvalidCastException, and an unset key throws KeyNotFoundException.
            get
            {
                return (decimal)Value["IncomeFee"];
            }
            set
            {
                Value["IncomeFee"] = value;
            }
        }

        /// <summary>
        /// 支出金额
        /// </summary>
        public decimal OutlayFee
        {
            get
            {
                return (decimal)Value["OutlayFee"];
            }
            set
            {
                Value["OutlayFee"] = value;
            }
        }

        /// <summary>
        /// 盈余金额
        /// </summary>
        public decimal ProfitFee
        {
            get
            {
                return (decimal)Value["ProfitFee"];
            }
            set
            {
                Value["ProfitFee"] = value;
            }
        }

        /// <summary>
        /// 物业费收缴率
        /// </summary>
        public decimal PropertyFeeRate
        {
            get
            {
                return (decimal)Value["PropertyFeeRate"];
            }
            set
            {
                Value["PropertyFeeRate"] = value;
            }
        }

        /// <summary>
        /// 上年度物业费收缴率
        /// </summary>
        public decimal PastYearPropertyFeeRate
        {
            get
            {
                // The previous-year rate is kept in Value as well, unlike BTInfoEntity, whose
                // previous figures are plain properties.
                return (decimal)Value["PastYearPropertyFeeRate"];
            }
            set
            {
                Value["PastYearPropertyFeeRate"] = value;
            }
        }

        /// <summary>
        /// 物业费应收欠费率
        /// </summary>
        public decimal ShouldChargeRate
        {
            get
            {
                return (decimal)Value["ShouldChargeRate"];
            }
            set
            {
                Value["ShouldChargeRate"] = value;
            }
        }

        /// <summary>
        /// 费用类型
        /// </summary>
        public int IncomeType { get; set; }

        /// <summary>
        /// Display name for IncomeType; the code and its name are set separately and nothing here
        /// keeps them matched.
        /// </summary>
        public string IncomeTypeName
        {
            get
            {
                return Label["IncomeTypeName"];
            }
            set
            {
                Label["IncomeTypeName"] = value;
            }
        }

        /// <summary>
        /// 行业类型
        /// </summary>
        public int BusinessSystemsType { get; set; }

        public string BusinessSystemsTypeName
        {
            get
            {
                return Label["BusinessSystemsTypeName"];
            }
            set
            {
                Label["BusinessSystemsTypeName"] = value;
            }
        }

        /// <summary>
        /// A Label-only name with no matching code property in this class.
        /// </summary>
        public string NotPropertyFeeTypeName
        {
            get
            {
                return Label["NotPropertyFeeTypeName"];
            }
            set
            {
                Label["NotPropertyFeeTypeName"] = value;
            }
        }

        public string OutlayFeeName
        {
            get
            {
                return Label["OutlayFeeName"];
            }
            set
            {
                Label["OutlayFeeName"] = value;
            }
        }
    }
}
