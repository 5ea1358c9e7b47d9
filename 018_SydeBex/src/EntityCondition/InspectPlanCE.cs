/*
 * Holds a PlanDate, a HouseID and a Condition string as plain settable properties.
 */
namespace SydeBex.EntityCondition
{
    public class InspectPlanCE
    {
        /// <summary>
        /// PlanDate is a non-nullable DateTime, so an unset value reads DateTime.MinValue, not
        /// null.
        /// </summary>
        private System.DateTime _planDate;
        public System.DateTime PlanDate
        {
            get { return this._planDate; }
            set { this._planDate = value; }
        }

        private long _houseID;
        public long HouseID
        {
            get { return this._houseID; }
            set { this._houseID = value; }
        }

        /// <summary>
        /// Condition is kept as raw text with no checks.
        /// </summary>
        private string _condition;
        public string Condition
        {
            get { return this._condition; }
            set { this._condition = value; }
        }

    }
}
