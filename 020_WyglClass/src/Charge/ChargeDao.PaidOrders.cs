using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Web;
using System.Linq;
using System.Data.SqlClient;
using COSystemLib.Base;
using WyglClass.Charge.Entity;
using WyglClass.Entity;
using COSystemLib;
using COSystemLib.Log;
using COSystemLib.Ado;
using Newtonsoft.Json;
using com.beopi.ccms.client;
using System.Web.Services.Protocols;
using Newtonsoft.Json.Linq;
using System.Threading;
using static COSystemLib.Util;
using System.Data.SqlTypes;
using System.Collections.Concurrent;
using System.Configuration;
using ICSharpCode.SharpZipLib.Zip;
using InvoiceBaiWang;
using QRCode;
using Net20.Entity;
using SOFAtl_proxy.RequestService;
using System.ServiceModel;

namespace WyglClass.Charge
{
    public partial class ChargeDao
    {
        /// <summary>
        /// 路由
        /// </summary>
        /// <param name="MainDataCode"></param>
        /// <returns></returns>
        public long SubDBIDRouteByMainDataCode(string MainDataCode)
        {
            // Returns 0 for an empty code or when no partition holds the code. Callers treat 0 as
            // "not found".
            long DBID = 0;
            if (PublicFuction.CNullToStr(MainDataCode) == "") { return DBID; }
            DBAccess[] dbArry = new COSystemLib.Base.DBAccessPageUrl().GetDBAccessAll();
            string DBstr = string.Empty;
            foreach (DBAccess db in dbArry)
            {
                //解密
                DBstr = PublicFuction.Decrypt(db.ConnStr);//解密字符串
                // An instance is skipped only when it is both the default connection string and
                // has an ID of 0 or 1. Any other instance is searched in turn, and the first one
                // holding the code wins.
                if (DBstr == COSystemLib.Base.SysConfig.ConnectionString && db.DBAccessID <= 1)//默认实例
                {
                    continue;//跳过
                }
                else //分区实例
                {
                    SqlConnection cnn = new SqlConnection(DBstr);
                    if (GetDBIDByMainDataCode(MainDataCode, cnn) == 1)
                    {
                        DBID = db.DBAccessID; break;
                    }
                }
            }
            return DBID;
        }


        public int GetDBIDByMainDataCode(string MainDataCode, SqlConnection cnn)
        {
            int result = 0;
            // Only live (not deleted) house rows count. The method returns 1 if at least one
            // matches, otherwise 0.
            string sql = "SELECT 1 FROM CRM_HouseInfo  with(nolock) WHERE MainDataCode = @MainDataCode and ISNULL(IsDelete,0)=0 ";

            ParameterList param = new ParameterList();
            param.addParameter("@MainDataCode", SqlDbType.VarChar, 1000, MainDataCode);

            DataTable houseData = new DataTable();
            COSystemLib.DataSource.Query(cnn, sql, param, houseData);
            if (houseData.Rows.Count > 0)
            {
                result = 1;
            }
            return result;
        }

        /// <summary>
        /// 根据合同编号获取充值流水编号
        /// </summary>
        /// <param name="ContractNo"></param>
        /// <returns></returns>
        public string GetChargePaymentByContractNo(string ContractNo, string connString, int IsInputBill)
        {
            DataTable dt = new DataTable();
            ParameterList prams = new ParameterList();
            prams.addParameter("@ContractNo", System.Data.SqlDbType.VarChar, 0, ContractNo);

            // ContractNo may be a comma-separated list. The matching payment IDs are joined with a
            // leading comma, and STUFF removes that first character. For example, IDs 5 and 7 give
            // ",5,7", which becomes "5,7".
            string sql = @" select stuff((select ','+cast(ID as varchar(100)) from Wygl_Charge_ChargePayment  with (nolock)  where ID in( SELECT  ChargePaymentID FROM Wygl_Charge_AlipayRelation  with (nolock)   WHERE AlipayID IN (	SELECT ID FROM Wygl_Charge_Alipay with (nolock) WHERE ContractNo IN  (SELECT  F1 FROM dbo.f_splitstr(@ContractNo,',')) and PayStatus = 1)) ";
            // For bill entry, only payments that have no bill number and no e-invoice link yet are
            // returned.
            if (IsInputBill == 1)
                sql += " and isnull(billno,'')='' and isnull(dzid,0)=0 ";
            sql += "  and IsCanceled=0 and IsAlipayCharge=1  FOR xml PATH('')), 1, 1, '') as ChargePaymentID ";

            // connString is passed encrypted. An empty value uses the default connection.
            if (connString != "")
            {
                SqlConnection scn = new SqlConnection(PublicFuction.Decrypt(connString));
                COSystemLib.DataSource.Query(scn, sql, prams, dt);
            }
            else
            {
                COSystemLib.DataSource.Query(sql, prams, dt);
            }
            if (dt.Rows.Count > 0)
                return PublicFuction.CNullToStr(dt.Rows[0][0]);
            else
                return "";
        }


        /// <summary>
        /// 校验抄表是否可做就费
        /// </summary>
        /// <param name="checkChargeEntity"></param>
        public DataTable CheckMeterCharge(DataTable checkChargeEntity, int IsUsingDBAccess, out string errorMsg)
        {
            if (IsUsingDBAccess == 0)
            {
                StringBuilder sbSql = new StringBuilder();
                ParameterList sbParam = new ParameterList();

                // One SELECT per input row, joined by UNION ALL, so the result has one row per
                // meter degree ID in input order. Column 1 of each input row holds the degree ID.
                for (int i = 0; i < checkChargeEntity.Rows.Count; i++)
                {
                    sbParam.addParameter("@MeterDegreeID" + i, SqlDbType.VarChar, 200, PublicFuction.CNullToStr(checkChargeEntity.Rows[i][1]));
                    if (i == (checkChargeEntity.Rows.Count - 1))
                    {
                        sbSql.AppendFormat("SELECT @MeterDegreeID{0} AS MeterDegreeID,CASE WHEN COUNT(1) > 0 THEN 1 ELSE 0 END AS IsCreateBill FROM dbo.Wygl_Charge_CustomerChargeDetail WITH(NOLOCK) WHERE MeterID = (SELECT MeterID FROM Wygl_Charge_HouseMeterDegrees WITH(NOLOCK) WHERE OtherSystemDegreeID = @MeterDegreeID{0}) AND CalcEndDate = (SELECT CurrentReadDate FROM Wygl_Charge_HouseMeterDegrees WITH(NOLOCK) WHERE OtherSystemDegreeID = @MeterDegreeID{0}) ", i);
                    }
                    else
                    {
                        sbSql.AppendFormat("SELECT @MeterDegreeID{0} AS MeterDegreeID,CASE WHEN COUNT(1) > 0 THEN 1 ELSE 0 END AS IsCreateBill FROM dbo.Wygl_Charge_CustomerChargeDetail WITH(NOLOCK) WHERE MeterID = (SELECT MeterID FROM Wygl_Charge_HouseMeterDegrees WITH(NOLOCK) WHERE OtherSystemDegreeID = @MeterDegreeID{0}) AND CalcEndDate = (SELECT CurrentReadDate FROM Wygl_Charge_HouseMeterDegrees WITH(NOLOCK) WHERE OtherSystemDegreeID = @MeterDegreeID{0}) UNION ALL ", i);
                    }
                }

                DataTable dt = new DataTable();
                COSystemLib.DataSource.Query(sbSql.ToString(), sbParam, dt);

                errorMsg = "";
                return dt;
            }
            else
            {
                //分区部署
                List<CheckMeterChargeItem> checkList = new List<CheckMeterChargeItem>();

                DataTable dt = new DataTable();

                for (int i = 0; i < checkChargeEntity.Rows.Count; i++)
                {
                    CheckMeterChargeItem checkItem = new CheckMeterChargeItem();

                    checkItem.MainDataCode = checkChargeEntity.Rows[i][0].ToString();
                    checkItem.MeterDegreeID = checkChargeEntity.Rows[i][1].ToString();
                    checkItem.DBID = SubDBIDRouteByMainDataCode(checkItem.MainDataCode).ToString();

                    // A single code that cannot be routed aborts the whole check, and the caller
                    // gets an empty table along with the message.
                    if (PublicFuction.CNullToInt(checkItem.DBID) == 0)
                    {
                        errorMsg = "未找到主数据编号所在数据库！";
                        return dt;
                    }
                    else
                        checkList.Add(checkItem);
                }

                // Instance 1 is excluded, so only partition databases are queried. Items were
                // already routed to a DBID, and each database is queried only for its own items.
                DBAccess[] dbAccess = new DBAccessPageUrl().GetDBAccessAll().Where(item => item.DBAccessID != 1).ToArray();

                foreach (DBAccess db in dbAccess)
                {
                    // A database that holds none of the items builds no SQL, and the non-empty
                    // check below skips it.
                    List<CheckMeterChargeItem> checkResult = checkList.Where(item => item.DBID == db.DBAccessID.ToString()).ToList();
                    string Connstr = SubConnStringRouteByDBID(db.DBAccessID.ToString());
                    SqlConnection cnn = new SqlConnection(PublicFuction.Decrypt(Connstr));

                    StringBuilder sql = new StringBuilder();
                    ParameterList sqlParam = new ParameterList();
                    DataTable tempResult = new DataTable();

                    for (int i = 0; i < checkResult.Count; i++)
                    {
                        sqlParam.addParameter("@MeterDegreeID" + i, SqlDbType.VarChar, 200, PublicFuction.CNullToStr(checkResult[i].MeterDegreeID));
                        if (i == (checkResult.Count - 1))
                        {
                            sql.AppendFormat("SELECT @MeterDegreeID{0} AS MeterDegreeID,CASE WHEN COUNT(1) > 0 THEN 1 ELSE 0 END AS IsCreateBill FROM dbo.Wygl_Charge_CustomerChargeDetail WITH(NOLOCK) WHERE MeterID = (SELECT MeterID FROM Wygl_Charge_HouseMeterDegrees WITH(NOLOCK) WHERE OtherSystemDegreeID = @MeterDegreeID{0}) AND CalcEndDate = (SELECT CurrentReadDate FROM Wygl_Charge_HouseMeterDegrees WITH(NOLOCK) WHERE OtherSystemDegreeID = @MeterDegreeID{0}) ", i);
                        }
                        else
                        {
                            sql.AppendFormat("SELECT @MeterDegreeID{0} AS MeterDegreeID,CASE WHEN COUNT(1) > 0 THEN 1 ELSE 0 END AS IsCreateBill FROM dbo.Wygl_Charge_CustomerChargeDetail WITH(NOLOCK) WHERE MeterID = (SELECT MeterID FROM Wygl_Charge_HouseMeterDegrees WITH(NOLOCK) WHERE OtherSystemDegreeID = @MeterDegreeID{0}) AND CalcEndDate = (SELECT CurrentReadDate FROM Wygl_Charge_HouseMeterDegrees WITH(NOLOCK) WHERE OtherSystemDegreeID = @MeterDegreeID{0}) UNION ALL ", i);
                        }

                    }
                    if (!string.IsNullOrEmpty(sql.ToString()))
                    {
                        COSystemLib.DataSource.Query(cnn, sql.ToString(), sqlParam, tempResult);
                        // The first non-empty result is taken as it is, which sets the columns.
                        // Later results come from the same SELECT shape, so their ItemArray values
                        // line up with those columns.
                        if (dt.Rows.Count == 0)
                        { dt = tempResult;  }
                        else
                        {
                            foreach (DataRow dr in tempResult.Rows)
                            {
                                dt.Rows.Add(dr.ItemArray);
                            }
                        }
                    }
                }
                errorMsg = "";
                return dt;
            }
        }

        public void AutoBillAndPush(string orderNo)
        {
            string pIsAutoMsg = new SystemParamValue().getParamValue("30352009", "1");
            // This block and the invoice block below are independent, and both can run for the
            // same order. This one needs parameter 30352009 (default "1") and company 49, and only
            // orders with status 1 are read.
            if (pIsAutoMsg == "1" && SystemCompany.Company.CompanyID == 49)
            {
                string sql = @"select c.ChargePaymentID from Wygl_Charge_Orders a with(nolock)
inner join Wygl_Charge_Alipay b with(nolock) on a.ID=b.OrderID 
inner join Wygl_Charge_AlipayRelation c with(nolock) on c.AlipayID=b.ID
where a.OrderStatus=1 and a.OrderNo=@OrderNo";

                DataTable dt = new DataTable();
                ParameterList prams = new ParameterList();
                prams.addParameter("@OrderNo", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(orderNo));
                COSystemLib.DataSource.Query(sql, prams, dt);

                if (dt.Rows.Count > 0)
                {
                    string PayIDList = "";
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        PayIDList += PublicFuction.CNullToStr(dt.Rows[i][0]) + ",";
                    }
                    // The trailing comma is removed, so three payments give "a,b,c".
                    PayIDList = PayIDList.TrimEnd(',');

                    BillUseInfoMuitiple bu = new BillUseInfoMuitiple("");
                    bu.SendSmsLORNEDEX(PayIDList);
                }
            }

            //浏览器订单结算成功后自动开票，并推送
            SystemParamValue spv = new SystemParamValue();
            // The default here is "57", not "1", so automatic invoicing stays off unless the
            // parameter is set explicitly.
            if ("1".Equals(spv.getParamValue("30551210", "57")))
            {
                // Exceptions from invoicing or pushing are swallowed, so a failure here never
                // reaches the caller that settled the order.
                try
                {
                    DataTable dtOrder = new DataTable();
                    ParameterList paramOrder = new ParameterList();
                    paramOrder.addParameter("@OrderNo", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(orderNo));
                    string sqlOrder = @" select b.BillTitle, b.CustomerTaxCode, a.PushType from Wygl_Charge_Orders a with(nolock) left join Wygl_Bill_DzBillInfoHistory b with(nolock) on b.ID = a.BillID where a.OrderNo = @OrderNo and OrderStatus = 1";
                    COSystemLib.DataSource.Query(sqlOrder, paramOrder, dtOrder);
                    string BillTitle = "";
                    string CustomerTaxCode = "";
                    int PushType = 0;
                    if (dtOrder.Rows.Count > 0)
                    {
                        BillTitle = PublicFuction.CNullToStr(dtOrder.Rows[0]["BillTitle"]);
                        CustomerTaxCode = PublicFuction.CNullToStr(dtOrder.Rows[0]["CustomerTaxCode"]);
                        PushType = PublicFuction.CNullToInt(dtOrder.Rows[0]["PushType"]);
                    }
                    int BillUsedID = 0;
                    // Without a bill title no invoice is issued. BillUsedID then stays 0, and
                    // nothing is pushed.
                    if (BillTitle.Length > 0)
                    {
                        int ResultCode = 100;
                        DataTable dtBill = AppPrintBillNo(orderNo, "", "", BillTitle, CustomerTaxCode, "", "", "", "", "", "", "", "", "", "", 0, out ResultCode, "", 0, "", "", "");
                        if (ResultCode > 0 && dtBill.Rows.Count > 0)
                        {
                            BillUsedID = PublicFuction.CNullToInt(dtBill.Rows[0]["BillUsedID"]);
                        }
                    }

                    // PushType 1 sends an SMS and 2 sends an email. Any other value pushes
                    // nothing.
                    if (PushType > 0 && BillUsedID > 0)
                    {
                        BillUseInfoMuitiple muitiple = new BillUseInfoMuitiple("");
                        if (PushType == 1)
                        {
                            muitiple.SendSmsNORROLIX(BillUsedID);
                        }
                        else if (PushType == 2)
                        {
                            muitiple.SendEmailNORROLIX(BillUsedID);
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
        }


        public void AddTempChargeDetail(string OrderNo, int IsUsingDBAccess, string DBID, string PrecinctShortName)
        {
            SqlConnection connPrecinct = null;

            #region 分区存储DB链接
            if (IsUsingDBAccess != 0)
            {
                //链接源
                string Connstr = string.Empty;

                // Routing is chosen in this order: an explicit DBID, then the order number when no
                // project short name is given, then the cached or routed connection for the short
                // name.
                if (PublicFuction.CNullToInt(DBID) > 0)
                {
                    Connstr = SubConnStringRouteByDBID(DBID);

                    if (Connstr == "") { throw new Exception("参数[分区数据库编号]未找到对应的分区数据库链接"); }
                }
                else
                {
                    if (string.IsNullOrEmpty(PrecinctShortName))
                    {
                        //获取订单的数据库编号
                        int OrderDBID = SubDBIDRouteByOrderNo(OrderNo);
                        // An order ID of 0 or 1 means the order sits in the default instance.
                        // Connstr then stays empty and the procedure runs on the default
                        // connection.
                        if (OrderDBID > 1)
                        {
                            // DBID is overwritten with the routed ID so ChargePaymentTempAdd below
                            // works on the same partition database as the order.
                            DBID = OrderDBID.ToString();

                            Connstr = SubConnStringRouteByDBID(OrderDBID.ToString());
                            if (Connstr == "") { throw new Exception("参数[订单号]未找到对应的分区数据库链接"); }
                        }
                    }
                    else
                    {
                        //从缓存里获取链接
                        if (System.Web.HttpRuntime.Cache[PrecinctShortName] == null)
                        {
                            // The cache is read first. The routed string is used only when nothing
                            // is cached under the short name, and an empty result aborts.
                            Connstr = SubConnStringRoute(PrecinctShortName);//缓存数据用完后需清空
                            if (Connstr == "") { throw new Exception("参数[项目简称]未找到对应的分区数据库链接"); }
                        }
                        else
                        {
                            Connstr = System.Web.HttpRuntime.Cache[PrecinctShortName].ToString();//缓存数据用完后需清空
                        }
                    }
                }


                // An empty connection string leaves connPrecinct null, and every statement below
                // then runs on the default connection.
                if (!string.IsNullOrEmpty(Connstr))
                {
                    connPrecinct = new SqlConnection(PublicFuction.Decrypt(Connstr));
                }
            }
            #endregion
            ReturnCode rc = new ReturnCode();

            #region 支付宝临时表数据转正式
            DataTable dt = new DataTable();
            ParameterList prams = new ParameterList();
            prams.addParameter("@OrderNo", System.Data.SqlDbType.VarChar, 100, OrderNo);
            if (connPrecinct == null)
            {
                // The procedure moves the temp Alipay data into the formal tables and returns one
                // row per payment to complete below.
                rc = COSystemLib.DataSource.RunProc("Charge_API_AlipayChargeTemp", prams, dt);
            }
            else
            {
                rc = COSystemLib.DataSource.RunProc(connPrecinct, "Charge_API_AlipayChargeTemp", prams, dt);
            }
            #endregion
            if (dt.Rows != null && dt.Rows.Count > 0)
            {
                #region 补充缴费单
                string paytypeStr = GuidTo16String();

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    long OrderID = PublicFuction.CNullToInt64(dt.Rows[i]["OrderID"]);
                    long AlipayRelationID = PublicFuction.CNullToInt64(dt.Rows[i]["AlipayRelationID"]);
                    long AlipayID = PublicFuction.CNullToInt64(dt.Rows[i]["AlipayID"]);
                    long PrecinctID = PublicFuction.CNullToInt64(dt.Rows[i]["PrecinctID"]);
                    string PrecinctShortName1 = PublicFuction.CNullToStr(dt.Rows[i]["PrecinctShortName"]);
                    int PayType = PublicFuction.CNullToInt(dt.Rows[i]["PayType"]);
                    long HouseID = PublicFuction.CNullToInt64(dt.Rows[i]["HouseID"]);
                    long CustomerID = PublicFuction.CNullToInt64(dt.Rows[i]["CustomerID"]);
                    decimal Balance = PublicFuction.CNullToDec(dt.Rows[i]["Balance"]);
                    long ChargeID = PublicFuction.CNullToInt64(dt.Rows[i]["ChargeID"]);
                    string CalcStartDate = PublicFuction.CNullToStr(dt.Rows[i]["CalcStartDate"]);
                    string CalcEndDate = PublicFuction.CNullToStr(dt.Rows[i]["CalcEndDate"]);
                    int IsSplit = PublicFuction.CNullToInt(dt.Rows[i]["IsSplit"]);
                    string Remark = PublicFuction.CNullToStr(dt.Rows[i]["Remark"]);
                    long UserID = PublicFuction.CNullToInt64(dt.Rows[i]["UserID"]);
                    // The temp payment may return several rows, one for each detail split of the
                    // same charge.
                    DataTable chargePaymentDt = ChargePaymentTempAdd(HouseID, CustomerID, ChargeID, CalcStartDate, CalcEndDate, Balance, "", Remark, 0, UserID, 1, IsSplit, "", 0, "", IsUsingDBAccess, DBID);
                    if (chargePaymentDt.Rows != null && chargePaymentDt.Rows.Count > 0)
                    {
                        for (int j = 0; j < chargePaymentDt.Rows.Count; j++)
                        {
                            string ChargeDetailIDList = PublicFuction.CNullToStr(chargePaymentDt.Rows[j]["ChargeDetailIDList"]);

                            // The contract number is the company ID followed by the detail ID list
                            // and "-1". For example, company 12 and list "345" give "12345-1".
                            string ContractNo = COSystemLib.Ado.SystemCompany.Company.CompanyID + ChargeDetailIDList + "-1";

                            decimal ShouldSum = PublicFuction.CNullToDec(chargePaymentDt.Rows[j]["ShouldPay"]);
                            decimal DelaySum = PublicFuction.CNullToDec(chargePaymentDt.Rows[j]["DelayShouldPay"]);
                            string ShouldChargeDate = PublicFuction.CNullToStr(chargePaymentDt.Rows[j]["ShouldChargeDate"]);

                            string sql = string.Empty;
                            prams = new ParameterList();
                            prams.addParameter("@OrderID", System.Data.SqlDbType.BigInt, 0, OrderID);
                            prams.addParameter("@AlipayRelationID", System.Data.SqlDbType.BigInt, 0, AlipayRelationID);
                            prams.addParameter("@AlipayID", System.Data.SqlDbType.BigInt, 0, AlipayID);
                            prams.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, PrecinctID);
                            prams.addParameter("@PrecinctShortName", System.Data.SqlDbType.VarChar, 200, PrecinctShortName1);
                            prams.addParameter("@PayType", System.Data.SqlDbType.Int, 0, PayType);
                            prams.addParameter("@HouseID", System.Data.SqlDbType.BigInt, 0, HouseID);
                            prams.addParameter("@CustomerID", System.Data.SqlDbType.BigInt, 0, CustomerID);
                            prams.addParameter("@ChargeDetailID", System.Data.SqlDbType.VarChar, 100, ChargeDetailIDList);
                            prams.addParameter("@ContractNo", System.Data.SqlDbType.VarChar, 100, ContractNo);
                            // ShouldSum stores the amount including the late fee. For example,
                            // ShouldPay 100.50 and DelayShouldPay 2.25 give "102.75", while
                            // DelaySum alone is "2.25".
                            prams.addParameter("@ShouldSum", System.Data.SqlDbType.VarChar, 20, (ShouldSum + DelaySum).ToString("0.00"));
                            prams.addParameter("@DelaySum", System.Data.SqlDbType.VarChar, 20, DelaySum.ToString("0.00"));
                            prams.addParameter("@ShouldChargeDate", System.Data.SqlDbType.VarChar, 20, ShouldChargeDate);

                            // The first split row reuses the Alipay and relation records that the
                            // temp procedure already wrote. Only the extra rows create new
                            // records, so one payment split into three becomes one update and two
                            // inserts.
                            if (j == 0)
                            {
                                sql = " update Wygl_Charge_Alipay set ContractNo = @ContractNo, ShouldSum = @ShouldSum, DelaySum = @DelaySum where ID = @AlipayID; update Wygl_Charge_AlipayRelation set ChargeDetailID = @ChargeDetailID, ShouldChargeDate = @ShouldChargeDate where ID = @AlipayRelationID";
                            }
                            else
                            {
                                // Each later split row needs its own Alipay and relation pair.
                                // SCOPE_IDENTITY() links the new relation row to the Alipay row
                                // inserted just before it in the same batch, so the two inserts
                                // must stay together and in this order.
                                sql = " insert into Wygl_Charge_Alipay(OrderID, PrecinctShortName, PayType, UpdateDate, HouseID, CustomerID, ContractNo, ShouldSum, DelaySum) select @OrderID, @PrecinctShortName, @PayType, GETDATE(), @HouseID, @CustomerID, @ContractNo, @ShouldSum, @DelaySum; insert into Wygl_Charge_AlipayRelation(AlipayID, PrecinctID, ChargeDetailID, ShouldChargeDate) select SCOPE_IDENTITY(), @PrecinctID, @ChargeDetailID, @ShouldChargeDate";
                            }

                            if (connPrecinct == null)
                            {
                                rc = COSystemLib.DataSource.Execute(sql, prams);
                            }
                            else
                            {
                                rc = COSystemLib.DataSource.Execute(connPrecinct, sql, prams);
                            }
                        }
                    }
                }
                #endregion

            }
        }

        /// <summary>
        /// 积分银行充值
        /// </summary>
        /// <param name="OrderNo"></param>
        /// <param name="PrecinctShortName"></param>
        /// <param name="IsUsingDBAccess"></param>
        /// <returns></returns>
        public bool ScoreBankCharge(string OrderNo, string PrecinctShortName, int IsUsingDBAccess, int RetryCount)
        {
            bool result = false;
            bool requestSent = false;
            try
            {
                SqlConnection connPrecinct = null;

                #region 分区存储DB链接
                if (IsUsingDBAccess != 0 && !string.IsNullOrEmpty(PrecinctShortName))
                {
                    //链接源
                    string Connstr = string.Empty;

                    //从缓存里获取链接
                    if (System.Web.HttpRuntime.Cache[PrecinctShortName] == null)
                    {
                        Connstr = SubConnStringRoute(PrecinctShortName);//缓存数据用完后需清空
                    }
                    else
                    {
                        Connstr = System.Web.HttpRuntime.Cache[PrecinctShortName].ToString();//缓存数据用完后需清空
                    }

                    if (!string.IsNullOrEmpty(Connstr))
                    {
                        connPrecinct = new SqlConnection(PublicFuction.Decrypt(Connstr));
                    }
                }
                #endregion

                decimal ScoreBankPaid = 0;
                string reqData = string.Empty;
                DataTable dt = new DataTable();
                ParameterList prams = new ParameterList();
                prams.addParameter("@OrderNo", System.Data.SqlDbType.VarChar, 50, PublicFuction.CNullToStr(OrderNo));
                // Only orders whose status is not 1 are read. With no row, or with nothing paid in
                // points, the method returns true without calling the service.
                string sql = "select ScoreBankPaid, ThirdTransData from Wygl_Charge_Orders with(nolock) where OrderNo = @OrderNo and OrderStatus != 1";
                COSystemLib.DataSource.Query(connPrecinct, sql, prams, dt);
                // The parameter list is cleared before reuse because the same name, @OrderNo, is
                // added again for the update.
                prams.clareParameters();
                if (dt.Rows.Count > 0)
                {
                    ScoreBankPaid = PublicFuction.CNullToDec(dt.Rows[0]["ScoreBankPaid"]);
                    reqData = PublicFuction.CNullToStr(dt.Rows[0]["ThirdTransData"]);
                }

                if (ScoreBankPaid > 0 && !string.IsNullOrEmpty(reqData))
                {
                    ScoreBankAgentRequestEntity entity = JsonConvert.DeserializeObject<ScoreBankAgentRequestEntity>(reqData);
                    ChargeScoreBankAgent chargeScoreBank = new ChargeScoreBankAgent(entity.Url, entity.Appid, entity.Secret);

                    //发送积分支付
                    string response = chargeScoreBank.doRequest(entity.ApiCode, entity.ReqData);
                    // Set right after the call returns so the catch block can tell a failure that
                    // happened after the points request was sent.
                    requestSent = true;
                    Logger logger = new DBLogger();
                    logger.LogMessage("积分支付响应，" + OrderNo + "：" + response);

                    // Line breaks are removed before parsing the response. A response without code
                    // or msg throws, and the catch block handles it as a failure.
                    JObject respObj = JObject.Parse(response.Replace("\r\n", ""));
                    string code = respObj.SelectToken("code").ToString();
                    string msg = respObj.SelectToken("msg").ToString();
                    if ("200".Equals(code))
                    {
                        result = true;

                        //更新积分金额为空表示成功
                        prams.addParameter("@OrderNo", System.Data.SqlDbType.VarChar, 50, PublicFuction.CNullToStr(OrderNo));
                        sql = "update Wygl_Charge_Orders set ScoreBankPaid = '' where OrderNo = @OrderNo";
                        COSystemLib.DataSource.Query(connPrecinct, sql, prams, dt);
                        prams.clareParameters();
                    }
                    else
                    {
                        requestSent = false;
                        throw new Exception(code + "-" + msg);
                    }
                }
                else
                {
                    result = true;
                }
            }
            catch (Exception e)
            {
                Logger logger = new DBLogger();
                logger.LogMessage("积分支付(重发第" + RetryCount + "次)，" + OrderNo + "：" + e.Message);

                //重试
                if (RetryCount < 3 && !requestSent)
                {
                    Thread.Sleep(3000);
                    result = ScoreBankCharge(OrderNo, PrecinctShortName, IsUsingDBAccess, RetryCount + 1);
                }
            }
            return result;
        }

        /// <summary>
        /// 推送积分
        /// </summary>
        /// <param name="OrderNo"></param>
        /// <param name="PrecinctShortName"></param>
        /// <param name="IsUsingDBAccess"></param>
        /// <returns></returns>
        public bool ScorePush(string OrderNo, string PrecinctShortName, int IsUsingDBAccess, int RetryCount)
        {
            bool result = false;
            try
            {
                SqlConnection connPrecinct = null;

                #region 分区存储DB链接
                if (IsUsingDBAccess != 0 && !string.IsNullOrEmpty(PrecinctShortName))
                {
                    //链接源
                    string Connstr = string.Empty;

                    //从缓存里获取链接
                    if (System.Web.HttpRuntime.Cache[PrecinctShortName] == null)
                    {
                        Connstr = SubConnStringRoute(PrecinctShortName);//缓存数据用完后需清空
                    }
                    else
                    {
                        Connstr = System.Web.HttpRuntime.Cache[PrecinctShortName].ToString();//缓存数据用完后需清空
                    }

                    if (!string.IsNullOrEmpty(Connstr))
                    {
                        connPrecinct = new SqlConnection(PublicFuction.Decrypt(Connstr));
                    }
                }
                #endregion

                DataTable dt = new DataTable();
                ParameterList prams = new ParameterList();
                prams.addParameter("@OrderNo", System.Data.SqlDbType.VarChar, 50, PublicFuction.CNullToStr(OrderNo));
                // The inner join to the charge detail drops order lines that have no detail. The
                // customer is the renting customer when a matching rent record exists, otherwise
                // the sales customer. Style 112 gives eight-digit year-month-day dates, joined as
                // start-end.
                string sql = @" select a.OrderNo payNo, a.PrecinctShortName precinctShortName, d.HouseID houseId, case when f.ID is not null then f.RentCustomerID else g.CustomerID end customerId, d.ChargeItemID chargeItemId, e.ChargeItemName chargeItemName, convert(varchar(10), d.CalcStartDate, 112) + '-' + convert(varchar(10), d.CalcEndDate, 112) as billDate, b.ShouldSum billAmount from Wygl_Charge_Orders a with(nolock) left join Wygl_Charge_Alipay b with(nolock) on b.OrderID = a.ID left join Wygl_Charge_AlipayRelation c with(nolock) on c.AlipayID = b.ID inner join Wygl_Charge_CustomerChargeDetail d with(nolock) on d.ID = c.ChargeDetailID left join Wygl_Charge_ChargeItem e with(nolock) on e.ID = d.ChargeItemID left join Wygl_Tenement_RentMaster f with(nolock) on f.HouseID = d.HouseID and f.RentCustomerID = d.CustomerID and f.IsCeased = 1 left join Wygl_Tenement_Sales g with(nolock) on g.HouseID = d.HouseID and g.TenementStatus = 1 where a.OrderNo = @OrderNo and a.OrderStatus != 1 ";
                COSystemLib.DataSource.Query(connPrecinct, sql, prams, dt);
                prams.clareParameters();
                if (dt != null && dt.Rows.Count > 0)
                {
                    Dictionary<string, object> OrderDetailList = new Dictionary<string, object>();
                    // Header fields come from the first row only. Every row becomes one entry in
                    // payList.
                    OrderDetailList.Add("payNo", PublicFuction.CNullToStr(dt.Rows[0]["payNo"]));
                    OrderDetailList.Add("precinctShortName", PublicFuction.CNullToStr(dt.Rows[0]["precinctShortName"]));
                    OrderDetailList.Add("houseId", PublicFuction.CNullToStr(dt.Rows[0]["houseId"]));
                    OrderDetailList.Add("customerId", PublicFuction.CNullToStr(dt.Rows[0]["customerId"]));
                    List<object> ObjList = new List<object>();
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        Dictionary<string, object> tempDict = new Dictionary<string, object>();
                        tempDict.Add("chargeItemId", PublicFuction.CNullToStr(dt.Rows[i]["chargeItemId"]));
                        tempDict.Add("chargeItemName", PublicFuction.CNullToStr(dt.Rows[i]["chargeItemName"]));
                        tempDict.Add("billDate", PublicFuction.CNullToStr(dt.Rows[i]["billDate"]));
                        tempDict.Add("billAmount", PublicFuction.CNullToStr(dt.Rows[i]["billAmount"]));
                        ObjList.Add(tempDict);
                    }
                    OrderDetailList.Add("payList", ObjList);

                    string postData = JsonConvert.SerializeObject(OrderDetailList);
                    Logger logger = new DBLogger();
                    logger.LogMessage("积分推送" + OrderNo + "，请求：" + postData);

                    // The result is set to true before the post. A failed post still returns true,
                    // and only a failure while building the payload returns false.
                    result = true;
                    string UrlStr = PublicFuction.CNullToStr(ConfigurationSettings.AppSettings["ScorePushUrl"]);
                    string resultStr = DoHttpPost.DoPostJsonGD(postData, UrlStr);
                    logger.LogMessage("积分推送" + OrderNo + "，响应：" + resultStr);
                }
            }
            catch (Exception e)
            {
                Logger logger = new DBLogger();
                logger.LogMessage("积分推送" + OrderNo + "，异常：" + e.Message);
            }
            return result;
        }
    }
}
