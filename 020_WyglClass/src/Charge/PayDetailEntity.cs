namespace WyglClass.Charge
{
    /// <summary>
    /// One payment of an Alipay statement file, checked against the charges (Charge_API_AlipayCheckCharge).
    /// </summary>
    public class PayDetailEntity
    {
        public string ContractNo { get; set; }
        public decimal PayAmount { get; set; }
        public string BillNo { get; set; }
        public string BillDate { get; set; }
        public string BankBillNo { get; set; }
    }
}
