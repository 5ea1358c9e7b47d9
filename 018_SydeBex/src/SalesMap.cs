/*
 * Returns map data for a project in two shapes, each wrapped in a ResponseData reply.
 * GetProjectMapInfo queries the map table directly and copies each row into a MapInfoEntity.
 * GetIpadMapInfo reads through SalesMapDao and builds one IpadMapInfoEntity from the first row. It
 * then adds one IpadClickAreaEntity hot area per row, swapping the coordinate order of each
 * TopLeftPoint. Both methods start as "0000" and report "4000" on exceptions, though
 * GetIpadMapInfo absorbs errors in its hot-area loop separately.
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
    /// <summary>
    /// Holds one row of House_MapInfo joined to its Crm_HouseInfo record, with each column copied
    /// as its string form.
    /// </summary>
    public class MapInfoEntity
    {
        /// <summary>
        /// 楼盘ID
        /// </summary>
        public int HouseID;
        /// <summary>
        /// Flash动画地址，无则返回“”
        /// </summary>
        public string FlashFile;
        /// <summary>
        /// 表示“沙盘附图”属性的集合，含有如下三种类型
        ///  -  Rect(x,y,width.height) 矩形
        ///  -  Polygon(x1,y1,x2,y2,...) 多边形
        ///  -  Circle(x,y,r) 圆
        /// </summary>
        public string MapAttribute;
        /// <summary>
        /// 类型名称，有如下内容
        ///  -  草图
        ///  -  电子沙盘
        ///  -  动画演示
        ///  -  实物模型
        /// </summary>
        public string MapType;
        /// <summary>
        /// 直接返回附图名称
        /// </summary>
        public string TypeAttribute;
        public string ShowResKind;
    }

    /// <summary>
    /// The whole reply of GetIpadMapInfo: header values come from the first result row, and
    /// AreaClick gets one entry per row.
    /// </summary>
    public class IpadMapInfoEntity
    {
        /// <summary>
        /// 楼盘ID
        /// </summary>
        public int HouseID;
        /// <summary>
        /// 沙盘图片地址，无则返回“”
        /// </summary>
        public string MapUrl;
        /// <summary>
        /// 多媒体大小，返回宽和高（竖线隔开），无则返回“”
        /// </summary>
        public string PicSize;
        /// <summary>
        /// 热区集合
        /// </summary>
        public List<IpadClickAreaEntity> AreaClick;
    }

    public class IpadClickAreaEntity
    {
        /// <summary>
        /// MapUrlRect左上角坐标,左上角纵坐标,左上角横坐标
        /// </summary>
        public string TopLeftPoint;
        /// <summary>
        /// MapUrlRect右下角坐标,右下角横坐标,右下角纵坐标
        /// </summary>
        public string DownRightPoint;
        /// <summary>
        /// 对应字符属性的名称,名称的类型
        /// </summary>
        public string TargetName;
        /// <summary>
        /// 对应字符属性的编码
        /// </summary>
        public int TargetId;
        /// <summary>
        /// 对应字符属性的类型
        /// </summary>
        public int Reskind;
    }

    public class SalesMap
    {
        /// <summary>
        /// 获取楼盘沙盘信息
        /// </summary>
        /// <param name="houseId">楼盘ID</param>
        /// <returns></returns>
        public ResponseData GetProjectMapInfo(int houseId)
        {
            // With houseId 12, the query ends in "Where A.HouseID = 12". The left join keeps map
            // rows that have no matching Crm_HouseInfo record.
            String sqlWhere = "Select A.*,B.* From House_MapInfo A Left Join Crm_HouseInfo B On A.HouseID=B.ID Where A.HouseID = {0}";

            sqlWhere = string.Format(sqlWhere, houseId);

            ResponseData RspData = new ResponseData();
            RspData.Record = new List<object>();
            RspData.NWRespCode = "0000";
            RspData.NWErrMsg = ("处理成功！");

            try
            {
                DataTable houseUnits = new DataTable();
                COSystemLib.DataSource.Query(sqlWhere, null, houseUnits);
                if (houseUnits != null && houseUnits.Rows.Count > 0)
                {
                    for (int i = 0; i < houseUnits.Rows.Count; i++)
                    {
                        MapInfoEntity Entity = new MapInfoEntity();
                        // ToString turns a DBNull cell into "", so null text columns become empty
                        // strings. An empty or non-numeric HouseID makes int.Parse throw, and the
                        // whole reply becomes "4000".
                        Entity.HouseID = int.Parse(houseUnits.Rows[i]["HouseID"].ToString());
                        Entity.FlashFile = houseUnits.Rows[i]["FlashFile"].ToString();
                        Entity.MapAttribute = houseUnits.Rows[i]["MapAttribute"].ToString();
                        Entity.MapType = houseUnits.Rows[i]["MapType"].ToString();
                        Entity.TypeAttribute = houseUnits.Rows[i]["TypeAttribute"].ToString();
                        Entity.ShowResKind = houseUnits.Rows[i]["ShowResKind"].ToString();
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
        /// 获取iPad沙盘信息及热区
        /// </summary>
        /// <param name="houseId">楼盘ID</param>
        /// <returns></returns>
        public ResponseData GetIpadMapInfo(int houseId)
        {
            ResponseData RspData = new ResponseData();
            RspData.Record = new List<object>();
            RspData.NWRespCode = "0000";
            RspData.NWErrMsg = ("处理成功！");

            try
            {
                SalesMapDao mapDao = new SalesMapDao();
                IpadMapInfoEntity Entity = new IpadMapInfoEntity();
                List<IpadClickAreaEntity> ListEntity = new List<IpadClickAreaEntity>();
                DataTable dtMap = mapDao.GetIPadMapInfo(houseId);
                if (dtMap != null && dtMap.Rows.Count > 0)
                {
                    string sIpadPicAddress = System.Configuration.ConfigurationManager.AppSettings["IpadPicAddress"] == null ? "" : System.Configuration.ConfigurationManager.AppSettings["IpadPicAddress"];
                    // Header fields come only from row 0. The map URL is the ProjectLogoImageUrl
                    // column with the IpadPicAddress prefix, or "" when that column is empty.
                    string MapUrl = dtMap.Rows[0]["ProjectLogoImageUrl"].ToString() == "" ? "" : sIpadPicAddress + dtMap.Rows[0]["ProjectLogoImageUrl"].ToString();
                    int houseIdTable;
                    // HouseID is taken from the PrecinctID column, not from the houseId argument.
                    // An empty value makes int.Parse throw, and the reply becomes "4000".
                    houseIdTable = int.Parse(dtMap.Rows[0]["PrecinctID"].ToString());
                    Entity.HouseID = houseIdTable;
                    Entity.MapUrl = MapUrl;
                    Entity.PicSize = dtMap.Rows[0]["FileSize"].ToString();
                    // Failures while building hot areas are absorbed here. The loop stops at the
                    // failing row, the areas collected so far are still assigned, and the reply
                    // keeps "0000".
                    try
                    {
                        for (int k = 0; k < dtMap.Rows.Count; k++)
                        {
                            IpadClickAreaEntity IpadClickAreaEntity = new IpadClickAreaEntity();
                            // A null TopLeftPoint becomes "" and skips the swap below.
                            string MapUrlRect = dtMap.Rows[k].IsNull("TopLeftPoint") ? "" : dtMap.Rows[k]["TopLeftPoint"].ToString();
                            if (!string.IsNullOrEmpty(MapUrlRect))
                            {
                                // 解决ipad 热区显示 问题
                                var arrMapUrl = MapUrlRect.Split(',');
                                // Swaps the first two comma-separated values, so "120,45" becomes
                                // "45,120". Any values after the second are dropped, and a value
                                // without a comma throws and ends the loop through the catch
                                // above.
                                MapUrlRect = arrMapUrl[1] + ",";
                                MapUrlRect += arrMapUrl[0];

                            }
                            IpadClickAreaEntity.TopLeftPoint = MapUrlRect;
                            // DownRightPoint is passed through as stored, without the swap applied
                            // to TopLeftPoint.
                            IpadClickAreaEntity.DownRightPoint = dtMap.Rows[k]["DownRightPoint"].ToString();
                            IpadClickAreaEntity.TargetId = PublicFuction.CNullToInt(dtMap.Rows[k]["TargetHouseId"]);
                            IpadClickAreaEntity.TargetName = PublicFuction.CNullToStr(dtMap.Rows[k]["TargetHouseName"]);
                            IpadClickAreaEntity.Reskind = PublicFuction.CNullToInt(dtMap.Rows[k]["ResKind"]);
                            ListEntity.Add(IpadClickAreaEntity);
                        }
                    }
                    catch (Exception)
                    {
                    }



                    Entity.AreaClick = ListEntity;
                }
                // The entity is added even when no rows come back, so the reply then holds one
                // entity with HouseID 0 and null MapUrl, PicSize and AreaClick.
                RspData.Record.Add(Entity);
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
