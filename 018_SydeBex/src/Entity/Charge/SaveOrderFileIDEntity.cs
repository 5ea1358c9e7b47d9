/*
 * Pairs an order number with a file id in two plain properties. Unset, OrderNo is null and FileID
 * is 0, and neither is checked.
 */
namespace SydeBex.Entity.Charge
{
    public class SaveOrderFileIDEntity
    {
        private string _OrderNo;
        private long _FileID;
        /// <summary>
        /// 缴纳记录
        /// </summary>
        public string OrderNo
        {
            get { return _OrderNo; }
            set { _OrderNo = value; }
        }
        public long FileID
        {
            get { return _FileID; }
            set { _FileID = value; }
        }
    }
}
