/*
 * Creates customer clue records from recommendation records, reads track, contract and
 * distribution-log data for clues, maps integer codes to display labels, and runs the customer
 * analysis reports. Comma-separated clue ID lists go through SafeIdList, and date text goes
 * through SafeText, before either is concatenated into inline SQL. Most analysis methods share
 * GetCondition, which turns an AnalysisQuery into a SQL fragment starting with " and" and picks a
 * summary kind. That fragment is sent to a stored procedure as @Condition, or appended after
 * "WHERE 1=1" in an inline query. The report detail methods pass their result table through
 * CustomerInfo.DecryptPhoneForSales before returning it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using COSystemLib;
using System.Data;
using COSystemLib.Ado;
using COSystemLib.Base;
using COSystemLib.BPMWorkFlow;
using WyglClass.Tenement;
using ObteLix.Sales.SalesLogic;
using ObteLix.Sales.Middleman;
using Newtonsoft.Json.Linq;

namespace ObteLix.Sales.SalesProcess {
    public partial class SalesCustomerClue {

        /// <summary>
        /// 新建置业顾问--置业顾问推荐
        /// </summary>
        /// <param name="recommendId"></param>
        /// <param name="firstVisitedDate"></param>
        /// <param name="consultantID"></param>
        /// <param name="opUserID"></param>
        /// <returns></returns>
        public long CreateByRecommend(long recommendId, DateTime firstVisitedDate,
                        long consultantID, long opUserID) {
            // The recommendation record supplies the house, customer name, sex, phone, creator,
            // broker and customer IDs that are copied into the new clue.
            SalesWatchRecommendEntity entity = new SalesWatchRecommend().Query(recommendId);
            long newId = 0;
            // The contact date is the current time cut to minutes. The visit way is fixed to Call,
            // the visit count to First and the state to NewClue. consultantID is passed twice; the
            // log note labels the second one LastReceptionUserID. firstVisitedDate is passed
            // twice, both times formatted "yyyy-MM-dd HH:mm". The ID returned by AddClueInfo
            // becomes the method's result.
            newId = AddClueInfo(entity.HouseID,
               DateTime.Now.ToString("yyyy-MM-dd HH:mm"),
               entity.CustomerName, entity.CustomerSex, entity.CustomerMobilePhone,
               (int)EnumVisitWay.Call, (int)EnumVisitTimes.First, (int)EnumCustomerClueState.NewClue, consultantID, consultantID,
                   firstVisitedDate.ToString("yyyy-MM-dd HH:mm"), opUserID, firstVisitedDate.ToString("yyyy-MM-dd HH:mm"), 1, entity.CreateUserID,
                   recommendId, (int)EnumCustomerClueProvider.CallCenter, true, entity.BrokerID,entity.CustomerID);

            // Builds the log text as comma-separated Name[value] pairs, for example
            // "PrecinctID[12],CustomerName[...]". FirstVisitedDate is written to the day only,
            // while the clue itself received minute precision.
            string note = "";
            note += "PrecinctID[" + entity.HouseID + "]," +
                "CustomerName[" + entity.CustomerName + "]," +
                "CustomerSex[" + entity.CustomerSex + "]," +
                "CustomerMobilePhone[" + entity.CustomerMobilePhone + "]," +
                "VisitWay[" + (int)EnumVisitWay.Call + "]," +
                "VisitTimes[" + (int)EnumVisitTimes.First + "]," +
                "customerState[" + (int)EnumCustomerClueState.NewClue + "]," +
                "consultantID[" + consultantID + "]," +
                "LastReceptionUserID[" + consultantID + "]," +
                "FirstVisitedDate[" + firstVisitedDate.ToString("yyyy-MM-dd") + "]," +
                "firstVisitWay[" + (int)EnumVisitWay.Call + "]," +
                "recommendId[" + recommendId + "]," +
                "ClueProvider[" + (int)EnumCustomerClueProvider.CallCenter + "]," +
                "BrokerUserID[" + entity.CreateUserID + "]";

            // Logging runs after AddClueInfo so that the entry is keyed by the ID of the clue just
            // created.
            DoLog(newId, "客户推荐创建", note, opUserID, "");
            return newId;
        }

        /// <summary>
        /// Splits on commas, trims each token and keeps only tokens that parse as long, re-emitted
        /// in canonical form. For example, "12, 7,abc,,-3" becomes "12,7,-3". Null or empty input
        /// is returned unchanged. Input with no parsable token returns "", which the callers treat
        /// as empty.
        /// </summary>
        private static string SafeIdList(string ids) {
            if (string.IsNullOrEmpty(ids)) {
                return ids;
            }
            List<string> list = new List<string>();
            foreach (string item in ids.Split(',')) {
                long id;
                if (long.TryParse(item.Trim(), out id)) {
                    list.Add(id.ToString());
                }
            }
            return string.Join(",", list);
        }

        /// <summary>
        /// Doubles each single quote so the text stays inside a SQL string literal; for example,
        /// O'Neil becomes O''Neil. Null stays null.
        /// </summary>
        private static string SafeText(string text) {
            return text == null ? null : text.Replace("'", "''");
        }

        public DataTable QueryFirstTrack(string clueIDs) {
            // The list is normalised before the emptiness test, so input made only of non-numeric
            // tokens returns null without querying.
            clueIDs = SafeIdList(clueIDs);
            if (!string.IsNullOrEmpty(clueIDs)) {
                StringBuilder sb = new StringBuilder();
                // The table variable collects one track ID per clue. The second SELECT then joins
                // those IDs back to read the track details.
                sb.Append(" DECLARE @TbTrack TABLE(");
                sb.Append(" \tTrackID\t\tBIGINT");
                sb.Append(" )");
                sb.Append(" INSERT INTO @TbTrack");
                // MIN(ct.ID) takes the lowest track ID per clue, used here as the first track.
                // Only rows with TackState=1 count.
                sb.Append(" SELECT MIN(ct.ID) AS TrackID FROM dbo.Sales_CustomerClue cc with(nolock) ");
                sb.Append(" LEFT JOIN dbo.Sales_CustomerTrack ct with(nolock) ON ct.ClueID = cc.ID");
                sb.Append(" WHERE cc.ID IN(" + clueIDs + ") and TackState=1");
                sb.Append(" GROUP BY cc.ID");
                // The result columns are ClueID, TrackID, ActualTalkContent and VisiteDate, one
                // row per clue that has a qualifying track.
                sb.Append(" SELECT ct.ClueID,t.TrackID,ct.ActualTalkContent,ct.VisiteDate FROM @TbTrack t,Sales_CustomerTrack ct with(nolock) ");
                sb.Append(" WHERE t.TrackID = ct.ID");
                DataTable dt = new DataTable();
                DataSource.Query(sb.ToString(), null, dt);
                return dt;
            } else {
                // An empty or unusable ID list yields null rather than an empty table, so callers
                // must check for null.
                return null;
            }
        }

        public DataTable QueryLastTrack(string clueIDs) {
            // Has the same shape and return rules as QueryFirstTrack. The only difference is that
            // MAX picks the highest track ID per clue, the latest one.
            clueIDs = SafeIdList(clueIDs);
            if (!string.IsNullOrEmpty(clueIDs)) {
                StringBuilder sb = new StringBuilder();
                sb.Append(" DECLARE @TbTrack TABLE(");
                sb.Append(" \tTrackID\t\tBIGINT");
                sb.Append(" )");
                sb.Append(" INSERT INTO @TbTrack");
                sb.Append(" SELECT Max(ct.ID) AS TrackID FROM dbo.Sales_CustomerClue cc with(nolock) ");
                sb.Append(" LEFT JOIN dbo.Sales_CustomerTrack ct with(nolock) ON ct.ClueID = cc.ID");
                sb.Append(" WHERE cc.ID IN(" + clueIDs + ") and TackState=1");
                sb.Append(" GROUP BY cc.ID");
                sb.Append(" SELECT ct.ClueID,t.TrackID,ct.ActualTalkContent,ct.VisiteDate FROM @TbTrack t,Sales_CustomerTrack ct with(nolock) ");
                sb.Append(" WHERE t.TrackID = ct.ID");
                DataTable dt = new DataTable();
                DataSource.Query(sb.ToString(), null, dt);
                return dt;
            } else {
                return null;
            }
        }

        /// <summary>
        /// 取得客户认购过的次数
        /// </summary>
        /// <param name="clueIDs"></param>
        /// <returns></returns>
        public DataTable GetContractCount(string clueIDs) {
            // Returns null for an empty or fully non-numeric ID list, as the track queries do.
            clueIDs = SafeIdList(clueIDs);
            if (!string.IsNullOrEmpty(clueIDs)) {
                StringBuilder sb = new StringBuilder();
                // Matches each clue to contracts by the same project and customer, counts the
                // matches and reports the highest contract ID. Because this is an inner join,
                // clues with no matching contract are absent from the result.
                sb.Append(" SELECT cc.ID as ClueID,COUNT(cc.ID) AS ContractCount ,MAX(sc.ID) AS ContractID FROM dbo.Sales_CustomerClue cc with(nolock),");
                sb.Append(" Sales_Contract sc with(nolock) ");
                sb.Append(" WHERE cc.PrecinctID = sc.PrecinctID");
                sb.Append("  AND cc.CustomerID = sc.CustomerID");
                // Only contracts that are not canceled and whose BStatus is outside the listed
                // values are counted.
                sb.Append("  AND sc.IsCanceled = 0 ");
                sb.Append("  AND sc.BStatus not in (1,2,3,4,5) ");
                sb.Append("  AND cc.ID IN (" + clueIDs + ")");
                sb.Append("  GROUP BY cc.ID");
                DataTable dt = new DataTable();
                DataSource.Query(sb.ToString(), null, dt);
                return dt;
            } else {
                return null;
            }
        }

        /// <summary>
        /// 获取项目的有效活动方案
        /// </summary>
        /// <param name="precinctID"></param>
        /// <returns></returns>
        public DataTable GetActivitySchemeIDList(long precinctID) {
            // precinctID is a long, so only digits are concatenated. BPMDBSetting.DBNameSql
            // prefixes the workflow task table. The query returns approved, unexpired schemes for
            // the project, newest TaskID first.
            string strSQL = "select mas.TaskID,Title from Market_ActivityScheme mas  with(nolock), " + BPMDBSetting.DBNameSql + "BPMInsttasks t  with(nolock) where t.TaskID=mas.TaskID and t.State='Approved' and mas.IsExpire=0 and PrecinctID=" + precinctID + " order by mas.TaskID desc";
            DataTable dt = new DataTable();
            DataSource.Query(strSQL.ToString(), null, dt);
            return dt;
        }


        /// <summary>
        /// 查询客户流转日志
        /// </summary>
        /// <param name="consultantName">当前业务员</param>
        /// <param name="precinctID">项目</param>
        /// <returns></returns>
        public DataTable QueryDistributeLog(string consultantName, long precinctID, long opUserID) {
            // Limits results to projects linked to the operator in CRM_OperatorHouse. It then
            // drops projects where the user holds only roles without the right on menu '250513'. A
            // project where the user also holds a role with that right stays included.
            string sqlterm = "";
            sqlterm += " and cc.PrecinctID in(select HouseID from CRM_OperatorHouse with(nolock) where OperatorCode=" + opUserID + ")" +
                 "  and cc.PrecinctID not in (select PrecinctID from Sales_UserPrecinctRole with(nolock) where UserID = " + opUserID + " and RoleID not in (SELECT RoleID FROM System_RoleRight with(nolock) where MenuID ='250513') and PrecinctID not in ( select PrecinctID from Sales_UserPrecinctRole with(nolock) where UserID =" + opUserID + "and RoleID in (SELECT RoleID FROM System_RoleRight with(nolock) where MenuID = '250513') ) ) ";
            // A precinctID of 0 or less leaves every project in the operator's scope.
            if (precinctID > 0) {
                sqlterm += " and cc.PrecinctID=" + precinctID;
            }
            StringBuilder strSQL = new StringBuilder();
            strSQL.Append(" SELECT cc.PrecinctID,hi.HouseName as PrecinctName, cc.ClueName,cc.CustomerMPhone,  cd.ClueID,NewConsultantID,OldConsultantID,cd.CreateDateTime,cd.CreateUserID,");
            strSQL.Append(" \t\t newUser.UserName AS NewConsultantName,oldUser.UserName AS OldConsultantName,");
            strSQL.Append(" \t\t createUser.UserName AS CreateUserName");
            strSQL.Append(" \t\tFROM dbo.Sales_ClueConsultantChangeDetail cd with(nolock) ");
            strSQL.Append(" \t\tLEFT JOIN  dbo.Sales_CustomerClue cc with(nolock) on cc.id=cd.ClueID ");
            strSQL.Append(" \t\tLEFT JOIN dbo.CRM_HouseInfo hi with(nolock) ON hi.ID = cc.PrecinctID");
            strSQL.Append(" \t\tLEFT JOIN dbo.System_Users newUser with(nolock) ON newUser.UserID = cd.NewConsultantID");
            strSQL.Append(" \t\tLEFT JOIN System_Users oldUser with(nolock) ON oldUser.UserID = cd.OldConsultantID");
            strSQL.Append(" \t\tLEFT JOIN System_Users createUser with(nolock) ON createUser.UserID = cd.CreateUserID");
            // Rows are matched by the old consultant's user name, and only change records with
            // ChangeReason 5 are kept.
            strSQL.Append(" \t\tWHERE  oldUser.UserName =@ConsultantName AND ChangeReason=5");
            strSQL.Append(sqlterm);
            // Newest distribution records come first.
            strSQL.Append(" order by \tcd.CreateDateTime desc\t");
            ParameterList parameter = new ParameterList();
            // The name is bound as a parameter, not concatenated. A null name is sent as an empty
            // string.
            parameter.addParameter("@ConsultantName", SqlDbType.NVarChar, 0, consultantName ?? "");
            DataTable dt = new DataTable();
            DataSource.Query(strSQL.ToString(), parameter, dt);
            return dt;
        }

        /// <summary>
        /// 来访途径
        /// </summary>
        public static string GetFirstVisiteWayName(int value) {
            // Maps the first-visit-way codes 1 to 3 to labels. Any other value, including 0, gives
            // an empty string.
            switch (value) {
                case 1: return "来电";
                case 2: return "来访";
                case 3: return "其他";
                default: return "";
            }
        }

        /// <summary>
        /// 是否业主
        /// </summary>
        public static string GetIsPrecinctProprietorName(int value) {
            // Unlike the other label maps, code 0 here has its own label; unknown codes give an
            // empty string.
            switch (value) {
                case 0: return "未知";
                case 1: return "本项目业主";
                case 2: return "否";
                case 3: return "蓝湾业主";
                default: return "";
            }
        }

        /// <summary>
        /// 是否个人会员
        /// </summary>
        public static string GetIsMemberName(int value) {
            // Only codes 1 and 2 have labels; anything else gives an empty string.
            switch (value) {
                case 1: return "是";
                case 2: return "否";
                default: return "";
            }
        }

        /// <summary>
        /// 目前拥有住房
        /// </summary>
        public static string GetCurrHaveHouseCountName(int value) {
            // The label is the code minus one: code 1 means no homes, and 4 means more than two.
            switch (value) {
                case 1: return "0套";
                case 2: return "1套";
                case 3: return "2套";
                case 4: return "2套以上";
                default: return "";
            }
        }

        /// <summary>
        /// 客户现居城市
        /// </summary>
        public static string GetResidencePlaceName(int value) {
            // Codes 1 to 4 run from local through in-province and out-of-province to abroad; other
            // codes give an empty string.
            switch (value) {
                case 1: return "本地";
                case 2: return "省内";
                case 3: return "省外";
                case 4: return "境外";
                default: return "";
            }
        }
        #region 分析系列

        /// <summary>
        /// 数据提取--客户新增表
        /// </summary>
        /// <returns></returns>
        public NSList<TrackSummaryCountItem> GetCustomerAddReport(long userID, long precinctID, DateTime date) {
            // The stored procedure receives user, project and date. The resulting table is passed
            // to the NSList constructor to build the typed list.
            ParameterList parameter = new ParameterList();
            parameter.addParameter("@UserID", SqlDbType.VarChar, 30, userID);
            parameter.addParameter("@PrecinctID", SqlDbType.BigInt, 10, precinctID);
            parameter.addParameter("@Date", SqlDbType.Date, 15, date);

            DataTable dt = new DataTable();
            DataSource.RunProc("Sales_CustomerAdd_Report", parameter, dt);
            return new NSList<TrackSummaryCountItem>(dt);
        }

        /// <summary>
        /// 数据提取--客户统计表
        /// </summary>
        /// <returns></returns>
        public NSList<CustomerCountItem> GetCustomerCountReport(long userID, long precinctID) {
            // Same as GetCustomerAddReport but without a date parameter.
            ParameterList parameter = new ParameterList();
            parameter.addParameter("@UserID", SqlDbType.VarChar, 30, userID);
            parameter.addParameter("@PrecinctID", SqlDbType.BigInt, 10, precinctID);


            DataTable dt = new DataTable();
            DataSource.RunProc("Sales_CustomerCount_Report", parameter, dt);
            return new NSList<CustomerCountItem>(dt);
        }

        /// <summary>
        /// 数据提取--签约情况表
        /// </summary>
        /// <returns></returns>
        public NSList<SignedEntity> GetCustomerSignedReport(long userID, long precinctID, DateTime date) {
            // Same parameter set as GetCustomerAddReport, read into SignedEntity items.
            ParameterList parameter = new ParameterList();
            parameter.addParameter("@UserID", SqlDbType.VarChar, 30, userID);
            parameter.addParameter("@PrecinctID", SqlDbType.BigInt, 10, precinctID);
            parameter.addParameter("@Date", SqlDbType.Date, 15, date);

            DataTable dt = new DataTable();
            DataSource.RunProc("Sales_CustomerSigned_Report", parameter, dt);
            return new NSList<SignedEntity>(dt);
        }

        public DataTable GetAddCustomer(long consultantID, long precinctID, DateTime date, int dateType, long groupID, int isTotal) {
            // Besides the caller's filters, this adds @Userid from SystemUsers.UserID, so the rows
            // depend on the signed-in user and not only on the arguments.
            ParameterList parameter = new ParameterList();
            parameter.addParameter("@ConsultantID", SqlDbType.VarChar, 10, consultantID);
            parameter.addParameter("@PrecinctID", SqlDbType.BigInt, 10, precinctID);
            parameter.addParameter("@Date", SqlDbType.Date, 20, date);
            parameter.addParameter("@Type", SqlDbType.Int, 1, dateType);
            parameter.addParameter("@GroupID", SqlDbType.BigInt, 10, groupID);
            parameter.addParameter("@IsTotal", SqlDbType.Int, 1, isTotal);
            parameter.addParameter("@Userid", SqlDbType.BigInt, 10, SystemUsers.UserID);
            DataTable dt = new DataTable();
            DataSource.RunProc("Sales_CustomerAdd_Report_Detail", parameter, dt);
            // Phone numbers are decrypted on the returned table before it leaves this method.
            return new CustomerInfo().DecryptPhoneForSales(dt);
        }

        public DataTable GetCountCustomer(long consultantID, long precinctID, int level, int state, long groupID, int isTotal) {
            // Takes level and state filters instead of a date, and also adds the signed-in user
            // and decrypts phones before returning.
            ParameterList parameter = new ParameterList();
            parameter.addParameter("@ConsultantID", SqlDbType.VarChar, 10, consultantID);
            parameter.addParameter("@PrecinctID", SqlDbType.BigInt, 10, precinctID);
            parameter.addParameter("@Level", SqlDbType.Int, 0, level);
            parameter.addParameter("@State", SqlDbType.Int, 0, state);
            parameter.addParameter("@GroupID", SqlDbType.BigInt, 10, groupID);
            parameter.addParameter("@IsTotal", SqlDbType.Int, 1, isTotal);
            parameter.addParameter("@Userid", SqlDbType.BigInt, 10, SystemUsers.UserID);
            DataTable dt = new DataTable();
            DataSource.RunProc("Sales_CustomerCount_Report_Detail", parameter, dt);
            return new CustomerInfo().DecryptPhoneForSales(dt);
        }

        /// <summary>
        /// Builds the consultant scope. With a project, it matches clues whose consultant is in a
        /// sales group of that project linked to UserID, or clues the user owns, in both cases
        /// within that project. For example, PrecinctID 8 and UserID 3 give "(cc.ConsultantID
        /// in(... sgc.PrecinctID= 8 ... sgu.UserID =3) and cc.PrecinctID =8) or (cc.ConsultantID =3
        /// and cc.PrecinctID = 8)". Both values are longs, so only digits are inserted.
        /// </summary>
        private string GetCondition(long UserID, long PrecinctID) {
            string sqlcondition = "";
            if (PrecinctID > 0) {
                sqlcondition = string.Format(@" and (
                        (
                             cc.ConsultantID in(
                                SELECT sgc.ConsultantID FROM dbo.Sales_SalesGroup2Consultant sgc with(nolock),Sales_SalesGroup2User sgu with(nolock)
                               WHERE sgc.PrecinctID= {0} 
                                and  sgc.SalesGroupID = sgu.SalesGroupID 
                                AND sgu.UserID ={1} 
                            ) 
                             and cc.PrecinctID ={0} 
                        )
                         or (cc.ConsultantID ={1} and cc.PrecinctID = {0})
                    )", PrecinctID, UserID);
            } else {
                // Without a project, group membership is matched across all projects and no
                // project filter is added.
                sqlcondition = string.Format(" and (\r\n                                    cc.ConsultantID in(\r\n\t\t                                SELECT sgc.ConsultantID FROM dbo.Sales_SalesGroup2Consultant sgc with(nolock),\r\n\t\t                                Sales_SalesGroup2User sgu with(nolock)\r\n\t\t                                WHERE  sgc.SalesGroupID = sgu.SalesGroupID\r\n\t\t                                AND sgu.UserID ={0}\r\n\t\t                            )\r\n                                    or cc.ConsultantID ={0}\r\n                                )", UserID);
            }
            return sqlcondition;
        }
        /// <summary>
        /// Passes an empty contract fragment, so the contract subquery, when used, has no extra
        /// terms.
        /// </summary>
        private string GetCondition(AnalysisQuery query, out int SummaryKind) {
            return GetCondition(query, "", out SummaryKind);
        }
        /// <summary>
        /// Appends filters in a fixed order: consultant scope, first visit way, then the
        /// contact-date or contract filter, property type, and last the phone-to-visit filter.
        /// SummaryKind is set for the report procedures.
        /// </summary>
        private string GetCondition(AnalysisQuery query, string contractQuery, out int SummaryKind) {
            string sqlcondition = GetCondition(query.UserID, query.PrecinctID);
            // The quote-doubled copies are used inside SQL literals, while the emptiness tests
            // below read the raw query values.
            string beginDate = SafeText(query.BeginDate);
            string endDate = SafeText(query.EndDate);
            if (query.FirstVisiteWay > 0) {
                sqlcondition += " and cc.FirstVisiteWay= " + query.FirstVisiteWay;
            }
            // byMonth is the default. It stays byMonth when ContractState is neither 0 nor 1, or
            // when it is 0 with Phone2Visit "2"; in that last case the date range is applied in
            // the Phone2Visit branch instead.
            SummaryKind = (int)EnumSummaryKind.byMonth;
            if (query.ContractState == 0 && query.Phone2Visit != "2") {
                SummaryKind = (int)EnumSummaryKind.byMonth;
                if (!string.IsNullOrEmpty(query.BeginDate) && !string.IsNullOrEmpty(query.EndDate)) {
                    // A range is added only when both dates are set. The end gets " 23:59:59" so
                    // the whole end day is included; begin B and end E give >= 'B' and <= 'E
                    // 23:59:59'.
                    sqlcondition += "  and cc.FirstContactDate>='" + beginDate + "' and cc.FirstContactDate<='" + endDate + " 23:59:59'";
                }
            } else if (query.ContractState == 1) {
                // Requires a non-canceled contract for the clue's customer in the query's project,
                // or in the clue's own project when PrecinctID is 0. contractQuery is placed
                // inside this EXISTS, so its a and ri aliases resolve, and it only takes effect
                // when ContractState is 1.
                SummaryKind = (int)EnumSummaryKind.byContract;
                sqlcondition += @"and exists(
                                            select 1 from Sales_Contract a with(nolock)
                                            JOIN dbo.CRM_RoomInfo ri with(nolock) ON a.HouseID=ri.HouseID 
                                            where cc.CustomerID = a.CustomerID and a.IsCanceled = 0 and a.BStatus not in (1,2,3,4,5)
                                            and a.PrecinctID=" + (query.PrecinctID > 0 ? query.PrecinctID.ToString() : "cc.PrecinctID") + contractQuery;
                if (!string.IsNullOrEmpty(query.BeginDate) && !string.IsNullOrEmpty(query.EndDate)) {
                    // In contract mode the date range filters ContractDate rather than the first
                    // contact date.
                    sqlcondition += " and a.ContractDate>='" + beginDate + "' and a.ContractDate<='" + endDate + " 23:59:59'";
                }
                // Closes the EXISTS opened above; it must come after every term that belongs
                // inside the subquery.
                sqlcondition += ") ";
            }
            // "0" excludes property types 5 and 20. Any other non-empty value goes through
            // SafeIdList, which drops non-numeric tokens.
            if (query.PropertyType == "0") {
                sqlcondition += " and cc.PropertyType not in(5,20)";
            } else if (!string.IsNullOrEmpty(query.PropertyType)) {
                sqlcondition += " and cc.PropertyType=" + SafeIdList(query.PropertyType);
            }
            //统计电转访的到访
            if (query.Phone2Visit == "1") {
                // Phone2Visit "1" keeps clues first contacted by way 1 that have a qualifying
                // track with VisiteWay=2 and CreateBy other than 3. The optional range applies to
                // InviteDate.
                sqlcondition += " and FirstVisiteWay=1 AND exists(select 1 from Sales_CustomerTrack with(nolock) where ClueID=cc.ID and TackState=1 and VisiteWay=2 and CreateBy<>3";
                if (!string.IsNullOrEmpty(query.BeginDate) && !string.IsNullOrEmpty(query.EndDate)) {
                    sqlcondition += "  and InviteDate>='" + beginDate + "' and InviteDate<='" + endDate + " 23:59:59'";
                }
                sqlcondition += ")";
            } else if (query.Phone2Visit == "2") {
                // Phone2Visit "2" keeps clues whose first way is 2 within the first-contact range,
                // or that have such a track within the invite range. This is why the contact-date
                // branch above skips itself for "2".
                string firstRange = (!string.IsNullOrEmpty(query.BeginDate) && !string.IsNullOrEmpty(query.EndDate)) ? " and cc.FirstContactDate>='" + beginDate + "' and cc.FirstContactDate<='" + endDate + " 23:59:59'" : "";
                sqlcondition += " AND ((FirstVisiteWay=2" + firstRange + ") or exists(select 1 from Sales_CustomerTrack where ClueID=cc.ID and TackState=1 and VisiteWay=2 and CreateBy<>3";
                if (!string.IsNullOrEmpty(query.BeginDate) && !string.IsNullOrEmpty(query.EndDate)) {
                    sqlcondition += "  and InviteDate>='" + beginDate + "' and InviteDate<='" + endDate + " 23:59:59'";
                }
                // Closes both the EXISTS and the outer OR group.
                sqlcondition += "))";
            }
            return sqlcondition;
        }

        /// <summary>
        /// 统计客户来源
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        public DataTable SummaryInformedWay(AnalysisQuery query) {
            // The condition and summary kind go to the procedure as VarChar values. query.ParentID
            // is passed as the informed-way ID.
            int SummaryKind;
            string sqlcondition = GetCondition(query, out SummaryKind);
            ParameterList parameter = new ParameterList();
            parameter.addParameter("@Condition", SqlDbType.VarChar, 0, sqlcondition);
            parameter.addParameter("@SummaryKind", SqlDbType.VarChar, 10, SummaryKind);
            parameter.addParameter("@InformedWayID", SqlDbType.Int, 10, query.ParentID);
            parameter.addParameter("@PrecinctID", SqlDbType.BigInt, 10, query.PrecinctID);
            DataTable dt = new DataTable();
            DataSource.RunProc("Sales_CustomerClue_SummaryInformedWay", parameter, dt);
            return dt;
        }

        /// <summary>
        /// 统计户型
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        public DataTable SummaryHousePattern(AnalysisQuery query) {
            int SummaryKind;
            // Sends only the shared condition and summary kind.
            string sqlcondition = GetCondition(query, out SummaryKind);
            ParameterList parameter = new ParameterList();
            parameter.addParameter("@Condition", SqlDbType.VarChar, 0, sqlcondition);
            parameter.addParameter("@SummaryKind", SqlDbType.VarChar, 10, SummaryKind);
            DataTable dt = new DataTable();
            DataSource.RunProc("Sales_CustomerClue_SummaryHousePattern", parameter, dt);
            return dt;
        }

        /// <summary>
        /// 统计初次接待总结意向度及预计成交时间
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        public DataTable SummaryFirstPatternData(AnalysisQuery query) {
            int SummaryKind;
            // Also passes the project ID, declared as VarChar.
            string sqlcondition = GetCondition(query, out SummaryKind);
            ParameterList parameter = new ParameterList();
            parameter.addParameter("@Condition", SqlDbType.VarChar, 0, sqlcondition);
            parameter.addParameter("@SummaryKind", SqlDbType.VarChar, 10, SummaryKind);
            parameter.addParameter("@PrecinctID", SqlDbType.VarChar, 10, query.PrecinctID);
            DataTable dt = new DataTable();
            DataSource.RunProc("Sales_CustomerClue_SummaryFirstPatternData", parameter, dt);
            return dt;
        }

        public DataTable SummaryLiveRegion(AnalysisQuery query) {
            // query.ParentID is passed as the parent region.
            int SummaryKind;
            string sqlcondition = GetCondition(query, out SummaryKind);
            ParameterList parameter = new ParameterList();
            parameter.addParameter("@Condition", SqlDbType.VarChar, 0, sqlcondition);
            parameter.addParameter("@ParentRegionID", SqlDbType.BigInt, 0, query.ParentID);
            parameter.addParameter("@SummaryKind", SqlDbType.VarChar, 10, SummaryKind);
            parameter.addParameter("@PrecinctID", SqlDbType.VarChar, 10, query.PrecinctID);
            DataTable dt = new DataTable();
            DataSource.RunProc("Sales_CustomerClue_SummaryLiveRegion", parameter, dt);
            return dt;
        }

        public DataTable SummaryPayMoneyWay(AnalysisQuery query) {
            int SummaryKind;
            // Sends only the shared condition and summary kind, like SummaryHousePattern.
            string sqlcondition = GetCondition(query, out SummaryKind);
            ParameterList parameter = new ParameterList();
            parameter.addParameter("@Condition", SqlDbType.VarChar, 0, sqlcondition);
            parameter.addParameter("@SummaryKind", SqlDbType.VarChar, 10, SummaryKind);
            DataTable dt = new DataTable();
            DataSource.RunProc("Sales_CustomerClue_SummaryPayMoneyWay", parameter, dt);
            return dt;
        }

        public DataTable SummaryContractArea(AnalysisQuery query) {
            int SummaryKind;
            // Sends only the shared condition and summary kind.
            string sqlcondition = GetCondition(query, out SummaryKind);
            ParameterList parameter = new ParameterList();
            parameter.addParameter("@Condition", SqlDbType.VarChar, 0, sqlcondition);
            parameter.addParameter("@SummaryKind", SqlDbType.VarChar, 10, SummaryKind);
            DataTable dt = new DataTable();
            DataSource.RunProc("Sales_CustomerClue_SummaryContractArea", parameter, dt);
            return dt;
        }

        public DataTable SummaryWorkRegion(AnalysisQuery query) {
            int SummaryKind;
            // Has the same parameter set as SummaryLiveRegion, with ParentID as the parent region.
            string sqlcondition = GetCondition(query, out SummaryKind);
            ParameterList parameter = new ParameterList();
            parameter.addParameter("@Condition", SqlDbType.VarChar, 0, sqlcondition);
            parameter.addParameter("@ParentRegionID", SqlDbType.BigInt, 0, query.ParentID);
            parameter.addParameter("@SummaryKind", SqlDbType.VarChar, 10, SummaryKind);
            parameter.addParameter("@PrecinctID", SqlDbType.VarChar, 10, query.PrecinctID);
            DataTable dt = new DataTable();
            DataSource.RunProc("Sales_CustomerClue_SummaryWorkRegion", parameter, dt);
            return dt;
        }

        public DataTable SummaryFloorRequire(AnalysisQuery query) {
            int SummaryKind;
            // query.ParentID is passed as @ParentID.
            string sqlcondition = GetCondition(query, out SummaryKind);
            ParameterList parameter = new ParameterList();
            parameter.addParameter("@Condition", SqlDbType.VarChar, 0, sqlcondition);
            parameter.addParameter("@SummaryKind", SqlDbType.VarChar, 10, SummaryKind);
            parameter.addParameter("@ParentID", SqlDbType.VarChar, 10, query.ParentID);
            DataTable dt = new DataTable();
            DataSource.RunProc("Sales_CustomerClue_SummaryFloorRequire", parameter, dt);
            return dt;
        }


        public DataTable SummaryByParamValue(AnalysisQuery query, string columnName, string paramTypeID, bool isMulti) {
            int SummaryKind;
            // The column name and parameter type ID are handed to the procedure. isMulti picks the
            // Multi variant of the procedure.
            string sqlcondition = GetCondition(query, out SummaryKind);
            ParameterList parameter = new ParameterList();
            parameter.addParameter("@Condition", SqlDbType.VarChar, 0, sqlcondition);
            parameter.addParameter("@SummaryKind", SqlDbType.VarChar, 10, SummaryKind);
            parameter.addParameter("@columnName", SqlDbType.VarChar, 0, columnName);
            parameter.addParameter("@paramTypeID", SqlDbType.VarChar, 0, paramTypeID);
            DataTable dt = new DataTable();
            string procName = isMulti ? "Sales_CustomerClue_SummaryByParamValueMulti" : "Sales_CustomerClue_SummaryByParamValue";
            DataSource.RunProc(procName, parameter, dt);
            return dt;
        }

        /// <summary>
        /// Returns the clue rows behind one cell of an analysis. The chosen column and value narrow
        /// the shared condition.
        /// </summary>
        public DataTable QueryByAnalysis(AnalysisQuery query, string columnsName, string value) {
            int SummaryKind;
            string ContractQuery = "";
            if (columnsName == "PaidType") {
                // The PaidType value goes through SafeIdList and lands inside the contract EXISTS.
                ContractQuery = " and a.PaidType=" + SafeIdList(value);
            } else if (columnsName == "FloorSpace") {
                // Maps band codes to floor-space ranges; for example, "3" gives 120 <= area < 140
                // and "8" gives 300 or more. Any unknown code adds "1<>1", which matches nothing.
                switch (value) {
                    case "1": ContractQuery = " and ri.FloorSpace<90"; break;
                    case "2": ContractQuery = " and ri.FloorSpace>=90 and ri.FloorSpace<120"; break;
                    case "3": ContractQuery = " and ri.FloorSpace>=120 and ri.FloorSpace<140"; break;
                    case "4": ContractQuery = " and ri.FloorSpace>=140 and ri.FloorSpace<180"; break;
                    case "5": ContractQuery = " and ri.FloorSpace>=180 and ri.FloorSpace<220"; break;
                    case "6": ContractQuery = " and ri.FloorSpace>=220 and ri.FloorSpace<250"; break;
                    case "7": ContractQuery = " and ri.FloorSpace>=250 and ri.FloorSpace<300"; break;
                    case "8": ContractQuery = " and ri.FloorSpace>=300"; break;
                    default: ContractQuery = "and 1<>1"; break;
                }
            }
            string sqlcondition = GetCondition(query, ContractQuery, out SummaryKind);
            // Joins parameter-value tables for sex, visit way and intention level, plus the
            // consultant's user name. "WHERE 1=1" lets the " and ..." fragments be appended
            // directly.
            string strSQL = @"
SELECT cc.ID,CustomerID,ClueName,CustomerMPhone,pVisit.ParamValueName AS VisiteWay,FirstTalkContent,
FirstVisitedDate,LastTalkContent,pLevel.ParamValueName AS Level,LastVisitedDate,pSex.ParamValueName AS Sex,
CustomerBirthDay,du.UserName AS UserName FROM Sales_CustomerClue cc with(nolock)            
LEFT JOIN System_ParamValue pSex with(nolock) on cc.CustomerSex = pSex.ParamValue and pSex.ParamTypeID=6
LEFT JOIN System_ParamValue pVisit with(nolock) on cc.FirstVisiteWay = pVisit.ParamValue and pVisit.ParamTypeID=251066
LEFT JOIN System_ParamValue pLevel with(nolock) on pLevel.ParamValue=cc.IntentionLevel and pLevel.ParamTypeID=251020
LEFT JOIN dbo.System_Users du with(nolock) ON cc.ConsultantID=du.UserID
WHERE 1=1
";
            strSQL += sqlcondition;
            // Adds the filter for the chosen column and value, using query.ParentID.
            strSQL += GetAnalysisQuery(columnsName, value, query.ParentID);
            DataTable dt = new DataTable();
            // An empty parameter list is passed because every value is already written into the
            // SQL text.
            DataSource.Query(strSQL, new ParameterList(), dt);
            return dt;
        }

        public DataTable MobileCustomerClueCountSum(long PrecinctID, long GroupID, long ConsultantID, long UserID) {
            // A GroupID of -1 is sent to the procedure as 0.
            if (GroupID == -1) {
                GroupID = 0;
            }
            ParameterList parameter = new ParameterList();
            parameter.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PrecinctID);
            parameter.addParameter("@GroupID", SqlDbType.BigInt, 0, GroupID);
            parameter.addParameter("@ConsultantID", SqlDbType.BigInt, 0, ConsultantID);
            parameter.addParameter("@OpUserID", SqlDbType.BigInt, 0, UserID);  
            DataTable dt = new DataTable();
            DataSource.RunProc("Sales_CustomerClue_CountSum", parameter, dt);
            return dt;
        }
        /// <summary>
        /// 得到统计信息
        /// </summary>
        /// <param name="PrecinctID"></param>
        /// <param name="GroupID"></param>
        /// <param name="ConsultantID"></param>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public DataTable MobileCustomerClueCountIndexSum(long PrecinctID, long GroupID, long ConsultantID,int IndexType, string StatisticsBeginDate, string StatisticsEndDate, int SumValueType, int FirstVisiteWay, long UserID)
        {
            // Applies the same -1 to 0 GroupID rule as MobileCustomerClueCountSum.
            if (GroupID == -1)
            {
                GroupID = 0;
            }
            ParameterList parameter = new ParameterList();
            parameter.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PrecinctID);
            parameter.addParameter("@GroupID", SqlDbType.BigInt, 0, GroupID);
            parameter.addParameter("@ConsultantID", SqlDbType.BigInt, 0, ConsultantID);
            parameter.addParameter("@IndexType", SqlDbType.Int, 0, IndexType);
            // The statistics dates are passed as VarChar strings of up to 20 characters, unparsed.
            parameter.addParameter("@StatisticsBeginDate", SqlDbType.VarChar, 20, StatisticsBeginDate);
            parameter.addParameter("@StatisticsEndDate", SqlDbType.VarChar, 20, StatisticsEndDate);
            parameter.addParameter("@SumValueType", SqlDbType.Int, 0, SumValueType);
            parameter.addParameter("@FirstVisiteWay", SqlDbType.Int, 0, FirstVisiteWay);
            parameter.addParameter("@OpUserID", SqlDbType.BigInt, 0, UserID);
            DataTable dt = new DataTable();
            DataSource.RunProc("Sales_CustomerClue_CountIndexSum", parameter, dt);
            return dt;
        }
        #endregion
    }
}
