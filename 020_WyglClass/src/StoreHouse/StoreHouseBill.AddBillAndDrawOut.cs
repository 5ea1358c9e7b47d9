/*
 * Builds and runs the T-SQL that records storehouse bills: addBill writes a stock-in bill header
 * and its detail rows, and addDrawOut writes a draw-out bill whose details freeze stock. Both
 * methods take the same order of steps: set the bill number, check month-end closing, reject a
 * bill number that already exists, build one SQL script, wrap it in a transaction and execute it.
 * Detail rows find their header by selecting its ID by BillNo within the same batch, so the header
 * INSERT must come first in the script. The shorter addDrawOut overloads fill the missing
 * arguments with empty strings and forward to a fuller overload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Ado;
using System.Data;
using WyglClass.Common;
using WyglClass.StoreHouse.Model;
using WyglClass.StoreHouse.Enums;
using WyglClass.Invoice.WebServices;

namespace WyglClass.StoreHouse
{
    public partial class StoreHouseBill : COSystemLib.BusinessBase
    {
        /// <summary>
        /// Returns a ReturnCode: -1 when InOutOpDate falls in a closed month, -2 when the previous
        /// month is not closed, -3 when BillNo already exists, and otherwise whatever
        /// DataSource.Execute returns for the whole script. FileID is passed by ref, so a newly
        /// allocated file ID reaches the caller. Each BillDetails entry has its BatchNo overwritten
        /// with the final BillNo.
        /// </summary>
        public ReturnCode addBill(string BillNo, bool IsManuCode, string BuyBillID, int inStoreHouseType, string InOutOpDate, string BalanceDate, string InvoiceDate, string sBillType, string Flag, string StoreHouseID, string PurveyID, string PurveyCompanyName, string IsEstimated, string InOutUserID, string CreateUserID, string UpdateUserID, string Remark, string InvoiceNo, List<StoreHouseBillDetailEntity> BillDetails, string ManuBillNo, long ArrivalBillID, ref long FileID, string TableName1, string BusinessID, int BillSource, string RelateDepartmentID, string BuyBillNo, string DrawDepartmentID = "", string InOutUserName = "")
        {
            ReturnCode Return = new ReturnCode();
            // 100 is only a placeholder: every path either returns early with a negative code or
            // returns the ReturnCode from DataSource.Execute.
            Return.Code = 100;

            // When the number is generated rather than typed in, BillNo must carry at least three
            // '&'-separated parts for the buy and PutStore types, or the Split indexing throws.
            // Other types keep BillNo exactly as passed.
            if (!IsManuCode)
            {
                if (inStoreHouseType == (int)Enums.StoreHouseBillEnum.InStoreHouseType.buy)//采购入库
                {
                    BillNo = PublicFuction.ConfirmRoleCode("30502020", BillNo.Split('&')[0], BillNo.Split('&')[1], BillNo.Split('&')[2]);
                }
                if (inStoreHouseType == (int)Enums.StoreHouseBillEnum.InStoreHouseType.PutStore)//购领入库
                {
                    BillNo = PublicFuction.ConfirmRoleCode("30502015", BillNo.Split('&')[0], BillNo.Split('&')[1], BillNo.Split('&')[2]);
                }
                if (inStoreHouseType == (int)Enums.StoreHouseBillEnum.InStoreHouseType.arrival)//入库单
                {
                    // The arrival type ignores the incoming BillNo and takes a fresh code, with
                    // every '&' removed.
                    BillNo = PublicFuction.GetRoleCode(null, "30502060").Replace("&", "");
                }

            }
            #region 判断月结
            SystemParamValue paramValue = new SystemParamValue();
            // Month-end checks run only when this parameter is "1". addDrawOut runs the same two
            // checks unconditionally.
            string paramUseMonthend = paramValue.getParamValue("30502020", "4");
            if (paramUseMonthend == "1")
            {
                //判断日期是否在月结范围内
                if (MonthClosing.IsThisMonthClosing(InOutOpDate, StoreHouseID, "0"))
                {
                    // The operation date lies inside a month that is already closed.
                    Return.Code = -1;
                    return Return;
                }
                else
                {
                    //判断是否过了月结日期或是没有过月结
                    //很遗憾，此操作已经过了月结日期
                    if (!(MonthClosing.IsLastMonthClosing(InOutOpDate, StoreHouseID, "0")))
                    {
                        // IsLastMonthClosing returned false for the operation date, so the bill is
                        // refused with -2.
                        Return.Code = -2;
                        return Return;
                    }
                }
            }
            
            #endregion
            // The duplicate check has to come before the script is built, because every detail row
            // looks up @BillID by BillNo and would find more than one header otherwise.
            if (IsExistBillNo(BillNo)) {
                Return.Code = -3;
                return Return;
            }
            // "0" means bills need no separate check step: the header is written as already
            // checked and stock balances are updated in the same script.
            string CanCheckInOutBill = paramValue.getParamValue("30502010", "1");
            // "1" turns on the per-detail script that updates the material reference price and
            // logs the change.
            string userID = paramValue.getParamValue("3050201510", "1");

            // DateTime.Parse throws on an unparseable InOutOpDate, so the bill can fail at this
            // point after passing the month-end checks.
            string year = DateTime.Parse(InOutOpDate).ToString("yyyy");
            string month = DateTime.Parse(InOutOpDate).ToString("MM");
            new MonthClosing().DoPreMonthClosing(year, month, UpdateUserID, StoreHouseID);

            // A zero FileID means the caller has no attachment record yet, so a new ID is
            // allocated and written back through the ref parameter.
            if (FileID == 0) FileID = new SystemFile().getFileId();
            string Sql = "";
            // Holds an SQL literal rather than a value: the bare word null when no department is
            // given, otherwise the ID in quotes. It fills the PutInHouseDepartmentID column.
            string strDrawDepartmentID = "null";
            if (!string.IsNullOrEmpty(DrawDepartmentID))
            {
                strDrawDepartmentID = "'"+DrawDepartmentID+"'";
            }
            //记录原始的经办人
            string  sbInOutUserID = InOutUserID;
            // The original user ID and name are kept because InOutUserID may be replaced by "0"
            // below. These originals go into ExamineUserID and ExamineUserName.
            string InOutUserName1 = InOutUserName;
            // InOutUserID becomes "0" when this parameter is "1", or when the value is not a
            // positive number. For example, "" and "-5" both turn into "0".
            if (paramValue.getParamValue("30502020", "68") == "1")
            {
                InOutUserID = "0";
            }else
            {
                if (PublicFuction.CNullToInt64(InOutUserID) <= 0)
                {
                    InOutUserID = "0";
                }
            }
            // The two INSERT variants differ only in the IsCheck, CheckUserID and CheckDate
            // columns. The no-check variant stamps IsCheck=1, the current user and getdate(), and
            // the other variant leaves those columns to their defaults.
            if (CanCheckInOutBill == "0")//不需审核
            {
                // StoreHouseID fills both StoreHouseID and InStoreHouseID. An empty BalanceDate or
                // InvoiceDate is written as SQL null rather than an empty string.
                Sql = "INSERT INTO SH_StoreHouseBill(BillNo,BuyBillID,StoreHouseID,InStoreHouseID,InOutOpdate,BalanceDate,InvoiceDate,BillType,BusinessFlag,InOutUserID,PurveyID,PurveyCompanyName,CreateUserID,UpdateUserID,Remark,InvoiceNo,IsEstimated,ManuBillNo,IsCheck,CheckUserID,CheckDate,ArrivalBillID,FileID,BillSource,RelateDepartmentID,BuyBillNo,PutInHouseDepartmentID,ExamineUserID,ExamineUserName) VALUES('" + BillNo + "'," + BuyBillID + "," + StoreHouseID + "," + StoreHouseID + ",'" + InOutOpDate + "',";
                if (!string.IsNullOrEmpty(BalanceDate))
                {
                    Sql += "'" + BalanceDate + "',";
                }else
                {
                    Sql += "null,";
                }

                if (!string.IsNullOrEmpty(InvoiceDate))
                {
                    Sql += "'" + InvoiceDate + "',";
                }
                else
                {
                    Sql += "null,";
                }
                // The order of values must match the column list above. ExamineUserID and
                // ExamineUserName receive the user ID and name as they were before InOutUserID was
                // possibly replaced by "0".
                Sql += "'"+ EscapeSqlText(sBillType) +"','"+ EscapeSqlText(Flag) +"',"+InOutUserID+","+ PurveyID +",'"+ EscapeSqlText(PurveyCompanyName) +"',"+ CreateUserID +","+ UpdateUserID +",'"+ EscapeSqlText(Remark) +"','"+EscapeSqlText(InvoiceNo)+"',"+ IsEstimated +",'"+EscapeSqlText(ManuBillNo)+"',1,'"+SystemUsers.UserID+"',getdate(),"+ ArrivalBillID +","+FileID+",'"+BillSource+"','"+EscapeSqlText(RelateDepartmentID)+"','"+EscapeSqlText(BuyBillNo)+"',"+ strDrawDepartmentID + ",'" + EscapeSqlText(sbInOutUserID) + "','" + EscapeSqlText(InOutUserName1) + "') ";
            }
            else
            {
                // This variant is used when bills still need a check. It has no check columns, and
                // stock balances are not updated further down.
                Sql = "INSERT INTO SH_StoreHouseBill(BillNo,BuyBillID,StoreHouseID,InStoreHouseID,InOutOpdate,BalanceDate,InvoiceDate,BillType,BusinessFlag,InOutUserID,PurveyID,PurveyCompanyName,CreateUserID,UpdateUserID,Remark,InvoiceNo,IsEstimated,ManuBillNo,ArrivalBillID,FileID,BillSource,RelateDepartmentID,BuyBillNo,PutInHouseDepartmentID,ExamineUserID,ExamineUserName) VALUES('" + BillNo + "'," + BuyBillID + "," + StoreHouseID + "," + StoreHouseID + ",'" + InOutOpDate + "',";
                if (!string.IsNullOrEmpty(BalanceDate))
                {
                    Sql += "'" + BalanceDate + "',";
                }
                else
                {
                    Sql += " null,";
                }

                if (!string.IsNullOrEmpty(InvoiceDate))
                {
                    Sql += "'" + InvoiceDate + "',";
                }
                else
                {
                    Sql += "null,";
                }
                Sql += "'" + EscapeSqlText(sBillType) + "','" + EscapeSqlText(Flag) + "'," + InOutUserID + "," + PurveyID + ",'" + EscapeSqlText(PurveyCompanyName) + "'," + CreateUserID + "," + UpdateUserID + ",'" + EscapeSqlText(Remark) + "','" + EscapeSqlText(InvoiceNo) + "'," + IsEstimated + ",'"+EscapeSqlText(ManuBillNo)+"',"+ ArrivalBillID +","+FileID+",'"+BillSource+"','"+EscapeSqlText(RelateDepartmentID)+"','"+EscapeSqlText(BuyBillNo)+"'," + strDrawDepartmentID + ",'"+ EscapeSqlText(sbInOutUserID) +"','"+ EscapeSqlText(InOutUserName1) +"') ";

            }

            //采购入库
            if (inStoreHouseType == (int)Enums.StoreHouseBillEnum.InStoreHouseType.arrival)
            {
                // For an arrival bill, the linked arrival bill is marked CheckState=1 in the same
                // transaction.
                Sql += " update SH_MaterialArrivalBill set MaterialCheckDate = getdate(),CheckState=1,UpdateUserID=" + UpdateUserID + ",UpdateDateTime=getdate() where ID=" + ArrivalBillID;
            }

            #region 增加明细
            // The variables are declared once and then reassigned for each detail, because T-SQL
            // forbids declaring the same name twice in one batch.
            StringBuilder SqlTemp = new StringBuilder("declare @MaterialID bigint \r\n" +
                "declare @BillID bigint \r\n" +
                "declare @MaterialCode varchar(100) \r\n" +
                "declare @Price money \r\n" +
                "declare @Balance money \r\n" +
                "declare @Amount decimal(18,4) \r\n" +
                "declare @RefPrice money \r\n" +
                "declare @count int \r\n" +
                "declare @BigUnit varchar(20) \r\n" +
                "declare @UnitExchangeRatio bigint \r\n" +
                "declare @MaterialCategory varchar(50) \r\n" +
                "declare @StoreHouseBillDetailID bigint \r\n");
            // When BillDetails is null, only the declarations are appended. @BillID then stays
            // NULL, and that matters for the service reference row below.
            if (BillDetails != null)
            {
                int count = 0;
                foreach (var Items in BillDetails)
                {
                    count++;
                    // The batch number of every detail is the bill number. The stock balance row
                    // is later matched on this value, so each bill creates or extends its own
                    // batch.
                    Items.BatchNo = BillNo;
                    SqlTemp.AppendLine(" SELECT @Amount=" + Items.Amount + "");
                    if (inStoreHouseType == (int)Enums.StoreHouseBillEnum.InStoreHouseType.arrival)
                    {
                        SqlTemp.AppendLine(" SELECT @MaterialID=" + Items.MaterialID + "");
                        // For arrival bills, the price is not taken from the caller but from the
                        // apply-buy detail linked to the arrival detail. The balance is then price
                        // times amount: a price of 2.5 and an amount of 4 give 10.
                        SqlTemp.AppendLine(" SELECT @Price= b.Price from SH_MaterialArrivalBillDetail a,SH_MaterialApplyBuyBillDetail b where a.MaterialApplyBuyBillDetailID = b.ID and a.ID=" + Items.ArrivalBillDetailID + "");
                        SqlTemp.AppendLine(" SELECT @MaterialCode=a.MaterialCode,@BigUnit=BigUnit,@UnitExchangeRatio=UnitExchangeRatio from Sh_Material a where a.ID=@MaterialID");
                        SqlTemp.AppendLine(" SELECT @Balance=@Price*@Amount");
                    }
                    else
                    {
                        // @MaterialID is reset to NULL first because a SELECT assignment that
                        // finds no row leaves the variable unchanged. Without the reset, an
                        // unknown code would reuse the previous detail's material.
                        SqlTemp.AppendLine(" SELECT @MaterialID=NULL SELECT @MaterialID=ID,@BigUnit=BigUnit,@UnitExchangeRatio=UnitExchangeRatio FROM Sh_Material WHERE MaterialCode='" + EscapeSqlText(Items.MaterialCode) + "'");
                        SqlTemp.AppendLine(" SELECT @Price=" + Items.Price + "");
                        SqlTemp.AppendLine(" SELECT @MaterialCode='" + EscapeSqlText(Items.MaterialCode) + "'");
                        SqlTemp.AppendLine(" SELECT @Balance=" + Items.Balance + "");
                    }
                    // Finds the header inserted earlier in this same script, which is why the
                    // header INSERT has to come first.
                    SqlTemp.AppendLine(" SELECT @BillID=ID FROM SH_StoreHouseBill where BillNo='" + EscapeSqlText(BillNo) + "'");
                    // A non-empty category from the caller wins. Otherwise the category is read
                    // from SH_Material. A null MaterialCategory throws here.
                    if (Items.MaterialCategory.Length > 0)
                    {
                        SqlTemp.AppendLine(" SELECT @MaterialCategory='" + EscapeSqlText(Items.MaterialCategory) + "'");
                    }
                    else
                    {
                        SqlTemp.AppendLine(" SELECT @MaterialCategory=MaterialCategory FROM SH_Material WHERE MaterialCode='" + EscapeSqlText(Items.MaterialCode) + "'");
                    }
                    SqlTemp.AppendLine(@" INSERT INTO Sh_StoreHouseBillDetail(StoreHouseBillID,OrderID,MaterialID,BatchNo,Price,Amount,Balance,NoTaxPrice,NoTaxAmount,TaxRate,Application,UpdateUserID,Remark,Purvey,PurveyPhone,ProductDate,ValidDate,PurveyID,ActualUnit,ActualAmount,ActualPrice,ActualNoTaxPrice,MaterialCategory,Usage,UseDepartment,UnitExchangeRatio,InOutUsage,InOutProject)");
                    // OrderID is the 1-based position of the detail in the list. The unit,
                    // category and exchange ratio come from the variables filled from Sh_Material,
                    // not from the entity.
                    SqlTemp.AppendLine("Values(@BillID," + count + ",@MaterialID,'" + EscapeSqlText(BillNo) + "',@Price,@Amount,@Balance," + Items.NoTaxPrice + ",'" + Items.NoTaxAmount + "','" + EscapeSqlText(Items.TaxRate) + "','" + EscapeSqlText(Items.Application) + "'," + UpdateUserID + ",'" + EscapeSqlText(Items.Remark) + "','" + EscapeSqlText(Items.Purvey) + "','" + EscapeSqlText(Items.PurveyPhone) + "','" + DateTimeExtend.ToDateTimeString(DateTimeExtend.ToSqlDateTime(Items.ProductDate)) + "','" + DateTimeExtend.ToDateTimeString(DateTimeExtend.ToSqlDateTime(Items.ValidDate)) + "','" + Items.PurveyID + "',@BigUnit," + Items.ActualAmount + "," + Items.ActualPrice + "," + Items.ActualNoTaxPrice + ",@MaterialCategory,'" + EscapeSqlText(Items.Usage) + "','" + EscapeSqlText(Items.UseDepartment) + "',@UnitExchangeRatio,'" + EscapeSqlText(Items.InOutUsage) + "','"+ EscapeSqlText(Items.InOutProject) +"') ");

                    if (inStoreHouseType == (int)Enums.StoreHouseBillEnum.InStoreHouseType.PutStore)
                    {
                        // SCOPE_IDENTITY has to be read directly after the detail INSERT, so that
                        // it returns the new detail row's ID before any other insert runs.
                        SqlTemp.AppendLine(" SELECT @StoreHouseBillDetailID=SCOPE_IDENTITY() ");
                        SqlTemp.AppendLine("INSERT INTO SH_StoreHouseBill_ApplyBuyDetail(StoreHouseBillID,MaterialApplyBuyDetailID,StoreHouseBillDetailID,Price,Amount,Balance) ");
                        SqlTemp.AppendLine(" VALUES(@BillID," + Items.ApplyBuyBillDetailID + ",@StoreHouseBillDetailID,@Price,@Amount,@Balance)");
                        SqlTemp.AppendLine(" Update SH_MaterialApplyBuyBillDetail SET StoreHouseBillID=@BillID WHERE ID=" + Items.ApplyBuyBillDetailID);

                    }
                    else if (inStoreHouseType == (int)Enums.StoreHouseBillEnum.InStoreHouseType.arrival)
                    {
                        // Records the received quantity on the arrival detail, overwriting it with
                        // this bill's amount rather than adding to it.
                        SqlTemp.AppendLine(" update SH_MaterialArrivalBillDetail set MaterialReceiveCount=@Amount,UpdateUserID=" + UpdateUserID + ",UpdateDateTime = getdate() where ID=" + Items.ArrivalBillDetailID);
                    }
                    // The reference price is maintained for every type except play, and only when
                    // the parameter read into userID is "1".
                    if (inStoreHouseType != (int)Enums.StoreHouseBillEnum.InStoreHouseType.play)
                    {
                        if (userID == "1")
                        {
                            // The old price is read before the update so that the log can show the
                            // change from the old value to the new one. When the old RefPrice is
                            // NULL, the comparison in the IF is not true, so no log row is
                            // written.
                            SqlTemp.AppendLine("  select @RefPrice = RefPrice from Sh_Material WHERE MaterialCode=@MaterialCode ");
                            SqlTemp.AppendLine("  Update Sh_Material set RefPrice=@Price WHERE MaterialCode=@MaterialCode And isnull(RefPrice,0)<>@Price");
                            SqlTemp.AppendLine("  IF (@RefPrice<>@Price) BEGIN ");
                            // The log row takes the client address from
                            // System.Web.HttpContext.Current, so this path needs a live HTTP
                            // request.
                            SqlTemp.AppendLine("  INSERT INTO System_OperationLog(UserID,Summary,OperatorDate,IP,TypeID) SELECT " + SystemUsers.UserID.ToString() + ",'员工['+A.UserName+']修改物资编号['+@MaterialCode+']的单价，从['+CONVERT(VARCHAR(50),@RefPrice)+']修改为['+convert(varchar,@Price) +']',getdate(),'" + System.Web.HttpContext.Current.Request.UserHostAddress + "',null FROM SYSTEM_USERS A WHERE USERID =" + SystemUsers.UserID.ToString() + "  ");
                            SqlTemp.AppendLine("  END ");
                        }
                    }
                    // When no check step is needed, stock is refreshed for each detail. If a row
                    // exists for the material, store and batch, its Amount and Balance are
                    // increased, so 10 and 100 plus a detail of 5 and 50 become 15 and 150, and
                    // its Price is replaced. If no row exists, a new one is inserted.
                    if (CanCheckInOutBill == "0")//不需审核
                    {
                        //刷新库存
                        SqlTemp.AppendLine(" SELECT @count=COUNT(*) FROM SH_MaterialBalance WHERE MaterialID=@MaterialID AND StoreHouseID=" + StoreHouseID + " AND BatchNo='" + EscapeSqlText(Items.BatchNo) + "' IF @count>0 UPDATE SH_MaterialBalance SET Amount=Amount+(@Amount),Balance=Balance+(@Balance),Price=@Price,UpdateUserID=" + UpdateUserID + ",UpdateDate='" + DateTime.Now.ToString() + "' WHERE MaterialID=@MaterialID AND StoreHouseID=" + StoreHouseID + " AND BatchNo='" + EscapeSqlText(Items.BatchNo) + "' ELSE INSERT INTO SH_MaterialBalance(MaterialID,BatchNo,StoreHouseID,Amount,Balance,Price,UpdateUserID) VALUES(@MaterialID,'" + EscapeSqlText(Items.BatchNo) + "'," + StoreHouseID + ",@Amount,@Balance,@Price," + UpdateUserID + ") \r\n");
                    }
                }
            }
            #endregion

            Sql += SqlTemp.ToString();
            // The reference row uses @BillID, which is assigned only inside the per-detail script,
            // so with no details it would be NULL.
            if (TableName1 == "SR_Services")
            {
                Sql += " INSERT INTO Wygl_Charge_Business_RefDetail(BusinessTableName,BusinessID,ReferTableName,ReferID) VALUES('" + TableName1 + "'," + BusinessID + ",'SH_StoreHouseBill',@BillID) ";
            }
            // Setting XACT_ABORT ON makes any runtime error roll back the whole transaction, so
            // the header, details, links and stock changes are saved together or not at all.
            Sql = "SET XACT_ABORT ON \r\nBEGIN TRANSACTION \r\n" + Sql + " \r\nCOMMIT TRANSACTION";
            return DataSource.Execute(Sql, null);
        }

        /// <summary>
        /// Returns -1 or -2 from the month-end checks, -3 for a duplicate BillNo, the new bill ID
        /// or -110 for equipment maintenance tables, and otherwise the code from
        /// DataSource.Execute. Each BillDetails string is '&amp;'-separated and needs at least ten
        /// fields, with fields 1 to 9 used; field 0 is not read.
        /// </summary>
        public int addDrawOut(string BillNo, bool IsManuCode, string InOutOpDate, string Flag, string StoreHouseID,
                              string IsRed, string InOutUserID, string DrawUserID, string DrawDepartmentID,
                              string CreateUserID, string UpdateUserID, string Remark, string[] BillDetails,
                              string TableName, string BusinessID, string Usage, string ManuBillNo)
        {
            int count=0;
            if (!IsManuCode)
            {
                // A generated number needs at least three '&'-separated parts in BillNo.
                BillNo = PublicFuction.ConfirmRoleCode("30502025", BillNo.Split('&')[0], BillNo.Split('&')[1], BillNo.Split('&')[2]);
            }
            #region 判断月结
            // Unlike addBill, these checks do not depend on a system parameter.
            if (MonthClosing.IsThisMonthClosing(InOutOpDate, StoreHouseID, "0"))
            {
                return -1;   ////很遗憾，此操作的日期已在月结之中
            }
            if (!(MonthClosing.IsLastMonthClosing(InOutOpDate, StoreHouseID, "0")))
            {
                return -2;  ////很遗憾，此操作已经过了月结日期
            }
            #endregion
            if (IsExistBillNo(BillNo)) return -3;
            // The header carries DrawUserID, DrawDepartmentID, IsRed and MaterialUsage, with
            // StoreHouseID written to both store columns. InOutUserID, DrawUserID, IsRed and the
            // user IDs are placed into the SQL as bare numbers.
            string Sql = "INSERT INTO SH_StoreHouseBill(BillNo,StoreHouseID,InStoreHouseID,InOutOpdate,BusinessFlag,InOutUserID,DrawUserID,DrawDepartmentID,IsRed,CreateUserID,UpdateUserID,Remark,MaterialUsage,ManuBillNo) VALUES('" + EscapeSqlText(BillNo) + "'," + StoreHouseID + "," + StoreHouseID + ",'" + EscapeSqlText(InOutOpDate) + "','" + EscapeSqlText(Flag) + "'," + InOutUserID + "," + DrawUserID + ",'" + EscapeSqlText(DrawDepartmentID) + "'," + IsRed + "," + CreateUserID + "," + UpdateUserID + ",'" + EscapeSqlText(Remark) + "','" + EscapeSqlText(Usage) + "','" + EscapeSqlText(ManuBillNo) + "') ";
            // This is the same declare-once, reassign-per-detail scheme as addBill, but with only
            // three variables.
            string SqlTemp = "declare @MaterialID bigint \r\ndeclare @BillID bigint \r\ndeclare @count int \r\n";
            if (BillDetails != null)
            {
                count = 0;
                string[] BillDetail = BillDetails;
                foreach (string Items in BillDetail)
                {
                    count++;
                    // Field positions in each detail string: 1 is the material code, 2 the batch,
                    // 3 the price, 4 the amount, 5 the balance, 6 the remark, 7 the cost check
                    // item, 8 the draw user and 9 the source detail ID.
                    string MaterialCode = Items.Split('&')[1];
                    string BatchNo = Items.Split('&')[2];
                    string Price = Items.Split('&')[3];
                    string Amount = Items.Split('&')[4];
                    string Balance = Items.Split('&')[5];
                    string FromDetialID = Items.Split('&')[9];
                    // A requested Balance above the value QueryMaterialBalance returns for this
                    // store, code and batch is capped at that value. For example, a request of 120
                    // against 100 becomes 100. Amount is not capped.
                    decimal amount_balance = QueryMaterialBalance(StoreHouseID, MaterialCode, BatchNo);
                    if (decimal.Parse(Balance) > amount_balance)
                    {
                        Balance = amount_balance.ToString();
                    }
                    string DetailRemark = Items.Split('&')[6];
                    string CostCheckItemID = Items.Split('&')[7];
                    string DrawUserID2 = Items.Split('&')[8];
                    SqlTemp += " SELECT @MaterialID=NULL SELECT @MaterialID=ID FROM Sh_Material WHERE MaterialCode='" + EscapeSqlText(MaterialCode) + "' SELECT @BillID=ID FROM SH_StoreHouseBill where BillNo='" + EscapeSqlText(BillNo) + "' INSERT INTO Sh_StoreHouseBillDetail(StoreHouseBillID,OrderID,MaterialID,BatchNo,Price,Amount,Balance,UpdateUserID,Remark,CostCheckItemID,DrawUserID,FromDetialID)Values(@BillID," + count + ",@MaterialID,'" + EscapeSqlText(BatchNo) + "'," + Price + "," + Amount + "," + Balance + "," + UpdateUserID + ",'" + EscapeSqlText(DetailRemark) + "'," + CostCheckItemID + "," + DrawUserID2 + "," + FromDetialID + ") ";
                    // Bills whose IsRed is not "1" add the detail Amount to FreezeAmount on the
                    // matching stock balance row. Red bills leave FreezeAmount unchanged.
                    if (IsRed != "1")
                    {
                        SqlTemp += "UPDATE SH_MaterialBalance SET FreezeAmount=FreezeAmount+" + Amount + " WHERE MaterialID=@MaterialID AND StoreHouseID=" + StoreHouseID + " AND BatchNo='" + EscapeSqlText(BatchNo) + "' \r\n";
                    }
                }
            }
            Sql += SqlTemp;
            // As in addBill, @BillID here is the value the detail loop last selected, and it is
            // NULL when there are no details.
            if (TableName == "SR_Services")
            {
                Sql += " INSERT INTO Wygl_Charge_Business_RefDetail(BusinessTableName,BusinessID,ReferTableName,ReferID) VALUES('" + TableName + "'," + BusinessID + ",'SH_StoreHouseBill',@BillID) ";
            }
            // The whole script runs as one transaction that rolls back on any error, the same as
            // in addBill.
            Sql = "SET XACT_ABORT ON \r\nBEGIN TRANSACTION \r\n" + Sql + " \r\nCOMMIT TRANSACTION";
            // The loop counter variable is reused here to hold the execution result code.
            count = DataSource.Execute(Sql, null).Code;
            // For equipment maintenance callers, the return value is the new bill's ID rather than
            // the execution code. The value -110 means no bill with this BillNo was found after
            // the insert.
            if (TableName == "Wygl_Equip_Maintain" || TableName == "Wygl_Equip_MaintainPlan")
            {
                // The bill is found again by BillNo, since the insert script returns no identity
                // value.
                Sql = " SELECT ID FROM SH_StoreHouseBill   with (nolock) where BillNo='" + BillNo + "'";
                DataTable dt = new DataTable();
                DataSource.Query(Sql, null, dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    return Int32.Parse(dt.Rows[0]["ID"].ToString());
                }
                else
                {
                    return -110;
                }
            }
            else
            {
                //无需审核时自动核批出库单
                string par = new SystemParamValue().getParamValue("30502010", "1");
                // When no check step is needed, the new draw-out bill is checked at once, under
                // the current user's ID in both user arguments.
                if (par == "0")
                {
                    DataTable dtCP = Query(" and a.BillNo='" + BillNo + "'");
                    // The automatic check runs only when Query finds exactly one bill for the
                    // number. The result of OutBillCheck is not passed on to the caller.
                    if (dtCP.Rows.Count == 1)
                    {

                        int iok = new StoreHouseBill().OutBillCheck(dtCP.Rows[0]["ID"].ToString(), SystemUsers.UserID.ToString(), SystemUsers.UserID.ToString());

                    }

                }

                // The return value is the execution code whether or not the automatic check ran.
                return count;
            }
        }

        /// <summary>
        /// Forwards with an empty RepairOrderNo, CostDeparmetID and ApplyBuyBillNo to the overload
        /// that takes a RepairOrderNo. DrawUName and ShareDeptID are passed through unchanged.
        /// </summary>
        public int addDrawOut(string BillNo, bool IsManuCode, string InOutOpDate, string Flag, string StoreHouseID,
            string IsRed, string InOutUserID, string DrawUserID, string DrawDepartmentID,
            string CreateUserID, string UpdateUserID, string Remark, string[] BillDetails,
            string TableName, string BusinessID, string Usage, string ManuBillNo, string DrawUName, string ShareDeptID)
        {
            return addDrawOut(BillNo, IsManuCode, InOutOpDate, Flag, StoreHouseID,IsRed,InOutUserID,DrawUserID,DrawDepartmentID,CreateUserID,UpdateUserID,Remark,BillDetails,TableName,BusinessID,Usage,ManuBillNo, "", DrawUName, ShareDeptID, "", "");
        }


        /// <summary>
        /// Forwards with an empty RepairOrderNo and discards the string returned through the out
        /// parameter.
        /// </summary>
        public int addDrawOut(string BillNo, bool IsManuCode, string InOutOpDate, string Flag, string StoreHouseID,
                              string IsRed, string InOutUserID, string DrawUserID, string DrawDepartmentID,
                              string CreateUserID, string UpdateUserID, string Remark, string[] BillDetails,
                              string TableName, string BusinessID, string Usage, string ManuBillNo, string DrawUName, string ShareDeptID, string CostDeparmetID, string ApplyBuyBillNo)
        {
            string repairNo = string.Empty;
            return addDrawOut(BillNo, IsManuCode, InOutOpDate, Flag, StoreHouseID, IsRed, InOutUserID, DrawUserID,
                DrawDepartmentID, CreateUserID, UpdateUserID, Remark, BillDetails, TableName, BusinessID, Usage,
                ManuBillNo, "", DrawUName, ShareDeptID, CostDeparmetID, ApplyBuyBillNo,out repairNo);
        }

        /// <summary>
        /// Passes its arguments unchanged to the overload with an out string and discards what
        /// comes back in repairNo.
        /// </summary>
        public int addDrawOut(string BillNo, bool IsManuCode, string InOutOpDate, string Flag, string StoreHouseID,
                              string IsRed, string InOutUserID, string DrawUserID, string DrawDepartmentID,
                              string CreateUserID, string UpdateUserID, string Remark, string[] BillDetails,
                              string TableName, string BusinessID, string Usage, string ManuBillNo, string RepairOrderNo, 
                              string DrawUName, string ShareDeptID, string CostDeparmetID, string ApplyBuyBillNo)
        {
            string repairNo = string.Empty;
            return addDrawOut(BillNo, IsManuCode, InOutOpDate, Flag, StoreHouseID, IsRed, InOutUserID, DrawUserID,
                DrawDepartmentID, CreateUserID, UpdateUserID, Remark, BillDetails, TableName, BusinessID, Usage,
                ManuBillNo, RepairOrderNo, DrawUName, ShareDeptID, CostDeparmetID, ApplyBuyBillNo, out repairNo);
        }

        /// <summary>
        /// Forwards with an empty RepairOrderNo and hands the caller the out string from the fuller
        /// overload as summary.
        /// </summary>
        public int addDrawOut(string BillNo, bool IsManuCode, string InOutOpDate, string Flag, string StoreHouseID,
                              string IsRed, string InOutUserID, string DrawUserID, string DrawDepartmentID,
                              string CreateUserID, string UpdateUserID, string Remark, string[] BillDetails,
                              string TableName, string BusinessID, string Usage, string ManuBillNo, string DrawUName, string ShareDeptID, string CostDeparmetID, string ApplyBuyBillNo, out string summary)
        {
            return addDrawOut(BillNo, IsManuCode, InOutOpDate, Flag, StoreHouseID, IsRed, InOutUserID, DrawUserID,
                DrawDepartmentID, CreateUserID, UpdateUserID, Remark, BillDetails, TableName, BusinessID, Usage,
                ManuBillNo, "", DrawUName, ShareDeptID, CostDeparmetID, ApplyBuyBillNo, out summary);
        }

    }
}
