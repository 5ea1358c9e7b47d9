/*
 * Carries the outcome of a prepayment save: a return code plus the services ID, charge detail ID,
 * contract number and charge payment ID.
 */
using System;
using Newtonsoft.Json;
using SydeBex.Entity.Contract;

namespace SydeBex.Entity.Charge
{
    /// <summary>
    /// 预缴  返回数据“收费明细ID，费项ID，合同ID”
    /// </summary>
   public  class ResultChargePrePaymentSave
   {
       /// <summary>
       /// ReturnCode is an int and reads 0 when unset; this class attaches no meaning to any value.
       /// </summary>
       private int _returnCode;

       public int ReturnCode
       {
           get { return _returnCode; }
           set { _returnCode = value; }
       }
       private Int64 _servicesid;

       public Int64 ServicesID
       {
           get { return _servicesid; }
           set { _servicesid = value; }
       }
        /// <summary>
        /// ChargeDetailID is Int64 here but a string in ChargeDetailFromOrder.
        /// </summary>
        private Int64 _chargedetailID;

       public Int64 ChargeDetailID
        {
            get { return _chargedetailID; }
            set { _chargedetailID = value; }
        }
        private string _contractNo;

        public string ContractNo
        {
            get { return _contractNo; }
            set { _contractNo= value; }
        }

        private Int64 _chargePayMentId;
        public Int64 ChargePaymentID
        {
            get { return _chargePayMentId; }
            set { _chargePayMentId = value; }
        }
    }
}
