/*
 * Edits and reads individual customer records through COSystemLib's DataSource, passing values as
 * named parameters in a ParameterList. Several EditIndividual overloads and EditReferrerInfo write
 * one customer's main row and individual-info row in a single T-SQL batch wrapped in a
 * transaction. Before writing, they encrypt phone-type values when the first row of a system
 * parameter type holds "1". The Hashtable overload builds its SET lists through JoinUpdateSql,
 * which registers table-prefixed parameters through AddUpdateParameter in the one shared
 * ParameterList. Banksave and deleteCustomerBank keep per-house bank account rows, while the query
 * methods read the customer tables, and the two Find methods pass their results through
 * DecryptPhone. Most methods catch failures and re-throw them as a plain Exception that carries
 * only the message text.
 */
using System;
using COSystemLib;
using COSystemLib.Base;
using System.Data;
using System.Data.SqlClient;
using System.Collections;
using COSystemLib.Ado;
using System.Web;



namespace WyglClass
{
    namespace Tenement
    {

        public partial class CustomerInfo
        {
            /*租售修改客户信息使用保存*/public void EditIndividual(string CustomerName,
               string CustomerSurName, string CustomerFirstName, string Appellation, string IDType, string IDNumber
               , string Gender, string Birthday, string NativePlace, string CountryID, string ProvinceID, string CityID
               , string PostCode, string Address, string MailAddress, string IDAddress, string HttpAddress, string WorkPhone
               , string HomePhone, string MobilePhone, string Pas, string Email, string Msn, string QQ, string LinkMan
               , string HurryPhone, string Remark, string AssociateType, string LogName, string LogPwd, string NickName
               , string CardNumber, string Fax, string HouseID, string TableFlag, string CustomerID, string DepartmentID,
               string WorkUnit, string WorkPlace)
            {
                // Errors inside this block, including a negative ReturnCode, reach the catch
                // below. They are re-thrown as a new System.Exception with the same Message, so
                // callers see neither the original exception type nor its stack.
                try
                {
                    COSystemLib.Ado.SystemParamValue pa = new SystemParamValue();
                    // Phone-type fields are encrypted only when the first row of this parameter
                    // type has ParamValue "1". If the type has no rows, nothing is encrypted.
                    DataTable dts = pa.findByType("30250008");
                    if (dts.Rows.Count > 0 && dts.Rows[0]["ParamValue"].ToString() == "1")
                    {
                        // A null or empty phone becomes "" and is not encrypted, so Encrypt only
                        // ever receives non-empty text. Pas goes through the same encryption as
                        // the phone numbers.
                        WorkPhone = System.String.IsNullOrEmpty(WorkPhone) ? "" : 
           PublicFuction.Encrypt(WorkPhone);
                        HomePhone = System.String.IsNullOrEmpty(HomePhone) ? "" : 
           PublicFuction.Encrypt(HomePhone);
                        MobilePhone = System.String.IsNullOrEmpty(MobilePhone) ? "" : PublicFuction.Encrypt(MobilePhone);
                        Fax = System.String.IsNullOrEmpty(Fax) ? "" : 
           PublicFuction.Encrypt(Fax);
                        Pas = System.String.IsNullOrEmpty(Pas) ? "" : 
           PublicFuction.Encrypt(Pas);
                    }
                    // Every value is null-coalesced to "", so no parameter ever carries a null.
                    // Free-text fields are declared with size 4000, and the ID-like fields further
                    // down use size 100.
                    ParameterList para = new ParameterList();
                    para.addParameter("@CustomerName", SqlDbType.VarChar, 4000, CustomerName ?? "");
                    para.addParameter("@CustomerSurName", SqlDbType.VarChar, 4000, CustomerSurName ?? "");
                    para.addParameter("@CustomerFirstName", SqlDbType.VarChar, 4000, CustomerFirstName ?? "");
                    para.addParameter("@Appellation", SqlDbType.VarChar, 4000, Appellation ?? "");
                    para.addParameter("@IDType", SqlDbType.VarChar, 4000, IDType ?? "");
                    para.addParameter("@IDNumber", SqlDbType.VarChar, 4000, IDNumber ?? "");
                    para.addParameter("@Gender", SqlDbType.VarChar, 4000, Gender ?? "");
                    para.addParameter("@Birthday", SqlDbType.VarChar, 4000, Birthday ?? "");
                    para.addParameter("@NativePlace", SqlDbType.VarChar, 4000, NativePlace ?? "");
                    para.addParameter("@CountryID", SqlDbType.VarChar, 4000, CountryID ?? "");
                    para.addParameter("@ProvinceID", SqlDbType.VarChar, 4000, ProvinceID ?? "");
                    para.addParameter("@CityID", SqlDbType.VarChar, 4000, CityID ?? "");
                    para.addParameter("@PostCode", SqlDbType.VarChar, 4000, PostCode ?? "");
                    para.addParameter("@Address", SqlDbType.VarChar, 4000, Address ?? "");
                    para.addParameter("@MailAddress", SqlDbType.VarChar, 4000, MailAddress ?? "");
                    para.addParameter("@IDAddress", SqlDbType.VarChar, 4000, IDAddress ?? "");
                    para.addParameter("@HttpAddress", SqlDbType.VarChar, 4000, HttpAddress ?? "");
                    para.addParameter("@WorkPhone", SqlDbType.VarChar, 4000, WorkPhone ?? "");
                    para.addParameter("@HomePhone", SqlDbType.VarChar, 4000, HomePhone ?? "");
                    para.addParameter("@MobilePhone", SqlDbType.VarChar, 4000, MobilePhone ?? "");
                    para.addParameter("@Pas", SqlDbType.VarChar, 4000, Pas ?? "");
                    para.addParameter("@Email", SqlDbType.VarChar, 4000, Email ?? "");
                    para.addParameter("@Msn", SqlDbType.VarChar, 4000, Msn ?? "");
                    para.addParameter("@QQ", SqlDbType.VarChar, 4000, QQ ?? "");
                    para.addParameter("@LinkMan", SqlDbType.VarChar, 4000, LinkMan ?? "");
                    para.addParameter("@HurryPhone", SqlDbType.VarChar, 4000, HurryPhone ?? "");
                    para.addParameter("@Remark", SqlDbType.VarChar, 4000, Remark ?? "");
                    para.addParameter("@AssociateType", SqlDbType.VarChar, 4000, AssociateType ?? "");
                    para.addParameter("@LogName", SqlDbType.VarChar, 4000, LogName ?? "");
                    para.addParameter("@LogPwd", SqlDbType.VarChar, 4000, LogPwd ?? "");
                    para.addParameter("@NickName", SqlDbType.VarChar, 4000, NickName ?? "");
                    para.addParameter("@CardNumber", SqlDbType.VarChar, 4000, CardNumber ?? "");
                    para.addParameter("@Fax", SqlDbType.VarChar, 4000, Fax ?? "");
                    para.addParameter("@HouseID", SqlDbType.VarChar, 100, HouseID ?? "");
                    para.addParameter("@TableFlag", SqlDbType.VarChar, 100, TableFlag ?? "");
                    para.addParameter("@CustomerID", SqlDbType.VarChar, 100, CustomerID ?? "");
                    para.addParameter("@DepartmentID", SqlDbType.VarChar, 100, DepartmentID ?? "");
                    para.addParameter("@WorkUnit", SqlDbType.VarChar, 4000, WorkUnit ?? "");
                    para.addParameter("@WorkPlace", SqlDbType.VarChar, 4000, WorkPlace ?? "");
                    // The batch runs in this order. It updates the customer row, clears
                    // IsMainHouse on all of the customer's rent and sales rows, and then sets
                    // exactly one main house. When TableFlag is '0' it marks the Sales row for
                    // HouseID with TenementStatus '1'; any other flag marks the RentMaster row for
                    // HouseID with IsCeased '1'. Clearing before setting is what leaves a single
                    // main house. For example, with TableFlag "1" and HouseID "H", every sales
                    // flag ends at '0' and only the rent row for H ends at '1'. UpdateUserID is
                    // read from the session and spliced into the text, so a current HttpContext
                    // and a UserID session value are required.
                    string sql =
                          "begin transaction \n"
                         + " update Wygl_Tenement_CustomerInfo set CustomerName=@CustomerName"
            + ",CardNumber=@CardNumber,"
            + " LogName=@LogName,LogPwd=@LogPwd,NickName=@NickName,HouseID=@HouseID,DepartmentID=@DepartmentID,"
                    + "UpdateUserID=" + System.Web.HttpContext.Current.Session["UserID"].ToString() + ""
                         + " where ID=@CustomerID\n"
                         + " if @@Error<>0 \n"
                         + " begin \n"
                         + "  rollback transaction \n"
                         + " end \n"
                         + ";update Wygl_Tenement_RentMaster set IsMainHouse='0' where RentCustomerID=@CustomerID and IsMainHouse='1' \n"
                         + ";update Wygl_Tenement_Sales set IsMainHouse='0' where CustomerID=@CustomerID and IsMainHouse='1' \n"
                         + "if (@TableFlag='0') \n"
                         + "begin \n"
                         + "update Wygl_Tenement_Sales set IsMainHouse='1' where CustomerID=@CustomerID and HouseID=@HouseID and TenementStatus='1' end \n"
                         + "else \n"
                         + "begin \n"
                         + "update Wygl_Tenement_RentMaster set IsMainHouse='1' where RentCustomerID=@CustomerID and HouseID=@HouseID and IsCeased='1' "
                         + " end \n"
                         + ";update Wygl_Tenement_IndividualInfo set CustomerSurName = @CustomerSurName"
                         + ",CustomerFirstName=@CustomerFirstName,Appellation=@Appellation"
            + ",IDType=@IDType,IDNumber=@IDNumber,Gender=@Gender,Birthday="
            + "@Birthday,NativePlace=@NativePlace,CountryID=@CountryID,ProvinceID="
            + "@ProvinceID,CityID=@CityID,PostCode=@PostCode,Address=@Address,MailAddress="
            + "@MailAddress,IDAddress=@IDAddress,HttpAddress=@HttpAddress,WorkPhone="
            + "@WorkPhone,HomePhone=@HomePhone,MobilePhone=@MobilePhone,Pas="
            + "@Pas,Email=@Email,Msn=@Msn,QQ=@QQ,LinkMan=@LinkMan,"
            + "Fax=@Fax,Remark=@Remark,WorkUnit=@WorkUnit,WorkPlace=@WorkPlace,\n"
         + "HurryPhone=@HurryPhone,AssociateType=@AssociateType "
                         + " where CustomerID=@CustomerID \n"
                         + " if @@Error<>0 \n"
                         + " begin \n"
                         + "     rollback transaction \n"
                         + " end \n"
                         + " commit transaction \n";
                    // DataSource.Execute reports failure through a negative ReturnCode.Code rather
                    // than by throwing. The check turns that code into an exception carrying
                    // rc.Message.
                    ReturnCode rc = DataSource.Execute(sql, para);
                    if (rc.Code < 0)
                    {
                        throw new System.Exception(rc.Message);
                    }
                }
                catch (System.Exception ex)
                {
                    throw new System.Exception(ex.Message);
                }
            }

            /*线索审批时使用*/public void EditIndividual(string CustomerName, string Address, string HomePhone, string MobilePhone, string CustomerID, int Sex)
            {
                // Fills the extended overload with defaults. cardType -1 leaves out @CardType, and
                // DateTime.MinValue is later sent as 1900-01-01. Business is null, UserID is 0,
                // and BussinessID, WorkUnit and DutyID are empty.
                this.EditIndividual(CustomerName, Address, HomePhone, MobilePhone, CustomerID, Sex, -1, null, DateTime.MinValue, false, null, 0, "", "", "");
            }
            /*线索审批时使用*/public void EditIndividual(string CustomerName, string Address, string HomePhone, string MobilePhone, string CustomerID, int Sex, int cardType, string cardNO, DateTime customerBirthday, bool needLog, string Business, long UserID, string BussinessID, string WorkUnit, string DutyID)
            {
                // An ID that converts to 0 is rejected before the try block. Its
                // NSBusinessException therefore reaches the caller with its own type and is not
                // rewrapped.
                long customerId = PublicFuction.CNullToInt64(CustomerID);
                if (customerId == 0)
                {
                    throw new NSBusinessException("更新客户信息时失败,原因:错误的客户编号.");
                }
                try
                {
                    COSystemLib.Ado.SystemParamValue pa = new SystemParamValue();
                    DataTable dts = pa.findByType("30250008");
                    if (dts.Rows.Count > 0 && dts.Rows[0]["ParamValue"].ToString() == "1")
                    {
                        // Unlike the full edit, empty or null phones are passed through unchanged,
                        // so a null HomePhone stays null.
                        if (!string.IsNullOrEmpty(HomePhone))
                        {
                            HomePhone = PublicFuction.Encrypt(HomePhone);
                        }
                        if (!string.IsNullOrEmpty(MobilePhone))
                        {
                            MobilePhone = PublicFuction.Encrypt(MobilePhone);
                        }
                    }
                    // The first character becomes the surname and the rest becomes the first name.
                    // "ABC" gives "A" and "BC", while a one-character or empty name leaves both
                    // parts as "".
                    string sCustomerSurName = "";
                    string sCustomerFirstName = "";
                    if (!string.IsNullOrEmpty(CustomerName) && CustomerName.Length > 1)
                    {
                        sCustomerSurName = CustomerName.Substring(0, 1);
                        sCustomerFirstName = CustomerName.Substring(1);
                    }

                    //添加参数
                    ParameterList para = new ParameterList();
                    para.addParameter("@Address", SqlDbType.VarChar, 100, Address);
                    para.addParameter("@HomePhone", SqlDbType.VarChar, 100, HomePhone);
                    para.addParameter("@MobilePhone", SqlDbType.VarChar, 100, MobilePhone);
                    // @CardType is added only for a positive card type, so the default -1 sends no
                    // such parameter to the procedure.
                    if (cardType > 0)
                    {//当证件类型为空或小于0时不取值
                        para.addParameter("@CardType", SqlDbType.VarChar, 100, cardType);
                    }
                    para.addParameter("@CardNO", SqlDbType.VarChar, 100, cardNO);
                    // DateTime.MaxValue means no @Birthday parameter is sent. DateTime.MinValue is
                    // replaced by 1900-01-01 first, so the short overload always sends 1900-01-01.
                    if (customerBirthday != DateTime.MaxValue)
                    {
                        if (customerBirthday == DateTime.MinValue)
                            customerBirthday = Convert.ToDateTime("1900-01-01");
                        para.addParameter("@Birthday", SqlDbType.DateTime, 0, customerBirthday);
                    }
                    para.addParameter("@CustomerID", SqlDbType.BigInt, 0, customerId);
                    para.addParameter("@CustomerName", SqlDbType.VarChar, 200, CustomerName);
                    para.addParameter("@CustomerSurName", SqlDbType.VarChar, 200, sCustomerSurName);
                    para.addParameter("@CustomerFirstName", SqlDbType.VarChar, 200, sCustomerFirstName);
                    // The int Sex is passed as a one-character Char parameter, for example 1
                    // becomes "1".
                    para.addParameter("@Gender", SqlDbType.Char, 1, Sex);
                    para.addParameter("@Business", SqlDbType.VarChar, 100, Business);
                    para.addParameter("@BusinessID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(BussinessID));
                    para.addParameter("@OpUserID", SqlDbType.BigInt, 0, UserID);
                    para.addParameter("@WorkUnit", SqlDbType.VarChar, 100, WorkUnit);
                    para.addParameter("@DutyID", SqlDbType.VarChar, 100, DutyID);
                    // The stored procedure receives all the parameters above. Its result is not
                    // read here, so only an exception thrown by RunProc reaches the catch.
                    DataSource.RunProc("Update_CustomerInfo_By_Clue", para);
                }
                catch (System.Exception ex)
                {
                    throw new System.Exception(ex.Message);
                }
            }
            /*线索审批时使用*/public void EditReferrerInfo(string CustomerName, string MobilePhone, string MobilePhone2, string HomePhone, string WorkUint, string CustomerID)
            {
                // Same wrapping as the full edit: a negative ReturnCode or any exception ends in a
                // plain Exception that carries the message.
                try
                {
                    COSystemLib.Ado.SystemParamValue pa = new SystemParamValue();
                    DataTable dts = pa.findByType("30250008");
                    if (dts.Rows.Count > 0 && dts.Rows[0]["ParamValue"].ToString() == "1")
                    {
                        // With encryption on, null or empty phones become "". This changes the
                        // null checks further down.
                        MobilePhone = System.String.IsNullOrEmpty(MobilePhone) ? "" : PublicFuction.Encrypt(MobilePhone);
                        MobilePhone2 = System.String.IsNullOrEmpty(MobilePhone2) ? "" : PublicFuction.Encrypt(MobilePhone2);
                        HomePhone = System.String.IsNullOrEmpty(HomePhone) ? "" : PublicFuction.Encrypt(HomePhone);
                    }
                    // Applies the same one-character surname split as the clue overload, so a name
                    // shorter than two characters clears both name parts.
                    string sCustomerSurName = "";
                    string sCustomerFirstName = "";
                    if (!string.IsNullOrEmpty(CustomerName) && CustomerName.Length > 1)
                    {
                        sCustomerSurName = CustomerName.Substring(0, 1);
                        sCustomerFirstName = CustomerName.Substring(1);
                    }
                    ParameterList para = new ParameterList();
                    para.addParameter("@CustomerName", SqlDbType.VarChar, 4000, CustomerName ?? "");
                    para.addParameter("@CustomerID", SqlDbType.VarChar, 100, CustomerID ?? "");
                    para.addParameter("@MobilePhone", SqlDbType.VarChar, 4000, MobilePhone ?? "");
                    para.addParameter("@CustomerSurName", SqlDbType.VarChar, 4000, sCustomerSurName);
                    para.addParameter("@CustomerFirstName", SqlDbType.VarChar, 4000, sCustomerFirstName);
                    // Each optional parameter here is paired with a matching conditional column in
                    // the SET clause below, and the two must test the same null condition.
                    // MobilePhone2 is written to the WorkPhone column. When encryption is on,
                    // MobilePhone2 and HomePhone can no longer be null, so their columns are
                    // always written, possibly as "".
                    if (MobilePhone2 != null)
                    {
                        para.addParameter("@WorkPhone", SqlDbType.VarChar, 4000, MobilePhone2);
                    }
                    if (HomePhone != null)
                    {
                        para.addParameter("@HomePhone", SqlDbType.VarChar, 4000, HomePhone);
                    }
                    if (WorkUint != null)
                    {
                        para.addParameter("@WorkUnit", SqlDbType.VarChar, 4000, WorkUint);
                    }
                    // Unlike the full edit, the main-house flags are left untouched, so both
                    // tables keep the customer's current main house.
                    string sql =
                          "begin transaction \n"
                         + " update Wygl_Tenement_CustomerInfo set CustomerName=@CustomerName"
                    + ",UpdateUserID=" + System.Web.HttpContext.Current.Session["UserID"].ToString() + ""
                         + " where ID=@CustomerID\n"
                         + " if @@Error<>0 \n"
                         + " begin \n"
                         + "  rollback transaction \n"
                         + " end \n"
                         + ";update Wygl_Tenement_IndividualInfo set MobilePhone=@MobilePhone,CustomerSurName=@CustomerSurName"
                         + ",CustomerFirstName=@CustomerFirstName" + (MobilePhone2 == null ? "" : ",WorkPhone=@WorkPhone") + (HomePhone == null ? "" : ",HomePhone=@HomePhone") + (WorkUint == null ? "" : ",WorkUnit=@WorkUnit") + " "
                         + " where CustomerID=@CustomerID \n"
                         + " if @@Error<>0 \n"
                         + " begin \n"
                         + "  rollback transaction \n"
                         + " end \n"
                         + " commit transaction \n";
                    // The whole batch goes in one Execute call, so both updates share the
                    // transaction opened in the SQL text.
                    ReturnCode rc = DataSource.Execute(sql, para);
                    if (rc.Code < 0)
                    {
                        throw new System.Exception(rc.Message);
                    }
                }
                catch (System.Exception ex)
                {
                    throw new System.Exception(ex.Message);
                }
            }
            /*MIS客户信息修改方法*/public void EditIndividual(Hashtable Ht, string CustomerID)
            {
                // Treats the edit as one on an existing customer, so the business-tag SQL and the
                // System_File update are included.
                EditIndividual(Ht, CustomerID, false);
            }
            /*MIS客户信息修改方法*/public void EditIndividual(Hashtable Ht, string CustomerID, bool isNew)
            {
                try
                {
                    // A null CustomerID returns without any change or error. An empty string is
                    // not caught by this check.
                    if (CustomerID == null)
                    {
                        return;
                    }
                    string preSql = string.Empty;   // 可能带有的前置SQL
                    int DeveloperOrSales = 0;//0:去除置业顾问按钮房地产开发商  1:去除房地产开发商按钮是置业顾问
                    string customerType = PublicFuction.CNullToStr(Ht["sCustomerType"]);
                    string bankID = PublicFuction.CNullToStr(Ht["sBankID"]);
                    // DeveloperOrSales is taken from the fourth character of sCustomerType, and
                    // only when the type is longer than four characters. "10011" gives index 3,
                    // which is "1", so the value is 1. A four-character type leaves it at 0.
                    if (customerType != "" && customerType.Length > 4)
                    {
                        DeveloperOrSales = PublicFuction.CNullToInt((customerType).Substring(3, 1));
                    }
                    ParameterList para = new ParameterList();
                    para.addParameter("@EditCustomerID", SqlDbType.VarChar, 100, CustomerID);
                    // The prefix reads the stored CustomerType. If its fourth character differs
                    // from DeveloperOrSales, it sets @IsDeveloper to 1. SQL SUBSTRING counts from
                    // 1, so position 4 matches C# index 3. A null stored type makes the comparison
                    // unknown, which leaves @IsDeveloper null, and CustomerTypeUpdateTime keeps
                    // its old value.
                    preSql =
                    @" declare @CustomerType varchar(100),@IsDeveloper int
                            select @CustomerType=CustomerType from Wygl_Tenement_CustomerInfo with(nolock) where ID= @EditCustomerID
                            if SUBSTRING(@CustomerType,4,1) != '" + DeveloperOrSales + @"'
                            begin
                                select @IsDeveloper=1
                            end
                            ";

                    // JoinUpdateSql with prefix "Info" adds parameters named like
                    // @InfoCustomerName to para. Each table gets its own prefix, so a column
                    // present in two tables gets two distinct parameter names in the shared list.
                    string sql = preSql + " begin transaction \n"
                         + "		update Wygl_Tenement_CustomerInfo set "
                         + JoinUpdateSql(Ht, params1, para, "Info") + ",UpdateUserID=" + System.Web.HttpContext.Current.Session["UserID"].ToString()
                         //动态记录客户类别修改时间
                         + @",CustomerTypeUpdateTime=CASE WHEN isnull(@IsDeveloper,0)=1 THEN GETDATE() ELSE CustomerTypeUpdateTime END"
                         + " where ID=@EditCustomerID \n"
                         + "     if @@Error<>0 \n"
                         + $"			begin \n"
                         + $"				rollback transaction \n"
                         + $"			end \n";

                    // A missing IndividualInfo row is created with only CustomerID, so the update
                    // that follows always has a row to change.
                    sql += " if not exists( select 1 from Wygl_Tenement_IndividualInfo WITH(NOLOCK) where CustomerID = @EditCustomerID) \n"
                        + "  begin \n"
                        + "     insert into Wygl_Tenement_IndividualInfo(CustomerID) select @EditCustomerID \n"
                        + "  end \n"
                        + " update Wygl_Tenement_IndividualInfo set "
                        + JoinUpdateSql(Ht, params2, para, "Individual")
                        + " where CustomerID=@EditCustomerID \n"
                        + "		if @@Error<>0 \n"
                        + $"			begin \n"
                        + $"				rollback transaction \n"
                        + $"			end \n";

                    // CRM_CustomerInvestigate is keyed by the CustomerInfo.CustomerID column
                    // rather than by ID, so both statements resolve it through a subquery on ID. A
                    // blank row is inserted first when none exists.
                    sql += " if not exists( select 1 from CRM_CustomerInvestigate WITH(NOLOCK) where CustomerID =(select CustomerID from Wygl_Tenement_CustomerInfo WITH(NOLOCK) where ID=@EditCustomerID)   ) \n"
                        + "	    begin \n"
                        + "         insert into CRM_CustomerInvestigate (CustomerID) select CustomerID from Wygl_Tenement_CustomerInfo WITH(NOLOCK) where ID=@EditCustomerID--如原先没有，则先Insert  \n" +
                        @"		        if @@Error<>0 
			        begin 
				        rollback transaction 
			        end 
			end 
";
                    // This call passes no ParameterList, so it only builds inline text and
                    // registers nothing. It serves to test whether Ht holds any params5 field. The
                    // real update below calls again with para and prefix "Investigate".
                    string param5 = JoinUpdateSql(Ht, params5);
                    if (param5 != "")
                    {
                        sql += " update CRM_CustomerInvestigate set "
                        + JoinUpdateSql(Ht, params5, para, "Investigate")
                        + ",LastUpdateDateTime=GETDATE() where CustomerID=(select CustomerID from Wygl_Tenement_CustomerInfo WITH(NOLOCK) where ID=@EditCustomerID) \n"
                        + "		if @@Error<>0 \n"
                        + $"			begin \n"
                        + $"				rollback transaction \n"
                        + $"			end \n";
                    }



                    // New customers skip the business-tag SQL and the System_File reassignment.
                    // Both are appended before the commit, so they run inside the same
                    // transaction.
                    if (isNew == false)
                    {
                        #region 业务系联动客户自动标签
                        //【CRM-2358】联动业务初始化标签添加
                        sql = sql
                        + GetBusinessSaveString(CustomerID, PublicFuction.CNullToStr(Ht["BCustomerType"]),
                        PublicFuction.CNullToStr(Ht["BSpecialIdentity"]))
                        + "\n"
                        + "		if @@Error<>0 \n"
                        + $"			begin \n"
                        + $"				rollback transaction \n"
                        + $"			end \n";
                        #endregion
                        #region 新增客户专用FileID更新操作
                        // Reassigns System_File rows whose FileID is 0, which were created today
                        // and whose CreateUserID is the session user, to the FileID given in
                        // Ht["sFileID"].
                        para.addParameter("@EditFileID", SqlDbType.VarChar, 4000, PublicFuction.CNullToStr(Ht["sFileID"]));
                        sql = sql
                        + " Update System_File set FileID= @EditFileID where FileID=0 and DateDiff(DD,getdate(),datetime)=0 and CreateUserID=" + System.Web.HttpContext.Current.Session["UserID"].ToString()
                        + "\n";
                        #endregion
                    }

                    //结束事务
                    sql += " commit transaction \n";
                    // All prefixed parameters collected by JoinUpdateSql, together with
                    // @EditCustomerID and @EditFileID, go in this single Execute.
                    ReturnCode rc = DataSource.Execute(sql, para);
                    if (rc.Code < 0)
                    {
                        throw new System.Exception(rc.Message);
                    }

                    // Only when GetCompanyID returns 172 is the mobile number also written to
                    // another server. Any exception inside this block is caught and discarded, so
                    // the main update above stands either way.
                    if (GetCompanyID() == 172)
                    {
                        // 同步更新总平台手机信息
                        try
                        {
                            ReturnCode crc = new ReturnCode();
                            SqlConnection conn = null;
                            DBAccessPageUrl pageUrl = new DBAccessPageUrl();
                            DBAccess dbAccess = pageUrl.GetDBAccess();
                            // The ID defaults to 1, which means nothing is sent. It changes only
                            // when IsUsingDBAccess is 1 and GetDBAccess returned an object whose
                            // DBAccessID converts to something other than 1.
                            long iDBAccessID = 1;
                            if (IsUsingDBAccess == 1)
                            {
                                if (dbAccess != null)
                                {
                                    iDBAccessID = PublicFuction.CNullToInt64(dbAccess.DBAccessID);
                                }
                                if (iDBAccessID != 1)
                                {
                                    DataTable dt = new DataTable();
                                    string mainServer = new DBAccessPageUrl().GetMainServer();
                                    conn = new SqlConnection(mainServer);
                                    ParameterList mainPara = new ParameterList();
                                    mainPara.addParameter("@MobilePhone", SqlDbType.VarChar, 4000, PublicFuction.CNullToStr(Ht["sMobilePhone"]));
                                    mainPara.addParameter("@SubIndividualID", SqlDbType.VarChar, 100, CustomerID);
                                    mainPara.addParameter("@DBID", SqlDbType.VarChar, 100, iDBAccessID.ToString());
                                    // The row on the main server is matched by SubIndividualID
                                    // equal to this CustomerID and by DBID equal to the access ID.
                                    // The returned crc is not examined.
                                    string strSql = "update Wygl_Tenement_IndividualInfo set MobilePhone=@MobilePhone where SubIndividualID=@SubIndividualID and DBID=@DBID ";
                                    //执行查询
                                    crc = DataSource.Query(conn, strSql, mainPara, dt);
                                }
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }

                }
                catch (System.Exception ex)
                {
                    throw new System.Exception(ex.Message);
                }
            }

            /// <summary>
            /// 返回更新表达式，带逗号
            /// </summary>
            /// <param name="Ht">值</param>
            /// <param name="Params">字段，以及对应类型</param>
            /// <param name="para">传入时各值以参数形式加入</param>
            /// <param name="prefix">参数名前缀</param>
            /// <returns></returns>
            private string JoinUpdateSql(Hashtable Ht, string[] Params, ParameterList para = null, string prefix = "")
            {
                // Each entry of Params is a one-letter type code followed by a column name, and
                // the value is looked up first as Ht["s"+column], then as Ht[column]. For example,
                // "iGender" reads Ht["sGender"] and yields "Gender = @InfoGender" when para is
                // given, or "Gender = 1" inline when para is null. Codes other than i or s produce
                // nothing.
                string returnStr = string.Empty;
                string paramValue = string.Empty;
                string paramType = string.Empty;
                //允许加密的电话字段
                DataTable dts = new SystemParamValue().findByType("30250008");
                foreach (string param in Params)
                {
                    // A null value skips the column entirely. An empty string still produces an
                    // assignment to the empty value.
                    if (Ht["s" + param.Substring(1)] != null)
                    {
                        paramType = param.Substring(0, 1);
                        paramValue = Ht["s" + param.Substring(1)].ToString();
                        if (!string.IsNullOrEmpty(paramValue))
                        {
                            // The pipes around each name keep the match to whole names, compared
                            // case-insensitively. "MobilePhone2" matches "|mobilephone2|", but a
                            // column named "Phone" matches nothing.
                            if (("|HomePhone|WorkPhone|MobilePhone|MobilePhone2|MobilePhone3|Fax|Pas|LinkPhone|LinkMobilPhone|".ToLower()).IndexOf("|" + param.Substring(1).ToLower() + "|") >= 0)
                            {
                                if (dts.Rows.Count > 0 && dts.Rows[0]["ParamValue"].ToString() == "1")
                                {
                                    paramValue = PublicFuction.Encrypt(paramValue);
                                }
                            }
                        }

                        // Values with the "i" code are still bound as VarChar parameters. Only the
                        // inline form leaves them without quotes.
                        if (paramType.Equals("i"))
                            returnStr += "," + param.Substring(1) + " = " + (para == null ? paramValue : AddUpdateParameter(para, prefix + param.Substring(1), SqlDbType.VarChar, paramValue)) + " ";
                        else if (paramType.Equals("s"))
                        {
                            // Only CustomerName, and only when found under its "s"-prefixed key,
                            // is bound as NVarChar or written with an N'' literal. The bare-key
                            // branch below always uses VarChar.
                            if (param == "sCustomerName")
                            {
                                returnStr += "," + param.Substring(1) + " = " + (para == null ? "N'" + paramValue + "'" : AddUpdateParameter(para, prefix + param.Substring(1), SqlDbType.NVarChar, paramValue)) + " ";
                            }
                            else
                            {
                                returnStr += "," + param.Substring(1) + " = " + (para == null ? "'" + paramValue + "'" : AddUpdateParameter(para, prefix + param.Substring(1), SqlDbType.VarChar, paramValue)) + " ";
                            }
                        }
                    }
                    else if (Ht[param.Substring(1)] != null)
                    {
                        paramType = param.Substring(0, 1);
                        paramValue = Ht[param.Substring(1)].ToString();
                        if (!string.IsNullOrEmpty(paramValue))
                        {
                            if (("|HomePhone|WorkPhone|MobilePhone|MobilePhone2|MobilePhone3|Fax|Pas|LinkPhone|LinkMobilPhone|".ToLower()).IndexOf("|" + param.Substring(1).ToLower() + "|") >= 0)
                            {
                                if (dts.Rows.Count > 0 && dts.Rows[0]["ParamValue"].ToString() == "1")
                                {
                                    paramValue = PublicFuction.Encrypt(paramValue);
                                }
                            }
                        }

                        if (paramType.Equals("i"))
                            returnStr += "," + param.Substring(1) + " = " + (para == null ? paramValue : AddUpdateParameter(para, prefix + param.Substring(1), SqlDbType.VarChar, paramValue)) + " ";
                        else if (paramType.Equals("s"))
                            returnStr += "," + param.Substring(1) + " = " + (para == null ? "'" + paramValue + "'" : AddUpdateParameter(para, prefix + param.Substring(1), SqlDbType.VarChar, paramValue)) + " ";
                    }

                }
                // Every piece begins with a comma, and Substring(1) drops the first one. When no
                // field is present the result is "".
                return returnStr.Length > 0 ? returnStr.Substring(1) : "";
            }

            /// <summary>
            /// 加入更新参数，返回参数名
            /// </summary>
            private string AddUpdateParameter(ParameterList para, string name, SqlDbType type, string value)
            {
                // Registers the value with size 4000 and returns the placeholder name, for example
                // @IndividualMobilePhone, for embedding in the SET text.
                para.addParameter("@" + name, type, 4000, value);
                return "@" + name;
            }

            /// <summary>
            /// 通过CustomerID 查询Wygl_Tenement_CustomerInfo信息
            /// </summary>
            /// <param name="CustomerID">CustomerID</param>
            /// <returns>Wygl_Tenement_CustomerInfo</returns>
            public DataTable GetInfoByCustomerID(string CustomerID, bool IsCustomerID)
            {
                // A single @CustomerID parameter serves both filters. IsCustomerID chooses whether
                // it is compared with the CustomerID column or the ID column.
                string strSql = " select * from Wygl_Tenement_CustomerInfo WITH(NOLOCK) ";
                ParameterList para = new ParameterList();
                para.addParameter("@CustomerID", SqlDbType.VarChar, 100, CustomerID ?? "");
                if (IsCustomerID)
                {
                    strSql += " where CustomerID = @CustomerID";
                }
                else
                {
                    strSql += " where ID = @CustomerID";
                }
                try
                {
                    DataTable dt = new DataTable();
                    // A negative Code is turned into an exception, and otherwise the filled table
                    // is returned, possibly with no rows.
                    ReturnCode rc = DataSource.Query(strSql, para, dt);
                    if (rc.Code < 0)
                    {
                        throw new System.Exception(rc.Message);
                    }
                    return dt;
                }
                catch (System.Exception ex)
                {
                    throw new System.Exception(ex.Message);
                }
            }

            /*账户信息保存*/
            public int Banksave(string CustomerID, string[] BillDetails)
            {
                // iResult ends as the ReturnCode of the last entry saved. It stays 0 when
                // BillDetails is null or no entry qualifies.
                int iResult = 0;
                if (BillDetails != null)
                {
                    foreach (string s in BillDetails)
                    {
                        bool flag = false;
                        // Each entry must hold at least 15 '&'-separated fields, in this order: 0
                        // ID, 1 HouseID, 2 WithholdingUnitID, 3 BankID, 4 BankCode, 5 card name, 6
                        // card number, 7 card type, 8 collection number, 9 collection phone, 10
                        // BankP, 11 BankC, 12 address, 13 Agrmno, 14 BankRemitChargeArray. Fewer
                        // fields raise IndexOutOfRangeException here, outside any try block.
                        string bankDetailsID = s.Split('&')[0].ToString();
                        string HouseID = s.Split('&')[1].ToString();
                        string BankID = s.Split('&')[3].ToString();
                        string BankCode = s.Split('&')[4].ToString();
                        string BankCardName = s.Split('&')[5].ToString();
                        string WithholdingUnitID = s.Split('&')[2].ToString();
                        string BankCardNumber = s.Split('&')[6].ToString();
                        string BankCardType = s.Split('&')[7].ToString();
                        string CollectionNumber = s.Split('&')[8].ToString();
                        string CollectionMobliePhone = s.Split('&')[9].ToString();
                        String BankP = s.Split('&')[10].ToString();
                        String BankC = s.Split('&')[11].ToString();
                        String BankAddress = s.Split('&')[12].ToString();
                        String BankRemitChargeArray = s.Split('&')[14].ToString();
                        String Agrmno = s.Split('&')[13].ToString();
                        String bsql = "";
                        ParameterList para = new ParameterList();
                        // An entry is saved only if at least one bank field is non-empty. The ID,
                        // HouseID and Agrmno fields do not count, so an entry with only Agrmno
                        // filled is skipped.
                        if (!string.IsNullOrEmpty(BankID) || !string.IsNullOrEmpty(BankCode) || !string.IsNullOrEmpty(BankCardName) || !string.IsNullOrEmpty(WithholdingUnitID)
                            || !string.IsNullOrEmpty(BankCardNumber) || !string.IsNullOrEmpty(BankCardType) || !string.IsNullOrEmpty(CollectionNumber) || !string.IsNullOrEmpty(CollectionMobliePhone)
                            || !string.IsNullOrEmpty(BankP) || !string.IsNullOrEmpty(BankC) || !string.IsNullOrEmpty(BankAddress) || !string.IsNullOrEmpty(BankRemitChargeArray))
                        {
                            para.addParameter("@CustomerID", SqlDbType.VarChar, 100, CustomerID ?? "");
                            para.addParameter("@HouseID", SqlDbType.VarChar, 100, HouseID);
                            para.addParameter("@BankID", SqlDbType.VarChar, 4000, BankID);
                            para.addParameter("@BankCardName", SqlDbType.VarChar, 4000, BankCardName);
                            para.addParameter("@BankCode", SqlDbType.VarChar, 4000, BankCode);
                            para.addParameter("@BankCardNumber", SqlDbType.VarChar, 4000, BankCardNumber);
                            para.addParameter("@BankCardType", SqlDbType.VarChar, 4000, BankCardType);
                            para.addParameter("@BankAddress", SqlDbType.VarChar, 4000, BankAddress);
                            para.addParameter("@WithholdingUnitID", SqlDbType.VarChar, 4000, WithholdingUnitID);
                            para.addParameter("@CollectionNumber", SqlDbType.VarChar, 4000, CollectionNumber);
                            para.addParameter("@CollectionMobliePhone", SqlDbType.VarChar, 4000, CollectionMobliePhone);
                            para.addParameter("@BankP", SqlDbType.VarChar, 4000, BankP);
                            para.addParameter("@BankC", SqlDbType.VarChar, 4000, BankC);
                            para.addParameter("@BankRemitChargeArray", SqlDbType.VarChar, 4000, BankRemitChargeArray);
                            para.addParameter("@Agrmno", SqlDbType.VarChar, 4000, Agrmno);
                            // An empty detail ID inserts a new row. Otherwise the row with that ID
                            // is updated, and CustomerID and HouseID are left unchanged.
                            if (string.IsNullOrEmpty(bankDetailsID))//添加
                            {
                                bsql = " insert into Wygl_Tenement_CustomerBankInfo(CustomerID,HouseID,BankID," +
                                  "BankCardName,BankCode,BankCardNumber,BankCardType,BankAddress,WithholdingUnitID,CollectionNumber," +
                                   "CollectionMobliePhone,BankP,BankC,BankRemitChargeArray,Agrmno) " +
                                  " values(  @CustomerID , @HouseID " +
                                 " ,@BankID ,@BankCardName,@BankCode,@BankCardNumber,@BankCardType" +
                                 " ,@BankAddress,@WithholdingUnitID,@CollectionNumber,@CollectionMobliePhone " +
                                 " ,@BankP,@BankC,@BankRemitChargeArray,@Agrmno)";
                            }
                            else//修改
                            {
                                para.addParameter("@ID", SqlDbType.VarChar, 100, bankDetailsID);
                                bsql = " update Wygl_Tenement_CustomerBankInfo set BankID=@BankID,BankCardName=@BankCardName"
                                      + ",BankCode=@BankCode,WithholdingUnitID=@WithholdingUnitID,BankCardNumber=@BankCardNumber,BankCardType=@BankCardType,BankAddress=@BankAddress " +
                                          " ,CollectionNumber=@CollectionNumber,CollectionMobliePhone=@CollectionMobliePhone"
                                          + ",BankP=@BankP,BankC=@BankC,BankRemitChargeArray=@BankRemitChargeArray,Agrmno=@Agrmno where ID=@ID";
                            }
                            flag = true;
                        }
                        if (flag)
                        {
                            //执行保存
                            try
                            {
                                ReturnCode rc = DataSource.Execute(bsql, para);
                                // Each entry is executed separately, so entries saved before a
                                // failing one stay saved.
                                iResult = rc.Code;
                                if (rc.Code < 0)
                                {
                                    throw new System.Exception(rc.Message);
                                }
                            }
                            catch (System.Exception ex)
                            {
                                throw new System.Exception(ex.Message);
                            }
                        }
                    }
                }
                return iResult;
            }

            /*账户删除*/
            public int deleteCustomerBank(string id)
            {
                // Returns the Code of the delete's ReturnCode. A negative code is thrown as an
                // exception instead of being returned.
                int flag = 0;
                string strSql = " delete Wygl_Tenement_CustomerBankInfo  where ID=@ID";
                ParameterList para = new ParameterList();
                para.addParameter("@ID", SqlDbType.VarChar, 100, id ?? "");
                try
                {
                    ReturnCode rc = DataSource.Execute(strSql, para);

                    flag = rc.Code;
                    if (rc.Code < 0)
                    {
                        throw new System.Exception(rc.Message);
                    }

                }
                catch (System.Exception ex)
                {
                    throw new System.Exception(ex.Message);
                }
                return flag;
            }

            /*根据客户ID查询客户账户信息*/
            public DataTable GetBankInfoByCustomerID(string CustomerID)
            {
                string strSql = "";
                // Combines houses the customer holds through Sales rows with TenementStatus 1 and
                // through RentMaster rows with IsCeased 1. Bank rows are left-joined on both
                // customer and house, so a house without an account still appears, with null d.*
                // columns.
                strSql += " select b.CustomerID,b.HouseID,c.HouseName,d.* "
                + " from Wygl_Tenement_CustomerInfo a WITH(NOLOCK) "
                + " inner join Wygl_Tenement_Sales b WITH(NOLOCK) on a.ID=b.CustomerID and b.TenementStatus=1 "
                + " inner join CRM_HouseInfo c WITH(NOLOCK) on b.HouseID=c.ID "
                + " left join Wygl_Tenement_CustomerBankInfo d WITH(NOLOCK) on b.CustomerID=d.CustomerID and d.HouseID=b.HouseID "
                + " left join System_ParamValue e on d.BankID=e.ParamValue and  e.ParamTypeID=30250025 "
                + " left join System_ParamValue f on d.WithholdingUnitID=f.ParamValue and f.ParamTypeID=30250021 "
                + " left join System_ParamValue g on d.BankCardType=g.ParamValue and g.ParamTypeID=30250020 "
                + " where a.ID=@CustomerID "
                + " union all "
                + " select b.RentCustomerID as CustomerID,b.HouseID,c.HouseName,d.* "
                + " from Wygl_Tenement_CustomerInfo a WITH(NOLOCK) "
                + " inner join Wygl_Tenement_RentMaster b WITH(NOLOCK) on a.ID=b.RentCustomerID and b.IsCeased=1 "
                + " inner join CRM_HouseInfo c WITH(NOLOCK) on b.HouseID=c.ID "
                + " left join Wygl_Tenement_CustomerBankInfo d WITH(NOLOCK) on b.RentCustomerID=d.CustomerID and d.HouseID=b.HouseID "
                + " left join System_ParamValue e on d.BankID=e.ParamValue and  e.ParamTypeID=30250025 "
                + " left join System_ParamValue f on d.WithholdingUnitID=f.ParamValue and f.ParamTypeID=30250021 "
                + " left join System_ParamValue g on d.BankCardType=g.ParamValue and g.ParamTypeID=30250020 "
                + " where a.ID=@CustomerID";
                ParameterList para = new ParameterList();
                para.addParameter("@CustomerID", SqlDbType.VarChar, 100, CustomerID ?? "");
                try
                {
                    DataTable dt = new DataTable();
                    ReturnCode rc = DataSource.Query(strSql, para, dt);
                    if (rc.Code < 0)
                    {
                        throw new System.Exception(rc.Message);
                    }
                    return dt;
                }
                catch (System.Exception ex)
                {
                    throw new System.Exception(ex.Message);
                }
            }

            /// <summary>
            /// 通过customerID得到客户个人信息查询
            /// </summary>
            /// <param name="customerid"></param>
            /// <returns></returns>
            public DataTable FindIndividualCustomer(string CustomerID)
            {
                try
                {
                    //电话加密
                    string sql = @"select * from Wygl_Tenement_CustomerInfo a WITH(NOLOCK) 
 left join Wygl_Tenement_IndividualInfo b WITH(NOLOCK) on a.ID=b.CustomerID 
 where a.CustomerID=@CustomerID ";
                    // This lookup matches a.CustomerID, whereas FindIndividual matches a.ID. The
                    // joined rows go through DecryptPhone before being returned.
                    ParameterList para = new ParameterList();
                    para.addParameter("@CustomerID", SqlDbType.VarChar, 100, CustomerID ?? "");
                    DataTable dt = new DataTable();
                    ReturnCode insertRC = DataSource.Query(sql, para, dt);
                    if (insertRC.Code < 0)
                    {
                        throw new System.Exception(insertRC.Message);
                    }
                    return DecryptPhone(dt);
                }
                catch (System.Exception ex)
                {
                    throw new System.Exception(ex.Message);
                }
            }
            /// <summary>
            /// 通过客户ID查询相关客户信息
            /// </summary>
            /// <param name="CustomerID">客户ID</param>
            /// <returns></returns>
            public DataTable FindIndividual(string CustomerID)
            {
                DataTable dt = new DataTable();
                ReturnCode rc = new ReturnCode();
                try
                {
                    // For a null or empty ID no query runs and the table stays empty. The
                    // following check then reads the ReturnCode built above, and whatever passes
                    // goes through DecryptPhone.
                    if (!string.IsNullOrEmpty(CustomerID))
                    {
                        //电话加密
                        string strSql = @"select a.*,b.*,c.VocationID,c.DutyID,c.IsMarriage from Wygl_Tenement_CustomerInfo a WITH(NOLOCK) 
 left join Wygl_Tenement_IndividualInfo b WITH(NOLOCK) on a.ID=b.CustomerID 
 left join CRM_CustomerInvestigate c WITH(NOLOCK) on a.CustomerID=c.CustomerID 
 where a.ID=@CustomerID";
                        ParameterList para = new ParameterList();
                        para.addParameter("@CustomerID", SqlDbType.VarChar, 100, CustomerID);
                        rc = DataSource.Query(strSql, para, dt);
                    }
                    if (rc.Code < 0)
                    {
                        throw new System.Exception(rc.Message);
                    }
                    return DecryptPhone(dt);
                }
                catch (System.Exception ex)
                {
                    throw new System.Exception(ex.Message);
                }
            }
        }
    }
}
