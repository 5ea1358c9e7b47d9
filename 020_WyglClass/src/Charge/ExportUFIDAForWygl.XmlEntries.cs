/*
 * Turns accounting voucher rows (DataRow) into XML through a shared XmlTextWriter, with element
 * names and layout chosen by the ISNCVersion field and, in places, by the current company's ID.
 * WriteFile writes one entry per row in three parts. First come the account and the amount on the
 * debit or credit side. Next comes an auxiliary-accounting block, from
 * WriteFile_auxiliary_accounting or, when ISNCVersion is 3, from WriteFile_auxiliary_accountingU8
 * followed by a detail and cash-flow block. Last comes an optional cashFlow block. GetAssItem
 * writes each auxiliary item in the shape the version needs. Every helper must close every element
 * it opens, because WriteFile's last WriteEndElement assumes only its own entry or item is still
 * open. The remaining methods read interface settings from the database and build a padded voucher
 * id string.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml;
using System.IO;
using System.Web.Configuration;
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;

namespace WyglClass.Charge
{
    public partial class ExportUFIDAForWygl
    {
        #region Write File

        /// <summary>
        /// Writes one complete entry for one row and leaves the writer at the same nesting depth it
        /// found, so the caller can call it once per row with a rising EntryID. The outer element
        /// is "entry" when ISNCVersion is 0, 2 or 3, and "item" for any other value, including 1;
        /// the WriteEndElement at the end closes whichever was opened.
        /// </summary>
        private void WriteFile(XmlTextWriter tw, DataRow row, int EntryID)
        {
            // A DBNull column prints as an empty string here, so an empty DebitCode is what
            // selects the credit side in every branch below; a column missing from the table
            // throws instead.
            string DebitCode = row["DebitCode"].ToString();
            string CreditCode = row["CreditCode"].ToString();
            // Balance is parsed with the current culture and throws FormatException when the
            // column is empty or not a number, which aborts the whole entry after nothing has been
            // written. The same value is then printed on whichever side the entry falls.
            decimal Balance = decimal.Parse(row["Balance"].ToString());
            string Remark = row["Remark"].ToString();

            string NC_DepartmentCode = row["NC_DepartmentCode"].ToString();
            string NC_DepartmentName = row["NC_DepartmentName"].ToString();

            // Only the company 196 item layout reads this parsed date; the other branches use the
            // raw VoucherDate text.
            DateTime dVoucherDate = PublicFuction.CNullToDate(row["VoucherDate"].ToString());
            // ISNCVersion 0 and 2 share one entry layout and differ only in the currency value: 2
            // writes the code CNY, and 0 writes the Chinese name.
            if (ISNCVersion == 0 || ISNCVersion == 2)
            {
                
                tw.WriteStartElement("entry");

                
                tw.WriteElementString("entry_id", EntryID.ToString());//序号                
                tw.WriteElementString("abstract", Remark);//摘要
                tw.WriteElementString("settlement", "");
                tw.WriteElementString("document_id", "");
                tw.WriteElementString("document_date", "");
                if (ISNCVersion == 2)
                {
                    tw.WriteElementString("currency", "CNY");
                }
                else
                {
                    tw.WriteElementString("currency", "人民币");
                }
                tw.WriteElementString("unit_price", "0");
                tw.WriteElementString("exchange_rate1", "0");
                // Every field is written even when empty, so the element order stays fixed for
                // each entry whatever the row holds.
                tw.WriteElementString("exchange_rate2", "1");

                tw.WriteElementString("debit_quantity", "0");//借方数重
                // The debit side wins whenever DebitCode is non-empty, and CreditCode is then
                // ignored. For example, a Balance of 250.00 with a DebitCode gives
                // primary_debit_amount and natural_debit_currency of 250.00, and every credit
                // amount is 0.
                if (DebitCode.Length > 0)
                {
                    tw.WriteElementString("account_code", DebitCode);
                    tw.WriteElementString("primary_debit_amount", Balance.ToString());//原币借方金额                    
                    tw.WriteElementString("secondary_debit_amount", "0");
                    tw.WriteElementString("natural_debit_currency", Balance.ToString());//记账币借方金额 
                    tw.WriteElementString("credit_quantity", "0");//贷方数量
                    tw.WriteElementString("primary_credit_amount", "0");//原币贷方金额                      
                    tw.WriteElementString("secondary_credit_amount", "0");
                    tw.WriteElementString("natural_credit_currency", "0");//记账币贷方金额
                }
                else
                {
                    tw.WriteElementString("account_code", CreditCode);
                    tw.WriteElementString("primary_debit_amount", "0");//原币借方金额                    
                    tw.WriteElementString("secondary_debit_amount", "0");
                    tw.WriteElementString("natural_debit_currency", "0");//记账币借方金额 
                    tw.WriteElementString("credit_quantity", "0");//贷方数量
                    tw.WriteElementString("primary_credit_amount", Balance.ToString());//原币贷方金额                      
                    tw.WriteElementString("secondary_credit_amount", "0");
                    tw.WriteElementString("natural_credit_currency", Balance.ToString());//记账币贷方金额
                }

                
            }
            else if (ISNCVersion == 3)//U8接口
            {
                #region U8分录标签
                // This layout writes the same fields as the 0/2 layout but places account_code
                // second, fills settlement and document_id differently, and sets exchange_rate2 to
                // 0 instead of 1.
                tw.WriteStartElement("entry");

                if (DebitCode.Length > 0)
                {
                    tw.WriteElementString("entry_id", EntryID.ToString());//序号
                    tw.WriteElementString("account_code", DebitCode);                    
                    tw.WriteElementString("abstract", Remark);//摘要
                    tw.WriteElementString("settlement", " ");
                    tw.WriteElementString("document_id", " ");
                    // document_date gets today's date in yyyy-MM-dd form only when the chosen
                    // account code starts with 102; otherwise it is empty.
                    tw.WriteElementString("document_date", DebitCode.StartsWith("102") ? DateTime.Now.ToString("yyyy-MM-dd") : "");
                    tw.WriteElementString("currency", "人民币");
                    tw.WriteElementString("unit_price", "0");
                    tw.WriteElementString("exchange_rate1", "0");
                    tw.WriteElementString("exchange_rate2", "0");
                    tw.WriteElementString("debit_quantity", "0");//借方数量                    
                    tw.WriteElementString("primary_debit_amount", PublicFuction.CNullToStr(Balance));//原币借方金额                    
                    tw.WriteElementString("secondary_debit_amount", "0");
                    tw.WriteElementString("natural_debit_currency", PublicFuction.CNullToStr(Balance));//记账币借方金额 
                    tw.WriteElementString("credit_quantity", "0");//贷方数量
                    tw.WriteElementString("primary_credit_amount", "0");//原币贷方金额                      
                    tw.WriteElementString("secondary_credit_amount", "0");
                    tw.WriteElementString("natural_credit_currency", "0");//记账币贷方金额
                }
                else
                {
                    tw.WriteElementString("entry_id", EntryID.ToString());//序号
                    tw.WriteElementString("account_code", CreditCode);                    
                    tw.WriteElementString("abstract", Remark);//摘要
                    tw.WriteElementString("settlement", "");
                    tw.WriteElementString("document_id", " ");
                    tw.WriteElementString("document_date", CreditCode.StartsWith("102") ? DateTime.Now.ToString("yyyy-MM-dd") : "");
                    tw.WriteElementString("currency", "人民币");
                    tw.WriteElementString("unit_price", "0");
                    tw.WriteElementString("exchange_rate1", "0");
                    tw.WriteElementString("exchange_rate2", "0");
                    tw.WriteElementString("debit_quantity", "0");//借方数量                    
                    tw.WriteElementString("primary_debit_amount", "0");//原币借方金额                    
                    tw.WriteElementString("secondary_debit_amount", "0");
                    tw.WriteElementString("natural_debit_currency", "0");//记账币借方金额 
                    tw.WriteElementString("credit_quantity", "0");//贷方数量
                    tw.WriteElementString("primary_credit_amount", PublicFuction.CNullToStr(Balance));//原币贷方金额                      
                    tw.WriteElementString("secondary_credit_amount", "0");
                    tw.WriteElementString("natural_credit_currency", PublicFuction.CNullToStr(Balance));//记账币贷方金额
                    // For company 194 only, credit entries also carry the NC_Department code and
                    // name as item_id and item_class.
                    if (SystemCompany.Company.CompanyID == 194)
                    {
                        tw.WriteElementString("item_id", NC_DepartmentCode);
                        tw.WriteElementString("item_class", NC_DepartmentName);
                    }
                    
                }

                // These empty bill fields close the field list for both sides before the auxiliary
                // and detail blocks are appended after the switch.
                tw.WriteElementString("bill_type", "");
                tw.WriteElementString("bill_id", "");
                tw.WriteElementString("bill_date", "");
                #endregion
            }
            else//NC
            {
                // Any ISNCVersion other than 0, 2 or 3 writes an "item" element with different
                // field names (detailindex, explanation, pk_accasoa) instead of "entry".
                tw.WriteStartElement("item");
                // Company 196 gets a reduced item with only currency, period, index, text, one
                // amount pair and the account; all other companies get the full field list below.
                if (SystemCompany.Company.CompanyID == 196)
                {

                    tw.WriteElementString("pk_currtype", "CNY");
                    // Characters 5–6 of a yyyy-MM-dd string are the two-digit month, so a March
                    // voucher date gives adjustperiod 03.
                    tw.WriteElementString("adjustperiod", dVoucherDate.ToString("yyyy-MM-dd").Substring(5, 2));//日期                    
                    tw.WriteElementString("detailindex", EntryID.ToString());//序号  
                    tw.WriteElementString("explanation", Remark);//摘要                
                    
                    

                    if (DebitCode.Length > 0)
                    {

                        tw.WriteElementString("debitamount",Balance.ToString());//原币金额，借方
                        tw.WriteElementString("localdebitamount", Balance.ToString());//记账币金额，借方
                      
                        tw.WriteElementString("pk_accasoa", DebitCode);   //科目               
                    }
                    else
                    {                          
                        tw.WriteElementString("creditamount",Balance.ToString());//原币金额，贷方
                        tw.WriteElementString("localcreditamount", Balance.ToString());//记账币金额，贷方
                      
                        tw.WriteElementString("pk_accasoa", CreditCode);   //科目  
                    }
                }
                else
                {
                    tw.WriteElementString("detailindex", EntryID.ToString());//序号  
                    tw.WriteElementString("explanation", Remark);//摘要                

                    tw.WriteElementString("checkstylename", "");
                    tw.WriteElementString("checkno", "");
                    tw.WriteElementString("checkdate", "");
                    tw.WriteElementString("billtype", "");
                    tw.WriteElementString("bankaccount", "");
                    tw.WriteElementString("checkstyle", "");
                    tw.WriteElementString("bill_id", "");
                    tw.WriteElementString("bill_date", "");
                    // verifydate is the raw VoucherDate column text, not the parsed dVoucherDate.
                    tw.WriteElementString("verifydate", PublicFuction.CNullToStr(row["VoucherDate"]));
                    tw.WriteElementString("price", "");
                    tw.WriteElementString("excrate2", "1");
                    tw.WriteElementString("pk_currtype", "CNY");
                    // As in the other layouts, a non-empty DebitCode fills only the debit fields,
                    // and the credit fields are not written at all here.
                    if (DebitCode.Length > 0)
                    {

                        tw.WriteElementString("debitquantity", "");
                        tw.WriteElementString("debitamount", Balance.ToString());
                        tw.WriteElementString("localdebitamount", Balance.ToString());

                        tw.WriteElementString("groupdebitamount", "");
                        tw.WriteElementString("globaldebitamount", "");
                        tw.WriteElementString("pk_accasoa", DebitCode);   //科目               
                    }
                    else
                    {

                        tw.WriteElementString("creditquantity", "");
                        tw.WriteElementString("creditamount", Balance.ToString());
                        tw.WriteElementString("localcreditamount", Balance.ToString());

                        tw.WriteElementString("groupcreditamount", "");
                        tw.WriteElementString("globalcreditamount", "");
                        tw.WriteElementString("pk_accasoa", CreditCode);   //科目  
                    }
                }
            }

            // The ISNCVersion 3 layout always writes an auxiliary_accounting block and then a
            // detail element holding cash_flow_statement and an empty code_remark_statement. The
            // other versions write an auxiliary block only when the row has some auxiliary data.
            if (ISNCVersion == 3)//U8
            {
                WriteFile_auxiliary_accountingU8(tw, row);
                tw.WriteStartElement("detail");
                // The empty second argument is the namespace URI, so the element is written with
                // no prefix.
                tw.WriteStartElement("cash_flow_statement", "");
                // A cash_flow element is written only when CreditCode is non-empty; the
                // debit/credit choice inside it still follows DebitCode, so a row that has both
                // codes puts Balance on the debit side.
                if ((CreditCode).Length > 0)
                {

                    tw.WriteStartElement("cash_flow");
                    // Every field of cash_flow is an attribute, not a child element, so all of
                    // them must be written before the element gets any content or is closed.
                    tw.WriteAttributeString("cash_item", PublicFuction.CNullToStr(row["CashName"])??"");
                    if ((DebitCode).Length > 0)
                    {
                        tw.WriteAttributeString("natural_debit_currency", Balance.ToString()??"");
                        tw.WriteAttributeString("natural_credit_currency", "0.00");
                    }
                    else
                    {
                        tw.WriteAttributeString("natural_debit_currency", "0.00" );
                        tw.WriteAttributeString("natural_credit_currency", Balance.ToString()??"");
                    }
                    tw.WriteAttributeString("cCashItem", PublicFuction.CNullToStr(row["CashName"])??"");
                    if ((DebitCode).Length > 0)
                    {
                        tw.WriteAttributeString("md", Balance.ToString()??"");
                        tw.WriteAttributeString("mc", "0");
                        tw.WriteAttributeString("ccode", DebitCode??"");
                    }
                    else
                    {
                        tw.WriteAttributeString("md","0");
                        tw.WriteAttributeString("mc", Balance.ToString()??"");
                        tw.WriteAttributeString("ccode",CreditCode??"");
                    }
                    tw.WriteAttributeString("md_f", "0" );
                    tw.WriteAttributeString("mc_f", "0" );
                    tw.WriteAttributeString("nd_s", "0" );
                    tw.WriteAttributeString("nc_s", "0" );
                    tw.WriteAttributeString("cdept_id", "" );
                    tw.WriteAttributeString("cperson_id", "" );
                    tw.WriteAttributeString("ccus_id", "" );
                    tw.WriteAttributeString("csup_id", "" );
                    tw.WriteAttributeString("citem_class", NC_DepartmentName??"");
                    tw.WriteAttributeString("citem_id", NC_DepartmentCode??"");
                    tw.WriteAttributeString("cDefine1", "" );
                    tw.WriteAttributeString("cDefine2", "" );
                    tw.WriteAttributeString("cDefine3", "" );
                    tw.WriteAttributeString("cDefine4", "" );
                    tw.WriteAttributeString("cDefine5", "" );
                    tw.WriteAttributeString("cDefine6", "" );
                    tw.WriteAttributeString("cDefine7", "" );
                    tw.WriteAttributeString("cDefine8", "" );
                    tw.WriteAttributeString("cDefine9", "" );
                    tw.WriteAttributeString("cDefine10", "" );
                    tw.WriteAttributeString("cDefine11", "" );
                    tw.WriteAttributeString("cDefine12", "" );
                    tw.WriteAttributeString("cDefine13", "" );
                    tw.WriteAttributeString("cDefine14", "" );
                    tw.WriteAttributeString("cDefine15", "" );
                    tw.WriteAttributeString("cDefine16", "" );
                    tw.WriteAttributeString("dbill_date", PublicFuction.CNullToStr(row["VoucherDate"])??"" );
                    // The csign value comes from the precinct setting voucher_type. The only
                    // exception is company 194 with VoucherType 2, which gets a fixed value.
                    if (SystemCompany.Company.CompanyID == 194)
                    {
                        if(VoucherType == 2)
                            tw.WriteAttributeString("csign", "付");
                        else 
                            tw.WriteAttributeString("csign", GetSetInfoForPrecinct(PrecinctID, "voucher_type") ?? "");
                    }
                     else
                        tw.WriteAttributeString("csign", GetSetInfoForPrecinct(PrecinctID, "voucher_type") ?? "");
                    // Convert.ToDateTime re-parses the VoucherDate text, so an unparsable date
                    // throws here. A March voucher gives an iYPeriod of the year followed by 03.
                    string iYPeriod = Convert.ToDateTime(PublicFuction.CNullToStr(row["VoucherDate"])).ToString("yyyyMM");
                    // iyear takes the first four characters of the date text, which assumes it
                    // starts with a four-digit year; text shorter than four characters throws
                    // ArgumentOutOfRangeException.
                    tw.WriteAttributeString("iyear",PublicFuction.CNullToStr(row["VoucherDate"]).Substring(0,4) ?? "");
                    tw.WriteAttributeString("iYPeriod",iYPeriod??"" );
                    if (SystemCompany.Company.CompanyID == 194)
                    {
                        // Guid.ToString() gives 36 characters with four hyphens; removing the
                        // hyphens leaves exactly 32 hex digits, so a fresh RowGuid is made for
                        // each row.
                        tw.WriteAttributeString("RowGuid", Guid.NewGuid().ToString().Replace("-", "").Substring(0, 32));
                        tw.WriteAttributeString("cexch_name", "");
                    }
                    else
                        tw.WriteAttributeString("RowGuid", "" );
                    // Closes cash_flow; the next two calls close cash_flow_statement and then
                    // write the empty code_remark_statement as its sibling.
                    tw.WriteEndElement();
                }
                tw.WriteEndElement();
                tw.WriteStartElement("code_remark_statement");
                tw.WriteEndElement();
                // Closes detail, which leaves only the entry open for the final WriteEndElement.
                tw.WriteEndElement();
            }
            else
            {
                WriteFile_auxiliary_accounting(tw, row);
            }

            // The cashFlow block is appended inside the entry for every ISNCVersion whenever
            // CashCode is set, after the auxiliary block.
            if (PublicFuction.CNullToStr(row["CashCode"]).Length > 0)
            {
                tw.WriteStartElement("cashFlow");
                tw.WriteStartElement("item");

                tw.WriteElementString("money", Balance.ToString());
                tw.WriteElementString("moneymain", Balance.ToString());
                tw.WriteElementString("moneygroup", "0");
                tw.WriteElementString("moneyglobal", "0");

                tw.WriteElementString("pk_cashflow", PublicFuction.CNullToStr(row["CashCode"]));
                // pk_innercorp carries the row's NC_CustomerCode only when either side's account
                // matches one of these three codes; otherwise it is written empty so the field is
                // always present.
                if (DebitCode.Equals("11220101") || DebitCode.Equals("220301") || DebitCode.Equals("12210304") ||
                    CreditCode.Equals("11220101") || CreditCode.Equals("220301") || CreditCode.Equals("12210304"))
                {
                    tw.WriteElementString("pk_innercorp", PublicFuction.CNullToStr(row["NC_CustomerCode"]));
                }
                else
                {
                    tw.WriteElementString("pk_innercorp", "");
                }

                tw.WriteEndElement();
                tw.WriteEndElement();
            }
            // Closes the entry or item opened at the top of the method.
            tw.WriteEndElement();
        }


        /// <summary>
        /// 辅助核算
        /// </summary>
        public XmlTextWriter WriteFile_auxiliary_accounting(XmlTextWriter tw, DataRow row)
        {
            // CalcYear counts as present only when it is above 1900, so 0 or any small value adds
            // no year item.
            int CalcYear = PublicFuction.CNullToInt(row["CalcYear"]);//年度
            string NC_UserCode = PublicFuction.CNullToStr(row["NC_UserCode"]);
            string CompanyCode = PublicFuction.CNullToStr(row["CompanyCode"]);
            // bCodeRules is 1 when the current user holds the given menu right. For the person,
            // company, customer, bank, NC_Department, Ass_Department, cash, deposit and
            // cash-deposit items, 1 makes each item use the row's own name column as its type
            // instead of a fixed label.
            int bCodeRules = PublicFuction.CNullToInt(new SystemMenu().IsMenuRightByUserID(SystemUsers.UserID, "3035458503") ? "1" : "0");
            // The wrapper is opened only if at least one of these columns holds data, so rows with
            // none of them add no auxiliary element. The wrapper can still end up empty when the
            // filled columns yield no item for the current ISNCVersion and bCodeRules.
            if (row["NC_CustomerCode"].ToString().Length > 0 ||
                row["BankCode"].ToString().Length > 0 ||
                row["NC_DepartmentCode"].ToString().Length > 0 ||
                row["DepositCode"].ToString().Length > 0 ||
                row["CashDepositCode"].ToString().Length > 0 ||
                CalcYear > 1900 ||
                CompanyCode.Length > 0 ||
                NC_UserCode.Length > 0 ||
                PublicFuction.CNullToStr(row["CashCode"]).Length > 0 ||
                PublicFuction.CNullToStr(row["ChargeCode"]).Length > 0 ||
                PublicFuction.CNullToStr(row["BusinessCode"]).Length > 0 ||
                PublicFuction.CNullToStr(row["XMLBCode"]).Length > 0 ||
                PublicFuction.CNullToStr(row["BankAccountCode"]).Length > 0)
            {
                // The wrapper name has to match GetAssItem's item shape: ISNCVersion 1 uses "ass"
                // with child elements, and all other versions use auxiliary_accounting with name
                // attributes.
                if (ISNCVersion != 1)
                {
                    tw.WriteStartElement("auxiliary_accounting");
                }
                else
                {
                    tw.WriteStartElement("ass");
                }


                #region 辅助账

                // Items are written in this fixed order (person, company, customer, bank, bank
                // account, department, Ass_Department, cash, deposit, cash deposit, year, charge,
                // business, XMLB), each only when its column is filled.
                if (NC_UserCode.Length > 0)//人员档案
                {
                    if (bCodeRules == 1)
                        GetAssItem(tw, PublicFuction.CNullToStr(row["NC_UserName"]), PublicFuction.CNullToStr(row["NC_UserCode"]));
                    else
                    {
                        if (ISNCVersion == 1)
                        {
                            // Under ISNCVersion 1, company 196 gets no person item unless
                            // bCodeRules is 1.
                            if (SystemCompany.Company.CompanyID != 196)
                            {
                                GetAssItem(tw, "0002", NC_UserCode);
                            }
                        }
                        else
                        {
                            GetAssItem(tw, "人员档案", NC_UserCode);
                        }
                    }
                }
                if (CompanyCode.Length > 0)
                {
                    if (bCodeRules == 1)
                        GetAssItem(tw, PublicFuction.CNullToStr(row["CompanyName"]), CompanyCode);
                    else
                    {
                        // Without the menu right, the company item exists only for ISNCVersion 0
                        // and 2; versions 1 and 3 skip it.
                        if (ISNCVersion == 0 || ISNCVersion == 2)
                        {
                            GetAssItem(tw, "部门档案", CompanyCode);
                        }
                    }
                }
                if (row["NC_CustomerCode"].ToString().Length > 0)//客商
                {
                    if (bCodeRules == 1)
                        GetAssItem(tw, PublicFuction.CNullToStr(row["NC_CustomerName"]), PublicFuction.CNullToStr(row["NC_CustomerCode"]));
                    else
                    {
                        // Under ISNCVersion 1, company 196 uses the fixed customer label, and
                        // other companies use the customer name column as the type.
                        if (ISNCVersion == 1)
                        {
                            if (SystemCompany.Company.CompanyID == 196)
                            {
                                GetAssItem(tw, "客商辅助核算", row["NC_CustomerCode"].ToString());
                            }
                            else
                            GetAssItem(tw, PublicFuction.CNullToStr(row["NC_CustomerName"]), PublicFuction.CNullToStr(row["NC_CustomerCode"]));
                        }
                        else if (ISNCVersion == 3)//U8
                        {
                            GetAssItem(tw, PublicFuction.CNullToStr(row["NC_CustomerName"]), PublicFuction.CNullToStr(row["NC_CustomerCode"]));
                        }
                        else
                        {
                            GetAssItem(tw, "客商辅助核算", row["NC_CustomerCode"].ToString());
                        }
                    }
                }
                if (PublicFuction.CNullToStr(row["BankCode"]).Length > 0)
                {
                    if (bCodeRules == 1)
                    {
                        GetAssItem(tw, PublicFuction.CNullToStr(row["BankName"]), PublicFuction.CNullToStr(row["BankCode"]));
                    }
                    else
                    {
                        // Under ISNCVersion 1 the bank item's type depends on the company: 262
                        // uses BankName, 196 uses a fixed label, and the rest use the fixed code
                        // 96.
                        if (ISNCVersion == 1)
                        {
                            if (SystemCompany.Company.CompanyID == 262)
                            {
                                GetAssItem(tw, PublicFuction.CNullToStr(row["BankName"]), PublicFuction.CNullToStr(row["BankCode"]));
                            }
                            else
                            {
                                if (SystemCompany.Company.CompanyID == 196)
                                {
                                    GetAssItem(tw, "银行账户", PublicFuction.CNullToStr(row["BankCode"]));
                                }
                                else
                                {
                                    GetAssItem(tw, "96", PublicFuction.CNullToStr(row["BankCode"]));
                                }
                            }
                        }
                        else
                        {
                            GetAssItem(tw, "银行账户", PublicFuction.CNullToStr(row["BankCode"]));
                        }
                    }
                }
                // The bank-account item ignores bCodeRules and ISNCVersion and always uses the
                // BankAccount column as its type.
                if (PublicFuction.CNullToStr(row["BankAccountCode"]).Length > 0)
                {
                    GetAssItem(tw, PublicFuction.CNullToStr(row["BankAccount"]), PublicFuction.CNullToStr(row["BankAccountCode"]));
                }

                if (row["NC_DepartmentCode"].ToString().Length > 0)
                {
                    if (bCodeRules == 1)
                    {
                        GetAssItem(tw, PublicFuction.CNullToStr(row["NC_DepartmentName"]), PublicFuction.CNullToStr(row["NC_DepartmentCode"]));
                    }
                    else
                    {
                        if (ISNCVersion == 1)
                        {
                            if (SystemCompany.Company.CompanyID == 49 || SystemCompany.Company.CompanyID == 262)
                            {
                                GetAssItem(tw, "0001", row["NC_DepartmentCode"].ToString());
                            }
                            else
                            {
                                GetAssItem(tw, "jobass", row["NC_DepartmentCode"].ToString());
                            }
                        }
                        else
                        {
                            // For versions other than 1, the department item's type name is read
                            // from the system parameter store on every call, once per row that has
                            // a department.
                            GetAssItem(tw, PublicFuction.CNullToStr(new SystemParamValue().GetParamValue(30352007030, 1)), row["NC_DepartmentCode"].ToString());
                        }
                    }
                }


                if (row["Ass_DepartmentCode"].ToString().Length > 0)
                {
                    if (bCodeRules == 1)
                    {
                        GetAssItem(tw, PublicFuction.CNullToStr(row["Ass_DepartmentName"]), PublicFuction.CNullToStr(row["Ass_DepartmentCode"]));

                    }
                    else
                    {
                        // Under ISNCVersion 1 this branch writes the NC_Department name and code,
                        // not the Ass_Department columns.
                        if (ISNCVersion == 1)
                        {
                            GetAssItem(tw, PublicFuction.CNullToStr(row["NC_DepartmentName"]), row["NC_DepartmentCode"].ToString());
                        }
                        else
                        {
                            GetAssItem(tw, "项目辅助核算", row["Ass_DepartmentCode"].ToString());
                        }
                    }
                }
                if (PublicFuction.CNullToStr(row["CashCode"]).Length > 0)
                {
                    // Company 220 never gets a cash item here, though the cashFlow block in
                    // WriteFile still depends only on CashCode.
                    if (SystemCompany.Company.CompanyID != 220)
                    {
                        if (bCodeRules == 1)
                        {
                            GetAssItem(tw, PublicFuction.CNullToStr(row["CashName"]), PublicFuction.CNullToStr(row["CashCode"]));

                        }
                        else
                        {
                            if (ISNCVersion == 1)
                            {
                                GetAssItem(tw, PublicFuction.CNullToStr(row["CashName"]), row["CashCode"].ToString());
                            }
                            else
                            {
                                GetAssItem(tw, "现金流量项目", row["CashCode"].ToString());
                            }
                        }
                    }
                }
                // Without the menu right, deposit, cash-deposit, year, charge, business and XMLB
                // items are written only for ISNCVersion 1.
                if (row["DepositCode"].ToString().Length > 0)
                {
                    if (bCodeRules == 1)
                    {
                        GetAssItem(tw, PublicFuction.CNullToStr(row["DepositName"]), PublicFuction.CNullToStr(row["DepositCode"]));
                    }
                    else
                    {
                        if (ISNCVersion == 1)
                        {
                            GetAssItem(tw, "0044", row["DepositCode"].ToString());
                        }
                    }
                }
                if (row["CashDepositCode"].ToString().Length > 0)
                {
                    if (bCodeRules == 1)
                    {
                        GetAssItem(tw, PublicFuction.CNullToStr(row["CashDepositName"]), PublicFuction.CNullToStr(row["CashDepositCode"]));
                    }
                    else
                    {
                        if (ISNCVersion == 1)
                        {
                            GetAssItem(tw, PublicFuction.CNullToStr(row["CashDepositName"]), PublicFuction.CNullToStr(row["CashDepositCode"]));
                        }
                    }
                }
                if (CalcYear > 1900)
                {
                    if (ISNCVersion == 1)
                    {
                        GetAssItem(tw, "0045", CalcYear.ToString());
                    }
                }
                if (PublicFuction.CNullToStr(row["ChargeCode"]).Length > 0)
                {
                    if (ISNCVersion == 1)
                    {
                        GetAssItem(tw, PublicFuction.CNullToStr(row["ChargeName"]), PublicFuction.CNullToStr(row["ChargeCode"]));
                    }
                }

                if (PublicFuction.CNullToStr(row["BusinessCode"]).Length > 0)
                {
                    if (ISNCVersion == 1)
                    {
                        GetAssItem(tw, PublicFuction.CNullToStr(row["BusinessName"]), PublicFuction.CNullToStr(row["BusinessCode"]));
                    }
                }

                if (PublicFuction.CNullToStr(row["XMLBCode"]).Length > 0)//xml编码
                {
                    if (ISNCVersion == 1)
                    {
                        GetAssItem(tw, PublicFuction.CNullToStr(row["XMLBName"]), PublicFuction.CNullToStr(row["XMLBCode"]));

                    }
                }

                #endregion


                // Closes the wrapper opened above; it sits inside the same if, so the open and
                // close always pair up.
                tw.WriteEndElement();
            }
            return tw;
        }
        /// <summary>
        /// U8
        /// </summary>
        public XmlTextWriter WriteFile_auxiliary_accountingU8(XmlTextWriter tw, DataRow row)
        {
            // NCAccItem is checked for the 部门 and 项目 substrings to decide which department-related
            // items to write.
            string NCAccItem = PublicFuction.CNullToStr(new SystemParamValue().GetParamValue(30352007030, 1));
            string ifDepartment = PublicFuction.CNullToStr(new SystemParamValue().GetParamValue(10000000, 169));//是否启用部门

            tw.WriteStartElement("auxiliary_accounting");


            // With the department parameter at "0", only items backed by data are written. With
            // any other value, a fixed list of named slots is written, filled with empty values
            // where the row has no data.
            if (ifDepartment == "0")
            {
                #region 没有部门
                if (row["NC_DepartmentCode"].ToString().Length > 0 && NCAccItem.Contains("部门"))
                    GetAssItem(tw, "dept_id", PublicFuction.CNullToStr(row["NC_DepartmentCode"]));
                if (row["NC_CustomerCode"].ToString().Length > 0)//客商
                    GetAssItem(tw, PublicFuction.CNullToStr(row["NC_CustomerName"]), row["NC_CustomerCode"].ToString());

                if (row["NC_DepartmentCode"].ToString().Length > 0 && NCAccItem.Contains("项目"))
                {
                    // The code item takes its type from the same parameter that was read into
                    // NCAccItem. The name item takes its type from GetParamValue with the same
                    // first argument and 2, so code and name come out as a pair.
                    GetAssItem(tw, PublicFuction.CNullToStr(new SystemParamValue().GetParamValue(30352007030, 1)), row["NC_DepartmentCode"].ToString());
                    GetAssItem(tw, PublicFuction.CNullToStr(new SystemParamValue().GetParamValue(30352007030, 2)), row["NC_DepartmentName"].ToString());

                }
                #endregion
            }
            else
            {
                #region 有部门
                // When the department is not to be written, dept_id is still written with an empty
                // value so the slot keeps its place.
                if (row["NC_DepartmentCode"].ToString().Length > 0 && NCAccItem.Contains("部门"))
                    GetAssItem(tw, "dept_id", PublicFuction.CNullToStr(row["NC_DepartmentCode"]));
                else
                    GetAssItem(tw, "dept_id", "");
                GetAssItem(tw, "personnel_id", "");
                GetAssItem(tw, "cust_id", "");
                // A customer item uses the customer name as its type; with no customer, an empty
                // supplier_id slot stands in its place.
                if (row["NC_CustomerCode"].ToString().Length > 0)//客商
                    GetAssItem(tw, PublicFuction.CNullToStr(row["NC_CustomerName"]), row["NC_CustomerCode"].ToString());
                else
                    GetAssItem(tw, "supplier_id", "");
                // The project pair wins over item_id/item_class when NCAccItem contains 项目; a
                // department code without that marker still fills item_id and item_class, and no
                // code writes both as empty.
                if (row["NC_DepartmentCode"].ToString().Length > 0 && NCAccItem.Contains("项目"))
                {
                    GetAssItem(tw, PublicFuction.CNullToStr(new SystemParamValue().GetParamValue(30352007030, 1)), row["NC_DepartmentCode"].ToString());
                    GetAssItem(tw, PublicFuction.CNullToStr(new SystemParamValue().GetParamValue(30352007030, 2)), row["NC_DepartmentName"].ToString());

                }
                else if (row["NC_DepartmentCode"].ToString().Length > 0)
                {
                    GetAssItem(tw, "item_id", row["NC_DepartmentCode"].ToString());
                    GetAssItem(tw, "item_class", row["NC_DepartmentName"].ToString());

                }
                else
                {
                    GetAssItem(tw, "item_id", "");
                    GetAssItem(tw, "item_class", "");
                }

                // Company 194 gets a fixed csup_id item when the row has a DepositName, except for
                // VoucherType 2.
                if (SystemCompany.Company.CompanyID == 194 && VoucherType!=2)
                {
                    if ( row["DepositName"].ToString().Length > 0)
                    {
                        GetAssItem(tw, "csup_id", "20910-0132-76100");
                    }
                }
                // The operator and sixteen self_define slots are always written empty, in this
                // order.
                GetAssItem(tw, "operator", "");
                GetAssItem(tw, "self_define1", "");
                GetAssItem(tw, "self_define2", "");
                GetAssItem(tw, "self_define3", "");
                GetAssItem(tw, "self_define4", "");
                GetAssItem(tw, "self_define5", "");
                GetAssItem(tw, "self_define6", "");
                GetAssItem(tw, "self_define7", "");
                GetAssItem(tw, "self_define8", "");
                GetAssItem(tw, "self_define9", "");
                GetAssItem(tw, "self_define10", "");
                GetAssItem(tw, "self_define11", "");
                GetAssItem(tw, "self_define12", "");
                GetAssItem(tw, "self_define13", "");
                GetAssItem(tw, "self_define14", "");
                GetAssItem(tw, "self_define15", "");
                GetAssItem(tw, "self_define16", "");
                #endregion
            }
            tw.WriteEndElement();
            return tw;
        }

        /// <summary>
        /// Writes otheruserdata/cashflowcase only when XJLLCode is filled. The amounts are the raw
        /// Balance column text, so unlike WriteFile they are not parsed or reformatted.
        /// </summary>
        public XmlTextWriter WriteFile_otheruserdata(XmlTextWriter tw, DataRow row)
        {
            if (row["XJLLCode"].ToString().Length > 0)
            {
                tw.WriteStartElement("otheruserdata");
                tw.WriteStartElement("cashflowcase");

                if (row["XJLLCode"].ToString().Length > 0)
                {
                    tw.WriteElementString("pk_cashflow", row["XJLLCode"].ToString());
                    tw.WriteElementString("money", row["Balance"].ToString());
                    tw.WriteElementString("moneymain", row["Balance"].ToString());
                }

              
                tw.WriteEndElement();
                tw.WriteEndElement();
            }
            return tw;
        }

        /// <summary>
        /// Writes one auxiliary item and returns the same writer. For ISNCVersion 1 the type and
        /// value go into child elements pk_Checktype and pk_Checkvalue; for every other version
        /// they become a name attribute and the element text. The enclosing wrapper must match this
        /// choice.
        /// </summary>
        public XmlTextWriter GetAssItem(XmlTextWriter tw, string type, string value)
        {
            if (ISNCVersion != 1)
            {
                tw.WriteStartElement("item");
                tw.WriteAttributeString("name", type);
                // WriteValue escapes the text as element content, and an empty value gives an
                // empty item element.
                tw.WriteValue(value);
                tw.WriteEndElement();
            }
            else
            {
                tw.WriteStartElement("item");
                tw.WriteElementString("pk_Checktype", type);
                tw.WriteElementString("pk_Checkvalue", value);
                tw.WriteEndElement();
            }
            return tw;
        }

        /// <summary>
        /// Closes the one element still open (the root, when every entry has been closed), ends the
        /// document, and flushes and closes the writer. It must be called once, after the last
        /// WriteFile, and the writer cannot be used afterwards.
        /// </summary>
        private void CloseFile(XmlTextWriter tw)
        {
            tw.WriteEndElement();
            tw.WriteEndDocument();//写文档结束
            tw.Flush();
            tw.Close();
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal, and turns
        /// null into an empty string; for example, a'b becomes a''b.
        /// </summary>
        private static string SqlText(string value)
        {
            return (value ?? "").Replace("'", "''");
        }

        /// <summary>
        /// Reads a setting for a precinct, falling back to the row with PrecinctID 0. The
        /// descending sort puts the precinct's own row first when its ID is above 0. An empty first
        /// value falls back to the second row, so a blank precinct value with a filled default
        /// returns the default. No rows returns an empty string.
        /// </summary>
        public string GetSetInfoForPrecinct(string PrecinctID,string Key)
        {
            string Value = "";
            string strSql = @"select AttributeValue from Wygl_Charge_UfinterfaceForPrecinct with (nolock) 
where AttributeKey = '" + SqlText(Key) + @"' and (PrecinctID = '" + SqlText(PrecinctID) + @"' or PrecinctID = 0)
order by PrecinctID desc";
            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);
            if (dt.Rows.Count > 0)
            {
                Value = dt.Rows[0][0].ToString();
                if (Value.Length == 0)
                {
                    if (dt.Rows.Count > 1)
                    {
                        Value = dt.Rows[1][0].ToString();
                    }
                }
            }

            return Value;
        }

        /// <summary>
        /// Same lookup pattern as GetSetInfoForPrecinct, matching DepartmentID or '0' instead. The
        /// first row's value is used, then the second when the first is empty, then an empty
        /// string.
        /// </summary>
        public string GetSetInfoForDepartment(string DepartmentID, string Key)
        {
            string Value = "";
            string strSql = @"select AttributeValue from Wygl_Charge_UfinterfaceForPrecinct with (nolock) 
where AttributeKey = '" + SqlText(Key) + @"' and (DepartmentID = '" + SqlText(DepartmentID) + @"' or DepartmentID = '0')
order by PrecinctID desc";
            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);
            if (dt.Rows.Count > 0)
            {
                Value = dt.Rows[0][0].ToString();
                if (Value.Length == 0)
                {
                    if (dt.Rows.Count > 1)
                    {
                        Value = dt.Rows[1][0].ToString();
                    }
                }
            }

            return Value;
        }

        /// <summary>
        /// Returns AttributeValue from the first row matching both scope and key, or an empty
        /// string when none match. Any further matching rows are ignored.
        /// </summary>
        public string GetInterfaceSetInfo(string AttributeScope,string AttributeKey)
        {
            string Value = "";
            string strSql = @"select AttributeValue from Wygl_Charge_K3Interface with (nolock) 
where AttributeKey = '" + SqlText(AttributeKey) + @"' and AttributeScope = '" + SqlText(AttributeScope) + @"'
";
            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);
            if (dt.Rows.Count > 0)
            {
                Value = dt.Rows[0]["AttributeValue"].ToString();
            }

            return Value;
        }

        /// <summary>
        /// Builds a voucher id by concatenating fields, each left-padded with zeros to a minimum
        /// width. Longer values are kept whole, so the total length is not fixed. For example,
        /// PrecinctID 12 becomes 0000012 and a bank value 1-23 becomes 00123.
        /// </summary>
        private string GetVoucherId(DataRow row)
        {
            string NPrecinctID = PrecinctID;
            // The empty-body for loop prepends one zero per pass until the length reaches 7.
            for (; NPrecinctID.Length < 7; NPrecinctID = "0" + NPrecinctID) ;

            // Hyphens are removed before padding, so the five-digit minimum applies to the digits
            // alone.
            string Bank = row["BankAccountValue"].ToString().Replace("-","");
            string InOutType = row["InOutType"].ToString();
            for (; Bank.Length < 5; Bank = "0" + Bank) ;

            string CustomerID = row["CustomerID"].ToString();
            for (; CustomerID.Length < 6; CustomerID = "0" + CustomerID) ;

            string NBatchID = row["VoucherBatchID"].ToString();
            for (; NBatchID.Length < 6; NBatchID = "0" + NBatchID) ;

            // The order is begin date, end date, precinct (7+), batch (6+), bank (5+), InOutType
            // and customer (6+). Both dates lose only their hyphens, so their length depends on
            // how the columns print.
            return row["BeginRealDoDate"].ToString().Replace("-", "") + row["EndRealDoDate"].ToString().Replace("-", "") +
                    NPrecinctID + NBatchID + Bank + InOutType + CustomerID;
        }

        #endregion
    }
}
