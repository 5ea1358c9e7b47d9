/*
 * Builds and runs the SQL reads and writes for sales customer clues: filtered lists, paged
 * searches, detail lookups, deletes, consultant changes, change logging and recommend updates.
 * Ad-hoc list queries assemble a SELECT over Sales_CustomerClue (or its _Temp copy) with lookup
 * joins, then append a caller-supplied predicate. Paged searches pack filters into one
 * ParameterList for a stored procedure and read the total count from a second result set when
 * present. Every read that returns clue rows passes them through
 * CustomerInfo.DecryptPhoneForSales, and phone filters are encrypted with EncryptPhoneForSales
 * first. Several methods read the operator from the web Session, so they need a live HttpContext.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;




using EC = WyglClass.Elec;
using WyglClass;
using WyglClass.Tenement;
using COSystemLib;
using COSystemLib.Base;
using DataAccess.OdbcClient;
using Newtonsoft.Json;
namespace ObteLix.Sales.SalesProcess
{
    public partial class SalesCustomerClue
    {
        #region
        /// <summary>
        /// Returns every matching clue with no row limit, newest UpdateDate first; condition is a
        /// bare SQL predicate that may use the aliases below, and its @-parameters must already be
        /// in param.
        /// </summary>
        public DataTable QueryByCondition(string condition, ParameterList param)
        {

            StringBuilder sql = new StringBuilder();
            sql.Append(" select ");
            // cc.* comes first, so every clue column is present and the joined names are added
            // under their own aliases; callers read rows by these column names.
            sql.Append(" cc.*,uConsultant.UserName as ConsultantName,uLastReceptionUser.UserName as LastReceptionUserName,fr.RoomDetailName as FirstPatternName,sr.RoomDetailName as SecondPatternName,tr.RoomDetailName as ThirdPatternName,ig.HouseName as InterestGroupName,ih.HouseName as InterestHouseName, ");
            sql.Append(" pIntentionLevel.ParamValueName as IntentionLevelName,pCustomerState.ParamValueName as CustomerStateName,");
            sql.Append(" pSex.ParamValueName as SexName,uMiddleman.UserName as  MiddlemanName,");
            sql.Append(" ih2.HouseName as InterestHouseName2,ih3.HouseName as InterestHouseName3,");
            // These two correlated subqueries take the track content with the lowest and the
            // highest track ID for the clue; with a single track both columns hold the same text,
            // and with none both are NULL.
            sql.Append("(SELECT TOP 1 ActualTalkContent FROM Sales_CustomerTrack WHERE ClueID = cc.ID ORDER BY ID) AS FirstCContent,\r\n");
            sql.Append("(SELECT TOP 1 ActualTalkContent FROM Sales_CustomerTrack WHERE ClueID = cc.ID ORDER BY ID DESC) AS LastCContent \r\n");
            // All joins are LEFT joins, so a clue whose consultant, room pattern, house or
            // parameter value is missing still appears, with a NULL name column.
            sql.Append(" from Sales_CustomerClue cc with(nolock) ");
            sql.Append(" left join System_Users uConsultant with(nolock) on cc.ConsultantID =uConsultant.UserID");
            sql.Append(" left join System_Users uMiddleman with(nolock) on cc.BrokerUserID =uMiddleman.UserID");
            sql.Append(" left join System_Users uLastReceptionUser with(nolock) on cc.LastReceptionUserID = uLastReceptionUser.UserID");
            sql.Append(" left join System_ParamValue pSex with(nolock) on cc.CustomerSex = pSex.ParamValue and pSex.ParamTypeID=6");
            sql.Append(" left join CRM_RoomDetail fr with(nolock) on cc.FirstPattern = fr.ID");
            sql.Append(" left join CRM_RoomDetail sr with(nolock) on cc.SeconedPattern = sr.ID");
            sql.Append(" left join CRM_RoomDetail tr with(nolock) on cc.ThirdPattern = tr.ID");
            sql.Append(" left join CRM_HouseInfo ig with(nolock) on cc.InterestGroup = ig.ID");
            sql.Append(" left join CRM_HouseInfo ih with(nolock) on cc.InterestHouse = ih.ID");
            sql.Append(" left join CRM_HouseInfo ih2 with(nolock) on cc.InterestHouse2 = ih2.ID");
            sql.Append(" left join CRM_HouseInfo ih3 with(nolock) on cc.InterestHouse3 = ih3.ID");
            sql.Append(" left join System_ParamValue pCustomerState with(nolock) on pCustomerState.ParamValue=cc.CustomerState and pCustomerState.ParamTypeID=251004");
            sql.Append(" left join System_ParamValue pIntentionLevel with(nolock) on pIntentionLevel.ParamValue=cc.IntentionLevel and pIntentionLevel.ParamTypeID=251020");
            // The join to ci adds no selected columns here; its alias is still available to the
            // condition string.
            sql.Append(" left join Wygl_Tenement_CustomerInfo ci with(nolock) on cc.CustomerID = ci.ID");

            // "1=1" lets the optional condition always be attached with a leading " and ", whether
            // or not it is empty.
            sql.Append(" where 1=1 ");

            // A null or empty condition adds no filter, so the query returns the whole table.
            if (!string.IsNullOrEmpty(condition))
            {
                sql.Append(" and " + condition);
            }

            // Ordering is fixed; the condition cannot carry its own ORDER BY because it is placed
            // before this clause.
            sql.Append(" order by cc.UpdateDate desc");
            DataTable dt = new DataTable();
            DataSource.Query(sql.ToString(), param, dt);
            //数据库中所有的手机号皆为脱敏数据，都需要通过API中的解密方法去解密
            return new CustomerInfo().DecryptPhoneForSales(dt);
        }
        #endregion

        #region
        /// <summary>
        /// Reads the live clue table; topCount of zero or less means no TOP clause.
        /// </summary>
        public DataTable QueryByCondition(string condition, ParameterList param, int topCount)
        {
            return QueryByCondition(condition, param, topCount, false);
        }
        /// <summary>
        /// Same shape as the first overload but adds the creating user, work unit and DutyID
        /// columns, an optional row limit and a switch to the deleted-clue table.
        /// </summary>
        public DataTable QueryByCondition(string condition, ParameterList param, int topCount, bool isDel)
        {
            // With isDel true the same column list and joins are run against
            // Sales_CustomerClue_Temp, so that table must carry the same columns as the live one
            // plus DeleteUser.
            string tableName = isDel ? "Sales_CustomerClue_Temp" : "Sales_CustomerClue";
            StringBuilder sql = new StringBuilder();
            sql.Append(" select ");
            // Only a positive topCount limits rows; for example Query(id) style calls pass 1 and
            // the list search passes -1, which skips this block.
            if (topCount > 0)
            {
                sql.Append(" top(@TopCount)");
                // The @TopCount parameter is added to the caller's ParameterList, so that list now
                // holds it after the call.
                param.addParameter("@TopCount", SqlDbType.Int, 0, topCount);
            }
            sql.Append(@" cc.*,uConsultant.UserName as ConsultantName,uCreate.UserName AS CreateUser,uLastReceptionUser.UserName as LastReceptionUserName,fr.RoomDetailName as FirstPatternName,sr.RoomDetailName as SecondPatternName,tr.RoomDetailName as ThirdPatternName,ig.HouseName as InterestGroupName,ih.HouseName as InterestHouseName, 
 pIntentionLevel.ParamValueName as IntentionLevelName,pCustomerState.ParamValueName as CustomerStateName,
 pSex.ParamValueName as SexName,uMiddleman.UserName as  MiddlemanName,
 ih2.HouseName as InterestHouseName2,ih3.HouseName as InterestHouseName3,
 ii.WorkUnit,cci.DutyID
");
            // This column refers to the uDelete alias, which exists only when the matching join
            // below is also added; both depend on the same isDel flag.
            if (isDel)
            {
                sql.Append(@",uDelete.UserName as DeleteUserName");
            }
            sql.Append(@"
from " + tableName + @" cc with(nolock) 
 left join System_Users uConsultant with(nolock) on cc.ConsultantID =uConsultant.UserID
 left join System_Users uMiddleman with(nolock) on cc.BrokerUserID =uMiddleman.UserID
 left join System_Users uLastReceptionUser with(nolock) on cc.LastReceptionUserID = uLastReceptionUser.UserID
 LEFT JOIN dbo.System_Users uCreate with(nolock) ON cc.CreateUserID=uCreate.UserID
");
            // DeleteUser is joined only for the _Temp table.
            if (isDel)
            {
                sql.Append(" LEFT JOIN dbo.System_Users uDelete with(nolock) ON cc.DeleteUser=uDelete.UserID");
            }
            // ii and cci are joined through the customer record; if a customer has several
            // matching IndividualInfo or CustomerInvestigate rows, each combination yields its own
            // result row for the same clue.
            sql.Append(@"
 left join System_ParamValue pSex with(nolock) on cc.CustomerSex = pSex.ParamValue and pSex.ParamTypeID=6
 left join CRM_RoomDetail fr with(nolock) on cc.FirstPattern = fr.ID
 left join CRM_RoomDetail sr with(nolock) on cc.SeconedPattern = sr.ID
 left join CRM_RoomDetail tr with(nolock) on cc.ThirdPattern = tr.ID
 left join CRM_HouseInfo ig with(nolock) on cc.InterestGroup = ig.ID
 left join CRM_HouseInfo ih with(nolock) on cc.InterestHouse = ih.ID
 left join CRM_HouseInfo ih2 with(nolock) on cc.InterestHouse2 = ih2.ID
 left join CRM_HouseInfo ih3 with(nolock) on cc.InterestHouse3 = ih3.ID
 left join System_ParamValue pCustomerState with(nolock) on pCustomerState.ParamValue=cc.CustomerState and pCustomerState.ParamTypeID=251004
 left join System_ParamValue pIntentionLevel with(nolock) on pIntentionLevel.ParamValue=cc.IntentionLevel and pIntentionLevel.ParamTypeID=251020
 left join Wygl_Tenement_CustomerInfo ci with(nolock) on cc.CustomerID = ci.ID
 left join Wygl_Tenement_IndividualInfo ii with(nolock) on ii.CustomerID = ci.ID
 left join CRM_CustomerInvestigate cci with(nolock) on cci.CustomerID = ci.CustomerID
 where 1=1 ");



            // The condition is appended after "where 1=1", just as in the first overload.
            if (!string.IsNullOrEmpty(condition))
            {
                sql.Append(" and " + condition);
            }

            sql.Append(" order by cc.UpdateDate desc");
            DataTable dt = new DataTable();
            DataSource.Query(sql.ToString(), param, dt);
            //数据库中所有的手机号皆为脱敏数据，都需要通过API中的解密方法去解密
            return new CustomerInfo().DecryptPhoneForSales(dt);
        }

        /// <summary>
        /// Finds clues in one precinct whose main or second mobile number equals the given phone.
        /// </summary>
        public DataTable Query(string customerPhone, long precinctID)
        {
            ParameterList param = new ParameterList();
            // CustomerMPhone is compared in its stored encrypted form, so the plain number is
            // encrypted before binding; CustomerMPhone2 is compared with the plain value.
            param.addParameter("@CustomerMPhone", SqlDbType.VarChar, 100, new CustomerInfo().EncryptPhoneForSales(customerPhone));
            param.addParameter("@CustomerMPhone2", SqlDbType.VarChar, 20, customerPhone);
            param.addParameter("@PrecinctID", SqlDbType.BigInt, 0, precinctID);

            // Passing -1 for topCount returns all matches with no TOP limit.
            return this.QueryByCondition("(cc.CustomerMPhone = @CustomerMPhone or cc.CustomerMPhone2=@CustomerMPhone2) and cc.PrecinctID = @PrecinctID", param, -1);
        }

        /// <summary>
        /// Rows come from the Sales_FindRecentBirthCustomer procedure for the given operator; only
        /// phone columns are changed afterwards, by the decryption step.
        /// </summary>
        public DataTable QueryRecentBirthCustomer(long userId)
        {
            ParameterList param = new ParameterList();
            DataTable dt = new DataTable();
            param.addParameter("@OpUserID", SqlDbType.BigInt, 0, userId);
            DataSource.RunProc("Sales_FindRecentBirthCustomer", param, dt);
            return new CustomerInfo().DecryptPhoneForSales(dt);
        }

        /// <summary>
        /// PageSize and PageIndex go straight to the procedure without the defaulting or index
        /// arithmetic used by the clue search below.
        /// </summary>
        public DataTable QueryRecentBirthCustomer(long PrecinctID, long userId, int PageSize, int PageIndex, out int totalCount)
        {
            ParameterList param = new ParameterList();
            param.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PrecinctID);
            param.addParameter("@OpUserID", SqlDbType.BigInt, 0, userId);
            param.addParameter("@PageSize", SqlDbType.Int, 0, PageSize);
            param.addParameter("@PageIndex", SqlDbType.Int, 0, PageIndex);
            DataSet ds = new DataSet();
            DataSource.RunProc("Sales_RecentBirthCustomer_Search", param, ds);
            // When the procedure returns a second result set, its first cell is the total count;
            // otherwise the count is the number of rows returned on this page.
            if (ds.Tables.Count == 2)
            {
                totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            }
            else
            {
                totalCount = ds.Tables[0].Rows.Count;
            }
            return new CustomerInfo().DecryptPhoneForSales(ds.Tables[0]);
        }

        /// <summary>
        /// Convenience search with defaults: EQueryType.Default, no underlings, first-visit way 0,
        /// no birthday filter, empty consultant name, channel 0, pageSize 0 and page 0, which the
        /// full overload turns into rows 1 to 20.
        /// </summary>
        public DataTable Query(int precinctProprietor, int propertyType, int trackState, DateTime inviteBeginDate, DateTime inviteEndDate,
            DateTime trackBeginDate, DateTime trackEndDate, DateTime nextInviteBeginDate, DateTime nextInviteEndDate,
            DateTime lastVisitedBeginDate, DateTime lastVisitedEndDate,
            string customerState,
            string intentionLevel, string customerType, string customerAge, string informedWay,
            int houseArea, int canAcceptPrice, string firstVisiteBeginDate, string firstVisiteEndDate, string customerName,
            long precinctID, long UserID, string departmentID, string referrerName, string referrerUnit)
        {
            int totalCount;
            // The out total count is computed but dropped, since this overload returns only the
            // table.
            return Query(precinctProprietor, propertyType, trackState, inviteBeginDate, inviteEndDate,
                trackBeginDate, trackEndDate, nextInviteBeginDate, nextInviteEndDate,
                lastVisitedBeginDate, lastVisitedEndDate, customerState, intentionLevel, customerType, customerAge, informedWay,
                houseArea, canAcceptPrice, firstVisiteBeginDate, firstVisiteEndDate, customerName,
               precinctID, UserID, EQueryType.Default, false, departmentID, referrerName, referrerUnit, 0, false, "", 0, 0, 0, 1, out totalCount);
        }

        /// <summary>
        /// Adds every filter except the sort order, which is fixed at 1 when forwarding.
        /// </summary>
        public DataTable Query(int precinctProprietor, int propertyType, int trackState, DateTime inviteBeginDate, DateTime inviteEndDate,
            DateTime trackBeginDate, DateTime trackEndDate, DateTime nextInviteBeginDate, DateTime nextInviteEndDate,
            DateTime lastVisitedBeginDate, DateTime lastVisitedEndDate,
            string customerState, string intentionLevel, string customerType, string customerAge, string informedWay,
            int houseArea, int canAcceptPrice, string firstVisiteBeginDate, string firstVisiteEndDate, string customerName,
        long precinctID, long UserID, EQueryType queryType, bool includeUnderLings, string departmentID, string referrerName, string referrerUnit, int firstVisiteWay, bool recentBirthOnly,
        string consultantUserName, int chanel, int pageSize, int currentPage, out int totalCount)
        {
            // The literal 1 before out totalCount is the orderBy value.
            return Query(precinctProprietor, propertyType, trackState, inviteBeginDate, inviteEndDate,
                trackBeginDate, trackEndDate, nextInviteBeginDate, nextInviteEndDate,
                lastVisitedBeginDate, lastVisitedEndDate, customerState, intentionLevel, customerType, customerAge, informedWay,
                houseArea, canAcceptPrice, firstVisiteBeginDate, firstVisiteEndDate, customerName,
               precinctID, UserID, queryType, includeUnderLings, departmentID, referrerName, referrerUnit, firstVisiteWay, recentBirthOnly, consultantUserName, chanel, pageSize, currentPage, 1, out totalCount);
        }

        /// <summary>
        /// Converts the many filter arguments into parameters for the Sales_CustomerClue_Search
        /// procedure and returns one page of clues plus the total count.
        /// </summary>
        public DataTable Query(int precinctProprietor, int propertyType, int trackState, DateTime inviteBeginDate, DateTime inviteEndDate,
            DateTime trackBeginDate, DateTime trackEndDate, DateTime nextInviteBeginDate, DateTime nextInviteEndDate,
            DateTime lastVisitedBeginDate, DateTime lastVisitedEndDate, string customerState, string intentionLevel, string customerType, string customerAge, string informedWay,
            int houseArea, int canAcceptPrice, string firstVisiteBeginDate, string firstVisiteEndDate, string customerName,
        long precinctID, long UserID, EQueryType queryType, bool includeUnderLings, string departmentID, string referrerName, string referrerUnit, int firstVisiteWay, bool recentBirthOnly,
        string consultantUserName, int channel, int pageSize, int currentPage, int orderBy, out int totalCount)
        {
            // A pageSize of 0 falls back to 20; negative sizes are passed on unchanged.
            pageSize = pageSize == 0 ? 20 : pageSize;
            ParameterList param = new ParameterList();
            param.addParameter("@TrackState", SqlDbType.Int, 0, trackState);
            // DateTime.MinValue marks a date filter as unset and is sent as an empty string; any
            // other date is sent as text in yyyy-MM-dd form.
            param.addParameter("@InviteBeginDate", SqlDbType.VarChar, 20, inviteBeginDate == DateTime.MinValue ? "" : inviteBeginDate.ToString("yyyy-MM-dd"));
            param.addParameter("@InviteEndDate", SqlDbType.VarChar, 20, inviteEndDate == DateTime.MinValue ? "" : inviteEndDate.ToString("yyyy-MM-dd"));

            param.addParameter("@TrackBeginDate", SqlDbType.VarChar, 20, trackBeginDate == DateTime.MinValue ? "" : trackBeginDate.ToString("yyyy-MM-dd"));
            param.addParameter("@TrackEndDate", SqlDbType.VarChar, 20, trackEndDate == DateTime.MinValue ? "" : trackEndDate.ToString("yyyy-MM-dd"));
            param.addParameter("@NextInviteBeginDate", SqlDbType.VarChar, 20, nextInviteBeginDate == DateTime.MinValue ? "" : nextInviteBeginDate.ToString("yyyy-MM-dd"));
            param.addParameter("@NextInviteEndDate", SqlDbType.VarChar, 20, nextInviteEndDate == DateTime.MinValue ? "" : nextInviteEndDate.ToString("yyyy-MM-dd"));
            param.addParameter("@LastVisitedBeginDate", SqlDbType.VarChar, 20, lastVisitedBeginDate == DateTime.MinValue ? "" : lastVisitedBeginDate.ToString("yyyy-MM-dd"));
            param.addParameter("@LastVisitedEndDate", SqlDbType.VarChar, 20, lastVisitedEndDate == DateTime.MinValue ? "" : lastVisitedEndDate.ToString("yyyy-MM-dd"));

            param.addParameter("@CustomerState", SqlDbType.VarChar, 50, customerState);

            param.addParameter("@IntentionLevel", SqlDbType.VarChar, 50, intentionLevel);
            param.addParameter("@CustomerType", SqlDbType.VarChar, 50, customerType);
            param.addParameter("@CustomerAge", SqlDbType.VarChar, 50, customerAge);
            param.addParameter("@InformedWay", SqlDbType.VarChar, 50, informedWay);
            param.addParameter("@HouseArea", SqlDbType.Int, 0, houseArea);
            param.addParameter("@CanAcceptPrice", SqlDbType.Int, 0, canAcceptPrice);
            param.addParameter("@FirstVisiteBeginDate", SqlDbType.VarChar, 20, firstVisiteBeginDate);
            param.addParameter("@FirstVisiteEndDate", SqlDbType.VarChar, 20, firstVisiteEndDate);
            param.addParameter("@FirstVisiteWay", SqlDbType.Int, 0, firstVisiteWay);
            param.addParameter("@CustomerName", SqlDbType.VarChar, 20, customerName);
            // The same text is also sent in encrypted form as @CustomerName2, using the encryption
            // applied to stored phone numbers.
            param.addParameter("@CustomerName2", SqlDbType.VarChar, 100, new CustomerInfo().EncryptPhoneForSales(customerName));
            param.addParameter("@PrecinctID", SqlDbType.BigInt, 0, precinctID);
            param.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);
            // The enum is sent as its integer value, so reordering EQueryType members changes what
            // the procedure receives.
            param.addParameter("@For", SqlDbType.Int, 0, (int)queryType);
            param.addParameter("@IncludeUnderLings", SqlDbType.Int, 0, includeUnderLings ? 1 : 0);
            param.addParameter("@GroupID", SqlDbType.VarChar, 20, departmentID);
            param.addParameter("@PrecinctProprietor", SqlDbType.Int, 20, precinctProprietor);
            param.addParameter("@PropertyType", SqlDbType.Int, 20, propertyType);

            param.addParameter("@ReferrerName", SqlDbType.NVarChar, 50, referrerName);
            param.addParameter("@ReferrerUnit", SqlDbType.NVarChar, 50, referrerUnit);
            param.addParameter("@RecentBirthOnly", SqlDbType.Int, 0, recentBirthOnly ? 1 : 0);
            param.addParameter("@ConsultantUserName", SqlDbType.NVarChar, 20, consultantUserName);
            // The operator comes from Session["UserID"], not from the UserID argument; a missing
            // session value converts to 0.
            long opUserId = Convert.ToInt64(System.Web.HttpContext.Current.Session["UserID"]);
            param.addParameter("@OpUserID", SqlDbType.BigInt, 0, opUserId);
            // currentPage is zero-based: with pageSize 20 and currentPage 2, BeginIndex is 41 and
            // EndIndex is 60, both sent as text.
            param.addParameter("@BeginIndex", SqlDbType.VarChar, 10, pageSize * currentPage + 1);
            param.addParameter("@EndIndex", SqlDbType.VarChar, 10, pageSize * (currentPage + 1));
            // ViewRight is computed from the session operator and the precinct, not from the
            // UserID filter.
            param.addParameter("@ViewRight", SqlDbType.Int, 0, Utility.GetViewRight(opUserId, precinctID));
            param.addParameter("@OrderBy", SqlDbType.Int, 0, orderBy);
            param.addParameter("@Channel", SqlDbType.Int, 0, channel);

            DataSet ds = new DataSet();
            // The ReturnCode from the procedure is not checked here; a failed call that leaves the
            // DataSet without tables would fail on the next lines.
            DataSource.RunProc("Sales_CustomerClue_Search", param, ds);
            // Total count rule: a second result set's first cell wins; otherwise it is the row
            // count of the page itself.
            if (ds.Tables.Count == 2)
            {
                totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            }
            else
            {
                totalCount = ds.Tables[0].Rows.Count;
            }
            return new CustomerInfo().DecryptPhoneForSales(ds.Tables[0]);
        }

        /// <summary>
        /// 按查询条件对象查线索(分页)：同上走 Sales_CustomerClue_Search，另带条件对象的公客、推荐、有效跟进、接触方式、客户类别
        /// </summary>
        public DataTable Query(SalesClueQuery query, EQueryType queryType, int pageSize, int currentPage, int orderBy, out int totalCount)
        {
            // Same defaulting and paging arithmetic as the argument-list overload: pageSize 0
            // becomes 20, and page n covers rows pageSize*n+1 through pageSize*(n+1).
            pageSize = pageSize == 0 ? 20 : pageSize;
            ParameterList param = new ParameterList();
            param.addParameter("@TrackState", SqlDbType.Int, 0, query.TrackState);
            // Dates arrive as object values and are converted with CNullToStr, so any formatting
            // the procedure needs must already be in the query object.
            param.addParameter("@InviteBeginDate", SqlDbType.VarChar, 20, PublicFuction.CNullToStr(query.InviteBeginDate));
            param.addParameter("@InviteEndDate", SqlDbType.VarChar, 20, PublicFuction.CNullToStr(query.InviteEndDate));
            param.addParameter("@TrackBeginDate", SqlDbType.VarChar, 20, PublicFuction.CNullToStr(query.TrackBeginDate));
            param.addParameter("@TrackEndDate", SqlDbType.VarChar, 20, PublicFuction.CNullToStr(query.TrackEndDate));
            param.addParameter("@NextInviteBeginDate", SqlDbType.VarChar, 20, PublicFuction.CNullToStr(query.NextInviteBeginDate));
            param.addParameter("@NextInviteEndDate", SqlDbType.VarChar, 20, PublicFuction.CNullToStr(query.NextInviteEndDate));
            param.addParameter("@LastVisitedBeginDate", SqlDbType.VarChar, 20, PublicFuction.CNullToStr(query.LastVisitedBeginDate));
            param.addParameter("@LastVisitedEndDate", SqlDbType.VarChar, 20, PublicFuction.CNullToStr(query.LastVisitedEndDate));
            param.addParameter("@CustomerState", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(query.CustomerState));
            param.addParameter("@IntentionLevel", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(query.IntentionLevel));
            param.addParameter("@CustomerType", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(query.CustomerType));
            param.addParameter("@CustomerAge", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(query.CustomerAge));
            param.addParameter("@InformedWay", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(query.InformedWay));
            param.addParameter("@HouseArea", SqlDbType.Int, 0, PublicFuction.CNullToInt(query.HouseArea));
            param.addParameter("@CanAcceptPrice", SqlDbType.Int, 0, query.CanAcceptPrice);
            param.addParameter("@FirstVisiteBeginDate", SqlDbType.VarChar, 20, PublicFuction.CNullToStr(query.FirstVisiteBeginDate));
            param.addParameter("@FirstVisiteEndDate", SqlDbType.VarChar, 20, PublicFuction.CNullToStr(query.FirstVisiteEndDate));
            param.addParameter("@FirstVisiteWay", SqlDbType.Int, 0, query.FirstVisiteWay);
            param.addParameter("@CustomerName", SqlDbType.VarChar, 20, PublicFuction.CNullToStr(query.CustomerName));
            // CNullToStr runs before encryption, so a null name is encrypted as whatever that
            // helper yields for null.
            param.addParameter("@CustomerName2", SqlDbType.VarChar, 100, new CustomerInfo().EncryptPhoneForSales(PublicFuction.CNullToStr(query.CustomerName)));
            param.addParameter("@PrecinctID", SqlDbType.BigInt, 0, query.PrecinctID);
            param.addParameter("@UserID", SqlDbType.BigInt, 0, query.UserID);
            param.addParameter("@For", SqlDbType.Int, 0, (int)queryType);
            param.addParameter("@IncludeUnderLings", SqlDbType.Int, 0, query.IncludeUnderLings);
            param.addParameter("@GroupID", SqlDbType.VarChar, 20, PublicFuction.CNullToStr(query.GroupID));
            param.addParameter("@PrecinctProprietor", SqlDbType.Int, 20, query.PrecinctProprietor);
            param.addParameter("@PropertyType", SqlDbType.Int, 20, PublicFuction.CNullToInt(query.PropertyType));
            param.addParameter("@ReferrerName", SqlDbType.NVarChar, 50, PublicFuction.CNullToStr(query.ReferrerName));
            param.addParameter("@ReferrerUnit", SqlDbType.NVarChar, 50, PublicFuction.CNullToStr(query.ReferrerUnit));
            param.addParameter("@RecentBirthOnly", SqlDbType.Int, 0, query.RecentBirthOnly);
            param.addParameter("@ConsultantUserName", SqlDbType.NVarChar, 20, PublicFuction.CNullToStr(query.ConsultantUserName));
            // As in the other search, the operator id and view right come from the session, not
            // from query.UserID.
            long opUserId = Convert.ToInt64(System.Web.HttpContext.Current.Session["UserID"]);
            param.addParameter("@OpUserID", SqlDbType.BigInt, 0, opUserId);
            // Example: pageSize 0 with currentPage 0 becomes 20, giving BeginIndex 1 and EndIndex
            // 20.
            param.addParameter("@BeginIndex", SqlDbType.VarChar, 10, pageSize * currentPage + 1);
            param.addParameter("@EndIndex", SqlDbType.VarChar, 10, pageSize * (currentPage + 1));
            param.addParameter("@ViewRight", SqlDbType.Int, 0, Utility.GetViewRight(opUserId, query.PrecinctID));
            param.addParameter("@OrderBy", SqlDbType.Int, 0, orderBy);
            param.addParameter("@Channel", SqlDbType.Int, 0, query.Channel);
            // These five parameters exist only in this overload.
            param.addParameter("@IsPublic", SqlDbType.Int, 0, query.IsPublic);
            param.addParameter("@IsRecommend", SqlDbType.Int, 0, query.IsRecommend);
            param.addParameter("@HasValidTrack", SqlDbType.Int, 0, query.HasValidTrack);
            param.addParameter("@VisiteWay", SqlDbType.Int, 0, query.VisiteWay);
            param.addParameter("@CustomerKind", SqlDbType.Int, 0, query.CustomerKind);

            DataSet ds = new DataSet();
            // Unlike the other search, a negative return code raises an exception carrying the
            // procedure's summary instead of reading empty tables.
            ReturnCode rc = DataSource.RunProc("Sales_CustomerClue_Search", param, ds);
            if (rc.Code < 0)
            {
                throw new Exception(rc.Summary);
            }
            // Total count rule as above: second result set's first cell, else the page's own row
            // count.
            totalCount = ds.Tables.Count == 2 ? PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]) : ds.Tables[0].Rows.Count;
            return new CustomerInfo().DecryptPhoneForSales(ds.Tables[0]);
        }

        /// <summary>
        /// 线索详情(线索各列及其名称)；线索不存在时为 null
        /// </summary>
        public SalesClueDetailEntity GetClueDetail(long clueID)
        {
            // Lookup by primary key through the extended list query.
            ParameterList param = new ParameterList();
            param.addParameter("@ClueID", SqlDbType.BigInt, 0, clueID);
            // topCount 1 limits the read to one row; if the optional joins yield several rows for
            // this clue, only the first under the UpdateDate ordering is used.
            DataTable dt = QueryByCondition("cc.ID = @ClueID", param, 1);
            return dt.Rows.Count > 0 ? RowMapper.ToEntity<SalesClueDetailEntity>(dt.Rows[0]) : null;
        }

        public DataTable SummaryByIntentionLevel(bool includeUnderLings, long precinctID, long userID, string departmentID)
        {
            ParameterList param = new ParameterList();
            // The numeric ids and the underlings flag are bound as VarChar, so the values reach
            // the procedure as text.
            param.addParameter("@PrecinctID", SqlDbType.VarChar, 50, precinctID);
            param.addParameter("@UserID", SqlDbType.VarChar, 50, userID);
            param.addParameter("@GroupID", SqlDbType.VarChar, 50, departmentID);
            param.addParameter("@IncludeUnderLings", SqlDbType.VarChar, 2, includeUnderLings ? 1 : 0);
            // ViewRight again uses the session operator with the precinct given here.
            param.addParameter("@ViewRight", SqlDbType.Int, 0, Utility.GetViewRight(Convert.ToInt64(System.Web.HttpContext.Current.Session["UserID"]), precinctID));


            DataTable dt = new DataTable();
            DataSource.RunProc("Sales_CustomerClue_IntentionLevel_Summary", param, dt);
            return dt;
        }
        /// <summary>
        /// Deletes each clue id in a comma-separated list one by one and builds a combined success
        /// and failure message.
        /// </summary>
        public ReturnCode BatchDelete(string ids, long userId)
        {
            ReturnCode result = new ReturnCode();
            // This starting code is what is returned when ids is empty or holds no positive id;
            // otherwise the returned Code is the one from the last Delete call.
            result.Code = 100;
            int successCount = 0, failCount = 0;
            StringBuilder sbErrorDetail = new StringBuilder();
            // An empty or null list skips the loop and yields a summary reporting zero deletions.
            if (!string.IsNullOrEmpty(ids))
            {
                string[] idArr = ids.Split(',');
                for (int i = 0; i < idArr.Length; i++)
                {
                    string id = idArr[i];
                    // Entries that do not convert to a positive number, such as blanks from
                    // "1,,2", are skipped without counting as success or failure.
                    long intID = PublicFuction.CNullToInt64(id);
                    if (intID > 0)
                    {
                        // Each id is deleted in its own procedure call, so earlier deletions stay
                        // done when a later one fails.
                        result = this.Delete(intID, userId);
                        if (result.Code == 100)
                        {
                            successCount++;
                        }
                        else
                        {
                            failCount++;
                            // The clue is read back only after a failed delete to label the error
                            // line with its name and phone.
                            DataTable dt = this.Query(intID);
                            string msgPrefix = "";
                            if (dt != null && dt.Rows.Count > 0)
                            {
                                msgPrefix = PublicFuction.CNullToStr(dt.Rows[0]["ClueName"]) + "[" + PublicFuction.CNullToStr(dt.Rows[0]["CustomerMPhone"]) + "]";
                            }
                            else
                            {
                                // When the clue cannot be read back, the entry's position in the
                                // list labels the message; for "5,9" a failure on 9 reads 客户2.
                                msgPrefix = "客户" + (i + 1);
                            }

                            sbErrorDetail.AppendLine(msgPrefix + result.Summary);
                        }
                    }
                }
            }

            // Example: three ids with one failure gives a first line for two successes, then a
            // line for one failure, then one detail line per failure.
            result.Summary = "已成功删除" + successCount + "个客户。\r\n";
            if (failCount > 0)
            {
                result.Summary += failCount + "个客户删除失败。\r\n";
                result.Summary += sbErrorDetail.ToString();
            }

            return result;
        }
        /// <summary>
        /// Runs the delete procedure for one clue and replaces the summary for known negative codes
        /// with fixed text.
        /// </summary>
        public ReturnCode Delete(long id, long userId)
        {
            ParameterList param = new ParameterList();
            param.addParameter("@ClueID", SqlDbType.BigInt, 50, id);
            param.addParameter("@OpUserID", SqlDbType.BigInt, 50, userId);
            ReturnCode rc = DataSource.RunProc("Sales_CustomerClue_Delete", param);
            // The DeleteUser update on the deleted-record table runs right after the procedure,
            // before its return code is looked at.
            SalesClueDeleted clueDeleted = new SalesClueDeleted();
            //将DeleteUser填入到删除的客户记录中
            clueDeleted.UpdateDeleteUser(id);

            // Codes -1 to -4 get fixed messages; any other code keeps the procedure's own summary.
            if (rc.Code == -1)
                rc.Summary = "客户不存在或已删除";
            else if (rc.Code == -2)
                rc.Summary = "删除跟踪时发生错误";
            else if (rc.Code == -3)
                rc.Summary = "删除线索时发生错误";
            else if (rc.Code == -4)
                rc.Summary = "已存在预定、签约、保留、小订、收费等销售记录";
            return rc;
        }

        /// <summary>
        /// Assignment is a consultant change with fromUserID 0 and the distribution flag set.
        /// </summary>
        public ReturnCode DistributionClue(long clueID, long toUserID, long userID, bool needChangeSalesBusinessConsultant)
        {
            return ChangeConsultant(clueID, 0, toUserID, userID, true, needChangeSalesBusinessConsultant);

        }
        /// <summary>
        /// Hands the change to Sales_ClueConsultant_Change along with the caller's IP address for
        /// the procedure to use.
        /// </summary>
        public ReturnCode ChangeConsultant(long clueID, long fromUserID, long toUserID, long userID, bool isDistribution, bool needChangeSalesBusinessConsultant)
        {
            ParameterList param = new ParameterList();
            param.addParameter("@ClueID", SqlDbType.BigInt, 0, clueID);
            param.addParameter("@NewConsultantID", SqlDbType.BigInt, 0, toUserID);
            param.addParameter("@OpUserID", SqlDbType.BigInt, 0, userID);
            param.addParameter("@IsDistribution", SqlDbType.Int, 0, isDistribution ? 1 : 0);
            param.addParameter("@NeedChangeSalesBusinessConsultant", SqlDbType.Int, 0, needChangeSalesBusinessConsultant ? 1 : 0);
            // Reads the client address from the current request, so this call needs an active
            // HttpContext.
            param.addParameter("@IPAddress", SqlDbType.VarChar, 20, System.Web.HttpContext.Current.Request.UserHostAddress);
            return DataSource.RunProc("Sales_ClueConsultant_Change", param);
        }

        /// <summary>
        /// Name search for a consultant's own clues in one precinct, returning at most ten rows,
        /// most recently visited first.
        /// </summary>
        public DataTable Query(string key, long pid, long userID)
        {
            // CHARINDEX(@Key, ClueName) > 0 matches the key anywhere in the name; the constant 0
            // column labels these rows with CustomerType 0 for callers that merge them with other
            // results.
            string sqlHead = "select top 10 0 as CustomerType, cc.CustomerID,cc.PrecinctID,cc.ID as ClueID, " +
                "cc.ClueName as CustomerName,cc.CustomerMPhone as MPhone,cc.CustomerMPhone2 as MPhone2, cc.CustomerHPhone as HPhone," +
                "cc.LastVisitedDate from Sales_CustomerClue cc with(nolock) " +
                " where CHARINDEX(@Key, cc.ClueName)>0 and cc.ConsultantID=@UserID and cc.PrecinctID=@PrecinctID order by cc.LastVisitedDate desc";
            ParameterList param = new ParameterList();
            param.addParameter("@Key", SqlDbType.VarChar, 50, key);
            param.addParameter("@PrecinctID", SqlDbType.BigInt, 0, pid);
            param.addParameter("@UserID", SqlDbType.BigInt, 0, userID);

            DataTable dt = new DataTable();
            DataSource.Query(sqlHead, param, dt);
            return new CustomerInfo().DecryptPhoneForSales(dt);
        }

        /// <summary>
        /// Appends one change-history row for a clue with the business label, detail text, user and
        /// remark; it writes only and does not check that the clue exists.
        /// </summary>
        public ReturnCode DoLog(long clueId, string business, string changeDetail, long opUserId, string remark)
        {
            // Columns not listed here are left to the table's defaults.
            string sql = "insert into Sales_CustomerClue_ChangeDetail(ClueID,Business,ChangeDetail,UserID,Remark) " +
                        "values(@ClueID,@Business,@ChangeDetail,@UserID,@Remark)";

            ParameterList param = new ParameterList();
            param.addParameter("@ClueID", SqlDbType.BigInt, 0, clueId);
            param.addParameter("@Business", SqlDbType.VarChar, 50, business);
            param.addParameter("@ChangeDetail", SqlDbType.VarChar, 8000, changeDetail);
            param.addParameter("@UserID", SqlDbType.BigInt, 0, opUserId);
            param.addParameter("@Remark", SqlDbType.VarChar, 1000, remark);

            return DataSource.Execute(sql, param);
        }
        #endregion

        /// <summary>
        /// Chooses how to find the customer: a positive customerID is looked up directly, otherwise
        /// the best match by mobile phone and clue name is used.
        /// </summary>
        private CustomerEntityX GetCustomerEntityX(long customerID, string customerMPhone, string clueName)
        {
            // _customInfo is a field held by the class, so both lookups share that one instance.
            return customerID > 0 ? this._customInfo.FindCustomerX(customerID) : this._customInfo.FindMostMatchCustomerX(customerMPhone, clueName);
        }
        /// <summary>
        /// 更正数据真实性
        /// </summary>
        /// <returns></returns>
        private void GetCorrectCustomerInfo(long clueID, long customerID, ref string customerMPhone, ref string clueName, ref string customerAddr,
                                    ref string customerHPhone, ref int customerSex)
        {
            // When the matched customer exists but cannot be modified, the clue's name, address,
            // home phone and sex are brought back in line with the customer record; otherwise the
            // ref values are left as passed.
            CustomerEntityX customerEntityX = GetCustomerEntityX(customerID, customerMPhone, clueName);
            // Both flags come from the looked-up entity; a customer that is missing or still
            // modifiable leaves the caller's values untouched.
            if (customerEntityX.isExists && !customerEntityX.isCanModify)
            {
                DataTable dtSalesCustomerClue = null;
                // A positive clueID means an existing clue is being edited, so its stored values
                // are read for comparison.
                if (clueID > 0)//具备是修改操作
                {
                    dtSalesCustomerClue = this.Query(clueID);
                }
                if (dtSalesCustomerClue != null && dtSalesCustomerClue.Rows.Count > 0)//按修改操作
                {

                    DataRow scRow = dtSalesCustomerClue.Rows[0];
                    string clueName_X = scRow["ClueName"].ToString();
                    string customerAddr_X = scRow["CustomerAddr"].ToString();
                    string customerHPhone_X = scRow["CustomerHPhone"].ToString();
                    int customerSex_X = PublicFuction.CNullToInt(scRow["CustomerSex"]);
                    // The stored sex 2 is mapped to 0 only for comparison with the customer
                    // record's Sex.
                    customerSex_X = customerSex_X == 2 ? 0 : customerSex_X;

                    //是否继续延用sc中的值
                    clueName = clueName_X.Equals(customerEntityX.Name) ? clueName_X : clueName;
                    // Each field keeps the stored clue value only when it already equals the
                    // customer record; otherwise the caller's new value stays.
                    customerAddr = customerAddr_X.Equals(customerEntityX.Address) ? customerAddr_X : customerAddr;
                    customerHPhone = customerHPhone_X.Equals(customerEntityX.HomePhone) ? customerHPhone_X : customerHPhone;
                    // Example: stored 2 and customer Sex 0 compare equal, so 2 is kept; stored 1
                    // with customer Sex 0 differ, so the result is 2; any nonzero customer Sex
                    // other than the stored one is used as is.
                    customerSex = customerEntityX.Sex == customerSex_X ? PublicFuction.CNullToInt(scRow["CustomerSex"]) :
                        customerEntityX.Sex == 0 ? 2 : customerEntityX.Sex;

                }
                else
                {
                    // For a new clue, or an id that no longer reads back, name, address and home
                    // phone are copied from the customer record; sex is left as passed.
                    clueName = customerEntityX.Name;
                    customerAddr = customerEntityX.Address;
                    customerHPhone = customerEntityX.HomePhone;
                }
            }

        }
        /// <summary>
        /// 从数据库中获取客户完整字段信息
        /// </summary>
        private void GetExistsCustomerInfo(long customerID, ref string customerMPhone, ref string clueName, ref string customerAddr,
                                    ref string customerHPhone, ref int customerSex, ref int cardType, ref string cardNO, ref DateTime customerBirthday)
        {
            // Fills in caller fields that were not supplied, using sentinel values: null strings,
            // -1 for sex and card type, and MinValue or MaxValue for the birthday.
            CustomerEntityX customerEntityX = GetCustomerEntityX(customerID, customerMPhone, clueName);
            if (customerEntityX.isExists)
            {
                // Only unsupplied fields are replaced; an empty string counts as supplied and is
                // kept.
                customerAddr = customerAddr == null ? customerEntityX.Address : customerAddr;
                customerHPhone = customerHPhone == null ? customerEntityX.HomePhone : customerHPhone;
                // A sex of -1 takes the customer's Sex, with 0 mapped to 2 as in the correction
                // routine.
                customerSex = customerSex == -1 ? (customerEntityX.Sex == 0 ? 2 : customerEntityX.Sex) : customerSex;
                cardType = cardType == -1 ? PublicFuction.CNullToInt(customerEntityX.IdType) : cardType;
                cardNO = cardNO == null ? customerEntityX.IDNumber : cardNO;
                // Both DateTime extremes count as no birthday given.
                customerBirthday = (customerBirthday == DateTime.MinValue || customerBirthday == DateTime.MaxValue) ?
                    PublicFuction.CNullToDate(customerEntityX.Birthday) : customerBirthday;
            }
        }

        /// <summary>
        /// Points a clue at a recommend: the broker user is the recommend's creator, and a
        /// before-and-after note is logged before the update runs.
        /// </summary>
        public ReturnCode UpdateByRecommend(long clueId, long recommendId, long opUserID)
        {
            // The recommend is loaded first because its CreateUserID and BrokerID are written to
            // the clue.
            Middleman.SalesWatchRecommendEntity recommend = new Middleman.SalesWatchRecommend().Query(recommendId);

            ParameterList param = new ParameterList();
            param.addParameter("@BrokerUserID", SqlDbType.BigInt, 0, recommend.CreateUserID);
            param.addParameter("@RecommendID", SqlDbType.BigInt, 0, recommendId);
            param.addParameter("@UpdateUserID", SqlDbType.BigInt, 0, opUserID);
            param.addParameter("@BrokerID", SqlDbType.BigInt, 0, recommend.BrokerID);
            param.addParameter("@ID", SqlDbType.BigInt, 0, clueId);

            string changeDetail = "";
            // The current values are read only to describe them in the log text.
            DataTable dt = Query(clueId);
            if (dt != null && dt.Rows.Count > 0)
            {
                changeDetail = "原>>BrokerUserID[" + dt.Rows[0]["BrokerUserID"] + "],RecommendID[" + dt.Rows[0]["RecommendID"] + "]";
            }
            // Example: a clue with BrokerUserID 5 and RecommendID 7 moving to creator 9 and
            // recommend 12 logs
            // 原>>BrokerUserID[5],RecommendID[7];现>>BrokerUserID[9],RecommendID[12]; if the clue
            // cannot be read, the text starts at ;现>>.
            changeDetail = changeDetail + ";现>>BrokerUserID[" + recommend.CreateUserID + "],RecommendID[" + recommendId + "]";
            // The log row is written before the update, so it is stored even when the update that
            // follows does not change any row.
            this.DoLog(clueId, "客户推荐更新", changeDetail, opUserID, "");

            // UpdateDate is set from the database clock with GETDATE(), and the ReturnCode of this
            // statement is what the caller receives.
            return DataSource.Execute("update Sales_CustomerClue set BrokerUserID = @BrokerUserID, RecommendID=@RecommendID,UpdateDate=GETDATE(),UpdateUserID=@UpdateUserID,BrokerID=@BrokerID where ID=@ID", param);
        }
    }

}
