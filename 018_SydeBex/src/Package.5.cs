/*
 * Maps storage-module request codes to handler names, and implements a first set of those
 * handlers. Each handler follows the same path. Newtonsoft.Json turns the JSON body in DataJson
 * into a request model, a new business-layer object is created and called, and the result goes
 * into the shared packresponse.Data before packresponse is serialized into the Response field.
 * List results pass through GetResponseData<T>, while save, delete, check and share results are
 * stored as returned. Because packresponse and Response are instance state, Data must be set
 * before the serialization step, and paged handlers set TotalRecordCount only after
 * GetResponseData has built Data.
 */
using COSystemLib.Base;
using SydeBex.BLL.StorageBll;
using SydeBex.Entity.StorageEntity;
using SydeBex.Entity.System;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Web;
namespace SydeBex
{
    /// <summary>
    /// 报文
    /// </summary>
    public partial class Package
    {
        /// <summary>
        /// 初始化字典
        /// </summary>
        private static void StorageDicInit()
        {
            // Fills the shared static dict with seven-digit request codes as keys and handler
            // names as values; for example code 6000100 resolves to the name GetBusinessFlagList,
            // the first handler below. Codes are grouped in hundreds by feature: 60001xx lookups,
            // 60002xx stock, 60003xx bills, 60004xx home page, returns and counts, and 60005xx
            // fixed assets.
            dict.Add("6000100", "GetBusinessFlagList");//业务标识列表
            dict.Add("6000101", "GetStorageHouseList");//仓库管理-仓库列表
            dict.Add("6000102", "GetMaterialClassList");//物资分类列表
            dict.Add("6000103", "GetMaterialListByClass");//根究分类得到物资列表
            dict.Add("6000104", "GetMaterial");//查找物资
            dict.Add("6000105", "GetMaterialUsageList");//物资用途列表
            dict.Add("6000106", "GetMaterialCostCheckList");//物资成本科目列表
            dict.Add("6000107", "GetMaterialQueryList");//常用物资选择
            dict.Add("6000108", "GetMaterialUserPage");//常用物资
            dict.Add("6000109", "AddMaterialUser");//分享
            dict.Add("6000110", "GetMaterialBatch");//批次列表
            dict.Add("6000111", "GetStorageMenu");//菜单列表权限版
            dict.Add("6000112", "GetMenuRightPerson");//菜单权限人员列表

            // The stock block starts a new hundred at 6000200, so codes between 6000113 and
            // 6000199 get no entry from this method.
            dict.Add("6000200", "GetStockPage");//进销存分页
            dict.Add("6000201", "GetStockMaterial");//进销存-物资列表
            dict.Add("6000202", "GetStockByMaterial");//进销存-单种物资
            dict.Add("6000203", "GetStockInInfo");//进销存-入库信息
            dict.Add("6000204", "GetStockPurveyCompany");//进销存-供应商

            // The in-bill run is 6000301 to 6000307 without 6000302, and the out-bill run below
            // starts at 6000320 without 6000321. The two detail-page codes 6000327 and 6000328 sit
            // at the end of the out-bill run even though 6000327 serves in-bills.
            dict.Add("6000301", "SaveMaterialInBill");//保存物资入库单
            dict.Add("6000303", "DeleteMaterialInBill");//删除物资入库单
            dict.Add("6000304", "GetMaterialInBill");//获取物资入库单
            dict.Add("6000305", "GetMaterialInDetailBill");//获取物资入库单详情
            dict.Add("6000306", "GetMaterialInBillList");//物资入库单分页
            dict.Add("6000307", "CheckMaterialInBill");//审核物资入库单

            dict.Add("6000320", "SaveMaterialOutBill");//保存物资出库单
            dict.Add("6000322", "DeleteMaterialOutBill");//删除物资出库单
            dict.Add("6000323", "GetMaterialOutBill");//获取物资出库单
            dict.Add("6000324", "GetMaterialOutDetailBill");//获取物资出库单详情
            dict.Add("6000325", "GetMaterialOutBillList");//物资出库单分页
            dict.Add("6000326", "CheckMaterialOutBill");//审核物资出库单
            dict.Add("6000327", "GetMaterialInDetailBillPage");//获取物资入库单详情分页
            dict.Add("6000328", "GetMaterialOutDetailBillPage");//获取物资出库单详情分页

            dict.Add("6000351", "GetMaterialBuyBillPage");//物资采购单列表
            dict.Add("6000352", "GetMaterialBuyBill");//物资采购单
            dict.Add("6000353", "GetMaterialBuyBillDetail");//物资采购单明细
            dict.Add("6000354", "SaveMaterialBuyInBill");//联合采购

            //6000400 仓库操作首页
            dict.Add("6000400", "GetStorageHomePage");//本期入库、本期出库

            //6000450 仓库-出退管理
            dict.Add("6000450", "GetMaterialBillReturnedList");//仓库-已退列表
            dict.Add("6000451", "GetMaterialBillReturnedDetail");//仓库-已退详细
            dict.Add("6000452", "GetCanBeReturnedMaterialBillList");//可退列表
            dict.Add("6000453", "SaveMaterialReturnedBill");//保存退单
            dict.Add("6000454", "CheckMaterialReturnedBill");//审核退单
            dict.Add("6000455", "DeleteMaterialReturnedBill");//删除退单

            //6000460 仓库-盘点管理
            dict.Add("6000460", "GetMaterialInventoryList");//盘点任务记录分页
            dict.Add("6000461", "GetMaterialInventoryDetailClasses");//仓库领用物资盘点记录明细
            dict.Add("6000462", "GetMaterialInventoryDetail");//仓库物资盘点记录明细
            dict.Add("6000463", "MaterialInventory");//进行盘点


            //仓库领用
            dict.Add("6000330", "GetStoreHouseSLBill");//仓库领用单分页
            dict.Add("6000331", "GetStoreHouseSLBillDetail");//仓库领用单详情
            dict.Add("6000332", "SaveStoreHouseSLBill");//保存仓库领用单
            dict.Add("6000333", "CheckStoreHouseSLBill");//审核仓库领用单
            dict.Add("6000334", "DeleteStoreHouseSLBill");//删除仓库领用单

            //物资申请
            dict.Add("6000340", "GetMaterialApplyBillList");//物资申请单列表
            dict.Add("6000341", "GetMaterialApplyBillDetail");//物资申请单明细
            dict.Add("6000342", "SaveMaterialApplyBill");//保存物资申请单
            dict.Add("6000343", "CheckUnCheckMaterialApplyBill");//审核/撤销物资申请单
            dict.Add("6000344", "DeleteMaterialApplyBill");//删除物资申请单

            //物资申请入库
            dict.Add("6000360", "GetMaterialApplyBuyInBill");//根据申请单创建入库单
            dict.Add("6000361", "SaveMaterialApplyBuyInBill");//保存物资的申请入库单

            //固定资产
            //固定资产详情
            dict.Add("6000500", "GetAssetsDetail");//固定资产详情
            dict.Add("6000501", "GetAssetsUseApplyList");//固定资产使用申请列表
            dict.Add("6000502", "AddEditAssetsUseApply");//添加编辑固定资产使用申请
            dict.Add("6000503", "GetAssetsList");//固定资产列表
            dict.Add("6000504", "ApprovalAssetsApply");//审批固定资产申请
            dict.Add("6000505", "GetAssetsUseApplyDetails");//固定资产使用申请详情
            dict.Add("6000506", "EditAssetsInfor");//编辑固定资产信息
            dict.Add("6000507", "GetAssetsInventoryPlanList");//固定资产盘点计划列表
            dict.Add("6000508", "GetAssetsInventoryPlanDetailList");//固定资产盘点计划详情列表
            dict.Add("6000509", "AssetsInventory");//盘点固定资产
            dict.Add("6000510", "DeleteAssetsUseApply");//删除固定资产申请
            dict.Add("6000511", "AssetsApplyFinishApply");//资产领用
            dict.Add("6000512", "AssetsReturnFinishReturn");//资产退库
            dict.Add("6000513", "GetAssetsReturnList");//资产退库管理
        }

        #region 仓库模块
        /// <summary>
        /// Only the Type member of the deserialized ParamValueP reaches the business layer. If
        /// DataJson is the JSON literal null, Model is null and reading Model.Type throws a
        /// NullReferenceException before packresponse.Data or Response are touched, so both keep
        /// their earlier values. The same holds for every handler here that reads a member of
        /// Model.
        /// </summary>
        public void GetBusinessFlagList(long UserID, string DataJson, int specialPermission)
        {
            ParamValueP Model = JsonConvert.DeserializeObject<ParamValueP>(DataJson);
            ParamValueBll ParamValueBLL = new ParamValueBll();
            List<ParamValueE> List = ParamValueBLL.GetBusinessFlagList(Model.Type);
            packresponse.Data = GetResponseData<ParamValueE>(List);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        public void GetStorageHouseList(long UserID, string DataJson, int specialPermission)
        {
            // The whole StoreHouseE is passed as the filter, so any of its fields the business
            // layer reads can narrow the warehouse list; the request and result share the same
            // type.
            StoreHouseE Model = JsonConvert.DeserializeObject<StoreHouseE>(DataJson);
            StoreHouseBll StoreHouseBLL = new StoreHouseBll();
            List<StoreHouseE> List = StoreHouseBLL.GetStoreHouseList(Model);
            packresponse.Data = GetResponseData<StoreHouseE>(List);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        public void GetMaterialClassList(long UserID, string DataJson, int specialPermission)
        {
            // The request is read as MaterialClass but the list comes back as MaterialClassE; only
            // ParentID and Code are forwarded, and any other field in the JSON is dropped.
            MaterialClass Model = JsonConvert.DeserializeObject<MaterialClass>(DataJson);
            MaterialClassBll MaterialClassBLL = new MaterialClassBll();
            List<MaterialClassE> List = MaterialClassBLL.GetMaterialClassList(Model.ParentID, Model.Code);
            packresponse.Data = GetResponseData<MaterialClassE>(List);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        public void GetMaterialListByClass(long UserID, string DataJson, int specialPermission)
        {
            // The full MaterialBalanceClassR goes to the business layer as the class filter, and
            // the materials come back as MaterialB, the same type GetStockMaterial later uses as
            // its request model.
            MaterialBalanceClassR Model = JsonConvert.DeserializeObject<MaterialBalanceClassR>(DataJson);
            MaterialBll MaterialBLL = new MaterialBll();
            List<MaterialB> List = MaterialBLL.GetMaterialListByClass(Model);
            packresponse.Data = GetResponseData<MaterialB>(List);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        public void GetMaterial(long UserID, string DataJson, int specialPermission)
        {
            // Even for a single-material lookup the business layer returns a List<MaterialP>, so
            // the client always receives a list wrapped by GetResponseData.
            MaterialCao Model = JsonConvert.DeserializeObject<MaterialCao>(DataJson);
            MaterialBll MaterialBLL = new MaterialBll();
            List<MaterialP> List = MaterialBLL.GetMaterial(Model);
            packresponse.Data = GetResponseData<MaterialP>(List);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        public void GetMaterialUsageList(long UserID, string DataJson, int specialPermission)
        {
            // No request model is built; DataJson is not read and the business call takes no
            // arguments, so every caller gets the same usage list.
            ParamValueBll ParamValueBLL = new ParamValueBll();
            List<ParamValueE> List = ParamValueBLL.GetMaterialUsageList();
            packresponse.Data = GetResponseData<ParamValueE>(List);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        public void GetMaterialCostCheckList(long UserID, string DataJson, int specialPermission)
        {
            // Like the usage list above, this reads nothing from DataJson and returns the full
            // cost-subject list from CostCheckBll.
            CostCheckBll CostCheckBLL = new CostCheckBll();
            List<CostCheckClass> List = CostCheckBLL.GetMaterialCostCheckList();
            packresponse.Data = GetResponseData<CostCheckClass>(List);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        public void GetMaterialQueryList(long UserID, string DataJson, int specialPermission)
        {
            // MaterialCondition is passed whole, and the result type MaterialQueryList is shared
            // with GetMaterialUserPage, so both endpoints return rows of the same shape.
            MaterialCondition Model = JsonConvert.DeserializeObject<MaterialCondition>(DataJson);
            MaterialBll MaterialBLL = new MaterialBll();
            List<MaterialQueryList> List = MaterialBLL.GetMaterialQueryList(Model);
            packresponse.Data = GetResponseData<MaterialQueryList>(List);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        public void GetMaterialUserPage(long UserID, string DataJson, int specialPermission)
        {
            // The request is read as StockCondition, the same condition type the stock and
            // home-page handlers use, while the rows returned match GetMaterialQueryList.
            StockCondition Model = JsonConvert.DeserializeObject<StockCondition>(DataJson);
            MaterialBll MaterialBLL = new MaterialBll();
            List<MaterialQueryList> List = MaterialBLL.GetMaterialUserPage(Model);
            packresponse.Data = GetResponseData<MaterialQueryList>(List);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        public void AddMaterialUser(long UserID, string DataJson, int specialPermission)
        {
            // Only MaterialIDs is taken from the StoreBillCondition. The business layer's return
            // value is stored in Data as it is, without GetResponseData, so the client sees
            // whatever AddMaterialUser returns.
            StoreBillCondition Model = JsonConvert.DeserializeObject<StoreBillCondition>(DataJson);
            MaterialBll MaterialBLL = new MaterialBll();
            packresponse.Data = MaterialBLL.AddMaterialUser(Model.MaterialIDs);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        public void GetMaterialBatch(long UserID, string DataJson, int specialPermission)
        {
            MaterialBatchEntity Model = JsonConvert.DeserializeObject<MaterialBatchEntity>(DataJson);
            // Batch rows come from the bill-detail business object rather than MaterialBll, with
            // the whole MaterialBatchEntity passed as the filter.
            StoreHouseBillDetailBll SHBDBLL = new StoreHouseBillDetailBll();
            List<MaterialBatch> list = SHBDBLL.GetMaterialBatch(Model);
            packresponse.Data = GetResponseData<MaterialBatch>(list);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// 得到菜单列表-权限版
        /// </summary>
        public void GetStorageMenu(long UserID, string DataJson, int specialPermission)
        {
            MenuPost Model = JsonConvert.DeserializeObject<MenuPost>(DataJson);
            MenuRightBll MenuBLL = new MenuRightBll();
            // This handler forwards the caller's UserID to the business layer together with the
            // MenuPost model, so the menu list it gets is produced with the requesting user in
            // hand.
            List<MenuE> list = MenuBLL.GetStorageMenu(UserID, Model);
            packresponse.Data = GetResponseData<MenuE>(list);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// 得到菜单权限人员列表
        /// </summary>
        public void GetMenuRightPerson(long UserID, string DataJson, int specialPermission)
        {
            // MenuE serves both as this request model and as the element type that GetStorageMenu
            // returns, so a menu entry received from that call can be posted back here as it is.
            MenuE Model = JsonConvert.DeserializeObject<MenuE>(DataJson);
            MenuRightBll MenuBLL = new MenuRightBll();
            List<UserESimple> list = MenuBLL.GetMenuRightPerson(Model);
            packresponse.Data = GetResponseData<UserESimple>(list);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        public void SaveMaterialInBill(long UserID, string DataJson, int specialPermission)
        {
            // The full save model and the caller's UserID go to SaveInBill, and its result is
            // stored in Data directly rather than through GetResponseData.
            StoreHouseBillE_Save Model = JsonConvert.DeserializeObject<StoreHouseBillE_Save>(DataJson);
            StoreHouseBillBll SBLL = new StoreHouseBillBll();
            packresponse.Data = SBLL.SaveInBill(Model, UserID);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        public void DeleteMaterialInBill(long UserID, string DataJson, int specialPermission)
        {
            StoreHouseBillE Model = JsonConvert.DeserializeObject<StoreHouseBillE>(DataJson);
            StoreHouseBillBll StoreHouseBillBLL = new StoreHouseBillBll();
            // Deletion is keyed only on Model.ID; other fields of the posted StoreHouseBillE are
            // ignored and UserID is not passed on.
            packresponse.Data = StoreHouseBillBLL.DeleteMaterialInBill(Model.ID);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        public void GetMaterialInBill(long UserID, string DataJson, int specialPermission)
        {
            StoreHouseBillE Model = JsonConvert.DeserializeObject<StoreHouseBillE>(DataJson);
            StoreHouseBillBll StoreHouseBillBLL = new StoreHouseBillBll();
            // The bill header is fetched by Model.ID and returned as a list, so a client reads the
            // first element for the single bill.
            List<StoreHouseInBill> List = StoreHouseBillBLL.GetMaterialInBill(Model.ID);
            packresponse.Data = GetResponseData<StoreHouseInBill>(List);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        public void GetMaterialInDetailBill(long UserID, string DataJson, int specialPermission)
        {
            StoreHouseBillE Model = JsonConvert.DeserializeObject<StoreHouseBillE>(DataJson);
            StoreHouseBillDetailBll StoreHouseBillDetailBLL = new StoreHouseBillDetailBll();
            // The same Model.ID that identifies the header here selects the detail lines, but
            // through StoreHouseBillDetailBll instead of StoreHouseBillBll.
            List<StoreHouseInBillDetail> List = StoreHouseBillDetailBLL.GetMaterialInDetailBill(Model.ID);
            packresponse.Data = GetResponseData<StoreHouseInBillDetail>(List);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        public void GetMaterialInBillList(long UserID, string DataJson, int specialPermission)
        {
            // Total starts at 0 and is filled by the out parameter. TotalRecordCount is written
            // after GetResponseData because that call replaces packresponse.Data; a count set
            // before it would be lost on the new object.
            int Total = 0;
            StoreBillCondition Model = JsonConvert.DeserializeObject<StoreBillCondition>(DataJson);
            StoreHouseBillDetailBll StoreHouseBillDetailBLL = new StoreHouseBillDetailBll();
            List<StoreHouseInBillList> List = StoreHouseBillDetailBLL.GetMaterialInBillList(Model, out Total);
            packresponse.Data = GetResponseData<StoreHouseInBillList>(List);
            packresponse.Data.TotalRecordCount = Total;
            Response = JsonConvert.SerializeObject(packresponse);
        }
        public void CheckMaterialInBill(long UserID, string DataJson, int specialPermission)
        {
            StoreHouseBillCheck Model = JsonConvert.DeserializeObject<StoreHouseBillCheck>(DataJson);
            StoreHouseBillBll StoreHouseBillBLL = new StoreHouseBillBll();
            // IDs is a comma-separated string; the number of pieces after the split picks the
            // overload. If IDs is null, Split throws a NullReferenceException.
            string[] strArray = Model.IDs.Split(new char[] { ',' });
            // With two or more pieces, the raw string goes to the batch method, for example
            // "12,15" gives 2 pieces. With one piece, CNullToInt64 converts it to a number and
            // CheckMaterialInBillCheck is called, for example "12" gives 12. A trailing comma such
            // as "12," still gives 2 pieces and takes the batch path.
            if (strArray.Length > 1) { packresponse.Data = StoreHouseBillBLL.CheckMaterialInBill(Model.IDs, Model.CheckType, UserID); }
            else { packresponse.Data = StoreHouseBillBLL.CheckMaterialInBillCheck(PublicFuction.CNullToInt64(Model.IDs), Model.CheckType, UserID); }
            Response = JsonConvert.SerializeObject(packresponse);
        }
        public void SaveMaterialOutBill(long UserID, string DataJson, int specialPermission)
        {
            // Mirrors SaveMaterialInBill but calls SaveOutBill, again with the caller's UserID and
            // an unwrapped result.
            StoreHouseBillE_Save Model = JsonConvert.DeserializeObject<StoreHouseBillE_Save>(DataJson);
            StoreHouseBillBll StoreHouseBillBLL = new StoreHouseBillBll();
            packresponse.Data = StoreHouseBillBLL.SaveOutBill(Model, UserID);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        public void DeleteMaterialOutBill(long UserID, string DataJson, int specialPermission)
        {
            StoreHouseBillE Model = JsonConvert.DeserializeObject<StoreHouseBillE>(DataJson);
            StoreHouseBillBll StoreHouseBillBLL = new StoreHouseBillBll();
            // Like the in-bill delete, only Model.ID is used and UserID is not passed.
            packresponse.Data = StoreHouseBillBLL.DeleteMaterialOutBill(Model.ID);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        public void GetMaterialOutBill(long UserID, string DataJson, int specialPermission)
        {
            StoreHouseBillE Model = JsonConvert.DeserializeObject<StoreHouseBillE>(DataJson);
            StoreHouseBillBll StoreHouseBillBLL = new StoreHouseBillBll();
            // Returns the out-bill header for Model.ID as a list, matching the shape of
            // GetMaterialInBill.
            List<StoreHouseOutBill> List = StoreHouseBillBLL.GetMaterialOutBill(Model.ID);
            packresponse.Data = GetResponseData<StoreHouseOutBill>(List);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        public void GetMaterialOutDetailBill(long UserID, string DataJson, int specialPermission)
        {
            StoreHouseBillE Model = JsonConvert.DeserializeObject<StoreHouseBillE>(DataJson);
            StoreHouseBillDetailBll StoreHouseBillDetailBLL = new StoreHouseBillDetailBll();
            // Out-bill detail lines come from the detail business object keyed by the same ID as
            // the header.
            List<StoreHouseOutBillDetail> List = StoreHouseBillDetailBLL.GetMaterialOutDetailBill(Model.ID);
            packresponse.Data = GetResponseData<StoreHouseOutBillDetail>(List);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        public void GetMaterialOutBillList(long UserID, string DataJson, int specialPermission)
        {
            // Same paging pattern as GetMaterialInBillList: the count comes back through Total and
            // is set on Data only after GetResponseData has replaced it.
            int Total = 0;
            StoreBillCondition Model = JsonConvert.DeserializeObject<StoreBillCondition>(DataJson);
            StoreHouseBillDetailBll StoreHouseBillDetailBLL = new StoreHouseBillDetailBll();
            List<StoreHouseOutBillList> List = StoreHouseBillDetailBLL.GetMaterialOutBillList(Model, out Total);
            packresponse.Data = GetResponseData<StoreHouseOutBillList>(List);
            packresponse.Data.TotalRecordCount = Total;
            Response = JsonConvert.SerializeObject(packresponse);
        }
        public void CheckMaterialOutBill(long UserID, string DataJson, int specialPermission)
        {
            StoreHouseBillCheck Model = JsonConvert.DeserializeObject<StoreHouseBillCheck>(DataJson);
            StoreHouseBillBll StoreHouseBillBLL = new StoreHouseBillBll();
            // Same split rule as CheckMaterialInBill, but here both branches call overloads of
            // CheckMaterialOutBill, one taking the raw ID string and one taking a single Int64.
            string[] strArray = Model.IDs.Split(new char[] { ',' });
            if (strArray.Length > 1) { packresponse.Data = StoreHouseBillBLL.CheckMaterialOutBill(Model.IDs, Model.CheckType, UserID); }
            else { packresponse.Data = StoreHouseBillBLL.CheckMaterialOutBill(PublicFuction.CNullToInt64(Model.IDs), Model.CheckType, UserID); }
            Response = JsonConvert.SerializeObject(packresponse);
        }
        public void GetMaterialInDetailBillPage(long UserID, string DataJson, int specialPermission)
        {
            // This paged detail query requests no total count, so unlike the bill-list handlers
            // TotalRecordCount is left as GetResponseData sets it.
            MaterialBillCondition Model = JsonConvert.DeserializeObject<MaterialBillCondition>(DataJson);
            StoreHouseBillDetailBll StoreHouseBillDetailBLL = new StoreHouseBillDetailBll();
            List<StoreHouseInBillDetail> List = StoreHouseBillDetailBLL.GetMaterialInDetailBillPage(Model);
            packresponse.Data = GetResponseData<StoreHouseInBillDetail>(List);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        public void GetMaterialOutDetailBillPage(long UserID, string DataJson, int specialPermission)
        {
            // Same as GetMaterialInDetailBillPage, but for out-bill lines, using the same
            // MaterialBillCondition model.
            MaterialBillCondition Model = JsonConvert.DeserializeObject<MaterialBillCondition>(DataJson);
            StoreHouseBillDetailBll StoreHouseBillDetailBLL = new StoreHouseBillDetailBll();
            List<StoreHouseOutBillDetail> List = StoreHouseBillDetailBLL.GetMaterialOutDetailBillPage(Model);
            packresponse.Data = GetResponseData<StoreHouseOutBillDetail>(List);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        public void GetStockPage(long UserID, string DataJson, int specialPermission)
        {
            // StockCondition is passed whole here, while GetStorageHomePage uses only its
            // StoreHouseID, so the two share one request shape but read different parts of it.
            StockCondition Model = JsonConvert.DeserializeObject<StockCondition>(DataJson);
            MaterialBalanceBll MaterialBalanceBLL = new MaterialBalanceBll();
            List<StockPageList> List = MaterialBalanceBLL.GetStockPage(Model);
            packresponse.Data = GetResponseData<StockPageList>(List);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        public void GetStockMaterial(long UserID, string DataJson, int specialPermission)
        {
            MaterialB Model = JsonConvert.DeserializeObject<MaterialB>(DataJson);
            MaterialBalanceBll MaterialBalanceBLL = new MaterialBalanceBll();
            // Only the ID of the posted MaterialB is forwarded; the business layer returns the
            // stock rows for that one material.
            List<StockMaterial> List = MaterialBalanceBLL.GetStockMaterial(Model.ID);
            packresponse.Data = GetResponseData<StockMaterial>(List);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        public void GetStockByMaterial(long UserID, string DataJson, int specialPermission)
        {
            MaterialB Model = JsonConvert.DeserializeObject<MaterialB>(DataJson);
            MaterialBalanceBll MaterialBalanceBLL = new MaterialBalanceBll();
            // Uses the same MaterialB.ID input as GetStockMaterial but a different business method
            // and result type.
            List<StockByMaterial> List = MaterialBalanceBLL.GetStockByMaterial(Model.ID);
            packresponse.Data = GetResponseData<StockByMaterial>(List);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        public void GetStockInInfo(long UserID, string DataJson, int specialPermission)
        {
            StockCondition Model = JsonConvert.DeserializeObject<StockCondition>(DataJson);
            MaterialBalanceBll MaterialBalanceBLL = new MaterialBalanceBll();
            List<StockInInfoPage> List = MaterialBalanceBLL.GetStockInInfo(Model);
            packresponse.Data = GetResponseData<StockInInfoPage>(List);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        public void GetStockPurveyCompany(long UserID, string DataJson, int specialPermission)
        {

            // Supplier rows for the stock view come from PurveyCompanyBll rather than
            // MaterialBalanceBll, with the whole StockCondition as the filter.
            StockCondition Model = JsonConvert.DeserializeObject<StockCondition>(DataJson);
            PurveyCompanyBll PurveyCompanyBLL = new PurveyCompanyBll();
            List<MaterialPurveyCompanyPage> List = PurveyCompanyBLL.GetStockPurveyCompany(Model);
            packresponse.Data = GetResponseData<MaterialPurveyCompanyPage>(List);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        public void GetStorageHomePage(long UserID, string DataJson, int specialPermission)
        {
            StockCondition Model = JsonConvert.DeserializeObject<StockCondition>(DataJson);
            MaterialBalanceBll MaterialBalanceBLL = new MaterialBalanceBll();
            // Only StoreHouseID is read from the condition, so the home-page figures depend on the
            // warehouse alone.
            List<StorageHomePage> List = MaterialBalanceBLL.GetStorageHomePage(Model.StoreHouseID);
            packresponse.Data = GetResponseData<StorageHomePage>(List);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        public void GetStoreHouseSLBill(long UserID, string DataJson, int specialPermission)
        {
            // Requisition bills are paged with both the caller's UserID and the posted model. The
            // total arrives through the out parameter and is set after GetResponseData, as in the
            // bill-list handlers.
            int Total = 0;
            StoreHouseSLBill Model = JsonConvert.DeserializeObject<StoreHouseSLBill>(DataJson);
            StoreHouseBillBll StoreHouseBillBLL = new StoreHouseBillBll();
            List<StoreHouseSLBill> List = StoreHouseBillBLL.GetStoreHouseSLBill(Model, UserID, out Total);
            packresponse.Data = GetResponseData<StoreHouseSLBill>(List);
            packresponse.Data.TotalRecordCount = Total;
            Response = JsonConvert.SerializeObject(packresponse);
        }
        public void GetStoreHouseSLBillDetail(long UserID, string DataJson, int specialPermission)
        {
            StoreHouseSLBill Model = JsonConvert.DeserializeObject<StoreHouseSLBill>(DataJson);
            StoreHouseBillBll SHBLL = new StoreHouseBillBll();
            // Detail lines are selected by the ID of the posted StoreHouseSLBill, the same type
            // the paged list returns, so a row from that list can be posted back here directly.
            List<StoreHouseSLBillDetail> List = SHBLL.GetStoreHouseSLBillDetail(Model.ID);
            packresponse.Data = GetResponseData<StoreHouseSLBillDetail>(List);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion
   }
}
