/*
 * Pushes project details and images to an external HTTP service, deletes them there, and writes an
 * operation log row for each call. Every push or delete method first requires item 1 of parameter
 * group 250599 to equal "1". It then calls LoginInderface, which caches the returned user id and
 * access token in the ASP.NET session, so later calls in the same session skip the login request.
 * Each method wraps its data in a JSON envelope carrying source_id, view_id, access_token and
 * version, URL-encodes it into one jsonStr form field, and posts it through HttpRequest to the
 * base URL from item 4 plus an endpoint file name. A response code of "0" yields an empty string,
 * any other code yields "code-msg", and a response that cannot be read comes back as raw text.
 * Everything here depends on HttpContext.Current and its session being available.
 */
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;
using Newtonsoft.Json;
using ObteLix.Sales.SalesMap;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net;
using System.Text;
using System.Web;

namespace Obtelix.Sales
{
    public class ZRInterface
    {
        /// <summary>
        /// 登陆笔记并返回关键信息
        /// </summary>
        /// <returns></returns>
        public ZRLoginDataReturnEntity LoginInderface()
        {
            ZRLoginDataReturnEntity result = new ZRLoginDataReturnEntity();

            // The login request is sent only when either cached session value is missing or empty.
            // Otherwise the cached pair is reused for the rest of the session without contacting
            // the service.
            if (PublicFuction.CNullToStr(HttpContext.Current.Session["zr_view_id"]) == "" || PublicFuction.CNullToStr(HttpContext.Current.Session["zr_access_token"]) == "")
            {
                SystemParamValue spv = new SystemParamValue();
                // Items 2 and 3 of group 250599 become the login user name and password. Item 4 is
                // the base URL, to which each endpoint file name is appended.
                string apiName = spv.getParamValue("250599", "2");
                string apiPwd = spv.getParamValue("250599", "3");
                string url = spv.getParamValue("250599", "4");

                // The login envelope carries a placeholder view_id of "1" and an empty
                // access_token, because no session values exist yet. The credentials go in the
                // data object.
                string paramStr = "{\"source_id\":\"21\",\"view_id\":\"1\",\"access_token\":\"\",\"version\":\"1.1.0\",\"data\":{\"username\":\"" + apiName + "\",\"pwd\":\"" + apiPwd + "\"}}";
                // This is the same envelope with the password replaced by asterisks, and it is
                // used only in the log entries below.
                string logParamStr = "{\"source_id\":\"21\",\"view_id\":\"1\",\"access_token\":\"\",\"version\":\"1.1.0\",\"data\":{\"username\":\"" + apiName + "\",\"pwd\":\"******\"}}";
                string json = System.Web.HttpUtility.UrlEncode("jsonStr");
                // The body is one form field named jsonStr whose value is the URL-encoded JSON,
                // which matches the form content type set in HttpRequest. For example, {"a":1}
                // becomes jsonStr=%7b%22a%22%3a1%7d.
                string allParamStr = json + "=" + System.Web.HttpUtility.UrlEncode(paramStr);

                // On a transport failure HttpRequest returns an exception message or a status line
                // instead of a JSON body. That text usually fails to deserialize and ends in the
                // catch below.
                string responseStr = HttpRequest(allParamStr, url + "userLogin.json");

                try
                {
                    ZRLoginReturnEntity returnEntiry = JsonConvert.DeserializeObject<ZRLoginReturnEntity>(responseStr);
                    // Only code "0" stores the session values. Any other code leaves them empty,
                    // so the next call attempts the login again.
                    if (returnEntiry.code == "0")
                    {
                        HttpContext.Current.Session["zr_view_id"] = returnEntiry.data.userid;
                        HttpContext.Current.Session["zr_access_token"] = returnEntiry.data.access_token;
                    }
                    AddOperationLog("[登陆] 请求报文：" + logParamStr + "，返回结果：" + returnEntiry.code + "-" + returnEntiry.msg); //保存调用日志
                }
                catch (Exception ex)
                {
                    // This branch is reached when deserialization throws or yields null. The raw
                    // response text is logged in place of code and message.
                    AddOperationLog("[登陆] 请求报文：" + logParamStr + "，返回结果：" + responseStr); //保存调用日志
                }

            }

            // The values are read back from the session. The result is therefore the fresh pair
            // after a successful login, the cached pair when login was skipped, or values that
            // callers compare with an empty string to detect failure.
            result.userid = PublicFuction.CNullToStr(HttpContext.Current.Session["zr_view_id"]);
            result.access_token = PublicFuction.CNullToStr(HttpContext.Current.Session["zr_access_token"]);

            return result;
        }

        /// <summary>
        /// 同步楼盘信息到笔记系统
        /// </summary>
        /// <param name="id"></param>
        public string ProcjectInderface(long id)
        {
            SystemParamValue spv = new SystemParamValue();
            // Any value other than "1" turns the call into a no-op that returns an empty string,
            // the same value that signals success.
            string IsTran = spv.getParamValue("250599", "1");
            if (IsTran != "1")//启用参数
            {
                return "";
            }
            ZRLoginDataReturnEntity loginReturn = LoginInderface();
            string viewID = loginReturn.userid;
            string access_token = loginReturn.access_token;

            // On login failure the literal failure text is returned to the caller as the error
            // message, and nothing is posted.
            if (viewID == "" || access_token == "")
            {
                return "登陆失败";
            }

            //获取楼盘信息
            string dataStr = GetProjectInfo(id);

            // The data value is the serialized project object, inserted as raw JSON, so the
            // envelope nests it as an object rather than a string.
            string paramStr = "{\"source_id\":\"21\",\"view_id\":\"" + viewID + "\",\"access_token\":\"" + access_token + "\",\"version\":\"1.1.0\",\"data\":" + dataStr + "}";
            // The logged copy masks the token by plain text replacement before it is written.
            string logParamStr = paramStr.Replace(access_token, "******");
            string json = System.Web.HttpUtility.UrlEncode("jsonStr");
            string allParamStr = json + "=" + System.Web.HttpUtility.UrlEncode(paramStr);

            string url = spv.getParamValue("250599", "4");
            string responseStr = HttpRequest(allParamStr, url + "inputBuilds.json");
            string errMsg = "";
            try
            {
                ZRReturnEntity returnEntiry = JsonConvert.DeserializeObject<ZRReturnEntity>(responseStr);
                AddOperationLog("[推送楼盘] 请求报文：" + logParamStr + "，返回结果：" + returnEntiry.code + "-" + returnEntiry.msg); //保存调用日志
                // An empty errMsg means success. For example, code "5" with msg "x" gives "5-x".
                if (returnEntiry.code != "0")
                {
                    errMsg = returnEntiry.code + "-" + returnEntiry.msg;
                }
            }
            catch (Exception ex)
            {
                AddOperationLog("[推送楼盘] 请求报文：" + logParamStr + "，返回结果：" + responseStr); //保存调用日志
                // The raw response becomes the error, so a transport failure reaches the caller as
                // HttpRequest's exception message.
                errMsg = responseStr;
            }
            return errMsg;
        }

        /// <summary>
        /// 删除笔记上的楼盘
        /// </summary>
        /// <param name="ProjectHouseIDStr"></param>
        /// <returns></returns>
        public string DeleProcjectInderface(string ProjectHouseIDStr)
        {

            SystemParamValue spv = new SystemParamValue();
            string IsTran = spv.getParamValue("250599", "1");
            if (IsTran != "1")//启用参数
            {
                return "";
            }
            ZRLoginDataReturnEntity loginReturn = LoginInderface();
            string viewID = loginReturn.userid;
            string access_token = loginReturn.access_token;

            if (viewID == "" || access_token == "")
            {
                return "登陆失败";
            }

            // ProjectHouseIDStr is passed through unchanged as the projectIds string. This method
            // does not split or check it.
            string paramStr = "{\"source_id\":\"21\",\"view_id\":\"" + viewID + "\",\"access_token\":\"" + access_token + "\",\"version\":\"1.1.0\",\"data\":{\"projectIds\":\"" + ProjectHouseIDStr + "\"}}";
            string logParamStr = paramStr.Replace(access_token, "******");
            string json = System.Web.HttpUtility.UrlEncode("jsonStr");
            string allParamStr = json + "=" + System.Web.HttpUtility.UrlEncode(paramStr);
            string url = spv.getParamValue("250599", "4");
            string responseStr = HttpRequest(allParamStr, url + "delHouses.json");

            string errMsg = "";

            try
            {
                ZRReturnEntity returnEntiry = JsonConvert.DeserializeObject<ZRReturnEntity>(responseStr);
                AddOperationLog("[删除楼盘] 请求报文：" + logParamStr + "，返回结果：" + returnEntiry.code + "-" + returnEntiry.msg); //保存调用日志
                if (returnEntiry.code != "0")
                {
                    errMsg = returnEntiry.code + "-" + returnEntiry.msg;
                }
            }
            catch(Exception ex)
            {
                AddOperationLog("[删除楼盘] 请求报文：" + logParamStr + "，返回结果：" + responseStr); //保存调用日志
                errMsg = responseStr;
            }

            return errMsg;
        }

        /// <summary>
        /// 同步楼盘图片到笔记系统
        /// </summary>
        /// <param name="dt">楼盘图片新查询出来的DataTable</param>
        public string ProcjectImageInderface(DataTable dt)
        {
            SystemParamValue spv = new SystemParamValue();
            string IsTran = spv.getParamValue("250599", "1");
            if (IsTran != "1")//启用参数
            {
                return "";
            }
            ZRLoginDataReturnEntity loginReturn = LoginInderface();
            string viewID = loginReturn.userid;
            string access_token = loginReturn.access_token;

            // Login runs before the empty-table check. An empty or null table can therefore still
            // cause a login request and session update, then returns an empty string without
            // posting.
            if (viewID == "" || access_token == "")
            {
                return "登陆失败";
            }

            if (dt == null || dt.Rows.Count == 0)
            {
                return "";
            }
            //获取楼盘图片信息
            string dataStr = GetProjectImageEntityList(dt);

            // The imgs value is the JSON array built from the table rows, nested directly into the
            // data object.
            string paramStr = "{\"source_id\":\"21\",\"view_id\":\"" + viewID + "\",\"access_token\":\"" + access_token + "\",\"version\":\"1.1.0\",\"data\":{\"imgs\":" + dataStr + "}}";
            string logParamStr = paramStr.Replace(access_token, "******");
            string json = System.Web.HttpUtility.UrlEncode("jsonStr");
            string allParamStr = json + "=" + System.Web.HttpUtility.UrlEncode(paramStr);

            string url = spv.getParamValue("250599", "4");
            string responseStr = HttpRequest(allParamStr, url + "inputBuildImg.json");
            string errMsg = "";

            try
            {
                ZRReturnEntity returnEntiry = JsonConvert.DeserializeObject<ZRReturnEntity>(responseStr);
                AddOperationLog("[推送楼盘图片] 请求报文：" + logParamStr + "，返回结果：" + returnEntiry.code + "-" + returnEntiry.msg); //保存调用日志

                if (returnEntiry.code != "0")
                {
                    errMsg = returnEntiry.code + "-" + returnEntiry.msg;
                }
            }
            catch(Exception ex)
            {

                AddOperationLog("[推送楼盘图片] 请求报文：" + logParamStr + "，返回结果：" + responseStr); //保存调用日志
                errMsg = responseStr;

            }
            return errMsg;
        }

        /// <summary>
        /// 根据图片ID 删除楼盘图片
        /// </summary>
        /// <param name="id"></param>
        /// <param name="imageIDStr"></param>
        public string DeleProcjectImageInderface(long id, string imageIDStr)
        {

            SystemParamValue spv = new SystemParamValue();
            string IsTran = spv.getParamValue("250599", "1");
            if (IsTran != "1")//启用参数
            {
                return "";
            }
            ZRLoginDataReturnEntity loginReturn = LoginInderface();

            string viewID = loginReturn.userid;
            string access_token = loginReturn.access_token;

            if (viewID == "" || access_token == "")
            {
                return "登陆失败";
            }

            // This maps the product row id to its ProjectHouseID. An id with no matching row
            // yields "0", which is still sent.
            string ProjectHouseID = GetProjectHouseID(id);

            // imageIDStr is sent as the imgIds string exactly as the caller supplied it.
            string paramStr = "{\"source_id\":\"21\",\"view_id\":\"" + viewID + "\",\"access_token\":\"" + access_token + "\",\"version\":\"1.1.0\",\"data\":{\"projectId\":\"" + ProjectHouseID + "\",\"imgIds\":\"" + imageIDStr + "\"}}";
            string logParamStr = paramStr.Replace(access_token, "******");
            string json = System.Web.HttpUtility.UrlEncode("jsonStr");
            string allParamStr = json + "=" + System.Web.HttpUtility.UrlEncode(paramStr);
            string url = spv.getParamValue("250599", "4");
            string responseStr = HttpRequest(allParamStr, url + "delHouseImgs.json");

            string errMsg = "";

            try
            {
                ZRReturnEntity returnEntiry = JsonConvert.DeserializeObject<ZRReturnEntity>(responseStr);
                AddOperationLog("[删除楼盘图片] 请求报文：" + logParamStr + "，返回结果：" + returnEntiry.code + "-" + returnEntiry.msg); //保存调用日志

                if (returnEntiry.code != "0")
                {
                    errMsg = returnEntiry.code + "-" + returnEntiry.msg;
                }
            }
            catch(Exception ex)
            {

                AddOperationLog("[删除楼盘图片] 请求报文：" + logParamStr + "，返回结果：" + responseStr); //保存调用日志
                errMsg = responseStr;
            }

            return errMsg;
        }


        /// <summary>
        /// This overload derives the image id list from a FileID through GetFileImageIDStr. It
        /// otherwise matches the string overload and posts to the same endpoint.
        /// </summary>
        public string DeleProcjectImageInderface(long id, long FileID)
        {

            SystemParamValue spv = new SystemParamValue();
            string IsTran = spv.getParamValue("250599", "1");
            if (IsTran != "1")//启用参数
            {
                return "";
            }
            ZRLoginDataReturnEntity loginReturn = LoginInderface();

            string viewID = loginReturn.userid;
            string access_token = loginReturn.access_token;

            if (viewID == "" || access_token == "")
            {
                return "登陆失败";
            }

            string ProjectHouseID = GetProjectHouseID(id);
            // A FileID with no System_File rows yields an empty imgIds string, and the request is
            // still posted.
            string imageIDStr = GetFileImageIDStr(FileID);

            string paramStr = "{\"source_id\":\"21\",\"view_id\":\"" + viewID + "\",\"access_token\":\"" + access_token + "\",\"version\":\"1.1.0\",\"data\":{\"projectId\":\"" + ProjectHouseID + "\",\"imgIds\":\"" + imageIDStr + "\"}}";
            string logParamStr = paramStr.Replace(access_token, "******");
            string json = System.Web.HttpUtility.UrlEncode("jsonStr");
            string allParamStr = json + "=" + System.Web.HttpUtility.UrlEncode(paramStr);
            string url = spv.getParamValue("250599", "4");
            string responseStr = HttpRequest(allParamStr, url + "delHouseImgs.json");

            string errMsg = "";

            try
            {
                ZRReturnEntity returnEntiry = JsonConvert.DeserializeObject<ZRReturnEntity>(responseStr);
                AddOperationLog("[删除楼盘图片] 请求报文：" + logParamStr + "，返回结果：" + returnEntiry.code + "-" + returnEntiry.msg); //保存调用日志

                if (returnEntiry.code != "0")
                {
                    errMsg = returnEntiry.code + "-" + returnEntiry.msg;
                }
            }
            catch (Exception ex)
            {

                AddOperationLog("[删除楼盘图片] 请求报文：" + logParamStr + "，返回结果：" + responseStr); //保存调用日志
                errMsg = responseStr;
            }

            return errMsg;
        }


        #region 私有方法
        /// <summary>
        /// Each table row becomes one image entity, and the list is serialized to a JSON array. A
        /// null or empty table yields "[]".
        /// </summary>
        private string GetProjectImageEntityList(DataTable dtNew)
        {

            List<ZRProjectImageEntity> list = new List<ZRProjectImageEntity>();
            string result = "";

            if (dtNew != null && dtNew.Rows.Count > 0)
            {
                SystemParamValue spv = new SystemParamValue();
                // The value of item 143 in group 10000000, followed by "/", prefixes every stored
                // image path.
                string pics = spv.getParamValue("10000000", "143") + "/";
                for (int i = 0; i < dtNew.Rows.Count; i++)
                {
                    ZRProjectImageEntity ie = new ZRProjectImageEntity();
                    // The table must contain projectId, imgId, imgType, imgDesc and imgUrl
                    // columns, or the indexer throws. DBNull cells become empty strings through
                    // ToString.
                    ie.projectId = dtNew.Rows[i]["projectId"].ToString();
                    ie.imgId = dtNew.Rows[i]["imgId"].ToString();
                    ie.imgType = dtNew.Rows[i]["imgType"].ToString();
                    ie.imgDesc = dtNew.Rows[i]["imgDesc"].ToString();
                    // Backslashes become forward slashes. For example, prefix "B/" with path
                    // "img\a.jpg" gives "B/img/a.jpg".
                    ie.imgUrl = pics + dtNew.Rows[i]["imgUrl"].ToString().Replace("\\", "/");

                    list.Add(ie);
                }
            }

            result = JsonConvert.SerializeObject(list);

            return result;
        }


        /// <summary>
        /// Scans rows in order and returns true at the first row whose imgId text equals imageID. A
        /// null or empty table gives false.
        /// </summary>
        private bool IsInImageList(string imageID, DataTable dt)
        {
            bool result = false;
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int k = 0; k < dt.Rows.Count; k++)
                {
                    if (dt.Rows[k]["imgId"].ToString() == imageID)
                    {
                        result = true;
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Reads ProjectHouseID from the first Knowledge_ProjectProduct row with the given ID, and
        /// returns "0" when no row matches.
        /// </summary>
        private string GetProjectHouseID(long id)
        {
            string result = "0";

            #region 获取projectHouseID

            string sql = "select a.ProjectHouseID from Knowledge_ProjectProduct a where a.ID = " + id.ToString();
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                result = dt.Rows[0]["ProjectHouseID"].ToString();
            }

            #endregion
            return result;
        }

        /// <summary>
        /// Collects the System_File ID values for a FileID into a comma-separated string. For
        /// example, rows 7 and 9 give "7,9", and no rows gives an empty string.
        /// </summary>
        public string GetFileImageIDStr(long FileID)
        {
            string result = "";

            #region 获取图片ID

            string sql = "select a.ID from System_File a where a.FileID = " + FileID.ToString();
            DataTable dt = new DataTable();


            DataSource.Query(sql, null, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    result = result + dt.Rows[i]["ID"].ToString() + ",";
                }
            }

            // Drops the trailing comma left by the loop, turning "7,9," into "7,9".
            if (result.Length > 0) { result = result.Substring(0, result.Length - 1); }
            #endregion
            return result;
        }


        /// <summary>
        /// 根据ID获取楼盘信息
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        private string GetProjectInfo(long id)
        {
            // Only the first row from GetProjectsByID is read, because i stays 0. When no row is
            // returned, a freshly constructed entity is still serialized and pushed.
            SalesMapDao projectDao = new SalesMapDao();

            DataTable projectTable = projectDao.GetProjectsByID(id);

            string projectDetailStr = "";
            ZRProjectEntity pModel = new ZRProjectEntity();
            if (projectTable != null && projectTable.Rows.Count > 0)
            {
                SystemParamValue spv = new SystemParamValue();
                string pics = spv.getParamValue("10000000", "143") + "/";
                var i = 0;
                // The logo is empty when LogoImg is empty. Otherwise the stored path is prefixed
                // with the image base URL and "/".
                string logUrl = projectTable.Rows[i]["LogoImg"].ToString() == "" ? "" : pics + projectTable.Rows[i]["LogoImg"].ToString(); //logo图片地址
                pModel.projectId = projectTable.Rows[i]["ID"].ToString();
                pModel.city = projectTable.Rows[i]["CityName"].ToString();
                pModel.cityFullName = projectTable.Rows[i]["CityFullName"].ToString();
                pModel.area = PublicFuction.CNullToStr(projectTable.Rows[i]["AreaName"]);
                pModel.buildType = PublicFuction.CNullToStr(projectTable.Rows[i]["ProductPropertyList"]);
                pModel.houseType = PublicFuction.CNullToStr(projectTable.Rows[i]["ProjectCatagory"]);
                pModel.propertyType = PublicFuction.CNullToStr(projectTable.Rows[i]["PropertyCategoryList"]);
                pModel.mainLayout = PublicFuction.CNullToStr(projectTable.Rows[i]["MainRoomDesigningList"]);
                pModel.projectName = PublicFuction.CNullToStr(projectTable.Rows[i]["ResName"]);
                // The remote avgPrice field takes the database minimum price and maxAvgPrice takes
                // the maximum price, both converted to integers.
                pModel.avgPrice = PublicFuction.CNullToInt(projectTable.Rows[i]["MinPrice"]);
                pModel.maxAvgPrice = PublicFuction.CNullToInt(projectTable.Rows[i]["MaxPrice"]);
                // houseArea is always sent as an empty string.
                pModel.houseArea = "";
                pModel.logo = logUrl;
                pModel.saleTime = PublicFuction.CNullToStr(projectTable.Rows[i]["OpenDate"]);
                pModel.InTime = PublicFuction.CNullToStr(projectTable.Rows[i]["DeliveryDate"]);
                // isFavorite is always sent as an empty string.
                pModel.isFavorite = "";
                pModel.decoration = PublicFuction.CNullToStr(projectTable.Rows[i]["DeliveryStandardList"]);
                pModel.descript = PublicFuction.CNullToStr(projectTable.Rows[i]["ProjectIntroduce"]);
                pModel.saleAddress = PublicFuction.CNullToStr(projectTable.Rows[i]["SalsAddress"]);
                pModel.areaPoing = PublicFuction.CNullToStr(projectTable.Rows[i]["Baidu_LatLng"]);
                pModel.marea = PublicFuction.CNullToStr(projectTable.Rows[i]["CoveredArea"]);
                pModel.telephone = PublicFuction.CNullToStr(projectTable.Rows[i]["SalesTelePhone"]);
                pModel.goodness = PublicFuction.CNullToStr(projectTable.Rows[i]["Worth"]);
                pModel.buildMaterial = PublicFuction.CNullToStr(projectTable.Rows[i]["Materials"]);
                pModel.trafficDesc = PublicFuction.CNullToStr(projectTable.Rows[i]["TrafficSituation"]);
                pModel.payDesc = PublicFuction.CNullToStr(projectTable.Rows[i]["DeliveryInfo"]);
                pModel.rightType = PublicFuction.CNullToStr(projectTable.Rows[i]["PropertyRightType"]);
                pModel.rightYear = PublicFuction.CNullToStr(projectTable.Rows[i]["PropertyRight"]);
                pModel.BuildAddress = PublicFuction.CNullToStr(projectTable.Rows[i]["ProjectAddress"]);
                // maxPropertyCost takes MaxPropertyPrice and PropertyCost takes MinPropertyPrice,
                // both kept as text.
                pModel.maxPropertyCost = PublicFuction.CNullToStr(projectTable.Rows[i]["MaxPropertyPrice"]);
                pModel.PropertyCost = PublicFuction.CNullToStr(projectTable.Rows[i]["MinPropertyPrice"]);
                pModel.developer = PublicFuction.CNullToStr(projectTable.Rows[i]["Developers"]);
                pModel.carDesc = PublicFuction.CNullToStr(projectTable.Rows[i]["CarInfo"]);
                pModel.buildTime = PublicFuction.CNullToStr(projectTable.Rows[i]["BuildingDate"]);
                pModel.buildProgress = PublicFuction.CNullToStr(projectTable.Rows[i]["BuildProgress"]);
                pModel.saleStatus = PublicFuction.CNullToStr(projectTable.Rows[i]["SaleStatusList"]);
                pModel.projectComplete = PublicFuction.CNullToStr(projectTable.Rows[i]["EnvironmentSupporting"]);
                pModel.carRadio = PublicFuction.CNullToStr(projectTable.Rows[i]["CarRate"]);
                pModel.carNumber = PublicFuction.CNullToInt(projectTable.Rows[i]["CarCount"]);
                pModel.greenRatio = PublicFuction.CNullToStr(projectTable.Rows[i]["GreeningRate"]);

            }
            projectDetailStr = JsonConvert.SerializeObject(pModel);

            return projectDetailStr;

        }

        /// <summary>
        /// 保存操作日志
        /// </summary>
        /// <param name="Summary">描述</param>
        private void AddOperationLog(string Summary)
        {
            // Doubles single quotes so the summary stays inside the quoted SQL literal. For
            // example, it's becomes it''s.
            string summary = Summary.Replace("'", "''");

            DataTable setTable = new DataTable();

            // The session user id is converted to an integer so it can be concatenated into the
            // SQL unquoted.
            string userId = PublicFuction.CNullToInt(HttpContext.Current.Session["UserID"]).ToString();

            // The row stores the database server's current time, an empty IP and TypeID 0.
            string baseSql = "Insert Into System_OperationLog ( UserID,Summary,OperatorDate,IP,TypeID) \r\n" +
            "values(" + userId + ",'" + summary + "',getdate(),'',0) \r\n";

            try
            {
                // Exceptions from the insert are caught and dropped, so a failed log write does
                // not propagate to the sync call.
                DataSource.Execute(baseSql, null);
            }
            catch { }
        }

        /// <summary>
        /// Posts the already form-encoded body as UTF-8 and returns the response text. Errors
        /// raised while sending or reading come back as strings, so callers can tell a body from an
        /// error message only by failing to parse it.
        /// </summary>
        private string HttpRequest(string json, string url)
        {
            string result = "";
            // ContentLength must equal the UTF-8 byte count, not the string length, so the bytes
            // are computed first.
            byte[] bs = System.Text.Encoding.UTF8.GetBytes(json);

            HttpWebRequest webrequest = (HttpWebRequest)WebRequest.Create(url);
            webrequest.Method = "POST";
            webrequest.ContentLength = bs.Length;
            webrequest.ContentType = "application/x-www-form-urlencoded";

            try
            {
                // The using block closes the request stream after writing, which is needed before
                // GetResponse can send the request.
                using (Stream reqstream = webrequest.GetRequestStream())
                {
                    reqstream.Write(bs, 0, bs.Length);
                }

                //获取POST响应  
                HttpWebResponse webresponse = (HttpWebResponse)webrequest.GetResponse();
                // GetResponse throws for 4xx and 5xx statuses, so this else branch handles other
                // non-200 codes. For example, 201 gives "POST failed. Received HTTP Created".
                if (webresponse.StatusCode == HttpStatusCode.OK)
                {
                    //外部接口调用成功则返回
                    Stream rstream = webresponse.GetResponseStream();
                    StreamReader sr = new StreamReader(rstream);
                    result = sr.ReadToEnd();
                    sr.Close();
                    rstream.Close();
                }
                else
                {
                    string str = String.Format("POST failed. Received HTTP {0}", webresponse.StatusCode);
                    result = str;
                }
                webresponse.Close();

                return result;
            }
            catch (Exception exp)
            {
                // Exceptions are returned as their message text. For example, a 404 surfaces as
                // the WebException message rather than as a JSON body.
                result = exp.Message;
                return result;
            }
        }
        #endregion
    }
}
