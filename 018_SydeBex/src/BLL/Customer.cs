using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using COSystemLib.Ado;
using COSystemLib.Base;
using COSystemLib;
using SydeBex.Entity.WyglClassEntity.Tenement;
using WyglClass.Tenement;
using ExceptionManager;
using SydeBex.Entity;
using Newtonsoft.Json;
using SydeBex.BLL.Charge;
using SydeBex.BLL.SystemBase;
using SydeBex.Entity.System;
using SydeBex.Entity.Charge;
using SydeBex.Entity.CRM;
using SydeBex.Entity.CRM.ServiceManagement;
using SharpHelpers;
namespace SydeBex.BLL
{
    /// <summary>
    /// Declares no fields, so an instance carries no state between calls, and methods such as
    /// GetRespData and GetExtendInfoByCustomerID create extra instances freely.
    /// </summary>
    public class Customer
    {
        ///<summary>
        ///根据业主ID查找业主信息实体
        ///<param name="o">业主实体</param>
        ///</summary>
        public ResponseData GetRespData(CustomerE o)
        {
            // Starts as success with no records attached; when no rows match, or when From is
            // neither 0 nor 1, the caller still receives "0000", with Record never assigned here
            // and RecordCount left as the constructor set it.
            ResponseData rd = new ResponseData("0000", "");
            // GetCustomer has already decrypted the MobilePhone column, so both mapping branches
            // below see the decrypted number.
            DataTable dt = GetCustomer(o);
            // From chooses the shape of each record from one shared table: 0 builds full CustomerE
            // entities and loads three related lists for each, while 1 maps the same rows to the
            // lighter CustomerPosEntity with no further queries.
            if (o.From == 0)
            {
                List<CustomerE> ents = ConvertHelper<CustomerE>.FillModel(dt);
                if (ents != null && ents.Count > 0)
                {
                    // A second instance is used only to call the per-customer lookups; because the
                    // class holds no state, this behaves the same as calling them on this
                    // instance.
                    SydeBex.BLL.Customer Tenement = new SydeBex.BLL.Customer();

                    rd.Record = new List<object>();
                    foreach (CustomerE ent in ents)
                    {
                        // Each customer triggers three further queries (parking spaces, houses,
                        // group leaders), so a page of 10 customers costs 30 extra round trips.
                        // The ID goes through CNullToInt64 before every lookup.
                        ent.ParkingSpaceList = Tenement.GetParkingSpace(PublicFuction.CNullToInt64(ent.ID));//获取车位信息
                        ent.HouseList = Tenement.GetHouse(PublicFuction.CNullToInt64(ent.ID));//获得关联房屋
                        ent.CustomerLinkList = Tenement.GetGroupLeader(PublicFuction.CNullToInt64(ent.ID));//获取群主信息

                        rd.Record.Add(ent);
                    }

                    // This is the number of rows on the returned page, not a total across all
                    // pages.
                    rd.RecordCount = ents.Count;
                }
            }
            else if(o.From == 1)
            {
                // Maps the same DataTable as the From 0 branch, only into a different entity type,
                // and adds no related lists.
                List<CustomerPosEntity> ents = ConvertHelper<CustomerPosEntity>.FillModel(dt);
                if (ents != null && ents.Count > 0)
                {
                    rd.Record = new List<object>();
                    foreach (CustomerPosEntity ent in ents)
                    {
                        rd.Record.Add(ent);
                    }

                    rd.RecordCount = ents.Count;
                }
            }

            return rd;
        }

        #region 业主详情页面修改
        /// <summary>
        /// 业主详情页面修改
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public ResponseData GetCustomerForUpdate(CustomerForUpdate o)
        {
            // Starts out as success ("1" with a success message). A negative procedure code
            // changes it to "2", and any exception changes it to "0" with the exception text. This
            // is a different code scheme from the "0000" that GetRespData uses.
            ResponseData rd = new ResponseData();
            rd.Record = new List<object>();
            rd.NWRespCode = "1";
            rd.NWErrMsg = "修改成功！";
            try
            {
                ParameterList paramList = new ParameterList();
                paramList.addParameter("@CustomerID", SqlDbType.BigInt, 8, o.CustomerID);
                paramList.addParameter("@CustomerName", SqlDbType.NVarChar, 0, o.CustomerName);
                paramList.addParameter("@IDNumber", SqlDbType.VarChar, 0, o.IDNumber);
                paramList.addParameter("@MobilePhone", SqlDbType.VarChar, 0, o.MobilePhone);
                paramList.addParameter("@Sex", SqlDbType.VarChar, 0, o.Sex);
                // The operation-log user here is the literal 1, whereas DeleteFamilyRelation
                // receives its UserID from the caller.
                paramList.addParameter("@UserID", SqlDbType.BigInt, 8, 1);//写操作日志
                DataTable dt = new DataTable();
                ReturnCode rc = DataSource.RunProc("Wygl_Tenement_CustomerInfo_CustomerForUpdate", paramList, dt);
                // Only a negative Code counts as failure; zero and positive codes keep the "1"
                // success response.
                if (rc.Code < 0)
                {
                    rd.NWRespCode = "2";
                    rd.NWErrMsg = "修改失败";
                }
            }
            catch (Exception ex)
            {
                rd.NWRespCode = "0";
                rd.NWErrMsg = "处理失败：" + ex.Message;
            }
            return rd;
        }
        #endregion

        #region 解除家庭关系
        /// <summary>
        /// 解除家庭关系
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public ResponseData DeleteFamilyRelation(HouseCustomerFamilyRelationE o,long UserID)
        {
            // Uses the same response scheme as GetCustomerForUpdate: "1" on success, "2" when the
            // procedure returns a negative code, and "0" when an exception is caught.
            ResponseData rd = new ResponseData();
            rd.Record = new List<object>();
            rd.NWRespCode = "1";
            rd.NWErrMsg = "解除成功！";
            try
            {
                ParameterList paramList = new ParameterList();
                paramList.addParameter("@HouseID", SqlDbType.BigInt, 0, o.HouseID);
                // The request's CustomerID is bound to the procedure parameter @AnotherCustomerID,
                // so the names differ on either side of the call.
                paramList.addParameter("@AnotherCustomerID", SqlDbType.BigInt, 0, o.CustomerID);
                paramList.addParameter("@UserID", SqlDbType.BigInt, 8, UserID);//写操作日志
                DataTable dt = new DataTable();
                ReturnCode rc = DataSource.RunProc("Wygl_Tenement_CustomerInfo_DeleteFamilyRelation", paramList, dt);
                // Every negative code, whatever its value, is reported as the single message that
                // the family relation does not exist.
                if (rc.Code < 0)
                {
                    rd.NWRespCode = "2";
                    rd.NWErrMsg = "家庭成员关系不存在";
                }
            }
            catch (Exception ex)
            {
                rd.NWRespCode = "0";
                rd.NWErrMsg = "处理失败：" + ex.Message;
            }
            return rd;
        }
        #endregion

        #region 通过VID获取业主
        /// <summary>
        /// 通过VID获取数据
        /// </summary>
        /// <returns>DataTable数据集合</returns>
        private DataTable GetCustomer(CustomerE o)
        {
            // Passes each filter on the CustomerE straight to the paging procedure. Only HouseID,
            // PageSize and PageIndex go through PublicFuction converters first; every other value
            // is bound as it is.
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@LastUpdateTime", SqlDbType.BigInt, 8, o.LastUpdateTime);
            paramList.addParameter("@RowCount", SqlDbType.BigInt, 8, o.RowCount);
            paramList.addParameter("@ProjectHouseID", SqlDbType.BigInt, 8, o.ProjectHouseID);
            paramList.addParameter("@CustomerName", SqlDbType.NVarChar, 50, o.CustomerName);
            paramList.addParameter("@MobilePhone", SqlDbType.NVarChar, 50, o.MobilePhone);
            paramList.addParameter("@HouseName", SqlDbType.NVarChar, 50, o.HouseName);
            paramList.addParameter("@Condition", SqlDbType.NVarChar, 800, o.Condition);//通用查询条件
            paramList.addParameter("@MultiHouse", SqlDbType.Int, 8, o.MultiHouse);//是否需要关联小区下的所有房产
            paramList.addParameter("@IsFullMatch", SqlDbType.Int, 8, o.IsFullMatch);//是否精确查询
            paramList.addParameter("@IsCurProject", SqlDbType.Int, 8, o.IsCurProject);//是否CurProject=1小区查询，o.Ishouse=0房屋查询
            // HouseID is turned into a string by CNullToStr and bound as VarChar rather than
            // BigInt.
            paramList.addParameter("@HouseID", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(o.HouseID));
            paramList.addParameter("@IDNumber", SqlDbType.VarChar, 50, o.IDNumber); //身份证号码 后几位或拼音缩写 查询
            paramList.addParameter("@UpdateStartTime", SqlDbType.VarChar, 0, o.UpdateStartTime);
            paramList.addParameter("@UpdateEndTime", SqlDbType.VarChar, 0, o.UpdateEndTime);
            paramList.addParameter("@LastSyncTime", SqlDbType.VarChar, 0, o.LastSyncTime);
            paramList.addParameter("@FromSource", SqlDbType.Int, 8, o.FromSource);
            paramList.addParameter("@CustomerType", SqlDbType.VarChar, 10, o.CustomerType);
            paramList.addParameter("@PageSize", SqlDbType.Int, 8, PublicFuction.CNullToInt(o.PageSize));
            paramList.addParameter("@PageIndex", SqlDbType.Int, 8, PublicFuction.CNullToInt(o.PageIndex));
            DataTable dt = new DataTable();
            // The ReturnCode is not inspected, so whatever rows the procedure placed in dt are
            // decrypted and returned.
            DataSource.RunProc("Wygl_Tenement_CustomerInfo_QureyByPDA", paramList, dt);

            // Only the MobilePhone column is passed to DecryptPhone, and the table it returns
            // replaces dt.
            dt = new CustomerInfo().DecryptPhone(dt, new string[] { "MobilePhone" });
            return dt;
        }
        #endregion

        #region 获取移动端明细列表
        /// <summary>
        /// 获取移动端明细列表
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public List<IDEntity> GetIDList(SydeBex.EntityCondition.GetListByQueryE o)
        {
            DataTable dt = new DataTable();
            ParameterList paramList = new ParameterList();
            // The query entity's HouseID is bound to the procedure parameter @ProjectHouseID.
            paramList.addParameter("@ProjectHouseID", SqlDbType.BigInt, 8, o.HouseID);

            DataSource.RunProc("Wygl_Tenement_CustomerInfo_GetIDsPDA", paramList, dt);
            // Maps the result to IDEntity, so only the ID-shaped columns reach the caller.
            return ConvertHelper<IDEntity>.FillModel(dt);
        }
        #endregion

        #region 通过条件查询
        /// <summary>
        /// 按条件查询数据
        /// </summary>
        /// <param name="o">查询条件</param>
        /// <returns>业主列表</returns>
        public List<CustomerE> GetList(SydeBex.EntityCondition.GetListByQueryE o)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@PageIndex", SqlDbType.Int, 4, o.PageIndex);
            paramList.addParameter("@PageSize", SqlDbType.Int, 4, o.PageSize);
            paramList.addParameter("@Condition", SqlDbType.NVarChar, -1, o.Condition);
            paramList.addParameter("@OrderBy", SqlDbType.NVarChar, 250, o.OrderStr);
            DataSet ds = new DataSet();
            // Fills a DataSet rather than a DataTable. If the procedure returns no result set at
            // all, ds.Tables[0] throws IndexOutOfRangeException.
            ReturnCode rc = DataSource.RunProc("Wygl_Tenement_CustomerInfo_GetByQureyPDA", paramList, ds);

            // Only the first result set is used; any further tables the procedure returns are
            // ignored.
            DataTable ls = ds.Tables[0];
            ls = new CustomerInfo().DecryptPhone(ls, new string[] { "MobilePhone" });

            return ConvertHelper<CustomerE>.FillModel(ds.Tables[0]);
        }
        #endregion

        #region 判断是否存在相同的业主（姓名 + 电话号）
        /// <summary>
        /// 判断是否存在相同的业主（姓名 + 电话号）
        /// </summary>
        /// <returns>1：可添加相同  0：不可添加</returns>
        public ResponseData ValidateExists(CustomerE e)
        {
            // Reads a system parameter by its type code. Only when a row exists and its ParamValue
            // is exactly "1" is the phone encrypted before the duplicate check, so in that mode
            // the check runs against the encrypted form.
            DataTable master = new SystemParamValue().findByType("30250008");
            if (master != null && master.Rows.Count > 0)
            {
                var isEnc = master.Rows[0]["ParamValue"].ToString();
                if (isEnc == "1")//启用电话号码加密功能
                {
                    // This overwrites MobilePhone on the caller's own entity, so after the call
                    // the caller holds the encrypted value.
                    e.MobilePhone = PublicFuction.Encrypt(e.MobilePhone);//加密
                }
            }
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@HouseName", SqlDbType.VarChar, 256, e.HouseName);
            paramList.addParameter("@MobilePhone", SqlDbType.VarChar, 56, e.MobilePhone);
            paramList.addParameter("@CustomerName", SqlDbType.VarChar, 256, e.CustomerName);
            ReturnCode rc = DataSource.RunProc("Tenement_Customer_ValidateExists", paramList);
            // A procedure code of 0 becomes "0000"; any other code passes through as its decimal
            // string, so 1 becomes "1" and -5 becomes "-5".
            ResponseData rs = new ResponseData(rc.Code == 0 ? "0000" : rc.Code.ToString(), "");
            return rs;
        }
        #endregion

        #region 基本方法
        /// <summary>
        /// 新增
        /// </summary>
        /// <param name="e">业主实体</param>
        public ReturnCode Save(CustomerE e, long userID)
        {
            ParameterList paramList = new ParameterList();
            // @ErrMsg is added first and without a value, which places it at index 0; the
            // getParameter(0) read below depends on that position, so adding another parameter
            // ahead of it would make the read return a different value.
            paramList.addParameter("@ErrMsg", SqlDbType.NVarChar, 256);
            paramList.addParameter("@CustomerID", SqlDbType.BigInt, 8, e.ID);
            paramList.addParameter("@CustomerName", SqlDbType.VarChar, 200, e.CustomerName);
            paramList.addParameter("@MobilePhone", SqlDbType.VarChar, 50, e.MobilePhone);
            paramList.addParameter("@IDNumber", SqlDbType.VarChar, 50, e.IDNumber);
            paramList.addParameter("@Remark", SqlDbType.NVarChar, 500, e.Remark);
            paramList.addParameter("@LinkMan", SqlDbType.NVarChar, 500, e.LinkMan);
            paramList.addParameter("@HurryPhone", SqlDbType.NVarChar, 500, e.HurryPhone);
            paramList.addParameter("@OpUserID", SqlDbType.BigInt, 8, userID);//写操作日志

            ReturnCode rc = DataSource.RunProc("Wygl_Tenement_CustomerInfo_PDA_Save", paramList);
            // The condition is true when Code is at most -9010. For example, -9010 or -9100 copies
            // @ErrMsg into Summary, while -9009 or 0 leaves Summary unchanged.
            if (!(rc.Code > -9010))
            {
                rc.Summary = paramList.getParameter(0).Value.ToString();
            }
            return rc;
        }
        #endregion

        #region 通过业主ID获取数据
        /// <summary>
        /// 通过cusID获取业主实体
        /// </summary>
        /// <param name="customerID">业主ID</param>
        /// <param name="precinctID">小区ID</param>
        public List<CustomerE> GetByCustomerID(long customerID, long precinctID, long userID)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@CustomerID", SqlDbType.BigInt, 8, customerID);//客户端唯一标码
            paramList.addParameter("@PrecinctID", SqlDbType.BigInt, 8, precinctID);
            paramList.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            
            // Records the view in the history table first and loads the customer only when that
            // call returns a non-negative code; a negative code returns null rather than an empty
            // list, so callers must handle null.
            ReturnCode rc = DataSource.RunProc("Wygl_Tenement_CustomerInfo_ViewHistory_Add", paramList); //历史访问统计接口
            if (rc.Code >= 0)
                return GetByCustomerID(customerID);
            else
                return null;
        }
        #endregion

        #region 查询访问过的业主历史
        /// <summary>
        /// 查询访问过的业主历史
        /// </summary>
        /// <returns></returns>
        public NSList<HouseOwnerE> QueryHistoryView(long precinctID, long userID, int PageSize, int CurrentPage)
        {
            DataSet ds = new CustomerInfo().QueryHistoryView(precinctID, userID, PageSize, CurrentPage);
            // The first table supplies the rows and the first cell of the second table supplies
            // the total count; if the second table is missing or has no rows, this line throws.
            return new NSList<HouseOwnerE>(ds.Tables[0]) { RecodeCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]) };
        }
        #endregion

        #region 通过业主ID获取数据
        /// <summary>
        /// 通过cusID获取业主实体
        /// </summary>
        /// <param name="customerID">业主ID</param>
        public List<CustomerE> GetByCustomerID(long customerID)
        {
            // Loads the customer through CustomerInfo and maps every row, so the list is empty
            // when the ID matches nothing.
            DataTable dt = new CustomerInfo().GetByCustomerID(customerID);
            return ConvertHelper<CustomerE>.FillModel(dt);
        }
        #endregion

        #region 根据业主信息获取其他相关信息
        /// <summary>
        /// 根据业主信息获取其他相关信息
        /// </summary>
        /// <param name="customerID">业主ID</param>
        /// <returns>业主扩展信息</returns>
        public CustomerExtendInfoE GetExtendInfoByCustomerID(long customerID, long precinctID, int UsingDBAccess)
        {
            // The entity is returned even when customerID is 0 or negative; in that case only
            // CustomerID is set and every total, count and list keeps its default value.
            var info = new CustomerExtendInfoE();
            info.CustomerID = customerID;
            if (info.CustomerID > 0)
            {
                var cBll = new ChargeBll();
                var bll = new Customer();
                // The deposit total is loaded on its own, so it is filled even when the
                // unpaid-charge query below does not return "0000".
                info.ChargeDepositTotal = cBll.ChargeDepositTotal(customerID); //业主待缴押金总和
                var qcEnt = new QueryChargeEntity();
                // UsingDBAccess, 0 and "3" are passed to ChargeBll as they are. The pending list
                // and its two totals are filled only when the response code is "0000".
                var paid = cBll.QueryUnPaidChargeByCustomer(customerID, precinctID, UsingDBAccess, 0, "3");
                if (paid.NWRespCode == "0000")
                {
                    info.ChargeNeedPayList = paid.Record;//待缴费用列表
                    if (info.ChargeNeedPayList != null)
                    {
                        for (int i = 0; i < info.ChargeNeedPayList.Count; i++)
                        {
                            // Items that are not ResultChargeEntity become null and are skipped.
                            // ChargeItemTypeID 1 adds to the general total and any other value
                            // adds to the delegated total; for example, bills of 100 (type 1), 30
                            // (type 2) and 20 (type 5) give General 100 and Delegate 50.
                            // BillAmount goes through CNullToDec before it is added.
                            var item = info.ChargeNeedPayList[i] as ResultChargeEntity;//待缴费用累积总额
                            if (item != null)
                            {
                                if (item.ChargeItemTypeID == 1)//一般费用
                                    info.ChargeNeedPayGeneralTotal += PublicFuction.CNullToDec(item.BillAmount);
                                else
                                    info.ChargeNeedPayDelegateTotal += PublicFuction.CNullToDec(item.BillAmount); //代办费累计总额
                            }
                        }
                    }
                }
                //关联列表信息
                info.FamilyRelationList = bll.GetFamilyRelation(PublicFuction.CNullToInt64(customerID));//家庭关系列表
                // These three lists and the family list above are loaded only when customerID is
                // positive, each through the related lookup on a separate instance.
                info.HouseList = bll.GetHouseByCustomerID(customerID);//关联房间列表
                info.ParkingSpaceList = bll.GetParkingSpace(PublicFuction.CNullToInt64(customerID));//关联车位列表
                info.ServiceList = bll.GetServiceByCustomerID(customerID);//服务事件关联列表 内含满意度评价 记录人等账户信息
                // Classifies each service by StyleCatalog after ToLower, so "W" and "w" both count
                // as repairs. Entries with a null catalog or any code other than "8", "w", "k" or
                // "j" are not counted in any total.
                if (info.ServiceList != null)
                {
                    foreach (var se in info.ServiceList)
                    {
                        if (se.StyleCatalog != null)
                        {
                            if (se.StyleCatalog.ToLower().Equals("8"))//投诉
                            {
                                info.ServiceComplaintCount += 1;
                            }
                            else if (se.StyleCatalog.ToLower().Equals("w"))//上门维修
                            {
                                info.ServiceRepaireCount += 1;
                            }
                            else if (se.StyleCatalog.ToLower().Equals("k"))//客户咨询
                            {
                                info.ServiceConsultCount += 1;
                            }
                            else if (se.StyleCatalog.ToLower().Equals("j"))//上门服务
                            {
                                info.ServiceServiceCount += 1;
                            }
                        }
                    }
                }
            }
            return info;
        }
        #endregion

        #region 获取关联的房产
        /// <summary>
        /// 获取关联的房产
        /// </summary>
        /// <param name="customerID">业主ID</param>
        /// <returns></returns>
        public List<HouseCustomerE> GetHouseByCustomerID(long customerID)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@CustomerID", SqlDbType.BigInt, 8, customerID);
            DataTable dt = new DataTable();
            // Loads the houses linked to the customer through a procedure and maps every returned
            // row to HouseCustomerE.
            ReturnCode rc = DataSource.RunProc("Crm_HouseInfo_PDAGetByCustomerID", paramList, dt);
            if (!(rc.Code > -9010))
            {
                rc.Summary = paramList.getParameter(0).Value.ToString();
            }
            return ConvertHelper<HouseCustomerE>.FillModel(dt);
        }
        #endregion

        #region 获取关联的服务案例
        /// <summary>
        /// 获取关联的服务案例
        /// </summary>
        /// <param name="customerID">业主ID</param>
        /// <returns>服务案例</returns>
        public List<ServiceCustomerE> GetServiceByCustomerID(long customerID)
        {
            // The search criteria travel as a Hashtable of parameter names to values; @UserID is
            // fixed at 1 rather than taken from the caller.
            System.Collections.Hashtable myHash = new System.Collections.Hashtable();
            myHash.Add("@CustomerID", customerID);//业主ID
            myHash.Add("@UserID", 1);//账户ID

            ServiceLib.Service service = new ServiceLib.Service();

            // ServiceLib.Service runs the search, and its table is mapped to ServiceCustomerE,
            // which GetExtendInfoByCustomerID then counts by StyleCatalog.
            DataTable dt = service.SearchService(myHash);
            return ConvertHelper<ServiceCustomerE>.FillModel(dt);
        }
        #endregion

        #region 与客户相关信息

        #region 查询业主车位
        /// <summary>
        /// 查询业主车位
        /// </summary>
        /// <returns></returns>
        public NSList<AutoRecordE> GetParkingSpace(long customerID)
        {
            AutoRecord custInfo = new AutoRecord();
            // Wraps AutoRecord's table in an NSList so the parking spaces reach callers as
            // entities.
            return new NSList<AutoRecordE>(custInfo.FindAutoRecordByCustomer(customerID));
        }
        #endregion

        #region 查询业主关联房间
        /// <summary>
        /// 查询业主关联房间
        /// </summary>
        /// <returns></returns>
        public List<HouseListE> GetHouse(long customerID)
        {
            AutoRecord custInfo = new AutoRecord();
            // Reads the customer's houses through AutoRecord and maps each row to HouseListE.
            DataTable listHouse = custInfo.FindHouseListByCustomer(customerID);
            return ConvertHelper<HouseListE>.FillModel(listHouse);
        }
        #endregion

        #region 查询业主群主信息
        /// <summary>
        /// 查询业主群主信息
        /// </summary>
        /// <returns></returns>
        public List<GroupLeaderE> GetGroupLeader(long customerID)
        {
            AutoRecord custInfo = new AutoRecord();
            // Reads the customer's group-leader rows through AutoRecord and maps them to
            // GroupLeaderE.
            DataTable dt = custInfo.FindAutoGroupLeaderByCustomer(customerID);
            return ConvertHelper<GroupLeaderE>.FillModel(dt);
        }
        #endregion

        #region 查询业主家庭关系
        /// <summary>
        /// 查询业主家庭关系
        /// </summary>
        /// <returns></returns>
        public NSList<CustomerFamilyRelationE> GetFamilyRelation(long customerID)
        {
            CustomerFamily custInfo = new CustomerFamily();
            // Reads the family members through CustomerFamily and wraps them in an NSList, the
            // list type GetExtendInfoByCustomerID stores.
            return new NSList<CustomerFamilyRelationE>(custInfo.GetFamilyMember(customerID));
        }
        #endregion
        #region 查询业主信息
        /// <summary>
        /// 查询业主信息
        /// </summary> 
        /// <returns></returns>
        public NSList<HouseOwnerE> QueryHouseOwner(string Keyword, long PrecinctID, long houseID, int PageSize, int CurrentPage)
        {
            // RecodeCount is filled through the out parameter and attached to the list, so callers
            // receive the total match count alongside one page of rows.
            int RecodeCount = 0;
            CustomerInfo custInfo = new CustomerInfo();
            DataTable dt = custInfo.QueryHouseOwnerInPrecinct(Keyword, houseID, PrecinctID, PageSize, CurrentPage, out RecodeCount);

            return new NSList<HouseOwnerE>(dt) { RecodeCount = RecodeCount };
        }
        /// <summary>
        /// 查询业主信息
        /// </summary>
        /// <returns></returns>
        public NSList<HouseOwnerE> QueryHouseOwner(HouseOwnerQueryE o)
        {
            int RecodeCount = 0;
            CustomerInfo custInfo = new CustomerInfo();
            // Takes the same paging path as the overload above, but also passes UsingDBAccess and
            // DBID, which that overload does not supply.
            DataTable dt = custInfo.QueryHouseOwnerInPrecinct(o.Keyword, o.HouseID, o.PrecinctID, o.PageSize, o.CurrentPage, o.UsingDBAccess, o.DBID, out RecodeCount);

            return new NSList<HouseOwnerE>(dt) { RecodeCount = RecodeCount };
        }

        #endregion

        #region 查询有欠费记录的业主信息
        /// <summary>
        /// 查询有欠费记录的业主信息
        /// </summary>
        /// <returns></returns>
        public NSList<HouseOwnerE> QueryUnPaidChargeHouseOwner(long PrecinctID, int PageSize, int CurrentPage)
        {
            int RecodeCount = 0;
            CustomerInfo custInfo = new CustomerInfo();
            // Same pattern as QueryHouseOwner: CustomerInfo returns one page of owners with unpaid
            // charges, and its out count becomes RecodeCount.
            DataTable dt = custInfo.QueryUnPaidChargeHouseOwner(PrecinctID, PageSize, CurrentPage, out RecodeCount);

            return new NSList<HouseOwnerE>(dt) { RecodeCount = RecodeCount };
        }

        /// <summary>
        /// 查询有欠费记录的业主信息
        /// </summary>
        /// <param name="PrecinctID"></param>
        /// <returns></returns>
        public NSList<HouseOwnerE> QueryUnPaidChargeHouseOwner(string Keyword, long PrecinctID, long houseID, int PageSize, int CurrentPage)
        {
            int RecodeCount = 0;
            CustomerInfo custInfo = new CustomerInfo();
            // Adds a keyword and house filter to the project-only overload above; the out count
            // again becomes RecodeCount.
            DataTable dt = custInfo.QueryUnPaidChargeHouseOwner(Keyword, PrecinctID, houseID, PageSize, CurrentPage, out RecodeCount);

            return new NSList<HouseOwnerE>(dt) { RecodeCount = RecodeCount };
        }

        /// <summary>
        /// 查询有欠费记录的业主信息
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public NSList<HouseOwnerE> QueryUnPaidChargeHouseOwner(HouseOwnerQueryE o)
        {
            int RecodeCount = 0;
            CustomerInfo custInfo = new CustomerInfo();
            // Takes all filters from the query entity, including UsingDBAccess and DBID, in the
            // order the CustomerInfo overload expects.
            DataTable dt = custInfo.QueryUnPaidChargeHouseOwner(o.Keyword, o.PrecinctID, o.HouseID, o.PageSize, o.CurrentPage, o.UsingDBAccess, o.DBID, out  RecodeCount);

            return new NSList<HouseOwnerE>(dt) { RecodeCount = RecodeCount };
        }
        #endregion

        #region 查询投诉中的业主信息
        /// <summary>
        /// 查询投诉中的业主信息
        /// </summary>
        /// <returns></returns>
        public NSList<HouseOwnerE> QueryComplaintedHouseOwner(long PrecinctID, int PageSize, int CurrentPage)
        {
            int RecodeCount = 0;
            CustomerInfo custInfo = new CustomerInfo();
            // Returns one page of owners in the project who have a complaint in progress, with the
            // total from the out parameter.
            DataTable dt = custInfo.QueryComplaintedHouseOwner(PrecinctID, PageSize, CurrentPage, out RecodeCount);

            return new NSList<HouseOwnerE>(dt) { RecodeCount = RecodeCount };
        }
        #endregion

        #region 查询维修中的业主信息
        /// <summary>
        /// 查询维修中的业主信息
        /// </summary>
        /// <returns></returns>
        public NSList<HouseOwnerE> QueryRepairedHouseOwner(long PrecinctID, int PageSize, int CurrentPage)
        {
            int RecodeCount = 0;
            CustomerInfo custInfo = new CustomerInfo();
            // Returns one page of owners with repairs in progress, counted the same way.
            DataTable dt = custInfo.QueryRepairedHouseOwner(PrecinctID, PageSize, CurrentPage, out RecodeCount);

            return new NSList<HouseOwnerE>(dt) { RecodeCount = RecodeCount };
        }
        #endregion

        #region 查询装修中的业主信息
        /// <summary>
        /// 查询装修中的业主信息
        /// </summary>
        /// <returns></returns>
        public NSList<HouseOwnerE> QueryInDecorateHouseOwner(long PrecinctID, int PageSize, int CurrentPage)
        {
            int RecodeCount = 0;
            CustomerInfo custInfo = new CustomerInfo();
            // Returns one page of owners with renovation in progress, counted the same way.
            DataTable dt = custInfo.QueryInDecorateHouseOwner(PrecinctID, PageSize, CurrentPage, out RecodeCount);

            return new NSList<HouseOwnerE>(dt) { RecodeCount = RecodeCount };
        }
        #endregion
        #endregion

        #region 查询头部客户信息
        /// <summary>
        /// 查询头部客户信息
        /// </summary>
        /// <param name="KeywordType">关键字类型 -- 1:业主姓名 -- 2:业主手机号</param>
        /// <param name="Keyword">关键字</param>
        /// <param name="PrecinctID">所属项目ID</param>
        /// <returns></returns>
        public NSList<CustomerE> SearchTopCustomerHouse(int KeywordType, string Keyword, long PrecinctID)
        {
            // Despite its name, the called overload lets KeywordType decide which field is
            // searched: 1 searches the owner name, 2 the phone number, and any other value the
            // house name or HelpInput.
            NSList<CustomerE> customers = SearchTopCustomerHouseByCustomerName(KeywordType, Keyword, PrecinctID);//先执行查询操作

            return customers;
        }

        /// <summary>
        /// 生成关键字查询参数
        /// </summary>
        /// <param name="Keyword"></param>
        /// <returns></returns>
        private ParameterList GetKeywordParamList(string Keyword)
        {
            ParameterList paramList = new ParameterList();
            // A null keyword is bound as an empty string, so a pattern such as '%' + '' + '%'
            // matches every non-null value, and a null keyword effectively removes the filter.
            paramList.addParameter("@Keyword", SqlDbType.NVarChar, 0, Keyword ?? string.Empty);
            return paramList;
        }

        /// <summary>
        /// 查询头部业主信息（业主姓名）
        /// </summary>
        /// <param name="Keyword"></param>
        /// <param name="PrecinctID"></param>
        /// <returns></returns>
        private NSList<CustomerE> SearchTopCustomerHouseByCustomerName(int KeywordType, string Keyword, long PrecinctID)
        {
            string strWhere = string.Empty;
            // KeywordType 1 matches the name anywhere, 2 matches the phone as a prefix, and every
            // other value matches house name or HelpInput anywhere. For example, type 2 with "138"
            // gives MobilePhone LIKE '138%'.
            if (KeywordType == 1)
            {
                strWhere = "AND ci.CustomerName LIKE '%' + @Keyword + '%'";
            }
            else if (KeywordType == 2)
            {
                strWhere = " AND ii.MobilePhone LIKE @Keyword + '%'";
            }
            else
            {
                strWhere = " AND (hi.HouseName LIKE '%' + @Keyword + '%' OR ri.HelpInput LIKE '%' + @Keyword + '%')";
            }

            // The first pass lists sold houses in the project (joined through
            // Wygl_Tenement_Sales). MobilePhone comes from the individual record when CustomerKind
            // is 1, from the group link phone when it is 2, and is '' otherwise. PrecinctID, a
            // long, is written into the SQL text, while the keyword stays a bound parameter.
            string strSql = @" SELECT top 20 ci.ID,CASE WHEN ISNULL(ci.CustomerKind, 0) = 1 THEN ii.MobilePhone WHEN ISNULL(ci.CustomerKind, 0) = 2 THEN ig.LinkPhone ELSE '' END AS MobilePhone,
                        ci.CustomerName,hi.ID AS HouseID,hi.HouseName,ci.id as CustomerID
                        FROM CRM_HouseInfo hi WITH(NOLOCK),dbo.CRM_RoomInfo ri WITH(NOLOCK),dbo.Wygl_Tenement_Sales ts WITH(NOLOCK),dbo.Wygl_Tenement_CustomerInfo ci WITH(NOLOCK)
                        LEFT JOIN dbo.Wygl_Tenement_IndividualInfo ii WITH(NOLOCK) ON ii.CustomerID = ci.ID
                        LEFT JOIN dbo.Wygl_Tenement_GroupInfo ig WITH ( NOLOCK ) ON ig.CustomerID = ci.ID
                        WHERE hi.ID=ts.HouseID AND ts.CustomerID = ci.ID AND ri.HouseID=hi.ID AND ri.PrecinctID=" + PrecinctID + strWhere;
            strSql += " ORDER BY hi.OrderStr";
            DataTable dt = new DataTable();
            DataSource.Query(strSql, GetKeywordParamList(Keyword), dt);

            NSList<CustomerE> customers = null;
            // customers stays null when the first pass finds no rows; the fallback below replaces
            // that null.
            if (dt.Rows.Count > 0)
            {
                customers = new NSList<CustomerE>(dt);
            }

            // Tops the result up to 20 rows: the fallback asks for 20 minus the rows already
            // found, so 14 matches lead to "top 6", and no matches lead to "top 20".
            if (customers == null || customers.Count < 20)
            {
                // By default the renter customer is left-joined, so houses without a current
                // renter still appear, with CustomerName '' and CustomerID 0 via ISNULL. When the
                // system parameter returns "1", the join becomes inner, so only houses with a
                // renter customer are listed.
                string strJion = @" left JOIN dbo.Wygl_Tenement_CustomerInfo ci WITH(NOLOCK) ON ts.RentCustomerID = ci.ID";//房产出租未到期查询
                if (new SystemParamValue().getParamValue("60203006", "24") == "1")
                {
                    strJion = @"inner JOIN dbo.Wygl_Tenement_CustomerInfo ci WITH(NOLOCK) ON ts.RentCustomerID = ci.ID";//出租查询
                }
                // The second pass starts from every house in the project and joins RentMaster rows
                // with IsCeased=1, reusing the alias ts for a different table than in the first
                // pass.
                strSql = @" SELECT top " + (20 - (customers == null ? 0 : customers.Count)) + @" hi.HouseName,hi.ID AS HouseID, CASE WHEN ISNULL(ci.CustomerKind,0)=1 THEN ISNULL(ii.MobilePhone,'') WHEN ISNULL(ci.CustomerKind,0)=2 THEN ISNULL(ig.LinkPhone,'') ELSE '' END AS MobilePhone,
                            ISNULL(ci.CustomerName,'') AS CustomerName,ISNULL(ci.ID,0) AS CustomerID
                            FROM CRM_HouseInfo hi WITH(NOLOCK) 
                            INNER JOIN dbo.CRM_RoomInfo ri WITH(NOLOCK) ON hi.id=ri.HouseID
                            left JOIN dbo.Wygl_Tenement_RentMaster ts WITH(NOLOCK) ON ts.HouseID=hi.ID AND ts.IsCeased=1 " + strJion + @"
                            LEFT JOIN dbo.Wygl_Tenement_IndividualInfo ii WITH(NOLOCK) ON ii.CustomerID = ci.ID 
                            LEFT JOIN dbo.Wygl_Tenement_GroupInfo ig WITH(NOLOCK) ON ig.CustomerID = ci.ID 
                            WHERE ri.PrecinctID=" + PrecinctID + strWhere;
                strSql += " ORDER BY hi.OrderStr";
                DataTable dt2 = new DataTable();
                // Runs the fallback with a fresh parameter list, because GetKeywordParamList
                // builds a new one on each call.
                DataSource.Query(strSql, GetKeywordParamList(Keyword), dt2);
                NSList<CustomerE> customers2 = new NSList<CustomerE>(dt2);

                // Fallback rows are appended after the first pass without removing duplicates, so
                // the same house can appear twice. The method does not return null: if the first
                // pass was empty, the fallback list, possibly empty, takes its place.
                if (customers == null)
                {
                    customers = customers2;
                }
                else
                {
                    customers.AddRange(customers2);
                }
            }
            return customers;
        }

        /// <summary>
        /// 查询头部业主信息（房屋名称）
        /// </summary>
        /// <param name="Keyword"></param>
        /// <param name="PrecinctID"></param>
        /// <returns></returns>
        private NSList<CustomerE> SearchTopCustomerHouseByHouseName(string Keyword, long PrecinctID)
        {
            // Applies the sales-then-rent two-pass pattern to house name or HelpInput with a limit
            // of 8. There is no system-parameter switch, and neither pass has an ORDER BY.
            string strSql = @" SELECT top 8 ci.ID,CASE WHEN ISNULL(ci.CustomerKind, 0) = 1 THEN ii.MobilePhone WHEN ISNULL(ci.CustomerKind, 0) = 2 THEN ig.LinkPhone ELSE '' END AS MobilePhone,ci.CustomerName,hi.ID AS HouseID,hi.HouseName,ci.id as CustomerID  FROM CRM_HouseInfo hi WITH(NOLOCK),dbo.CRM_RoomInfo ri WITH(NOLOCK),dbo.Wygl_Tenement_Sales ts WITH(NOLOCK),dbo.Wygl_Tenement_CustomerInfo ci WITH(NOLOCK)  LEFT JOIN dbo.Wygl_Tenement_IndividualInfo ii WITH(NOLOCK) ON ii.CustomerID = ci.ID LEFT JOIN dbo.Wygl_Tenement_GroupInfo ig WITH ( NOLOCK ) ON ig.CustomerID = ci.ID WHERE hi.ID=ts.HouseID" +
                            " AND ts.CustomerID = ci.ID AND ri.HouseID=hi.ID AND ri.PrecinctID=" + PrecinctID + @" AND (hi.HouseName LIKE '%' + @Keyword + '%' OR ri.HelpInput LIKE '%' + @Keyword + '%')";
            DataTable dt = new DataTable();
            DataSource.Query(strSql, GetKeywordParamList(Keyword), dt);

            NSList<CustomerE> customers = null;
            if (dt.Rows.Count > 0)
            {
                customers = new NSList<CustomerE>(dt);
            }

            // Tops the result up to 8; for example, 3 matches from the sales pass give "top 5" for
            // the rent pass.
            if (customers == null || customers.Count < 8)
            {
                strSql = @" SELECT top " + (8 - (customers == null ? 0 : customers.Count)) + @" hi.HouseName,hi.ID AS HouseID, CASE WHEN ISNULL(ci.CustomerKind,0)=1 THEN ISNULL(ii.MobilePhone,'') WHEN ISNULL(ci.CustomerKind,0)=2 THEN ISNULL(ig.LinkPhone,'') ELSE '' END AS MobilePhone,
                            ISNULL(ci.CustomerName,'') AS CustomerName,ISNULL(ci.ID,0) AS CustomerID
                            FROM CRM_HouseInfo hi WITH(NOLOCK) 
                            INNER JOIN dbo.CRM_RoomInfo ri WITH(NOLOCK) ON hi.id=ri.HouseID
                            left JOIN dbo.Wygl_Tenement_RentMaster ts WITH(NOLOCK) ON ts.HouseID=hi.ID AND ts.IsCeased=1
                            LEFT JOIN dbo.Wygl_Tenement_CustomerInfo ci WITH(NOLOCK) ON ts.RentCustomerID = ci.ID
                            LEFT JOIN dbo.Wygl_Tenement_IndividualInfo ii WITH(NOLOCK) ON ii.CustomerID = ci.ID
                            LEFT JOIN dbo.Wygl_Tenement_GroupInfo ig WITH(NOLOCK) ON ig.CustomerID = ci.ID  WHERE ri.PrecinctID=" + PrecinctID + @" AND (hi.HouseName LIKE '%' + @Keyword + '%' OR ri.HelpInput LIKE '%' + @Keyword + '%')";
                DataTable dt2 = new DataTable();
                DataSource.Query(strSql, GetKeywordParamList(Keyword), dt2);
                // As in the 20-row search, the fallback list replaces a null first result or is
                // appended to it.
                NSList<CustomerE> customers2 = new NSList<CustomerE>(dt2);

                if (customers == null)
                {
                    customers = customers2;
                }
                else
                {
                    customers.AddRange(customers2);
                }
            }
            return customers;
        }

        /// <summary>
        /// 查询头部业主信息（业主手机号码）
        /// </summary>
        /// <param name="Keyword"></param>
        /// <param name="PrecinctID"></param>
        /// <returns></returns>
        private NSList<CustomerE> SearchTopCustomerHouseByMobilePhone(string Keyword, long PrecinctID)
        {
            // Searches phone prefixes among sold houses, limiting the project by an AncestorID
            // that starts with "|0|" followed by PrecinctID, and runs without NOLOCK hints.
            string strSql = @" SELECT  top 8  ci.ID,ii.MobilePhone,ci.CustomerName,hi.ID AS HouseID,hi.HouseName,ii.CustomerID as CustomerID FROM CRM_HouseInfo hi,dbo.Wygl_Tenement_Sales ts,dbo.Wygl_Tenement_CustomerInfo ci LEFT JOIN dbo.Wygl_Tenement_IndividualInfo ii ON ii.CustomerID = ci.ID WHERE  hi.ID=ts.HouseID and hi.AncestorID LIKE '|0|" + PrecinctID + "%' AND ts.CustomerID = ci.ID AND ii.MobilePhone LIKE @Keyword + '%'";
            DataTable dt = new DataTable();
            DataSource.Query(strSql, GetKeywordParamList(Keyword), dt);

            NSList<CustomerE> customers = null;
            if (dt.Rows.Count > 0)
            {
                customers = new NSList<CustomerE>(dt);
            }

            if (customers == null || customers.Count < 8)
            {
                // The fallback ignores houses and takes customers whose ci.PrecinctID equals the
                // project, returning HouseID 0 and an empty HouseName for each.
                strSql = @"SELECT top " + (8 - (customers == null ? 0 : customers.Count)) +
                         @" ci.CustomerName,ii.MobilePhone,0 as HouseID,'' as HouseName FROM dbo.Wygl_Tenement_CustomerInfo ci LEFT JOIN dbo.Wygl_Tenement_IndividualInfo ii ON ii.CustomerID = ci.ID WHERE ii.MobilePhone LIKE @Keyword + '%' AND ci.PrecinctID ="
                         + PrecinctID;
                DataTable dt2 = new DataTable();
                DataSource.Query(strSql, GetKeywordParamList(Keyword), dt2);
                NSList<CustomerE> customers2 = new NSList<CustomerE>(dt2);
                // The fallback list replaces a null first result or is appended to it, capped at 8
                // rows in total.
                if (customers == null)
                {
                    customers = customers2;
                }
                else
                {
                    customers.AddRange(customers2);
                }
            }
            return customers;
        }

        /// <summary>
        /// 查询头部业主信息（业主姓名）
        /// </summary>
        /// <param name="Keyword"></param>
        /// <param name="PrecinctID"></param>
        /// <returns></returns>
        private NSList<CustomerE> SearchTopCustomerHouseByCustomerName(string Keyword, long PrecinctID)
        {
            // Matches the name anywhere among sold houses in the project, limited by the same
            // AncestorID prefix as the phone search.
            string strSql = @" SELECT  top 8  ci.ID,ii.MobilePhone,ci.CustomerName,hi.ID AS HouseID,hi.HouseName,ii.CustomerID as CustomerID FROM CRM_HouseInfo hi,dbo.Wygl_Tenement_Sales ts,dbo.Wygl_Tenement_CustomerInfo ci LEFT JOIN dbo.Wygl_Tenement_IndividualInfo ii ON ii.CustomerID = ci.ID WHERE  hi.ID=ts.HouseID and hi.AncestorID LIKE '|0|" + PrecinctID + "%' AND ts.CustomerID = ci.ID AND CustomerName LIKE '%' + @Keyword + '%'";
            DataTable dt = new DataTable();
            DataSource.Query(strSql, GetKeywordParamList(Keyword), dt);

            NSList<CustomerE> customers = null;
            if (dt.Rows.Count > 0)
            {
                customers = new NSList<CustomerE>(dt);
            }

            // Runs a second query only when fewer than 8 rows were found, asking for the
            // remainder.
            if (customers == null || customers.Count < 8)
            {
                strSql = @"SELECT top " + (8 - (customers == null ? 0 : customers.Count)) +
                         @",  ii.MobilePhone,ci.CustomerName,hi.ID AS HouseID,hi.HouseName FROM  CRM_HouseInfo,dbo.Wygl_Tenement_CustomerInfo ci  LEFT JOIN dbo.Wygl_Tenement_IndividualInfo ii ON ii.CustomerID = ci.ID hi where hi.ID=ci.PrecinctID and ci.PrecinctID=" +
                         PrecinctID +
                         " and AND CustomerName LIKE '%' + @Keyword + '%'";

                DataTable dt2 = new DataTable();
                DataSource.Query(strSql, GetKeywordParamList(Keyword), dt2);
                NSList<CustomerE> customers2 = new NSList<CustomerE>(dt2);
                // Merges the two result sets in the same way as the other header searches.
                if (customers == null)
                {
                    customers = customers2;
                }
                else
                {
                    customers.AddRange(customers2);
                }
            }
            return customers;
        }
        #endregion

        /// <summary>
        /// 获取业主所有房屋
        /// </summary>
        /// <param name="o"></param>
        public List<GetCustomerH> GetCustomerHouse(string customerID, int HouseType, Int64 CustomerAuditID, string HouseName, Int64 ItemID)
        {
            // customerID arrives as a string and goes to CustomerInfo unchanged, along with the
            // audit and item filters.
            DataTable dt = new CustomerInfo().GetCustomerHouse(customerID, HouseType, CustomerAuditID, HouseName, ItemID);

            return ConvertHelper<GetCustomerH>.FillModel(dt);
        }
        /// <summary>
        /// 业主基本信息查询
        /// </summary>
        /// <param name="customerID"></param>
        /// <param name="CustomerAuditID"></param>
        /// <returns></returns>
        public List<GetCustomerInfo> GetCustomerInfo(string customerID, Int64 CustomerAuditID, int Source, string HouseName, int isChoiceAgain, Int64 ItemID)
        {
            // Passes Source and isChoiceAgain through unchanged; CustomerInfo uses them to choose
            // which record it reads.
            DataTable dt = new CustomerInfo().GetCustomerInfo(customerID, CustomerAuditID, Source, HouseName, isChoiceAgain, ItemID);

            return ConvertHelper<GetCustomerInfo>.FillModel(dt);

        }
        /// <summary>
        /// 获取家庭成员
        /// </summary>
        /// <param name="customerID"></param>
        /// <param name="CustomerAuditID"></param>
        /// <returns></returns>
        public List<GetCustomerFamily> GetCustomerFamilys(string customerID, Int64 CustomerAuditID)
        {
            // Family members are read for the customer or audit ID and mapped to
            // GetCustomerFamily, the same type SaveCustomerFamily receives.
            DataTable dt = new CustomerInfo().GetCustomerFamilys(customerID, CustomerAuditID);

            return ConvertHelper<GetCustomerFamily>.FillModel(dt);
        }
        /// <summary>
        /// 获取对应客户车位
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public List<GetCustomerCar> GetCustomerCars(string customerID, Int64 CustomerAuditID, Int64 ItemID)
        {
            // Cars are read and mapped to GetCustomerCar, the same type SaveCustomerCar receives.
            DataTable dt = new CustomerInfo().GetCustomerCars(customerID, CustomerAuditID, ItemID);

            return ConvertHelper<GetCustomerCar>.FillModel(dt);
        }
        /// <summary>
        /// Produces a verification number for a phone and returns it as one NumberResponse. An
        /// empty phone throws before the try block, so it reaches the caller as an exception rather
        /// than a "4000" response.
        /// </summary>
        public ResponseData GetCustomerVerifyCode(UserE_GetMobilePhone queryEntity)
        {
            ResponseData rData = new ResponseData();
            rData.Record = new List<object>();

            //默认返回成功信息
            rData.NWRespCode = "0000";
            rData.NWErrMsg = "处理成功！";

            if (String.IsNullOrEmpty(queryEntity.MobilePhone))
            {
                throw new Exception("手机号码不能为空");
            }

            try
            {
                SystemBase.SystemUsers Users = new SystemBase.SystemUsers();
                // "1" is passed to SystemUsers unchanged; the number it returns becomes the only
                // record.
                string Number = Users.GetCustomerVerifyCode(queryEntity, "1");
                rData.RecordCount = 1; //数据总行数
                NumberResponse Response = new NumberResponse();
                Response.Number = Number;
                rData.Record.Add(Response);  //数据包体
            }
            catch (Exception ex)
            {
                // Failures raised inside SystemUsers become "4000" responses that carry the
                // exception text.
                rData.NWRespCode = "4000";
                rData.NWErrMsg = "处理失败：" + ex.Message;
            }
            return rData;
        }
        /// <summary>
        /// 手机端查询业主状态
        /// </summary>
        /// <param name="MobilePhone"></param>
        /// <param name="ItemID"></param>
        /// <param name="Number"></param>
        /// <returns></returns>
        public List<CustomerGETResponse> GetCustomerState(string MobilePhone, Int64 ItemID, string Number)
        {
            // The phone, item and number are handed to CustomerInfo, and the rows it returns are
            // mapped to CustomerGETResponse.
            DataTable dt = new CustomerInfo().GetCustomerState(MobilePhone, ItemID, Number);
            return ConvertHelper<CustomerGETResponse>.FillModel(dt);
        }
        /// <summary>
        /// 创建第一笔业主待审核数据
        /// </summary>
        public Int64 CreateCustomerInfoAudit(string CustomerID)
        {
            // Returns the CustomerAuditID from the first row that CustomerInfo returns, or 0 when
            // no rows come back; the detail save methods key their updates on this ID.
            DataTable dt = new CustomerInfo().CreateCustomerInfoAudit(CustomerID);
            if (dt.Rows.Count > 0)
            {
                return Convert.ToInt64(dt.Rows[0]["CustomerAuditID"]);
            }
            return 0;

        }
        /// <summary>
        /// 查询业主列表
        /// </summary>
        /// <param name="QueryType">1小区 2楼栋3单元4楼层5房间</param>
        /// <param name="QueryContent"></param>
        /// <returns></returns>
        public List<SearchCustomerListResponse> SearchCustomerList(int QueryType, string QueryContent, string HouseName, int PageIndex, int PageSize)
        {
            // Returns one page of matches; SearchCustomerListCount takes the same arguments, so a
            // page and its total can be built from identical filters.
            DataTable dt = new CustomerInfo().SearchCustomerList(QueryType, QueryContent, HouseName, PageIndex, PageSize);
            return ConvertHelper<SearchCustomerListResponse>.FillModel(dt);
        }
        public int SearchCustomerListCount(int QueryType, string QueryContent, string HouseName, int PageIndex, int PageSize)
        {
            // Receives the paging values too, even though its result is a count.
            return new CustomerInfo().SearchCustomerListCount(QueryType, QueryContent, HouseName, PageIndex, PageSize);
        }
        /// <summary>
        /// 获取工作信息
        /// </summary>
        /// <param name="customerID"></param>
        /// <param name="CustomerAuditID"></param>
        /// <returns></returns>
        public List<GetCustomerWorkResponse> GetCustomerWork(string customerID, Int64 CustomerAuditID)
        {
            DataTable dt = new CustomerInfo().GetCustomerWork(customerID, CustomerAuditID);
            return ConvertHelper<GetCustomerWorkResponse>.FillModel(dt);
        }
        /// <summary>
        /// 获取业主描述与附件
        /// </summary>
        /// <param name="customerID"></param>
        /// <param name="CustomerAuditID"></param>
        /// <returns></returns>

        public List<GetCustomerDescribeResponse> GetCustomerDescribe(string customerID, Int64 CustomerAuditID)
        {
            // Maps the rows by hand instead of with ConvertHelper. Convert.ToInt64 and
            // Convert.ToInt32 throw on a DBNull FileID or Flag, while ToString on DBNull gives an
            // empty string.
            List<GetCustomerDescribeResponse> result = new List<GetCustomerDescribeResponse>();
            DataTable dt = new CustomerInfo().GetCustomerDescribe(customerID, CustomerAuditID);
            foreach (DataRow dr in dt.Rows)
            {
                GetCustomerDescribeResponse item = new GetCustomerDescribeResponse();
                item.FileID = Convert.ToInt64(dr["FileID"]);
                item.Describe = dr["Describe"].ToString();
                item.Flag = Convert.ToInt32(dr["Flag"]);
                item.UserName = dr["UserName"].ToString();
                item.UserID = dr["UserID"].ToString();
                item.CreateDate = dr["CreateDate"].ToString();
                // Each description row runs another query for its attachments, so N rows cost N
                // further round trips.
                item.List = GetFileList(item.FileID);
                result.Add(item);
            }
            return result;
        }
        public List<FileList> GetFileList(Int64 fileID)
        {
            // Maps the attachments for one FileID to FileList entries.
            DataTable dt = new CustomerInfo().GetFileList(fileID);
            return ConvertHelper<FileList>.FillModel(dt);
        }

        /// <summary>
        /// 获取房产的可出售情况
        /// </summary>
        /// <returns></returns>
        public List<GetHouseStateResponse> GetHouseState(string houseName)
        {
            // Passes the house name to CustomerInfo and maps each row to GetHouseStateResponse.
            DataTable dt = new CustomerInfo().GetHouseState(houseName);
            return ConvertHelper<GetHouseStateResponse>.FillModel(dt);
        }


        /// <summary>
        /// 获取业主的个人兴趣爱好
        /// </summary>
        /// <param name="areaType"></param>
        /// <param name="parentAreaName"></param>
        /// <returns></returns>
        public List<CustomerAreaResponse> GetCustomerArea(int areaType, string parentAreaName)
        {
            // Forwards the area type and parent name, then maps each row to CustomerAreaResponse.
            DataTable dt = new CustomerInfo().GetCustomerArea(areaType, parentAreaName);
            return ConvertHelper<CustomerAreaResponse>.FillModel(dt);
        }

        /// <summary>
        /// 生成一行参数化的SELECT语句，并把各列的值加入参数列表
        /// </summary>
        /// <param name="paramList"></param>
        /// <param name="row"></param>
        /// <param name="values"></param>
        /// <returns></returns>
        private static string SelectRow(ParameterList paramList, int row, params object[] values)
        {
            // For row 2 with three values this returns "select @Row2_0,@Row2_1,@Row2_2" and adds
            // those three parameters to the list. Row and column indexes keep names unique, so
            // many rows can share one ParameterList, but callers must not reuse a row number
            // within the same list.
            StringBuilder sb = new StringBuilder("select ");
            for (int i = 0; i < values.Length; i++)
            {
                string name = "@Row" + row + "_" + i;
                // Every value is bound as NVarChar text; SQL Server converts it to the @tmp column
                // type on insert, so text that cannot convert (a letter in a bigint column, for
                // example) makes that insert fail.
                paramList.addParameter(name, SqlDbType.NVarChar, 0, SqlValue(values[i]));
                sb.Append(i == 0 ? "" : ",").Append(name);
            }
            return sb.ToString();
        }

        /// <summary>
        /// 保存业主房产
        /// </summary>
        /// <returns></returns>
        public ResponseData SaveCustomerHouse(SaveCustomerH o, Int64 UserID)
        {
            StringBuilder ss = new StringBuilder();
            DataTable dt = new DataTable();
            ResponseData rs = new ResponseData();
            string houseIDAr = string.Empty; Int64 customerAuditID = o.CustomerAuditID;
            // Joins the HouseIDs with commas and trims the trailing comma, so IDs 5 and 9 become
            // "5,9". An item that is not a GetCustomerH becomes null through the as-cast, and
            // reading its HouseID then throws.
            foreach (var item in o.List)
            {
                GetCustomerH regCust = item as GetCustomerH;
                houseIDAr += regCust.HouseID + ",";
            }
            if (!string.IsNullOrEmpty(houseIDAr))
            {
                houseIDAr = houseIDAr.Substring(0, houseIDAr.Length - 1);
            }
            // Rebinding (isChoiceAgain 1) asks the procedure for the audit ID to use for this
            // customer, item and set of houses, instead of the ID in the request.
            if (o.isChoiceAgain == 1)//换绑
            {
                DataTable dt2 = new DataTable();
                ParameterList paramList = new ParameterList();
                paramList.addParameter("@CustomerID", SqlDbType.BigInt, 8, o.CustomerID);
                paramList.addParameter("@ItemID", SqlDbType.BigInt, 8, o.ItemID);
                paramList.addParameter("@HouseIDs", SqlDbType.VarChar, 400, houseIDAr);

                DataSource.RunProc("Wygl_Tenement_GetNewCustomerAuditID", paramList, dt2);
                paramList.clareParameters();
                // If the procedure returns no row, customerAuditID keeps the value from the
                // request. The value -9999 stops the save before anything is written, returning
                // "0001".
                if (dt2 != null && dt2.Rows.Count > 0)
                {
                    customerAuditID = Convert.ToInt64(dt2.Rows[0]["CustomerAuditID"]);
                    if (customerAuditID == -9999)
                    {
                        rs.NWRespCode = "0001";
                        rs.NWErrMsg = "多套房产分别多个待审核ID";
                        return rs;
                    }
                }
            }
            ParameterList saveParams = new ParameterList();
            // @HouseType is added before the row parameters. The batch uses it for its DELETE
            // filter and its type check, while each row carries its own copy of HouseType.
            saveParams.addParameter("@HouseType", SqlDbType.NVarChar, 0, SqlValue(o.HouseType));
            int row = 0;
            foreach (var item in o.List)
            {
                GetCustomerH regCust = item as GetCustomerH;
                // Plain Union removes identical rows, so two list entries with the same values
                // insert only one audit house row.
                if (ss.Length > 0)
                {
                    ss.Append(" Union ");
                }
                ss.Append(SelectRow(saveParams, row++, customerAuditID, regCust.HouseID, o.HouseType, regCust.Flag, regCust.HouseName));
            }

            string rows = string.Empty;
            // With an empty list no rows are inserted, yet the batch still deletes the existing
            // audit houses of that type, which clears them.
            if (ss.Length > 0)
            {
                rows = @" DECLARE @tmp table(CustomerAuditID bigint,HouseID bigint,HouseType int,Flag int,HouseName varchar(200)) 
 insert into @tmp(CustomerAuditID,HouseID,HouseType,Flag,HouseName) " + ss.ToString() + @" 
 insert into Wygl_Tenement_HouseAudit(CustomerAuditID,HouseID,HouseType,Flag,HouseName) 
 select * from @tmp  
";
            }
            // Runs as one transaction with XACT_ABORT ON, so a runtime error rolls back the delete
            // and insert together. After replacing the house rows, when HouseType is '2' or the
            // audit has Source=1, it checks for another pending audit for the same customer: if
            // one exists it selects a row, and otherwise it resets this audit's AuditState to 0.
            string query = @"SET XACT_ABORT ON 
begin transaction 
DELETE Wygl_Tenement_HouseAudit WHERE CustomerAuditID=" + customerAuditID + @" AND HouseType=@HouseType 
DECLARE @HType Char(2) 
" + rows + @"SET @HType=@HouseType 
 IF @HType='2' OR EXISTS( SELECT 1 FROM Wygl_Tenement_CustomerInfoAudit WHERE CustomerAuditID='" + customerAuditID + @"' AND Source=1)
 BEGIN  
DECLARE @CustomerID BIGINT 
 SELECT @CustomerID=CustomerID FROM Wygl_Tenement_CustomerInfoAudit WHERE CustomerAuditID='" + customerAuditID + @"' AND Source=1  
 IF EXISTS( SELECT 1 FROM Wygl_Tenement_CustomerInfoAudit WHERE CustomerID=@CustomerID AND @CustomerID<>0 AND AuditState=0 AND CustomerAuditID<>" + customerAuditID + @")
 BEGIN  
 select 1  
 END 
 ELSE  
 BEGIN  
 UPDATE Wygl_Tenement_CustomerInfoAudit set AuditState=0  WHERE 1=1 AND CustomerAuditID='" + customerAuditID + @"' 
 END  
 END  
 commit transaction " + @"
";
            ReturnCode rc = DataSource.Query(query, saveParams, dt);
            // A returned row means the pending-audit check fired. The house rows were already
            // replaced and committed; only the AuditState update was skipped.
            if (dt != null && dt.Rows.Count > 0)
            {
                rc.Code = -115;
                rc.Message = @"该业主已存在待审核数据!";
            }
            GetCustomerAuditIDResponse spack = new GetCustomerAuditIDResponse();
            spack.CustomerAuditID = customerAuditID;
            // Only code 100 is reported as "0000"; any other code, including -115, is sent as its
            // decimal string, with rc.Message as the text.
            rs.NWRespCode = (rc.Code == 100) ? "0000" : rc.Code.ToString();
            rs.NWErrMsg = rc.Message;
            rs.Record = new List<object>();
            // A rebinding call returns the audit ID that was used, so the client can continue with
            // it; other calls return the ReturnCode itself.
            if (o.isChoiceAgain == 1)//换绑
            {
                rs.Record.Add(spack);
            }
            else
            {
                rs.Record.Add(rc);
            }
            return rs;
        }


        /// <summary>
        /// 保存业主基本信息
        /// </summary>
        /// <returns></returns>
        public ReturnCode SaveCustomerInfo(GetCustomerInfo o, Int64 UserID)
        {
            DataTable dt = new DataTable();
            ParameterList paramList = new ParameterList();
            // Every field goes through SqlValue, so a null property is stored as an empty string
            // rather than NULL.
            paramList.addParameter("@CustomerName", SqlDbType.NVarChar, 0, SqlValue(o.CustomerName));
            paramList.addParameter("@Gender", SqlDbType.NVarChar, 0, SqlValue(o.Gender));
            paramList.addParameter("@Birthday", SqlDbType.NVarChar, 0, SqlValue(o.Birthday));
            paramList.addParameter("@Nationality", SqlDbType.NVarChar, 0, SqlValue(o.Nationality));
            paramList.addParameter("@EthnicGroup", SqlDbType.NVarChar, 0, SqlValue(o.EthnicGroup));
            paramList.addParameter("@NativePlace", SqlDbType.NVarChar, 0, SqlValue(o.NativePlace));
            paramList.addParameter("@IsMarriage", SqlDbType.NVarChar, 0, SqlValue(o.IsMarriage));
            paramList.addParameter("@EduLevel", SqlDbType.NVarChar, 0, SqlValue(o.EduLevel));
            paramList.addParameter("@IDType", SqlDbType.NVarChar, 0, SqlValue(o.IDType));
            paramList.addParameter("@IDNumber", SqlDbType.NVarChar, 0, SqlValue(o.IDNumber));
            paramList.addParameter("@FamilyProvinceCity", SqlDbType.NVarChar, 0, SqlValue(o.FamilyProvinceCity));
            paramList.addParameter("@ResidencePlace", SqlDbType.NVarChar, 0, SqlValue(o.ResidencePlace));
            paramList.addParameter("@AddressProvinceCity", SqlDbType.NVarChar, 0, SqlValue(o.AddressProvinceCity));
            paramList.addParameter("@Address", SqlDbType.NVarChar, 0, SqlValue(o.Address));
            paramList.addParameter("@LinkMan", SqlDbType.NVarChar, 0, SqlValue(o.LinkMan));
            paramList.addParameter("@HurryPhone", SqlDbType.NVarChar, 0, SqlValue(o.HurryPhone));
            paramList.addParameter("@ProvinceID", SqlDbType.NVarChar, 0, SqlValue(o.ProvinceID));
            paramList.addParameter("@CityID", SqlDbType.NVarChar, 0, SqlValue(o.CityID));
            paramList.addParameter("@CountryID", SqlDbType.NVarChar, 0, SqlValue(o.CountryID));
            paramList.addParameter("@FileID", SqlDbType.NVarChar, 0, SqlValue(o.FileID));
            paramList.addParameter("@MobilePhone", SqlDbType.NVarChar, 0, SqlValue(o.MobilePhone));
            // For an audit with Source=1, the update runs only when no other pending audit exists
            // for that customer, and it also resets AuditState to 0. Any other audit is updated
            // without the check and keeps its AuditState.
            string query = @"IF EXISTS( SELECT 1 FROM Wygl_Tenement_CustomerInfoAudit WITH(NOLOCK) WHERE CustomerAuditID='" + o.CustomerAuditID + @"' AND Source=1) 
BEGIN 
DECLARE @CustomerID BIGINT 
 SELECT @CustomerID=CustomerID FROM Wygl_Tenement_CustomerInfoAudit WHERE CustomerAuditID='" + o.CustomerAuditID + @"' AND Source=1  
 IF EXISTS( SELECT 1 FROM Wygl_Tenement_CustomerInfoAudit WHERE CustomerID=@CustomerID AND @CustomerID<>0 AND AuditState=0 AND CustomerAuditID<>" + o.CustomerAuditID + @")
 BEGIN  
 select 1  
 END 
 ELSE  
 BEGIN  
UPDATE Wygl_Tenement_CustomerInfoAudit 
 SET CustomerName=@CustomerName,Gender=@Gender,Birthday=@Birthday,Nationality=@Nationality, 
 EthnicGroup=@EthnicGroup,NativePlace=@NativePlace,IsMarriage=@IsMarriage,EduLevel=@EduLevel,IDType=@IDType, 
 IDNumber=@IDNumber,FamilyProvinceCity=@FamilyProvinceCity,ResidencePlace=@ResidencePlace, 
 AddressProvinceCity=@AddressProvinceCity,Address=@Address,LinkMan=@LinkMan,HurryPhone=@HurryPhone, 
 ProvinceID=@ProvinceID,CityID=@CityID,CountryID=@CountryID,FileID=@FileID,MobilePhone=@MobilePhone,AuditState=0 
 WHERE 1=1 AND CustomerAuditID='" + o.CustomerAuditID + @"' 
END 
END 
ELSE 
BEGIN 
UPDATE Wygl_Tenement_CustomerInfoAudit 
 SET CustomerName=@CustomerName,Gender=@Gender,Birthday=@Birthday,Nationality=@Nationality, 
 EthnicGroup=@EthnicGroup,NativePlace=@NativePlace,IsMarriage=@IsMarriage,EduLevel=@EduLevel,IDType=@IDType, 
 IDNumber=@IDNumber,FamilyProvinceCity=@FamilyProvinceCity,ResidencePlace=@ResidencePlace, 
 AddressProvinceCity=@AddressProvinceCity,Address=@Address,LinkMan=@LinkMan,HurryPhone=@HurryPhone, 
 ProvinceID=@ProvinceID,CityID=@CityID,CountryID=@CountryID,FileID=@FileID,MobilePhone=@MobilePhone 
 WHERE 1=1 AND CustomerAuditID='" + o.CustomerAuditID + @"' 
END 
";
            ReturnCode rc = DataSource.Query(query, paramList, dt);
            // A selected row means the update was skipped because another pending audit exists,
            // and it is reported as -115.
            if (dt != null && dt.Rows.Count > 0)
            {
                rc.Code = -115;
                rc.Message = @"该业主已存在待审核数据!";
            }
            return rc;
        }

        /// <summary>
        /// 转换为SQL参数值
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string SqlValue(object value)
        {
            // Convert.ToString gives "" for null and formats other values with the current
            // culture, so numbers and dates reach SQL Server as culture-dependent text.
            return Convert.ToString(value);
        }

        /// <summary>
        /// 保存工作信息
        /// </summary>
        /// <param name="o"></param>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public ReturnCode SaveCustomerWork(GetCustomerWorkResponse o, Int64 UserID)
        {
            DataTable dt = new DataTable();
            ParameterList paramList = new ParameterList();
            // Work fields are bound as text in the same way as SaveCustomerInfo.
            paramList.addParameter("@WorkUnit", SqlDbType.NVarChar, 0, SqlValue(o.WorkUnit));
            paramList.addParameter("@WorkUnitPropertyID", SqlDbType.NVarChar, 0, SqlValue(o.WorkUnitPropertyID));
            paramList.addParameter("@VocationID", SqlDbType.NVarChar, 0, SqlValue(o.VocationID));
            paramList.addParameter("@WorkUnitScaleID", SqlDbType.NVarChar, 0, SqlValue(o.WorkUnitScaleID));
            paramList.addParameter("@WorkPlace", SqlDbType.NVarChar, 0, SqlValue(o.WorkPlace));
            paramList.addParameter("@DutyID", SqlDbType.NVarChar, 0, SqlValue(o.DutyID));
            // The work-field UPDATE runs first and without a transaction, so when the
            // pending-audit check then selects a row and -115 is returned, the work fields have
            // already been saved; only the AuditState reset is skipped.
            string query = @"UPDATE Wygl_Tenement_CustomerInfoAudit 
 SET WorkUnit=@WorkUnit,WorkUnitPropertyID=@WorkUnitPropertyID,VocationID=@VocationID, 
 WorkUnitScaleID=@WorkUnitScaleID,WorkPlace=@WorkPlace,DutyID=@DutyID 
 WHERE 1=1 AND CustomerAuditID='" + o.CustomerAuditID + @"' 
DECLARE @CustomerID BIGINT 
IF EXISTS( SELECT 1 FROM Wygl_Tenement_CustomerInfoAudit WITH(NOLOCK) WHERE CustomerAuditID='" + o.CustomerAuditID + @"' AND Source=1) 
BEGIN 
 SELECT @CustomerID=CustomerID FROM Wygl_Tenement_CustomerInfoAudit WHERE CustomerAuditID='" + o.CustomerAuditID + @"' AND Source=1  
 IF EXISTS( SELECT 1 FROM Wygl_Tenement_CustomerInfoAudit WHERE CustomerID=@CustomerID AND @CustomerID<>0 AND AuditState=0 AND CustomerAuditID<>" + o.CustomerAuditID + @")
 BEGIN  
 select 1  
 END 
 ELSE  
 BEGIN  
UPDATE Wygl_Tenement_CustomerInfoAudit set AuditState=0  WHERE 1=1 AND CustomerAuditID='" + o.CustomerAuditID + @"' 
END 
END 
";
            ReturnCode rc = DataSource.Query(query, paramList, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                rc.Code = -115;
                rc.Message = @"该业主已存在待审核数据!";
            }
            return rc;
        }
        /// <summary>
        /// 保存业主兴趣爱好
        /// </summary>
        /// <param name="o"></param>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public ReturnCode SaveCustomerDescribe(SaveCustomerDescribe o, Int64 UserID)
        {
            StringBuilder ss = new StringBuilder();
            DataTable dt = new DataTable();
            ParameterList paramList = new ParameterList();
            int row = 0;
            // Each description becomes one SELECT row keyed to the request's CustomerAuditID.
            // Plain Union removes rows that are identical in every column.
            foreach (var item in o.List)
            {
                GetCustomerDescribeResponse regCust = item as GetCustomerDescribeResponse;
                if (ss.Length > 0)
                {
                    ss.Append(" Union ");
                }
                // CreateDate is the application server's current time, turned into text with the
                // current culture, and SQL Server must be able to convert it into the @tmp
                // DATETIME column.
                ss.Append(SelectRow(paramList, row++, o.CustomerAuditID, regCust.FileID, regCust.Describe,
                                              regCust.Flag, regCust.UserName, regCust.UserID, System.DateTime.Now.ToString()));
            }

            string rows = string.Empty;
            if (ss.Length > 0)
            {
                rows = @" DECLARE @tmp table(CustomerAuditID bigint,FileID bigint,Describe varchar(1000),Flag int,UserName VARCHAR(20),UserID VARCHAR(40),CreateDate DATETIME) 
 insert into @tmp(CustomerAuditID,FileID,Describe,Flag,UserName,UserID,CreateDate) " + ss.ToString() + @" 
 insert into Wygl_Tenement_DescribeAudit(CustomerAuditID,FileID,Describe,Flag,UserName,UserID,CreateDate) 
 select * from @tmp  
";
            }
            // Inside one XACT_ABORT transaction, the batch deletes all descriptions for the audit,
            // inserts the new rows, then runs the pending-audit check and AuditState reset used by
            // the other saves.
            string query = @"SET XACT_ABORT ON 
begin transaction 
DELETE Wygl_Tenement_DescribeAudit WHERE CustomerAuditID=" + o.CustomerAuditID + @" 
DECLARE @CustomerID BIGINT 
" + rows + @"IF EXISTS( SELECT 1 FROM Wygl_Tenement_CustomerInfoAudit WITH(NOLOCK) WHERE CustomerAuditID='" + o.CustomerAuditID + @"' AND Source=1) 
BEGIN 
 SELECT @CustomerID=CustomerID FROM Wygl_Tenement_CustomerInfoAudit WHERE CustomerAuditID='" + o.CustomerAuditID + @"' AND Source=1  
 IF EXISTS( SELECT 1 FROM Wygl_Tenement_CustomerInfoAudit WHERE CustomerID=@CustomerID AND @CustomerID<>0 AND AuditState=0 AND CustomerAuditID<>" + o.CustomerAuditID + @")
 BEGIN  
 select 1  
 END 
 ELSE  
 BEGIN  
UPDATE Wygl_Tenement_CustomerInfoAudit set AuditState=0  WHERE 1=1 AND CustomerAuditID='" + o.CustomerAuditID + @"' 
END 
END 
 commit transaction " + @"
";

            ReturnCode rc = DataSource.Query(query, paramList, dt);
            // As in the other saves, the -115 result does not undo the replaced descriptions; only
            // the AuditState reset was skipped.
            if (dt != null && dt.Rows.Count > 0)
            {
                rc.Code = -115;
                rc.Message = @"该业主已存在待审核数据!";
            }
            return rc;
        }

        /// <summary>
        /// 保存业主家庭成员
        /// </summary>
        /// <param name="o"></param>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public ReturnCode SaveCustomerFamily(SaveCustomerFamily o, Int64 UserID)
        {
            StringBuilder ss = new StringBuilder();
            DataTable dt = new DataTable();
            ParameterList paramList = new ParameterList();
            int row = 0;
            foreach (var item in o.List)
            {
                GetCustomerFamily regCust = item as GetCustomerFamily;
                if (ss.Length > 0)
                {
                    // Union all keeps identical rows, so two family entries with the same values
                    // are both inserted, unlike the house, description and car saves, which use
                    // plain Union.
                    ss.Append(" Union all ");
                }
                ss.Append(SelectRow(paramList, row++, o.CustomerAuditID, regCust.CustomerFamilyName, regCust.BetweenRelation, regCust.Gender,
                                            regCust.LinkPhone, regCust.IsAge60, regCust.Birthday,
                                            regCust.Flag, regCust.FamilyID, regCust.IDNumber));
            }

            string rows = string.Empty;
            if (ss.Length > 0)
            {
                // Birthday arrives as text, and an empty string is stored as NULL in the final
                // insert.
                rows = @" DECLARE @tmp table(CustomerAuditID bigint,CustomerFamilyName VARCHAR(100),BetweenRelation int,Gender CHAR(1),LinkPhone VARCHAR(100),IsAge60 int,Birthday VARCHAR(20),Flag INT,FamilyID bigint,IDNumber VARCHAR(100)) 
 insert into @tmp(CustomerAuditID,CustomerFamilyName,BetweenRelation,Gender,LinkPhone,IsAge60,Birthday,Flag,FamilyID,IDNumber) " + ss.ToString() + @" 
 insert into Wygl_Tenement_FamilyAudit(CustomerAuditID,CustomerFamilyName,BetweenRelation,Gender,LinkPhone,IsAge60,Birthday,Flag,FamilyID,IDNumber) 
 select CustomerAuditID,CustomerFamilyName,BetweenRelation,Gender,LinkPhone,IsAge60,case when Birthday='' then NUll ELSE Birthday END,Flag,FamilyID,IDNumber from @tmp  
";
            }
            // Deletes every family audit row for the audit and inserts the new ones in one
            // transaction, then applies the same pending-audit check and AuditState reset.
            string query = @"SET XACT_ABORT ON 
begin transaction 
DELETE Wygl_Tenement_FamilyAudit WHERE CustomerAuditID=" + o.CustomerAuditID + @" 
DECLARE @CustomerID BIGINT 
" + rows + @" IF EXISTS( SELECT 1 FROM Wygl_Tenement_CustomerInfoAudit WHERE CustomerAuditID='" + o.CustomerAuditID + @"' AND Source=1)
 BEGIN  
 SELECT @CustomerID=CustomerID FROM Wygl_Tenement_CustomerInfoAudit WHERE CustomerAuditID='" + o.CustomerAuditID + @"' AND Source=1  
 IF EXISTS( SELECT 1 FROM Wygl_Tenement_CustomerInfoAudit WHERE CustomerID=@CustomerID AND @CustomerID<>0 AND AuditState=0 AND CustomerAuditID<>" + o.CustomerAuditID + @")
 BEGIN  
 select 1  
 END 
 ELSE  
 BEGIN  
 UPDATE Wygl_Tenement_CustomerInfoAudit set AuditState=0  WHERE 1=1 AND CustomerAuditID='" + o.CustomerAuditID + @"' 
 END 
 END 
 commit transaction " + @"
";

            ReturnCode rc = DataSource.Query(query, paramList, dt);
            // -115 means the family rows were replaced but AuditState was left unchanged because
            // another pending audit exists.
            if (dt != null && dt.Rows.Count > 0)
            {
                rc.Code = -115;
                rc.Message = @"该业主已存在待审核数据!";
            }
            return rc;
        }

        /// <summary>
        /// 保存业主车辆
        /// </summary>
        /// <param name="o"></param>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public ReturnCode SaveCustomerCar(SaveCustomerCar o, Int64 UserID)
        {
            StringBuilder ss = new StringBuilder();
            DataTable dt = new DataTable();
            ParameterList paramList = new ParameterList();
            int row = 0;
            foreach (var item in o.List)
            {
                GetCustomerCar regCust = item as GetCustomerCar;
                if (ss.Length > 0)
                {
                    // Plain Union removes car rows that are identical in every column.
                    ss.Append(" Union ");
                }
                ss.Append(SelectRow(paramList, row++, o.CustomerAuditID, regCust.ParkingSpaceID, regCust.AutoID, regCust.AutoColorID,
                                            regCust.CarBrand, regCust.CarSeries, regCust.Flag,
                                            regCust.HouseName, regCust.CarID, regCust.CarFlag));
            }

            string rows = string.Empty;
            if (ss.Length > 0)
            {
                rows = @" DECLARE @tmp table(CustomerAuditID bigint,ParkingSpaceID VARCHAR(100),AutoID VARCHAR(100),AutoColorID VARCHAR(20),CarBrand VARCHAR(60),CarSeries VARCHAR(60),Flag int,HouseName VARCHAR(200),CarID bigint,CarFlag int) 
 insert into @tmp(CustomerAuditID,ParkingSpaceID,AutoID,AutoColorID,CarBrand,CarSeries,Flag,HouseName,CarID,CarFlag) " + ss.ToString() + @" 
 insert into Wygl_Tenement_CarAudit(CustomerAuditID,ParkingSpaceID,AutoID,AutoColorID,CarBrand,CarSeries,Flag,HouseName,CarID,CarFlag) 
 select * from @tmp 
";
            }
            // Replaces all car audit rows for the audit inside one transaction, then runs the
            // shared pending-audit check and AuditState reset.
            string query = @"SET XACT_ABORT ON 
begin transaction 
DELETE Wygl_Tenement_CarAudit WHERE CustomerAuditID=" + o.CustomerAuditID + @" 

DECLARE @CustomerID BIGINT 
" + rows + @" IF EXISTS( SELECT 1 FROM Wygl_Tenement_CustomerInfoAudit WHERE CustomerAuditID='" + o.CustomerAuditID + @"' AND Source=1)
 BEGIN  
 SELECT @CustomerID=CustomerID FROM Wygl_Tenement_CustomerInfoAudit WHERE CustomerAuditID='" + o.CustomerAuditID + @"' AND Source=1  
 IF EXISTS( SELECT 1 FROM Wygl_Tenement_CustomerInfoAudit WHERE CustomerID=@CustomerID AND @CustomerID<>0 AND AuditState=0 AND CustomerAuditID<>" + o.CustomerAuditID + @")
 BEGIN  
 select 1  
 END 
 ELSE  
 BEGIN  
 UPDATE Wygl_Tenement_CustomerInfoAudit set AuditState=0  WHERE 1=1 AND CustomerAuditID='" + o.CustomerAuditID + @"' 
 END 
 END 
 commit transaction " + @"
";

            ReturnCode rc = DataSource.Query(query, paramList, dt);
            // The shared guard result is translated into -115 with the pending-audit message.
            if (dt != null && dt.Rows.Count > 0)
            {
                rc.Code = -115;
                rc.Message = @"该业主已存在待审核数据!";
            }
            return rc;
        }




        /// <summary>
        /// 业主信息查询
        /// </summary>
        /// <param name="Keyword"></param>
        /// <param name="PrecinctID"></param>
        /// <param name="houseID"></param>
        /// <param name="PageSize"></param>
        /// <param name="CurrentPage"></param>
        /// <returns></returns>
        public NSList<HouseOwnerE> CustomerInfoQuery(string Keyword, long PrecinctID, long houseID, int PageSize, int CurrentPage)
        {
            int RecordCount = 0;
            // Note the argument order: houseID comes before PrecinctID in the CustomerInfo call,
            // the reverse of this method's parameters.
            var dt = new CustomerInfo().CustomerInfoQuery(Keyword, houseID, PrecinctID, PageSize, CurrentPage, out RecordCount);

            return new NSList<HouseOwnerE>(dt) { RecodeCount = RecordCount };
        }

        /// <summary>
        /// 根据客户ID获取房屋信息
        /// </summary>
        /// <param name="customerID"></param>
        public List<GetHouseResponse> GetHouseForCustomerID(Int64 customerID, string precinctShortName)
        {
            // The short project name is passed with the customer ID, and each row is mapped to
            // GetHouseResponse.
            DataTable dt = new CustomerInfo().GetHouseForCustomerID(customerID, precinctShortName);

            return ConvertHelper<GetHouseResponse>.FillModel(dt);
        }

        /// <summary>
        /// 获取业主的应缴费用
        /// </summary>
        /// <param name="o"></param>
        public List<GetCustomerChargeInfoResponse> GetCustomerChargeInfo(GetCustomerChargeInfoRequest o, out ReturnCode rc)
        {
            DataTable dt = new DataTable();
            ParameterList paramList = new ParameterList();
            // Nullable request fields are converted with PublicFuction helpers, so an unset
            // project or customer is sent as whatever those converters give for null.
            paramList.addParameter("@PrecinctID", SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(o.PrecinctID));
            paramList.addParameter("@HouseIDs", SqlDbType.VarChar, 8000, PublicFuction.CNullToStr(o.HouseIDs));
            paramList.addParameter("@CustomerID", SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(o.CustomerID));
            paramList.addParameter("@PageSize", SqlDbType.Int, 8, PublicFuction.CNullToInt(o.PageSize));
            paramList.addParameter("@CurrentPage", SqlDbType.Int, 8, PublicFuction.CNullToInt(o.PageIndex));
            paramList.addParameter("@UserID", SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(o.UserID));
            paramList.addParameter("@HouseName", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(o.HouseName));
            paramList.addParameter("@CustomerName", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(o.CustomerName));



            // The ReturnCode goes back through the out parameter. Parameters are cleared after the
            // call, and only code -1000 gets a message, which names a missing project.
            rc = DataSource.RunProc("Wygl_Tenement_GetCustomerChargeInfo", paramList, dt);
            paramList.clareParameters();

            if (rc.Code == -1000)
                rc.Message = "项目不存在！";
            return ConvertHelper<GetCustomerChargeInfoResponse>.FillModel(dt);

        }

        /// <summary>
        /// 根据客户ID或者手机号联合查询其关联房屋的信息
        /// </summary>
        /// <param name="o"></param>
        public List<GetHouseByCustomerInfoResponse> GetHouseByCustomerInfo(GetHouseByCustomerInfoRequest o)
        {
            try
            {
                DataTable dt = new DataTable();
                ParameterList paramList = new ParameterList();
                paramList.addParameter("@CustomerID", SqlDbType.BigInt, 8, o.CustomerID);
                paramList.addParameter("@MobilePhone", SqlDbType.VarChar, 100, o.MobilePhone);


                // The ReturnCode is ignored, so a failed call returns whatever rows the procedure
                // put in dt.
                DataSource.RunProc("Wygl_Tenement_GetHouseByCustomerInfo", paramList, dt);
                paramList.clareParameters();
                return ConvertHelper<GetHouseByCustomerInfoResponse>.FillModel(dt);
            }
            catch (Exception ex)
            {
                // Rethrows as a plain Exception that carries only the message, so callers do not
                // see the original exception type.
                throw new Exception(ex.Message);
            }
        }

        #region 修改业主账户的登录
        /// <summary>
        /// 修改业主账户的登录
        /// </summary>
        /// <returns>处理结果</returns>
        public ResponseData UpdateMobilePhoneForCustomerName(UpdateMobileRequest o)
        {
            ParameterList paramList = new ParameterList();
            // @ErrMsg is added first so that getParameter(0) below reads it; its size is 50 here
            // rather than the 256 used in Save.
            paramList.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            paramList.addParameter("@HouseID", SqlDbType.BigInt, 0, o.HouseID);
            paramList.addParameter("@MobilePhone", SqlDbType.NVarChar, 100, o.MobilePhone);
            paramList.addParameter("@CustomerName", SqlDbType.NVarChar, 100, o.CustomerName);
            paramList.addParameter("@IdentityType", SqlDbType.Int, 4, o.IdentityType);

            ReturnCode rc = DataSource.RunProc("Wygl_Tenement_UpdateMobilePhone", paramList);

            ResponseData Response = new ResponseData();
            // A code of -9010 or lower gives "0001" with the procedure's @ErrMsg text; any higher
            // code, including other negatives such as -1, gives "0000".
            if (!(rc.Code > -9010))
            {
                Response.NWRespCode = "0001";
                Response.NWErrMsg = paramList.getParameter(0).Value.ToString();
            }
            else
            {
                Response.NWRespCode = "0000";
                Response.NWErrMsg = "处理成功";
            }
            return Response;
        }
        #endregion
    }

}
