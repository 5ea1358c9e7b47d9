/*
 * Handles warehouse bill work in several steps: deleting draw bills, approving and un-approving
 * application bills, checking and listing settlements held in a workflow database, numbering bills
 * and settlements, saving confirmation data, and querying inbound stock. Most methods build one
 * SQL batch, run it through DataSource.Query or Execute, and read the first cell of the first row
 * as a status code, count or generated number. Comma-separated ID strings pass through ParseIdList
 * before they are spliced into IN lists. In the write batches, a failed guard selects -1 or -2 and
 * success selects 1, and that value replaces ReturnCode.Code. Approval and un-approval call
 * SH_MobileMsgPush only after a positive code.
 */
using COSystemLib;
using COSystemLib.Base;
using System;
using System.Data;
using System.Text;
using System.Linq;

namespace WyglClass.StoreHouse
{
    public partial class StoreHouseBill : BusinessBase
    {
        /// <summary>
        /// 删除领料单信息
        /// </summary>
        /// <param name="storeHouseBillID"></param>
        /// <returns></returns>
        public ReturnCode DelDrawBill(string storeHouseBillID, int ServiceType = 0)
        {
            string sql = "";
            // Normalizes the ID list before it is spliced into several IN clauses below, e.g. " 5,
            // 7,," becomes "5,7"; a non-numeric entry makes long.Parse throw before any query
            // runs.
            string billIDs = ParseIdList(storeHouseBillID);

            // The parameter is read as an int, and only the value 1 counts as enabled in the test
            // below.
            int IsMaterialCanRepOut = PublicFuction.CNullToInt(new COSystemLib.Ado.SystemParamValue().getParamValue("30502020", "23"));

            // Loads the workflow business row for this business code; only its Status column is
            // used.
            var busiWFs = "Select A.* From WF_Business A  Where A.BusinessCode =30502023";

            var busiWFStatus = new DataTable();
            DataSource.Query(busiWFs, null, busiWFStatus);

            // Becomes 1 only when a row exists and its Status is 1; an empty result gives 0.
            var DoubleMaterialOut = busiWFStatus.Rows.Count > 0 && PublicFuction.CNullToInt(busiWFStatus.Rows[0]["Status"]) == 1 ? 1 : 0;

            //如果不能待冲料出库，把冻结数量加回去
            if (IsMaterialCanRepOut != 1 && DoubleMaterialOut == 0)
            {
                // Builds the freeze-release script. It copies every detail of the listed bills
                // into a table variable, taking the batch number from the source detail that
                // FromDetialID points to. It then walks the rows by identity ID from 1 to the
                // count and subtracts each Amount from FreezeAmount on the matching balance row. A
                // detail with no source detail gets a NULL batch number, and the equality test
                // then matches no balance row. When either flag is on, sql stays empty and
                // balances are left alone.
                sql = @" DECLARE @BatchNo VARCHAR(100),@MaterialID Bigint,@StoreHouseID BIGINT, @Amount DECIMAL(18,4) 
                                        DECLARE @TempDetail TABLE(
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
                                            WHERE  b.ID IN(" + billIDs + @")

                                            DECLARE @Count INT,@index INT
                                            SELECT @Count=COUNT(*) FROM @TempDetail
                                            SELECT @index=1

                                            WHILE(@index<=@Count)
                                            BEGIN
	                                            SELECT @StoreHouseID=StoreHouseID,@MaterialID=MaterialID,@Amount=Amount,@BatchNo=BatchNo FROM @TempDetail WHERE ID=@index
	
	                                            UPDATE SH_MaterialBalance SET FreezeAmount=FreezeAmount - @Amount WHERE MaterialID=@MaterialID AND StoreHouseID=@StoreHouseID AND BatchNo=@BatchNo 

	                                            SELECT @index=@index+1
                                            END";

            }

            // The guard, the optional freeze release and the deletes go into one batch. The freeze
            // script is placed inside the ELSE branch, so it runs only when the guard passes.
            StringBuilder stringBuilder = new StringBuilder();

            //物料处置单-判断是否已被其他单子使用 2021-09-09
            if (ServiceType == 4)
            {
                // For service type 4, sums the Amount of every detail whose ApplyBillDetailID
                // points at a detail of these bills. For example, a later detail of 3 units
                // referencing bill 5 gives @OutAmount 3, so the batch returns -2 and deletes
                // nothing.
                stringBuilder.AppendLine("DECLARE @OutAmount DECIMAL(18,4) ");
                stringBuilder.AppendLine(" SELECT @OutAmount=ISNULL(SUM(t.Amount),0)");
                stringBuilder.AppendLine(" FROM SH_StoreHouseBillDetail a WITH(NOLOCK)");
                stringBuilder.AppendLine(" LEFT JOIN (SELECT ApplyBillDetailID,SUM(Amount) Amount FROM SH_StoreHouseBillDetail WITH(NOLOCK) GROUP BY ApplyBillDetailID) t ON a.ID=t.ApplyBillDetailID");
                stringBuilder.AppendLine(" WHERE a.StoreHouseBillID IN(" + billIDs + ")");
                stringBuilder.AppendLine("IF @OutAmount> 0 ");
                stringBuilder.AppendLine("BEGIN");
                stringBuilder.AppendLine("     SELECT -2");
                stringBuilder.AppendLine("END");
                stringBuilder.AppendLine("ELSE");
                stringBuilder.AppendLine("BEGIN");
                stringBuilder.AppendLine(sql);
                // Details are deleted before their headers in both branches.
                stringBuilder.AppendLine("     DELETE FROM SH_StoreHouseBillDetail WHERE StoreHouseBillID IN(" + billIDs + ")");
                stringBuilder.AppendLine("     DELETE FROM SH_StoreHouseBill WHERE ID IN(" + billIDs + ")");
                stringBuilder.AppendLine("     SELECT 1");
                stringBuilder.AppendLine("END");
            }
            else
            {
                // For other service types, one listed bill with a TaskCheckStatus other than 0
                // blocks the whole list with -1.
                stringBuilder.AppendLine("IF EXISTS(SELECT 1 FROM SH_StoreHouseBill WITH(NOLOCK) WHERE TaskCheckStatus != 0 AND ID IN(" + billIDs + "))");
                stringBuilder.AppendLine("BEGIN");
                stringBuilder.AppendLine("     SELECT -1");
                stringBuilder.AppendLine("END");
                stringBuilder.AppendLine("ELSE");
                stringBuilder.AppendLine("BEGIN");
                stringBuilder.AppendLine(sql);
                stringBuilder.AppendLine("     DELETE FROM SH_StoreHouseBillDetail WHERE StoreHouseBillID IN(" + billIDs + ")");
                stringBuilder.AppendLine("     DELETE FROM SH_StoreHouseBill WHERE ID IN(" + billIDs + ")");
                stringBuilder.AppendLine("     SELECT 1");
                stringBuilder.AppendLine("END");
            }

            DataTable dt = new DataTable();
            // Keeps the ReturnCode from Query but replaces its Code with the batch's selected
            // value (1, -1 or -2) when a row comes back; otherwise Query's own code is returned.
            ReturnCode rc = DataSource.Query(stringBuilder.ToString(), null, dt);
            if (dt.Rows.Count > 0)
            {
                int code = PublicFuction.CNullToInt(dt.Rows[0][0]);
                rc.Code = code;
            }
            return rc;
        }

        /// <summary>
        /// 验证系统是否已经接收(验证数据是否已经同步)
        /// </summary>
        /// <param name="batchNo">系统审批表主键</param>
        /// <returns></returns>
        public int CheckIsSL(string batchNo)
        {
            // Returns how many bills have this BillNo with BusinessFlag '9015'. A null batchNo is
            // searched as an empty string, and an empty result gives 0.
            int result = 0;
            var sql = @"SELECT count(1) FROM SH_StoreHouseBill WHERE BillNo=@BillNo AND BusinessFlag='9015'";
            ParameterList param = new ParameterList();
            param.addParameter("@BillNo", System.Data.SqlDbType.NVarChar, 200, batchNo ?? "");
            DataTable dt = new DataTable();
            DataSource.Query(sql, param, dt);
            if (dt.Rows.Count > 0)
            {
                result = PublicFuction.CNullToInt(dt.Rows[0][0]);
            }
            return result;
        }

        /// <summary>
        /// 通过申请单生成出库单和引用关系
        /// </summary>
        /// <param name="storeHouseBillID"></param>
        /// <param name="CheckUserID"></param>
        /// <returns></returns>
        public ReturnCode CheckApplyBill(string storeHouseBillID, string CheckUserID, int StoreHouseType)
        {
            // This single long drives the copy and the message push, while the final UPDATE uses
            // ParseIdList on the same string.
            long applyBillID = PublicFuction.CNullToInt64(storeHouseBillID);

            // An outbound bill is generated only when the first parameter is not 1 and the second
            // is 1; otherwise the batch only marks the application as checked.
            int IsMaterialCanRepOut = PublicFuction.CNullToInt(new COSystemLib.Ado.SystemParamValue().getParamValue("30502020", "23"));
            int IsCreateOut = PublicFuction.CNullToInt(new COSystemLib.Ado.SystemParamValue().getParamValue("30502020", "108"));
            string RoleCode = "";

            //申请单生成出库单 增加引用关系
            StringBuilder strSqlIn = new StringBuilder();
            strSqlIn.AppendLine("DECLARE @OutBillID BIGINT");
            // If the application is already checked, the batch returns -1 and changes nothing.
            strSqlIn.AppendLine("IF EXISTS(SELECT 1 FROM SH_StoreHouseBill WHERE  IsCheck = 1 AND ID=@ApplyBillID)");
            strSqlIn.AppendLine("BEGIN");
            strSqlIn.AppendLine("     SELECT -1");
            strSqlIn.AppendLine("END");
            strSqlIn.AppendLine("ELSE");
            strSqlIn.AppendLine("BEGIN");
            if (IsMaterialCanRepOut != 1 && IsCreateOut == 1)
            {
                long UpdateUserID = 0;
                // Finds the manager user of the bill's warehouse by comparing SHManageUserID with
                // UserID cast to text.
                string actuitySql = "SELECT sumu.UserID,b.InOutUserID\r\n                            FROM SH_StoreHouseBill b WITH(NOLOCK)\r\n                            LEFT JOIN SH_StoreHouse sh WITH(NOLOCK) ON b.StoreHouseID = sh.ID\r\n                            LEFT JOIN System_Users sumu WITH(NOLOCK) ON sh.SHManageUserID = cast(sumu.UserID AS VARCHAR(50))\r\n                            WHERE b.ID = " + applyBillID;
                DataTable actuityDt = new DataTable();
                DataSource.Query(actuitySql, null, actuityDt);
                if (actuityDt != null && actuityDt.Rows.Count > 0)
                {
                    // Uses the manager's UserID when it is positive, otherwise the bill's
                    // InOutUserID; if no row comes back, it stays 0.
                    UpdateUserID = PublicFuction.CNullToInt64(actuityDt.Rows[0]["UserID"]) > 0 ? PublicFuction.CNullToInt64(actuityDt.Rows[0]["UserID"]) : PublicFuction.CNullToInt64(actuityDt.Rows[0]["InOutUserID"]);
                }
                // A StoreHouseType of 3 picks a different code type for the number rule. The
                // result is split on '&' and its first three parts are passed to ConfirmRoleCode,
                // so fewer than three parts throws IndexOutOfRangeException.
                RoleCode = StoreHouseType == 3 ? PublicFuction.GetRoleCode("30502103") : PublicFuction.GetRoleCode("30502025");
                RoleCode = RoleCode = PublicFuction.ConfirmRoleCode("30502025", RoleCode.Split('&')[0], RoleCode.Split('&')[1], RoleCode.Split('&')[2]);
                // When the generated number already exists, one random digit from 1 to 8 is
                // appended, because the upper bound of Random.Next is exclusive.
                if (IsExistBillNo(RoleCode))
                {
                    RoleCode = RoleCode + new Random().Next(1, 9);
                }
                // Copies the application header into a new outbound bill with BusinessFlag '9005'.
                // InOutOpdate takes the application's CreateDate, and ApplyBillID points back to
                // the application; UnCheckApplyBill tests that back link.
                strSqlIn.AppendLine(" INSERT INTO SH_StoreHouseBill(BillNo,StoreHouseID,InStoreHouseID,InOutOpdate,BusinessFlag,InOutUserID,DrawUserID,DrawDepartmentID,IsRed,CreateUserID,UpdateUserID,Remark,MaterialUsage,ManuBillNo,RepairOrderNo,DrawUName,ShareDeptID,CostDeparmetID,ApplyBillID,FileID) ");
                strSqlIn.AppendLine(" SELECT '" + RoleCode + "', StoreHouseID, InStoreHouseID, CreateDate, '9005', " + UpdateUserID + ", DrawUserID, DrawDepartmentID, IsRed, CreateUserID, UpdateUserID, Remark, MaterialUsage, ManuBillNo, RepairOrderNo, DrawUName, ShareDeptID, CostDeparmetID, @ApplyBillID, FileID ");
                strSqlIn.AppendLine(" FROM SH_StoreHouseBill WITH(NOLOCK)");
                strSqlIn.AppendLine(" WHERE ID = @ApplyBillID");
                // @@IDENTITY holds the ID of the header just inserted, so the detail copy below
                // can attach to it.
                strSqlIn.AppendLine(" SELECT @OutBillID = @@IDENTITY");
                strSqlIn.AppendLine(" INSERT INTO Sh_StoreHouseBillDetail(StoreHouseBillID,OrderID,MaterialID,BatchNo,Price,NoTaxPrice,Amount,Balance,NoTaxAmount,UpdateUserID,Remark,CostCheckItemID,DrawUserID,FromDetialID,DrawUserName,MaterialRemark,ApplyBillDetailID,Usage,MaterialCategory,UnitExchangeRatio,ActualUnit,ActualAmount)");
                // Each application detail is copied once. BatchNo is set to the application's
                // BillNo, and ApplyBillDetailID is set to the source detail's ID.
                strSqlIn.AppendLine(" SELECT @OutBillID,OrderID,MaterialID,(SELECT BillNo FROM SH_StoreHouseBill WHERE ID = @ApplyBillID),Price,NoTaxPrice,Amount,Balance,NoTaxAmount,UpdateUserID,Remark,CostCheckItemID,DrawUserID,FromDetialID,DrawUserName,MaterialRemark,ID,Usage,MaterialCategory,UnitExchangeRatio,ActualUnit,ActualAmount");
                strSqlIn.AppendLine(" FROM SH_StoreHouseBillDetail WITH(NOLOCK)");
                strSqlIn.AppendLine(" WHERE StoreHouseBillID = @ApplyBillID");
            }
            // Runs whether or not an outbound bill was generated. It sets IsCheck 1 and
            // TaskCheckStatus 2, which UnCheckApplyBill later tests.
            strSqlIn.AppendLine("     UPDATE SH_StoreHouseBill SET IsCheck=1,TaskCheckStatus=2,CheckUserID=@CheckUserID,CheckDate=GETDATE(),UpdateDate=GETDATE(),InOutOpdate=GETDATE() WHERE  ID IN(" + ParseIdList(storeHouseBillID) + ")");
            strSqlIn.AppendLine("     SELECT 1");
            strSqlIn.AppendLine("END");

            ParameterList param = new ParameterList();
            param.addParameter("@ApplyBillID", System.Data.SqlDbType.VarChar, 50, applyBillID);
            param.addParameter("@CheckUserID", System.Data.SqlDbType.VarChar, 50, CheckUserID ?? "");
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.Query(strSqlIn.ToString(), param, dt);
            if (dt.Rows.Count > 0)
            {
                int code = PublicFuction.CNullToInt(dt.Rows[0][0]);
                rc.Code = code;


                // Business kind 41 is pushed only when the batch returned a positive code; the
                // procedure's result is not read.
                if (rc.Code > 0)
                {
                    var insertParam = new COSystemLib.Base.ParameterList();
                    insertParam.addParameter("@BillID", System.Data.SqlDbType.BigInt, 8, COSystemLib.Base.PublicFuction.CNullToInt64(storeHouseBillID));
                    insertParam.addParameter("@BusinessKind", System.Data.SqlDbType.TinyInt, 2, 41);//出库单审批通过发送短消息
                    var returncodes = COSystemLib.DataSource.RunProc("SH_MobileMsgPush", insertParam);
                }

            }
            return rc;


        }

        /// <summary>
        /// 撤回通过申请单生成出库单和引用关系
        /// </summary>
        /// <param name="storeHouseBillID"></param>
        /// <returns></returns>
        public ReturnCode UnCheckApplyBill(string storeHouseBillID)
        {
            //申请单生成出库单 增加引用关系
            string billIDs = ParseIdList(storeHouseBillID);
            StringBuilder strSqlIn = new StringBuilder();
            // Returns -1 when any listed bill has neither TaskCheckStatus 2 nor IsCheck 1.
            strSqlIn.AppendLine("IF EXISTS(SELECT 1 FROM SH_StoreHouseBill WITH(NOLOCK) WHERE TaskCheckStatus != 2 AND IsCheck != 1 AND ID IN(" + billIDs + "))");
            strSqlIn.AppendLine("BEGIN");
            strSqlIn.AppendLine("     SELECT -1");
            strSqlIn.AppendLine("END");
            // Returns -2 when any bill still references these IDs through ApplyBillID, such as an
            // outbound bill created by CheckApplyBill; that bill must be gone before approval can
            // be withdrawn.
            strSqlIn.AppendLine("ELSE IF EXISTS(SELECT 1 FROM SH_StoreHouseBill WITH(NOLOCK) WHERE ApplyBillID IN(" + billIDs + "))");
            strSqlIn.AppendLine("BEGIN");
            strSqlIn.AppendLine("     SELECT -2");
            strSqlIn.AppendLine("END");
            strSqlIn.AppendLine("ELSE");
            strSqlIn.AppendLine("BEGIN");
            // Resets the approval fields so the bill returns to the state DelDrawBill accepts
            // (TaskCheckStatus 0).
            strSqlIn.AppendLine("     UPDATE SH_StoreHouseBill SET IsCheck=0,TaskCheckStatus=0,CheckUserID='',CheckDate='',UpdateDate=GETDATE() WHERE  ID IN(" + billIDs + ")");
            strSqlIn.AppendLine("     SELECT 1");
            strSqlIn.AppendLine("END");

            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.Query(strSqlIn.ToString(), null, dt);
            if (dt.Rows.Count > 0)
            {
                int code = PublicFuction.CNullToInt(dt.Rows[0][0]);
                rc.Code = code;
                if (rc.Code > 0)
                {
                    COSystemLib.Base.ParameterList param = new COSystemLib.Base.ParameterList();
                    param.addParameter("@BillID", System.Data.SqlDbType.BigInt, 8, COSystemLib.Base.PublicFuction.CNullToInt64(storeHouseBillID));
                    // Business kind 43 is sent only after a successful withdrawal; the procedure's
                    // result is ignored.
                    param.addParameter("@BusinessKind", System.Data.SqlDbType.TinyInt, 2, 43);//出库单取消审批发送短消息
                    var returncodes = COSystemLib.DataSource.RunProc("SH_MobileMsgPush", param);
                }
            }
            return rc;
        }

        /// <summary>
        /// 验证结算单是否可以结算
        /// </summary>
        /// <returns></returns>
        public int CheckIsCanSettlement(string IDs)
        {
            // Stays -1 only if the query returns no row.
            int result = -1;
            // Counts listed bills that are already tied to a settlement task or are not checked,
            // so 0 means every bill can be settled. For example, with IDs "3,4" where only bill 4
            // has SettlementTaskID 12, the result is 1.
            var sql = string.Format(@"SELECT COUNT(1) FROM dbo.SH_StoreHouseBill WHERE (SettlementTaskID > 0 or IsCheck <= 0) AND id IN ({0})", ParseIdList(IDs));
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            if (dt.Rows.Count > 0)
            {
                result = PublicFuction.CNullToInt(dt.Rows[0][0]);
            }
            return result;
        }

        /// <summary>
        /// 结算单分页查询列表
        /// </summary>
        /// <returns></returns>
        public DataTable QuerySettlementList(string strWhere, string strLeftJoin, int start, int end)
        {
            // strWhere is appended after the fixed filters and so must start with AND. strLeftJoin
            // is inserted as {4} before WHERE, and {3} is the workflow database name. Rows are
            // numbered by TaskID descending, and BETWEEN includes both ends, so start 11 and end
            // 20 gives the second page of 10. StoreHouseInBillNo joins "BillNo|ID" pairs of the
            // linked bills with commas, and STUFF removes the leading comma. FormatTotalAmount is
            // returned empty.
            var sql = string.Format(@"SELECT * FROM (
                                        SELECT ROW_NUMBER() OVER (ORDER BY T.TaskID desc) AS RowIndex,T.* FROM
                                        (
                                        SELECT b.State,s.SettlementCode,s.TaskID,s.Number,s.Department,s.DraftPerson,s.CreateDate,s.物料属于3 AS Purvey,s.合计金额 AS TotalAmount,'' AS FormatTotalAmount
                                        ,(SELECT stuff((SELECT ','+BillNo+'|'+CONVERT(VARCHAR(30),ID) FROM dbo.SH_StoreHouseBill WITH(NOLOCK) WHERE SettlementTaskID=s.TaskID FOR XML PATH('')),1,1,'')) StoreHouseInBillNo
                                        FROM [{3}].dbo.BPM_标准_物料申购审核 s  WITH(NOLOCK)
                                        LEFT JOIN [{3}].dbo.BPMInstTasks b  WITH(NOLOCK) ON b.TaskID=s.TaskID
                                        /*LEFT JOIN System_Department d  WITH(NOLOCK) ON s.Department=d.AncestorName*/
                                        LEFT JOIN System_Department d  WITH(NOLOCK) ON Replace(Substring(s.DepartmentFullName,0,charindex('-',s.DepartmentFullName)),'ObtelixOU://','')=d.DepartmentID
                                        LEFT JOIN System_Users u WITH(NOLOCK) ON u.Account=s.DraftAccount
                                        {4}
                                        WHERE 1=1 and s.IsSettlement=1 and b.State in ('Running   ','Approved  ') {0}
                                        )T )TT
                                        WHERE RowIndex BETWEEN {1} AND {2} ", strWhere, start, end, COSystemLib.BPMWorkFlow.BPMDBSetting.DBName, strLeftJoin);
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// 结算单分页查询数量
        /// </summary>
        /// <returns></returns>
        public int QuerySettlementListCount(string strWhere, string strLeftJoin)
        {
            int result = 0;
            // Uses the same FROM, joins and filters as QuerySettlementList so the total matches
            // the paged rows, but the placeholders are numbered differently ({1} database, {2}
            // extra join). A change to one query must be made in both.
            var sql = string.Format(@"SELECT COUNT(1)
                                        FROM [{1}].dbo.BPM_标准_物料申购审核 s WITH(NOLOCK)
                                        LEFT JOIN [{1}].dbo.BPMInstTasks b WITH(NOLOCK) ON b.TaskID=s.TaskID
                                        /*LEFT JOIN System_Department d  WITH(NOLOCK) ON s.Department=d.AncestorName*/
                                        LEFT JOIN System_Department d  WITH(NOLOCK) ON Replace(Substring(s.DepartmentFullName,0,charindex('-',s.DepartmentFullName)),'ObtelixOU://','')=d.DepartmentID
                                        LEFT JOIN System_Users u WITH(NOLOCK) ON u.Account=s.DraftAccount
                                        {2}
                                        WHERE 1=1 and s.IsSettlement=1 and b.State in ('Running   ','Approved  ') {0}", strWhere, COSystemLib.BPMWorkFlow.BPMDBSetting.DBName, strLeftJoin);
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            if (dt.Rows.Count > 0)
            {
                result = PublicFuction.CNullToInt(dt.Rows[0][0]);
            }
            return result;
        }

        /// <summary>
        /// 获取最新的结算单号
        /// </summary>
        /// <returns></returns>
        public string GetNewSettlementCode()
        {
            string result = "";
            // Reads the code rule, increments BeginNo and formats the number in one batch using
            // the value from before the increment. The digit width is Length minus the prefix
            // length, and the text starts with the literal 'JS'. For example, Length 10, a
            // two-character prefix and BeginNo 57 give width 8 and "JS00000057".
            var sql = @"DECLARE @Length INT, @Prefix VARCHAR(10), @BeginNo BIGINT
                        SELECT @Length = Length, @Prefix=Prefix, @BeginNo = BeginNo FROM System_CodeRole WHERE CodeTypeID='30502019'
                        UPDATE System_CodeRole SET BeginNo=BeginNo+1 WHERE CodeTypeID='30502019'
                        SELECT @Length = @Length - LEN(@Prefix)
                        SELECT 'JS' + REPLICATE('0', @Length - LEN(@BeginNo)) + LTRIM(STR(@BeginNo))";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            if (dt.Rows.Count > 0)
            {
                result = PublicFuction.CNullToStr(dt.Rows[0][0]);
            }
            return result;
        }

        /// <summary>
        /// 查看流程审批信息
        /// </summary>
        /// <returns></returns>
        public DataTable GetProcessInfoList(string strWhere)
        {
            // Lists workflow steps in StepID order with the handler's user name; strWhere is
            // appended raw after WHERE 1=1.
            var sql = string.Format(@"SELECT BPS.NodeName,u.UserName,BPS.SelAction,BPS.Comments FROM [{1}].dbo.BPMInstProcSteps BPS
                                        LEFT JOIN dbo.System_Users u ON u.Account=BPS.HandlerAccount
                                        WHERE 1=1 {0}
                                        ORDER BY StepID", strWhere, COSystemLib.BPMWorkFlow.BPMDBSetting.DBName);
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// 根据出入库ID查询供货商名称
        /// </summary>
        /// <param name="BillIDs"></param>
        /// <returns></returns>
        public DataTable GetPurveyNamesByBillIDs(string BillIDs)
        {
            // Returns one supplier name row for each listed bill that exists, with no
            // de-duplication.
            var sql = string.Format("SELECT  PurveyCompanyName FROM dbo.SH_StoreHouseBill WITH (NOLOCK) where ID in ({0})", ParseIdList(BillIDs));
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// 生成出入库单号
        /// </summary>
        /// <param name="CodeTypeID"></param>
        /// <returns></returns>
        public string CreateStoreHouseBillNo(string CodeTypeID, string StoreHouseID)
        {
            // The target table depends on the code type; any other code type numbers
            // SH_StoreHouseBill.
            string result = "";
            var TableName = "SH_StoreHouseBill";
            if (CodeTypeID == "305020052")
            {
                TableName = "SH_MaterialApplyBuyBill";
            }
            if (CodeTypeID == "305020502")
            {
                TableName = "SH_MaterialBuyBill";
            }
            // Gives the two-digit year and a zero-padded month, e.g. month 3 becomes "03", for the
            // {YY} and {MM} tokens.
            var Year = System.DateTime.Now.Year.ToString().Substring(2, 2);
            var Month = System.DateTime.Now.Month < 10 ? "0" + System.DateTime.Now.Month : System.DateTime.Now.Month.ToString();
            // Doubled braces in this format string produce literal {StoreHouseCode}, {YY} and {MM}
            // tokens, which the SQL replaces in the rule's prefix. Among bill numbers for this
            // warehouse that start with the prefix and contain no underscore, the prefix is
            // stripped, the rest is converted to bigint, and the maximum plus 1 is taken. No match
            // starts at 1. Below 10000 the number is padded to four digits, e.g. prefix "A01-"
            // with highest "A01-0012" gives "A01-0013", while 10000 and above are not padded. A
            // remainder that is not numeric makes the conversion fail.
            var sql = string.Format(@"DECLARE 
	                                        @StoreHouseID BIGINT,
	                                        @StoreHouseCode VARCHAR(20),
	                                        @Prefix		varchar(200)	,
	                                        @Postfix	varchar(200)	,
	                                        @MaxID	bigint	,
	                                        @ID		int	,
	                                        @Code	varchar(200),
	                                        @CodeLike varchar(200)

                                        Select @Prefix=Prefix,@Postfix=Postfix
	                                        From System_CodeRole 
	                                        Where CodeTypeID=@CodeTypeID
                                        SELECT @StoreHouseID=@StoreHouseIDValue
                                        SELECT @StoreHouseCode=StoreHouseCode FROM dbo.SH_StoreHouse WHERE ID=@StoreHouseID
                                        SELECT @Prefix=REPLACE(@Prefix,'{{StoreHouseCode}}',@StoreHouseCode)
                                        SELECT @Prefix=REPLACE(@Prefix,'{{YY}}','{2}')
                                        SELECT @Prefix=REPLACE(@Prefix,'{{MM}}','{3}')
                                        SELECT @CodeLike=@Prefix+'%'
                                        Select 
	                                        @MaxID=max(Convert(bigint,Replace(s.BillNo,@Prefix,'')))
	                                        From {4} s
	                                        Where 1=1 AND s.BillNo LIKE @CodeLike AND s.StoreHouseID=@StoreHouseID AND CHARINDEX('_',s.BillNo)=0
                                        IF @MaxID IS NULL
                                        BEGIN
	                                        SELECT @MaxID=1
                                        END
                                        ELSE
                                        BEGIN
	                                        SELECT @MaxID=@MaxID+1
                                        END
                                        IF (@MaxID < 10000)
                                        BEGIN
	                                        SELECT @Prefix + REPLICATE('0',4 - LEN(@MaxID)) + CONVERT(VARCHAR(10),@MaxID)
                                        END
                                        ELSE
                                        BEGIN
	                                        SELECT @Prefix + CONVERT(VARCHAR(10),@MaxID)
                                        END", CodeTypeID, StoreHouseID, Year, Month, TableName);
            ParameterList param = new ParameterList();
            param.addParameter("@CodeTypeID", System.Data.SqlDbType.VarChar, 50, CodeTypeID ?? "");
            param.addParameter("@StoreHouseIDValue", System.Data.SqlDbType.VarChar, 50, StoreHouseID ?? "");
            DataTable dt = new DataTable();
            DataSource.Query(sql, param, dt);
            if (dt.Rows.Count > 0)
            {
                result = PublicFuction.CNullToStr(dt.Rows[0][0]);
            }
            return result;
        }

        /// <summary>
        /// 保存核实信息
        /// </summary>
        /// <returns></returns>
        public ReturnCode SaveConfirmInfo(string BillID, string FileID, string[] BillDetails)
        {
            // The bill ID is converted to a long before formatting. ConfirmDate is written as
            // DateTime.Now.ToString() text, so its format follows the current culture.
            var sql = string.Format(@"UPDATE dbo.SH_StoreHouseBill SET IsConfirm=1,MaterialUseFileID=@FileID,ConfirmDate='{1}' WHERE ID={0} 
", PublicFuction.CNullToInt64(BillID), DateTime.Now.ToString());

            ParameterList param = new ParameterList();
            param.addParameter("@FileID", System.Data.SqlDbType.NVarChar, 200, FileID ?? "");
            // The index makes the name and remark parameter names unique for each detail in the
            // shared ParameterList.
            int index = 0;
            foreach (var item in BillDetails)
            {
                // Each detail string holds fields separated by '∴', each as "Name⊙Value", e.g.
                // "DetailID⊙8∴ConfirmUserID⊙3∴ConfirmUserName⊙x∴ConfirmRemark⊙y". A missing field
                // makes First() throw InvalidOperationException, and only the text between the
                // first and second '⊙' is kept.
                var DetailID = item.Split('∴').Where(p => p.StartsWith("DetailID⊙")).First().Split('⊙')[1];
                var UserID = item.Split('∴').Where(p => p.StartsWith("ConfirmUserID⊙")).First().Split('⊙')[1];
                var UserName = item.Split('∴').Where(p => p.StartsWith("ConfirmUserName⊙")).First().Split('⊙')[1];
                var Remark = item.Split('∴').Where(p => p.StartsWith("ConfirmRemark⊙")).First().Split('⊙')[1];
                sql += string.Format(@"UPDATE dbo.SH_StoreHouseBillDetail SET ConfirmUserID={1},ConfirmUserName=@ConfirmUserName{2},ConfirmRemark=@ConfirmRemark{2} WHERE id={0} 
", PublicFuction.CNullToInt64(DetailID), PublicFuction.CNullToInt64(UserID), index);
                param.addParameter("@ConfirmUserName" + index, System.Data.SqlDbType.NVarChar, 200, UserName);
                param.addParameter("@ConfirmRemark" + index, System.Data.SqlDbType.NVarChar, 4000, Remark);
                index++;
            }
            // With XACT_ABORT ON, any error rolls back the whole batch, so the header and all
            // detail updates succeed or fail together. An empty BillDetails array updates only the
            // header.
            sql = "SET XACT_ABORT ON \r\nBEGIN TRANSACTION \r\n" + sql + " \r\nCOMMIT TRANSACTION";
            return DataSource.Execute(sql, param);
        }

        /// <summary>
        /// 查询入库单
        /// </summary>
        /// <returns></returns>
        public DataTable QueryStoreHouseInBill(string strWhere)
        {
            // Balances are matched by BatchNo equal to the bill's BillNo. The filter below needs a
            // balance row with positive unfrozen quantity (Amount minus FreezeAmount), and
            // DISTINCT collapses the per-detail rows to one per bill number and flag.
            string sql = @"SELECT DISTINCT shb.BillNo,shb.BusinessFlag
                            FROM dbo.SH_StoreHouseBill shb WITH(NOLOCK)
                            LEFT JOIN dbo.SH_StoreHouseBillDetail shbd WITH(NOLOCK) ON shbd.StoreHouseBillID=shb.ID
                            LEFT JOIN dbo.SH_Material m WITH(NOLOCK) ON m.id=shbd.MaterialID
                            LEFT JOIN dbo.SH_MaterialBalance mb WITH(NOLOCK) ON mb.MaterialID=m.ID AND mb.BatchNo=shb.BillNo
                            LEFT JOIN dbo.SH_StoreHouse sh ON sh.ID=shb.StoreHouseID";
            // strWhere is appended after this condition and must begin with AND.
            sql += " where (mb.Amount-mb.FreezeAmount) > 0 " + strWhere;
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// 根据批次号查询入库单
        /// </summary>
        /// <returns></returns>
        public DataTable QueryStoreHouseInBillByBillNo(string BillNo, string strWhere)
        {
            // LeftAmount is the detail's Amount minus the amounts of details that reference it
            // through FromDetialID. For example, 10 received and draws of 3 and 2 leave 5. Balance
            // and NoTaxAmount are reduced the same way.
            string sql = @"SELECT shbd.ID AS InDetailID,shb.StoreHouseID,m.MaterialCode,m.MaterialName,m.Spec,pv.ParamValueName AS Unit,m.Brand,
                            (shbd.Amount-(SELECT ISNULL(SUM(d.Amount),0) FROM dbo.SH_StoreHouseBillDetail d WITH(NOLOCK) WHERE d.FromDetialID=shbd.ID)) AS LeftAmount, 
                            shbd.Price,shbd.NoTaxPrice,shbd.TaxRate,
                            (shbd.Balance - ISNULL((SELECT ISNULL(SUM(d.Balance),0) FROM SH_StoreHouseBillDetail d WITH(NOLOCK) WHERE d.FromDetialID=shbd.ID),0)) AS Balance,
                            (shbd.NoTaxAmount - ISNULL((SELECT ISNULL(SUM(d.NoTaxAmount),0) FROM SH_StoreHouseBillDetail d WITH(NOLOCK) WHERE d.FromDetialID=shbd.ID),0)) AS NoTaxAmount
                            FROM dbo.SH_StoreHouseBill shb WITH(NOLOCK)
                            LEFT JOIN SH_StoreHouseBillDetail shbd WITH(NOLOCK) ON shbd.StoreHouseBillID=shb.ID
                            LEFT JOIN SH_Material m WITH(NOLOCK) ON m.id=shbd.MaterialID
                            LEFT JOIN SH_MaterialBalance mb WITH(NOLOCK) ON mb.MaterialID=m.ID AND mb.BatchNo=shb.BillNo
                            LEFT JOIN System_ParamValue pv WITH(NOLOCK) ON pv.ParamTypeID='1060' AND pv.ParamValue=m.Unit";
            // Only details with a positive remaining amount are returned; the amount is computed
            // again here because a column alias cannot be used in WHERE.
            sql += @" where shb.BillNo=@BillNo and (shbd.Amount-(SELECT ISNULL(SUM(d.Amount),0) FROM dbo.SH_StoreHouseBillDetail d WHERE d.FromDetialID=shbd.ID)) > 0 ";
            sql += strWhere;
            ParameterList param = new ParameterList();
            param.addParameter("@BillNo", System.Data.SqlDbType.NVarChar, 200, BillNo ?? "");
            DataTable dt = new DataTable();
            DataSource.Query(sql, param, dt);
            return dt;
        }

        /// <summary>
        /// 查询业主领料单列表
        /// </summary>
        /// <returns></returns>
        public DataTable QueryMaterialApplyUser(string strWhere)
        {
            // DrawUserName falls back to the stored DrawUName when no user matches DrawUserID.
            // ReviewerName joins the names of the users whose IDs appear in the comma-separated
            // ReviewerIDs, and it is empty when ReviewerIDs is blank. strWhere is appended raw.
            string sql = string.Format(@" SELECT a.*,c.StoreHouseName,sd.AncestorName as DrawDepartmentName,
                     CASE when g.UserName is null then a.DrawUName else g.UserName end as DrawUserName,
                     cos.AncestorName as CostDeparmetName,a.ReviewerIDs,
                     case when (LEN(RTRIM(ltrim(a.ReviewerIDs)))>0) then
                     STUFF((SELECT ','+ CAST(UserName AS VARCHAR(50)) FROM (select UserName from System_Users with (nolock) where UserID in(SELECT * FROM dbo.f_splitstr(a.ReviewerIDs,',')) ) a FOR XML PATH('')),1,1,'') 
                     else '' end  as ReviewerName 
                     FROM SH_StoreHouseBill a with (nolock)  
                     LEFT JOIN SH_StoreHouse c with (nolock) ON a.StoreHouseID=c.ID  
                     LEFT JOIN System_Users f with (nolock) ON a.InOutUserID=f.UserID  
                     LEFT JOIN System_Users g with (nolock) ON a.DrawUserID=g.UserID  
                     LEFT JOIN System_Department sd with (nolock) ON a.DrawDepartmentID=sd.DepartmentID
                     LEFT JOIN System_Department cos with (nolock) ON a.CostDeparmetID=cos.DepartmentID 
                    Where 1=1 {0} ", strWhere);

            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// Splits on commas and drops empty entries. Each remaining entry is trimmed and parsed as
        /// a long, then the values are rejoined, e.g. "12, 7" gives "12,7", so the result holds
        /// only numbers and commas. Null gives an empty string, and a whitespace-only or
        /// non-numeric entry makes long.Parse throw.
        /// </summary>
        private static string ParseIdList(string ids)
        {
            return string.Join(",", (ids ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(p => long.Parse(p.Trim())));
        }

    }

}
