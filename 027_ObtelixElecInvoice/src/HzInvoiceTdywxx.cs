/*
 * Groups the two optional property-specific blocks, jzfw and bdcjyzlfw, that InvoiceBW.tdywxx
 * carries; either, both or neither may be set, as the class puts no rule on them.
 */
namespace Obtelix.ElecInvoice
{
    public class HzInvoiceTdywxx
    {
        private InvoiceJzfw _jzfw;
        private InvoiceBdcjyzlfw _bdcjyzlfw;
        /// <summary>
        /// 建筑物发票信息
        /// </summary>
        public InvoiceJzfw jzfw
        {
            get { return _jzfw; }
            set { _jzfw = value; }
        }
        /// <summary>
        /// 不动产登记发票信息
        /// </summary>
        public InvoiceBdcjyzlfw bdcjyzlfw
        {
            get { return _bdcjyzlfw; }
            set { _bdcjyzlfw = value; }
        }
    }
}
