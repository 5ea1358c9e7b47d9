-- Objects made for COSystemLib where no file of the first commit names the table that keeps the data.
-- To be checked against the real database.

-- issue 32: the per-user setting (SystemUserSetting, e.g. "Default_Precinct") and the persons fixed for a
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
