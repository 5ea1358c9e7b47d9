/*
 * Pairs a company name with its ID as a simple data holder with no checks.
 */
namespace WyglClass.StoreHouseNew.Entity
{
    /// <summary>
    /// 类
    /// </summary>
    public class CompanyInfoE
    {
      
        private string m_CompanyName;
 
        /// <summary>
        /// 公司名称
        /// </summary>
        public string CompanyName
        {
            get
            {
                return m_CompanyName;
            }
            set
            {
                m_CompanyName = value;
            }
        }

        /// <summary>
        /// The ID is a string, so comparisons are textual: "01" and "1" count as different IDs.
        /// </summary>
        private string m_ID;

        /// <summary>
        /// 公司ID
        /// </summary>
        public string ID
        {
            get
            {
                return m_ID;
            }
            set
            {
                m_ID = value;
            }
        }

    }
}
