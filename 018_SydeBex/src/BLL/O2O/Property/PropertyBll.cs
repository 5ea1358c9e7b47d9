/*
 * Serves property-side lookups to the front end: cities, precincts under a city, child houses,
 * child districts, an owner's addresses, home-page pictures, desktop entries, page links,
 * switch-precinct contacts and service phones. Each public method follows the same path. It seeds
 * a response with code "0000", checks the IDs it requires, asks a new CityDao for a DataTable, and
 * copies each row's columns into a typed result object appended to Record. Errors inside the DAO
 * call or the row mapping are caught and become code "4000" with the exception text, while failed
 * ID checks throw to the caller. Every call builds its own response and its own CityDao.
 */
using COSystemLib.Base;
using SydeBex.BLL.O2O.Base;
using System;
using System.Collections.Generic;
using ObteLix.O2O.Common;
using ObteLix.O2O.Property.Dao;
using System.Data;

namespace SydeBex.BLL.O2O.Property
{
    public class PropertyBll : O2OBase
    {
        /// <summary>
        /// 获取城市列表
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public ResponseData O2OGetCityList(CityQuery queryEntity)
        {
            //返回前台的数据
            ResponseData rsData = new ResponseData();
            // Record starts as an empty list, so callers get an empty list rather than null when
            // the DAO returns no rows or fails before any row is mapped.
            rsData.Record = new List<object>();
            // The success code and message are set up front and only overwritten in the catch
            // block, so an empty result still reports "0000".
            rsData.NWRespCode = "0000";
            rsData.NWErrMsg = "处理成功！";

            // The DAO call and the row mapping both sit inside this try, so a database error or a
            // missing column becomes a "4000" response instead of an exception.
            try
            {
                CityDao dao = new CityDao();
                // queryEntity is passed to the DAO unchanged; this method applies no checks or
                // filtering of its own.
                DataTable dtCitys = dao.GetCityList(queryEntity);

                // A null table and a zero-row table are handled the same way: Record stays empty
                // and RecordCount is not assigned here.
                if (dtCitys != null && dtCitys.Rows.Count > 0)
                {
                    for (int i = 0; i < dtCitys.Rows.Count; i++)
                    {
                        CityResult objResult = new CityResult();
                        // The DataRow string indexer throws ArgumentException when the table lacks
                        // a named column such as "PY", and the catch below turns that into "4000".
                        // CityID is read from the "ID" column and CityName from "AreaName".
                        objResult.CityID = dtCitys.Rows[i]["ID"].CNullToInt();
                        objResult.CityName = dtCitys.Rows[i]["AreaName"].CNullToStr();
                        objResult.PY = dtCitys.Rows[i]["PY"].CNullToStr();
                        objResult.IsHot = dtCitys.Rows[i]["IsHot"].CNullToByte();

                        rsData.Record.Add(objResult);
                    }

                    // RecordCount equals the number of rows mapped, so 3 rows give 3 CityResult
                    // entries and a RecordCount of 3.
                    rsData.RecordCount = dtCitys.Rows.Count;
                }
            }
            catch (Exception ex)
            {
                // Rows mapped before the failure stay in Record, so a "4000" response can still
                // carry a partial list.
                rsData.NWRespCode = "4000";
                rsData.NWErrMsg = "处理失败：" + ex.Message;
            }

            return rsData;
        }

        /// <summary>
        /// 获取城市下的小区列表
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public ResponseData O2OGetPreinctByCity(ObteLix.O2O.Common.CityQuery queryEntity)
        {
            //返回前台的数据
            ResponseData rsData = new ResponseData();
            rsData.Record = new List<object>();
            rsData.NWRespCode = "0000";
            rsData.NWErrMsg = "处理成功！";

            // This check runs before the try block, so a zero CityID throws out of the method to
            // the caller rather than producing a "4000" response.
            if (queryEntity.CityID == 0)
            {
                throw new Exception("CityID不能为0");
            }

            try
            {
                CityDao dao = new CityDao();
                int recordCount = 0;
                // This lookup takes its count from the DAO through the ref parameter, not from the
                // table size as the other methods do.
                DataTable dtPrecinct = dao.GetPrecinctList(queryEntity, ref recordCount);

                if (dtPrecinct != null && dtPrecinct.Rows.Count > 0)
                {
                    for (int i = 0; i < dtPrecinct.Rows.Count; i++)
                    {
                        PrecinctResult objResult = new PrecinctResult();
                        objResult.AreaName = dtPrecinct.Rows[i]["AreaName"].CNullToStr();
                        objResult.PrecinctID = dtPrecinct.Rows[i]["ID"].CNullToInt();
                        objResult.PrecinctName = dtPrecinct.Rows[i]["PrecinctName"].CNullToStr();
                        // Distance is read as a decimal and HouseID as a 64-bit value, whereas
                        // O2OGetChildHouseTreeList reads HouseID with CNullToInt.
                        objResult.Distance = dtPrecinct.Rows[i]["Distance"].CNullToDec();
                        objResult.HouseID = dtPrecinct.Rows[i]["HouseID"].CNullToInt64();

                        rsData.Record.Add(objResult);
                    }

                    // RecordCount is the DAO's recordCount, not dtPrecinct.Rows.Count, so the two
                    // can differ. For example, 10 rows with a recordCount of 57 give Record 10
                    // entries and RecordCount 57. When no rows come back, RecordCount is not
                    // assigned even if recordCount is nonzero.
                    rsData.RecordCount = recordCount;
                }
            }
            catch (Exception ex)
            {
                rsData.NWRespCode = "4000";
                rsData.NWErrMsg = "处理失败：" + ex.Message;
            }

            return rsData;
        }

        /// <summary>
        /// 获取房屋的下级房屋列表
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public ResponseData O2OGetChildHouseTreeList(HouseQueryBase queryEntity)
        {
            //返回前台的数据
            ResponseData rsData = new ResponseData();
            rsData.Record = new List<object>();
            rsData.NWRespCode = "0000";
            rsData.NWErrMsg = "处理成功！";

            try
            {
                CityDao dao = new CityDao();
                // No ID check is made here; whatever HouseQueryBase holds goes straight to the
                // DAO.
                DataTable dtHouse = dao.GetChildHouse(queryEntity);

                if (dtHouse != null && dtHouse.Rows.Count > 0)
                {
                    for (int i = 0; i < dtHouse.Rows.Count; i++)
                    {
                        PropertyHouseInfoResult objResult = new PropertyHouseInfoResult();
                        // Each row becomes one flat PropertyHouseInfoResult. Level, DeepestNode
                        // and SecDeepestNode are copied as the DAO supplies them, and this method
                        // builds no nesting between houses.
                        objResult.HouseID = dtHouse.Rows[i]["HouseID"].CNullToInt();
                        objResult.ResName = dtHouse.Rows[i]["ResName"].CNullToStr();
                        objResult.HouseName = dtHouse.Rows[i]["HouseName"].CNullToStr();
                        objResult.Reskind = dtHouse.Rows[i]["Reskind"].CNullToInt();
                        objResult.RoomStatus = dtHouse.Rows[i]["RoomStatus"].CNullToStr();
                        objResult.RoomStatusName = dtHouse.Rows[i]["RoomStatusName"].CNullToStr();
                        objResult.Level = dtHouse.Rows[i]["Level"].CNullToInt();
                        objResult.DeepestNode = dtHouse.Rows[i]["DeepestNode"].CNullToInt();
                        objResult.SecDeepestNode = dtHouse.Rows[i]["SecDeepestNode"].CNullToInt();

                        rsData.Record.Add(objResult);
                    }

                    rsData.RecordCount = dtHouse.Rows.Count;
                }
            }
            catch (Exception ex)
            {
                rsData.NWRespCode = "4000";
                rsData.NWErrMsg = "处理失败：" + ex.Message;
            }

            return rsData;
        }

        /// <summary>
        /// 获取子级区域
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public ResponseData O2OGetChildDistrict(DistrictQueryBase queryEntity)
        {
            //返回前台的数据
            ResponseData rsData = new ResponseData();
            rsData.Record = new List<object>();
            rsData.NWRespCode = "0000";
            rsData.NWErrMsg = "处理成功！";

            try
            {
                CityDao dao = new CityDao();
                // Rows are copied in the order the DAO returns them. OrderID is passed through to
                // the caller and is not used for sorting here.
                DataTable dtDistrict = dao.GetChildDistrict(queryEntity);

                if (dtDistrict != null && dtDistrict.Rows.Count > 0)
                {
                    for (int i = 0; i < dtDistrict.Rows.Count; i++)
                    {
                        DistrictResult objResult = new DistrictResult();
                        objResult.ID = dtDistrict.Rows[i]["ID"].CNullToInt();
                        objResult.AreaCode = dtDistrict.Rows[i]["AreaCode"].CNullToStr();
                        objResult.AreaName = dtDistrict.Rows[i]["AreaName"].CNullToStr();
                        objResult.ParentAreaCode = dtDistrict.Rows[i]["ParentAreaCode"].CNullToStr();
                        objResult.OrderID = dtDistrict.Rows[i]["OrderID"].CNullToInt();

                        rsData.Record.Add(objResult);
                    }

                    rsData.RecordCount = dtDistrict.Rows.Count;
                }
            }
            catch (Exception ex)
            {
                rsData.NWRespCode = "4000";
                rsData.NWErrMsg = "处理失败：" + ex.Message;
            }

            return rsData;
        }

        /// <summary>
        /// 查询小区业主地址列表，用于切换地址界面
        /// 返回：之前绑定过地址的小区列表
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public ResponseData O2OGetPrecinctOwnerAddress(HouseQueryBase queryEntity)
        {
            //返回前台的数据
            ResponseData rsData = new ResponseData();
            rsData.Record = new List<object>();
            rsData.NWRespCode = "0000";
            rsData.NWErrMsg = "处理成功！";

            // OwnerID and PrecinctID must both be nonzero. The owner check runs first, and both
            // throw before the try, so they surface as exceptions rather than as "4000".
            if (queryEntity.OwnerID == 0)
            {
                throw new Exception("业主编号不能为0");
            }

            if (queryEntity.PrecinctID == 0)
            {
                throw new Exception("项目编号不能为0");
            }

            try
            {
                CityDao dao = new CityDao();
                DataTable dtOwner = dao.GetPrecinctOwnerAddress(queryEntity);

                if (dtOwner != null && dtOwner.Rows.Count > 0)
                {
                    for (int i = 0; i < dtOwner.Rows.Count; i++)
                    {
                        OwnerAddressResult objResult = new OwnerAddressResult();
                        objResult.HouseID = dtOwner.Rows[i]["HouseID"].CNullToInt();
                        // Status is narrowed to a byte with CNullToByte, and StatusName is passed
                        // through as text.
                        objResult.Status = dtOwner.Rows[i]["Status"].CNullToByte();
                        objResult.StatusName = dtOwner.Rows[i]["StatusName"].CNullToStr();

                        rsData.Record.Add(objResult);
                    }

                    rsData.RecordCount = dtOwner.Rows.Count;
                }
            }
            catch (Exception ex)
            {
                rsData.NWRespCode = "4000";
                rsData.NWErrMsg = "处理失败：" + ex.Message;
            }

            return rsData;
        }

        /// <summary>
        /// 8014 项目主页的顶部图片滚动
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public ModifyResponseData O2OGetHomePagePics(HouseQueryBase queryEntity)
        {
            //返回前台的数据
            ModifyResponseData rsData = new ModifyResponseData();
            // This method returns ModifyResponseData instead of ResponseData because it also fills
            // LastUpdateTime further down.
            rsData.Record = new List<object>();
            rsData.NWRespCode = "0000";
            rsData.NWErrMsg = "处理成功！";

            // A zero PrecinctID throws before any DAO call is made.
            if (queryEntity.PrecinctID == 0)
            {
                throw new Exception("小区编号不能为0");
            }

            try
            {
                CityDao dao = new CityDao();
                DataTable dtNotice = dao.GetHomePagePics(queryEntity);

                if (dtNotice != null && dtNotice.Rows.Count > 0)
                {
                    for (int i = 0; i < dtNotice.Rows.Count; i++)
                    {
                        NoticeResult objResult = new NoticeResult();
                        // The stored picture ID is turned into PicUrl through GetImageUrl, so the
                        // client receives a URL rather than the raw ID.
                        objResult.PicUrl = this.GetImageUrl(dtNotice.Rows[i]["PicID"].CNullToInt64());
                        objResult.TargetType = dtNotice.Rows[i]["TargetType"].CNullToByte();
                        objResult.TargetID = dtNotice.Rows[i]["TargetID"].CNullToInt64();
                        objResult.TargetTitle= dtNotice.Rows[i]["TargetTitle"].CNullToStr();
                        objResult.RuleCategory = dtNotice.Rows[i]["RuleCategory"].CNullToByte();
                        objResult.RuleValue = dtNotice.Rows[i]["RuleValue"].CNullToStr();
                        rsData.Record.Add(objResult);
                    }

                    rsData.RecordCount = dtNotice.Rows.Count;
                    // LastUpdateTime is taken from the first row only, and values in later rows
                    // are ignored. It is set only when at least one row exists.
                    rsData.LastUpdateTime = dtNotice.Rows[0]["LastUpdateTime"].CNullToStr();
                }
            }
            catch (Exception ex)
            {
                rsData.NWRespCode = "4000";
                rsData.NWErrMsg = "处理失败：" + ex.Message;
            }

            return rsData;
        }

        /// <summary>
        /// 8035 小区微信桌面
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public ResponseData O2OGetPrecinctDesktop(QueryCode8019 queryEntity)
        {
            //返回前台的数据
            ResponseData rsData = new ResponseData();
            rsData.Record = new List<object>();
            rsData.NWRespCode = "0000";
            rsData.NWErrMsg = "处理成功！";

            if (queryEntity.PrecinctID == 0)
            {
                throw new Exception("小区编号不能为0");
            }

            try
            {
                CityDao dao = new CityDao();
                DataTable dt = dao.GetPrecinctDesktop(queryEntity);

                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        PrecinctDesktop objResult = new PrecinctDesktop();
                        // DAO columns are renamed on the way out: "Category" becomes RuleCategory
                        // and "TValue" becomes RuleValue, while TKey keeps its name and IconID
                        // becomes IconUrl through GetImageUrl.
                        objResult.RuleCategory = dt.Rows[i]["Category"].CNullToByte();
                        objResult.TKey = dt.Rows[i]["TKey"].CNullToStr();
                        objResult.RuleValue = dt.Rows[i]["TValue"].CNullToStr();
                        objResult.IconUrl = this.GetImageUrl(dt.Rows[i]["IconID"].CNullToInt64());

                        rsData.Record.Add(objResult);
                    }

                    rsData.RecordCount = dt.Rows.Count;
                }
            }
            catch (Exception ex)
            {
                rsData.NWRespCode = "4000";
                rsData.NWErrMsg = "处理失败：" + ex.Message;
            }

            return rsData;
        }

        /// <summary>
        /// 8036 小区微信页面连接
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public ResponseData O2OGetPrecinctPageLink(HouseQueryBase queryEntity)
        {
            //返回前台的数据
            ResponseData rsData = new ResponseData();
            rsData.Record = new List<object>();
            rsData.NWRespCode = "0000";
            rsData.NWErrMsg = "处理成功！";

            if (queryEntity.PrecinctID == 0)
            {
                throw new Exception("小区编号不能为0");
            }

            try
            {
                CityDao dao = new CityDao();
                DataTable dt = dao.GetPrecinctPageLink(queryEntity);

                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        PageLink objResult = new PageLink();
                        // Type is read as a byte, and Name and Url are copied as text exactly as
                        // the DAO returns them.
                        objResult.Type = dt.Rows[i]["Type"].CNullToByte();
                        objResult.Name = dt.Rows[i]["Name"].CNullToStr();
                        objResult.Url = dt.Rows[i]["Url"].CNullToStr();
                        // The picture ID is converted to PicUrl with GetImageUrl in the same way
                        // as in O2OGetHomePagePics, here once for each page link.
                        objResult.PicUrl = GetImageUrl(dt.Rows[i]["PicID"].CNullToInt64());

                        rsData.Record.Add(objResult);
                    }

                    rsData.RecordCount = dt.Rows.Count;
                }
            }
            catch (Exception ex)
            {
                rsData.NWRespCode = "4000";
                rsData.NWErrMsg = "处理失败：" + ex.Message;
            }

            return rsData;
        }

        /// <summary>
        /// 8034 切换小区地址
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public ResponseData O2OSwitchPrecinct(HouseQueryBase queryEntity)
        {
            //返回前台的数据
            ResponseData rsData = new ResponseData();
            rsData.Record = new List<object>();
            rsData.NWRespCode = "0000";
            rsData.NWErrMsg = "处理成功！";

            if (queryEntity.OwnerID == 0)
            {
                throw new Exception("业主编号不能为0");
            }

            if (queryEntity.PrecinctID == 0)
            {
                throw new Exception("项目编号不能为0");
            }

            try
            {
                CityDao dao = new CityDao();
                // Only the first row of the returned table is read; any further rows are ignored.
                DataTable dt = dao.SwitchPrecinct(queryEntity);

                if (dt != null && dt.Rows.Count > 0)
                {
                    ResultCode8034 objResult = new ResultCode8034();
                    // ServiceCall and CompanyCall are copied as text, and ServiceCallLogo is a URL
                    // built from the ServiceCallLogoID column via GetImageUrl.
                    objResult.ServiceCall = dt.Rows[0]["ServiceCall"].CNullToStr();
                    objResult.ServiceCallLogo = GetImageUrl(dt.Rows[0]["ServiceCallLogoID"].CNullToInt64());
                    objResult.CompanyCall = dt.Rows[0]["CompanyCall"].CNullToStr();

                    rsData.Record.Add(objResult);
                }

                // RecordCount is set to 1 whether or not a row was found. An empty or null table
                // therefore yields a RecordCount of 1 with an empty Record, while an exception
                // skips this line.
                rsData.RecordCount = 1;
            }
            catch (Exception ex)
            {
                rsData.NWRespCode = "4000";
                rsData.NWErrMsg = "处理失败：" + ex.Message;
            }

            return rsData;
        }

        /// <summary>
        /// 8037 小区服务电话
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public ResponseData Bll8037(QueryCode8037 queryEntity)
        {
            //返回前台的数据
            ResponseData rsData = new ResponseData();
            rsData.Record = new List<object>();
            rsData.NWRespCode = "0000";
            rsData.NWErrMsg = "处理成功！";

            try
            {
                CityDao dao = new CityDao();
                // This method makes no precondition check on queryEntity; its values go to Dao8037
                // as they are.
                DataTable dt = dao.Dao8037(queryEntity);

                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        ResultCode8037 objResult = new ResultCode8037();
                        objResult.Name = dt.Rows[i]["Name"].CNullToStr();
                        objResult.Phone = dt.Rows[i]["Phone"].CNullToStr();
                        // Category is stored as a byte and CategoryName as text, with one
                        // ResultCode8037 per row in the order Dao8037 returns them.
                        objResult.Category = dt.Rows[i]["Category"].CNullToByte();
                        objResult.CategoryName = dt.Rows[i]["CategoryName"].CNullToStr();
                        objResult.OrderID = dt.Rows[i]["OrderID"].CNullToInt();

                        rsData.Record.Add(objResult);
                    }

                    rsData.RecordCount = dt.Rows.Count;
                }
            }
            catch (Exception ex)
            {
                // Only exceptions raised inside the try reach this handler, and the exception
                // message is appended after the fixed failure prefix.
                rsData.NWRespCode = "4000";
                rsData.NWErrMsg = "处理失败：" + ex.Message;
            }

            return rsData;
        }

    }
}
