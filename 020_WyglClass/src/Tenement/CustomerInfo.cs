/*
 * Builds T-SQL batches as strings that create individual customers and look up where a customer
 * lives in the split databases. The string arrays list column names, and FormatAdd walks one of
 * them against a Hashtable to produce the "(columns) Values (values)" part of an insert.
 * InsertIndividual and the Hashtable form of AddIndividual build their batches from FormatAdd. The
 * string-parameter AddIndividual overloads all forward, with blanks for the fields they lack, to
 * the longest overload, which writes fixed column lists and can also log a change record. Each
 * insert path stores the new row's identity in its CustomerID column, so the child rows created in
 * the same batch can point to it.
 */
using System;
using System.Linq;
using System.Text;
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Ado;
using System.Data;
using System.Collections;
using System.Web;

namespace WyglClass.Tenement
{
    // 2014.06.19[13] 修改获取子库id的sql
    /// <summary>
    /// 客户信息类
    /// </summary>
    public partial class CustomerInfo
    {
        //添加设置变更记录时参数
        private string[] params1 = { "sCustomerKind", "sCustomerID", "iCustomerStatus", "sCustomerName", "sLogName", "sLogPwd", "sNickName", 
                                         "sWhoInput", "sDepartmentID", "sCardNumber", "sCustomerType", "sSomethingCareOf", "sOwnershipType", "sReceiveDate",
                                         "sTransferDate", "sPropertyChargeStartDate", "sPropertyChargeEndDate", "sOwnerIcCard", "sFileID", "sIsIntrabranch",
                                         "sCustomerTaxCode", "sCustomerBank", "sCustomerBankAccount", "sCustomerAddress", "sCustomerAddressPhone", 
                                         "sCustomerCredit", "sCW_Code", "sCW_Name", "sBillTitle" };
        //客户信息表
        private string[] params2 = { "sCustomerID", "sCustomerSurName", "sCustomerFirstName", "sAppellation", "sIDType", "sIDNumber", "sGender",
                                     "sBirthday", "sNativePlace", "sCountryID", "sProvinceID", "sCityID", "sPostCode", "sAddress", "sMailAddress", 
                                     "sHttpAddress", "sWorkPhone", "sFax", "sPas", "sHomePhone", "sMobilePhone", "sMobilePhone2", "sMobilePhone3", "sEmail",
                                     "sMsn", "sQQ", "sIDAddress", "sAssociateType", "sLinkMan", "sHurryPhone", "sRemark", "sWorkUnit", "sWorkPlace", 
                                     "sBankID", "sBankCardNumber", "sBirthPlace", "sNationality", "sWorkUnitPropertyID", "sWorkUnitScaleID", "sLivingCity",
                                     "sResidencePlace", "sUrgentLinkAddress", "sEthnicGroup", "sIsResidencePlace", "sResidenceCatagory", "sBankCardName", 
                                     "sBankAddress", "sAgreementNo", "sBankAccountKind", "sReceiveInfo", "sWithholdingUnitID", "sBankCode", "sCardTypeID", 
                                     "sBankRemitChargeArray", "sEduLevel", "sCustomerClass", "sCollectionNo", "sTSStatus", "sPropertyOwnershipCertificate",
                                     "sAgentName", "sAgentIDCard", "sAgentTel", "sAgentAddress", "sIsAge60", "sMobileRemark", "sCustomerCode"};
        //客户地址变更记录表
        private string[] params3 = { "sCustomerID", "sCountryID", "sProvinceID", "sCityID", "sPostCode", "sAddress", "sMailAddress", "sHttpAddress", "sPhone",
                                     "sFax", "sPas", "sWorkPhone", "sHomePhone", "sMobilePhone", "sEmail", "sMsn", "sQQ", "sIDAddress", "sAssociateType" };
        //客户业务关系表
        private string[] params4 = { "sCustomerID", "sCustomerType", "sSpecialIdentity", "sOriginID", "sRelationID", "sCreditID", "sWorthID", "sPhaseID" };
        //个人情况调查表
        private string[] params5 = { "sCustomerID", "sIndustryID", "sVocationID", "sIsCompanyMember", "sCompanyName", "sDutyID", "sChargeBusiness",
                                     "sEducationID", "sEarningID", "sInterest", "sLeague", "sHoldCarID", "sCarType", "iCarPrice", "sIsMarriage", "sFamilyID",
                                     "sHouseType", "sHouseName", "sBuyIntent", "sCarClubName", "sSubCarType"};
        //集团情况调查表
        private string[] params6 = { "sCustomerID", "sGroupKind", "sRegisteFund", "sEstablishDate", "sOperationRange", "sSynopsis", "sArtificialPerson", "sRegisteAddress", "sLicence",
                                     "sLinkMan", "sLinkPhone", "sLinkFax", "sPostCode", "sMailAddress", "sLinkMobilePhone", "sLinkEmail", "sUrgentLinkMan", "sUrgentLinkPhone", 
                                     "sUrgentLinkManSecond", "sUrgentLinkPhoneSecond", "sUrgentLinkMobilePhone", "sUrgentLinkEmail", "sBankID", "sBankCardName", "sBankCode", "sBankCardNumber", 
                                     "sAgreementNo", "sCollectionNo", "sTSStatus", "sRemark", "sLimitBusiness", "sScopeBusiness", "sSocialCreditCode", "sAgentName", "sAgentIDCard",
                                     "sAgentTel", "sAgentAddress", "sCustomerClass", "sCustomerCode"
                                   };

        //客户表
        string[] Wygl_Tenement_CustomerInfo = new string[] { "CustomerID", "CustomerName", "CustomerKind", "HouseID", "DepartmentID", "OwnerIcCard" };
        //个人信息表
        string[] Wygl_Tenement_IndividualInfo = new string[] { "CustomerID", "CustomerSurName", "CustomerFirstName",  "HomePhone", "MobilePhone" };
        //客户表插入
        private string[] Wygl_Tenement_CustomerInfoInsert = { "CustomerID", "CustomerName", "CustomerKind", "HouseID", "CardNumber", "LogName", "LogPwd", "NickName",
                                                              "WhoInput", "CustomerStatus", "DepartmentID", "CustomerType", "SomethingCareOf", "OwnershipType", "ReceiveDate",
                                                              "TransferDate", "PropertyChargeStartDate", "PropertyChargeEndDate", "OwnerIcCard", "FileID", "IsIntrabranch",
                                                              "CW_Name", "CW_Code"};
        //集团客户信息插入表
        private string[] Wygl_Tenement_GroupInfoInsert = { "CustomerID", "GroupKind", "RegisteFund", "OperationRange", "Synopsis", "ArtificialPerson", "RegisteAddress", "Licence",
                                                           "LinkMan", "LinkPhone", "LinkFax", "PostCode", "MailAddress", "LinkMobilePhone", "LinkEmail", "UrgentLinkMan", "UrgentLinkPhone", 
                                                           "UrgentLinkManSecond", "UrgentLinkPhoneSecond", "UrgentLinkMobilePhone", "UrgentLinkEmail","CustomerCode"};
        //个人信息表插入
        private string[] Wygl_Tenement_IndividualInfoInsert = { "CustomerID", "CustomerSurName", "CustomerFirstName", "Appellation", "IDType", "IDNumber", "Gender",
                                                                "Birthday", "NativePlace", "CountryID", "ProvinceID", "CityID", "PostCode", "Address", "MailAddress", "HttpAddress",
                                                                "WorkPhone", "Fax", "Pas", "PhotofileID", "SignfileID", "HomePhone", "MobilePhone", "MobilePhone2", "MobilePhone3",
                                                                "Email", "Msn", "QQ", "IDAddress", "AssociateType", "LinkMan", "HurryPhone", "Remark", "WorkUnit", "WorkPlace",
                                                                "BankID", "BankCardNumber", "BirthPlace", "Nationality", "WorkUnitPropertyID", "WorkUnitScaleID", "LivingCity",
                                                                "ResidencePlace", "UrgentLinkAddress", "EthnicGroup", "IsResidencePlace", "ResidenceCatagory", "BankCardName", "BankAddress",
                                                                "AgreementNo", "BankAccountKind", "ReceiveInfo", "WithholdingUnitID", "BankCode", "CardTypeID", "EduLevel",
                                                                "CustomerClass", "TSStatus", "PropertyOwnershipCertificate", "AgentName", "AgentIDCard", "AgentTel", "AgentAddress",
                                                                "IsAge60", "MobileRemark", "CustomerCode"};
        //客户情况调查表插入
        private string[] CRM_CustomerInvestigateInsert = { "CustomerID", "IndustryID", "VocationID", "IsCompanyMember", "CompanyName", "DutyID", "ChargeBusiness", "EducationID",
                                                           "EarningID", "Interest", "League", "HoldCarID", "CarType", "CarPrice", "IsMarriage", "FamilyID", "HouseType", "HouseName",
                                                           "BuyIntent", "CarClubName", "SubCarType"};

        /// <summary>
        /// Cached result of the encryption setting. Null means it has not been read yet, so the
        /// first read of IsPhoneNumberEncrypt queries the database.
        /// </summary>
        private bool? isPhoneNumberEncrypt = null;

        /// <summary>
        /// Does nothing. All the column arrays are set by field initializers before this body runs.
        /// </summary>
        public CustomerInfo()
        {
        }

        /// <summary>
        /// Lazily loaded, and the value is then kept for the life of this instance. After the first
        /// read, a change to the stored setting is not seen unless the cache is reset through the
        /// setter.
        /// </summary>
        public bool? IsPhoneNumberEncrypt
        {
            get
            {
                if (isPhoneNumberEncrypt == null)
                {
                    // GetIsPhoneNumberEncrypt never returns null, so this branch runs at most once
                    // per instance unless the setter clears the cache.
                    isPhoneNumberEncrypt = GetIsPhoneNumberEncrypt();
                }
                return isPhoneNumberEncrypt;
            }
            // A non-null value overrides the database setting for this instance. Assigning null
            // makes the next get query the database again.
            set { isPhoneNumberEncrypt = value; }
        }

        
        /// <summary>
        /// 获取是否加密设置
        /// </summary>
        /// <returns></returns>
        private bool? GetIsPhoneNumberEncrypt()
        {
            // Loads the system parameter rows of type "30250008". The longest AddIndividual reads
            // the same parameter to decide whether to encrypt phone fields.
            DataTable dt = new SystemParamValue().findByType("30250008");
            // A null table or an empty table both give false, so the nullable return type never
            // actually carries null here.
            if (dt != null && dt.Rows.Count > 0)
            {
                // Only the first row counts, and only the exact text "1" means true. For example,
                // "0", "true" or " 1" all give false.
                return dt.Rows[0]["ParamValue"].ToString() == "1";
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Doubles each single quote so the text can sit inside a '...' SQL literal. For example,
        /// O'Neil becomes O''Neil. Null is returned as null, and when that null is concatenated
        /// between quotes it becomes an empty literal ''.
        /// </summary>
        private static string EscapeSqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        private static bool IsSqlVariable(string value)
        {
            // A variable needs '@' first and at least one more character. So "@" on its own, an
            // empty string or null is treated as ordinary text.
            if (value == null || value.Length < 2 || value[0] != '@')
                return false;
            for (int i = 1; i < value.Length; i++)
            {
                char c = value[i];
                // Any character other than a letter, digit, '_', '@', '#' or '$' rejects the
                // token. For example, "@ID" passes while "@I D" or "@ID;" is quoted as text.
                if (!(char.IsLetterOrDigit(c) || c == '_' || c == '@' || c == '#' || c == '$'))
                    return false;
            }
            return true;
        }

        //获取客户在分库的ID
        public long GetIDInSubDB(long id)
        {
            // The id is a long, so it enters the SQL as a plain number. NOLOCK lets the read see
            // rows that are not yet committed.
            string strSQL = "select SubCustomerInfoID from WYgl_tenement_customerInfo WITH(NOLOCK) where ID=" + id;
            DataTable dt = new DataTable();
            // Fills dt from the query. The return code is not checked, so a failed query looks the
            // same as "no row" and falls through to -1.
            DataSource.Query(strSQL, null, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                // SubCustomerInfoID is converted with PublicFuction.CNullToInt64, and the result
                // decides which id is returned.
                long sID = PublicFuction.CNullToInt64(dt.Rows[0]["SubCustomerInfoID"]);
                // A zero value means the customer id itself is used. For example, id 57 with
                // SubCustomerInfoID 0 returns 57, while SubCustomerInfoID 902 returns 902.
                if (sID == 0)
                {
                    return id;
                }
                else
                {
                    return sID;
                }
            }
            // -1 signals that no customer row has this ID.
            return -1;
        }

        //客户id在哪个子库
        // 添加客户之前，获取客户所在的分库
        public long GetSubDBID(long id)
        {
            // 2014.06.19[13] 修改获取子库id的Sql
            string strSQL = "select DBID from WYgl_tenement_customerInfo WITH(NOLOCK) where ID=" + id;
            // Same lookup pattern as GetIDInSubDB, but it reads the DBID column instead.
            DataTable dt = new DataTable();
            DataSource.Query(strSQL, null, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                // Unlike GetIDInSubDB, a zero DBID is returned as 0 and is not replaced by the
                // input id.
                return PublicFuction.CNullToInt64(dt.Rows[0]["DBID"]);
            }
            // -1 when no customer row has this ID.
            return -1;
        }

        public string FormatAdd(Hashtable ht, string[] TableName)
        {
            // Both builders start with "(" so that a Length of 1 means nothing has been added yet.
            // That check decides whether a comma goes before the next item.
            System.Text.StringBuilder strKey = new System.Text.StringBuilder("(");
            System.Text.StringBuilder strValue = new System.Text.StringBuilder("(");
            foreach (string name in TableName)
            {
                // The Hashtable indexer returns null for a missing key, so an absent key and a key
                // holding null are both skipped.
                if (ht[name] != null)
                {
                    // The escaped copy is used only in the quoted-literal branches. Variable
                    // tokens and empty strings do not use it.
                    string temp = EscapeSqlText(ht[name].ToString());
                    strKey.Append(strKey.Length == 1 ? name : "," + name);
                    // CustomerName is the only column written as an N'...' Unicode literal. Every
                    // other column gets a plain '...' literal.
                    if (name == "CustomerName")
                    {
                        // The value is chosen in this order: a variable token goes through
                        // PublicFuction.CStrToSqlStr, an empty string becomes the SQL keyword
                        // Null, and anything else becomes N'escaped text'.
                        strValue.Append((strValue.Length == 1 ? "" : ",") + (IsSqlVariable(ht[name].ToString()) ? PublicFuction.CStrToSqlStr(ht[name].ToString()) : (ht[name].ToString().Length == 0 ? "Null" : "N'" + temp + "'")));
                        continue;
                    }
                    // Same three-way choice as for CustomerName, but without the N prefix.
                    strValue.Append((strValue.Length == 1 ? "" : ",") + (IsSqlVariable(ht[name].ToString()) ? PublicFuction.CStrToSqlStr(ht[name].ToString()) : (ht[name].ToString().Length == 0 ? "Null" : "'" + temp + "'")));
                }
            }
            // Closes the column list, then adds the value list after "Values". If no name matched,
            // both lists stay as empty parentheses.
            strKey.Append(")\nValues\n");
            strKey.Append(strValue);
            strKey.Append(") \n");

            return strKey.ToString();

        }
        /// <summary>
        /// 增加个人客户信息
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>

        public long InsertIndividual(Hashtable ht)
        {
            // Filled from the final "isnull(@ID,-1)" select of the batch.
            long result = 0;

            StringBuilder commandText = new StringBuilder();
            // These variables must be declared in the same batch, because every later statement
            // refers to them.
            commandText.AppendLine("declare @ID bigint,@MaxCustomerID varchar(100)");
            // Every statement up to COMMIT TRANSACTION runs inside this one explicit transaction.
            commandText.AppendLine("BEGIN TRANSACTION");
            /*1客户表新增一条人员数据*/
            ht["CustomerID"] = "0";
            // This method changes the caller's Hashtable. CustomerID is first set to the
            // placeholder "0", and CustomerKind is forced to "1", overriding any value the caller
            // passed. After the call, ht holds these values and the CustomerID token set last.
            ht["CustomerKind"] = "1";
            // Uses the full insert column list, so login, status, dates, file and CW fields are
            // written when present in ht.
            commandText.AppendLine("    Insert Into Wygl_Tenement_CustomerInfo" + FormatAdd(ht, Wygl_Tenement_CustomerInfoInsert));
            // SCOPE_IDENTITY returns the identity of the row just inserted in this scope. Inserts
            // made by triggers do not affect it.
            commandText.AppendLine("    Select @ID=SCOPE_IDENTITY()");
            // Replaces the placeholder "0" with the identity, so CustomerID equals ID for every
            // customer created this way.
            commandText.AppendLine(" update Wygl_Tenement_CustomerInfo set CustomerID=@ID where ID=@ID ");
            // Keeps a varchar copy of the id for the investigation row, whose CustomerID is
            // written through @MaxCustomerID.
            commandText.AppendLine(" select @MaxCustomerID=@ID\t ");
            // Reads UserID from the current web session. Without an HttpContext, a session or a
            // UserID entry, this throws before any SQL is sent.
            commandText.AppendLine("    update Wygl_Tenement_CustomerInfo set UpdateUserID=" + HttpContext.Current.Session["UserID"].ToString() + " where ID=@ID ");
            /*2个人信息数据*/
            ht["CustomerID"] = "@ID";
            // CustomerID is now "@ID", which IsSqlVariable accepts, so FormatAdd writes the
            // variable unquoted. The individual row is then linked to the new customer.
            commandText.AppendLine("    Insert Into Wygl_Tenement_IndividualInfo" + FormatAdd(ht, Wygl_Tenement_IndividualInfoInsert));
            /*3客户情况调查*/
            ht["CustomerID"] = "@MaxCustomerID";
            // Switches CustomerID to "@MaxCustomerID" for the investigation insert. The insert is
            // skipped if an investigation row for that customer already exists.
            commandText.AppendLine("    if not Exists(select 1 from CRM_CustomerInvestigate WITH(NOLOCK) where CustomerID=@MaxCustomerID) ");
            // Uses only the investigation columns. Keys meant for the other tables are ignored by
            // FormatAdd.
            commandText.AppendLine("        Insert Into CRM_CustomerInvestigate" + FormatAdd(ht, CRM_CustomerInvestigateInsert));
            // Appends the statements that GetBusinessSaveString builds from @ID and the caller's
            // BCustomerType and BSpecialIdentity values. Missing values are passed on through
            // PublicFuction.CNullToStr.
            commandText.AppendLine(GetBusinessSaveString("@ID", PublicFuction.CNullToStr(ht["BCustomerType"]), PublicFuction.CNullToStr(ht["BSpecialIdentity"])));
            //客户图像上传
            if (ht["FileID"] != null)
                commandText.AppendLine("    Update System_File set FileID= " + PublicFuction.CNullToInt64(ht["FileID"]) + " where FileID=0 and DateDiff(DD,getdate(),datetime)=0 and CreateUserID=" + PublicFuction.CNullToInt64(ht["WhoInput"]));

            // When FileID is given, the System_File update placed just before this points files
            // created today by WhoInput, and still holding FileID 0, at that FileID. It runs
            // inside the same transaction.
            commandText.AppendLine("COMMIT TRANSACTION");
            // Returns the new identity, or -1 if @ID was never set.
            commandText.AppendLine(" Select isnull(@ID,-1) ");
            DataTable result1 = new DataTable();
            // Runs the whole batch as one call. The first cell of the filled table becomes the
            // result, and an empty table throws IndexOutOfRangeException.
            DataSource.Query(commandText.ToString(), null, result1);
            result = PublicFuction.CNullToInt64(result1.Rows[0][0]);

            return result;
        }
        /// <summary>
        /// A shorter create path. It writes only the few columns in the Wygl_Tenement_CustomerInfo
        /// and Wygl_Tenement_IndividualInfo arrays, has no explicit transaction, and can derive the
        /// department from the house. CustomerKind is taken from the caller here, not forced.
        /// </summary>
        public long AddIndividual(Hashtable ht)
        {
            StringBuilder sSql = new StringBuilder();

            // @MaxCustomerID is varchar(36) here, against varchar(100) in InsertIndividual.
            sSql.Append("declare @ID bigint,@MaxCustomerID varchar(36),@CurrentError int \n");

            // Either branch leaves CustomerID set to the placeholder "0" for the first insert, and
            // it is replaced once the identity is known.
            if (ht["CustomerID"] != null)
                ht["CustomerID"] = "0";
            else
                ht.Add("CustomerID", "0");

            // Only CustomerID, CustomerName, CustomerKind, HouseID, DepartmentID and OwnerIcCard
            // are written. Any other keys in ht are ignored for this table.
            sSql.Append(" Insert Into Wygl_Tenement_CustomerInfo" + FormatAdd(ht, Wygl_Tenement_CustomerInfo));
            // Captures the new identity right after the insert, before any other statement can
            // change the scope's last identity.
            sSql.Append(" Select @ID=SCOPE_IDENTITY() ");
            // 2014.4.18 更新客户表的CustomerID为自动增加列ID
            sSql.Append(" update Wygl_Tenement_CustomerInfo set CustomerID=@ID where ID=@ID ");
            sSql.Append(" select @MaxCustomerID=@ID ");
            // Requires a web session with UserID, as in InsertIndividual.
            sSql.Append(" update Wygl_Tenement_CustomerInfo set UpdateUserID=" + HttpContext.Current.Session["UserID"].ToString() + " where ID=@ID ");

            // From here on, ht["CustomerID"].ToString() gives the literal "@ID". The department
            // update and FormatAdd both rely on that to target the new row.
            ht["CustomerID"] = "@ID";
            // 2014.07.16[1] 客户归属设置为自动根据所在的房间设置
            if (ht["DepartmentID"].ToString() == "-1")
            {
                // Reached only when the caller passes DepartmentID "-1". A missing DepartmentID
                // key throws on ToString before this point.
                sSql.Append(" declare @DepartmentID varchar(20) \n");
                // Takes the house row for HouseID, follows its PrecinctID to another CRM_HouseInfo
                // row, and reads that row's departmentid. For example, house 120 with PrecinctID 8
                // and row 8 in department 3 gives the customer department 3. If nothing matches,
                // @DepartmentID stays NULL and the update writes NULL.
                sSql.Append("select @DepartmentID = departmentid from CRM_HouseInfo WITH(NOLOCK) where ID in ( select PrecinctID " 
                                                                      +" from CRM_HouseInfo WITH(NOLOCK) where ID = " + PublicFuction.CNullToInt64(ht["HouseID"]) + ") \n");
                // Appended without a separator, and the SQL batch parser still splits it from the
                // next insert. The ID here resolves to "@ID".
                sSql.Append(" Update Wygl_Tenement_CustomerInfo Set DepartmentID = @DepartmentID where ID = " + ht["CustomerID"].ToString());
            }
            // Writes CustomerID, surname, first name, HomePhone and MobilePhone only. No phone
            // encryption is applied on this path.
            sSql.Append(" Insert Into Wygl_Tenement_IndividualInfo" + FormatAdd(ht, Wygl_Tenement_IndividualInfo));
            // Returns the new identity as the last result set.
            sSql.Append(" Select @ID \n");

            DataTable result1 = new DataTable();
            DataSource.Query(sSql.ToString(), null, result1);

            // -1 when the batch produced no rows.
            if (result1.Rows.Count > 0)
                return PublicFuction.CNullToInt64(result1.Rows[0][0]);
            else
                return -1;
        }

        /// <summary>
        /// 增加个人客户信息
        /// </summary>
        /// <param name="CustomerName"></param>
        /// <param name="CustomerSurName"></param>
        /// <param name="CustomerFirstName"></param>
        /// <param name="Appellation"></param>
        /// <param name="IDType"></param>
        /// <param name="IDNumber"></param>
        /// <param name="Gender"></param>
        /// <param name="Birthday"></param>
        /// <param name="NativePlace"></param>
        /// <param name="CountryID"></param>
        /// <param name="ProvinceID"></param>
        /// <param name="CityID"></param>
        /// <param name="PostCode"></param>
        /// <param name="Address"></param>
        /// <param name="MailAddress"></param>
        /// <param name="IDAddress"></param>
        /// <param name="HttpAddress"></param>
        /// <param name="WorkPhone"></param>
        /// <param name="HomePhone"></param>
        /// <param name="MobilePhone"></param>
        /// <param name="Pas"></param>
        /// <param name="Email"></param>
        /// <param name="Msn"></param>
        /// <param name="QQ"></param>
        /// <param name="LinkMan"></param>
        /// <param name="HurryPhone"></param>
        /// <param name="Remark"></param>
        /// <param name="AssociateType"></param>
        /// <param name="LogName"></param>
        /// <param name="LogPwd"></param>
        /// <param name="NickName"></param>
        /// <param name="CardNumber"></param>
        /// <param name="Fax"></param>
        /// <param name="DepartmentID"></param>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public long AddIndividual(string CustomerName,
            string CustomerSurName,
                    string CustomerFirstName,
                    string Appellation,
                    string IDType,
                    string IDNumber,
                    string Gender,
                    string Birthday,
                    string NativePlace,
                    string CountryID,
                    string ProvinceID,
                    string CityID,
                    string PostCode,
                    string Address,
                    string MailAddress,
                    string IDAddress,
                    string HttpAddress,
                    string WorkPhone,
                    string HomePhone,
                    string MobilePhone,
                    string Pas,
                    string Email,
                    string Msn,
                    string QQ,
                    string LinkMan,
                    string HurryPhone,
                    string Remark,
                    string AssociateType,
                    string LogName,
                    string LogPwd,
                    string NickName,
                    string CardNumber,
                    string Fax,
                    string DepartmentID,
                    string UserID)
        {
            // Forwards to the longest overload. UrgentLinkAddress, WorkUnit, DutyID, WorkPlace,
            // CustomerType, BankID, BankCardNumber, Business, BussinessID and CollectionNo are
            // passed as empty strings, and needLog as false.
            return AddIndividual(CustomerName, CustomerSurName, CustomerFirstName, Appellation, IDType, IDNumber, Gender, Birthday, NativePlace, CountryID, ProvinceID, CityID, PostCode, Address, MailAddress, IDAddress,
                HttpAddress, WorkPhone, HomePhone, MobilePhone, Pas, Email, Msn, QQ, LinkMan, HurryPhone, "", Remark, AssociateType, LogName, LogPwd, NickName, CardNumber, Fax, DepartmentID, "", "", "", UserID, "", "", "", false, "", "", "");
        }

        /// <summary>
        /// Same defaults as the plain overload, except that needLog is true. The business name and
        /// id given here are then recorded with the change detail.
        /// </summary>
        public long AddIndividualWithLog(string CustomerName,
            string CustomerSurName,
                    string CustomerFirstName,
                    string Appellation,
                    string IDType,
                    string IDNumber,
                    string Gender,
                    string Birthday,
                    string NativePlace,
                    string CountryID,
                    string ProvinceID,
                    string CityID,
                    string PostCode,
                    string Address,
                    string MailAddress,
                    string IDAddress,
                    string HttpAddress,
                    string WorkPhone,
                    string HomePhone,
                    string MobilePhone,
                    string Pas,
                    string Email,
                    string Msn,
                    string QQ,
                    string LinkMan,
                    string HurryPhone,
                    string Remark,
                    string AssociateType,
                    string LogName,
                    string LogPwd,
                    string NickName,
                    string CardNumber,
                    string Fax,
                    string DepartmentID,
                    string UserID,
                    string Bussiness,
            string BussinessID)
        {
            // The only difference from the plain overload's call is true for needLog, followed by
            // Bussiness and BussinessID.
            return AddIndividual(CustomerName, CustomerSurName, CustomerFirstName, Appellation, IDType, IDNumber, Gender, Birthday, NativePlace, CountryID, ProvinceID, CityID, PostCode, Address, MailAddress, IDAddress,
                HttpAddress, WorkPhone, HomePhone, MobilePhone, Pas, Email, Msn, QQ, LinkMan, HurryPhone, "", Remark, AssociateType, LogName, LogPwd, NickName, CardNumber, Fax, DepartmentID, "", "", "", UserID, "", "", "", true, Bussiness, BussinessID, "");
        }
        public long AddIndividual(string CustomerName,
            string CustomerSurName,
                    string CustomerFirstName,
                    string Appellation,
                    string IDType,
                    string IDNumber,
                    string Gender,
                    string Birthday,
                    string NativePlace,
                    string CountryID,
                    string ProvinceID,
                    string CityID,
                    string PostCode,
                    string Address,
                    string MailAddress,
                    string IDAddress,
                    string HttpAddress,
                    string WorkPhone,
                    string HomePhone,
                    string MobilePhone,
                    string Pas,
                    string Email,
                    string Msn,
                    string QQ,
                    string LinkMan,
                    string HurryPhone,
                    string Remark,
                    string AssociateType,
                    string LogName,
                    string LogPwd,
                    string NickName,
                    string CardNumber,
                    string Fax,
                    string DepartmentID,
                    string WorkUnit,
                    string WorkPlace,
                    string UserID,
                    string CustomerType)
        {
            // Passes WorkUnit, WorkPlace and CustomerType through. DutyID, BankID, BankCardNumber,
            // UrgentLinkAddress and CollectionNo are blank, and no log is written.
            return AddIndividual(CustomerName, CustomerSurName, CustomerFirstName, Appellation, IDType, IDNumber, Gender, Birthday, NativePlace, CountryID, ProvinceID, CityID, PostCode, Address, MailAddress, IDAddress,
                HttpAddress, WorkPhone, HomePhone, MobilePhone, Pas, Email, Msn, QQ, LinkMan, HurryPhone, "", Remark, AssociateType, LogName, LogPwd, NickName, CardNumber, Fax, DepartmentID, WorkUnit, "", WorkPlace,
                UserID, CustomerType, "", "", false, "", "", "");
        }

        public long AddIndividual(string CustomerName,
                    string CustomerSurName,
                    string CustomerFirstName,
                    string Appellation,
                    string IDType,
                    string IDNumber,
                    string Gender,
                    string Birthday,
                    string NativePlace,
                    string CountryID,
                    string ProvinceID,
                    string CityID,
                    string PostCode,
                    string Address,
                    string MailAddress,
                    string IDAddress,
                    string HttpAddress,
                    string WorkPhone,
                    string HomePhone,
                    string MobilePhone,
                    string Pas,
                    string Email,
                    string Msn,
                    string QQ,
                    string LinkMan,
                    string HurryPhone,
                    string UrgentLinkAddress,
                    string Remark,
                    string AssociateType,
                    string LogName,
                    string LogPwd,
                    string NickName,
                    string CardNumber,
                    string Fax,
                    string DepartmentID,
                    string WorkUnit,
                    string WorkPlace,
                    string UserID,
                    string CustomerType,
                    string BankID,
                    string BankCardNumber)
        {
            // Adds UrgentLinkAddress, BankID and BankCardNumber. DutyID and CollectionNo stay
            // blank, and no log is written.
            return AddIndividual(CustomerName, CustomerSurName, CustomerFirstName, Appellation, IDType, IDNumber, Gender, Birthday, NativePlace, CountryID, ProvinceID, CityID, PostCode, Address, MailAddress, IDAddress, HttpAddress,
                        WorkPhone, HomePhone, MobilePhone, Pas, Email, Msn, QQ, LinkMan, HurryPhone, UrgentLinkAddress, Remark, AssociateType, LogName, LogPwd,
                        NickName, CardNumber, Fax, DepartmentID, WorkUnit, "", WorkPlace, UserID, CustomerType, BankID, BankCardNumber, false, "", "", "");
        }

        public long AddIndividual(string CustomerName,
                    string CustomerSurName,
                    string CustomerFirstName,
                    string Appellation,
                    string IDType,
                    string IDNumber,
                    string Gender,
                    string Birthday,
                    string NativePlace,
                    string CountryID,
                    string ProvinceID,
                    string CityID,
                    string PostCode,
                    string Address,
                    string MailAddress,
                    string IDAddress,
                    string HttpAddress,
                    string WorkPhone,
                    string HomePhone,
                    string MobilePhone,
                    string Pas,
                    string Email,
                    string Msn,
                    string QQ,
                    string LinkMan,
                    string HurryPhone,
                    string UrgentLinkAddress,
                    string Remark,
                    string AssociateType,
                    string LogName,
                    string LogPwd,
                    string NickName,
                    string CardNumber,
                    string Fax,
                    string DepartmentID,
                    string WorkUnit,
                    string WorkPlace,
                    string UserID,
                    string CustomerType,
                    string BankID,
                    string BankCardNumber,
                    string CollectionNo)
        {
            // Same as the previous overload, but CollectionNo is passed through.
            return AddIndividual(CustomerName, CustomerSurName, CustomerFirstName, Appellation, IDType, IDNumber, Gender, Birthday, NativePlace, CountryID, ProvinceID, CityID, PostCode, Address, MailAddress, IDAddress, HttpAddress,
                        WorkPhone, HomePhone, MobilePhone, Pas, Email, Msn, QQ, LinkMan, HurryPhone, UrgentLinkAddress, Remark, AssociateType, LogName, LogPwd,
                        NickName, CardNumber, Fax, DepartmentID, WorkUnit, "", WorkPlace, UserID, CustomerType, BankID, BankCardNumber, false, "", "", CollectionNo);
        }

        public long AddIndividual(string CustomerName,
                    string CustomerSurName,
                    string CustomerFirstName,
                    string Appellation,
                    string IDType,
                    string IDNumber,
                    string Gender,
                    string Birthday,
                    string NativePlace,
                    string CountryID,
                    string ProvinceID,
                    string CityID,
                    string PostCode,
                    string Address,
                    string MailAddress,
                    string IDAddress,
                    string HttpAddress,
                    string WorkPhone,
                    string HomePhone,
                    string MobilePhone,
                    string Pas,
                    string Email,
                    string Msn,
                    string QQ,
                    string LinkMan,
                    string HurryPhone,
                    string UrgentLinkAddress,
                    string Remark,
                    string AssociateType,
                    string LogName,
                    string LogPwd,
                    string NickName,
                    string CardNumber,
                    string Fax,
                    string DepartmentID,
                    string WorkUnit,
                    string DutyID,
                    string WorkPlace,
                    string UserID,
                    string CustomerType,
                    string BankID,
                    string BankCardNumber,
                    bool needLog,
                    string Business,
            string BussinessID)
        {
            // Exposes logging and DutyID. Only CollectionNo is defaulted, to an empty string.
            return AddIndividual(CustomerName, CustomerSurName, CustomerFirstName, Appellation, IDType, IDNumber, Gender, Birthday, NativePlace, CountryID, ProvinceID, CityID, PostCode, Address, MailAddress, IDAddress, HttpAddress,
                       WorkPhone, HomePhone, MobilePhone, Pas, Email, Msn, QQ, LinkMan, HurryPhone, UrgentLinkAddress, Remark, AssociateType, LogName, LogPwd,
                       NickName, CardNumber, Fax, DepartmentID, WorkUnit, DutyID, WorkPlace, UserID, CustomerType, BankID, BankCardNumber, needLog, Business, BussinessID, "");
        }

        /// <summary>
        /// Builds and runs one transactional batch that inserts the customer row, the individual
        /// row and an investigation row holding only DutyID. It returns the new ID, or 0 if an
        /// insert reported an error. When needLog is true, it also records a change detail after
        /// the batch.
        /// </summary>
        public long AddIndividual(string CustomerName,
                    string CustomerSurName,
                    string CustomerFirstName,
                    string Appellation,
                    string IDType,
                    string IDNumber,
                    string Gender,
                    string Birthday,
                    string NativePlace,
                    string CountryID,
                    string ProvinceID,
                    string CityID,
                    string PostCode,
                    string Address,
                    string MailAddress,
                    string IDAddress,
                    string HttpAddress,
                    string WorkPhone,
                    string HomePhone,
                    string MobilePhone,
                    string Pas,
                    string Email,
                    string Msn,
                    string QQ,
                    string LinkMan,
                    string HurryPhone,
                    string UrgentLinkAddress,
                    string Remark,
                    string AssociateType,
                    string LogName,
                    string LogPwd,
                    string NickName,
                    string CardNumber,
                    string Fax,
                    string DepartmentID,
                    string WorkUnit,
                    string DutyID,
                    string WorkPlace,
                    string UserID,
                    string CustomerType,
                    string BankID,
                    string BankCardNumber,
                    bool needLog,
                    string Business,
            string BussinessID,
            string CollectionNo)
        {
            // Reads the encryption parameter directly instead of through the cached
            // IsPhoneNumberEncrypt, so every call queries it. Only the exact value "1" turns
            // encryption on.
            DataTable dtparams = new SystemParamValue().findByType("30250008");
            if (dtparams != null && dtparams.Rows.Count > 0 && dtparams.Rows[0]["ParamValue"].ToString() == "1")
            {
                // WorkPhone, HomePhone, MobilePhone, Fax and Pas are encrypted with
                // PublicFuction.Encrypt, and a null or empty value becomes "". Other contact
                // fields, such as HurryPhone, Email and QQ, are stored as given.
                WorkPhone = string.IsNullOrEmpty(WorkPhone) ? "" : PublicFuction.Encrypt(WorkPhone);
                HomePhone = string.IsNullOrEmpty(HomePhone) ? "" : PublicFuction.Encrypt(HomePhone);
                MobilePhone = string.IsNullOrEmpty(MobilePhone) ? "" : PublicFuction.Encrypt(MobilePhone);
                Fax = string.IsNullOrEmpty(Fax) ? "" : PublicFuction.Encrypt(Fax);
                Pas = string.IsNullOrEmpty(Pas) ? "" : PublicFuction.Encrypt(Pas);
            }
            DataTable result = new DataTable();

            try
            {
                // @MaxCustomerID starts at 0 and serves as the placeholder CustomerID for the
                // first insert. CustomerKind is the literal 1, and UserID fills both WhoInput and
                // UpdateUserID. @@Error is read right after each insert. A non-zero value rolls
                // back and skips the later inserts, and the final select then returns 0 instead of
                // @MaxID. Null string arguments become '' when concatenated between the quotes.
                string sql = "declare @MaxID bigint,@MaxCustomerID varchar(36),@CurrentError int \n" +
                   "begin transaction \n" +
                   "select @MaxCustomerID = 0 \n" +
                   "insert into Wygl_Tenement_CustomerInfo(CustomerID,CustomerName,CustomerKind,CardNumber,LogName,LogPwd,NickName,WhoInput,DepartmentID,CustomerType,UpdateUserID) \n" +
                   "values(@MaxCustomerID,'" + EscapeSqlText(CustomerName) + "',1,'" + EscapeSqlText(CardNumber) + "','" + EscapeSqlText(LogName) + "','" + EscapeSqlText(LogPwd) + "','" + EscapeSqlText(NickName) + "','" + EscapeSqlText(UserID) + "','" + EscapeSqlText(DepartmentID) + "','" + EscapeSqlText(CustomerType) + "','" + EscapeSqlText(UserID) + "') \n" +
                   "select @CurrentError = @@Error \n" +
                   "select @MaxID= SCOPE_IDENTITY() \n" +
                   "update Wygl_Tenement_CustomerInfo set CustomerID=@MaxID where ID=@MaxID\t \n" +
                   "select @MaxCustomerID=@MaxID\t \n" +
                   "if @CurrentError<>0 \n" +
                   "begin \n" +
                   "    rollback transaction \n" +
                   "end \n" +
                   "else begin \n" +
                   "    insert into Wygl_Tenement_IndividualInfo(CustomerID,CustomerSurName,CustomerFirstName,Appellation,IDType,IDNumber,Gender, \n" +
                   "        Birthday,NativePlace,CountryID,ProvinceID,CityID,PostCode,Address,MailAddress,IDAddress,HttpAddress,WorkPhone,HomePhone, \n" +
                   "        MobilePhone,Pas,Email,Msn,QQ,LinkMan,HurryPhone,UrgentLinkAddress,AssociateType,Fax,Remark,WorkUnit,WorkPlace,BankID,BankCardNumber,CollectionNo) \n" +
                   "    values(@MaxID,'" + EscapeSqlText(CustomerSurName) + "','" + EscapeSqlText(CustomerFirstName) + "','" + EscapeSqlText(Appellation) + "','" + EscapeSqlText(IDType) + "','" + EscapeSqlText(IDNumber) + "','" + EscapeSqlText(Gender) + "', \n" +
                   "'" + EscapeSqlText(Birthday) + "','" + EscapeSqlText(NativePlace) + "','" + EscapeSqlText(CountryID) + "','" + EscapeSqlText(ProvinceID) + "','" + EscapeSqlText(CityID) + "','" + EscapeSqlText(PostCode) + "','" + EscapeSqlText(Address) + "','" + EscapeSqlText(MailAddress) + "', \n" +
                   "'" + EscapeSqlText(IDAddress) + "','" + EscapeSqlText(HttpAddress) + "','" + EscapeSqlText(WorkPhone) + "','" + EscapeSqlText(HomePhone) + "','" + EscapeSqlText(MobilePhone) + "','" + EscapeSqlText(Pas) + "','" + EscapeSqlText(Email) + "','" + EscapeSqlText(Msn) + "','" + EscapeSqlText(QQ) + "','" + EscapeSqlText(LinkMan) + "', \n" +
                   "'" + EscapeSqlText(HurryPhone) + "','" + EscapeSqlText(UrgentLinkAddress) + "','" + EscapeSqlText(AssociateType) + "','" + EscapeSqlText(Fax) + "','" + EscapeSqlText(Remark) + "','" + EscapeSqlText(WorkUnit) + "','" + EscapeSqlText(WorkPlace) + "','" + EscapeSqlText(BankID) + "','" + EscapeSqlText(BankCardNumber) + "','" + EscapeSqlText(CollectionNo) + "') \n" +
                   "    select @CurrentError = @@Error \n" +
                   "    if @CurrentError<>0 \n" +
                   "    begin \n" +
                   "        rollback transaction \n" +
                   "    end \n" +
                   "    else \n" +
                   "    begin \n" +
                   "        INSERT INTO CRM_CustomerInvestigate(CustomerID,DutyID) VALUES(@MaxCustomerID,'" + EscapeSqlText(DutyID) + "')     end \n" +
                   "end \n" +
                   "select case when @CurrentError<>0 then 0 else @MaxID end MaxID \n" +
                   "commit transaction \r\n";

                // A negative ReturnCode from DataSource.Query is turned into an exception carrying
                // its message.
                ReturnCode rc = DataSource.Query(sql, null, result);
                if (rc.Code < 0)
                {
                    throw new Exception(rc.Message);
                }
                // When needLog is true, a change detail is recorded after the batch. It uses the
                // MaxID the batch returned, which is "0" when the inserts were rolled back.
                if (needLog)
                {
                    string customerid = result.Rows[0]["MaxID"].ToString();
                    // Content is a ';'-separated list of label:value pairs. HomePhone and
                    // MobilePhone here hold the encrypted values whenever encryption was applied
                    // above.
                    string content = "客户姓名:" + CustomerName;
                    content += ";居住地址:" + Address;
                    content += ";家庭电话:" + HomePhone;
                    content += ";手机:" + MobilePhone;
                    content += ";性别:" + Gender;
                    // Records the change under the business name and id. The acting user comes
                    // from UserID, converted to a number with PublicFuction.CStrToInt64.
                    rc = AddCustomerChangeDetail(customerid, Business, content,
                        PublicFuction.CStrToInt64(UserID), BussinessID);
                    if (rc.Code < 0)
                    {
                        throw new Exception(rc.Message);
                    }
                }
                // Returns the new customer ID, or 0 when the batch rolled back.
                return PublicFuction.CNullToInt64(result.Rows[0]["MaxID"]);
            }
            catch (Exception ex)
            {
                // Callers get a plain Exception with only the original message. The inner
                // exception is not attached.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Forwards every argument to the EditIndividual overload that takes two further trailing
        /// strings, passing empty strings for both.
        /// </summary>
        public void EditIndividual(string CustomerName,
                    string CustomerSurName,
                    string CustomerFirstName,
                    string Appellation,
                    string IDType,
                    string IDNumber,
                    string Gender,
                    string Birthday,
                    string NativePlace,
                    string CountryID,
                    string ProvinceID,
                    string CityID,
                    string PostCode,
                    string Address,
                    string MailAddress,
                    string IDAddress,
                    string HttpAddress,
                    string WorkPhone,
                    string HomePhone,
                    string MobilePhone,
                    string Pas,
                    string Email,
                    string Msn,
                    string QQ,
                    string LinkMan,
                    string HurryPhone,
                    string Remark,
                    string AssociateType,
                    string LogName,
                    string LogPwd,
                    string NickName,
                    string CardNumber,
                    string Fax,
            string HouseID,
            string TableFlag,
            string CustomerID,
            string DepartmentID)
        {
            EditIndividual(CustomerName, CustomerSurName, CustomerFirstName, Appellation, IDType, IDNumber, Gender, Birthday,
                        NativePlace, CountryID, ProvinceID, CityID, PostCode, Address, MailAddress, IDAddress, HttpAddress,
                        WorkPhone, HomePhone, MobilePhone, Pas, Email, Msn, QQ, LinkMan, HurryPhone, Remark, AssociateType, LogName, LogPwd,
                        NickName, CardNumber, Fax, HouseID, TableFlag, CustomerID, DepartmentID, "", "");
        }


    }
}
