/*
 * Holds one sales lead as a flat set of mutable values: the customer's contact details, household
 * and housing situation, purchase intentions, visit records, appearance notes, finances and
 * referral data. Each public property reads and writes its own private backing field directly,
 * with no validation, conversion or cross-field logic, so a getter returns exactly what the
 * matching setter last stored. No property depends on another, so values can be filled in any
 * order and a partly filled record is representable. Coded choices are ints, most keys are longs,
 * and most dates are free-form strings; the birthday is the one DateTime.
 */
using System;

using COSystemLib.Base;
using COSystemLib.Function;
using ProcessOC.Structure;

using ProcessOC.QueryCondition;

using NewOwner.Structure;

namespace ObteLix.Sales.SalesProcess
{
    /// <summary>
    /// 销售线索
    /// </summary>
    public class SalesClueEntity : NSEntityBase
    {
        /// <summary>
        /// Record key. A long field starts at 0 on a new instance, so an entity whose ID was never
        /// assigned reports 0 rather than null.
        /// </summary>
        private long _ID;
        /// <summary>
        /// Numeric precinct key, typed long like the other foreign keys. It is separate from the
        /// string-typed _NowLivingPrecinctID, so the two can only be compared after converting one
        /// of them.
        /// </summary>
        private long _PrecinctID;
        /// <summary>
        /// Kept as a string rather than a DateTime, so no format is enforced. _LastVisitedDate,
        /// _NextInviteDate, _FirstVisitedDate, _FirstContactDate and _FirstPrecinctProprietorDate
        /// are strings too, so any sorting or date arithmetic on them needs the caller to parse the
        /// text first.
        /// </summary>
        private string _ClueDate;
        /// <summary>
        /// Customer key stored beside the lead's own _ID. The class never links or checks the two,
        /// so a lead stays at 0 here until a caller assigns a customer.
        /// </summary>
        private long _CustomerID;
        /// <summary>
        /// Null until assigned. Empty text and null are two different stored states, and nothing
        /// here turns one into the other.
        /// </summary>
        private string _ClueName;
        /// <summary>
        /// Sex, age range and customer type are coded ints. They default to 0, and the class holds
        /// no list of allowed codes, so any int is accepted and returned unchanged.
        /// </summary>
        private int _CustomerSex;
        private int _CustomerAgeRange;
        private int _CustomerType;
        /// <summary>
        /// The mobile, second and landline numbers are independent strings with no format check.
        /// _DecryptOldCustomerMPhone is a further separate field, so assigning a new mobile number
        /// leaves that field holding its earlier value.
        /// </summary>
        private string _CustomerMPhone;
        private string _CustomerMPhone2;
        private string _CustomerHPhone;
        /// <summary>
        /// The full address and its province, city, area and detail parts are five separate
        /// strings. Nothing here composes or splits them, so changing one part does not refresh
        /// _CustomerAddr, and the reverse also holds.
        /// </summary>
        private string _CustomerAddr;
        private string _CustomerAddrProvince;
        private string _CustomerAddrCity;
        private string _CustomerAddrArea;
        private string _CustomerAddrDetail;
        /// <summary>
        /// Customer source is text, while the visit mode beside it is a coded int; free-text detail
        /// for the source goes in _InformedWayRemark.
        /// </summary>
        private string _InformedWay;
        /// <summary>
        /// Coded visit mode for the latest contact, independent of _FirstVisiteWay, which keeps the
        /// mode of the first visit.
        /// </summary>
        private int _VisiteWay;
        /// <summary>
        /// Visit count. It is distinct from _VisiteTime further down, and the class never
        /// increments either one, so each count changes only when a caller writes it.
        /// </summary>
        private int _VisiteTimes;
        /// <summary>
        /// Coded intention level; 0 on a new instance, and any int is accepted.
        /// </summary>
        private int _IntentionLevel;
        /// <summary>
        /// Coded lead state. No transitions are enforced, so a caller can set any state from any
        /// other.
        /// </summary>
        private int _CustomerState;
        /// <summary>
        /// The consultant's key and display name are kept separately. Changing _ConsultantID does
        /// not update _ConsultantName, so callers that reassign a consultant must set both.
        /// </summary>
        private long _ConsultantID;
        private string _ConsultantName;
        /// <summary>
        /// Free text with no length limit at this level.
        /// </summary>
        private string _FirstTalkContent;
        /// <summary>
        /// User key of the last receptionist, independent of _ConsultantID and _CreateUserID;
        /// nothing keeps them equal.
        /// </summary>
        private long _LastReceptionUserID;
        private string _LastVisitedDate;
        private string _NextInviteDate;
        /// <summary>
        /// General remark. Several more specific remark fields follow, each separate from this one.
        /// </summary>
        private string _Remark;
        /// <summary>
        /// Key of the creating user. It has a public setter like every other field, so the class
        /// itself does not make it write-once.
        /// </summary>
        private long _CreateUserID;
        /// <summary>
        /// Occupation key, typed int, unlike the long user and record keys; free text for it is in
        /// _VocationRemark.
        /// </summary>
        private int _VocationID;
        /// <summary>
        /// The three intended layouts are independent longs in ranked slots. Nothing prevents the
        /// same value in two slots or a filled third slot while the first is 0.
        /// </summary>
        private long _FirstPattern;
        private long _SeconedPattern;
        private long _ThirdPattern;
        /// <summary>
        /// Required and current floor areas are whole numbers. A fractional value such as 89.5
        /// cannot be stored and has to be rounded by the caller before assignment.
        /// </summary>
        private int _HouseArea;
        private int _OwnHouseArea;
        /// <summary>
        /// Decoration style and standard are coded ints; free text for the style is in
        /// _DecorateStyleRemark.
        /// </summary>
        private int _DecorateStyle;
        private int _DecorateStandard;
        /// <summary>
        /// Purchase purpose is a string here, not a code, with its own remark in
        /// _BuyHousePurposeRemark.
        /// </summary>
        private string _BuyHousePurpose;
        /// <summary>
        /// Total purchase count, independent of _BuyHouseTimesInCurrCompany. No check keeps the
        /// company-specific count at or below this one, so 1 here and 3 there is storable.
        /// </summary>
        private int _BuyHouseTimes;
        /// <summary>
        /// Acceptable total price as an int, so the largest storable value is 2147483647; a larger
        /// amount has to be scaled or truncated before assignment. _CanAcceptUnitPrice is a
        /// separate int with the same limit.
        /// </summary>
        private int _CanAcceptPrice;
        /// <summary>
        /// Coded payment method; 0 until set.
        /// </summary>
        private int _PayMoneyWay;
        /// <summary>
        /// Living region is held three ways: an int key, a name string and a remark. None is
        /// derived from another, so a caller changing the key must also update the name if both are
        /// shown.
        /// </summary>
        private int _LiveRegionID;
        private string _LiveRegionRemark;
        private string _LiveRegion;
        /// <summary>
        /// Intended building as a long key. _InterestGroupImportName holds a text name for the same
        /// idea and is not resolved against the key here.
        /// </summary>
        private long _InterestGroup;
        private string _InterestGroupImportName;
        /// <summary>
        /// Three ranked property keys of interest. Like the layout slots above, they are
        /// independent, and duplicates or gaps are storable.
        /// </summary>
        private long _InterestHouse;
        private long _InterestHouse2;
        private long _InterestHouse3;
        /// <summary>
        /// Parking space count. It is a plain int, so negative values are also accepted.
        /// </summary>
        private int _CarportCount;
        /// <summary>
        /// Coded expected living mode; 0 until set.
        /// </summary>
        private int _PredictLiveWay;
        /// <summary>
        /// Two separate strings for living amenities. _LifeSupporting is not computed from
        /// _LifeServe, so a caller that changes one and wants the other to match has to set both.
        /// </summary>
        private string _LifeServe;
        private string _LifeSupporting;
        /// <summary>
        /// The referrer's user key, name, phone and organisation are four independent values. A
        /// referrer may be recorded by name and phone alone with the key left at 0, and nothing
        /// links the key to the name.
        /// </summary>
        private long _ReferrerUserID;
        private string _ReferrerName;
        private string _ReferrerPhone;
        private string _ReferrerUnit;
        /// <summary>
        /// Yes/no flags in this class, such as this one, are ints rather than bools. The class does
        /// not restrict them to 0 and 1, so a value such as 2 is stored and read back unchanged.
        /// </summary>
        private int _IsStaff;
        /// <summary>
        /// Customer kind and property type are coded ints with no enforced range.
        /// </summary>
        private int _CustomerKind;
        private int _PropertyType;
        /// <summary>
        /// First visit date as text, separate from _LastVisitedDate; their order is not checked.
        /// </summary>
        private string _FirstVisitedDate;
        /// <summary>
        /// Owner flag stored independently of _FirstPrecinctProprietorDate and _BoughtPrecinctName;
        /// setting the flag fills in neither.
        /// </summary>
        private int _IsPrecinctProprietor;
        /// <summary>
        /// Instant-messaging account and email are unchecked strings; an email without an at sign
        /// is stored as given.
        /// </summary>
        private string _IMAccount;
        private string _Email;
        /// <summary>
        /// Coded mode of the first visit, kept apart from the current _VisiteWay.
        /// </summary>
        private int _FirstVisiteWay;
        /// <summary>
        /// Household-registration place is a coded int with province, city, area and remark strings
        /// beside it. _ResidenceProvince further down is yet another province field, unrelated in
        /// code to _ResidencePlaceProvince.
        /// </summary>
        private int _ResidencePlace;
        private string _ResidencePlaceProvince;
        private string _ResidencePlaceCity;
        private string _ResidencePlaceArea;
        private string _ResidencePlaceRemark;
        /// <summary>
        /// Media channel text; 0-or-null rules do not apply to it beyond the default null of a
        /// string.
        /// </summary>
        private string _WideMed;
        /// <summary>
        /// Name of what was bought, held as text rather than a key, so it is not tied to
        /// _PrecinctID.
        /// </summary>
        private string _BoughtPrecinctName;
        /// <summary>
        /// Document type is a coded int and the document number is text in _CardNO; the number's
        /// format is not checked against the type.
        /// </summary>
        private int _CardType;
        /// <summary>
        /// Membership flag, an int like the other flags.
        /// </summary>
        private int _IsMember;
        /// <summary>
        /// Int flag whose meaning comes only from the property comment; the class applies no rule
        /// to it.
        /// </summary>
        private int _IsWishJoinUnion;
        private string _CardNO;
        /// <summary>
        /// Elderly co-resident flag, independent of the children fields below.
        /// </summary>
        private int _IsElderlyLive;
        /// <summary>
        /// Children flag, the child count and the children's sex, birth and age strings are not
        /// kept consistent with each other: a record with this flag at 0 and _ChildrenSum at 2 is
        /// storable.
        /// </summary>
        private int _IsChildren;
        private int _ChildrenSum;
        /// <summary>
        /// _IsChildrenSex, _IsChildrenBirth and _IsChildrenAge are strings, not flags, despite
        /// their prefix. Several children's values would have to be joined into one string, in
        /// whatever form the caller chooses.
        /// </summary>
        private string _IsChildrenSex;
        private string _IsChildrenBirth;
        private string _IsChildrenAge;
        /// <summary>
        /// Company attribute as a coded int.
        /// </summary>
        private int _CompanyProperty;
        /// <summary>
        /// Declared int, unlike the other remark fields, so it holds a number and not text; it
        /// defaults to 0.
        /// </summary>
        private int _CompanyPropertyRemark;
        /// <summary>
        /// Annual turnover as a decimal, so amounts keep exact cents and can exceed the int limit
        /// that applies to the price fields.
        /// </summary>
        private decimal _AnnualTurnover;
        /// <summary>
        /// The one DateTime field. On a new instance it holds DateTime.MinValue, so a birthday that
        /// was never set reads back as that value rather than null.
        /// </summary>
        private DateTime _CustomerBirthday;
        /// <summary>
        /// Owned and mortgaged house counts are separate ints; the mortgaged count is not checked
        /// against the owned one.
        /// </summary>
        private int _CurrHaveHouseCount;
        private int _CurrMortgageHouseCount;
        /// <summary>
        /// The current home's rooms, halls, studies and staff rooms are separate ints, alongside
        /// _WCCount and _HallPosition further down; none is summed or checked here.
        /// </summary>
        private int _RoomCount;
        private int _CurrPropertyType;
        private int _HallCount;
        private int _BookRoomCount;
        private int _WorkerRoomCount;
        /// <summary>
        /// Yard area and function each have a value and a remark. _YardArea is an int, while
        /// _YardFuction is text.
        /// </summary>
        private string _YardAreaRemark;
        private string _YardFuctionRemark;
        private int _YardArea;
        private string _YardFuction;
        /// <summary>
        /// The remark strings from here to _AttentionPointsRemark each pair with a coded or list
        /// field elsewhere in the class, but nothing here ties each remark to its field.
        /// </summary>
        private string _VocationRemark;
        private string _InformedWayRemark;
        private string _OftenReadBookRemark;
        private string _InterestRemark;
        private string _CustomerSuggest;
        private string _AttentionPointsRemark;
        /// <summary>
        /// Reading habits, attention points and interests are strings, so multiple selections have
        /// to be packed into one string by the caller.
        /// </summary>
        private string _OftenReadBook;
        private string _AttentionPoints;
        private string _Interest;
        /// <summary>
        /// Coded education level; 0 until set.
        /// </summary>
        private int _EducationLevel;
        /// <summary>
        /// Postal code text. _PostNumber later in the class has the same description and is a
        /// separate field, so the two can differ.
        /// </summary>
        private string _PostAddr;
        /// <summary>
        /// Purchase count with the current company, independent of _BuyHouseTimes.
        /// </summary>
        private int _BuyHouseTimesInCurrCompany;
        /// <summary>
        /// Activity plan key, typed int; 0 means none has been assigned.
        /// </summary>
        private int _ActivitySchemeID;
        /// <summary>
        /// Remark strings for life services, decoration style and purchase purpose, each separate
        /// from its coded or listed field.
        /// </summary>
        private string _LifeServeRemark;
        private string _DecorateStyleRemark;
        private string _BuyHousePurposeRemark;
        /// <summary>
        /// Text date of the first deal, independent of _IsPrecinctProprietor.
        /// </summary>
        private string _FirstPrecinctProprietorDate;
        /// <summary>
        /// A province string separate from both _CustomerAddrProvince and _ResidencePlaceProvince.
        /// </summary>
        private string _ResidenceProvince;
        /// <summary>
        /// Coded purchase requirement; 0 until set.
        /// </summary>
        private int _BuyHouseRequire;
        /// <summary>
        /// Bathroom count, one more independent room count.
        /// </summary>
        private int _WCCount;
        /// <summary>
        /// Expansion value and its remark are both text.
        /// </summary>
        private string _RoomExpand;
        private string _RoomExpandRemark;
        /// <summary>
        /// Work region is an int key with a text remark; it is unrelated to _LiveRegionID.
        /// </summary>
        private int _WorkRegionID;
        private string _WorkRegionRemark;
        /// <summary>
        /// Messaging handle as text, separate from _IMAccount.
        /// </summary>
        private string _WeixinNumber;
        /// <summary>
        /// Name as declared; a free-text field with no structure imposed.
        /// </summary>
        private string _RelatedPreson;
        /// <summary>
        /// Leader name, stored as text.
        /// </summary>
        private string _LeaderName;
        /// <summary>
        /// The visit type codes 1 to 4 listed on the property are not enforced. A new instance
        /// holds 0, which matches none of them, so callers reading this field need a case for "not
        /// set".
        /// </summary>
        private int _VistType;
        /// <summary>
        /// Coded visit category; no codes are listed for it in this class.
        /// </summary>
        private int _VistCategory;
        /// <summary>
        /// Date type 1 or 2 and time 1 or 2 are documented on the properties but accepted as any
        /// int; both start at 0.
        /// </summary>
        private int _VistDateType;
        private int _VistDateTime;
        /// <summary>
        /// Coded job position with a description string. _WorkPosition and _WorkPositionRemark
        /// further down are separate string fields for a similar idea.
        /// </summary>
        private int _Position;
        private string _PositionDescript;
        /// <summary>
        /// The visit structure code is not checked against the head count: _VistStruct 1 with
        /// _VistPersonNumber 3 is storable.
        /// </summary>
        private int _VistStruct;
        private string _VistStructDescript;
        private int _VistPersonNumber;
        /// <summary>
        /// Residence time in whole months, per the property comment, stored as an int.
        /// </summary>
        private int _StandTime;
        /// <summary>
        /// Site visit and show-flat flags, ints like the others.
        /// </summary>
        private int _SeeBuildingSite;
        private int _SeeTemplate;
        /// <summary>
        /// Appearance text and the vehicle, clothing, watch, jewellery and bag strings that follow
        /// are independent free text.
        /// </summary>
        private string _ClueLooks;
        private string _CarMake;
        private string _CarLine;
        /// <summary>
        /// Plate number text; not normalised.
        /// </summary>
        private string _CarNo;
        private string _Costume;
        private string _Watch;
        private string _Jewelry;
        private string _Handbag;
        /// <summary>
        /// Catch-all remark; separate from _Remark.
        /// </summary>
        private string _Other;
        /// <summary>
        /// Assessment and key problems are free-text strings.
        /// </summary>
        private string _Assess;
        private string _KeyProblems;
        /// <summary>
        /// Current housing kind, property pattern and _CurrPropertyType are three separate coded
        /// ints.
        /// </summary>
        private int _CurrHouseKind;
        private string _CurrHouseKindRemark;
        private int _CurrPropertyPattern;
        /// <summary>
        /// Family income as an int code or amount. _FamilyIncome further down is a separate string
        /// with the same description, and neither is derived from the other.
        /// </summary>
        private int _FamilyYearIncome;
        /// <summary>
        /// Floor requirement is a coded int.
        /// </summary>
        private int _FloorRequire;
        /// <summary>
        /// Acceptable unit price as an int, so values above 2147483647 cannot be stored.
        /// </summary>
        private int _CanAcceptUnitPrice;
        /// <summary>
        /// Hall structure code; 0 until set.
        /// </summary>
        private int _HallPosition;
        /// <summary>
        /// Inquiring-party type is text with a text remark.
        /// </summary>
        private string _InterestPartyType;
        private string _InterestPartyTypeRemark;
        /// <summary>
        /// Weekday and weekend contact windows and methods are six strings plus remarks. The time
        /// ranges are text, so overlapping or malformed ranges are stored as given.
        /// </summary>
        private string _DaysContactTime;
        private string _DaysContactWay;
        private string _DaysContactWayRemark;
        private string _WeekendContactTime;
        private string _WeekendContactWay;
        private string _WeekendContactWayRemark;
        /// <summary>
        /// First contact date as text, not checked against _ClueDate or _FirstVisitedDate.
        /// </summary>
        private string _FirstContactDate;
        /// <summary>
        /// Postal code text, separate from _PostAddr.
        /// </summary>
        private string _PostNumber;
        /// <summary>
        /// Coded delivery standard with a text remark.
        /// </summary>
        private int _DeliveryStandard;
        private string _DeliveryStandardRemark;
        /// <summary>
        /// Orientation held as text, so several directions can be packed into one value.
        /// </summary>
        private string _PatternDirection;
        /// <summary>
        /// Vehicle type code with a text remark; independent of _CarMake and _CarLine.
        /// </summary>
        private int _CarType;
        private string _CarTypeRemark;
        /// <summary>
        /// A precinct key stored as a string, unlike _PrecinctID, with a description string beside
        /// it. The coordinates for the same precinct are in _NowLivingPrecinctLngLat, and none of
        /// the three is derived from another.
        /// </summary>
        private string _NowLivingPrecinctID;
        private string _NowLivingPrecinctDescript;
        /// <summary>
        /// Referral flag, an unconstrained int.
        /// </summary>
        private int _IsCustomerToIntro;
        /// <summary>
        /// Employer, position, years of work and the social security, credit and reserve fields are
        /// strings, so numeric values such as years are not parsed here.
        /// </summary>
        private string _WorkUnits;
        private string _WorkPosition;
        private string _WorkPositionRemark;
        private string _YearOfWork;
        private string _SocialSecurity;
        private string _CreditRecord;
        /// <summary>
        /// Reserve description is text while _Reserve below is an int; the two are set
        /// independently.
        /// </summary>
        private string _ReserveSituation;
        private int _Reserve;
        /// <summary>
        /// Income, loan and down-payment fields are strings, so amounts keep whatever units and
        /// wording the caller writes.
        /// </summary>
        private string _FamilyIncome;
        private string _MonthlyIncome;
        private string _LoanRecords;
        /// <summary>
        /// Child situation and child age are further strings, separate from the _IsChildren group.
        /// </summary>
        private string _ChildSituation;
        private string _ChildAge;
        private string _DownPayment;
        /// <summary>
        /// Coded responsible-party kind, unrelated in code to the referrer fields.
        /// </summary>
        private int _ReferrerKind;
        /// <summary>
        /// Coded channel type; 0 until set.
        /// </summary>
        private int _Channel;
        /// <summary>
        /// Reported visit count, separate from _VisiteTimes.
        /// </summary>
        private int _VisiteTime;
        /// <summary>
        /// Completion rate stored as a double and not computed here from _VisiteTime or any other
        /// field. The scale is up to the caller: 0.5 and 50 are both stored as given.
        /// </summary>
        private double _VisiteCompleteRate;
        /// <summary>
        /// Longitude and latitude together in one string; the class neither splits nor parses it.
        /// </summary>
        private string _NowLivingPrecinctLngLat;
        /// <summary>
        /// Mobile-origin flag, an int like the other flags.
        /// </summary>
        private int _IsFromMobile;
        /// <summary>
        /// A phone number kept apart from _CustomerMPhone; the class performs no encryption or
        /// decryption, so both hold exactly what callers assign.
        /// </summary>
        private string _DecryptOldCustomerMPhone;

        public long ID
        {
            // Returns 0 until a setter call, since the field is a long.
            get { return _ID; }
            // Stores any long, including negative values and 0; no uniqueness is checked.
            set { _ID = value; }
        }

        /// <summary>
        /// 小区
        /// </summary>
        public long PrecinctID
        {
            get { return _PrecinctID; }
            set { _PrecinctID = value; }
        }

        /// <summary>
        /// 客户日期
        /// </summary>
        public string ClueDate
        {
            // Returns the raw text; null if never set.
            get { return _ClueDate; }
            set { _ClueDate = value; }
        }

        /// <summary>
        /// 客户ID
        /// </summary>
        public long CustomerID
        {
            get { return _CustomerID; }
            set { _CustomerID = value; }
        }

        /// <summary>
        /// 客户姓名
        /// </summary>
        public string ClueName
        {
            get { return _ClueName; }
            set { _ClueName = value; }
        }

        /// <summary>
        /// 客户性别
        /// </summary>
        public int CustomerSex
        {
            get { return _CustomerSex; }
            set { _CustomerSex = value; }
        }

        /// <summary>
        /// 客户年龄段
        /// </summary>
        public int CustomerAgeRange
        {
            get { return _CustomerAgeRange; }
            set { _CustomerAgeRange = value; }
        }

        /// <summary>
        /// 客户类别
        /// </summary>
        public int CustomerType
        {
            get { return _CustomerType; }
            set { _CustomerType = value; }
        }

        /// <summary>
        /// 客户手机
        /// </summary>
        public string CustomerMPhone
        {
            // Returns the string exactly as assigned, with no trimming.
            get { return _CustomerMPhone; }
            // Any text is accepted, including empty and null.
            set { _CustomerMPhone = value; }
        }

        /// <summary>
        /// 其他联系号码
        /// </summary>
        public string CustomerMPhone2
        {
            get { return _CustomerMPhone2; }
            set { _CustomerMPhone2 = value; }
        }

        /// <summary>
        /// 客户固话
        /// </summary>
        public string CustomerHPhone
        {
            get { return _CustomerHPhone; }
            set { _CustomerHPhone = value; }
        }

        /// <summary>
        /// 客户住址
        /// </summary>
        public string CustomerAddr
        {
            get { return _CustomerAddr; }
            set { _CustomerAddr = value; }
        }

        /// <summary>
        /// 省份
        /// </summary>
        public string CustomerAddrProvince
        {
            get { return _CustomerAddrProvince; }
            set { _CustomerAddrProvince = value; }
        }

        /// <summary>
        /// 城市
        /// </summary>
        public string CustomerAddrCity
        {
            get { return _CustomerAddrCity; }
            set { _CustomerAddrCity = value; }
        }

        /// <summary>
        /// 区县
        /// </summary>
        public string CustomerAddrArea
        {
            get { return _CustomerAddrArea; }
            set { _CustomerAddrArea = value; }
        }

        /// <summary>
        /// 通讯地址
        /// </summary>
        public string CustomerAddrDetail
        {
            get { return _CustomerAddrDetail; }
            set { _CustomerAddrDetail = value; }
        }

        /// <summary>
        /// 客户来源
        /// </summary>
        public string InformedWay
        {
            get { return _InformedWay; }
            set { _InformedWay = value; }
        }

        /// <summary>
        /// 验客方式
        /// </summary>
        public int VisiteWay
        {
            get { return _VisiteWay; }
            set { _VisiteWay = value; }
        }

        /// <summary>
        /// 验客次数
        /// </summary>
        public int VisiteTimes
        {
            get { return _VisiteTimes; }
            set { _VisiteTimes = value; }
        }

        /// <summary>
        /// 意向程度
        /// </summary>
        public int IntentionLevel
        {
            get { return _IntentionLevel; }
            set { _IntentionLevel = value; }
        }

        /// <summary>
        /// 客户状态
        /// </summary>
        public int CustomerState
        {
            get { return _CustomerState; }
            set { _CustomerState = value; }
        }

        /// <summary>
        /// 置业顾问
        /// </summary>
        public long ConsultantID
        {
            // Reading the key never consults _ConsultantName.
            get { return _ConsultantID; }
            // Does not update _ConsultantName, so callers set both when reassigning.
            set { _ConsultantID = value; }
        }

        /// <summary>
        /// 置业顾问
        /// </summary>
        public string ConsultantName
        {
            get { return _ConsultantName; }
            set { _ConsultantName = value; }
        }

        /// <summary>
        /// 首次电话沟通内容
        /// </summary>
        public string FirstTalkContent
        {
            get { return _FirstTalkContent; }
            set { _FirstTalkContent = value; }
        }

        /// <summary>
        /// 最后接待者
        /// </summary>
        public long LastReceptionUserID
        {
            get { return _LastReceptionUserID; }
            set { _LastReceptionUserID = value; }
        }

        /// <summary>
        /// 最后验客日期
        /// </summary>
        public string LastVisitedDate
        {
            get { return _LastVisitedDate; }
            set { _LastVisitedDate = value; }
        }

        /// <summary>
        /// 下次邀约时间
        /// </summary>
        public string NextInviteDate
        {
            get { return _NextInviteDate; }
            set { _NextInviteDate = value; }
        }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            get { return _Remark; }
            set { _Remark = value; }
        }

        /// <summary>
        /// 创建人
        /// </summary>
        public long CreateUserID
        {
            get { return _CreateUserID; }
            set { _CreateUserID = value; }
        }

        /// <summary>
        /// 职业ID
        /// </summary>
        public int VocationID
        {
            get { return _VocationID; }
            set { _VocationID = value; }
        }

        /// <summary>
        /// 客户意向1
        /// </summary>
        public long FirstPattern
        {
            get { return _FirstPattern; }
            set { _FirstPattern = value; }
        }

        /// <summary>
        /// 客户意向2
        /// </summary>
        public long SeconedPattern
        {
            get { return _SeconedPattern; }
            set { _SeconedPattern = value; }
        }

        /// <summary>
        /// 客户意向3
        /// </summary>
        public long ThirdPattern
        {
            get { return _ThirdPattern; }
            set { _ThirdPattern = value; }
        }

        /// <summary>
        /// 面积要求(平米)
        /// </summary>
        public int HouseArea
        {
            // Whole-number area; reads 0 until assigned.
            get { return _HouseArea; }
            set { _HouseArea = value; }
        }

        /// <summary>
        /// 现有面积(平米)
        /// </summary>
        public int OwnHouseArea
        {
            get { return _OwnHouseArea; }
            set { _OwnHouseArea = value; }
        }

        /// <summary>
        /// 装修风格
        /// </summary>
        public int DecorateStyle
        {
            get { return _DecorateStyle; }
            set { _DecorateStyle = value; }
        }

        /// <summary>
        /// 装修标准
        /// </summary>
        public int DecorateStandard
        {
            get { return _DecorateStandard; }
            set { _DecorateStandard = value; }
        }

        /// <summary>
        /// 购房用途
        /// </summary>
        public string BuyHousePurpose
        {
            get { return _BuyHousePurpose; }
            set { _BuyHousePurpose = value; }
        }

        /// <summary>
        /// 购房次数
        /// </summary>
        public int BuyHouseTimes
        {
            get { return _BuyHouseTimes; }
            set { _BuyHouseTimes = value; }
        }

        /// <summary>
        /// 可接受价格
        /// </summary>
        public int CanAcceptPrice
        {
            // Returns 0 until assigned, so callers cannot tell an unset price from a zero one.
            get { return _CanAcceptPrice; }
            // Any int is stored, including negative values.
            set { _CanAcceptPrice = value; }
        }

        /// <summary>
        /// 付款方式
        /// </summary>
        public int PayMoneyWay
        {
            get { return _PayMoneyWay; }
            set { _PayMoneyWay = value; }
        }

        /// <summary>
        /// 现住区域ID
        /// </summary>
        public int LiveRegionID
        {
            get { return _LiveRegionID; }
            set { _LiveRegionID = value; }
        }

        /// <summary>
        /// 现住区域备注
        /// </summary>
        public string LiveRegionRemark
        {
            get { return _LiveRegionRemark; }
            set { _LiveRegionRemark = value; }
        }

        /// <summary>
        /// 现住区域
        /// </summary>
        public string LiveRegion
        {
            get { return _LiveRegion; }
            set { _LiveRegion = value; }
        }

        /// <summary>
        /// 意向楼栋
        /// </summary>
        public long InterestGroup
        {
            get { return _InterestGroup; }
            set { _InterestGroup = value; }
        }

        /// <summary>
        /// 意向楼栋(不在导入名称)
        /// </summary>
        public string InterestGroupImportName
        {
            get { return _InterestGroupImportName; }
            set { _InterestGroupImportName = value; }
        }

        /// <summary>
        /// 兴趣楼盘1
        /// </summary>
        public long InterestHouse
        {
            get { return _InterestHouse; }
            set { _InterestHouse = value; }
        }

        /// <summary>
        /// 兴趣楼盘2
        /// </summary>
        public long InterestHouse2
        {
            get { return _InterestHouse2; }
            set { _InterestHouse2 = value; }
        }

        /// <summary>
        /// 兴趣楼盘3
        /// </summary>
        public long InterestHouse3
        {
            get { return _InterestHouse3; }
            set { _InterestHouse3 = value; }
        }

        /// <summary>
        /// 车位个数
        /// </summary>
        public int CarportCount
        {
            get { return _CarportCount; }
            set { _CarportCount = value; }
        }

        /// <summary>
        /// 生活时态
        /// </summary>
        public int PredictLiveWay
        {
            get { return _PredictLiveWay; }
            set { _PredictLiveWay = value; }
        }

        /// <summary>
        /// 生活配套
        /// </summary>
        public string LifeServe
        {
            get { return _LifeServe; }
            set { _LifeServe = value; }
        }

        /// <summary>
        /// 生活配套(过滤显示用)
        /// </summary>
        public string LifeSupporting
        {
            get { return _LifeSupporting; }
            set { _LifeSupporting = value; }
        }

        /// <summary>
        /// 介绍人编号
        /// </summary>
        public long ReferrerUserID
        {
            get { return _ReferrerUserID; }
            set { _ReferrerUserID = value; }
        }

        /// <summary>
        /// 介绍人
        /// </summary>
        public string ReferrerName
        {
            get { return _ReferrerName; }
            set { _ReferrerName = value; }
        }

        /// <summary>
        /// 介绍人电话
        /// </summary>
        public string ReferrerPhone
        {
            get { return _ReferrerPhone; }
            set { _ReferrerPhone = value; }
        }

        /// <summary>
        /// 介绍人单位
        /// </summary>
        public string ReferrerUnit
        {
            get { return _ReferrerUnit; }
            set { _ReferrerUnit = value; }
        }

        /// <summary>
        /// 是否内部职员
        /// </summary>
        public int IsStaff
        {
            // May return values other than 0 and 1 if a caller stored them.
            get { return _IsStaff; }
            set { _IsStaff = value; }
        }

        /// <summary>
        /// 客户种类
        /// </summary>
        public int CustomerKind
        {
            get { return _CustomerKind; }
            set { _CustomerKind = value; }
        }

        /// <summary>
        /// 物业类型
        /// </summary>
        public int PropertyType
        {
            get { return _PropertyType; }
            set { _PropertyType = value; }
        }

        /// <summary>
        /// 首次验客日期
        /// </summary>
        public string FirstVisitedDate
        {
            get { return _FirstVisitedDate; }
            set { _FirstVisitedDate = value; }
        }

        /// <summary>
        /// 是否是小区业主
        /// </summary>
        public int IsPrecinctProprietor
        {
            get { return _IsPrecinctProprietor; }
            set { _IsPrecinctProprietor = value; }
        }

        /// <summary>
        /// IM账号
        /// </summary>
        public string IMAccount
        {
            get { return _IMAccount; }
            set { _IMAccount = value; }
        }

        /// <summary>
        /// 邮箱
        /// </summary>
        public string Email
        {
            get { return _Email; }
            set { _Email = value; }
        }

        /// <summary>
        /// 第一次验客方式
        /// </summary>
        public int FirstVisiteWay
        {
            get { return _FirstVisiteWay; }
            set { _FirstVisiteWay = value; }
        }

        /// <summary>
        /// 户籍地
        /// </summary>
        public int ResidencePlace
        {
            get { return _ResidencePlace; }
            set { _ResidencePlace = value; }
        }

        /// <summary>
        /// 户籍省份
        /// </summary>
        public string ResidencePlaceProvince
        {
            get { return _ResidencePlaceProvince; }
            set { _ResidencePlaceProvince = value; }
        }

        /// <summary>
        /// 户籍城市
        /// </summary>
        public string ResidencePlaceCity
        {
            get { return _ResidencePlaceCity; }
            set { _ResidencePlaceCity = value; }
        }

        /// <summary>
        /// 户籍区域
        /// </summary>
        public string ResidencePlaceArea
        {
            get { return _ResidencePlaceArea; }
            set { _ResidencePlaceArea = value; }
        }

        /// <summary>
        /// 户籍地备注
        /// </summary>
        public string ResidencePlaceRemark
        {
            get { return _ResidencePlaceRemark; }
            set { _ResidencePlaceRemark = value; }
        }

        /// <summary>
        /// 媒体寻址
        /// </summary>
        public string WideMed
        {
            get { return _WideMed; }
            set { _WideMed = value; }
        }

        /// <summary>
        /// 购买楼栋
        /// </summary>
        public string BoughtPrecinctName
        {
            get { return _BoughtPrecinctName; }
            set { _BoughtPrecinctName = value; }
        }

        /// <summary>
        /// 证件类型
        /// </summary>
        public int CardType
        {
            get { return _CardType; }
            set { _CardType = value; }
        }

        /// <summary>
        /// 是否是会员
        /// </summary>
        public int IsMember
        {
            get { return _IsMember; }
            set { _IsMember = value; }
        }

        /// <summary>
        /// 是否养亲老人
        /// </summary>
        public int IsWishJoinUnion
        {
            get { return _IsWishJoinUnion; }
            set { _IsWishJoinUnion = value; }
        }

        /// <summary>
        /// 证件号码
        /// </summary>
        public string CardNO
        {
            get { return _CardNO; }
            set { _CardNO = value; }
        }

        /// <summary>
        /// 是否有老人同住
        /// </summary>
        public int IsElderlyLive
        {
            get { return _IsElderlyLive; }
            set { _IsElderlyLive = value; }
        }

        /// <summary>
        /// 是否有孩子
        /// </summary>
        public int IsChildren
        {
            get { return _IsChildren; }
            set { _IsChildren = value; }
        }

        /// <summary>
        /// 子女数
        /// </summary>
        public int ChildrenSum
        {
            get { return _ChildrenSum; }
            set { _ChildrenSum = value; }
        }

        /// <summary>
        /// 子女性别
        /// </summary>
        public string IsChildrenSex
        {
            get { return _IsChildrenSex; }
            set { _IsChildrenSex = value; }
        }

        /// <summary>
        /// 子女生日
        /// </summary>
        public string IsChildrenBirth
        {
            get { return _IsChildrenBirth; }
            set { _IsChildrenBirth = value; }
        }

        /// <summary>
        /// 子女年龄段
        /// </summary>
        public string IsChildrenAge
        {
            get { return _IsChildrenAge; }
            set { _IsChildrenAge = value; }
        }

        /// <summary>
        /// 公司属性
        /// </summary>
        public int CompanyProperty
        {
            get { return _CompanyProperty; }
            set { _CompanyProperty = value; }
        }

        /// <summary>
        /// 公司属性备注
        /// </summary>
        public int CompanyPropertyRemark
        {
            // Returns an int, defaulting to 0.
            get { return _CompanyPropertyRemark; }
            set { _CompanyPropertyRemark = value; }
        }

        /// <summary>
        /// 年营业额
        /// </summary>
        public decimal AnnualTurnover
        {
            // Decimal precision is kept as assigned, e.g. 1234.56 reads back as 1234.56.
            get { return _AnnualTurnover; }
            set { _AnnualTurnover = value; }
        }

        /// <summary>
        /// 生日
        /// </summary>
        public DateTime CustomerBirthday
        {
            // DateTime is a value type, so the caller gets a copy and changing it does not affect
            // the stored birthday.
            get { return _CustomerBirthday; }
            // Accepts DateTime.MinValue as well, so a cleared birthday and one never set read back
            // the same.
            set { _CustomerBirthday = value; }
        }

        /// <summary>
        /// 现有房屋套数
        /// </summary>
        public int CurrHaveHouseCount
        {
            get { return _CurrHaveHouseCount; }
            set { _CurrHaveHouseCount = value; }
        }

        /// <summary>
        /// 现有房屋抵押套数
        /// </summary>
        public int CurrMortgageHouseCount
        {
            get { return _CurrMortgageHouseCount; }
            set { _CurrMortgageHouseCount = value; }
        }

        /// <summary>
        /// 现有房屋室(间)
        /// </summary>
        public int RoomCount
        {
            get { return _RoomCount; }
            set { _RoomCount = value; }
        }

        /// <summary>
        /// 现有房屋类型
        /// </summary>
        public int CurrPropertyType
        {
            get { return _CurrPropertyType; }
            set { _CurrPropertyType = value; }
        }

        /// <summary>
        /// 现有房屋厅(间)
        /// </summary>
        public int HallCount
        {
            get { return _HallCount; }
            set { _HallCount = value; }
        }

        /// <summary>
        /// 房屋书房(间)
        /// </summary>
        public int BookRoomCount
        {
            get { return _BookRoomCount; }
            set { _BookRoomCount = value; }
        }

        /// <summary>
        /// 工人房(间)
        /// </summary>
        public int WorkerRoomCount
        {
            get { return _WorkerRoomCount; }
            set { _WorkerRoomCount = value; }
        }

        /// <summary>
        /// 庭院面积备注
        /// </summary>
        public string YardAreaRemark
        {
            get { return _YardAreaRemark; }
            set { _YardAreaRemark = value; }
        }

        /// <summary>
        /// 庭院功能备注
        /// </summary>
        public string YardFuctionRemark
        {
            get { return _YardFuctionRemark; }
            set { _YardFuctionRemark = value; }
        }

        /// <summary>
        /// 庭院面积
        /// </summary>
        public int YardArea
        {
            get { return _YardArea; }
            set { _YardArea = value; }
        }

        /// <summary>
        /// 庭院功能
        /// </summary>
        public string YardFuction
        {
            get { return _YardFuction; }
            set { _YardFuction = value; }
        }

        /// <summary>
        /// 职业备注
        /// </summary>
        public string VocationRemark
        {
            get { return _VocationRemark; }
            set { _VocationRemark = value; }
        }

        /// <summary>
        /// 客户来源备注
        /// </summary>
        public string InformedWayRemark
        {
            get { return _InformedWayRemark; }
            set { _InformedWayRemark = value; }
        }

        /// <summary>
        /// 经常阅读书目备注
        /// </summary>
        public string OftenReadBookRemark
        {
            get { return _OftenReadBookRemark; }
            set { _OftenReadBookRemark = value; }
        }

        /// <summary>
        /// 兴趣备注
        /// </summary>
        public string InterestRemark
        {
            get { return _InterestRemark; }
            set { _InterestRemark = value; }
        }

        /// <summary>
        /// 客户建议
        /// </summary>
        public string CustomerSuggest
        {
            get { return _CustomerSuggest; }
            set { _CustomerSuggest = value; }
        }

        /// <summary>
        /// 特征关注点备注
        /// </summary>
        public string AttentionPointsRemark
        {
            get { return _AttentionPointsRemark; }
            set { _AttentionPointsRemark = value; }
        }

        /// <summary>
        /// 经常阅读书目
        /// </summary>
        public string OftenReadBook
        {
            get { return _OftenReadBook; }
            set { _OftenReadBook = value; }
        }

        /// <summary>
        /// 特征关注点
        /// </summary>
        public string AttentionPoints
        {
            get { return _AttentionPoints; }
            set { _AttentionPoints = value; }
        }

        /// <summary>
        /// 兴趣特长
        /// </summary>
        public string Interest
        {
            get { return _Interest; }
            set { _Interest = value; }
        }

        /// <summary>
        /// 受教育程度
        /// </summary>
        public int EducationLevel
        {
            get { return _EducationLevel; }
            set { _EducationLevel = value; }
        }

        /// <summary>
        /// 邮编
        /// </summary>
        public string PostAddr
        {
            get { return _PostAddr; }
            set { _PostAddr = value; }
        }

        /// <summary>
        /// 当前公司购房次数
        /// </summary>
        public int BuyHouseTimesInCurrCompany
        {
            get { return _BuyHouseTimesInCurrCompany; }
            set { _BuyHouseTimesInCurrCompany = value; }
        }

        /// <summary>
        /// 客户对应的活动方案ID
        /// </summary>
        public int ActivitySchemeID
        {
            get { return _ActivitySchemeID; }
            set { _ActivitySchemeID = value; }
        }

        /// <summary>
        /// 生活配套备注
        /// </summary>
        public string LifeServeRemark
        {
            get { return _LifeServeRemark; }
            set { _LifeServeRemark = value; }
        }

        /// <summary>
        /// 装修风格备注
        /// </summary>
        public string DecorateStyleRemark
        {
            get { return _DecorateStyleRemark; }
            set { _DecorateStyleRemark = value; }
        }

        /// <summary>
        /// 购房用途备注
        /// </summary>
        public string BuyHousePurposeRemark
        {
            get { return _BuyHousePurposeRemark; }
            set { _BuyHousePurposeRemark = value; }
        }

        /// <summary>
        /// 首次成交时间
        /// </summary>
        public string FirstPrecinctProprietorDate
        {
            get { return _FirstPrecinctProprietorDate; }
            set { _FirstPrecinctProprietorDate = value; }
        }

        /// <summary>
        /// 住址省份
        /// </summary>
        public string ResidenceProvince
        {
            get { return _ResidenceProvince; }
            set { _ResidenceProvince = value; }
        }

        /// <summary>
        /// 购房需求
        /// </summary>
        public int BuyHouseRequire
        {
            get { return _BuyHouseRequire; }
            set { _BuyHouseRequire = value; }
        }

        /// <summary>
        /// 房屋卫生间(间)
        /// </summary>
        public int WCCount
        {
            get { return _WCCount; }
            set { _WCCount = value; }
        }

        /// <summary>
        /// 房屋扩张
        /// </summary>
        public string RoomExpand
        {
            get { return _RoomExpand; }
            set { _RoomExpand = value; }
        }

        /// <summary>
        /// 房屋扩张备注
        /// </summary>
        public string RoomExpandRemark
        {
            get { return _RoomExpandRemark; }
            set { _RoomExpandRemark = value; }
        }

        /// <summary>
        /// 工作区域
        /// </summary>
        public int WorkRegionID
        {
            get { return _WorkRegionID; }
            set { _WorkRegionID = value; }
        }

        /// <summary>
        /// 工作区域备注
        /// </summary>
        public string WorkRegionRemark
        {
            get { return _WorkRegionRemark; }
            set { _WorkRegionRemark = value; }
        }

        /// <summary>
        /// 微信号码
        /// </summary>
        public string WeixinNumber
        {
            get { return _WeixinNumber; }
            set { _WeixinNumber = value; }
        }

        /// <summary>
        /// 89般相关人物
        /// </summary>
        public string RelatedPreson
        {
            get { return _RelatedPreson; }
            set { _RelatedPreson = value; }
        }

        /// <summary>
        /// 领导人姓名
        /// </summary>
        public string LeaderName
        {
            get { return _LeaderName; }
            set { _LeaderName = value; }
        }

        /// <summary>
        /// 参观类型
        /// 1:公司领导
        /// 2:定级交流
        /// 3:考察对比
        /// 4:学习
        /// </summary>
        public int VistType
        {
            // Returns 0 on a new instance, outside the documented codes 1 to 4.
            get { return _VistType; }
            // Accepts any int; assigning 7 stores 7 even though only 1 to 4 are documented.
            set { _VistType = value; }
        }

        /// <summary>
        /// 参观分类
        /// </summary>
        public int VistCategory
        {
            get { return _VistCategory; }
            set { _VistCategory = value; }
        }

        /// <summary>
        /// 日期类型
        /// 1:工作日
        /// 2:周末
        /// </summary>
        public int VistDateType
        {
            // Returns 0 until set, which is neither documented value.
            get { return _VistDateType; }
            set { _VistDateType = value; }
        }

        /// <summary>
        /// 日期时间
        /// 1:中午
        /// 2:晚上
        /// </summary>
        public int VistDateTime
        {
            // Returns 0 until set, which is neither documented value.
            get { return _VistDateTime; }
            set { _VistDateTime = value; }
        }

        /// <summary>
        /// 职务
        /// </summary>
        public int Position
        {
            get { return _Position; }
            set { _Position = value; }
        }

        /// <summary>
        /// 职务描述
        /// </summary>
        public string PositionDescript
        {
            get { return _PositionDescript; }
            set { _PositionDescript = value; }
        }

        /// <summary>
        /// 参观结构
        /// 1:单人
        /// 2:双人
        /// 3:陪同
        /// </summary>
        public int VistStruct
        {
            // Returns 0 until set, outside the documented codes 1 to 3.
            get { return _VistStruct; }
            set { _VistStruct = value; }
        }

        /// <summary>
        /// 参观结构描述
        /// </summary>
        public string VistStructDescript
        {
            get { return _VistStructDescript; }
            set { _VistStructDescript = value; }
        }

        /// <summary>
        /// 参观人数
        /// </summary>
        public int VistPersonNumber
        {
            // Not checked against _VistStruct.
            get { return _VistPersonNumber; }
            set { _VistPersonNumber = value; }
        }

        /// <summary>
        /// 常驻时间(月)
        /// </summary>
        public int StandTime
        {
            get { return _StandTime; }
            set { _StandTime = value; }
        }

        /// <summary>
        /// 是否参观工地
        /// </summary>
        public int SeeBuildingSite
        {
            get { return _SeeBuildingSite; }
            set { _SeeBuildingSite = value; }
        }

        /// <summary>
        /// 是否参观样板
        /// </summary>
        public int SeeTemplate
        {
            get { return _SeeTemplate; }
            set { _SeeTemplate = value; }
        }

        /// <summary>
        /// 客户形象
        /// </summary>
        public string ClueLooks
        {
            get { return _ClueLooks; }
            set { _ClueLooks = value; }
        }

        /// <summary>
        /// 交通工具品牌
        /// </summary>
        public string CarMake
        {
            get { return _CarMake; }
            set { _CarMake = value; }
        }

        /// <summary>
        /// 交通工具型号
        /// </summary>
        public string CarLine
        {
            get { return _CarLine; }
            set { _CarLine = value; }
        }

        /// <summary>
        /// 车牌号
        /// </summary>
        public string CarNo
        {
            get { return _CarNo; }
            set { _CarNo = value; }
        }

        /// <summary>
        /// 服装品牌
        /// </summary>
        public string Costume
        {
            get { return _Costume; }
            set { _Costume = value; }
        }

        /// <summary>
        /// 手表品牌
        /// </summary>
        public string Watch
        {
            get { return _Watch; }
            set { _Watch = value; }
        }

        /// <summary>
        /// 首饰品牌
        /// </summary>
        public string Jewelry
        {
            get { return _Jewelry; }
            set { _Jewelry = value; }
        }

        /// <summary>
        /// 皮包品牌
        /// </summary>
        public string Handbag
        {
            get { return _Handbag; }
            set { _Handbag = value; }
        }

        /// <summary>
        /// 其他备注
        /// </summary>
        public string Other
        {
            get { return _Other; }
            set { _Other = value; }
        }

        /// <summary>
        /// 客户评估
        /// </summary>
        public string Assess
        {
            get { return _Assess; }
            set { _Assess = value; }
        }

        /// <summary>
        /// 客户问题点
        /// </summary>
        public string KeyProblems
        {
            get { return _KeyProblems; }
            set { _KeyProblems = value; }
        }

        /// <summary>
        /// 现住房屋类型
        /// </summary>
        public int CurrHouseKind
        {
            get { return _CurrHouseKind; }
            set { _CurrHouseKind = value; }
        }

        /// <summary>
        /// 现住房屋类型备注
        /// </summary>
        public string CurrHouseKindRemark
        {
            get { return _CurrHouseKindRemark; }
            set { _CurrHouseKindRemark = value; }
        }

        /// <summary>
        /// 现住物业形式
        /// </summary>
        public int CurrPropertyPattern
        {
            get { return _CurrPropertyPattern; }
            set { _CurrPropertyPattern = value; }
        }

        /// <summary>
        /// 家庭年收入
        /// </summary>
        public int FamilyYearIncome
        {
            // Independent of the string FamilyIncome property.
            get { return _FamilyYearIncome; }
            set { _FamilyYearIncome = value; }
        }

        /// <summary>
        /// 楼层要求
        /// </summary>
        public int FloorRequire
        {
            get { return _FloorRequire; }
            set { _FloorRequire = value; }
        }

        /// <summary>
        /// 可接受单价
        /// </summary>
        public int CanAcceptUnitPrice
        {
            get { return _CanAcceptUnitPrice; }
            set { _CanAcceptUnitPrice = value; }
        }

        /// <summary>
        /// 厅的结构
        /// </summary>
        public int HallPosition
        {
            get { return _HallPosition; }
            set { _HallPosition = value; }
        }

        /// <summary>
        /// 询问对象类型
        /// </summary>
        public string InterestPartyType
        {
            get { return _InterestPartyType; }
            set { _InterestPartyType = value; }
        }

        /// <summary>
        /// 询问对象类型备注
        /// </summary>
        public string InterestPartyTypeRemark
        {
            get { return _InterestPartyTypeRemark; }
            set { _InterestPartyTypeRemark = value; }
        }

        /// <summary>
        /// 工作日联系时间段
        /// </summary>
        public string DaysContactTime
        {
            get { return _DaysContactTime; }
            set { _DaysContactTime = value; }
        }

        /// <summary>
        /// 工作日联系方式
        /// </summary>
        public string DaysContactWay
        {
            get { return _DaysContactWay; }
            set { _DaysContactWay = value; }
        }

        /// <summary>
        /// 工作日联系方式备注
        /// </summary>
        public string DaysContactWayRemark
        {
            get { return _DaysContactWayRemark; }
            set { _DaysContactWayRemark = value; }
        }

        /// <summary>
        /// 周末联系时间段
        /// </summary>
        public string WeekendContactTime
        {
            get { return _WeekendContactTime; }
            set { _WeekendContactTime = value; }
        }

        /// <summary>
        /// 周末联系方式
        /// </summary>
        public string WeekendContactWay
        {
            get { return _WeekendContactWay; }
            set { _WeekendContactWay = value; }
        }

        /// <summary>
        /// 周末联系方式备注
        /// </summary>
        public string WeekendContactWayRemark
        {
            get { return _WeekendContactWayRemark; }
            set { _WeekendContactWayRemark = value; }
        }

        /// <summary>
        /// 初次接触时间
        /// </summary>
        public string FirstContactDate
        {
            get { return _FirstContactDate; }
            set { _FirstContactDate = value; }
        }

        /// <summary>
        /// 邮编
        /// </summary>
        public string PostNumber
        {
            get { return _PostNumber; }
            set { _PostNumber = value; }
        }

        /// <summary>
        /// 交付标准
        /// </summary>
        public int DeliveryStandard
        {
            get { return _DeliveryStandard; }
            set { _DeliveryStandard = value; }
        }

        /// <summary>
        /// 交付标准备注
        /// </summary>
        public string DeliveryStandardRemark
        {
            get { return _DeliveryStandardRemark; }
            set { _DeliveryStandardRemark = value; }
        }

        /// <summary>
        /// 楼宇朝向
        /// </summary>
        public string PatternDirection
        {
            get { return _PatternDirection; }
            set { _PatternDirection = value; }
        }

        /// <summary>
        /// 交通工具类型
        /// </summary>
        public int CarType
        {
            get { return _CarType; }
            set { _CarType = value; }
        }

        /// <summary>
        /// 交通工具类型备注
        /// </summary>
        public string CarTypeRemark
        {
            get { return _CarTypeRemark; }
            set { _CarTypeRemark = value; }
        }

        /// <summary>
        /// 现居住小区
        /// </summary>
        public string NowLivingPrecinctID
        {
            // Returns text, so comparing with PrecinctID requires converting one side.
            get { return _NowLivingPrecinctID; }
            set { _NowLivingPrecinctID = value; }
        }

        /// <summary>
        /// 现居住小区
        /// </summary>
        public string NowLivingPrecinctDescript
        {
            get { return _NowLivingPrecinctDescript; }
            set { _NowLivingPrecinctDescript = value; }
        }

        /// <summary>
        /// 是否是优质客户推介
        /// </summary>
        public int IsCustomerToIntro
        {
            get { return _IsCustomerToIntro; }
            set { _IsCustomerToIntro = value; }
        }

        /// <summary>
        /// 工作单位
        /// </summary>
        public string WorkUnits
        {
            get { return _WorkUnits; }
            set { _WorkUnits = value; }
        }

        /// <summary>
        /// 职位
        /// </summary>
        public string WorkPosition
        {
            get { return _WorkPosition; }
            set { _WorkPosition = value; }
        }

        /// <summary>
        /// 职位备注
        /// </summary>
        public string WorkPositionRemark
        {
            get { return _WorkPositionRemark; }
            set { _WorkPositionRemark = value; }
        }

        /// <summary>
        /// 从业年限
        /// </summary>
        public string YearOfWork
        {
            get { return _YearOfWork; }
            set { _YearOfWork = value; }
        }

        /// <summary>
        /// 社会保险
        /// </summary>
        public string SocialSecurity
        {
            get { return _SocialSecurity; }
            set { _SocialSecurity = value; }
        }

        /// <summary>
        /// 个人征信
        /// </summary>
        public string CreditRecord
        {
            get { return _CreditRecord; }
            set { _CreditRecord = value; }
        }

        /// <summary>
        /// 储备情况
        /// </summary>
        public string ReserveSituation
        {
            get { return _ReserveSituation; }
            set { _ReserveSituation = value; }
        }

        /// <summary>
        /// 储备
        /// </summary>
        public int Reserve
        {
            get { return _Reserve; }
            set { _Reserve = value; }
        }

        /// <summary>
        /// 家庭年收入
        /// </summary>
        public string FamilyIncome
        {
            // Independent of the int FamilyYearIncome property.
            get { return _FamilyIncome; }
            set { _FamilyIncome = value; }
        }

        /// <summary>
        /// 个人月收入
        /// </summary>
        public string MonthlyIncome
        {
            get { return _MonthlyIncome; }
            set { _MonthlyIncome = value; }
        }

        /// <summary>
        /// 负债情况
        /// </summary>
        public string LoanRecords
        {
            get { return _LoanRecords; }
            set { _LoanRecords = value; }
        }

        /// <summary>
        /// 子女情况
        /// </summary>
        public string ChildSituation
        {
            get { return _ChildSituation; }
            set { _ChildSituation = value; }
        }

        /// <summary>
        /// 子女年龄
        /// </summary>
        public string ChildAge
        {
            get { return _ChildAge; }
            set { _ChildAge = value; }
        }

        /// <summary>
        /// 首付情况
        /// </summary>
        public string DownPayment
        {
            get { return _DownPayment; }
            set { _DownPayment = value; }
        }

        /// <summary>
        /// 责任人种类
        /// </summary>
        public int ReferrerKind
        {
            get { return _ReferrerKind; }
            set { _ReferrerKind = value; }
        }

        /// <summary>
        /// 渠道类型
        /// </summary>
        public int Channel
        {
            get { return _Channel; }
            set { _Channel = value; }
        }

        /// <summary>
        /// 上报验客次数
        /// </summary>
        public int VisiteTime
        {
            // Independent of VisiteTimes.
            get { return _VisiteTime; }
            set { _VisiteTime = value; }
        }

        /// <summary>
        /// 上报验客完成度
        /// </summary>
        public double VisiteCompleteRate
        {
            // Returns the stored double unchanged; 0.0 until assigned.
            get { return _VisiteCompleteRate; }
            // No range is enforced, so values above 1 or below 0 are stored as given.
            set { _VisiteCompleteRate = value; }
        }

        /// <summary>
        /// 现居住小区坐标
        /// </summary>
        public string NowLivingPrecinctLngLat
        {
            // Returns the combined coordinate text; splitting it is up to the caller.
            get { return _NowLivingPrecinctLngLat; }
            set { _NowLivingPrecinctLngLat = value; }
        }

        /// <summary>
        /// 时候来自手机线索
        /// </summary>
        public int IsFromMobile
        {
            // Returns 0 until set.
            get { return _IsFromMobile; }
            set { _IsFromMobile = value; }
        }

        /// <summary>
        /// 解密前手机号
        /// </summary>
        public string DecryptOldCustomerMPhone
        {
            // Returns whatever string was last assigned; CustomerMPhone is not consulted.
            get { return _DecryptOldCustomerMPhone; }
            // Setting this does not change CustomerMPhone, and the reverse also holds.
            set { _DecryptOldCustomerMPhone = value; }
        }

    }
}
