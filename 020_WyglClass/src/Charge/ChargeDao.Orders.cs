/*
 * Order-related data access for the partial ChargeDao class: each method builds a ParameterList
 * and runs a stored procedure or SQL text through DataSource. Each call runs either on the default
 * connection or on a partition database connection. That connection string comes from a DBID via
 * SubConnStringRouteByDBID, or from a project short name via HttpRuntime.Cache or
 * SubConnStringRoute, and is then passed through PublicFuction.Decrypt. The ChargePaymentTempAdd
 * overloads all end in the version that takes CarNum. AddOrder calls CheckOrder and refuses a new
 * order while an earlier one for the same bills is still inside a configured wait. Other methods
 * search, list and cancel orders, check charge IDs, and write push messages.
 */
using System;
using COSystemLib;
using COSystemLib.Base;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using COSystemLib.Ado;

namespace WyglClass.Charge
{
    /// <summary>
    /// 收费信息数据接口
    /// </summary>
    public partial class ChargeDao
    {
        /// <summary>
        /// 插入临时收费信息
        /// </summary>
        /// <param name="HouseID">房间号</param>
        /// <param name="CustomerID">客户ID</param>
        /// <param name="ChargeID">费项标准ID</param>
        /// <param name="CalcStartDate">计算起始日</param>
        /// <param name="CalcEndDate">计算终止日</param>
        /// <param name="ChargeSum">收费金额</param>
        /// <param name="BillNumber">票据编号</param>
        /// <param name="Remark">备注</param>
        /// <param name="SquareTypeID">面积类型标识</param>
        /// <param name="userID">用户标识</param>
        /// <param name="IsOrder">是否支付订单 0否，1是</param>
        /// <param name="IsSplit">是否拆分第三方销账 0否，1是</param>
        /// <param name="CustomerName">客户名称（增加业主方，如果需要显示全称在此处赋值，否则默认为空）</param>
        /// <param name="ServicesID">业主方ID</param>
        /// <param name="houseShortName">房屋全路径(8.1.6版本支持非正式房屋收费)</param>
        /// <param name="UsingDBAccess">使用DBID查询</param>
        /// <param name="DBID">数据库ID</param>
        /// <returns></returns>
        public DataTable ChargePaymentTempAdd(long HouseID, long CustomerID, long ChargeID, string CalcStartDate, string CalcEndDate, decimal ChargeSum, string BillNumber, string Remark, int SquareTypeID, long UserID, int IsOrder, int IsSplit, string CustomerName, long ServicesID, string houseShortName, int UsingDBAccess, string DBID, string CarNum, int OnlyBillNum, int PayChannel, int IsOffline, string AutoID = "")
        {
            // dt and dt1 are only assigned inside the remapping branch below and are used only
            // there.
            DataTable dt;
            DataTable dt1;
            long d_CompanyID = COSystemLib.Ado.SystemCompany.Company.CompanyID;//当前公司ID
            // The remap runs only when all three hold: the current company ID is 172, routing is
            // requested, and DBID does not convert to a nonzero number. In that case the incoming
            // customer and house IDs are replaced by the sub IDs from GetSubCustomerID and
            // GetSubHouseID, and DBID is taken from those rows.
            if (d_CompanyID == 172 && UsingDBAccess > 0 && PublicFuction.CNullToInt(DBID) == 0)
            {
                if (CustomerID > 0)
                {
                    // Only the first returned row is used. With no rows, CustomerID and DBID stay
                    // as passed in.
                    dt = GetSubCustomerID(CustomerID);
                    if (dt.Rows.Count > 0)
                    {
                        CustomerID = PublicFuction.CNullToInt64(dt.Rows[0]["SubCustomerInfoID"]);
                        // DBID is set here from the customer row. It can be set again by the house
                        // lookup below.
                        DBID = PublicFuction.CNullToInt(dt.Rows[0]["DBID"]).ToString();
                    }
                }

                if (HouseID > 0)
                {
                    // The house ID is passed as a string. If both lookups return rows, the house
                    // row's DBID wins because it is assigned last. For example, a customer row
                    // with DBID 3 and a house row with DBID 5 leave DBID as "5".
                    dt1 = GetSubHouseID(PublicFuction.CNullToStr(HouseID));
                    if (dt1.Rows.Count > 0)
                    {
                        HouseID = PublicFuction.CNullToInt64(dt1.Rows[0]["SubHouseID"]);
                        DBID = PublicFuction.CNullToInt(dt1.Rows[0]["DBID"]).ToString();
                    }
                }
            }
            // The procedure fills this table, and it is returned as is, even when the return code
            // is negative but not one of the three codes mapped below.
            DataTable dt2 = new DataTable();//接受返回结果
            ReturnCode rc = new ReturnCode();
            // Every exception inside the try, including the ones thrown here for routing and
            // return codes, is caught below and rethrown as a plain Exception that keeps only the
            // message.
            try
            {
                // 定义参数
                ParameterList pList = new ParameterList();
                pList.addParameter("@HouseID", SqlDbType.BigInt, 0, HouseID);//房间ID
                pList.addParameter("@CustomerID", SqlDbType.BigInt, 0, CustomerID);//房间客户ID
                pList.addParameter("@ChargeID", SqlDbType.BigInt, 0, ChargeID);//费项标准ID
                // ShouldChargeDate and OperatorDate are always today's date in yyyy-MM-dd. That is
                // exactly 10 characters, which fits VarChar(10).
                pList.addParameter("@ShouldChargeDate", SqlDbType.VarChar, 10, DateTime.Now.ToString("yyyy-MM-dd"));//收费年月
                // If CNullToStr turns the start date into an empty string, today's date is sent.
                // Otherwise the caller's text is sent unchecked.
                pList.addParameter("@CalcStartDate", SqlDbType.VarChar, 10,
                    PublicFuction.CNullToStr(CalcStartDate) == "" ? DateTime.Now.ToString("yyyy-MM-dd") : CalcStartDate);//计算开始日期
                // The end date falls back to today the same way as the start date.
                pList.addParameter("@CalcEndDate", SqlDbType.VarChar, 10,
                    PublicFuction.CNullToStr(CalcEndDate) == "" ? DateTime.Now.ToString("yyyy-MM-dd") : CalcEndDate);//计算结束日期
                pList.addParameter("@OperatorDate", SqlDbType.VarChar, 10, DateTime.Now.ToString("yyyy-MM-dd"));//发生日期
                // The amount goes in as Money, so a decimal is passed without any rounding here.
                pList.addParameter("@ChargeSum", SqlDbType.Money, 0, ChargeSum);//收费金额
                pList.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);//收费人
                pList.addParameter("@BillNumber", SqlDbType.VarChar, 360, BillNumber);//票据号
                // A SquareTypeID of 0 is sent as 1. Any other value, including negatives, passes
                // through unchanged.
                pList.addParameter("@SquareTypeID", SqlDbType.Int, 0, SquareTypeID == 0 ? 1 : SquareTypeID);//面积类型ID
                pList.addParameter("@Remark", SqlDbType.VarChar, 360, Remark);//备注
                pList.addParameter("@IsOrder", SqlDbType.Int, 0, IsOrder);//是否走支付流程
                pList.addParameter("@IsSplit", SqlDbType.Int, 0, IsSplit);//是否走拆分
                pList.addParameter("@CustomerName", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerName));//客户名称条件带业主方
                pList.addParameter("@HouseShortName", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(houseShortName));//房间短路径
                pList.addParameter("@ServicesID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ServicesID));//业主方ID
                pList.addParameter("@CarNum", SqlDbType.VarChar, 50, CarNum);//车牌号
                // OnlyBillNum, PayChannel and IsOffline are 0 when a shorter overload is used.
                pList.addParameter("@OnlyBillNum", SqlDbType.Int, 0, OnlyBillNum);//不生成订单（返回流水号）
                pList.addParameter("@PayChannel", SqlDbType.Int, 0, PayChannel);//支付渠道
                pList.addParameter("@IsOffline", SqlDbType.Int, 0, PublicFuction.CNullToInt(IsOffline));//1 表示线上数据销账
                // AutoID defaults to an empty string when the caller omits it.
                pList.addParameter("@AutoID", SqlDbType.VarChar, 50, AutoID);//房间存储ID

                // The default connection is used when routing is off or DBID converts to 0. A
                // negative DBID goes to the else branch but fails the positive check there, so no
                // procedure runs and an empty dt2 is returned.
                if (UsingDBAccess == 0 || PublicFuction.CNullToInt(DBID) == 0)
                {
                    rc = DataSource.RunProc("Charge_API_ChargePaymentTempAdd", pList, dt2);
                }
                else
                {
                    #region 根据DBID走数据库路由 20190829
                    string d_ConnStr = string.Empty;
                    // DBID may have been replaced by the remap above, so the routed partition can
                    // differ from the one the caller passed.
                    if (PublicFuction.CNullToInt(DBID) > 0)
                    {
                        //获取分区数据库链接信息
                        d_ConnStr = SubConnStringRouteByDBID(DBID);
                        // An empty route result becomes an exception whose message survives the
                        // catch below.
                        if (d_ConnStr == "")
                            throw new Exception("参数[分区数据库编号]未找到对应的分区数据库链接");

                        // 实例化连接
                        SqlConnection conn = new SqlConnection(PublicFuction.Decrypt(d_ConnStr));
                        // The stored connection string is decrypted before the connection is
                        // built. The same parameter list and result table are then used as on the
                        // default path.
                        rc = DataSource.RunProc(conn, "Charge_API_ChargePaymentTempAdd"
                            , pList, dt2);
                    }
                    #endregion
                }

                #region 返回值说明
                // Only three negative codes are turned into messages. Other negative codes return
                // the filled table without an error.
                if (rc.Code < 0)
                {
                    if (rc.Code == -1001)
                    {
                        throw new Exception("该收费标准在系统中不存在，请联系客服");
                    }
                    if (rc.Code == -1002)
                    {
                        throw new Exception("该房号在系统中不存在，请联系客服");
                    }
                    else if (rc.Code == -1302)
                    {
                        // The bill number appears in the message so the caller can see which one
                        // the procedure reported as already written off.
                        throw new Exception("相同流水号[" + BillNumber + "]不能重复销账");
                    }

                }
                #endregion

            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }

            return dt2;
        }

        /// <summary>
        /// 插入临时收费信息
        /// </summary>
        /// <param name="HouseID">房间号</param>
        /// <param name="CustomerID">客户ID</param>
        /// <param name="ChargeID">费项标准ID</param>
        /// <param name="CalcStartDate">计算起始日</param>
        /// <param name="CalcEndDate">计算终止日</param>
        /// <param name="ChargeSum">收费金额</param>
        /// <param name="BillNumber">票据编号</param>
        /// <param name="Remark">备注</param>
        /// <param name="SquareTypeID">面积类型标识</param>
        /// <param name="userID">用户标识</param>
        /// <param name="IsOrder">是否支付订单 0否，1是</param>
        /// <param name="IsSplit">是否拆分第三方销账 0否，1是</param>
        /// <param name="CustomerName">客户名称（增加业主方，如果需要显示全称在此处赋值，否则默认为空）</param>
        /// <param name="ServicesID">业主方ID</param>
        /// <param name="houseShortName">房屋全路径(8.1.6版本支持非正式房屋收费)</param>
        /// <param name="UsingDBAccess">使用DBID查询</param>
        /// <param name="DBID">数据库ID</param>
        /// <returns></returns>
        public DataTable ChargePaymentTempAdd(long HouseID, long CustomerID, long ChargeID, string CalcStartDate, string CalcEndDate, decimal ChargeSum, string BillNumber, string Remark, int SquareTypeID, long UserID, int IsOrder, int IsSplit, string CustomerName, long ServicesID, string houseShortName, int UsingDBAccess, string DBID)
        {

            // Shortest overload: it sends an empty car number and zero for OnlyBillNum, PayChannel
            // and IsOffline, and leaves AutoID at its empty default.
            return ChargePaymentTempAdd(HouseID, CustomerID, ChargeID, CalcStartDate, CalcEndDate, ChargeSum, BillNumber, Remark, SquareTypeID, UserID, IsOrder, IsSplit, CustomerName, ServicesID, houseShortName, UsingDBAccess, DBID, "", 0, 0, 0);
        }
        /// <summary>
        /// 插入临时收费信息
        /// </summary>
        /// <param name="HouseID">房间号</param>
        /// <param name="CustomerID">客户ID</param>
        /// <param name="ChargeID">费项标准ID</param>
        /// <param name="CalcStartDate">计算起始日</param>
        /// <param name="CalcEndDate">计算终止日</param>
        /// <param name="ChargeSum">收费金额</param>
        /// <param name="BillNumber">票据编号</param>
        /// <param name="Remark">备注</param>
        /// <param name="SquareTypeID">面积类型标识</param>
        /// <param name="userID">用户标识</param>
        /// <param name="IsOrder">是否支付订单 0否，1是</param>
        /// <param name="IsSplit">是否拆分第三方销账 0否，1是</param>
        /// <param name="CustomerName">客户名称（增加业主方，如果需要显示全称在此处赋值，否则默认为空）</param>
        /// <param name="ServicesID">业主方ID</param>
        /// <param name="houseShortName">房屋全路径(8.1.6版本支持非正式房屋收费)</param>
        /// <param name="UsingDBAccess">使用DBID查询</param>
        /// <param name="DBID">数据库ID</param>
        /// <param name="OnlyBillNum">不生成订单（返回流水号）</param>
        /// <param name="PayChannel">支付渠道</param>
        /// <returns></returns>
        public DataTable ChargePaymentTempAdd(long HouseID, long CustomerID, long ChargeID, string CalcStartDate, string CalcEndDate, decimal ChargeSum, string BillNumber, string Remark, int SquareTypeID, long UserID, int IsOrder, int IsSplit, string CustomerName, long ServicesID, string houseShortName, int UsingDBAccess, string DBID, int OnlyBillNum, int PayChannel, int IsOffline, string AutoID = "")
        {

            // This overload has no car number and forwards an empty string for it. A call with a
            // string in the eighteenth position resolves to the main overload, while an int there
            // resolves to this one.
            return ChargePaymentTempAdd(HouseID, CustomerID, ChargeID, CalcStartDate, CalcEndDate, ChargeSum, BillNumber, Remark, SquareTypeID, UserID, IsOrder, IsSplit, CustomerName, ServicesID, houseShortName, UsingDBAccess, DBID, "", OnlyBillNum, PayChannel, IsOffline, AutoID);
        }
        /// <summary>
        /// Runs only on the default connection. The procedure's return code goes back through code
        /// instead of being raised, so the caller must check it.
        /// </summary>
        public DataTable ChargePaymentTempSearch(long houseID, long CustomerID, string StartDate, string EndDate, out int code)
        {
            ParameterList pList = new ParameterList();
            pList.addParameter("@HouseID", SqlDbType.BigInt, 8, houseID);//房间ID
            pList.addParameter("@CustomerID", SqlDbType.BigInt, 8, CustomerID);//客户ID
            // Null dates are sent as empty strings, and how that filters is left to the procedure.
            pList.addParameter("@StartDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(StartDate));//开始日期
            pList.addParameter("@EndDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(EndDate));//结束日期
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("Charge_API_ChargePaymentTempSearch", pList, dt);
            code = rc.Code;
            return dt;
        }

        /// <summary>
        /// 根据名称获取费项ID
        /// </summary>
        /// <param name="ChargeName">费项名称</param>
        public long GetChargeID(string ChargeName)
        {
            // The name match is exact. With several matching rows the first row's ID is used, and
            // with none the method returns 0, which callers can read as "not found".
            string prStr = "SELECT * FROM dbo.Wygl_Charge_ChargeStandard with (nolock)  where ChargeName=@ChargeName";
            ParameterList pList = new ParameterList();
            pList.addParameter("@ChargeName", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ChargeName));
            DataTable dt = new DataTable();
            DataSource.Query(prStr, pList, dt);

            if (dt.Rows.Count > 0)
            {
                return PublicFuction.CNullToInt64(dt.Rows[0]["ID"]);
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// 验证前端传入的费项ID是否存在
        /// </summary>
        /// <param name="ChargeID">费项ID</param>
        /// <returns></returns>
        public bool CheckChargeStandard(long ChargeID)
        {
            // The numeric ID is written straight into the SQL text, so no parameter list is
            // passed. The method returns true when at least one row comes back.
            string prStr = "SELECT * FROM dbo.Wygl_Charge_ChargeStandard  with (nolock) where ID=" + ChargeID;
            DataTable dt = new DataTable();
            DataSource.Query(prStr, null, dt);

            if (dt.Rows.Count > 0)
            {
                return true;
            }
            else
            {
                return false;
            }

        }
        /// <summary>
        /// Same check as CheckChargeStandard, but against the charge item table.
        /// </summary>
        public bool CheckChargeItem(long ChargeItemID)
        {
            string prStr = "SELECT * FROM dbo.Wygl_Charge_ChargeItem  with (nolock) where ID=" + ChargeItemID;
            DataTable dt = new DataTable();
            DataSource.Query(prStr, null, dt);

            if (dt.Rows.Count > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// 临时缴费信息查询
        /// </summary>
        /// <param name="UserID">用户</param>
        /// <returns></returns>
        public DataTable ChargeOrderDetailSearch(long UserID, long ChargeDetailID, string OrderNo, string ContractNo, string DBID, int UsingDBAccess, out int code)
        {
            ParameterList pList = new ParameterList();
            pList.addParameter("@UserID", SqlDbType.BigInt, 8, UserID);
            pList.addParameter("@OrderNo", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(OrderNo));
            pList.addParameter("@ContractNo", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(ContractNo));
            pList.addParameter("@ChargeDetailID", SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(ChargeDetailID));
            DataTable dt = new DataTable();
            ReturnCode rc = new ReturnCode();
            // With routing off, DBID is ignored and the default connection is used.
            if (UsingDBAccess == 0)
            {
                rc = DataSource.RunProc("Charge_API_ChargeOrderDetailSearch", pList, dt);
            }
            else
            {
                string d_ConnStr = string.Empty;
                // A DBID that is not positive leaves the connection string empty. That falls back
                // to the default connection below instead of throwing, unlike ChargeOrderCancel.
                if (PublicFuction.CNullToInt(DBID) > 0)
                {
                    //获取分区数据库链接信息
                    d_ConnStr = SubConnStringRouteByDBID(DBID);
                    // A positive DBID with no route is an error here rather than a silent
                    // fallback.
                    if (d_ConnStr == "")
                        throw new Exception("参数[分区数据库编号]未找到对应的分区数据库链接");
                }
                if (d_ConnStr != "")
                {
                    // 实例化连接
                    SqlConnection conn = new SqlConnection(PublicFuction.Decrypt(d_ConnStr));

                    rc = DataSource.RunProc(conn, "Charge_API_ChargeOrderDetailSearch", pList, dt);
                }
                else
                {
                    rc = DataSource.RunProc("Charge_API_ChargeOrderDetailSearch", pList, dt);
                }
            }
            // The return code is passed out unchanged, and no code is turned into an exception.
            code = rc.Code;
            return dt;
        }
        /// <summary>
        /// 生成支付订单
        /// </summary>
        /// <returns></returns>
        public ReturnCode AddOrder(string PartnerAccount, string orderNo, string precinctShortName, string contractNos, string subjectName, string orderAddress, decimal orderAmount, byte payType, int isUsingDBAccess)
        {
            ParameterList pList = new ParameterList();
            pList.addParameter("@PrecinctShortName", SqlDbType.VarChar, 200, precinctShortName);
            pList.addParameter("@ContractNos", SqlDbType.VarChar, 0, contractNos);
            pList.addParameter("@OrderNo", SqlDbType.VarChar, 100, orderNo);
            pList.addParameter("@SubjectName", SqlDbType.VarChar, 0, subjectName);
            pList.addParameter("@OrderAddress", SqlDbType.VarChar, 200, orderAddress);
            // The amount is sent as Decimal with size 20. Scale and precision are whatever
            // ParameterList applies.
            pList.addParameter("@OrderAmount", SqlDbType.Decimal, 20, orderAmount);
            pList.addParameter("@PayType", SqlDbType.TinyInt, 0, payType);
            pList.addParameter("@PartnerAccount", SqlDbType.VarChar, 1000, PartnerAccount);
            ReturnCode rc = new ReturnCode();
            // With routing off, the procedure runs without a result table and without the
            // duplicate-order wait check below.
            if (isUsingDBAccess == 0)
            {
                rc = DataSource.RunProc("Charge_API_AddOrder", pList);
            }
            else
            {
                #region 根据DBID走数据库路由 20190815
                string d_ConnStr = string.Empty;
                DataTable dt = new DataTable();
                // With routing on but no project short name, the order is created on the default
                // connection and returned at once. This also skips the wait check.
                if (string.IsNullOrEmpty(precinctShortName))
                {
                    rc = DataSource.RunProc("Charge_API_AddOrder", pList, dt);
                    return rc;
                }

                // The cache is keyed by project short name and holds a connection string. This
                // method only reads it; on a miss it asks SubConnStringRoute and does not store
                // the result.
                if (System.Web.HttpRuntime.Cache[precinctShortName] == null)
                {
                    d_ConnStr = SubConnStringRoute(precinctShortName);
                    if (string.IsNullOrEmpty(d_ConnStr))
                    {
                        throw new Exception("该项目简称为配置连接信息");
                    }
                }
                else
                {
                    d_ConnStr = System.Web.HttpRuntime.Cache[precinctShortName].ToString();
                }
                // This check also catches an empty string stored in the cache, which the miss
                // branch above would already have rejected.
                if (d_ConnStr == "")
                    throw new Exception("参数[项目简称]未找到对应的分区数据库链接");

                // 实例化连接
                SqlConnection conn = new SqlConnection(PublicFuction.Decrypt(d_ConnStr));
                #endregion

                //验证该账单近期是否有订单生成
                string IsOrder = CheckOrder(contractNos, conn, 0);
                if (IsOrder != "")
                {
                    // The setting is read with a default of "1" and is treated as minutes, because
                    // it is added with AddMinutes below.
                    string MaxSecond = new SystemParamValue().getParamValue("3035151015", "1");
                    // A value of 0, or one that does not convert to a positive number, turns the
                    // wait off, so a new order is always allowed.
                    if (PublicFuction.CNullToInt(MaxSecond) > 0)
                    {
                        // For example, an order at 10:00 with a setting of 5 blocks new orders
                        // until 10:05. A call at 10:02 throws, while a call at 10:06 goes on to
                        // create the order.
                        if (PublicFuction.CNullToDate(IsOrder).AddMinutes(PublicFuction.CNullToInt(MaxSecond)) > DateTime.Now)
                        {
                            TimeSpan ts = PublicFuction.CNullToDate(IsOrder).AddMinutes(PublicFuction.CNullToInt(MaxSecond)) - DateTime.Now;
                            // The remaining minutes are converted with CNullToInt64 for the
                            // message. In the example above, ts is about 3 minutes.
                            string WaitSecond = PublicFuction.CNullToInt64(ts.TotalMinutes).ToString();
                            throw new Exception("时间：" + IsOrder + "  已经产生了一笔支付订单,等待处理;系统设置生成订单间隔" + MaxSecond + "分钟, 请在" + WaitSecond + "分钟后再试");
                        }
                    }
                }
                // The new order is created on the same partition connection that CheckOrder
                // queried.
                rc = DataSource.RunProc(conn, "Charge_API_AddOrder", pList, dt);
            }
            return rc;
        }

        /// <summary>
        /// 获取账单最近一笔订单的更新时间
        /// </summary>
        /// <param name="ContractNos">账单号</param>
        /// <param name="conn">数据库连接</param>
        /// <param name="PayStatus">支付状态</param>
        /// <returns></returns>
        public string CheckOrder(string ContractNos, SqlConnection conn, int PayStatus)
        {
            // The conn argument chooses the database. Null means the default connection, and
            // AddOrder passes its partition connection.
            ParameterList pList = new ParameterList();
            pList.addParameter("@ContractNos", SqlDbType.VarChar, 1000, ContractNos);
            pList.addParameter("@PayStatus", SqlDbType.Int, 8, PayStatus);
            // The SQL splits the comma-separated bill numbers with dbo.f_splitstr and copies the
            // matching Alipay bill numbers into a temp table. It then returns the UpdateDate of
            // one row that has a positive OrderID and the given PayStatus, and drops the temp
            // table in the same batch.
            string prStr = @"  CREATE TABLE #tempContractNo
				(
                    ContractNo		VARCHAR(100)
				) 
                INSERT INTO #tempContractNo(ContractNo)		
                  select ContractNo from Wygl_Charge_Alipay where ContractNo in (		
				SELECT  F1 FROM dbo.f_splitstr(@ContractNos,','))
                  
                  select top 1 UpdateDate from 
                  Wygl_Charge_Alipay  a  with(nolock) 
                  inner join #tempContractNo c on a.ContractNo=c.ContractNo
                   where OrderID>0 and PayStatus=@PayStatus
                  
                  DROP TABLE #tempContractNo ";
            DataTable dt = new DataTable();
            // The same SQL and parameters run on either connection. Only the target database
            // differs.
            if (conn == null)
            {
                DataSource.Query(prStr, pList, dt);
            }
            else
            {
                DataSource.Query(conn, prStr, pList, dt);
            }
            if (dt.Rows.Count > 0)
            {
                // The date is formatted as yyyy-MM-dd HH:mm:ss so that AddOrder can parse it back
                // with CNullToDate and use it in its message.
                return PublicFuction.CNullToDate(dt.Rows[0]["UpdateDate"]).ToString("yyyy-MM-dd HH:mm:ss");
            }
            // An empty string is the "no order found" signal that AddOrder tests for.
            return "";
        }


        public DataTable ChargeOrderList(long RoomID, long HouseID, string CustomerID, string StartDate, string EndDate, int OrderStatus, int IsUsingDBAccess, string PrecinctShortName, string KeyWord, string HouseShortName, int DeviceType, int PageIndex, int PageSize, long ChargeCustomerID, string ChargeCustomerPhone, int IsRelatedFamily, string SquareTypeID)
        {
            ParameterList pList = new ParameterList();
            pList.addParameter("@RoomID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(RoomID));
            pList.addParameter("@HouseID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(HouseID));//房间ID  
            pList.addParameter("@CustomerID", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(CustomerID));//客户ID  
            pList.addParameter("@StartDate", SqlDbType.VarChar, 10, StartDate);//查询开始日期
            pList.addParameter("@EndDate", SqlDbType.VarChar, 10, EndDate);//查询结束日期
            pList.addParameter("@PrecinctShortName", SqlDbType.VarChar, 500, PrecinctShortName);//项目简称
            pList.addParameter("@HouseShortName", SqlDbType.VarChar, 1000, HouseShortName);//房号简称
            pList.addParameter("@KeyWord", SqlDbType.VarChar, 500, KeyWord);//关键字
            pList.addParameter("@OrderStatus", SqlDbType.Int, 0, OrderStatus);//订单状态
            pList.addParameter("@DeviceType", SqlDbType.Int, 0, DeviceType);//设备类型
            pList.addParameter("@PageIndex", SqlDbType.Int, 0, PageIndex);
            pList.addParameter("@PageSize", SqlDbType.Int, 0, PageSize);
            pList.addParameter("@ChargeCustomerID", SqlDbType.BigInt, 0, ChargeCustomerID);//查询客户ID
            pList.addParameter("@ChargeCustomerPhone", SqlDbType.VarChar, 50, ChargeCustomerPhone);//查询客户电话
            pList.addParameter("@IsRelatedFamily", SqlDbType.Int, 8, IsRelatedFamily);//0 查询主客户费用，1查询家属关联客户费用
            pList.addParameter("@SquareTypeID", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(SquareTypeID));//费项面积类型
            
            DataTable dt = new DataTable();
            ReturnCode rc = new ReturnCode();

            // With routing off, every name argument only filters the procedure and never picks a
            // database.
            if (IsUsingDBAccess == 0)
            {
                rc = DataSource.RunProc("Charge_API_ChargeOrderList", pList, dt);
            }
            else
            {
                #region 根据DBID走数据库路由 20190829
                string d_ConnStr = string.Empty;
                // When a project short name is given, the cached or routed connection for it is
                // tried first. If nothing is found, a project name taken from the house short name
                // is tried next.
                if (!string.IsNullOrEmpty(PrecinctShortName))
                {
                    if(System.Web.HttpRuntime.Cache[PrecinctShortName]==null)
                    {
                        d_ConnStr = SubConnStringRoute(PrecinctShortName);
                    }else
                    {
                        d_ConnStr = System.Web.HttpRuntime.Cache[PrecinctShortName].ToString() ;
                    }
                    if (d_ConnStr == "")
                    {
                        if (!string.IsNullOrEmpty(HouseShortName))
                        {
                            // Only the first comma-separated house path is used to find the
                            // project.
                            string[] d1_HouseShortName = (HouseShortName).Split(',');
                            // For example, "P1->B2->101,P1->B3->202" gives "P1->B2->101", then
                            // "P1,B2,101", then "P1". Only the local variable changes;
                            // @PrecinctShortName in the parameter list keeps the caller's value.
                            PrecinctShortName = d1_HouseShortName[0].Replace(@"->", ",").Split(',')[0];
                        }
                        // If the house short name was empty, this repeats the lookup with the
                        // original project name, which already failed. That leads to the exception
                        // below.
                        if (System.Web.HttpRuntime.Cache[PrecinctShortName] == null)
                        {
                            d_ConnStr = SubConnStringRoute(PrecinctShortName);
                        }
                        else
                        {
                            d_ConnStr = System.Web.HttpRuntime.Cache[PrecinctShortName].ToString();
                        }
                        if (d_ConnStr == "")
                        {
                            throw new Exception("项目简称:[" + PrecinctShortName + "]未找到对应的分区数据库链接");
                        }
                    }
                }
                else
                {
                    // No project name was given, so the house short name is the only way to find a
                    // partition.
                    if (!string.IsNullOrEmpty(HouseShortName))
                    {
                        string[] d1_HouseShortName = (HouseShortName).Split(',');
                        PrecinctShortName = d1_HouseShortName[0].Replace(@"->", ",").Split(',')[0];
                    }
                    // With neither name available, the list comes from the default connection and
                    // returns early.
                    if(string.IsNullOrEmpty(PrecinctShortName))
                    {
                        rc = DataSource.RunProc("Charge_API_ChargeOrderList", pList, dt);
                        return dt;
                    }
                    if (System.Web.HttpRuntime.Cache[PrecinctShortName] == null)
                    {
                        d_ConnStr = SubConnStringRoute(PrecinctShortName);
                    }
                    else
                    {
                        d_ConnStr = System.Web.HttpRuntime.Cache[PrecinctShortName].ToString();
                    }
                    if (d_ConnStr == "")
                    {
                        throw new Exception("项目简称:[" + PrecinctShortName + "]未找到对应的分区数据库链接");
                    }
                }

                // 实例化连接
                SqlConnection conn = new SqlConnection(PublicFuction.Decrypt(d_ConnStr));
                #endregion
                // The return code is not checked or passed out, so callers only see the table,
                // which may be empty when the procedure fails.
                rc = DataSource.RunProc(conn, "Charge_API_ChargeOrderList", pList, dt);
            }
            return dt;
        }

        /// <summary>
        /// 订单取消，清除账单数据
        /// </summary>
        /// <param name="OrderNo">订单号</param>
        /// <returns></returns>
        public ReturnCode ChargeOrderCancel(string OrderNo, string DBID, int UsingDBAccess)
        {
            DataTable dt = new DataTable();
            ReturnCode rc = new ReturnCode();
            ParameterList pList = new ParameterList();
            pList.addParameter("@OrderNo", SqlDbType.VarChar, 100, OrderNo);//订单号  
            // The cancelling user is the current SystemUsers.UserID, not a caller argument.
            pList.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            if (UsingDBAccess == 0)
            {
                rc = DataSource.RunProc("Charge_API_ChargeOrderCancel", pList, dt);

                // On a negative code, the first cell of the first result row is copied into
                // Summary as the procedure's error text. A positive or zero code leaves Summary as
                // the procedure set it.
                if (rc.Code < 0)
                {
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        rc.Summary = PublicFuction.CNullToStr(dt.Rows[0][0]);
                    }
                }
            }
            else
            {
                string d_ConnStr = "";
                // Here a DBID that is not positive leaves the string empty and always throws.
                // Unlike ChargeOrderDetailSearch, there is no default-connection fallback.
                if (PublicFuction.CNullToInt(DBID) > 0)
                {
                    //获取分区数据库链接信息
                    d_ConnStr = SubConnStringRouteByDBID(DBID);
                }
                if (d_ConnStr == "")
                    throw new Exception("参数[分区数据库编号]未找到对应的分区数据库链接");

                // 实例化连接
                SqlConnection conn = new SqlConnection(PublicFuction.Decrypt(d_ConnStr));

                rc = DataSource.RunProc(conn, "Charge_API_ChargeOrderCancel", pList, dt);


                // The same failure-text copy as on the default-connection path.
                if (rc.Code < 0)
                {
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        rc.Summary = PublicFuction.CNullToStr(dt.Rows[0][0]);
                    }
                }
            }

            return rc;
        }
        /// <summary>
        /// Always uses the default connection, with a fixed user ID of 1 instead of the current
        /// user.
        /// </summary>
        public ReturnCode ChargePayCancel(string OrderNo)
        {
            ParameterList pList = new ParameterList();
            pList.addParameter("@OrderNo", SqlDbType.VarChar, 100, OrderNo);//订单号  
            pList.addParameter("@UserID", SqlDbType.BigInt, 0, 1);
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("Charge_API_ChargeCancel", pList, dt);

            if (rc.Code < 0)
            {
                if (dt != null && dt.Rows.Count > 0)
                {
                    rc.Summary = PublicFuction.CNullToStr(dt.Rows[0][0]);
                }
            }
            return rc;
        }
        public ReturnCode ChargePayCancel(string OrderNo, int DBID)
        {
            ParameterList pList = new ParameterList();
            pList.addParameter("@OrderNo", SqlDbType.VarChar, 100, OrderNo);//订单号  
            pList.addParameter("@UserID", SqlDbType.BigInt, 0, 1);
            ReturnCode rc = new ReturnCode();
            DataTable dt = new DataTable();
            // Only a DBID greater than 1 is routed. For example, DBID 1 and DBID 0 both run on the
            // default connection, while DBID 2 is routed.
            if (DBID > 1)
            {
                string hqdburl = SubConnStringRouteByDBID(DBID.ToString());//获取对应数据库连接

                if (hqdburl == "")
                    throw new Exception("参数[分区数据库编号]未找到对应的分区数据库链接");

                // 实例化连接
                SqlConnection conn = new SqlConnection(PublicFuction.Decrypt(hqdburl));
                rc = DataSource.RunProc(conn, "Charge_API_ChargeCancel", pList, dt);
            }
            else
            {
                rc = DataSource.RunProc("Charge_API_ChargeCancel", pList, dt);
            }


            // On failure, the first cell of the result replaces Summary, the same as in
            // ChargeOrderCancel.
            if (rc.Code < 0)
            {
                if (dt != null && dt.Rows.Count > 0)
                {
                    rc.Summary = PublicFuction.CNullToStr(dt.Rows[0][0]);
                }
            }
            return rc;
        }

        /// <summary>
        /// 插入消息推送管理
        /// </summary>
        public  void MsgInsert(string PushMessageTitle, string PushMessageContent, string PushDate, long UserID)
        {
            // Every exception is swallowed and the return code is ignored, so the caller cannot
            // tell whether the message was stored.
            try
            {
                ParameterList pList = new ParameterList();
                pList.addParameter("@Title", SqlDbType.NVarChar, 0, PushMessageTitle);//消息标题
                pList.addParameter("@Content", SqlDbType.NVarChar, 0, PushMessageContent);//消息内容
                // The push time is the caller's text, passed without a format check.
                pList.addParameter("@PushDate", SqlDbType.NVarChar, 500, PushDate);//消息推送时间
                pList.addParameter("@UserID", SqlDbType.BigInt, 8, UserID);//用户ID
                DataTable dt = new DataTable();
                ReturnCode rc = DataSource.RunProc("System_MobileMsgAdd", pList, dt);
            }
            catch (Exception)
            { }
        }


        /// <summary>
        /// 插入消息推送管理
        /// </summary>
        public  void MsgInsert2(string PushMessageTitle, string PushMessageContent, string PushDate,string Account)
        {
            // Like MsgInsert, failures are swallowed and the method returns nothing.
            try
            {
                ParameterList pList = new ParameterList();
                pList.addParameter("@Title", SqlDbType.NVarChar, 0, PushMessageTitle);//消息标题
                pList.addParameter("@Content", SqlDbType.NVarChar, 0, PushMessageContent);//消息内容
                // Unlike MsgInsert, the push time is always now, formatted as yyyy-MM-dd HH:mm:ss,
                // and the user ID is fixed at 0.
                pList.addParameter("@PushDate", SqlDbType.NVarChar, 500,DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));//消息推送时间
                pList.addParameter("@UserID", SqlDbType.BigInt, 8, 0);//用户ID
                pList.addParameter("@Account", SqlDbType.NVarChar, 200, Account);//消息推送手机号
                // The push type is sent as the text "2", and the target is given by Account
                // instead of a user ID.
                pList.addParameter("@PushType", SqlDbType.NVarChar, 80, "2");

                DataTable dt = new DataTable();
                ReturnCode rc = DataSource.RunProc("System_MobileMsgAdd", pList, dt);
            }
            catch (Exception)
            { }
        }









        /// <summary>
        /// 本地发票打印
        /// </summary>
        /// <param name="OrderNo"></param>
        /// <param name="ChargeDetailIDList"></param>
        /// <param name="ContractNo"></param>
        /// <param name="BillTitle"></param>
        /// <param name="CustomerTaxCode"></param>
        /// <param name="CustomerAddressPhone"></param>
        /// <param name="CustomerBankAccount"></param>
        /// <param name="Saler">开票人</param>
        /// <param name="Auditor">复核人</param>
        /// <returns></returns>
        public DataTable AppPrintBillNo(string OrderNo, string ChargeDetailIDList, string ContractNo, string BillTitle, string CustomerTaxCode, string CustomerAddressPhone, string CustomerBankAccount,string KPRUserName,string FHRUserName,string BillRemark,string DBID,out int code)
        {
            // Forwards to the longer AppPrintBillNo overload. It fills the extra arguments with
            // empty strings and zeros, so code comes from that call.
            return AppPrintBillNo( OrderNo,  ChargeDetailIDList,  ContractNo, BillTitle,  CustomerTaxCode,  CustomerAddressPhone,  CustomerBankAccount,  KPRUserName,  FHRUserName,  BillRemark,  DBID,  "",  "",  "",  "",  0, out code,"", 0, "", "", "");
        }
    }
}
