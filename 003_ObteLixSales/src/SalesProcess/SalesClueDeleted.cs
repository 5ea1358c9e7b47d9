/*
 * Manages customer clues held in Sales_CustomerClue_Temp, whose rows carry DeleteUser and
 * DeleteDate. It can list them with filters, stamp who deleted one, and move chosen ones back to
 * the live tables. RecoverClue runs one SQL batch that copies the selected clue rows into
 * Sales_CustomerClue with their own IDs. The same batch copies their track rows from
 * Sales_CustomerTrack_Temp into Sales_CustomerTrack, then removes both sets from the temp tables.
 * GetDeleteList builds a parameterised query whose WHERE clause grows with each filter supplied,
 * and UpdateDeleteUser writes the current user against one temp row. The class keeps no fields, so
 * its methods share no state and can be called in any order.
 */
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;
using System;
using System.Data;
using System.Linq;

namespace ObteLix.Sales.SalesProcess
{
    /// <summary>
    /// Every method builds its own SQL text and ParameterList and hands them to DataSource, so
    /// nothing carries over between calls.
    /// </summary>
    public class SalesClueDeleted
    {
        /// <summary>
        /// Takes a comma-separated list of clue IDs and returns the ReturnCode from the batch, with
        /// Summary replaced by a user-facing message; a Code of 100 counts as success and any other
        /// value as failure.
        /// </summary>
        public ReturnCode RecoverClue(string idCollections)
        {
            var Result = new ReturnCode();
            // Null or empty input stops here before any SQL is built, returning a fresh ReturnCode
            // that has only its Summary set.
            if (string.IsNullOrEmpty(idCollections))
            {
                Result.Summary = "请选择要恢复的用户！";
                return Result;
            }

            // Both sides are wrapped in commas so only whole IDs match: for idCollections "12,34"
            // the search text is ",12,34,", row ID 34 gives ",34," and matches, while row ID 3
            // gives ",3," and does not, although "3" occurs in the list. IDs must be separated by
            // commas alone, since "12, 34" yields ", 34," and ID 34 would no longer match.
            var idParam = "',' + @ID + ','";
            var clueIDColumn = "',' + CAST(ID AS VARCHAR(10)) + ','";
            // Track rows are matched on ClueID rather than their own ID, so every track that
            // belongs to a recovered clue is moved with it.
            var trackClueIDColumn = "',' + CAST(ClueID AS VARCHAR(10)) + ','";
            // One template serves both tables: the first slot takes the column expression and the
            // second the wrapped parameter, and CharIndex returns 0 when the column text is not
            // found.
            var charIndexFormat = " CharIndex({0},{1}) > 0";
            var clueIDWhereIn = string.Format(charIndexFormat, clueIDColumn, idParam);
            var trackIDWhereIn = string.Format(charIndexFormat, trackClueIDColumn, idParam);

            // The order of steps matters: both copies run before the deletes, and each delete
            // reuses the filter of its copy, so a row leaves a temp table only in the batch that
            // copied it. IDENTITY_INSERT is switched on only around the clue insert so recovered
            // clues keep their IDs and the ClueID values in track rows still point at them. SQL
            // Server lets one table per session have it on at a time, so it is turned off before
            // the track insert, which omits ID and lets those rows get new ones.
            var sql = @"
SET IDENTITY_INSERT Sales_CustomerClue ON
INSERT  INTO Sales_CustomerClue(ID,
                PrecinctID ,
                ClueDate ,
                ClueName ,
                CustomerID ,
                CustomerSex ,
                CustomerAgeRange ,
                CustomerType ,
                CustomerMPhone ,
                CustomerMPhone2 ,
                CustomerHPhone ,
                CustomerAddr ,
                InformedWay ,
                VisiteWay ,
                VocationID ,
                HouseArea ,
                HousePattern ,
                FirstPattern ,
                SeconedPattern ,
                ThirdPattern ,
                DecorateStyle ,
                DecorateStandard ,
                LifeServe ,
                LifeSupporting ,
                BuyHousePurpose ,
                BuyHouseTimes ,
                CanAcceptPrice ,
                PayMoneyWay ,
                CarportCount ,
                OwnHouseArea ,
                LiveRegion ,
                PredictLiveWay ,
                InterestGroup ,
                InterestHouse ,
                VisiteTimes ,
                IntentionLevel ,
                CustomerState ,
                ConsultantID ,
                LastReceptionUserID ,
                LastVisitedDate ,
                NextInviteDate ,
                Remark ,
                CreateUserID ,
                CreateDate ,
                UpdateUserID ,
                UpdateDate ,
                InterestHouse2 ,
                InterestHouse3 ,
                ReferrerUserID ,
                IsStaff ,
                CustomerKind ,
                PropertyType ,
                FirstVisitedDate ,
                IsPrecinctProprietor ,
                InterestGroupImportName ,
                Email ,
                IMAccount ,
                ReferrerName ,
                ReferrerMobilePhone ,
                ReferrerUnit ,
                FirstVisiteWay ,
                BrokerUserID ,
                EducationLevel ,
                ResidencePlace ,
                ResidencePlaceRemark ,
                BoughtPrecinctName ,
                IsMember ,
                IsWishJoinUnion ,
                CardType ,
                CardNO ,
                CurrHaveHouseCount ,
                CurrMortgageHouseCount ,
                CurrPropertyType ,
                RoomCount ,
                HallCount ,
                BookRoomCount ,
                WorkerRoomCount ,
                YardArea ,
                YardAreaRemark ,
                YardFuction ,
                YardFuctionRemark ,
                HouseAreaRemark ,
                VocationRemark ,
                AttentionPoints ,
                AttentionPointsRemark ,
                OftenReadBookID ,
                OftenReadBookRemark ,
                Interest ,
                InterestRemark ,
                InformedWayRemark ,
                CustomerSuggest ,
                LiveRegionID ,
                BuyHouseTimesInCurrCompany ,
                PostAddr ,
                RecommendID ,
                ClueProvider ,
                ConsultantBeginDate ,
                ConsultantEndDate ,
                CustomerBirthDay ,
                IsCustomerToIntro ,
                ActivitySchemeID ,
                BuyHousePurposeRemark ,
                DecorateStyleRemark ,
                LifeServeRemark ,
                FirstPrecinctProprietorDate ,
                FirstTalkContent ,
                LastTalkContent ,
                ResidenceProvince ,
                BuyHouseRequire ,
                WCCount ,
                RoomExpand ,
                RoomExpandRemark ,
                WorkRegionID ,
                WorkRegionRemark ,
                WeixinNumber ,
                RelatedPreson ,
                LeaderName ,
                VistType ,
                VistCategory ,
                VistDateType ,
                VistDateTime ,
                LivingArea ,
                LivingAreaDescript ,
                WorkArea ,
                WorkAreaDescript ,
                Position ,
                PositionDescript ,
                VistStruct ,
                VistStructDescript ,
                VistPersonNumber ,
                StandTime ,
                SeeBuildingSite ,
                SeeTemplate ,
                ClueLooks ,
                CarMake ,
                CarLine ,
                CarNo ,
                Costume ,
                Watch ,
                Jewelry ,
                Handbag ,
                Other ,
                Assess ,
                KeyProblems ,
                CurrHouseKind ,
                CurrHouseKindRemark ,
                CurrPropertyPattern ,
                FamilyYearIncome ,
                FloorRequire ,
                CanAcceptUnitPrice ,
                HallPosition ,
                InterestPartyType ,
                InterestPartyTypeRemark ,
                DaysContactTime ,
                DaysContactWay ,
                DaysContactWayRemark ,
                WeekendContactTime ,
                WeekendContactWay ,
                WeekendContactWayRemark ,
                FirstContactDate)
        SELECT  ID ,
                PrecinctID ,
                ClueDate ,
                ClueName ,
                CustomerID ,
                CustomerSex ,
                CustomerAgeRange ,
                CustomerType ,
                CustomerMPhone ,
                CustomerMPhone2 ,
                CustomerHPhone ,
                CustomerAddr ,
                InformedWay ,
                VisiteWay ,
                VocationID ,
                HouseArea ,
                HousePattern ,
                FirstPattern ,
                SeconedPattern ,
                ThirdPattern ,
                DecorateStyle ,
                DecorateStandard ,
                LifeServe ,
                LifeSupporting ,
                BuyHousePurpose ,
                BuyHouseTimes ,
                CanAcceptPrice ,
                PayMoneyWay ,
                CarportCount ,
                OwnHouseArea ,
                LiveRegion ,
                PredictLiveWay ,
                InterestGroup ,
                InterestHouse ,
                VisiteTimes ,
                IntentionLevel ,
                CustomerState ,
                ConsultantID ,
                LastReceptionUserID ,
                LastVisitedDate ,
                NextInviteDate ,
                Remark ,
                CreateUserID ,
                CreateDate ,
                UpdateUserID ,
                UpdateDate ,
                InterestHouse2 ,
                InterestHouse3 ,
                ReferrerUserID ,
                IsStaff ,
                CustomerKind ,
                PropertyType ,
                FirstVisitedDate ,
                IsPrecinctProprietor ,
                InterestGroupImportName ,
                Email ,
                IMAccount ,
                ReferrerName ,
                ReferrerMobilePhone ,
                ReferrerUnit ,
                FirstVisiteWay ,
                BrokerUserID ,
                EducationLevel ,
                ResidencePlace ,
                ResidencePlaceRemark ,
                BoughtPrecinctName ,
                IsMember ,
                IsWishJoinUnion ,
                CardType ,
                CardNO ,
                CurrHaveHouseCount ,
                CurrMortgageHouseCount ,
                CurrPropertyType ,
                RoomCount ,
                HallCount ,
                BookRoomCount ,
                WorkerRoomCount ,
                YardArea ,
                YardAreaRemark ,
                YardFuction ,
                YardFuctionRemark ,
                HouseAreaRemark ,
                VocationRemark ,
                AttentionPoints ,
                AttentionPointsRemark ,
                OftenReadBookID ,
                OftenReadBookRemark ,
                Interest ,
                InterestRemark ,
                InformedWayRemark ,
                CustomerSuggest ,
                LiveRegionID ,
                BuyHouseTimesInCurrCompany ,
                PostAddr ,
                RecommendID ,
                ClueProvider ,
                ConsultantBeginDate ,
                ConsultantEndDate ,
                CustomerBirthDay ,
                IsCustomerToIntro ,
                ActivitySchemeID ,
                BuyHousePurposeRemark ,
                DecorateStyleRemark ,
                LifeServeRemark ,
                FirstPrecinctProprietorDate ,
                FirstTalkContent ,
                LastTalkContent ,
                ResidenceProvince ,
                BuyHouseRequire ,
                WCCount ,
                RoomExpand ,
                RoomExpandRemark ,
                WorkRegionID ,
                WorkRegionRemark ,
                WeixinNumber ,
                RelatedPreson ,
                LeaderName ,
                VistType ,
                VistCategory ,
                VistDateType ,
                VistDateTime ,
                LivingArea ,
                LivingAreaDescript ,
                WorkArea ,
                WorkAreaDescript ,
                Position ,
                PositionDescript ,
                VistStruct ,
                VistStructDescript ,
                VistPersonNumber ,
                StandTime ,
                SeeBuildingSite ,
                SeeTemplate ,
                ClueLooks ,
                CarMake ,
                CarLine ,
                CarNo ,
                Costume ,
                Watch ,
                Jewelry ,
                Handbag ,
                Other ,
                Assess ,
                KeyProblems ,
                CurrHouseKind ,
                CurrHouseKindRemark ,
                CurrPropertyPattern ,
                FamilyYearIncome ,
                FloorRequire ,
                CanAcceptUnitPrice ,
                HallPosition ,
                InterestPartyType ,
                InterestPartyTypeRemark ,
                DaysContactTime ,
                DaysContactWay ,
                DaysContactWayRemark ,
                WeekendContactTime ,
                WeekendContactWay ,
                WeekendContactWayRemark ,
                FirstContactDate
        FROM    Sales_CustomerClue_Temp
        WHERE   {0};
 SET IDENTITY_INSERT Sales_CustomerClue OFF
 INSERT  INTO Sales_CustomerTrack(PrecinctID ,
                InviteDate ,
                InviteWay ,
                InviteReason ,
                IntendTalkContent ,
                InvitePurpose ,
                CustomerVisited ,
                VisiteTime ,
                LeaveTime ,
                ActualTalkContent ,
                CompletionRemark ,
                NeedImprove ,
                VisiteWay ,
                ReceptionUserID ,
                VisiteDate ,
                LestVisiteDate ,
                NextInviteDate ,
                TackState ,
                CreateUserID ,
                CreateDate ,
                UpdateUserID ,
                UpdateDate ,
                LastTackID ,
                ClueID ,
                InviteEndDate ,
                ActivitySchemeID ,
                CreateBy)
        SELECT  PrecinctID ,
                InviteDate ,
                InviteWay ,
                InviteReason ,
                IntendTalkContent ,
                InvitePurpose ,
                CustomerVisited ,
                VisiteTime ,
                LeaveTime ,
                ActualTalkContent ,
                CompletionRemark ,
                NeedImprove ,
                VisiteWay ,
                ReceptionUserID ,
                VisiteDate ,
                LestVisiteDate ,
                NextInviteDate ,
                TackState ,
                CreateUserID ,
                CreateDate ,
                UpdateUserID ,
                UpdateDate ,
                LastTackID ,
                ClueID ,
                InviteEndDate ,
                ActivitySchemeID ,
                CreateBy
        FROM    dbo.Sales_CustomerTrack_Temp
        WHERE   {1};

DELETE  FROM Sales_CustomerClue_Temp
WHERE   {0};

DELETE  FROM Sales_CustomerTrack_Temp
WHERE   {1};
";

            // {0} puts the clue filter into the clue insert and clue delete, {1} the track filter
            // into the track insert and track delete; the SQL text holds no other braces, so
            // Format changes nothing else. Only the fixed column expressions are spliced into the
            // text, while the IDs themselves travel as the @ID parameter.
            sql = string.Format(sql, clueIDWhereIn, trackIDWhereIn);

            var parameters = new ParameterList();
            // The parameter is sized to the whole ID list, so every listed ID reaches SQL in full.
            parameters.addParameter("@ID", SqlDbType.VarChar, idCollections.Length, idCollections);
            // Result is replaced by the ReturnCode from Execute, so its Code decides which message
            // is written below.
            Result = DataSource.Execute(sql, parameters);

            if (Result.Code == 100)
            {
                // The count comes from the input list, not from rows affected: "12,34" reports 2
                // even when one of those IDs has no row in the temp table, and a trailing comma
                // adds one to the count.
                Result.Summary = "已成功恢复" + idCollections.Split(',').Count() + "个客户。";
            }
            else
            {
                // Any Code other than 100 gets this generic message, overwriting whatever Summary
                // Execute had set.
                Result.Summary = "恢复失败，请联系系统管理员";
            }

            return Result;
        }

        /// <summary>
        /// Writes SystemUsers.UserID into DeleteUser of the temp clue row with the given ID; the
        /// outcome of Execute is not passed back, so the caller cannot tell whether a row was
        /// changed.
        /// </summary>
        public void UpdateDeleteUser(long id)
        {
            var sql = "UPDATE Sales_CustomerClue_Temp SET DeleteUser=@UserID WHERE ID=@ID";
            var parameters = new ParameterList();
            parameters.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            parameters.addParameter("@ID", SqlDbType.BigInt, 0, id);
            DataSource.Execute(sql, parameters);
        }

        /// <summary>
        /// Returns the temp clues of one precinct, newest deletion first, with code values shown as
        /// display names. Each filter argument is optional and is left out of the query when it is
        /// empty, zero or DateTime.MinValue; precinctID is always applied.
        /// </summary>
        public DataTable GetDeleteList(long precinctID, string userName, string userPhone, string levels, long deleteBy, DateTime deleteDate1, DateTime deleteDate2)
        {
            // Each System_ParamValue join is limited by its ParamTypeID, so a code is looked up
            // only in its own list; LEFT JOINs keep clues whose code or DeleteUser has no match,
            // with null names. with(nolock) reads without shared locks, so rows being changed at
            // the same time may show uncommitted values. The trailing space lets the AND clauses
            // below be appended directly.
            var sql = "\r\nSELECT cc.id,CustomerID,ClueName,CustomerMPhone,pVisit.ParamValueName AS VisiteWay,FirstTalkContent,FirstVisitedDate,LastTalkContent,\r\npLevel.ParamValueName AS Level,LastVisitedDate,pSex.ParamValueName AS Sex,CustomerBirthDay,du.UserName AS DeleteBy,DeleteDate\r\nFROM Sales_CustomerClue_Temp cc with(nolock)\r\nLEFT JOIN System_ParamValue pSex with(nolock) on cc.CustomerSex = pSex.ParamValue and pSex.ParamTypeID=6\r\nLEFT JOIN System_ParamValue pVisit with(nolock) on cc.FirstVisiteWay = pVisit.ParamValue and pVisit.ParamTypeID=251066\r\nLEFT JOIN System_ParamValue pLevel with(nolock) on pLevel.ParamValue=cc.IntentionLevel and pLevel.ParamTypeID=251020\r\nLEFT JOIN dbo.System_Users du with(nolock) ON cc.DeleteUser=du.UserID\r\nWHERE cc.PrecinctID=@precinctID ";
            var parameters = new ParameterList();
            parameters.addParameter("@precinctID", SqlDbType.BigInt, 8, precinctID);

            if (!string.IsNullOrEmpty(userName))
            {
                // The % wrapping added below lets the name match anywhere in ClueName; because the
                // text goes in as a parameter value, any % or _ the user types still acts as a
                // LIKE wildcard.
                sql += " AND ClueName LIKE @userName";
                parameters.addParameter("@userName", SqlDbType.VarChar, 20, "%" + userName + "%");
            }
            if (!string.IsNullOrEmpty(userPhone))
            {
                // Same contains-match as the name filter, applied to CustomerMPhone only, so
                // CustomerMPhone2 and CustomerHPhone are not searched.
                sql += " AND CustomerMPhone LIKE @userPhone";
                parameters.addParameter("@userPhone", SqlDbType.VarChar, 20, "%" + userPhone + "%");
            }
            if (!string.IsNullOrEmpty(levels))
            {
                // Each row's IntentionLevel, cast to one character, is searched for inside levels,
                // so levels "13" keeps rows at level 1 or 3 and needs no separator between the
                // values.
                sql += " AND CHARINDEX(CAST(IntentionLevel AS CHAR(1)),@leaves)>0";
                parameters.addParameter("@leaves", SqlDbType.VarChar, 20, levels);
            }
            // Zero means no deleter filter, so rows with any DeleteUser, including none, are
            // returned.
            if (deleteBy!=0)
            {
                sql += " AND DeleteUser=@deleteBy";
                parameters.addParameter("@deleteBy", SqlDbType.BigInt, 8, deleteBy);
            }
            // DateTime.MinValue means an open start; the bound is sent as a yyyy-MM-dd string, so
            // any time of day on deleteDate1 is dropped and deletions from the start of that day
            // are included.
            if (deleteDate1 != DateTime.MinValue)
            {
                sql += " AND DeleteDate>=@deleteDate1";
                parameters.addParameter("@deleteDate1", SqlDbType.VarChar, 20, deleteDate1.ToString("yyyy-MM-dd"));
            }
            if (deleteDate2 != DateTime.MinValue)
            {
                // Moving the end one day on and comparing with < makes the end day inclusive: an
                // end day D becomes midnight of D plus one, so deletions at any time on D are
                // kept, which DeleteDate <= D would miss once the clock passed midnight on D.
                deleteDate2 = deleteDate2.AddDays(1);
                sql += " AND DeleteDate<@deleteDate2";
                parameters.addParameter("@deleteDate2", SqlDbType.VarChar, 20, deleteDate2.ToString("yyyy-MM-dd"));
            }

            // The sort is appended after every optional filter so ORDER BY stays at the end of the
            // statement, newest deletion first.
            sql += " ORDER BY DeleteDate DESC";
            DataTable table = new DataTable();
            // Query fills the table passed in rather than returning one, so the caller gets this
            // same DataTable instance, with its columns named by the aliases in the select list.
            DataSource.Query(sql, parameters, table);

            return table;
        }

    }
}
