/*
 * Charge-related service operations that wrap stored procedures and ad-hoc SQL, each returning a
 * ResponseData envelope whose code is "0000" with a success message, or "4000" with a failure
 * message. Each public method starts from a success envelope, runs one database call, maps result
 * rows into result entities, and overwrites code and message when the call returns a negative
 * code, returns a failure row or throws. Several methods can run against a partition database:
 * when UsingDBAccess is nonzero and DBID is positive, SubConnStringRouteByDBID looks up an
 * encrypted connection string in the main database, and the caller decrypts it and uses it for
 * that call. Batch methods flatten their input lists into one text parameter, with "∝" between
 * fields and "§" between records.
 */
using COSystemLib.Base;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using SydeBex.Entity.Charge;
using COSystemLib.Ado;
using System.Configuration;
using COSystemLib;

namespace SydeBex.BLL.Charge
{
    /// <summary>
    /// 收费功能相关接口
    /// </summary>
    public partial class ChargeBll
    {
        #region 根据楼宇ID和会计年查询收入

        /// <summary>
        /// Calls GetProjectChargeIncome and copies every row, in table order, into a
        /// ResultProjectIncomeEntity. An empty table still counts as success: Record is an empty
        /// list, RecordCount is 0 and the code stays "0000". Any exception, such as a missing
        /// column in the result, sets "4000" with the exception text, and RecordCount is then not
        /// assigned here.
        /// </summary>
        public ResponseData GetProjectIncome(ProjectIncomeEntity queryEntity)
        {
            ResponseData result = new ResponseData();

            // Record is set to an empty list before any work, so a failure or an empty query still
            // hands back a list rather than whatever ResponseData holds by default.
            result.Record = new List<object>();
            result.NWRespCode = "0000";
            result.NWErrMsg = "处理成功！";

            try
            {
                DataTable data = GetProjectChargeIncome(queryEntity);

                if (data.Rows.Count > 0)
                {
                    // The loop maps every row with no filtering, so Record always ends up with as
                    // many items as the table has rows.
                    for (int i = 0; i < data.Rows.Count; i++)
                    {
                        ResultProjectIncomeEntity entity = new ResultProjectIncomeEntity();
                        entity.Type = data.Rows[i]["Type"].CNullToInt();
                        entity.ChargeItemId = data.Rows[i]["ChargeItemId"].CNullToInt64();
                        entity.ChargeItemName = data.Rows[i]["ChargeItemName"].CNullToStr();
                        entity.Fee = data.Rows[i]["Fee"].CNullToDec();

                        result.Record.Add(entity);
                    }
                }

                // Because no row is skipped, RecordCount equals the number of items added to
                // Record.
                result.RecordCount = data.Rows.Count;
            }
            catch (Exception ex)
            {
                result.NWRespCode = "4000";
                result.NWErrMsg = "处理失败：" + ex.Message;
            }

            return result;
        }
        /// <summary>
        /// 根据楼宇ID和会计年查询收入
        /// </summary>
        /// <param name="queryEntity">查询条件</param>
        /// <returns>DataTable</returns>
        public DataTable GetProjectChargeIncome(ProjectIncomeEntity queryEntity)
        {
            // Runs the procedure on the default data source and returns only the filled table; the
            // procedure's ReturnCode is not handed back to the caller.
            DataTable data = new DataTable();
            ParameterList pars = new ParameterList();
            pars.addParameter("@ProjectId", SqlDbType.BigInt, 8, queryEntity.ProjectId.CNullToInt64());
            pars.addParameter("@Year", SqlDbType.VarChar, 10, queryEntity.Year.CNullToStr());
            // The charge item filter is passed as a single varchar value of up to 8000 characters
            // rather than as separate parameters.
            pars.addParameter("@ChargeItemIdStr", SqlDbType.VarChar, 8000, queryEntity.ChargeItemIdStr.CNullToStr());

            ReturnCode result = DataSource.RunProc("Charge_API_GetProjectChargeIncome", pars, data);

            return data;
        }

        /// <summary>
        /// 根据应收款ID和用户ID相关应收款
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public ResponseData DeleteChargeDetail(DeleteChargeDetailEntity queryEntity)
        {
            // Deletes receivable detail records through a stored procedure, using the detail id
            // text, the service id and the current user. A negative procedure code is always
            // reported with one fixed message about receivables that are already paid, whatever
            // the actual cause was. RecordCount is set to 1 whenever no exception occurs,
            // including when the procedure reports failure.
            ResponseData result = new ResponseData();

            result.Record = new List<object>();
            result.NWRespCode = "0000";
            result.NWErrMsg = "处理成功！";

            try
            {
                DataTable data = new DataTable();
                ParameterList pars = new ParameterList();
                pars.addParameter("@ChargeDetailID", SqlDbType.VarChar, 8000, queryEntity.ChargeDetailID.CNullToStr());
                // The user id comes from the current SystemUsers session, not from the request
                // entity.
                pars.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
                pars.addParameter("@ServiceID", SqlDbType.BigInt, 8, queryEntity.ServiceID);

                ReturnCode res = new ReturnCode();

                // Zero means the default data source. Any other value allows routing to a
                // partition database, but only when a positive DBID is also supplied.
                if (queryEntity.UsingDBAccess == 0)
                {
                    res = DataSource.RunProc("Charge_API_DeleteShouldChargeDetail", pars, data);
                }
                else
                {

                    string DBConnString = string.Empty;
                    // DBID is text, so it is converted before the comparison. For example, "3"
                    // routes to partition 3, while "0", an empty value or an unparseable value
                    // falls through to the default data source.
                    if (queryEntity.DBID.CNullToInt() > 0)
                    {
                        DBConnString = SubConnStringRouteByDBID(queryEntity.DBID);

                        // An empty string means no config row matched this DBID. The thrown
                        // exception is caught below and becomes a "4000" response carrying this
                        // message.
                        if (DBConnString == "") { throw new Exception("参数[分区数据库编号]未找到对应的分区数据库链接"); }

                        // The stored connection string is encrypted, so it has to be decrypted
                        // here before a connection can be built from it.
                        SqlConnection contextSubConnection = new SqlConnection(DBConnString.Decrypt());
                        res = DataSource.RunProc(contextSubConnection, "Charge_API_DeleteShouldChargeDetail", pars, data);
                    }
                    else
                    {
                        res = DataSource.RunProc("Charge_API_DeleteShouldChargeDetail", pars, data);
                    }
                }

                // Only a negative code counts as failure. Zero and positive codes keep the "0000"
                // response.
                if (res.Code < 0)
                {
                    result.NWRespCode = "4000";
                    result.NWErrMsg = "处理失败：不能删除己经缴款的应收款";
                }

                result.RecordCount = 1;
            }
            catch (Exception ex)
            {
                result.NWRespCode = "4000";
                result.NWErrMsg = "处理失败：" + ex.Message;
            }

            return result;
        }
        #endregion

        #region private方法

        /// <summary>
        /// 根据DBID分区数据库路由
        /// </summary>
        /// <param name="DBID"></param>
        private string SubConnStringRouteByDBID(string DBID)
        {
            // Returns the ConnString column of the first config row whose DBID matches, still in
            // its encrypted form, or an empty string when no row matches. The lookup always runs
            // on the main database named by the "ConnectionString" app setting, which is itself
            // stored encrypted and is decrypted here. All three routed callers treat the empty
            // result as an error.
            string connectionString = ConfigurationSettings.AppSettings["ConnectionString"].ToString().Decrypt();
            SqlConnection contextConnection = new SqlConnection(connectionString);
            string DBConnString = "";

            string sql = @"SELECT ConnString FROM Wygl_System_SubConnConfig WHERE DBID=@DBID";
            ParameterList ParList = new ParameterList();
            // The textual DBID is bound as an Int parameter, so the conversion from text to number
            // happens when the parameter is bound, not in this method.
            ParList.addParameter("@DBID", SqlDbType.Int, 0, DBID);
            DataTable dtDBConfig = new DataTable();
            DataSource.Query(contextConnection, sql, ParList, dtDBConfig);

            if (dtDBConfig != null && dtDBConfig.Rows.Count > 0)
            {
                // If several config rows share a DBID, only the first row the query returns is
                // used.
                DBConnString = dtDBConfig.Rows[0]["ConnString"].CNullToStr();
            }
            return DBConnString;
        }

        /// <summary>
        /// 获取指定项目的DBID
        /// </summary>
        /// <param name="PrecinctShortName"></param>
        /// <returns></returns>
        private int SubDBIDByPrecinctShortName(string PrecinctShortName)
        {
            // Returns the DBID of the partition database configured for a precinct short name, or
            // 0 when there is no match. Like SubConnStringRouteByDBID, it queries the main
            // database from app settings.
            string connectionString = ConfigurationSettings.AppSettings["ConnectionString"].ToString().Decrypt();
            SqlConnection contextConnection = new SqlConnection(connectionString);

            int DBID = 0;

            // The b.DBID>1 condition keeps DBID 0 and 1 out of the result, so a precinct linked
            // only to those values yields 0. The with(nolock) hints read the two config tables
            // without taking shared locks.
            string sql = @"SELECT b.DBID
FROM Wygl_System_SubPrecinctConfig a with(nolock)
inner join Wygl_System_SubConnConfig b with(nolock) on a.SubConnConfigID=b.ID where a.PrecinctShortName=@PrecinctShortName and b.DBID>1";
            ParameterList ParList = new ParameterList();
            ParList.addParameter("@PrecinctShortName", SqlDbType.VarChar, 0, PrecinctShortName);
            DataTable data = new DataTable();
            DataSource.Query(contextConnection, sql, ParList, data);

            if (data != null && data.Rows.Count > 0)
            {
                DBID = data.Rows[0]["DBID"].CNullToInt();
            }
            return DBID;
        }

        /// <summary>
        /// 添加重定向记录
        /// </summary>
        /// <param name="sql"></param>
        private void AddYouCuRedirectLog(string sql)
        {
            // Executes the given SQL text unchanged against the main database, with no parameters.
            // The caller must supply the complete statement.
            string connectionString = ConfigurationSettings.AppSettings["ConnectionString"].ToString().Decrypt();
            SqlConnection contextConnection = new SqlConnection(connectionString);
            DataSource.Execute(contextConnection, sql, null);
        }

        /// <summary>
        /// 获取支付配置
        /// </summary>
        /// <param name="ps"></param>
        /// <returns></returns>
        public ResponseData GetPaySetting(PaySettingEntity ps)
        {
            // Builds a query for the payment settings of one precinct, choosing the settings table
            // and join column by PayType (and by PayChannel when PayType is 1). It runs the query
            // on the default or routed connection, then maps the result into a single settings
            // entity. Any PayType other than 1 to 4 falls through to the final branch. If the
            // query finds no rows, the call is still a success, with an empty Record and
            // RecordCount 0.
            ResponseData result = new ResponseData();

            result.Record = new List<object>();
            result.NWRespCode = "0000";
            result.NWErrMsg = "处理成功！";

            try
            {
                DataTable data = new DataTable();
                ParameterList pars = new ParameterList();

                string strSql = string.Empty;
                // Each branch sets only the SELECT and JOIN. The WHERE clause is appended after
                // the if-chain, so every branch must leave alias a pointing at the precinct config
                // table.
                if (ps.PayType == 1)
                {
                    //微信
                    if (ps.PayChannel == 103)
                    {
                        // Channel 103 joins through WXPay1 and channel 104 through WXPay2. Any
                        // other channel joins the WappaySetting table through WXPay.
                        strSql = " SELECT top 1 b.* FROM Wygl_System_SubPrecinctConfig a ";
                        strSql += " INNER JOIN Wygl_System_WxSetting b ON a.WXPay1=b.ID ";
                    }
                    else if (ps.PayChannel == 104)
                    {
                        strSql = " SELECT top 1 b.* FROM Wygl_System_SubPrecinctConfig a ";
                        strSql += " INNER JOIN Wygl_System_WxSetting b ON a.WXPay2=b.ID ";
                    }
                    else
                    {
                        strSql = " SELECT top 1 b.* FROM Wygl_System_SubPrecinctConfig a ";
                        strSql += " INNER JOIN Wygl_System_WappaySetting b ON a.WXPay=b.ID ";
                    }

                }
                else if (ps.PayType == 2)
                {
                    //翼支付
                    strSql = " SELECT top 1 b.* FROM Wygl_System_SubPrecinctConfig a ";
                    strSql += " INNER JOIN Wygl_System_ESetting b ON a.eID=b.ID ";
                }
                else if (ps.PayType == 3)
                {
                    //建行支付
                    strSql = " select b.ParamTypeID, b.ParamValueID, b.ParamValueName, b.ParamValue from System_ParamValue b with(nolock) where b.ParamTypeID = '303550121' ";
                    // This branch returns every matching row, not just the top one. The first
                    // SELECT reads parameter rows of type 303550121 with no precinct condition,
                    // and UNION ALL appends that precinct's rows of types 303550122 and 303550124.
                    strSql += " union all ";
                    strSql += " select b.ParamTypeID, b.ParamValueID, b.ParamValueName, b.ParamValue from Wygl_System_SubPrecinctConfig a with(nolock) ";
                    // The WHERE text added after this line attaches only to the second SELECT of
                    // the union. The first SELECT's rows are therefore returned for every
                    // precinct.
                    strSql += " inner join System_ParamValue b with(nolock) on b.PrecinctID = a.PrecinctID and b.ParamTypeID in ('303550122', '303550124')";
                }
                else if (ps.PayType == 4)
                {
                    //通联支付
                    strSql = " SELECT top 1 b.* FROM Wygl_System_SubPrecinctConfig a ";
                    strSql += " INNER JOIN Wygl_System_WappaySetting b ON a.AllInPay=b.ID ";
                }
                else
                {
                    //支付宝
                    strSql = " SELECT top 1 b.* FROM Wygl_System_SubPrecinctConfig a ";
                    strSql += " INNER JOIN Wygl_System_WappaySetting b ON a.ZhiFuBao=b.ID ";
                }

                // A positive PrecinctID takes priority. Only when it is 0 or negative is the
                // precinct matched by PrecinctShortName instead.
                if (ps.PrecinctID > 0)
                {
                    strSql += " WHERE a.PrecinctID=@PrecinctID ";
                    pars.addParameter("@PrecinctID", SqlDbType.VarChar, 1000, ps.PrecinctID.CNullToInt64());
                }
                else
                {
                    strSql += " WHERE a.PrecinctShortName=@PrecinctShortName ";
                    pars.addParameter("@PrecinctShortName", SqlDbType.VarChar, 1000, ps.PrecinctShortName.CNullToStr());
                }

                // This uses the same routing rule as DeleteChargeDetail: the default source unless
                // UsingDBAccess is nonzero and DBID is positive.
                if (ps.UsingDBAccess == 0)
                {
                    DataSource.Query(strSql, pars, data);
                }
                else
                {

                    string DBConnString = string.Empty;
                    if (ps.DBID.CNullToInt() > 0)
                    {
                        DBConnString = SubConnStringRouteByDBID(ps.DBID);

                        if (DBConnString == "") { throw new Exception("参数[分区数据库编号]未找到对应的分区数据库链接"); }

                        SqlConnection contextSubConnection = new SqlConnection(DBConnString.Decrypt());
                        DataSource.Query(contextSubConnection, strSql, pars, data);
                    }
                    else
                    {
                        DataSource.Query(strSql, pars, data);
                    }
                }

                // Each branch below reads columns by name, so a row missing one of them throws and
                // the response becomes "4000".
                if (data.Rows.Count > 0)
                {
                    // For PayType 1, the mapping always reads the WXAccount, AppID, AppSecret and
                    // PrivateKey columns of the first row, whichever channel table the query used.
                    if (ps.PayType == 1)
                    {
                        ResultPaySettingEntity entity = new ResultPaySettingEntity();
                        entity.MCHID = data.Rows[0]["WXAccount"].CNullToStr();
                        entity.AppID = data.Rows[0]["AppID"].CNullToStr();
                        entity.APPSECRET = data.Rows[0]["AppSecret"].CNullToStr();
                        entity.KEY = data.Rows[0]["PrivateKey"].CNullToStr();

                        result.Record.Add(entity);
                    }
                    else if (ps.PayType == 2)
                    {
                        ResultPaySettingEntity entity = new ResultPaySettingEntity();
                        entity.MallId = data.Rows[0]["MallId"].CNullToStr();
                        entity.MerchantId = data.Rows[0]["MerchantId"].CNullToStr();
                        entity.CancelPassword = data.Rows[0]["CancelPassword"].CNullToStr();
                        entity.Remark = data.Rows[0]["Remark"].CNullToStr();

                        result.Record.Add(entity);
                    }
                    else if (ps.PayType == 3)
                    {
                        // Every row is folded into one entity. For the first parameter type,
                        // ParamValueID values 1, 2, 4 and 5 fill four fields and any other ID is
                        // ignored. For the other two types, the row's value fills a single field,
                        // so when several rows share a type, the last row read wins.
                        CCB_ResultPaySettingEntity entity = new CCB_ResultPaySettingEntity();
                        for (int i = 0; i < data.Rows.Count; i++)
                        {
                            string ParamTypeID = data.Rows[i]["ParamTypeID"].CNullToStr();
                            Int64 ParamValueID = data.Rows[i]["ParamValueID"].CNullToInt64();
                            string ParamValue = data.Rows[i]["ParamValue"].CNullToStr();

                            if (ParamTypeID.Equals("303550121"))
                            {
                                if (ParamValueID == 1)
                                    entity.CCB_BranchID = ParamValue;
                                if (ParamValueID == 2)
                                    entity.CCB_MerchantID = ParamValue;
                                if (ParamValueID == 4)
                                    entity.CCB_UserID = ParamValue;
                                if (ParamValueID == 5)
                                    entity.CCB_UserPassword = ParamValue;
                            }
                            else if (ParamTypeID.Equals("303550122"))
                            {
                                entity.CCB_PosID = ParamValue;
                            }
                            else if (ParamTypeID.Equals("303550124"))
                            {
                                entity.CCB_Pub = ParamValue;
                            }
                        }
                        // Only one entity is added here, while RecordCount is set to the row
                        // count. For example, four global rows plus two precinct rows give
                        // RecordCount 6 but a Record list with one item.
                        result.Record.Add(entity);
                    }
                    else if (ps.PayType == 4)
                    {
                        ResultPaySettingEntity entity = new ResultPaySettingEntity();

                        // For CompanyID 258 only, the merchant id comes from the system parameter
                        // lookup rather than from the AllInAccount column. All the other fields
                        // still come from the first row.
                        if (SystemCompany.Company.CompanyID == 258)
                        {
                            entity.MerchantId = new SystemParamValue().getParamValue("3035151099", "2").CNullToStr();
                        }
                        else
                        {
                            entity.MerchantId = data.Rows[0]["AllInAccount"].CNullToStr();
                        }
                        entity.AppID = data.Rows[0]["PartitionID"].CNullToStr();
                        entity.KEY = data.Rows[0]["AllInUUID"].CNullToStr();
                        entity.MallId = data.Rows[0]["ParentMchID"].CNullToStr();
                        entity.Subbranch = data.Rows[0]["Subbranch"].CNullToStr();

                        result.Record.Add(entity);
                    }
                    else
                    {
                        // This mapping serves PayType 5 and every other value not handled above.
                        ResultPaySettingEntity entity = new ResultPaySettingEntity();
                        entity.SellerEmail = data.Rows[0]["ZhiFuBao"].CNullToStr();
                        entity.RSAPublicKey = data.Rows[0]["PublicKey"].CNullToStr();
                        entity.RSAPrivateKey = data.Rows[0]["PrivateKey"].CNullToStr();
                        entity.PartnerID = data.Rows[0]["PartnerID"].CNullToStr();
                        entity.AppID = data.Rows[0]["AppID"].CNullToStr();

                        result.Record.Add(entity);
                    }
                }

                // For PayTypes other than 3, RecordCount can exceed 1 only if the query returned
                // more rows, and TOP 1 limits those queries to one.
                result.RecordCount = data.Rows.Count;
            }
            catch (Exception ex)
            {
                result.NWRespCode = "4000";
                result.NWErrMsg = "处理失败：" + ex.Message;
            }

            return result;
        }

        /// <summary>
        /// 对账接口
        /// </summary>
        /// <param name="queryEntity"></param>
        public ResponseData NCCheckBill(NCCheckEntity queryEntity)
        {
            // Runs the check procedure with batch number, bill number, check type, bill type and
            // the current user. A negative procedure code still returns "0000", signalling failure
            // only through a record with State 0. Otherwise, State is taken from the first result
            // row. If there are no rows and no negative code, Record stays empty, yet RecordCount
            // is still 1.
            ResponseData result = new ResponseData();

            result.Record = new List<object>();
            result.NWRespCode = "0000";
            result.NWErrMsg = "处理成功！";

            try
            {
                DataTable data = new DataTable();
                ParameterList pars = new ParameterList();
                ReturnCode res = new ReturnCode();

                pars.addParameter("@BatchNo", SqlDbType.VarChar, 50, queryEntity.BatchNo.CNullToStr());
                pars.addParameter("@BillNo", SqlDbType.VarChar, 50, queryEntity.BillNo.CNullToStr());
                pars.addParameter("@CheckType", SqlDbType.Int, 0, queryEntity.CheckType.CNullToInt());
                pars.addParameter("@BillType", SqlDbType.Int, 0, queryEntity.BillType.CNullToInt());
                pars.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);

                if (queryEntity.UsingDBAccess == 0)
                {
                    res = DataSource.RunProc("Charge_API_CWInterface_Check", pars, data);
                }
                else
                {

                    string DBConnString = string.Empty;
                    if (queryEntity.DBID.CNullToInt() > 0)
                    {
                        DBConnString = SubConnStringRouteByDBID(queryEntity.DBID);

                        if (DBConnString == "") { throw new Exception("参数[分区数据库编号]未找到对应的分区数据库链接"); }

                        SqlConnection contextSubConnection = new SqlConnection(DBConnString.Decrypt());
                        res = DataSource.RunProc(contextSubConnection, "Charge_API_CWInterface_Check", pars, data);
                    }
                    else
                    {
                        res = DataSource.RunProc("Charge_API_CWInterface_Check", pars, data);
                    }
                }

                // On a negative code, the batch and bill numbers are echoed back from the request
                // so the caller can tell which bill failed.
                if (res.Code < 0)
                {
                    ResultNCCheckEntity entity = new ResultNCCheckEntity();
                    entity.BatchNo = queryEntity.BatchNo.CNullToStr();
                    entity.BillNo = queryEntity.BillNo.CNullToStr();
                    entity.State = 0;

                    result.Record.Add(entity);
                }
                else if (data.Rows.Count > 0)
                {
                    ResultNCCheckEntity entity = new ResultNCCheckEntity();
                    entity.BatchNo = queryEntity.BatchNo.CNullToStr();
                    entity.BillNo = queryEntity.BillNo.CNullToStr();
                    entity.State = data.Rows[0]["State"].CNullToInt();

                    result.Record.Add(entity);
                }

                result.RecordCount = 1;
            }
            catch (Exception ex)
            {
                result.NWRespCode = "4000";
                result.NWErrMsg = "处理失败：" + ex.Message;
            }

            return result;
        }
        
        /// <summary>
        /// 日结接口
        /// </summary>
        /// <param name="queryEntity"></param>
        public ResponseData NCClosing(NCCheckEntity queryEntity)
        {
            // Runs the day-closing procedure for one batch. Unlike NCCheckBill, a negative code
            // here also sets "4000" and carries the procedure's own message. A first result cell
            // that contains the text 批次号 is treated as an error message and gives State 0. Any
            // other first row gives State 1. No rows at all leaves Record empty, with "0000".
            ResponseData result = new ResponseData();

            result.Record = new List<object>();
            result.NWRespCode = "0000";
            result.NWErrMsg = "处理成功！";

            try
            {
                DataTable data = new DataTable();
                ParameterList pars = new ParameterList();
                ReturnCode res = new ReturnCode();

                // The request's BatchNo is passed to the procedure as @VoucherBatchGuid.
                pars.addParameter("@VoucherBatchGuid", SqlDbType.VarChar, 50, queryEntity.BatchNo.CNullToStr());
                // The flag is always 1 for calls made from this method.
                pars.addParameter("@flag", SqlDbType.Int, 8, 1);
                pars.addParameter("@CheckType", SqlDbType.Int, 8, queryEntity.CheckType.CNullToInt());
                pars.addParameter("@state", SqlDbType.Int, 8, queryEntity.State.CNullToInt());
                pars.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);

                if (queryEntity.UsingDBAccess == 0)
                {
                    res = DataSource.RunProc("Charge_ECSDayClosing_ByList", pars, data);
                }
                else
                {

                    string DBConnString = string.Empty;
                    if (queryEntity.DBID.CNullToInt() > 0)
                    {
                        DBConnString = SubConnStringRouteByDBID(queryEntity.DBID);

                        if (DBConnString == "") { throw new Exception("参数[分区数据库编号]未找到对应的分区数据库链接"); }

                        SqlConnection contextSubConnection = new SqlConnection(DBConnString.Decrypt());
                        res = DataSource.RunProc(contextSubConnection, "Charge_ECSDayClosing_ByList", pars, data);
                    }
                    else
                    {
                        res = DataSource.RunProc("Charge_ECSDayClosing_ByList", pars, data);
                    }
                }

                if (res.Code < 0)
                {
                    result.NWRespCode = "4000";
                    result.NWErrMsg = "处理失败：" + res.Message;

                    ResultNCCheckEntity entity = new ResultNCCheckEntity();
                    entity.BatchNo = queryEntity.BatchNo.CNullToStr();
                    entity.State = 0;
                    result.Record.Add(entity);
                }
                else if (data.Rows.Count > 0)
                {
                    ResultNCCheckEntity entity = new ResultNCCheckEntity();
                    // Only the first cell of the first row is examined. Success or failure is
                    // decided by whether that text contains the marker, not by a status column.
                    if (data.Rows[0][0].CNullToStr().Contains("批次号"))
                    {
                        result.NWRespCode = "4000";
                        result.NWErrMsg = "处理失败：" + data.Rows[0][0].CNullToStr();

                        entity.BatchNo = queryEntity.BatchNo.CNullToStr();
                        entity.State = 0;
                        result.Record.Add(entity);
                    }
                    else
                    {
                        entity.BatchNo = queryEntity.BatchNo.CNullToStr();
                        entity.State = 1;

                        result.Record.Add(entity);
                    }


                }

                result.RecordCount = 1;
            }
            catch (Exception ex)
            {
                result.NWRespCode = "4000";
                result.NWErrMsg = "处理失败：" + ex.Message;
            }

            return result;
        }
        /// <summary>
        /// 物管到收入日结接口
        /// </summary>
        /// <param name="queryEntity"></param>
        public ResponseData ICIPCheck(ICIPCheckEntity queryEntity)
        {
            // Flattens the request records into one string and runs the closing procedure, always
            // on the default data source with no partition routing. A negative code or any
            // non-empty first result cell counts as failure and gives State 0. An empty first cell
            // gives State 1, and no rows leaves Record empty, with "0000".
            ResponseData result = new ResponseData();

            result.Record = new List<object>();
            result.NWRespCode = "0000";
            result.NWErrMsg = "处理成功！";

            try
            {
                string vouchers = "";
                // Null or empty Records leave vouchers as an empty string, and the procedure still
                // runs with it.
                if (queryEntity.Records != null && queryEntity.Records.Count > 0)
                {
                    for (int i = 0; i < queryEntity.Records.Count; i++)
                    {
                        // Each record becomes "billno∝repCode∝repMsg". For records (A, 0, ok) and
                        // (B, 1, err), the result is "A∝0∝ok§B∝1∝err".
                        vouchers += queryEntity.Records[i].billno.CNullToStr()
                            + "∝" + queryEntity.Records[i].repCode.CNullToStr()
                            + "∝" + queryEntity.Records[i].repMsg.CNullToStr();
                        // The "§" separator goes only between records, so the string never ends
                        // with one.
                        if (i < queryEntity.Records.Count - 1)
                        {
                            vouchers += "§";
                        }
                    }
                }

                DataTable data = new DataTable();
                ParameterList pars = new ParameterList();
                ReturnCode res = new ReturnCode();

                pars.addParameter("@VoucherBatchGuid", SqlDbType.VarChar, 50, queryEntity.BatchNo.CNullToStr());

                // The string is sent as NText with size -1, so its length is not capped at the
                // 8000 characters used by varchar parameters elsewhere in this file.
                pars.addParameter("@Records", SqlDbType.NText, -1, vouchers);
                pars.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
                res = DataSource.RunProc("Charge_ICIPDayClosing_ByList", pars, data);

                if (res.Code < 0)
                {
                    result.NWRespCode = "4000";
                    result.NWErrMsg = "处理失败：" + res.Message;

                    ResultNCCheckEntity entity = new ResultNCCheckEntity();
                    entity.BatchNo = queryEntity.BatchNo.CNullToStr();
                    entity.State = 0;
                    result.Record.Add(entity);
                }
                else if (data.Rows.Count > 0)
                {
                    ResultNCCheckEntity entity = new ResultNCCheckEntity();
                    // Here any non-empty first cell means failure, whereas NCClosing looks for a
                    // specific marker text.
                    if (data.Rows[0][0].CNullToStr() != "")
                    {
                        result.NWRespCode = "4000";
                        result.NWErrMsg = "处理失败：" + data.Rows[0][0].CNullToStr();

                        entity.BatchNo = queryEntity.BatchNo.CNullToStr();
                        entity.State = 0;
                        result.Record.Add(entity);
                    }
                    else
                    {
                        entity.BatchNo = queryEntity.BatchNo.CNullToStr();
                        entity.State = 1;

                        result.Record.Add(entity);
                    }


                }

                result.RecordCount = 1;
            }
            catch (Exception ex)
            {
                result.NWRespCode = "4000";
                result.NWErrMsg = "处理失败：" + ex.Message;
            }

            return result;
        }


        /// <summary>
        /// 用友/柠檬云对接银行账单接口的账单接收
        /// </summary>
        /// <param name="queryEntity"></param>
        public ResponseData NCBankWaterBill(NCBankWaterBillEntity queryEntity)
        {
            // Packs bank statement lines into one delimited string and saves them through a stored
            // procedure, always on the default data source. On success, the message reports the
            // counts of added and updated rows from the first result row. Record stays empty and
            // RecordCount is never set by this method.
            ResponseData result = new ResponseData();

            result.Record = new List<object>();
            result.NWRespCode = "0000";
            result.NWErrMsg = "处理成功！";

            try
            {
                string Data = "";
                if (queryEntity.Data != null && queryEntity.Data.Count > 0)
                {
                    for (int i = 0; i < queryEntity.Data.Count; i++)
                    {
                        // Each line carries nine fields in a fixed order, which the procedure
                        // depends on. TradeDate is written as yyyy-MM-dd text and Amount as the
                        // decimal's ToString output.
                        Data += queryEntity.Data[i].BillNo.CNullToStr()
                            + "∝" + queryEntity.Data[i].TradeDate.CNullToDate().ToString("yyyy-MM-dd")
                            + "∝" + queryEntity.Data[i].Amount.CNullToDec().ToString()
                            + "∝" + queryEntity.Data[i].AccountNo.CNullToStr()
                            + "∝" + queryEntity.Data[i].Name.CNullToStr()
                            + "∝" + queryEntity.Data[i].PartyAccountNo.CNullToStr()
                            + "∝" + queryEntity.Data[i].PartyName.CNullToStr()
                            + "∝" + queryEntity.Data[i].Remark.CNullToStr()
                            + "∝" + queryEntity.Data[i].Purpose.CNullToStr();
                        // As in ICIPCheck, "§" appears only between lines. An empty or null Data
                        // list sends an empty string.
                        if (i < queryEntity.Data.Count - 1)
                        {
                            Data += "§";
                        }
                    }
                }

                DataTable data = new DataTable();
                ParameterList pars = new ParameterList();
                ReturnCode res = new ReturnCode();

                pars.addParameter("@NcBankWaterBill", SqlDbType.NText, -1, Data.CNullToStr());
                pars.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
                res = DataSource.RunProc("Charge_API_NcBankWaterBill_Save", pars, data);

                if (res.Code < 0)
                {
                    result.NWRespCode = "4000";
                    result.NWErrMsg = "处理失败：" + res.Message;
                }
                else if (data.Rows.Count > 0)
                {
                    // Column 1 of the first row is reported as the number added and column 0 as
                    // the number updated. Swapping the column order in the procedure would swap
                    // the two counts in the message.
                    result.NWErrMsg = "处理成功！" + "新增" + data.Rows[0][1].CNullToInt() + "条，更新" + data.Rows[0][0].CNullToInt() + "条";
                }
            }
            catch (Exception ex)
            {
                result.NWRespCode = "4000";
                result.NWErrMsg = "处理失败：" + ex.Message;
            }

            return result;
        }

        /// <summary>
        /// 用友/柠檬云对接-保存分公司客户匹配
        /// </summary>
        /// <param name="queryEntity"></param>
        public ResponseData NCCompanyCustomer(NCCompanyCustomerEntity queryEntity)
        {
            // Saves company-to-customer code pairs through a stored procedure, using the same
            // flatten, run and report-counts pattern as NCBankWaterBill, with four fields per
            // record in code, name, code, name order.
            ResponseData result = new ResponseData();

            result.Record = new List<object>();
            result.NWRespCode = "0000";
            result.NWErrMsg = "处理成功！";

            try
            {
                string Data = "";
                if (queryEntity.Data != null && queryEntity.Data.Count > 0)
                {
                    for (int i = 0; i < queryEntity.Data.Count; i++)
                    {
                        Data += queryEntity.Data[i].CompanyCode.CNullToStr()
                            + "∝" + queryEntity.Data[i].CompanyName.CNullToStr()
                            + "∝" + queryEntity.Data[i].CustomerCode.CNullToStr()
                            + "∝" + queryEntity.Data[i].CustomerName.CNullToStr();
                        if (i < queryEntity.Data.Count - 1)
                        {
                            Data += "§";
                        }
                    }
                }

                DataTable data = new DataTable();
                ParameterList pars = new ParameterList();
                ReturnCode res = new ReturnCode();

                pars.addParameter("@NCCompanyCustomer", SqlDbType.NText, -1, Data.CNullToStr());
                // The user id is always sent as 1 here, unlike the other methods, which pass the
                // current SystemUsers.UserID.
                pars.addParameter("@UserID", SqlDbType.BigInt, 8, 1);
                res = DataSource.RunProc("Charge_API_NcCompanyCustomer_Save", pars, data);

                if (res.Code < 0)
                {
                    result.NWRespCode = "4000";
                    result.NWErrMsg = "处理失败：" + res.Message;
                }
                else if (data.Rows.Count > 0)
                {
                    // The first row's column 1 is reported as the number added and column 0 as the
                    // number updated, matching NCBankWaterBill.
                    result.NWErrMsg = "处理成功！" + "新增" + data.Rows[0][1].CNullToInt() + "条，更新" + data.Rows[0][0].CNullToInt() + "条";
                }
            }
            catch (Exception ex)
            {
                result.NWRespCode = "4000";
                result.NWErrMsg = "处理失败：" + ex.Message;
            }

            return result;
        }
        #endregion
    }
}
