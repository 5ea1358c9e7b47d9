/*
 * Updates a sales customer clue, optionally creating or editing its linked customer record first,
 * and offers lookups of clues by ID, consultant, precinct, name and phone. When asked, Update
 * first resolves or creates the customer through AddOrEditCustomerInfo, so the clue row receives
 * the resulting customer ID. It then sends every field to the Sales_CustomerClue_Update procedure
 * and, only after that procedure reports code 100, records the talk content as a follow-up track.
 * The clue lookups pass a WHERE fragment over alias cc and a matching ParameterList to
 * QueryByCondition, so each fragment must name only parameters added to that same list. Phone
 * search terms pass through EncryptPhoneForSales, the same transform Update applies to the stored
 * main mobile number.
 */
using System;
using System.Data;
using WyglClass.Tenement;
using COSystemLib;
using COSystemLib.Base;

namespace ObteLix.Sales.SalesProcess
{
    public partial class SalesCustomerClue
    {
        /// <summary>
        /// Returns the ReturnCode of the update procedure, and the track step never changes it, so
        /// a caller can see success when no track was written. When updateCustomer is false, the
        /// passed customerID reaches the procedure unchanged. Some arguments, such as consultantID,
        /// talkContent and beginDate, are used only by the track step and are not sent to the
        /// update procedure.
        /// </summary>
        public ReturnCode Update(long precinctID, string clueName, long customerID, int customerSex, int customerAgeRange, int customerType, string customerMPhone, string customerMPhone2, string customerHPhone, string customerAddr, string informedWay,
            int visiteWay, int visiteTimes, int intentionLevel, int customerState, long consultantID, long lastReceptionUserID, string lastVisitedDate, string nextInviteDate, string remark, long userID, long id,
            int vocation, long seconedPattern, long firstPattern, long thirdPattern, int houseArea, int decorateStyle, int decorateStandard, string buyHousePurpose,
            int buyHouseTimes, int canAcceptPrice, int payMoneyWay, int ownHouseArea, long interestGroup, string interestGroupImportName, long interestHouse, int carportCount, int predictLiveWay, string lifeServe, string lifeSupporting
            , long referrerUserID, string referrerName, string referrerPhone, string referrerUnit, long interestHouse2, long interestHouse3, int isStaff, int customerKind, int propertyType, string firstVisitedDate, string talkContent, string beginDate
            , int precinctProprietor, string imAccount, string email, int firstVisiteWay, int residencePlace, string residencePlaceRemark, string boughtPrecinctName
            , int cardType, int isMember, int isWishJoinUnion, string cardNO, DateTime customerBirthday, int currHaveHouseCount, int currMortgageHouseCount, int roomCount, int currPropertyType, int hallCount, int bookRoomCount, int workerRoomCount
            , string yardAreaRemark, string yardFuctionRemark, int yardArea, string yardFuction, string vocationRemark
            , string informedWayRemark, string oftenReadBookRemark, string interestRemark, string customerSuggest, string attentionPointsRemark
            , string oftenReadBook, string attentionPoints, string interest, int liveRegionID, int educationLevel, string postAddr, int buyHouseTimesInCurrCompany, string liveRegionRemark
            , int activitySchemeID, string lifeServeRemark, string decorateStyleRemark, string buyHousePurposeRemark
            ,string FirstPrecinctProprietorDate, string ResidenceProvince, int BuyHouseRequire, int WCCount, string RoomExpand, string RoomExpandRemark, int WorkRegionID
            ,string WorkRegionRemark, string WeixinNumber, string RelatedPreson, string LeaderName
            ,int VistType, int VistCategory, int VistDateType, int VistDateTime, int Position, string PositionDescript, int VistStruct, string VistStructDescript, int VistPersonNumber
            , int StandTime, int SeeBuildingSite, int SeeTemplate
            ,string ClueLooks, string CarMake, string CarLine, string CarNo, string Costume, string Watch, string Jewelry, string Handbag, string Other, string Assess, string KeyProblems
            , int CurrHouseKind, string CurrHouseKindRemark, int CurrPropertyPattern, int FamilyYearIncome, int FloorRequire, int CanAcceptUnitPrice, int HallPosition
            , string InterestPartyType, string InterestPartyTypeRemark, string DaysContactTime, string DaysContactWay, string DaysContactWayRemark, string WeekendContactTime, string WeekendContactWay, string WeekendContactWayRemark
            , string PostNumber, int DeliveryStandard, string DeliveryStandardRemark, string PatternDirection,long trackID
            , int CarType, string CarTypeRemark, string NowLivingPrecinctID, int IsCustomerToIntro, bool updateCustomer)
        {
            #region 更新客户信息
            // This runs before the parameters are built because customerID may be replaced here: a
            // zero ID can become a matched or newly created customer's ID. The clue ID is also
            // passed as text for the customer log.
            if (updateCustomer)
            {
                customerID = AddOrEditCustomerInfo(customerID, customerAddr, clueName, customerHPhone, customerMPhone, customerSex, cardType, cardNO, customerBirthday, userID, id.ToString());
            }
            #endregion
            DataTable dt = Query(id);
            ParameterList paras = new ParameterList();
            // Each parameter name here must match one declared by the Sales_CustomerClue_Update
            // procedure, or the call fails.
            paras.addParameter("@PrecinctID", SqlDbType.BigInt, 0, precinctID);
            paras.addParameter("@ClueName", SqlDbType.NVarChar, 100, clueName);
            paras.addParameter("@CustomerID", SqlDbType.BigInt, 0, customerID);
            paras.addParameter("@CustomerSex", SqlDbType.Int, 0, customerSex);
            paras.addParameter("@CustomerAgeRange", SqlDbType.Int, 0, customerAgeRange);
            paras.addParameter("@CustomerType", SqlDbType.Int, 0, customerType);
            // Only the main mobile number goes through EncryptPhoneForSales before storage; the
            // second mobile and the home phone are sent as given. The clue searches below
            // transform their phone term the same way, so their LIKE compares values in the same
            // form.
            paras.addParameter("@CustomerMPhone", SqlDbType.VarChar, 0, new CustomerInfo().EncryptPhoneForSales(customerMPhone));
            paras.addParameter("@CustomerMPhone2", SqlDbType.VarChar, 0, customerMPhone2);
            paras.addParameter("@CustomerHPhone", SqlDbType.VarChar, 0, customerHPhone);
            paras.addParameter("@CustomerAddr", SqlDbType.NVarChar, 200, customerAddr);
            paras.addParameter("@InformedWay", SqlDbType.VarChar, 0, informedWay);
            paras.addParameter("@VisiteWay", SqlDbType.Int, 0, visiteWay);
            paras.addParameter("@VisiteTimes", SqlDbType.Int, 0, visiteTimes);
            paras.addParameter("@IntentionLevel", SqlDbType.Int, 0, intentionLevel);
            paras.addParameter("@CustomerState", SqlDbType.Int, 0, customerState);
            paras.addParameter("@LastReceptionUserID", SqlDbType.BigInt, 0, lastReceptionUserID);
            // A null or empty invite date is stored as database NULL rather than an empty string.
            // The raw string is still handed unchanged to the track step later.
            if (string.IsNullOrEmpty(nextInviteDate))
                paras.addParameter("@NextInviteDate", SqlDbType.VarChar, 20, System.DBNull.Value);
            else
                paras.addParameter("@NextInviteDate", SqlDbType.VarChar, 20, nextInviteDate);
            paras.addParameter("@Remark", SqlDbType.NVarChar, 4000, remark);
            paras.addParameter("@UpdateUserID", SqlDbType.BigInt, 0, userID);
            // id is the clue's key, and the same value is used as the clue ID for the customer log
            // and for a newly created track.
            paras.addParameter("@ID", SqlDbType.BigInt, 0, id);
            paras.addParameter("@VocationID", SqlDbType.Int, 0, vocation);
            paras.addParameter("@SeconedPattern", SqlDbType.BigInt, 0, seconedPattern);
            paras.addParameter("@FirstPattern", SqlDbType.BigInt, 0, firstPattern);
            paras.addParameter("@ThirdPattern", SqlDbType.BigInt, 0, thirdPattern);
            paras.addParameter("@HouseArea", SqlDbType.Int, 0, houseArea);
            paras.addParameter("@DecorateStyle", SqlDbType.Int, 0, decorateStyle);
            paras.addParameter("@DecorateStandard", SqlDbType.Int, 0, decorateStandard);
            paras.addParameter("@BuyHousePurpose", SqlDbType.VarChar, 50, buyHousePurpose);
            paras.addParameter("@BuyHouseTimes", SqlDbType.Int, 0, buyHouseTimes);
            paras.addParameter("@CanAcceptPrice", SqlDbType.Int, 0, canAcceptPrice);
            paras.addParameter("@PayMoneyWay", SqlDbType.Int, 0, payMoneyWay);
            paras.addParameter("@OwnHouseArea", SqlDbType.Int, 0, ownHouseArea);
            paras.addParameter("@InterestGroup", SqlDbType.BigInt, 0, interestGroup);
            paras.addParameter("@InterestGroupImportName", SqlDbType.NVarChar, 100, interestGroupImportName);
            paras.addParameter("@InterestHouse", SqlDbType.BigInt, 0, interestHouse);
            paras.addParameter("@CarportCount", SqlDbType.Int, 0, carportCount);
            paras.addParameter("@PredictLiveWay", SqlDbType.Int, 0, predictLiveWay);
            paras.addParameter("@LifeServe", SqlDbType.VarChar, 50, lifeServe);
            paras.addParameter("@LifeSupporting", SqlDbType.VarChar, 50, lifeSupporting);
            paras.addParameter("@InterestHouse2", SqlDbType.BigInt, 0, interestHouse2);
            paras.addParameter("@InterestHouse3", SqlDbType.BigInt, 0, interestHouse3);
            paras.addParameter("@IsStaff", SqlDbType.Int, 0, isStaff);
            paras.addParameter("@CustomerKind", SqlDbType.Int, 0, customerKind);
            paras.addParameter("@PropertyType", SqlDbType.Int, 0, propertyType);
            paras.addParameter("@PrecinctProprietor", SqlDbType.Int, 0, precinctProprietor);
            paras.addParameter("@IMAccount", SqlDbType.VarChar, 100, imAccount);
            paras.addParameter("@Email", SqlDbType.VarChar, 100, email);
            paras.addParameter("@FirstVisiteWay", SqlDbType.Int, 0, firstVisiteWay);
            // Argument and parameter names do not always match: referrerPhone is sent as
            // @ReferrerMobilePhone, oftenReadBook as @OftenReadBookID, vocation as @VocationID and
            // liveRegionRemark as @LiveRegion.
            paras.addParameter("@ReferrerName", SqlDbType.NVarChar, 128, referrerName);
            paras.addParameter("@ReferrerMobilePhone", SqlDbType.VarChar, 128, referrerPhone);
            paras.addParameter("@ReferrerUnit", SqlDbType.NVarChar, 128, referrerUnit);
            paras.addParameter("@ResidencePlace", SqlDbType.Int, 0, residencePlace);
            paras.addParameter("@BoughtPrecinctName", SqlDbType.NVarChar, 256, boughtPrecinctName);
            paras.addParameter("@ResidencePlaceRemark", SqlDbType.NVarChar, 256, residencePlaceRemark);
            paras.addParameter("@CardType", SqlDbType.Int, 0, cardType);
            paras.addParameter("@IsMember", SqlDbType.Int, 0, isMember);
            paras.addParameter("@IsWishJoinUnion", SqlDbType.Int, 0, isWishJoinUnion);
            paras.addParameter("@CardNO", SqlDbType.VarChar, 256, cardNO);
            // Both DateTime.MinValue and DateTime.MaxValue are treated as meaning no birthday and
            // are stored as NULL; any other date is sent as the value.
            if(DateTime.MinValue == customerBirthday || customerBirthday ==DateTime.MaxValue)
                paras.addParameter("@CustomerBirthday", SqlDbType.VarChar, 20, System.DBNull.Value);
            else
                paras.addParameter("@CustomerBirthday", SqlDbType.VarChar, 20, customerBirthday);
            paras.addParameter("@CurrHaveHouseCount", SqlDbType.Int, 0, currHaveHouseCount);
            paras.addParameter("@CurrMortgageHouseCount", SqlDbType.Int, 0, currMortgageHouseCount);
            paras.addParameter("@RoomCount", SqlDbType.Int, 0, roomCount);
            paras.addParameter("@CurrPropertyType", SqlDbType.Int, 0, currPropertyType);
            paras.addParameter("@HallCount", SqlDbType.Int, 0, hallCount);
            paras.addParameter("@BookRoomCount", SqlDbType.Int, 0, bookRoomCount);
            paras.addParameter("@WorkerRoomCount", SqlDbType.Int, 0, workerRoomCount);
            paras.addParameter("@YardAreaRemark", SqlDbType.NVarChar, 256, yardAreaRemark);
            paras.addParameter("@YardFuctionRemark", SqlDbType.NVarChar, 256, yardFuctionRemark);
            paras.addParameter("@YardArea", SqlDbType.Int, 0, yardArea);
            paras.addParameter("@YardFuction", SqlDbType.VarChar, 256, yardFuction);
            paras.addParameter("@VocationRemark", SqlDbType.NVarChar, 256, vocationRemark);
            paras.addParameter("@InformedWayRemark", SqlDbType.NVarChar, 256, informedWayRemark);
            paras.addParameter("@OftenReadBookRemark", SqlDbType.NVarChar, 256, oftenReadBookRemark);
            paras.addParameter("@InterestRemark", SqlDbType.NVarChar, 256, interestRemark);
            paras.addParameter("@CustomerSuggest", SqlDbType.NVarChar, 1024, customerSuggest);
            paras.addParameter("@AttentionPointsRemark", SqlDbType.NVarChar, 256, attentionPointsRemark);
            paras.addParameter("@OftenReadBookID", SqlDbType.VarChar, 256, oftenReadBook);
            paras.addParameter("@AttentionPoints", SqlDbType.VarChar, 256, attentionPoints);
            paras.addParameter("@Interest", SqlDbType.VarChar, 256, interest);
            paras.addParameter("@EducationLevel", SqlDbType.Int, 0, educationLevel);
            paras.addParameter("@PostAddr", SqlDbType.VarChar, 128, postAddr);
            paras.addParameter("@BuyHouseTimesInCurrCompany", SqlDbType.Int, 0, buyHouseTimesInCurrCompany);
            paras.addParameter("@LiveRegion", SqlDbType.NVarChar, 256, liveRegionRemark);
            paras.addParameter("@LiveRegionID", SqlDbType.Int, 0, liveRegionID);
            paras.addParameter("@IsCustomerToIntro", SqlDbType.Int, 0, IsCustomerToIntro);
            paras.addParameter("@ActivitySchemeID", SqlDbType.Int, 0, activitySchemeID);
            paras.addParameter("@BuyHousePurposeRemark", SqlDbType.NVarChar, 256, buyHousePurposeRemark);
            paras.addParameter("@DecorateStyleRemark", SqlDbType.NVarChar, 256, decorateStyleRemark);
            paras.addParameter("@LifeServeRemark", SqlDbType.NVarChar, 256, lifeServeRemark);
            paras.addParameter("@FirstPrecinctProprietorDate", SqlDbType.VarChar, 10, FirstPrecinctProprietorDate);
            paras.addParameter("@ResidenceProvince", SqlDbType.VarChar, 20, ResidenceProvince);
            paras.addParameter("@BuyHouseRequire", SqlDbType.Int, 0, BuyHouseRequire);
            paras.addParameter("@WCCount", SqlDbType.Int, 0, WCCount);
            paras.addParameter("@RoomExpand", SqlDbType.VarChar, 50, RoomExpand);
            paras.addParameter("@RoomExpandRemark", SqlDbType.VarChar, 100, RoomExpandRemark);
            paras.addParameter("@WorkRegionID", SqlDbType.Int, 0, WorkRegionID);
            paras.addParameter("@WorkRegionRemark", SqlDbType.VarChar, 100, WorkRegionRemark);
            paras.addParameter("@WeixinNumber", SqlDbType.VarChar, 100, WeixinNumber);
            paras.addParameter("@RelatedPreson", SqlDbType.VarChar, 100, RelatedPreson);
            paras.addParameter("@LeaderName", SqlDbType.VarChar, 100 ,LeaderName);
            paras.addParameter("@PostNumber", SqlDbType.VarChar, 100 ,PostNumber);
            // @UpdateType is fixed at 1 for every call made through this method.
            paras.addParameter("@UpdateType",SqlDbType.Int,0,1);
            
            paras.addParameter("@DeliveryStandard",SqlDbType.Int,0,DeliveryStandard);
            paras.addParameter("@DeliveryStandardRemark",SqlDbType.VarChar,256,DeliveryStandardRemark);
            paras.addParameter("@PatternDirection",SqlDbType.VarChar,100,PatternDirection);
            paras.addParameter("@CarType", SqlDbType.Int, 0, CarType);
            paras.addParameter("@CarTypeRemark", SqlDbType.VarChar, 100, CarTypeRemark);
            paras.addParameter("@NowLivingPrecinctID", SqlDbType.VarChar, 20, NowLivingPrecinctID);
            
            paras.addParameter("@VistType", SqlDbType.Int, 0, VistType);
            paras.addParameter("@VistCategory", SqlDbType.Int, 0, VistCategory);
            paras.addParameter("@VistDateType", SqlDbType.Int, 0, VistDateType);
            paras.addParameter("@VistDateTime", SqlDbType.Int, 0, VistDateTime);
            paras.addParameter("@Position", SqlDbType.Int, 0, Position);
            paras.addParameter("@PositionDescript", SqlDbType.VarChar, 50, PositionDescript);
            paras.addParameter("@VistStruct", SqlDbType.Int, 0, VistStruct);
            paras.addParameter("@VistStructDescript", SqlDbType.VarChar, 50, VistStructDescript);
            paras.addParameter("@VistPersonNumber", SqlDbType.Int, 0, VistPersonNumber);
            paras.addParameter("@StandTime", SqlDbType.Int, 0, StandTime);
            paras.addParameter("@SeeBuildingSite", SqlDbType.Int, 0, SeeBuildingSite);
            paras.addParameter("@SeeTemplate", SqlDbType.Int, 0, SeeTemplate);
            paras.addParameter("@ClueLooks", SqlDbType.VarChar, 100, ClueLooks);
            paras.addParameter("@CarMake", SqlDbType.VarChar, 50, CarMake);
            paras.addParameter("@CarLine", SqlDbType.VarChar, 50, CarLine);
            paras.addParameter("@CarNo", SqlDbType.VarChar, 10, CarNo);
            paras.addParameter("@Costume", SqlDbType.VarChar, 50, Costume);
            paras.addParameter("@Watch", SqlDbType.VarChar, 50, Watch);
            paras.addParameter("@Jewelry", SqlDbType.VarChar, 50, Jewelry);
            paras.addParameter("@Handbag", SqlDbType.VarChar, 50, Handbag);
            paras.addParameter("@Other", SqlDbType.VarChar, 500, Other);
            paras.addParameter("@Assess", SqlDbType.VarChar, 500, Assess);
            paras.addParameter("@KeyProblems", SqlDbType.VarChar, 50, KeyProblems);
            paras.addParameter("@CurrHouseKind", SqlDbType.Int, 0, CurrHouseKind);
            paras.addParameter("@CurrHouseKindRemark", SqlDbType.VarChar, 100, CurrHouseKindRemark);
            paras.addParameter("@CurrPropertyPattern", SqlDbType.Int, 0, CurrPropertyPattern);
            paras.addParameter("@FamilyYearIncome", SqlDbType.Int, 0, FamilyYearIncome);
            paras.addParameter("@FloorRequire", SqlDbType.Int, 0, FloorRequire);
            paras.addParameter("@CanAcceptUnitPrice", SqlDbType.Int, 0, CanAcceptUnitPrice);
            paras.addParameter("@HallPosition", SqlDbType.Int, 0, HallPosition);
            paras.addParameter("@InterestPartyType", SqlDbType.VarChar, 50, InterestPartyType);
            paras.addParameter("@InterestPartyTypeRemark", SqlDbType.VarChar, 100, InterestPartyTypeRemark);
            paras.addParameter("@DaysContactTime", SqlDbType.VarChar, 50, DaysContactTime);
            paras.addParameter("@DaysContactWay", SqlDbType.VarChar, 50, DaysContactWay);
            paras.addParameter("@DaysContactWayRemark", SqlDbType.VarChar, 100, DaysContactWayRemark);
            paras.addParameter("@WeekendContactTime", SqlDbType.VarChar, 50, WeekendContactTime);
            paras.addParameter("@WeekendContactWay", SqlDbType.VarChar, 50, WeekendContactWay);
            paras.addParameter("@WeekendContactWayRemark", SqlDbType.VarChar, 100, WeekendContactWayRemark);
            // The procedure's ReturnCode decides the rest: only Code 100 lets the track step run,
            // and the same object is returned to the caller.
            ReturnCode returnCode = DataSource.RunProc("Sales_CustomerClue_Update", paras);
            #region 往来跟踪
            // A track is written only when the code is 100 and talkContent is non-empty, so an
            // empty talk content skips tracking even on success. For example, a visiteWay equal to
            // EVisiteWay.Tel gives track type Call, and any other value gives IM.
            if (returnCode.Code == 100 && !string.IsNullOrEmpty(talkContent))
            {
                SalesCustomerTrack salesCustomerTrack = new SalesCustomerTrack();
                long trackIDInfo = 0;
                // When beginDate is null or empty, the current local time is used, formatted as
                // yyyy-MM-dd HH:mm, so seconds are dropped.
                string ttrackDate = string.IsNullOrEmpty(beginDate) ? DateTime.Now.ToString("yyyy-MM-dd HH:mm") : beginDate;

                // A positive trackID adds this content to that existing track. Zero or a negative
                // value creates a new track tied to this clue and precinct, marked as created by
                // invite.
                if (trackID > 0)
                {
                    // nextInviteDate is passed in both date slots that follow consultantID, and
                    // the date argument is the ttrackDate computed above.
                    salesCustomerTrack.AddTackInfo(trackID, visiteWay == (int)EVisiteWay.Tel ? (int)ETrackType.Call : (int)ETrackType.IM, talkContent,"",
                        "", consultantID, nextInviteDate, nextInviteDate, 1, userID, "", visiteWay, "", ttrackDate, customerState,0,intentionLevel);
                    trackIDInfo = trackID;
                }
                else
                {
                    // The new track gets fixed "00:00" time strings and the activity scheme from
                    // the form. Its date argument repeats the beginDate-or-now rule used for
                    // ttrackDate.
                    trackIDInfo = salesCustomerTrack.CreateTackInfo(id, precinctID, visiteWay == (int)EVisiteWay.Tel ? (int)ETrackType.Call : (int)ETrackType.IM,
                        talkContent, "", "", consultantID, nextInviteDate, nextInviteDate, (int)ETrackMethod.Call, userID, "00:00", visiteWay, "00:00", string.IsNullOrEmpty(beginDate)?DateTime.Now.ToString("yyyy-MM-dd HH:mm"):beginDate, "",
                         customerState, activitySchemeID, intentionLevel, 0, ETrackCreateBy.Invite);
                }
            }
            #endregion 往来跟踪
            // An unsuccessful code is passed back as a value without raising an exception.
            return returnCode;
        }
        /// <summary>
        /// 保存客户Id
        /// </summary>
        public long AddOrEditCustomerInfo(long customerID,string customerAddr,
            string clueName, string customerHPhone, string customerMPhone, int sex, int cardType, string cardNO,
            DateTime customerBirthday, long userID, string clueID)
        {
            // The customer is resolved in one of two ways: a zero customerID triggers a best match
            // on mobile phone and clue name, and a non-zero ID is looked up directly. Either way,
            // customerEntityX.isExists then decides between creating and editing.
            CustomerEntityX customerEntityX;
            if (customerID == 0)
            {

                // Matching uses the raw mobile number as given, not the transformed form that
                // Update stores on the clue.
                customerEntityX = _customInfo.FindMostMatchCustomerX(customerMPhone, clueName);
                if (customerEntityX.isExists)
                {
                    // Only a found match replaces the zero ID; with no match, customerID stays 0
                    // until a customer is created below.
                    customerID = PublicFuction.CNullToInt64(customerEntityX.theValue["ID"]);
                }
            }
            else
            {
                // If a non-zero ID is not found, a new customer is created below, and its ID
                // replaces the one passed in.
                customerEntityX = _customInfo.FindCustomerX(customerID);
            }
            // A sex value of 2 is remapped to 0 before it reaches the customer record; every other
            // value, such as 1, passes through unchanged.
            sex = sex == 2 ? 0 : sex;
            if (!customerEntityX.isExists)
            {
                // clueName is split into its first character and the remainder, so a
                // three-character name becomes a one-character part and a two-character part.
                // clueName must therefore be non-null and at least one character long, or
                // Substring throws. A MinValue birthday is sent as an empty string, and any other
                // date as yyyy-MM-dd.
                customerID = _customInfo.AddIndividualWithLog(clueName, clueName.Substring(0, 1), clueName.Substring(1), "", cardType.ToString(), cardNO, sex.ToString(), customerBirthday == DateTime.MinValue ? "" : customerBirthday.ToString("yyyy-MM-dd"), "", "", "", "", "", customerAddr, "", "",
                    "", "", customerHPhone, customerMPhone, "", "", "", "", "", "", "", "", "", "", "", "", "", "-1",userID.ToString(),"客户跟踪新增",clueID);
            }
            else
            {
                // An existing customer is edited only when isCanModify is set. Otherwise the
                // record is left as it is, and its ID is still returned.
                if (customerEntityX.isCanModify)
                {
                    _customInfo.EditIndividual(clueName, customerAddr, customerHPhone, customerMPhone,
                     customerID.ToString(), sex, cardType, cardNO, customerBirthday, true,"客户跟踪修改",userID,clueID, "", "");
                }
            }
            // The returned ID is what Update sends as @CustomerID for the clue.
            return customerID;
        }

        /// <summary>
        /// Fetches the clue row with the given ID through QueryByCondition, passing 1 as its third
        /// argument. GetCustomerID relies on this returning a table with no rows for an unknown ID.
        /// </summary>
        public DataTable Query(long clueID)
        {
            ParameterList param = new ParameterList();
            param.addParameter("@ID", SqlDbType.BigInt, 0, clueID);
            DataTable dt = QueryByCondition(" cc.ID=@ID", param, 1);
            return dt;
        }

        /// <summary>
        /// 线索的客户ID（线索不存在时为0）
        /// </summary>
        public long GetCustomerID(long clueID)
        {
            // CustomerID is read from the first row only, and a clue that is not found gives 0.
            DataTable dt = Query(clueID);
            return dt.Rows.Count > 0 ? PublicFuction.CNullToInt64(dt.Rows[0]["CustomerID"]) : 0;
        }
        // 满足条件的客户
        public DataTable QueryNew(long userId, long precinctID,long customerID,string customerName,string mobilePhone1)
        {
            // Precinct is the only filter that is always applied. Each other filter is appended,
            // with its own parameter, only when its argument is non-zero or non-empty. For
            // example, userId 0, customerID 0 and customerName "A" produce "
            // cc.PrecinctID=@PrecinctID and cc.ClueName like '%' + @CustomerName + '%'".
            string strWhere = " cc.PrecinctID=@PrecinctID";
            ParameterList paras = new ParameterList();
            paras.addParameter("@PrecinctID", SqlDbType.BigInt, 0, precinctID);
            // A zero userId adds no consultant filter, so clues of every consultant in the
            // precinct are returned.
            if (userId != 0)
            {
                strWhere += " and cc.ConsultantID=@UserID";
                paras.addParameter("@UserID", SqlDbType.BigInt, 0, userId);
            }

            if (customerID != 0)
            {
                strWhere += " and cc.CustomerID = @CustomerID";
                paras.addParameter("@CustomerID", SqlDbType.BigInt, 0, customerID);
            }
            if (!string.IsNullOrEmpty(customerName))
            {
                // The search term stays a parameter and is wrapped in wildcards inside SQL, so it
                // matches anywhere in the clue name.
                strWhere += " and cc.ClueName like '%' + @CustomerName + '%'";
                paras.addParameter("@CustomerName", SqlDbType.VarChar, 100, customerName);
            }
            if (!string.IsNullOrEmpty(mobilePhone1))
            {
                // The phone term is transformed before the substring match, so a row matches only
                // when its stored value contains the transformed term.
                strWhere += " and cc.CustomerMPhone like '%' + @CustomerMPhone + '%'";
                paras.addParameter("@CustomerMPhone", SqlDbType.VarChar, 100, new CustomerInfo().EncryptPhoneForSales(mobilePhone1));
            }

            // This lookup calls QueryByCondition with two arguments, while the ID lookup and the
            // last Query overload pass a third.
            DataTable dt = QueryByCondition(strWhere, paras);

            return dt;
        }
        /// <summary>
        /// Fills a DataSet from the Sales_WatchRecommend_InterfaceAdd procedure using clue, broker,
        /// consultant and source details. Each string argument goes through CNullToStr before it is
        /// sent, and the caller receives the tables the procedure filled.
        /// </summary>
        public DataSet QueryNewByBroker(long userId, long precinctID, long customerID, string customerName, string mobilePhone1, long BrokerID, string BrokerName, long ConsultantID, int SourceType)
        {
            DataSet ds = new DataSet();
           string sqlName = "Sales_WatchRecommend_InterfaceAdd";
            try
            {
                ParameterList param = new ParameterList();
                param.addParameter("@PrecinctID", SqlDbType.BigInt, 0, precinctID);
                param.addParameter("@CustomerID", SqlDbType.BigInt, 0, customerID);
                param.addParameter("@CustomerName", SqlDbType.VarChar, 200,PublicFuction.CNullToStr(customerName));
                param.addParameter("@MobilePhone1", SqlDbType.VarChar, 200, PublicFuction.CNullToStr(mobilePhone1));
                param.addParameter("@OutBrokerID", SqlDbType.BigInt, 0, BrokerID);
                param.addParameter("@OutBrokerName", SqlDbType.VarChar, 200, PublicFuction.CNullToStr(BrokerName));
                param.addParameter("@ConsultantID", SqlDbType.BigInt, 0, ConsultantID);
                param.addParameter("@SourceType", SqlDbType.Int, 0, SourceType);
                param.addParameter("@UserID", SqlDbType.BigInt, 0, userId);

                // Any exception from the procedure is caught and discarded, so the caller gets an
                // empty or partly filled DataSet instead of an error and must check its tables.
                DataSource.RunProc(sqlName, param, ds);
            }
            catch (Exception)
            {
                
            }
            return ds;
        }
        // 查询自己的客户
        public DataTable Query(long userID, long precinctID, long customerID, string customerName, string mobilePhone1)
        {
            // Unlike QueryNew, the consultant filter is always applied here, so a userID of 0
            // matches only clues whose ConsultantID is 0.
            string strWhere = " cc.ConsultantID=@UserID and cc.PrecinctID=@PrecinctID";
            ParameterList paras = new ParameterList();
            paras.addParameter("@UserID", SqlDbType.BigInt, 0, userID);
            paras.addParameter("@PrecinctID", SqlDbType.BigInt, 0, precinctID);

            if (customerID != 0)
            {
                strWhere += " and cc.CustomerID = @CustomerID";
                paras.addParameter("@CustomerID", SqlDbType.BigInt, 0, customerID);
            }
            // The name and phone filters follow the same wildcard and parameter rules as QueryNew.
            if (!string.IsNullOrEmpty(customerName))
            {
                strWhere += " and cc.ClueName like '%' + @CustomerName + '%'";
                paras.addParameter("@CustomerName", SqlDbType.VarChar, 100, customerName);
            }
            if (!string.IsNullOrEmpty(mobilePhone1))
            {
                strWhere += " and cc.CustomerMPhone like '%' + @CustomerMPhone + '%'";
                // Here the phone term goes through the same EncryptPhoneForSales transform used
                // in QueryNew.
                paras.addParameter("@CustomerMPhone", SqlDbType.VarChar, 100, new CustomerInfo().EncryptPhoneForSales(mobilePhone1));
            }

            DataTable dt = QueryByCondition(strWhere, paras);

            return dt;
        }
        /// <summary>
        /// Returns the clues of one consultant in one precinct, passing 5 as the third argument to
        /// QueryByCondition.
        /// </summary>
        public DataTable Query(long userID, long precinctID, int topCount)
        {
            ParameterList paras = new ParameterList();
            paras.addParameter("@UserID", SqlDbType.BigInt, 0, userID);
            paras.addParameter("@PrecinctID", SqlDbType.BigInt, 0, precinctID);

            return QueryByCondition(" cc.ConsultantID=@UserID and cc.PrecinctID=@PrecinctID", paras, 5);
        }
    }
}
