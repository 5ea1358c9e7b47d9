/*
 * Charge-side service methods that each build a ResponseData envelope, start it as success
 * ("0000"), fill Record from a SQL query, stored procedure, DAO or remote call, and turn any
 * caught exception into code "4000" with the exception text appended. Because every public method
 * catches all exceptions, callers tell failure apart by NWRespCode. The hanging-charge list feeds
 * ChargeHangGroupByBillNum when the grouped view is asked for. ChargeEnterAccount maps negative
 * procedure codes to fixed messages and calls itself again for code -110. The QR method reads
 * gateway settings from system parameters, then builds, encrypts and signs a JSON request, posts
 * it, decrypts the reply and writes a redirect log row.
 */
using System;
using System.Collections.Generic;
using COSystemLib.Base;
using COSystemLib.Ado;
using SydeBex.Helper;
using SydeBex.Entity.Charge;
using System.Data;
using COSystemLib;
using WyglClass.Charge;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace SydeBex.BLL.Charge
{
    public partial class ChargeBll
    {
        #region 获取优惠类型

        /// <summary>
        /// Returns the discount types the given user may use. Parameter rows of one type are joined
        /// to the user only when the user's SpecialFunction text contains the parameter value plus
        /// 100, wrapped in commas: for ParamValue 5 the join looks for ",105,". The where clause
        /// drops rows with no matching user, so an unknown UserID yields no records. Only the
        /// searched value is wrapped in commas, so the stored list must itself start and end with a
        /// comma for its first and last entries to match.
        /// </summary>
        public ResponseData GetDiscountType(RequestDiscountType qe)
        {
            ResponseData rep = new ResponseData();
            rep.Record = new List<object>();
            rep.NWRespCode = "0000";
            rep.NWErrMsg = "处理成功!";
            try
            {
                string sql = @"select a.ParamValue as DiscountTypeID, a.ParamValueName as DiscountTypeName from System_ParamValue a WITH(NOLOCK)
left join System_Users b WITH(NOLOCK) on b.UserID = @UserID and charIndex(',' + convert(varchar(10), a.ParamValue + 100) + ',', b.SpecialFunction) > 0
where a.ParamTypeID = '30350016' and b.UserID is not null ";

                COSystemLib.Base.ParameterList par = new COSystemLib.Base.ParameterList();
                // The user here comes from the request, unlike ChargeHang, which takes the
                // signed-in user from SystemUsers.
                par.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(qe.UserID));
                DataTable dt = new DataTable();
                COSystemLib.DataSource.Query(sql, par, dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        ResponseDiscountType record = new ResponseDiscountType();
                        record.DiscountTypeID = COSystemLib.Base.PublicFuction.CNullToInt64(dt.Rows[i]["DiscountTypeID"]);
                        record.DiscountTypeName = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[i]["DiscountTypeName"]);
                        rep.Record.Add(record);
                    }
                }
                // With no rows, the loop is skipped and RecordCount is set to 0.
                rep.RecordCount = dt.Rows.Count;
            }
            catch(Exception ex)
            {
                rep.NWRespCode = "4000";
                rep.NWErrMsg = "处理失败："+ex.Message;
            }
            return rep;
        }

        /// <summary>
        /// Lists hanging charge entries through Charge_API_GetHangList. The result is either one
        /// ChargeHangResult per row, or bill-level groups when ViewMode is 1.
        /// </summary>
        public ResponseData ChargeHang(ChargeHangEntity qe)
        {
            ResponseData rep = new ResponseData();
            rep.Record = new List<object>();
            rep.NWRespCode = "0000";
            rep.NWErrMsg = "处理成功！";
            try
            {
                DataTable dt = new DataTable();
                COSystemLib.Base.ParameterList par = new COSystemLib.Base.ParameterList();
                COSystemLib.Base.ReturnCode r = new COSystemLib.Base.ReturnCode();

                par.addParameter("@BeginDate", System.Data.SqlDbType.VarChar, 10, PublicFuction.CNullToStr(qe.BeginDate));
                par.addParameter("@EndDate", System.Data.SqlDbType.VarChar, 10, PublicFuction.CNullToStr(qe.EndDate));

                par.addParameter("@CalcStartDate", System.Data.SqlDbType.VarChar, 10, PublicFuction.CNullToStr(qe.CalcStartDate));
                par.addParameter("@CalcEndDate", System.Data.SqlDbType.VarChar, 10, PublicFuction.CNullToStr(qe.CalcEndDate));

                par.addParameter("@CustomerName", System.Data.SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(qe.CustomerName));
                par.addParameter("@CustomerID", System.Data.SqlDbType.BigInt, 10, PublicFuction.CNullToInt64(qe.CustomerID));

                par.addParameter("@HouseID", System.Data.SqlDbType.BigInt, 10, PublicFuction.CNullToInt64(qe.HouseID));
                par.addParameter("@UserID", System.Data.SqlDbType.BigInt,0, SystemUsers.UserID);
                par.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(qe.PrecinctID));
                par.addParameter("@BillNum", System.Data.SqlDbType.VarChar, 100, PublicFuction.CNullToStr(qe.BillNum));
                // ViewMode 1 sends -1, and any other value, including 0 or null, sends 1. The same
                // ViewMode test later picks the grouped output.
                par.addParameter("@IsAlipayCharge", System.Data.SqlDbType.Int, 0, PublicFuction.CNullToInt(qe.ViewMode) == 1 ? -1 : 1);

                r = COSystemLib.DataSource.RunProc("Charge_API_GetHangList", par, dt);

                // When the procedure returns no rows, Record stays empty and RecordCount is not
                // assigned in this method.
                if (dt.Rows.Count > 0)
                {
                    if (qe.ViewMode == 1)
                    {
                        List<ChargeHangResultGroupByBillNum> ls = ChargeHangGroupByBillNum(dt);
                        rep.Record.AddRange(ls);
                        // In grouped mode RecordCount counts bills, not rows. For example, five
                        // rows spread over two bill numbers give a count of 2.
                        rep.RecordCount = ls.Count;
                    }
                    else {
                        for(int i = 0; i < dt.Rows.Count; i++)
                        {
                            ChargeHangResult record = new ChargeHangResult();
                            record.ID = PublicFuction.CNullToInt64(dt.Rows[i]["ID"]);
                            record.HouseID = PublicFuction.CNullToInt64(dt.Rows[i]["HouseID"]);
                            record.CustomerID = PublicFuction.CNullToInt64(dt.Rows[i]["CustomerID"]);
                            record.ChargeItemID = PublicFuction.CNullToInt64(dt.Rows[i]["ChargeItemID"]);
                            record.CustomerName = PublicFuction.CNullToStr(dt.Rows[i]["CustomerName"]);
                            record.ChargeItemName = PublicFuction.CNullToStr(dt.Rows[i]["ChargeItemName"]);
                            record.ChargeName = PublicFuction.CNullToStr(dt.Rows[i]["ChargeName"]);
                            record.HouseName = PublicFuction.CNullToStr(dt.Rows[i]["HouseName"]);
                            // RealDoDate is reformatted with a 24-hour clock, while the
                            // calculation dates pass through as the text the procedure returned.
                            record.RealDoDate = PublicFuction.CNullToDate(dt.Rows[i]["RealDoDate"]).ToString("yyyy-MM-dd HH:mm:ss");
                            record.ChargePaid = PublicFuction.CNullToDec(dt.Rows[i]["ChargePaid"]);
                            // The flat record's Balance is read from the UnEnterAccountBalance
                            // column, the same column the grouped view sums.
                            record.Balance = PublicFuction.CNullToDec(dt.Rows[i]["UnEnterAccountBalance"]);
                            record.CalcStartDate = PublicFuction.CNullToStr(dt.Rows[i]["CalcStartDate"]);
                            record.CalcEndDate = PublicFuction.CNullToStr(dt.Rows[i]["CalcEndDate"]);
                            record.ContractNo = PublicFuction.CNullToStr(dt.Rows[i]["ContractNo"]);
                            record.IsDayClosing = PublicFuction.CNullToInt(dt.Rows[i]["IsDayClosing"]);
                            
                            rep.Record.Add(record);
                        }
                        rep.RecordCount = dt.Rows.Count;
                    }
                }
            }
            catch (Exception ex)
            {
                rep.NWRespCode = "4000";
                rep.NWErrMsg = "处理失败：" + ex.Message;
            }
            return rep;
        }

        /// <summary>
        /// Groups procedure rows by BillNum and keeps groups in the order their first row appears.
        /// Header fields come from that first row only; each row adds one detail and its balance.
        /// For example, rows (A, 10), (B, 5), (A, 3) give group A with balance 13 and two details,
        /// then group B with balance 5 and one detail.
        /// </summary>
        public List<ChargeHangResultGroupByBillNum> ChargeHangGroupByBillNum(DataTable dt)
        {
            List<ChargeHangResultGroupByBillNum> ls = new List<ChargeHangResultGroupByBillNum>();
            for(int i = 0; i < dt.Rows.Count; i++)
            {
                string billNum = PublicFuction.CNullToStr(dt.Rows[i]["BillNum"]);
                ChargeHangResultGroupByBillNum record = null;
                // Linear search over the groups built so far, so the work grows with rows times
                // distinct bills.
                for (int j = 0; j < ls.Count; j++)
                {
                    // string.Equals(string) is ordinal and case-sensitive, so "ab" and "AB" form
                    // separate groups.
                    if (ls[j].BillNum.Equals(billNum))
                    {
                        record = ls[j];
                        break;
                    }
                }
                if (record == null)
                {
                    record = new ChargeHangResultGroupByBillNum();
                    record.BillNum = billNum;
                    record.CustomerID = PublicFuction.CNullToInt64(dt.Rows[i]["CustomerID"]);
                    record.CustomerName = PublicFuction.CNullToStr(dt.Rows[i]["CustomerName"]);
                    record.HouseID = PublicFuction.CNullToInt64(dt.Rows[i]["HouseID"]);
                    record.HouseName = PublicFuction.CNullToStr(dt.Rows[i]["HouseName"]);
                    // Starts at zero because the running sum below also adds the first row's
                    // amount.
                    record.Balance = 0;
                    record.RealDoDate = PublicFuction.CNullToDate(dt.Rows[i]["RealDoDate"]).ToString("yyyy-MM-dd HH:mm:ss");
                    record.UserID = PublicFuction.CNullToInt64(dt.Rows[i]["UserID"]);
                    record.UserName = PublicFuction.CNullToStr(dt.Rows[i]["UserName"]);
                    record.Detail = new List<ChargeHangResultGroupByBillNumDetail>();
                    ls.Add(record);
                }
                // Runs for every row, including the one that created the group, so the group total
                // equals the sum of its details.
                record.Balance += PublicFuction.CNullToDec(dt.Rows[i]["UnEnterAccountBalance"]);
                ChargeHangResultGroupByBillNumDetail detail = new ChargeHangResultGroupByBillNumDetail();
                detail.ID = PublicFuction.CNullToInt64(dt.Rows[i]["ID"]);
                detail.ChargeItemID = PublicFuction.CNullToInt64(dt.Rows[i]["ChargeItemID"]);
                detail.ChargeItemName = PublicFuction.CNullToStr(dt.Rows[i]["ChargeItemName"]);
                detail.CalcStartDate = PublicFuction.CNullToStr(dt.Rows[i]["CalcStartDate"]);
                detail.CalcEndDate = PublicFuction.CNullToStr(dt.Rows[i]["CalcEndDate"]);
                detail.UnEnterAccountBalance = PublicFuction.CNullToDec(dt.Rows[i]["UnEnterAccountBalance"]);
                record.Detail.Add(detail);
            }

            return ls;
        }

        /// <summary>
        /// Writes off the hanging entries listed in qe.IDs through Charge_API_EnterAccount. It
        /// returns one ResultAlipayCharge whose ReturnCode is "1000" on success or the procedure's
        /// negative code on rejection. UserID is passed in separately rather than read from qe.
        /// </summary>
        public ResponseData ChargeEnterAccount(EnterAccountEntity qe,long UserID)
        {
            ResponseData rep = new ResponseData();
            rep.Record = new List<object>();
            rep.NWRespCode = "0000";
            rep.NWErrMsg = "处理成功！";
            try
            {
                DataTable dt = new DataTable();
                COSystemLib.Base.ParameterList par = new COSystemLib.Base.ParameterList();
                COSystemLib.Base.ReturnCode r = new COSystemLib.Base.ReturnCode();
                
                par.addParameter("@IDs", System.Data.SqlDbType.VarChar, 8000, PublicFuction.CNullToStr(qe.IDs));
                par.addParameter("@UserID", System.Data.SqlDbType.BigInt, 20, PublicFuction.CNullToInt64(UserID));
                par.addParameter("@OrderNo", System.Data.SqlDbType.VarChar, 100, PublicFuction.CNullToStr(qe.OrderNo));
                par.addParameter("@BillNo", System.Data.SqlDbType.VarChar, 100, PublicFuction.CNullToStr(qe.BillNo));
                par.addParameter("@PayAmount", System.Data.SqlDbType.VarChar, 20, PublicFuction.CNullToDec(qe.PayAmount));
                par.addParameter("@PayDate", System.Data.SqlDbType.VarChar, 20, PublicFuction.CNullToStr(qe.PayDate));
                par.addParameter("@SquareTypeID", System.Data.SqlDbType.VarChar, 20, PublicFuction.CNullToStr(qe.SquareTypeID));
                par.addParameter("@ThirdTransData", System.Data.SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(qe.ThirdTransData));
                par.addParameter("@Remark", System.Data.SqlDbType.VarChar, 2000, PublicFuction.CNullToStr(qe.Remark));
                par.addParameter("@ContractNo", System.Data.SqlDbType.VarChar, 8000, PublicFuction.CNullToStr(qe.ContractNo));

                r = COSystemLib.DataSource.RunProc("Charge_API_EnterAccount", par, dt);

                // Only a negative code counts as rejection. Zero or a positive code is treated as
                // success, whatever dt holds.
                if (r.Code < 0)
                {
                    // Codes -1 to -9 replace Summary with a fixed message. Any other negative code
                    // keeps the Summary the procedure returned.
                    if (r.Code == -1)
                    {
                        r.Summary = "流水号" + PublicFuction.CNullToStr(qe.BillNo) + "已销账";
                    }
                    if (r.Code == -2)
                    {
                        r.Summary = "销账后，已缴金额会大于实际应收金额，不能销账";
                    }
                    if (r.Code == -3)
                    {
                        r.Summary = "销账金额不能大于挂账的未销账金额";
                    }
                    if (r.Code == -4)
                    {
                        r.Summary = "票据核销后才能对挂账销账,见参数[30350017]";
                    }
                    if (r.Code == -5)
                    {
                        r.Summary = "有违约金的情况下，不允许部分销账 ";
                    }
                    if (r.Code == -6)
                    {
                        r.Summary = "挂账已红冲，不允许销账";
                    }
                    if (r.Code == -7)
                    {
                        r.Summary = "挂账未交账，不允许部分销账";
                    }
                    if (r.Code == -8)
                    {
                        r.Summary = "部分销账不支持多条销账";
                    }
                    if (r.Code == -9)
                    {
                        r.Summary = "无可销账的挂账数据";
                    }
                    // Code -110 re-runs the same write-off while qe.Count is below 2. Trace
                    // starting from Count null: the first call fails and Count becomes 1, the
                    // second fails and Count becomes 2, and the third fails and falls through to
                    // the failure response. That makes at most three calls.
                    if (r.Code == -110)
                    {
                        if (PublicFuction.CNullToInt(qe.Count) < 2 )
                        {
                            qe.Count = PublicFuction.CNullToInt(qe.Count) + 1;
                            // The nested call's response is returned as is. The incremented
                            // qe.Count stays on the caller's object.
                            return ChargeEnterAccount(qe, UserID);
                        }
                    }
                    
                    // Reached for every negative code, including -110 once retries are used up,
                    // and for any code the checks above do not name.
                    rep.NWRespCode = "4000";
                    rep.NWErrMsg = "处理失败：" + r.Summary;
                    ResultAlipayCharge record = new ResultAlipayCharge();
                    record.ReturnCode = r.Code.ToString();
                    rep.Record.Add(record);
                    
                }
                else {
                    ResultAlipayCharge record = new ResultAlipayCharge();
                    record.ReturnCode = "1000";
                    rep.Record.Add(record);
                }
                // Both branches add exactly one record, so the count is always 1 when no exception
                // occurred.
                rep.RecordCount = 1;
            }
            catch (Exception ex)
            {
                rep.NWRespCode = "4000";
                rep.NWErrMsg = "处理失败：" + ex.Message;
            }
            return rep;
        }
        #endregion

        /// <summary>
        /// 检查表具费用
        /// </summary>
        /// <param name="checkChargeEntity"></param>
        /// <param name="userId"></param>
        /// <param name="IsUsingDBAccess"></param>
        /// <returns></returns>
        public ResponseData CheckMeterCharge(DataTable checkChargeEntity, long userId,int IsUsingDBAccess)
        {
            ResponseData rep = new ResponseData();
            rep.Record = new List<object>();
            rep.NWRespCode = "0000";
            rep.NWErrMsg = "处理成功！";
            try
            {
                ChargeDao chargeDao = new ChargeDao();
                string errMsg = "";
                DataTable dt = chargeDao.CheckMeterCharge(checkChargeEntity, IsUsingDBAccess, out errMsg);
                // An error message sets the failure code but does not stop processing, so any rows
                // returned with it are still added.
                if (!string.IsNullOrEmpty(errMsg))
                {
                    rep.NWRespCode = "4000";
                    rep.NWErrMsg = "处理失败：" + errMsg;
                }
                if(dt != null && dt.Rows.Count > 0)
                {
                    foreach(DataRow row in dt.Rows)
                    {
                        // Anonymous objects carry the raw cell values without conversion, so a
                        // database null stays DBNull.Value.
                        rep.Record.Add(new { MeterDegreeID = row["MeterDegreeID"], IsCreateBill = row["IsCreateBill"] });
                    }
                }
                rep.RecordCount = dt.Rows.Count;
            }
            catch (Exception ex)
            {
                rep.NWRespCode = "4000";
                rep.NWErrMsg = "处理失败：" + ex.Message;
            }
            return rep;
        }
        /// <summary>
        /// 积分银行对接
        /// </summary>
        /// <param name="o"></param>
        /// <param name="isUsingDBAccess"></param>
        /// <returns></returns>
        public ResponseData ScoreBankAgent(WyglClass.Charge.Entity.ScoreBankAgentRequestEntity o,int isUsingDBAccess)
        {
            ResponseData rep = new ResponseData();
            rep.Record = new List<object>();
            rep.NWRespCode = "0000";
            rep.NWErrMsg = "处理成功！";
            try
            {
                ChargeScoreBankAgent csba = new ChargeScoreBankAgent(o.Url,o.Appid,o.Secret);
                ScoreBankAgentResponseEntity record = new ScoreBankAgentResponseEntity();
                record.ResData = csba.doRequest(o.ApiCode, o.ReqData);
                rep.Record.Add(record);
                rep.RecordCount = 1;
            }
            catch (Exception ex)
            {
                rep.NWRespCode = "4000";
                rep.NWErrMsg = "处理失败：" + ex.Message;
            }
            return rep;
        }

        /// <summary>
        /// 积分银行客户账户对接
        /// </summary>
        /// <param name="o"></param>
        /// <param name="isUsingDBAccess"></param>
        /// <returns></returns>
        public ResponseData ScoreBankAccount(ScoreBankAccountRequestEntity o, int isUsingDBAccess)
        {
            ResponseData rep = new ResponseData();
            rep.Record = new List<object>();
            rep.NWRespCode = "0000";
            rep.NWErrMsg = "处理成功！";
            try
            {
                ScoreBankAccountResponseEntity record = new ScoreBankAccountResponseEntity();
                DataTable dt = new DataTable();

                ParameterList par = new ParameterList();
                par.addParameter("@CustomerID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(o.CustomerID));
                string sql = "select * from Wygl_Tenement_IndividualInfo with(nolock) where CustomerID = @CustomerID";
                DataSource.Query(sql, par, dt);
                // Only the first matching row is read, so when several rows share the CustomerID
                // the first one the query returns wins.
                if (dt.Rows.Count > 0)
                {
                    record.MobilePhone = PublicFuction.CNullToStr(dt.Rows[0]["MobilePhone"]);
                    rep.Record.Add(record);
                    rep.RecordCount = 1;
                }
                else
                {
                    // Thrown into this method's own catch, so the caller receives code "4000" with
                    // this text after the failure prefix.
                    throw new Exception("未查询到手机号码");
                }
            }
            catch (Exception ex)
            {
                rep.NWRespCode = "4000";
                rep.NWErrMsg = "处理失败：" + ex.Message;
            }
            return rep;
        }

        /// <summary>
        /// 初始化支付模块参数
        /// </summary>
        private Dictionary<string,string> InitParamStr(string precinctShortName)
        {
            DataTable dt = new DataTable();
            ParameterList par = new ParameterList();
            string sql = " SELECT TOP 1 b.* FROM Wygl_System_SubPrecinctConfig a WITH(NOLOCK) INNER JOIN Wygl_System_WappaySetting b WITH(NOLOCK) ON b.ID = a.AllInPay WHERE a.PrecinctShortName = @PrecinctShortName";
            par.addParameter("@PrecinctShortName", SqlDbType.VarChar, 200, PublicFuction.CNullToStr(precinctShortName));
            DataSource.Query(sql, par, dt);
            Dictionary<string, string> d = new Dictionary<string, string>();
            if (dt != null && dt.Rows.Count > 0)
            {
                d.Add("orgid", PublicFuction.CNullToStr(dt.Rows[0]["ParentMchID"]));
                d.Add("cusid", PublicFuction.CNullToStr(dt.Rows[0]["AllInAccount"]));
                d.Add("appid", PublicFuction.CNullToStr(dt.Rows[0]["PartitionID"]));
                d.Add("key", PublicFuction.CNullToStr(dt.Rows[0]["AllInUUID"]));
                d.Add("subbranch", PublicFuction.CNullToStr(dt.Rows[0]["Subbranch"]));
                // The "N" format yields 32 hex digits without hyphens, and the value is new on
                // every call.
                d.Add("randomstr", Guid.NewGuid().ToString("N"));
            }
            else {
                // Not caught here, so callers must handle the exception when the precinct has no
                // matching configuration.
                throw new Exception("支付参数未配置[" + precinctShortName + "]");
            }
            return d;
        }

        /// <summary>
        /// APPLET:扫码支付-解析二维码
        /// </summary>
        /// <param name="o"></param>
        /// <param name="isUsingDBAccess"></param>
        /// <returns></returns>
        public ResponseData YouCuQWParseQr(EsayPayParseQrRequestEntity o, int isUsingDBAccess)
        {
            ResponseData rep = new ResponseData();
            rep.Record = new List<object>();
            rep.NWRespCode = "0000";
            rep.NWErrMsg = "处理成功！";
            try
            {
                // Positions 1 to 8 of parameter group 30350208 supply, in order, the URL, key,
                // md5Key, channel, item number, openId, back URL and front URL used below. Each
                // value is a separate lookup.
                string url = PublicFuction.CNullToStr(new SystemParamValue().getParamValue("30350208", "1"));

                string key = PublicFuction.CNullToStr(new SystemParamValue().getParamValue("30350208", "2"));
                string md5Key = PublicFuction.CNullToStr(new SystemParamValue().getParamValue("30350208", "3"));
                string channelId = PublicFuction.CNullToStr(new SystemParamValue().getParamValue("30350208", "4"));     // 渠道号
                string payItemNo = PublicFuction.CNullToStr(new SystemParamValue().getParamValue("30350208", "5"));    //  APPlet支付商品编码
                // The amount is scaled by 100 and formatted with no decimals. For example, 12.34
                // becomes "1234".
                string _amt = (o.PayAmount * 100).ToString("0");      // 金额
                string openId = PublicFuction.CNullToStr(new SystemParamValue().getParamValue("30350208", "6"));       // openID
                string backUrl = PublicFuction.CNullToStr(new SystemParamValue().getParamValue("30350208", "7"));       // 应用后台应答跳转
                string frontUrl = PublicFuction.CNullToStr(new SystemParamValue().getParamValue("30350208", "8"));      // 应用前台应答跳转

                int dBId = SubDBIDByPrecinctShortName(o.PrecinctShortName);

                // The integer is joined as text in front of the trade number. For example, dBId 3
                // and OutTradeNo "A100" give "3A100", and that same value is written to the
                // redirect log.
                string orderNo = dBId + o.OutTradeNo;//O2O内生成的订单号

                JObject postData = new JObject();
                JObject head = new JObject();
                JObject body = new JObject();
                head.Add("version", "1.0.0");
                head.Add("trancode", "pay");
                // Each request gets a new message id from GuidTo16String. txnTime uses the
                // server's local clock in yyyyMMddHHmmss form.
                head.Add("msgId", GuidTo16String());
                head.Add("channelId", channelId);
                postData.Add("head", head);
                body.Add("payItemNo", payItemNo);
                body.Add("orderNo", orderNo);
                body.Add("orderDesc", PublicFuction.CNullToStr(o.Remark));
                body.Add("txnAmt", _amt);
                body.Add("backUrl", backUrl);
                body.Add("frontUrl", frontUrl);
                body.Add("txnType", "1");
                body.Add("txnTime", DateTime.Now.ToString("yyyyMMddHHmmss"));
                body.Add("openId", openId);
                postData.Add("body", body);
                string reqJsonStr = Newtonsoft.Json.JsonConvert.SerializeObject(postData);//请求报文,请求合并的明文信息

                COSystemLib.Log.ILogger logger = new COSystemLib.Log.DBLogger();
                logger.LogMessage("邮储支付请求明文：" + reqJsonStr);

                // One helper instance, built from md5Key and key, performs encryption, signing and
                // decryption, so the request and the reply use the same key material.
                CryptoHelper.SM2CryptoUtil se = new CryptoHelper.SM2CryptoUtil(md5Key,key, CryptoHelper.SM2CryptoUtil.Mode.BC, true);

                string postStr2 = se.Encrypt2(reqJsonStr);//加密合并的json报文

                // The signature covers the ciphertext, not the plain JSON. The wire format is
                // signature, then "|+|", then ciphertext.
                string sign = se.Sign2(postStr2, null);
                string postStr = sign + "|+|" + postStr2;// 发送签名+“|+|”+发送内容 

                logger.LogMessage("邮储支付请求加签后报文：" + postStr);

                // The body is posted with content type "text/xml", although it carries the
                // signature|ciphertext text.
                string postResult = COSystemLib.Base.DoHttpPost.DoPost(postStr, url, "text/xml");

                logger.LogMessage("邮储支付返回：" + postResult);

                // Empty pieces are dropped. A reply that yields fewer than two parts makes
                // resultArray[1] throw, and the catch turns that into code "4000".
                string[] resultArray = postResult.Split(new string[] { "|+|" }, StringSplitOptions.RemoveEmptyEntries);

                string returnSign = resultArray[0];//返回报文的签名
                string returnEn = resultArray[1];//返回报文包括密钥对+密文+MAC

                // The decrypted text must be a JSON object. Anything else makes the JObject cast
                // throw, which also ends in failure.
                string reData = se.Decrypt2(returnEn);
                //解密后的返回参数信息
                JObject reObj = (JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(reData);

                rep.Record.Add(reObj);
                rep.RecordCount = 1;

                // Single quotes are doubled in each text value so the values stay inside their SQL
                // literals. dBId is an integer. runTimes starts at 0 and returnMsg starts empty.
                string isql = "insert into YouCuRedirectLog(channelId,payItemNo,orderNo,createTime,runTimes,returnMsg,dBId)" +
                        "VALUES('" + channelId.Replace("'", "''") + "','" + payItemNo.Replace("'", "''") + "','" + orderNo.Replace("'", "''") + "',getdate(),0,'','" + dBId + "')";
                // The log insert runs after the gateway reply is already in Record. If the insert
                // throws, the response carries code "4000" together with that reply.
                AddYouCuRedirectLog(isql);

            }
            catch (Exception ex)
            {
                rep.NWRespCode = "4000";
                rep.NWErrMsg = "处理失败：" + ex.Message;
            }
            return rep;
        }

    }
}
