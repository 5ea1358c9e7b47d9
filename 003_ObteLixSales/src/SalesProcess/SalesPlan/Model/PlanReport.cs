/*
 * Holds one plan row for a listing: identifiers and dates are kept as strings, while the plan type
 * and status keep their own types.
 */
namespace ObteLix.Sales.SalesProcess.SalesPlan.Model
{
    public class PlanReport
    {
        public string ID { get; set; }

        public PlanType PlanType { get; set; }

        public string SalesGroup { get; set; }

        public string UserID { get; set; }

        public string UserName { get; set; }

        /// <summary>
        /// An integer status code, of the same type as PlanDay.Sta.
        /// </summary>
        public int Sta { get; set; }

        public string AudtiName { get; set; }

        public string PlanDate { get; set; }

        public string PrecinctID { get; set; }

        public string PrecinctName { get; set; }

        public string AddDate { get; set; }
    }
}
