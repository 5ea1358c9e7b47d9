/*
 * Partial-class members that run the voucher workflow for accounting export. CheckVoucher_WH moves
 * a voucher batch through delete, check, uncheck and send states by building one SQL batch. Its
 * send branch first calls WSWSVoucher, which runs a stored procedure to produce export rows and
 * passes them to an overload for sending. The DoVoucher_* methods copy filter values from a
 * Hashtable into stored-procedure parameters and return the procedure's ReturnCode, and
 * GetVoucherDetail_ForWH pages through the generated detail rows. GetAssistItem formats one
 * numbered auxiliary-accounting XML element from a row, while SendVoucherST builds a JSON voucher
 * from rows, posts it over HTTP and records the outcome; every stored-procedure call here passes
 * the current user's ID as @UserID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;
using System.Data;
using COSystemLib.Tools.Json;
using System.Net;
using System.Collections;
using System.Web;
using COSystemLib;
using WyglClass.Charge.Entity;

namespace WyglClass.Charge
{
    public partial class ExportUFIDAForWygl
    {
        //检查
        public COSystemLib.Base.ReturnCode CheckVoucher_WH(Int64 voucherID, int type,int VoucherType)
        {
            // voucherID is bound once as @VoucherID and reused by every statement appended below,
            // so the whole batch acts on one batch header and the rows keyed to it.
            COSystemLib.Base.ParameterList parms = new COSystemLib.Base.ParameterList();
            parms.addParameter("@VoucherID", SqlDbType.BigInt, 0, voucherID);

            StringBuilder sbSql = new StringBuilder();

            // type selects the action: 0 deletes the batch, 1 marks it checked, 2 clears the check
            // and voucher-user fields, and any other value sends it and marks it exported. All
            // statements are collected into one SQL text that a single Execute call runs at the
            // end.
            if (type == 0)
            {
                // The batch header is removed by ID, and both detail tables are removed through
                // their VoucherID column.
                sbSql.AppendLine("DELETE FROM Wygl_Charge_VoucherBatch_HX WHERE ID = @VoucherID");
                sbSql.AppendLine("DELETE FROM Wygl_Charge_VoucherDetail_HX WHERE  VoucherID = @VoucherID");
                sbSql.AppendLine("DELETE FROM Wygl_Charge_VoucherDetail WHERE VoucherID = @VoucherID");
                // For VoucherType 0 or 1 the payment and prepayment rows linked to this batch are
                // released by resetting VoucherBatchID to 0. For 2 the customer charge detail rows
                // are released instead, and any other VoucherType releases nothing.
                if (VoucherType == 0 || VoucherType == 1)
                {
                    sbSql.AppendLine("UPDATE dbo.Wygl_Charge_ChargePayment SET VoucherBatchID=0 WHERE VoucherBatchID=@VoucherID");
                    sbSql.AppendLine("UPDATE dbo.Wygl_Charge_PrePaymentDetail SET VoucherBatchID=0 WHERE VoucherBatchID=@VoucherID");
                }
                else if (VoucherType == 2)
                {
                    sbSql.AppendLine("UPDATE dbo.Wygl_Charge_CustomerChargeDetail SET VoucherBatchID=0 WHERE VoucherBatchID=@VoucherID");
                }

            }
            else if (type == 1)
            {
                // The checker is recorded in full: the user's RecordCode is read into a T-SQL
                // variable within the same batch, then written to the header together with the ID,
                // the name and GETDATE().
                parms.addParameter("@UserID", SqlDbType.BigInt, 0, COSystemLib.Ado.SystemUsers.UserID);
                parms.addParameter("@UserName", SqlDbType.VarChar, 100, COSystemLib.Ado.SystemUsers.UserName);
                sbSql.AppendLine("DECLARE @RecordCode VARCHAR(200)");
                sbSql.AppendLine("SELECT @RecordCode=RecordCode FROM System_Users WITH(NOLOCK) WHERE UserID=@UserID");
                sbSql.AppendLine("UPDATE Wygl_Charge_VoucherBatch_HX SET IsCheck=1,CheckUserID=@UserID,CheckUserCode=@RecordCode,CheckUserName=@UserName,CheckDate=GETDATE() WHERE ID = @VoucherID");

            }
            else if (type == 2)
            {
                // Unchecking sets the check fields to null and also VoucherUserID and
                // VoucherUserCode, while IsExport and the other voucher fields keep their values.
                sbSql.AppendLine("UPDATE Wygl_Charge_VoucherBatch_HX SET IsCheck=0,CheckUserID=null,CheckUserCode=null,CheckUserName=null,CheckDate=null,VoucherUserID=null,VoucherUserCode=null WHERE ID = @VoucherID");

            }
            else
            {
                // The send path runs the export before any SQL is built. Only an empty string from
                // WSWSVoucher counts as success, and only then is the header stamped IsExport=1
                // and IsEasVoucher=1 with the sending user and time.
                string err = WSWSVoucher(voucherID, VoucherType);
                if (err == "")
                {
                    parms.addParameter("@UserID", SqlDbType.BigInt, 0, COSystemLib.Ado.SystemUsers.UserID);
                    parms.addParameter("@UserName", SqlDbType.VarChar, 100, COSystemLib.Ado.SystemUsers.UserName);
                    sbSql.AppendLine("DECLARE @RecordCode VARCHAR(200)");
                    sbSql.AppendLine("SELECT @RecordCode=RecordCode FROM System_Users WITH(NOLOCK) WHERE UserID=@UserID");
                    sbSql.AppendLine("UPDATE Wygl_Charge_VoucherBatch_HX SET IsExport=1,IsEasVoucher=1,VoucherUserID=@UserID,VoucherUserCode=@RecordCode,VoucherUserName=@UserName,VoucherDate=GETDATE() WHERE ID = @VoucherID");
                }
                else
                {
                    // On a send failure no SQL is executed; the error text comes back as Summary
                    // with Code -100, so the caller can tell it apart from an Execute result.
                    return new COSystemLib.Base.ReturnCode() {Code = -100, Summary= err};
                }
            }
            // For type 0, 1 or 2, or after a successful send, the collected statements run
            // together in one Execute call, and its ReturnCode is returned unchanged.
            return COSystemLib.DataSource.Execute(sbSql.ToString(), parms);
        }
        /// <summary>
        /// 发送凭证到接口
        /// </summary>
        public string WSWSVoucher(Int64 voucherID, int VoucherType)
        {
            // This default message is returned when the procedure yields no rows, so an empty
            // result set counts as a failure in CheckVoucher_WH.
            string err = "发送失败";
            COSystemLib.Base.ParameterList s_para = new COSystemLib.Base.ParameterList();
            s_para.addParameter("@VoucherBatchID", SqlDbType.BigInt, 0, voucherID);
            s_para.addParameter("@UserID", SqlDbType.BigInt, 0, COSystemLib.Ado.SystemUsers.UserID);
            //生成凭证
            DataTable dtA = new DataTable();
            // The procedure fills dtA with the rows to export for this batch and user; the branch
            // below depends only on whether any rows came back.
            COSystemLib.Base.ReturnCode s_rc = COSystemLib.DataSource.RunProc("Charge_UFIDA_ExportWHDataForWyglToXML", s_para, dtA);
            if (dtA.Rows.Count > 0)
            {
                // The rows go to the DataTable overload of WSWSVoucher, and the string it returns
                // becomes this method's result.
                err = WSWSVoucher(dtA, VoucherType);
            }
            return err;
        }
        /// <summary>
        /// 获取凭证期间
        /// </summary>
        /// <param name="PrecinctID"></param>
        /// <param name="VoucherDate"></param>
        /// <returns></returns>
        public string GetPeriodNumber(int PrecinctID, DateTime VoucherDate)
        {
            // Looks up the closing record for the precinct, counting only rows with IsClosing = 1;
            // the year and month come from DateTime.Now.
            COSystemLib.Base.ParameterList parms = new COSystemLib.Base.ParameterList();
            parms.addParameter("@PrecinctID", SqlDbType.Int, 0, PrecinctID);
            parms.addParameter("@ClosingYear", SqlDbType.Int, 0, DateTime.Now.Year);
            parms.addParameter("@ClosingMonth", SqlDbType.Int, 0, DateTime.Now.Month);
            string strSql = @" SELECT UpdateDate FROM System_MonthClosing WITH(nolock) WHERE PrecinctID = @PrecinctID AND IsClosing =1 AND ClosingYear = @ClosingYear AND ClosingMonth=@ClosingMonth";
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(strSql, parms, dt);
            // When such a record exists, a VoucherDate at or after its UpdateDate is moved one
            // month later. AddMonths clamps the day, so the 31st becomes the last day of a shorter
            // following month. Otherwise the date is returned as is, always formatted as
            // yyyy-MM-dd.
            if (dt.Rows.Count > 0)
            {
                //大于月关账时间则为下个月
                if (VoucherDate >= COSystemLib.Base.PublicFuction.CNullToDate(dt.Rows[0][0]))
                {
                    return VoucherDate.AddMonths(1).ToString("yyyy-MM-dd");
                }
                else
                {
                    return VoucherDate.ToString("yyyy-MM-dd");
                }

            }
            else
            {
                return VoucherDate.ToString("yyyy-MM-dd");
            }

        }
        /// <summary>
        /// 生凭证
        /// </summary>
        /// <returns></returns>
        public COSystemLib.Base.ReturnCode DoVoucher_WH(Hashtable ht)
        {
            // Filters are read from the Hashtable by key. VoucherType chooses both the procedure
            // and its date parameters: 1 sends the closing-day range, 2 sends the calc date range,
            // and 3 sends both.
            COSystemLib.Ado.SystemParamValue _systemParamValue = new COSystemLib.Ado.SystemParamValue();
            int VoucherType = COSystemLib.Base.PublicFuction.CNullToInt(COSystemLib.Base.PublicFuction.CNullToInt(ht["VoucherType"]));
            string stat = "";
            COSystemLib.Base.ParameterList sqlPars = new COSystemLib.Base.ParameterList();
            sqlPars.addParameter("@PrecinctID", SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt64(ht["PrecinctID"]));
            sqlPars.addParameter("@UserID", SqlDbType.BigInt, 0, COSystemLib.Ado.SystemUsers.UserID);
            if (VoucherType == 1)
            {
                sqlPars.addParameter("@BeginClosingDay", SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(ht["BeginClosingDay"]));
                sqlPars.addParameter("@EndClosingDay", SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(ht["EndClosingDay"]));
                stat = "Charge_UFIDA_ChargePaid_WH";
            }
            if (VoucherType == 2)
            {
                sqlPars.addParameter("@CalcStartDate", SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(ht["CalcStartDate"]));
                sqlPars.addParameter("@CalcEndDate", SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(ht["CalcEndDate"]));
                stat = "Charge_K3_ChargeSum_WH";
            }
            if (VoucherType == 3)
            {
                sqlPars.addParameter("@BeginClosingDay", SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(ht["BeginClosingDay"]));
                sqlPars.addParameter("@EndClosingDay", SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(ht["EndClosingDay"]));
                sqlPars.addParameter("@CalcStartDate", SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(ht["CalcStartDate"]));
                sqlPars.addParameter("@CalcEndDate", SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(ht["CalcEndDate"]));
                stat = "Charge_K3_Imbalance_WH";
            }

            DataSet dtA = new DataSet();
            // The procedure runs without a result table, and only its ReturnCode is passed back.
            COSystemLib.Base.ReturnCode s_rc = COSystemLib.DataSource.RunProc(stat, sqlPars);
            return s_rc;
        }
        /// <summary>
        /// This overload always calls the paid-voucher procedure and passes every filter from ht
        /// together with paramString; keys that are missing from ht go through the CNullTo* helpers
        /// like present ones.
        /// </summary>
        public COSystemLib.Base.ReturnCode DoVoucher_WH(Hashtable ht, string paramString)
        {
            COSystemLib.Ado.SystemParamValue _systemParamValue = new COSystemLib.Ado.SystemParamValue();
            int VoucherType = COSystemLib.Base.PublicFuction.CNullToInt(_systemParamValue.getParamValue("30320004", "6"));
            COSystemLib.Base.ParameterList sqlPars = new COSystemLib.Base.ParameterList();
            sqlPars.addParameter("@PrecinctID", SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt64(ht["PrecinctID"]));
            sqlPars.addParameter("@PaidBeginDate", SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(ht["PaidBeginDate"]));
            sqlPars.addParameter("@PaidEndDate", SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(ht["PaidEndDate"]));
            sqlPars.addParameter("@ChargeType", SqlDbType.Int, 0, COSystemLib.Base.PublicFuction.CNullToInt(ht["ChargeType"]));
            sqlPars.addParameter("@ItemClassID", SqlDbType.Int, 0, COSystemLib.Base.PublicFuction.CNullToInt(ht["ItemClassID"]));
            sqlPars.addParameter("@SquareType", SqlDbType.VarChar, 0, COSystemLib.Base.PublicFuction.CNullToStr(ht["SquareType"]));
            sqlPars.addParameter("@PayBankNo", SqlDbType.VarChar, 0, COSystemLib.Base.PublicFuction.CNullToStr(ht["PayBankNo"]));
            sqlPars.addParameter("@ChargeItemID", SqlDbType.VarChar, 0, COSystemLib.Base.PublicFuction.CNullToStr(ht["ChargeItemID"]));
            sqlPars.addParameter("@CalcStartDate", SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(ht["CalcStartDate"]));
            sqlPars.addParameter("@CalcEndDate", SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(ht["CalcEndDate"]));
            sqlPars.addParameter("@ParamString", SqlDbType.VarChar, 0, COSystemLib.Base.PublicFuction.CNullToStr(paramString));
            sqlPars.addParameter("@UserID", SqlDbType.BigInt, 0, COSystemLib.Ado.SystemUsers.UserID);//传入操作员
            DataSet dtA = new DataSet();
            COSystemLib.Base.ReturnCode s_rc = COSystemLib.DataSource.RunProc("Charge_UFIDA_ChargePaid_WH", sqlPars);
            return s_rc;
        }
        /// <summary>
        /// 查询缴费凭证
        /// </summary>
        /// <returns></returns>
        public DataTable GetVoucherDetail_ForWH(int PageSize, int CurrentPage, Hashtable ht, out int total)
        {
            // total stays 0 unless the second result table is read below.
            total = 0;
            DataTable dt = new DataTable();
            COSystemLib.Base.ParameterList sqlPars = new COSystemLib.Base.ParameterList();
            sqlPars.addParameter("@VoucherID", SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt64(ht["VoucherID"]));
            sqlPars.addParameter("@PrecinctID", SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt64(ht["PrecinctID"]));
            sqlPars.addParameter("@PaidBeginDate", SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(ht["PaidBeginDate"]));
            sqlPars.addParameter("@PaidEndDate", SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(ht["PaidEndDate"]));
            sqlPars.addParameter("@ChargeType", SqlDbType.Int, 0, COSystemLib.Base.PublicFuction.CNullToInt(ht["ChargeType"]));
            sqlPars.addParameter("@ItemClassID", SqlDbType.Int, 0, COSystemLib.Base.PublicFuction.CNullToInt(ht["ItemClassID"]));
            sqlPars.addParameter("@SquareType", SqlDbType.VarChar, 0, COSystemLib.Base.PublicFuction.CNullToStr(ht["SquareType"]));
            sqlPars.addParameter("@PayBankNo", SqlDbType.VarChar, 0, COSystemLib.Base.PublicFuction.CNullToStr(ht["PayBankNo"]));
            sqlPars.addParameter("@ChargeItemID", SqlDbType.VarChar, 0, COSystemLib.Base.PublicFuction.CNullToStr(ht["ChargeItemID"]));
            sqlPars.addParameter("@CalcStartDate", SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(ht["CalcStartDate"]));
            sqlPars.addParameter("@CalcEndDate", SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(ht["CalcEndDate"]));
            sqlPars.addParameter("@BeginClosingDay", SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(ht["BeginClosingDay"]));
            sqlPars.addParameter("@EndClosingDay", SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(ht["EndClosingDay"]));
            sqlPars.addParameter("@PageSize", SqlDbType.Int, 0, PageSize);
            sqlPars.addParameter("@CurrentPage", SqlDbType.Int, 0, CurrentPage);
            sqlPars.addParameter("@UserID", SqlDbType.BigInt, 0, COSystemLib.Ado.SystemUsers.UserID);//传入操作员
            DataSet ds = new DataSet();
            // Paging happens inside the procedure: PageSize and CurrentPage are passed through.
            // The procedure returns two tables, where table 0 holds the current page of detail
            // rows and table 1 holds the total row count in its first cell, which is copied to
            // total.
            COSystemLib.Base.ReturnCode s_rc = COSystemLib.DataSource.RunProc("Charge_UFIDA_ChargePaidDetail_WH", sqlPars, ds);
            if (ds != null)
            {
                total = COSystemLib.Base.PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            }
            return ds.Tables[0];
        }
        /// <summary>
        /// 生凭证
        /// </summary>
        /// <returns></returns>
        public COSystemLib.Base.ReturnCode DoVoucher_FS(Hashtable ht, int VoucherType)
        {
            // These parameters are shared by both procedures below, and @VouTypeCode is always
            // sent as an empty string.
            COSystemLib.Base.ParameterList sqlPars = new COSystemLib.Base.ParameterList();
            sqlPars.addParameter("@PrecinctID", SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt64(ht["PrecinctID"]));
            sqlPars.addParameter("@BeginCheckDate", SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(ht["BeginCheckDate"]));
            sqlPars.addParameter("@EndCheckDate", SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(ht["EndCheckDate"]));
            sqlPars.addParameter("@VouTypeCode", SqlDbType.VarChar, 200, "");
            sqlPars.addParameter("@UserID", SqlDbType.BigInt, 0, COSystemLib.Ado.SystemUsers.UserID);//传入操作员
            DataSet dtA = new DataSet();
            COSystemLib.Base.ReturnCode s_rc = new COSystemLib.Base.ReturnCode();
            // When the current company's ID is 222, a separate procedure is called that also
            // receives ChargeItemIDs and VoucherType, plus a calc date range when VoucherType is
            // 3. For any other company, the other procedure gets only the shared parameters, so
            // VoucherType is not passed to it.
            if (COSystemLib.Ado.SystemCompany.Company.CompanyID == 222)
            {
                if (VoucherType == 3)
                {
                    sqlPars.addParameter("@CalcStartDate", SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(ht["CalcStartDate"]));
                    sqlPars.addParameter("@CalcEndDate", SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(ht["CalcEndDate"]));
                }
                sqlPars.addParameter("@ChargeItemIDs", SqlDbType.VarChar, 0, COSystemLib.Base.PublicFuction.CNullToStr(ht["ChargeItemIDs"]));
                sqlPars.addParameter("@VoucherType", SqlDbType.Int, 0, VoucherType);
                s_rc = COSystemLib.DataSource.RunProc("Charge_EAS_VoucherData_ZR", sqlPars);
            }
            else
            {
                s_rc = COSystemLib.DataSource.RunProc("Charge_EAS_VoucherData_FS", sqlPars);
            }

            return s_rc;
        }

        /// <summary>
        /// 生凭证
        /// </summary>
        /// <returns></returns>
        public COSystemLib.Base.ReturnCode DoVoucher_LS(Hashtable ht)
        {
            // Every date, bill-number and ID-list filter is sent in one call whatever Flag is.
            // Keys absent from ht still produce parameters through the CNullTo* helpers.
            COSystemLib.Base.ParameterList sqlPars = new COSystemLib.Base.ParameterList();
            sqlPars.addParameter("@PrecinctID", SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt64(ht["PrecinctID"]));
            sqlPars.addParameter("@BeginDate", SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(ht["BeginDate"]));
            sqlPars.addParameter("@EndDate", SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(ht["EndDate"]));
            sqlPars.addParameter("@ChargeItemID", SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(ht["ChargeItemID"]));
            sqlPars.addParameter("@BeginCheckDate", SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(ht["BeginCheckDate"]));
            sqlPars.addParameter("@EndCheckDate", SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(ht["EndCheckDate"]));
            sqlPars.addParameter("@BeginClosingDay", SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(ht["BeginClosingDay"]));
            sqlPars.addParameter("@EndClosingDay", SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(ht["EndClosingDay"]));
            sqlPars.addParameter("@BeginBillNum", SqlDbType.VarChar, 40, COSystemLib.Base.PublicFuction.CNullToStr(ht["BeginBillNum"]));
            sqlPars.addParameter("@EndBillNum", SqlDbType.VarChar, 40, COSystemLib.Base.PublicFuction.CNullToStr(ht["EndBillNum"]));
            //实收结转单关联实收id
            sqlPars.addParameter("@PayIDs", SqlDbType.VarChar, 0, COSystemLib.Base.PublicFuction.CNullToStr(ht["PayIDs"]));
            //预收结转单关联预收详情id
            sqlPars.addParameter("@PrePayIDs", SqlDbType.VarChar, 0, COSystemLib.Base.PublicFuction.CNullToStr(ht["PrePayIDs"]));
            //定金结转单关联定金id
            sqlPars.addParameter("@DepositIDs", SqlDbType.VarChar, 0, COSystemLib.Base.PublicFuction.CNullToStr(ht["DepositIDs"]));
            //1实收结转单，2预收结转单，3定金结转单
            sqlPars.addParameter("@Flag", SqlDbType.Int, 10, COSystemLib.Base.PublicFuction.CNullToInt(ht["Flag"]));
            sqlPars.addParameter("@UserID", SqlDbType.BigInt, 0, COSystemLib.Ado.SystemUsers.UserID);//传入操作员
            DataSet dtA = new DataSet();
            COSystemLib.Base.ReturnCode s_rc = COSystemLib.DataSource.RunProc("Charge_UFIDA_VoucherData_LS", sqlPars);
            return s_rc;
        }
        //添加辅助核算记录
        #region 是否辅助核算
        public string GetAssistItem(DataTable dt, int j, int i, string Type, string AuxiliaryItem)
        {
            // Builds one XML element whose tag number is i + 1. For example, i = 0 with Type
            // "asstActNumber" gives an asstActNumber1 element holding a {0} placeholder. Any other
            // Type yields an asstActType element whose content is AuxiliaryItem itself, with no
            // placeholder.
            string Item = string.Empty;
            if (Type == "asstActName")
            {
                Item = "<asstActName" + (i + 1) + " xsi:type=\"xsd:string\" >{0}</asstActName" + (i + 1) + ">";
            }
            else if (Type == "asstActNumber")
            {
                Item = "<asstActNumber" + (i + 1) + " xsi:type=\"xsd:string\" >{0}</asstActNumber" + (i + 1) + ">";
            }
            else
            {
                Item = "<asstActType" + (i + 1) + " xsi:type=\"xsd:string\" >" + AuxiliaryItem + "</asstActType" + (i + 1) + ">";
            }
            // The auxiliary kind decides which name and code columns of row j fill the {0}
            // placeholder; for example, the bank kind reads BankName and BankCode. Name values
            // pass through SecurityElement.Escape and code values are inserted as they are. If
            // AuxiliaryItem matches none of the kinds, a name or number element comes back with
            // the literal {0} still inside.
            if (AuxiliaryItem == "项目")
            {
                if (Type == "asstActName")
                {
                    Item = string.Format(Item, System.Security.SecurityElement.Escape(COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[j]["NC_DepartmentName"])));
                }
                else if (Type == "asstActNumber")
                {
                    Item = string.Format(Item, COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[j]["NC_DepartmentCode"]));
                }
            }
            if (AuxiliaryItem == "房号")
            {
                if (Type == "asstActName")
                {
                    Item = string.Format(Item, System.Security.SecurityElement.Escape(COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[j]["SFLCName"])));
                }
                else if (Type == "asstActNumber")
                {
                    Item = string.Format(Item, COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[j]["SFLCCode"]));
                }
            }
            if (AuxiliaryItem == "分类")
            {
                if (Type == "asstActName")
                {
                    Item = string.Format(Item, System.Security.SecurityElement.Escape(COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[j]["XJLLName"])));
                }
                else if (Type == "asstActNumber")
                {
                    Item = string.Format(Item, COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[j]["XJLLCode"]));
                }
            }
            if (AuxiliaryItem == "银行")
            {
                if (Type == "asstActName")
                {
                    Item = string.Format(Item, System.Security.SecurityElement.Escape(COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[j]["BankName"])));
                }
                else if (Type == "asstActNumber")
                {
                    Item = string.Format(Item, COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[j]["BankCode"]));
                }
            }
            if (AuxiliaryItem == "银行账户")
            {
                if (Type == "asstActName")
                {
                    Item = string.Format(Item, COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[j]["BankAccount"]));//账号
                }
                else if (Type == "asstActNumber")
                {
                    Item = string.Format(Item, COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[j]["BankAccountCode"]));//账号
                }
            }
            if (AuxiliaryItem == "客户")
            {
                if (Type == "asstActName")
                {
                    Item = string.Format(Item, System.Security.SecurityElement.Escape(COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[j]["NC_CustomerName"])));
                }
                else if (Type == "asstActNumber")
                {
                    Item = string.Format(Item, COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[j]["NC_CustomerCode"]));
                }
            }
            return Item;
        }
        #endregion

        /// <summary>
        /// 插入系统日志
        /// </summary>
        /// <param name="message"></param>
        private void InsertSystemLog(string message)
        {
            // Each call creates a new operation-log object and adds the single message to it.
            COSystemLib.Ado.SystemOperationLog sysOperationLog = new COSystemLib.Ado.SystemOperationLog();
            sysOperationLog.add(message);
        }

        #region 账页
        /// <summary>
        /// Builds one voucher from all rows of dt and posts it as JSON. Returns "1" on success or
        /// "-1" on any exception, and in both cases writes a send-history record for VoucherBatchID
        /// before returning.
        /// </summary>
        public string SendVoucherST(DataTable dt, string VoucherBatchID)
        {
            string state = string.Empty;
            string Content = string.Empty;
            try
            {
                // BMHS holds a configured marker; a row whose AuxiliaryItem contains it gets
                // department auxiliary information below.
                string BMHS = COSystemLib.Base.PublicFuction.CNullToStr(new COSystemLib.Ado.SystemParamValue().getParamValue("30352007030", "1"));
                VoucherForSTModel model = new VoucherForSTModel();
                dotModel modelH = new dotModel();//凭证主表
                DocTypeModel modelHType = new DocTypeModel();//凭证类别主表
                modelH.ExternalCode = "";
                modelHType.Code = "记";
                modelHType.Name = "记帐凭证";
                modelH.DocType = modelHType;
                modelH.Code = VoucherBatchID;
                // AttachedVoucherNum is the row count as text, and the voucher date comes from the
                // first row, so dt needs at least one row. An empty table throws here, and the
                // catch turns that into state "-1".
                modelH.AttachedVoucherNum = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows.Count);
                modelH.VoucherDate = COSystemLib.Base.PublicFuction.CNullToDate(dt.Rows[0]["VoucherDate"]).ToString("yyyy-MM-dd");
                modelH.Memo = "无";
                List<EntrysModel> EntrysModels = new List<EntrysModel>();
                CodeModel CodeM = new CodeModel();
                // Each row becomes one entry. Balance is the debit amount when DebitCode is set
                // and the credit amount when CreditCode is set. Account is taken from the code
                // checked last, so a row with both codes ends up with the credit account.
                foreach (DataRow dr in dt.Rows)
                {
                    EntrysModel Entrys = new EntrysModel();
                    Entrys.Summary = COSystemLib.Base.PublicFuction.CNullToStr(dr["Remark"]);
                    if (!string.IsNullOrEmpty(COSystemLib.Base.PublicFuction.CNullToStr(dr["DebitCode"])))
                    {
                        CodeM = new CodeModel();
                        CodeM.Code = COSystemLib.Base.PublicFuction.CNullToStr(dr["DebitCode"]);
                        Entrys.Account = CodeM;
                        Entrys.OrigAmountDr = "";
                        Entrys.AmountDr = COSystemLib.Base.PublicFuction.CNullToStr(dr["Balance"]);
                    }
                    if (!string.IsNullOrEmpty(COSystemLib.Base.PublicFuction.CNullToStr(dr["CreditCode"])))
                    {
                        CodeM = new CodeModel();
                        CodeM.Code = COSystemLib.Base.PublicFuction.CNullToStr(dr["CreditCode"]);
                        Entrys.Account = CodeM;
                        Entrys.OrigAmountCr = "";
                        Entrys.AmountCr = COSystemLib.Base.PublicFuction.CNullToStr(dr["Balance"]);
                    }
                    // Every entry gets a fixed exchange rate of "1" and currency code RMB,
                    // whatever the row holds.
                    Entrys.ExchangeRate = "1";
                    Entrys.Quantity = "";
                    CodeM = new CodeModel();
                    CodeM.Code = "RMB";
                    Entrys.Currency = CodeM;
                    string AuxiliaryItem = COSystemLib.Base.PublicFuction.CNullToStr(dr["AuxiliaryItem"]);
                    if (!string.IsNullOrEmpty(AuxiliaryItem))
                    {
                        //辅助账
                        List<AuxInfosModel> AuxInfos = new List<AuxInfosModel>();
                        AuxInfosModel AuxInfosM = new AuxInfosModel();
                        // Contains is a substring test, so the marker can appear anywhere in the
                        // AuxiliaryItem text. When it is absent, an AuxInfosModel without a
                        // department is still added, as long as AuxiliaryItem is non-empty.
                        if (AuxiliaryItem.Contains(BMHS))
                        {
                            //部门
                            CodeM = new CodeModel();
                            CodeM.Code = COSystemLib.Base.PublicFuction.CNullToStr(dr["NC_DepartmentCode"]);
                            AuxInfosM.AuxAccDepartment = CodeM;
                        }
                        AuxInfos.Add(AuxInfosM);
                        Entrys.AuxInfos = AuxInfos;
                    }
                    EntrysModels.Add(Entrys);
                }
                modelH.Entrys = EntrysModels;
                model.dto = modelH;
                // The serialized JSON loses all carriage returns, tabs, newlines and spaces before
                // logging and URL-encoding, so spaces inside text values such as Summary are
                // removed too. The result is sent as the form field _args.
                string _args = COSystemLib.Tools.Json.JsonHelper.ModelToJson(model);
                _args = _args.Replace("\r", "");
                _args = _args.Replace("\t", "");
                _args = _args.Replace("\n", "");
                _args = _args.Replace(" ", "");
                COSystemLib.Service.DoPostHttps.AddLog(_args);
                _args = "_args=" + System.Web.HttpUtility.UrlEncode(_args);
                //获取账页地址参数
                string IP = COSystemLib.Base.PublicFuction.CNullToStr(new COSystemLib.Ado.SystemParamValue().GetParamValue(10000000, 160));
                //登录用户
                LoginTplus(IP);
                //Host
                string Host = IP.Replace("http:", "").Replace("/", "");
                IP = IP + "TPlus/api/v1/doc/Create";
                string Authorization = GetSTAuthorization(IP);
                System.Net.WebHeaderCollection myHeaders = new System.Net.WebHeaderCollection();
                myHeaders.Add("Authorization", Authorization);
                string _result = COSystemLib.Service.DoPostHttps.DoHttpPost(_args, IP, myHeaders, "POST", "", "application/x-www-form-urlencoded;charset=utf-8", Host);
                // Every "null" substring is removed from the reply, so an empty reply or a bare
                // null counts as success. Any other remaining text is parsed as a ReturnModel and
                // rethrown as code:message with square brackets stripped.
                _result = _result.Replace("null", "");
                if (string.IsNullOrEmpty(_result))
                {
                    state = "1";
                    Content = "发送成功";
                }
                else
                {
                    ReturnModel r=  Newtonsoft.Json.JsonConvert.DeserializeObject<ReturnModel>(_result);
                    throw new Exception(r.code+":"+r.message.Replace("[","").Replace("]", ""));
                }

            }
            catch (Exception Ex)
            {
                // Any exception, including failures from serialization, the network calls or reply
                // parsing, ends up here, and its message becomes the history content.
                state = "-1";
                Content = Ex.Message;
            }
            // History is written on both paths with the batch ID, state and content, while the
            // other three arguments are fixed at 0, 1 and 0.
            AddVoucherSendHistory(VoucherBatchID, 0, state, Content, 1, 0);
            return state;
        }
        #endregion
    }
}
