/*
 * Moves voucher batches of several kinds through deletion, approval, unapproval and generation,
 * and looks up a company code or name through a stored procedure. Each status method puts its
 * parameters in one ParameterList and builds a multi-statement SQL text in a StringBuilder, chosen
 * by the type argument. It sends that text once through DataSource.Execute and returns the
 * ReturnCode it gets back. For several kinds, approval first runs a detail check and returns code
 * -100 without running any SQL when that check reports 1. The static lookups run
 * Wygl_Charge_GetCompanyCode and read one column of its first row, giving an empty string when no
 * row comes back.
 */
using System.Data;
using System.ServiceModel;
using System.Text;
using COSystemLib.Base;
using COSystemLib.Interface;
using WyglClass.Interface;
using COSystemLib;
using COSystemLib.Ado;


namespace WyglClass.Charge
{
    /// <summary>
    /// 功能：EAS凭证生成
    /// </summary>
    public partial class ExportUFIDAForWygl
    {
        #region 删除凭证_缴款

        /// <summary>
        /// 删除凭证_缴款
        /// </summary>
        /// <param name="voucherID">凭证自编码</param>
        /// <returns>返回操作结果</returns>
        public ReturnCode DelVoucher_JK(long voucherID)
        {
            // The one @VoucherID parameter serves both statements below, so the whole deletion is
            // keyed by a single value.
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@VoucherID", SqlDbType.BigInt, 0, voucherID);

            StringBuilder sqlstr = new StringBuilder();
            // Detail rows are matched on their VoucherID column and the header on its ID, both
            // against the same value; the details are removed before their header in the same
            // text.
            sqlstr.AppendLine("DELETE FROM Wygl_Charge_VoucherBudgetDetail WHERE VoucherID = @VoucherID");
            sqlstr.AppendLine("DELETE FROM Wygl_Charge_VoucherBudget WHERE ID = @VoucherID");
            // Both DELETE lines travel as one command text, so one Execute call and one ReturnCode
            // cover the pair.
            return DataSource.Execute(sqlstr.ToString(), parameterList);
        }

        #endregion

        #region 缴款凭证_合笺

        /// <summary>
        /// 缴款凭证_合笺
        /// </summary>
        /// <param name="voucherID">凭证自编码</param>
        /// <param name="type">0—删除 1—审核 2—反审核 3—生成凭证</param>        
        /// <returns>返回操作结果</returns>
        public ReturnCode CheckVoucher_HX(long voucherID, int type)
        {
            // @VoucherID is added before branching because every branch's SQL filters on it; user
            // parameters are added later, only in the branches that write user fields.
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@VoucherID", SqlDbType.BigInt, 0, voucherID);

            StringBuilder sqlstr = new StringBuilder();
            // Type 0 deletes the header and its detail rows, then detaches source records; a type
            // of 3, or any value other than 0, 1 or 2 such as 5 or -1, falls through to the
            // generation branch at the end.
            if (type == 0)
            {
                sqlstr.AppendLine("DELETE FROM Wygl_Charge_VoucherBatch_HX WHERE ID = @VoucherID");
                sqlstr.AppendLine("DELETE FROM Wygl_Charge_VoucherDetail_HX WHERE VoucherID = @VoucherID");

                // Payment, prepayment-detail and deposit-detail rows that pointed to this batch
                // get VoucherBatchID set back to 0, so none of them still references the deleted
                // batch.
                sqlstr.AppendLine("UPDATE dbo.Wygl_Charge_ChargePayment SET VoucherBatchID=0 WHERE VoucherBatchID=@VoucherID");
                sqlstr.AppendLine("UPDATE dbo.Wygl_Charge_PrePaymentDetail SET VoucherBatchID=0 WHERE VoucherBatchID=@VoucherID");
                sqlstr.AppendLine("UPDATE dbo.Wygl_Charge_ChargeDepositDetail SET VoucherBatchID=0 WHERE VoucherBatchID=@VoucherID");
            }
            else if (type == 1)
            {
                // Because && evaluates left to right, CheckVoucherDetailCostCode runs for every
                // company, but its result blocks approval only when the current company ID is 129;
                // for example, a check result of 1 under company 130 still lets the approval
                // update run. A block returns Code -100 with the message below and executes
                // nothing.
                if (this.CheckVoucherDetailCostCode(voucherID) == 1&&SystemCompany.Company.CompanyID==129)
                {
                    ReturnCode returnValue = new ReturnCode();
                    returnValue.Code = -100;
                    returnValue.Summary = "凭证明细中成本中心、预算科目有空行或选择了（停用）标记的收费项目！";
                    return returnValue;
                }

                // The user ID is sent as BigInt and the name as VarChar with size 100; both come
                // from SystemUsers at the moment of the call.
                parameterList.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
                parameterList.addParameter("@UserName", SqlDbType.VarChar, 100, SystemUsers.UserName);

                // @RecordCode is filled inside the same batch from System_Users; if no user row
                // matches, the variable keeps the NULL it was declared with and CheckUserCode is
                // written as NULL.
                sqlstr.AppendLine("DECLARE @RecordCode VARCHAR(200)");
                // The NOLOCK hint reads System_Users without waiting on shared locks held by other
                // sessions.
                sqlstr.AppendLine("SELECT @RecordCode=RecordCode FROM System_Users WITH(NOLOCK) WHERE UserID=@UserID");

                // Approval sets IsCheck to 1 and stamps the approver's ID, code, name and the
                // server's current time from GETDATE.
                sqlstr.AppendLine("UPDATE Wygl_Charge_VoucherBatch_HX SET IsCheck=1,CheckUserID=@UserID,CheckUserCode=@RecordCode,CheckUserName=@UserName,CheckDate=GETDATE() WHERE ID = @VoucherID");
            }
            else if (type == 2)
            {
                // Unapproval needs the user ID and name but not the record code, so no lookup is
                // declared in this branch.
                parameterList.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
                parameterList.addParameter("@UserName", SqlDbType.VarChar, 100, SystemUsers.UserName);

                // Unapproval sets IsCheck to 0 and clears CheckUserCode, yet overwrites
                // CheckUserID, CheckUserName and CheckDate with the current user and time. It also
                // nulls all four Voucher* fields; IsExport and IsEasVoucher are not part of this
                // update.
                sqlstr.AppendLine("UPDATE Wygl_Charge_VoucherBatch_HX SET IsCheck=0,CheckUserID=@UserID,CheckUserCode=null,CheckUserName=@UserName,CheckDate=GETDATE(),VoucherUserID=null,VoucherUserCode=null,VoucherUserName=null,VoucherDate=null WHERE ID = @VoucherID");
            }
            else
            {
                // The generation branch repeats the record-code lookup because VoucherUserCode is
                // filled from it in the same way CheckUserCode is on approval.
                parameterList.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
                parameterList.addParameter("@UserName", SqlDbType.VarChar, 100, SystemUsers.UserName);

                sqlstr.AppendLine("DECLARE @RecordCode VARCHAR(200)");
                sqlstr.AppendLine("SELECT @RecordCode=RecordCode FROM System_Users WITH(NOLOCK) WHERE UserID=@UserID");

                // Generation sets IsExport and IsEasVoucher to 1 and stamps the generating user
                // and time in the Voucher* fields; approval state is left as it is.
                sqlstr.AppendLine("UPDATE Wygl_Charge_VoucherBatch_HX SET IsExport=1,IsEasVoucher=1,VoucherUserID=@UserID,VoucherUserCode=@RecordCode,VoucherUserName=@UserName,VoucherDate=GETDATE() WHERE ID = @VoucherID");
            }
            // Whichever branch ran, its statements go out as one text in one Execute call.
            return DataSource.Execute(sqlstr.ToString(), parameterList);
        }
        #endregion

        #region 收益凭证_合笺

        /// <summary>
        /// 收益凭证_合笺
        /// </summary>
        /// <param name="voucherID">凭证自编码</param>
        /// <param name="type">0—删除 1—审核 2—反审核 3—生成凭证</param>        
        /// <returns>返回操作结果</returns>
        public ReturnCode CheckVoucherRecognized_HX(long voucherID, int type)
        {
            // Same type scheme as CheckVoucher_HX, applied to the recognized-voucher header and
            // detail tables; approval here has no detail check, so any ID goes straight to the
            // update.
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@VoucherID", SqlDbType.BigInt, 0, voucherID);

            StringBuilder sqlstr = new StringBuilder();
            if (type == 0)
            {
                // The header is removed by ID and its detail rows by VoucherID, both matched
                // against the same value.
                sqlstr.AppendLine("DELETE FROM Wygl_Charge_VoucherRecognized_HX WHERE ID = @VoucherID");
                sqlstr.AppendLine("DELETE FROM Wygl_Charge_VoucherRecognizedDetail_HX WHERE VoucherID = @VoucherID");

                // Instead of payment tables, deletion detaches rows of
                // Wygl_Charge_VoucherDetail_HX whose RecognizedID points at this voucher, setting
                // it back to 0.
                sqlstr.AppendLine("UPDATE dbo.Wygl_Charge_VoucherDetail_HX SET RecognizedID=0 WHERE RecognizedID=@VoucherID");
            }
            else if (type == 1)
            {
                // No pre-check runs in this approval branch, unlike the payment, fixed-asset, XZ
                // and deposit variants.
                parameterList.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
                parameterList.addParameter("@UserName", SqlDbType.VarChar, 100, SystemUsers.UserName);

                sqlstr.AppendLine("DECLARE @RecordCode VARCHAR(200)");
                sqlstr.AppendLine("SELECT @RecordCode=RecordCode FROM System_Users WITH(NOLOCK) WHERE UserID=@UserID");

                // Approval writes the same IsCheck and Check* fields as the other header tables,
                // with the code taken from the lookup above.
                sqlstr.AppendLine("UPDATE Wygl_Charge_VoucherRecognized_HX SET IsCheck=1,CheckUserID=@UserID,CheckUserCode=@RecordCode,CheckUserName=@UserName,CheckDate=GETDATE() WHERE ID = @VoucherID");
            }
            else if (type == 2)
            {
                parameterList.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
                parameterList.addParameter("@UserName", SqlDbType.VarChar, 100, SystemUsers.UserName);

                // As in the other variants, unapproval keeps the unapproving user in CheckUserID
                // and CheckUserName and clears the Voucher* generation fields.
                sqlstr.AppendLine("UPDATE Wygl_Charge_VoucherRecognized_HX SET IsCheck=0,CheckUserID=@UserID,CheckUserCode=null,CheckUserName=@UserName,CheckDate=GETDATE(),VoucherUserID=null,VoucherUserCode=null,VoucherUserName=null,VoucherDate=null WHERE ID = @VoucherID");
            }
            else
            {
                parameterList.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
                parameterList.addParameter("@UserName", SqlDbType.VarChar, 100, SystemUsers.UserName);

                sqlstr.AppendLine("DECLARE @RecordCode VARCHAR(200)");
                sqlstr.AppendLine("SELECT @RecordCode=RecordCode FROM System_Users WITH(NOLOCK) WHERE UserID=@UserID");

                // Generation flags IsExport and IsEasVoucher on the recognized header only.
                sqlstr.AppendLine("UPDATE Wygl_Charge_VoucherRecognized_HX SET IsExport=1,IsEasVoucher=1,VoucherUserID=@UserID,VoucherUserCode=@RecordCode,VoucherUserName=@UserName,VoucherDate=GETDATE() WHERE ID = @VoucherID");
            }
            return DataSource.Execute(sqlstr.ToString(), parameterList);
        }
        #endregion

        #region 收益凭证_固资_合笺

        /// <summary>
        /// 收益凭证_固资_合笺
        /// </summary>
        /// <param name="voucherID">凭证自编码</param>
        /// <param name="type">0—删除 1—审核 2—反审核 3—生成凭证</param>        
        /// <returns>返回操作结果</returns>
        public ReturnCode CheckVoucherRecognizedGZ_HX(long voucherID, int type)
        {
            // Mirrors CheckVoucherRecognized_HX for the GZ recognized tables, with the same four
            // branches and no approval pre-check.
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@VoucherID", SqlDbType.BigInt, 0, voucherID);

            StringBuilder sqlstr = new StringBuilder();
            if (type == 0)
            {
                sqlstr.AppendLine("DELETE FROM Wygl_Charge_VoucherRecognizedGZ_HX WHERE ID = @VoucherID");
                sqlstr.AppendLine("DELETE FROM Wygl_Charge_VoucherRecognizedGZDetail_HX WHERE VoucherID = @VoucherID");

                // Deleting a GZ recognized voucher resets RecognizedID to 0 on the
                // Wygl_Charge_VoucherDetailGZ_HX rows that referenced it.
                sqlstr.AppendLine("UPDATE dbo.Wygl_Charge_VoucherDetailGZ_HX SET RecognizedID=0 WHERE RecognizedID=@VoucherID");
            }
            else if (type == 1)
            {
                parameterList.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
                parameterList.addParameter("@UserName", SqlDbType.VarChar, 100, SystemUsers.UserName);

                sqlstr.AppendLine("DECLARE @RecordCode VARCHAR(200)");
                sqlstr.AppendLine("SELECT @RecordCode=RecordCode FROM System_Users WITH(NOLOCK) WHERE UserID=@UserID");

                // Approval stamps the GZ recognized header with the approver fields and the
                // current server time.
                sqlstr.AppendLine("UPDATE Wygl_Charge_VoucherRecognizedGZ_HX SET IsCheck=1,CheckUserID=@UserID,CheckUserCode=@RecordCode,CheckUserName=@UserName,CheckDate=GETDATE() WHERE ID = @VoucherID");
            }
            else if (type == 2)
            {
                parameterList.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
                parameterList.addParameter("@UserName", SqlDbType.VarChar, 100, SystemUsers.UserName);

                sqlstr.AppendLine("UPDATE Wygl_Charge_VoucherRecognizedGZ_HX SET IsCheck=0,CheckUserID=@UserID,CheckUserCode=null,CheckUserName=@UserName,CheckDate=GETDATE(),VoucherUserID=null,VoucherUserCode=null,VoucherUserName=null,VoucherDate=null WHERE ID = @VoucherID");
            }
            else
            {
                parameterList.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
                parameterList.addParameter("@UserName", SqlDbType.VarChar, 100, SystemUsers.UserName);

                sqlstr.AppendLine("DECLARE @RecordCode VARCHAR(200)");
                sqlstr.AppendLine("SELECT @RecordCode=RecordCode FROM System_Users WITH(NOLOCK) WHERE UserID=@UserID");

                // Any type outside 0 to 2 marks the GZ recognized header as generated.
                sqlstr.AppendLine("UPDATE Wygl_Charge_VoucherRecognizedGZ_HX SET IsExport=1,IsEasVoucher=1,VoucherUserID=@UserID,VoucherUserCode=@RecordCode,VoucherUserName=@UserName,VoucherDate=GETDATE() WHERE ID = @VoucherID");
            }
            return DataSource.Execute(sqlstr.ToString(), parameterList);
        }
        #endregion

        #region 固定资产基金凭证

        /// <summary>
        /// 固定资产基金凭证
        /// </summary>
        /// <param name="voucherID">凭证自编码</param>
        /// <param name="type">0—删除 1—审核 2—反审核 3—生成凭证</param>        
        /// <returns>返回操作结果</returns>
        public ReturnCode CheckVoucherGZ_HX(long voucherID, int type)
        {
            // Handles the GZ batch header and detail tables; deletion detaches the same three
            // source tables as CheckVoucher_HX, all by VoucherBatchID.
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@VoucherID", SqlDbType.BigInt, 0, voucherID);

            StringBuilder sqlstr = new StringBuilder();
            if (type == 0)
            {
                sqlstr.AppendLine("DELETE FROM Wygl_Charge_VoucherBatchGZ_HX WHERE ID = @VoucherID");
                sqlstr.AppendLine("DELETE FROM Wygl_Charge_VoucherDetailGZ_HX WHERE VoucherID = @VoucherID");

                // Payment, prepayment-detail and deposit-detail rows referencing this ID are reset
                // to VoucherBatchID 0, matched only on the ID value and not on the batch kind.
                sqlstr.AppendLine("UPDATE dbo.Wygl_Charge_ChargePayment SET VoucherBatchID=0 WHERE VoucherBatchID=@VoucherID");
                sqlstr.AppendLine("UPDATE dbo.Wygl_Charge_PrePaymentDetail SET VoucherBatchID=0 WHERE VoucherBatchID=@VoucherID");
                sqlstr.AppendLine("UPDATE dbo.Wygl_Charge_ChargeDepositDetail SET VoucherBatchID=0 WHERE VoucherBatchID=@VoucherID");
            }
            else if (type == 1)
            {
                // Here the detail check is CheckVoucherDetailCostCodeGZ and it applies to every
                // company; a result of 1 returns Code -100 before any parameter for the user is
                // added or any SQL is built.
                if (this.CheckVoucherDetailCostCodeGZ(voucherID) == 1)
                {
                    ReturnCode returnValue = new ReturnCode();
                    returnValue.Code = -100;
                    returnValue.Summary = "凭证明细中成本中心、预算科目有空行或选择了（停用）标记的收费项目！";
                    return returnValue;
                }
                parameterList.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
                parameterList.addParameter("@UserName", SqlDbType.VarChar, 100, SystemUsers.UserName);

                sqlstr.AppendLine("DECLARE @RecordCode VARCHAR(200)");
                sqlstr.AppendLine("SELECT @RecordCode=RecordCode FROM System_Users WITH(NOLOCK) WHERE UserID=@UserID");

                // Approval updates Wygl_Charge_VoucherBatchGZ_HX with the approver's ID, looked-up
                // code, name and the current time.
                sqlstr.AppendLine("UPDATE Wygl_Charge_VoucherBatchGZ_HX SET IsCheck=1,CheckUserID=@UserID,CheckUserCode=@RecordCode,CheckUserName=@UserName,CheckDate=GETDATE() WHERE ID = @VoucherID");
            }
            else if (type == 2)
            {
                parameterList.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
                parameterList.addParameter("@UserName", SqlDbType.VarChar, 100, SystemUsers.UserName);

                // Unapproval resets IsCheck and the code but records the current user and time,
                // and clears the generation fields.
                sqlstr.AppendLine("UPDATE Wygl_Charge_VoucherBatchGZ_HX SET IsCheck=0,CheckUserID=@UserID,CheckUserCode=null,CheckUserName=@UserName,CheckDate=GETDATE(),VoucherUserID=null,VoucherUserCode=null,VoucherUserName=null,VoucherDate=null WHERE ID = @VoucherID");
            }
            else
            {
                parameterList.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
                parameterList.addParameter("@UserName", SqlDbType.VarChar, 100, SystemUsers.UserName);

                sqlstr.AppendLine("DECLARE @RecordCode VARCHAR(200)");
                sqlstr.AppendLine("SELECT @RecordCode=RecordCode FROM System_Users WITH(NOLOCK) WHERE UserID=@UserID");

                // Generation sets IsExport and IsEasVoucher to 1 on the GZ batch header.
                sqlstr.AppendLine("UPDATE Wygl_Charge_VoucherBatchGZ_HX SET IsExport=1,IsEasVoucher=1,VoucherUserID=@UserID,VoucherUserCode=@RecordCode,VoucherUserName=@UserName,VoucherDate=GETDATE() WHERE ID = @VoucherID");
            }
            return DataSource.Execute(sqlstr.ToString(), parameterList);
        }
        #endregion



        #region 流动基金收入凭证

        /// <summary>
        /// 流动基金收入凭证
        /// </summary>
        /// <param name="voucherID">凭证自编码</param>
        /// <param name="type">0—删除 1—审核 2—反审核 3—生成凭证</param>        
        /// <returns>返回操作结果</returns>
        public ReturnCode CheckVoucherXZ_HX(long voucherID, int type)
        {
            // Same four-way scheme for the XZ batch tables, with its own detail check and the same
            // three source tables released on deletion.
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@VoucherID", SqlDbType.BigInt, 0, voucherID);

            StringBuilder sqlstr = new StringBuilder();
            if (type == 0)
            {
                sqlstr.AppendLine("DELETE FROM Wygl_Charge_VoucherBatchXZ_HX WHERE ID = @VoucherID");
                sqlstr.AppendLine("DELETE FROM Wygl_Charge_VoucherDetailXZ_HX WHERE VoucherID = @VoucherID");

                // Source rows linked through VoucherBatchID are reset to 0 across payment,
                // prepayment-detail and deposit-detail tables.
                sqlstr.AppendLine("UPDATE dbo.Wygl_Charge_ChargePayment SET VoucherBatchID=0 WHERE VoucherBatchID=@VoucherID");
                sqlstr.AppendLine("UPDATE dbo.Wygl_Charge_PrePaymentDetail SET VoucherBatchID=0 WHERE VoucherBatchID=@VoucherID");
                sqlstr.AppendLine("UPDATE dbo.Wygl_Charge_ChargeDepositDetail SET VoucherBatchID=0 WHERE VoucherBatchID=@VoucherID");
            }
            else if (type == 1)
            {
                // CheckVoucherDetailCostCodeXZ gates approval for every company; only a return
                // value of exactly 1 blocks, so any other value lets approval proceed.
                if (this.CheckVoucherDetailCostCodeXZ(voucherID) == 1)
                {
                    ReturnCode returnValue = new ReturnCode();
                    returnValue.Code = -100;
                    returnValue.Summary = "凭证明细中成本中心、预算科目有空行或选择了（停用）标记的收费项目！";
                    return returnValue;
                }
                parameterList.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
                parameterList.addParameter("@UserName", SqlDbType.VarChar, 100, SystemUsers.UserName);

                sqlstr.AppendLine("DECLARE @RecordCode VARCHAR(200)");
                sqlstr.AppendLine("SELECT @RecordCode=RecordCode FROM System_Users WITH(NOLOCK) WHERE UserID=@UserID");

                // Approval stamps the XZ header after the lookup has filled @RecordCode.
                sqlstr.AppendLine("UPDATE Wygl_Charge_VoucherBatchXZ_HX SET IsCheck=1,CheckUserID=@UserID,CheckUserCode=@RecordCode,CheckUserName=@UserName,CheckDate=GETDATE() WHERE ID = @VoucherID");
            }
            else if (type == 2)
            {
                parameterList.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
                parameterList.addParameter("@UserName", SqlDbType.VarChar, 100, SystemUsers.UserName);

                // Unapproval on the XZ header follows the same field pattern as the other header
                // tables.
                sqlstr.AppendLine("UPDATE Wygl_Charge_VoucherBatchXZ_HX SET IsCheck=0,CheckUserID=@UserID,CheckUserCode=null,CheckUserName=@UserName,CheckDate=GETDATE(),VoucherUserID=null,VoucherUserCode=null,VoucherUserName=null,VoucherDate=null WHERE ID = @VoucherID");
            }
            else
            {
                parameterList.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
                parameterList.addParameter("@UserName", SqlDbType.VarChar, 100, SystemUsers.UserName);

                sqlstr.AppendLine("DECLARE @RecordCode VARCHAR(200)");
                sqlstr.AppendLine("SELECT @RecordCode=RecordCode FROM System_Users WITH(NOLOCK) WHERE UserID=@UserID");

                // Generation marks the XZ header exported and generated, with the current user and
                // time.
                sqlstr.AppendLine("UPDATE Wygl_Charge_VoucherBatchXZ_HX SET IsExport=1,IsEasVoucher=1,VoucherUserID=@UserID,VoucherUserCode=@RecordCode,VoucherUserName=@UserName,VoucherDate=GETDATE() WHERE ID = @VoucherID");
            }
            return DataSource.Execute(sqlstr.ToString(), parameterList);
        }
        #endregion


        #region 缴款凭证_其它_收到代收费款

        /// <summary>
        /// 缴款凭证_其它_收到代收费款
        /// </summary>
        /// <param name="voucherID">凭证自编码</param>
        /// <param name="type">0—删除 1—审核 2—反审核 3—生成凭证</param>        
        /// <returns>返回操作结果</returns>
        public ReturnCode CheckVoucherDeposit_HX(long voucherID, int type)
        {
            // Handles deposit voucher tables; unlike the other batch kinds, deletion releases only
            // deposit-detail rows.
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@VoucherID", SqlDbType.BigInt, 0, voucherID);

            StringBuilder sqlstr = new StringBuilder();
            if (type == 0)
            {
                sqlstr.AppendLine("DELETE FROM Wygl_Charge_VoucherBatchDeposit_HX WHERE ID = @VoucherID");
                sqlstr.AppendLine("DELETE FROM Wygl_Charge_VoucherDetailDeposit_HX WHERE VoucherID = @VoucherID");

                // Only Wygl_Charge_ChargeDepositDetail rows are reset to VoucherBatchID 0; payment
                // and prepayment rows are not touched by this deletion.
                sqlstr.AppendLine("UPDATE dbo.Wygl_Charge_ChargeDepositDetail SET VoucherBatchID=0 WHERE VoucherBatchID=@VoucherID");
            }
            else if (type == 1)
            {
                // CheckVoucherDetailCostCodeDeposit gates approval for every company, returning
                // Code -100 with the same message as the other checks when it reports 1.
                if (this.CheckVoucherDetailCostCodeDeposit(voucherID) == 1)
                {
                    ReturnCode returnValue = new ReturnCode();
                    returnValue.Code = -100;
                    returnValue.Summary = "凭证明细中成本中心、预算科目有空行或选择了（停用）标记的收费项目！";
                    return returnValue;
                }

                parameterList.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
                parameterList.addParameter("@UserName", SqlDbType.VarChar, 100, SystemUsers.UserName);

                sqlstr.AppendLine("DECLARE @RecordCode VARCHAR(200)");
                sqlstr.AppendLine("SELECT @RecordCode=RecordCode FROM System_Users WITH(NOLOCK) WHERE UserID=@UserID");

                // Approval writes the deposit header's Check* fields from the current user and the
                // looked-up code.
                sqlstr.AppendLine("UPDATE Wygl_Charge_VoucherBatchDeposit_HX SET IsCheck=1,CheckUserID=@UserID,CheckUserCode=@RecordCode,CheckUserName=@UserName,CheckDate=GETDATE() WHERE ID = @VoucherID");
            }
            else if (type == 2)
            {
                parameterList.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
                parameterList.addParameter("@UserName", SqlDbType.VarChar, 100, SystemUsers.UserName);

                // Unapproval clears approval and generation stamps on the deposit header while
                // recording who made the change.
                sqlstr.AppendLine("UPDATE Wygl_Charge_VoucherBatchDeposit_HX SET IsCheck=0,CheckUserID=@UserID,CheckUserCode=null,CheckUserName=@UserName,CheckDate=GETDATE(),VoucherUserID=null,VoucherUserCode=null,VoucherUserName=null,VoucherDate=null WHERE ID = @VoucherID");
            }
            else
            {
                parameterList.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
                parameterList.addParameter("@UserName", SqlDbType.VarChar, 100, SystemUsers.UserName);

                sqlstr.AppendLine("DECLARE @RecordCode VARCHAR(200)");
                sqlstr.AppendLine("SELECT @RecordCode=RecordCode FROM System_Users WITH(NOLOCK) WHERE UserID=@UserID");

                // Generation sets the export and generation flags on the deposit header.
                sqlstr.AppendLine("UPDATE Wygl_Charge_VoucherBatchDeposit_HX SET IsExport=1,IsEasVoucher=1,VoucherUserID=@UserID,VoucherUserCode=@RecordCode,VoucherUserName=@UserName,VoucherDate=GETDATE() WHERE ID = @VoucherID");
            }
            return DataSource.Execute(sqlstr.ToString(), parameterList);
        }
        #endregion


        /// <summary>
        /// Runs Wygl_Charge_GetCompanyCode with both IDs and returns column 0 of the first row,
        /// passed through PublicFuction.CNullToStr; with no rows it returns an empty string.
        /// </summary>
        public static string GetCompanyCode(long houseID, long departmentID)
        {
            string returnValue = string.Empty;

            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@HouseID", SqlDbType.BigInt, 0, houseID);
            parameterList.addParameter("@DepartmentID", SqlDbType.BigInt, 0, departmentID);

            DataTable dataTable = new DataTable();
            // The procedure fills dataTable; the ReturnCode it returns is kept in a local, and the
            // result is decided only by whether rows came back.
            ReturnCode returnValue_Proc = DataSource.RunProc("Wygl_Charge_GetCompanyCode", parameterList, dataTable);

            if (dataTable.Rows.Count > 0)
            {
                // Only the first row is read, so any further rows the procedure returns are
                // ignored.
                returnValue = PublicFuction.CNullToStr(dataTable.Rows[0][0]);
            }
            return returnValue;
        }
        /// <summary>
        /// 根据房屋ID获取在EAS中所对应的公司名称
        /// </summary>
        /// <param name="houseID">房屋ID</param>
        /// <returns>EAS中的公司名称</returns>
        public static string GetCompanyName(long houseID,long departmentID)
        {
            // Calls the same procedure with the same parameters as the two-argument GetCompanyCode
            // but reads column 1, so code and name come from the same row through two separate
            // procedure calls.
            string returnValue = string.Empty;

            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@HouseID", SqlDbType.BigInt, 0, houseID);
            parameterList.addParameter("@DepartmentID", SqlDbType.BigInt, 0, departmentID);

            DataTable dataTable = new DataTable();
            ReturnCode returnValue_Proc = DataSource.RunProc("Wygl_Charge_GetCompanyCode", parameterList, dataTable);

            if (dataTable.Rows.Count > 0)
            {
                // Column index 1 is read here, so the procedure's result must have at least two
                // columns whenever it returns a row.
                returnValue = PublicFuction.CNullToStr(dataTable.Rows[0][1]);
            }
            return returnValue;
        }

        /// <summary>
        /// Overload for callers with only a department: it runs the same procedure and reads column
        /// 0 of the first row.
        /// </summary>
        public static string GetCompanyCode(long departmentID)
        {
            string returnValue = string.Empty;

            ParameterList parameterList = new ParameterList();
            // HouseID is sent as 0, so the result depends on how the procedure treats a zero house
            // ID together with the department ID.
            parameterList.addParameter("@HouseID", SqlDbType.BigInt, 0, 0);
            parameterList.addParameter("@DepartmentID", SqlDbType.BigInt, 0, departmentID);

            DataTable dataTable = new DataTable();
            ReturnCode returnValue_Proc = DataSource.RunProc("Wygl_Charge_GetCompanyCode", parameterList, dataTable);

            if (dataTable.Rows.Count > 0)
            {
                // As in the other overload, an empty result set yields an empty string.
                returnValue = PublicFuction.CNullToStr(dataTable.Rows[0][0]);
            }
            return returnValue;
        }
        /// <summary>
        /// 推送程序入口
        /// </summary>
        public ResultData PostCWToInterface(int BatchType, string SessionID, long PrecinctID, string VoucherNo,
                                            decimal VoucherAmount, string VoucherBatchGuid, string CW_Code, string ChargeItemBusiness,
                                            string ClosingDay)
        {
            // Forwards every argument unchanged to the longer overload and adds 0 as the trailing
            // argument.
            return PostCWToInterface(BatchType, SessionID, PrecinctID, VoucherNo, VoucherAmount, VoucherBatchGuid,
                CW_Code, ChargeItemBusiness, ClosingDay,0);
        }
    }
}
