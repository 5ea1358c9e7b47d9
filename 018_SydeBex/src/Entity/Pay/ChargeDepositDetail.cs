/*
 * Holds one deposit entry for a house, customer and charge item, with its balance, remark and sub
 * trade number.
 */
using System;

namespace SydeBex.Entity.Pay
{
    public class ChargeDepositDetail
    {
        public long HouseID { get; set; }
        public long CustomerID { get; set; }
        public long ChargeID { get; set; }
        public Decimal Balance { get; set; }
        public String Remark { get; set; }
        public string SubOutTradeNo { get; set; }
    }
}
