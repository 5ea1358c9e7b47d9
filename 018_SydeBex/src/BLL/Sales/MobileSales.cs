/*
 * Data access for a mobile sales client: searches, dashboard statistics, rankings, clue and
 * customer maintenance, file records and a few counters, all against one SQL database. Most
 * methods fill a ParameterList, hand it to DataSource.RunProc for a stored procedure or
 * DataSource.Query/Execute for inline SQL, and return the raw DataTable, DataSet or ReturnCode, or
 * map the rows into entity lists. Paged searches expect a second result set whose first cell is
 * the total match count, and take it only when exactly two tables come back. Phone numbers pass
 * through the CustomerInfo helpers EncryptPhoneForSales before matching and DecryptPhoneForSales
 * after reading. Many methods take the acting user from COSystemLib.Ado.SystemUsers.UserID rather
 * than from their arguments.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using SydeBex.Entity.Sales;
using COSystemLib.Base;
using SydeBex.IBLL.Sales;
using ObteLix.Sales.SalesProcess;
using COSystemLib;

namespace SydeBex.BLL.Sales
{
    /// <summary>
    /// Declares no fields, so calls share no state on the instance and can run in any order; what a
    /// call returns depends on its arguments, the database and, for many methods, the current user
    /// id read from COSystemLib.Ado.SystemUsers.UserID.
    /// </summary>
    public class MobileSales
    {
        #region 签到
        public DataTable MobileReserveSearch(long PrecinctID, string HouseCustomerName, string BStatus, string IsSubmitCheck, long BusinessUserID, string BeginReserveDate, string EndReserveDate,
            int SearchSource, long UserID, int PageSize, int PageIndex, out int totalCount)
        {
            // Paged reserve search: the filters, paging values and acting user all go to one
            // procedure, the first result table is returned as the page, and the overall count
            // comes back through totalCount.
            ParameterList parameterlist = new ParameterList();

            parameterlist.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, PrecinctID);
            parameterlist.addParameter("@HouseCustomerName", System.Data.SqlDbType.VarChar, 200, HouseCustomerName);
            parameterlist.addParameter("@BStatus", System.Data.SqlDbType.VarChar, 50, BStatus);
            parameterlist.addParameter("@IsSubmitCheck", System.Data.SqlDbType.VarChar, 50, IsSubmitCheck);
            parameterlist.addParameter("@BusinessUserID", System.Data.SqlDbType.BigInt, 0, BusinessUserID);
            // The date bounds are strings declared with length 10, enough for a yyyy-mm-dd value;
            // how an empty string is treated is up to the procedure.
            parameterlist.addParameter("@BeginReserveDate", System.Data.SqlDbType.VarChar, 10, BeginReserveDate);
            parameterlist.addParameter("@EndReserveDate", System.Data.SqlDbType.VarChar, 10, EndReserveDate);
            parameterlist.addParameter("@SearchSource", System.Data.SqlDbType.Int, 0, SearchSource);
            parameterlist.addParameter("@PageSize", System.Data.SqlDbType.Int, 0, PageSize);
            parameterlist.addParameter("@PageIndex", System.Data.SqlDbType.Int, 0, PageIndex);
            parameterlist.addParameter("@UserID", SqlDbType.Int, 0, UserID);
            DataSet ds = new DataSet();
            DataSource.RunProc("Sales_MobileReserve_Search", parameterlist, ds);
            // Exactly two tables means the procedure sent a separate total; for example a page
            // table of 20 rows with 57 in the second table's first cell gives totalCount 57. This
            // branch expects the second table to hold at least one row.
            if (ds.Tables.Count == 2)
            {
                totalCount = COSystemLib.Base.PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            }
            else
            {
                // Any other table count, including three, falls here and totalCount becomes the
                // number of rows in the returned page rather than the full match count.
                totalCount = ds.Tables[0].Rows.Count;
            }

            // Only the first table reaches the caller; a second table, when present, has already
            // been read for the total.
            return ds.Tables[0];
        }

        public DataTable MobileContractSearch(long PrecinctID, string HouseCustomerName, string BStatus, string IsSubmitCheck, long BusinessUserID, string BeginContractDate, string EndContractDate,
            int SearchSource, long UserID, int PageSize, int PageIndex, out int totalCount)
        {
            // Same parameter shape and count handling as MobileReserveSearch, with contract date
            // bounds in place of reserve dates and a different procedure.
            ParameterList parameterlist = new ParameterList();

            parameterlist.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, PrecinctID);
            parameterlist.addParameter("@HouseCustomerName", System.Data.SqlDbType.VarChar, 200, HouseCustomerName);
            parameterlist.addParameter("@BStatus", System.Data.SqlDbType.VarChar, 50, BStatus);
            parameterlist.addParameter("@IsSubmitCheck", System.Data.SqlDbType.VarChar, 50, IsSubmitCheck);
            parameterlist.addParameter("@BusinessUserID", System.Data.SqlDbType.BigInt, 0, BusinessUserID);
            parameterlist.addParameter("@BeginContractDate", System.Data.SqlDbType.VarChar, 10, BeginContractDate);
            parameterlist.addParameter("@EndContractDate", System.Data.SqlDbType.VarChar, 10, EndContractDate);
            parameterlist.addParameter("@SearchSource", System.Data.SqlDbType.Int, 0, SearchSource);
            parameterlist.addParameter("@PageSize", System.Data.SqlDbType.Int, 0, PageSize);
            parameterlist.addParameter("@PageIndex", System.Data.SqlDbType.Int, 0, PageIndex);
            parameterlist.addParameter("@UserID", System.Data.SqlDbType.Int, 0, UserID);
            DataSet ds = new DataSet();
            DataSource.RunProc("Sales_MobileContract_Search", parameterlist, ds);
            if (ds.Tables.Count == 2)
            {
                totalCount = COSystemLib.Base.PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            }
            else
            {
                totalCount = ds.Tables[0].Rows.Count;
            }

            return ds.Tables[0];
        }

        #endregion
        #region 首页统计信息

        public DataTable MobileSalesIndexQuery(long PrecinctID, int IndexType, int Year, long UserID)
        {
            
            // Home-page summary for one project, one index type and one year; whatever the
            // procedure returns beyond its first table is dropped.
            ParameterList parameterlist = new ParameterList();

            parameterlist.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, PrecinctID);
            parameterlist.addParameter("@IndexType", System.Data.SqlDbType.Int, 200, IndexType);
            parameterlist.addParameter("@Year", System.Data.SqlDbType.Int, 0, Year);
            parameterlist.addParameter("@UserID", SqlDbType.Int, 0, UserID);
            DataSet ds = new DataSet();
            DataSource.RunProc("Sales_MobileSalesIndex_Sum", parameterlist, ds);

            return ds.Tables[0];
        }
        public DataTable MobileSalesIndexReserveQuery(long PrecinctID, int SumType, long UserID)
        {
            
            // The reserve, contract and paid summaries below share this shape: project, SumType
            // and acting user go in, and the first table comes out. They differ only in the
            // procedure name.
            ParameterList parameterlist = new ParameterList();

            parameterlist.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, PrecinctID);
            parameterlist.addParameter("@SumType", System.Data.SqlDbType.Int, 200, SumType);
            parameterlist.addParameter("@UserID", SqlDbType.Int, 0, UserID);
            DataSet ds = new DataSet();
            DataSource.RunProc("Sales_MobileSalesIndexReserve_Sum", parameterlist, ds);

            return ds.Tables[0];
        }
        public DataTable MobileSalesIndexContractQuery(long PrecinctID, int SumType, long UserID)
        {
           
            // Contract counterpart of the reserve summary above; SumType is passed through
            // unchanged.
            ParameterList parameterlist = new ParameterList();

            parameterlist.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, PrecinctID);
            parameterlist.addParameter("@SumType", System.Data.SqlDbType.Int, 200, SumType);
            parameterlist.addParameter("@UserID", SqlDbType.Int, 0, UserID);
            DataSet ds = new DataSet();
            DataSource.RunProc("Sales_MobileSalesIndexContract_Sum", parameterlist, ds);

            return ds.Tables[0];
        }
        public DataTable MobileSalesIndexPaidQuery(long PrecinctID, int SumType, long UserID)
        {
            // Paid counterpart of the reserve summary; the SumType value is interpreted by the
            // procedure.
            ParameterList parameterlist = new ParameterList();

            parameterlist.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, PrecinctID);
            parameterlist.addParameter("@SumType", System.Data.SqlDbType.Int, 200, SumType);
            parameterlist.addParameter("@UserID", SqlDbType.Int, 0, UserID);
            DataSet ds = new DataSet();
            DataSource.RunProc("Sales_MobileSalesIndexPaid_Sum", parameterlist, ds);

            return ds.Tables[0];
        }
        public DataTable MobileSalesIndexStoreQuery(long PrecinctID,long UserID)
        {
            
            // Store summary needs only the project and the acting user; there is no SumType here.
            ParameterList parameterlist = new ParameterList();

            parameterlist.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, PrecinctID);
            parameterlist.addParameter("@UserID", SqlDbType.Int, 0, UserID);
            DataSet ds = new DataSet();
            DataSource.RunProc("Sales_MobileSalesIndexStore_Sum", parameterlist, ds);

            return ds.Tables[0];
        }
        public DataTable MobileSalesPrecinctRankQuery(int BusinessType, int SumType, string StatisticsBeginDate, string StatisticsEndDate, long UserID)
        {
            // Project ranking takes no project id, unlike the broker ranking below, so its scope
            // comes only from BusinessType, SumType, the date window and the user. The date bounds
            // allow up to 20 characters.
            ParameterList parameterlist = new ParameterList();

            parameterlist.addParameter("@BusinessType", System.Data.SqlDbType.Int, 0, BusinessType);
            parameterlist.addParameter("@SumType", System.Data.SqlDbType.Int, 0, SumType);
            parameterlist.addParameter("@StatisticsBeginDate", System.Data.SqlDbType.VarChar,20, StatisticsBeginDate);
            parameterlist.addParameter("@StatisticsEndDate", System.Data.SqlDbType.VarChar,20, StatisticsEndDate);
            parameterlist.addParameter("@UserID", SqlDbType.Int, 0, UserID);
            DataSet ds = new DataSet();
            DataSource.RunProc("Sales_MobileSalesPrecinctRank_Sum", parameterlist, ds);

            return ds.Tables[0];
        }
        public DataTable MobileSalesBrokerRankQuery(long PrecinctID, int BusinessType, int SumType, string StatisticsBeginDate, string StatisticsEndDate, long UserID)
        {
            // Broker ranking inside one project, with the same type, sum and date filters as the
            // project ranking plus PrecinctID.
            ParameterList parameterlist = new ParameterList();

            parameterlist.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, PrecinctID);
            parameterlist.addParameter("@BusinessType", System.Data.SqlDbType.Int, 0, BusinessType);
            parameterlist.addParameter("@SumType", System.Data.SqlDbType.Int, 0, SumType);
            parameterlist.addParameter("@StatisticsBeginDate", System.Data.SqlDbType.VarChar, 20, StatisticsBeginDate);
            parameterlist.addParameter("@StatisticsEndDate", System.Data.SqlDbType.VarChar, 20, StatisticsEndDate);
            parameterlist.addParameter("@UserID", SqlDbType.Int, 0, UserID);
            DataSet ds = new DataSet();
            DataSource.RunProc("Sales_MobileSalesBrokerRank_Sum", parameterlist, ds);

            return ds.Tables[0];
        }

        #endregion

        #region 项目

        public DataTable GetPrecinctByUserID(long UserID)
        {
            // Lists the projects reachable from the houses assigned to the user, each flagged with
            // whether this user marks it for attention and with its area for grouping.
            ParameterList parameterlist = new ParameterList();
            parameterlist.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, UserID);
            // The recursive CTE starts from the houses linked to @UserID in CRM_OperatorHouse and
            // repeatedly adds each row's parent from CRM_HouseInfo, so a project appears even when
            // only a room or building under it is assigned. The final ResKind = 1 filter keeps
            // only that level, and DISTINCT collapses the duplicates that several assigned houses
            // under one project produce. IsAttention is 1 when a Sales_Precinct_Attention row
            // exists for this user. A project linked to more than one GroupType 0 area can still
            // appear once per area.
            string sql = @"

WITH cte1 AS(
		select  h.ID,h.ParentID,sa.OperatorCode,H.ResKind from CRM_OperatorHouse  sa  with(nolock) 
		inner join   CRM_HouseInfo  h with(nolock) on sa.HouseID=h.ID  where OperatorCode =  @UserID
		UNION ALL
		SELECT b.ID,b.ParentID, c.OperatorCode,B.ResKind  FROM CRM_HouseInfo b  with(nolock)
		INNER JOIN cte1 c ON b.ID = c.ParentID  
		) 

SELECT  DISTINCT a.ID,a.ResName,a.py,a.OrderStr AS PrecinctOrder,
        CASE WHEN b.ID IS NULL THEN 0 ELSE 1 END AS IsAttention,
        c.AreaID,d.AreaName,d.OrderID AS AreaOrder
FROM CRM_HouseInfo a with (nolock) 
LEFT JOIN Sales_Precinct_Attention b ON a.ID = b.PrecinctID AND b.UserID = @UserID
LEFT JOIN CRM_Area2Company c ON a.ID = c.StandardNameID and c.GroupType=0 
LEFT JOIN dbo.CRM_AreaInfo d ON c.AreaID = d.ID
INNER join cte1 o on  o.ID=a.ID
WHERE a.ResKind = 1 ";
            DataTable dt = new DataTable();
            DataSource.Query(sql, parameterlist, dt);
            return dt;
        }

        public ReturnCode MobileSalesPrecinctAttention(long PrecinctID, int OperateType, long UserID)
        {
            // OperateType 1 adds the attention row only when it is missing, so repeating it leaves
            // one row; OperateType 2 deletes it; any other value runs neither branch and changes
            // nothing.
            string sql = @"
            if(@OperateType = 1)
            begin
                if not exists (select 1 from Sales_Precinct_Attention where PrecinctID = @PrecinctID and UserID = @UserID)
                begin
                    insert into Sales_Precinct_Attention(PrecinctID,UserID)
                    values (@PrecinctID,@UserID)
                end 
            end
            else if (@OperateType = 2)
            begin
                delete from Sales_Precinct_Attention where PrecinctID = @PrecinctID and UserID = @UserID
            end 
            ";

            ParameterList parameterlist = new ParameterList();
            parameterlist.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, PrecinctID);
            parameterlist.addParameter("@OperateType", System.Data.SqlDbType.VarChar, 0, OperateType);
            parameterlist.addParameter("@UserID", System.Data.SqlDbType.VarChar, 0, UserID);
            DataTable dt = new DataTable();
            // The ReturnCode from Execute is passed back unchanged; this method adds no summary
            // text of its own.
            ReturnCode rc = DataSource.Execute(sql, parameterlist);

            return rc;
        }

        public DataTable GetMatterRight(long UserID)
        {
            // Returns the ModuleID rows from the user's desk that fall inside the fixed list in
            // the SQL; an empty table means the user has none of those modules.
            ParameterList parameterlist = new ParameterList();
            parameterlist.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, UserID);
            string sql = @"
            select ModuleID from System_UserDesk where UserID = @UserID 
            and ModuleID in (37,36,38,45,30,40,31,32)";
            DataTable dt = new DataTable();
            DataSource.Query(sql, parameterlist, dt);
            return dt;
        }


        public DataTable GetTrackSum(ClueSumQuery query)
        {
            // Customer-track summary for one user and project over a date window; the procedure
            // fills a single DataTable.
            DataTable dt = new DataTable();

            ParameterList parameterlist = new ParameterList();
            parameterlist.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, query.UserID);
            parameterlist.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, query.PrecinctID);
            parameterlist.addParameter("@BeginDate", System.Data.SqlDbType.VarChar, 0, query.BeginDate);
            parameterlist.addParameter("@EndDate", System.Data.SqlDbType.VarChar, 0, query.EndDate);
            DataSource.RunProc("Sales_App_CustomerTrack_Sum", parameterlist, dt);
            return dt;
        }

        public DataSet GetMyTrackList(MyTrackQuery query)
        {
            // Returns the whole DataSet so the caller can reach every result set the procedure
            // produces, the track list and any paging data, without this method choosing among
            // them.
            DataSet ds = new DataSet();

            //客户跟踪列表
            ParameterList parameterlist = new ParameterList();
            parameterlist.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, query.UserID);
            parameterlist.addParameter("@CustomerName", System.Data.SqlDbType.NVarChar, 100, query.CustomerName);
            parameterlist.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, query.PrecinctID);
            parameterlist.addParameter("@CustomerState", System.Data.SqlDbType.VarChar, 0, query.CustomerState);
            parameterlist.addParameter("@IntentionLevel", System.Data.SqlDbType.VarChar, 0, query.IntentionLevel);
            parameterlist.addParameter("@VisiteWay", System.Data.SqlDbType.VarChar, 0, query.VisiteWay);
            parameterlist.addParameter("@FirstVisiteBeginDate", System.Data.SqlDbType.VarChar, 0, query.FirstVisiteBeginDate);
            parameterlist.addParameter("@FirstVisiteEndDate", System.Data.SqlDbType.VarChar, 0, query.FirstVisiteEndDate);
            parameterlist.addParameter("@LastVisitedBeginDate", System.Data.SqlDbType.VarChar, 0, query.LastVisitedBeginDate);
            parameterlist.addParameter("@LastVisitedEndDate", System.Data.SqlDbType.VarChar, 0, query.LastVisitedEndDate);
            parameterlist.addParameter("@PageSize", System.Data.SqlDbType.Int, 8, query.PageSize);
            parameterlist.addParameter("@CurrentPage", System.Data.SqlDbType.Int, 8, query.CurrentPage);
            // SearchSource goes through CNullToInt before being sent, while the other paging
            // values are passed as they are.
            parameterlist.addParameter("@SearchSource", System.Data.SqlDbType.Int, 8, PublicFuction.CNullToInt(query.SearchSource));
            parameterlist.addParameter("@OrderBy", System.Data.SqlDbType.Int, 8, query.OrderBy);
            DataSource.RunProc("Sales_App_CustomerTrack_QueryByConsultant", parameterlist, ds);
            return ds;
        }

        #endregion

        #region 签约统计

        public DataTable SalesPaymentSum(SalesPaymentSumQuery query)
        {
            // Payment summary for a project, choosing the period with DateType and the figure with
            // TypeID; returns the procedure's first result as a DataTable.
            DataTable ds = new DataTable();
            ParameterList parameterlist = new ParameterList();
            parameterlist.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, query.UserID);
            parameterlist.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, query.PrecinctID);
            parameterlist.addParameter("@DateType", System.Data.SqlDbType.Int, 0, query.DateType);
            parameterlist.addParameter("@TypeID", System.Data.SqlDbType.Int, 0, query.TypeID);
            DataSource.RunProc("Sales_MobileSalesIndex_SumForNum", parameterlist, ds);
            return ds;
        }

        public DataTable SalesResultSum(ClueSumQuery query)
        {
            // Takes the same ClueSumQuery as GetTrackSum but calls the customer-and-sales count
            // procedure.
            DataTable ds = new DataTable();
            ParameterList parameterlist = new ParameterList();
            parameterlist.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, query.UserID);
            parameterlist.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, query.PrecinctID);
            parameterlist.addParameter("@BeginDate", System.Data.SqlDbType.VarChar, 0, query.BeginDate);
            parameterlist.addParameter("@EndDate", System.Data.SqlDbType.VarChar, 0, query.EndDate);
            DataSource.RunProc("Sales_MobileSalesCustomerAndSales_SumForNum", parameterlist, ds);
            return ds;
        }

        public DataSet SalesGroupRank(SalesGroupRankQuery query)
        {
            // Group ranking page; the date bounds pass through CNullToStr and the ordering and
            // paging values through CNullToInt before binding, and the full DataSet is returned so
            // paging data travels with the rows.
            DataSet ds = new DataSet();
            ParameterList parameterlist = new ParameterList();
            parameterlist.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, query.UserID);
            parameterlist.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, query.PrecinctID);
            parameterlist.addParameter("@BeginDate", System.Data.SqlDbType.VarChar, 0, PublicFuction.CNullToStr(query.BeginDate));
            parameterlist.addParameter("@EndDate", System.Data.SqlDbType.VarChar, 0, PublicFuction.CNullToStr(query.EndDate));
            parameterlist.addParameter("@TypeID", System.Data.SqlDbType.Int, 0, query.TypeID);
            parameterlist.addParameter("@OrderValue", System.Data.SqlDbType.Int, 0, PublicFuction.CNullToInt(query.OrderValue));
            parameterlist.addParameter("@PageSize", System.Data.SqlDbType.Int, 0, PublicFuction.CNullToInt(query.PageSize));
            parameterlist.addParameter("@CurrentPage", System.Data.SqlDbType.Int, 0, PublicFuction.CNullToInt(query.CurrentPage));
            // The procedure parameter spelled @BussinessID is fed from query.BusinessID; the
            // spelling has to match the procedure's signature, not the property name.
            parameterlist.addParameter("@BussinessID", System.Data.SqlDbType.Int, 0, query.BusinessID);
            DataSource.RunProc("Sales_MobileSalesBrokerSales_Rank", parameterlist, ds);
            return ds;
        }

        public DataSet SalesPrecinctRank(SalesPaymentSumQuery query)
        {
            // Project ranking page built from a period type rather than explicit dates, returning
            // the full DataSet from the procedure.
            DataSet ds = new DataSet();
            ParameterList parameterlist = new ParameterList();
            parameterlist.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, query.UserID);
            parameterlist.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, query.PrecinctID);
            parameterlist.addParameter("@DateType", System.Data.SqlDbType.Int, 0, query.DateType);
            parameterlist.addParameter("@TypeID", System.Data.SqlDbType.Int, 0, query.TypeID);
            parameterlist.addParameter("@OrderValue", System.Data.SqlDbType.Int, 0, PublicFuction.CNullToInt(query.OrderValue));
            parameterlist.addParameter("@PageSize", System.Data.SqlDbType.Int, 0, PublicFuction.CNullToInt(query.PageSize));
            parameterlist.addParameter("@CurrentPage", System.Data.SqlDbType.Int, 0, PublicFuction.CNullToInt(query.CurrentPage));
            DataSource.RunProc("Sales_MobileSalesIndex_PrecinctRank", parameterlist, ds);
            return ds;
        }

        /// <summary>
        /// 项目销售简报
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        public DataTable SalesBriefing(MobilePrecinctQueryEntity query)
        {
            DataTable ds = new DataTable();
            ParameterList parameterlist = new ParameterList();
            // The user id comes from the current session, not from the query object, which
            // supplies only the project.
            parameterlist.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, COSystemLib.Ado.SystemUsers.UserID);
            parameterlist.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, query.PrecinctID);

            DataSource.RunProc("Sales_MobileSalesSimpleSales_Sum", parameterlist, ds);
            return ds;
        }

        #endregion

        #region 其他
             
        public DataTable GetPrecinctRenderImage(long PrecinctID)
        {
            // The project id is written into the SQL text as a number, so no parameter list is
            // passed. A project with several product rows, each with a renderings file, yields
            // several Url rows.
            string sql = @"
SELECT  Url
FROM    Knowledge_ProjectProduct a JOIN System_File b ON a.RenderingsImageFileID = b.FileID
WHERE   ProjectHouseID = " + PrecinctID;
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }
        #endregion

        #region 房源

        public ReturnCode AddHouseViewCount(long HouseID)
        {
            // ISNULL treats a missing count as 0, so the first view sets it to 1; every
            // Crm_RoomInfo row with this HouseID is incremented.
            string sql = "UPDATE Crm_RoomInfo SET ViewCount = ISNULL(ViewCount,0) + 1 WHERE HouseID = " + HouseID;
            return DataSource.Execute(sql, null);
        }
        public ReturnCode AddHouseLoanCount(long HouseID)
        {
            // Same increment pattern as AddHouseViewCount, on the LoanCount column.
            string sql = "UPDATE Crm_RoomInfo SET LoanCount = ISNULL(LoanCount,0) + 1 WHERE HouseID = " + HouseID;
            return DataSource.Execute(sql, null);
        }

        #endregion

        /// <summary>
        /// 获取消息通知
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        public DataSet GetMessageList(MsssageQuery query)
        {
            // Message list page for the current session user; PushClientID and IsRead are passed
            // as filters and the whole DataSet is returned.
            DataSet ds = new DataSet();
            ParameterList parameterlist = new ParameterList();
            parameterlist.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, COSystemLib.Ado.SystemUsers.UserID);
            parameterlist.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, query.PrecinctID);
            parameterlist.addParameter("@PushClientID", System.Data.SqlDbType.VarChar, 0, query.PushClientID);
           
            parameterlist.addParameter("@IsRead", System.Data.SqlDbType.Int, 8, query.IsRead);
            parameterlist.addParameter("@PageSize", System.Data.SqlDbType.Int, 8, query.PageSize);
            parameterlist.addParameter("@PageIndex", System.Data.SqlDbType.Int, 8, query.PageIndex);
            DataSource.RunProc("Sales_App_GetMessageList", parameterlist, ds);
            return ds;
        }

        /// <summary>
        /// 更新线索
        /// </summary>
        /// <param name="dic"></param>
        /// <param name="entity"></param>
        /// <returns></returns>
        public ReturnCode UpdateClueInfo(Dictionary<string, string> dic, SalesClueDetailEntity entity)
        {
            //处理客户地址精确值为客户地址，以客户地址为准
            if (dic.ContainsKey("CustomerAddrDetail"))
            {
                // When the detailed address is supplied it overwrites CustomerAddr, adding that
                // key if absent, so both columns are written with the same value and the key count
                // grows by one.
                dic["CustomerAddr"] = dic["CustomerAddrDetail"];
            }

            // ID must not be one of the SET columns; the row is chosen by entity.ID in the WHERE
            // clause instead.
            if (dic.ContainsKey("ID"))
            {
                dic.Remove("ID");
            }
            // thetxt collects the old values and changetxt the new ones for the change log; both
            // stay empty unless a name, card number or mobile phone actually differs.
            string thetxt = "";
            string changetxt = "";
            StringBuilder strSql = new StringBuilder(1000);
            strSql.Append("UPDATE Sales_CustomerClue SET ");
            ParameterList parameterList = new ParameterList();
            // index numbers the @ValueN parameters from 1, and count lets the loop leave the comma
            // off the last assignment.
            int index = 0, count = dic.Count;

            //修改之前的数据
            foreach (string key in dic.Keys)
            {
                index++;
                // The key is bracket-quoted with any closing bracket doubled, so a key such as a]b
                // becomes the column [a]]b]; the values themselves travel as parameters.
                string column = "[" + key.Replace("]", "]]") + "]";
                // Key matching for the change log ignores case, so cluename and ClueName are both
                // compared against entity.ClueName.
                if (key.ToLower() == "cluename")
                {
                    // Only changed values are logged; an unchanged name adds nothing to either
                    // text.
                    if (entity.ClueName != dic[key])
                    {
                        thetxt += "客户姓名:[" + entity.ClueName + "]" + "</br>";
                        changetxt += "客户姓名:[" + dic[key] + "]" + "</br>";
                    }
                }
                if (key.ToLower() == "cardno")
                {
                    if (entity.CardNO != dic[key])
                    {
                        thetxt += "证件号码:[" + entity.CardNO + "]" + "</br>";
                        changetxt += "证件号码:[" + dic[key] + "]" + "</br>";
                    }
                }
                // The mobile phone gets its own branch so that the stored value is the
                // EncryptPhoneForSales result, while the change log keeps the plain entered
                // number.
                if (key.ToLower() == "customermphone")
                {
                    // For the last key index equals count and no comma is added; with two keys
                    // this gives [ClueName]=@Value1,[CustomerMPhone]=@Value2.
                    strSql.AppendFormat("{0}=@Value{1}" + (index < count ? "," : ""), column, index);
                    // A null helper result is replaced by an empty string so the parameter always
                    // carries a value.
                    parameterList.addParameter("@Value" + index, System.Data.SqlDbType.NVarChar, 0, new WyglClass.Tenement.CustomerInfo().EncryptPhoneForSales(dic[key]) ?? "");
                    if (entity.CustomerMPhone != dic[key])
                    {
                        thetxt += "手机号码:[" + entity.CustomerMPhone + "]" + "</br>";
                        changetxt += "手机号码:[" + dic[key] + "]" + "</br>";
                    }
                }
                else
                {
                    // Every other key, including cluename and cardno after their log checks, is
                    // written unchanged as NVarChar, with null turned into an empty string.
                    strSql.AppendFormat("{0}=@Value{1}" + (index < count ? "," : ""), column, index);
                    parameterList.addParameter("@Value" + index, System.Data.SqlDbType.NVarChar, 0, dic[key] ?? "");
                }
            }

            // The row to update is chosen by the entity id, embedded as a number.
            strSql.Append(" WHERE ID = " + entity.ID);
            // The same batch recalculates the clue's completion rate right after the update, so it
            // reflects the new values.
            strSql.Append(" \r\n EXEC Sales_App_CustomerTrack_SetCompleteRate @ClueID =  " + entity.ID);
            // The change-detail insert is appended only when something was logged; otherwise the
            // batch is just the update and the rate procedure.
            if (thetxt != "" && changetxt != "")
            {
                strSql.Append(" \r\n insert into Wygl_Tenement_CustomerChangeDetail(CustomerID,Business,ChangeDetail,UserID,BusinessID,InitialValue)");
                strSql.Append(" \r\n values(" + entity.CustomerID.ToString() + ",'手机端修改',@ChangeTxt,@UserID," + entity.ID + ",@TheOldTxt)");
            }

            // These three parameters are added whether or not the insert was appended.
            parameterList.addParameter("@TheOldTxt", System.Data.SqlDbType.NVarChar, 0, thetxt);
            parameterList.addParameter("@ChangeTxt", System.Data.SqlDbType.NVarChar, 0, changetxt);
            parameterList.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(COSystemLib.Ado.SystemUsers.UserID));
            string sql = strSql.ToString();

   

            // Update, rate recalculation and optional log insert run as one Execute call.
            ReturnCode rc = DataSource.Execute(sql, parameterList);
            // Only a Code of 100 leads on to the entity refresh and customer edit; any other code
            // returns the ReturnCode untouched and the customer record is not edited.
            if (rc.Code == 100)
            {
                // These checks use exact-case keys, unlike the case-insensitive checks in the
                // loop, so a lower-case key updates the table but not the entity passed to
                // EditIndividual.
                if (dic.ContainsKey("ClueName")) entity.ClueName = dic["ClueName"];
                if (dic.ContainsKey("CustomerAddrDetail")) entity.CustomerAddrDetail = dic["CustomerAddrDetail"];
                if (dic.ContainsKey("CustomerHPhone")) entity.CustomerHPhone = dic["CustomerHPhone"];
                if (dic.ContainsKey("CustomerMPhone")) entity.CustomerMPhone = dic["CustomerMPhone"];
                // Sex and card type are numeric on the entity, so their strings pass through
                // CNullToInt, and the birthday through CNullToDate.
                if (dic.ContainsKey("CustomerSex")) entity.CustomerSex = PublicFuction.CNullToInt(dic["CustomerSex"]);
                if (dic.ContainsKey("CardType")) entity.CardType = PublicFuction.CNullToInt(dic["CardType"]);
                if (dic.ContainsKey("CardNO")) entity.CardNO = dic["CardNO"];
                if (dic.ContainsKey("CustomerBirthday")) entity.CustomerBirthday = PublicFuction.CNullToDate(dic["CustomerBirthday"]);
                if (dic.ContainsKey("WorkUnits")) entity.WorkUnits = dic["WorkUnits"];
                if (dic.ContainsKey("WorkPosition")) entity.WorkPosition = dic["WorkPosition"];


                //修改客户信息

                WyglClass.Tenement.CustomerInfo customerInfo = new WyglClass.Tenement.CustomerInfo();
                // The customer record is edited from the refreshed entity, so the fields not
                // present in dic keep their values from before the call.
                customerInfo.EditIndividual(entity.ClueName,
                                           entity.CustomerAddrDetail,
                                           entity.CustomerHPhone,
                                           entity.CustomerMPhone,
                                           entity.CustomerID.ToString(),
                                           entity.CustomerSex,
                                           entity.CardType,
                                           entity.CardNO,
                                           entity.CustomerBirthday,
                                           true,
                                           "客户跟踪修改",
                                           entity.ConsultantID,
                                           entity.ID.ToString(),
                                           entity.WorkUnits,
                                           entity.WorkPosition);

            }

            // The ReturnCode reflects only the SQL batch; the result of EditIndividual is not
            // folded into it.
            return rc;
        }

        /// <summary>
        /// 意见反馈
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public ReturnCode FeedBack(FeedBackEntity entity)
        {
            // Inserts one feedback row; Title and Content are bound with declared lengths 50 and
            // 500.
            string sql = @"INSERT INTO System_App_Feedback(UserID,PrecinctID,Title,Content)VALUES(@UserID,@PrecinctID,@Title,@Content)";

            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@UserID", SqlDbType.BigInt, 8, entity.UserID);
            parameterList.addParameter("@PrecinctID", SqlDbType.BigInt, 8, entity.PrecinctID);
            parameterList.addParameter("@Title", SqlDbType.NVarChar, 50, entity.Title);
            parameterList.addParameter("@Content", SqlDbType.NVarChar, 500, entity.Content);


            ReturnCode rc = DataSource.Execute(sql, parameterList);

            return rc;
        }

        /// <summary>
        /// 我要招聘
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public ReturnCode Recruit(RecruitEntity entity)
        {
            // Same insert pattern as FeedBack with a PositionValue column, and longer declared
            // lengths of 200 for Title and 1000 for Content.
            string sql = @"INSERT INTO System_App_Recruit(UserID,PrecinctID,Title,Content,PositionValue)VALUES(@UserID,@PrecinctID,@Title,@Content,@PositionValue)";

            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@UserID", SqlDbType.BigInt, 8, entity.UserID);
            parameterList.addParameter("@PrecinctID", SqlDbType.BigInt, 8, entity.PrecinctID);
            parameterList.addParameter("@Title", SqlDbType.NVarChar, 200, entity.Title);
            parameterList.addParameter("@Content", SqlDbType.NVarChar, 1000, entity.Content);
            parameterList.addParameter("@PositionValue", SqlDbType.VarChar, 10, entity.PositionValue);
            ReturnCode rc = DataSource.Execute(sql, parameterList);

            return rc;
        }

        /// <summary>
        /// 新增线索关联客户
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public ReturnCode AddRelationCustomer(RelationCustomerAddEntity entity)
        {
            // The link is recorded with the session user as creator, not a user taken from the
            // entity.
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@ClueID", System.Data.SqlDbType.BigInt, 8, entity.ClueID);
            parameterList.addParameter("@RelationCustomerID", System.Data.SqlDbType.BigInt, 8, entity.CustomerID);
            parameterList.addParameter("@RelationType", System.Data.SqlDbType.Int, 4, entity.RelationType);
            parameterList.addParameter("@CreateUserID", System.Data.SqlDbType.BigInt, 8, COSystemLib.Ado.SystemUsers.UserID);
            ReturnCode code = DataSource.RunProc("Sales_CustomerClue_AddRelationCustomer", parameterList);
            // A non-negative code counts as success and gets a fixed success summary, replacing
            // whatever the procedure put there.
            if (code.Code >= 0)
            {
                code.Summary = "新增成功";
            }
            else
            {
                // Code -1300 gets its own message, saying the customer belongs to another broker
                // so the link cannot be added; any other negative code copies Message into
                // Summary.
                if (code.Code == -1300)
                {
                    code.Summary = "此关联客户为其他经纪人的客户，不能新增关联";
                }
                else
                {
                    code.Summary = code.Message;
                }

            }
            return code;
        }
        /// <summary>
        /// 获取关联客户
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        public NSList<RelationCustomerEntity> GetAddRelationCustomerList(ClueQuery query)
        {
            // Reads the customers linked to one clue and runs the table through
            // DecryptPhoneForSales before building the list from it.
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@ClueID", System.Data.SqlDbType.BigInt, 8, query.ClueID);
            DataTable dt = new DataTable();
            DataSource.RunProc("Sales_CustomerClue_GetRelationCustomer", parameterList, dt);
            return new NSList<RelationCustomerEntity>(new WyglClass.Tenement.CustomerInfo().DecryptPhoneForSales(dt));
        }
        /// <summary>
        /// 根据手机号码查询客户
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        public NSList< SalesCustomerEntity> QueryCustomerByMobile(MobilePhoneQuery query)
        {
            ParameterList parameterList = new ParameterList();
            // Both the EncryptPhoneForSales result and the number as typed are sent, as separate
            // parameters, so the procedure can compare against either form.
            parameterList.addParameter("@MobilePhone", System.Data.SqlDbType.NVarChar, 100, new WyglClass.Tenement.CustomerInfo().EncryptPhoneForSales(query.MobilePhone));
            parameterList.addParameter("@MobilePhone2", System.Data.SqlDbType.NVarChar, 100, query.MobilePhone);
            DataTable dt = new DataTable();
            DataSource.RunProc("Sales_CustomerClue_QueryByMobile", parameterList, dt);
            return new NSList<SalesCustomerEntity>(dt);
        }

        public NSList<NearbyClueEntity> GetNearbyClueList(NearbyClueQuery query)
        {
            // A zero or negative page size is replaced with 20 before binding, and the query
            // object itself is changed too.
            if (query.PageSize <= 0)
            {
                query.PageSize = 20;
            }
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, COSystemLib.Ado.SystemUsers.UserID);
            parameterList.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 8, query.PrecinctID);
            // LngLat is sent as text and Distace as a float; any parsing of the location happens
            // in the procedure.
            parameterList.addParameter("@LngLat", System.Data.SqlDbType.NVarChar, 0, query.LngLat);
            parameterList.addParameter("@Distace", System.Data.SqlDbType.Float, 0, query.Distace);
            parameterList.addParameter("@PageSize", System.Data.SqlDbType.Int, 4, query.PageSize);
            parameterList.addParameter("@CurrentPage", System.Data.SqlDbType.Int, 4, query.CurrentPage);
            DataSet ds = new DataSet();
            DataSource.RunProc("Sales_CustomerClue_GetNearbyClueList", parameterList, ds);

            NSList<NearbyClueEntity> ccEntity = null;
            // Unlike the other paged lists in this class, this one returns null rather than an
            // empty list when the procedure does not return exactly two tables.
            if (ds.Tables.Count == 2)
            {
                ccEntity = new NSList<NearbyClueEntity>(new WyglClass.Tenement.CustomerInfo().DecryptPhoneForSales(ds.Tables[0]));
                // The total comes from the second table's first cell, while the page rows have
                // already been passed through DecryptPhoneForSales.
                ccEntity.RecodeCount = COSystemLib.Base.PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            }
            return ccEntity;
        }

        /// <summary>
        /// 销售线索走访情况趋势
        /// </summary>
        /// <returns></returns>
        public List<SalesClueVisiteTrendEntity> SalesClueVisiteTrend(VisiteTrendQuery query)
        {
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, COSystemLib.Ado.SystemUsers.UserID);
            parameterList.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 8, query.PrecinctID);
            parameterList.addParameter("@DateType", System.Data.SqlDbType.Int, 4, query.DateType);
            DataTable dt = new DataTable();
            DataSource.RunProc("Sales_CustomerClue_VisiteTrend", parameterList, dt);
            // Each row maps to one trend point; VisiteDate is formatted with CNullToDateString and
            // VisiteCount with CNullToInt. An empty table gives an empty list.
            List<SalesClueVisiteTrendEntity> daylist = (from row in dt.Rows.Cast<DataRow>()
                                                        select new SalesClueVisiteTrendEntity()
                                                        {
                                                            VisiteDate = PublicFuction.CNullToDateString(row["VisiteDate"]),
                                                            VisiteCount = PublicFuction.CNullToInt(row["VisiteCount"])
                                                        }).ToList();
            return daylist;
        }
        /// <summary>
        /// 销售线索走访个人排名
        /// </summary>
        /// <returns></returns>
        public NSList<SalesUserVisiteRankEntity> SalesUserVisiteRank(VisiteRankQuery query)
        {
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, COSystemLib.Ado.SystemUsers.UserID);
            parameterList.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 8, query.PrecinctID);
            parameterList.addParameter("@VisiteWay", System.Data.SqlDbType.Int, 4, query.VisiteWay);
            parameterList.addParameter("@BeginDate", System.Data.SqlDbType.VarChar, 10, query.BeginDate);
            parameterList.addParameter("@EndDate", System.Data.SqlDbType.VarChar, 10, query.EndDate);
            parameterList.addParameter("@PageSize", System.Data.SqlDbType.Int, 4, query.PageSize);
            parameterList.addParameter("@CurrentPage", System.Data.SqlDbType.Int, 4, query.CurrentPage);
            DataSet ds= new DataSet();
            DataSource.RunProc("Sales_CustomerClue_UserVisiteRank", parameterList,ds);
            // Starts from an empty list so that a result without exactly two tables still returns
            // a non-null list with no rows.
            NSList<SalesUserVisiteRankEntity> reEntity = new NSList<SalesUserVisiteRankEntity>();
            if (ds.Tables.Count == 2)
            {
                reEntity.RecodeCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
                // Rows are copied field by field; ConsultantName and PrecinctName use ToString,
                // which turns a database null into an empty string.
                foreach (DataRow dr in ds.Tables[0].Rows)
                {
                    SalesUserVisiteRankEntity entity =new SalesUserVisiteRankEntity();
                    entity.ConsultantID =PublicFuction.CNullToInt64( dr["ConsultantID"]);
                    entity.ConsultantName = dr["ConsultantName"].ToString();
                    entity.PrecinctID = PublicFuction.CNullToInt64(dr["PrecinctID"]);
                    entity.PrecinctName =dr["PrecinctName"].ToString();
                    entity.VisiteCount =PublicFuction.CNullToInt(dr["VisiteCount"]);
                    reEntity.Add(entity);
                }
            }
            return reEntity;
        }
        /// <summary>
        /// 销售线索走访团队排名
        /// </summary>
        /// <returns></returns>
        public NSList<SalesGroupVisiteRankEntity> SalesGroupVisiteRank(VisiteRankQuery query)
        {
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, COSystemLib.Ado.SystemUsers.UserID);
            parameterList.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 8, query.PrecinctID);
            parameterList.addParameter("@VisiteWay", System.Data.SqlDbType.Int, 4, query.VisiteWay);
            // Same as the personal ranking except for the TypeID filter, and the rows carry group
            // ids and names instead of consultant ones.
            parameterList.addParameter("@TypeID", System.Data.SqlDbType.Int, 4, PublicFuction.CNullToInt(query.TypeID));
            parameterList.addParameter("@BeginDate", System.Data.SqlDbType.VarChar, 10, query.BeginDate);
            parameterList.addParameter("@EndDate", System.Data.SqlDbType.VarChar, 10, query.EndDate);
            parameterList.addParameter("@PageSize", System.Data.SqlDbType.Int, 4, query.PageSize);
            parameterList.addParameter("@CurrentPage", System.Data.SqlDbType.Int, 4, query.CurrentPage);
            DataSet ds = new DataSet();
            DataSource.RunProc("Sales_CustomerClue_GroupVisiteRank", parameterList, ds);
            NSList<SalesGroupVisiteRankEntity> reEntity = new NSList<SalesGroupVisiteRankEntity>();
            if (ds.Tables.Count == 2)
            {
                reEntity.RecodeCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
                foreach (DataRow dr in ds.Tables[0].Rows)
                {
                    SalesGroupVisiteRankEntity entity = new SalesGroupVisiteRankEntity();
                    entity.GroupID = PublicFuction.CNullToInt64(dr["GroupID"]);
                    entity.GroupName = dr["GroupName"].ToString();
                    entity.PrecinctID = PublicFuction.CNullToInt64(dr["PrecinctID"]);
                    entity.PrecinctName = dr["PrecinctName"].ToString();
                    entity.VisiteCount = PublicFuction.CNullToInt(dr["VisiteCount"]);
                    reEntity.Add(entity);
                }
            }
            return reEntity;
        }
        /// <summary>
        /// 房号统计功能
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        public NSList<HouseLoanSumEntity> HouseLoanSum(HouseLoanSumQuery query)
        {
            // House statistics page whose rows are read differently for each BussinessType.
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, COSystemLib.Ado.SystemUsers.UserID);
            parameterList.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 8, query.PrecinctID);
            parameterList.addParameter("@BussinessType", System.Data.SqlDbType.Int, 4, query.BussinessType);
            parameterList.addParameter("@PageSize", System.Data.SqlDbType.Int, 4, query.PageSize);
            parameterList.addParameter("@CurrentPage", System.Data.SqlDbType.Int, 4, query.CurrentPage);
            DataSet ds = new DataSet();
            DataSource.RunProc("Sales_CustomerClue_HouseLoanSum", parameterList, ds);
            NSList<HouseLoanSumEntity> reEntity = new NSList<HouseLoanSumEntity>();

            if (ds.Tables.Count == 2)
            {
                reEntity.RecodeCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
                foreach (DataRow dr in ds.Tables[0].Rows)
                {
                    HouseLoanSumEntity entity = new HouseLoanSumEntity();
                    // Each entity carries the requested type back, and the count always comes from
                    // the LoanCount column.
                    entity.BussinessType = query.BussinessType;
                    entity.BussinessCount = PublicFuction.CNullToInt(dr["LoanCount"]);
                    // Type 1 groups by floor, so the BelongFloor text serves as both id and name.
                    if (query.BussinessType == 1)
                    {
                        string floorStr = dr["BelongFloor"].ToString();
                        entity.BussinessID = floorStr;
                        entity.BussinessName = floorStr;
                    }
                    else if (query.BussinessType == 2)
                    {
                        // Type 2 lists single houses by their ID and RoomDetailName.
                        entity.BussinessID = dr["ID"].ToString();
                        entity.BussinessName = dr["RoomDetailName"].ToString();
                    }
                    else if (query.BussinessType == 3)
                    {
                        // Type 3 groups by house type. For any other type the id and name stay
                        // unset while the count is still filled.
                        entity.BussinessID = dr["HouseType"].ToString();
                        entity.BussinessName = dr["HouseTypeName"].ToString();
                    }
                    reEntity.Add(entity);
                }
            }
            return reEntity;
        }
        /// <summary>
        /// 房号统计功能详情
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        public NSList<HouseLoanDetailEntity> HouseLoanDetail(HouseLoanDetailQuery query)
        {
            // The detail query takes BussinessID as text up to 20 characters, so a floor string
            // from HouseLoanSum type 1 and a numeric id from type 2 can both be passed back here.
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 8, query.PrecinctID);
            parameterList.addParameter("@BussinessID", System.Data.SqlDbType.VarChar, 20, query.BussinessID);
            parameterList.addParameter("@BussinessType", System.Data.SqlDbType.Int, 4, query.BussinessType);
            parameterList.addParameter("@PageSize", System.Data.SqlDbType.Int, 4, query.PageSize);
            parameterList.addParameter("@CurrentPage", System.Data.SqlDbType.Int, 4, query.CurrentPage);
            parameterList.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, COSystemLib.Ado.SystemUsers.UserID);
            DataSet ds = new DataSet();
            DataSource.RunProc("Sales_CustomerClue_HouseLoanDetail", parameterList, ds);
            NSList<HouseLoanDetailEntity> reEntity = new NSList<HouseLoanDetailEntity>();
            // With exactly two tables the list is rebuilt from the first table and takes its total
            // from the second; otherwise the empty list created above is returned.
            if (ds.Tables.Count == 2)
            {
                reEntity = new NSList<HouseLoanDetailEntity>(ds.Tables[0]);
                reEntity.RecodeCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            }
            return reEntity;
        }
        /// <summary>
        /// 看房再分析
        /// </summary>
        /// <returns></returns>
        public List<SalesConsultantAnalysisEntity> SalesConsultantAnalysis(ConsultantAnalysisQuery query)
        {
            // Viewing-analysis breakdown: each row becomes one name and count pair.
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, COSystemLib.Ado.SystemUsers.UserID);
            parameterList.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 8, query.PrecinctID);
            parameterList.addParameter("@TypeID", System.Data.SqlDbType.Int, 4, query.TypeID);
            DataTable dt = new DataTable();
            DataSource.RunProc("Sales_ConsultantAnalysis", parameterList, dt);
            List<SalesConsultantAnalysisEntity> daylist = (from row in dt.Rows.Cast<DataRow>()
                                                           select new SalesConsultantAnalysisEntity()
                                                           {
                                                               ItemName = row["ItemName"].ToString(),
                                                               ItemCount = PublicFuction.CNullToInt(row["ItemCount"])
                                                           }).ToList();
            return daylist;
        }
        /// <summary>
        /// 跟进顾问列表
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        public NSList<CareConsultantEntity> GetCareConsultantList(CareConsultantQuery query)
        {
            // Follow-up consultant page; DateType passes through CNullToInt and the name filter is
            // sent as text of up to 200 characters.
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 8, query.PrecinctID);
            parameterList.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, COSystemLib.Ado.SystemUsers.UserID);
            parameterList.addParameter("@TypeID", System.Data.SqlDbType.Int, 4, query.TypeID);
            parameterList.addParameter("@DateType", System.Data.SqlDbType.Int, 4, PublicFuction.CNullToInt(query.DateType));
            parameterList.addParameter("@QueryUserName", System.Data.SqlDbType.VarChar, 200, query.QueryUserName);
            parameterList.addParameter("@PageSize", System.Data.SqlDbType.Int, 4, query.PageSize);
            parameterList.addParameter("@CurrentPage", System.Data.SqlDbType.Int, 4, query.CurrentPage);
            DataSet ds = new DataSet();
            DataSource.RunProc("Sales_CareConsultant", parameterList, ds);
            NSList<CareConsultantEntity> reEntity = new NSList<CareConsultantEntity>();
            if (ds.Tables.Count == 2)
            {
                reEntity = new NSList<CareConsultantEntity>(ds.Tables[0]);
                reEntity.RecodeCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            }
            return reEntity;
        }
        /// <summary>
        /// 查询完成度排名
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        public NSList<ClueCompleteRateEntity> QueryClueCompleteRate(ClueCompleteQuery query)
        {
            // Completion-rate ranking page, with the same two-table handling as the lists above.
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 8, query.PrecinctID);
            parameterList.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, COSystemLib.Ado.SystemUsers.UserID);
            parameterList.addParameter("@TypeID", System.Data.SqlDbType.Int, 4, query.TypeID);
            parameterList.addParameter("@PageSize", System.Data.SqlDbType.Int, 4, query.PageSize);
            parameterList.addParameter("@CurrentPage", System.Data.SqlDbType.Int, 4, query.CurrentPage);
            DataSet ds = new DataSet();
            DataSource.RunProc("Sales_CustomerClue_CompleteRate", parameterList, ds);
            NSList<ClueCompleteRateEntity> reEntity = new NSList<ClueCompleteRateEntity>();
            if (ds.Tables.Count == 2)
            {
                reEntity = new NSList<ClueCompleteRateEntity>(ds.Tables[0]);
                reEntity.RecodeCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            }
            return reEntity;
        }
        /// <summary>
        /// 查询APP登陆详情
        /// </summary>
        /// <returns></returns>
        public NSList<MobileOnlineDetailEntity> MobileOnlineDetail(MobileOnlineDetailQuery query)
        {
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 8, query.PrecinctID);
            parameterList.addParameter("@QueryUserName", System.Data.SqlDbType.VarChar, 200, query.KeyName);
            // Two user ids are sent: @QueryUserID filters by the user in the query, while @UserID
            // is the session user making the request.
            parameterList.addParameter("@QueryUserID", System.Data.SqlDbType.BigInt, 4, query.UserID);
            parameterList.addParameter("@BeginDate", System.Data.SqlDbType.VarChar, 10, query.BeginDate);
            parameterList.addParameter("@EndDate", System.Data.SqlDbType.VarChar, 10, query.EndDate);
            parameterList.addParameter("@PageSize", System.Data.SqlDbType.Int, 4, query.PageSize);
            parameterList.addParameter("@CurrentPage", System.Data.SqlDbType.Int, 4, query.CurrentPage);
            parameterList.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, COSystemLib.Ado.SystemUsers.UserID);
            DataSet ds = new DataSet();
            DataSource.RunProc("Sales_MobileOnlineDetail_Search", parameterList, ds);
            NSList<MobileOnlineDetailEntity> reEntity = new NSList<MobileOnlineDetailEntity>();
            if (ds.Tables.Count == 2)
            {
                reEntity = new NSList<MobileOnlineDetailEntity>(ds.Tables[0]);
                reEntity.RecodeCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            }
            return reEntity;
        }
        /// <summary>
        /// APP登陆汇总
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        public NSList<MobileOnlineSumEntity> MobileOnlineSum(MobileOnlineDetailQuery query)
        {
            // Takes the same query type and parameters as MobileOnlineDetail but calls the summary
            // procedure and maps to summary entities.
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 8, query.PrecinctID);
            parameterList.addParameter("@QueryUserName", System.Data.SqlDbType.VarChar, 200, query.KeyName);
            parameterList.addParameter("@QueryUserID", System.Data.SqlDbType.BigInt, 4, query.UserID);
            parameterList.addParameter("@BeginDate", System.Data.SqlDbType.VarChar, 10, query.BeginDate);
            parameterList.addParameter("@EndDate", System.Data.SqlDbType.VarChar, 10, query.EndDate);
            parameterList.addParameter("@PageSize", System.Data.SqlDbType.Int, 4, query.PageSize);
            parameterList.addParameter("@CurrentPage", System.Data.SqlDbType.Int, 4, query.CurrentPage);
            parameterList.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, COSystemLib.Ado.SystemUsers.UserID);
            DataSet ds = new DataSet();
            DataSource.RunProc("Sales_MobileOnlineSum_Search", parameterList, ds);
            NSList<MobileOnlineSumEntity> reEntity = new NSList<MobileOnlineSumEntity>();
            if (ds.Tables.Count == 2)
            {
                reEntity = new NSList<MobileOnlineSumEntity>(ds.Tables[0]);
                reEntity.RecodeCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            }
            return reEntity;
        }
        /// <summary>
        /// 客户数量的指标
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        public List<CustomerCountIndexSumEntity> MobileSalesCustomerCountIndexSumQuery(CustomerCountIndexSumQuery query)
        {
            ParameterList parameterlist = new ParameterList();

            // Project, group and consultant ids narrow the customer counts; @OpUserID carries the
            // session user.
            parameterlist.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, query.PrecinctID);
            parameterlist.addParameter("@GroupID", System.Data.SqlDbType.BigInt, 0, query.GroupID);
            parameterlist.addParameter("@ConsultantID", System.Data.SqlDbType.BigInt, 0, query.ConsultantID);
            parameterlist.addParameter("@IndexType", System.Data.SqlDbType.Int, 0, query.IndexType);
            parameterlist.addParameter("@StatisticsBeginDate", System.Data.SqlDbType.VarChar, 20, query.StatisticsBeginDate);
            parameterlist.addParameter("@StatisticsEndDate", System.Data.SqlDbType.VarChar, 20, query.StatisticsEndDate);
            parameterlist.addParameter("@OpUserID", SqlDbType.BigInt, 0, COSystemLib.Ado.SystemUsers.UserID);
            DataTable dt = new DataTable();
            DataSource.RunProc("Sales_MobileSalesCustomerCount_IndexSum", parameterlist, dt);
            // Each row becomes a type with its new and tracked counts; TypeID is kept as text.
            List<CustomerCountIndexSumEntity> daylist = (from row in dt.Rows.Cast<DataRow>()
                                                         select new CustomerCountIndexSumEntity()
                                                         {
                                                             TypeID = row["TypeID"].ToString(),
                                                             TypeName = row["TypeName"].ToString(),
                                                             NewCount = PublicFuction.CNullToInt(row["NewCount"]),
                                                             TrackCount = PublicFuction.CNullToInt(row["TrackCount"])
                                                         }).ToList();

            return daylist;
        }
        /// <summary>
        /// 房源分析排名
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        public List<HouseAnalysisEntity> MobileSalesHouseAnalysisQuery(HouseAnalysisQuery query)
        {
            ParameterList parameterlist = new ParameterList();

            // The same parameters go to either analysis procedure; HouseType is text of up to 10
            // characters.
            parameterlist.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, query.PrecinctID);
            parameterlist.addParameter("@IndexType", System.Data.SqlDbType.Int, 0, query.IndexType);
            parameterlist.addParameter("@HouseType", System.Data.SqlDbType.VarChar, 10, query.HouseType);
            parameterlist.addParameter("@UserID", SqlDbType.BigInt, 0, COSystemLib.Ado.SystemUsers.UserID);
            DataTable dt = new DataTable();

            //售楼系总月指标房源分析（销控户型统计）Sales_MobileSalesSalesHouse_Analysis
            //销控户型统计）Sales_MobileSalesStockHouse_Analysis
            if (query.StatisticsType == 1)
            {
                // StatisticsType 1 picks the sales house analysis; any other value, including 0,
                // picks the stock analysis.
                DataSource.RunProc("Sales_MobileSalesSalesHouse_Analysis", parameterlist, dt);
            }
            else
            {
                DataSource.RunProc("Sales_MobileSalesStockHouse_Analysis", parameterlist, dt);
            }
            // Both procedures are expected to return the same four columns, since one mapping
            // reads them.
            List<HouseAnalysisEntity> daylist = (from row in dt.Rows.Cast<DataRow>()
                                                 select new HouseAnalysisEntity()
                                                 {
                                                     TypeID = row["TypeID"].ToString(),
                                                     TypeName = row["TypeName"].ToString(),
                                                     Count = PublicFuction.CNullToInt(row["Count"]),
                                                     Amount =PublicFuction.CNullToInt( row["Amount"])

                                                 }).ToList();

            return daylist;

        }
        /// <summary>
        /// 顾询排名
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        public List<IndexConsultantRankEntity> MobileSalesIndexConsultantRankQuery(IndexConsultantRankQuery query)
        {
            ParameterList parameterlist = new ParameterList();

            // Consultant ranking for a project and period type; the session user is sent as
            // @UserID.
            parameterlist.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, query.PrecinctID);
            parameterlist.addParameter("@DateType", System.Data.SqlDbType.Int, 0, query.DateType);
            parameterlist.addParameter("@TypeID", System.Data.SqlDbType.Int, 0, query.TypeID);
            parameterlist.addParameter("@UserID", SqlDbType.BigInt, 0, COSystemLib.Ado.SystemUsers.UserID);
            DataTable dt = new DataTable();

            DataSource.RunProc("Sales_MobileSalesIndex_ConsultantRank", parameterlist, dt);
            // ConsultantID and ConsultantName become ID and Name; CompletionRate is read as a
            // decimal, Goal and Complete as integers.
            List<IndexConsultantRankEntity> daylist = (from row in dt.Rows.Cast<DataRow>()
                                                       select new IndexConsultantRankEntity()
                                                       {
                                                           ID =PublicFuction.CNullToInt64( row["ConsultantID"]),
                                                           Name = row["ConsultantName"].ToString(),
                                                           Goal =  PublicFuction.CNullToInt(row["Goal"]),
                                                           Complete = PublicFuction.CNullToInt(row["Complete"]),
                                                           CompletionRate = PublicFuction.CNullToDec(row["CompletionRate"])

                                                       }).ToList();

            return daylist;
        }
        /// <summary>
        /// 查询小定表签约
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        public NSList<MobileSmallReserveEntity> MobileSmallReserveQuery(MobileSmallReserveQueryEntity query)
        {

            ParameterList parameterlist = new ParameterList();

            // Small-reserve search page; its date bounds bind to @BeginDate and @EndDate even
            // though the query properties carry SmallReserve in their names.
            parameterlist.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, query.PrecinctID);
            parameterlist.addParameter("@HouseCustomerName", System.Data.SqlDbType.VarChar, 200, query.HouseCustomerName);
            parameterlist.addParameter("@BStatus", System.Data.SqlDbType.VarChar, 50, query.BStatus);
            parameterlist.addParameter("@IsSubmitCheck", System.Data.SqlDbType.VarChar, 50, query.IsSubmitCheck);
            parameterlist.addParameter("@BusinessUserID", System.Data.SqlDbType.BigInt, 0, query.BusinessUserID);
            parameterlist.addParameter("@BeginDate", System.Data.SqlDbType.VarChar, 10, query.BeginSmallReserveDate);
            parameterlist.addParameter("@EndDate", System.Data.SqlDbType.VarChar, 10, query.EndSmallReserveDate);
            parameterlist.addParameter("@SearchSource", System.Data.SqlDbType.Int, 0, query.SearchSource);
            parameterlist.addParameter("@PageSize", System.Data.SqlDbType.Int, 0, query.PageSize);
            parameterlist.addParameter("@PageIndex", System.Data.SqlDbType.Int, 0, query.PageIndex);
            parameterlist.addParameter("@UserID", SqlDbType.Int, 0, COSystemLib.Ado.SystemUsers.UserID);
            DataSet ds = new DataSet();
            DataSource.RunProc("Sales_MobileSmallReserve_Search", parameterlist, ds);
            NSList<MobileSmallReserveEntity> reEntity = new NSList<MobileSmallReserveEntity>();
            // Same two-table pattern as the lists above: the page from the first table, the total
            // from the second.
            if (ds.Tables.Count == 2)
            {
                reEntity = new NSList<MobileSmallReserveEntity>(ds.Tables[0]);
                reEntity.RecodeCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            }
            return reEntity;

        }
        /// <summary>
        /// 查询款项
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        public NSList<MobilePaidEntity> MobilePaidQuery(MobilePaidQueryEntity query)
        {

            ParameterList parameterlist = new ParameterList();

            // Payment search page filtered by customer or house name, charge type, check state and
            // date window.
            parameterlist.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, query.PrecinctID);
            parameterlist.addParameter("@HouseCustomerName", System.Data.SqlDbType.VarChar, 200, query.HouseCustomerName);
            parameterlist.addParameter("@ChargeType", System.Data.SqlDbType.VarChar, 50, query.ChargeType);
            parameterlist.addParameter("@IsCheck", System.Data.SqlDbType.VarChar, 50, query.IsCheck);
            parameterlist.addParameter("@BeginDate", System.Data.SqlDbType.VarChar, 10, query.BeginDate);
            parameterlist.addParameter("@EndDate", System.Data.SqlDbType.VarChar, 10, query.EndDate);
            parameterlist.addParameter("@SearchSource", System.Data.SqlDbType.Int, 0, query.SearchSource);
            parameterlist.addParameter("@PageSize", System.Data.SqlDbType.Int, 0, query.PageSize);
            parameterlist.addParameter("@PageIndex", System.Data.SqlDbType.Int, 0, query.PageIndex);
            parameterlist.addParameter("@UserID", SqlDbType.Int, 0, COSystemLib.Ado.SystemUsers.UserID);
            DataSet ds = new DataSet();
            DataSource.RunProc("Sales_MobilePaid_Search", parameterlist, ds);
            NSList<MobilePaidEntity> reEntity = new NSList<MobilePaidEntity>();
            if (ds.Tables.Count == 2)
            {
                reEntity = new NSList<MobilePaidEntity>(ds.Tables[0]);
                reEntity.RecodeCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            }
            return reEntity;

        }

        /// <summary>
        /// 款项详情
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public List<MobilePaidDetailEntity> GetPaidDetail(long id)
        {
            // One payment with readable labels. Charge type 5 has its period 1 to 5 appended to
            // the type name, and other periods add nothing. IsCheck 1 and 2 get their own labels
            // and anything else counts as unchecked. The business user comes from the contract
            // when ContractID is positive, otherwise from the reserve. IsCanCheck is 1 only when
            // the payment is not yet checked and one of the user's roles holds the fixed menu
            // right.
            string sql = @"
            select a.ID as PaymentID,c.CustomerName,e.HouseName, 
            case when a.ChargeType = '5' then f.ParamValueName + '-' +  
                case when g.Periods = 1 then '一期'   
                    when g.Periods = 2 then '二期'  
                    when g.Periods = 3 then '三期'  
                    when g.Periods = 4 then '四期'  
                    when g.Periods = 5 then '五期'  
                else '' end  
            else f.ParamValueName end as ChargeTypeName,isnull(l.SubjectName,'') as SubjectName,
            a.ChargePaid,a.BillNum,Convert(varchar(10),a.RealDoDate,120) as RealDoDate,d.UserName as DealUserName,
            case when a.IsCheck = 1 then '已复核' when a.IsCheck = 2 then '已退回' else '未复核' end as IsCheckName,
            case when a.ContractID > 0 then u1.UserName else u2.UserName end as BusinessUserName,
            a.Remark,a.SquareTypeID,ISNULL(p1.ParamValueName,'') as SquareTypeName
            ,a.BankAccountValue,ISNULL(p2.ParamValueName,'') as BankAccountName,a.PrecinctID
            ,case when a.IsCheck <> 1 and exists (select 1 from System_RoleRight s1 inner join System_RoleUser s2 on s1.RoleID= s2.RoleID
			            where s2.UserID = @UserID and s1.MenuID = '30354305'
		            )
	              then 1 else 0 end as IsCanCheck
            from Sales_Charge_ChargePayment a   
            left join Wygl_Tenement_CustomerInfo c on c.ID = a.CustomerID 
            left join Crm_HouseInfo e on e.ID = a.HouseID  
            left join System_ParamValue f on f.ParamValue = a.ChargeType and  f.ParamTypeID = '25051510'  
            left join Sales_Charge_ShouldChargeDetail g on g.ID = a.ShouldChargeDetailID  
            left join Wygl_Charge_SysSubject l on l.SubjectCode = a.SubjectCode 
            left join System_Users d on d.UserID = a.DealUserID  
            left join Sales_Contract sc on sc.ID = a.ContractID
            left join Sales_Reserve sr on sr.ID = a.ReserveID   
            left join System_Users u1 on u1.UserID = sc.ContractUserID  
            left join System_Users u2 on u2.UserID = sr.ReserveUserID  
            left join System_ParamValue p1 on p1.ParamTypeID = '30350002' and p1.ParamValue = a.SquareTypeID
            left join System_ParamValue p2 on p2.ParamTypeID = '25051530' and p2.ParamValue = a.BankAccountValue
            where a.ID =  @ID";

            DataTable dt = new DataTable();

            ParameterList parameterlist = new ParameterList();
            // @UserID is the session user and decides IsCanCheck; @ID selects the payment.
            parameterlist.addParameter("@ID", SqlDbType.BigInt, 0, id);
            parameterlist.addParameter("@UserID", SqlDbType.Int, 0, COSystemLib.Ado.SystemUsers.UserID);
            DataSource.Query(sql, parameterlist, dt);

            // An unknown id gives an empty list; a found id gives one entry unless the joins
            // multiply rows.
            List<MobilePaidDetailEntity> daylist = (from row in dt.Rows.Cast<DataRow>()
                                                    select new MobilePaidDetailEntity()
                                                    {
                                                        HouseName = row["HouseName"].ToString(),
                                                        CustomerName = row["CustomerName"].ToString(),
                                                        ChargeTypeName = row["ChargeTypeName"].ToString(),
                                                        SubjectName = row["SubjectName"].ToString(),
                                                        ChargePaid = PublicFuction.CNullToDec(row["ChargePaid"]),
                                                        BillNum = row["BillNum"].ToString(),
                                                        RealDoDate = row["RealDoDate"].ToString(),
                                                        DealUserName = row["DealUserName"].ToString(),
                                                        IsCheckName = row["IsCheckName"].ToString(),
                                                        BusinessUserName = row["BusinessUserName"].ToString(),
                                                        Remark = row["Remark"].ToString(),
                                                        ID = PublicFuction.CNullToInt64(row["PaymentID"]),
                                                        SquareTypeID = row["SquareTypeID"].ToString(),
                                                        SquareTypeName = row["SquareTypeName"].ToString(),
                                                        BankAccountValue = row["BankAccountValue"].ToString(),
                                                        BankAccountName = row["BankAccountName"].ToString(),
                                                        IsCanCheck =PublicFuction.CNullToInt( row["IsCanCheck"]),
                                                        PrecinctID = PublicFuction.CNullToInt64(row["PrecinctID"])
                                                    }).ToList();

            return daylist;
        }

        /// <summary>
        /// 合同应收款项
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public DataTable GetContractShouldChargeList(long id)
        {
            // Should-charge lines for one contract, with ChargeType remapped to display order: 6
            // becomes 1, 3 becomes 2, 4 becomes 3, 7 becomes 4, and type 5 with periods 1 to 5
            // becomes 5 to 9; anything else is 0. Type 5 takes its period label as the name, and
            // the other types take the parameter value name. The ContractID > 0 condition means an
            // id of 0 or below returns no rows.
            string sql = @"
            select  case when a.ChargeType = '6' then 1
              when a.ChargeType = '3' then 2
              when a.ChargeType = '4' then 3
              when a.ChargeType = '7' then 4
              when a.ChargeType = '5' and  a.Periods = 1 then 5
              when a.ChargeType = '5' and  a.Periods = 2 then 6
              when a.ChargeType = '5' and  a.Periods = 3 then 7
              when a.ChargeType = '5' and  a.Periods = 4 then 8
              when a.ChargeType = '5' and  a.Periods = 5 then 9
              else 0 end as ChargeType,
            case when a.ChargeType = '5' then  
	            case when a.Periods = 1 then '一期款'   
		            when a.Periods = 2 then '二期款'  
		            when a.Periods = 3 then '三期款'  
		            when a.Periods = 4 then '四期款'  
		            when a.Periods = 5 then '五期款'  
	            else '' end  
            else p1.ParamValueName end as ChargeTypeName,a.ShouldChargeSum,a.ShouldPaidDate as ShouldChargeDate
            from Sales_Charge_ShouldChargeDetail a
            left join System_ParamValue p1 on p1.ParamValue = a.ChargeType and  p1.ParamTypeID = '25051510'  
            where a.ContractID = " + id + " and a.ContractID > 0 order by a.ID ";


            DataTable dt = new DataTable();
            // The contract id is embedded as a number in the SQL text, so no parameters are
            // passed.
            DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// app登录记录
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        public ReturnCode UserOnlineLog(UserOnlineLogQuery query)
        {
            // Records one app login or online event for the session user with the given TypeID.
            string sql = @"INSERT INTO System_App_OnlineLog(UserID, TypeID) VALUES(@UserID, @TypeID)";
            ParameterList parameterlist = new ParameterList();

            parameterlist.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, COSystemLib.Ado.SystemUsers.UserID);
            parameterlist.addParameter("@TypeID", System.Data.SqlDbType.BigInt, 8, query.TypeID);
            return DataSource.Execute(sql, parameterlist);
        }


        public List<ClueMapEntity> ClueMapInfo(long precinctid,int TypeID)
        {

            ParameterList parameterlist = new ParameterList();
            parameterlist.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, COSystemLib.Ado.SystemUsers.UserID);
            // TypeID is already an int; the CNullToInt call leaves it as it is.
            parameterlist.addParameter("@TypeID", System.Data.SqlDbType.Int, 0, PublicFuction.CNullToInt(TypeID));
            parameterlist.addParameter("@Precinctid", System.Data.SqlDbType.BigInt, 8, precinctid);
            DataTable dt = new DataTable();

            DataSource.RunProc("Sales_App_ClueMap", parameterlist, dt);
            // The procedure's table is turned into an NSList and returned as the declared List
            // type.
            return new NSList<ClueMapEntity>(dt);
        }

        /// <summary>
        /// 获取房源的文件ID
        /// </summary>
        /// <returns></returns>
        public long GetHouseImageFileID(long houseid)
        {
            // Returns the house's image file id, creating one on first use; a missing house gives
            // 0.
            string sql = "SELECT ImageFileID FROM CRM_HouseInfo WHERE ID = " + houseid;
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            long imageFileID = 0;
            // The id is read and possibly created only when exactly one house row matches; no row
            // leaves imageFileID at 0 and writes nothing.
            if (dt.Rows.Count == 1)
            {
                imageFileID = PublicFuction.CNullToInt64(dt.Rows[0][0]);
                // A stored 0 or null means no file group yet, so a new id is taken from
                // SystemFile.getFileId and saved on the house; later calls then return that saved
                // id.
                if (imageFileID == 0)
                {
                    imageFileID = new COSystemLib.Ado.SystemFile().getFileId();
                    sql = "UPDATE CRM_HouseInfo SET ImageFileID = " + imageFileID + "  WHERE ID = " + houseid;
                    // The result of this update is not checked; the new id is returned either way.
                    DataSource.Execute(sql, null);
                }
            }
            return imageFileID;
        }

        /// <summary>
        /// 房源的文件ID
        /// </summary>
        /// <returns></returns>
        public List<UrlEntity> GetHouseImageFileList(long houseid)
        {
            // Lists the URLs of every file under the house's image file id; a house with no files,
            // or none yet assigned, gives an empty list.
            string sql = "SELECT URL FROM Crm_HouseInfo a JOIN System_File b ON a.ImageFileID = b.FileID WHERE a.ID = " + houseid;
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            List<UrlEntity> imageFileList = new List<UrlEntity>();


            imageFileList = (from u in dt.Rows.Cast<DataRow>()
                             select new UrlEntity()
                             {
                                 Url = u["URL"].ToString()
                             }).ToList();
            return imageFileList;
        }

        /// <summary>
        ///客户到访方式统计
        /// </summary>
        /// <returns></returns>
        public DataTable MobileSalesCustomerVisiteWaySum(CustomerVisiteWaySumQuery query)
        {

            // Visit-way statistics for one project and date window, returned as the procedure's
            // DataTable.
            DataTable ds = new DataTable();
            ParameterList parameterlist = new ParameterList();
            parameterlist.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, query.PrecinctID);
            parameterlist.addParameter("@TypeID", System.Data.SqlDbType.Int, 0, query.TypeID);
            parameterlist.addParameter("@BeginDate", System.Data.SqlDbType.VarChar, 0, query.BeginDate);
            parameterlist.addParameter("@EndDate", System.Data.SqlDbType.VarChar, 0, query.EndDate);
            parameterlist.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, COSystemLib.Ado.SystemUsers.UserID);
            DataSource.RunProc("Sales_MobileSalesCustomer_VisiteWaySum", parameterlist, ds);
            return ds;
        }

        /// <summary>
        ///客户到访方式项目排名
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        public DataSet MobileSalesCustomerVisiteWayPrecinctRank(CustomerVisiteWayPrecinctRankQuery query)
        {
            DataSet ds = new DataSet();
            ParameterList parameterlist = new ParameterList();
            parameterlist.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, query.PrecinctID);
            parameterlist.addParameter("@TypeID", System.Data.SqlDbType.Int, 0, query.TypeID);
            parameterlist.addParameter("@BeginDate", System.Data.SqlDbType.VarChar, 0, query.BeginDate);
            parameterlist.addParameter("@EndDate", System.Data.SqlDbType.VarChar, 0, query.EndDate);
            // VisiteWayID is sent as text after CNullToStr, so a missing value goes through that
            // conversion rather than binding null directly.
            parameterlist.addParameter("@VisiteWayID", System.Data.SqlDbType.VarChar, 10, PublicFuction.CNullToStr(query.VisiteWayID));
            parameterlist.addParameter("@PageSize", System.Data.SqlDbType.Int, 0, query.PageSize);
            parameterlist.addParameter("@CurrentPage", System.Data.SqlDbType.Int, 0, query.CurrentPage);
            parameterlist.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, COSystemLib.Ado.SystemUsers.UserID);
            DataSource.RunProc("Sales_MobileSalesCustomerVisiteWay_PrecinctRank", parameterlist, ds);
            return ds;
        }
        //获取文件列表

        public DataTable GetFileList(Int64 FileID)
        {
            // Lists every file row in one file group ordered by ID; the FileID > 0 condition makes
            // 0 or negative ids return nothing.
            string sql = @"
           select * from System_File
           where FileID = " + FileID + " and FileID > 0 order by ID asc";

            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }
        //删除临时文件
        public ReturnCode DeleteUnSaveFile(long UserID)
        {
            // Removes rows still marked with FileID -1 that this user created, which are files not
            // yet attached to a group.
            string sql = "Delete from System_File where FileID = -1 and CreateUserID = @UserID";

            ParameterList parameterlist = new ParameterList();
            parameterlist.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, UserID);


            return DataSource.Execute(sql, parameterlist);
        }

        //删除文件
        public ReturnCode DeleteFile(DeleteFileQuery qe, Int64 UserID)
        {
            // A positive ID deletes that single row by its ID alone. Otherwise the row must match
            // the file group, the file name and the creating user together, so a caller can only
            // remove a not-yet-saved file by name when it is their own.
            string sql = @"if(@ID > 0) 
begin 
      Delete from System_File where ID = @ID and ID > 0 
end 
else 
begin 
     Delete from System_File where FileID = @FileID and FileName=@FileName and CreateUserID = @UserID 
end 
";

            ParameterList parameterlist = new ParameterList();
            parameterlist.addParameter("@ID", System.Data.SqlDbType.BigInt, 8, qe.ID);
            parameterlist.addParameter("@FileID", System.Data.SqlDbType.BigInt, 8, qe.FileID);
            parameterlist.addParameter("@FileName", System.Data.SqlDbType.VarChar, 500, PublicFuction.CNullToStr(qe.FileName));
            parameterlist.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, UserID);
            return DataSource.Execute(sql, parameterlist);
        }

        /// <summary>
        /// 判断是否是内部员工
        /// </summary>
        /// <param name="MobilePhone"></param>
        /// <returns></returns>
        public DataTable JudgeIsStaff(string MobilePhone)
        {

            // Finds the active user with the lowest UserID whose mobile phone contains the given
            // text anywhere; a partial number such as four digits can match several users, and
            // only the first by UserID is returned.
            string sql = @"
            select top 1 UserID,UserName,Account,MobilePhone 
            from System_Users 
            where UserStatus = 1 and MobilePhone like '%'+@MobilePhone+'%'
            order by UserID  
            ";


            ParameterList parameterlist = new ParameterList();
            // The phone goes through CNullToStr before binding and is matched as typed, without
            // EncryptPhoneForSales.
            parameterlist.addParameter("@MobilePhone", System.Data.SqlDbType.VarChar, 500, PublicFuction.CNullToStr(MobilePhone));
            DataTable dt = new DataTable();
            DataSource.Query(sql, parameterlist, dt);
            return dt;

        }

        /// <summary>
        /// 增加页面浏览量
        /// </summary>
        /// <param name="PageID"></param>
        /// <param name="PageName"></param>
        /// <returns></returns>
        public ReturnCode AddPageView(int PageID, string PageName)
        {
            // Page-view counting is left to the procedure; this only passes page id, name and
            // session user.
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@PageID", System.Data.SqlDbType.Int, 0, PageID);
            parameterList.addParameter("@PageName", System.Data.SqlDbType.NVarChar, 100, PageName);
            parameterList.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, COSystemLib.Ado.SystemUsers.UserID);
            return DataSource.RunProc("Sales_MobilePageView_Add", parameterList);
        }

        /// <summary>
        /// 系统消息（日报）
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        public DataTable MobileSalesMsgDaily(MobilePrecinctQueryEntity query)
        {
            // Daily message data for the session user and one project.
            DataTable dt = new DataTable();

            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, COSystemLib.Ado.SystemUsers.UserID);
            parameterList.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, query.PrecinctID);
            DataSource.RunProc("Sales_MobileSalesMsgDaily", parameterList, dt);
            return dt;
        }

        /// <summary>
        /// 手机跨项目查询
        /// </summary>
        /// <param name="MobilePhone"></param>
        /// <returns></returns>
        public List<CustomerByPhoneInPrecinctEntity> GetCustomerByPhoneInPrecinct(string MobilePhone)
        {
            // The project list comes from one System_ParamValue row as comma-separated ids, split
            // with f_splitstr. When that row is missing the list becomes an empty string, which
            // matches no project, so the query returns nothing. The phone is matched against both
            // mobile columns of the clue.
            string sql = @"
declare @PrecinctIDList varchar(500)
select @PrecinctIDList = ParamValue from System_ParamValue where ParamTypeID = '2505' and ParamValueID = 50

if(@PrecinctIDList is null)
begin
	set @PrecinctIDList = ''
end
 
SELECT a.ClueName,b.UserName,convert(varchar(10),a.CreateDate,120) as CreateDate
,convert(varchar(10),a.LastVisitedDate,120) as LastVisitedDate
,c.HouseName as PrecinctName
FROM dbo.Sales_CustomerClue a with(nolock) 
left JOIN System_Users b with(nolock) on a.ConsultantID =b.UserID
left join crm_houseinfo c with(nolock) on c.ID = a.PrecinctID
WHERE PrecinctID in (SELECT F1 FROM dbo.f_splitstr(@PrecinctIDList,',')) and PrecinctID > 0
AND (CustomerMPhone=@MobilePhone OR CustomerMPhone2=@MobilePhone)";
            ParameterList parameterList = new ParameterList();
            // Clue phones are stored in the EncryptPhoneForSales form, so the lookup value is
            // passed through it first.
            parameterList.addParameter("@MobilePhone", System.Data.SqlDbType.VarChar, 0, new WyglClass.Tenement.CustomerInfo().EncryptPhoneForSales(MobilePhone));
            DataTable dt = new DataTable();
            DataSource.Query(sql, parameterList, dt);

            // Each matching clue becomes one entry with its consultant, project name and dates as
            // yyyy-mm-dd strings.
            List<CustomerByPhoneInPrecinctEntity> daylist = (from row in dt.Rows.Cast<DataRow>()
                                                             select new CustomerByPhoneInPrecinctEntity()
                                                             {
                                                                 ClueName = PublicFuction.CNullToStr(row["ClueName"]),
                                                                 UserName = PublicFuction.CNullToStr(row["UserName"]),
                                                                 CreateDate = PublicFuction.CNullToStr(row["CreateDate"]),
                                                                 LastVisitedDate = PublicFuction.CNullToStr(row["LastVisitedDate"]),
                                                                 PrecinctName = PublicFuction.CNullToStr(row["PrecinctName"])
                                                             }).ToList();
            return daylist;
        }

        /// <summary>
        /// 获取多项目多组织新加接口
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        public List<SalesPrecinctEntity> GetSalesPrecinct(SalesPrecinctQuery query)
        {
            // Lists the ResKind 1 houses with their clue validity days. The date bounds compare
            // the yyyy-mm-dd text of LastUpdateDateTime with the inputs as strings, so inputs must
            // use that form, and an empty string turns that bound off.
            string sql = @"
            select a.ID as PrecinctID,a.HouseName as PrecinctName,b.BeforeOpenClueValidDay,b.AfterOpenClueValidDay
            ,b.ChannelBeforeOpenClueValidDay,b.ChannelAfterOpenClueValidDay
            from crm_houseinfo a with(nolock) 
            left join Wygl_Res_Precinct b with(nolock) on a.ID = b.HouseID
            where a.reskind=1
            and (CONVERT(varchar(10),a.LastUpdateDateTime,120) >=@BeginDate or @BeginDate = '')
            and (CONVERT(varchar(10),a.LastUpdateDateTime,120) <=@EndDate or @EndDate = '')
            order by a.ID Desc
            ";

            ParameterList parameterlist = new ParameterList();
            // CNullToStr is applied so that the empty-string checks in the SQL can take effect for
            // a missing date.
            parameterlist.addParameter("@BeginDate", System.Data.SqlDbType.VarChar, 50, PublicFuction.CNullToStr(query.BeginDate));
            parameterlist.addParameter("@EndDate", System.Data.SqlDbType.VarChar, 50, PublicFuction.CNullToStr(query.EndDate));
            DataTable dt = new DataTable();

            DataSource.Query(sql, parameterlist, dt);

            List<SalesPrecinctEntity> daylist = (from row in dt.Rows.Cast<DataRow>()
                                                         select new SalesPrecinctEntity()
                                                         {
                                                            // Projects without a Wygl_Res_Precinct row still
                                                            // appear; their validity day columns are null and go
                                                            // through CNullToInt.
                                                            PrecinctID = PublicFuction.CNullToInt64(row["PrecinctID"]),
                                                            PrecinctName = PublicFuction.CNullToStr(row["PrecinctName"]),
                                                            BeforeOpenClueValidDay = PublicFuction.CNullToInt(row["BeforeOpenClueValidDay"]),
                                                            AfterOpenClueValidDay = PublicFuction.CNullToInt(row["AfterOpenClueValidDay"]),
                                                            ChannelBeforeOpenClueValidDay = PublicFuction.CNullToInt(row["ChannelBeforeOpenClueValidDay"]),
                                                            ChannelAfterOpenClueValidDay = PublicFuction.CNullToInt(row["ChannelAfterOpenClueValidDay"])

                                                         }).ToList();
            return daylist;
        }

        /// <summary>
        /// 根据组织
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        public List<SalesConsultantEntity> GetSalesConsultant(SalesConsultantQuery query)
        {
            // Consultant assignments per project; PrecinctID 0 lists every project, and the date
            // bounds work as in GetSalesPrecinct.
            string sql = @"
            select a.PrecinctID,b.HouseName as PrecinctName,a.ConsultantID,u.UserName as ConsultantName,u.MobilePhone as ConsultantMobilePhone
            from Sales_SalesGroup2Consultant a with(nolock) 
            left join CRM_HouseInfo b with(nolock) on a.PrecinctID = b.ID 
            left join System_Users u with(nolock) on u.UserID = a.ConsultantID
            where 1=1
            and (a.PrecinctID = @PrecinctID or @PrecinctID = 0)
            and (CONVERT(varchar(10),a.LastUpdateDateTime,120) >=@BeginDate or @BeginDate = '')
            and (CONVERT(varchar(10),a.LastUpdateDateTime,120) <=@EndDate or @EndDate = '')
            order by a.ID Desc
            ";

            ParameterList parameterlist = new ParameterList();
            // PrecinctID is bound as is, so the caller passes 0 to disable the project filter.
            parameterlist.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, query.PrecinctID);
            parameterlist.addParameter("@BeginDate", System.Data.SqlDbType.VarChar, 50, PublicFuction.CNullToStr(query.BeginDate));
            parameterlist.addParameter("@EndDate", System.Data.SqlDbType.VarChar, 50, PublicFuction.CNullToStr(query.EndDate));
            DataTable dt = new DataTable();

            DataSource.Query(sql, parameterlist, dt);

            List<SalesConsultantEntity> daylist = (from row in dt.Rows.Cast<DataRow>()
                                                 select new SalesConsultantEntity()
                                                 {
                                                    PrecinctID = PublicFuction.CNullToInt64(row["PrecinctID"]),
                                                    PrecinctName = PublicFuction.CNullToStr(row["PrecinctName"]),
                                                    ConsultantID = PublicFuction.CNullToInt64(row["ConsultantID"]),
                                                    ConsultantName = PublicFuction.CNullToStr(row["ConsultantName"]),
                                                    ConsultantMobilePhone = PublicFuction.CNullToStr(row["ConsultantMobilePhone"])
                                                 }).ToList();
            return daylist;
        }

        /// <summary>
        /// 根据手机号查询该项目是否有跟过，若有跟过的经纪人对其原来的线索判断，在规定时间内则【已跟进】按规定时间推荐给原经纪人
        ///                                                                   若超过规定时间则【未跟进】按规定循环算法推荐给下一位
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        public DataTable JudgeSalesConsultant(JudgeSalesConsultantQuery query)
        {
            // Decides who a new contact for this project and phone should go to. With no clue, one
            // row with IsExist 0 and zero ids comes back. With a clue, channel 2 uses the channel
            // validity days and any other or null channel uses the normal ones, choosing the
            // before-open value when the open date is in the future or unset. A missing day count
            // defaults to 30. If any matching clue was last visited more than that many days ago,
            // for example 31 days with a 30-day limit, the rows come back with ConsultantID 0 and
            // empty names; otherwise they carry the current consultant.
            string sql = @"
            declare @ClueValidDay int,@Channel int  
            if exists(select 1 from Sales_CustomerClue a with(nolock) where a.PrecinctID = @PrecinctID and a.CustomerMPhone = @MobilePhone)
            begin
	            select @Channel = channel from Sales_CustomerClue a with(nolock) where a.PrecinctID = @PrecinctID and a.CustomerMPhone = @MobilePhone
	            if(isnull(@Channel,1) = 2)
	            begin
		            set  @ClueValidDay=(
		            select  case when (PrecinctOpenDate>GETDATE() OR PrecinctOpenDate is null) then ChannelBeforeOpenClueValidDay
		            when PrecinctOpenDate<=GETDATE() then ChannelAfterOpenClueValidDay end as ClueValidDay
		            from Wygl_Res_Precinct with(nolock)
			            where HouseID=@PrecinctID)
	            end 
	            else
	            begin
		            set  @ClueValidDay=(
		            select  case when (PrecinctOpenDate>GETDATE() OR PrecinctOpenDate is null) then BeforeOpenClueValidDay
		            when PrecinctOpenDate<=GETDATE() then AfterOpenClueValidDay end as ClueValidDay
		            from Wygl_Res_Precinct with(nolock)
			            where HouseID=@PrecinctID)
	            end
	
	            if exists(select 1 from Sales_CustomerClue a with(nolock) where a.PrecinctID = @PrecinctID and a.CustomerMPhone = @MobilePhone
	            and DATEADD(DAY,isnull(@ClueValidDay,30), LastVisitedDate) < GETDATE()
	            )
	            begin	
		            select 1 as IsExist,a.ID as ClueID,0 as ConsultantID,'' as ConsultantName,'' as ConsultantMobilePhone
		            from Sales_CustomerClue a with(nolock)   
		            where 1=1
		            and a.PrecinctID = @PrecinctID
		            and a.CustomerMPhone = @MobilePhone
                end
                else
                begin
		            select 1 as IsExist,a.ID as ClueID,a.ConsultantID,u.UserName as ConsultantName,u.MobilePhone as ConsultantMobilePhone
		            from Sales_CustomerClue a with(nolock)  
		            left join System_Users u with(nolock) on u.UserID = a.ConsultantID
		            where 1=1
		            and a.PrecinctID = @PrecinctID
		            and a.CustomerMPhone = @MobilePhone
                end
            end
            else
            begin
                select 0 as IsExist,0as ClueID,0 as ConsultantID,'' as ConsultantName,'' as ConsultantMobilePhone
            end 

            ";

            ParameterList parameterlist = new ParameterList();
            parameterlist.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, query.PrecinctID);
            // Clue phones are compared in EncryptPhoneForSales form, so the raw number from the
            // query is passed through it first.
            parameterlist.addParameter("@MobilePhone", System.Data.SqlDbType.VarChar, 100, new WyglClass.Tenement.CustomerInfo().EncryptPhoneForSales(query.MobilePhone));
            DataTable dt = new DataTable();

            DataSource.Query(sql, parameterlist, dt);


            return dt;
        }

        /// <summary>
        /// 合同接口
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        public List<SalesContractEntity> GetSalesContract(SalesContractQuery query)
        {
            // Contracts with customer, phone and house details; PrecinctID 0 and empty date bounds
            // turn those filters off, and dates compare as yyyy-mm-dd text.
            string sql = @"
            select a.ID as ContractID,a.PrecinctID,a.ContractUserID as ConsultantID,c.CustomerName,d.MobilePhone, b.HouseName
            ,a.ActualChargeSum,CONVERT(varchar(10),a.ContractDate,120) as ContractDate,a.BStatus,a.IsSubmitCheck
            from Sales_Contract a with(nolock) 
            left join CRM_HouseInfo b with(nolock) on a.HouseID = b.ID  
            left join Wygl_Tenement_CustomerInfo c with(nolock) on c.ID = a.CustomerID
            left join Wygl_Tenement_IndividualInfo d with(nolock) on d.CustomerID = c.ID
            where 1=1
            and (a.PrecinctID = @PrecinctID or @PrecinctID = 0)
            and (CONVERT(varchar(10),a.ContractDate,120) >=@BeginDate or @BeginDate = '')
            and (CONVERT(varchar(10),a.ContractDate,120) <=@EndDate or @EndDate = '')
            order by a.ID
            ";
            ParameterList parameterlist = new ParameterList();
            parameterlist.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, query.PrecinctID);
            parameterlist.addParameter("@BeginDate", System.Data.SqlDbType.VarChar, 50, PublicFuction.CNullToStr(query.BeginDate));
            parameterlist.addParameter("@EndDate", System.Data.SqlDbType.VarChar, 50, PublicFuction.CNullToStr(query.EndDate));
            DataTable dt = new DataTable();

            DataSource.Query(sql, parameterlist, dt);
            // Phones are run through DecryptPhoneForSales before mapping, so MobilePhone in each
            // entity holds the converted value; a customer with several individual-info rows
            // yields one entry per row.
            dt = new WyglClass.Tenement.CustomerInfo().DecryptPhoneForSales(dt);
            List<SalesContractEntity> daylist = (from row in dt.Rows.Cast<DataRow>()
                                                   select new SalesContractEntity()
                                                   {
                                                       ContractID = PublicFuction.CNullToInt64(row["ContractID"]),
                                                       PrecinctID =PublicFuction.CNullToInt64(row["PrecinctID"]),
                                                       ConsultantID = PublicFuction.CNullToInt64(row["ConsultantID"]),
                                                       CustomerName =PublicFuction.CNullToStr(row["CustomerName"]),
                                                       MobilePhone =PublicFuction.CNullToStr(row["MobilePhone"]),
                                                       HouseName =PublicFuction.CNullToStr( row["HouseName"]),
                                                       ActualChargeSum = PublicFuction.CNullToDec(row["ActualChargeSum"]),
                                                       ContractDate = PublicFuction.CNullToStr(row["ContractDate"]),
                                                       BStatus =PublicFuction.CNullToInt(row["BStatus"]),
                                                       IsSubmitCheck =PublicFuction.CNullToInt(row["IsSubmitCheck"])
                                                   }).ToList();

            return daylist;
        }
    }
}
