-- Objects made for ProjectManagerLib where no file shows them; to be checked against the real database.

-- The week plans of 018's WeekPlanServer (PerPlanning, PerConclude, Calendar/CalendarDaily) and the
-- plans to read of 007's MatterWeekPlanRecord (PerPlanning.QueryUnRead, 013's PlanService).

CREATE TABLE Project_Calendar (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    Topic nvarchar(250) NULL,
    Location nvarchar(250) NULL,
    Content nvarchar(500) NULL,
    BeginDate datetime NULL,
    EndDate datetime NULL,
    IsAllDay int NULL,
    IsRemind int NULL,
    UserID bigint NULL,
    IsTo int NULL,
    CreateUserID bigint NULL,
    CreateDateTime datetime NULL
);

-- A planned item of a user's week, with its calendar entry.
CREATE TABLE Project_PerPlanning (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    CalenderID bigint NULL,
    Topic nvarchar(250) NULL,
    Status int NULL,
    PercentRate nvarchar(50) NULL,
    BeginDate datetime NULL,
    EndDate datetime NULL,
    RealBeginDate datetime NULL,
    RealEndDate datetime NULL,
    Remark nvarchar(250) NULL,
    UserID bigint NULL,
    CreateUserID bigint NULL,
    CreateDateTime datetime NULL
);

-- What was done: of a planned item (PlanningID), or done without a plan (PlanningID 0).
CREATE TABLE Project_PerConclude (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    PlanningID bigint NULL,
    Topic nvarchar(250) NULL,
    Status int NULL,
    PercentRate nvarchar(50) NULL,
    BeginDate datetime NULL,
    EndDate datetime NULL,
    RealBeginDate datetime NULL,
    RealEndDate datetime NULL,
    Remark nvarchar(250) NULL,
    UserID bigint NULL,
    IsTo int NULL,
    CreateUserID bigint NULL,
    CreateDateTime datetime NULL
);

-- Who viewed which user's week (BeginDate: the week's Monday), as Project_WeekPlan_ViewHistory for Project_WeekPlan.
CREATE TABLE Project_PerPlanning_ViewHistory (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    UserID bigint NOT NULL,
    PlanUserID bigint NOT NULL,
    BeginDate datetime NOT NULL,
    ViewDate datetime NOT NULL
);

-- Project_WeekPlan is named by 013's ShareService (ID, UserID, PlanMonth, WeekIndex, Status); PlanService also
-- reads when a plan was made.
ALTER TABLE Project_WeekPlan ADD CreateDateTime datetime NULL DEFAULT GETDATE();
