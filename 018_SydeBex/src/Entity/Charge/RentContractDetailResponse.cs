/*
 * Holds one rent contract's detail: header values as strings plus a list of RentPlantEntity lines.
 * Every property is a direct get/set over a private field with no parsing, so balances, flags,
 * status and dates go in and come out as raw text. The header carries all RentContractListResponse
 * fields except ID. It adds biller, approver, contract date and contact name and phone.
 */
using System.Collections.Generic;

namespace SydeBex.Entity.Charge
{
    public class RentContractDetailResponse
    {
        private string _ContractID;
        private string _RentArea;
        private string _CustomerName;
        private string _TotalBalance;
        /// <summary>
        /// IsChecked and ContractStatus are strings, so this type enforces no fixed set of values
        /// for them.
        /// </summary>
        private string _IsChecked;
        private string _ContractStatus;
        private string _BeginDate;
        private string _EndDate;
        private string _BillUserName;
        private string _ApproveUserName;
        private string _ContractDate;
        private string _RentLinkMan;
        private string _RentMobilePhone;
        /// <summary>
        /// The list is not created here, so RentPlantEntity is null until assigned; readers must
        /// treat null and an empty list alike as having no lines.
        /// </summary>
        private List<RentPlantEntity> _RentPlantEntity;

        public string ContractID { get { return this._ContractID; } set { this._ContractID = value; } }
        public string RentArea { get { return this._RentArea; } set { this._RentArea = value; } }
        public string CustomerName { get { return this._CustomerName; } set { this._CustomerName = value; } }
        public string TotalBalance { get { return this._TotalBalance; } set { this._TotalBalance = value; } }
        public string IsChecked { get { return this._IsChecked; } set { this._IsChecked = value; } }
        public string ContractStatus { get { return this._ContractStatus; } set { this._ContractStatus = value; } }
        public string BeginDate { get { return this._BeginDate; } set { this._BeginDate = value; } }
        public string EndDate { get { return this._EndDate; } set { this._EndDate = value; } }
        public string BillUserName { get { return this._BillUserName; } set { this._BillUserName = value; } }
        public string ApproveUserName { get { return this._ApproveUserName; } set { this._ApproveUserName = value; } }
        public string ContractDate { get { return this._ContractDate; } set { this._ContractDate = value; } }
        public string RentLinkMan { get { return this._RentLinkMan; } set { this._RentLinkMan = value; } }
        public string RentMobilePhone { get { return this._RentMobilePhone; } set { this._RentMobilePhone = value; } }
        public List<RentPlantEntity> RentPlantEntity { get { return this._RentPlantEntity; } set { this._RentPlantEntity = value; } }

    }
}
