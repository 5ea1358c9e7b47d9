/*
 * Holds one row of a charge plan report for a precinct and area, with yearly totals, plan figures,
 * actual figures, what is left and a completion rate. It computes nothing, so every sum and rate
 * is stored exactly as assigned, and whoever fills it decides whether a rate is a fraction or a
 * percent.
 */
using System.Web;


namespace SydeBex.Entity.Charge
{
    public class ChargeReminderPlanModel
    {

        public string PrecinctShortName { get; set; }


        /// <summary>
        /// A string here, unlike the long HouseID in ChargeReminderChargeInfoE.
        /// </summary>
        public string HouseID { get; set; }


        public string PaidMonth { get; set; }


        public string BeginDate { get; set; }


        public string EndDate { get; set; }


        public string ChargeList { get; set; }


        public int FeeType { get; set; }


        public string FeeTypeName { get; set; }


        public long ID { get; set; }


        public long PrecinctID { get; set; }


        public string PrecinctName { get; set; }


        public long AreaID { get; set; }


        public string AreaName { get; set; }


        /// <summary>
        /// An int, and YearActualChargeSum is a string, while the other sums are decimals, so only
        /// the decimal fields can hold fractional amounts directly.
        /// </summary>
        public int YearChargeSum { get; set; }


        public decimal YearDiscountSum { get; set; }


        public string YearActualChargeSum { get; set; }


        public decimal YearPlanChargeRate { get; set; }


        public decimal YearActualChargeRate { get; set; }


        public decimal YearChargePaid { get; set; }


        public decimal PlanChargeRate { get; set; }


        public int PlanChargeNum { get; set; }


        public decimal PlanChargeSum { get; set; }


        public int ActualChargeNum { get; set; }


        public decimal ActualChargeSum { get; set; }


        public decimal ActualChargeRate { get; set; }


        public int LeftChargeNum { get; set; }


        public decimal LeftChargeSum { get; set; }


        public decimal ShortOfPlan { get; set; }


        public decimal CompleteRate { get; set; }

    }
}
