/*
 * Data holders for two lists of records: bank statement lines and company-customer pairs. A bank
 * line holds a bill number, trade date, amount, own and counterparty accounts and names, remark
 * and purpose, and a pair holds company and customer codes and names. Each wrapper class exposes a
 * single Data list, and each record class is flat get/set properties over private fields with no
 * validation or shared state. The classes never create the lists, so Data is null until a caller
 * assigns one.
 */
using System.Collections.Generic;

namespace SydeBex.Entity.Charge
{
    public class NCBankWaterBillEntity
    {
        /// <summary>
        /// Null by default, so code that reads Data must handle null as well as an empty list.
        /// </summary>
        private List<NCBankWaterBillData> _Data;

        public List<NCBankWaterBillData> Data { get { return this._Data; } set { this._Data = value; } }
    }

    public class NCCompanyCustomerEntity
    {
        private List<NCCompanyCustomerData> _Data;

        public List<NCCompanyCustomerData> Data { get { return this._Data; } set { this._Data = value; } }
    }

    public class NCCompanyCustomerData
    {
        private string _CompanyCode;
        private string _CompanyName;
        private string _CustomerCode;
        private string _CustomerName;

        public string CompanyCode { get { return this._CompanyCode; } set { this._CompanyCode = value; } }
        public string CompanyName { get { return this._CompanyName; } set { this._CompanyName = value; } }
        public string CustomerCode { get { return this._CustomerCode; } set { this._CustomerCode = value; } }
        public string CustomerName { get { return this._CustomerName; } set { this._CustomerName = value; } }

    }

    public class NCBankWaterBillData
    {
        private string _BillNo;
        private string _TradeDate;
        /// <summary>
        /// Amount is the only non-string value in the record, while TradeDate stays text whose
        /// format is whatever the caller assigns.
        /// </summary>
        private decimal _Amount;
        private string _AccountNo;
        private string _Name;
        private string _PartyAccountNo;
        private string _PartyName;
        private string _Remark;
        private string _Purpose;

        public string BillNo { get { return this._BillNo; } set { this._BillNo = value; } }
        public string TradeDate { get { return this._TradeDate; } set { this._TradeDate = value; } }
        public decimal Amount { get { return this._Amount; } set { this._Amount = value; } }
        public string AccountNo { get { return this._AccountNo; } set { this._AccountNo = value; } }
        public string Name { get { return this._Name; } set { this._Name = value; } }
        public string PartyAccountNo { get { return this._PartyAccountNo; } set { this._PartyAccountNo = value; } }
        public string PartyName { get { return this._PartyName; } set { this._PartyName = value; } }
        public string Remark { get { return this._Remark; } set { this._Remark = value; } }
        public string Purpose { get { return this._Purpose; } set { this._Purpose = value; } }
    }
}
