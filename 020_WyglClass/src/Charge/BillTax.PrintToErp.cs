/*
 * Records a paper invoice from an XML reply that holds a body with returncode, returnmsg and
 * returndata, and cancels charge records when an electronic invoice cannot be obtained. It also
 * runs day-closing postings after an API invoice and turns millisecond timestamps into text.
 * PrintInfoToErp throws unless the reply's return code is "0". It then saves the bill through
 * PublicTools and the Wygl_APP_Bill_InputSave procedure and returns a '|'-separated string. The
 * overloads that take a SqlConnection run their work on the caller's connection, and DoCancel and
 * both APIDayClosingAuto overloads catch and drop every exception.
 */
using System;
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Ado;
using COSystemLib.Log;
using System.Data.SqlClient;
using System.Data;
using System.Configuration;

using System.Web;
using ThoughtWorks.QRCode.Codec;
using System.Drawing.Imaging;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Xml;
using Obtelix.ElecInvoice;

namespace WyglClass.Charge
{
    /// <summary>
    /// 线上电子发票开具类
    /// </summary>
    public partial class BillTax
    {
        static ILogger dbLog = new DBLogger();
        /// <summary>
        /// Read and decrypted once, when the class is first used, and shared by every instance; if
        /// the ConnectionString app setting is absent, ToString on the null value throws inside the
        /// type initializer and no BillTax can be created.
        /// </summary>
        static string ConnectionString = COSystemLib.Base.PublicFuction.Decrypt(System.Configuration.ConfigurationSettings.AppSettings["ConnectionString"].ToString());
        /// <summary>
        /// The connection of this instance, not shared with other callers. The overloads that take
        /// their own connection do not use it.
        /// </summary>
        SqlConnection conn = new SqlConnection(ConnectionString);

        #region 入职系统开具电子/纸质发票
        /// <summary>
        /// 入职系统开具纸质发票
        /// </summary>
        /// <param name="requestXml"></param>
        /// <param name="BillType"></param>
        /// <param name="ChargePaymentIDLists"></param>
        /// <param name="PrePaymentIDLists"></param>
        /// <param name="FPQQLSH"></param>
        /// <param name="SessionID"></param>
        /// <param name="nCustomerName"></param>
        /// <param name="nCustomerTaxCode"></param>
        /// <param name="nCustomerAddressPhone"></param>
        /// <param name="nCustomerBankAccount"></param>
        /// <param name="nRemark"></param>
        /// <returns></returns>
        public string PrintInfoToErp(string requestXml, int BillType, string ChargePaymentIDLists, string PrePaymentIDLists, string FPQQLSH, string SessionID,
            string nCustomerName, string nCustomerTaxCode, string nCustomerAddressPhone, string nCustomerBankAccount, string nRemark)
        {
            // The fully qualified name picks the Obtelix.ElecInvoice settings type, not the
            // HouseTaxInfo declared in this namespace; the object created here is replaced by one
            // of the two lookups below.
            Obtelix.ElecInvoice.HouseTaxInfo _HouseTaxInfo = new Obtelix.ElecInvoice.HouseTaxInfo();
            PublicTools _PublicTools = new PublicTools();
            // An empty charge-payment list after CNullToStr means the settings come from the
            // prepayment IDs; otherwise only the charge-payment IDs decide. Either way the result
            // supplies the PrecinctID and TaxNo used by the save below.
            if (PublicFuction.CNullToStr(ChargePaymentIDLists) == "")
            {
                _HouseTaxInfo = _PublicTools.GetHouseTaxSetting2(PrePaymentIDLists);
            }
            else
            {
                _HouseTaxInfo = _PublicTools.GetHouseTaxSetting(ChargePaymentIDLists);
            }


            #region 解析返回报文
            //使用XmlDocument类进行XML处理，详情可参见MSDN。  
            XmlDocument doc = new XmlDocument();
            //载入xml文档  
            doc.LoadXml(requestXml);
            // Expects root/body/returncode and root/body/returnmsg; if either element is missing,
            // SelectSingleNode returns null and reading InnerText throws NullReferenceException
            // before anything is saved.
            string returncode = doc.DocumentElement.SelectSingleNode("body").SelectSingleNode("returncode").InnerText;
            string returnmsg = doc.DocumentElement.SelectSingleNode("body").SelectSingleNode("returnmsg").InnerText;
            // Any code other than the exact string "0" aborts with the reply's own message, before
            // SaveDzBillInfo or the stored procedure run, so neither save happens for a rejected
            // reply.
            if (returncode != "0")
            {
                throw new Exception(returnmsg);
            }

             // Read only after the success check, so these three nodes under returndata must exist
             // on success: kprq goes to SaveDzBillInfo, fpdm becomes @BillCode and fphm becomes
             // @BillNum, and the last two also end the returned string.
             string kprq = doc.DocumentElement.SelectSingleNode("body").SelectSingleNode("returndata").SelectSingleNode("kprq").InnerText;
             string fpdm = doc.DocumentElement.SelectSingleNode("body").SelectSingleNode("returndata").SelectSingleNode("fpdm").InnerText;
             string fphm = doc.DocumentElement.SelectSingleNode("body").SelectSingleNode("returndata").SelectSingleNode("fphm").InnerText;
            #endregion
             // Runs before Wygl_APP_Bill_InputSave, with the precinct and tax number from the
             // settings looked up above and BillType passed through as the integer.
             long _BillUsedID = _PublicTools.SaveDzBillInfo(_HouseTaxInfo.PrecinctID, ChargePaymentIDLists, PrePaymentIDLists, SessionID, nCustomerName, nCustomerTaxCode, nCustomerAddressPhone, nCustomerBankAccount, FPQQLSH, FPQQLSH, _HouseTaxInfo.TaxNo, "", "", kprq, BillType, 0);
            ParameterList para = new ParameterList();
            DataTable queryTable = new DataTable();
            ReturnCode result = new ReturnCode();

            string BillUsedID = "";
            if (returncode == "0")
            {
                #region 维护发票基本信息

                // Customer fields, invoice number and code pass through CNullToStr before binding;
                // the two ID lists are bound with size 0, one FPQQLSH fills both @Fpqqlsh and
                // @OrderNo, and @BillType gets GetBillType's result for the integer BillType.
                para.addParameter("@BillNum", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(fphm));
                para.addParameter("@BillCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(fpdm));
                para.addParameter("@BillType", SqlDbType.VarChar, 10, GetBillType(BillType));
                para.addParameter("@BillTitle", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(nCustomerName));
                para.addParameter("@ChargePaymentIDs", SqlDbType.VarChar, 0, ChargePaymentIDLists);
                para.addParameter("@ChargePreIDs", SqlDbType.VarChar, 0, PrePaymentIDLists);
                para.addParameter("@SessionID", SqlDbType.VarChar, 1000, SessionID);
                para.addParameter("@BillRemark", SqlDbType.VarChar, 1000, "");
                para.addParameter("@CustomerTaxCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(nCustomerTaxCode));
                para.addParameter("@CustomerAddressPhone", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(nCustomerAddressPhone));
                para.addParameter("@CustomerBankAccount", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(nCustomerBankAccount));
                para.addParameter("@Fpqqlsh", SqlDbType.VarChar, 1000, FPQQLSH);
                para.addParameter("@OrderNo", SqlDbType.VarChar, 1000, FPQQLSH);
                // The user recorded comes from the static SystemUsers.UserID, not from any
                // argument of this method.
                para.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
                // queryTable receives the procedure's result set; a Code above zero triggers
                // DeleteSessionID but does not throw, so the method still goes on to build and
                // return its string.
                result = DataSource.RunProc("Wygl_APP_Bill_InputSave", para, queryTable);
                //插入返回数据

                if (result.Code > 0)
                {
                    //原票提交失败后处理
                    DeleteSessionID(SessionID);
                }

                if (queryTable.Rows.Count > 0)
                {
                    BillUsedID = PublicFuction.CNullToStr(queryTable.Rows[0]["BillUsedID"]);
                }
                #endregion

            }
            else
            {
                #region 冲销数据
  
                string[] idlist = ChargePaymentIDLists.Split(',');
                for (int i = 0; i < idlist.Length; i++)
                {
                    PaymentInfo payment = new PaymentInfo();
                    payment.PaymentCancelDzBill(PublicFuction.CNullToInt64(idlist[i]), "1", PublicFuction.CNullToInt(SystemUsers.UserID.ToString()));
                }

                if (PrePaymentIDLists.Length > 0)
                {
                    string[] preidlist = PrePaymentIDLists.Split(',');
                    for (int i = 0; i < preidlist.Length; i++)
                    {
                        ChargePrePaymentSingle _ChargePrePaymentSingle = new ChargePrePaymentSingle();
                        _ChargePrePaymentSingle.CancelByDzBill(PublicFuction.CNullToStr(preidlist[i]), "1", SystemUsers.UserID.ToString());
                    }

                }

                #endregion

                DeleteSessionID(SessionID);

                throw new Exception("纸质发票开具失败，详情查看日志");
            }

            #region 系统参数定义处理
            // The second field defaults to "007" and becomes "004" only for BillType 3; for
            // BillType 3, bill code 1100 and number 0042 the method returns the parameter value
            // followed by |004|1100|0042.
            string fplx="007";
            if (BillType == 3)
                fplx = "004";
            SystemParamValue sp = new SystemParamValue();
            string ip = sp.getParamValue("3035200605", "21");
            #endregion
            return ip + "|" + fplx + "|" + fpdm + "|" + fphm;
        }
        #endregion





        #region 电子发票状态查询函数

        /// <summary>
        /// 电子发票自动获取发票失败时冲销缴费记录
        /// </summary>
        /// <param name="cnn">连接信息</param>
        /// <param name="RowID">缴费记录ID</param>
        public void DoCancel(long RowID, SqlConnection cnn)
        {
            // Runs Charge_Calc_CancelByDzBill on the caller's connection with RowID as @DzID and
            // the current SystemUsers.UserID. A Code above zero is written to the operation log
            // with the DzID, and any exception is caught and dropped, so the caller gets no signal
            // either way.
            try
            {
                DataTable queryTable = new DataTable();
                ParameterList parameter = new ParameterList();
                parameter.addParameter("@DzID", System.Data.SqlDbType.BigInt, 0, RowID);
                parameter.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, SystemUsers.UserID);
                ReturnCode rturnCode = DataSource.RunProc(cnn, "Charge_Calc_CancelByDzBill", parameter, queryTable);
                if (rturnCode.Code > 0)
                {
                    SystemOperationLog log = new SystemOperationLog();
                    log.add("电子发票自动获取发票失败冲销,DzID:" + RowID);
                }
            }
            catch (Exception ex)
            {
            }
        }


        /// <summary>
        /// API开具发票后自动进行日结处理
        /// </summary>
        /// <param name="conn"></param>
        /// <param name="BillNum"></param>
        /// <param name="BillCode"></param>
        /// <param name="BillType"></param>
        /// <param name="PrecinctID"></param>
        public void APIDayClosingAuto(SqlConnection conn,string BillNum, string BillCode, string BillType, long PrecinctID)
        {
            // Looks up rows for this precinct, invoice number, code and type through
            // Charge_API_DayClosing_GetList, then passes each row to PostCWToInterface, all on the
            // caller's connection. The try encloses the whole loop, so an exception on one row
            // skips every later row and is then discarded.
            try
            {
                //开具发票成功
                ExportUFIDAForWygl _ExportUFIDAForWygl = new ExportUFIDAForWygl();
                ParameterList para = new ParameterList();
                para.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PrecinctID);
                para.addParameter("@BillNum", SqlDbType.VarChar, 50, BillNum);
                para.addParameter("@BillCode", SqlDbType.VarChar, 50, BillCode);
                para.addParameter("@BillType", SqlDbType.VarChar, 50, BillType);
                DataTable queryTableHZ = new DataTable();
                DataSource.RunProc(conn, "Charge_API_DayClosing_GetList", para, queryTableHZ);
                if (queryTableHZ.Rows.Count > 0)
                {
                    for (int k = 0; k < queryTableHZ.Rows.Count; k++)
                    {
                        // Column values go through CNullToInt64, CNullToInt and CNullToStr before
                        // use; ChargePaymentID and ChargePreID stay strings as the procedure
                        // returned them.
                        long UserID = PublicFuction.CNullToInt64(queryTableHZ.Rows[k]["UserID"]);
                        int BatchType = PublicFuction.CNullToInt(queryTableHZ.Rows[k]["BatchType"]);
                        string ChargeItemBusiness = PublicFuction.CNullToStr(queryTableHZ.Rows[k]["ChargeItemBusiness"]);
                        string ChargePaymentID = PublicFuction.CNullToStr(queryTableHZ.Rows[k]["ChargePaymentID"]);
                        string ChargePreID = PublicFuction.CNullToStr(queryTableHZ.Rows[k]["ChargePreID"]);
                        //开具发票成功
                        _ExportUFIDAForWygl.PostCWToInterface(conn, BatchType, PrecinctID, ChargeItemBusiness, ChargePaymentID, ChargePreID, UserID);
                    }
                }
            }
            catch (Exception ex)
            {
                //不处理
            }
        

        }
        /// <summary>
        /// API开具发票后自动进行日结处理
        /// </summary>
        /// <param name="BillNum"></param>
        /// <param name="BillCode"></param>
        /// <param name="BillType"></param>
        /// <param name="PrecinctID"></param>
        public void APIDayClosingAuto(string BillNum, string BillCode, string BillType, long PrecinctID)
        {
            // Same steps as the overload above, but the lookup and PostCWToInterface use their own
            // default connection handling rather than a SqlConnection passed by the caller.
            try
            {
                //开具发票成功
                ExportUFIDAForWygl _ExportUFIDAForWygl = new ExportUFIDAForWygl();
                ParameterList para = new ParameterList();
                para.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PrecinctID);
                para.addParameter("@BillNum", SqlDbType.VarChar, 50, BillNum);
                para.addParameter("@BillCode", SqlDbType.VarChar, 50, BillCode);
                para.addParameter("@BillType", SqlDbType.VarChar, 50, BillType);
                DataTable queryTableHZ = new DataTable();
                DataSource.RunProc("Charge_API_DayClosing_GetList", para, queryTableHZ);
                if (queryTableHZ.Rows.Count > 0)
                {
                    for (int k = 0; k < queryTableHZ.Rows.Count; k++)
                    {
                        long UserID = PublicFuction.CNullToInt64(queryTableHZ.Rows[k]["UserID"]);
                        int BatchType = PublicFuction.CNullToInt(queryTableHZ.Rows[k]["BatchType"]);
                        string ChargeItemBusiness = PublicFuction.CNullToStr(queryTableHZ.Rows[k]["ChargeItemBusiness"]);
                        string ChargePaymentID = PublicFuction.CNullToStr(queryTableHZ.Rows[k]["ChargePaymentID"]);
                        string ChargePreID = PublicFuction.CNullToStr(queryTableHZ.Rows[k]["ChargePreID"]);
                        //开具发票成功
                        _ExportUFIDAForWygl.PostCWToInterface(BatchType, PrecinctID, ChargeItemBusiness, ChargePaymentID, ChargePreID, UserID);
                    }
                }
            }
            catch (Exception ex)
            { 
                //不处理
            }
         
        }
        #endregion

        #region 工具函数
        /// <summary>
        /// 时间戳转换时间
        /// </summary>
        /// <param name="timestamp"></param>
        /// <returns></returns>
        public string TimestampToDate(string timestamp)
        {
            string date = "";
            try
            {
                // The Unix epoch is built with Kind Unspecified, which ToLocalTime treats as UTC;
                // the input is milliseconds, so "1000" gives 1970-01-01 00:00:01 UTC, shown as
                // 1970-01-01 08:00:01 on a server at UTC+8.
                DateTime dt = new DateTime(1970, 1, 1, 0, 0, 0, 0);
                dt = dt.AddMilliseconds(PublicFuction.CNullToInt64(timestamp)).ToLocalTime();

                date = dt.ToString("yyyy-MM-dd HH:mm:ss");
            }
            catch (Exception)
            {
                // Falls back to the current local time when the conversion throws, for example
                // when the millisecond value moves the date past DateTime's range; callers then
                // get a string in the same 24-hour format and cannot tell a bad input from now.
                date = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            }
     
            return date;
        }
        #endregion



    }

}
