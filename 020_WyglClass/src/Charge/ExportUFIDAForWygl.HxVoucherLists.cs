/*
 * Reads the data used to export property charges to an NC interface: house-to-interface lookups,
 * an account-set code resolved by walking up a department hierarchy, HTTP responses from the NC
 * side parsed into detail records, and paged voucher list and detail queries. GetResonseData calls
 * GetPostData and turns its raw text into a list, and an empty or failed response becomes an empty
 * list. The paged query methods all follow one pattern: copy filters from a Hashtable into SQL
 * parameters through the CNullTo* converters, add the current SystemUsers.UserID, run a stored
 * procedure, read the row count from the second result table and return the first.
 */
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Ado;
using COSystemLib.Log;
using HttpKingdeeClass;
using KD_ErpForm_WS_Proxy;
using NCTest;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Drawing.Imaging;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using UFIDA.U8.Portal.Proxy.U8LoginSrv;
using WyglClass.HX;
using Obtelix.ElecInvoice;
using DESDZFP;
using WyglClass;
using Nc.JsMobComplete;
using ThoughtWorks.QRCode.Codec;

namespace WyglClass.Charge
{
    /// <summary>
    /// ExportUFIDAForWygl 的摘要说明
    /// </summary>
    public partial class ExportUFIDAForWygl
    {
        /// <summary>
        /// 根据房间id获取NC接口数据
        /// </summary>
        /// <param name="houseID"></param>
        /// <returns></returns>
        public static DataTable GetNcInterface(long houseID)
        {
            // The house ID is bound as a BigInt parameter, not concatenated into the SQL text.
            COSystemLib.Base.ParameterList pl = new COSystemLib.Base.ParameterList();
            pl.addParameter("@HouseID", SqlDbType.BigInt, 0, houseID);

            StringBuilder sb = new StringBuilder();
            // Although the join is LEFT, the WHERE clause filters on the house table. A row comes
            // back only when the house exists and its NCID matches an interface row, and then only
            // the interface columns (a.*) are returned.
            sb.AppendLine("SELECT a.* FROM Wygl_Charge_NCInterface a WITH(NOLOCK)");
            sb.AppendLine("LEFT JOIN dbo.CRM_HouseInfo b WITH(NOLOCK) ON a.ID=b.NCID");
            sb.AppendLine("WHERE b.ID=@HouseID");

            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(sb.ToString(), pl, dt);
            return dt;
        }
        //根据房间id获取房间信息及NC接口数据
        public static DataTable GetNcInterface2(long houseID)
        {
            COSystemLib.Base.ParameterList pl = new COSystemLib.Base.ParameterList();
            pl.addParameter("@HouseID", SqlDbType.BigInt, 0, houseID);

            StringBuilder sb = new StringBuilder();
            // The join runs the other way from GetNcInterface. The house row is returned even when
            // it has no matching interface row, and in that case NCID, AreaCode and BussinessCode
            // come back as DBNull.
            sb.AppendLine("SELECT b.*,a.ID as NCID,a.AreaCode,a.BussinessCode FROM  dbo.CRM_HouseInfo b WITH(NOLOCK)");
            sb.AppendLine("LEFT JOIN Wygl_Charge_NCInterface a WITH(NOLOCK) ON a.ID=b.NCID");
            sb.AppendLine("WHERE b.ID=@HouseID");

            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(sb.ToString(), pl, dt);
            return dt;
        }
        //对应的账套编码
        public static string GetNcCode(long houseID)
        {
            // Stays empty only if the query yields no table; otherwise the first cell of the batch
            // result replaces it.
            string NcCode = string.Empty;

            COSystemLib.Base.ParameterList pl = new COSystemLib.Base.ParameterList();
            pl.addParameter("@HouseID", SqlDbType.BigInt, 0, houseID);

            StringBuilder sb = new StringBuilder();
            // One T-SQL batch resolves the company code through a chain of fallbacks: the
            // precinct's own department, then each ancestor department, then a precinct-specific
            // row, then a global default row.
            sb.AppendLine("DECLARE @DepID VARCHAR(100),@FatherDepartmentID VARCHAR(100),@NCCode VARCHAR(200),@PrecinctID BIGINT");
            sb.AppendLine("SELECT @NCCode='',@FatherDepartmentID=''");
            // Builds a '|'-separated path from AncestorID without its first character plus the
            // house's own ID, and takes the element Get_StrArrayStrOfIndex returns for index 2.
            // For example, AncestorID "|10|20|" and ID 30 give the path "10|20|30".
            sb.AppendLine("SELECT @PrecinctID=dbo.Get_StrArrayStrOfIndex(substring(AncestorID,2,len(AncestorID)-1)+convert(varchar(10),ID),'|',2) from CRM_HouseInfo WITH(NOLOCK) where ID = @HouseID");
            // Looks up the department of the precinct house found above, not the original house,
            // together with that department's parent, which seeds the loop below.
            sb.AppendLine("SELECT @DepID=b.DepartmentID,@FatherDepartmentID=FatherDepartmentID FROM dbo.CRM_HouseInfo a");
            sb.AppendLine("LEFT JOIN dbo.System_Department b WITH(NOLOCK) ON a.DepartmentID=b.ID WHERE a.ID=@PrecinctID");
            // First attempt: a 'company' attribute set on the precinct's own department with
            // PrecinctID 0. A SELECT-assignment that matches no row leaves @NCCode as ''.
            sb.AppendLine("SELECT @NCCode=AttributeValue from Wygl_Charge_UfinterfaceForPrecinct WITH(NOLOCK) WHERE AttributeKey='company' and DepartmentID = @DepID AND PrecinctID=0");
            //循环递归获取
            sb.AppendLine("WHILE(@NCCode='' AND @FatherDepartmentID<>'')");
            sb.AppendLine("BEGIN");
            sb.AppendLine("     SELECT @NCCode=AttributeValue from Wygl_Charge_UfinterfaceForPrecinct WITH(NOLOCK)");
            sb.AppendLine("     WHERE AttributeKey='company' and DepartmentID = @FatherDepartmentID AND PrecinctID=0");
            // ISNULL turns a missing department row into '', and that ends the loop on the next
            // check.
            sb.AppendLine("     SELECT @FatherDepartmentID=ISNULL((SELECT TOP 1 FatherDepartmentID FROM dbo.System_Department WITH(NOLOCK) WHERE DepartmentID=@FatherDepartmentID),'')");
            sb.AppendLine("END");
            sb.AppendLine("IF(@NCCode='')");
            sb.AppendLine("BEGIN");
            // Second fallback: a company attribute configured for this specific precinct, used
            // only when no department in the chain had one.
            sb.AppendLine("     SELECT @NCCode=AttributeValue from Wygl_Charge_UfinterfaceForPrecinct WITH(NOLOCK) WHERE AttributeKey='company' and PrecinctID = @PrecinctID");
            sb.AppendLine("END");
            sb.AppendLine("IF(@NCCode='')");
            sb.AppendLine("BEGIN");
            // Last fallback: a row with PrecinctID 0 and no department, which acts as the global
            // default.
            sb.AppendLine("     SELECT @NCCode=AttributeValue from Wygl_Charge_UfinterfaceForPrecinct WITH(NOLOCK)WHERE AttributeKey='company' and PrecinctID = 0 AND ISNULL(DepartmentID,'')=''");
            sb.AppendLine("END");
            // The batch ends with one single-column row, and the C# code below reads that row.
            sb.AppendLine("SELECT @NCCode");

            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(sb.ToString(), pl, dt);

            // dt is created above, so this check does not guard against an empty table. Rows[0]
            // relies on the batch always ending with the SELECT of @NCCode.
            if (dt != null)
            {
                NcCode = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0][0]);
            }
            return NcCode;
        }

        /// <summary>
        /// 获取NC接口解析出来的resultData
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public static List<DetailData> GetResonseData(string url)
        {
            string dt = DateTime.Now.ToString("yyyyMMdd");
            string resData = string.Empty;
            List<DetailData> dataList = new List<DetailData>();
            // GetPostData returns an empty string both for an empty response and when an exception
            // is caught, so both cases skip parsing here.
            resData = GetPostData( url);
            if (!string.IsNullOrEmpty(resData))
            {
                
                // Either success flag set to "Y" (issuccess or issuccessful) is accepted, so a
                // response may use either field name.
                ResponseData responseData = JsonConvert.DeserializeObject<ResponseData>(resData);
                if (PublicFuction.CNullToStr(responseData.issuccess).Equals("Y") || PublicFuction.CNullToStr(responseData.issuccessful).Equals("Y"))
                {
                    dataList = responseData.data;
                }
                else
                {
                    // A response without a success flag is logged with its URL, and the method
                    // still returns the empty list created above.
                    dbLog.LogMessage("获取不到NC接口数据(GetPostData),dada为空,Url:" + url);
                }
            }
            // When the response is empty or not flagged as successful, callers get an empty list
            // rather than null.
            return dataList;
        }

        /// <summary>
        /// 获取NC反馈结果
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public static string GetPostData(string url)
        {
            // The POST is made outside the try block, so an exception thrown by DoPost reaches the
            // caller instead of the catch below.
            string resData = COSystemLib.Base.DoHttpPost.DoPost("", url, "text/xml");

            try
            {
                // An empty response is logged with the URL and reported as "", the same value the
                // catch path returns.
                if (string.IsNullOrEmpty(resData))
                {
                    dbLog.LogMessage("获取不到NC接口数据(GetPostData),URL=" + url);
                    return "";
                }
                else
                {
                    // On success only the URL is logged, not the response body.
                    dbLog.LogMessage("NC接口数据访问地址URL:" + url);
                }
            }
            catch (Exception ex)
            {
                // resData is cleared before logging, so the logged text carries the URL and the
                // exception but not the response.
                resData = "";
                dbLog.LogException("NC接口数据(GetPostData)：" + resData + ",url=" + url, ex);
            }
            return resData;
        }

        #region 模板相关

        /// <summary>
        /// 账单列表（物业订单）
        /// </summary>
        /// <param name="PageSize"></param>
        /// <param name="CurrentPage"></param>
        /// <param name="ht"></param>
        /// <param name="total"></param>
        /// <returns></returns>
        public DataTable GetVoucherList_ForHX(int PageSize, int CurrentPage, Hashtable ht, out int total)
        {
            // total stays 0 if no result set is read. The out parameter must be assigned before
            // any return.
            total = 0;
            DataTable dt = new DataTable();
            COSystemLib.Base.ParameterList pl = new COSystemLib.Base.ParameterList();
            // Hashtable's indexer returns null for a missing key. That null goes through the
            // CNullTo* converters instead of failing at the lookup.
            pl.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ht["PrecinctID"]));
            // Date filters are bound as VarChar of length 10, so they reach the procedure as text,
            // not as dates.
            pl.addParameter("@PaidBeginDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["PaidBeginDate"]));
            pl.addParameter("@PaidEndDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["PaidEndDate"]));
            pl.addParameter("@SendStatus", SqlDbType.Int, 0, PublicFuction.CNullToInt(ht["SendStatus"]));
            pl.addParameter("@ItemClassID", SqlDbType.Int, 0, PublicFuction.CNullToInt(ht["ItemClassID"]));
            // SquareTypeID and ChargeItemID are bound as VarChar with size 0 and passed as text to
            // the procedure unchanged.
            pl.addParameter("@SquareTypeID", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ht["SquareTypeID"]));
            pl.addParameter("@ChargeItemID", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ht["ChargeItemID"]));
            pl.addParameter("@CalcStartDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["CalcStartDate"]));
            pl.addParameter("@CalcEndDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["CalcEndDate"]));
            pl.addParameter("@BeginClosingDay", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["BeginClosingDay"]));
            pl.addParameter("@EndClosingDay", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["EndClosingDay"]));
            pl.addParameter("@VoucherNo", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(ht["VoucherNo"]));
            pl.addParameter("@VoucherType", SqlDbType.Int, 4, PublicFuction.CNullToInt(ht["VoucherType"]));
            pl.addParameter("@PageSize", SqlDbType.Int, 0, PageSize);
            pl.addParameter("@CurrentPage", SqlDbType.Int, 0, CurrentPage);
            // Every paged query in this class passes the logged-in SystemUsers.UserID as @UserID
            // alongside the paging values.
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataSet ds = new DataSet();
            // The procedure must return at least two result sets: the page of rows in Tables[0]
            // and the total count in the first cell of Tables[1].
            ReturnCode rc = COSystemLib.DataSource.RunProc("Charge_UFIDA_VoucherList_HX", pl, ds);
            if (ds != null)
            {
                // ds is constructed above, so this branch always runs. A procedure that returns
                // fewer than two tables makes Tables[1] throw here.
                total = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            }
            return ds.Tables[0];
        }

        /// <summary>
        /// 查询账单列表（NC领用、回收单）
        /// </summary>
        /// <param name="PageSize"></param>
        /// <param name="CurrentPage"></param>
        /// <param name="ht"></param>
        /// <param name="total"></param>
        /// <returns></returns>
        public DataTable GetVoucherList_ForJK(int PageSize, int CurrentPage, Hashtable ht, out int total)
        {
            total = 0;
            DataTable dt = new DataTable();
            COSystemLib.Base.ParameterList pl = new COSystemLib.Base.ParameterList();
            // The department filter is read from the "hidDepartmentID" key, not "DepartmentID", so
            // callers must fill that key.
            pl.addParameter("@DepartmentID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ht["hidDepartmentID"]));//代表申购部门
            // This list filters by a check-date range instead of the paid, calculation or
            // closing-day ranges used by the _ForHX lists.
            pl.addParameter("@CheckBeginDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["CheckBeginDate"]));
            pl.addParameter("@CheckEndDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["CheckEndDate"]));
            pl.addParameter("@SendStatus", SqlDbType.Int, 0, PublicFuction.CNullToInt(ht["SendStatus"]));
            pl.addParameter("@VoucherNo", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(ht["VoucherNo"]));
            pl.addParameter("@PageSize", SqlDbType.Int, 0, PageSize);
            pl.addParameter("@CurrentPage", SqlDbType.Int, 0, CurrentPage);
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataSet ds = new DataSet();
            ReturnCode rc = COSystemLib.DataSource.RunProc("Charge_UFIDA_VoucherList_JK", pl, ds);
            if (ds != null)
            {
                total = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            }
            return ds.Tables[0];
        }

        /// <summary>
        /// 查询账单列表（NC交接单）
        /// </summary>
        /// <param name="PageSize"></param>
        /// <param name="CurrentPage"></param>
        /// <param name="ht"></param>
        /// <param name="total"></param>
        /// <returns></returns>
        public DataTable GetVoucherList_ForBX(int PageSize, int CurrentPage, Hashtable ht, out int total)
        {
            total = 0;
            DataTable dt = new DataTable();
            COSystemLib.Base.ParameterList pl = new COSystemLib.Base.ParameterList();
            // Reads the same "hidDepartmentID" key as GetVoucherList_ForJK.
            pl.addParameter("@DepartmentID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ht["hidDepartmentID"]));//代表申购部门
            pl.addParameter("@CheckBeginDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["CheckBeginDate"]));
            pl.addParameter("@CheckEndDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["CheckEndDate"]));
            // A voucher-date range is the extra filter this query has over GetVoucherList_ForJK.
            pl.addParameter("@VoucherBeginDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["VoucherBeginDate"]));
            pl.addParameter("@VoucherEndDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["VoucherEndDate"]));
            pl.addParameter("@SendStatus", SqlDbType.Int, 0, PublicFuction.CNullToInt(ht["SendStatus"]));
            pl.addParameter("@VoucherNo", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(ht["VoucherNo"]));
            pl.addParameter("@PageSize", SqlDbType.Int, 0, PageSize);
            pl.addParameter("@CurrentPage", SqlDbType.Int, 0, CurrentPage);
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            // @Type = 1 is the only other difference from GetVoucherList_ForJK. Both call
            // Charge_UFIDA_VoucherList_JK, and this flag selects the handover-list variant.
            pl.addParameter("@Type", SqlDbType.Int, 0, 1);
            DataSet ds = new DataSet();
            ReturnCode rc = COSystemLib.DataSource.RunProc("Charge_UFIDA_VoucherList_JK", pl, ds);
            if (ds != null)
            {
                total = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            }
            return ds.Tables[0];
        }

        /// <summary>
        /// 账单列表（物业订单）
        /// </summary>
        /// <param name="PageSize"></param>
        /// <param name="CurrentPage"></param>
        /// <param name="ht"></param>
        /// <param name="total"></param>
        /// <returns></returns>
        public DataTable GetVoucherRecognizedList_ForHX(int PageSize, int CurrentPage, Hashtable ht, out int total)
        {
            total = 0;
            DataTable dt = new DataTable();
            COSystemLib.Base.ParameterList pl = new COSystemLib.Base.ParameterList();
            // The filter set matches GetVoucherList_ForHX except that closing-day and voucher-type
            // filters are not passed.
            pl.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ht["PrecinctID"]));
            pl.addParameter("@PaidBeginDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["PaidBeginDate"]));
            pl.addParameter("@PaidEndDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["PaidEndDate"]));
            pl.addParameter("@SendStatus", SqlDbType.Int, 0, PublicFuction.CNullToInt(ht["SendStatus"]));
            pl.addParameter("@ItemClassID", SqlDbType.Int, 0, PublicFuction.CNullToInt(ht["ItemClassID"]));
            pl.addParameter("@SquareTypeID", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ht["SquareTypeID"]));
            pl.addParameter("@ChargeItemID", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ht["ChargeItemID"]));
            pl.addParameter("@CalcStartDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["CalcStartDate"]));
            pl.addParameter("@CalcEndDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["CalcEndDate"]));
            pl.addParameter("@VoucherNo", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(ht["VoucherNo"]));
            pl.addParameter("@PageSize", SqlDbType.Int, 0, PageSize);
            pl.addParameter("@CurrentPage", SqlDbType.Int, 0, CurrentPage);
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataSet ds = new DataSet();
            // Uses the recognized-list procedure, and reads the total from Tables[1] in the same
            // way.
            ReturnCode rc = COSystemLib.DataSource.RunProc("Charge_UFIDA_VoucherRecognizedList_HX", pl, ds);
            if (ds != null)
            {
                total = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            }
            return ds.Tables[0];
        }
        #endregion

        #region 宿舍账单相关
        /// <summary>
        /// Dormitory version of the recognized list: same paging pattern and filters as
        /// GetVoucherRecognizedList_ForHX but without ItemClassID, run through
        /// Charge_UFIDA_VoucherRecognizedListGZ_HX.
        /// </summary>
        public DataTable GetVoucherRecognizedListGZ_ForHX(int PageSize, int CurrentPage, Hashtable ht, out int total)//获取员工宿舍账单列表
        {
            total = 0;
            DataTable dt = new DataTable();
            COSystemLib.Base.ParameterList pl = new COSystemLib.Base.ParameterList();
            pl.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ht["PrecinctID"]));
            pl.addParameter("@PaidBeginDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["PaidBeginDate"]));
            pl.addParameter("@PaidEndDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["PaidEndDate"]));
            pl.addParameter("@SendStatus", SqlDbType.Int, 0, PublicFuction.CNullToInt(ht["SendStatus"]));
            pl.addParameter("@SquareTypeID", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ht["SquareTypeID"]));
            pl.addParameter("@ChargeItemID", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ht["ChargeItemID"]));
            pl.addParameter("@CalcStartDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["CalcStartDate"]));
            pl.addParameter("@CalcEndDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["CalcEndDate"]));
            pl.addParameter("@VoucherNo", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(ht["VoucherNo"]));
            pl.addParameter("@PageSize", SqlDbType.Int, 0, PageSize);
            pl.addParameter("@CurrentPage", SqlDbType.Int, 0, CurrentPage);
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataSet ds = new DataSet();
            ReturnCode rc = COSystemLib.DataSource.RunProc("Charge_UFIDA_VoucherRecognizedListGZ_HX", pl, ds);
            if (ds != null)
            {
                total = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            }
            return ds.Tables[0];
        }

        /// <summary>
        /// SourceFunc chooses both one of the parameters and the stored procedure, so the two
        /// choices below must stay in step.
        /// </summary>
        public DataTable GetVoucherListGZXZ_ForHX(int PageSize, int CurrentPage, Hashtable ht,string SourceFunc, out int total)//获取员工宿舍账单（关账/新增）列表
        {
            total = 0;
            DataTable dt = new DataTable();
            COSystemLib.Base.ParameterList pl = new COSystemLib.Base.ParameterList();
            pl.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ht["PrecinctID"]));
            pl.addParameter("@PaidBeginDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["PaidBeginDate"]));
            pl.addParameter("@PaidEndDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["PaidEndDate"]));
            pl.addParameter("@SendStatus", SqlDbType.Int, 0, PublicFuction.CNullToInt(ht["SendStatus"]));
            pl.addParameter("@SquareTypeID", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ht["SquareTypeID"]));
            // Only "2085" sends @DepositType. Every other value sends @ChargeItemID instead.
            if (SourceFunc == "2085")
            {
                pl.addParameter("@DepositType", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ht["DepositType"]));
            }
            else
            {
                pl.addParameter("@ChargeItemID", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ht["ChargeItemID"]));
            }
            pl.addParameter("@CalcStartDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["CalcStartDate"]));
            pl.addParameter("@CalcEndDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["CalcEndDate"]));
            pl.addParameter("@BeginClosingDay", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["BeginClosingDay"]));
            pl.addParameter("@EndClosingDay", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["EndClosingDay"]));
            pl.addParameter("@VoucherNo", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(ht["VoucherNo"]));
            pl.addParameter("@VoucherType", SqlDbType.Int, 4, PublicFuction.CNullToInt(ht["VoucherType"]));
            pl.addParameter("@PageSize", SqlDbType.Int, 0, PageSize);
            pl.addParameter("@CurrentPage", SqlDbType.Int, 0, CurrentPage);
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataSet ds = new DataSet();
            // rc is initialised because it is assigned in each branch below.
            ReturnCode rc = new ReturnCode();
            // "2083" runs the GZ procedure and "2084" the XZ procedure. Any other value runs the
            // deposit procedure. For example, "2084" sends @ChargeItemID and runs
            // Charge_Kingdee_VoucherListXZ_HX, and "2085" sends @DepositType and falls through to
            // Charge_Kingdee_VoucherListDeposit.
            if (SourceFunc == "2083")
            {
                rc = COSystemLib.DataSource.RunProc("Charge_Kingdee_VoucherListGZ_HX", pl, ds);
            }
            else if (SourceFunc == "2084")
            {
                rc = COSystemLib.DataSource.RunProc("Charge_Kingdee_VoucherListXZ_HX", pl, ds);
            }
            else
            {
                rc = COSystemLib.DataSource.RunProc("Charge_Kingdee_VoucherListDeposit", pl, ds);
            }
            if (ds != null)
            {
                // All three procedures must return the count in a second result set, as the other
                // list queries do.
                total = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            }
            return ds.Tables[0];
        }
        #endregion
        /// <summary>
        /// 打印账单查询并生成账单
        /// </summary>
        /// <param name="PageSize"></param>
        /// <param name="CurrentPage"></param>
        /// <param name="ht"></param>
        /// <param name="total"></param>
        /// <returns></returns>
        public DataTable GetVoucherDetail_ForHX(int PageSize, int CurrentPage, Hashtable ht, out int total)
        {
            total = 0;
            DataTable dt = new DataTable();
            COSystemLib.Base.ParameterList pl = new COSystemLib.Base.ParameterList();
            // @VoucherID is passed together with the list filters, so the procedure receives both
            // the voucher and the filter values.
            pl.addParameter("@VoucherID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ht["VoucherID"]));
            pl.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ht["PrecinctID"]));
            pl.addParameter("@PaidBeginDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["PaidBeginDate"]));
            pl.addParameter("@PaidEndDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["PaidEndDate"]));
            // ChargeType and PayBankNo are filters that only the detail queries send.
            pl.addParameter("@ChargeType", SqlDbType.Int, 0, PublicFuction.CNullToInt(ht["ChargeType"]));
            pl.addParameter("@ItemClassID", SqlDbType.Int, 0, PublicFuction.CNullToInt(ht["ItemClassID"]));
            // This method reads the "SquareType" key, while the list methods read "SquareTypeID".
            // Callers must fill the key each method expects.
            pl.addParameter("@SquareType", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ht["SquareType"]));
            pl.addParameter("@PayBankNo", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ht["PayBankNo"]));
            pl.addParameter("@ChargeItemID", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ht["ChargeItemID"]));
            pl.addParameter("@CalcStartDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["CalcStartDate"]));
            pl.addParameter("@CalcEndDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["CalcEndDate"]));
            pl.addParameter("@BeginClosingDay", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["BeginClosingDay"]));
            pl.addParameter("@EndClosingDay", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["EndClosingDay"]));
            pl.addParameter("@PageSize", SqlDbType.Int, 0, PageSize);
            pl.addParameter("@CurrentPage", SqlDbType.Int, 0, CurrentPage);
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataSet ds = new DataSet();
            // Runs Charge_UFIDA_ChargePaidDetail_HX. The page rows are in Tables[0] and the total
            // count is in Tables[1].
            ReturnCode rc = COSystemLib.DataSource.RunProc("Charge_UFIDA_ChargePaidDetail_HX", pl, ds);
            if (ds != null)
            {
                total = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            }
            return ds.Tables[0];
        }

        /// <summary>
        /// 支付账单款项列表
        /// </summary>
        /// <param name="PageSize"></param>
        /// <param name="CurrentPage"></param>
        /// <param name="ht"></param>
        /// <param name="total"></param>
        /// <returns></returns>
        public DataTable GetVoucherRecognizedDetail_ForHX(int PageSize, int CurrentPage, Hashtable ht, out int total)
        {
            total = 0;
            DataTable dt = new DataTable();
            COSystemLib.Base.ParameterList pl = new COSystemLib.Base.ParameterList();
            // Takes the same VoucherID, PrecinctID, ItemClassID, SquareType, PayBankNo and
            // ChargeItemID keys as GetVoucherDetail_ForHX, but no paid, calculation or closing-day
            // ranges.
            pl.addParameter("@VoucherID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ht["VoucherID"]));
            pl.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ht["PrecinctID"]));
            pl.addParameter("@ItemClassID", SqlDbType.Int, 0, PublicFuction.CNullToInt(ht["ItemClassID"]));
            pl.addParameter("@SquareType", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ht["SquareType"]));
            pl.addParameter("@PayBankNo", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ht["PayBankNo"]));
            pl.addParameter("@ChargeItemID", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ht["ChargeItemID"]));
            // A single month filter read from the key spelled "CaleMonth" replaces the date
            // ranges. The key must be spelled exactly that way, or the indexer returns null.
            pl.addParameter("@CaleMonth", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["CaleMonth"]));
            pl.addParameter("@PageSize", SqlDbType.Int, 0, PageSize);
            pl.addParameter("@CurrentPage", SqlDbType.Int, 0, CurrentPage);
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataSet ds = new DataSet();
            // Runs the recognized-detail procedure, and reads the count from the second result set
            // like the other paged queries.
            ReturnCode rc = COSystemLib.DataSource.RunProc("Charge_UFIDA_ChargePaidRecognizedDetail_HX", pl, ds);
            if (ds != null)
            {
                total = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            }
            return ds.Tables[0];
        }
    }
}
