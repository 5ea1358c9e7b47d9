using System;
using COSystemLib.Base;

namespace Obtelix.ElecInvoice
{
    /// <summary>
    /// 国信电子发票返回结果
    /// </summary>
    public class GxDZFPResponse : DZFPResponse
    {
    }

    /// <summary>
    /// 国信（托维美）电子发票：the newer entry of the 国信 platform used by the charge bills
    /// (dzfpType 12). Requests go through InvoiceGX's issuing flow: the bills of the payments
    /// and prepayments, the GP_FPKJ request to the company's dzfpURL and the GP_FPCX polls; the
    /// answer is returned in the common DZFPResponse shape.
    /// </summary>
    public class InvoiceTorvomex : InvoiceGX
    {
        private static PublicTools tools = new PublicTools();

        public InvoiceTorvomex() : base()
        {
        }

        public InvoiceTorvomex(string TaxCode, string AddressPhone, string BankAccount, string Remark, string kPRUserName, string fHRUserName, string sKRUserName, string mobilePhone)
            : base(TaxCode, AddressPhone, BankAccount, Remark, kPRUserName, fHRUserName, sKRUserName, mobilePhone)
        {
        }

        public InvoiceTorvomex(string yFPHM, string yFPDM, string TaxCode, string AddressPhone, string BankAccount)
            : base(yFPHM, yFPDM, TaxCode, AddressPhone, BankAccount)
        {
        }

        /// <summary>
        /// 开具电子发票（普票）
        /// </summary>
        public GxDZFPResponse PostDZFPBillInfo(string FPQQLSH, string billTitle, string paymentIDs, string preIDs, string SessionID, string spdetails, string reasonType)
        {
            return PostBillInfoSL(FPQQLSH, billTitle, paymentIDs, preIDs, SessionID, 0, 0, "", spdetails, reasonType, "");
        }

        /// <summary>
        /// 开具发票，invType为票据税控类型（4为专票）
        /// </summary>
        public GxDZFPResponse PostBillInfoSL(string FPQQLSH, string billTitle, string paymentIDs, string preIDs, string SessionID, int invType, int IsAlipayCharge, string TZDBH, string spdetails, string reasonType, string TDYS03)
        {
            GXQueryElectricKpResult result = PostDZFPBillInfoCxfServerKp(FPQQLSH, billTitle, paymentIDs, preIDs, SessionID, 0, IsAlipayCharge, invType, spdetails);
            GxDZFPResponse response = new GxDZFPResponse();
            int code;
            response.ReturnCode = int.TryParse(PublicFuction.CNullToStr(result.code), out code) ? code : -1;
            response.ReturnMsg = result.message;
            response.FPQQLSH = FPQQLSH;
            if (result.data != null)
            {
                response.BillNum = result.data.FP_HM;
                response.BillCode = result.data.FP_DM;
                response.BillDate = result.data.KPRQ;
                response.BillPDFUrl = result.data.PDF_URL;
                response.BillJPGUrl = result.data.PDF_URL;
            }
            response.BillType = tools.GetDZBillType(0);
            return response;
        }

        /// <summary>
        /// 开具全电发票
        /// </summary>
        public GxDZFPResponse PostQBillInfoSL(string FPQQLSH, string billTitle, string paymentIDs, string preIDs, string SessionID, int invType, int IsAlipayCharge, string TZDBH, string spdetails, string reasonType, string TDYS03)
        {
            return PostBillInfoSL(FPQQLSH, billTitle, paymentIDs, preIDs, SessionID, invType, IsAlipayCharge, TZDBH, spdetails, reasonType, TDYS03);
        }
    }
}
