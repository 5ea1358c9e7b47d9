/*
 * Two one-field holders: a request carrying a precinct short name and a response carrying
 * charge-rule text. Each property wraps its private field unchanged.
 */
namespace SydeBex.Entity.Charge
{
    /// <summary>
    /// 月缴费标准入参
    /// </summary>
    public class ParkingChargeRuleRequestEntity
    {
        string shortName;
        /// <summary>
        /// 小区简称
        /// </summary>
        public string PrecinctShortName {
            // Backed by shortName even though the property is PrecinctShortName.
            get { return shortName; }
            set { shortName = value; }
        }
    }


    /// <summary>
    /// 月缴费标准实体出参
    /// </summary>
    public class ParkingChargeRuleEntity
    {
        string chargeRule;
        /// <summary>
        /// 收费标准
        /// </summary>
        public string ChargeRule
        {
            get { return chargeRule; }
            set { chargeRule = value; }
        }
    }
}
