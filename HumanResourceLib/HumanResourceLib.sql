-- Objects of the database made for HumanResourceLib where no file of the first commit names them.
-- Each holds just what its callers write and read; to be checked against the real database.

-- The HR interface of 018 (HR/*)
CREATE TABLE HR_ChangeDetail (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    TypeID int,                -- 1 join, 2 confirmation, 3 change, 4 leave, 5 join by transfer
    ChangeName nvarchar(100),
    UserID bigint,
    NowDep varchar(50), NowPost varchar(50), NowBusiness varchar(50), NowSalaryLevel varchar(50), NowGradeLevel varchar(50), NowBusinessLevel varchar(50),
    NewDep varchar(50), NewPost varchar(50), NewBusiness varchar(50), NewSalaryLevel varchar(50), NewGradeLevel varchar(50), NewBusinessLevel varchar(50),
    NewDepDate datetime,
    Remark nvarchar(800),
    NowStatus varchar(10),
    IsDimission varchar(10),
    CertificateName varchar(50),
    ForceDate datetime,
    LastWorkDate datetime,
    NowPostRemark nvarchar(500),
    IsRun bit,
    CreateUserID bigint,
    UpdateUserID bigint
)
CREATE TABLE HR_Contract (ID bigint IDENTITY(1,1) PRIMARY KEY, UserID bigint, BalkDate datetime)
CREATE TABLE HR_BlackList (ID bigint IDENTITY(1,1) PRIMARY KEY, UserName nvarchar(50), PostTitle varchar(50))
CREATE TABLE HR_FamilyRelation (ID bigint IDENTITY(1,1) PRIMARY KEY, RelationName nvarchar(50))
CREATE TABLE HR_FamilyInfo (
    ID bigint IDENTITY(1,1) PRIMARY KEY, UserID bigint, MemberName nvarchar(50), Relation nvarchar(50), RelationId bigint, Age varchar(10),
    Birthday datetime, WorkDep nvarchar(200), Phone varchar(50), Mobile varchar(50), Addresss nvarchar(200), ZipCode varchar(20), HISID varchar(100)
)
CREATE TABLE HR_UserCare (ID bigint IDENTITY(1,1) PRIMARY KEY, KindID bigint, Content nvarchar(max), Html nvarchar(max), URL varchar(500), PicFileID bigint, LogoFileID bigint)
CREATE TABLE HR_UserRemind (ID bigint IDENTITY(1,1) PRIMARY KEY, UserID bigint, CareID bigint, RemindDate date)
CREATE TABLE HR_UserEvaluation (
    ID bigint IDENTITY(1,1) PRIMARY KEY, UserID bigint, UserName nvarchar(50), CertificateName varchar(50), PostTitle varchar(50), [Year] varchar(10),
    Kind nvarchar(50), KindDate varchar(20), Evaluation nvarchar(max), EvaluatorUserName nvarchar(50), EvaluatorCertificateName varchar(50),
    EvaluatorScore varchar(20), IsInterview varchar(10), Remark nvarchar(500)
)
CREATE TABLE HR_UserScore (
    ID bigint IDENTITY(1,1) PRIMARY KEY, UserID bigint, CurrentScore decimal(18,2), ChangeScore decimal(18,2),
    ChangeType int,            -- 1 up, 0 down
    ChangeReason varchar(50),  -- 0 the base score
    ChangeReasonName nvarchar(100), CreateDate datetime
)
CREATE TABLE JobSeeker_InvestPlan (ID bigint IDENTITY(1,1) PRIMARY KEY, JobSeekerID bigint, PlanID bigint)
CREATE TABLE HR_Welfare (ID bigint IDENTITY(1,1) PRIMARY KEY, WellName nvarchar(100), InputType int)  -- 1 a choice of values, 2 a range
CREATE TABLE HR_WelfareInputSetting (
    ID bigint IDENTITY(1,1) PRIMARY KEY, WellID bigint, InputType int, InputValue decimal(18,2),
    BusinessID varchar(50), GradeLevelID varchar(50), MinValue decimal(18,2), MaxValue decimal(18,2)
)
CREATE TABLE HR_UserWell (ID bigint IDENTITY(1,1) PRIMARY KEY, UserID bigint, WellID bigint, Money decimal(18,2), StartDate datetime, Remark nvarchar(200))
CREATE TABLE HR_UserWorkClass (ID bigint IDENTITY(1,1) PRIMARY KEY, UserID bigint, WorkDate date)
CREATE TABLE HR_WorkCheck (ID bigint IDENTITY(1,1) PRIMARY KEY, UserID bigint, CheckDate date, TypeID bigint, Number decimal(18,2))  -- TypeID: HR_WorkCheckType.ID
-- named after 018's entity HR_WorkChecKYear
CREATE TABLE HR_WorkChecKYear (
    ID bigint IDENTITY(1,1) PRIMARY KEY, UserID bigint, CheckYear int, YearSum decimal(18,2), intoSum decimal(18,2), UseSum decimal(18,2),
    LastSum decimal(18,2), LastLeftHoliday decimal(18,2), TotalHoliday decimal(18,2), TotalUsed decimal(18,2), TotalDeduct decimal(18,2),
    LeftHoliday decimal(18,2), TotaloutWork decimal(18,2), TotalParentalLeave decimal(18,2), ParentalLeaveUse decimal(18,2), LeftParentalLeave decimal(18,2)
)
CREATE TABLE HR_WorkCheckInstallationUser (ID bigint IDENTITY(1,1) PRIMARY KEY, AppID bigint, UserID bigint, IsSync bit DEFAULT 0, CreateTime datetime)
CREATE TABLE HR_PhoneWorkCheckUserFile (
    ID bigint IDENTITY(1,1) PRIMARY KEY, UserID bigint, FileID bigint, CurrentDeviceId varchar(100), CurrentDeviceInfo nvarchar(200),
    AuditStatus varchar(10), MonthSwitchNum int, Approximation decimal(18,4)
)

-- The labour contracts the BPM's contract process (form Ldht) signs (HumanInfo.Contract.Add)
ALTER TABLE HR_Contract ADD ContractCode varchar(50), ContractType varchar(50), SignDate datetime, BeginDate datetime, EndDate datetime, Remark nvarchar(800)
