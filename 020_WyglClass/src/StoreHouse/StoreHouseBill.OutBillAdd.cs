/*
 * Creates a warehouse outbound bill from header fields and '&'-delimited detail strings. Each
 * overload builds the bill number unless it is manual and rejects closed months and duplicate
 * numbers. It then builds one SQL batch that inserts the header, inserts each detail, freezes
 * stock for ordinary batches and may link a service or maintenance record. Before that batch runs,
 * two check queries can reject the bill: one against quantities left on linked application lines,
 * one against available stock. The batch runs in a transaction. Equipment maintenance callers then
 * get the bill ID; otherwise the bill may be passed to OutBillCheck for automatic audit.
 */
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;
using System;
using System.Data;
using System.Linq;

namespace WyglClass.StoreHouse
{
    public partial class StoreHouseBill : BusinessBase
    {
        /// <summary>
        /// 出库单新增
        /// </summary>
        public int addDrawOut(string BillNo, bool IsManuCode, string InOutOpDate, string Flag, string StoreHouseID, string IsRed,
    string InOutUserID, string DrawUserID, string DrawDepartmentID, string CreateUserID, string UpdateUserID, string Remark, string[] BillDetails,
    string TableName, string BusinessID, string Usage, string ManuBillNo, string RepairOrderNo, string DrawUName,
    string ShareDeptID, string CostDeparmetID, string ApplyBillID, out string summary)
        {

            // Return codes: -1 this month is closed, -2 last month is not closed, -3 duplicate
            // bill number, -901 application quantity exceeded, -902 stock too low. A failed check
            // query returns its own negative code, and -110 means the bill ID could not be read
            // back. Otherwise the method returns the code of the final Execute, or the new bill ID
            // for equipment maintenance tables. summary carries the message.
            ReturnCode err = new ReturnCode();
            int result = 0;
            summary = string.Empty;
            if (IsManuCode == false)
            {

                // When the number is not manual, BillNo must hold three '&'-separated parts. These
                // are passed with 30502025 to ConfirmRoleCode to produce the real number.
                BillNo = PublicFuction.ConfirmRoleCode("30502025", BillNo.Split('&')[0], BillNo.Split('&')[1], BillNo.Split('&')[2]);
            }

            // Month-closing checks apply only when parameter 30502020/4 is "1". The current month
            // must still be open and the previous month already closed.
            if ((new SystemParamValue()).getParamValue("30502020", "4") == "1")
            {
                if (MonthClosing.IsThisMonthClosing(InOutOpDate, StoreHouseID, "0") == true)
                {
                    summary = "本月已经结账,不能操作";
                    return -1;
                }
                if (MonthClosing.IsLastMonthClosing(InOutOpDate, StoreHouseID, "0") == false)
                {
                    summary = "上月没有结账,不能操作";
                    return -2;
                }
            }

            // The number is checked before any SQL is built, because later statements find the new
            // bill by BillNo.
            if (IsExistBillNo(BillNo))
            {
                summary = "单据号已存在";
                return -3;
            }
            // StoreHouseID, InOutUserID, IsRed and the user IDs are placed in the SQL unquoted, so
            // they must already be numeric text. Text fields go through EscapeSqlText.
            // StoreHouseID fills both StoreHouseID and InStoreHouseID.
            string strSql = "INSERT INTO SH_StoreHouseBill"
                      + "(BillNo,StoreHouseID,InStoreHouseID,InOutOpdate,BusinessFlag,InOutUserID,DrawUserID,DrawDepartmentID,IsRed,CreateUserID,UpdateUserID,Remark,MaterialUsage,ManuBillNo,RepairOrderNo,DrawUName,ShareDeptID,CostDeparmetID,ApplyBillID)"
                      + " VALUES('" + EscapeSqlText(BillNo) + "'," + StoreHouseID + "," + StoreHouseID + ",'"
                      + EscapeSqlText(InOutOpDate) + "','" + EscapeSqlText(Flag) + "'," + InOutUserID + "," + PublicFuction.CNullToInt64(DrawUserID) + ",'" + EscapeSqlText(DrawDepartmentID) + "',"
                      + IsRed + "," + CreateUserID + "," + UpdateUserID + ",'" + EscapeSqlText(Remark) + "','" + EscapeSqlText(Usage) + "','"
                      + EscapeSqlText(ManuBillNo) + "','" + EscapeSqlText(RepairOrderNo) + "','" + EscapeSqlText(DrawUName) + "','" + EscapeSqlText(ShareDeptID) + "','"
                      + EscapeSqlText(CostDeparmetID) + "','" + EscapeSqlText(ApplyBillID) + "') ";

            // Start of the main batch. These variables are shared by every detail statement
            // appended below.
            string addBillDetails = "declare @MaterialID bigint \r\n"
                                      + "declare @BillID bigint \r\n"
                                      + "declare @count int \r\n";
            int nMatchCount = 0;
            // Separate batch for the application-quantity check. It runs only when some detail
            // links to an application line.
            string strRelatedCheck = "DECLARE @num INT, @count INT,@detailid BIGINT, @ApplyAmount DECIMAL,@HaveApplyAmount DECIMAL, @ThisApplyAmount DECIMAL,@MaterialName varchar(max),@MaterialCode varchar(max),@ErrorCount INT  \r\n";
            string AmountInsert = @"create table #temp
                                    (
                                      ApplyBillDetailID BIGINT,
                                      Amount DECIMAL
                                    )

                                    create table #temp2
                                    (
                                      Rownum int identity(1,1),
                                      ApplyBillDetailID BIGINT,
                                      Amount DECIMAL
                                    )";
            // Separate batch that returns a message row for each line whose available stock is too
            // low.
            string strBalanceCheck = "declare @MaterialID bigint \r\n ";

            if (BillDetails != null)
            {
                int nCount = 0;
                foreach (string details in BillDetails)
                {
                    nCount += 1;
                    // Detail fields by position: 0 material ID, 1 material code, 2 batch, 3 price,
                    // 4 amount, 5 balance amount, 6 no-tax amount, 7 remark, 8 cost check item, 9
                    // source detail ID, 10 no-tax price, 11 drawer name. Fields 12 and 13 (usage,
                    // balance) and 14 (application detail ID) are optional, so at least 12 fields
                    // are required.
                    string[] detail = details.Split('&');
                    string MaterialID = detail[0];
                    string MaterialCode = detail[1];
                    string BatchNo = detail[2];
                    string Price = detail[3];
                    string Amount = detail[4];
                    string BalanceAmount = detail[5];
                    string NoTaxAmount = detail[6];
                    string NoTaxPrice = detail[10];
                    string Balance = "0";
                    int nIsSL = CheckIsSL(BatchNo);
                    // For batches where CheckIsSL returns 0, the balance amount is capped at the
                    // real stock. A value of 120 against a stock of 100 is stored as 100.
                    if (nIsSL == 0)
                    {
                        //获取该批次实际物资库存
                        decimal dzActualBalance = QueryMaterialBalance(StoreHouseID, MaterialCode, BatchNo);

                        if (decimal.Parse(BalanceAmount) > dzActualBalance)
                        {
                            BalanceAmount = dzActualBalance.ToString();
                        }

                    }

                    // The no-tax amount is replaced by the result of GetResidueNoTaxAmount, called
                    // with "0", the no-tax price, the amount and the old value.
                    NoTaxAmount = GetResidueNoTaxAmount("0", NoTaxPrice, Amount, NoTaxAmount);//出库时获取剩余不含税金额

                    string DetailRemark = detail[7];
                    string CostCheckItemID = detail[8];
                    string FromDetialID = detail[9];
                    string DrawUserName = detail[11];
                    string InOutUsage = string.Empty;
                    string InOutProject = "";//2014-06-23 新增出入库科目/项目对应关系
                    // Usage and balance are read only when more than 12 fields are present;
                    // otherwise Balance stays "0".
                    if (detail.Length > 12)
                    {
                        InOutUsage = detail[12];
                        Balance = detail[13];
                    }
                    if (detail.Length > 14)
                    {
                        InOutProject = detail[14];
                        // A positive project value is treated as an application detail ID and
                        // queued into #temp with this line's amount. nMatchCount counts these
                        // lines so that the check can be skipped when there are none.
                        if (PublicFuction.CNullToInt(InOutProject) > 0)
                        {
                            AmountInsert += @"INSERT INTO #temp VALUES(" + InOutProject + "," + Amount + @") 
 ";
                            nMatchCount += 1;
                        }
                    }


                    // A given source detail is kept only if CheckDrawUserName confirms the drawer
                    // name for it; otherwise it is reset to 0. When no source detail is given, one
                    // is looked up by drawer name through UpdateDrawUserID.
                    if (PublicFuction.CNullToInt64(FromDetialID) > 0)
                    {
                        //如果领用人部门领用人名称匹配则用领用人进行领用
                        if (CheckDrawUserName(DrawUserName, PublicFuction.CNullToInt64(FromDetialID)) == false)
                        {
                            FromDetialID = "0";
                        }
                    }
                    else
                    {
                        //根据领用人名称匹配
                        FromDetialID = PublicFuction.CNullToStr(UpdateDrawUserID(DrawUserName));
                    }
                    // @MaterialID is reset to NULL first because a T-SQL SELECT assignment that
                    // finds no row keeps the old value, which would carry the previous material
                    // into this line. @BillID is read back by BillNo from the header inserted
                    // earlier in the same batch. nCount gives a 1-based OrderID. VALUES entries
                    // map by position to the column list, so the two must be changed together.
                    addBillDetails = addBillDetails
                                   + " SELECT @MaterialID=NULL SELECT @MaterialID=ID FROM Sh_Material  WITH(NOLOCK) WHERE MaterialCode='" + EscapeSqlText(MaterialCode) + "'"
                                   + " SELECT @BillID=ID FROM SH_StoreHouseBill  WITH(NOLOCK) where BillNo='" + EscapeSqlText(BillNo) + "'"
                                   + " INSERT INTO Sh_StoreHouseBillDetail(StoreHouseBillID,OrderID,MaterialID,BatchNo,Price,NoTaxPrice,Amount,Balance,NoTaxAmount,UpdateUserID,Remark,CostCheckItemID,DrawUserID,FromDetialID,DrawUserName,MaterialRemark,ApplyBillDetailID)"
                                   + "Values(@BillID," + nCount + ",@MaterialID,'" + EscapeSqlText(BatchNo) + "'," + Price + "," + Balance + "," + Amount + "," + BalanceAmount + "," + NoTaxAmount + "," + UpdateUserID + ",'" + EscapeSqlText(DetailRemark) + "'," + CostCheckItemID + "," + PublicFuction.CNullToInt64(FromDetialID) + "," + NoTaxPrice + ",'" + EscapeSqlText(DrawUserName) + "','" + EscapeSqlText(InOutUsage) + "','" + EscapeSqlText(InOutProject) + "' ) ";


                    // Red bills, and batches where CheckIsSL is not 0, neither freeze stock nor
                    // take part in the stock check.
                    if (IsRed != "1" && CheckIsSL(BatchNo) == 0)
                    {
                        // Available stock is Amount minus FreezeAmount minus ReturnAmount. With
                        // 50, 10 and 5 the limit is 35, so an outbound amount of 40 returns a
                        // message row. Each line is tested on its own.
                        strBalanceCheck += @" select @MaterialID=NULL select @MaterialID=ID FROM Sh_Material  WITH(NOLOCK) WHERE MaterialCode='" + EscapeSqlText(MaterialCode) + "' "
                        + "     SELECT '物资:' + b.MaterialName + '('+ b.Spec +'),批次:' + a.BatchNo + '的可用库存为【' + CAST(a.Amount-a.FreezeAmount-a.ReturnAmount  AS varchar(100) )+ '】，请重新填写出库数量' FROM SH_MaterialBalance a WITH(NOLOCK)\r\n"
                        + "     LEFT JOIN SH_Material b WITH(NOLOCK) ON a.MaterialID = b.ID \r\n"
                        + "     WHERE a.Amount - a.FreezeAmount - a.ReturnAmount < " + Amount + @"
                        AND MaterialID=@MaterialID AND StoreHouseID=" + StoreHouseID
                        + " AND BatchNo='" + EscapeSqlText(BatchNo) + "' \r\n";
                        // Freezing in the same batch as the inserts means stock is reserved only
                        // if the whole transaction commits.
                        addBillDetails += " UPDATE SH_MaterialBalance SET FreezeAmount=FreezeAmount+" + Amount + " WHERE MaterialID=@MaterialID AND StoreHouseID=" + StoreHouseID
                           + " AND BatchNo='" + EscapeSqlText(BatchNo) + "' \r\n";
                    }

                }
                // #temp2 sums the amounts per application detail and numbers the rows. The loop
                // compares this bill's total plus the amounts already recorded against that detail
                // with the applied quantity, and stops at the first excess. For example, applied
                // 10, already recorded 6 and this bill 5 gives 11 > 10, and the message reports 4
                // as the maximum.
                strRelatedCheck += AmountInsert + @" INSERT INTO #temp2 SELECT ApplyBillDetailID,SUM(amount) FROM  #temp GROUP BY ApplyBillDetailID " + "\r\n";
                strRelatedCheck += " select @num = 1, @count = max(Rownum)  from #temp2 \r\n";
                strRelatedCheck += " while (@num <= @count) \r\n";
                strRelatedCheck += " begin \r\n";
                strRelatedCheck += " select @ThisApplyAmount = Amount,@detailid = ApplyBillDetailID from #temp2 where rownum=@num \r\n";
                strRelatedCheck += " SELECT @ApplyAmount= ISNULL(Amount, 0),@MaterialName = b.MaterialName,@MaterialCode = b.MaterialCode FROM dbo.SH_StoreHouseBillDetail a LEFT JOIN dbo.SH_Material b ON a.MaterialID = b.id  WHERE a.id = @detailid \r\n";
                strRelatedCheck += " SELECT @HaveApplyAmount = ISNULL(SUM(Amount), 0) FROM SH_StoreHouseBillDetail WHERE ApplyBillDetailID = @detailid \r\n";
                strRelatedCheck += " IF @ThisApplyAmount +@HaveApplyAmount > @ApplyAmount \r\n";
                strRelatedCheck += " BEGIN \r\n";
                strRelatedCheck += " SET @ErrorCount = 1 \r\n";
                strRelatedCheck += " BREAK \r\n";
                strRelatedCheck += " END \r\n";
                strRelatedCheck += " select @num = @num + 1 \r\n";
                strRelatedCheck += " END \r\n";
                strRelatedCheck += " drop table #temp;";
                strRelatedCheck += " drop table #temp2;";
                strRelatedCheck += " IF @ErrorCount = 1 \r\n";
                strRelatedCheck += " BEGIN \r\n";
                strRelatedCheck += " SELECT @MaterialName + '(' + @MaterialCode + ')最大可申领数为' + cast(@ApplyAmount-@HaveApplyAmount AS VARCHAR(max))  AS ErrorMsg \r\n";
                strRelatedCheck += " END \r\n";
            }
            // The header insert comes first so that the detail statements can find @BillID by
            // BillNo.
            strSql = strSql + addBillDetails;
            // The link row uses @BillID set by the detail statements, so it is appended after
            // them. It is added only for these two tables and only with a positive BusinessID.
            if ((TableName == "SR_Services" || TableName == "Wygl_Equip_Maintain") && PublicFuction.CNullToInt64(BusinessID) > 0)
            {
                strSql = strSql + " INSERT INTO Wygl_Charge_Business_RefDetail(BusinessTableName,BusinessID,ReferTableName,ReferID) VALUES('" +
                        TableName + "'," + BusinessID + ",'SH_StoreHouseBill',@BillID) ";
            }



            // The application check runs only when at least one line was linked and parameter
            // 30502020/23 is 1. A query error returns its code, and any returned row returns -901
            // with its message.
            if (nMatchCount > 0 && PublicFuction.CNullToInt((new SystemParamValue()).getParamValue("30502020", "23")) == 1)
            {

                DataTable relateTable = new DataTable();
                err = DataSource.Query(strRelatedCheck, null, relateTable);
                if (err.Code < 0)
                {
                    summary = err.Summary;
                    return err.Code;
                }
                if (relateTable != null && relateTable.Rows.Count > 0)
                {
                    summary = PublicFuction.CNullToStr(relateTable.Rows[0][0]);
                    return -901;
                }


            }

            // The stock check always runs. A returned row means a shortage and gives -902 before
            // anything is written.
            DataTable balanceTable = new DataTable();
            err = DataSource.Query(strBalanceCheck, null, balanceTable);
            if (err.Code < 0)
            {
                summary = err.Summary;
                return err.Code;
            }
            if (balanceTable != null && balanceTable.Rows.Count > 0)
            {
                summary = PublicFuction.CNullToStr(balanceTable.Rows[0][0]);
                return -902;
            }

            // XACT_ABORT ON makes any runtime error roll back the whole transaction, so the
            // header, details, freezes and link row are written together or not at all.
            strSql = "SET XACT_ABORT ON \r\nBEGIN TRANSACTION \r\n" + strSql + " \r\n"
                + "COMMIT TRANSACTION";
            err = DataSource.Execute(strSql, null);
            result = err.Code;
            // Equipment maintenance callers get the new bill ID instead of the Execute code and
            // skip the auto-audit. -110 means the bill could not be read back.
            if (TableName == "Wygl_Equip_Maintain" || TableName == "Wygl_Equip_MaintainPlan")
            {
                strSql = " SELECT ID FROM SH_StoreHouseBill  WITH(NOLOCK) where BillNo='" + EscapeSqlText(BillNo) + "'";
                DataTable tb = new DataTable();
                err = DataSource.Query(strSql, null, tb);
                summary = err.Summary;
                if (tb != null && tb.Rows.Count > 0)
                {
                    // The ID column is read as Int64 and narrowed to int.
                    return (int)((Int64)tb.Rows[0]["ID"]);
                }
                return -110;
            }

            string IsAutoAudit = (new SystemParamValue()).getParamValue("30502010", "1");
            string[] NoOutAudit = new string[] { };

            string NoneAuditTypes = (new SystemParamValue()).getParamValue("30502020", "22");
            if (!string.IsNullOrEmpty(NoneAuditTypes))
            {
                NoOutAudit = NoneAuditTypes.Split(',');
            }
            // Auto-audit happens when parameter 30502010/1 is "0", or when a list of bill types is
            // set in 30502020/22 and Flag is not in it. The bill is audited only when its number
            // matches exactly one row, and the current user is passed for both user arguments.
            if (IsAutoAudit == "0" || (!string.IsNullOrEmpty(NoneAuditTypes) && !NoOutAudit.Contains(Flag)))
            {
                DataTable tbp = Query(" and a.BillNo='" + EscapeSqlText(BillNo) + "'");
                if (tbp.Rows.Count == 1)
                {
                    new StoreHouseBill().OutBillCheck(tbp.Rows[0]["ID"].ToString(), SystemUsers.UserID.ToString(), SystemUsers.UserID.ToString());
                }

            }
            return result;
        }

        /// <summary>
        /// 申领出库卡片
        /// </summary>
        public int addDrawOut(string BillNo, bool IsManuCode, string InOutOpDate, string Flag, string StoreHouseID, string IsRed,
    string InOutUserID, string DrawUserID, string DrawDepartmentID, string CreateUserID, string UpdateUserID, string Remark, string[] BillDetails,
    string TableName, string BusinessID, string Usage, string ManuBillNo, string RepairOrderNo, string DrawUName,
    string ShareDeptID, string CostDeparmetID, string ApplyBillID, long FileID, out string summary, bool IsAutoCheck = false)
        {

            // Differs from the overload above in four ways: it stores a FileID, reads two extra
            // detail fields, checks stock per batch in aggregate, and lets IsAutoCheck force the
            // auto-audit. It returns the same codes.
            ReturnCode err = new ReturnCode();
            int result = 0;
            summary = string.Empty;
            if (IsManuCode == false)
            {

                BillNo = PublicFuction.ConfirmRoleCode("30502025", BillNo.Split('&')[0], BillNo.Split('&')[1], BillNo.Split('&')[2]);
            }

            if ((new SystemParamValue()).getParamValue("30502020", "4") == "1")
            {
                if (MonthClosing.IsThisMonthClosing(InOutOpDate, StoreHouseID, "0") == true)
                {
                    summary = "本月已经结账,不能操作";
                    return -1;
                }
                if (MonthClosing.IsLastMonthClosing(InOutOpDate, StoreHouseID, "0") == false)
                {
                    summary = "上月没有结账,不能操作";
                    return -2;
                }
            }

            if (IsExistBillNo(BillNo))
            {
                summary = "单据号已存在";
                return -3;
            }
            // A FileID of 0 is replaced with a new ID from SystemFile before the header is built.
            if (FileID == 0)
            {
                FileID = new SystemFile().getFileId();
            }

            string strSql = "INSERT INTO SH_StoreHouseBill"
                      + "(BillNo,StoreHouseID,InStoreHouseID,InOutOpdate,BusinessFlag,InOutUserID,DrawUserID,DrawDepartmentID,IsRed,CreateUserID,UpdateUserID,Remark,MaterialUsage,ManuBillNo,RepairOrderNo,DrawUName,ShareDeptID,CostDeparmetID,ApplyBillID,FileID)"
                      + " VALUES('" + EscapeSqlText(BillNo) + "'," + StoreHouseID + "," + StoreHouseID + ",'"
                      + EscapeSqlText(InOutOpDate) + "','" + EscapeSqlText(Flag) + "'," + InOutUserID + "," + PublicFuction.CNullToInt64(DrawUserID) + ",'" + EscapeSqlText(DrawDepartmentID) + "',"
                      + IsRed + "," + CreateUserID + "," + UpdateUserID + ",'" + EscapeSqlText(Remark) + "','" + EscapeSqlText(Usage) + "','"
                      + EscapeSqlText(ManuBillNo) + "','" + EscapeSqlText(RepairOrderNo) + "','" + EscapeSqlText(DrawUName) + "','" + EscapeSqlText(ShareDeptID) + "','"
                      + EscapeSqlText(CostDeparmetID) + "','" + EscapeSqlText(ApplyBillID) + "'," + FileID + ") ";

            string addBillDetails = "declare @MaterialID bigint \r\n"
                                      + "declare @BillID bigint \r\n"
                                      + "declare @count int \r\n";
            int nMatchCount = 0;
            string strRelatedCheck = "DECLARE @num INT, @count INT,@detailid BIGINT, @ApplyAmount DECIMAL,@HaveApplyAmount DECIMAL, @ThisApplyAmount DECIMAL,@MaterialName varchar(max),@MaterialCode varchar(max),@ErrorCount INT  \r\n";
            string AmountInsert = @"create table #temp
                                    (
                                      ApplyBillDetailID BIGINT,
                                      Amount DECIMAL
                                    )

                                    create table #temp2
                                    (
                                      Rownum int identity(1,1),
                                      ApplyBillDetailID BIGINT,
                                      Amount DECIMAL
                                    )";
            string strBalanceCheck = "declare @MaterialID bigint \r\n ";

            // #temp3 collects each line's amount, so lines drawing on the same material and batch
            // are totalled before the stock comparison.
            strBalanceCheck += @"create table #temp3 
                                (
                                    Mount DECIMAL(18,4),
                                    BatchNo NVARCHAR(500),
                                    MaterialCode NVARCHAR(500),
                                    MaterialID BIGINT,
                                    Rownum int identity(1,1)
                                )";

            if (BillDetails != null)
            {
                int nCount = 0;
                foreach (string details in BillDetails)
                {
                    nCount += 1;
                    string[] detail = details.Split('&');
                    string MaterialID = detail[0];
                    string MaterialCode = detail[1];
                    string BatchNo = detail[2];
                    string Price = detail[3];
                    string Amount = detail[4];
                    string BalanceAmount = detail[5];
                    string NoTaxAmount = detail[6];
                    string NoTaxPrice = detail[10];
                    string Balance = "0";
                    // Same stock capping as in the other overload: the balance amount never
                    // exceeds the real stock of the batch.
                    int nIsSL = CheckIsSL(BatchNo);
                    if (nIsSL == 0)
                    {
                        //获取该批次实际物资库存
                        decimal dzActualBalance = QueryMaterialBalance(StoreHouseID, MaterialCode, BatchNo);

                        if (decimal.Parse(BalanceAmount) > dzActualBalance)
                        {
                            BalanceAmount = dzActualBalance.ToString();
                        }

                    }

                    NoTaxAmount = GetResidueNoTaxAmount("0", NoTaxPrice, Amount, NoTaxAmount);//出库时获取剩余不含税金额

                    string DetailRemark = detail[7];
                    string CostCheckItemID = detail[8];
                    string FromDetialID = detail[9];
                    string DrawUserName = detail[11];
                    string InOutUsage = string.Empty;
                    string InOutProject = "";//2014-06-23 新增出入库科目/项目对应关系
                    string BfMount = "";
                    string BfMaterialValue = "";
                    if (detail.Length > 12)
                    {
                        InOutUsage = detail[12];
                        Balance = detail[13];
                    }
                    if (detail.Length > 14)
                    {
                        InOutProject = detail[14];
                        if (PublicFuction.CNullToInt(InOutProject) > 0)
                        {
                            AmountInsert += @"INSERT INTO #temp VALUES(" + InOutProject + "," + Amount + @") 
 ";
                            nMatchCount += 1;
                        }
                    }
                    // Fields 15 and 16 fill the last two VALUES positions, after InOutProject.
                    // Positions map to columns in order.
                    if (detail.Length > 15)
                    {


                        BfMount = PublicFuction.CNullToStr(detail[15]);
                        BfMaterialValue = PublicFuction.CNullToStr(detail[16]);
                    }

                    if (PublicFuction.CNullToInt64(FromDetialID) > 0)
                    {
                        //如果领用人部门领用人名称匹配则用领用人进行领用
                        if (CheckDrawUserName(DrawUserName, PublicFuction.CNullToInt64(FromDetialID)) == false)
                        {
                            FromDetialID = "0";
                        }
                    }
                    else
                    {
                        //根据领用人名称匹配
                        FromDetialID = PublicFuction.CNullToStr(UpdateDrawUserID(DrawUserName));
                    }
                    // Same per-line insert as the other overload, with two more values.
                    // @MaterialID is again reset to NULL before each lookup.
                    addBillDetails = addBillDetails
                                   + " SELECT @MaterialID=NULL SELECT @MaterialID=ID FROM Sh_Material  WITH(NOLOCK) WHERE MaterialCode='" + EscapeSqlText(MaterialCode) + "'"
                                   + " SELECT @BillID=ID FROM SH_StoreHouseBill  WITH(NOLOCK) where BillNo='" + EscapeSqlText(BillNo) + "'"
                                   + " INSERT INTO Sh_StoreHouseBillDetail(StoreHouseBillID,OrderID,MaterialID,BatchNo,Price,NoTaxPrice,Amount,Balance,NoTaxAmount,UpdateUserID,Remark,CostCheckItemID,DrawUserID,FromDetialID,DrawUserName,MaterialRemark,ApplyBillDetailID,InOutUsage,InOutProject)"
                                   + "Values(@BillID," + nCount + ",@MaterialID,'" + EscapeSqlText(BatchNo) + "'," + Price + "," + Balance + "," + Amount + "," + BalanceAmount + "," + NoTaxAmount + "," + UpdateUserID + ",'" + EscapeSqlText(DetailRemark) + "'," + CostCheckItemID + "," + PublicFuction.CNullToInt64(FromDetialID) + "," + NoTaxPrice + ",'" + EscapeSqlText(DrawUserName) + "','" + EscapeSqlText(InOutUsage) + "','" + EscapeSqlText(InOutProject) + "','" + BfMount + "','" + BfMaterialValue + "' ) ";


                    if (IsRed != "1" && CheckIsSL(BatchNo) == 0)
                    {
                        //先将物资插入临时表，汇总后再判断物资余额是否足够
                        strBalanceCheck += " select @MaterialID=NULL select @MaterialID=ID FROM Sh_Material  WITH(NOLOCK) WHERE MaterialCode='" + EscapeSqlText(MaterialCode) + "' ";
                        // Instead of testing each line on its own, the amount is recorded in
                        // #temp3 with its material and batch.
                        strBalanceCheck += @"insert into #temp3  values(" + Amount + ",'" + EscapeSqlText(BatchNo) + "','" + EscapeSqlText(MaterialCode) + "',@MaterialID) \r\n"; /*比较余额*/



                        addBillDetails += " UPDATE SH_MaterialBalance SET FreezeAmount=FreezeAmount+" + Amount + " WHERE MaterialID=@MaterialID AND StoreHouseID=" + StoreHouseID
                           + " AND BatchNo='" + EscapeSqlText(BatchNo) + "' \r\n";
                    }

                }


                // After all lines are recorded, amounts are summed per batch and material and
                // compared with Amount minus FreezeAmount in this storehouse; ReturnAmount is not
                // subtracted here. For example, lines of 20 and 25 against an available 40 total
                // 45 and return a message row.
                strBalanceCheck += @" SELECT '物资:' + c.MaterialName + '('+ c.Spec +'),批次:'+ b.BatchNo + '的可用库存为【' + CAST(b.Amount-b.FreezeAmount  AS
                                         varchar(100) )+ '】，请重新填写出库数量' FROM 
                                         (SELECT SUM(Mount) sumMount,BatchNo,MaterialID FROM #temp3 GROUP BY BatchNo,MaterialID) a
                                         LEFT JOIN SH_MaterialBalance b  WITH(NOLOCK) ON a.batchno=b.BatchNo and a.MaterialID=b.MaterialID
                                         LEFT JOIN Sh_Material c ON  c.ID=a.MaterialID WHERE b.Amount-b.FreezeAmount<a.sumMount AND b.StoreHouseID=" + StoreHouseID + " \r\n";
                strBalanceCheck += "drop table #temp3; \r\n";//删除临时表

            }

            // The application-check batch is built here even when BillDetails is null, but it runs
            // only if some line was linked.
            strRelatedCheck += AmountInsert + @" INSERT INTO #temp2 SELECT ApplyBillDetailID,SUM(amount) FROM  #temp GROUP BY ApplyBillDetailID " + "\r\n";
            strRelatedCheck += " select @num = 1, @count = max(Rownum)  from #temp2 \r\n";
            strRelatedCheck += " while (@num <= @count) \r\n";
            strRelatedCheck += " begin \r\n";
            strRelatedCheck += " select @ThisApplyAmount = Amount,@detailid = ApplyBillDetailID from #temp2 where rownum=@num \r\n";
            strRelatedCheck += " SELECT @ApplyAmount= ISNULL(Amount, 0),@MaterialName = b.MaterialName,@MaterialCode = b.MaterialCode FROM dbo.SH_StoreHouseBillDetail a LEFT JOIN dbo.SH_Material b ON a.MaterialID = b.id  WHERE a.id = @detailid \r\n";
            strRelatedCheck += " SELECT @HaveApplyAmount = ISNULL(SUM(Amount), 0) FROM SH_StoreHouseBillDetail WHERE ApplyBillDetailID = @detailid \r\n";
            strRelatedCheck += " IF @ThisApplyAmount +@HaveApplyAmount > @ApplyAmount \r\n";
            strRelatedCheck += " BEGIN \r\n";
            strRelatedCheck += " SET @ErrorCount = 1 \r\n";
            strRelatedCheck += " BREAK \r\n";
            strRelatedCheck += " END \r\n";
            strRelatedCheck += " select @num = @num + 1 \r\n";
            strRelatedCheck += " END \r\n";
            strRelatedCheck += " drop table #temp;";
            strRelatedCheck += " drop table #temp2;";
            strRelatedCheck += " IF @ErrorCount = 1 \r\n";
            strRelatedCheck += " BEGIN \r\n";
            strRelatedCheck += " SELECT @MaterialName + '(' + @MaterialCode + ')最大可申领数为' + cast(@ApplyAmount-@HaveApplyAmount AS VARCHAR(max))  AS ErrorMsg \r\n";
            strRelatedCheck += " END \r\n";
            strSql = strSql + addBillDetails;
            if ((TableName == "SR_Services" || TableName == "Wygl_Equip_Maintain") && PublicFuction.CNullToInt64(BusinessID) > 0)
            {
                strSql = strSql + " INSERT INTO Wygl_Charge_Business_RefDetail(BusinessTableName,BusinessID,ReferTableName,ReferID) VALUES('" +
                        TableName + "'," + BusinessID + ",'SH_StoreHouseBill',@BillID) ";
            }



            if (nMatchCount > 0 && PublicFuction.CNullToInt((new SystemParamValue()).getParamValue("30502020", "23")) == 1)
            {

                DataTable relateTable = new DataTable();
                err = DataSource.Query(strRelatedCheck, null, relateTable);
                if (err.Code < 0)
                {
                    summary = err.Summary;
                    return err.Code;
                }
                if (relateTable != null && relateTable.Rows.Count > 0)
                {
                    summary = PublicFuction.CNullToStr(relateTable.Rows[0][0]);
                    return -901;
                }


            }

            var checkErrorTable = new DataTable();
            err = DataSource.Query(strBalanceCheck, null, checkErrorTable);
            if (err.Code < 0)
            {
                summary = err.Summary;
                return err.Code;
            }
            if (checkErrorTable != null && checkErrorTable.Rows.Count > 0)
            {
                summary = PublicFuction.CNullToStr(checkErrorTable.Rows[0][0]);
                return -902;
            }

            // Same all-or-nothing transaction as in the other overload.
            strSql = "SET XACT_ABORT ON \r\nBEGIN TRANSACTION \r\n" + strSql + " \r\n"
                + "COMMIT TRANSACTION";
            err = DataSource.Execute(strSql, null);
            result = err.Code;
            if (TableName == "Wygl_Equip_Maintain" || TableName == "Wygl_Equip_MaintainPlan")
            {
                strSql = " SELECT ID FROM SH_StoreHouseBill  WITH(NOLOCK) where BillNo='" + EscapeSqlText(BillNo) + "'";
                DataTable tb = new DataTable();
                err = DataSource.Query(strSql, null, tb);
                summary = err.Summary;
                if (tb != null && tb.Rows.Count > 0)
                {
                    return (int)((Int64)tb.Rows[0]["ID"]);
                }
                return -110;
            }

            string IsAutoAudit = (new SystemParamValue()).getParamValue("30502010", "1");
            string[] NoOutAudit = new string[] { };

            string NoneAuditTypes = (new SystemParamValue()).getParamValue("30502020", "22");
            if (!string.IsNullOrEmpty(NoneAuditTypes))
            {
                NoOutAudit = NoneAuditTypes.Split(',');
            }
            // IsAutoCheck set to true forces the auto-audit whatever the parameters say.
            if (IsAutoAudit == "0" || (!string.IsNullOrEmpty(NoneAuditTypes) && !NoOutAudit.Contains(Flag)) || IsAutoCheck == true)
            {
                DataTable tbp = Query(" and a.BillNo='" + EscapeSqlText(BillNo) + "'");
                if (tbp.Rows.Count == 1)
                {
                    // The audited bill's ID is returned to the caller through summary.
                    summary = PublicFuction.CNullToStr(tbp.Rows[0]["ID"]);
                    new StoreHouseBill().OutBillCheck(tbp.Rows[0]["ID"].ToString(), SystemUsers.UserID.ToString(), SystemUsers.UserID.ToString());
                }
            }
            return result;
        }
    }
}
