/*
 * Pushes one paid-charge voucher from SQL Server into Oracle interface tables and marks it as
 * sent. DoSendFinancial runs Charge_UFIDA_ChargePaidDetail_HX to get a master table and a detail
 * table. It then creates a 32-character batch ID (BID), turns the rows into literal INSERT
 * statements with GetPropertyVoucher and GetPropertyVoucherDetail, and runs them as one BEGIN…END;
 * block over connStr. UpdateVoucher then writes the BID and SendStatus 2 back to the SQL Server
 * voucher rows. Results are "code|message" strings, and GetVoucherInfo later reads the Oracle
 * master row back by BID.
 */
using System;
using System.Text;
using System.Data;
using System.Web;
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Ado;
using COSystemLib.Log;
using Obtelix.DataAccess.Oracle;


namespace Obtelix.Interface
{
    public class ZALNERAFinancial
    {
        /// <summary>
        /// Shared by every method for debug SQL traces and exceptions.
        /// </summary>
        private ILogger dbLog = new DBLogger();
        /// <summary>
        /// 发送财务系统
        /// </summary>
        /// <param name="voucherMasterID"></param>
        /// <param name="connStr">连接字符串</param>
        /// <returns></returns>
        public string DoSendFinancial(string voucherMasterID, string connStr)
        {
            string result = string.Empty;
            try
            {
                DataSet ds = new DataSet();
                ParameterList pList = new ParameterList();
                pList.addParameter("@VoucherMasterID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(voucherMasterID));
                pList.addParameter("@IsSend", SqlDbType.Int, 0, 1);
                // A negative procedure code is only logged. Execution continues, and whether a
                // send happens depends only on the tables returned.
                ReturnCode m = DataSource.RunProc("Charge_UFIDA_ChargePaidDetail_HX", pList, ds);
                if (m.Code < 0)
                {
                    dbLog.LogDebugTime("DoSendFinancial():" + PublicFuction.CNullToStr(m.Summary));
                    
                }
                int m1=0;
                string BID = string.Empty;
                // At least two result tables are required: table 0 is the master and table 1 the
                // details. With fewer, BID stays empty and nothing is sent to Oracle.
                if (ds != null && ds.Tables.Count > 1)
                {
                    BID = PublicFuction.GuidTo32String();
                    string masterSql=GetPropertyVoucher(ds.Tables[0],BID);//生成插入主表语句
                    string detailSql=GetPropertyVoucherDetail(ds.Tables[1],BID);//生成插入明细表语句
                     StringBuilder fieldValue=new StringBuilder();
                     fieldValue.AppendLine("BEGIN");
                     fieldValue.AppendLine( masterSql);
                     fieldValue.AppendLine( detailSql);
                     fieldValue.AppendLine("END;");
                     dbLog.LogDebugTime("DoSendFinancial():"+fieldValue.ToString());
                    //开始往财务接口表中插入数据
                     m1 = OracleHelper.ExecuteTextNonQuery(connStr, fieldValue.ToString());
                }
                // Runs only when the Oracle insert happened; otherwise a failure is reported.
                if (string.IsNullOrEmpty(BID))
                {
                    // A negative procedure code is passed through, for example -3 with summary "x"
                    // gives "-3|x". Otherwise the code is reported as -100.
                    result = (m.Code < 0 ? m.Code : -100) + "|" + PublicFuction.CNullToStr(m.Summary);
                }
                else
                {
                    result = UpdateVoucher(voucherMasterID, BID);
                }
            }
            catch (Exception ex)
            {
                result = "-100|" + ex.Message;
                dbLog.LogException("DoSendFinancial()", ex);
            }
            return result;
        }

        /// <summary>
        /// Both UPDATEs run as one batch with shared parameters. They stamp the master (with
        /// VoucherDate and SendStatus 2) and its detail rows with the same BID. A positive Code
        /// gives "Code|", and anything else gives "Code|Summary".
        /// </summary>
        private string UpdateVoucher(string voucherMasterID,string BID)
        {
            string result = string.Empty;
            try
            {
                StringBuilder updateStr = new StringBuilder();
                updateStr.AppendLine("UPDATE Wygl_Charge_PaidVoucherMaster_HX SET VoucherBatchGuid=@BID,VoucherDate=GETDATE(),SendStatus=2 WHERE ID=@VoucherMasterID");
                updateStr.AppendLine("UPDATE Wygl_Charge_PaidDetailVoucher_HX SET VoucherBatchGuid=@BID WHERE VoucherMasterID=@VoucherMasterID");
                ParameterList pList = new ParameterList();
                pList.addParameter("@BID", SqlDbType.VarChar, 50, BID);
                pList.addParameter("@VoucherMasterID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(voucherMasterID));
                dbLog.LogDebugTime("UpdateVoucher():" + updateStr.ToString());
                ReturnCode m1 = DataSource.Execute(updateStr.ToString(), pList);
                if (m1.Code > 0)
                {
                    result = m1.Code + "|";
                }
                else
                {
                    result = m1.Code + "|"+PublicFuction.CNullToStr(m1.Summary);
                }
            }
            catch (Exception ex)
            {
                result = "-100|" + ex.Message;
                dbLog.LogException("DoSendFinancial()", ex);
            }
            return result;
        }

        /// <summary>
        /// Turns a value into a quoted SQL literal. Null becomes '', and it's becomes 'it''s'.
        /// </summary>
        private string GetQuro(string value)
        {
            return "'" + (value ?? string.Empty).Replace("'", "''") + "'";
        }

        /// <summary>
        /// Only the first row is used. With a null or empty table only the INSERT column line is
        /// returned, without a VALUES part.
        /// </summary>
        public string GetPropertyVoucher(DataTable dt, string BID)
        {
            StringBuilder sql = new StringBuilder();
            string StrSql = string.Empty;
            sql.AppendLine("INSERT INTO TMP_MID_PROPERTYVOUCHER(BID,VCREATEOR,VCREATETIME,VBUSDATE,VDESCRIPTION,VACCOUNTSETTINGID,VAMOUNT,BTYPE,BDELETED,IFVOUCHERED)");
            if (dt != null && dt.Rows.Count > 0)
            {
                StrSql = "values(" + GetQuro(BID) + ",";
                StrSql = StrSql + GetQuro(PublicFuction.CNullToStr(dt.Rows[0]["VCREATEOR"])) + ",";
                // to_date parses with 'yyyy-MM-dd', so the text produced by CNullToStr for these
                // columns has to match that pattern.
                StrSql = StrSql + "to_date(" + GetQuro(PublicFuction.CNullToStr(dt.Rows[0]["VCREATETIME"])) + ",'yyyy-MM-dd'),";
                StrSql = StrSql + "to_date(" + GetQuro(PublicFuction.CNullToStr(dt.Rows[0]["VBUSDATE"])) + ",'yyyy-MM-dd'),";
                StrSql = StrSql + GetQuro(PublicFuction.CNullToStr(dt.Rows[0]["VDESCRIPTION"])) + ",";
                StrSql = StrSql + GetQuro(PublicFuction.CNullToStr(dt.Rows[0]["VACCOUNTSETTINGID"])) + ",";
                StrSql = StrSql + GetQuro(PublicFuction.CNullToStr(dt.Rows[0]["VAMOUNT"])) + ",";
                StrSql = StrSql + GetQuro(PublicFuction.CNullToStr(dt.Rows[0]["BTYPE"])) + ",";
                StrSql = StrSql + GetQuro(PublicFuction.CNullToStr(dt.Rows[0]["BDELETED"])) + ",";
                // Each value, including VAMOUNT and the flag columns, is sent as a quoted string
                // literal. The trailing ';' is required inside the BEGIN…END; block.
                StrSql = StrSql + GetQuro(PublicFuction.CNullToStr(dt.Rows[0]["IFVOUCHERED"])) + ");";
            }
            sql.AppendLine(StrSql);
            return sql.ToString();
        }

        /// <summary>
        /// Emits one complete INSERT per row, so the lines can run in sequence inside the anonymous
        /// block. A null table gives an empty string, and the block then contains only the master
        /// insert.
        /// </summary>
        public string GetPropertyVoucherDetail(DataTable dt, string BID)
        {
            StringBuilder sql = new StringBuilder();
            string StrSql = string.Empty;
            string StrInsert = string.Empty;
            StrInsert = "INSERT INTO TMP_MID_PROPERTYVOUCHERDETAIL(BID,DID,DSEQ,DAMOUNT,CUSTOMERCODE,VRELATIONSCOMPANY,FEETYPECODE,FEEITEMCODE,DREMARKS) \r\n";
            if (dt != null)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {

                    // Each detail row gets its own new 32-character DID, while all rows share the
                    // master's BID.
                    string Did = PublicFuction.GuidTo32String();
                    StrSql = StrInsert;
                    StrSql = StrSql + "values(" + GetQuro(BID) + ",";
                    StrSql = StrSql + GetQuro(Did) + ",";
                    StrSql = StrSql + GetQuro(PublicFuction.CNullToStr(dt.Rows[i]["DSEQ"])) + ",";
                    StrSql = StrSql + GetQuro(PublicFuction.CNullToStr(dt.Rows[i]["DAMOUNT"])) + ",";
                    StrSql = StrSql + GetQuro(PublicFuction.CNullToStr(dt.Rows[i]["CUSTOMERCODE"])) + ",";
                    StrSql = StrSql + GetQuro(PublicFuction.CNullToStr(dt.Rows[i]["VRELATIONSCOMPANY"])) + ",";
                    StrSql = StrSql + GetQuro(PublicFuction.CNullToStr(dt.Rows[i]["FEETYPECODE"])) + ",";
                    StrSql = StrSql + GetQuro(PublicFuction.CNullToStr(dt.Rows[i]["FEEITEMCODE"])) + ",";
                    StrSql = StrSql + GetQuro(PublicFuction.CNullToStr(dt.Rows[i]["DREMARKS"])) + ");";
                    sql.AppendLine(StrSql);
                }
            }
            return sql.ToString();
        }

        /// <summary>
        /// Queries Oracle by the quoted BID and copies the first row's fields into a new
        /// VoucherData. With no row the object keeps its default values. BDELETED and IFVOUCHERED
        /// are read as integers.
        /// </summary>
        public VoucherData GetVoucherInfo(string connStr, string BID)
        {
            VoucherData voucher = new VoucherData();
            string StrGet = "SELECT * FROM TMP_MID_PROPERTYVOUCHER WHERE BID=" + GetQuro(BID);
            dbLog.LogDebugTime("GetVoucherInfo():" + StrGet);
            DataSet ds = new DataSet();
            ds = Obtelix.DataAccess.Oracle.OracleHelper.ExecuteTextDataSet(connStr, StrGet);
            if (ds != null && ds.Tables.Count > 0)
            {
                DataTable dt = ds.Tables[0];
                if (dt != null && dt.Rows.Count > 0)
                {
                    voucher.BID = PublicFuction.CNullToStr(dt.Rows[0]["BID"]);
                    voucher.BDeleted = PublicFuction.CNullToInt(dt.Rows[0]["BDELETED"]);
                    voucher.IfVouchered = PublicFuction.CNullToInt(dt.Rows[0]["IFVOUCHERED"]);
                    voucher.VoucherID = PublicFuction.CNullToStr(dt.Rows[0]["VOUCHERID"]);
                    voucher.VoucherTime = PublicFuction.CNullToStr(dt.Rows[0]["VOUCHERTIME"]);
                }
            }
            return voucher;
        }
    }
}
