/*
 * Holds three pairs of decimal figures as plain get/set properties over private fields. Each pair
 * is a quantity (Amount, Amount2, Amount3) with a money total (TotalMoney, TotalMoney2,
 * TotalMoney3). Nothing here computes, links or checks the pairs. Every value starts at 0 and
 * keeps whatever the caller writes, so a total is not derived from its quantity.
 */
namespace SydeBex.Entity.StoreHouseE
{
    public class FixInAssetCount
    {
        private decimal _Amount2;
        public decimal Amount2
        {
            get { return _Amount2; }
            set { _Amount2 = value; }
        }
        private decimal _TotalMoney2;
        public decimal TotalMoney2
        {
            get { return _TotalMoney2; }
            set { _TotalMoney2 = value; }
        }

        private decimal _Amount3;
        public decimal Amount3
        {
            get { return _Amount3; }
            set { _Amount3 = value; }
        }
        private decimal _TotalMoney3;
        public decimal TotalMoney3
        {
            get { return _TotalMoney3; }
            set { _TotalMoney3 = value; }
        }

        private decimal _Amount;
        public decimal Amount
        {
            get { return _Amount; }
            set { _Amount = value; }
        }
        private decimal _TotalMoney;
        public decimal TotalMoney
        {
            get { return _TotalMoney; }
            set { _TotalMoney = value; }
        }

    }
}
