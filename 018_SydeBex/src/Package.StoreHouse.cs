/*
 * Maps JSON requests from the material ledger, stock, store-house bill, purchase, return,
 * inventory and asset screens onto calls against bll classes, and returns each result as a JSON
 * string. All handlers share the packresponse object and the Response string held by the partial
 * Package class. Each call therefore overwrites the Data left by the call before it, and must
 * assign Data before serializing. List results pass through GetResponseData, while save, delete,
 * check and inventory results go into Data directly. Handlers forward the caller's UserID to the
 * bll where results or writes depend on who is asking; the rest use only fields read from the
 * posted JSON.
 */
using System;
using System.Collections.Generic;
using System.Web;
using SydeBex;
using COSystemLib.Base;
using SydeBex.BLL;
using SydeBex.Entity;
using Newtonsoft.Json;
using COSystemLib.News.UserClass;
using Newtonsoft.Json.Linq;
using Obtelix.Project.Entity;
using COSystemLib.Data;
using SydeBex.BLL.StorageBll;
using SydeBex.Entity.StorageEntity;
using UserESimple = SydeBex.Entity.System.UserESimple;
using Sh_MaterialCheckScheme = WyglClass.StoreHouse.Model.Sh_MaterialCheckScheme;
using MaterialInventoryPlanDetailEntity = WyglClass.StoreHouse.Model.MaterialInventoryPlanDetailEntity;

namespace SydeBex
{
    public partial class Package
    {
        #region 物料管理-台账管理

        #region 物料分类(get)
        /// <summary>
        /// 物料分类(get)
        /// </summary>
        public void GetMaterialClassList(long UserID, string DataJson, int specialPermission)
        {
            // Every handler here follows the same shape: deserialize DataJson into a request type,
            // call one bll method, put the result in packresponse.Data, and serialize packresponse
            // into Response. Invalid JSON makes JsonConvert throw before the bll is reached.
            MaterialClass postE = JsonConvert.DeserializeObject<MaterialClass>(DataJson);
            // A new bll instance is created for each request, and the handler keeps no bll between
            // calls.
            MaterialClassBll bll = new MaterialClassBll();
            // Filters by ParentID and Code. Other fields of the posted MaterialClass are ignored.
            List<MaterialClassE> list = bll.GetMaterialClassList(postE.ParentID, postE.Code);
            // GetResponseData wraps the typed list before it is placed in Data. Every list handler
            // below uses this same call, changing only the element type.
            packresponse.Data = GetResponseData<MaterialClassE>(list);
            // The whole packresponse is serialized, so the output carries its other fields as well
            // as the list.
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 物料点击物料分类gettree(物料)
        /// <summary>
        /// 物料点击物料分类gettree(物料)
        /// </summary>
        public void GetMaterialListByClass(long UserID, string DataJson, int specialPermission)
        {
            // The whole MaterialBalanceClassR is passed on, so the bll, not this handler, decides
            // which of its fields filter the tree.
            MaterialBalanceClassR postE = JsonConvert.DeserializeObject<MaterialBalanceClassR>(DataJson);
            MaterialBll bll = new MaterialBll();
            // Returns MaterialB rows. MaterialB is also the input type of GetStockMaterial and
            // GetStockByMaterial, so a row from this tree has the shape those calls accept.
            List<MaterialB> list = bll.GetMaterialListByClass(postE);
            packresponse.Data = GetResponseData<MaterialB>(list);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 物料新增时查询材料
        /// <summary>
        /// 物料新增时查询材料
        /// </summary>
        public void GetMaterial(long UserID, string DataJson, int specialPermission)
        {
            // Used when adding a material. The posted MaterialCao is forwarded unchanged, and the
            // matching MaterialP rows come back as the list.
            MaterialCao postE = JsonConvert.DeserializeObject<MaterialCao>(DataJson);
            MaterialBll bll = new MaterialBll();
            List<MaterialP> list = bll.GetMaterial(postE);
            packresponse.Data = GetResponseData<MaterialP>(list);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 添加物料 用途 (get)
        /// <summary>
        /// 添加物料 用途 (get)
        /// </summary>
        public void GetMaterialUsageList(long UserID, string DataJson, int specialPermission)
        {
            // DataJson is not read here. The usage list takes no parameters.
            ParamValueBll bll = new ParamValueBll();
            List<ParamValueE> list = bll.GetMaterialUsageList();
            packresponse.Data = GetResponseData<ParamValueE>(list);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 新增物料会计科目 (get)
        /// <summary>
        /// 新增物料会计科目 (get)
        /// </summary>
        public void GetMaterialCostCheckList(long UserID, string DataJson, int specialPermission)
        {
            // DataJson is not read. The accounting subject list is fixed for every caller.
            CostCheckBll bll = new CostCheckBll();
            List<CostCheckClass> list = bll.GetMaterialCostCheckList();
            packresponse.Data = GetResponseData<CostCheckClass>(list);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 查询物料列表(get)
        /// <summary>
        /// 查询物料列表(get)
        /// </summary>
        public void GetMaterialQueryList(long UserID, string DataJson, int specialPermission)
        {
            // MaterialCondition carries the query filters. A field left out of the JSON keeps the
            // value the type gives it on construction, and that value is still sent to the bll.
            MaterialCondition postE = JsonConvert.DeserializeObject<MaterialCondition>(DataJson);
            MaterialBll bll = new MaterialBll();
            // No out count is requested and no TotalRecordCount is assigned, unlike the in/out
            // bill lists.
            List<MaterialQueryList> list = bll.GetMaterialQueryList(postE);
            packresponse.Data = GetResponseData<MaterialQueryList>(list);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 选择物料弹窗(get)
        /// <summary>
        /// 选择物料弹窗(get)
        /// </summary>
        public void GetMaterialUserPage(long UserID, string DataJson, int specialPermission)
        {
            // The material picker posts a StockCondition, the same type the stock pages use,
            // rather than a MaterialCondition.
            StockCondition postE = JsonConvert.DeserializeObject<StockCondition>(DataJson);
            MaterialBll bll = new MaterialBll();
            // Returns MaterialQueryList rows, the same element type as GetMaterialQueryList, so
            // the picker and the material list share one row shape.
            List<MaterialQueryList> list = bll.GetMaterialUserPage(postE);
            packresponse.Data = GetResponseData<MaterialQueryList>(list);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 选择物料弹窗确认按钮(Add)
        /// <summary>
        /// 选择物料弹窗确认按钮(Add)
        /// </summary>
        public void AddMaterialUser(long UserID, string DataJson, int specialPermission)
        {
            // The picker's confirm step reuses StoreBillCondition, the condition type of the
            // in/out bill lists.
            StoreBillCondition postE = JsonConvert.DeserializeObject<StoreBillCondition>(DataJson);
            MaterialBll bll = new MaterialBll();
            // Only MaterialIDs from the posted condition reaches the bll. Any other fields in the
            // JSON are ignored here.
            packresponse.Data = bll.AddMaterialUser(postE.MaterialIDs);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 根据物料查批次(get)
        /// <summary>
        /// 根据物料查批次(get)
        /// </summary>
        public void GetMaterialBatch(long UserID, string DataJson, int specialPermission)
        {
            // The whole posted MaterialBatchEntity goes to StoreHouseBillDetailBll, so batch
            // lookup is served by the bill-detail bll rather than by MaterialBll.
            MaterialBatchEntity postE = JsonConvert.DeserializeObject<MaterialBatchEntity>(DataJson);
            StoreHouseBillDetailBll bll = new StoreHouseBillDetailBll();
            List<MaterialBatch> list = bll.GetMaterialBatch(postE);
            packresponse.Data = GetResponseData<MaterialBatch>(list);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion
        #endregion

        #region 库房权限
        #region 菜单
        #region 获取某种菜单 物料菜单权限
        /// <summary>
        /// 获取某种菜单 物料菜单权限 
        /// </summary>
        public void GetStorageMenu(long UserID, string DataJson, int specialPermission)
        {
            // The posted MenuPost chooses which menu set to load. The bll reads its fields.
            MenuPost postE = JsonConvert.DeserializeObject<MenuPost>(DataJson);
            MenuRightBll bll = new MenuRightBll();
            // The menu lookup uses the caller's UserID, so different users can receive different
            // menus for the same posted MenuPost.
            List<MenuE> list = bll.GetStorageMenu(UserID, postE);
            packresponse.Data = GetResponseData<MenuE>(list);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion
        #endregion

        #region 菜单人员
        /// <summary>
        /// 动态权限库房菜单人员
        /// </summary>
        public void GetMenuRightPerson(long UserID, string DataJson, int specialPermission)
        {
            // A MenuE is posted here. MenuE is the row type GetStorageMenu returns, so a menu row
            // from that call has the shape this one accepts.
            MenuE postE = JsonConvert.DeserializeObject<MenuE>(DataJson);
            MenuRightBll bll = new MenuRightBll();
            // Unlike GetStorageMenu, the caller's UserID is not passed to this lookup.
            List<UserESimple> list = bll.GetMenuRightPerson(postE);
            // The element type is the UserESimple from SydeBex.Entity.System, chosen by the using
            // alias above.
            packresponse.Data = GetResponseData<UserESimple>(list);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #endregion

        #region 物料出入库

        #region 新增物料入库单
        /// <summary>
        /// 物料新增入库确认按钮
        /// </summary>
        public void SaveMaterialInBill(long UserID, string DataJson, int specialPermission)
        {
            // StoreHouseBillE_Save is the save shape shared by stock-in, stock-out and
            // purchase-plan stock-in. This handler sends it to SaveInBill.
            StoreHouseBillE_Save postE = JsonConvert.DeserializeObject<StoreHouseBillE_Save>(DataJson);
            StoreHouseBillBll bll = new StoreHouseBillBll();
            // SaveInBill receives the caller's UserID along with the posted bill. Its return value
            // goes straight into Data with no list wrapping.
            packresponse.Data = bll.SaveInBill(postE, UserID);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 物料删除入库单
        /// <summary>
        /// 物料删除入库
        /// </summary>
        public void DeleteMaterialInBill(long UserID, string DataJson, int specialPermission)
        {
            // Delete posts the same StoreHouseBillE type that GetMaterialInBill reads.
            StoreHouseBillE postE = JsonConvert.DeserializeObject<StoreHouseBillE>(DataJson);
            StoreHouseBillBll bll = new StoreHouseBillBll();
            // Only ID from the posted bill is used. A missing ID deserializes to the type's
            // default value, which is still passed on.
            packresponse.Data = bll.DeleteMaterialInBill(postE.ID);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 物料入库单
        /// <summary>
        /// 物料入库单
        /// </summary>
        public void GetMaterialInBill(long UserID, string DataJson, int specialPermission)
        {
            // The header comes from StoreHouseBillBll, while the lines come from
            // StoreHouseBillDetailBll in GetMaterialInDetailBill. Showing a full stock-in bill
            // takes both calls with the same ID.
            StoreHouseBillE postE = JsonConvert.DeserializeObject<StoreHouseBillE>(DataJson);
            StoreHouseBillBll bll = new StoreHouseBillBll();
            // Only postE.ID is read. The other StoreHouseBillE fields are ignored.
            List<StoreHouseInBill> list = bll.GetMaterialInBill(postE.ID);
            packresponse.Data = GetResponseData<StoreHouseInBill>(list);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 物料入库详情
        /// <summary>
        /// 物料入库详情
        /// </summary>
        public void GetMaterialInDetailBill(long UserID, string DataJson, int specialPermission)
        {
            StoreHouseBillE postE = JsonConvert.DeserializeObject<StoreHouseBillE>(DataJson);
            StoreHouseBillDetailBll bll = new StoreHouseBillDetailBll();
            // Uses the same ID as GetMaterialInBill, but the detail bll returns the line items
            // rather than the header.
            List<StoreHouseInBillDetail> list = bll.GetMaterialInDetailBill(postE.ID);
            packresponse.Data = GetResponseData<StoreHouseInBillDetail>(list);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 物料入库列表
        /// <summary>
        /// 物料入库列表
        /// </summary>
        public void GetMaterialInBillList(long UserID, string DataJson, int specialPermission)
        {
            // C# does not require an out argument to be initialized first, so the bll call, not
            // this zero, decides the final value.
            int TotalRecordCount = 0;

            // StoreBillCondition carries the filters for the stock-in list.
            StoreBillCondition postE = JsonConvert.DeserializeObject<StoreBillCondition>(DataJson);
            StoreHouseBillDetailBll bll = new StoreHouseBillDetailBll();
            // The total arrives through the out parameter, separately from the rows. It can
            // therefore differ from list.Count, for example a count of 120 beside 20 returned
            // rows.
            List<StoreHouseInBillList> list = bll.GetMaterialInBillList(postE, out TotalRecordCount);
            packresponse.Data = GetResponseData<StoreHouseInBillList>(list);
            // TotalRecordCount is filled by the bll's out parameter and copied after
            // GetResponseData. GetResponseData builds a new Data object, so setting the count
            // before it would lose the value.
            packresponse.Data.TotalRecordCount = TotalRecordCount;
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 物料入库审核(CheckType)
        /// <summary>
        /// 物料入库审核(CheckType)
        /// </summary>
        public void CheckMaterialInBill(long UserID, string DataJson, int specialPermission)
        {
            // StoreHouseBillCheck carries the IDs as one comma-separated string plus CheckType.
            // Both branches below pass CheckType and UserID unchanged.
            StoreHouseBillCheck postE = JsonConvert.DeserializeObject<StoreHouseBillCheck>(DataJson);
            StoreHouseBillBll bll = new StoreHouseBillBll();

            // IDs is a comma-separated string of bill IDs. Split always returns at least one
            // element, so a single ID with no comma takes the else branch. A null IDs throws
            // before either call is made.
            string[] ids = postE.IDs.Split(',');
            // With more than one ID, the raw string is handed to the batch check method unchanged.
            // The bll splits it again itself, so the handler's split array is used only for
            // counting.
            if (ids.Length > 1)
            {
                // Reached for input such as "5,8", which splits into two elements. An empty string
                // splits into one empty element, so it goes to the single-ID call instead.
                packresponse.Data = bll.CheckMaterialInBill(postE.IDs, postE.CheckType, UserID);
            }
            else
            {
                // A single ID is converted to long with CNullToInt64 and goes to
                // CheckMaterialInBillCheck, which is a different method from the batch path. The
                // two paths may apply different rules, so a change to one does not reach the
                // other.
                packresponse.Data = bll.CheckMaterialInBillCheck(PublicFuction.CNullToInt64(postE.IDs), postE.CheckType, UserID);
            }

            // Both branches leave their result in Data, so this one serialization covers either
            // path.
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 物料新增出库确认按钮
        /// <summary>
        /// 物料新增出库确认按钮
        /// </summary>
        public void SaveMaterialOutBill(long UserID, string DataJson, int specialPermission)
        {
            StoreHouseBillE_Save postE = JsonConvert.DeserializeObject<StoreHouseBillE_Save>(DataJson);
            StoreHouseBillBll bll = new StoreHouseBillBll();
            // Mirrors SaveMaterialInBill but calls SaveOutBill. The same StoreHouseBillE_Save
            // shape is posted for both directions.
            packresponse.Data = bll.SaveOutBill(postE, UserID);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 物料删除出库单
        /// <summary>
        /// 物料删除出库单
        /// </summary>
        public void DeleteMaterialOutBill(long UserID, string DataJson, int specialPermission)
        {
            StoreHouseBillE postE = JsonConvert.DeserializeObject<StoreHouseBillE>(DataJson);
            StoreHouseBillBll bll = new StoreHouseBillBll();
            // As with the stock-in delete, only the posted ID reaches the bll.
            packresponse.Data = bll.DeleteMaterialOutBill(postE.ID);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 物料出库单
        /// <summary>
        /// 物料出库单
        /// </summary>
        public void GetMaterialOutBill(long UserID, string DataJson, int specialPermission)
        {
            // As with stock-in, the out-bill header and its lines (GetMaterialOutDetailBill) come
            // from two different bll classes keyed by the same ID.
            StoreHouseBillE postE = JsonConvert.DeserializeObject<StoreHouseBillE>(DataJson);
            StoreHouseBillBll bll = new StoreHouseBillBll();
            List<StoreHouseOutBill> list = bll.GetMaterialOutBill(postE.ID);
            packresponse.Data = GetResponseData<StoreHouseOutBill>(list);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 物料出库详情
        /// <summary>
        /// 物料出库详情
        /// </summary>
        public void GetMaterialOutDetailBill(long UserID, string DataJson, int specialPermission)
        {
            StoreHouseBillE postE = JsonConvert.DeserializeObject<StoreHouseBillE>(DataJson);
            StoreHouseBillDetailBll bll = new StoreHouseBillDetailBll();
            // Line items are read through StoreHouseBillDetailBll, the same class that serves the
            // out-bill list and the out detail-page query.
            List<StoreHouseOutBillDetail> list = bll.GetMaterialOutDetailBill(postE.ID);
            packresponse.Data = GetResponseData<StoreHouseOutBillDetail>(list);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 物料出库列表
        /// <summary>
        /// 物料出库列表
        /// </summary>
        public void GetMaterialOutBillList(long UserID, string DataJson, int specialPermission)
        {
            int TotalRecordCount = 0;

            StoreBillCondition postE = JsonConvert.DeserializeObject<StoreBillCondition>(DataJson);
            StoreHouseBillDetailBll bll = new StoreHouseBillDetailBll();
            List<StoreHouseOutBillList> list = bll.GetMaterialOutBillList(postE, out TotalRecordCount);
            packresponse.Data = GetResponseData<StoreHouseOutBillList>(list);
            // Same ordering as the stock-in list: the total must be set after Data is replaced by
            // GetResponseData.
            packresponse.Data.TotalRecordCount = TotalRecordCount;
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 物料出库审核(CheckType)
        /// <summary>
        /// 物料出库审核(CheckType)
        /// </summary>
        public void CheckMaterialOutBill(long UserID, string DataJson, int specialPermission)
        {
            StoreHouseBillCheck postE = JsonConvert.DeserializeObject<StoreHouseBillCheck>(DataJson);
            StoreHouseBillBll bll = new StoreHouseBillBll();

            // Same rule as the stock-in check: more than one comma-separated ID selects the string
            // overload, one ID selects the long overload. A trailing comma such as "5," gives two
            // elements, so it is routed to the batch path.
            string[] ids = postE.IDs.Split(',');
            if (ids.Length > 1)
            {
                // Reached for input such as "3,4,9". The string overload receives the text as
                // posted, commas included.
                packresponse.Data = bll.CheckMaterialOutBill(postE.IDs, postE.CheckType, UserID);
            }
            else
            {
                // Unlike the stock-in check, both branches call CheckMaterialOutBill, and overload
                // resolution picks the long version here. Changing the argument type would
                // silently switch which overload runs.
                packresponse.Data = bll.CheckMaterialOutBill(PublicFuction.CNullToInt64(postE.IDs), postE.CheckType, UserID);
            }

            Response = JsonConvert.SerializeObject(packresponse);
        }


        #endregion

        #region 物料出入库查询

        #region 物料入库查询
        /// <summary>
        /// 物料入库查询
        /// </summary>
        public void GetMaterialInDetailBillPage(long UserID, string DataJson, int specialPermission)
        {
            // The same MaterialBillCondition type is posted to both the stock-in and stock-out
            // detail-page queries.
            MaterialBillCondition postE = JsonConvert.DeserializeObject<MaterialBillCondition>(DataJson);
            StoreHouseBillDetailBll bll = new StoreHouseBillDetailBll();
            // The detail page query has no out count, so unlike the bill lists no TotalRecordCount
            // is set on the response.
            List<StoreHouseInBillDetail> list = bll.GetMaterialInDetailBillPage(postE);
            // The element type is StoreHouseInBillDetail, the same as in GetMaterialInDetailBill,
            // so the search page and the single-bill detail share a row shape.
            packresponse.Data = GetResponseData<StoreHouseInBillDetail>(list);

            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 物料出库查询
        /// <summary>
        /// 物料出库查询
        /// </summary>
        public void GetMaterialOutDetailBillPage(long UserID, string DataJson, int specialPermission)
        {
            MaterialBillCondition postE = JsonConvert.DeserializeObject<MaterialBillCondition>(DataJson);
            StoreHouseBillDetailBll bll = new StoreHouseBillDetailBll();
            // No total count is returned here, matching the stock-in detail page query.
            List<StoreHouseOutBillDetail> list = bll.GetMaterialOutDetailBillPage(postE);
            // StoreHouseOutBillDetail is also the element type of GetMaterialOutDetailBill, so the
            // out search page and the out bill detail share a row shape.
            packresponse.Data = GetResponseData<StoreHouseOutBillDetail>(list);

            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #endregion

        #endregion

        #region 库存查询

        #region 库存查询列表
        /// <summary>
        /// 库存查询列表
        /// </summary>
        public void GetStockPage(long UserID, string DataJson, int specialPermission)
        {
            // StockCondition is shared by the stock list, the in/out info list, the supplier
            // lookup, the home page and the material picker. All of them pass it whole except the
            // home page.
            StockCondition postE = JsonConvert.DeserializeObject<StockCondition>(DataJson);
            MaterialBalanceBll bll = new MaterialBalanceBll();
            List<StockPageList> list = bll.GetStockPage(postE);
            packresponse.Data = GetResponseData<StockPageList>(list);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 点击物料名称,调用物料接口,头部返回物料详情
        /// <summary>
        /// 点击物料名称
        /// </summary>
        public void GetStockMaterial(long UserID, string DataJson, int specialPermission)
        {
            MaterialB postE = JsonConvert.DeserializeObject<MaterialB>(DataJson);
            MaterialBalanceBll bll = new MaterialBalanceBll();
            // Only the material ID from the posted MaterialB is used.
            List<StockMaterial> list = bll.GetStockMaterial(postE.ID);
            // The material detail comes back as a list, so the header data sits in the list's
            // items rather than in a single object.
            packresponse.Data = GetResponseData<StockMaterial>(list);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 根据物料查询当前机构下的库存
        /// <summary>
        /// 根据物料查询当前机构下的库存
        /// </summary>
        public void GetStockByMaterial(long UserID, string DataJson, int specialPermission)
        {
            MaterialB postE = JsonConvert.DeserializeObject<MaterialB>(DataJson);
            MaterialBalanceBll bll = new MaterialBalanceBll();
            // Only the material ID is sent. The bll decides the organization scope.
            List<StockByMaterial> list = bll.GetStockByMaterial(postE.ID);
            packresponse.Data = GetResponseData<StockByMaterial>(list);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 库存详情出入库信息查询列表
        /// <summary>
        /// 库存详情出入库信息查询列表
        /// </summary>
        public void GetStockInInfo(long UserID, string DataJson, int specialPermission)
        {
            // Posts the same StockCondition as GetStockPage. The bll method chosen, not the
            // condition type, decides that in/out movement rows come back.
            StockCondition postE = JsonConvert.DeserializeObject<StockCondition>(DataJson);

            MaterialBalanceBll bll = new MaterialBalanceBll();
            List<StockInInfoPage> list = bll.GetStockInInfo(postE);
            packresponse.Data = GetResponseData<StockInInfoPage>(list);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 供应商编号查看
        /// <summary>
        /// 供应商查看
        /// </summary>
        public void GetStockPurveyCompany(long UserID, string DataJson, int specialPermission)
        {
            // The supplier lookup goes to PurveyCompanyBll rather than MaterialBalanceBll, even
            // though it posts the same StockCondition as the stock pages.
            StockCondition postE = JsonConvert.DeserializeObject<StockCondition>(DataJson);
            PurveyCompanyBll bll = new PurveyCompanyBll();
            List<MaterialPurveyCompanyPage> list = bll.GetStockPurveyCompany(postE);
            packresponse.Data = GetResponseData<MaterialPurveyCompanyPage>(list);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #endregion

        #region 物料出入库调整
        #region 物料首页
        /// <summary>
        /// 物料首页
        /// </summary>
        public void GetStorageHomePage(long UserID, string DataJson, int specialPermission)
        {
            StockCondition postE = JsonConvert.DeserializeObject<StockCondition>(DataJson);
            MaterialBalanceBll bll = new MaterialBalanceBll();
            // Only StoreHouseID is taken from the posted condition. Other StockCondition fields
            // have no effect on the home page data.
            List<StorageHomePage> list = bll.GetStorageHomePage(postE.StoreHouseID);
            packresponse.Data = GetResponseData<StorageHomePage>(list);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 物料出入库调整单列表
        /// <summary>
        /// 物料出入库调整单列表
        /// </summary>
        public void GetStoreHouseSLBill(long UserID, string DataJson, int specialPermission)
        {
            int TotalRecordCount = 0;

            // The posted StoreHouseSLBill is both the filter for this list and the element type of
            // the result. The detail and save handlers post the same type.
            StoreHouseSLBill postE = JsonConvert.DeserializeObject<StoreHouseSLBill>(DataJson);
            List<StoreHouseSLBill> list = new StoreHouseBillBll().GetStoreHouseSLBill(postE, UserID, out TotalRecordCount);
            packresponse.Data = GetResponseData<StoreHouseSLBill>(list);
            // The total count is set after Data is built. The list call also receives UserID, so
            // the rows and count depend on the caller.
            packresponse.Data.TotalRecordCount = TotalRecordCount;
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 物料出入库调整单详情
        /// <summary>
        /// 物料出入库调整单详情
        /// </summary>
        public void GetStoreHouseSLBillDetail(long UserID, string DataJson, int specialPermission)
        {
            StoreHouseSLBill postE = JsonConvert.DeserializeObject<StoreHouseSLBill>(DataJson);
            // Only the ID of the posted adjustment bill is used for the detail lookup.
            List<StoreHouseSLBillDetail> list = new StoreHouseBillBll().GetStoreHouseSLBillDetail(postE.ID);
            packresponse.Data = GetResponseData<StoreHouseSLBillDetail>(list);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 物料出入库调整新增
        /// <summary>
        /// 物料出入库调整新增
        /// </summary>
        public void SaveStoreHouseSLBill(long UserID, string DataJson, int specialPermission)
        {
            // Save posts a StoreHouseSLBill, the type the list and detail handlers also read, and
            // the bll receives it whole together with UserID.
            StoreHouseSLBill postE = JsonConvert.DeserializeObject<StoreHouseSLBill>(DataJson);
            StoreHouseBillBll bll = new StoreHouseBillBll();
            packresponse.Data = bll.SaveStoreHouseSLBill(postE, UserID);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 物料出入库调整审核
        /// <summary>
        /// 物料出入库调整审核
        /// </summary>
        public void CheckStoreHouseSLBill(long UserID, string DataJson, int specialPermission)
        {
            StoreHouseBillCheck postE = JsonConvert.DeserializeObject<StoreHouseBillCheck>(DataJson);
            StoreHouseBillBll bll = new StoreHouseBillBll();
            // The adjustment check always passes IDs as a string, whether it holds one ID or many.
            // There is no single-ID branch here, unlike the in/out bill checks.
            packresponse.Data = bll.CheckStoreHouseSLBill(postE.IDs, postE.CheckType, UserID);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 物料出入库调整删除
        /// <summary>
        /// 物料出入库调整删除
        /// </summary>
        public void DeleteStoreHouseSLBill(long UserID, string DataJson, int specialPermission)
        {
            // Delete reuses StoreHouseBillCheck, but reads its numeric ID and ServiceType instead
            // of the IDs string that the check handlers use.
            StoreHouseBillCheck postE = JsonConvert.DeserializeObject<StoreHouseBillCheck>(DataJson);
            StoreHouseBillBll bll = new StoreHouseBillBll();
            // Delete takes the numeric ID turned into a string, so only one bill is deleted per
            // call even though the bll accepts a string. ServiceType goes through CNullToInt, so a
            // missing value is converted rather than rejected.
            packresponse.Data = bll.DeleteStoreHouseSLBill(postE.ID.ToString(), PublicFuction.CNullToInt(postE.ServiceType));
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion
        #endregion

        #region 物料申领采购
        #region 物料申领采购单列表
        /// <summary>
        /// 物料申领采购单列表
        /// </summary>
        public void GetMaterialApplyBillList(long UserID, string DataJson, int specialPermission)
        {
            int TotalRecordCount = 0;
            // MaterialApplyBuyBillPost is the filter for this list, the key for the detail and the
            // input to GetMaterialApplyBuyInBill, so a change to it reaches all three.
            MaterialApplyBuyBillPost postE = JsonConvert.DeserializeObject<MaterialApplyBuyBillPost>(DataJson);
            // MaterialApplyBuyBill is created inline here. The same class serves the save,
            // check/uncheck, delete, apply-to-stock-in and apply-in save handlers.
            List<MaterialApplyBuyBillE> list = new MaterialApplyBuyBill().GetMaterialApplyBillList(postE, UserID, out TotalRecordCount);
            packresponse.Data = GetResponseData<MaterialApplyBuyBillE>(list);
            // Count is assigned after GetResponseData replaces Data. It reflects the bll's total,
            // not the length of the returned page.
            packresponse.Data.TotalRecordCount = TotalRecordCount;
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 物料申领采购单详情
        /// <summary>
        /// 物料申领采购单详情
        /// </summary>
        public void GetMaterialApplyBillDetail(long UserID, string DataJson, int specialPermission)
        {
            MaterialApplyBuyBillPost postE = JsonConvert.DeserializeObject<MaterialApplyBuyBillPost>(DataJson);
            List<MaterialApplyBuyBillInfoE> list = new List<MaterialApplyBuyBillInfoE>();
            // The detail call returns one object, which is wrapped in a one-item list because
            // GetResponseData works on lists. If the bll returns null, the list holds a single
            // null entry rather than being empty.
            list.Add(new MaterialApplyBuyBill().GetMaterialApplyBillDetail(postE));
            packresponse.Data = GetResponseData<MaterialApplyBuyBillInfoE>(list);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 物料申领采购单新建编辑
        /// <summary>
        /// 物料申领采购单新建编辑
        /// </summary>
        public void SaveMaterialApplyBill(long UserID, string DataJson, int specialPermission)
        {
            // The save shape is MaterialApplyBuyBillInfoE, the type GetMaterialApplyBillDetail
            // returns, so an edited detail can be posted back in the same form.
            MaterialApplyBuyBillInfoE postE = JsonConvert.DeserializeObject<MaterialApplyBuyBillInfoE>(DataJson);
            MaterialApplyBuyBill bll = new MaterialApplyBuyBill();
            // The same method is used for both creating and editing. The bll receives the whole
            // posted object and UserID.
            packresponse.Data = bll.SaveMaterialApplyBill(postE, UserID);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 物料申领采购单审核/反审核
        /// <summary>
        /// 物料申领采购单审核/反审核
        /// </summary>
        public void CheckUnCheckMaterialApplyBill(long UserID, string DataJson, int specialPermission)
        {
            // The whole post goes to the bll with UserID. The handler reads and checks none of its
            // fields.
            MaterialApplyBuyBillCheckPost postE = JsonConvert.DeserializeObject<MaterialApplyBuyBillCheckPost>(DataJson);
            MaterialApplyBuyBill bll = new MaterialApplyBuyBill();
            // Check and uncheck share one endpoint. The posted object decides which one applies.
            packresponse.Data = bll.CheckUnCheckMaterialApplyBill(postE, UserID);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 物料申领采购单删除
        /// <summary>
        /// 物料申领采购单删除
        /// </summary>
        public void DeleteMaterialApplyBill(long UserID, string DataJson, int specialPermission)
        {
            MaterialApplyBuyBillCheckPost postE = JsonConvert.DeserializeObject<MaterialApplyBuyBillCheckPost>(DataJson);
            MaterialApplyBuyBill bll = new MaterialApplyBuyBill();
            // Delete reuses the check post type, and UserID is passed to the bll.
            packresponse.Data = bll.DeleteMaterialApplyBill(postE, UserID);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion
        #endregion

        #region 物料采购计划

        #region 物料采购计划列表
        /// <summary>
        /// 物料采购计划列表
        /// </summary>
        public void GetMaterialBuyBillPage(long UserID, string DataJson, int specialPermission)
        {
            // Starts at zero and is replaced through the out parameter of GetMatertialBill.
            int TotalRecordCount = 0;
            MaterialBuyBillPost postE = JsonConvert.DeserializeObject<MaterialBuyBillPost>(DataJson);
            MaterialBuyBillBll bll = new MaterialBuyBillBll();
            // The plan list and the plan bill (GetMaterialBuyBill) call the same bll method with
            // the same arguments except this code string. The string is the only thing that tells
            // the two queries apart here.
            List<MaterialBuyBillE> list = bll.GetMatertialBill(UserID, postE, "6000351", out TotalRecordCount);
            packresponse.Data = GetResponseData<MaterialBuyBillE>(list);
            // Carries the bll's total for the query selected by this code string.
            packresponse.Data.TotalRecordCount = TotalRecordCount;
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 物料采购计划单
        /// <summary>
        /// 物料采购计划单
        /// </summary>
        public void GetMaterialBuyBill(long UserID, string DataJson, int specialPermission)
        {
            int TotalRecordCount = 0;
            MaterialBuyBillPost postE = JsonConvert.DeserializeObject<MaterialBuyBillPost>(DataJson);
            MaterialBuyBillBll bll = new MaterialBuyBillBll();
            // This handler differs from GetMaterialBuyBillPage only in this code string. Changing
            // either string changes which records one of the two screens receives.
            List<MaterialBuyBillE> list = bll.GetMatertialBill(UserID, postE, "6000352", out TotalRecordCount);
            packresponse.Data = GetResponseData<MaterialBuyBillE>(list);
            packresponse.Data.TotalRecordCount = TotalRecordCount;
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 物料采购计划明细
        /// <summary>
        /// 物料采购计划明细
        /// </summary>
        public void GetMaterialBuyBillDetail(long UserID, string DataJson, int specialPermission)
        {
            MaterialBuyBillPost postE = JsonConvert.DeserializeObject<MaterialBuyBillPost>(DataJson);
            MaterialBuyBillBll bll = new MaterialBuyBillBll();
            // Takes the posted plan ID and UserID. No code string or out count is involved, and no
            // total is assigned to Data.
            List<MaterialBuyBillDetailE> list = bll.GetMatertialBillDetail(UserID, postE.ID);
            packresponse.Data = GetResponseData<MaterialBuyBillDetailE>(list);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 物料采购计划入库
        /// <summary>
        /// 物料采购计划入库
        /// </summary>
        public void SaveMaterialBuyInBill(long UserID, string DataJson, int specialPermission)
        {
            // Posts the same StoreHouseBillE_Save as the stock-in and stock-out saves, but hands
            // it to MaterialBuyBillBll instead of StoreHouseBillBll. A purchase-plan stock-in is
            // therefore saved through a different bll.
            StoreHouseBillE_Save postE = JsonConvert.DeserializeObject<StoreHouseBillE_Save>(DataJson);
            MaterialBuyBillBll bll = new MaterialBuyBillBll();
            packresponse.Data = bll.SaveMatrialBuyInBill(postE, UserID);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion
        #endregion

        #region 物料退库

        #region 物料退库单列表
        /// <summary>
        /// 物料退库单列表
        /// </summary>
        public void GetMaterialBillReturnedList(long UserID, string DataJson, int specialPermission)
        {
            int TotalRecordCount = 0;
            // MaterialBillReturnedQueryE is posted by the returned-bill list, its detail and the
            // list of returnable bills.
            MaterialBillReturnedQueryE postE = JsonConvert.DeserializeObject<MaterialBillReturnedQueryE>(DataJson);
            MaterialBillReturnedBll bll = new MaterialBillReturnedBll();
            // UserID and the out total are passed. The total is copied into Data two lines below.
            List<MaterialBillReturnedE> list = bll.GetMaterialBillReturnedList(postE, UserID, out TotalRecordCount);
            packresponse.Data = GetResponseData<MaterialBillReturnedE>(list);
            packresponse.Data.TotalRecordCount = TotalRecordCount;
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 物料退库单明细
        /// <summary>
        /// 物料退库单明细
        /// </summary>
        public void GetMaterialBillReturnedDetail(long UserID, string DataJson, int specialPermission)
        {
            MaterialBillReturnedQueryE postE = JsonConvert.DeserializeObject<MaterialBillReturnedQueryE>(DataJson);
            MaterialBillReturnedBll bll = new MaterialBillReturnedBll();
            // The detail call gets the whole query object and no UserID, unlike the two list calls
            // around it.
            List<MaterialBillReturnedDetailE> list = bll.GetMaterialBillReturnedDetail(postE);
            packresponse.Data = GetResponseData<MaterialBillReturnedDetailE>(list);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 可退库的出入库单
        /// <summary>
        /// 可退库的出入库单
        /// </summary>
        public void GetCanBeReturnedMaterialBillList(long UserID, string DataJson, int specialPermission)
        {
            int TotalRecordCount = 0;
            MaterialBillReturnedQueryE postE = JsonConvert.DeserializeObject<MaterialBillReturnedQueryE>(DataJson);
            MaterialBillReturnedBll bll = new MaterialBillReturnedBll();
            // Posts the same query type as the returned-bill list, but asks for MaterialBillList
            // rows of bills that can be returned against.
            List<MaterialBillList> list = bll.GetCanBeReturnedMaterialBillList(postE, UserID, out TotalRecordCount);
            packresponse.Data = GetResponseData<MaterialBillList>(list);
            packresponse.Data.TotalRecordCount = TotalRecordCount;
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 物料退库单保存
        /// <summary>
        /// 物料退库单保存
        /// </summary>
        public void SaveMaterialReturnedBill(long UserID, string DataJson, int specialPermission)
        {
            // The save posts a MaterialBillReturnedE, the element type of the returned-bill list,
            // and passes it on with UserID.
            MaterialBillReturnedE postE = JsonConvert.DeserializeObject<MaterialBillReturnedE>(DataJson);
            MaterialBillReturnedBll bll = new MaterialBillReturnedBll();
            packresponse.Data = bll.SaveMaterialReturnedBill(postE, UserID);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 物料退库单审核/反审核(CheckType)
        /// <summary>
        /// 物料退库单审核/反审核(CheckType)
        /// </summary>
        public void CheckMaterialReturnedBill(long UserID, string DataJson, int specialPermission)
        {
            // IDs is passed as the raw string whatever it holds, as in the adjustment check. There
            // is no split into single and batch calls as in the in/out checks.
            StoreHouseBillCheck postE = JsonConvert.DeserializeObject<StoreHouseBillCheck>(DataJson);
            MaterialBillReturnedBll bll = new MaterialBillReturnedBll();
            packresponse.Data = bll.CheckMaterialReturnedBill(postE.IDs, postE.CheckType, UserID);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 物料退库单删除
        /// <summary>
        /// 物料退库单删除
        /// </summary>
        public void DeleteMaterialReturnedBill(long UserID, string DataJson, int specialPermission)
        {
            // This delete reads the IDs string from StoreHouseBillCheck, while the adjustment
            // delete reads the numeric ID. The two delete paths take their keys from different
            // fields of the same type.
            StoreHouseBillCheck postE = JsonConvert.DeserializeObject<StoreHouseBillCheck>(DataJson);
            MaterialBillReturnedBll bll = new MaterialBillReturnedBll();
            // Neither UserID nor CheckType is passed to this delete.
            packresponse.Data = bll.DeleteMaterialReturnedBill(postE.IDs);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion
        #endregion

        #region 物料盘点

        #region 盘点任务列表
        /// <summary>
        /// 盘点任务列表
        /// </summary>
        public void GetMaterialInventoryList(long UserID, string DataJson, int specialPermission)
        {
            int TotalRecordCount = 0;
            // MaterialInventoryE serves the task list, the task class list and the task detail.
            // The class lookup reads two of its fields; the other two handlers pass it whole.
            MaterialInventoryE postE = JsonConvert.DeserializeObject<MaterialInventoryE>(DataJson);
            MaterialInventoryBll bll = new MaterialInventoryBll();
            // The element type is MaterialInventoryPlanDetailEntity from
            // WyglClass.StoreHouse.Model, picked by the using alias above.
            List<MaterialInventoryPlanDetailEntity> list = bll.GetMaterialInventoryList(postE, UserID, out TotalRecordCount);
            packresponse.Data = GetResponseData<MaterialInventoryPlanDetailEntity>(list);
            packresponse.Data.TotalRecordCount = TotalRecordCount;
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 盘点任务的物料分类
        /// <summary>
        /// 盘点任务的物料分类
        /// </summary>
        public void GetMaterialInventoryDetailClasses(long UserID, string DataJson, int specialPermission)
        {
            MaterialInventoryE postE = JsonConvert.DeserializeObject<MaterialInventoryE>(DataJson);
            MaterialInventoryBll bll = new MaterialInventoryBll();
            // Passes the task's ID and its MaterialClassID to MaterialInventoryBll's own
            // GetMaterialClassList. This is not the MaterialClassBll method used by
            // GetMaterialClassList above, whose first argument is a ParentID rather than a task
            // ID.
            List<MaterialClassE> list = bll.GetMaterialClassList(postE.ID, postE.MaterialClassID);
            packresponse.Data = GetResponseData<MaterialClassE>(list);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 盘点任务明细
        /// <summary>
        /// 盘点任务明细
        /// </summary>
        public void GetMaterialInventoryDetail(long UserID, string DataJson, int specialPermission)
        {
            MaterialInventoryE postE = JsonConvert.DeserializeObject<MaterialInventoryE>(DataJson);
            MaterialInventoryBll bll = new MaterialInventoryBll();
            // Returns Sh_MaterialCheckScheme rows, the aliased type that MaterialInventory takes
            // as input, so a row read here has the shape the counting step accepts.
            List<Sh_MaterialCheckScheme> list = bll.GetMaterialInventoryDetail(postE, UserID);
            packresponse.Data = GetResponseData<Sh_MaterialCheckScheme>(list);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 盘点作业
        /// <summary>
        /// 盘点作业
        /// </summary>
        public void MaterialInventory(long UserID, string DataJson, int specialPermission)
        {
            Sh_MaterialCheckScheme postE = JsonConvert.DeserializeObject<Sh_MaterialCheckScheme>(DataJson);
            MaterialInventoryBll bll = new MaterialInventoryBll();
            // The posted scheme goes to the bll with UserID. The result is placed in Data as
            // returned, not wrapped in a list.
            packresponse.Data = bll.MaterialInventory(postE, UserID);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion
        #endregion

        #region 物料申请入库

        #region 根据申请单创建入库单
        /// <summary>
        /// 根据申请单创建入库单
        /// </summary>
        public void GetMaterialApplyBuyInBill(long UserID, string DataJson, int specialPermission)
        {
            // Builds a stock-in bill from an apply-buy bill. The result is one
            // MaterialStoreHouseBill_ApplyBuyE, the type that SaveMaterialApplyBuyInBill posts
            // back.
            MaterialApplyBuyBillPost postE = JsonConvert.DeserializeObject<MaterialApplyBuyBillPost>(DataJson);
            List<MaterialStoreHouseBill_ApplyBuyE> list = new List<MaterialStoreHouseBill_ApplyBuyE>();
            // Wrapped in a one-item list for GetResponseData, the same way
            // GetMaterialApplyBillDetail wraps its single result.
            list.Add(new MaterialApplyBuyBill().GetMaterialApplyBuyInBill(postE));
            packresponse.Data = GetResponseData<MaterialStoreHouseBill_ApplyBuyE>(list);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 保存物资的申请入库单
        /// <summary>
        /// 保存物资的申请入库单
        /// </summary>
        public void SaveMaterialApplyBuyInBill(long UserID, string DataJson, int specialPermission)
        {
            MaterialStoreHouseBill_ApplyBuyE postE = JsonConvert.DeserializeObject<MaterialStoreHouseBill_ApplyBuyE>(DataJson);
            MaterialApplyBuyBill bll = new MaterialApplyBuyBill();
            // Saved through MaterialApplyBuyBill with UserID, not through StoreHouseBillBll like
            // the plain stock-in save.
            packresponse.Data = bll.SaveMaterialApplyBuyInBill(postE, UserID);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion
        #endregion

        #region 资产

        #region 资产详情
        /// <summary>
        /// 资产详情
        /// </summary>
        public void GetAssetsDetail(long UserID, string DataJson, int specialPermission)
        {
            // AssetsParameter is posted by the detail, edit and inventory handlers. This one reads
            // Id, AssetsCode and AssetsStatus and passes them with UserID.
            AssetsParameter postE = JsonConvert.DeserializeObject<AssetsParameter>(DataJson);
            AssetsDetailsBll bll = new AssetsDetailsBll();
            List<AssetsDetails> list = bll.GetAssetsDetails(UserID, postE.Id, postE.AssetsCode, postE.AssetsStatus);
            packresponse.Data = GetResponseData<AssetsDetails>(list);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 资产领用申请列表
        /// <summary>
        /// 资产领用申请列表
        /// </summary>
        public void GetAssetsUseApplyList(long UserID, string DataJson, int specialPermission)
        {
            // AssetsUseApplyParameter is also the filter for GetAssetsReturnList, so the use-apply
            // list and the return list take the same filter shape.
            AssetsUseApplyParameter postE = JsonConvert.DeserializeObject<AssetsUseApplyParameter>(DataJson);
            AssetsDetailsBll bll = new AssetsDetailsBll();
            List<AssetsUseApply> list = bll.GetAssetsUseApplyList(UserID, postE);
            packresponse.Data = GetResponseData<AssetsUseApply>(list);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 新增或修改资产领用申请
        /// <summary>
        /// 新增或修改资产领用申请
        /// </summary>
        public void AddEditAssetsUseApply(long UserID, string DataJson, int specialPermission)
        {
            // One call covers both add and edit. The bll receives UserID first and the whole
            // AssetsApplyUse_Save second, the reverse of the argument order in the material save
            // handlers.
            AssetsApplyUse_Save postE = JsonConvert.DeserializeObject<AssetsApplyUse_Save>(DataJson);
            AssetsDetailsBll bll = new AssetsDetailsBll();
            packresponse.Data = bll.AddEditAssetsUseApply(UserID, postE);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 资产列表
        /// <summary>
        /// 资产列表
        /// </summary>
        public void GetAssetsList(long UserID, string DataJson, int specialPermission)
        {
            // Returns AssetsDetailsSimple rows, a different type from the AssetsDetails returned
            // by the detail and edit calls.
            AssetsListParameter postE = JsonConvert.DeserializeObject<AssetsListParameter>(DataJson);
            AssetsDetailsBll bll = new AssetsDetailsBll();
            List<AssetsDetailsSimple> list = bll.GetAssetsList(UserID, postE);
            packresponse.Data = GetResponseData<AssetsDetailsSimple>(list);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 资产领用申请审核
        /// <summary>
        /// 资产领用申请审核
        /// </summary>
        public void ApprovalAssetsApply(long UserID, string DataJson, int specialPermission)
        {
            // ApplyApprovalParameter is also read by AssetsReturnFinishReturn, which takes only
            // its ID and CheckStatus. Here the whole object goes to the bll.
            ApplyApprovalParameter postE = JsonConvert.DeserializeObject<ApplyApprovalParameter>(DataJson);
            AssetsDetailsBll bll = new AssetsDetailsBll();
            packresponse.Data = bll.ApprovalAssetsApply(UserID, postE);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 资产领用申请详情
        /// <summary>
        /// 资产领用申请详情
        /// </summary>
        public void GetAssetsUseApplyDetails(long UserID, string DataJson, int specialPermission)
        {
            // Only ID is read. AssetsApplyFinishApply posts the same parameter type and also reads
            // only ID.
            AssetsUseApplyDetailsParameter postE = JsonConvert.DeserializeObject<AssetsUseApplyDetailsParameter>(DataJson);
            AssetsDetailsBll bll = new AssetsDetailsBll();
            List<AssetsUseApplyDetails> list = bll.GetAssetsUseApplyDetails(postE.ID);
            packresponse.Data = GetResponseData<AssetsUseApplyDetails>(list);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 修改资产信息
        /// <summary>
        /// 修改资产信息
        /// </summary>
        public void EditAssetsInfor(long UserID, string DataJson, int specialPermission)
        {
            // Edit returns a list of AssetsDetails, the same type as GetAssetsDetail, so the edit
            // response has the same row shape as the detail view.
            AssetsParameter postE = JsonConvert.DeserializeObject<AssetsParameter>(DataJson);
            AssetsDetailsBll bll = new AssetsDetailsBll();
            List<AssetsDetails> list = bll.EditAssetsInfor(UserID, postE);
            packresponse.Data = GetResponseData<AssetsDetails>(list);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 资产盘点计划列表
        /// <summary>
        /// 资产盘点计划列表
        /// </summary>
        public void GetAssetsInventoryPlanList(long UserID, string DataJson, int specialPermission)
        {
            AssetsInventoryPlanListParameter postE = JsonConvert.DeserializeObject<AssetsInventoryPlanListParameter>(DataJson);
            AssetsDetailsBll bll = new AssetsDetailsBll();
            // The plan list and the plan detail list both send UserID and the whole posted
            // parameter to AssetsDetailsBll.
            List<AssetsInventoryPlanList> list = bll.GetAssetsInventoryPlanList(UserID, postE);
            packresponse.Data = GetResponseData<AssetsInventoryPlanList>(list);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 资产盘点计划详情列表
        /// <summary>
        /// 资产盘点计划详情列表
        /// </summary>
        public void GetAssetsInventoryPlanDetailList(long UserID, string DataJson, int specialPermission)
        {
            AssetsInventoryPlanDetailListParameter postE = JsonConvert.DeserializeObject<AssetsInventoryPlanDetailListParameter>(DataJson);
            AssetsDetailsBll bll = new AssetsDetailsBll();
            List<AssetsInventoryPlanDetailList> list = bll.GetAssetsInventoryPlanDetailList(UserID, postE);
            packresponse.Data = GetResponseData<AssetsInventoryPlanDetailList>(list);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 资产盘点
        /// <summary>
        /// 资产盘点
        /// </summary>
        public void AssetsInventory(long UserID, string DataJson, int specialPermission)
        {
            // Posts the same AssetsParameter as GetAssetsDetail, but passes the whole object to
            // the bll rather than three of its fields.
            AssetsParameter postE = JsonConvert.DeserializeObject<AssetsParameter>(DataJson);
            AssetsDetailsBll bll = new AssetsDetailsBll();
            // The inventory result goes straight into Data without GetResponseData.
            packresponse.Data = bll.AssetsInventory(UserID, postE);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 删除资产领用申请
        /// <summary>
        /// 删除资产领用申请
        /// </summary>
        public void DeleteAssetsUseApply(long UserID, string DataJson, int specialPermission)
        {
            // Reuses the save type for deletion. ID is turned into a string with ToString, and
            // CheckStatus is passed as posted.
            AssetsApplyUse_Save postE = JsonConvert.DeserializeObject<AssetsApplyUse_Save>(DataJson);
            AssetsDetailsBll bll = new AssetsDetailsBll();
            // No UserID is passed, unlike the add/edit call that shares this post type.
            packresponse.Data = bll.DeleteAssetsUseApply(postE.ID.ToString(), postE.CheckStatus);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 资产领用
        /// <summary>
        /// 资产领用
        /// </summary>
        public void AssetsApplyFinishApply(long UserID, string DataJson, int specialPermission)
        {
            AssetsUseApplyDetailsParameter postE = JsonConvert.DeserializeObject<AssetsUseApplyDetailsParameter>(DataJson);
            AssetsDetailsBll bll = new AssetsDetailsBll();
            // Only ID is passed, with no UserID, unlike most asset handlers here.
            packresponse.Data = bll.AssetsApplyFinishApply(postE.ID);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 资产退库(审核完成后归还)
        /// <summary>
        /// 资产退库(审核完成后归还)
        /// </summary>
        public void AssetsReturnFinishReturn(long UserID, string DataJson, int specialPermission)
        {
            ApplyApprovalParameter postE = JsonConvert.DeserializeObject<ApplyApprovalParameter>(DataJson);
            AssetsDetailsBll bll = new AssetsDetailsBll();
            // CheckStatus is turned into its string form with ToString before the call, and is
            // passed alongside UserID and the posted ID.
            packresponse.Data = bll.AssetsReturnFinishReturn(UserID, postE.ID, postE.CheckStatus.ToString());
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 资产退库列表
        /// <summary>
        /// 资产退库列表
        /// </summary>
        public void GetAssetsReturnList(long UserID, string DataJson, int specialPermission)
        {
            // Posts the same filter type as GetAssetsUseApplyList, but asks for AssetsReturnList
            // rows.
            AssetsUseApplyParameter postE = JsonConvert.DeserializeObject<AssetsUseApplyParameter>(DataJson);
            AssetsDetailsBll bll = new AssetsDetailsBll();
            List<AssetsReturnList> list = bll.GetAssetsReturnList(UserID, postE);
            packresponse.Data = GetResponseData<AssetsReturnList>(list);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion
        #endregion
    }
}
