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
    /// 各方法调用同名的存储过程 Sales_SalesMap_方法名。
    /// </summary>
    public class SalesMapDao
    {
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
        /// 特殊角色类型：0物管，1内勤
        /// </summary>
        public int GetSpecialPermission(int userId)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.Int, 4, userId);
            DataTable dt = RunTable("Sales_SalesMap_GetSpecialPermission", pl);
            if (dt.Rows.Count > 0)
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
            ReturnCode rc = DataSource.RunProc("Sales_SalesMap_AddViewLog", pl);
            return rc.Code >= 0;
        }

        public bool IsExistsIpad(string udid)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@UDID", SqlDbType.VarChar, 100, udid);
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
            pl.addParameter("@ProjectIDs", SqlDbType.VarChar, 8000, projectIds);
            DataTable dt = RunTable("Sales_SalesMap_GetSalesControlPermission", pl);
            Dictionary<string, string> dic = new Dictionary<string, string>();
            foreach (DataRow row in dt.Rows)
            {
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
            ParameterList pl = new ParameterList();
            pl.addParameter("@ProjectID", SqlDbType.Int, 4, projectId);
            return RunTable("Sales_SalesMap_GetProjectIntroduction", pl);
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
            pl.addParameter("@MobilePhone", SqlDbType.VarChar, 50, mobilePhone);
            return RunTable("Sales_SalesMap_CustomerClueSearch", pl);
        }

        /// <summary>The project (楼盘) with that ID, with its city, prices and sales details.</summary>
        public DataTable GetProjectsByID(long id)
        {
            ParameterList pl = new ParameterList();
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
            SqlParameter count = pl.addParameter("@ProjectCount", SqlDbType.Int, 4, 0, ParameterDirection.Output);
            DataTable dt = RunTable("Sales_SalesMap_GetProjectsByAreaRight", pl);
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
            pl.addParameter("@AreaName", SqlDbType.NVarChar, 100, area ?? areaName);
            pl.addParameter("@ProjectCatagory", SqlDbType.NVarChar, 100, projectCatagory);
            pl.addParameter("@ProjectName", SqlDbType.NVarChar, 200, projectName);
            pl.addParameter("@BranchCompany", SqlDbType.NVarChar, 200, branch ?? branchCompany);
            pl.addParameter("@UserID", SqlDbType.Int, 4, userId);
            pl.addParameter("@SalesPrice", SqlDbType.VarChar, 100, salesPrice);
            pl.addParameter("@ProjectID", SqlDbType.Int, 4, projectId);
            pl.addParameter("@LastUpdateTime", SqlDbType.BigInt, 8, lastUpdateTime);
            pl.addParameter("@RowCount", SqlDbType.BigInt, 8, rowCount);
            pl.addParameter("@Kind", SqlDbType.Int, 4, kind);
            pl.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            pl.addParameter("@PageIndex", SqlDbType.Int, 4, pageIndex);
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
            ReturnCode rc = DataSource.Query("select a.ID,a.CityName,a.ParentID,d.CompanyName from Sales_ProjectCity a,System_Company d order by a.AncestorName", null, dt);
            if (rc.Code < 0)
            {
                throw new Exception(rc.Summary);
            }
            return dt;
        }
    }
}
