/*
 * Holds a charge detail ID and a services ID for a prepayment, with no logic beyond plain property
 * storage.
 */
using System;
using Newtonsoft.Json;

namespace SydeBex.Entity.Charge
{
    /// <summary>
    /// 预缴  根据参数返回数据“收费明细ID，费项ID”
    /// </summary>
    public class ChargeDetailFromOrder
    {
        /// <summary>
        /// Kept as a string here, while ResultChargePrePaymentSave stores its ChargeDetailID as
        /// Int64.
        /// </summary>
        private string _chargedetailID;

        public string ChargeDetailID
        {
            get { return _chargedetailID; }
            set { _chargedetailID = value; }
        }

        private Int64 _servicesid;

        public Int64 ServicesID
        {
            get { return _servicesid; }
            set { _servicesid = value; }
        }

    }
}
