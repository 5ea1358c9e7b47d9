/*
 * Saves edits to an existing stock bill by rebuilding its header and every detail row as one T-SQL
 * batch run inside a transaction. The inbound path reads system parameters to decide whether
 * month-closing checks run, whether the bill is unchecked before the edit and re-checked
 * afterwards, and whether material reference prices are updated and logged. It uses an UpdateDate
 * comparison to reject edits made against a stale copy of the bill. The outbound path first
 * releases the frozen stock held by the bill's old detail rows, then freezes stock again for the
 * new rows. Both paths quote values through ToSqlText and ToSqlNumber as they build the SQL, and
 * each returns a negative code on a rule failure or the database result code on success.
 */
using System;
using System.Data;
using System.Globalization;
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Ado;
using System.Collections.Generic;
using System.Linq;

using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using WyglClass.StoreHouse.Model;

namespace WyglClass.StoreHouse
{
    /// <summary>
    /// StoreHouseBill 的摘要说明。
    /// </summary>
    public partial class StoreHouseBill : BusinessBase
    {
        /// <summary>
        /// 新增或修改入库单
        /// </summary>
        /// <returns>小于0 失败，其他为数据库执行结果</returns>
        public int update(string ID, string BillNo, string InOutOpDate, string BalanceDate, string InvoiceDate,
            string sBillType, string Flag, string StoreHouseID, string PurveyID, string PurveyCompanyName, string IsEstimated,
            string InOutUserID, string UpdateUserID, string UpdateDate, string Remark, string[] BillDetails,
            string InvoiceNo, string ManuBillNo, int BillSource, string IsProductDate, string RelateDepartmentID, string BuyBillNo, string OldUpdateDate, string DrawDepartmentID = "",
            string InOutUserName = "")
        {
            #region 库存盘点
            //库存盘点 月结判断
            string IsNotCheckMonth = new SystemParamValue().getParamValue("30502020", "4");           //关闭月结判断
            // The month-closing checks run only when this parameter is "1". Both returns happen
            // before the bill is unchecked, so they need no RestoreInBillCheck.
            if (IsNotCheckMonth == "1")
            {
                //当月盘点是否完成
                if (MonthClosing.IsThisMonthClosing(InOutOpDate, StoreHouseID, "0"))
                {
                    // The current month is already closed for this warehouse and operation date.
                    return -1;    //已盘点

                }
                //上月盘点是否到期
                if (!MonthClosing.IsLastMonthClosing(InOutOpDate, StoreHouseID, "0"))
                {
                    // The previous month has not been closed yet.
                    return -2;    //有盘点未完成
                }
            }


            string IsNoAutoInHouse = new SystemParamValue().getParamValue("30502010", "1");  //关闭自动入库
            int IsNoAutoInHouseint;
            // In this mode the bill is unchecked before editing and checked again at the end.
            // Every later early return therefore goes through RestoreInBillCheck, so the bill does
            // not stay unchecked. A negative result from the uncheck itself is returned as is.
            if (IsNoAutoInHouse == "0")
            {
                
                IsNoAutoInHouseint = new StoreHouseBill().InBillUnCheck(ID, SystemUsers.UserID.ToString());
                if (IsNoAutoInHouseint < 0) return IsNoAutoInHouseint;
            }

            // When this is "1", each detail row also writes its price into the material's RefPrice
            // and logs the change.
            string TaxPriceFlag = new SystemParamValue().getParamValue("3050201510", "1");

            //月结  财务结账
            string Year = DateTime.Parse(InOutOpDate).ToString("yyyy");
            // DateTime.Parse throws FormatException on an unparsable InOutOpDate, and this happens
            // before any SQL is sent. Month is zero-padded to two digits.
            string Month = DateTime.Parse(InOutOpDate).ToString("MM");
            MonthClosing m = new MonthClosing();
            // The pre-closing step runs on every call that gets past the checks above, before the
            // edit is validated.
            m.DoPreMonthClosing(Year, Month, UpdateUserID, StoreHouseID);

            #endregion

            DataTable dtCheckUpdateStatus = new DataTable();
            // This guards against concurrent edits. Exactly one row must match the ID, have an
            // UpdateDate whose style-20 text equals OldUpdateDate, be unchecked, and not have
            // TaskCheckStatus 1. Style 20 is "yyyy-mm-dd hh:mi:ss", so OldUpdateDate must use that
            // exact text form and the match is only to the second.
            string strCheckUpdateStatus = "SELECT COUNT(0) FROM SH_StoreHouseBill WHERE ID=" + ToSqlNumber(ID) + @" AND CONVERT(varchar(100),UpdateDate,20)=CONVERT(varchar(100),'" + ToSqlText(OldUpdateDate) + "',20) AND IsCheck=0 And ISNULL(TaskCheckStatus,0) <> 1";
            DataSource.Query(strCheckUpdateStatus, null, dtCheckUpdateStatus);
            // COUNT always returns a single row, so Rows[0][0] exists. Any count other than 1
            // yields -3, after the bill is re-checked if needed.
            if (dtCheckUpdateStatus != null && dtCheckUpdateStatus.Rows[0][0].CNullToInt() != 1) return RestoreInBillCheck(IsNoAutoInHouse, ID, -3);
            string softSql = "";
            if (!string.IsNullOrEmpty(DrawDepartmentID))
            {
                // PutInHouseDepartmentID is written only when a department is given; otherwise the
                // column is left as it was.
                softSql = ",PutInHouseDepartmentID='" + ToSqlText(DrawDepartmentID) + "'";
            }
            // The original user ID and name are kept here before InOutUserID may be zeroed, so
            // ExamineUserID and ExamineUserName still get the values the caller passed.
            string userId = InOutUserID;
            string userName = InOutUserName;
            //【入库业务类型】新增人员不保存
            if (new SystemParamValue().getParamValue("30502020", "68") == "1" || InOutUserID.CNullToInt64() <= 0)
            {
                // The bill then stores 0 as its in/out user. This happens when the parameter is
                // "1" or the given ID is not a positive number.
                InOutUserID = "0";
            }

            // This is the start of the header UPDATE. BuyBillID is always reset to 0 on edit.
            string sql = "UPDATE SH_StoreHouseBill SET BillNo='" + ToSqlText(BillNo) + "',BuyBillID=0,BusinessFlag=" + ToSqlNumber(Flag) + ",StoreHouseID=" + ToSqlNumber(StoreHouseID) + ",InOutOpdate='" + ToSqlText(InOutOpDate) + "',";

            // An empty balance date clears the column to NULL instead of keeping its old value.
            if (!string.IsNullOrEmpty(BalanceDate))
            {
                sql = sql + "BalanceDate='" + ToSqlText(BalanceDate) + "',";
            }
            else
            {
                sql = sql + " BalanceDate=null,";
            }
            // The invoice date follows the same rule: empty becomes NULL.
            if (!string.IsNullOrEmpty(InvoiceDate))
            {
                sql = sql + "InvoiceDate='" + ToSqlText(InvoiceDate) + "',";
            }
            else
            {
                sql = sql + " InvoiceDate=null,";
            }
            // BillSource is an int, so it is concatenated directly. The statement ends with a line
            // break so the detail statements can follow it in the same batch.
            sql = sql + @" BillType='" + ToSqlText(sBillType) + "',InOutUserID=" + ToSqlNumber(InOutUserID) + ",PurveyID=" + ToSqlNumber(PurveyID) + ",PurveyCompanyName='" + ToSqlText(PurveyCompanyName) + "',UpdateUserID=" + ToSqlNumber(UpdateUserID) + ",UpdateDate='" + ToSqlText(UpdateDate) + "',Remark='" + ToSqlText(Remark) + "',InvoiceNo='" + ToSqlText(InvoiceNo) + "',IsEstimated=" + ToSqlNumber(IsEstimated) + ",ManuBillNo='" + ToSqlText(ManuBillNo) + "',BillSource='" + BillSource + "',RelateDepartmentID='" + ToSqlText(RelateDepartmentID) + "',BuyBillNo='" + ToSqlText(BuyBillNo) + "' " + softSql + ",ExamineUserID='" + ToSqlText(userId) + "',ExamineUserName='" + ToSqlText(userName) + "' WHERE ID=" + ToSqlNumber(ID) + " \r\n";
            // These T-SQL variables are declared once and reused by every detail row's statements
            // in the batch.
            string updaetBillDetail = "declare @MaterialID bigint \r\ndeclare @BillID bigint \r\ndeclare @RefPrice money  \r\ndeclare @count int \r\ndeclare @UnitExchangeRatio bigint \r\ndeclare @BigUnit varchar(20) \r\ndeclare @MaterialCategory varchar(50) \r\n";
            // All existing detail rows are deleted and then rebuilt from BillDetails. Because
            // everything commits in one transaction, the delete and the inserts succeed or fail
            // together.
            updaetBillDetail += " DELETE FROM Sh_StoreHouseBillDetail WHERE StoreHouseBillID=" + ToSqlNumber(ID);

            // This list holds the MaterialCode/TaxRate pairs already seen. It is used to reject
            // one material listed with two tax rates.
            List<StoreHouseBillDetailEntity> list = new List<StoreHouseBillDetailEntity>();
            // When BillDetails is null, the old details are still deleted and none are inserted.
            if (BillDetails != null)  //检查BillDetails信息是否为空
            {

                // The counter gives each row its 1-based OrderID in input order.
                int i = 0;
                
                // This collects the codes as a quoted list for an IN clause, e.g. "'A01','B02',".
                // The trailing comma is cut off later.
                string sMaterialCode = "";
                foreach (string s in BillDetails)
                {
                    i++;
                    // Each detail string holds "Name⊙Value" pairs separated by ∴. For example,
                    // "MaterialCode⊙A01∴Price⊙2.5" gives MaterialCode "A01". A missing key makes
                    // First() throw InvalidOperationException. Text after a second ⊙ is dropped.
                    string BuyBillDetailID = s.Split("∴".ToCharArray()).Where(p => p.StartsWith("BuyBillDetailID⊙")).First().Split("⊙".ToCharArray())[1];

                    string MaterialCode = s.Split("∴".ToCharArray()).Where(p => p.StartsWith("MaterialCode⊙")).First().Split("⊙".ToCharArray())[1];
                    // Every row uses the bill number as its batch number.
                    string BatchNo = BillNo;
                    string Price = s.Split("∴".ToCharArray()).Where(p => p.StartsWith("Price⊙")).First().Split("⊙".ToCharArray())[1];
                    // The quantity is read from the key "Mount⊙", not "Amount⊙".
                    string Amount = s.Split("∴".ToCharArray()).Where(p => p.StartsWith("Mount⊙")).First().Split("⊙".ToCharArray())[1];
                    string TotalPrice = s.Split("∴".ToCharArray()).Where(p => p.StartsWith("TotalPrice⊙")).First().Split("⊙".ToCharArray())[1];
                    string NoTaxPrice = s.Split("∴".ToCharArray()).Where(p => p.StartsWith("NoTaxPrice⊙")).First().Split("⊙".ToCharArray())[1];
                    string NoTaxAmount = s.Split("∴".ToCharArray()).Where(p => p.StartsWith("NoTaxAmount⊙")).First().Split("⊙".ToCharArray())[1];
                    string TaxRate = s.Split("∴".ToCharArray()).Where(p => p.StartsWith("TaxRate⊙")).First().Split("⊙".ToCharArray())[1];
                    string Application = s.Split("∴".ToCharArray()).Where(p => p.StartsWith("Application⊙")).First().Split("⊙".ToCharArray())[1];
                    string DetailRemark = s.Split("∴".ToCharArray()).Where(p => p.StartsWith("Remark⊙")).First().Split("⊙".ToCharArray())[1];
                    string Brand = s.Split("∴".ToCharArray()).Where(p => p.StartsWith("Brand⊙")).First().Split("⊙".ToCharArray())[1];
                    string PurveyCompany = s.Split("∴".ToCharArray()).Where(p => p.StartsWith("PurveyCompany⊙")).First().Split("⊙".ToCharArray())[1];
                    string Phone = s.Split("∴".ToCharArray()).Where(p => p.StartsWith("Phone⊙")).First().Split("⊙".ToCharArray())[1];
                    // Both dates go through the library's date conversion and are inserted as
                    // quoted literals without ToSqlText.
                    string ProductDate = s.Split("∴".ToCharArray()).Where(p => p.StartsWith("ProductDate⊙")).First().Split("⊙".ToCharArray())[1].CNullToDate().ToSqlDateTime().ToDateTimeString();
                    string ValidDate = s.Split("∴".ToCharArray()).Where(p => p.StartsWith("ValidDate⊙")).First().Split("⊙".ToCharArray())[1].CNullToDate().ToSqlDateTime().ToDateTimeString();


                    // The actual-quantity and actual-price fields are turned into decimals and
                    // back into strings, then inserted unquoted.
                    string ActualAmount = s.Split("∴".ToCharArray()).Where(p => p.StartsWith("ActualMount⊙")).First().Split("⊙".ToCharArray())[1].CNullToDec().ToString();
                    string ActualPrice = s.Split("∴".ToCharArray()).Where(p => p.StartsWith("ActualPrice⊙")).First().Split("⊙".ToCharArray())[1].CNullToDec().ToString();
                    string ActualNoTaxPrice = s.Split("∴".ToCharArray()).Where(p => p.StartsWith("ActualNoTaxPrice⊙")).First().Split("⊙".ToCharArray())[1].CNullToDec().ToString();


                    string Usage = s.Split("∴".ToCharArray()).Where(p => p.StartsWith("Usage⊙")).First().Split("⊙".ToCharArray())[1];
                    string UseDepartment = s.Split("∴".ToCharArray()).Where(p => p.StartsWith("UseDepartment⊙")).First().Split("⊙".ToCharArray())[1];
                    // A non-empty category here overrides the material's own MaterialCategory for
                    // this row.
                    string sMaterialCategory = s.Split("∴".ToCharArray()).Where(p => p.StartsWith("MaterialCategory⊙")).First().Split("⊙".ToCharArray())[1].CNullToStr();
                    //出入库用途，所属项目
                    string InOutUsage = s.Split("∴".ToCharArray()).Where(p => p.StartsWith("InOutUsage⊙")).First().Split("⊙".ToCharArray())[1].CNullToStr();
                    //所属项目
                    string InOutProject = s.Split("∴".ToCharArray()).Where(p => p.StartsWith("InOutProject⊙")).First().Split("⊙".ToCharArray())[1].CNullToStr();


                    sMaterialCode += "'" + ToSqlText(MaterialCode) + "',";
                    
                    StoreHouseBillDetailEntity e = new StoreHouseBillDetailEntity();
                    e.MaterialCode = MaterialCode;
                    e.TaxRate = TaxRate;
                    // The check compares only with earlier rows, because the current one is added
                    // afterwards. For rows (A01, 13) then (A01, 9), at the second row there is 1
                    // earlier row with A01 but 0 with A01 at rate 9. The counts differ, so the
                    // result is -102. Repeating a material at the same rate is allowed.
                    if (list.Where(p => p.MaterialCode == MaterialCode).ToList().Count !=
                        list.Where(p =>
                            p.MaterialCode == MaterialCode &&
                            p.TaxRate == TaxRate).ToList().Count)
                    {
                        return RestoreInBillCheck(IsNoAutoInHouse, ID, -102);
                    }
                    //检查同一个物资，是否是同时有设置为不同税率
                    list.Add(e);
                    //为指定物资单独插入
                    if (sMaterialCategory.Length > 0)
                    {
                        // @MaterialID is reset to NULL first because a SELECT assignment that
                        // finds no row leaves the variable unchanged. Without the reset, an
                        // unknown code would reuse the previous row's material ID.
                        updaetBillDetail += "SELECT @MaterialID=NULL SELECT @MaterialID=ID,@BigUnit=BigUnit,@UnitExchangeRatio=UnitExchangeRatio,@MaterialCategory='" + ToSqlText(sMaterialCategory) + "' FROM Sh_Material   with (nolock) WHERE MaterialCode='" + ToSqlText(MaterialCode) + "'";
                    }
                    else
                    {
                        updaetBillDetail += "SELECT @MaterialID=NULL SELECT @MaterialID=ID,@BigUnit=BigUnit,@UnitExchangeRatio=UnitExchangeRatio,@MaterialCategory=MaterialCategory FROM Sh_Material   with (nolock) WHERE MaterialCode='" + ToSqlText(MaterialCode) + "'";
                    }
                    // @BillID is looked up by the new BillNo. This works because the header UPDATE
                    // runs earlier in the same batch.
                    updaetBillDetail += @"  SELECT @BillID=ID FROM SH_StoreHouseBill   with (nolock) where BillNo='" + ToSqlText(BillNo) + @"' INSERT INTO Sh_StoreHouseBillDetail(StoreHouseBillID,OrderID,MaterialID,BatchNo,Price,Amount,Balance,NoTaxPrice,NoTaxAmount,TaxRate,Application,UpdateUserID,Remark,Purvey,PurveyPhone,ProductDate,ValidDate,PurveyID,ActualUnit,ActualAmount,ActualPrice,ActualNoTaxPrice,MaterialCategory,Usage,UseDepartment,UnitExchangeRatio,InOutUsage,InOutProject)Values(@BillID," + i +
                       ",@MaterialID,'" + ToSqlText(BatchNo) + "'," + ToSqlNumber(Price) + "," + ToSqlNumber(Amount) + "," + ToSqlNumber(TotalPrice) + "," + ToSqlNumber(NoTaxPrice) + "," + ToSqlNumber(NoTaxAmount) + ",'" + ToSqlText(TaxRate) + "','" + ToSqlText(Application) + "'," + ToSqlNumber(UpdateUserID) + ",'" + ToSqlText(DetailRemark) + "','" + ToSqlText(Brand) + "','" + ToSqlText(Phone) + "','" + ProductDate + "','" + ValidDate + "','" + ToSqlText(PurveyCompany) + "',@BigUnit," + ActualAmount + "," + ActualPrice + "," + ActualNoTaxPrice + ",@MaterialCategory,'" + ToSqlText(Usage) + "','" + ToSqlText(UseDepartment) + "',@UnitExchangeRatio,'" + ToSqlText(InOutUsage) + "','" + ToSqlText(InOutProject) + "') ";

                    //物资单价确认
                    if (TaxPriceFlag == "1")
                    {
                        //物资设立默认单价
                        updaetBillDetail += " select @RefPrice = RefPrice from Sh_Material WHERE MaterialCode='" + ToSqlText(MaterialCode) + "' ";
                        // The old RefPrice is read before this UPDATE so the log can show the old
                        // and new values. The UPDATE changes only materials whose price actually
                        // differs.
                        updaetBillDetail += " Update Sh_Material set RefPrice=" + ToSqlNumber(Price) + " WHERE MaterialCode='" + ToSqlText(MaterialCode) + "' And isnull(RefPrice,0)<>" + ToSqlNumber(Price) + "";
                        //记录物资单价修改的日志
                        updaetBillDetail += " IF (@RefPrice<>" + ToSqlNumber(Price) + ") BEGIN ";
                        // The log row records the current user's name, the material code, the old
                        // and new prices, and the client IP from HttpContext.Current. This
                        // requires an active HTTP request. When the old RefPrice is NULL, the IF
                        // comparison is not true, so nothing is logged.
                        updaetBillDetail += @" INSERT INTO System_OperationLog(UserID,Summary,OperatorDate,IP,TypeID) SELECT " + SystemUsers.UserID.ToString() + @",'员工['+A.UserName+']修改物资编号[" + ToSqlText(MaterialCode) + "]的单价，从['+CONVERT(VARCHAR(50),@RefPrice)+']修改为[" + ToSqlNumber(Price) + @"]',getdate(),'" + ToSqlText(HttpContext.Current.Request.UserHostAddress) + "',null FROM SYSTEM_USERS A WHERE USERID =" + SystemUsers.UserID.ToString() + "  ";
                        updaetBillDetail += " END ";
                    }
                }
                // When this parameter is "1", the bill's materials must all be asset-category or
                // all non-asset. The asset categories are a comma-separated list held in
                // System_ParamValue.
                if (COSystemLib.Base.PublicFuction.CNullToStr(new COSystemLib.Ado.SystemParamValue().getParamValue("30502020", "30")) == "1")
                {
                    // This cuts the trailing comma. It relies on at least one detail row: with an
                    // empty array, Substring(0, -1) throws ArgumentOutOfRangeException.
                    sMaterialCode = sMaterialCode.Substring(0, sMaterialCode.Length - 1);
                    //获取SH_Material表最新数据
                    string strSelectAssetsCategory = @"DECLARE @strAssets VARCHAR(50)
                                    SELECT @strAssets = ParamValue FROM System_ParamValue WHERE ParamTypeID = '30502020' AND ParamValueID = '11'
                                    SELECT DISTINCT CASE WHEN ff.AssetsCategoryID IS NULL THEN 0 ELSE 1 END AS IsAssets
                                    FROM SH_Material a WITH(NOLOCK)
                                    LEFT JOIN (Select F1 AS AssetsCategoryID From f_splitstr(@strAssets, ',')) ff ON a.MaterialCategory = ff.AssetsCategoryID
                                    WHERE MaterialCode  IN(" + sMaterialCode + ")";
                    DataTable dtp = new DataTable();
                    DataSource.Query(strSelectAssetsCategory, null, dtp);
                    // The query returns the distinct IsAssets values, so two rows mean the
                    // materials mix asset and non-asset categories.
                    if (dtp != null && dtp.Rows.Count > 1) return RestoreInBillCheck(IsNoAutoInHouse, ID, -101);//物资存在不同物资分类
                }
            }

            sql += updaetBillDetail;
            // XACT_ABORT ON makes any runtime error roll back the whole header-and-details batch
            // instead of leaving it partly applied.
            sql = "SET XACT_ABORT ON \r\nBEGIN TRANSACTION \r\n" + sql + " \r\nCOMMIT TRANSACTION";
            // The Code of the Execute result becomes the return value unless the re-check below
            // fails.
            int returnn = DataSource.Execute(sql, null).Code;
            if (IsNoAutoInHouse == "0")
            {
                // The bill is re-checked even when Execute returned a failing code. A negative
                // check result replaces the database code.
                IsNoAutoInHouseint = new StoreHouseBill().InBillCheck(ID, SystemUsers.UserID.ToString(), SystemUsers.UserID.ToString());
                if (IsNoAutoInHouseint < 0) return IsNoAutoInHouseint;
            }
            return returnn;
        }

        /// <summary>
        /// 出库单修改
        /// </summary>
        /// <returns></returns>
        public int updateDrawOut(string ID, string BillNo, string InOutOpDate, string Flag, string StoreHouseID, string IsRed,
            string InOutUserID, string DrawUserID, string DrawDepartmentID, string UpdateUserID, string UpdateDate, string Remark, string[] BillDetails, string Usage, string ManuBillNo)
        {
            #region 库存盘点
            //库存盘点 月结判断
            //当月盘点是否完成
            if (MonthClosing.IsThisMonthClosing(InOutOpDate, StoreHouseID, "0"))
            {
                // Unlike the inbound path, these closing checks always run, with no system
                // parameter to turn them off.
                return -1;    //已盘点
            }
            //上月盘点是否到期
            else if (!MonthClosing.IsLastMonthClosing(InOutOpDate, StoreHouseID, "0"))
            {
                return -2;    //有盘点未完成
            }

            #endregion
            // The header UPDATE overwrites the warehouse and red flag. Their old values are read
            // below, before this batch runs.
            string sql = "UPDATE SH_StoreHouseBill SET BillNo='" + ToSqlText(BillNo) + "',StoreHouseID=" + ToSqlNumber(StoreHouseID) + ",InOutOpdate='" + ToSqlText(InOutOpDate) + "',BusinessFlag='" + ToSqlText(Flag) + "',InOutUserID=" + ToSqlNumber(InOutUserID) + ",DrawUserID=" + ToSqlNumber(DrawUserID) + ",DrawDepartmentID='" + ToSqlText(DrawDepartmentID) + "',IsRed=" + ToSqlNumber(IsRed) + ",UpdateUserID=" + ToSqlNumber(UpdateUserID) + ",UpdateDate='" + ToSqlText(UpdateDate) + "',Remark='" + ToSqlText(Remark) + "',MaterialUsage='" + ToSqlText(Usage) + "',ManuBillNo='" + ToSqlText(ManuBillNo) + "' WHERE ID=" + ToSqlNumber(ID) + " \r\n";
            string updaetBillDetail = "declare @MaterialID bigint \r\ndeclare @BillID bigint \r\ndeclare @count int \r\n";
            // The old detail rows are deleted and rebuilt from BillDetails within the same
            // transaction.
            updaetBillDetail += " DELETE FROM Sh_StoreHouseBillDetail WHERE StoreHouseBillID=" + ToSqlNumber(ID);
            // These defaults are used when the bill row is not found, so the freeze reversal below
            // targets warehouse 0.
            string StoreHouseID_Former = "0";//原来出库的仓库
            string IsRed_Former = "0";//出库单类别
            //出库时  冻结库存 源单库存是否够盘点

            string strSelMonthReChecked = "SELECT * FROM Sh_StoreHouseBill   with (nolock) WHERE ID=" + ToSqlNumber(ID);
            DataTable billDateFormer = new DataTable();
            DataSource.Query(strSelMonthReChecked, null, billDateFormer);
            // These queries run now, before the batch, so they see the warehouse and IsRed flag
            // the bill had before this edit.
            if (billDateFormer.Rows.Count == 1)
            {
                StoreHouseID_Former = billDateFormer.Rows[0]["StoreHouseID"].ToString();
                IsRed_Former = billDateFormer.Rows[0]["IsRed"].ToString();
            }

            strSelMonthReChecked = "SELECT * FROM Sh_StoreHouseBillDetail   with (nolock) WHERE StoreHouseBillID=" + ToSqlNumber(ID);
            billDateFormer = new DataTable();
            DataSource.Query(strSelMonthReChecked, null, billDateFormer);
            // Each old row releases its frozen stock in its old warehouse and batch. The new rows
            // then freeze stock again. For example, old 5 units in warehouse 3 and new 7 units in
            // warehouse 4 give warehouse 3 freeze -5 and warehouse 4 +7.
            for (int k = 0; k <= billDateFormer.Rows.Count - 1; k++)
            {
                if (IsRed_Former != "1")//非红冲库存增加
                {
                    // Red bills (IsRed "1") never froze stock, so only non-red bills are reversed
                    // here.
                    updaetBillDetail += " UPDATE SH_MaterialBalance SET FreezeAmount=FreezeAmount-" + billDateFormer.Rows[k]["Amount"].ToString() +
                        " WHERE MaterialID=" + billDateFormer.Rows[k]["MaterialID"].ToString() + " AND StoreHouseID=" + StoreHouseID_Former + " AND BatchNo='" + ToSqlText(billDateFormer.Rows[k]["BatchNo"].ToString()) + "' ";
                }
            }


            if (BillDetails != null)
            {
                int k = 0;
                foreach (string s in BillDetails)
                {
                    k++;
                    // The outbound detail format is positional and separated by "&". Index 0 is
                    // ignored, and fewer than ten parts throws IndexOutOfRangeException.
                    string MaterialCode = s.Split('&')[1];
                    string BatchNo = s.Split('&')[2];
                    string Price = s.Split('&')[3];
                    string Amount = s.Split('&')[4];
                    string Balance = s.Split('&')[5];
                    string UseDepartment = s.Split('&')[6];
                    string DetailRemark = s.Split('&')[7];
                    string CostCheckItemID = s.Split('&')[8];
                    string FromDetialID = s.Split('&')[9];

                    // @MaterialID is reset before the lookup for the same reason as in the inbound
                    // path. @BillID is found by the new BillNo set by the header UPDATE.
                    updaetBillDetail += " SELECT @MaterialID=NULL SELECT @MaterialID=ID FROM Sh_Material WHERE MaterialCode='" + ToSqlText(MaterialCode) + "' SELECT @BillID=ID FROM SH_StoreHouseBill where BillNo='" + ToSqlText(BillNo) + "' INSERT INTO Sh_StoreHouseBillDetail(StoreHouseBillID,OrderID,MaterialID,BatchNo,Price,Amount,Balance,UpdateUserID,Remark,CostCheckItemID,DrawUserID,FromDetialID,UseDepartment)Values(@BillID," + k +
                        ",@MaterialID,'" + ToSqlText(BatchNo) + "'," + ToSqlNumber(Price) + "," + ToSqlNumber(Amount) + "," + ToSqlNumber(Balance) + "," + ToSqlNumber(UpdateUserID) + ",'" + ToSqlText(DetailRemark) + "'," + ToSqlNumber(CostCheckItemID) + "," + ToSqlNumber(DrawUserID) +  ","+ToSqlNumber(FromDetialID) + ",'" + ToSqlText(UseDepartment) + "') ";
                    if (IsRed != "1")//非红冲库存增加
                    {
                        // The freeze uses the material ID just looked up for this row and the new
                        // warehouse ID.
                        updaetBillDetail += "UPDATE SH_MaterialBalance SET FreezeAmount=FreezeAmount+" + ToSqlNumber(Amount) + " WHERE MaterialID=@MaterialID AND StoreHouseID=" + ToSqlNumber(StoreHouseID) + " AND BatchNo='" + ToSqlText(BatchNo) + "' \r\n";//原仓库的盘点
                    }
                }
            }
            sql += updaetBillDetail;
            sql = "SET XACT_ABORT ON \r\nBEGIN TRANSACTION \r\n" + sql + " \r\nCOMMIT TRANSACTION";
            return DataSource.Execute(sql, null).Code;
        }

        /// <summary>
        /// This re-checks the bill when it was unchecked at the start of update, then returns the
        /// given code. The outcome of InBillCheck is ignored.
        /// </summary>
        private static int RestoreInBillCheck(string isNoAutoInHouse, string id, int code)
        {
            if (isNoAutoInHouse == "0")
            {
                new StoreHouseBill().InBillCheck(id, SystemUsers.UserID.ToString(), SystemUsers.UserID.ToString());
            }
            return code;
        }

        private static string ToSqlText(string value)
        {
            // Single quotes are doubled so the value fits inside a quoted SQL literal, e.g. it's
            // becomes it''s. Null is returned unchanged.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// The input string is returned unchanged as an unquoted SQL value. Otherwise the method
        /// throws ArgumentException.
        /// </summary>
        private static string ToSqlNumber(string value)
        {
            decimal number;
            // Accepted inputs are null, the word "null" in any case with spaces around it, or
            // anything that parses as an invariant-culture decimal. For example, "12.5" and "NULL"
            // pass, while "" and "12,5" throw. NumberStyles.Float also allows exponents such as
            // "1e3".
            if (value == null
                || string.Equals(value.Trim(), "null", StringComparison.OrdinalIgnoreCase)
                || decimal.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
            {
                return value;
            }
            throw new ArgumentException("Value is not a number: " + value);
        }
    }
}
