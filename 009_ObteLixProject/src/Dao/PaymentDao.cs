/*
 * Saves, lists, reads, updates and soft-deletes payment applications in Project_ProjectPayment,
 * with their line items in Project_ProjectPayment_Detail. Save takes one delimited string and
 * splits it into header values and detail rows. It then sends the header write, the removal of old
 * lines and the insertion of new lines as one SQL batch inside a single transaction. Save and
 * DeletePayment read the current user from the web session, so those two need a live HttpContext.
 * BusinessState ties the methods together: Save starts a new header at 0, UpdatePaymenState and
 * CheckPayment change it, and GetSummaryInfo counts only lines whose header is at 2 and not
 * deleted.
 */
using System;
using System.Data;
using System.Text;
using COSystemLib;
using COSystemLib.Base;
using System.Collections;

namespace ObteLix.Project.Dao
{
    /// <summary>
    /// Holds no fields; each method builds and runs its own statement.
    /// </summary>
    public class PaymentDao
    {/// <summary>
        /// 付款申请表保存
        /// </summary>
        /// <param name="paras"></param>
        /// <returns></returns>
        public ReturnCode Save(string paras)
        {
            ReturnCode rt = new ReturnCode();

            // Splits the input into key/value pairs on '§' and '=', and the header values are then
            // read by key. HDetail carries all detail rows, separated by 'π', with the fields of
            // each row separated by 'φ'.
            Hashtable hParas = ObteLix.Project.Model.Project.StringToHashTable(paras, '§', '=', true);

            // Without HDetail nothing is built and -100 is returned, so nothing is written.
            if (hParas["HDetail"] == null)
            {
                rt.Code = -100;
                rt.Summary = "参数错误";
                return rt;
            }
            string sHDetail = hParas["HDetail"].ToString();

            //付款申请附表
            string[] arrDetail = sHDetail.Split('π');
            if (arrDetail.Length < 1)
            {
                rt.Code = -100;
                rt.Summary = "参数错误";
                return rt;
            }

            // The user stamped on the rows comes from the session, not from paras. HID must be
            // present because ToString is called on it. A value that converts to 0 inserts a new
            // application, and any other value updates the application with that ID.
            long userid = PublicFuction.CNullToInt64(System.Web.HttpContext.Current.Session["UserID"]);
            long iID = PublicFuction.CNullToInt64(hParas["HID"].ToString());

            StringBuilder strSql = new StringBuilder();
            // The application number is this prefix plus today's date; the insert branch below
            // appends a three-digit sequence to it.
            string sApplyNum = "LZFK" + DateTime.Now.ToString("yyyyMMdd");
            // With xact_abort on, a runtime error in any statement rolls back the whole
            // transaction. The header and its detail rows are therefore saved together or not at
            // all.
            strSql.Append("set xact_abort on \r\n");
            strSql.Append("begin tran \r\n");

            if (iID == 0)
            {
                strSql.Append("declare @n int = 0 \r\n");
                strSql.Append("declare @PayID bigint = 0 \r\n");
                // Counts today's numbers under an update lock held to the end of the transaction.
                // Two saves on the same day take the lock in turn instead of reading the same
                // count. Example: with three numbers already issued today, @n is 4.
                strSql.AppendFormat("select @n = count(1) + 1 from Project_ProjectPayment with (updlock, holdlock) where ApplyNumber like '{0}%' \r\n", sApplyNum);
                // right('000' + n, 3) pads the count to three digits: 4 becomes '0004', then
                // '004', so the number ends in 004.
                strSql.AppendFormat("declare @number varchar(100) = '{0}' + right('000' + cast(@n as varchar(8)), 3) \r\n", sApplyNum);
                strSql.Append("insert into Project_ProjectPayment(ProjectID,PaymentName,CompanyID,ApplyNumber,ApplyDate,ApplyUserID,ApplyMoney, \r\n");
                strSql.Append("ReceiveTotal,UsedTotal,DebtTotal,ReceiptMoney,BusinessState,IsNeedFlow,Remark,CreateUserID,UpdateUserID) values( \r\n");
                strSql.Append("@ProjectID,@PaymentName,@CompanyID,@number,@ApplyDate,@ApplyUserID,@ApplyMoney,@ReceiveTotal, \r\n");
                // A new application starts at BusinessState 0. IsNeedFlow is taken from
                // HIsNeedFlow as an integer, and the session user fills both CreateUserID and
                // UpdateUserID.
                strSql.AppendFormat("@UsedTotal,@DebtTotal,@ReceiptMoney,0,{0},@Remark,@UserID,@UserID) \r\n", PublicFuction.CNullToInt(hParas["HIsNeedFlow"]));
                // @PayID keeps the new header's identity so every detail insert later in the same
                // batch can reference it.
                strSql.Append("select @PayID = @@IDENTITY \r\n");
            }
            else
            {
                strSql.Append("update Project_ProjectPayment set \r\n");
                strSql.Append("ProjectID = @ProjectID, \r\n");
                strSql.Append("PaymentName = @PaymentName, \r\n");
                strSql.Append("CompanyID = @CompanyID, \r\n");
                strSql.Append("ApplyDate = @ApplyDate, \r\n");
                strSql.Append("ApplyUserID = @ApplyUserID, \r\n");
                strSql.Append("ApplyMoney = @ApplyMoney, \r\n");
                strSql.Append("ReceiveTotal = @ReceiveTotal, \r\n");
                strSql.Append("UsedTotal = @UsedTotal, \r\n");
                strSql.Append("DebtTotal = @DebtTotal, \r\n");
                strSql.Append("ReceiptMoney = @ReceiptMoney, \r\n");
                strSql.Append("Remark = @Remark, \r\n");
                strSql.Append("UpdateUserID = @UserID, \r\n");
                strSql.Append("UpdateDate = getdate() \r\n");
                strSql.AppendFormat("where ID = {0} \r\n", iID);
                // On update, all stored detail rows are deleted and the posted ones are inserted
                // below. The posted list replaces the stored list rather than merging with it, and
                // posting no rows leaves the header with no lines.
                strSql.AppendFormat("delete from Project_ProjectPayment_Detail where PaymentID = {0} \r\n", iID);
            }

            ParameterList para = new ParameterList();

            for (int i = 0; i < arrDetail.Length; i++)
            {
                // Empty entries, such as the one left by a trailing 'π', are skipped.
                if (string.IsNullOrEmpty(arrDetail[i]))
                {
                    continue;
                }
                string[] iDetail = arrDetail[i].Split('φ');
                // Each row must split into exactly 19 fields. Any other count returns -100 before
                // Execute runs, so no part of the batch reaches the database.
                if (iDetail.Length != 19)
                {
                    rt.Code = -100;
                    rt.Summary = "参数错误";
                    return rt;
                }
                strSql.Append("insert into Project_ProjectPayment_Detail(ActualPayDate,UseType,Payee,InvoiceCompany,PayeeBank,PayeeAccount, \r\n");
                strSql.Append("PayType,PayableTotal,PayedTotal,InvoiceTotal,DebtTotal,Invoice,ApplyAmount,ApproveAmount,Remark,PayeeID,PaymentID) values( \r\n");
                // Fields 1 to 7 are bound as parameters whose names carry the row index i, which
                // keeps names distinct across rows of the one batch. Fields 8 to 14 are converted
                // with CNullToDec and written into the text as numbers.
                strSql.AppendFormat("@ActualPayDate{0},@UseType{0},@Payee{0},@InvoiceCompany{0},@PayeeBank{0},@PayeeAccount{0},@PayType{0},{1},", i, PublicFuction.CNullToDec(iDetail[8]));
                strSql.AppendFormat("{0},{1},{2},", PublicFuction.CNullToDec(iDetail[9]), PublicFuction.CNullToDec(iDetail[10]), PublicFuction.CNullToDec(iDetail[11]));
                strSql.AppendFormat("{0},{1},{2},", PublicFuction.CNullToDec(iDetail[12]), PublicFuction.CNullToDec(iDetail[13]), PublicFuction.CNullToDec(iDetail[14]));
                // Field 15 is bound as the line remark, and field 16 becomes PayeeID through
                // CNullToInt. PaymentID is @PayID for a new header, or the existing ID written as
                // digits for an update.
                strSql.AppendFormat("@DetailRemark{0},{1},{2})", i, PublicFuction.CNullToInt(iDetail[16]), iID == 0 ? "@PayID" : iID.ToString());

                para.addParameter("@ActualPayDate" + i, SqlDbType.NVarChar, 4000, iDetail[1]);
                para.addParameter("@UseType" + i, SqlDbType.NVarChar, 4000, iDetail[2]);
                para.addParameter("@Payee" + i, SqlDbType.NVarChar, 4000, iDetail[3]);
                para.addParameter("@InvoiceCompany" + i, SqlDbType.NVarChar, 4000, iDetail[4]);
                para.addParameter("@PayeeBank" + i, SqlDbType.NVarChar, 4000, iDetail[5]);
                para.addParameter("@PayeeAccount" + i, SqlDbType.NVarChar, 4000, iDetail[6]);
                para.addParameter("@PayType" + i, SqlDbType.NVarChar, 4000, iDetail[7]);
                para.addParameter("@DetailRemark" + i, SqlDbType.NVarChar, 4000, iDetail[15]);
            }

            strSql.Append("commit tran \r\n");

            // ProjectID, PaymentName, CompanyID, ApplyDate, ApplyUserID and Remark must be present
            // in paras, because ToString is called on them. The money fields go through
            // CNullToDec.
            para.addParameter("@ProjectID", SqlDbType.BigInt, 8, hParas["ProjectID"].ToString());
            para.addParameter("@PaymentName", SqlDbType.NVarChar, 200, hParas["PaymentName"].ToString());
            para.addParameter("@CompanyID", SqlDbType.VarChar, 16, hParas["CompanyID"].ToString());
            para.addParameter("@ApplyDate", SqlDbType.VarChar, 20, hParas["ApplyDate"].ToString());
            para.addParameter("@ApplyUserID", SqlDbType.BigInt, 8, hParas["ApplyUserID"].ToString());
            para.addParameter("@ApplyMoney", SqlDbType.Decimal, 0, PublicFuction.CNullToDec(hParas["ApplyMoney"]));
            para.addParameter("@ReceiveTotal", SqlDbType.Decimal, 0, PublicFuction.CNullToDec(hParas["ReceiveTotal"]));
            para.addParameter("@UsedTotal", SqlDbType.Decimal, 0, PublicFuction.CNullToDec(hParas["UsedTotal"]));
            para.addParameter("@DebtTotal", SqlDbType.Decimal, 0, PublicFuction.CNullToDec(hParas["DebtTotal"]));
            para.addParameter("@ReceiptMoney", SqlDbType.Decimal, 0, PublicFuction.CNullToDec(hParas["ReceiptMoney"]));
            para.addParameter("@Remark", SqlDbType.NVarChar, 2000, hParas["Remark"].ToString());
            para.addParameter("@UserID", SqlDbType.BigInt, 8, userid);

            // The whole batch runs in one call, and its ReturnCode is what the caller receives.
            rt = DataSource.Execute(strSql.ToString(), para);

            return rt;
        }

        /// <summary>
        /// 付款申请表：查询（获取汇总信息）
        /// </summary>
        /// <param name="projectid"></param>
        /// <returns></returns>
        public DataTable GetSummaryInfo(long projectid)
        {
            StringBuilder sbSql = new StringBuilder();
            // Returns one row with two totals for the project. UsedTotal sums ApproveAmount over
            // detail rows whose header is at BusinessState 2 and not deleted. ReceiveTotal sums
            // ActualReceive over the project's receivables that are not deleted. SUM over no rows
            // gives NULL, so either cell can be DBNull.
            sbSql.Append("select (select sum(ApproveAmount) from Project_ProjectPayment_Detail d \r\n");
            sbSql.Append("left join Project_ProjectPayment p on d.PaymentID = p.ID \r\n");
            sbSql.Append("where p.BusinessState = 2 and p.isDelete = 0 and p.ProjectID = @ProjectID) as UsedTotal, \r\n");
            sbSql.Append("(select sum(ActualReceive) from Project_ProjectReceivables where ProjectID = @ProjectID and isDelete = 0) as ReceiveTotal \r\n");

            ParameterList par = new ParameterList();
            par.addParameter("@ProjectID", SqlDbType.BigInt, 8, projectid);

            DataTable dt = new DataTable();
            ReturnCode rt = DataSource.Query(sbSql.ToString(), par, dt);

            return dt;
        }

        /// <summary>
        /// 付款申请表：查询列表
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        public DataTable GetPaymentList(string condition)
        {
            // Parses the same '§' and '=' format as Save and hands paging, filters and the export
            // flag to the stored procedure Project_ProjectPayment_Search. ProjectName,
            // ApplyNumber, PaymentName, CompanyID, ApplyBeginDate and ApplyEndDate must be present
            // in condition, because ToString is called on them; the numeric values go through
            // CNullToInt.
            Hashtable hParas = ObteLix.Project.Model.Project.StringToHashTable(condition, '§', '=', true);

            ParameterList para = new ParameterList();
            para.addParameter("@PageSize", SqlDbType.Int, 4, PublicFuction.CNullToInt(hParas["PageSize"]));
            para.addParameter("@CurrentPage", SqlDbType.Int, 4, PublicFuction.CNullToInt(hParas["CurrentPage"]));
            para.addParameter("@ProjectName", SqlDbType.NVarChar, 200, hParas["ProjectName"].ToString());
            para.addParameter("@ApplyNumber", SqlDbType.VarChar, 100, hParas["ApplyNumber"].ToString());
            para.addParameter("@PaymentName", SqlDbType.NVarChar, 200, hParas["PaymentName"].ToString());
            para.addParameter("@CompanyID", SqlDbType.VarChar, 16, hParas["CompanyID"].ToString());
            para.addParameter("@BusinessState", SqlDbType.Int, 4, PublicFuction.CNullToInt(hParas["BusinessState"]));
            para.addParameter("@ApplyBeginDate", SqlDbType.VarChar, 20, hParas["ApplyBeginDate"].ToString());
            para.addParameter("@ApplyEndDate", SqlDbType.VarChar, 20, hParas["ApplyEndDate"].ToString());
            para.addParameter("@IsExport", SqlDbType.Int, 4, PublicFuction.CNullToInt(hParas["IsExport"]));

            DataTable dt = new DataTable();
            // The procedure decides the columns and the paging, and the filled table is returned
            // as it comes back.
            ReturnCode rt = DataSource.RunProc("Project_ProjectPayment_Search", para, dt);

            return dt;
        }

        /// <summary>
        /// 付款申请：删除
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public ReturnCode DeletePayment(long id)
        {
            StringBuilder strSql = new StringBuilder();
            // Soft delete: the row stays, marked isDelete = 1 with the session user and the time.
            // GetSummaryInfo's isDelete = 0 filter then leaves its lines out of UsedTotal. Detail
            // rows are not changed.
            strSql.Append("update Project_ProjectPayment set isDelete = 1, DeleteUserID = @UserID, DeleteDate = getdate() \r\n");
            strSql.Append("where ID = @ID \r\n");

            ParameterList para = new ParameterList();
            para.addParameter("@UserID", SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(System.Web.HttpContext.Current.Session["UserID"]));
            para.addParameter("@ID", SqlDbType.BigInt, 8, id);

            ReturnCode rt = DataSource.Execute(strSql.ToString(), para);
            return rt;
        }

        /// <summary>
        /// 付款申请表：查询一条记录
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public DataTable GetPaymentByID(long id)
        {
            StringBuilder strSql = new StringBuilder();
            // Returns the header row with display values: project name, department name matched on
            // CompanyID, contract money and applicant name. Left joins keep the header when a
            // lookup finds nothing, leaving NULL in that column. A project with several contract
            // rows yields one row per contract. An unknown id gives an empty table.
            strSql.Append("select a.*,p.ProjectName,d.DepartmentName,u.UserName,c.ContractMoney \r\n");
            strSql.Append("from Project_ProjectPayment a  \r\n");
            strSql.Append("left join Project_ProjectInfo p on a.ProjectID = p.ID \r\n");
            strSql.Append("left join System_Department d on a.CompanyID = d.DepartmentID \r\n");
            strSql.Append("left join Project_ContractInfo c on a.ProjectID = c.ProjectID \r\n");
            strSql.Append("left join System_Users u on a.ApplyUserID = u.UserID \r\n");
            // id is a long, so the formatted text is always a plain number.
            strSql.AppendFormat("where a.ID = {0} \r\n", id);

            DataTable dt = new DataTable();
            ReturnCode rt = DataSource.Query(strSql.ToString(), null, dt);

            return dt;
        }

        /// <summary>
        /// 付款申请表附表：查询列表
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public DataTable GetDetailByPaymentID(long id)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select a.*,s1.ParamValueName as UseTypeName,s2.ParamValueName as PayTypeName \r\n");
            strSql.Append("from Project_ProjectPayment_Detail a \r\n");
            // Turns the UseType and PayType codes into display names. Each join also filters on
            // its own ParamTypeID, so a code that exists under both types maps to the right name.
            strSql.Append("left join System_ParamValue s1 on a.UseType = s1.ParamValue and s1.ParamTypeID = 201065 \r\n");
            strSql.Append("left join System_ParamValue s2 on a.PayType = s2.ParamValue and s2.ParamTypeID = 201070 \r\n");
            strSql.AppendFormat("where a.PaymentID={0} \r\n", id);

            DataTable dt = new DataTable();
            ReturnCode rt = DataSource.Query(strSql.ToString(), null, dt);

            return dt;
        }


        /// <summary>
        /// 付款申请表：更新审核状态
        /// </summary>
        /// <param name="id"></param>
        /// <param name="state"></param>
        /// <returns></returns>
        public ReturnCode UpdatePaymenState(long id, int state)
        {
            // Writes the given state onto one header without looking at its current state. Both
            // values are numeric, so they are formatted straight into the statement.
            ReturnCode rt = DataSource.Execute(string.Format("update Project_ProjectPayment set BusinessState = {0} where ID = {1}", state, id), null);

            return rt;
        }

        /// <summary>
        /// 付款申请表：审批后保存规则，取标主表申批总额，通过明细表
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public ReturnCode CheckPayment(long id)
        {
            StringBuilder strSql = new StringBuilder();

            // Sets BusinessState to 2, the state GetSummaryInfo counts, and in the same statement
            // sets ApproveMoney to the sum of the lines' ApproveAmount. Example: lines at 300 and
            // 200 give 500. With no lines, or only NULL amounts, ISNULL makes ApproveMoney 0.
            strSql.Append("update Project_ProjectPayment set BusinessState = 2, ");
            strSql.AppendFormat("ApproveMoney = ISNULL((select SUM(ApproveAmount) from Project_ProjectPayment_Detail where PaymentID = {0}), 0) ", id);
            strSql.AppendFormat("where ID = {0}", id);
            

            ReturnCode rt = DataSource.Execute(strSql.ToString(), null);

            return rt;
        }

    }
}
