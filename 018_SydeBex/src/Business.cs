/*
 * Answers sales-side lookups by turning query results into flat entity objects collected in a
 * ResponseData. Each public method builds a filter string or takes ids, calls a query object from
 * ObteLix.Sales.Sales, then copies each returned DataTable row into an entity, mapping DB nulls to
 * "". Every method first sets success code "0000" and an empty Record list, and any exception in
 * the try block switches the code to "4000" with a failure message. Entities added before that
 * exception stay in Record. Three searches switch to a direct lookup when both building and
 * customer ids are positive, and the room-pattern search nests three related tables into a tree.
 */
using COSystemLib.Base;
using COSystemLib.BLL;
using COSystemLib.DAL;
using COSystemLib.Model;
using ObteLix.Mobile;
using Obtelix.ServiceModel.Ordinary.PhoneMap;
using System;
using System.Collections.Generic;
using System.Data;
namespace SydeBex
{
    /// <summary>
    /// The methods share no instance state: each creates its own query object and ResponseData, so
    /// calls do not depend on one another or on the order they are made in.
    /// </summary>
    public class Business
    {
        static readonly ObteLix.Sales.SalesMap.SalesMapDao salesDao = new ObteLix.Sales.SalesMap.SalesMapDao();
        public Business()
        {
        }
        /// <summary>
        /// 变更查询
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public ResponseData ChangeSearch(int userId)
        {
            // The success defaults are set before the query runs. A caller therefore sees "0000"
            // with an empty list when nothing matches, and finding no rows is not treated as an
            // error.
            ResponseData responseData = new ResponseData();

            responseData.Record = new List<object>();
            responseData.NWRespCode = "0000";
            responseData.NWErrMsg = "处理成功！";
            try
            {
                // The filter is one string of key=value pairs separated by "§". Most keys go out
                // with empty values, IsCanceled and SearchSource are fixed at 0, and only the user
                // id varies. For userId 42 the string ends "...SearchSource=0§UserID=42", with no
                // trailing separator because UserID is appended last.
                System.Text.StringBuilder byScreen = new System.Text.StringBuilder();
                byScreen.AppendFormat("CustomerName=§");
                byScreen.Append("IsCanceled=0§");
                byScreen.AppendFormat("OldHouseName=§");
                byScreen.AppendFormat("NewHouseName=§");
                byScreen.AppendFormat("ContractNumber=§");
                byScreen.AppendFormat("HouseID=§");
                byScreen.Append("IsSubmitCheck=§");
                byScreen.Append("BeginChangeDate=§");
                byScreen.Append("EndChangeDate=§");
                byScreen.Append("BeginContractDate=§");
                byScreen.Append("EndContractDate=§");
                byScreen.Append("SearchSource=0§");
                byScreen.AppendFormat("UserID={0}", userId);

                ObteLix.Sales.Sales.Change objForEach = new ObteLix.Sales.Sales.Change();
                // The whole filter reaches the Change query as a single string argument, and the
                // result is a DataTable that the check below treats as possibly null.
                DataTable dtForEach = objForEach.ChangeSearch(byScreen.ToString());

                // A null table and a table with zero rows are handled alike: both skip the loop
                // and leave Record empty under the success code.
                if (dtForEach != null && dtForEach.Rows.Count > 0)
                {
                    for (int j = 0; j < dtForEach.Rows.Count; j++)
                    {
                        //实体
                        ChangeInfoEntity info = new ChangeInfoEntity();

                        // Each nullable column becomes "" rather than null. ChangeDate is
                        // converted to a string, parsed with DateTime.Parse under the current
                        // culture, and rewritten as year-month-day, which drops any time part. A
                        // value that cannot be parsed throws, ending the loop and marking the
                        // whole response failed.
                        info.ChangeDate = dtForEach.Rows[j].IsNull("ChangeDate") ? "" : DateTime.Parse(dtForEach.Rows[j]["ChangeDate"].ToString()).ToString("yyyy-MM-dd");
                        info.CustomerName = dtForEach.Rows[j].IsNull("CustomerName") ? "" : dtForEach.Rows[j]["CustomerName"].ToString();
                        info.OldHouseName = dtForEach.Rows[j].IsNull("OldHouseName") ? "" : dtForEach.Rows[j]["OldHouseName"].ToString();
                        info.NewHouseName = dtForEach.Rows[j].IsNull("NewHouseName") ? "" : dtForEach.Rows[j]["NewHouseName"].ToString();
                        info.DraftPerson = dtForEach.Rows[j].IsNull("DraftPerson") ? "" : dtForEach.Rows[j]["DraftPerson"].ToString();
                        //Sql语句用设计器写的没办法显示值替代id
                        string IsSubmitCheck = dtForEach.Rows[j].IsNull("IsSubmitCheck") ? "" : dtForEach.Rows[j]["IsSubmitCheck"].ToString();
                        if (IsSubmitCheck == "2")
                        {
                            IsSubmitCheck = "已审批";
                        }
                        if (IsSubmitCheck == "1")
                        {
                            IsSubmitCheck = "已拒绝";
                        }
                        if (IsSubmitCheck == "0")
                        {
                            IsSubmitCheck = "审批中";
                        }
                        info.IsSubmitCheck = IsSubmitCheck;                        
                        // Entities are added to Record as they are built. If a later row throws,
                        // the earlier rows are still returned alongside the "4000" code.
                        responseData.Record.Add(info);
                    }
                }                
            }
            catch (System.Exception ex)
            {
                // The exception object goes no further than this block; the caller learns of the
                // failure only through this code and message.
                responseData.NWRespCode = "4000";
                responseData.NWErrMsg = "处理失败！";
            }
            return responseData;
        }
        /// <summary>
        /// 退房查询
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public ResponseData QuitSearch(int userId)
        {
            // Same response handling as the change search: success defaults first, "4000" on any
            // exception, partial rows kept.
            ResponseData responseData = new ResponseData();

            responseData.Record = new List<object>();
            responseData.NWRespCode = "0000";
            responseData.NWErrMsg = "处理成功！";
            try
            {
                // The quit filter names a single HouseName instead of the old and new house pair.
                // Apart from IsCanceled, SearchSource and UserID, every key is sent empty, so the
                // user id is the only varying input.
                System.Text.StringBuilder byScreen = new System.Text.StringBuilder();
                byScreen.AppendFormat("CustomerName=§");
                byScreen.Append("IsCanceled=0§");
                byScreen.AppendFormat("HouseName=§");
                byScreen.AppendFormat("ContractNumber=§");
                byScreen.AppendFormat("HouseID=§");
                byScreen.Append("@IsSubmitCheck=§");
                byScreen.Append("BeginChangeDate=§");
                byScreen.Append("EndChangeDate=§");
                byScreen.Append("BeginContractDate=§");
                byScreen.Append("EndContractDate=§");
                byScreen.Append("SearchSource=0§");
                byScreen.AppendFormat("UserID={0}", userId);
                ObteLix.Sales.Sales.Quit objForEach = new ObteLix.Sales.Sales.Quit();
                // The Quit query receives the filter string and returns a table, which is then
                // read with the same null-or-empty guard.
                DataTable dtForEach = objForEach.QuitSearch(byScreen.ToString());
                if (dtForEach != null && dtForEach.Rows.Count > 0)
                {
                    for (int j = 0; j < dtForEach.Rows.Count; j++)
                    {
                        //实体
                        QuitInfoEntity info = new QuitInfoEntity();

                        // Only QuitDate is reformatted to year-month-day. ContractDate on the next
                        // lines is copied as the column's plain ToString text, so its shape
                        // depends on the stored type and the current culture.
                        info.QuitDate = dtForEach.Rows[j].IsNull("QuitDate") ? "" : DateTime.Parse(dtForEach.Rows[j]["QuitDate"].ToString()).ToString("yyyy-MM-dd");//退房日期
                        info.ContractID = dtForEach.Rows[j].IsNull("ContractID") ? "" : dtForEach.Rows[j]["ContractID"].ToString();//合同编号
                        info.ContractDate = dtForEach.Rows[j].IsNull("ContractDate") ? "" : dtForEach.Rows[j]["ContractDate"].ToString();//合同日期
                        info.CustomerName = dtForEach.Rows[j].IsNull("CustomerName") ? "" : dtForEach.Rows[j]["CustomerName"].ToString();//客户姓名
                        info.HouseName = dtForEach.Rows[j].IsNull("HouseName") ? "" : dtForEach.Rows[j]["HouseName"].ToString();//房间
                        info.ActualChargeSum = dtForEach.Rows[j].IsNull("ActualChargeSum") ? "" : dtForEach.Rows[j]["ActualChargeSum"].ToString();//合同总价
                        info.DraftPerson = dtForEach.Rows[j].IsNull("DraftPerson") ? "" : dtForEach.Rows[j]["DraftPerson"].ToString();//起草人
                        //Sql语句用设计器写的没办法显示值替代id
                        string IsSubmitCheck = dtForEach.Rows[j].IsNull("IsSubmitCheck") ? "" : dtForEach.Rows[j]["IsSubmitCheck"].ToString();
                        if (IsSubmitCheck == "2")
                        {
                            IsSubmitCheck = "已审批";
                        }
                        if (IsSubmitCheck == "1")
                        {
                            IsSubmitCheck = "已拒绝";
                        }
                        if (IsSubmitCheck == "0")
                        {
                            IsSubmitCheck = "审批中";
                        }
                        info.IsSubmitCheck = IsSubmitCheck;//审批状态

                        // One entity per returned row; rows are not filtered or deduplicated here.
                        responseData.Record.Add(info);
                    }
                }
            }
            catch (System.Exception ex)
            {
                responseData.NWRespCode = "4000";
                responseData.NWErrMsg = "处理失败！";
            }
            return responseData;
        }
        /// <summary>
        /// 销控查询
        /// </summary>
        /// <param name="houseName"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        public ResponseData SaleControlSearch(string houseName, int userId)
        {
            // The response starts as success with an empty list, and the sale-control rows are
            // appended below.
            ResponseData responseData = new ResponseData();

            responseData.Record = new List<object>();
            responseData.NWRespCode = "0000";
            responseData.NWErrMsg = "处理成功！";
            try
            {
                System.Text.StringBuilder byScreen = new System.Text.StringBuilder();
                // houseName is the only caller-supplied filter value and is inserted as given.
                // With AppendFormat, a null houseName formats as an empty value, producing
                // "HouseName=§".
                byScreen.AppendFormat("HouseName={0}§", houseName);
                byScreen.Append("BeginSaleControlDate=§");
                byScreen.Append("EndSaleControlDate=§");
                byScreen.Append("BeginDate=§");
                byScreen.Append("EndDate=§");
                // IsUnDo, IsCanceled and BStatus are all fixed at 0 here, alongside the empty
                // date-range keys.
                byScreen.Append("IsUnDo=0§");
                byScreen.Append("@IsSubmitCheck=§");
                byScreen.Append("IsCanceled=0§");
                byScreen.Append("BStatus=0§");
                byScreen.Append("SearchSource=0§");
                byScreen.AppendFormat("UserID={0}", userId);
                ObteLix.Sales.Sales.SaleControl objForEach = new ObteLix.Sales.Sales.SaleControl();
                // The SaleControl query takes the filter string, and its table is read only when
                // it exists and has rows.
                DataTable dtForEach = objForEach.SaleControlSearch(byScreen.ToString());
                if (dtForEach != null && dtForEach.Rows.Count > 0)
                {
                    //实体
                    for (int j = 0; j < dtForEach.Rows.Count; j++)
                    {
                        SaleControlInfoEntity info = new SaleControlInfoEntity();

                        // SaleControlDate is the only reformatted date. StartDate and EndDate are
                        // copied as their raw ToString text.
                        info.SaleControlDate = dtForEach.Rows[j].IsNull("SaleControlDate") ? "" : DateTime.Parse(dtForEach.Rows[j]["SaleControlDate"].ToString()).ToString("yyyy-MM-dd");//销控日期
                        info.HouseName = dtForEach.Rows[j].IsNull("HouseName") ? "" : dtForEach.Rows[j]["HouseName"].ToString();//房号
                        info.TotalSum = dtForEach.Rows[j].IsNull("TotalSum") ? "" : dtForEach.Rows[j]["TotalSum"].ToString();//合同总价
                        info.StartDate = dtForEach.Rows[j].IsNull("StartDate") ? "" : dtForEach.Rows[j]["StartDate"].ToString();//开始日期
                        info.EndDate = dtForEach.Rows[j].IsNull("EndDate") ? "" : dtForEach.Rows[j]["EndDate"].ToString();//截至日期
                        info.SaleControlUserName = dtForEach.Rows[j].IsNull("SaleControlUserName") ? "" : dtForEach.Rows[j]["SaleControlUserName"].ToString();//销控经办人
                        // Unlike the change and quit searches, this table already carries a
                        // display name for the status in IsSubmitCheckName, so no code mapping
                        // happens here.
                        info.IsSubmitCheckName = dtForEach.Rows[j].IsNull("IsSubmitCheckName") ? "" : dtForEach.Rows[j]["IsSubmitCheckName"].ToString();//审批状态

                        responseData.Record.Add(info);
                    }
                }
            }
            catch (System.Exception ex)
            {
                responseData.NWRespCode = "4000";
                responseData.NWErrMsg = "处理失败！";
            }
            return responseData;
        }
        /// <summary>
        /// 认租查询
        /// </summary>
        /// <param name="houseName"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        public ResponseData ObligateSearch(string houseName, int userId)
        {
            // Same success defaults and failure handling as the other searches in this class.
            ResponseData responseData = new ResponseData();

            responseData.Record = new List<object>();
            responseData.NWRespCode = "0000";
            responseData.NWErrMsg = "处理成功！";
            try
            {
                System.Text.StringBuilder byScreen = new System.Text.StringBuilder();
                // Filter for the obligate search: the caller's houseName plus fixed IsCanceled,
                // BStatus and SearchSource of 0, with the customer name and date ranges left
                // empty.
                byScreen.AppendFormat("HouseName={0}§", houseName);
                byScreen.Append("CustomerName=§");
                byScreen.Append("BeginObligateDate=§");
                byScreen.Append("EndObligateDate=§");
                byScreen.Append("BeginDate=§");
                byScreen.Append("EndDate=§");
                byScreen.Append("IsCanceled=0§");
                byScreen.Append("BStatus=0§");
                byScreen.Append("SearchSource=0§");
                byScreen.AppendFormat("UserID={0}", userId);
                ObteLix.Sales.Sales.Obligate objForEach = new ObteLix.Sales.Sales.Obligate();
                // The Obligate query receives the filter string, and the rows returned are copied
                // in order into Record.
                DataTable dtForEach = objForEach.ObligateSearch(byScreen.ToString());
                if (dtForEach != null && dtForEach.Rows.Count > 0)
                {
                    //实体
                    for (int j = 0; j < dtForEach.Rows.Count; j++)
                    {
                        ObligateInfoEntity info = new ObligateInfoEntity();

                        // ObligateDate is parsed and reformatted to year-month-day. The other
                        // columns, including the start and end dates, are copied as text, with
                        // null becoming "".
                        info.ObligateDate = dtForEach.Rows[j].IsNull("ObligateDate") ? "" : DateTime.Parse(dtForEach.Rows[j]["ObligateDate"].ToString()).ToString("yyyy-MM-dd");//认租日期
                        info.CustomerName = dtForEach.Rows[j].IsNull("CustomerName") ? "" : dtForEach.Rows[j]["CustomerName"].ToString();//客户姓名
                        info.HouseName = dtForEach.Rows[j].IsNull("HouseName") ? "" : dtForEach.Rows[j]["HouseName"].ToString();//房号
                        info.TotalSum = dtForEach.Rows[j].IsNull("TotalSum") ? "" : dtForEach.Rows[j]["TotalSum"].ToString();//合同总价
                        info.StartDate = dtForEach.Rows[j].IsNull("StartDate") ? "" : dtForEach.Rows[j]["StartDate"].ToString();//开始日期
                        info.EndDate = dtForEach.Rows[j].IsNull("EndDate") ? "" : dtForEach.Rows[j]["EndDate"].ToString();//截至日期
                        info.ObligateUserName = dtForEach.Rows[j].IsNull("ObligateUserName") ? "" : dtForEach.Rows[j]["ObligateUserName"].ToString();//认租人
                        responseData.Record.Add(info);
                    }
                }
            }
            catch (System.Exception ex)
            {
                responseData.NWRespCode = "4000";
                responseData.NWErrMsg = "处理失败！";
            }
            return responseData;
        }
        /// <summary>
        /// 小订查询
        /// </summary>
        /// <param name="PrecinctID"></param>
        /// <param name="CustomerID"></param>
        /// <param name="houseName"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        public ResponseData SmallReserveSearch(long PrecinctID, long CustomerID, string houseName, int userId)
        {
            // Success defaults are set first; both lookup paths below append to the same Record.
            ResponseData responseData = new ResponseData();
            responseData.Record = new List<object>();
            responseData.NWRespCode = "0000";
            responseData.NWErrMsg = "处理成功！";
            try
            {
                System.Text.StringBuilder byScreen = new System.Text.StringBuilder();

                // This filter is built on every call, but only the fallback search further down
                // uses it. The direct lookup by building and customer ignores it.
                byScreen.AppendFormat("HouseName={0}§", houseName);
                byScreen.Append("CustomerName=§");
                byScreen.Append("BeginSmallReserveDate=§");
                byScreen.Append("EndSmallReserveDate=§");
                byScreen.Append("BeginDate=§");
                byScreen.Append("EndDate=§");
                byScreen.Append("IsSubmitCheck=§");
                byScreen.Append("IsCanceled=0§");
                byScreen.Append("BStatus=0§");
                byScreen.Append("SearchSource=0§");
                byScreen.AppendFormat("UserID={0}", userId);
                ObteLix.Sales.Sales.SmallReserve objForEach = new ObteLix.Sales.Sales.SmallReserve();
                // This empty table only gives the variable a non-null starting value; both
                // branches replace it.
                DataTable dtForEach = new DataTable();

                // Both ids must be positive to take the direct lookup. For example, PrecinctID 12
                // with CustomerID 0 fails the test and falls through to the filter search by house
                // name and user.
                if (PrecinctID > 0 && CustomerID > 0)
                {
                    //f).根据客户+楼栋获取小订信息
                    dtForEach = objForEach.GetSmallReserveByPrecinctIDAndCustomerID(PrecinctID, CustomerID);

                    if (dtForEach != null && dtForEach.Rows.Count > 0)
                    {
                        for (int j = 0; j < dtForEach.Rows.Count; j++)
                        {
                            //实体
                            SmallReserveInfoEntity info = new SmallReserveInfoEntity();
                            // This path fills ids, the building name and the house and room type
                            // names through PublicFuction helpers. The filter path leaves these
                            // fields unset, so supplying both ids yields fuller entities.
                            info.ID = PublicFuction.CNullToInt64(dtForEach.Rows[j]["ID"]);
                            info.SmallReserveDate = dtForEach.Rows[j].IsNull("SmallReserveDate") ? "" : DateTime.Parse(dtForEach.Rows[j]["SmallReserveDate"].ToString()).ToString("yyyy-MM-dd");
                            info.CustomerID = PublicFuction.CNullToInt64(dtForEach.Rows[j]["CustomerID"]);
                            info.CustomerName = dtForEach.Rows[j].IsNull("CustomerName") ? "" : dtForEach.Rows[j]["CustomerName"].ToString();
                            info.PrecinctID = PublicFuction.CNullToInt64(dtForEach.Rows[j]["PrecinctID"]);
                            info.PrecinctName = PublicFuction.CNullToStr(dtForEach.Rows[j]["PrecinctName"]);
                            info.HouseID = PublicFuction.CNullToInt64(dtForEach.Rows[j]["HouseID"]);
                            info.HouseName = dtForEach.Rows[j].IsNull("HouseName") ? "" : dtForEach.Rows[j]["HouseName"].ToString();
                            info.ChargeSum = dtForEach.Rows[j].IsNull("ChargeSum") ? "" : dtForEach.Rows[j]["ChargeSum"].ToString();
                            info.EarnestSum = dtForEach.Rows[j].IsNull("EarnestSum") ? "" : dtForEach.Rows[j]["EarnestSum"].ToString();
                            info.PaidEarnestSum = dtForEach.Rows[j].IsNull("PaidEarnestSum") ? "" : dtForEach.Rows[j]["PaidEarnestSum"].ToString();
                            info.SmallReserveUserID = PublicFuction.CNullToInt64(dtForEach.Rows[j]["SmallReserveUserID"]);
                            info.SmallReserveUserName = dtForEach.Rows[j].IsNull("SmallReserveUserName") ? "" : dtForEach.Rows[j]["SmallReserveUserName"].ToString();
                            info.IsSubmitCheckName = dtForEach.Rows[j].IsNull("IsSubmitCheckName") ? "" : dtForEach.Rows[j]["IsSubmitCheckName"].ToString();
                            info.HouseTypeName = PublicFuction.CNullToStr(dtForEach.Rows[j]["HouseTypeName"]);
                            info.RoomTypeName = PublicFuction.CNullToStr(dtForEach.Rows[j]["RoomTypeName"]);

                            responseData.Record.Add(info);
                        }
                    }
                }
                else
                {
                    // Fallback taken when either id is zero or negative. The filter string built
                    // above is passed to the SmallReserve query.
                    dtForEach = objForEach.SmallReserveSearch(byScreen.ToString());

                    if (dtForEach != null && dtForEach.Rows.Count > 0)
                    {
                        //实体
                        for (int j = 0; j < dtForEach.Rows.Count; j++)
                        {
                            SmallReserveInfoEntity info = new SmallReserveInfoEntity();

                            // The fallback path fills only the display fields: date, customer,
                            // house, sums, user name and status name.
                            info.SmallReserveDate = dtForEach.Rows[j].IsNull("SmallReserveDate") ? "" : DateTime.Parse(dtForEach.Rows[j]["SmallReserveDate"].ToString()).ToString("yyyy-MM-dd");
                            info.CustomerName = dtForEach.Rows[j].IsNull("CustomerName") ? "" : dtForEach.Rows[j]["CustomerName"].ToString();
                            info.HouseName = dtForEach.Rows[j].IsNull("HouseName") ? "" : dtForEach.Rows[j]["HouseName"].ToString();
                            info.ChargeSum = dtForEach.Rows[j].IsNull("ChargeSum") ? "" : dtForEach.Rows[j]["ChargeSum"].ToString();
                            info.EarnestSum = dtForEach.Rows[j].IsNull("EarnestSum") ? "" : dtForEach.Rows[j]["EarnestSum"].ToString();
                            info.PaidEarnestSum = dtForEach.Rows[j].IsNull("PaidEarnestSum") ? "" : dtForEach.Rows[j]["PaidEarnestSum"].ToString();
                            info.SmallReserveUserName = dtForEach.Rows[j].IsNull("SmallReserveUserName") ? "" : dtForEach.Rows[j]["SmallReserveUserName"].ToString();
                            info.IsSubmitCheckName = dtForEach.Rows[j].IsNull("IsSubmitCheckName") ? "" : dtForEach.Rows[j]["IsSubmitCheckName"].ToString();
                            responseData.Record.Add(info);
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                responseData.NWRespCode = "4000";
                responseData.NWErrMsg = "处理失败！";
            }
            return responseData;
        }
        /// <summary>
        /// 定房查询
        /// </summary>
        /// <param name="PrecinctID"></param>
        /// <param name="CustomerID"></param>
        /// <param name="houseName"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        public ResponseData ReserveSearch(long PrecinctID, long CustomerID, string houseName, int userId)
        {
            // Same success defaults and exception handling as the small-reserve search, which this
            // method mirrors for full reservations.
            ResponseData responseData = new ResponseData();
            responseData.Record = new List<object>();
            responseData.NWRespCode = "0000";
            responseData.NWErrMsg = "处理成功！";
            try
            {
                System.Text.StringBuilder byScreen = new System.Text.StringBuilder();

                byScreen.AppendFormat("HouseName={0}§", houseName);
                byScreen.Append("CustomerName=§");
                byScreen.Append("BeginReserveDate=§");
                byScreen.Append("EndReserveDate=§");
                byScreen.Append("BeginDate=§");
                byScreen.Append("EndDate=§");
                byScreen.Append("IsSubmitCheck=§");
                byScreen.Append("IsCanceled=0§");
                byScreen.Append("BStatus=0§");
                byScreen.Append("SearchSource=0§");
                // Compared with the small-reserve filter, this one also sends IsHasFile=0.
                byScreen.Append("IsHasFile=0§");
                byScreen.AppendFormat("UserID={0}", userId);

                ObteLix.Sales.Sales.Reserve objForEach = new ObteLix.Sales.Sales.Reserve();
                DataTable dtForEach = new DataTable();

                // Same rule as the small-reserve search: the direct lookup only runs when both ids
                // are greater than zero.
                if (PrecinctID > 0 && CustomerID > 0)
                {
                    //f).根据客户+楼栋获取定房信息
                    dtForEach = objForEach.GetReserveByPrecinctIDAndCustomerID(PrecinctID, CustomerID);
                    
                    if (dtForEach != null && dtForEach.Rows.Count > 0)
                    {
                        //实体
                        for (int j = 0; j < dtForEach.Rows.Count; j++)
                        {
                            ReserveInfoEntity info = new ReserveInfoEntity();

                            // The direct path fills ids, the building name, area, sign price and
                            // type names; the filter path below omits the ids and type names.
                            info.ID = PublicFuction.CNullToInt64(dtForEach.Rows[j]["ID"]);
                            info.ReserveDate = dtForEach.Rows[j].IsNull("ReserveDate") ? "" : DateTime.Parse(dtForEach.Rows[j]["ReserveDate"].ToString()).ToString("yyyy-MM-dd");
                            info.CustomerID = PublicFuction.CNullToInt64(dtForEach.Rows[j]["CustomerID"]);
                            info.CustomerName = dtForEach.Rows[j].IsNull("CustomerName") ? "" : dtForEach.Rows[j]["CustomerName"].ToString();
                            info.PrecinctID = PublicFuction.CNullToInt64(dtForEach.Rows[j]["PrecinctID"]);
                            info.PrecinctName = PublicFuction.CNullToStr(dtForEach.Rows[j]["PrecinctName"]);
                            info.HouseID = PublicFuction.CNullToInt64(dtForEach.Rows[j]["HouseID"]);
                            info.HouseName = dtForEach.Rows[j].IsNull("HouseName") ? "" : dtForEach.Rows[j]["HouseName"].ToString();
                            info.SalesArea = dtForEach.Rows[j].IsNull("SalesArea") ? "" : dtForEach.Rows[j]["SalesArea"].ToString();
                            info.HouseSignPrice = dtForEach.Rows[j].IsNull("HouseSignPrice") ? "" : dtForEach.Rows[j]["HouseSignPrice"].ToString();
                            info.ActualChargeSum = dtForEach.Rows[j].IsNull("ActualChargeSum") ? "" : dtForEach.Rows[j]["ActualChargeSum"].ToString();
                            info.EarnestSum = dtForEach.Rows[j].IsNull("EarnestSum") ? "" : dtForEach.Rows[j]["EarnestSum"].ToString();
                            info.PaidEarnestSum = dtForEach.Rows[j].IsNull("PaidEarnestSum") ? "" : dtForEach.Rows[j]["PaidEarnestSum"].ToString();
                            info.ReserveUserID = PublicFuction.CNullToInt64(dtForEach.Rows[j]["ReserveUserID"]);
                            info.ReserveUserName = dtForEach.Rows[j].IsNull("ReserveUserName") ? "" : dtForEach.Rows[j]["ReserveUserName"].ToString();
                            info.IsSubmitCheckName = dtForEach.Rows[j].IsNull("IsSubmitCheckName") ? "" : dtForEach.Rows[j]["IsSubmitCheckName"].ToString();
                            info.HouseTypeName = PublicFuction.CNullToStr(dtForEach.Rows[j]["HouseTypeName"]);
                            info.RoomTypeName = PublicFuction.CNullToStr(dtForEach.Rows[j]["RoomTypeName"]);
                            responseData.Record.Add(info);
                        }
                    }
                }
                else
                {
                    // Fallback search with the filter string when either id is not positive.
                    dtForEach = objForEach.ReserveSearch(byScreen.ToString());

                    if (dtForEach != null && dtForEach.Rows.Count > 0)
                    {
                        //实体
                        for (int j = 0; j < dtForEach.Rows.Count; j++)
                        {
                            // In the filter path, rows whose ID text is "0" are skipped and never
                            // reach Record; the direct path above has no such check. A DB null ID
                            // converts to "" and such a row is kept.
                            if (dtForEach.Rows[j]["ID"].ToString() == "0")
                            {
                            }
                            else
                            {
                                ReserveInfoEntity info = new ReserveInfoEntity();

                                info.ReserveDate = dtForEach.Rows[j].IsNull("ReserveDate") ? "" : DateTime.Parse(dtForEach.Rows[j]["ReserveDate"].ToString()).ToString("yyyy-MM-dd");
                                info.CustomerName = dtForEach.Rows[j].IsNull("CustomerName") ? "" : dtForEach.Rows[j]["CustomerName"].ToString();
                                info.HouseName = dtForEach.Rows[j].IsNull("HouseName") ? "" : dtForEach.Rows[j]["HouseName"].ToString();
                                info.SalesArea = dtForEach.Rows[j].IsNull("SalesArea") ? "" : dtForEach.Rows[j]["SalesArea"].ToString();
                                info.HouseSignPrice = dtForEach.Rows[j].IsNull("HouseSignPrice") ? "" : dtForEach.Rows[j]["HouseSignPrice"].ToString();
                                info.ActualChargeSum = dtForEach.Rows[j].IsNull("ActualChargeSum") ? "" : dtForEach.Rows[j]["ActualChargeSum"].ToString();
                                info.EarnestSum = dtForEach.Rows[j].IsNull("EarnestSum") ? "" : dtForEach.Rows[j]["EarnestSum"].ToString();
                                info.PaidEarnestSum = dtForEach.Rows[j].IsNull("PaidEarnestSum") ? "" : dtForEach.Rows[j]["PaidEarnestSum"].ToString();
                                info.ReserveUserName = dtForEach.Rows[j].IsNull("ReserveUserName") ? "" : dtForEach.Rows[j]["ReserveUserName"].ToString();
                                info.IsSubmitCheckName = dtForEach.Rows[j].IsNull("IsSubmitCheckName") ? "" : dtForEach.Rows[j]["IsSubmitCheckName"].ToString();
                                responseData.Record.Add(info);
                            }
                        }
                    }
                }

            }
            catch (System.Exception ex)
            {
                responseData.NWRespCode = "4000";
                responseData.NWErrMsg = "处理失败！";
            }
            return responseData;
        }
        /// <summary>
        /// 签约查询
        /// </summary>
        /// <param name="PrecinctID"></param>
        /// <param name="CustomerID"></param>
        /// <param name="houseName"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        public ResponseData ContractSearch(long PrecinctID, long CustomerID, string houseName, int userId, string customerName, long BrokerID)
        {
            // Besides the ids and house name, the contract search takes a customer name and a
            // broker id. Both are written into the filter as CustomerName and OutBrokerID.
            ResponseData responseData = new ResponseData();
            responseData.Record = new List<object>();
            responseData.NWRespCode = "0000";
            responseData.NWErrMsg = "处理成功！";
            try
            {
                System.Text.StringBuilder byScreen = new System.Text.StringBuilder();

                byScreen.AppendFormat("HouseName={0}§", houseName);
                byScreen.AppendFormat("CustomerName={0}§", customerName);
                byScreen.Append("BeginContractDate=§");
                byScreen.Append("EndContractDate=§");
                byScreen.Append("BeginDate=§");
                byScreen.Append("EndDate=§");
                byScreen.Append("IsSubmitCheck=§");
                byScreen.Append("IsCanceled=0§");
                byScreen.Append("BStatus=0§");
                byScreen.Append("SearchSource=0§");
                byScreen.Append("IsHasFile=0§");
                byScreen.AppendFormat("OutBrokerID={0}§", BrokerID);
                // CustomerID goes into the filter on every call, including when it is zero and the
                // fallback search is the one that runs.
                byScreen.AppendFormat("CustomerID={0}§", CustomerID);
                byScreen.AppendFormat("UserID={0}", userId);

                ObteLix.Sales.Sales.Contract objForEach = new ObteLix.Sales.Sales.Contract();
                DataTable dtForEach = new DataTable();

                // Same rule as the other two paired searches: both ids must be positive to use the
                // direct contract lookup.
                if (PrecinctID > 0 && CustomerID > 0)
                {
                    //h).根据客户+楼栋获取签约信息
                    dtForEach = objForEach.GetContractByPrecinctIDAndCustomerID(PrecinctID, CustomerID);

                    if (dtForEach != null && dtForEach.Rows.Count > 0)
                    {
                        //实体
                        for (int j = 0; j < dtForEach.Rows.Count; j++)
                        {
                            ContractInfoEntity info = new ContractInfoEntity();

                            info.ID = PublicFuction.CNullToInt64(dtForEach.Rows[j]["ID"]);
                            info.ContractDate = dtForEach.Rows[j].IsNull("ContractDate") ? "" : DateTime.Parse(dtForEach.Rows[j]["ContractDate"].ToString()).ToString("yyyy-MM-dd");
                            // CustomerID is a string on this entity. It is filled through
                            // CNullToStr here and through the null check with ToString in the
                            // filter path.
                            info.CustomerID = PublicFuction.CNullToStr(dtForEach.Rows[j]["CustomerID"]);
                            info.CustomerName = dtForEach.Rows[j].IsNull("CustomerName") ? "" : dtForEach.Rows[j]["CustomerName"].ToString();
                            info.PrecinctID = PublicFuction.CNullToInt64(dtForEach.Rows[j]["PrecinctID"]);
                            info.PrecinctName = PublicFuction.CNullToStr(dtForEach.Rows[j]["PrecinctName"]);
                            info.HouseID = PublicFuction.CNullToInt64(dtForEach.Rows[j]["HouseID"]);
                            info.HouseName = dtForEach.Rows[j].IsNull("HouseName") ? "" : dtForEach.Rows[j]["HouseName"].ToString();
                            info.SalesArea = dtForEach.Rows[j].IsNull("SalesArea") ? "" : dtForEach.Rows[j]["SalesArea"].ToString();
                            info.HouseSignPrice = dtForEach.Rows[j].IsNull("HouseSignPrice") ? "" : dtForEach.Rows[j]["HouseSignPrice"].ToString();
                            info.ActualChargeSum = dtForEach.Rows[j].IsNull("ActualChargeSum") ? "" : dtForEach.Rows[j]["ActualChargeSum"].ToString();
                            info.PaidSum = dtForEach.Rows[j].IsNull("PaidSum") ? "" : dtForEach.Rows[j]["PaidSum"].ToString();
                            info.ContractUserID = PublicFuction.CNullToInt64(dtForEach.Rows[j]["ContractUserID"]);
                            info.ContractUserName = dtForEach.Rows[j].IsNull("ContractUserName") ? "" : dtForEach.Rows[j]["ContractUserName"].ToString();
                            info.IsSubmitCheckName = dtForEach.Rows[j].IsNull("IsSubmitCheckName") ? "" : dtForEach.Rows[j]["IsSubmitCheckName"].ToString();
                            info.HouseTypeName = PublicFuction.CNullToStr(dtForEach.Rows[j]["HouseTypeName"]);
                            info.RoomTypeName = PublicFuction.CNullToStr(dtForEach.Rows[j]["RoomTypeName"]);
                            // Entities from this path carry no Commission; that field is read only
                            // in the filter path.
                            responseData.Record.Add(info);
                        }
                    }
                }
                else
                {
                    // Fallback: the full filter string, including customer name, broker id and
                    // customer id, goes to the Contract query.
                    dtForEach = objForEach.ContractSearch(byScreen.ToString());

                    if (dtForEach != null && dtForEach.Rows.Count > 0)
                    {
                        //实体
                        for (int j = 0; j < dtForEach.Rows.Count; j++)
                        {
                            // As in the reserve search, filter-path rows with ID text "0" are
                            // dropped; the direct path keeps every row.
                            if (dtForEach.Rows[j]["ID"].ToString() == "0")
                            {
                            }
                            else
                            {
                                ContractInfoEntity info = new ContractInfoEntity();

                                info.ContractDate = dtForEach.Rows[j].IsNull("ContractDate") ? "" : DateTime.Parse(dtForEach.Rows[j]["ContractDate"].ToString()).ToString("yyyy-MM-dd");
                                info.CustomerID = dtForEach.Rows[j].IsNull("CustomerID") ? "" : dtForEach.Rows[j]["CustomerID"].ToString();
                                info.CustomerName = dtForEach.Rows[j].IsNull("CustomerName") ? "" : dtForEach.Rows[j]["CustomerName"].ToString();
                                info.HouseName = dtForEach.Rows[j].IsNull("HouseName") ? "" : dtForEach.Rows[j]["HouseName"].ToString();
                                info.SalesArea = dtForEach.Rows[j].IsNull("SalesArea") ? "" : dtForEach.Rows[j]["SalesArea"].ToString();
                                info.HouseSignPrice = dtForEach.Rows[j].IsNull("HouseSignPrice") ? "" : dtForEach.Rows[j]["HouseSignPrice"].ToString();
                                info.ActualChargeSum = dtForEach.Rows[j].IsNull("ActualChargeSum") ? "" : dtForEach.Rows[j]["ActualChargeSum"].ToString();
                                info.PaidSum = dtForEach.Rows[j].IsNull("PaidSum") ? "" : dtForEach.Rows[j]["PaidSum"].ToString();
                                // Commission is copied only here, as text with null becoming "".
                                info.Commission = dtForEach.Rows[j].IsNull("Commission") ? "" : dtForEach.Rows[j]["Commission"].ToString();
                                info.ContractUserName = dtForEach.Rows[j].IsNull("ContractUserName") ? "" : dtForEach.Rows[j]["ContractUserName"].ToString();
                                info.IsSubmitCheckName = dtForEach.Rows[j].IsNull("IsSubmitCheckName") ? "" : dtForEach.Rows[j]["IsSubmitCheckName"].ToString();
                                responseData.Record.Add(info);
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                responseData.NWRespCode = "4000";
                responseData.NWErrMsg = "处理失败！";
            }
            return responseData;
        }
        /// <summary>
        /// 签约付款查询
        /// </summary>
        /// <param name="houseName"></param>
        /// <param name="userId"></param>
        /// <param name="customerName"></param>
        /// <param name="BrokerID"></param>
        /// <returns></returns>
        public ResponseData ContractPaymentSearch(string houseName, int userId, string customerName, long BrokerID)
        {
            // Same success defaults and exception handling as the other searches.
            ResponseData responseData = new ResponseData();
            responseData.Record = new List<object>();
            responseData.NWRespCode = "0000";
            responseData.NWErrMsg = "处理成功！";
            try
            {
                //完成数据收取：签约-->签约付款

                System.Text.StringBuilder byScreen = new System.Text.StringBuilder();

                // A shorter filter than the contract search: house, customer, broker and user,
                // with SearchSource 0 and BType fixed at 2, and no date or status keys.
                byScreen.AppendFormat("HouseName={0}§", houseName);
                byScreen.AppendFormat("CustomerName={0}§", customerName);
                byScreen.Append("SearchSource=0§");
                byScreen.Append("BType=2§");
                byScreen.AppendFormat("OutBrokerID={0}§", BrokerID);
                byScreen.AppendFormat("UserID={0}", userId);

                ObteLix.Sales.Sales.Finance objForEach = new ObteLix.Sales.Sales.Finance();
                // The filter goes to ChargePaymentSearch on the Finance object, not to the
                // contract query.
                DataTable dtForEach = objForEach.ChargePaymentSearch(byScreen.ToString());

                if (dtForEach != null && dtForEach.Rows.Count > 0)
                {
                    //实体
                    for (int j = 0; j < dtForEach.Rows.Count; j++)
                    {
                        PaymentInfoEntity info = new PaymentInfoEntity();

                        info.PrecinctName = dtForEach.Rows[j].IsNull("PrecinctName") ? "" : dtForEach.Rows[j]["PrecinctName"].ToString();
                        info.CustomerName = dtForEach.Rows[j].IsNull("CustomerName") ? "" : dtForEach.Rows[j]["CustomerName"].ToString();
                        info.HouseName = dtForEach.Rows[j].IsNull("HouseName") ? "" : dtForEach.Rows[j]["HouseName"].ToString();
                        info.SquareTypeName = dtForEach.Rows[j].IsNull("SquareTypeName") ? "" : dtForEach.Rows[j]["SquareTypeName"].ToString();
                        // The entity's BankAccountName is read from the BankAccountValueName
                        // column. Because the names differ, renaming either side requires changing
                        // this line.
                        info.BankAccountName = dtForEach.Rows[j].IsNull("BankAccountValueName") ? "" : dtForEach.Rows[j]["BankAccountValueName"].ToString();
                        info.ChargePaid = dtForEach.Rows[j].IsNull("ChargePaid") ? "" : dtForEach.Rows[j]["ChargePaid"].ToString();
                        // RealDoDate is copied as the column's text and is not reformatted like
                        // the dates in the other searches.
                        info.RealDoDate = dtForEach.Rows[j].IsNull("RealDoDate") ? "" : dtForEach.Rows[j]["RealDoDate"].ToString();
                        responseData.Record.Add(info);
                    }
                }
            }
            catch (System.Exception ex)
            {
                responseData.NWRespCode = "4000";
                responseData.NWErrMsg = "处理失败！";
            }
            return responseData;
        }
        /// <summary>
        /// 户型查询
        /// </summary>
        /// <param name="ProjectID"></param>
        /// <returns></returns>
        public ResponseData PrecinctRoomPatternSearch(long ProjectID)
        {
            // Success defaults first. Record here receives one nested pattern entity per
            // project-level row.
            ResponseData responseData = new ResponseData();
            responseData.Record = new List<object>();
            responseData.NWRespCode = "0000";
            responseData.NWErrMsg = "处理成功！";
            try
            {
                ObteLix.Sales.Sales.Sale objForEach = new ObteLix.Sales.Sales.Sale();
                // Returns a DataSet rather than a table. Its tables are read by position as
                // project-level, building-level and floor-level pattern data.
                DataSet dtSet = objForEach.PrecinctRoomPatternSearch(ProjectID);

                // Anything other than exactly three tables, including a null DataSet, gives a
                // success response with an empty Record.
                if (dtSet != null && dtSet.Tables.Count == 3)
                {
                    //项目级户型信息
                    DataTable dt1 = dtSet.Tables[0];
                    //楼栋级户型信息
                    DataTable dt2 = dtSet.Tables[1];
                    //楼栋楼层级户型信息
                    DataTable dt3 = dtSet.Tables[2];

                    //户型图地址,
                    string picAddress = System.Configuration.ConfigurationManager.AppSettings["IpadPicAddress"] == null ? "" : System.Configuration.ConfigurationManager.AppSettings["IpadPicAddress"];

                    for (int i = 0; i < dt1.Rows.Count; i++)
                    {
                        PrecinctRoomPatternEntity info = new PrecinctRoomPatternEntity();
                        info.PrecinctID = PublicFuction.CNullToStr(dt1.Rows[i]["PrecinctID"]);
                        info.PrecinctName = PublicFuction.CNullToStr(dt1.Rows[i]["PrecinctName"]);
                        info.RoomPattenID = PublicFuction.CNullToStr(dt1.Rows[i]["RoomDetailID"]);
                        info.RoomPattenName = PublicFuction.CNullToStr(dt1.Rows[i]["RoomDetailName"]);
                        info.Pattern = PublicFuction.CNullToStr(dt1.Rows[i]["Pattern"]);

                        string attenUrl = "";
                        // The stored image list is "$"-separated. Empty pieces are dropped and
                        // each remaining name gets the prefix. With prefix "P/" and
                        // "a.png$$b.png", the pieces are a.png, "" and b.png, giving
                        // "P/a.png$P/b.png$" before the trailing "$" is removed.
                        string[] urlList = PublicFuction.CNullToStr(dt1.Rows[i]["PattenGraphImageList"]).Split('$');
                        foreach (string url in urlList)
                        {
                            if (url != "")
                            {
                                attenUrl = attenUrl + picAddress + url + "$";
                            }
                        }
                        // The length check keeps Substring from running on an empty string when no
                        // images remain; the URL then stays "".
                        if (attenUrl.Length > 0)
                        {
                            attenUrl = attenUrl.Substring(0, attenUrl.Length - 1);
                        }

                        info.PattenImageUrl = attenUrl;

                        // Image ids are copied as the stored list text, without splitting or
                        // prefixing.
                        info.ImgId = PublicFuction.CNullToStr(dt1.Rows[i]["PattenGraphImageIDList"]);//图片ID List
                        info.TotalHouseCount = PublicFuction.CNullToInt(dt1.Rows[i]["TotalHouseCount"]);
                        info.CanSaleHouseCount = PublicFuction.CNullToInt(dt1.Rows[i]["CanSaleHouseCount"]);
                        info.MinTotalSum = PublicFuction.CNullToDec(dt1.Rows[i]["MinTotalSum"]);
                        info.MaxTotalSum = PublicFuction.CNullToDec(dt1.Rows[i]["MaxTotalSum"]);
                        info.MinArea = PublicFuction.CNullToDec(dt1.Rows[i]["MinFloorSpace"]);
                        info.MaxArea = PublicFuction.CNullToDec(dt1.Rows[i]["MaxFloorSpace"]);

                        // DataTable.Select picks the building-level rows whose RoomDetailID equals
                        // this project row's id. The id is concatenated into the expression as
                        // unquoted text, so it has to read as a number for the expression to
                        // parse.
                        DataRow[] dr1 = dt2.Select("RoomDetailID = " + dt1.Rows[i]["RoomDetailID"].ToString());
                        List<RoomPatternBuildingEntity> listBuilding = new List<RoomPatternBuildingEntity>();

                        // With no matching buildings, the pattern still receives an empty building
                        // list rather than null.
                        if (dr1.Length > 0)
                        {
                            for (int j = 0; j < dr1.Length; j++)
                            {
                                RoomPatternBuildingEntity buildingInfo = new RoomPatternBuildingEntity();

                                buildingInfo.BuildingID = PublicFuction.CNullToStr(dr1[j]["BuildingID"]);
                                buildingInfo.BuildingName = PublicFuction.CNullToStr(dr1[j]["BuildingName"]);
                                buildingInfo.BuildingFullName = PublicFuction.CNullToStr(dr1[j]["BuildingFullName"]);
                                buildingInfo.TotalHouseCount = PublicFuction.CNullToInt(dr1[j]["TotalHouseCount"]);
                                buildingInfo.CanSaleHouseCount = PublicFuction.CNullToInt(dr1[j]["CanSaleHouseCount"]);
                                buildingInfo.MinTotalSum = PublicFuction.CNullToDec(dr1[j]["MinTotalSum"]);
                                buildingInfo.MaxTotalSum = PublicFuction.CNullToDec(dr1[j]["MaxTotalSum"]);
                                buildingInfo.MinArea = PublicFuction.CNullToDec(dr1[j]["MinFloorSpace"]);
                                buildingInfo.MaxArea = PublicFuction.CNullToDec(dr1[j]["MaxFloorSpace"]);

                                // The floor table is filtered by both the pattern id and the
                                // current building id. The floors listed under a building are
                                // therefore the rows matching both.
                                DataRow[] dr2 = dt3.Select("RoomDetailID = " + dt1.Rows[i]["RoomDetailID"].ToString() + "and BuildingID = " + dr1[j]["BuildingID"].ToString());
                                List<RoomPatternBuildingFloorEntity> listBuildingFloor = new List<RoomPatternBuildingFloorEntity>();
                                // A building with no matching floor rows ends up with an empty
                                // floor list.
                                if (dr2.Length > 0)
                                {
                                    for (int k = 0; k < dr2.Length; k++)
                                    {
                                        RoomPatternBuildingFloorEntity floorInfo = new RoomPatternBuildingFloorEntity();
                                        floorInfo.BelongFloor = PublicFuction.CNullToStr(dr2[k]["BelongFloor"]);
                                        floorInfo.TotalHouseCount = PublicFuction.CNullToInt(dr2[k]["TotalHouseCount"]);
                                        floorInfo.CanSaleHouseCount = PublicFuction.CNullToInt(dr2[k]["CanSaleHouseCount"]);
                                        floorInfo.MinTotalSum = PublicFuction.CNullToDec(dr2[k]["MinTotalSum"]);
                                        floorInfo.MaxTotalSum = PublicFuction.CNullToDec(dr2[k]["MaxTotalSum"]);
                                        floorInfo.MinArea = PublicFuction.CNullToDec(dr2[k]["MinFloorSpace"]);
                                        floorInfo.MaxArea = PublicFuction.CNullToDec(dr2[k]["MaxFloorSpace"]);

                                        listBuildingFloor.Add(floorInfo);
                                    }
                                }
                                // The floor list is assigned even when empty, so every building
                                // entity carries a non-null list.
                                buildingInfo.RoomPatternBuildingFloor = listBuildingFloor;
                                listBuilding.Add(buildingInfo);
                            }
                        }
                        info.RoomPatternBuilding = listBuilding;
                        // Only the top-level pattern entities go into Record; buildings and floors
                        // are reached through their nested lists.
                        responseData.Record.Add(info);
                    }
                }
            }
            catch (System.Exception ex)
            {
                // An exception at any depth of the nesting fails the whole response. Patterns
                // completed before the exception remain in Record.
                responseData.NWRespCode = "4000";
                responseData.NWErrMsg = "处理失败！";
            }
            return responseData;
        }
    }
}
