/*
 * Returns one bill's type, number, code and image references as string properties, each stored
 * exactly as assigned.
 */
namespace SydeBex.Entity.Charge
{
    public class ResultBillInfoEntity
    {
        private string _BillType;
        public string BillType
        {
            get { return _BillType; }
            set { _BillType = value; }
        }
        /// <summary>
        /// BillNum, BillPDFUrl, BillJPGUrl and BillJPG share their names and string types with
        /// ResultChargeOrderDetailEntity, so they copy across by name without conversion.
        /// </summary>
        private string _BillNum;
        public string BillNum
        {
            get { return _BillNum; }
            set { _BillNum = value; }
        }
        private string _BillCode;
        public string BillCode
        {
            get { return _BillCode; }
            set { _BillCode = value; }
        }
        private string _BillJPGUrl;
        /// <summary>
        /// 发票小图地址
        /// </summary>
        public string BillJPGUrl
        {
            get { return _BillJPGUrl; }
            set { _BillJPGUrl = value; }
        }
        private string _BillPDFUrl;
        /// <summary>
        /// 发票大图地址
        /// </summary>
        public string BillPDFUrl
        {
            get { return _BillPDFUrl; }
            set { _BillPDFUrl = value; }
        }
        /// <summary>
        /// BillJPG is its own value, separate from BillJPGUrl. Nothing here derives one from the
        /// other, so each must be set on its own.
        /// </summary>
        private string _BillJPG;

        public string BillJPG
        {
            get { return _BillJPG; }
            set { _BillJPG = value; }
        }
    }
}
