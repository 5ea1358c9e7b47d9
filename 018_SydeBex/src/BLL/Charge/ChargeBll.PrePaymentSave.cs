/*
 * Records either a prepayment or a temporary payment for a house and reports the outcome in a
 * ResponseData with code 0000 or 4000 instead of throwing. PayType 0 checks the amount and charge
 * item, then makes one ChargeDao save. PayType 1 settles an amount and a charge standard, then
 * writes through ChargeDao.ChargePaymentTempAdd. It writes once per meter share, or once as a
 * single charge priced from a repair standard or a charge item. IsOrder decides whether the result
 * holds full bill rows or only IDs. CustomerID, Balance and ChargeID on the request entity are
 * overwritten along the way, so the caller's object ends up holding the last values written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NetStd = COSystemLib.Base;
using COSystemLib.Base;
using COSystemLib.Ado.Privilege;
using COSystemLib.Ado.System;
using static COSystemLib.Ado.SystemCompany;
using COSystemLib.Ado.SysPersonalPara;
using COSystemLib.Ado.WyglRelated;
using COSystemLib.WebControl.AdvSel;
using COSystemLib.WebControl.Paginator;

using WyglClass.Charge;

using SydeBex.Entity.Charge;

namespace SydeBex.BLL.Charge
{
    public partial class ChargeBll
    {

        #region 预存款操作
        /// <summary>
        /// 预存款操作(添加余额，使用余额)
        /// </summary>
        /// <param name="queryEntity">实体对象</param>
        /// <param name="userId">收款人</param>
        /// <returns>NWRespCode为0000表示成功，4000表示失败，失败原因放在NWErrMsg上</returns>
        public ResponseData ChargePrePaymentSave(QueryChargePrePaymentSave queryEntity, Int64 userId)
        {
            // Starts out as success with an empty list. Each failure branch overwrites the code
            // with "4000" and a message, and the catch block does the same. If PayType is neither
            // 0 nor 1, no branch runs, so the caller gets "0000" with no records.
            ResponseData resData = new ResponseData();
            // Record is created before any branch runs, so every branch can add to it directly.
            // The catch block does not clear it, so entries added before an exception stay in the
            // response.
            resData.Record = new System.Collections.Generic.List<object>();
            // Only "0000" and "4000" are ever set on NWRespCode in this method. Callers that test
            // for "0000" see success on every path that no branch marked as failed.
            resData.NWRespCode = "0000";
            resData.NWErrMsg = "处理成功！";

            // Any exception thrown below is turned into code "4000", with the exception message
            // appended to the fixed failure prefix. Nothing propagates to the caller.
            try
            {
                //代缴时userId等于0，取实际收费人
                Int64 realDoUserId = COSystemLib.Base.PublicFuction.CNullToInt64(queryEntity.RealDoUserID);
                // CustomerID is normalised in place, so a null becomes 0 before it reaches the DAO
                // calls.
                queryEntity.CustomerID = COSystemLib.Base.PublicFuction.CNullToInt64(queryEntity.CustomerID);
                // Only a positive RealDoUserID replaces the userId argument. Zero or a negative
                // value keeps the caller's userId. For example, userId 0 with RealDoUserID 57
                // records 57 as the collector. userId is passed only to the ChargePaymentTempAdd
                // calls; the PayType 0 save does not take it.
                if (realDoUserId > 0)
                {
                    userId = realDoUserId;
                }

                // One ChargeDao instance serves every DAO call in the request. rCode is assigned
                // only on the PayType 0 path.
                ChargeDao dao = new ChargeDao();
                ReturnCode rCode;
                // PayType 0 stores a prepayment. PayType 1 records a temporary payment. The amount
                // must be positive in both cases, except that PayType 1 also accepts a zero amount
                // when a RepairType is given, because the repair price is looked up later.
                if (COSystemLib.Base.PublicFuction.CNullToInt(queryEntity.PayType) == 0)
                {
                    // A zero, negative or null Balance fails this test, so the prepayment path
                    // never saves a non-positive amount. For example, Balance -20 is rejected with
                    // the "amount is 0" message.
                    if (COSystemLib.Base.PublicFuction.CNullToDec(queryEntity.Balance) > 0)
                    {
                        // The item check only rejects a positive ChargeItemID that CheckChargeItem
                        // does not find. An ID of 0 or null skips the check and goes straight to
                        // the save.
                        if ((!dao.CheckChargeItem(COSystemLib.Base.PublicFuction.CNullToInt64(queryEntity.ChargeItemID))) && COSystemLib.Base.PublicFuction.CNullToInt64(queryEntity.ChargeItemID) > 0)
                        {
                            // CheckChargeItem has already run by this point for every request,
                            // even one with ChargeItemID 0, because it is the left operand of the
                            // && test. In this branch no save is made, and the method falls
                            // through to the final return with code 4000 and an empty Record.
                            resData.NWRespCode = "4000";
                            resData.NWErrMsg = "该收费项目在系统中不存在，请联系客服！";
                        }
                        else
                        {
                            // CustomerID was already normalised to a number above. The partition
                            // flag and DBID are passed through to the DAO instead of being
                            // resolved into a connection here. No collector ID and no charge
                            // standard take part in this save.
                            rCode = dao.ChargePrePaymentSave(queryEntity.HouseID
                                , queryEntity.CustomerID
                                , queryEntity.ChargeItemID
                                , queryEntity.Balance
                                , queryEntity.Remark
                                , queryEntity.BillNo
                                , queryEntity.SquareTypeID
                                , queryEntity.HouseShortName
                                , queryEntity.PayBankName
                                , queryEntity.PayBankNo
                                , queryEntity.UsingDBAccess, queryEntity.DBID);
                            // The result entity is built before the code check but is added to
                            // Record only on the success branch.
                            ResultChargePrePaymentSave resultEntity = new ResultChargePrePaymentSave();
                            // A negative DAO code is a failure, and its Summary becomes the
                            // message. Zero or positive codes count as success and are returned in
                            // ReturnCode.
                            if (rCode.Code < 0)
                            {
                                resData.NWRespCode = "4000";
                                resData.NWErrMsg = rCode.Summary;
                                // Returning early leaves Record empty. The caller sees the DAO's
                                // Summary as the error text.
                                return resData;
                            }
                            else
                            {
                                // For example, a DAO code of 0 or 5 is copied into ReturnCode, and
                                // the response keeps code "0000" with this single entry.
                                resultEntity.ReturnCode = rCode.Code;
                                resData.Record.Add(resultEntity);
                            }

                        }

                    }
                    else
                    {
                        // Reached for a zero, negative or null Balance. The message says the
                        // amount is 0 even when it was negative.
                        resData.NWRespCode = "4000";
                        resData.NWErrMsg = "预收款存入金额为0，请确认！";
                    }
                }
                else if (COSystemLib.Base.PublicFuction.CNullToInt(queryEntity.PayType) == 1)
                {
                    // A zero Balance is still allowed here when RepairType is positive, because
                    // the repair branch derives Balance from price times area. The meter-reading
                    // branch has no such fallback.
                    if (COSystemLib.Base.PublicFuction.CNullToDec(queryEntity.Balance) > 0 || (COSystemLib.Base.PublicFuction.CNullToInt(queryEntity.RepairType) > 0))
                    {
                        // IsOrder 1 returns full bill rows (amounts, fines, meter readings) for
                        // each written charge. Any other value returns only the detail/payment IDs
                        // with ReturnCode 1000.
                        if (queryEntity.IsOrder == 1)  //多表方法
                        {
                            // dt first receives the one-row rate lookup. On the meter path it is
                            // then replaced by each DAO result in turn.
                            System.Data.DataTable dt = new System.Data.DataTable();
                            System.Data.DataTable dtCommom = new System.Data.DataTable();

                            // A non-empty MeterType means the amount is split across the meter's
                            // shared charge rates. Otherwise the amount is a single temporary
                            // charge, possibly priced as a repair.
                            if (!String.IsNullOrEmpty(queryEntity.MeterType))
                            {
                                //调用分摊方法---抄表
                                string strEfficientSql = @"select top 1 '|'+ (case when ChargeRate>0 then convert(varchar(100),ChargeID)+'-'+convert(varchar(100),ChargeRate) else '' end) +'|'
+(case when isnull(ChargeID2,0)>0 and ChargeRate2>0 then convert(varchar(100),ChargeID2)+'-'+convert(varchar(100),ChargeRate2) else '' end)+'|'
+(case when isnull(ChargeID3,0)>0 and ChargeRate3>0 then convert(varchar(100),ChargeID3)+'-'+convert(varchar(100),ChargeRate3) else '' end)+'|'
+(case when isnull(ChargeID4,0)>0 and ChargeRate4>0 then convert(varchar(100),ChargeID4)+'-'+convert(varchar(100),ChargeRate4) else '' end)+'|'
from Wygl_Charge_HouseMeter a with(nolock)
inner join System_ParamValue sp with(nolock) on sp.ParamTypeID='30350001' and sp.ParamValue=a.MeterTypeID
 where HouseID={0} and sp.ParamValueName='{1}' and ChargeRate+ChargeRate2+ChargeRate3+ChargeRate4>0";
                                // Single quotes in MeterType are doubled because the value is
                                // placed inside a quoted SQL literal. HouseID is numeric and is
                                // inserted as it is.
                                strEfficientSql = string.Format(strEfficientSql, queryEntity.HouseID, queryEntity.MeterType.Replace("'", "''"));

                                // Only this rate lookup uses the partition database. The repair
                                // and charge-standard lookups further down always query the
                                // current database.
                                if (queryEntity.UsingDBAccess == 0)//选择数据库分区 为0时 当前库
                                {
                                    // The Query call fills dt in place, using the default
                                    // connection with no parameter list.
                                    COSystemLib.DataSource.Query(strEfficientSql, null, dt);
                                }
                                else
                                {
                                    string strDBConn = string.Empty;
                                    // A partition connection is resolved only for a positive DBID.
                                    // If DBID is positive but no connection string is found, an
                                    // exception is thrown, which the catch reports as a failure.
                                    if (COSystemLib.Base.PublicFuction.CNullToInt(queryEntity.DBID) > 0)
                                    {
                                        // The routed connection string is passed through Decrypt
                                        // before the SqlConnection is built. An empty result stops
                                        // the request through the exception below.
                                        strDBConn = this.SubConnStringRouteByDBID(queryEntity.DBID);
                                        if (strDBConn == "")
                                            throw new Exception("参数[分区数据库编号]未找到对应的分区数据库链接");
                                    }
                                    System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(COSystemLib.Base.PublicFuction.Decrypt(strDBConn));

                                    // The rate lookup runs on the given partition connection
                                    // instead of the default one. The later DAO writes receive
                                    // UsingDBAccess and DBID and do their own routing.
                                    COSystemLib.DataSource.Query(conn, strEfficientSql, null, dt);
                                }

                                // The query returns one string per house/meter in the form
                                // "|ID-rate|ID-rate|...|". Slots with a zero rate or no ID
                                // contribute empty segments. No row means no positive rate is
                                // configured for this meter type, which is reported as a failure.
                                if (dt != null && dt.Rows.Count > 0)
                                {
                                    //余额先存影子变量
                                    decimal therual = queryEntity.Balance;
                                    // therual keeps the original total, so every share is computed
                                    // from the full amount and not from the shrinking Balance.
                                    // remainder starts at the same total and drops by each
                                    // non-last share.
                                    decimal remainder = therual;//余额剩余

                                    // RemoveEmptyEntries drops the empty segments left by unused
                                    // slots, so the array holds only "ID-rate" pairs. For example,
                                    // "|11-0.6||12-0.4|" gives ["11-0.6","12-0.4"].
                                    string[] arrBalance = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0][0]).Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);

                                    // isRoundQuery is 0 for the first share and 1 for every later
                                    // one. It is passed to the DAO so that only the first write is
                                    // treated differently.
                                    int isRoundQuery = 0;
                                    // Each pair is written in its own DAO call. A single pair
                                    // therefore receives the whole amount, with isRoundQuery 0.
                                    for (int i = 0; i < arrBalance.Length; i++)
                                    {
                                        if (i > 0)
                                        {
                                            isRoundQuery = 1;
                                        }
                                        // Splitting "11-0.6" on '-' gives ["11","0.6"]. Index 0 is
                                        // the charge ID and index 1 is the rate text.
                                        string[] arrRate = arrBalance[i].Split('-');

                                        // Comparing against the text "0" only filters an exact
                                        // "0". Rates such as "0.00" are already excluded by the
                                        // SQL condition that each rate is greater than 0.
                                        if (arrRate[1] != "0" && COSystemLib.Base.PublicFuction.CNullToInt64(arrRate[0]) > 0)
                                        {
                                            // Every share except the last is the amount times its
                                            // rate, rounded to one decimal place. The last share
                                            // takes whatever is left, so the shares always add up
                                            // to the original amount. For example, 100 at rates
                                            // 0.333/0.333/0.334 gives 33.3, 33.3 and 33.4.
                                            if (i != arrBalance.Length - 1)
                                            {
                                                // decimal.Round with a digit count uses banker's
                                                // rounding by default, so a midpoint goes to the
                                                // even digit. For example, 12.25 becomes 12.2, not
                                                // 12.3.
                                                queryEntity.Balance = decimal.Round(therual * COSystemLib.Base.PublicFuction.CNullToDec(arrRate[1]), 1);
                                                // remainder holds what is still unassigned. For 100
                                                // at rates 0.6 and 0.4, it holds 40.0 after the
                                                // first share of 60.0.
                                                remainder = remainder - queryEntity.Balance;
                                            }
                                            else
                                            {
                                                // The last pair's rate is not used for the amount,
                                                // because that share simply takes what is left. For
                                                // example, 100 with rates 0.5 and 0.2 writes 50.0
                                                // and then 50.
                                                queryEntity.Balance = remainder;
                                            }


                                            // ChargeID is replaced by the rate's charge ID for
                                            // this write. After the loop, queryEntity keeps the ID
                                            // and Balance of the last share.
                                            queryEntity.ChargeID = COSystemLib.Base.PublicFuction.CNullToInt64(arrRate[0]);
                                            // dt is reused for the DAO result. This is safe
                                            // because the rate string was already copied into
                                            // arrBalance before the loop.
                                            dt = new System.Data.DataTable();
                                            // Balance here is the current share, not the original
                                            // total. The DAO result replaces dt, and its rows are
                                            // turned into bill entries just below.
                                            dt = dao.ChargePaymentTempAdd(queryEntity.HouseID
                                                , queryEntity.CustomerID
                                                , queryEntity.ChargeID
                                                , COSystemLib.Base.PublicFuction.CNullToStr(queryEntity.CalcStartDate)
                                                , COSystemLib.Base.PublicFuction.CNullToStr(queryEntity.CalcEndDate)
                                                , queryEntity.Balance
                                                , queryEntity.BillNo
                                                , queryEntity.Remark
                                                , queryEntity.SquareTypeID
                                                , userId, 1
                                                , queryEntity.IsSplit
                                                , queryEntity.CustomerName
                                                , queryEntity.ServicesID
                                                , queryEntity.HouseShortName,
                                                 queryEntity.UsingDBAccess,
                                                queryEntity.DBID, isRoundQuery, COSystemLib.Base.PublicFuction.CNullToInt(queryEntity.PayChannel), COSystemLib.Base.PublicFuction.CNullToInt(queryEntity.IsOffline), COSystemLib.Base.PublicFuction.CNullToStr(queryEntity.AutoID));
                                            // Each share can return several bill rows. All of them
                                            // are added, so Record can hold rows from every share.
                                            if (dt != null && dt.Rows.Count > 0)
                                            {
                                                // Each returned row becomes one ResultChargeEntity.
                                                // Each column named below must exist in the DAO's
                                                // table. A missing column makes DataRow indexing
                                                // throw an ArgumentException, which the catch turns
                                                // into a 4000 response.
                                                for (int itemIndex = 0; itemIndex < dt.Rows.Count; itemIndex++)
                                                {
                                                    // ShouldPay and DelayShouldPay are read once as
                                                    // decimals and reused for BillAmount, BillFines and
                                                    // ShouldPay. A null in either column becomes 0.
                                                    decimal shouldPay = COSystemLib.Base.PublicFuction.CNullToDec(dt.Rows[itemIndex]["ShouldPay"]);
                                                    decimal delayShouldPay = COSystemLib.Base.PublicFuction.CNullToDec(dt.Rows[itemIndex]["DelayShouldPay"]);
                                                    String houseName = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[itemIndex]["HouseName"]);
                                                    // BillKey is computed from the raw house name,
                                                    // before the "->" separators are removed for
                                                    // UserAddress below.
                                                    String billKey = GetBillKey(houseName);

                                                    ResultChargeEntity resultEntity = new ResultChargeEntity();
                                                    resultEntity.HouseName = houseName;
                                                    resultEntity.BillKey = billKey;
                                                    // CompanyID and PrecinctID both come from the
                                                    // PrecinctID column, so in this result the two
                                                    // fields always hold the same value.
                                                    resultEntity.CompanyID = COSystemLib.Base.PublicFuction.CNullToInt64(dt.Rows[itemIndex]["PrecinctID"]);
                                                    resultEntity.PrecinctID = COSystemLib.Base.PublicFuction.CNullToInt64(dt.Rows[itemIndex]["PrecinctID"]);
                                                    resultEntity.PrecinctName = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[itemIndex]["PrecinctName"]);
                                                    resultEntity.ContractNo = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[itemIndex]["ContractNo"]);
                                                    resultEntity.CustomerID = COSystemLib.Base.PublicFuction.CNullToInt64(dt.Rows[itemIndex]["CustomerID"]);
                                                    resultEntity.CustomerName = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[itemIndex]["CustomerName"]);
                                                    // BillAmount is the amount due plus the late fee,
                                                    // formatted to two decimals. For example, 120.5 plus
                                                    // 3 gives "123.50".
                                                    resultEntity.BillAmount = (shouldPay + delayShouldPay).ToString("0.00");
                                                    // The display address is the house name with the
                                                    // "->" hierarchy separators removed.
                                                    resultEntity.UserAddress = houseName.Replace("->", "");

                                                    // BillFines carries the late fee alone, in the same
                                                    // two-decimal text format as BillAmount. For
                                                    // example, 3 becomes "3.00".
                                                    resultEntity.BillFines = delayShouldPay.ToString("0.00");
                                                    // BillDate is the ChargeCycle column converted to
                                                    // text, with no date formatting applied here.
                                                    resultEntity.BillDate = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[itemIndex]["ChargeCycle"]);
                                                    resultEntity.ChargeItemID = COSystemLib.Base.PublicFuction.CNullToInt64(dt.Rows[itemIndex]["ChargeItemID"]);

                                                    resultEntity.ChargeItemName = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[itemIndex]["ChargeItemName"]);

                                                    resultEntity.ShouldChargeDate = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[itemIndex]["ShouldChargeDate"]);
                                                    resultEntity.Price = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[itemIndex]["Price"]);
                                                    // Amount is taken from the UseDegrees column and
                                                    // kept as text, while ChargeSum and ShouldPay below
                                                    // are kept as decimals.
                                                    resultEntity.Amount = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[itemIndex]["UseDegrees"]);

                                                    resultEntity.ChargeType = COSystemLib.Base.PublicFuction.CNullToInt(dt.Rows[itemIndex]["ChargeType"]);
                                                    resultEntity.HouseID = COSystemLib.Base.PublicFuction.CNullToInt64(dt.Rows[itemIndex]["HouseID"]);
                                                    resultEntity.PrecinctShortName = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[itemIndex]["PrecinctShortName"]);
                                                    resultEntity.ChargeDetailIDList = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[itemIndex]["ChargeDetailIDList"]);
                                                    resultEntity.ChargeItemTypeID = COSystemLib.Base.PublicFuction.CNullToInt(dt.Rows[itemIndex]["ChargeItemTypeID"]);
                                                    resultEntity.ChargeItemInTypeID = COSystemLib.Base.PublicFuction.CNullToInt(dt.Rows[itemIndex]["ChargeItemInTypeID"]);
                                                    resultEntity.DBID = COSystemLib.Base.PublicFuction.CNullToInt(dt.Rows[itemIndex]["DBID"]);
                                                    resultEntity.PaidCustomerType = COSystemLib.Base.PublicFuction.CNullToInt(dt.Rows[itemIndex]["PaidCustomerType"]);
                                                    resultEntity.OrderStatus = COSystemLib.Base.PublicFuction.CNullToInt(dt.Rows[itemIndex]["OrderStatus"]);
                                                    resultEntity.MobilePhone = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[itemIndex]["MobilePhone"]);
                                                    resultEntity.Remark = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[itemIndex]["Remark"]);
                                                    resultEntity.LastReadDegree = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[itemIndex]["LastReadDegree"]);
                                                    resultEntity.CurrentReadDegree = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[itemIndex]["CurrentReadDegree"]);

                                                    resultEntity.MeterID = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[itemIndex]["MeterID"]);
                                                    resultEntity.PreSaleNo = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[itemIndex]["PreSaleNo"]);
                                                    resultEntity.ResName = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[itemIndex]["ResName"]);
                                                    // ChargeSum and ShouldPay are numeric copies.
                                                    // BillAmount above is already formatted text that
                                                    // includes the late fee.
                                                    resultEntity.ChargeSum = COSystemLib.Base.PublicFuction.CNullToDec(dt.Rows[itemIndex]["ChargeSum"]);
                                                    resultEntity.ShouldPay = COSystemLib.Base.PublicFuction.CNullToDec(dt.Rows[itemIndex]["ShouldPay"]);
                                                    // ChargeStatus is filled from the IsLock column.
                                                    resultEntity.ChargeStatus = COSystemLib.Base.PublicFuction.CNullToInt(dt.Rows[itemIndex]["IsLock"]);
                                                    resultEntity.ChargeID = COSystemLib.Base.PublicFuction.CNullToInt64(dt.Rows[itemIndex]["ChargeID"]);
                                                    resultEntity.ChargeRoundType = COSystemLib.Base.PublicFuction.CNullToInt(dt.Rows[itemIndex]["ChargeRoundType"]);
                                                    resultEntity.Mantissa = COSystemLib.Base.PublicFuction.CNullToInt(dt.Rows[itemIndex]["Mantissa"]);
                                                    // ServicesID is copied from the request rather than
                                                    // from a column, so every entry in the response
                                                    // carries the caller's ServicesID.
                                                    resultEntity.ServicesID = queryEntity.ServicesID;
                                                    resData.Record.Add(resultEntity);
                                                }
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // No meter row with a positive total rate was found for this
                                    // house and meter type.
                                    resData.NWRespCode = "4000";
                                    // No DAO write happens in this case, and Record stays empty.
                                    resData.NWErrMsg = "承担系数未设置";
                                }

                            }
                            else
                            {
                                //调用分摊方法---维修
                                if ((COSystemLib.Base.PublicFuction.CNullToInt(queryEntity.RepairType) > 0) && queryEntity.HouseID > 0)
                                {
                                    // Repair pricing runs only when both RepairType and HouseID
                                    // are positive. A RepairType with HouseID 0 skips the lookup,
                                    // so the caller's Balance and ChargeID are kept.
                                    System.Data.DataTable dtRepair = new System.Data.DataTable();
                                    // The price is the standard's unit price times the room's
                                    // ChargeArea, where a null area counts as 0, converted to two
                                    // decimals. For example, 2.50 times 88.4 gives 221.00. The
                                    // standard is looked up on the house's ancestor at position 2
                                    // of its "|"-separated ancestor path.
                                    string strRepairSql = @"select top 1 a.ID,CONVERT(decimal(18,2),a.Price*isnull(b.ChargeArea,0)) Price from Wygl_Charge_ChargeStandard a with(nolock) 
inner join CRM_RoomInfo b with(nolock) on b.HouseID={0}
where a.HouseID in(select dbo.Get_StrArrayStrOfIndex(substring(AncestorID,2,len(AncestorID)-1)+convert(varchar(10),ID),'|',2)
from CRM_HouseInfo with(nolock) where id={0}) and RepairType={1}";
                                    // Both values placed into the SQL are numbers. RepairType goes
                                    // through CNullToInt first, and the surrounding test already
                                    // requires it to be positive.
                                    strRepairSql = string.Format(strRepairSql, queryEntity.HouseID, COSystemLib.Base.PublicFuction.CNullToInt(queryEntity.RepairType));
                                    // Because of "top 1", dtRepair holds at most one row. Column 0
                                    // is the standard's ID and column 1 is the computed price.
                                    COSystemLib.DataSource.Query(strRepairSql, null, dtRepair);

                                    // If no matching standard exists, Balance and ChargeID keep
                                    // the values the caller sent, and the checks below decide
                                    // whether the request continues.
                                    if (dtRepair != null && dtRepair.Rows.Count > 0)
                                    {
                                        // The standard's price replaces whatever Balance the
                                        // caller sent, even a positive one. For example, a caller
                                        // amount of 50 with a standard price of 2.50 over 88.4 of
                                        // area writes 221.00.
                                        queryEntity.Balance = COSystemLib.Base.PublicFuction.CNullToDec(dtRepair.Rows[0][1]);
                                        // Setting ChargeID here makes the later charge-item lookup
                                        // unnecessary, because that lookup runs only while
                                        // ChargeID is still 0.
                                        queryEntity.ChargeID = COSystemLib.Base.PublicFuction.CNullToInt64(dtRepair.Rows[0][0]);
                                    }

                                }

                                // This is checked after the repair lookup, so a request that only
                                // gave a RepairType still fails here when no price or area was
                                // found.
                                if (COSystemLib.Base.PublicFuction.CNullToDec(queryEntity.Balance) <= 0)
                                {
                                    resData.NWRespCode = "4000";
                                    resData.NWErrMsg = "临时缴款金额为0，请确认！";
                                    // Returning here skips the DAO write and leaves Record empty.
                                    return resData;
                                }
                                else
                                {
                                    // Without an explicit ChargeID, one is derived from the
                                    // ChargeItemID on the same ancestor house. Requests flagged
                                    // IsCarInterface skip this step and go ahead even with
                                    // ChargeID 0.
                                    if (COSystemLib.Base.PublicFuction.CNullToInt64(queryEntity.ChargeID) == 0 && COSystemLib.Base.PublicFuction.CNullToInt(queryEntity.IsCarInterface) == 0)
                                    {
                                        // The lookup needs both a positive HouseID and a positive
                                        // ChargeItemID. For example, HouseID 500 with ChargeItemID
                                        // 0 skips the query, ChargeID stays 0, and the check below
                                        // rejects the request.
                                        if (queryEntity.HouseID > 0 && queryEntity.ChargeItemID > 0)
                                        {
                                            System.Data.DataTable dtChargeStandard = new System.Data.DataTable();
                                            // The ancestor expression is the same as in the repair
                                            // query, but here it is keyed by ChargeItemID, and
                                            // only the standard's ID is selected.
                                            string strChargeStandard = @"select top 1 a.ID from Wygl_Charge_ChargeStandard a with(nolock) 
where a.HouseID in(select dbo.Get_StrArrayStrOfIndex(substring(AncestorID,2,len(AncestorID)-1)+convert(varchar(10),ID),'|',2)
from CRM_HouseInfo with(nolock) where id={0}) and a.ChargeItemID={1}";
                                            // HouseID and ChargeItemID are numeric, so they are
                                            // placed into the SQL text directly.
                                            strChargeStandard = string.Format(strChargeStandard, queryEntity.HouseID, queryEntity.ChargeItemID);
                                            COSystemLib.DataSource.Query(strChargeStandard, null, dtChargeStandard);

                                            // "top 1" keeps at most one row, so at most one
                                            // standard ID is taken.
                                            if (dtChargeStandard != null && dtChargeStandard.Rows.Count > 0)
                                            {
                                                // The found ID becomes the charge used by the DAO
                                                // write. For example, standard 9021 makes ChargeID
                                                // 9021.
                                                queryEntity.ChargeID = COSystemLib.Base.PublicFuction.CNullToInt64(dtChargeStandard.Rows[0][0]);
                                            }
                                        }

                                        // The request is rejected when neither the caller nor the
                                        // lookup produced a charge standard.
                                        if (COSystemLib.Base.PublicFuction.CNullToInt64(queryEntity.ChargeID) == 0)
                                        {
                                            resData.NWRespCode = "4000";
                                            resData.NWErrMsg = "临时缴款收费标准为空，请确认！";
                                            // Returning here writes nothing and leaves Record
                                            // empty.
                                            return resData;
                                        }
                                    }

                                    // A single write with isRoundQuery 0, because the whole amount
                                    // goes to one charge.
                                    dt = dao.ChargePaymentTempAdd(queryEntity.HouseID
                                    , queryEntity.CustomerID
                                    , queryEntity.ChargeID
                                    , COSystemLib.Base.PublicFuction.CNullToStr(queryEntity.CalcStartDate)
                                    , COSystemLib.Base.PublicFuction.CNullToStr(queryEntity.CalcEndDate)
                                    , queryEntity.Balance
                                    , queryEntity.BillNo
                                    , queryEntity.Remark
                                    , queryEntity.SquareTypeID
                                    , userId, 1
                                    , queryEntity.IsSplit
                                    , queryEntity.CustomerName
                                    , queryEntity.ServicesID
                                    , queryEntity.HouseShortName,
                                     queryEntity.UsingDBAccess, queryEntity.DBID, 0, COSystemLib.Base.PublicFuction.CNullToInt(queryEntity.PayChannel), COSystemLib.Base.PublicFuction.CNullToInt(queryEntity.IsOffline), COSystemLib.Base.PublicFuction.CNullToStr(queryEntity.AutoID));

                                    // Every returned bill row becomes a result entry, built the
                                    // same way as in the split path above.
                                    if (dt.Rows.Count > 0)
                                    {
                                        // The field mapping below matches the split path's mapping
                                        // line for line. A change to one mapping has to be
                                        // repeated in the other to keep both result shapes the
                                        // same.
                                        for (int itemIndex = 0; itemIndex < dt.Rows.Count; itemIndex++)
                                        {
                                            decimal shouldPay = COSystemLib.Base.PublicFuction.CNullToDec(dt.Rows[itemIndex]["ShouldPay"]);
                                            decimal delayShouldPay = COSystemLib.Base.PublicFuction.CNullToDec(dt.Rows[itemIndex]["DelayShouldPay"]);
                                            String houseName = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[itemIndex]["HouseName"]);
                                            String billKey = GetBillKey(houseName);

                                            ResultChargeEntity resultEntity = new ResultChargeEntity();
                                            resultEntity.HouseName = houseName;
                                            resultEntity.BillKey = billKey;
                                            resultEntity.CompanyID = COSystemLib.Base.PublicFuction.CNullToInt64(dt.Rows[itemIndex]["PrecinctID"]);
                                            resultEntity.PrecinctID = COSystemLib.Base.PublicFuction.CNullToInt64(dt.Rows[itemIndex]["PrecinctID"]);
                                            resultEntity.PrecinctName = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[itemIndex]["PrecinctName"]);
                                            resultEntity.ContractNo = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[itemIndex]["ContractNo"]);
                                            resultEntity.CustomerID = COSystemLib.Base.PublicFuction.CNullToInt64(dt.Rows[itemIndex]["CustomerID"]);
                                            resultEntity.CustomerName = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[itemIndex]["CustomerName"]);
                                            // BillAmount again adds the late fee to the amount
                                            // due, just as the split path does.
                                            resultEntity.BillAmount = (shouldPay + delayShouldPay).ToString("0.00");
                                            resultEntity.UserAddress = houseName.Replace("->", "");

                                            resultEntity.BillFines = delayShouldPay.ToString("0.00");
                                            resultEntity.BillDate = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[itemIndex]["ChargeCycle"]);
                                            resultEntity.ChargeItemID = COSystemLib.Base.PublicFuction.CNullToInt64(dt.Rows[itemIndex]["ChargeItemID"]);

                                            resultEntity.ChargeItemName = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[itemIndex]["ChargeItemName"]);

                                            resultEntity.ShouldChargeDate = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[itemIndex]["ShouldChargeDate"]);
                                            resultEntity.Price = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[itemIndex]["Price"]);
                                            resultEntity.Amount = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[itemIndex]["UseDegrees"]);

                                            resultEntity.ChargeType = COSystemLib.Base.PublicFuction.CNullToInt(dt.Rows[itemIndex]["ChargeType"]);
                                            resultEntity.HouseID = COSystemLib.Base.PublicFuction.CNullToInt64(dt.Rows[itemIndex]["HouseID"]);
                                            resultEntity.PrecinctShortName = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[itemIndex]["PrecinctShortName"]);
                                            resultEntity.ChargeDetailIDList = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[itemIndex]["ChargeDetailIDList"]);
                                            resultEntity.ChargeItemTypeID = COSystemLib.Base.PublicFuction.CNullToInt(dt.Rows[itemIndex]["ChargeItemTypeID"]);
                                            resultEntity.ChargeItemInTypeID = COSystemLib.Base.PublicFuction.CNullToInt(dt.Rows[itemIndex]["ChargeItemInTypeID"]);
                                            resultEntity.DBID = COSystemLib.Base.PublicFuction.CNullToInt(dt.Rows[itemIndex]["DBID"]);
                                            resultEntity.PaidCustomerType = COSystemLib.Base.PublicFuction.CNullToInt(dt.Rows[itemIndex]["PaidCustomerType"]);
                                            resultEntity.OrderStatus = COSystemLib.Base.PublicFuction.CNullToInt(dt.Rows[itemIndex]["OrderStatus"]);
                                            resultEntity.MobilePhone = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[itemIndex]["MobilePhone"]);
                                            resultEntity.Remark = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[itemIndex]["Remark"]);
                                            resultEntity.LastReadDegree = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[itemIndex]["LastReadDegree"]);
                                            resultEntity.CurrentReadDegree = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[itemIndex]["CurrentReadDegree"]);

                                            resultEntity.MeterID = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[itemIndex]["MeterID"]);
                                            resultEntity.PreSaleNo = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[itemIndex]["PreSaleNo"]);
                                            resultEntity.ResName = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[itemIndex]["ResName"]);
                                            resultEntity.ChargeSum = COSystemLib.Base.PublicFuction.CNullToDec(dt.Rows[itemIndex]["ChargeSum"]);
                                            resultEntity.ShouldPay = COSystemLib.Base.PublicFuction.CNullToDec(dt.Rows[itemIndex]["ShouldPay"]);
                                            // As in the split path, ChargeStatus is read from the
                                            // IsLock column.
                                            resultEntity.ChargeStatus = COSystemLib.Base.PublicFuction.CNullToInt(dt.Rows[itemIndex]["IsLock"]);
                                            resultEntity.ChargeID = COSystemLib.Base.PublicFuction.CNullToInt64(dt.Rows[itemIndex]["ChargeID"]);
                                            resultEntity.ChargeRoundType = COSystemLib.Base.PublicFuction.CNullToInt(dt.Rows[itemIndex]["ChargeRoundType"]);
                                            resultEntity.Mantissa = COSystemLib.Base.PublicFuction.CNullToInt(dt.Rows[itemIndex]["Mantissa"]);
                                            // ServicesID again echoes the request value for every
                                            // row.
                                            resultEntity.ServicesID = queryEntity.ServicesID;
                                            resData.Record.Add(resultEntity);
                                        }
                                    }
                                }
                            }
                        }
                        else//单表方法
                        {
                            // This path reports only detail and payment IDs, not full bill rows.
                            System.Data.DataTable dt = new System.Data.DataTable();
                            // Rows from each share's write are collected in dtCommom, so the
                            // response lists all shares together.
                            System.Data.DataTable dtCommom = new System.Data.DataTable(); ;
                            ReturnCode rCode1 = new ReturnCode();
                            if (!String.IsNullOrEmpty(queryEntity.MeterType))
                            {
                                //调用分摊方法---抄表
                                string strEfficientSql = @"select top 1 '|'+ (case when ChargeRate>0 then convert(varchar(100),ChargeID)+'-'+convert(varchar(100),ChargeRate) else '' end) +'|'
+(case when isnull(ChargeID2,0)>0 and ChargeRate2>0 then convert(varchar(100),ChargeID2)+'-'+convert(varchar(100),ChargeRate2) else '' end)+'|'
+(case when isnull(ChargeID3,0)>0 and ChargeRate3>0 then convert(varchar(100),ChargeID3)+'-'+convert(varchar(100),ChargeRate3) else '' end)+'|'
+(case when isnull(ChargeID4,0)>0 and ChargeRate4>0 then convert(varchar(100),ChargeID4)+'-'+convert(varchar(100),ChargeRate4) else '' end)+'|'
from Wygl_Charge_HouseMeter a with(nolock)
inner join System_ParamValue sp with(nolock) on sp.ParamTypeID='30350001' and sp.ParamValue=a.MeterTypeID
 where HouseID={0} and sp.ParamValueName='{1}' and ChargeRate+ChargeRate2+ChargeRate3+ChargeRate4>0";
                                // The MeterType quoting and the HouseID insertion are the same as
                                // in the multi-table lookup.
                                strEfficientSql = string.Format(strEfficientSql, queryEntity.HouseID, queryEntity.MeterType.Replace("'", "''"));

                                if (queryEntity.UsingDBAccess == 0)//选择数据库分区 为0时 当前库
                                {
                                    // The partition rule matches the multi-table path:
                                    // UsingDBAccess 0 queries the current database.
                                    COSystemLib.DataSource.Query(strEfficientSql, null, dt);
                                }
                                else
                                {
                                    string strDBConn = string.Empty;
                                    if (COSystemLib.Base.PublicFuction.CNullToInt(queryEntity.DBID) > 0)
                                    {
                                        // A positive DBID is routed to its connection string. An
                                        // empty result aborts the request through the exception
                                        // below.
                                        strDBConn = this.SubConnStringRouteByDBID(queryEntity.DBID);
                                        if (strDBConn == "")
                                            throw new Exception("参数[分区数据库编号]未找到对应的分区数据库链接");
                                    }
                                    System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(COSystemLib.Base.PublicFuction.Decrypt(strDBConn));

                                    // Only the rate lookup uses this partition connection. The DAO
                                    // write receives UsingDBAccess and DBID itself.
                                    COSystemLib.DataSource.Query(conn, strEfficientSql, null, dt);
                                }

                                // Same rate parsing and split as the multi-table path. The shares
                                // still add up to the original amount because the last share takes
                                // the remainder.
                                if (dt != null && dt.Rows.Count > 0)
                                {
                                    //余额先存影子变量
                                    decimal therual = queryEntity.Balance;
                                    // therual holds the original total for every share's
                                    // calculation, and remainder counts down from it.
                                    decimal remainder = therual;//余额剩余

                                    // The same "|ID-rate|" string as before is split into ID-rate
                                    // pairs.
                                    string[] arrBalance = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0][0]).Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);


                                    // As before, the first share is written with isRoundQuery 0
                                    // and every later share with 1.
                                    int isRoundQuery = 0;
                                    for (int i = 0; i < arrBalance.Length; i++)
                                    {
                                        if (i > 0)
                                            isRoundQuery = 1;

                                        // The charge ID is at index 0 and the rate text at index
                                        // 1.
                                        string[] arrRate = arrBalance[i].Split('-');

                                        if (arrRate[1] != "0" && COSystemLib.Base.PublicFuction.CNullToInt64(arrRate[0]) > 0)
                                        {
                                            if (i != arrBalance.Length - 1)
                                            {
                                                // For example, 80 at rate 0.35 gives a share of
                                                // 28.0, leaving 52.0 in remainder.
                                                queryEntity.Balance = decimal.Round(therual * COSystemLib.Base.PublicFuction.CNullToDec(arrRate[1]), 1);
                                                remainder = remainder - queryEntity.Balance;
                                            }
                                            else
                                            {
                                                // The last pair takes whatever is left, whatever its
                                                // rate.
                                                queryEntity.Balance = remainder;
                                            }

                                            // ChargeID switches to each pair's charge in turn, so
                                            // after the loop the entity holds the last pair's ID.
                                            queryEntity.ChargeID = COSystemLib.Base.PublicFuction.CNullToInt64(arrRate[0]);

                                            // Unlike the multi-table call, this overload takes the
                                            // bank fields and the ChargeItemID, and it always
                                            // passes 0 in the position that call fills from
                                            // IsOffline.
                                            dt = dao.ChargePaymentTempAdd(queryEntity.HouseID
                                                , queryEntity.CustomerID
                                                , queryEntity.ChargeID
                                                , COSystemLib.Base.PublicFuction.CNullToStr(queryEntity.CalcStartDate)
                                                , COSystemLib.Base.PublicFuction.CNullToStr(queryEntity.CalcEndDate)
                                                , queryEntity.Balance
                                                , queryEntity.BillNo
                                                , queryEntity.Remark
                                                , queryEntity.SquareTypeID, userId
                                                , queryEntity.IsSplit, queryEntity.CustomerName
                                                , queryEntity.ServicesID
                                                , queryEntity.HouseShortName
                                                , queryEntity.PayBankName
                                                , queryEntity.PayBankNo
                                                , queryEntity.UsingDBAccess
                                                , queryEntity.DBID
                                                , isRoundQuery
                                                , COSystemLib.Base.PublicFuction.CNullToInt(queryEntity.PayChannel), 0, queryEntity.ChargeItemID, COSystemLib.Base.PublicFuction.CNullToStr(queryEntity.AutoID));

                                            if (dt.Rows.Count > 0)
                                            {
                                                // Merge appends this share's rows. It also relies on
                                                // each returned table having the same columns as the
                                                // earlier ones.
                                                dtCommom.Merge(dt);
                                            }
                                        }
                                    }

                                    // If no share returned any rows, the response stays "0000"
                                    // with no records, and RecordCount is left unset.
                                    if (dtCommom.Rows.Count > 0)
                                    {
                                        for (int itemIndex = 0; itemIndex < dtCommom.Rows.Count; itemIndex++)
                                        {
                                            // Each merged row yields one ID-only entry, so a split
                                            // over three charges can produce three or more
                                            // entries.
                                            ResultChargePrePaymentSave resultEntity = new ResultChargePrePaymentSave();
                                            resultEntity.ChargeDetailID = COSystemLib.Base.PublicFuction.CNullToInt64(dtCommom.Rows[itemIndex]["ChargeDetailID"]);
                                            // ChargePaymentID is read from the BusinessID column
                                            // of the DAO result.
                                            resultEntity.ChargePaymentID = COSystemLib.Base.PublicFuction.CNullToInt64(dtCommom.Rows[itemIndex]["BusinessID"]);
                                            resultEntity.ContractNo = COSystemLib.Base.PublicFuction.CNullToStr(dtCommom.Rows[itemIndex]["ContractNo"]);
                                            // 1000 marks a successful temporary payment in the
                                            // ID-only result.
                                            resultEntity.ReturnCode = 1000;
                                            resultEntity.ServicesID = queryEntity.ServicesID;
                                            resData.Record.Add(resultEntity);
                                        }
                                        // RecordCount is set only on this path. Other paths leave
                                        // it at its default.
                                        resData.RecordCount = dtCommom.Rows.Count;
                                    }
                                }
                                else
                                {
                                    // The meter lookup found no row, so nothing is written and
                                    // Record stays empty.
                                    resData.NWRespCode = "4000";
                                    resData.NWErrMsg = "承担系数未设置";
                                }

                            }
                            else
                            {

                                // Same repair pricing as the multi-table path. It replaces Balance
                                // and ChargeID when a standard is found.
                                if ((COSystemLib.Base.PublicFuction.CNullToInt(queryEntity.RepairType) > 0) && queryEntity.HouseID > 0)
                                {
                                    // As in the multi-table path, repair pricing needs both a
                                    // positive RepairType and a positive HouseID.
                                    System.Data.DataTable dtRepair = new System.Data.DataTable();
                                    string strRepairSql = @"select top 1 a.ID,CONVERT(decimal(18,2),a.Price*isnull(b.ChargeArea,0)) Price from Wygl_Charge_ChargeStandard a with(nolock) 
inner join CRM_RoomInfo b with(nolock) on b.HouseID={0}
where a.HouseID in(select dbo.Get_StrArrayStrOfIndex(substring(AncestorID,2,len(AncestorID)-1)+convert(varchar(10),ID),'|',2)
from CRM_HouseInfo with(nolock) where id={0}) and RepairType={1}";
                                    strRepairSql = string.Format(strRepairSql, queryEntity.HouseID, COSystemLib.Base.PublicFuction.CNullToInt(queryEntity.RepairType));
                                    // The repair lookup runs on the current database, whatever
                                    // UsingDBAccess says.
                                    COSystemLib.DataSource.Query(strRepairSql, null, dtRepair);

                                    if (dtRepair != null && dtRepair.Rows.Count > 0)
                                    {
                                        // The price replaces the caller's Balance. A null area
                                        // yields a price of 0, which the check below rejects.
                                        queryEntity.Balance = COSystemLib.Base.PublicFuction.CNullToDec(dtRepair.Rows[0][1]);
                                        // The standard's ID becomes ChargeID, so the charge-item
                                        // lookup below is skipped.
                                        queryEntity.ChargeID = COSystemLib.Base.PublicFuction.CNullToInt64(dtRepair.Rows[0][0]);
                                    }

                                }


                                // This check runs after the repair lookup, so a zero amount passes
                                // only if the repair standard supplied a positive price.
                                if (COSystemLib.Base.PublicFuction.CNullToDec(queryEntity.Balance) <= 0)
                                {
                                    resData.NWRespCode = "4000";
                                    resData.NWErrMsg = "临时缴款金额为0，请确认！";
                                    // Returning here writes nothing and leaves Record empty.
                                    return resData;
                                }
                                else
                                {
                                    // Requests with a non-zero IsCarInterface go straight to the
                                    // write, even with ChargeID 0.
                                    if (COSystemLib.Base.PublicFuction.CNullToInt64(queryEntity.ChargeID) == 0 && COSystemLib.Base.PublicFuction.CNullToInt(queryEntity.IsCarInterface) == 0)
                                    {
                                        // Both IDs must be positive before the standard lookup
                                        // runs. Otherwise ChargeID stays 0 and the request is
                                        // rejected below.
                                        if (queryEntity.HouseID > 0 && queryEntity.ChargeItemID > 0)
                                        {
                                            System.Data.DataTable dtChargeStandard = new System.Data.DataTable();
                                            string strChargeStandard = @"select top 1 a.ID from Wygl_Charge_ChargeStandard a with(nolock) 
where a.HouseID in(select dbo.Get_StrArrayStrOfIndex(substring(AncestorID,2,len(AncestorID)-1)+convert(varchar(10),ID),'|',2)
from CRM_HouseInfo with(nolock) where id={0}) and a.ChargeItemID={1}";
                                            // The numeric HouseID and ChargeItemID are placed into
                                            // the SQL text directly.
                                            strChargeStandard = string.Format(strChargeStandard, queryEntity.HouseID, queryEntity.ChargeItemID);
                                            COSystemLib.DataSource.Query(strChargeStandard, null, dtChargeStandard);

                                            if (dtChargeStandard != null && dtChargeStandard.Rows.Count > 0)
                                            {
                                                // The first matching standard's ID is used as the
                                                // charge for the write.
                                                queryEntity.ChargeID = COSystemLib.Base.PublicFuction.CNullToInt64(dtChargeStandard.Rows[0][0]);
                                            }
                                        }

                                        // The request is rejected when neither the caller nor the
                                        // lookup produced a charge standard.
                                        if (COSystemLib.Base.PublicFuction.CNullToInt64(queryEntity.ChargeID) == 0)
                                        {

                                            resData.NWRespCode = "4000";
                                            resData.NWErrMsg = "临时缴款收费标准为空，请确认！";
                                            // Returning here writes nothing and leaves Record
                                            // empty.
                                            return resData;
                                        }
                                    }
                                    // IsCarInterface is passed in the same position that the split
                                    // call above fills with 0.
                                    dt = dao.ChargePaymentTempAdd(queryEntity.HouseID
                                    , queryEntity.CustomerID
                                    , queryEntity.ChargeID
                                    , COSystemLib.Base.PublicFuction.CNullToStr(queryEntity.CalcStartDate)
                                    , COSystemLib.Base.PublicFuction.CNullToStr(queryEntity.CalcEndDate)
                                    , queryEntity.Balance
                                    , queryEntity.BillNo
                                    , queryEntity.Remark
                                    , queryEntity.SquareTypeID, userId
                                    , queryEntity.IsSplit, queryEntity.CustomerName
                                    , queryEntity.ServicesID
                                    , queryEntity.HouseShortName
                                    , queryEntity.PayBankName
                                    , queryEntity.PayBankNo
                                    , queryEntity.UsingDBAccess
                                    , queryEntity.DBID
                                    , 0
                                    , COSystemLib.Base.PublicFuction.CNullToInt(queryEntity.PayChannel)
                                    , COSystemLib.Base.PublicFuction.CNullToInt(queryEntity.IsCarInterface), queryEntity.ChargeItemID, COSystemLib.Base.PublicFuction.CNullToStr(queryEntity.AutoID));

                                    // Only the first returned row is reported, even if the DAO
                                    // returns more than one.
                                    if (dt.Rows.Count > 0)
                                    {
                                        ResultChargePrePaymentSave resultEntity = new ResultChargePrePaymentSave();
                                        resultEntity.ChargeDetailID = COSystemLib.Base.PublicFuction.CNullToInt64(dt.Rows[0]["ChargeDetailID"]);
                                        // As in the split result, ChargePaymentID comes from the
                                        // BusinessID column.
                                        resultEntity.ChargePaymentID = COSystemLib.Base.PublicFuction.CNullToInt64(dt.Rows[0]["BusinessID"]);
                                        resultEntity.ContractNo = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["ContractNo"]);
                                        resultEntity.ReturnCode = 1000;
                                        resultEntity.ServicesID = queryEntity.ServicesID;
                                        // This entry is added before the shopping-detail insert
                                        // below, so it stays in Record even if that insert throws.
                                        resData.Record.Add(resultEntity);
                                        //插入商城的收款商品对账表
                                        if (COSystemLib.Ado.SystemCompany.Company.CompanyID == 258)
                                        {
                                            // InsertShoppingDetail runs only when the current
                                            // company's ID equals 258. It receives the first row's
                                            // ChargeDetailID and the goods fields from the
                                            // request. It is called after ChargePaymentTempAdd has
                                            // returned, so an exception from it turns the response
                                            // into 4000 while Record still holds the entry just
                                            // added.
                                            InsertShoppingDetail(COSystemLib.Base.PublicFuction.CNullToInt64(dt.Rows[0]["ChargeDetailID"]), queryEntity.provideName, queryEntity.stockDate, queryEntity.goodsContractNo, queryEntity.goodsSn, queryEntity.goodsName, queryEntity.skuSn, queryEntity.saleNum, queryEntity.salePrice, queryEntity.saleTotalPrice, queryEntity.saleProfit, queryEntity.stockNum, queryEntity.stockPrice, queryEntity.stockTotalPrice, queryEntity.orderSn, queryEntity.saleDate);
                                        }
                                    }
                                }

                            }
                        }
                    }
                    else
                    {
                        // Reached when the amount is not positive and no RepairType is given.
                        resData.NWRespCode = "4000";
                        // A negative amount also lands here, with the same "amount is 0" message.
                        resData.NWErrMsg = "临时缴款金额为0，请确认！";
                    }
                }
            }
            catch (Exception Ex)
            {
                // The code and message set by an earlier branch are overwritten here, so the last
                // error wins.
                resData.NWRespCode = "4000";
                // For example, an exception with the message "timeout" produces the fixed failure
                // prefix followed by "timeout".
                resData.NWErrMsg = "处理失败：" + Ex.Message;
            }

            // Success paths and the non-returning failure branches all end here, carrying whatever
            // code and message were last set.
            return resData;
        }
        #endregion
    }
}
