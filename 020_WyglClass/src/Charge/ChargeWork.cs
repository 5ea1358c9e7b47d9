/*
 * Runs scheduled charge jobs across several property databases listed in the main database.
 * InputBillWork and CalcChargeAutolist both read the same parameter rows, decrypt each connection
 * string and pass it to a per-database worker. InputBillWorkDetail gets remitting rows from a
 * stored procedure and saves a bill for each through BillTax. CalcChargeAuto picks schedule rows
 * due today and runs Charge_Calc_Administrator for the current calendar month on every matching
 * house, customer and charge. Each call opens its own SqlConnection, and the class shares only the
 * main connection string and a logger.
 */
using System;
using COSystemLib;
using COSystemLib.ExceptionCode;
using COSystemLib.Base;
using System.Data;
using System.Data.SqlClient;
using COSystemLib.Log;
using System.Configuration;
using System.Web.Services.Protocols;
using COSystemLib.CacheData;

namespace WyglClass.Charge
{
    public class ChargeWork
    {
        /// <summary>
        /// Decrypted once, when the type is first used; if the ConnectionString setting is missing,
        /// ToString on null throws and the class cannot be initialised.
        /// </summary>
        public static string mainConnStr = PublicFuction.Decrypt(ConfigurationSettings.AppSettings["ConnectionString"].ToString());
        /// <summary>
        /// Shared by all instances; only InputBillWorkDetail writes to it, for per-row failures.
        /// </summary>
        private static ILogger DBLog = new DBLogger();

        public ChargeWork() { }

        /// <summary>
        /// 制作固费开票单
        /// </summary>
        public void InputBillWork()
        {
            // Each row is one account-set database: ParamValue holds its encrypted connection
            // string and ParamValueID its id. The row with ParamValueID 1 is skipped, and OrderId
            // sets the processing order.
            string sql = "SELECT * FROM dbo.System_ParamValue WITH(NOLOCK) WHERE ParamTypeID='90100585' AND ParamValueID <> 1 ORDER BY OrderId";
            DataTable pDataTable9 = new DataTable();
            SqlConnection conn1 = new SqlConnection(mainConnStr);
            DataSource.Query(conn1, sql, null, pDataTable9);
            if (pDataTable9.Rows.Count > 0)
            {
                for (int p = 0; p < pDataTable9.Rows.Count; p++)
                {
                    string a = PublicFuction.Decrypt(PublicFuction.CNullToStr(pDataTable9.Rows[p]["ParamValue"]));
                    // ParamValueID goes down as DBID and is passed on to DZFPBillInputSave.
                    int b = PublicFuction.CNullToInt(pDataTable9.Rows[p]["ParamValueID"]);
                    InputBillWorkDetail(b, a);
                }
            }
        }

        /// <summary>
        /// 制作开票明细
        /// </summary>
        /// <param name="DBID">智慧社区Admins库</param>
        /// <param name="ConnStr">物业账套数据库链接</param>
        public void InputBillWorkDetail(int DBID, string ConnStr)
        {

            SqlConnection conn = new SqlConnection(ConnStr);
            ParameterList plist = new ParameterList();

            DataTable dt = new DataTable();
            // Runs with an empty parameter list; each row returned is one customer to bill, with
            // its tax, bank, address and operator values.
            DataSource.RunProc(conn, "Charge_Calc_GetRemittingBank", plist, dt);

            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    string nsrsbh = PublicFuction.CNullToStr(dt.Rows[i]["CustomerTaxCode"]);
                    string yhzh = PublicFuction.CNullToStr(dt.Rows[i]["CustomerBankAccount"]);
                    string dzdh = PublicFuction.CNullToStr(dt.Rows[i]["CustomerAddressPhone"]);
                    string hzxm = PublicFuction.CNullToStr(dt.Rows[i]["CustomerName"]);
                    string kprxm = PublicFuction.CNullToStr(dt.Rows[i]["kPRUserName"]);
                    string fhrxm = PublicFuction.CNullToStr(dt.Rows[i]["fHRUserName"]);
                    string skrxm = PublicFuction.CNullToStr(dt.Rows[i]["sKRUserName"]);
                    // PayIDs is passed through unchanged as the list of payments the bill covers.
                    string fkdxh = PublicFuction.CNullToStr(dt.Rows[i]["PayIDs"]);
                    // A failing record is logged, and the loop goes on to the next remitting row.
                    try
                    {
                        BillTax yhzGrant = new BillTax(nsrsbh, dzdh, yhzh, "", kprxm, fhrxm, skrxm, 1.ToString());
                        // Each save gets a fresh id from GuidTo16String. The out message is
                        // discarded, so only thrown exceptions are recorded.
                        yhzGrant.DZFPBillInputSave(GuidTo16String(), hzxm, nsrsbh, dzdh, yhzh, "", fkdxh, "", kprxm, fhrxm, skrxm, "1", "", 1, DBID, out string message);
                    }
                    catch (Exception ex)
                    {
                        // DBID and PayIDs go into the log text so the failed row can be found
                        // again.
                        DBLog.LogException("InputBillWorkDetail DBID " + DBID + " PayIDs " + fkdxh, ex);

                    }
                }
            }
        }

        /// <summary>
        /// Builds an id by multiplying (byte + 1) over the 16 GUID bytes in a long, which wraps on
        /// overflow in the default unchecked context. It then subtracts the current Ticks and
        /// formats the result as lowercase hex.
        /// </summary>
        private string GuidTo16String()
        {
            long i = 1;
            Guid gu;
            gu = Guid.NewGuid();
            foreach (byte b in gu.ToByteArray())
                i *= ((int)b + 1);
            // A negative result prints as its two's-complement form, so the text can be up to 16
            // hex digits. For example, a product of 100 with Ticks of 40 gives 60, printed as
            // "3c".
            return string.Format("{0:x}", i - DateTime.Now.Ticks);
        }

        public void CalcChargeAutolist()
        {

            string sql = "SELECT * FROM dbo.System_ParamValue WITH(NOLOCK) WHERE ParamTypeID='90100585' AND ParamValueID <> 1 ORDER BY OrderId";
            DataTable pDataTable9 = new DataTable();
            SqlConnection conn1 = new SqlConnection(mainConnStr);
            DataSource.Query(conn1, sql, null, pDataTable9);
            if (pDataTable9.Rows.Count > 0)
            {
                for (int p = 0; p < pDataTable9.Rows.Count; p++)
                {
                    string connstr = PublicFuction.Decrypt(PublicFuction.CNullToStr(pDataTable9.Rows[p]["ParamValue"]));
                    // Databases run one after another; CalcChargeAuto has no catch of its own.
                    CalcChargeAuto(connstr);
                }
            }
        }

        public void CalcChargeAuto(string ConnStr)
        {
            DateTime dtNow = DateTime.Now;

            // The period is the whole current month: run on any day of a 30-day month, it covers
            // day 1 to day 30; in a leap-year February, day 1 to day 29.
            DateTime dtStart = new DateTime(dtNow.Year, dtNow.Month, 1);
            DateTime dtEnd = dtStart.AddMonths(1).AddDays(-1);

            string StrStart = dtStart.ToString("yyyy-MM-dd");
            string StrEnd = dtEnd.ToString("yyyy-MM-dd");

            SqlConnection conn = new SqlConnection(ConnStr);
            DataTable dtHouse = new DataTable();
            // Each schedule row gives ScheduleTime as a day of the month, plus a HouseID and a
            // ChargeItemID.
            string sql = @"SELECT  * FROM dbo.Wygl_ChargeItem_Tax_House WHERE  IsBySchedul=1  ";

            DataSource.Query(conn, sql, null, dtHouse);
            for (int i = 0; i < dtHouse.Rows.Count; i++)
            {
                // A row runs only when ScheduleTime equals today's day, so a value of 31 never
                // runs in shorter months.
                if (dtNow.Day == PublicFuction.CNullToInt(dtHouse.Rows[i]["ScheduleTime"]))
                {
                    long HouseID = PublicFuction.CNullToInt64(dtHouse.Rows[i]["HouseID"]);
                    long ChargeItemID = PublicFuction.CNullToInt64(dtHouse.Rows[i]["ChargeItemID"]);

                    // Finds rooms in the precinct whose house is not deleted and has a charge
                    // standard for this item, with the item active (IsWork null or 1) and of type
                    // 1. DISTINCT drops duplicate joins.
                    sql = @"
                         SELECT distinct h.orderid, b.HouseID,c.CustomerID,a.ChargeID FROM CRM_HouseInfo h WITH(NOLOCK)
                           inner join CRM_RoomInfo b  with(nolock) on b.HouseID = h.ID
                           INNER JOIN dbo.Wygl_Charge_HouseChargeStandard a WITH(NOLOCK) ON a.HouseID=h.ID
                           INNER JOIN dbo.Wygl_Charge_HouseChargeStandardCustomer c WITH(NOLOCK) ON c.HouseChargeID=a.ID
                           INNER JOIN dbo.Wygl_Charge_ChargeStandard cs WITH(NOLOCK) ON a.ChargeID=cs.ID
                           INNER JOIN dbo.Wygl_Charge_ChargeItem ci WITH(NOLOCK) ON ci.id=cs.ChargeItemID
                           WHERE isnull(ci.IsWork,'1')='1' AND ci.[ChargeItemTypeID] =1 and isnull(h.IsDelete,0)=0
                           and ci.ID=@ChargeItemID
                           and b.PrecinctID=@PrecinctID ";
                    sql += "order by h.orderid ";

                    ParameterList qlist = new ParameterList();
                    qlist.addParameter("@ChargeItemID", SqlDbType.BigInt, 0, ChargeItemID);
                    // The schedule row's HouseID is bound to @PrecinctID and matched against
                    // b.PrecinctID, so here it acts as a precinct id.
                    qlist.addParameter("@PrecinctID", SqlDbType.BigInt, 0, HouseID);

                    DataTable dtCharge = new DataTable();

                    DataSource.Query(conn, sql, qlist, dtCharge);

                    for (int j = 0; j < dtCharge.Rows.Count; j++)
                    {
                        long iaHouseID = PublicFuction.CNullToInt64(dtCharge.Rows[j]["HouseID"]);
                        long iaCustomerID = PublicFuction.CNullToInt64(dtCharge.Rows[j]["CustomerID"]);
                        long iaChargeID = PublicFuction.CNullToInt64(dtCharge.Rows[j]["ChargeID"]);

                        // The ReturnCode is ignored, so a failed calculation neither stops the
                        // loop nor gets logged.
                        Charge_Calc_Administrator(conn, iaHouseID, iaChargeID, iaCustomerID, StrStart, StrEnd);
                    }
                }
            }
        }

        /// <summary>
        /// 收费计算-行政费（9911- 老文一致）
        /// </summary>
        public ReturnCode Charge_Calc_Administrator(SqlConnection conn, long HouseID, long ChargeID, long CustomerID, string BeginDate, string EndDate)
        {
            ReturnCode iReturnCode = new ReturnCode();
            try
            {
                DataTable dt = new DataTable();
                ParameterList plist = new ParameterList();
                plist.addParameter("@HouseID", SqlDbType.BigInt, 20, HouseID);
                plist.addParameter("@CustomerID", SqlDbType.BigInt, 36, CustomerID);
                plist.addParameter("@ChargeID", SqlDbType.BigInt, 0, ChargeID);
                plist.addParameter("@CalcStartDate", SqlDbType.VarChar, 10, BeginDate);
                plist.addParameter("@CalcEndDate", SqlDbType.VarChar, 10, EndDate);
                // The calculation always runs as UserID 1.
                plist.addParameter("@UserID", SqlDbType.BigInt, 0, 1);
                // The result comes from the procedure's ReturnCode; the rows it fills into dt are
                // not used.
                iReturnCode = DataSource.RunProc(conn, "Charge_Calc_Administrator_NC", plist, dt);
                plist.clareParameters();
            }
            catch (Exception e)
            {
                // Exceptions are turned into a -999 ReturnCode with a processed message, so
                // callers get a result object instead of a throw.
                iReturnCode.Summary = new PublicFrame().GetReplacedMessage(e.Message);
                iReturnCode.Code = -999;
            }
            return iReturnCode;
        }

    }
}
