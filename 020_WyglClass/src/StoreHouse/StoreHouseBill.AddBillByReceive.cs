/*
 * Creates warehouse inbound bills as one SQL transaction: a header row in SH_StoreHouseBill plus
 * one detail row per material, with side updates to the source documents. AddByReceive turns a
 * goods-receipt entity for an arrival bill into detail entities and calls the short addBill
 * overload. That overload fills defaults and forwards to the full addBill, which checks its
 * preconditions and then builds the whole batch as text. The checks are bill numbering, month
 * closing, duplicate bill numbers and reuse of a purchase bill. The inbound type (0 to 3) decides
 * which source tables are read and updated.
 */
namespace WyglClass.StoreHouse
{
    using COSystemLib;
    using COSystemLib.Ado;
    using COSystemLib.Base;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Text;
    using WyglClass.ElecInvoice;
    using WyglClass.StoreHouse.Model;

    /// <summary>
    /// 仓库出入库单
    /// </summary>
    public partial class StoreHouseBill : BusinessBase
    {
        /// <summary>
        /// Receipt entry point: the arrival bill supplies the warehouse and supplier, and each
        /// receive line becomes a detail carrying only arrival-detail ID, material ID and received
        /// count. Price and balance are filled later in SQL by the type-2 path. It is called with
        /// IsManuCode false and an empty BillNo, which works only because type 2 takes a fresh
        /// number from rule 30502060 without splitting BillNo. FileID starts at 0, so addBill
        /// allocates one, and that value is returned.
        /// </summary>
        public WyglClass.StoreHouse.Model.ArrivalReceiveAddResultEntity AddByReceive(WyglClass.StoreHouse.Model.ArrivalReceiveEntity item)
        {
            Material material = new Material();
            bool IsManuCode = IsStoreHouseBillNoEditable();
            var eArriveval = new ArrivalBill().Query(item.ArrivalBillID);
            string StoreHouseID = eArriveval.StoreHouseID.ToString();
            List<WyglClass.StoreHouse.Model.StoreHouseBillDetailEntity> tBillDetails = new List<WyglClass.StoreHouse.Model.StoreHouseBillDetailEntity>();
            ArrivalBillDetail arrivalBillDetail = new ArrivalBillDetail();
            WyglClass.StoreHouse.Model.StoreHouseBillDetailEntity tInfo;
            // A null DetailList is allowed and yields a bill header with no detail rows.
            if (item.DetailList != null)
            {
                foreach (var tReceiveDetail in item.DetailList)
                {
                    tInfo = new WyglClass.StoreHouse.Model.StoreHouseBillDetailEntity();
                    tInfo.ArrivalBillDetailID = tReceiveDetail.BillDetailID;
                    // MaterialReceiveCount is cast to decimal to fit the detail entity's Amount,
                    // which becomes the @Amount SQL variable.
                    tInfo.Amount = (decimal)tReceiveDetail.MaterialReceiveCount;
                    tInfo.MaterialID = tReceiveDetail.MaterialID;
                    tBillDetails.Add(tInfo);
                }
            }
            Int64 FileID = 0;
            // Type 2 is 验收入库 and Flag is "9020". Both creator and updater are the logged-in user,
            // and the receiver is the handling user. BuyBillID, IsEstimated and RelateDepartmentID
            // are "0".
            var rc = this.addBill("", false, "0", 2, DateTimeExtend.ToDateTimeString(DateTimeExtend.ToSqlDateTime(DateTime.Now)), "9020", StoreHouseID, eArriveval.PurveyID.ToString(), eArriveval.PurveyName, "0", item.ReceiveUserID.ToString(), SystemUsers.UserID.ToString(), SystemUsers.UserID.ToString(), item.Remark, "", tBillDetails, "", item.ArrivalBillID, "0", ref FileID);
            // Result carries addBill's ReturnCode unchanged; OpDateTime is read after the call,
            // not when the bill date was taken.
            return new ArrivalReceiveAddResultEntity() { ArrivalBillID = item.ArrivalBillID, FileID = FileID, OpDateTime = DateTime.Now, Result = rc };
        }

        /// <summary>
        /// Doubles single quotes so a value can sit inside a '...' SQL literal, and returns null
        /// for null input. Example: O'Neil becomes O''Neil. Concatenating a null result yields an
        /// empty literal ''.
        /// </summary>
        private static string SqlSafe(object value)
        {
            return value == null ? null : value.ToString().Replace("'", "''");
        }


        /// <summary>
        /// 增加入库单，不带物巨业务单号
        /// </summary>
        /// <param name="BillNo">入库单号，如果不手工录单号，将根据入库类型使用公共流水规则生成单号</param>
        /// <param name="IsManuCode">是否手工录单号</param>
        /// <param name="BuyBillID">对应购物单ID，如果是合同购物单时要在物巨业务要录入</param>
        /// <param name="inStoreHouseType">入库类型，取值：0-采购入库，1-领料入库，2-验收入库（库存管理中的物资入库），3物巨采购入库取参数表中的4/5</param>
        /// <param name="InOutOpDate">入库日期</param>
        /// <param name="Flag"></param>
        /// <param name="StoreHouseID"></param>
        /// <param name="PurveyID"></param>
        /// <param name="PurveyCompanyName"></param>
        /// <param name="IsEstimated">是否暂估（0-不暂估，1-暂估）</param>
        /// <param name="InOutUserID">经办人ID</param>
        /// <param name="CreateUserID">创建人ID</param>
        /// <param name="UpdateUserID">最后操作人ID</param>
        /// <param name="Remark">备注</param>
        /// <param name="InvoiceNo">发票号</param>
        /// <param name="BillDetails">出入金单详单（单个物资）</param>
        /// <param name="ManuBillNo">手工输入的出入金单号</param>
        /// <param name="ArrivalBillID">到货单ID</param>
        /// <param name="RelateDepartmentID">关联部门ID，为0则不采用</param>
        /// <returns></returns>
        public ReturnCode addBill(string BillNo, bool IsManuCode, string BuyBillID, int inStoreHouseType, string InOutOpDate, string Flag,
            string StoreHouseID, string PurveyID, string PurveyCompanyName, string IsEstimated, string InOutUserID, string CreateUserID,
            string UpdateUserID, string Remark, string InvoiceNo, List<StoreHouseBillDetailEntity> BillDetails, string ManuBillNo,
            Int64 ArrivalBillID, string RelateDepartmentID,ref Int64 FileID)
        {
            // Forwards to the full overload with BillType, BuyBillNo, DrawDepartmentID and
            // InOutUserName all empty. With an empty BuyBillNo, the purchase-bill reuse check only
            // looks for a bill whose BillNo is ''.
            return this.addBill(BillNo, IsManuCode, BuyBillID, inStoreHouseType, InOutOpDate, Flag, StoreHouseID, PurveyID, PurveyCompanyName, IsEstimated, InOutUserID, CreateUserID, UpdateUserID, Remark, InvoiceNo, "", BillDetails,
                ManuBillNo, ArrivalBillID, RelateDepartmentID, "", ref FileID, "", "");
        }

        /// <summary>
        /// 增加入库单，不带物巨业务单号
        /// 只有取消勾选手工录单号或浏览录单号时才调用这个方法
        /// </summary>
        /// <param name="BillNo">入库单号，如果不手工录单号，将根据入库类型使用公共流水规则生成单号</param>
        /// <param name="IsManuCode">是否手工录单号</param>
        /// <param name="BuyBillID">对应购物单ID，如果是合同购物单时要在物巨业务要录入</param>
        /// <param name="inStoreHouseType">入库类型，取值：0-采购入库，1-领料入库，2-验收入库（库存管理中的物资入库），3物巨采购入库取参数表中的4/5</param>
        /// <param name="InOutOpDate">入库日期</param>
        /// <param name="Flag"></param>
        /// <param name="StoreHouseID"></param>
        /// <param name="PurveyID"></param>
        /// <param name="PurveyCompanyName"></param>
        /// <param name="IsEstimated">是否暂估（0-不暂估，1-暂估）</param>
        /// <param name="InOutUserID">经办人ID</param>
        /// <param name="CreateUserID">创建人ID</param>
        /// <param name="UpdateUserID">最后操作人ID</param>
        /// <param name="Remark">备注</param>
        /// <param name="InvoiceNo">发票号</param>
        /// <param name="BillType">单据类型 采购入库0001  领料入库0002  验收入库0003</param>
        /// <param name="BillDetails">出入金单详单（单个物资）</param>
        /// <param name="ManuBillNo">手工输入的出入金单号</param>
        /// <param name="ArrivalBillID">到货单ID</param>
        /// <param name="RelateDepartmentID">关联部门ID，为0则不采用</param>
        /// <param name="BuyBillNo">购物单号</param>
        /// <returns></returns>
        public ReturnCode addBill(string BillNo, bool IsManuCode, string BuyBillID, int inStoreHouseType, string InOutOpDate, string Flag,
            string StoreHouseID, string PurveyID, string PurveyCompanyName, string IsEstimated, string InOutUserID, string CreateUserID,
            string UpdateUserID, string Remark, string InvoiceNo, string BillType, List<StoreHouseBillDetailEntity> BillDetails,
            string ManuBillNo, Int64 ArrivalBillID, string RelateDepartmentID, string BuyBillNo,ref Int64 FileID,string DrawDepartmentID="",
            string InOutUserName = "")
        {
            // Code 100 is returned only by the early exits' shared object; when all checks pass,
            // the result comes from DataSource.Execute instead.
            ReturnCode rc = new ReturnCode();
            rc.Code = 100;
            // Without manual numbering, types 0, 1 and 3 expect BillNo as three '&'-separated
            // parts that ConfirmRoleCode combines under the type's rule. Type 2 ignores BillNo and
            // takes the next number from rule 30502060 with '&' removed. Any other type keeps
            // BillNo as given.
            if (!IsManuCode)
            {
                if (inStoreHouseType == 0)
                {
                    BillNo = PublicFuction.ConfirmRoleCode("30502020", BillNo.Split(new char[] { '&' })[0], BillNo.Split(new char[] { '&' })[1], BillNo.Split(new char[] { '&' })[2]);
                }
                else if (inStoreHouseType == 1)
                {
                    BillNo = PublicFuction.ConfirmRoleCode("30502015", BillNo.Split(new char[] { '&' })[0], BillNo.Split(new char[] { '&' })[1], BillNo.Split(new char[] { '&' })[2]);
                }
                else if (inStoreHouseType == 2)//验收入库
                    BillNo = PublicFuction.GetRoleCode(null, "30502060").Replace("&", "");
                else if (inStoreHouseType == 3)//物资采购入库
                {
                    BillNo = PublicFuction.ConfirmRoleCode("30502017", BillNo.Split(new char[] { '&' })[0], BillNo.Split(new char[] { '&' })[1], BillNo.Split(new char[] { '&' })[2]);
                }
            }

            //判断当前月份是否结账
            if (new SystemParamValue().getParamValue("30502020", "4") == "1")//启用二次结算
            {
                // When the parameter tested above is "1", a bill dated in an already closed month
                // returns -1.
                if (MonthClosing.IsThisMonthClosing(InOutOpDate, StoreHouseID, "0"))
                {
                    rc.Code = -1;
                    return rc;
                }
                // Also under that parameter, returns -2 when the previous month has not been
                // closed.
                if (!MonthClosing.IsLastMonthClosing(InOutOpDate, StoreHouseID, "0"))
                {
                    rc.Code = -2;
                    return rc;
                }
            }
            // Returns -3 on a duplicate bill number. Uniqueness matters later because each detail
            // finds its header with a lookup by BillNo.
            if (this.IsExistBillNo(BillNo))
            {
                rc.Code = -3;
                return rc;
            }
            // With this parameter on, a purchase bill already used once cannot be used again.
            if (new SystemParamValue().getParamValue("30502020", "5") == "1")//引用购物单后禁止再次引用
            {
                DataTable tDataTable = new DataTable();
                // Counts detail rows of purchase bills with the given BillNo and States = 1. A
                // COUNT query returns one row, so a value above zero returns -4.
                string sql = @"SELECT  count(0) FROM  SH_MaterialBuyBillDetail b with(nolock)  
                            LEFT JOIN SH_MaterialBuyBill c with(nolock) ON b.MaterialBuyBillID = c.ID
                            WHERE c.States =1 AND c.BillNo='" + SqlSafe(BuyBillNo) + "'";
                DataSource.Query(sql, null, tDataTable);
                if (tDataTable.Rows.Count == 1 && PublicFuction.CNullToInt(tDataTable.Rows[0][0]) > 0)
                {
                    rc.Code = -4;
                    return rc;
                }
            }
            // billType "0" means the bill is inserted already checked and stock balances are
            // posted at once. Any other value inserts an unchecked bill and touches no balance
            // rows.
            string billType = new SystemParamValue().getParamValue("30502010", "1");
            // countWin "1" turns on the per-detail reference-price update further down.
            string countWin = new SystemParamValue().getParamValue("3050201510", "1");

            // Original handler ID and name are kept here because InOutUserID may be zeroed next.
            // The originals still go to ExamineUserID and ExamineUserName.
            string tInOutUserID = InOutUserID;
            string tInOutUserName = InOutUserName;
            //判断是否空经办人 缺少经办人  导致模块对象数据没有上抛到mis
            if (new SystemParamValue().getParamValue("30502020", "68")=="1"|| PublicFuction.CNullToInt64(InOutUserID) <= 0)
            {
                InOutUserID = "0";
            }

            // InOutOpDate must be parseable by DateTime.Parse, or this throws before anything is
            // written. The year is four digits and the month two, for example "03".
            string year = DateTime.Parse(InOutOpDate).ToString("yyyy");
            string month = DateTime.Parse(InOutOpDate).ToString("MM");
            // Runs before the bill is inserted, for the bill's year, month and warehouse.
            new MonthClosing().DoPreMonthClosing(year, month, UpdateUserID, StoreHouseID);
            // A nonzero FileID from the caller is reused. Otherwise a new one is allocated and
            // handed back through the ref parameter.
            if (FileID == 0)
            {
                FileID = new SystemFile().getFileId();
            }
            string AddBillSQL = "";
            string strBuyBill = "BuyBillID";
            // Type 3 links to the purchase bill through MaterialBuyBillID instead of BuyBillID.
            if (inStoreHouseType == 3)
                strBuyBill = "MaterialBuyBillID";
            // Produces either a bare SQL null or a quoted value for PutInHouseDepartmentID.
            string strDrawDepartmentID = "null";
            if (!string.IsNullOrEmpty(DrawDepartmentID))
            {
                strDrawDepartmentID = "'" + SqlSafe(DrawDepartmentID) + "'";
            }
            if (billType == "0")
            {
                // StoreHouseID fills both StoreHouseID and InStoreHouseID. IsCheck is set to 1,
                // with the current user as checker and the server time as check date.
                AddBillSQL = "INSERT INTO SH_StoreHouseBill(BillNo," + strBuyBill + ",StoreHouseID,InStoreHouseID,InOutOpdate,BusinessFlag,InOutUserID,PurveyID,PurveyCompanyName,CreateUserID,UpdateUserID,Remark,InvoiceNo,BillType,IsEstimated,ManuBillNo,IsCheck,CheckUserID,CheckDate,ArrivalBillID,FileID,RelateDepartmentID,BuyBillNo,PutInHouseDepartmentID,ExamineUserID,ExamineUserName) VALUES('" + SqlSafe(BillNo) + "','" + SqlSafe(BuyBillID) + "','" + SqlSafe(StoreHouseID) + "','" + SqlSafe(StoreHouseID) + "','" + SqlSafe(InOutOpDate) + "','" + SqlSafe(Flag) + "','" + SqlSafe(InOutUserID) + "','" + SqlSafe(PurveyID) + "','" + SqlSafe(PurveyCompanyName) + "','" + SqlSafe(CreateUserID) + "','" + SqlSafe(UpdateUserID) + "','" + SqlSafe(Remark) + "','" + SqlSafe(InvoiceNo) + "','" + SqlSafe(BillType) + "','" + SqlSafe(IsEstimated) + "','" + SqlSafe(ManuBillNo) + "',1,'" + SystemUsers.UserID + "',getdate()," + ArrivalBillID + "," + FileID + ",'" + SqlSafe(RelateDepartmentID) + "','" + SqlSafe(BuyBillNo) + "'," + strDrawDepartmentID + ",'" + SqlSafe(tInOutUserID) + "','" + SqlSafe(tInOutUserName) + "') ";
            }
            else
            {
                // Same column list minus IsCheck, CheckUserID and CheckDate, leaving them to table
                // defaults.
                AddBillSQL = "INSERT INTO SH_StoreHouseBill(BillNo," + strBuyBill + ",StoreHouseID,InStoreHouseID,InOutOpdate,BusinessFlag,InOutUserID,PurveyID,PurveyCompanyName,CreateUserID,UpdateUserID,Remark,InvoiceNo,BillType,IsEstimated,ManuBillNo,ArrivalBillID,FileID,RelateDepartmentID,BuyBillNo,PutInHouseDepartmentID,ExamineUserID,ExamineUserName) VALUES('" + SqlSafe(BillNo) + "','" + SqlSafe(BuyBillID) + "','" + SqlSafe(StoreHouseID) + "','" + SqlSafe(StoreHouseID) + "','" + SqlSafe(InOutOpDate) + "','" + SqlSafe(Flag) + "','" + SqlSafe(InOutUserID) + "','" + SqlSafe(PurveyID) + "','" + SqlSafe(PurveyCompanyName) + "','" + SqlSafe(CreateUserID) + "','" + SqlSafe(UpdateUserID) + "','" + SqlSafe(Remark) + "','" + SqlSafe(InvoiceNo) + "','" + SqlSafe(BillType) + "','" + SqlSafe(IsEstimated) + "','" + SqlSafe(ManuBillNo) + "'," + ArrivalBillID + "," + FileID + ",'" + SqlSafe(RelateDepartmentID) + "','" + SqlSafe(BuyBillNo) + "'," + strDrawDepartmentID + ",'" + SqlSafe(tInOutUserID) + "','" + SqlSafe(tInOutUserName) + "') ";
            }

            // Type 1 closes the source requisition bill only when parameter 48 is "1".
            if (inStoreHouseType == 1 && new SystemParamValue().getParamValue("30502020", "48") == "1")
            {
                AddBillSQL += " update SH_MaterialApplyBuyBill set IsEndBusiness = 1 where ID='" + SqlSafe(BuyBillID) + "'";
            }
            // Type 2 marks the arrival bill as checked (CheckState 1) and stamps its check and
            // update times.
            if (inStoreHouseType == 2)//更新到货单
            {
                AddBillSQL += " update SH_MaterialArrivalBill set MaterialCheckDate = getdate(),CheckState=1,UpdateUserID='" + SqlSafe(UpdateUserID) + "',UpdateDateTime=getdate() where ID=" + ArrivalBillID;
            }
            // T-SQL variables are declared once and reused by every detail block. Each block
            // overwrites the values it needs before its INSERT.
            StringBuilder strSQL = new StringBuilder(
                                    "declare @MaterialID bigint \r\n" +
                                    "declare @BillID bigint \r\n" +
                                    "declare @MaterialCode varchar(100) \r\n" +
                                    "declare @Price money \r\n" +
                                    "declare @Balance money \r\n" +
                                    "declare @Amount decimal(18,4) \r\n" +
                                    "declare @NoTaxAmount decimal(18,4) \r\n" +
                                    "declare @TaxRate varchar(20) \r\n" +
                                    "declare @NoTaxPrice decimal(18,6) \r\n" +
                                    "declare @RefPrice money \r\n" +
                                    "declare @count int \r\n" +
                                    "declare @MaterialCategory varchar(50) \r\n" +
                                    "declare @UnitExchangeRatio bigint \r\n" +
                                    "declare @BigUnit varchar(20) \r\n" +
                                    "declare @StoreHouseBillDetailID bigint \r\n");
            if (BillDetails != null)
            {
                // OrderID numbers details from 1 in list order; three details get 1, 2 and 3.
                int intOrder = 0;
                foreach (StoreHouseBillDetailEntity tInfo in BillDetails)
                {
                    intOrder += 1;
                    // Every detail's batch number becomes the bill number, and the caller's entity
                    // is changed too. SH_MaterialBalance rows are keyed by material, warehouse and
                    // this batch.
                    tInfo.BatchNo = BillNo;
                    strSQL.AppendLine(" SELECT @Amount=" + tInfo.Amount);
                    strSQL.AppendLine(" SELECT @NoTaxAmount=" + PublicFuction.CNullToDec(tInfo.NoTaxAmount));
                    strSQL.AppendLine(" SELECT @TaxRate='" + SqlSafe(PublicFuction.CNullToStr(tInfo.TaxRate)) + "'");
                    // Category, unit ratio and large unit come from one of three sources. With an
                    // explicit category, it is used and the ratio and unit come from the
                    // purchase-bill detail. Type 3 takes all three from the purchase-bill detail.
                    // Any other case takes them from the material master.
                    if (PublicFuction.CNullToStr(tInfo.MaterialCategory).Length > 0)
                    {
                        strSQL.AppendLine(" SELECT @MaterialCategory='" + SqlSafe(tInfo.MaterialCategory) + "',@UnitExchangeRatio=UnitExchangeRatio,@BigUnit=BigUnit FROM SH_MaterialBuyBillDetail WHERE ID='" + SqlSafe(tInfo.BuyBillDetailID) + "'");
                    }
                    else if (inStoreHouseType == 3)
                    {
                        strSQL.AppendLine(" SELECT @MaterialCategory=MaterialCategory,@UnitExchangeRatio=UnitExchangeRatio,@BigUnit=BigUnit FROM SH_MaterialBuyBillDetail WHERE ID='" + SqlSafe(tInfo.BuyBillDetailID) + "'");
                    }
                    else
                    {
                        strSQL.AppendLine(" SELECT @MaterialCategory=MaterialCategory,@UnitExchangeRatio=UnitExchangeRatio,@BigUnit=BigUnit FROM SH_Material WHERE ID='" + SqlSafe(tInfo.MaterialID) + "'");
                    }
                    strSQL.AppendLine(" SELECT @NoTaxPrice=" + PublicFuction.CNullToDec(tInfo.NoTaxPrice));

                    // Type 2 trusts the material ID from the entity and takes the price from the
                    // requisition detail linked to the arrival detail. Balance is price × amount,
                    // for example 2.5 × 4 = 10.
                    if (inStoreHouseType == 2)//验收入库
                    {
                        strSQL.AppendLine(" SELECT @MaterialID='" + SqlSafe(tInfo.MaterialID) + "'");
                        strSQL.AppendLine(" SELECT @Price= b.Price from SH_MaterialArrivalBillDetail a,SH_MaterialApplyBuyBillDetail b where a.MaterialApplyBuyBillDetailID = b.ID and a.ID='" + SqlSafe(tInfo.ArrivalBillDetailID) + "'");
                        strSQL.AppendLine(" SELECT @MaterialCode=a.MaterialCode from Sh_Material a where a.ID=@MaterialID");
                        strSQL.AppendLine(" SELECT @Balance=@Price*@Amount");
                    }
                    else
                    {
                        // Resetting to NULL first keeps an unknown MaterialCode from inheriting
                        // the previous detail's material ID. The SELECT assigns nothing when no
                        // row matches.
                        strSQL.AppendLine(" SELECT @MaterialID=NULL");
                        strSQL.AppendLine(" SELECT @MaterialID=ID FROM Sh_Material WHERE MaterialCode='" + SqlSafe(tInfo.MaterialCode) + "'");
                        // Outside type 2, price and balance are taken as given on the entity and
                        // are not recomputed.
                        strSQL.AppendLine(" SELECT @Price=" + tInfo.Price);
                        strSQL.AppendLine(" SELECT @MaterialCode='" + SqlSafe(tInfo.MaterialCode) + "'");
                        strSQL.AppendLine(" SELECT @Balance=" + tInfo.Balance);
                    }
                    // Finds the header inserted earlier in the same batch. This relies on BillNo
                    // being unique.
                    strSQL.AppendLine(" SELECT @BillID=ID FROM SH_StoreHouseBill where BillNo='" + SqlSafe(BillNo) + "'");
                    // ActualUnit receives @BigUnit, the large unit found above.
                    strSQL.AppendLine(@" INSERT INTO Sh_StoreHouseBillDetail(StoreHouseBillID,OrderID,MaterialID,BatchNo,Price,Amount,Balance,NoTaxAmount,TaxRate,NoTaxPrice,UpdateUserID,Remark,Purvey,PurveyPhone,ProductDate,ValidDate,PurveyID,ActualUnit,ActualAmount,ActualPrice,ActualNoTaxPrice,MaterialCategory,Usage,UseDepartment,UnitExchangeRatio)");
                    strSQL.AppendLine("Values(@BillID," + intOrder + ",@MaterialID,'" + SqlSafe(BillNo) + "',@Price,@Amount,@Balance,@NoTaxAmount,@TaxRate,@NoTaxPrice,'" + SqlSafe(UpdateUserID) + "','" + SqlSafe(tInfo.Remark) + "','" + SqlSafe(tInfo.Purvey) + "','" + SqlSafe(tInfo.PurveyPhone) + "','" + DateTimeExtend.ToDateTimeString(DateTimeExtend.ToSqlDateTime(tInfo.ProductDate)) + "','" + DateTimeExtend.ToDateTimeString(DateTimeExtend.ToSqlDateTime(tInfo.ValidDate)) + "','" + SqlSafe(tInfo.PurveyID) + "',@BigUnit," + tInfo.ActualAmount + "," + tInfo.ActualPrice + "," + tInfo.ActualNoTaxPrice + ",@MaterialCategory,'" + SqlSafe(tInfo.Usage) + "','" + SqlSafe(tInfo.UseDepartment) + "',@UnitExchangeRatio) ");
                    if (inStoreHouseType == 1)//领料入库
                    {
                        // SCOPE_IDENTITY right after the detail insert gives that new detail's ID,
                        // used to build the link row.
                        strSQL.AppendLine(" SELECT @StoreHouseBillDetailID=SCOPE_IDENTITY() ");
                        // Type 1 records which requisition detail fed this bill detail and stamps
                        // the requisition detail with the bill ID.
                        strSQL.AppendLine(" INSERT INTO SH_StoreHouseBill_ApplyBuyDetail(StoreHouseBillID,MaterialApplyBuyDetailID,StoreHouseBillDetailID,Price,Amount,Balance) ");
                        strSQL.AppendLine(" VALUES(@BillID,'" + SqlSafe(tInfo.ApplyBuyBillDetailID) + "',@StoreHouseBillDetailID,@Price,@Amount,@Balance)");
                        strSQL.AppendLine(" Update SH_MaterialApplyBuyBillDetail SET StoreHouseBillID=@BillID WHERE ID='" + SqlSafe(tInfo.ApplyBuyBillDetailID) + "'");
                    }
                    else if (inStoreHouseType == 2)//验收入库
                    {
                        // Type 2 writes the received amount back onto the arrival detail.
                        strSQL.AppendLine(" update SH_MaterialArrivalBillDetail set MaterialReceiveCount=@Amount,UpdateUserID='" + SqlSafe(UpdateUserID) + "',UpdateDateTime = getdate() where ID='" + SqlSafe(tInfo.ArrivalBillDetailID) + "'");
                    }
                    else if (inStoreHouseType == 3)//物巨采购入库
                    {
                        // Type 3 links the detail to its purchase-bill detail the same way. It
                        // also writes back the bill ID and the resolved category.
                        strSQL.AppendLine(" SELECT @StoreHouseBillDetailID=SCOPE_IDENTITY() ");
                        strSQL.AppendLine(@"INSERT INTO SH_StoreHouseBill_BuyDetail(StoreHouseBillID,MaterialBuyDetailID,StoreHouseBillDetailID,Price,Amount,Balance,UnitExchangeRatio) ");
                        strSQL.AppendLine(" VALUES(@BillID,'" + SqlSafe(tInfo.BuyBillDetailID) + "',@StoreHouseBillDetailID,@Price,@Amount,@Balance,@UnitExchangeRatio)");
                        strSQL.AppendLine(" Update SH_MaterialBuyBillDetail SET StoreHouseBillID=@BillID,MaterialCategory=@MaterialCategory WHERE ID='" + SqlSafe(tInfo.BuyBillDetailID) + "'");
                    }


                    //校驗物料參考價格策略並修改參考價格
                    if (countWin == "1")
                    {
                        // The material's reference price is set to this detail's price whenever
                        // the two differ. A NULL reference price counts as 0.
                        strSQL.AppendLine("  select @RefPrice = RefPrice from Sh_Material WHERE MaterialCode=@MaterialCode ");
                        strSQL.AppendLine("  Update Sh_Material set RefPrice=@Price WHERE MaterialCode=@MaterialCode And isnull(RefPrice,0)<>@Price");
                    }
                    // With immediate posting, the amount and balance are added to the stock row
                    // for material, warehouse and batch, which also takes the new price. A new row
                    // is inserted when none exists. UpdateDate is the application server's local
                    // time as text.
                    if (billType == "0")
                    {
                        //保存到物料命名库（实际库存）
                        strSQL.AppendLine(" SELECT @count=COUNT(*) FROM SH_MaterialBalance WHERE MaterialID=@MaterialID AND StoreHouseID='" + SqlSafe(StoreHouseID) + "' AND BatchNo='" + SqlSafe(tInfo.BatchNo) + "' IF @count>0 UPDATE SH_MaterialBalance SET Amount=Amount+(@Amount),Balance=Balance+(@Balance),Price=@Price,UpdateUserID='" + SqlSafe(UpdateUserID) + "',UpdateDate='" + DateTime.Now.ToString() + "' WHERE MaterialID=@MaterialID AND StoreHouseID='" + SqlSafe(StoreHouseID) + "' AND BatchNo='" + SqlSafe(tInfo.BatchNo) + "' ELSE INSERT INTO SH_MaterialBalance(MaterialID,BatchNo,StoreHouseID,Amount,Balance,Price,UpdateUserID) VALUES(@MaterialID,'" + SqlSafe(tInfo.BatchNo) + "','" + SqlSafe(StoreHouseID) + "',@Amount,@Balance,@Price,'" + SqlSafe(UpdateUserID) + "') \r\n");
                    }
                }
            }
            AddBillSQL += strSQL.ToString();
            // XACT_ABORT with one transaction means a runtime error in any statement rolls back
            // the header, details and every side update together.
            AddBillSQL = "SET XACT_ABORT ON \r\nBEGIN TRANSACTION \r\n" + AddBillSQL + " \r\nCOMMIT TRANSACTION";
            // The caller gets the Execute result; none of the negative precheck codes apply here.
            return DataSource.Execute(AddBillSQL, null);
        }



        /// <summary>
        /// 增加入库单，不带物巨业务单号，发票相关也增加字段 BillType
        /// </summary>
        /// <param name="BillNo">入库单号，如果不手工录单号，将根据入库类型使用公共流水规则生成单号</param>
        /// <param name="IsManuCode">是否手工录单号</param>
        /// <param name="BuyBillID">对应购物单ID，如果是合同购物单时要在物巨业务要录入</param>
        /// <param name="inStoreHouseType">入库类型，取值：0-采购入库，1-领料入库，2-验收入库（库存管理中的物资入库），3物巨采购入库取参数表中的4/5</param>
        /// <param name="InOutOpDate">入库日期</param>
        /// <param name="BalanceDate">入账日期</param>
        /// <param name="InvoiceDate">开票日期</param>
        /// <param name="sBillType">发票种类</param>
        /// <param name="Flag"></param>
        /// <param name="StoreHouseID"></param>
        /// <param name="PurveyID"></param>
        /// <param name="PurveyCompanyName"></param>
        /// <param name="IsEstimated">是否暂估（0-不暂估，1-暂估）</param>
        /// <param name="InOutUserID">经办人ID</param>
        /// <param name="CreateUserID">创建人ID</param>
        /// <param name="UpdateUserID">最后操作人ID</param>
        /// <param name="Remark">备注</param>
        /// <param name="InvoiceNo">发票号</param>
        /// <param name="BillDetails">出入金单详单（单个物资）</param>
        /// <param name="ManuBillNo">手工输入的出入金单号</param>
        /// <param name="ArrivalBillID">到货单ID</param>
        /// <param name="TableName1">的来源模块表名</param>
        /// <param name="BusinessID">来源单据ID</param>
        /// <returns></returns>
        public ReturnCode addBill(string BillNo, bool IsManuCode, string BuyBillID, int inStoreHouseType, string InOutOpDate, string BalanceDate, string InvoiceDate, string sBillType, string Flag,
            string StoreHouseID, string PurveyID, string PurveyCompanyName, string IsEstimated, string InOutUserID, string CreateUserID,
            string UpdateUserID, string Remark, string InvoiceNo, List<StoreHouseBillDetailEntity> BillDetails, string ManuBillNo,
            Int64 ArrivalBillID, ref Int64 FileID, string TableName1, string BusinessID)
        {
            // Adds posting date, invoice date, invoice type and source table/ID to the parameters.
            // It forwards to a longer overload with the trailing values 0, "0", "", "", "".
            return this.addBill(BillNo, IsManuCode, BuyBillID, inStoreHouseType, InOutOpDate, BalanceDate, InvoiceDate, sBillType, Flag, StoreHouseID, PurveyID, PurveyCompanyName, IsEstimated, InOutUserID, CreateUserID, UpdateUserID, Remark, InvoiceNo, BillDetails, ManuBillNo, ArrivalBillID, ref FileID, TableName1, BusinessID, 0, "0", "", "", "");
        }
    }
}
