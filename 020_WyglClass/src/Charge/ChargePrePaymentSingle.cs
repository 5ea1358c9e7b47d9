/*
 * Keeps a customer's prepayment accounts in Wygl_Charge_PrePayment and their ledger rows in
 * Wygl_Charge_PrePaymentDetail. It reads balances and ledger rows, saves new entries, transfers
 * amounts between accounts, and cancels entries through stored procedures. Reads pass their values
 * through ParameterList to DataSource.Query. Saves build one T-SQL batch from a GetPrePaymentSql
 * overload, optional bill statements, and a commit, ERROR_HANDLER and rollback tail, and run it in
 * a single call. Most generated batches recompute account totals from the ledger and select the
 * new row ID, or -1 when a deduction leaves the balance negative; callers read that from the first
 * result cell.
 */
using System;
using System.Text;
using System.Data;
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Ado;
using InvoiceBaiWang;

namespace WyglClass.Charge
{
    /// <summary>
    /// An instance holds only the CustomerID field, and every other value arrives as a method
    /// argument. Methods that declare their own CustomerID parameter (SaveData, CheckCustomer,
    /// GetHouseByCustomer, GetPrePaymentDetailSum and the two-argument GetPrePaymentDetail) use
    /// that parameter, not the field.
    /// </summary>
    public class ChargePrePaymentSingle
    {
        /// <summary>
        /// This is the customer whose accounts the field-based methods read and write. It stays
        /// empty after the parameterless constructor. The save methods write it unquoted into
        /// generated SQL as a numeric value, so for them it must be digit text.
        /// </summary>
        private string CustomerID = string.Empty;

        /// <summary>
        /// 传入CustomerID
        /// </summary>
        /// <param name="CustomerID"></param>
        public ChargePrePaymentSingle(string CustomerID) 
        {
            // The value is stored as given and is not checked here. Queries pass it as a
            // VarChar(50) parameter, while the SQL-building methods splice it into the batch text
            // directly.
            this.CustomerID = CustomerID;
        }

        /// <summary>
        /// CustomerID stays empty, so this form suits only the methods that take their own customer
        /// or house IDs, such as GetCustomerByHouse, CheckCustomer or SaveData.
        /// </summary>
        public ChargePrePaymentSingle()
        {
        }

        /// <summary>
        /// 取客户名称
        /// </summary>
        /// <returns></returns>
        public string GetCustomerName()
        {
            string CustomerName = string.Empty;
            DataTable dtCustomerName = new DataTable();
            // The nolock hint lets the lookup read customer rows that are uncommitted at that
            // moment instead of waiting for other transactions.
            string sql = "select CustomerName from Wygl_Tenement_CustomerInfo with (nolock) where ID = @CustomerID";
            ParameterList theParams = new ParameterList();
            theParams.addParameter("@CustomerID", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(CustomerID));

            // If the query succeeds but no customer has this ID, the method returns an empty
            // string. If the query fails (rc.Code of zero or less), it throws with the summary
            // text.
            ReturnCode rc = DataSource.Query(sql, theParams, dtCustomerName);
            if (rc.Code > 0)
            {
                if (dtCustomerName.Rows.Count > 0)
                {
                    // Only the first column of the first row is used. ToString on a DBNull name
                    // gives an empty string, so a null name looks the same as a missing customer.
                    CustomerName = dtCustomerName.Rows[0][0].ToString();
                }
            }
            else
                throw new Exception(rc.Summary);

            return CustomerName;
        }

        /// <summary>
        /// 获取单个客户总预收款情况
        /// </summary>
        /// <returns></returns>
        public DataTable GetCollectivityBalance()
        {
            DataTable dt = new DataTable();
            // The query returns one row per account row, not one per item. The save SQL keys
            // accounts by customer, house, charge item and developer flag, so the same item on two
            // houses yields two rows. The left join keeps accounts whose item ID has no ChargeItem
            // row, giving them a null name.
            string sql = @"select a.ChargeItemID, c.ChargeItemName, a.Balance
from Wygl_Charge_PrePayment a  with (nolock) 
left join Wygl_Charge_ChargeItem c  with (nolock) on c.ID = a.ChargeItemID
where a.CustomerID = @CustomerID
order by a.ChargeItemID";
            ParameterList theParams = new ParameterList();
            theParams.addParameter("@CustomerID", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(CustomerID));

            ReturnCode rc = DataSource.Query(sql, theParams, dt);
            // Unlike GetCustomerName, an empty result is not treated as an error here. Only
            // rc.Code of zero or less throws, so a customer without accounts gets an empty table.
            if (rc.Code <= 0)
                throw new Exception(rc.Summary);

            return dt;
        }

        /// <summary>
        /// 获取某类收费项目下的预收款明细情况
        /// </summary>
        /// <returns></returns>
        public DataTable GetDetailBalance(string ChargeItemID)
        {
            DataTable dt = new DataTable();
            ParameterList theParams = new ParameterList();
            // The parameter is added before the SQL text is finished because the optional
            // ChargeItemID filter below may add a second parameter to the same list.
            theParams.addParameter("@CustomerID", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(CustomerID));
            // Cancelled ledger rows are dropped through isnull(IsCanceled,0) <> 1, so a null flag
            // counts as not cancelled. Square type names come from System_ParamValue entries of
            // type 30350002. The literal ends with a line break so the appended filter and the
            // order by start on new lines.
            string sql = @"select a.ID, a.CustomerID, a.ChargeItemID, c.ChargeItemName, d.SubjectName, b.ParamValueName SquareTypeName, a.BeforeBalance, a.OccurBalance, a.AfterBalance, a.OperatorDate, e.UserName
from Wygl_Charge_PrePaymentDetail a  with (nolock) 
left join System_ParamValue b  with (nolock) on b.ParamTypeID = '30350002' and b.ParamValue = a.SquareTypeID
left join Wygl_Charge_ChargeItem c  with (nolock) on c.ID = a.ChargeItemID
left join Wygl_Charge_SysSubject d  with (nolock) on d.SubjectCode = a.SubjectCode
left join System_Users e  with (nolock) on e.UserID = a.UserID
where isnull(IsCanceled,0) <> 1 and a.CustomerID = @CustomerID
";
            // ChargeItemID must not be null, since its Length is read. An empty string skips the
            // filter and returns ledger rows for all of the customer's charge items.
            if (ChargeItemID.Length > 0)
            {
                sql += "and a.ChargeItemID = @ChargeItemID\r\n";
                theParams.addParameter("@ChargeItemID", SqlDbType.VarChar, 50, ChargeItemID);
            }

            // Sorting by item first keeps each item's rows together, in OperatorDate order, in the
            // returned table.
            sql += @"order by a.ChargeItemID, OperatorDate";

            ReturnCode rc = DataSource.Query(sql, theParams, dt);
            if (rc.Code <= 0)
                throw new Exception(rc.Summary);

            return dt;
        }

        /// <summary>
        /// 保存预收款流水(批量)
        /// </summary>
        /// <param name="HouseID"></param>
        /// <param name="ChargeItemID">收费项目(0为综合)</param>
        /// <param name="SquareTypeID"></param>
        /// <param name="SubjectCode"></param>
        /// <param name="OccurBalance"></param>
        /// <param name="IsPublic"></param>
        /// <param name="BillType"></param>
        /// <param name="BillNum"></param>
        /// <param name="UserID"></param>
        /// <param name="Remark"></param>
        /// <param name="OperatorDate"></param>
        /// <param name="BillCode"></param>
        /// <param name="PayBankValueID"></param>
        /// <param name="CW_Code"></param>
        /// <param name="IsDevelopers"></param>
        /// <param name="DzTaxType"></param>
        /// <param name="BillRemark"></param>
        /// <param name="CustomerTaxCode"></param>
        /// <param name="CustomerAddressPhone"></param>
        /// <param name="CustomerBankAccount"></param>
        /// <returns></returns>
        public string SaveBalanceMore(string HouseID, string ChargeItemID, string SquareTypeID, string SubjectCode, decimal OccurBalance, string IsPublic, string BillType, string BillNum, string UserID, string Remark, string OperatorDate, string BillCode, string PayBankValueID, string calcStartDate, string calcEndDate, string CW_Code, int IsDevelopers, int DzTaxType, string BillRemark, string CustomerTaxCode, string CustomerAddressPhone, string CustomerBankAccount, int cando, long ChargePosID, long ContractID, string CustomerMobilePhone, out string BillUsedID, string CompanyName = "", string CnapsCode = "", string PayBankName = "", string PayBankNo = "", string AccountName = "", long FileID = 0, string AccountCustomer = "", string AccountTime = "")
        {

            #region 计算交款单，预收款格式数据
            // Generated SQL writes HouseID unquoted in numeric comparisons and inserts, so an
            // empty value is replaced by 0 to keep the batch valid. A null HouseID would throw at
            // the Length check.
            if (HouseID.Length == 0)//判断HouseID不能为空值
            {
                HouseID = "0";
            }

            // This receives the new ledger row ID as text when the batch reports a positive value,
            // and stays empty otherwise. Despite its name, it holds that ID.
            string iDepartureDate = "";

            // BillUsedID is only ever set to 0 in this method, so callers receive no bill usage ID
            // through it.
            BillUsedID = "0";

            ParameterList theParams = new ParameterList();
            ReturnCode returncode = new ReturnCode();
            string strSqlUsed = "";
            int iCountNo = 0;
            // iCountNo becomes 1 when at least one Bill_BillBookSerailRule row for this BillType
            // has ZDGR=1. That flag, together with company ID 233, switches the method to the path
            // that takes its bill number from inside the batch. BillType must not be null.
            if (BillType.Length > 0)
            {
                string sqlbill = "select Count(1) rCount from Bill_BillBookSerailRule with(nolock) where BillType = '" + SqlText(BillType) + "' and ZDGR=1";
                DataTable dtbill = new DataTable();
                // The return code of this lookup is not examined. An empty table simply leaves
                // iCountNo at 0, which keeps the ordinary bill path.
                DataSource.Query(sqlbill, null, dtbill);
                if (dtbill != null && dtbill.Rows.Count > 0)
                {
                    if (PublicFuction.CNullToInt(dtbill.Rows[0][0]) > 0)
                    {
                        iCountNo = 1;
                    }
                }
            }

            // With these argument types the call resolves to the overload that takes
            // calcStartDate, calcEndDate and CW_Code. DepositDetailID is 0 and IsPrefix is true,
            // so the generated SQL declares its own variables and begins the transaction that the
            // tail below commits.
            string strBefore = GetPrePaymentSql(CustomerID, HouseID, ChargeItemID, SubjectCode, SquareTypeID, OccurBalance, IsPublic, UserID, true, BillType, BillNum, "0", Remark, OperatorDate, BillCode, PayBankValueID, calcStartDate, calcEndDate, CW_Code, IsDevelopers, ChargePosID, ContractID, CnapsCode, PayBankName, PayBankNo, AccountName, FileID, AccountCustomer, AccountTime);

            // For company 233 with an automatic rule, the ledger SQL is rebuilt with the marker
            // text lsznb in place of BillNum. Both the F_GetTaxAmount call and the inserted
            // BillNum then carry that marker inside quotes.
            if (SystemCompany.Company.CompanyID == 233 && iCountNo == 1)//判断如果满足条件修改交款单号，添加自动购票,在存储过程中调用获取票号生成销账记录
            {
                strBefore = GetPrePaymentSql(CustomerID, HouseID, ChargeItemID, SubjectCode, SquareTypeID, OccurBalance, IsPublic, UserID, true, BillType, "lsznb", "0", Remark, OperatorDate, BillCode, PayBankValueID, calcStartDate, calcEndDate, CW_Code, IsDevelopers, ChargePosID, ContractID, CnapsCode, PayBankName, PayBankNo, AccountName, FileID, AccountCustomer, AccountTime);
                // Swapping the quoted marker for @oldBillNum makes the ledger row and tax lookup
                // use the bill number that sqlBuyAuto settles at run time, not the caller's
                // BillNum. That number may be newly generated when the caller passed none.
                strBefore = strBefore.Replace("'lsznb'", "@oldBillNum");
            }

            DataTable dt = new DataTable();

            // Bill statements are added only when there is a bill type, plus either a bill number
            // from the caller or one the batch generates in the company 233 case. Otherwise the
            // batch writes only the ledger and account rows.
            if (BillType.Length > 0 && (BillNum.Length > 0 || (SystemCompany.Company.CompanyID == 233 && iCountNo == 1)))
            {

                decimal did;
                did = OccurBalance;

                // The three subject codes that GetPrePaymentSql negates are negated here too, so
                // the bill price and fund carry the same sign as the ledger OccurBalance. For
                // example, 50 with subject 301005 becomes -50 in both places.
                if (SubjectCode.Equals("301002") || SubjectCode.Equals("301005") || SubjectCode.Equals("301007"))
                    did = OccurBalance * -1;

                if (OperatorDate != "")
                {
                    // Only the first ten characters are kept, which is the date part of a
                    // yyyy-MM-dd HH:mm:ss value. A non-empty OperatorDate shorter than ten
                    // characters makes Substring throw. The ledger SQL was already built, so the
                    // ledger row keeps the full value.
                    OperatorDate = OperatorDate.Substring(0, 10);
                }

                // The bill usage is recorded with @BillNum=@oldBillNum, a variable declared only
                // in the sqlBuyAuto template. This text therefore runs only when that template
                // precedes it. Amount is fixed at 1, so price and fund both equal the signed
                // amount.
                strSqlUsed += " exec Charge_Bill_AddUsedDetail @BillType='" + SqlText(BillType) + "',@BillNum=@oldBillNum,@BillCode='" + SqlText(BillCode) +
                        "',@CustomerID='" + SqlText(CustomerID) + "',@HouseID='" + SqlText(HouseID) + "',@ChargeItemID='" +
                       SqlText(ChargeItemID) + "',@ChargeID=0,@SubjectCode='" + SqlText(SubjectCode) + "',@Amount=1,@Price=" + did + ",@BillFund=" + did + ",@Content='',@TotalRemark='" + SqlText(Remark) +
                        "',@UserID='" + SqlText(UserID) + "',@OperatorDate='" + SqlText(OperatorDate) + "'";

                // @BusinessID receives @preBusinessID, the identity of the ledger row inserted
                // earlier in the same batch. This ties the bill usage record to that ledger row.
                strSqlUsed += ",@TableName='Wygl_Charge_PrePaymentDetail',@BusinessID=@preBusinessID";
                // This adds another result set that carries the ledger row ID, after the one
                // selected by the ledger SQL.
                strSqlUsed += " select @preBusinessID as BusinessID ";
                // UserID is written unquoted as @OpUserID, so it must be numeric text. The log
                // entry uses the same @oldBillNum as the usage record above.
                strSqlUsed += " EXEC Wygl_Charge_BillOperatorLog @BillNum=@oldBillNum,@BillType='" + SqlText(BillType) + "',@BillCode='" + SqlText(BillCode) + "',@OpUserID=" + UserID +
                           " ,@OpDetail='预收款存入' ";
                // CompanyName is stamped onto the Bill_BillUsed row that matches bill number, type
                // and code. With the default empty CompanyName, an empty string is written.
                strSqlUsed += " Update Bill_BillUsed set CompanyName='" + SqlText(CompanyName) + "' where BillNum=@oldBillNum and BillType='" + SqlText(BillType) + "' and BillCode='" + SqlText(BillCode) + "'";
            }

            // This tail closes the transaction that GetPrePaymentSql began. The return ends a
            // successful batch before ERROR_HANDLER, the label that the generated @@error checks
            // jump to. Without the label those goto statements would have no target and the batch
            // would be rejected.
            strSqlUsed += "commit transaction \r\n";
            strSqlUsed += "return \r\n";
            strSqlUsed += "ERROR_HANDLER: \r\n";
            strSqlUsed += "\tROLLBACK TRANSACTION \r\n";


            #endregion

            // This T-SQL prefix runs ahead of the ledger SQL. It declares @oldBillNum with the
            // caller's bill number. When the bill type has a ZDGR=1 rule, it finds the house's
            // precinct and calls Wygl_APP_Bill_BuyAuto. If company 233 exists and no number was
            // given, it first builds one from the precinct ResID, today's date as yyyyMMdd, and a
            // four-digit counter.
            string sqlBuyAuto = @"
        declare @oldBillNum varchar(500)
        set @oldBillNum='{2}'
if exists(select 1 from Bill_BillBookSerailRule with(nolock) where BillType = '{0}' and ZDGR=1)
	begin
		declare @nPrecinctID bigint
		select top 1 @nPrecinctID=PrecinctID from Crm_HouseInfo where ID ={1}
        declare @nBillNum varchar(500)
	    set @nBillNum=''

        if exists(select top 1 1 from System_Company with(nolock) where CompanyID=233)
	    begin
		    if(isnull(@oldBillNum,'')='')
		    begin
			    declare @nResID varchar(200)
			    select @nResID=a.ResID from Crm_HouseInfo a with(nolock) where a.ID=@nPrecinctID
			    declare @BMaxNum varchar(100)
			    declare @nOperatorDate varchar(10)
			    set @nOperatorDate=convert(varchar(10),getdate(),120)
			    select @BMaxNum=MAX(FromNum) from Bill_BillInfoDetail with(nolock) where FromNum like ''+@nResID+REPLACE(@nOperatorDate,'-','')+'%'
			    set @BMaxNum=isnull(@BMaxNum,'')
			    declare @BCount int
			    set @BCount=convert(int,REPLACE(@BMaxNum,@nResID+REPLACE(@nOperatorDate,'-',''),''))+1	
			
			    set @nBillNum=@nResID+REPLACE(@nOperatorDate,'-','')+replace(str(@BCount,4,0),' ','0')
                if(@nBillNum<>'')
			        set @oldBillNum=@nBillNum
		    end
	    end
		exec Wygl_APP_Bill_BuyAuto @BillNum=@oldBillNum,@BillCode='',@BillType={0},@UserID={3},@PrecinctID=@nPrecinctID,@IsZDGR=1
	end   ";
            // The placeholders are {0} BillType, {1} HouseID, {2} BillNum and {3} UserID, and
            // these are the template's only braces; literal braces added to the SQL would break
            // string.Format. Counter example: if the highest matching FromNum ends in 0041,
            // @BCount is 42 and the suffix is 0042. With no match, the empty text converts to 0
            // and the suffix becomes 0001.
            sqlBuyAuto = string.Format(sqlBuyAuto, SqlText(BillType), HouseID, SqlText(BillNum),UserID);

            // The order matters. sqlBuyAuto declares @oldBillNum, which strBefore (in the marker
            // case) and strSqlUsed read, and strBefore begins the transaction that strSqlUsed
            // commits. No parameters are passed because every value is already written into the
            // text.
            returncode = DataSource.Query(sqlBuyAuto + strBefore + strSqlUsed, null, dt);

            // Only the first cell of dt is inspected. The generated SQL selects -1 there after
            // rolling back when a deduction has left the account with IsDevelopers 0 in the
            // negative.
            if (dt.Rows.Count > 0)
            {
                // The -1 marker is checked before the return code, so a negative balance surfaces
                // as this specific message rather than the generic summary.
                if (PublicFuction.CNullToInt64(dt.Rows[0][0]) == -1)
                {
                    throw new Exception("该操作将导致预收款余额为负,不允许操作");
                }

                // A positive value is passed back as text. Zero or null leaves the result empty,
                // and the caller still gets no exception.
                if (PublicFuction.CNullToInt64(dt.Rows[0][0]) > 0)
                {
                    iDepartureDate = PublicFuction.CNullToStr(dt.Rows[0][0]);
                }
            }

            // A failed batch still throws even when dt held no marker row, using the summary from
            // DataSource.
            if (returncode.Code <= 0)
                throw new Exception(returncode.Summary);

            return iDepartureDate;

        }

        /// <summary>
        /// 保存预收款流水(批量)
        /// </summary>
        /// <param name="HouseID"></param>
        /// <param name="ChargeItemID"></param>
        /// <param name="SquareTypeID"></param>
        /// <param name="SubjectCode"></param>
        /// <param name="OccurBalance"></param>
        /// <param name="IsPublic"></param>
        /// <param name="BillType"></param>
        /// <param name="BillNum"></param>
        /// <param name="UserID"></param>
        /// <param name="Remark"></param>
        /// <param name="OperatorDate"></param>
        /// <param name="BillCode"></param>
        /// <param name="PayBankValueID"></param>
        /// <param name="CW_Code"></param>
        /// <param name="IsDevelopers"></param>
        /// <param name="DzTaxType"></param>
        /// <param name="BillRemark"></param>
        /// <param name="CustomerTaxCode"></param>
        /// <param name="CustomerAddressPhone"></param>
        /// <param name="CustomerBankAccount"></param>
        /// <returns></returns>
        public string SaveBalanceMore2(string HouseID, string ChargeItemID, string SquareTypeID, string SubjectCode, decimal OccurBalance, string IsPublic, string BillType, string BillNum, string UserID, string Remark, string OperatorDate, string BillCode, string PayBankValueID, string CW_Code, int IsDevelopers, int DzTaxType, string BillRemark, string CustomerTaxCode, string CustomerAddressPhone, string CustomerBankAccount, int cando, long ChargePosID, long ContractID, string CustomerMobilePhone, out string BillUsedID, string CompanyName = "", string CnapsCode = "", string PayBankName = "", string PayBankNo = "", string AccountName = "", long FileID = 0, string AccountCustomer = "", string AccountTime = "")
        {

            #region 计算交款单，预收款格式数据
            if (HouseID.Length == 0)//判断HouseID不能为空值
            {
                HouseID = "0";
            }

            string iDepartureDate = "";

            BillUsedID = "0";

            ParameterList theParams = new ParameterList();
            ReturnCode returncode = new ReturnCode();
            // This method differs from SaveBalanceMore in the overload it uses. That overload
            // takes no calculation dates; they are passed empty and later set to null by the
            // generated SQL. Its negative-balance branch also runs Charge_Calc_ChargeDepositCancel
            // with DepositDetailID 0. The bank arguments follow its PayBankNo, CnapsCode,
            // PayBankName order.
            string strBefore = GetPrePaymentSql(CustomerID, HouseID, ChargeItemID, SubjectCode, SquareTypeID, OccurBalance, IsPublic, UserID, true, BillType, BillNum, "0", Remark, OperatorDate, BillCode, PayBankValueID, CW_Code, IsDevelopers, "", "", ChargePosID, ContractID, PayBankNo, CnapsCode, PayBankName, AccountName, FileID, AccountCustomer, AccountTime);


            DataTable dt = new DataTable();
            string strSqlUsed = "";

            int iCountNo = 0;
            // This is the same automatic-rule lookup as in SaveBalanceMore. Here it runs after the
            // first ledger SQL was built, which the rebuild below then replaces when needed.
            if (BillType.Length > 0)
            {
                string sqlbill = "select Count(1) rCount from Bill_BillBookSerailRule with(nolock) where BillType = '" + SqlText(BillType) + "' and ZDGR=1";
                DataTable dtbill = new DataTable();
                DataSource.Query(sqlbill, null, dtbill);
                if (dtbill != null && dtbill.Rows.Count > 0)
                {
                    if (PublicFuction.CNullToInt(dtbill.Rows[0][0]) > 0)
                    {
                        iCountNo = 1;
                    }
                }
            }

            if (SystemCompany.Company.CompanyID == 233 && iCountNo == 1)
            {
                strBefore = GetPrePaymentSql(CustomerID, HouseID, ChargeItemID, SubjectCode, SquareTypeID, OccurBalance, IsPublic, UserID, true, BillType, "lsznb", "0", Remark, OperatorDate, BillCode, PayBankValueID, CW_Code, IsDevelopers, "", "", ChargePosID, ContractID, PayBankNo, CnapsCode, PayBankName, AccountName, FileID, AccountCustomer, AccountTime);
                // This is the same marker swap as in SaveBalanceMore. The quoted lsznb becomes
                // @oldBillNum, so the number settled in the sqlBuyAuto prefix reaches the ledger
                // row and the tax lookup.
                strBefore = strBefore.Replace("'lsznb'", "@oldBillNum");
            }

            // The bill statements follow the same rules as in SaveBalanceMore. The date truncation
            // inside affects only the bill usage call, since the ledger SQL already holds the full
            // OperatorDate.
            if (BillType.Length > 0 && (BillNum.Length > 0 || (SystemCompany.Company.CompanyID == 233 && iCountNo == 1)))
            {

                decimal did;
                did = OccurBalance;

                if (SubjectCode.Equals("301002") || SubjectCode.Equals("301005") || SubjectCode.Equals("301007"))
                    did = OccurBalance * -1;

                if (OperatorDate != "")
                {
                    OperatorDate = OperatorDate.Substring(0, 10);
                }

                strSqlUsed += " exec Charge_Bill_AddUsedDetail @BillType='" + SqlText(BillType) + "',@BillNum=@oldBillNum,@BillCode='" + SqlText(BillCode) +
                        "',@CustomerID='" + SqlText(CustomerID) + "',@HouseID='" + SqlText(HouseID) + "',@ChargeItemID='" +
                       SqlText(ChargeItemID) + "',@ChargeID=0,@SubjectCode='" + SqlText(SubjectCode) + "',@Amount=1,@Price=" + did + ",@BillFund=" + did + ",@Content='',@TotalRemark='" + SqlText(Remark) +
                       "',@UserID='" + SqlText(UserID) + "',@OperatorDate='" + SqlText(OperatorDate) + "'";

                strSqlUsed += ",@TableName='Wygl_Charge_PrePaymentDetail',@BusinessID=@preBusinessID";
                strSqlUsed += " select @preBusinessID as BusinessID ";
                strSqlUsed += " EXEC Wygl_Charge_BillOperatorLog @BillNum=@oldBillNum,@BillType='" + SqlText(BillType) + "',@BillCode='" + SqlText(BillCode) + "',@OpUserID=" + UserID +
                           " ,@OpDetail='预收款存入' ";
                strSqlUsed += " Update Bill_BillUsed set CompanyName='" + SqlText(CompanyName) + "' where BillNum=@oldBillNum and BillType='" + SqlText(BillType) + "' and BillCode='" + SqlText(BillCode) + "'";


            }


            // The tail must match the begin transaction in the generated ledger SQL. Its
            // ERROR_HANDLER label is the target of that SQL's @@error jumps.
            strSqlUsed += "commit transaction \r\n";
            strSqlUsed += "return \r\n";
            strSqlUsed += "ERROR_HANDLER: \r\n";
            strSqlUsed += "\tROLLBACK TRANSACTION \r\n";


            #endregion

            // This is the same prefix as in SaveBalanceMore. It must stay first in the batch
            // because it declares @oldBillNum for everything that follows.
            string sqlBuyAuto = @"
declare @oldBillNum varchar(500)
set @oldBillNum='{2}'
if exists(select 1 from Bill_BillBookSerailRule with(nolock) where BillType = '{0}' and ZDGR=1)
	begin
		declare @nPrecinctID bigint
		select top 1 @nPrecinctID=PrecinctID from Crm_HouseInfo where ID ={1}
        declare @nBillNum varchar(500)
	    set @nBillNum=''
        if exists(select top 1 1 from System_Company with(nolock) where CompanyID=233)
	    begin
		    if(isnull(@oldBillNum,'')='')
		    begin
			    declare @nResID varchar(200)
			    select @nResID=a.ResID from Crm_HouseInfo a with(nolock) where a.ID=@nPrecinctID
			    declare @BMaxNum varchar(100)
			    declare @nOperatorDate varchar(10)
			    set @nOperatorDate=convert(varchar(10),getdate(),120)
			    select @BMaxNum=MAX(FromNum) from Bill_BillInfoDetail with(nolock) where FromNum like ''+@nResID+REPLACE(@nOperatorDate,'-','')+'%'
			    set @BMaxNum=isnull(@BMaxNum,'')
			    declare @BCount int
			    set @BCount=convert(int,REPLACE(@BMaxNum,@nResID+REPLACE(@nOperatorDate,'-',''),''))+1	
			
			    set @nBillNum=@nResID+REPLACE(@nOperatorDate,'-','')+replace(str(@BCount,4,0),' ','0')
                if(@nBillNum<>'')
			        set @oldBillNum=@nBillNum
		    end
	    end
		exec Wygl_APP_Bill_BuyAuto @BillNum=@oldBillNum,@BillCode='',@BillType={0},@UserID={3},@PrecinctID=@nPrecinctID,@IsZDGR=1
	end   ";
            sqlBuyAuto = string.Format(sqlBuyAuto, SqlText(BillType), HouseID, SqlText(BillNum),UserID);
            // Prefix, ledger SQL and bill tail run as one batch. dt and returncode are then read
            // exactly as in SaveBalanceMore, with -1 checked before the return code.
            returncode = DataSource.Query(sqlBuyAuto + strBefore + strSqlUsed, null, dt);

            if (dt.Rows.Count > 0)
            {
                if (PublicFuction.CNullToInt64(dt.Rows[0][0]) == -1)
                {
                    throw new Exception("该操作将导致预收款余额为负,不允许操作");
                }

                if (PublicFuction.CNullToInt64(dt.Rows[0][0]) > 0)
                {
                    iDepartureDate = PublicFuction.CNullToStr(dt.Rows[0][0]);
                }
            }

            if (returncode.Code <= 0)
                throw new Exception(returncode.Summary);

            return iDepartureDate;

        }

        /// <summary>
        /// 保存预收款流水
        /// </summary>
        /// <param name="HouseID"></param>
        /// <param name="ChargeItemID"></param>
        /// <param name="SquareTypeID"></param>
        /// <param name="SubjectCode"></param>
        /// <param name="OccurBalance"></param>
        /// <param name="IsPublic"></param>
        /// <param name="UserID"></param>
        public void SaveBalance(string HouseID, string ChargeItemID, string SquareTypeID, string SubjectCode, decimal OccurBalance, string IsPublic, string UserID)
        {
            // This shortest form passes no bill type, number, remark, date or bill code. The
            // overloads it forwards to therefore write only the ledger and account rows and add no
            // bill statements.
            SaveBalance(HouseID, ChargeItemID, SquareTypeID, SubjectCode, OccurBalance, IsPublic, "", "", UserID, "", "", "");
        }

        /// <summary>
        /// 保存预收款流水
        /// </summary>
        /// <param name="HouseID"></param>
        /// <param name="ChargeItemID"></param>
        /// <param name="SquareTypeID"></param>
        /// <param name="SubjectCode"></param>
        /// <param name="OccurBalance"></param>
        /// <param name="IsPublic"></param>
        /// <param name="BillType"></param>
        /// <param name="BillNum"></param>
        /// <param name="UserID"></param>
        /// <param name="Remark"></param>
        /// <param name="OperatorDate"></param>
        /// <param name="BillCode"></param>
        public void SaveBalance(string HouseID, string ChargeItemID, string SquareTypeID, string SubjectCode, decimal OccurBalance, string IsPublic, string BillType, string BillNum, string UserID, string Remark, string OperatorDate, string BillCode)
        {
            // The call forwards with empty bank and CW_Code values, developer flag 0 and DzTaxType
            // 0, so no electronic invoice is posted on this path.
            SaveBalance(HouseID, ChargeItemID, SquareTypeID, SubjectCode, OccurBalance, IsPublic, BillType, BillNum, UserID, Remark, OperatorDate, BillCode, "", "", 0, 0, "", "", "", "");
        }

        /// <summary>
        /// 保存预收款流水
        /// </summary>
        /// <param name="HouseID"></param>
        /// <param name="ChargeItemID"></param>
        /// <param name="SquareTypeID"></param>
        /// <param name="SubjectCode"></param>
        /// <param name="OccurBalance"></param>
        /// <param name="IsPublic"></param>
        /// <param name="BillType"></param>
        /// <param name="BillNum"></param>
        /// <param name="UserID"></param>
        /// <param name="Remark"></param>
        /// <param name="OperatorDate"></param>
        /// <param name="BillCode"></param>
        /// <param name="PayBankValueID"></param>
        public void SaveBalance(string HouseID, string ChargeItemID, string SquareTypeID, string SubjectCode, decimal OccurBalance, string IsPublic, string BillType, string BillNum, string UserID, string Remark, string OperatorDate, string BillCode, string PayBankValueID, string CW_Code, int IsDevelopers, int DzTaxType, string BillRemark, string CustomerTaxCode, string CustomerAddressPhone, string CustomerBankAccount)
        {
            // HouseID is written unquoted into the generated SQL, so an empty value becomes 0.
            // HouseID must not be null.
            if (HouseID.Length == 0)
            {
                HouseID = "0";
            }

            ParameterList theParams = new ParameterList();
            ReturnCode returncode = new ReturnCode();
            // This resolves to the overload taking PayBankValueID, CW_Code and IsDevelopers,
            // followed by empty calculation dates. IsPrefix true declares the batch variables, and
            // that overload begins the transaction that the tail below ends.
            string strBefore = GetPrePaymentSql(CustomerID, HouseID, ChargeItemID, SubjectCode, SquareTypeID, OccurBalance, IsPublic, UserID, true, BillType, BillNum, "0", Remark, OperatorDate, BillCode,PayBankValueID, CW_Code, IsDevelopers, "", "");
            DataTable dt = new DataTable();
            string strSqlUsed = "";
            // There is no in-batch bill number here, so bill statements need both BillType and
            // BillNum from the caller. BillNum is written as a quoted literal instead of
            // @oldBillNum.
            if (BillType.Length > 0 && BillNum.Length > 0)
            {

                decimal did;
                did = OccurBalance;

                if (SubjectCode.Equals("301002") || SubjectCode.Equals("301005") || SubjectCode.Equals("301007"))
                    did = OccurBalance * -1;

                if (OperatorDate != "")
                {
                    OperatorDate = OperatorDate.Substring(0, 10);
                }

                // The signed amount goes in as both price and fund with an amount of 1, mirroring
                // the ledger sign. BillNum and the other text values are quote-escaped before
                // concatenation.
                strSqlUsed += " exec Charge_Bill_AddUsedDetail @BillType='" + SqlText(BillType) + "',@BillNum='" + SqlText(BillNum) + "',@BillCode='" + SqlText(BillCode) +
                        "',@CustomerID='" + SqlText(CustomerID) + "',@HouseID='" + SqlText(HouseID) + "',@ChargeItemID='" +
                       SqlText(ChargeItemID) + "',@ChargeID=0,@SubjectCode='" + SqlText(SubjectCode) + "',@Amount=1,@Price=" + did + ",@BillFund=" + did + ",@Content='',@TotalRemark='" + SqlText(Remark) +
                        "',@UserID='" + SqlText(UserID) + "',@OperatorDate='" + SqlText(OperatorDate) + "'";

                // @preBusinessID, set by the ledger insert earlier in the batch, links the bill
                // usage to the new ledger row.
                strSqlUsed += ",@TableName='Wygl_Charge_PrePaymentDetail',@BusinessID=@preBusinessID";
                strSqlUsed += " select @preBusinessID as BusinessID ";
                // UserID is written unquoted as @OpUserID, so it must be numeric text for the log
                // call to parse.
                strSqlUsed += " EXEC Wygl_Charge_BillOperatorLog @BillNum='" + SqlText(BillNum) + "',@BillType='" + SqlText(BillType) + "',@BillCode='" + SqlText(BillCode) + "',@OpUserID=" + UserID +
                           " ,@OpDetail='预收款存入' ";



            }


            // The commit ends the transaction begun by the ledger SQL. The return keeps a
            // successful run from falling into the rollback under ERROR_HANDLER.
            strSqlUsed += "commit transaction \r\n";
            strSqlUsed += "return \r\n";
            strSqlUsed += "ERROR_HANDLER: \r\n";
            strSqlUsed += "\tROLLBACK TRANSACTION \r\n";

            // There is no sqlBuyAuto prefix here, so no bill number is generated automatically.
            // The batch is only the ledger SQL plus this tail.
            returncode = DataSource.Query(strBefore + strSqlUsed, null, dt);

            if (dt.Rows.Count > 0)
            {
                // When DzTaxType is positive and the batch returned a positive ledger row ID, an
                // electronic invoice is posted through BillTax with that ID as text. This happens
                // before the -1 and return-code checks below.
                if (DzTaxType > 0 && PublicFuction.CNullToInt64(dt.Rows[0][0]) > 0)
                {
                    // InvoiceID comes from GuidTo16String, which builds a fresh hex string on each
                    // call.
                    string InvoiceID = GuidTo16String();
                    BillTax bt = new BillTax(CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, Remark, "", "", "", "");

                    bt.PostDZFPBillInfo(InvoiceID, BillRemark, CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, Remark, "", PublicFuction.CNullToStr(dt.Rows[0][0]), "", "", "", "", "");
                }

                // A value of -1 is never positive, so in that case the invoice step above is
                // skipped and the negative-balance exception is raised.
                if (PublicFuction.CNullToInt64(dt.Rows[0][0]) == -1)
                {
                    throw new Exception("该操作将导致预收款余额为负,不允许操作");
                }
            }

            // This is reached when no marker row was returned. A failed batch is reported with the
            // DataSource summary.
            if (returncode.Code <= 0)
                throw new Exception(returncode.Summary);
        }

        /// <summary>
        /// 保存预收款流水
        /// </summary>
        /// <param name="HouseID"></param>
        /// <param name="ChargeItemID"></param>
        /// <param name="SquareTypeID"></param>
        /// <param name="SubjectCode"></param>
        /// <param name="OccurBalance"></param>
        /// <param name="IsPublic"></param>
        /// <param name="BillType"></param>
        /// <param name="BillNum"></param>
        /// <param name="UserID"></param>
        /// <param name="Remark"></param>
        /// <param name="OperatorDate"></param>
        /// <param name="BillCode"></param>
        /// <param name="PayBankValueID"></param>
        public void SaveBalance(string HouseID, string ChargeItemID, string SquareTypeID, string SubjectCode, decimal OccurBalance, string IsPublic, string BillType, string BillNum, string UserID, string Remark, string OperatorDate, string BillCode, string PayBankValueID, string calcStartDate, string calcEndDate, string CW_Code, int IsDevelopers, int DzTaxType, string BillRemark, string CustomerTaxCode, string CustomerAddressPhone, string CustomerBankAccount)
        {
            if (HouseID.Length == 0)
            {
                HouseID = "0";
            }

            ParameterList theParams = new ParameterList();
            ReturnCode returncode = new ReturnCode();
            // This resolves to the overload that stores calcStartDate and calcEndDate as quoted
            // text. Every bank, account, contract and file field is zero or empty on this path.
            string strBefore = GetPrePaymentSql(CustomerID, HouseID, ChargeItemID, SubjectCode, SquareTypeID, OccurBalance, IsPublic, UserID, true, BillType, BillNum, "0", Remark, OperatorDate, BillCode, PayBankValueID, calcStartDate, calcEndDate, CW_Code, IsDevelopers, 0, 0, "", "", "", "", 0, "", "");
            DataTable dt = new DataTable();
            string strSqlUsed = "";
            // Bill statements need both BillType and BillNum here, as in the other SaveBalance
            // overload. BillNum is written literally.
            if (BillType.Length > 0 && BillNum.Length > 0)
            {

                decimal did;
                did = OccurBalance;

                if (SubjectCode.Equals("301002") || SubjectCode.Equals("301005") || SubjectCode.Equals("301007"))
                    did = OccurBalance * -1;

                if (OperatorDate != "")
                {
                    OperatorDate = OperatorDate.Substring(0, 10);
                }

                strSqlUsed += " exec Charge_Bill_AddUsedDetail @BillType='" + SqlText(BillType) + "',@BillNum='" + SqlText(BillNum) + "',@BillCode='" + SqlText(BillCode) +
                        "',@CustomerID='" + SqlText(CustomerID) + "',@HouseID='" + SqlText(HouseID) + "',@ChargeItemID='" +
                       SqlText(ChargeItemID) + "',@ChargeID=0,@SubjectCode='" + SqlText(SubjectCode) + "',@Amount=1,@Price=" + did + ",@BillFund=" + did + ",@Content='',@TotalRemark='" + SqlText(Remark) +
                        "',@UserID='" + SqlText(UserID) + "',@OperatorDate='" + SqlText(OperatorDate) + "'";

                strSqlUsed += ",@TableName='Wygl_Charge_PrePaymentDetail',@BusinessID=@preBusinessID";
                strSqlUsed += " select @preBusinessID as BusinessID ";
                strSqlUsed += " EXEC Wygl_Charge_BillOperatorLog @BillNum='" + SqlText(BillNum) + "',@BillType='" + SqlText(BillType) + "',@BillCode='" + SqlText(BillCode) + "',@OpUserID=" + UserID +
                           " ,@OpDetail='预收款存入' ";



            }


            strSqlUsed += "commit transaction \r\n";
            strSqlUsed += "return \r\n";
            strSqlUsed += "ERROR_HANDLER: \r\n";
            strSqlUsed += "\tROLLBACK TRANSACTION \r\n";

            // The batch is the ledger SQL and the tail only. Results are handled the same way as
            // in the other full SaveBalance overload.
            returncode = DataSource.Query(strBefore + strSqlUsed, null, dt);

            if (dt.Rows.Count > 0)
            {
                // The invoice is posted only for a positive ledger row ID and a positive
                // DzTaxType. This happens before the -1 and return-code checks.
                if (DzTaxType > 0 && PublicFuction.CNullToInt64(dt.Rows[0][0]) > 0)
                {
                    string InvoiceID = GuidTo16String();
                    BillTax bt = new BillTax(CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, Remark, "", "", "", "");

                    bt.PostDZFPBillInfo(InvoiceID, BillRemark, CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, Remark, "", PublicFuction.CNullToStr(dt.Rows[0][0]), "", "", "", "", "");
                }

                if (PublicFuction.CNullToInt64(dt.Rows[0][0]) == -1)
                {
                    throw new Exception("该操作将导致预收款余额为负,不允许操作");
                }
            }

            if (returncode.Code <= 0)
                throw new Exception(returncode.Summary);
        }


        /// <summary>
        /// 按收费项目取出交款账户余额
        /// </summary>
        /// <param name="ChargeItem"></param>
        /// <returns></returns>
        public DataTable GetBalance(long ChargeItem)
        {
            DataTable dt = new DataTable();
            // Item 0 accounts are excluded here and added back by the union below under a fixed
            // name. ChargeItem is a long, so it is appended as a plain number; 0 means all items.
            string strWhere = " where a.CustomerID=@CustomerID and a.ChargeItemID<>'0'";
            if (ChargeItem != 0)
            {
                strWhere += " and a.ChargeItemID=" + ChargeItem;
            }
            string strUni = " select a.ChargeItemID,b.ChargeItemName,a.Balance from Wygl_Charge_PrePayment a  with (nolock) \n left join Wygl_Charge_ChargeItem b  with (nolock) on a.ChargeItemID=b.ID ";
            // The item 0 rows are always added, even when a specific ChargeItem is requested.
            // UNION also drops rows that are identical in all three columns across both parts.
            string strLast = " union \n  select ChargeItemID,'综合预收款',Balance from Wygl_Charge_PrePayment  with (nolock) where CustomerID=@CustomerID and ChargeItemID='0'";
            ParameterList theParams = new ParameterList();
            theParams.addParameter("@CustomerID", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(CustomerID));

            // The same @CustomerID parameter serves both halves of the union.
            ReturnCode rc = DataSource.Query(strUni + strWhere + strLast, theParams, dt);
            if (rc.Code <= 0)
                throw new Exception(rc.Summary);

            return dt;
        }

        /// <summary>
        /// 取客户综合预收款总额
        /// </summary>
        /// <returns></returns>
        public Decimal GetCollPrePay()
        {
            try
            {
                DataTable dt = new DataTable();
                // isnull is applied both inside the select and after it, so the result is 0.00
                // when the balance is null and when no item 0 account exists. The final select
                // therefore always returns one row.
                string sql = "declare @Balance decimal(18,2) \n select @Balance=isnull(Balance,0.00) from Wygl_Charge_PrePayment  with (nolock) where CustomerID=@CustomerID and ChargeItemID='0' select @Balance=isnull(@Balance,0.00) \n select @Balance ";
                ParameterList theParams = new ParameterList();
                theParams.addParameter("@CustomerID", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(CustomerID));

                // The return code is not read. If dt comes back without rows, indexing it throws,
                // and the catch below rewraps that exception.
                DataSource.Query(sql, theParams, dt);
                return PublicFuction.CNullToDec(dt.Rows[0][0]);
            }
            catch (Exception e)
            {
                // The exception is rethrown as a plain Exception with the same message; the
                // original exception type and stack trace are not carried along.
                throw new Exception(e.Message);
            }

        }

        /// <summary>
        /// 取得产权人租户
        /// </summary>
        /// <param name="HouseId"></param>
        /// <returns></returns>
        public DataTable GetCustomerByHouse(string HouseId)
        {
            // Owners from Wygl_Tenement_Sales and tenants from Wygl_Tenement_RentMaster are
            // collected into #temp. Owners are labelled by TenementStatus and tenants by IsCeased,
            // 1 as current and 0 as historical, and distinct type, ID and name are returned.
            // Because CustomerType is not null, a status other than 0 or 1 produces a null label
            // that the insert rejects.
            string strSql = @"create table #temp(
	CustomerType varchar(20) not null,
	CustomerID bigint not null
)
insert into #temp select case TenementStatus when 1 then '当前业主' when 0 then '历史业主' end CustomerType, CustomerID from Wygl_Tenement_Sales where HouseID = @HouseID
insert into #temp select case IsCeased when 1 then '当前租户' when 0 then '历史租户' end CustomerType, RentCustomerID CustomerID from Wygl_Tenement_RentMaster where HouseID = @HouseID
select distinct a.CustomerType, a.CustomerID, b.CustomerName
from #temp a
left join Wygl_Tenement_CustomerInfo b  with (nolock) on b.ID = a.CustomerID
drop table #temp";
            ParameterList theParams = new ParameterList();
            theParams.addParameter("@HouseID", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(HouseId));

            DataTable dt = new DataTable();
            // The return code is ignored, and dt is returned however DataSource filled it.
            ReturnCode rc = DataSource.Query(strSql, theParams, dt);
            return dt;
        }

        /// <summary>
        /// 查询预收款流水，按指定的类型显示客户
        /// </summary>
        /// <param name="HouseId"></param>
        /// <returns></returns>
        public DataTable GetDefaultCustomerByHouse(string HouseId)
        {
            // If the house has any RentMaster row with IsCeased = 1, those tenants are chosen;
            // otherwise current owners with TenementStatus = 1. The exists test over the left join
            // is true whenever #temp has a row. An empty pick therefore returns one row of empty
            // strings, so a successful query always yields at least one row.
            string strSql = @"create table #temp(
	CustomerType varchar(20) not null,
	CustomerID bigint not null
)
 if (exists (select 1 from Wygl_Tenement_RentMaster  with (nolock) where IsCeased = 1 and HouseID=@HouseID) )
		begin 
			insert into #temp select '租户' CustomerType, RentCustomerID from Wygl_Tenement_RentMaster where IsCeased = 1 and HouseID = @HouseID
		end 
 else 		begin 
			insert into #temp select '业主' CustomerType, CustomerID from Wygl_Tenement_Sales where TenementStatus = 1 and HouseID = @HouseID
		end 
 if exists (select 1 from #temp a left join Wygl_Tenement_CustomerInfo b on b.ID = a.CustomerID)
		begin  
			select distinct a.CustomerType, a.CustomerID, b.CustomerName
			from #temp a
			left join Wygl_Tenement_CustomerInfo b  with (nolock) on b.ID = a.CustomerID
		end 
 else 
		begin  
			select '' as  CustomerType ,'' as  CustomerID , '' as CustomerName
		end 
	drop table #temp";
            ParameterList theParams = new ParameterList();
            theParams.addParameter("@HouseID", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(HouseId));

            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.Query(strSql, theParams, dt);
            return dt;
        }

        /// <summary>
        /// 预收款撤销
        /// </summary>
        /// <param name="RowID"></param>
        /// <param name="OpType"></param>
        /// <param name="UserID"></param>
        public void Cancel(string RowID, string OpType, string UserID)
        {
            ParameterList theParams = new ParameterList();
            theParams.addParameter("@RowID", SqlDbType.BigInt, 0, RowID);
            theParams.addParameter("@BillFlag", SqlDbType.VarChar, 2, OpType);
            theParams.addParameter("@UserID", SqlDbType.Int, 0, UserID);

            // Charge_Calc_ChargePrePaymentCancel2 reports refusals as negative return codes. The
            // chain below maps -2, -3, -4, -5, -7, -8, -9, -21 and -22 to fixed messages. Any
            // other negative code throws the procedure's summary, and zero or positive codes
            // return normally.
            ReturnCode rc = DataSource.RunProc("Charge_Calc_ChargePrePaymentCancel2", theParams);

            if (rc.Code == -2)
            {
                throw new Exception("冲销此笔流水将导致预收款余额为负！");
            }
            else if (rc.Code == -3)
            {
                throw new Exception("对应业务已核销或交账！");
            }
            else if (rc.Code == -4)
            {
                throw new Exception("对应业务后有预收款结转、预收款退款、预收款转出，必须先冲销后面的！");
            }
            else if (rc.Code == -5)
            {
                throw new Exception("挂账已销账不能冲销，必须先冲销销账记录！");
            }
            else if (rc.Code == -7)
            {
                throw new Exception("冲销此业务后，对应的应收款的减免金额会小于零，不允许冲销！");
            }
            else if (rc.Code == -8)
            {
                throw new Exception("此业务对应的押金业务不是最后一笔，不允许冲销！");
            }
            else if (rc.Code == -9)
            {
                throw new Exception("先冲销此业务对应的缴款红冲业务后的缴款记录才能对冲正进行冲销！");
            }
            else if (rc.Code == -21)
            {
                throw new Exception("营改增发票不允许在已缴款中冲销，请到票据查询界面做冲销！");
            }
            else if (rc.Code == -22)
            {
                throw new Exception("该明细已传输NC收款单，不允许冲销！");
            }
            else if (rc.Code < 0)
            {
                // Negative codes without a message of their own, such as -1 or -6, end up here
                // with the summary text.
                throw new Exception(rc.Summary);
            }
        }

        /// <summary>
        /// 预收款撤销 ByBill 是否是冲销发票引起的退款  1是
        /// </summary>
        /// <param name="RowID"></param>
        /// <param name="OpType"></param>
        /// <param name="UserID"></param>
        public void CancelByDzBill(string RowID, string OpType, string UserID)
        {
            ParameterList theParams = new ParameterList();
            theParams.addParameter("@RowID", SqlDbType.BigInt, 0, RowID);
            theParams.addParameter("@BillFlag", SqlDbType.VarChar, 2, OpType);
            // The only difference from Cancel is @ByBill = 1, sent to the same procedure. The
            // code-to-message mapping below is identical, so the two chains have to be kept in
            // step.
            theParams.addParameter("@ByBill", SqlDbType.Int, 0, 1);
            theParams.addParameter("@UserID", SqlDbType.Int, 0, UserID);

            ReturnCode rc = DataSource.RunProc("Charge_Calc_ChargePrePaymentCancel2", theParams);

            if (rc.Code == -2)
            {
                throw new Exception("冲销此笔流水将导致预收款余额为负！");
            }
            else if (rc.Code == -3)
            {
                throw new Exception("对应业务已核销或交账！");
            }
            else if (rc.Code == -4)
            {
                throw new Exception("对应业务后有预收款结转、预收款退款、预收款转出，必须先冲销后面的！");
            }
            else if (rc.Code == -5)
            {
                throw new Exception("挂账已销账不能冲销，必须先冲销销账记录！");
            }
            else if (rc.Code == -7)
            {
                throw new Exception("冲销此业务后，对应的应收款的减免金额会小于零，不允许冲销！");
            }
            else if (rc.Code == -8)
            {
                throw new Exception("此业务对应的押金业务不是最后一笔，不允许冲销！");
            }
            else if (rc.Code == -9)
            {
                throw new Exception("先冲销此业务对应的缴款红冲业务后的缴款记录才能对冲正进行冲销！");
            }
            else if (rc.Code == -21)
            {
                throw new Exception("营改增发票不允许在已缴款中冲销，请到票据查询界面做冲销！");
            }
            else if (rc.Code == -22)
            {
                throw new Exception("该明细已传输NC收款单，不允许冲销！");
            }
            else if (rc.Code < 0)
            {
                // As in Cancel, any other negative code throws with the summary, and non-negative
                // codes return normally.
                throw new Exception(rc.Summary);
            }
        }

        /// <summary>
        /// 票据处理
        /// </summary>
        /// <param name="OpType"></param>
        /// <param name="BusinessID"></param>
        /// <param name="TableName"></param>
        public void OpBill(string OpType, string BusinessID, string TableName)
        {
            ParameterList theParams = new ParameterList();
            // OpType is sent as SmallInt and BusinessID as BigInt, while TableName passes through
            // as VarChar(50) to Charge_Bill_Operate.
            theParams.addParameter("@OpType", SqlDbType.SmallInt, 0, OpType);
            theParams.addParameter("@BusinessID", SqlDbType.BigInt, 0, BusinessID);
            theParams.addParameter("@TableName", SqlDbType.VarChar, 50, TableName);

            ReturnCode rc = DataSource.RunProc("Charge_Bill_Operate", theParams);
            // Only negative codes throw here. Zero counts as success, unlike the query methods
            // that reject a code of zero.
            if (rc.Code < 0)
            {
                throw new Exception(rc.Summary);
            }
        }

        /// <summary>
        /// 根据流水ID取得相关信息
        /// </summary>
        /// <param name="RowID"></param>
        /// <returns></returns>
        public DataTable GetPrePayment(string RowID)
        {
            DataTable dt = new DataTable();

            // RowID is an account row ID (Wygl_Charge_PrePayment.ID), not a ledger row ID.
            // Unmatched houses give an empty name, unmatched items get the fixed general label,
            // and a null IsDevelopers reads as 0.
            string sql = @"select a.CustomerID, b.CustomerName, a.HouseID, isnull(c.HouseName,'') HouseName, a.ChargeItemID, isnull(d.ChargeItemName,'综合预收款') ChargeItemName, a.Balance, a.IsPublic
,isnull(a.IsDevelopers,0) IsDevelopers from Wygl_Charge_PrePayment a with (nolock) 
left join Wygl_Tenement_CustomerInfo b  with (nolock) on b.ID = a.CustomerID
left join CRM_HouseInfo c  with (nolock) on c.ID = a.HouseID
left join Wygl_Charge_ChargeItem d  with (nolock) on d.ID = a.ChargeItemID
where a.ID = @RowID";
            ParameterList theParams = new ParameterList();
            theParams.addParameter("@RowID", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(RowID));

            ReturnCode rc = DataSource.Query(sql, theParams, dt);
            if (rc.Code <= 0)
                throw new Exception(rc.Summary);

            return dt;
        }

        /// <summary>
        /// 查询预收款房产对象
        /// </summary>
        /// <param name="RowID"></param>
        /// <returns></returns>
        public DataTable GetPrePaymentDetail(string RowID)
        {
            // A ledger row is looked up by its own ID. Distinct collapses repeated rows, and the
            // return code is not checked.
            string strSql = "select distinct a.HouseID, y.HouseName, a.ChargeItemID, isnull(b.ChargeItemName,'综合预收款') ChargeItemName, \r\n a.CalcStartDate,a.CalcEndDate \r\nfrom Wygl_Charge_PrePaymentDetail a with (nolock) \r\nleft join Wygl_Charge_ChargeItem b  with (nolock) on b.ID = a.ChargeItemID\r\nleft join CRM_HouseInfo y  with (nolock) on y.ID = a.HouseID\r\nwhere a.ID = @RowID ";
            ParameterList theParams = new ParameterList();
            theParams.addParameter("@RowID", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(RowID));

            DataTable dt = new DataTable();
            DataSource.Query(strSql, theParams, dt);
            return dt;
        }

        /// <summary>
        /// 查询预收款房产对象
        /// </summary>
        /// <param name="CustomerID"></param>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public DataTable GetPrePaymentDetail(string CustomerID, string UserID)
        {
            // The operator join matches a house when its ancestor path plus its own ID contains
            // the operator's HouseID, or the operator row's path contains the house. For example,
            // a house with AncestorID |1|5| and ID 9 becomes |1|5|9|, which matches an operator
            // row for house 5. The where clause on OperatorCode then keeps only matched rows.
            string strSql = @"select distinct a.HouseID, y.HouseName, a.ChargeItemID, isnull(b.ChargeItemName,'综合预收款') ChargeItemName 
from Wygl_Charge_PrePaymentDetail a with (nolock) 
left join Wygl_Charge_ChargeItem b  with (nolock) on b.ID = a.ChargeItemID
left join CRM_HouseInfo y  with (nolock) on y.ID = a.HouseID
left join CRM_OperatorHouse z  with (nolock) on z.AncestorID like '%|' + convert(varchar(20),y.ID) + '|%' or y.AncestorID + convert(varchar(20),y.ID) + '|' like + '%|' + convert(varchar(20),z.HouseID) + '|%'
where a.CustomerID = @CustomerID and z.OperatorCode = @UserID";
            ParameterList theParams = new ParameterList();
            theParams.addParameter("@CustomerID", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(CustomerID));
            theParams.addParameter("@UserID", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(UserID));

            DataTable dt = new DataTable();
            // Failures are not raised here; the caller gets dt as filled.
            DataSource.Query(strSql, theParams, dt);
            return dt;
        }

        /// <summary>
        /// 预收款合计
        /// </summary>
        /// <param name="CustomerID"></param>
        /// <param name="HouseID"></param>
        /// <param name="ChargeItemID"></param>
        /// <returns></returns>
        public DataTable GetPrePaymentDetailSum(string CustomerID, string HouseID, string ChargeItemID, int IsDevelopers, string UserID)
        {
            string strSql = string.Empty;
            ParameterList theParams = new ParameterList();

            // Each optional filter is added only for non-empty text, with its value sent as a
            // parameter. CustomerID, HouseID and ChargeItemID must not be null, because their
            // Length is read.
            if (CustomerID.Length > 0)
            {
                strSql += " and a.CustomerID = @CustomerID";
                theParams.addParameter("@CustomerID", SqlDbType.VarChar, 50, CustomerID);
            }

            if (HouseID.Length > 0)
            {
                strSql += " and a.HouseID = @HouseID";
                theParams.addParameter("@HouseID", SqlDbType.VarChar, 50, HouseID);
            }

            if (ChargeItemID.Length > 0)
            {
                strSql += " and a.ChargeItemID = @ChargeItemID";
                theParams.addParameter("@ChargeItemID", SqlDbType.VarChar, 50, ChargeItemID);
            }
            // IsDevelopers is an int, so it is appended directly. This filter is always applied,
            // so developer and ordinary accounts are never summed together.
            strSql += " and isnull(a.IsDevelopers,0) = " + IsDevelopers;
            theParams.addParameter("@UserID", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(UserID));

            // The inner distinct on a.ID counts each account once even when several operator-house
            // rows match it. For example, an account with Balance 100 matched through two operator
            // rows still adds 100, not 200. Sums are grouped by name, so two customers sharing a
            // name are combined.
            string strSqlUpd = @"select a.CustomerName, isnull(sum(a.Balance),0) Balance,isnull(sum(a.FrozenHangSum),0) FrozenHangSum from (select distinct a.ID, b.CustomerName, a.Balance,a.FrozenHangSum
from Wygl_Charge_PrePayment a with (nolock) 
left join Wygl_Tenement_CustomerInfo b  with (nolock) on b.ID = a.CustomerID
left join CRM_HouseInfo y  with (nolock) on y.ID = a.HouseID
left join CRM_OperatorHouse z with (nolock)  on z.AncestorID like '%|' + convert(varchar(20),y.ID) + '|%' or y.AncestorID + convert(varchar(20),y.ID) + '|' like + '%|' + convert(varchar(20),z.HouseID) + '|%'
where z.OperatorCode = @UserID" + strSql + @"
) a
group by a.CustomerName";

            DataTable dt = new DataTable();
            DataSource.Query(strSqlUpd, theParams, dt);
            return dt;
        }

        /// <summary>
        /// 根据客户带出产权表(老代码方法保留)
        /// </summary>
        /// <param name="CustomerID"></param>
        /// <returns></returns>
        public DataTable GetHouseByCustomer(string CustomerID, string UserID)
        {
            // The query lists houses where the customer is or was an owner or tenant, limited to
            // the user's operator-house tree. MainHouseID is the house ID when the customer's
            // CustomerInfo row names that house, and 0 otherwise.
            string strSql = @"select a.HouseID, b.HouseName, b.ResKind, a.IsHistoryName, isnull(c.HouseID, 0) MainHouseID from (
select HouseID, IsHistoryName = case TenementStatus when 1 then '当前业主' else '历史业主' end
from Wygl_Tenement_Sales  with (nolock) 
where CustomerID = @CustomerID
union
select HouseID, IsHistoryName = case IsCeased when 1 then '当前租户' else '历史租户' end
from Wygl_Tenement_RentMaster with (nolock) 
where RentCustomerID = @CustomerID
) a
left join CRM_HouseInfo b  with (nolock) on b.ID = a.HouseID
left join Wygl_Tenement_CustomerInfo c  with (nolock) on c.ID = @CustomerID and c.HouseID = a.HouseID
left join CRM_OperatorHouse z  with (nolock) on z.AncestorID like '%|' + convert(varchar(20),b.ID) + '|%' or b.AncestorID + convert(varchar(20),b.ID) + '|' like + '%|' + convert(varchar(20),z.HouseID) + '|%'
where z.OperatorCode = @UserID";
            ParameterList theParams = new ParameterList();
            theParams.addParameter("@CustomerID", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(CustomerID));
            theParams.addParameter("@UserID", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(UserID));

            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.Query(strSql, theParams, dt);
            // Only negative codes throw here, so a code of zero returns dt as it is.
            if (rc.Code < 0)
                throw new Exception(rc.Summary);

            return dt;
        }

        /// <summary>
        /// 预收款划转
        /// </summary>
        /// <param name="CustomerID"></param>
        /// <param name="HouseID"></param>
        /// <param name="ChargeItemID"></param>
        /// <param name="ParamInfo"></param>
        /// <param name="UserID"></param>
        public void SaveData(string CustomerID, string HouseID, string ChargeItemID, string ParamInfo, string UserID)
        {
            // The call forwards with IsDevelopers 0, so only ordinary accounts take part in the
            // transfer.
            SaveData(CustomerID, HouseID, ChargeItemID, 0, ParamInfo, UserID);
        }

        /// <summary>
        /// 预收款划转
        /// </summary>
        /// <param name="CustomerID"></param>
        /// <param name="HouseID"></param>
        /// <param name="ChargeItemID"></param>
        /// <param name="ParamInfo"></param>
        /// <param name="UserID"></param>
        public void SaveData(string CustomerID, string HouseID, string ChargeItemID, int IsDevelopers, string ParamInfo, string UserID)
        {
            StringBuilder sb = new StringBuilder();

            // GetPrefix declares every batch variable once, and the per-entry SQL is built with
            // IsPrefix false because T-SQL rejects declaring the same variable twice in one batch.
            // The prefix also declares @PayBankName and @PayBankNo, which the per-entry SQL
            // assigns without declaring them.
            sb.Append(GetPrefix());
            // The transaction begins here because the overload used per entry does not begin one.
            // The single transaction spans all entries, so one failure rolls back the whole
            // transfer.
            sb.Append(" begin transaction ");

            // ParamInfo holds one entry per target, separated by §, with fields separated by ￡:
            // target customer, house, charge item, amount, and optionally two codes. For example,
            // 12￡34￡5￡100.00 moves 100.00 from this account to customer 12, house 34, item 5.
            string[] Remains = ParamInfo.Split('§');
            foreach (string Remainsp in Remains)
            {
                string[] pRemains = Remainsp.Split('￡');
                // long.Parse throws on non-numeric text and drops leading zeros, so 007 becomes 7.
                // The source IDs are compared as given, so they must be in the same plain form for
                // the self-transfer check below to catch a match.
                string inCustomerID = long.Parse(pRemains[0]).ToString();
                string inHouseID = long.Parse(pRemains[1]).ToString();
                string inChargeItemID = long.Parse(pRemains[2]).ToString();
                decimal indec = decimal.Parse(pRemains[3]);
                string inCW_Code = "", inCW_Code2 = "";
                // With more than four fields, both index 4 and index 5 are read. An entry
                // therefore needs exactly four fields or at least six; five fields throw
                // IndexOutOfRangeException.
                if (pRemains.Length > 4)
                {
                    inCW_Code = pRemains[4];
                    inCW_Code2 = pRemains[5];
                }

                // A transfer whose target equals the source account throws before any SQL runs, so
                // nothing is written for any entry.
                if (inCustomerID == CustomerID && HouseID == inHouseID && ChargeItemID == inChargeItemID)
                {
                    throw new Exception("相同客户房产收费项目不需划转");
                }
                // Running totals are zeroed before each posting. A T-SQL select assignment that
                // finds no row leaves the variable unchanged, so without this @BeforeBalance would
                // carry the previous entry's value into a new account.
                sb.Append(GetClear());
                // On the source side, subject 301007 is negated by GetPrePaymentSql, so the amount
                // leaves this account. inCW_Code2 goes in as SquareTypeID and inCW_Code as
                // PayBankValueID, and the row's ID lands in @preBusinessID.
                sb.Append(GetPrePaymentSql(CustomerID, HouseID, ChargeItemID, "301007", inCW_Code2, indec, "0", UserID, false, string.Empty, string.Empty, inCW_Code, "0", IsDevelopers));
                sb.Append(GetClear());
                // On the target side, subject 301006 keeps the amount positive and stores its ID
                // in @preBusinessID2. Both IDs are therefore set when the postfix runs, which
                // pairs the two rows.
                sb.Append(GetPrePaymentSql(inCustomerID, inHouseID, inChargeItemID, "301006", inCW_Code2, indec, "0", UserID, false, string.Empty, string.Empty, inCW_Code, "0", IsDevelopers));
                sb.Append(GetPostfixNew());
            }
            // The commit ends the transaction begun above, and the return keeps a successful run
            // away from ERROR_HANDLER. The generated @@error checks jump to that label.
            sb.Append(" commit transaction");
            sb.Append(" return ");
            sb.Append(" ERROR_HANDLER:");
            sb.Append("\tROLLBACK TRANSACTION ");
            // The batch runs with no parameters, and only a negative rc.Code throws. This method
            // does not read result rows, so the -1 selected by a failed negative-balance check is
            // not inspected here.
            ReturnCode rc = DataSource.Execute(sb.ToString(), null);
            if (rc.Code < 0)
            {
                throw new Exception(rc.Summary);
            }
        }

        /// <summary>
        /// 预收划转存储开始
        /// </summary>
        /// <returns></returns>
        private string GetPrefix()
        {
            // The declarations must cover every variable that the IsPrefix false SQL and
            // GetPostfixNew refer to, since those fragments declare none of them. They use
            // decimal(18,2), wider than the decimal(14,2) used in the GetPrePaymentSql prefixes.
            string strPrefix = @"declare @BeforeBalance decimal(18,2)
declare @AddSum decimal(18,2)
declare @SubtractSum decimal(18,2)
declare @Balance decimal(18,2)
declare @MaxID bigint,@preBusinessID bigint,@preBusinessID2 bigint 
declare @DailyClosingHour int --日结时间 
declare @DailyClosingDay varchar(10) --日结日期 
DECLARE @PayBankName VARCHAR(1000),@PayBankNo VARCHAR(1000) 
";
            return strPrefix;
        }

        /// <summary>
        /// 预收划转存储结束
        /// </summary>
        /// <returns></returns>
        private string GetPostfixNew()
        {
            // The two ledger rows of one transfer are cross-linked, each row's TransID holding the
            // other's ID. For example, source row 501 and target row 502 get TransID 502 and 501.
            string strPostfix = " update Wygl_Charge_PrePaymentDetail set TransID =@preBusinessID where ID = @preBusinessID2   \r\n update Wygl_Charge_PrePaymentDetail set TransID=@preBusinessID2 where ID = @preBusinessID\r\n";

            return strPostfix;
        }

        /// <summary>
        /// 对变量进行清空
        /// </summary>
        /// <returns></returns>
        private string GetClear()
        {
            // The variables are reset with one select so each transfer entry starts its balance
            // math from zero.
            string strClear = @"select @BeforeBalance = 0, @AddSum = 0, @SubtractSum = 0, @Balance = 0, @MaxID = 0
";
            return strClear;
        }

        /// <summary>
        /// 预收款
        /// </summary>
        /// <param name="CustomerID"></param>
        /// <param name="HouseID"></param>
        /// <param name="ChargeItemID"></param>
        /// <param name="SubjectCode"></param>
        /// <param name="SquareTypeID"></param>
        /// <param name="OccurBalance"></param>
        /// <param name="IsPublic"></param>
        /// <param name="UserID"></param>
        /// <param name="IsPrefix">是否使用事务</param>
        /// <param name="BillType"></param>
        /// <param name="BillNum"></param>
        /// <param name="DepositDetailID"></param>
        /// <returns></returns>
        public string GetPrePaymentSql(string CustomerID, string HouseID, string ChargeItemID, string SubjectCode, string SquareTypeID, decimal OccurBalance, string IsPublic, string UserID, bool IsPrefix, string BillType, string BillNum, string DepositDetailID)
        {
            // SqlText is applied only to values written inside quotes. CustomerID, HouseID,
            // ChargeItemID, IsPublic and UserID go in unquoted, so they must be numeric text.
            SubjectCode = SqlText(SubjectCode);
            SquareTypeID = SqlText(SquareTypeID);
            BillType = SqlText(BillType);
            BillNum = SqlText(BillNum);
            // Subjects 301002, 301005 and 301007 are stored as negative amounts. An OccurBalance
            // of 80 becomes -80 both in the ledger row and in the AfterBalance arithmetic.
            if (SubjectCode.Equals("301002") || SubjectCode.Equals("301005") || SubjectCode.Equals("301007"))
                OccurBalance = OccurBalance * -1;

            // The daily closing hour is read from parameter type 10000000, value 91; a missing,
            // zero or out-of-range hour becomes 24. Before that hour the posting day is today,
            // otherwise tomorrow, so with hour 18 a posting at 19:00 is booked to the next day.
            // This overload uses the server clock.
            string strPrefix = @"declare @BeforeBalance decimal(14,2)
declare @AddSum decimal(14,2)
declare @SubtractSum decimal(14,2)
declare @Balance decimal(14,2)
declare @preBusinessID bigint 
declare @preBusinessID2 bigint 
declare @DailyClosingHour int --日结时间 
declare @DailyClosingDay varchar(10) --日结日期 
";

            // DeductiveAdd fills IsEnterAccount, and only entered rows count toward the totals.
            // With Balance 100 and FrozenHangSum 20, BeforeBalance is 120. A 300135 posting of 30
            // gives AfterBalance 150, leaves Balance at 100, and raises FrozenHangSum to 50.
            string DeductiveAdd;
            if (SubjectCode.Equals("300135"))
                DeductiveAdd = "0";
            else
                DeductiveAdd = "1";


            //插入预收款流水
            string strSql = @"select @DailyClosingHour = ParamValue from System_ParamValue where ParamTypeID='10000000' and paramValueID = '91' 
if (@DailyClosingHour = 0 or @DailyClosingHour is null or @DailyClosingHour > 24 or @DailyClosingHour < 0) 
begin 
     set @DailyClosingHour = 24 
end 
if(convert(int,convert(varchar(2),getdate(),114)) < @DailyClosingHour) 
begin 
     set @DailyClosingDay = convert(varchar(10),getdate(),120) 
end 
else 
begin 
     set @DailyClosingDay = convert(varchar(10),dateadd(d,1,getdate()),120) 
end 
select @BeforeBalance = Balance + FrozenHangSum from Wygl_Charge_PrePayment where CustomerID = " + CustomerID + " and HouseID = " + HouseID + " and ChargeItemID = " + ChargeItemID + @"
--插入
insert into Wygl_Charge_PrePaymentDetail (CustomerID, HouseID, ChargeItemID, SubjectCode, SquareTypeID, BeforeBalance, OccurBalance, AfterBalance, UserID, BillType, BillNum,IsEnterAccount,DailyClosingDay,DepositDetailID)
values (" + CustomerID + ", " + HouseID + ", " + ChargeItemID + ", '" + SubjectCode + "', '" + SquareTypeID + "', isnull(@BeforeBalance,0), " + OccurBalance + ", isnull(@BeforeBalance,0)+" + OccurBalance + ", " + UserID + ", '" + BillType + "', '" + BillNum + "'," + DeductiveAdd + ",@DailyClosingDay," + DepositDetailID + @")
";

            // 301006 rows put their identity into @preBusinessID2 and all other subjects into
            // @preBusinessID, so a transfer batch can hold both sides' IDs at once.
            if (SubjectCode.Equals("301006"))
            {
                strSql += " Select @preBusinessID2 = SCOPE_IDENTITY() \r\n";
            }
            else
            {
                strSql += " Select @preBusinessID = SCOPE_IDENTITY() \r\n";
            }

            //更新预收款账户
            strSql += "--更新\r\n";
            // Totals are recomputed from every non-cancelled entered ledger row rather than
            // adjusted by the new amount, so the account row stays equal to its ledger. AddSum
            // sums positive rows, SubtractSum negative rows, and Balance all of them.
            strSql += "select @AddSum = isnull(sum(OccurBalance),0) from Wygl_Charge_PrePaymentDetail  with (nolock) where CustomerID = " + CustomerID + " and HouseID = " + HouseID + " and ChargeItemID = " + ChargeItemID + " and OccurBalance > 0 and isnull(IsCanceled,0) = 0 and IsEnterAccount = 1\r\n";
            strSql += "select @SubtractSum = isnull(sum(OccurBalance),0) from Wygl_Charge_PrePaymentDetail  with (nolock) where CustomerID = " + CustomerID + " and HouseID = " + HouseID + " and ChargeItemID = " + ChargeItemID + " and OccurBalance < 0 and isnull(IsCanceled,0) = 0  and IsEnterAccount = 1\r\n";
            strSql += "select @Balance = isnull(sum(OccurBalance),0) from Wygl_Charge_PrePaymentDetail  with (nolock) where CustomerID = " + CustomerID + " and HouseID = " + HouseID + " and ChargeItemID = " + ChargeItemID + " and isnull(IsCanceled,0) = 0  and IsEnterAccount = 1\r\n";

            // Only 300135 postings also add the amount to FrozenHangSum. The upsert inserts the
            // account row on first use, taking IsPublic from the caller as an unquoted value.
            if (SubjectCode.Equals("300135"))
            {
                strSql += "if (exists(select Balance from Wygl_Charge_PrePayment with (nolock)  where CustomerID = " + CustomerID + " and HouseID = " + HouseID + " and ChargeItemID = " + ChargeItemID + "))\r\n\tbegin\r\n\t\tupdate \tWygl_Charge_PrePayment set AddSum = isnull(@AddSum,0), SubtractSum = isnull(@SubtractSum,0), Balance = isnull(@Balance,0),FrozenHangSum=FrozenHangSum+ " + OccurBalance + "  where CustomerID = " + CustomerID + " and HouseID = " + HouseID + " and ChargeItemID = " + ChargeItemID + "\r\n\tend\r\nelse\r\n\tbegin\r\n\t\tinsert into Wygl_Charge_PrePayment (CustomerID, HouseID, ChargeItemID, AddSum, SubtractSum, Balance, IsPublic,FrozenHangSum) values (" + CustomerID + ", " + HouseID + ", " + ChargeItemID + ", isnull(@AddSum,0), isnull(@SubtractSum,0), isnull(@Balance,0), " + IsPublic + "," + OccurBalance + ")\r\n\tend\r\n\tSelect @preBusinessID preBusinessID \r\n";
            }
            else if (SubjectCode.Equals("301006"))
            {
                strSql += "if (exists(select Balance from Wygl_Charge_PrePayment  with (nolock) where CustomerID = " + CustomerID + " and HouseID = " + HouseID + " and ChargeItemID = " + ChargeItemID + "))\r\n\tbegin\r\n\t\tupdate \tWygl_Charge_PrePayment set AddSum = isnull(@AddSum,0), SubtractSum = isnull(@SubtractSum,0), Balance = isnull(@Balance,0) where CustomerID = " + CustomerID + " and HouseID = " + HouseID + " and ChargeItemID = " + ChargeItemID + "\r\n\tend\r\nelse\r\n\tbegin\r\n\t\tinsert into Wygl_Charge_PrePayment (CustomerID, HouseID, ChargeItemID, AddSum, SubtractSum, Balance, IsPublic) values (" + CustomerID + ", " + HouseID + ", " + ChargeItemID + ", isnull(@AddSum,0), isnull(@SubtractSum,0), isnull(@Balance,0), " + IsPublic + ")\r\n\tend\r\n\tSelect @preBusinessID2 preBusinessID \r\n";

            }
            else
            {
                strSql += "if (exists(select Balance from Wygl_Charge_PrePayment  with (nolock) where CustomerID = " + CustomerID + " and HouseID = " + HouseID + " and ChargeItemID = " + ChargeItemID + "))\r\n\tbegin\r\n\t\tupdate \tWygl_Charge_PrePayment set AddSum = isnull(@AddSum,0), SubtractSum = isnull(@SubtractSum,0), Balance = isnull(@Balance,0) where CustomerID = " + CustomerID + " and HouseID = " + HouseID + " and ChargeItemID = " + ChargeItemID + "\r\n\tend\r\nelse\r\n\tbegin\r\n\t\tinsert into Wygl_Charge_PrePayment (CustomerID, HouseID, ChargeItemID, AddSum, SubtractSum, Balance, IsPublic) values (" + CustomerID + ", " + HouseID + ", " + ChargeItemID + ", isnull(@AddSum,0), isnull(@SubtractSum,0), isnull(@Balance,0), " + IsPublic + ")\r\n\tend\r\n\tSelect @preBusinessID preBusinessID \r\n";

            }

            // With IsPrefix false the declarations are left out, so several fragments can share
            // one batch whose caller declares the variables once.
            if (IsPrefix)
            {
                return strPrefix + strSql;
            }
            else
            {
                return strSql;
            }
        }

        public string GetPrePaymentSql(string CustomerID, string HouseID, string ChargeItemID, string SubjectCode, string SquareTypeID, decimal OccurBalance, string IsPublic, string UserID, bool IsPrefix, string BillType, string BillNum, string PayBankValueID, string DepositDetailID, int IsDevelopers)
        {
            // Compared with the overload above, this one filters by IsDevelopers, stores pay bank
            // details, adds @@error jumps to ERROR_HANDLER, and checks for a negative balance. It
            // begins no transaction, so the caller must supply begin transaction, the label and
            // the rollback, as SaveData does.
            SubjectCode = SqlText(SubjectCode);
            SquareTypeID = SqlText(SquareTypeID);
            BillType = SqlText(BillType);
            BillNum = SqlText(BillNum);
            if (SubjectCode.Equals("301002") || SubjectCode.Equals("301005") || SubjectCode.Equals("301007"))
                OccurBalance = OccurBalance * -1;

            string strPrefix = @"declare @BeforeBalance decimal(14,2)
declare @AddSum decimal(14,2)
declare @SubtractSum decimal(14,2)
declare @Balance decimal(14,2)
declare @preBusinessID bigint 
declare @preBusinessID2 bigint 
declare @DailyClosingHour int --日结时间 
declare @DailyClosingDay varchar(10) --日结日期 
";

            string sqlOut = " ";

            // When PayBankValueID is given, the bank name and number come from that
            // System_ParamValue row. If the square type's 30350002 entry has CW_Code 04, they are
            // replaced by the 25051530 entry for the house's precinct, with PayBankNo falling back
            // to POS. The two variables must be declared by the caller.
            if (!string.IsNullOrEmpty(PayBankValueID))
            {
                sqlOut += "SELECT @PayBankName=ParamValueName,@PayBankNo=ParamText FROM dbo.System_ParamValue  with (nolock) WHERE ID='" + SqlText(PayBankValueID) + "' \r\n";
                sqlOut += "  IF EXISTS(SELECT 1 FROM dbo.System_ParamValue  with (nolock) WHERE ParamTypeID='30350002' and ParamValue='" + SquareTypeID + "' AND CW_Code='04')  BEGIN  SELECT @PayBankName=ParamValueName,@PayBankNo=ParamText FROM dbo.System_ParamValue WITH(NOLOCK)  WHERE ParamTypeID=25051530 AND fatherParamTypeID='" + SquareTypeID + "' and PrecinctID  in (select PrecinctID from CRM_RoomInfo  with (nolock) where HouseID=" + HouseID + ")   select @PayBankNo=isnull(@PayBankNo,'POS')   end    ";
            }


            // As in the overload above, 300135 rows are stored with IsEnterAccount 0, so they move
            // FrozenHangSum but never Balance.
            string DeductiveAdd = "";
            if (SubjectCode.Equals("300135"))
                DeductiveAdd = "0";
            else
                DeductiveAdd = "1";


            //插入预收款流水
            string strSql = @"select @DailyClosingHour = ParamValue from System_ParamValue with (nolock)  where ParamTypeID='10000000' and paramValueID = '91' 
if (@DailyClosingHour = 0 or @DailyClosingHour is null or @DailyClosingHour > 24 or @DailyClosingHour < 0) 
begin 
     set @DailyClosingHour = 24 
end 
if(convert(int,convert(varchar(2),getdate(),114)) < @DailyClosingHour) 
begin 
     set @DailyClosingDay = convert(varchar(10),getdate(),120) 
end 
else 
begin 
     set @DailyClosingDay = convert(varchar(10),dateadd(d,1,getdate()),120) 
end 
select @BeforeBalance = Balance + FrozenHangSum from Wygl_Charge_PrePayment  with (nolock) where CustomerID = " + CustomerID + " and HouseID = " + HouseID + " and ChargeItemID = " + ChargeItemID + " and isnull(IsDevelopers,0)=" + IsDevelopers + @"
--插入
insert into Wygl_Charge_PrePaymentDetail (CustomerID, HouseID, ChargeItemID, SubjectCode, SquareTypeID, BeforeBalance, OccurBalance, AfterBalance, UserID, BillType, BillNum,IsEnterAccount,DailyClosingDay,DepositDetailID,PayBankName,PayBankNO,IsDevelopers)
values (" + CustomerID + ", " + HouseID + ", " + ChargeItemID + ", '" + SubjectCode + "', '" + SquareTypeID + "', isnull(@BeforeBalance,0), " + OccurBalance + ", isnull(@BeforeBalance,0)+" + OccurBalance + ", " + UserID + ", '" + BillType + "', '" + BillNum + "'," + DeductiveAdd + ",@DailyClosingDay," + DepositDetailID + @",@PayBankName,@PayBankNo,"+IsDevelopers+@")
 if @@error <> 0 goto ERROR_HANDLER 
";

            // The identity split lets SaveData keep the source and target row IDs apart within one
            // batch.
            if (SubjectCode.Equals("301006"))
            {
                strSql += " Select @preBusinessID2 = SCOPE_IDENTITY() \r\n";
            }
            else
            {
                strSql += " Select @preBusinessID = SCOPE_IDENTITY() \r\n";
            }


            //更新预收款账户
            strSql += @"--更新
select @AddSum = isnull(sum(OccurBalance),0) from Wygl_Charge_PrePaymentDetail  with (nolock) where CustomerID = " + CustomerID + " and HouseID = " + HouseID + " and ChargeItemID = " + ChargeItemID + " and OccurBalance > 0 and isnull(IsCanceled,0) = 0 and IsEnterAccount = 1 and isnull(IsDevelopers,0)=" + IsDevelopers + @"
select @SubtractSum = isnull(sum(OccurBalance),0) from Wygl_Charge_PrePaymentDetail  with (nolock) where CustomerID = " + CustomerID + " and HouseID = " + HouseID + " and ChargeItemID = " + ChargeItemID + " and OccurBalance < 0 and isnull(IsCanceled,0) = 0  and IsEnterAccount = 1 and isnull(IsDevelopers,0)=" + IsDevelopers + @"
select @Balance = isnull(sum(OccurBalance),0) from Wygl_Charge_PrePaymentDetail  with (nolock) where CustomerID = " + CustomerID + " and HouseID = " + HouseID + " and ChargeItemID = " + ChargeItemID + " and isnull(IsCanceled,0) = 0  and IsEnterAccount = 1 and isnull(IsDevelopers,0)=" + IsDevelopers + @"
";
            // The 300135 and 301006 branches select their ID without a negative-balance check;
            // only other subjects get that check below.
            if (SubjectCode.Equals("300135"))
            {
                strSql += "if (exists(select Balance from Wygl_Charge_PrePayment with (nolock)  where CustomerID = " + CustomerID + " and HouseID = " + HouseID + " and ChargeItemID = " + ChargeItemID + " and isnull(IsDevelopers,0)=" + IsDevelopers + @"))
	begin
		update 	Wygl_Charge_PrePayment set AddSum = isnull(@AddSum,0), SubtractSum = isnull(@SubtractSum,0), Balance = isnull(@Balance,0),FrozenHangSum=FrozenHangSum+ " + OccurBalance + @"  where CustomerID = " + CustomerID + " and HouseID = " + HouseID + " and ChargeItemID = " + ChargeItemID + " and isnull(IsDevelopers,0)=" + IsDevelopers + @"
 if @@error <> 0 goto ERROR_HANDLER 
	end
else
	begin
		insert into Wygl_Charge_PrePayment (CustomerID, HouseID, ChargeItemID, AddSum, SubtractSum, Balance, IsPublic,FrozenHangSum,IsDevelopers) values (" + CustomerID + ", " + HouseID + ", " + ChargeItemID + ", isnull(@AddSum,0), isnull(@SubtractSum,0), isnull(@Balance,0), " + IsPublic + "," + OccurBalance + "," + IsDevelopers + @")
 if @@error <> 0 goto ERROR_HANDLER 
	end
	Select @preBusinessID preBusinessID 
";
            }
            else if (SubjectCode.Equals("301006"))
            {
                strSql += "if (exists(select Balance from Wygl_Charge_PrePayment  with (nolock) where CustomerID = " + CustomerID + " and HouseID = " + HouseID + " and ChargeItemID = " + ChargeItemID + " and isnull(IsDevelopers,0)=" + IsDevelopers + @"))
	begin
		update 	Wygl_Charge_PrePayment set AddSum = isnull(@AddSum,0), SubtractSum = isnull(@SubtractSum,0), Balance = isnull(@Balance,0) where CustomerID = " + CustomerID + " and HouseID = " + HouseID + " and ChargeItemID = " + ChargeItemID + " and isnull(IsDevelopers,0)=" + IsDevelopers + @"
 if @@error <> 0 goto ERROR_HANDLER 
	end
else
	begin
		insert into Wygl_Charge_PrePayment (CustomerID, HouseID, ChargeItemID, AddSum, SubtractSum, Balance, IsPublic,IsDevelopers) values (" + CustomerID + ", " + HouseID + ", " + ChargeItemID + ", isnull(@AddSum,0), isnull(@SubtractSum,0), isnull(@Balance,0), " + IsPublic + "," + IsDevelopers + @")
 if @@error <> 0 goto ERROR_HANDLER 
	end
	Select @preBusinessID2 preBusinessID 
";

            }
            else
            {
                strSql += "if (exists(select Balance from Wygl_Charge_PrePayment  with (nolock) where CustomerID = " + CustomerID + " and HouseID = " + HouseID + " and ChargeItemID = " + ChargeItemID + " and isnull(IsDevelopers,0)=" + IsDevelopers + @"))
	begin
		update 	Wygl_Charge_PrePayment set AddSum = isnull(@AddSum,0), SubtractSum = isnull(@SubtractSum,0), Balance = isnull(@Balance,0) where CustomerID = " + CustomerID + " and HouseID = " + HouseID + " and ChargeItemID = " + ChargeItemID + " and isnull(IsDevelopers,0)=" + IsDevelopers + @"
 if @@error <> 0 goto ERROR_HANDLER 
	end
else
	begin
		insert into Wygl_Charge_PrePayment (CustomerID, HouseID, ChargeItemID, AddSum, SubtractSum, Balance, IsPublic,IsDevelopers) values (" + CustomerID + ", " + HouseID + ", " + ChargeItemID + ", isnull(@AddSum,0), isnull(@SubtractSum,0), isnull(@Balance,0), " + IsPublic + "," + IsDevelopers + @")
 if @@error <> 0 goto ERROR_HANDLER 
	end
";
                string infoUpd = strSql;
                // The check runs only for subjects other than 300135 and 301006. When the amount
                // is negative and the account row with IsDevelopers 0 now has a negative Balance,
                // the batch rolls back, selects -1 as preBusinessID and returns; otherwise it
                // selects @preBusinessID. The amount is written as a number, for example if
                // (-50.00<0).
                strSql = infoUpd + " if (" + OccurBalance + @"<0) and exists(select 1 from Wygl_Charge_PrePayment with(nolock) where isnull(IsDevelopers,0)=0 and CustomerID = " + CustomerID + " and HouseID = " + HouseID + " and ChargeItemID = " + ChargeItemID + " and Balance<0 )" + @"
	begin
 ROLLBACK TRANSACTION 
 select -1  as preBusinessID 
 return 
	end
	Select @preBusinessID preBusinessID 
";
            }
            sqlOut = sqlOut + strSql;
            // The bank lookup in sqlOut always comes before the ledger SQL, because the insert
            // reads @PayBankName and @PayBankNo.
            if (IsPrefix)
            {
                return strPrefix + sqlOut;
            }
            else
            {
                return sqlOut;
            }
        }



        public string GetPrePaymentSql(string CustomerID, string HouseID, string ChargeItemID, string SubjectCode, string SquareTypeID, decimal OccurBalance, string IsPublic, string UserID, bool IsPrefix, string BillType, string BillNum, string DepositDetailID, string Remark, string OperatorDate, string BillCode, string CalcStartDate, string CalcEndDate, string PayBankNo = "", string CnapsCode = "", string PayBankName = "", string AccountName = "", long FileID = 0L)
        {
            // This forwards to the full overload with empty PayBankValueID and CW_Code,
            // IsDevelopers 0, and zero ChargePosID and ContractID.
            return GetPrePaymentSql(CustomerID, HouseID, ChargeItemID, SubjectCode, SquareTypeID, OccurBalance, IsPublic, UserID, IsPrefix, BillType, BillNum, DepositDetailID, Remark, OperatorDate, BillCode, string.Empty, string.Empty, 0, CalcStartDate, CalcEndDate, 0, 0, PayBankNo, CnapsCode, PayBankName, AccountName, FileID);
        }

        public string GetPrePaymentSql(string CustomerID, string HouseID, string ChargeItemID, string SubjectCode, string SquareTypeID, decimal OccurBalance, string IsPublic, string UserID, bool IsPrefix, string BillType, string BillNum, string DepositDetailID, string Remark, string OperatorDate, string BillCode, string PayBankValueID, string CW_Code, int IsDevelopers, string CalcStartDate, string CalcEndDate, long ChargePosID = 0, long ContractID = 0, string PayBankNo = "", string CnapsCode = "", string PayBankName = "", string AccountName = "", long FileID = 0L, string AccountCustomer = "", string AccountTime = "")
        {
            // HouseID is escaped but still written unquoted, so it must be numeric text.
            // CustomerID, ChargeItemID, IsPublic, UserID, PayBankValueID and DepositDetailID pass
            // through unchanged.
            HouseID = SqlText(HouseID);
            SubjectCode = SqlText(SubjectCode);
            SquareTypeID = SqlText(SquareTypeID);
            BillType = SqlText(BillType);
            BillNum = SqlText(BillNum);
            Remark = SqlText(Remark);
            OperatorDate = SqlText(OperatorDate);
            BillCode = SqlText(BillCode);
            CW_Code = SqlText(CW_Code);
            CalcStartDate = SqlText(CalcStartDate);
            CalcEndDate = SqlText(CalcEndDate);
            PayBankNo = SqlText(PayBankNo);
            CnapsCode = SqlText(CnapsCode);
            PayBankName = SqlText(PayBankName);
            AccountName = SqlText(AccountName);
            AccountCustomer = SqlText(AccountCustomer);
            AccountTime = SqlText(AccountTime);
            if (SubjectCode.Equals("301002") || SubjectCode.Equals("301005") || SubjectCode.Equals("301007"))
                OccurBalance = OccurBalance * -1;

            // @PayBankName and @PayBankNo are declared here, so this output cannot follow
            // GetPrefix in one batch, which declares them too.
            string sqlOut = "DECLARE @PayBankName VARCHAR(1000),@PayBankNo VARCHAR(1000) \r\n";

            if (!string.IsNullOrEmpty(PayBankValueID))
            {
                // PayBankValueID is written unquoted as an ID comparison, so it must be numeric
                // text.
                sqlOut += "SELECT @PayBankName=ParamValueName,@PayBankNo=ParamText FROM dbo.System_ParamValue  with (nolock) WHERE ID=" + PayBankValueID + " \r\n";
            }

            // The caller's PayBankName and PayBankNo are applied when the value read for 30353005
            // converts to 1. Because this SET comes after the lookup, it overwrites any looked-up
            // bank values, including with empty strings.
            int isUsedNewPyCode = PublicFuction.CNullToInt(new SystemParamValue().getParamValue("30353005", "1"));

            if (isUsedNewPyCode == 1)
            {
                sqlOut += " SET @PayBankName='" + PayBankName + "'  SET @PayBankNo='" + PayBankNo + "' \r\n";
            }

            // This declares the batch variables, including the F_GetTaxAmount results. The main
            // SQL first resolves the house's finance code (CW_Code2 and CompanyCode2 when CW_Code
            // is 2, otherwise CW_Code with an empty company code) and only then begins the
            // transaction, which the caller's tail must commit.
            string strPrefix = @"declare @BeforeBalance decimal(14,2)
declare @AddSum decimal(14,2)
declare @SubtractSum decimal(14,2)
declare @Balance decimal(14,2)
declare @preBusinessID bigint 
declare @DailyClosingHour int --日结时间 
declare @DailyClosingDay varchar(10) --日结日期 
DECLARE @TaxRate DECIMAL(18,2)		--税率 
DECLARE @TaxAmount DECIMAL(18,4)	    --税额 
DECLARE @NotTaxAmount DECIMAL(18,4)	--不含税金额 
";

            // The daily closing day here is derived from OperatorDate, not the server clock. With
            // a closing hour of 18, an OperatorDate at 19:30 books to the next day and one at
            // 17:59 to the same day. A missing or out-of-range hour becomes 24, which keeps every
            // time on its own day.
            string DeductiveAdd;
            if (SubjectCode.Equals("300135"))
                DeductiveAdd = "0";
            else
                DeductiveAdd = "1";

            // An empty OperatorDate becomes the current time with seconds, so the hour test and
            // the inserted OperatorDate both get a full timestamp.
            if (OperatorDate == "")
            {
                OperatorDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            }

            // Empty calculation dates pass through CONVERT(DATETIME,'') in the insert, which
            // yields the base datetime instead of null. The generated SQL therefore follows the
            // insert with updates that set those columns to null.
            CalcStartDate = PublicFuction.CNullToStr(CalcStartDate);
            CalcEndDate = PublicFuction.CNullToStr(CalcEndDate);

            //插入预收款流水
            string strSql = @" DECLARE @CW_CompanyCode VARCHAR(1000)  SELECT @CW_CompanyCode=''  DECLARE @CW_CodeName VARCHAR(1000)  SELECT @CW_CodeName=''  if('" + CW_Code + @"'='2')  begin  select @CW_CodeName=CW_Code2,@CW_CompanyCode=CompanyCode2  from CRM_HouseInfo with (nolock) where ID = " + HouseID + @" end  else  begin  select @CW_CodeName=CW_Code  from CRM_HouseInfo with (nolock) where ID = " + HouseID + @" end  begin transaction 
select @DailyClosingHour = ParamValue from System_ParamValue with (nolock)  where ParamTypeID='10000000' and paramValueID = '91' 
if (@DailyClosingHour = 0 or @DailyClosingHour is null or @DailyClosingHour > 24 or @DailyClosingHour < 0) 
begin 
     set @DailyClosingHour = 24 
end 
if(convert(int,convert(varchar(2),convert(datetime,'" + OperatorDate + @"'),114)) < @DailyClosingHour) 
begin 
     set @DailyClosingDay = convert(varchar(10),'" + OperatorDate + @"',120) 
end 
else 
begin 
     set @DailyClosingDay = convert(varchar(10),dateadd(d,1,convert(datetime,'" + OperatorDate + @"')),120) 
end 
select @BeforeBalance = Balance + FrozenHangSum from Wygl_Charge_PrePayment with (nolock)  where CustomerID = " + CustomerID + " and HouseID = " + HouseID + " and ChargeItemID = " + ChargeItemID + " and isnull(IsDevelopers,0)=" + IsDevelopers + @" 
--插入
SELECT @TaxRate=TaxRate,@TaxAmount=TaxAmount,@NotTaxAmount=NotTaxAmount FROM F_GetTaxAmount(" + ChargeItemID + "," + OccurBalance + ",'" + BillType + "','" + BillCode + "','" + BillNum + "','" + HouseID + @"')
insert into Wygl_Charge_PrePaymentDetail (CustomerID, HouseID, ChargeItemID, SubjectCode, SquareTypeID,OperatorDate, BeforeBalance, OccurBalance, AfterBalance, UserID, BillType, BillNum,IsEnterAccount,DailyClosingDay,DepositDetailID,Remark,BillCode,TaxRate,TaxAmount,NotTaxAmount,PayBankName,PayBankNO,CW_Code,CW_CompanyCode,IsDevelopers,CalcStartDate, CalcEndDate,ChargePosID,ContractID,CnapsCode,AccountName,FileID,AccountCustomer,AccountTime)
values (" + CustomerID + ", " + HouseID + ", " + ChargeItemID + ", '" + SubjectCode + "', '" + SquareTypeID + @"','" + OperatorDate + "', isnull(@BeforeBalance,0), " + OccurBalance + ", isnull(@BeforeBalance,0)+" + OccurBalance + ", " + UserID + ", '" + BillType + "', '" + BillNum + "'," + DeductiveAdd + ",@DailyClosingDay," + DepositDetailID + @",'" + Remark + @"','" + BillCode + @"',@TaxRate,@TaxAmount,@NotTaxAmount,@PayBankName,@PayBankNo,@CW_CodeName,@CW_CompanyCode," + IsDevelopers + "\r\n " + @" ,CONVERT(DATETIME,'" + CalcStartDate + @"'),CONVERT(DATETIME,'" + CalcEndDate + @"')," + ChargePosID + "," + ContractID + ",'" + CnapsCode + "','" + AccountName + "'," + FileID + ",'" + AccountCustomer + "','" + AccountTime + @"')
if @@error <> 0 goto ERROR_HANDLER 
 Select @preBusinessID = SCOPE_IDENTITY() 
if('" + CalcStartDate + @"'='')  
begin 
     update Wygl_Charge_PrePaymentDetail set CalcStartDate=null where ID= @preBusinessID 
end 
if('" + CalcEndDate + @"'='')  
begin 
     update Wygl_Charge_PrePaymentDetail set CalcEndDate=null where ID= @preBusinessID 
end 
--更新
select @AddSum = isnull(sum(OccurBalance),0) from Wygl_Charge_PrePaymentDetail with (nolock)  where CustomerID = " + CustomerID + " and HouseID = " + HouseID + " and ChargeItemID = " + ChargeItemID + " and OccurBalance > 0 and isnull(IsCanceled,0) = 0 and IsEnterAccount = 1 and isnull(IsDevelopers,0)=" + IsDevelopers + @"
select @SubtractSum = isnull(sum(OccurBalance),0) from Wygl_Charge_PrePaymentDetail with (nolock)  where CustomerID = " + CustomerID + " and HouseID = " + HouseID + " and ChargeItemID = " + ChargeItemID + " and OccurBalance < 0 and isnull(IsCanceled,0) = 0  and IsEnterAccount = 1 and isnull(IsDevelopers,0)=" + IsDevelopers + @"
select @Balance = isnull(sum(OccurBalance),0) from Wygl_Charge_PrePaymentDetail with (nolock)  where CustomerID = " + CustomerID + " and HouseID = " + HouseID + " and ChargeItemID = " + ChargeItemID + " and isnull(IsCanceled,0) = 0  and IsEnterAccount = 1  and isnull(IsDevelopers,0)=" + IsDevelopers + @"
";

            string infoUpd;
            // There is no separate 301006 branch here, so every subject stores its ID in
            // @preBusinessID, and both branches end with the negative-balance check.
            if (SubjectCode.Equals("300135"))
            {
                strSql += "if (exists(select Balance from Wygl_Charge_PrePayment  with (nolock) where CustomerID = " + CustomerID + " and HouseID = " + HouseID + " and ChargeItemID = " + ChargeItemID + "  and isnull(IsDevelopers,0)=" + IsDevelopers + @"))
	begin
		update 	Wygl_Charge_PrePayment set AddSum = isnull(@AddSum,0), SubtractSum = isnull(@SubtractSum,0), Balance = isnull(@Balance,0),FrozenHangSum=FrozenHangSum+ " + OccurBalance + @"  where CustomerID = " + CustomerID + " and HouseID = " + HouseID + " and ChargeItemID = " + ChargeItemID + @"  and isnull(IsDevelopers,0)=" + IsDevelopers + @"
if @@error <> 0 goto ERROR_HANDLER 
	end
else
	begin
		insert into Wygl_Charge_PrePayment (CustomerID, HouseID, ChargeItemID, AddSum, SubtractSum, Balance, IsPublic,FrozenHangSum,IsDevelopers) values (" + CustomerID + ", " + HouseID + ", " + ChargeItemID + ", isnull(@AddSum,0), isnull(@SubtractSum,0), isnull(@Balance,0), " + IsPublic + "," + OccurBalance + "," + IsDevelopers + @")
if @@error <> 0 goto ERROR_HANDLER 
	end
";

                infoUpd = strSql;
                // After the rollback, Charge_Calc_ChargeDepositCancel runs for DepositDetailID
                // with BillFlag 1, outside the rolled-back transaction, and then -1 is selected.
                // The save methods pass DepositDetailID 0, so the procedure then receives RowID 0.
                strSql = infoUpd + " if (" + OccurBalance + @"<0) and exists(select 1 from Wygl_Charge_PrePayment with(nolock) where isnull(IsDevelopers,0)=0 and CustomerID = " + CustomerID + " and HouseID = " + HouseID + " and ChargeItemID = " + ChargeItemID + " and Balance<0 )" + @"
	begin
 ROLLBACK TRANSACTION 
   exec Charge_Calc_ChargeDepositCancel  @RowID=" + DepositDetailID + @",@BillFlag=1,@UserID=" + UserID + @" select -1  as preBusinessID 
 return 
	end
	Select @preBusinessID preBusinessID 
";

            }
            else
            {
                strSql += "if (exists(select Balance from Wygl_Charge_PrePayment  with (nolock) where CustomerID = " + CustomerID + " and HouseID = " + HouseID + " and ChargeItemID = " + ChargeItemID + " and isnull(IsDevelopers,0)=" + IsDevelopers + @"))
	begin
		update 	Wygl_Charge_PrePayment set AddSum = isnull(@AddSum,0), SubtractSum = isnull(@SubtractSum,0), Balance = isnull(@Balance,0) where CustomerID = " + CustomerID + " and HouseID = " + HouseID + " and ChargeItemID = " + ChargeItemID + @" and isnull(IsDevelopers,0)=" + IsDevelopers + @"
if @@error <> 0 goto ERROR_HANDLER 
	end
else
	begin
		insert into Wygl_Charge_PrePayment (CustomerID, HouseID, ChargeItemID, AddSum, SubtractSum, Balance, IsPublic,IsDevelopers) values (" + CustomerID + ", " + HouseID + ", " + ChargeItemID + ", isnull(@AddSum,0), isnull(@SubtractSum,0), isnull(@Balance,0), " + IsPublic + "," + IsDevelopers + @")
if @@error <> 0 goto ERROR_HANDLER 
	end
";
                infoUpd = strSql;
                // This is the same negative-balance branch as for 300135, including the deposit
                // cancel call. It is checked against the account row with IsDevelopers 0.
                strSql = infoUpd + " if (" + OccurBalance + @"<0) and exists(select 1 from Wygl_Charge_PrePayment with(nolock) where isnull(IsDevelopers,0)=0 and CustomerID = " + CustomerID + " and HouseID = " + HouseID + " and ChargeItemID = " + ChargeItemID + " and Balance<0 )" + @"
	begin
 ROLLBACK TRANSACTION 
   exec Charge_Calc_ChargeDepositCancel  @RowID=" + DepositDetailID + @",@BillFlag=1,@UserID=" + UserID + @" select -1  as preBusinessID 
 return 
	end
	Select @preBusinessID preBusinessID 
";

            }

            // The bank declarations and lookup come first, so the insert below can read
            // @PayBankName and @PayBankNo.
            sqlOut = sqlOut + strSql;

            if (IsPrefix)
            {
                return strPrefix + sqlOut;
            }
            else
            {
                return sqlOut;
            }
        }

        public string GetPrePaymentSql(string CustomerID, string HouseID, string ChargeItemID, string SubjectCode, string SquareTypeID, decimal OccurBalance, string IsPublic, string UserID, bool IsPrefix, string BillType, string BillNum, string DepositDetailID, string Remark, string OperatorDate, string BillCode, string PayBankValueID, string calcStartDate, string calcEndDate, string CW_Code, int IsDevelopers, long ChargePosID = 0, long ContractID = 0, string CnapsCode = "", string PayBankName = "", string PayBankNo = "", string AccountName = "", long FileID = 0, string AccountCustomer = "", string AccountTime = "")
        {
            // The batch is the same as in the previous overload, except that calculation dates are
            // inserted as quoted text, the insert column order differs, and the negative-balance
            // branch does not call Charge_Calc_ChargeDepositCancel.
            HouseID = SqlText(HouseID);
            SubjectCode = SqlText(SubjectCode);
            SquareTypeID = SqlText(SquareTypeID);
            BillType = SqlText(BillType);
            BillNum = SqlText(BillNum);
            Remark = SqlText(Remark);
            OperatorDate = SqlText(OperatorDate);
            BillCode = SqlText(BillCode);
            calcStartDate = SqlText(calcStartDate);
            calcEndDate = SqlText(calcEndDate);
            CW_Code = SqlText(CW_Code);
            CnapsCode = SqlText(CnapsCode);
            PayBankName = SqlText(PayBankName);
            PayBankNo = SqlText(PayBankNo);
            AccountName = SqlText(AccountName);
            AccountCustomer = SqlText(AccountCustomer);
            AccountTime = SqlText(AccountTime);
            if (SubjectCode.Equals("301002") || SubjectCode.Equals("301005") || SubjectCode.Equals("301007"))
                OccurBalance = OccurBalance * -1;

            // The dates were already escaped above, so CNullToStr only normalises them before they
            // are quoted in the insert and compared with '' afterwards.
            calcStartDate = PublicFuction.CNullToStr(calcStartDate);
            calcEndDate = PublicFuction.CNullToStr(calcEndDate);

            // This declares the two bank variables itself, so this output also cannot share a
            // batch with GetPrefix.
            string sqlOut = "DECLARE @PayBankName VARCHAR(1000),@PayBankNo VARCHAR(1000) \r\n";

            if (!string.IsNullOrEmpty(PayBankValueID))
            {
                sqlOut += "SELECT @PayBankName=ParamValueName,@PayBankNo=ParamText FROM dbo.System_ParamValue with(nolock)  WHERE ID=" + PayBankValueID + " \r\n";
            }

            // If the value read for 30353005 converts to 1, the caller's PayBankName and PayBankNo
            // override any values looked up from PayBankValueID, since this SET runs afterwards.
            int isUsedNewPyCode = PublicFuction.CNullToInt(new SystemParamValue().getParamValue("30353005", "1"));

            if (isUsedNewPyCode == 1)
            {
                sqlOut += " SET @PayBankName='" + PayBankName + "'  SET @PayBankNo='" + PayBankNo + "' \r\n";
            }

            string strPrefix = @"declare @BeforeBalance decimal(14,2)
declare @AddSum decimal(14,2)
declare @SubtractSum decimal(14,2)
declare @Balance decimal(14,2)
declare @preBusinessID bigint 
declare @DailyClosingHour int --日结时间 
declare @DailyClosingDay varchar(10) --日结日期 
DECLARE @TaxRate DECIMAL(18,2)		--税率 
DECLARE @TaxAmount DECIMAL(18,4)	    --税额 
DECLARE @NotTaxAmount DECIMAL(18,4)	--不含税金额 
";

            string DeductiveAdd;
            if (SubjectCode.Equals("300135"))
                DeductiveAdd = "0";
            else
                DeductiveAdd = "1";

            // An empty OperatorDate becomes the current time, so the daily-closing test, which
            // converts this text to datetime, always has a value.
            if (OperatorDate == "")
            {
                OperatorDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            }

            //插入预收款流水
            string strSql = @" DECLARE @CW_CompanyCode VARCHAR(1000)  SELECT @CW_CompanyCode=''  DECLARE @CW_CodeName VARCHAR(1000)  SELECT @CW_CodeName=''  if('" + CW_Code + @"'='2')  begin  select @CW_CodeName=CW_Code2,@CW_CompanyCode=CompanyCode2  from CRM_HouseInfo with (nolock) where ID = " + HouseID + @" end  else  begin  select @CW_CodeName=CW_Code  from CRM_HouseInfo with (nolock) where ID = " + HouseID + @" end  begin transaction 
select @DailyClosingHour = ParamValue from System_ParamValue with(nolock)  where ParamTypeID='10000000' and paramValueID = '91' 
if (@DailyClosingHour = 0 or @DailyClosingHour is null or @DailyClosingHour > 24 or @DailyClosingHour < 0) 
begin 
     set @DailyClosingHour = 24 
end 
if(convert(int,convert(varchar(2),convert(datetime,'" + OperatorDate + @"'),114)) < @DailyClosingHour) 
begin 
     set @DailyClosingDay = convert(varchar(10),'" + OperatorDate + @"',120) 
end 
else 
begin 
     set @DailyClosingDay = convert(varchar(10),dateadd(d,1,convert(datetime,'" + OperatorDate + @"')),120) 
end 
select @BeforeBalance = Balance + FrozenHangSum from Wygl_Charge_PrePayment with(nolock)  where CustomerID = " + CustomerID + " and HouseID = " + HouseID + " and ChargeItemID = " + ChargeItemID + " and isnull(IsDevelopers,0)=" + IsDevelopers + @" 
--插入
SELECT @TaxRate=TaxRate,@TaxAmount=TaxAmount,@NotTaxAmount=NotTaxAmount FROM F_GetTaxAmount(" + ChargeItemID + "," + OccurBalance + ",'" + BillType + "','" + BillCode + "','" + BillNum + "','" + HouseID + @"')
insert into Wygl_Charge_PrePaymentDetail (CustomerID, HouseID, ChargeItemID, SubjectCode, SquareTypeID,OperatorDate, BeforeBalance, OccurBalance, AfterBalance, UserID, BillType, BillNum,IsEnterAccount,DailyClosingDay,DepositDetailID,Remark,BillCode,TaxRate,TaxAmount,NotTaxAmount,PayBankName,PayBankNO,CalcStartDate,CalcEndDate,CW_Code,CW_CompanyCode,IsDevelopers,ChargePosID,ContractID,AccountName,CnapsCode,FileID,AccountCustomer,AccountTime)
values (" + CustomerID + ", " + HouseID + ", " + ChargeItemID + ", '" + SubjectCode + "', '" + SquareTypeID + @"','" + OperatorDate + "', isnull(@BeforeBalance,0), " + OccurBalance + ", isnull(@BeforeBalance,0)+" + OccurBalance + ", " + UserID + ", '" + BillType + "', '" + BillNum + "'," + DeductiveAdd + ",@DailyClosingDay," + DepositDetailID + @",'" + Remark + @"','" + BillCode + @"',@TaxRate,@TaxAmount,@NotTaxAmount,@PayBankName,@PayBankNo,'" + calcStartDate + @"','" + calcEndDate + @"',@CW_CodeName,@CW_CompanyCode," + IsDevelopers + @"," + ChargePosID + @"," + ContractID + @",'" + AccountName + @"','" + CnapsCode + @"'," + FileID + @",'" + AccountCustomer + @"','" + AccountTime + @"')
if @@error <> 0 goto ERROR_HANDLER 
 Select @preBusinessID = SCOPE_IDENTITY() 
if('" + calcStartDate + @"'='')  
begin 
     update Wygl_Charge_PrePaymentDetail set CalcStartDate=null where ID= @preBusinessID 
end 
if('" + calcEndDate + @"'='')  
begin 
     update Wygl_Charge_PrePaymentDetail set CalcEndDate=null where ID= @preBusinessID 
end 
--更新
select @AddSum = isnull(sum(OccurBalance),0) from Wygl_Charge_PrePaymentDetail with(nolock)  where CustomerID = " + CustomerID + " and HouseID = " + HouseID + " and ChargeItemID = " + ChargeItemID + " and OccurBalance > 0 and isnull(IsCanceled,0) = 0 and IsEnterAccount = 1 and isnull(IsDevelopers,0)=" + IsDevelopers + @"
select @SubtractSum = isnull(sum(OccurBalance),0) from Wygl_Charge_PrePaymentDetail with(nolock)  where CustomerID = " + CustomerID + " and HouseID = " + HouseID + " and ChargeItemID = " + ChargeItemID + " and OccurBalance < 0 and isnull(IsCanceled,0) = 0  and IsEnterAccount = 1 and isnull(IsDevelopers,0)=" + IsDevelopers + @"
select @Balance = isnull(sum(OccurBalance),0) from Wygl_Charge_PrePaymentDetail with(nolock)  where CustomerID = " + CustomerID + " and HouseID = " + HouseID + " and ChargeItemID = " + ChargeItemID + " and isnull(IsCanceled,0) = 0  and IsEnterAccount = 1 and isnull(IsDevelopers,0)=" + IsDevelopers + @"
";

            string infoUpd;
            // Only 300135 also raises FrozenHangSum. Both branches end with the negative-balance
            // check, which selects -1 after a rollback.
            if (SubjectCode.Equals("300135"))
            {
                strSql += "if (exists(select Balance from Wygl_Charge_PrePayment  with (nolock) where CustomerID = " + CustomerID + " and HouseID = " + HouseID + " and ChargeItemID = " + ChargeItemID + " and isnull(IsDevelopers,0)=" + IsDevelopers + @"))
	begin
		update 	Wygl_Charge_PrePayment set AddSum = isnull(@AddSum,0), SubtractSum = isnull(@SubtractSum,0), Balance = isnull(@Balance,0),FrozenHangSum=FrozenHangSum+ " + OccurBalance + @"  where CustomerID = " + CustomerID + " and HouseID = " + HouseID + " and ChargeItemID = " + ChargeItemID + @"  and isnull(IsDevelopers,0)=" + IsDevelopers + @"
if @@error <> 0 goto ERROR_HANDLER 
	end
else
	begin
		insert into Wygl_Charge_PrePayment (CustomerID, HouseID, ChargeItemID, AddSum, SubtractSum, Balance, IsPublic,FrozenHangSum,IsDevelopers) values (" + CustomerID + ", " + HouseID + ", " + ChargeItemID + ", isnull(@AddSum,0), isnull(@SubtractSum,0), isnull(@Balance,0), " + IsPublic + "," + OccurBalance + "," + IsDevelopers + @")
if @@error <> 0 goto ERROR_HANDLER 
	end
";

                infoUpd = strSql;
                strSql = infoUpd + " if (" + OccurBalance + @"<0) and exists(select 1 from Wygl_Charge_PrePayment with(nolock) where isnull(IsDevelopers,0)=0 and CustomerID = " + CustomerID + " and HouseID = " + HouseID + " and ChargeItemID = " + ChargeItemID + " and Balance<0 )" + @"
	begin
 ROLLBACK TRANSACTION 
 select -1  as preBusinessID 
 return 
	end
	Select @preBusinessID preBusinessID 
";

            }
            else
            {
                strSql += "if (exists(select Balance from Wygl_Charge_PrePayment  with (nolock) where CustomerID = " + CustomerID + " and HouseID = " + HouseID + " and ChargeItemID = " + ChargeItemID + " and isnull(IsDevelopers,0)=" + IsDevelopers + @"))
	begin
		update 	Wygl_Charge_PrePayment set AddSum = isnull(@AddSum,0), SubtractSum = isnull(@SubtractSum,0), Balance = isnull(@Balance,0) where CustomerID = " + CustomerID + " and HouseID = " + HouseID + " and ChargeItemID = " + ChargeItemID + @"  and isnull(IsDevelopers,0)=" + IsDevelopers + @"
 if @@error <> 0 goto ERROR_HANDLER 
	end
else
	begin
		insert into Wygl_Charge_PrePayment (CustomerID, HouseID, ChargeItemID, AddSum, SubtractSum, Balance, IsPublic,IsDevelopers) values (" + CustomerID + ", " + HouseID + ", " + ChargeItemID + ", isnull(@AddSum,0), isnull(@SubtractSum,0), isnull(@Balance,0), " + IsPublic + "," + IsDevelopers + @")
if @@error <> 0 goto ERROR_HANDLER 
	end
";
                infoUpd = strSql;
                // When the amount is negative and the IsDevelopers 0 account now shows a negative
                // Balance, everything is rolled back and -1 is selected. Otherwise the new ledger
                // row ID is selected.
                strSql = infoUpd + " if (" + OccurBalance + @"<0) and exists(select 1 from Wygl_Charge_PrePayment with(nolock) where isnull(IsDevelopers,0)=0 and CustomerID = " + CustomerID + " and HouseID = " + HouseID + " and ChargeItemID = " + ChargeItemID + " and Balance<0 )" + @"
	begin
 ROLLBACK TRANSACTION 
 select -1  as preBusinessID 
 return 
	end
	Select @preBusinessID preBusinessID 
";

            }
            // The bank lookup is placed ahead of the ledger SQL because the insert reads the bank
            // variables.
            sqlOut = sqlOut + strSql;

            if (IsPrefix)
            {
                return strPrefix + sqlOut;
            }
            else
            {
                return sqlOut;
            }

        }

        /// <summary>  
        /// 根据GUID获取16位的唯一字符串  
        /// </summary>  
        /// <returns></returns>  
        private string GuidTo16String()
        {
            // The loop multiplies (byte + 1) over the 16 bytes of a new GUID into a long, each
            // factor from 1 to 256. In the default unchecked context the product wraps instead of
            // throwing.
            long i = 1;
            foreach (byte b in Guid.NewGuid().ToByteArray())

                i *= ((int)b + 1);

            // Subtracting DateTime.Now.Ticks and formatting with {0:x} gives lowercase hex of up
            // to 16 digits. A negative difference prints as its 16-digit two's-complement form.
            return string.Format("{0:x}", i - DateTime.Now.Ticks);

        }

        /// <summary>
        /// 将文本转为T-SQL字符串常量内容(单引号成对转义)
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string SqlText(string value)
        {
            // Each single quote is doubled so the text can sit inside a T-SQL '...' literal; for
            // example, it's becomes it''s. Null is returned as null, which string concatenation
            // then renders as nothing.
            return value == null ? null : value.Replace("'", "''");
        }
        /// <summary>
        /// 检查是否是房产客户
        /// </summary>
        /// <param name="CustomerID"></param>
        /// <param name="HouseID"></param>
        /// <returns></returns>
        public int CheckCustomer(string CustomerID, string HouseID)
        {
            // The method returns 1 when the customer is a current owner of the house
            // (TenementStatus 1). Failing that, it returns 1 when the customer has a RentMaster
            // row with IsCeased 1 for the house, and 0 otherwise.
            int flag = 0;
            DataTable dt = new DataTable();
            string sqlCheck = "select 1 from Wygl_Tenement_Sales  with (nolock) where CustomerID = @CustomerID and  HouseID=@HouseID and TenementStatus=1";
            ParameterList theParams = new ParameterList();
            theParams.addParameter("@CustomerID", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(CustomerID));
            theParams.addParameter("@HouseID", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(HouseID));
            ReturnCode rcCheck = DataSource.Query(sqlCheck, theParams, dt);
            // Only the row count decides the result, and the return codes are not read. The tenant
            // query runs only when no owner row was found.
            if (dt.Rows.Count > 0)
            {
                flag = 1;
            }
            else
            {
                // A fresh table and parameter list are needed because the first query filled dt
                // and used its own list.
                dt = new DataTable();
                sqlCheck = "select 1 from Wygl_Tenement_RentMaster  with (nolock) where RentCustomerID = @CustomerID and  HouseID=@HouseID and IsCeased=1";
                theParams = new ParameterList();
                theParams.addParameter("@CustomerID", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(CustomerID));
                theParams.addParameter("@HouseID", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(HouseID));
                rcCheck = DataSource.Query(sqlCheck, theParams, dt);
                if (dt.Rows.Count > 0)
                {
                    flag = 1;
                }
            }

            return flag;
        }

        ///<summary>
        ///更新票据税率信息
        /// </summary >
        /// <param name="BillNum">Bill_BillUsed表BillNum</param>
        /// <param name="BillCode">Bill_BillUsed表BillCode</param>
        /// <returns> </returns >
        public void UpdatePreTaxInfo(string BillNum, string BillCode, string BillType)
        {
            try
            {
                ParameterList theParams = new ParameterList();
                // The three bill identifiers are passed as given to Charge_Bill_UpdatePreTaxInfo.
                theParams.addParameter("@BillNum", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(BillNum));
                theParams.addParameter("@BillCode", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(BillCode));
                theParams.addParameter("@BillType", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(BillType));
                // The return code is not read, and the empty catch swallows every exception, so a
                // failed tax update gives the caller no error.
                ReturnCode rccode = DataSource.RunProc("Charge_Bill_UpdatePreTaxInfo", theParams);
            }
            catch (Exception)
            {
            }
        }
    }
}
