/*
 * Holds one row of a rent contract list: an ID plus the header values also found in
 * RentContractDetailResponse, without line items or contact details. All nine properties are plain
 * string get/set pairs with no checks, so numbers and dates are kept as the text given.
 */
namespace SydeBex.Entity.Charge
{
    public class RentContractListResponse
    {
        private string  _ID;
        private string  _ContractID;
        private string  _RentArea;
        private string  _CustomerName;
        /// <summary>
        /// TotalBalance is text, so sorting or summing rows needs a conversion this class does not
        /// perform.
        /// </summary>
        private string  _TotalBalance;
        private string  _IsChecked;
        private string  _ContractStatus;
        private string  _BeginDate;
        private string  _EndDate;

        public string ID { get { return this._ID; } set { this._ID = value; } }
        public string ContractID { get { return this._ContractID; } set { this._ContractID = value; } }
        public string RentArea { get { return this._RentArea; } set { this._RentArea = value; } }
        public string CustomerName { get { return this._CustomerName; } set { this._CustomerName = value; } }
        public string TotalBalance { get { return this._TotalBalance; } set { this._TotalBalance = value; } }
        public string IsChecked { get { return this._IsChecked; } set { this._IsChecked = value; } }
        public string ContractStatus { get { return this._ContractStatus; } set { this._ContractStatus = value; } }
        public string BeginDate { get { return this._BeginDate; } set { this._BeginDate = value; } }
        public string EndDate { get { return this._EndDate; } set { this._EndDate = value; } }

    }
}
