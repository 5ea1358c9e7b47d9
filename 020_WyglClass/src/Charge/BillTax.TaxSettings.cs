/*
 * Works out the seller's tax and invoicing settings for a set of payments or a precinct, reads
 * e-invoice platform XML responses into a DZFPResponse, and looks up bill types in
 * Bill_BillBookSerailRule. GetHouseTaxSetting2 reads the department-level TaxSetting row for the
 * precinct of one listed payment, then may overlay values from GetCompanyTaxSetting and
 * GetChargeItemTaxSetting. Both of these change the HouseTaxInfo they are given and return that
 * same object. Most lookups take a DBID: a value above 1 routes the query to a sub-database
 * connection string decrypted with PublicFuction.Decrypt, and any other value uses the default
 * DataSource connection. The PostDZFPBillInfo overloads all forward to a longer overload, filling
 * unspecified arguments with 0 or empty strings.
 */
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;
using System;
using System.Text;
using System.Data;
using Base = COSystemLib.Base;
using Obtelix.ElecInvoice;

namespace WyglClass.Charge
{
    public partial class BillTax
    {
        #region 获取发票配置信息

        /// <summary>
        /// Runs one two-statement batch, then builds a HouseTaxInfo from its first row. The first
        /// statement reads the precinct and finance company code from the payment details; the
        /// second joins TaxSetting to the department and then to the house with that precinct ID.
        /// Company-code and charge-item settings may then overwrite the seller fields, so the
        /// returned values can come from up to three sources.
        /// </summary>
        private HouseTaxInfo GetHouseTaxSetting2(string paymentIDs,int DBID)
        {
            StringBuilder sb = new StringBuilder();
            ParameterList pms = new ParameterList();
            pms.addParameter("@PaymentIDs", SqlDbType.VarChar, 0, paymentIDs);
            sb.AppendLine("DECLARE @PrecinctID BIGINT");
            sb.AppendLine("DECLARE @CW_CompanyCode varchar(1000)");
            // TOP 1 reads only one detail row, so the whole comma-separated payment list is
            // resolved against a single precinct and company code. isnull turns a missing company
            // code into '', which the CompanyID check further down tests against.
            sb.AppendLine("SELECT TOP 1 @PrecinctID=PrecinctID,@CW_CompanyCode=isnull(CW_CompanyCode,'') FROM dbo.Wygl_Charge_PrePaymentDetail WITH(NOLOCK) WHERE ID IN(Select F1 From dbo.f_splitstr(@PaymentIDs,','))");
            // The first statement's variables are echoed as columns so the C# code can read
            // PrecinctID and CW_CompanyCode from the same row as the tax settings.
            sb.AppendLine("SELECT DISTINCT @PrecinctID AS PrecinctID,@CW_CompanyCode as CW_CompanyCode,a.CompanyName,RTRIM(LTRIM(a.TaxNo)) AS TaxNo,a.Address,a.LinkPhone,a.BankName,a.BankNo,a.AppIPAddress,a.AppID,a.AppKey,a.AppDepartment,a.Quota,a.dzfpType,a.dzfpURL,a.KprUserName1,a.KprUserName2,a.KprAccount1,a.KprAccount2 ");
            sb.AppendLine(",a.InvoiceTerminalCode,h.KPRUserName,h.SKRUserName,h.FHRUserName,a.UserSalt FROM dbo.Wygl_System_TaxSetting a WITH(NOLOCK)");
            sb.AppendLine("INNER JOIN dbo.System_Department b WITH(NOLOCK) ON a.DepartmentID=b.DepartmentID");
            sb.AppendLine("INNER JOIN dbo.CRM_HouseInfo h WITH(NOLOCK) ON h.DepartmentID=b.ID");
            sb.AppendLine("WHERE h.id=@PrecinctID");
            DataTable dt = new DataTable();
            // DBID 0 or 1 uses the default connection; only larger values open a routed
            // connection. The same split is repeated in every DBID-taking lookup in this file.
            if (DBID > 1)
            {
                string cnnString = SubConnStringRouteByDBID(DBID);
                System.Data.SqlClient.SqlConnection appCnn = new System.Data.SqlClient.SqlConnection(COSystemLib.Base.PublicFuction.Decrypt(cnnString));
                DataSource.Query(appCnn, sb.ToString(), pms, dt);
            }
            else
            {
                DataSource.Query(sb.ToString(), pms, dt);
            }

            HouseTaxInfo info = new HouseTaxInfo();
            // With no matching tax row, the default HouseTaxInfo is kept and the payment IDs plus
            // the full SQL text are logged for diagnosis. The charge-item overlay below can still
            // fill fields on that empty object.
            if (dt.Rows.Count > 0)
            {
                info.PrecinctID = Base.PublicFuction.CNullToInt64(dt.Rows[0]["PrecinctID"]);

                info.CompanyName = Base.PublicFuction.CNullToStr(dt.Rows[0]["CompanyName"]);
                info.TaxNo = Base.PublicFuction.CNullToStr(dt.Rows[0]["TaxNo"]);
                info.Address = Base.PublicFuction.CNullToStr(dt.Rows[0]["Address"]);
                info.LinkPhone = Base.PublicFuction.CNullToStr(dt.Rows[0]["LinkPhone"]);
                info.BankName = Base.PublicFuction.CNullToStr(dt.Rows[0]["BankName"]);
                info.BankNo = Base.PublicFuction.CNullToStr(dt.Rows[0]["BankNo"]);
                info.AppIPAddress = Base.PublicFuction.CNullToStr(dt.Rows[0]["AppIPAddress"]);
                info.AppID = Base.PublicFuction.CNullToStr(dt.Rows[0]["AppID"]);
                info.AppKey = Base.PublicFuction.CNullToStr(dt.Rows[0]["AppKey"]);
                info.AppDepartment = Base.PublicFuction.CNullToStr(dt.Rows[0]["AppDepartment"]);
                info.Quota = Base.PublicFuction.CNullToDec(dt.Rows[0]["Quota"]);
                info.InvoiceTerminalCode = Base.PublicFuction.CNullToStr(dt.Rows[0]["InvoiceTerminalCode"]);
                info.KPRUserName = Base.PublicFuction.CNullToStr(dt.Rows[0]["KPRUserName"]);
                info.FHRUserName = Base.PublicFuction.CNullToStr(dt.Rows[0]["FHRUserName"]);
                info.SKRUserName = Base.PublicFuction.CNullToStr(dt.Rows[0]["SKRUserName"]);
                
                info.dzfpType = Base.PublicFuction.CNullToStr(dt.Rows[0]["dzfpType"]);
                info.dzfpURL = Base.PublicFuction.CNullToStr(dt.Rows[0]["dzfpURL"]);
                // Joins account and user name with an underscore, for example account "acc1" and
                // name "user1" give "acc1_user1". If both columns are null, the result is just
                // "_".
                info.KpyUserName1 = Base.PublicFuction.CNullToStr(dt.Rows[0]["KprAccount1"]) + "_" + Base.PublicFuction.CNullToStr(dt.Rows[0]["KprUserName1"]);
                info.KpyUserName2 = Base.PublicFuction.CNullToStr(dt.Rows[0]["KprAccount2"]) + "_" + Base.PublicFuction.CNullToStr(dt.Rows[0]["KprUserName2"]);

                // Kept as a local because it only decides whether the company-code overlay runs;
                // it is not stored on the returned info.
                string cwCompanyCode = Base.PublicFuction.CNullToStr(dt.Rows[0]["CW_CompanyCode"]);

                info.UserSalt = Base.PublicFuction.CNullToStr(dt.Rows[0]["UserSalt"]);

                // Only when the current company ID is 2 and a finance company code was found is
                // the procedure result allowed to replace the seller fields. The object returned
                // there replaces info.
                if (COSystemLib.Ado.SystemCompany.Company.CompanyID == 2 && cwCompanyCode != "")
                {
                    info = GetCompanyTaxSetting(info.PrecinctID, cwCompanyCode,DBID,info);
                }
            }
            else
            {
                InsertSystemLog("电子发票返回票据信息报文:未设置税号" + paymentIDs + sb.ToString());
            }

            // This check runs whether or not the house row was found. The payment IDs go into the
            // procedure's @PreIDs parameter, with @PaymentIDs empty and BillUsedID 0.
            if (IsTax == 1 || SystemCompany.Company.CompanyID==132)
            {
                info = GetChargeItemTaxSetting("", paymentIDs, 0, DBID, info);
            }
            return info;

        }

        /// <summary>
        /// Calls Charge_Bill_CompanyForTaxSetting with the company code, precinct and current user
        /// ID. When it returns a row, eight seller fields of taxInfo are overwritten. AppIPAddress,
        /// Quota, operator names and the other fields keep their earlier values. With no row,
        /// taxInfo comes back unchanged.
        /// </summary>
        private HouseTaxInfo GetCompanyTaxSetting(long PrecinctID, string CW_CompanyCode,int DBID, HouseTaxInfo taxInfo)
        {
            DataTable dt = new DataTable();
            ParameterList pms = new ParameterList();
            pms.addParameter("@CW_CompanyCode", SqlDbType.VarChar, 0, CW_CompanyCode);
            pms.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PrecinctID);
            pms.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            if (DBID > 1)
            {
                string cnnString = SubConnStringRouteByDBID(DBID);
                System.Data.SqlClient.SqlConnection appCnn = new System.Data.SqlClient.SqlConnection(COSystemLib.Base.PublicFuction.Decrypt(cnnString));
                DataSource.RunProc(appCnn, "Charge_Bill_CompanyForTaxSetting", pms, dt);
            }
            else
            {
                DataSource.RunProc("Charge_Bill_CompanyForTaxSetting", pms, dt);
            }
            
            if (dt.Rows.Count > 0)
            {
                string CompanyName = Base.PublicFuction.CNullToStr(dt.Rows[0]["CompanyName"]);
                string TaxNo = Base.PublicFuction.CNullToStr(dt.Rows[0]["TaxNo"]);
                string Address = Base.PublicFuction.CNullToStr(dt.Rows[0]["Address"]);
                string LinkPhone = Base.PublicFuction.CNullToStr(dt.Rows[0]["LinkPhone"]);
                string BankName = Base.PublicFuction.CNullToStr(dt.Rows[0]["BankName"]);
                string BankNo = Base.PublicFuction.CNullToStr(dt.Rows[0]["BankNo"]);
                string AppID = Base.PublicFuction.CNullToStr(dt.Rows[0]["AppID"]);
                string AppKey = Base.PublicFuction.CNullToStr(dt.Rows[0]["AppKey"]);

                // Unlike the charge-item overlay, these assignments apply even when a column is
                // blank. A row with an empty TaxNo therefore clears the tax number read from the
                // department settings.
                taxInfo.CompanyName = CompanyName;
                taxInfo.TaxNo = TaxNo;
                taxInfo.Address = Address;
                taxInfo.LinkPhone = LinkPhone;
                taxInfo.BankName = BankName;
                taxInfo.BankNo = BankNo;
                taxInfo.AppID = AppID;
                taxInfo.AppKey = AppKey;
            }

            return taxInfo;
        }

        /// <summary>
        /// Calls Charge_Bill_DisplayForTaxSetting and, for a returned row, overlays only the
        /// non-blank seller fields onto taxInfo. IsAbandoningDiscount is always copied when a row
        /// exists. Callers choose which of paymentIDs, preIDs or BillUsedID identify the charges.
        /// </summary>
        private HouseTaxInfo GetChargeItemTaxSetting(string paymentIDs, string preIDs, long BillUsedID,int DBID,HouseTaxInfo taxInfo)
        {
            DataTable dt = new DataTable();
            ParameterList pms = new ParameterList();
            pms.addParameter("@PaymentIDs", SqlDbType.VarChar, 0, paymentIDs);
            pms.addParameter("@PreIDs", SqlDbType.VarChar, 0, preIDs);
            pms.addParameter("@BillUsedID", SqlDbType.BigInt, 0, BillUsedID);
            pms.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            if (DBID > 1)
            {
                string cnnString = SubConnStringRouteByDBID(DBID);
                System.Data.SqlClient.SqlConnection appCnn = new System.Data.SqlClient.SqlConnection(COSystemLib.Base.PublicFuction.Decrypt(cnnString));
                DataSource.RunProc(appCnn, "Charge_Bill_DisplayForTaxSetting", pms, dt);
            }
            else
            {
                DataSource.RunProc("Charge_Bill_DisplayForTaxSetting", pms, dt);
            }
            
            if (dt.Rows.Count > 0)
            {
                string CompanyName = Base.PublicFuction.CNullToStr(dt.Rows[0]["CompanyName"]);
                string TaxNo = Base.PublicFuction.CNullToStr(dt.Rows[0]["TaxNo"]);
                string Address = Base.PublicFuction.CNullToStr(dt.Rows[0]["Address"]);
                string LinkPhone = Base.PublicFuction.CNullToStr(dt.Rows[0]["LinkPhone"]);
                string BankName = Base.PublicFuction.CNullToStr(dt.Rows[0]["BankName"]);
                string BankNo = Base.PublicFuction.CNullToStr(dt.Rows[0]["BankNo"]);
                string AppID = Base.PublicFuction.CNullToStr(dt.Rows[0]["AppID"]);
                string AppKey = Base.PublicFuction.CNullToStr(dt.Rows[0]["AppKey"]);
                int IsAbandoningDiscount = Base.PublicFuction.CNullToInt(dt.Rows[0]["IsAbandoningDiscount"]);

                //当有配置纳税人信息则优先用配置里的纳税人信息
                if (!(SystemCompany.Company.CompanyID == 132))
                {
                    if (CompanyName != "")
                    {
                        taxInfo.CompanyName = CompanyName;
                    }
                    if (TaxNo != "")
                    {
                        taxInfo.TaxNo = TaxNo;
                    }
                    if (Address != "")
                    {
                        taxInfo.Address = Address;
                    }
                    if (LinkPhone != "")
                    {
                        taxInfo.LinkPhone = LinkPhone;
                    }
                    if (BankName != "")
                    {
                        taxInfo.BankName = BankName;
                    }
                    if (BankNo != "")
                    {
                        taxInfo.BankNo = BankNo;
                    }
                    if (AppID != "")
                    {
                        taxInfo.AppID = AppID;
                    }
                    if (AppKey != "")
                    {
                        taxInfo.AppKey = AppKey;
                    }
                }
                // Set outside the company check, so every company gets the procedure's discount
                // flag whenever a row came back.
                taxInfo.IsAbandoningDiscount = IsAbandoningDiscount;
            }

            return taxInfo;
        }

        /// <summary>
        /// 预交费时获取发票基本信息
        /// </summary>
        /// <param name="PrecinctID"></param>
        /// <returns></returns>
        private HouseTaxInfo GetHouseTaxSettingP(long PrecinctID)
        {
            // Uses the default connection only and returns the base department settings for one
            // precinct. No company-code or charge-item overlay is applied, and Quota, operator
            // names and the other extra columns are not read.
            StringBuilder sb = new StringBuilder();
            ParameterList PMS = new ParameterList();
            PMS.addParameter("@PrecinctID", SqlDbType.VarChar, 0, PrecinctID);
            sb.AppendLine("SELECT DISTINCT @PrecinctID AS PrecinctID,a.CompanyName,RTRIM(LTRIM(a.TaxNo)) AS TaxNo,a.Address,a.LinkPhone,a.BankName,a.BankNo,a.AppIPAddress,a.AppID,a.AppKey,a.AppDepartment ");
            sb.AppendLine("FROM dbo.Wygl_System_TaxSetting a WITH(NOLOCK)");
            sb.AppendLine("INNER JOIN dbo.System_Department b WITH(NOLOCK) ON a.DepartmentID=b.DepartmentID");
            sb.AppendLine("INNER JOIN dbo.CRM_HouseInfo h WITH(NOLOCK) ON h.DepartmentID=b.ID");
            sb.AppendLine("WHERE h.id=@PrecinctID");
            DataTable dt = new DataTable();
            // The precinct ID is bound as a parameter, so the house lookup uses the same join
            // shape as GetHouseTaxSetting2 without first resolving a precinct from payments.
            DataSource.Query(sb.ToString(), PMS, dt);
            HouseTaxInfo info = new HouseTaxInfo();
            if (dt.Rows.Count > 0)
            {
                info.PrecinctID = Base.PublicFuction.CNullToInt64(dt.Rows[0]["PrecinctID"]);
                info.CompanyName = Base.PublicFuction.CNullToStr(dt.Rows[0]["CompanyName"]);
                info.TaxNo = Base.PublicFuction.CNullToStr(dt.Rows[0]["TaxNo"]);
                info.Address = Base.PublicFuction.CNullToStr(dt.Rows[0]["Address"]);
                info.LinkPhone = Base.PublicFuction.CNullToStr(dt.Rows[0]["LinkPhone"]);
                info.BankName = Base.PublicFuction.CNullToStr(dt.Rows[0]["BankName"]);
                info.BankNo = Base.PublicFuction.CNullToStr(dt.Rows[0]["BankNo"]);
                info.AppIPAddress = Base.PublicFuction.CNullToStr(dt.Rows[0]["AppIPAddress"]);
                info.AppID = Base.PublicFuction.CNullToStr(dt.Rows[0]["AppID"]);
                info.AppKey = Base.PublicFuction.CNullToStr(dt.Rows[0]["AppKey"]);
                info.AppDepartment = Base.PublicFuction.CNullToStr(dt.Rows[0]["AppDepartment"]);
            }
            else
            {
                // As in GetHouseTaxSetting2, a missing tax row leaves a default HouseTaxInfo and
                // logs the precinct and SQL text.
                InsertSystemLog("电子发票返回票据信息报文:未设置税号" + PrecinctID + sb.ToString());
            }

            return info;
        }
        #endregion

        #region 处理受理响应报文

        /// <summary>
        /// Fills response from the platform reply: ReturnCode 0 on success, -100 when the platform
        /// returns a non-"0000" code, and -200 when parsing throws. ReturnMsg carries the platform
        /// message for 0 and -100, and the exception message for -200. InvType selects the bill
        /// type rule directly.
        /// </summary>
        private void DealResponseQ(string responseXml, DZFPResponse response, int InvType)
        {
            try
            {
                System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
                xmlDoc.LoadXml(responseXml);
                // SelectSingleNode returns null for an absent element, so a reply without
                // returnStateInfo or returnCode throws NullReferenceException here and ends in the
                // -200 branch.
                string returnCode = xmlDoc.DocumentElement.SelectSingleNode("returnStateInfo").SelectSingleNode("returnCode").InnerText;
                response.ReturnMsg = xmlDoc.DocumentElement.SelectSingleNode("returnStateInfo").SelectSingleNode("returnMessage").InnerText;
                if (returnCode == "0000")
                {
                    string _content = xmlDoc.DocumentElement.SelectSingleNode("Data").SelectSingleNode("content").InnerText;
                    // FromBase64String returns "" on malformed Base64. LoadXml("") then throws, so
                    // a bad payload also ends as -200 with the XML exception message.
                    string content = FromBase64String(_content);
                    //记录返回的票据信息
                    InsertSystemLog("电子发票返回票据信息报文:" + content);
                    System.Xml.XmlDocument xmlDoc2 = new System.Xml.XmlDocument();
                    xmlDoc2.LoadXml(content);
                    // Set before the invoice fields are read; if any of them is missing, the catch
                    // below overwrites this 0 with -200.
                    response.ReturnCode = 0;

                    // This reply carries only an invoice number, so BillCode is forced to empty
                    // rather than read from the payload.
                    response.BillCode = ""; response.BillNum = xmlDoc2.DocumentElement.SelectSingleNode("FP_HM").InnerText;   //无发票代码，只有发票号码
                    // Looks up the rule whose DZTaxType equals InvType on the default connection;
                    // an unknown InvType yields an empty BillType.
                    response.BillType = GetBillType(0, InvType);
                    response.BillDate = xmlDoc2.DocumentElement.SelectSingleNode("KPRQ").InnerText;
                    // Both URL fields are filled from the JPG_URL element of this reply.
                    response.BillPDFUrl = xmlDoc2.DocumentElement.SelectSingleNode("JPG_URL").InnerText;  //图片地址
                    response.BillJPGUrl = xmlDoc2.DocumentElement.SelectSingleNode("JPG_URL").InnerText;  //图片地址
                }
                else
                {
                    // ReturnMsg already holds the platform message at this point, so the caller
                    // gets both the failure code and the reason.
                    response.ReturnCode = -100;
                }
            }
            catch (Exception ex)
            {
                response.ReturnCode = -200;
                response.ReturnMsg = ex.Message;
            }
        }


        /// <summary>
        /// Same outcome codes and parsing as DealResponseQ. This version also reads an optional
        /// invoice code and a separate PDF URL, and chooses the bill type from the length of the
        /// invoice number.
        /// </summary>
        private void DealResponse(string responseXml, DZFPResponse response)
        {
            try
            {
                System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
                xmlDoc.LoadXml(responseXml);
                string returnCode = xmlDoc.DocumentElement.SelectSingleNode("returnStateInfo").SelectSingleNode("returnCode").InnerText;
                response.ReturnMsg = xmlDoc.DocumentElement.SelectSingleNode("returnStateInfo").SelectSingleNode("returnMessage").InnerText;
                if (returnCode == "0000")
                {
                    string _content = xmlDoc.DocumentElement.SelectSingleNode("Data").SelectSingleNode("content").InnerText;
                    string content = FromBase64String(_content);
                    //记录返回的票据信息
                    InsertSystemLog("电子发票返回票据信息报文:" + content);
                    System.Xml.XmlDocument xmlDoc2 = new System.Xml.XmlDocument();
                    xmlDoc2.LoadXml(content);
                    response.ReturnCode = 0;
                    // FP_DM may be absent. The resulting null-reference exception is swallowed
                    // here so a missing code gives an empty BillCode instead of failing the whole
                    // reply.
                    try
                    {
                        response.BillCode = xmlDoc2.DocumentElement.SelectSingleNode("FP_DM").InnerText;   //发票代码
                    }
                    catch
                    {
                        response.BillCode = "";
                    }
                    response.BillNum = xmlDoc2.DocumentElement.SelectSingleNode("FP_HM").InnerText;    //发票号码

                    // An invoice number of exactly 20 characters picks the DZTaxType 4 rule; any
                    // other length picks the DZTaxType 1 rule. For example, an 8-character number
                    // such as "12345678" resolves through GetDZBillType().
                    if (response.BillNum.Length != 20)
                    {
                        response.BillType = GetDZBillType();
                    }
                    else
                    {
                        response.BillType = GetDZBillType2(0);
                    }
                  
                    response.BillDate = xmlDoc2.DocumentElement.SelectSingleNode("KPRQ").InnerText;
                    // Unlike FP_DM, a missing PDF_URL or JPG_URL is not guarded and turns the
                    // whole result into -200.
                    response.BillPDFUrl = xmlDoc2.DocumentElement.SelectSingleNode("PDF_URL").InnerText;

                    response.BillJPGUrl = xmlDoc2.DocumentElement.SelectSingleNode("JPG_URL").InnerText;  //图片地址
                }
                else
                {
                    response.ReturnCode = -100;
                }
            }
            catch (Exception ex)
            {
                response.ReturnCode = -200;
                response.ReturnMsg = ex.Message;
            }
        }

        #endregion

        #region 获取票据类型代码

        /// <summary>
        /// Returns the BillType of the first rule row with DZTaxType 4, or "" when no such rule
        /// exists. No ORDER BY is given, so with several matching rules the server decides which
        /// row is first.
        /// </summary>
        private string GetDZBillType2(int DBID)
        {
            string value = string.Empty;
            string sql = "SELECT * FROM Bill_BillBookSerailRule WITH(NOLOCK) WHERE DZTaxType=4";
            DataTable dt = new DataTable();
            if (DBID > 1)
            {
                string cnnString = SubConnStringRouteByDBID(DBID);
                System.Data.SqlClient.SqlConnection appCnn = new System.Data.SqlClient.SqlConnection(COSystemLib.Base.PublicFuction.Decrypt(cnnString));
                DataSource.Query(appCnn, sql, null, dt);
            }
            else
            {
                DataSource.Query(sql, null, dt);
            }
            if (dt.Rows.Count > 0)
            {
                value = Base.PublicFuction.CNullToStr(dt.Rows[0]["BillType"]); 
            }
            return value;
        }

        /// <summary>
        /// Same lookup for DZTaxType 1, routed by DBID; returns "" when no rule matches.
        /// </summary>
        private string GetDZBillType(int DBID)
        {
            string value = string.Empty;
            string sql = "SELECT * FROM Bill_BillBookSerailRule WITH(NOLOCK) WHERE DZTaxType=1";
            DataTable dt = new DataTable();
            if (DBID > 1)
            {
                string cnnString = SubConnStringRouteByDBID(DBID);
                System.Data.SqlClient.SqlConnection appCnn = new System.Data.SqlClient.SqlConnection(COSystemLib.Base.PublicFuction.Decrypt(cnnString));
                DataSource.Query(appCnn, sql, null, dt);
            }
            else
            {
                DataSource.Query(sql, null, dt);
            }
            if (dt.Rows.Count > 0)
            {
                value = Base.PublicFuction.CNullToStr(dt.Rows[0]["BillType"]);
            }
            return value;
        }

        /// <summary>
        /// Shorthand for the DZTaxType 1 lookup on the default connection.
        /// </summary>
        private string GetDZBillType()
        {
            return GetDZBillType(0);
        }

        /// <summary>
        /// Same DZTaxType 1 lookup on a connection the caller supplies; the caller keeps ownership
        /// of cnn and this method does not open or close it.
        /// </summary>
        private string GetDZBillType(System.Data.SqlClient.SqlConnection cnn)
        {
            string value = string.Empty;
            string sql = "SELECT * FROM Bill_BillBookSerailRule WITH(NOLOCK) WHERE DZTaxType=1";
            DataTable dt = new DataTable();
            DataSource.Query(cnn, sql, null, dt);
            if (dt.Rows.Count > 0)
            {
                value = Base.PublicFuction.CNullToStr(dt.Rows[0]["BillType"]);
            }
            return value;
        }

        /// <summary>
        /// General form of the lookups above: the rule for any DZTaxType, routed by DBID, or ""
        /// when none matches.
        /// </summary>
        private string GetBillType(int DBID, int invType)
        {
            string value = string.Empty;
            // invType is an int, so only its decimal digits are formatted into the SQL text.
            string sql = "SELECT * FROM Bill_BillBookSerailRule WITH(NOLOCK) WHERE DZTaxType=" + invType;
            DataTable dt = new DataTable();
            if (DBID > 1)
            {
                string cnnString = SubConnStringRouteByDBID(DBID);
                System.Data.SqlClient.SqlConnection appCnn = new System.Data.SqlClient.SqlConnection(COSystemLib.Base.PublicFuction.Decrypt(cnnString));
                DataSource.Query(appCnn, sql, null, dt);
            }
            else
            {
                DataSource.Query(sql, null, dt);
            }
            if (dt.Rows.Count > 0)
            {
                value = Base.PublicFuction.CNullToStr(dt.Rows[0]["BillType"]);
            }
            return value;
        }

        /// <summary>
        /// 根据票据获取税种类型
        /// </summary>
        /// <param name="BillType">票据类型</param>
        /// <returns>1-增值税专用发票,2-定额发票,3-增值税普通发票</returns>
        private int GetDZTaxType(int DBID, int BillType)
        {
            int value = 1;
            string sql = "SELECT * FROM Bill_BillBookSerailRule WITH(NOLOCK) WHERE BillType=" + BillType;
            DataTable dt = new DataTable();
            if (DBID > 1)
            {
                string cnnString = SubConnStringRouteByDBID(DBID);
                System.Data.SqlClient.SqlConnection appCnn = new System.Data.SqlClient.SqlConnection(COSystemLib.Base.PublicFuction.Decrypt(cnnString));
                DataSource.Query(appCnn, sql, null, dt);
            }
            else
            {
                DataSource.Query(sql, null, dt);
            }
            if (dt.Rows.Count > 0)
            {
                // A matching row with a null DZTaxType goes through CNullToInt instead of keeping
                // the default 1.
                value = Base.PublicFuction.CNullToInt(dt.Rows[0]["DZTaxType"]);
            }
            return value;
        }

        /// <summary>
        /// Shorthand for GetBillType on the default connection.
        /// </summary>
        private string GetBillType(int invType)
        {
            return GetBillType(0, invType);
        }

        #endregion

        #region Base64字符串编码(UTF-8格式)
        /// <summary>
        /// Base64字符串编码(UTF-8格式)
        /// </summary>
        /// <param name="content"></param>
        /// <returns></returns>
        private string ToBase64String(string content)
        {
            // Encodes the text as UTF-8 bytes and then as Base64, returning "" on any exception.
            // For example, null content makes GetBytes throw ArgumentNullException, giving "".
            try
            {
                Byte[] _4BaseDate = System.Text.Encoding.UTF8.GetBytes(content);
                string EncodeStr = Convert.ToBase64String(_4BaseDate);
                return EncodeStr;
            }
            catch(Exception ex)
            {
                return "";
            }
        }
        private string ToBase64String2(byte[] content)
        {
            // Base64-encodes raw bytes as they are; a null array throws ArgumentNullException
            // inside the try and yields "".
            try
            {
                string EncodeStr = Convert.ToBase64String(content);
                return EncodeStr;
            }
            catch (Exception ex)
            {
                return "";
            }
        }

        private string FromBase64String(string content)
        {
            // Reverse of ToBase64String: Base64 to bytes, then bytes decoded as UTF-8. Malformed
            // input such as "abc", whose length is not a multiple of 4, throws FormatException and
            // returns "". Callers cannot tell that from an empty payload.
            try
            {
                
                Byte[] _4BaseDate = Convert.FromBase64String(content);
                string EncodeStr = System.Text.Encoding.UTF8.GetString(_4BaseDate);
                return EncodeStr;
            }
            catch (Exception ex)
            {
                return "";
            }
        }
        #endregion

        private void InsertSystemLog(string message)
        {
            // A new SystemOperationLog is created for each message; nothing is cached between
            // calls.
            SystemOperationLog log = new SystemOperationLog();
            log.add(message);
        }

        public string GetBW_BillCode(long UserID)
        {
            // Returns the BillCode of the first row for the user on the default connection, or ""
            // when the user has none.
            string v = "";
            string sql = "SELECT BillCode FROM Wygl_Charge_BW_BillCode WITH(NOLOCK) WHERE UserID=@UserID";
            ParameterList pms = new ParameterList();
            pms.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, UserID);
            DataTable dt = new DataTable();
            DataSource.Query(sql, pms, dt);
            if (dt.Rows.Count > 0)
            {
                v = Base.PublicFuction.CNullToStr(dt.Rows[0]["BillCode"]);
            }
            return v;
        }


        /// <summary>
        /// 获取客户税号、银行账号信息
        /// </summary>
        /// <param name="paymentIDs"></param>
        private void BindCustomerTaxCode(string paymentIDs)
        {
            string customerTaxCode = string.Empty;

            // Results go into the class members CustomerTaxCode, CustomerAddressPhone and
            // CustomerBankAccount rather than being returned. If no payment matches, those members
            // keep whatever values they already held.
            StringBuilder sb = new StringBuilder();
            ParameterList pms = new ParameterList();
            pms.addParameter("@PaymentIDs", SqlDbType.VarChar, 0, paymentIDs);
            sb.AppendLine("SELECT TOP 1 b.CustomerTaxCode, b.CustomerBankAccount, b.CustomerAddressPhone FROM ");
            sb.AppendLine(" dbo.Wygl_Charge_ChargePayment a WITH(NOLOCK) inner join dbo.Wygl_Tenement_CustomerInfo b  WITH(NOLOCK) on a.CustomerID=b.ID ");
            // Like the tax lookups, the comma-separated IDs are split in SQL by f_splitstr, and
            // TOP 1 means only one customer's details are used for the whole list.
            sb.AppendLine("WHERE a.ID IN(Select F1 From dbo.f_splitstr(@PaymentIDs,','))");
            DataTable dt = new DataTable();
            DataSource.Query(sb.ToString(), pms, dt);
            if (dt.Rows.Count > 0)
            {
                CustomerTaxCode = Base.PublicFuction.CNullToStr(dt.Rows[0]["CustomerTaxCode"]);
                CustomerAddressPhone = Base.PublicFuction.CNullToStr(dt.Rows[0]["CustomerAddressPhone"]);
                CustomerBankAccount = Base.PublicFuction.CNullToStr(dt.Rows[0]["CustomerBankAccount"]);
            }
        }

        #region
        /// <summary>
        /// 提交电子发票数据,返回电子发票数据结果
        /// </summary>
        /// <param name="FPQQLSH">发票流水号</param>
        /// <param name="CustomerName">客户名称</param>
        /// <param name="CustomerTaxCode">客户税务登记号</param>
        /// <param name="CustomerAddressPhone">客户地址电话</param>
        /// <param name="CustomerBankAccount">客户银行账户</param>
        /// <param name="Remark">开票备注</param>
        /// <param name="ChargePaymentID">票据ID</param>
        public void PostDZFPBillInfo(string FPQQLSH, string CustomerName, string CustomerTaxCode, string CustomerAddressPhone, string CustomerBankAccount, string Remark, string ChargePaymentID,
            string ChargePreID, string kPRUserName, string fHRUserName, string sKRUserName, string MobilePhone, string SessionID)
        {
            // Forwards with IsAlipayCharge 0. chargeBacklist, UnitValue, Email, ListStandard, the
            // following string and spdetails are all empty, the next integer argument is 0, and
            // the two trailing strings are empty.
            PostDZFPBillInfo(FPQQLSH, CustomerName, CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, Remark, ChargePaymentID, ChargePreID, kPRUserName, fHRUserName, sKRUserName, MobilePhone, SessionID,
                0, "", "", "", "", "", "", 0, "","");
        }
        /// <summary>
        /// 票据信息，带免租金额和单价
        /// </summary>
        /// <param name="FPQQLSH"></param>
        /// <param name="CustomerName"></param>
        /// <param name="CustomerTaxCode"></param>
        /// <param name="CustomerAddressPhone"></param>
        /// <param name="CustomerBankAccount"></param>
        /// <param name="Remark"></param>
        /// <param name="ChargePaymentID"></param>
        /// <param name="ChargePreID"></param>
        /// <param name="kPRUserName"></param>
        /// <param name="fHRUserName"></param>
        /// <param name="sKRUserName"></param>
        /// <param name="MobilePhone"></param>
        /// <param name="SessionID"></param>
        /// <param name="chargeBacklist">免租金额</param>
        /// <param name="UnitValue">单价</param>
        public void PostDZFPBillInfo(string FPQQLSH, string CustomerName, string CustomerTaxCode, string CustomerAddressPhone, string CustomerBankAccount, string Remark, string ChargePaymentID,
            string ChargePreID, string kPRUserName, string fHRUserName, string sKRUserName, string MobilePhone, string SessionID, string chargeBacklist, string UnitValue)
        {
            // Passes chargeBacklist and UnitValue through in the 15th and 16th positions, with
            // IsAlipayCharge 0 and the remaining optional arguments empty or 0.
            PostDZFPBillInfo(FPQQLSH, CustomerName, CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, Remark, ChargePaymentID, ChargePreID, kPRUserName, fHRUserName, sKRUserName, MobilePhone, SessionID,
                0, chargeBacklist, UnitValue, "", "", "", "",0,"","");
        }
        
        /// <summary>
        /// Variant for callers that supply UnitValue and IsAlipayCharge. It moves IsAlipayCharge
        /// into the 14th position and UnitValue into the 16th, leaving chargeBacklist and the later
        /// strings empty.
        /// </summary>
        public void PostDZFPBillInfo(string FPQQLSH, string CustomerName, string CustomerTaxCode, string CustomerAddressPhone, string CustomerBankAccount, string Remark, string ChargePaymentID,
            string ChargePreID, string kPRUserName, string fHRUserName, string sKRUserName, string MobilePhone, string SessionID,string UnitValue,int IsAlipayCharge)
        {
            PostDZFPBillInfo(FPQQLSH, CustomerName, CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, Remark, ChargePaymentID, ChargePreID, kPRUserName, fHRUserName, sKRUserName, MobilePhone, SessionID,IsAlipayCharge,"",UnitValue, "", "", "", "", 0,"","");
        }
        /// <summary>
        /// 邮箱，规格型号
        /// </summary>
        /// <param name="FPQQLSH"></param>
        /// <param name="CustomerName"></param>
        /// <param name="CustomerTaxCode"></param>
        /// <param name="CustomerAddressPhone"></param>
        /// <param name="CustomerBankAccount"></param>
        /// <param name="Remark"></param>
        /// <param name="ChargePaymentID"></param>
        /// <param name="ChargePreID"></param>
        /// <param name="kPRUserName"></param>
        /// <param name="fHRUserName"></param>
        /// <param name="sKRUserName"></param>
        /// <param name="MobilePhone"></param>
        /// <param name="SessionID"></param>
        /// <param name="UnitValue"></param>
        /// <param name="IsAlipayCharge"></param>
        /// <param name="Email"></param>
        /// <param name="ListStandard"></param>
        public void PostDZFPBillInfo(string FPQQLSH, string CustomerName, string CustomerTaxCode, string CustomerAddressPhone, string CustomerBankAccount, string Remark, string ChargePaymentID,
            string ChargePreID, string kPRUserName, string fHRUserName, string sKRUserName, string MobilePhone, string SessionID, string UnitValue, int IsAlipayCharge,string Email,string ListStandard, string spdetails="")
        {
            // Forwards Email, ListStandard and spdetails in addition to UnitValue and
            // IsAlipayCharge. spdetails defaults to "", so callers may omit it, and chargeBacklist
            // and the string before spdetails are passed empty.
            PostDZFPBillInfo(FPQQLSH, CustomerName, CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, Remark, ChargePaymentID, ChargePreID, kPRUserName, fHRUserName, sKRUserName, MobilePhone, SessionID, IsAlipayCharge, "", UnitValue, Email, ListStandard, "", spdetails,0,"","");
        }
        #endregion

    }
}
