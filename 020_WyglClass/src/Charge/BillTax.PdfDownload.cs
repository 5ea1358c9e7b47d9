/*
 * Finds the PDF address of a bill's electronic invoice and stores it on the Bill_BillUsed row.
 * GetPDF starts from a provider code in system parameter 3035200605 item 8, and the store's house
 * tax setting for the bill can override it. Known codes go to a provider object, or to the class's
 * own FPCFDZDZPT, and return at once. Any other code uses a built-in query: it encrypts a JSON
 * request and posts it to a configured server. EscapeSql doubles quotes for the SQL strings, and
 * the PostDZFPBillInfo overloads pass default values down to the longest overload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Web;
using System.Windows.Forms;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Log;
using COSystemLib.Base;
using SzfsWebserviceV2Api;
using com.aisino;
using Obtelix.ElecInvoice;

namespace WyglClass.Charge
{
    public partial class BillTax
    {
        /// <summary>
        /// Doubles every single quote so the value can sit inside a quoted SQL literal, for example
        /// O'Brien becomes O''Brien; null is returned as null.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 获得电子发票的PDF下载地址   云税发票
        /// </summary>
        /// <param name="Fpqqlsh"></param>
        /// <param name="BillUsedID"></param>
        /// <returns>Pdf文件路径</returns>
        public string GetPDF(string Fpqqlsh, long BillUsedID)
        {
            string result = "";
            SystemParamValue systemParamValue = new SystemParamValue();
            // The default provider code comes from parameter group 3035200605, item 8, and it
            // decides which branch below runs.
            int electronicBillType = PublicFuction.CNullToInt(systemParamValue.getParamValue("3035200605", "8"));

            HouseTaxInfo houseTaxInfo = new HouseTaxInfo();
            //查询不同收费门店是发票类型设置
            houseTaxInfo = this.GetHouseTaxSetting(BillUsedID);
            string dzfpType = houseTaxInfo.dzfpType;
            // The store setting overrides the default only when it is non-empty and parses as an
            // integer. For example, "17" selects the 诺诺电票 branch, while "abc" or "" keeps the
            // parameter value.
            if (!string.IsNullOrEmpty(dzfpType))
            {
                int parsedType = 0;
                if (int.TryParse(dzfpType, out parsedType))
                {
                    electronicBillType = parsedType;
                }
            }
            
            // Each provider branch returns, so the mix of if and else-if acts like a switch on
            // electronicBillType. In every branch an empty result skips the database write, and
            // the empty string still goes back to the caller.
            if (electronicBillType == 8)//发票PDF获取
            {
                Obtelix.ElecInvoice.InvoiceFJBW invoiceFJ = new Obtelix.ElecInvoice.InvoiceFJBW();
                // This provider is the only one that gets just the bill ID, not the request serial
                // number.
                result = invoiceFJ.FPCFDZDZPT(BillUsedID);
                if (result != "")
                {
                    // The same address is written to both BillJPGUrl and BillPDFUrl, and every
                    // provider branch below follows this pattern.
                    string SqlUpdateJPG = "update Bill_BillUsed set BillJPGUrl='" + EscapeSql(result) + "', BillPDFUrl='" + EscapeSql(result) + "' where ID=" + BillUsedID;
                    DataSource.Execute(SqlUpdateJPG);
                }
                return result;
            }
            if (electronicBillType == 9)//发票PDF获取
            {
                Obtelix.ElecInvoice.InvoiceHY invoiceFJ = new Obtelix.ElecInvoice.InvoiceHY();
                result = invoiceFJ.FPCFDZDZPT(Fpqqlsh, BillUsedID);
                if (result != "")
                {
                    string SqlUpdateJPG = "update Bill_BillUsed set BillJPGUrl='" + EscapeSql(result) + "',BillPDFUrl='" + EscapeSql(result) + "' where ID=" + BillUsedID;
                    DataSource.Execute(SqlUpdateJPG);
                }
                return result;
            }
            if (electronicBillType == 5)//发票下载
            {
                // Code 5 uses this class's own single-argument FPCFDZDZPT with only the serial
                // number, not a provider object.
                result = FPCFDZDZPT(Fpqqlsh);
                if (result != "")
                {
                    string SqlUpdateJPG = "update Bill_BillUsed set BillJPGUrl='" + EscapeSql(result) + "',BillPDFUrl='" + EscapeSql(result) + "' where ID=" + BillUsedID;
                    DataSource.Execute(SqlUpdateJPG);
                }
                return result;
            }
            if (electronicBillType == 6)//安徽百旺发票下载
            {
                // Code 6 uses this class's own two-argument FPCFDZDZPT overload, which takes the
                // serial number and the bill ID.
                result = FPCFDZDZPT(Fpqqlsh, BillUsedID);
                if (result != "")
                {
                    string SqlUpdateJPG = "update Bill_BillUsed set BillJPGUrl='" + EscapeSql(result) + "',BillPDFUrl='" + EscapeSql(result) + "' where ID=" + BillUsedID;
                    DataSource.Execute(SqlUpdateJPG);
                }
                return result;
            }
            else if (electronicBillType == 10)//宁波百旺发票下载
            {
                Obtelix.ElecInvoice.InvoiceBaiWang invoiceBW = new Obtelix.ElecInvoice.InvoiceBaiWang();
                result = invoiceBW.FPCFDZDZPT(Fpqqlsh, BillUsedID);
                if (result != "")
                {
                    string SqlUpdateJPG = "update Bill_BillUsed set BillJPGUrl='" + EscapeSql(result) + "',BillPDFUrl='" + EscapeSql(result) + "' where ID=" + BillUsedID;
                    DataSource.Execute(SqlUpdateJPG);
                }
                return result;
            }
            else if (electronicBillType == 11)//乐税客户发票
            {
                Obtelix.ElecInvoice.InvoiceLeShui invoiceLS = new Obtelix.ElecInvoice.InvoiceLeShui();
                result = invoiceLS.FPCFDZDZPT(Fpqqlsh, BillUsedID);
                if (result != "")
                {
                    string SqlUpdateJPG = "update Bill_BillUsed set BillJPGUrl='" + EscapeSql(result) + "',BillPDFUrl='" + EscapeSql(result) + "' where ID=" + BillUsedID;
                    DataSource.Execute(SqlUpdateJPG);
                }
                return result;
            }
            if (electronicBillType == 15)//江苏百望发票PDF下载
            {
                Obtelix.ElecInvoice.InvoiceJSBW invoiceJSBW = new Obtelix.ElecInvoice.InvoiceJSBW();
                result = invoiceJSBW.FPCFDZDZPT(Fpqqlsh, BillUsedID);
                if (result != "")
                {
                    string SqlUpdateJPG = "update Bill_BillUsed set BillJPGUrl='" + EscapeSql(result) + "',BillPDFUrl='" + EscapeSql(result) + "' where ID=" + BillUsedID;
                    DataSource.Execute(SqlUpdateJPG);
                }
                return result;
            }
            if (electronicBillType == 14)//杭州百望发票PDF下载
            {
                Obtelix.ElecInvoice.InvoiceBaiWangTong invoiceBWT = new Obtelix.ElecInvoice.InvoiceBaiWangTong();
                result = invoiceBWT.FPCFDZDZPT(Fpqqlsh, BillUsedID);
                if (result != "")
                {
                    // Here a non-empty result is stored only if it contains "http". Other text is
                    // returned to the caller but not written to the bill row.
                    if (result.Contains("http"))
                    {
                        string SqlUpdateJPG = "update Bill_BillUsed set BillJPGUrl='" + EscapeSql(result) + "',BillPDFUrl='" + EscapeSql(result) + "' where ID=" + BillUsedID;
                        DataSource.Execute(SqlUpdateJPG);
                    }

                }
                return result;
            }
            else if (electronicBillType == 16)//合肥金航（TSP）
            {
                Obtelix.ElecInvoice.InvoiceHTJH invoiceHTJH = new Obtelix.ElecInvoice.InvoiceHTJH();
                result = invoiceHTJH.FPCFDZDZPT(Fpqqlsh, BillUsedID);
                if (result != "")
                {
                    string SqlUpdateJPG = "update Bill_BillUsed set BillJPGUrl='" + EscapeSql(result) + "',BillPDFUrl='" + EscapeSql(result) + "' where ID=" + BillUsedID;
                    DataSource.Execute(SqlUpdateJPG);
                }
                return result;
            }
            else if (electronicBillType == 17)//诺诺电票
            {
                Obtelix.ElecInvoice.InvoiceNuonuoEnterprise invoiceBW = new Obtelix.ElecInvoice.InvoiceNuonuoEnterprise();
                result = invoiceBW.FPCFDZDZPT(Fpqqlsh, BillUsedID);
                if (result != "")
                {
                    string SqlUpdateJPG = "update Bill_BillUsed set BillJPGUrl='" + EscapeSql(result) + "',BillPDFUrl='" + EscapeSql(result) + "' where ID=" + BillUsedID;
                    DataSource.Execute(SqlUpdateJPG);
                }
                return result;
            }
            else if (electronicBillType == 18)//智盛发票
            {
                Obtelix.ElecInvoice.InvoiceZS invoiceZS = new Obtelix.ElecInvoice.InvoiceZS();
                result = invoiceZS.FPCFDZDZPT(Fpqqlsh, BillUsedID);
                if (result != "")
                {
                    string SqlUpdateJPG = "update Bill_BillUsed set BillJPGUrl='" + EscapeSql(result) + "',BillPDFUrl='" + EscapeSql(result) + "' where ID=" + BillUsedID;
                    DataSource.Execute(SqlUpdateJPG);
                }
                return result;
            }
            else if (electronicBillType == 19)//格讯发票
            {
                Obtelix.ElecInvoice.InvoiceGX invoiceJSBW = new Obtelix.ElecInvoice.InvoiceGX();
                result = invoiceJSBW.FPCFDZDZPT(Fpqqlsh, BillUsedID);
                if (result != "")
                {
                    string SqlUpdateJPG = "update Bill_BillUsed set BillJPGUrl='" + EscapeSql(result) + "',BillPDFUrl='" + EscapeSql(result) + "' where ID=" + BillUsedID;
                    DataSource.Execute(SqlUpdateJPG);
                }
                return result;
            }
            else if (electronicBillType == 20)//诺诺发票（新）
            {
                Obtelix.ElecInvoice.InvoiceNuonuoBillingNew invoiceBW = new Obtelix.ElecInvoice.InvoiceNuonuoBillingNew();
                result = invoiceBW.FPCFDZDZPT(Fpqqlsh, BillUsedID);
                if (result != "")
                {
                    string SqlUpdateJPG = "update Bill_BillUsed set BillJPGUrl='" + EscapeSql(result) + "',BillPDFUrl='" + EscapeSql(result) + "' where ID=" + BillUsedID;
                    DataSource.Execute(SqlUpdateJPG);
                }
                return result;
            }
            else if (electronicBillType == 21)//和信电子发票（新）
            {
                Obtelix.ElecInvoice.InvoiceHXBillingNew invoiceBW = new Obtelix.ElecInvoice.InvoiceHXBillingNew();
                result = invoiceBW.FPCFDZDZPT(Fpqqlsh, BillUsedID);
                if (result != "")
                {
                    string SqlUpdateJPG = "update Bill_BillUsed set BillJPGUrl='" + EscapeSql(result) + "',BillPDFUrl='" + EscapeSql(result) + "' where ID=" + BillUsedID;
                    DataSource.Execute(SqlUpdateJPG);
                }
                return result;
            }

            // Reached only when the code matches none of 5, 6, 8, 9, 10, 11 and 14 to 21, for
            // example 0 or 7. The built-in query service handles these codes.
            string url = "";
            string sjson = string.Empty;
            string sResult = string.Empty;
            CxfServerKpOrderSync serverKpOrderSync = new CxfServerKpOrderSync();
            CxfServerKpOrder serverKpOrder = new CxfServerKpOrder();
            CxfServerKpResult serverKpResult = new CxfServerKpResult();
            QueryElectricKpResult queryElectricKp = new QueryElectricKpResult();
          
            HouseTaxInfo houseTaxInfo2 = new HouseTaxInfo();
            //查询不同收费门店配置电子开票信息
            houseTaxInfo2 = GetHouseTaxSetting(BillUsedID);

            
            string appkey = string.Empty;
            appkey = houseTaxInfo2.AppKey;
            if (string.IsNullOrEmpty(appkey))
            {
                appkey = systemParamValue.getParamValue("3035200605", "7");
            }
            
            string server = systemParamValue.getParamValue("3035200605", "5");
            string sendUrl = "";
            if (!string.IsNullOrEmpty(server))
            {
                // The query path depends on the configured base. A base of the form X/shop gives
                // X/shop/ecOd/queryElectricKp.action, and a base X gives
                // X/shop/buyer/allow/ecOd/queryElectricKp.action.
                if (server.Contains("shop"))
                {
                    sendUrl = server + "/ecOd/queryElectricKp.action";
                }
                else
                {
                    sendUrl = server + "/shop/buyer/allow/ecOd/queryElectricKp.action";
                }

            }
            else
            {
                // The server address is checked before the key, so a missing server is reported
                // first. Both checks throw before any request is sent.
                throw new Exception("未设置税控电子开票服务器地址,参数[3035200605]");
            }
            if (string.IsNullOrEmpty(appkey))
            {
                throw new Exception("未设置税控电子开票秘钥");
            }
            // The request is logged to dbLog and to the system log. sjson is still empty at this
            // point, so only the URL is recorded.
            dbLog.LogMessage("电子发票查询请求:" + sendUrl + "?order=" + sjson);
            InsertSystemLog("电子发票查询请求:" + sendUrl + "?order=" + sjson);
            com.aisino.DESDZFP des = new com.aisino.DESDZFP();

            // The request names the caller by AppKey (identity) and lists exactly one order
            // number, the serial number Fpqqlsh.
            QueryElectricKp2 electic = new QueryElectricKp2();
            electic.identity = appkey;
            List<string> list = new List<string>() { Fpqqlsh };
            electic.orderno = list;
            sjson = JsonConvert.SerializeObject(electic);

            // The JSON is encrypted with DESDZFP and sent as the urlencoded form field "order";
            // the reply is logged before it is parsed.
            sResult = DoHttpPost.DoPostUrlencoded("order=" + des.Encrypt(sjson), sendUrl);
            dbLog.LogMessage("电子发票开票返回:" + sResult);
            InsertSystemLog("电子发票开票返回:" + sResult);
            queryElectricKp = JsonConvert.DeserializeObject<QueryElectricKpResult>(sResult);
            // The call succeeds only when result is "success" and the first list entry has status
            // "2", compared as text. Only entry 0 is read, which matches the single order number
            // sent.
            if (queryElectricKp.result == "success" && PublicFuction.CNullToStr(queryElectricKp.list[0].c_status) == "2")
            {
                url = queryElectricKp.list[0].c_url;

                // Unlike the provider branches, this path writes only BillPDFUrl and leaves
                // BillJPGUrl unchanged.
                string SqlUpdateJPG = "update Bill_BillUsed set BillPDFUrl='" + EscapeSql(queryElectricKp.list[0].c_url) + "' where ID=" + BillUsedID;
                DataSource.Execute(SqlUpdateJPG);
            }
            else
            {
                // Any other reply, including a status other than "2", surfaces as an exception
                // that carries the service's errorMsg.
                throw new Exception(queryElectricKp.errorMsg);
            }
            
            return url;
        }

        /// <summary>
        /// Shortest form: it calls the 13-argument overload with IsRefunds 0, an empty
        /// bankCardNumber and BDID 0.
        /// </summary>
        public string PostDZFPBillInfo(string BillNum, string BillCode, string BillTitle, string Remark, string ChargePaymentID, string ChargePreID, string NewBillTitle, string CustomerTaxCode, string CustomerAddressPhone, string CustomerBankAccount)
        {

            return PostDZFPBillInfo(BillNum, BillCode, BillTitle, Remark, ChargePaymentID, ChargePreID, NewBillTitle, CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, 0, "", 0);
        }

        /// <summary>
        /// Passes BDID through and fills the rest of the longest overload's parameters with zeros
        /// and empty strings; chyy is sent as "".
        /// </summary>
        public string PostDZFPBillInfo(string BillNum, string BillCode, string BillTitle, string Remark, string ChargePaymentID, string ChargePreID, string NewBillTitle, string CustomerTaxCode, string CustomerAddressPhone, string CustomerBankAccount, int IsRefunds, string bankCardNumber, int BDID)
        {
            return PostDZFPBillInfo(BillNum, BillCode, BillTitle, Remark, ChargePaymentID, ChargePreID, NewBillTitle, CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, IsRefunds, bankCardNumber, 0, 0, BDID, 0, "", "", "", 0, 0, 0, "", "");
        }

        /// <summary>
        /// Same as the 13-argument overload except that chyy is passed through instead of an empty
        /// string.
        /// </summary>
        public string PostDZFPBillInfo(string BillNum, string BillCode, string BillTitle, string Remark, string ChargePaymentID, string ChargePreID, string NewBillTitle, string CustomerTaxCode, string CustomerAddressPhone, string CustomerBankAccount, int IsRefunds, string bankCardNumber, int BDID, string chyy)
        {
            return PostDZFPBillInfo(BillNum, BillCode, BillTitle, Remark, ChargePaymentID, ChargePreID, NewBillTitle, CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, IsRefunds, bankCardNumber, 0, 0, BDID, 0, "", "", "", 0, 0, 0, chyy, "");
        }
    }
}
