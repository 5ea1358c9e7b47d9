/*
 * Data access for the mobile sales map: projects, rooms, reserves, view logs and sales
 * permissions. Most methods run a stored procedure through RunTable, and a few build SQL inline
 * and use QueryTable; both throw an Exception carrying the ReturnCode's Summary when the code is
 * negative. GetSpecialPermission, AddViewLog and AddReserve report failure through their return
 * value instead. Room-status handling is a chain: ToRoomStatus turns a flag string into a status
 * name, and BllPrefix maps that name to a Sales_ table and column prefix. GetHouseDetailBllInfo
 * uses the prefix to pick a table, and the GetBll*Id readers use it to pick columns from
 * GetHouseRoomTable rows. The class holds no fields; each call builds its own parameter list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using COSystemLib;
using COSystemLib.Base;
using System.Data.SqlClient;

namespace ObteLix.Sales.SalesMap
{
    /// <summary>
    /// 销控地图数据访问：移动端销售模块(项目、房源、预定、浏览记录、销售权限)读写库。
    /// 各方法调用同名的存储过程 Sales_SalesMap_方法名(其正文在 003_ObteLixSales/ObteLixSales.sql)；自带 SQL 的方法(城市导航、房态颜色、房间树、房间业务单)除外。
    /// </summary>
    public class SalesMapDao
    {
        /// <summary>
        /// Only a negative Code counts as failure. Zero or positive codes return the filled table,
        /// even if it has no rows.
        /// </summary>
        private DataTable RunTable(string procedure, ParameterList pl)
        {
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc(procedure, pl, dt);
            if (rc.Code < 0)
            {
                throw new Exception(rc.Summary);
            }
            return dt;
        }

        /// <summary>
        /// A shortcut for procedures that take a single Int parameter.
        /// </summary>
        private DataTable RunTable(string procedure, string name, int value)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter(name, SqlDbType.Int, 4, value);
            return RunTable(procedure, pl);
        }

        /// <summary>
        /// The same failure rule as RunTable, applied to inline SQL.
        /// </summary>
        private DataTable QueryTable(string sql, ParameterList pl)
        {
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.Query(sql, pl, dt);
            if (rc.Code < 0)
            {
                throw new Exception(rc.Summary);
            }
            return dt;
        }

        /// <summary>
        /// 特殊角色类型：0物管，1内勤
        /// </summary>
        public int GetSpecialPermission(int userId)
        {
            // 每个登录后的请求都取一次：取不到(库连不上)时按无特殊角色(0)处理，请求照常进入接口方法
            DataTable dt = new DataTable();
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.Int, 4, userId);
            // Both the call must succeed and a row must come back. Only the first cell of the
            // first row is read; any other outcome falls through to 0.
            if (DataSource.RunProc("Sales_SalesMap_GetSpecialPermission", pl, dt).Code >= 0 && dt.Rows.Count > 0)
            {
                return PublicFuction.CNullToInt(dt.Rows[0][0]);
            }
            return 0;
        }

        /// <summary>
        /// 添加浏览记录，viewType：0项目，1房间
        /// </summary>
        public bool AddViewLog(int houseId, int viewType, int userId)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@HouseID", SqlDbType.Int, 4, houseId);
            pl.addParameter("@ViewType", SqlDbType.Int, 4, viewType);
            pl.addParameter("@UserID", SqlDbType.Int, 4, userId);
            // No result table is read. A negative Code becomes false instead of an exception, so a
            // logging failure never stops the caller.
            ReturnCode rc = DataSource.RunProc("Sales_SalesMap_AddViewLog", pl);
            return rc.Code >= 0;
        }

        public bool IsExistsIpad(string udid)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@UDID", SqlDbType.VarChar, 100, udid);
            // Any row at all means the device UDID is known. A failed call throws rather than
            // returning false.
            return RunTable("Sales_SalesMap_IsExistsIpad", pl).Rows.Count > 0;
        }

        /// <summary>
        /// 菜单下的销售菜单(MenuID, MenuName)
        /// </summary>
        public DataTable GetSalesMenuDt(string parentMenuId)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ParentMenuID", SqlDbType.VarChar, 50, parentMenuId);
            return RunTable("Sales_SalesMap_GetSalesMenuDt", pl);
        }

        /// <summary>
        /// 用户在项目上对各销售菜单的权限：MenuID -> "1"有权限/"0"无权限
        /// </summary>
        public Dictionary<string, string> GetSalesControlPermission(string parentMenuId, int userId, string projectIds)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ParentMenuID", SqlDbType.VarChar, 50, parentMenuId);
            pl.addParameter("@UserID", SqlDbType.Int, 4, userId);
            // The project IDs travel as one VarChar(8000) string, so the whole list must fit
            // within 8000 characters.
            pl.addParameter("@ProjectIDs", SqlDbType.VarChar, 8000, projectIds);
            DataTable dt = RunTable("Sales_SalesMap_GetSalesControlPermission", pl);
            Dictionary<string, string> dic = new Dictionary<string, string>();
            foreach (DataRow row in dt.Rows)
            {
                // Columns are read by position: the first is the MenuID and the second the flag.
                // If a MenuID appears twice, the later row wins.
                dic[PublicFuction.CNullToStr(row[0])] = PublicFuction.CNullToStr(row[1]);
            }
            return dic;
        }

        public DataTable GetFloorOrHousePic(int houseId, int typeId)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@HouseID", SqlDbType.Int, 4, houseId);
            pl.addParameter("@TypeID", SqlDbType.Int, 4, typeId);
            return RunTable("Sales_SalesMap_GetFloorOrHousePic", pl);
        }

        public DataTable GetProjectIntroduction(int projectId)
        {
            // Uses the single-parameter shortcut with @ProjectID as an Int.
            return RunTable("Sales_SalesMap_GetProjectIntroduction", "@ProjectID", projectId);
        }

        public DataTable GetCategoryInfo(int projectId, string categoryName)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ProjectID", SqlDbType.Int, 4, projectId);
            pl.addParameter("@CategoryName", SqlDbType.VarChar, 100, categoryName);
            return RunTable("Sales_SalesMap_GetCategoryInfo", pl);
        }

        public DataTable CustomerClueSearch(int projectId, string customerName, string idNumber, string mobilePhone)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ProjectID", SqlDbType.Int, 4, projectId);
            pl.addParameter("@CustomerName", SqlDbType.VarChar, 100, customerName);
            pl.addParameter("@IDNumber", SqlDbType.VarChar, 50, idNumber);
            // The phone is encrypted with EncryptPhoneForSales before searching, the same
            // encryption ContractParameters applies to mobile numbers on save. The phone columns
            // of the result are decrypted on the way out.
            pl.addParameter("@MobilePhone", SqlDbType.VarChar, 100, new WyglClass.Tenement.CustomerInfo().EncryptPhoneForSales(mobilePhone));
            return new WyglClass.Tenement.CustomerInfo().DecryptPhoneForSales(RunTable("Sales_SalesMap_CustomerClueSearch", pl));
        }

        /// <summary>The project (楼盘) with that ID, with its city, prices and sales details.</summary>
        public DataTable GetProjectsByID(long id)
        {
            ParameterList pl = new ParameterList();
            // The ID is passed as BigInt, unlike the Int IDs used by most other methods here.
            pl.addParameter("@ID", SqlDbType.BigInt, 8, id);
            return RunTable("Sales_SalesMap_GetProjectsByID", pl);
        }

        /// <summary>
        /// 销售可看区域内的项目(分页)；projectCount 为总数
        /// </summary>
        public DataTable GetProjectsByCondition(int projectId, string projectName, int cityId, string cityName, int kind, string areaName, string branchCompany,
            int userId, out int projectCount, int pageSize, int pageIndex)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ProjectID", SqlDbType.Int, 4, projectId);
            pl.addParameter("@ProjectName", SqlDbType.NVarChar, 200, projectName);
            pl.addParameter("@CityID", SqlDbType.Int, 4, cityId);
            pl.addParameter("@CityName", SqlDbType.NVarChar, 100, cityName);
            pl.addParameter("@Kind", SqlDbType.Int, 4, kind);
            pl.addParameter("@AreaName", SqlDbType.NVarChar, 100, areaName);
            pl.addParameter("@BranchCompany", SqlDbType.NVarChar, 200, branchCompany);
            pl.addParameter("@UserID", SqlDbType.Int, 4, userId);
            pl.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            pl.addParameter("@PageIndex", SqlDbType.Int, 4, pageIndex);
            // The output parameter is created with value 0 and filled by the procedure. Its Value
            // can only be read after RunTable has executed.
            SqlParameter count = pl.addParameter("@ProjectCount", SqlDbType.Int, 4, 0, ParameterDirection.Output);
            // This overload calls Sales_SalesMap_GetProjectsByAreaRight, not a procedure named
            // after the method. It is the area-rights version of the project list.
            DataTable dt = RunTable("Sales_SalesMap_GetProjectsByAreaRight", pl);
            // Read after the call. If RunTable throws, projectCount is never assigned, because the
            // exception leaves the method first.
            projectCount = PublicFuction.CNullToInt(count.Value);
            return dt;
        }

        /// <summary>
        /// 项目列表(分页)；kind 大于 0 时只取 lastUpdateTime 之后变化的(带 MaxTimeStamp 列)
        /// </summary>
        public DataTable GetProjectsByCondition(int cityId, string cityName, string areaName, string projectCatagory, string projectName, string branchCompany,
            out int projectCount, int userId, string salesPrice, int projectId, string area, string branch, long lastUpdateTime, long rowCount, int kind,
            int pageSize, int pageIndex)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@CityID", SqlDbType.Int, 4, cityId);
            pl.addParameter("@CityName", SqlDbType.NVarChar, 100, cityName);
            // The newer argument wins whenever it is not null. Because ?? tests only for null,
            // area "" with areaName "X" sends "" and discards "X". Branch and branchCompany work
            // the same way.
            pl.addParameter("@AreaName", SqlDbType.NVarChar, 100, area ?? areaName);
            pl.addParameter("@ProjectCatagory", SqlDbType.NVarChar, 100, projectCatagory);
            pl.addParameter("@ProjectName", SqlDbType.NVarChar, 200, projectName);
            pl.addParameter("@BranchCompany", SqlDbType.NVarChar, 200, branch ?? branchCompany);
            pl.addParameter("@UserID", SqlDbType.Int, 4, userId);
            pl.addParameter("@SalesPrice", SqlDbType.VarChar, 100, salesPrice);
            pl.addParameter("@ProjectID", SqlDbType.Int, 4, projectId);
            // The last update time and row count are passed as BigInt and only take part when kind
            // is above 0.
            pl.addParameter("@LastUpdateTime", SqlDbType.BigInt, 8, lastUpdateTime);
            pl.addParameter("@RowCount", SqlDbType.BigInt, 8, rowCount);
            pl.addParameter("@Kind", SqlDbType.Int, 4, kind);
            pl.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            pl.addParameter("@PageIndex", SqlDbType.Int, 4, pageIndex);
            // As in the other overload, the count is read from the output parameter after the
            // procedure has run.
            SqlParameter count = pl.addParameter("@ProjectCount", SqlDbType.Int, 4, 0, ParameterDirection.Output);
            DataTable dt = RunTable("Sales_SalesMap_GetProjectsByCondition", pl);
            projectCount = PublicFuction.CNullToInt(count.Value);
            return dt;
        }

        /// <summary>
        /// 最近浏览：mode 0 为项目，mode 1 为项目(houseId)下的房间
        /// </summary>
        public DataTable GetRecentViewData(int mode, int houseId, int userId)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@Mode", SqlDbType.Int, 4, mode);
            pl.addParameter("@HouseID", SqlDbType.Int, 4, houseId);
            pl.addParameter("@UserID", SqlDbType.Int, 4, userId);
            return RunTable("Sales_SalesMap_GetRecentViewData", pl);
        }

        /// <summary>
        /// 城市导航：各城市(ID, CityName, ParentID)及公司名称(CompanyName)
        /// </summary>
        public DataTable GetCityGuide()
        {
            DataTable dt = new DataTable();
            // The query has no join condition, so each city row is paired with every
            // System_Company row. With one company row there is one row per city, ordered by
            // AncestorName. No parameters are needed, so null is passed.
            ReturnCode rc = DataSource.Query("select a.ID,a.CityName,a.ParentID,d.CompanyName from Sales_ProjectCity a,System_Company d order by a.AncestorName", null, dt);
            if (rc.Code < 0)
            {
                throw new Exception(rc.Summary);
            }
            return dt;
        }

        /// <summary>
        /// 楼盘认筹：Code 大于 0 为成功，否则 Summary 为拒绝原因
        /// </summary>
        public ReturnCode AddReserve(int houseId, string customerName, string idNumber, int reserveUserId, string statusName, int bllId)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@HouseID", SqlDbType.Int, 4, houseId);
            pl.addParameter("@CustomerName", SqlDbType.NVarChar, 100, customerName);
            pl.addParameter("@IDNumber", SqlDbType.VarChar, 50, idNumber);
            pl.addParameter("@ReserveUserID", SqlDbType.Int, 4, reserveUserId);
            pl.addParameter("@StatusName", SqlDbType.NVarChar, 50, statusName);
            pl.addParameter("@BllID", SqlDbType.Int, 4, bllId);
            // The ReturnCode comes back as is, without a throw. The caller must test Code, where
            // greater than 0 means the reserve was taken.
            return DataSource.RunProc("Sales_SalesMap_AddReserve", pl);
        }

        /// <summary>
        /// iPad 沙盘图及其热区：每个热区一行(ProjectLogoImageUrl, PrecinctID, FileSize, TopLeftPoint, DownRightPoint, TargetHouseId, TargetHouseName, ResKind)
        /// </summary>
        public DataTable GetIPadMapInfo(int houseId)
        {
            return RunTable("Sales_SalesMap_GetIPadMapInfo", "@HouseID", houseId);
        }

        /// <summary>
        /// 销售房态颜色：房态名称(ParamValueName) -> 颜色(ParamValue)
        /// </summary>
        public Dictionary<string, string> GetRoomStatusColor(int paramTypeId)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            // Colours come from the system parameter values of paramTypeId. A status name that
            // appears twice keeps its last colour.
            foreach (DataRow row in new COSystemLib.Ado.SystemParamValue().queryParam(paramTypeId).Rows)
            {
                dic[PublicFuction.CNullToStr(row["ParamValueName"])] = PublicFuction.CNullToStr(row["ParamValue"]);
            }
            return dic;
        }

        /// <summary>
        /// 房态对应的业务单列名前缀：销控、保留、小订(认筹)、预定(认购)、签约
        /// </summary>
        private static string BllPrefix(string roomStatus)
        {
            // The older and newer names both map to one table: 小订 and 认筹 to SmallReserve, 预定 and
            // 认购 to Reserve. 未售, 交付, 权证办理 and 暂不可售 fall through to null.
            switch (roomStatus)
            {
                case "销控": return "SaleControl";
                case "保留": return "Obligate";
                case "小订": case "认筹": return "SmallReserve";
                case "预定": case "认购": return "Reserve";
                case "签约": return "Contract";
            }
            return null;
        }

        private static int BllValue(string roomStatus, string suffix, DataTable dt, int row)
        {
            string prefix = BllPrefix(roomStatus);
            // An unknown status, or a table without that column, gives 0 rather than an error.
            // Callers cannot tell "no bill" from "not applicable".
            if (prefix == null || !dt.Columns.Contains(prefix + suffix))
            {
                return 0;
            }
            return PublicFuction.CNullToInt(dt.Rows[row][prefix + suffix]);
        }

        /// <summary>
        /// 房态串(10 位，依次为未售、保留、小订、预定、签约、交付、权证办理、销控)对应的房态名称，销控优先
        /// </summary>
        public string ToRoomStatus(string statusNum)
        {
            // Null or empty input gives "" before any Substring, so it cannot throw.
            if (string.IsNullOrEmpty(statusNum))
            {
                return "";
            }
            // Names are listed from highest priority down, and names[i] is tested at position 7 -
            // i: i = 0 reads position 7 (销控) and i = 7 reads position 0 (未售). For "0101000000",
            // positions 7 to 4 are '0' and position 3 is '1', so SystemReserveName is returned
            // even though 保留 at position 1 is also set. A string shorter than 8 characters makes
            // Substring(7, 1) throw on the first pass.
            string[] names = { "销控", "权证办理", "交付", "签约", ObteLix.Sales.Sales.Sale.SystemReserveName, ObteLix.Sales.Sales.Sale.SystemSmallReserveName, "保留", "未售" };
            for (int i = 0; i < names.Length; i++)
            {
                if (statusNum.Substring(7 - i, 1) == "1")
                {
                    return names[i];
                }
            }
            // No flag set in positions 0 to 7 gives this name, which BllPrefix does not map, so
            // the bill lookups return empty results.
            return "暂不可售";
        }

        /// <summary>
        /// 房间当前房态的业务单(取其 ID)；未售、暂不可售为空表
        /// </summary>
        public DataTable GetBllStatusId(int houseId, string status)
        {
            // Only a second name for GetHouseDetailBllInfo.
            return GetHouseDetailBllInfo(houseId, status);
        }

        /// <summary>
        /// 房间当前业务单的操作人(列 SaleControlUserId, ObligateUserId, SmallReserveUserId, ReserveUserId, ContractUserId)
        /// </summary>
        public int GetBllOperUserId(string roomStatus, DataTable dt, int row)
        {
            // Reads column prefix + "UserId" from the given row of a GetHouseRoomTable result. It
            // returns 0 when the status has no bill.
            return BllValue(roomStatus, "UserId", dt, row);
        }

        /// <summary>
        /// 房间当前业务单的经办置业顾问(列 ...DealUserID)
        /// </summary>
        public int GetBllDealUserId(string roomStatus, DataTable dt, int row)
        {
            // Reads column prefix + "DealUserID" from the row. It returns 0 for an unmapped status
            // or a missing column.
            return BllValue(roomStatus, "DealUserID", dt, row);
        }

        /// <summary>
        /// 房间当前业务单的ID(列 SaleControlId, ObligateId, SmallReserveId, ReserveId, ContractId)
        /// </summary>
        public int GetBllId(string roomStatus, DataTable dt, int row)
        {
            // Reads column prefix + "Id". For 签约 this is ContractId, taken from the active
            // contract c.
            return BllValue(roomStatus, "Id", dt, row);
        }

        /// <summary>
        /// 结点(houseId)本身及其下各级结点与房间的业务单(列同 HouseTree 分期查询)，lastUpdateDateTime 非空时只取其后变化的
        /// </summary>
        public DataTable GetHouseRoomTable(int houseId, string lastUpdateDateTime)
        {
            // The recursive CTE starts at @HouseID and adds children through ParentID, so the node
            // itself and all its descendants come back. SQL Server stops recursion after 100
            // levels by default. Bill columns come from rows that are not cancelled and have
            // BStatus 0, with isnull turning a missing bill into 0. Nodes with IsDelete = 1 are
            // left out.
            string sql = @";with cte as (select ID from CRM_HouseInfo with(nolock) where ID = @HouseID
union all select b.ID from CRM_HouseInfo b with(nolock) inner join cte c on b.ParentID = c.ID)
select a.*,
isnull(b.HouseStatus,'') as HouseStatus,isnull(b.RoomStatus,'') as RoomStatus,isnull(d.CustomerName,'') as [Owner],
isnull(b.FloorSpace,0) as FloorSpace,ISNULL(b.SalesArea,0) as SalesArea,ISNULL(b.ChargeArea,0) as ChargeArea,
ISNULL(b.HousePrice,0) as HousePrice,isnull(b.BelongFloor,0) as BelongFloor,
isnull(b.TotalSum,0) as TotalSum,isnull(c.ID,0) as ContractId,
ISNULL(h1.OpUserId,0) as SaleControlUserId,isnull(h2.OpUserId,0) as ObligateUserId,isnull(h3.OpUserId,0) as SmallReserveUserId,
isnull(h4.OpUserId,0) as ReserveUserId,isnull(h5.OpUserId,0) as ContractUserId,
isnull(h1.SaleControlUserID,0) as SaleControlDealUserID,isnull(h2.ObligateUserID,0) as ObligateDealUserId,isnull(h3.SmallReserveUserID,0) as SmallReserveDealUserID,
isnull(h4.ReserveUserID,0) as ReserveDealUserID,isnull(h5.ContractUserID,0) as ContractDealUserID,
ISNULL(h1.ID,0) as SaleControlId,isnull(h2.ID,0) as ObligateId,isnull(h3.ID,0) as SmallReserveId,isnull(h4.ID,0) as ReserveId,
ISNULL(b.SalesMainHouseID,0) AS SalesMainHouseID,ISNULL(b.SalesRelation,0) AS SalesRelation
from cte x
inner join CRM_HouseInfo a with(nolock) on a.ID = x.ID
left join CRM_RoomInfo b with(nolock) on a.ID = b.HouseID
left join Sales_Contract c with(nolock) on c.HouseID = a.ID and c.IsCanceled = 0 and c.BStatus = 0
left join Wygl_Tenement_CustomerInfo d with(nolock) on d.ID = c.CustomerID
left join Sales_SaleControl h1 with(nolock) on h1.HouseID = b.HouseID and h1.IsCanceled = 0 and h1.BStatus = 0
left join Sales_Obligate h2 with(nolock) on h2.HouseID = b.HouseID and h2.IsCanceled = 0 and h2.BStatus = 0 and h2.IsUnDo = 0
left join Sales_SmallReserve h3 with(nolock) on h3.HouseID = b.HouseID and h3.IsCanceled = 0 and h3.BStatus = 0
left join Sales_Reserve h4 with(nolock) on h4.HouseID = b.HouseID and h4.IsCanceled = 0 and h4.BStatus = 0
left join Sales_Contract h5 with(nolock) on h5.HouseID = b.HouseID and h5.IsCanceled = 0 and h5.BStatus = 0
where isnull(a.IsDelete,0) != 1";
            ParameterList pl = new ParameterList();
            pl.addParameter("@HouseID", SqlDbType.Int, 4, houseId);
            // The date filter is appended after the where clause with "and", and the order by is
            // appended only afterwards. That order keeps the SQL valid.
            if (!string.IsNullOrEmpty(lastUpdateDateTime))
            {
                sql += " and a.LastUpdateDateTime >= @LastUpdateDateTime";
                // The date is sent as text of up to 30 characters and compared with
                // LastUpdateDateTime in SQL.
                pl.addParameter("@LastUpdateDateTime", SqlDbType.VarChar, 30, lastUpdateDateTime);
            }
            // Ordering by OrderStr returns nodes in the tree's display order, not in CTE order.
            return QueryTable(sql + " order by a.OrderStr", pl);
        }

        /// <summary>
        /// 搜索房号：楼盘(houseId)下按房号、业主、房态查房间
        /// </summary>
        public DataTable SearchRoomData(string houseName, string owner, string roomStatus, string roomDetailName, string ids, int houseId, bool onlySale)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@HouseName", SqlDbType.NVarChar, 200, houseName);
            pl.addParameter("@Owner", SqlDbType.NVarChar, 100, owner);
            pl.addParameter("@RoomStatus", SqlDbType.VarChar, 20, roomStatus);
            pl.addParameter("@RoomDetailName", SqlDbType.NVarChar, 100, roomDetailName);
            pl.addParameter("@IDs", SqlDbType.VarChar, 8000, ids);
            pl.addParameter("@HouseID", SqlDbType.Int, 4, houseId);
            // The bool is sent as 1 or 0 in an Int parameter.
            pl.addParameter("@OnlySale", SqlDbType.Int, 4, onlySale ? 1 : 0);
            return RunTable("Sales_SalesMap_SearchRoomData", pl);
        }

        /// <summary>
        /// 结点(houseId)下各房态(HouseStatus)的房间数(TotalNum)
        /// </summary>
        public DataTable GetHouseStatusNumData(int houseId, string beginDate, string endDate)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@HouseID", SqlDbType.Int, 4, houseId);
            // Both dates are passed as text of up to 30 characters.
            pl.addParameter("@BeginDate", SqlDbType.VarChar, 30, beginDate);
            pl.addParameter("@EndDate", SqlDbType.VarChar, 30, endDate);
            return RunTable("Sales_SalesMap_GetHouseStatusNumData", pl);
        }

        /// <summary>
        /// 房间详情(面积、价格、户型、楼层图、浏览及按揭计算次数)
        /// </summary>
        public DataTable GetHouseDetail(int houseId)
        {
            return RunTable("Sales_SalesMap_GetHouseDetail", "@HouseID", houseId);
        }

        /// <summary>
        /// 房间当前房态的业务单(其各列及操作人 UserName；小订、预定、签约另有客户 CustomerName、IDNumber)；未售、暂不可售为空表
        /// </summary>
        public DataTable GetHouseDetailBllInfo(int houseId, string roomStatus)
        {
            // An unmapped status returns a new DataTable with no columns and no rows, so callers
            // get an empty result rather than an error.
            string prefix = BllPrefix(roomStatus);
            if (prefix == null)
            {
                return new DataTable();
            }
            // Only these three bill tables are joined to the customer tables, because only they
            // carry a CustomerID.
            bool hasCustomer = prefix == "SmallReserve" || prefix == "Reserve" || prefix == "Contract";
            // The table name is one of the five fixed prefixes from BllPrefix, so the roomStatus
            // text itself never enters the SQL. Contracts are matched on BStatus != 2, other bills
            // on BStatus = 0, and obligations must also have IsUnDo = 0. For 预定 the query becomes
            // "select top 1 a.*,e.UserName,j.CustomerName,k.IDNumber from Sales_Reserve a ...
            // where a.IsCanceled = 0 and a.BStatus = 0 and a.HouseID = @HouseID order by a.ID
            // desc", which gives the newest matching bill.
            string sql = "select top 1 a.*,e.UserName" + (hasCustomer ? ",j.CustomerName,k.IDNumber" : "")
                + " from Sales_" + prefix + " a with(nolock) left join System_Users e with(nolock) on e.UserID = a.OpUserId"
                + (hasCustomer ? " left join Wygl_Tenement_CustomerInfo j with(nolock) on j.ID = a.CustomerID left join Wygl_Tenement_IndividualInfo k with(nolock) on k.CustomerID = j.ID" : "")
                + " where a.IsCanceled = 0 and " + (prefix == "Contract" ? "a.BStatus != 2" : "a.BStatus = 0") + (prefix == "Obligate" ? " and a.IsUnDo = 0" : "")
                + " and a.HouseID = @HouseID order by a.ID desc";
            ParameterList pl = new ParameterList();
            pl.addParameter("@HouseID", SqlDbType.Int, 4, houseId);
            // Any failure throws through QueryTable.
            return QueryTable(sql, pl);
        }

        /// <summary>
        /// 房态变更记录(SubjectCode, OldHouseStatus, NowHouseStatus, OpDate, UserName, Remark)，最近的在前
        /// </summary>
        public DataTable GetHouseChangeList(int houseId, int userId)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@HouseID", SqlDbType.Int, 4, houseId);
            pl.addParameter("@UserID", SqlDbType.Int, 4, userId);
            // A failure throws through RunTable.
            return RunTable("Sales_SalesMap_GetHouseChangeList", pl);
        }
    }
}
