/*
 * BillTax objects carry the buyer details for a tax invoice: tax code, address and phone, bank
 * account, remark, contact details and operator names. The constructors fill and normalise these
 * details, and every constructor also reads skMessage and IsTax from system parameters, so the
 * parameter store must be reachable. The posting methods build an electronic-invoice request, post
 * it over HTTPS, hand the response to DealResponse and save the invoice once a bill number comes
 * back. The search, delete and confirm methods turn '§'/'￡'-delimited condition strings or IDs
 * into stored-procedure parameters, always adding the session UserID, so HttpContext.Current and
 * its Session must exist when they run.
 */
using System;
using System.Collections;
using System.Data.SqlClient;
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Ado;
using System.Data;
using Obtelix.ElecInvoice;

namespace WyglClass.Charge
{
    public partial class BillTax
    {
        public string MobilePhone;
        public string Email;
        public string ListStandard;
        public string KPRUserName;
        public string FHRUserName;
        public string SKRUserName;
        /// <summary>
        /// Set only by the constructor that takes checkQDDzTaxType; every other constructor leaves
        /// it at 0.
        /// </summary>
        public int CheckQDDzTaxType;
        /// <summary>
        /// Holds the whole tDYS03 argument, or only its part before the first '_' when the company
        /// ID is 132 or 260.
        /// </summary>
        public string TDYS03;
        /// <summary>
        /// Taken from the part of tDYS03 after the first '_' for company IDs 132 and 260, and 0 if
        /// there is no such part; never set for other companies, so it keeps the int default 0.
        /// </summary>
        public int IsBank;
        /// <summary>
        /// The initializer is overwritten by every constructor with the system parameter value, so
        /// the empty string survives only if that lookup itself returns empty.
        /// </summary>
        public string skMessage = "";
        /// <summary>
        /// Converted with CNullToInt from a system parameter in every constructor, overwriting this
        /// initial 0.
        /// </summary>
        public int IsTax = 0;
        /// <summary>
        /// Assigned only by the thirteen-argument constructor; all others keep the empty string.
        /// </summary>
        public string NKCE = "";

        /// <summary>
        /// Blanks the text fields but leaves the operator names and TDYS03 null, so code that reads
        /// them after this constructor must handle null.
        /// </summary>
        public BillTax()
        {
            YFPHM = "";
            YFPDM = "";
            CustomerTaxCode = "";
            CustomerAddressPhone = "";
            CustomerBankAccount = "";
            BillRemark = "";
            MobilePhone = "";
            Email = "";
            ListStandard = "";
            skMessage = new COSystemLib.Ado.SystemParamValue().getParamValue(conn, "3035200655", "1");
            IsTax = COSystemLib.Base.PublicFuction.CNullToInt(new COSystemLib.Ado.SystemParamValue().getParamValue(conn, "303534094", "1"));
        }

        /// <summary>
        /// Remark must not be null, because Replace is called on it directly.
        /// </summary>
        public BillTax(string TaxCode, string AddressPhone, string BankAccount, string Remark, string kPRUserName, string fHRUserName, string sKRUserName, string mobilePhone, string eMail, string listStandard)
        {            
            CustomerTaxCode = TaxCode;
            CustomerAddressPhone = AddressPhone;
            CustomerBankAccount = BankAccount;
             // Unlike the other remark-taking overloads, this one also removes line feeds. For
             // example, "A B\nC" becomes "ABC" here but "AB\nC" in the others.
             BillRemark =Remark.Replace(" ","").Replace("\n", "").Replace("\t", "").Replace("\r", "");
            
            // The remark is cut to the configured maximum after whitespace removal. With a limit
            // of 2, "A B C" becomes "ABC" and then "AB". A remark already within the limit, or an
            // empty one, is left unchanged.
            int RemarkMaxLength=COSystemLib.Base.PublicFuction.CNullToInt(new COSystemLib.Ado.SystemParamValue().getParamValue(conn, "30350257", "1"));
            if (!string.IsNullOrEmpty(BillRemark) && BillRemark.Length>RemarkMaxLength)
            {
                BillRemark = BillRemark.Substring(0, RemarkMaxLength);
            }
            YFPHM = "";
            YFPDM = "";
            KPRUserName= kPRUserName;
            FHRUserName = fHRUserName;
            SKRUserName = sKRUserName;
            MobilePhone = mobilePhone;
            Email = eMail;
            ListStandard = listStandard;
            skMessage = new COSystemLib.Ado.SystemParamValue().getParamValue(conn, "3035200655", "1");
            IsTax = COSystemLib.Base.PublicFuction.CNullToInt(new COSystemLib.Ado.SystemParamValue().getParamValue(conn, "303534094", "1"));
            
        }
        /// <summary>
        /// Same as the ten-argument overload, except that line feeds stay in the remark and tDYS03
        /// is stored. tDYS03 must be non-null when the company branch below splits it.
        /// </summary>
        public BillTax(string TaxCode, string AddressPhone, string BankAccount, string Remark, string kPRUserName, string fHRUserName, string sKRUserName, string mobilePhone, string eMail, string listStandard,string tDYS03)
        {
            CustomerTaxCode = TaxCode;
            CustomerAddressPhone = AddressPhone;
            CustomerBankAccount = BankAccount;
            BillRemark = Remark.Replace(" ", "").Replace("\t", "").Replace("\r", "");

            int RemarkMaxLength = COSystemLib.Base.PublicFuction.CNullToInt(new COSystemLib.Ado.SystemParamValue().getParamValue(conn, "30350257", "1"));
            if (!string.IsNullOrEmpty(BillRemark) && BillRemark.Length > RemarkMaxLength)
            {
                BillRemark = BillRemark.Substring(0, RemarkMaxLength);
            }
            YFPHM = "";
            YFPDM = "";
            KPRUserName = kPRUserName;
            FHRUserName = fHRUserName;
            SKRUserName = sKRUserName;
            MobilePhone = mobilePhone;
            Email = eMail;
            ListStandard = listStandard;
            skMessage = new COSystemLib.Ado.SystemParamValue().getParamValue(conn, "3035200655", "1");
            IsTax = COSystemLib.Base.PublicFuction.CNullToInt(new COSystemLib.Ado.SystemParamValue().getParamValue(conn, "303534094", "1"));

            // Only these two company IDs pack a bank flag into tDYS03 after an underscore. For
            // example, "ABC_1" gives TDYS03 "ABC" and IsBank 1, while "ABC" gives IsBank 0.
            if (COSystemLib.Ado.SystemCompany.Company.CompanyID == 132 || COSystemLib.Ado.SystemCompany.Company.CompanyID == 260)
            {
                TDYS03 = tDYS03.Split('_')[0];
                // Any parts after the second '_' are ignored. A non-numeric second part becomes
                // whatever CNullToInt returns for it.
                if (tDYS03.Split('_').Length > 1)
                {
                    this.IsBank = PublicFuction.CNullToInt(tDYS03.Split('_')[1]);
                }
                else
                {
                    this.IsBank = 0;
                }
            }
            else
            {
                this.TDYS03 = tDYS03;
            }

        }
        /// <summary>
        /// Behaves like the eleven-argument overload and also stores nKCE into NKCE.
        /// </summary>
        public BillTax(string TaxCode, string AddressPhone, string BankAccount, string Remark, string kPRUserName, string fHRUserName, string sKRUserName, string mobilePhone, string eMail, string listStandard, string tDYS03, string nKCE,int kTAX)
        {
            CustomerTaxCode = TaxCode;
            CustomerAddressPhone = AddressPhone;
            CustomerBankAccount = BankAccount;
            BillRemark = Remark.Replace(" ", "").Replace("\t", "").Replace("\r", "");

            int RemarkMaxLength = COSystemLib.Base.PublicFuction.CNullToInt(new COSystemLib.Ado.SystemParamValue().getParamValue(conn, "30350257", "1"));
            if (!string.IsNullOrEmpty(BillRemark) && BillRemark.Length > RemarkMaxLength)
            {
                BillRemark = BillRemark.Substring(0, RemarkMaxLength);
            }
            YFPHM = "";
            YFPDM = "";
            KPRUserName = kPRUserName;
            FHRUserName = fHRUserName;
            SKRUserName = sKRUserName;
            MobilePhone = mobilePhone;
            NKCE = nKCE;
            Email = eMail;
            ListStandard = listStandard;
            skMessage = new COSystemLib.Ado.SystemParamValue().getParamValue(conn, "3035200655", "1");
            IsTax = COSystemLib.Base.PublicFuction.CNullToInt(new COSystemLib.Ado.SystemParamValue().getParamValue(conn, "303534094", "1"));

            if (COSystemLib.Ado.SystemCompany.Company.CompanyID == 132 || COSystemLib.Ado.SystemCompany.Company.CompanyID == 260)
            {
                TDYS03 = tDYS03.Split('_')[0];
                if (tDYS03.Split('_').Length > 1)
                {
                    this.IsBank = PublicFuction.CNullToInt(tDYS03.Split('_')[1]);
                }
                else
                {
                    this.IsBank = 0;
                }
            }
            else
            {
                this.TDYS03 = tDYS03;
            }

        }

        /// <summary>
        /// Processes the remark the same way, but takes YFPHM and YFPDM from its first two
        /// arguments instead of blanking them.
        /// </summary>
        public BillTax(string yFPHM,string yFPDM,string TaxCode, string AddressPhone, string BankAccount, string Remark, string kPRUserName, string fHRUserName, string sKRUserName, string mobilePhone, string eMail, string listStandard)
        {
            CustomerTaxCode = TaxCode;
            CustomerAddressPhone = AddressPhone;
            CustomerBankAccount = BankAccount;
            BillRemark = Remark.Replace(" ", "").Replace("\t", "").Replace("\r", "");

            int RemarkMaxLength = COSystemLib.Base.PublicFuction.CNullToInt(new COSystemLib.Ado.SystemParamValue().getParamValue(conn, "30350257", "1"));
            if (!string.IsNullOrEmpty(BillRemark) && BillRemark.Length > RemarkMaxLength)
            {
                BillRemark = BillRemark.Substring(0, RemarkMaxLength);
            }
            YFPHM = yFPHM;
            YFPDM = yFPDM;
            KPRUserName = kPRUserName;
            FHRUserName = fHRUserName;
            SKRUserName = sKRUserName;
            MobilePhone = mobilePhone;
            Email = eMail;
            ListStandard = listStandard;
            skMessage = new COSystemLib.Ado.SystemParamValue().getParamValue(conn, "3035200655", "1");
            IsTax = COSystemLib.Base.PublicFuction.CNullToInt(new COSystemLib.Ado.SystemParamValue().getParamValue(conn, "303534094", "1"));
        }

        /// <summary>
        /// Eight-argument form without contact e-mail or list standard; both are set to empty
        /// strings.
        /// </summary>
        public BillTax(string TaxCode, string AddressPhone, string BankAccount, string Remark,string kPRUserName,string fHRUserName,string sKRUserName,string mobilePhone)
        {
            CustomerTaxCode = TaxCode;
            CustomerAddressPhone = AddressPhone;
            CustomerBankAccount = BankAccount;
            BillRemark = Remark.Replace(" ", "").Replace("\t", "").Replace("\r", "");

            int RemarkMaxLength = COSystemLib.Base.PublicFuction.CNullToInt(new COSystemLib.Ado.SystemParamValue().getParamValue(conn, "30350257", "1"));
            if (!string.IsNullOrEmpty(BillRemark) && BillRemark.Length > RemarkMaxLength)
            {
                BillRemark = BillRemark.Substring(0, RemarkMaxLength);
            }
            YFPHM = "";
            YFPDM = "";
            KPRUserName = kPRUserName;
            FHRUserName = fHRUserName;
            SKRUserName = sKRUserName;
            MobilePhone = mobilePhone;
            Email ="";
            ListStandard = "";
            skMessage = new COSystemLib.Ado.SystemParamValue().getParamValue(conn, "3035200655", "1");
            IsTax = COSystemLib.Base.PublicFuction.CNullToInt(new COSystemLib.Ado.SystemParamValue().getParamValue(conn, "303534094", "1"));
        }
        /// <summary>
        /// Does no remark processing: BillRemark, MobilePhone, Email and ListStandard are blank,
        /// and the operator names and TDYS03 stay null.
        /// </summary>
        public BillTax(string yFPHM,string yFPDM,string TaxCode, string AddressPhone, string BankAccount)
        {
            YFPHM = yFPHM;
            YFPDM = yFPDM;
            CustomerTaxCode = TaxCode;
            CustomerAddressPhone = AddressPhone;
            CustomerBankAccount = BankAccount;
            BillRemark = "";
            MobilePhone = "";
            Email = "";
            ListStandard = "";
            skMessage = new COSystemLib.Ado.SystemParamValue().getParamValue(conn, "3035200655", "1");
            IsTax = COSystemLib.Base.PublicFuction.CNullToInt(new COSystemLib.Ado.SystemParamValue().getParamValue(conn, "303534094", "1"));
        }
        /// <summary>
        /// Like the five-argument YFPHM/YFPDM overload, but also stores the mobile phone and
        /// e-mail.
        /// </summary>
        public BillTax(string yFPHM, string yFPDM, string TaxCode, string AddressPhone, string BankAccount,string mobilePhone,string eMail)
        {
            YFPHM = yFPHM;
            YFPDM = yFPDM;
            CustomerTaxCode = TaxCode;
            CustomerAddressPhone = AddressPhone;
            CustomerBankAccount = BankAccount;
            BillRemark = "";
            MobilePhone = mobilePhone;
            Email = eMail;
            ListStandard = "";
            skMessage = new COSystemLib.Ado.SystemParamValue().getParamValue(conn, "3035200655", "1");
            IsTax = COSystemLib.Base.PublicFuction.CNullToInt(new COSystemLib.Ado.SystemParamValue().getParamValue(conn, "303534094", "1"));
        }
        /// <summary>
        /// Same as the seven-argument overload, plus CheckQDDzTaxType.
        /// </summary>
        public BillTax(string yFPHM, string yFPDM, string TaxCode, string AddressPhone, string BankAccount, string mobilePhone, string eMail,int checkQDDzTaxType)
        {
            YFPHM = yFPHM;
            YFPDM = yFPDM;
            CustomerTaxCode = TaxCode;
            CustomerAddressPhone = AddressPhone;
            CustomerBankAccount = BankAccount;
            BillRemark = "";
            MobilePhone = mobilePhone;
            Email = eMail;
            ListStandard = "";
            skMessage = new COSystemLib.Ado.SystemParamValue().getParamValue(conn, "3035200655", "1");
            IsTax = COSystemLib.Base.PublicFuction.CNullToInt(new COSystemLib.Ado.SystemParamValue().getParamValue(conn, "303534094", "1"));
            CheckQDDzTaxType = checkQDDzTaxType;
        }
        #region
        /// <summary>
        /// Splits condition_string on p_1 into items and each item on p_2 into field and value. For
        /// example, "Title￡abc§BillCode￡12" yields {Title: "abc", BillCode: "12"}. A repeated field
        /// name makes Hashtable.Add throw ArgumentException, and condition_string must not be null.
        /// </summary>
        protected System.Collections.Hashtable StringToHashTable(string condition_string, char p_1, char p_2, bool need_decode)
        {
            char[] ch1 = { p_1 };
            char[] ch2 = { p_2 };
            string[] arrCondition = new string[0];
            System.Collections.Hashtable hashCondition = new System.Collections.Hashtable();
            string item_field;
            string item_value;

            arrCondition = condition_string.Split(ch1);   //以"§"分割
            for (int i = 0; i < arrCondition.Length; i++)
            {
                string[] itemParts = arrCondition[i].Split(ch2);
                item_field = itemParts[0];
                // An item with no p_2 gets an empty value, and any text after a second p_2 is
                // dropped.
                item_value = itemParts.Length > 1 ? itemParts[1] : "";
                // URL-decoding runs after splitting, so an encoded '§' or '￡' inside a value does
                // not break the split.
                if (need_decode) item_value = System.Web.HttpUtility.UrlDecode(item_value);

                // Items with an empty field name, such as those from a trailing or doubled
                // separator, are skipped rather than added under an empty key.
                if (item_field.Length == 0) { }
                else hashCondition.Add(item_field, item_value);
            }       //EndFor

            return hashCondition;
        }
        #endregion

        #region 查询开票记录
        /// <summary>
        /// Keys missing from Condition reach the procedure as whatever CNullToStr or CNullToInt
        /// return for null. Only the filled table is returned to the caller.
        /// </summary>
        public DataTable BillTaxSearch(string Condition)
        {
            System.Collections.Hashtable ht = new System.Collections.Hashtable();
            ht = this.StringToHashTable(Condition, '§', '￡', true);
            // The session user always overrides any UserID inside Condition, so the caller cannot
            // query as another user.
            ht["UserID"] = PublicFuction.CNullToStr(System.Web.HttpContext.Current.Session["UserID"]);

            ParameterList paramList = new ParameterList();
            paramList.addParameter("@Title", SqlDbType.VarChar, 500, PublicFuction.CNullToStr(ht["Title"]));
            // Multiple cancel states arrive joined by '∝' and are passed on comma-separated. For
            // example, "0∝1" becomes "0,1".
            paramList.addParameter("@IsCanceled", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(ht["IsCanceled"]).Replace("∝", ","));
            paramList.addParameter("@BillCode", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(ht["BillCode"]));
            paramList.addParameter("@BeginBillNum", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(ht["BeginBillNum"]));
            paramList.addParameter("@EndBillNum", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(ht["EndBillNum"]));
            paramList.addParameter("@OpUserID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt(ht["OpUserID"]));
            paramList.addParameter("@BeginOpDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["BeginOpDate"]));
            paramList.addParameter("@EndOpDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["EndOpDate"]));
                        
            paramList.addParameter("@UserID", SqlDbType.Int, 4, PublicFuction.CNullToInt(ht["UserID"]));
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("Charge_Bill_BillTaxSearch", paramList, dt);
            return dt;
        }
        #endregion

        #region 查询开票记录明细
        /// <summary>
        /// Same parsing and session-user rule as BillTaxSearch, but with the detail-level filters
        /// and Charge_Bill_BillTaxDetailSearch.
        /// </summary>
        public DataTable BillTaxDetailSearch(string Condition)
        {
            System.Collections.Hashtable ht = new System.Collections.Hashtable();
            ht = this.StringToHashTable(Condition, '§', '￡', true);
            ht["UserID"] = PublicFuction.CNullToStr(System.Web.HttpContext.Current.Session["UserID"]);

            ParameterList paramList = new ParameterList();
            paramList.addParameter("@IsCanceled", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(ht["IsCanceled"]).Replace("∝", ","));
            paramList.addParameter("@BillCode", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(ht["BillCode"]));
            paramList.addParameter("@BeginBillNum", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(ht["BeginBillNum"]));
            paramList.addParameter("@EndBillNum", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(ht["EndBillNum"]));
            paramList.addParameter("@DealUserID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt(ht["DealUserID"]));
            paramList.addParameter("@BeginUsedDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["BeginUsedDate"]));
            paramList.addParameter("@EndUsedDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["EndUsedDate"]));
            paramList.addParameter("@BillTaxID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt(ht["BillTaxID"]));
            paramList.addParameter("@EmptyBillCode", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(ht["EmptyBillCode"]));
            paramList.addParameter("@BillClass", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(ht["BillClass"]));

            paramList.addParameter("@UserID", SqlDbType.Int, 4, PublicFuction.CNullToInt(ht["UserID"]));
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("Charge_Bill_BillTaxDetailSearch", paramList, dt);
            return dt;
        }
        #endregion

        #region 开票记录删除
        public ReturnCode TaxDelete(string ID)
        {
            System.Data.DataTable dt = new System.Data.DataTable();
            ReturnCode rc = new ReturnCode();
            try
            {
                COSystemLib.Base.ParameterList paramList = new COSystemLib.Base.ParameterList();

                paramList.addParameter("@BillTaxID", System.Data.SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt(ID));
                paramList.addParameter("@UserID", System.Data.SqlDbType.Int, 4, COSystemLib.Base.PublicFuction.CNullToStr(System.Web.HttpContext.Current.Session["UserID"]));
                string sqlStr = "Charge_Bill_TaxDelete";
                // The procedure's own ReturnCode is used unless its first result cell overrides it
                // below.
                rc = COSystemLib.DataSource.RunProc(sqlStr, paramList, dt);

                if (dt != null && dt.Rows.Count > 0)
                {
                    string strCheck = dt.Rows[0][0].ToString();
                    // A message is recognised only when '|' appears after at least one character.
                    // For example, "-1|already used" sets Code -1 and Summary "already used",
                    // while "|text" or text without '|' leaves rc from RunProc untouched.
                    if (strCheck.IndexOf("|") > 0)
                    {
                        rc.Code = COSystemLib.Base.PublicFuction.CNullToInt(strCheck.Split('|')[0]);
                        // Only the text between the first and second '|' becomes the summary.
                        rc.Summary = strCheck.Split('|')[1];
                    }
                }
            }
            catch (Exception err)
            {
                // Any exception, including a missing session, becomes Code -999 with the message
                // passed through GetReplacedMessage, so callers get a ReturnCode instead of an
                // exception.
                rc.Summary = new COSystemLib.PublicFrame().GetReplacedMessage(err.Message);
                rc.Code = -999;
            }
            return rc;
        }
        #region 开票记录明细删除
        public ReturnCode TaxDetailDelete(string ID)
        {
            System.Data.DataTable dt = new System.Data.DataTable();
            ReturnCode rc = new ReturnCode();
            try
            {
                COSystemLib.Base.ParameterList paramList = new COSystemLib.Base.ParameterList();

                paramList.addParameter("@BillTaxDetailID", System.Data.SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt(ID));
                paramList.addParameter("@UserID", System.Data.SqlDbType.Int, 4, COSystemLib.Base.PublicFuction.CNullToStr(System.Web.HttpContext.Current.Session["UserID"]));
                string sqlStr = "Charge_Bill_TaxDetailDelete";
                rc = COSystemLib.DataSource.RunProc(sqlStr, paramList, dt);

                if (dt != null && dt.Rows.Count > 0)
                {
                    string strCheck = dt.Rows[0][0].ToString();
                    if (strCheck.IndexOf("|") > 0)
                    {
                        rc.Code = COSystemLib.Base.PublicFuction.CNullToInt(strCheck.Split('|')[0]);
                        rc.Summary = strCheck.Split('|')[1];
                    }
                }
            }
            catch (Exception err)
            {
                rc.Summary = new COSystemLib.PublicFrame().GetReplacedMessage(err.Message);
                rc.Code = -999;
            }
            return rc;
        }
        #endregion
        #endregion

        #region 开票记录回访
        /// <summary>
        /// 开票确认录入
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="IsSubmitCheck"></param>
        /// <returns></returns>
        public ReturnCode TaxSubmitCheck(string ID,string IsSubmitCheck)
        {
            // Records the confirmation state of one invoice record through
            // Charge_Bill_TaxSubmitCheck. The result handling matches TaxDelete: a first cell
            // "code|summary" overrides the ReturnCode, and an exception gives -999.
            System.Data.DataTable dt = new System.Data.DataTable();
            ReturnCode rc = new ReturnCode();
            try
            {
                COSystemLib.Base.ParameterList paramList = new COSystemLib.Base.ParameterList();

                paramList.addParameter("@BillTaxID", System.Data.SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt(ID));
                // IsSubmitCheck is passed through as the caller's string for a TinyInt parameter,
                // so it must be a value the TinyInt parameter can accept.
                paramList.addParameter("@IsSubmitCheck", System.Data.SqlDbType.TinyInt, 0, IsSubmitCheck);
                paramList.addParameter("@UserID", System.Data.SqlDbType.Int, 4, COSystemLib.Base.PublicFuction.CNullToStr(System.Web.HttpContext.Current.Session["UserID"]));
                string sqlStr = "Charge_Bill_TaxSubmitCheck";
                rc = COSystemLib.DataSource.RunProc(sqlStr, paramList, dt);

                if (dt != null && dt.Rows.Count > 0)
                {
                    string strCheck = dt.Rows[0][0].ToString();
                    if (strCheck.IndexOf("|") > 0)
                    {
                        rc.Code = COSystemLib.Base.PublicFuction.CNullToInt(strCheck.Split('|')[0]);
                        rc.Summary = strCheck.Split('|')[1];
                    }
                }
            }
            catch (Exception err)
            {
                rc.Summary = new COSystemLib.PublicFrame().GetReplacedMessage(err.Message);
                rc.Code = -999;
            }
            return rc;
        }
        #endregion

        #region 依据买受人姓名查询发票记录

        #region 查询开票明细记录对应的收费项目
        /// <summary>
        /// 查询收费项目
        /// </summary>
        /// <param name="Condition"></param>
        /// <returns></returns>
        public DataTable BillTaxDetailBillDetailSearch(string Condition)
        {
            // Reads the fee items linked to one invoice detail row, taking the row ID from the
            // BillTaxDetailID key of Condition.
            System.Collections.Hashtable ht = new System.Collections.Hashtable();
            ht = this.StringToHashTable(Condition, '§', '￡', true);
            ht["UserID"] = PublicFuction.CNullToStr(System.Web.HttpContext.Current.Session["UserID"]);
            // The ID is concatenated only after CNullToInt turns it into an integer, so the query
            // text holds just a number. WITH (NOLOCK) reads without taking shared locks and may
            // return uncommitted rows.
            string strSQL = @"select * from Bill_BillTaxDetail_BillDetail with (nolock) " +
                          " where BillTaxDetailID = " + PublicFuction.CNullToInt(ht["BillTaxDetailID"]);
            DataTable dt = new DataTable();
            DataSource.Query(strSQL, null, dt);
            return dt;
        }
        #endregion
        #endregion

        /// <summary>
        /// 提交电子发票报文
        /// </summary>
        /// <param name="FPQQLSH"></param>
        /// <param name="requestXml"></param>
        /// <param name="paymentIDs"></param>
        /// <param name="preIDs"></param>
        /// <returns></returns>
        public  DZFPResponse PostDZFPBillInfo(string FPQQLSH, string requestXml,string paymentIDs,string preIDs)
        {
            // ReturnCode starts at -1 and changes only if DealResponse sets it from the response.
            DZFPResponse obj = new DZFPResponse();
            obj.ReturnCode = -1;
            string responseXml = "";
            try
            {
                SystemParamValue param = new SystemParamValue();
                // The endpoint URL comes from a system parameter, so it is read on each call.
                string url = param.getParamValue("3035200605", "5");
                // Any exception from posting or logging is caught, and nothing is retried. If the
                // post itself fails, responseXml stays empty and DealResponse receives "".
                responseXml = COSystemLib.Service.DoPostHttps.DoHttpPost(requestXml, url);
                InsertSystemLog("缴款明细ID:" + paymentIDs + ",预收款明细ID:" + preIDs + ",电子发票返回报文:" + responseXml);
            }
            catch (Exception)
            {}

            // The response is handled even after a failed post, so DealResponse must cope with an
            // empty string.
            DealResponse(responseXml, obj);
                    
            return obj;
        }

        /// <summary>
        /// 生成并提交电子发票报文，失败时重试，开票成功后保存发票信息
        /// </summary>
        /// <param name="FPQQLSH"></param>
        /// <param name="billTitle"></param>
        /// <param name="paymentIDs"></param>
        /// <param name="preIDs"></param>
        /// <param name="SessionID"></param>
        /// <param name="OpUserID"></param>
        /// <returns></returns>
        public DZFPResponse PostDZFPBillInfo(string FPQQLSH, string billTitle, string paymentIDs, string preIDs, string SessionID, string OpUserID = "")
        {
            // Builds the request from tax settings, posts it with up to three retries, and saves
            // the invoice when DealResponse yields a bill number. The result stays -1 if request
            // building does not set ReturnCode to 0.
            DZFPResponse obj = new DZFPResponse();
            obj.ReturnCode = -1;
            HouseTaxInfo taxInfo = new HouseTaxInfo();
            // Tax settings come from the prepayment IDs when no payment IDs are given, otherwise
            // from the payment IDs. Payment IDs win when both are present.
            if (PublicFuction.CNullToStr(paymentIDs) == "")
            {
                taxInfo = GetHouseTaxSetting2(preIDs);
            }
            else
            {
                taxInfo = GetHouseTaxSetting(paymentIDs);
            }
            // GetRequesetXml writes into obj. Posting happens only if it leaves obj.ReturnCode at
            // 0, otherwise obj goes back with its error state.
            string requestXml = GetRequesetXml(taxInfo, paymentIDs, preIDs, billTitle, obj, SessionID, FPQQLSH, OpUserID);
            if (obj.ReturnCode == 0)
            {
                SystemParamValue param = new SystemParamValue();
                string url = param.getParamValue("3035200605", "5");
                // The retry delay is the configured number of seconds when it is positive,
                // otherwise 2. For example, "5" waits 5 seconds, while "", "0" or "-3" wait 2
                // seconds.
                int retrySeconds = PublicFuction.CNullToInt(param.getParamValue("3035200625", "1")) > 0 ? PublicFuction.CNullToInt(param.getParamValue("3035200625", "1")) : 2;
                string responseXml = "";
                try
                {
                    responseXml = COSystemLib.Service.DoPostHttps.DoHttpPost(requestXml, url);
                    InsertSystemLog("发票抬头:" + billTitle + ",缴款明细ID:" + paymentIDs + ",预收款明细ID:" + preIDs + ",电子发票返回报文:" + responseXml);
                }
                catch (Exception)
                {
                    // This retry is outside any try block, so if the second post also throws, the
                    // exception propagates to the caller and nothing is saved.
                    System.Threading.Thread.Sleep(retrySeconds * 1000);
                    responseXml = COSystemLib.Service.DoPostHttps.DoHttpPost(requestXml, url);
                    InsertSystemLog("发票抬头（重试）:" + billTitle + ",缴款明细ID:" + paymentIDs + ",预收款明细ID:" + preIDs + ",电子发票返回报文:" + responseXml);
                }
                // A post that returns this fixed connection-failure text, rather than throwing,
                // gets one more attempt after the delay.
                if (responseXml == "无法连接到远程服务器")
                {
                    System.Threading.Thread.Sleep(retrySeconds * 1000);
                    responseXml = COSystemLib.Service.DoPostHttps.DoHttpPost(requestXml, url);
                    InsertSystemLog("发票抬头（重试2）:" + billTitle + ",缴款明细ID:" + paymentIDs + ",预收款明细ID:" + preIDs + ",电子发票返回报文:" + responseXml);
                }
                try
                {
                    System.Xml.XmlDocument responseDoc = new System.Xml.XmlDocument();
                    // A null resolver stops the parser from fetching external resources. Loading
                    // is used here only to test whether the response is well-formed XML.
                    responseDoc.XmlResolver = null;
                    responseDoc.LoadXml(responseXml);
                }
                catch (Exception)
                {
                    // A response that is not well-formed XML, including an empty one, triggers a
                    // final attempt whose result is used without being checked again.
                    System.Threading.Thread.Sleep(retrySeconds * 1000);
                    responseXml = COSystemLib.Service.DoPostHttps.DoHttpPost(requestXml, url);
                    InsertSystemLog("发票抬头（重试3）:" + billTitle + ",缴款明细ID:" + paymentIDs + ",预收款明细ID:" + preIDs + ",电子发票返回报文:" + responseXml);
                }
                // Only the last response fetched is interpreted; earlier attempts appear only in
                // the system log.
                DealResponse(responseXml, obj);
                // A non-empty bill number is taken as success. Without one, nothing is saved even
                // if other fields were set.
                if (PublicFuction.CNullToStr(obj.BillNum) != "")
                {
                    // Saves using this instance's buyer tax code, address/phone and bank account,
                    // so the constructor used to build the object decides what is stored. FPQQLSH
                    // is passed in two argument positions.
                    SaveDzBillInfo(taxInfo.PrecinctID, paymentIDs, preIDs, SessionID, billTitle, CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, FPQQLSH, FPQQLSH, taxInfo.TaxNo, "", "", requestXml, "", "", 1, 0);
                }
            }
            return obj;
        }
    }
}
