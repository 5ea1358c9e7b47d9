/*
 * Writes general-ledger vouchers from a DataTable into an XML file whose layout is chosen by the
 * ISNCVersion system parameter (0 to 3) and, in places, by the current Company.CompanyID. A
 * constructor fixes the precinct or department, the delete flag and the sender, receiver and
 * company values. Export or SysExport then walks the rows in order: CreateFile opens the
 * ufinterface root, each new VoucherNumber gets WriteFile_voucher and WriteFile_voucher_head, and
 * WriteFile adds one detail line per row. The open element nesting is state shared across these
 * calls, so the export loops must close exactly what the writers left open, which differs by
 * version and delete flag.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Web;
using System.Net;
using COSystemLib.Ado.Query;
using static COSystemLib.Ado.SystemCompany;
using COSystemLib.Ado;
using COSystemLib.Base;
using System.Data;

namespace WyglClass.Charge
{
    public partial class ExportUFIDAForWygl
    {
        /// <summary>
        /// Key for the precinct settings read through GetSetInfoForPrecinct while writing headers
        /// and attributes; it stays empty unless a precinct constructor is used.
        /// </summary>
        private string PrecinctID = string.Empty;

        private string DepartmentID = string.Empty;

        public static CookieContainer cookie;

        /// <summary>
        /// Only Export reads this, to park the open writer under "FileHandler"; constructors
        /// without a Session leave it null, so instances built that way should export through
        /// SysExport.
        /// </summary>
        private System.Web.SessionState.HttpSessionState Session;

        /// <summary>
        /// "0" means detail bodies are written and, in versions 0, 2 and 3, proc="add"; "1" gives
        /// proc="delete". Any value other than "0" suppresses the body container and the detail
        /// lines.
        /// </summary>
        private string IsDelete = "0";

        /// <summary>
        /// Compared only against 2, together with CompanyID 194, to switch the version 3 sender,
        /// company, voucher type and attachment count.
        /// </summary>
        private int VoucherType = 1;

        /// <summary>
        /// Selects the XML layout; it stays 0 when built with the parameterless constructor,
        /// because only the other constructors load it from the system parameter.
        /// </summary>
        private int ISNCVersion = 0;

        /// <summary>
        /// sender, receiver and company are filled only by the two IsGenerateToHD constructors;
        /// with any other constructor, empty strings are written wherever they appear.
        /// </summary>
        private string sender = string.Empty;

        private string receiver = string.Empty;

        private string company = string.Empty;

        /// <summary>
        /// Department-based setup with an explicit delete flag; the layout version is read from
        /// system parameter 10000000/165, and CNullToInt turns an empty value into an int.
        /// </summary>
        public ExportUFIDAForWygl(System.Web.SessionState.HttpSessionState Session, string DepartmentID, int VoucherType, string IsDelete)
        {
            this.Session = Session;
            this.DepartmentID = DepartmentID;
            this.VoucherType = VoucherType;
            this.IsDelete = IsDelete;
            ISNCVersion = PublicFuction.CNullToInt(new SystemParamValue().GetParamValue(10000000L, 165));
        }

        /// <summary>
        /// Same as the constructor above, but IsDelete keeps its default "0", so the export is an
        /// add with detail lines.
        /// </summary>
        public ExportUFIDAForWygl(System.Web.SessionState.HttpSessionState Session, string DepartmentID, int VoucherType)
        {
            this.Session = Session;
            this.DepartmentID = DepartmentID;
            this.VoucherType = VoucherType;
            ISNCVersion = PublicFuction.CNullToInt(new SystemParamValue().GetParamValue(10000000L, 165));
        }

        /// <summary>
        /// Precinct-only setup; sender, receiver and company stay empty, and VoucherType keeps its
        /// default 1.
        /// </summary>
        public ExportUFIDAForWygl(System.Web.SessionState.HttpSessionState Session, string PrecinctID)
        {
            this.Session = Session;
            this.PrecinctID = PrecinctID;
            ISNCVersion = PublicFuction.CNullToInt(new SystemParamValue().GetParamValue(10000000L, 165));
        }

        /// <summary>
        /// With IsGenerateToHD equal to 0, company and receiver come from the "company" and
        /// "receiver" keys; any other value reads "xmzhda_sender" into company and
        /// "xmzhda_receiver" into receiver. sender always comes from "sender".
        /// </summary>
        public ExportUFIDAForWygl(System.Web.SessionState.HttpSessionState Session, string PrecinctID, string IsDelete, int IsGenerateToHD)
        {
            this.Session = Session;
            this.PrecinctID = PrecinctID;
            this.IsDelete = IsDelete;
            if (IsGenerateToHD == 0)
            {
                company = GetSetInfoForPrecinct(PrecinctID, "company");
            }
            else
            {
                company = GetSetInfoForPrecinct(PrecinctID, "xmzhda_sender");
            }
            sender = GetSetInfoForPrecinct(PrecinctID, "sender");
            if (IsGenerateToHD == 0)
            {
                receiver = GetSetInfoForPrecinct(PrecinctID, "receiver");
            }
            else
            {
                receiver = GetSetInfoForPrecinct(PrecinctID, "xmzhda_receiver");
            }
            ISNCVersion = PublicFuction.CNullToInt(new SystemParamValue().GetParamValue(10000000L, 165));
        }

        /// <summary>
        /// Same lookups as the previous constructor but without a Session, so Session stays null
        /// and SysExport is the export path to use.
        /// </summary>
        public ExportUFIDAForWygl(string PrecinctID, string IsDelete, int IsGenerateToHD)
        {
            this.PrecinctID = PrecinctID;
            this.IsDelete = IsDelete;
            if (IsGenerateToHD == 0)
            {
                company = GetSetInfoForPrecinct(PrecinctID, "company");
            }
            else
            {
                company = GetSetInfoForPrecinct(PrecinctID, "xmzhda_sender");
            }
            sender = GetSetInfoForPrecinct(PrecinctID, "sender");
            if (IsGenerateToHD == 0)
            {
                receiver = GetSetInfoForPrecinct(PrecinctID, "receiver");
            }
            else
            {
                receiver = GetSetInfoForPrecinct(PrecinctID, "xmzhda_receiver");
            }
            ISNCVersion = PublicFuction.CNullToInt(new SystemParamValue().GetParamValue(10000000L, 165));
        }

        /// <summary>
        /// Leaves every field at its default: ISNCVersion 0, IsDelete "0", VoucherType 1, empty
        /// strings and a null Session.
        /// </summary>
        public ExportUFIDAForWygl()
        {
        }

        public void Export(DataTable dt, string FileFullName)
        {
            if (dt != null)
            {
                XmlTextWriter tw = null;
                string VoucherNumber = "";
                int num = 1;
                for (int i = 0; i < dt.Rows.Count; i++)
                {

                    // The file is created from the first row only, and the writer is kept in the
                    // session so later iterations can recover it.
                    if (i == 0)
                    {
                        tw = CreateFile(FileFullName, dt.Rows[i]);
                        Session["FileHandler"] = tw;
                    }
                    // A fallback for a null writer after the first row: it is fetched back from
                    // the session entry stored above.
                    if (i > 0 && tw == null)
                    {
                        tw = Session["FileHandler"] as XmlTextWriter;
                    }
                    // A changed VoucherNumber starts a new voucher. Before that, the previous
                    // voucher's open elements are closed in reverse order of opening.
                    if (VoucherNumber != dt.Rows[i]["VoucherNumber"].ToString())
                    {

                        // Closing order: the body container (only written when IsDelete is "0"),
                        // then voucher_head (left open only by the version 1 head writer), then
                        // voucher. Skipping either condition would leave elements misnested.
                        if (i > 0)
                        {
                            if (IsDelete == "0")
                            {
                                tw.WriteEndElement();
                            }
                            if (ISNCVersion == 1)
                            {
                                tw.WriteEndElement();
                            }
                            tw.WriteEndElement();

                        }

                        // num numbers the detail lines within the current voucher, starting at 1.
                        num = 1;
                        WriteFile_voucher(tw, dt.Rows[i]);
                        WriteFile_voucher_head(tw, dt.Rows[i]);
                        // In version 1, "details" is opened while voucher_head is still open, so
                        // the details sit inside the head; other versions put voucher_body after
                        // the closed head.
                        if (IsDelete == "0")
                        {
                            if (ISNCVersion != 1)
                            {
                                //插入voucher_body主标题节点
                                tw.WriteStartElement("voucher_body");
                            }
                            else
                            {
                                tw.WriteStartElement("details");
                            }
                        }
                        VoucherNumber = dt.Rows[i]["VoucherNumber"].ToString();
                    }
                    // num still increases in delete mode, even though no detail line is written
                    // then.
                    if (IsDelete == "0")
                    {
                        WriteFile(tw, dt.Rows[i], num);
                    }
                    num++;
                    // On the last row, the same reverse closing runs once more. The ufinterface
                    // root opened by CreateFile is still open when CloseFile receives the writer,
                    // and the session entry is dropped afterwards.
                    if (i == dt.Rows.Count - 1)
                    {
                        if (IsDelete == "0")
                        {
                            tw.WriteEndElement();
                        }
                        if (ISNCVersion == 1)
                        {
                            tw.WriteEndElement();
                        }
                        //关闭XML文件
                        tw.WriteEndElement();
                        CloseFile(tw);
                        Session.Remove("FileHandler");
                    }

                }
            }
        }

        /// <summary>
        /// Same voucher grouping, nesting and closing rules as Export, but without the session: the
        /// writer lives only in the local variable.
        /// </summary>
        public void SysExport(DataTable dt, string FileFullName)
        {
            if (dt != null)
            {
                XmlTextWriter tw = null;
                string VoucherNumber = "";
                int num = 1;
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    if (i == 0)
                    {
                        tw = CreateFile(FileFullName, dt.Rows[i]);
                    }
                    // If the first CreateFile produced no writer, the file is created again from
                    // the current row.
                    if (i > 0 && tw == null)
                    {
                        tw = CreateFile(FileFullName, dt.Rows[i]);
                    }
                    if (VoucherNumber != dt.Rows[i]["VoucherNumber"].ToString())
                    {

                        if (i > 0)
                        {

                            if (IsDelete == "0")
                            {
                                tw.WriteEndElement();
                            }
                            if (ISNCVersion == 1)
                            {
                                tw.WriteEndElement();
                            }
                            tw.WriteEndElement();

                        }

                        num = 1;
                        WriteFile_voucher(tw, dt.Rows[i]);
                        WriteFile_voucher_head(tw, dt.Rows[i]);
                        if (IsDelete == "0")
                        {
                            if (ISNCVersion != 1)
                            {
                                //插入voucher_body主标题节点
                                tw.WriteStartElement("voucher_body");//行
                            }
                            else
                            {
                                tw.WriteStartElement("details");
                            }
                        }
                        VoucherNumber = dt.Rows[i]["VoucherNumber"].ToString();
                    }
                    if (IsDelete == "0")
                    {
                        WriteFile(tw, dt.Rows[i], num);
                    }
                    num++;
                    if (i == dt.Rows.Count - 1)
                    {
                        if (IsDelete == "0")
                        {
                            tw.WriteEndElement();
                        }
                        if (ISNCVersion == 1)
                        {
                            tw.WriteEndElement();
                        }
                        //关闭XML文件
                        tw.WriteEndElement();
                        CloseFile(tw);
                        // Clears the local reference once the file has been handed to CloseFile.
                        tw = null;
                    }

                }
            }
        }

        /// <summary>
        /// Opening the file and writing the root element are delegated entirely to
        /// WriteFile_ufinterface.
        /// </summary>
        public XmlTextWriter CreateFile(string FileFullName, DataRow row)
        {
            XmlTextWriter result = this.WriteFile_ufinterface(FileFullName, row);
            return result;
        }


        /// <summary>
        /// The XmlTextWriter constructor creates or overwrites FileFullName as UTF-8 with
        /// indentation. The method writes the XML declaration and the ufinterface start tag and
        /// returns with that root still open. A version outside 0 to 3 gets a root with no
        /// attributes.
        /// </summary>
        public XmlTextWriter WriteFile_ufinterface(string FileFullName, DataRow row)
        {
            string encode = "utf-8";
            XmlTextWriter tw = new XmlTextWriter(FileFullName, System.Text.Encoding.GetEncoding(encode));
            tw.Formatting = Formatting.Indented;
            tw.WriteStartDocument();
            tw.WriteStartElement("ufinterface");
            // Version 0: fixed gl attributes plus sender and receiver from the constructor, with
            // proc chosen by IsDelete.
            if (ISNCVersion == 0)
            {
                tw.WriteAttributeString("billtype", "gl");
                tw.WriteAttributeString("replace", "Y");
                tw.WriteAttributeString("sender", sender);
                tw.WriteAttributeString("isexchange", "Y");
                tw.WriteAttributeString("roottag", "voucher");
                tw.WriteAttributeString("receiver", receiver);
                tw.WriteAttributeString("filename", "vouchernc.xml");

                if (IsDelete == "1")
                {
                    tw.WriteAttributeString("proc", "delete");
                }
                else
                {
                    tw.WriteAttributeString("proc", "add");
                }
                tw.WriteAttributeString("operation", "req");
            }
            // Version 1: the orgcode attribute carries the company value. Only CompanyID 49 and
            // 196 get account, groupcode and an empty roottag; every other company gets roottag
            // "voucher" and receiver instead.
            if (ISNCVersion == 1)
            {
                tw.WriteAttributeString("billtype", "vouchergl");
                tw.WriteAttributeString("sender", sender);
                tw.WriteAttributeString("isexchange", "Y");
                tw.WriteAttributeString("orgcode", company);

                if (Company.CompanyID == 49)
                {
                    tw.WriteAttributeString("account", "001");
                    tw.WriteAttributeString("groupcode", "");
                    tw.WriteAttributeString("replace", "Y");
                    tw.WriteAttributeString("roottag", "");
                }
                else if (Company.CompanyID == 196)
                {
                    // For CompanyID 196, the account attribute comes from the precinct's
                    // "account_name" setting.
                    tw.WriteAttributeString("account", GetSetInfoForPrecinct(PrecinctID, "account_name"));
                    tw.WriteAttributeString("groupcode", "HZMJT");
                    tw.WriteAttributeString("replace", "Y");
                    tw.WriteAttributeString("roottag", "");
                }
                else
                {
                    tw.WriteAttributeString("roottag", "voucher");
                    tw.WriteAttributeString("receiver", receiver);
                }
                tw.WriteAttributeString("filename", "");
            }
            // Version 2 writes the version 0 attributes except filename.
            if (ISNCVersion == 2)
            {
                tw.WriteAttributeString("billtype", "gl");
                tw.WriteAttributeString("replace", "Y");
                tw.WriteAttributeString("sender", sender);
                tw.WriteAttributeString("isexchange", "Y");
                tw.WriteAttributeString("roottag", "voucher");
                tw.WriteAttributeString("receiver", receiver);



                if (IsDelete == "1")
                {
                    tw.WriteAttributeString("proc", "delete");
                }
                else
                {
                    tw.WriteAttributeString("proc", "add");
                }
                tw.WriteAttributeString("operation", "req");
            }

            if (ISNCVersion == 3)
            {
                tw.WriteAttributeString("roottag", "voucher");
                tw.WriteAttributeString("billtype", "gl");
                tw.WriteAttributeString("replace", "Y");
                tw.WriteAttributeString("receiver", receiver);
                // With CompanyID 194 and VoucherType 2, the sender attribute is the fixed "003",
                // the same value the version 3 head writes as company.
                if (Company.CompanyID == 194 && VoucherType == 2)
                {
                    tw.WriteAttributeString("sender", "003");

                }
                else
                {
                    tw.WriteAttributeString("sender", sender);
                }

                tw.WriteAttributeString("isexchange", "Y");//导入单据是否自动进行转换
                if (IsDelete == "1")
                {
                    tw.WriteAttributeString("proc", "delete");
                }
                else
                {
                    tw.WriteAttributeString("proc", "add");
                }
                tw.WriteAttributeString("codeexchanged", "n");
                tw.WriteAttributeString("renewproofno", "y");
                tw.WriteAttributeString("exportneedexch", "N");//设置返回的硬代码是否需要转换
                // Ticks count 100 ns units, so subtracting the fixed tick offset and dividing by
                // 10,000,000 yields whole seconds in UTC.
                tw.WriteAttributeString("timestamp", ((DateTime.Now.ToUniversalTime().Ticks - 621355968000000000L) / 10000000).ToString());


            }
            return tw;
        }

        /// <summary>
        /// Opens the voucher element and leaves it open; the export loops close it when the
        /// VoucherNumber changes or the rows end. Version 3 writes an empty id, and other versions
        /// use the row's UUID.
        /// </summary>
        public XmlTextWriter WriteFile_voucher(XmlTextWriter tw, DataRow row)
        {
            tw.WriteStartElement("voucher"); //包头
            if (ISNCVersion != 3)
            {
                tw.WriteAttributeString("id", PublicFuction.CNullToStr(row["UUID"]));
            }
            else
            {
                tw.WriteAttributeString("id", "");
            }
            return tw;
        }

        /// <summary>
        /// Writes the voucher_head children from one row, with a field set that depends on the
        /// version. Versions 0, 2 and 3 close voucher_head here; any other version returns with it
        /// open, so that the details element lands inside it. This is why Export and SysExport
        /// close one extra element when ISNCVersion is 1.
        /// </summary>
        public XmlTextWriter WriteFile_voucher_head(XmlTextWriter tw, DataRow row)
        {
            string pk_system = PublicFuction.CNullToStr(new SystemParamValue().GetParamValue(10000000L, 161));
            // VoucherDate is parsed once here and reused for the year and the period.
            DateTime dtVoucherDate = PublicFuction.CNullToDate(row["VoucherDate"].ToString());
            string Year = string.Empty;
            // In yyyy-MM-dd form, characters 0 to 3 are the year, and Substring(5, 2) later takes
            // the two-digit month, so month seven becomes "07".
            Year = dtVoucherDate.ToString("yyyy-MM-dd").Substring(0, 4);
            tw.WriteStartElement("voucher_head"); //票头

            // Version 0 closes voucher_head itself after the last field.
            if (ISNCVersion == 0)
            {
                tw.WriteElementString("company", company);
                tw.WriteElementString("voucher_type", GetSetInfoForPrecinct(PrecinctID, "voucher_type"));
                tw.WriteElementString("fiscal_year", Year);
                tw.WriteElementString("accounting_period", dtVoucherDate.ToString("yyyy-MM-dd").Substring(5, 2));
                tw.WriteElementString("voucher_id", "0");
                tw.WriteElementString("attachment_number", "0");
                tw.WriteElementString("prepareddate", PublicFuction.CNullToStr(row["VoucherDate"]));
                tw.WriteElementString("enter", PublicFuction.CNullToStr(row["EnterUserCode"]));
                tw.WriteElementString("cashier", "");
                tw.WriteElementString("signature", "N");
                tw.WriteElementString("checker", "");
                tw.WriteElementString("posting_date", "");
                tw.WriteElementString("posting_person", "");
                tw.WriteElementString("operator", "");
                tw.WriteElementString("revokeflag", "N");
                tw.WriteElementString("voucherkind", "");
                tw.WriteElementString("voucher_making_system", PublicFuction.CNullToStr(new SystemParamValue().GetParamValue(10000000L, 162)));
                tw.WriteEndElement();
            }
            else if (ISNCVersion == 2)
            {

                tw.WriteElementString("company", company);
                tw.WriteElementString("voucher_type", GetSetInfoForPrecinct(PrecinctID, "voucher_type"));
                tw.WriteElementString("fiscal_year", Year);
                tw.WriteElementString("accounting_period", dtVoucherDate.ToString("yyyy-MM-dd").Substring(5, 2));
                tw.WriteElementString("voucher_id", "0");
                tw.WriteElementString("attachment_number", "0");
                tw.WriteElementString("prepareddate", PublicFuction.CNullToStr(row["VoucherDate"]));
                tw.WriteElementString("enter", PublicFuction.CNullToStr(row["EnterUserCode"]));
                tw.WriteElementString("cashier", "");
                tw.WriteElementString("signature", "N");
                tw.WriteElementString("checker", "");
                tw.WriteElementString("posting_date", "");
                tw.WriteElementString("posting_person", "");
                tw.WriteElementString("voucher_making_system", PublicFuction.CNullToStr(new SystemParamValue().GetParamValue(10000000L, 162)));
                tw.WriteElementString("free8", PublicFuction.CNullToStr(row["UUID"]));
                tw.WriteElementString("reserve1", "");
                tw.WriteElementString("reserve2", "");
                tw.WriteEndElement();
            }
            else if (ISNCVersion == 3)
            {
                // The CompanyID 194 with VoucherType 2 case overrides company, voucher_type and
                // attachment_number; all other cases use the constructor's company, the precinct's
                // voucher_type and "-1".
                if (Company.CompanyID == 194 && VoucherType == 2)
                {
                    tw.WriteElementString("company", "003");
                }
                else
                {
                    tw.WriteElementString("company", company);
                }
                if (Company.CompanyID == 194 && VoucherType == 2)
                {
                    tw.WriteElementString("voucher_type", "付");
                }
                else
                {
                    tw.WriteElementString("voucher_type", GetSetInfoForPrecinct(PrecinctID, "voucher_type"));
                }

                tw.WriteElementString("fiscal_year", Year);
                tw.WriteElementString("accounting_period", dtVoucherDate.ToString("yyyy-MM-dd").Substring(5, 2));
                // Version 3 fills voucher_id from the row's VoucherBatchID, where versions 0 and 2
                // write "0".
                tw.WriteElementString("voucher_id", PublicFuction.CNullToStr(row["VoucherBatchID"]));
                if (Company.CompanyID == 194 && VoucherType == 2)
                {
                    tw.WriteElementString("attachment_number", PublicFuction.CNullToStr(row["BillQuantity"]));
                }
                else
                {
                    tw.WriteElementString("attachment_number", "-1");
                }
                tw.WriteElementString("date", PublicFuction.CNullToStr(row["VoucherDate"]));
                tw.WriteElementString("auditdate", "");
                tw.WriteElementString("enter", PublicFuction.CNullToStr(row["EnterUserCode"]));
                tw.WriteElementString("cashier", "");
                tw.WriteElementString("signature", "N");
                tw.WriteElementString("checker", "");
                tw.WriteElementString("posting_date", "");
                tw.WriteElementString("posting_person", "");

                tw.WriteElementString("voucher_making_system", PublicFuction.CNullToStr(new SystemParamValue().GetParamValue(10000000L, 162)));
                tw.WriteElementString("memo1", "");
                tw.WriteElementString("memo2", "");
                tw.WriteElementString("reserve1", "");
                tw.WriteElementString("reserve2", "");
                tw.WriteElementString("revokeflag", "");
                tw.WriteEndElement();

            }
            else
            {
                // CompanyID 196 gets its own field order, including creation time from the local
                // clock and GroupCode from the row.
                if (Company.CompanyID == 196)
                {
                    tw.WriteElementString("pk_org", company);
                    tw.WriteElementString("prepareddate", PublicFuction.CNullToStr(row["VoucherDate"]));
                    tw.WriteElementString("pk_accountingbook", receiver);
                    tw.WriteElementString("billmaker", PublicFuction.CNullToStr(row["EnterUserCode"]));
                    tw.WriteElementString("creationtime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                    tw.WriteElementString("creator", PublicFuction.CNullToStr(row["EnterUserCode"]));
                    tw.WriteElementString("period", dtVoucherDate.ToString("yyyy-MM-dd").Substring(5, 2));
                    tw.WriteElementString("pk_group", PublicFuction.CNullToStr(row["GroupCode"]));
                    tw.WriteElementString("pk_prepared", PublicFuction.CNullToStr(row["EnterUserCode"]));
                    tw.WriteElementString("pk_vouchertype", GetSetInfoForPrecinct(PrecinctID, "voucher_type"));
                    tw.WriteElementString("voucherkind", "0");
                    tw.WriteElementString("year", Year);
                    tw.WriteElementString("discardflag", "N");
                    tw.WriteElementString("pk_system", PublicFuction.CNullToStr(new SystemParamValue().GetParamValue(10000000L, 162)));
                }
                else
                {
                    tw.WriteElementString("pk_voucher", "");
                    tw.WriteElementString("pk_vouchertype", GetSetInfoForPrecinct(PrecinctID, "voucher_type"));
                    tw.WriteElementString("year", Year);
                    tw.WriteElementString("pk_system", PublicFuction.CNullToStr(new SystemParamValue().GetParamValue(10000000L, 162)));
                    tw.WriteElementString("voucherkind", "0");
                    // For CompanyID 220, receiver must contain '@'; the text between the first '@'
                    // and any next one is used, so "A@B" gives "B". Without an '@', the index 1
                    // lookup throws.
                    if (Company.CompanyID == 220)
                    {
                        tw.WriteElementString("pk_accountingbook", PublicFuction.CNullToStr(receiver.Split('@')[1]));
                    }
                    else
                    {
                        tw.WriteElementString("pk_accountingbook", receiver);
                    }
                    tw.WriteElementString("discardflag", "N");
                    tw.WriteElementString("period", dtVoucherDate.ToString("yyyy-MM-dd").Substring(5, 2));
                    tw.WriteElementString("no", "");
                    tw.WriteElementString("attachment", "0");
                    tw.WriteElementString("prepareddate", PublicFuction.CNullToStr(row["VoucherDate"]));
                    tw.WriteElementString("pk_prepared", PublicFuction.CNullToStr(row["EnterUserCode"]));
                    tw.WriteElementString("pk_casher", "");
                    tw.WriteElementString("signflag", "N");
                    tw.WriteElementString("pk_checked", "");
                    tw.WriteElementString("pk_manager", ""); //审核人
                    tw.WriteElementString("tallydate", "");
                    tw.WriteElementString("pk_org", company);
                    tw.WriteElementString("pk_org_v", "");
                    tw.WriteElementString("pk_group", PublicFuction.CNullToStr(row["GroupCode"]));
                    tw.WriteElementString("memo1", "");
                    tw.WriteElementString("memo2", "");
                    tw.WriteElementString("reserve1", "");
                    tw.WriteElementString("reserve2", "N");
                    tw.WriteElementString("siscardflag", "N");

                }





            }

            // The same writer is returned, positioned after the head fields. For version 1 it is
            // still inside voucher_head.
            return tw;
        }


    }

}
