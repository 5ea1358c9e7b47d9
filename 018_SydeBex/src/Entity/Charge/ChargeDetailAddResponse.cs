/*
 * Returns the ID of a charge detail as one string get/set property, which stays null until a value
 * is assigned.
 */
namespace SydeBex.Entity.Charge
{
    public class ChargeDetailAddResponse
    {
        /// <summary>
        /// 账单详情ID
        /// </summary>
        private string _chargeDetailID;

        public string ChargeDetailID
        {
            get { return _chargeDetailID; }
            set { _chargeDetailID = value; }
        }
       
    }
}
