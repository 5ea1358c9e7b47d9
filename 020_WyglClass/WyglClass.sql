-- Objects made for 020_WyglClass (SQL Server). Each was made where no file of the first commit names the
-- table, column or procedure the code needs; to be checked against the real database.

-- Issues 35 and 38: the car-park platform's local order (ParingCloud/ParkingCloud.SaveParkingCloud) keeps the
-- car's entry time the platform gives (Wygl_Charge_ParkingCloudDH's OrderNo, CarNum, ReceivableMoney, HouseID
-- are named by 006 Common.GetParkingCloudInfo)
ALTER TABLE Wygl_Charge_ParkingCloudDH ADD InParkTime bigint
GO
