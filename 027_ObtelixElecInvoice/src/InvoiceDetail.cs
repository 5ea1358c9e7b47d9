/*
 * Describes one line of an invoice. It holds the goods with their spec and unit, the quantity,
 * unit prices with and without tax, the line amounts, the tax rate and tax category code, and the
 * discount, preferential-policy and zero-rate markers. InvoiceRequest carries a list of these in
 * its details property. Every property maps one-to-one onto a private field, and none derives its
 * value from another. The code that fills a line must therefore work out quantity × price, the
 * amounts and the tax, and keep them consistent.
 */
namespace Obtelix.ElecInvoice
{
    using System.Xml.Serialization;
    /// <summary>
    /// 发票明细
    /// </summary>
    public class InvoiceDetail
    {
        /// <summary>
        /// The line ID is whatever the caller assigns; nothing here generates it or checks that it
        /// is unique.
        /// </summary>
        private string dtsGuidField;

        private string goodsNameField;

        private string standardField;

        private string unitField;

        /// <summary>
        /// Quantity and the prices are decimal, so 2.5 units at 10.20 keep their exact digits. An
        /// unset decimal reads as 0m.
        /// </summary>
        private decimal numberField;

        private decimal taxPriceField;

        private decimal withoutTaxPriceField;

        /// <summary>
        /// The amounts are stored on their own. Setting number to 3 and taxPrice to 10 leaves
        /// amountWithTax at 0 until 30 is also assigned to it.
        /// </summary>
        private decimal amountWithTaxField;

        private decimal amountWithoutTaxField;

        /// <summary>
        /// The rate is an int. A whole percent such as 5 for 5% fits, but a rate like 1.5 cannot be
        /// stored, and an unset rate reads as 0.
        /// </summary>
        private int rateField;

        private string taxTypeCodeField;

        /// <summary>
        /// The flag is text, so null, an empty string and "0" are three distinct values here;
        /// nothing in this class treats them as the same.
        /// </summary>
        private string discountFlagField;

        /// <summary>
        /// This holds one of the codes listed in its summary as a string; nothing limits it to
        /// those four values.
        /// </summary>
        private string discountTypeField;

        private string discountNoteField;

        /// <summary>
        /// The row index is a string, not a number. If lines are ever ordered by it as text, "10"
        /// comes before "2".
        /// </summary>
        private string rowIndexField;

        private decimal taxAmountField;

        /// <summary>
        /// discountFlage is a separate field from discountFlag, and assigning one leaves the other
        /// unchanged, so each must be set on its own.
        /// </summary>
        private string discountFlageField;

        /// <summary>
        /// The discount amount, rate and tax are independent decimals that start at 0m. Setting
        /// discountRate to 0.1 does not fill discountAmountWithoutTax, which stays 0 until it is
        /// assigned.
        /// </summary>
        private decimal discountAmountWithoutTaxField;

        private decimal discountRateField;

        private decimal discountTaxAmountField;

        /// <summary>
        /// The zero-rate marker is text and starts null. The codes in its summary are not checked.
        /// </summary>
        private string taxZeroRateField;
        /// <summary>
        /// 票据详细单据ID
        /// </summary>
        public string dtsGuid
        {
            get
            {
                return this.dtsGuidField;
            }
            set
            {
                this.dtsGuidField = value;
            }
        }
        /// <summary>
        /// 商品名称
        /// </summary>
        public string goodsName
        {
            get
            {
                return this.goodsNameField;
            }
            set
            {
                this.goodsNameField = value;
            }
        }
        /// <summary>
        /// 规格型号
        /// </summary>
        public string standard
        {
            get
            {
                return this.standardField;
            }
            set
            {
                this.standardField = value;
            }
        }
        /// <summary>
        /// 单位（非必传，欧税通可不传）
        /// </summary>
        public string unit
        {
            get
            {
                return this.unitField;
            }
            set
            {
                this.unitField = value;
            }
        }
        /// <summary>
        /// 数量
        /// </summary>
        public decimal number
        {
            get
            {
                return this.numberField;
            }
            set
            {
                this.numberField = value;
            }
        }
        /// <summary>
        /// 含税单价
        /// </summary>
        public decimal taxPrice
        {
            get
            {
                return this.taxPriceField;
            }
            set
            {
                this.taxPriceField = value;
            }
        }
        /// <summary>
        /// 无税单价
        /// </summary>
        public decimal withoutTaxPrice
        {
            get
            {
                return this.withoutTaxPriceField;
            }
            set
            {
                this.withoutTaxPriceField = value;
            }
        }
        /// <summary>
        /// 含税金额
        /// </summary>
        public decimal amountWithTax
        {
            get
            {
                return this.amountWithTaxField;
            }
            set
            {
                this.amountWithTaxField = value;
            }
        }
        /// <summary>
        /// 无税金额
        /// </summary>
        public decimal amountWithoutTax
        {
            get
            {
                return this.amountWithoutTaxField;
            }
            set
            {
                this.amountWithoutTaxField = value;
            }
        }
        /// <summary>
        /// 税率（单位为%，如“5%”，可传5，数字类型）
        /// </summary>
        public int rate
        {
            get
            {
                return this.rateField;
            }
            set
            {
                this.rateField = value;
            }
        }
        /// <summary>
        /// 主体税收分类编码（企业确定）
        /// </summary>
        public string taxTypeCode
        {
            get
            {
                return this.taxTypeCodeField;
            }
            set
            {
                this.taxTypeCodeField = value;
            }
        }
        /// <summary>
        /// 优惠政策标志：0/空.不优惠，1.优惠
        /// </summary>
        public string discountFlag
        {
            get
            {
                return this.discountFlagField;
            }
            set
            {
                this.discountFlagField = value;
            }
        }
        /// <summary>
        /// 优惠政策方式：0.下划线，1.不含增值税，2.零税率，3.即征即退
        /// </summary>
        public string discountType
        {
            get
            {
                return this.discountTypeField;
            }
            set
            {
                this.discountTypeField = value;
            }
        }
        /// <summary>
        /// 免税原因说明(非必传)
        /// </summary>
        public string discountNote
        {
            get
            {
                return this.discountNoteField;
            }
            set
            {
                this.discountNoteField = value;
            }
        }
        /// <summary>
        /// 蓝票行号
        /// </summary>
        public string rowIndex
        {
            get
            {
                return this.rowIndexField;
            }
            set
            {
                this.rowIndexField = value;
            }
        }
        /// <summary>
        /// 含税金额-折扣金额=税额
        /// </summary>
        public decimal taxAmount
        {
            get
            {
                return this.taxAmountField;
            }
            set
            {
                this.taxAmountField = value;
            }
        }
        /// <summary>
        /// 优惠政策标识(9开头，非必填)
        /// </summary>
        public string discountFlage
        {
            get
            {
                return this.discountFlageField;
            }
            set
            {
                this.discountFlageField = value;
            }
        }
        /// <summary>
        /// 折扣金额
        /// </summary>
        public decimal discountAmountWithoutTax
        {
            get
            {
                return this.discountAmountWithoutTaxField;
            }
            set
            {
                this.discountAmountWithoutTaxField = value;
            }
        }
        /// <summary>
        /// 折扣率
        /// </summary>
        public decimal discountRate
        {
            get
            {
                return this.discountRateField;
            }
            set
            {
                this.discountRateField = value;
            }
        }
        /// <summary>
        /// 折扣金额对应的税额
        /// </summary>
        public decimal discountTaxAmount
        {
            get
            {
                return this.discountTaxAmountField;
            }
            set
            {
                this.discountTaxAmountField = value;
            }
        }
        /// <summary>
        /// 零税率标识：（空/非0.正常税率，1.出口退税，2.免税，3.不征收）（非必填）
        /// </summary>
        public string taxZeroRate
        {
            get
            {
                return this.taxZeroRateField;
            }
            set
            {
                this.taxZeroRateField = value;
            }
        }
    }
}
