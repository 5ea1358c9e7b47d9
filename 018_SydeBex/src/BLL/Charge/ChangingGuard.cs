/*
 * Serves charge, customer, house and bill API calls against SQL Server. Each method builds a
 * ParameterList, runs a stored procedure or a parameterised statement through DataSource, and maps
 * the returned rows onto entity lists with ConvertHelper. Most query methods share one routing
 * rule: UsingDBAccess 0 uses the default connection. Otherwise, a DBID above 1 is resolved by
 * SubConnStringRouteByDBID to an encrypted partition connection string, which is decrypted and
 * used, while a DBID of 1 or less falls back to the default. GetChanging_QW reuses GetChanging and
 * aggregates its payment list, and GetDBID turns a precinct short name into the id that callers
 * later send back as DBID. Failure is reported three ways: response codes inside ResponseData, a
 * returned message string, or exceptions left to the caller.
 */
using COSystemLib;
using COSystemLib.Base;
using SydeBex.Entity.Charge;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace SydeBex.BLL.Charge
{
    /// <summary>
    /// Holds no fields, so each method depends only on its request object, the application
    /// configuration and the database; nothing carries over between calls.
    /// </summary>
    public class ChangingGuard
    {
        public ResponseData SaveCustomerWeChat(AddCustomerWeChatClasss queryEntity)
        {
            // The response starts out as success with code "0000" and an empty Record list; only
            // the catch block below can change it to a failure.
            ResponseData response = new ResponseData();
            response.Record = new List<object>();
            response.NWRespCode = "0000";
            response.NWErrMsg = "处理成功！";
            try
            {
                // Maps the free-text sex to a code: only the exact string "男" (after null is
                // turned into a string by CNullToStr) becomes "1", and everything else becomes
                // "2", including null or empty input. For example, "女" gives "2" and "" gives "2".
                string sex = "2";
                if (PublicFuction.CNullToStr(queryEntity.Sex) == "男")
                {
                    sex = "1";
                }

                // Updates mobile phone, sex and birthday on the individual-info row or rows whose
                // CustomerID matches. Birthday is bound as text, so turning it into a date is left
                // to the database.
                string sql = @"update Wygl_Tenement_IndividualInfo set MobilePhone=@MobilePhone,Sex=@Sex,Birthday=@Birthday where CustomerID=@CustomerID";
                ParameterList list = new ParameterList();
                list.addParameter("@MobilePhone", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(queryEntity.MobilePhone));
                list.addParameter("@Sex", SqlDbType.VarChar, 0, sex);
                list.addParameter("@Birthday", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(queryEntity.BirthDay));
                // CustomerID is converted to Int64 through CNullToInt64 so it fits the BigInt
                // parameter.
                list.addParameter("@CustomerID", SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(queryEntity.CustomerID));

                // The value Execute returns is not read. The response stays "0000" whenever this
                // call does not throw, whatever number of rows it touched.
                DataSource.Execute(sql, list);
            }
            catch (System.Exception ex)

            {
                // Any exception from the parameter building or the update ends here as code
                // "4000", with the exception message appended to the failure text.
                response.NWRespCode = "4000";
                response.NWErrMsg = "处理失败：" + ex.Message;
            }
            return response;
        }


        /// <summary>
        /// 获取交款小票信息
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public List<ChangingGuardE> GetChanging(ChangingGuardE_Req o)
        {
            // Runs Charge_API_ChangingGuard_Changing and reads up to five result sets. Table 0
            // holds the head rows. Table 1 holds orders. Tables 2, 3 and 4 hold charge items,
            // deposits and advance receipts, which are flattened into one ChargePaidList. All
            // nested lists go onto model[0] only; any further head rows keep whatever FillModel
            // set.
            ParameterList list = new ParameterList();
            list.addParameter("@UserID", SqlDbType.Int, 4, o.UserID);
            list.addParameter("@PrecinctID", SqlDbType.Int, 4, o.PrecinctID);
            list.addParameter("@ChangingDate", SqlDbType.DateTime, 8, o.ChangingDate);
            list.addParameter("@ChargeMinute", SqlDbType.Int, 8, o.ChargeMinute);
            // IsCount goes through CNullToInt, while UserID, PrecinctID, ChangingDate and
            // ChargeMinute are bound exactly as they arrive on the request.
            list.addParameter("@IsCount", SqlDbType.Int, 8, PublicFuction.CNullToInt(o.IsCount));
            DataSet ds = new DataSet();
            ReturnCode rc = new ReturnCode();
            //是否走配置数据库
            if (o.UsingDBAccess == 0)
            {
                // With UsingDBAccess 0, the procedure runs on DataSource's default connection and
                // DBID is ignored.
                rc = DataSource.RunProc("Charge_API_ChangingGuard_Changing", list, ds);
            }
            else
            {
                // Partition routing: DBID is converted with CNullToInt, and only values above 1
                // pick a partition database. For example, DBID "3" looks up the
                // Wygl_System_SubConnConfig row with DBID 3, while "1" or "0" stays on the default
                // connection.
                string subConnString = string.Empty;
                if (PublicFuction.CNullToInt(o.DBID) > 1)
                {
                    subConnString = SubConnStringRouteByDBID(o.DBID);

                    // An empty string from the lookup means no partition row exists for that DBID.
                    // The exception thrown here is not caught in this method, so it reaches the
                    // caller.
                    if (subConnString == "")
                    {
                        throw new Exception("参数[分区数据库编号]未找到对应的分区数据库链接");
                    }

                    // The stored connection string is kept encrypted; it is decrypted only here,
                    // just before the SqlConnection is built.
                    SqlConnection subConn = new SqlConnection(subConnString.Decrypt());
                    rc = DataSource.RunProc(subConn, "Charge_API_ChangingGuard_Changing", list, ds);
                }
                else
                {
                    rc = DataSource.RunProc("Charge_API_ChangingGuard_Changing", list, ds);
                }
            }

            // The procedure must return at least one result set for Tables[0] to exist. An empty
            // table 0 gives an empty model, and every block below is then skipped.
            List<ChangingGuardE> model = ConvertHelper<ChangingGuardE>.FillModel(ds.Tables[0]);
            if (ds.Tables.Count > 1 && model.Count > 0)
            {
                // Order rows from the second result set are attached to the first head row only.
                model[0].OrderList = ConvertHelper<ChargeOrderE>.FillModel(ds.Tables[1]);
            }

            //主要是用于企微
            if (model.Count > 0)
            {
                // An empty ChargePaidList is created whenever a head row exists. GetChanging_QW
                // therefore finds a non-null list even when the procedure returns no detail
                // tables.
                model[0].ChargePaidList = new List<ChargePaidEntity>();
            }
            //收费项目
            if (ds.Tables.Count > 2 && model.Count > 0)
            {
                // Charge items: each row of table 2 becomes one ChargePaidEntity, read column by
                // column through the CNullTo converters. A null cell therefore turns into that
                // converter's default rather than throwing.
                for (int i = 0; i < ds.Tables[2].Rows.Count; i++)
                {
                    ChargePaidEntity item = new ChargePaidEntity();

                    item.BillNo = PublicFuction.CNullToStr(ds.Tables[2].Rows[i]["BillNo"]);
                    item.RealDoDate = PublicFuction.CNullToDate(ds.Tables[2].Rows[i]["RealDoDate"]);
                    item.ChargeItemID = PublicFuction.CNullToInt64(ds.Tables[2].Rows[i]["ChargeItemID"]);
                    item.ChargeItemName = PublicFuction.CNullToStr(ds.Tables[2].Rows[i]["ChargeItemName"]);
                    // The "1_" prefix marks charge items, just as "2_" marks deposits and "3_"
                    // marks advance receipts. This keeps equal ids from different tables apart
                    // when GetChanging_QW groups by SubjectName. For example, charge item 15 gives
                    // "1_15" and deposit ChargeID 15 gives "2_15".
                    item.SubjectName = "1_" + PublicFuction.CNullToStr(ds.Tables[2].Rows[i]["ChargeItemID"]); ;
                    item.ChargePaid = PublicFuction.CNullToDec(ds.Tables[2].Rows[i]["ChargePaid"]);
                    item.ParamValueName = PublicFuction.CNullToStr(ds.Tables[2].Rows[i]["ParamValueName"]);
                    item.Remark = PublicFuction.CNullToStr(ds.Tables[2].Rows[i]["Remark"]);
                    item.HouseName = PublicFuction.CNullToStr(ds.Tables[2].Rows[i]["HouseName"]);
                    item.CustomerName = PublicFuction.CNullToStr(ds.Tables[2].Rows[i]["CustomerName"]);
                    model[0].ChargePaidList.Add(item);
                }
            }

            //押金
            if (ds.Tables.Count > 3 && model.Count > 0)
            {
                // Deposits: table 3 uses different column names, mapped onto the same entity.
                // OperatorDate becomes RealDoDate, ChargeID becomes ChargeItemID, ChargeName
                // becomes ChargeItemName, Balance becomes ChargePaid and PayTypeName becomes
                // ParamValueName.
                for (int i = 0; i < ds.Tables[3].Rows.Count; i++)
                {
                    ChargePaidEntity item = new ChargePaidEntity();

                    item.BillNo = PublicFuction.CNullToStr(ds.Tables[3].Rows[i]["BillNo"]);
                    item.RealDoDate = PublicFuction.CNullToDate(ds.Tables[3].Rows[i]["OperatorDate"]);
                    item.ChargeItemID = PublicFuction.CNullToInt64(ds.Tables[3].Rows[i]["ChargeID"]);
                    item.ChargeItemName = PublicFuction.CNullToStr(ds.Tables[3].Rows[i]["ChargeName"]);
                    // The deposit key is built from ChargeID with the "2_" prefix.
                    item.SubjectName = "2_" + PublicFuction.CNullToStr(ds.Tables[3].Rows[i]["ChargeID"]); ;
                    item.ChargePaid = PublicFuction.CNullToDec(ds.Tables[3].Rows[i]["Balance"]);
                    item.ParamValueName = PublicFuction.CNullToStr(ds.Tables[3].Rows[i]["PayTypeName"]);
                    item.Remark = PublicFuction.CNullToStr(ds.Tables[3].Rows[i]["Remark"]);
                    item.HouseName = PublicFuction.CNullToStr(ds.Tables[3].Rows[i]["HouseName"]);
                    item.CustomerName = PublicFuction.CNullToStr(ds.Tables[3].Rows[i]["CustomerName"]);
                    model[0].ChargePaidList.Add(item);
                }
            }

            //预收
            if (ds.Tables.Count > 4 && model.Count > 0)
            {
                // Advance receipts: table 4 has the same columns and mapping as deposits and
                // differs only in the "3_" prefix, so both sources still land in the same list.
                for (int i = 0; i < ds.Tables[4].Rows.Count; i++)
                {
                    ChargePaidEntity item = new ChargePaidEntity();

                    item.BillNo = PublicFuction.CNullToStr(ds.Tables[4].Rows[i]["BillNo"]);
                    item.RealDoDate = PublicFuction.CNullToDate(ds.Tables[4].Rows[i]["OperatorDate"]);
                    item.ChargeItemID = PublicFuction.CNullToInt64(ds.Tables[4].Rows[i]["ChargeID"]);
                    item.ChargeItemName = PublicFuction.CNullToStr(ds.Tables[4].Rows[i]["ChargeName"]);
                    item.SubjectName = "3_" + PublicFuction.CNullToStr(ds.Tables[4].Rows[i]["ChargeID"]); ;
                    item.ChargePaid = PublicFuction.CNullToDec(ds.Tables[4].Rows[i]["Balance"]);
                    item.ParamValueName = PublicFuction.CNullToStr(ds.Tables[4].Rows[i]["PayTypeName"]);
                    item.Remark = PublicFuction.CNullToStr(ds.Tables[4].Rows[i]["Remark"]);
                    item.HouseName = PublicFuction.CNullToStr(ds.Tables[4].Rows[i]["HouseName"]);
                    item.CustomerName = PublicFuction.CNullToStr(ds.Tables[4].Rows[i]["CustomerName"]);
                    model[0].ChargePaidList.Add(item);
                }
            }
            // The returned list has as many elements as table 0 has rows. Only the first element
            // carries the nested order and payment lists.
            return model;
        }

        /// <summary>
        /// 企微交接班
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public List<ChangingGuardE_QW> GetChanging_QW(ChangingGuardE_QW_Req o)
        {
            // Builds a GetChanging request for the whole precinct on o.Date, with ChargeMinute,
            // UserID and IsCount all set to 0. Routing fields are copied unchanged so the same
            // database is used.
            ChangingGuardE_Req req = new ChangingGuardE_Req();
            req.PrecinctID = o.PrecinctID;
            req.ChangingDate = o.Date;
            req.ChargeMinute = 0;
            req.UserID = 0;
            req.IsCount = 0;
            //是否走配置数据库
            req.UsingDBAccess = o.UsingDBAccess;
            req.DBID = o.DBID;
            List<ChangingGuardE_QW> result = new List<ChangingGuardE_QW>();
            // Exceptions from GetChanging, such as a missing partition, are not caught here and
            // reach the caller.
            List<ChangingGuardE> list = GetChanging(req);
            //收/报销类别，缴费方式明细表
            if (list != null && list.Count > 0 && list[0].ChargePaidList != null)
            {
                //按收费项目统计
                if (o.TypeID == 0)
                {

                    // TypeID 0 totals by SubjectName, so rows with the same source prefix and id
                    // merge into one entry named after the first row's ChargeItemName. For
                    // example, two "1_15" rows of 100 and 50 become one entry with ChargePaid 150.
                    result = list[0].ChargePaidList.GroupBy(x => x.SubjectName).Select(y => new ChangingGuardE_QW()
                    {
                        TypeName = y.FirstOrDefault().ChargeItemName,
                        ChargePaid = y.Sum(z => z.ChargePaid)
                    }).ToList();
                }
                //按缴费方式统计
                else if (o.TypeID == 1)
                {
                    // TypeID 1 groups on PaidTypeName and uses the group key itself as TypeName,
                    // summing ChargePaid within each group.
                    result = list[0].ChargePaidList.GroupBy(x => x.PaidTypeName).Select(y => new ChangingGuardE_QW()
                    {
                        TypeName = y.Key,
                        ChargePaid = y.Sum(z => z.ChargePaid)
                    }).ToList();

                }
            }
            // Any TypeID other than 0 or 1, or a result with no head row, yields an empty list
            // rather than null.
            return result;
        }

        #region
        /// <summary>
        /// 企微
        /// 修改资料额外页
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public ResponseData UpdateCustomerInfo_QW(CustomerInfo_QW_Req o)
        {
            // Calls Charge_API_UpdateCustomerInfo_QW with the extended customer profile. The rows
            // it returns into ds are not inspected, so success is decided only by whether the call
            // throws.
            ResponseData res = new ResponseData();

            DataTable ds = new DataTable();
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ExternalUserID", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(o.ExternalUserID));
            paramList.addParameter("@UnionID", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(o.UnionID));
            // The customer id is sent as @ID, not @CustomerID.
            paramList.addParameter("@ID", SqlDbType.Int, 0, PublicFuction.CNullToInt(o.CustomerID));
            paramList.addParameter("@Sex", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(o.Sex));
            paramList.addParameter("@MobilePhone", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(o.MobilePhone));
            paramList.addParameter("@Address", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(o.Address));
            paramList.addParameter("@Nation", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(o.Nation));
            paramList.addParameter("@NativePlace", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(o.NativePlace));
            paramList.addParameter("@BirthDate", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(o.BirthDate));
            paramList.addParameter("@Nationality", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(o.Nationality));
            paramList.addParameter("@CustomerLevel", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(o.CustomerLevel));
            paramList.addParameter("@MaritalStatus", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(o.MaritalStatus));
            paramList.addParameter("@Education", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(o.Education));
            paramList.addParameter("@Industry", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(o.Industry));
            paramList.addParameter("@EmergencyContact", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(o.EmergencyContact));
            paramList.addParameter("@EmergencyContactNumber", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(o.EmergencyContactNumber));
            // Unlike the other routed methods, the try here also covers routing. A missing
            // partition connection therefore comes back as code "-100" instead of an exception.
            try {
                //是否走配置数据库
                if (o.UsingDBAccess == 0)
                {
                    DataSource.RunProc("Charge_API_UpdateCustomerInfo_QW", paramList, ds);
                }
                else
                {
                    string dialogResultConnString = string.Empty;
                    if (PublicFuction.CNullToInt(o.DBID) > 1)
                    {
                        dialogResultConnString = SubConnStringRouteByDBID(o.DBID);

                        if (dialogResultConnString == "")
                        {
                            throw new Exception("参数[分区数据库编号]未找到对应的分区数据库链接");
                        }

                        SqlConnection dialogResultConn = new SqlConnection(dialogResultConnString.Decrypt());
                        DataSource.RunProc(dialogResultConn, "Charge_API_UpdateCustomerInfo_QW", paramList, ds);
                    }
                    else
                    {
                        DataSource.RunProc("Charge_API_UpdateCustomerInfo_QW", paramList, ds);
                    }
                }
                // Success code "100" is set only after the procedure call returns without
                // throwing.
                res.NWRespCode = "100";
                res.NWErrMsg = "更新成功";
            }
            catch (Exception err)
            {
                res.NWRespCode = "-100";
                // The exception message is returned as-is, without the prefix used in
                // SaveCustomerWeChat.
                res.NWErrMsg = err.Message;
            }
            return res;

        }

        /// <summary>
        /// 企微
        /// 获取客户信息
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public List<CustomerInfo_QW_Rsp> GetCustomerInfo_QW(CustomerInfo_QW_Req o)
        {

            // Looks up customers by external user id, union id, customer id or house id through
            // Charge_API_GetCustomerInfo_QW. It expects customer rows in the first result set and
            // house rows in the second, and joins them in memory by CustomerID.
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ExternalUserID", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(o.ExternalUserID));
            paramList.addParameter("@UnionID", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(o.UnionID));
            paramList.addParameter("@CustomerID", SqlDbType.Int, 0, PublicFuction.CNullToInt(o.CustomerID));
            paramList.addParameter("@HouseID", SqlDbType.Int, 0, PublicFuction.CNullToInt(o.HouseID));

            DataSet ds = new DataSet();
            string nwMethodName = "Charge_API_GetCustomerInfo_QW";

            //是否走配置数据库
            if (o.UsingDBAccess == 0)
            {
                DataSource.RunProc(nwMethodName, paramList, ds);
            }
            else
            {
                string dialogResultConnString = string.Empty;
                if (PublicFuction.CNullToInt(o.DBID) > 1)
                {
                    dialogResultConnString = SubConnStringRouteByDBID(o.DBID);

                    if (dialogResultConnString == "")
                    {
                        throw new Exception("参数[分区数据库编号]未找到对应的分区数据库链接");
                    }

                    SqlConnection dialogResultConn = new SqlConnection(dialogResultConnString.Decrypt());
                    DataSource.RunProc(dialogResultConn, nwMethodName, paramList, ds);
                }
                else
                {
                    DataSource.RunProc(nwMethodName, paramList, ds);
                }
            }

            // The procedure must return at least one result set for Tables[0] to exist.
            var lstCustomer = ConvertHelper<CustomerInfo_QW_Rsp>.FillModel(ds.Tables[0]);

            if (ds.Tables.Count > 1 && lstCustomer != null && lstCustomer.Count > 0)
            {
                // The house rows are converted once, then filtered per customer below.
                List<CustomerHouse_QW> lstCustomerHouse = ConvertHelper<CustomerHouse_QW>.FillModel(ds.Tables[1]);

                for (int i = 0; i < lstCustomer.Count; i++)
                {
                    // Each customer scans the full house list, so the work grows with customers
                    // times houses. A customer with no matching house keeps whatever HouseLists
                    // value FillModel left.
                    List<CustomerHouse_QW> lstHouse = lstCustomerHouse.FindAll(j => j.CustomerID == lstCustomer[i].CustomerID);
                    if (lstHouse != null && lstHouse.Count > 0)
                    {
                        // A new list is created before adding, so only the houses matched in this
                        // pass end up in HouseLists.
                        lstCustomer[i].HouseLists = new List<CustomerHouse_QW>();
                        lstCustomer[i].HouseLists.AddRange(lstHouse);
                    }
                }
            }

            return lstCustomer;
        }

        /// <summary>
        /// 企微
        /// 获取房间信息
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public List<HouseInfo_QW_Rsp> GetHouseInfo_QW(HouseInfo_QW_Req o)
        {
            // Returns the house rows Charge_API_GetHouseInfo_QW produces for an external user id
            // and user id, routed like the other methods. An empty result gives an empty list.
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ExternalUserID", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(o.externalUserId));
            paramList.addParameter("@UserID", SqlDbType.Int, 0, PublicFuction.CNullToInt(o.userId));

            DataTable dt = new DataTable();
            string nwMethodName = "Charge_API_GetHouseInfo_QW";

            //是否走配置数据库
            if (o.UsingDBAccess == 0)
            {
                DataSource.RunProc(nwMethodName, paramList, dt);
            }
            else
            {
                string dialogResultConnString = string.Empty;
                if (PublicFuction.CNullToInt(o.DBID) > 1)
                {
                    dialogResultConnString = SubConnStringRouteByDBID(o.DBID);

                    if (dialogResultConnString == "")
                    {
                        throw new Exception("参数[分区数据库编号]未找到对应的分区数据库链接");
                    }

                    SqlConnection dialogResultConn = new SqlConnection(dialogResultConnString.Decrypt());
                    DataSource.RunProc(dialogResultConn, nwMethodName, paramList, dt);
                }
                else
                {
                    DataSource.RunProc(nwMethodName, paramList, dt);
                }
            }
            var lstRoom = ConvertHelper<HouseInfo_QW_Rsp>.FillModel(dt);
            return lstRoom;
        }

        /// <summary>
        /// NC解锁账单
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public string NCBillUnlock(NCBillInfo o)
        {
            // Sets ReceiveID to the marker text "NC解锁" on every interface row whose
            // VoucherBatchGuid equals o.BillNo. Success returns an empty string and failure
            // returns the exception message, so callers must treat any non-empty result as an
            // error.
            try
            {
                DataTable dt = new DataTable();
                string sql = @"update Wygl_Charge_CW_Interface_Main set ReceiveID='NC解锁' WHERE VoucherBatchGuid=@VoucherBatchGuid";
                ParameterList paramList = new ParameterList();
                // The request's BillNo is bound to VoucherBatchGuid; it is not matched against any
                // bill-number column.
                paramList.addParameter("@VoucherBatchGuid", SqlDbType.VarChar, 0, o.BillNo);
                DataSource.Execute(sql, paramList);
                return "";
            }
            catch (Exception err)
            {
                return err.Message;
            }

        }

        /// <summary>
        /// 企微
        /// 拉取账单信息
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public List<BillInfo_QW_Rsp> GetBillInfo_QW(BillInfo_QW_Req o)
        {

            // Fetches bill summaries for a precinct and a month. PrecinctID is bound as text here,
            // while GetChanging binds it as an Int.
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@PrecinctID", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(o.precinctId));
            //添加用户ID参数
            paramList.addParameter("@UserID", SqlDbType.Int, 0, PublicFuction.CNullToInt(o.userId));

            paramList.addParameter("@RealDoMonth", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(o.realDoMonth));

            DataTable dt = new DataTable();
            // The same procedure name is also used by GetBillInfoDetail_QW, GetExternalInfo_QW and
            // GetExternalInfoDetail_QW. The four calls differ only in which parameters they pass:
            // month, DetailType, paging or Type.
            string nwMethodName = "Charge_API_GetBillInfo_QW";

            //是否走配置数据库
            if (o.UsingDBAccess == 0)
            {
                DataSource.RunProc(nwMethodName, paramList, dt);
            }
            else
            {
                string dialogResultConnString = string.Empty;
                if (PublicFuction.CNullToInt(o.DBID) > 1)
                {
                    dialogResultConnString = SubConnStringRouteByDBID(o.DBID);

                    if (dialogResultConnString == "")
                    {
                        throw new Exception("参数[分区数据库编号]未找到对应的分区数据库链接");
                    }

                    SqlConnection dialogResultConn = new SqlConnection(dialogResultConnString.Decrypt());
                    DataSource.RunProc(dialogResultConn, nwMethodName, paramList, dt);
                }
                else
                {
                    DataSource.RunProc(nwMethodName, paramList, dt);
                }
            }
            var lstBill = ConvertHelper<BillInfo_QW_Rsp>.FillModel(dt);
            return lstBill;
        }

        /// <summary>
        /// 企微
        /// 拉取账单明细
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public List<BillInfoDetail_QW_Rsp> GetBillInfoDetail_QW(BillInfo_QW_Req o)
        {
            // Same procedure and routing as GetBillInfo_QW, plus DetailType and paging values,
            // mapped onto detail rows instead of summaries.
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@PrecinctID", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(o.precinctId));
            //添加用户ID参数
            paramList.addParameter("@UserID", SqlDbType.Int, 0, PublicFuction.CNullToInt(o.userId));

            paramList.addParameter("@DetailType", SqlDbType.Int, 0, PublicFuction.CNullToInt(o.detailType));

            paramList.addParameter("@RealDoMonth", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(o.realDoMonth));
            // PageSize and CurrentPage go through CNullToInt, so missing values arrive as that
            // converter's default; the shown code adds no range check.
            paramList.addParameter("@PageSize", SqlDbType.Int, 8, PublicFuction.CNullToInt(o.pageSize));
            paramList.addParameter("@CurrentPage", SqlDbType.Int, 8, PublicFuction.CNullToInt(o.currentPage));


            DataTable dt = new DataTable();
            string nwMethodName = "Charge_API_GetBillInfo_QW";
            //是否走配置数据库
            if (o.UsingDBAccess == 0)
            {
                DataSource.RunProc(nwMethodName, paramList, dt);
            }
            else
            {
                string dialogResultConnString = string.Empty;
                if (PublicFuction.CNullToInt(o.DBID) > 1)
                {
                    dialogResultConnString = SubConnStringRouteByDBID(o.DBID);

                    if (dialogResultConnString == "")
                    {
                        throw new Exception("参数[分区数据库编号]未找到对应的分区数据库链接");
                    }

                    SqlConnection dialogResultConn = new SqlConnection(dialogResultConnString.Decrypt());
                    DataSource.RunProc(dialogResultConn, nwMethodName, paramList, dt);
                }
                else
                {
                    DataSource.RunProc(nwMethodName, paramList, dt);
                }
            }
            var lstBill = ConvertHelper<BillInfoDetail_QW_Rsp>.FillModel(dt);
            return lstBill;
        }

        /// <summary>
        /// 企微
        /// 拉取对外缴费账单信息
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public List<ExternalInfo_QW_Rsp> GetExternalInfo_QW(ExternalInfo_QW_Req o)
        {

            // Fetches external payment bills for a precinct and user from the shared bill
            // procedure. Type is always 1 here, whatever the request holds.
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@PrecinctID", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(o.precinctId));
            paramList.addParameter("@UserID", SqlDbType.Int, 0, PublicFuction.CNullToInt(o.userId));
            // Type is fixed at 1 and is not taken from the request.
            paramList.addParameter("@Type", SqlDbType.Int, 0, 1);//写死

            DataTable dt = new DataTable();
            string nwMethodName = "Charge_API_GetBillInfo_QW";

            //是否走配置数据库
            if (o.UsingDBAccess == 0)
            {
                DataSource.RunProc(nwMethodName, paramList, dt);
            }
            else
            {
                string dialogResultConnString = string.Empty;
                if (PublicFuction.CNullToInt(o.DBID) > 1)
                {
                    dialogResultConnString = SubConnStringRouteByDBID(o.DBID);

                    if (dialogResultConnString == "")
                    {
                        throw new Exception("参数[分区数据库编号]未找到对应的分区数据库链接");
                    }

                    SqlConnection dialogResultConn = new SqlConnection(dialogResultConnString.Decrypt());
                    DataSource.RunProc(dialogResultConn, nwMethodName, paramList, dt);
                }
                else
                {
                    DataSource.RunProc(nwMethodName, paramList, dt);
                }
            }
            var lstBill = ConvertHelper<ExternalInfo_QW_Rsp>.FillModel(dt);
            return lstBill;
        }

        /// <summary>
        /// 企微
        /// 解绑接口
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public List<UnBind_QW_Rep> UnBindExternalInfo_QW(UnBind_QW_Req o)
        {

            // Calls Charge_API_UnBindBillInfo_QW for a customer, user and external user id, and
            // returns the procedure's rows. The customer id is bound as text, not as a number.
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@CustomerID", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(o.customerId));
            paramList.addParameter("@UserID", SqlDbType.Int, 0, PublicFuction.CNullToInt(o.userId));
            paramList.addParameter("@ExternalUserID", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(o.externalUserId));

            DataTable dt = new DataTable();
            string nwMethodName = "Charge_API_UnBindBillInfo_QW";

            //是否走配置数据库
            if (o.UsingDBAccess == 0)
            {
                // The default connection is used when UsingDBAccess is 0; otherwise routing
                // follows the same DBID rule as GetChanging.
                DataSource.RunProc(nwMethodName, paramList, dt);
            }
            else
            {
                string dialogResultConnString = string.Empty;
                if (PublicFuction.CNullToInt(o.DBID) > 1)
                {
                    dialogResultConnString = SubConnStringRouteByDBID(o.DBID);

                    if (dialogResultConnString == "")
                    {
                        throw new Exception("参数[分区数据库编号]未找到对应的分区数据库链接");
                    }

                    SqlConnection dialogResultConn = new SqlConnection(dialogResultConnString.Decrypt());
                    DataSource.RunProc(dialogResultConn, nwMethodName, paramList, dt);
                }
                else
                {
                    DataSource.RunProc(nwMethodName, paramList, dt);
                }
            }
            var lstBill = ConvertHelper<UnBind_QW_Rep>.FillModel(dt);
            return lstBill;
        }

        /// <summary>
        /// 水电费自动抄表，停车监控地磁抄表第二版对接接口
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public List<QWChargeInfoRsp> GetQWChargeInfo(QWChargeInfoReq o)
        {

            // Fetches charge information for a set of houses over a date range. The house set goes
            // in as one string and both dates as text, so the procedure does all parsing.
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@HouseArray", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(o.HouseArray));
            paramList.addParameter("@BeginDate", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(o.BeginDate));
            paramList.addParameter("@EndDate", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(o.EndDate));

            DataTable dt = new DataTable();
            string nwMethodName = "Charge_API_GetQWChargeInfo_QW";

            //是否走配置数据库
            if (o.UsingDBAccess == 0)
            {
                DataSource.RunProc(nwMethodName, paramList, dt);
            }
            else
            {
                string dialogResultConnString = string.Empty;
                if (PublicFuction.CNullToInt(o.DBID) > 1)
                {
                    dialogResultConnString = SubConnStringRouteByDBID(o.DBID);

                    if (dialogResultConnString == "")
                    {
                        throw new Exception("参数[分区数据库编号]未找到对应的分区数据库链接");
                    }

                    SqlConnection dialogResultConn = new SqlConnection(dialogResultConnString.Decrypt());
                    DataSource.RunProc(dialogResultConn, nwMethodName, paramList, dt);
                }
                else
                {
                    DataSource.RunProc(nwMethodName, paramList, dt);
                }
            }
            var lstBill = ConvertHelper<QWChargeInfoRsp>.FillModel(dt);
            return lstBill;
        }

        /// <summary>
        /// 水电费自动抄表，停车监控地磁抄表第二版对接接口
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public List<QWAdditionRateRsp> GetQWAdditionRate(QWChargeInfoReq o)
        {

            // Takes the same request and parameters as GetQWChargeInfo but calls
            // Charge_API_GetQWAdditionRate_QW and maps the rows to QWAdditionRateRsp.
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@HouseArray", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(o.HouseArray));
            paramList.addParameter("@BeginDate", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(o.BeginDate));
            paramList.addParameter("@EndDate", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(o.EndDate));

            DataTable dt = new DataTable();
            string nwMethodName = "Charge_API_GetQWAdditionRate_QW";

            //是否走配置数据库
            if (o.UsingDBAccess == 0)
            {
                DataSource.RunProc(nwMethodName, paramList, dt);
            }
            else
            {
                string dialogResultConnString = string.Empty;
                if (PublicFuction.CNullToInt(o.DBID) > 1)
                {
                    dialogResultConnString = SubConnStringRouteByDBID(o.DBID);

                    if (dialogResultConnString == "")
                    {
                        throw new Exception("参数[分区数据库编号]未找到对应的分区数据库链接");
                    }

                    SqlConnection dialogResultConn = new SqlConnection(dialogResultConnString.Decrypt());
                    DataSource.RunProc(dialogResultConn, nwMethodName, paramList, dt);
                }
                else
                {
                    DataSource.RunProc(nwMethodName, paramList, dt);
                }
            }
            var lstBill = ConvertHelper<QWAdditionRateRsp>.FillModel(dt);
            return lstBill;
        }


        /// <summary>
        /// 获取分区编码
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public List<DBResponse> GetDBID(DBRequest o)
        {
            // Always returns a one-element list. Its DBID is the SubConnConfigID found for the
            // short name, or an empty string when none matches; callers then pass that value back
            // as DBID.
            var id = GetDBIDByPrecinctShortName(o.PrecinctShortName);

            DBResponse r = new DBResponse();
            r.DBID = id;

            return new List<DBResponse>() { r };

        }

        /// <summary>
        /// 获取车缴费记录明细（月租车）
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public List<ExternalInfoDetail_QW_Rsp> GetExternalInfoDetail_QW(ExternalInfo_QW_Req o)
        {

            // Like GetExternalInfo_QW with Type fixed at 1, but adds DetailType and paging and
            // maps rows to detail entities. Unlike GetBillInfoDetail_QW, it sends no month.
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@PrecinctID", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(o.precinctId));
            paramList.addParameter("@UserID", SqlDbType.Int, 0, PublicFuction.CNullToInt(o.userId));
            paramList.addParameter("@Type", SqlDbType.Int, 0, 1);
            paramList.addParameter("@DetailType", SqlDbType.Int, 0, PublicFuction.CNullToInt(o.detailType));
            paramList.addParameter("@PageSize", SqlDbType.Int, 8, PublicFuction.CNullToInt(o.pageSize));
            paramList.addParameter("@CurrentPage", SqlDbType.Int, 8, PublicFuction.CNullToInt(o.currentPage));

            DataTable dt = new DataTable();
            string nwMethodName = "Charge_API_GetBillInfo_QW";
            //是否走配置数据库
            if (o.UsingDBAccess == 0)
            {
                DataSource.RunProc(nwMethodName, paramList, dt);
            }
            else
            {
                string dialogResultConnString = string.Empty;
                if (PublicFuction.CNullToInt(o.DBID) > 1)
                {
                    dialogResultConnString = SubConnStringRouteByDBID(o.DBID);

                    if (dialogResultConnString == "")
                    {
                        throw new Exception("参数[分区数据库编号]未找到对应的分区数据库链接");
                    }

                    SqlConnection dialogResultConn = new SqlConnection(dialogResultConnString.Decrypt());
                    DataSource.RunProc(dialogResultConn, nwMethodName, paramList, dt);
                }
                else
                {
                    DataSource.RunProc(nwMethodName, paramList, dt);
                }
            }
            // An empty result table gives an empty list rather than null.
            var lstBill = ConvertHelper<ExternalInfoDetail_QW_Rsp>.FillModel(dt);
            return lstBill;
        }

        /// <summary>
        /// 根据分区数据库编号返回对应的分区连接字符串
        /// </summary>
        /// <param name="DBID">分区数据库编号</param>
        /// <returns></returns>
        private string SubConnStringRouteByDBID(string DBID)
        {
            // Reads the encrypted ConnectionString app setting and decrypts it to reach the main
            // database that holds the partition table. The ConnString returned below is still
            // encrypted, which is why callers decrypt it before connecting.
            string subConnString = System.Configuration.ConfigurationSettings.AppSettings["ConnectionString"].ToString().Decrypt();

            SqlConnection subConn = new SqlConnection(subConnString);

            string decString = "";

            string sql = @"SELECT ConnString FROM Wygl_System_SubConnConfig WHERE DBID=@DBID";
            ParameterList list = new ParameterList();
            list.addParameter("@DBID", SqlDbType.Int, 0, DBID);
            DataTable dt = new DataTable();
            DataSource.Query(subConn, sql, list, dt);
            // Only the first matching row is used. No row gives an empty string, which every
            // caller turns into the partition-not-found exception.
            if (dt != null && dt.Rows.Count > 0)
            {
                decString = PublicFuction.CNullToStr(dt.Rows[0]["ConnString"]);
            }
            return decString;
        }

        private string GetDBIDByPrecinctShortName(string precinctShortName)
        {
            // Uses the same main-database connection as SubConnStringRouteByDBID and maps a
            // precinct short name to its partition config id.
            string subConnString = System.Configuration.ConfigurationSettings.AppSettings["ConnectionString"].ToString().Decrypt();

            SqlConnection subConn = new SqlConnection(subConnString);

            string DBID = "";

            // top 1 picks a single row if several share the short name. with(nolock) lets the read
            // go ahead without waiting on locks held by other transactions.
            string sql = @"select top 1 SubConnConfigID from Wygl_System_SubPrecinctConfig with(nolock) where PrecinctShortName=@PrecinctShortName";
            ParameterList list = new ParameterList();
            list.addParameter("@PrecinctShortName", SqlDbType.VarChar, 0, precinctShortName);
            DataTable dt = new DataTable();
            DataSource.Query(subConn, sql, list, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                // The id comes back as a string, so GetDBID can return an empty string when no row
                // matches.
                DBID = PublicFuction.CNullToStr(dt.Rows[0]["SubConnConfigID"]);
            }
            return DBID;
        }

        #endregion

    }
}
