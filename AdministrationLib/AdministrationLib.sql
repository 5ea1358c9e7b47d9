-- Objects of the database made for AdministrationLib where no file of the first commit names them.
-- Each holds just what its callers write and read; to be checked against the real database.

-- issue 34: the stamps and their lending (AdministrationLib.Stamp)
CREATE TABLE Stamp_Manage (ID bigint IDENTITY(1,1) PRIMARY KEY, Status int, SealCount int DEFAULT 0)  -- Status 1 available, 2 waiting to be lent, 3 lent out
CREATE TABLE Stamp_LendTask (ID bigint IDENTITY(1,1) PRIMARY KEY, TaskID int, SerialNum varchar(50), UserID bigint, StampID bigint, Status int)  -- 0 applied, 1 lent, 2 returned, -1 withdrawn
