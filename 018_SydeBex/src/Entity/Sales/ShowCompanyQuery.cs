/*
 * Holds one int flag for whether all of the consultant's information is shown. It is 0 when unset.
 */
namespace SydeBex.Entity.Sales
{
    public class ShowCompanyQuery
    {
        private int showCompany;//是否展示该置业顾问所有信息

        /// <summary>
        /// 是否展示该置业顾问所有信息
        /// </summary>
        public int ShowCompany
        {
            get { return showCompany; }
            set { showCompany = value; }
        }
    }
}
