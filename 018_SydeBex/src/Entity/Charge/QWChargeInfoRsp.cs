/*
 * Returns two decimal amounts for a charge summary: the amount already paid and the amount
 * receivable. No difference is computed, so with 100 receivable and 60 paid the caller derives the
 * 40 itself.
 */
namespace SydeBex.Entity.Charge
{
    public  class QWChargeInfoRsp
    {
        //已付金额
        private decimal _chargePaid;

        public decimal ChargePaid
        {
            get { return _chargePaid; }
            set { _chargePaid = value; }
        }


        /// <summary>
        /// 应收金额
        /// </summary>
        private decimal _shouldCharge;

        public decimal ShouldCharge
        {
            get { return _shouldCharge; }
            set { _shouldCharge = value; }
        }
       
    }
}
