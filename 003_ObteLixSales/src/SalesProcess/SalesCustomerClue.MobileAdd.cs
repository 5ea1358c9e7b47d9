/*
 * Saves a sales clue entered from the mobile side, along with the customer it refers to and an
 * optional follow-up entry. AddClueInfoForMobile first resolves the customer through
 * AddOrEditCustomerInfoForMobile. That method reuses a customer found by ID, or by phone and name;
 * adds a new one; or rewrites its name, gender and mobile phone with a direct SQL batch. The
 * CustomerID it returns is put on the entity, GetParameterList turns the entity into the
 * Sales_CustomerClue_Add parameters, and the single row returned supplies the new clue ID. Only
 * once that ID is on the entity does AddTackInfo create or extend the follow-up, so the steps must
 * run in this order, each one reading entity fields the one before it set.
 */
using System;
using System.Data;
using WyglClass.Tenement;
using COSystemLib.Base;

namespace ObteLix.Sales.SalesProcess
{
    public partial class SalesCustomerClue
    {
        /// <summary>
        /// 获取要插入的参数列表
        /// </summary>
        /// <param name="entity">参数实体</param>
        /// <param name="isUpdate">是否修改操作</param>
        /// <returns>参数列表</returns>
        private ParameterList GetParameterList(SalesClueEntity entity, bool isUpdate)
        {
            // The same list serves both insert and update: the shared columns are added first,
            // then the branch on isUpdate adds the key and audit fields that differ, so the stored
            // procedure being called must accept the set chosen here.
            ParameterList thelist = new ParameterList();

            // Parameter names mostly mirror entity properties, but a few differ: @LiveRegion takes
            // LiveRegionRemark, @PrecinctProprietor takes IsPrecinctProprietor,
            // @ReferrerMobilePhone takes ReferrerPhone and @OftenReadBookID takes OftenReadBook,
            // so renaming either side needs care.
            thelist.addParameter("@PrecinctID", SqlDbType.BigInt, 0, entity.PrecinctID);
            thelist.addParameter("@ClueName", SqlDbType.NVarChar, 100, entity.ClueName);
            thelist.addParameter("@CustomerID", SqlDbType.BigInt, 0, entity.CustomerID);
            thelist.addParameter("@CustomerSex", SqlDbType.Int, 0, entity.CustomerSex);
            thelist.addParameter("@CustomerAgeRange", SqlDbType.Int, 0, entity.CustomerAgeRange);
            thelist.addParameter("@CustomerType", SqlDbType.Int, 0, entity.CustomerType);
            // Only the primary mobile number goes through EncryptPhoneForSales before being
            // stored; CustomerMPhone2 and CustomerHPhone are passed as given, and the plain value
            // of CustomerMPhone is sent again as @DecryptCustomerMPhone in the update branch.
            thelist.addParameter("@CustomerMPhone", SqlDbType.VarChar, 0, new CustomerInfo().EncryptPhoneForSales(entity.CustomerMPhone));
            thelist.addParameter("@CustomerMPhone2", SqlDbType.VarChar, 0, entity.CustomerMPhone2);
            thelist.addParameter("@CustomerHPhone", SqlDbType.VarChar, 0, entity.CustomerHPhone);
            thelist.addParameter("@CustomerAddr", SqlDbType.NVarChar, 200, entity.CustomerAddr);
            thelist.addParameter("@CustomerAddrProvince", SqlDbType.NVarChar,200, entity.CustomerAddrProvince);
            thelist.addParameter("@CustomerAddrCity", SqlDbType.NVarChar, 200, entity.CustomerAddrCity);
            thelist.addParameter("@CustomerAddrArea", SqlDbType.NVarChar, 200, entity.CustomerAddrArea);
            thelist.addParameter("@CustomerAddrDetail", SqlDbType.NVarChar, 200, entity.CustomerAddrDetail);
            thelist.addParameter("@InformedWay", SqlDbType.VarChar, 0, entity.InformedWay);
            thelist.addParameter("@VisiteWay", SqlDbType.Int, 0, entity.VisiteWay);
            thelist.addParameter("@VisiteTimes", SqlDbType.Int, 0, entity.VisiteTimes);
            thelist.addParameter("@IntentionLevel", SqlDbType.Int, 0, entity.IntentionLevel);
            thelist.addParameter("@CustomerState", SqlDbType.Int, 0, entity.CustomerState);
            thelist.addParameter("@ConsultantID", SqlDbType.BigInt, 0, entity.ConsultantID);
            thelist.addParameter("@LastReceptionUserID", SqlDbType.BigInt, 0, entity.LastReceptionUserID);
            thelist.addParameter("@Remark", SqlDbType.NVarChar, 0, entity.Remark);
            thelist.addParameter("@VocationID", SqlDbType.Int, 0, entity.VocationID);

            // The pattern parameters are added second, first, third rather than in numeric order;
            // since they are named, the order in the list does not decide which column each one
            // fills.
            thelist.addParameter("@SeconedPattern", SqlDbType.BigInt, 0, entity.SeconedPattern);
            thelist.addParameter("@FirstPattern", SqlDbType.BigInt, 0, entity.FirstPattern);
            thelist.addParameter("@ThirdPattern", SqlDbType.BigInt, 0, entity.ThirdPattern);
            thelist.addParameter("@HouseArea", SqlDbType.Int, 0, entity.HouseArea);
            thelist.addParameter("@DecorateStyle", SqlDbType.Int, 0, entity.DecorateStyle);
            thelist.addParameter("@DecorateStandard", SqlDbType.Int, 0, entity.DecorateStandard);
            thelist.addParameter("@BuyHousePurpose", SqlDbType.VarChar, 50, entity.BuyHousePurpose);
            thelist.addParameter("@BuyHouseTimes", SqlDbType.Int, 0, entity.BuyHouseTimes);
            thelist.addParameter("@CanAcceptPrice", SqlDbType.Int, 0, entity.CanAcceptPrice);
            thelist.addParameter("@PayMoneyWay", SqlDbType.Int, 0, entity.PayMoneyWay);
            thelist.addParameter("@OwnHouseArea", SqlDbType.Int, 0, entity.OwnHouseArea);
            thelist.addParameter("@LiveRegion", SqlDbType.NVarChar, 100, entity.LiveRegionRemark);
            thelist.addParameter("@InterestGroup", SqlDbType.BigInt, 0, entity.InterestGroup);
            thelist.addParameter("@InterestGroupImportName", SqlDbType.NVarChar, 100, entity.InterestGroupImportName);
            thelist.addParameter("@InterestHouse", SqlDbType.BigInt, 0, entity.InterestHouse);
            thelist.addParameter("@CarportCount", SqlDbType.Int, 0, entity.CarportCount);
            thelist.addParameter("@PredictLiveWay", SqlDbType.Int, 0, entity.PredictLiveWay);
            thelist.addParameter("@LifeServe", SqlDbType.VarChar, 50, entity.LifeServe);
            thelist.addParameter("@LifeSupporting", SqlDbType.VarChar, 50, entity.LifeSupporting);
            thelist.addParameter("@InterestHouse2", SqlDbType.BigInt, 0, entity.InterestHouse2);
            thelist.addParameter("@InterestHouse3", SqlDbType.BigInt, 0, entity.InterestHouse3);
            thelist.addParameter("@IsStaff", SqlDbType.Int, 0, entity.IsStaff);
            thelist.addParameter("@CustomerKind", SqlDbType.Int, 0, entity.CustomerKind);
            thelist.addParameter("@PropertyType", SqlDbType.Int, 0, entity.PropertyType);
            thelist.addParameter("@PrecinctProprietor", SqlDbType.Int, 0, entity.IsPrecinctProprietor);

            thelist.addParameter("@Email", SqlDbType.VarChar, 100, entity.Email);
            thelist.addParameter("@IMAccount", SqlDbType.VarChar, 100, entity.IMAccount);
            thelist.addParameter("@FirstVisiteWay", SqlDbType.Int, 0, entity.FirstVisiteWay);
            thelist.addParameter("@ReferrerName", SqlDbType.NVarChar, 128, entity.ReferrerName);
            thelist.addParameter("@ReferrerMobilePhone", SqlDbType.VarChar,128,entity.ReferrerPhone);
            thelist.addParameter("@ReferrerUnit", SqlDbType.NVarChar, 128, entity.ReferrerUnit);
            thelist.addParameter("@ResidencePlace", SqlDbType.Int, 0, entity.ResidencePlace);

            thelist.addParameter("@BoughtPrecinctName", SqlDbType.NVarChar, 256, entity.BoughtPrecinctName);
            thelist.addParameter("@ResidencePlaceRemark", SqlDbType.NVarChar, 256, entity.ResidencePlaceRemark);
            thelist.addParameter("@CardType", SqlDbType.Int, 0,entity.CardType);
            thelist.addParameter("@IsMember", SqlDbType.Int, 0, entity.IsMember);
            thelist.addParameter("@IsWishJoinUnion", SqlDbType.Int, 0, entity.IsWishJoinUnion);
            thelist.addParameter("@CardNO", SqlDbType.VarChar, 256, entity.CardNO);
            thelist.addParameter("@IsElderlyLive", SqlDbType.Int, 0, entity.IsElderlyLive);
            thelist.addParameter("@IsChildren", SqlDbType.Int, 0, entity.IsChildren);
            thelist.addParameter("@CompanyProperty", SqlDbType.Int, 0, entity.CompanyProperty);
            thelist.addParameter("@CompanyPropertyRemark", SqlDbType.VarChar, 256, entity.CompanyPropertyRemark);
            thelist.addParameter("@AnnualTurnover", SqlDbType.Decimal, 0, entity.AnnualTurnover);
            thelist.addParameter("@ChildrenSum", SqlDbType.Int, 0, entity.ChildrenSum);
            // These four multi-value fields (children's sex, age, birth and WideMed) arrive
            // escaped from the client and are passed through PublicFunction.unescape, so the
            // stored text is the decoded form; the other string fields are stored exactly as
            // received.
            thelist.addParameter("@IsChildrenSex", SqlDbType.VarChar, 500, COSystemLib.Base.PublicFunction.unescape(entity.IsChildrenSex));
            thelist.addParameter("@IsChildrenAge", SqlDbType.VarChar, 500, COSystemLib.Base.PublicFunction.unescape(entity.IsChildrenAge));
            thelist.addParameter("@ResidencePlaceProvince", SqlDbType.VarChar, 256, entity.ResidencePlaceProvince);
            thelist.addParameter("@ResidencePlaceCity", SqlDbType.VarChar, 256, entity.ResidencePlaceCity);
            thelist.addParameter("@ResidencePlaceArea", SqlDbType.VarChar, 256, entity.ResidencePlaceArea);
            thelist.addParameter("@IsChildrenBirth", SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFunction.unescape(entity.IsChildrenBirth));
            thelist.addParameter("@WideMed", SqlDbType.VarChar, 256, COSystemLib.Base.PublicFunction.unescape(entity.WideMed));
            thelist.addParameter("@CurrHaveHouseCount", SqlDbType.Int, 0, entity.CurrHaveHouseCount);
            thelist.addParameter("@CurrMortgageHouseCount", SqlDbType.Int, 0, entity.CurrMortgageHouseCount);
            thelist.addParameter("@RoomCount", SqlDbType.Int, 0, entity.RoomCount);
            thelist.addParameter("@CurrPropertyType", SqlDbType.Int, 0, entity.CurrPropertyType);
            thelist.addParameter("@HallCount", SqlDbType.Int, 0, entity.HallCount);
            thelist.addParameter("@BookRoomCount", SqlDbType.Int, 0, entity.BookRoomCount);
            thelist.addParameter("@WorkerRoomCount", SqlDbType.Int, 0, entity.WorkerRoomCount);
            thelist.addParameter("@YardAreaRemark", SqlDbType.NVarChar, 256, entity.YardAreaRemark);
            thelist.addParameter("@YardFuctionRemark", SqlDbType.NVarChar, 256, entity.YardFuctionRemark);

            thelist.addParameter("@YardArea", SqlDbType.Int, 0, entity.YardArea);
            thelist.addParameter("@YardFuction", SqlDbType.VarChar, 256, entity.YardFuction);

            thelist.addParameter("@VocationRemark", SqlDbType.NVarChar, 256, entity.VocationRemark);
            thelist.addParameter("@InformedWayRemark", SqlDbType.NVarChar, 256, entity.InformedWayRemark);
            thelist.addParameter("@OftenReadBookRemark", SqlDbType.NVarChar, 256, entity.OftenReadBookRemark);
            thelist.addParameter("@InterestRemark", SqlDbType.NVarChar, 256, entity.InterestRemark);
            thelist.addParameter("@CustomerSuggest", SqlDbType.NVarChar, 1024, entity.CustomerSuggest);
            thelist.addParameter("@AttentionPointsRemark", SqlDbType.NVarChar, 256, entity.AttentionPointsRemark);

            thelist.addParameter("@OftenReadBookID", SqlDbType.VarChar, 256, entity.OftenReadBook);
            thelist.addParameter("@AttentionPoints", SqlDbType.VarChar, 256, entity.AttentionPoints);
            thelist.addParameter("@Interest", SqlDbType.VarChar, 256, entity.Interest);
            thelist.addParameter("@EducationLevel", SqlDbType.Int, 0, entity.EducationLevel);
            thelist.addParameter("@PostAddr", SqlDbType.VarChar, 128, entity.PostAddr);
            thelist.addParameter("@BuyHouseTimesInCurrCompany", SqlDbType.Int, 0, entity.BuyHouseTimesInCurrCompany);
            thelist.addParameter("@LiveRegionID", SqlDbType.Int, 0, entity.LiveRegionID);
            thelist.addParameter("@IsCustomerToIntro", SqlDbType.Int, 0, entity.IsCustomerToIntro);
            thelist.addParameter("@ActivitySchemeID", SqlDbType.Int, 0, entity.ActivitySchemeID);
            thelist.addParameter("@BuyHousePurposeRemark", SqlDbType.NVarChar, 256, entity.BuyHousePurposeRemark);
            thelist.addParameter("@DecorateStyleRemark", SqlDbType.NVarChar, 256, entity.DecorateStyleRemark);
            thelist.addParameter("@LifeServeRemark", SqlDbType.NVarChar, 256, entity.LifeServeRemark);
            // The first-owner date travels as a VarChar of size 10, i.e. just a date with no time
            // part, unlike the 20-character date strings used for the invite and visit dates
            // below.
            thelist.addParameter("@FirstPrecinctProprietorDate", SqlDbType.VarChar, 10, entity.FirstPrecinctProprietorDate);
            thelist.addParameter("@ResidenceProvince", SqlDbType.VarChar, 20, entity.ResidenceProvince);
            thelist.addParameter("@BuyHouseRequire", SqlDbType.Int, 0, entity.BuyHouseRequire);
            thelist.addParameter("@WCCount", SqlDbType.Int, 0, entity.WCCount);
            thelist.addParameter("@RoomExpand", SqlDbType.VarChar, 50, entity.RoomExpand);
            thelist.addParameter("@RoomExpandRemark", SqlDbType.VarChar, 100, entity.RoomExpandRemark);
            thelist.addParameter("@WorkRegionID", SqlDbType.Int, 0, entity.WorkRegionID);

            thelist.addParameter("@WorkRegionRemark", SqlDbType.VarChar, 100, entity.WorkRegionRemark);
            thelist.addParameter("@WeixinNumber", SqlDbType.VarChar, 100, entity.WeixinNumber);
            thelist.addParameter("@RelatedPreson", SqlDbType.VarChar, 100, entity.RelatedPreson);
            thelist.addParameter("@LeaderName", SqlDbType.VarChar, 100, entity.LeaderName);
            thelist.addParameter("@PostNumber", SqlDbType.VarChar, 100, entity.PostNumber);
            thelist.addParameter("@DeliveryStandard", SqlDbType.Int, 0, entity.DeliveryStandard);
            thelist.addParameter("@DeliveryStandardRemark", SqlDbType.VarChar, 256, entity.DeliveryStandardRemark);
            thelist.addParameter("@PatternDirection", SqlDbType.VarChar, 100, entity.PatternDirection);
            thelist.addParameter("@CarType", SqlDbType.Int, 0, entity.CarType);
            thelist.addParameter("@CarTypeRemark", SqlDbType.VarChar, 100, entity.CarTypeRemark);
            // NowLivingPrecinctID is sent as a VarChar of size 20 even though other IDs in this
            // list are BigInt, so the entity value is passed through as text.
            thelist.addParameter("@NowLivingPrecinctID", SqlDbType.VarChar, 20, entity.NowLivingPrecinctID);
            thelist.addParameter("@VistType", SqlDbType.Int, 0, entity.VistType);
            thelist.addParameter("@VistCategory", SqlDbType.Int, 0, entity.VistCategory);
            thelist.addParameter("@VistDateType", SqlDbType.Int, 0, entity.VistDateType);
            thelist.addParameter("@VistDateTime", SqlDbType.Int, 0, entity.VistDateTime);
            thelist.addParameter("@Position", SqlDbType.Int, 0, entity.Position);
            thelist.addParameter("@PositionDescript", SqlDbType.VarChar, 50, entity.PositionDescript);
            thelist.addParameter("@VistStruct", SqlDbType.Int, 0, entity.VistStruct);
            thelist.addParameter("@VistStructDescript", SqlDbType.VarChar, 50, entity.VistStructDescript);
            thelist.addParameter("@VistPersonNumber", SqlDbType.Int, 0, entity.VistPersonNumber);
            thelist.addParameter("@StandTime", SqlDbType.Int, 0, entity.StandTime);
            thelist.addParameter("@SeeBuildingSite", SqlDbType.Int, 0, entity.SeeBuildingSite);
            thelist.addParameter("@SeeTemplate", SqlDbType.Int, 0, entity.SeeTemplate);
            thelist.addParameter("@ClueLooks", SqlDbType.VarChar, 100, entity.ClueLooks);
            thelist.addParameter("@CarMake", SqlDbType.VarChar, 50, entity.CarMake);
            thelist.addParameter("@CarLine", SqlDbType.VarChar, 50, entity.CarLine);
            thelist.addParameter("@CarNo", SqlDbType.VarChar, 10, entity.CarNo);
            thelist.addParameter("@Costume", SqlDbType.VarChar, 50, entity.Costume);
            thelist.addParameter("@Watch", SqlDbType.VarChar, 50, entity.Watch);
            thelist.addParameter("@Jewelry", SqlDbType.VarChar, 50, entity.Jewelry);
            thelist.addParameter("@Handbag", SqlDbType.VarChar, 50, entity.Handbag);
            thelist.addParameter("@Other", SqlDbType.VarChar, 500, entity.Other);
            thelist.addParameter("@Assess", SqlDbType.VarChar, 500, entity.Assess);
            thelist.addParameter("@KeyProblems", SqlDbType.VarChar, 50, entity.KeyProblems);
            thelist.addParameter("@CurrHouseKind", SqlDbType.Int, 0, entity.CurrHouseKind);
            thelist.addParameter("@CurrHouseKindRemark", SqlDbType.VarChar, 100, entity.CurrHouseKindRemark);
            thelist.addParameter("@CurrPropertyPattern", SqlDbType.Int, 0, entity.CurrPropertyPattern);
            thelist.addParameter("@FamilyYearIncome", SqlDbType.Int, 0, entity.FamilyYearIncome);
            thelist.addParameter("@FloorRequire", SqlDbType.Int, 0, entity.FloorRequire);
            thelist.addParameter("@CanAcceptUnitPrice", SqlDbType.Int, 0, entity.CanAcceptUnitPrice);
            thelist.addParameter("@HallPosition", SqlDbType.Int, 0, entity.HallPosition);
            thelist.addParameter("@InterestPartyType", SqlDbType.VarChar, 50, entity.InterestPartyType);
            thelist.addParameter("@InterestPartyTypeRemark", SqlDbType.VarChar, 100, entity.InterestPartyTypeRemark);
            thelist.addParameter("@DaysContactTime", SqlDbType.VarChar, 50, entity.DaysContactTime);
            thelist.addParameter("@DaysContactWay", SqlDbType.VarChar, 50, entity.DaysContactWay);
            thelist.addParameter("@DaysContactWayRemark", SqlDbType.VarChar, 100, entity.DaysContactWayRemark);
            thelist.addParameter("@WeekendContactTime", SqlDbType.VarChar, 50, entity.WeekendContactTime);
            thelist.addParameter("@WeekendContactWay", SqlDbType.VarChar, 50, entity.WeekendContactWay);
            thelist.addParameter("@WeekendContactWayRemark", SqlDbType.VarChar, 100, entity.WeekendContactWayRemark);
            thelist.addParameter("@WorkUnits", SqlDbType.VarChar, 100, entity.WorkUnits);
            thelist.addParameter("@WorkPosition", SqlDbType.VarChar, 50, entity.WorkPosition);
            thelist.addParameter("@WorkPositionRemark", SqlDbType.VarChar, 100, entity.WorkPositionRemark);
            thelist.addParameter("@YearOfWork", SqlDbType.VarChar, 50, entity.YearOfWork);
            thelist.addParameter("@SocialSecurity", SqlDbType.VarChar, 50, entity.SocialSecurity);
            thelist.addParameter("@ReserveSituation", SqlDbType.VarChar, 50, entity.ReserveSituation);
            thelist.addParameter("@Reserve", SqlDbType.VarChar, 50, entity.Reserve);
            thelist.addParameter("@FamilyIncome", SqlDbType.VarChar, 50, entity.FamilyIncome);
            thelist.addParameter("@MonthlyIncome", SqlDbType.VarChar, 50, entity.MonthlyIncome);
            thelist.addParameter("@LoanRecords", SqlDbType.VarChar, 50, entity.LoanRecords);
            thelist.addParameter("@CreditRecord", SqlDbType.VarChar, 50, entity.CreditRecord);
            thelist.addParameter("@ChildSituation", SqlDbType.VarChar, 50, entity.ChildSituation);
            thelist.addParameter("@ChildAge", SqlDbType.VarChar, 50, entity.ChildAge);
            thelist.addParameter("@DownPayment", SqlDbType.VarChar, 50, entity.DownPayment);
            thelist.addParameter("@ReferrerKind", SqlDbType.Int, 0, entity.ReferrerKind);
            thelist.addParameter("@Channel", SqlDbType.Int, 0, entity.Channel);
            thelist.addParameter("@NowLivingPrecinctDescript", SqlDbType.VarChar, 0, entity.NowLivingPrecinctDescript);
            thelist.addParameter("@IsFromMobile", SqlDbType.Int, 0, entity.IsFromMobile);


            // NextInviteDate is only added when it has text, so an empty or null value leaves the
            // parameter out of the list entirely rather than sending an empty string.
            if (!String.IsNullOrEmpty(entity.NextInviteDate))
            {
                thelist.addParameter("@NextInviteDate", SqlDbType.VarChar, 20, entity.NextInviteDate);
            }
            // The birthday is skipped when it still holds DateTime.MinValue or DateTime.MaxValue,
            // which this code treats as "not set"; any other date is passed as a VarChar of size
            // 20.
            if (entity.CustomerBirthday != DateTime.MinValue && entity.CustomerBirthday != DateTime.MaxValue) 
            {
                thelist.addParameter("@CustomerBirthday", SqlDbType.VarChar, 20, entity.CustomerBirthday);
            }

            // Update branch: identifies the clue by ID, records the current user from
            // SystemUsers.UserID as the updater, sends the constant UpdateType 1, and passes both
            // the old and the new plain mobile numbers next to the encrypted one added above.
            if (isUpdate) //修改
            {
                thelist.addParameter("@ID", SqlDbType.BigInt, 0, entity.ID);
                thelist.addParameter("@UpdateUserID", SqlDbType.BigInt, 0, COSystemLib.Ado.SystemUsers.UserID);
                thelist.addParameter("@UpdateType", SqlDbType.Int, 0, 1);
                thelist.addParameter("@DecryptOldCustomerMPhone", SqlDbType.VarChar, 50, entity.DecryptOldCustomerMPhone);
                thelist.addParameter("@DecryptCustomerMPhone", SqlDbType.VarChar, 50, entity.CustomerMPhone);
            }
            else //新增
            {
                // Insert branch: supplies the clue date, the current user as creator and the
                // constant ActionFlag 1; the three visit and contact dates are added only when
                // non-empty, the same rule as for NextInviteDate.
                thelist.addParameter("@ClueDate", SqlDbType.VarChar, 20, entity.ClueDate);
                thelist.addParameter("@CreateUserID", SqlDbType.BigInt, 0, COSystemLib.Ado.SystemUsers.UserID);
                thelist.addParameter("@ActionFlag", SqlDbType.Int, 0, 1);
                if (!String.IsNullOrEmpty(entity.LastVisitedDate))
                {
                    thelist.addParameter("@LastVisitedDate", SqlDbType.VarChar, 20, entity.LastVisitedDate);
                }
                if (!String.IsNullOrEmpty(entity.FirstVisitedDate))
                {
                    thelist.addParameter("@FirstVisitedDate", SqlDbType.VarChar, 20, entity.FirstVisitedDate);
                }
                if (!String.IsNullOrEmpty(entity.FirstContactDate))
                {
                    thelist.addParameter("@FirstContactDate", SqlDbType.VarChar, 20, entity.FirstContactDate);
                }
            }

            return thelist;
        }

        /// <summary>
        /// Overload kept for callers that are not from mobile; it forwards with IsFromMobile 0.
        /// </summary>
        private void AddTackInfo(SalesClueEntity entity, long trackID, string talkContent, string beginDate, ETrackCreateBy createby)
        {
            this.AddTackInfo(entity, trackID, talkContent, beginDate, createby, 0);
        }

        /// <summary>
        /// Records a follow-up talk for the clue already on the entity. When trackID is positive it
        /// adds to that existing track; otherwise it creates a new track tied to entity.ID and
        /// entity.PrecinctID, so entity.ID must already be set by the time this is called.
        /// </summary>
        private void AddTackInfo(SalesClueEntity entity, long trackID, string talkContent, string beginDate, ETrackCreateBy createby, int IsFromMobile)
        {
            SalesCustomerTrack scTrack = new SalesCustomerTrack();
            // An empty or null beginDate falls back to the current time formatted as "yyyy-MM-dd
            // HH:mm", with a 24-hour clock, so a call at 2:05 in the afternoon gives a time part
            // of "14:05"; a non-empty beginDate is used as is, without any check of its format.
            string lTalkBeginTime = string.IsNullOrEmpty(beginDate) ? System.DateTime.Now.ToString("yyyy-MM-dd HH:mm") : beginDate;
            if (trackID > 0)
            {
                // The second argument is derived from VisiteWay: a VisiteWay of 1 maps to 0 and
                // every other value, 0 included, maps to 1. NextInviteDate is passed in two
                // positions, and the entity's consultant, creator, state and intention level are
                // copied into the track.
                scTrack.AddTackInfo(trackID, entity.VisiteWay == 1 ? 0 : 1, talkContent, "", "", entity.ConsultantID, entity.NextInviteDate, entity.NextInviteDate, 1, entity.CreateUserID, "", entity.VisiteWay, "", lTalkBeginTime, entity.CustomerState, 0, entity.IntentionLevel);
            }
            else
            {
                // The new-track call additionally carries the activity scheme, the createby source
                // and the IsFromMobile flag; when it is reached from AddClueInfoForMobile,
                // createby is ETrackCreateBy.CreateClue and IsFromMobile is the entity's own flag.
                scTrack.CreateTackInfo(entity.ID, entity.PrecinctID, entity.VisiteWay == 1 ? 0 : 1, talkContent, "", "", entity.ConsultantID, entity.NextInviteDate, entity.NextInviteDate, 1, entity.CreateUserID, "", entity.VisiteWay, "", lTalkBeginTime,"", entity.CustomerState, entity.ActivitySchemeID, entity.IntentionLevel, 0, createby, IsFromMobile, "", 0, 0);

            }
        }
        
        /// <summary>
        /// 移动端新增线索：先引用或新增客户，再写线索(Sales_CustomerClue_Add)，有交谈内容时记跟进；返回线索ID，失败为 -1
        /// </summary>
        public long AddClueInfoForMobile(SalesClueEntity entity, long trackID, string talkContent, string beginDate)
        {
            // The customer is resolved first because GetParameterList reads entity.CustomerID; the
            // method both sets that property itself and returns it, and the return value is
            // assigned again here.
            entity.CustomerID = AddOrEditCustomerInfoForMobile(entity);
            DataTable dt = new DataTable();
            // GetParameterList is called with isUpdate false, so the insert-only parameters
            // (ClueDate, CreateUserID, ActionFlag and the optional visit dates) are sent; the
            // procedure is expected to return the new row's ID in a single-row table.
            COSystemLib.DataSource.RunProc("Sales_CustomerClue_Add", GetParameterList(entity, false), dt);
            // Any row count other than exactly one, zero or several, is reported as -1; the
            // customer step has already run by then, and this method does not touch it again.
            if (dt.Rows.Count != 1)
            {
                return -1;
            }
            // The new ID is written back onto the entity before the follow-up is added, because
            // AddTackInfo uses entity.ID to tie a newly created track to this clue.
            entity.ID = PublicFuction.CNullToInt64(dt.Rows[0]["ID"]);
            // A follow-up is recorded only when there is talk content; with empty content the clue
            // is saved and its ID returned with no track written.
            if (!string.IsNullOrEmpty(talkContent))
            {
                AddTackInfo(entity, trackID, talkContent, beginDate, ETrackCreateBy.CreateClue, entity.IsFromMobile);
            }
            return entity.ID;
        }

        /// <summary>
        /// 添加客户
        /// </summary>
        /// <param name="entity">客户参数实体</param>
        /// <returns>返回值 0:失败,数据格式错误;大于0:添加成功;-1添加失败</returns>
        public long AddCustomerInfo(SalesClueEntity entity)
        {
            // Maps the clue's sex code onto the customer record: 2 ("not filled in") becomes 0,
            // while 0 and 1 pass through, so a value of 1 stays 1 and a value of 2 is stored as 0.
            int customerSex= entity.CustomerSex == 2 ? 0 : entity.CustomerSex;//性别  0 男 1 女 2 未填
            // The clue name is split into a one-character surname and the remaining characters as
            // first name, so "ABC" gives "A" and "BC"; ClueName must therefore be non-null and at
            // least one character long, or Substring throws. Most other fields are passed as empty
            // strings, and the clue ID goes in as text with the fixed label.
            return _customInfo.AddIndividual(entity.ClueName, entity.ClueName.Substring(0, 1), entity.ClueName.Substring(1), "",
                                    entity.CardType.ToString(), entity.CardNO, customerSex.ToString(), PublicFuction.CNullToDateString(entity.CustomerBirthday),
                                    "", "", "", "", "", entity.CustomerAddrDetail, "", "", "", "", 
                                    entity.CustomerHPhone, entity.CustomerMPhone,"", "", "", "", "", "", "", "",
                                    "", "", "", "", "", "", "-1", entity.WorkUnits, entity.WorkPosition, "", entity.ConsultantID.ToString(),
                                    "", "", "", true, "客户跟踪新增", entity.ID.ToString());
        }



        /// <summary>
        /// 修改客户
        /// </summary>
        /// <param name="entity">客户参数</param>
        /// <returns>返回0或者负数是修改失败，大于0：更新成功</returns>
        public long AddOrEditCustomerInfo(SalesClueEntity entity)
        {
            // Resolves which customer the clue refers to, then adds or edits it; the entity's
            // CustomerID is updated in place and also returned.
            CustomerEntityX ciCheck;
            // With no CustomerID the best match by mobile phone and clue name is looked up, and
            // its ID is adopted if one is found; with a CustomerID the lookup is by that ID only.
            if(entity.CustomerID == 0)
            {
                ciCheck = _customInfo.FindMostMatchCustomerX(entity.CustomerMPhone, entity.ClueName);
                if(ciCheck.isExists)
                {
                    entity.CustomerID = ciCheck.ID;
                }
            }
            else
            {
                ciCheck = _customInfo.FindCustomerX(entity.CustomerID);
            }
            int customerSex= entity.CustomerSex == 2 ? 0 : entity.CustomerSex;//性别  0 男 1 女 2 未填
            // Three outcomes follow: no customer found means a new one is added through
            // AddCustomerInfo, and its result, which per that method may be 0 or -1, becomes
            // CustomerID; a found customer that may be modified is edited; a found customer that
            // may not be modified is left untouched, and its ID is still returned.
            if(!ciCheck.isExists)
            {
                //1-如果客户不存在，则添加新的客户信息，再添加客户跟进
                entity.CustomerID = AddCustomerInfo(entity);
            }
            else if(ciCheck.isCanModify)
            {
                //2-如果客户存在，并且该客户可以更改，则引用客户信息，再添加客户跟踪
                _customInfo.EditIndividual(entity.ClueName, entity.CustomerAddrDetail, entity.CustomerHPhone, entity.CustomerMPhone,
                    entity.CustomerID.ToString(), customerSex, entity.CardType, entity.CardNO, entity.CustomerBirthday ,true, "客户跟踪修改",entity.ConsultantID, entity.ID.ToString(), entity.WorkUnits, entity.WorkPosition);
            }

            // A non-zero CustomerID that does not match any existing customer also falls into the
            // add branch, so the ID passed in is replaced by the newly added customer's ID.
            return entity.CustomerID;//前面已经判断，只有为0的才会跟新

        }


        /// <summary>
        /// Mobile variant of AddOrEditCustomerInfo. It takes the matched ID from theValue["ID"]
        /// instead of the entity's ID property, adds new customers with the same AddIndividual call
        /// inline, and edits existing ones with a direct SQL batch instead of EditIndividual.
        /// </summary>
        public long AddOrEditCustomerInfoForMobile(SalesClueEntity entity)
        {
            CustomerEntityX ciCheck;
            if (entity.CustomerID == 0)
            {
                ciCheck = _customInfo.FindMostMatchCustomerX(entity.CustomerMPhone, entity.ClueName);
                if (ciCheck.isExists)
                {
                    // CNullToInt64 converts the matched row's ID column; the value it gives for a
                    // null or missing column is defined by that helper, not here.
                    entity.CustomerID = PublicFuction.CNullToInt64(ciCheck.theValue["ID"]);
                }
            }
            else
            {
                ciCheck = _customInfo.FindCustomerX(entity.CustomerID);
            }
            // Same sex mapping as AddCustomerInfo (2 becomes 0); this local value is used only in
            // the add branch, and the edit branch below repeats the mapping inline.
            int customerSex = entity.CustomerSex == 2 ? 0 : entity.CustomerSex;//性别  0 男 1 女 2 未填
            if (!ciCheck.isExists)
            {
                //1-如果客户不存在，则添加新的客户信息，再添加客户跟进
                entity.CustomerID = _customInfo.AddIndividual(entity.ClueName, entity.ClueName.Substring(0, 1), entity.ClueName.Substring(1), "",
                      entity.CardType.ToString(), entity.CardNO, customerSex.ToString(), PublicFuction.CNullToDateString(entity.CustomerBirthday),
                      "", "", "", "", "", entity.CustomerAddrDetail, "", "", "", "",
                      entity.CustomerHPhone, entity.CustomerMPhone, "", "", "", "", "", "", "", "",
                      "", "", "", "", "", "", "-1", entity.WorkUnits, entity.WorkPosition, "", entity.ConsultantID.ToString(),
                      "", "", "", true, "客户跟踪新增", entity.ID.ToString());
            }
            else if (ciCheck.isCanModify)
            {
                // The batch updates only the customer name in CustomerInfo, and the surname, first
                // name, gender and mobile phone in IndividualInfo, leaving address, card and work
                // fields as they were. The T-SQL substring is 1-based: for "ABC" the length is 3,
                // so the surname is substring(..,1,1) = "A" and the first name is
                // substring(..,2,2) = "BC"; a one-character name gives a length of 0 and an empty
                // first name.
                string strSql = " update Wygl_Tenement_CustomerInfo set CustomerName = @ClueName where ID = @CustomerID \r\n  \r\n  update Wygl_Tenement_IndividualInfo set CustomerSurName = substring(@ClueName,1,1) \r\n ,CustomerFirstName = substring(@ClueName,2,len(@ClueName)-1) \r\n ,Gender  = @CustomerSex \r\n ,MobilePhone = @CustomerMPhone \r\n where CustomerID = @CustomerID \r\n";
                var paramList = new ParameterList();
                paramList.addParameter("@CustomerID", System.Data.SqlDbType.BigInt, 0, entity.CustomerID);
                paramList.addParameter("@ClueName", System.Data.SqlDbType.VarChar, 0, entity.ClueName);
                paramList.addParameter("@CustomerSex", System.Data.SqlDbType.Int, 0, entity.CustomerSex == 2 ? 0 : entity.CustomerSex);
                // The phone is encrypted with EncryptPhoneForSales, the same way the clue's
                // @CustomerMPhone is, so the customer row and the clue row hold the number in the
                // same form.
                paramList.addParameter("@CustomerMPhone", System.Data.SqlDbType.VarChar, 0, new CustomerInfo().EncryptPhoneForSales(entity.CustomerMPhone));
                COSystemLib.DataSource.Execute(strSql, paramList);
            }
            // The returned ID is whatever resolution above left on the entity: the matched or
            // given ID, or the result of AddIndividual in the add branch.
            return entity.CustomerID;//前面已经判断，只有为0的才会跟新
        }

    }
}
