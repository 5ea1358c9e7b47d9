/*
 * Answers partner-facing fee queries against the property database and returns results wrapped in
 * a ResponseData envelope. Each public query starts with code "0000" and a success message, then
 * overwrites them with "4000" and the exception text if anything throws. Fee rows come from
 * ChargeDao, stored procedures or inline SQL, and are mapped column by column into result entities
 * that GetBillKey enriches with a short house key. Some queries run against a partition database
 * chosen by a DBID or a precinct short name. For those, the stored connection string is decrypted
 * before a SqlConnection is opened on it.
 */
using COSystemLib.Ado;
using COSystemLib.Base;
using COSystemLib.Caching;
using SydeBex.Entity.Charge;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using WyglClass.Charge;
using SydeBex.BLL.Base;
using COSystemLib;
using System.Data.SqlClient;
using COSystemLib.ExceptionDeal;
using System.Web;
using SydeBex.BLL.SDKInterface;
using SydeBex.BLL.Charge;

namespace SydeBex.BLL.Charge
{
    /// <summary>
    /// 功能说明：收费相关
    /// </summary>
    public partial class ChargeBll
    {


        /// <summary>
        /// 功能描述：根据项目名称返回到缓存中盐值，只支持一个项目
        /// <para name="QueryGetSaltByPrecinctName"></para>
        /// <para>传入类型：GetSaltRequest 项目简称传入参数</para>
        /// <para>返回类型：响应数据集</para>
        /// <para>创建时间：2016-04-05</para>
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public ResponseData QueryGetSaltByPrecinctName(GetSaltRequest o)
        {
            // Reports only whether the precinct's tax setting holds a non-empty UserSalt: KpType 1
            // if it does, 0 if it does not. The salt value itself is never returned.
            ResponseData response = new ResponseData();
            DataTable dt = new DataTable();
            response.Record = new List<object>();
            // The success code is set up front, so a request that finds no department or tax
            // setting still returns "0000" with KpType 0.
            response.NWRespCode = "0000";
            response.NWErrMsg = "处理成功！";
            try
            {
                // The script resolves the department by short name, counting only rows with
                // ResKind '1' that are not deleted, and coerces a miss to 0. The tax-setting
                // lookup runs only for a positive ID. Because the last statement always selects
                // the variable, the table comes back with exactly one row and one column, and
                // KpType stays 0 when any lookup fails.
                string sql = @"declare @DepartmentID bigint
select @DepartmentID=DepartmentID from CRM_HouseInfo with(nolock) where HouseShortName=@PrecinctShortName and ResKind='1' and isnull(IsDelete,0)=0
set @DepartmentID=isnull(@DepartmentID,0)
declare @KpType int
set @KpType=0
if(@DepartmentID>0)
begin
	select top 1 @KpType=case when isnull(a.UserSalt,'')='' then 0 else 1 end from Wygl_System_TaxSetting a with(nolock)
	inner join System_Department b with(nolock) on a.DepartmentID=b.DepartmentID
	where b.ID=@DepartmentID
end
select @KpType KpType";

                ParameterList P = new ParameterList();
                // A null short name is sent as an empty string, which matches no house row and so
                // yields KpType 0.
                P.addParameter("@PrecinctShortName", SqlDbType.VarChar, 500, o.PrecinctShortName ?? string.Empty);
                DataSource.Query(sql, P, dt);

                //解析数据
                int kpType = 0;
                if (dt != null && dt.Rows.Count > 0)
                {
                    // The first column of the single result row is KpType; a DBNull or unparsable
                    // value becomes 0 through CNullToInt.
                    kpType = PublicFuction.CNullToInt(dt.Rows[0][0]);
                }

                // On success the record list always holds exactly one GetSaltResponse.
                List<GetSaltResponse> listJs = new List<GetSaltResponse>();
                GetSaltResponse jsmodel = new GetSaltResponse
                {
                    KpType = kpType,
                };
                listJs.Add(jsmodel);
                response.Record.AddRange(listJs);

            }
            catch (Exception ex)
            {
                // Errors are reported in the envelope and never rethrown, so callers must check
                // NWRespCode instead of catching.
                response.NWRespCode = "4000";
                response.NWErrMsg = "处理失败：" + ex.Message;
            }
            return response;
        }


        /// <summary>
        /// 功能描述：查询业主费项信息
        /// <para name="QueryCharge">参数说明：传入参数查询条件</para>
        /// <para>传入类型：queryEntity 查询条件</para>
        /// <para>返回类型：响应数据集</para>
        /// <para>创建时间：2016-04-05</para>
        /// </summary>
        /// <param name="queryEntity"></param>
        public ResponseData QueryCharge(QueryChargeEntity queryEntity)
        {
            ResponseData response = new ResponseData();
            response.Record = new List<object>();
            response.NWRespCode = "0000";
            response.NWErrMsg = "处理成功！";
            try
            {
                // The DAO returns every matching fee row in one table. Paging is applied
                // afterwards in memory, so RecordCount can report more rows than one page
                // contains.
                ChargeDao dao = new ChargeDao();
                // The initial 100 is overwritten by the out argument. Only the DAO's -1001 and
                // -1002 values are treated specially below.
                int cus = 100;
                System.Data.DataTable dt = dao.QueryCharge(queryEntity.PrecinctId, queryEntity.CustomerID, queryEntity.CustomerName
                    , queryEntity.IdCardNo, queryEntity.MobilePhone, queryEntity.HouseID, queryEntity.HouseName, queryEntity.HouseShortName
                    , queryEntity.PrecinctShortName, queryEntity.StartDate, queryEntity.EndDate, queryEntity.BeginChargeDate, queryEntity.EndChargeDate
                    , queryEntity.ChargeItemTypeID, queryEntity.CollectType, queryEntity.UsingDBAccess, queryEntity.DBID, queryEntity.IsAll
                    , queryEntity.IsTemp, queryEntity.IsNew, queryEntity.ChargeItemID, queryEntity.MainDataCode, queryEntity.IsRelatedFamily, queryEntity.ChargeBundleID
                    , out cus, queryEntity.ServicesID, queryEntity.LastTable, queryEntity.IsAppHide, queryEntity.SelectHouseID);
                // -1001 means the customer was not found and -1002 means the house name was not
                // found. Both return before any rows or the pre-charge merge are processed.
                if (cus == -1001)
                {
                    response.NWRespCode = "4000";
                    response.NWErrMsg = "该业主在系统中未找到，请联系客服！";
                    return response;
                }
                else if (cus == -1002)
                {
                    response.NWRespCode = "4000";
                    response.NWErrMsg = "该房产名称在系统中不存在，请联系客服！";
                    return response;
                }

                if (dt != null && dt.Rows.Count > 0)
                {
                    // The page-size cap comes from a system parameter, and a missing or zero value
                    // falls back to 20000. The caller's PageSize is clamped in place on
                    // queryEntity, so the clamped value is also what QueryPreCharge later
                    // receives.
                    int pageSizeMax = PublicFuction.CNullToInt(new SystemParamValue().getParamValue("3035151045", "1"));  //当前最大取数量
                    if (pageSizeMax == 0)
                    {
                        pageSizeMax = 20000; //如果未设置，默认为20000
                    }
                    //如果取数量大于最大，以最大取数
                    if (PublicFuction.CNullToInt(queryEntity.PageSize) > pageSizeMax)
                        queryEntity.PageSize = pageSizeMax;

                    // PageIndex is zero-based. Example: with index 2, size 50 and 120 rows,
                    // startNum is 100 and endNum is min(150, 120) = 120, so rows 100 to 119 are
                    // returned. An index past the last page gives startNum ≥ row count, and the
                    // loop adds nothing.
                    int pageIndex = PublicFuction.CNullToInt(queryEntity.PageIndex);
                    //如果pageSize=0，就默认读取最大取数量
                    int pageSize = PublicFuction.CNullToInt(queryEntity.PageSize) == 0 ? pageSizeMax : PublicFuction.CNullToInt(queryEntity.PageSize);
                    //开始行
                    int startNum = pageIndex * pageSize;
                    //结束行
                    int endNum = (startNum + pageSize) > dt.Rows.Count ? dt.Rows.Count : (startNum + pageSize);

                    for (int i = startNum; i < endNum; i++)
                    {
                        // ShouldPay plus DelayShouldPay gives BillAmount, formatted to two
                        // decimals. For example, 100.5 and 2.3 become "102.80".
                        decimal shouldPay = PublicFuction.CNullToDec(dt.Rows[i]["ShouldPay"]); //应收
                        decimal delay = PublicFuction.CNullToDec(dt.Rows[i]["DelayShouldPay"]); //滞纳
                        string HouseName = PublicFuction.CNullToStr(dt.Rows[i]["HouseName"]);
                        // The key is built from the full "->" path before UserAddress strips the
                        // arrows. "A->B->C" becomes UserAddress "ABC" and BillKey "B-C".
                        string billKey = GetBillKey(HouseName);
                        // IsGeneral 1 selects the compact ResultChargeEntity_ForGY shape with only
                        // eight fields. Every other value produces the full ResultChargeEntity.
                        if (queryEntity.IsGeneral == 1)//返回格式：
                        {
                            SydeBex.Entity.Charge.ResultChargeEntity_ForGY resultEntity = new SydeBex.Entity.Charge.ResultChargeEntity_ForGY()
                            {
                                ContractNo = PublicFuction.CNullToStr(dt.Rows[i]["ContractNo"]),
                                BillAmount = (shouldPay + delay).ToString("0.00"),
                                BillDate = PublicFuction.CNullToStr(dt.Rows[i]["ChargeCycle"]),
                                ChargeItemID = PublicFuction.CNullToInt64(dt.Rows[i]["ChargeItemID"]),
                                ChargeItemName = PublicFuction.CNullToStr(dt.Rows[i]["ChargeItemName"]),
                                PrecinctShortName = PublicFuction.CNullToStr(dt.Rows[i]["PrecinctShortName"]),
                                ChargeDetailIDList = PublicFuction.CNullToStr(dt.Rows[i]["ChargeDetailIDList"]),
                                DBID = PublicFuction.CNullToInt(dt.Rows[i]["DBID"])
                            };
                            response.Record.Add(resultEntity);
                        }
                        else
                        {

                            //返回格式：
                            SydeBex.Entity.Charge.ResultChargeEntity resultEntity = new SydeBex.Entity.Charge.ResultChargeEntity()
                            {
                                HouseName = HouseName,
                                BillKey = billKey,
                                CompanyID = queryEntity.CompanyID,
                                PrecinctID = PublicFuction.CNullToInt64(dt.Rows[i]["PrecinctID"]),
                                PrecinctName = PublicFuction.CNullToStr(dt.Rows[i]["PrecinctName"]),
                                ContractNo = PublicFuction.CNullToStr(dt.Rows[i]["ContractNo"]),
                                CustomerID = PublicFuction.CNullToInt64(dt.Rows[i]["CustomerID"]),
                                CustomerName = string.IsNullOrEmpty(queryEntity.CustomerName) ? PublicFuction.CNullToStr(dt.Rows[i]["CustomerName"]) : queryEntity.CustomerName,
                                BillAmount = (shouldPay + delay).ToString("0.00"),
                                UserAddress = HouseName.Replace("->", ""),
                                BillFines = delay.ToString("0.00"),
                                BillDate = PublicFuction.CNullToStr(dt.Rows[i]["ChargeCycle"]),
                                ChargeItemID = PublicFuction.CNullToInt64(dt.Rows[i]["ChargeItemID"]), //收费项目编号
                                ChargeItem = PublicFuction.CNullToStr(dt.Rows[i]["ChargeItem"]),  //收费项目  
                                ChargeItemName = PublicFuction.CNullToStr(dt.Rows[i]["ChargeItemName"]),
                                ShouldChargeDate = PublicFuction.CNullToStr(dt.Rows[i]["ShouldChargeDate"]),
                                Price = PublicFuction.CNullToStr(dt.Rows[i]["Price"]),
                                Amount = PublicFuction.CNullToStr(dt.Rows[i]["UseDegrees"]),
                                ChargeType = PublicFuction.CNullToInt(dt.Rows[i]["ChargeType"]),
                                HouseID = PublicFuction.CNullToInt64(dt.Rows[i]["HouseID"]),     //房间ID
                                PrecinctShortName = PublicFuction.CNullToStr(dt.Rows[i]["PrecinctShortName"]),  //DB链接匹对字段
                                ChargeDetailIDList = PublicFuction.CNullToStr(dt.Rows[i]["ChargeDetailIDList"]),//收费明细编号集合（以逗号形式分隔）  
                                ChargeItemTypeID = PublicFuction.CNullToInt(dt.Rows[i]["ChargeItemTypeID"]),
                                ChargeItemInTypeID = PublicFuction.CNullToInt(dt.Rows[i]["ChargeItemInTypeID"]),
                                DBID = PublicFuction.CNullToInt(dt.Rows[i]["DBID"]),
                                PaidCustomerType = PublicFuction.CNullToInt(dt.Rows[i]["PaidCustomerType"]),
                                OrderStatus = PublicFuction.CNullToInt(dt.Rows[i]["OrderStatus"]),
                                MobilePhone = PublicFuction.CNullToStr(dt.Rows[i]["MobilePhone"]),
                                Remark = PublicFuction.CNullToStr(dt.Rows[i]["Remark"]),
                                LastReadDegree = PublicFuction.CNullToStr(dt.Rows[i]["LastReadDegree"]),
                                CurrentReadDegree = PublicFuction.CNullToStr(dt.Rows[i]["CurrentReadDegree"]),
                                MeterID = PublicFuction.CNullToStr(dt.Rows[i]["MeterID"]),   //表号
                                PreSaleNo = PublicFuction.CNullToStr(dt.Rows[i]["PreSaleNo"]), //合同编号
                                ResName = PublicFuction.CNullToStr(dt.Rows[i]["ResName"]), //构成
                                ChargeSum = PublicFuction.CNullToDec(dt.Rows[i]["ChargeSum"]),//收费总金额
                                ShouldPay = PublicFuction.CNullToDec(dt.Rows[i]["ShouldPay"]),//应缴金额
                                ChargeStatus = PublicFuction.CNullToInt(dt.Rows[i]["IsLock"]),  //费项状态 锁定状态默认为0
                                IsCanScorePay = PublicFuction.CNullToInt(dt.Rows[i]["IsCanScorePay"]), //是否能积分抵扣
                                DiscountCharge = PublicFuction.CNullToDec(dt.Rows[i]["DiscountCharge"]), //积分抵扣金额
                                ChargeID = PublicFuction.CNullToInt64(dt.Rows[i]["ChargeID"]),
                                ChargeRoundType = PublicFuction.CNullToInt(dt.Rows[i]["ChargeRoundType"]),
                                Mantissa = PublicFuction.CNullToInt(dt.Rows[i]["Mantissa"]), //小数位数
                                MainDataCode = PublicFuction.CNullToStr(dt.Rows[i]["MainDataCode"]),
                                IsDeduct = PublicFuction.CNullToInt(dt.Rows[i]["IsDeduct"]), //收费项目是否参与减免
                                ShowType = PublicFuction.CNullToInt(dt.Rows[i]["ShowType"]), //收费项目显示类型 0--费用期间内显示 1---费用期间外显示
                                DisCount = PublicFuction.CNullToDec(dt.Rows[i]["DisCount"]), //折扣优惠
                                IsFrozen = PublicFuction.CNullToInt(dt.Rows[i]["IsFrozen"]), //暂不计租
                                IsTs = PublicFuction.CNullToInt(dt.Rows[i]["IsTs"]),
                                ChargeWay = PublicFuction.CNullToInt(dt.Rows[i]["ChargeWay"]), //户表计费方式
                                ServicesID = PublicFuction.CNullToInt64(dt.Rows[i]["ServicesID"])
                            };
                            // These columns are optional in the DAO result, so each is read only
                            // when present. Absent ones leave the property at its default instead
                            // of throwing on a missing column.
                            if (dt.Columns.Contains("IsAlipayCharge"))
                            {
                                resultEntity.IsAlipayCharge = PublicFuction.CNullToInt(dt.Rows[i]["IsAlipayCharge"]);  // 是否支持支付宝收费，多合同费用起作用1:是
                            }
                            if (dt.Columns.Contains("DiscountTypeName"))
                            {
                                resultEntity.DiscountTypeName = PublicFuction.CNullToStr(dt.Rows[i]["DiscountTypeName"]); //合同优惠类型
                            }
                            if (dt.Columns.Contains("DiscountRate"))
                            {
                                resultEntity.DiscountRate = PublicFuction.CNullToDec(dt.Rows[i]["DiscountRate"]); //合同优惠系数
                            }
                            if (dt.Columns.Contains("ZZSTDYS"))
                            {
                                resultEntity.ZZSTDYS = PublicFuction.CNullToStr(dt.Rows[i]["ZZSTDYS"]); //增值税特定要素
                            }
                            if (dt.Columns.Contains("TDYSUnit"))
                            {
                                resultEntity.TDYSUnit = PublicFuction.CNullToStr(dt.Rows[i]["TDYSUnit"]); //增值税特定要素单位
                            }

                            // IsWholeOrder is set only when CollectType is "1". For all other
                            // collect types it keeps the entity's default.
                            if (queryEntity.CollectType == "1")// 前台收费接口，需要验证
                            {
                                // OrderStatus 0 or 2 marks a row tied to an order that is still in
                                // progress, so the row is flagged as not a whole order. Any other
                                // status, including a DBNull read as 0 through CNullToInt, follows
                                // the same rule.
                                if (PublicFuction.CNullToInt(dt.Rows[i]["OrderStatus"]) == 0 || PublicFuction.CNullToInt(dt.Rows[i]["OrderStatus"]) == 2)
                                {
                                    //0--支付中  2--正在操作的订单
                                    resultEntity.IsWholeOrder = 0;
                                }
                                else
                                {
                                    resultEntity.IsWholeOrder = 1;
                                }
                            }

                            response.Record.Add(resultEntity);

                        }
                    }
                    // RecordCount is the full table size and not the page size. Clients can use it
                    // with PageSize to work out the number of pages.
                    response.RecordCount = dt.Rows.Count;
                }


                //预收款
                if (PublicFuction.CNullToInt(new SystemParamValue().getParamValue("3035151046", "1")) == 1)//参数：是否合并预收
                {
                    // A second system parameter decides whether advance-payment rows are appended.
                    // Only the value 1 enables the merge. The table variable is reused, so the
                    // paged fee table is no longer reachable after this point.
                    dt = new DataTable();
                    dt = QueryPreCharge(queryEntity);

                    if (dt != null && dt.Rows.Count > 0)
                    {
                        // Advance-payment rows are not paged: every row is appended after the
                        // current page. They always use the full ResultChargeEntity shape, even
                        // when IsGeneral is 1.
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            decimal shouldPay = PublicFuction.CNullToDec(dt.Rows[i]["ShouldPay"]); //应收
                            // Advance payments carry no late fee, so BillAmount equals ShouldPay
                            // and BillFines is always "0.00".
                            decimal delay = 0; //滞纳
                            string HouseName = PublicFuction.CNullToStr(dt.Rows[i]["HouseName"]);
                            string billKey = GetBillKey(HouseName);
                            //返回格式：
                            SydeBex.Entity.Charge.ResultChargeEntity resultEntity = new SydeBex.Entity.Charge.ResultChargeEntity()
                            {
                                HouseName = HouseName,
                                BillKey = billKey,
                                CompanyID = queryEntity.CompanyID,
                                PrecinctID = PublicFuction.CNullToInt64(dt.Rows[i]["PrecinctID"]),
                                PrecinctName = PublicFuction.CNullToStr(dt.Rows[i]["PrecinctName"]),
                                ContractNo = PublicFuction.CNullToStr(dt.Rows[i]["ContractNo"]),
                                CustomerID = PublicFuction.CNullToInt64(dt.Rows[i]["CustomerID"]),
                                CustomerName = string.IsNullOrEmpty(queryEntity.CustomerName) ? PublicFuction.CNullToStr(dt.Rows[i]["CustomerName"]) : queryEntity.CustomerName,
                                BillAmount = (shouldPay + delay).ToString("0.00"),
                                UserAddress = HouseName.Replace("->", ""),
                                BillFines = delay.ToString("0.00"),
                                BillDate = PublicFuction.CNullToStr(dt.Rows[i]["ChargeCycle"]),
                                ChargeItemID = PublicFuction.CNullToInt64(dt.Rows[i]["ChargeItemID"]), //收费项目编号
                                ChargeItem = PublicFuction.CNullToStr(dt.Rows[i]["ChargeItem"]),  //收费项目  
                                ChargeItemName = PublicFuction.CNullToStr(dt.Rows[i]["ChargeItemName"]),
                                HouseID = PublicFuction.CNullToInt64(dt.Rows[i]["HouseID"]),     //房间ID
                                PrecinctShortName = PublicFuction.CNullToStr(dt.Rows[i]["PrecinctShortName"]),  //DB链接匹对字段
                                ChargeDetailIDList = PublicFuction.CNullToStr(dt.Rows[i]["ChargeDetailIDList"]),//收费明细编号集合（以逗号形式分隔）  
                                ChargeItemTypeID = PublicFuction.CNullToInt(dt.Rows[i]["ChargeItemTypeID"]),// 1-周期 2-非 3-预收款
                                ChargeItemInTypeID = PublicFuction.CNullToInt(dt.Rows[i]["ChargeItemInTypeID"]), //  1-租金 2-管理费 3-保证金 4-预收款 8-房屋租赁增值税 12-物业增值税 16-文化事业费 20-三项基金
                                DBID = PublicFuction.CNullToInt(dt.Rows[i]["DBID"]),
                                MobilePhone = PublicFuction.CNullToStr(dt.Rows[i]["MobilePhone"]),
                                Remark = PublicFuction.CNullToStr(dt.Rows[i]["Remark"]),
                                MeterID = PublicFuction.CNullToStr(dt.Rows[i]["MeterID"]),   //表号
                                PreSaleNo = PublicFuction.CNullToStr(dt.Rows[i]["PreSaleNo"]), //合同编号
                                ResName = PublicFuction.CNullToStr(dt.Rows[i]["ResName"]), //构成
                                ChargeSum = PublicFuction.CNullToDec(dt.Rows[i]["ChargeSum"]),//收费总金额
                                ShouldPay = PublicFuction.CNullToDec(dt.Rows[i]["ShouldPay"]),//应缴金额 
                                MainDataCode = PublicFuction.CNullToStr(dt.Rows[i]["MainDataCode"]), //数据唯一标识
                                OrderStatus = PublicFuction.CNullToInt(dt.Rows[i]["OrderStatus"]),
                            };

                            // This entity fills only a subset of the fields set in the main loop.
                            // Price, ShouldChargeDate and the discount fields keep their defaults.
                            response.Record.Add(resultEntity);
                        }

                        // Adds the advance-payment rows to the count set by the main loop, so the
                        // total spans both sources.
                        response.RecordCount += dt.Rows.Count;
                    }
                }
            }
            catch (Exception ex)
            {
                // Entities added before the exception stay in Record, so a "4000" response can
                // still carry partial data.
                response.NWRespCode = "4000";
                response.NWErrMsg = "处理失败：" + ex.Message;
            }
            return response;
        }


        /// <summary>
        /// 获取客户连系房产信息
        /// </summary>
        /// <param name="o"></param>
        /// <param name="isUsingDBAccess"></param>
        /// <returns></returns>
        public ResponseData GetLinkHouse(RequestLinkHouse o, int isUsingDBAccess)
        {
            ResponseData response = new ResponseData();
            DataTable dt = new DataTable();
            response.Record = new List<object>();
            response.NWRespCode = "0000";
            response.NWErrMsg = "处理成功！";
            string sql = string.Empty;
            // Company 262 resolves linked houses from active rent records (IsCeased = 1) and
            // active sales records (TenementStatus = 1). Every other company takes them from the
            // customer's charge details. Both queries return distinct HouseID and HouseName
            // aliases for the model mapping.
            if (SystemCompany.Company.CompanyID == 262)
                sql = @" select distinct b.ID HouseID,b.HouseName from (
     select HouseID from Wygl_Tenement_RentMaster with(nolock) where IsCeased = 1 and RentCustomerID = @CustomerID
     union all
     select HouseID from Wygl_Tenement_Sales with(nolock) where TenementStatus = 1 and CustomerID = @CustomerID
 ) a inner join CRM_HouseInfo b with(nolock) on a.HouseID = b.ID order by b.ID asc";
            else
                sql = " select distinct b.ID HouseID,b.HouseName from Wygl_Charge_CustomerChargeDetail a with(nolock) inner join CRM_HouseInfo b with(nolock) on a.HouseID = b.ID where a.CustomerID = @CustomerID";

            ParameterList P = new ParameterList();
            P.addParameter("@CustomerID", SqlDbType.BigInt, 8, o.CustomerID);

            string connstr = string.Empty;
            try
            {
                // With partitioning off, or on but with no positive DBID, the query runs on the
                // default data source.
                if (isUsingDBAccess == 0)
                {
                    DataSource.Query(sql, P, dt);
                }
                else
                {

                    if (PublicFuction.CNullToInt(o.DBID) > 0)
                    {
                        // A DBID with no mapped connection comes back as an empty string. That
                        // raises an exception, which surfaces as a "4000" response.
                        connstr = SubConnStringRouteByDBID(o.DBID);
                        if (connstr == "")
                        {
                            throw new Exception("参数[分区数据库编号]未找到对应的分区数据库链接");
                        }
                        // The stored connection string is encrypted and must be decrypted before
                        // it can be used to open the partition database.
                        SqlConnection conn = new SqlConnection(PublicFuction.Decrypt(connstr));
                        DataSource.Query(conn, sql, P, dt);
                    }
                    else
                    {
                        DataSource.Query(sql, P, dt);
                    }
                }

                // Mapping goes by column name: HouseID and HouseName from the SQL feed the
                // ResponseLinkHouse model. An empty table yields an empty list with a success
                // code.
                List<ResponseLinkHouse> resultObject = ConvertHelper<ResponseLinkHouse>.FillModel(dt);
                //添加返回对象
                response.Record.AddRange(resultObject);
            }
            catch (Exception ex)
            {
                response.NWRespCode = "4000";
                response.NWErrMsg = "处理失败：" + ex.Message;
            }
            return response;
        }



        /// <summary>
        /// 记录三方占位数据
        /// </summary>
        /// <param name="o"></param>
        /// <param name="isUsingDBAccess"></param>
        /// <returns></returns>
        public ResponseData setThirdTransData(ThirdTransDataEntity o, int isUsingDBAccess)
        {
            ResponseData response = new ResponseData();
            response.Record = new List<object>();
            response.NWRespCode = "0000";
            response.NWErrMsg = "处理成功！";
            try
            {
                // Writes a third-party payload onto an existing order in two steps: first the
                // order is confirmed to exist, then ThirdTransData is updated. A missing order
                // number fails with "4000" and nothing is written.
                ParameterList P = new ParameterList();
                DataTable dt = new DataTable();

                string sql = "select 1 from Wygl_Charge_Orders where OrderNo = @OrderNo";
                P.addParameter("@OrderNo", SqlDbType.VarChar, 50, o.OrderNo);
                DataSource.Query(sql, P, dt);
                // The parameter list is reused for the update, so it must be cleared here.
                // Otherwise @OrderNo would be added a second time.
                P.clareParameters();
                if (dt.Rows.Count == 0)
                    throw new Exception("该订单号不存在！");

                // The payload is bound as VARCHAR(1000), and the order number as VARCHAR(50) in
                // both statements, so the update matches exactly the row the existence check
                // found.
                sql = "update Wygl_Charge_Orders set ThirdTransData = @ThirdTransData where OrderNo = @OrderNo";
                P.addParameter("@ThirdTransData", SqlDbType.VarChar, 1000, o.ThirdTransData);
                P.addParameter("@OrderNo", SqlDbType.VarChar, 50, o.OrderNo);

                DataSource.Query(sql, P, dt);
            }
            catch (Exception ex)
            {
                response.NWRespCode = "4000";
                response.NWErrMsg = "处理失败：" + ex.Message;
            }
            return response;
        }




        /// <summary>
        /// 前置收费查询费项
        /// </summary>
        /// <param name="o">查询条件</param>
        /// <returns>前置收费相关参数</returns>
        public List<SydeBex.Entity.Charge.ResultChargeEntity> EasyQueryCharge(SydeBex.Entity.Charge.EasyQueryChargeE o, int isUsingDBAccess)
        {
            // Runs the Charge_API_BindChargeDetailList procedure for one customer and returns its
            // rows as ResultChargeEntity objects. Unlike the other queries it returns a plain
            // list, and it rethrows errors instead of wrapping them.
            ParameterList pList = new ParameterList();
            string proName = "Charge_API_BindChargeDetailList";

            pList.addParameter("@PrecinctShortName ", SqlDbType.VarChar, 200, o.PrecinctShortName);
            pList.addParameter("@PrecinctID", SqlDbType.BigInt, 8, o.PrecinctID);
            pList.addParameter("@CustomerID", SqlDbType.BigInt, 8, o.CustomerID);
            // HouseID is bound as VARCHAR(1000) and not as BIGINT, so the procedure receives it as
            // text.
            pList.addParameter("@HouseID", SqlDbType.VarChar, 1000, o.HouseID);
            pList.addParameter("@UserID", SqlDbType.BigInt, 8, o.UserID);

            DataTable dt = new DataTable();
            ReturnCode rturnCode = new ReturnCode();
            try
            {
                if (isUsingDBAccess == 0)
                {
                    rturnCode = DataSource.RunProc(proName, pList, dt);
                }
                else
                {

                    string ConnStr = String.Empty;
                    // The connection is chosen in priority order: an explicit positive DBID, then
                    // the precinct short name, then a short name derived from HouseName.
                    if (PublicFuction.CNullToInt(o.DBID) > 0)//如果先前已经带了分区数据库编号
                    {
                        ConnStr = SubConnStringRouteByDBID(o.DBID);
                        if (ConnStr == "") throw new Exception("参数[分区数据库编号]未找到对应的分区数据库链接");
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(o.PrecinctShortName))
                        {
                            // Connection strings are looked up in the HTTP runtime cache under the
                            // short name. On a miss, ChargeDao resolves the string from the
                            // database, and nothing here stores it back into the cache.
                            if (HttpRuntime.Cache[o.PrecinctShortName] == null)//从数据库获取链接
                            {
                                ConnStr = new ChargeDao().SubConnStringRoute(o.PrecinctShortName);
                            }
                            else
                            {
                                ConnStr = HttpRuntime.Cache[o.PrecinctShortName].ToString();
                            }
                            if (ConnStr == "")
                            {
                                throw new Exception("项目简称:[" + o.PrecinctShortName + "]未找到对应的分区数据库链接");
                            }
                        }
                        else
                        {
                            // The short name is the first path segment of the first
                            // comma-separated house. For example, "P1->B2->R301,P1->B3->R101"
                            // gives "P1->B2->R301", then "P1,B2,R301", then "P1".
                            if (!string.IsNullOrEmpty(o.HouseName))  //开启四级连接盘后，需要特殊处理
                            {
                                string[] arrHouse = o.HouseName.Split(',');
                                o.PrecinctShortName = arrHouse[0].Replace("->", ",").Split(',')[0];
                            }
                            // When neither a short name nor a house name yields a short name, the
                            // procedure is first run against the default data source.
                            if (string.IsNullOrEmpty(o.PrecinctShortName))
                            {
                                rturnCode = DataSource.RunProc(proName, pList, dt);
                            }
                            if (HttpRuntime.Cache[o.PrecinctShortName] == null)//从数据库获取链接
                            {
                                ConnStr = new ChargeDao().SubConnStringRoute(o.PrecinctShortName);
                            }
                            else
                            {
                                ConnStr = HttpRuntime.Cache[o.PrecinctShortName].ToString();
                            }
                            if (ConnStr == "")
                            {
                                throw new Exception("项目简称:[" + o.PrecinctShortName + "]未找到对应的分区数据库链接");
                            }
                        }


                    }
                    // Every partitioned branch converges here, so the resolved string is decrypted
                    // once before the procedure runs on the partition connection.
                    SqlConnection sConn = new SqlConnection(PublicFuction.Decrypt(ConnStr));
                    rturnCode = DataSource.RunProc(sConn, proName, pList, dt);

                }
                // A negative code from the procedure is turned into an exception that carries the
                // procedure's summary text.
                if (rturnCode.Code < 0) throw new Exception(rturnCode.Summary);
            }
            catch (Exception ex)
            {
                // Errors are recorded in rturnCode and then rethrown, so an empty list always
                // means "no fee items" and never "the query failed".
                rturnCode.Code = -9010;
                rturnCode.Summary = ex.Message;
                throw;
            }

            // Column names in the procedure result are mapped onto ResultChargeEntity properties
            // by FillModel.
            return ConvertHelper<SydeBex.Entity.Charge.ResultChargeEntity>.FillModel(dt);
        }



        /// <summary>
        /// 功能描述：查询业主未交费项信息
        /// <para name="QueryUnPaidChargeByCustomer">参数说明：传入客户ID</para>
        /// <para>传入类型：customerID 客户ID,precinctID 园区ID,UsingDBAccess 是否开启分区,IsGeneral 是否微信增值服务调用</para>
        /// <para>返回类型：响应数据集</para>
        /// <para>创建时间：2019-07-21</para>
        /// </summary>
        /// <param name="customerID"></param>
        /// <param name="precinctID"></param>
        /// <param name="UsingDBAccess"></param>
        /// <param name="IsGeneral"></param>
        /// <returns></returns>
        public ResponseData QueryUnPaidChargeByCustomer(long customerID, long precinctID, int UsingDBAccess, int IsGeneral, string CollectType)
        {
            ResponseData response = new ResponseData();
            response.Record = new List<object>();
            response.NWRespCode = "0000";
            response.NWErrMsg = "处理成功！";
            try
            {
                // Returns every unpaid fee row for a customer without paging. It uses the same
                // -1001 and -1002 short-circuits as QueryCharge. The customer ID is passed to the
                // DAO as a string, and CollectType is only forwarded.
                ChargeDao dao = new ChargeDao();
                int cus = 100;
                System.Data.DataTable dt = dao.QueryUnPaidChargeByCustomer(precinctID, customerID.ToString(), UsingDBAccess, CollectType, out cus);

                if (cus == -1001)
                {
                    response.NWRespCode = "4000";
                    response.NWErrMsg = "该业主在系统中未找到，请联系客服！";
                    return response;
                }
                else if (cus == -1002)
                {
                    response.NWRespCode = "4000";
                    response.NWErrMsg = "该房产名称在系统中不存在，请联系客服！";
                    return response;
                }

                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {

                        decimal shouldPay = PublicFuction.CNullToDec(dt.Rows[i]["ShouldPay"]); //应收
                        decimal delay = PublicFuction.CNullToDec(dt.Rows[i]["DelayShouldPay"]); //滞纳
                        // HouseName is optional in this result. Without it both HouseName and
                        // UserAddress stay empty, and GetBillKey returns "" as well.
                        string HouseName = "";
                        if (dt.Columns.Contains("HouseName"))
                        {
                            HouseName = PublicFuction.CNullToStr(dt.Rows[i]["HouseName"]);
                        }
                        string billKey = GetBillKey(HouseName);

                        // IsGeneral 1 returns only five fields per row (contract, amount, cycle,
                        // item ID and item name), with no house data.
                        if (IsGeneral == 1) //返回格式：
                        {
                            SydeBex.Entity.Charge.ResultChargeEntity_ForGY resultEntity = new SydeBex.Entity.Charge.ResultChargeEntity_ForGY()
                            {
                                ContractNo = PublicFuction.CNullToStr(dt.Rows[i]["ContractNo"]),
                                BillAmount = (shouldPay + delay).ToString("0.00"),
                                BillDate = PublicFuction.CNullToStr(dt.Rows[i]["ChargeCycle"]),
                                ChargeItemID = PublicFuction.CNullToInt64(dt.Rows[i]["ChargeItemID"]),
                                ChargeItemName = PublicFuction.CNullToStr(dt.Rows[i]["ChargeItemName"])
                            };
                            response.Record.Add(resultEntity);
                        }
                        else
                        {
                            //返回格式：
                            SydeBex.Entity.Charge.ResultChargeEntity resultEntity = new SydeBex.Entity.Charge.ResultChargeEntity()
                            {
                                HouseName = HouseName,
                                BillKey = billKey,
                                BillAmount = (shouldPay + delay).ToString("0.00"),
                                UserAddress = HouseName.Replace("->", ""),
                                BillFines = delay.ToString("0.00"),//滞纳
                                BillDate = PublicFuction.CNullToStr(dt.Rows[i]["ChargeCycle"]),
                                ChargeItemID = PublicFuction.CNullToInt64(dt.Rows[i]["ChargeItemID"]), //收费项目编号
                                ChargeItemName = PublicFuction.CNullToStr(dt.Rows[i]["ChargeItemName"]), //收费项目名称
                                ShouldChargeDate = PublicFuction.CNullToStr(dt.Rows[i]["ShouldChargeDate"]), //收费日期
                                Price = PublicFuction.CNullToStr(dt.Rows[i]["Price"]),//单价
                                Amount = PublicFuction.CNullToStr(dt.Rows[i]["UseDegrees"]),//数量
                            };
                            // HouseID and ChargeItemTypeID are read only when the DAO table
                            // includes them. Otherwise they keep their default values.
                            if (dt.Columns.Contains("HouseID"))
                            { resultEntity.HouseID = PublicFuction.CNullToInt64(dt.Rows[i]["HouseID"]); }//房间ID
                            if (dt.Columns.Contains("ChargeItemTypeID"))
                            { resultEntity.ChargeItemTypeID = PublicFuction.CNullToInt(dt.Rows[i]["ChargeItemTypeID"]); }//  收费项目类型 1-周期 2-非 3-预收款

                            response.Record.Add(resultEntity);
                        }

                    }
                    // RecordCount equals the number of returned rows, because this query does no
                    // paging.
                    response.RecordCount = dt.Rows.Count;
                }
            }
            catch (Exception ex)
            {
                response.NWRespCode = "4000";
                response.NWErrMsg = "处理失败：" + ex.Message;
            }
            return response;
        }

        /// <summary>
        /// 获取账单key
        /// </summary>
        /// <param name="houseName"></param>
        /// <returns></returns>
        private string GetBillKey(string houseName)
        {
            // Builds a short key from the last two "->" segments of a house path, joined with "-".
            // Callers pass the output of CNullToStr or an empty string.
            string billKey = string.Empty;
            // Empty segments are dropped, so "A->->B" counts as two segments, and an empty input
            // yields an empty array.
            string[] arrHouse = houseName.Split(new string[] { "->" }, StringSplitOptions.RemoveEmptyEntries);
            if (arrHouse.Length > 2)
            {
                // For "P->B->U->R" the array has four entries, and joining the two starting at
                // index 2 gives "U-R".
                billKey = string.Join("-", arrHouse, arrHouse.Length - 2, 2);
            }
            else {
                // Paths with two or fewer segments are returned unchanged, arrows included. For
                // example, "B->R" stays "B->R" and "" stays "".
                billKey = houseName;
            }
             
            return billKey;
        }
    }
}
