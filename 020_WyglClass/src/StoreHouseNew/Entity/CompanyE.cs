/*
 * Wraps a single company identifier, stored as a string, with nothing else.
 */
namespace WyglClass.StoreHouseNew.Entity
{
    public class CompanyE
    {
        private string m_CompanyID;
        public string CompanyID
        {
            get { return m_CompanyID; }
            set { m_CompanyID = value; }
        }
    }
}
