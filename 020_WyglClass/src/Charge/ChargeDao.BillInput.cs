/*
 * Settles mobile payments against customer charges, reads and sets invoice flags on payment and
 * prepayment rows, and starts invoicing for paid orders. Most methods pick a database the same
 * way: a DBID above 1, or a connection string that is not empty, sends the query to a partition
 * database whose connection string is decrypted first; otherwise the default DataSource connection
 * is used. AlipayCharge is the main path. It does optional notice and score pushes, writes
 * temporary detail, runs the settlement procedure on the routed database, and then alerts,
 * invoices or pushes depending on the return code. Comma-separated ID lists are passed through
 * ToSafeIdList before they are put into IN clauses.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using COSystemLib;
using COSystemLib.Base;
using System.Configuration;

namespace WyglClass.Charge
{
    public partial class ChargeDao
    {        
        #region 支付宝缴费(销账处理)
        /// <summary>
        /// 支付宝缴费(销账处理)
        /// </summary>
        /// <returns></returns>
        public string AlipayCharge(string OutTradeNo, Int64 PrecinctId, string ContractNo, decimal PayAmount, string BillNo, string PayDate, string Remark, decimal PreAmount, string SquareTypeID, int IsUsingDBAccess, string PrecinctShortName, string ChargeDetailIDList, string DBID, string ChannelType, string TransId, string PayOrderId, decimal merchantFee, out string BankBillNo,string tlDic = "")
        {
            // A non-empty tlDic means a redirect notice must be recorded; an orgid is appended to
            // it before it is passed to AddTLRedirectNotice.
            if (!string.IsNullOrEmpty(tlDic))
            {
                // Default orgid, kept when there is no OutTradeNo or when the lookup below finds
                // no ParentMchID.
                String orgid = "YOUR_ORG_ID";
                if (!string.IsNullOrEmpty(OutTradeNo))
                {
                    // Finds the parent merchant ID from the payment setting linked to the
                    // sub-precinct config, matched through the PrecinctShortName stored on the
                    // order row for OutTradeNo; only the first row is used.
                    string sql = @"SELECT top 1 b.ParentMchID FROM Wygl_System_SubPrecinctConfig a WITH(NOLOCK)
INNER JOIN Wygl_System_WappaySetting b WITH(NOLOCK) ON b.ID = a.AllInPay
where b.AllInRemark in(select PrecinctShortName from Wygl_Charge_Orders where OrderNo=@OrderNo)";
                    ParameterList orgParamList = new ParameterList();
                    orgParamList.addParameter("@OrderNo", SqlDbType.VarChar, 100, OutTradeNo);
                    DataTable dt = new DataTable();
                    DataSource.Query(sql, orgParamList, dt);
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        // An empty ParentMchID is ignored, so the default orgid stays in place.
                        if (PublicFuction.CNullToStr(dt.Rows[0][0]) != "")
                        {
                            orgid = PublicFuction.CNullToStr(dt.Rows[0][0]);
                        }
                    }
                }
                // tlDic is expected to be a query-string fragment, so the orgid is appended as
                // another key=value pair.
                tlDic += "&orgid=" + orgid;
                AddTLRedirectNotice(tlDic);
            }
            // Score pushing is limited to orders that have a trade number and whose SquareTypeID
            // is one of the three listed values.
            if (!string.IsNullOrEmpty(OutTradeNo) && (SquareTypeID == "99" || SquareTypeID == "101" || SquareTypeID == "217"))
            {
                // Both app settings must be present, and IsScorePush must convert to 1, before
                // ScorePush is called; its boolean result is not used afterwards.
                if (!string.IsNullOrEmpty(ConfigurationSettings.AppSettings["IsScorePush"]) 
                    && !string.IsNullOrEmpty(ConfigurationSettings.AppSettings["ScorePushUrl"]))
                {
                    if (PublicFuction.CNullToInt(ConfigurationSettings.AppSettings["IsScorePush"]) == 1)
                    {
                        bool IsScore = ScorePush(OutTradeNo, PrecinctShortName, IsUsingDBAccess, 0);
                    }
                }
            }
            // Temporary charge detail for the order is written before the settlement procedure
            // runs, on the database chosen by IsUsingDBAccess, DBID and PrecinctShortName.
            if (PublicFuction.CNullToStr(OutTradeNo) != "")
            {
                AddTempChargeDetail(OutTradeNo, IsUsingDBAccess, DBID, PrecinctShortName);
            }
            ReturnCode returnCode = new ReturnCode();
            // A new bank bill number is generated for every call and handed back through the out
            // parameter; the @BankBillNo parameter is declared with size 16.
            BankBillNo = GuidTo16String();
            string sqlCommandText = string.Empty;
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@OutTradeNo", SqlDbType.VarChar, 100, OutTradeNo);
            paramList.addParameter("@PrecinctId", SqlDbType.BigInt, 8, PrecinctId);
            paramList.addParameter("@ContractNo", SqlDbType.VarChar, 8000, ContractNo);
            paramList.addParameter("@PayAmount", SqlDbType.VarChar, 20, PayAmount);
            paramList.addParameter("@BillNo", SqlDbType.VarChar, 255, BillNo);
            paramList.addParameter("@PayDate", SqlDbType.VarChar, 20, PayDate);
            paramList.addParameter("@BankBillNo", SqlDbType.VarChar, 16, BankBillNo);
            paramList.addParameter("@Remark", SqlDbType.VarChar, 250, Remark);
            paramList.addParameter("@PreAmount", SqlDbType.Decimal, 20, PreAmount);
            // An empty or null SquareTypeID is sent to the procedure as "99".
            paramList.addParameter("@SquareTypeID", SqlDbType.VarChar, 20, string.IsNullOrEmpty(SquareTypeID) ? "99" : SquareTypeID);
            paramList.addParameter("@ChargeDetailIDList", SqlDbType.VarChar, 8000, PublicFuction.CNullToStr(ChargeDetailIDList));//销账明细ID
            paramList.addParameter("@ChannelType", SqlDbType.VarChar, 250, ChannelType);
            paramList.addParameter("@TransId", SqlDbType.VarChar, 250, TransId);
            paramList.addParameter("@PayOrderId", SqlDbType.VarChar, 250, PayOrderId);
            paramList.addParameter("@MerchantFee", SqlDbType.Decimal, 250, merchantFee);
            // When the current system user ID converts to 0, user 1 is recorded instead.
            paramList.addParameter("@UserID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(COSystemLib.Ado.SystemUsers.UserID) == 0 ? 1 : PublicFuction.CNullToInt64(COSystemLib.Ado.SystemUsers.UserID));
            DataTable dt1 = new DataTable();

            string ProcName = string.Empty;
            ProcName = "Charge_API_AlipayChargeBacth";
            // IsUsingDBAccess 0 runs the procedure on the default database. Any other value routes
            // by DBID, then by order number, then by precinct short name.
            if (IsUsingDBAccess == 0)
            {
                returnCode = DataSource.RunProc(ProcName, paramList, dt1);
            }
            else
            {
                string conenctionString = string.Empty;
                // A DBID that converts to a number above 0 takes priority. If it has no connection
                // string, an exception is thrown before anything runs.
                if (COSystemLib.Base.PublicFuction.CNullToInt(DBID) > 0)
                {
                    conenctionString = SubConnStringRouteByDBID(DBID);
                    if (conenctionString == "") throw new Exception("参数[分区数据库编号]未找到对应的分区数据库链接");
                }
                else
                {
                    // With neither DBID nor PrecinctShortName, the partition is looked up from the
                    // order number in the sub-orders table.
                    if (string.IsNullOrEmpty(PrecinctShortName))
                    {
                        int subDBID = SubDBIDRouteByOrderNo(OutTradeNo);
                        // A looked-up DBID of 0 or 1 means the default database. The procedure
                        // runs here directly, and conenctionString stays empty, so the block below
                        // does not run it a second time.
                        if (subDBID > 1)
                        {
                            conenctionString = SubConnStringRouteByDBID(subDBID.ToString());
                            if (conenctionString == "") throw new Exception("参数[分区数据库编号]未找到对应的分区数据库链接");
                        }
                        else
                        {
                            returnCode = DataSource.RunProc(ProcName, paramList, dt1);
                        }
                    }
                    else
                    {
                        //判断缓存中是否有值
                        if (System.Web.HttpRuntime.Cache[PrecinctShortName] == null)
                        {
                            // On a cache miss, the connection string is resolved from the precinct
                            // short name. On a hit, the cached value is used as it is.
                            conenctionString = SubConnStringRoute(PrecinctShortName);
                        }
                        else
                        {
                            conenctionString = System.Web.HttpRuntime.Cache[PrecinctShortName].ToString();
                        }                        
                        // A precinct short name that resolves to no connection string aborts the
                        // call with an exception.
                        if (conenctionString == "") throw new Exception("参数[项目简称]未找到对应的分区数据库链接");
                    }
                }
                // Only the partition branches reach this point with a connection string. It is
                // stored encrypted and is decrypted just before the connection is built.
                if (conenctionString != "")
                {
                    System.Data.SqlClient.SqlConnection subConn = new System.Data.SqlClient.SqlConnection(COSystemLib.Base.PublicFuction.Decrypt(conenctionString));
                    returnCode = DataSource.RunProc(subConn, ProcName, paramList, dt1);
                }
            }
            // A negative return code counts as a failed settlement. The trade number, bill number,
            // contract and detail IDs are packed into one message for the alert account.
            if (returnCode.Code < 0) 
            {
                string sfile = "@OutTradeNo=" + OutTradeNo + "@BillNo=" + BillNo + "@ContractNo=" + ContractNo + "@ChargeDetailIDList=" + ChargeDetailIDList + "@code=" + returnCode.Code.ToString();
                // The alert is recorded only if an account named "alertadmin" exists, that is,
                // when its ID is above 0.
                long userid = new COSystemLib.Ado.SystemUsers().GetUserIDByAccount("alertadmin");
                if (userid > 0)
                {
                    //记录消息
                    MsgInsert("移动支付销账失败预警", sfile, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), userid);
                }
            }
            //销账成功时，判断自动开票或自动推送发票
            if (returnCode.Code >= 0)
            {
                // Automatic invoicing and pushing run only when the settlement code is 0 or
                // higher.
                AutoBillAndPush(OutTradeNo);
            }

            //多乐推送发票
            if (COSystemLib.Ado.SystemCompany.Company.CompanyID == 262 || COSystemLib.Ado.SystemCompany.Company.CompanyID == 258 || COSystemLib.Ado.SystemCompany.Company.CompanyID == 4)
            {
                // For the three listed company IDs, each row returned by the procedure has its
                // first column sent through DoyleDao.SendDoyle. This happens whatever the return
                // code was, as long as rows came back.
                if (dt1 != null && dt1.Rows.Count > 0)
                {
                    DoyleDao doy = new DoyleDao();
                    for (int i = 0; i < dt1.Rows.Count; i++)
                    {   
                        doy.SendDoyle(PublicFuction.CNullToStr(dt1.Rows[i][0]), "", 0, 0);
                    }
                }
            }
            // The sign of the code is dropped. For example, a failure code of -3 and a success
            // code of 3 both return "3".
            return Math.Abs(returnCode.Code).ToString();
        }

        #endregion

        #region 是否做对公对账
        /// <summary>
        /// Always returns true, whatever PrecinctID is passed.
        /// </summary>
        public bool IshavingDzBill(long PrecinctID)
        {
            bool b = false;
            b = true;
            return b;
        }
        #endregion

        #region 获取预缴费ID
        /// <summary>
        /// Returns the PrecinctID of one charge-detail row among the given comma-separated IDs, or
        /// 0 when none is found. The IDs are placed into the SQL text after filtering; the added
        /// parameter is not referenced by the query.
        /// </summary>
        public long GetPrecinctID(string ChargeDetailID)
        {
            DataTable dt = new DataTable();
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ChargeDetailID", SqlDbType.VarChar, 8000, ChargeDetailID);
            string sql = @" select top 1  PrecinctID from Wygl_Charge_CustomerChargeDetail  with (nolock)  where ID in(" + ToSafeIdList(ChargeDetailID) + ")  ";
            DataSource.Query(sql, paramList, dt);
            if (dt.Rows.Count > 0)
            {
                return COSystemLib.Base.PublicFuction.CNullToInt64(dt.Rows[0][0]);
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Same lookup as GetPrecinctID, but against the charge-payment table.
        /// </summary>
        public long GetPrecinctID2(string ChargePaymentID)
        {
            DataTable dt = new DataTable();
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ChargePaymentID", SqlDbType.VarChar, 8000, ChargePaymentID);
            string sql = @" select top 1  PrecinctID from Wygl_Charge_ChargePayment  with (nolock)  where ID in(" + ToSafeIdList(ChargePaymentID) + ")  ";
            DataSource.Query(sql, paramList, dt);
            if (dt.Rows.Count > 0)
            {
                return COSystemLib.Base.PublicFuction.CNullToInt64(dt.Rows[0][0]);
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Sets IsBillInput on every charge-payment row in the filtered ID list, on the default
        /// database.
        /// </summary>
        public void UpdateIsBillInput(string ChargePaymentID, int IsBillInput)
        {

            DataTable dt = new DataTable();
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ChargePaymentID", SqlDbType.VarChar, 8000, ChargePaymentID);
            paramList.addParameter("@IsBillInput", SqlDbType.Int, 0, IsBillInput);
            string sql = @" update Wygl_Charge_ChargePayment  set  IsBillInput=@IsBillInput  where ID in(" + ToSafeIdList(ChargePaymentID) + ")  ";
            DataSource.Execute(sql, paramList);
        }

        /// <summary>
        /// Sets IsBillInput on prepayment-detail rows in the ID list, on the default database.
        /// </summary>
        public void UpdatePreIsBillInput(string ChargePaymentID, int IsBillInput)
        {

            DataTable dt = new DataTable();
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ChargePaymentID", SqlDbType.VarChar, 8000, ChargePaymentID);
            paramList.addParameter("@IsBillInput", SqlDbType.Int, 0, IsBillInput);
            string sql = @" update Wygl_Charge_PrePaymentDetail  set  IsBillInput=@IsBillInput  where ID in(" + ToSafeIdList(ChargePaymentID) + ")  ";
            DataSource.Execute(sql, paramList);
        }

        /// <summary>
        /// Same update as the two-argument overload. A non-empty connString is decrypted and used
        /// as the target database; an empty one falls back to the default.
        /// </summary>
        public void UpdatePreIsBillInput(string ChargePaymentID, int IsBillInput, string connString)
        {

            DataTable dt = new DataTable();
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ChargePaymentID", SqlDbType.VarChar, 8000, ChargePaymentID);
            paramList.addParameter("@IsBillInput", SqlDbType.Int, 0, IsBillInput);
            string sql = @" update Wygl_Charge_PrePaymentDetail  set  IsBillInput=@IsBillInput  where ID in(" + ToSafeIdList(ChargePaymentID) + ")  ";
            if (connString != "")
            {
                System.Data.SqlClient.SqlConnection subConn = new System.Data.SqlClient.SqlConnection(COSystemLib.Base.PublicFuction.Decrypt(connString));
                DataSource.Execute(subConn, sql, paramList);
            }
            else
            {
                DataSource.Execute(sql, paramList);
            }
        }

        /// <summary>
        /// Stores FileID on the order rows whose OrderNo matches, and returns the execution result
        /// to the caller.
        /// </summary>
        public ReturnCode SaveOrderFileID(string OrderNo, long FileID)
        {
            DataTable dt = new DataTable();
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@OrderNo", SqlDbType.VarChar, 8000, OrderNo);
            paramList.addParameter("@FileID", SqlDbType.BigInt, 0, FileID);
            string sql = @" update wygl_charge_Orders  set  FileID=@FileID  where OrderNo =@OrderNo  ";
            return DataSource.Execute(sql, paramList);
        }

        /// <summary>
        /// Computes the invoice flag for a set of charge payments on the default database. The
        /// result is the largest IsBillInput among the rows, or 1 when any row has a DzID above 0.
        /// </summary>
        public int GetIsBillInput(string ChargePaymentID)
        {
            int IsBillInput = 0;

            DataTable dt = new DataTable();
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ChargePaymentID", SqlDbType.VarChar, 8000, ChargePaymentID);
            // Because the query aggregates without GROUP BY, SQL Server returns exactly one row
            // even when no ID matches. In that case both columns are NULL.
            string sql = @" select Max(isnull(IsBillInput,0)) as IsBillInput,max(DzID) DzID FROM Wygl_Charge_ChargePayment with (nolock)  where ID in(" + ToSafeIdList(ChargePaymentID) + ")  ";
            DataSource.Query(sql, paramList, dt);
            if (dt.Rows.Count > 0)
            {
                IsBillInput = PublicFuction.CNullToInt(dt.Rows[0][0]);
                // A reconciliation ID takes priority over the stored flag. For example, rows with
                // IsBillInput 0 and 2 give 2, but a row with IsBillInput 0 and DzID 5 gives 1.
                if (PublicFuction.CNullToInt(dt.Rows[0][1]) > 0)
                {
                    IsBillInput = 1;
                }
            }
            return IsBillInput;
        }

        /// <summary>
        /// Same flag rule as GetIsBillInput, applied to prepayment-detail rows on the default
        /// database.
        /// </summary>
        public int GetPreIsBillInput(string ChargePaymentID)
        {
            int IsBillInput = 0;

            DataTable dt = new DataTable();
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ChargePaymentID", SqlDbType.VarChar, 8000, ChargePaymentID);
            string sql = @" select Max(isnull(IsBillInput,0)) as IsBillInput,max(DzID) DzID FROM Wygl_Charge_PrePaymentDetail with (nolock)  where ID in(" + ToSafeIdList(ChargePaymentID) + ")  ";
            DataSource.Query(sql, paramList, dt);
            if (dt.Rows.Count > 0)
            {
                IsBillInput = PublicFuction.CNullToInt(dt.Rows[0][0]);
                if (PublicFuction.CNullToInt(dt.Rows[0][1]) > 0)
                {
                    IsBillInput = 1;
                }
            }
            return IsBillInput;
        }

        /// <summary>
        /// Prepayment flag lookup that runs on the decrypted connString when it is not empty, and
        /// on the default database otherwise.
        /// </summary>
        public int GetPreIsBillInput(string ChargePaymentID, string connString)
        {
            int IsBillInput = 0;

            DataTable dt = new DataTable();
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ChargePaymentID", SqlDbType.VarChar, 8000, ChargePaymentID);
            string sql = @" select Max(isnull(IsBillInput,0)) as IsBillInput,max(DzID) DzID FROM Wygl_Charge_PrePaymentDetail with (nolock)  where ID in(" + ToSafeIdList(ChargePaymentID) + ")  ";
            if (connString != "")
            {
                System.Data.SqlClient.SqlConnection subConn = new System.Data.SqlClient.SqlConnection(COSystemLib.Base.PublicFuction.Decrypt(connString));
                DataSource.Query(subConn, sql, paramList, dt);
            }
            else
            {
                DataSource.Query(sql, paramList, dt);
            }
            if (dt.Rows.Count > 0)
            {
                IsBillInput = PublicFuction.CNullToInt(dt.Rows[0][0]);
                if (PublicFuction.CNullToInt(dt.Rows[0][1]) > 0)
                {
                    IsBillInput = 1;
                }
            }
            return IsBillInput;
        }

        /// <summary>
        /// Charge-payment flag update that targets the decrypted connString when it is not empty,
        /// and the default database otherwise.
        /// </summary>
        public void UpdateIsBillInput(string ChargePaymentID, int IsBillInput, string connString)
        {

            DataTable dt = new DataTable();
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ChargePaymentID", SqlDbType.VarChar, 8000, ChargePaymentID);
            paramList.addParameter("@IsBillInput", SqlDbType.Int, 0, IsBillInput);
            string sql = @" update Wygl_Charge_ChargePayment  set  IsBillInput=@IsBillInput  where ID in(" + ToSafeIdList(ChargePaymentID) + ")  ";
            if (connString != "")
            {
                System.Data.SqlClient.SqlConnection subConn = new System.Data.SqlClient.SqlConnection(COSystemLib.Base.PublicFuction.Decrypt(connString));
                DataSource.Execute(subConn, sql, paramList);
            }
            else
            {
                DataSource.Execute(sql, paramList);
            }
        }

        /// <summary>
        /// Charge-payment flag lookup with the same connection choice as the other connString
        /// overloads. The result rule is the largest IsBillInput, or 1 when any DzID is above 0.
        /// </summary>
        public int GetIsBillInput(string ChargePaymentID, string connString)
        {
            int IsBillInput = 0;

            DataTable dt = new DataTable();
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ChargePaymentID", SqlDbType.VarChar, 8000, ChargePaymentID);
            string sql = @" select Max(isnull(IsBillInput,0)) as IsBillInput,max(DzID) DzID FROM Wygl_Charge_ChargePayment with (nolock)  where ID in(" + ToSafeIdList(ChargePaymentID) + ")  ";
            if (connString != "")
            {
                System.Data.SqlClient.SqlConnection subConn = new System.Data.SqlClient.SqlConnection(COSystemLib.Base.PublicFuction.Decrypt(connString));
                DataSource.Query(subConn, sql, paramList, dt);
            }
            else
            {
                DataSource.Query(sql, paramList, dt);
            }
            if (dt.Rows.Count > 0)
            {
                IsBillInput = PublicFuction.CNullToInt(dt.Rows[0][0]);
                if (PublicFuction.CNullToInt(dt.Rows[0][1]) > 0)
                {
                    IsBillInput = 1;
                }
            }
            return IsBillInput;
        }

        /// <summary>
        /// 只保留ID列表中的数字和逗号
        /// </summary>
        private static string ToSafeIdList(string idList)
        {
            // A null or empty list is returned unchanged, without filtering.
            if (string.IsNullOrEmpty(idList)) return idList;
            StringBuilder sb = new StringBuilder();
            foreach (char c in idList)
            {
                // Only digits and commas are copied. For example, "12, 34;x" becomes "12,34", so
                // spaces, signs and letters are all dropped.
                if ((c >= '0' && c <= '9') || c == ',')
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }
        #endregion

        #region 是否需要推送数据
        /// <summary>
        /// Returns one row per house ID in the filtered list, each with its SubHouseID and DBID,
        /// read from the default database.
        /// </summary>
        public DataTable GetSubHouseID(string HouseID)
        {
            string sql = "SELECT SubHouseID,DBID FROM CRM_Houseinfo  with(nolock) WHERE ID in (" + ToSafeIdList(HouseID) + ") ";
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@HouseID", SqlDbType.VarChar, 0, HouseID);
            DataTable dt = new DataTable();
            DataSource.Query(sql, paramList, dt);
            return dt;
        }

        /// <summary>
        /// Returns the SubCustomerInfoID and DBID of a single customer, read from the default
        /// database.
        /// </summary>
        private DataTable GetSubCustomerID(Int64 CustomerID)
        {
            string sql = "SELECT SubCustomerInfoID,DBID FROM Wygl_Tenement_CustomerInfo  with(nolock) WHERE ID=@CustomerID ";
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@CustomerID", SqlDbType.BigInt, 0, CustomerID);
            DataTable dt = new DataTable();
            DataSource.Query(sql, paramList, dt);
            return dt;
        }
        #endregion
        #region 开发票
        /// <summary>
        /// 开发票
        /// </summary>
        /// <returns></returns>
        public void BillInputSave(string OrderNo, int DBID)
        {
            // Issues an invoice for a paid order. It returns nothing, and the table and code
            // produced by AppPrintBillNo are not passed back.
            ReturnCode returnCode = new ReturnCode();
            ParameterList paramList = new ParameterList();
            DataTable dt = new DataTable();
            //开票
            string ChargePaymentIDList = "";
            // Without an order number the ID list stays empty and no invoice is issued.
            if (COSystemLib.Base.PublicFuction.CNullToStr(OrderNo) != "")
            {
                ChargePaymentIDList = GetChargePaymentByOrderNo(OrderNo, DBID);
            }
            string CustomerName = "";
            string CustomerTaxCode = "";
            string CustomerAddressPhone = "";
            string CustomerBankAccount = "";
            string Remark = "";
            string MobilePhone = "";
            if (ChargePaymentIDList != "")
            {
                // Customer invoice details for the payments. The phone comes from the individual
                // record when CustomerKind is 1, and from the group's link phone otherwise.
                // DISTINCT can still return several rows, and only the first is used.
                string sqlstr = @"SELECT DISTINCT a.CustomerID, b.[CustomerName],c.[HouseName],a.PrecinctID,
 b.CustomerTaxCode,b.CustomerBankAccount,b.CustomerAddressPhone  
  ,CASE WHEN b.CustomerKind=1 THEN ISNULL(f.MobilePhone,'') ELSE ISNULL(gg.LinkPhone,'') END AS MobilePhone FROM [Wygl_Charge_ChargePayment] a with (nolock) 
LEFT JOIN [Wygl_Tenement_CustomerInfo] b  with (nolock) ON b.[ID] = a.[CustomerID]
LEFT JOIN [CRM_HouseInfo] c  with (nolock) ON c.[ID] = a.[HouseID]
 left join Wygl_Tenement_IndividualInfo f WITH(NOLOCK) on f.CustomerID =b.ID  left join dbo.Wygl_Tenement_GroupInfo gg WITH(NOLOCK) on gg.CustomerID = b.ID WHERE a.[ID] IN (" + ChargePaymentIDList + ")";
                DataTable dtalipay = new DataTable();
                // DBID above 1 means the query runs on that partition database; 0 or 1 means the
                // default one.
                if (DBID > 1)
                {
                    string conenctionString = SubConnStringRouteByDBID(DBID.ToString());
                    System.Data.SqlClient.SqlConnection subConn = new System.Data.SqlClient.SqlConnection(COSystemLib.Base.PublicFuction.Decrypt(conenctionString));
                    DataSource.Query(subConn, sqlstr, null, dtalipay);
                }
                else
                {
                    DataSource.Query(sqlstr, null, dtalipay);
                }
                // When no customer row is found, the invoice fields stay empty strings and
                // AppPrintBillNo is still called.
                if (dtalipay.Rows.Count > 0)
                {
                    CustomerName = COSystemLib.Base.PublicFuction.CNullToStr(dtalipay.Rows[0]["CustomerName"]);
                    CustomerTaxCode = COSystemLib.Base.PublicFuction.CNullToStr(dtalipay.Rows[0]["CustomerTaxCode"]);
                    CustomerAddressPhone = COSystemLib.Base.PublicFuction.CNullToStr(dtalipay.Rows[0]["CustomerAddressPhone"]);
                    CustomerBankAccount = COSystemLib.Base.PublicFuction.CNullToStr(dtalipay.Rows[0]["CustomerBankAccount"]);
                    MobilePhone = COSystemLib.Base.PublicFuction.CNullToStr(dtalipay.Rows[0]["MobilePhone"]);
                }
                // Initial value for the out argument; AppPrintBillNo sets returnCode2, and this
                // method does not read it afterwards.
                int returnCode2 = 100;
                dt = AppPrintBillNo(OrderNo, "", "", CustomerName, CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, "", "", Remark, DBID.ToString(), "", "", MobilePhone, "", 0, out returnCode2, "", 0, "", "", "");
            }
        }

        /// <summary>
        /// Returns a comma-separated list of charge-payment IDs for the order that can still be
        /// invoiced: paid payment records, subject code '300100', no bill number, no DzID, and not
        /// canceled.
        /// </summary>
        public string GetChargePaymentByOrderNo(string OrderNo, int DBID)
        {
            DataTable dt = new DataTable();
            ParameterList paramList = new ParameterList();

            paramList.addParameter("@OrderNo", SqlDbType.VarChar, 0, OrderNo);

            // FOR XML PATH joins the IDs, with a leading comma each, into one string, and STUFF
            // removes the first comma. For example, IDs 5 and 9 give ",5,9" and then "5,9".
            string sql = @" select stuff((select ','+cast(ID as varchar(100)) from Wygl_Charge_ChargePayment  with (nolock)  where  SubjectCode='300100' and ChargeDetailID in( SELECT DISTINCT ChargeDetailID FROM Wygl_Charge_AlipayRelation  with (nolock)   WHERE AlipayID IN (	SELECT ID FROM Wygl_Charge_Alipay with (nolock) WHERE OrderID in (select ID from Wygl_Charge_Orders with (nolock) where OrderNo=@OrderNo)   and PayStatus = 1)) and isnull(billno,'')='' and isnull(DzID,0)=0 and IsCanceled=0 FOR xml PATH('')), 1, 1, '') as ChargePaymentID ";
            // The order is read from the partition database when DBID is above 1. No check is made
            // for an empty connection string here.
            if (DBID > 1)
            {
                string conenctionString = SubConnStringRouteByDBID(DBID.ToString());
                System.Data.SqlClient.SqlConnection subConn = new System.Data.SqlClient.SqlConnection(COSystemLib.Base.PublicFuction.Decrypt(conenctionString));
                DataSource.Query(subConn, sql, paramList, dt);
            }
            else
            {
                DataSource.Query(sql, paramList, dt);
            }

            // The aggregate query always yields one row, so the returned text is whatever
            // CNullToStr makes of the joined IDs, or of NULL when nothing matches.
            if (dt.Rows.Count > 0)
            {
                return COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0][0]);
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Reads the IsInputBill flag of the house whose HouseShortName equals PrecinctShortName,
        /// treating NULL as 0. It returns 0 when the name is empty or no house matches.
        /// </summary>
        public int GetChargeIsInputBill(string PrecinctShortName, int DBID)
        {
            int IsInputBill = 0;
            string sql = "";
            DataTable dt = new DataTable();
            ParameterList paramList = new ParameterList();

            if (COSystemLib.Base.PublicFuction.CNullToStr(PrecinctShortName)!="")
            {
                paramList.addParameter("@PrecinctShortName", SqlDbType.VarChar, 0, PrecinctShortName);
                sql = " select top 1 isnull(b.IsInputBill,0) from CRM_HouseInfo b with (nolock)  where b.HouseShortName=@PrecinctShortName ";
                QueryByDBID(DBID, sql, paramList, dt);

                if (dt.Rows.Count > 0)
                {
                    IsInputBill = COSystemLib.Base.PublicFuction.CNullToInt(dt.Rows[0][0]);
                }
            }
            return IsInputBill;
        }

        /// <summary>
        /// Runs the Charge_API_ChargeOrderBill procedure for one order and returns its result
        /// table. DBID above 1 goes to that partition, and an unknown partition throws.
        /// </summary>
        public DataTable ChargeOrderBill(string OrderNo, int DBID)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@OrderNo", SqlDbType.VarChar, 100, OrderNo);
            DataTable dt = new DataTable();
            if (DBID > 1)
            {
                string conenctionString = SubConnStringRouteByDBID(DBID.ToString());
                if (conenctionString == "") throw new Exception("参数[分区数据库编号]未找到对应的分区数据库链接");
                System.Data.SqlClient.SqlConnection subConn = new System.Data.SqlClient.SqlConnection(COSystemLib.Base.PublicFuction.Decrypt(conenctionString));
                DataSource.RunProc(subConn, "Charge_API_ChargeOrderBill", paramList, dt);
            }
            else
            {
                DataSource.RunProc("Charge_API_ChargeOrderBill", paramList, dt);
            }
            return dt;
        }

        /// <summary>
        /// Collects the payment and prepayment IDs and the buyer details for an existing bill, then
        /// posts them through BillTax and returns its result string.
        /// </summary>
        public string PaymentCorrectDZ(string BillNum, string BillCode, string BillType, int DBID)
        {
            DataTable dtInvoice = new DataTable();
            ParameterList paramList = new ParameterList();
            // Both id lists are looked up on the same database as the bill row below.
            string ChargePaymentID = GetChargePaymentID(BillNum, BillCode, BillType, DBID);
            string PreFeeID = GetChargePreID(BillNum, BillCode, BillType, DBID);

            string BillTitle = "";
            string NewBillTitle = "";
            string Remark = "";
            string CustomerTaxCode = "";
            string CustomerAddressPhone = "";
            string CustomerBankAccount = "";
            paramList.addParameter("@BillNum", SqlDbType.VarChar, 100, BillNum);
            paramList.addParameter("@BillCode", SqlDbType.VarChar, 100, BillCode);
            paramList.addParameter("@BillType", SqlDbType.VarChar, 10, BillType);
            // The bill is matched on number, code and type, and only its first row is read. Remark
            // is selected but the local Remark is passed on as an empty string.
            string sql = " select BillTitle,Remark,NewBillTitle,CustomerTaxCode,CustomerAddressPhone,CustomerBankAccount from Bill_BillUsed  with (nolock)  where BillNum=@BillNum and  BillCode=@BillCode and BillType=@BillType  ";
            QueryByDBID(DBID, sql, paramList, dtInvoice);

            if (dtInvoice.Rows.Count > 0)
            {
                BillTitle = COSystemLib.Base.PublicFuction.CNullToStr(dtInvoice.Rows[0]["BillTitle"]);
                // An empty NewBillTitle falls back to the original BillTitle, so a title is always
                // taken from the bill row when one exists.
                NewBillTitle = COSystemLib.Base.PublicFuction.CNullToStr(dtInvoice.Rows[0]["NewBillTitle"]) == "" ? COSystemLib.Base.PublicFuction.CNullToStr(dtInvoice.Rows[0]["BillTitle"]) : COSystemLib.Base.PublicFuction.CNullToStr(dtInvoice.Rows[0]["NewBillTitle"]);
                CustomerTaxCode = COSystemLib.Base.PublicFuction.CNullToStr(dtInvoice.Rows[0]["CustomerTaxCode"]);
                CustomerAddressPhone = COSystemLib.Base.PublicFuction.CNullToStr(dtInvoice.Rows[0]["CustomerAddressPhone"]);
                CustomerBankAccount = COSystemLib.Base.PublicFuction.CNullToStr(dtInvoice.Rows[0]["CustomerBankAccount"]);
            }
            // BillTax is built from the bill identity and the buyer's tax code, address/phone and
            // bank account read above. When no bill row exists, these are empty strings.
            BillTax billTax = new BillTax(BillNum, BillCode, CustomerTaxCode,CustomerAddressPhone,CustomerBankAccount);
            return billTax.PostDZFPBillInfo(BillNum, BillCode, BillTitle, Remark, ChargePaymentID, PreFeeID, NewBillTitle, CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, 0, "", 0, 0, DBID, 0, BillType, "", "", 0, 0, 0, "", "");
        }


        // Runs a query on the partition database of DBID, or on the default database when DBID is 0 or 1.
        private void QueryByDBID(int DBID, string sql, ParameterList paramList, DataTable dt)
        {
            // Partition databases are used only for DBID above 1. An unknown partition throws
            // instead of silently querying the default database.
            if (DBID > 1)
            {
                string conenctionString = SubConnStringRouteByDBID(DBID.ToString());
                if (conenctionString == "") throw new Exception("参数[分区数据库编号]未找到对应的分区数据库链接");
                System.Data.SqlClient.SqlConnection subConn = new System.Data.SqlClient.SqlConnection(COSystemLib.Base.PublicFuction.Decrypt(conenctionString));
                DataSource.Query(subConn, sql, paramList, dt);
            }
            else
            {
                DataSource.Query(sql, paramList, dt);
            }
        }

        /// <summary>
        /// Public form that always looks on the default database, by passing DBID 0.
        /// </summary>
        public string GetChargePaymentID(string BillNum, string BillCode, string BillType)
        {
            return GetChargePaymentID(BillNum, BillCode, BillType, 0);
        }

        /// <summary>
        /// Returns the joined IDs of charge-payment rows for the bill that are not canceled,
        /// matching its BillNo column against BillNum. The concatenation works as in
        /// GetChargePaymentByOrderNo.
        /// </summary>
        private string GetChargePaymentID(string BillNum, string BillCode, string BillType, int DBID)
        {
            DataTable dt = new DataTable();
            ParameterList paramList = new ParameterList();
            string Str = "";
            paramList.addParameter("@BillNum", SqlDbType.VarChar, 100, BillNum);
            paramList.addParameter("@BillCode", SqlDbType.VarChar, 100, BillCode);
            paramList.addParameter("@BillType", SqlDbType.VarChar, 10, BillType);
            string sql = " select stuff((select ','+cast(ID as varchar(100)) from Wygl_Charge_ChargePayment  with (nolock)  where BillNo=@BillNum and  BillCode=@BillCode and BillType=@BillType and isnull(IsCanceled,0)=0 FOR xml PATH('')), 1, 1, '')  as ChargePaymentID ";
            QueryByDBID(DBID, sql, paramList, dt);

            // The aggregate always returns one row, so Str holds the joined IDs, or what
            // CNullToStr gives for NULL when nothing matches.
            if (dt.Rows.Count > 0)
            {
                Str = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0][0]);
            }
            return Str;
        }

        /// <summary>
        /// Public form that always looks on the default database, by passing DBID 0.
        /// </summary>
        public string GetChargePreID(string BillNum, string BillCode, string BillType)
        {
            return GetChargePreID(BillNum, BillCode, BillType, 0);
        }

        /// <summary>
        /// Same as GetChargePaymentID, but for prepayment-detail rows, matched on their BillNum
        /// column. The result column is still named ChargePaymentID.
        /// </summary>
        private string GetChargePreID(string BillNum, string BillCode, string BillType, int DBID)
        {
            DataTable dt = new DataTable();
            ParameterList paramList = new ParameterList();
            string Str = "";
            paramList.addParameter("@BillNum", SqlDbType.VarChar, 100, BillNum);
            paramList.addParameter("@BillCode", SqlDbType.VarChar, 100, BillCode);
            paramList.addParameter("@BillType", SqlDbType.VarChar, 10, BillType);
            string sql = " select stuff((select ','+cast(ID as varchar(100)) from Wygl_Charge_PrePaymentDetail  with (nolock)  where BillNum=@BillNum and  BillCode=@BillCode and BillType=@BillType and isnull(IsCanceled,0)=0 FOR xml PATH('')), 1, 1, '')  as ChargePaymentID ";
            QueryByDBID(DBID, sql, paramList, dt);

            if (dt.Rows.Count > 0)
            {
                Str = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0][0]);
            }
            return Str;
        }
        #endregion
        #region 通过OrderNo查询对象分区数据库ID
        /// <summary>
        /// Returns the partition DBID recorded for an order in the sub-orders table, or 0 when the
        /// order has none. Callers treat values above 1 as a partition.
        /// </summary>
        public int SubDBIDRouteByOrderNo(string OrderNo)
        {
            // The query always runs on the main connection string from app settings, decrypted
            // here, and not on any partition. A missing setting makes ToString throw.
            string conenctionString = COSystemLib.Base.PublicFuction.Decrypt(ConfigurationSettings.AppSettings["ConnectionString"].ToString());
            System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(conenctionString);
            int DBID = 0;

            string sql = "SELECT DBID FROM Wygl_Charge_SubOrders  with(nolock) WHERE OrderNo = @OrderNo ";

            ParameterList paramList = new ParameterList();
            paramList.addParameter("@OrderNo", SqlDbType.VarChar, 500, OrderNo);
            DataTable dt = new DataTable();
            DataSource.Query(conn, sql, paramList, dt);
            // When several sub-order rows share the OrderNo, the DBID of the first row returned is
            // used.
            if (dt.Rows.Count > 0)
            {
                DBID = COSystemLib.Base.PublicFuction.CNullToInt(dt.Rows[0]["DBID"]);
            }
            return DBID;
        }
        #endregion
    }
}
