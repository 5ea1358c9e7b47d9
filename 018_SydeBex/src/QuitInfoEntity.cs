/*
 * Holds one quit record; the contract ID, the dates and the amount are all strings.
 */
namespace SydeBex
{
    public class QuitInfoEntity
    {
        public string QuitDate;
        public string ContractID;
        public string CustomerName;
        public string ContractDate;
        public string HouseName;
        public string ActualChargeSum;
        public string DraftPerson;
        public string IsSubmitCheck;
    }
}
