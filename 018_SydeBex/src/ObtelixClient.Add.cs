/*
 * Exposes lock ("Home"), storehouse and O2O owner/property operations as request handlers on the
 * partial Package class. Every handler parses DataJson with Json.NET into a request type, passes
 * it to a business-layer object created for that call, stores the result in the shared
 * packresponse.Data, and serializes packresponse into Response. Handlers return nothing, so the
 * caller reads Response afterwards; packresponse must already exist, because these handlers set
 * its Data but never create it. Storehouse handlers wrap raw lists or counts through
 * GetResponseData, while lock and O2O handlers assign the business-layer result directly. O2OLogin
 * also fills packresponse.Head.NWExID and records it with SaveNWExID and a mobile token save.
 */
using System.Collections.Generic;
using System.Net.Sockets;
using Newtonsoft.Json;
using ObteLix.Mobile.Common;
using SydeBex.BLL.Lock;
using ObteLix.O2O.Common;
using SydeBex.BLL.O2O.Customer;
using SydeBex.Entity;
using SydeBex.BLL.O2O.Property;
using SydeBex.Entity.Lock;
using WyglClass.StoreHouse;
using WyglClass.StoreHouse.Model;
using SydeBex.Entity.StoreHouse;
using SydeBex.BLL.StorageBll;
using System.Collections.Concurrent;
using MaterialClass = SydeBex.Entity.StoreHouse.MaterialClass;

namespace SydeBex
{
    public partial class Package
    {
        #region Add IOTBakDoor

        /// <summary>
        /// Parses DataJson as a HomeQueryEntity and returns LockBll.HomeAddCertInfo's result
        /// unchanged as packresponse.Data. A new LockBll is built on every call, so no lock
        /// business object is kept on Package between requests.
        /// </summary>
        public void HomeAddCertInfo(long UserID, string DataJson, int specialPermission)
        {
            LockBll LockBll = new LockBll();
            // If DataJson is not valid JSON, JsonConvert throws here, before packresponse.Data or
            // Response are assigned, so both keep whatever they held before the call.
            HomeQueryEntity HomeQueryEntity = JsonConvert.DeserializeObject<HomeQueryEntity>(DataJson);
            packresponse.Data = LockBll.HomeAddCertInfo(HomeQueryEntity);
            // Response is the method's only output. It carries the Data set on the line above
            // together with whatever Head packresponse already holds.
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// Uses the same HomeQueryEntity request type as HomeAddCertInfo; the two handlers differ
        /// only in the LockBll method called.
        /// </summary>
        public void HomeQueryLockInfo(long UserID, string DataJson, int specialPermission)
        {
            LockBll LockBll = new LockBll();
            HomeQueryEntity HomeQueryEntity = JsonConvert.DeserializeObject<HomeQueryEntity>(DataJson);
            packresponse.Data = LockBll.HomeQueryLockInfo(HomeQueryEntity);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        public void HomeQueryLockStatusInfo(long UserID, string DataJson, int specialPermission)
        {
            LockBll LockBll = new LockBll();
            HomeLockQuery HomeLockQuery = JsonConvert.DeserializeObject<HomeLockQuery>(DataJson);
            // Overwrites any StatusType the client sent, so HomeQueryLockStatusInfo always
            // receives 99 whatever the JSON contained.
            HomeLockQuery.StatusType = 99;
            packresponse.Data = LockBll.HomeQueryLockStatusInfo(HomeLockQuery);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        public void HomeQueryLockAlarmInfo(long UserID, string DataJson, int specialPermission)
        {
            LockBll LockBll = new LockBll();
            HomeLockQuery HomeLockQuery = JsonConvert.DeserializeObject<HomeLockQuery>(DataJson);
            // Takes the same HomeLockQuery shape as the status query, but pins StatusType to 1 and
            // calls the alarm-history method. A client that sends 99 here still gets 1.
            HomeLockQuery.StatusType = 1;
            packresponse.Data = LockBll.HomeQueryLockAlarmHistory(HomeLockQuery);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        public void HomeModifyLockInfo(long UserID, string DataJson, int specialPermission)
        {
            LockBll LockBll = new LockBll();
            // The whole HomeLock record is deserialized and handed on. Properties absent from the
            // JSON stay as the HomeLock constructor leaves them, so HomeModifyLockInfo decides
            // what omitted fields mean.
            HomeLock HomeLock = JsonConvert.DeserializeObject<HomeLock>(DataJson);
            packresponse.Data = LockBll.HomeModifyLockInfo(HomeLock);
            Response = JsonConvert.SerializeObject(packresponse);

        }

        public void HomeDeleteFamily(long UserID, string DataJson, int specialPermission)
        {
            LockBll LockBll = new LockBll();
            // Deletion takes its own HomeDeleteEntity rather than a shared query type, and the
            // result of HomeDeleteFamily is returned as-is.
            HomeDeleteEntity HomeDeleteEntity = JsonConvert.DeserializeObject<HomeDeleteEntity>(DataJson);
            packresponse.Data = LockBll.HomeDeleteFamily(HomeDeleteEntity);
            Response = JsonConvert.SerializeObject(packresponse);

        }

        public void HomeQueryLockLocalUser(long UserID, string DataJson, int specialPermission)
        {
            LockBll LockBll = new LockBll();
            HomeQueryLockLocalUserEntity HomeQueryLockLocalUserEntity = JsonConvert.DeserializeObject<HomeQueryLockLocalUserEntity>(DataJson);
            packresponse.Data = LockBll.HomeQueryLockLocalUser(HomeQueryLockLocalUserEntity);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        public void HomeBindLockLocalUser(long UserID, string DataJson, int specialPermission)
        {
            LockBll LockBll = new LockBll();
            // Binds a local user on a lock. The same entity type is reused by
            // HomeUpdateLockLocalUser below.
            HomeBindLockLocalUserEntity HomeBindLockLocalUserEntity = JsonConvert.DeserializeObject<HomeBindLockLocalUserEntity>(DataJson);
            packresponse.Data = LockBll.HomeBindLockLocalUser(HomeBindLockLocalUserEntity);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        public void HomeUpdateLockLocalUser(long UserID, string DataJson, int specialPermission)
        {
            LockBll LockBll = new LockBll();
            // Bind and update share HomeBindLockLocalUserEntity, so a change to that type's JSON
            // shape affects both handlers. They differ only in calling HomeBindLockLocalUser
            // versus HomeUpdateLockLocalUser.
            HomeBindLockLocalUserEntity HomeBindLockLocalUserEntity = JsonConvert.DeserializeObject<HomeBindLockLocalUserEntity>(DataJson);
            packresponse.Data = LockBll.HomeUpdateLockLocalUser(HomeBindLockLocalUserEntity);
            Response = JsonConvert.SerializeObject(packresponse);
        }


        public void HomeQueryIsPushList(long UserID, string DataJson, int specialPermission)
        {
            LockBll LockBll = new LockBll();
            // Reads the push-setting list. Its counterpart HomeSetIsPush writes settings with a
            // separate request type, HomeSetIsPushEntity.
            HomeQueryIsPushEntity HomeQueryIsPushEntity = JsonConvert.DeserializeObject<HomeQueryIsPushEntity>(DataJson);
            packresponse.Data = LockBll.HomeQueryIsPushList(HomeQueryIsPushEntity);
            Response = JsonConvert.SerializeObject(packresponse);

        }

        public void HomeSetIsPush(long UserID, string DataJson, int specialPermission)
        {
            LockBll LockBll = new LockBll();
            HomeSetIsPushEntity HomeSetIsPushEntity = JsonConvert.DeserializeObject<HomeSetIsPushEntity>(DataJson);
            packresponse.Data = LockBll.HomeSetIsPush(HomeSetIsPushEntity);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        public void HomeQueryLockOpenHistory(long UserID, string DataJson, int specialPermission)
        {
            LockBll LockBll = new LockBll();
            HomeLockQuery HomeLockQuery = JsonConvert.DeserializeObject<HomeLockQuery>(DataJson);
            // StatusType is forced to 99 as in HomeQueryLockStatusInfo, so both handlers send
            // query objects with the same StatusType to different LockBll methods.
            HomeLockQuery.StatusType = 99;
            packresponse.Data = LockBll.HomeQueryLockOpenHistory(HomeLockQuery);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        public void HomeOpenOrCloseDoor(long UserID, string DataJson, int specialPermission)
        {
            LockBll LockBll = new LockBll();
            AppUserOpEntity AppUserOpEntity = JsonConvert.DeserializeObject<AppUserOpEntity>(DataJson);
            // The call goes to LockBll.AppOpenOrCloseDoor with an AppUserOpEntity, not to a
            // Home-prefixed method, so changes to that App method alter this endpoint too.
            packresponse.Data = LockBll.AppOpenOrCloseDoor(AppUserOpEntity);
            Response = JsonConvert.SerializeObject(packresponse);

        }

        public void HomeQueryLockCurStatus(long UserID, string DataJson, int specialPermission)
        {
            LockBll LockBll = new LockBll();
            HomeLockQuery HomeLockQuery = JsonConvert.DeserializeObject<HomeLockQuery>(DataJson);
            // Unlike the status and history handlers, StatusType is not overwritten here, so any
            // value the client sends reaches HomeQueryLockCurStatus unchanged.
            packresponse.Data = LockBll.HomeQueryLockCurStatus(HomeLockQuery);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        public void HomeQueryLockBatteryAndVoltageStatus(long UserID, string DataJson, int specialPermission)
        {
            LockBll LockBll = new LockBll();
            HomeLockQuery HomeLockQuery = JsonConvert.DeserializeObject<HomeLockQuery>(DataJson);
            // The client's HomeLockQuery, including its StatusType, is also passed through
            // untouched.
            packresponse.Data = LockBll.HomeQueryLockBatteryAndVoltageStatus(HomeLockQuery);
            Response = JsonConvert.SerializeObject(packresponse);
        }


        public void HomeGetVerifyCode(long UserID, string DataJson, int specialPermission)
        {
            LockBll LockBll = new LockBll();
            // The verify-code request is deserialized as HomeQueryBase and handled by LockBll,
            // separately from the owner verify code in O2OGetVerifyCode.
            HomeQueryBase HomeQueryBase = JsonConvert.DeserializeObject<HomeQueryBase>(DataJson);
            packresponse.Data = LockBll.HomeGetVerifyCode(HomeQueryBase);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        public void HomeResetPassword(long UserID, string DataJson, int specialPermission)
        {
            LockBll LockBll = new LockBll();
            // This is the lock-side password reset with its own HomeResetPasswordEntity. The O2O
            // owner reset in O2OResetPassword goes through CustomerBll instead.
            HomeResetPasswordEntity HomeResetPasswordEntity = JsonConvert.DeserializeObject<HomeResetPasswordEntity>(DataJson);
            packresponse.Data = LockBll.HomeResetPassword(HomeResetPasswordEntity);
            Response = JsonConvert.SerializeObject(packresponse);

        }

        public void HomeAddLockErrorReport(long UserID, string DataJson, int specialPermission)
        {
            LockBll LockBll = new LockBll();
            HomeAddLockErrorReportEntity HomeAddLockErrorReportEntity = JsonConvert.DeserializeObject<HomeAddLockErrorReportEntity>(DataJson);
            // Error reports go straight to HomeAddLockErrorReport, and its return value becomes
            // the response Data without any check here.
            packresponse.Data = LockBll.HomeAddLockErrorReport(HomeAddLockErrorReportEntity);
            Response = JsonConvert.SerializeObject(packresponse);

        }


        #endregion


        #region IOTBakDoor 仓库管理

        /// <summary>
        /// 2.2.5.1获取检验入库可同步下载条数(到货单等信息)
        /// </summary>
        public void StoreHouseGetDataCanSyncDownCount(long UserID, string DataJson, int specialPermission)
        {
            ArrivalBill arrivalBill = new ArrivalBill();
            ArrivalBillQueryConditionE arrivalBillQueryConditionE = JsonConvert.DeserializeObject<ArrivalBillQueryConditionE>(DataJson);
            // Filters by UpdateDateTime and the UserID field inside the deserialized request, not
            // by the UserID parameter of this method.
            int count = arrivalBill.QueryNewCountByUser(arrivalBillQueryConditionE.UpdateDateTime, arrivalBillQueryConditionE.UserID);
            Response = JsonConvert.SerializeObject(packresponse);

            // ValueEntity<int> wraps the plain count so GetResponseData can build Data from it;
            // the second argument is passed as null. Example: a count of 7 yields Data built from
            // a ValueEntity holding 7.
            ValueEntity<int> valueEntity = new ValueEntity<int>(count);
            packresponse.Data = GetResponseData(valueEntity, null);
            // This serialization runs after Data holds the count, so it is the Response the caller
            // ends up reading.
            Response = JsonConvert.SerializeObject(packresponse);

        }

        /// <summary>
        /// 2.2.5.2同步上下行检验入库到货数据(到货单等信息)
        /// </summary>
        public void StoreHouseGetNewArrivalBillList(long UserID, string DataJson, int specialPermission)
        {
            ArrivalBill arrivalBill = new ArrivalBill();
            ArrivalBillQueryConditionE arrivalBillQueryConditionE = JsonConvert.DeserializeObject<ArrivalBillQueryConditionE>(DataJson);
            // Reuses the count handler's request type and filter fields but returns the matching
            // entities instead of their number.
            List<ArrivalBillEntity> arrivalBillEntityList = arrivalBill.GetNewArrivalBillList(arrivalBillQueryConditionE.UpdateDateTime, arrivalBillQueryConditionE.UserID);
            List<ArrivalBillE> arrivalBillEList = new List<ArrivalBillE>();
            // Converts each ArrivalBillEntity into an ArrivalBillE through Read, one to one and in
            // the same order. An empty entity list produces an empty list in the response.
            foreach (ArrivalBillEntity loopArrivalBillEntity in arrivalBillEntityList)
            {
                ArrivalBillE arrivalBillE = new ArrivalBillE();
                arrivalBillE.Read(loopArrivalBillEntity);
                arrivalBillEList.Add(arrivalBillE);
            }

            // GetResponseData is called here with only the list, unlike the two-argument call in
            // the count handler.
            packresponse.Data = GetResponseData(arrivalBillEList);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 2.2.5.3上传检验入库单验收信息
        /// </summary>
        public void StoreHouseUploadArrivalReceive(long UserID, string DataJson, int specialPermission)
        {
            StoreHouseBill BaseBill = new StoreHouseBill();
            // DataJson must be a JSON array of receive records. A single JSON object cannot be
            // deserialized into List<ArrivalReceiveEntity>, and Json.NET throws.
            List<ArrivalReceiveEntity> arrivalReceiveEntityList = JsonConvert.DeserializeObject<List<ArrivalReceiveEntity>>(DataJson);
            // BatchAddByReceive takes the whole batch in one call, and the result list it returns
            // is sent back unchanged.
            List<ArrivalReceiveAddResultEntity> arrivalReceiveAddResultEntityList = BaseBill.BatchAddByReceive(arrivalReceiveEntityList);
            packresponse.Data = GetResponseData(arrivalReceiveAddResultEntityList);
            Response = JsonConvert.SerializeObject(packresponse);
        }


        /// <summary>
        /// 2.1.27.1供应商查询列表
        /// </summary>
        public void GetProvideCompanyInfoList(long UserID, string DataJson, int specialPermission)
        {
            GetProvideCompanyByQueryE queryE = JsonConvert.DeserializeObject<GetProvideCompanyByQueryE>(DataJson);
            int recordCount = 0;
            // GetProvideCompanyList fills recordCount through the out parameter, separately from
            // the returned list, so the total comes from the business layer rather than from
            // provideCompanyList.Count.
            List<ProvideCompany> provideCompanyList = new ProvideCompany().GetProvideCompanyList(queryE, out recordCount);

            // Of the handlers here, only this one also writes to packrequest, putting the parsed
            // query on its Data.
            packrequest.Data = queryE;
            packresponse.Data = GetResponseData(provideCompanyList);

            // RecordCount must be set after GetResponseData, because that call replaces
            // packresponse.Data. A value set before it would be lost when Data is reassigned.
            packresponse.Data.RecordCount = recordCount;

            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 2.1.24.21新增或修改物料分类
        /// </summary>
        public void MaterialClassAddOrEdit(long UserID, string DataJson, int specialPermission)
        {
            // Accepts a JSON array of MaterialClass, which the file's using alias binds to
            // SydeBex.Entity.StoreHouse.MaterialClass. AddMaterialClass receives the whole list
            // and returns one result list for it.
            List<MaterialClass> materialClassList = JsonConvert.DeserializeObject<List<MaterialClass>>(DataJson);
            List<MaterialClassAddResultEntity> materialClassAddResultEntityList = new MaterialClassBll().AddMaterialClass(materialClassList);
            packresponse.Data = GetResponseData(materialClassAddResultEntityList);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 2.1.24.22新增或修改物料信息
        /// </summary>
        public void MaterialAddOrEdit(long UserID, string DataJson, int specialPermission)
        {
            List<MaterialE> materialEList = JsonConvert.DeserializeObject<List<MaterialE>>(DataJson);
            // The handler does no add-versus-edit branching itself: the whole MaterialE list goes
            // to MaterialBll.AddMaterial in one call.
            List<MaterialAddResultEntity> materialAddResultEntityList = new MaterialBll().AddMaterial(materialEList);
            packresponse.Data = GetResponseData(materialAddResultEntityList);
            Response = JsonConvert.SerializeObject(packresponse);
        }


        #endregion

        #region O2O Api
        /// <summary>
        /// 获取城市列表
        /// </summary>
        public void O2OGetCityList(long UserID, string DataJson, int specialPermission)
        {
            PropertyBll PropertyBll = new PropertyBll();
            CityQuery CityQuery = JsonConvert.DeserializeObject<CityQuery>(DataJson);
            // Returns PropertyBll's city list for the CityQuery. The same query type feeds
            // O2OGetPreinctByCity below.
            packresponse.Data = PropertyBll.O2OGetCityList(CityQuery);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 获取项目列表
        /// </summary>
        public void O2OGetPreinctByCity(long UserID, string DataJson, int specialPermission)
        {
            PropertyBll PropertyBll = new PropertyBll();
            CityQuery CityQuery = JsonConvert.DeserializeObject<CityQuery>(DataJson);
            // Takes the same CityQuery as O2OGetCityList and returns the result of
            // O2OGetPreinctByCity.
            packresponse.Data = PropertyBll.O2OGetPreinctByCity(CityQuery);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 登陆：密码、验证码登陆
        /// </summary>
        public void O2OLogin(long UserID, string DataJson, int specialPermission)
        {
            CustomerBll CustomerBll = new CustomerBll();
            OwnerQueryBase OwnerQueryBase = JsonConvert.DeserializeObject<OwnerQueryBase>(DataJson);
            // The login result always goes into Data. The head id and token described below are
            // issued only when that result's code matches.
            packresponse.Data = CustomerBll.O2OOwnerLogin(OwnerQueryBase);
            // Only a NWRespCode of exactly "0000" enters this block. Any other code, including
            // null, skips it, and the business-layer result is returned without a NWExID being set
            // here.
            if (packresponse.Data.NWRespCode == "0000")
            {
                Login loginTemp = new Login();
                // GetExID receives 1 and the account, the same 1 that prefixes the storage key on
                // the next line.
                packresponse.Head.NWExID = GetExID(1, OwnerQueryBase.Account);
                // Example: Account "abc" gives the key "1_abc". That key ties SaveNWExID and
                // MobileTokenKeySave to the same entry.
                string o2oLoginKey = "1_" + OwnerQueryBase.Account;
                // Saves the newly issued id under the key, passing true as the third argument,
                // before the token save below reuses the same key and id.
                SaveNWExID(o2oLoginKey, packresponse.Head.NWExID, true);

                // HouseID and DeviceInfo are read from the Login object created at the top of this
                // block, with nothing assigned to them in this method. PushClientID comes from the
                // login request.
                loginTemp.MobileTokenKeySave(o2oLoginKey, packresponse.Head.NWExID, OwnerQueryBase.PushClientID, loginTemp.HouseID, loginTemp.DeviceInfo);
            }

            // Serialization happens after the head is updated, so a successful login returns the
            // NWExID in this same Response.
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 获取验证码
        /// </summary>
        public void O2OGetVerifyCode(long UserID, string DataJson, int specialPermission)
        {
            CustomerBll CustomerBll = new CustomerBll();
            OwnerQueryBase OwnerQueryBase = JsonConvert.DeserializeObject<OwnerQueryBase>(DataJson);
            // Owner verify codes go through CustomerBll, separately from the lock-side
            // HomeGetVerifyCode.
            packresponse.Data = CustomerBll.O2OGetVerifyCode(OwnerQueryBase);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 注册
        /// </summary>
        public void O2ORegister(long UserID, string DataJson, int specialPermission)
        {
            CustomerBll CustomerBll = new CustomerBll();
            // Login, verify code, register, reset password, modify password and change mobile
            // phone all deserialize OwnerQueryBase, so its JSON shape is shared by these six
            // handlers.
            OwnerQueryBase OwnerQueryBase = JsonConvert.DeserializeObject<OwnerQueryBase>(DataJson);
            packresponse.Data = CustomerBll.O2OOwnerRegister(OwnerQueryBase);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 忘记密码
        /// </summary>
        public void O2OResetPassword(long UserID, string DataJson, int specialPermission)
        {
            CustomerBll CustomerBll = new CustomerBll();
            OwnerQueryBase OwnerQueryBase = JsonConvert.DeserializeObject<OwnerQueryBase>(DataJson);
            // Unlike O2OLogin, a reset does not set a NWExID; only the CustomerBll result is
            // returned.
            packresponse.Data = CustomerBll.O2OResetPassword(OwnerQueryBase);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 修改密码
        /// </summary>
        public void O2OModifyPassword(long UserID, string DataJson, int specialPermission)
        {
            CustomerBll CustomerBll = new CustomerBll();
            OwnerQueryBase OwnerQueryBase = JsonConvert.DeserializeObject<OwnerQueryBase>(DataJson);
            // Uses the same OwnerQueryBase as the reset. Which of its fields matter is decided
            // inside O2OModifyPassword.
            packresponse.Data = CustomerBll.O2OModifyPassword(OwnerQueryBase);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 根据业主，查询地址列表
        /// </summary>
        public void O2OGetOwnerAddressList(long UserID, string DataJson, int specialPermission)
        {
            CustomerBll CustomerBll = new CustomerBll();
            O2OQueryEntity O2OQueryEntity = JsonConvert.DeserializeObject<O2OQueryEntity>(DataJson);
            // The address list uses O2OQueryEntity, adding uses QueryCode8009, and detail and
            // modify use AddressQueryBase, so the address operations do not share one request
            // shape.
            packresponse.Data = CustomerBll.O2OGetOwnerAddressList(O2OQueryEntity);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 根据业主，新增地址
        /// </summary>
        public void O2OAddOwnerAddress(long UserID, string DataJson, int specialPermission)
        {
            CustomerBll CustomerBll = new CustomerBll();
            QueryCode8009 QueryCode8009 = JsonConvert.DeserializeObject<QueryCode8009>(DataJson);
            packresponse.Data = CustomerBll.O2OAddOwnerAddress(QueryCode8009);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 根据业主，查询地址详情
        /// </summary>
        public void O2OGetOwnerAddressDetail(long UserID, string DataJson, int specialPermission)
        {
            CustomerBll CustomerBll = new CustomerBll();
            AddressQueryBase AddressQueryBase = JsonConvert.DeserializeObject<AddressQueryBase>(DataJson);
            packresponse.Data = CustomerBll.O2OGetOwnerAddressDetail(AddressQueryBase);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 根据业主，修改地址
        /// </summary>
        public void O2OModifyOwnerAddress(long UserID, string DataJson, int specialPermission)
        {
            CustomerBll CustomerBll = new CustomerBll();
            AddressQueryBase AddressQueryBase = JsonConvert.DeserializeObject<AddressQueryBase>(DataJson);
            // Detail and modify share AddressQueryBase and differ only in the CustomerBll method
            // called.
            packresponse.Data = CustomerBll.O2OModifyOwnerAddress(AddressQueryBase);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 根据业主，新增配送地址
        /// </summary>
        public void O2OAddOwnerDeliveryAddress(long UserID, string DataJson, int specialPermission)
        {
            CustomerBll CustomerBll = new CustomerBll();
            // Adding, modifying and deleting delivery addresses all deserialize
            // OwnerDeliveryAddressQuery. Listing them in O2OGetOwnerDeliveryAddressList takes a
            // HouseQueryBase instead.
            OwnerDeliveryAddressQuery OwnerDeliveryAddressQuery = JsonConvert.DeserializeObject<OwnerDeliveryAddressQuery>(DataJson);
            packresponse.Data = CustomerBll.O2OAddOwnerDeliveryAddress(OwnerDeliveryAddressQuery);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 根据业主，修改配送地址
        /// </summary>
        public void O2OModifyOwnerDeliveryAddress(long UserID, string DataJson, int specialPermission)
        {
            CustomerBll CustomerBll = new CustomerBll();
            OwnerDeliveryAddressQuery OwnerDeliveryAddressQuery = JsonConvert.DeserializeObject<OwnerDeliveryAddressQuery>(DataJson);
            packresponse.Data = CustomerBll.O2OModifyOwnerDeliveryAddress(OwnerDeliveryAddressQuery);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 根据业主，删除配送地址
        /// </summary>
        public void O2ODeleteOwnerDeliveryAddress(long UserID, string DataJson, int specialPermission)
        {
            CustomerBll CustomerBll = new CustomerBll();
            OwnerDeliveryAddressQuery OwnerDeliveryAddressQuery = JsonConvert.DeserializeObject<OwnerDeliveryAddressQuery>(DataJson);
            packresponse.Data = CustomerBll.O2ODeleteOwnerDeliveryAddress(OwnerDeliveryAddressQuery);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 根据房屋，查询配送地址列表
        /// </summary>
        public void O2OGetOwnerDeliveryAddressList(long UserID, string DataJson, int specialPermission)
        {
            CustomerBll CustomerBll = new CustomerBll();
            HouseQueryBase HouseQueryBase = JsonConvert.DeserializeObject<HouseQueryBase>(DataJson);
            packresponse.Data = CustomerBll.O2OGetOwnerDeliveryAddressList(HouseQueryBase);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 根据业主，查询个人信息
        /// </summary>
        public void O2OGetOwnerInfo(long UserID, string DataJson, int specialPermission)
        {
            CustomerBll houseBll = new CustomerBll();
            HouseQueryBase HouseQueryBase = JsonConvert.DeserializeObject<HouseQueryBase>(DataJson);
            // Owner info is read with a HouseQueryBase, while edits in O2OModifyOwnerInfo take an
            // OwnerInfoQuery.
            packresponse.Data = houseBll.O2OGetOwnerInfo(HouseQueryBase);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// 根据业主，修改个人信息
        /// </summary>
        public void O2OModifyOwnerInfo(long UserID, string DataJson, int specialPermission)
        {
            CustomerBll houseBll = new CustomerBll();
            OwnerInfoQuery OwnerInfoQuery = JsonConvert.DeserializeObject<OwnerInfoQuery>(DataJson);
            packresponse.Data = houseBll.O2OModifyOwnerInfo(OwnerInfoQuery);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 获取房屋主页图片
        /// </summary>
        public void O2OGetHomePagePics(long UserID, string DataJson, int specialPermission)
        {
            PropertyBll BannerBll = new PropertyBll();
            HouseQueryBase HouseQueryBase = JsonConvert.DeserializeObject<HouseQueryBase>(DataJson);
            // Home page pictures come from PropertyBll, and the house query is passed straight
            // through.
            packresponse.Data = BannerBll.O2OGetHomePagePics(HouseQueryBase);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 根据项目桌面配置查询所有功能模块
        /// </summary>
        public void O2OGetPrecinctDesktop(long UserID, string DataJson, int specialPermission)
        {
            PropertyBll BannerBll = new PropertyBll();
            QueryCode8019 QueryCode8019 = JsonConvert.DeserializeObject<QueryCode8019>(DataJson);
            // The desktop module list is requested with QueryCode8019 and returned unchanged from
            // O2OGetPrecinctDesktop.
            packresponse.Data = BannerBll.O2OGetPrecinctDesktop(QueryCode8019);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 查询我的消息（通知）数量
        /// </summary>
        public void O2OGetOwnerNoticeCount(long UserID, string DataJson, int specialPermission)
        {
            CustomerBll MessageBll = new CustomerBll();
            HouseQueryBase HouseQueryBase = JsonConvert.DeserializeObject<HouseQueryBase>(DataJson);
            // The notice count takes only a HouseQueryBase, whereas the notice list below takes a
            // NoticeQuery.
            packresponse.Data = MessageBll.O2OGetOwnerNoticeCount(HouseQueryBase);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 查询我的消息（通知）
        /// </summary>
        public void O2OGetOwnerNoticeList(long UserID, string DataJson, int specialPermission)
        {
            CustomerBll MessageBll = new CustomerBll();
            NoticeQuery NoticeQuery = JsonConvert.DeserializeObject<NoticeQuery>(DataJson);
            packresponse.Data = MessageBll.O2OGetOwnerNoticeList(NoticeQuery);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 根据项目，查询链接列表
        /// </summary>
        public void O2OGetPrecinctPageLink(long UserID, string DataJson, int specialPermission)
        {
            PropertyBll MessageBll = new PropertyBll();
            HouseQueryBase HouseQueryBase = JsonConvert.DeserializeObject<HouseQueryBase>(DataJson);
            // Page links are a PropertyBll query keyed by the house request, not a CustomerBll
            // one.
            packresponse.Data = MessageBll.O2OGetPrecinctPageLink(HouseQueryBase);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 查询房屋下级节点列表
        /// </summary>
        public void O2OQueryHouseTreeSon(long UserID, string DataJson, int specialPermission)
        {
            // The fully qualified name resolves to the same PropertyBll that the other handlers
            // reach through the SydeBex.BLL.O2O.Property using. It returns the child nodes from
            // O2OGetChildHouseTreeList.
            SydeBex.BLL.O2O.Property.PropertyBll o2oBll = new SydeBex.BLL.O2O.Property.PropertyBll();
            HouseQueryBase queryE = JsonConvert.DeserializeObject<HouseQueryBase>(DataJson);
            packresponse.Data = o2oBll.O2OGetChildHouseTreeList(queryE);
            Response = JsonConvert.SerializeObject(packresponse);
        }     

        /// <summary>
        /// 修改绑定手机
        /// </summary>
        public void O2OChangeMobilePhone(long UserID, string DataJson, int specialPermission)
        {
            CustomerBll CustomerBll = new CustomerBll();
            OwnerQueryBase OwnerQueryBase = JsonConvert.DeserializeObject<OwnerQueryBase>(DataJson);
            // Phone changes go through O2OOwnerChangeMobilePhone, and no NWExID is issued here,
            // unlike in O2OLogin.
            packresponse.Data = CustomerBll.O2OOwnerChangeMobilePhone(OwnerQueryBase);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 获取区域下级区域列表
        /// </summary>
        public void O2OGetChildDistrict(long UserID, string DataJson, int specialPermission)
        {
            PropertyBll PropertyBll = new PropertyBll();
            DistrictQueryBase queryE = JsonConvert.DeserializeObject<DistrictQueryBase>(DataJson);
            // Child districts are looked up with a DistrictQueryBase through PropertyBll.
            packresponse.Data = PropertyBll.O2OGetChildDistrict(queryE);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// 上传头像
        /// </summary>
        public void O2OUploadHead(long UserID, string DataJson, int specialPermission)
        {
            CustomerBll CustomerBll = new CustomerBll();
            HouseQueryBase HouseQueryBase = JsonConvert.DeserializeObject<HouseQueryBase>(DataJson);
            // The head upload takes a HouseQueryBase, like the owner-info read, and
            // O2OUploadHead's result is returned unchanged.
            packresponse.Data = CustomerBll.O2OUploadHead(HouseQueryBase);
            Response = JsonConvert.SerializeObject(packresponse);
        } 
        #endregion
    }
}
