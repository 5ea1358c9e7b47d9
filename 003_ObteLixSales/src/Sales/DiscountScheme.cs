/*
 * Wraps the database work for discount schemes: each method fills a ParameterList, runs a stored
 * procedure or one parameterized query through DataSource, and returns a DataTable or a
 * ReturnCode. The state-changing calls (save, delete, invalidate, check, uncheck, change) all send
 * SystemUsers.UserID and follow one pattern: if the procedure returns a row, the first cell of
 * that row becomes the ReturnCode Summary, otherwise a fixed success text is used. The two lookup
 * methods read system parameter lists by type ID, and the detail query joins those same two type
 * IDs to turn stored codes into display names. The class keeps no fields, so its methods can be
 * called in any order.
 */
using System;
using System.Linq;
using System.Text;
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Ado;
using System.Data.SqlClient;
using System.Data;

namespace ObteLix.Sales.Sales
{
    /// <summary>优惠方案</summary>
    public class DiscountScheme
    {
        #region
        /// <summary>房源信息</summary>
        public DataTable GetDiscountSchemeHouse(string houseID, long priceSchemeID, string ExistsHouseIds)
        {
            // The houseID and ExistsHouseIds strings are passed to
            // Sales_DiscountScheme_GetSchemeHouse as given, and the scheme ID is passed as @ID;
            // any filtering based on them happens inside the procedure.
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@HouseID", SqlDbType.VarChar, 0, houseID);
            paramList.addParameter("@ID", SqlDbType.BigInt,8 , priceSchemeID);
            paramList.addParameter("@ExistsHouseIds", SqlDbType.VarChar, 0, ExistsHouseIds);
            DataTable dtTmp = new DataTable();
            // The returned ReturnCode is not inspected, so the caller receives whatever rows the
            // procedure put into dtTmp, which may be none.
            ReturnCode _return = DataSource.RunProc("Sales_DiscountScheme_GetSchemeHouse", paramList, dtTmp);
            return dtTmp;
        }
        #endregion

        #region 获取优惠类型方法

        /// <summary>获取优惠类型</summary>
        public DataTable GetDiscountType()
        {
            //非常规类
            string sql = string.Empty;
            SystemParamValue paraInfo = new SystemParamValue();
            // GetDiscountSchemeDetail joins this same parameter type ID as p1 against
            // a.DiscountType, so the ParamValue codes listed here are the ones that resolve to
            // DiscountTypeName.
            return paraInfo.queryParam(250510505);
        }

        #endregion

        #region 获取计算规则方法

        /// <summary>获取计算规则</summary>
        public DataTable GetDiscountCalcType()
        {
            //非常规类
            string sql = string.Empty;
            SystemParamValue paraInfo = new SystemParamValue();
            // GetDiscountSchemeDetail joins this type ID as p2 against a.DiscountCalcType, so
            // these codes are the ones that resolve to DiscountCalcTypeName.
            return paraInfo.queryParam(250510510);
        }

        #endregion

        #region 保存

        /// <summary>保存</summary>
        public ReturnCode Save(
            long ID,
            long HouseID,
            string Title,
            string DiscountType,
            string DiscountCalcType,
            decimal DiscountRate,
            decimal DiscountTrade,
            string StartDate,
            string EndDate,
            string Remark,
            string SaveStr
            )
        {
            // One procedure handles both insert and update, and receives ID unchanged, so the
            // choice between them is made in the database.
            ParameterList paramList = new ParameterList();

            paramList.addParameter("@ID", SqlDbType.BigInt,0, ID);
            paramList.addParameter("@HouseID", SqlDbType.BigInt, 0, HouseID);
            paramList.addParameter("@Title",SqlDbType.NVarChar, 200, Title);
            paramList.addParameter("@DiscountType", SqlDbType.VarChar, 20, DiscountType);
            paramList.addParameter("@DiscountCalcType", SqlDbType.VarChar, 20, DiscountCalcType);
            paramList.addParameter("@DiscountRate", SqlDbType.Decimal, 20, DiscountRate);
            paramList.addParameter("@DiscountTrade", SqlDbType.Decimal, 20, DiscountTrade);
            paramList.addParameter("@StartDate", SqlDbType.VarChar, 10, StartDate);
            paramList.addParameter("@EndDate", SqlDbType.VarChar, 10, EndDate);
            // Remark is trimmed before binding, so it must not be null here; the other strings are
            // sent untrimmed.
            paramList.addParameter("@Remark", SqlDbType.VarChar, 1000, Remark.Trim());
            paramList.addParameter("@SaveStr", SqlDbType.VarChar, 0, SaveStr);
            //登陆人
            paramList.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);

            // ID above zero counts as an edit and zero or below as a new record, but this only
            // selects the fallback message; for example, ID 0 gives "新增成功！" when the procedure
            // returns no row.
            string type = ID>0?"修改":"新增";

            DataTable dtTmp = new DataTable();
            ReturnCode _return = DataSource.RunProc("Sales_DiscountScheme_Save", paramList, dtTmp);
            // A row returned by the procedure takes precedence, and its first column becomes
            // Summary. Apart from Summary, the ReturnCode from RunProc is returned as it came
            // back.
            if (dtTmp != null && dtTmp.Rows.Count > 0)
            {
                _return.Summary = dtTmp.Rows[0][0].ToString();
            }
            else
            {
                _return.Summary = type + "成功！";
            }
            return _return;
        }

        #endregion

        #region 删除优惠方案

        /// <summary>删除优惠方案</summary>
        public ReturnCode DiscountSchemeDelete(long ID, string ip)
        {
            // Besides the scheme ID, the delete procedure receives the logged-in user and the
            // caller-supplied IP string.
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ID", SqlDbType.BigInt, 0, ID);
            paramList.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            paramList.addParameter("@IP", SqlDbType.VarChar, 100, ip);
            DataTable dtTmp = new DataTable();
            ReturnCode _return = DataSource.RunProc("Sales_DiscountScheme_Delete", paramList, dtTmp);
            // This uses the same result rule as Save: text from the procedure if there is a row,
            // otherwise the fixed "删除成功！".
            if (dtTmp != null && dtTmp.Rows.Count > 0)
            {
                _return.Summary = dtTmp.Rows[0][0].ToString();
            }
            else
            {
                _return.Summary = "删除成功！";
            }
            return _return;
        }

        #endregion

        #region 失效优惠方案
        /// <summary>失效优惠方案</summary>
        public ReturnCode DiscountSchemeInvalid(long ID, string ip)
        {
            // The invalidate procedure takes the same ID, user and IP arguments as delete; it
            // differs only in the procedure called and the fallback text.
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ID", SqlDbType.BigInt, 0, ID);
            paramList.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            paramList.addParameter("@IP", SqlDbType.VarChar, 100, ip);
            DataTable dtTmp = new DataTable();
            ReturnCode _return = DataSource.RunProc("Sales_DiscountScheme_Invalid", paramList, dtTmp);
            if (dtTmp != null && dtTmp.Rows.Count > 0)
            {
                _return.Summary = dtTmp.Rows[0][0].ToString();
            }
            else
            {
                _return.Summary = "失效成功！";
            }
            return _return;
        }
        #endregion

        #region 获取优惠方案详情

        /// <summary>获取优惠方案详情</summary>
        public DataTable GetDiscountSchemeDetail(string id)
        {
            // The detail query returns every scheme column plus three display names; because all
            // joins are LEFT JOINs, a missing house or unknown code gives a null name instead of
            // dropping the row.
            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT a.*,\r\n");
            sb.Append("h1.HouseName,\r\n");
            sb.Append("p1.ParamValueName AS DiscountTypeName,\r\n");
            sb.Append("p2.ParamValueName AS DiscountCalcTypeName\r\n");
            // The with(nolock) hints read without shared locks, so the result can include
            // uncommitted changes from other transactions.
            sb.Append("FROM Sales_DiscountScheme a with(nolock)\r\n");
            sb.Append("LEFT JOIN dbo.CRM_HouseInfo h1 with(nolock) ON h1.ID = a.HouseID\r\n");
            sb.Append("LEFT JOIN dbo.System_ParamValue p1 with(nolock) ON p1.ParamTypeID = 250510505 AND p1.ParamValue = a.DiscountType\r\n");
            sb.Append("LEFT JOIN dbo.System_ParamValue p2 with(nolock) ON p2.ParamTypeID = 250510510 AND p2.ParamValue = a.DiscountCalcType \r\n");
            // Rows with IsCanceled set are excluded, so asking for a canceled scheme returns an
            // empty table.
            sb.Append("WHERE a.IsCanceled = 0 AND a.ID = @ID\r\n");
            ParameterList paramList = new ParameterList();
            // The id string is bound as a parameter rather than concatenated into the SQL text.
            paramList.addParameter("@ID", SqlDbType.VarChar, 0, id);
            DataTable dtTrust = new DataTable();
            ReturnCode _return = DataSource.Query(sb.ToString(), paramList, dtTrust);
            return dtTrust;
        }
        #endregion

        #region 获取列表页面
        /// <summary>获取优惠方案列表</summary>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby,
          out int totalCount,string menuID,long userID)
        {
            // Paging, filtering and sorting all happen in the procedure: condition and orderby are
            // passed as text, currentPage becomes @PageIndex, and menuID and userID are passed for
            // the procedure's own use.
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@PageSize", System.Data.SqlDbType.Int, 4, pageSize);
            paramList.addParameter("@PageIndex", System.Data.SqlDbType.Int, 4, currentPage);
            paramList.addParameter("@Condition", System.Data.SqlDbType.NVarChar, 2000, condition);
            paramList.addParameter("@OrderBy", System.Data.SqlDbType.NVarChar, 200, orderby);
            paramList.addParameter("@MenuID", System.Data.SqlDbType.VarChar, 100, menuID);
            paramList.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, userID);
            DataSet dsTemp = new DataSet();
            // The procedure must return at least two result sets: the page rows first, then a
            // table whose first cell holds the total count. If the second table or its first row
            // is missing, the indexing on the next line throws.
            DataSource.RunProc("Sales_DiscountScheme_GetByQuery", paramList, dsTemp);
            // totalCount is taken from the second result set, not from the number of page rows.
            // For example, a page of 20 rows out of 135 matches yields 135.
            totalCount = PublicFuction.CNullToInt(dsTemp.Tables[1].Rows[0][0]);
            return dsTemp.Tables[0];
        }
        #endregion

        #region 审核
        /// <summary>审核优惠方案</summary>
        public ReturnCode DiscountSchemeCheck(long ID, string ip)
        {
            // The approve procedure receives the scheme ID, the current user and the IP; any
            // status rules are enforced in the procedure.
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ID", SqlDbType.BigInt, 0, ID);
            paramList.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            paramList.addParameter("@IP", SqlDbType.VarChar, 100, ip);
            DataTable dtTmp = new DataTable();
            ReturnCode _return = DataSource.RunProc("Sales_DiscountScheme_Check", paramList, dtTmp);
            // If the procedure returns a row, its first cell becomes Summary; otherwise "审核成功！" is
            // used.
            if (dtTmp != null && dtTmp.Rows.Count > 0)
            {
                _return.Summary = dtTmp.Rows[0][0].ToString();
            }
            else
            {
                _return.Summary = "审核成功！";
            }
            return _return;
        }
        #endregion

        #region 反审核
        /// <summary>反审核优惠方案</summary>
        public ReturnCode DiscountSchemeUnCheck(long ID, string ip)
        {
            // Reverses approval through Sales_DiscountScheme_UnCheck, using the same argument set
            // as DiscountSchemeCheck.
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ID", SqlDbType.BigInt, 0, ID);
            paramList.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            paramList.addParameter("@IP", SqlDbType.VarChar, 100, ip);
            DataTable dtTmp = new DataTable();
            ReturnCode _return = DataSource.RunProc("Sales_DiscountScheme_UnCheck", paramList, dtTmp);
            if (dtTmp != null && dtTmp.Rows.Count > 0)
            {
                _return.Summary = dtTmp.Rows[0][0].ToString();
            }
            else
            {
                _return.Summary = "反审核成功！";
            }
            return _return;
        }
        #endregion

        #region 变更
        /// <summary>变更优惠方案</summary>
        public ReturnCode DiscountSchemeChange(long ID, string ip, string changeStr)
        {
            // This works like the approve call, plus @ChangeContent, which carries changeStr and
            // is declared with a size of 500.
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ID", SqlDbType.BigInt, 0, ID);
            paramList.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            paramList.addParameter("@IP", SqlDbType.VarChar, 100, ip);
            paramList.addParameter("@ChangeContent", SqlDbType.VarChar, 500, changeStr);
            DataTable dtTmp = new DataTable();
            ReturnCode _return = DataSource.RunProc("Sales_DiscountScheme_Change", paramList, dtTmp);
            // Any row returned by the procedure supplies the Summary text; an empty result falls
            // back to the fixed string below.
            if (dtTmp != null && dtTmp.Rows.Count > 0)
            {
                _return.Summary = dtTmp.Rows[0][0].ToString();
            }
            else
            {
                _return.Summary = "审核成功！";
            }
            return _return;
        }
        #endregion
    }
}
