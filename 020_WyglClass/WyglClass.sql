-- Objects made for 020_WyglClass (SQL Server). Each was made where no file of the first commit names the
-- table, column or procedure the code needs; to be checked against the real database.

-- The car-park platform's local order (ParingCloud/ParkingCloud.SaveParkingCloud) keeps the
-- car's entry time the platform gives (Wygl_Charge_ParkingCloudDH's OrderNo, CarNum, ReceivableMoney, HouseID
-- are named by 006 Common.GetParkingCloudInfo)
ALTER TABLE Wygl_Charge_ParkingCloudDH ADD InParkTime bigint
GO

-- The mobile stock count (WyglClass.StoreHouse.MaterialInventory) and the asset returns (WyglClass.StoreHouse.AssetsReturn)
CREATE TABLE SH_MaterialCheckScheme (
    ID BIGINT IDENTITY(1,1) PRIMARY KEY,
    PlanDetailID BIGINT NOT NULL,          -- InventoryPlanDetail.ID
    MaterialID BIGINT NOT NULL,            -- SH_Material.ID
    AccountAmount DECIMAL(18,4) NULL,      -- stock of the plan detail's store house when the count began
    ActualAmount DECIMAL(18,4) NULL,       -- the amount counted
    InventoryResult INT NULL,              -- 2 盘亏, 3 盘盈, 4 盘实, 5 未盘
    Remark NVARCHAR(500) NULL,
    UpdateUserID BIGINT NULL,
    UpdateDate DATETIME NULL
);

CREATE TABLE SH_AssetsReturnDetail (
    ID BIGINT IDENTITY(1,1) PRIMARY KEY,
    ReturnID BIGINT NOT NULL,              -- SH_AssetsReturn.ID
    AssetsID BIGINT NOT NULL,              -- SH_Assets.ID
    UseUserID BIGINT NULL,
    StorageUserID BIGINT NULL,
    DepartmentID VARCHAR(50) NULL,
    Location NVARCHAR(200) NULL,
    Remark NVARCHAR(500) NULL
);
