-- Objects made for 018_SydeBex (SQL Server). Each was made where no file of the first commit names the
-- table, column or procedure the code needs; to be checked against the real database.

-- Charging in the mobile API (ChargeBllMobile.cs, ChargeBllPay.cs)

-- 账户管理中的账单通知（ChargeBll.SaveChargeNotice / GetChargeNoticeList）
CREATE TABLE Wygl_Charge_ChargeNotice (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    PrecinctID bigint,
    HouseIDs varchar(8000),
    HouseNames nvarchar(4000),
    CustomerID bigint,
    CustomerName nvarchar(200),
    CustomerPhone varchar(50),
    ChargeSum decimal(18,2),
    CreateUserID bigint,
    CreateUserName nvarchar(100),
    CreateTime datetime,
    NoticeType int,
    NoticeStatus int,
    NoticeFailDesc nvarchar(4000)
)
GO

-- 客户的开票抬头（GetBillTitleList / SaveBillTitle / DeleteBillTitle / GetLastBillInfo）：抬头表按客户保存
ALTER TABLE Wygl_Bill_DzBillInfoHistory ADD CustomerID bigint
GO

-- 商城的收款商品对账表（ChargeBll.InsertShoppingDetail）
CREATE TABLE Wygl_Charge_ShoppingDetail (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    ChargeDetailID bigint,
    provideName nvarchar(200),
    stockDate varchar(20),
    goodsContractNo varchar(100),
    goodsSn varchar(100),
    goodsName nvarchar(200),
    skuSn varchar(100),
    saleNum varchar(50),
    salePrice varchar(50),
    saleTotalPrice varchar(50),
    saleProfit varchar(50),
    stockNum varchar(50),
    stockPrice varchar(50),
    stockTotalPrice varchar(50),
    orderSn varchar(100),
    saleDate varchar(20)
)
GO

-- 合并缴费的绑定关系（saveChargeBundle），缴费查询的 ChargeBundleID
CREATE TABLE Wygl_Charge_ChargeBundle (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    UserID bigint,
    ChargeDetailIDs varchar(8000),
    PreDetail nvarchar(max),
    DepositDetail nvarchar(max),
    TempDetail nvarchar(max),
    CreateTime datetime
)
GO

CREATE PROCEDURE Charge_API_ChargeBundle_Save
    @UserID bigint, @ChargeDetailIDs varchar(8000), @PreDetail nvarchar(max), @DepositDetail nvarchar(max), @TempDetail nvarchar(max)
AS
BEGIN
    INSERT INTO Wygl_Charge_ChargeBundle(UserID, ChargeDetailIDs, PreDetail, DepositDetail, TempDetail, CreateTime)
    VALUES(@UserID, @ChargeDetailIDs, @PreDetail, @DepositDetail, @TempDetail, getdate())
    SELECT CONVERT(bigint, SCOPE_IDENTITY()) ChargeBundleID
    RETURN 0
END
GO

-- 外部系统推送的应收（ChargeDetailAdd）：外部系统的应收ID和两个备注
ALTER TABLE Wygl_Charge_CustomerChargeDetail ADD V10ChargeDetailID varchar(50), Remark2 nvarchar(255), Remark3 nvarchar(255)
GO

CREATE PROCEDURE Charge_API_ChargeDetailAdd
    @ChargeDetailID bigint, @HouseID bigint, @CustomerID bigint, @ChargeID bigint, @Amount decimal(18,2),
    @CalcStartDate varchar(10), @CalcEndDate varchar(10), @ShouldChargeDate varchar(10), @ContractID bigint,
    @Remark nvarchar(255), @Remark2 nvarchar(255), @Remark3 nvarchar(255), @V10ChargeDetailID varchar(50), @UserID bigint
AS
BEGIN
    IF @ChargeDetailID > 0
    BEGIN
        IF EXISTS(SELECT 1 FROM Wygl_Charge_CustomerChargeDetail WHERE ID = @ChargeDetailID AND ISNULL(PaidChargeSum, 0) <> 0)
        BEGIN
            SELECT '应收已缴款，不能修改'
            RETURN -1
        END
        UPDATE Wygl_Charge_CustomerChargeDetail SET HouseID = @HouseID, CustomerID = @CustomerID, ChargeID = @ChargeID,
            ChargeItemID = (SELECT ChargeItemID FROM Wygl_Charge_ChargeStandard WHERE ID = @ChargeID),
            CalcStartDate = @CalcStartDate, CalcEndDate = @CalcEndDate, ShouldChargeDate = @ShouldChargeDate,
            Price = @Amount, Amount = 1, ChargeSum = @Amount, ActualChargeSum = @Amount, ContractID = @ContractID,
            Remark = @Remark, Remark2 = @Remark2, Remark3 = @Remark3, V10ChargeDetailID = @V10ChargeDetailID
        WHERE ID = @ChargeDetailID
    END
    ELSE
    BEGIN
        INSERT INTO Wygl_Charge_CustomerChargeDetail(CustomerID, HouseID, ChargeItemID, ChargeID, ShouldChargeDate, CalcStartDate, CalcEndDate,
            Price, Amount, ChargeSum, Discount, ActualChargeSum, Rate, IsCheck, CheckUserID, CheckDate, PaidChargeSum, IsPaid, ChargeSource,
            ContractID, Remark, Remark2, Remark3, V10ChargeDetailID, PrecinctID)
        SELECT @CustomerID, @HouseID, s.ChargeItemID, @ChargeID, @ShouldChargeDate, @CalcStartDate, @CalcEndDate,
            @Amount, 1, @Amount, 0, @Amount, 1, 1, @UserID, getdate(), 0, 0, 1,
            @ContractID, @Remark, @Remark2, @Remark3, @V10ChargeDetailID, h.PrecinctID
        FROM Wygl_Charge_ChargeStandard s LEFT JOIN CRM_HouseInfo h ON h.ID = @HouseID
        WHERE s.ID = @ChargeID
        SET @ChargeDetailID = SCOPE_IDENTITY()
    END
    SELECT @ChargeDetailID ChargeDetailID
    RETURN 0
END
GO

-- 收银员录入的费用明细（CustomerChargeDetailAdd）
CREATE TABLE Wygl_Charge_CustomerChargeDetailAdd (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    ChargeItemCode varchar(50),
    PrecinctName nvarchar(200),
    ShouldChargeDate varchar(10),
    CalcStartDate varchar(10),
    CalcEndDate varchar(10),
    TaxRate decimal(18,4),
    ChargeSum decimal(18,2),
    ContractCustomerName nvarchar(200),
    ContractCustomerCode varchar(50),
    ContractCustomerNo varchar(50),
    ContractName nvarchar(200),
    ChargePro nvarchar(200),
    UserID bigint,
    CreateTime datetime
)
GO

CREATE PROCEDURE Charge_API_CustomerChargeDetailAdd
    @ChargeItemCode varchar(50), @PrecinctName nvarchar(200), @ShouldChargeDate varchar(10), @CalcStartDate varchar(10), @CalcEndDate varchar(10),
    @TaxRate decimal(18,4), @ChargeSum decimal(18,2), @ContractCustomerName nvarchar(200), @ContractCustomerCode varchar(50),
    @ContractCustomerNo varchar(50), @ContractName nvarchar(200), @ChargePro nvarchar(200), @UserID bigint
AS
BEGIN
    INSERT INTO Wygl_Charge_CustomerChargeDetailAdd(ChargeItemCode, PrecinctName, ShouldChargeDate, CalcStartDate, CalcEndDate, TaxRate, ChargeSum,
        ContractCustomerName, ContractCustomerCode, ContractCustomerNo, ContractName, ChargePro, UserID, CreateTime)
    VALUES(@ChargeItemCode, @PrecinctName, @ShouldChargeDate, @CalcStartDate, @CalcEndDate, @TaxRate, @ChargeSum,
        @ContractCustomerName, @ContractCustomerCode, @ContractCustomerNo, @ContractName, @ChargePro, @UserID, getdate())
    SELECT CONVERT(varchar(20), SCOPE_IDENTITY()) ChargeDetailID
    RETURN 0
END
GO

-- NC回传的单据状态（UpdateNcBillState）
CREATE TABLE Wygl_Charge_NcBillState (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    DocNo varchar(100),
    BillType varchar(50),
    State varchar(50),
    reDetails nvarchar(4000),
    rePerson nvarchar(100),
    reNature nvarchar(100),
    reTime varchar(50),
    stepReason nvarchar(4000),
    phone varchar(50),
    email varchar(100),
    type varchar(50),
    UpdateTime datetime
)
GO

CREATE PROCEDURE Charge_API_NcBillState_Save
    @DocNo varchar(100), @BillType varchar(50), @State varchar(50), @reDetails nvarchar(4000), @rePerson nvarchar(100), @reNature nvarchar(100),
    @reTime varchar(50), @stepReason nvarchar(4000), @phone varchar(50), @email varchar(100), @type varchar(50)
AS
BEGIN
    IF ISNULL(@DocNo, '') = ''
    BEGIN
        SELECT '单据号不能为空'
        RETURN -1
    END
    UPDATE Wygl_Charge_NcBillState SET State = @State, reDetails = @reDetails, rePerson = @rePerson, reNature = @reNature, reTime = @reTime,
        stepReason = @stepReason, phone = @phone, email = @email, type = @type, UpdateTime = getdate()
    WHERE DocNo = @DocNo AND BillType = @BillType
    IF @@ROWCOUNT = 0
        INSERT INTO Wygl_Charge_NcBillState(DocNo, BillType, State, reDetails, rePerson, reNature, reTime, stepReason, phone, email, type, UpdateTime)
        VALUES(@DocNo, @BillType, @State, @reDetails, @rePerson, @reNature, @reTime, @stepReason, @phone, @email, @type, getdate())
    RETURN 0
END
GO

-- 外部系统新增或修改房产的客户（CustomerModify）
CREATE PROCEDURE Charge_API_CustomerModify
    @CustomerID bigint, @CustomerName nvarchar(200), @HouseID bigint, @MobilePhone varchar(50), @CustomerKind int
AS
BEGIN
    IF @CustomerID > 0
    BEGIN
        UPDATE Wygl_Tenement_CustomerInfo SET CustomerName = @CustomerName, CustomerKind = @CustomerKind WHERE ID = @CustomerID
        IF @@ROWCOUNT = 0
        BEGIN
            SELECT '客户不存在'
            RETURN -1
        END
        UPDATE Wygl_Tenement_IndividualInfo SET MobilePhone = @MobilePhone WHERE CustomerID = @CustomerID
        UPDATE Wygl_Tenement_GroupInfo SET LinkMobilePhone = @MobilePhone WHERE CustomerID = @CustomerID
    END
    ELSE
    BEGIN
        INSERT INTO Wygl_Tenement_CustomerInfo(CustomerID, CustomerName, CustomerKind) VALUES('0', @CustomerName, @CustomerKind)
        SET @CustomerID = SCOPE_IDENTITY()
        UPDATE Wygl_Tenement_CustomerInfo SET CustomerID = @CustomerID WHERE ID = @CustomerID
        IF @CustomerKind = 1
            INSERT INTO Wygl_Tenement_IndividualInfo(CustomerID, MobilePhone) VALUES(@CustomerID, @MobilePhone)
        ELSE
            INSERT INTO Wygl_Tenement_GroupInfo(CustomerID, LinkMobilePhone) VALUES(@CustomerID, @MobilePhone)
        IF @HouseID > 0
            INSERT INTO Wygl_Tenement_Sales(HouseID, CustomerID, TenementStatus) VALUES(@HouseID, @CustomerID, 1)
    END
    SELECT CONVERT(varchar(20), @CustomerID) CustomerID
    RETURN 0
END
GO

-- 外部系统删除客户（CustomerDelete）：有应收的客户不删
CREATE PROCEDURE Charge_API_CustomerDelete
    @CustomerID bigint
AS
BEGIN
    IF EXISTS(SELECT 1 FROM Wygl_Charge_CustomerChargeDetail WHERE CustomerID = @CustomerID)
    BEGIN
        SELECT '客户已有应收，不能删除'
        RETURN -1
    END
    DELETE FROM Wygl_Tenement_Sales WHERE CustomerID = @CustomerID
    DELETE FROM Wygl_Tenement_IndividualInfo WHERE CustomerID = @CustomerID
    DELETE FROM Wygl_Tenement_GroupInfo WHERE CustomerID = @CustomerID
    DELETE FROM Wygl_Tenement_CustomerInfo WHERE ID = @CustomerID
    SELECT CONVERT(varchar(20), @CustomerID) CustomerID
    RETURN 0
END
GO

-- 开票明细（BillInfoSearch）：期间内开出的发票行及其缴费
CREATE PROCEDURE Charge_API_BillInfoSearch
    @CompanyName varchar(200), @MainDataCode varchar(100), @BeginDate varchar(20), @EndDate varchar(20)
AS
BEGIN
    SELECT u.TaxNo SaleTaxNum, u.BillNum, u.BillCode, u.BillType, CONVERT(varchar(20), d.TaxRate) TaxRate, d.TaxAmount, d.NotTaxAmount,
        i.ChargeItemName, u.Remark, p.HouseName PrecinctName, c.CustomerName, h.HouseName,
        CONVERT(varchar(10), u.UsedDate, 120) UsedDate, CONVERT(varchar(10), a.DailyClosingDay, 120) ClosingDay, CONVERT(varchar(10), a.CheckDate, 120) CheckDate
    FROM Bill_BillUsed u WITH(NOLOCK)
    INNER JOIN Bill_BillUsedDetail d WITH(NOLOCK) ON d.BillUsedID = u.ID
    INNER JOIN Bill_BillDetailBusiness l WITH(NOLOCK) ON l.BillDetailID = d.ID AND l.TableName = 'Wygl_Charge_ChargePayment'
    INNER JOIN Wygl_Charge_ChargePayment a WITH(NOLOCK) ON a.ID = l.BusinessID
    LEFT JOIN Wygl_Charge_ChargeItem i WITH(NOLOCK) ON i.ID = a.ChargeItemID
    LEFT JOIN CRM_HouseInfo h WITH(NOLOCK) ON h.ID = a.HouseID
    LEFT JOIN CRM_HouseInfo p WITH(NOLOCK) ON p.ID = a.PrecinctID
    LEFT JOIN Wygl_Tenement_CustomerInfo c WITH(NOLOCK) ON c.ID = a.CustomerID
    WHERE u.UsedDate >= @BeginDate AND u.UsedDate < DATEADD(day, 1, CONVERT(datetime, @EndDate))
        AND (@CompanyName = '' OR u.CompanyName = @CompanyName)
        AND (@MainDataCode = '' OR p.MainDataCode = @MainDataCode)
    ORDER BY u.UsedDate, u.BillNum
    RETURN 0
END
GO

-- 应收、已收与欠费（ReceivablesSearch）：应收月份为 yyyy-MM，按合同、收费项目汇总
CREATE PROCEDURE Charge_API_ReceivablesSearch
    @ChargeMonth varchar(7)
AS
BEGIN
    SELECT r.ContractID ContractName, CONVERT(varchar(20), r.ContractType) ContractType, dp.DepartmentName BranchCompany, p.HouseName PrecinctName,
        i.ChargeItemName, CONVERT(varchar(20), d.TaxRate) TaxRate, CONVERT(varchar(10), d.ShouldChargeDate, 120) ShouldChargeDate,
        SUM(d.ChargeSum) ChargeSum, SUM(d.ChargeSum / (1 + ISNULL(d.TaxRate, 0) / 100)) NotTaxChargeSum,
        SUM(ISNULL(d.Discount, 0)) DisCount, SUM(ISNULL(d.Discount, 0) / (1 + ISNULL(d.TaxRate, 0) / 100)) NotTaxDisCount,
        SUM(ISNULL(d.PaidChargeSum, 0)) ChargePaid, SUM(ISNULL(d.PaidChargeSum, 0) / (1 + ISNULL(d.TaxRate, 0) / 100)) NotTaxAmount,
        SUM(d.ActualChargeSum - ISNULL(d.PaidChargeSum, 0)) LackChargeSum,
        SUM((d.ActualChargeSum - ISNULL(d.PaidChargeSum, 0)) / (1 + ISNULL(d.TaxRate, 0) / 100)) NotTaxLackChargeSum,
        CASE WHEN SUM(d.ActualChargeSum) = 0 THEN '0%' ELSE CONVERT(varchar(20), CONVERT(decimal(18,2), SUM(ISNULL(d.PaidChargeSum, 0)) * 100 / SUM(d.ActualChargeSum))) + '%' END Rate
    FROM Wygl_Charge_CustomerChargeDetail d WITH(NOLOCK)
    LEFT JOIN Wygl_Rent_RentContract r WITH(NOLOCK) ON r.ID = d.ContractID
    LEFT JOIN Wygl_Charge_ChargeItem i WITH(NOLOCK) ON i.ID = d.ChargeItemID
    LEFT JOIN CRM_HouseInfo p WITH(NOLOCK) ON p.ID = d.PrecinctID
    LEFT JOIN System_Department dp WITH(NOLOCK) ON dp.DepartmentID = p.DepartmentID
    WHERE CONVERT(varchar(7), d.ShouldChargeDate, 120) = @ChargeMonth AND ISNULL(d.IsCanceled, 0) = 0
    GROUP BY r.ContractID, r.ContractType, dp.DepartmentName, p.HouseName, i.ChargeItemName, d.TaxRate, CONVERT(varchar(10), d.ShouldChargeDate, 120)
    RETURN 0
END
GO

-- 收缴率（ChargeRateSearch）：按房产、收费项目，条件为项目、楼栋、单元、房产性质、收费项目和计费期间
CREATE PROCEDURE Charge_API_ChargeRateSearch
    @PrecinctID bigint, @BuildingID bigint, @UnitID bigint, @ResKind bigint, @ChargeItemID bigint, @CalcStartDate varchar(10), @CalcEndDate varchar(10)
AS
BEGIN
    SELECT h.HouseName, CONVERT(varchar(20), h.PrecinctID) PrecinctID, p.HouseName PrecinctName, CONVERT(varchar(20), h.AreaID) AreaID, a.HouseName AreaName,
        CONVERT(varchar(20), h.BuildingID) BuildingID, b.HouseName BuildingName, CONVERT(varchar(20), h.UnitID) UnitID, u.HouseName UnitName, h.ResKind,
        CONVERT(varchar(20), d.ChargeItemID) ChargeItemID, i.ChargeItemName, @CalcStartDate CalcStartDate, @CalcEndDate CalcEndDate,
        SUM(d.ActualChargeSum) ActualChargeSum, SUM(ISNULL(d.PaidChargeSum, 0)) PaidChargeSum,
        CASE WHEN SUM(d.ActualChargeSum) = 0 THEN 0 ELSE CONVERT(decimal(18,2), SUM(ISNULL(d.PaidChargeSum, 0)) * 100 / SUM(d.ActualChargeSum)) END ChargeRate
    FROM Wygl_Charge_CustomerChargeDetail d WITH(NOLOCK)
    INNER JOIN CRM_HouseInfo h WITH(NOLOCK) ON h.ID = d.HouseID
    LEFT JOIN CRM_HouseInfo p WITH(NOLOCK) ON p.ID = h.PrecinctID
    LEFT JOIN CRM_HouseInfo a WITH(NOLOCK) ON a.ID = h.AreaID
    LEFT JOIN CRM_HouseInfo b WITH(NOLOCK) ON b.ID = h.BuildingID
    LEFT JOIN CRM_HouseInfo u WITH(NOLOCK) ON u.ID = h.UnitID
    LEFT JOIN Wygl_Charge_ChargeItem i WITH(NOLOCK) ON i.ID = d.ChargeItemID
    WHERE ISNULL(d.IsCanceled, 0) = 0
        AND (@PrecinctID = 0 OR h.PrecinctID = @PrecinctID) AND (@BuildingID = 0 OR h.BuildingID = @BuildingID) AND (@UnitID = 0 OR h.UnitID = @UnitID)
        AND (@ResKind = 0 OR h.ResKind = @ResKind) AND (@ChargeItemID = 0 OR d.ChargeItemID = @ChargeItemID)
        AND (@CalcStartDate = '' OR d.CalcStartDate >= @CalcStartDate) AND (@CalcEndDate = '' OR d.CalcEndDate <= @CalcEndDate)
    GROUP BY h.ID, h.HouseName, h.PrecinctID, p.HouseName, h.AreaID, a.HouseName, h.BuildingID, b.HouseName, h.UnitID, u.HouseName, h.ResKind, d.ChargeItemID, i.ChargeItemName
    RETURN 0
END
GO

-- 导出统计明细（ExportChargeEasy）：按公司、项目汇总各结算方式（参数30350002）的缴费；CollectType 0 费用，1 减免
CREATE PROCEDURE Charge_API_ExportChargeEasy
    @PayTypeName nvarchar(1000), @StartDate varchar(20), @EndDate varchar(20), @CollectType int
AS
BEGIN
    SELECT dp.DepartmentID CompanyID, dp.DepartmentName CompanyName, p.HouseName PrecinctName,
        SUM(x.Amount) ChargeSum_Total,
        SUM(CASE WHEN x.PayName LIKE '%微信%' THEN x.Amount ELSE 0 END) ChargeSum_WX,
        SUM(CASE WHEN x.PayName LIKE '%支付宝%' THEN x.Amount ELSE 0 END) ChargeSum_ZFB,
        SUM(CASE WHEN x.PayName LIKE '%刷卡%' THEN x.Amount ELSE 0 END) ChargeSum_SK,
        SUM(CASE WHEN x.PayName LIKE '%借记卡%' THEN x.Amount ELSE 0 END) ChargeSum_JJK,
        SUM(CASE WHEN x.PayName LIKE '%贷记卡%' THEN x.Amount ELSE 0 END) ChargeSum_DJK
    FROM (
        SELECT a.PrecinctID, sq.ParamValueName PayName, CASE WHEN @CollectType = 1 THEN ISNULL(a.DisCount, 0) ELSE a.ChargePaid END Amount
        FROM Wygl_Charge_ChargePayment a WITH(NOLOCK)
        INNER JOIN System_ParamValue sq WITH(NOLOCK) ON sq.ParamTypeID = '30350002' AND sq.ParamValue = a.SquareTypeID
        WHERE ISNULL(a.IsCanceled, 0) = 0 AND a.OperatorDate >= @StartDate AND a.OperatorDate < DATEADD(day, 1, CONVERT(datetime, @EndDate))
            AND (@PayTypeName = '' OR ',' + @PayTypeName + ',' LIKE '%,' + sq.ParamValueName + ',%')
    ) x
    LEFT JOIN CRM_HouseInfo p WITH(NOLOCK) ON p.ID = x.PrecinctID
    LEFT JOIN System_Department dp WITH(NOLOCK) ON dp.DepartmentID = p.DepartmentID
    GROUP BY dp.DepartmentID, dp.DepartmentName, p.HouseName
    RETURN 0
END
GO

-- 批量收银台（GetPaidChargeItem）：已支付订单的缴费项，分页（PageIndex 从1起）
CREATE PROCEDURE Charge_API_GetPaidChargeItem
    @PrecinctShortName varchar(200), @ChargeCustomerPhone varchar(50), @StartPayTime varchar(20), @EndPayTime varchar(20),
    @ChargeItemTypeID varchar(200), @PageIndex int, @PageSize int
AS
BEGIN
    SELECT * FROM (
        SELECT ROW_NUMBER() OVER(ORDER BY o.OrderTime DESC, d.ID) RowIndex, COUNT(1) OVER() TotalCount,
            o.OrderNo BillNo, ISNULL(ii.MobilePhone, g.LinkMobilePhone) ChargeCustomerPhone, o.PrecinctShortName, h.HouseName,
            CONVERT(varchar(20), e.ChargeItemTypeID) ChargeItemTypeName, e.ChargeItemName,
            CONVERT(varchar(10), d.CalcStartDate, 120) CalcStartDate, CONVERT(varchar(10), d.CalcEndDate, 120) CalcEndDate,
            b.ShouldSum, CONVERT(varchar(19), o.OrderTime, 120) OrderPayTime
        FROM Wygl_Charge_Orders o WITH(NOLOCK)
        INNER JOIN Wygl_Charge_Alipay b WITH(NOLOCK) ON b.OrderID = o.ID
        INNER JOIN Wygl_Charge_AlipayRelation c WITH(NOLOCK) ON c.AlipayID = b.ID
        INNER JOIN Wygl_Charge_CustomerChargeDetail d WITH(NOLOCK) ON d.ID = c.ChargeDetailID
        LEFT JOIN Wygl_Charge_ChargeItem e WITH(NOLOCK) ON e.ID = d.ChargeItemID
        LEFT JOIN CRM_HouseInfo h WITH(NOLOCK) ON h.ID = d.HouseID
        LEFT JOIN Wygl_Tenement_IndividualInfo ii WITH(NOLOCK) ON ii.CustomerID = d.CustomerID
        LEFT JOIN Wygl_Tenement_GroupInfo g WITH(NOLOCK) ON g.CustomerID = d.CustomerID
        WHERE o.OrderStatus = 1
            AND (@PrecinctShortName = '' OR o.PrecinctShortName = @PrecinctShortName)
            AND (@ChargeCustomerPhone = '' OR ii.MobilePhone = @ChargeCustomerPhone OR g.LinkMobilePhone = @ChargeCustomerPhone)
            AND (@StartPayTime = '' OR o.OrderTime >= @StartPayTime) AND (@EndPayTime = '' OR o.OrderTime <= @EndPayTime)
            AND (@ChargeItemTypeID = '' OR ',' + @ChargeItemTypeID + ',' LIKE '%,' + CONVERT(varchar(20), e.ChargeItemTypeID) + ',%')
    ) t
    WHERE RowIndex BETWEEN (@PageIndex - 1) * @PageSize + 1 AND @PageIndex * @PageSize
    ORDER BY RowIndex
    RETURN 0
END
GO
