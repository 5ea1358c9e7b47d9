/*
 * Sends charge-related stored procedure calls to one of two places: the main database through
 * DataSource, or a partition database whose encrypted connection string is looked up in the main
 * database's configuration tables. The calls cover prepayment lookup and save, payment
 * cancellation, charge standard queries and temporary payment entry. Several methods share the
 * same steps. First, for one specific company ID with partition access on and no DBID,
 * main-database customer and house IDs are swapped for partition IDs, and a DBID is taken through
 * GetSubCustomerID and GetSubHouseID. Next a ParameterList is built. Finally the procedure runs on
 * the default connection or on a new SqlConnection made from the decrypted partition string. The
 * DBID found in the first step decides the route, so that step has to run before the routing
 * check. One QueryChargeItem overload queries every listed partition and merges the results,
 * marking each row with its source through AddColumn and UniteDataTable.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Ado;
using COSystemLib.Model.Business;
using System.Collections.Generic;
using System.Web;

using WyglClass.Charge;
using WyglClass.LandLord;
using System.Linq;
using SzfsWebserviceV2Api;

namespace WyglClass.Charge
{
    public partial class ChargeDao
    {
        #region 预缴费登记
        /// <summary>
        /// 预缴费登记查询
        /// </summary>
        /// <returns></returns>
        public DataTable ChargePrePaymentSearch(long PrecinctID, long CustomerID, long houseID, string houseName, string houseShortName, int UsingDBAccess, string DBID, out int code)
        {
            //特殊处理,如果是客户id或房间id那么需要转换成对应库中的id
            if (SystemCompany.Company.CompanyID == 172 && UsingDBAccess > 0 && PublicFuction.CNullToInt(DBID) == 0)
            {
                // A positive customer ID is replaced by its partition ID, and the partition number
                // comes from the same row. If the lookup returns no row, the ID and DBID stay as
                // they are, and the call later goes to the main database with the original ID.
                if (CustomerID > 0)
                {
                    DataTable dt = GetSubCustomerID(CustomerID);
                    if (dt.Rows.Count > 0)
                    {
                        CustomerID = PublicFuction.CNullToInt64(dt.Rows[0]["SubCustomerInfoID"]);
                        DBID = PublicFuction.CNullToInt(dt.Rows[0]["DBID"]).ToString();
                    }
                }

                // The house lookup runs after the customer lookup, so when both match, the DBID
                // from the house row replaces the one from the customer row. For example, customer
                // row DBID 2 and house row DBID 3 send the call to partition 3.
                if (houseID > 0)
                {
                    DataTable dt = GetSubHouseID(PublicFuction.CNullToStr(houseID));
                    if (dt.Rows.Count > 0)
                    {
                        houseID = PublicFuction.CNullToInt64(dt.Rows[0]["SubHouseID"]);
                        DBID = PublicFuction.CNullToInt(dt.Rows[0]["DBID"]).ToString();
                    }
                }
            }
            // Parameters are built only after translation, so the procedure receives the partition
            // IDs whenever a lookup matched.
            ParameterList para = new ParameterList();

            para.addParameter("@HouseID", SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(houseID));
            para.addParameter("@CustomerID", SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(CustomerID));

            para.addParameter("@HouseName", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(houseName));
            para.addParameter("@HouseShortName", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(houseShortName));
            para.addParameter("@PrecinctID", SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(PrecinctID)); //需要根据项目查询客户

            DataTable table = new DataTable();
            ReturnCode rc = new ReturnCode();

            // The main database is used when partition access is off, or when DBID still converts
            // to 0 after translation. Every other case goes to the partition connection below.
            if (UsingDBAccess == 0 || PublicFuction.CNullToInt(DBID) == 0)
            {
                rc = DataSource.RunProc("Charge_API_GetPrePayment", para, table);
            }
            else
            {
                string SubConnString = string.Empty;
                if (PublicFuction.CNullToInt(DBID) > 0)
                {
                    // The lookup returns an empty string when no configuration row has this DBID.
                    // That case is raised as an exception here, so no connection is opened with an
                    // empty string.
                    SubConnString = this.SubConnStringRouteByDBID(DBID);
                    if (SubConnString == "")
                        throw new Exception("参数[分区数据库编号]未找到对应的分区数据库链接");
                }
                // Stored connection strings are encrypted and must pass through Decrypt before
                // use. A new SqlConnection is created on every call.
                SqlConnection cn = new SqlConnection(PublicFuction.Decrypt(SubConnString));
                rc = DataSource.RunProc(cn, "Charge_API_GetPrePayment", para, table);

            }

            // Only the numeric result code reaches the caller, through the out parameter. The
            // procedure's result set comes back in the returned table.
            code = rc.Code;

            return table;
        }

        /// <summary>
        /// 预缴费登记保存
        /// </summary>
        /// <param name="houseID">房屋ID</param>
        /// <param name="customerID">客户ID</param>
        /// <param name="chargeItemID">费项ID</param>
        /// <param name="balance">预缴金额</param>
        /// <param name="remark">备注</param>
        /// <param name="billNo">票据号</param>
        /// <param name="SquareTypeID">结算方式</param>
        /// <param name="houseShortName">房间简称</param>
        /// <param name="PayBankName">付款银行名称</param>
        /// <param name="PayBankNo">付款账号</param>
        /// <returns></returns>
        public ReturnCode ChargePrePaymentSave
        (
            long houseID
            , long customerID
            , long chargeItemID
            , decimal balance
            , string remark
            , string billNo
            , int SquareTypeID
            , string houseShortName
            , string PayBankName
            , string PayBankNo
            , int UsingDBAccess
            , string DBID
        )
        {

            //特殊处理,如果是客户id或房间id那么需要转换成对应库中的id
            if (SystemCompany.Company.CompanyID == 172 && UsingDBAccess > 0 && PublicFuction.CNullToInt(DBID) == 0)
            {

                // Same translation as in the search. IDs move to their partition IDs, DBID comes
                // from the matched row, and the house row's DBID wins when both match.
                if (customerID > 0)
                {
                    DataTable dt = GetSubCustomerID(customerID);
                    if (dt.Rows.Count > 0)
                    {
                        customerID = PublicFuction.CNullToInt64(dt.Rows[0]["SubCustomerInfoID"]);
                        DBID = PublicFuction.CNullToInt(dt.Rows[0]["DBID"]).ToString();
                    }
                }

                if (houseID > 0)
                {
                    DataTable dt = GetSubHouseID(PublicFuction.CNullToStr(houseID));
                    if (dt.Rows.Count > 0)
                    {
                        houseID = PublicFuction.CNullToInt64(dt.Rows[0]["SubHouseID"]);
                        DBID = PublicFuction.CNullToInt(dt.Rows[0]["DBID"]).ToString();
                    }
                }
            }

            // The operator passed to the procedure is the logged-in SystemUsers.UserID, not a
            // method parameter.
            ParameterList para = new ParameterList();

            para.addParameter("@HouseID", SqlDbType.BigInt, 8, houseID);
            para.addParameter("@CustomerID", SqlDbType.BigInt, 8, customerID);
            para.addParameter("@ChargeItemID", SqlDbType.BigInt, 8, chargeItemID);

            para.addParameter("@Balance", SqlDbType.Decimal, 14, balance);
            para.addParameter("@Remark", SqlDbType.VarChar, 250, remark);
            para.addParameter("@BillNo", SqlDbType.VarChar, 255, billNo);

            para.addParameter("@HouseShortName", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(houseShortName));
            // SquareTypeID is passed through unchanged here, including 0. ChargePaymentTempAdd
            // instead maps 0 to 1.
            para.addParameter("@SquareTypeID", SqlDbType.Int, 0, PublicFuction.CNullToInt(SquareTypeID));
            para.addParameter("@PayBankName", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(PayBankName));
            para.addParameter("@PayBankNo", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(PayBankNo));
            //操作人
            para.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataTable table = new DataTable();
            ReturnCode rc = new ReturnCode();

            // As in the search, a zero DBID with partition access turned on falls back to the
            // main database.
            if (UsingDBAccess == 0 || PublicFuction.CNullToInt(DBID) == 0)
            {
                // Main-database route, used when no partition number was given or found.
                rc = DataSource.RunProc("Charge_API_SavePrePayment", para, table);
            }
            else
            {
                string SubConnString = string.Empty;
                if (PublicFuction.CNullToInt(DBID) > 0)
                {
                    // The DBID is positive here. A missing configuration row becomes an exception
                    // before any connection is made.
                    SubConnString = this.SubConnStringRouteByDBID(DBID);
                    if (SubConnString == "")
                        throw new Exception("参数[分区数据库编号]未找到对应的分区数据库链接");
                }
                SqlConnection cn = new SqlConnection(PublicFuction.Decrypt(SubConnString));
                rc = DataSource.RunProc(cn, "Charge_API_SavePrePayment", para, table);

            }

            // The whole ReturnCode is returned, so the caller sees both code and summary. The
            // procedure's result table is not passed back.
            return rc;
        }
        #endregion

        #region 缴费
        /// <summary>
        /// 缴费作废
        /// </summary>
        /// <param name="contractNo"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        public ReturnCode ChargePayCancel(string contractNo, long userId)
        {
            // Cancellation is keyed only by contract number and always runs on the main database.
            // There is no partition routing.
            ParameterList para = new ParameterList();

            para.addParameter("@ContractNo", SqlDbType.VarChar, 100, contractNo);
            para.addParameter("@UserID", SqlDbType.BigInt, 0, userId);

            DataTable table = new DataTable();
            ReturnCode rc = DataSource.RunProc("Charge_API_ChargeCancel", para, table);
            // On a negative code, the first column of the first result row becomes the summary
            // text, replacing whatever the call set. Non-negative codes leave the ReturnCode
            // unchanged.
            if (rc.Code < 0)
            {
                if (table != null && table.Rows.Count > 0)
                {
                    rc.Summary = PublicFuction.CNullToStr(table.Rows[0][0]);
                }
            }
            return rc;
        }

        /// <summary>
        /// 根据项目简称查询对应分区的数据库链接
        /// </summary>
        /// <param name="precinctShortName">项目简称</param>
        /// <returns>返回相应分区的数据库链接</returns>
        public string SubConnStringRoute(string precinctShortName)
        {
            // The main connection string is read encrypted from the ConnectionString app setting
            // and decrypted. If the key is absent, ToString throws a NullReferenceException.
            string connString = PublicFuction.Decrypt(ConfigurationSettings.AppSettings["ConnectionString"].ToString());

            SqlConnection cn = new SqlConnection(connString);

            string SubconnString = "";
            // The lookup has two steps. The precinct short name gives a SubConnConfigID from the
            // precinct configuration, and that value is matched against the DBID of the connection
            // configuration. TOP 1 has no ORDER BY, so which row wins among duplicate short names
            // is not fixed by the query.
            string sql = @"SELECT ConnString FROM Wygl_System_SubConnConfig with(nolock)
                            WHERE DBID = (
	                            SELECT TOP 1 SubConnConfigID FROM Wygl_System_SubPrecinctConfig with(nolock) WHERE PrecinctShortName = @PrecinctShortName
                            )";

            ParameterList pl = new ParameterList();
            pl.addParameter("@PrecinctShortName", SqlDbType.VarChar, 500, precinctShortName);

            DataTable dt = new DataTable();
            DataSource.Query(cn, sql, pl, dt);
            // The string is returned still encrypted, and callers decrypt it. An empty string
            // means either no precinct row or no matching partition row.
            if (dt != null && dt.Rows.Count > 0)
            {
                SubconnString = PublicFuction.CNullToStr(dt.Rows[0]["ConnString"]);
            }

            return SubconnString;
        }

        /// <summary>
        /// 根据项目简称查询对应分区的数据库编号
        /// </summary>
        /// <param name="precinctShortName">项目简称</param>
        /// <returns>返回相应分区的数据库编号</returns>
        public int SubDBIDRoute(string precinctShortName)
        {
            string connString = PublicFuction.Decrypt(ConfigurationSettings.AppSettings["ConnectionString"].ToString());

            SqlConnection cn = new SqlConnection(connString);

            int DBID = 0;
            // Uses the same two-step lookup as SubConnStringRoute but returns the partition
            // number. The result is 0 when either step finds nothing.
            string sql = @"SELECT DBID FROM Wygl_System_SubConnConfig  with(nolock)
                            WHERE DBID = (
	                            SELECT TOP 1 SubConnConfigID FROM Wygl_System_SubPrecinctConfig  with(nolock) WHERE PrecinctShortName = @PrecinctShortName
                            )";

            ParameterList pl = new ParameterList();
            pl.addParameter("@PrecinctShortName", SqlDbType.VarChar, 500, precinctShortName);

            DataTable dt = new DataTable();
            DataSource.Query(cn, sql, pl, dt);
            if (dt.Rows.Count > 0)
            {
                DBID = PublicFuction.CNullToInt(dt.Rows[0]["DBID"]);
            }
            return DBID;
        }

        /// <summary>
        /// 根据数据库编号查询对应分区的数据库链接
        /// </summary>
        /// <param name="DBID"></param>
        /// <returns></returns>
        private string SubConnStringRouteByDBID(string DBID)
        {
            string connString = PublicFuction.Decrypt(ConfigurationSettings.AppSettings["ConnectionString"].ToString());

            SqlConnection cn = new SqlConnection(connString);

            string SubconnString = "";
            // A direct lookup by partition number. It returns the encrypted connection string, or
            // an empty string when there is no row, and every caller in this class checks for that
            // empty value.
            string sql = "SELECT ConnString FROM Wygl_System_SubConnConfig  with(nolock) WHERE DBID=@DBID";

            ParameterList pl = new ParameterList();
            // DBID arrives as text and is bound to an Int parameter.
            pl.addParameter("@DBID", SqlDbType.Int, 0, DBID);

            DataTable dt = new DataTable();
            DataSource.Query(cn, sql, pl, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                SubconnString = PublicFuction.CNullToStr(dt.Rows[0]["ConnString"]);
            }

            return SubconnString;
        }

        /// <summary>
        /// 查询收费标准
        /// </summary>
        /// <returns></returns>
        public DataTable QueryChargeItem(long HouseID, string HouseName, string PrecinctShortName, int TypeID, long UserID, int UsingDBAccess, string DBID, out int code)
        {
            // The connection string is filled by one of the three routes below and decrypted only
            // just before the procedure runs.
            string SubConnString = "";
            //特殊处理,如果是客户id或房间id那么需要转换成对应库中的id
            if (SystemCompany.Company.CompanyID == 172 && UsingDBAccess > 0 && PublicFuction.CNullToInt(DBID) == 0)
            {

                // Only the house ID is translated here. Unlike the other entry points, no customer
                // lookup runs.
                if (PublicFuction.CNullToStr(HouseID).Length > 0)
                {
                    DataTable dt = GetSubHouseID(HouseID.ToString());
                    if (dt.Rows.Count > 0)
                    {
                        HouseID = PublicFuction.CNullToInt64(dt.Rows[0]["SubHouseID"]);
                        DBID = PublicFuction.CNullToInt(dt.Rows[0]["DBID"]).ToString();
                    }
                }

            }

            ParameterList para = new ParameterList();

            para.addParameter("@HouseID", SqlDbType.BigInt, 8, HouseID);
            para.addParameter("@HouseName", SqlDbType.VarChar, 1000, HouseName);
            para.addParameter("@UserID", SqlDbType.BigInt, 8, UserID);
            para.addParameter("@TypeID", SqlDbType.Int, 0, TypeID);

            DataTable table = new DataTable();
            ReturnCode rc = new ReturnCode();


            // There are three routes. Access off uses the main database. A positive DBID uses that
            // partition. Otherwise the partition is resolved from the precinct short name. A zero
            // DBID with access on does not go straight to the main database as it does in the
            // other methods.
            if (UsingDBAccess == 0)
            {
                rc = DataSource.RunProc("Charge_API_QueryChargeItem", para, table);
            }
            else if (PublicFuction.CNullToInt(DBID) > 0)
            {
                SubConnString = this.SubConnStringRouteByDBID(DBID);
                if (SubConnString == "")
                    throw new Exception("参数[分区数据库编号]未找到对应的分区数据库链接");
                SqlConnection cn = new SqlConnection(PublicFuction.Decrypt(SubConnString));
                rc = DataSource.RunProc(cn, "Charge_API_QueryChargeItem", para, table);
            }
            else
            {
                if (!string.IsNullOrEmpty(PrecinctShortName))
                {
                    // The application cache, keyed by precinct short name, is checked before
                    // querying. This method reads the cache but never fills it. A cached value
                    // goes through the same Decrypt at the end, so it has to hold the encrypted
                    // form.
                    if (HttpRuntime.Cache[PrecinctShortName] == null)
                    {
                        SubConnString = SubConnStringRoute(PrecinctShortName);
                    }
                    else
                    {
                        SubConnString = HttpRuntime.Cache[PrecinctShortName].ToString();
                    }

                    // If the given short name finds nothing, a short name is taken from HouseName.
                    // Take the first comma-separated entry, turn "->" into commas, and keep the
                    // first segment. For example, "P1->B2->301,P1->B3->402" gives "P1->B2->301",
                    // then "P1,B2,301", then "P1". With an empty HouseName, the same short name is
                    // retried.
                    if (SubConnString == "")
                    {
                        if (!string.IsNullOrEmpty(HouseName))
                        {
                            string[] arrHouse = HouseName.Split(',');
                            PrecinctShortName = arrHouse[0].Replace("->", ",").Split(',')[0];
                        }

                        if (HttpRuntime.Cache[PrecinctShortName] == null)
                        {
                            SubConnString = SubConnStringRoute(PrecinctShortName);
                        }
                        else
                        {
                            SubConnString = HttpRuntime.Cache[PrecinctShortName].ToString();
                        }

                        // A second failure raises an exception that names the short name last
                        // tried.
                        if (SubConnString == "")
                        {
                            throw new Exception("项目简称:[" + PrecinctShortName + "]未找到对应的分区数据库链接");
                        }
                    }
                }
                else
                {
                    // With no short name given, one is taken from HouseName using the same
                    // first-entry, first-segment rule.
                    if (!string.IsNullOrEmpty(HouseName))
                    {
                        string[] arrHouse = HouseName.Split(',');
                        PrecinctShortName = arrHouse[0].Replace("->", ",").Split(',')[0];
                    }

                    // If no short name can be found, for example an empty HouseName or one
                    // starting with "->", the query runs on the main database and returns early.
                    // This is the only path in this method that falls back with access on.
                    if (string.IsNullOrEmpty(PrecinctShortName))
                    {
                        rc = DataSource.RunProc("Charge_API_QueryChargeItem", para, table);
                        code = rc.Code;
                        return table;
                    }
                    if (HttpRuntime.Cache[PrecinctShortName] == null)
                    {
                        SubConnString = SubConnStringRoute(PrecinctShortName);
                    }
                    else
                    {
                        SubConnString = HttpRuntime.Cache[PrecinctShortName].ToString();
                    }

                    if (SubConnString == "")
                    {
                        throw new Exception("项目简称:[" + PrecinctShortName + "]未找到对应的分区数据库链接");
                    }
                }

                // Reached from both short-name branches, always holding a non-empty encrypted
                // string.
                SqlConnection cn = new SqlConnection(PublicFuction.Decrypt(SubConnString));
                rc = DataSource.RunProc(cn, "Charge_API_QueryChargeItem", para, table);

            }

            code = rc.Code;

            return table;
        }

        /// <summary>
        /// 同步查询客户缴费单位收费标准
        /// </summary>
        /// <param name="HouseID"></param>
        /// <param name="HouseName"></param>
        /// <param name="TypeID"></param>
        /// <param name="UserID"></param>
        /// <param name="DBID"></param>
        /// <param name="LastSyncDateTime"></param>
        /// <param name="MainDataCode"></param>
        /// <param name="IsUsingDBAccess"></param>
        /// <param name="code"></param>
        /// <returns></returns>
        public DataTable QueryChargeItem(long HouseID, string HouseName, int TypeID, long UserID, string DBID, string LastSyncDateTime, string MainDataCode, int IsUsingDBAccess, out int code)
        {
            // dtMain is the returned table. It is filled directly in the single-database and
            // single-partition cases, and built by copying and merging in the all-partitions case.
            DataTable dtMain = new DataTable();
            ReturnCode rc = new ReturnCode();
            //使用单数据库时
            string sql = "";
            // Without partition access, the main database gets the same procedure with the extra
            // sync parameters LastSyncDateTime and MainDataCode.
            if (IsUsingDBAccess == 0)
            {
                ParameterList para = new ParameterList();
                para.addParameter("@HouseID", SqlDbType.BigInt, 8, HouseID);
                para.addParameter("@HouseName", SqlDbType.VarChar, 1000, HouseName);
                para.addParameter("@UserID", SqlDbType.BigInt, 8, UserID);
                para.addParameter("@TypeID", SqlDbType.Int, 0, TypeID);
                para.addParameter("@LastSyncDateTime", SqlDbType.VarChar, 0, LastSyncDateTime);
                para.addParameter("@MainDataCode", SqlDbType.VarChar, 0, MainDataCode);
                rc = DataSource.RunProc("Charge_API_QueryChargeItem", para, dtMain);
            }
            else //分库
            {
                if (PublicFuction.CNullToInt(DBID) == 0)
                {
                    // With no DBID, the partitions are listed from System_ParamValue. ParamValueID
                    // is used as the partition number and ParamValue as the encrypted connection
                    // string. The row with ParamValueID 1 is skipped, and the rest are ordered by
                    // OrderID. This route does not read Wygl_System_SubConnConfig.
                    sql = "select ParamValueID,ParamValue from System_ParamValue with(nolock) where ParamTypeID = 90100585 and ParamValueID<>1  order by OrderID ";
                    DataTable dt = new DataTable();
                    DataSource.Query(sql, null, dt);
                    // If the list is empty, dtMain stays an empty table with no columns, and the
                    // code comes from a newly constructed ReturnCode.
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            int SubConnConfigID = PublicFuction.CNullToInt(dt.Rows[i]["ParamValueID"]);

                            string SubConnString = PublicFuction.CNullToStr(dt.Rows[i]["ParamValue"]);
                            #region
                            // A new ParameterList, result table and connection are made on each
                            // pass, one per partition.
                            ParameterList para = new ParameterList();
                            para.addParameter("@HouseID", SqlDbType.BigInt, 8, HouseID);
                            para.addParameter("@HouseName", SqlDbType.VarChar, 1000, HouseName);
                            para.addParameter("@UserID", SqlDbType.BigInt, 8, UserID);
                            para.addParameter("@TypeID", SqlDbType.Int, 0, TypeID);
                            para.addParameter("@LastSyncDateTime", SqlDbType.VarChar, 0, LastSyncDateTime);
                            para.addParameter("@MainDataCode", SqlDbType.VarChar, 0, MainDataCode);
                            rc = new ReturnCode();
                            DataTable table = new DataTable();
                            SqlConnection cnSub = new SqlConnection(PublicFuction.Decrypt(SubConnString));
                            // rc is overwritten on each pass, so the code returned to the caller
                            // reflects only the last partition queried.
                            rc = DataSource.RunProc(cnSub, "Charge_API_QueryChargeItem", para, table);

                            // Each partition's rows get a SubDBConfigID column holding that
                            // partition's number, so merged rows can be traced to their source.
                            // The ReturnCode from AddColumn is not checked.
                            AddColumn(table, SubConnConfigID);
                            // The first partition's table is copied, with its schema, rows and the
                            // added column, to become dtMain. Every later partition is appended to
                            // that copy.
                            if (i == 0)
                            {
                                dtMain = table.Copy();

                            }
                            else
                            {
                                // Rows are appended only when the column counts match. A partition
                                // whose table has a different number of columns adds no rows and
                                // raises no error.
                                UniteDataTable(table, dtMain);
                            }
                            #endregion
                        }
                    }
                }
                else
                {
                    rc = new ReturnCode();
                    // 根据分库编号查询数据库连接
                    string SubConnString = this.SubConnStringRouteByDBID(DBID);
                    ParameterList para = new ParameterList();
                    para.addParameter("@HouseID", SqlDbType.BigInt, 8, HouseID);
                    para.addParameter("@HouseName", SqlDbType.VarChar, 1000, HouseName);
                    para.addParameter("@UserID", SqlDbType.BigInt, 8, UserID);
                    para.addParameter("@TypeID", SqlDbType.Int, 0, TypeID);
                    para.addParameter("@LastSyncDateTime", SqlDbType.VarChar, 0, LastSyncDateTime);
                    para.addParameter("@MainDataCode", SqlDbType.VarChar, 0, MainDataCode);
                    if (SubConnString == "")
                    {
                        throw new Exception("参数[分区数据库编号]未找到对应的分区数据库链接");
                    }
                    SqlConnection cn = new SqlConnection(PublicFuction.Decrypt(SubConnString));

                    // Results go straight into dtMain, so this route adds no SubDBConfigID column.
                    rc = DataSource.RunProc(cn, "Charge_API_QueryChargeItem", para, dtMain);
                }

            }

            code = rc.Code;
            return dtMain;
        }

        /// <summary>
        /// 源数据列表添加一列,用于区分列表记录来源于哪个库
        /// </summary>
        /// <param name="dt">源数据</param>
        /// <param name="SubDBConfigID">分库编号</param>
        /// <returns></returns>
        public ReturnCode AddColumn(DataTable dt, long SubDBConfigID)
        {
            // A code of 100 means the column was added and filled. If DataColumnCollection.Add
            // throws, for example with a DuplicateNameException when the table already has a
            // SubDBConfigID column, the code becomes -100. A null table also ends as -100, because
            // the exception is caught.
            ReturnCode rc = new ReturnCode();
            rc.Code = 100;
            try
            {
                //对源dt做处理
                long colValue = SubDBConfigID;
                dt.Columns.Add("SubDBConfigID", typeof(long));
                foreach (DataRow dr in dt.Rows)
                {
                    // Every row gets the same value, the partition number passed in.
                    dr["SubDBConfigID"] = colValue;
                }

            }
            catch (Exception)
            {

                rc.Code = -100;
            }

            return rc;
        }
        //合并多个dataTable中的数据,目的到原始dataTable中,注意必须有完全一样的列数
        public void UniteDataTable(DataTable dtFrom, DataTable dtTo)
        {

            int counTo = dtTo.Rows.Count;//到表原始行数
            int count = dtFrom.Rows.Count;//源表行数

            if (count > 0)
            {
                // Columns are matched by count and position, not by name. Values are copied in
                // order, so both tables need the same column order. Three columns on each side
                // pass, while three against four copy nothing.
                if (dtTo.Columns.Count == dtFrom.Columns.Count)
                {
                    // One buffer is reused for all rows. This is possible because
                    // DataRowCollection.Add(object[]) copies the values into the new row.
                    object[] objRow = new object[dtTo.Columns.Count];
                    for (int i = 0; i < count; i++)
                    {
                        // ItemArray builds a fresh array of the source row's values, which is then
                        // copied into the shared buffer.
                        dtFrom.Rows[i].ItemArray.CopyTo(objRow, 0);
                        dtTo.Rows.Add(objRow);
                    }

                }
            }



        }


        public DataTable ChargePaymentTempAdd(long HouseID, long CustomerID, long ChargeID, string CalcStartDate, string CalcEndDate, decimal ChargeSum, string BillNumber, string Remark, int SquareTypeID, long UserID, int IsSplit, string CustomerName, long ServicesID, string houseShortName, string PayBankName, string PayBankNo, int UsingDBAccess, string DBID)
        {
            // Short form. It forwards with OnlyBillNum, PayChannel, IsCarInterface and
            // ChargeItemID all set to 0, and AutoID set to an empty string.
            return ChargePaymentTempAdd(HouseID, CustomerID, ChargeID, CalcStartDate, CalcEndDate, ChargeSum, BillNumber, Remark, SquareTypeID, UserID, IsSplit, CustomerName, ServicesID, houseShortName, PayBankName, PayBankNo, UsingDBAccess, DBID, 0, 0, 0, 0, "");
        }

        /// <summary>
        /// 新增缴费数据到临时库
        /// </summary>
        /// <param name="HouseID">房间ID</param>
        /// <param name="CustomerID">客户ID</param>
        /// <param name="ChargeID">费用ID</param>
        /// <param name="CalcStartDate">计算开始日期</param>
        /// <param name="CalcEndDate">计算结束日期</param>
        /// <param name="ChargeSum">费用实际金额</param>
        /// <param name="BillNumber">票据编号</param>
        /// <param name="Remark">备注</param>
        /// <param name="SquareTypeID">结算方式ID</param>
        /// <param name="UserID">操作员账号</param>
        /// <param name="IsSplit">是否财务拆分</param>
        /// <param name="CustomerName">客户姓名</param>
        /// <param name="ServicesID">物业公司ID(预留)</param>
        /// <param name="houseShortName">房间简称</param>
        /// <param name="PayBankName">付款银行名称</param>
        /// <param name="PayBankNo">付款账号</param>
        ///  <param name="IsCarInterface">是否是车牌接口调用的</param>
        /// <param name="OnlyBillNum">只将票据号唯一化</param>
        /// <param name="PayChannel">支付渠道: 1现金 2银联 3银联代收 4支付宝 5微信 6交通银行微信 7交通银行支付宝 11招行微信 12招行支付宝 21网银 22现金/POS机 23转账打款 30预收款</param>
        /// <returns></returns>
        public DataTable ChargePaymentTempAdd(long HouseID, long CustomerID, long ChargeID, string CalcStartDate, string CalcEndDate, decimal ChargeSum, string BillNumber, string Remark, int SquareTypeID, long UserID, int IsSplit, string CustomerName, long ServicesID, string houseShortName, string PayBankName, string PayBankNo, int UsingDBAccess, string DBID, int OnlyBillNum, int PayChannel, int IsCarInterface, long ChargeItemID, string AutoID = "")
        {
            //特殊处理,如果是客户id或房间id那么需要转换成对应库中的id
            if (SystemCompany.Company.CompanyID == 172 && UsingDBAccess > 0 && PublicFuction.CNullToInt(DBID) == 0)
            {
                // Same translation as the other entry points. The house row's DBID wins over the
                // customer row's when both match.
                if (CustomerID > 0)
                {
                    DataTable dt = GetSubCustomerID(CustomerID);
                    if (dt.Rows.Count > 0)
                    {
                        CustomerID = PublicFuction.CNullToInt64(dt.Rows[0]["SubCustomerInfoID"]);
                        DBID = PublicFuction.CNullToInt(dt.Rows[0]["DBID"]).ToString();
                    }
                }

                if (HouseID > 0)
                {
                    DataTable dt = GetSubHouseID(PublicFuction.CNullToStr(HouseID));
                    if (dt.Rows.Count > 0)
                    {
                        HouseID = PublicFuction.CNullToInt64(dt.Rows[0]["SubHouseID"]);
                        DBID = PublicFuction.CNullToInt(dt.Rows[0]["DBID"]).ToString();
                    }
                }
            }

            DataTable tb = new DataTable();
            ReturnCode returnCode = new ReturnCode();

            // Any failure, including the code checks below, is rethrown as a plain Exception
            // carrying only the message. Callers never see the original exception type or stack
            // trace.
            try
            {
                #region 缴费数据写入临时缴费表
                ParameterList para = new ParameterList();

                para.addParameter("@HouseID", SqlDbType.BigInt, 0, HouseID);
                para.addParameter("@CustomerID", SqlDbType.BigInt, 0, CustomerID);
                para.addParameter("@ChargeID", SqlDbType.BigInt, 0, ChargeID);
                // ShouldChargeDate and OperatorDate are always today's date in yyyy-MM-dd form. An
                // empty CalcStartDate or CalcEndDate also defaults to today.
                para.addParameter("@ShouldChargeDate", SqlDbType.VarChar, 10, DateTime.Now.ToString("yyyy-MM-dd"));
                para.addParameter("@CalcStartDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(CalcStartDate) == "" ? DateTime.Now.ToString("yyyy-MM-dd") : CalcStartDate);
                para.addParameter("@CalcEndDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(CalcEndDate) == "" ? DateTime.Now.ToString("yyyy-MM-dd") : CalcEndDate);
                para.addParameter("@OperatorDate", SqlDbType.VarChar, 10, DateTime.Now.ToString("yyyy-MM-dd"));
                para.addParameter("@ChargeSum", SqlDbType.Money, 0, ChargeSum);
                para.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);
                para.addParameter("@BillNumber", SqlDbType.VarChar, 360, BillNumber);
                // A SquareTypeID of 0 is sent as 1, and other values pass unchanged. So 0 becomes
                // 1, while 3 stays 3.
                para.addParameter("@SquareTypeID", SqlDbType.Int, 0, SquareTypeID == 0 ? 1 : SquareTypeID);
                para.addParameter("@Remark", SqlDbType.VarChar, 360, Remark);
                para.addParameter("@IsSplit", SqlDbType.Int, 0, IsSplit);
                para.addParameter("@CustomerName", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerName));
                para.addParameter("@HouseShortName", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(houseShortName));
                para.addParameter("@PayBankName", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(PayBankName));
                para.addParameter("@PayBankNo", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(PayBankNo));
                para.addParameter("@ServicesID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ServicesID));
                para.addParameter("@OnlyBillNum", SqlDbType.Int, 0, OnlyBillNum);
                para.addParameter("@PayChannel", SqlDbType.Int, 0, PayChannel);
                para.addParameter("@ChargeItemID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ChargeItemID));
                para.addParameter("@IsCarInterface", SqlDbType.Int, 0, PublicFuction.CNullToInt(IsCarInterface));
                // AutoID is sent twice, once as @AutoID and once as @CarNum.
                para.addParameter("@AutoID", SqlDbType.VarChar, 50, AutoID);
                para.addParameter("@CarNum", SqlDbType.VarChar, 50, AutoID);
                // Same routing as the prepayment methods. The main database is used when access is
                // off or DBID converts to 0, and the DBID's partition is used otherwise.
                if (UsingDBAccess == 0 || PublicFuction.CNullToInt(DBID) == 0)
                {
                    returnCode = DataSource.RunProc("Charge_API_ChargePaymentTempAdd", para, tb);
                }
                else
                {
                    string SubConnString = string.Empty;
                    if (PublicFuction.CNullToInt(DBID) > 0)
                    {
                        SubConnString = this.SubConnStringRouteByDBID(DBID);
                        if (SubConnString == "")
                            throw new Exception("参数[分区数据库编号]未找到对应的分区数据库链接");
                    }
                    SqlConnection cn = new SqlConnection(PublicFuction.Decrypt(SubConnString));
                    returnCode = DataSource.RunProc(cn, "Charge_API_ChargePaymentTempAdd", para, tb);
                }
                // Four negative codes become exceptions with a readable message: missing charge
                // standard, missing house, a bill number already used for write-off, and no
                // parking fee standard for the house's project. Other negative codes are not
                // raised, and the table is returned as usual.
                if (returnCode.Code < 0)
                {
                    if (returnCode.Code == -1001)
                    {
                        throw new Exception("该收费标准在系统中不存在，请联系客服");
                    }
                    if (returnCode.Code == -1002)
                    {
                        throw new Exception("该房号在系统中不存在，请联系客服");
                    }
                    else if (returnCode.Code == -1302)
                    {
                        throw new Exception("相同流水号[" + BillNumber + "]不能重复销账");
                    }
                    else if (returnCode.Code == -1003)
                    {
                        throw new Exception("该房号项目未设置停车费用标准");
                    }
                }
                #endregion
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
            // tb holds the procedure's result set from whichever database the call was routed to.
            return tb;
        }
        #endregion
    }
}
