/*
 * Writes storehouse purchase requests into BPM workflow tables through DataSource and returns the
 * ReturnCode of the insert. The physical-asset method first checks whether a row with the instance
 * number already exists and inserts only if it does not. Before inserting, it takes the next
 * TaskID as the table's MAX plus one, builds an approval-form link as the Title, and maps the
 * entity's fields to columns. The material method numbers its row the same way in the database
 * named by BPMDBSetting.DBName. When that insert succeeds, it writes the new TaskID back onto the
 * matching SH_MaterialApplyBuyBill row.
 */
using System;
using System.Data;
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;
using COSystemLib.BPMWorkFlow;
using WyglClass.StoreHouse.Model;
using ICSharpCode.SharpZipLib.Zip;
using Newtonsoft.Json;
using System.Web;

namespace WyglClass.StoreHouse {
    /// <summary>
    /// bpm对仓库方法
    /// </summary>
    public class BPMStoreHouseInfo {
        #region 数据取值
        /// <summary>
        /// Read from the system parameter table each time an instance is created; it is the base
        /// address that both ends of the Title link are built from.
        /// </summary>
        public string v10Url = new SystemParamValue().getParamValue("90100516", "8");
        #endregion

        #region BPM
        /// <summary>
        /// 实物资产申购采购
        /// </summary>
        /// <param name="UserID">操作人ID</param>
        /// <param name="assetAddEntity">添加的参数</param>
        /// <returns></returns>
        public ReturnCode AddBPMAssetInfo(long UserID, BPMAssetAddEntity assetAddEntity) {
            // Checks for an existing row whose Number is the workflow instance id; a null
            // InstanceID is looked up as the empty string.
            var sqlInstance = "Select 1 From BPM_GB_实物资产申购采购流程(nolock) Where  Number = @Number";
            ParameterList instanceParams = new ParameterList();
            instanceParams.addParameter("@Number", SqlDbType.VarChar, 200, assetAddEntity.InstanceID ?? "");
            var dtInstance = new DataTable();
            DataSource.Query(sqlInstance, instanceParams, dtInstance);
            // When the instance is already recorded, nothing is inserted, and the ReturnCode comes
            // from passing the same lookup text to Execute.
            if (dtInstance != null && dtInstance.Rows.Count > 0) {
                ParameterList executeParams = new ParameterList();
                executeParams.addParameter("@Number", SqlDbType.VarChar, 200, assetAddEntity.InstanceID ?? "");
                return DataSource.Execute(sqlInstance, executeParams);
            } else {
                // MAX returns a single row even when the table is empty, so the row check below
                // normally passes; if no row comes back, TaskID keeps whatever value the entity
                // already carried.
                string sql = "Select MAX(TaskID) From BPM_GB_实物资产申购采购流程(nolock) ";
                // The link points the proxy at the approval form, carrying TaskCode as taskId and
                // InstanceID as instId; the values are concatenated exactly as given. For example,
                // TaskCode 7 and InstanceID A1 produce
                // ...approvalForm?taskId=7&instId=A1&type=fromTodoList...
                var title = v10Url + "/api/oauth/oauth/menuproxyHotent?reurl=" + v10Url + "/front/matter/approvalForm?taskId=" + assetAddEntity.TaskCode + "&instId=" + assetAddEntity.InstanceID + "&type=fromTodoList&__isFull__=true&isGetApprovalBtn=true";
                DataTable dt = new DataTable();
                DataSource.Query(sql, null, dt);
                if (dt != null && dt.Rows.Count > 0) {
                    // The new TaskID is one above the current maximum and stored as a string, so a
                    // maximum of 41 gives "42".
                    assetAddEntity.TaskID = (PublicFuction.CNullToInt(dt.Rows[0][0]) + 1).ToString();
                }
                // 登记日期 takes the database server's GETDATE() rather than a value from the entity,
                // while CreateDate comes from the caller's sgrq.
                sql = @"INSERT INTO BPM_GB_实物资产申购采购流程 ([TaskID],
    [Number], 
    [Title],
    [DepartmentFullName], 
    [Department], 
    [CreateDate], 
    [资产名称], 
    [资产分类], 
    [品牌型号], 
    [资产编号], 
    [固定资产编号], 
    [单价], 
    [购置日期], 
    [采购人账号], 
    [使用人帐号], 
    [保管人帐号], 
    [登记日期], 
    [资产类别], 
    [型号], 
    [购置原因], 
    [联系人电话], 
    [供应商], 
    [保修单位], 
    [电话地址], 
    [保修凭证], 
    [凭证日期]
) VALUES (
    @TaskID,
    @Number, 
    @Title,
    @DepartmentFullName, 
    @Department, 
    @CreateDate,
    @AssetName, 
    @AssetCategory, 
    @BrandModel, 
    @AssetNumber, 
    @FixedAssetNumber, 
    @UnitPrice, 
    @PurchaseDate, 
    @PurchaserAccount, 
    @UserAccount, 
    @KeeperAccount, 
    GETDATE(), 
    @AssetType, 
    @Model, 
    @PurchaseReason, 
    @ContactPhone, 
    @Supplier, 
    @WarrantyUnit, 
    @PhoneAddress, 
    @WarrantyVoucher, 
    @VoucherDate
)";
                ParameterList addAssetInfoParams = new ParameterList();
                addAssetInfoParams.addParameter("@TaskID", SqlDbType.VarChar, 200, assetAddEntity.TaskID);
                addAssetInfoParams.addParameter("@Number", SqlDbType.VarChar, 200, string.IsNullOrEmpty(assetAddEntity.InstanceID) ? "" : assetAddEntity.InstanceID);
                addAssetInfoParams.addParameter("@Title", SqlDbType.VarChar, 2000, title);
                addAssetInfoParams.addParameter("@DepartmentFullName", SqlDbType.NVarChar, 200, string.IsNullOrEmpty(assetAddEntity.wzsglc) ? "" : assetAddEntity.wzsglc);
                var department = "ObtelixOU://" + assetAddEntity.wzsglcid + "-" + assetAddEntity.wzsglc;
                addAssetInfoParams.addParameter("@Department", SqlDbType.NVarChar, 500, department);
                addAssetInfoParams.addParameter("@CreateDate", SqlDbType.NVarChar, 200, assetAddEntity.sgrq);
                addAssetInfoParams.addParameter("@AssetName", SqlDbType.NVarChar, 200, assetAddEntity.zcmc);
                addAssetInfoParams.addParameter("@AssetCategory", SqlDbType.NVarChar, 100, assetAddEntity.zcfl);
                addAssetInfoParams.addParameter("@BrandModel", SqlDbType.NVarChar, 200, assetAddEntity.pp);
                // The asset number column is always written as a database NULL; only the
                // fixed-asset number is taken from the entity.
                addAssetInfoParams.addParameter("@AssetNumber", SqlDbType.VarChar, 100, System.DBNull.Value);
                addAssetInfoParams.addParameter("@FixedAssetNumber", SqlDbType.VarChar, 100, assetAddEntity.gdzcbh);
                addAssetInfoParams.addParameter("@UnitPrice", SqlDbType.VarChar, 0, assetAddEntity.dj);
                addAssetInfoParams.addParameter("@PurchaseDate", SqlDbType.VarChar, 0, assetAddEntity.gzrq);
                addAssetInfoParams.addParameter("@PurchaserAccount", SqlDbType.VarChar, 100, assetAddEntity.cgrid);
                addAssetInfoParams.addParameter("@UserAccount", SqlDbType.VarChar, 100, assetAddEntity.syrid);
                addAssetInfoParams.addParameter("@KeeperAccount", SqlDbType.VarChar, 100, assetAddEntity.bgrid);
                addAssetInfoParams.addParameter("@AssetType", SqlDbType.NVarChar, 50, assetAddEntity.zclb);
                addAssetInfoParams.addParameter("@Model", SqlDbType.NVarChar, 100, assetAddEntity.ggxh);
                addAssetInfoParams.addParameter("@PurchaseReason", SqlDbType.NVarChar, 500, assetAddEntity.gzyy);
                addAssetInfoParams.addParameter("@ContactPhone", SqlDbType.VarChar, 50, assetAddEntity.lxrdh);
                addAssetInfoParams.addParameter("@Supplier", SqlDbType.NVarChar, 200, assetAddEntity.cggys);
                addAssetInfoParams.addParameter("@WarrantyUnit", SqlDbType.NVarChar, 200, assetAddEntity.bxdw);
                addAssetInfoParams.addParameter("@PhoneAddress", SqlDbType.NVarChar, 500, assetAddEntity.dhdz);
                addAssetInfoParams.addParameter("@WarrantyVoucher", SqlDbType.NVarChar, 100, assetAddEntity.bxpz);
                addAssetInfoParams.addParameter("@VoucherDate", SqlDbType.NVarChar, 0, assetAddEntity.pzrq);
                return DataSource.Execute(sql, addAssetInfoParams);
            }
        }

        /// <summary>
        /// 物料申购审核
        /// </summary>
        /// <param name="UserID">操作人ID</param>
        /// <param name="assetAddEntity">添加的参数</param>
        /// <returns></returns>
        public ReturnCode AddBPMDZYHAssetInfo(long UserID, BPMDZYHAssetAddEntity assetAddEntity) {
            // The two-dot prefix names the table inside the database given by BPMDBSetting.DBName,
            // using that database's default schema.
            var sql = "Select MAX(TaskID) From " + BPMDBSetting.DBName + "..BPM_标准_物料申购审核(nolock) ";
            var dt = new DataTable();
            DataSource.Query(sql, null, dt);
            if (dt != null && dt.Rows.Count > 0) {
                // Here TaskID is numeric and is placed directly into the INSERT and UPDATE text
                // below, while the other values travel as parameters.
                assetAddEntity.TaskID = PublicFuction.CNullToInt(dt.Rows[0][0]) + 1;
                sql = "insert into " + BPMDBSetting.DBName + "..BPM_标准_物料申购审核 ([TaskID],[Number],[DepartmentFullName],[DraftAccount],[DraftUserID],[CreateDate],[StoreHouseBillIDs]) values(" + assetAddEntity.TaskID + ",@Number,@DepartmentFullName,@DraftAccount,@DraftUserID,@CreateDate,@StoreHouseBillIDs)";
                ParameterList insertParams = new ParameterList();
                insertParams.addParameter("@Number", SqlDbType.NVarChar, 200, Convert.ToString(assetAddEntity.InstanceID));
                insertParams.addParameter("@DepartmentFullName", SqlDbType.NVarChar, 500, "ObtelixOU://" + assetAddEntity.sqbmid + "-" + assetAddEntity.sqbm);
                insertParams.addParameter("@DraftAccount", SqlDbType.NVarChar, 200, Convert.ToString(assetAddEntity.sqr));
                insertParams.addParameter("@DraftUserID", SqlDbType.NVarChar, 200, Convert.ToString(assetAddEntity.sqrid));
                insertParams.addParameter("@CreateDate", SqlDbType.NVarChar, 200, Convert.ToString(assetAddEntity.sqrq));
                insertParams.addParameter("@StoreHouseBillIDs", SqlDbType.NVarChar, 500, Convert.ToString(assetAddEntity.billId));
                var result = DataSource.Execute(sql, insertParams);
                // The bill is stamped with the TaskID only when the insert reports a positive
                // Code. The UPDATE's own result is discarded, so the value returned reflects the
                // insert alone.
                if (result.Code > 0) {
                    // Links the storehouse bill whose ID equals billId to the workflow row just
                    // created, using the same TaskID.
                    var sql1 = string.Format(" Update SH_MaterialApplyBuyBill set TaskID={0} where ID=@ID ", assetAddEntity.TaskID);
                    ParameterList updateParams = new ParameterList();
                    updateParams.addParameter("@ID", SqlDbType.NVarChar, 500, Convert.ToString(assetAddEntity.billId));
                    DataSource.Execute(sql1, updateParams);
                }
                return result;
            }
            // Reached only when the MAX query yields no rows or no table, so callers must be ready
            // for a null ReturnCode.
            return null;
        }

        #endregion
    }
}
