/*
 * Approves and reverses stock bills for a store-house module. Inbound check and uncheck each build
 * one batched SQL script that updates SH_MaterialBalance for every detail row and, when a system
 * parameter lists asset categories, inserts or soft-deletes SH_Assets rows, then run that script
 * inside a single transaction. Outbound check and uncheck hand the work to stored procedures and,
 * on a positive result code, push the bill through StoreHouseBillSync. A separate TaskCheckStatus
 * flag is moved from 0 to 1 and back by the manager check methods, while InBillCheck sets it to 2,
 * which locks both of those methods out. The remaining methods render parameter-driven checkbox
 * lists into a PlaceHolder or read the IsCheck flag, and the inbound methods and IsBillCheck bind
 * @BillID through BillIDParameter and quote embedded text with SqlText.
 */
using System;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI.WebControls;
using System.Web.UI;
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Ado;
using COSystemLib.OrgManager;
using System.Web;

namespace WyglClass.StoreHouse
{
    /// <summary>
    /// 出入库管理
    /// </summary>
    public partial class StoreHouseBill : COSystemLib.BusinessBase
    {
        /// <summary>
        /// 入库单审核
        /// </summary>
        /// <param name="BillID">入库单编号</param>
        /// <returns></returns>
        public int InBillCheck(string BillID, string CheckUserID, string UpdateUserID)
        {
            // Red-offset bills are rejected before any query runs. Otherwise the method reads the
            // detail rows, appends balance statements and optional asset inserts to one script,
            // and executes it once with @BillID, @CheckUserID and @UpdateUserID bound. It returns
            // -9100, or Execute's Code, which is replaced by ChangeCheckState's Code when Execute
            // returns 100.
            if (IsBackflushOrRedOffset(BillID))
            {
                return -9100;  //-9100 红冲对冲单不能审核、修改、删除
            }
            else
            {

                string SQL = "";

                // The check date goes into the script as DateTime.Now.ToString() text rather than
                // as a parameter, so its format follows the current culture of the process.
                string UpdataDate = DateTime.Now.ToString();
                // Detail rows are joined to their header so every row carries the bill's
                // StoreHouseID, which forms the balance key together with MaterialID and BatchNo.
                string SubSQL = " SELECT A.*,B.StoreHouseID FROM [SH_StoreHouseBillDetail] A   with (nolock) LEFT JOIN [SH_StoreHouseBill] B   with (nolock) ON A.StoreHouseBillID=B.ID WHERE A.StoreHouseBillID=@BillID";
                DataTable Sub_DataTable = new DataTable();
                DataSource.Query(SubSQL, BillIDParameter(BillID), Sub_DataTable);

                // @count is declared once and reassigned by each row's SELECT COUNT(*) just before
                // that row's IF, so each upsert decision uses the count for its own key.
                SQL = "DECLARE @count int \r\n";
                // Setting TaskCheckStatus to 2 here means BillMiCheck, which needs 0, and
                // BillMiUnCheck, which needs 1, both refuse this bill afterwards.
                SQL += "UPDATE SH_StoreHouseBill SET IsCheck=1,TaskCheckStatus=2,CheckUserID=@CheckUserID,CheckDate='" + UpdataDate + "'  WHERE ID=@BillID \r\n"; //直接将审核人/时间进行放入

                //判断是否启用资产
                string ReturnCode = new SystemParamValue().getParamValue("30502020", "11").Trim();
                // ReturnCode, read just above as a trimmed system parameter, switches asset
                // handling on when it is non-empty, both in this loop and in the asset block
                // below.
                if (Sub_DataTable != null && Sub_DataTable.Rows.Count > 0)
                {
                    foreach (DataRow Sub_DataRow in Sub_DataTable.Rows)
                    {
                        string MaterialID = Sub_DataRow["MaterialID"].ToString();
                        // BatchNo and MaterialCategory sit inside quoted literals and pass through
                        // SqlText. MaterialID, StoreHouseID and Amount are embedded unquoted, so
                        // they must hold numeric text.
                        string BatchNo = SqlText(Sub_DataRow["BatchNo"]);
                        string StoreHouseID = Sub_DataRow["StoreHouseID"].ToString();
                        string Amount = Sub_DataRow["Amount"].ToString();
                        decimal Price = PublicFuction.CNullToDec(Sub_DataRow["Price"]); //单价
                        decimal Balance = PublicFuction.CNullToDec(Sub_DataRow["Balance"]); //总价
                        string MaterialCategory = SqlText(Sub_DataRow["MaterialCategory"]);
                        #region 启用资产 增加引用二级部分的关键字
                        // With assets enabled, MaterialCategory is part of the balance key, so the
                        // same material and batch under two categories keeps two balance rows.
                        if (!string.IsNullOrEmpty(ReturnCode)) //为空不启用反之启用
                        {
                            SQL += " SELECT @count=COUNT(*) FROM SH_MaterialBalance   with (nolock) WHERE MaterialID=" + MaterialID + " AND StoreHouseID=" + StoreHouseID + " AND BatchNo='" + BatchNo + "' AND MaterialCategory='" + MaterialCategory + "' ";
                            // Amount and Balance are wrapped in parentheses so a negative quantity
                            // still forms valid SQL, e.g. Amount=Amount+(-2). Example: a row of 10
                            // units worth 100 plus a detail of 5 units worth 60 at price 12
                            // becomes 15 units, 160 in total, price 12; Price is overwritten, not
                            // averaged.
                            SQL += "IF @count>0 UPDATE SH_MaterialBalance SET Amount=Amount+(" + Amount + "),Balance=Balance+(" + Balance + "),Price=" + Price + ",UpdateUserID=@UpdateUserID,UpdateDate='" + DateTime.Now.ToString() + "'";
                            SQL += " WHERE MaterialID=" + MaterialID + " AND StoreHouseID=" + StoreHouseID + " AND BatchNo='" + BatchNo + "' AND MaterialCategory='" + MaterialCategory + "'";
                            // When no balance row matches the key, a new one is inserted with this
                            // detail's quantity, total and price; UpdateDate is not set on this
                            // path.
                            SQL += " ELSE INSERT INTO SH_MaterialBalance(MaterialID,BatchNo,StoreHouseID,Amount,Balance,Price,UpdateUserID,MaterialCategory) VALUES(";
                            SQL += MaterialID + ",'" + BatchNo + "'," + StoreHouseID + "," + Amount + "," + Balance + "," + Price + ",";
                            SQL += "@UpdateUserID,'" + MaterialCategory + "') \r\n";
                        }
                        #endregion
                        else
                        {
                            // Without assets, the key is only MaterialID, StoreHouseID and
                            // BatchNo, and the insert leaves MaterialCategory out.
                            SQL += " SELECT @count=COUNT(*) FROM SH_MaterialBalance   with (nolock) WHERE MaterialID=" + MaterialID + " AND StoreHouseID=" + StoreHouseID + " AND BatchNo='" + BatchNo + "' ";
                            SQL += "IF @count>0 UPDATE SH_MaterialBalance SET Amount=Amount+(" + Amount + "),Balance=Balance+(" + Balance + "),Price=" + Price + ",UpdateUserID=@UpdateUserID,UpdateDate='" + DateTime.Now.ToString() + "'";
                            SQL += " WHERE MaterialID=" + MaterialID + " AND StoreHouseID=" + StoreHouseID + " AND BatchNo='" + BatchNo + "' ";
                            SQL += " ELSE INSERT INTO SH_MaterialBalance(MaterialID,BatchNo,StoreHouseID,Amount,Balance,Price,UpdateUserID) VALUES(";
                            SQL += MaterialID + ",'" + BatchNo + "'," + StoreHouseID + "," + Amount + "," + Balance + "," + Price + ",";
                            SQL += "@UpdateUserID) \r\n";
                        }
                    }
                }

                #region  启用资产
                // Asset rows are built only for details whose MaterialCategory appears in the
                // parameter value. That value is spliced directly into an IN (...) list, so it
                // must be a list SQL Server accepts there.
                if (!string.IsNullOrEmpty(ReturnCode)) //为空代表不启用反之启用
                {
                    // This second query adds material name, spec, brand and unit, the linked
                    // purchase bill's ID, number, operator and date, the supplier's contact and
                    // the store house's DepartmentID. B.UpdateUserID is exposed as OperatorUser
                    // and becomes the asset's OperateID.
                    SubSQL = @"  SELECT DISTINCT A.*,B.StoreHouseID,sh.DepartmentID,sm.MaterialName,sm.Spec,sm.Brand,sm.Unit,smbbd.MaterialBuyBillID,smbb.BillNo,smbb.OperatorID,smbb.BuyDate,a.Price as BuyPrice,cpc.Linkman,B.UpdateUserID OperatorUser
                         FROM SH_StoreHouseBillDetail A with (nolock) 
                         LEFT JOIN SH_StoreHouseBill B with (nolock) ON A.StoreHouseBillID=B.ID 
                         LEFT JOIN SH_Material sm with (nolock) ON a.MaterialID = sm.ID
                         LEFT JOIN SH_MaterialBuyBillDetail smbbd with (nolock) ON smbbd.StoreHouseBillID=a.StoreHouseBillID
                         LEFT JOIN SH_MaterialBuyBill smbb with (nolock) ON smbb.ID = smbbd.MaterialBuyBillID
                         LEFT JOIN CRM_PurveyCompany cpc with (nolock) ON cpc.ID = a.PurveyID
                         LEFT JOIN SH_StoreHouse sh with (nolock) ON b.StoreHouseID = sh.ID
                         WHERE A.StoreHouseBillID=@BillID AND A.MaterialCategory IN (" + ReturnCode + @")";
                    Sub_DataTable = new DataTable();
                    DataSource.Query(SubSQL, BillIDParameter(BillID), Sub_DataTable);
                    if (Sub_DataTable != null && Sub_DataTable.Rows.Count > 0)
                    {
                        foreach (DataRow Sub_DataRow in Sub_DataTable.Rows)
                        {
                            // One asset row is inserted per unit. A detail with Amount 3 appends
                            // three INSERT statements, and an Amount of 0 appends none.
                            for (int i = 0; i < PublicFuction.CNullToInt(Sub_DataRow["Amount"]); i++)
                            {
                                // Each asset starts with an empty AssetsCode, AssetsClass '0',
                                // MaterialSource '1' and AssetsStatus 1. OriginalWorth and
                                // NoTaxPrice come from the detail's NoTaxPrice, BuyPrice from
                                // Price, and InOpDate and CreateDate from GETDATE(). PurveyID is
                                // embedded unquoted. InBillUnCheck later returns -101 once any of
                                // these rows has a status other than 1.
                                SQL += @"INSERT INTO SH_Assets
                                    ( StoreHouseBillID ,BillDetailID ,StoreHouseID ,MaterialID ,AssetsCode ,AssetsClass ,AssetsType ,AssetsName ,Brand ,SpeType ,Remark ,DepartmentID ,OrgnizationID ,StorageUserID ,AccountDate ,OriginalWorth ,PredictUseTime ,ResidualRate ,ResidualValue ,SPAAssetsCode ,BuyBillID ,BuyBillNo ,MaterialSource ,CalculateUnit ,BuyDate ,RegisterDate ,StorageLocation ,BuyUserID ,BuyReason ,SupplierID ,SupplierContact ,ContactPhone ,BuyPrice ,NoTaxPrice, InOpDate ,WarrantyDate ,AssetsStatus ,CreateUserID ,CreateDate ,UpdateUserID ,UpdateDate,OperateID)
                            VALUES  ( " + Sub_DataRow["StoreHouseBillID"].ToString() + @",       -- StoreHouseBillID - 出入库id：对应SH_StoreHouseBill表的ID字段
                                      " + Sub_DataRow["ID"].ToString() + @",                     -- BillDetailID - 出入库详情id：对应SH_StoreHouseBillDetail表的ID字段
                                      " + Sub_DataRow["StoreHouseID"].ToString() + @",           -- StoreHouseID - 仓库id：对应SH_StoreHouse表的ID字段
                                      " + Sub_DataRow["MaterialID"].ToString() + @",         -- MaterialID - 物资id：对应SH_Material表的ID字段
                                      '',                                               -- AssetsCode - 资产编码
                                      '0',                                              -- AssetsClass - 资产分类 参数配置paramtypeid=3050520501  默认1
                                      '" + SqlText(Sub_DataRow["MaterialCategory"]) + @"',     -- AssetsType - 资产类别
                                      '" + SqlText(Sub_DataRow["MaterialName"]) + @"',         -- AssetsName
                                      '" + SqlText(Sub_DataRow["Brand"]) + @"',                -- Brand
                                      '" + SqlText(Sub_DataRow["Spec"]) + @"',                 -- SpeType - 规格型号
                                      '" + SqlText(Sub_DataRow["Remark"]) + @"',               -- Remark
                                      '" + SqlText(Sub_DataRow["DepartmentID"]) + @"',        -- DepartmentID
                                      '', -- OrgnizationID
                                      NULL, -- StorageUserID
                                      NULL, -- AccountDate 财务信息，默认空
                                       '" + Sub_DataRow["NoTaxPrice"].ToString() + @"' , -- OriginalWorth 财务信息，默认不含税单价
                                      NULL, -- PredictUseTime - 财务信息，默认空
                                      NULL, -- ResidualRate - 财务信息，默认空
                                      NULL, -- ResidualValue - 财务信息，默认空
                                      '', -- SPAAssetsCode - 财务信息，默认空
                                      '" + Sub_DataRow["MaterialBuyBillID"].ToString() + @"',      -- BuyBillID - 采购单id，
                                      '" + SqlText(Sub_DataRow["BillNo"]) + @"' ,              -- BuyBillNo - varchar(100)
                                      '1' ,                                             -- MaterialSource - 资产来源 参数配置paramtypeid=3050520502 默认1
                                      '" + SqlText(Sub_DataRow["Unit"]) + @"' ,                -- CalculateUnit -计量单位
                                      '" + Sub_DataRow["BuyDate"].ToString() + @"',              -- BuyDate - 购买日期  
                                      NULL,                                             -- RegisterDate - 登记日期   
                                      '' ,                                              -- StorageLocation - 存放地点
                                      '" + Sub_DataRow["OperatorID"].ToString() + @"',            -- BuyUserID - 采购员id
                                      '" + SqlText(Sub_DataRow["Usage"]) + @"' ,               -- BuyReason
                                      " + Sub_DataRow["PurveyID"].ToString() + @",               -- SupplierID - 供应商，对应供应商表的ID字段
                                      '" + SqlText(Sub_DataRow["Linkman"]) + @"' ,             -- SupplierContact - 联系人
                                      '" + SqlText(Sub_DataRow["PurveyPhone"]) + @"',          -- ContactPhone - 联系电话
                                      '" + PublicFuction.CNullToDec(Sub_DataRow["Price"]) + @"',                -- BuyPrice - 购置价格
                                      '" + PublicFuction.CNullToDec(Sub_DataRow["NoTaxPrice"]) + @"',                -- BuyPrice - 购置不含税价格
                                      GETDATE(),                                        -- InOpDate - 入库日期
                                      NULL,                                             -- WarrantyDate - datetime
                                      1,                                               -- AssetsStatus -资产状态： 参数配置paramtypeid=3050520503 默认1
                                      '" + Sub_DataRow["UpdateUserID"].ToString() + @"',           -- CreateUserID - bigint
                                      GETDATE(),                                        -- CreateDate - datetime
                                      NULL,
                                      NULL,'" + Sub_DataRow["OperatorUser"].ToString() + @"') 
                                    ";
                            }
                        }
                    }
                }
                #endregion


                // The flag update, balance upserts and asset inserts run in one transaction with
                // XACT_ABORT ON. A runtime error in any statement rolls all of them back, so the
                // bill is not left half-checked.
                SQL = "SET XACT_ABORT ON \r\nBEGIN TRANSACTION \r\n" + SQL + " \r\nCOMMIT TRANSACTION";
                // The execution list starts from a fresh @BillID list and adds both user IDs as
                // BigInt, matching the names the script refers to.
                ParameterList executeParameters = BillIDParameter(BillID);
                executeParameters.addParameter("@CheckUserID", System.Data.SqlDbType.BigInt, 8, CheckUserID);
                executeParameters.addParameter("@UpdateUserID", System.Data.SqlDbType.BigInt, 8, UpdateUserID);
                ReturnCode returnCode = DataSource.Execute(SQL, executeParameters);
                // ChangeCheckState runs only after Execute returns 100, outside the committed
                // transaction. Its code replaces the returned one, but its failure does not undo
                // the script.
                if (returnCode.Code == 100)
                {
                    returnCode = new BuyBill().ChangeCheckState(PublicFuction.CStrToInt64(BillID));
                }
                return returnCode.Code;
            }
        }

        /// <summary>
        /// 入库单反审核
        /// </summary>
        /// <param name="BillID">入库单编号</param>
        /// <returns></returns>
        public int InBillUnCheck(string BillID, string UpdateUserID)
        {
            // Guards run in order and stop at the first failure: red-offset -9100, existing assets
            // -9150, a return bill -9030, closed month -10 and insufficient free stock -5. With
            // assets enabled, an asset whose status is not 1 gives -101. Only after all of these
            // is the reversal script executed.
            if (IsBackflushOrRedOffset(BillID))
            {
                return -9100;  //-9100 红冲对冲单不能审核、修改、删除
            }

            if (IsExistAssets(BillID))
            {//-9150 该单下存在资产，无法反审核
                return -9150;
            }
            if (new MaterialReturned().IsRetunedBill(BillID) == 1)
            {
                return -9030; // 已经存在退货情况请删除退货单后再进行反审核操作
            }

            string SQL = "";
            string StoreHouseID = "";
            string InStoreHouseID = "";
            string InOutOpDate = "";

            // Reads the header for the store house and the operation date used by the
            // month-closing check. If no row exists, both stay empty strings.
            SQL = "SELECT * FROM SH_StoreHouseBill   with (nolock) WHERE ID=@BillID";
            DataTable DataTable = new DataTable();
            DataSource.Query(SQL, BillIDParameter(BillID), DataTable);
            if (DataTable.Rows.Count > 0)
            {
                StoreHouseID = DataTable.Rows[0]["StoreHouseID"].ToString();
                InStoreHouseID = DataTable.Rows[0]["InStoreHouseID"].ToString();
                InOutOpDate = DataTable.Rows[0]["InOutOpDate"].ToString();

            }

            // A true result from IsThisMonthClosing ends the method with -10 before any stock is
            // touched.
            bool InIsOpen = MonthClosing.IsThisMonthClosing(InOutOpDate, StoreHouseID, StoreHouseID);  //判断入库操作时间所在月份仓库是否结账
            if (InIsOpen)
            {
                return -10;
            }

            #region 添加库存检验
            string SubSQL = " SELECT A.*,B.StoreHouseID FROM [SH_StoreHouseBillDetail] A   with (nolock) LEFT JOIN [SH_StoreHouseBill] B   with (nolock) ON A.StoreHouseBillID=B.ID WHERE A.StoreHouseBillID=@BillID";
            string CheckSQL = "";
            DataTable Check_DataTable = new DataTable();
            // This first pass only validates; the reversal script is built from a second read of
            // the same detail rows further down.
            DataSource.Query(SubSQL, BillIDParameter(BillID), Check_DataTable);

            if (Check_DataTable != null && Check_DataTable.Rows.Count > 0)
            {
                foreach (DataRow Sub_DataRow in Check_DataTable.Rows)
                {
                    string MaterialID = Sub_DataRow["MaterialID"].ToString();
                    string BatchNo = SqlText(Sub_DataRow["BatchNo"]);
                    string Class_StoreHouseID = Sub_DataRow["StoreHouseID"].ToString();
                    string Amount = Sub_DataRow["Amount"].ToString();
                    // Free stock is Amount-FreezeAmount. Example: 10 in stock with 4 frozen leaves
                    // 6, so a detail of 8 returns -5 while a detail of 6 passes. A detail with no
                    // matching balance row is not blocked here. Values are spliced in, so the
                    // query runs with no parameter list.
                    CheckSQL = " SELECT Amount-FreezeAmount as BalanceAmount FROM SH_MaterialBalance  with (nolock)  WHERE MaterialID=" + MaterialID + " AND StoreHouseID=" + Class_StoreHouseID + " AND BatchNo='" + BatchNo + "'";
                    DataTable Sub_Class_DataTable = new DataTable();
                    DataSource.Query(CheckSQL, null, Sub_Class_DataTable);
                    if (Sub_Class_DataTable != null && Sub_Class_DataTable.Rows.Count > 0)
                    {
                        string Current_DataRow = Sub_Class_DataTable.Rows[0]["BalanceAmount"].ToString();
                        // Both values are parsed with decimal.Parse, so both must be numeric text.
                        if ((decimal.Parse(Current_DataRow)) < (decimal.Parse(Amount)))
                        { return -5; }//库存数量不足
                    }
                }
            }
            #endregion

            SQL = @" SELECT A.*,B.StoreHouseID FROM [SH_StoreHouseBillDetail] A   with (nolock) LEFT JOIN [SH_StoreHouseBill] B   with (nolock) ON A.StoreHouseBillID=B.ID WHERE A.StoreHouseBillID=@BillID";
            DataTable Sub_DataTable = new DataTable();
            DataSource.Query(SQL, BillIDParameter(BillID), Sub_DataTable);

            // The reversal clears IsCheck, CheckUserID and TaskID. TaskCheckStatus keeps the value
            // InBillCheck gave it.
            SQL = "UPDATE SH_StoreHouseBill SET IsCheck=0,CheckUserID=0,TaskID=NULL  WHERE ID=@BillID \r\n";
            if (Sub_DataTable != null && Sub_DataTable.Rows.Count > 0)
            {
                foreach (DataRow Sub_DataRow in Sub_DataTable.Rows)
                {
                    string MaterialID = Sub_DataRow["MaterialID"].ToString();
                    string BatchNo = SqlText(Sub_DataRow["BatchNo"]);
                    string Class_StoreHouseID = Sub_DataRow["StoreHouseID"].ToString();
                    string Amount = Sub_DataRow["Amount"].ToString();
                    decimal Price = PublicFuction.CNullToDec(Sub_DataRow["Price"]); //单价
                    decimal Balance = PublicFuction.CNullToDec(Sub_DataRow["Balance"]); //总价
                    // Subtracts the detail's Amount and Balance from the matching balance row.
                    // Example: 15 units worth 160 minus a detail of 5 worth 60 leaves 10 worth
                    // 100. Price is not changed.
                    SQL += " UPDATE SH_MaterialBalance SET Amount=Amount-(" + Amount + "),Balance=Balance-(" + Balance + "),UpdateUserID=@UpdateUserID,UpdateDate='" + DateTime.Now.ToString() + "' WHERE MaterialID=" + MaterialID + " AND StoreHouseID=" + Class_StoreHouseID + " AND BatchNo='" + BatchNo + "'  \n";
                    // A balance row whose amount reaches exactly 0 is deleted, e.g. 5 in stock
                    // minus a detail of 5. A remainder of 2 keeps the row.
                    SQL += "delete from SH_MaterialBalance  where amount=0 and MaterialID=" + MaterialID + " AND StoreHouseID=" + Class_StoreHouseID + " AND BatchNo='" + BatchNo + "' ---如果数量为0,则删除此库存 \n";
                }
            }

            #region 判断是否启用资产
            // Asset handling depends on the same system parameter that InBillCheck reads.
            string ReturnCode = new SystemParamValue().getParamValue("30502020", "11").Trim();  //为空则不启用

            if (!string.IsNullOrEmpty(ReturnCode))//为空代表不启用反之启用
            {
                //是否存在可用资产 
                SubSQL = @" SELECT * FROM SH_Assets WHERE IsDeleted = 0 AND  AssetsStatus <> 1 AND StoreHouseBillID =@BillID";
                Sub_DataTable = new DataTable();
                DataSource.Query(SubSQL, BillIDParameter(BillID), Sub_DataTable);
                // Any non-deleted asset of this bill with AssetsStatus other than 1 stops the
                // method with -101. The script has only been built at this point, so nothing has
                // been written.
                if (Sub_DataTable.Rows.Count > 0)
                {
                    return -101;  //-101资产已启用
                }

                // Otherwise the bill's assets are soft-deleted in the same transaction by setting
                // IsDeleted to 1. Rows already marked deleted are left as they are.
                SQL += " UPDATE SH_Assets SET  IsDeleted=1 WHERE  StoreHouseBillID=@BillID  AND IsDeleted = 0  \r\n";
            }
            #endregion

            // Balance reversal, zero-row deletion and asset soft-delete commit or roll back
            // together.
            SQL = "SET XACT_ABORT ON \r\nBEGIN TRANSACTION \r\n" + SQL + " \r\nCOMMIT TRANSACTION";
            ParameterList executeParameters = BillIDParameter(BillID);
            executeParameters.addParameter("@UpdateUserID", System.Data.SqlDbType.BigInt, 8, UpdateUserID);
            ReturnCode returnCode = DataSource.Execute(SQL, executeParameters);
            // As in InBillCheck, ChangeCheckState runs only after a 100 result, and its code is
            // the one returned.
            if (returnCode.Code == 100)
            {
                returnCode = new BuyBill().ChangeCheckState(PublicFuction.CStrToInt64(BillID));
            }
            return returnCode.Code;
        }

        /// <summary>
        /// 出入库单审核(有使用、有归还的物品)
        /// </summary>
        /// <param name="BillID">出库单编号</param>
        /// <returns></returns>
        public int OutBillCheck(string BillID, string CheckUserID, string UpdateUserID)
        {
            // Delegates the check to SH_OutStoreHouseBill_Check with the bill bound as @OutBillID.
            // The three known negative codes get a readable Summary, but only the Code reaches the
            // caller.
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@OutBillID", System.Data.SqlDbType.BigInt, 8, BillID);
            parameterList.addParameter("@CheckUserID", System.Data.SqlDbType.VarChar, 8, CheckUserID);
            parameterList.addParameter("@UpdateUserID", System.Data.SqlDbType.VarChar, 8, UpdateUserID);
            ReturnCode ReturnCode = DataSource.RunProc("SH_OutStoreHouseBill_Check", parameterList);
            switch (ReturnCode.Code)
            {
                case -9030:
                    ReturnCode.Summary = "来自入库ID不明确，不能进行出库审核";
                    break;
                case -9020:

                    ReturnCode.Summary = "只有领料出库、其它出库、二次出库，才能进行出库审核";
                    break;
                case -9010:

                    ReturnCode.Summary = "出库单已审核，不能再次审核";
                    break;
            }
            // Any positive code triggers StoreHouseBillSyncToV10Service for the bill. Zero and
            // negative codes skip the sync.
            if (ReturnCode.Code > 0)
            {
                StoreHouseBillSync synchronousLedger = new StoreHouseBillSync();
                synchronousLedger.StoreHouseBillSyncToV10Service(PublicFuction.CNullToInt64(BillID));
            }
            return ReturnCode.Code;
        }

        /// <summary>
        /// 出入库单反审核(有使用、有归还的物品)
        /// </summary>
        /// <param name="BillID">出库单编号</param>
        /// <param name="UpdateUserID">操作人</param>
        /// <returns></returns>
        public int OutBillUnCheck(string BillID, string UpdateUserID)
        {
            // Rejects red-offset bills with -9100 and bills that have a return with -9030 before
            // calling SH_OutStoreHouseBill_UnCheck. This -9030 comes from the return check,
            // whereas in OutBillCheck the procedure returns -9030 for a different case.
            if (IsBackflushOrRedOffset(BillID))
            {
                return -9100;  //-9100 红冲对冲单不能审核、修改、删除
            }

            ReturnCode returnCode = new ReturnCode();
            int isReturned = new MaterialReturned().IsRetunedBill(BillID);
            if (isReturned == 1)
            {
                returnCode.Code = -9030;
                returnCode.Summary = "出库单已被退货，请先删除退货单后再反审核";
                return returnCode.Code;
            }
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@OutBillID", System.Data.SqlDbType.BigInt, 8, BillID);
            parameterList.addParameter("@UpdateUserID", System.Data.SqlDbType.BigInt, 8, UpdateUserID);
            // The procedure's own -9020 and -9010 codes get Summary text, and a positive code
            // syncs the bill as in OutBillCheck.
            returnCode = DataSource.RunProc("SH_OutStoreHouseBill_UnCheck", parameterList);
            switch (returnCode.Code)
            {
                case -9020:
                    returnCode.Summary = "只有领料出库、其它出库，才能进行出库反审核";
                    break;
                case -9010:
                    returnCode.Summary = "出库单未审核，不能反审核";
                    break;
            }
            if (returnCode.Code > 0)
            {
                StoreHouseBillSync synchronousLedger = new StoreHouseBillSync();
                synchronousLedger.StoreHouseBillSyncToV10Service(PublicFuction.CNullToInt64(BillID));
            }
            return returnCode.Code;
        }

        /// <summary>
        /// 负责人审核
        /// </summary>
        /// <param name="ID">出入库单编号</param>
        /// <param name="UserID">操作人</param>
        /// <returns></returns>
        public COSystemLib.Base.ReturnCode BillMiCheck(long ID, long UserID)
        {
            // The result starts as success (100). It changes to -100 for a rejected state, for an
            // empty result, or for an exception, whose message becomes the Summary.
            COSystemLib.Base.ReturnCode returnCode = new COSystemLib.Base.ReturnCode();
            returnCode.Code = 100;
            returnCode.Summary = "负责人审核成功！";
            try
            {
                // One batch both checks and updates. Any TaskCheckStatus other than 0 (NULL counts
                // as 0) selects -1. Otherwise the bill and every bill whose RefID points at it are
                // set to 1 and 1 is selected. An ID that matches no bill also takes the ELSE path,
                // updates nothing and reports success.
                string SQL = @"IF EXISTS (SELECT 1 FROM SH_StoreHouseBill WHERE ID=@ID AND ISNULL(TaskCheckStatus,0)!=0)
                                    BEGIN
	                                    SELECT -1
                                    END
                                    ELSE
                                    BEGIN
	                                    UPDATE SH_StoreHouseBill SET TaskCheckStatus=1,UpdateUserID=@UserID,UpdateDate=GETDATE() WHERE ID=@ID
                                        UPDATE SH_StoreHouseBill SET TaskCheckStatus=1,UpdateUserID=@UserID,UpdateDate=GETDATE() WHERE RefID=@ID
	                                    SELECT 1
                                    END";
                DataTable returnTable = new DataTable();
                COSystemLib.Base.ParameterList paras = new COSystemLib.Base.ParameterList();
                paras.addParameter("@ID", System.Data.SqlDbType.BigInt, sizeof(Int64), ID);
                paras.addParameter("@UserID", System.Data.SqlDbType.BigInt, sizeof(Int64), UserID);
                COSystemLib.DataSource.Query(SQL, paras, returnTable);
                // The first column of the first row carries the script's -1 or 1 marker. A result
                // with no rows is treated as a failed script.
                if (returnTable != null && returnTable.Rows.Count > 0)
                {
                    int result = COSystemLib.Base.PublicFuction.CNullToInt(returnTable.Rows[0][0]);
                    if (result == -1)
                    {
                        returnCode.Code = -100;
                        returnCode.Summary = "已被负责人审核，请勿重复操作";
                    }
                }
                else
                {
                    returnCode.Code = -100;
                    returnCode.Summary = "脚本执行失败，请联系管理员；";
                }
            }
            catch (System.Exception ex)
            {
                returnCode.Code = -100;
                returnCode.Summary = ex.Message;
            }
            return returnCode;
        }
        /// <summary>
        /// 负责人反审核
        /// </summary>
        /// <param name="ID">出入库单编号</param>
        /// <param name="UserID">操作人</param>
        /// <returns></returns>
        public COSystemLib.Base.ReturnCode BillMiUnCheck(long ID, long UserID)
        {
            // Result handling is the same as in BillMiCheck.
            COSystemLib.Base.ReturnCode returnCode = new COSystemLib.Base.ReturnCode();
            returnCode.Code = 100;
            returnCode.Summary = "负责人反审核成功！";
            try
            {
                // Mirror of BillMiCheck: only status 1 may be reversed, so 0, NULL and the 2 set
                // by InBillCheck all select -1. The bill and its RefID children are set back to 0.
                string SQL = @"IF EXISTS (SELECT 1 FROM SH_StoreHouseBill WHERE ID=@ID AND ISNULL(TaskCheckStatus,0) != 1)
                                    BEGIN
	                                    SELECT -1
                                    END
                                    ELSE
                                    BEGIN
	                                    UPDATE SH_StoreHouseBill SET TaskCheckStatus=0,UpdateUserID=@UserID,UpdateDate=GETDATE() WHERE ID=@ID
                                        UPDATE SH_StoreHouseBill SET TaskCheckStatus=0,UpdateUserID=@UserID,UpdateDate=GETDATE() WHERE RefID=@ID
	                                    SELECT 1
                                    END";
                DataTable returnTable = new DataTable();
                COSystemLib.Base.ParameterList paras = new COSystemLib.Base.ParameterList();
                paras.addParameter("@ID", System.Data.SqlDbType.BigInt, sizeof(Int64), ID);
                paras.addParameter("@UserID", System.Data.SqlDbType.BigInt, sizeof(Int64), UserID);
                COSystemLib.DataSource.Query(SQL, paras, returnTable);
                if (returnTable != null && returnTable.Rows.Count > 0)
                {
                    int result = COSystemLib.Base.PublicFuction.CNullToInt(returnTable.Rows[0][0]);
                    if (result == -1)
                    {
                        returnCode.Code = -100;
                        returnCode.Summary = "已被负责人反审核或已审核，请勿重复操作";
                    }
                }
                else
                {
                    returnCode.Code = -100;
                    returnCode.Summary = "脚本执行失败，请联系管理员；";
                }
            }
            catch (System.Exception ex)
            {
                returnCode.Code = -100;
                returnCode.Summary = ex.Message;
            }
            return returnCode;
        }
        /// <summary>
        /// 绑定物资用途
        /// </summary>
        /// <param name="ph"></param>
        public void BindMaterialUsage(PlaceHolder ph)
        {
            // Emits one checkbox per System_ParamValue row of this type, in OrderID order. All
            // boxes share the name MaterialUsage, so every ticked value is posted under one key.
            // ParamValue becomes the value and id suffix, and ParamValueName becomes the label.
            DataTable myTable = new DataTable();
            string strSql = " Select * From System_ParamValue   with (nolock) Where ParamTypeID='90100630' order by OrderID \n";
            DataSource.Query(strSql, null, myTable);
            if (myTable != null)
            {
                if (myTable.Rows.Count > 0)
                {
                    // The select-all script and links are added only when at least one row exists.
                    // Each Bind method emits its own copy of CheckedAll and UnCheckedAll, and
                    // those functions select boxes by the name passed to them.
                    ph.Controls.Add(new LiteralControl("<script language=\"javascript\">function CheckedAll(name){var objs = document.getElementsByName(name); for(var i=0; i<objs.length; i++){objs[i].checked = true;}}function UnCheckedAll(name){var objs = document.getElementsByName(name);for(var i=0; i<objs.length; i++){objs[i].checked = false;}}</script>"));
                    ph.Controls.Add(new LiteralControl("<a href='javascript:CheckedAll(\"MaterialUsage\")'>全选</a> <a href='javascript:UnCheckedAll(\"MaterialUsage\")'>不全选</a><br/>"));
                }
                for (int i = 0; i < myTable.Rows.Count; i++)
                {
                    ph.Controls.Add(new LiteralControl("<input type=\"checkbox\" class=\"CheckBox\" name=\"MaterialUsage\"  value=\"" + myTable.Rows[i]["ParamValue"].ToString() + "\" id=\"MaterialUsage_" + myTable.Rows[i]["ParamValue"].ToString() + "\"><Label for=\"MaterialUsage_" + myTable.Rows[i]["ParamValue"].ToString() + "\">" + myTable.Rows[i]["ParamValueName"].ToString() + "</Label>"));
                }
            }
        }
        /// <summary>
        /// 绑定采购类别
        /// </summary>
        /// <param name="ph"></param>
        public void BindBuyClass(PlaceHolder ph)
        {
            // Same layout as BindMaterialUsage for a different parameter type, with the checkbox
            // name BuyClass.
            DataTable myTable = new DataTable();
            string strSql = " Select * From System_ParamValue   with (nolock) Where ParamTypeID='90100655' order by OrderID \n";
            DataSource.Query(strSql, null, myTable);
            if (myTable != null)
            {
                if (myTable.Rows.Count > 0)
                {
                    ph.Controls.Add(new LiteralControl("<script language=\"javascript\">function CheckedAll(name){var objs = document.getElementsByName(name); for(var i=0; i<objs.length; i++){objs[i].checked = true;}}function UnCheckedAll(name){var objs = document.getElementsByName(name);for(var i=0; i<objs.length; i++){objs[i].checked = false;}}</script>"));
                    ph.Controls.Add(new LiteralControl("<a href='javascript:CheckedAll(\"BuyClass\")'>全选</a> <a href='javascript:UnCheckedAll(\"BuyClass\")'>不全选</a><br/>"));
                }
                for (int i = 0; i < myTable.Rows.Count; i++)
                {
                    ph.Controls.Add(new LiteralControl("<input type=\"checkbox\" class=\"CheckBox\" name=\"BuyClass\"  value=\"" + myTable.Rows[i]["ParamValue"].ToString() + "\" id=\"BuyClass_" + myTable.Rows[i]["ParamValue"].ToString() + "\"><Label for=\"BuyClass_" + myTable.Rows[i]["ParamValue"].ToString() + "\">" + myTable.Rows[i]["ParamValueName"].ToString() + "</Label>"));
                }
            }
        }
        /// <summary>
        /// 绑定采购类型
        /// </summary>
        /// <param name="ph"></param>
        public void BindBuyType(PlaceHolder ph)
        {
            // Same layout again for another parameter type, with the checkbox name BuyType.
            DataTable myTable = new DataTable();
            string strSql = " Select * From System_ParamValue   with (nolock) Where ParamTypeID='30502001' order by OrderID \n";
            DataSource.Query(strSql, null, myTable);
            if (myTable != null)
            {
                if (myTable.Rows.Count > 0)
                {
                    ph.Controls.Add(new LiteralControl("<script language=\"javascript\">function CheckedAll(name){var objs = document.getElementsByName(name); for(var i=0; i<objs.length; i++){objs[i].checked = true;}}function UnCheckedAll(name){var objs = document.getElementsByName(name);for(var i=0; i<objs.length; i++){objs[i].checked = false;}}</script>"));
                    ph.Controls.Add(new LiteralControl("<a href='javascript:CheckedAll(\"BuyType\")'>全选</a> <a href='javascript:UnCheckedAll(\"BuyType\")'>不全选</a><br/>"));
                }
                for (int i = 0; i < myTable.Rows.Count; i++)
                {
                    ph.Controls.Add(new LiteralControl("<input type=\"checkbox\" class=\"CheckBox\" name=\"BuyType\"  value=\"" + myTable.Rows[i]["ParamValue"].ToString() + "\" id=\"BuyType_" + myTable.Rows[i]["ParamValue"].ToString() + "\"><Label for=\"BuyType_" + myTable.Rows[i]["ParamValue"].ToString() + "\">" + myTable.Rows[i]["ParamValueName"].ToString() + "</Label>"));
                }
            }
        }

        // 取得指定入库单的审核状态
        public bool IsBillCheck(string BillID)
        {
            // Returns true only when the bill exists and its IsCheck value's text is exactly "1".
            // A missing bill or any other value gives false.
            string SQL = "SELECT IsCheck FROM SH_StoreHouseBill   with (nolock) WHERE ID=@BillID \r\n";
            DataTable DataTable = new DataTable();
            DataSource.Query(SQL, BillIDParameter(BillID), DataTable);
            if (DataTable.Rows.Count > 0)
            {
                if (DataTable.Rows[0]["IsCheck"].ToString() == "1")
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 生成单据编号参数
        /// </summary>
        private static ParameterList BillIDParameter(string BillID)
        {
            // Builds a new list on each call, so callers such as InBillCheck can append their own
            // parameters without affecting other queries. BillID is bound as BigInt, so it must be
            // numeric text.
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@BillID", System.Data.SqlDbType.BigInt, 8, BillID);
            return parameterList;
        }

        /// <summary>
        /// 转义SQL文本中的单引号
        /// </summary>
        private static string SqlText(object value)
        {
            // Doubles single quotes so the text can sit inside a '...' literal, e.g. it's becomes
            // it''s. A null value gives an empty string, and a DBNull value's ToString also yields
            // an empty string.
            return value == null ? "" : value.ToString().Replace("'", "''");
        }
    }
}
