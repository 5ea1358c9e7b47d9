/*
 * Carries a single bill title string back to a caller; it stays null until a setter assigns it.
 */
using SydeBex.Entity.Charge;
using SydeBex.Utility;
using Newtonsoft.Json;

namespace SydeBex.Entity.Charge
{
    public class BillTitleResponse_QW
    {
        private string _billTitle;
       
        public string BillTitle
        {
            get { return _billTitle; }
            set { _billTitle = value; }
        }
    }
}
