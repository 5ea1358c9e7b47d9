namespace WyglClass.StoreHouse.Model
{
    /// <summary>
    /// What to draw from stock: a material (by code or ID) in a storehouse, and the amount wanted.
    /// </summary>
    public class MaterialBatchE
    {
        public string MaterialCode { get; set; }
        public string MaterialID { get; set; }
        public long StoreHouseID { get; set; }
        public long StoreHouseBillID { get; set; }
        public decimal Amount { get; set; }
    }

    /// <summary>
    /// One stock batch drawn for a MaterialBatchE: the batch, its prices, the stock it holds
    /// (YAmount) and the part of it taken (AvailableAmount, its balance and untaxed amount).
    /// </summary>
    public class MaterialBatchEQ
    {
        public string BatchNO { get; set; }
        public long FromDetialID { get; set; }
        public decimal Price { get; set; }
        public decimal NoTaxPrice { get; set; }
        public decimal YAmount { get; set; }
        public decimal AvailableAmount { get; set; }
        public decimal AvailableBalance { get; set; }
        public decimal AvailableNoTaxAmount { get; set; }
    }
}
