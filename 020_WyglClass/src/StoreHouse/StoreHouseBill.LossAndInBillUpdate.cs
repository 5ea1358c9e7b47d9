/*
 * Audits, un-audits and rewrites stock bills by building one T-SQL batch string per call and
 * running it through COSystemLib.DataSource.Execute, whose Code is returned. LossCheck and uncheck
 * move a bill's detail quantities out of and back into SH_MaterialBalance and flip the header's
 * audit flags. The two update methods rewrite a bill header, delete its detail rows and insert new
 * ones parsed from '&'-separated strings, linking each row to an apply-buy or purchase detail.
 * Month-closing and system-parameter checks run first and return negative codes before anything is
 * written. Every batch is wrapped in SET XACT_ABORT ON and one transaction, and spliced values
 * pass through SafeSqlNumber or EscapeSqlText.
 */
using System;
using System.Data;
using COSystemLib.Base;
using WyglClass.StoreHouse;

namespace WyglClass.StoreHouse
{
    public partial class StoreHouseBill:COSystemLib.BusinessBase
    {
        /// <summary>审核出库单
        /// 
        /// </summary>
        /// <param name="LossID">出库单编号</param>
        /// <param name="CheckUserID">审核人</param>
        /// <param name="UpdateUserID">修改人</param>
        /// <returns>-110审核状态不符，-111任务未处理，其余为执行结果</returns>
        public int LossCheck(string LossID, string CheckUserID, string UpdateUserID)
        {
            // Collects one balance UPDATE per detail row and then the header UPDATE, so that all
            // of them run in a single transaction.
            string strBatch = "";

            // The LEFT JOIN returns one row per detail line, and each row repeats the header
            // columns. Row 0 is therefore enough for the IsCheck and TaskCheckStatus checks, and a
            // header with no details still yields one row whose detail columns are null.
            string selectsql = "select a.StoreHouseID,a.IsCheck,a.TaskCheckStatus,b.* from SH_StoreHouseBill a   with (nolock) left join SH_StoreHouseBillDetail b   with (nolock) on a.ID = b.StoreHouseBillID where a.ID=" + SafeSqlNumber(LossID) + " ";
            DataTable checkTable = new DataTable();

            // The query fills checkTable in place, and the loop below reads the detail columns
            // from that same table.
            COSystemLib.DataSource.Query(selectsql, null, checkTable);

            if (checkTable != null && checkTable.Rows.Count > 0)
            {

                // An already audited bill returns -110 here. A missing bill yields no rows and
                // falls through to just the header update.
                if (PublicFuction.CNullToInt(checkTable.Rows[0]["IsCheck"]) != 0)
                {
                    return -110;
                }
                //处理状态
                COSystemLib.Ado.SystemParamValue dataValue = new COSystemLib.Ado.SystemParamValue();
                // When system parameter 3050202010/3 is 1, a bill whose TaskCheckStatus is still 0
                // cannot be audited.
                string restring1000000000 = dataValue.getParamValue("3050202010", "3");
                if (PublicFuction.CNullToInt( restring1000000000 )== 1)
                {
                    // -111 is returned before any SQL is built, so the balance is left unchanged.
                    if (PublicFuction.CNullToInt(checkTable.Rows[0]["TaskCheckStatus"]) == 0)
                    {
                        return -111;
                    }
                }
            }
            // The loop runs once for each joined row, so a bill with three detail lines produces
            // three balance UPDATEs, each matched on material, storehouse and batch.
            for (int i = 0, j = checkTable.Rows.Count; i < j; i++)
            {

                string stroreHouserID = checkTable.Rows[i]["StoreHouseID"].ToString();
                string batchNo = checkTable.Rows[i]["BatchNo"].ToString();
                string MaterialID = checkTable.Rows[i]["MaterialID"].ToString();
                string Amount = checkTable.Rows[i]["Amount"].ToString();
                string Price = checkTable.Rows[i]["Price"].ToString();
                // Amount, Balance and FreezeAmount all fall by this line's quantity. For example,
                // Amount 5 and Price 2.5 give Amount-(5), Balance-(5*2.5) and FreezeAmount-(5).
                // The parentheses keep a negative amount valid, as in Amount-(-3).
                strBatch += "  UPDATE SH_MaterialBalance SET Amount=Amount-("
                    + PublicFuction.CNullToDec(Amount) + "),Balance=Balance-(" + PublicFuction.CNullToDec(Amount) + "*"
                    + PublicFuction.CNullToDec(Price) + "),FreezeAmount=FreezeAmount-("
                    + PublicFuction.CNullToDec(Amount) + ") ,UpdateUserID="
                    + SafeSqlNumber(UpdateUserID) + ",UpdateDate='" + System.DateTime.Now.ToString() + "' WHERE MaterialID="
                    + SafeSqlNumber(MaterialID) + " AND StoreHouseID=" + SafeSqlNumber(stroreHouserID)
                    + " AND BatchNo='" + EscapeSqlText(batchNo) + "' ";

            }
            // The header is marked audited with isCheck=1 and TaskCheckStatus=2. This is appended
            // after the balance updates, so it commits or rolls back together with them.
            strBatch += "update SH_StoreHouseBill set isCheck=1,TaskCheckStatus=2,CheckUserID='" + EscapeSqlText(CheckUserID) + "',CheckDate=getdate() where ID=" + SafeSqlNumber(LossID) + "  \r\n";

            // With XACT_ABORT ON, a runtime error in any statement rolls back the whole
            // transaction, so the balances and the header cannot end up half-updated.
            strBatch = "SET XACT_ABORT ON \r\nBEGIN TRANSACTION \r\n"
                        + strBatch + " \r\n"
                        + "COMMIT TRANSACTION";
            // The caller gets the Code of the execution result. -110 and -111 are only produced by
            // the checks above.
            return COSystemLib.DataSource.Execute(strBatch, null).Code;
        }

        /// <summary>
        /// Reverses LossCheck for a comma-separated list of bill IDs. For each bill it adds each
        /// detail's quantity and value back to SH_MaterialBalance and resets the header to not
        /// audited. All bills go into one transaction.
        /// </summary>
        public int uncheck(string CID)
        {
            string temp = "";

            DataTable checkTable = new DataTable();
            temp += " ";

            // "12,15" becomes two IDs, and each one gets its own detail query and header reset
            // within the same batch.
            string[] CIDS = CID.Split(new char[] { ',' });

            for (int x = 0; x < CIDS.Length; x++)
            {
                string ID = CIDS[x];

                // Only bills with isCheck=1 return rows. For a bill that is not audited, no
                // balance UPDATE is generated, but the header reset below is still appended.
                string sql = "select a.StoreHouseID,a.IsCheck,b.* from SH_StoreHouseBill a   with (nolock) left join SH_StoreHouseBillDetail b   with (nolock) on a.ID = b.StoreHouseBillID where a.isCheck=1 and a.ID=" + SafeSqlNumber(ID) + " ";
                DataTable detail = new DataTable();
                COSystemLib.DataSource.Query(sql, null, detail);

                if (checkTable != null && checkTable.Rows.Count > 0)
                {
                    if (PublicFuction.CNullToInt(checkTable.Rows[0]["IsCheck"]) != 1)
                    {
                        return -110;
                    }
                }

                // Each detail row produces one UPDATE on the balance row with the same material,
                // storehouse and batch.
                for (int i = 0, j = detail.Rows.Count; i < j; i++)
                {
                    string stroreHouserID = detail.Rows[i]["StoreHouseID"].ToString();
                    string batchNo = detail.Rows[i]["BatchNo"].ToString();
                    string MaterialID = detail.Rows[i]["MaterialID"].ToString();
                    string Amount = detail.Rows[i]["Amount"].ToString();
                    string Price = detail.Rows[i]["Price"].ToString();
                    // This mirrors the subtraction in LossCheck: Amount 5 and Price 2.5 add back
                    // Amount+5, Balance+5*2.5 and FreezeAmount+5. The updater is taken from
                    // COSystemLib.Ado.SystemUsers.UserID rather than from a parameter, and the
                    // date comes from the database's getdate().
                    temp += "  UPDATE SH_MaterialBalance SET Amount=Amount+"
                        + PublicFuction.CNullToDec(Amount) + ",Balance=Balance+" + PublicFuction.CNullToDec(Amount) + "*"
                        + PublicFuction.CNullToDec(Price) + ",FreezeAmount=FreezeAmount+"
                        + PublicFuction.CNullToDec(Amount) + " ,UpdateUserID="
                        + COSystemLib.Ado.SystemUsers.UserID + ",UpdateDate=getdate() WHERE MaterialID="
                        + SafeSqlNumber(MaterialID) + " AND StoreHouseID=" + SafeSqlNumber(stroreHouserID)
                        + " AND BatchNo='" + EscapeSqlText(batchNo) + "' ";

                }
                // The header returns to isCheck=0 and TaskCheckStatus=1, and its checker and check
                // date are cleared.
                temp += "update SH_StoreHouseBill set isCheck=0,TaskCheckStatus=1,CheckUserID=null,CheckDate=null where ID in (" + SafeSqlNumber(ID) + ")  \r\n";


            }
            // All bills in CID are committed together, or rolled back together if any statement
            // fails.
            temp = "SET XACT_ABORT ON \r\nBEGIN TRANSACTION \r\n"
                        + temp + " \r\n"
                        + "COMMIT TRANSACTION";
            return COSystemLib.DataSource.Execute(temp, null).Code;
        }

        /// <summary>修改领用单
        /// </summary>
        public int update(string ID, string BillNo, string BuyBillID, string InOutOpDate, string StoreHouseID, string PurveyID, string PurveyCompanyName, string IsEstimated, string InVoiceNo, string InOutUserID, string UpdateUserID, string UpdateDate, string Remark, string[] BillDetails, string ManuBillNo)
        {
            // Forwards with an empty BillType and an empty DrawDepartmentID. InOutUserName keeps
            // its default of "", so the header's BillType, ExamineUserName and ExamineUserID are
            // still written.
            return update(ID, BillNo, BuyBillID, InOutOpDate, StoreHouseID, PurveyID, PurveyCompanyName, IsEstimated, InVoiceNo, InOutUserID, UpdateUserID, UpdateDate, Remark, BillDetails, ManuBillNo, "","");
        }
        /// <summary>修改领用单
        /// </summary>
        public int update(string ID, string BillNo, string BuyBillID, string InOutOpDate, string StoreHouseID, string PurveyID, string PurveyCompanyName, string IsEstimated, string InVoiceNo, string InOutUserID, string UpdateUserID, string UpdateDate, string Remark, string[] BillDetails, string ManuBillNo, string BillType,string DrawDepartmentID="",string InOutUserName="")
        {
            // A closed month for InOutOpDate and this storehouse returns -1, and an unclosed
            // previous month returns -2. Both return before any SQL is built.
            if (MonthClosing.IsThisMonthClosing(InOutOpDate, StoreHouseID, "0"))
            {
                return -1;
            }
            else if (!MonthClosing.IsLastMonthClosing(InOutOpDate, StoreHouseID, "0"))
            {
                return -2;
            }
            // Parameter 3050201510/1 equal to "1" turns on the RefPrice sync and price-change
            // logging for each detail below.
            string purchaseSetting = new COSystemLib.Ado.SystemParamValue().getParamValue("3050201510", "1");
            // DateTime.Parse throws on a date string it cannot read, so a bad InOutOpDate stops
            // the method here.
            string year = System.DateTime.Parse(InOutOpDate).ToString("yyyy");
            string month = System.DateTime.Parse(InOutOpDate).ToString("MM");
            // DoPreMonthClosing runs immediately for the parsed year and month. It is not part of
            // the transaction built below, so it has already happened even if the batch later
            // fails.
            new MonthClosing().DoPreMonthClosing(year, month, UpdateUserID, StoreHouseID);

            string strBatch = "";
            //更新关联申购单的业务完结状态
            string strInSql = "";
            // Order matters here: the bill's old apply-buy bill is set to IsEndBusiness=0 first,
            // and then BuyBillID is set to 1. If the link is unchanged, the second statement
            // restores the 1.
            if (new COSystemLib.Ado.SystemParamValue().getParamValue("30502020", "48").Equals("1"))
            {
                //1 将旧的关联单据状态设置为否
                strInSql += " UPDATE a SET a.IsEndBusiness = 0"
                    + " FROM SH_MaterialApplyBuyBill a"
                    + " LEFT JOIN SH_StoreHouseBill b ON a.ID = b.BuyBillID"
                    + " WHERE b.ID=" + SafeSqlNumber(ID);
                
                //2 将新的关联单据状态设置为是，因为单据关联关系可以修改，所以需要将关联单据重新设置关联状态
                strInSql += " UPDATE SH_MaterialApplyBuyBill"
                    + " SET IsEndBusiness = 1"
                    + " WHERE ID=" + SafeSqlNumber(BuyBillID);
            }

            string drawDepartmentStr="";
            // PutInHouseDepartmentID is added to the SET list only when a department is given. An
            // empty DrawDepartmentID leaves the stored value as it is.
            if (!string.IsNullOrEmpty(DrawDepartmentID))
            {
                drawDepartmentStr =",PutInHouseDepartmentID='" + EscapeSqlText(DrawDepartmentID)+"'";
            }
            // The caller's user ID and name are kept before InOutUserID may be replaced.
            // ExamineUserID and ExamineUserName therefore always get the values as passed in.
            string realInOutUserID = InOutUserID;
            string realInOutUserName = InOutUserName;
            //验收人不列入数据库（HR版本的人员信息暂不列入数据库）
            if (new COSystemLib.Ado.SystemParamValue().getParamValue("30502020", "68").Equals("1") || PublicFuction.CNullToInt64(InOutUserID) <= 0)
            {
                // When parameter 30502020/68 is 1, or the ID converts to zero or less (for example
                // "0"), the InOutUserID column is written as 0 while ExamineUserID keeps the
                // original.
                InOutUserID = "0";
            }
            //单据抬头修改
            strBatch += strInSql + " UPDATE SH_StoreHouseBill SET BuyBillID="
                + SafeSqlNumber(BuyBillID) + ",InVoiceNo='" + EscapeSqlText(InVoiceNo) + "',"
                + "StoreHouseID=" + SafeSqlNumber(StoreHouseID) + ",InOutOpdate='"
                + EscapeSqlText(InOutOpDate) + "',InOutUserID=" + SafeSqlNumber(InOutUserID) + ","
                + "PurveyID=" + SafeSqlNumber(PurveyID) + ",PurveyCompanyName='"
                + EscapeSqlText(PurveyCompanyName) + "',UpdateUserID=" + SafeSqlNumber(UpdateUserID) + ",UpdateDate='"
                + EscapeSqlText(UpdateDate) + "',Remark='" + EscapeSqlText(Remark) + "',IsEstimated="
                + SafeSqlNumber(IsEstimated)
                + ",ManuBillNo='"
                + EscapeSqlText(ManuBillNo) + "'"
                + ",BillType='" + EscapeSqlText(BillType) + "'"
                + drawDepartmentStr
                + ",ExamineUserID='" + EscapeSqlText(realInOutUserID) + "',ExamineUserName='" + EscapeSqlText(realInOutUserName)+ "' "
                + "WHERE ID=" + SafeSqlNumber(ID) + " \r\n"
                + "declare @MaterialID bigint \r\n"
                   + "declare @BillID bigint \r\n"
                + "declare @BillNo varchar(200) \r\n"
                + " declare @RefPrice money  \r\n"//记录修改前的单价
                + "declare @count int \r\n"
                +"declare @StoreHouseBillDetailID bigint \r\n";



            // The header UPDATE above also declares the T-SQL variables once, because T-SQL
            // rejects a second DECLARE of a name in the same batch. Every existing detail is then
            // deleted, the apply-buy details are unlinked and the link table is cleared. The bill
            // ends up with exactly the rows in BillDetails, or with none when it is null.
            strBatch += " DELETE FROM Sh_StoreHouseBillDetail WHERE StoreHouseBillID=" + SafeSqlNumber(ID);
            strBatch += " Update SH_MaterialApplyBuyBillDetail SET StoreHouseBillID=0 WHERE StoreHouseBillID=" + SafeSqlNumber(ID);
            strBatch += " DELETE FROM SH_StoreHouseBill_ApplyBuyDetail WHERE StoreHouseBillID=" + SafeSqlNumber(ID);//清空临时表

            //组织详细
            if (BillDetails != null)
            {
                // orderID numbers the inserted details 1, 2, 3, … in the order of BillDetails.
                int orderID=0;                 
                foreach (string s in BillDetails)
                {
                    ++orderID;

                    // Each detail is '&'-separated: 0 apply-buy detail ID, 1 material code, 3
                    // price, 4 amount, 5 balance, 6 remark, 7 supplier, 8 supplier ID, 9 phone, 10
                    // production date, 11 valid date. Position 2 is not read. A string with fewer
                    // than 12 parts throws IndexOutOfRangeException.
                    string id = s.Split('&')[0];
                    string materialCode = s.Split('&')[1];
                    string price = s.Split('&')[3];
                    string amount = s.Split('&')[4];
                    string balance = s.Split('&')[5];
                    string remark = s.Split('&')[6];
                    string purvey = s.Split('&')[7]; //供货商
                    string purveyID = s.Split('&')[8];
                    string purveyphone = s.Split('&')[9];
                    // An empty date part is passed to CNullToDateString as null rather than as "".
                    string producedate = PublicFuction.CNullToDateString(string.IsNullOrEmpty(s.Split('&')[10]) ? null : s.Split('&')[10]).ToString();
                    string validdate = PublicFuction.CNullToDateString(string.IsNullOrEmpty(s.Split('&')[11]) ? null : s.Split('&')[11]).ToString();
                    string noTaxAmount = "";
                    string taxRate = "";
                    string noTaxPrice = "";
                    // The tax parts are optional. With 14 parts, positions 12 and 13 are read.
                    // With 15 or more, position 14 is also read. With only 12 parts, NoTaxPrice
                    // and NoTaxAmount become NULL and TaxRate becomes ''.
                    if (s.Split('&').Length > 13)
                    {
                        noTaxAmount = s.Split('&')[12];
                        taxRate = s.Split('&')[13];
                    }
                    if (s.Split('&').Length > 14)
                    {
                        noTaxPrice = s.Split('&')[14];
                    }

                    // @MaterialID is set to NULL before the lookup because a SELECT assignment
                    // that matches no row leaves the variable unchanged. Without the reset, an
                    // unknown code would reuse the previous detail's material. The detail's
                    // BatchNo is the bill's stored BillNo, read into @BillNo.
                    strBatch += " SELECT @MaterialID=NULL SELECT @MaterialID=ID FROM Sh_Material   with (nolock) WHERE MaterialCode='" + EscapeSqlText(materialCode) + "' " + "SELECT @BillID=" + SafeSqlNumber(ID)
                        + " SELECT @BillNo = BillNo FROM SH_StoreHouseBill  with (nolock)  where ID='" + EscapeSqlText(ID) + "'"
                        + " INSERT INTO Sh_StoreHouseBillDetail"
                        + "(StoreHouseBillID,OrderID,MaterialID,BatchNo,Price,Amount,Balance,NoTaxPrice,NoTaxAmount,TaxRate,"
                        + "UpdateUserID,Remark,Purvey,PurveyPhone,ProductDate,ValidDate,PurveyID)"
                        + "Values(@BillID," + orderID + ",@MaterialID,@BillNo," + SafeSqlNumber(price) + "," + SafeSqlNumber(amount) + ","
                        + SafeSqlNumber(balance) + "," + SafeSqlNumberOrNull(noTaxPrice) + "," + SafeSqlNumberOrNull(noTaxAmount) + ",'"
                        + EscapeSqlText(taxRate) + "'," + SafeSqlNumber(UpdateUserID)
                        + ",'" + EscapeSqlText(remark) + "','" + EscapeSqlText(purvey) + "','" + EscapeSqlText(purveyphone)
                        + "','" + EscapeSqlText(producedate) + "','" + EscapeSqlText(validdate) + "','" + EscapeSqlText(purveyID) + "') ";
                    // SCOPE_IDENTITY() must come straight after the INSERT so that it captures the
                    // identity of the detail row just created.
                    strBatch += " SELECT @StoreHouseBillDetailID=SCOPE_IDENTITY() \r\n";

                    // The link row ties the apply-buy detail from position 0 to the new stock
                    // detail, along with the price, amount and balance.
                    strBatch += "INSERT INTO SH_StoreHouseBill_ApplyBuyDetail(StoreHouseBillID,MaterialApplyBuyDetailID,StoreHouseBillDetailID,Price,Amount,Balance) \r\n"
                        + "VALUES(@BillID," + SafeSqlNumber(id) + ",@StoreHouseBillDetailID," + SafeSqlNumber(price) + "," + SafeSqlNumber(amount) + "," + SafeSqlNumber(balance) + ") \r\n";
                    // The apply-buy detail now points at this bill again, after the blanket reset
                    // to 0 above.
                    strBatch += " Update SH_MaterialApplyBuyBillDetail SET StoreHouseBillID=@BillID WHERE ID=" + SafeSqlNumber(id);
                    //如果入库有评估价格，修改物资字典内有偏差的单价
                    if (purchaseSetting == "1" )
                    {
                        // The old RefPrice is saved first so that the log entry can show both the
                        // old and the new price.
                        strBatch += " select @RefPrice = RefPrice from Sh_Material WHERE MaterialCode='" + EscapeSqlText(materialCode) + "' ";//记录修改前的单价
                        // RefPrice is changed only when it differs. isnull makes a NULL RefPrice
                        // count as 0, so a price of 0 leaves a NULL unchanged.
                        strBatch += " Update Sh_Material set RefPrice=" + SafeSqlNumber(price) + " WHERE MaterialCode='" + EscapeSqlText(materialCode) + "' And isnull(RefPrice,0)<>" + SafeSqlNumber(price);
                        // The IF compares against the saved old price, so a log row is written
                        // only for a real change.
                        strBatch += " IF (@RefPrice<>" + SafeSqlNumber(price) + ") BEGIN ";
                        // The log row gets the current user's ID and name, the material code, and
                        // the old and new prices. The client IP comes from HttpContext.Current, so
                        // this branch needs an active web request.
                        strBatch += " INSERT INTO System_OperationLog(UserID,Summary,OperatorDate,IP,TypeID) "
                                    + "SELECT " + COSystemLib.Ado.SystemUsers.UserID.ToString() + ",'员工['+A.UserName+']修改物资编号["
                                    + EscapeSqlText(materialCode) + "]的单价，从['+CONVERT(VARCHAR(50),@RefPrice)+']修改为["
                                    + SafeSqlNumber(price) + "]',getdate(),'"
                                    + EscapeSqlText(System.Web.HttpContext.Current.Request.UserHostAddress)
                                    + "',null FROM SYSTEM_USERS A WHERE USERID =" + COSystemLib.Ado.SystemUsers.UserID.ToString() + "  ";
                        strBatch += " END ";
                    }
                }
            }
            // All header, detail, link and price changes commit together, or none of them do.
            strBatch = "SET XACT_ABORT ON \r\nBEGIN TRANSACTION \r\n"
                        + strBatch + " \r\n"
                        + "COMMIT TRANSACTION";
            // Returns the execution Code. The values -1 and -2 come only from the closing checks
            // above.
            return COSystemLib.DataSource.Execute(strBatch, null).Code;
        }

        /// <summary>
        /// 关联购入单，添加操作
        /// </summary>
        public int updateBuyBill(string ID, string BillNo, string BuyBillID, string InOutOpDate, string StoreHouseID, string PurveyID, string PurveyCompanyName, string IsEstimated, string InVoiceNo, string InOutUserID, string UpdateUserID, string UpdateDate, string Remark, string[] BillDetails, string ManuBillNo, string RelateDepartmentID, string BuyBillNo,string InOutUserName="",long FileID=0)
        {
            // Uses the same month-closing codes as update: -1 if the month is closed, -2 if the
            // previous month is not closed.
            if (MonthClosing.IsThisMonthClosing(InOutOpDate, StoreHouseID, "0"))
            {
                return -1;
            }
            else if (!MonthClosing.IsLastMonthClosing(InOutOpDate, StoreHouseID, "0"))
            {
                return -2;
            }

            //物资验收不能关联审批中单据
            DataTable d = new DataTable();
            // When parameter 30502020/5 is 1, the purchase bill is rejected if it has detail rows
            // in States=1.
            if (new COSystemLib.Ado.SystemParamValue().getParamValue("30502020", "5") == "1")
            {
                // COUNT without GROUP BY always returns exactly one row, so Rows[0][0] can be read
                // safely below.
                string sql = @"SELECT  count(0) FROM  SH_MaterialBuyBillDetail b with(nolock)  
                            LEFT JOIN SH_MaterialBuyBill c with(nolock) ON b.MaterialBuyBillID = c.ID
                            WHERE c.States =1 AND c.BillNo='" + EscapeSqlText(BuyBillNo) + "'";
                COSystemLib.DataSource.Query(sql, null, d);
                // -4 is returned before DoPreMonthClosing and before any SQL is built.
                if (d != null && PublicFuction.CNullToInt(d.Rows[0][0]) > 0)
                {
                    return -4;
                }
            }
            // The price setting is read but not used in this method.
            string purchaseSetting = new COSystemLib.Ado.SystemParamValue().getParamValue("3050201510", "1");
            string year = System.DateTime.Parse(InOutOpDate).ToString("yyyy");
            string month = System.DateTime.Parse(InOutOpDate).ToString("MM");
            // As in update, this runs immediately and is outside the later transaction.
            new MonthClosing().DoPreMonthClosing(year, month, UpdateUserID, StoreHouseID);

            string strBatch = "";

            // The values are saved before InOutUserID may be zeroed, so ExamineUserID and
            // ExamineUserName keep the caller's values.
            string realInOutUserID = InOutUserID;
            string realInOutUserName = InOutUserName;
            //验收人不列入数据库（HR版本的人员信息暂不列入数据库）
            if (new COSystemLib.Ado.SystemParamValue().getParamValue("30502020", "68").Equals("1") || PublicFuction.CNullToInt64(InOutUserID) <= 0)
            {
                // The header UPDATE below also sets BillNo and BuyBillNo. Its FileID CASE keeps
                // any stored FileID above 0: a stored 7 stays 7, while a stored NULL with FileID
                // 12 becomes 12.
                InOutUserID = "0";
            }
            //更新抬头
            strBatch += "UPDATE SH_StoreHouseBill SET BillNo='" + EscapeSqlText(BillNo) + "',MaterialBuyBillID=" + SafeSqlNumber(BuyBillID)
                + ",InVoiceNo='" + EscapeSqlText(InVoiceNo) + "',"
                + "StoreHouseID=" + SafeSqlNumber(StoreHouseID) + ",InOutOpdate='"
                + EscapeSqlText(InOutOpDate) + "',InOutUserID=" + SafeSqlNumber(InOutUserID) + ","
                + "PurveyID=" + SafeSqlNumber(PurveyID) + ",PurveyCompanyName='"
                + EscapeSqlText(PurveyCompanyName) + "',UpdateUserID=" + SafeSqlNumber(UpdateUserID) + ",UpdateDate='"
                + EscapeSqlText(UpdateDate) + "',Remark='" + EscapeSqlText(Remark) + "',IsEstimated="
                + SafeSqlNumber(IsEstimated)
                + ",ManuBillNo='"
                + EscapeSqlText(ManuBillNo) + "'"
                + ",RelateDepartmentID='" + EscapeSqlText(RelateDepartmentID) + "'"
                + ",BuyBillNo='" + EscapeSqlText(BuyBillNo) + "'"
                + ",ExamineUserID='" + EscapeSqlText(realInOutUserID) + "',ExamineUserName='" + EscapeSqlText(realInOutUserName)+ "'"
                + ",  FileID = CASE WHEN ISNULL(FileID,0) > 0 THEN FileID ELSE '" + FileID + "' END "
                + " WHERE ID=" + SafeSqlNumber(ID) + " \r\n"
                + "declare @MaterialID bigint \r\n"
                + "declare @BillID bigint \r\n"
                + " declare @RefPrice money  \r\n"//记录修改前的单价
                + "declare @count int \r\n"
                + "declare @MaterialCategory varchar(50) \r\n"
                 + "declare @UnitExchangeRatio bigint \r\n"
                 + "declare @BigUnit varchar(20) \r\n"
                +"declare @StoreHouseBillDetailID bigint \r\n";
            // Same replace-all pattern as update, but it works on purchase details and the
            // SH_StoreHouseBill_BuyDetail link table.
            strBatch += " DELETE FROM Sh_StoreHouseBillDetail WHERE StoreHouseBillID=" + SafeSqlNumber(ID);
            strBatch += " Update SH_MaterialBuyBillDetail SET StoreHouseBillID=0 WHERE StoreHouseBillID=" + SafeSqlNumber(ID);
            strBatch += " DELETE FROM SH_StoreHouseBill_BuyDetail WHERE StoreHouseBillID=" + SafeSqlNumber(ID);//清空临时表

            if (BillDetails != null)
            {
                // MaterialCategorys collects each row's category, comma-terminated, for the
                // asset-mix check after the loop.
                int orderID = 0;
                string MaterialCategorys = "";    
                foreach (string s in BillDetails)
                {
                    ++orderID;

                    // The layout matches update up to position 14. Here the production and valid
                    // dates are passed raw, and the date conversion happens in the INSERT.
                    string id = s.Split('&')[0];
                    string materialCode = s.Split('&')[1];
                    // Every detail uses the header's BillNo both for the @BillID lookup and as its
                    // BatchNo.
                    string BillNo1 = BillNo;
                    string price = s.Split('&')[3];
                    string amount = s.Split('&')[4];
                    string balance = s.Split('&')[5];
                    string remark = s.Split('&')[6]; 
                    string purvey = s.Split('&')[7];//对应的供应商
                    string purveyID = s.Split('&')[8];
                    string purveyphone = s.Split('&')[9]; //供货商联系方式
                    string producedate = s.Split('&')[10];
                    string validdate = s.Split('&')[11];
                    string noTaxAmount = "";
                    string taxRate = "";
                    string noTaxPrice = "";
                    string actualAmount = "";  //实际数量
                    string actualPrice = "";  //实际单价
                    string actualNoTaxPrice = "";  //实际不含税单价
                    string useType = "";  //用途
                    string useDepartment = "";//使用科室
                    string materialCategory = "";//物资类型
                    // Once a string has more than 15 parts, positions 16 to 21 supply the actual
                    // amount, actual price, actual no-tax price, usage, using department and
                    // category. Position 15 is not read.
                    if (s.Split('&').Length > 15)
                    {
                        actualAmount = s.Split('&')[16];
                        actualPrice = s.Split('&')[17];
                        actualNoTaxPrice = s.Split('&')[18];
                        useType = s.Split('&')[19];
                        useDepartment = s.Split('&')[20];
                        materialCategory = s.Split('&')[21];
                    }
                    // Empty categories are still appended, so the details "A", "" and "B" give
                    // "A,,B,".
                    MaterialCategorys = MaterialCategorys + materialCategory + ",";
                    // These are the same optional tax parts as in update: 12 and 13 need at least
                    // 14 parts, and 14 needs at least 15.
                    if (s.Split('&').Length > 13)
                    {
                        noTaxAmount = s.Split('&')[12];
                        taxRate = s.Split('&')[13];
                    }
                    if (s.Split('&').Length > 14)
                    {
                        noTaxPrice = s.Split('&')[14];
                    }

                    // @BillID is found by BillNo, which the header UPDATE earlier in the same
                    // batch has just written. @MaterialCategory is first read from the purchase
                    // detail and then overwritten with the string's category, so the string's
                    // value is the one stored. @BigUnit and @UnitExchangeRatio come from the
                    // purchase detail.
                    strBatch += " SELECT @MaterialID=NULL SELECT @MaterialID=ID FROM Sh_Material   with (nolock) WHERE MaterialCode='" + EscapeSqlText(materialCode) + "' " + "SELECT @BillID=ID FROM SH_StoreHouseBill  with (nolock)  where BillNo='" + EscapeSqlText(BillNo1) + "' "
                        + "SELECT @MaterialCategory=MaterialCategory,@BigUnit=BigUnit,@UnitExchangeRatio=UnitExchangeRatio FROM SH_MaterialBuyBillDetail with (nolock) WHERE ID=" + SafeSqlNumber(id)
                        + " SELECT @MaterialCategory='" + EscapeSqlText(materialCategory) + "' "
                        + "INSERT INTO Sh_StoreHouseBillDetail"
                        + "(StoreHouseBillID,OrderID,MaterialID,BatchNo,Price,Amount,Balance,NoTaxAmount,TaxRate,NoTaxPrice,"
                        + "UpdateUserID,Remark,Purvey,PurveyPhone,ProductDate,ValidDate,PurveyID,ActualUnit,ActualAmount,ActualPrice,ActualNoTaxPrice,MaterialCategory,Usage,UseDepartment,UnitExchangeRatio"
                        + ")"
                        + "Values(@BillID," + orderID + ",@MaterialID,'" + EscapeSqlText(BillNo1) + "'," + SafeSqlNumber(price) + "," + SafeSqlNumber(amount) + ","
                        + SafeSqlNumber(balance) + "," + SafeSqlNumberOrNull(noTaxAmount) + ",'" + EscapeSqlText(taxRate) + "',"
                        + SafeSqlNumberOrNull(noTaxPrice) + "," + SafeSqlNumber(UpdateUserID)
                        + ",'" + EscapeSqlText(remark) + "','" + EscapeSqlText(purvey) + "','" + EscapeSqlText(purveyphone)
                        + "','" + COSystemLib.Base.DateTimeExtend.ToSqlDateTime(COSystemLib.Base.PublicFuction.CNullToDate(producedate)).ToDateTimeString()
                        + "','" + COSystemLib.Base.DateTimeExtend.ToSqlDateTime(COSystemLib.Base.PublicFuction.CNullToDate(validdate)).ToDateTimeString()
                        + "','" + EscapeSqlText(purveyID) + "',@BigUnit," + SafeSqlNumberOrNull(actualAmount) + "," + SafeSqlNumberOrNull(actualPrice) + "," + SafeSqlNumberOrNull(actualNoTaxPrice) + ",@MaterialCategory,'" + EscapeSqlText(useType) + "','" + EscapeSqlText(useDepartment) + "',@UnitExchangeRatio) ";
                    // This must come right after the INSERT so that the link row gets the new
                    // detail's identity.
                    strBatch += " SELECT @StoreHouseBillDetailID=SCOPE_IDENTITY() \r\n";
                    // The purchase detail ID from position 0 is linked to the new stock detail,
                    // together with the unit ratio taken from the purchase detail.
                    strBatch += "INSERT INTO SH_StoreHouseBill_BuyDetail(StoreHouseBillID,MaterialBuyDetailID,StoreHouseBillDetailID,Price,Amount,Balance,UnitExchangeRatio) \r\n"
                        + "VALUES(@BillID," + SafeSqlNumber(id) + ",@StoreHouseBillDetailID," + SafeSqlNumber(price) + "," + SafeSqlNumber(amount) + "," + SafeSqlNumber(balance) + ",@UnitExchangeRatio) \r\n";
                    // The purchase detail is relinked to this bill, and its category is set to the
                    // one just stored.
                    strBatch += " Update SH_MaterialBuyBillDetail SET StoreHouseBillID=@BillID,MaterialCategory=@MaterialCategory WHERE ID=" + SafeSqlNumber(id);
                }
                
                // When parameter 30502020/30 is 1, a bill may not mix asset and non-asset
                // categories.
                if (PublicFuction.CNullToStr(new COSystemLib.Ado.SystemParamValue().getParamValue("30502020", "30")) == "1")
                {
                    if (MaterialCategorys.Length > 0)
                    {
                        // The trailing comma is removed: "A,,B," becomes "A,,B".
                        MaterialCategorys = MaterialCategorys.Substring(0, MaterialCategorys.Length - 1);
                    }
                    //判断物资类别中是否混有固定资产类别
                    string strAssets = @"DECLARE @strAssets VARCHAR(50)
                        SELECT @strAssets=ParamValue FROM System_ParamValue WHERE ParamTypeID = '30502020' AND ParamValueID='11'
                        SELECT DISTINCT CASE WHEN ff.AssetsCategoryID IS NULL THEN 0 ELSE 1 END AS IsAssets
                        FROM (Select F1 AS MaterialCategory From f_splitstr('" + EscapeSqlText(MaterialCategorys) + @"',',')) a  LEFT JOIN (Select F1 AS AssetsCategoryID From f_splitstr(@strAssets,',')) ff ON a.MaterialCategory = ff.AssetsCategoryID";
                    // The query splits the categories and the asset list from parameter
                    // 30502020/11, and returns the distinct IsAssets values (0 or 1).
                    DataTable dtassets = new DataTable();
                    COSystemLib.DataSource.Query(strAssets, null, dtassets);
                    // Two rows means both 0 and 1 appear. For example, categories A and B with
                    // only A listed as an asset give 1 and 0, so -101 is returned and the batch is
                    // never executed.
                    if (dtassets != null && dtassets.Rows.Count > 1)
                    {
                        return -101;
                    }
                }
            }
            // The header, detail and link changes are all applied in one transaction with
            // XACT_ABORT.
            strBatch = "SET XACT_ABORT ON \r\nBEGIN TRANSACTION \r\n"
                        + strBatch + " \r\n"
                        + "COMMIT TRANSACTION";
            return COSystemLib.DataSource.Execute(strBatch, null).Code;
        }

        /// <summary>
        /// Guards numeric values spliced into SQL. The input string is returned as is when it
        /// parses as a decimal, and "NULL" is returned otherwise.
        /// </summary>
        private static string SafeSqlNumber(string value)
        {
            // Null, empty or blank input comes back unchanged rather than as NULL.
            if (string.IsNullOrWhiteSpace(value))
            {
                return value;
            }
            decimal parsed;
            // The invariant culture with NumberStyles.Float accepts a sign, a decimal point and an
            // exponent: "12.5" and "-3" come back as they are, while "12,5" and "abc" give "NULL".
            if (decimal.TryParse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out parsed))
            {
                return value;
            }
            // The unquoted NULL is spliced straight into the SQL as a null value.
            return "NULL";
        }

        /// <summary>
        /// Like SafeSqlNumber, but null, empty or blank input becomes the literal NULL.
        /// </summary>
        private static string SafeSqlNumberOrNull(string value)
        {
            // This is used for optional columns such as NoTaxPrice, where a blank part from the
            // detail string must become NULL rather than the unchanged blank that SafeSqlNumber
            // returns.
            return string.IsNullOrWhiteSpace(value) ? "NULL" : SafeSqlNumber(value);
        }
    }
}
