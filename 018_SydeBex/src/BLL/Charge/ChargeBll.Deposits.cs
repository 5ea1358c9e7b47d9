/*
 * Serves a set of charge and deposit operations that share one pattern: fill a COSystemLib
 * parameter list from the request entity, run one stored procedure, map its rows into result
 * entities, and wrap them in a ResponseData. That ResponseData starts with NWRespCode "0000" and
 * is switched to "4000" with the exception text when anything throws. Every procedure call is
 * routed the same way: UsingDBAccess of 0 uses the default data source; otherwise a positive DBID
 * selects a connection string through SubConnStringRouteByDBID, which is decrypted before use, and
 * a non-positive DBID falls back to the default. Deposit orders and refunds flatten their detail
 * lists into one delimited string for the procedure, then replace the entity's Detail with the
 * rows it returns. Private helpers generate hex order numbers, read invoice settings from
 * Bill_BillBookSerailRule, and build the key that Sign uses for a Base64 RSA signature.
 */
using System;
using System.Collections.Generic;
using System.Text;
using SydeBex.Entity;
using System.Data.SqlClient;
using System.Data;
using SydeBex.Entity.Charge;
using COSystemLib;
using COSystemLib.Base;
using Obtelix.Mobile.Entity.Charge;
using SydeBex.BLL.ProConfig;
using SydeBex.Framework;
using SydeBex.Entity.HouseBasic;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using SydeBex.Entity.Bill;
using Obtelix.O2O.Server.Entity.Hr;

namespace SydeBex.BLL.Charge
{
    public partial class ChargeBll
    {
        /// <summary>
        /// 极简缴费页面
        /// </summary>
        /// <param name="ce"></param>
        /// <returns></returns>
        public ResponseData ChargeEasyPaid(ChargeEasyPaidEntity ce)
        {
            // The response is built in its success state first, so the catch block only has to
            // overwrite the code and message. Record starts empty and stays empty if the procedure
            // returns no rows.
            ResponseData res = new ResponseData();
            res.Record = new List<object>();
            res.NWRespCode = "0000";
            res.NWErrMsg = "处理成功！";
            try
            {
                DataTable dt = new DataTable();

                COSystemLib.Base.ParameterList queryParameter = new COSystemLib.Base.ParameterList();
                ReturnCode rc = new ReturnCode();

                // Each request field passes through the PublicFuction converters before it is
                // bound, so the procedure receives typed values rather than the entity's raw
                // properties.
                queryParameter.addParameter("@PrecinctID", SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt64(ce.PrecinctID));
                queryParameter.addParameter("@IsAll", SqlDbType.Int, 0, COSystemLib.Base.PublicFuction.CNullToInt(ce.IsAll));
                queryParameter.addParameter("@DeviceType", SqlDbType.Int, 0, COSystemLib.Base.PublicFuction.CNullToInt(ce.DeviceType));
                // An empty PaidDate is replaced with today's local date in yyyy-MM-dd form; a
                // supplied value is sent as given.
                queryParameter.addParameter("@PaidDate", SqlDbType.VarChar, 0, COSystemLib.Base.PublicFuction.CNullToStr(ce.PaidDate) == "" ? DateTime.Now.ToString("yyyy-MM-dd") : COSystemLib.Base.PublicFuction.CNullToStr(ce.PaidDate));
                queryParameter.addParameter("@TypeID", SqlDbType.Int, 0, COSystemLib.Base.PublicFuction.CNullToInt(ce.TypeID));
                // UserID comes from the static COSystemLib.Ado.SystemUsers, not from the request,
                // so the procedure sees whichever user that context currently holds.
                queryParameter.addParameter("@UserID", SqlDbType.BigInt, 0, COSystemLib.Ado.SystemUsers.UserID);

                // 如果不是分布式数据库
                if (ce.UsingDBAccess == 0)
                {
                    // Nothing after the call reads rc, so the outcome is judged only by the rows
                    // placed in dt.
                    rc = COSystemLib.DataSource.RunProc("Charge_API_ChargeEasyPaid", queryParameter, dt);
                }
                else
                {
                    string connStr = string.Empty;

                    // 如果分区数据库ID大于0，根据分区中心提供的ID去查询
                    if (COSystemLib.Base.PublicFuction.CNullToInt(ce.DBID) > 0)
                    {
                        // 通过接口查询相应的id属性配置
                        connStr = SubConnStringRouteByDBID(ce.DBID);
                        // An empty string from SubConnStringRouteByDBID is treated as an unknown
                        // partition. The exception lands in the catch and becomes a 4000 response
                        // with this message.
                        if (connStr == "")
                        {
                            throw new Exception("参数[分区数据库编号]未找到对应的分区数据库链接");
                        }

                        // The string from the router goes through Decrypt before the SqlConnection
                        // is built from it, and the procedure then runs on that partition
                        // connection.
                        SqlConnection sqlConn = new System.Data.SqlClient.SqlConnection(COSystemLib.Base.PublicFuction.Decrypt(connStr));
                        COSystemLib.DataSource.RunProc(sqlConn, "Charge_API_ChargeEasyPaid", queryParameter, dt);
                    }
                    else
                    {
                        // With UsingDBAccess set but a non-positive DBID, the call falls back to
                        // the default data source, the same as the first branch.
                        COSystemLib.DataSource.RunProc("Charge_API_ChargeEasyPaid", queryParameter, dt);
                    }
                }

                // Each row becomes one ResultChargeEasyPaidEntity holding a type and its paid
                // amount. RecordCount mirrors the row count, so it is 0 when the procedure returns
                // nothing.
                if (dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        ResultChargeEasyPaidEntity MR_AD = new ResultChargeEasyPaidEntity();

                        MR_AD.TypeName = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[i]["TypeName"]);
                        MR_AD.TypeID = COSystemLib.Base.PublicFuction.CNullToInt(dt.Rows[i]["TypeID"]);
                        MR_AD.ChargePaid = COSystemLib.Base.PublicFuction.CNullToDec(dt.Rows[i]["ChargePaid"]);

                        res.Record.Add(MR_AD);
                    }
                }
                res.RecordCount = dt.Rows.Count;
            }
            catch (Exception ex)
            {
                // Any failure, including a routing error or a missing column in the result, is
                // reported rather than rethrown. Record keeps any rows added before the exception,
                // while RecordCount is not set.
                res.NWRespCode = "4000";
                res.NWErrMsg = "处理失败：" + ex.Message;
            }
            return res;
        }

        /// <summary>
        /// 极简图形统计页面
        /// </summary>
        /// <param name="ce"></param>
        /// <returns></returns>
        public ResponseData ChargeEasyRate(ChargeEasyRateEntity ce)
        {
            // Follows the same request, route and map flow as ChargeEasyPaid, but calls
            // Charge_API_ChargeEasyRate with a date range instead of a single paid date.
            ResponseData res = new ResponseData();
            res.Record = new List<object>();
            res.NWRespCode = "0000";
            res.NWErrMsg = "处理成功！";
            try
            {
                DataTable dt = new DataTable();

                COSystemLib.Base.ParameterList queryParameter = new COSystemLib.Base.ParameterList();
                ReturnCode rc = new ReturnCode();

                queryParameter.addParameter("@PrecinctID", SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt64(ce.PrecinctID));
                // The date bounds are bound as strings sized 10, matching a yyyy-MM-dd value.
                // Unlike PaidDate above, an empty value is passed through unchanged.
                queryParameter.addParameter("@CalcStartDate", SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(ce.CalcStartDate));
                queryParameter.addParameter("@CalcEndDate", SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(ce.CalcEndDate));
                queryParameter.addParameter("@TypeID", SqlDbType.Int, 0, COSystemLib.Base.PublicFuction.CNullToInt(ce.TypeID));
                queryParameter.addParameter("@UserID", SqlDbType.BigInt, 0, COSystemLib.Ado.SystemUsers.UserID);

                // 如果不是分布式数据库
                if (ce.UsingDBAccess == 0)
                {
                    rc = COSystemLib.DataSource.RunProc("Charge_API_ChargeEasyRate", queryParameter, dt);
                }
                else
                {
                    string connStr = string.Empty;

                    // 如果分区数据库ID大于0，根据分区中心提供的ID去查询
                    if (COSystemLib.Base.PublicFuction.CNullToInt(ce.DBID) > 0)
                    {
                        // 通过接口查询相应的id属性配置
                        connStr = SubConnStringRouteByDBID(ce.DBID);
                        if (connStr == "")
                        {
                            throw new Exception("参数[分区数据库编号]未找到对应的分区数据库链接");
                        }

                        SqlConnection sqlConn = new System.Data.SqlClient.SqlConnection(COSystemLib.Base.PublicFuction.Decrypt(connStr));
                        COSystemLib.DataSource.RunProc(sqlConn, "Charge_API_ChargeEasyRate", queryParameter, dt);
                    }
                    else
                    {
                        COSystemLib.DataSource.RunProc("Charge_API_ChargeEasyRate", queryParameter, dt);
                    }
                }

                if (dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // Each row's totals and Rate are copied exactly as the procedure produced
                        // them; no arithmetic is done here.
                        ResultChargeEasyRateEntity MR_AD = new ResultChargeEasyRateEntity();

                        MR_AD.ChargeSum = COSystemLib.Base.PublicFuction.CNullToDec(dt.Rows[i]["ChargeSum"]);
                        MR_AD.PaidChargeSum = COSystemLib.Base.PublicFuction.CNullToDec(dt.Rows[i]["PaidChargeSum"]);
                        MR_AD.UnPaidChargeSum = COSystemLib.Base.PublicFuction.CNullToDec(dt.Rows[i]["UnPaidChargeSum"]);
                        MR_AD.Rate = COSystemLib.Base.PublicFuction.CNullToDec(dt.Rows[i]["Rate"]);

                        res.Record.Add(MR_AD);
                    }
                }
                res.RecordCount = dt.Rows.Count;
            }
            catch (Exception ex)
            {
                res.NWRespCode = "4000";
                res.NWErrMsg = "处理失败：" + ex.Message;
            }
            return res;
        }


        /// <summary>
        /// 将Guid字节数相乘后求16进制数
        /// </summary>
        /// <returns></returns>
        private string GuidTo16String()
        {
            // Multiplies the 16 GUID bytes, each plus one, into a long, so every factor lies
            // between 1 and 256. The product often exceeds the long range and wraps silently in
            // C#'s default unchecked context.
            long i = 1;
            foreach (byte b in Guid.NewGuid().ToByteArray()) i *= ((int)b + 1);
            // Subtracting the current tick count and formatting with {0:x} gives a lowercase hex
            // string of varying length. A negative difference prints in 16-digit two's-complement
            // form; for example, -1 becomes ffffffffffffffff and 255 becomes ff.
            return string.Format("{0:x}", i - DateTime.Now.Ticks);
        }

        /// <summary>
        /// 支付宝APP充值押金订单
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public ResponseData AddDepositOrder(DepositEntity queryEntity)
        {
            // A fresh OrderNo is assigned on every call, overwriting any value the caller sent,
            // and it is set before validation begins.
            string detail = "";
            queryEntity.OrderNo = GuidTo16String();//订单编号
            ResponseData res = new ResponseData();
            res.Record = new List<object>();
            res.NWRespCode = "0000";
            res.NWErrMsg = "处理成功！";
            try
            {
                // Validation runs in this order and stops at the first failure: HouseID, then
                // PayAmount, then Detail. Each failure throws into the catch, which logs it and
                // returns 4000.
                if (COSystemLib.Base.PublicFuction.CNullToInt64(queryEntity.HouseID) == 0)
                {
                    throw new Exception("房号不能为空！");
                }
                if (COSystemLib.Base.PublicFuction.CNullToDec(queryEntity.PayAmount) == 0)
                {
                    throw new Exception("订单金额不能为0！");
                }
                // A blank ContractNo is not an error. Another number from the same helper fills
                // it, so OrderNo and ContractNo come from separate calls to GuidTo16String.
                if (COSystemLib.Base.PublicFuction.CNullToStr(queryEntity.ContractNo) == "")
                {
                    queryEntity.ContractNo = GuidTo16String();//合同编号
                }
                if (queryEntity.Detail == null || queryEntity.Detail.Count == 0)
                {
                    throw new Exception("订单明细不能为空！");
                }
                // Flattens the detail list into one string: Balance, ChargeID and Remark are
                // joined by ∝, rows by §, with no trailing separator. For rows (100, 5, "a") and
                // (50, 6, "") the result is 100∝5∝a§50∝6∝. Field values must not contain either
                // separator, since nothing escapes them.
                for (int i = 0; i < queryEntity.Detail.Count; i++)
                {
                    detail += COSystemLib.Base.PublicFuction.CNullToStr(queryEntity.Detail[i].Balance) + "∝" + COSystemLib.Base.PublicFuction.CNullToStr(queryEntity.Detail[i].ChargeID) + "∝" + COSystemLib.Base.PublicFuction.CNullToStr(queryEntity.Detail[i].Remark);
                    if (i < queryEntity.Detail.Count - 1)
                    {
                        detail += "§";
                    }
                }


                DataTable dt = new DataTable();
                COSystemLib.Base.ParameterList queryParameter = new COSystemLib.Base.ParameterList();
                ReturnCode rc = new ReturnCode();

                // OrderNo is bound without conversion because it was just generated here; the
                // other fields still go through the converters.
                queryParameter.addParameter("@OrderNo", SqlDbType.VarChar, 0, queryEntity.OrderNo);
                queryParameter.addParameter("@ContractNo", SqlDbType.VarChar, 0, COSystemLib.Base.PublicFuction.CNullToStr(queryEntity.ContractNo));
                queryParameter.addParameter("@CustomerID", SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt64(queryEntity.CustomerID));
                queryParameter.addParameter("@CustomerName", SqlDbType.VarChar, 0, COSystemLib.Base.PublicFuction.CNullToStr(queryEntity.CustomerName));
                queryParameter.addParameter("@HouseID", SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt64(queryEntity.HouseID));
                // PayAmount is sent under the procedure parameter name @OrderAmount.
                queryParameter.addParameter("@OrderAmount", SqlDbType.Decimal, 0, COSystemLib.Base.PublicFuction.CNullToDec(queryEntity.PayAmount));
                queryParameter.addParameter("@Detail", SqlDbType.VarChar, 0, COSystemLib.Base.PublicFuction.CNullToStr(detail));
                queryParameter.addParameter("@UserID", SqlDbType.BigInt, 0, COSystemLib.Ado.SystemUsers.UserID);

                if (queryEntity.UsingDBAccess == 0)
                {
                    rc = COSystemLib.DataSource.RunProc("Charge_API_AddDepositOrder", queryParameter, dt);
                }
                else
                {
                    string connStr = string.Empty;

                    // 如果分区数据库ID大于0，根据分区中心提供的ID去查询
                    if (COSystemLib.Base.PublicFuction.CNullToInt(queryEntity.DBID) > 0)
                    {
                        // 通过接口查询相应的id属性配置
                        connStr = SubConnStringRouteByDBID(queryEntity.DBID);
                        if (connStr == "")
                        {
                            throw new Exception("参数[分区数据库编号]未找到对应的分区数据库链接");
                        }

                        SqlConnection sqlConn = new System.Data.SqlClient.SqlConnection(COSystemLib.Base.PublicFuction.Decrypt(connStr));
                        rc = COSystemLib.DataSource.RunProc(sqlConn, "Charge_API_AddDepositOrder", queryParameter, dt);
                    }
                    else
                    {
                        rc = COSystemLib.DataSource.RunProc("Charge_API_AddDepositOrder", queryParameter, dt);
                    }
                }
                // In this method every routing branch stores rc. A negative Code aborts with that
                // code in the message; otherwise ConvertHelper.FillModel turns the returned rows
                // into the new Detail list.
                if (rc.Code < 0)
                {
                    throw new Exception("插入订单失败[" + rc.Code.ToString() + "]");
                }
                else
                {
                    queryEntity.Detail = ConvertHelper<ChargeDepositDetail>.FillModel(dt);
                }
                // The whole request entity, now carrying OrderNo, ContractNo and the procedure's
                // detail rows, is returned as the single record.
                res.Record.Add(queryEntity);
                res.RecordCount = 1;
            }
            catch (Exception ex)
            {
                // Unlike the query methods above, failures here are also written through
                // Common.AddLog with the stack trace before the 4000 response is built.
                new Common().AddLog(0, ex.Message + " " + ex.StackTrace, "", "", 0, ex);
                res.NWRespCode = "4000";
                res.NWErrMsg = "处理失败：" + ex.Message;
            }
            return res;
        }

        /// <summary>
        /// 支付宝APP押金订单退款
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public ResponseData ChargeDepositRefund(DepositEntity queryEntity)
        {
            // Refunds reuse DepositEntity, but no house or amount check is made; only a non-empty
            // Detail list is required.
            string detail = "";

            ResponseData res = new ResponseData();
            res.Record = new List<object>();
            res.NWRespCode = "0000";
            res.NWErrMsg = "处理成功！";
            try
            {
                // SquareTypeID and OperationDate are defaulted rather than rejected. The defaults
                // are written back into the entity that is later returned.
                if (COSystemLib.Base.PublicFuction.CNullToStr(queryEntity.SquareTypeID) == "")
                {
                    queryEntity.SquareTypeID = "99";//其他支付方式
                }
                if (COSystemLib.Base.PublicFuction.CNullToStr(queryEntity.OperationDate) == "")
                {
                    // The default timestamp is local time in a 19-character format, which fits the
                    // 20-character @OperationDate parameter.
                    queryEntity.OperationDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                }
                if (queryEntity.Detail == null || queryEntity.Detail.Count == 0)
                {
                    throw new Exception("押金订单退款明细不能为空！");
                }
                // Each refund row adds a fourth field, AlipayRelationID, after Remark, using the
                // same ∝ and § separators as deposit orders. For example, (100, 5, "", "r1")
                // becomes 100∝5∝∝r1.
                for (int i = 0; i < queryEntity.Detail.Count; i++)
                {
                    detail += COSystemLib.Base.PublicFuction.CNullToStr(queryEntity.Detail[i].Balance) + "∝" + COSystemLib.Base.PublicFuction.CNullToStr(queryEntity.Detail[i].ChargeID) + "∝" + COSystemLib.Base.PublicFuction.CNullToStr(queryEntity.Detail[i].Remark) + "∝" + COSystemLib.Base.PublicFuction.CNullToStr(queryEntity.Detail[i].AlipayRelationID);
                    if (i < queryEntity.Detail.Count - 1)
                    {
                        detail += "§";
                    }
                }

                // A DataSet is used because two result sets are read below: the first holds the
                // updated detail rows, and the second holds a message in its first cell.
                DataSet ds = new DataSet();
                COSystemLib.Base.ParameterList queryParameter = new COSystemLib.Base.ParameterList();
                ReturnCode rc = new ReturnCode();
                queryParameter.addParameter("@Detail", SqlDbType.VarChar, 0, COSystemLib.Base.PublicFuction.CNullToStr(detail));
                queryParameter.addParameter("@SquareTypeID", SqlDbType.VarChar, 20, queryEntity.SquareTypeID);
                queryParameter.addParameter("@OperationDate", SqlDbType.VarChar, 20, COSystemLib.Base.PublicFuction.CNullToStr(queryEntity.OperationDate));
                queryParameter.addParameter("@UserID", SqlDbType.BigInt, 0, COSystemLib.Ado.SystemUsers.UserID);

                if (queryEntity.UsingDBAccess == 0)
                {
                    rc = COSystemLib.DataSource.RunProc("Charge_API_AlipayChargeDepositEdit", queryParameter, ds);
                }
                else
                {
                    string connStr = string.Empty;

                    // 如果分区数据库ID大于0，根据分区中心提供的ID去查询
                    if (COSystemLib.Base.PublicFuction.CNullToInt(queryEntity.DBID) > 0)
                    {
                        // 通过接口查询相应的id属性配置
                        connStr = SubConnStringRouteByDBID(queryEntity.DBID);
                        if (connStr == "")
                        {
                            throw new Exception("参数[分区数据库编号]未找到对应的分区数据库链接");
                        }

                        SqlConnection sqlConn = new System.Data.SqlClient.SqlConnection(COSystemLib.Base.PublicFuction.Decrypt(connStr));
                        rc = COSystemLib.DataSource.RunProc(sqlConn, "Charge_API_AlipayChargeDepositEdit", queryParameter, ds);
                    }
                    else
                    {
                        rc = COSystemLib.DataSource.RunProc("Charge_API_AlipayChargeDepositEdit", queryParameter, ds);
                    }
                }
                // A negative Code aborts with the code in the message. Otherwise the first result
                // set rebuilds the Detail list.
                if (rc.Code < 0)
                {
                    throw new Exception("押金退款失败[" + rc.Code.ToString() + "]");

                }
                else
                {
                    queryEntity.Detail = ConvertHelper<ChargeDepositDetail>.FillModel(ds.Tables[0]);
                }
                res.Record.Add(queryEntity);
                // The first cell of the second result set replaces the success message, so the
                // text the caller sees comes from the procedure. If that table or row is absent,
                // the access throws and the response becomes 4000.
                res.NWErrMsg = COSystemLib.Base.PublicFuction.CNullToStr(ds.Tables[1].Rows[0][0]);
                res.RecordCount = 1;
            }
            catch (Exception ex)
            {
                new Common().AddLog(0, ex.Message + " " + ex.StackTrace, "", "", 0, ex);
                res.NWRespCode = "4000";
                res.NWErrMsg = "处理失败：" + ex.Message;
            }
            return res;
        }

        /// <summary>
        /// 押金查询
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public ResponseData ChargeResultDeposit(QueryChargeDepositResult queryEntity)
        {
            // Returns a page of deposit records. All filter and paging values are passed to
            // Charge_API_ChargeDepositResult, and no filtering happens in this method.
            ResponseData res = new ResponseData();
            res.Record = new List<object>();
            res.NWRespCode = "0000";
            res.NWErrMsg = "处理成功！";
            try
            {
                // code takes rc.Code only once rows exist, and it decides whether those rows are
                // records or an error message.
                int code = 0;
                DataTable dt = new DataTable();
                ReturnCode rc = new ReturnCode();

                COSystemLib.Base.ParameterList queryParameter = new COSystemLib.Base.ParameterList();
                queryParameter.addParameter("@PrecinctID", SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt64(queryEntity.PrecinctID));
                queryParameter.addParameter("@HouseID", SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt64(queryEntity.HouseID));
                queryParameter.addParameter("@CustomerID", SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt64(queryEntity.CustomerID));
                queryParameter.addParameter("@HouseName", SqlDbType.NVarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(queryEntity.HouseName));
                // House names are bound as NVarChar while CustomerName is VarChar, each sized
                // 1000.
                queryParameter.addParameter("@HouseShortName", SqlDbType.NVarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(queryEntity.HouseShortName));
                queryParameter.addParameter("@CustomerName", SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(queryEntity.CustomerName));
                queryParameter.addParameter("@PayBeginDate", SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(queryEntity.PayBeginDate));
                queryParameter.addParameter("@PayEndDate", SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(queryEntity.PayEndDate));
                // RecordCount and CurIndex are the request's paging inputs. The response's
                // RecordCount is set separately, from the rows actually returned.
                queryParameter.addParameter("@RecordCount", SqlDbType.Int, 10, COSystemLib.Base.PublicFuction.CNullToInt(queryEntity.RecordCount));
                queryParameter.addParameter("@IsAll", SqlDbType.Int, 0, COSystemLib.Base.PublicFuction.CNullToInt(queryEntity.IsAll));
                queryParameter.addParameter("@CurIndex", SqlDbType.Int, 10, COSystemLib.Base.PublicFuction.CNullToInt(queryEntity.CurIndex));
                queryParameter.addParameter("@TypeID", SqlDbType.Int, 10, COSystemLib.Base.PublicFuction.CNullToInt(queryEntity.TypeID));

                if (queryEntity.UsingDBAccess == 0)
                {
                    rc = COSystemLib.DataSource.RunProc("Charge_API_ChargeDepositResult", queryParameter, dt);
                }
                else
                {
                    string connStr = string.Empty;

                    // 如果分区数据库ID大于0，根据分区中心提供的ID去查询
                    if (COSystemLib.Base.PublicFuction.CNullToInt(queryEntity.DBID) > 0)
                    {
                        // 通过接口查询相应的id属性配置
                        connStr = SubConnStringRouteByDBID(queryEntity.DBID);
                        if (connStr == "")
                            throw new Exception("参数[分区数据库编号]未找到对应的分区数据库链接");
                        SqlConnection sqlConn = new System.Data.SqlClient.SqlConnection(COSystemLib.Base.PublicFuction.Decrypt(connStr));
                        rc = COSystemLib.DataSource.RunProc(sqlConn, "Charge_API_ChargeDepositResult", queryParameter, dt);
                    }
                    else
                    {
                        rc = COSystemLib.DataSource.RunProc("Charge_API_ChargeDepositResult", queryParameter, dt);
                    }
                }


                // There are three outcomes. No rows returns success with an empty Record and
                // RecordCount left unset. Rows with a positive Code are mapped as deposit records.
                // Rows with a Code of 0 or below are read as an error whose text is the first cell
                // of the first row.
                if (dt != null && dt.Rows.Count > 0)
                {
                    code = rc.Code;
                    if (code > 0)
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            ResultChargeDepositResult entity = new ResultChargeDepositResult();
                            entity.BillNo = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[i]["BillNo"]);
                            // OperatorDate is reformatted to yyyy-MM-dd HH:mm:ss, while Balance is
                            // kept as a string and Total is converted to int.
                            entity.OperatorDate = COSystemLib.Base.PublicFuction.CNullToDate(dt.Rows[i]["OperatorDate"]).ToString("yyyy-MM-dd HH:mm:ss");
                            entity.BankBillNo = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[i]["BankBillNo"]);
                            entity.ContractNo = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[i]["ContractNo"]);
                            entity.ChargeID = COSystemLib.Base.PublicFuction.CNullToInt64(dt.Rows[i]["ChargeID"]);
                            entity.ChargeName = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[i]["ChargeName"]);
                            entity.Balance = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[i]["Balance"]);
                            entity.Total = COSystemLib.Base.PublicFuction.CNullToInt(dt.Rows[i]["Total"]);
                            entity.PayTypeName = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[i]["PayTypeName"]);
                            entity.SquareTypeID = COSystemLib.Base.PublicFuction.CNullToInt(dt.Rows[i]["SquareTypeID"]);
                            entity.Remark = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[i]["Remark"]);
                            entity.HouseID = COSystemLib.Base.PublicFuction.CNullToInt64(dt.Rows[i]["HouseID"]);
                            entity.HouseName = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[i]["HouseName"]);
                            entity.CustomerID = COSystemLib.Base.PublicFuction.CNullToInt64(dt.Rows[i]["CustomerID"]);
                            entity.CustomerName = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[i]["CustomerName"]);
                            entity.OrderNo = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[i]["OrderNo"]);
                            res.Record.Add(entity);
                        }
                        res.RecordCount = dt.Rows.Count;
                    }
                    else
                    {
                        // Raising the procedure's message as an exception routes it through the
                        // catch, so it reaches the caller prefixed with 处理失败：.
                        throw new Exception(COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0][0]));
                    }
                }
            }
            catch (Exception ex)
            {
                res.NWRespCode = "4000";
                res.NWErrMsg = "处理失败：" + ex.Message;
            }
            return res;
        }

        /// <summary>
        /// 小区报表统计页面
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public ResponseData ChargeProjectReport(ProjectReportEntity queryEntity)
        {
            // Returns one summary entity for a house: totals and rate figures from the first row
            // of the first result set, plus a per-user paid list from the second set when present.
            ResponseData res = new ResponseData();
            res.Record = new List<object>();
            res.NWRespCode = "0000";
            res.NWErrMsg = "处理成功！";
            try
            {
                // HouseID is the only input and must be non-zero after conversion.
                if (COSystemLib.Base.PublicFuction.CNullToInt64(queryEntity.HouseID) == 0)
                {
                    throw new Exception("房号不能为空！");
                }
                DataSet ds = new DataSet();

                COSystemLib.Base.ParameterList queryParameter = new COSystemLib.Base.ParameterList();
                ReturnCode rc = new ReturnCode();

                queryParameter.addParameter("@HouseID", SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt64(queryEntity.HouseID));

                if (queryEntity.UsingDBAccess == 0)
                {
                    rc = COSystemLib.DataSource.RunProc("Charge_API_ChargeProjectReport", queryParameter, ds);
                }
                else
                {
                    string connStr = string.Empty;

                    // 如果分区数据库ID大于0，根据分区中心提供的ID去查询
                    if (COSystemLib.Base.PublicFuction.CNullToInt(queryEntity.DBID) > 0)
                    {
                        // 通过接口查询相应的id属性配置
                        connStr = SubConnStringRouteByDBID(queryEntity.DBID);
                        if (connStr == "")
                        {
                            throw new Exception("参数[分区数据库编号]未找到对应的分区数据库链接");
                        }

                        SqlConnection sqlConn = new System.Data.SqlClient.SqlConnection(COSystemLib.Base.PublicFuction.Decrypt(connStr));
                        COSystemLib.DataSource.RunProc(sqlConn, "Charge_API_ChargeProjectReport", queryParameter, ds);
                    }
                    else
                    {
                        COSystemLib.DataSource.RunProc("Charge_API_ChargeProjectReport", queryParameter, ds);
                    }
                }
                // Only Tables[0].Rows[0] is read, so an empty first result set throws and is
                // reported as 4000, and extra rows are ignored.
                if (ds.Tables.Count > 0)
                {
                    ResultProjectReportEntity entity = new ResultProjectReportEntity();
                    List<UserPaidEntity> list = new List<UserPaidEntity>();


                    entity.ChargeSum = COSystemLib.Base.PublicFuction.CNullToDec(ds.Tables[0].Rows[0]["ChargeSum"]);
                    entity.PaidChargeSum = COSystemLib.Base.PublicFuction.CNullToDec(ds.Tables[0].Rows[0]["PaidChargeSum"]);
                    entity.UnPaidChargeSum = COSystemLib.Base.PublicFuction.CNullToDec(ds.Tables[0].Rows[0]["UnPaidChargeSum"]);
                    entity.YearRate = COSystemLib.Base.PublicFuction.CNullToDec(ds.Tables[0].Rows[0]["YearRate"]);
                    entity.QuarterRate = COSystemLib.Base.PublicFuction.CNullToDec(ds.Tables[0].Rows[0]["QuarterRate"]);
                    entity.MonthRate = COSystemLib.Base.PublicFuction.CNullToDec(ds.Tables[0].Rows[0]["MonthRate"]);
                    entity.LastYearRate = COSystemLib.Base.PublicFuction.CNullToDec(ds.Tables[0].Rows[0]["LastYearRate"]);
                    entity.LastQuarterRate = COSystemLib.Base.PublicFuction.CNullToDec(ds.Tables[0].Rows[0]["LastQuarterRate"]);
                    entity.LastMonthRate = COSystemLib.Base.PublicFuction.CNullToDec(ds.Tables[0].Rows[0]["LastMonthRate"]);
                    // The per-user list is optional. With a single result set, UserPaid is still
                    // assigned, as an empty list.
                    if (ds.Tables.Count > 1)
                    {
                        for (int i = 0; i < ds.Tables[1].Rows.Count; i++)
                        {
                            UserPaidEntity userPaid = new UserPaidEntity();
                            userPaid.PaidChargeSum = COSystemLib.Base.PublicFuction.CNullToDec(ds.Tables[1].Rows[i]["PaidChargeSum"]);
                            userPaid.UserName = COSystemLib.Base.PublicFuction.CNullToStr(ds.Tables[1].Rows[i]["UserName"]);
                            list.Add(userPaid);
                        }
                    }
                    entity.UserPaid = list;

                    res.Record.Add(entity);
                }
                // RecordCount is set to 1 even when no table came back and Record is empty.
                res.RecordCount = 1;
            }
            catch (Exception ex)
            {
                // As with deposit orders, the failure is logged with its stack trace before the
                // 4000 response is filled.
                new Common().AddLog(0, ex.Message + " " + ex.StackTrace, "", "", 0, ex);
                res.NWRespCode = "4000";
                res.NWErrMsg = "处理失败：" + ex.Message;
            }
            return res;
        }
        /// <summary>
        /// 获取电子发票BillType
        /// </summary>
        /// <returns></returns>
        private string GetDZBillType()
        {
            // Returns the BillType of the first Bill_BillBookSerailRule row whose DZTaxType is 1,
            // or an empty string if there is none. With several matches, the row chosen depends on
            // the unordered query result.
            string BillType = string.Empty;
            string sql = "SELECT * FROM Bill_BillBookSerailRule WITH(NOLOCK) WHERE DZTaxType=1";
            DataTable dt = new DataTable();
            // The query has no parameters, so null is passed in place of a parameter list.
            COSystemLib.DataSource.Query(sql, null, dt);
            if (dt.Rows.Count > 0)
            {
                BillType = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["BillType"]);
            }
            return BillType;
        }
        /// <summary>
        /// 判断是否开电子发票（1/是，0/否）
        /// </summary>
        /// <param name="BillType"></param>
        /// <returns></returns>
        private int GetIsQD(string BillType)
        {
            // Looks up the DZTaxType for BillType and maps it to a flag: 1 only when the stored
            // value is greater than 3, otherwise 0. An empty BillType or a missing row also gives
            // 0; for example, a stored 4 gives 1 and a stored 1 gives 0.
            int isQD = 0;
            if (string.IsNullOrEmpty(BillType))
            {
                return 0;
            }
            string sql = "SELECT DZTaxType FROM Bill_BillBookSerailRule WITH(NOLOCK) WHERE BillType=@BillType";
            COSystemLib.Base.ParameterList queryParameter = new COSystemLib.Base.ParameterList();
            // BillType is bound as a parameter rather than concatenated into the SQL text.
            queryParameter.addParameter("@BillType", SqlDbType.VarChar, 0, BillType);
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(sql, queryParameter, dt);
            if (dt.Rows.Count > 0)
            {
                isQD = COSystemLib.Base.PublicFuction.CNullToInt(dt.Rows[0]["DZTaxType"]);
            }
            return isQD > 3 ? 1 : 0;
        }

        /// <summary>
        /// 生成验证字符串
        /// </summary>
        /// <param name="content"></param>
        /// <param name="privatekey"></param>
        /// <returns></returns>
        public string Sign(string content, string privatekey)
        {
            // Signs the UTF-8 bytes of content with BouncyCastle's MD5withRSA signer, using the
            // private key decoded by CreateKEY.
            System.Text.Encoding Encoding = System.Text.Encoding.GetEncoding("UTF-8");
            //签名算法
            string signType = "MD5withRSA";
            Org.BouncyCastle.Crypto.ISigner signature = Org.BouncyCastle.Security.SignerUtilities.GetSigner(signType);
            signature.Init(true, CreateKEY(true, privatekey));
            byte[] bytes = Encoding.GetBytes(content);
            signature.BlockUpdate(bytes, 0, bytes.Length);
            byte[] signature_str = signature.GenerateSignature();
            string sign = System.Convert.ToBase64String(signature_str);
            // The result is double-encoded: the Base64 signature text is turned back into UTF-8
            // bytes and encoded again, so a verifier must decode twice to reach the raw signature
            // bytes.
            return System.Convert.ToBase64String(Encoding.GetBytes(sign));
        }

        /// <summary>
        /// 按照提供的Key生成密钥对象
        /// </summary>
        /// <param name="isPrivate">密钥类型:私钥=true,公钥=false</param>
        /// <param name="key">要生成的密钥</param>
        /// <returns>非对称算法参数</returns>
        private static Org.BouncyCastle.Crypto.AsymmetricKeyParameter CreateKEY(bool isPrivate, string key)
        {
            // key must be Base64, or FromBase64String throws FormatException. BouncyCastle's
            // factories then parse the bytes as a DER private key info structure when isPrivate is
            // true, or as a subject public key info structure otherwise.
            byte[] data = System.Convert.FromBase64String(key);
            return isPrivate ? Org.BouncyCastle.Security.PrivateKeyFactory.CreateKey(data) : Org.BouncyCastle.Security.PublicKeyFactory.CreateKey(data);
        }
    }
}
