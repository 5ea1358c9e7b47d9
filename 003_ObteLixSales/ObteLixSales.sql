-- Objects of 003_ObteLixSales that no file of the first commit shows, written from their callers'
-- words (to be checked against the real database).

-- ===== The Sales_SalesMap_* procedures of SalesMap/SalesMapDao.cs =====

-- 销售地图特殊角色：0 物管，1 内勤(HouseTree 另读 2)
CREATE TABLE Sales_SalesMap_SpecialPermission (
    UserID int NOT NULL PRIMARY KEY,
    SpecialPermission int NOT NULL DEFAULT 0
)
GO
-- 浏览记录：ViewType 0 项目，1 房间
CREATE TABLE Sales_SalesMap_ViewLog (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    HouseID int NOT NULL,
    ViewType int NOT NULL,
    UserID int NOT NULL,
    ViewDate datetime NOT NULL DEFAULT getdate()
)
GO
-- 登记的 iPad
CREATE TABLE Sales_SalesMap_Ipad (
    ID int IDENTITY(1,1) PRIMARY KEY,
    UDID varchar(100) NOT NULL
)
GO
-- 项目介绍：项目的分类及各分类的图片(System_File.FileID)
CREATE TABLE Sales_SalesMap_ProjectIntroduction (
    ID int IDENTITY(1,1) PRIMARY KEY,
    ProjectID int NOT NULL,
    Category nvarchar(100) NOT NULL,
    FileID varchar(50) NULL
)
GO
-- iPad 沙盘图(结点的 CRM_HouseInfo.ImageFileID)上的热区，点击进入 TargetHouseID
CREATE TABLE Sales_SalesMap_IpadHotArea (
    ID int IDENTITY(1,1) PRIMARY KEY,
    HouseID int NOT NULL,
    TopLeftPoint varchar(50) NULL,
    DownRightPoint varchar(50) NULL,
    TargetHouseID int NOT NULL
)
GO
-- 预留授权房间：房间当前房态(StatusName)及其业务单(BllID)下为客户的预留
CREATE TABLE Sales_SalesMap_Reserve (
    ID int IDENTITY(1,1) PRIMARY KEY,
    HouseID int NOT NULL,
    CustomerName nvarchar(100) NULL,
    IDNumber varchar(50) NULL,
    ReserveUserID int NOT NULL,
    StatusName nvarchar(50) NULL,
    BllID int NOT NULL,
    ReserveDate datetime NOT NULL DEFAULT getdate()
)
GO
-- 房态变更记录(Sales_Contract_Add 写入)
CREATE TABLE Sales_SalesMap_HouseStatusChange (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    HouseID int NOT NULL,
    SubjectCode nvarchar(50) NULL,
    OldHouseStatus varchar(10) NULL,
    NowHouseStatus varchar(10) NULL,
    OpDate datetime NOT NULL DEFAULT getdate(),
    OpUserID int NULL,
    Remark nvarchar(500) NULL
)
GO

CREATE PROCEDURE Sales_SalesMap_GetSpecialPermission @UserID int
AS
    SELECT SpecialPermission FROM Sales_SalesMap_SpecialPermission WHERE UserID = @UserID
GO

CREATE PROCEDURE Sales_SalesMap_AddViewLog @HouseID int, @ViewType int, @UserID int
AS
    INSERT INTO Sales_SalesMap_ViewLog (HouseID, ViewType, UserID, ViewDate) VALUES (@HouseID, @ViewType, @UserID, getdate())
GO

CREATE PROCEDURE Sales_SalesMap_IsExistsIpad @UDID varchar(100)
AS
    SELECT ID FROM Sales_SalesMap_Ipad WHERE UDID = @UDID
GO

-- 菜单(System_Menu)下的子菜单
CREATE PROCEDURE Sales_SalesMap_GetSalesMenuDt @ParentMenuID varchar(50)
AS
    SELECT MenuID, MenuName FROM System_Menu WITH(NOLOCK) WHERE FatherMenuID = @ParentMenuID ORDER BY MenuID
GO

-- 各子菜单：用户的角色有其菜单权限(System_RoleRight.MenuRight 含 1)，且(未给项目时)或用户可操作所给项目(CRM_OperatorHouse)时为 '1'
CREATE PROCEDURE Sales_SalesMap_GetSalesControlPermission @ParentMenuID varchar(50), @UserID int, @ProjectIDs varchar(8000)
AS
    SELECT m.MenuID,
        CASE WHEN EXISTS(SELECT 1 FROM System_RoleRight r WITH(NOLOCK) INNER JOIN System_RoleUser u WITH(NOLOCK) ON u.RoleID = r.RoleID
                         WHERE u.UserID = @UserID AND r.MenuID = m.MenuID AND charindex('1', r.MenuRight) <> 0)
              AND (isnull(@ProjectIDs, '') IN ('', '0') OR EXISTS(SELECT 1 FROM CRM_OperatorHouse o WITH(NOLOCK)
                         WHERE o.OperatorCode = convert(varchar(20), @UserID) AND charindex(',' + convert(varchar(20), o.HouseID) + ',', ',' + @ProjectIDs + ',') > 0))
             THEN '1' ELSE '0' END AS HasRight
    FROM System_Menu m WITH(NOLOCK)
    WHERE m.FatherMenuID = @ParentMenuID
GO

-- TypeID 0：结点下各户型的户型图(CRM_RoomDetail.PattenGraph)；其余：结点及其下各结点的平面图(CRM_HouseInfo.ImageFileID)
CREATE PROCEDURE Sales_SalesMap_GetFloorOrHousePic @HouseID int, @TypeID int
AS
    IF @TypeID = 0
        SELECT min(a.ID) AS HouseId, d.RoomDetailName, f.URL, f.FileSize
        FROM CRM_HouseInfo a WITH(NOLOCK)
        INNER JOIN CRM_RoomInfo b WITH(NOLOCK) ON b.HouseID = a.ID
        INNER JOIN CRM_RoomDetail d WITH(NOLOCK) ON d.ID = b.RoomDetailID
        LEFT JOIN System_File f WITH(NOLOCK) ON f.FileID = convert(varchar(50), d.PattenGraph)
        WHERE (a.ID = @HouseID OR a.AncestorID LIKE '%|' + convert(varchar(20), @HouseID) + '|%') AND isnull(a.IsDelete, 0) <> 1
        GROUP BY d.ID, d.RoomDetailName, f.URL, f.FileSize
    ELSE
        SELECT a.ID AS HouseId, a.ResName AS FloorPlanName, f.URL, f.FileSize
        FROM CRM_HouseInfo a WITH(NOLOCK)
        INNER JOIN System_File f WITH(NOLOCK) ON f.FileID = a.ImageFileID
        WHERE (a.ID = @HouseID OR a.AncestorID LIKE '%|' + convert(varchar(20), @HouseID) + '|%') AND isnull(a.IsDelete, 0) <> 1
        ORDER BY a.OrderStr
GO

CREATE PROCEDURE Sales_SalesMap_GetProjectIntroduction @ProjectID int
AS
    SELECT DISTINCT ProjectID AS ProjectId, Category FROM Sales_SalesMap_ProjectIntroduction WHERE ProjectID = @ProjectID
GO

CREATE PROCEDURE Sales_SalesMap_GetCategoryInfo @ProjectID int, @CategoryName nvarchar(100)
AS
    SELECT f.FileName, f.URL
    FROM Sales_SalesMap_ProjectIntroduction a
    INNER JOIN System_File f WITH(NOLOCK) ON f.FileID = a.FileID
    WHERE a.ProjectID = @ProjectID AND a.Category = @CategoryName
    ORDER BY f.ID
GO

-- 项目的客户(线索)，按姓名、证件号、手机(加密后)查
CREATE PROCEDURE Sales_SalesMap_CustomerClueSearch @ProjectID int, @CustomerName varchar(100), @IDNumber varchar(50), @MobilePhone varchar(100)
AS
    SELECT h.ResName AS PrecinctName, cc.CustomerID, isnull(j.CustomerName, cc.ClueName) AS CustomerName, cc.ConsultantID, isnull(u.UserName, '') AS ConsultantName,
        isnull(pSex.ParamValueName, '') AS GenderName, isnull(k.IDNumber, '') AS IDNumber, isnull(p2.ParamValueName, '') AS IDTypeName,
        cc.CustomerMPhone AS MobilePhone, isnull(cc.CustomerHPhone, '') AS HomePhone
    FROM Sales_CustomerClue cc WITH(NOLOCK)
    LEFT JOIN CRM_HouseInfo h WITH(NOLOCK) ON h.ID = cc.PrecinctID
    LEFT JOIN System_Users u WITH(NOLOCK) ON u.UserID = cc.ConsultantID
    LEFT JOIN Wygl_Tenement_CustomerInfo j WITH(NOLOCK) ON j.ID = cc.CustomerID
    LEFT JOIN Wygl_Tenement_IndividualInfo k WITH(NOLOCK) ON k.CustomerID = j.ID
    LEFT JOIN System_ParamValue pSex WITH(NOLOCK) ON pSex.ParamTypeID = 6 AND pSex.ParamValue = cc.CustomerSex
    LEFT JOIN System_ParamValue p2 WITH(NOLOCK) ON p2.ParamTypeID = '1003' AND p2.ParamValue = k.IDType
    WHERE cc.PrecinctID = @ProjectID
        AND (isnull(@CustomerName, '') = '' OR cc.ClueName LIKE '%' + @CustomerName + '%')
        AND (isnull(@IDNumber, '') = '' OR k.IDNumber = @IDNumber OR cc.CardNO = @IDNumber)
        AND (isnull(@MobilePhone, '') = '' OR cc.CustomerMPhone = @MobilePhone)
    ORDER BY cc.UpdateDate DESC
GO

-- 楼盘(Knowledge_ProjectProduct.ID)及其城市、均价区间
CREATE PROCEDURE Sales_SalesMap_GetProjectsByID @ID bigint
AS
    SELECT h.ResName, b.ProjectLogoImageUrl AS LogoImg, isnull(c.AncestorName, '') AS CityFullName,
        (SELECT min(r.HousePrice) FROM CRM_RoomInfo r WITH(NOLOCK) WHERE r.PrecinctID = b.ProjectHouseID AND isnull(r.HousePrice, 0) > 0) AS MinPrice,
        (SELECT max(r.HousePrice) FROM CRM_RoomInfo r WITH(NOLOCK) WHERE r.PrecinctID = b.ProjectHouseID AND isnull(r.HousePrice, 0) > 0) AS MaxPrice,
        b.*
    FROM Knowledge_ProjectProduct b WITH(NOLOCK)
    LEFT JOIN CRM_HouseInfo h WITH(NOLOCK) ON h.ID = b.ProjectHouseID
    LEFT JOIN Sales_ProjectCity c WITH(NOLOCK) ON c.ID = b.CityID
    WHERE b.ID = @ID
GO

-- 项目卡片(Kind 0)：项目结点(CRM_HouseInfo ResKind 1)、其楼盘资料(b.*)、省市、均价、经纬度(LatLng "经度,纬度")
-- GetProjectsByAreaRight 只取用户可操作的项目(CRM_OperatorHouse)；均按 OrderStr 分页，PageIndex 从 0 起，PageSize 为 0 时不分页
CREATE PROCEDURE Sales_SalesMap_GetProjectsByAreaRight @ProjectID int, @ProjectName nvarchar(200), @CityID int, @CityName nvarchar(100), @Kind int,
    @AreaName nvarchar(100), @BranchCompany nvarchar(200), @UserID int, @PageSize int, @PageIndex int, @ProjectCount int OUTPUT
AS
BEGIN
    SELECT row_number() OVER (ORDER BY h.OrderStr) AS RowNo, h.ID
    INTO #Project
    FROM CRM_HouseInfo h WITH(NOLOCK)
    INNER JOIN Knowledge_ProjectProduct b WITH(NOLOCK) ON b.ProjectHouseID = h.ID
    LEFT JOIN Sales_ProjectCity c WITH(NOLOCK) ON c.ID = b.CityID
    WHERE h.ResKind = 1 AND isnull(h.IsDelete, 0) <> 1
        AND EXISTS(SELECT 1 FROM CRM_OperatorHouse o WITH(NOLOCK) WHERE o.OperatorCode = convert(varchar(20), @UserID) AND o.HouseID = h.ID)
        AND (isnull(@ProjectID, 0) = 0 OR h.ID = @ProjectID)
        AND (isnull(@ProjectName, '') = '' OR h.ResName LIKE '%' + @ProjectName + '%')
        AND (isnull(@CityID, 0) = 0 OR c.ID = @CityID OR c.ParentID = @CityID)
        AND (isnull(@CityName, '') = '' OR c.CityName = @CityName)
        AND (isnull(@AreaName, '') = '' OR b.AreaName = @AreaName)
        AND (isnull(@BranchCompany, '') = '' OR b.BranchCompany = @BranchCompany)
    SELECT @ProjectCount = count(*) FROM #Project
    SELECT h.ID, h.ResName, h.HouseShortName, h.OrderStr, h.SubHouseID, b.ProjectLogoImageUrl AS LogoImg,
        (SELECT avg(r.HousePrice) FROM CRM_RoomInfo r WITH(NOLOCK) WHERE r.PrecinctID = h.ID AND isnull(r.HousePrice, 0) > 0) AS AvgPrice,
        pv.CityName AS ProvinceName, pv.ID AS ProvinceID, d.CompanyName,
        CASE WHEN charindex(',', b.LatLng) > 0 THEN left(b.LatLng, charindex(',', b.LatLng) - 1) ELSE '0' END AS Longitude,
        CASE WHEN charindex(',', b.LatLng) > 0 THEN substring(b.LatLng, charindex(',', b.LatLng) + 1, 50) ELSE '0' END AS Latitude,
        b.*
    FROM #Project p
    INNER JOIN CRM_HouseInfo h WITH(NOLOCK) ON h.ID = p.ID
    INNER JOIN Knowledge_ProjectProduct b WITH(NOLOCK) ON b.ProjectHouseID = h.ID
    LEFT JOIN Sales_ProjectCity c WITH(NOLOCK) ON c.ID = b.CityID
    LEFT JOIN Sales_ProjectCity pv WITH(NOLOCK) ON pv.ID = c.ParentID
    CROSS JOIN (SELECT TOP 1 CompanyName FROM System_Company) d
    WHERE @PageSize = 0 OR p.RowNo BETWEEN @PageSize * @PageIndex + 1 AND @PageSize * (@PageIndex + 1)
    ORDER BY p.RowNo
    DROP TABLE #Project
END
GO

-- Kind 0：项目卡片(同上，不限用户，@SalesPrice 为均价区间 "下限-上限")；Kind 1 项目、2 楼栋、3 房屋：LastUpdateDateTime 在 @LastUpdateTime 之后变化的结点，
-- MaxTimeStamp 为其 yyyyMMddHHmmss，Operation 1 新增或修改、2 删除，@RowCount 大于 0 时只取前若干条
CREATE PROCEDURE Sales_SalesMap_GetProjectsByCondition @CityID int, @CityName nvarchar(100), @AreaName nvarchar(100), @ProjectCatagory nvarchar(100),
    @ProjectName nvarchar(200), @BranchCompany nvarchar(200), @UserID int, @SalesPrice varchar(100), @ProjectID int, @LastUpdateTime bigint, @RowCount bigint,
    @Kind int, @PageSize int, @PageIndex int, @ProjectCount int OUTPUT
AS
BEGIN
    IF @Kind = 0
    BEGIN
        DECLARE @MinPrice decimal(18,2), @MaxPrice decimal(18,2)
        IF charindex('-', isnull(@SalesPrice, '')) > 0
        BEGIN
            SET @MinPrice = CASE WHEN left(@SalesPrice, charindex('-', @SalesPrice) - 1) = '' THEN NULL ELSE convert(decimal(18,2), left(@SalesPrice, charindex('-', @SalesPrice) - 1)) END
            SET @MaxPrice = CASE WHEN substring(@SalesPrice, charindex('-', @SalesPrice) + 1, 50) = '' THEN NULL ELSE convert(decimal(18,2), substring(@SalesPrice, charindex('-', @SalesPrice) + 1, 50)) END
        END
        SELECT row_number() OVER (ORDER BY h.OrderStr) AS RowNo, h.ID,
            (SELECT avg(r.HousePrice) FROM CRM_RoomInfo r WITH(NOLOCK) WHERE r.PrecinctID = h.ID AND isnull(r.HousePrice, 0) > 0) AS AvgPrice
        INTO #Project
        FROM CRM_HouseInfo h WITH(NOLOCK)
        INNER JOIN Knowledge_ProjectProduct b WITH(NOLOCK) ON b.ProjectHouseID = h.ID
        LEFT JOIN Sales_ProjectCity c WITH(NOLOCK) ON c.ID = b.CityID
        WHERE h.ResKind = 1 AND isnull(h.IsDelete, 0) <> 1
            AND (isnull(@ProjectID, 0) = 0 OR h.ID = @ProjectID)
            AND (isnull(@ProjectName, '') = '' OR h.ResName LIKE '%' + @ProjectName + '%')
            AND (isnull(@CityID, 0) = 0 OR c.ID = @CityID OR c.ParentID = @CityID)
            AND (isnull(@CityName, '') = '' OR c.CityName = @CityName)
            AND (isnull(@AreaName, '') = '' OR b.AreaName = @AreaName)
            AND (isnull(@ProjectCatagory, '') = '' OR b.ProjectCatagory = @ProjectCatagory)
            AND (isnull(@BranchCompany, '') = '' OR b.BranchCompany = @BranchCompany)
        DELETE FROM #Project WHERE (@MinPrice IS NOT NULL AND isnull(AvgPrice, 0) < @MinPrice) OR (@MaxPrice IS NOT NULL AND isnull(AvgPrice, 0) > @MaxPrice)
        SELECT @ProjectCount = count(*) FROM #Project
        SELECT h.ID, h.ResName, h.HouseShortName, h.OrderStr, h.SubHouseID, b.ProjectLogoImageUrl AS LogoImg, p.AvgPrice,
            pv.CityName AS ProvinceName, pv.ID AS ProvinceID, d.CompanyName,
            CASE WHEN charindex(',', b.LatLng) > 0 THEN left(b.LatLng, charindex(',', b.LatLng) - 1) ELSE '0' END AS Longitude,
            CASE WHEN charindex(',', b.LatLng) > 0 THEN substring(b.LatLng, charindex(',', b.LatLng) + 1, 50) ELSE '0' END AS Latitude,
            b.*
        FROM (SELECT row_number() OVER (ORDER BY RowNo) AS RowNo, ID, AvgPrice FROM #Project) p
        INNER JOIN CRM_HouseInfo h WITH(NOLOCK) ON h.ID = p.ID
        INNER JOIN Knowledge_ProjectProduct b WITH(NOLOCK) ON b.ProjectHouseID = h.ID
        LEFT JOIN Sales_ProjectCity c WITH(NOLOCK) ON c.ID = b.CityID
        LEFT JOIN Sales_ProjectCity pv WITH(NOLOCK) ON pv.ID = c.ParentID
        CROSS JOIN (SELECT TOP 1 CompanyName FROM System_Company) d
        WHERE @PageSize = 0 OR p.RowNo BETWEEN @PageSize * @PageIndex + 1 AND @PageSize * (@PageIndex + 1)
        ORDER BY p.RowNo
        DROP TABLE #Project
        RETURN
    END

    SELECT h.ID,
        convert(bigint, convert(varchar(8), h.LastUpdateDateTime, 112) + replace(convert(varchar(8), h.LastUpdateDateTime, 108), ':', '')) AS MaxTimeStamp,
        CASE WHEN isnull(h.IsDelete, 0) = 1 THEN 2 ELSE 1 END AS Operation,
        (SELECT TOP 1 x.ID FROM CRM_HouseInfo x WITH(NOLOCK) WHERE x.ResKind = 1 AND h.AncestorID LIKE '%|' + convert(varchar(20), x.ID) + '|%') AS CommunityID,
        (SELECT TOP 1 x.ID FROM CRM_HouseInfo x WITH(NOLOCK) WHERE x.ResKind = 2 AND h.AncestorID LIKE '%|' + convert(varchar(20), x.ID) + '|%') AS BuildingID
    INTO #Node
    FROM CRM_HouseInfo h WITH(NOLOCK)
    WHERE ((@Kind = 1 AND h.ResKind = 1) OR (@Kind = 2 AND h.ResKind = 2) OR (@Kind = 3 AND h.ResKind IN (5,6,7,8,9)))
        AND h.LastUpdateDateTime IS NOT NULL
        AND (isnull(@ProjectID, 0) = 0 OR h.ID = @ProjectID OR h.AncestorID LIKE '%|' + convert(varchar(20), @ProjectID) + '|%')
    DELETE FROM #Node WHERE MaxTimeStamp <= isnull(@LastUpdateTime, 0)
    SELECT @ProjectCount = count(*) FROM #Node
    IF isnull(@RowCount, 0) > 0
        DELETE FROM #Node WHERE ID NOT IN (SELECT TOP (@RowCount) ID FROM #Node ORDER BY MaxTimeStamp, ID)

    IF @Kind = 1
        SELECT n.MaxTimeStamp, n.Operation, h.*, c.CityName, pv.CityName AS ProvinceName,
            CASE WHEN charindex(',', b.LatLng) > 0 THEN left(b.LatLng, charindex(',', b.LatLng) - 1) ELSE '0' END AS Longitude,
            CASE WHEN charindex(',', b.LatLng) > 0 THEN substring(b.LatLng, charindex(',', b.LatLng) + 1, 50) ELSE '0' END AS Latitude,
            b.Developers AS Developer, b.CoveredArea AS LandArea1, b.FloorAreaRatio AS FloorAreaRatio1, b.GreeningRate AS GreenRate1,
            (SELECT sum(r.BuildingArea) FROM CRM_RoomInfo r WITH(NOLOCK) WHERE r.PrecinctID = h.ID) AS BuildingArea1, b.*
        FROM #Node n
        INNER JOIN CRM_HouseInfo h WITH(NOLOCK) ON h.ID = n.ID
        LEFT JOIN Knowledge_ProjectProduct b WITH(NOLOCK) ON b.ProjectHouseID = h.ID
        LEFT JOIN Sales_ProjectCity c WITH(NOLOCK) ON c.ID = b.CityID
        LEFT JOIN Sales_ProjectCity pv WITH(NOLOCK) ON pv.ID = c.ParentID
        ORDER BY n.MaxTimeStamp, n.ID
    ELSE IF @Kind = 2
        SELECT n.MaxTimeStamp, n.Operation, n.CommunityID, h.*
        FROM #Node n
        INNER JOIN CRM_HouseInfo h WITH(NOLOCK) ON h.ID = n.ID
        ORDER BY n.MaxTimeStamp, n.ID
    ELSE
        SELECT n.MaxTimeStamp, n.Operation, n.CommunityID, n.BuildingID, h.*, r.HouseType, r.BelongFloor, r.BuildingArea AS BuildingArea3, r.GardenArea AS GardenArea3,
            isnull(d.PatternID, 0) AS RoomType,
            (SELECT TOP 1 s.ContractDate FROM Sales_Contract s WITH(NOLOCK) WHERE s.HouseID = h.ID AND s.IsCanceled = 0 AND s.BStatus <> 2 ORDER BY s.ID DESC) AS ContractDate
        FROM #Node n
        INNER JOIN CRM_HouseInfo h WITH(NOLOCK) ON h.ID = n.ID
        LEFT JOIN CRM_RoomInfo r WITH(NOLOCK) ON r.HouseID = h.ID
        LEFT JOIN CRM_RoomDetail d WITH(NOLOCK) ON d.ID = r.RoomDetailID
        ORDER BY n.MaxTimeStamp, n.ID
    DROP TABLE #Node
END
GO

-- 最近浏览：Mode 0 用户浏览过的项目(最近的在前)，Mode 1 项目(@HouseID)下浏览过的房间
CREATE PROCEDURE Sales_SalesMap_GetRecentViewData @Mode int, @HouseID int, @UserID int
AS
    IF @Mode = 0
        SELECT v.HouseID AS HouseId, h.ResName, max(v.ViewDate) AS ViewDate
        FROM Sales_SalesMap_ViewLog v
        INNER JOIN CRM_HouseInfo h WITH(NOLOCK) ON h.ID = v.HouseID
        WHERE v.UserID = @UserID AND v.ViewType = 0
        GROUP BY v.HouseID, h.ResName
        ORDER BY max(v.ViewDate) DESC
    ELSE
        SELECT v.HouseID AS HouseId, h.HouseName, max(v.ViewDate) AS ViewDate
        FROM Sales_SalesMap_ViewLog v
        INNER JOIN CRM_HouseInfo h WITH(NOLOCK) ON h.ID = v.HouseID
        WHERE v.UserID = @UserID AND v.ViewType = 1 AND h.AncestorID LIKE '%|' + convert(varchar(20), @HouseID) + '|%'
        GROUP BY v.HouseID, h.HouseName
        ORDER BY max(v.ViewDate) DESC
GO

-- 记下预留；返回其 ID(大于 0 为成功)
CREATE PROCEDURE Sales_SalesMap_AddReserve @HouseID int, @CustomerName nvarchar(100), @IDNumber varchar(50), @ReserveUserID int, @StatusName nvarchar(50), @BllID int
AS
BEGIN
    INSERT INTO Sales_SalesMap_Reserve (HouseID, CustomerName, IDNumber, ReserveUserID, StatusName, BllID, ReserveDate)
    VALUES (@HouseID, @CustomerName, @IDNumber, @ReserveUserID, @StatusName, @BllID, getdate())
    RETURN convert(int, SCOPE_IDENTITY())
END
GO

-- 沙盘图(结点的平面图)及其热区，每个热区一行
CREATE PROCEDURE Sales_SalesMap_GetIPadMapInfo @HouseID int
AS
    SELECT f.URL AS ProjectLogoImageUrl, f.FileSize,
        isnull((SELECT TOP 1 x.ID FROM CRM_HouseInfo x WITH(NOLOCK) WHERE x.ResKind = 1 AND (x.ID = h.ID OR h.AncestorID LIKE '%|' + convert(varchar(20), x.ID) + '|%')), h.ID) AS PrecinctID,
        z.TopLeftPoint, z.DownRightPoint, z.TargetHouseID AS TargetHouseId, t.ResName AS TargetHouseName, t.ResKind
    FROM CRM_HouseInfo h WITH(NOLOCK)
    LEFT JOIN System_File f WITH(NOLOCK) ON f.FileID = h.ImageFileID
    LEFT JOIN Sales_SalesMap_IpadHotArea z ON z.HouseID = h.ID
    LEFT JOIN CRM_HouseInfo t WITH(NOLOCK) ON t.ID = z.TargetHouseID
    WHERE h.ID = @HouseID
    ORDER BY z.ID
GO

-- 结点下的房间(OnlySale 时只取可售的 ResKind 5、6、7)，按房号、业主、房态串、户型、ID 列表查
CREATE PROCEDURE Sales_SalesMap_SearchRoomData @HouseName nvarchar(200), @Owner nvarchar(100), @RoomStatus varchar(20), @RoomDetailName nvarchar(100),
    @IDs varchar(8000), @HouseID int, @OnlySale int
AS
    SELECT a.ID AS HouseID, a.ResName, a.ResKind, a.HouseName, isnull(b.HouseStatus, '') AS HouseStatus, isnull(j.CustomerName, '') AS [Owner],
        isnull(b.FloorSpace, 0) AS FloorSpace, isnull(b.SalesArea, 0) AS SalesArea, isnull(b.HousePrice, 0) AS HousePrice, isnull(b.BelongFloor, 0) AS BelongFloor,
        isnull(b.TotalSum, 0) AS TotalSum, isnull(c.ID, 0) AS ContractId, isnull(d.RoomDetailName, '') AS RoomDetailName
    FROM CRM_HouseInfo a WITH(NOLOCK)
    INNER JOIN CRM_RoomInfo b WITH(NOLOCK) ON b.HouseID = a.ID
    LEFT JOIN CRM_RoomDetail d WITH(NOLOCK) ON d.ID = b.RoomDetailID
    LEFT JOIN Sales_Contract c WITH(NOLOCK) ON c.HouseID = a.ID AND c.IsCanceled = 0 AND c.BStatus = 0
    LEFT JOIN Wygl_Tenement_CustomerInfo j WITH(NOLOCK) ON j.ID = c.CustomerID
    WHERE a.AncestorID LIKE '%|' + convert(varchar(20), @HouseID) + '|%' AND isnull(a.IsDelete, 0) <> 1
        AND (@OnlySale = 0 OR a.ResKind IN (5,6,7))
        AND (isnull(@HouseName, '') = '' OR a.HouseName LIKE '%' + @HouseName + '%')
        AND (isnull(@Owner, '') = '' OR j.CustomerName LIKE '%' + @Owner + '%')
        AND (isnull(@RoomStatus, '') = '' OR b.HouseStatus = @RoomStatus)
        AND (isnull(@RoomDetailName, '') = '' OR d.RoomDetailName = @RoomDetailName)
        AND (isnull(@IDs, '') = '' OR charindex(',' + convert(varchar(20), a.ID) + ',', ',' + @IDs + ',') > 0)
    ORDER BY a.OrderStr
GO

-- 结点下各房态的房间数；给了日期时只数其间变化过的房间
CREATE PROCEDURE Sales_SalesMap_GetHouseStatusNumData @HouseID int, @BeginDate varchar(30), @EndDate varchar(30)
AS
    SELECT isnull(b.HouseStatus, '0000000000') AS HouseStatus, count(*) AS TotalNum
    FROM CRM_HouseInfo a WITH(NOLOCK)
    INNER JOIN CRM_RoomInfo b WITH(NOLOCK) ON b.HouseID = a.ID
    WHERE (a.ID = @HouseID OR a.AncestorID LIKE '%|' + convert(varchar(20), @HouseID) + '|%') AND isnull(a.IsDelete, 0) <> 1
        AND (isnull(@BeginDate, '') = '' OR a.LastUpdateDateTime >= @BeginDate)
        AND (isnull(@EndDate, '') = '' OR a.LastUpdateDateTime < dateadd(day, 1, convert(datetime, @EndDate)))
    GROUP BY isnull(b.HouseStatus, '0000000000')
GO

-- 房间详情：房间(b.*)、所在结点的平面图、各户型图一行、物业类型、建筑单价、现行价格方案的销售方式、当前签约
CREATE PROCEDURE Sales_SalesMap_GetHouseDetail @HouseID int
AS
    SELECT a.ID, a.ResName, a.HouseName, isnull(ff.URL, '') AS FloorUrl, isnull(ff.FileSize, 0) AS FloorPicSize,
        isnull(hf.URL, '') AS URL, isnull(hf.FileSize, 0) AS HousePicSize, isnull(p1.ParamValueName, '') AS PattenName,
        CASE WHEN isnull(b.BuildingArea, 0) = 0 THEN 0 ELSE convert(decimal(18,2), b.TotalSum / b.BuildingArea) END AS BuildingPrice,
        isnull((SELECT TOP 1 ps.SaleMode FROM Sales_PriceScheme ps WITH(NOLOCK)
                WHERE ps.SchemeStatus = 3 AND (ps.HouseID = a.ID OR a.AncestorID LIKE '%|' + convert(varchar(20), ps.HouseID) + '|%') ORDER BY ps.ID DESC), 0) AS SaleMode,
        isnull(c.ID, 0) AS ContractId, b.*
    FROM CRM_HouseInfo a WITH(NOLOCK)
    INNER JOIN CRM_RoomInfo b WITH(NOLOCK) ON b.HouseID = a.ID
    LEFT JOIN CRM_HouseInfo fl WITH(NOLOCK) ON fl.ID = a.ParentID
    LEFT JOIN System_File ff WITH(NOLOCK) ON ff.FileID = fl.ImageFileID
    LEFT JOIN CRM_RoomDetail d WITH(NOLOCK) ON d.ID = b.RoomDetailID
    LEFT JOIN System_File hf WITH(NOLOCK) ON hf.FileID = convert(varchar(50), d.PattenGraph)
    LEFT JOIN System_ParamValue p1 WITH(NOLOCK) ON p1.ParamTypeID = '1019' AND p1.ParamValue = b.HouseType
    LEFT JOIN Sales_Contract c WITH(NOLOCK) ON c.HouseID = a.ID AND c.IsCanceled = 0 AND c.BStatus = 0
    WHERE a.ID = @HouseID
    ORDER BY hf.ID
GO

-- 房态变更记录，最近的在前
CREATE PROCEDURE Sales_SalesMap_GetHouseChangeList @HouseID int, @UserID int
AS
    SELECT a.SubjectCode, a.OldHouseStatus, a.NowHouseStatus, a.OpDate, isnull(u.UserName, '') AS UserName, isnull(a.Remark, '') AS Remark
    FROM Sales_SalesMap_HouseStatusChange a
    LEFT JOIN System_Users u WITH(NOLOCK) ON u.UserID = a.OpUserID
    WHERE a.HouseID = @HouseID
    ORDER BY a.OpDate DESC, a.ID DESC
GO

-- ===== Sales.Contract's search, add and modify =====

-- 签约查询：结果列 ID, ContractDate, CustomerID, CustomerName, HouseName, SalesArea, HouseSignPrice, ActualChargeSum, PaidSum,
-- Commission(外部经纪人 @OutBrokerID 在该签约上的佣金)、ContractUserName, IsSubmitCheckName；只含用户可操作项目(CRM_OperatorHouse)的签约。
-- @SearchSource 收而不用：唯一调用处(018 Business.ContractSearch)传 0(不限)；ESearchResource 的逾期未交首付、逾期未交清房款
-- 由移动端送 Sales_MobileContract_Search，没有文件给出其数值所指的签约(逾期如何算)
CREATE PROCEDURE Sales_Contract_Search @HouseName varchar(100), @CustomerName varchar(100), @BeginContractDate varchar(10), @EndContractDate varchar(10),
    @BeginDate varchar(10), @EndDate varchar(10), @IsSubmitCheck varchar(50), @IsCanceled varchar(50), @BStatus varchar(50), @SearchSource tinyint,
    @IsHasFile tinyint, @OutBrokerID bigint, @CustomerID bigint, @UserID int
AS
    SELECT a.ID, a.ContractDate, a.CustomerID, isnull(j.CustomerName, '') AS CustomerName, isnull(f.HouseName, '') AS HouseName, a.SalesArea, a.HouseSignPrice,
        a.ActualChargeSum, a.PaidSum,
        (SELECT sum(s.BrokerageKHTZ + s.BrokerageJFYF) FROM Sales_Brokerage_BrokerStruggle s WITH(NOLOCK) WHERE s.ContractID = a.ID AND (@OutBrokerID = 0 OR s.BrokerID = @OutBrokerID)) AS Commission,
        isnull(d.UserName, '') AS ContractUserName, dbo.Get_SubmitCheckName(a.IsSubmitCheck, 1) AS IsSubmitCheckName
    FROM Sales_Contract a WITH(NOLOCK)
    LEFT JOIN Crm_HouseInfo f WITH(NOLOCK) ON f.ID = a.HouseID
    LEFT JOIN Wygl_Tenement_CustomerInfo j WITH(NOLOCK) ON j.ID = a.CustomerID
    LEFT JOIN System_Users d WITH(NOLOCK) ON d.UserID = a.ContractUserID
    WHERE EXISTS(SELECT 1 FROM CRM_OperatorHouse o WITH(NOLOCK) WHERE o.OperatorCode = convert(varchar(20), @UserID) AND o.HouseID = a.PrecinctID)
        AND (isnull(@HouseName, '') = '' OR f.HouseName LIKE '%' + @HouseName + '%')
        AND (isnull(@CustomerName, '') = '' OR j.CustomerName LIKE '%' + @CustomerName + '%')
        AND (isnull(@BeginContractDate, '') = '' OR a.ContractDate >= @BeginContractDate)
        AND (isnull(@EndContractDate, '') = '' OR a.ContractDate < dateadd(day, 1, convert(datetime, @EndContractDate)))
        AND (isnull(@BeginDate, '') = '' OR a.OpDate >= @BeginDate)
        AND (isnull(@EndDate, '') = '' OR a.OpDate < dateadd(day, 1, convert(datetime, @EndDate)))
        AND (isnull(@IsSubmitCheck, '') = '' OR charindex(',' + convert(varchar(10), a.IsSubmitCheck) + ',', ',' + @IsSubmitCheck + ',') > 0)
        AND (isnull(@IsCanceled, '') = '' OR charindex(',' + convert(varchar(10), a.IsCanceled) + ',', ',' + @IsCanceled + ',') > 0)
        AND (isnull(@BStatus, '') = '' OR charindex(',' + convert(varchar(10), a.BStatus) + ',', ',' + @BStatus + ',') > 0)
        AND (isnull(@IsHasFile, 0) = 0 OR isnull(a.ContractFileID, 0) > 0)
        AND (isnull(@OutBrokerID, 0) = 0 OR EXISTS(SELECT 1 FROM Sales_Brokerage_BrokerStruggle s WITH(NOLOCK) WHERE s.ContractID = a.ID AND s.BrokerID = @OutBrokerID))
        AND (isnull(@CustomerID, 0) <= 0 OR a.CustomerID = @CustomerID)
    ORDER BY a.ContractDate DESC, a.ID DESC
GO

-- 签约的其他签约人(MoreCustomerInfo：每人 "客户ID∝姓名∝证件类型∝证件号∝性别∝生日∝固话∝手机∝0∝地址∝邮编"，以 ∮ 分隔)写入 Sales_ContractCustomer；
-- 客户ID 为 0 者先建客户(Wygl_Tenement_CustomerInfo、Wygl_Tenement_IndividualInfo)
CREATE PROCEDURE Sales_Contract_SaveCustomer @ContractID bigint, @CustomerID bigint, @CustomerName varchar(200), @IDType varchar(2), @IDNumber varchar(100),
    @Gender char(1), @Birthday varchar(10), @MobilePhone varchar(100), @PostCode varchar(50)
AS
BEGIN
    IF isnull(@CustomerID, 0) = 0
    BEGIN
        INSERT INTO Wygl_Tenement_CustomerInfo (CustomerName) VALUES (@CustomerName)
        SET @CustomerID = SCOPE_IDENTITY()
        INSERT INTO Wygl_Tenement_IndividualInfo (CustomerID, CustomerSurName, CustomerFirstName, IDType, IDNumber, Gender, Birthday, MobilePhone, PostCode)
        VALUES (@CustomerID, substring(@CustomerName, 1, 1), substring(@CustomerName, 2, 200), @IDType, @IDNumber, @Gender, nullif(@Birthday, ''), @MobilePhone, @PostCode)
    END
    INSERT INTO Sales_ContractCustomer (ContractID, CustomerID) VALUES (@ContractID, @CustomerID)
    RETURN @CustomerID
END
GO

-- 签约的签约人与应收款：先清后写。应收款按 MobileSales.GetContractShouldChargeList 的类别：分期(5，InstallmentInfo "金额∝日期" 以 ∮ 分隔，依次为第 1..n 期)、
-- 按揭时首付(3)、按揭银行(4)、按揭单位(7)，否则全款(6)
CREATE PROCEDURE Sales_Contract_SaveDetail @ContractID bigint, @CustomerID bigint, @CustomerName varchar(200), @IDType varchar(2), @IDNumber varchar(100),
    @Gender char(1), @Birthday varchar(10), @MobilePhone varchar(100), @PostCode varchar(50), @MoreCustomerInfo varchar(4000),
    @ShouldChargeDate varchar(10), @FirstChargeSum decimal(18,2), @MortgageChargeSum decimal(18,2), @MortgageBankShouldChargeDate varchar(10),
    @MortgageUnitChargeSum decimal(18,2), @MortgageUnitShouldChargeDate varchar(10), @InstallmentInfo varchar(4000), @MainCustomerID bigint OUTPUT
AS
BEGIN
    DECLARE @Item varchar(4000), @Rest varchar(4000), @Periods int
    DECLARE @F1 varchar(100), @F2 varchar(200), @F3 varchar(10), @F4 varchar(100), @F5 varchar(10), @F6 varchar(10), @F8 varchar(100), @F11 varchar(50)
    DELETE FROM Sales_ContractCustomer WHERE ContractID = @ContractID
    EXEC @MainCustomerID = Sales_Contract_SaveCustomer @ContractID, @CustomerID, @CustomerName, @IDType, @IDNumber, @Gender, @Birthday, @MobilePhone, @PostCode
    SET @Rest = isnull(@MoreCustomerInfo, '')
    WHILE len(@Rest) > 0
    BEGIN
        SET @Item = CASE WHEN charindex(N'∮', @Rest) > 0 THEN left(@Rest, charindex(N'∮', @Rest) - 1) ELSE @Rest END
        SET @Rest = CASE WHEN charindex(N'∮', @Rest) > 0 THEN substring(@Rest, charindex(N'∮', @Rest) + 1, 4000) ELSE '' END
        SELECT @F1 = max(CASE WHEN n = 1 THEN v END), @F2 = max(CASE WHEN n = 2 THEN v END), @F3 = max(CASE WHEN n = 3 THEN v END),
            @F4 = max(CASE WHEN n = 4 THEN v END), @F5 = max(CASE WHEN n = 5 THEN v END), @F6 = max(CASE WHEN n = 6 THEN v END),
            @F8 = max(CASE WHEN n = 8 THEN v END), @F11 = max(CASE WHEN n = 11 THEN v END)
        FROM (SELECT row_number() OVER (ORDER BY (SELECT 1)) AS n, x.i.value('.', 'varchar(200)') AS v
              FROM (SELECT convert(xml, '<i>' + replace((SELECT @Item FOR XML PATH('')), N'∝', '</i><i>') + '</i>') AS doc) t
              CROSS APPLY t.doc.nodes('/i') x(i)) s
        EXEC Sales_Contract_SaveCustomer @ContractID, @F1, @F2, @F3, @F4, @F5, @F6, @F8, @F11
    END

    DELETE FROM Sales_Charge_ShouldChargeDetail WHERE ContractID = @ContractID AND ContractID > 0
    IF isnull(@InstallmentInfo, '') <> ''
    BEGIN
        SET @Rest = @InstallmentInfo
        SET @Periods = 0
        WHILE len(@Rest) > 0
        BEGIN
            SET @Item = CASE WHEN charindex(N'∮', @Rest) > 0 THEN left(@Rest, charindex(N'∮', @Rest) - 1) ELSE @Rest END
            SET @Rest = CASE WHEN charindex(N'∮', @Rest) > 0 THEN substring(@Rest, charindex(N'∮', @Rest) + 1, 4000) ELSE '' END
            SET @Periods = @Periods + 1
            INSERT INTO Sales_Charge_ShouldChargeDetail (ContractID, ChargeType, Periods, ShouldChargeSum, ShouldPaidDate)
            VALUES (@ContractID, '5', @Periods, convert(decimal(18,2), left(@Item, charindex(N'∝', @Item) - 1)), nullif(substring(@Item, charindex(N'∝', @Item) + 1, 10), ''))
        END
    END
    ELSE IF isnull(@MortgageChargeSum, 0) > 0 OR isnull(@MortgageUnitChargeSum, 0) > 0
    BEGIN
        INSERT INTO Sales_Charge_ShouldChargeDetail (ContractID, ChargeType, Periods, ShouldChargeSum, ShouldPaidDate)
        VALUES (@ContractID, '3', 0, @FirstChargeSum, nullif(@ShouldChargeDate, ''))
        IF isnull(@MortgageChargeSum, 0) > 0
            INSERT INTO Sales_Charge_ShouldChargeDetail (ContractID, ChargeType, Periods, ShouldChargeSum, ShouldPaidDate)
            VALUES (@ContractID, '4', 0, @MortgageChargeSum, nullif(@MortgageBankShouldChargeDate, ''))
        IF isnull(@MortgageUnitChargeSum, 0) > 0
            INSERT INTO Sales_Charge_ShouldChargeDetail (ContractID, ChargeType, Periods, ShouldChargeSum, ShouldPaidDate)
            VALUES (@ContractID, '7', 0, @MortgageUnitChargeSum, nullif(@MortgageUnitShouldChargeDate, ''))
    END
    ELSE
        INSERT INTO Sales_Charge_ShouldChargeDetail (ContractID, ChargeType, Periods, ShouldChargeSum, ShouldPaidDate)
        VALUES (@ContractID, '6', 0, @FirstChargeSum, nullif(@ShouldChargeDate, ''))
END
GO

-- 签约新增：房间已有有效签约时拒绝；否则写签约、签约人、应收款，房间房态改为签约(第 5 位，清未售至预定各位)并记房态变更；结果 "签约ID|说明"。
-- 签约人的固话、手机、地址写入其在本项目的客户线索(Sales_CustomerClue 的 CustomerHPhone、CustomerMPhone、CustomerAddr，Reserve、SmallReserve、Obligate、Contract 的读处同此关联)。
-- @MobilePhone2、@MobilePhone3、@TodayChargeSum 收而不存：没有首版文件给出其列(线索的 CustomerMPhone2 存明文，这里收的是加密后的号码)
CREATE PROCEDURE Sales_Contract_Add @ReserveID bigint, @SmallReserveID bigint, @ObligateID bigint, @HouseID bigint, @ContractUserID bigint,
    @OtherContractUserID bigint, @ThirdContractUserID bigint, @CustomerID bigint, @SalesArea decimal(18,4), @HousePrice decimal(18,4), @ChargeSum decimal(18,2),
    @TodayChargeSum decimal(18,2), @ContractRate decimal(18,4), @OtherContractRate decimal(18,4), @ThirdContractRate decimal(18,4), @DiscountRate decimal(18,4),
    @DiscountRateMoney decimal(18,2), @DiscountSpecial decimal(18,2), @Discount decimal(18,2), @HouseSignPrice decimal(18,4), @InSideSignPrice decimal(18,4),
    @ActualChargeSum decimal(18,2), @InitActualChargeSum decimal(18,2), @FirstChargeSum decimal(18,2), @MortgageChargeSum decimal(18,2),
    @MortgageUnitChargeSum decimal(18,2), @IsBackup tinyint, @ContractType tinyint, @IsSubmitCheck tinyint, @IsFromMobile tinyint, @ContractDate varchar(10),
    @ShouldChargeDate varchar(10), @MortgageBankShouldChargeDate varchar(10), @MortgageUnitShouldChargeDate varchar(10), @AllShouldChargeDate varchar(10),
    @Birthday varchar(10), @PaidType varchar(20), @BargainType varchar(20), @DiscountRemark varchar(500), @Remark varchar(1000), @CustomerName varchar(200),
    @IDType varchar(2), @IDNumber varchar(100), @Gender char(1), @HomePhone varchar(100), @MailAddress varchar(200), @PostCode varchar(50),
    @MobilePhone varchar(100), @MobilePhone2 varchar(100), @MobilePhone3 varchar(100), @MoreCustomerInfo varchar(4000), @InstallmentInfo varchar(4000), @UserID bigint
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @ID bigint, @PrecinctID bigint, @OldHouseStatus varchar(10), @MainCustomerID bigint
    IF EXISTS(SELECT 1 FROM Sales_Contract WHERE HouseID = @HouseID AND IsCanceled = 0 AND BStatus <> 2)
    BEGIN
        SELECT '-1|该房间已签约'
        RETURN
    END
    SELECT @PrecinctID = PrecinctID, @OldHouseStatus = HouseStatus FROM CRM_RoomInfo WHERE HouseID = @HouseID
    BEGIN TRAN
    INSERT INTO Sales_Contract (ReserveID, SmallReserveID, ObligateID, PrecinctID, HouseID, CustomerID, SalesArea, HousePrice, ChargeSum,
        ContractUserID, OtherContractUserID, ThirdContractUserID, ContractRate, OtherContractRate, ThirdContractRate, ContractDate,
        DiscountRate, DiscountRateMoney, DiscountSpecial, Discount, DiscountRemark, HouseSignPrice, InSideSignPrice, ActualChargeSum, InitActualChargeSum,
        PaidType, BargainType, Remark, IsBackup, ContractType, IsSubmitCheck, ShouldChargeDate, FirstChargeSum, MortgageChargeSum, MortgageUnitChargeSum,
        MortgageBankShouldChargeDate, MortgageUnitShouldChargeDate, AllShouldChargeDate, IsFromMobile, IsCanceled, BStatus, OpUserId, OpDate)
    VALUES (@ReserveID, @SmallReserveID, @ObligateID, @PrecinctID, @HouseID, @CustomerID, @SalesArea, @HousePrice, @ChargeSum,
        @ContractUserID, @OtherContractUserID, @ThirdContractUserID, @ContractRate, @OtherContractRate, @ThirdContractRate, nullif(@ContractDate, ''),
        @DiscountRate, @DiscountRateMoney, @DiscountSpecial, @Discount, @DiscountRemark, @HouseSignPrice, @InSideSignPrice, @ActualChargeSum, @InitActualChargeSum,
        @PaidType, @BargainType, @Remark, @IsBackup, @ContractType, @IsSubmitCheck, nullif(@ShouldChargeDate, ''), @FirstChargeSum, @MortgageChargeSum, @MortgageUnitChargeSum,
        nullif(@MortgageBankShouldChargeDate, ''), nullif(@MortgageUnitShouldChargeDate, ''), nullif(@AllShouldChargeDate, ''), @IsFromMobile, 0, 0, @UserID, getdate())
    SET @ID = SCOPE_IDENTITY()
    EXEC Sales_Contract_SaveDetail @ID, @CustomerID, @CustomerName, @IDType, @IDNumber, @Gender, @Birthday, @MobilePhone, @PostCode, @MoreCustomerInfo,
        @ShouldChargeDate, @FirstChargeSum, @MortgageChargeSum, @MortgageBankShouldChargeDate, @MortgageUnitChargeSum, @MortgageUnitShouldChargeDate,
        @InstallmentInfo, @MainCustomerID OUTPUT
    UPDATE Sales_Contract SET CustomerID = @MainCustomerID WHERE ID = @ID
    UPDATE Sales_CustomerClue SET CustomerHPhone = @HomePhone, CustomerMPhone = @MobilePhone, CustomerAddr = @MailAddress
    WHERE CustomerID = @MainCustomerID AND PrecinctID = @PrecinctID
    UPDATE CRM_RoomInfo SET HouseStatus = stuff(stuff(isnull(HouseStatus, '0000000000'), 1, 4, '0000'), 5, 1, '1') WHERE HouseID = @HouseID
    INSERT INTO Sales_SalesMap_HouseStatusChange (HouseID, SubjectCode, OldHouseStatus, NowHouseStatus, OpDate, OpUserID, Remark)
    SELECT @HouseID, N'签约', @OldHouseStatus, HouseStatus, getdate(), @UserID, @Remark FROM CRM_RoomInfo WHERE HouseID = @HouseID
    COMMIT
    SELECT convert(varchar(20), @ID) + N'|保存成功'
END
GO

-- 签约修改：签约不存在或已作废时拒绝；否则改签约并重写签约人、应收款，签约人的固话、手机、地址同签约新增写入客户线索；结果 "签约ID|说明"。
-- @MobilePhone2、@MobilePhone3、@TodayChargeSum 同签约新增，收而不存
CREATE PROCEDURE Sales_Contract_Modify @ID bigint, @HouseID bigint, @ContractUserID bigint, @OtherContractUserID bigint, @ThirdContractUserID bigint,
    @CustomerID bigint, @SalesArea decimal(18,4), @HousePrice decimal(18,4), @ChargeSum decimal(18,2), @TodayChargeSum decimal(18,2), @ContractRate decimal(18,4),
    @OtherContractRate decimal(18,4), @ThirdContractRate decimal(18,4), @DiscountRate decimal(18,4), @DiscountRateMoney decimal(18,2), @DiscountSpecial decimal(18,2),
    @Discount decimal(18,2), @HouseSignPrice decimal(18,4), @InSideSignPrice decimal(18,4), @ActualChargeSum decimal(18,2), @InitActualChargeSum decimal(18,2),
    @FirstChargeSum decimal(18,2), @MortgageChargeSum decimal(18,2), @MortgageUnitChargeSum decimal(18,2), @IsBackup tinyint, @ContractType tinyint,
    @IsSubmitCheck tinyint, @IsFromMobile tinyint, @ContractDate varchar(10), @ShouldChargeDate varchar(10), @MortgageBankShouldChargeDate varchar(10),
    @MortgageUnitShouldChargeDate varchar(10), @AllShouldChargeDate varchar(10), @Birthday varchar(10), @PaidType varchar(20), @BargainType varchar(20),
    @DiscountRemark varchar(500), @Remark varchar(1000), @CustomerName varchar(200), @IDType varchar(2), @IDNumber varchar(100), @Gender char(1),
    @HomePhone varchar(100), @MailAddress varchar(200), @PostCode varchar(50), @MobilePhone varchar(100), @MobilePhone2 varchar(100), @MobilePhone3 varchar(100),
    @MoreCustomerInfo varchar(4000), @InstallmentInfo varchar(4000), @UserID bigint
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @MainCustomerID bigint
    IF NOT EXISTS(SELECT 1 FROM Sales_Contract WHERE ID = @ID AND IsCanceled = 0)
    BEGIN
        SELECT '-1|签约不存在或已作废'
        RETURN
    END
    BEGIN TRAN
    UPDATE Sales_Contract SET SalesArea = @SalesArea, HousePrice = @HousePrice, ChargeSum = @ChargeSum, ContractUserID = @ContractUserID,
        OtherContractUserID = @OtherContractUserID, ThirdContractUserID = @ThirdContractUserID, ContractRate = @ContractRate, OtherContractRate = @OtherContractRate,
        ThirdContractRate = @ThirdContractRate, ContractDate = nullif(@ContractDate, ''), DiscountRate = @DiscountRate, DiscountRateMoney = @DiscountRateMoney,
        DiscountSpecial = @DiscountSpecial, Discount = @Discount, DiscountRemark = @DiscountRemark, HouseSignPrice = @HouseSignPrice, InSideSignPrice = @InSideSignPrice,
        ActualChargeSum = @ActualChargeSum, InitActualChargeSum = @InitActualChargeSum, PaidType = @PaidType, BargainType = @BargainType, Remark = @Remark,
        IsBackup = @IsBackup, ContractType = @ContractType, IsSubmitCheck = @IsSubmitCheck, ShouldChargeDate = nullif(@ShouldChargeDate, ''),
        FirstChargeSum = @FirstChargeSum, MortgageChargeSum = @MortgageChargeSum, MortgageUnitChargeSum = @MortgageUnitChargeSum,
        MortgageBankShouldChargeDate = nullif(@MortgageBankShouldChargeDate, ''), MortgageUnitShouldChargeDate = nullif(@MortgageUnitShouldChargeDate, ''),
        AllShouldChargeDate = nullif(@AllShouldChargeDate, ''), IsFromMobile = @IsFromMobile, OpUserId = @UserID, OpDate = getdate()
    WHERE ID = @ID
    EXEC Sales_Contract_SaveDetail @ID, @CustomerID, @CustomerName, @IDType, @IDNumber, @Gender, @Birthday, @MobilePhone, @PostCode, @MoreCustomerInfo,
        @ShouldChargeDate, @FirstChargeSum, @MortgageChargeSum, @MortgageBankShouldChargeDate, @MortgageUnitChargeSum, @MortgageUnitShouldChargeDate,
        @InstallmentInfo, @MainCustomerID OUTPUT
    UPDATE Sales_Contract SET CustomerID = @MainCustomerID WHERE ID = @ID
    UPDATE Sales_CustomerClue SET CustomerHPhone = @HomePhone, CustomerMPhone = @MobilePhone, CustomerAddr = @MailAddress
    WHERE CustomerID = @MainCustomerID AND PrecinctID = (SELECT PrecinctID FROM Sales_Contract WHERE ID = @ID)
    COMMIT
    SELECT convert(varchar(20), @ID) + N'|修改成功'
END
GO
