-- Objects made for COSystemLib where no file of the first commit names the table that keeps the data.
-- To be checked against the real database.

-- The per-user setting (SystemUserSetting, e.g. "Default_Precinct") and the persons fixed for a
-- department (SystemDepartment.SaveFixedPersons, SystemUsers.GetDeptFixed)
CREATE TABLE System_UserSetting (
    UserID bigint NOT NULL,
    SettingName varchar(50) NOT NULL,
    SettingValue nvarchar(500) NULL,
    PRIMARY KEY (UserID, SettingName)
);

CREATE TABLE System_Department_FixedPersons (
    DepartmentID varchar(16) NOT NULL PRIMARY KEY,
    FixedPersons bigint NOT NULL
);

-- The posts, businesses and groups the HR interface syncs (SystemPostBusiness, SystemGroupsType)
CREATE TABLE System_GroupsType (
    ID bigint IDENTITY(1,1) PRIMARY KEY, GroupsTypeID varchar(50), GroupsTypeName nvarchar(100), State int, Remark nvarchar(500),
    EHRID varchar(100), ThirdUpdateDate datetime, OrderID bigint
)
CREATE TABLE System_Post (
    ID bigint IDENTITY(1,1) PRIMARY KEY, PostID varchar(50), PostName nvarchar(100), GroupsTypeID varchar(50), PostLevelID varchar(50), TypeID varchar(50),
    State int, Remark nvarchar(500), EHRID varchar(100), ThirdUpdateDate datetime, OrderID bigint
)
CREATE TABLE System_Business (
    ID bigint IDENTITY(1,1) PRIMARY KEY, BusinessID varchar(50), BusinessName nvarchar(100), PostID varchar(50), GradeLevelID varchar(50),
    State int, Remark nvarchar(500), EHRID varchar(100), ThirdUpdateDate datetime, OrderID bigint
)
CREATE TABLE System_BusinessGrade (ID bigint IDENTITY(1,1) PRIMARY KEY, BusinessID varchar(50), GradeLevelID varchar(50), EHRID varchar(100), ThirdUpdateDate datetime)
