/*
 * Issues an invoice or receipt for a charge request and returns the outcome in a ResponseData; it
 * also builds and stores the report URL for one kind of receipt. AppPrintBillNo first resolves the
 * partition database ID and connection string, then picks one of four paths from which request
 * fields are set: re-issuing from a source bill, saving a bill for an order's payment IDs and then
 * running a signing step, recording a manually entered bill number, or handing the whole request
 * to the DAO. Every path leaves its result rows in dtCheck, and a shared tail turns the first row
 * into a ResultBillInfoEntity. It may also write a company name onto the bill and start a
 * background send. Exceptions become code "4000", and company-specific rules rewrite some messages
 * last. SaveDZReceiptUrl is called from the order path to produce the URL stored for
 * GetDZReceiptType2 receipts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using COSystemLib.Ado;
using COSystemLib.Base;
using WyglClass;
using WyglClass.Charge;
using SydeBex.Entity.Charge;
using SydeBex.Entity;
using System.Data.SqlClient;
using BPM.Client;
using PrideNex;
using System.IO.Compression;
namespace SydeBex.BLL.Charge
{
  public partial class ChargeBll
    {
 
	  /// <summary>
	  /// Starts as success ("0000") with an empty Record list. Failures show up either as code
	  /// "4000" through the catch or the resultCode branch, or only as an overwritten NWErrMsg with
	  /// the code left at "0000", so callers must check both fields.
	  /// </summary>
	  public ResponseData AppPrintBillNo(ChargeOrderDetailEntity queryEneity)
        {
            ResponseData returnEntity = new ResponseData();
            returnEntity.Record = new List<object>();
            returnEntity.NWRespCode = "0000";
            returnEntity.NWErrMsg = "处理成功！";
            try
            {
                ChargeDao dao = new ChargeDao();
				// For company ID 172, a request without a DBID takes it from the house:
				// GetSubHouseID is queried by HouseID and the first row's DBID is written back
				// into queryEneity. Later routing and the DAO call therefore see that value. A
				// HouseID of 0 or an empty result leaves DBID unchanged.
				if (SystemCompany.Company.CompanyID == 172&&PublicFuction.CNullToInt(queryEneity.DBID)==0)
                {
                    if (queryEneity.HouseID > 0)
                    {
                        DataTable dat = dao.GetSubHouseID(PublicFuction.CNullToStr(queryEneity.HouseID));
                        if (dat.Rows.Count > 0)
                        {
                            queryEneity.DBID = PublicFuction.CNullToInt(dat.Rows[0]["DBID"]).ToString();
                        }
                    }
                }
                // An empty connString means the default database. It is filled only when
                // UsingDBAccess is positive and DBID is above 1: DBID "3" is routed through
                // SubConnStringRouteByDBID, while "1" or "0" stays on the default. A routed lookup
                // that comes back empty throws, and the catch below turns that into a failure
                // response.
                string connString = "";
                if (queryEneity.UsingDBAccess > 0)
                {
                    if (PublicFuction.CNullToInt(queryEneity.DBID) > 1)
                    {
                        connString = SubConnStringRouteByDBID(queryEneity.DBID);
                        if (connString == "") { throw new Exception("参数[分区数据库编号]未找到对应的分区数据库链接"); }
                    }
                }
                // Only the final DAO branch changes resultCode, through its ref argument; every
                // other path leaves it at 100. The resultCode < 0 handling after the branches
                // therefore only concerns that path.
                int resultCode = 100;
                // Each path fills dtCheck with its result rows, and the shared tail reads BillNum,
                // BillCode, BillType and the URL columns from its first row.
                DataTable dtCheck = new DataTable();
                #region <单据开票>
                // Path one: a positive source bill type together with a source bill number
                // re-issues from an existing bill through BillTax.ChargeDzBill, whose returned
                // table becomes dtCheck.
                if (queryEneity.YBillType > 0 && PublicFuction.CNullToStr(queryEneity.YBillNum) != "")
                {
					// For company ID 221, the query counts lines of the source bill whose house
					// and charge item have no tax row, or a tax row with both Lslbs and TaxRate at
					// zero. It counts in ChargePayment first and falls back to PrePaymentDetail
					// only when that count is zero. Any such line aborts before the bill is
					// created.
					if (SystemCompany.Company.CompanyID==221)
						{
						string sql ="declare @rCount int\r\n" +
						"select @rCount=Count(1)\r\n" +
						"from Wygl_Charge_ChargePayment a with(nolock)\r\n" +
						"left join Wygl_ChargeItem_Tax_House b with(nolock) on a.PrecinctID=b.HouseID and a.ChargeItemID=b.ChargeItemID\r\n" +
						"where a.BillNo=@YBillNum and a.BillType=@YBillType and a.BillCode=@YBillCode and (b.ID is null or(b.ID is not null and isnull(b.Lslbs,0)=0 and isnull(b.TaxRate,0)=0))\r\n" +
						"set @rCount=isnull(@rCount,0)\r\n" +
						"if(@rCount<>0)\r\n" +
						"begin\r\n"+
						"	select @rCount rCount\r\n"+
						"end\r\nelse\r\nbegin\r\n	select @rCount=Count(1)\r\n"+
						"	from Wygl_Charge_PrePaymentDetail a with(nolock)\r\n"+
						"	left join Wygl_ChargeItem_Tax_House b with(nolock) on a.PrecinctID=b.HouseID and a.ChargeItemID=b.ChargeItemID\r\n"+
						"	where a.BillNum=@YBillNum and a.BillType=@YBillType and a.BillCode=@YBillCode and (b.ID is null or(b.ID is not null and isnull(b.Lslbs,0)=0 and isnull(b.TaxRate,0)=0))\r\n"+
						"	set @rCount=isnull(@rCount,0)\r\n"+
						"	select @rCount rCount\r\n"+
						"end";
						COSystemLib.Base.ParameterList taxParam = new COSystemLib.Base.ParameterList();
						taxParam.addParameter("@YBillNum", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(queryEneity.YBillNum));
						taxParam.addParameter("@YBillType", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(queryEneity.YBillType));
						taxParam.addParameter("@YBillCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(queryEneity.YBillCode));
						DataTable dtHouseTax = new DataTable();
						COSystemLib.DataSource.Query(sql,taxParam,dtHouseTax);
						if(dtHouseTax!=null&&dtHouseTax.Rows.Count>0&&PublicFuction.CNullToInt(dtHouseTax.Rows[0][0])>0)
						{
							throw new Exception("开票失败，未配置【区域收费项目税率设置】税率，请检查！");
						}
						}
                    // The value from GuidTo16String is passed as the first argument of
                    // ChargeDzBill, ahead of the buyer details taken from the request.
                    string DZBillTitle = GuidTo16String();
                    BillTax billTax = new BillTax();
                    dtCheck = billTax.ChargeDzBill(DZBillTitle, PublicFuction.CNullToStr(queryEneity.BillTitle), PublicFuction.CNullToStr(queryEneity.CustomerTaxCode), PublicFuction.CNullToStr(queryEneity.CustomerAddressPhone), PublicFuction.CNullToStr(queryEneity.CustomerBankAccount), PublicFuction.CNullToStr(queryEneity.BillRemark), PublicFuction.CNullToStr(queryEneity.YBillType), PublicFuction.CNullToStr(queryEneity.YBillNum), PublicFuction.CNullToStr(queryEneity.YBillCode), PublicFuction.CNullToStr(queryEneity.Email));

                }
                else if (queryEneity.BillType > 0 && queryEneity.BillType != PublicFuction.CNullToInt(GetDZBillType()) && GetIsQD(PublicFuction.CNullToStr(queryEneity.BillType)) == 0)
                {
                    // Path two: a positive BillType that is neither the GetDZBillType value nor
                    // one for which GetIsQD returns nonzero. The order's detail rows are fetched
                    // by OrderNo, on the partition database when a connection string was resolved.
                    COSystemLib.Base.ReturnCode ur = new COSystemLib.Base.ReturnCode();
                    COSystemLib.Base.ParameterList uparam = new COSystemLib.Base.ParameterList();
                    uparam.addParameter("@OrderNo", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(queryEneity.OrderNo));
                    if (connString != "")
                    {
                        // The routed connection string goes through PublicFuction.Decrypt before
                        // each SqlConnection is built; the same pattern repeats wherever
                        // connString is used below.
                        SqlConnection conn = new SqlConnection(PublicFuction.Decrypt(connString));
                        ur = COSystemLib.DataSource.RunProc(conn, "Charge_API_ChargeOrderDetailSearch", uparam, dtCheck);
                    }
                    else
                    {
                        ur = COSystemLib.DataSource.RunProc("Charge_API_ChargeOrderDetailSearch", uparam, dtCheck);
                    }
                    // A negative procedure code is reported to the caller as the order not
                    // existing.
                    if (ur.Code < 0)
                    {
                        throw new Exception("该订单在系统中不存在");
                    }

                    // A non-empty BillNo on the first detail row means the order was already
                    // billed. This check runs before the in-progress check, so a finished bill
                    // gets the duplicate message.
                    if (dtCheck.Rows.Count > 0 && PublicFuction.CNullToStr(dtCheck.Rows[0]["BillNo"]) != "")
                    {
                        throw new Exception("订单已开票，请勿重复开票：" + PublicFuction.CNullToStr(queryEneity.OrderNo));
                    }
                    // With no detail rows, the else below only sets an error message and dtCheck
                    // stays empty. The response then keeps code "0000" with no record.
                    if (dtCheck.Rows.Count > 0)
                    {
                        // Payment IDs are grouped by ChargeType into comma lists: type 1 into
                        // ChargePaymentID, type 2 into ChargePreID, type 3 into ChargeDepositID.
                        // Rows with a non-positive ID or another type are skipped. For example,
                        // rows (type 1, 10), (type 2, 20), (type 1, 11) give "10,11,", "20," and
                        // "" before trimming.
                        string ChargePaymentID = "";
                        string ChargePreID = "";
                        string ChargeDepositID = "";
                        // HouseID comes from the first detail row only, and is used later only for
                        // the receipt URL built by SaveDZReceiptUrl.
                        long HouseID=PublicFuction.CNullToInt(dtCheck.Rows[0]["HouseID"]);
                        for (int j = 0; j < dtCheck.Rows.Count; j++)
                        {
                            if (PublicFuction.CNullToInt64(dtCheck.Rows[j]["ChargePaymentID"]) > 0)
                            {
                                if (PublicFuction.CNullToInt(dtCheck.Rows[j]["ChargeType"]) == 2)
                                    ChargePreID += PublicFuction.CNullToStr(dtCheck.Rows[j]["ChargePaymentID"]) + ",";
                                else if (PublicFuction.CNullToInt(dtCheck.Rows[j]["ChargeType"]) == 3)
                                    ChargeDepositID += PublicFuction.CNullToStr(dtCheck.Rows[j]["ChargePaymentID"]) + ",";
                                else if (PublicFuction.CNullToInt(dtCheck.Rows[j]["ChargeType"]) == 1)
                                    ChargePaymentID += PublicFuction.CNullToStr(dtCheck.Rows[j]["ChargePaymentID"]) + ",";
                            }
                        }
                        // The trailing comma is removed only from non-empty lists, so "10,11,"
                        // becomes "10,11" and an empty list never reaches Substring with a length
                        // of -1.
                        if (ChargePreID.Length > 0)
                        {
                            ChargePreID = ChargePreID.Substring(0, ChargePreID.Length - 1);
                        }
                        if (ChargeDepositID.Length > 0)
                        {
                            ChargeDepositID = ChargeDepositID.Substring(0, ChargeDepositID.Length - 1);
                        }
                        if (ChargePaymentID.Length > 0)
                        {
                            ChargePaymentID = ChargePaymentID.Substring(0, ChargePaymentID.Length - 1);
                        }
                        // An in-progress flag on either the payment IDs or the prepayment IDs
                        // stops the request; the deposit IDs are not part of this check.
                        if (dao.GetIsBillInput(ChargePaymentID,connString) == 1 || dao.GetPreIsBillInput(ChargePreID,connString) == 1)
                        {
                            throw new Exception("正在开票中，请勿重复开票");
                        }

                        // dtCheck is replaced so that the shared tail sees the save procedure's
                        // output instead of the order detail rows.
                        dtCheck = new DataTable();
                        COSystemLib.Base.ParameterList param = new COSystemLib.Base.ParameterList();
                        param.addParameter("@BillType", SqlDbType.VarChar, 10, queryEneity.BillType);
                        param.addParameter("@BillTitle", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(queryEneity.BillTitle));
                        param.addParameter("@ChargePaymentIDs", SqlDbType.VarChar, 8000, ChargePaymentID);
                        param.addParameter("@ChargePreIDS", SqlDbType.VarChar, 8000, ChargePreID);
                        param.addParameter("@ChargeDepositIDS", SqlDbType.VarChar, 8000, ChargeDepositID);
                        param.addParameter("@BillRemark", SqlDbType.VarChar, 8000, PublicFuction.CNullToStr(queryEneity.BillRemark));
                        // A positive UserID from the caller takes precedence; otherwise the
                        // current SystemUsers.UserID is recorded.
                        param.addParameter("@UserID", SqlDbType.BigInt, 8, queryEneity.UserID > 0 ? queryEneity.UserID : SystemUsers.UserID);
                        ReturnCode f;
                        if (connString != "")
                        {
                            SqlConnection conn = new SqlConnection(PublicFuction.Decrypt(connString));
                            f = COSystemLib.DataSource.RunProc(conn, "Wygl_APP_ZBill_InputSave", param, dtCheck);
                        }
                        else
                        {
                            f = COSystemLib.DataSource.RunProc("Wygl_APP_ZBill_InputSave", param, dtCheck);
                        }
                        // On failure, the message is the first cell of the procedure's output when
                        // a row came back, otherwise the numeric return code.
                        if (f.Code < 0)
                        {
                            throw new Exception("开票失败：" + (dtCheck.Rows.Count > 0 ? PublicFuction.CNullToStr(dtCheck.Rows[0][0]) : PublicFuction.CNullToStr(f.Code)));
                        }
                        //增值税电子票
                        if (queryEneity.BillType == PublicFuction.CNullToInt(GetDZReceiptType()) && PublicFuction.CNullToInt(new SystemParamValue().getParamValue("3035200610", "11")) == 3)
                        {
                            // The blocks from here on run only for the GetDZReceiptType bill type
                            // and choose a signing call by system parameter 3035200610/11. Values
                            // 3, 2 and 4 each call a different DAO signature method and then copy
                            // the JPG and PDF URLs from GetCodeJPG into the first row. The
                            // parameter is read again in each block.
                            if (dtCheck.Rows.Count > 0)
                            {
                                // Output without a BillNum column is treated as an error whose
                                // text is in the first cell. NWErrMsg is set, but the response
                                // code stays "0000".
                                if (dtCheck.Columns.Contains("BillNum"))
                                {
                                    dao.SignatureNuonuo(PublicFuction.CNullToStr(dtCheck.Rows[0]["BillNum"]), PublicFuction.CNullToStr(dtCheck.Rows[0]["BillCode"]), PublicFuction.CNullToStr(dtCheck.Rows[0]["BillType"]), "", "", "");
                                    DataTable pdfPath = GetCodeJPG(PublicFuction.CNullToStr(dtCheck.Rows[0]["BillNum"]), PublicFuction.CNullToStr(dtCheck.Rows[0]["BillCode"]), PublicFuction.CNullToStr(dtCheck.Rows[0]["BillType"]), "");
                                    if (pdfPath.Rows.Count > 0)
                                    {
                                        dtCheck.Rows[0]["BillJPGUrl"] = pdfPath.Rows[0]["BillJPGUrl"];
                                        dtCheck.Rows[0]["BillPDFUrl"] = pdfPath.Rows[0]["BillPDFUrl"];
                                    }
                                }
                                else
                                {
                                    returnEntity.NWErrMsg = "处理失败：" + PublicFuction.CNullToStr(dtCheck.Rows[0][0]);
                                }
                            }
                        }
                        //增值税发票
                        if (queryEneity.BillType == PublicFuction.CNullToInt(GetDZReceiptType()) && PublicFuction.CNullToInt(new SystemParamValue().getParamValue("3035200610", "11")) == 2)
                        {
                            if (dtCheck.Rows.Count > 0)
                            {
                                if (dtCheck.Columns.Contains("BillNum"))
                                {
                                    // Unlike the calls for values 3 and 4, this signing call and
                                    // its GetCodeJPG lookup receive connString, so they read the
                                    // partition database when one was resolved. The request's bill
                                    // remark is passed along as well.
                                    dao.SignatureBaiwang(PublicFuction.CNullToStr(dtCheck.Rows[0]["BillNum"]), PublicFuction.CNullToStr(dtCheck.Rows[0]["BillCode"]), PublicFuction.CNullToStr(dtCheck.Rows[0]["BillType"]), PublicFuction.CNullToStr(queryEneity.BillRemark), connString);
                                    DataTable pdfPath = GetCodeJPG(PublicFuction.CNullToStr(dtCheck.Rows[0]["BillNum"]), PublicFuction.CNullToStr(dtCheck.Rows[0]["BillCode"]), PublicFuction.CNullToStr(dtCheck.Rows[0]["BillType"]), connString);
                                    if (pdfPath.Rows.Count > 0)
                                    {
                                        dtCheck.Rows[0]["BillJPGUrl"] = pdfPath.Rows[0]["BillJPGUrl"];
                                        dtCheck.Rows[0]["BillPDFUrl"] = pdfPath.Rows[0]["BillPDFUrl"];
                                    }
                                }
                                else
                                {
                                    returnEntity.NWErrMsg = "处理失败：" + PublicFuction.CNullToStr(dtCheck.Rows[0][0]);
                                }
                            }
                        }
                        if (queryEneity.BillType == PublicFuction.CNullToInt(GetDZReceiptType()) && PublicFuction.CNullToInt(new SystemParamValue().getParamValue("3035200610", "11")) == 4)
                        {
                            if (dtCheck.Rows.Count > 0)
                            {
                                if (dtCheck.Columns.Contains("BillNum"))
                                {
                                    dao.SignatureWangQiYun(PublicFuction.CNullToStr(dtCheck.Rows[0]["BillNum"]), PublicFuction.CNullToStr(dtCheck.Rows[0]["BillCode"]), PublicFuction.CNullToStr(dtCheck.Rows[0]["BillType"]));
                                    DataTable pdfPath = GetCodeJPG(PublicFuction.CNullToStr(dtCheck.Rows[0]["BillNum"]), PublicFuction.CNullToStr(dtCheck.Rows[0]["BillCode"]), PublicFuction.CNullToStr(dtCheck.Rows[0]["BillType"]), "");
                                    if (pdfPath.Rows.Count > 0)
                                    {
                                        dtCheck.Rows[0]["BillJPGUrl"] = pdfPath.Rows[0]["BillJPGUrl"];
                                        dtCheck.Rows[0]["BillPDFUrl"] = pdfPath.Rows[0]["BillPDFUrl"];
                                    }
                                }
                                else
                                {
                                    returnEntity.NWErrMsg = "处理失败：" + PublicFuction.CNullToStr(dtCheck.Rows[0][0]);
                                }
                            }
                        }
                        //增值税收据
                        if (queryEneity.BillType == PublicFuction.CNullToInt(GetDZReceiptType2()) && PublicFuction.CNullToInt(new SystemParamValue().getParamValue("3035200610", "11")) == 0)
                        {
                            // For the GetDZReceiptType2 bill type with parameter 11 equal to 0,
                            // nothing is signed. SaveDZReceiptUrl builds a report URL from the
                            // house and the bill, and that single URL is stored as both the JPG
                            // and the PDF URL.
                            if (dtCheck.Rows.Count > 0)
                            {
                                if (dtCheck.Columns.Contains("BillNum"))
                                {
                                    string pdfPath = SaveDZReceiptUrl(PublicFuction.CNullToStr(dtCheck.Rows[0]["BillNum"]), PublicFuction.CNullToStr(dtCheck.Rows[0]["BillCode"]), PublicFuction.CNullToStr(dtCheck.Rows[0]["BillType"]), HouseID);
                                    dtCheck.Rows[0]["BillJPGUrl"] = pdfPath;
                                    dtCheck.Rows[0]["BillPDFUrl"] = pdfPath;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Reached when the order search returned no detail rows; nothing was
                        // saved.
                        returnEntity.NWErrMsg = "处理失败：没有待开票的记录";
                    }
                }
                #endregion
                #region <手工输入开票>
                else if (PublicFuction.CNullToStr(queryEneity.BillNum) != "")
                {
                    // Path three: a manually entered BillNum. A missing BillCode only sets the
                    // message and leaves dtCheck empty.
                    if (PublicFuction.CNullToStr(queryEneity.BillCode) == "")
                    {
                        returnEntity.NWErrMsg = "处理失败：票据号码必须有票据代码";
                    }
                    else
                    {
                        // Payment IDs come from the first non-empty source in this order:
                        // ChargeDetailIDList, then ContractNo, then BillNo, each asked for with a
                        // trailing argument of 1. If none is set or the lookup yields nothing,
                        // pids stays empty and no save happens.
                        string pids = "";
                        if (PublicFuction.CNullToStr(queryEneity.ChargeDetailIDList) != "")
                        {
                            pids = GetChargePaymentByChargeDetailID(queryEneity.ChargeDetailIDList, connString, 1);
                        }
                        else if (PublicFuction.CNullToStr(queryEneity.ContractNo) != "")
                        {
                            pids = GetChargePaymentByContractNo(queryEneity.ContractNo, connString, 1);
                        }
                        else if (PublicFuction.CNullToStr(queryEneity.BillNo) != "")
                        {
                            pids = GetChargePaymentByBillNo(queryEneity.BillNo, connString, 1);
                        }
                        if (pids != "")
                        {
                            COSystemLib.Base.ParameterList param = new COSystemLib.Base.ParameterList();
                            param.addParameter("@BillNum", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(queryEneity.BillNum));
                            param.addParameter("@BillCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(queryEneity.BillCode));
                            // The saved bill type is always the GetDZBillType value, regardless of
                            // the BillType in the request.
                            param.addParameter("@BillType", SqlDbType.VarChar, 10, GetDZBillType());
                            param.addParameter("@BillTitle", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(queryEneity.BillTitle));
                            param.addParameter("@ChargePaymentIDs", SqlDbType.VarChar, 8000, pids);
                            param.addParameter("@BillJPGUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(queryEneity.BillJPGUrl));
                            param.addParameter("@BillPDFUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(queryEneity.BillJPGUrl));
                            param.addParameter("@CustomerTaxCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(queryEneity.CustomerTaxCode));
                            param.addParameter("@CustomerAddressPhone", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(queryEneity.CustomerAddressPhone));
                            param.addParameter("@CustomerBankAccount", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(queryEneity.CustomerBankAccount));
                            param.addParameter("@BillRemark", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(queryEneity.BillRemark));
                            param.addParameter("@UserID", SqlDbType.BigInt, 8, queryEneity.UserID > 0 ? queryEneity.UserID : SystemUsers.UserID);
                            ReturnCode f;
                            if (connString!="")
                            {
                                SqlConnection conn = new SqlConnection(PublicFuction.Decrypt(connString));
                                f = COSystemLib.DataSource.RunProc(conn, "Wygl_APP_Bill_InputSave", param, dtCheck);
                            }
                            else
                            {
                                f = COSystemLib.DataSource.RunProc("Wygl_APP_Bill_InputSave", param, dtCheck);
                            }
                            if (f.Code < 0)
                            {
                                throw new Exception("开票失败：" + (dtCheck.Rows.Count > 0 ? PublicFuction.CNullToStr(dtCheck.Rows[0][0]) : PublicFuction.CNullToStr(f.Code)));
                            }
                        }
                        else
                        {
                            returnEntity.NWErrMsg = "处理失败：没有待开票的记录";
                        }
                    }
                }
                #endregion
				else
				{
                    // 开票前校验：支付宝对应收费标准中单据类型存在两种及以上的，则该支付宝不能开全电票
                    if (GetIsQD(PublicFuction.CNullToStr(queryEneity.BillType)) == 1)
                    {
                        // When GetIsQD reports 1, the query counts the distinct TDYS values, with
                        // null treated as empty, across the charge standards of the payments
                        // linked to this order. More than one distinct value returns immediately
                        // with code "4000", before the DAO is called.
                        string sql = "select COUNT(1) rCount\r\n"
                            + "from(\r\n"
                            + "select isnull(c.TDYS,'') TDYS from  wygl_charge_Orders o with(nolock) \r\n"
                            + "inner join Wygl_Charge_Alipay  a with(nolock) ON o.ID = a.OrderID\r\n"
                            + "inner JOIN Wygl_Charge_AlipayRelation b with(nolock) ON  a.ID = b.AlipayID\t\r\n"
                            + "inner join Wygl_Charge_ChargePayment p  with(nolock) on  b.ChargePaymentID=p.ID \r\n"
                            + "inner join Wygl_Charge_ChargeStandard c with(nolock) on c.ID=p.ChargeID\r\n"
                            + "where o.OrderNo=@OrderNo\r\n"
                            + "group by isnull(c.TDYS,''))a";

                        COSystemLib.Base.ParameterList qdParam = new COSystemLib.Base.ParameterList();
                        qdParam.addParameter("@OrderNo", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(queryEneity.OrderNo));

                        DataTable dat = new DataTable();
                        COSystemLib.DataSource.Query(sql, qdParam, dat);

                        // COUNT over the grouped subquery always returns exactly one row, so
                        // Rows[0] exists. Zero or one distinct value lets the request continue.
                        int rCount = PublicFuction.CNullToInt(dat.Rows[0][0]);
                        if (rCount > 1)
                        {
                            returnEntity.NWErrMsg = "处理失败：特定要素必须单独缴款开全电票，请去电脑端票据补录";
                            returnEntity.NWRespCode = "4000";
                            return returnEntity;
                        }
                    }
					// Final path, for every other request, including the GetDZBillType and GetIsQD
					// bill types. dao.AppPrintBillNo receives the raw DBID rather than connString
					// and reports its status through resultCode.
					dtCheck = dao.AppPrintBillNo(queryEneity.OrderNo, queryEneity.ChargeDetailIDList,
						queryEneity.ContractNo, PublicFuction.CNullToStr(queryEneity.BillTitle), PublicFuction.CNullToStr(queryEneity.CustomerTaxCode),
						PublicFuction.CNullToStr(queryEneity.CustomerAddressPhone), PublicFuction.CNullToStr(queryEneity.CustomerBankAccount), queryEneity.KPRUserName, queryEneity.FHRUserName,
						PublicFuction.CNullToStr(queryEneity.BillRemark), queryEneity.DBID, queryEneity.Email, queryEneity.Uid, queryEneity.GmfLxfs,
						PublicFuction.CNullToStr(queryEneity.ListStandard),
						queryEneity.UserID, ref resultCode, PublicFuction.CNullToStr(queryEneity.sslkly), PublicFuction.CNullToInt(queryEneity.BillType), PublicFuction.CNullToStr(queryEneity.Tdys),
                        PublicFuction.CNullToStr(queryEneity.BillNo),PublicFuction.CNullToStr(queryEneity.carNum));
                }
                // Shared tail: a first row with a BillNum column counts as an issued bill. Its
                // fields are copied into a ResultBillInfoEntity, with BillJPG repeating
                // BillJPGUrl.
                if (dtCheck.Rows.Count > 0)
                {
                    if (dtCheck.Columns.Contains("BillNum"))
                    {
                        ResultBillInfoEntity returnInfo = new ResultBillInfoEntity();
                        returnInfo.BillCode = PublicFuction.CNullToStr(dtCheck.Rows[0]["BillCode"]);
                        returnInfo.BillNum = PublicFuction.CNullToStr(dtCheck.Rows[0]["BillNum"]);
                        returnInfo.BillType = PublicFuction.CNullToStr(dtCheck.Rows[0]["BillType"]);
                        returnInfo.BillJPGUrl = PublicFuction.CNullToStr(dtCheck.Rows[0]["BillJPGUrl"]);
                        returnInfo.BillPDFUrl = PublicFuction.CNullToStr(dtCheck.Rows[0]["BillPDFUrl"]);
						returnInfo.BillJPG=returnInfo.BillJPGUrl;
                        returnEntity.Record.Add(returnInfo);

						//处理增值税电子发票对应公司名称传入时的覆盖
						string CompanyName=PublicFuction.CNullToStr(queryEneity.CompanyName);
						// A non-empty CompanyName is written onto the Bill_BillUsed row matching
						// the new bill's number, code and type. The SQL applies it only when the
						// serial rule for BillType '3' has SjTaxType 1; otherwise the batch
						// changes nothing.
						if(!string.IsNullOrEmpty(CompanyName))
						{
							string sqlT="declare @sjTaxType int\r\n" +
                                           "select @sjTaxType=SjTaxType from Bill_BillBookSerailRule where BillType='3'\r\n" +
                                           "if(@sjTaxType=1)\r\n" +
                                           "begin\r\n" +
                                           "\t update Bill_BillUsed set CompanyName=@CompanyName where BillNum=@BillNum and BillType=@BillType and BillCode=@BillCode\r\n" +
                                           "end";
							COSystemLib.Base.ParameterList param = new COSystemLib.Base.ParameterList();
							param.addParameter("@BillNum", SqlDbType.VarChar, 1000, returnInfo.BillNum);
							param.addParameter("@BillCode", SqlDbType.VarChar, 1000, returnInfo.BillCode);
							param.addParameter("@BillType", SqlDbType.VarChar, 10, returnInfo.BillType);
							param.addParameter("@CompanyName", SqlDbType.VarChar, 1000, CompanyName);	
							// The update runs on the partition database when one was resolved,
							// which is the same database the bill was saved to on paths two and
							// three.
							if (connString != "")
							{
								SqlConnection conn = new SqlConnection(PublicFuction.Decrypt(connString));
								COSystemLib.DataSource.Execute(conn,sqlT,param);
							}
							else
							{
								COSystemLib.DataSource.Execute(sqlT, param);
							}
						}

                        #region <自动发送神州缴费平台>
                        // For company ID 2, a bill with a PDF URL is also sent through
                        // ChargeSendBillCMBPublic.ZBillSaveSend on a background delegate, so the
                        // response does not wait for it. The closure captures only locals copied
                        // from dtCheck beforehand.
                        if (returnInfo.BillPDFUrl != "" && COSystemLib.Ado.SystemCompany.Company.CompanyID== 2)
                        {
							
                            long PrecinctID = PublicFuction.CNullToInt64(dtCheck.Rows[0]["PrecinctID"]);
                            string BillTypeID = PublicFuction.CNullToStr(dtCheck.Rows[0]["BillTypeID"]);
                            string BillCode = returnInfo.BillCode;
                            string BillNum = returnInfo.BillNum;
                            // With an OrderNo, the send receives connString. Without one, it
                            // receives a SqlConnection built here, the user from AutoUserID is
                            // reloaded inside the background work, and 15000 is passed, which the
                            // existing comment ties to a delay.
                            if (PublicFuction.CNullToStr(queryEneity.OrderNo) != "")
                            {
                                Action asy = () =>
                                {
                                    ChargeSendBillCMBPublic sendPublic = new ChargeSendBillCMBPublic();
                                    sendPublic.ZBillSaveSend(PrecinctID, BillTypeID, BillCode, BillNum, connString);
                                };

                                // BeginInvoke runs the Action on a thread-pool thread with no
                                // callback and no EndInvoke, so this method neither waits for the
                                // send nor observes its outcome.
                                asy.BeginInvoke(null, null);
                            }
                            else
                            {
                                //防止开票过快，在此延时发送
                                long UserID = PublicFuction.CNullToInt64(dtCheck.Rows[0]["AutoUserID"]);
                                string ChargePaymentID = PublicFuction.CNullToStr(dtCheck.Rows[0]["ChargePaymentID"]);
                                SqlConnection conn = new SqlConnection(PublicFuction.Decrypt(connString));
                                Action asy = () =>
                                {
                                    COSystemLib.Ado.SystemUsers.ReloadSystemUsers(UserID);
                                    ChargeSendBillCMBPublic sendPublic = new ChargeSendBillCMBPublic();
                                    sendPublic.ZBillSaveSend(PrecinctID, BillTypeID, BillCode, BillNum, conn, 15000);
                                };

                                asy.BeginInvoke(null, null);
                            }
                        }
						#endregion
                    }
                }
                else if (resultCode < 0)
                {
                    // A negative resultCode without a BillNum result: company ID 172 keeps code
                    // "0000", all others get "4000". The message is the first cell when rows
                    // exist; otherwise it names the code, so -2 produces "未知错误-2".
                    if (SystemCompany.Company.CompanyID == 172)
                    {
                        returnEntity.NWRespCode = "0000";
                    }
                    else
                    {
                        returnEntity.NWRespCode = "4000";
                    }
                    if (dtCheck.Rows.Count > 0)
                    {
                        returnEntity.NWErrMsg = "处理失败：" + PublicFuction.CNullToStr(dtCheck.Rows[0][0]);
                    }
                    else
                    {
                        returnEntity.NWErrMsg = "处理失败：未知错误" + resultCode.ToString();
                    }

                }
                // RecordCount is set to 1 on every path that gets here, even when Record is still
                // empty.
                returnEntity.RecordCount = 1;

            }
            catch (Exception ex)
            {
                // Every exception thrown above lands here with code "4000" and its message:
                // routing, tax-rate, duplicate, in-progress and save failures.
                returnEntity.NWRespCode = "4000";
                returnEntity.NWErrMsg = "处理失败：" + ex.Message;
            }
            // These rewrites run after the catch, so they apply to messages from any path. For
            // company ID 172, a message containing the not-yet-billed text is turned back into
            // code "0000", and the message itself is kept.
            if (SystemCompany.Company.CompanyID == 172)
            {
                if (returnEntity.NWErrMsg.Contains("此单据暂未开票"))
                {
                    returnEntity.NWRespCode = "0000";
                }
            }
       
            // For company ID 221, both the no-billable-records message and the server-timeout
            // message are replaced with one telling the user the invoice is being issued and to
            // wait for an email. The response code stays as it was set.
            if(SystemCompany.Company.CompanyID == 221&&returnEntity.NWErrMsg.Contains("没有可开票的记录"))
            {
                returnEntity.NWErrMsg = "处理失败：发票开具中，请耐心等待邮箱通知";
            }
            //超时信息提示处理(开票的情况第15秒才返回)
            if (SystemCompany.Company.CompanyID == 221 && returnEntity.NWErrMsg.Contains("请求数据服务器超时"))
            {
                returnEntity.NWErrMsg = "处理失败：发票开具中，请耐心等待邮箱通知";
            }
            return returnEntity;
        }
		
		/// <summary>
		/// Builds the report URL for an issued receipt, stores it together with the amount in words
		/// through SetNreportUrl, and returns it. It reads the first row returned by GetBillUsed
		/// for the given number and code, so it needs that bill to exist.
		/// </summary>
		public string SaveDZReceiptUrl(string BillNum, string BillCode, string BillType, long HouseID)
       {
           DataTable datBill = GetBillUsed(BillNum, BillCode);
           string invoiceAmountChinese = "";
           // The report part comes from the house's GetNreportUrl, falling back to system
           // parameter 3035200610/12. Every '?' is stripped from it because the query string is
           // assembled further down.
           string tURLA = GetNreportUrl(HouseID).Replace("?", "");
           if (tURLA == "")
           { tURLA = PublicFuction.CNullToStr(new COSystemLib.Ado.SystemParamValue().getParamValue("3035200610", "12")).Replace("?", ""); }
           string Fund = PublicFuction.CNullToStr(datBill.Rows[0]["BillFund"]);
           string rowID = PublicFuction.CNullToStr(datBill.Rows[0]["ID"]);
           // An empty BillFund leaves the amount in words empty; otherwise the text returned by
           // MoneyToUpper is stored with the URL.
           if (Fund != "")
           {
               invoiceAmountChinese = MoneyToUpper(Fund).ToString();
           }
           // The host comes from system parameter 3035200610/3 when set. Otherwise it is taken
           // from the current HTTP request, with https chosen whenever the absolute URI contains
           // "https" anywhere. The absolute URI is read before that parameter, so a live
           // HttpContext is always required.
           string aurl = System.Web.HttpContext.Current.Request.Url.AbsoluteUri;
           string tURLC = PublicFuction.CNullToStr(new COSystemLib.Ado.SystemParamValue().getParamValue("3035200610", "3"));
           if (tURLC == "")
           {
               if (aurl.IndexOf("https") > -1)
               { tURLC = "https://" + System.Web.HttpContext.Current.Request.Url.Authority; }
               else { tURLC = "http://" + System.Web.HttpContext.Current.Request.Url.Authority; }
           }
           string tpitm = "RowID=" + rowID + "&" + tURLA;
           string tURL = tURLC + "/MainUI/MenuProxyNew.aspx?SystemFlag=NReport&" + tpitm + "?RPTX=1";
           SetNreportUrl(BillNum, BillCode, tURL, invoiceAmountChinese);
           return tURL;
       }
	}
}
