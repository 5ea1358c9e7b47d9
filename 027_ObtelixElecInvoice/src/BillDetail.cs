/*
 * Holds one invoice line as plain get/set properties with no logic: a goods tax number, the text
 * fields SPMC, XMDJ and XMSL, and three decimal values for rate, untaxed amount and tax.
 */
using COSystemLib.Ado;
using COSystemLib.DAC;
using COSystemLib.Base;


namespace Obtelix.ElecInvoice
{
    public class BillDetail
    {
        private string _GoodsTaxNo;
        private string _SPMC;
        private string _XMDJ;
        private string _XMSL;
        /// <summary>
        /// Unlike XMDJ and XMSL, these three are decimals, so the rate and amounts arrive already
        /// parsed. Nothing here checks that TaxAmount agrees with TaxRate times NotTaxAmount.
        /// </summary>
        private decimal _TaxRate;
        private decimal _NotTaxAmount;
        private decimal _TaxAmount;

        public string GoodsTaxNo
        {
            get { return _GoodsTaxNo; }
            set { _GoodsTaxNo = value; }
        }

        public string SPMC
        {
            get { return _SPMC; }
            set { _SPMC = value; }
        }

        public string XMDJ
        {
            get { return _XMDJ; }
            set { _XMDJ = value; }
        }

        public string XMSL
        {
            get { return _XMSL; }
            set { _XMSL = value; }
        }

        public decimal TaxRate
        {
            get { return _TaxRate; }
            set { _TaxRate = value; }
        }

        public decimal NotTaxAmount
        {
            get { return _NotTaxAmount; }
            set { _NotTaxAmount = value; }
        }

        public decimal TaxAmount
        {
            get { return _TaxAmount; }
            set { _TaxAmount = value; }
        }
    }
}
