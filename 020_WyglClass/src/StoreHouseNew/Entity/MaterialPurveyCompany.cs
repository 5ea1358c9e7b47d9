namespace WyglClass.StoreHouseNew.Entity
{
    /// <summary>
    /// Purchase price of one material from one supplier, keyed by PurveyID and MaterialID, with its
    /// expiry date stored as text.
    /// </summary>
    public class MaterialPurveyCompany
    {
        /// <summary>
        /// 厂商ID
        /// </summary>
        public long PurveyID { set; get; }

        /// <summary>
        /// 物料ID
        /// </summary>
        public long MaterialID { set; get; }

        /// <summary>
        /// 采购价格
        /// </summary>
        public decimal Price { set; get; }

        /// <summary>
        /// 到期时间
        /// </summary>
        public string ExpiryDate { set; get; }
    }
}
