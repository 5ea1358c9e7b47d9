/*
 * Reads and writes group customers, which are stored as a Wygl_Tenement_CustomerInfo row plus a
 * Wygl_Tenement_GroupInfo row keyed by the customer's identity ID. The readers join these tables
 * on the numeric ID and pass the table through DecryptPhone. Each writer builds one T-SQL batch as
 * a string and sends it in a single DataSource call. Text values go through QuoteSqlText and
 * numeric IDs through SqlNumber before they are spliced in. The insert batches create the customer
 * row first, take its identity with SCOPE_IDENTITY, copy that into CustomerID and then insert the
 * group row. Several batches read the current user from HttpContext.Current.Session["UserID"], so
 * they need a live web session.
 */
using System;
using System.Collections;
using System.Text;
using System.Data;
using COSystemLib;
using COSystemLib.Base;
using System.Data.SqlClient;
using System.Web;
using System.Linq;

namespace WyglClass.Tenement
{
    /// <summary>
    /// 客户来源-客户基本信息
    /// </summary>
    public partial class CustomerInfo
    {
        /// <summary>
        /// 查询单个客户信息包括个人更多信息
        /// </summary>
        /// <param name="CustomerID">客户ID</param>
        /// <returns>数据集</returns>
        public DataTable FindIndividualMoreInfo(string CustomerID)
        {
            try
            {
                // long.TryParse leaves ID at 0 when the text is not a whole number, so "abc" or
                // null queries a.ID=0 instead of throwing, and only a number ever reaches the SQL
                // text.
                long ID;
                long.TryParse(CustomerID, out ID);
                // Wygl_Tenement_IndividualInfo is joined on a.ID, but the two CRM tables are
                // joined on a.CustomerID. The insert batches below set CustomerID equal to ID, so
                // both keys give the same value for rows created there. The left joins keep the
                // customer row even when the other tables have no match.
                string SelectStr = "select a.ID,a.CustomerID,a.CustomerName,a.CustomerKind,a.CardNumber,a.LogName,a.LogPwd,a.NickName,a.RegisteTime,a.Summary,a.WhoInput,a.HouseID,a.DepartmentID,a.CustomerStatus,b.*,c.*,d.* from Wygl_Tenement_CustomerInfo a WITH(NOLOCK) \n left join Wygl_Tenement_IndividualInfo b WITH(NOLOCK) on a.ID = b.CustomerID \n left join CRM_CustomerInvestigate c WITH(NOLOCK) on a.CustomerID = c.CustomerID \n left join CRM_CustomerBusiness d WITH(NOLOCK) on a.CustomerID = d.CustomerID \n where a.ID=" + ID;
                DataTable DT = new DataTable();
                ReturnCode RC = DataSource.Query(SelectStr, null, DT);
                // A negative ReturnCode.Code is how DataSource reports a failed query; its Message
                // becomes the exception text.
                if (RC.Code < 0)
                {
                    throw new Exception(RC.Message);
                }
                // The returned table is the one produced by DecryptPhone, not DT directly.
                return DecryptPhone(DT);
            }
            catch (Exception Err)
            {
                // Rewrapping in a new Exception keeps only the message, so callers get a plain
                // Exception without the original type or stack trace.
                throw new Exception(Err.Message);
            }
        }

        /// <summary>
        /// 查询单个客户信息包括集团更多信息
        /// </summary>
        /// <param name="CustomerID">客户ID</param>
        /// <returns></returns>
        public DataTable FindGroupMoreInfo(string CustomerID)
        {
            try
            {
                long ID;
                long.TryParse(CustomerID, out ID);
                // Same query as FindIndividualMoreInfo except that b is Wygl_Tenement_GroupInfo,
                // so the b.* columns are the group details instead of the individual ones.
                string SelectStr = "select a.ID,a.CustomerID,a.CustomerName,a.CustomerKind,a.CardNumber,a.LogName,a.LogPwd,a.NickName,a.RegisteTime,a.Summary,a.WhoInput,a.HouseID,a.DepartmentID,a.CustomerStatus,b.*,c.*,d.* from Wygl_Tenement_CustomerInfo a WITH(NOLOCK) \n left join Wygl_Tenement_GroupInfo b WITH(NOLOCK) on a.ID = b.CustomerID \n left join CRM_CustomerInvestigate c WITH(NOLOCK) on a.CustomerID = c.CustomerID \n left join CRM_CustomerBusiness d WITH(NOLOCK) on a.CustomerID = d.CustomerID \n where a.ID=" + ID;
                DataTable DT = new DataTable();
                ReturnCode RC = DataSource.Query(SelectStr, null, DT);
                if (RC.Code < 0)
                {
                    throw new Exception(RC.Message);
                }
                return DecryptPhone(DT);
            }
            catch (Exception Err)
            {
                throw new Exception(Err.Message);
            }
        }

        /// <summary>
        /// 添加集团详情  
        /// </summary> 
        /// <param name="ht">创建Hashtable的变量名</param>  
        public long InsertGroup(Hashtable ht)
        {
            StringBuilder sqlinsert = new StringBuilder();
            // @ID will receive the new identity. @MaxCustomerID starts at 0 and is later set to
            // the same identity.
            sqlinsert.Append(@"declare @ID bigint,@MaxCustomerID varchar(36)  
select @MaxCustomerID = 0 
");
            // The Hashtable value is the name of the batch variable declared above, not data, so
            // FormatAdd places that name into the CustomerInfo insert.
            ht["CustomerID"] = "@MaxCustomerID";
            // Marks the row as kind 2, the same literal the AddGroup batches insert for group
            // customers.
            ht["CustomerKind"] = "2";
            // The caller's Hashtable is changed in place: after the call it holds CustomerKind "2"
            // and CustomerID "@ID".
            sqlinsert.AppendLine(@"Insert Into Wygl_Tenement_CustomerInfo" + FormatAdd(ht, Wygl_Tenement_CustomerInfoInsert));
            // SCOPE_IDENTITY returns the identity generated by the insert just above within this
            // batch, so @ID is the new row's ID.
            sqlinsert.AppendLine(@"Select @ID=SCOPE_IDENTITY()");
            // Copies the identity into CustomerID. If the insert produced ID 1045, CustomerID also
            // becomes 1045, which lets tables joined on either column find the row.
            sqlinsert.AppendLine(@" update Wygl_Tenement_CustomerInfo set CustomerID=@ID where ID=@ID	 ");
            sqlinsert.AppendLine(@" select @MaxCustomerID=@ID	 ");
            // The session user ID is concatenated straight into the SQL. If Session["UserID"] is
            // missing, ToString throws a NullReferenceException before anything is sent.
            sqlinsert.AppendLine(@" update Wygl_Tenement_CustomerInfo set UpdateUserID=" + HttpContext.Current.Session["UserID"].ToString() + " where ID=@ID ");
            // The group row must carry the parent's identity, so CustomerID is switched to the @ID
            // variable before the second FormatAdd call.
            ht["CustomerID"] = "@ID";
            sqlinsert.AppendLine(@" Insert Into Wygl_Tenement_GroupInfo" + FormatAdd(ht, Wygl_Tenement_GroupInfoInsert));
            // isnull turns a missing identity into -1, so the single value returned is either the
            // new ID or -1.
            sqlinsert.Append(@" Select isnull(@ID,-1) 
");
            DataTable DT = new DataTable();
            // The ReturnCode is not inspected here; the outcome is read only from the value the
            // batch selects at its end.
            DataSource.Query(sqlinsert.ToString(), null, DT);
            // First column of the first row, converted by CNullToInt64. If the batch returns no
            // rows, Rows[0] throws.
            return PublicFuction.CNullToInt64(DT.Rows[0][0]);
        }

        /// <summary>
        /// 添加集团详情
        /// </summary>
        /// <param name="CustomerName">集团名称</param>
        /// <param name="GroupKind">集团类型</param>
        /// <param name="RegisteFund">注册资金</param>
        /// <param name="OperationRange">经营范围</param>
        /// <param name="Synopsis">公司简介</param>
        /// <param name="ArtificialPerson">法定代表人</param>
        /// <param name="RegisteAddress">注册地址</param>
        /// <param name="Licence">营业执照</param>
        /// <param name="LinkMan">联系人名称</param>
        /// <param name="LinkPhone">联系人电话</param>
        /// <param name="LinkFax">联系人传真</param>
        /// <param name="PostCode">邮政编码</param>
        /// <param name="MailAddress">E-Mail地址</param>
        /// <param name="LogName">登录名</param>
        /// <param name="LogPwd">登录密码</param>
        /// <param name="NickName">昵称</param>
        /// <param name="CardNumber">证件号码</param>
        /// <param name="DepartmentID">所属部门</param>
        /// <param name="UserID">创建人</param>
        /// <param name="CustomerType">客户类型</param>
        /// <returns>成功返回集团ID</returns>
        public long AddGroup(string CustomerName, string GroupKind, decimal RegisteFund, string OperationRange, string Synopsis, string ArtificialPerson, string RegisteAddress, string Licence, string LinkMan, string LinkPhone, string LinkFax, string PostCode, string MailAddress, string LogName, string LogPwd, string NickName, string CardNumber, string DepartmentID, string UserID, string CustomerType)
        {
            DataTable DT = new DataTable();
            try
            {
                // QuoteSqlText doubles each single quote so the value can sit inside a '...'
                // literal; for example, Li's Co becomes Li''s Co. A null input stays null and
                // concatenates as an empty string, so the column gets ''.
                CustomerName = QuoteSqlText(CustomerName);
                GroupKind = QuoteSqlText(GroupKind);
                OperationRange = QuoteSqlText(OperationRange);
                Synopsis = QuoteSqlText(Synopsis);
                ArtificialPerson = QuoteSqlText(ArtificialPerson);
                RegisteAddress = QuoteSqlText(RegisteAddress);
                Licence = QuoteSqlText(Licence);
                LinkMan = QuoteSqlText(LinkMan);
                LinkPhone = QuoteSqlText(LinkPhone);
                LinkFax = QuoteSqlText(LinkFax);
                PostCode = QuoteSqlText(PostCode);
                MailAddress = QuoteSqlText(MailAddress);
                LogName = QuoteSqlText(LogName);
                LogPwd = QuoteSqlText(LogPwd);
                NickName = QuoteSqlText(NickName);
                CardNumber = QuoteSqlText(CardNumber);
                DepartmentID = QuoteSqlText(DepartmentID);
                // In this overload UserID is quoted as text; the longer overload converts it with
                // SqlNumber instead.
                UserID = QuoteSqlText(UserID);
                CustomerType = QuoteSqlText(CustomerType);
                // The batch opens a transaction and inserts the customer with kind 2, with UserID
                // used for both WhoInput and UpdateUserID. It then takes the identity, copies it
                // into CustomerID, inserts the group row keyed by @MaxID, selects @MaxID as MaxID
                // and commits. RegisteFund is a decimal and is written unquoted, so 500000.00
                // appears as a bare number.
                string SqlStr = "declare @MaxID bigint,@MaxCustomerID varchar(36),@CurrentError int \n begin transaction \n select @MaxCustomerID = 0 \n insert into Wygl_Tenement_CustomerInfo(CustomerID,CustomerName,CustomerKind,CardNumber,LogName,LogPwd,NickName,WhoInput,DepartmentID,CustomerType,UpdateUserID) \n values(@MaxCustomerID,'" + CustomerName + "',2,'" + CardNumber + "','" + LogName + "','" + LogPwd + "','" + NickName + "','" + UserID + "','" + DepartmentID + "','" + CustomerType + "','" + UserID + "') \n select @CurrentError = @@Error \n if @CurrentError<>0 \n begin \n  rollback transaction \n end \n select @MaxID= SCOPE_IDENTITY() \n update Wygl_Tenement_CustomerInfo set CustomerID=@MaxID where ID=@MaxID	 \n select @MaxCustomerID=@MaxID	 \n" +
                                  "insert into Wygl_Tenement_GroupInfo(CustomerID,GroupKind,RegisteFund,OperationRange,Synopsis,ArtificialPerson,RegisteAddress, \nLicence,LinkMan,LinkPhone,LinkFax,PostCode,MailAddress) \nvalues(@MaxID,'" + GroupKind + "'," + RegisteFund + ",'" + OperationRange + "','" + Synopsis + "','" + ArtificialPerson + "','" + RegisteAddress + "', \n'" + Licence + "','" + LinkMan + "','" + LinkPhone + "','" + LinkFax + "','" + PostCode + "','" + MailAddress + "') \n select @CurrentError = @@Error \n if @CurrentError<>0 \n begin \n  rollback transaction \n end \n select @MaxID as MaxID \n commit transaction \r\n";
                ReturnCode RC = DataSource.Query(SqlStr, null, DT);
                if (RC.Code < 0)
                {
                    throw new Exception(RC.Message);
                }
                // Reads the MaxID column that the batch selects just before its commit.
                return PublicFuction.CNullToInt64(DT.Rows[0]["MaxID"]);
            }
            catch (Exception Err)
            {
                throw new Exception(Err.Message);
            }
        }

        /// <summary>
        /// 添加集团详情
        /// </summary>
        /// <param name="CustomerName">集团名称</param>
        /// <param name="GroupKind">集团类型</param>
        /// <param name="RegisteFund">注册资金</param>
        /// <param name="OperationRange">经营范围</param>
        /// <param name="Synopsis">公司简介</param>
        /// <param name="ArtificialPerson">法定代表人</param>
        /// <param name="RegisteAddress">注册地址</param>
        /// <param name="Licence">营业执照</param>
        /// <param name="LinkMan">联系人名称</param>
        /// <param name="LinkPhone">联系人电话</param>
        /// <param name="LinkFax">联系人传真</param>
        /// <param name="PostCode">邮政编码</param>
        /// <param name="MailAddress">E-Mail地址</param>
        /// <param name="LogName">登录名</param>
        /// <param name="LogPwd">登录密码</param>
        /// <param name="NickName">昵称</param>
        /// <param name="CardNumber">证件号码</param>
        /// <param name="DepartmentID">所属部门</param>
        /// <param name="UserID">创建人</param>
        /// <param name="CustomerType">客户类型</param>
        /// <param name="LinkMobilePhone">联系人移动电话</param>
        /// <param name="LinkEmail">联系人EMail地址</param>
        /// <param name="UrgentLinkMan">紧急联系人名称</param>
        /// <param name="UrgentLinkPhone">紧急联系人电话</param>
        /// <param name="UrgentLinkMobilePhone">联系人移动电话</param>
        /// <param name="UrgentLinkEmail">联系人EMail地址</param>
        /// <param name="SomethingCareOf">业主类型</param>
        /// <param name="OwnershipType">产权类型</param>
        /// <param name="ReceiveDate">接房日期</param>
        /// <param name="TransferDate">过户日期</param>
        /// <param name="PropertyChargeStartDate">物业收费期限起始</param>
        /// <param name="PropertyChargeEndDate">物业收费期限截至</param>
        /// <param name="OwnerIcCard">业主IC卡号</param>
        /// <param name="fileID">客户附件</param>
        /// <param name="BCustomerType">业主类型</param>
        /// <param name="BSpecialIdentity">特殊身份</param>
        /// <returns>成功返回集团ID</returns>
        public long AddGroup(string CustomerName, string GroupKind, decimal RegisteFund, string OperationRange, string Synopsis, string ArtificialPerson, string RegisteAddress, string Licence, string LinkMan, string LinkPhone, string LinkFax, string PostCode, string MailAddress, string LogName, string LogPwd, string NickName, string CardNumber, string DepartmentID, string UserID, string CustomerType,
         string LinkMobilePhone, string LinkEmail, string UrgentLinkMan, string UrgentLinkPhone, string UrgentLinkMobilePhone, string SomethingCareOf, string OwnershipType,
         string UrgentLinkEmail, string ReceiveDate,
         string TransferDate, string PropertyChargeStartDate,
         string PropertyChargeEndDate, string OwnerIcCard, string fileID, string BCustomerType, string BSpecialIdentity, string BillTitle,
    string CustomerTaxCode, string CustomerBankAccount, string CustomerAddressPhone, decimal CustomerCredit)
        {
            // Forwards to the full overload with null for BankID, BankCardName, BankCode,
            // BankCardNumber, AgreementNo and CollectionNo, and "" for CW_Code and CW_Name. After
            // QuoteSqlText a null concatenates as an empty string, so all eight columns are
            // written as ''.
            return AddGroup(CustomerName, GroupKind, RegisteFund, OperationRange, Synopsis, ArtificialPerson, RegisteAddress, Licence, LinkMan, LinkPhone, LinkFax, PostCode, MailAddress, LogName, LogPwd, NickName, CardNumber, DepartmentID, UserID, CustomerType, LinkMobilePhone, LinkEmail, UrgentLinkMan, UrgentLinkPhone, UrgentLinkMobilePhone, SomethingCareOf, OwnershipType, UrgentLinkEmail, ReceiveDate, TransferDate, PropertyChargeStartDate, PropertyChargeEndDate, OwnerIcCard, fileID, BCustomerType, BSpecialIdentity, BillTitle,
    CustomerTaxCode, CustomerBankAccount, CustomerAddressPhone, CustomerCredit, null, null, null, null, null, null, "", "");
        }
        /// <summary>
        /// 添加集团详情
        /// </summary>
        /// <param name="CustomerName">集团名称</param>
        /// <param name="GroupKind">集团类型</param>
        /// <param name="RegisteFund">注册资金</param>
        /// <param name="OperationRange">经营范围</param>
        /// <param name="Synopsis">公司简介</param>
        /// <param name="ArtificialPerson">法定代表人</param>
        /// <param name="RegisteAddress">注册地址</param>
        /// <param name="Licence">营业执照</param>
        /// <param name="LinkMan">联系人名称</param>
        /// <param name="LinkPhone">联系人电话</param>
        /// <param name="LinkFax">联系人传真</param>
        /// <param name="PostCode">邮政编码</param>
        /// <param name="MailAddress">E-Mail地址</param>
        /// <param name="LogName">登录名</param>
        /// <param name="LogPwd">登录密码</param>
        /// <param name="NickName">昵称</param>
        /// <param name="CardNumber">证件号码</param>
        /// <param name="DepartmentID">所属部门</param>
        /// <param name="UserID">创建人</param>
        /// <param name="CustomerType">客户类型</param>
        /// <param name="LinkMobilePhone">联系人移动电话</param>
        /// <param name="LinkEmail">联系人EMail地址</param>
        /// <param name="UrgentLinkMan">紧急联系人名称</param>
        /// <param name="UrgentLinkPhone">紧急联系人电话</param>
        /// <param name="UrgentLinkMobilePhone">联系人移动电话</param>
        /// <param name="UrgentLinkEmail">联系人EMail地址</param>
        /// <param name="SomethingCareOf">业主类型</param>
        /// <param name="OwnershipType">产权类型</param>
        /// <param name="ReceiveDate">接房日期</param>
        /// <param name="TransferDate">过户日期</param>
        /// <param name="PropertyChargeStartDate">物业收费期限起始</param>
        /// <param name="PropertyChargeEndDate">物业收费期限截至</param>
        /// <param name="OwnerIcCard">业主IC卡号</param>
        /// <param name="fileID">客户附件</param>
        /// <param name="BCustomerType">业主类型</param>
        /// <param name="BSpecialIdentity">特殊身份</param>
        /// <returns>成功返回集团ID</returns>
        public long AddGroup(string CustomerName, string GroupKind, decimal RegisteFund, string OperationRange, string Synopsis, string ArtificialPerson, string RegisteAddress, string Licence, string LinkMan, string LinkPhone, string LinkFax, string PostCode, string MailAddress, string LogName, string LogPwd, string NickName, string CardNumber, string DepartmentID, string UserID, string CustomerType,
         string LinkMobilePhone, string LinkEmail, string UrgentLinkMan, string UrgentLinkPhone, string UrgentLinkMobilePhone, string SomethingCareOf, string OwnershipType,
         string UrgentLinkEmail, string ReceiveDate,
         string TransferDate, string PropertyChargeStartDate,
         string PropertyChargeEndDate, string OwnerIcCard, string fileID, string BCustomerType, string BSpecialIdentity, string BillTitle,
    string CustomerTaxCode, string CustomerBankAccount, string CustomerAddressPhone, decimal CustomerCredit,string BankID , string BankCardName , string BankCode , string BankCardNumber , string AgreementNo , string CollectionNo , string CW_Code , string CW_Name )
        {
            DataTable DT = new DataTable();
            try
            {
             // Reads system parameter "30250008", passing "1" as the second argument. Only when
             // the value read equals "1" are the two phone numbers encrypted.
             string WebPhone = new COSystemLib.Ado.SystemParamValue().getParamValue("30250008", "1");
            if (WebPhone == "1")
            {
                // Encryption happens before QuoteSqlText, so any single quote in the encrypted
                // text is still doubled. Only LinkPhone and LinkMobilePhone are encrypted; the
                // urgent-contact phones are stored as given.
                LinkPhone = PublicFuction.Encrypt(LinkPhone);
                LinkMobilePhone = PublicFuction.Encrypt(LinkMobilePhone);
            }
                CustomerName = QuoteSqlText(CustomerName);
                GroupKind = QuoteSqlText(GroupKind);
                OperationRange = QuoteSqlText(OperationRange);
                Synopsis = QuoteSqlText(Synopsis);
                ArtificialPerson = QuoteSqlText(ArtificialPerson);
                RegisteAddress = QuoteSqlText(RegisteAddress);
                Licence = QuoteSqlText(Licence);
                LinkMan = QuoteSqlText(LinkMan);
                LinkPhone = QuoteSqlText(LinkPhone);
                LinkFax = QuoteSqlText(LinkFax);
                PostCode = QuoteSqlText(PostCode);
                MailAddress = QuoteSqlText(MailAddress);
                LogName = QuoteSqlText(LogName);
                LogPwd = QuoteSqlText(LogPwd);
                NickName = QuoteSqlText(NickName);
                CardNumber = QuoteSqlText(CardNumber);
                DepartmentID = QuoteSqlText(DepartmentID);
                // SqlNumber keeps UserID only if it parses as a long and otherwise gives "null".
                // Because WhoInput is written inside quotes, a non-numeric UserID is stored there
                // as the text 'null'.
                UserID = SqlNumber(UserID);
                CustomerType = QuoteSqlText(CustomerType);
                LinkMobilePhone = QuoteSqlText(LinkMobilePhone);
                LinkEmail = QuoteSqlText(LinkEmail);
                UrgentLinkMan = QuoteSqlText(UrgentLinkMan);
                UrgentLinkPhone = QuoteSqlText(UrgentLinkPhone);
                UrgentLinkMobilePhone = QuoteSqlText(UrgentLinkMobilePhone);
                SomethingCareOf = QuoteSqlText(SomethingCareOf);
                OwnershipType = QuoteSqlText(OwnershipType);
                UrgentLinkEmail = QuoteSqlText(UrgentLinkEmail);
                ReceiveDate = QuoteSqlText(ReceiveDate);
                TransferDate = QuoteSqlText(TransferDate);
                PropertyChargeStartDate = QuoteSqlText(PropertyChargeStartDate);
                PropertyChargeEndDate = QuoteSqlText(PropertyChargeEndDate);
                OwnerIcCard = QuoteSqlText(OwnerIcCard);
                // fileID is spliced unquoted into both the insert and the System_File update, so a
                // non-numeric value becomes SQL NULL.
                fileID = SqlNumber(fileID);
                BillTitle = QuoteSqlText(BillTitle);
                CustomerTaxCode = QuoteSqlText(CustomerTaxCode);
                CustomerBankAccount = QuoteSqlText(CustomerBankAccount);
                CustomerAddressPhone = QuoteSqlText(CustomerAddressPhone);
                // BankID is treated as text in this overload; AddGroupInfo converts it with
                // SqlNumber and writes it unquoted.
                BankID = QuoteSqlText(BankID);
                BankCardName = QuoteSqlText(BankCardName);
                BankCode = QuoteSqlText(BankCode);
                BankCardNumber = QuoteSqlText(BankCardNumber);
                AgreementNo = QuoteSqlText(AgreementNo);
                CollectionNo = QuoteSqlText(CollectionNo);
                CW_Code = QuoteSqlText(CW_Code);
                CW_Name = QuoteSqlText(CW_Name);
                // The insert order matters. The customer row is inserted first and @MaxID is read
                // from SCOPE_IDENTITY. That value is copied into CustomerID and used as the key of
                // the group row. CustomerCredit is written inside quotes, and UpdateUserID comes
                // from the session rather than from the UserID argument.
                string SqlStr = "declare @MaxID bigint,@MaxCustomerID varchar(36),@CurrentError int \n begin transaction \n select @MaxCustomerID = 0 \n insert into Wygl_Tenement_CustomerInfo(CustomerID,CustomerName,CustomerKind,CardNumber,LogName,LogPwd,NickName,WhoInput,DepartmentID,CustomerType,\n     SomethingCareOf,OwnershipType,ReceiveDate,TransferDate,PropertyChargeStartDate,PropertyChargeEndDate,OwnerIcCard,fileID,UpdateUserID,CustomerTaxCode,CustomerBankAccount,CustomerAddressPhone,CustomerCredit,CW_Code,CW_Name,BillTitle) \n values(@MaxCustomerID,'" + CustomerName + "',2,'" + CardNumber + "','" + LogName + "','" + LogPwd + "','" + NickName + "','" + UserID + "','" + DepartmentID + "','" + CustomerType + "',\r\n'" + SomethingCareOf + "','" + OwnershipType + "','" + ReceiveDate + "','" + TransferDate + "','" + PropertyChargeStartDate + "','" + PropertyChargeEndDate + "','" + OwnerIcCard + "'," + fileID + "," + HttpContext.Current.Session["UserID"].ToString() + ",'" + CustomerTaxCode + "','" + CustomerBankAccount + "','" + CustomerAddressPhone + "','" + CustomerCredit + "','"+CW_Code+"','"+CW_Name+"','"+BillTitle+"') \n select @CurrentError = @@Error \n if @CurrentError<>0 \n begin \n  rollback transaction \n end \n select @MaxID= SCOPE_IDENTITY() \n  update Wygl_Tenement_CustomerInfo set CustomerID=@MaxID where ID=@MaxID	\n  select @MaxCustomerID=@MaxID	 \n" +
                                  "insert into Wygl_Tenement_GroupInfo(CustomerID,GroupKind,RegisteFund,OperationRange,Synopsis,ArtificialPerson,RegisteAddress, \nLicence,LinkMan,LinkPhone,LinkFax,PostCode,MailAddress,LinkMobilePhone,LinkEmail,UrgentLinkMan,UrgentLinkPhone,UrgentLinkMobilePhone,UrgentLinkEmail,BankID,BankCardName,BankCardNumber,AgreementNo,CollectionNo,BankCode) \nvalues(@MaxID,'" + GroupKind + "'," + RegisteFund + ",'" + OperationRange + "','" + Synopsis + "','" + ArtificialPerson + "','" + RegisteAddress + "', \n'" + Licence + "','" + LinkMan + "','" + LinkPhone + "','" + LinkFax + "','" + PostCode + "','" + MailAddress + "', \n'" + LinkMobilePhone + "','" + LinkEmail + "','" + UrgentLinkMan + "','" + UrgentLinkPhone + "','" + UrgentLinkMobilePhone + "','" + UrgentLinkEmail + "', \n'" + BankID + "','" + BankCardName + "','" + BankCardNumber + "','" + AgreementNo + "','" + CollectionNo + "','" + BankCode + "') \n select @CurrentError = @@Error \n if @CurrentError<>0 \n begin \n  rollback transaction \n end \n" +
GetBusinessSaveString("@MaxID", BCustomerType, BSpecialIdentity) + "\n if @@Error<>0 \n begin \n  rollback transaction \n end \n Update System_File set FileID= " + fileID + " where FileID=0 and DateDiff(DD,getdate(),datetime)=0 and CreateUserID=" + UserID + " select @MaxID as MaxID \n commit transaction \r\n";
                // DataSource.Query runs the whole batch in one call and fills DT with the MaxID
                // row it selects.
                ReturnCode RC = DataSource.Query(SqlStr, null, DT);
                if (RC.Code < 0)
                {
                    throw new Exception(RC.Message);
                }
                // The new customer's identity is returned, and the same number was written into
                // its CustomerID column.
                return PublicFuction.CNullToInt64(DT.Rows[0]["MaxID"]);
            }
            catch (Exception Err)
            {
                throw new Exception(Err.Message);
            }
        }

        /// <summary>
        /// Has the same flow as the full AddGroup. It also writes EstablishDate, a second urgent
        /// contact, TSStatus, Remark, business scope, agent details, CustomerClass and CustomerCode
        /// to the group row, and CustomerBank, CustomerAddress and IsIntrabranch to the customer
        /// row.
        /// </summary>
        public long AddGroupInfo(string CustomerName, string GroupKind, decimal RegisteFund, string sEstablishDate, string OperationRange, string Synopsis, string ArtificialPerson, string RegisteAddress, string Licence, string LinkMan, string LinkPhone, string LinkFax, string PostCode, string MailAddress, string LogName, string LogPwd, string NickName, string CardNumber, string DepartmentID, string UserID, string CustomerType,
         string LinkMobilePhone, string LinkEmail, string UrgentLinkMan, string UrgentLinkPhone, string UrgentLinkMobilePhone,
         string UrgentLinkManSecond, string UrgentLinkPhoneSecond, string SomethingCareOf, string OwnershipType,
         string UrgentLinkEmail, string ReceiveDate,
         string TransferDate, string PropertyChargeStartDate,
         string PropertyChargeEndDate, string OwnerIcCard, string fileID, string BCustomerType, string BSpecialIdentity,
         string sBillTitle, string CustomerTaxCode, string CustomerBank, string CustomerBankAccount, string CustomerAddress,
         string CustomerAddressPhone, decimal CustomerCredit, string BankID, string BankCardName, string BankCode,
         string BankCardNumber, string AgreementNo, string CollectionNo, string TSStatus, string CW_Code, string Remark,
         string LimitBusiness, string sScopeBusiness, string SocialCreditCode, string AgentName, string AgentIDCard, string AgentTel, string AgentAddress, string CW_Name, string IsIntrabranch,
         string CustomerClass, string CustomerCode
            )
        {
            DataTable DT = new DataTable();
            try
            {
                // The phone numbers are encrypted under the same condition and in the same order
                // as in AddGroup.
                string WebPhone = new COSystemLib.Ado.SystemParamValue().getParamValue("30250008", "1");
                if (WebPhone == "1")
                {
                    LinkPhone = PublicFuction.Encrypt(LinkPhone);
                    LinkMobilePhone = PublicFuction.Encrypt(LinkMobilePhone);
                }
                CustomerName = QuoteSqlText(CustomerName);
                GroupKind = QuoteSqlText(GroupKind);
                sEstablishDate = QuoteSqlText(sEstablishDate);
                OperationRange = QuoteSqlText(OperationRange);
                Synopsis = QuoteSqlText(Synopsis);
                ArtificialPerson = QuoteSqlText(ArtificialPerson);
                RegisteAddress = QuoteSqlText(RegisteAddress);
                Licence = QuoteSqlText(Licence);
                LinkMan = QuoteSqlText(LinkMan);
                LinkPhone = QuoteSqlText(LinkPhone);
                LinkFax = QuoteSqlText(LinkFax);
                PostCode = QuoteSqlText(PostCode);
                MailAddress = QuoteSqlText(MailAddress);
                LogName = QuoteSqlText(LogName);
                LogPwd = QuoteSqlText(LogPwd);
                NickName = QuoteSqlText(NickName);
                CardNumber = QuoteSqlText(CardNumber);
                DepartmentID = QuoteSqlText(DepartmentID);
                // A UserID that does not parse as a long becomes "null". The final System_File
                // update then compares CreateUserID=null, which matches no rows.
                UserID = SqlNumber(UserID);
                CustomerType = QuoteSqlText(CustomerType);
                LinkMobilePhone = QuoteSqlText(LinkMobilePhone);
                LinkEmail = QuoteSqlText(LinkEmail);
                UrgentLinkMan = QuoteSqlText(UrgentLinkMan);
                UrgentLinkPhone = QuoteSqlText(UrgentLinkPhone);
                UrgentLinkMobilePhone = QuoteSqlText(UrgentLinkMobilePhone);
                UrgentLinkManSecond = QuoteSqlText(UrgentLinkManSecond);
                UrgentLinkPhoneSecond = QuoteSqlText(UrgentLinkPhoneSecond);
                SomethingCareOf = QuoteSqlText(SomethingCareOf);
                OwnershipType = QuoteSqlText(OwnershipType);
                UrgentLinkEmail = QuoteSqlText(UrgentLinkEmail);
                ReceiveDate = QuoteSqlText(ReceiveDate);
                TransferDate = QuoteSqlText(TransferDate);
                PropertyChargeStartDate = QuoteSqlText(PropertyChargeStartDate);
                PropertyChargeEndDate = QuoteSqlText(PropertyChargeEndDate);
                OwnerIcCard = QuoteSqlText(OwnerIcCard);
                // The parsed fileID is reused unquoted in the insert and in the System_File
                // update.
                fileID = SqlNumber(fileID);
                sBillTitle = QuoteSqlText(sBillTitle);
                CustomerTaxCode = QuoteSqlText(CustomerTaxCode);
                CustomerBank = QuoteSqlText(CustomerBank);
                CustomerBankAccount = QuoteSqlText(CustomerBankAccount);
                CustomerAddress = QuoteSqlText(CustomerAddress);
                CustomerAddressPhone = QuoteSqlText(CustomerAddressPhone);
                // Unlike the other overloads, BankID is numeric here and is written without
                // quotes, so a blank value stores NULL.
                BankID = SqlNumber(BankID);
                BankCardName = QuoteSqlText(BankCardName);
                BankCode = QuoteSqlText(BankCode);
                BankCardNumber = QuoteSqlText(BankCardNumber);
                AgreementNo = QuoteSqlText(AgreementNo);
                CollectionNo = QuoteSqlText(CollectionNo);
                TSStatus = QuoteSqlText(TSStatus);
                CW_Code = QuoteSqlText(CW_Code);
                Remark = QuoteSqlText(Remark);
                LimitBusiness = QuoteSqlText(LimitBusiness);
                sScopeBusiness = QuoteSqlText(sScopeBusiness);
                SocialCreditCode = QuoteSqlText(SocialCreditCode);
                AgentName = QuoteSqlText(AgentName);
                AgentIDCard = QuoteSqlText(AgentIDCard);
                AgentTel = QuoteSqlText(AgentTel);
                AgentAddress = QuoteSqlText(AgentAddress);
                CW_Name = QuoteSqlText(CW_Name);
                IsIntrabranch = QuoteSqlText(IsIntrabranch);
                CustomerClass = QuoteSqlText(CustomerClass);
                CustomerCode = QuoteSqlText(CustomerCode);
                // The group insert is keyed by @MaxID, the identity of the customer insert just
                // before it. GetBusinessSaveString is given the variable name "@MaxID" rather than
                // a number, so the fragment it returns only works inside this batch after @MaxID
                // is assigned. The System_File update links the rows still at FileID 0 that this
                // user created today to fileID. It runs before the final select, so the returned
                // MaxID comes last.
                string SqlStr = "declare @MaxID bigint,@MaxCustomerID varchar(36),@CurrentError int \n begin transaction \n select @MaxCustomerID = 0 \n insert into Wygl_Tenement_CustomerInfo(CustomerID,CustomerName,CustomerKind,CardNumber,LogName,LogPwd,NickName,WhoInput,DepartmentID,CustomerType,\n     SomethingCareOf,OwnershipType,ReceiveDate,TransferDate,PropertyChargeStartDate,PropertyChargeEndDate,OwnerIcCard,fileID,UpdateUserID,BillTitle,CustomerTaxCode,CustomerBank,CustomerBankAccount,CustomerAddress,CustomerAddressPhone,CustomerCredit,CW_Code,CW_Name,IsIntrabranch) \n values(@MaxCustomerID,'" + CustomerName + "',2,'" + CardNumber + "','" + LogName + "','" + LogPwd + "','" + NickName + "','" + UserID + "','" + DepartmentID + "','" + CustomerType + "',\r\n'" + SomethingCareOf + "','" + OwnershipType + "','" + ReceiveDate + "','" + TransferDate + "','" + PropertyChargeStartDate + "','" + PropertyChargeEndDate + "','" + OwnerIcCard + "'," + fileID + "," + HttpContext.Current.Session["UserID"].ToString() + ",'" + sBillTitle + "','" + CustomerTaxCode + "','" + CustomerBank + "','" + CustomerBankAccount + "','" + CustomerAddress + "','" + CustomerAddressPhone + "','" + CustomerCredit + "','" + CW_Code + "','" + CW_Name + "','" + IsIntrabranch + "') \n select @CurrentError = @@Error \n if @CurrentError<>0 \n begin \n  rollback transaction \n end \n select @MaxID= SCOPE_IDENTITY() \n update Wygl_Tenement_CustomerInfo set CustomerID=@MaxID where ID=@MaxID	 \n select @MaxCustomerID=@MaxID	 \n" +
                                  "insert into Wygl_Tenement_GroupInfo(CustomerID,GroupKind,RegisteFund,EstablishDate,OperationRange,Synopsis,ArtificialPerson,RegisteAddress, \nLicence,LinkMan,LinkPhone,LinkFax,PostCode,MailAddress,LinkMobilePhone,LinkEmail,UrgentLinkMan,UrgentLinkPhone,UrgentLinkMobilePhone,UrgentLinkManSecond,UrgentLinkPhoneSecond,UrgentLinkEmail, BankID,BankCardName,BankCardNumber,AgreementNo,CollectionNo,TSStatus,BankCode,Remark,LimitBusiness,ScopeBusiness,SocialCreditCode,AgentName,AgentIDCard,AgentTel,AgentAddress,CustomerClass,CustomerCode) \nvalues(@MaxID,'" + GroupKind + "'," + RegisteFund + ",'" + sEstablishDate + "','" + OperationRange + "','" + Synopsis + "','" + ArtificialPerson + "','" + RegisteAddress + "', \n'" + Licence + "','" + LinkMan + "','" + LinkPhone + "','" + LinkFax + "','" + PostCode + "','" + MailAddress + "', \n'" + LinkMobilePhone + "','" + LinkEmail + "','" + UrgentLinkMan + "','" + UrgentLinkPhone + "','" + UrgentLinkMobilePhone + "','" + UrgentLinkManSecond + "','" + UrgentLinkPhoneSecond + "','" + UrgentLinkEmail + "'," + BankID + ",'" + BankCardName + "','" + BankCardNumber + "','" + AgreementNo + "','" + CollectionNo + "','" + TSStatus + "','" + BankCode + "','" + Remark + "','" + LimitBusiness + "','" + sScopeBusiness + "','" + SocialCreditCode + "','" + AgentName + "','" + AgentIDCard + "','" + AgentTel + "','" + AgentAddress + "','" + CustomerClass + "','" + CustomerCode + "') \n select @CurrentError = @@Error \n if @CurrentError<>0 \n begin \n  rollback transaction \n end \n" +
GetBusinessSaveString("@MaxID", BCustomerType, BSpecialIdentity) + "\n if @@Error<>0 \n begin \n  rollback transaction \n end \n Update System_File set FileID= " + fileID + " where FileID=0 and DateDiff(DD,getdate(),datetime)=0 and CreateUserID=" + UserID + " select @MaxID as MaxID \n commit transaction \r\n";
                ReturnCode RC = DataSource.Query(SqlStr, null, DT);
                if (RC.Code < 0)
                {
                    throw new Exception(RC.Message);
                }
                // The return value is the new customer identity, which is also the CustomerID of
                // the group row.
                return PublicFuction.CNullToInt64(DT.Rows[0]["MaxID"]);
            }
            catch (Exception Err)
            {
                throw new Exception(Err.Message);
            }
        }

        /// <summary>
        /// 修改集团详情
        /// </summary>
        /// <param name="CustomerName">集团名称</param>
        /// <param name="GroupKind">集团类型</param>
        /// <param name="RegisteFund">注册资金</param>
        /// <param name="OperationRange">经营范围</param>
        /// <param name="Synopsis">公司简介</param>
        /// <param name="ArtificialPerson">法定代表人</param>
        /// <param name="RegisteAddress">注册地址</param>
        /// <param name="Licence">营业执照</param>
        /// <param name="LinkMan">联系人名称</param>
        /// <param name="LinkPhone">联系人电话</param>
        /// <param name="LinkFax">联系人传真</param>
        /// <param name="PostCode">邮政编码</param>
        /// <param name="MailAddress">E-Mail地址</param>
        /// <param name="LogName">登录名</param>
        /// <param name="LogPwd">登录密码</param>
        /// <param name="NickName">昵称</param>
        /// <param name="CardNumber">证件号码</param>
        /// <param name="HouseID">房屋ID</param>
        /// <param name="TableFlag">0上面的CustomerID是客户ID 1上面的CustomerID是租赁ID</param>
        /// <param name="CustomerID">租赁ID或客户ID</param>
        /// <param name="DepartmentID">所属部门</param>
        public void EditGroup(string CustomerName, string GroupKind, decimal RegisteFund, string OperationRange, string Synopsis, string ArtificialPerson, string RegisteAddress, string Licence, string LinkMan, string LinkPhone, string LinkFax, string PostCode, string MailAddress, string LogName, string LogPwd, string NickName, string CardNumber, string HouseID, string TableFlag, string CustomerID, string DepartmentID)
        {
            try
            {
                CustomerName = QuoteSqlText(CustomerName);
                GroupKind = QuoteSqlText(GroupKind);
                OperationRange = QuoteSqlText(OperationRange);
                Synopsis = QuoteSqlText(Synopsis);
                ArtificialPerson = QuoteSqlText(ArtificialPerson);
                RegisteAddress = QuoteSqlText(RegisteAddress);
                Licence = QuoteSqlText(Licence);
                LinkMan = QuoteSqlText(LinkMan);
                LinkPhone = QuoteSqlText(LinkPhone);
                LinkFax = QuoteSqlText(LinkFax);
                PostCode = QuoteSqlText(PostCode);
                MailAddress = QuoteSqlText(MailAddress);
                LogName = QuoteSqlText(LogName);
                LogPwd = QuoteSqlText(LogPwd);
                NickName = QuoteSqlText(NickName);
                CardNumber = QuoteSqlText(CardNumber);
                // HouseID is written unquoted; a non-numeric value becomes NULL in both the
                // customer update and the main-house match.
                HouseID = SqlNumber(HouseID);
                // TableFlag stays text because it is compared as a string literal inside the SQL
                // if-statement.
                TableFlag = QuoteSqlText(TableFlag);
                // When CustomerID does not parse as a long, every WHERE clause becomes "= null",
                // so no row is updated.
                CustomerID = SqlNumber(CustomerID);
                DepartmentID = QuoteSqlText(DepartmentID);
                // All main-house flags for the customer are cleared in both RentMaster and Sales
                // before one is set again. With TableFlag '0' the flag goes to the Sales rows for
                // HouseID with TenementStatus '1'; with any other value it goes to the RentMaster
                // rows with IsCeased '1'. The phone values are written as given, without the
                // Encrypt step used by AddGroup.
                string SqlStr = @"begin transaction 
update Wygl_Tenement_CustomerInfo set CustomerName='" + CustomerName + @"',CardNumber='" + CardNumber + @"', 
 LogName='" + LogName + @"',LogPwd='" + LogPwd + @"',NickName='" + NickName + @"',HouseID=" + HouseID + @",DepartmentID='" + DepartmentID + @"',UpdateUserID=" + HttpContext.Current.Session["UserID"].ToString() + " where ID=" + CustomerID + @" 
 if @@Error<>0 
begin 
  rollback transaction 
end 
update Wygl_Tenement_RentMaster set IsMainHouse='0' where RentCustomerID=" + CustomerID + @" and IsMainHouse='1' 
update Wygl_Tenement_Sales set IsMainHouse='0' where CustomerID=" + CustomerID + @" and IsMainHouse='1' 
if ('" + TableFlag + @"'='0') 
begin 
update Wygl_Tenement_Sales set IsMainHouse='1' where CustomerID=" + CustomerID + " and HouseID=" + HouseID + @" and TenementStatus='1' end 
else 
begin 
update Wygl_Tenement_RentMaster set IsMainHouse='1' where RentCustomerID=" + CustomerID + @" and HouseID=" + HouseID + @" and IsCeased='1'  end 
update Wygl_Tenement_GroupInfo set GroupKind = '" + GroupKind + "',RegisteFund=" + RegisteFund + @", 
 OperationRange='" + OperationRange + "',Synopsis='" + Synopsis + @"',ArtificialPerson='" + ArtificialPerson + @"', 
 RegisteAddress='" + RegisteAddress + "',Licence='" + Licence + @"', 
 LinkMan='" + LinkMan + "',LinkPhone='" + LinkPhone + "',LinkFax='" + LinkFax + "',PostCode='" + PostCode + @"', 
 MailAddress='" + MailAddress + @"' where CustomerID=" + CustomerID + @" 
 if @@Error<>0 
begin 
  rollback transaction 
end 
commit transaction 
";
                // Execute is used because the batch selects nothing back; success is judged only
                // by RC.Code.
                ReturnCode RC = DataSource.Execute(SqlStr, null);
                if (RC.Code < 0)
                {
                    throw new Exception(RC.Message);
                }
            }
            catch (Exception Err)
            {
                throw new Exception(Err.Message);
            }
        }

        /// <summary>
        /// 修改集团详情
        /// </summary>
        /// <param name="CustomerName">集团名称</param>
        /// <param name="GroupKind">集团类型</param>
        /// <param name="RegisteFund">注册资金</param>
        /// <param name="OperationRange">经营范围</param>
        /// <param name="Synopsis">公司简介</param>
        /// <param name="ArtificialPerson">法定代表人</param>
        /// <param name="RegisteAddress">注册地址</param>
        /// <param name="Licence">营业执照</param>
        /// <param name="LinkMan">联系人名称</param>
        /// <param name="LinkPhone">联系人电话</param>
        /// <param name="LinkFax">联系人传真</param>
        /// <param name="PostCode">邮政编码</param>
        /// <param name="MailAddress">E-Mail地址</param>
        /// <param name="LogName">登录名</param>
        /// <param name="LogPwd">登录密码</param>
        /// <param name="NickName">昵称</param>
        /// <param name="CardNumber">证件号码</param>
        /// <param name="HouseID">房屋ID</param>
        /// <param name="TableFlag">0上面的CustomerID是客户ID 1上面的CustomerID是租赁ID</param>
        /// <param name="CustomerID">租赁ID或客户ID</param> 
        public void EditGroupInfo(string CustomerName,string IsIntrabranch, string GroupKind, decimal RegisteFund, string sEstablishDate, string OperationRange, string Synopsis, string ArtificialPerson, string RegisteAddress, string Licence, string LinkMan, string LinkPhone, string LinkFax, string PostCode, string MailAddress, string LogName, string LogPwd, string NickName, string CardNumber, string HouseID, string sTSStatus, string TableFlag, string CustomerID,
            string Remark, string LimitBusiness, string sScopeBusiness, string sCustomerBank, string sCustomerBankAccount, string sCustomerAddress, string sCustomerAddressPhone,
               string SocialCreditCode, string AgentName, string AgentIDCard, string AgentTel, string AgentAddress, string DepartmentID,
            string CustomerClass
            )
        {
            try
            {
                // Text fields are quote-escaped; HouseID and CustomerID go through SqlNumber
                // because they are written unquoted.
                CustomerName = QuoteSqlText(CustomerName);
                IsIntrabranch = QuoteSqlText(IsIntrabranch);
                GroupKind = QuoteSqlText(GroupKind);
                sEstablishDate = QuoteSqlText(sEstablishDate);
                OperationRange = QuoteSqlText(OperationRange);
                Synopsis = QuoteSqlText(Synopsis);
                ArtificialPerson = QuoteSqlText(ArtificialPerson);
                RegisteAddress = QuoteSqlText(RegisteAddress);
                Licence = QuoteSqlText(Licence);
                LinkMan = QuoteSqlText(LinkMan);
                LinkPhone = QuoteSqlText(LinkPhone);
                LinkFax = QuoteSqlText(LinkFax);
                PostCode = QuoteSqlText(PostCode);
                MailAddress = QuoteSqlText(MailAddress);
                LogName = QuoteSqlText(LogName);
                LogPwd = QuoteSqlText(LogPwd);
                NickName = QuoteSqlText(NickName);
                CardNumber = QuoteSqlText(CardNumber);
                HouseID = SqlNumber(HouseID);
                sTSStatus = QuoteSqlText(sTSStatus);
                TableFlag = QuoteSqlText(TableFlag);
                // A non-numeric CustomerID becomes "null", so the updates in the batch match no
                // rows.
                CustomerID = SqlNumber(CustomerID);
                Remark = QuoteSqlText(Remark);
                LimitBusiness = QuoteSqlText(LimitBusiness);
                sScopeBusiness = QuoteSqlText(sScopeBusiness);
                sCustomerBank = QuoteSqlText(sCustomerBank);
                sCustomerBankAccount = QuoteSqlText(sCustomerBankAccount);
                sCustomerAddress = QuoteSqlText(sCustomerAddress);
                sCustomerAddressPhone = QuoteSqlText(sCustomerAddressPhone);
                SocialCreditCode = QuoteSqlText(SocialCreditCode);
                AgentName = QuoteSqlText(AgentName);
                AgentIDCard = QuoteSqlText(AgentIDCard);
                AgentTel = QuoteSqlText(AgentTel);
                AgentAddress = QuoteSqlText(AgentAddress);
                DepartmentID = QuoteSqlText(DepartmentID);
                CustomerClass = QuoteSqlText(CustomerClass);
                // The bank, address and IsIntrabranch fields go to the customer row and the rest
                // go to the group row. The main-house handling is the same as in EditGroup: clear
                // the flags in both tables, then set them in Sales when TableFlag is '0' and in
                // RentMaster otherwise.
                string SqlStr = @"begin transaction 
update Wygl_Tenement_CustomerInfo set CustomerName='" + CustomerName + "',IsIntrabranch='" + IsIntrabranch + @"',CardNumber='" + CardNumber + @"', 
 LogName='" + LogName + @"',LogPwd='" + LogPwd + @"',NickName='" + NickName + @"',HouseID=" + HouseID + ",DepartmentID='" + DepartmentID +"',CustomerBank='" + sCustomerBank + "',CustomerBankAccount='" + sCustomerBankAccount + "',CustomerAddress='" + sCustomerAddress + "',CustomerAddressPhone='" + sCustomerAddressPhone +"',UpdateUserID=" + HttpContext.Current.Session["UserID"].ToString() + " where ID=" + CustomerID + @" 
 if @@Error<>0 
begin 
  rollback transaction 
end 
update Wygl_Tenement_RentMaster set IsMainHouse='0' where RentCustomerID=" + CustomerID + @" and IsMainHouse='1' 
update Wygl_Tenement_Sales set IsMainHouse='0' where CustomerID=" + CustomerID + @" and IsMainHouse='1' 
if ('" + TableFlag + @"'='0') 
begin 
update Wygl_Tenement_Sales set IsMainHouse='1' where CustomerID=" + CustomerID + " and HouseID=" + HouseID + @" and TenementStatus='1' end 
else 
begin 
update Wygl_Tenement_RentMaster set IsMainHouse='1' where RentCustomerID=" + CustomerID + @" and HouseID=" + HouseID + @" and IsCeased='1'  end 
update Wygl_Tenement_GroupInfo set GroupKind = '" + GroupKind + "',RegisteFund=" + RegisteFund + @", 
 OperationRange='" + OperationRange + "',Synopsis='" + Synopsis + @"',ArtificialPerson='" + ArtificialPerson + @"', 
 RegisteAddress='" + RegisteAddress + "',Licence='" + Licence + "',TSStatus='" + sTSStatus + @"', 
 LinkMan='" + LinkMan + "',LinkPhone='" + LinkPhone + "',LinkFax='" + LinkFax + "',PostCode='" + PostCode + @"', 
 Remark='" + Remark + "',LimitBusiness='" + LimitBusiness + "',SocialCreditCode='" + SocialCreditCode + "',AgentName='" + AgentName + "',AgentIDCard='" + AgentIDCard + "',AgentTel='" + AgentTel + "',AgentAddress='" + AgentAddress + @"',
 MailAddress='" + MailAddress + "',EstablishDate='" + sEstablishDate + "',ScopeBusiness='" + sScopeBusiness + "',CustomerClass='" + CustomerClass + @"'  where CustomerID=" + CustomerID + @" 
 if @@Error<>0 
begin 
  rollback transaction 
end 
commit transaction 
";
                // Runs the batch without reading a result set; a negative code becomes an
                // exception.
                ReturnCode RC = DataSource.Execute(SqlStr, null);
                if (RC.Code < 0)
                {
                    throw new Exception(RC.Message);
                }
            }
            catch (Exception Err)
            {
                throw new Exception(Err.Message);
            }
        }

        /// <summary>
        /// Updates a group customer from a Hashtable of field values. It also stamps
        /// CustomerTypeUpdateTime when the fourth character of the stored CustomerType differs from
        /// the new one, and for one company it copies the link phone to a row on the main server.
        /// </summary>
        public void EditGroup(Hashtable Ht, string CustomerID)
        {
            try
            {
                // A null CustomerID returns silently. An empty string continues and becomes "null"
                // through SqlNumber, so the updates match nothing.
                if (CustomerID == null) {
                    return;
                }
                CustomerID = SqlNumber(CustomerID);
                //获取客户类型信息
                string Sql = string.Empty;
                int iCustomerType = 0;
                // The fourth character is taken only when the new type has more than four
                // characters. For "1002301", Substring(3,1) is "2", so iCustomerType is 2; shorter
                // values leave it at 0.
                string sCustomerTypeOld = PublicFuction.CNullToStr(Ht["sCustomerType"]);
                string sBankID = PublicFuction.CNullToStr(Ht["sBankID"]);
                if (sCustomerTypeOld != "" && sCustomerTypeOld.Length>4) {
                    iCustomerType = PublicFuction.CNullToInt(sCustomerTypeOld.Substring(3, 1));
                }
                // SUBSTRING is 1-based, so position 4 is the same character as C# Substring(3,1).
                // This block runs before the update, so it compares against the stored type. If
                // the stored value's fourth character is '1' and iCustomerType is 2, @IsDeveloper
                // becomes 1. A NULL stored type leaves @IsDeveloper unset.
                Sql =
                    $@" declare @CustomerType varchar(100),@IsDeveloper int
                            select @CustomerType=CustomerType from Wygl_Tenement_CustomerInfo with(nolock) where ID= {CustomerID}
                            if SUBSTRING(@CustomerType,4,1) != '{iCustomerType}'
                            begin
                                select @IsDeveloper=1
                            end
                            ";


                // CustomerTypeUpdateTime is set to GETDATE() only when @IsDeveloper is 1 and
                // otherwise keeps its old value. GetBusinessSaveString receives the numeric
                // CustomerID here. Ht["sFileID"] must be present, because ToString on a missing
                // key throws before the batch is sent.
                string SqlStr = Sql+@" begin transaction 
		update Wygl_Tenement_CustomerInfo set " + JoinUpdateSql(Ht, params1) + ",UpdateUserID=" + HttpContext.Current.Session["UserID"].ToString() + @",CustomerTypeUpdateTime=CASE WHEN isnull(@IsDeveloper,0)=1 THEN GETDATE() ELSE CustomerTypeUpdateTime END where ID=" + CustomerID + @" 
         if @@Error<>0 
			begin 
				rollback transaction 
			end 
		update Wygl_Tenement_GroupInfo set " + JoinUpdateSql(Ht, params6) + " where CustomerID=" + CustomerID + @" 
		if @@Error<>0 
			begin 
				rollback transaction 
			end 
" + GetBusinessSaveString(CustomerID, PublicFuction.CNullToStr(Ht["BBCustomerType"]), PublicFuction.CNullToStr(Ht["BBSpecialIdentity"])) + @"
		if @@Error<>0 
			begin 
				rollback transaction 
			end 
         Update System_File set FileID= " + SqlNumber(Ht["sFileID"].ToString()) + " where FileID=0 and DateDiff(DD,getdate(),datetime)=0 and CreateUserID=" + HttpContext.Current.Session["UserID"].ToString() + @" 
 commit transaction 
";
                // The main update must finish before the phone copy below, which runs only after
                // this call succeeds.
                ReturnCode RC = DataSource.Execute(SqlStr, null);
                if (RC.Code < 0)
                {
                    throw new Exception(RC.Message);
                }

                //企业客户联系电话从租户端获取
                if (this.GetCompanyID() == 172)
                {
                    // The copy to the main server is inside its own try with an empty catch, so a
                    // failure here does not raise an error after the main update has already been
                    // executed.
                    ReturnCode RC1 = new ReturnCode();
                    SqlConnection conn = null;
                    try
                    {
                        COSystemLib.Base.DBAccessPageUrl DBAPurl = new COSystemLib.Base.DBAccessPageUrl();
                        COSystemLib.Base.DBAccess db = DBAPurl.GetDBAccess();
                        // DBAccessID starts at 1 and is replaced by the id from GetDBAccess when
                        // that is available. The update runs only when IsUsingDBAccess is 1 and
                        // the resolved id is not 1.
                        long DBAccessID = 1;
                        if (IsUsingDBAccess == 1)
                        {
                            if (db != null)
                            {
                                DBAccessID = PublicFuction.CNullToInt64(db.DBAccessID);
                            }
                            if (DBAccessID != 1)
                            {

                            DataTable Dt = new DataTable();
                            // The value returned by GetMainServer is used as the connection string
                            // for a separate SqlConnection, outside the batch executed above.
                            string WebUrl = new COSystemLib.Base.DBAccessPageUrl().GetMainServer();
                            conn = new SqlConnection(WebUrl);
                            // Convert.ToString of a missing sLinkPhone gives an empty string, so
                            // LinkPhone is set to ''. The row is matched by SubGroupID and DBID,
                            // not by this database's ID.
                            string sql = "update Wygl_Tenement_GroupInfo set LinkPhone='" + QuoteSqlText(Convert.ToString(Ht["sLinkPhone"])) + "' where SubGroupID='" + CustomerID + "' and  DBID='" + DBAccessID + "'";
                            COSystemLib.Base.ParameterList InPl = new ParameterList();
                            // RC1 is not inspected, so a failed update on the main server passes
                            // silently, like the empty catch.
                            RC1 = DataSource.Query(conn, sql, null, Dt);
                            }
                        }
                    }
                    catch
                    {
                    }
                }


            }
            catch (Exception Err)
            {
                // Errors from the main update, including a missing sFileID or session user, reach
                // the caller as a plain Exception carrying only the message.
                throw new Exception(Err.Message);
            }
        }

        /// <summary>
        /// 查询集团内容
        /// </summary>
        /// <param name="CustomerID">客户ID</param>
        /// <returns>返回集团对应的内容</returns>
        public DataTable FindGroup(string CustomerID)
        {
            try
            {
                long ID;
                // A non-numeric CustomerID parses to 0, so the query looks for a.ID=0.
                long.TryParse(CustomerID, out ID);
                // select * returns the columns of both tables, and the left join keeps customers
                // that have no group row.
                string SelectStr = "select * from Wygl_Tenement_CustomerInfo a WITH(NOLOCK) \n left join Wygl_Tenement_GroupInfo b WITH(NOLOCK) on a.ID=b.CustomerID \n where a.ID=" + ID;
                DataTable DT = new DataTable();
                ReturnCode RC = DataSource.Query(SelectStr, null, DT);
                if (RC.Code < 0)
                {
                    throw new Exception(RC.Message);
                }
                // As in the other readers, the table is returned through DecryptPhone.
                return DecryptPhone(DT);
            }
            catch (Exception Err)
            {
                throw new Exception(Err.Message);
            }
        }
        /// <summary>
        /// 用户查询
        /// </summary>
        /// <param name="Condition">查询条件</param>
        /// <param name="UserID">系统管理人员ID</param>
        /// <returns>返回符合条件的结果集</returns>
        public DataTable QueryCustomer(string Condition, string UserID)
        {
            // Delegates with an empty third argument.
            return QueryCustomer(Condition, UserID, "");
        }

        private static string QuoteSqlText(string Text)
        {
            // Doubles every single quote and leaves other characters unchanged, so the result is
            // meant to go between '...' in the SQL text. For example, O'Brien becomes O''Brien.
            return Text == null ? null : Text.Replace("'", "''");
        }

        private static string SqlNumber(string Value)
        {
            long Number;
            // Returns the original text when long.TryParse accepts it and "null" otherwise. "17"
            // stays "17", while "", "1.5" and a number too large for long all become "null".
            return long.TryParse(Value, out Number) ? Value : "null";
        }
    }
}
