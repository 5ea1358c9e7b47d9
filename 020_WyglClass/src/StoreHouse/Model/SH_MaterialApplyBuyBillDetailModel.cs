/*
 * Holds one apply/buy line with no logic of its own: the material, its supplier (PurveyID plus the
 * supplier's name and phone as text), price, amount and totals, usage, requirements, and the
 * amounts on hand or checked. DemandInDate is a string rather than a DateTime, so its format is
 * whatever the caller puts in.
 */
namespace WyglClass.StoreHouse.Model
{
    /// <summary>
    /// A row of SH_MaterialApplyBuyBillDetail (a line of the apply/buy bill) as ApplyBuyBill.SaveMaterialApplyBill stores it.
    /// </summary>
    public class SH_MaterialApplyBuyBillDetailModel
    {
        public long MaterialID { get; set; }

        public decimal Price { get; set; }

        public decimal Mount { get; set; }

        public decimal TotalPrice { get; set; }

        public string Remark { get; set; }

        public string Usage { get; set; }

        public string DemandInDate { get; set; }

        public decimal CheckAmount { get; set; }

        public string Purvey { get; set; }

        public string PurveyPhone { get; set; }

        public string QualityRequire { get; set; }

        public decimal StockAmount { get; set; }

        public string OverIntroduction { get; set; }

        public string MaterialCategory { get; set; }

        public long PurveyID { get; set; }

        public decimal MinTotalPrice { get; set; }

        public decimal MaxTotalPrice { get; set; }
    }
}
