/*
 * Supports a project search in two steps: GetProjectBase builds a filtered SQL query over rooms
 * that returns one row per project with a room count and a price range, and CreateProjectHtml
 * turns those rows into HTML table rows. GetProject chains the two and passes count and roomCount
 * by reference, so the caller receives the number of projects found and the total number of rooms
 * alongside the markup. GetProjectCity and GetChildCity return city lists that supply the city IDs
 * the search filters on.
 */
using System;
using System.Linq;
using System.Text;
using COSystemLib;
using COSystemLib.Base;
using System.Data.SqlClient;
using System.Data;
using System.Net;

namespace ObteLix.Sales.SalesMap
{
    public class SalesHouseDao
    {
        /// <summary>
        /// 获取项目所在城市一级城市
        /// </summary>
        /// <returns></returns>
        public System.Data.DataTable GetProjectCity()
        {
            // Skips cities at LayerID 1 and numbers the rest in OrderStr order through rowIndex.
            string sql = "select row_number()over (order by  a.OrderStr) rowIndex,a.* from Sales_ProjectCity a where LayerID != 1";
            System.Data.DataTable dt = new System.Data.DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// 获取子城市
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public System.Data.DataTable GetChildCity(int id)
        {
            // Returns only the direct children of the given city ID.
            string sql = "select * from Sales_ProjectCity where ParentID = " + id;
            System.Data.DataTable dt = new System.Data.DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }


        /// <summary>
        /// 处理项目的搜索，
        /// </summary>
        /// <param name="pcity">父城市</param>
        /// <param name="cityId">城市ID</param>
        /// <param name="avg">均价区段</param>
        /// <param name="area">建筑面积区段</param>
        /// <param name="total">总价区段</param>
        /// <param name="houseType">房屋类型</param>
        /// <param name="pattern">户型</param>
        /// <param name="projectName">项目名称</param>
        public string GetProject(string pcity, string cityId, string avg, string area, string total, string houseType, string pattern, string projectName,ref int count,ref double roomCount)
        {
            // GetProjectBase does not assign count or roomCount; both are set in
            // CreateProjectHtml.
            System.Data.DataTable dt = GetProjectBase(pcity, cityId, avg, area, total, houseType, pattern, projectName,ref count,ref roomCount);
            return CreateProjectHtml(dt,ref count,ref roomCount);
        }

        /// <summary>
        /// 处理项目的搜索，
        /// </summary>
        /// <param name="pcity">父城市</param>
        /// <param name="cityId">城市ID</param>
        /// <param name="avg">均价区段</param>
        /// <param name="area">建筑面积区段</param>
        /// <param name="total">总价区段</param>
        /// <param name="houseType">房屋类型</param>
        /// <param name="pattern">户型</param>
        /// <param name="projectName">项目名称</param>
        public System.Data.DataTable GetProjectBase(string pcity, string cityId, string avg, string area, string total, string houseType, string pattern, string projectName,ref int count,ref double roomCount)
        {
            StringBuilder sql = new StringBuilder();
            ParameterList param = new ParameterList();
            //新增基本信息
            sql.AppendLine("select COUNT(*) as Number,PrecinctID,isnull(c.CityName,'') as CityName,b.ProjectName,b.ID,b.ProjectCatagory,");
            sql.AppendLine("    isnull(b.SalesTelePhone,'') as SalesTelePhone,");
            sql.AppendLine("    isnull(b.ProjectLogoImageUrl,'') as LogoImg, isnull(b.ProjectCatagory,'') as ProjectCatagory,");
            sql.AppendLine("    isnull(b.PropertyAddress,'') as PropertyAddress,");
            // For each room the price used is HousePrice, or TotalSum when HousePrice is null or
            // 0; MaxPrice and MinPrice are the extremes of that value across the project's rooms.
            sql.AppendLine("    max(case when isnull(a.HousePrice,0)= 0 then totalsum else isnull(a.HousePrice,0) end ) as MaxPrice,");
            sql.AppendLine("    min(case when isnull(a.HousePrice,0)= 0 then totalsum else isnull(a.HousePrice,0) end ) as MinPrice");
            sql.AppendLine("from Crm_roomInfo a");
            sql.AppendLine("    left join CRM_RoomDetail a1 on a.RoomDetailID=a1.ID");
            sql.AppendLine("    inner join CRM_HouseInfo h on h.Id = a.HouseId");
            sql.AppendLine("    left join Knowledge_ProjectProduct b on a.PrecinctID = b.ProjectHouseId");
            sql.AppendLine("    left join Sales_ProjectCity c on c.ID = b.CityID");
            // These fixed conditions apply to every search before any optional filter is added.
            sql.AppendLine("where b.SalesStatus = 1 and a.HouseStatus = '1000000000' and ResKind in (5,6,7)");
            if (!string.IsNullOrEmpty(pcity) || !string.IsNullOrEmpty(cityId))
            {
                // A specific cityId takes priority, and pcity is ignored whenever cityId is set.
                if (!string.IsNullOrEmpty(cityId))
                {
                    sql.AppendLine("and c.ID = @CityID");
                    param.addParameter("@CityID", SqlDbType.VarChar, 0, cityId);
                }
                else
                {
                    // Matches the parent city itself or its direct children only, not cities
                    // further down.
                    sql.AppendLine("and (C.ID=@ParentCityID or c.ParentID = @ParentCityID )");
                    param.addParameter("@ParentCityID", SqlDbType.VarChar, 0, pcity);
                }
            }
            if (!string.IsNullOrEmpty(avg))
            {
                // The range is expected as "min-max", and either side may be empty. For example,
                // "-8000" adds only the upper bound HousePrice <= 8000.
                string[] avgValue = avg.Split('-');
                string avgmin = avgValue[0];
                string avgmax = avgValue[1];
                if (!string.IsNullOrEmpty(avgmin))
                {
                    // The bound is formatted into the SQL text after decimal.Parse, so a value
                    // that is not a number throws before the query runs.
                    sql.AppendFormat("and isnull(a.HousePrice,0) >= {0}\r\n", decimal.Parse(avgmin));
                }
                if (!string.IsNullOrEmpty(avgmax))
                {
                    sql.AppendFormat("and isnull(a.HousePrice,0) <= {0}\r\n", decimal.Parse(avgmax));
                }
            }
            if (!string.IsNullOrEmpty(area))
            {
                string[] areaValue = area.Split('-');
                string secmin = areaValue[0];
                string secmax = areaValue[1];
                if (!string.IsNullOrEmpty(secmin))
                {
                    sql.AppendLine("and isnull(a.FloorSpace,0) >= @AreaMin");
                    param.addParameter("@AreaMin", SqlDbType.VarChar, 0, secmin);
                }
                if (!string.IsNullOrEmpty(secmax))
                {
                    sql.AppendLine("and isnull(a.FloorSpace,0) <= @AreaMax");
                    param.addParameter("@AreaMax", SqlDbType.VarChar, 0, secmax);
                }
            }

            if (!string.IsNullOrEmpty(total))
            {
                string[] totalValue = total.Split('-');
                string totalmin = totalValue[0];
                string totalmax = totalValue[1];
                if (!string.IsNullOrEmpty(totalmin))
                {
                    // Both bounds are multiplied by 10000 before comparison with TotalSum. For
                    // example, "100-200" becomes TotalSum between 1000000 and 2000000.
                    sql.AppendFormat("and isnull(a.TotalSum,0) >= {0}\r\n", decimal.Parse(totalmin) * 10000);
                }
                if (!string.IsNullOrEmpty(totalmax))
                {
                    sql.AppendFormat("and isnull(a.TotalSum,0) <= {0}\r\n", decimal.Parse(totalmax) * 10000);
                }
            }
            if (!string.IsNullOrEmpty(houseType))
            {
                sql.AppendLine(" and isnull(a.HouseType,0) =@HouseType ");
                param.addParameter("@HouseType", SqlDbType.VarChar, 0, houseType);
            }
            if (!string.IsNullOrEmpty(pattern))
            {
                sql.AppendLine(" and isnull(a1.patternID,0) =@PatternID ");
                param.addParameter("@PatternID", SqlDbType.VarChar, 0, pattern);
            }
            if (!string.IsNullOrEmpty(projectName))
            {
                // Substring match: the parameter is wrapped in % on the SQL side, so the value is
                // passed without wildcards.
                sql.AppendLine("and b.ProjectName like '%' + @ProjectName + '%'");
                param.addParameter("@ProjectName", SqlDbType.NVarChar, 0, projectName);
            }

            // Every non-aggregated column in the select list must appear here for COUNT, MAX and
            // MIN to be computed per project.
            sql.AppendLine("group by PrecinctID,b.ProjectCatagory,b.PropertyAddress,b.SalesTelePhone,b.ProjectLogoImageUrl,c.CityName,b.ProjectName,b.ID,b.ProjectCatagory ");
            sql.AppendLine("order by a.PrecinctID");
            System.Data.DataTable dr = new System.Data.DataTable();
            DataSource.Query(sql.ToString(), param, dr);

            return dr;
        }


        /// <summary>
        /// 动态生成房间信息
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        private string CreateProjectHtml(System.Data.DataTable dt ,ref int totalCount, ref double roomCount)
        {
            StringBuilder result = new StringBuilder();
            if (dt != null && dt.Rows.Count > 0)
            {
                // totalCount is overwritten with the number of projects, while roomCount below is
                // added to whatever value the caller passed in. For an empty or null table both
                // are left unchanged and "" is returned.
                totalCount = dt.Rows.Count;
                for (int i = 0; i < totalCount; i++)
                {
                    roomCount += double.Parse(dt.Rows[i]["Number"].ToString()); ;//统计总套数
                    // Even indexes get class RowMeta and odd ones RowItem (row 0 is RowMeta), and
                    // RowOver is passed to the hover handlers.
                    result.AppendFormat("<tr onmouseover=\"showTrColor(this,'{1}','{0}');\" onmouseout=\"hideTrColor(this,'{1}','{0}');\" class=\"{0}\" style=\"cursor:default;\">", i % 2 == 0 ? "RowMeta" : "RowItem", "RowOver");
                    // An empty LogoImg falls back to the nopic image. Otherwise the stored path is
                    // prefixed with "../../" and HTML-encoded, and the project ID is passed to
                    // getProjectFromMap.
                    result.AppendFormat("<td width=\"200px\"><img style=\"cursor:pointer;\" onclick=\"getProjectFromMap({1});\" src=\"{0}\" width=\"150px\" height=\"100px\" /></td>", dt.Rows[i]["LogoImg"].ToString() == "" ? "../../images/SystemManagement/Message/nopic.png" : WebUtility.HtmlEncode("../../" + dt.Rows[i]["LogoImg"].ToString()), WebUtility.HtmlEncode(dt.Rows[i]["ID"].ToString()));
                    result.Append("<td width=\"200px\" style=\" text-align:left;\">");
                    result.AppendFormat("<a href=\"javascript:void(0);\" onclick=\"getProjectFromMap({1});\" class=\"projectName\">{0}</a><br />", WebUtility.HtmlEncode(dt.Rows[i]["ProjectName"].ToString()), WebUtility.HtmlEncode(dt.Rows[i]["ID"].ToString()));
                    result.AppendFormat("<span>产品品类：{0}</span><br />", WebUtility.HtmlEncode(dt.Rows[i]["ProjectCatagory"].ToString()));
                    result.AppendFormat("<span>物业地址：{0}</span>", dt.Rows[i].IsNull("PropertyAddress") ? "" : WebUtility.HtmlEncode(dt.Rows[i]["PropertyAddress"].ToString()));
                    result.Append("</td>");
                    // Prices are shown rounded to whole numbers by the "#0" format. For example,
                    // 7850.6 is displayed as 7851.
                    result.AppendFormat("<td width=\"200px\" class=\"priceStyle\">{0}-{1}</td>", float.Parse(dt.Rows[i]["MinPrice"].ToString()).ToString("#0"), float.Parse(dt.Rows[i]["MaxPrice"].ToString()).ToString("#0"));
                    // An empty sales phone number is displayed as "无".
                    result.AppendFormat("<td width=\"200px\">{0}</td>", dt.Rows[i]["SalesTelePhone"].ToString() == "" ? "无" : WebUtility.HtmlEncode(dt.Rows[i]["SalesTelePhone"].ToString()));
                    result.AppendFormat("<td width=\"200px\">约({0})套</td>", dt.Rows[i]["Number"].ToString());
                    result.Append("<td><a style=\" text-decoration:underline; color:Blue; cursor:pointer;\"></a></td>");
                    result.Append("</tr>");
                }
            }
            return result.ToString();
        }
    }
}
