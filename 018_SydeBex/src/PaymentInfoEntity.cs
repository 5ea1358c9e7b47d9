/*
 * Holds one payment row; the paid amount and the date are kept as strings.
 */
namespace SydeBex
{
    public class PaymentInfoEntity
    {
        public string PrecinctName;
        public string CustomerName;
        public string HouseName;
        public string SquareTypeName;
        public string BankAccountName;
        public string ChargePaid;
        public string RealDoDate;
    }
}
