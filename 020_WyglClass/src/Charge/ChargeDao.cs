/*
 * Builds stored-procedure parameter lists for charge queries and payment posting, picks the
 * database connection to run them on, and returns the resulting DataTable together with a return
 * code. When the DB-access flag is zero, a procedure runs on the default data source. Otherwise
 * the target comes from a partition DB ID, a route by MainDataCode, or a precinct short name
 * resolved through HttpRuntime.Cache or SubConnStringRoute, and the stored connection string is
 * decrypted before being handed to RunProc. After a payment is posted, AlipayCharge may also do
 * extra work based on the company ID: it can send alerts, enter invoices, forward payment IDs to
 * other services and post meter totals.
 */
using System;
using System.Linq;
using System.Threading;
using System.Data;
using System.Data.SqlClient;
using System.Web;

using COSystemLib.Base;
using COSystemLib.Ado;


namespace WyglClass.Charge
{
    public partial class ChargeDao
    {
        /// <summary>
        /// Each read calls GetCompanyId, so every access runs a new query against the default data
        /// source rather than reusing a stored value.
        /// </summary>
        public long CompanyID
        {
            //公司编码
            get
            {
                return GetCompanyId();
            }
        }
        //获取公司编码
        private long GetCompanyId()
        {
            long result = 0;
            string sql = "SELECT CompanyID FROM dbo.System_Company with(nolock)";
            DataTable dt = new DataTable();
            // The query has no WHERE clause and no parameters, so it returns whatever rows the
            // company table holds.
            COSystemLib.DataSource.Query(sql, null, dt);
            // With no rows the result stays 0. With several rows only the first row's CompanyID is
            // used.
            if (dt != null && dt.Rows.Count > 0)
            {
                result = dt.Rows[0]["CompanyID"].CNullToInt64();
            }
            return result;
        }

        /// <summary>
        /// 查询收费
        /// </summary>
        /// <param name="PrecinctId"></param>
        /// <param name="CustomerID"></param>
        /// <param name="CustomerName"></param>
        /// <param name="IDNumber"></param>
        /// <param name="MobilePhone"></param>
        /// <param name="HouseID"></param>
        /// <param name="HouseName"></param>
        /// <param name="HouseShortName"></param>
        /// <param name="PrecinctShortName"></param>
        /// <param name="StartDate"></param>
        /// <param name="EndDate"></param>
        /// <param name="BeginChargeDate"></param>
        /// <param name="EndChargeDate"></param>
        /// <param name="ChargeItemTypeID"></param>
        /// <param name="CollectType"></param>
        /// <param name="DBID"></param>
        /// <param name="IsAll"></param>
        /// <param name="IsTemp"></param>
        /// <param name="IsNew"></param>
        /// <param name="ChargeItemID"></param>
        /// <param name="MainDataCode">手单位编号</param>
        /// <returns></returns>
        public DataTable QueryCharge(long PrecinctId, long CustomerID, string CustomerName, string IDNumber, string MobilePhone,
            string HouseID, string HouseName, string HouseShortName, String PrecinctShortName, string StartDate, string EndDate, string BeginChargeDate, string EndChargeDate,
            string ChargeItemTypeID, string CollectType, int UsingDBAccess, string DBID, int IsAll, int IsTemp, int IsNew, string ChargeItemID, string MainDataCode, int IsRelatedFamily, long ChargeBundleID,
           out int Code, long ServicesID, int LastTable, int IsAppHide, long SelectHouseID)
        {
            // Parameters are added in two stages: first the ones specific to the chosen procedure,
            // then a common set that every branch shares.
            ParameterList queryParam = new ParameterList();
            string proc = "";
            // LastTable 3 selects the all-detail procedure and sends "3". The other two paths send
            // "1", and IsNew decides between the newer and older detail procedures.
            if (LastTable == 3)
            {
                queryParam.addParameter("@ChargeItemTypeID", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(ChargeItemTypeID));
                queryParam.addParameter("@IsTemp", SqlDbType.Int, 8, IsTemp);
                queryParam.addParameter("@IsRelatedFamily", SqlDbType.Int, 8, IsRelatedFamily);
                queryParam.addParameter("@ChargeBundleID", SqlDbType.BigInt, 8, ChargeBundleID);
                queryParam.addParameter("@LastTable", SqlDbType.VarChar, 20, "3");
                proc = "Charge_API_BindAllChargeDetailList";   //计费详细列表
            }
            else
            {
                if (IsNew == 1)
                {
                    // The newer procedure takes the same four leading parameters as the LastTable
                    // 3 branch, plus IsAppHide and SelectHouseID.
                    queryParam.addParameter("@ChargeItemTypeID", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(ChargeItemTypeID));
                    queryParam.addParameter("@IsTemp", SqlDbType.Int, 8, IsTemp);
                    queryParam.addParameter("@IsRelatedFamily", SqlDbType.Int, 8, IsRelatedFamily);
                    queryParam.addParameter("@ChargeBundleID", SqlDbType.BigInt, 8, ChargeBundleID);
                    queryParam.addParameter("@LastTable", SqlDbType.VarChar, 20, "1");
                    queryParam.addParameter("@IsAppHide", SqlDbType.Int, 8, IsAppHide.CNullToInt());
                    queryParam.addParameter("@SelectHouseID", SqlDbType.BigInt, 8, SelectHouseID.CNullToInt64());
                    proc = "Charge_API_BindChargeDetailList";   //新计费详细列表
                }
                else
                {
                    // The common @CollectType parameter is added after this branch, so on the
                    // older procedure the caller's CollectType is discarded and "5" is always
                    // sent.
                    CollectType = "5";  //调用旧存储过程,只需要 新加采集类型为5
                    queryParam.addParameter("@LastTable", SqlDbType.VarChar, 20, "1");
                    queryParam.addParameter("@IsAppHide", SqlDbType.Int, 8, IsAppHide.CNullToInt());
                    proc = "Charge_Calc_BindChargeDetailList";   //计费详细列表
                }

            }
            queryParam.addParameter("@PrecinctId", SqlDbType.BigInt, 8, PrecinctId);
            queryParam.addParameter("@CustomerID", SqlDbType.BigInt, 8, CustomerID);
            // HouseID is passed through as the @HouseArray text with size 0, so it can carry a
            // list rather than a single ID.
            queryParam.addParameter("@HouseArray", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(HouseID));
            queryParam.addParameter("@CustomerName", SqlDbType.VarChar, 200, CustomerName);
            queryParam.addParameter("@ChargeItemID", SqlDbType.VarChar, 20, PublicFuction.CNullToStr(ChargeItemID));
            queryParam.addParameter("@IDNumber", SqlDbType.VarChar, 50, IDNumber);
            queryParam.addParameter("@MobilePhone", SqlDbType.VarChar, 20, MobilePhone);
            // CollectType goes through an integer conversion and back to text before it is sent.
            queryParam.addParameter("@CollectType", SqlDbType.VarChar, 20, PublicFuction.CNullToInt(CollectType).ToString());
            queryParam.addParameter("@HouseName", SqlDbType.VarChar, 2000, HouseName);
            queryParam.addParameter("@HouseShortName", SqlDbType.VarChar, 2000, HouseShortName);
            queryParam.addParameter("@PrecinctShortName", SqlDbType.VarChar, 200, PrecinctShortName);
            queryParam.addParameter("@StartDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(StartDate));
            queryParam.addParameter("@EndDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(EndDate));
            queryParam.addParameter("@BeginChargeDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(BeginChargeDate));
            queryParam.addParameter("@EndChargeDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(EndChargeDate));
            queryParam.addParameter("@IsAll", SqlDbType.Int, 8, IsAll);
            queryParam.addParameter("@ServicesID", SqlDbType.BigInt, 0, ServicesID);
            // The current user's ID is sent, falling back to 1 when it converts to 0.
            queryParam.addParameter("@UserID", SqlDbType.BigInt, 0, ((SystemUsers.UserID.CNullToInt64() == 0 ? 1 : SystemUsers.UserID.CNullToInt64())));

            DataTable dt = new DataTable();
            ReturnCode returnCode = new ReturnCode();

            // Flag 0 runs on the default data source. Any other value goes through partition
            // routing below.
            if (UsingDBAccess == 0)
            {
                returnCode = COSystemLib.DataSource.RunProc(proc, queryParam, dt);
            }
            else
            {
                // A route found through MainDataCode replaces the caller's DBID only when it is
                // greater than 1.
                long DBIDlavtor = SubDBIDRouteByMainDataCode(MainDataCode);
                if (DBIDlavtor > 1)
                {
                    DBID = DBIDlavtor.ToString();
                }
                string connString = string.Empty;
                // A positive DBID takes priority over the short-name routing, and an empty
                // connection string for it is an error.
                if (DBID.CNullToInt() > 0)
                {
                    connString = SubConnStringRouteByDBID(DBID);
                    if (connString == "") throw new Exception("参数[分区数据库编号]未找到对应的分区数据库链接");
                }
                else
                {
                    //如果项目简称为空，使用好房，坏房简称，获取项目简称
                    if (!string.IsNullOrEmpty(PrecinctShortName))
                    {
                        // The cache is keyed by the precinct short name. On a miss
                        // SubConnStringRoute is asked instead; nothing here writes the result back
                        // into the cache.
                        if (HttpRuntime.Cache[PrecinctShortName] == null)
                        {
                            connString = SubConnStringRoute(PrecinctShortName);
                        }
                        else
                        {
                            connString = HttpRuntime.Cache[PrecinctShortName].ToString();
                        }
                        if (connString == "")
                        {

                            // When the given short name gives no connection, a short name is
                            // derived from the house names. Example: HouseName "AB->1->101,CD->2"
                            // keeps the first entry "AB->1->101", turns it into "AB,1,101", and
                            // takes "AB". HouseShortName is used only when HouseName is empty.
                            if (!string.IsNullOrEmpty(HouseName))
                            {
                                PrecinctShortName = HouseName.Split(',')[0].Replace("->", ",").Split(',')[0];
                            }
                            else if (!string.IsNullOrEmpty(HouseShortName))
                            {
                                PrecinctShortName = HouseShortName.Split(',')[0].Replace("->", ",").Split(',')[0];
                            }
                            if (HttpRuntime.Cache[PrecinctShortName] == null)
                            {
                                connString = SubConnStringRoute(PrecinctShortName);
                            }
                            else
                            {
                                connString = HttpRuntime.Cache[PrecinctShortName].ToString();
                            }
                            if (connString == "")
                            {
                                // If the derived name also fails to route, the method stops with
                                // an error naming that short name.
                                throw new Exception("项目简称:[" + PrecinctShortName + "]未找到对应的分区数据库链接");
                            }
                        }
                    }
                    else
                    {
                        // No short name was supplied, so the same derivation from HouseName or
                        // HouseShortName is tried directly.
                        if (!string.IsNullOrEmpty(HouseName))
                        {
                            PrecinctShortName = HouseName.Split(',')[0].Replace("->", ",").Split(',')[0];
                        }
                        else if (!string.IsNullOrEmpty(HouseShortName))
                        {
                            PrecinctShortName = HouseShortName.Split(',')[0].Replace("->", ",").Split(',')[0];
                        }
                        // If nothing could be derived, the procedure runs on the default data
                        // source and the method returns early with that code.
                        if (string.IsNullOrEmpty(PrecinctShortName))
                        {
                            returnCode = COSystemLib.DataSource.RunProc(proc, queryParam, dt);
                            Code = returnCode.Code;
                            return dt;
                        }
                        if (HttpRuntime.Cache[PrecinctShortName] == null)
                        {
                            connString = SubConnStringRoute(PrecinctShortName);
                        }
                        else
                        {
                            connString = HttpRuntime.Cache[PrecinctShortName].ToString();
                        }
                        if (connString == "")
                        {
                            throw new Exception("项目简称:[" + PrecinctShortName + "]未找到对应的分区数据库链接");
                        }
                    }
                }
                // Routed connection strings are stored encrypted and are decrypted only here, just
                // before the connection is built.
                SqlConnection conn = new SqlConnection(PublicFuction.Decrypt(connString));
                returnCode = COSystemLib.DataSource.RunProc(conn, proc, queryParam, dt);
            }
            // Code is taken from the procedure's return code on every path that reaches this
            // point.
            Code = returnCode.Code;
            return dt;
        }

        /// <summary>
        /// Runs Charge_Calc_BindChargeDetailList for one customer with LastTable "1", passing the
        /// caller's CollectType unchanged.
        /// </summary>
        public DataTable QueryUnPaidChargeByCustomer(long PrecinctId, string CustomerID, int UsingDBAccess, string CollectType, out int Code)
        {

            string PrecinctShortName = "";
            ParameterList queryParam = new ParameterList();
            queryParam.addParameter("@PrecinctId", SqlDbType.BigInt, 8, PrecinctId);
            // Unlike QueryCharge, the customer ID here is text sent as VarChar(20) rather than a
            // BigInt.
            queryParam.addParameter("@CustomerID", SqlDbType.VarChar, 20, CustomerID);
            queryParam.addParameter("@LastTable", SqlDbType.VarChar, 20, "1");
            queryParam.addParameter("@CollectType", SqlDbType.VarChar, 20, CollectType);
            queryParam.addParameter("@PrecinctShortName", SqlDbType.VarChar, 200, PrecinctShortName);

            DataTable dt = new DataTable();
            ReturnCode returnCode = new ReturnCode();

            // With flag 0 the procedure runs on the default data source. Otherwise partition
            // routing is attempted by precinct short name.
            if (UsingDBAccess == 0)
            {
                returnCode = COSystemLib.DataSource.RunProc("Charge_Calc_BindChargeDetailList", queryParam, dt);
            }
            else
            {
                string connString = string.Empty;
                if (string.IsNullOrEmpty(PrecinctShortName))
                {
                    returnCode = COSystemLib.DataSource.RunProc("Charge_Calc_BindChargeDetailList", queryParam, dt);
                    Code = returnCode.Code;
                    return dt;
                }
                if (HttpRuntime.Cache[PrecinctShortName] == null)
                {
                    connString = SubConnStringRoute(PrecinctShortName);
                }
                else
                {
                    connString = HttpRuntime.Cache[PrecinctShortName].ToString();
                }
                if (connString == "") throw new Exception("参数[项目简称]未找到对应的分区数据库链接");
                SqlConnection conn = new SqlConnection(PublicFuction.Decrypt(connString));
                returnCode = COSystemLib.DataSource.RunProc(conn, "Charge_Calc_BindChargeDetailList", queryParam, dt);
            }
            Code = returnCode.Code;
            return dt;
        }

        /// <summary>
        /// 支付宝支付，建立一个临时的缴费单
        /// </summary>
        /// <param name="OutTradeNo">订单号</param>
        /// <param name="PrecinctId"></param>
        /// <param name="ContractNo"></param>
        /// <param name="PayAmount"></param>
        /// <param name="BillNo"></param>
        /// <param name="PayDate"></param>
        /// <param name="Remark"></param>
        /// <param name="PreAmount"></param>
        /// <param name="SquareTypeID"></param>
        /// <returns></returns>
        public string AlipayCharge(string OutTradeNo, long PrecinctId, string ContractNo, string dContractNo, decimal PayAmount, string BillNo, string PayDate, string Remark, decimal PreAmount, string SquareTypeID, int IsUsingDBAccess, string PrecinctShortName, string ChargeDetailIDList, string DBID, string PayRemark, string ThirdTransData, int PayChannel, long HouseID, long RealDoUserID, string MainDataCode, decimal Discount, decimal DelayDiscount, int DiscountType, String PayBankName, string PayBankNo, string DataType, out string BankBillNo)
        {
            // Posts a payment and returns the absolute return code as text, sometimes followed by
            // "#" and a message. For company 172 with partition access and no DBID, a positive
            // HouseID is swapped for its SubHouseID, and DBID is taken from that same lookup row.
            if (SystemCompany.Company.CompanyID == 172 && IsUsingDBAccess > 0 && PublicFuction.CNullToInt(DBID) == 0)
            {
                if (HouseID > 0)
                {
                    DataTable houseTable = GetSubHouseID(PublicFuction.CNullToStr(HouseID));
                    if (houseTable.Rows.Count > 0)
                    {
                        HouseID = PublicFuction.CNullToInt64(houseTable.Rows[0]["SubHouseID"]);
                        DBID = PublicFuction.CNullToInt(houseTable.Rows[0]["DBID"]).ToString();
                    }
                }
                // PrecinctId goes through the same GetSubHouseID lookup, but only SubHouseID is
                // taken; DBID is left as the house lookup set it.
                if (PrecinctId > 0)
                {
                    DataTable precinctTable = GetSubHouseID(PublicFuction.CNullToStr(PrecinctId));
                    if (precinctTable.Rows.Count > 0)
                    {
                        PrecinctId = PublicFuction.CNullToInt64(precinctTable.Rows[0]["SubHouseID"]);
                    }
                }
            }
            if (!string.IsNullOrEmpty(PayRemark))
            {
                // A non-empty PayRemark is written to the database log before any posting happens.
                new COSystemLib.Log.DBLogger().LogMessage("银联pos支付回执" + PublicFuction.CNullToStr(PayRemark));
            }

            ReturnCode returnCode = new ReturnCode();
            string Code = "";

            // A new BankBillNo is generated on every call. It is returned through the out
            // parameter and also sent to the procedure as @BankBillNo.
            BankBillNo = GuidTo16String();
            // With no BillNo, no OutTradeNo and SquareTypeID "110", system parameter 3035151025/1
            // must equal 1. If it does, an order is created using the new BankBillNo as its
            // OutTradeNo; if not, the payment is refused.
            if (PublicFuction.CNullToStr(BillNo) == "" && PublicFuction.CNullToStr(OutTradeNo) == "" && SquareTypeID == "110")
            {
                string IsOpen = new SystemParamValue().getParamValue("3035151025", "1");
                if (PublicFuction.CNullToInt(IsOpen) != 1)
                {
                    throw new Exception("支付失败,业务未开通");
                }
                OutTradeNo = BankBillNo;
                AddOrder(Code, OutTradeNo, PrecinctShortName, ContractNo, PrecinctShortName, PrecinctShortName, PayAmount, 4, IsUsingDBAccess);
            }
            // Any non-empty OutTradeNo, whether passed in or just created, first gets temporary
            // charge detail rows through AddTempChargeDetail.
            if (PublicFuction.CNullToStr(OutTradeNo) != "")
            {
                AddTempChargeDetail(OutTradeNo, IsUsingDBAccess, DBID, PrecinctShortName);
            }

            bool bl;
            if (SystemCompany.Company.CompanyID == 224 && !string.IsNullOrEmpty(OutTradeNo))
            {
                // For company 224, a failed ScoreBankCharge ends the call with "-120" before the
                // payment procedure runs. Unlike the other returns, this code is not made
                // positive.
                bl = ScoreBankCharge(OutTradeNo, PrecinctShortName, IsUsingDBAccess, 0);
                if (!bl)
                {
                    returnCode.Code = -120;
                    return returnCode.Code.ToString();
                }
            }

            if (!string.IsNullOrEmpty(OutTradeNo) && (SquareTypeID == "99" || SquareTypeID == "101" || SquareTypeID == "217"))
            {
                // The score push happens only when both app settings are present and IsScorePush
                // converts to 1. Its result is not checked, so a failed push does not stop the
                // payment.
                if (!string.IsNullOrEmpty(System.Configuration.ConfigurationSettings.AppSettings["IsScorePush"])
                    && !string.IsNullOrEmpty(System.Configuration.ConfigurationSettings.AppSettings["ScorePushUrl"]))
                {
                    if (PublicFuction.CNullToInt(System.Configuration.ConfigurationSettings.AppSettings["IsScorePush"]) == 1)
                    {
                        bl = ScorePush(OutTradeNo, PrecinctShortName, IsUsingDBAccess, 0);
                    }
                }
            }

            string proc = string.Empty;
            ParameterList pList = new ParameterList();
            pList.addParameter("@OutTradeNo", SqlDbType.VarChar, 100, OutTradeNo);
            pList.addParameter("@PrecinctId", SqlDbType.BigInt, 8, PrecinctId);
            pList.addParameter("@ContractNo", SqlDbType.VarChar, 8000, ContractNo);
            pList.addParameter("@dContractNo", SqlDbType.VarChar, 8000, PublicFuction.CNullToStr(dContractNo));
            pList.addParameter("@PayAmount", SqlDbType.VarChar, 20, PayAmount);
            pList.addParameter("@BillNo", SqlDbType.VarChar, 255, BillNo);
            pList.addParameter("@PayDate", SqlDbType.VarChar, 20, PayDate);
            pList.addParameter("@BankBillNo", SqlDbType.VarChar, 16, BankBillNo);
            pList.addParameter("@Remark", SqlDbType.VarChar, 250, Remark);
            pList.addParameter("@PreAmount", SqlDbType.Decimal, 20, PreAmount);
            // An empty SquareTypeID is sent as "99". The checks above still saw the original empty
            // value, so the score push does not run in that case.
            pList.addParameter("@SquareTypeID", SqlDbType.VarChar, 20, string.IsNullOrEmpty(SquareTypeID) ? "99" : SquareTypeID);
            pList.addParameter("@ChargeDetailIDList", SqlDbType.VarChar, 8000, PublicFuction.CNullToStr(ChargeDetailIDList));
            pList.addParameter("@ThirdTransData", SqlDbType.VarChar, 8000, ThirdTransData);
            pList.addParameter("@PayChannel", SqlDbType.Int, 8, PayChannel);

            // The acting user is RealDoUserID when it is positive, else the current user, else 1.
            pList.addParameter("@UserID", SqlDbType.BigInt, 0, (RealDoUserID > 0 ? RealDoUserID : ((SystemUsers.UserID.CNullToInt64() == 0 ? 1 : SystemUsers.UserID.CNullToInt64()))));
            DataTable dt = new DataTable();
            string procName = string.Empty;
            // Without OutTradeNo the single-payment procedure is used, and only it receives the
            // discount, bank and DataType parameters. With OutTradeNo the batch procedure gets the
            // shared list alone.
            if (string.IsNullOrEmpty(OutTradeNo))
            {
                pList.addParameter("@ChargeDiscount", SqlDbType.Decimal, 8, Discount);
                pList.addParameter("@DelayDiscount", SqlDbType.Decimal, 8, DelayDiscount);
                pList.addParameter("@ChargeDiscountType", SqlDbType.Int, 8, DiscountType);
                pList.addParameter("@PayBankName", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(PayBankName));
                pList.addParameter("@PayBankNo", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(PayBankNo));
                pList.addParameter("@DataType", SqlDbType.VarChar, 100, DataType);
                procName = "Charge_API_AlipayCharge";
            }
            else
            {
                procName = "Charge_API_AlipayChargeBacth";
            }
            if (IsUsingDBAccess == 0)
            {
                returnCode = COSystemLib.DataSource.RunProc(procName, pList, dt);
            }
            else
            {
                // Routing matches QueryCharge except that no short name is derived from house
                // names.
                long DBIDlavtor = SubDBIDRouteByMainDataCode(MainDataCode);
                if (DBIDlavtor > 1)
                {
                    DBID = DBIDlavtor.ToString();
                }
                string connString = string.Empty;
                if (PublicFuction.CNullToInt(DBID) > 0)
                {
                    connString = SubConnStringRouteByDBID(DBID);
                    if (connString == "") throw new Exception("参数[分区数据库编号]未找到对应的分区数据库链接");
                }
                else
                {
                    if (string.IsNullOrEmpty(PrecinctShortName))
                    {
                        // This early return skips the failure alert, the retry and all of the
                        // post-processing that follows.
                        returnCode = COSystemLib.DataSource.RunProc(procName, pList, dt);
                        return Math.Abs(returnCode.Code).ToString();
                    }
                    if (HttpRuntime.Cache[PrecinctShortName] == null)
                    {
                        connString = SubConnStringRoute(PrecinctShortName);
                    }
                    else
                    {
                        connString = HttpRuntime.Cache[PrecinctShortName].ToString();
                    }
                    if (connString == "") throw new Exception("参数[项目简称]未找到对应的分区数据库链接");
                }
                SqlConnection conn = new SqlConnection(PublicFuction.Decrypt(connString));
                returnCode = COSystemLib.DataSource.RunProc(conn, procName, pList, dt);
            }
            // On a negative code, the message is taken from the first column of the first result
            // row, if any.
            if (returnCode.Code < 0)
            {
                string MsgContent = "";
                if (dt.Rows.Count > 0)
                {
                    MsgContent = PublicFuction.CNullToStr(dt.Rows[0][0]);
                }
                // Unless Remark is TRADE_FINISHED, a warning message is built from the order,
                // bill, contract, charge detail IDs and error. It is sent only if the account
                // lookup returns a positive user ID.
                if (Remark != "TRADE_FINISHED")
                {
                    string charger = "@订单号=" + OutTradeNo + "@支付流水号" + BillNo + "@合同号=" + ContractNo + "@应收款ID=" + ChargeDetailIDList + "@备注=" + (Remark == "TRADE_SUCCESS" ? "交易成功" : Remark) + "@错误码=" + returnCode.Code + "@错误原因=" + MsgContent + "@销账次数=1";
                    long pager = new SystemUsers().GetUserIDByAccount("xsc");
                    if (pager > 0)
                    {
                        MsgInsert("移动支付销账失败预警", charger, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), pager);
                    }
                }

                // For codes -2004, -2005 and -2001, unless Remark is TRADE_FINISHED, the thread
                // pauses two seconds and the result of a further AlipayCharge call is returned
                // instead.
                if ((returnCode.Code == -2004
                || returnCode.Code == -2005
                || returnCode.Code == -2001) && Remark != "TRADE_FINISHED")
                {
                    //重试一次
                    Thread.Sleep(2000);
                    return AlipayCharge(OutTradeNo, PrecinctId, ContractNo,
                            PayAmount, BillNo, PayDate, Remark, PreAmount, SquareTypeID, IsUsingDBAccess, PrecinctShortName, ChargeDetailIDList, DBID, 2, PayChannel, Discount, DiscountType, out BankBillNo);
                }
                // Example: code -2002 with message "X" in the first row returns "2002#X". Without
                // rows, execution falls through to the post-processing and final return.
                if (dt.Rows.Count > 0)
                {
                    return Math.Abs(returnCode.Code).ToString() + "#" + MsgContent;
                }
            }
            else if (PublicFuction.CNullToStr(OutTradeNo) != "" && SystemCompany.Company.CompanyID == 240 && PayChannel == 101)
            {
                // For company 240 with PayChannel 101 and an OutTradeNo, an invoice is entered
                // after a 1000 or 2001 code, in either sign, when invoice input is enabled for the
                // routed DB.
                int DBIDB = SubDBIDRoute(PrecinctShortName);
                if ((Math.Abs(returnCode.Code) == 1000 || Math.Abs(returnCode.Code) == 2001) && GetChargeIsInputBill(PrecinctShortName, DBIDB) == 1)   //是否录入发票
                {
                    try
                    {
                        // Any exception from invoice entry is swallowed, so the payment result is
                        // returned regardless.
                        BillInputSave(PublicFuction.CNullToStr(OutTradeNo), DBIDB);
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            if (COSystemLib.Ado.SystemCompany.Company.CompanyID == 172)
            {
                // For company 172, the first column of each result row is read as a
                // ChargePaymentID and passed to ChargeToS2 one at a time.
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        long ChargePaymentID = COSystemLib.Base.PublicFuction.CNullToInt64(dt.Rows[i][0]);
                        ChargeToService outdata = new ChargeToService();
                        outdata.ChargeToS2(COSystemLib.Base.PublicFuction.CNullToInt64(ChargePaymentID));
                    }
                }
            }

            // 数据传输
            if (COSystemLib.Ado.SystemCompany.Company.CompanyID == 262 || COSystemLib.Ado.SystemCompany.Company.CompanyID == 258 || COSystemLib.Ado.SystemCompany.Company.CompanyID == 4)
            {
                // For companies 262, 258 and 4, the first column of every result row is sent
                // through SendDoyle.
                if (dt != null && dt.Rows.Count > 0)
                {
                    DoyleDao dao = new DoyleDao();
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        dao.SendDoyle(PublicFuction.CNullToStr(dt.Rows[i][0]), "", 0, 0);
                    }
                }
                // The meter post runs only when system parameter 3035200701/2 equals 1.
                // ChargeItemIDs are matched as whole entries of the list in parameter 3035200701/4.
                if (dt != null && dt.Rows.Count > 0 && PublicFuction.CNullToInt(new SystemParamValue().getParamValue("3035200701", "2")) == 1)
                {
                    // Rhome holds the house currently being totalled, h100 its running paid total,
                    // and Rmeter the meter ID to post with.
                    string Rhome = "";
                    string sql100 = "";
                    string sql200 = "";//房屋id
                    decimal h100 = 0;
                    int Rmeter = 0;
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // Each result row's first column is used as a payment ID to fetch house,
                        // item, paid amount and meter; a null MeterID reads as 0.
                        sql100 = "select HouseID,ChargeItemID,ChargePaid,isnull(MeterID,0) MeterID from Wygl_Charge_ChargePayment with(nolock) where id = @ID ";
                        ParameterList sqlParam = new ParameterList();
                        sqlParam.addParameter("@ID", SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(dt.Rows[i][0]));
                        DataTable dt100 = new DataTable();
                        COSystemLib.DataSource.Query(sql100, sqlParam, dt100);
                        // The item list is read from the system parameter again for every payment
                        // row.
                        string strChargeItemIDs = PublicFuction.CNullToStr(new SystemParamValue().getParamValue("3035200701", "4"));
                        for (int ie = 0; ie < dt100.Rows.Count; ie++)
                        {
                            sql200 = dt100.Rows[ie]["HouseID"].ToString();
                            // Splitting on comma, semicolon, pipe and space with empty entries
                            // dropped means "12;15 3" gives entries 12, 15 and 3, so item 1 does
                            // not match. Payment rows whose item is not listed leave the totals
                            // untouched.
                            if (!string.IsNullOrEmpty(strChargeItemIDs) && strChargeItemIDs.Split(new[] { ',', ';', '|', ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim()).Contains(dt100.Rows[ie]["ChargeItemID"].ToString()))
                            {
                                // Paid amounts for the same house are added up across consecutive
                                // payment rows. When the house changes, the previous house's total
                                // is posted using that house's MeterID, and the total
                                // restarts from the current row. For example, with house A paid 10
                                // and 5 and then house B paid 8, A is posted with 15 and B's total
                                // starts at 8.
                                if (sql200 != Rhome && !string.IsNullOrEmpty(Rhome))
                                {
                                    new TempChargeMeterPostZH().TempChargeMeterPost(PublicFuction.CNullToInt64(Rhome),
                                        h100, Rmeter);
                                    h100 = PublicFuction.CNullToDec(dt100.Rows[ie]["ChargePaid"]);
                                }
                                else
                                {
                                    h100 += PublicFuction.CNullToDec(dt100.Rows[ie]["ChargePaid"]);
                                }
                                // Rmeter is overwritten on every matching row, so a house is
                                // posted with the MeterID of its last matching payment row.
                                Rhome = dt100.Rows[ie]["HouseID"].ToString();
                                Rmeter = PublicFuction.CNullToInt(dt100.Rows[ie]["MeterID"]);
                            }
                        }
                        // After the last payment row, the final house's total is posted with
                        // that house's MeterID.
                        if (dt.Rows.Count - 1 == i && h100 > 0)
                        {
                            // The final post happens only when the running total is positive. A
                            // last house whose matching payments sum to zero or less is not
                            // posted.
                            new TempChargeMeterPostZH().TempChargeMeterPost(PublicFuction.CNullToInt64(Rhome),
                                h100, Rmeter);
                        }
                    }
                }
            }

            // The sign is dropped. For example, -2002 with no message row returns "2002", and a
            // positive code is returned as it is.
            return Math.Abs(returnCode.Code).ToString();
        }

        /// <summary>
        /// Forwards with zero discounts and empty bank and DataType values. These reach the
        /// procedure only when OutTradeNo is empty, since only that path adds them.
        /// </summary>
        public string AlipayCharge(string OutTradeNo, long PrecinctId, string ContractNo, string dContractNo, decimal PayAmount, string BillNo, string PayDate, string Remark, decimal PreAmount, string SquareTypeID, int IsUsingDBAccess, string PrecinctShortName, string ChargeDetailIDList, string DBID, string PayRemark, string ThirdTransData, int PayChannel, long HouseID, long RealDoUserID, string MainDataCode, out string BankBillNo)
        {
            return AlipayCharge(OutTradeNo, PrecinctId, ContractNo, dContractNo, PayAmount, BillNo, PayDate, Remark, PreAmount, SquareTypeID, IsUsingDBAccess, PrecinctShortName, ChargeDetailIDList, DBID, PayRemark, ThirdTransData, PayChannel, HouseID, RealDoUserID, MainDataCode, 0, 0, 0, "", "", "", out BankBillNo);
        }
    }
}
