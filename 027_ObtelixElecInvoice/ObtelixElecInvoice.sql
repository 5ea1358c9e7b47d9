-- Objects made for 027_ObtelixElecInvoice where no first-commit file shows them; to be checked against the real database.

-- PublicTools.GetInvoiceIDBillNum finds a used bill by the parking lot it was issued for (0: none).
ALTER TABLE Bill_BillUsed ADD ParkingLotID bigint NULL;
