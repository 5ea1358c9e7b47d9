/*
 * Identifies which invoice PDF to fetch by taxpayer number and order number, both plain strings;
 * Invoice3JSBW carries it in data.
 */
namespace Obtelix.ElecInvoice
{
    public class PdfByteJSBW
    {
        private string _nsrsbh;
        private string _order_num;
        /// <summary>
        /// 纳税人识别号
        /// </summary>
        public string nsrsbh
        {
            get { return _nsrsbh; }
            set { _nsrsbh = value; }
        }
        /// <summary>
        /// 订单号
        /// </summary>
        public string order_num
        {
            get { return _order_num; }
            set { _order_num = value; }
        }
    }
}
