namespace WyglClass.Charge
{
    /// <summary>
    /// A charge line gathered for issuing a bill: its customer and house, its tax data and the
    /// bill it goes on, as ChargeDao reads it from the charge rows.
    /// </summary>
    public class BillChargeItem
    {
        public string SKRUserName { get; set; }

        public string KPRUserName { get; set; }

        public string FHRUserName { get; set; }

        public int IsCanBill { get; set; }

        public decimal TaxRate { get; set; }

        public long CustomerID { get; set; }

        public string CustomerName { get; set; }

        public long HouseID { get; set; }

        public string PrecinctShortName { get; set; }

        public string TaxNo { get; set; }

        public string ChargePaymentID { get; set; }

        public string CalcStartDate { get; set; }

        public int DzBillType { get; set; }

        public int DZReceiptType { get; set; }

        public int DZTaxType { get; set; }

        public string BillNo { get; set; }
    }
}
