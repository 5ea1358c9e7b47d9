/*
 * Issues a bill for a mobile request along one of four paths, chosen in this order. Path 1 passes
 * an original bill (YBillType, YBillNum) to BillTax.ChargeDzBill. Path 2 sends an order's payments
 * to Wygl_APP_ZBill_InputSave and may sign the result through a provider chosen by a system
 * parameter. Path 3 records a hand-entered bill number through Wygl_APP_Bill_InputSave. Path 4
 * hands everything to ChargeDao.AppPrintBillNo. Each path leaves its outcome in returnTable: a
 * first row with a BillNum column becomes the response record, otherwise the first cell is read as
 * the error text. Thrown exceptions become response code 4000, after which company-specific rules
 * may rewrite the code or message. SaveDZReceiptUrl builds and stores the report URL used as a
 * receipt image.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Web;
using SydeBex.Entity.Charge;
using SydeBex.Entity.MobileAuthorization;
using SydeBex.Entity.Wygl;
using SydeBex.Entity.Wygl.Tree;
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;


namespace SydeBex.BLL.Charge
{
    public partial class ChargeBll
    {
        /// <summary>
        /// 移动端器开票
        /// </summary>
        public ResponseData AppPrintBillNo(ChargeOrderDetailEntity queryEneity)
        {
            
         
                // The response starts as success (0000) and is created outside the try so the
                // catch can fill it; branches that set only NWErrMsg, such as the no-record cases,
                // still return code 0000.
                ResponseData r = new ResponseData();

                r.Record = new List<object>();

                r.NWRespCode = "0000";
                r.NWErrMsg = "处理成功！";
            try
            {
                WyglClass.Charge.ChargeDao da = new WyglClass.Charge.ChargeDao();
                // For company ID 172 with no DBID in the request, the DBID is taken from the first
                // row GetSubHouseID returns for the house, so that the partition routing below can
                // apply; with HouseID 0 or no row the DBID stays as sent.
                if (COSystemLib.Ado.SystemCompany.Company.CompanyID == 172 && COSystemLib.Base.PublicFuction.CNullToInt(queryEneity.DBID) == 0)
                {
                    if (queryEneity.HouseID > 0)
                    {
                        DataTable dt = da.GetSubHouseID(COSystemLib.Base.PublicFuction.CNullToStr(queryEneity.HouseID));
                        if (dt.Rows.Count > 0)
                        {
                            queryEneity.DBID = COSystemLib.Base.PublicFuction.CNullToInt(dt.Rows[0]["DBID"]).ToString();
                        }
                    }
                }
                var connString = "";
                // A partition connection is chosen only when UsingDBAccess is positive and DBID is
                // above 1; DBID 0 or 1 leaves connString empty, which the later connString checks
                // treat as the default database.
                if (queryEneity.UsingDBAccess > 0)
                {
                    if (COSystemLib.Base.PublicFuction.CNullToInt(queryEneity.DBID) > 1)
                    {
                        connString = SubConnStringRouteByDBID(queryEneity.DBID);
                        // An unknown DBID stops the request here; the catch turns the message into
                        // a 4000 response.
                        if (connString == "") throw new Exception("参数[分区数据库编号]未找到对应的分区数据库链接");
                    }
                }
                // returnFlag stays 100 unless Path 4 sets it through its out parameter, and it is
                // read only when returnTable comes back with no rows.
                int returnFlag = 100;
                DataTable returnTable = new DataTable();
                // Path 1 runs when both an original bill type above 0 and a non-empty original
                // bill number are sent.
                if (queryEneity.YBillType > 0 && COSystemLib.Base.PublicFuction.CNullToStr(queryEneity.YBillNum) != "")
                {
                    if (COSystemLib.Ado.SystemCompany.Company.CompanyID == 221)
                    {
                        // The query counts payment rows of the original bill whose area and charge
                        // item have no tax row, or a tax row with both Lslbs and TaxRate at 0. The
                        // prepayment table is counted only when the payment count is 0, so exactly
                        // one rCount row comes back.
                        var sqltax= @"declare @rCount int
select @rCount=Count(1)
from Wygl_Charge_ChargePayment a with(nolock)
left join Wygl_ChargeItem_Tax_House b with(nolock) on a.PrecinctID=b.HouseID and a.ChargeItemID=b.ChargeItemID
where a.BillNo=@YBillNum and a.BillType=@YBillType and a.BillCode=@YBillCode and (b.ID is null or(b.ID is not null and isnull(b.Lslbs,0)=0 and isnull(b.TaxRate,0)=0))
set @rCount=isnull(@rCount,0)
if(@rCount<>0)
begin
	select @rCount rCount
end
else
begin
	select @rCount=Count(1)
	from Wygl_Charge_PrePaymentDetail a with(nolock)
	left join Wygl_ChargeItem_Tax_House b with(nolock) on a.PrecinctID=b.HouseID and a.ChargeItemID=b.ChargeItemID
	where a.BillNum=@YBillNum and a.BillType=@YBillType and a.BillCode=@YBillCode and (b.ID is null or(b.ID is not null and isnull(b.Lslbs,0)=0 and isnull(b.TaxRate,0)=0))
	set @rCount=isnull(@rCount,0)
	select @rCount rCount
end";
                        COSystemLib.Base.ParameterList taxParameter = new COSystemLib.Base.ParameterList();
                        taxParameter.addParameter("@YBillNum", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(queryEneity.YBillNum));
                        taxParameter.addParameter("@YBillType", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(queryEneity.YBillType));
                        taxParameter.addParameter("@YBillCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(queryEneity.YBillCode));
                        DataTable dtCount = new DataTable();
                        COSystemLib.DataSource.Query(sqltax, taxParameter, dtCount);
                        // Any positive count blocks issuing for company ID 221 before BillTax is
                        // called.
                        if (dtCount != null && dtCount.Rows.Count > 0 && COSystemLib.Base.PublicFuction.CNullToInt(dtCount.Rows[0][0]) > 0)
                        {
                            throw new Exception("开票失败，未配置【区域收费项目税率设置】税率，请检查！");
                        }
                    }
                    // A new order number from GuidTo16String is sent on each call, so
                    // queryEneity.OrderNo is not passed to ChargeDzBill.
                    string OrderNo = GuidTo16String();
                    WyglClass.Charge.BillTax bt = new WyglClass.Charge.BillTax();
                    returnTable = bt.ChargeDzBill(OrderNo, PublicFuction.CNullToStr(queryEneity.BillTitle), PublicFuction.CNullToStr(queryEneity.CustomerTaxCode),
                        PublicFuction.CNullToStr(queryEneity.CustomerAddressPhone), PublicFuction.CNullToStr(queryEneity.CustomerBankAccount),
                        PublicFuction.CNullToStr(queryEneity.BillRemark), PublicFuction.CNullToStr(queryEneity.YBillType),
                        PublicFuction.CNullToStr(queryEneity.YBillNum), PublicFuction.CNullToStr(queryEneity.YBillCode), PublicFuction.CNullToStr(queryEneity.Email));
                 
                }
                else if (queryEneity.BillType > 0 && queryEneity.BillType != PublicFuction.CNullToInt(GetDZBillType()) && GetIsQD(PublicFuction.CNullToStr(queryEneity.BillType)) == 0)
                {
                    // Path 2 needs a positive BillType that differs from GetDZBillType and for
                    // which GetIsQD returns 0; the order's detail rows are read into returnTable
                    // first.
                    COSystemLib.Base.ReturnCode rt = new COSystemLib.Base.ReturnCode();
                    COSystemLib.Base.ParameterList parameter = new COSystemLib.Base.ParameterList();
                    parameter.addParameter("@OrderNo", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(queryEneity.OrderNo));
                    if (connString != "")
                    {
                        // The stored connection string is decrypted before use, and the same
                        // pattern repeats for each partition call below.
                        SqlConnection conn = new SqlConnection(PublicFuction.Decrypt(connString));
                        rt = COSystemLib.DataSource.RunProc(conn,"Charge_API_ChargeOrderDetailSearch", parameter, returnTable);
                    }
                    else
                    {
                        rt = COSystemLib.DataSource.RunProc("Charge_API_ChargeOrderDetailSearch", parameter, returnTable);
                    }
                    // A negative procedure code is reported as an order that does not exist.
                    if (rt.Code < 0)
                    {
                        throw new Exception("该订单在系统中不存在");
                    }
                    // Only row 0's BillNo is checked; a non-empty value there means the order
                    // already has a bill.
                    if (returnTable.Rows.Count > 0 && PublicFuction.CNullToStr(returnTable.Rows[0]["BillNo"]) != "")
                    {
                        throw new Exception("订单已开票，请勿重复开票：" + PublicFuction.CNullToStr(queryEneity.OrderNo));

                    }



                    if (returnTable.Rows.Count > 0)
                    {
                        // Payment IDs are split by ChargeType into three comma lists: type 1 into
                        // PaymentIDs, type 2 into PaymentIDs2, type 3 into PaymentIDs3. Rows with
                        // ChargePaymentID 0 or another type are skipped. E.g. rows (11, type 1),
                        // (12, type 2), (13, type 1) give "11,13", "12" and "".
                        string PaymentIDs = "";
                        string PaymentIDs2 = "";
                        string PaymentIDs3 = "";

                        // HouseID comes from row 0 only and is later passed to SaveDZReceiptUrl.
                        long HouseID = COSystemLib.Base.PublicFuction.CNullToInt(returnTable.Rows[0]["HouseID"]);
                        for (int i = 0; i < returnTable.Rows.Count; i++)
                        {
                            if (PublicFuction.CNullToInt64(returnTable.Rows[i]["ChargePaymentID"]) > 0)
                            {
                                if (PublicFuction.CNullToInt(returnTable.Rows[i]["ChargeType"]) == 2)
                                    PaymentIDs2 = PaymentIDs2 + PublicFuction.CNullToStr(returnTable.Rows[i]["ChargePaymentID"]) + ",";
                                else if (PublicFuction.CNullToInt(returnTable.Rows[i]["ChargeType"]) == 3)
                                    PaymentIDs3 = PaymentIDs3 + PublicFuction.CNullToStr(returnTable.Rows[i]["ChargePaymentID"]) + ",";
                                else if (PublicFuction.CNullToInt(returnTable.Rows[i]["ChargeType"]) == 1)
                                    PaymentIDs = PaymentIDs + PublicFuction.CNullToStr(returnTable.Rows[i]["ChargePaymentID"]) + ",";

                            }

                        }
                        // The trailing comma is cut from each non-empty list; empty lists stay
                        // empty.
                        if (PaymentIDs2.Length > 0)
                        {
                            PaymentIDs2 = PaymentIDs2.Substring(0, PaymentIDs2.Length - 1);
                        }
                        if (PaymentIDs3.Length > 0)
                        {
                            PaymentIDs3 = PaymentIDs3.Substring(0, PaymentIDs3.Length - 1);
                        }
                        if (PaymentIDs.Length > 0)
                        {
                            PaymentIDs = PaymentIDs.Substring(0, PaymentIDs.Length - 1);
                        }

                        // Only the type 1 and type 2 lists are checked for a bill already in
                        // progress; a result of 1 from either check stops the request.
                        if (da.GetIsBillInput(PaymentIDs, connString) == 1 || da.GetPreIsBillInput(PaymentIDs2, connString)==1)
                        {
                            throw new Exception("正在开票中，请勿重复开票");
                        }
                        // returnTable is replaced so the save procedure's output does not mix with
                        // the order detail rows read above.
                        returnTable = new DataTable();
                        COSystemLib.Base.ParameterList parameter2 = new COSystemLib.Base.ParameterList();
                        parameter2.addParameter("@BillType", SqlDbType.VarChar, 10, queryEneity.BillType);
                        parameter2.addParameter("@BillTitle", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(queryEneity.BillTitle));
                        parameter2.addParameter("@ChargePaymentIDs", SqlDbType.VarChar, 8000, PaymentIDs);
                        parameter2.addParameter("@ChargePreIDS", SqlDbType.VarChar, 8000, PaymentIDs2);
                        parameter2.addParameter("@ChargeDepositIDS", SqlDbType.VarChar, 8000, PaymentIDs3);
                        parameter2.addParameter("@BillRemark", SqlDbType.VarChar, 8000, PublicFuction.CNullToStr(queryEneity.BillRemark));
                        // The request's UserID is used when positive, otherwise the signed-in
                        // user's ID.
                        parameter2.addParameter("@UserID", SqlDbType.BigInt, 8, queryEneity.UserID > 0 ? queryEneity.UserID : SystemUsers.UserID);

                        COSystemLib.Base.ReturnCode rt2 = new COSystemLib.Base.ReturnCode();

                        if (connString != "")
                        {
                            SqlConnection conn = new SqlConnection(PublicFuction.Decrypt(connString));
                            rt2 = COSystemLib.DataSource.RunProc(conn,"Wygl_APP_ZBill_InputSave", parameter2, returnTable);
                        }
                        else
                        {
                            rt2 = COSystemLib.DataSource.RunProc("Wygl_APP_ZBill_InputSave", parameter2, returnTable);
                        }
                        // On failure the first cell of the returned table, when there is a row,
                        // becomes the message; otherwise the numeric code is shown.
                        if (rt2.Code < 0)
                        {
                            throw new Exception("开票失败：" + (returnTable.Rows.Count > 0 ? PublicFuction.CNullToStr(returnTable.Rows[0][0]) : PublicFuction.CNullToStr(rt2.Code)));
                        }

                        // When BillType equals GetDZReceiptType, system parameter 3035200610/11
                        // selects the signing call: 3 runs SignatureNuonuo, 2 SignatureBaiwang and
                        // 4 SignatureWangQiYun. Each then copies the image and PDF URLs found by
                        // GetCodeJPG into row 0. The parameter is read again for each check, so at
                        // most one of these three blocks runs.
                        if (queryEneity.BillType == PublicFuction.CNullToInt(GetDZReceiptType()) && COSystemLib.Base.PublicFuction.CNullToInt(new COSystemLib.Ado.SystemParamValue().getParamValue("3035200610", "11")) == 3)
                        {

                            if (returnTable.Rows.Count > 0)
                            {
                                // A result without a BillNum column is an error row whose first
                                // cell is the message; NWRespCode stays 0000 in that case.
                                if (returnTable.Columns.Contains("BillNum"))
                                {
                                    da.SignatureNuonuo(PublicFuction.CNullToStr(returnTable.Rows[0]["BillNum"]), PublicFuction.CNullToStr(returnTable.Rows[0]["BillCode"]), PublicFuction.CNullToStr(returnTable.Rows[0]["BillType"]), "", "", "");
                                    //图片地址
                                    DataTable dtCode = GetCodeJPG(PublicFuction.CNullToStr(returnTable.Rows[0]["BillNum"]), PublicFuction.CNullToStr(returnTable.Rows[0]["BillCode"]), PublicFuction.CNullToStr(returnTable.Rows[0]["BillType"]),"");
                                    if (dtCode.Rows.Count > 0)
                                    {
                                        // The looked-up URLs overwrite row 0 so that the shared
                                        // ending below copies them into the response record.
                                        returnTable.Rows[0]["BillJPGUrl"] = dtCode.Rows[0]["BillJPGUrl"];
                                        returnTable.Rows[0]["BillPDFUrl"] = dtCode.Rows[0]["BillPDFUrl"];
                                    }
                                }
                                else
                                {
                                    r.NWErrMsg = "处理失败：" + PublicFuction.CNullToStr(returnTable.Rows[0][0]);
                                }

                            }
                        }
                        // Same pattern as the block above, but the Baiwang call and its GetCodeJPG
                        // lookup also receive connString and the bill remark.
                        if (queryEneity.BillType == PublicFuction.CNullToInt(GetDZReceiptType()) && COSystemLib.Base.PublicFuction.CNullToInt(new COSystemLib.Ado.SystemParamValue().getParamValue("3035200610", "11")) == 2)
                        {

                            if (returnTable.Rows.Count > 0)
                            {
                                if (returnTable.Columns.Contains("BillNum"))
                                {
                                    //百望云
                                    da.SignatureBaiwang(PublicFuction.CNullToStr(returnTable.Rows[0]["BillNum"]), PublicFuction.CNullToStr(returnTable.Rows[0]["BillCode"]), PublicFuction.CNullToStr(returnTable.Rows[0]["BillType"]), PublicFuction.CNullToStr(queryEneity.BillRemark), connString);
                                    //图片地址
                                    DataTable dtCode = GetCodeJPG(PublicFuction.CNullToStr(returnTable.Rows[0]["BillNum"]), PublicFuction.CNullToStr(returnTable.Rows[0]["BillCode"]), PublicFuction.CNullToStr(returnTable.Rows[0]["BillType"]), connString);
                                    if (dtCode.Rows.Count > 0)
                                    {
                                        returnTable.Rows[0]["BillJPGUrl"] = dtCode.Rows[0]["BillJPGUrl"];
                                        returnTable.Rows[0]["BillPDFUrl"] = dtCode.Rows[0]["BillPDFUrl"];
                                    }
                                }
                                else
                                {
                                    r.NWErrMsg = "处理失败：" + PublicFuction.CNullToStr(returnTable.Rows[0][0]);
                                }

                            }
                        }
                        // Value 4 routes to SignatureWangQiYun, followed by the same URL copy.
                        if (queryEneity.BillType == PublicFuction.CNullToInt(GetDZReceiptType()) && COSystemLib.Base.PublicFuction.CNullToInt(new COSystemLib.Ado.SystemParamValue().getParamValue("3035200610", "11")) == 4)
                        {

                            if (returnTable.Rows.Count > 0)
                            {
                                if (returnTable.Columns.Contains("BillNum"))
                                {
                                    da.SignatureWangQiYun(PublicFuction.CNullToStr(returnTable.Rows[0]["BillNum"]), PublicFuction.CNullToStr(returnTable.Rows[0]["BillCode"]), PublicFuction.CNullToStr(returnTable.Rows[0]["BillType"]));
                                    //图片地址
                                    DataTable dtCode = GetCodeJPG(PublicFuction.CNullToStr(returnTable.Rows[0]["BillNum"]), PublicFuction.CNullToStr(returnTable.Rows[0]["BillCode"]), PublicFuction.CNullToStr(returnTable.Rows[0]["BillType"]), "");
                                    if (dtCode.Rows.Count > 0)
                                    {
                                        returnTable.Rows[0]["BillJPGUrl"] = dtCode.Rows[0]["BillJPGUrl"];
                                        returnTable.Rows[0]["BillPDFUrl"] = dtCode.Rows[0]["BillPDFUrl"];
                                    }
                                }
                                else
                                {
                                    r.NWErrMsg = "处理失败：" + PublicFuction.CNullToStr(returnTable.Rows[0][0]);
                                }

                            }
                        }
                        // With GetDZReceiptType2 and parameter value 0 no provider is called;
                        // SaveDZReceiptUrl builds one report URL, which fills both the image and
                        // PDF columns.
                        if (queryEneity.BillType == PublicFuction.CNullToInt(GetDZReceiptType2()) && COSystemLib.Base.PublicFuction.CNullToInt(new COSystemLib.Ado.SystemParamValue().getParamValue("3035200610", "11")) == 0)
                        {
                            if (returnTable.Rows.Count > 0)
                            {
                                if (returnTable.Columns.Contains("BillNum"))
                                {
                                    string sss = SaveDZReceiptUrl(PublicFuction.CNullToStr(returnTable.Rows[0]["BillNum"]), PublicFuction.CNullToStr(returnTable.Rows[0]["BillCode"]), PublicFuction.CNullToStr(returnTable.Rows[0]["BillType"]), HouseID);
                                    returnTable.Rows[0]["BillJPGUrl"] = sss;
                                    returnTable.Rows[0]["BillPDFUrl"] = sss;

                                }
                            }
                        }
                    }
                    else
                    {
                        // With no detail rows, only NWErrMsg signals the failure; the record list
                        // stays empty.
                        r.NWErrMsg = "处理失败：没有待开票的记录";
                    }

                }
                else if (PublicFuction.CNullToStr(queryEneity.BillNum) != "")
                {
                    // Path 3 records a hand-entered BillNum against payment IDs taken from charge
                    // detail IDs, contract number or bill number. Only the first non-empty of
                    // these three sources is used.
                    COSystemLib.Base.ReturnCode rt2 = new COSystemLib.Base.ReturnCode();
                    //发票补录
                    if (PublicFuction.CNullToStr(queryEneity.BillCode) == "")
                    {
                        // A bill number without a bill code is refused before any database call.
                        r.NWErrMsg = "处理失败：票据号码必须有票据代码";

                    }
                    else
                    {
                        string ChargePaymentIDs = "";


                        if (PublicFuction.CNullToStr(queryEneity.ChargeDetailIDList) != "")
                        {
                            ChargePaymentIDs = GetChargePaymentByChargeDetailID(queryEneity.ChargeDetailIDList, connString, 1);
                        }
                        else if (PublicFuction.CNullToStr(queryEneity.ContractNo) != "")
                        {
                            ChargePaymentIDs = GetChargePaymentByContractNo(queryEneity.ContractNo, connString, 1);
                        }
                        else if (PublicFuction.CNullToStr(queryEneity.BillNo) != "")
                        {
                            ChargePaymentIDs = GetChargePaymentByBillNo(queryEneity.BillNo, connString, 1);
                        }
                        // An empty ID list, whether from no source or no match, ends with the
                        // no-record message instead of a save.
                        if (ChargePaymentIDs != "")
                        {
                            COSystemLib.Base.ParameterList parameter3 = new COSystemLib.Base.ParameterList();
                            parameter3.addParameter("@BillNum", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(queryEneity.BillNum));
                            parameter3.addParameter("@BillCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(queryEneity.BillCode));
                            // The bill type saved here is GetDZBillType rather than the request's
                            // BillType.
                            parameter3.addParameter("@BillType", SqlDbType.VarChar, 10, GetDZBillType());
                            parameter3.addParameter("@BillTitle", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(queryEneity.BillTitle));
                            parameter3.addParameter("@ChargePaymentIDs", SqlDbType.VarChar, 8000, ChargePaymentIDs);
                            parameter3.addParameter("@BillJPGUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(queryEneity.BillJPGUrl));
                            parameter3.addParameter("@BillPDFUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(queryEneity.BillJPGUrl));
                            parameter3.addParameter("@CustomerTaxCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(queryEneity.CustomerTaxCode));
                            parameter3.addParameter("@CustomerAddressPhone", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(queryEneity.CustomerAddressPhone));
                            parameter3.addParameter("@CustomerBankAccount", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(queryEneity.CustomerBankAccount));
                            parameter3.addParameter("@BillRemark", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(queryEneity.BillRemark));
                            parameter3.addParameter("@UserID", SqlDbType.BigInt, 8, queryEneity.UserID > 0 ? queryEneity.UserID : SystemUsers.UserID);
                            rt2 = new COSystemLib.Base.ReturnCode();
                            if (connString != "")
                            {
                                SqlConnection conn = new SqlConnection(PublicFuction.Decrypt(connString));
                                rt2 = COSystemLib.DataSource.RunProc(conn,"Wygl_APP_Bill_InputSave", parameter3, returnTable);
                            }
                            else
                            {
                                rt2 = COSystemLib.DataSource.RunProc("Wygl_APP_Bill_InputSave", parameter3, returnTable);
                            }
                            if (rt2.Code < 0)
                            {
                                throw new Exception("开票失败：" + (returnTable.Rows.Count > 0 ? PublicFuction.CNullToStr(returnTable.Rows[0][0]) : PublicFuction.CNullToStr(rt2.Code)));
                            }
                        }
                        else
                        {
                            r.NWErrMsg = "处理失败：没有待开票的记录";
                        }
                    }
                }
                else
                {
                    #region 特定要素判断

                    // For a type where GetIsQD returns 1, the order's payments are grouped by
                    // their charge standard's TDYS value, with an empty value counting as one
                    // group. More than one group returns 4000 at once, which also skips the
                    // company rules after the catch.
                    if (GetIsQD(PublicFuction.CNullToStr(queryEneity.BillType)) == 1)
                    {
                        string sql2 = @"select COUNT(1) rCount
from(
select isnull(c.TDYS,'') TDYS from  wygl_charge_Orders o with(nolock) 
inner join Wygl_Charge_Alipay  a with(nolock) ON o.ID = a.OrderID
inner JOIN Wygl_Charge_AlipayRelation b with(nolock) ON  a.ID = b.AlipayID		
inner join Wygl_Charge_ChargePayment p  with(nolock) on  b.ChargePaymentID=p.ID 
inner join Wygl_Charge_ChargeStandard c with(nolock) on c.ID=p.ChargeID
where o.OrderNo=@OrderNo
group by isnull(c.TDYS,''))a";
                        COSystemLib.Base.ParameterList orderParameter = new COSystemLib.Base.ParameterList();
                        orderParameter.addParameter("@OrderNo", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(queryEneity.OrderNo));
                        DataTable dt11 = new DataTable();
                        COSystemLib.DataSource.Query(sql2, orderParameter, dt11);
                        // COUNT over the grouped rows always yields one row, so row 0 exists; e.g.
                        // TDYS values "X", "X" and empty give 2 groups and fail.
                        int tdysCount = PublicFuction.CNullToInt(dt11.Rows[0][0]);
                        if (tdysCount > 1)
                        {

                            r.NWErrMsg = "处理失败：特定要素必须单独缴款开全电票，请去电脑端票据补录";
                            r.NWRespCode = "4000";
                            return r;

                        }
                    }


                    #endregion


                    // Path 4 gives ChargeDao.AppPrintBillNo the whole request and receives
                    // returnFlag through its out parameter.
                    returnTable = da.AppPrintBillNo(queryEneity.OrderNo, queryEneity.ChargeDetailIDList, queryEneity.ContractNo,
                        PublicFuction.CNullToStr(queryEneity.BillTitle), PublicFuction.CNullToStr(queryEneity.CustomerTaxCode), PublicFuction.CNullToStr(queryEneity.CustomerAddressPhone),
                        PublicFuction.CNullToStr(queryEneity.CustomerBankAccount),
                        queryEneity.KPRUserName, queryEneity.FHRUserName, PublicFuction.CNullToStr(queryEneity.BillRemark), queryEneity.DBID, queryEneity.Email, queryEneity.Uid, queryEneity.GmfLxfs, PublicFuction.CNullToStr(queryEneity.ListStandard), queryEneity.UserID, out returnFlag, PublicFuction.CNullToStr(queryEneity.sslkly),
                        PublicFuction.CNullToInt(queryEneity.BillType), PublicFuction.CNullToStr(queryEneity.Tdys), PublicFuction.CNullToStr(queryEneity.BillNo), PublicFuction.CNullToStr(queryEneity.carNum));
                }

                // This ending is shared by all four paths: a row with a BillNum column becomes the
                // single response record, and BillJPG repeats BillJPGUrl.
                if (returnTable.Rows.Count > 0)
                {
                    if (returnTable.Columns.Contains("BillNum"))
                    {
                        ResultBillInfoEntity result = new ResultBillInfoEntity();
                        result.BillCode = PublicFuction.CNullToStr(returnTable.Rows[0]["BillCode"]);
                        result.BillNum = PublicFuction.CNullToStr(returnTable.Rows[0]["BillNum"]);
                        result.BillType = PublicFuction.CNullToStr(returnTable.Rows[0]["BillType"]);
                        result.BillJPGUrl = PublicFuction.CNullToStr(returnTable.Rows[0]["BillJPGUrl"]);
                        result.BillPDFUrl = PublicFuction.CNullToStr(returnTable.Rows[0]["BillPDFUrl"]);
                        result.BillJPG = result.BillJPGUrl;

                        r.Record.Add(result);
                        //可能会EXECEL导入带上公司名称
                        var ext = PublicFuction.CNullToStr(queryEneity.CompanyName);
                        // A company name, when sent, is written to the issued bill in
                        // Bill_BillUsed, but only if the serial rule for BillType '3' has
                        // SjTaxType 1. The update runs on the partition when connString is set.
                        if (!string.IsNullOrEmpty(ext))
                        {
                            string sqlstr = @"declare @sjTaxType int
                                           select @sjTaxType=SjTaxType from Bill_BillBookSerailRule where BillType='3'
                                           if(@sjTaxType=1)
                                           begin
                                           	 update Bill_BillUsed set CompanyName=@CompanyName where BillNum=@BillNum and BillType=@BillType and BillCode=@BillCode
                                           end";
                            COSystemLib.Base.ParameterList parameter3 = new COSystemLib.Base.ParameterList();
                            parameter3.addParameter("@BillNum", SqlDbType.VarChar, 1000, result.BillNum);
                            parameter3.addParameter("@BillCode", SqlDbType.VarChar, 1000, result.BillCode);
                            parameter3.addParameter("@BillType", SqlDbType.VarChar, 10, result.BillType);
                            parameter3.addParameter("@CompanyName", SqlDbType.VarChar, 1000, ext);
                            if (connString != "")
                            {
                                SqlConnection conn = new SqlConnection(PublicFuction.Decrypt(connString));
                                COSystemLib.DataSource.Execute(conn, sqlstr, parameter3);
                            }
                            else
                            {
                                COSystemLib.DataSource.Execute(sqlstr, parameter3);
                            }
                        }
                        //北京开具电子票上传
                        if (result.BillPDFUrl != "" && COSystemLib.Ado.SystemCompany.Company.CompanyID == 2)
                        {
                            long PrecinctID = PublicFuction.CNullToInt64(returnTable.Rows[0]["PrecinctID"]);
                            string BillTypeID = PublicFuction.CNullToStr(returnTable.Rows[0]["BillTypeID"]);
                            string BillCode = result.BillCode;
                            string BillNum = result.BillNum;

                            if (PublicFuction.CNullToStr(queryEneity.OrderNo) != "")
                            {
                                // With an OrderNo, the bill is sent to PushToCounpHouseERP with
                                // the first argument 1, on the partition connection when one is
                                // set.
                                Action handle3 = delegate
                                {
                                    WyglClass.Charge.ChargeDao da3=new WyglClass.Charge.ChargeDao();
                                    if (connString != "")
                                    {
                                        SqlConnection conn3 = new SqlConnection(PublicFuction.Decrypt(connString));
                                        da3.PushToCounpHouseERP(1,BillTypeID,BillCode,BillNum,conn3);
                                    }
                                    else
                                    {
                                        da3.PushToCounpHouseERP(1, BillTypeID, BillCode, BillNum);
                                    }  
                                };                         
                                // BeginInvoke runs the delegate on a thread-pool thread and
                                // nothing waits for it, so the response returns without the push
                                // finishing and its exceptions do not reach this method's catch.
                                handle3.BeginInvoke(null, null);
                            }
                            else
                            {
                                // Without an OrderNo, row 0's AutoUserID and ChargePaymentID feed
                                // PushIOT and PushChargeDetailToERP. The connection is created
                                // here, before the delegate runs, and is null for the default
                                // database.
                                long UserID = PublicFuction.CNullToInt64(returnTable.Rows[0]["AutoUserID"]);
                                string ChargePaymentID = PublicFuction.CNullToStr(returnTable.Rows[0]["ChargePaymentID"]);
                                SqlConnection conn = connString != "" ? new SqlConnection(PublicFuction.Decrypt(connString)) : null;

                                Action handle = delegate()
                                {
                                    //推送IOT
                                    ChargeBll charge = new ChargeBll();
                                    charge.PushIOT(ChargePaymentID, BillCode, BillNum, UserID,"");

                                    //推送账房开票信息
                                    WyglClass.Charge.ChargeDao da2 = new WyglClass.Charge.ChargeDao();
                                    da2.PushChargeDetailToERP(ChargePaymentID, 0,conn);
                                };
                                handle.BeginInvoke(null, null);
                            }
                        }

                    }

                }
                else if (returnFlag < 0)
                {
                    // A negative returnFlag with no bill row reports 4000, except for company ID
                    // 172, which keeps 0000.
                    if (!(COSystemLib.Ado.SystemCompany.Company.CompanyID == 172))
                    {
                        r.NWRespCode = "4000";//标记失败,加快失败通知效率
                    }else{
                        r.NWRespCode = "0000";
                    }
                    if (returnTable.Rows.Count > 0)
                    {
                        // The message is the first cell when a row exists, otherwise the flag
                        // itself; e.g. returnFlag -2 gives "处理失败：未知错误-2".
                        r.NWErrMsg = "处理失败：" + PublicFuction.CNullToStr(returnTable.Rows[0][0]);
                    }
                    else
                    {
                        r.NWErrMsg = "处理失败：未知错误" + returnFlag;
                    }
                }
                // RecordCount is set to 1 whenever the try block completes, even if no record was
                // added.
                r.RecordCount = 1;
         }
         catch (Exception ex)
         {
             // Every exception thrown above, including the validation ones, ends here as 4000 with
             // its message.
             r.NWRespCode = "4000";//标记失败,加快失败通知效率
             r.NWErrMsg = "处理失败：" + ex.Message;
         }

                #region 禁水禁电309开票失败不通知oms
                // These rules run after the catch, so they also rewrite messages that came from
                // exceptions. For company ID 172, a message containing "此单据暂未开票" is turned back
                // into 0000.
                if (COSystemLib.Ado.SystemCompany.Company.CompanyID == 172)
                {
                    if (r.NWErrMsg.Contains("此单据暂未开票"))
                    {
                        r.NWRespCode = "0000";//失败的不通知
                    }
                }
               
                #endregion

                #region 银川-发票开具中，请耐心等待邮箱通知
                // For company ID 221, either of the two message texts is replaced by the
                // wait-for-email text; NWRespCode is left unchanged.
                if (COSystemLib.Ado.SystemCompany.Company.CompanyID == 221 && r.NWErrMsg.Contains("没有可开票的记录"))
                {
                    r.NWErrMsg = "处理失败：发票开具中，请耐心等待邮箱通知";
                }
                if (COSystemLib.Ado.SystemCompany.Company.CompanyID == 221 && r.NWErrMsg.Contains("请求数据服务器超时"))
                {
                    r.NWErrMsg = "处理失败：发票开具中，请耐心等待邮箱通知";
                }
                #endregion
            return r;

        }

        /// <summary>
        /// Builds the receipt report URL for a used bill and stores it, together with BillFund in
        /// MoneyToUpper form, through SetNreportUrl. The house-specific report setting from
        /// GetNreportUrl is used when present; otherwise system parameter 3035200610/12 is used.
        /// </summary>
        public string SaveDZReceiptUrl(string BillNum, string BillCode, string BillType, long HouseID)
        {
            DataTable dt = GetBillUsed(BillNum, BillCode);

            string BigDateFund = "";
            // Every "?" is removed from the report setting so it can be appended after
            // "RowID=...&".
            string Url = GetNreportUrl(HouseID).Replace("?", "");
            if (Url == "")
            {
             
                Url = PublicFuction.CNullToStr(new COSystemLib.Ado.SystemParamValue().getParamValue("3035200610", "12")).Replace("?","");
            }
            var BillFund = PublicFuction.CNullToStr(dt.Rows[0]["BillFund"]);
            var RowID = PublicFuction.CNullToStr(dt.Rows[0]["ID"]);
       
            // An empty BillFund leaves the upper-case amount empty instead of calling
            // MoneyToUpper.
            if (BillFund != "")
                BigDateFund = MoneyToUpper(BillFund).ToString();
          
            // Reads the current web request, so this needs an HttpContext. The request's host is
            // used only when parameter 3035200610/3 is empty, with https chosen if the current URL
            // contains "https" anywhere.
            string Url2 = HttpContext.Current.Request.Url.AbsoluteUri;
            string TradeUrl = COSystemLib.Base.PublicFuction.CNullToStr(new COSystemLib.Ado.SystemParamValue().getParamValue("3035200610", "3"));

            if (TradeUrl == "")
            {
                if (Url2.IndexOf("https") > -1)
                {
                    TradeUrl = "https://" + HttpContext.Current.Request.Url.Authority;
                }
                else
                {
                    TradeUrl = "http://" + HttpContext.Current.Request.Url.Authority;
                }
            }
            string Url3 = "RowID=" + RowID + "&" + Url;
            string ReceiptUrl = TradeUrl + "/MainUI/MenuProxyNew.aspx?SystemFlag=NReport&" + Url3 + "?RPTX=1";
            // The stored URL is also returned, and the caller writes it into both BillJPGUrl and
            // BillPDFUrl.
            SetNreportUrl(BillNum, BillCode, ReceiptUrl, BigDateFund);
            return ReceiptUrl;
        }
    }
}
