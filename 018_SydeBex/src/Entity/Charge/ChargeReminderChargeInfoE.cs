/*
 * Carries one charge line of a reminder letter: the house, the charge item, the period and due
 * date as strings, and the outstanding amount as a decimal.
 */
using System.Web;



namespace SydeBex.Entity.Charge
{
    public class ChargeReminderChargeInfoE
    {


        public long ChargeReminderLetterID { get; set; }


        public int ViewMode { get; set; }


        public long HouseID { get; set; }


        public string HouseName { get; set; }


        public string ChargeItemName { get; set; }


        public string CaleStartDate { get; set; }


        public string CaleEndDate { get; set; }


        public string ShouldChargeDate { get; set; }


        public decimal LackChargeSum { get; set; }


    }
}
