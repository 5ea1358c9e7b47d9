-- Objects made for ServiceLib where no file of the first commit names the table, column or
-- procedure that holds the data; to be checked against the real database.

-- The warranty period of a service type (Service.GetIsWarranty): a room is under
-- warranty while its move-in date plus WarrantyMonths is not past.
CREATE TABLE SR_ServiceTypeWarranty (
    ServiceTypeID int NOT NULL PRIMARY KEY,
    WarrantyMonths int NOT NULL
);
