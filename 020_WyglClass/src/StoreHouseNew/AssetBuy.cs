/*
 * Handles asset purchase bills: it validates and imports bills sent by a third-party source, saves
 * bill headers with their detail rows in one SQL transaction, soft-deletes and queries bills,
 * generates bill numbers, and pushes bills to an external bidding and purchase service over HTTP.
 * ThirdSave resolves the project and its area database connection. It skips ThirdIDs that were
 * already imported, runs ThirdSaveDataCheck, maps material codes to IDs, and then calls Save with
 * auto-check on. For a new bill, Save first gets a number through GetDeptAbbreviation and
 * GetSHBillNoCode, then builds one batch that includes the SQL from GZBillDetailAddSql. Most data
 * methods take an optional SqlConnection and fall back to the default DataSource connection when
 * it is null. PushBiddingPurchase records a push flag of 1 or 2 on the bill, and
 * PushBiddingPurchaseBatch retries every bill whose flag is 2.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.SqlClient;
using System.Data;
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Ado;
using Obtelix.Interface;
using WyglClass.StoreHouseNew.Entity;

namespace WyglClass.StoreHouseNew
{
    /// <summary>
    /// The class has no fields, so every call builds its own queries and parameter lists, and no
    /// state carries over between calls.
    /// </summary>
    public class AssetBuy
    {
        #region 第三方单据

        /// <summary>
        /// 第三方购置单数据保存
        /// 验证：帐号、ID
        /// </summary>
        /// <param name="e"></param>
        /// <param name="lst"></param>
        /// <returns></returns>
        public ReturnCode ThirdSave(AssetBuyBillE e, List<AssetBuyBillDetailE> lst)
        {
            // The result starts at 100, so the early return for an already imported ThirdID
            // reports success with no summary.
            ReturnCode rc = new ReturnCode();
            rc.Code = 100;
            try
            {
                // A UserID of 0 means no user is logged in. Save repeats this check on its own,
                // because it can also be called directly.
                if (SystemUsers.UserID == 0)
                {
                    rc.Code = -100;
                    rc.Summary = "登录状态失效，请退出系统重新登录!";
                    return rc;
                }
                // The connection string is stored encrypted in a system parameter. It is decrypted
                // here and used only for the house lookup below.
                string cn = new SystemParamValue().getParamValue("90100585", "1");
                SqlConnection WyglConn = new SqlConnection(PublicFuction.Decrypt(cn));
                DataTable dt = new DataTable();
                // The incoming HouseId is matched against SubHouseID, not ID. Only rows with
                // ResKind 1 that are not deleted count. From here on, e.HouseId holds the
                // CRM_HouseInfo ID that all later steps expect.
                string sql = @"SELECT ID FROM CRM_HouseInfo WITH(NOLOCK) WHERE SubHouseID=@SubHouseID AND ResKind=1 AND IsDelete!=1 ";
                ParameterList pls = new ParameterList();
                pls.addParameter("@SubHouseID", e.HouseId.ToString());
                DataSource.Query(WyglConn, sql, pls, dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    // If several rows match, the first one returned is used. The query has no
                    // ORDER BY, so the server decides which row comes first.
                    e.HouseId = PublicFuction.CNullToStr(dt.Rows[0][0]);
                }
                else
                {
                    rc.Code = -100;
                    rc.Summary = "购置项目查询失败！错误ID" + e.HouseId;
                    return rc;
                }
                // Every later query, including the save itself, runs on this area connection
                // rather than on the default one.
                SqlConnection conn1 = new InOutStock().GetAreaConnByHouseID(PublicFuction.CNullToInt64(e.HouseId));
                if (conn1 == null)
                {
                    rc.Code = -100;
                    rc.Summary = "购置项目ID错误！错误ID" + e.HouseId;
                    return rc;
                }
                DataTable dtThird = new DataTable();
                // Import is idempotent on ThirdID: a second call with the same ThirdID finds the
                // row, returns success and writes nothing.
                string sqlThird = @"SELECT 1 FROM SH_AssetBuyBill WITH(NOLOCK) WHERE ThirdID=@ThirdID";
                ParameterList plsThird = new ParameterList();
                plsThird.addParameter("@ThirdID", e.ThirdID.ToString());
                DataSource.Query(conn1, sqlThird, plsThird, dtThird);
                if (dtThird != null && dtThird.Rows.Count > 0)
                {
                    return rc;
                }

                // The check's ReturnCode replaces rc. Any negative code stops the import before
                // material lookups or writes.
                rc = ThirdSaveDataCheck(e, lst, conn1);
                if (rc.Code < 0)
                {
                    return rc;
                }
                // CompanyId is always derived from the resolved house, so any company sent by the
                // caller is overwritten.
                e.CompanyId = new InOutStock().GetCompanyIDByHouseID(PublicFuction.CNullToInt64(e.HouseId)).ToString();

                //物料信息获取
                foreach (AssetBuyBillDetailE buyBillDetail in lst)
                {
                    // Each detail row's MaterialCode must exist in SH_Material on the area
                    // database. The first unknown code aborts the whole import before anything is
                    // written. Rows already processed keep the MaterialID set on their objects.
                    string sqlCode = @"SELECT ID FROM SH_Material WITH(NOLOCK) WHERE MaterialCode=@MaterialCode";
                    DataTable dtCode = new DataTable();
                    ParameterList plsCode = new ParameterList();
                    plsCode.addParameter("@MaterialCode", buyBillDetail.MaterialCode);
                    DataSource.Query(conn1, sqlCode, plsCode, dtCode);
                    if (dtCode != null && dtCode.Rows.Count > 0)
                    {
                        buyBillDetail.MaterialID = PublicFuction.CNullToInt64(dtCode.Rows[0][0]);

                    }
                    else
                    {
                        rc.Code = -100;
                        rc.Summary = "物料编码:" + buyBillDetail.MaterialCode + "，不存在!";
                        return rc;
                    }
                    // Every imported detail row gets IsAreaGroup 1. GZBillDetailAddSql writes this
                    // value into the detail insert.
                    buyBillDetail.IsAreaGroup = 1;
                }

                // Auto-check mode makes Save write CheckStatus 1 and the current time as
                // ApplyFinishDate. It also credits CreateUserID as creator when that ID is
                // positive.
                rc = Save(e, lst, true, conn1);

            }
            catch (Exception ex)
            {
                // Exceptions from any step, including the lookups and the save, are turned into a
                // -100 code that carries the exception message.
                rc.Code = -100;
                rc.Summary = ex.Message;
            }

            return rc;
        }

        /// <summary>
        /// 第三方数据-基础数据检查（购置单与明细）
        /// 检查：申请人 部门 发票抬头 业务类型 采购员 收货人 日期 明细行等字段
        /// </summary>
        /// <param name="e"></param>
        /// <param name="lst"></param>
        /// <param name="WyglConn"></param>
        /// <returns></returns>
        public ReturnCode ThirdSaveDataCheck(AssetBuyBillE e, List<AssetBuyBillDetailE> lst, SqlConnection WyglConn)
        {
            // The result starts at -100, so each failed check only needs to set a summary. Only
            // reaching the end sets the code to 100.
            ReturnCode rc = new ReturnCode();
            rc.Code = -100;

            #region 购置单

            //申请人帐号
            if (e.ApplyUserAccount == "")
            {
                rc.Summary = "购置申请人账号不能为空！";
                return rc;
            }
            // The applicant's account is looked up in System_Users on the default connection, not
            // on the area connection passed in.
            string sqlCheck = @"SELECT UserID FROM System_Users WITH(NOLOCK) WHERE Account=@Account";
            ParameterList plsCheck = new ParameterList();
            plsCheck.addParameter("@Account", e.ApplyUserAccount);
            System.Data.DataTable dtCheck = new System.Data.DataTable();
            COSystemLib.DataSource.Query(sqlCheck, plsCheck, dtCheck);
            if (dtCheck != null && dtCheck.Rows.Count > 0)
            {
                // When the account is found, its UserID goes into CreateUserID, which Save later
                // uses as creator and updater. An unknown account is not an error, and
                // CreateUserID then keeps whatever value the caller sent.
                e.CreateUserID = PublicFuction.CNullToInt64(dtCheck.Rows[0]["UserID"]);
            }


            //申请人姓名
            if (e.ApplyUserName == "")
            {
                rc.Summary = "购置申请人姓名不能为空！";
                return rc;
            }

            //申请人部门
            if (e.ApplyDeptId == "")
            {
                rc.Summary = "购置部门不能为空！";
                return rc;
            }

            //发票抬头
            if (e.Invoice == "")
            {
                rc.Summary = "发票抬头不能为空！";
                return rc;
            }
            //业务类型
            if (e.BuyType.ToString() == "" || e.BuyType.ToString() == "0")
            {
                rc.Summary = "业务类型不能为空！";
                return rc;
            }
            //采购员帐号
            if (e.BuyerAccount == "")
            {
                rc.Summary = "采购员账号不能为空！";
                return rc;
            }
            //采购员姓名
            if (e.BuyerName == "")
            {
                rc.Summary = "采购员姓名不能为空！";
                return rc;
            }

            //收货人帐号
            if (e.ReceiveAccount == "")
            {
                rc.Summary = "收货人账号不能为空！";
                return rc;
            }
            //收货人姓名
            if (e.ReceiveName == "")
            {
                rc.Summary = "收货人姓名不能为空！";
                return rc;
            }
            //创建日期
            if (e.SubmitDate == "")
            {
                rc.Summary = "创建日期不能为空！";
                return rc;
            }
            //申请时间
            if (e.ApplyDate == "")
            {
                rc.Summary = "购置日期不能为空！";
                return rc;
            }
            //第三方单据ID
            if (e.ThirdID == "")
            {
                rc.Summary = "第三方主键ID不能为空！";
                return rc;
            }

            // The batch returns 1 when no store house of this project carries the invoice title, 2
            // when the title exists but no store house of the project has the ReceiveAddress as
            // its Place, and 0 otherwise. Only 1 is rejected below; result 2 passes.
            string sqlInvoiceChk = @"
                IF NOT EXISTS(SELECT 1 FROM SH_StoreHouseInvoice a  WITH(NOLOCK) LEFT JOIN SH_StoreHouse b WITH(NOLOCK) ON a.StoreHouseID = b.ID WHERE a.Invoice=@Invoice AND b.HouseId=@HouseId)
                BEGIN
                    SELECT 1
                END

                ELSE IF NOT EXISTS(SELECT 1 FROM SH_StoreHouse WITH(NOLOCK) WHERE Place=@Place AND HouseId=@HouseId)
                BEGIN
                    SELECT 2
                END
                ELSE
                    SELECT 0
                ";
            DataTable dtInvoiceChk = new DataTable();
            ParameterList plsInvoiceChk = new ParameterList();
            plsInvoiceChk.addParameter("@Invoice", e.Invoice);
            plsInvoiceChk.addParameter("@HouseId", e.HouseId);
            plsInvoiceChk.addParameter("@Place", e.ReceiveAddress);

            DataSource.Query(WyglConn, sqlInvoiceChk, plsInvoiceChk, dtInvoiceChk);
            // An empty result is treated as a failed check rather than as a pass.
            if (dtInvoiceChk != null && dtInvoiceChk.Rows.Count > 0)
            {
                if (PublicFuction.CNullToInt(dtInvoiceChk.Rows[0][0]) == 1)
                {
                    rc.Code = -100;
                    rc.Summary = "发票抬头：" + e.Invoice + ",与项目ID：" + e.HouseId + ",不匹配！";
                    return rc;
                }
            }
            else
            {
                rc.Code = -100;
                rc.Summary = "发票数据检查失败！";
                return rc;
            }

            #endregion
            // At least one detail row is required, so Save never builds a new bill without details
            // through this path.
            if (lst.Count == 0)
            {
                rc.Summary = "无明细行数据！";
                return rc;
            }
            // ipos is the 1-based row number used in the messages. For example, a third row with
            // Amount 0 produces the message for row 3, and the loop stops at the first bad row.
            int ipos = 0;
            foreach (AssetBuyBillDetailE buyBillDetail in lst)
            {
                ipos++;
                //单位
                if (buyBillDetail.Unit == "")
                {
                    rc.Summary = "第" + ipos + "行明细，单位不能为空！";
                    return rc;
                }
                //数量
                if (buyBillDetail.Amount <= 0)
                {
                    rc.Summary = "第" + ipos + "行明细，数量必须大于0！";
                    return rc;
                }
                //单价
                if (buyBillDetail.Price <= 0)
                {
                    rc.Summary = "第" + ipos + "行明细，单价必须大于0！";
                    return rc;
                }
                //总金额
                if (buyBillDetail.TotalMoney <= 0)
                {
                    rc.Summary = "第" + ipos + "行明细，总金额必须大于0！";
                    return rc;
                }
            }

            // Code 100 is set only after every header field and every detail row has passed.
            rc.Code = 100;
            return rc;
        }

        #endregion

        /// <summary>
        /// 保存接口
        /// </summary>
        /// <param name="e"></param>
        /// <param name="lst"></param>
        /// <param name="isAutoCheck">是否自动审核</param>
        /// <param name="WyglConn">可选数据库连接，为空时使用默认连接</param>
        /// <returns></returns>
        public ReturnCode Save(AssetBuyBillE e, List<AssetBuyBillDetailE> lst, bool isAutoCheck, SqlConnection WyglConn = null)
        {
            // The result code is left at its default until a check fails or Execute returns.
            ReturnCode rc = new ReturnCode();
            if (SystemUsers.UserID == 0)
            {
                rc.Code = -100;
                rc.Summary = "登录状态失效，请退出系统重新登录!";
                return rc;
            }

            string sql = "";
            // A positive ID means the bill already exists and is updated. Otherwise a new bill
            // number is generated and a row is inserted.
            if (e.ID > 0)
            {
                // The update rewrites the header fields listed here. BillNo, CheckStatus,
                // ApplyFinishDate, CreateUserID, CreateDate, ThirdID and OrderSn are not in the
                // list, so an update leaves them unchanged.
                sql += @"
UPDATE SH_AssetBuyBill SET
              CompanyId=@CompanyId,
              HouseId=@HouseId,
              HouseType=@HouseType,
              ApplyDate=@ApplyDate,
              ApplyUserAccount=@ApplyUserAccount,
              ApplyUserName=@ApplyUserName,
              ApplyDeptId=@ApplyDeptId,
              InvoiceType=@InvoiceType,
              Invoice=@Invoice,
              BuyType=@BuyType,
              BuyerAccount=@BuyerAccount,
              BuyerName=@BuyerName,
              ReceiveAccount=@ReceiveAccount,
              ReceiveName=@ReceiveName,
              ReceiveContact=@ReceiveContact,
              ReceiveAddress=@ReceiveAddress,
              AssetManagerAccount=@AssetManagerAccount,
              AssetManagerName=@AssetManagerName,
              HRLeaderAccount=@HRLeaderAccount,
              HRLeaderName=@HRLeaderName,
              DeptApproverAccount=@DeptApproverAccount,
              DeptApproverName=@DeptApproverName,
              CompanyLeaderAccount=@CompanyLeaderAccount,
              CompanyLeaderName=@CompanyLeaderName,
              Remark=@Remark,
              Title=@Title,
              FileID=@FileID,
              UpdateDate=GETDATE(),
              UpdateUserID=@CurrentUserID,
              CompanyEngineering = @CompanyEngineering,
              CompanyEngineeringName = @CompanyEngineeringName,
              ChiefAssetManagerAccount = @ChiefAssetManagerAccount,
              ChiefAssetManager = @ChiefAssetManager,
              PropertyCenterManagerAccount = @PropertyCenterManagerAccount,
              PropertyCenterManager = @PropertyCenterManager,
              DepartmentMaterial = @DepartmentMaterial,
              DepartmentMaterialName = @DepartmentMaterialName,
              PropertyManagement = @PropertyManagement,
              PropertyManagementName = @PropertyManagementName,
              SupplierType = @SupplierType
              WHERE ID=@ID";
                // All existing detail rows of the bill are deleted and rebuilt from lst in the
                // same transaction. If lst is empty, GZBillDetailAddSql returns nothing and the
                // bill is left without details.
                sql += " Delete SH_AssetBuyBillDetail where BuyBillID=" + e.ID + "\n";
                sql += GZBillDetailAddSql(e.ID.ToString(), lst);
            }
            else
            {
                // A new bill needs the company's department abbreviation. An empty result stops
                // with code -1 before any number is generated.
                string strDeptAbbreviation = GetDeptAbbreviation(e.CompanyId, WyglConn);
                if (string.IsNullOrEmpty(strDeptAbbreviation))
                {
                    rc.Code = -1;
                    rc.Summary = "请先联系管理员维护地区公司缩写代码!";
                    return rc;
                }
                // With the abbreviation AB, for example, the prefix becomes AB-ZCGZ. The number
                // procedure receives this prefix and a serial length of 5.
                string BillPrefix = strDeptAbbreviation + "-ZCGZ";

                // The number is generated in a separate call that runs before the transaction
                // below, using the same connection choice as the save.
                String BillNo = GetSHBillNoCode(BillPrefix, 5, WyglConn);
                if (string.IsNullOrEmpty(BillNo))
                {
                    rc.Code = -1;
                    rc.Summary = "购置单号生成失败，请重试!";
                    return rc;
                }
                e.BillNo = BillNo;

                // The insert is guarded by the new BillNo. If a bill with that number already
                // exists, the ELSE branch raises an error carrying the same message as the C#
                // check, instead of inserting a duplicate.
                sql += @"IF NOT EXISTS(SELECT 1 FROM SH_AssetBuyBill WHERE BillNo=@BillNo)
BEGIN
  INSERT INTO SH_AssetBuyBill(
			  BillNo,
              CompanyId,
              HouseId,
              HouseType,
              ApplyDate,
              ApplyFinishDate,
              ApplyUserAccount,
              ApplyUserName,
              ApplyDeptId,
              InvoiceType,
              Invoice,
              BuyType,
              BuyerAccount,
              BuyerName,
              ReceiveAccount,
              ReceiveName,
              ReceiveContact,
              ReceiveAddress,
              AssetManagerAccount,
              AssetManagerName,
              HRLeaderAccount,
              HRLeaderName,
              CompanyLeaderAccount,
              CompanyLeaderName,
              DeptApproverAccount,
              DeptApproverName,
              CheckStatus,
              Remark,
              Title,
              FileID,
              CreateUserID,
              CreateDate,
              UpdateUserID,
              UpdateDate,
              CompanyEngineering,
              CompanyEngineeringName,
              ChiefAssetManagerAccount,
              ChiefAssetManager,
              PropertyCenterManagerAccount,
              PropertyCenterManager,
              DepartmentMaterial,
              DepartmentMaterialName,
              PropertyManagement,
              PropertyManagementName,
              SupplierType,
              ThirdID,
              OrderSn
                    )
                    VALUES(
                      @BillNo,
                      @CompanyId,
                      @HouseId,
                      @HouseType,
                      @ApplyDate,
                      @ApplyFinishDate,
                      @ApplyUserAccount,
                      @ApplyUserName,
                      @ApplyDeptId,
                      @InvoiceType,
                      @Invoice,
                      @BuyType,
                      @BuyerAccount,
                      @BuyerName,
                      @ReceiveAccount,
                      @ReceiveName,
                      @ReceiveContact,
                      @ReceiveAddress,
                      @AssetManagerAccount,
                      @AssetManagerName,
                      @HRLeaderAccount,
                      @HRLeaderName,
                      @CompanyLeaderAccount,
                      @CompanyLeaderName,
                      @DeptApproverAccount,
                      @DeptApproverName,
                      @CheckStatus,
                      @Remark,
                      @Title,
                      @FileID,
                      @CurrentUserID,
                      GETDATE(),
                      @CurrentUserID,
                      GETDATE(),
                      @CompanyEngineering,
                      @CompanyEngineeringName,
                      @ChiefAssetManagerAccount,
                      @ChiefAssetManager,
                      @PropertyCenterManagerAccount,
                      @PropertyCenterManager,
                      @DepartmentMaterial,
                      @DepartmentMaterialName,
                      @PropertyManagement,
                      @PropertyManagementName,
                      @SupplierType,
                      @ThirdID,
                      @OrderSn
                    )";

                // The new header ID is read back by BillNo into a variable. Its name, @BuyBillID,
                // is passed as text to GZBillDetailAddSql, so every detail row refers to that
                // variable.
                sql += "declare @BuyBillID varchar(50) \n";
                sql += " select @BuyBillID=ID from SH_AssetBuyBill WITH (NOLOCK) where BillNo=@BillNo \n";
                sql += GZBillDetailAddSql("@BuyBillID", lst);


                sql += @"END
                    ELSE
                    BEGIN
	                      RAISERROR('购置单号生成失败，请重试!',16,1)
                    END";

            }

            // One parameter list serves both branches. Parameters that the chosen branch does not
            // reference, such as BillNo on update, go unused.
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", e.ID.ToString());
            pl.addParameter("@BillNo", e.BillNo);
            pl.addParameter("@CompanyId", e.CompanyId);
            pl.addParameter("@HouseId", e.HouseId);
            pl.addParameter("@HouseType", e.HouseType.ToString());
            pl.addParameter("@ApplyDate", e.ApplyDate);

            // ApplyFinishDate is set only in auto-check mode. Otherwise it is sent as a typed
            // DateTime NULL. Only the insert branch uses it.
            if (isAutoCheck)
            {
                pl.addParameter("@ApplyFinishDate", DateTime.Now.ToString());
            }
            else
            {
                pl.addParameter("@ApplyFinishDate", System.Data.SqlDbType.DateTime, 0, DBNull.Value);
            }


            pl.addParameter("@ApplyUserAccount", e.ApplyUserAccount);
            pl.addParameter("@ApplyUserName", e.ApplyUserName);
            pl.addParameter("@ApplyDeptId", e.ApplyDeptId);
            pl.addParameter("@InvoiceType", e.InvoiceType.ToString());
            pl.addParameter("@Invoice", e.Invoice);
            pl.addParameter("@BuyType", e.BuyType.ToString());
            pl.addParameter("@BuyerAccount", e.BuyerAccount);
            pl.addParameter("@BuyerName", e.BuyerName);
            pl.addParameter("@ReceiveAccount", e.ReceiveAccount);
            pl.addParameter("@ReceiveName", e.ReceiveName);
            pl.addParameter("@ReceiveContact", e.ReceiveContact);
            pl.addParameter("@ReceiveAddress", e.ReceiveAddress);
            pl.addParameter("@AssetManagerAccount", e.AssetManagerAccount);
            pl.addParameter("@AssetManagerName", e.AssetManagerName);
            pl.addParameter("@HRLeaderAccount", e.HRLeaderAccount);
            pl.addParameter("@HRLeaderName", e.HRLeaderName);
            pl.addParameter("@CompanyLeaderAccount", e.CompanyLeaderAccount);
            pl.addParameter("@CompanyLeaderName", e.CompanyLeaderName);
            pl.addParameter("@DeptApproverAccount", e.DeptApproverAccount);
            pl.addParameter("@DeptApproverName", e.DeptApproverName);
            // Auto-checked bills get status 1. DeleteGZBill only removes bills with status 0, so
            // auto-checked bills cannot be deleted through it.
            pl.addParameter("@CheckStatus", isAutoCheck ? "1" : "0");
            pl.addParameter("@Remark", e.Remark);
            pl.addParameter("@Title", e.Title);
            pl.addParameter("@FileID", System.Data.SqlDbType.Int, 32, e.FileID);
            // In auto-check mode a positive CreateUserID wins; otherwise the logged-in user is
            // used. For example, an imported bill whose applicant account resolved to user 42 is
            // stored as created and updated by 42.
            pl.addParameter("@CurrentUserID", System.Data.SqlDbType.BigInt, 64, (isAutoCheck && PublicFuction.CNullToInt64(e.CreateUserID) > 0 ? PublicFuction.CNullToInt64(e.CreateUserID) : SystemUsers.UserID));

            pl.addParameter("@CompanyEngineering", e.CompanyEngineering);
            pl.addParameter("@CompanyEngineeringName", e.CompanyEngineeringName);
            pl.addParameter("@ChiefAssetManagerAccount", e.ChiefAssetManagerAccount);
            pl.addParameter("@ChiefAssetManager", e.ChiefAssetManager);
            pl.addParameter("@PropertyCenterManagerAccount", e.PropertyCenterManagerAccount);
            pl.addParameter("@PropertyCenterManager", e.PropertyCenterManager);
            pl.addParameter("@DepartmentMaterial", e.DepartmentMaterial);
            pl.addParameter("@DepartmentMaterialName", e.DepartmentMaterialName);
            pl.addParameter("@PropertyManagement", e.PropertyManagement);
            pl.addParameter("@PropertyManagementName", e.PropertyManagementName);
            pl.addParameter("@SupplierType", e.SupplierType);

            pl.addParameter("@ThirdID", e.ThirdID);
            pl.addParameter("@OrderSn", e.OrderSn);

            // XACT_ABORT and the explicit transaction make a runtime error in any header or detail
            // statement roll back the whole batch. Header and details are therefore saved together
            // or not at all.
            sql = @"SET XACT_ABORT ON 
BEGIN TRANSACTION 
" + sql + @" 
COMMIT TRANSACTION";
            // ThirdSave passes the area connection here. Other callers can omit it and use the
            // default connection.
            if (WyglConn != null)
            {
                rc = DataSource.Execute(WyglConn, sql, pl);
            }
            else
            {
                rc = DataSource.Execute(sql, pl);
            }
            return rc;
        }

        public string GZBillDetailAddSql(string BuyBillID, List<AssetBuyBillDetailE> list)
        {
            string str = "";
            if (list.Count == 0) return "";
            str = @"insert into SH_AssetBuyBillDetail( 
                              BuyBillID,
                              MaterialCode,
                              MaterialID,
                              MaterialType,
                              Code,
                              CodeID,
                              Brand,
                              Spec,
                              Model,
                              Unit,
                              Amount,
                              Price,
                              UnitConvertRate,
                              TotalMoney,
                              BuyReason,
                              ContractCode,
                              ContractMaterialName,
                              BuyUnReveiveAmount,
                              StockAmount,
                              StockModelAmount,
                              StockAmountDetail,
                              StockModelAmountDetail,
                              Supplier,
                              SupplierCode,
                              SupplierContact,
                              SupplierVersion,
                              PicFileID,
                              Remark,
                              IsAreaGroup
                        ) values ";
            // Each detail becomes one value tuple. Text fields are quoted and escaped through
            // SqlText, while numeric fields are written with their default ToString form.
            foreach (AssetBuyBillDetailE check in list)
            {
                // The order of the 29 values must match the 29 columns listed above. Adding a
                // column means adding it at the same position in both lists.
                str += @"
 (" + BuyBillID + ",'" + SqlText(check.MaterialCode) + "','" + SqlText(check.MaterialID) + "'," + check.MaterialType + ",'" + SqlText(check.Code) + "','" + SqlText(check.CodeID) + "','" + SqlText(check.Brand) + "','" + SqlText(check.Spec) + "','" + SqlText(check.Model) + "','" + SqlText(check.Unit) + "'," + check.Amount + "," + check.Price + "," + check.UnitConvertRate + "," + check.TotalMoney + ",'" + SqlText(check.BuyReason) + "','" + SqlText(check.ContractCode) + "','" + SqlText(check.ContractMaterialName) + "','" + SqlText(check.BuyUnReveiveAmount) + "','" + SqlText(check.StockAmount) + "','" + SqlText(check.StockModelAmount) + "','" + SqlText(check.StockAmountDetail) + "','" + SqlText(check.StockModelAmountDetail) + "','" + SqlText(check.Supplier) + "','" + SqlText(check.SupplierCode) + "','" + SqlText(check.SupplierContact) + "','" + SqlText(check.SupplierVersion) + "'," + check.PicFileID + ",'" + SqlText(check.Remark) + "'," + check.IsAreaGroup + "),";
            }
            // Removing the trailing comma after the last tuple makes the VALUES list valid. The
            // newline separates this statement from whatever SQL follows.
            return str.TrimEnd(',') + " \n";
        }

        /// <summary>
        /// SQL字符串值转义（单引号）
        /// </summary>
        private static string SqlText(object value)
        {
            // Doubling single quotes keeps text inside its SQL literal: O'Neil becomes O''Neil. A
            // null value becomes an empty string literal, not SQL NULL.
            return value == null ? "" : value.ToString().Replace("'", "''");
        }

        /// <summary>
        /// ID列表过滤，只保留数字与逗号
        /// </summary>
        private static string SafeIds(string ids)
        {
            // Only digits and commas are kept, so "12, 34;x" becomes "12,34". A null or empty
            // input is returned as it is.
            if (string.IsNullOrEmpty(ids)) return ids;
            StringBuilder sb = new StringBuilder();
            foreach (char c in ids)
            {
                if (char.IsDigit(c) || c == ',') sb.Append(c);
            }
            return sb.ToString();
        }

        /// <summary>
        /// 删除购置申请单
        /// </summary>
        /// <param name="ids"></param>
        /// <param name="Operator"></param>
        /// <returns></returns>
        public System.Data.DataTable DeleteGZBill(string ids, long Operator)
        {
            StringBuilder sb = new StringBuilder();
            // Bills are soft-deleted by setting IsDel, and only while CheckStatus is 0. Checked
            // bills in the ID list are skipped without an error.
            sb.AppendFormat(@"update SH_AssetBuyBill set IsDel=1,UpdateUserID={0},UpdateDate=GETDATE() where CheckStatus = 0 and ID in ({1})", Operator, SafeIds(ids));
            // RowNum reports how many bills were actually marked. For example, ids "5,6" where
            // bill 6 is already checked gives 1.
            sb.AppendLine(" select @@ROWCOUNT as RowNum");
            System.Data.DataTable dt = new System.Data.DataTable();
            COSystemLib.DataSource.Query(sb.ToString(), null, dt);
            return dt;
        }
        /// <summary>
        /// 获取购置单列表
        /// </summary>
        /// <param name="ht"></param>
        /// <param name="totalCount"></param>
        /// <returns></returns>
        public System.Data.DataTable QueryGZGLList(System.Collections.Hashtable ht, out long totalCount)
        {
            System.Data.DataSet ds = new System.Data.DataSet();
            // The procedure's filters come straight from the hashtable keys. It returns the total
            // count in the first result set and the rows in the second.
            ParameterList pl = PublicFunction.Hashtable2PlNoTrans(ht);

            DataSource.RunProc("Proc_AssetBuyBill_Get", pl, ds);
            // Only the first cell of the first table is read as the total count.
            totalCount = PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
            return ds.Tables[1];
        }

        public System.Data.DataTable QueryBillInfo(long CID)
        {
            // BuyType can hold several comma-separated values. Each one is split out, matched to a
            // System_ParamValue name of the given parameter type, and the names are joined with
            // commas. STUFF drops the leading comma, so "1,3" yields two names joined by a comma.
            string sql = @"select B.*,h.ResName HouseName,d.DepartmentName CompanyName,d2.DepartmentName DeptName,
--P.ParamValueName BuyTypeName
 (SELECT STUFF((SELECT ',' + ParamValueName FROM System_ParamValue WHERE ParamTypeID='3050200501' and ParamValueID IN( Select F1 From f_splitstr(ISNULL(B.BuyType,0),',') ) FOR XML PATH('')),1,1,'')) as BuyTypeName
from SH_AssetBuyBill B with (nolock)
LEFT JOIN CRM_HouseInfo h WITH(NOLOCK) ON  B.HouseId = h.ID     
LEFT JOIN System_Department d with (nolock) ON  B.CompanyId = d.DepartmentID  
LEFT JOIN System_Department d2 WITH(NOLOCK) ON  B.ApplyDeptId = d2.DepartmentID
--LEFT JOIN System_ParamValue P WITH(NOLOCK) ON B.BuyType=P.ParamValue AND P.ParamTypeID='3050200501'
where B.ID=@CID";
            ParameterList pl = new ParameterList();
            pl.addParameter("@CID", System.Data.SqlDbType.BigInt, 64, CID);
            System.Data.DataTable dt = new System.Data.DataTable();
            COSystemLib.DataSource.Query(sql, pl, dt);
            return dt;
        }
        /// <summary>
        /// Same header query for a list of IDs. The list is filtered through SafeIds because it is
        /// placed directly in the IN clause.
        /// </summary>
        public System.Data.DataTable QueryBillInfo(string Ids)
        {
            string sql = @"select B.*,h.ResName HouseName,d.DepartmentName CompanyName,d2.DepartmentName DeptName,
--P.ParamValueName BuyTypeName
(SELECT STUFF((SELECT ',' + ParamValueName FROM System_ParamValue WHERE ParamTypeID='3050200501' and ParamValueID IN( Select F1 From f_splitstr(ISNULL(B.BuyType,0),',') ) FOR XML PATH('')),1,1,'')) as BuyTypeName
from SH_AssetBuyBill B with (nolock)
LEFT JOIN CRM_HouseInfo h WITH(NOLOCK) ON  B.HouseId = h.ID     
LEFT JOIN System_Department d with (nolock) ON  B.CompanyId = d.DepartmentID  
LEFT JOIN System_Department d2 WITH(NOLOCK) ON  B.ApplyDeptId = d2.DepartmentID
LEFT JOIN System_ParamValue P WITH(NOLOCK) ON B.BuyType=P.ParamValue AND P.ParamTypeID='3050200501'
where B.ID IN (" + SafeIds(Ids) + ")";
            ParameterList pl = new ParameterList();
            System.Data.DataTable dt = new System.Data.DataTable();
            COSystemLib.DataSource.Query(sql, pl, dt);
            return dt;
        }
        public System.Data.DataTable QueryBillDetailInfo(long CID)
        {
            // Each detail row carries its header's HouseId, the material name, and the name of the
            // material's minimum unit, looked up through the material's Unit value.
            string sql = @"select d.*,b.HouseId,m.MaterialName,p.ParamValueName MinUnitName from SH_AssetBuyBillDetail d with(nolock)
left join SH_AssetBuyBill b with(nolock) on b.id=d.BuyBillID
left join SH_Material m with (nolock) on d.MaterialID=m.ID
left join System_ParamValue p with (nolock) on m.Unit=p.ParamValue and ParamTypeID='1060'
where d.BuyBillID=@CID";
            ParameterList pl = new ParameterList();
            pl.addParameter("@CID", System.Data.SqlDbType.BigInt, 64, CID);
            System.Data.DataTable dt = new System.Data.DataTable();
            COSystemLib.DataSource.Query(sql, pl, dt);
            return dt;
        }

        /// <summary>
        /// Same detail query for several bills. The ID list is filtered through SafeIds before it
        /// is placed in the IN clause.
        /// </summary>
        public System.Data.DataTable QueryBillDetailInfo(string ids)
        {
            string sql = @"select d.*,b.HouseId,m.MaterialName,p.ParamValueName MinUnitName from SH_AssetBuyBillDetail d with(nolock)
left join SH_AssetBuyBill b with(nolock) on b.id=d.BuyBillID
left join SH_Material m with (nolock) on d.MaterialID=m.ID
left join System_ParamValue p with (nolock) on m.Unit=p.ParamValue and ParamTypeID='1060'
where d.BuyBillID in (" + SafeIds(ids) + ")";
            ParameterList pl = new ParameterList();
            System.Data.DataTable dt = new System.Data.DataTable();
            COSystemLib.DataSource.Query(sql, pl, dt);
            return dt;
        }

        public System.Data.DataTable QueryBillDetailInfoAndFile(long CID)
        {
            // The NOT EXISTS keeps only the System_File row with the highest ID for each
            // PicFileID, so a detail row is not repeated when several file rows share one FileID.
            // A detail with no file keeps f.ID null, and the comparison then finds nothing, so the
            // row is still returned.
            string sql = @"select d.*,m.MaterialName,p.ParamValueName MinUnitName,f.ID FID from SH_AssetBuyBillDetail d with(nolock)
left join SH_Material m with (nolock) on d.MaterialID=m.ID
left join System_File f with (nolock) on d.PicFileID=f.FileID
left join System_ParamValue p with (nolock) on m.Unit=p.ParamValue and ParamTypeID='1060'
where d.BuyBillID=@CID
and  not exists (select 1 from System_File t where d.PicFileID = t.FileID and ID > f.ID)";
            ParameterList pl = new ParameterList();
            pl.addParameter("@CID", System.Data.SqlDbType.BigInt, 64, CID);
            System.Data.DataTable dt = new System.Data.DataTable();
            COSystemLib.DataSource.Query(sql, pl, dt);
            return dt;
        }

        /// <summary>
        /// 获取单号缩写代码，代码与编码部门保持一致
        /// </summary>
        /// <param name="DeptID"></param>
        /// <returns></returns>
        public static string GetDeptAbbreviation(string DeptID, SqlConnection WyglConn = null)
        {
            // Returns an empty string when the department has no row. Save treats an empty result
            // as a missing abbreviation.
            string strReturnCode = "";
            DataTable dt = new DataTable();
            string sql = "select deptAbbreviation from System_Department where DepartmentID=@DepartmentID";
            ParameterList pl = new ParameterList();
            pl.addParameter("@DepartmentID", DeptID);
            if (WyglConn != null)
            {
                DataSource.Query(WyglConn, sql, pl, dt);
            }
            else
            {
                DataSource.Query(sql, pl, dt);
            }

            if (dt.Rows.Count > 0)
            {
                strReturnCode = PublicFuction.CNullToStr(dt.Rows[0][0]);
            }
            else
            {
                strReturnCode = "";
            }
            return strReturnCode;
        }

        /// <summary>
        /// 生成单号
        /// </summary>
        /// <param name="Prefix"></param>
        /// <param name="SerialLength"></param>
        /// <returns></returns>
        public static string GetSHBillNoCode(string Prefix, int SerialLength, SqlConnection WyglConn = null)
        {
            string strReturnCode = "";
            DataTable dt = new DataTable();
            ParameterList pl = new ParameterList();
            pl.addParameter("@Prefix", Prefix);
            pl.addParameter("@SerialLength", System.Data.SqlDbType.Int, 32, SerialLength);
            // The current user is passed to the number procedure along with the prefix and serial
            // length.
            pl.addParameter("@CreateUserID", System.Data.SqlDbType.Int, 64, SystemUsers.UserID);
            if (WyglConn != null)
            {
                DataSource.RunProc(WyglConn, "Proc_SH_BIllNo_Create", pl, dt);
            }
            else
            {
                DataSource.RunProc("Proc_SH_BIllNo_Create", pl, dt);
            }

            // The generated number is the first cell of the first row. An empty result tells Save
            // that generation failed.
            if (dt.Rows.Count > 0)
            {
                strReturnCode = PublicFuction.CNullToStr(dt.Rows[0][0]);
            }
            else
            {
                strReturnCode = "";
            }
            return strReturnCode;
        }

        public static System.Data.DataTable QueryBranchCompany(string deptId)
        {
            DataTable dt = new DataTable();
            // The recursive CTE starts at the given department and climbs through
            // FatherDepartmentID to the top of the tree. Only ancestors whose TypeID is 1,
            // including the starting department itself, are returned. For a chain team →
            // department → branch (TypeID 1) → root, only the branch row comes back.
            string sql = @"
create table #tempDept
(
	IndexID int identity(1,1),
	FatherDepartmentID varchar(50),
	DepartmentID varchar(50),
	TypeID varchar(10),
	DepartmentName varchar(200)
)

;with x as 
( 
	select FatherDepartmentID,DepartmentID,TypeID,DepartmentName from System_Department WITH (NOLOCK) where DepartmentID=@DeptID 
	union all 
	select P.FatherDepartmentID,p.DepartmentID,p.TypeID,p.DepartmentName from x 
	inner join System_Department P WITH (NOLOCK) on x.FatherDepartmentID = P.DepartmentID 
) 
insert into #tempDept(FatherDepartmentID,DepartmentID,TypeID,DepartmentName)
select m.FatherDepartmentID, m.DepartmentID,m.TypeID,m.DepartmentName from x m
SELECT * FROM #tempDept WHERE TypeID=1
drop table #tempDept";

            ParameterList pls = new ParameterList();
            pls.addParameter("@DeptID", deptId);
            COSystemLib.DataSource.Query(sql, pls, dt);
            return dt;
        }

        #region 推送招采系统

        /// <summary>
        /// 购置申请（审核完成后）推送招采系统接口
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public ReturnCode PushBiddingPurchase(long ID, SqlConnection WyglConn)
        {
            // isTag records that push data was found and a post was attempted. Only then is the
            // bill's push flag written.
            bool isTag = false;
            string strReturn = "";
            ReturnCode rc = new ReturnCode();
            rc.Code = 100;
            try
            {
                #region 推送开关
                // The push runs only when at least one System_ParamValue row of the switch type
                // has the value 1. With the switch off, the method returns code 100 and leaves the
                // bill's flag untouched.
                bool IsOpenFlag = false;
                string SQLSwitch = "SELECT * FROM dbo.System_ParamValue WHERE ParamTypeID='305020201015' AND ParamValue='1'";
                DataTable dtSwitch = new DataTable();
                if (WyglConn != null)
                {
                    COSystemLib.DataSource.Query(WyglConn, SQLSwitch, null, dtSwitch);
                }
                else
                {
                    COSystemLib.DataSource.Query(SQLSwitch, null, dtSwitch);
                }
                if (dtSwitch != null && dtSwitch.Rows.Count > 0)
                {
                    IsOpenFlag = true;
                }
                #endregion

                if (IsOpenFlag)
                {
                    if (ID <= 0)
                    {
                        rc.Code = -100;
                        rc.Summary = "ID为空，请检查数据！";
                    }

                    //从系统参数中获取推送地址
                    SystemParamValue spv = new SystemParamValue();
                    // The target URL is read from a system parameter of the same type as the
                    // switch.
                    string url = spv.getParamValue("305020201015", "2");

                    //获取推送数据
                    string sqlPush = @"SELECT b.BillNo,hi.HouseName,b.ApplyUserName,sd.DepartmentName,ISNULL(b.SubmitDate,GETDATE()) AS SubmitDate,b.BuyerName,SUM(a.TotalMoney) AS TotalMoney
                                            FROM SH_AssetBuyBillDetail a WITH(NOLOCK)
                                            LEFT JOIN SH_AssetBuyBill b WITH(NOLOCK) ON a.BuyBillID = b.ID
                                            LEFT JOIN CRM_HouseInfo hi WITH(NOLOCK) ON b.HouseId=hi.ID
                                            LEFT JOIN System_Department sd WITH(NOLOCK) ON sd.DepartmentID=b.ApplyDeptId
                                            WHERE a.MaterialType=2  AND b.ID=@ID
                                        GROUP BY b.BillNo,hi.HouseName,b.ApplyUserName,sd.DepartmentName,ISNULL(b.SubmitDate,GETDATE()),b.BuyerName
                                    ";
                    DataTable dtPush = new DataTable();
                    ParameterList psPush = new ParameterList();
                    psPush.addParameter("@ID", ID.ToString());
                    if (WyglConn != null)
                    {
                        COSystemLib.DataSource.Query(WyglConn, sqlPush, psPush, dtPush);
                    }
                    else
                    {
                        COSystemLib.DataSource.Query(sqlPush, psPush, dtPush);
                    }
                    

                    if (dtPush != null && dtPush.Rows.Count > 0)
                    {
                        isTag = true;
                        // The service receives a JSON array containing a single entry for this
                        // bill.
                        List<PushBiddingPurchaseEnt> PushList = new List<PushBiddingPurchaseEnt>();
                        PushBiddingPurchaseEnt pushEnt = new PushBiddingPurchaseEnt();
                        pushEnt.purchaseOrderCode = PublicFuction.CNullToStr(dtPush.Rows[0]["BillNo"]);
                        pushEnt.purchaseOrderName = PublicFuction.CNullToStr(dtPush.Rows[0]["HouseName"]);
                        pushEnt.applyUserName = PublicFuction.CNullToStr(dtPush.Rows[0]["ApplyUserName"]);
                        pushEnt.applyOrgName = PublicFuction.CNullToStr(dtPush.Rows[0]["DepartmentName"]);
                        // The date is sent as yyyy-MM-dd text.
                        pushEnt.createDate = PublicFuction.CNullToDate(dtPush.Rows[0]["SubmitDate"]).ToString("yyyy-MM-dd");
                        pushEnt.amount = PublicFuction.CNullToDec(dtPush.Rows[0]["TotalMoney"]);
                        pushEnt.agentUserName = PublicFuction.CNullToStr(dtPush.Rows[0]["BuyerName"]);
                        PushList.Add(pushEnt);
                        string postDataStr = JsonConvert.SerializeObject(PushList);
                        strReturn = JsonPost.PostHttp(url, postDataStr, 6000);//超时时间6秒
                        //返回结果解析
                        BiddingPurchaseReturnEnt ret = JsonConvert.DeserializeObject<BiddingPurchaseReturnEnt>(strReturn);
                        if (ret.code != "00000")
                        {
                            rc.Code = -100;
                            rc.Summary = "招采返回信息：" + strReturn;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Network, timeout and JSON parsing failures are also recorded as failures.
                // strReturn is empty if the post never returned.
                rc.Code = -100;
                rc.Summary = ex.Message + "，返回信息：" + strReturn;
            }
            if (isTag)
            {
                string sql = @"UPDATE SH_AssetBuyBill SET PushBiddingPurchaseFlag=@PushBiddingPurchaseFlag WHERE ID=@ID";
                ParameterList pl = new ParameterList();
                // Flag 1 marks a successful push and flag 2 a failed one. Flag 2 is what
                // PushBiddingPurchaseBatch looks for.
                pl.addParameter("@PushBiddingPurchaseFlag", rc.Code > 0 ? "1" : "2");
                pl.addParameter("@ID", ID.ToString());
                if (WyglConn != null)
                {
                    COSystemLib.DataSource.Execute(WyglConn, sql, pl);
                }
                else
                {
                    COSystemLib.DataSource.Execute(sql, pl);
                }
            }
            return rc;
        }

        /// <summary>
        /// 批量自动推送招采系统
        /// </summary>
        public void PushBiddingPurchaseBatch()
        {
            // Every bill whose last push failed is retried on the default connection. The results
            // are not collected, so a bill that keeps failing stays at flag 2. If the switch has
            // been turned off, its flag also stays at 2.
            string sql = "SELECT ID FROM SH_AssetBuyBill WITH(NOLOCK) WHERE PushBiddingPurchaseFlag=2";
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(sql, null, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow row in dt.Rows)
                {
                    PushBiddingPurchase(PublicFuction.CNullToInt64(row["ID"]), null);
                }
            }
        }

        /// <summary>
        /// 推送购置单数据到招采系统实体
        /// </summary>
        public class PushBiddingPurchaseEnt
        {
            /// <summary>
            /// The property names are serialized exactly as written, so they must match the field
            /// names the receiving service expects.
            /// </summary>
            public string purchaseOrderCode { get; set; }
            public string purchaseOrderName { get; set; }
            public string applyUserName { get; set; }
            public string applyOrgName { get; set; }
            public string createDate { get; set; }
            public decimal amount { get; set; }
            public string agentUserName { get; set; }
        }

        /// <summary>
        /// 调用接口结果实体
        /// </summary>
        public class BiddingPurchaseReturnEnt
        {
            public string code { get; set; }//成功时为"00000"

            public string message { get; set; }

            public bool content { get; set; }
        }

        #endregion 
    }
}
