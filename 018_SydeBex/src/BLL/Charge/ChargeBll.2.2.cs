/*
 * Posts payments and frozen-fund payments through WyglClass.Charge.ChargeDao, queries paid
 * charges, and reads prepaid balances. Each ResponseData method starts with code 0000, fills
 * Record with result entities built from DataTable rows, and on an exception switches to code 4000
 * with the exception text. After a payment is accepted, AlipayCharge and AlipayFrozen may issue an
 * invoice through GetChargeIsInputBill and BillInputSave. AlipayCharge may then queue
 * APIDayClosingAuto on a delegate, so the response does not wait for day closing and the push to
 * the finance interface.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using SydeBex.Entity.Charge;
using SydeBex.Entity;

using System.Data;

using Newtonsoft.Json.Linq;
using SydeBex.DataAccess.Common;

using SydeBex.DataAccess.Client;
using WorkFlowLib.Structure;
using SydeBex.BLL.APP.PropertyCost;
using WyglClass.Charge;
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;

namespace SydeBex.BLL.Charge
{
    ///<summary>
    ///BLL数据操作类
    ///</summary>
    public partial class ChargeBll
    {
        #region 支付宝前台支付
        /// <summary>
        /// 支付宝前台支付
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public ResponseData AlipayCharge(QueryAlipayCharge queryEntity)
        {
            // 接口返回值
            ResponseData respData = new ResponseData();
            // Holds the code from the DAO outside the try block, so the catch can tell whether the
            // payment step finished; it stays "0" if the DAO call throws.
            string returnCode = "0";
            // Filled by the DAO through ref and copied into every result record, including the one
            // built in the catch block.
            string bankBillNo = "";
            // Record must exist before the try block, because the catch may add to it.
            respData.Record = new List<object>();
            // The response starts as success; only the catch's else branch changes it to 4000.
            respData.NWRespCode = "0000";
            respData.NWErrMsg = "处理成功！";

            try
            {
                WyglClass.Charge.ChargeDao chargeDao = new WyglClass.Charge.ChargeDao();

                // The nullable request fields are normalised with the CNullTo helpers before the
                // call. The DAO returns either a bare code or a "code#message" string, and it sets
                // bankBillNo through ref.
                string strResult = chargeDao.AlipayCharge(queryEntity.OutTradeNo, queryEntity.CompanyID, queryEntity.ContractNo, queryEntity.dContractNo, queryEntity.PayAmount,
                    queryEntity.BillNo, queryEntity.PayDate, queryEntity.Remark, queryEntity.PreAmount, queryEntity.SquareTypeID, queryEntity.UsingDBAccess, queryEntity.PrecinctShortName, queryEntity.ChargeDetailIDList, queryEntity.DBID, queryEntity.PayRemark,
                    queryEntity.ThirdTransData, PublicFuction.CNullToInt(queryEntity.PayChannel), PublicFuction.CNullToInt64(queryEntity.HouseID), PublicFuction.CNullToInt64(queryEntity.RealDoUserID), queryEntity.MainDataCode, PublicFuction.CNullToDec(queryEntity.Discount), PublicFuction.CNullToDec(queryEntity.DelayDiscount),
                    PublicFuction.CNullToInt(queryEntity.DiscountType), queryEntity.PayBankName, queryEntity.PayBankNo, PublicFuction.CNullToStr(queryEntity.DataType),
                    ref bankBillNo);

                ResultAlipayCharge resultEntity = new ResultAlipayCharge();
                // The raw string is stored first, so a reply with no '#' is kept as the code
                // unchanged.
                resultEntity.ReturnCode = strResult;
                returnCode = strResult;
                resultEntity.MainDataCode = queryEntity.MainDataCode;

                // Example: "2001#already paid" splits into ReturnCode "2001" and Message "already
                // paid". A reply of "1000" has one part, so Message stays unset. Text after a
                // second '#' is dropped.
                if (strResult.Split('#').Length > 1)
                {
                    resultEntity.ReturnCode = strResult.Split('#')[0];
                    // returnCode is kept in step with ReturnCode, so a later exception reports the
                    // bare code and not the whole "code#message" string.
                    returnCode = strResult.Split('#')[0];
                    resultEntity.Message = strResult.Split('#')[1];

                }

                // Invoice generation and AutoBillAndPush run only for codes 1000 or 2001. For any
                // other code the method still returns one record, carrying that code and the
                // message.
                if (PublicFuction.CNullToInt(resultEntity.ReturnCode) == 1000 || PublicFuction.CNullToInt(resultEntity.ReturnCode) == 2001)//如果支付成功才去取账单
                {
                    // Example: DataType "0" with DBID 3 takes this branch. DataType "1", or any
                    // value containing the character '1' such as "10", skips it, and so does a
                    // DBID of 1 or less.
                    if (SystemCompany.Company.CompanyID == 2 && !PublicFuction.CNullToStr(queryEntity.DataType).Contains("1") && PublicFuction.CNullToInt(queryEntity.DBID) > 1)//如果是指定公司并且是支付宝支付或微信支付的才走数电
                    {
                        // The first row of this table controls the rest of the branch. An empty
                        // table leaves IsInputBill at its default and skips invoicing altogether.
                        DataTable isInputDt = GetChargeIsInputBill(PublicFuction.CNullToStr(queryEntity.BillNo), PublicFuction.CNullToStr(queryEntity.ChargeDetailIDList), PublicFuction.CNullToStr(queryEntity.ContractNo), queryEntity.DBID);
                        if (isInputDt.Rows.Count > 0)
                        {

                            resultEntity.IsInputBill = PublicFuction.CNullToInt(isInputDt.Rows[0]["IsInputBill"]);//是否生成账单

                            // This flag and IsDataSyncToCW are both read now, because together
                            // they decide the day-closing step further down.
                            int isClosingAuto = PublicFuction.CNullToInt(isInputDt.Rows[0]["IsClosingAuto"]);//是否自动日结

                            // Passed to APIDayClosingAuto to scope the closing query.
                            long PrecinctID = PublicFuction.CNullToInt64(isInputDt.Rows[0]["PrecinctID"]);//管理处ID

                            int isDataSyncToCW = PublicFuction.CNullToInt(isInputDt.Rows[0]["IsDataSyncToCW"]);//是否数据往财务抛送

                            if (resultEntity.IsInputBill == 1)
                            {
                                string msg = "";
                                // The out message is not read here. The returned table is the
                                // source of every invoice field copied below, and only its first
                                // row is used.
                                DataTable dt = BillInputSave(PublicFuction.CNullToStr(queryEntity.ChargeDetailIDList), PublicFuction.CNullToStr(queryEntity.ContractNo), PublicFuction.CNullToStr(queryEntity.BillNo), queryEntity.UsingDBAccess, queryEntity.DBID, 1, 0, "", out msg);
                                if (dt.Rows.Count > 0)
                                {
                                    resultEntity.BillCode = PublicFuction.CNullToStr(dt.Rows[0]["BillCode"]);//发票代码
                                    resultEntity.BillNum = PublicFuction.CNullToStr(dt.Rows[0]["BillNum"]);//发票号码
                                    resultEntity.BillPDFUrl = PublicFuction.CNullToStr(dt.Rows[0]["BillPDFUrl"]);//PDF地址
                                    resultEntity.BillJPGUrl = PublicFuction.CNullToStr(dt.Rows[0]["BillJPGUrl"]);//JPG地址
                                    resultEntity.TaxAmount = PublicFuction.CNullToDec(dt.Rows[0]["TaxAmount"]);//发票金额
                                    resultEntity.NotTaxAmount = PublicFuction.CNullToDec(dt.Rows[0]["NotTaxAmount"]);//不含税金额
                                    resultEntity.FpJym = PublicFuction.CNullToStr(dt.Rows[0]["Fpqqlsh"]);//发票校验码
                                    resultEntity.BillTitle = PublicFuction.CNullToStr(dt.Rows[0]["BillTitle"]);//抬头
                                    resultEntity.BillFund = PublicFuction.CNullToDec(dt.Rows[0]["BillFund"]);//账户余额
                                    resultEntity.BillType = PublicFuction.CNullToStr(dt.Rows[0]["BillType"]);//发票类型
                                    resultEntity.BillStatus = PublicFuction.CNullToStr(dt.Rows[0]["BillStatus"]);//发票作废状态
                                    // A null UsedDate goes through CNullToDate and is then
                                    // formatted. The other invoice fields become empty strings or
                                    // zero when their cells are null.
                                    resultEntity.UsedDate = PublicFuction.CNullToDate(dt.Rows[0]["UsedDate"]).ToString("yyyy-MM-dd HH:mm:ss");//开票时间

                                    //开票以后自动日结并再送数据到财务，让单据放到另外一个线程去执行然后马上返回数据给支付宝
                                    if (isClosingAuto == 1 && isDataSyncToCW == 1 && resultEntity.BillPDFUrl != "")//开关是打开的并且是开好票的
                                    {
                                        // The connection string is passed to APIDayClosingAuto in
                                        // the same form. That method decrypts it when it is
                                        // non-empty and falls back to the default data source when
                                        // it is empty.
                                        string connString = SubConnStringRouteByDBID(queryEntity.DBID);
                                        // These values are read from dt now, so the queued lambda
                                        // needs only its captured locals and no longer needs the
                                        // table.
                                        string BillTypeID = PublicFuction.CNullToStr(dt.Rows[0]["BillTypeID"]);
                                        string BillCode = PublicFuction.CNullToStr(dt.Rows[0]["BillCode"]);
                                        string BillNum = PublicFuction.CNullToStr(dt.Rows[0]["BillNum"]);
                                        // The lambda closes over connString, the three bill
                                        // strings and PrecinctID, which are all set before the
                                        // call is queued.
                                        Action action = () => { APIDayClosingAuto(connString, BillNum, BillCode, BillTypeID, PrecinctID); };
                                        // BeginInvoke starts the delegate asynchronously with no
                                        // callback and no EndInvoke. The response is returned at
                                        // once, and any result or error from day closing never
                                        // reaches this caller.
                                        action.BeginInvoke(null, null);//异步调用，马上返回
                                    }

                                }
                            }
                        }
                    }

                    // This runs for both success codes whether or not the invoice branch ran, and
                    // it is skipped when OutTradeNo is null or empty.
                    if (PublicFuction.CNullToStr(queryEntity.OutTradeNo) != "")
                    {
                        chargeDao.AutoBillAndPush(queryEntity.OutTradeNo);
                    }
                }
                // These fields are set for every return code, so a caller can match any reply to
                // its request by BillNo.
                resultEntity.BankBillNo = bankBillNo;
                resultEntity.BillNo = queryEntity.BillNo;
                resultEntity.SquareTypeID = queryEntity.SquareTypeID;

                // A call that completes always returns exactly one record.
                respData.RecordCount = 1;
                respData.Record.Add(resultEntity);

            }
            catch (Exception ex)
            {
                // Example: the DAO returned "1000" and invoice generation then threw. returnCode
                // is 1000, so the reply keeps NWRespCode 0000 and one record with code 1000 and
                // the exception text. If the DAO itself threw, returnCode is still "0", and the
                // reply becomes 4000 with no record.
                if (PublicFuction.CNullToInt(returnCode) > 0)//如果返回值有正确的返回值则返回正常收费的状态，其他情况则认为是数据错误的
                {
                    // A new entity is built here because any invoice fields set before the
                    // exception are not carried into the reply.
                    ResultAlipayCharge resultEntity = new ResultAlipayCharge();
                    resultEntity.ReturnCode = returnCode;
                    resultEntity.BankBillNo = bankBillNo;
                    resultEntity.BillNo = queryEntity.BillNo;
                    resultEntity.SquareTypeID = queryEntity.SquareTypeID;
                    resultEntity.Message = ex.Message;

                    respData.RecordCount = 1;
                    respData.Record.Add(resultEntity);
                }
                else
                {
                    // Only this branch changes the top-level code, and Record stays empty.
                    respData.NWRespCode = "4000";
                    respData.NWErrMsg = "处理失败：" + ex.Message;
                }
            }
            return respData;
        }

        /// <summary>
        /// 执行日结
        /// </summary>
        /// <param name="connString"></param>
        /// <param name="BillNum"></param>
        /// <param name="BillCode"></param>
        /// <param name="BillType"></param>
        /// <param name="PrecinctID"></param>
        public void APIDayClosingAuto(string connString, string BillNum, string BillCode, string BillType, long PrecinctID)
        {
            // Runs in the background from AlipayCharge. Any exception ends processing of the
            // remaining rows silently.
            try
            {

                ExportUFIDAForWygl exportUFIDAForWygl = new ExportUFIDAForWygl();

                //如果是子户 connString 是子户的字符串
                SqlConnection conn = new SqlConnection();
                // The same parameter list is used for both connection paths. BillType receives the
                // BillTypeID value read by the caller.
                ParameterList outP = new ParameterList();
                outP.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PrecinctID);
                outP.addParameter("@BillNum", SqlDbType.VarChar, 50, BillNum);
                outP.addParameter("@BillCode", SqlDbType.VarChar, 50, BillCode);
                outP.addParameter("@BillType", SqlDbType.VarChar, 50, BillType);

                DataTable dt = new DataTable();
                // A non-empty connString selects the sub-account database (the 子户 case). An empty
                // one uses DataSource's default connection (总户).
                if (connString != "")
                {
                    // conn is kept after the query, because each PostCWToInterface call in the
                    // sub-account case receives the same connection object.
                    conn = new SqlConnection(PublicFuction.Decrypt(connString));
                    DataSource.RunProc(conn, "Charge_API_DayClosing_GetList", outP, dt);
                }
                else
                {
                    DataSource.RunProc("Charge_API_DayClosing_GetList", outP, dt);
                }

                // Each returned row is one posting. An empty table means nothing is sent to the
                // finance interface.
                if (dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // Each column is normalised with CNullTo helpers, so null cells reach
                        // PostCWToInterface as 0 or an empty string.
                        long userID = PublicFuction.CNullToInt64(dt.Rows[i]["UserID"]);
                        int BatchType = PublicFuction.CNullToInt(dt.Rows[i]["BatchType"]);
                        string ChargeItemBusiness = PublicFuction.CNullToStr(dt.Rows[i]["ChargeItemBusiness"]);
                        string ChargePaymentID = PublicFuction.CNullToStr(dt.Rows[i]["ChargePaymentID"]);
                        string ChargePreID = PublicFuction.CNullToStr(dt.Rows[i]["ChargePreID"]);

                        if (connString != "")//子户
                        {
                            exportUFIDAForWygl.PostCWToInterface(conn, BatchType, PrecinctID, ChargeItemBusiness, ChargePaymentID, ChargePreID, userID);
                        }
                        else//总户
                        {
                            exportUFIDAForWygl.PostCWToInterface(BatchType, PrecinctID, ChargeItemBusiness, ChargePaymentID, ChargePreID, userID);
                        }

                    }
                }
            }
            catch(Exception)
            {
            }
        }
        #endregion

        #region 支付宝冻结款项缴费
        /// <summary>
        /// 支付宝冻结款项缴费
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public ResponseData AlipayFrozen(QueryAlipayCharge queryEntity)
        {
            // 接口返回值
            ResponseData respData = new ResponseData();
            // Serves the same role as in AlipayCharge: the catch reads it to decide between a
            // record reply and a 4000 failure.
            string returnCode = "0";
            string bankBillNo = "";
            respData.Record = new List<object>();
            respData.NWRespCode = "0000";
            respData.NWErrMsg = "处理成功！";

            try
            {
                WyglClass.Charge.ChargeDao chargeDao = new WyglClass.Charge.ChargeDao();

                // Unlike AlipayCharge, this call passes no ThirdTransData, DelayDiscount,
                // PayBankName, PayBankNo or DataType.
                string strResult = chargeDao.AlipayFrozen(queryEntity.OutTradeNo, queryEntity.CompanyID, queryEntity.ContractNo, queryEntity.dContractNo, queryEntity.PayAmount,
                    queryEntity.BillNo, queryEntity.PayDate, queryEntity.Remark, queryEntity.PreAmount, queryEntity.SquareTypeID, queryEntity.UsingDBAccess, queryEntity.PrecinctShortName, queryEntity.ChargeDetailIDList, queryEntity.DBID, queryEntity.PayRemark,
                    PublicFuction.CNullToInt(queryEntity.PayChannel), PublicFuction.CNullToInt64(queryEntity.HouseID), PublicFuction.CNullToInt64(queryEntity.RealDoUserID), queryEntity.MainDataCode, PublicFuction.CNullToDec(queryEntity.Discount), PublicFuction.CNullToInt(queryEntity.DiscountType),
                    ref bankBillNo);

                ResultAlipayCharge resultEntity = new ResultAlipayCharge();
                resultEntity.ReturnCode = strResult;
                returnCode = strResult;
                resultEntity.MainDataCode = queryEntity.MainDataCode;

                // The reply uses the same "code#message" split as in AlipayCharge.
                if (strResult.Split('#').Length > 1)
                {
                    resultEntity.ReturnCode = strResult.Split('#')[0];
                    returnCode = strResult.Split('#')[0];
                    resultEntity.Message = strResult.Split('#')[1];

                }

                // Here success leads only to invoicing. There is no day closing and no
                // AutoBillAndPush.
                if (PublicFuction.CNullToInt(resultEntity.ReturnCode) == 1000 || PublicFuction.CNullToInt(resultEntity.ReturnCode) == 2001)//如果支付成功才去取账单
                {
                    // Only the company ID is checked here. DataType and DBID are not tested as
                    // they are in AlipayCharge.
                    if (SystemCompany.Company.CompanyID == 2)//如果是指定公司才走数电接口
                    {
                        //数电接口
                        DataTable isInputDt = GetChargeIsInputBill(PublicFuction.CNullToStr(queryEntity.BillNo), PublicFuction.CNullToStr(queryEntity.ChargeDetailIDList), PublicFuction.CNullToStr(queryEntity.ContractNo), queryEntity.DBID);
                        if (isInputDt.Rows.Count > 0)
                        {
                            resultEntity.IsInputBill = PublicFuction.CNullToInt(isInputDt.Rows[0]["IsInputBill"]);
                            if (resultEntity.IsInputBill == 1)
                            {
                                string msg = "";
                                // The arguments match the AlipayCharge call, so both paths issue
                                // invoices the same way.
                                DataTable dt = BillInputSave(PublicFuction.CNullToStr(queryEntity.ChargeDetailIDList), PublicFuction.CNullToStr(queryEntity.ContractNo), PublicFuction.CNullToStr(queryEntity.BillNo), queryEntity.UsingDBAccess, queryEntity.DBID, 1, 0, "", out msg);
                                if (dt.Rows.Count > 0)
                                {
                                    resultEntity.BillCode = PublicFuction.CNullToStr(dt.Rows[0]["BillCode"]);
                                    resultEntity.BillNum = PublicFuction.CNullToStr(dt.Rows[0]["BillNum"]);
                                    resultEntity.BillPDFUrl = PublicFuction.CNullToStr(dt.Rows[0]["BillPDFUrl"]);
                                    resultEntity.BillJPGUrl = PublicFuction.CNullToStr(dt.Rows[0]["BillJPGUrl"]);
                                    resultEntity.TaxAmount = PublicFuction.CNullToDec(dt.Rows[0]["TaxAmount"]);
                                    resultEntity.NotTaxAmount = PublicFuction.CNullToDec(dt.Rows[0]["NotTaxAmount"]);
                                    resultEntity.FpJym = PublicFuction.CNullToStr(dt.Rows[0]["Fpqqlsh"]);
                                    resultEntity.BillTitle = PublicFuction.CNullToStr(dt.Rows[0]["BillTitle"]);
                                    resultEntity.BillFund = PublicFuction.CNullToDec(dt.Rows[0]["BillFund"]);
                                    resultEntity.BillType = PublicFuction.CNullToStr(dt.Rows[0]["BillType"]);
                                    resultEntity.BillStatus = PublicFuction.CNullToStr(dt.Rows[0]["BillStatus"]);
                                    resultEntity.UsedDate = PublicFuction.CNullToDate(dt.Rows[0]["UsedDate"]).ToString("yyyy-MM-dd HH:mm:ss");
                                }
                            }
                        }
                    }
                }
                // These fields are filled for every return code, as in AlipayCharge.
                resultEntity.BankBillNo = bankBillNo;
                resultEntity.BillNo = queryEntity.BillNo;
                resultEntity.SquareTypeID = queryEntity.SquareTypeID;

                respData.RecordCount = 1;
                respData.Record.Add(resultEntity);

            }
            catch (Exception ex)
            {
                // Same rule as AlipayCharge: once the DAO has returned a positive code, the
                // payment outcome is reported as a record and not as a top-level failure.
                if (PublicFuction.CNullToInt(returnCode) > 0)//如果返回值有正确的返回值则返回正常收费的状态，其他情况则认为是数据错误的
                {
                    ResultAlipayCharge resultEntity = new ResultAlipayCharge();
                    resultEntity.ReturnCode = returnCode;
                    resultEntity.BankBillNo = bankBillNo;
                    resultEntity.BillNo = queryEntity.BillNo;
                    resultEntity.SquareTypeID = queryEntity.SquareTypeID;
                    resultEntity.Message = ex.Message;

                    respData.RecordCount = 1;
                    respData.Record.Add(resultEntity);
                }
                else
                {
                    respData.NWRespCode = "4000";
                    respData.NWErrMsg = "处理失败：" + ex.Message;
                }
            }
            return respData;
        }
        #endregion

        #region 缴费查询
        /// <summary>
        /// 缴费查询
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public ResponseData ChargeResult(QueryChargeResult queryEntity)
        {
            // 接口返回值
            ResponseData respData = new ResponseData();
            respData.Record = new List<object>();
            respData.NWRespCode = "0000";
            respData.NWErrMsg = "处理成功！";

            try
            {
                WyglClass.Charge.ChargeDao chargeDao = new WyglClass.Charge.ChargeDao();

                string strResult = string.Empty;
                // Set by the DAO through ref. When the table has rows, this value tells real
                // result rows apart from an error row.
                int resultCount = 0;

                // RecordCount and CurIndex are passed through for paging. The method itself does
                // not page the returned rows.
                DataTable dtResult = chargeDao.ChargeResult(queryEntity.BillNo, queryEntity.HouseID, queryEntity.HouseShortName, queryEntity.HouseName,
                    queryEntity.PayBeginDate, queryEntity.PayEndDate, queryEntity.UsingDBAccess, queryEntity.PrecinctShortName, queryEntity.CustomerName,
                    queryEntity.IsAll, queryEntity.DBID, queryEntity.MainDataCode, queryEntity.RecordCount, queryEntity.CurIndex, ref resultCount, queryEntity.CustomerID, queryEntity.ServicesID,queryEntity.PrecinctID);

                // A null or empty table falls through to a success reply with no records, leaving
                // RecordCount at its default.
                if (dtResult != null && dtResult.Rows.Count > 0)
                {
                    // When rows come back but resultCount is zero or less, the first cell of the
                    // first row is treated as an error message.
                    if (resultCount > 0)
                    {
                        for (int i = 0; i < dtResult.Rows.Count; i++)
                        {
                            ResultChargeResult resultEntity = new ResultChargeResult();

                            resultEntity.BillNo = PublicFuction.CNullToStr(dtResult.Rows[i]["BillNo"]);
                            resultEntity.PayDate = PublicFuction.CNullToStr(dtResult.Rows[i]["PayDate"]);
                            resultEntity.BankBillNo = PublicFuction.CNullToStr(dtResult.Rows[i]["BankBillNo"]);
                            resultEntity.ContractNo = PublicFuction.CNullToStr(dtResult.Rows[i]["ContractNo"]);
                            resultEntity.ShouldChargeDate = PublicFuction.CNullToStr(dtResult.Rows[i]["ShouldChargeDate"]);
                            resultEntity.ChargeItemName = PublicFuction.CNullToStr(dtResult.Rows[i]["ChargeItemName"]);
                            resultEntity.PayAmount = PublicFuction.CNullToStr(dtResult.Rows[i]["PayAmount"]);
                            resultEntity.PreAmount = PublicFuction.CNullToStr(dtResult.Rows[i]["PreAmount"]);
                            resultEntity.BillDate = PublicFuction.CNullToStr(dtResult.Rows[i]["BillDate"]);
                            resultEntity.Total = PublicFuction.CNullToInt(dtResult.Rows[i]["Total"]);
                            resultEntity.PayTypeName = PublicFuction.CNullToStr(dtResult.Rows[i]["PayTypeName"]);
                            resultEntity.SquareTypeID = PublicFuction.CNullToInt(dtResult.Rows[i]["SquareTypeID"]);
                            resultEntity.Remark = PublicFuction.CNullToStr(dtResult.Rows[i]["Remark"]);
                            resultEntity.PrecinctID = PublicFuction.CNullToInt64(dtResult.Rows[i]["PrecinctID"]);
                            resultEntity.PrecinctName = PublicFuction.CNullToStr(dtResult.Rows[i]["PrecinctName"]);
                            resultEntity.CustomerID = PublicFuction.CNullToInt64(dtResult.Rows[i]["CustomerID"]);
                            resultEntity.CustomerName = PublicFuction.CNullToStr(dtResult.Rows[i]["CustomerName"]);
                            resultEntity.HouseID = PublicFuction.CNullToInt64(dtResult.Rows[i]["HouseID"]);
                            resultEntity.HouseName = PublicFuction.CNullToStr(dtResult.Rows[i]["HouseName"]);
                            resultEntity.ChargeItemID = PublicFuction.CNullToInt64(dtResult.Rows[i]["ChargeItemID"]);
                            resultEntity.ChargeItem = PublicFuction.CNullToStr(dtResult.Rows[i]["ChargeItem"]);
                            resultEntity.OrderStatus = PublicFuction.CNullToInt(dtResult.Rows[i]["OrderStatus"]);
                            resultEntity.ChargeType = PublicFuction.CNullToInt(dtResult.Rows[i]["ChargeType"]);
                            // The DelayShouldPay column is reported as BillFines. Example: 12.5
                            // formats as "12.50", and null becomes "0.00".
                            resultEntity.BillFines = PublicFuction.CNullToDec(dtResult.Rows[i]["DelayShouldPay"]).ToString("0.00");
                            resultEntity.DelayDisCount = PublicFuction.CNullToDec(dtResult.Rows[i]["DelayDisCount"]).ToString("0.00");
                            resultEntity.DisCount = PublicFuction.CNullToDec(dtResult.Rows[i]["DisCount"]).ToString("0.00");
                            resultEntity.MainDataCode = PublicFuction.CNullToStr(dtResult.Rows[i]["MainDataCode"]);

                            resultEntity.BillNum = PublicFuction.CNullToStr(dtResult.Rows[i]["BillNum"]);
                            resultEntity.BillCode = PublicFuction.CNullToStr(dtResult.Rows[i]["BillCode"]);
                            resultEntity.BillPDFUrl = PublicFuction.CNullToStr(dtResult.Rows[i]["BillPDFUrl"]);
                            resultEntity.BillJPGUrl = PublicFuction.CNullToStr(dtResult.Rows[i]["BillJPGUrl"]);
                            resultEntity.BillTitle = PublicFuction.CNullToStr(dtResult.Rows[i]["BillTitle"]);
                            resultEntity.BillFund = PublicFuction.CNullToDec(dtResult.Rows[i]["BillFund"]);
                            resultEntity.BillType = PublicFuction.CNullToStr(dtResult.Rows[i]["BillType"]);
                            resultEntity.BillStatus = PublicFuction.CNullToStr(dtResult.Rows[i]["BillStatus"]);
                            // UsedDate is returned as the raw cell text here, not in the
                            // yyyy-MM-dd HH:mm:ss form used after a payment.
                            resultEntity.UsedDate = PublicFuction.CNullToStr(dtResult.Rows[i]["UsedDate"]);
                            resultEntity.ServicesID = PublicFuction.CNullToInt64(dtResult.Rows[i]["ServicesID"]);

                            respData.Record.Add(resultEntity);
                        }
                        // This counts the rows on the current page, not the value in resultCount.
                        respData.RecordCount = dtResult.Rows.Count;
                    }
                    else
                    {
                        // The thrown message ends up in NWErrMsg through the catch below, prefixed
                        // with 处理失败：.
                        throw new Exception(PublicFuction.CNullToStr(dtResult.Rows[0][0]));
                    }
                }

            }
            catch (Exception ex)
            {
                respData.NWRespCode = "4000";
                respData.NWErrMsg = "处理失败：" + ex.Message;
            }
            return respData;
        }
        #endregion
        #region 客户端查询缴费记录

        /// <summary>
        /// Passes a CustomerID or HouseID of 0 to BindChargePaid as an empty string, so that filter
        /// is not applied. A PageSize of 0 becomes 5000. The result is returned sorted by
        /// RealDoDate, newest first, with the total count set by the DAO.
        /// </summary>
        public NSList<ChargePaidEntity> QueryChargePaid(ChargePaidQueryEntity qe)
        {
            int recodeCount = 0;
            WyglClass.Charge.PaymentInfo dao = new WyglClass.Charge.PaymentInfo();
            // The empty string arguments leave the other filters of BindChargePaid unset.
            DataTable dt = dao.BindChargePaid(qe.CustomerID == 0 ? "" : qe.CustomerID.ToString(), qe.HouseID == 0 ? "" : qe.HouseID.ToString(), "", "", PublicFuction.CNullToStr(qe.StartDate), PublicFuction.CNullToStr(qe.EndDate), PublicFuction.CNullToStr(qe.StartPaid), PublicFuction.CNullToStr(qe.EndPaid), "", qe.PageSize == 0 ? 5000 : qe.PageSize, qe.PageIndex, qe.UsingDBAccess, qe.PrecinctID, PublicFuction.CNullToInt(qe.IsTemp), PublicFuction.CNullToStr(qe.SquareTypeID), PublicFuction.CNullToInt(qe.IsAll), ref recodeCount);
            if (dt != null)
            {
                DataView dv = dt.DefaultView;
                // Sorting the DefaultView and copying it with ToTable gives a table whose row
                // order matches the sort. Here the sort is applied to the retrieved page only.
                dv.Sort = "RealDoDate desc";
                DataTable result = dv.ToTable();
                return new NSList<ChargePaidEntity>(result)
                {
                    RecodeCount = recodeCount
                };
            }
            // A null table from the DAO reaches the caller as null, not as an empty list.
            return null;
        }

        public decimal ChargeDepositTotal(long customerID)
        {
            // Returns the customer's total deposit from ChargeDepositSingle with no further
            // processing.
            return new ChargeDepositSingle().GetCustomerTotalDeposit(customerID);
        }

        #endregion
        #region 预存账户的期初余额信息
        /// <summary>
        /// 预存账户的期初余额信息
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public ResponseData ChargePrePaymentSearch(QueryChargePrePaymentSearch queryEntity)
        {
            // 接口返回值
            ResponseData respData = new ResponseData();
            respData.Record = new List<object>();
            respData.NWRespCode = "0000";
            respData.NWErrMsg = "处理成功！";

            try
            {
                WyglClass.Charge.ChargeDao chargeDao = new WyglClass.Charge.ChargeDao();
                // The DAO overwrites this value through ref. Only the value -1002 is tested
                // afterward.
                int totalCount = 100;

                DataTable dtResult = chargeDao.ChargePrePaymentSearch(queryEntity.PrecinctID, queryEntity.CustomerID, queryEntity.HouseID, queryEntity.HouseName, queryEntity.HouseShortName,
                       queryEntity.UsingDBAccess, queryEntity.DBID, ref totalCount);
                // When the DAO sets -1002, the reply is a 4000 failure saying the house name does
                // not exist, and any returned rows are ignored.
                if (totalCount == -1002)
                {
                    respData.NWRespCode = "4000";
                    respData.NWErrMsg = "该房产名称在系统中不存在，请联系客服！";
                }
                else
                {
                    // A null table still gives a success reply with no records. An empty table
                    // gives success with RecordCount 0.
                    if (dtResult != null)
                    {
                        for (int i = 0; i < dtResult.Rows.Count; i++)
                        {
                            ResultChargePrePaymentSearch resultEntity = new ResultChargePrePaymentSearch();

                            resultEntity.CustomerID = PublicFuction.CNullToInt64(dtResult.Rows[i]["CustomerID"]);
                            resultEntity.CustomerName = PublicFuction.CNullToStr(dtResult.Rows[i]["CustomerName"]);
                            resultEntity.ChargeItemID = PublicFuction.CNullToInt64(dtResult.Rows[i]["ChargeItemID"]);
                            resultEntity.ChargeItemName = PublicFuction.CNullToStr(dtResult.Rows[i]["ChargeItemName"]);
                            resultEntity.Balance = PublicFuction.CNullToDec(dtResult.Rows[i]["Balance"]);
                            // The frozen amount is returned next to Balance, so callers can see
                            // both figures for each charge item.
                            resultEntity.FrozenHangSum = PublicFuction.CNullToDec(dtResult.Rows[i]["FrozenHangSum"]);
                            resultEntity.HouseID = PublicFuction.CNullToInt64(dtResult.Rows[i]["HouseID"]);
                            resultEntity.HouseName = PublicFuction.CNullToStr(dtResult.Rows[i]["HouseName"]);

                            respData.Record.Add(resultEntity);
                        }
                        // Only rows read from the table are counted. totalCount is not copied into
                        // the response.
                        respData.RecordCount = dtResult.Rows.Count;
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the DAO or from reading columns land here. Records added before
                // the failure stay in Record.
                respData.NWRespCode = "4000";
                respData.NWErrMsg = "处理失败：" + ex.Message;
            }
            return respData;
        }
        #endregion

    }
}
