/*
 * Data access for loans and their repayments: each method builds T-SQL text or names a stored
 * procedure, fills a ParameterList and runs it through DataSource. The save methods take one
 * string of key=value pairs split on § into a Hashtable, read the acting user's ID from the web
 * session, and choose between insert and update by whether HID is 0. Repayment rows point to their
 * loan through BorrowID, and saving or deleting a repayment also writes the loan's IsPayoff flag
 * in the same transaction. Deletes are logical: rows get isDelete = 1 with the deleting user and
 * time, and the repayment sums count only rows with isDelete = 0. Reads return a DataTable and
 * drop the ReturnCode, while writes hand it back.
 */
using System;
using System.Collections;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;
using ObteLix.Project.Model;

namespace ObteLix.Project.Dao
{
    /// <summary>
    /// 借款,还款数据访问模块
    /// </summary>
    public class BorrowDao
    {
        /// <summary>
        /// 保存借款记录
        /// </summary>
        /// <param name="paras">参数集合，以(§)隔开，例如"ID=817§ProjectNO=CUS00001§ProjectName=测试客户§..." </param>
        /// <returns></returns>
        public ReturnCode SaveBorrow(string paras)
        {
            // Keys read below must be present in paras: the Hashtable indexer yields null for a
            // missing key, and the later ToString calls on HID, BorrowPerson and the other text
            // fields would then throw NullReferenceException.
            Hashtable ht = Model.Project.StringToHashTable(paras, '§', '=', true);
            // The acting user comes from session state, so this needs a live HttpContext with a
            // session; the value is written to CreateUserID and UpdateUserID.
            long _userid = PublicFuction.CNullToInt64(HttpContext.Current.Session["UserID"]);
            // HID is the ID of the loan being edited; 0 selects the insert branch, and any other
            // value updates that row.
            long _id = PublicFuction.CNullToInt64(ht["HID"].ToString()); 
          
            StringBuilder sb = new StringBuilder();
            string sNo = "LZJK" + DateTime.Now.ToString("yyyyMMdd");
            long _fileID = PublicFuction.CNullToInt64(ht["FileID"]);
            SystemFile _sf = new SystemFile();  //调用接口统一要求，防止有上传文件产生垃圾数据
            if (_fileID == 0)
                _fileID = _sf.getFileId();  //有上传附件情况
            _sf.SetFileID(_fileID, " And FileID = 0"); //有上传附件情况
            // Both branches use _fileID, so the saved row stores whichever id was supplied or
            // fetched above.
            if (_id == 0)
            {
                // The explicit transaction keeps the locked count and the insert that uses it in
                // one unit, so two saves on the same day wait on each other instead of reading the
                // same count.
                sb.Append("begin transaction ");
                sb.Append("declare @n int = 0 \r\n");
                // The loan number is today's prefix plus a count of all loans, deleted or not,
                // already carrying that prefix, plus one. The count holds its lock until commit.
                // Example: with LZJK20240105001 and 002 present, @n is 3 and the new number
                // ends in 003.
                sb.AppendFormat("select @n = count(1) + 1 from Project_ProjectBorrow with (updlock, holdlock) where Number like '{0}%' \r\n", sNo);
                // Pads @n to three digits: @n = 12 gives '00012', whose right three characters are
                // '012', so the number becomes the day prefix followed by 012.
                sb.AppendFormat("declare @number varchar(100) = '{0}' + right('000' + cast(@n as varchar(8)), 3) \r\n", sNo);
                // The column list and the values list must stay in the same order; @number is the
                // local variable computed above, not a client parameter, and CreateUserID and
                // UpdateUserID both receive the saving user.
                sb.Append("insert into Project_ProjectBorrow(ProjectID,Number,UserID,UserName,BorrowDate,RepayDate,BorrowType,ApplyMoney,ApproveMoney, \r\n");
                sb.Append("BorrowingRate,OverdueRate,ShouldRepayAmount,InterestType,BorrowUse,BorrowReson,BorrowPromise,IsProjectExpend,FileID,CreateUserID,UpdateUserID) values( \r\n");
                sb.Append("@ProjectID,@number,@BorrowPerson,@UserName,@BorrowDate,@RepayDate,@BorrowType,@ApplyMoney,@ApproveMoney, \r\n");
                sb.Append("@BorrowingRate,@OverdueRate,@ShouldRepayAmount,@InterestType,@BorrowUse,@BorrowReson,@BorrowPromise,@IsProjectExpend,@FileID,@UserID,@UserID) \r\n");
                sb.Append("commit transaction ");
            }
            else
            {
                // Edits take Number from the client's BorrowNumber value rather than generating a
                // new one, and stamp UpdateUserID and UpdateDate while leaving CreateUserID as it
                // was.
                sb.Append("update Project_ProjectBorrow set \r\n");
                sb.Append("ProjectID = @ProjectID, \r\n");
                sb.Append("Number = @Number, \r\n");
                sb.Append("UserID = @BorrowPerson, \r\n");
                sb.Append("UserName = @UserName, \r\n");
                sb.Append("BorrowDate = @BorrowDate, \r\n");
                sb.Append("RepayDate = @RepayDate, \r\n");
                sb.Append("BorrowType = @BorrowType, \r\n");
                sb.Append("ApplyMoney = @ApplyMoney, \r\n");
                sb.Append("ApproveMoney = @ApproveMoney, \r\n");
                sb.Append("BorrowingRate = @BorrowingRate, \r\n");
                sb.Append("OverdueRate = @OverdueRate, \r\n");
                sb.Append("ShouldRepayAmount = @ShouldRepayAmount, \r\n");
                sb.Append("InterestType = @InterestType, \r\n");
                sb.Append("BorrowUse = @BorrowUse, \r\n");
                sb.Append("BorrowReson = @BorrowReson, \r\n");
                sb.Append("BorrowPromise = @BorrowPromise, \r\n");
                sb.Append("IsProjectExpend = @IsProjectExpend, \r\n");
                sb.Append("FileID = @FileID, \r\n");
                sb.Append("UpdateUserID = @UserID, \r\n");
                sb.Append("UpdateDate = getdate() \r\n");
                sb.Append("where ID = @ID \r\n");
            }

            // These parameters are shared by both branches; money and rate fields go as Decimal
            // with size 0 through CNullToDec, and dates travel as VarChar(20) text exactly as
            // received.
            ParameterList pl = new ParameterList();
            pl.addParameter("@ProjectID", System.Data.SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(ht["ProjectID"]));
            // BorrowPerson is written to the UserID column (see the SQL), so the borrower can
            // differ from the session user saved in CreateUserID.
            pl.addParameter("@BorrowPerson", System.Data.SqlDbType.VarChar, 16, ht["BorrowPerson"].ToString());
            pl.addParameter("@UserName", System.Data.SqlDbType.NVarChar, 100, ht["UserName"].ToString());
            pl.addParameter("@BorrowDate", System.Data.SqlDbType.VarChar, 20, ht["BorrowDate"].ToString());
            pl.addParameter("@RepayDate", System.Data.SqlDbType.VarChar, 20, ht["RepayDate"].ToString());
            pl.addParameter("@BorrowType", System.Data.SqlDbType.VarChar, 16, ht["BorrowType"].ToString());
            pl.addParameter("@ApplyMoney", System.Data.SqlDbType.Decimal, 0, PublicFuction.CNullToDec(ht["ApplyMoney"]));
            pl.addParameter("@ApproveMoney", System.Data.SqlDbType.Decimal, 0, PublicFuction.CNullToDec(ht["ApproveMoney"]));
            pl.addParameter("@BorrowingRate", System.Data.SqlDbType.Decimal, 0, PublicFuction.CNullToDec(ht["BorrowingRate"]));
            pl.addParameter("@OverdueRate", System.Data.SqlDbType.Decimal, 0, PublicFuction.CNullToDec(ht["OverdueRate"]));
            pl.addParameter("@ShouldRepayAmount", System.Data.SqlDbType.Decimal, 0, PublicFuction.CNullToDec(ht["ShouldRepayAmount"]));
            pl.addParameter("@InterestType", System.Data.SqlDbType.Int, 4, PublicFuction.CNullToInt(ht["InterestType"]));
            pl.addParameter("@BorrowUse", System.Data.SqlDbType.NVarChar, 500, ht["BorrowUse"].ToString());
            pl.addParameter("@BorrowReson", System.Data.SqlDbType.NVarChar, 2000, ht["BorrowReson"].ToString());
            pl.addParameter("@BorrowPromise", System.Data.SqlDbType.NVarChar, 2000, ht["BorrowPromise"].ToString());
            pl.addParameter("@IsProjectExpend", System.Data.SqlDbType.Int, 4, PublicFuction.CNullToInt(ht["IsProjectExpend"]));
            pl.addParameter("@FileID", System.Data.SqlDbType.BigInt, 8, _fileID);
            pl.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, _userid);
            // @Number and @ID appear only in the update text, so they are added only for edits;
            // the insert text declares its own @number.
            if (_id != 0)
            {
                pl.addParameter("@Number", System.Data.SqlDbType.VarChar, 100, ht["BorrowNumber"].ToString());
                pl.addParameter("@ID", System.Data.SqlDbType.BigInt, 8, _id);
            }

            // The ReturnCode from DataSource goes back to the caller unchanged.
            ReturnCode rt = DataSource.Execute(sb.ToString(), pl);

            return rt;
        }

        /// <summary>
        /// 查询借款列表
        /// </summary>
        /// <param name="condition">查询条件</param>
        /// <returns></returns>
        public DataTable GetBorrowList(string condition)
        {
            // Filters arrive in the same §-separated key=value form as the save methods;
            // Project_ProjectBorrow_Search does the filtering and paging, so these parameter names
            // must match that procedure.
            Hashtable ht = Model.Project.StringToHashTable(condition, '§', '=', true);
            ParameterList pl = new ParameterList();

            pl.addParameter("@PageSize", System.Data.SqlDbType.Int, 4, PublicFuction.CNullToInt(ht["PageSize"]));
            pl.addParameter("@CurrentPage", System.Data.SqlDbType.Int, 4, PublicFuction.CNullToInt(ht["CurrentPage"]));
            // The text filters are passed as strings; each of these keys must be in the condition
            // string, or ToString on the null entry throws.
            pl.addParameter("@BorrowPerson", System.Data.SqlDbType.VarChar, 16, ht["BorrowPerson"].ToString());
            pl.addParameter("@BorrowNumber", System.Data.SqlDbType.VarChar, 100, ht["BorrowNumber"].ToString());
            pl.addParameter("@BorrowBeginDate", System.Data.SqlDbType.VarChar, 20, ht["BorrowBeginDate"].ToString());
            pl.addParameter("@BorrowEndDate", System.Data.SqlDbType.VarChar, 20, ht["BorrowEndDate"].ToString());
            pl.addParameter("@RepayBeginDate", System.Data.SqlDbType.VarChar, 20, ht["RepayBeginDate"].ToString());
            pl.addParameter("@RepayEndDate", System.Data.SqlDbType.VarChar, 20, ht["RepayEndDate"].ToString());
            pl.addParameter("@RepayState", System.Data.SqlDbType.Int, 4, PublicFuction.CNullToInt(ht["RepayState"]));
            pl.addParameter("@IsProjectExpend", System.Data.SqlDbType.Int, 4, PublicFuction.CNullToInt(ht["IsProjectExpend"]));
            // IsExport is passed to the procedure together with the paging values; what it changes
            // is decided inside the procedure.
            pl.addParameter("@IsExport", System.Data.SqlDbType.Int, 4, PublicFuction.CNullToInt(ht["IsExport"]));
            DataTable dtResult = new DataTable();
            // Only the filled table is returned; the ReturnCode from RunProc is not passed on to
            // the caller.
            ReturnCode rt = DataSource.RunProc("Project_ProjectBorrow_Search", pl, dtResult);
            return dtResult;
        }

        /// <summary>
        /// 根据ID查询借款记录
        /// </summary>
        /// <param name="id">借款记录ID</param>
        /// <returns></returns>
        public DataTable GetBorrowByID(long id)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", System.Data.SqlDbType.BigInt, 8, id);

            DataTable dtResult = new DataTable();
            // The left join keeps the loan row even when ProjectID matches no project, and
            // ProjectName is then null. There is no isDelete filter, so a logically deleted loan
            // is still returned by its ID.
            ReturnCode rt = DataSource.Query("select b.*,p.ProjectName from Project_ProjectBorrow b left join Project_ProjectInfo p on b.ProjectID = p.ID where b.ID = @ID", pl, dtResult);
            return dtResult;
        }

        /// <summary>
        /// 删除借款记录，逻辑删除
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public ReturnCode DeleteBorrow(long id)
        {
            StringBuilder sb = new StringBuilder();
            // Logical delete: the row stays and its repayment rows are left untouched. Calling
            // this again on the same ID rewrites DeleteUserID and DeleteDate.
            sb.Append("update Project_ProjectBorrow set isDelete = 1, DeleteUserID = @UserID, DeleteDate = getdate() \r\n");
            sb.Append("where ID = @ID \r\n");
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(HttpContext.Current.Session["UserID"]));
            pl.addParameter("@ID", System.Data.SqlDbType.BigInt, 8, id);

            ReturnCode rt = DataSource.Execute(sb.ToString(), pl);
            return rt;
        }

        /// <summary>
        /// 根据借款记录ID获取还款相关信息
        /// </summary>
        /// <returns></returns>
        public DataTable GetRepayByBorrowID(long id)
        {
            StringBuilder sb = new StringBuilder();
            // Returns one row per loan ID, holding the loan's terms and three totals taken from
            // its repayments.
            sb.Append("select a.Number,a.ApproveMoney,a.BorrowingRate,a.OverdueRate,a.BorrowDate,a.RepayDate,a.InterestType,a.Ispayoff, \r\n");
            // Each subquery sums only repayments with isDelete = 0, and isnull turns the no-row
            // case into 0. Example: principal rows of 300 and 200, with the 200 row deleted, give
            // HasRepayPrincipal 300; a loan with no repayments gets 0 in all three totals.
            sb.Append("(select isnull(sum(DebtInterest),0) from Project_ProjectRepay where BorrowID = a.ID and isDelete = 0) as DebtInterest, \r\n");
            sb.Append("(select isnull(sum(RepayPrincipal),0) from Project_ProjectRepay where BorrowID = a.ID and isDelete = 0) as HasRepayPrincipal, \r\n");
            sb.Append("(select isnull(sum(RepayInterest),0) from Project_ProjectRepay where BorrowID = a.ID and isDelete = 0) as HasRepayInterest \r\n");
            // The loan's own isDelete is not checked, so the ID of a deleted loan still returns a
            // row.
            sb.Append("from Project_ProjectBorrow a where a.ID = @ID \r\n");
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", System.Data.SqlDbType.BigInt, 8, id);

            DataTable dtResult = new DataTable();
            ReturnCode rt = DataSource.Query(sb.ToString(), pl, dtResult);
            return dtResult;
        }

        /// <summary>
        /// 保存归还记录
        /// </summary>
        /// <param name="paras">参数集合，以(§)隔开，例如"ID=817§ProjectNO=CUS00001§ProjectName=测试客户§..."</param>
        /// <returns></returns>
        public ReturnCode SaveRepay(string paras)
        {
            Hashtable ht = Model.Project.StringToHashTable(paras, '§', '=', true);
            long _userid = PublicFuction.CNullToInt64(HttpContext.Current.Session["UserID"]);
            long _id = PublicFuction.CNullToInt64(ht["HID"].ToString());
            // IsPayoff is the client's flag for whether the loan is settled; it is written to the
            // loan on every save, insert or edit, so it can also set a settled loan back to 0.
            int _payoff = PublicFuction.CNullToInt(ht["IsPayoff"].ToString());

            StringBuilder sb = new StringBuilder();
            // The loan flag update and the repayment insert or update share one explicit
            // transaction.
            sb.Append("begin transaction ");
            // @BID is the parent loan's ID taken from the BID key, and it also becomes BorrowID
            // for a new repayment.
            sb.Append("update Project_ProjectBorrow set IsPayoff = @IsPayoff where ID = @BID \r\n");
            if (_id == 0)
            {
                // The paid, unpaid and debt-interest amounts are stored as the client sent them;
                // nothing here recalculates them from the loan's other repayments.
                sb.Append("insert into Project_ProjectRepay(BorrowID,GrantMoney,RepayMoney,NoPayMoney,CertificateNo, \r\n");
                sb.Append("RepayDate,RepayPrincipal,RepayInterest,RepayTotal,NoPayPrincipal,NoPayInterest,HasPayPrincipal,HasPayInterest, \r\n");
                sb.Append("DebtInterest,Remark,CreateUserID,UpdateUserID) values( \r\n");
                sb.Append("@BID,@GrantMoney,@RepayMoney,@NoPayMoney,@CertificateNo, \r\n");
                sb.Append("@RepayDate,@RepayPrincipal,@RepayInterest,@RepayTotal,@NoPayPrincipal,@NoPayInterest,@HasPayPrincipal,@HasPayInterest, \r\n");
                sb.Append("@DebtInterest,@Remark,@UserID,@UserID) \r\n");
            }
            else
            {
                // An edit leaves BorrowID unchanged, so a repayment stays with its first loan even
                // if a different BID is sent; in that case only IsPayoff on the loan named by BID
                // is written.
                sb.Append("update Project_ProjectRepay set \r\n");
                sb.Append("GrantMoney = @GrantMoney, \r\n");
                sb.Append("RepayMoney = @RepayMoney, \r\n");
                sb.Append("NoPayMoney = @NoPayMoney, \r\n");
                sb.Append("CertificateNo = @CertificateNo, \r\n");
                sb.Append("RepayDate = @RepayDate, \r\n");
                sb.Append("RepayPrincipal = @RepayPrincipal, \r\n");
                sb.Append("RepayInterest = @RepayInterest, \r\n");
                sb.Append("RepayTotal = @RepayTotal, \r\n");
                sb.Append("NoPayPrincipal = @NoPayPrincipal, \r\n");
                sb.Append("NoPayInterest = @NoPayInterest, \r\n");
                sb.Append("HasPayPrincipal = @HasPayPrincipal, \r\n");
                sb.Append("HasPayInterest = @HasPayInterest, \r\n");
                sb.Append("DebtInterest = @DebtInterest, \r\n");
                sb.Append("Remark = @Remark, \r\n");
                sb.Append("UpdateUserID = @UserID, \r\n");
                sb.Append("UpdateDate = getdate() \r\n");
                sb.Append("where ID = @ID \r\n");
            }
            sb.Append("commit transaction ");

            ParameterList pl = new ParameterList();
            pl.addParameter("@GrantMoney", System.Data.SqlDbType.Decimal, 0, PublicFuction.CNullToDec(ht["GrantMoney"]));
            pl.addParameter("@RepayMoney", System.Data.SqlDbType.Decimal, 0, PublicFuction.CNullToDec(ht["RepayMoney"]));
            pl.addParameter("@NoPayMoney", System.Data.SqlDbType.Decimal, 0, PublicFuction.CNullToDec(ht["NoPayMoney"]));
            pl.addParameter("@CertificateNo", System.Data.SqlDbType.NVarChar, 200, ht["CertificateNo"].ToString());
            pl.addParameter("@RepayDate", System.Data.SqlDbType.VarChar, 20, ht["RepayDate"].ToString());
            pl.addParameter("@RepayPrincipal", System.Data.SqlDbType.Decimal, 0, PublicFuction.CNullToDec(ht["RepayPrincipal"]));
            pl.addParameter("@RepayInterest", System.Data.SqlDbType.Decimal, 0, PublicFuction.CNullToDec(ht["RepayInterest"]));
            pl.addParameter("@RepayTotal", System.Data.SqlDbType.Decimal, 0, PublicFuction.CNullToDec(ht["RepayTotal"]));
            pl.addParameter("@NoPayPrincipal", System.Data.SqlDbType.Decimal, 0, PublicFuction.CNullToDec(ht["NoPayPrincipal"]));
            pl.addParameter("@NoPayInterest", System.Data.SqlDbType.Decimal, 0, PublicFuction.CNullToDec(ht["NoPayInterest"]));
            pl.addParameter("@HasPayPrincipal", System.Data.SqlDbType.Decimal, 0, PublicFuction.CNullToDec(ht["HasPayPrincipal"]));
            pl.addParameter("@HasPayInterest", System.Data.SqlDbType.Decimal, 0, PublicFuction.CNullToDec(ht["HasPayInterest"]));
            pl.addParameter("@DebtInterest", System.Data.SqlDbType.Decimal, 0, PublicFuction.CNullToDec(ht["DebtInterest"]));
            pl.addParameter("@Remark", System.Data.SqlDbType.NVarChar, 2000, ht["Remark"].ToString());
            pl.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, _userid);
            pl.addParameter("@BID", System.Data.SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(ht["BID"]));
            pl.addParameter("@IsPayoff", System.Data.SqlDbType.Int, 4, _payoff);
            // @ID is referenced only by the update text, so it is added only when editing.
            if (_id != 0)
            {
                pl.addParameter("@ID", System.Data.SqlDbType.BigInt, 8, _id);
            }

            ReturnCode rt = DataSource.Execute(sb.ToString(), pl);

            return rt;
        }

        /// <summary>
        /// 根据归还记录ID查询归还记录
        /// </summary>
        /// <param name="id">归还记录ID</param>
        /// <returns></returns>
        public DataTable GetRepayByID(long id)
        {
            StringBuilder sb = new StringBuilder();
            // b.RepayDate is renamed HRepayDate because a.* already brings the repayment's own
            // RepayDate column.
            sb.Append("select a.*,b.Number,b.ApproveMoney,b.BorrowDate,b.RepayDate as HRepayDate,b.BorrowingRate,b.OverdueRate,b.InterestType,b.Ispayoff, \r\n");
            // TotalDebtInterest sums DebtInterest over all live repayments of the same loan,
            // including this one when it is not deleted.
            sb.Append("(select isnull(sum(DebtInterest),0) from Project_ProjectRepay where BorrowID = b.ID and isDelete = 0) as TotalDebtInterest \r\n");
            // The left join keeps the repayment when no loan matches, and the loan columns are
            // then null.
            sb.Append("from Project_ProjectRepay a left join Project_ProjectBorrow b on a.BorrowID = b.ID where a.ID = @ID \r\n");
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", System.Data.SqlDbType.BigInt, 8, id);

            DataTable dtResult = new DataTable();
            ReturnCode rt = DataSource.Query(sb.ToString(), pl, dtResult);
            return dtResult;
        }

        /// <summary>
        /// 删除归还记录
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public ReturnCode DeleteRepay(long id)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("begin transaction ");
            // The parent loan is found through the repayment's BorrowID and set back to unpaid, in
            // the same transaction that flags the repayment as deleted. Deleting any repayment
            // clears the flag, not only the one that settled the loan.
            sb.Append("update Project_ProjectBorrow set IsPayoff = 0 where ID in(select BorrowID from Project_ProjectRepay where ID = @ID) \r\n");
            sb.Append("update Project_ProjectRepay set isDelete = 1, DeleteUserID = @UserID, DeleteDate = getdate() where ID = @ID \r\n");
            sb.Append("commit transaction ");
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(HttpContext.Current.Session["UserID"]));
            pl.addParameter("@ID", System.Data.SqlDbType.BigInt, 8, id);

            ReturnCode rt = DataSource.Execute(sb.ToString(), pl);
            return rt;
        }

        /// <summary>
        /// 查询归还列表
        /// </summary>
        /// <param name="condition">查询条件</param>
        /// <returns></returns>
        public DataTable GetRepayList(string condition)
        {
            // Lists the repayments of one loan, whose ID comes from the BID key, with paging
            // handled by Project_ProjectBorrow_SearchRepay.
            Hashtable ht = Model.Project.StringToHashTable(condition, '§', '=', true);
            ParameterList pl = new ParameterList();

            pl.addParameter("@PageSize", System.Data.SqlDbType.Int, 4, PublicFuction.CNullToInt(ht["PageSize"]));
            pl.addParameter("@CurrentPage", System.Data.SqlDbType.Int, 4, PublicFuction.CNullToInt(ht["CurrentPage"]));
            pl.addParameter("@BorrowID", System.Data.SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(ht["BID"]));
            DataTable dtResult = new DataTable();
            // As in GetBorrowList, only the table is returned and the ReturnCode is not passed on.
            ReturnCode rt = DataSource.RunProc("Project_ProjectBorrow_SearchRepay", pl, dtResult);
            return dtResult;
        }
    }
}
