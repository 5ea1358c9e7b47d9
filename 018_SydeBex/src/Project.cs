/*
 * Turns query results about customers, projects and recently viewed items into reply objects for a
 * caller. GetPrecinctCode runs a stored procedure and returns its raw first table along with a
 * count. The other methods return a ResponseData whose Record list holds one mapped entity per
 * row. Those methods start the reply as "0000" and switch it to "4000" with a generic message when
 * any exception is thrown while querying or mapping. All instances share one static SalesMapDao.
 * In GetProjectList, the request's Kind and a system parameter together decide which query
 * overload runs and which fields are mapped.
 */
using COSystemLib.Base;
using ObteLix.Sales.SalesMap;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Security.Cryptography;
using System.Web;
using WorkFlowLib;

namespace SydeBex
{
    public class Project
    {
        /// <summary>
        /// Created once when the class is first used and shared by every Project instance and every
        /// method below.
        /// </summary>
        private static readonly SalesMapDao salesDao = new SalesMapDao();

        /// <summary>
        /// Turns a cell into a float by parsing its string form. float.TryParse leaves result at 0
        /// when parsing fails, so "" or "abc" yields 0 while "12.5" yields 12.5, and no exception
        /// reaches the row loop.
        /// </summary>
        private static float ParseFloatOrZero(object value)
        {
            float result;
            float.TryParse(PublicFuction.CNullToStr(value), out result);
            return result;
        }
        /// <summary>
        /// 按手机号码查询客户
        /// </summary>
        /// <param name="Phone">手机号码</param>
        /// <param name="Total">记录总数</param>
        /// <returns></returns>
        /// <remarks></remarks>        
        public DataTable GetPrecinctCode(string Phone,out long Total)
        {
            // Total is an out parameter, so it must be assigned before any return. It stays 0
            // unless the count is read below.
            Total = 0;
            DataSet ds = new DataSet();
            ParameterList p = new ParameterList();

            // With a null or empty Phone, no parameters are added and the procedure is called with
            // an empty list. Otherwise both the plain number and its PublicFuction.Encrypt form
            // are sent.
            if (!string.IsNullOrEmpty(Phone))
            {
                //手机号码查询
                p.addParameter("@Phone", SqlDbType.VarChar, 50, Phone);
                p.addParameter("@EnPhone", SqlDbType.VarChar, 200, PublicFuction.Encrypt(Phone.ToString()));
            }
            // The procedure must return at least two result tables: the first holds the rows
            // handed back to the caller, and the second holds the total.
            COSystemLib.DataSource.RunProc("Tenement_Customer_Find_ForCallCenter", p, ds);
            p.clareParameters();
            if (ds.Tables[1] != null)
            {
                // Only the first cell of the first row of the second table is read, so the count
                // must sit in that table's first column.
                Total = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            }
            return ds.Tables[0];
        }

        /// <summary>
        /// 获取项目列表
        /// </summary>
        /// <param name="o">查询条件</param>
        /// <param name="userID">用户ID</param>
        /// <returns></returns>
        /// <remarks></remarks>        
        public ResponseData GetProjectList(ProjectEntity o, long userID)
        {
            // The reply starts as success and is changed only inside the catch. Any exception from
            // the queries or the row mapping therefore becomes "4000" with a generic message, and
            // records added before the failure stay in Record.
            ResponseData RspData = new ResponseData();
            RspData.Record = new List<object>();
            RspData.NWRespCode = "0000";
            RspData.NWErrMsg = ("处理成功！");
            try
            {
                int projectCount = 0;
                long MaxTimeStamp = 0;
                string ControlUseAreaAccessRight = "0";
                // Reads a single value from System_ParamValue. Rows[0] throws when no row matches,
                // which sends the whole call to the catch with "4000".
                string sqlControlUseAreaAccessRight = @" SELECT ParamValue FROM System_ParamValue WITH(NOLOCK) WHERE ParamTypeID='30150590' AND ParamValueID=1  ";
                DataTable DTControlUseAreaAccessRight = new DataTable();
                COSystemLib.DataSource.Query(sqlControlUseAreaAccessRight, null, DTControlUseAreaAccessRight);
                ControlUseAreaAccessRight = PublicFuction.CNullToStr(DTControlUseAreaAccessRight.Rows[0][0]);

                DataTable projectList = new DataTable();
                // Kind 0 with the parameter equal to "1" uses the overload that takes CityName and
                // the user ID but not SalesPrice, LastUpdateTime, RowCount or Kind. Every other
                // combination uses the longer overload, including Kind 0 with any other parameter
                // value, and that overload also passes those values.
                if (o.Kind == 0 && ControlUseAreaAccessRight == "1")
                {
                    #region 控制销售可看的区域[企业参数控制]
                    projectList = salesDao.GetProjectsByCondition(o.ProjectID, o.ProjectName, o.CityID, o.CityName, 0, o.AreaName, o.BranchCompany, Convert.ToInt32(userID),
                           out projectCount, PublicFuction.CNullToInt(o.PageSize), PublicFuction.CNullToInt(o.PageIndex));
                    #endregion
                }
                else
                {
                    projectList = salesDao.GetProjectsByCondition(o.CityID, null, null, null, o.ProjectName, null, out projectCount, Convert.ToInt32(userID),
                        o.SalesPrice, o.ProjectID, o.AreaName, o.BranchCompany, o.LastUpdateTime, o.RowCount, o.Kind,
                        PublicFuction.CNullToInt(o.PageSize), PublicFuction.CNullToInt(o.PageIndex));
                }

                //最大时间戳返回
                if (o.Kind > 0)
                    MaxTimeStamp = PublicFuction.CNullToInt64(projectList.Compute("max(MaxTimeStamp)", null));

                // A null or empty result leaves Record empty and RecordCount untouched, while the
                // reply still reports success.
                if (projectList != null && projectList.Rows.Count > 0)
                {
                    // When the IpadPicAddress setting is missing it becomes "", and image paths
                    // are then returned as stored.
                    string sIpadPicAddress = System.Configuration.ConfigurationManager.AppSettings["IpadPicAddress"] == null ? "" : System.Configuration.ConfigurationManager.AppSettings["IpadPicAddress"];

                    for (int i = 0; i < projectList.Rows.Count; i++)
                    {
                        ProjectEntity Entity = new ProjectEntity();

                        // Kind 0 maps the full project detail. Any other Kind maps the shorter
                        // record below, with extra fields chosen by Kind.
                        if (o.Kind == 0)
                        {
                            // Image columns get the configured prefix only when they are
                            // non-empty, so a missing image stays "" instead of becoming the bare
                            // prefix. For example, prefix "P/" with "logo.png" gives "P/logo.png".
                            string strLogoImg = PublicFuction.CNullToStr(projectList.Rows[i]["LogoImg"]) == "" ? "" : sIpadPicAddress + PublicFuction.CNullToStr(projectList.Rows[i]["LogoImg"]);
                            string strProjectImageUrl = PublicFuction.CNullToStr(projectList.Rows[i]["ProjectImageUrl"]) == "" ? "" : sIpadPicAddress + PublicFuction.CNullToStr(projectList.Rows[i]["ProjectImageUrl"]);
                            Entity.ProjectID = PublicFuction.CNullToInt(projectList.Rows[i]["ID"]);
                            Entity.ProjectName = PublicFuction.CNullToStr(projectList.Rows[i]["ResName"]);
                            Entity.LogoImg = strLogoImg;
                            Entity.SalesTelePhone = PublicFuction.CNullToStr(projectList.Rows[i]["SalesTelePhone"]);
                            Entity.SalesPrice = PublicFuction.CNullToStr(projectList.Rows[i]["AvgPrice"]);
                            Entity.PropertyAddress = PublicFuction.CNullToStr(projectList.Rows[i]["PropertyAddress"]);
                            Entity.ProjectCatagory = PublicFuction.CNullToStr(projectList.Rows[i]["ProjectCatagory"]);
                            Entity.ProvinceName = PublicFuction.CNullToStr(projectList.Rows[i]["ProvinceName"]);
                            Entity.ProvinceID = PublicFuction.CNullToInt(projectList.Rows[i]["ProvinceID"]);
                            Entity.CityName = PublicFuction.CNullToStr(projectList.Rows[i]["CityName"]);
                            Entity.CityID = PublicFuction.CNullToInt(projectList.Rows[i]["CityId"]);
                            Entity.AreaName = PublicFuction.CNullToStr(projectList.Rows[i]["AreaName"]);
                            // An empty or non-numeric coordinate is returned as 0.
                            Entity.Longitude = ParseFloatOrZero(projectList.Rows[i]["Longitude"]);
                            Entity.Latitude = ParseFloatOrZero(projectList.Rows[i]["Latitude"]);
                            Entity.OrderStr = PublicFuction.CNullToStr(projectList.Rows[i]["OrderStr"]);
                            Entity.ProjectImageUrl = strProjectImageUrl;
                            Entity.ProductProperty = PublicFuction.CNullToStr(projectList.Rows[i]["ProductPropertyList"]);
                            Entity.PropertyCategory = PublicFuction.CNullToStr(projectList.Rows[i]["PropertyCategoryList"]);
                            Entity.DeliveryStandard = PublicFuction.CNullToStr(projectList.Rows[i]["DeliveryStandardList"]);
                            Entity.MainRoomDesigning = PublicFuction.CNullToStr(projectList.Rows[i]["MainRoomDesigningList"]);
                            Entity.SaleStatus = PublicFuction.CNullToStr(projectList.Rows[i]["SaleStatusList"]);
                            Entity.BuildingDate = PublicFuction.CNullToStr(projectList.Rows[i]["BuildingDate"]);
                            Entity.OpenDate = PublicFuction.CNullToStr(projectList.Rows[i]["OpenDate"]);
                            Entity.DeliveryDate = PublicFuction.CNullToStr(projectList.Rows[i]["DeliveryDate"]);
                            Entity.Developers = PublicFuction.CNullToStr(projectList.Rows[i]["Developers"]);
                            Entity.BuildProgress = PublicFuction.CNullToStr(projectList.Rows[i]["BuildProgress"]);
                            string strBuildProgress = PublicFuction.CNullToStr(projectList.Rows[i]["BuildProgressImageUrl"]) == "" ? "" : sIpadPicAddress + PublicFuction.CNullToStr(projectList.Rows[i]["BuildProgressImageUrl"]);
                            Entity.BuildProgressImg = strBuildProgress;
                            // The column is read under the name SalsAddress. DataRow throws when a
                            // named column is absent, so this name must match the query's result
                            // column.
                            Entity.SaleAddress = PublicFuction.CNullToStr(projectList.Rows[i]["SalsAddress"]);
                            Entity.ProjectAddress = PublicFuction.CNullToStr(projectList.Rows[i]["ProjectAddress"]);
                            Entity.LatLng = PublicFuction.CNullToStr(projectList.Rows[i]["LatLng"]);
                            Entity.CoveredArea = PublicFuction.CNullToStr(projectList.Rows[i]["CoveredArea"]);
                            Entity.HouseHolds = PublicFuction.CNullToStr(projectList.Rows[i]["HouseHolds"]);
                            Entity.FloorAreaRatio = PublicFuction.CNullToStr(projectList.Rows[i]["FloorAreaRatio"]);
                            Entity.GreeningRate = PublicFuction.CNullToStr(projectList.Rows[i]["GreeningRate"]);
                            Entity.PropertyCompany = PublicFuction.CNullToStr(projectList.Rows[i]["PropertyCompany"]);
                            // As with the coordinates, an empty PropertyPrice is returned as 0.
                            Entity.PropertyPrice = ParseFloatOrZero(projectList.Rows[i]["PropertyPrice"]);
                            Entity.CarCount = PublicFuction.CNullToInt(projectList.Rows[i]["CarCount"]);
                            Entity.CarRate = PublicFuction.CNullToStr(projectList.Rows[i]["CarRate"]);
                            Entity.PropertyTelePhone = PublicFuction.CNullToStr(projectList.Rows[i]["PropertyTelePhone"]);
                            Entity.PropertyMobilePhone = PublicFuction.CNullToStr(projectList.Rows[i]["PropertyMobilePhone"]);
                            Entity.ProjectIntroduce = PublicFuction.CNullToStr(projectList.Rows[i]["ProjectIntroduce"]);
                            Entity.Worth = PublicFuction.CNullToStr(projectList.Rows[i]["Worth"]);
                            Entity.Materials = PublicFuction.CNullToStr(projectList.Rows[i]["Materials"]);
                            Entity.TrafficSituation = PublicFuction.CNullToStr(projectList.Rows[i]["TrafficSituation"]);
                            Entity.CarInfo = PublicFuction.CNullToStr(projectList.Rows[i]["CarInfo"]);
                            Entity.DeliveryInfo = PublicFuction.CNullToStr(projectList.Rows[i]["DeliveryInfo"]);
                            Entity.PropertyRightType = PublicFuction.CNullToStr(projectList.Rows[i]["PropertyRightType"]);
                            Entity.PropertyRight = PublicFuction.CNullToStr(projectList.Rows[i]["PropertyRight"]);
                            Entity.ProjectShortName = PublicFuction.CNullToStr(projectList.Rows[i]["HouseShortName"]);
                            Entity.BranchCompany = PublicFuction.CNullToStr(projectList.Rows[i]["BranchCompany"]);
                            // Builds a "$"-separated list of prefixed layout image URLs from the
                            // LayoutChartImageUrl column, skipping empty segments. With prefix
                            // "P/" and "a.jpg$$b.jpg", the loop yields "P/a.jpg$P/b.jpg$", and
                            // removing the trailing "$" gives "P/a.jpg$P/b.jpg".
                            string LayoutChargeImageUrlList = "";
                            string[] LayoutChargeImageUrl = PublicFuction.CNullToStr(projectList.Rows[i]["LayoutChartImageUrl"]).Split('$');
                            foreach (string url in LayoutChargeImageUrl)
                            {
                                if (url != "")
                                {
                                    LayoutChargeImageUrlList = LayoutChargeImageUrlList + sIpadPicAddress + url + "$";
                                }
                            }
                            // This guard is needed because an all-empty source leaves the list at
                            // "", and Substring with a length of -1 would throw.
                            if (LayoutChargeImageUrlList.Length > 0)
                            {
                                LayoutChargeImageUrlList = LayoutChargeImageUrlList.Substring(0, LayoutChargeImageUrlList.Length - 1);
                            }
                            Entity.LayoutChargeImageUrl = LayoutChargeImageUrlList;
                            // Unlike the other image columns, TrafficImageUrl is returned without
                            // the IpadPicAddress prefix.
                            string strTrafficImageUrl = PublicFuction.CNullToStr(projectList.Rows[i]["TrafficImageUrl"]);
                            Entity.TrafficImageUrl = strTrafficImageUrl;
                            Entity.CompanyName = PublicFuction.CNullToStr(projectList.Rows[i]["CompanyName"]);
                            Entity.RectorID = PublicFuction.CNullToStr(projectList.Rows[i]["RectorID"]);
                            Entity.Telephone = PublicFuction.CNullToStr(projectList.Rows[i]["Telephone"]);
                            Entity.ProjectKind = PublicFuction.CNullToStr(projectList.Rows[i]["ProjectKind"]);
                        }
                        else
                        {
                            // Every entity in this reply gets the same value: the maximum of the
                            // MaxTimeStamp column, computed over the whole result before the loop.
                            Entity.MaxTimeStamp = MaxTimeStamp;
                            Entity.Name = PublicFuction.CNullToStr(projectList.Rows[i]["HouseName"]);
                            Entity.Code = PublicFuction.CNullToStr(projectList.Rows[i]["ResID"]);
                            Entity.Remark = PublicFuction.CNullToStr(projectList.Rows[i]["ResComment"]);
                            Entity.ShortName = PublicFuction.CNullToStr(projectList.Rows[i]["HouseShortName"]);
                            Entity.Source = "xwindow";
                            Entity.Operation = PublicFuction.CNullToInt(projectList.Rows[i]["Operation"]);
                            // Kind 1 reads coordinate, developer, area and department columns. The
                            // suffixed column names (BuildingArea1, LandArea1, FloorAreaRatio1,
                            // GreenRate1) must exist in that Kind's result. Note that CoveredArea
                            // is filled from LandArea1.
                            if (o.Kind == 1)
                            {
                                Entity.ProvinceName = PublicFuction.CNullToStr(projectList.Rows[i]["ProvinceName"]);
                                Entity.CityName = PublicFuction.CNullToStr(projectList.Rows[i]["CityName"]);
                                Entity.Longitude = ParseFloatOrZero(projectList.Rows[i]["Longitude"]);
                                Entity.Latitude = ParseFloatOrZero(projectList.Rows[i]["Latitude"]);
                                Entity.CommunityID = PublicFuction.CNullToInt64(projectList.Rows[i]["ID"]);
                                Entity.Developers = PublicFuction.CNullToStr(projectList.Rows[i]["Developer"]);
                                Entity.Contractor = PublicFuction.CNullToStr(projectList.Rows[i]["Builder"]);
                                Entity.BuildingArea = PublicFuction.CNullToStr(projectList.Rows[i]["BuildingArea1"]);
                                Entity.CoveredArea = PublicFuction.CNullToStr(projectList.Rows[i]["LandArea1"]);
                                Entity.FloorAreaRatio = PublicFuction.CNullToStr(projectList.Rows[i]["FloorAreaRatio1"]);
                                Entity.GreeningRate = PublicFuction.CNullToStr(projectList.Rows[i]["GreenRate1"]);
                                Entity.OfficeCode = PublicFuction.CNullToStr(projectList.Rows[i]["DepartmentID"]);
                            }
                            // Kind 2 takes BuildingID from the row's own ID column and CommunityID
                            // from its CommunityID column.
                            if (o.Kind == 2)
                            {
                                Entity.CommunityID = PublicFuction.CNullToInt64(projectList.Rows[i]["CommunityID"]);
                                Entity.BuildingID = PublicFuction.CNullToInt64(projectList.Rows[i]["ID"]);
                            }
                            // Kind 3 takes HouseID from ID, keeps both parent IDs and reads the
                            // columns with the 3 suffix. A Kind outside 0 to 3 gets only the
                            // common fields set above.
                            if (o.Kind == 3)
                            {
                                Entity.CommunityID = PublicFuction.CNullToInt64(projectList.Rows[i]["CommunityID"]);
                                Entity.BuildingID = PublicFuction.CNullToInt64(projectList.Rows[i]["BuildingID"]);
                                Entity.HouseID = PublicFuction.CNullToInt64(projectList.Rows[i]["ID"]);
                                Entity.HouseType = PublicFuction.CNullToStr(projectList.Rows[i]["HouseType"]);
                                Entity.ContractDate = PublicFuction.CNullToDate(projectList.Rows[i]["ContractDate"]);
                                Entity.BuildingArea = PublicFuction.CNullToStr(projectList.Rows[i]["BuildingArea3"]);
                                Entity.GardenArea = PublicFuction.CNullToStr(projectList.Rows[i]["GardenArea3"]);
                                Entity.Floor = PublicFuction.CNullToInt(projectList.Rows[i]["BelongFloor"]);
                                Entity.RoomType = PublicFuction.CNullToInt(projectList.Rows[i]["RoomType"]);
                            }
                        }
                        // This column is read for every Kind, so each query variant must return a
                        // SubHouseID column. A missing column throws, and the whole reply becomes
                        // "4000".
                        Entity.SubHouseID = PublicFuction.CNullToInt64(projectList.Rows[i]["SubHouseID"]);
                        RspData.Record.Add(Entity);
                        // Reassigned on every pass, so after the loop it equals the number of
                        // returned rows.
                        RspData.RecordCount = projectList.Rows.Count;
                    }
                }
            }
            catch (Exception ex)
            {
                RspData.NWRespCode = "4000";
                RspData.NWErrMsg = ("处理失败！");
            }
            return RspData;
        }

        /// <summary>
        /// 获取最近浏览的项目
        /// </summary>
        /// <param name="userId">销售ID</param>
        /// <returns></returns>
        /// <remarks></remarks>        
        public ResponseData GetRecentViewProjectList(int userId)
        {
            ResponseData RspData = new ResponseData();
            RspData.Record = new List<object>();
            RspData.NWRespCode = "0000";
            RspData.NWErrMsg = ("处理成功！");

            try
            {
                // Mode 0 with a zero ID fetches the user's recently viewed projects.
                // GetRecentViewHouseList makes the same DAO call with mode 1 and a project ID.
                DataTable list = salesDao.GetRecentViewData(0,0,userId);
                if (list != null && list.Rows.Count > 0)
                {
                    for (int i = 0; i < list.Rows.Count; i++)
                    {
                        RecentViewProjectEntity Entity = new RecentViewProjectEntity();
                        // DBNull.ToString gives "", so int.Parse and DateTime.Parse throw on empty
                        // or malformed cells. The catch turns that into "4000", and entities added
                        // for earlier rows remain in Record.
                        Entity.ProjectID = int.Parse(list.Rows[i]["HouseId"].ToString());
                        Entity.ProjectName = list.Rows[i]["ResName"].ToString();
                        Entity.ViewDate = DateTime.Parse(list.Rows[i]["ViewDate"].ToString());
                        RspData.Record.Add(Entity);
                    }
                }
            }
            catch (Exception ex)
            {
                RspData.NWRespCode = "4000";
                RspData.NWErrMsg = ("处理失败！");
            }
            return RspData;
        }

        /// <summary>
        /// 获取最近浏览
        /// </summary>
        /// <param name="userId">销售ID</param>
        /// <param name="houseId">houseId传入项目ID</param>
        /// <returns></returns>
        public ResponseData GetRecentViewHouseList(int userId, int houseId)
        {
            ResponseData RspData = new ResponseData();
            RspData.Record = new List<object>();
            RspData.NWRespCode = "0000";
            RspData.NWErrMsg = ("处理成功！");

            try
            {
                // Same DAO call as GetRecentViewProjectList, but with mode 1 and the project ID.
                // The rows read here carry HouseId and HouseName columns instead.
                DataTable list = salesDao.GetRecentViewData(1, houseId, userId);
                if (list != null && list.Rows.Count > 0)
                {
                    for (int i = 0; i < list.Rows.Count; i++)
                    {
                        RecentViewHouseEntity Entity = new RecentViewHouseEntity();
                        // As above, a non-numeric HouseId ends the loop through the catch with
                        // code "4000".
                        Entity.HouseID = int.Parse(list.Rows[i]["HouseId"].ToString());
                        Entity.HouseName = list.Rows[i]["HouseName"].ToString();
                        RspData.Record.Add(Entity);
                    }
                }
            }
            catch (Exception ex)
            {
                RspData.NWRespCode = "4000";
                RspData.NWErrMsg = ("处理失败！");
            }
            return RspData;
        }
    }
}
