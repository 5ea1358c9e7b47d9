/*
 * Runs paged searches of service records through SQL Server stored procedures and returns the rows
 * the procedure produces for one page window, together with a total count. Each method turns a
 * zero-based page number into an inclusive, one-based row window. It then puts every filter
 * argument into a ParameterList under a fixed parameter name and SQL type, and calls
 * DataSource.RunProc to fill a DataSet. The first result table becomes the returned list, and the
 * first cell of the second result table becomes its RecodeCount. Both methods also send the
 * current session's SystemUsers.UserID, so that shared state is part of every query along with the
 * arguments.
 */
using System;
using System.Data;
using COSystemLib.Base;
using COSystemLib;
using ServiceLib.Entity;
using COSystemLib.Ado;
    
namespace ServiceLib
{
    /// <summary>
    /// 服务业务基类
    /// </summary>
    public partial class Service : BusinessBase
    {
        /// <summary>
        /// Chooses one of two procedures from QueryType and sends both the same parameter set. Most
        /// string filters, dates included, go through unchanged, so their format is whatever the
        /// caller supplies. Only CurrHandleUserID, ServiceTypeID, LabourQuantity, WorkHour and the
        /// state integers are reshaped in C# before binding.
        /// </summary>
        public NSList<ServiceE> GetServiceNewList(int QueryType, string CreateDateBegin, string CreateDateEnd, string ReceptionDateBegin
            , string ReceptionDateEnd, string AccomplishTimeBegin, string AccomplishTimeEnd, int IsFinishDelay, int IsBackDelay, int IsFollowDelay, int IsFeedBackDelay
            , string ServicesID, string CustomerRoomName, string ServiceTypeName, string Title, string SourcesNameType, int LastDispatchingPrintCount
            , string ServiceLevel, string OrderDepartment, long OrderUserID, string LastFollowProcessInfo, string LastFeedBackContent, string CreateUserName
            , string CreateDateTimeBegin, string OrderDepartmentName, string OrderUserName, int DispatchingType, string CustomerRoomID, string Content
            , int IsIncludeCancel, int IsIncludeComplete, int IsIncludeHandling, string ServiceTypeID, string Satisfaction, string ServiceState
            , long CurrHandleUserID, string StyleCatalog, string ReceptionUserID, int IsDispatchingDelay, int IsContactDelay, int IsSiteSurveyDelay
            , string ContactPhone, string ReceptionUserName, int PageIndex, int PageSize, string OrderBy, string PrecinctIDs, string Site, string SubUserName
            , string ServiceKind, string ContactName, string IsChargePay, string DistributeDateBegin, string DistributeDateEnd, string bUrgencyTimes, string eUrgencyTimes
            , string LabourQuantity, string WorkHour, string handleUserID, string handledepartmentId, int IsHold, int OverState1, int OverState2, int FollowState, string IsBuildReason
            , string Timeliness, long ReceptionDepartmentID, string Validity, string AppointDateBegin, string AppointDateEnd, string BackOrderUserID, string CustomerClass, string ThePublic, string Nature)
        {
            //PageIndex 从0开始
            int BeginIndex = PageSize * PageIndex + 1; //开始记录
            // Together with BeginIndex above, PageIndex 2 and PageSize 20 give rows 41 through 60,
            // and PageIndex 0 gives rows 1 through 20. A PageSize of 0 gives BeginIndex 1 and
            // EndIndex 0, which is an empty window. Neither value is range-checked here.
            int EndIndex = PageSize * (PageIndex + 1); //结束记录

            // QueryType 1 picks the Excel-named procedure. Every other value, including 0 and
            // negatives, picks the list procedure. Both receive the identical parameter list built
            // below, so a parameter added here is sent to whichever procedure runs.
            string ProcName = QueryType == 1 ? "Services_SearchServicePagingExcel" : "Services_GetServiceNewList";

            ParameterList sqlpa = new ParameterList();
            // The reception date range binds to the generic @BeginDate/@EndDate names, not to
            // names matching its arguments. No date parsing happens in C#; the strings are bound
            // as text of size 20.
            sqlpa.addParameter("@BeginDate", System.Data.SqlDbType.VarChar, 20, ReceptionDateBegin);
            sqlpa.addParameter("@EndDate", System.Data.SqlDbType.VarChar, 20, ReceptionDateEnd);
            sqlpa.addParameter("@CreateDateBegin", System.Data.SqlDbType.VarChar, 20, CreateDateBegin);
            sqlpa.addParameter("@CreateDateEnd", System.Data.SqlDbType.VarChar, 20, CreateDateEnd);
            sqlpa.addParameter("@AccomplishTimeBegin", System.Data.SqlDbType.VarChar, 20, AccomplishTimeBegin);
            sqlpa.addParameter("@AccomplishTimeEnd", System.Data.SqlDbType.VarChar, 20, AccomplishTimeEnd);

            // PrecinctIDs is bound under the name @HouseID, as text sized 1000, larger than most
            // other filters here.
            sqlpa.addParameter("@HouseID", System.Data.SqlDbType.VarChar, 1000, PrecinctIDs);

            sqlpa.addParameter("@IsFinishDelay", System.Data.SqlDbType.Int, 0, IsFinishDelay);
            sqlpa.addParameter("@IsBackDelay", System.Data.SqlDbType.Int, 0, IsBackDelay);
            sqlpa.addParameter("@IsFollowDelay", System.Data.SqlDbType.Int, 0, IsFollowDelay);
            sqlpa.addParameter("@IsFeedBackDelay", System.Data.SqlDbType.Int, 0, IsFeedBackDelay);


            sqlpa.addParameter("@IsDispatchingDelay", System.Data.SqlDbType.Int, 0, IsDispatchingDelay);
            sqlpa.addParameter("@IsContactDelay", System.Data.SqlDbType.Int, 0, IsContactDelay);
            sqlpa.addParameter("@IsSiteSurveyDelay", System.Data.SqlDbType.Int, 0, IsSiteSurveyDelay);

            sqlpa.addParameter("@ServicesID", System.Data.SqlDbType.VarChar, 100, ServicesID);
            sqlpa.addParameter("@CustomerRoomName", System.Data.SqlDbType.VarChar, 100, CustomerRoomName);
            sqlpa.addParameter("@ServiceTypeName", System.Data.SqlDbType.VarChar, 100, ServiceTypeName);
            sqlpa.addParameter("@Title", System.Data.SqlDbType.VarChar, 100, Title);

            sqlpa.addParameter("@SourcesNameType", System.Data.SqlDbType.VarChar, 0, SourcesNameType);

            sqlpa.addParameter("@ServiceLevel", System.Data.SqlDbType.VarChar, 100, ServiceLevel);


            // The three include flags are plain ints passed as given. No combination of them is
            // checked or rejected on this side.
            sqlpa.addParameter("@IsIncludeCancel", System.Data.SqlDbType.Int, 0, IsIncludeCancel);
            sqlpa.addParameter("@IsIncludeComplete", System.Data.SqlDbType.Int, 0, IsIncludeComplete);
            sqlpa.addParameter("@IsIncludeHandling", System.Data.SqlDbType.Int, 0, IsIncludeHandling);


            sqlpa.addParameter("@LastDispatchingPrintCount", System.Data.SqlDbType.Int, 0, LastDispatchingPrintCount);
            sqlpa.addParameter("@OrderBy", System.Data.SqlDbType.VarChar, 1000, OrderBy);
            sqlpa.addParameter("@OrderDepartment", System.Data.SqlDbType.VarChar, 50, OrderDepartment);
            // OrderUserID is bound as BigInt with its numeric value, so 0 is sent as 0, unlike
            // CurrHandleUserID below, which is turned into text.
            sqlpa.addParameter("@OrderUserID", System.Data.SqlDbType.BigInt, 0, OrderUserID);
            sqlpa.addParameter("@LastFollowProcessInfo", System.Data.SqlDbType.VarChar, 50, LastFollowProcessInfo);
            sqlpa.addParameter("@LastFeedBackContent", System.Data.SqlDbType.VarChar, 50, LastFeedBackContent);
            sqlpa.addParameter("@CreateUserName", System.Data.SqlDbType.VarChar, 50, CreateUserName);
            sqlpa.addParameter("@CreateDateTimeBegin", System.Data.SqlDbType.VarChar, 50, CreateDateTimeBegin);
            sqlpa.addParameter("@OrderDepartmentName", System.Data.SqlDbType.VarChar, 50, OrderDepartmentName);
            sqlpa.addParameter("@OrderUserName", System.Data.SqlDbType.VarChar, 50, OrderUserName);
            sqlpa.addParameter("@DispatchingType", System.Data.SqlDbType.Int, 0, DispatchingType);

            // CustomerRoomID gets the 8000-character size, the same as ServiceTypeID further down.
            sqlpa.addParameter("@CustomerRoomID", System.Data.SqlDbType.VarChar, 8000, CustomerRoomID);
            sqlpa.addParameter("@Content", System.Data.SqlDbType.VarChar, 50, Content);
            // A CurrHandleUserID of 0 is sent as the empty string, and any other value as its
            // decimal text, e.g. 12345 becomes "12345". The procedure therefore never receives the
            // text "0" from this method.
            sqlpa.addParameter("@CurrHandleUserID", System.Data.SqlDbType.VarChar, 50, CurrHandleUserID == 0 ? "" : CurrHandleUserID.ToString());


            // These are the window bounds computed at the top of the method, sent as ints.
            sqlpa.addParameter("@BeginIndex", System.Data.SqlDbType.Int, 0, BeginIndex);
            sqlpa.addParameter("@EndIndex", System.Data.SqlDbType.Int, 0, EndIndex);
            // The user ID comes from SystemUsers.UserID rather than from the arguments, so callers
            // cannot choose it through this method's parameters.
            sqlpa.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, SystemUsers.UserID);

            sqlpa.addParameter("@Satisfaction", System.Data.SqlDbType.VarChar, 50, Satisfaction);
            sqlpa.addParameter("@ServiceState", System.Data.SqlDbType.VarChar, 100, ServiceState);
            sqlpa.addParameter("@StyleCatalog", System.Data.SqlDbType.VarChar, 50, StyleCatalog);
            sqlpa.addParameter("@ReceptionUserID", System.Data.SqlDbType.VarChar, 200, ReceptionUserID);


            sqlpa.addParameter("@ContactPhone", System.Data.SqlDbType.VarChar, 50, ContactPhone);
            sqlpa.addParameter("@ReceptionUserName", System.Data.SqlDbType.VarChar, 200, ReceptionUserName);

            // Replace removes every single quote, e.g. "'3','7'" becomes "3,7". Calling Replace on
            // a null ServiceTypeID throws NullReferenceException before the database is reached,
            // so an empty string, not null, is needed to send no type filter.
            sqlpa.addParameter("@ServiceTypeID", System.Data.SqlDbType.VarChar, 8000, ServiceTypeID.Replace("'", ""));
            sqlpa.addParameter("@Site", System.Data.SqlDbType.VarChar, 50, Site);
            sqlpa.addParameter("@SubUserName", System.Data.SqlDbType.VarChar, 100, SubUserName);
            sqlpa.addParameter("@ServiceKind", System.Data.SqlDbType.VarChar, 50, ServiceKind);

            sqlpa.addParameter("@ContactName", System.Data.SqlDbType.VarChar, 50, ContactName);
            sqlpa.addParameter("@IsChargePay", System.Data.SqlDbType.VarChar, 50, IsChargePay);

            sqlpa.addParameter("@DistributeDateBegin", System.Data.SqlDbType.VarChar, 50, DistributeDateBegin);
            sqlpa.addParameter("@DistributeDateEnd", System.Data.SqlDbType.VarChar, 50, DistributeDateEnd);

            sqlpa.addParameter("@bUrgencyTimes", System.Data.SqlDbType.VarChar, 50, bUrgencyTimes);
            sqlpa.addParameter("@eUrgencyTimes", System.Data.SqlDbType.VarChar, 50, eUrgencyTimes);
            // LabourQuantity and WorkHour arrive as strings but are bound as Int under the
            // @IsLabourQuantity/@IsWorkHour names, after passing through PublicFuction.CNullToInt.
            sqlpa.addParameter("@IsLabourQuantity", System.Data.SqlDbType.Int, 8, PublicFuction.CNullToInt(LabourQuantity));
            sqlpa.addParameter("@IsWorkHour", System.Data.SqlDbType.Int, 8, PublicFuction.CNullToInt(WorkHour));

            sqlpa.addParameter("@handleUserID", System.Data.SqlDbType.VarChar, 50, handleUserID);
            sqlpa.addParameter("@handledepartmentId", System.Data.SqlDbType.VarChar, 50, handledepartmentId);

            // IsHold is bound directly. OverState1, OverState2 and FollowState below are already
            // ints but still pass through PublicFuction.CNullToInt.
            sqlpa.addParameter("@IsHold", System.Data.SqlDbType.Int, 4, IsHold);

            sqlpa.addParameter("@OverState1", System.Data.SqlDbType.Int, 8, PublicFuction.CNullToInt(OverState1));
            sqlpa.addParameter("@OverState2", System.Data.SqlDbType.Int, 8, PublicFuction.CNullToInt(OverState2));

            sqlpa.addParameter("@FollowState", System.Data.SqlDbType.Int, 8, PublicFuction.CNullToInt(FollowState));
            sqlpa.addParameter("@IsBuildReason", System.Data.SqlDbType.VarChar, 20, IsBuildReason);
            sqlpa.addParameter("@Timeliness", System.Data.SqlDbType.VarChar, 50, Timeliness);
            // ReceptionDepartmentID is bound as BigInt, so 0 reaches the procedure as a number,
            // not as the empty text used for CurrHandleUserID.
            sqlpa.addParameter("@ReceptionDepartmentID", System.Data.SqlDbType.BigInt, 0, ReceptionDepartmentID);
            sqlpa.addParameter("@Validity", System.Data.SqlDbType.VarChar, 10, Validity);
            sqlpa.addParameter("@AppointDateBegin", System.Data.SqlDbType.VarChar, 50, AppointDateBegin);
            sqlpa.addParameter("@AppointDateEnd", System.Data.SqlDbType.VarChar, 50, AppointDateEnd);
            sqlpa.addParameter("@BackOrderUserID", System.Data.SqlDbType.VarChar, 200, BackOrderUserID);
            sqlpa.addParameter("@CustomerClass", System.Data.SqlDbType.VarChar, 50, CustomerClass);
            sqlpa.addParameter("@ThePublic", System.Data.SqlDbType.VarChar, 50, ThePublic);
            sqlpa.addParameter("@Nature", System.Data.SqlDbType.VarChar, 50, Nature);


            DataSet rdsResult = new DataSet();
            // RunProc fills rdsResult with the procedure's result sets. The reads below depend on
            // it having returned at least two tables.
            DataSource.RunProc(ProcName, sqlpa, rdsResult);

            // Table 0 is used whole as the row source for the returned list.
            DataTable dt = rdsResult.Tables[0];
            // The count is read from row 0, column 0 of table 1 and passed through
            // PublicFuction.CNullToInt. If the second table or its first row is missing, this
            // indexing throws and no list is returned.
            int RecodeCount = PublicFuction.CNullToInt(rdsResult.Tables[1].Rows[0][0]);

            // The object initializer sets RecodeCount after the list is built from dt, so the
            // caller receives both the rows and the separate count from table 1.
            return new NSList<ServiceE>(dt) { RecodeCount = RecodeCount };
        }

        public NSList<ServiceE> SearchService_YGC(string CreateDateBegin, string CreateDateEnd, string ReceptionDateBegin, string ReceptionDateEnd,
            string AccomplishTimeBegin, string AccomplishTimeEnd, string PrecinctIDs, int IsFinishDelay, int IsBackDelay, int IsFollowDelay, int IsFeedBackDelay,
            string ServicesID, string CustomerName, string CustomerRoomName, string ServiceTypeName, string Title, string SourcesName, string SourcesNameType,
            int IsNeedFollow, int IsNeedFeedback, int CurrentStep, int ProgressStatus, int LastDispatchingPrintCount,
            string ServiceLevel, string OrderDepartment, long OrderUserID, string LastFollowProcessInfo, string LastFeedBackContent, string CreateUserName,
            string CreateDateTimeBegin, string OrderDepartmentName, string OrderUserName, int DispatchingType, string CustomerRoomIDs, string Content,
            int IsIncludeCancel, int IsIncludeComplete, int IsIncludeHandling, string ServiceTypeIDs, string Satisfaction, string ServiceState,
            long CurrHandleUserID, string StyleCatalog, string ReceptionUserID, int IsDispatchingDelay, int IsContactDelay, int IsSiteSurveyDelay,
            string ContactPhone, string ReceptionUserName, string ReceptionUserName2, string EquipNo, string EquipName, string DoupCompanyName,
            string WyglEquipID, int InspectNumber, int ServiceKindType, int PageIndex, int PageSize, string OrderBy, int QueryType, 
            int FlowID, int ServiceTypeID, long PrecinctID, long SubID, int IsEquip, string IsAcceptance, string Site, string SubUserName, 
            string IsChargePay, string ServiceKind, string FeedBackCommentStatus, string HasFeedBackStatus,
            string ResUserID, string ServiceLevelNum,string IsFollowedToday, string DistributeDateBegin, string DistributeDateEnd)
        {
            //PageIndex 从0开始
            int BeginIndex = PageSize * PageIndex + 1; //开始记录
            // The window arithmetic is the same as above, e.g. PageIndex 1 and PageSize 50 give
            // rows 51 through 100.
            int EndIndex = PageSize * (PageIndex + 1); //结束记录
            ParameterList sqlpa = new ParameterList();
            sqlpa.addParameter("@BeginDate", System.Data.SqlDbType.VarChar, 20, ReceptionDateBegin);
            sqlpa.addParameter("@EndDate", System.Data.SqlDbType.VarChar, 20, ReceptionDateEnd);
            sqlpa.addParameter("@CreateDateBegin", System.Data.SqlDbType.VarChar, 20, CreateDateBegin);
            sqlpa.addParameter("@CreateDateEnd", System.Data.SqlDbType.VarChar, 20, CreateDateEnd);
            sqlpa.addParameter("@AccomplishTimeBegin", System.Data.SqlDbType.VarChar, 20, AccomplishTimeBegin);
            sqlpa.addParameter("@AccomplishTimeEnd", System.Data.SqlDbType.VarChar, 20, AccomplishTimeEnd);

            // PrecinctIDs again binds as text under @HouseID, separate from PrecinctID, which is
            // bound as BigInt under @PrecinctID further down.
            sqlpa.addParameter("@HouseID", System.Data.SqlDbType.VarChar, 1000, PrecinctIDs);

            sqlpa.addParameter("@IsFinishDelay", System.Data.SqlDbType.Int, 0, IsFinishDelay);
            sqlpa.addParameter("@IsBackDelay", System.Data.SqlDbType.Int, 0, IsBackDelay);
            sqlpa.addParameter("@IsFollowDelay", System.Data.SqlDbType.Int, 0, IsFollowDelay);
            sqlpa.addParameter("@IsFeedBackDelay", System.Data.SqlDbType.Int, 0, IsFeedBackDelay);


            sqlpa.addParameter("@IsDispatchingDelay", System.Data.SqlDbType.Int, 0, IsDispatchingDelay);
            sqlpa.addParameter("@IsContactDelay", System.Data.SqlDbType.Int, 0, IsContactDelay);
            sqlpa.addParameter("@IsSiteSurveyDelay", System.Data.SqlDbType.Int, 0, IsSiteSurveyDelay);

            sqlpa.addParameter("@ServicesID", System.Data.SqlDbType.VarChar, 100, ServicesID);
            // CustomerName and SourcesName are filters sent only by this method, not by
            // GetServiceNewList.
            sqlpa.addParameter("@CustomerName", System.Data.SqlDbType.VarChar, 100, CustomerName);
            sqlpa.addParameter("@CustomerRoomName", System.Data.SqlDbType.VarChar, 100, CustomerRoomName);
            sqlpa.addParameter("@ServiceTypeName", System.Data.SqlDbType.VarChar, 100, ServiceTypeName);
            sqlpa.addParameter("@Title", System.Data.SqlDbType.VarChar, 100, Title);
            sqlpa.addParameter("@SourcesName", System.Data.SqlDbType.VarChar, 100, SourcesName);
            sqlpa.addParameter("@SourcesNameType", System.Data.SqlDbType.VarChar, 0, SourcesNameType);

            sqlpa.addParameter("@ServiceLevel", System.Data.SqlDbType.VarChar, 100, ServiceLevel);

            // Single quotes are stripped as in GetServiceNewList, and a null ServiceTypeIDs throws
            // here. The text list goes to @ServiceTypeIDs in this method, while @ServiceTypeID
            // below carries a single int, unlike the first method, where @ServiceTypeID carries
            // the text list.
            sqlpa.addParameter("@ServiceTypeIDs", System.Data.SqlDbType.VarChar, 8000, ServiceTypeIDs.Replace("'", ""));

            // These step and status values are plain ints passed as given, with no range check on
            // this side.
            sqlpa.addParameter("@IsNeedFollow", System.Data.SqlDbType.Int, 0, IsNeedFollow);
            sqlpa.addParameter("@IsNeedFeedback", System.Data.SqlDbType.Int, 0, IsNeedFeedback);
            sqlpa.addParameter("@CurrentStep", System.Data.SqlDbType.Int, 0, CurrentStep);
            sqlpa.addParameter("@ProgressStatus", System.Data.SqlDbType.Int, 0, ProgressStatus);


            sqlpa.addParameter("@IsIncludeCancel", System.Data.SqlDbType.Int, 0, IsIncludeCancel);
            sqlpa.addParameter("@IsIncludeComplete", System.Data.SqlDbType.Int, 0, IsIncludeComplete);
            sqlpa.addParameter("@IsIncludeHandling", System.Data.SqlDbType.Int, 0, IsIncludeHandling);


            sqlpa.addParameter("@LastDispatchingPrintCount", System.Data.SqlDbType.Int, 0, LastDispatchingPrintCount);
            sqlpa.addParameter("@OrderBy", System.Data.SqlDbType.VarChar, 1000, OrderBy);
            sqlpa.addParameter("@OrderDepartment", System.Data.SqlDbType.VarChar, 50, OrderDepartment);
            sqlpa.addParameter("@OrderUserID", System.Data.SqlDbType.BigInt, 0, OrderUserID);
            sqlpa.addParameter("@LastFollowProcessInfo", System.Data.SqlDbType.VarChar, 50, LastFollowProcessInfo);
            sqlpa.addParameter("@LastFeedBackContent", System.Data.SqlDbType.VarChar, 50, LastFeedBackContent);
            sqlpa.addParameter("@CreateUserName", System.Data.SqlDbType.VarChar, 50, CreateUserName);
            sqlpa.addParameter("@CreateDateTimeBegin", System.Data.SqlDbType.VarChar, 50, CreateDateTimeBegin);
            sqlpa.addParameter("@OrderDepartmentName", System.Data.SqlDbType.VarChar, 50, OrderDepartmentName);
            sqlpa.addParameter("@OrderUserName", System.Data.SqlDbType.VarChar, 50, OrderUserName);
            sqlpa.addParameter("@DispatchingType", System.Data.SqlDbType.Int, 0, DispatchingType);

            sqlpa.addParameter("@CustomerRoomID", System.Data.SqlDbType.VarChar, 8000, CustomerRoomIDs);
            sqlpa.addParameter("@Content", System.Data.SqlDbType.VarChar, 50, Content);
            // The same conversion applies: 0 becomes the empty string, and any other ID becomes
            // its decimal text.
            sqlpa.addParameter("@CurrHandleUserID", System.Data.SqlDbType.VarChar, 50, CurrHandleUserID == 0 ? "" : CurrHandleUserID.ToString());


            sqlpa.addParameter("@BeginIndex", System.Data.SqlDbType.Int, 0, BeginIndex);
            sqlpa.addParameter("@EndIndex", System.Data.SqlDbType.Int, 0, EndIndex);
            // The session user is added here too, independent of the arguments.
            sqlpa.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, SystemUsers.UserID);
            // QueryType is an int bound with the BigInt type; every int value fits in the BigInt
            // range.
            sqlpa.addParameter("@QueryType", System.Data.SqlDbType.BigInt, 0, QueryType);

            sqlpa.addParameter("@Satisfaction", System.Data.SqlDbType.VarChar, 50, Satisfaction);
            sqlpa.addParameter("@ServiceState", System.Data.SqlDbType.VarChar, 100, ServiceState);
            sqlpa.addParameter("@StyleCatalog", System.Data.SqlDbType.VarChar, 50, StyleCatalog);
            sqlpa.addParameter("@ReceptionUserID", System.Data.SqlDbType.VarChar, 200, ReceptionUserID);


            sqlpa.addParameter("@FlowID", System.Data.SqlDbType.Int, 0, FlowID);
            sqlpa.addParameter("@ContactPhone", System.Data.SqlDbType.VarChar, 50, ContactPhone);
            sqlpa.addParameter("@ReceptionUserName", System.Data.SqlDbType.VarChar, 200, ReceptionUserName);

            sqlpa.addParameter("@ReceptionUserName2", System.Data.SqlDbType.VarChar, 200, ReceptionUserName2);

            // ServiceTypeID is bound as an Int, so a 0 here is sent as the number 0 rather than as
            // an empty string.
            sqlpa.addParameter("@ServiceTypeID", System.Data.SqlDbType.Int, 0, ServiceTypeID);
            sqlpa.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, PrecinctID);
            sqlpa.addParameter("@SubID", System.Data.SqlDbType.BigInt, 0, SubID);

            sqlpa.addParameter("@IsEquip", System.Data.SqlDbType.Int, 0, IsEquip);
            sqlpa.addParameter("@EquipNo", System.Data.SqlDbType.VarChar, 200, EquipNo);
            sqlpa.addParameter("@EquipName", System.Data.SqlDbType.VarChar, 200, EquipName);
            sqlpa.addParameter("@DoupCompanyName", System.Data.SqlDbType.VarChar, 200, DoupCompanyName);
            // WyglEquipID gets the 8000-character size, unlike the 200-character equipment name
            // and number filters above it.
            sqlpa.addParameter("@WyglEquipID", System.Data.SqlDbType.VarChar, 8000, WyglEquipID);
            sqlpa.addParameter("@InspectNumber", System.Data.SqlDbType.Int, 0, InspectNumber);

            sqlpa.addParameter("@ServiceKindType", System.Data.SqlDbType.Int, 0, ServiceKindType);
            sqlpa.addParameter("@IsAcceptance", System.Data.SqlDbType.VarChar, 50, IsAcceptance);
            sqlpa.addParameter("@Site", System.Data.SqlDbType.VarChar, 50, Site);
            sqlpa.addParameter("@SubUserName", System.Data.SqlDbType.VarChar, 100, SubUserName);
            sqlpa.addParameter("@IsChargePay", System.Data.SqlDbType.VarChar, 50, IsChargePay);
            sqlpa.addParameter("@ServiceKind", System.Data.SqlDbType.VarChar, 50, ServiceKind);
            sqlpa.addParameter("@FeedBackCommentStatus", System.Data.SqlDbType.VarChar, 50, FeedBackCommentStatus);
            sqlpa.addParameter("@HasFeedBackStatus", System.Data.SqlDbType.VarChar, 50, HasFeedBackStatus);
            sqlpa.addParameter("@ResUserID", System.Data.SqlDbType.VarChar, 50, ResUserID);
            sqlpa.addParameter("@ServiceLevelNum", System.Data.SqlDbType.VarChar, 50, ServiceLevelNum);
            sqlpa.addParameter("@IsFollowedToday", System.Data.SqlDbType.VarChar, 50, IsFollowedToday);
            sqlpa.addParameter("@DistributeDateBegin", System.Data.SqlDbType.VarChar, 50, DistributeDateBegin);
            sqlpa.addParameter("@DistributeDateEnd", System.Data.SqlDbType.VarChar, 50, DistributeDateEnd);


            DataSet rdsResult = new DataSet();
            // The procedure name is fixed here, so QueryType affects only the @QueryType value
            // inside the procedure call.
            DataSource.RunProc("Services_SearchServicePaging", sqlpa, rdsResult);

            DataTable dt = rdsResult.Tables[0];
            // As in GetServiceNewList, a second result table with at least one row is required, or
            // indexing throws before a result is built.
            int RecodeCount = PublicFuction.CNullToInt(rdsResult.Tables[1].Rows[0][0]);

            // The rows and the total count from table 1 are returned together in one NSList.
            return new NSList<ServiceE>(dt) { RecodeCount = RecodeCount };
        }
    }
}
