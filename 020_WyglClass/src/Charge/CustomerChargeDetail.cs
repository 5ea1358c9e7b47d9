/*
 * Reads and writes customer charge detail rows in Wygl_Charge_CustomerChargeDetail together with
 * the report and error-log tables around them. It does this in one of two ways: by handing typed
 * ParameterList values to stored procedures through DataSource.RunProc, or by building T-SQL text
 * and running it with DataSource.Query or DataSource.Execute. Most procedure wrappers catch
 * exceptions and return a ReturnCode with Code -999 instead of throwing. The text-built queries
 * append caller-supplied condition fragments after a WHERE clause, so those fragments must begin
 * with AND and may use only the aliases the query defines. Shared context comes from the current
 * user, read from Session["UserID"] or SystemUsers.UserID, which drives role-based charge item
 * filtering and the precinct and operator-house scope that user ID 1 skips. The paged listings
 * call GetPrecinctPermission before they build SQL, and string values pass through SafeSqlString
 * or SafeIdList before they are spliced into the text.
 */
using System; 
using System.Data; 
using System.Web;
using System.Web.Security; 
using System.Web.UI; 
using System.Web.UI.WebControls; 
using System.Web.UI.WebControls.WebParts; 
using System.Web.UI.HtmlControls;
using COSystemLib; 
using COSystemLib.Base;
using COSystemLib.Ado;
using System.Timers;
using System.Runtime.Remoting;
using System.Text;
using System.IO.Ports;

/// <summary> 
/// CustomerChargeDetail 的摘要说明 
/// </summary>
namespace WyglClass.Charge
{
    /// <summary>
    /// The class declares no fields, and each method creates its own ParameterList, SQL text and
    /// DataTable, so one instance can serve many calls without carrying anything from one call to
    /// the next.
    /// </summary>
    public class CustomerChargeDetail
    {
        /// <summary>
        /// Nothing needs initialising because the class keeps no state; context such as the current
        /// user is read from the session or from SystemUsers when each method runs.
        /// </summary>
        public CustomerChargeDetail()
        {
        }
        /// <summary>
        /// Returns detail rows joined to customer, house, charge standard, meter and charge item.
        /// whereSql is appended straight after 'where 1=1' and orderSql straight after that, so
        /// whereSql should begin with ' and ' and orderSql should be a complete ORDER BY clause or
        /// empty.
        /// </summary>
        public DataTable Query(string whereSql, string orderSql)
        {
            // When CustomerID is 0 the row has no linked customer record, so CustomerName falls
            // back to ManualCustomerName. MainHouseName comes from the customer's own house (e via
            // b.HouseID) and HouseName from the charged house (y via a.HouseID). Every join is a
            // LEFT join, so a detail with no matching customer, standard or meter still appears,
            // with NULLs in those columns.
            string sqlStr = @" select a.*,case when a.CustomerID=0 then a.ManualCustomerName else b.CustomerName end CustomerName,e.HouseName MainHouseName,y.resid,c.chargename,y.HouseName ,d.MeterID MeterName from Wygl_Charge_CustomerChargeDetail a  with(nolock) 
left join wygl_tenement_customerinfo b  with(nolock) on a.customerid = b.id 
left join CRM_HouseInfo y  with(nolock) on a.HouseID = y.ID 
left join Wygl_Charge_ChargeStandard c  with(nolock) on a.ChargeID = c.ID 
left join Wygl_Charge_HouseMeter d  with(nolock)  on  a.MeterID = d.ID 
left join CRM_HouseInfo e with(nolock)  on b.HouseID = e.ID 
left join Wygl_Charge_ChargeItem f  with(nolock) on f.id = c.ChargeItemID 
where 1=1 " + whereSql + orderSql;
            DataTable dt = new DataTable();
            // The ReturnCode is not inspected, so the caller gets only dt and has no status to
            // check.
            ReturnCode rc = DataSource.Query(sqlStr, null, dt);
            return dt;
        }
        /// <summary>
        /// Same listing as Query with rent contract data added. Each detail is matched to the
        /// contract house row g that has the same contract, house and charge and whose
        /// BeginDate..EndDate span covers the detail's whole calculation period, and through g to
        /// the contract for RentCalcMode.
        /// </summary>
        public DataTable QueryContract(string whereSql, string orderSql)
        {
            // Example of the g join: a detail calculated from day 10 to day 20 of a month matches
            // a contract house row running from day 1 to day 31, but not one that ends on day 15,
            // because CalcStartDate >= BeginDate and CalcEndDate <= EndDate must both hold. With
            // no match, PaidCyc, PaidCycType, RentCalcMode and ContractDetailID come back NULL.
            // Unlike Query, CustomerName here is taken from b.customername alone.
            string sqlStr = @" select a.*,b.customername,e.HouseName MainHouseName,y.resid,c.chargename,y.HouseName ,d.MeterID MeterName,g.PaidCyc,g.PaidCycType,contract.RentCalcMode,c.IsNaturalMonthCalc,g.ID AS ContractDetailID from Wygl_Charge_CustomerChargeDetail a  with(nolock) 
left join wygl_tenement_customerinfo b  with(nolock) on a.customerid = b.id 
left join CRM_HouseInfo y  with(nolock) on a.HouseID = y.ID 
left join Wygl_Charge_ChargeStandard c  with(nolock) on a.ChargeID = c.ID 
left join Wygl_Charge_HouseMeter d  with(nolock)  on  a.MeterID = d.ID 
left join CRM_HouseInfo e with(nolock)  on b.HouseID = e.ID 
left join Wygl_Charge_ChargeItem f  with(nolock) on f.id = c.ChargeItemID 
LEFT JOIN dbo.Wygl_Rent_RentContractHouse g WITH(NOLOCK) ON a.ContractID = g.ContractID AND a.HouseID = g.HouseID AND a.ChargeID = g.ChargeID AND a.CalcStartDate >= g.BeginDate AND a.CalcEndDate<=g.EndDate
LEFT JOIN Wygl_Rent_RentContract contract WITH(NOLOCK) ON g.ContractID = contract.ID
where 1=1 " + whereSql + orderSql;
            DataTable dt = new DataTable();
            // As in Query, the ReturnCode is dropped and the table is returned as filled.
            ReturnCode rc = DataSource.Query(sqlStr, null, dt);
            return dt;
        }

        /// <summary>
        /// Runs Rent_GetSplitChargeDetial for one contract, charge item type and effect date and
        /// returns the table the procedure fills. The method has no try/catch, so any exception
        /// thrown by DataSource.RunProc reaches the caller.
        /// </summary>
        public DataTable QuerySplitCharge(string ContractID, string ChargeItemTypeID, string EffectDate)
        {
            DataTable dtResult = new DataTable();
            ParameterList paras = new ParameterList();
            // All three values arrive as strings but are declared BigInt, DateTime and Int;
            // turning the text into those types is left to ParameterList and the database.
            paras.addParameter("@ContractID", SqlDbType.BigInt, 8, ContractID);
            paras.addParameter("@EffectDate", SqlDbType.DateTime, 8, EffectDate);
            paras.addParameter("@ChargeItemTypeID", SqlDbType.Int, 8, ChargeItemTypeID);
            // The ReturnCode is ignored here as well; only the filled table is returned.
            ReturnCode rc = DataSource.RunProc("Rent_GetSplitChargeDetial", paras,dtResult);
            return dtResult;
        }

        /// <summary> 
        /// 计算管理费账单
        /// </summary> 
        /// <returns>返回参数结果</returns> 
        public ReturnCode Charge_Calc_Administrator( string HouseID, string BeginDate, string EndDate, string ChargeItemList ,string CustomerID)
        {
            // rc is created before the try so the catch block has an object to fill with the
            // error; on success it is replaced by the ReturnCode the procedure call produces.
            ReturnCode rc = new ReturnCode();
            try
            {
                ParameterList paras = new ParameterList();
                // HouseID and CustomerID are sent as text of up to 20 and 36 characters, so an
                // empty string reaches the procedure unchanged for it to interpret.
                paras.addParameter("@HouseID", System.Data.SqlDbType.VarChar, 20, HouseID);
                paras.addParameter("@CustomerID", System.Data.SqlDbType.VarChar, 36, CustomerID);
                paras.addParameter("@CalcStartDate", System.Data.SqlDbType.VarChar, 10, BeginDate);
                paras.addParameter("@CalcEndDate", System.Data.SqlDbType.VarChar, 10, EndDate);
                // These constants define this overload: empty ShouldChargeDate, CalcType 0,
                // ChargeSource 1 and IsCalc 1. The next overload differs only by taking CalcType
                // from the caller. CalcForAdministrator uses IsCalc 0 and collects a result table
                // instead.
                paras.addParameter("@ShouldChargeDate", System.Data.SqlDbType.VarChar, 10, "");
                paras.addParameter("@CalcType", System.Data.SqlDbType.TinyInt, 0, 0);
                paras.addParameter("@ChargeSource", System.Data.SqlDbType.TinyInt, 0, 1);
                paras.addParameter("@IsCalc", System.Data.SqlDbType.TinyInt, 0, 1);
                // ChargeItemList is one text value of up to 500 characters; its inner format is
                // defined by the procedure.
                paras.addParameter("@ChargeItemList", System.Data.SqlDbType.VarChar, 500, ChargeItemList);
                // The acting user comes from Session["UserID"]. If the session lacks that key, the
                // indexer returns null, ToString throws a NullReferenceException, and the catch
                // below turns it into code -999.
                paras.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, System.Web.HttpContext.Current.Session["UserID"].ToString());
                rc = DataSource.RunProc("Charge_Calc_Administrator", paras);
                // The list is cleared only on the success path; if RunProc throws, control jumps
                // to the catch and the local list is simply abandoned.
                paras.clareParameters();
            }
            catch (Exception ee)
            {
                // Errors are reported through the return value rather than thrown. Summary gets
                // the exception message as rewritten by PublicFrame.GetReplacedMessage, and Code
                // is set to -999, the value a caller can test for a failure raised inside this
                // method.
                rc.Summary = (new PublicFrame()).GetReplacedMessage(ee.Message);
                rc.Code = -999;
            }
            return rc;
        }

        public ReturnCode Charge_Calc_Administrator(string HouseID, string BeginDate, string EndDate, string ChargeItemList, string CustomerID,int calcType)
        {
            ReturnCode rc = new ReturnCode();
            try
            {
                ParameterList paras = new ParameterList();
                paras.addParameter("@HouseID", System.Data.SqlDbType.VarChar, 20, HouseID);
                paras.addParameter("@CustomerID", System.Data.SqlDbType.VarChar, 36, CustomerID);
                paras.addParameter("@CalcStartDate", System.Data.SqlDbType.VarChar, 10, BeginDate);
                paras.addParameter("@CalcEndDate", System.Data.SqlDbType.VarChar, 10, EndDate);
                paras.addParameter("@ShouldChargeDate", System.Data.SqlDbType.VarChar, 10, "");
                // calcType is passed through PublicFuction.CNullToInt before it is bound as
                // TinyInt; the other parameters match the first overload one for one.
                paras.addParameter("@CalcType", System.Data.SqlDbType.TinyInt, 0,PublicFuction.CNullToInt(calcType));
                paras.addParameter("@ChargeSource", System.Data.SqlDbType.TinyInt, 0, 1);
                paras.addParameter("@IsCalc", System.Data.SqlDbType.TinyInt, 0, 1);
                paras.addParameter("@ChargeItemList", System.Data.SqlDbType.VarChar, 500, ChargeItemList);
                paras.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, System.Web.HttpContext.Current.Session["UserID"].ToString());
                rc = DataSource.RunProc("Charge_Calc_Administrator", paras);
                paras.clareParameters();
            }
            catch (Exception ee)
            {
                rc.Summary = (new PublicFrame()).GetReplacedMessage(ee.Message);
                rc.Code = -999;
            }
            return rc;
        }

        /// <summary> 
        /// 计算抄表账单
        /// </summary> 
        /// <returns>返回参数结果</returns> 
        public ReturnCode Charge_Calc_Meter(string MeterID, string MeterTypeArray)
        {
            // Starts a meter-reading calculation for MeterID, restricted by MeterTypeArray.
            // Degrees are sent as zero and IsCalc as 1, whereas CalcForMeter sends entered
            // readings with IsCalc 0 and returns a table.
            ReturnCode rc = new ReturnCode();
            try
            {
                ParameterList paras = new ParameterList();
                paras.addParameter("@MeterID", System.Data.SqlDbType.VarChar, 40, MeterID);
                paras.addParameter("@CustomerID", System.Data.SqlDbType.VarChar, 36, "");
                // LastReadDegree, CurrentReadDegree and UseDegrees are all fixed at 0 (double
                // literals declared Decimal) and CustomerID is empty, so the only real inputs are
                // the meter, the meter type list and the user.
                paras.addParameter("@LastReadDegree", System.Data.SqlDbType.Decimal, 0, 0d);
                paras.addParameter("@CurrentReadDegree", System.Data.SqlDbType.Decimal, 0, 0d);
                paras.addParameter("@UseDegrees", System.Data.SqlDbType.Decimal, 0, 0d);
                // Here @ShouldChargeDate is declared TinyInt with value 0, whereas CalcForMeter
                // sends it as an empty VarChar(10).
                paras.addParameter("@ShouldChargeDate", System.Data.SqlDbType.TinyInt, 0, 0);
                // MeterTypeArray is limited to 50 characters by its declaration.
                paras.addParameter("@MeterTypeArray", System.Data.SqlDbType.VarChar, 50, MeterTypeArray);
                paras.addParameter("@IsCalc", System.Data.SqlDbType.TinyInt, 0, 1);
                paras.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, System.Web.HttpContext.Current.Session["UserID"].ToString());
                rc = DataSource.RunProc("Charge_Calc_Meter", paras);
                paras.clareParameters();
            }
            catch (Exception ee)
            {
                rc.Summary = (new PublicFrame()).GetReplacedMessage(ee.Message);
                rc.Code = -999;
            }
            return rc;
        }
        /// <summary> 
        /// 计算虚拟表
        /// </summary> 
        /// <returns>返回参数结果</returns> 
        public ReturnCode Charge_Calc_DummyMeterApportion(string DummyMeterID)
        {
            // Runs Charge_Calc_DummyMeterApportion for one dummy meter. The ID string is declared
            // BigInt, ChargeSource is fixed at 1, and the session user is logged.
            ReturnCode rc = new ReturnCode();
            try
            {
                ParameterList paras = new ParameterList();
                paras.addParameter("@DummyMeterID", System.Data.SqlDbType.BigInt, 0, DummyMeterID);
                paras.addParameter("@ChargeSource", System.Data.SqlDbType.TinyInt, 0, 1);
                paras.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, System.Web.HttpContext.Current.Session["UserID"].ToString());
                rc = DataSource.RunProc("Charge_Calc_DummyMeterApportion", paras);
                paras.clareParameters();
            }
            catch (Exception ee)
            {
                rc.Summary = (new PublicFrame()).GetReplacedMessage(ee.Message); 
                rc.Code = -999;
            }
            return rc;
        }

        /// <summary> 
        /// 计算虚拟表
        /// </summary> 
        /// <returns>返回参数结果</returns> 
        public ReturnCode Charge_Calc_DummyMeterApportionForXX(string DummyMeterID)
        {
            // Same parameters and error handling as Charge_Calc_DummyMeterApportion; only the
            // procedure name, Charge_Calc_DummyMeterApportionForXX, differs.
            ReturnCode rc = new ReturnCode();
            try
            {
                ParameterList paras = new ParameterList();
                paras.addParameter("@DummyMeterID", System.Data.SqlDbType.BigInt, 0, DummyMeterID);
                paras.addParameter("@ChargeSource", System.Data.SqlDbType.TinyInt, 0, 1);
                paras.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, System.Web.HttpContext.Current.Session["UserID"].ToString());
                rc = DataSource.RunProc("Charge_Calc_DummyMeterApportionForXX", paras);
                paras.clareParameters();
            }
            catch (Exception ee)
            {
                rc.Summary = (new PublicFrame()).GetReplacedMessage(ee.Message);
                rc.Code = -999;
            }
            return rc;
        }

        /// <summary> 
        /// 结账
        /// </summary> 
        /// <returns>返回参数结果</returns> 
        public ReturnCode Charge_Calc_Closing(string ShouldChargeDate, string HouseID)
        {
            // Runs Charge_Calc_Closing for one house and charge period; Charge_Calc_CancelClosing
            // below sends the same two inputs to the matching cancel procedure.
            ReturnCode rc = new ReturnCode();
            try
            {
                ParameterList paras = new ParameterList();
                // ShouldChargeDate is limited to six characters by its VarChar(6) declaration,
                // compared with ten in the calculation wrappers; HouseID is declared BigInt.
                paras.addParameter("@ShouldChargeDate", System.Data.SqlDbType.VarChar, 6, ShouldChargeDate);
                paras.addParameter("@HouseID", System.Data.SqlDbType.BigInt, 0, HouseID);
                paras.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, System.Web.HttpContext.Current.Session["UserID"].ToString());
                rc = DataSource.RunProc("Charge_Calc_Closing", paras);
                paras.clareParameters();
            }
            catch (Exception ee)
            {
                rc.Summary = (new PublicFrame()).GetReplacedMessage(ee.Message);
                rc.Code = -999;
            }
            return rc;
        }

        /// <summary> 
        /// 取消结账
        /// </summary> 
        /// <returns>返回参数结果</returns> 
        public ReturnCode Charge_Calc_CancelClosing(string ShouldChargeDate, string HouseID)
        {
            // Counterpart of Charge_Calc_Closing with the same inputs and error handling, but it
            // runs Charge_Calc_ClosingCancel.
            ReturnCode rc = new ReturnCode();
            try
            {
                ParameterList paras = new ParameterList();
                paras.addParameter("@ShouldChargeDate", System.Data.SqlDbType.VarChar, 6, ShouldChargeDate);
                paras.addParameter("@HouseID", System.Data.SqlDbType.BigInt, 0, HouseID);
                // @UserID receives the session object itself rather than its ToString result, so a
                // missing key hands null to ParameterList instead of throwing at this line.
                paras.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, System.Web.HttpContext.Current.Session["UserID"]);
                rc = DataSource.RunProc("Charge_Calc_ClosingCancel", paras);
                paras.clareParameters();
            }
            catch (Exception ee)
            {
                rc.Summary = (new PublicFrame()).GetReplacedMessage(ee.Message);
                rc.Code = -999;
            }
            return rc;
        }

        /// <summary> 
        /// 更新客户计费详细信息
        /// </summary> 
        /// <param name="ID">主键列</param> 
        /// <param name="CustomerID">客户ID</param> 
        /// <param name="ChargeID">费用ID</param> 
        /// <param name="CalcStartDate">计费开始时间</param> 
        /// <param name="CalcEndDate">计费结束时间</param> 
        /// <param name="ShouldChargeDate">应收款月份</param> 
        /// <param name="ChargeSum">应收款</param> 
        /// <param name="DiscountType">折让方式</param> 
        /// <param name="Discount">折让</param> 
        /// <param name="IsCheck">是否已核对</param> 
        /// <param name="CheckUserID">核对人ID</param> 
        /// <param name="CheckDate">核对时间</param> 
        /// <param name="ChargeSource">计费来源</param> 
        /// <param name="LastReadDegree">本期起度</param> 
        /// <param name="CurrentReadDegree">本期止度</param> 
        /// <param name="UseDegrees">使用度数</param> 
        /// <param name="Remark">备注说明</param> 
        /// <returns>返回参数结果</returns> 
        public ReturnCode CustomerChargeDetailUpdate(long ID, string CustomerID, string ChargeID, string CalcStartDate, string CalcEndDate, string ShouldChargeDate, double ChargeSum, string DiscountType, double Discount, int IsCheck, int CheckUserID, string CheckDate, string ChargeSource, double LastReadDegree, double CurrentReadDegree, double UseDegrees, string Remark)
        {
            // Rewrites one detail row through Charge_Calc_UpdateChargeDetail. The arguments keep
            // their .NET types (long, string, double, int) and are declared with the SQL types
            // shown.
            ReturnCode rc = new ReturnCode();
            try
            {
                ParameterList paras = new ParameterList();
                paras.addParameter("@ID", System.Data.SqlDbType.BigInt, 0, ID);
                // CustomerID and ChargeID are strings declared BigInt here, whereas the
                // calculation wrappers send CustomerID as VarChar(36) text.
                paras.addParameter("@CustomerID", System.Data.SqlDbType.BigInt, 0, CustomerID);
                paras.addParameter("@ChargeID", System.Data.SqlDbType.BigInt, 0, ChargeID);
                paras.addParameter("@CalcStartDate", System.Data.SqlDbType.VarChar, 10, CalcStartDate);
                paras.addParameter("@CalcEndDate", System.Data.SqlDbType.VarChar, 10, CalcEndDate);
                paras.addParameter("@ShouldChargeDate", System.Data.SqlDbType.VarChar, 10, ShouldChargeDate);
                paras.addParameter("@ChargeSum", System.Data.SqlDbType.Decimal, 0, ChargeSum);
                paras.addParameter("@DiscountType", System.Data.SqlDbType.VarChar, 20, DiscountType);
                // Discount, IsCheck, CheckUserID, CheckDate and ChargeSource are all declared
                // VarChar(10), even where the .NET value is a double or int, so the procedure
                // receives them in that declared form.
                paras.addParameter("@Discount", System.Data.SqlDbType.VarChar, 10, Discount);
                paras.addParameter("@IsCheck", System.Data.SqlDbType.VarChar, 10, IsCheck);
                paras.addParameter("@CheckUserID", System.Data.SqlDbType.VarChar, 10, CheckUserID);
                paras.addParameter("@CheckDate", System.Data.SqlDbType.VarChar, 10, CheckDate);
                paras.addParameter("@ChargeSource", System.Data.SqlDbType.VarChar, 10, ChargeSource);
                paras.addParameter("@LastReadDegree", System.Data.SqlDbType.Decimal, 0, LastReadDegree);
                paras.addParameter("@CurrentReadDegree", System.Data.SqlDbType.Decimal, 0, CurrentReadDegree);
                paras.addParameter("@UseDegrees", System.Data.SqlDbType.Decimal, 0, UseDegrees);
                // As in Charge_Calc_CancelClosing, the raw session object is bound as @UserID,
                // without ToString.
                paras.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, System.Web.HttpContext.Current.Session["UserID"]);
                paras.addParameter("@Remark", System.Data.SqlDbType.VarChar, 255, Remark);
                rc = DataSource.RunProc("Charge_Calc_UpdateChargeDetail", paras);
                paras.clareParameters();
            }
            catch (Exception ee)
            {
                rc.Summary = (new PublicFrame()).GetReplacedMessage(ee.Message);
                rc.Code = -999;
            }
            return rc;
        }

        /// <summary> 
        /// 增加客户计费详细信息
        /// </summary>
        /// <param name="HouseID">指定房屋ID批量生成</param> 
        /// <param name="CustomerID">客户ID</param> 
        /// <param name="MeterID">仪表ID</param> 
        /// <param name="ChargeID">费用ID</param> 
        /// <param name="CalcStartDate">计费开始时间</param> 
        /// <param name="CalcEndDate">计费结束时间</param> 
        /// <param name="ShouldChargeDate">应收款月份</param> 
        /// <param name="Price">单价</param> 
        /// <param name="Amount">数量</param> 
        /// <param name="ChargeSum">应收金额</param> 
        /// <param name="DiscountType">折让方式</param> 
        /// <param name="Discount">折让</param> 
        /// <param name="IsCheck">是否已核对</param> 
        /// <param name="CheckUserID">核对人ID</param> 
        /// <param name="CheckDate">核对时间</param> 
        /// <param name="ChargeSource">计费来源</param> 
        /// <param name="LastReadDegree">本期起度</param> 
        /// <param name="CurrentReadDegree">本期止度</param> 
        /// <param name="UseDegrees">使用度数</param> 
        /// <param name="Dynameter">动力表ID</param> 
        /// <param name="UserID">用户ID</param> 
        /// <param name="DateString">时间范围</param> 
        /// <returns>返回参数结果</returns> 
        public ReturnCode CustomerChargeDetailAdd(string HouseID, string CustomerID, string MeterID, string ChargeID, string CalcStartDate, string CalcEndDate, string ShouldChargeDate, string Price, string Amount, string ChargeSum, string DiscountType, string Discount, string Rate, int IsCheck, int CheckUserID, string CheckDate, string ChargeSource, string LastReadDegree, string CurrentReadDegree, string UseDegrees, string Dynameter, string UserID, string DateString, int IsModify = 0)
        {
            // Convenience overload: forwards to the full version with DummyMeterID null and Remark
            // empty, passes DateString on as DateStrig, and passes IsModify through, which
            // defaults to 0.
            return CustomerChargeDetailAdd(HouseID, CustomerID, MeterID, null, ChargeID, CalcStartDate, CalcEndDate, ShouldChargeDate, Price, Amount, ChargeSum, DiscountType, Discount,
                Rate, IsCheck, CheckUserID, CheckDate, ChargeSource, LastReadDegree, CurrentReadDegree,
                UseDegrees, Dynameter, UserID, "", DateString, IsModify);
        }

        /// <summary>
        /// Inserts a detail row through Charge_Calc_AddChargeDetail. Every amount and ID arrives as
        /// a string, so this method parses nothing; conversion to the declared types happens in
        /// ParameterList or the database.
        /// </summary>
        public ReturnCode CustomerChargeDetailAdd(string HouseID, string CustomerID, string MeterID, string DummyMeterID, string ChargeID, string CalcStartDate, string CalcEndDate, string ShouldChargeDate, string Price, string Amount, string ChargeSum, 
            string DiscountType, string Discount, string Rate, int IsCheck, int CheckUserID, string CheckDate, string ChargeSource, string LastReadDegree, string CurrentReadDegree,
            string UseDegrees, string Dynameter, string UserID, string Remark, string DateStrig,int IsModify)
        {
            ReturnCode rc = new ReturnCode();
            try
            {
                ParameterList paras = new ParameterList();
                // HouseID is declared BigInt, while CustomerID stays text of up to 36 characters,
                // as in the calculation wrappers.
                paras.addParameter("@HouseID", System.Data.SqlDbType.BigInt, 0, HouseID);
                paras.addParameter("@CustomerID", System.Data.SqlDbType.VarChar, 36, CustomerID);
                paras.addParameter("@MeterID", System.Data.SqlDbType.BigInt, 0, MeterID);
                // DummyMeterID is null when the call comes through the shorter overload.
                paras.addParameter("@DummyMeterID", System.Data.SqlDbType.BigInt, 0, DummyMeterID);
                paras.addParameter("@ChargeID", System.Data.SqlDbType.BigInt, 0, ChargeID);
                paras.addParameter("@CalcStartDate", System.Data.SqlDbType.VarChar, 10, CalcStartDate);
                paras.addParameter("@CalcEndDate", System.Data.SqlDbType.VarChar, 10, CalcEndDate);
                paras.addParameter("@ShouldChargeDate", System.Data.SqlDbType.VarChar, 10, ShouldChargeDate);
                // Price, Amount, ChargeSum, Discount and Rate are strings declared Decimal; an
                // empty string is handed over unchanged.
                paras.addParameter("@Price", System.Data.SqlDbType.Decimal, 0, Price);
                paras.addParameter("@Amount", System.Data.SqlDbType.Decimal, 0, Amount);
                paras.addParameter("@ChargeSum", System.Data.SqlDbType.Decimal, 0, ChargeSum);
                paras.addParameter("@DiscountType", System.Data.SqlDbType.VarChar, 20, DiscountType);
                paras.addParameter("@Discount", System.Data.SqlDbType.Decimal, 0, Discount);
                paras.addParameter("@Rate", System.Data.SqlDbType.Decimal, 0, Rate);
                paras.addParameter("@IsCheck", System.Data.SqlDbType.VarChar, 10, IsCheck);
                paras.addParameter("@CheckUserID", System.Data.SqlDbType.VarChar, 10, CheckUserID);
                paras.addParameter("@CheckDate", System.Data.SqlDbType.VarChar, 10, CheckDate);
                paras.addParameter("@ChargeSource", System.Data.SqlDbType.VarChar, 10, ChargeSource);
                paras.addParameter("@LastReadDegree", System.Data.SqlDbType.Decimal, 0, LastReadDegree);
                paras.addParameter("@CurrentReadDegree", System.Data.SqlDbType.Decimal, 0, CurrentReadDegree);
                paras.addParameter("@UseDegrees", System.Data.SqlDbType.Decimal, 0, UseDegrees);
                paras.addParameter("@Dynameter", System.Data.SqlDbType.Decimal, 0, Dynameter);
                // Unlike the other wrappers, the acting user is the UserID argument declared Int,
                // not the session value.
                paras.addParameter("@UserID", System.Data.SqlDbType.Int, 0, UserID);
                paras.addParameter("@Remark", System.Data.SqlDbType.VarChar, 255, Remark);
                // The parameter name @DateStrig matches the method's DateStrig argument, and the
                // declared size 0 leaves the length to ParameterList.
                paras.addParameter("@DateStrig", System.Data.SqlDbType.VarChar, 0, DateStrig);
                paras.addParameter("@IsModify", System.Data.SqlDbType.Int, 0, IsModify);
                rc = DataSource.RunProc("Charge_Calc_AddChargeDetail", paras);
                paras.clareParameters();
            }
            catch (Exception ee)
            {
                rc.Summary = (new PublicFrame()).GetReplacedMessage(ee.Message);
                rc.Code = -999;
            }
            return rc;
        }

        /// <summary> 
        /// 计算管理费账单
        /// </summary> 
        /// <param name="HouseID">房屋ID</param> 
        /// <param name="CustomerID">客户ID</param> 
        /// <param name="CalcStartDate">计费开始时间</param> 
        /// <param name="CalcEndDate">计费结束时间</param> 
        /// <param name="CalcType">手工生成方式</param> 
        /// <param name="ChargeID">手工生成选择费用ID</param> 
        /// <param name="dt">返回计算结果列表</param> 
        /// <returns>返回参数结果</returns> 
        public ReturnCode CalcForAdministrator(string HouseID, string CustomerID, string CalcStartDate, string CalcEndDate,string CalcType,
            string ChargeID,
            DataTable dt)
        {
            // Calls the same Charge_Calc_Administrator procedure as the two overloads above, but
            // with IsCalc 0, a single ChargeID instead of ChargeItemList and a caller-supplied
            // CalcType string. The procedure's result rows are loaded into the caller's dt.
            ReturnCode rc = new ReturnCode();
            try
            {
                ParameterList paras = new ParameterList();
                // HouseID is declared BigInt here, compared with VarChar(20) in
                // Charge_Calc_Administrator for the same procedure.
                paras.addParameter("@HouseID", System.Data.SqlDbType.BigInt, 0, HouseID);
                paras.addParameter("@CustomerID", System.Data.SqlDbType.VarChar, 36, CustomerID);
                paras.addParameter("@CalcStartDate", System.Data.SqlDbType.VarChar, 10, CalcStartDate);
                paras.addParameter("@CalcEndDate", System.Data.SqlDbType.VarChar, 10, CalcEndDate);
                paras.addParameter("@ShouldChargeDate", System.Data.SqlDbType.VarChar, 10, "");
                // CalcType arrives as a string and is declared TinyInt.
                paras.addParameter("@CalcType", System.Data.SqlDbType.TinyInt, 0, CalcType);
                paras.addParameter("@ChargeSource", System.Data.SqlDbType.TinyInt, 0, 1);
                // IsCalc 0 here against 1 in Charge_Calc_Administrator is what separates the two
                // calling modes; with 0, the caller receives the rows the procedure returns in dt.
                paras.addParameter("@IsCalc", System.Data.SqlDbType.TinyInt, 0, 0);
                // One charge standard is picked through ChargeID, declared BigInt.
                paras.addParameter("@ChargeID", System.Data.SqlDbType.BigInt, 0, ChargeID);
                paras.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, System.Web.HttpContext.Current.Session["UserID"].ToString()); 
                rc = DataSource.RunProc("Charge_Calc_Administrator", paras, dt);
                paras.clareParameters();
            }
            catch (Exception ee)
            {
                // Unlike the Charge_Calc_* wrappers, this catch keeps the raw exception message
                // without GetReplacedMessage.
                rc.Code = -999;
                rc.Summary = ee.Message;
            }
            return rc;
        }

        /// <summary> 
        /// 计算抄表账单
        /// </summary> 
        /// <param name="MeterID">仪表ID</param> 
        /// <param name="CustomerID">客户ID</param> 
        /// <param name="LastReadDegree">本期起度</param> 
        /// <param name="CurrentReadDegree">本期止度</param> 
        /// <param name="UseDegrees">使用度数</param> 
        /// <param name="ChargeID">手工生成选择费用ID</param> 
        /// <param name="dt">返回计算结果列表</param> 
        /// <returns>返回参数结果</returns> 
        public ReturnCode CalcForMeter(string MeterID, string CustomerID, string LastReadDegree, string CurrentReadDegree, string UseDegrees, 
            string ChargeID,
            DataTable dt)
        {
            // Meter counterpart of CalcForAdministrator: sends the entered readings, IsCalc 0 and
            // one ChargeID to Charge_Calc_Meter and fills dt with what the procedure returns.
            ReturnCode rc = new ReturnCode();
            try
            {
                ParameterList paras = new ParameterList();
                paras.addParameter("@MeterID", System.Data.SqlDbType.VarChar, 40,MeterID);
                paras.addParameter("@CustomerID", System.Data.SqlDbType.VarChar, 36, CustomerID);
                // A null or empty reading becomes 0m. Otherwise Convert.ToDecimal parses it with
                // the current culture, so "12.5" gives 12.5m, while "abc" throws a FormatException
                // that the catch reports as code -999 with the raw message.
                paras.addParameter("@CurrentReadDegree", System.Data.SqlDbType.Decimal, 14, string.IsNullOrEmpty(CurrentReadDegree) ?0m:Convert.ToDecimal(CurrentReadDegree));
                paras.addParameter("@LastReadDegree", System.Data.SqlDbType.Decimal, 14, string.IsNullOrEmpty(LastReadDegree) ? 0m : Convert.ToDecimal(LastReadDegree));
                paras.addParameter("@UseDegrees", System.Data.SqlDbType.Decimal, 14, string.IsNullOrEmpty(UseDegrees) ? 0m : Convert.ToDecimal(UseDegrees));

                paras.addParameter("@ShouldChargeDate", System.Data.SqlDbType.VarChar, 10, "");
                paras.addParameter("@ChargeSource", System.Data.SqlDbType.TinyInt, 0, 1);
                paras.addParameter("@IsCalc", System.Data.SqlDbType.TinyInt, 0, 0);
                paras.addParameter("@ChargeID", System.Data.SqlDbType.BigInt, 0, ChargeID);
                paras.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, System.Web.HttpContext.Current.Session["UserID"].ToString());
                // The ChargeSource 1 and IsCalc 0 constants together with dt select the
                // result-returning mode of Charge_Calc_Meter; rc comes from RunProc.
                rc = DataSource.RunProc("Charge_Calc_Meter", paras,dt);
                paras.clareParameters();
            }
            catch (Exception ee)
            {
                rc.Code = -999;
                rc.Summary = ee.Message; 
            }
            return rc;
        }

        /// <summary>
        /// 获取权限步骤的片区权限
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public string GetPrecinctPermission(long userId)
        { 
            // Returns the distinct precinct IDs linked to the houses assigned to userId in
            // CRM_OperatorHouse, as one comma-separated string, or an empty string when there are
            // none; the paged listings turn an empty result into "0" before use.
            string result = string.Empty;
            // For each assigned house, the AncestorID path without its first character, with the
            // house's own ID appended, is passed to dbo.Get_StrArrayStrOfIndex with separator '|'
            // and index 2. DISTINCT keeps each precinct once. userId is written into the text
            // inside quotes.
            string strSql = @"
                    SELECT DISTINCT a.PrecinctID
                    FROM (
	                    SELECT dbo.Get_StrArrayStrOfIndex(substring(AncestorID,2,len(AncestorID)-1)+convert(varchar(10),ID),'|',2) AS PrecinctID
	                    FROM CRM_HouseInfo WITH(NOLOCK) where ID IN(select HouseID from CRM_OperatorHouse WITH(NOLOCK) where OperatorCode = '"+userId+@"')
                    ) a
                ";
            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);
            // dt is checked for null and rows first, so with no assigned houses the result stays
            // empty and the Substring below never runs on an empty string.
            if (dt != null && dt.Rows.Count > 0)
            { 
                for (int i = 0; i < dt.Rows.Count; i++)
                { 
                    // Each PrecinctID goes through CNullToInt and gets a trailing comma; for
                    // example, rows 5 and 7 build "5,7,".
                    result = result + PublicFuction.CNullToInt(dt.Rows[i]["PrecinctID"]) + ","; 
                }
                // Dropping the last character removes the final comma, so "5,7," becomes "5,7".
                result = result.Substring(0, result.Length - 1);
            }
            return result;
        }

        /// <summary> 
        /// 客户计费详细信息分页查询
        /// </summary> 
        /// <param name="strWhere">WHERE条件语句</param> 
        /// <param name="HouseID">房屋ID</param> 
        /// <param name="curPage">当前页数</param> 
        /// <param name="pageSize">每页显示记录数</param> 
        /// <param name="total">得到总记录数</param> 
        /// <returns>客户计费详细信息结果</returns> 
        public DataTable CustomerChargeDetailQuery(string strWhere, int HouseID, int curPage, int pageSize, out int total)
        {
            // Keeps the shorter signature working by calling the full version with isChargePaid 0,
            // which adds no unpaid-and-overdue filter.
            return CustomerChargeDetailQuery(strWhere, HouseID, curPage, pageSize, 0, out total);
        }

        /// <summary> 
        /// 客户计费详细信息分页查询
        /// </summary> 
        /// <param name="strWhere">WHERE条件语句</param> 
        /// <param name="HouseID">房屋ID</param> 
        /// <param name="curPage">当前页数</param> 
        /// <param name="pageSize">每页显示记录数</param> 
        /// <param name="total">得到总记录数</param> 
        /// <returns>客户计费详细信息结果</returns> 
        public DataTable CustomerChargeDetailQuery(string strWhere, int HouseID, int curPage, int pageSize, int isChargePaid, out int total)
        {
            // A negative house ID becomes 0, which every branch below reads as 'no house
            // restriction'.
            if (HouseID < 0)
            {
                HouseID = 0;
            }
            string strRole = "";
            // Decides whether charge item role filtering applies. @count starts at 1 and is
            // recomputed only if one of the user's roles has rows in System_RoleChargeItem; it
            // then becomes the number of the user's roles that have none. Example: roles A and B
            // both restricted give 0, so filtering applies; A restricted and C unrestricted give
            // 1, so no filtering. The script ends with one SELECT, so one result row comes back.
            string sqlStrRole = @" declare @count int 
set @count=1
if exists(select 1 from System_RoleChargeItem with (nolock) where roleid in (select roleid from system_roleuser with (nolock) where userid = @UserID))
begin
select @count=count(roleid) from system_roleuser with (nolock) where userid = @UserID and RoleID not in (select RoleID from System_RoleChargeItem with (nolock) )
end	
select @count as NeedRoleCheck";
            ParameterList paras = new ParameterList();
            // The role check uses SystemUsers.UserID rather than Session["UserID"].
            paras.addParameter("@UserID", System.Data.SqlDbType.Int, 0, SystemUsers.UserID);
            DataTable tableRole = new DataTable();
            ReturnCode rcRole = DataSource.Query(sqlStrRole, paras, tableRole);

            // A result of 0 means every role the user holds is limited to listed charge items, so
            // strRole keeps only rows whose item is granted to one of those roles.
            if (PublicFuction.CNullToInt(tableRole.Rows[0][0]) == 0)
            { 
                // strRole filters on d.ID, the charge item alias in the listing query, and writes
                // the user ID into the text as a number.
                strRole = " and d.ID in (select ChargeItemID from System_RoleChargeItem with (nolock) where roleid in (select roleid from system_roleuser with (nolock) where userid = " + SystemUsers.UserID  + ")) \n";
            }
            StringBuilder sqlWhere = new StringBuilder();
            StringBuilder myWhere = new StringBuilder();
            StringBuilder sqlCount = new StringBuilder();
            StringBuilder tempTable = new StringBuilder();
            string PrecinctIDS = String.Empty;
            StringBuilder preSql = new StringBuilder();

            //增加片区权限
            if (!SystemUsers.UserID.ToString().Equals("1"))
            {
                // Every user except ID 1 is limited to the precincts returned by
                // GetPrecinctPermission.
                PrecinctIDS = GetPrecinctPermission(SystemUsers.UserID);
                // An empty precinct list is replaced by "0", so the split below yields a single 0
                // entry instead of an empty list.
                PrecinctIDS = PrecinctIDS == "" ? "0" : PrecinctIDS;

                // preSql declares @TempPrecinct and fills it from the F1 column of dbo.f_splitstr.
                // It is put in front of both the count batch and the page batch, because a table
                // variable exists only within the batch that declares it.
                preSql.AppendLine("DECLARE @TempPrecinct TABLE (PrecinctID BIGINT)");
                preSql.AppendLine("INSERT INTO @TempPrecinct(PrecinctID)");
                preSql.AppendLine("SELECT F1 FROM dbo.f_splitstr('" + PrecinctIDS + "',','); ");
            }

            if (HouseID > 0)
            {
                // For a positive HouseID, a recursive CTE collects that house and every descendant
                // reached through parentID and stores them in @TempHouse. Example: house 10 with
                // child 11 and grandchild 12 fills @TempHouse with 10, 11 and 12. The table
                // variable lets a later statement use the set, whereas a CTE is visible only to
                // the one statement that follows it.
                tempTable.AppendLine("declare @TempHouse table(HouseID bigint)");
                tempTable.AppendLine(";with cte as (");
                tempTable.AppendLine("    select ID from crm_houseinfo WITH(NOLOCK) WHERE id=@HouseID");
                tempTable.AppendLine("    union all");
                tempTable.AppendLine("    select a.ID from crm_houseInfo a WITH(NOLOCK)");
                tempTable.AppendLine("    inner join cte b on a.parentID=b.id");
                tempTable.AppendLine(")");
                tempTable.AppendLine("insert into @TempHouse(HouseID)");
                tempTable.AppendLine("select ID from cte");
            }

            // The count query puts 'select count(1)' in front of the same FROM, joins and WHERE
            // held in sqlCount, so total matches the filter of the page query.
            string CountSql = @"select count(1) 
";
            // @HouseID is declared varchar but holds the numeric ID, which the CTE compares with
            // id; both declarations open every batch built below.
            sqlWhere.Append("Declare @HouseID varchar(200)\r\n");
            sqlWhere.AppendFormat("Set @HouseID='{0}'\r\n", HouseID);
            sqlWhere.Append("Declare @UserID BigInt\r\n");
            sqlWhere.AppendFormat("Set @UserID={0}\r\n", SystemUsers.UserID);
            sqlWhere.Append(tempTable.ToString());
            // myWhere starts as a copy of the declarations and house set, so the page query and
            // the count query run with identical variables.
            myWhere.Append(sqlWhere);
            myWhere.Append(@"SELECT * FROM (
");
            // ROW_NUMBER orders by house (y.OrderStr), then customer, then calculation start, and
            // gives the Num used for paging. CalcDelaySum is 0 when there is no open move-in
            // record and the item has ChargeItemAccountKind 1 with IsTrue 0. It is the stored
            // DelaySum when that is non-zero or the row is flagged IsChargeDelay or IsFrozen.
            // Otherwise dbo.Fun_Calc_DelaySum gets today's date in yyyy-mm-dd form and the open
            // amount, for example 300 actual minus 120 paid minus 30 frozen = 150.
            myWhere.Append(@"SELECT ROW_NUMBER() OVER(ORDER BY y.OrderStr,b.ID,a.CalcStartDate) AS Num, A.ID AS CID, 
                                a.*,case when a.IsPaid = 0 then '未缴清' when a.IsPaid = 1 then '部分缴清' else '已缴清' end
                                IsPaidName,case when a.IsCheck = 0 then '否' else '是' end IsCheckName,
case when mmaster.ID is null and d.ChargeItemAccountKind=1 and a.IsTrue=0 then 0 
 when (a.DelaySum <> 0 OR a.IsChargeDelay=1 or a.IsFrozen=1) then a.DelaySum 
else dbo.Fun_Calc_DelaySum(c.IsDelay,c.Rate,c.IsDelayDays,c.DerateMonthDay,c.RoundType,a.ShouldChargeDate,CONVERT(varchar(100), GETDATE(), 23),a.ActualChargeSum - a.PaidChargeSum - a.FrozenChargeSum,c.ID,a.ID) end as CalcDelaySum, 
case when a.IsClosing = 0 then '未结账' else '已结账' end IsClosingName,case when a.IsEdit=0 then '未' else '已' 
end IsEditName,case when a.CustomerID=0 then a.ManualCustomerName else b.CustomerName end CustomerName,y.HouseName,c.ChargeName,g.HouseName MainHouseName, e.MeterID MeterName,d.ChargeItemTypeID,d.ChargeItemName 
,(case when mmaster.ID is null and d.ChargeItemAccountKind=1 and a.IsTrue=0 then '虚拟' else '真实' end) ftype 
,(case when d.IsNoNc=0 then a.TaxAmount else 0 end) nTaxAmount 
,(case when d.IsNoNc=0 then a.NotTaxAmount else 0 end) nNotTaxAmount,a2.ID as CorrectChargeDetailID 
");
            // FROM and joins are kept in sqlCount so both queries share them. a2 finds a later row
            // whose CorrectID points at this one. mmaster finds an open move-in record (MoveInFlag
            // 0, IsGetHouse 1) for the charged house; its absence drives the virtual ftype and the
            // zero delay sum above.
            sqlCount.Append(@"from Wygl_Charge_CustomerChargeDetail a WITH(NOLOCK) 
left join Wygl_Charge_CustomerChargeDetail a2 WITH(NOLOCK) on a2.CorrectID = a.ID 
left join Wygl_Tenement_CustomerInfo b WITH(NOLOCK) on a.CustomerID = b.ID 
left join Wygl_Charge_ChargeStandard c WITH(NOLOCK) on a.ChargeID = c.ID 
left join Wygl_Charge_ChargeItem d WITH(NOLOCK) on d.ID = a.ChargeItemID 
left join Wygl_Charge_HouseMeter e WITH(NOLOCK) on e.ID = a.MeterID  
left join CRM_HouseInfo g WITH(NOLOCK) on g.ID = b.HouseID  
left join Wygl_Tenement_MoveInMaster mmaster WITH(NOLOCK) on mmaster.HouseID=a.HouseID and mmaster.MoveInFlag=0 and mmaster.IsGetHouse=1  
");

            // With a house selected, rows must be in @TempHouse, and y is joined through that set
            // to an undeleted house.
            if (HouseID > 0)
            {
                sqlCount.AppendLine("inner join @TempHouse hh on hh.HouseID=a.HouseID ");
                sqlCount.AppendLine("inner join CRM_HouseInfo y WITH(NOLOCK) on hh.HouseID = y.ID and isnull(y.IsDelete,0)=0 \n");
            }
            else
            {
                // Without a house, y is joined directly on the detail's HouseID; because this is
                // an inner join, a detail on a missing or deleted house (IsDelete 1) drops out in
                // both branches.
                sqlCount.Append("inner join CRM_HouseInfo y WITH(NOLOCK) on a.HouseID = y.ID and isnull(y.IsDelete,0)=0 \n");
            }

            //增加片区权限
            if (!SystemUsers.UserID.ToString().Equals("1"))
            { 
                // Only details whose PrecinctID is in @TempPrecinct are kept; user 1 gets neither
                // the table nor this join.
                sqlCount.AppendLine(" INNER JOIN @TempPrecinct pp on a.PrecinctID = pp.PrecinctID ");
            }

            // Leaves out rows that another row has corrected (a2 found) and rows that are
            // themselves corrections (CorrectID set).
            sqlCount.Append(" Where (a2.ID is null and isnull(a.CorrectID,0)=0)\r\n");
            
            if (isChargePaid == 1)
            {
                // isChargePaid 1 keeps only rows not fully paid (IsPaid other than 2) whose
                // calculation period ended before now.
                sqlCount.Append(" AND a.IsPaid <> 2 AND a.CalcEndDate < GETDATE() \n");
            }

            if (!string.IsNullOrEmpty(strWhere))
            {
                // strWhere is raw SQL placed after the base WHERE, so it must start with AND or OR
                // and may use the aliases a, a2, b, c, d, e, g, mmaster and y.
                sqlCount.Append(strWhere);
            }
            // strRole comes last, so its leading 'and' follows whatever the caller's condition
            // ended with.
            sqlCount.Append(strRole);
            myWhere.Append(sqlCount);
            myWhere.Append(" ) t\r\n");
            // Num is 1-based. Example: curPage 3 and pageSize 20 keep Num 41 to 60, since (3-1)*20
            // < Num <= 3*20. A curPage of 0 or below gives a window below 1, so no rows are
            // returned.
            myWhere.AppendFormat("WHERE t.Num > ({0}-1)*{1} AND t.Num <= {0}*{1} \r\n", curPage, pageSize);

            DataTable wygl = new DataTable();

            DataTable dt = new DataTable();
            // Count batch: precinct table, declarations and house set, 'select count(1)', then
            // FROM, joins and WHERE.
            DataSource.Query(preSql.ToString() + sqlWhere + CountSql + sqlCount.ToString(), null, dt);
            // COUNT without GROUP BY yields one row, and its value, passed through CNullToInt,
            // becomes total.
            total = PublicFuction.CNullToInt(dt.Rows[0][0]);
            // The page query runs as a separate batch, so preSql is prefixed again to declare
            // @TempPrecinct anew.
            DataSource.Query(preSql.ToString() + myWhere.ToString(), null, wygl);
            return wygl;
        }
        /// <summary>
        /// Variant of the paged listing that can read a history view, dates the delay charge by
        /// PaidEndDate, and pages in two stages. An inner query numbers only the matching detail
        /// IDs; the outer query joins all display columns back by that ID for the requested page.
        /// </summary>
        public DataTable CustomerChargeDetailQuery2(string strWhere, int HouseID, int curPage, int pageSize, int isChargePaid, string PaidEndDate, out int total, int IsHistoryChecked = 0)
        {
            if (HouseID < 0)
            {
                HouseID = 0;
            }
            // IsHistoryChecked 1 switches every reference to the detail table, the a2 self-joins
            // included, to Wygl_Charge_CustomerChargeDetail_View.
            string Table = "Wygl_Charge_CustomerChargeDetail";
            if (IsHistoryChecked == 1)
            {
                Table = "Wygl_Charge_CustomerChargeDetail_View";
            }
            string strRole = "";
            // Same role check as in CustomerChargeDetailQuery; a 0 in the first cell turns on the
            // strRole restriction.
            string sqlStrRole = @" declare @count int 
set @count=1
if exists(select 1 from  System_RoleChargeItem  with (nolock)  where roleid in (select roleid from system_roleuser  with (nolock) where userid = @UserID))
begin
select @count=count(roleid) from system_roleuser  with (nolock) where userid = @UserID and RoleID not in (select RoleID from  System_RoleChargeItem with (nolock) )
end	
select @count as NeedRoleCheck";
            ParameterList paras = new ParameterList();
            paras.addParameter("@UserID", System.Data.SqlDbType.Int, 0, SystemUsers.UserID);
            DataTable tableRole = new DataTable();
            ReturnCode rcRole = DataSource.Query(sqlStrRole, paras, tableRole);

            if (PublicFuction.CNullToInt(tableRole.Rows[0][0]) == 0)
            {
                strRole = " and d.ID in (select ChargeItemID from System_RoleChargeItem  with (nolock) where roleid in (select roleid from system_roleuser  with (nolock) where userid = " + SystemUsers.UserID + ")) \n";
            }
            StringBuilder sqlWhere = new StringBuilder();
            StringBuilder myWhere = new StringBuilder();
            StringBuilder sqlCount = new StringBuilder();
            StringBuilder tempTable = new StringBuilder();
            StringBuilder strWhere1 = new StringBuilder();
            StringBuilder strWhere2 = new StringBuilder();
            string PrecinctIDS = String.Empty;
            StringBuilder preSql = new StringBuilder();

            // Here the house subtree and the precinct filter exclude each other: a selected house
            // uses only the CTE, and the precinct table is built only when no house is given and
            // the user is not ID 1.
            if (HouseID > 0)
            {
                // The CTE is appended to the declarations and must stay directly in front of the
                // statement that uses it, because a CTE is visible only to the single statement
                // that follows; the count SELECT and the outer page SELECT each begin right after
                // it.
                tempTable.AppendLine(";with cte as (");
                tempTable.AppendLine("    select ID from crm_houseinfo WITH(NOLOCK) WHERE id=@HouseID");
                tempTable.AppendLine("    union all");
                tempTable.AppendLine("    select a.ID from crm_houseInfo a WITH(NOLOCK)");
                tempTable.AppendLine("    inner join cte b on a.parentID=b.id");
                tempTable.AppendLine(")");
            }
            else
            {
                //增加片区权限
                if (!SystemUsers.UserID.ToString().Equals("1"))
                {
                    PrecinctIDS = GetPrecinctPermission(SystemUsers.UserID);
                    PrecinctIDS = PrecinctIDS == "" ? "0" : PrecinctIDS;

                    preSql.AppendLine("DECLARE @TempPrecinct TABLE (PrecinctID BIGINT)");
                    preSql.AppendLine("INSERT INTO @TempPrecinct(PrecinctID)");
                    preSql.AppendLine("SELECT F1 FROM dbo.f_splitstr('" + PrecinctIDS + "',','); ");
                }
            }

            // CountSql has no FROM of its own because strWhere2, appended after it, starts with
            // one.
            string CountSql = @"select count(1) ";
            sqlWhere.Append("Declare @HouseID varchar(200)\r\n");
            sqlWhere.AppendFormat("Set @HouseID='{0}'\r\n", HouseID);
            sqlWhere.Append("Declare @UserID BigInt\r\n");
            sqlWhere.AppendFormat("Set @UserID={0}\r\n", SystemUsers.UserID);
            sqlWhere.Append(tempTable.ToString());
            myWhere.Append(sqlWhere);

            // The outer SELECT takes t.Num and t.CID from the numbered subquery and every column
            // of the rejoined row a. It adds display labels, IsFrozenName ('是' when
            // FrozenChargeSum is above 0), the period as 'yyyy-mm-dd~yyyy-mm-dd' through CONVERT
            // style 120 cut to 10 characters, and CalcDelaySum as in CustomerChargeDetailQuery,
            // but dated by PaidEndDate with its quotes doubled.
            myWhere.AppendLine(@"SELECT t.*,a.*,CASE WHEN ISNULL(a.FrozenChargeSum,CONVERT(DECIMAL(18,2),0))  >0 THEN '是' ELSE '否' end AS IsFrozenName, CONVERT(VARCHAR(10),a.CalcStartDate,120)+'~'+CONVERT(VARCHAR(10),a.CalcEndDate,120) AS CalcStartDate1, case when a.IsPaid = 0 then '未缴清' when a.IsPaid = 1 then '部分缴清' else '已缴清' end
IsPaidName,case when a.IsCheck = 0 then '否' else '是' end IsCheckName,
case when mmaster.ID is null and d.ChargeItemAccountKind=1 and a.IsTrue=0 then 0
when (a.DelaySum <> 0 OR a.IsChargeDelay=1 or a.IsFrozen=1) then a.DelaySum
else dbo.Fun_Calc_DelaySum(c.IsDelay,c.Rate,c.IsDelayDays,c.DerateMonthDay,c.RoundType,a.ShouldChargeDate,'" + SafeSqlString(PaidEndDate) + @"',a.ActualChargeSum - a.PaidChargeSum - a.FrozenChargeSum,c.ID,a.ID) end as CalcDelaySum,
case when a.IsClosing = 0 then '未结账' else '已结账' end IsClosingName,case when a.IsEdit=0 then '未' else '已'
end IsEditName,case when a.CustomerID=0 then a.ManualCustomerName else b.CustomerName end CustomerName,y.HouseName,c.ChargeName,g.HouseName MainHouseName, e.MeterID MeterName,d.ChargeItemTypeID
,(case when mmaster.ID is null and d.ChargeItemAccountKind=1 and a.IsTrue=0 then '虚拟' else '真实' end) ftype
,(case when d.IsNoNc=0 then a.TaxAmount else 0 end) nTaxAmount");
            // Only when SystemCompany reports CompanyID 269 is CorrectChargeDetailID read from a2;
            // for other companies it is the constant 0. The outer a2 join below uses the same
            // check and must agree with this one, since a2.ID is valid only when a2 is joined.
            if (new SystemCompany().CompanyID == 269)
            {
                myWhere.AppendLine(",(case when d.IsNoNc=0 then a.NotTaxAmount else 0 end) nNotTaxAmount,a2.ID as CorrectChargeDetailID");
            }
            else
            {
                myWhere.AppendLine(",(case when d.IsNoNc=0 then a.NotTaxAmount else 0 end) nNotTaxAmount,0 as CorrectChargeDetailID");
            }
            myWhere.AppendLine("from (");
            // The inner query selects only Num and CID, which keeps numbering and filtering
            // narrow; strWhere2 holds its FROM, joins and WHERE and is reused as the body of the
            // count query.
            strWhere1.AppendLine(@"SELECT ROW_NUMBER() OVER(ORDER BY y.OrderStr,b.ID,a.CalcStartDate) AS Num, A.ID AS CID");
            // Table is either the live table or the history view; the alias stays a in both cases,
            // so strWhere works against either one.
            strWhere2.AppendLine("from " + Table + " a WITH(NOLOCK) ");
             if (new SystemCompany().CompanyID == 269)
             {
                 strWhere2.AppendLine("left join " + Table + " a2 WITH(NOLOCK) on a2.CorrectID = a.ID");
             }
            strWhere2.AppendLine("left join Wygl_Tenement_CustomerInfo b WITH(NOLOCK) on a.CustomerID = b.ID");
            strWhere2.AppendLine("left join Wygl_Charge_ChargeStandard c WITH(NOLOCK) on a.ChargeID = c.ID");
            strWhere2.AppendLine("left join Wygl_Charge_ChargeItem d WITH(NOLOCK) on d.ID = a.ChargeItemID");
            strWhere2.AppendLine("left join Wygl_Charge_HouseMeter e WITH(NOLOCK) on e.ID = a.MeterID");
            strWhere2.AppendLine("left join CRM_HouseInfo g WITH(NOLOCK) on g.ID = b.HouseID ");
            strWhere2.AppendLine("left join Wygl_Tenement_MoveInMaster mmaster WITH(NOLOCK) on mmaster.HouseID=a.HouseID and mmaster.MoveInFlag=0 and mmaster.IsGetHouse=1 ");
            // Here sqlCount holds the outer joins. It starts from the numbered set t and rejoins
            // the detail row by CID, and its aliases mirror the inner ones so the outer SELECT can
            // use the same names.
            sqlCount.AppendLine("left join " + Table + " a WITH(NOLOCK) on t.CID=a.ID");
            if (new SystemCompany().CompanyID == 269)
            {
                sqlCount.AppendLine("left join " + Table + " a2 WITH(NOLOCK) on a2.CorrectID = a.ID");
            }
            sqlCount.AppendLine("left join Wygl_Tenement_CustomerInfo b WITH(NOLOCK) on a.CustomerID = b.ID");
            sqlCount.AppendLine("left join Wygl_Charge_ChargeStandard c WITH(NOLOCK) on a.ChargeID = c.ID");
            sqlCount.AppendLine("left join Wygl_Charge_ChargeItem d WITH(NOLOCK) on d.ID = a.ChargeItemID");
            sqlCount.AppendLine("left join Wygl_Charge_HouseMeter e WITH(NOLOCK) on e.ID = a.MeterID");
            sqlCount.AppendLine("left join CRM_HouseInfo g WITH(NOLOCK) on g.ID = b.HouseID");
            sqlCount.AppendLine("left join Wygl_Tenement_MoveInMaster mmaster WITH(NOLOCK) on mmaster.HouseID=a.HouseID and mmaster.MoveInFlag=0 and mmaster.IsGetHouse=1 ");
            // In the outer query y is a plain left join, because the IsDelete and subtree checks
            // already ran in the inner query.
            sqlCount.AppendLine("left join CRM_HouseInfo y WITH(NOLOCK) on a.HouseID = y.ID");
            //增加片区权限
            if (!SystemUsers.UserID.ToString().Equals("1") && HouseID == 0)
            {
                // The precinct join applies only to users other than ID 1 and only when no house
                // is given, matching the condition under which @TempPrecinct is declared.
                strWhere2.AppendLine(" INNER JOIN @TempPrecinct pp on a.PrecinctID = pp.PrecinctID ");
            }
            if (HouseID > 0)
            {
                // With a house, rows must belong to the CTE subtree and their house must not be
                // deleted.
                strWhere2.AppendLine("inner join cte hh on hh.ID=a.HouseID ");
                strWhere2.AppendLine("inner join CRM_HouseInfo y WITH(NOLOCK) on hh.ID = y.ID and isnull(y.IsDelete,0)=0");
            }
            else
            {
                strWhere2.AppendLine("inner join CRM_HouseInfo y WITH(NOLOCK) on a.HouseID = y.ID and isnull(y.IsDelete,0)=0");
            }
            // 'Where 1=1' lets every optional condition below start with AND. Unlike
            // CustomerChargeDetailQuery, no correction filter is added here.
            strWhere2.AppendLine("Where 1=1");

            if (isChargePaid == 1)
            {
                strWhere2.AppendLine(" AND a.IsPaid <> 2 AND a.CalcEndDate < GETDATE()");
            }

            if (!string.IsNullOrEmpty(strWhere))
            {
                // strWhere follows the same rule as elsewhere: raw SQL starting with AND that uses
                // the inner aliases.
                strWhere2.AppendLine(strWhere);
            }
            strWhere2.AppendLine(strRole);
            // Page batch order: declarations and CTE, outer SELECT, 'from (' numbered subquery ')
            // t', outer joins, then the Num window.
            myWhere.AppendLine(strWhere1.ToString() + strWhere2.ToString());
            myWhere.AppendLine(" ) t\r\n");
            myWhere.AppendLine(sqlCount.ToString());
            // Same window arithmetic as CustomerChargeDetailQuery: page 2 with pageSize 50 keeps
            // Num 51 to 100.
            myWhere.AppendFormat("WHERE t.Num > ({0}-1)*{1} AND t.Num <= {0}*{1} ", curPage, pageSize);

            DataTable wygl = new DataTable();

            DataTable dt = new DataTable();
            // Count batch: optional precinct table, declarations and CTE, 'select count(1) ', then
            // strWhere2 with its own FROM, joins and WHERE.
            DataSource.Query(preSql.ToString() + sqlWhere + CountSql + strWhere2.ToString(), null, dt);
            total = PublicFuction.CNullToInt(dt.Rows[0][0]);
            DataSource.Query(preSql.ToString() + myWhere.ToString(), null, wygl);
            return wygl;
        }

        /// <summary>
        /// Totals counterpart of CustomerChargeDetailQuery2 on the live detail table. It applies
        /// the same filters, role check and house or precinct scope, then returns one row with the
        /// sums of ActualChargeSum, ChargeSum and FrozenChargeSum, and sets total to the number of
        /// matching rows.
        /// </summary>
        public DataTable CustomerChargeDetailQuery3(string strWhere, int HouseID, int curPage, int pageSize, int isChargePaid, string PaidEndDate, out int total)
        {
            if (HouseID < 0)
            {
                HouseID = 0;
            }
            string strRole = "";
            string sqlStrRole = @" declare @count int 
set @count=1
if exists(select 1 from  System_RoleChargeItem  with (nolock)  where roleid in (select roleid from system_roleuser  with (nolock) where userid = @UserID))
begin
select @count=count(roleid) from system_roleuser  with (nolock) where userid = @UserID and RoleID not in (select RoleID from  System_RoleChargeItem with (nolock) )
end	
select @count as NeedRoleCheck";
            ParameterList paras = new ParameterList();
            paras.addParameter("@UserID", System.Data.SqlDbType.Int, 0, SystemUsers.UserID);
            DataTable tableRole = new DataTable();
            ReturnCode rcRole = DataSource.Query(sqlStrRole, paras, tableRole);

            if (PublicFuction.CNullToInt(tableRole.Rows[0][0]) == 0)
            {
                strRole = " and d.ID in (select ChargeItemID from System_RoleChargeItem  with (nolock) where roleid in (select roleid from system_roleuser  with (nolock) where userid = " + SystemUsers.UserID + ")) \n";
            }
            StringBuilder sqlWhere = new StringBuilder();
            StringBuilder myWhere = new StringBuilder();
            StringBuilder sqlCount = new StringBuilder();
            StringBuilder tempTable = new StringBuilder();
            StringBuilder strWhere1 = new StringBuilder();
            StringBuilder strWhere2 = new StringBuilder();
            string PrecinctIDS = String.Empty;
            StringBuilder preSql = new StringBuilder();

            if (HouseID > 0)
            {
                tempTable.AppendLine(";with cte as (");
                tempTable.AppendLine("    select ID from crm_houseinfo WITH(NOLOCK) WHERE id=@HouseID");
                tempTable.AppendLine("    union all");
                tempTable.AppendLine("    select a.ID from crm_houseInfo a WITH(NOLOCK)");
                tempTable.AppendLine("    inner join cte b on a.parentID=b.id");
                tempTable.AppendLine(")");
            }
            else
            {
                //增加片区权限
                if (!SystemUsers.UserID.ToString().Equals("1"))
                {
                    PrecinctIDS = GetPrecinctPermission(SystemUsers.UserID);
                    PrecinctIDS = PrecinctIDS == "" ? "0" : PrecinctIDS;

                    preSql.AppendLine("DECLARE @TempPrecinct TABLE (PrecinctID BIGINT)");
                    preSql.AppendLine("INSERT INTO @TempPrecinct(PrecinctID)");
                    preSql.AppendLine("SELECT F1 FROM dbo.f_splitstr('" + PrecinctIDS + "',','); ");
                }
            }

            string CountSql = @"select count(1) ";
            sqlWhere.Append("Declare @HouseID varchar(200)\r\n");
            sqlWhere.AppendFormat("Set @HouseID='{0}'\r\n", HouseID);
            sqlWhere.Append("Declare @UserID BigInt\r\n");
            sqlWhere.AppendFormat("Set @UserID={0}\r\n", SystemUsers.UserID);
            sqlWhere.Append(tempTable.ToString());
            myWhere.Append(sqlWhere);

            // The outer SELECT aggregates instead of listing, and no Num window is added, so the
            // sums cover all matching rows rather than one page.
            myWhere.AppendLine(@"SELECT sum(a.ActualChargeSum) as ActualChargeSum,sum(a.ChargeSum) as ChargeSum,sum(a.FrozenChargeSum) as FrozenChargeSum");
            myWhere.AppendLine("from (") ;
            strWhere1.AppendLine(@"SELECT ROW_NUMBER() OVER(ORDER BY y.OrderStr,b.ID,a.CalcStartDate) AS Num, A.ID AS CID");
            strWhere2.AppendLine("from Wygl_Charge_CustomerChargeDetail a WITH(NOLOCK) ");
            // Unlike CustomerChargeDetailQuery2, the a2 correction join is always present here,
            // with no company check.
            strWhere2.AppendLine("left join Wygl_Charge_CustomerChargeDetail a2 WITH(NOLOCK) on a2.CorrectID = a.ID");
            strWhere2.AppendLine("left join Wygl_Tenement_CustomerInfo b WITH(NOLOCK) on a.CustomerID = b.ID");
            strWhere2.AppendLine("left join Wygl_Charge_ChargeStandard c WITH(NOLOCK) on a.ChargeID = c.ID");
            strWhere2.AppendLine("left join Wygl_Charge_ChargeItem d WITH(NOLOCK) on d.ID = a.ChargeItemID");
            strWhere2.AppendLine("left join Wygl_Charge_HouseMeter e WITH(NOLOCK) on e.ID = a.MeterID");
            strWhere2.AppendLine("left join CRM_HouseInfo g WITH(NOLOCK) on g.ID = b.HouseID ");
            strWhere2.AppendLine("left join Wygl_Tenement_MoveInMaster mmaster WITH(NOLOCK) on mmaster.HouseID=a.HouseID and mmaster.MoveInFlag=0 and mmaster.IsGetHouse=1 ");
            sqlCount.AppendLine("left join Wygl_Charge_CustomerChargeDetail a WITH(NOLOCK) on t.CID=a.ID");
            sqlCount.AppendLine("left join Wygl_Charge_CustomerChargeDetail a2 WITH(NOLOCK) on a2.CorrectID = a.ID");
            sqlCount.AppendLine("left join Wygl_Tenement_CustomerInfo b WITH(NOLOCK) on a.CustomerID = b.ID");
            sqlCount.AppendLine("left join Wygl_Charge_ChargeStandard c WITH(NOLOCK) on a.ChargeID = c.ID");
            sqlCount.AppendLine("left join Wygl_Charge_ChargeItem d WITH(NOLOCK) on d.ID = a.ChargeItemID");
            sqlCount.AppendLine("left join Wygl_Charge_HouseMeter e WITH(NOLOCK) on e.ID = a.MeterID");
            sqlCount.AppendLine("left join CRM_HouseInfo g WITH(NOLOCK) on g.ID = b.HouseID");
            sqlCount.AppendLine("left join Wygl_Tenement_MoveInMaster mmaster WITH(NOLOCK) on mmaster.HouseID=a.HouseID and mmaster.MoveInFlag=0 and mmaster.IsGetHouse=1 ");
            sqlCount.AppendLine("left join CRM_HouseInfo y WITH(NOLOCK) on a.HouseID = y.ID");
            //增加片区权限
            if (!SystemUsers.UserID.ToString().Equals("1") && HouseID == 0)
            {
                strWhere2.AppendLine(" INNER JOIN @TempPrecinct pp on a.PrecinctID = pp.PrecinctID ");
            }
            if (HouseID > 0)
            {
                strWhere2.AppendLine("inner join cte hh on hh.ID=a.HouseID ");
                strWhere2.AppendLine("inner join CRM_HouseInfo y WITH(NOLOCK) on hh.ID = y.ID and isnull(y.IsDelete,0)=0");
            }
            else
            {
                strWhere2.AppendLine("inner join CRM_HouseInfo y WITH(NOLOCK) on a.HouseID = y.ID and isnull(y.IsDelete,0)=0");
            }
            strWhere2.AppendLine("Where 1=1");

            if (isChargePaid == 1)
            {
                strWhere2.AppendLine(" AND a.IsPaid <> 2 AND a.CalcEndDate < GETDATE()");
            }

            if (!string.IsNullOrEmpty(strWhere))
            {
                strWhere2.AppendLine(strWhere);
            }
            strWhere2.AppendLine(strRole);
            myWhere.AppendLine(strWhere1.ToString() + strWhere2.ToString()); 
            myWhere.AppendLine(" ) t\r\n");
            myWhere.AppendLine(sqlCount.ToString());

            DataTable wygl = new DataTable();

            DataTable dt = new DataTable();
            // The count uses the same body as the sums, so total is the number of rows that were
            // summed.
            DataSource.Query(preSql.ToString() + sqlWhere + CountSql + strWhere2.ToString(), null, dt);
            total = PublicFuction.CNullToInt(dt.Rows[0][0]);
            DataSource.Query(preSql.ToString() + myWhere.ToString(), null, wygl);
            return wygl;
        }

        /// <summary> 
        /// 客户计费详细信息全部查询
        /// </summary> 
        /// <param name="strWhere">WHERE条件语句</param> 
        /// <param name="HouseID">房屋ID</param> 
        /// <returns>客户计费详细信息结果</returns> 
        public DataTable CustomerChargeDetailQuery(string strWhere, int HouseID)
        {
            // Unpaged listing with the display columns of the first paged query, minus the delay,
            // ftype and tax columns. Scope comes from an operator-house join plus, for users other
            // than ID 1, the precinct table.
            if (HouseID < 0)
            {
                HouseID = 0;
            }
            StringBuilder sqlWhere = new StringBuilder();
            StringBuilder myWhere = new StringBuilder();
            StringBuilder sqlCount = new StringBuilder();
            string PrecinctIDS = String.Empty;
            StringBuilder preSql = new StringBuilder();

            //增加片区权限
            if (!SystemUsers.UserID.ToString().Equals("1"))
            {
                PrecinctIDS = GetPrecinctPermission(SystemUsers.UserID);
                PrecinctIDS = PrecinctIDS == "" ? "0" : PrecinctIDS;

                preSql.AppendLine("DECLARE @TempPrecinct TABLE (PrecinctID BIGINT)");
                preSql.AppendLine("INSERT INTO @TempPrecinct(PrecinctID)");
                preSql.AppendLine("SELECT F1 FROM dbo.f_splitstr('" + PrecinctIDS + "',','); ");
            }

            // @HouseID holds the ID as text because the subtree filter concatenates it into a LIKE
            // pattern.
            sqlWhere.Append("Declare @HouseID varchar(200)\r\n");
            sqlWhere.AppendFormat("Set @HouseID='{0}'\r\n", HouseID);
            sqlWhere.Append("Declare @UserID BigInt\r\n");
            sqlWhere.AppendFormat("Set @UserID={0}\r\n", SystemUsers.UserID);

            // No house CTE is built here; the house restriction is a path match added to the WHERE
            // clause instead.
            myWhere.Append(sqlWhere);
            myWhere.Append(@"SELECT * FROM (
");
            // Num is still computed although every row is returned, which gives each row a
            // position ordered by house, customer and start date.
            myWhere.Append(@"SELECT ROW_NUMBER() OVER(ORDER BY y.OrderStr,b.ID,a.CalcStartDate) AS Num, A.ID AS CID,
                                a.*,case when a.IsPaid = 0 then '未缴清' when a.IsPaid = 1 then '部分缴清' else '已缴清' end 
                                IsPaidName,case when a.IsCheck = 0 then '否' else '是' end IsCheckName,
case when a.IsClosing = 0 then '未结账' else '已结账' end IsClosingName,case when a.IsEdit=0 then '未' else '已' 
end IsEditName,case when a.CustomerID=0 then a.ManualCustomerName else b.CustomerName end CustomerName,y.HouseName,c.ChargeName,g.HouseName MainHouseName,e.MeterID MeterName,d.ChargeItemTypeID 
");
            // z requires an operator-house assignment for @UserID that is an ancestor of the
            // charged house by path, or equals the row's PrecinctID. Path example: a house with
            // AncestorID '|1|5|' and ID 12 gives '|1|5|12|'; an assignment of house 5 whose own
            // AncestorID is '|1|' gives '%|1|5|%', which matches. Houses whose AncestorID is '|0|'
            // can match only through PrecinctID.
            sqlCount.Append(@"from Wygl_Charge_CustomerChargeDetail a WITH(NOLOCK)
left join Wygl_Tenement_CustomerInfo b WITH(NOLOCK) on a.CustomerID = b.ID
left join Wygl_Charge_ChargeStandard c WITH(NOLOCK) on a.ChargeID = c.ID
left join Wygl_Charge_ChargeItem d WITH(NOLOCK) on d.ID = a.ChargeItemID
left join Wygl_Charge_HouseMeter e WITH(NOLOCK) on e.ID = a.MeterID 
left join CRM_HouseInfo g WITH(NOLOCK) on g.ID = b.HouseID 
inner join CRM_HouseInfo y WITH(NOLOCK) on a.HouseID = y.ID and isnull(y.IsDelete,0)=0
INNER JOIN CRM_OperatorHouse z WITH(NOLOCK) ON ((y.AncestorID+CONVERT(VARCHAR(100),y.ID)+'|' like '%'+z.AncestorID + CONVERT(VARCHAR(100),z.HouseID) + '|%' AND y.AncestorID <> '|0|') OR z.HouseID = a.PrecinctID) AND z.OperatorCode = @UserID
");

            //增加片区权限
            if (!SystemUsers.UserID.ToString().Equals("1"))
            {
                // Users other than ID 1 are additionally limited to the precincts in
                // @TempPrecinct.
                sqlCount.AppendLine(" INNER JOIN @TempPrecinct pp on a.PrecinctID = pp.PrecinctID ");
            }

            sqlCount.Append(@"Where 1=1
");
            if (HouseID > 0)
            {
                // Subtree filter by path: with @HouseID '5', '|1|5|12|' LIKE '%|5|%' is true, so
                // house 5 and every house below it pass; the pipes on both sides keep 5 from
                // matching 15 or 51.
                sqlCount.Append(@"And (y.AncestorID + convert(varchar(20),y.ID) + '|' like  '%|' + @HouseID + '|%')
");
            }
            if (!string.IsNullOrEmpty(strWhere))
            {
                sqlCount.Append(strWhere);
            }
            myWhere.Append(sqlCount);
            myWhere.Append(" ) t\r\n");
            DataTable wygl = new DataTable();

            // Only one batch runs, so preSql and the listing share it, and there is no count
            // query.
            DataSource.Query(preSql.ToString() + myWhere.ToString(), null, wygl);

            return wygl;
        }


        /// <summary> 
        /// 客户计费详细信息汇总查询
        /// </summary> 
        /// <param name="strWhere">WHERE条件语句</param> 
        /// <param name="HouseID">房屋ID</param> 
        /// <returns>客户计费详细信息汇总结果</returns> 
        public DataTable CustomerChargeDetailQuerySum(string strWhere, int HouseID)
        {
            // Totals the details per charge item name, both calculation dates and
            // ShouldChargeDate, summing amount, charge, discount and actual charge; users other
            // than ID 1 see only rows whose PrecinctID is one of their CRM_OperatorHouse houses.
            string strSql = string.Empty;
            if (HouseID < 0)
            {
                HouseID = 0;
            }
            // The inner joins to charge item and house drop details that lack either. @UserID is
            // set from the session text, so a missing session key throws before any SQL runs.
            strSql += @"Declare @HouseID varchar(200) 
Set @HouseID='" + HouseID + @"' 
Declare @UserID BigInt 
Set @UserID=" + System.Web.HttpContext.Current.Session["UserID"].ToString() + @" 
select d.ChargeItemName,a.calcstartdate,a.calcenddate,a.shouldchargedate,sum(amount) amount,sum(chargesum) chargesum,sum(discount) discount,sum(actualchargesum) actualchargesum  
from Wygl_Charge_CustomerChargedetail a  with(nolock) 
left join Wygl_Tenement_CustomerInfo b  with(nolock) on a.CustomerID = b.ID 
inner join Wygl_Charge_ChargeItem d  with(nolock) on d.ID = a.ChargeItemID 
left join Wygl_Charge_HouseMeter e  with(nolock) on e.ID = a.MeterID 
inner join CRM_HouseInfo y  with(nolock) on a.HouseID = y.ID 
";
            // Both branches end with an open WHERE, so the house and caller conditions that follow
            // can always begin with And.
            if (!System.Web.HttpContext.Current.Session["UserID"].ToString().Equals("1"))
            {
                strSql += @"where a.PrecinctID in (select HouseID from CRM_OperatorHouse  with(nolock) where operatorcode = @UserID) 
";
            }
            else 
            {
            strSql += @" Where 1=1 ";
            }
            if (HouseID > 0)
            {
                strSql += @" And (y.AncestorID + convert(varchar(20),y.ID) + '|' like  '%|' + @HouseID + '|%') 
";
            }
            if (!string.IsNullOrEmpty(strWhere))
            {
                // strWhere is added before the GROUP BY and must be a row-level condition starting
                // with AND.
                strSql += strWhere;
            }
            // Rows with the same item name, calculation dates and ShouldChargeDate merge into one
            // total row, whichever house or customer they belong to.
            strSql += "group By d.ChargeItemName, a.CalcStartDate, a.CalcEndDate, a.ShouldChargeDate";


            DataTable dt = new DataTable();

            DataSource.Query(strSql, null, dt);

            return dt;
        }

        /// <summary> 
        /// 客户计费详细信息汇总查询
        /// </summary> 
        /// <param name="strWhere">WHERE条件语句</param> 
        /// <param name="HouseID">房屋ID</param> 
        /// <returns>客户计费详细信息汇总结果</returns> 
        public DataTable CustomerPaymentBalance(string strWhere, int HouseID,string IsOnlyCheck, string PrecinctIDS)
        {
            // Reads the report filters out of the encoded strWhere by name with
            // PublicFrame.GetParaValueByName and passes them, typed, to
            // Charge_Report_CustomerPaymentBalance; the result table comes straight from the
            // procedure.
            string strSql = string.Empty;

            // These names (BeginDate, EndDate, b_sCustomerName_l, a_iChargeItemID_e, RealDoDate,
            // CustomerType) are the keys that strWhere has to carry for each filter to reach the
            // procedure.
            string BeginDate = new PublicFrame().GetParaValueByName(strWhere, "BeginDate");
            string EndDate = new PublicFrame().GetParaValueByName(strWhere, "EndDate");
            string CustomerName = new PublicFrame().GetParaValueByName(strWhere, "b_sCustomerName_l");
            string ChargeItemID = new PublicFrame().GetParaValueByName(strWhere, "a_iChargeItemID_e");
            string RealDoDate = new PublicFrame().GetParaValueByName(strWhere, "RealDoDate");
            string CustomerType = new PublicFrame().GetParaValueByName(strWhere, "CustomerType");

            ParameterList paras = new ParameterList();
            paras.addParameter("@BeginDate", System.Data.SqlDbType.VarChar, 20, BeginDate);
            paras.addParameter("@EndDate", System.Data.SqlDbType.VarChar, 20, EndDate);
            paras.addParameter("@RealDoDate", System.Data.SqlDbType.VarChar, 20, RealDoDate);
            paras.addParameter("@CustomerName", System.Data.SqlDbType.VarChar, 100, CustomerName);
            // IsOnlyCheck and ChargeItemID go through CNullToInt and CNullToInt64 before binding,
            // so the procedure receives numbers rather than the raw text.
            paras.addParameter("@IsOnlyCheck", System.Data.SqlDbType.Int, 0, PublicFuction.CNullToInt(IsOnlyCheck));
            paras.addParameter("@ChargeItemID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ChargeItemID));
            paras.addParameter("@HouseID", System.Data.SqlDbType.BigInt, 0, HouseID);
            paras.addParameter("@PrecinctIDS", System.Data.SqlDbType.VarChar, 0, PrecinctIDS);
            paras.addParameter("@CustomerType", System.Data.SqlDbType.VarChar,100, CustomerType);
            // The session value is passed to CNullToInt64 directly, without a ToString call.
            paras.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(System.Web.HttpContext.Current.Session["UserID"]));
            DataTable dt = new DataTable();
            // The ReturnCode is discarded; callers see only the table.
            ReturnCode rc = DataSource.RunProc("Charge_Report_CustomerPaymentBalance", paras, dt);

            return dt;
        }
        /// <summary>
        /// Same report with HouseID as text, bound as VarChar of size 0 instead of BigInt, so the
        /// procedure receives the caller's text unchanged.
        /// </summary>
        public DataTable CustomerPaymentBalance(string strWhere, string HouseID, string IsOnlyCheck, string PrecinctIDS)
        {
            string strSql = string.Empty;

            string BeginDate = new PublicFrame().GetParaValueByName(strWhere, "BeginDate");
            string EndDate = new PublicFrame().GetParaValueByName(strWhere, "EndDate");
            string CustomerName = new PublicFrame().GetParaValueByName(strWhere, "b_sCustomerName_l");
            string ChargeItemID = new PublicFrame().GetParaValueByName(strWhere, "a_iChargeItemID_e");
            string RealDoDate = new PublicFrame().GetParaValueByName(strWhere, "RealDoDate");
            string CustomerType = new PublicFrame().GetParaValueByName(strWhere, "CustomerType");

            ParameterList paras = new ParameterList();
            paras.addParameter("@BeginDate", System.Data.SqlDbType.VarChar, 20, BeginDate);
            paras.addParameter("@EndDate", System.Data.SqlDbType.VarChar, 20, EndDate);
            paras.addParameter("@RealDoDate", System.Data.SqlDbType.VarChar, 20, RealDoDate);
            paras.addParameter("@CustomerName", System.Data.SqlDbType.VarChar, 100, CustomerName);
            paras.addParameter("@IsOnlyCheck", System.Data.SqlDbType.Int, 0, PublicFuction.CNullToInt(IsOnlyCheck));
            paras.addParameter("@ChargeItemID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ChargeItemID));
            paras.addParameter("@HouseID", System.Data.SqlDbType.VarChar, 0, HouseID);
            paras.addParameter("@PrecinctIDS", System.Data.SqlDbType.VarChar, 0, PrecinctIDS);
            paras.addParameter("@CustomerType", System.Data.SqlDbType.VarChar, 100, CustomerType);
            paras.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(System.Web.HttpContext.Current.Session["UserID"]));
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("Charge_Report_CustomerPaymentBalance", paras, dt);

            return dt;
        }
        /// <summary>
        /// Shorthand overload that sets IsOnlyCheck to an empty string before CNullToInt converts
        /// it for the procedure.
        /// </summary>
        public DataTable CustomerPaymentBalance(string strWhere, int HouseID, string PrecinctIDS)
        {
            return CustomerPaymentBalance(strWhere, HouseID, "", PrecinctIDS);
        }
        /// <summary>
        /// Text-HouseID form of the shorthand above, also with an empty IsOnlyCheck.
        /// </summary>
        public DataTable CustomerPaymentBalance(string strWhere, string HouseID, string PrecinctIDS)
        {
            return CustomerPaymentBalance(strWhere, HouseID, "", PrecinctIDS);
        }
        /// <summary>
        /// Builds the balance report in SQL text, one row per customer, house and charge item. It
        /// gathers every key that has charge details or prepayments, attaches period and cumulative
        /// totals from grouped subqueries into #temp, fills the prepayment balance, adds a summary
        /// row and returns the rows that are not all zero.
        /// </summary>
        public DataTable CustomerPaymentBalanceByHouse(string strWhere, int HouseID,string IsOnlyCheck,string PrecinctIDS)
        {
            string strSql = string.Empty;

            string BeginDate = new PublicFrame().GetParaValueByName(strWhere, "BeginDate");
            string EndDate = new PublicFrame().GetParaValueByName(strWhere, "EndDate");
            string CustomerName = new PublicFrame().GetParaValueByName(strWhere, "b_sCustomerName_l");
            string ChargeItemID = new PublicFrame().GetParaValueByName(strWhere, "a_iChargeItemID_e");
            string RealDoDate = new PublicFrame().GetParaValueByName(strWhere, "RealDoDate");
            string CustomerType = new PublicFrame().GetParaValueByName(strWhere, "CustomerType");

            // String filters get their single quotes doubled, and ID filters are normalised item
            // by item before they are spliced in. CustomerType is left as is because it is only
            // tested with IndexOf and never inserted into the text.
            BeginDate = SafeSqlString(BeginDate);
            EndDate = SafeSqlString(EndDate);
            CustomerName = SafeSqlString(CustomerName);
            ChargeItemID = SafeIdList(ChargeItemID);
            RealDoDate = SafeSqlString(RealDoDate);
            PrecinctIDS = SafeIdList(PrecinctIDS);

            // A negative HouseID becomes 0, meaning no subtree filter.
            if (HouseID < 0)
            {
                HouseID = 0;
            }
            // Each #temp row holds: actualchargesum = ChargeSum of details inside the period (z);
            // chargepaid = payments from BeginDate to RealDoDate (d); TotalPaid = all payments up
            // to RealDoDate (m); TotalCharge = PaidChargeSum of details ending by EndDate (i);
            // debt = their unpaid remainder (n); dischargesum = period actual charges minus
            // payments against them (z - h); balance = placeholder filled later; chargebalance = m
            // - i - n; sumflag 1 marks ordinary rows.
            strSql += @" Declare @HouseID varchar(200) 
Set @HouseID='" + HouseID + @"' 
Declare @UserID BigInt 
Set @UserID=" + System.Web.HttpContext.Current.Session["UserID"].ToString() + @" 
select a.customerid,f.customername,a.houseid, isnull(t.HouseName, g.housename) housename,a.chargeitemid,isnull(j.chargeitemname,'综合预收款') chargeitemname,isnull(z.ChargeSum,0) actualchargesum ,isnull(d.chargepaid,0) chargepaid ,isnull(m.chargepaid,0) TotalPaid,isnull(i.chargepaid,0) TotalCharge,isnull(n.chargepaid,0) debt, 
isnull(z.actualchargesum,0) - isnull(h.chargepaid,0.00) dischargesum ,99999999999999.00 balance ,isnull(m.chargepaid,0)-isnull(i.chargepaid,0)- isnull(n.chargepaid,0) chargebalance , 1 sumflag 
,isnull(m.Discount,0) TotalDiscount  into #temp 
from  
( 
select distinct a.customerid,a.HouseID,isnull(d.chargeitemid  ,0) chargeitemid  
from wygl_charge_customerchargedetail a 
left join wygl_charge_chargestandard d on a.chargeid = d.id 
left join wygl_tenement_customerinfo b on a.customerid = b.id  
left join CRM_HouseInfo y on a.HouseID = y.ID
";

            // For users other than ID 1, x pairs the house with operator assignments that are its
            // ancestors or descendants by path; together with the later 'x.operatorcode =
            // @UserID', this keeps only houses related to the user's assignments and so makes the
            // left join act as a filter.
            if (!System.Web.HttpContext.Current.Session["UserID"].ToString().Equals("1"))
            {
                strSql += @" Left join crm_operatorhouse x on  x.AncestorID like '%|'+convert(varchar(20),y.id)+'|%' 
  or y.AncestorID + convert(varchar(20),y.id) + '|'  like +'%|'+convert(varchar(20),x.HouseID)+'|%'
";
            }
            strSql += @" where 1=1  
  ";

            if (!System.Web.HttpContext.Current.Session["UserID"].ToString().Equals("1"))
            {
                strSql += @"  and x.operatorcode = @UserID
";
            }

            // CustomerName, with quotes doubled, is matched anywhere in the name through LIKE
            // '%...%'.
            if (CustomerName != "")
                strSql += " and b.customername like '%" + CustomerName + "%' \n";
            // ChargeItemID is inserted after SafeIdList normalisation and compared with '=' to
            // a.ChargeItemID.
            if (ChargeItemID != "")
                strSql += " and a.ChargeItemID = " + ChargeItemID + "\n";

            // CustomerType is a set of the digits 1 to 6, and each digit present requires that
            // position of b.CustomerType to be '1'. Example: "13" produces And (
            // Substring(b.CustomerType,1,1)='1' OR Substring(b.CustomerType,3,1)='1' ), so a
            // customer flagged in position 1 or position 3 passes.
            if (CustomerType != "")
            {
                string s = "";
                if (CustomerType.IndexOf("1") >= 0)
                {
                    s += " And ( Substring(b.CustomerType,1,1)='1' ";
                }
                if (CustomerType.IndexOf("2") >= 0)
                {
                    // Whichever digit is found first opens 'And ('; every later digit is prefixed
                    // with OR.
                    s += s.Equals("") ? " And ( " : " OR ";
                    s += " Substring(b.CustomerType,2,1)='1' ";
                }
                if (CustomerType.IndexOf("3") >= 0)
                {
                    s += s.Equals("") ? " And ( " : " OR ";
                    s += " Substring(b.CustomerType,3,1)='1' ";
                }
                if (CustomerType.IndexOf("4") >= 0)
                {
                    s += s.Equals("") ? " And ( " : " OR ";
                    s += " Substring(b.CustomerType,4,1)='1' ";
                }
                if (CustomerType.IndexOf("5") >= 0)
                {
                    s += s.Equals("") ? " And ( " : " OR ";
                    s += " Substring(b.CustomerType,5,1)='1' ";
                }
                if (CustomerType.IndexOf("6") >= 0)
                {
                    s += s.Equals("") ? " And ( " : " OR ";
                    s += " Substring(b.CustomerType,6,1)='1' ";
                }
                // A single ')' closes the group after the last digit.
                strSql += s + " ) \n";
            }
            if (HouseID > 0)
            {
                // Subtree filter by path, as in the listing queries: @HouseID '5' matches any
                // house whose path contains '|5|'.
                strSql += " And (y.ancestorid + convert(varchar(20),y.id ) + '|'  like  '%|'+@HouseID+'|%' ) \n";
            }

            if (!string.IsNullOrEmpty(PrecinctIDS))
            {
                // PrecinctIDS, normalised to comma-separated numbers, becomes an IN list on
                // a.PrecinctID.
                strSql += " AND a.PrecinctID IN(" + PrecinctIDS + ") ";
            }

            // UNION, not UNION ALL, merges the prepayment keys with the charge-detail keys and
            // removes duplicates, so a customer, house and item that appear in both sources give
            // one #temp row.
            strSql += @"
union 
select distinct a.customerid,a.houseid,a.chargeitemid  
from wygl_charge_prepaymentdetail a 
left join wygl_tenement_customerinfo b on a.customerid = b.id  
left join CRM_HouseInfo y on a.HouseID = y.ID
";

            // The prepayment half repeats the operator, name, item, type, house and precinct
            // filters of the detail half, so both sources of keys share one scope; an edit to one
            // half has to be copied to the other to keep them matching.
            if (!System.Web.HttpContext.Current.Session["UserID"].ToString().Equals("1"))
            {
                strSql += @" Left join crm_operatorhouse x on  x.AncestorID like '%|'+convert(varchar(20),y.id)+'|%' 
  or y.AncestorID + convert(varchar(20),y.id) + '|'  like +'%|'+convert(varchar(20),x.HouseID)+'|%'
";
            }
            // Cancelled prepayments (IsCanceled 1) add no keys; isnull makes a NULL flag count as
            // not cancelled.
            strSql += @" where 1=1  and isnull(a.IsCanceled,0)  <> 1  
  ";

            if (!System.Web.HttpContext.Current.Session["UserID"].ToString().Equals("1"))
            {
                strSql += @"  and x.operatorcode = @UserID
";
            }

            if (CustomerName != "")
                strSql += " and b.customername like '%" + CustomerName + "%' \n";
            if (ChargeItemID != "")
                strSql += " and a.ChargeItemID = " + ChargeItemID + "\n";


            if (CustomerType != "")
            {
                string s = "";
                if (CustomerType.IndexOf("1") >= 0)
                {
                    s += " And ( Substring(b.CustomerType,1,1)='1' ";
                }
                if (CustomerType.IndexOf("2") >= 0)
                {
                    s += s.Equals("") ? " And ( " : " OR ";
                    s += " Substring(b.CustomerType,2,1)='1' ";
                }
                if (CustomerType.IndexOf("3") >= 0)
                {
                    s += s.Equals("") ? " And ( " : " OR ";
                    s += " Substring(b.CustomerType,3,1)='1' ";
                }
                if (CustomerType.IndexOf("4") >= 0)
                {
                    s += s.Equals("") ? " And ( " : " OR ";
                    s += " Substring(b.CustomerType,4,1)='1' ";
                }
                if (CustomerType.IndexOf("5") >= 0)
                {
                    s += s.Equals("") ? " And ( " : " OR ";
                    s += " Substring(b.CustomerType,5,1)='1' ";
                }
                if (CustomerType.IndexOf("6") >= 0)
                {
                    s += s.Equals("") ? " And ( " : " OR ";
                    s += " Substring(b.CustomerType,6,1)='1' ";
                }
                strSql += s + " ) \n";
            }
            if (HouseID > 0)
            {
                strSql += " And (y.ancestorid + convert(varchar(20),y.id ) + '|'  like  '%|'+@HouseID+'|%' ) \n";
            }

            if (!string.IsNullOrEmpty(PrecinctIDS))
            {
                strSql += " AND a.PrecinctID IN(" + PrecinctIDS + ") ";
            }

            // z sums ActualChargeSum, ChargeSum and PaidChargeSum per key over details whose whole
            // period lies between BeginDate and EndDate; #temp takes its ChargeSum as
            // actualchargesum and uses its ActualChargeSum for dischargesum.
            strSql += @"
) a 
left join 
(select a.chargeitemid,a.customerid,a.houseid,sum(a.actualchargesum) actualchargesum,sum(a.ChargeSum) ChargeSum ,sum(paidchargesum) paidchargesum,sum(a.actualchargesum - paidchargesum) dischargesum 
from wygl_charge_customerchargedetail a  
";

            // Dates are compared as quoted text, so they must be in a form SQL Server converts to
            // a date, such as yyyy-mm-dd.
            strSql += " where calcstartdate >='" + BeginDate + "' and calcenddate <='" + EndDate + "'  \n";

            // Only the value "1" adds the check filter, producing 'a.IsCheck in(1)'; any other
            // value, including an empty one, leaves unchecked details in.
            if (IsOnlyCheck.Equals("1"))
            {
                strSql += "and a.IsCheck in(" + IsOnlyCheck + ") \n";
            }



            // The remaining blocks are each grouped by customer, house and item and left-joined on
            // all three. c sums PaidChargeSum of later-period details that have a payment up to
            // RealDoDate; d sums payments made from BeginDate to RealDoDate; h sums payments made
            // by RealDoDate against details inside the period. Payments count only with IsCanceled
            // 0 and IsEnterAccount other than 2.
            strSql += @"
group by a.customerid,a.chargeitemid,a.houseid) z on a.customerid = z.customerid and a.HouseID = z.HouseID and a.chargeitemid = z.chargeitemid   
left join     --本计费周期后的已缴金额，即余额 
(select a.chargeitemid,a.customerid ,a.houseid,sum(paidchargesum) chargebalance 
from wygl_charge_customerchargedetail a   
where a.calcstartdate >'" + EndDate + @"' and a.customerid <> 0  
and a.id in ( select distinct chargedetailid from wygl_charge_chargepayment b where a.id = b.chargedetailid and a.customerid = b.customerid and b.realdodate <='" + RealDoDate + @"' ) 
group by a.customerid,a.houseid,a.chargeitemid) c on a.customerid = c.customerid and a.HouseID = c.HouseID and a.chargeitemid = c.chargeitemid  
left join --在某个日期内的本月已缴金额 
(select customerid,a.houseid,isnull(b.chargeitemid,0) chargeitemid,sum(chargepaid) chargepaid from wygl_charge_chargepayment a  
left join wygl_charge_chargestandard b on a.chargeid = b.id  
where realdodate >= '" + BeginDate + @"' and realdodate <='" + RealDoDate + @"' and  iscanceled = 0  and IsEnterAccount <> 2 
group by customerid,a.houseid,b.chargeItemid) d on a.customerid=d.customerid and a.HouseID = d.HouseID and a.chargeitemid = d.chargeitemid  
left join --已收金额
(select a.chargeitemid,a.customerid,a.houseid,sum(isnull(a.chargepaid,0)) chargepaid 
from wygl_charge_chargepayment a  
left join wygl_tenement_customerinfo b on a.customerid = b.id  
left join CRM_HouseInfo y on a.HouseID = y.ID
left join wygl_charge_customerchargedetail c on a.chargedetailid = c.id 
where iscanceled = 0  
and c.calcstartdate >='" + BeginDate + "' and c.calcenddate <='" + EndDate + @"' 
and a.realdodate <='" + RealDoDate + "' and a.IsEnterAccount <> 2 \n";

            // Inside h, the name and customer type filters apply to the paying customer b.
            if (CustomerName != "")
                strSql += " and b.customername like '%" + CustomerName + "%' \n";

            if (CustomerType != "")
            {
                // This copy of the type filter starts from '1=0', so every digit found can simply
                // add 'or ...'; if CustomerType held none of the digits 1 to 6, the group would
                // stay '(1=0)' and h would take no payments.
                string s = "  and ( 1=0 ";
                if (CustomerType.IndexOf("1") >= 0)
                {
                    s += " or  Substring(b.CustomerType,1,1)='1' ";
                }
                if (CustomerType.IndexOf("2") >= 0)
                {
                    s += " or Substring(b.CustomerType,2,1)='1' ";
                }
                if (CustomerType.IndexOf("3") >= 0)
                {
                    s += " or Substring(b.CustomerType,3,1)='1' ";
                }
                if (CustomerType.IndexOf("4") >= 0)
                {
                    s += " or Substring(b.CustomerType,4,1)='1' ";
                }
                if (CustomerType.IndexOf("5") >= 0)
                {
                    s += " or Substring(b.CustomerType,5,1)='1' ";
                }
                if (CustomerType.IndexOf("6") >= 0)
                {
                    s += "or Substring(b.CustomerType,6,1)='1' ";
                }
                strSql += s + " ) \n";
            }

            // m sums all payments and discounts up to RealDoDate per key; i sums PaidChargeSum,
            // and n sums ActualChargeSum minus PaidChargeSum, of details ending by EndDate.
            // Example: m 500, i 300 and n 120 give chargebalance 500 - 300 - 120 = 80.
            strSql += @"
group by a.customerid,a.houseid,a.chargeitemid) h on  a.customerid=h.customerid and a.HouseID = h.HouseID and a.chargeitemid = h.chargeitemid
left join --累计缴纳金额 
(select a.chargeitemid,a.customerid,a.houseid,sum(isnull(a.chargepaid,0)) chargepaid ,sum(isnull(a.Discount,0)) Discount
from wygl_charge_chargepayment a   
 left join wygl_charge_chargestandard b on a.chargeid = b.id
where iscanceled = 0  
and a.realdodate <='" + RealDoDate + @"'  and a.IsEnterAccount <> 2 
group by a.customerid,a.houseid,a.chargeitemid) m on  a.customerid=m.customerid and a.HouseID = m.HouseID and a.chargeitemid = 
m.chargeitemid  
left join --累计已付的金额 
(select a.chargeitemid,a.customerid,a.houseid,sum(a.paidchargesum) chargepaid 
from wygl_charge_customerchargedetail a    
where a.calcenddate <='" + EndDate + @"'  
";

            // The check filter is applied to i and n as well as z, so with IsOnlyCheck "1" every
            // charge-side total counts checked details only, while the payment totals d, h and m
            // ignore it.
            if (IsOnlyCheck.Equals("1"))
            {
                strSql += "and a.IsCheck in(" + IsOnlyCheck + ") \n";
            }

            strSql += @" group by a.customerid,a.houseid,a.chargeitemid) i on  a.customerid=i.customerid and a.HouseID = i.HouseID and a.chargeitemid = 
i.chargeitemid  
left join --累计历史欠费 
(select a.chargeitemid,a.customerid,a.houseid,sum(a.actualchargesum-a.paidchargesum) chargepaid 
from wygl_charge_customerchargedetail a    
where a.calcenddate <='" + EndDate + @"'  
";
            if (IsOnlyCheck.Equals("1"))
            {
                strSql += "and a.IsCheck in(" + IsOnlyCheck + ") \n";
            }
            // Name lookups: f gives the customer name and g the house. s with t replaces the house
            // name with the BelongHouseID house of an active sale (TenementStatus 1). j gives the
            // item name, with '综合预收款' used when no item row matches.
            strSql += @" group by a.customerid,a.houseid,a.chargeitemid) n on  a.customerid=n.customerid and a.HouseID = n.HouseID and a.chargeitemid = 
n.chargeitemid  
left join 
wygl_tenement_customerinfo f  on a.customerid = f.id  
left join  
crm_houseinfo g on a.houseid = g.id
left join
Wygl_Tenement_Sales s on s.HouseID = a.houseid and s.TenementStatus = 1 and s.BelongHouseID > 0
left join
CRM_HouseInfo t on t.ID = s.BelongHouseID
 left join 
wygl_charge_chargeitem j on a.chargeitemid = j.id 
";
            // This ORDER BY belongs to the SELECT ... INTO; the rows finally returned are ordered
            // by sumflag further down.
            strSql += @" order by g.orderstr ";

            // balance is overwritten on every #temp row with the OccurBalance sum of uncancelled
            // prepayments up to RealDoDate for the same customer, item and house, or 0, so the
            // placeholder never reaches the caller; that amount is added to chargebalance, e.g. 80
            // + 50 = 130. A summary row follows, with customerid 2147483647 (Int32.MaxValue),
            // house -1, sumflag 0 and column totals. Rows with customerid >= 0 and a positive
            // amount total are returned, the summary first.
            strSql += @" update #temp set balance = isnull(c.balance,0) , chargebalance = chargebalance + isnull(c.balance,0)
from #temp a 
left join (select a.customerid,a.HouseID,a.chargeitemid,isnull(sum(occurbalance),0) balance 
from wygl_charge_prepaymentdetail a
where  isnull(a.IsCanceled,0)  <> 1  and Operatordate <='" + RealDoDate + @"'  and a.IsEnterAccount <> 2 
and a.customerid in ( select customerid from #temp ) 
group by a.customerid,a.chargeItemid,a.HouseID 
 ) c 
on a.customerid = c.customerid and a.chargeitemid = c.chargeitemid and a.Houseid = c.HouseID

insert into #temp 
select 2147483647,'汇总',-1,'-',0,'-',sum(actualchargesum),sum(chargepaid),sum(TotalPaid),sum(TotalCharge),sum(debt),sum(dischargesum),sum(balance),sum(chargebalance),0,sum(TotalDiscount)
from #temp 

select * from #temp where customerid >= 0 and actualchargesum + chargepaid+TotalPaid+TotalCharge+debt+dischargesum+balance > 0  
order by sumflag 
drop table #temp 
";
            DataTable dt = new DataTable();

            // The whole script runs as one batch, so #temp exists only for this call and is
            // dropped at its end.
            DataSource.Query(strSql, null, dt);
            return dt;
        }
        /// <summary>
        /// Same report with HouseID as text that may list several IDs separated by commas. The
        /// subtree comes from a recursive CTE over those IDs instead of a path match; otherwise the
        /// SQL matches the int overload, so edits to the report logic have to be made in both.
        /// </summary>
        public DataTable CustomerPaymentBalanceByHouse(string strWhere, string HouseID, string IsOnlyCheck, string PrecinctIDS)
        {
            string strSql = string.Empty;

            string BeginDate = new PublicFrame().GetParaValueByName(strWhere, "BeginDate");
            string EndDate = new PublicFrame().GetParaValueByName(strWhere, "EndDate");
            string CustomerName = new PublicFrame().GetParaValueByName(strWhere, "b_sCustomerName_l");
            string ChargeItemID = new PublicFrame().GetParaValueByName(strWhere, "a_iChargeItemID_e");
            string RealDoDate = new PublicFrame().GetParaValueByName(strWhere, "RealDoDate");
            string CustomerType = new PublicFrame().GetParaValueByName(strWhere, "CustomerType");

            BeginDate = SafeSqlString(BeginDate);
            EndDate = SafeSqlString(EndDate);
            CustomerName = SafeSqlString(CustomerName);
            ChargeItemID = SafeIdList(ChargeItemID);
            RealDoDate = SafeSqlString(RealDoDate);
            PrecinctIDS = SafeIdList(PrecinctIDS);

            // An empty HouseID becomes "0", and each comma-separated item is then normalised; "0"
            // leaves out the CTE and both subtree tests.
            if (HouseID.Length <= 0) HouseID = "0";
            HouseID = SafeIdList(HouseID);
            // Only @UserID is declared here, because the subtree test uses the tmp CTE instead of
            // a @HouseID path pattern.
            strSql += @" Declare @UserID BigInt 
Set @UserID=" + System.Web.HttpContext.Current.Session["UserID"].ToString() + @" 
";
            //房屋及下属房屋查询条件
            if (HouseID.Length > 0 && HouseID != "0")
            {
                // tmp starts from every listed house and adds children through ParentID
                // recursively. It sits directly before the SELECT ... INTO, the one statement that
                // can see it, and both UNION halves of that statement test against it.
                strSql += @";With tmp As ( 
Select ID From CRM_HouseInfo Where ID IN(SELECT F1 FROM dbo.f_splitstr('" + HouseID + @"',',')) 
Union All 
Select A.ID From CRM_HouseInfo A 
Inner Join tmp B On A.ParentID=B.ID) 
 ";
            }
            strSql += @"
select a.customerid,f.customername,a.houseid, isnull(t.HouseName, g.housename) housename,a.chargeitemid,isnull(j.chargeitemname,'综合预收款') chargeitemname,isnull(z.ChargeSum,0) actualchargesum ,isnull(d.chargepaid,0) chargepaid ,isnull(m.chargepaid,0) TotalPaid,isnull(i.chargepaid,0) TotalCharge,isnull(n.chargepaid,0) debt, 
isnull(z.actualchargesum,0) - isnull(h.chargepaid,0.00) dischargesum ,99999999999999.00 balance ,isnull(m.chargepaid,0)-isnull(i.chargepaid,0)- isnull(n.chargepaid,0) chargebalance , 1 sumflag 
,isnull(m.Discount,0) TotalDiscount  into #temp 
from  
( 
select distinct a.customerid,a.HouseID,isnull(d.chargeitemid  ,0) chargeitemid  
from wygl_charge_customerchargedetail a 
left join wygl_charge_chargestandard d on a.chargeid = d.id 
left join wygl_tenement_customerinfo b on a.customerid = b.id  
left join CRM_HouseInfo y on a.HouseID = y.ID
";

            if (!System.Web.HttpContext.Current.Session["UserID"].ToString().Equals("1"))
            {
                strSql += @" Left join crm_operatorhouse x on  x.AncestorID like '%|'+convert(varchar(20),y.id)+'|%' 
  or y.AncestorID + convert(varchar(20),y.id) + '|'  like +'%|'+convert(varchar(20),x.HouseID)+'|%'
";
            }
            strSql += @" where 1=1  
  ";

            if (!System.Web.HttpContext.Current.Session["UserID"].ToString().Equals("1"))
            {
                strSql += @"  and x.operatorcode = @UserID
";
            }

            if (CustomerName != "")
                strSql += " and b.customername like '%" + CustomerName + "%' \n";
            if (ChargeItemID != "")
                strSql += " and a.ChargeItemID = " + ChargeItemID + "\n";

            if (CustomerType != "")
            {
                string s = "";
                if (CustomerType.IndexOf("1") >= 0)
                {
                    s += " And ( Substring(b.CustomerType,1,1)='1' ";
                }
                if (CustomerType.IndexOf("2") >= 0)
                {
                    s += s.Equals("") ? " And ( " : " OR ";
                    s += " Substring(b.CustomerType,2,1)='1' ";
                }
                if (CustomerType.IndexOf("3") >= 0)
                {
                    s += s.Equals("") ? " And ( " : " OR ";
                    s += " Substring(b.CustomerType,3,1)='1' ";
                }
                if (CustomerType.IndexOf("4") >= 0)
                {
                    s += s.Equals("") ? " And ( " : " OR ";
                    s += " Substring(b.CustomerType,4,1)='1' ";
                }
                if (CustomerType.IndexOf("5") >= 0)
                {
                    s += s.Equals("") ? " And ( " : " OR ";
                    s += " Substring(b.CustomerType,5,1)='1' ";
                }
                if (CustomerType.IndexOf("6") >= 0)
                {
                    s += s.Equals("") ? " And ( " : " OR ";
                    s += " Substring(b.CustomerType,6,1)='1' ";
                }
                strSql += s + " ) \n";
            }


            if (HouseID.Length > 0 && HouseID != "0")
            {
                // A detail key passes when its HouseID equals a tmp ID, with tmp.ID converted to
                // varchar for the comparison.
                strSql += @"  And exists (select 1 from tmp where  convert(varchar,tmp.ID)=a.HouseID)  
";
            }

            if (!string.IsNullOrEmpty(PrecinctIDS))
            {
                strSql += " AND a.PrecinctID IN(" + PrecinctIDS + ") ";
            }

            strSql += @"
union 
select distinct a.customerid,a.houseid,a.chargeitemid  
from wygl_charge_prepaymentdetail a 
left join wygl_tenement_customerinfo b on a.customerid = b.id  
left join CRM_HouseInfo y on a.HouseID = y.ID
";

            if (!System.Web.HttpContext.Current.Session["UserID"].ToString().Equals("1"))
            {
                strSql += @" Left join crm_operatorhouse x on  x.AncestorID like '%|'+convert(varchar(20),y.id)+'|%' 
  or y.AncestorID + convert(varchar(20),y.id) + '|'  like +'%|'+convert(varchar(20),x.HouseID)+'|%'
";
            }
            strSql += @" where 1=1  and isnull(a.IsCanceled,0)  <> 1  
  ";

            if (!System.Web.HttpContext.Current.Session["UserID"].ToString().Equals("1"))
            {
                strSql += @"  and x.operatorcode = @UserID
";
            }

            if (CustomerName != "")
                strSql += " and b.customername like '%" + CustomerName + "%' \n";
            if (ChargeItemID != "")
                strSql += " and a.ChargeItemID = " + ChargeItemID + "\n";


            if (CustomerType != "")
            {
                string s = "";
                if (CustomerType.IndexOf("1") >= 0)
                {
                    s += " And ( Substring(b.CustomerType,1,1)='1' ";
                }
                if (CustomerType.IndexOf("2") >= 0)
                {
                    s += s.Equals("") ? " And ( " : " OR ";
                    s += " Substring(b.CustomerType,2,1)='1' ";
                }
                if (CustomerType.IndexOf("3") >= 0)
                {
                    s += s.Equals("") ? " And ( " : " OR ";
                    s += " Substring(b.CustomerType,3,1)='1' ";
                }
                if (CustomerType.IndexOf("4") >= 0)
                {
                    s += s.Equals("") ? " And ( " : " OR ";
                    s += " Substring(b.CustomerType,4,1)='1' ";
                }
                if (CustomerType.IndexOf("5") >= 0)
                {
                    s += s.Equals("") ? " And ( " : " OR ";
                    s += " Substring(b.CustomerType,5,1)='1' ";
                }
                if (CustomerType.IndexOf("6") >= 0)
                {
                    s += s.Equals("") ? " And ( " : " OR ";
                    s += " Substring(b.CustomerType,6,1)='1' ";
                }
                strSql += s + " ) \n";
            }
            if (HouseID.Length > 0 && HouseID != "0")
            {
                // Same subtree test for the prepayment keys.
                strSql += @"  And exists (select 1 from tmp where convert(varchar,tmp.ID)=a.HouseID)  
";
            }

            if (!string.IsNullOrEmpty(PrecinctIDS))
            {
                strSql += " AND a.PrecinctID IN(" + PrecinctIDS + ") ";
            }

            strSql += @"
) a 
left join 
(select a.chargeitemid,a.customerid,a.houseid,sum(a.actualchargesum) actualchargesum,sum(a.ChargeSum) ChargeSum ,sum(paidchargesum) paidchargesum,sum(a.actualchargesum - paidchargesum) dischargesum 
from wygl_charge_customerchargedetail a  
";

            strSql += " where calcstartdate >='" + BeginDate + "' and calcenddate <='" + EndDate + "'  \n";

            if (IsOnlyCheck.Equals("1"))
            {
                strSql += "and a.IsCheck in(" + IsOnlyCheck + ") \n";
            }



            strSql += @"
group by a.customerid,a.chargeitemid,a.houseid) z on a.customerid = z.customerid and a.HouseID = z.HouseID and a.chargeitemid = z.chargeitemid   
left join     --本计费周期后的已缴金额，即余额 
(select a.chargeitemid,a.customerid ,a.houseid,sum(paidchargesum) chargebalance 
from wygl_charge_customerchargedetail a   
where a.calcstartdate >'" + EndDate + @"' and a.customerid <> 0  
and a.id in ( select distinct chargedetailid from wygl_charge_chargepayment b where a.id = b.chargedetailid and a.customerid = b.customerid and b.realdodate <='" + RealDoDate + @"' ) 
group by a.customerid,a.houseid,a.chargeitemid) c on a.customerid = c.customerid and a.HouseID = c.HouseID and a.chargeitemid = c.chargeitemid  
left join --在某个日期内的本月已缴金额 
(select customerid,a.houseid,isnull(b.chargeitemid,0) chargeitemid,sum(chargepaid) chargepaid from wygl_charge_chargepayment a  
left join wygl_charge_chargestandard b on a.chargeid = b.id  
where realdodate >= '" + BeginDate + @"' and realdodate <='" + RealDoDate + @"' and  iscanceled = 0  and IsEnterAccount <> 2 
group by customerid,a.houseid,b.chargeItemid) d on a.customerid=d.customerid and a.HouseID = d.HouseID and a.chargeitemid = d.chargeitemid  
left join --已收金额
(select a.chargeitemid,a.customerid,a.houseid,sum(isnull(a.chargepaid,0)) chargepaid 
from wygl_charge_chargepayment a  
left join wygl_tenement_customerinfo b on a.customerid = b.id  
left join CRM_HouseInfo y on a.HouseID = y.ID
left join wygl_charge_customerchargedetail c on a.chargedetailid = c.id 
where iscanceled = 0  
and c.calcstartdate >='" + BeginDate + "' and c.calcenddate <='" + EndDate + @"' 
and a.realdodate <='" + RealDoDate + "' and a.IsEnterAccount <> 2 \n";

            if (CustomerName != "")
                strSql += " and b.customername like '%" + CustomerName + "%' \n";

            if (CustomerType != "")
            {
                string s = "  and ( 1=0 ";
                if (CustomerType.IndexOf("1") >= 0)
                {
                    s += " or  Substring(b.CustomerType,1,1)='1' ";
                }
                if (CustomerType.IndexOf("2") >= 0)
                {
                    s += " or Substring(b.CustomerType,2,1)='1' ";
                }
                if (CustomerType.IndexOf("3") >= 0)
                {
                    s += " or Substring(b.CustomerType,3,1)='1' ";
                }
                if (CustomerType.IndexOf("4") >= 0)
                {
                    s += " or Substring(b.CustomerType,4,1)='1' ";
                }
                if (CustomerType.IndexOf("5") >= 0)
                {
                    s += " or Substring(b.CustomerType,5,1)='1' ";
                }
                if (CustomerType.IndexOf("6") >= 0)
                {
                    s += "or Substring(b.CustomerType,6,1)='1' ";
                }
                strSql += s + " ) \n";
            }

            strSql += @"
group by a.customerid,a.houseid,a.chargeitemid) h on  a.customerid=h.customerid and a.HouseID = h.HouseID and a.chargeitemid = h.chargeitemid
left join --累计缴纳金额 
(select a.chargeitemid,a.customerid,a.houseid,sum(isnull(a.chargepaid,0)) chargepaid ,sum(isnull(a.Discount,0)) Discount
from wygl_charge_chargepayment a   
 left join wygl_charge_chargestandard b on a.chargeid = b.id
where iscanceled = 0  
and a.realdodate <='" + RealDoDate + @"' 
 and a.IsEnterAccount <> 2 
group by a.customerid,a.houseid,a.chargeitemid) m on  a.customerid=m.customerid and a.HouseID = m.HouseID and a.chargeitemid = 
m.chargeitemid  
left join --累计已付的金额 
(select a.chargeitemid,a.customerid,a.houseid,sum(a.paidchargesum) chargepaid 
from wygl_charge_customerchargedetail a    
where a.calcenddate <='" + EndDate + @"'  
";

            if (IsOnlyCheck.Equals("1"))
            {
                strSql += "and a.IsCheck in(" + IsOnlyCheck + ") \n";
            }

            strSql += @" group by a.customerid,a.houseid,a.chargeitemid) i on  a.customerid=i.customerid and a.HouseID = i.HouseID and a.chargeitemid = 
i.chargeitemid  
left join --累计历史欠费 
(select a.chargeitemid,a.customerid,a.houseid,sum(a.actualchargesum-a.paidchargesum) chargepaid 
from wygl_charge_customerchargedetail a    
where a.calcenddate <='" + EndDate + @"'  
";
            if (IsOnlyCheck.Equals("1"))
            {
                strSql += "and a.IsCheck in(" + IsOnlyCheck + ") \n";
            }
            strSql += @" group by a.customerid,a.houseid,a.chargeitemid) n on  a.customerid=n.customerid and a.HouseID = n.HouseID and a.chargeitemid = 
n.chargeitemid  
left join 
wygl_tenement_customerinfo f  on a.customerid = f.id  
left join  
crm_houseinfo g on a.houseid = g.id
left join
Wygl_Tenement_Sales s on s.HouseID = a.houseid and s.TenementStatus = 1 and s.BelongHouseID > 0
left join
CRM_HouseInfo t on t.ID = s.BelongHouseID
 left join 
wygl_charge_chargeitem j on a.chargeitemid = j.id 
";
            strSql += @" order by g.orderstr ";

            // Same balance fill, summary row and final filter as in the int overload.
            strSql += @" update #temp set balance = isnull(c.balance,0) , chargebalance = chargebalance + isnull(c.balance,0)
from #temp a 
left join (select a.customerid,a.HouseID,a.chargeitemid,isnull(sum(occurbalance),0) balance 
from wygl_charge_prepaymentdetail a
where  isnull(a.IsCanceled,0)  <> 1  and Operatordate <='" + RealDoDate + @"'  and a.IsEnterAccount <> 2 
and a.customerid in ( select customerid from #temp ) 
group by a.customerid,a.chargeItemid,a.HouseID 
 ) c 
on a.customerid = c.customerid and a.chargeitemid = c.chargeitemid and a.Houseid = c.HouseID

insert into #temp 
select 2147483647,'汇总',-1,'-',0,'-',sum(actualchargesum),sum(chargepaid),sum(TotalPaid),sum(TotalCharge),sum(debt),sum(dischargesum),sum(balance),sum(chargebalance),0,sum(TotalDiscount)
from #temp 

select * from #temp where customerid >= 0 and actualchargesum + chargepaid+TotalPaid+TotalCharge+debt+dischargesum+balance > 0  
order by sumflag 
drop table #temp 
";
            DataTable dt = new DataTable();

            DataSource.Query(strSql, null, dt);
            return dt;
        }

        /// <summary>
        /// Shorthand overload with an empty IsOnlyCheck, so unchecked details stay in the totals.
        /// </summary>
        public DataTable CustomerPaymentBalanceByHouse(string strWhere, int HouseID, string PrecinctIDS)
        {
            return CustomerPaymentBalanceByHouse(strWhere, HouseID, "", PrecinctIDS);
        }

        /// <summary>
        /// Text-HouseID form of the shorthand above.
        /// </summary>
        public DataTable CustomerPaymentBalanceByHouse(string strWhere, string HouseID, string PrecinctIDS)
        {
            return CustomerPaymentBalanceByHouse(strWhere, HouseID, "", PrecinctIDS);
        }

        /// <summary> 
        /// 删除客户计费详细信息
        /// </summary> 
        /// <param name="ID">主键串</param> 
        /// <returns>返回参数结果</returns> 
        public ReturnCode CustomerChargeDetailDeleteByID(string ID)
        {
            // Deletes the detail rows whose IDs are listed in ID. Before the delete, it writes one
            // modification log entry per row through Charge_Charge_ChargeModifyDetailAdd. The
            // whole script runs as one batch through DataSource.Execute.
            ReturnCode rc = new ReturnCode();
            try
            {
                // The list is normalised item by item before it is spliced into both IN lists; for
                // numeric items, " 3, 8" becomes "3,8".
                ID = SafeIdList(ID);
                // Script flow: copy the listed IDs that exist into #TempTable, then inside a
                // transaction take one ID at a time, read its ChargeSum, Discount and
                // ActualChargeSum, build a log text naming each positive amount set to 0, and log
                // it with every after-value 0. An error rolls back and returns. At the end all
                // listed rows are deleted and the transaction commits. Example: ChargeSum 100,
                // Discount 0 and ActualChargeSum 100 add 应收金额由100.00改为0 and 实际应收由100.00改为0 after
                // the prefix.
                string strSql = @"declare @CustomerChargeDetailID bigint  
declare @ModifyDetailInfo varchar(8000) 
declare @BeforeChargeSum	decimal(18,2)  
declare @BeforeDiscount decimal(18,2) 
declare @BeforeBalance decimal(18,2) 
create table #TempTable( 
ID	bigint default 0 
) 
declare @IntCount int, @k int  
insert into #TempTable(ID) 
select ID from Wygl_Charge_CustomerChargeDetail  with(nolock) where ID IN ( " + ID + @" ) 
select @IntCount = Count(*) from #TempTable 
select @k = 1 
 begin transaction 
while @k <= @IntCount 
begin 
    select top 1 @CustomerChargeDetailID = ID from #TempTable  
    select @BeforeChargeSum = ChargeSum,@BeforeDiscount=Discount,@BeforeBalance= ActualChargeSum from Wygl_Charge_CustomerChargeDetail WITH(NOLOCK) where ID = @CustomerChargeDetailID  
    select @ModifyDetailInfo = '删除应收款:'  
    if (@BeforeChargeSum > 0)  
    begin  
        select @ModifyDetailInfo = @ModifyDetailInfo + '应收金额由' + convert(varchar(18),@BeforeChargeSum) + '改为0'  
    end    
    if (@BeforeDiscount > 0)  
    begin  
        select @ModifyDetailInfo = @ModifyDetailInfo + '减免金额由' + convert(varchar(18),@BeforeDiscount) + '改为0'  
    end    
    if (@BeforeBalance > 0)  
    begin  
        select @ModifyDetailInfo = @ModifyDetailInfo + '实际应收由' + convert(varchar(18),@BeforeBalance) + '改为0'  
    end    
    exec Charge_Charge_ChargeModifyDetailAdd @ChargeDetailID=@CustomerChargeDetailID,@BeforeChargeSum=@BeforeChargeSum,@AfterChargeSum=0,  
    @BeforeDiscount=@BeforeDiscount,@AfterDiscount=0,@BeforeBalance=@BeforeBalance,@AfterBalance=0,  
    @ModifyDetailInfo=@ModifyDetailInfo,@BackBalance=0,@BillType='',@BillNum='',@UserID=" + System.Web.HttpContext.Current.Session["UserID"].ToString() + @"  
		if @@Error<>0 
		begin 
			rollback transaction 
			drop table #TempTable 
			return 
		end 
    delete from #TempTable where ID = @CustomerChargeDetailID  
    set @k = @k + 1  
end  
drop table #TempTable  
 delete Wygl_Charge_CustomerChargeDetail from  Wygl_Charge_CustomerChargeDetail  where ID IN ( " + ID + @" ) 
 commit transaction 
";
                // Execute runs the batch and its ReturnCode is returned as is; exceptions become
                // code -999 in the catch.
                rc = DataSource.Execute(strSql, null);
            }
            catch (Exception ee)
            {
                rc.Summary = (new PublicFrame()).GetReplacedMessage(ee.Message);
                rc.Code = -999;
            }
            return rc;
        }

        /// <summary> 
        /// 按条件删除客户计费详细信息
        /// </summary> 
        /// <param name="strWhere">WHERE条件语句</param> 
        /// <param name="HouseID">房屋ID</param> 
        /// <returns>返回参数结果</returns> 
        public string CustomerChargeDetailDeleteByConditionSQL(string strWhere, int HouseID)
        {
            // Builds the same delete-with-log script as CustomerChargeDetailDeleteByCondition and
            // returns it as text without running it.
            try
            {
                string strSql = string.Empty;
                string strSqlWhere = string.Empty;
                if (HouseID < 0)
                {
                    HouseID = 0;
                }
                // strSqlWhere is used twice, once to choose the IDs to log and once to choose the
                // rows to delete, so both steps see the same scope. For users other than ID 1 it
                // carries the operator-house join and 'where x.operatorcode = @UserID'; user 1
                // gets 'Where 1=1'.
                if (!System.Web.HttpContext.Current.Session["UserID"].ToString().Equals("1"))
                {
                    strSqlWhere += @" Left join crm_operatorhouse x on x.AncestorID like '%|'+convert(varchar(20),y.id)+'|%' 
  or y.AncestorID + convert(varchar(20),y.id) + '|'  like +'%|'+convert(varchar(20),x.HouseID)+'|%'
 where  x.operatorcode = @UserID
";
                }
                else
                {
                    strSqlWhere += @" Where 1=1 ";
                }
                if (HouseID > 0)
                {
                    strSqlWhere += @" And (y.ancestorid + convert(varchar(20),y.id ) + '|'  like  '%|'+@HouseID+'|%' ) 
";
                }
                // strWhere is appended after either form, so it must begin with AND and may use
                // the aliases a, b, c, d, e and y, and x for users other than ID 1.
                if (strWhere != null && !strWhere.Equals(""))
                {
                    strSqlWhere += strWhere;
                }
                // The transaction starts before #TempTable is created. The ID query uses DISTINCT
                // because the operator-house join can give one row per matching assignment. Meters
                // are matched on e.MeterID converted to bigint, not on e.ID.
                strSql += @" Declare @HouseID varchar(200) 
Set @HouseID='" + HouseID + @"' 
Declare @UserID BigInt 
Set @UserID=" + System.Web.HttpContext.Current.Session["UserID"].ToString() + @" 
declare @CustomerChargeDetailID bigint  
declare @ModifyDetailInfo varchar(8000) 
declare @BeforeChargeSum	decimal(18,2)  
declare @BeforeDiscount decimal(18,2) 
declare @BeforeBalance decimal(18,2) 
 begin transaction 
create table #TempTable( 
ID	bigint default 0 
) 
declare @IntCount int, @k int  
insert into #TempTable(ID) 
select distinct a.ID from Wygl_Charge_CustomerChargeDetail a  with(nolock)
left join wygl_tenement_customerinfo b  with(nolock) on a.customerid = b.id 
left join Wygl_Charge_ChargeStandard c  with(nolock) on a.chargeID = c.ID 
left join Wygl_Charge_ChargeItem d  with(nolock) on d.id = c.ChargeItemID 
left join Wygl_Charge_HouseMeter e  with(nolock) on convert(bigint,isnull(e.MeterID,'0')) = a.MeterID  
inner join CRM_HouseInfo y  with(nolock) on a.HouseID = y.ID
" + strSqlWhere + @"
select @IntCount = Count(*) from #TempTable 
select @k = 1 
while @k <= @IntCount 
begin 
    select top 1 @CustomerChargeDetailID = ID from #TempTable  
    select @BeforeChargeSum = ChargeSum,@BeforeDiscount=Discount,@BeforeBalance= ActualChargeSum from Wygl_Charge_CustomerChargeDetail  WITH(NOLOCK) where ID = @CustomerChargeDetailID  
    select @ModifyDetailInfo = '删除应收款:'  
    if (@BeforeChargeSum > 0)  
    begin  
        select @ModifyDetailInfo = @ModifyDetailInfo + '应收金额由' + convert(varchar(18),@BeforeChargeSum) + '改为0'  
    end    
    if (@BeforeDiscount > 0)  
    begin  
        select @ModifyDetailInfo = @ModifyDetailInfo + '减免金额由' + convert(varchar(18),@BeforeDiscount) + '改为0'  
    end    
    if (@BeforeBalance > 0)  
    begin  
        select @ModifyDetailInfo = @ModifyDetailInfo + '实际应收由' + convert(varchar(18),@BeforeBalance) + '改为0'  
    end    
    exec Charge_Charge_ChargeModifyDetailAdd @ChargeDetailID=@CustomerChargeDetailID,@BeforeChargeSum=@BeforeChargeSum,@AfterChargeSum=0,  
    @BeforeDiscount=@BeforeDiscount,@AfterDiscount=0,@BeforeBalance=@BeforeBalance,@AfterBalance=0,  
    @ModifyDetailInfo=@ModifyDetailInfo,@BackBalance=0,@BillType='',@BillNum='',@UserID=" + System.Web.HttpContext.Current.Session["UserID"].ToString() + @"  
		if @@Error<>0 
		begin 
			rollback transaction 
		end 
    delete from #TempTable where ID = @CustomerChargeDetailID  
    set @k = @k + 1  
end  
drop table #TempTable  
 delete  Wygl_Charge_CustomerChargeDetail from Wygl_Charge_CustomerChargeDetail a 
left join wygl_tenement_customerinfo b  with(nolock) on a.customerid = b.id 
left join Wygl_Charge_ChargeStandard c  with(nolock) on a.chargeID = c.ID 
left join Wygl_Charge_ChargeItem d  with(nolock) on d.id = c.ChargeItemID 
left join Wygl_Charge_HouseMeter e  with(nolock) on convert(bigint,isnull(e.MeterID,'0')) = a.MeterID  
inner join CRM_HouseInfo y  with(nolock) on a.HouseID = y.ID
" + strSqlWhere + @"
 commit transaction 
";
                // The complete script text is returned to the caller, which decides when and how
                // to run it.
                return strSql;
            }
            catch (Exception)
            {
                // An exception while composing the text yields an empty string rather than a
                // partial script.
                return "";
            }

        }

        /// <summary> 
        /// 按条件删除客户计费详细信息
        /// </summary> 
        /// <param name="strWhere">WHERE条件语句</param> 
        /// <param name="HouseID">房屋ID</param> 
        /// <returns>返回参数结果</returns> 
        public ReturnCode CustomerChargeDetailDeleteByCondition(string strWhere, int HouseID)
        {
            // Runs the same script that CustomerChargeDetailDeleteByConditionSQL builds, so edits
            // to one copy have to be repeated in the other; failures come back as code -999.
            ReturnCode rc = new ReturnCode();
            try
            {
                string strSql = string.Empty;
                string strSqlWhere = string.Empty;
                if (HouseID < 0)
                {
                    HouseID = 0;
                }
                if (!System.Web.HttpContext.Current.Session["UserID"].ToString().Equals("1"))
                {
                    strSqlWhere += @" Left join crm_operatorhouse x on x.AncestorID like '%|'+convert(varchar(20),y.id)+'|%' 
  or y.AncestorID + convert(varchar(20),y.id) + '|'  like +'%|'+convert(varchar(20),x.HouseID)+'|%'
 where  x.operatorcode = @UserID
";
                }
                else
                {
                    strSqlWhere += @" Where 1=1 ";
                }
                if (HouseID > 0)
                {
                    strSqlWhere += @" And (y.ancestorid + convert(varchar(20),y.id ) + '|'  like  '%|'+@HouseID+'|%' ) 
";
                }
                if (strWhere != null && !strWhere.Equals(""))
                {
                    strSqlWhere += strWhere;
                }
                strSql += @" Declare @HouseID varchar(200) 
Set @HouseID='" + HouseID + @"' 
Declare @UserID BigInt 
Set @UserID=" + System.Web.HttpContext.Current.Session["UserID"].ToString() + @" 
declare @CustomerChargeDetailID bigint  
declare @ModifyDetailInfo varchar(8000) 
declare @BeforeChargeSum	decimal(18,2)  
declare @BeforeDiscount decimal(18,2) 
declare @BeforeBalance decimal(18,2) 
 begin transaction 
create table #TempTable( 
ID	bigint default 0 
) 
declare @IntCount int, @k int  
insert into #TempTable(ID) 
select distinct a.ID from Wygl_Charge_CustomerChargeDetail a  with(nolock)
left join wygl_tenement_customerinfo b  with(nolock) on a.customerid = b.id 
left join Wygl_Charge_ChargeStandard c  with(nolock) on a.chargeID = c.ID 
left join Wygl_Charge_ChargeItem d  with(nolock) on d.id = c.ChargeItemID 
left join Wygl_Charge_HouseMeter e  with(nolock) on convert(bigint,isnull(e.MeterID,'0')) = a.MeterID  
inner join CRM_HouseInfo y  with(nolock) on a.HouseID = y.ID
" + strSqlWhere + @"
select @IntCount = Count(*) from #TempTable 
select @k = 1 
while @k <= @IntCount 
begin 
    select top 1 @CustomerChargeDetailID = ID from #TempTable  
    select @BeforeChargeSum = ChargeSum,@BeforeDiscount=Discount,@BeforeBalance= ActualChargeSum from Wygl_Charge_CustomerChargeDetail  WITH(NOLOCK) where ID = @CustomerChargeDetailID  
    select @ModifyDetailInfo = '删除应收款:'  
    if (@BeforeChargeSum > 0)  
    begin  
        select @ModifyDetailInfo = @ModifyDetailInfo + '应收金额由' + convert(varchar(18),@BeforeChargeSum) + '改为0'  
    end    
    if (@BeforeDiscount > 0)  
    begin  
        select @ModifyDetailInfo = @ModifyDetailInfo + '减免金额由' + convert(varchar(18),@BeforeDiscount) + '改为0'  
    end    
    if (@BeforeBalance > 0)  
    begin  
        select @ModifyDetailInfo = @ModifyDetailInfo + '实际应收由' + convert(varchar(18),@BeforeBalance) + '改为0'  
    end    
    exec Charge_Charge_ChargeModifyDetailAdd @ChargeDetailID=@CustomerChargeDetailID,@BeforeChargeSum=@BeforeChargeSum,@AfterChargeSum=0,  
    @BeforeDiscount=@BeforeDiscount,@AfterDiscount=0,@BeforeBalance=@BeforeBalance,@AfterBalance=0,  
    @ModifyDetailInfo=@ModifyDetailInfo,@BackBalance=0,@BillType='',@BillNum='',@UserID=" + System.Web.HttpContext.Current.Session["UserID"].ToString() + @"  
		if @@Error<>0 
		begin 
			rollback transaction 
		end 
    delete from #TempTable where ID = @CustomerChargeDetailID  
    set @k = @k + 1  
end  
drop table #TempTable  
 delete  Wygl_Charge_CustomerChargeDetail from Wygl_Charge_CustomerChargeDetail a 
left join wygl_tenement_customerinfo b  with(nolock) on a.customerid = b.id 
left join Wygl_Charge_ChargeStandard c  with(nolock) on a.chargeID = c.ID 
left join Wygl_Charge_ChargeItem d  with(nolock) on d.id = c.ChargeItemID 
left join Wygl_Charge_HouseMeter e  with(nolock) on convert(bigint,isnull(e.MeterID,'0')) = a.MeterID  
inner join CRM_HouseInfo y  with(nolock) on a.HouseID = y.ID
" + strSqlWhere + @"
 commit transaction 
";
                rc = DataSource.Execute(strSql, null);
            }
            catch (Exception ee)
            {
                rc.Summary = (new PublicFrame()).GetReplacedMessage(ee.Message);
                rc.Code = -999;
            }

            return rc;
        }

        /// <summary> 
        /// 查询客户计费情况
        /// </summary> 
        /// <param name="HouseID">房屋ID，为0显示全部</param> 
        /// <param name="SumType">搜索方式(1:按客户显示2:按房屋显示)</param> 
        /// <param name="Condition">其他搜索条件</param> 
        /// <param name="dt">返回客户计费结果列表</param> 
        /// <returns>返回参数结果</returns> 
        public ReturnCode QueryCustomerCharge(string HouseID, string SumType, string Condition,
            DataTable dt)
        {
            // Fills dt with the rows that Charge_Calc_Meter returns when called with an empty
            // ParameterList; failures give code -999 with the raw exception message.
            ReturnCode rc = new ReturnCode();
            try
            {
                ParameterList paras = new ParameterList();
                rc = DataSource.RunProc("Charge_Calc_Meter", paras, dt);
                paras.clareParameters();
            }
            catch (Exception ee)
            {
                rc.Code = -999;
                rc.Summary = ee.Message;
            }

            return rc;
        }

        /// <summary> 
        /// 获取是欠费的客户
        /// </summary> 
        /// <param name="strWhere">WHERE条件语句</param> 
        /// <param name="strWhereDebt">WHERE条件语句</param> 
        /// <param name="HouseID">房屋ID</param> 
        /// <param name="SumType">汇总类型</param>  
        /// <param name="IsDebt">是否包含历史欠费(1：包括，0：不考虑)</param> 
        /// <param name="IsPaid">是否在应收日期之前产生的欠费(1：是,0：不考虑)</param> 
        /// <returns>返回客户列表结果</returns> 
        public DataTable GetDebtsCustomer(string strWhere, string strWhereDebt, string HouseID, string SumType, string IsDebt, string IsPaid)
        {
            // Shorter signature: forwards with IsLinkHouse "", so linked sub-houses are not
            // removed from the house tree.
            return GetDebtsCustomer(strWhere, strWhereDebt, HouseID, SumType, IsDebt, IsPaid, "");
        }

        /// <summary> 
        /// 获取是欠费的客户
        /// </summary> 
        /// <param name="strWhere">WHERE条件语句</param> 
        /// <param name="strWhereDebt">WHERE条件语句</param> 
        /// <param name="HouseID">房屋ID</param> 
        /// <param name="SumType">汇总类型</param>  
        /// <param name="IsDebt">是否包含历史欠费(1：包括，0：不考虑)</param> 
        /// <param name="IsPaid">是否在应收日期之前产生的欠费(1：是,0：不考虑)</param> 
        /// <returns>返回客户列表结果</returns> 
        public DataTable GetDebtsCustomer(string strWhere, string strWhereDebt,
            string HouseID, string SumType, string IsDebt, string IsPaid, string IsLinkHouse)
        {
            // Returns the customers, and depending on SumType their houses, that have checked and
            // uncorrected charge details within the chosen house trees. It builds one script that
            // fills the @temp table variable and then selects from it in the shape SumType asks
            // for.
            string strSql = string.Empty;
            // Any System_RoleChargeItem row for one of the user's roles makes ROleCheckSign "1".
            // That is a simpler rule than the @count check in the paged listings: a single
            // restricted role is enough, and the ChargeItemID value itself is not used.
            strSql = @"select top 1 ChargeItemID from System_RoleChargeItem where roleid in (select roleid from system_roleuser where userid = " + System.Web.HttpContext.Current.Session["UserID"].ToString() + ")";

            DataTable dtROleCheck = new DataTable();
            ReturnCode rcROleCheck = DataSource.Query(strSql, null, dtROleCheck);
            string ROleCheckSign = "0";
            if (dtROleCheck != null && dtROleCheck.Rows.Count > 0)
            {
                ROleCheckSign = "1";
            }

            string strWhereTemp = "";
            string tbl1Sql = "";
            string tbl2Sql = "";
            string whereSql = "";

            // An empty HouseID becomes "0" and each item is normalised; the script splits the list
            // with dbo.f_splitstr, so several roots such as "10,20" can be given.
            if (HouseID.Length <= 0) HouseID =  "0" ;
            HouseID = SafeIdList(HouseID);

            // @temp collects CustomerID, HouseID, Orderstr, Flag and ReminderID; Flag 0 marks
            // detail rows, and with SumType 1, Flag 1 marks the per-customer rows added later.
            strSql = @" Declare @HouseID varchar(8000) 
Set @HouseID='" + HouseID + @"' 
Declare @temp table ( 
CustomerID bigint, 
HouseID bigint ,
Orderstr varchar(200),Flag int, ReminderID bigint )
Declare @UserID BigInt 
Set @UserID=" + System.Web.HttpContext.Current.Session["UserID"].ToString() + @" 
";

            // The CTE walks from the listed houses down through ParentID. {0} and {1} are
            // string.Format placeholders filled at the end, so the whole script, strWhere and
            // strWhereDebt included, must contain no other braces, which Format would read as
            // placeholders or reject.
            strSql += @";WITH cte AS(
                        SELECT ID,ParentID,OrderStr FROM dbo.CRM_HouseInfo with(nolock)  WHERE ID in ( SELECT F1 FROM  dbo.f_splitstr( @HouseID,','))
                        {0}
                        UNION ALL
                        SELECT b.ID,b.ParentID,b.OrderStr FROM cte c
                            INNER JOIN dbo.CRM_HouseInfo b  with(nolock) ON b.ParentID = c.ID
                        {1}
                    ) 
";


            
            // Each SumType value inserts the same distinct columns, including the ReminderID of
            // any reminder linked to the detail; SumType changes only the house set joined as y
            // and the final SELECT.
            if (SumType.Equals("1"))
            {
                tbl1Sql += @"insert into @temp ( CustomerID,HouseID,Orderstr,Flag,ReminderID ) 
";
                tbl2Sql += @"select distinct a.CustomerID,a.HouseID,y.orderstr,0,q.ReminderID from Wygl_Charge_CustomerChargeDetail a  with(nolock) 
";
            }
            else if (SumType.Equals("2"))
            {
                tbl1Sql += @"insert into @temp ( CustomerID,HouseID,Orderstr,Flag,ReminderID ) 
";
                tbl2Sql += @"select distinct a.CustomerID,a.HouseID,y.orderstr,0,q.ReminderID from Wygl_Charge_CustomerChargeDetail a  with(nolock) 
";
            }
            else
            {
                tbl1Sql += @"insert into @temp ( CustomerID,HouseID,Orderstr,Flag,ReminderID ) 
";
                tbl2Sql += @"select distinct a.CustomerID,a.HouseID,y.orderstr,0,q.ReminderID from Wygl_Charge_CustomerChargeDetail a  with(nolock) 
";
            }

            // a2 finds a later correction of the detail and q attaches reminder links, so a detail
            // with several reminders gives one row per ReminderID.
            tbl2Sql += @"left join Wygl_Charge_CustomerChargeDetail a2 WITH(NOLOCK) on a2.CorrectID = a.ID 
";
            tbl2Sql += @"left join Wygl_Charge_ReminderAndCharge q  with(nolock) on a.ID =q.ChargeDetailID 
";
            tbl2Sql += @"left join wygl_tenement_customerinfo b  with(nolock) on a.customerid = b.id 
";

            // SumType 1 widens y to the tree plus the sub-houses that CRM_HouseInfo_Relation
            // attaches to any house in the tree; other SumType values use the tree only.
            if (SumType.Equals("1"))
            {
                tbl2Sql += @" inner JOIN (select cte.ID,cte.OrderStr from cte union all select ID,OrderStr from CRM_HouseInfo where id in ( select SubHouseID from cte b inner join CRM_HouseInfo_Relation c on c.MainHouseID=b.ID)) y ON y.ID = a.HouseID 
";
            }
            else tbl2Sql += "inner JOIN cte y ON y.ID = a.HouseID \n";

            // Base filter: checked details only (IsCheck 1) that are neither corrected nor
            // corrections.
            whereSql += @" Where 1=1 and a.IsCheck = 1 and (a2.ID is null and isnull(a.CorrectID,0)=0)";
            // IsPaid "0" adds ShouldChargeDate < getdate(), so only charges already due are
            // listed; any other value keeps later ones.
            if (IsPaid.Equals("0"))
            {
                whereSql += @" and a.ShouldChargeDate < getdate()";
            }

            // With ROleCheckSign "1", a detail's ChargeItemID must be granted through
            // System_RoleChargeItem to one of the roles the user holds.
            if (ROleCheckSign == "1")
            {
                whereSql += @" and  exists (select 1 from System_RoleChargeItem m   with (nolock) where m.ChargeItemID=a.ChargeItemID and exists (select 1 from system_roleuser  with (nolock) where userid = @UserID and roleid=m.roleid)) 
";
            }
            // When strWhereDebt is given and does not already contain strWhere, the base filter
            // built so far, without strWhere, is put in front of it. If strWhere is empty,
            // Contains("") is true, so both this prefix and the debt union below are skipped.
            if ((!string.IsNullOrEmpty(strWhereDebt)) && (!strWhereDebt.Contains(strWhere))) strWhereDebt = whereSql + strWhereDebt;
            if (strWhere != null && !strWhere.Equals(""))
            {
                whereSql += strWhere;
            }

            // With IsDebt "1", a second SELECT over the same joins but filtered by strWhereDebt is
            // joined by UNION, which also removes rows that both branches return.
            if (IsDebt.Equals("1") && strWhereDebt != "" && !strWhereDebt.Contains(strWhere))
            {
                strWhereTemp = strWhereTemp + " union \n" + tbl2Sql + strWhereDebt;
            }

            // The INSERT takes the main SELECT, the optional debt union, and an ORDER BY on
            // y.orderstr.
            strSql += tbl1Sql + tbl2Sql + whereSql + strWhereTemp + @" 
order by y.orderstr 
";
            
            
            // SumType 1 adds one Flag 1 row per customer and reminder with the smallest Orderstr,
            // then returns each customer once with the largest Orderstr over all of its rows,
            // sorted by that value. Example: a customer in houses with Orderstr '001' and '007'
            // comes back once, with '007'.
            if (SumType.Equals("1"))
            {
                strSql += @" insert into @temp (CustomerID,HouseID,Orderstr,Flag,ReminderID) select distinct CustomerID,0,min(Orderstr),1 ,ReminderID from @temp group by CustomerID,ReminderID 
 select  t2.CustomerID,t2.OrderStr from (select t.CustomerID,max(t.OrderStr) as OrderStr from @temp t group by t.CustomerID) t2 
order by t2.Orderstr 
";
            }
            else if (SumType.Equals("2"))
            {
                // SumType 2 maps each detail house to the BelongHouseID of its wygl_tenement_sales
                // rows, groups by customer and that house, and orders by the Orderstr of the
                // customer's own house; a house with no sales row drops out because the comma join
                // acts as an inner join.
                strSql += @"  select t.CustomerID,t.HouseID from (select  a.CustomerID,BelongHouseID HouseID from @temp a,wygl_tenement_sales b  with (nolock)  
 where a.HouseID = b.HouseID  
Group by a.CustomerID ,b.BelongHouseID ) t  
 left join Wygl_Tenement_CustomerInfo c  with(nolock)  on convert(varchar,c.CustomerID)=convert(varchar,t.CustomerID) 
 left join CRM_HouseInfo d  with(nolock)  on convert(varchar,d.ID)=convert(varchar,c.HouseID) 
order by d.Orderstr 
";
            }
            else strSql += @"   select  CustomerID,HouseID from (select  distinct  CustomerID,HouseID,Orderstr from @temp  ) t order by Orderstr 
";

            // IsLinkHouse "1" fills both placeholders with conditions that keep the sub-houses
            // listed in CRM_HouseInfo_Relation out of the tree, at the roots and during recursion;
            // any other value empties both placeholders.
            if (IsLinkHouse == "1")
                strSql = string.Format(strSql, "and ID not in(select SubHouseID from CRM_HouseInfo_Relation with(nolock))", "and b.ID not in(select SubHouseID from CRM_HouseInfo_Relation with(nolock))");
            else
                strSql = string.Format(strSql, "", "");

            DataTable dt = new DataTable();

            // The script runs as one batch, so @temp and the CTE exist for the statements that use
            // them, and the final SELECT's rows are returned.
            DataSource.Query(strSql, null, dt);
            return dt;
        }

        /// <summary>
        /// Runs the debt notice query for a customer and house and fills the caller's DataSet
        /// through DataSource.RunProc. IsCol "2" selects Charge_CustomerChargeDebtsQuery_New with
        /// IsCol sent as 0; any other value calls Charge_CustomerChargeDebtsQuery with IsCol as
        /// given.
        /// </summary>
        public ReturnCode GetCustomerChargeNotes(string CustomerID, string HouseID, string SumType,
            string IsCol, string CalcStartDate, string CalcEndDate, string ShouldStartDate, string ShouldEndDate, string ChargeID,
            string IsPaid, string IsDebt, DataSet ds, string RootHouseID, string IsByCharge, string IsButPaid, string IsDiscount,
            string IsDeveloper, int IsMergerCalcDate, int IsHouseShowFull, string PostDate = "", string IsLinkHouse = "0",
            string PayDate1 = "", string PayDate2 = "",
            string SendingDate1 = "", string ChargeDetailIDList = "")
        {
            ReturnCode rc = new ReturnCode();
            try
            {
                // The string flags SumType, IsPaid, IsDebt, IsByCharge, IsButPaid, IsDiscount and
                // IsDeveloper are declared TinyInt, and the date strings are limited to 10
                // characters. ChargeID may hold up to 2000 characters, and ChargeDetailIDList is
                // NVarChar with its size left to ParameterList.
                ParameterList paras = new ParameterList();
                paras.addParameter("@HouseID", System.Data.SqlDbType.BigInt, 0, HouseID);
                paras.addParameter("@CustomerID", System.Data.SqlDbType.VarChar, 36, CustomerID);
                paras.addParameter("@SumType", System.Data.SqlDbType.TinyInt, 0, SumType);
                paras.addParameter("@CalcStartDate", System.Data.SqlDbType.VarChar, 10, CalcStartDate);
                paras.addParameter("@CalcEndDate", System.Data.SqlDbType.VarChar, 10, CalcEndDate);
                paras.addParameter("@ShouldStartDate", System.Data.SqlDbType.VarChar, 10, ShouldStartDate);
                paras.addParameter("@ShouldEndDate", System.Data.SqlDbType.VarChar, 10, ShouldEndDate);
                paras.addParameter("@ChargeID", System.Data.SqlDbType.VarChar, 2000, ChargeID);
                paras.addParameter("@IsPaid", System.Data.SqlDbType.TinyInt, 0, IsPaid);
                paras.addParameter("@IsDebt", System.Data.SqlDbType.TinyInt, 0, IsDebt);
                paras.addParameter("@RootHouseID", System.Data.SqlDbType.BigInt, 0, RootHouseID);
                paras.addParameter("@IsByCharge", System.Data.SqlDbType.TinyInt, 0, IsByCharge);
                paras.addParameter("@IsButPaid", System.Data.SqlDbType.TinyInt, 0, IsButPaid);
                paras.addParameter("@IsMergerCalcDate", System.Data.SqlDbType.TinyInt, 0, IsMergerCalcDate);
                paras.addParameter("@IsHouseShowFull", System.Data.SqlDbType.TinyInt, 0, IsHouseShowFull);
                paras.addParameter("@IsDiscount", System.Data.SqlDbType.TinyInt, 0, IsDiscount);
                paras.addParameter("@IsDeveloper", System.Data.SqlDbType.TinyInt, 0, IsDeveloper);
                paras.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, System.Web.HttpContext.Current.Session["UserID"].ToString());
                paras.addParameter("@PostDate", System.Data.SqlDbType.VarChar, 10, PostDate);
                paras.addParameter("@PayDate1", System.Data.SqlDbType.VarChar, 10, PayDate1);
                paras.addParameter("@PayDate2", System.Data.SqlDbType.VarChar, 10, PayDate2);
                paras.addParameter("@SendingDate1", System.Data.SqlDbType.VarChar, 10, SendingDate1);
                paras.addParameter("@IsLinkHouse", System.Data.SqlDbType.VarChar, 10, IsLinkHouse);
                paras.addParameter("@ChargeDetailIDList", SqlDbType.NVarChar, 0, ChargeDetailIDList);
                // @IsCol is added only after the branch, because "2" is never sent as such: it is
                // rewritten to "0" and routed to the _New procedure.
                if (IsCol == "2")
                {
                    IsCol = "0";
                    paras.addParameter("@IsCol", System.Data.SqlDbType.TinyInt, 0, IsCol);
                    rc = DataSource.RunProc("Charge_CustomerChargeDebtsQuery_New", paras, ds);
                }
                else
                {
                    paras.addParameter("@IsCol", System.Data.SqlDbType.TinyInt, 0, IsCol);
                    rc = DataSource.RunProc("Charge_CustomerChargeDebtsQuery", paras, ds);
                }
                
                paras.clareParameters();
            }
            catch (Exception ee)
            {
                // Failures keep the raw exception message and code -999.
                rc.Code = -999;
                rc.Summary = ee.Message;
            }
            return rc;
        }

        /// <summary> 
        /// 获取是欠费的客户批量生成明细
        /// </summary> 
        /// <param name="HouseID">房屋ID</param> 
        /// <param name="SumType">汇总类型</param>  
        /// <param name="IsDebt">是否包含历史欠费(1：包括，0：不考虑)</param> 
        /// <param name="IsPaid">是否在应收日期之前产生的欠费(1：是,0：不考虑)</param> 
        /// <returns>返回客户列表结果</returns> 
        public ReturnCode GetChargeDebtsBarchNotes(string HouseID, string SumType, string CalcStartDate, string CalcEndDate,
            string ShouldStartDate, string ShouldEndDate, string ChargeID, string IsPaid, string IsDebt, string CustomerName,
            string IsButPaid, string IsDiscount, string IsDeveloper, string IsMergerCalcDate, DataTable dt, string IsLinkHouse = "")
        {
            // Fills dt from Charge_ChargeDebtsBarchQuery. HouseID is VarChar with size 0, and
            // IsLinkHouse passes through CNullToInt, so the procedure receives an Int rather than
            // the raw text.
            ReturnCode rc = new ReturnCode();
            try
            {
                ParameterList paras = new ParameterList();
                paras.addParameter("@HouseID", System.Data.SqlDbType.VarChar, 0, HouseID);
                paras.addParameter("@SumType", System.Data.SqlDbType.TinyInt, 0, SumType);
                paras.addParameter("@CalcStartDate", System.Data.SqlDbType.VarChar, 10, CalcStartDate);
                paras.addParameter("@CalcEndDate", System.Data.SqlDbType.VarChar, 10, CalcEndDate);
                paras.addParameter("@ShouldStartDate", System.Data.SqlDbType.VarChar, 10, ShouldStartDate);
                paras.addParameter("@ShouldEndDate", System.Data.SqlDbType.VarChar, 10, ShouldEndDate);
                paras.addParameter("@ChargeID", System.Data.SqlDbType.VarChar, 2000, ChargeID);
                paras.addParameter("@IsPaid", System.Data.SqlDbType.TinyInt, 0, IsPaid);
                paras.addParameter("@IsDebt", System.Data.SqlDbType.TinyInt, 0, IsDebt);
                paras.addParameter("@CustomerName", System.Data.SqlDbType.VarChar, 100, CustomerName);
                paras.addParameter("@IsButPaid", System.Data.SqlDbType.TinyInt, 0, IsButPaid);
                paras.addParameter("@IsDiscount", System.Data.SqlDbType.TinyInt, 0, IsDiscount);
                paras.addParameter("@IsDeveloper", System.Data.SqlDbType.TinyInt, 0, IsDeveloper);
                paras.addParameter("@IsMergerCalcDate", System.Data.SqlDbType.TinyInt, 0, IsMergerCalcDate);
                paras.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, System.Web.HttpContext.Current.Session["UserID"].ToString());
                paras.addParameter("@IsLinkHouse", System.Data.SqlDbType.Int, 0, PublicFuction.CNullToInt(IsLinkHouse));
                rc = DataSource.RunProc("Charge_ChargeDebtsBarchQuery", paras, dt);
                paras.clareParameters();
            }
            catch (Exception ee)
            {
                rc.Code = -999;
                rc.Summary = ee.Message;
            }
            return rc;
        }

        /// <summary> 
        /// 获取是欠费的客户批量生成明细
        /// </summary> 
        /// <param name="HouseID">房屋ID</param> 
        /// <param name="SumType">汇总类型</param>  
        /// <param name="IsDebt">是否包含历史欠费(1：包括，0：不考虑)</param> 
        /// <param name="IsPaid">是否在应收日期之前产生的欠费(1：是,0：不考虑)</param> 
        /// <returns>返回客户列表结果</returns> 
        public ReturnCode GetChargeDebtsBarchNotes(int IsToExcel, string HouseID, string SumType, string CalcStartDate, string CalcEndDate,
            string ShouldStartDate, string ShouldEndDate, string ChargeID, string IsPaid, string IsDebt, string CustomerName,
            string IsButPaid, string IsDiscount, string IsMergerCalcDate, DataTable dt, string IsLinkHouse = "")
        {
            // Overload of the batch query that adds @IsToExcel and leaves out @IsDeveloper,
            // calling the same procedure with the same error handling.
            ReturnCode rc = new ReturnCode();
            try
            {
                ParameterList paras = new ParameterList();
                paras.addParameter("@HouseID", System.Data.SqlDbType.VarChar, 0, HouseID);
                paras.addParameter("@SumType", System.Data.SqlDbType.TinyInt, 0, SumType);
                paras.addParameter("@CalcStartDate", System.Data.SqlDbType.VarChar, 10, CalcStartDate);
                paras.addParameter("@CalcEndDate", System.Data.SqlDbType.VarChar, 10, CalcEndDate);
                paras.addParameter("@ShouldStartDate", System.Data.SqlDbType.VarChar, 10, ShouldStartDate);
                paras.addParameter("@ShouldEndDate", System.Data.SqlDbType.VarChar, 10, ShouldEndDate);
                paras.addParameter("@ChargeID", System.Data.SqlDbType.VarChar, 2000, ChargeID);
                paras.addParameter("@IsPaid", System.Data.SqlDbType.TinyInt, 0, IsPaid);
                paras.addParameter("@IsDebt", System.Data.SqlDbType.TinyInt, 0, IsDebt);
                paras.addParameter("@CustomerName", System.Data.SqlDbType.VarChar, 100, CustomerName);
                paras.addParameter("@IsButPaid", System.Data.SqlDbType.TinyInt, 0, IsButPaid);
                paras.addParameter("@IsToExcel", System.Data.SqlDbType.TinyInt, 0, IsToExcel);
                paras.addParameter("@IsDiscount", System.Data.SqlDbType.TinyInt, 0, IsDiscount);
                paras.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, System.Web.HttpContext.Current.Session["UserID"].ToString());
                paras.addParameter("@IsLinkHouse", System.Data.SqlDbType.Int, 0, PublicFuction.CNullToInt(IsLinkHouse));
                rc = DataSource.RunProc("Charge_ChargeDebtsBarchQuery", paras, dt);
                paras.clareParameters();
            }
            catch (Exception ee)
            {
                rc.Code = -999;
                rc.Summary = ee.Message;
            }
            return rc;
        }

        /// <summary> 
        /// 查询计费错误日志
        /// </summary> 
        /// <param name="Condition">其他搜索条件</param> 
        /// <returns>返回计费错误日志结果</returns> 
        public DataTable queryErrorLog(string Condition, string TypeID)
        {
            // Returns the current user's calculation error log rows ordered by ID.
            DataTable dt = new DataTable();

            try
            {
                string strSql = @"select *  from  Wygl_Charge_CalcError A  with (nolock) 
 where A.UserID = " + System.Web.HttpContext.Current.Session["UserID"].ToString() + @" 
";
                // TypeID is compared as text, with its single quotes doubled.
                if (TypeID != null && !TypeID.Equals(""))
                {
                    strSql += " And A.ChargeItemTypeID='" + SafeSqlString(TypeID) + "' \n";
                }
                // Condition, when not blank, is appended raw after the user filter and must start
                // with AND.
                if (Condition != null && !Condition.Trim().Equals(""))
                {
                    strSql += Condition;
                }
                strSql += " Order By A.ID ";
                DataSource.Query(strSql, null, dt);
            }
            catch { }

            // dt is returned even after a swallowed exception, so a failed query and an empty log
            // look the same to the caller.
            return dt;
        }

        /// <summary> 
        /// 增加计费错误日志
        /// </summary> 
        /// <param name="UserID">ID</param> 
        /// <param name="ChargeItem">费用项目</param> 
        /// <param name="Content">内容</param> 
        /// <returns>返回参数结果</returns> 
        public ReturnCode CalcErrorAdd(string UserID, string ChargeItem, string Content)
        {
            // Adds one calculation error entry for a user and charge item type.
            ReturnCode rc = new ReturnCode();
            try
            {
                // UserID is reduced to its numeric form, ChargeItem and Content get their quotes
                // doubled, OpDate is the server time, and TypeID is always 1.
                string strSql = @" Insert into Wygl_Charge_CalcError (UserID,ChargeItemTypeID,Content,OpDate,TypeID) values ( " + SafeIdList(UserID) + ",'" + SafeSqlString(ChargeItem) + "','" + SafeSqlString(Content) + @"',getdate(),1 )";
                rc = DataSource.Execute(strSql, null);
            }
            catch (Exception ee)
            {
                rc.Summary = (new PublicFrame()).GetReplacedMessage(ee.Message);
                rc.Code = -999;
            }
            return rc;
        }

        /// <summary> 
        /// 删除计费错误日志
        /// </summary> 
        /// <param name="UserID">用户ID</param> 
        /// <returns>返回参数结果</returns> 
        public ReturnCode CalcErrorDelete(string UserID)
        {
            // Clears part of a user's calculation error log, chosen by the length and padded value
            // of ChargeItemTypeID.
            ReturnCode rc = new ReturnCode();
            try
            {
                // Removes the user's entries whose ChargeItemTypeID is shorter than four
                // characters and, left-padded with zeros to four characters, sorts below '1000' as
                // text. Example: '7' becomes '0007' and '45' becomes '0045', both below '1000', so
                // both are deleted; '1200' is excluded by the length test.
                string strSql = @" delete Wygl_Charge_CalcError from  Wygl_Charge_CalcError where ID IN( 
  Select ID From ( 
      Select ID,case 
      When Len(ChargeItemTypeID)=1 Then '000'+ChargeItemTypeID 
      When Len(ChargeItemTypeID)=2 Then '00'+ChargeItemTypeID 
      When Len(ChargeItemTypeID)=3 Then '0'+ChargeItemTypeID 
      Else ChargeItemTypeID End As ChargeItemTypeID , 
      UserID 
      From  Wygl_Charge_CalcError  with(nolock) Where UserID = " + SafeIdList(UserID) + @" And Len(ChargeItemTypeID)<4 
  ) A Where A.ChargeItemTypeID<'1000' 
 )

";
                rc = DataSource.Execute(strSql, null);
            }
            catch (Exception ee)
            {
                rc.Summary = (new PublicFrame()).GetReplacedMessage(ee.Message);
                rc.Code = -999;
            }
            return rc;
        }

        /// <summary> 
        /// 删除计费错误日志
        /// </summary> 
        /// <param name="UserID">用户ID</param> 
        /// <returns>返回参数结果</returns> 
        public ReturnCode CalcErrorDelete(string UserID, string TypeID)
        {
            // Deletes only this user's entries for one exact ChargeItemTypeID.
            ReturnCode rc = new ReturnCode();
            try
            {
                // UserID is normalised to a number and TypeID quoted with its single quotes
                // doubled.
                string strSql = @" delete from Wygl_Charge_CalcError where UserID = " + SafeIdList(UserID) + " And ChargeItemTypeID='" + SafeSqlString(TypeID) + "' ";
                rc = DataSource.Execute(strSql, null);
            }
            catch (Exception ee)
            {
                rc.Summary = (new PublicFrame()).GetReplacedMessage(ee.Message);
                rc.Code = -999;
            }
            return rc;
        }

        /// <summary>
        /// 查询拆分错误日志
        /// </summary>
        /// <param name="Condition">其他搜索条件</param>
        /// <returns>返回拆分错误日志</returns>
        public DataTable querySplitErrorLog(string Condition)
        {
            // Split-error counterpart of queryErrorLog: no type filter, and failures are swallowed
            // the same way.
            DataTable dt = new DataTable();

            try
            {
                string strSql = @"select *  from  Wygl_Charge_SplitError A 
 where A.UserID = " + System.Web.HttpContext.Current.Session["UserID"].ToString() + @" 
";

                // Condition is appended raw after the user filter and must start with AND.
                if (Condition != null && !Condition.Trim().Equals(""))
                {
                    strSql += Condition;
                }
                strSql += " Order By A.ID ";
                DataSource.Query(strSql, null, dt);
            }
            catch { }

            return dt;
        }

        /// <summary> 
        /// 增加拆分错误日志
        /// </summary> 
        /// <param name="Content">内容</param> 
        /// <returns>返回参数结果</returns> 
        public ReturnCode SplitErrorAdd(string UserID, string Content, string OpType, string IsPreView)
        {
            // Adds one split error entry for a user, operation type and preview flag.
            ReturnCode rc = new ReturnCode();
            try
            {
                // OpType and IsPreView are inserted as numbers after SafeIdList, and Content as
                // quoted text with its quotes doubled.
                string strSql = @" Insert into Wygl_Charge_SplitError ( UserID,Content,OpType,IsPreView) values ( " + SafeIdList(UserID) + ",'" + SafeSqlString(Content) + @"'," + SafeIdList(OpType) + "," + SafeIdList(IsPreView) + ")";
                rc = DataSource.Execute(strSql, null);
            }
            catch (Exception ee)
            {
                rc.Summary = (new PublicFrame()).GetReplacedMessage(ee.Message);
                rc.Code = -999;
            }
            return rc;
        }

        /// <summary> 
        /// 删除拆分错误日志
        /// </summary> 
        /// <param name="UserID">用户ID</param> 
        /// <returns>返回参数结果</returns> 
        public ReturnCode SplitErrorDelete(string UserID, string OpType, string IsPreView)
        {
            // Deletes a user's split errors for one OpType and IsPreView pair.
            ReturnCode rc = new ReturnCode();
            try
            {
                // All three values pass through SafeIdList and are compared as unquoted numbers.
                string strSql = @" delete from  Wygl_Charge_SplitError where UserID = " + SafeIdList(UserID) + " and OpType = " + SafeIdList(OpType) + " and IsPreView= " + SafeIdList(IsPreView);
                rc = DataSource.Execute(strSql, null);
            }
            catch (Exception ee)
            {
                rc.Summary = (new PublicFrame()).GetReplacedMessage(ee.Message);
                rc.Code = -999;
            }
            return rc;
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string SafeSqlString(string value)
        {
            // Doubles every single quote so the value can sit inside a quoted T-SQL literal, e.g.
            // a'b becomes a''b; null comes back as null, which C# string concatenation then treats
            // as empty.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 将逗号分隔的ID串规范为数字
        /// </summary>
        private static string SafeIdList(string value)
        {
            // Null or empty input is returned unchanged, so a caller that splices the result gets
            // an empty string or null.
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }
            string[] items = value.Split(',');
            for (int i = 0; i < items.Length; i++)
            {
                // Each item is trimmed and rebuilt from the number PublicFuction.CNullToInt64
                // returns, so " 12, 7" becomes "12,7" when those items read as numbers; the count
                // and order of the items are kept.
                items[i] = PublicFuction.CNullToInt64(items[i].Trim()).ToString();
            }
            // Items are rejoined with commas and no spaces, the form used in IN lists and passed
            // to dbo.f_splitstr.
            return string.Join(",", items);
        }

    }
}
