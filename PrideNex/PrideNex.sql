-- Objects made for PrideNex where no file shows them; to be checked against the real database.

-- The steps shared with accounts, which NSTask.QueryMyShareTask lists and 018's Task.PickupShareStep
-- takes over (in the BPM database, beside BPMInstProcSteps).
CREATE TABLE BPMInstShareSteps (
    StepID int NOT NULL,
    Account nvarchar(100) NOT NULL,
    PRIMARY KEY (StepID, Account)
);
