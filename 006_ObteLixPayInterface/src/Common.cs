/*
 * Looks up payment-provider settings and writes, routes and queries charge orders across a default
 * database and per-project partition databases. A project short name, or a numeric DBID, is
 * resolved to a partition connection string through Wygl_System_SubPrecinctConfig and
 * Wygl_System_SubConnConfig in the database named by the ConnectionString app setting. For short
 * names, HttpRuntime.Cache is checked first. That string stays encrypted until a SqlConnection is
 * built with PublicFuction.Decrypt. Order methods that take an isUsingDBAccess flag use
 * DataSource's default connection when it is 0 and the partition connection otherwise. The config
 * readers map the first returned row onto an entity or out parameters, and three of them reject
 * missing fields through a reflection pass, logging the failure before rethrowing it.
 */
using System;
using System.Text;
using COSystemLib.Base;
using COSystemLib.Log;
using System.Data;
using COSystemLib;
using System.Data.SqlClient;
using COSystemLib.Ado;
using System.Configuration;
using System.Web;
using ObteLix.PayInterface.Entity;

namespace ObteLix.PayInterface
{
    /// <summary>
    /// Holds no state besides the logger field. Each method builds its own SqlConnection objects
    /// and ParameterList, so a result depends only on the arguments, the databases, the app
    /// settings, the current SystemUsers.UserID and the HttpRuntime cache.
    /// </summary>
    public class Common : ISetBaseInfo
    {
        /// <summary>
        /// Used by the instance AddLog overloads. Static methods cannot reach this field, so they
        /// go through InsertLog, which creates a separate DBLogger on each call.
        /// </summary>
        ILogger dbLog = new DBLogger();

        /// <summary>
        /// 根据项目简称获取正确的数据连接配置字符串
        /// </summary>
        /// <param name="precinctShortName"></param>
        /// <returns></returns>
        [Obsolete("该方法已废弃")]
        public string GetDBConnStringByPrecinctShortName(string precinctShortName)
        {
            string sql = string.Empty;
            string dbName = string.Empty;
            string connString = string.Empty;
            string realConnString = string.Empty;

            if(!string.IsNullOrEmpty(precinctShortName))
            {
                // Searches up to three databases in turn for a pay-config row with this short
                // name: the default DataSource, then the server strings DBAccessPageUrl returns
                // for IDs 2 and 3. The first database with a row decides the result. An empty or
                // null short name skips every query and returns an empty string.
                sql = @"SELECT ObtelixServeeUrl FROM Wygl_System_PayConfig WHERE PrecinctShortName = @PrecinctShortName";
                ParameterList list = new ParameterList();
                list.addParameter("@PrecinctShortName", SqlDbType.VarChar, 200, precinctShortName);

                DataTable tb = new DataTable();
                // A row found on the default DataSource ends the search here, without trying the
                // other two servers.
                DataSource.Query(sql, list, tb);
                list.clareParameters();

                if (tb != null && tb.Rows.Count > 0)
                    realConnString = connString;
                else
                {
                    // The string from GetServerConnStringByDBID is decrypted only to open the
                    // connection; the value handed back to the caller is the undecrypted one.
                    connString = new DBAccessPageUrl().GetServerConnStringByDBID(2);
                    SqlConnection conn = new SqlConnection(PublicFuction.Decrypt(connString));
                    // The parameter is added again because clareParameters ran after the previous
                    // query. The same DataTable is reused, and it holds no rows at this point
                    // because the earlier query found none.
                    list.addParameter("@PrecinctShortName", SqlDbType.VarChar, 200, precinctShortName);
                    DataSource.Query(conn, sql, list, tb);
                    list.clareParameters();
                    if (tb != null && tb.Rows.Count > 0)
                        realConnString = connString;
                    else
                    {
                        connString = new DBAccessPageUrl().GetServerConnStringByDBID(3);
                        conn = new SqlConnection(PublicFuction.Decrypt(connString));
                        list.addParameter("@PrecinctShortName", SqlDbType.VarChar, 200, precinctShortName);
                        DataSource.Query(conn, sql, list, tb);
                        list.clareParameters();
                        if (tb != null && tb.Rows.Count > 0)
                            realConnString = connString;
                        else
                            realConnString = "-1";
                    }
                }
            }

            return realConnString;
        }

        /// <summary>
        /// 分库配置数据库连接串路由
        /// </summary>
        /// <param name="precinctShortName"></param>
        /// <returns></returns>
        public string SubConnStringRoute(string precinctShortName)
        {
            // The routing tables live in the database named by the ConnectionString app setting,
            // whose value is stored encrypted. If that key is missing, the ToString call throws
            // NullReferenceException before any query runs.
            string connString = PublicFuction.Decrypt(ConfigurationSettings.AppSettings["ConnectionString"].ToString());
            SqlConnection conn = new SqlConnection(connString);
            string dbConnString = "";//分区数据库连接串
            // Resolves short name to SubConnConfigID to ConnString in a single statement. Example:
            // a project row with SubConnConfigID 5 returns the ConnString of the SubConnConfig row
            // whose DBID is 5. No project row, or no config row for that ID, leaves the table
            // empty.
            string sql = @"SELECT ConnString FROM Wygl_System_SubConnConfig
                            WHERE DBID = (
	                            SELECT TOP 1 SubConnConfigID FROM Wygl_System_SubPrecinctConfig WHERE PrecinctShortName = @PrecinctShortName
                            )";
            ParameterList list = new ParameterList();
            list.addParameter("@PrecinctShortName", SqlDbType.VarChar, 500, precinctShortName);
            DataTable tb = new DataTable();
            DataSource.Query(conn, sql, list, tb);
            if (tb != null && tb.Rows.Count > 0)
            {
                dbConnString = PublicFuction.CNullToStr(tb.Rows[0]["ConnString"]);
            }
            // Returned as stored, still encrypted; AddOrder and the other callers pass it through
            // PublicFuction.Decrypt before building a SqlConnection. An empty string means the
            // project has no route.
            return dbConnString;
        }

        /// <summary>
        /// 获取银联wap方式支付信息
        /// </summary>
        /// <param name="precinctShortName">项目简称</param>
        /// <param name="payType">支付类型</param>
        /// <returns></returns>
        public static UnionpayConfig GetUnionpayConfig(string precinctShortName, int payType)
        {
            string sql = string.Empty;
            // An empty or null short name falls back to the first row of any project for this pay
            // type. Otherwise every row for the project and pay type is returned, and only the
            // first is mapped.
            if (string.IsNullOrEmpty(precinctShortName))
            {
                sql = @"SELECT top 1 * FROM Wygl_System_UnionPayConfig WHERE PayType = @PayType";
            }
            else
            {
                sql = @"SELECT * FROM Wygl_System_UnionPayConfig WHERE PrecinctShortName = @PrecinctShortName AND PayType = @PayType";
            }
            DataTable dataTable = new DataTable();
            ParameterList list = new ParameterList();
            // @PrecinctShortName is added in both cases, even though the fallback query never
            // references it.
            list.addParameter("@PrecinctShortName", SqlDbType.VarChar, 200, precinctShortName);
            list.addParameter("@PayType", SqlDbType.Int, 0, payType);
            UnionpayConfig config = null;
            try
            {
                // A query error here lands in the same catch as the validation exceptions below,
                // so every failure reaches the caller in the same plain-Exception form.
                DataSource.Query(sql, list, dataTable);
                if (dataTable != null && dataTable.Rows.Count > 0)
                {
                    // 如果项目简称不为空，需要验证数据库是否存在相应配置（不能用简单的约束验证）
                    config = new UnionpayConfig();
                    config.MerId = PublicFuction.CNullToStr(dataTable.Rows[0]["MerId"]);
                    config.FrontUrl = PublicFuction.CNullToStr(dataTable.Rows[0]["FrontUrl"]);
                    config.BackUrl = PublicFuction.CNullToStr(dataTable.Rows[0]["BackUrl"]);
                    config.Encoding = PublicFuction.CNullToStr(dataTable.Rows[0]["Encoding"]);
                    config.SignCertPath = PublicFuction.CNullToStr(dataTable.Rows[0]["SignCertPath"]);
                    config.SignCertPwd = PublicFuction.CNullToStr(dataTable.Rows[0]["SignCertPwd"]);
                    config.SignCertType = PublicFuction.CNullToStr(dataTable.Rows[0]["SignCertType"]);
                    config.EncryptCertPath = PublicFuction.CNullToStr(dataTable.Rows[0]["EncryptCertPath"]);
                    config.ValidateCertDir = PublicFuction.CNullToStr(dataTable.Rows[0]["ValidateCertDir"]);
                    config.FrontTransUrl = PublicFuction.CNullToStr(dataTable.Rows[0]["FrontTransUrl"]);
                    config.BackTransUrl = PublicFuction.CNullToStr(dataTable.Rows[0]["BackTransUrl"]);
                    config.SingleQueryUrl = PublicFuction.CNullToStr(dataTable.Rows[0]["SingleQueryUrl"]);
                    config.FileTransUrl = PublicFuction.CNullToStr(dataTable.Rows[0]["FileTransUrl"]);
                    config.BatTransUrl = PublicFuction.CNullToStr(dataTable.Rows[0]["BatTransUrl"]);
                    config.CardRequestUrl = PublicFuction.CNullToStr(dataTable.Rows[0]["CardRequestUrl"]);
                    config.AppRequestUrl = PublicFuction.CNullToStr(dataTable.Rows[0]["AppRequestUrl"]);

                    // Every public property of UnionpayConfig is checked, not only the sixteen
                    // assigned above. A property added to the entity must therefore be filled
                    // here, or every lookup will throw. The first property whose value prints as
                    // an empty string is named in the message, e.g. an empty MerId gives
                    // "MerId参数未设置".
                    System.Reflection.PropertyInfo[] myPropertyInfo = config.GetType().GetProperties();
                    foreach (var tempVal in myPropertyInfo)
                    {
                        if (tempVal.GetValue(config, null).ToString() == "")
                        {
                            string tip = tempVal.Name + "参数未设置";
                            throw new Exception(tip);
                        }
                    }
                }
                else
                {
                    // A missing row is raised inside the try, so the catch below logs it like any
                    // query error before it reaches the caller.
                    string tip = precinctShortName + "银联Wap支付信息未配置";
                    throw new Exception(tip);
                }
            }
            catch (Exception ex)
            {
                // The full text and stack trace go to the log. The caller then receives a new
                // Exception carrying only the message, so the original exception type and stack
                // are not passed on, while wording such as the failing property name is.
                InsertLog(ex.ToString() + " " + ex.StackTrace);
                throw new Exception(ex.Message);
            }

            return config;
        }
        /// <summary>
        /// 获取支付宝配置信息
        /// </summary>
        /// <param name="precinctShortName"></param>
        /// <returns></returns>
        public PayConfig GetAlipayConfig(string precinctShortName, int payType)
        {
            string sql = string.Empty;
            // Uses the same selection rule as GetUnionpayConfig: an empty short name takes the
            // first row for the pay type, otherwise the project's own rows for that pay type are
            // used.
            if (string.IsNullOrEmpty(precinctShortName))
            {
                sql = @"SELECT top 1 * FROM Wygl_System_PayConfig WHERE PayType = @PayType";
            }
            else
            {
                sql = @"SELECT * FROM Wygl_System_PayConfig WHERE PrecinctShortName = @PrecinctShortName AND PayType = @PayType";
            }
            DataTable dataTable = new DataTable();
            ParameterList list = new ParameterList();
            list.addParameter("@PrecinctShortName", SqlDbType.VarChar, 200, precinctShortName);
            list.addParameter("@PayType", SqlDbType.Int, 0, payType);
            // Unlike the UnionPay and AllInPay readers, config starts as an empty PayConfig, and a
            // missing row is not an error. Callers therefore get an object with default values,
            // not null and not an exception, when nothing is configured.
            PayConfig config = new PayConfig();
            try
            {
                DataSource.Query(sql, list, dataTable);
                if (dataTable != null && dataTable.Rows.Count > 0)
                {
                    // 如果项目简称不为空，需要验证数据库是否存在相应配置（不能用简单的约束验证）
                    config = new PayConfig();
                    config.PayType = PublicFuction.CNullToInt(dataTable.Rows[0]["PayType"]);
                    config.SellerEmail = PublicFuction.CNullToStr(dataTable.Rows[0]["SellerEmail"]);
                    config.NotifyUrl = PublicFuction.CNullToStr(dataTable.Rows[0]["NotifyUrl"]);
                    config.CallBackUrl = PublicFuction.CNullToStr(dataTable.Rows[0]["CallBackUrl"]);
                    config.MerchantUrl = PublicFuction.CNullToStr(dataTable.Rows[0]["MerchantUrl"]);
                    config.ObtelixServeeUrl = PublicFuction.CNullToStr(dataTable.Rows[0]["ObtelixServeeUrl"]);
                    config.MD5Key = PublicFuction.CNullToStr(dataTable.Rows[0]["MD5Key"]);
                    config.Partner = PublicFuction.CNullToStr(dataTable.Rows[0]["Partner"]);
                    config.AlipayKey = PublicFuction.CNullToStr(dataTable.Rows[0]["AlipayKey"]);
                    config.RSAPrivateKey = PublicFuction.CNullToStr(dataTable.Rows[0]["RSAPrivateKey"]);
                    config.RSAPublicKey = PublicFuction.CNullToStr(dataTable.Rows[0]["RSAPublicKey"]);
                    config.SignType = PublicFuction.CNullToStr(dataTable.Rows[0]["SignType"]);
                    config.InputCharset = PublicFuction.CNullToStr(dataTable.Rows[0]["InputCharset"]);


                    System.Reflection.PropertyInfo[] myPropertyInfo = config.GetType().GetProperties();
                    foreach (var tempVal in myPropertyInfo)
                    {
                        // Only NotifyUrl, MD5Key, SignType and InputCharset are required; other
                        // empty properties, such as Partner or RSAPrivateKey, pass the check.
                        // Properties are visited in reflection order, so when several required
                        // ones are empty the message names whichever comes first.
                        if (tempVal.GetValue(config, null).ToString() == "" && (tempVal.Name == "NotifyUrl" || tempVal.Name == "MD5Key" || tempVal.Name == "SignType" || tempVal.Name == "InputCharset"))
                        {
                            string tip = tempVal.Name + "参数未设置";
                            throw new Exception(tip);
                        }
                    }
                }

            }
            catch (Exception e)
            {
                // Logged at level 2, which AddLog routes to LogMessage; the exception rethrown to
                // the caller keeps only the message.
                AddLog(e.ToString() + " " + e.StackTrace, 2);
                throw new Exception(e.Message);
            }

            return config;
        }

        /// <summary>
        /// 获取通联支付配置信息
        /// </summary>
        /// <param name="precinctShortName"></param>
        /// <returns></returns>
        public static AllInpayConfig GetAllInpayConfig(string precinctShortName, int payType)
        {
            string sql = string.Empty;
            // Row selection matches the other config readers. An empty or null short name takes
            // the first AllInPay row of any project for the pay type. A missing row throws with
            // the short name placed at the start of the message.
            if (string.IsNullOrEmpty(precinctShortName))
            {
                sql = @"SELECT top 1 * FROM Wygl_System_AllInPayConfig WHERE PayType = @PayType";
            }
            else
            {
                sql = @"SELECT * FROM Wygl_System_AllInPayConfig WHERE PrecinctShortName = @PrecinctShortName AND PayType = @PayType";
            }
            DataTable dataTable = new DataTable();
            ParameterList list = new ParameterList();
            list.addParameter("@PrecinctShortName", SqlDbType.VarChar, 200, precinctShortName);
            list.addParameter("@PayType", SqlDbType.Int, 0, payType);
            AllInpayConfig config = null;
            try
            {
                DataSource.Query(sql, list, dataTable);
                if (dataTable != null && dataTable.Rows.Count > 0)
                {
                    config = new AllInpayConfig();
                    config.PayType = PublicFuction.CNullToInt(dataTable.Rows[0]["PayType"]);
                    config.MerchantId = PublicFuction.CNullToStr(dataTable.Rows[0]["MerchantId"]);
                    config.MerchantUUID = PublicFuction.CNullToStr(dataTable.Rows[0]["MerchantUUID"]);
                    config.PickupUrl = PublicFuction.CNullToStr(dataTable.Rows[0]["PickupUrl"]);
                    config.ReceiveUrl = PublicFuction.CNullToStr(dataTable.Rows[0]["ReceiveUrl"]);
                    config.PayUrl = PublicFuction.CNullToStr(dataTable.Rows[0]["PayUrl"]);
                    config.Version = PublicFuction.CNullToStr(dataTable.Rows[0]["Version"]);
                    config.Language = PublicFuction.CNullToInt(dataTable.Rows[0]["Language"]);
                    config.SignType = PublicFuction.CNullToInt(dataTable.Rows[0]["SignType"]);
                    config.InputCharset = PublicFuction.CNullToInt(dataTable.Rows[0]["InputCharset"]);
                    config.MD5Key = PublicFuction.CNullToStr(dataTable.Rows[0]["MD5Key"]);
                    config.CertPath = PublicFuction.CNullToStr(dataTable.Rows[0]["CertPath"]);
                    config.CertPwd = PublicFuction.CNullToStr(dataTable.Rows[0]["CertPwd"]);
                    // The empty check relies on ToString. The four properties filled through
                    // CNullToInt (PayType, Language, SignType, InputCharset) always print a digit
                    // string, even at 0, so they never fail it; only the string properties can
                    // raise the exception. As with UnionpayConfig, every public property is
                    // checked, including any not assigned above.
                    System.Reflection.PropertyInfo[] myPropertyInfo = config.GetType().GetProperties();
                    foreach (var tempVal in myPropertyInfo)
                    {
                        if (tempVal.GetValue(config, null).ToString() == "")
                        {
                            string tip = tempVal.Name + "参数未设置";
                            throw new Exception(tip);
                        }
                    }
                }
                else
                {
                    string tip = precinctShortName + "通联支付信息未配置";
                    throw new Exception(tip);
                }
            }
            catch (Exception ex)
            {
                InsertLog(ex.ToString() + " " + ex.StackTrace);
                throw new Exception(ex.Message);
            }

            return config;
        }

        /// <summary>
        /// 写入缴费订单信息到数据库
        /// </summary>
        /// <param name="orderNo">订单编号</param>
        /// <param name="precinctShortName">项目简称</param>
        /// <param name="contractNos">合同编号</param>
        /// <param name="subjectName">标题</param>
        /// <param name="orderAddress">简要描述</param>
        /// <param name="orderAmount">金额</param>
        /// <param name="chargePredetail">预收明细</param>
        /// <param name="chargeDepositDetail">押金明细</param>
        /// <param name="chargeTempDetail">临时缴费明细</param>
        /// <param name="isUsingDBAccess">是否用槽位数据库连接</param>
        /// <returns></returns>
        public ReturnCode AddOrder(long UserID, string orderNo, string precinctShortName, string contractNos, string dcontractNos, string subjectName, string orderAddress, decimal orderAmount,
            string chargePredetail, string chargeDepositDetail, string chargeTempDetail, byte payType, int isUsingDBAccess, string DBID, int flag, OrderEntity entity, DataTable dt)
        {
            // Builds the full parameter set for Charge_API_AddOrder, then picks the target
            // database. isUsingDBAccess 0 uses the default DataSource after an order-interval
            // check. Otherwise a positive DBID, or failing that the project short name, selects a
            // partition. dt receives whatever rows the procedure returns, and its ReturnCode is
            // passed back unchanged.
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@PrecinctShortName", SqlDbType.VarChar, 200, precinctShortName);
            parameterList.addParameter("@ContractNos", SqlDbType.VarChar, 0, contractNos);
            parameterList.addParameter("@dContractNos", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(dcontractNos));
            parameterList.addParameter("@OrderNo", SqlDbType.VarChar, 100, orderNo);
            parameterList.addParameter("@SubjectName", SqlDbType.VarChar, 0, subjectName);
            parameterList.addParameter("@OrderAddress", SqlDbType.VarChar, 200, orderAddress);
            parameterList.addParameter("@OrderAmount", SqlDbType.Decimal, 20, orderAmount);
            parameterList.addParameter("@PayType", SqlDbType.TinyInt, 0, payType);
            parameterList.addParameter("@Flag", SqlDbType.TinyInt, 0, flag);
            parameterList.addParameter("@ChargePredetail", SqlDbType.VarChar, 0, chargePredetail);
            parameterList.addParameter("@ChargeDepositDetail", SqlDbType.VarChar, 0, chargeDepositDetail);
            parameterList.addParameter("@ChargeTempDetail", SqlDbType.VarChar, 0, chargeTempDetail);
            // A UserID of 0 or less falls back to the signed-in SystemUsers.UserID: 0 sends the
            // current user, 57 sends 57.
            parameterList.addParameter("@UserID", SqlDbType.BigInt, 0, UserID > 0? UserID : SystemUsers.UserID);
            parameterList.addParameter("@DiscountMode", SqlDbType.Int, 0, entity.DiscountMode);
            // A null discount list is sent as an empty string; otherwise the list is serialized by
            // XmlHelper for the Xml-typed parameter.
            parameterList.addParameter("@DiscountXml", SqlDbType.Xml, -1, entity.DiscountList == null ? "" : XmlHelper<ChargeDiscountE>.EntityToXmlNew(entity.DiscountList));
            parameterList.addParameter("@ScoreBankPaid", SqlDbType.Decimal, 0, PublicFuction.CNullToDec(entity.ScoreBankPaid));
            parameterList.addParameter("@ThirdTransData", SqlDbType.VarChar, 8000, entity.ThirdTransData);
            parameterList.addParameter("@IsNotRound", SqlDbType.Int, 0, PublicFuction.CNullToInt(entity.IsNotRound));
            parameterList.addParameter("@ChargeCustomerID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(entity.ChargeCustomerID));
            parameterList.addParameter("@ChargeCustomerPhone", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(entity.ChargeCustomerPhone));
            parameterList.addParameter("@CustomerID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(entity.CustomerID));
            parameterList.addParameter("@BillID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(entity.BillID));
            parameterList.addParameter("@PushType", SqlDbType.Int, 0, PublicFuction.CNullToInt(entity.PushType));
            parameterList.addParameter("@PayBankID", SqlDbType.VarChar, 50, PublicFuction.CNullToInt(entity.PayBankID));
            parameterList.addParameter("@PayChannel", SqlDbType.VarChar, 50, entity.PayChannel);
            parameterList.addParameter("@ChargeBundleID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(entity.ChargeBundleID));

            ReturnCode rc = new ReturnCode();

            if (isUsingDBAccess == 0)
            {
                // The parameter value is used as a number of seconds that must pass between orders
                // for the same contracts; a value of 0 or less skips the check entirely.
                string val = new SystemParamValue().getParamValue("3035151015", "1");
                if (PublicFuction.CNullToInt(val) > 0)
                {
                    // CheckOrder formats the latest update to whole seconds, and the string is
                    // parsed back below, so any fraction of a second in UpdateDate plays no part
                    // in the comparison.
                    string dtime = CheckOrder(contractNos);
                    if (dtime != "")
                    {
                        // Example: interval 60, latest order update 10:00:00, now 10:00:45. The
                        // deadline 10:01:00 is later than now, so the call throws and reports the
                        // 15 seconds left. At exactly 10:01:00 or later the comparison is false
                        // and the insert goes ahead.
                        if (PublicFuction.CNullToDate(dtime).AddSeconds(PublicFuction.CNullToInt(val)) > DateTime.Now)
                        {
                            TimeSpan val2 = PublicFuction.CNullToDate(dtime).AddSeconds(PublicFuction.CNullToInt(val)) - DateTime.Now;
                            string val3 = PublicFuction.CNullToInt64(val2.TotalSeconds).ToString();
                            throw new Exception("时间：" + dtime + "  已经产生了一笔支付订单,等待处理;系统设置生成订单间隔" + val + "秒, 请在" + val3 + "秒后再试");
                        }
                    }
                }
                // In this overload the interval check guards only this default-database path;
                // partition writes below go straight to the procedure.
                rc = DataSource.RunProc("Charge_API_AddOrder", parameterList, dt);
            }
            else
            {
                String subConnString = string.Empty;

                // A positive DBID takes priority over the short name and bypasses the cache. The
                // ID must exist in Wygl_System_SubConnConfig, or the call throws before anything
                // is written.
                if (PublicFuction.CNullToInt(DBID) > 0)
                {
                    subConnString = SubConnStringRouteByDBID(DBID);
                    if (subConnString == "") throw new Exception(string.Format("参数[分区数据库编号]未找到对应的分区数据库链接"));

                    // The order-to-partition record is written to the routing database before the
                    // order itself. AddOrderSubInfo discards its own errors, so a failure there
                    // never blocks the insert, while a failed insert can still leave the record
                    // behind.
                    AddOrderSubInfo(orderNo, PublicFuction.CNullToInt(DBID));
                }
                else
                {
                    // With an empty short name the order is written through the default
                    // DataSource and the result is returned without any route lookup.
                    if (string.IsNullOrEmpty(precinctShortName))
                    {
                        rc = DataSource.RunProc("Charge_API_AddOrder", parameterList, dt);
                        return rc;
                    }

                    // A cached entry for the short name is used as it is and must hold the same
                    // encrypted form SubConnStringRoute returns, since it is decrypted below. This
                    // class only reads the cache, so without an entry every call queries the
                    // routing tables.
                    if (HttpRuntime.Cache[precinctShortName] == null)
                    {
                        subConnString = SubConnStringRoute(precinctShortName);
                        if (string.IsNullOrEmpty(subConnString))
                        {
                            throw new Exception("该项目简称为配置连接信息");
                        }
                    }
                    else
                    {
                        subConnString = HttpRuntime.Cache[precinctShortName].ToString();
                    }

                    // SubDBIDRoute and SubConnStringRoute both match on DBID, so the number
                    // recorded here is the partition the order is written to.
                    AddOrderSubInfo(orderNo, SubDBIDRoute(precinctShortName));
                }

                // The partition string is decrypted only here. The procedure then runs on that
                // connection with the same parameters and result table as the default path.
                SqlConnection conn = new SqlConnection(PublicFuction.Decrypt(subConnString));
                rc = DataSource.RunProc(conn, "Charge_API_AddOrder", parameterList, dt);
            }
            return rc;
        }

        public ReturnCode AddOrder(string PartnerAccount, string orderNo, string precinctShortName, string contractNos, string dcontractNos, string subjectName, string orderAddress, string chargePredetail, decimal orderAmount,
            byte payType, int isUsingDBAccess, decimal ScoreBankPaid, string ThirdTransData, int IsNotRound, long ChargeCustomerID, string ChargeCustomerPhone, string PayChannel)
        {
            // Uses a smaller parameter set than the other overload. PartnerAccount is sent, UserID
            // is always the current SystemUsers.UserID, and there are no flag, discount, deposit,
            // temporary-charge or bill fields. This overload writes no order-to-partition record.
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@PrecinctShortName", SqlDbType.VarChar, 200, precinctShortName);
            parameterList.addParameter("@ContractNos", SqlDbType.VarChar, 0, contractNos);
            parameterList.addParameter("@dContractNos", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(dcontractNos));
            parameterList.addParameter("@OrderNo", SqlDbType.VarChar, 100, orderNo);
            parameterList.addParameter("@SubjectName", SqlDbType.VarChar, 0, subjectName);
            parameterList.addParameter("@OrderAddress", SqlDbType.VarChar, 200, orderAddress);
            parameterList.addParameter("@OrderAmount", SqlDbType.Decimal, 20, orderAmount);
            parameterList.addParameter("@PayType", SqlDbType.TinyInt, 0, payType);
            parameterList.addParameter("@PartnerAccount", SqlDbType.VarChar, 1000, PartnerAccount);
            parameterList.addParameter("@ChargePredetail", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(chargePredetail));
            parameterList.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            parameterList.addParameter("@ScoreBankPaid", SqlDbType.Decimal, 0, PublicFuction.CNullToDec(ScoreBankPaid));
            parameterList.addParameter("@ThirdTransData", SqlDbType.VarChar, 8000, ThirdTransData);
            parameterList.addParameter("@IsNotRound", SqlDbType.Int, 0, PublicFuction.CNullToInt(IsNotRound));
            parameterList.addParameter("@ChargeCustomerID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ChargeCustomerID));
            parameterList.addParameter("@ChargeCustomerPhone", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(ChargeCustomerPhone));
            parameterList.addParameter("@PayChannel", SqlDbType.VarChar, 50, PayChannel);

            ReturnCode rc = new ReturnCode();
            if (isUsingDBAccess == 0)
            {
                // The default path runs the procedure without a result table and without the
                // interval check.
                rc = DataSource.RunProc("Charge_API_AddOrder", parameterList);
            }
            else
            {
                String subConnString = string.Empty;
                // This table is local, so rows the procedure returns are not passed back; callers
                // see only the ReturnCode.
                DataTable dataTable = new DataTable();
                // With an empty short name the order is written through the default
                // DataSource and the result is returned without any route lookup.
                if (string.IsNullOrEmpty(precinctShortName))
                {
                    rc = DataSource.RunProc("Charge_API_AddOrder", parameterList, dataTable);
                    return rc;
                }

                if (HttpRuntime.Cache[precinctShortName] == null)
                {
                    subConnString = SubConnStringRoute(precinctShortName);
                    if (string.IsNullOrEmpty(subConnString))
                    {
                        throw new Exception("该项目简称为配置连接信息");
                    }
                }
                else
                {
                    subConnString = HttpRuntime.Cache[precinctShortName].ToString();
                }
                SqlConnection conn = new SqlConnection(PublicFuction.Decrypt(subConnString));

                // Here the interval check runs against the partition, through the CheckOrder
                // overload that takes the partition connection. The rule is the same: interval 30
                // with the last update 20 seconds ago throws and reports 10 seconds left.
                string val = new SystemParamValue().getParamValue("3035151015", "1");
                if (PublicFuction.CNullToInt(val) > 0)
                {
                    string dtime = CheckOrder(contractNos, conn);
                    if (dtime != "")
                    {
                        if (PublicFuction.CNullToDate(dtime).AddSeconds(PublicFuction.CNullToInt(val)) > DateTime.Now)
                        {
                            TimeSpan val2 = PublicFuction.CNullToDate(dtime).AddSeconds(PublicFuction.CNullToInt(val)) - DateTime.Now;
                            string val3 = PublicFuction.CNullToInt64(val2.TotalSeconds).ToString();
                            throw new Exception("时间：" + dtime + "  已经产生了一笔支付订单,等待处理;系统设置生成订单间隔" + val + "秒, 请在" + val3 + "秒后再试");
                        }
                    }
                }
                rc = DataSource.RunProc(conn, "Charge_API_AddOrder", parameterList, dataTable);
            }
            return rc;
        }

        public void GetContractNoByOutTradeNo(string outTradeNo)
        {
        }

        /// <summary>
        /// 获取支付宝所有账号配置
        /// </summary>
        /// <param name="SellerEmail"></param>
        /// <param name="RSAPublicKey"></param>
        /// <param name="RSAPrivateKey"></param>
        /// <param name="PartnerID"></param>
        /// <param name="AppID"></param>
        public void GetWappaySetting(string precinctShortName, out string SellerEmail, out string RSAPublicKey, out string RSAPrivateKey, out string PartnerID, out string AppID)
        {
            string connString = PublicFuction.Decrypt(ConfigurationSettings.AppSettings["ConnectionString"].ToString());
            SqlConnection conn = new SqlConnection(connString);
            // All out values start empty, so a project with no linked WappaySetting row yields
            // five empty strings rather than an error.
            SellerEmail = string.Empty;
            RSAPublicKey = string.Empty;
            RSAPrivateKey = string.Empty;
            PartnerID = string.Empty;
            AppID = string.Empty;
            ParameterList list = new ParameterList();
            list.addParameter("@PrecinctShortName", SqlDbType.VarChar, 1000, precinctShortName);
            string sql = string.Empty;
            sql = @" SELECT top 1 b.* FROM Wygl_System_SubPrecinctConfig a ";
            // SubPrecinctConfig.ZhiFuBao holds the WappaySetting ID for the project. Only b's
            // columns are selected, so the ZhiFuBao column read below comes from WappaySetting,
            // not from the project row.
            sql += @" INNER JOIN Wygl_System_WappaySetting b ON a.ZhiFuBao=b.ID ";
            sql += @" WHERE a.PrecinctShortName=@PrecinctShortName ";
            DataTable dt = new DataTable();
            DataSource.Query(conn, sql, list, dt);
            if (dt != null)
            {
                if (dt.Rows.Count > 0)
                {
                    SellerEmail = PublicFuction.CNullToStr(dt.Rows[0]["ZhiFuBao"]);
                    RSAPublicKey = PublicFuction.CNullToStr(dt.Rows[0]["PublicKey"]);
                    RSAPrivateKey = PublicFuction.CNullToStr(dt.Rows[0]["PrivateKey"]);
                    PartnerID = PublicFuction.CNullToStr(dt.Rows[0]["PartnerID"]);
                    AppID = PublicFuction.CNullToStr(dt.Rows[0]["AppID"]);
                }
            }
        }

        /// <summary>
        /// 根据支付渠道和项目获取微信支付设置
        /// </summary>
        /// <param name="precinctShortName"></param>
        /// <param name="PayChannel"></param>
        /// <param name="SellerEmail"></param>
        /// <param name="APPID"></param>
        /// <param name="MCHID"></param>
        /// <param name="KEY"></param>
        /// <param name="SubAPPID"></param>
        /// <param name="SubMCHID"></param>
        /// <param name="IsSub"></param>
        public void GetWXpaySetting(string precinctShortName, string PayChannel, out string SellerEmail, out string APPID, out string MCHID, out string KEY, out string SubAPPID, out string SubMCHID, out int IsSub)
        {
            string connString = PublicFuction.Decrypt(ConfigurationSettings.AppSettings["ConnectionString"].ToString());
            SqlConnection conn = new SqlConnection(connString);
            SellerEmail = string.Empty;
            APPID = string.Empty;
            MCHID = string.Empty;
            KEY = string.Empty;
            SubAPPID = string.Empty;
            SubMCHID = string.Empty;
            IsSub = 0;
            
            ParameterList param = new ParameterList();
            string sql = string.Empty;
            DataTable dt = new DataTable();
            // Channel "103" maps to column WXPay1, "104" to WXPay2, and any other non-empty
            // channel to WXPay0. The column name is built into the SQL text, but only ever from
            // these three literals.
            if (!string.IsNullOrEmpty(PayChannel))
            {
                string bCol = string.Empty;
                if (PayChannel.Equals("103"))
                {
                    bCol = "WXPay1";
                }
                else if(PayChannel.Equals("104"))
                {
                    bCol = "WXPay2";
                }
                else
                {
                    bCol = "WXPay0";
                }
                // Joins on the chosen column to Wygl_System_WxSetting. For example, channel "104"
                // reads the WxSetting row whose ID is stored in the project's WXPay2.
                sql = " SELECT TOP 1 b.* FROM Wygl_System_SubPrecinctConfig a INNER JOIN Wygl_System_WxSetting b ON b.ID = a." + bCol + " WHERE a.PrecinctShortName = @PrecinctShortName";
                param.addParameter("@PrecinctShortName", SqlDbType.VarChar, 1000, precinctShortName);
                DataSource.Query(conn, sql, param, dt);
                param.clareParameters();
            }

            // An empty channel, or no WxSetting row for the chosen column, falls back to the
            // WappaySetting row linked by WXPay. Both tables must expose the columns read below,
            // since the same field reads follow either query.
            if (dt == null || dt.Rows.Count == 0)
            {
                sql = @" SELECT top 1 b.* FROM Wygl_System_SubPrecinctConfig a ";
                sql += @" INNER JOIN Wygl_System_WappaySetting b ON a.WXPay=b.ID ";
                sql += @" WHERE a.PrecinctShortName=@PrecinctShortName ";
                dt = new DataTable();
                param.addParameter("@PrecinctShortName", SqlDbType.VarChar, 1000, precinctShortName);
                DataSource.Query(conn, sql, param, dt);
                param.clareParameters();
            }

            if (dt != null)
            {
                if (dt.Rows.Count > 0)
                {
                    SellerEmail = PublicFuction.CNullToStr(dt.Rows[0]["WXAccount"]);
                    APPID = PublicFuction.CNullToStr(dt.Rows[0]["AppID"]);
                    // In both query variants, the MCHID out parameter is fed from the AppSecret
                    // column.
                    MCHID = PublicFuction.CNullToStr(dt.Rows[0]["AppSecret"]);
                    KEY = PublicFuction.CNullToStr(dt.Rows[0]["PrivateKey"]);
                    SubAPPID = PublicFuction.CNullToStr(dt.Rows[0]["SubAppID"]);
                    SubMCHID = PublicFuction.CNullToStr(dt.Rows[0]["SubMchID"]);
                    IsSub = PublicFuction.CNullToInt(dt.Rows[0]["IsSub"]);
                }
            }
        }

        /// <summary>
        /// 根据项目简称获取微信支付
        /// </summary>
        /// <param name="precinctShortName"></param>
        /// <param name="SellerEmail"></param>
        /// <param name="APPID"></param>
        /// <param name="MCHID"></param>
        /// <param name="KEY"></param>
        public void GetWXpaySetting(string precinctShortName, out string SellerEmail, out string APPID, out string MCHID, out string KEY)
        {
            // Reads only the WappaySetting row linked by SubPrecinctConfig.WXPay, with no
            // channel-specific lookup and no sub-merchant fields. If no row matches, all four
            // outputs stay empty.
            string connString = PublicFuction.Decrypt(ConfigurationSettings.AppSettings["ConnectionString"].ToString());
            SqlConnection conn = new SqlConnection(connString);
            SellerEmail = string.Empty;
            APPID = string.Empty;
            MCHID = string.Empty;
            KEY = string.Empty;
            ParameterList list = new ParameterList();
            list.addParameter("@PrecinctShortName", SqlDbType.VarChar, 1000, precinctShortName);
            string sql = string.Empty;
            sql = @" SELECT top 1 b.* FROM Wygl_System_SubPrecinctConfig a ";
            sql += @" INNER JOIN Wygl_System_WappaySetting b ON a.WXPay=b.ID ";
            sql += @" WHERE a.PrecinctShortName=@PrecinctShortName ";
            DataTable dt = new DataTable();
            DataSource.Query(conn, sql, list, dt);
            if (dt != null)
            {
                if (dt.Rows.Count > 0)
                {
                    SellerEmail = PublicFuction.CNullToStr(dt.Rows[0]["WXAccount"]);
                    APPID = PublicFuction.CNullToStr(dt.Rows[0]["AppID"]);
                    MCHID = PublicFuction.CNullToStr(dt.Rows[0]["AppSecret"]);
                    KEY = PublicFuction.CNullToStr(dt.Rows[0]["PrivateKey"]);
                }
            }
        }

        /// <summary>
        /// 获取通联所有账号配置
        /// </summary>
        /// <param name="precinctShortName"></param>
        /// <param name="sellerUserId"></param>
        /// <param name="rulesID"></param>
        public void GetWappaySetting(string precinctShortName, out string sellerUserId, out string rulesID)
        {
            // Follows SubPrecinctConfig.AllInPay to a WappaySetting row. sellerUserId comes from
            // its AllInUUID column and rulesID from PartitionID; both stay empty when the project
            // has no link.
            string connString = PublicFuction.Decrypt(ConfigurationSettings.AppSettings["ConnectionString"].ToString());
            SqlConnection conn = new SqlConnection(connString);
            sellerUserId = string.Empty;
            rulesID = string.Empty;
            ParameterList list = new ParameterList();
            list.addParameter("@PrecinctShortName", SqlDbType.VarChar, 1000, precinctShortName);
            string sql = string.Empty;
            sql = @" SELECT top 1 b.* FROM Wygl_System_SubPrecinctConfig a ";
            sql += @" INNER JOIN Wygl_System_WappaySetting b ON a.AllInPay=b.ID ";
            sql += @" WHERE a.PrecinctShortName=@PrecinctShortName ";
            DataTable dt = new DataTable();
            DataSource.Query(conn, sql, list, dt);
            if (dt != null)
            {
                if (dt.Rows.Count > 0)
                {
                    sellerUserId = PublicFuction.CNullToStr(dt.Rows[0]["AllInUUID"]);
                    rulesID = PublicFuction.CNullToStr(dt.Rows[0]["PartitionID"]);
                }
            }
        }

        public string GetBizBuyerUserId(string ContractNoList, int isUsingDBAccess, string precinctShortName)
        {
            StringBuilder sbSQL = new StringBuilder();
            // Empty input returns an empty string without touching a database. Only the first
            // entry of the comma list is used, so "C01,C02" looks up C01 alone.
            if (string.IsNullOrEmpty(ContractNoList))
            {
                return "";
            }
            string[] conlist = ContractNoList.Split(',');
            string con = conlist[0];

            // Runs three steps in one batch: the highest Wygl_Charge_Alipay ID for the contract,
            // the ChargeDetailID linked to that record, and the CustomerID of that charge detail.
            // If any step finds nothing, the variable stays NULL and the final SELECT returns no
            // rows, which maps to an empty string below.
            sbSQL.AppendLine(@"DECLARE @ChargeDetalID BIGINT,@AlipayID BIGINT");
            sbSQL.AppendLine(@"SELECT @AlipayID=MAX(ID) FROM Wygl_Charge_Alipay WITH (NOLOCK) ");
            sbSQL.AppendLine(@"WHERE ContractNo = @ContractNo GROUP BY ContractNo");
            sbSQL.AppendLine(@"SELECT @ChargeDetalID=a.ChargeDetailID");
            sbSQL.AppendLine(@"FROM dbo.Wygl_Charge_AlipayRelation a WITH (NOLOCK)");
            sbSQL.AppendLine(@"INNER JOIN dbo.Wygl_Charge_Alipay b WITH (NOLOCK) ON a.AlipayID=b.ID");
            sbSQL.AppendLine(@"WHERE b.ID=@AlipayID");
            sbSQL.AppendLine(@"SELECT CustomerID FROM dbo.Wygl_Charge_CustomerChargeDetail WHERE ID=@ChargeDetalID");

            ParameterList list = new ParameterList();
            list.addParameter("@ContractNo", SqlDbType.VarChar, 0, con);

            DataTable ctb = new DataTable();

            if (isUsingDBAccess == 0)
            {
                // Non-partition mode runs the batch on the default DataSource and does not need a
                // short name.
                DataSource.Query(sbSQL.ToString(), list, ctb);
            }
            else
            {
                String subConnString = string.Empty;

                // In partition mode, a missing short name or route returns an empty string instead
                // of throwing, unlike AddOrder and QueryPreCreate.
                if (string.IsNullOrEmpty(precinctShortName))
                {
                    return "";
                }

                if (HttpRuntime.Cache[precinctShortName] == null)
                {
                    subConnString = SubConnStringRoute(precinctShortName);
                    if (string.IsNullOrEmpty(subConnString))
                    {
                        return "";
                    }
                }
                else
                {
                    subConnString = HttpRuntime.Cache[precinctShortName].ToString();
                }
                SqlConnection conn = new SqlConnection(PublicFuction.Decrypt(subConnString));
                DataSource.Query(conn, sbSQL.ToString(), list, ctb);
            }
            if (ctb != null && ctb.Rows.Count > 0)
            {

                return PublicFuction.CNullToStr(ctb.Rows[0]["CustomerID"]);
            }

            return "";
        }

        /// <summary>
        /// 添加日志(DEBUG模式)
        /// </summary>
        /// <param name="msg">日志信息</param>
        public void AddLog(string msg)
        {
            AddLog(msg, 1);
        }

        /// <summary>
        /// 添加日志
        /// </summary>
        /// <param name="msg">日志信息</param>
        /// <param name="logLevel">日志等级,1=调试日志,2=普通日志</param>
        public void AddLog(string msg, int logLevel)
        {
            // Level 1 goes to LogDebugTime and level 2 to LogMessage; any other level is dropped
            // without logging anything.
            if (logLevel == 1)
            {
                dbLog.LogDebugTime(msg);
            }
            else if (logLevel == 2)
            {
                dbLog.LogMessage(msg);
            }
        }

        /// <summary>
        /// 记录初始化失败日志
        /// </summary>
        /// <param name="msg"></param>
        public static void InsertLog(string msg)
        {
            // Creates a new DBLogger on each call, because this static method is used by the
            // static config readers and has no instance field to reach.
            ILogger dbLog = new DBLogger();
            dbLog.LogMessage(msg);
        }

        #region 私有方法
        /// <summary>
        /// 查询指定合同是否存在订单
        /// </summary>
        /// <param name="ContractNos"></param>
        /// <returns></returns>
        public string CheckOrder(string ContractNos)
        {
            string Nos = "";
            ParameterList list = new ParameterList();
            // Builds one parameter per contract so the IN list stays parameterized; "A,B" gives
            // "@ContractNo0,@ContractNo1" once the trailing comma is cut. Split always returns at
            // least one element, so the list is never empty. An empty input yields one parameter
            // with an empty value, and a null input throws on Split.
            string[] str = ContractNos.Split(',');
            for (int i = 0; i < str.Length; i++)
            {
                Nos += "@ContractNo" + i + ",";
                list.addParameter("@ContractNo" + i, SqlDbType.VarChar, 0, str[i]);
            }
            if (Nos.Length > 0)
            {
                Nos = Nos.Substring(0, Nos.Length - 1);
            }
            // Only Alipay rows with OrderID above 0 and a non-null UpdateDate count. The newest of
            // them across all listed contracts is returned.
            string sql = "select top 1 UpdateDate from  Wygl_Charge_Alipay with(nolock) where OrderID>0 and ContractNo in (" + Nos + ") and UpdateDate is not null order by UpdateDate desc";

            DataTable dt = new DataTable();
            DataSource.Query(sql, list, dt);
            if (dt.Rows.Count > 0)
            {
                // AddOrder parses this fixed yyyy-MM-dd HH:mm:ss string back with CNullToDate. An
                // empty string means no qualifying row exists.
                return PublicFuction.CNullToDate(dt.Rows[0]["UpdateDate"]).ToString("yyyy-MM-dd HH:mm:ss");
            }
            return "";
        }

        /// <summary>
        /// 查询指定合同是否存在订单
        /// </summary>
        /// <param name="ContractNos"></param>
        /// <returns></returns>
        public string CheckOrder(string ContractNos, SqlConnection conn)
        {
            // Same placeholder building and result format as the overload above. Only the
            // connection differs, so AddOrder can check the partition that will hold the new
            // order.
            string Nos = "";
            ParameterList list = new ParameterList();
            string[] str = ContractNos.Split(',');
            for (int i = 0; i < str.Length; i++)
            {
                Nos += "@ContractNo" + i + ",";
                list.addParameter("@ContractNo" + i, SqlDbType.VarChar, 0, str[i]);
            }
            if (Nos.Length > 0)
            {
                Nos = Nos.Substring(0, Nos.Length - 1);
            }
            string sql = "select top 1 UpdateDate from  Wygl_Charge_Alipay with(nolock) where OrderID>0 and ContractNo in (" + Nos + ") and UpdateDate is not null order by UpdateDate desc";

            DataTable dt = new DataTable();
            DataSource.Query(conn, sql, list, dt);
            if (dt.Rows.Count > 0)
            {
                return PublicFuction.CNullToDate(dt.Rows[0]["UpdateDate"]).ToString("yyyy-MM-dd HH:mm:ss");
            }
            return "";
        }

        /// <summary>
        /// 查询订单状态
        /// </summary>
        /// <param name="orderNo"></param>
        /// <returns> OrderStatus(0:已创建;2:处理中;4:已完成:6、支付失败;)</returns>
        public int QueryPreCreate(string orderNo, string precinctShortName, int isUsingDBAccess)
        {
            DataTable dataTable = new DataTable();
            // Looks up the order by number and returns its OrderStatus. A missing row returns 0,
            // the same value the status list gives for a created order, so this result alone
            // cannot tell a missing order from a new one.
            string sql = "select *from  Wygl_Charge_Orders where OrderNo=@OrderNo";
            ParameterList list = new ParameterList();
            list.addParameter("@OrderNo", SqlDbType.VarChar, 100, orderNo);

            if (isUsingDBAccess == 0)
            {
                DataSource.Query(sql, list, dataTable);
            }
            else
            {
                String subConnString = string.Empty;

                // With an empty short name the default database is queried and its status is
                // returned without the partitioned lookup.
                if (string.IsNullOrEmpty(precinctShortName))
                {
                    DataSource.Query(sql, list, dataTable);
                    return dataTable.Rows.Count > 0 ? PublicFuction.CNullToInt(dataTable.Rows[0]["OrderStatus"]) : 0;
                }

                // Routing matches AddOrder: the cache first, then SubConnStringRoute. A short name
                // with no route throws.
                if (HttpRuntime.Cache[precinctShortName] == null)
                {
                    subConnString = SubConnStringRoute(precinctShortName);
                    if (string.IsNullOrEmpty(subConnString))
                    {
                        throw new Exception("该项目简称为配置连接信息");
                    }
                }
                else
                {
                    subConnString = HttpRuntime.Cache[precinctShortName].ToString();
                }
                SqlConnection conn = new SqlConnection(PublicFuction.Decrypt(subConnString));
                DataSource.Query(conn, sql, list, dataTable);
            }

            if (dataTable.Rows.Count > 0)
            {
                return PublicFuction.CNullToInt(dataTable.Rows[0]["OrderStatus"]);
            }

            return 0;
        }
        /// <summary>
        /// 分库配置数据库连接串路由
        /// </summary>
        /// <param name="DBID"></param>
        /// <returns></returns>
        private string SubConnStringRouteByDBID(string DBID)
        {
            // Uses the same routing database as SubConnStringRoute, but matches directly on DBID.
            // It returns the stored, still-encrypted ConnString or an empty string, which AddOrder
            // and GetParkingCloudChargeName turn into an exception.
            string connString = PublicFuction.Decrypt(ConfigurationSettings.AppSettings["ConnectionString"].ToString());
            SqlConnection conn = new SqlConnection(connString);
            string dbConnString = "";//分区数据库连接串
            string sql = @"SELECT ConnString FROM Wygl_System_SubConnConfig WHERE DBID=@DBID";
            ParameterList list = new ParameterList();
            list.addParameter("@DBID", SqlDbType.Int, 0, DBID); 
            DataTable tb = new DataTable();
            DataSource.Query(conn, sql, list, tb);
            if (tb != null && tb.Rows.Count > 0)
            {
                dbConnString = PublicFuction.CNullToStr(tb.Rows[0]["ConnString"]);
            }
            return dbConnString;
        }

        public void AddOrderSubInfo(string OrderNo, int DBID)
        {
            // Every exception, including a missing app setting or a failed connection, is
            // swallowed, so the caller gets no signal when the record is not written.
            try
            {
                // Runs Charge_API_ChargeOrderSubInfo in the routing database with the order
                // number, the current user and the partition ID.
                string connString = PublicFuction.Decrypt(ConfigurationSettings.AppSettings["ConnectionString"].ToString());
                SqlConnection conn = new SqlConnection(connString);

                ParameterList list = new ParameterList();
                list.addParameter("@OrderNo", SqlDbType.VarChar, 100, OrderNo);
                list.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
                list.addParameter("@DBID", SqlDbType.Int, 0, DBID);

                DataTable orderTable = new DataTable();
                DataSource.RunProc(conn, "Charge_API_ChargeOrderSubInfo", list, orderTable);
            }
            catch (Exception)
            {}
        }

        /// <summary>
        /// 分库配置数据库DBID路由
        /// </summary>
        /// <param name="precinctShortName"></param>
        /// <returns></returns>
        public int SubDBIDRoute(string precinctShortName)
        {
            // Returns the DBID of the project's partition, or 0 when the project has no
            // SubPrecinctConfig row or its SubConnConfigID matches no config row. AddOrder passes
            // that 0 to AddOrderSubInfo unchanged.
            string connString = PublicFuction.Decrypt(ConfigurationSettings.AppSettings["ConnectionString"].ToString());
            SqlConnection conn = new SqlConnection(connString);
            int DBID = 0;//分区数据库编号
            // The outer match is on DBID, the same as SubConnStringRoute uses for this subquery.
            string sql = @"SELECT DBID FROM Wygl_System_SubConnConfig
                            WHERE DBID = (
	                            SELECT TOP 1 SubConnConfigID FROM Wygl_System_SubPrecinctConfig WHERE PrecinctShortName = @PrecinctShortName
                            )";
            ParameterList list = new ParameterList();
            list.addParameter("@PrecinctShortName", SqlDbType.VarChar, 500, precinctShortName);
            DataTable tb = new DataTable();
            DataSource.Query(conn, sql, list, tb);
            if (tb.Rows.Count > 0)
            {
                DBID = PublicFuction.CNullToInt(tb.Rows[0]["DBID"]);
            }
            return DBID;
        }
        #endregion

        public void GetWXpaySetting(long parkCode, out string SellerEmail, out string APPID, out string MCHID, out string KEY, out string precinctShortName)
        {
            // Keyed by PrecinctID instead of short name. Returns the project's short name along
            // with the WappaySetting fields linked by WXPay; all outputs stay empty when no row
            // matches.
            string connString = PublicFuction.Decrypt(ConfigurationSettings.AppSettings["ConnectionString"].ToString());
            SqlConnection conn = new SqlConnection(connString);
            string sql = string.Empty;
            SellerEmail = string.Empty;
            APPID = string.Empty;
            MCHID = string.Empty;
            KEY = string.Empty;
            precinctShortName = string.Empty;

            ParameterList list = new ParameterList();
            list.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(parkCode));
            sql = @" SELECT top 1 b.*,a.PrecinctShortName FROM Wygl_System_SubPrecinctConfig a ";
            sql += @" INNER JOIN Wygl_System_WappaySetting b ON a.WXPay=b.ID ";
            sql += @" WHERE a.PrecinctID=@PrecinctID ";
            DataTable dt = new DataTable();
            DataSource.Query(conn, sql, list, dt);
            if (dt.Rows.Count > 0)
            {
                SellerEmail = PublicFuction.CNullToStr(dt.Rows[0]["WXAccount"]);
                APPID = PublicFuction.CNullToStr(dt.Rows[0]["AppID"]);
                MCHID = PublicFuction.CNullToStr(dt.Rows[0]["AppSecret"]);
                KEY = PublicFuction.CNullToStr(dt.Rows[0]["PrivateKey"]);
                precinctShortName = PublicFuction.CNullToStr(dt.Rows[0]["PrecinctShortName"]);
            }
        }

        public void GetZhiFuBaoSetting(long parkCode, out string SellerEmail, out string RSAPublicKey, out string RSAPrivateKey, out string PartnerID, out string AppID, out string precinctShortName)
        {
            // Counterpart of the five-output GetWappaySetting, but keyed by PrecinctID. It follows
            // ZhiFuBao to WappaySetting and also returns the project's short name.
            string connString = PublicFuction.Decrypt(ConfigurationSettings.AppSettings["ConnectionString"].ToString());
            SqlConnection conn = new SqlConnection(connString);
            string sql = string.Empty;
            SellerEmail = string.Empty;
            RSAPublicKey = string.Empty;
            RSAPrivateKey = string.Empty;
            PartnerID = string.Empty;
            AppID = string.Empty;
            precinctShortName = string.Empty;
            ParameterList list = new ParameterList();
            list.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(parkCode));
            sql = @" SELECT top 1 b.*,a.PrecinctShortName  FROM Wygl_System_SubPrecinctConfig a ";
            sql += @" INNER JOIN Wygl_System_WappaySetting b ON a.ZhiFuBao=b.ID ";
            sql += @" WHERE a.PrecinctID=@PrecinctID ";
            DataTable dt = new DataTable();
            DataSource.Query(conn, sql, list, dt);
            if (dt.Rows.Count > 0)
            {
                SellerEmail = PublicFuction.CNullToStr(dt.Rows[0]["ZhiFuBao"]);
                RSAPublicKey = PublicFuction.CNullToStr(dt.Rows[0]["PublicKey"]);
                RSAPrivateKey = PublicFuction.CNullToStr(dt.Rows[0]["PrivateKey"]);
                PartnerID = PublicFuction.CNullToStr(dt.Rows[0]["PartnerID"]);
                AppID = PublicFuction.CNullToStr(dt.Rows[0]["AppID"]);
                precinctShortName = PublicFuction.CNullToStr(dt.Rows[0]["PrecinctShortName"]);
            }
        }

        public void GetParkingCloudChargeName(long parkCode,int DBID, out string ChargeName, out long ChargeID)
        {
            string sql = string.Empty;
            ChargeName = string.Empty;
            ChargeID=0;

            ParameterList list = new ParameterList();
            list.addParameter("@PrecinctID", SqlDbType.BigInt, 0, parkCode);
            // Looks for an executing charge standard whose HouseID equals the park code, that is
            // flagged IsCarInterface, and whose item has ChargeItemTypeID 3. Only the first
            // returned row is used.
            sql = @" select ID,ChargeName from Wygl_Charge_ChargeStandard with(nolock) where IsCarInterface=1 and ChargeItemID in (select ID from Wygl_Charge_ChargeItem with(nolock) where ChargeItemTypeID=3) and IsExecuting=1 and HouseID=@PrecinctID ";
            DataTable dt = new DataTable();

            // Only a DBID above 1 routes to a partition; 0 and 1 both query the default
            // DataSource. For example, DBID 4 with no SubConnConfig row throws, while DBID 1 never
            // looks one up.
            if (PublicFuction.CNullToInt(DBID) > 1)
            {
                string dbConnString = SubConnStringRouteByDBID(DBID.ToString());
                if (dbConnString == "") throw new Exception("参数[分区数据库编号]未找到对应的分区数据库链接");
                SqlConnection subDbConn = new SqlConnection(PublicFuction.Decrypt(dbConnString));

                DataSource.Query(subDbConn, sql, list, dt);
            }
            else
            {
                DataSource.Query(sql, list, dt);
            }
            // If no standard matches, ChargeName stays empty and ChargeID stays 0.
            if (dt.Rows.Count > 0)
            {
                ChargeName = PublicFuction.CNullToStr(dt.Rows[0]["ChargeName"]);
                ChargeID= PublicFuction.CNullToInt64(dt.Rows[0]["ID"]);
            }
        }

        public ReturnCode AddParkingCloudOrder(string PartnerAccount, string orderNo, string carNo, long parkCode, string subject, string orderAddress, long ChargeID, decimal orderAmount, int PayType)
        {
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@OrderNo", SqlDbType.VarChar, 100, orderNo);
            parameterList.addParameter("@CarNo", SqlDbType.VarChar, 100, carNo);
            parameterList.addParameter("@PartnerAccount", SqlDbType.VarChar, 0, PartnerAccount);
            // The park code is sent as @HouseID, the same column GetParkingCloudChargeName and
            // GetParkingCloudInfo use for the park.
            parameterList.addParameter("@HouseID", SqlDbType.BigInt, 0, parkCode);
            parameterList.addParameter("@ChargeID", SqlDbType.BigInt, 0, ChargeID);
            parameterList.addParameter("@SubjectName", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(subject));
            parameterList.addParameter("@OrderAddress", SqlDbType.VarChar, 200, PublicFuction.CNullToStr(orderAddress));
            parameterList.addParameter("@OrderAmount", SqlDbType.Decimal, 20, PublicFuction.CNullToDec(orderAmount));
            parameterList.addParameter("@PayType", SqlDbType.TinyInt, 0, PayType);
            parameterList.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);

            ReturnCode rc = new ReturnCode();
			DataTable dtb = new DataTable();
            // Always runs on the default DataSource. A negative Code gets a fallback message,
            // which is replaced by the first cell of the first returned row when the procedure
            // returned one. A non-negative Code keeps the procedure's own message.
            rc = DataSource.RunProc("Charge_API_AddParkingCloudDHOrder", parameterList,dtb);
            if (rc.Code < 0)
            {
                rc.Message = "插入订单失败(-101)";
				if(dtb.Rows.Count>0)
				  {
                   rc.Message = PublicFuction.CNullToStr(dtb.Rows[0][0]);                       
                  }
            }
            return rc;
        }

        public void GetParkingCloudInfo(string OrderNo, out string payAmount, out string carNo, out long parkCode)
        {
            string sql = string.Empty;

            payAmount = "0";
            carNo = "";
            parkCode = 0;

            ParameterList list = new ParameterList();
            list.addParameter("@OrderNo", SqlDbType.VarChar, 0, OrderNo);
            // Reads the parking order from the default DataSource. ReceivableMoney is returned as
            // text through CNullToStr, and a missing order throws rather than leaving the defaults
            // in place.
            sql = @" select ReceivableMoney,HouseID,CarNum from Wygl_Charge_ParkingCloudDH with(nolock) where OrderNo=@OrderNo ";
            DataTable dt = new DataTable();
            DataSource.Query(sql, list, dt);
            if (dt.Rows.Count > 0)
            {
                carNo = PublicFuction.CNullToStr(dt.Rows[0]["CarNum"]);
                payAmount = PublicFuction.CNullToStr(dt.Rows[0]["ReceivableMoney"]);
                parkCode = PublicFuction.CNullToInt64(dt.Rows[0]["HouseID"]);
            }
            else
            {
                throw new Exception("停车云订单[" + OrderNo + "]在系统中不存在");
            }
        }

        /// <summary>
        /// 获取微信支付标题
        /// </summary>
        /// <param name="orderNo">订单编号</param>
        /// <returns></returns>
        public string getWXpaySubject(string orderNo, string precinctShortName, int isUsingDBAccess)
        {
            string sql = "select OrderName from Wygl_Charge_Orders where OrderNo = @OrderNo";
            DataTable dataTable = new DataTable();
            ParameterList param = new ParameterList();
            param.addParameter("@OrderNo", SqlDbType.VarChar, 50, orderNo);
            // Returns the order's OrderName, or an empty string when the order is not found in the
            // chosen database.
            if (isUsingDBAccess == 0)
            {
                DataSource.Query(sql, param, dataTable);
            }
            else
            {
                String subConnString = string.Empty;
                
                // Unlike AddOrder and QueryPreCreate, there is no empty-short-name shortcut here.
                // The short name goes straight to the cache and routing lookup, and a name with no
                // route throws.
                if (HttpRuntime.Cache[precinctShortName] == null)
                {
                    subConnString = SubConnStringRoute(precinctShortName);
                    if (string.IsNullOrEmpty(subConnString))
                    {
                        throw new Exception("该项目简称为配置连接信息");
                    }
                }
                else
                {
                    subConnString = HttpRuntime.Cache[precinctShortName].ToString();
                }
                SqlConnection conn = new SqlConnection(PublicFuction.Decrypt(subConnString));
                DataSource.Query(conn, sql, param, dataTable);
            }
            
            string name = string.Empty;
            if (dataTable != null && dataTable.Rows.Count > 0)
            {
                name = PublicFuction.CNullToStr(dataTable.Rows[0]["OrderName"]);
            }
            return name;
        }
    }
}
