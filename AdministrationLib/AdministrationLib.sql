-- Objects of the database made for AdministrationLib where no file of the first commit names them.
-- Each holds just what its callers write and read; to be checked against the real database.

-- The stamps and their lending (AdministrationLib.Stamp)
CREATE TABLE Stamp_Manage (ID bigint IDENTITY(1,1) PRIMARY KEY, Status int, SealCount int DEFAULT 0)  -- Status 1 available, 2 waiting to be lent, 3 lent out
CREATE TABLE Stamp_LendTask (ID bigint IDENTITY(1,1) PRIMARY KEY, TaskID int, SerialNum varchar(50), UserID bigint, StampID bigint, Status int)  -- 0 applied, 1 lent, 2 returned, -1 withdrawn

-- News (AdministrationLib.News, HumanResourceLib.Recruitting.Resource), the read log, documents, mail, contacts.

-- WEB_Resource is named by 020 (CustomerInfo.findCustomerNews: ID, KindID, StartDate, LimitDay); the other
-- columns are the ones the callers read and filter on.
CREATE TABLE WEB_Resource (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    KindID varchar(50) NULL,
    Title nvarchar(200) NULL,
    Summary nvarchar(500) NULL,
    Content nvarchar(max) NULL,
    FromBy nvarchar(100) NULL,
    PublicDate datetime NULL,
    StartDate datetime NULL,
    LimitDay int NULL,
    IsRelease int NULL,
    IsHomeText int NULL,
    IsHomePic int NULL,
    IsBar int NULL,
    IsMix int NULL,
    IsUseUrl int NULL,
    URL nvarchar(500) NULL,
    ImgFileID bigint NULL,
    Hits int NULL,
    TopPoint int NULL,
    CreateUserID bigint NULL
);

-- News kinds: KindID two digits a level (e.g. 01070100).
CREATE TABLE WEB_ResourceKind (
    KindID varchar(50) PRIMARY KEY,
    KindName nvarchar(100) NULL,
    Parent varchar(50) NULL,
    Layer int NULL,
    IsLeaf int NULL,
    AncestorID varchar(500) NULL,
    AncestorName nvarchar(500) NULL,
    Flag int NULL,
    State int NULL,
    IsAppShow int NULL
);

-- Who read which row of which table (ReadLog.add(TableName, KeyID)): news (WEB_Resource) and documents (Office_Document).
CREATE TABLE Office_ReadLog (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    TableName varchar(50) NOT NULL,
    KeyID bigint NOT NULL,
    UserID bigint NOT NULL,
    ReadDate datetime NOT NULL
);

CREATE TABLE Office_DocumentClass (
    ID int PRIMARY KEY,
    ClassName nvarchar(100) NULL,
    ClassTypeID int NULL
);

CREATE TABLE Office_Document (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    DocCode nvarchar(100) NULL,
    Title nvarchar(200) NULL,
    Content nvarchar(max) NULL,
    ClassID int NULL,
    SendOrg nvarchar(200) NULL,
    ChiefRelateUserName nvarchar(100) NULL,
    CreateUserID bigint NULL,
    SendDate datetime NULL,
    Remark nvarchar(500) NULL,
    IsValid int NULL
);

-- The users a document is sent to.
CREATE TABLE Office_DocumentReceive (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    DocumentID bigint NOT NULL,
    UserID bigint NOT NULL
);

-- Status 1: sent.
CREATE TABLE Office_Mail (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    Title nvarchar(200) NULL,
    Content nvarchar(max) NULL,
    FileCount int NULL,
    EmailType int NULL,
    Status int NULL,
    SendDate datetime NULL,
    CreateTime datetime NULL,
    CreateUserID bigint NULL
);

-- A receiver's copy of a mail.
CREATE TABLE Office_MailReceive (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    MailID bigint NOT NULL,
    UserID bigint NOT NULL,
    IsRead int NULL,
    ReadDate datetime NULL,
    IsDel int NULL
);

-- Outside contacts.
CREATE TABLE Office_Contact (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    UserName nvarchar(100) NULL,
    SexName nvarchar(10) NULL,
    Business int NULL,
    DepartmentID varchar(50) NULL,
    Department nvarchar(200) NULL,
    Jobs nvarchar(100) NULL,
    OfficePhone varchar(50) NULL,
    MobilePhone varchar(50) NULL,
    MobileCutty varchar(50) NULL
);
