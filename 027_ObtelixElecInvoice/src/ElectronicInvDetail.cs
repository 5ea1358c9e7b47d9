/*
 * One invoice line item, held in an ElectronicInvBills details list. It stores the quantity, the
 * unit prices with and without tax, the line amounts, the tax rate, the tax amount and several
 * discount fields, each as a bare get/set over a private field. Nothing here derives one value
 * from another. A caller that changes the quantity or a price must also update the amounts and tax
 * it set.
 */
namespace Obtelix.ElecInvoice
{
    /// <summary>
    /// 电子发票开票明细信息
    /// </summary>
    public class ElectronicInvDetail
    {
        /// <summary>
        /// The decimals and the int start at 0 and the strings at null, so an untouched line reads
        /// as a zero-quantity, zero-amount item.
        /// </summary>
        private string _dtsGuid;
        private string _goodsName;
        private string _goodsDesc;
        /// <summary>
        /// Decimal, so fractional quantities such as 2.5 can be held.
        /// </summary>
        private decimal _number;
        private decimal _taxPrice;
        private decimal _withoutTaxPrice;
        private decimal _amountWithTax;
        private decimal _amountWithoutTax;
        private int _rate;
        private string _taxTypeCode;
        private string _discountFlag;
        private string _discountType;
        private string _standard;
        private string _unit;
        private string _discountNote;
        private string _rowIndex;
        private decimal _taxAmount;
        private string _discountFlage;
        private decimal _discountAmountWithoutTax;
        private decimal _discountRate;
        private decimal _discountTaxAmount;
        private string _taxZeroRate;
        /// <summary>
        /// 明细guid
        /// </summary>
        public string dtsGuid
        {
            // No uniqueness or format check is made; the value is kept exactly as given.
            set { _dtsGuid = value; }
            get { return _dtsGuid; }
        }
        /// <summary>
        /// 商品名称
        /// </summary>
        public string goodsName
        {
            set { _goodsName = value; }
            get { return _goodsName; }
        }
        /// <summary>
        /// 商品描述
        /// </summary>
        public string goodsDesc
        {
            set { _goodsDesc = value; }
            get { return _goodsDesc; }
        }
        /// <summary>
        /// 数量
        /// </summary>
        public decimal number
        {
            set { _number = value; }
            get { return _number; }
        }
        /// <summary>
        /// 含税价格
        /// </summary>
        public decimal taxPrice
        {
            set { _taxPrice = value; }
            get { return _taxPrice; }
        }
        /// <summary>
        /// 不含税价格
        /// </summary>
        public decimal withoutTaxPrice
        {
            set { _withoutTaxPrice = value; }
            get { return _withoutTaxPrice; }
        }
        /// <summary>
        /// 含税金额
        /// </summary>
        public decimal amountWithTax
        {
            // Not computed from number and taxPrice: number 3 and taxPrice 10.00 do not make this
            // 30.00 unless the caller sets it.
            set { _amountWithTax = value; }
            get { return _amountWithTax; }
        }
        /// <summary>
        /// 不含税金额
        /// </summary>
        public decimal amountWithoutTax
        {
            set { _amountWithoutTax = value; }
            get { return _amountWithoutTax; }
        }
        /// <summary>
        /// 税率
        /// </summary>
        public int rate
        {
            // An int, so only whole numbers fit; a value with a fractional part cannot be stored
            // here.
            set { _rate = value; }
            get { return _rate; }
        }
        /// <summary>
        /// 税率代码
        /// </summary>
        public string taxTypeCode
        {
            set { _taxTypeCode = value; }
            get { return _taxTypeCode; }
        }
        /// <summary>
        /// 折扣标识
        /// </summary>
        public string discountFlag
        {
            // A string flag, so any text is accepted; no set of values is enforced.
            set { _discountFlag = value; }
            get { return _discountFlag; }
        }
        /// <summary>
        /// 折扣类型
        /// </summary>
        public string discountType
        {
            set { _discountType = value; }
            get { return _discountType; }
        }
        /// <summary>
        /// 规格型号
        /// </summary>
        public string standard
        {
            set { _standard = value; }
            get { return _standard; }
        }
        /// <summary>
        /// 计量单位
        /// </summary>
        public string unit
        {
            set { _unit = value; }
            get { return _unit; }
        }
        /// <summary>
        /// 折扣说明
        /// </summary>
        public string discountNote
        {
            set { _discountNote = value; }
            get { return _discountNote; }
        }
        /// <summary>
        /// 行号
        /// </summary>
        public string rowIndex
        {
            // Kept as text, so nothing here checks that it is numeric or unique within the bill.
            set { _rowIndex = value; }
            get { return _rowIndex; }
        }
        /// <summary>
        /// 税额
        /// </summary>
        public decimal taxAmount
        {
            // Stored independently of amountWithTax and amountWithoutTax; no check keeps it equal
            // to their difference.
            set { _taxAmount = value; }
            get { return _taxAmount; }
        }
        /// <summary>
        /// 是否允许折扣标识
        /// </summary>
        public string discountFlage
        {
            // A separate field from discountFlag; setting one leaves the other unchanged.
            set { _discountFlage = value; }
            get { return _discountFlage; }
        }
        /// <summary>
        /// 折扣金额
        /// </summary>
        public decimal discountAmountWithoutTax
        {
            set { _discountAmountWithoutTax = value; }
            get { return _discountAmountWithoutTax; }
        }
        /// <summary>
        /// 折扣率
        /// </summary>
        public decimal discountRate
        {
            // The three discount values are independent, and the rate is not applied to any amount
            // here.
            set { _discountRate = value; }
            get { return _discountRate; }
        }
        /// <summary>
        /// 折扣税额
        /// </summary>
        public decimal discountTaxAmount
        {
            set { _discountTaxAmount = value; }
            get { return _discountTaxAmount; }
        }
        /// <summary>
        /// 税收分类编码（如果不填代表不选）
        /// </summary>
        public string taxZeroRate
        {
            // Free text; any value is stored, and it stays null when left unset.
            set { _taxZeroRate = value; }
            get { return _taxZeroRate; }
        }
    }
}
