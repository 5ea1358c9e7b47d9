/*
 * Handles payment-related requests for the charge system, each returning either a ResponseData
 * envelope or a typed list. AlipayCharge records a payment through ChargeDao and reads the
 * returned "code#message" string. On success or an existing order, it may create an invoice, start
 * background day closing through APIDayClosingAuto, and trigger AutoBillAndPush. AlipayFrozen
 * follows the same path but only does the invoice step. ChargeResult and ChargePrePaymentSearch
 * map DAO rows onto result models, and QueryChargePaid re-sorts paid bills before wrapping them.
 * The envelope methods share one convention: NWRespCode "0000" means success, "4000" means
 * failure, and exceptions are caught and turned into that failure code.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using COSystemLib.Base;
using SydeBex.Entity.Charge;
using SydeBex.BLL;

namespace SydeBex.BLL.Charge
{
    /// <summary>
    /// 收缴系统BLL
    /// </summary>
    public partial class ChargeBll
    {
        /// <summary>
        /// 支付宝支付预收和应收明细
        /// </summary>
        /// <param name="queryEntity">请求的消息体参数实体</param>
        /// <returns>返回的消息体实体</returns>
        public ResponseData AlipayCharge(QueryAlipayCharge queryEntity)
        {

            // The envelope starts as success with an empty record list. Only the catch block can
            // switch it to "4000", and only when no positive return code was obtained first.
            ResponseData result = new ResponseData();
            // returnCode is declared outside the try so the catch block can see whether the DAO
            // had already returned a positive code. It starts at "0", so an exception thrown
            // before or inside the DAO call is treated as a plain failure.
            string returnCode = "0";
            // Filled by the DAO through its out parameter. It stays empty if the DAO throws before
            // assigning it.
            string bankBillNo = "";
            result.Record = new List<object>();
            result.NWRespCode = "0000";
            result.NWErrMsg = "处理成功！";

            try
            {
                //调用DAO
                WyglClass.Charge.ChargeDao dao = new WyglClass.Charge.ChargeDao();
                // The DAO receives the request fields as they are, except loosely typed ones,
                // which are first converted with CNullToInt, CNullToInt64, CNullToDec or
                // CNullToStr. Its string result is either a bare code or "code#message".
                string chargeResult = dao.AlipayCharge
                    (queryEntity.OutTradeNo, queryEntity.CompanyID, queryEntity.ContractNo, queryEntity.dContractNo
                    , queryEntity.PayAmount, queryEntity.BillNo, queryEntity.PayDate, queryEntity.Remark, queryEntity.PreAmount
                    , queryEntity.SquareTypeID, queryEntity.UsingDBAccess, queryEntity.PrecinctShortName, queryEntity.ChargeDetailIDList
                    , queryEntity.DBID, queryEntity.PayRemark, queryEntity.ThirdTransData, COSystemLib.Base.PublicFuction.CNullToInt(queryEntity.PayChannel)
                    , COSystemLib.Base.PublicFuction.CNullToInt64(queryEntity.HouseID), COSystemLib.Base.PublicFuction.CNullToInt64(queryEntity.RealDoUserID)
                    , queryEntity.MainDataCode, COSystemLib.Base.PublicFuction.CNullToDec(queryEntity.Discount)
                    , COSystemLib.Base.PublicFuction.CNullToDec(queryEntity.DelayDiscount), COSystemLib.Base.PublicFuction.CNullToInt(queryEntity.DiscountType)
                    , queryEntity.PayBankName, queryEntity.PayBankNo, COSystemLib.Base.PublicFuction.CNullToStr(queryEntity.DataType), out bankBillNo
                    );

                ResultAlipayCharge model = new ResultAlipayCharge();
                model.ReturnCode = chargeResult;
                returnCode = chargeResult;
                model.MainDataCode = queryEntity.MainDataCode;

                // For a result such as "A#B", Split gives ["A","B"], so ReturnCode and returnCode
                // become "A" and Message becomes "B". A bare code has one part, so it is kept
                // whole and Message is left unset. With "A#B#C", the text after the second '#' is
                // dropped.
                if (chargeResult.Split('#').Length > 1)
                {
                    //返回 代码#提示信息
                    model.ReturnCode = chargeResult.Split('#')[0];
                    returnCode = chargeResult.Split('#')[0];
                    model.Message = chargeResult.Split('#')[1];
                }

                //判断结果是否成功或者已经存在订单，则处理自动开票
                if (COSystemLib.Base.PublicFuction.CNullToInt(model.ReturnCode) == (int)GlobalConst.GlobalMessage.CWSucceed
                    || COSystemLib.Base.PublicFuction.CNullToInt(model.ReturnCode) == (int)GlobalConst.GlobalMessage.DjOrderExist
                        )
                {
                    //只有指定公司进行后续判断 == 付款类型包含1表示预收不开票，则不进行以下自动开票判断
                    if (COSystemLib.Ado.SystemCompany.Company.CompanyID == 2 
                        && !COSystemLib.Base.PublicFuction.CNullToStr(queryEntity.DataType).Contains("1")
                        &&
                        COSystemLib.Base.PublicFuction.CNullToInt(queryEntity.DBID) >1
                        )
                    {
                        // Only the first row of this settings lookup is read below; an empty table
                        // skips invoicing entirely.
                        DataTable dtCharge = GetChargeIsInputBill(
                        COSystemLib.Base.PublicFuction.CNullToStr(queryEntity.BillNo),
                        COSystemLib.Base.PublicFuction.CNullToStr(queryEntity.ChargeDetailIDList),
                        COSystemLib.Base.PublicFuction.CNullToStr(queryEntity.ContractNo),
                        queryEntity.DBID);
                        if (dtCharge.Rows.Count > 0)
                        {
                            //判断是否自动开票。0不自动，1自动开票
                            model.IsInputBill = COSystemLib.Base.PublicFuction.CNullToInt(dtCharge.Rows[0]["IsInputBill"]);
                            //是否自动结账，0不结账，1自动结账
                            int closingAuto = COSystemLib.Base.PublicFuction.CNullToInt(dtCharge.Rows[0]["IsClosingAuto"]);
                            // precinctID and isDataSyncToCW are read here because the background
                            // day-closing call further down needs them.
                            long precinctID = COSystemLib.Base.PublicFuction.CNullToInt64(dtCharge.Rows[0]["PrecinctID"]);
                            int isDataSyncToCW = COSystemLib.Base.PublicFuction.CNullToInt(dtCharge.Rows[0]["IsDataSyncToCW"]); 

                            // An invoice is requested only when the flag equals IsInputBill.Yes;
                            // any other value leaves the invoice fields unset.
                            if (model.IsInputBill == (int)GlobalConst.IsInputBill.Yes)
                            {
                                //自动开票判断
                                //调用自动存储过程  eg:创建开票申请单，通知开票系统开票，并返回发票信息				
                                string strResult = "";
                                // The invoice request uses the drawer type AsDrawer with a 0 and
                                // an empty string as the remaining inputs. The strResult out value
                                // is not read afterwards.
                                DataTable dtBills = BillInputSave(
                                    COSystemLib.Base.PublicFuction.CNullToStr(queryEntity.ChargeDetailIDList),
                                    COSystemLib.Base.PublicFuction.CNullToStr(queryEntity.ContractNo),
                                    COSystemLib.Base.PublicFuction.CNullToStr(queryEntity.BillNo),
                                    queryEntity.UsingDBAccess, queryEntity.DBID, (int)GlobalConst.DrawerTypeEnum.AsDrawer, 0, "", out strResult);

                                // If no invoice row comes back, the response still carries the
                                // charge result, just without invoice fields.
                                if (dtBills.Rows.Count > 0)
                                {
                                    model.BillCode = COSystemLib.Base.PublicFuction.CNullToStr(dtBills.Rows[0]["BillCode"]);
                                    model.BillNum = COSystemLib.Base.PublicFuction.CNullToStr(dtBills.Rows[0]["BillNum"]);
                                    model.BillPDFUrl = COSystemLib.Base.PublicFuction.CNullToStr(dtBills.Rows[0]["BillPDFUrl"]);
                                    model.BillJPGUrl = COSystemLib.Base.PublicFuction.CNullToStr(dtBills.Rows[0]["BillJPGUrl"]);
                                    model.TaxAmount = COSystemLib.Base.PublicFuction.CNullToDec(dtBills.Rows[0]["TaxAmount"]);
                                    model.NotTaxAmount = COSystemLib.Base.PublicFuction.CNullToDec(dtBills.Rows[0]["NotTaxAmount"]);
                                    // FpJym is filled from the column "Fpqqlsh", not from a column
                                    // with its own name.
                                    model.FpJym = COSystemLib.Base.PublicFuction.CNullToStr(dtBills.Rows[0]["Fpqqlsh"]);
                                    model.BillTitle = COSystemLib.Base.PublicFuction.CNullToStr(dtBills.Rows[0]["BillTitle"]);
                                    model.BillFund = COSystemLib.Base.PublicFuction.CNullToDec(dtBills.Rows[0]["BillFund"]);
                                    model.BillType = COSystemLib.Base.PublicFuction.CNullToStr(dtBills.Rows[0]["BillType"]);
                                    model.BillStatus = COSystemLib.Base.PublicFuction.CNullToStr(dtBills.Rows[0]["BillStatus"]);
                                    // UsedDate is sent as a formatted string, unlike the decimal
                                    // and string fields around it, which keep their converted
                                    // types.
                                    model.UsedDate = COSystemLib.Base.PublicFuction.CNullToDate(dtBills.Rows[0]["UsedDate"]).ToString("yyyy-MM-dd HH:mm:ss"); 
                                    //不受事务影响
                                    if (closingAuto == 1 && isDataSyncToCW == 1 && model.BillPDFUrl != "") //有掌上国税同时结账，需要所开发票为电子发票
                                    {
                                        // The connection string and invoice identifiers are
                                        // resolved into locals before the lambda. The background
                                        // work then captures plain values instead of reading the
                                        // request or data row later.
                                        string connString = SubConnStringRouteByDBID(queryEntity.DBID);
                                        string billTypeID = COSystemLib.Base.PublicFuction.CNullToStr(dtBills.Rows[0]["BillTypeID"]);
                                        string billCode = COSystemLib.Base.PublicFuction.CNullToStr(dtBills.Rows[0]["BillCode"]);
                                        string billNum = COSystemLib.Base.PublicFuction.CNullToStr(dtBills.Rows[0]["BillNum"]);
                                        //异步计算
                                        Action asyn = () =>
                                        {
                                            APIDayClosingAuto(connString, billNum, billCode, billTypeID, precinctID);
                                        };
                                        // BeginInvoke queues the work without waiting and passes
                                        // no callback, and EndInvoke is not called. Any outcome of
                                        // the closing is therefore invisible to this response;
                                        // APIDayClosingAuto also catches its own exceptions.
                                        asyn.BeginInvoke(null, null);
                                    }
                                }
                            }
                            
                        }
                    }

                    // This runs for every success or order-exists code with a non-empty
                    // OutTradeNo. It does not depend on the company, DataType or DBID checks, or
                    // on whether an invoice was made.
                    if (COSystemLib.Base.PublicFuction.CNullToStr(queryEntity.OutTradeNo) != "")
                    {
                        dao.AutoBillAndPush(queryEntity.OutTradeNo);
                    }
                }


                // These fields are set on every path that reaches here without an exception,
                // including when the DAO returned a failure code.
                model.BankBillNo = bankBillNo;
                model.BillNo = queryEntity.BillNo;
                model.SquareTypeID = queryEntity.SquareTypeID;
                // The success path always returns exactly one record.
                result.RecordCount = 1;
                result.Record.Add(model);
            }
            catch (Exception ex)
            {
                // A code that converts to a positive integer means the DAO already answered, so
                // the exception likely came from invoicing or pushing. In that case the envelope
                // stays "0000" and one record carries that code plus the exception text. Otherwise
                // the whole call is reported as "4000". The invoice fields and MainDataCode are
                // not copied into this record.
                if (COSystemLib.Base.PublicFuction.CNullToInt(returnCode) > 0)
                {
                    ResultAlipayCharge model = new ResultAlipayCharge();
                    model.ReturnCode = returnCode;
                    model.BankBillNo = bankBillNo;
                    model.BillNo = queryEntity.BillNo;
                    model.SquareTypeID = queryEntity.SquareTypeID;
                    model.Message = ex.Message;
                    result.RecordCount = 1;
                    result.Record.Add(model);
                }
                else
                {
                    result.NWRespCode = "4000";
                    result.NWErrMsg = "处理失败：" + ex.Message;
                }
            }

            return result;
        }
        /// <summary>
        /// 调用存储处理数据
        /// </summary>
        /// <param name="connString"></param>
        /// <param name="BillNum"></param>
        /// <param name="BillCode"></param>
        /// <param name="BillType"></param>
        /// <param name="PrecinctID"></param>
        public void APIDayClosingAuto(string connString,string BillNum, string BillCode, string BillType, long PrecinctID)
        {
            // Runs the procedure Charge_API_DayClosing_GetList for one precinct and invoice, then
            // calls PostCWToInterface once per returned row. The whole body is in a try whose
            // catch discards the exception, so nothing reports a failure to the asynchronous
            // caller.
            try
            {
                WyglClass.Charge.ExportUFIDAForWygl SaveTickCostFeeFormPrecinctDB = new WyglClass.Charge.ExportUFIDAForWygl();
                // Conn starts with no connection string. It is replaced only when connString is
                // non-empty, and the empty-string branches never use it.
                System.Data.SqlClient.SqlConnection Conn = new System.Data.SqlClient.SqlConnection();
                COSystemLib.Base.ParameterList prm = new COSystemLib.Base.ParameterList();
                // The BigInt parameter is given size 0; the three string parameters are declared
                // VarChar(50).
                prm.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, PrecinctID);
                prm.addParameter("@BillNum", System.Data.SqlDbType.VarChar, 50, BillNum);
                prm.addParameter("@BillCode", System.Data.SqlDbType.VarChar, 50, BillCode);
                prm.addParameter("@BillType", System.Data.SqlDbType.VarChar, 50, BillType);
                DataTable dt = new System.Data.DataTable();
                // A non-empty connString is decrypted with PublicFuction.Decrypt and used as a
                // dedicated connection. An empty one makes RunProc use its own default connection.
                if (connString != "")
                {
                    Conn = new System.Data.SqlClient.SqlConnection(COSystemLib.Base.PublicFuction.Decrypt(connString));
                    COSystemLib.DataSource.RunProc(Conn, "Charge_API_DayClosing_GetList", prm, dt);
                }
                else
                {
                    COSystemLib.DataSource.RunProc("Charge_API_DayClosing_GetList", prm, dt);
                }


                // Zero rows means nothing is posted; the loop would also skip on its own.
                if (dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        long UserID = COSystemLib.Base.PublicFuction.CNullToInt64(dt.Rows[i]["UserID"]);
                        int BatchType = COSystemLib.Base.PublicFuction.CNullToInt(dt.Rows[i]["BatchType"]);
                        string ChargeItemBusiness = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[i]["ChargeItemBusiness"]);
                        string ChargePaymentID = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[i]["ChargePaymentID"]);
                        string ChargePreID = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[i]["ChargePreID"]);
                        // The same connString test as above is repeated, so posting goes to the
                        // same database the rows were read from.
                        if (connString != "")
                        {
                            SaveTickCostFeeFormPrecinctDB.PostCWToInterface(Conn, BatchType, PrecinctID, ChargeItemBusiness, ChargePaymentID, ChargePreID, UserID);
                        }
                        else { 
                            SaveTickCostFeeFormPrecinctDB.PostCWToInterface(BatchType, PrecinctID, ChargeItemBusiness, ChargePaymentID, ChargePreID, UserID); 
                        }
                        
                        
                    }

                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// 支付宝支付预收冻结
        /// </summary>
        /// <param name="queryEntity">请求的消息体参数实体</param>
        /// <returns>返回的消息体实体</returns>
        public ResponseData AlipayFrozen(QueryAlipayCharge queryEntity)
        {

            // The envelope is set up the same way as in AlipayCharge, with returnCode and
            // bankBillNo kept outside the try for the catch block.
            ResponseData result = new ResponseData();
            string returnCode = "0";
            string bankBillNo = "";
            result.Record = new List<object>();
            result.NWRespCode = "0000";
            result.NWErrMsg = "处理成功！";

            try
            {
                //调用DAO
                WyglClass.Charge.ChargeDao dao = new WyglClass.Charge.ChargeDao();
                // The frozen call passes fewer fields than AlipayCharge: ThirdTransData,
                // DelayDiscount, the bank name and number, and DataType are not sent.
                string chargeResult = dao.AlipayFrozen
                    (queryEntity.OutTradeNo, queryEntity.CompanyID, queryEntity.ContractNo, queryEntity.dContractNo
                    , queryEntity.PayAmount, queryEntity.BillNo, queryEntity.PayDate, queryEntity.Remark, queryEntity.PreAmount
                    , queryEntity.SquareTypeID, queryEntity.UsingDBAccess, queryEntity.PrecinctShortName, queryEntity.ChargeDetailIDList
                    , queryEntity.DBID, queryEntity.PayRemark, COSystemLib.Base.PublicFuction.CNullToInt(queryEntity.PayChannel)
                    , COSystemLib.Base.PublicFuction.CNullToInt64(queryEntity.HouseID),
                    COSystemLib.Base.PublicFuction.CNullToInt64(queryEntity.RealDoUserID), queryEntity.MainDataCode, COSystemLib.Base.PublicFuction.CNullToDec(queryEntity.Discount)
                    , COSystemLib.Base.PublicFuction.CNullToInt(queryEntity.DiscountType), out bankBillNo
                    );
                ResultAlipayCharge model = new ResultAlipayCharge();
                model.ReturnCode = chargeResult;
                returnCode = chargeResult;
                model.MainDataCode = queryEntity.MainDataCode;

                // The same "code#message" parsing applies: part 0 becomes the code and part 1 the
                // message, and any further parts are ignored.
                if (chargeResult.Split('#').Length > 1)
                {
                    //返回 代码#提示信息
                    model.ReturnCode = chargeResult.Split('#')[0];
                    returnCode = chargeResult.Split('#')[0];
                    model.Message = chargeResult.Split('#')[1];
                }

                //判断结果是否成功或者已经存在订单，则处理自动开票
                if (COSystemLib.Base.PublicFuction.CNullToInt(model.ReturnCode) == (int)GlobalConst.GlobalMessage.CWSucceed
                    || COSystemLib.Base.PublicFuction.CNullToInt(model.ReturnCode) == (int)GlobalConst.GlobalMessage.DjOrderExist
                        )
                {
                    //只有指定公司进行后续判断
                    if (COSystemLib.Ado.SystemCompany.Company.CompanyID == 2)
                    {
                        DataTable dtCharge = GetChargeIsInputBill(
                        COSystemLib.Base.PublicFuction.CNullToStr(queryEntity.BillNo),
                        COSystemLib.Base.PublicFuction.CNullToStr(queryEntity.ChargeDetailIDList),
                        COSystemLib.Base.PublicFuction.CNullToStr(queryEntity.ContractNo),
                        queryEntity.DBID);
                        if (dtCharge.Rows.Count > 0)
                        {
                            //判断是否自动开票。0不自动，1自动开票
                            model.IsInputBill = COSystemLib.Base.PublicFuction.CNullToInt(dtCharge.Rows[0]["IsInputBill"]);
                            if (model.IsInputBill == (int)GlobalConst.IsInputBill.Yes)
                            {
                                //自动开票判断
                                //调用自动存储过程  eg:创建开票申请单，通知开票系统开票，并返回发票信息				
                                string strResult = "";
                                // The invoice request takes the same arguments as in AlipayCharge.
                                DataTable dtBills = BillInputSave(
                                    COSystemLib.Base.PublicFuction.CNullToStr(queryEntity.ChargeDetailIDList),
                                    COSystemLib.Base.PublicFuction.CNullToStr(queryEntity.ContractNo),
                                    COSystemLib.Base.PublicFuction.CNullToStr(queryEntity.BillNo),
                                    queryEntity.UsingDBAccess, queryEntity.DBID, (int)GlobalConst.DrawerTypeEnum.AsDrawer, 0, "", out strResult);

                                // Only the invoice fields are copied. There is no day-closing step
                                // and no AutoBillAndPush in this method.
                                if (dtBills.Rows.Count > 0)
                                {
                                    model.BillCode = COSystemLib.Base.PublicFuction.CNullToStr(dtBills.Rows[0]["BillCode"]);
                                    model.BillNum = COSystemLib.Base.PublicFuction.CNullToStr(dtBills.Rows[0]["BillNum"]);
                                    model.BillPDFUrl = COSystemLib.Base.PublicFuction.CNullToStr(dtBills.Rows[0]["BillPDFUrl"]);
                                    model.BillJPGUrl = COSystemLib.Base.PublicFuction.CNullToStr(dtBills.Rows[0]["BillJPGUrl"]);
                                    model.TaxAmount = COSystemLib.Base.PublicFuction.CNullToDec(dtBills.Rows[0]["TaxAmount"]);
                                    model.NotTaxAmount = COSystemLib.Base.PublicFuction.CNullToDec(dtBills.Rows[0]["NotTaxAmount"]);
                                    model.FpJym = COSystemLib.Base.PublicFuction.CNullToStr(dtBills.Rows[0]["Fpqqlsh"]);
                                    model.BillTitle = COSystemLib.Base.PublicFuction.CNullToStr(dtBills.Rows[0]["BillTitle"]);
                                    model.BillFund = COSystemLib.Base.PublicFuction.CNullToDec(dtBills.Rows[0]["BillFund"]);
                                    model.BillType = COSystemLib.Base.PublicFuction.CNullToStr(dtBills.Rows[0]["BillType"]);
                                    model.BillStatus = COSystemLib.Base.PublicFuction.CNullToStr(dtBills.Rows[0]["BillStatus"]);
                                    model.UsedDate = COSystemLib.Base.PublicFuction.CNullToDate(dtBills.Rows[0]["UsedDate"]).ToString("yyyy-MM-dd HH:mm:ss");
                                }
                            }
                        }
                    }
                }

                // These fields are filled on every path that reaches here without an exception, as
                // in AlipayCharge.
                model.BankBillNo = bankBillNo;
                model.BillNo = queryEntity.BillNo;
                model.SquareTypeID = queryEntity.SquareTypeID;
                result.RecordCount = 1;
                result.Record.Add(model);
            }
            catch (Exception ex)
            {
                // The same rule applies as in AlipayCharge: a positive code keeps "0000" and
                // returns one record with the exception message, while anything else becomes
                // "4000".
                if (COSystemLib.Base.PublicFuction.CNullToInt(returnCode) > 0)
                {
                    ResultAlipayCharge model = new ResultAlipayCharge();
                    model.ReturnCode = returnCode;
                    model.BankBillNo = bankBillNo;
                    model.BillNo = queryEntity.BillNo;
                    model.SquareTypeID = queryEntity.SquareTypeID;
                    model.Message = ex.Message;
                    result.RecordCount = 1;
                    result.Record.Add(model);
                }
                else
                {
                    result.NWRespCode = "4000";
                    result.NWErrMsg = "处理失败：" + ex.Message;
                }
            }

            return result;
        }

        /// <summary>
        /// 支付宝已缴费账页接口
        /// </summary>
        /// <param name="queryEntity">请求的消息体参数实体</param>
        /// <returns>返回的消息体实体</returns>
        public ResponseData ChargeResult(QueryChargeResult queryEntity)
        {
            // On success the envelope holds one ResultChargeResult per returned row; a null or
            // empty table leaves success with no records and RecordCount unset.
            ResponseData result = new ResponseData();
            result.Record = new List<object>();
            result.NWRespCode = "0000";
            result.NWErrMsg = "处理成功！";

            try
            {
                //调用DAO
                WyglClass.Charge.ChargeDao dao = new WyglClass.Charge.ChargeDao();
                string returnCode = string.Empty;
                // Total is assigned by the DAO and decides below whether the rows are data or an
                // error message.
                int Total = 0;
                //调用存储过程
                System.Data.DataTable dt = dao.ChargeResult(queryEntity.BillNo, queryEntity.HouseID, queryEntity.HouseShortName, queryEntity.HouseName
                    , queryEntity.PayBeginDate, queryEntity.PayEndDate, queryEntity.UsingDBAccess, queryEntity.PrecinctShortName
                    , queryEntity.CustomerName, queryEntity.IsAll, queryEntity.DBID, queryEntity.MainDataCode, queryEntity.RecordCount
                    , queryEntity.CurIndex, out Total, queryEntity.CustomerID, queryEntity.ServicesID, queryEntity.PrecinctID
                    );

                //返回数据不为空 循环输出
                if (dt != null && dt.Rows.Count > 0)
                {
                    // When Total is greater than 0, the rows are real bills. When rows exist but
                    // Total is 0 or less, the first cell of the first row is taken as error text
                    // and thrown, and the catch turns it into "4000" plus that text.
                    if (Total > 0)
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            ResultChargeResult model = new ResultChargeResult();

                            //字段映射
                            model.BillNo = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[i]["BillNo"]);
                            model.PayDate = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[i]["PayDate"]);
                            model.BankBillNo = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[i]["BankBillNo"]);
                            model.ContractNo = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[i]["ContractNo"]);
                            model.ShouldChargeDate = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[i]["ShouldChargeDate"]);
                            model.ChargeItemName = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[i]["ChargeItemName"]);
                            model.PayAmount = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[i]["PayAmount"]);
                            model.PreAmount = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[i]["PreAmount"]);
                            model.BillDate = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[i]["BillDate"]);
                            // Each model's Total comes from the row's own column, not from the out
                            // value of the same name.
                            model.Total = COSystemLib.Base.PublicFuction.CNullToInt(dt.Rows[i]["Total"]);
                            model.PayTypeName = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[i]["PayTypeName"]);
                            model.SquareTypeID = COSystemLib.Base.PublicFuction.CNullToInt(dt.Rows[i]["SquareTypeID"]);
                            model.Remark = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[i]["Remark"]);
                            model.PrecinctID = COSystemLib.Base.PublicFuction.CNullToInt64(dt.Rows[i]["PrecinctID"]);
                            model.PrecinctName = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[i]["PrecinctName"]);
                            model.CustomerID = COSystemLib.Base.PublicFuction.CNullToInt64(dt.Rows[i]["CustomerID"]);
                            model.CustomerName = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[i]["CustomerName"]);
                            model.HouseID = COSystemLib.Base.PublicFuction.CNullToInt64(dt.Rows[i]["HouseID"]);
                            model.HouseName = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[i]["HouseName"]);
                            model.ChargeItemID = COSystemLib.Base.PublicFuction.CNullToInt64(dt.Rows[i]["ChargeItemID"]);
                            model.ChargeItem = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[i]["ChargeItem"]);
                            model.OrderStatus = COSystemLib.Base.PublicFuction.CNullToInt(dt.Rows[i]["OrderStatus"]);
                            model.ChargeType = COSystemLib.Base.PublicFuction.CNullToInt(dt.Rows[i]["ChargeType"]);
                            // BillFines is read from the column DelayShouldPay. The three discount
                            // and fine values are formatted with two decimals, so 12.5 becomes
                            // "12.50". PayAmount and PreAmount above pass through CNullToStr
                            // without formatting.
                            model.BillFines = COSystemLib.Base.PublicFuction.CNullToDec(dt.Rows[i]["DelayShouldPay"]).ToString("0.00");
                            model.DelayDisCount = COSystemLib.Base.PublicFuction.CNullToDec(dt.Rows[i]["DelayDisCount"]).ToString("0.00");
                            model.DisCount = COSystemLib.Base.PublicFuction.CNullToDec(dt.Rows[i]["DisCount"]).ToString("0.00");
                            model.MainDataCode = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[i]["MainDataCode"]);

                            model.BillNum = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[i]["BillNum"]);
                            model.BillCode = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[i]["BillCode"]);
                            model.BillPDFUrl = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[i]["BillPDFUrl"]);
                            model.BillJPGUrl = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[i]["BillJPGUrl"]);
                            model.BillTitle = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[i]["BillTitle"]);
                            model.BillFund = COSystemLib.Base.PublicFuction.CNullToDec(dt.Rows[i]["BillFund"]);
                            model.BillType = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[i]["BillType"]);
                            model.BillStatus = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[i]["BillStatus"]);
                            // UsedDate is copied as a raw string here, without the "yyyy-MM-dd
                            // HH:mm:ss" formatting used by the payment methods.
                            model.UsedDate = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[i]["UsedDate"]);
                            model.ServicesID = COSystemLib.Base.PublicFuction.CNullToInt64(dt.Rows[i]["ServicesID"]);
                            //将记录放入返回列表
                            result.Record.Add(model);
                        }
                        // RecordCount is the number of rows returned in this call, which may
                        // differ from Total.
                        result.RecordCount = dt.Rows.Count;
                    }
                    else
                    {
                        throw new Exception(COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0][0]));
                    }
                }
            }
            catch (Exception ex)
            {
                result.NWRespCode = "4000";
                result.NWErrMsg = "处理失败：" + ex.Message;
            }
            return result;
        }


        /// <summary>
        /// 查询已缴费账单
        /// </summary>
        /// <param name="qe"></param>
        /// <returns></returns>
        public COSystemLib.Base.NSList<ChargePaidEntity> QueryChargePaid(ChargePaidQueryEntity qe)
        {
            // Filled through the out parameter of BindChargePaid and later exposed as RecodeCount.
            int recodeCount=0;
            WyglClass.Charge.PaymentInfo pinfo = new WyglClass.Charge.PaymentInfo();
            // A CustomerID or HouseID of 0 is passed as an empty string instead of "0". A PageSize
            // of 0 becomes 5000, and the other filters are converted with CNullToStr or
            // CNullToInt.
            DataTable list = pinfo.BindChargePaid(qe.CustomerID==0? "" : qe.CustomerID.ToString(), qe.HouseID == 0 ? "" : qe.HouseID.ToString(), "", "", 
                PublicFuction.CNullToStr(qe.StartDate), PublicFuction.CNullToStr(qe.EndDate), PublicFuction.CNullToStr(qe.StartPaid),
                PublicFuction.CNullToStr(qe.EndPaid), "", ( qe.PageSize==0? 5000:qe.PageSize ), qe.PageIndex, qe.UsingDBAccess,
                qe.PrecinctID, PublicFuction.CNullToInt(qe.IsTemp), PublicFuction.CNullToStr(qe.SquareTypeID),
                PublicFuction.CNullToInt(qe.IsAll), out recodeCount);
            if (list != null)
            {
                System.Data.DataView dv = list.DefaultView;
                // The rows are re-sorted newest first by RealDoDate. This only orders the rows
                // already returned for this page.
                dv.Sort = "RealDoDate desc";

                // ToTable copies the rows in the view's sorted order, so the list below keeps that
                // order.
                DataTable dtchargePaids = dv.ToTable();

                // RecodeCount carries the count from the out parameter, not the number of rows in
                // this table.
                return new COSystemLib.Base.NSList<ChargePaidEntity>(dtchargePaids) { RecodeCount = recodeCount };
            }
            else
            {
                // A null table gives a null result. This method has no try block, so exceptions
                // from BindChargePaid reach the caller, unlike the ResponseData methods.
                return null;
            }
        }

        /// <summary>
        /// 取客户的总预交金金额
        /// </summary>
        /// <param name="customerID">客户ID</param>
        /// <returns></returns>
        public decimal ChargeDepositTotal(long customerID)
        {
            // Returns the value from ChargeDepositSingle.GetCustomerTotalDeposit unchanged, with
            // no conversion or error handling.
            WyglClass.Charge.ChargeDepositSingle deposit = new WyglClass.Charge.ChargeDepositSingle();
            return deposit.GetCustomerTotalDeposit(customerID);
        }

        /// <summary>
        /// 预收账户余额查询
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public ResponseData ChargePrePaymentSearch(QueryChargePrePaymentSearch queryEntity)
        {
            // The envelope starts as success; a missing house or an exception switches it to
            // "4000".
            ResponseData result = new ResponseData();
            result.Record = new List<object>();
            result.NWRespCode = "0000";
            result.NWErrMsg = "处理成功！";

            try
            {
                //调用DAO
                WyglClass.Charge.ChargeDao dao = new WyglClass.Charge.ChargeDao();
                // The initial 100 has no effect, because the DAO must assign total through its out
                // parameter before returning.
                int total = 100;
                System.Data.DataTable dt = dao.ChargePrePaymentSearch(queryEntity.PrecinctID, queryEntity.CustomerID, queryEntity.HouseID
                    , queryEntity.HouseName, queryEntity.HouseShortName, queryEntity.UsingDBAccess, queryEntity.DBID, out total);

                // total is used as a status: HouseNotExistInDB yields "4000" with a fixed message,
                // and any rows returned are ignored.
                if (total == (int)GlobalConst.GlobalMessage.HouseNotExistInDB)
                {
                    //房产在系统中不存在
                    result.NWRespCode = "4000";
                    result.NWErrMsg = "该房产名称在系统中不存在，请联系客服！";
                }
                else
                {
                    // A null table leaves success with no records and RecordCount unset; an empty
                    // table gives RecordCount 0.
                    if (dt != null)
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            ResultChargePrePaymentSearch model = new ResultChargePrePaymentSearch();

                            //字段映射
                            model.CustomerID = COSystemLib.Base.PublicFuction.CNullToInt64(dt.Rows[i]["CustomerID"]);
                            model.CustomerName = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[i]["CustomerName"]);
                            model.ChargeItemID = COSystemLib.Base.PublicFuction.CNullToInt64(dt.Rows[i]["ChargeItemID"]);
                            model.ChargeItemName = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[i]["ChargeItemName"]);
                            // Balance and FrozenHangSum are kept as decimals, not formatted
                            // strings as in ChargeResult.
                            model.Balance = COSystemLib.Base.PublicFuction.CNullToDec(dt.Rows[i]["Balance"]);
                            model.FrozenHangSum = COSystemLib.Base.PublicFuction.CNullToDec(dt.Rows[i]["FrozenHangSum"]);
                            model.HouseID = COSystemLib.Base.PublicFuction.CNullToInt64(dt.Rows[i]["HouseID"]);
                            model.HouseName = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[i]["HouseName"]);

                            //将记录放入返回列表
                            result.Record.Add(model);
                        }
                        // RecordCount equals the number of mapped rows; there is no separate
                        // paging total here.
                        result.RecordCount = dt.Rows.Count;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one from the DAO, becomes "4000" with the exception
                // message appended.
                result.NWRespCode = "4000";
                result.NWErrMsg = "处理失败：" + ex.Message;
            }
            return result;
        }
    }
}
