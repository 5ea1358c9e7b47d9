/*
 * Updates invoice image, title and issuing columns in Bill_BillUsed, and reverses charge and
 * prepayment records through the Charge_Calc_PaymentCorrect and Charge_Calc_PrePaymentCorrect
 * stored procedures. Many public methods are thin overloads that fill in defaults and delegate to
 * a fuller version. The fuller version binds the parameters, picks a connection and runs the SQL.
 * A DBID above 1 sends the work to a partition database, whose encrypted connection string comes
 * from SubConnStringRouteByDBID. Otherwise the default DataSource connection is used, and the
 * overloads that take a SqlConnection use the caller's connection. After a procedure runs, its
 * return code and the first cell of its first result row decide whether to throw, and the
 * PaymentCorrect versions then run follow-up actions for member points and for certain CompanyID
 * values.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web.Services;
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Ado;
using WyglClass.Charge;
using Obtelix.ElecInvoice;
namespace WyglClass.Charge {
    /// <summary>
    /// BillTax 的摘要说明
    /// </summary>
    public partial class BillTax {
        /// <summary>
        /// 更新JPG图片
        /// </summary>
        public void UpdateCodeJPG(string BillNum, string BillCode, string BillType, string BillJPG, string BillJPGUrl, string BillPDFUrl, string BillTitle, string NewBillTitle, string Fpqqlsh, string OrderNo, string TaxNo, string Identity) {
            // Passes DBID 0, so the update always runs on the default database and never on a
            // partition database.
            this.UpdateCodeJPG(BillNum, BillCode, BillType, BillJPG, BillJPGUrl, BillPDFUrl, BillTitle, NewBillTitle, Fpqqlsh, OrderNo, TaxNo, Identity, 0);
        }

        /// <summary>
        /// 更新JPG图片
        /// </summary>
        public void UpdateCodeJPG(string BillNum, string BillCode, string BillType, string BillJPG, string BillJPGUrl, string BillPDFUrl, string BillTitle, string NewBillTitle, string Fpqqlsh, string OrderNo, string TaxNo, string Identity, int DBID) {

            // Every value goes through CNullToStr before binding, so a caller may pass null for
            // any of the twelve strings without getting a null reference when the parameters are
            // built.
            ParameterList plist = new ParameterList();
            // BillNum, BillCode and BillType are only used as the row key in the WHERE clause. The
            // other nine values are written into the row.
            plist.addParameter("@BillNum", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(BillNum));
            plist.addParameter("@BillCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(BillCode));
            plist.addParameter("@BillType", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(BillType));

            plist.addParameter("@BillJPG", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(BillJPG));
            plist.addParameter("@BillJPGUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(BillJPGUrl));
            plist.addParameter("@BillPDFUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(BillPDFUrl));       
            plist.addParameter("@BillTitle", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(BillTitle));
            plist.addParameter("@NewBillTitle", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(NewBillTitle));
            plist.addParameter("@Fpqqlsh", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(Fpqqlsh));
            plist.addParameter("@OrderNo", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(OrderNo));
            plist.addParameter("@TaxNo", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(TaxNo));
            plist.addParameter("@Identity", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(Identity));

            // All nine SET columns are overwritten on every matched row, even when the caller
            // passes an empty value. If no row matches the three key columns, nothing changes, and
            // the result of Execute is not checked here.
            string sql = "update Bill_BillUsed set NewBillTitle=@NewBillTitle, BillTitle=@BillTitle, BillJPG=@BillJPG,BillJPGUrl="+
                "@BillJPGUrl,BillPDFUrl=@BillPDFUrl,Fpqqlsh=@Fpqqlsh,BillOrderNo=@OrderNo,BillTaxNo=@TaxNo,BillIdentity=@Identity where BillType = @BillType"+
                " and BillNum = @BillNum and BillCode = @BillCode";   
            // Partition routing: a DBID of 2 or more looks up a partition connection, while 0 or 1
            // uses the default connection. For example, DBID 3 goes to the partition database and
            // DBID 1 stays on the default.
            if (DBID > 1) {//分库SQL执行，需要得到相应的数据库链接
                // The lookup result is compared with an empty string. An empty result throws
                // before any SQL is sent, so a DBID with no route never falls back to the default
                // database.
                string SubConn = SubConnStringRouteByDBID(DBID);
                if (SubConn == "") throw new Exception("参数[分区数据库编号]未找到对应的分区数据库链接");
                // The routed string is stored encrypted and has to be decrypted before
                // SqlConnection can use it. A new connection object is created on each call.
                System.Data.SqlClient.SqlConnection SubCNN = new System.Data.SqlClient.SqlConnection(PublicFuction.Decrypt(SubConn));
                DataSource.Execute(SubCNN, sql, plist);
            } else {
                // The default-connection path. DataSource picks its own connection, so this call
                // takes no connection argument.
                DataSource.Execute(sql, plist);
            }
        }

        /// <summary>
        /// 更新JPG图片
        /// </summary>
        public void UpdateCodeJPG(string BillNum, string BillCode, string BillType, string BillJPG, string BillJPGUrl, string BillPDFUrl, string BillTitle, string NewBillTitle, string Fpqqlsh, string OrderNo, string TaxNo, string Identity, SqlConnection cnn) {

            // Binds the same parameters as the DBID version but skips routing entirely. Whichever
            // database the caller's connection points at receives the update.
            ParameterList plist = new ParameterList();
            plist.addParameter("@BillNum", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(BillNum));
            plist.addParameter("@BillCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(BillCode));
            plist.addParameter("@BillType", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(BillType));

            plist.addParameter("@BillJPG", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(BillJPG));
            plist.addParameter("@BillJPGUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(BillJPGUrl));
            plist.addParameter("@BillPDFUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(BillPDFUrl));
            plist.addParameter("@BillTitle", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(BillTitle));
            plist.addParameter("@NewBillTitle", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(NewBillTitle));
            plist.addParameter("@Fpqqlsh", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(Fpqqlsh));
            plist.addParameter("@OrderNo", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(OrderNo));
            plist.addParameter("@TaxNo", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(TaxNo));
            plist.addParameter("@Identity", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(Identity));

            string sql = "update Bill_BillUsed set NewBillTitle=@NewBillTitle, BillTitle=@BillTitle, BillJPG=@BillJPG,BillJPGUrl="+
                "@BillJPGUrl,BillPDFUrl=@BillPDFUrl,Fpqqlsh=@Fpqqlsh,BillOrderNo=@OrderNo,BillTaxNo=@TaxNo,BillIdentity=@Identity where BillType = @BillType"+
                " and BillNum = @BillNum and BillCode = @BillCode";           
            // Runs on the caller's connection, so the caller decides the connection's lifetime and
            // any surrounding transaction.
            DataSource.Execute(cnn, sql, plist);
        }
         #region 更新JPG图片
        /// <summary>
        /// 更新JPG图片
        /// </summary>
        public void UpdateCodeJPG(string BillNum, string BillCode, string BillType, string BillJPG, string BillJPGUrl, string BillPDFUrl, string BillTitle, string NewBillTitle) {
            // The shorter overload, with no issuing fields. It delegates with DBID 0, so it always
            // writes to the default database.
            this.UpdateCodeJPG(BillNum, BillCode, BillType, BillJPG, BillJPGUrl, BillPDFUrl, BillTitle, NewBillTitle,0);
        }

        /// <summary>
        /// 更新JPG图片
        /// </summary>
        public void UpdateCodeJPG(string BillNum, string BillCode, string BillType, string BillJPG, string BillJPGUrl, string BillPDFUrl, string BillTitle, string NewBillTitle,int DBID) {

            ParameterList plist = new ParameterList();
            plist.addParameter("@BillNum", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(BillNum));
            plist.addParameter("@BillCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(BillCode));
            plist.addParameter("@BillType", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(BillType));

            plist.addParameter("@BillJPG", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(BillJPG));
            plist.addParameter("@BillJPGUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(BillJPGUrl));
            plist.addParameter("@BillPDFUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(BillPDFUrl));
            plist.addParameter("@BillTitle", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(BillTitle));
            plist.addParameter("@NewBillTitle", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(NewBillTitle));

            // Updates only the two title columns and the three image/PDF columns. Fpqqlsh,
            // BillOrderNo, BillTaxNo and BillIdentity keep whatever they held before.
            string sql = "update Bill_BillUsed set NewBillTitle=@NewBillTitle, BillTitle=@BillTitle, BillJPG=@BillJPG,BillJPGUrl=@BillJPGUrl,BillPDFUrl=@BillPDFUrl where BillType = @BillType and BillNum = @BillNum and BillCode = @BillCode";
            // Same routing rule as above: a DBID above 1 needs a non-empty partition connection
            // string, or the method throws.
            if (DBID > 1) {//分库SQL执行，需要得到相应的数据库链接
                string SubConn = SubConnStringRouteByDBID(DBID);
                if (SubConn == "") throw new Exception("参数[分区数据库编号]未找到对应的分区数据库链接");
                System.Data.SqlClient.SqlConnection SubCNN = new System.Data.SqlClient.SqlConnection(PublicFuction.Decrypt(SubConn));
                DataSource.Execute(SubCNN, sql, plist);
            } else {
                DataSource.Execute(sql, plist);
            }
        }
        #endregion


        #region 扣费的红冲
        /// <summary>
        /// 扣费的红冲
        /// </summary>
        /// <param name="UserID">红冲的人</param>
        /// <param name="RowID">红冲的RowID</param>
        /// <param name="Remark">红冲原因</param>
        /// <param name="cnn">SqlConnection</param>
        public void PaymentCorrect(long UserID, String RowID, String Remark, String BillNum, String BillCode, String BillType, SqlConnection cnn) {
            // This reversal uses fixed defaults: refunds off, an empty settlement type and bank
            // card, IsCharge 0 and PurveyCompanyID 0. Only the identity, remark and bill key come
            // from the caller.
            ParameterList plist = new ParameterList();
            plist.addParameter("@RowID", SqlDbType.BigInt, 0, RowID);
            plist.addParameter("@Remark", SqlDbType.VarChar, 80, Remark);
            // ChargePaid is always bound as 0 in every reversal and check in this class.
            plist.addParameter("@ChargePaid", SqlDbType.Decimal, 0, 0);
            plist.addParameter("@BillType", SqlDbType.VarChar, 20, BillType);
            plist.addParameter("@BillNum", SqlDbType.VarChar, 20, BillNum);
            plist.addParameter("@BillCode", SqlDbType.VarChar, 50, BillCode);
            // The caller's UserID is bound as is. There is no fallback to the current system user,
            // unlike the full PaymentCorrect further down.
            plist.addParameter("@UserID", SqlDbType.Int, 0, UserID);
            plist.addParameter("@IsRefunds", SqlDbType.Int, 0, (int)0);
            plist.addParameter("@SquareTypeID", SqlDbType.VarChar, 50, "");
            plist.addParameter("@BankCardNumber", SqlDbType.VarChar, 1000, "");
            plist.addParameter("@IsCharge", SqlDbType.Int, 0, (int)0);
            plist.addParameter("@PurveyCompanyID", SqlDbType.BigInt, 0, 0);
            DataTable dt = new DataTable();
            // Runs on the caller's connection. The procedure's result set is loaded into dt for
            // the message check below.
            ReturnCode mReturnCode = DataSource.RunProc(cnn, "Charge_Calc_PaymentCorrect", plist, dt);
            // A negative return code throws straight away with the procedure's Summary, before the
            // result table is read. When that happens, none of the follow-up actions below run.
            if (mReturnCode.Code < 0) {
                throw new Exception("电子发票红冲失败：" + mReturnCode.Summary);
            }
            // The first column of the first row works as a message channel. An empty value means
            // success, and any other text is raised as an exception. An empty table is also
            // treated as success.
            if (dt.Rows.Count > 0) {
                DataRow dr = dt.Rows[0];
                if (dr[0].ToString().Length > 0) {
                    // Only this exact message is let through. The reversal then carries on to the
                    // follow-up steps as though the first cell were empty.
                    if (dr[0].ToString() != "该挂账业务存在销账，不允许红冲！")
                        throw new Exception("电子发票红冲失败：" + dr[0].ToString());
                }
            }
            // Company-specific step: only when the current CompanyID equals 172 is the reversed
            // row handed to ChargeToService. RowID is converted to Int64 first.
            if (SystemCompany.Company.CompanyID == 172) {
                ChargeToService cAccount = new ChargeToService();
                cAccount.ChargeToS(PublicFuction.CNullToInt64(RowID));
            }
            //会员积分相关是否红冲处理
            PaymentInfo payInfo = new PaymentInfo();
            // Runs for every company after a successful procedure call, so member-point handling
            // follows every charge reversal that gets this far.
            payInfo.MemPointChange(PublicFuction.CNullToInt64(RowID));
            // For CompanyID 295, 258 or 4, the reversed RowID is sent through DoyleDao.SendGD with
            // an empty second argument and the reversal label.
            if (SystemCompany.Company.CompanyID == 295 || SystemCompany.Company.CompanyID == 258 || SystemCompany.Company.CompanyID == 4) {//道乐推送相关账单红冲的数据
                DoyleDao doyleDao = new DoyleDao();
                doyleDao.SendGD(RowID, "", "红冲");
            }

        }

        /// <summary>
        /// 扣费的红冲
        /// </summary>
        /// <param name="UserID">红冲的人</param>
        /// <param name="RowID">红冲的RowID</param>
        /// <param name="Remark">红冲原因</param>
        public void PaymentCorrect(long UserID, String RowID, String Remark, String BillNum, String BillCode, String BillType) {
            // Same parameters and checks as the connection overload above, but the procedure runs
            // on the default DataSource connection.
            ParameterList plist = new ParameterList();
            plist.addParameter("@RowID", SqlDbType.BigInt, 0, RowID);
            plist.addParameter("@Remark", SqlDbType.VarChar, 80, Remark);
            plist.addParameter("@ChargePaid", SqlDbType.Decimal, 0, 0);
            plist.addParameter("@BillType", SqlDbType.VarChar, 20, BillType);
            plist.addParameter("@BillNum", SqlDbType.VarChar, 20, BillNum);
            plist.addParameter("@BillCode", SqlDbType.VarChar, 50, BillCode);
            plist.addParameter("@UserID", SqlDbType.Int, 0, UserID);
            plist.addParameter("@IsRefunds", SqlDbType.Int, 0, (int)0);
            plist.addParameter("@SquareTypeID", SqlDbType.VarChar, 50, "");
            plist.addParameter("@BankCardNumber", SqlDbType.VarChar, 1000, "");
            plist.addParameter("@IsCharge", SqlDbType.Int, 0, (int)0);
            plist.addParameter("@PurveyCompanyID", SqlDbType.BigInt, 0, 0);
            DataTable dt = new DataTable();
            // No partition routing here. Even when the record lives in a partition database, this
            // overload always targets the default one.
            ReturnCode mReturnCode = DataSource.RunProc("Charge_Calc_PaymentCorrect", plist, dt);
            if (mReturnCode.Code < 0) {
                throw new Exception("电子发票红冲失败：" + mReturnCode.Summary);
            }
            if (dt.Rows.Count > 0) {
                DataRow dr = dt.Rows[0];
                if (dr[0].ToString().Length > 0) {
                    if (dr[0].ToString() != "该挂账业务存在销账，不允许红冲！")
                        throw new Exception("电子发票红冲失败：" + dr[0].ToString());
                }
            }
            // The follow-up steps match the connection overload exactly, in the same order: the
            // company 172 hand-off, then member points, then the DoyleDao push.
            if (SystemCompany.Company.CompanyID == 172) {
                ChargeToService cAccount = new ChargeToService();
                cAccount.ChargeToS(PublicFuction.CNullToInt64(RowID));
            }
            //会员积分相关是否红冲处理
            PaymentInfo payInfo = new PaymentInfo();
            payInfo.MemPointChange(PublicFuction.CNullToInt64(RowID));
            if (SystemCompany.Company.CompanyID == 295 || SystemCompany.Company.CompanyID == 258 || SystemCompany.Company.CompanyID == 4) {//道乐推送相关账单红冲的数据
                DoyleDao doyleDao = new DoyleDao();
                doyleDao.SendGD(RowID, "", "红冲");
            }
        }
        #endregion

        #region 预收红冲
        /// <summary>
        /// 预收的红冲
        /// </summary>
        /// <param name="UserID">红冲的人</param>
        /// <param name="RowID">红冲的RowID</param>
        /// <param name="Remark">红冲原因</param>
        /// <param name="cnn">SqlConnection</param>
        public void PrePaymentCorrect(long UserID, String RowID, String Remark, String BillType, String BillNum, String BillCode, SqlConnection cnn) {
            // The prepayment reversal binds UserID as BigInt and sends no @SquareTypeID, unlike
            // the charge reversal. The bill key parameters come in the order BillType, BillNum,
            // BillCode.
            ParameterList plist = new ParameterList();
            plist.addParameter("@RowID", SqlDbType.BigInt, 0, RowID);
            plist.addParameter("@Remark", SqlDbType.VarChar, 80, Remark);
            plist.addParameter("@ChargePaid", SqlDbType.Decimal, 0, 0);
            plist.addParameter("@BillType", SqlDbType.VarChar, 20, BillType);
            plist.addParameter("@BillNum", SqlDbType.VarChar, 20, BillNum);
            plist.addParameter("@BillCode", SqlDbType.VarChar, 50, BillCode);
            plist.addParameter("@IsRefunds", SqlDbType.Int, 0, (int)0);
            plist.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);
            plist.addParameter("@BankCardNumber", SqlDbType.VarChar, 1000, "");
            plist.addParameter("@IsCharge", SqlDbType.Int, 0, (int)0);
            plist.addParameter("@PurveyCompanyID", SqlDbType.BigInt, 0, 0);
            DataTable dt = new DataTable();
            // Runs Charge_Calc_PrePaymentCorrect on the caller's connection. Unlike the charge
            // reversal, no follow-up actions come after it.
            ReturnCode mReturnCode = DataSource.RunProc(cnn, "Charge_Calc_PrePaymentCorrect", plist, dt);
            // The result table is only examined when the return code is negative. A non-negative
            // code returns quietly, whatever the table contains.
            if (mReturnCode.Code < 0) {
                // With a negative code and at least one row, the first cell decides the outcome.
                // An empty cell or the exempt message ends the method without an exception.
                if (dt.Rows.Count > 0) {
                    DataRow dr = dt.Rows[0];
                    if (dr[0].ToString().Length > 0) {
                        if (dr[0].ToString() != "该挂账业务存在销账，不允许红冲！")
                            throw new Exception("电子发票无法红冲：" + dr[0].ToString());
                    }
                } else {
                    // With a negative code and no rows, the procedure's Summary is the only error
                    // text left, so it goes into the exception.
                    throw new Exception("电子发票无法红冲：" + mReturnCode.Summary);
                }
            }
        }



        /// <summary>
        /// 预收的红冲
        /// </summary>
        /// <param name="UserID">红冲的人</param>
        /// <param name="RowID">红冲的RowID</param>
        /// <param name="Remark">红冲原因</param>
        public void PrePaymentCorrect(long UserID, String RowID, String Remark, String BillType, String BillNum, String BillCode) {
            // Identical to the connection overload above, except that the procedure runs on the
            // default DataSource connection.
            ParameterList plist = new ParameterList();
            plist.addParameter("@RowID", SqlDbType.BigInt, 0, RowID);
            plist.addParameter("@Remark", SqlDbType.VarChar, 80, Remark);
            plist.addParameter("@ChargePaid", SqlDbType.Decimal, 0, 0);
            plist.addParameter("@BillType", SqlDbType.VarChar, 20, BillType);
            plist.addParameter("@BillNum", SqlDbType.VarChar, 20, BillNum);
            plist.addParameter("@BillCode", SqlDbType.VarChar, 50, BillCode);
            plist.addParameter("@IsRefunds", SqlDbType.Int, 0, (int)0);
            plist.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);
            plist.addParameter("@BankCardNumber", SqlDbType.VarChar, 1000, "");
            plist.addParameter("@IsCharge", SqlDbType.Int, 0, (int)0);
            plist.addParameter("@PurveyCompanyID", SqlDbType.BigInt, 0, 0);
            DataTable dt = new DataTable();
            ReturnCode mReturnCode = DataSource.RunProc("Charge_Calc_PrePaymentCorrect", plist, dt);
            // The same rule applies: a negative code throws only if the first cell holds a
            // non-exempt message, or if the table is empty.
            if (mReturnCode.Code < 0) {
                if (dt.Rows.Count > 0) {
                    DataRow dr = dt.Rows[0];
                    if (dr[0].ToString().Length > 0) {
                        if (dr[0].ToString() != "该挂账业务存在销账，不允许红冲！")
                            throw new Exception("电子发票无法红冲：" + dr[0].ToString());
                    }
                } else {
                    throw new Exception("电子发票无法红冲：" + mReturnCode.Summary);
                }
            }
        }
        #endregion

        #region 新增一个参数为银行卡套号
        /// <summary>
        /// 扣费的红冲
        /// </summary>
        public void PaymentCorrect(String RowID, String Remark, String BillNum, String BillCode, String BillType, Int32 IsRefunds, String bankCardNumber) {
            // Delegates with DBID 0. Because the eighth argument is an int, C# picks the DBID
            // overload below rather than the one whose eighth parameter is the string cnapsCode.
            PaymentCorrect(RowID, Remark, BillNum, BillCode, BillType, IsRefunds, bankCardNumber,0);
        }

        public void PaymentCorrect(String RowID, String Remark, String BillNum, String BillCode, String BillType, Int32 IsRefunds, String bankCardNumber,int DBID) {
            // Fills CustomerID and IsCharge with 0 and passes DBID through to the full version.
            // UserID is left at its default of 0, so the current system user is recorded.
            PaymentCorrect(RowID, Remark, BillNum, BillCode, BillType, IsRefunds, bankCardNumber,0,0,DBID);
        }
        #endregion

        /// <summary>
        /// A seven-argument call binds to the seven-parameter overload above, because C# prefers an
        /// overload that needs no default filled in. This one is only chosen when at least one of
        /// the bank or file arguments is supplied.
        /// </summary>
        public void PaymentCorrect(String RowID, String Remark, String BillNum, String BillCode, String BillType, Int32 IsRefunds, String bankCardNumber,string cnapsCode="",string payBankName="",string accountName="",Int64 fileID=0) {
            // Always passes DBID 0, so bank-transfer reversals through this path run on the
            // default database, with an empty settlement type and UserID 0.
            PaymentCorrect( RowID,  Remark,  BillNum,  BillCode,  BillType,  IsRefunds,  bankCardNumber,0,0,0, cnapsCode,  payBankName, accountName,fileID ,"",0);
        }

        #region 新增一个参数为银行卡套号
        /// <summary>
        /// 扣费的红冲
        /// </summary>
        public void PaymentCorrect(String RowID, String Remark, String BillNum, String BillCode, String BillType, Int32 IsRefunds, String bankCardNumber, Int64 CustomerID, Int32 IsCharge,Int32 DBID, string cnapsCode = "", string payBankName = "", string accountName = "",Int64 fileID=0, string squareTypeID = "",Int64 UserID=0) {
            // The full charge reversal: every other PaymentCorrect overload without a connection
            // argument ends up here.
            ParameterList plist = new ParameterList();
            plist.addParameter("@RowID", SqlDbType.BigInt, 0, RowID);
            plist.addParameter("@Remark", SqlDbType.VarChar, 80, Remark);
            plist.addParameter("@ChargePaid", SqlDbType.Decimal, 0, 0);
            plist.addParameter("@BillType", SqlDbType.VarChar, 20, BillType);
            plist.addParameter("@BillNum", SqlDbType.VarChar, 20, BillNum);
            plist.addParameter("@BillCode", SqlDbType.VarChar, 50, BillCode);
            // A UserID of 0 means "not given", and the logged-in SystemUsers.UserID is used
            // instead. For example, 0 records the current user, while 57 records user 57.
            if (PublicFuction.CNullToInt64(UserID) == 0)
            {
                plist.addParameter("@UserID", SqlDbType.Int, 0, SystemUsers.UserID);
            }
            else
            {
                plist.addParameter("@UserID", SqlDbType.Int, 0, UserID);
            }
            // IsRefunds, the settlement type and the bank card number come from the caller here,
            // where the shorter reversals above fix them to 0 or empty.
            plist.addParameter("@IsRefunds", SqlDbType.Int, 0, IsRefunds);
            plist.addParameter("@SquareTypeID", SqlDbType.VarChar, 50, squareTypeID);
            plist.addParameter("@BankCardNumber", SqlDbType.VarChar, 1000, bankCardNumber);//新增一个参数为银行卡套号
            plist.addParameter("@IsCharge", SqlDbType.Int, 0, PublicFuction.CNullToInt(IsCharge));//新增一个参数为是否转收费

            // The value called CustomerID in this method is bound as @PurveyCompanyID, after
            // conversion with CNullToInt.
            plist.addParameter("@PurveyCompanyID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt(CustomerID));//新增一个参数为供应商

            // These four bank-transfer parameters are only sent by this full version and the full
            // PrePaymentCorrect. The older overloads omit them.
            plist.addParameter("@CnapsCode", SqlDbType.VarChar, 50, cnapsCode);// 清结算单对应的联行打款参数
            plist.addParameter("@PayBankName", SqlDbType.VarChar, 50, payBankName);
            plist.addParameter("@AccountName", SqlDbType.VarChar, 50, accountName);
            plist.addParameter("@FileID", SqlDbType.BigInt, 0, fileID);

            DataTable dt = new DataTable();
            ReturnCode mReturnCode = new ReturnCode();
            // Routes by DBID exactly as UpdateCodeJPG does: above 1 goes to a decrypted partition
            // connection, and an empty route throws.
            if (DBID > 1) {//分库SQL执行，需要得到相应的数据库链接
                string SubConn = SubConnStringRouteByDBID(DBID);
                if (SubConn == "") throw new Exception("参数[分区数据库编号]未找到对应的分区数据库链接");
                System.Data.SqlClient.SqlConnection SubCNN = new System.Data.SqlClient.SqlConnection(PublicFuction.Decrypt(SubConn));
                mReturnCode = DataSource.RunProc(SubCNN, "Charge_Calc_PaymentCorrect", plist, dt);
            }else {
                mReturnCode = DataSource.RunProc("Charge_Calc_PaymentCorrect", plist, dt);
            }
            // The error rules match the shorter reversals: a negative code throws, then a
            // non-empty, non-exempt first cell throws.
            if (mReturnCode.Code < 0) {
                throw new Exception("电子发票红冲失败：" + mReturnCode.Summary);
            }
            if (dt.Rows.Count > 0) {
                DataRow dr = dt.Rows[0];
                if (dr[0].ToString().Length > 0) {
                    if (dr[0].ToString() != "该挂账业务存在销账，不允许红冲！")
                        throw new Exception("电子发票红冲失败：" + dr[0].ToString());
                }
            }
            // The follow-ups run only after both checks pass. They use the RowID string converted
            // to Int64 and do not receive the partition connection.
            if (SystemCompany.Company.CompanyID == 172) {
                ChargeToService cAccount = new ChargeToService();
                cAccount.ChargeToS(PublicFuction.CNullToInt64(RowID));
            }
            //会员积分相关是否红冲处理
            PaymentInfo payInfo = new PaymentInfo();
            // Member-point handling runs for every company here as well, right after the CompanyID
            // 172 step.
            payInfo.MemPointChange(PublicFuction.CNullToInt64(RowID));
            if (SystemCompany.Company.CompanyID == 295 || SystemCompany.Company.CompanyID == 258 || SystemCompany.Company.CompanyID == 4) {//道乐推送相关账单红冲的数据
                DoyleDao doyleDao = new DoyleDao();
                doyleDao.SendGD(RowID, "", "红冲");
            }        
        }
        #endregion

        #region 新增一个参数为银行卡套号
        /// <summary>
        /// 扣费的红冲
        /// </summary>
        public void PrePaymentCorrect(String RowID, String Remark, String BillType, String BillNum, String BillCode, Int32 IsRefunds, String bankCardNumber) {
            // Delegates with DBID 0. The int eighth argument selects the DBID overload below, not
            // the optional-parameter one.
            PrePaymentCorrect(RowID,  Remark,  BillType,  BillNum,  BillCode,  IsRefunds,  bankCardNumber,0);
        }
        public void PrePaymentCorrect(String RowID, String Remark, String BillType, String BillNum, String BillCode, Int32 IsRefunds, String bankCardNumber,Int32 DBID) {
            // Fills CustomerID and IsCharge with 0 and forwards DBID. squareTypeID defaults to an
            // empty string in the full version.
            PrePaymentCorrect(RowID, Remark, BillType, BillNum, BillCode, IsRefunds, bankCardNumber, 0, 0, DBID);
        }
        #endregion

        public void PrePaymentCorrect(String RowID, String Remark, String BillType, String BillNum, String BillCode, Int32 IsRefunds, String bankCardNumber,string cnapsCode="",string payBankName="",string accountName="", Int64 fileID = 0) {
            // Always passes DBID 0 and an empty settlement type, so this path never reaches a
            // partition database.
            PrePaymentCorrect( RowID,  Remark,  BillType,  BillNum,  BillCode,  IsRefunds,  bankCardNumber,0,0,0, cnapsCode,  payBankName, accountName,fileID,"");
        }

        #region 新增一个参数为银行卡套号
        /// <summary>
        /// 预收的红冲
        /// </summary>
        public void PrePaymentCorrect(String RowID, String Remark, String BillType, String BillNum, String BillCode, Int32 IsRefunds, String bankCardNumber, Int64 CustomerID, Int32 IsCharge, Int32 DBID, string cnapsCode = "", string payBankName = "", string accountName = "", Int64 fileID = 0, string squareTypeID = "") {
            // The full prepayment reversal. It has no UserID parameter and always records the
            // logged-in system user.
            ParameterList plist = new ParameterList();
            plist.addParameter("@RowID", SqlDbType.BigInt, 0, RowID);
            plist.addParameter("@Remark", SqlDbType.VarChar, 80, Remark);
            plist.addParameter("@ChargePaid", SqlDbType.Decimal, 0, 0);
            plist.addParameter("@BillType", SqlDbType.VarChar, 20, BillType);
            plist.addParameter("@BillNum", SqlDbType.VarChar, 20, BillNum);
            // @SquareTypeID is bound with size 0 here, while the charge reversal binds it with
            // size 50.
            plist.addParameter("@SquareTypeID", SqlDbType.VarChar, 0, squareTypeID);
            plist.addParameter("@BillCode", SqlDbType.VarChar, 50, BillCode);
            plist.addParameter("@IsRefunds", SqlDbType.Int, 0, IsRefunds);
            // Takes the current SystemUsers.UserID unconditionally, bound as BigInt.
            plist.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            plist.addParameter("@BankCardNumber", SqlDbType.VarChar, 1000, bankCardNumber);//新增一个参数为银行卡套号
            plist.addParameter("@IsCharge", SqlDbType.Int, 0, PublicFuction.CNullToInt(IsCharge));//新增一个参数为是否转收费

            plist.addParameter("@PurveyCompanyID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt(CustomerID));//新增一个参数为供应商

            plist.addParameter("@CnapsCode", SqlDbType.VarChar, 50, cnapsCode);// 清结算单对应的联行打款参数
            plist.addParameter("@PayBankName", SqlDbType.VarChar, 50, payBankName);
            plist.addParameter("@AccountName", SqlDbType.VarChar, 50, accountName);
            plist.addParameter("@FileID", SqlDbType.BigInt, 0, fileID);

            DataTable dt = new DataTable();
            ReturnCode mReturnCode = new ReturnCode();
            // Same partition routing as the other full methods: DBID 2 or above needs a non-empty
            // mapped connection string.
            if (DBID > 1) {//分库SQL执行，需要得到相应的数据库链接
                string SubConn = SubConnStringRouteByDBID(DBID);
                if (SubConn == "") throw new Exception("参数[分区数据库编号]未找到对应的分区数据库链接");
                System.Data.SqlClient.SqlConnection SubCNN = new System.Data.SqlClient.SqlConnection(PublicFuction.Decrypt(SubConn));
                mReturnCode = DataSource.RunProc(SubCNN, "Charge_Calc_PrePaymentCorrect", plist, dt);
            } else {
                mReturnCode = DataSource.RunProc("Charge_Calc_PrePaymentCorrect", plist, dt);
            }
            // Only a negative code leads to the result table being examined. A non-negative code
            // returns even if the first cell holds a message.
            if (mReturnCode.Code < 0) {
                if (dt.Rows.Count > 0) {
                    DataRow dr = dt.Rows[0];
                    if (dr[0].ToString().Length > 0) {
                        if (dr[0].ToString() != "该挂账业务存在销账，不允许红冲！")
                            throw new Exception("电子发票无法红冲：" + dr[0].ToString());
                    }
                } else {
                    // A negative code with an empty result table throws with the Summary text.
                    throw new Exception("电子发票无法红冲：" + mReturnCode.Summary);
                }
            }
        }
        #endregion

       
        /// <summary>
        /// 取消缴费单
        /// </summary>
        public void CheckCorrect(String RowID) {
            // Delegates with DBID 0, so the cancellation always runs on the default database.
            CheckCorrect(RowID,0);
        }

        /// <summary>
        /// 取消缴费单
        /// </summary>
        public void CheckCorrect(String RowID,Int32 DBID) {
            // Calls the charge reversal procedure with @IsCheck set to 1. No bill key, remark or
            // refund parameters are bound here.
            ParameterList plist = new ParameterList();
            plist.addParameter("@RowID", SqlDbType.BigInt, 0, RowID);
            plist.addParameter("@ChargePaid", SqlDbType.Decimal, 0, 0);
            plist.addParameter("@UserID", SqlDbType.Int, 0, SystemUsers.UserID);
            // IsCheck 1 is the only parameter that is not bound in the PaymentCorrect versions. It
            // marks this call as a payment-slip cancellation rather than a bill reversal.
            plist.addParameter("@IsCheck", SqlDbType.Int, 0, 1);
            plist.addParameter("@SquareTypeID", SqlDbType.VarChar, 50, "");
            DataTable dt = new DataTable();
            ReturnCode mReturnCode = new ReturnCode();
            // Same partition routing: DBID above 1 requires a mapped connection string, or the
            // method throws before calling the procedure.
            if (DBID > 1) {//分库SQL执行，需要得到相应的数据库链接
                string SubConn = SubConnStringRouteByDBID(DBID);
                if (SubConn == "") throw new Exception("参数[分区数据库编号]未找到对应的分区数据库链接");
                System.Data.SqlClient.SqlConnection SubCNN = new System.Data.SqlClient.SqlConnection(PublicFuction.Decrypt(SubConn));
                mReturnCode = DataSource.RunProc(SubCNN, "Charge_Calc_PaymentCorrect", plist, dt);
            } else {
                mReturnCode = DataSource.RunProc("Charge_Calc_PaymentCorrect", plist, dt);
            }
            // A negative return code throws with Summary before the table is read, as in
            // PaymentCorrect.
            if (mReturnCode.Code < 0) {
                throw new Exception("电子发票无法红冲：" + mReturnCode.Summary);
            }
            // A non-empty first cell throws unless it is the exempt message. Unlike
            // PaymentCorrect, no member-point, company 172 or DoyleDao step follows a successful
            // cancellation.
            if (dt.Rows.Count > 0) {
                DataRow dr = dt.Rows[0];
                if (dr[0].ToString().Length > 0) {
                    if (dr[0].ToString() != "该挂账业务存在销账，不允许红冲！")
                        throw new Exception("电子发票无法红冲：" + dr[0].ToString());
                }
            }
        }

    }
}
