/*
 * Builds and runs SQL Server batches for material requisition bills: a paged list of request rows,
 * saving a bill header with its detail lines, and lookups for finished bills, department details,
 * stock shortfalls and initial form values. SaveApplyUserList first checks that an existing bill
 * may still be edited. It then has GetUpdateSql compose one batch that inserts or rewrites the
 * header and details and adjusts frozen stock, runs it, and passes the returned bill ID to a
 * message-push procedure. Most SQL is assembled by string concatenation, with EscapeSql doubling
 * single quotes in text fields. GetInitSLData and QueryUserManageDepartmentsID pass values through
 * ParameterList instead.
 */
using COSystemLib;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using COSystemLib.Base;
using WyglClass.StoreHouse.Model;
using System.Data.SqlClient;
using COSystemLib.Ado;

namespace WyglClass.StoreHouse
{
    /// <summary>
    /// Data access for requisition bills; the nested SH_StoreHouseBillEntity carries header values
    /// into SaveApplyUserList.
    /// </summary>
    public class ApplyUser : BusinessBase
    {
        /// <summary>
        /// Hands the table name SH_MaterialApplyUser to BusinessBase; the queries below name their
        /// tables directly in SQL text.
        /// </summary>
        public ApplyUser()
            : base("SH_MaterialApplyUser")
        {

        }
        /// <summary>
        /// 列表查询
        /// </summary>
        /// <param name="PageSize"></param>
        /// <param name="PageIndex"></param>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public DataSet Query(int PageSize, int PageIndex, string strWhere)
        {
            // Converts the 1-based page into an inclusive ROW_NUMBER range, e.g. PageIndex 3 and
            // PageSize 20 give rows 41 to 60, and page 1 gives 1 to 20; PageIndex 0 or below gives
            // an end of 0 or less, so BETWEEN selects nothing.
            int startIndex = 1;
            int endIndex = 0;
            if (PageIndex > 1)
            {
                startIndex = (PageIndex - 1) * PageSize + 1;
                endIndex = PageIndex * PageSize;
            }
            else
            {
                endIndex = PageIndex * PageSize;
            }

            System.Text.StringBuilder strSql = new System.Text.StringBuilder();
            // The first result set is the total row count under the same filter, so the DataSet
            // holds the count in its first table and the page rows in its second; strWhere is
            // appended after WHERE 1=1, so it must begin with AND and may use the alias apply.
            strSql.AppendLine("SELECT COUNT(1) AS Total FROM SH_MaterialApplyUser apply WITH (NOLOCK) WHERE 1=1 " + strWhere + "; ");
            // Rows are numbered newest first by ApplyData, and numbering starts at 1 to match
            // startIndex.
            strSql.AppendLine(@"SELECT * FROM ( SELECT ROW_NUMBER() OVER (ORDER BY ApplyData desc) AS Row , ");
            strSql.AppendLine("apply.* ,");
            // AuditResult 1 and 2 map to agreed and not agreed, and any other value, including
            // null, maps to not yet approved; CheckStatus 1 and 2 map to unchecked and checked,
            // and anything else maps to an empty string.
            strSql.AppendLine(@"CASE WHEN apply.AuditResult=1 THEN '同意' WHEN apply.AuditResult=2 THEN '不同意' ELSE '未审批' END AS AuditResultName,");
            strSql.AppendLine(@"CASE WHEN apply.CheckStatus=1 THEN '未审核' WHEN apply.CheckStatus=2 THEN '已审核' ELSE '' END AS CheckStatusName,");
            strSql.AppendLine(@"a.UserName AS ApplyUserName,b.UserName AS AuditorName , ");
            strSql.AppendLine(@"c.DepartmentName AS ApplyDeptName,d.DepartmentName AS CostBearDeptName, ");
            strSql.AppendLine("s.StoreHouseName AS StoreHouseName ");
            strSql.AppendLine(@"FROM SH_MaterialApplyUser apply WITH (NOLOCK) ");
            strSql.AppendLine(@"LEFT JOIN System_Users a   with (nolock) ON apply.ApplyUserID=a.UserID ");
            strSql.AppendLine(@"LEFT JOIN System_Users b   with (nolock) ON apply.ApplyUserID=b.UserID ");
            strSql.AppendLine(@"LEFT JOIN System_Department c   with (nolock) ON apply.ApplyDeptID=c.DepartmentID ");
            strSql.AppendLine(@"LEFT JOIN System_Department d   with (nolock) ON apply.CostBearDeptID=d.DepartmentID ");
            strSql.AppendLine(@"LEFT JOIN SH_StoreHouse s WITH (NOLOCK) ON apply.StoreHouseID=s.ID ");
            // The same strWhere is applied inside the numbered subquery, so the page rows and the
            // total count are filtered alike.
            strSql.AppendLine(" WHERE 1=1 " + strWhere);
            // The outer filter keeps only rows whose Row number lies within the inclusive range
            // computed above.
            strSql.AppendFormat(@" )t WHERE Row BETWEEN {0} AND {1}  ", startIndex, endIndex);
            DataSet ds = new DataSet();
            COSystemLib.DataSource.Query(strSql.ToString(), ds);
            return ds;
        }

        /// <summary>
        /// 保存申领单
        /// </summary>
        /// <param name="StoreHouseBillID"></param>
        /// <param name="main"></param>
        /// <param name="list"></param>
        /// <returns></returns>
        public ReturnCode SaveApplyUserList(long StoreHouseBillID,SH_StoreHouseBillEntity main, List<StoreHouseBillDetailEntity> list)
        {

            ReturnCode returnCode = new ReturnCode();
            try
            {
                // Code starts at 100, but on the normal path it is replaced by the ReturnCode from
                // DataSource.Query and then by the new or existing bill ID.
                returnCode.Code = 100;
                if (string.IsNullOrEmpty(main.BillNo))
                {
                    // A missing bill number becomes SL plus a twelve-digit yyMMddHHmmss timestamp
                    // plus a random number from 10 to 98, because Next excludes its upper bound;
                    // the number is written back into main, so the caller's object sees it.
                    string billNo = "SL" + DateTime.Now.ToString("yyMMddHHmmss") + new Random().Next(10, 99);
                    main.BillNo = billNo;
                }
                //判断是否能修改
                if (StoreHouseBillID > 0)
                {
                    // Editing is allowed only for a bill that already exists; a null
                    // TaskCheckStatus reads as 0, and Rows[0] assumes the ID matched a row,
                    // otherwise indexing throws and the catch returns -100.
                    string strCanEdit = @"SELECT IsCheck,ISNULL(TaskCheckStatus,0) AS TaskCheckStatus FROM  dbo.SH_StoreHouseBill WHERE ID=" + StoreHouseBillID;
                    DataTable dtCanEdit = new DataTable();
                    DataSource.Query(strCanEdit, null, dtCanEdit);
                    // A bill with IsCheck equal to 1 is refused with -101 before any SQL is built.
                    if (PublicFuction.CNullToInt(dtCanEdit.Rows[0]["IsCheck"]) == 1)
                    {
                        returnCode.Code = -101;
                        returnCode.Summary = "申领单已被审核，无法修改！";
                        return returnCode;
                    }
                    // Only TaskCheckStatus values 0, 4 and 5 allow editing; any other value is
                    // refused with -101.
                    if (PublicFuction.CNullToInt(dtCanEdit.Rows[0]["TaskCheckStatus"]) != 0 && PublicFuction.CNullToInt(dtCanEdit.Rows[0]["TaskCheckStatus"]) != 4 && PublicFuction.CNullToInt(dtCanEdit.Rows[0]["TaskCheckStatus"]) != 5)
                    {
                        returnCode.Code = -101;
                        returnCode.Summary = "申领单已发起审批，无法修改！";
                        return returnCode;
                    }
                }

                string strSql = GetUpdateSql(StoreHouseBillID, main, list);
                DataTable dt = new DataTable();
                // The batch's result set is the single StoreHouseBillID column selected by
                // GetUpdateSql, so the first cell is the saved bill's ID.
                returnCode = DataSource.Query(strSql, null, dt);
                if (dt.Rows.Count > 0)
                {
                    int billID = PublicFuction.CNullToInt(dt.Rows[0][0]);
                    // Code carries the bill ID back to the caller, so a positive Code means
                    // success and negative codes mean refusal or error.
                    returnCode.Code = billID;
                    //发送消息
                    ParameterList p = new ParameterList();
                    // The push procedure gets the bill ID and a fixed BusinessKind of 42; its
                    // ReturnCode goes to r, so Code keeps the bill ID.
                    p.addParameter("@BillID", SqlDbType.BigInt, 8, billID);
                    p.addParameter("@BusinessKind", SqlDbType.TinyInt, 2, 42);
                    ReturnCode r = COSystemLib.DataSource.RunProc("SH_MobileMsgPush", p);
                }
            }
            catch (Exception ex)
            {
                // Any exception from the checks, the batch or the push ends in Code -100 with the
                // exception message as Summary.
                returnCode.Code = -100;
                returnCode.Summary = ex.Message;
            }
            return returnCode;
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string EscapeSql(object value)
        {
            // Doubling each single quote keeps a value inside a quoted SQL literal, so O'Neil
            // becomes O''Neil; null stays null, and String.Format writes it as an empty string
            // between the quotes.
            return value == null ? null : value.ToString().Replace("'", "''");
        }

        /// <summary>
        /// 获取修改sql脚本
        /// </summary>
        /// <param name="StoreHouseBillID"></param>
        /// <param name="main"></param>
        /// <param name="list"></param>
        /// <returns></returns>
        private string GetUpdateSql(long StoreHouseBillID, SH_StoreHouseBillEntity main, List<StoreHouseBillDetailEntity> list)
        {
            ReturnCode returnCode = new ReturnCode();
            string strSql = string.Empty;
            // A parameter value of 1 turns off both blocks that change FreezeAmount; any other
            // value, including a missing one converted to 0, leaves them subject to the workflow
            // check below.
            int applyNeedApprove = PublicFuction.CNullToInt(new SystemParamValue().getParamValue("30502020", "23"));
            strSql = "Select A.* From WF_Business A  Where A.BusinessCode =30502023";
            DataTable dtBusiness = new DataTable();
            DataSource.Query(strSql, null, dtBusiness);
            // isNoCheck is 1 only when the WF_Business row exists and its Status is 1; freezing
            // and unfreezing run only when applyNeedApprove is not 1 and isNoCheck is 0.
            int isNoCheck = ((dtBusiness.Rows.Count > 0 && PublicFuction.CNullToInt(dtBusiness.Rows[0]["Status"]) == 1) ? 1 : 0);
            returnCode.Code = 100;
            try
            {
              // This user ID is written to the creator and updater columns of the header and to
              // UpdateUserID on every detail row.
              long updateUserId = SystemUsers.UserID;
                string strDetailMinus = string.Empty;
                System.Text.StringBuilder sqlbuid = new System.Text.StringBuilder();
                // These variables belong to the whole batch: @StoreHouseBillID holds either the
                // new identity or the existing ID, so the freeze loops and the reference insert
                // work the same way for both branches.
                sqlbuid.AppendLine(@"DECLARE @BatchNo VARCHAR(100),@MaterialID Bigint,@StoreHouseID BIGINT, @Amount DECIMAL(18,4) ");
                sqlbuid.AppendLine(@"DECLARE @StoreHouseBillID BIGINT ");
                //处理主体和从体
                if (StoreHouseBillID == 0)
                {
                    // For a new bill, the source table decides the classification: SR_Services
                    // gives 3, the two equipment tables give 2, and any other table keeps the
                    // caller's value.
                    if (main.TableName == "SR_Services")
                    {
                        main.MaterialApplyClassify = 3;
                    }
                    else if (main.TableName == "Wygl_Equip_Maintain" || main.TableName == "Wygl_Equip_Maintenance")
                    {
                        main.MaterialApplyClassify = 2;
                    }
                    int billSourceParam = 0;
                    int billSource = 0;
                    // Classification 4 writes 1 into IsCheck and 2 into TaskCheckStatus, the two
                    // positions these variables fill in the insert, so such a bill fails the edit
                    // checks in SaveApplyUserList from then on.
                    if (main.MaterialApplyClassify == 4)
                    {
                        billSourceParam = 1;
                        billSource = 2;
                    }

                    //插入主体
                    sqlbuid.AppendLine(" INSERT INTO dbo.SH_StoreHouseBill(BillNo,StoreHouseID,BusinessFlag,DrawDepartmentID,DrawUserID,InOutOpdate,CostDeparmetID,CreateUserID,CreateDate,UpdateUserID,UpdateDate,InOutUserID,InStoreHouseID,Usage,MaterialApplyClassify,ReviewerIDs,FromBillId,ManuBillNo,IsCheck,TaskCheckStatus,Remark)");
                    // BusinessFlag is always 9015, InOutUserID repeats DrawUserID, and
                    // InStoreHouseID repeats StoreHouseID; a classification of 0 or less is stored
                    // as 1, and numeric fields go in unquoted while text fields are escaped and
                    // quoted.
                    sqlbuid.AppendFormat(@" select '{0}',{1},'{2}','{3}',{4},'{5}','{6}',{7},getdate(),{8},GETDATE(),{9},{10},'{11}','{12}','{13}','{14}','{15}','{16}','{17}','{18}'", EscapeSql(main.BillNo), main.StoreHouseID, "9015", EscapeSql(main.DrawDepartmentID), main.DrawUserID, EscapeSql(main.InOutOpdate), EscapeSql(main.CostDeparmetID), updateUserId, updateUserId, main.DrawUserID, main.StoreHouseID, EscapeSql(main.Usage), main.MaterialApplyClassify > 0 ? main.MaterialApplyClassify : 1, EscapeSql(main.ReviewerIDs), PublicFuction.CNullToInt(main.FromBillId), EscapeSql(PublicFuction.CNullToStr(main.ManuBillNo)), billSourceParam, billSource, EscapeSql(main.Remark));
                    sqlbuid.AppendLine("");
                    // SCOPE_IDENTITY captures the new header ID, and every detail insert and the
                    // reference insert that follow use it.
                    sqlbuid.AppendLine(@" SELECT @StoreHouseBillID=SCOPE_IDENTITY()");
                    //插入从体
                    for (int i = 0; i < list.Count; i++)
                    {
                        StoreHouseBillDetailEntity detail = list[i];
                        sqlbuid.AppendLine(" INSERT INTO dbo.SH_StoreHouseBillDetail(StoreHouseBillID,OrderID,MaterialID,BatchNo,Amount,Price,Balance,UpdateUserID,UpdateDate,DrawUserID,FromDetialID,Remark,NoTaxPrice, NoTaxAmount)");
                        sqlbuid.AppendFormat(@" Select @StoreHouseBillID,{0},ID,'{1}',{2},{3},{4},{5},GETDATE(),{6},{7},'{8}','{9}','{10}'", i + 1, EscapeSql(detail.BatchNo), detail.Amount, detail.Price, detail.Balance, updateUserId, main.DrawUserID, detail.FromDetialID, EscapeSql(detail.Remark), PublicFuction.CNullToDec(detail.NoTaxPrice), PublicFuction.CNullToDec(detail.NoTaxAmount));
                        // MaterialID comes from SH_Material by MaterialCode, so a code with no
                        // match inserts no detail row, and a code that matches several materials
                        // inserts one row for each.
                        sqlbuid.AppendFormat(@" FROM dbo.SH_Material WHERE MaterialCode='{0}'", EscapeSql(detail.MaterialCode));
                    }
                    sqlbuid.AppendLine("");
                    // This SELECT returns the new ID to SaveApplyUserList; the statements appended
                    // after it only assign variables or insert rows.
                    sqlbuid.AppendLine("SELECT @StoreHouseBillID as StoreHouseBillID");
                }
                else
                {
                    // On edit, the known ID goes into the variable so the shared freeze block
                    // below can use it.
                    sqlbuid.AppendLine(" SELECT @StoreHouseBillID=" + StoreHouseBillID);
                    if (applyNeedApprove != 1)
                    {
                        if (isNoCheck == 0)
                        {
                            // Before the old details are deleted, each of them releases its frozen
                            // stock: its Amount is subtracted from FreezeAmount on the balance row
                            // with the same material, store and batch, where the batch is read
                            // from the detail that FromDetialID points to. Lines whose batch
                            // resolves to null match no balance row.
                            strDetailMinus = @" DECLARE @TempDetail TABLE(
	                                            ID BIGINT IDENTITY,
	                                            StoreHouseID BIGINT,
	                                            MaterialID BIGINT,
	                                            Amount DECIMAL(18,4),
	                                            BatchNo VARCHAR(100)
                                            )
                                            INSERT INTO @TempDetail(StoreHouseID,MaterialID,Amount,BatchNo)
                                            SELECT b.StoreHouseID,a.MaterialID,a.Amount,c.BatchNo
                                            FROM SH_StoreHouseBillDetail a WITH(NOLOCK)
                                            INNER JOIN SH_StoreHouseBill b WITH(NOLOCK) ON a.StoreHouseBillID=b.ID
                                            LEFT JOIN SH_StoreHouseBillDetail c WITH(NOLOCK) ON c.ID=a.FromDetialID
                                            WHERE  b.ID=@StoreHouseBillID

                                            DECLARE @Count INT,@index INT
                                            SELECT @Count=COUNT(*) FROM @TempDetail
                                            SELECT @index=1

                                            WHILE(@index<=@Count)
                                            BEGIN
	                                            SELECT @StoreHouseID=StoreHouseID,@MaterialID=MaterialID,@Amount=Amount,@BatchNo=BatchNo FROM @TempDetail WHERE ID=@index
	
	                                            UPDATE SH_MaterialBalance SET FreezeAmount=FreezeAmount - @Amount WHERE MaterialID=@MaterialID AND StoreHouseID=@StoreHouseID AND BatchNo=@BatchNo 

	                                            SELECT @index=@index+1
                                            END";

                            sqlbuid.AppendLine(strDetailMinus);
                        }
                    }

                    // The header update leaves BillNo, MaterialApplyClassify, FromBillId and
                    // ManuBillNo as they were.
                    sqlbuid.AppendLine(" UPDATE dbo.SH_StoreHouseBill SET ");
                    sqlbuid.AppendFormat(@"StoreHouseID={0}", main.StoreHouseID).AppendLine("");
                    sqlbuid.AppendFormat(@",DrawDepartmentID='{0}'", EscapeSql(main.DrawDepartmentID)).AppendLine("");
                    sqlbuid.AppendFormat(@",DrawUserID={0}", main.DrawUserID).AppendLine("");
                    sqlbuid.AppendFormat(@",InOutOpdate='{0}'", EscapeSql(main.InOutOpdate)).AppendLine("");
                    sqlbuid.AppendFormat(@",CostDeparmetID='{0}'", EscapeSql(main.CostDeparmetID)).AppendLine("");
                    sqlbuid.AppendFormat(@",InStoreHouseID={0}", main.StoreHouseID).AppendLine("");
                    sqlbuid.AppendFormat(@",InOutUserID={0}", main.DrawUserID).AppendLine("");
                    sqlbuid.AppendFormat(@",Usage='{0}'", EscapeSql(main.Usage)).AppendLine("");
                    sqlbuid.AppendFormat(@",ReviewerIDs='{0}'", EscapeSql(main.ReviewerIDs)).AppendLine("");
                    sqlbuid.AppendFormat(@",Remark='{0}'", EscapeSql(main.Remark)).AppendLine("");
                    sqlbuid.AppendLine(" WHERE ID=" + StoreHouseBillID);//当修改的时候，需要把之前的全删除掉
                    // All existing details are deleted and the full list is inserted again, so
                    // OrderID is renumbered from 1 on every save.
                    sqlbuid.AppendLine(" delete from SH_StoreHouseBillDetail where StoreHouseBillID=" + StoreHouseBillID);
                    for (int i = 0; i < list.Count; i++)
                    {
                        StoreHouseBillDetailEntity detail = list[i];
                        sqlbuid.AppendLine(" INSERT INTO dbo.SH_StoreHouseBillDetail(StoreHouseBillID,OrderID,MaterialID,BatchNo,Amount,Price,Balance,UpdateUserID,UpdateDate,DrawUserID,FromDetialID,Remark,NoTaxPrice,NoTaxAmount)");
                        // Placeholder {7} is the existing bill ID written as a literal, where the
                        // insert branch uses @StoreHouseBillID.
                        sqlbuid.AppendFormat(@" Select {7},{0},ID,'{1}',{2},{3},{4},{5},GETDATE(),{6},{8},'{9}','{10}','{11}'", i + 1, EscapeSql(detail.BatchNo), detail.Amount, detail.Price, detail.Balance, updateUserId, main.DrawUserID, StoreHouseBillID, detail.FromDetialID, EscapeSql(detail.Remark), PublicFuction.CNullToDec(detail.NoTaxPrice), PublicFuction.CNullToDec(detail.NoTaxAmount));
                        sqlbuid.AppendFormat(@" FROM dbo.SH_Material WHERE MaterialCode='{0}'", EscapeSql(detail.MaterialCode));
                        sqlbuid.AppendLine("");
                    }
                    sqlbuid.AppendLine("");
                    sqlbuid.AppendFormat(" SELECT {0} as StoreHouseBillID", StoreHouseBillID);

                }

                // After the details are written, the current lines freeze their amounts again,
                // e.g. an old line of 5 with FreezeAmount 12 is released to 7, then a new line of
                // 8 brings it to 15; the names @TempDetail2, @Count2 and @index2 are needed
                // because the edit branch may already have declared @TempDetail in the same batch.
                if (applyNeedApprove != 1)
                {
                    if (isNoCheck == 0)
                    {
                        strDetailMinus = @" DECLARE @TempDetail2 TABLE(
	                                            ID BIGINT IDENTITY,
	                                            StoreHouseID BIGINT,
	                                            MaterialID BIGINT,
	                                            Amount DECIMAL(18,4),
	                                            BatchNo VARCHAR(100)
                                            )
                                            INSERT INTO @TempDetail2(StoreHouseID,MaterialID,Amount,BatchNo)
                                            SELECT b.StoreHouseID,a.MaterialID,a.Amount,c.BatchNo
                                            FROM SH_StoreHouseBillDetail a WITH(NOLOCK)
                                            INNER JOIN SH_StoreHouseBill b WITH(NOLOCK) ON a.StoreHouseBillID=b.ID
                                            LEFT JOIN SH_StoreHouseBillDetail c WITH(NOLOCK) ON c.ID=a.FromDetialID
                                            WHERE  b.ID=@StoreHouseBillID

                                            DECLARE @Count2 INT,@index2 INT
                                            SELECT @Count2=COUNT(*) FROM @TempDetail2
                                            SELECT @index2=1

                                            WHILE(@index2<=@Count2)
                                            BEGIN
	                                            SELECT @StoreHouseID=StoreHouseID,@MaterialID=MaterialID,@Amount=Amount,@BatchNo=BatchNo FROM @TempDetail2 WHERE ID=@index2
	
	                                            UPDATE SH_MaterialBalance SET FreezeAmount=FreezeAmount+@Amount WHERE MaterialID=@MaterialID AND StoreHouseID=@StoreHouseID AND BatchNo=@BatchNo 

	                                            SELECT @index2=@index2+1
                                            END";

                        sqlbuid.AppendLine(strDetailMinus);
                    }
                }

                // Only a new bill from one of the three listed tables with a positive BusinessID
                // is linked back to that business record, through @StoreHouseBillID; TableName can
                // only be one of those three literals here.
                if ((main.TableName == "SR_Services" || main.TableName == "Wygl_Equip_Maintain" || main.TableName == "Wygl_Equip_Maintenance") && StoreHouseBillID == 0 && PublicFuction.CNullToInt64(main.BusinessID) > 0)
                {
                    //添加物业报修或物业维保的引用
                    sqlbuid.AppendLine(" INSERT INTO Wygl_Charge_Business_RefDetail(BusinessTableName,BusinessID,ReferTableName,ReferID) VALUES('" + main.TableName + "'," + PublicFuction.CNullToInt64(main.BusinessID) + ",'SH_StoreHouseBill',@StoreHouseBillID) ");
                }
                strSql = sqlbuid.ToString();
            }
            catch (Exception ex)
            {
                // Any exception while building the batch makes the method return an empty string.
                strSql = "";
            }
            return strSql;
        }



        /// <summary>
        /// 查询用户管理部门
        /// </summary>
        /// <param name="UserID"></param>
        /// <returns></returns>
        private string QueryUserManageDepartmentsID(string UserID)
        {
            // The user ID is passed as a parameter; the method returns ManageDepartmentsID only
            // when exactly one permission row exists, and with zero or several rows it returns two
            // single quotes, an empty SQL string literal.
            ParameterList parameterlist = new ParameterList();
            parameterlist.addParameter("@UserID", SqlDbType.VarChar, 100, UserID);
            string strSql = "SELECT * FROM System_UserPermission WHERE UserID=@UserID";
            DataTable dt = new DataTable();
            DataSource.Query(strSql, parameterlist, dt);
            if (dt.Rows.Count == 1)
            {
                return dt.Rows[0]["ManageDepartmentsID"].ToString();
            }
            return "''";
        }

        /// <summary>
        /// 事务实体
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        private string GetTranSql(string sql)
        {
            string ex = "select Error_number() as ErrorNumber, Error_severity() as ErrorSeverity,Error_state() as ErrorState ,Error_Procedure() as ErrorProcedure , Error_line() as ErrorLine,Error_message() as ErrorMessage \r\n";

            // Wraps the statements in a transaction inside TRY/CATCH; on error the CATCH block
            // returns one row of error details and rolls back if a transaction is open, otherwise
            // the open transaction is committed.
            sql = "BEGIN TRANSACTION \r\nBEGIN TRY  \r\n" + sql + " \r\nEND TRY  \r\nbegin catch \r\n" + ex + "if(@@trancount>0)  rollback TRANSACTION \r\nend catch \r\nif(@@trancount>0) \r\nCOMMIT TRANSACTION";
            return sql;

        }

        /// <summary>
        /// Lists bills with flag 9015 where TaskID is positive and TaskCheckStatus is 2, or where
        /// IsCheck is 1. A bill drops out if its BillNo appears as BatchNo on a detail of a bill
        /// with flag 9005, 9006, 9007, 9016 or 9017 (narrowed by strWhere). It also drops out if
        /// any of its lines is fully covered, e.g. a line of 10 answered by linked lines of 4 and 6
        /// sums to 10 and excludes it, while 4 and 5 keeps it. condition is appended last and must
        /// begin with AND.
        /// </summary>
        public DataTable GetCheckedBillNo(string condition,string strWhere)
        {
            string sql = @"
                SELECT a.BillNo,a.ID,b.AncestorName AS DepartmentName,'' AS StoreHouseName
                FROM SH_StoreHouseBill a WITH(NOLOCK)
                LEFT JOIN dbo.System_Department b WITH(NOLOCK) ON a.DrawDepartmentID=b.DepartmentID
                LEFT JOIN dbo.System_Users c WITH(NOLOCK) ON a.DrawUserID=c.UserID
                WHERE a.BusinessFlag='9015' AND ((ISNULL(a.TaskID,0) > 0  AND isnull(a.TaskCheckStatus,0)=2) OR a.IsCheck=1)
                AND a.BillNo NOT IN(
	                SELECT m.BatchNo FROM dbo.SH_StoreHouseBillDetail m
	                INNER JOIN SH_StoreHouseBill n ON m.StoreHouseBillID=n.ID
	                WHERE n.BusinessFlag IN('9005','9006','9007','9016','9017')" + strWhere + @"
                )
            AND A.ID NOT IN
            (SELECT C.ID FROM SH_StoreHouseBillDetail a 
            LEFT JOIN SH_StoreHouseBillDetail b ON a.ApplyBillDetailID=b.ID
            LEFT JOIN SH_StoreHouseBill c ON b.StoreHouseBillID = c.ID
            WHERE ISNULL(a.ApplyBillDetailID,0) <> 0
            GROUP BY B.ID,C.ID,b.Amount
            HAVING SUM(a.Amount) >= b.Amount)
            " + condition;

            int companyID = new SystemCompany().CompanyID;
            // For company ID 206 a different query is used: a bill is kept if one of its lines is
            // only partly covered by linked lines, or if it has a line that no detail references
            // through ApplyBillDetailID; strWhere is not used in this form.
            if (companyID == 206)
            {
                sql = @"
                SELECT a.BillNo,a.ID,b.AncestorName AS DepartmentName,'' AS StoreHouseName
                FROM SH_StoreHouseBill a WITH(NOLOCK)
                LEFT JOIN dbo.System_Department b WITH(NOLOCK) ON a.DrawDepartmentID=b.DepartmentID
                LEFT JOIN dbo.System_Users c WITH(NOLOCK) ON a.DrawUserID=c.UserID
                WHERE a.BusinessFlag='9015' AND ((ISNULL(a.TaskID,0) > 0  AND isnull(a.TaskCheckStatus,0)=2) OR a.IsCheck=1)
             
              
            AND (A.ID  IN
            ( SELECT C.ID FROM SH_StoreHouseBillDetail a 
            LEFT JOIN SH_StoreHouseBillDetail b ON a.ApplyBillDetailID=b.ID
            LEFT JOIN SH_StoreHouseBill c ON b.StoreHouseBillID = c.ID
            WHERE ISNULL(a.ApplyBillDetailID,0) <> 0
            GROUP BY B.ID,C.ID,b.Amount
            HAVING SUM(a.Amount) < b.Amount)
 or
            A.ID  IN(
              select a.StoreHouseBillID from SH_StoreHouseBillDetail a
            left join SH_StoreHouseBill b on b.ID=a.StoreHouseBillID where b.BusinessFlag='9015' and  ISNULL(a.ApplyBillDetailID,0)=0
            and  a.ID not in (select  distinct ISNULL(ApplyBillDetailID,0) from SH_StoreHouseBillDetail)
            ))
            " + condition;
            }
            
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// Returns the header of one bill with flag 9015, with department names taken from
        /// AncestorName and CompanyName joined from CRM_PurveyCompany on StoreHouseID; the numeric
        /// ID is compared as a quoted literal.
        /// </summary>
        public DataTable GetCosDepartmentInfo(long storeHouseBillID)
        {
            System.Text.StringBuilder strSql = new StringBuilder();
            strSql.AppendLine(@"SELECT a.DrawDepartmentID,c.AncestorName AS DrawDepartmentName,b.AncestorName as CostDeparmetName,a.CostDeparmetID,a.DrawUserID,u.UserName AS DrawUserName,a.StoreHouseID,e.CompanyName");
            strSql.AppendLine("FROM dbo.SH_StoreHouseBill a WITH(NOLOCK)");
            strSql.AppendLine("LEFT JOIN dbo.System_Department b WITH(NOLOCK) ON a.CostDeparmetID=b.DepartmentID");
            strSql.AppendLine("LEFT JOIN dbo.System_Department c WITH(NOLOCK) ON a.DrawDepartmentID=c.DepartmentID");
            strSql.AppendLine("LEFT JOIN dbo.System_Users u ON u.UserID=a.DrawUserID");
            strSql.AppendLine("LEFT JOIN dbo.CRM_PurveyCompany e ON a.StoreHouseID=e.ID");
            strSql.AppendLine("WHERE a.BusinessFlag='9015' AND a.ID='" + storeHouseBillID + "'");

            DataTable dt = new DataTable();
            DataSource.Query(strSql.ToString(), null, dt);
            return dt;
        }
        /// <summary>
        /// Walks the bill's detail lines in order and computes stock left as balance Amount minus
        /// FreezeAmount minus the line amount, with the batch taken from the FromDetialID source
        /// line; e.g. 20 minus 12 minus 10 gives -2. The first negative result returns that line's
        /// code and name and stops the loop with BREAK, and if no line is short, no row comes back.
        /// </summary>
        public DataTable GetMaterialBalance(long storeHouseBillID)
        {
            string sql = @"DECLARE @TempDetail TABLE(
                ID BIGINT IDENTITY,
                StoreHouseID BIGINT,
                MaterialID BIGINT,
                Amount DECIMAL(18,4),
                BatchNo VARCHAR(100),
                MaterialCode VARCHAR(100),
                MaterialName VARCHAR(100)
            )
            INSERT INTO @TempDetail(StoreHouseID,MaterialID,Amount,BatchNo,MaterialCode,MaterialName)
            SELECT b.StoreHouseID,a.MaterialID,a.Amount,c.BatchNo,m.MaterialCode,m.MaterialName
            FROM SH_StoreHouseBillDetail a
            INNER JOIN SH_StoreHouseBill b ON a.StoreHouseBillID=b.ID
            LEFT JOIN SH_StoreHouseBillDetail c ON c.ID=a.FromDetialID
            LEFT JOIN dbo.SH_Material m ON m.ID=a.MaterialID
            WHERE b.ID=" + storeHouseBillID +
        @"

            DECLARE @Count INT,@index INT
            SELECT @Count=COUNT(*) FROM @TempDetail
            SELECT @index=1

            WHILE(@index<=@Count)
            BEGIN
                DECLARE @StoreHouseID BIGINT,@MaterialID BIGINT,@Amount DECIMAL(18,4),@BatchNo VARCHAR(100),@LeftAmount DECIMAL(18,4),@MaterialName VARCHAR(100),@MaterialCode VARCHAR(100)
                SELECT @StoreHouseID=StoreHouseID,@MaterialID=MaterialID,@Amount=Amount,@BatchNo=BatchNo,@MaterialCode=MaterialCode,@MaterialName=MaterialName FROM @TempDetail WHERE ID=@index

	            SELECT @LeftAmount=Amount-FreezeAmount-@Amount FROM SH_MaterialBalance WITH(NOLOCK) WHERE MaterialID=@MaterialID AND StoreHouseID=@StoreHouseID AND BatchNo=@BatchNo
	
	            IF(ISNULL(@LeftAmount,0)<0)
	            BEGIN
		            SELECT @MaterialCode MaterialCode,@MaterialName AS MaterialName
		            BREAK
	            END
                SELECT @index=@index+1
            END";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// All three inputs are parameters; the batch always ends with one row, and any user or
        /// department that is not found stays null in it.
        /// </summary>
        public DataTable GetInitSLData(string account, string drawDepartmentID, string costDepartmentID)
        {
            ParameterList parameterlist = new ParameterList();
            parameterlist.addParameter("@Account", SqlDbType.VarChar, 100, account);
            parameterlist.addParameter("@DrawDepID", SqlDbType.VarChar, 100, drawDepartmentID);
            parameterlist.addParameter("@CostDepID", SqlDbType.VarChar, 100, costDepartmentID);

            // Each department ID is the text before the first hyphen, with a fixed URI-style
            // prefix removed; if there is no hyphen, CHARINDEX returns 0, SUBSTRING yields an
            // empty string, and no department matches.
            string sql = @"
                DECLARE @UserID BIGINT,@UserName VARCHAR(100),@DrawDepartmentID VARCHAR(100),@DrawDepartmentName varchar(100),@CostDepartmentID VARCHAR(100),@CostDepartmentName varchar(100)
                SELECT @UserID=UserID,@UserName=UserName FROM dbo.System_Users WITH(NOLOCK) WHERE Account=@Account

                SELECT @DrawDepartmentID=DepartmentID,@DrawDepartmentName=AncestorName FROM dbo.System_Department 
                WITH(NOLOCK) WHERE DepartmentID=Replace(Substring(@DrawDepID,0,charindex('-',@DrawDepID)),'ObtelixOU://','')

                SELECT @CostDepartmentID=DepartmentID,@CostDepartmentName=AncestorName FROM dbo.System_Department 
                WITH(NOLOCK) WHERE DepartmentID=Replace(Substring(@CostDepID,0,charindex('-',@CostDepID)),'ObtelixOU://','')

                SELECT @UserID AS UserID,@UserName UserName,
                @DrawDepartmentID AS DrawDepartmentID,@DrawDepartmentName AS DrawDepartmentName,
                @CostDepartmentID AS CostDepartmentID,@CostDepartmentName AS CostDepartmentName
            ";
            DataTable dt = new DataTable();
            DataSource.Query(sql, parameterlist, dt);
            return dt;
        }
        /// <summary>
        /// Header values that GetUpdateSql writes into SH_StoreHouseBill; TableName and BusinessID
        /// also decide the classification of a new bill and whether it is linked back to a business
        /// record.
        /// </summary>
        public class SH_StoreHouseBillEntity
        {
            public long ID { get; set; }
            public string BillNo { get; set; }
            public long TaskID { get; set; }
            public long DrawUserID { get; set; }
            public string InOutOpdate { get; set; }
            public string DrawDepartmentID { get; set; }
            public string CostDeparmetID { get; set; }
            public long StoreHouseID { get; set; }
            public string Usage { get; set; }
            /// <summary>
            /// Compared with SR_Services, Wygl_Equip_Maintain and Wygl_Equip_Maintenance; for a new
            /// bill it sets MaterialApplyClassify and decides whether a reference row is inserted.
            /// </summary>
            public string TableName { get; set; }
            /// <summary>
            /// 用于物业模块领用
            /// </summary>
            public string BusinessID { get; set; }
            /// <summary>
            /// 0:默认,1:空调机组,2:物业维修,3:设施管理
            /// </summary>
            public long MaterialApplyClassify { get; set; }
            /// <summary>
            /// Written as a quoted, escaped string both on insert and on update.
            /// </summary>
            public string ReviewerIDs { get; set; }
            
            /// <summary>
            /// 单据来源 0默认 1 审批通过，推送来源 2收货
            /// </summary>
            public int BillSource { get; set; } 
            
            /// <summary>
            /// Converted with CNullToInt and inserted unquoted; edits leave it unchanged.
            /// </summary>
            public long FromBillId { get; set; }
            /// <summary>
            /// Converted to a string and escaped on insert only; the update statement does not
            /// touch it.
            /// </summary>
            public string ManuBillNo { get; set; }
            public string Remark { get; set; }
        }
    }
}
