using System;
using System.Collections.Generic;
using System.Linq;

namespace WyglClass.Charge
{
    /// <summary>
    /// One invoice to issue when an order's charges are split (ChargeDao.AppPrintBillNo): the
    /// charges with the same tax rate, customer, house, precinct and tax number go on one invoice.
    /// </summary>
    public class BillCondition
    {
        private readonly List<KeyValuePair<string, string>> charges = new List<KeyValuePair<string, string>>();

        public BillCondition(decimal TaxRate, long CustomerID, string CustomerName, long HouseID, string PrecinctShortName, string TaxNo)
        {
            this.TaxRate = TaxRate;
            this.CustomerID = CustomerID;
            this.CustomerName = CustomerName ?? "";
            this.HouseID = HouseID;
            this.PrecinctShortName = PrecinctShortName ?? "";
            this.TaxNo = TaxNo ?? "";
            ChargePreIDs = "";
        }

        public decimal TaxRate { get; private set; }

        public long CustomerID { get; private set; }

        public string CustomerName { get; private set; }

        public long HouseID { get; private set; }

        public string PrecinctShortName { get; private set; }

        public string TaxNo { get; private set; }

        /// <summary>The charge payment IDs of the invoice, comma-separated, in the order of their charge periods.</summary>
        public string ChargePaymentIDs
        {
            get
            {
                return string.Join(",", charges.OrderBy(c => c.Value, StringComparer.Ordinal).Select(c => c.Key).ToArray());
            }
        }

        /// <summary>The prepayment IDs of the invoice (the order's charge rows carry none).</summary>
        public string ChargePreIDs { get; private set; }

        /// <summary>Adds a charge payment (ID and the start of its charge period) to the invoice.</summary>
        public void AddChargeID(string ChargePaymentID, string CalcStartDate)
        {
            if (!string.IsNullOrEmpty(ChargePaymentID))
            {
                charges.Add(new KeyValuePair<string, string>(ChargePaymentID, CalcStartDate ?? ""));
            }
        }

        /// <summary>Whether the other charge group goes on the same invoice (same rate, customer, house, precinct and tax number).</summary>
        public bool IsEquals(BillCondition other)
        {
            return other != null
                && TaxRate == other.TaxRate
                && CustomerID == other.CustomerID
                && CustomerName == other.CustomerName
                && HouseID == other.HouseID
                && PrecinctShortName == other.PrecinctShortName
                && TaxNo == other.TaxNo;
        }
    }
}
