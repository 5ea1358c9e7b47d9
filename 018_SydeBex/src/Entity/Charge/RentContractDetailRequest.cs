/*
 * Request holder with one settable ContractNo string, null until assigned.
 */
namespace SydeBex.Entity.Charge
{
    public class RentContractDetailRequest
    {
        private string _ContractNo;
        public string ContractNo { get { return this._ContractNo; } set { this._ContractNo = value; } }
    }
}
