using System;
using COSystemLib.Base;
using Newtonsoft.Json.Linq;

namespace Obtelix.ElecInvoice
{
    public partial class InvoiceGX
    {
        /// <summary>
        /// 作废发票：the void request (GP_FPZF, the bill's request serial, seller tax number, code and
        /// number) goes to the company's dzfpURL in the same envelope as GP_FPKJ and GP_FPCX. "200"
        /// when the platform takes it, else its message or the failure's.
        /// </summary>
        public string CancelInvoice(long BillUsedID)
        {
            HouseTaxInfo houseTaxInfo = t.GetHouseTaxSetting(BillUsedID);
            string REQUEST_COMMON_FPZF = "{\"REQUEST_COMMON_FPZF\":{\"FPQQLSH\":\"" + houseTaxInfo.OrderNo + "\",\"XSF_NSRSBH\":\"" + houseTaxInfo.TaxNo
                + "\",\"FP_DM\":\"" + houseTaxInfo.BillCode + "\",\"FP_HM\":\"" + houseTaxInfo.BillNum + "\"}}";
            dbLog.LogMessage("国信电子发票作废请求:" + REQUEST_COMMON_FPZF);
            t.InsertSystemLog("国信电子发票作废请求:" + REQUEST_COMMON_FPZF + ",URL" + houseTaxInfo.dzfpURL);
            try
            {
                string templatedata64b = EncodeBase64(REQUEST_COMMON_FPZF);
                string data = JsonPost("GP_FPZF", templatedata64b, AESEncrypt(EncryptSHA256(templatedata64b).ToLower()), PublicFuction.CNullToStr(houseTaxInfo.OrderNo));
                string resultStr = Post2Url(houseTaxInfo.dzfpURL, data);
                dbLog.LogMessage("国信电子发票作废返回:" + resultStr);
                t.InsertSystemLog("国信电子发票作废返回:" + resultStr);
                JObject jo = JObject.Parse(resultStr);
                return jo["interface"]["returnStateInfo"]["returnCode"].ToString().Equals("0000") ? "200" : jo["interface"]["returnStateInfo"]["returnMessage"].ToString();
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }
    }
}
