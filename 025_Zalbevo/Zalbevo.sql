-- Objects made for 025_Zalbevo where no first-commit file shows them; to be checked against the real database.

-- DocumentDB's hit ranking and read history count the reads of a document (the columns of
-- DocumentReadLogInfo, named like ProjectExpand_MarketAnalysisReadLog and the other read logs).
CREATE TABLE ProjectExpand_DocumentReadLog (
    ID INT IDENTITY(1,1) PRIMARY KEY,
    DocID INT NOT NULL,
    UserID INT NOT NULL,
    ClientIP NVARCHAR(50) NULL,
    CreateDate DATETIME NOT NULL DEFAULT GETDATE()
);
