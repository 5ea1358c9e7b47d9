/*
 * Loads and updates repair-order (service) records for the CRM side, mostly by filling a
 * ParameterList and running a stored procedure through DataSource. The three paged list methods
 * turn a zero-based page index and page size into a row window and send it with their filters.
 * They read the page rows from the first result table and the total count from the second. Other
 * methods run inline SQL to fetch delay records, a report name, user names, labour figures, or a
 * filtered service list with workflow details. UpdateFeedBackInfo calls GetUserName to turn the
 * chosen user ids into a comma-joined name string before the procedure runs. SystemUsers supplies
 * the acting user's id and name to several queries.
 */
using COSystemLib.Ado;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using COSystemLib;
using COSystemLib.Base;
using ServiceLib.Entity;

namespace ServiceLib
{
    public partial class Service : BusinessBase
    {
        /// <summary>
        /// 查询维修单(CRM系统里使用)
        /// </summary>
        /// <returns></returns>
        public NSList<ServiceE> GetServiceList(string CreateDateBegin, string CreateDateEnd, string ReceptionDateBegin, string ReceptionDateEnd, string AccomplishTimeBegin,
            string AccomplishTimeEnd, int IsFinishDelay, int IsBackDelay, int IsFollowDelay, int IsFeedBackDelay, string ServicesID, string CustomerName,
            string CustomerRoomName, string ServiceTypeName, string Title, string SourcesNameType, int ProgressStatus, int LastDispatchingPrintCount,
            string ServiceLevel, string OrderDepartment, long OrderUserID, string LastFollowProcessInfo, string LastFeedBackContent, string CreateUserName,
            string CreateDateTimeBegin, string OrderDepartmentName, string OrderUserName, int DispatchingType, string CustomerRoomID, string Content,
            int IsIncludeCancel, int IsIncludeComplete, int IsIncludeHandling, string ServiceTypeID, string Satisfaction, string ServiceState,
            long CurrHandleUserID, string StyleCatalog, string ReceptionUserID, int IsDispatchingDelay, int IsContactDelay, int IsSiteSurveyDelay,
            string ContactPhone, string ReceptionUserName, int PageIndex, int PageSize, string OrderBy, string PrecinctIDs, string Site, string SubUserName,
            string ServiceKind, string ContactName, string IsChargePay, string DistributeDateBegin, string DistributeDateEnd, string bUrgencyTimes, string eUrgencyTimes)
        {
            
           // PageIndex is zero-based and the window covers PageSize positions: PageSize 20 and
           // PageIndex 2 give BeginIndex 41 and EndIndex 60, while PageIndex 0 gives 1 to 20.
           int limitBegin =PageSize * PageIndex + 1;
            int limitEnd = PageSize * (PageIndex + 1);
            
            // Every filter is sent as given, including empty strings and zero ints;
            // Services_GetServiceList decides which values mean "no filter".
            ParameterList p = new ParameterList();
            // The reception date range goes out under the generic @BeginDate/@EndDate names, while
            // the create and accomplish ranges keep their own names.
            p.addParameter("@BeginDate", SqlDbType.VarChar, 20, ReceptionDateBegin);
            p.addParameter("@EndDate", SqlDbType.VarChar, 20, ReceptionDateEnd);
            p.addParameter("@CreateDateBegin", SqlDbType.VarChar, 20, CreateDateBegin);
            p.addParameter("@CreateDateEnd", SqlDbType.VarChar, 20, CreateDateEnd);
            p.addParameter("@AccomplishTimeBegin", SqlDbType.VarChar, 20, AccomplishTimeBegin);
            p.addParameter("@AccomplishTimeEnd", SqlDbType.VarChar, 20, AccomplishTimeEnd);
            // The precinct id list is sent under the parameter name @HouseID.
            p.addParameter("@HouseID", SqlDbType.VarChar, 1000, PrecinctIDs);
            p.addParameter("@IsFinishDelay", SqlDbType.Int, 0, IsFinishDelay);
            p.addParameter("@IsBackDelay", SqlDbType.Int, 0, IsBackDelay);
            p.addParameter("@IsFollowDelay", SqlDbType.Int, 0, IsFollowDelay);
            p.addParameter("@IsFeedBackDelay", SqlDbType.Int, 0, IsFeedBackDelay);
            p.addParameter("@IsDispatchingDelay", SqlDbType.Int, 0, IsDispatchingDelay);
            p.addParameter("@IsContactDelay", SqlDbType.Int, 0, IsContactDelay);
            p.addParameter("@IsSiteSurveyDelay", SqlDbType.Int, 0, IsSiteSurveyDelay);
            p.addParameter("@ServicesID", SqlDbType.VarChar, 100, ServicesID);
            p.addParameter("@CustomerName", SqlDbType.VarChar, 100, CustomerName);
            p.addParameter("@CustomerRoomName", SqlDbType.VarChar, 100, CustomerRoomName);
            p.addParameter("@ServiceTypeName", SqlDbType.VarChar, 100, ServiceTypeName);
            p.addParameter("@Title", SqlDbType.VarChar, 100, Title);
            p.addParameter("@SourcesNameType", SqlDbType.VarChar, 0, SourcesNameType);
            p.addParameter("@ServiceLevel", SqlDbType.VarChar, 100, ServiceLevel);
            p.addParameter("@ProgressStatus", SqlDbType.Int, 0, ProgressStatus);
            p.addParameter("@IsIncludeCancel", SqlDbType.Int, 0, IsIncludeCancel);
            p.addParameter("@IsIncludeComplete", SqlDbType.Int, 0, IsIncludeComplete);
            p.addParameter("@IsIncludeHandling", SqlDbType.Int, 0, IsIncludeHandling);
            p.addParameter("@LastDispatchingPrintCount", SqlDbType.Int, 0, LastDispatchingPrintCount);
            // The sort expression is passed as a plain parameter; the procedure decides how it is
            // applied.
            p.addParameter("@OrderBy", SqlDbType.VarChar, 1000, OrderBy);
            p.addParameter("@OrderDepartment", SqlDbType.VarChar, 50, OrderDepartment);
            p.addParameter("@OrderUserID", SqlDbType.BigInt, 0, OrderUserID);
            p.addParameter("@LastFollowProcessInfo", SqlDbType.VarChar, 50, LastFollowProcessInfo);
            p.addParameter("@LastFeedBackContent", SqlDbType.VarChar, 50, LastFeedBackContent);
            p.addParameter("@CreateUserName", SqlDbType.VarChar, 50, CreateUserName);
            p.addParameter("@CreateDateTimeBegin", SqlDbType.VarChar, 50, CreateDateTimeBegin);
            p.addParameter("@OrderDepartmentName", SqlDbType.VarChar, 50, OrderDepartmentName);
            p.addParameter("@OrderUserName", SqlDbType.VarChar, 50, OrderUserName);
            p.addParameter("@DispatchingType", SqlDbType.Int, 0, DispatchingType);
            p.addParameter("@CustomerRoomID", SqlDbType.VarChar, 8000, CustomerRoomID);
            p.addParameter("@Content", SqlDbType.VarChar, 50, Content);
            // Zero stands for "no handler filter" and becomes an empty string, because the
            // parameter is VarChar; any other id is sent as its decimal text, e.g. 1024 becomes
            // "1024".
            p.addParameter("@CurrHandleUserID", SqlDbType.VarChar, 50, CurrHandleUserID == 0 ? "" : CurrHandleUserID.ToString());
            p.addParameter("@BeginIndex", SqlDbType.Int, 0, limitBegin);
            p.addParameter("@EndIndex", SqlDbType.Int, 0, limitEnd);
            // The signed-in user's id from SystemUsers is added to every call; it is not one of
            // the method's arguments.
            p.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            p.addParameter("@Satisfaction", SqlDbType.VarChar, 50, Satisfaction);
            p.addParameter("@ServiceState", SqlDbType.VarChar, 100, ServiceState);
            p.addParameter("@StyleCatalog", SqlDbType.VarChar, 50, StyleCatalog);
            p.addParameter("@ReceptionUserID", SqlDbType.VarChar, 200, ReceptionUserID);
            p.addParameter("@ContactPhone", SqlDbType.VarChar, 50, ContactPhone);
            p.addParameter("@ReceptionUserName", SqlDbType.VarChar, 200, ReceptionUserName);
            // Single quotes are stripped from the service type id list before sending;
            // ServiceTypeID must not be null, since Replace is called on it directly.
            p.addParameter("@ServiceTypeID", SqlDbType.VarChar, 8000, ServiceTypeID.Replace("'", ""));
            p.addParameter("@Site", SqlDbType.VarChar, 50, Site);
            p.addParameter("@SubUserName", SqlDbType.VarChar, 100, SubUserName);
            p.addParameter("@ServiceKind", SqlDbType.VarChar, 50, ServiceKind);
            p.addParameter("@ContactName", SqlDbType.VarChar, 50, ContactName);
            p.addParameter("@IsChargePay", SqlDbType.VarChar, 50, IsChargePay);
            p.addParameter("@DistributeDateBegin", SqlDbType.VarChar, 50, DistributeDateBegin);
            p.addParameter("@DistributeDateEnd", SqlDbType.VarChar, 50, DistributeDateEnd);
            p.addParameter("@bUrgencyTimes", SqlDbType.VarChar, 50, bUrgencyTimes);
            p.addParameter("@eUrgencyTimes", SqlDbType.VarChar, 50, eUrgencyTimes);

            // The procedure must return at least two result sets, the page rows first and then a
            // table whose first cell holds the total match count; if that second table has no row,
            // Rows[0] throws.
            DataSet ds = new DataSet();
            DataSource.RunProc("Services_GetServiceList", p, ds);
            DataTable tab = ds.Tables[0];
            // RecodeCount carries the total across all pages, not the rows in tab: 45 matches with
            // PageSize 20 and PageIndex 0 give 20 rows here and RecodeCount 45.
            int recordCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return new NSList<ServiceE>(tab) { RecodeCount = recordCount };
        }

        /// <summary>
        /// 查询维修单(含回访筛选条件)
        /// </summary>
        /// <returns></returns>
        public NSList<ServiceE> GetServiceList_YGC(string CreateDateBegin, string CreateDateEnd, string ReceptionDateBegin, string ReceptionDateEnd, string AccomplishTimeBegin,
            string AccomplishTimeEnd, int IsFinishDelay, int IsBackDelay, int IsFollowDelay, int IsFeedBackDelay, string ServicesID, string CustomerName,
            string CustomerRoomName, string ServiceTypeName, string Title, string SourcesNameType, int ProgressStatus, int LastDispatchingPrintCount,
            string ServiceLevel, string OrderDepartment, long OrderUserID, string LastFollowProcessInfo, string LastFeedBackContent, string CreateUserName,
            string CreateDateTimeBegin, string OrderDepartmentName, string OrderUserName, int DispatchingType, string CustomerRoomID, string Content,
            int IsIncludeCancel, int IsIncludeComplete, int IsIncludeHandling, string ServiceTypeID, string Satisfaction, string ServiceState,
            long CurrHandleUserID, string StyleCatalog, string ReceptionUserID, int IsDispatchingDelay, int IsContactDelay, int IsSiteSurveyDelay,
            string ContactPhone, string ReceptionUserName, int PageIndex, int PageSize, string OrderBy, string PrecinctIDs, string Site, string SubUserName,
            string ServiceKind, string ContactName, string IsChargePay, string FeedBackCommentStatus, string HasFeedBackStauts, string ResUserID,
            string ServiceLevelNum, string IsFollowedToday, string DistributeDateBegin, string DistributeDateEnd)
        {

            // This uses the same paging window as GetServiceList and calls the same procedure with
            // the same shared filters. It adds feedback-related filters (comment status, feedback
            // status, responsible user, level number, followed-today) and sends no urgency-time
            // range.
            int limitBegin = PageSize * PageIndex + 1;
            int limitEnd = PageSize * (PageIndex + 1);

            ParameterList p = new ParameterList();
            p.addParameter("@BeginDate", SqlDbType.VarChar, 20, ReceptionDateBegin);
            p.addParameter("@EndDate", SqlDbType.VarChar, 20, ReceptionDateEnd);
            p.addParameter("@CreateDateBegin", SqlDbType.VarChar, 20, CreateDateBegin);
            p.addParameter("@CreateDateEnd", SqlDbType.VarChar, 20, CreateDateEnd);
            p.addParameter("@AccomplishTimeBegin", SqlDbType.VarChar, 20, AccomplishTimeBegin);
            p.addParameter("@AccomplishTimeEnd", SqlDbType.VarChar, 20, AccomplishTimeEnd);
            p.addParameter("@HouseID", SqlDbType.VarChar, 1000, PrecinctIDs);
            p.addParameter("@IsFinishDelay", SqlDbType.Int, 0, IsFinishDelay);
            p.addParameter("@IsBackDelay", SqlDbType.Int, 0, IsBackDelay);
            p.addParameter("@IsFollowDelay", SqlDbType.Int, 0, IsFollowDelay);
            p.addParameter("@IsFeedBackDelay", SqlDbType.Int, 0, IsFeedBackDelay);
            p.addParameter("@IsDispatchingDelay", SqlDbType.Int, 0, IsDispatchingDelay);
            p.addParameter("@IsContactDelay", SqlDbType.Int, 0, IsContactDelay);
            p.addParameter("@IsSiteSurveyDelay", SqlDbType.Int, 0, IsSiteSurveyDelay);
            p.addParameter("@ServicesID", SqlDbType.VarChar, 100, ServicesID);
            p.addParameter("@CustomerName", SqlDbType.VarChar, 100, CustomerName);
            p.addParameter("@CustomerRoomName", SqlDbType.VarChar, 100, CustomerRoomName);
            p.addParameter("@ServiceTypeName", SqlDbType.VarChar, 100, ServiceTypeName);
            p.addParameter("@Title", SqlDbType.VarChar, 100, Title);
            p.addParameter("@SourcesNameType", SqlDbType.VarChar, 0, SourcesNameType);
            p.addParameter("@ServiceLevel", SqlDbType.VarChar, 100, ServiceLevel);
            p.addParameter("@ProgressStatus", SqlDbType.Int, 0, ProgressStatus);
            p.addParameter("@IsIncludeCancel", SqlDbType.Int, 0, IsIncludeCancel);
            p.addParameter("@IsIncludeComplete", SqlDbType.Int, 0, IsIncludeComplete);
            p.addParameter("@IsIncludeHandling", SqlDbType.Int, 0, IsIncludeHandling);
            p.addParameter("@LastDispatchingPrintCount", SqlDbType.Int, 0, LastDispatchingPrintCount);
            p.addParameter("@OrderBy", SqlDbType.VarChar, 1000, OrderBy);
            p.addParameter("@OrderDepartment", SqlDbType.VarChar, 50, OrderDepartment);
            p.addParameter("@OrderUserID", SqlDbType.BigInt, 0, OrderUserID);
            p.addParameter("@LastFollowProcessInfo", SqlDbType.VarChar, 50, LastFollowProcessInfo);
            p.addParameter("@LastFeedBackContent", SqlDbType.VarChar, 50, LastFeedBackContent);
            p.addParameter("@CreateUserName", SqlDbType.VarChar, 50, CreateUserName);
            p.addParameter("@CreateDateTimeBegin", SqlDbType.VarChar, 50, CreateDateTimeBegin);
            p.addParameter("@OrderDepartmentName", SqlDbType.VarChar, 50, OrderDepartmentName);
            p.addParameter("@OrderUserName", SqlDbType.VarChar, 50, OrderUserName);
            p.addParameter("@DispatchingType", SqlDbType.Int, 0, DispatchingType);
            p.addParameter("@CustomerRoomID", SqlDbType.VarChar, 8000, CustomerRoomID);
            p.addParameter("@Content", SqlDbType.VarChar, 50, Content);
            // The same zero-to-empty-string rule as in GetServiceList applies here.
            p.addParameter("@CurrHandleUserID", SqlDbType.VarChar, 50, CurrHandleUserID == 0 ? "" : CurrHandleUserID.ToString());
            p.addParameter("@BeginIndex", SqlDbType.Int, 0, limitBegin);
            p.addParameter("@EndIndex", SqlDbType.Int, 0, limitEnd);
            p.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            p.addParameter("@Satisfaction", SqlDbType.VarChar, 50, Satisfaction);
            p.addParameter("@ServiceState", SqlDbType.VarChar, 100, ServiceState);
            p.addParameter("@StyleCatalog", SqlDbType.VarChar, 50, StyleCatalog);
            p.addParameter("@ReceptionUserID", SqlDbType.VarChar, 200, ReceptionUserID);
            p.addParameter("@ContactPhone", SqlDbType.VarChar, 50, ContactPhone);
            p.addParameter("@ReceptionUserName", SqlDbType.VarChar, 200, ReceptionUserName);
            // A null ServiceTypeID throws here before the procedure runs; quotes are removed as in
            // GetServiceList.
            p.addParameter("@ServiceTypeID", SqlDbType.VarChar, 8000, ServiceTypeID.Replace("'", ""));
            p.addParameter("@Site", SqlDbType.VarChar, 50, Site);
            p.addParameter("@SubUserName", SqlDbType.VarChar, 100, SubUserName);
            p.addParameter("@ServiceKind", SqlDbType.VarChar, 50, ServiceKind);
            p.addParameter("@ContactName", SqlDbType.VarChar, 50, ContactName);
            p.addParameter("@IsChargePay", SqlDbType.VarChar, 50, IsChargePay);
            // These five filters exist only in this variant, and all of them are sent as text.
            p.addParameter("@FeedBackCommentStatus", SqlDbType.VarChar, 50, FeedBackCommentStatus);
            p.addParameter("@HasFeedBackStauts", SqlDbType.VarChar, 50, HasFeedBackStauts);
            p.addParameter("@ResUserID", SqlDbType.VarChar, 50, ResUserID);
            p.addParameter("@ServiceLevelNum", SqlDbType.VarChar, 50, ServiceLevelNum);
            p.addParameter("@IsFollowedToday", SqlDbType.VarChar, 50, IsFollowedToday);
            p.addParameter("@DistributeDateBegin", SqlDbType.VarChar, 50, DistributeDateBegin);
            p.addParameter("@DistributeDateEnd", SqlDbType.VarChar, 50, DistributeDateEnd);

            // The result sets are read exactly as in GetServiceList: page rows from table 0 and
            // the total from the first cell of table 1.
            DataSet ds = new DataSet();
            DataSource.RunProc("Services_GetServiceList", p, ds);
            DataTable tab = ds.Tables[0];
            int recordCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return new NSList<ServiceE>(tab) { RecodeCount = recordCount };
        }

        /// <summary>
        /// 搜索客户联络单(CRM系统里使用)
        /// </summary>
        /// <returns></returns>
        public NSList<ServiceE> SearchServiceByServiceState(string ServiceState, int PageIndex, int PageSize,string type)
        {

            // This is the same zero-based window: PageIndex 1 and PageSize 15 give positions 16 to
            // 30.
            int limitBegin = PageSize * PageIndex + 1;
            int limitEnd = PageSize * (PageIndex + 1);

            // Only the user id, the state filter and the window are sent; the search itself runs
            // in Services_SearchServicePaging.
            ParameterList p = new ParameterList();
            p.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            p.addParameter("@ServiceState", SqlDbType.VarChar, 0,  ServiceState);
            p.addParameter("@BeginIndex", SqlDbType.Int, 50, limitBegin);
            p.addParameter("@EndIndex", SqlDbType.Int, 50, limitEnd);
            DataSet ds = new DataSet();
            DataSource.RunProc("Services_SearchServicePaging", p, ds);

            // As with the list methods, the procedure must put the total count in the first cell
            // of its second result table, or Rows[0] throws.
            DataTable tab = ds.Tables[0];
            int recordCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return new NSList<ServiceE>(tab) { RecodeCount = recordCount };
        }



        /// <summary>
        /// 更新回访人订单信息(CRM系统里使用)
        /// </summary>
        /// <returns></returns>
        public ReturnCode UpdateFeedBackInfo(string FeedBackUserID, string ids)
        {
            // The procedure receives both the chosen feedback user ids and their names, plus the
            // id and name of the user making the arrangement.
            ParameterList p = new ParameterList();

            p.addParameter("@FeedBackUserID", SqlDbType.VarChar, 8000, FeedBackUserID);
            // GetUserName runs its own query first, so the names reflect System_Users at call
            // time; an id with no matching user adds no name.
            p.addParameter("@FeedBackUserName", SqlDbType.VarChar, 8000, GetUserName(FeedBackUserID));

            p.addParameter("@FeedBackArrangeUserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            p.addParameter("@FeedBackArrangeUserName", SqlDbType.VarChar, 100, SystemUsers.UserName);

            // @Ids is the list of orders being arranged, passed as one string of up to 8000
            // characters.
            p.addParameter("@Ids", SqlDbType.VarChar, 8000, ids);

            DataTable tab = new DataTable();
            ReturnCode result = DataSource.RunProc("Services_FeedbackPlan", p, tab);

            // A negative Code from RunProc is kept as is and only given a readable Summary, which
            // asks the user to contact the developer.
            if (result.Code < 0)
            {
                result.Summary = "回访安排发生错误,错误代码:" + result.Code + ",请联系开发商!";
            }
            else
            {
                // On success, Code is overwritten with the first cell of the procedure's first
                // row, so callers see that number rather than RunProc's code; the table must have
                // a row here, or Rows[0] throws.
                result.Code = PublicFuction.CNullToInt(tab.Rows[0][0]);
            }



            return result;
        }


        /// <summary>
        /// 获取用户名称(多个以逗号分隔)
        /// </summary>
        /// <returns></returns>
        public string GetUserName(string userid)
        {
            // Names are appended in the row order the query returns; with no ORDER BY, that order
            // need not match the order of the ids passed in.
            StringBuilder sb = new StringBuilder();


            // PublicFuction.FormatIN turns the id string into the contents of the IN list; the SQL
            // is built by concatenation and run with no parameters.
            string sql = @"Select UserName 
                          From System_Users  Where UserID in (" + PublicFuction.FormatIN(userid) + ")";

            DataTable table = new DataTable();
            DataSource.Query(sql, null, table);
            if (table.Rows.Count > 0)
            {
                // The last row gets no trailing comma, so rows A, B, C yield "A,B,C" and a single
                // row yields just that name; with no rows the builder stays empty and "" is
                // returned.
                for (int i = 0; i < table.Rows.Count; i++)
                {
                    if (i == table.Rows.Count - 1)
                        sb.Append(table.Rows[i]["UserName"].ToString());
                    else
                        sb.Append(table.Rows[i]["UserName"].ToString()+",");

                }

            }
            return sb.ToString();
        }

        /// <summary>
        /// 获取维修单延期记录
        /// </summary>
        /// <returns></returns>
        public DataTable GetDelay(long BusinessID, ref ReturnCode code)
        {
            // On failure the returned table is still a new, possibly empty DataTable, so callers
            // must check code rather than the table.
            DataTable table = new DataTable();
            try
            {
                // BusinessID is a long concatenated into the WHERE clause. Delays are left-joined
                // to System_Users for the recorder's name, so a missing user leaves DelayUserName
                // null, and rows are ordered oldest first.
                code = new Database().ExecuteDataset(@"SELECT a.ID,a.ServicesID,a.DelayDays,a.DelayReason,a.OperationDate,b.UserName as DelayUserName,a.DelayUserID,a.ID  FROM SR_ServiceDelay  a  left join System_Users b on a.DelayUserID = b.UserID where a.ServicesID=" + BusinessID + " order by a.OperationDate asc"
                , null, table);
            }
            catch (Exception ex)
            {
                // Any exception becomes Code -1 with the exception message as Summary, instead of
                // propagating to the caller.
                code = new ReturnCode { Code = -1, Summary = ex.Message };
            }
            return table;
        }

        /// <summary>
        /// 获取多个维修单的延期记录
        /// </summary>
        /// <returns></returns>
        public NSList<ServiceDelayList> GetDelayList(string ids)
        {
            // ids is passed unchanged as one VarChar(8000) string; its list format is whatever
            // Services_ServiceDelayList expects.
            ParameterList p = new ParameterList();
            p.addParameter("@BusinessIDs", SqlDbType.VarChar, 8000, ids);
            DataTable tab = new DataTable();
            ReturnCode code = DataSource.RunProc("Services_ServiceDelayList", p, tab);
            // The NSList is built straight from the procedure's first table.
            NSList<ServiceDelayList> List = new NSList<ServiceDelayList>(tab);
            return List;
        }

        /// <summary>
        /// 获取报表名称
        /// </summary>
        /// <returns></returns>
        public string GetReportName(int ReportID)
        {
            DataTable table = new DataTable();
            // ReportID is an int, so the concatenated SQL can only contain a number at this point.
            new Database().ExecuteDataset(@"select ReportName from System_ReportDefinition where ID=" + ReportID, null, table);

            // Only the first cell of the first row is used, and no match returns "".
            if (table.Rows.Count > 0)
                return table.Rows[0][0].ToString();
            else
                return "";

        }

        /// <summary>
        /// 特殊操作单子(可接单操作和接单操作)
        /// </summary>
        /// <param name="Condition"></param>
        /// <param name="Between"></param>
        /// <param name="KeyCondition"></param>
        /// <returns></returns>
        public DataTable SpecialOperationServicesList(string Condition, string Between, string KeyCondition)
        {

            // #TempHouse gets the user's own row with house 0 plus every house mapped to the user
            // in CRM_OperatorHouse, so services whose PrecinctID is 0 or a mapped house pass the
            // inner join. The recursive CTE climbs FatherID links while keeping the starting
            // ServiceTypeID. Only rows that reached a type with no father are kept, which maps
            // each type to its top-level name. RecName comes from the next sub-progress's user,
            // and CancelStepName from the previous sub-progress's step.
            string Sql = @"create table #TempHouse(OperatorCode bigint,HouseID BIGINT) 
INSERT INTO #TempHouse VALUES("+SystemUsers.UserID+ @",0)INSERT INTO #TempHouse SELECT OperatorCode,HouseID FROM CRM_OperatorHouse WHERE OperatorCode="+SystemUsers.UserID+ @"create table  #tmp_ServiceType(   
ServiceTypeID	BIGINT,  
ServiceTypeName varchar(max)  
)  
;with cte as(  
select a.ServiceTypeID,a.ServiceTypeName,a.FatherID from SR_ServiceType a    
union all   
select c.ServiceTypeID,b.ServiceTypeName,b.FatherID from SR_ServiceType b    
inner join cte c on b.ServiceTypeID = c.FatherID)  
insert #tmp_ServiceType  select distinct ServiceTypeID,ServiceTypeName from cte where FatherID is null or LEN(FatherID)=0  
Select S.ID, S.ServicesID,S.ContactAddress,S.CustomerRoomName, S.[Content],RU.UserName ReceptionUserName, 
 PL.LevelName LevelName,CT.ServiceTypeName ,WFSUser.UserName,fs.StepName,RecUser.UserName RecName,WFS.Advice,fs2.StepName CancelStepName   
From Sr_Services S  WITH(NOLOCK) 
Inner Join #TempHouse OP   WITH(NOLOCK) On OP.OperatorCode=" + SystemUsers.UserID + @" And S.PrecinctID=OP.HouseID 
Left Join SR_ProcessingProgram P   WITH(NOLOCK) On S.ID=P.ServiceID
Left Join System_Users U   WITH(NOLOCK) On P.ChargeUserID=U.UserID
Left Join System_Department UD   WITH(NOLOCK) On U.DepartmentID=UD.DepartmentID
Left Join SR_Feedback_View F   WITH(NOLOCK) On S.ID=F.ServiceID 
Left Join System_Users FU   WITH(NOLOCK) ON F.BackUserID=FU.UserID 
Left Join System_ParamValue P1   WITH(NOLOCK) On P1.ParamTypeID=3030 And F.Timeliness=P1.ParamValue
Left Join System_ParamValue P2   WITH(NOLOCK) On P2.ParamTypeID=3025 And F.Satisfaction=P2.ParamValue
Left Join System_ParamValue P3   WITH(NOLOCK) On P3.ParamTypeID=3035 And F.Attitude=P3.ParamValue
Left Join System_ParamValue P4   WITH(NOLOCK) On P4.ParamTypeID=3037 And F.Acceptance=P4.ParamValue
Left Join System_ParamValue P5   WITH(NOLOCK) On P5.ParamTypeID=3040 And S.ServiceState=P5.ParamValue
Left Join System_ParamValue P6   WITH(NOLOCK) On P6.ParamTypeID='602001' And S.ServiceStatusAdd=P6.ParamValueID
Left Join System_ParamValue P7   WITH(NOLOCK) On P7.ParamTypeID='60200006' And S.Site=P7.ParamValueID
Left Join System_ParamValue P8   WITH(NOLOCK) On P8.ParamTypeID=3038 And F.Mode=P8.ParamValue 
Left join SR_ServiceType CT   WITH(NOLOCK) on S.ServiceTypeID=CT.ServiceTypeID 
Left Join System_Users RU   WITH(NOLOCK) ON S.ReceptionUserID=RU.UserID 
Left Join System_Users U1   WITH(NOLOCK) On S.OriginID=U1.UserID
Left Join WF_MainProgress MP   WITH(NOLOCK) ON S.ID=MP.BusinessID And S.FlowID=MP.FlowID 
Left Join WF_SubProgress WFS WITH(NOLOCK) ON WFS.ProgressID=mp.ProgressID 
left join WF_FlowStep fs with(nolock) on fs.FlowID=WFS.FlowID and fs.StepID=wfs.StepID 
left join WF_SubProgress wfs1 with(nolock) on wfs1.ProgressID=wfs.ProgressID and wfs1.SubProgressID=wfs.SubProgressID+1 
left join System_Users RecUser with(nolock) on RecUser.UserID=wfs1.UserID 
 Left Join System_Users WFSUser WITH(NOLOCK) ON WFSUser.UserID=WFS.UserID 
 left join WF_SubProgress wfs2 with(nolock) on wfs.ProgressID=wfs2.ProgressID and wfs2.SubProgressID=wfs.SubProgressID-1 
 left join WF_FlowStep fs2 with(nolock) on fs2.FlowID=wfs2.FlowID and fs2.StepID=wfs2.StepID 
left join System_ParamValue MP2   WITH(NOLOCK) on MP2.ParamTypeID='2031' and MP.ProgressStatus=MP2.ParamValueID  
Left Join WF_Flow WF   WITH(NOLOCK) ON MP.FlowID=WF.FlowID 
Left Join System_Style SC   WITH(NOLOCK) ON WF.StyleID= SC.StyleID 
Left join SR_ServiceLevel PL   WITH(NOLOCK) on S.ServiceLevel=PL.LevelID and PL.StyleID=SC.StyleCatalog 
 left join #tmp_ServiceType tmp on tmp.ServiceTypeID=S.ServiceTypeID  
Where 1=1 
";

            // Condition and KeyCondition are appended verbatim after "Where 1=1", so each must
            // start with a connective such as "And"; a null Condition and a null or empty
            // KeyCondition are skipped. Every WF_SubProgress of a service's main progress is
            // joined, so one service can fill several rows unless these fragments narrow it.
            if (Condition != null)
            {
                Sql += Condition;
            }
            if (!string.IsNullOrEmpty(KeyCondition))
            {
                Sql += KeyCondition;
            }

            // When getParamValue("60200018", "1") converts to 1, rows sort by service number.
            // Otherwise they sort by reception date, with dates in the years 1900, 9000 or 9999
            // sorted as NULL, which SQL Server places first in ascending order.
            if (PublicFuction.CNullToInt(new SystemParamValue().getParamValue("60200018", "1")) == 1)
              Sql += " Order By S.ServicesID\n";
            else
                Sql += " Order By Case When Year(S.ReceptionDate) IN(1900,9000,9999) Then Null Else S.ReceptionDate End\n";
            // Both temp tables are dropped at the end of the same batch, after the select, so
            // ORDER BY must be the last clause appended before these drops.
            Sql += "drop table #tmp_ServiceType \n";
            Sql += "drop table #TempHouse "; 
                 

            // The whole batch runs as one unparameterised Query call, and the table receives the
            // select's rows.
            DataTable table = new DataTable();
            DataSource.Query(Sql, null, table);
            return table;

        }


        /// <summary>
        /// 获得劳务安排的数量
        /// </summary>
        /// <returns></returns>
        public DataTable GetLabourQuantity(long id)
        {
            // This reads one service's labour count, work hours and repair price by its row ID,
            // not by its ServicesID number, using a bound @ID parameter.
            DataTable dt = new DataTable();
            ParameterList p = new ParameterList();
            p.addParameter("@ID", SqlDbType.BigInt, 8, id);
            string sql = @" select a.ServicesID,a.LabourQuantity,a.WorkHour,a.RepairPrice    from SR_Services a   WITH(NOLOCK)    where a.ID =@ID";
            DataSource.Query(sql, p, dt);
            return dt;
        }

        /// <summary>
        /// This writes the labour count, work hours and repair price onto the SR_Services row with
        /// the given ID. workHour and repairPrice arrive as strings but are bound as Decimal
        /// parameters, so they must hold text convertible to a decimal; labourQuantity stays
        /// VarChar(50).
        /// </summary>
        public ReturnCode SaveLabourQuantity(long id, string labourQuantity, string workHour, string repairPrice)
        {
            DataTable dt = new DataTable();
            ParameterList p = new ParameterList();
            p.addParameter("@ID", SqlDbType.BigInt, 8, id);
            p.addParameter("@LabourQuantity", SqlDbType.VarChar, 50, labourQuantity);
            p.addParameter("@workHour", SqlDbType.Decimal, 16, workHour);
            p.addParameter("@repairPrice", SqlDbType.Decimal, 16, repairPrice);
            string sql = @" Update SR_Services set LabourQuantity=@LabourQuantity,WorkHour=@workHour,RepairPrice=@repairPrice where ID = @ID";
            // If the ID matches no row, nothing changes; the ReturnCode from Query is passed back
            // to the caller unchanged.
            ReturnCode rrs= DataSource.Query(sql, p, dt);
            return rrs;
        }
    }
}
