/*
 * Holds a property-expansion filing (RecommendInfo) and a map position for such a filing
 * (RecommendPositionInfo), both as serializable property bags whose fields start at zero, empty
 * strings, fixed enum members or the construction time. A position carries its own LocID plus a
 * RecID of the same kind as the filing's. Static helpers turn stored text back into the
 * RecStatusType and MapPositionType enums, ignoring surrounding spaces and letter case and falling
 * back to a fixed member for null or unrecognised text. A further helper turns a filing status
 * into the Chinese label shown for it.
 */
using Zalbevo.Model;
using Zalbevo.SqlServer;
using System;
using System.Data.SqlClient;
using System.Web;
using System.Web.SessionState;

namespace Zalbevo.Model
{
    /// <summary>
    /// 楼盘拓展申报信息
    /// a.楼盘基本信息
    /// b.相关城市信息
    /// c.楼盘开发商信息
    /// </summary>
    [Serializable]
    public class RecommendInfo
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public RecommendInfo()
        {
        }

        #region Model
        /// <summary>
        /// A fresh instance holds 0 here and in every other int ID field of this class until a
        /// caller assigns a value.
        /// </summary>
        private int _recid = 0;
        private int _taskid = 0;
        private string _projectno = "";
        private string _title = "";
        /// <summary>
        /// This is the only string field without an initializer, so Detailed returns null on a new
        /// instance, not an empty string like Title or ProjectNo.
        /// </summary>
        private string _detailed;
        /// <summary>
        /// Location codes are kept as strings in this class, whereas StatisticalBulletinInfo keeps
        /// the same kinds of IDs as int.
        /// </summary>
        private string _stateid = "";
        private string _provinceid = "";
        private string _cityid = "";
        private string _countyid = "";
        /// <summary>
        /// Areas and prices are single-precision floats, so each keeps only about seven significant
        /// digits; a value such as 123456.78 is held as roughly 123456.8.
        /// </summary>
        private float _landarea = 0;
        private float _lnddarea2 = 0;
        private float _constructionarea = 0;
        private float _housingarea = 0;
        private float _publicarea = 0;
        private string _type = "";
        private string _far = "";
        private string _buildingdensity = "";
        private string _greenrate = "";
        private string _maxhigh = "";
        private float _pricestartcount = 0;
        private float _pricestart = 0;
        private float _priceforecastcount = 0;
        private float _priceforecast = 0;
        private string _projecttype = "";
        /// <summary>
        /// A new filing starts at INITIALIZE in the RecStatusType workflow, while the separate
        /// Status field starts at AUDIT; the two values are stored independently and nothing here
        /// keeps them in step.
        /// </summary>
        private RecStatusType _recstatus = RecStatusType.INITIALIZE;
        private StatusType _status = StatusType.AUDIT;
        private int _createuserid = 0;
        /// <summary>
        /// DateTime.Now is read once per instance at construction, in local time, so CreateDate and
        /// UpdateDate start equal to the moment the object was built.
        /// </summary>
        private DateTime _createdate = DateTime.Now;
        private int _updateuserid = 0;
        private DateTime _updatedate = DateTime.Now;
        /// <summary>
        /// 申报ID
        /// </summary>
        public int RecID
        {
            set { _recid = value; }
            get { return _recid; }
        }
        /// <summary>
        /// 任务ID
        /// </summary>
        public int TaskID
        {
            set { _taskid = value; }
            get { return _taskid; }
        }
        /// <summary>
        /// 项目编号
        /// </summary>
        public string ProjectNo
        {
            set { _projectno = value; }
            get { return _projectno; }
        }
        /// <summary>
        /// 项目名称
        /// </summary>
        public string Title
        {
            set { _title = value; }
            get { return _title; }
        }
        /// <summary>
        /// 楼盘简介
        /// </summary>
        public string Detailed
        {
            set { _detailed = value; }
            get { return _detailed; }
        }
        /// <summary>
        /// 楼盘所在国家
        /// </summary>
        public string StateID
        {
            set { _stateid = value; }
            get { return _stateid; }
        }
        /// <summary>
        /// 楼盘所在省份
        /// </summary>
        public string ProvinceID
        {
            set { _provinceid = value; }
            get { return _provinceid; }
        }
        /// <summary>
        /// 楼盘所在城市
        /// </summary>
        public string CityID
        {
            set { _cityid = value; }
            get { return _cityid; }
        }
        /// <summary>
        /// 楼盘所在区县
        /// </summary>
        public string CountyID
        {
            set { _countyid = value; }
            get { return _countyid; }
        }
        /// <summary>
        /// 楼盘总面积
        /// </summary>
        public float LandArea
        {
            set { _landarea = value; }
            get { return _landarea; }
        }
        /// <summary>
        /// 楼盘用地面积
        /// </summary>
        public float LnddArea2
        {
            set { _lnddarea2 = value; }
            get { return _lnddarea2; }
        }
        /// <summary>
        /// 楼盘建筑面积
        /// </summary>
        public float ConstructionArea
        {
            set { _constructionarea = value; }
            get { return _constructionarea; }
        }
        /// <summary>
        /// 楼盘住宅面积
        /// </summary>
        public float HousingArea
        {
            set { _housingarea = value; }
            get { return _housingarea; }
        }
        /// <summary>
        /// 楼盘公共面积
        /// </summary>
        public float PublicArea
        {
            set { _publicarea = value; }
            get { return _publicarea; }
        }
        /// <summary>
        /// 楼盘物业类型（编码）
        /// </summary>
        public string Type
        {
            set { _type = value; }
            get { return _type; }
        }
        /// <summary>
        /// 楼盘容积率
        /// </summary>
        public string FAR
        {
            set { _far = value; }
            get { return _far; }
        }
        /// <summary>
        /// 楼盘密度
        /// </summary>
        public string BuildingDensity
        {
            set { _buildingdensity = value; }
            get { return _buildingdensity; }
        }
        /// <summary>
        /// 楼盘绿化率
        /// </summary>
        public string GreenRate
        {
            set { _greenrate = value; }
            get { return _greenrate; }
        }
        /// <summary>
        /// 楼盘最高高度
        /// </summary>
        public string MaxHigh
        {
            set { _maxhigh = value; }
            get { return _maxhigh; }
        }
        /// <summary>
        /// 开盘时间
        /// </summary>
        public float PriceStartCount
        {
            set { _pricestartcount = value; }
            get { return _pricestartcount; }
        }
        /// <summary>
        /// 开盘价格
        /// </summary>
        public float PriceStart
        {
            set { _pricestart = value; }
            get { return _pricestart; }
        }
        /// <summary>
        /// 均价预估时间
        /// </summary>
        public float PriceForecastCount
        {
            set { _priceforecastcount = value; }
            get { return _priceforecastcount; }
        }
        /// <summary>
        /// 均价预估
        /// </summary>
        public float PriceForecast
        {
            set { _priceforecast = value; }
            get { return _priceforecast; }
        }
        /// <summary>
        /// 项目类型
        /// </summary>
        public string ProjectType
        {
            set { _projecttype = value; }
            get { return _projecttype; }
        }
        /// <summary>
        /// Read and written with no checks; StringToRecStatusType restores it from stored text and
        /// GetRecStatusTypeName turns it into a display label.
        /// </summary>
        public RecStatusType RecStatus
        {
            set { _recstatus = value; }
            get { return _recstatus; }
        }
        /// <summary>
        /// A StatusType value, separate from RecStatus and not handled by either helper in this
        /// class.
        /// </summary>
        public StatusType Status
        {
            set { _status = value; }
            get { return _status; }
        }
        /// <summary>
        /// User IDs default to 0 and are not checked here.
        /// </summary>
        public int CreateUserID
        {
            set { _createuserid = value; }
            get { return _createuserid; }
        }
        public DateTime CreateDate
        {
            set { _createdate = value; }
            get { return _createdate; }
        }
        public int UpdateUserID
        {
            set { _updateuserid = value; }
            get { return _updateuserid; }
        }
        public DateTime UpdateDate
        {
            set { _updatedate = value; }
            get { return _updatedate; }
        }
        #endregion

        #region 扩展函数
        /// <summary>
        /// 反射字符串（RecStatusType）
        /// </summary>
        public static RecStatusType StringToRecStatusType(Object obj)
        {
            // Null returns LOCK instead of throwing, the same result as unrecognised text, so
            // GetRecStatusTypeName would show a missing value as rejected.
            if (obj == null)
                return RecStatusType.LOCK;
            // Trimming and upper-casing let the match ignore spacing and case, e.g. " pass "
            // becomes "PASS" and yields PASS; ToUpper here uses the current culture.
            string v = obj.ToString().Trim().ToUpper();
            RecStatusType _v = RecStatusType.LOCK;
            // Only the three literal names are matched; the text "LOCK" itself reaches the default
            // and still gives LOCK, as does any other string such as "1" or "".
            switch (v)
            {
                case "INITIALIZE": _v = RecStatusType.INITIALIZE; break;
                case "AUDIT": _v = RecStatusType.AUDIT; break;
                case "PASS": _v = RecStatusType.PASS; break;
                default: _v = RecStatusType.LOCK; break;
            }
            return _v;
        }
        /// <summary>
        /// Returns the Chinese label for a filing status: not started, under approval, approved or
        /// rejected.
        /// </summary>
        public static string GetRecStatusTypeName(RecStatusType status)
        {
            // The not-started label is the starting value, so INITIALIZE, and any enum value
            // outside the four named members, keep it because the switch has no default.
            string statusTxt = "未发起";
            switch (status)
            {
                // INITIALIZE breaks without assigning and relies on the starting label.
                case RecStatusType.INITIALIZE:
                    break;
                case RecStatusType.AUDIT:
                    statusTxt = "审批中"; break;
                case RecStatusType.PASS:
                    statusTxt = "审批通过"; break;
                // LOCK is labelled as rejected, the same member StringToRecStatusType returns for
                // null or unknown text.
                case RecStatusType.LOCK:
                    statusTxt = "拒绝"; break;
            }
            return statusTxt;
        }
        #endregion
    }

    /// <summary>
    /// 楼盘拓展申报信息
    /// a.楼盘位置信息
    /// </summary>
    [Serializable]
    public class RecommendPositionInfo
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public RecommendPositionInfo()
        {
        }

        #region Model
        /// <summary>
        /// LocID identifies the position record itself; RecID links it to a filing.
        /// </summary>
        private int _locid = 0;
        private int _recid = 0;
        /// <summary>
        /// Coordinates start at 0,0 and are floats with about seven significant digits, so a
        /// longitude like 121.4737 keeps roughly four decimal places.
        /// </summary>
        private float _longitude = 0;
        private float _latitude = 0;
        /// <summary>
        /// New positions start as ANCHOR, the same member StringToMapPositionType returns for null
        /// or unknown text.
        /// </summary>
        private MapPositionType _type = MapPositionType.ANCHOR;
        /// <summary>
        /// Zoom starts at 4 on a new instance; nothing here limits its range.
        /// </summary>
        private int _zoom = 4;
        private string _areaid = "";
        private string _markercode = "";
        private string _title = "";
        private string _tips = "";
        private int _createuserid = 0;
        private DateTime _createdate = DateTime.Now;
        private int _updateuserid = 0;
        private DateTime _updatedate = DateTime.Now;
        public int LocID
        {
            set { _locid = value; }
            get { return _locid; }
        }
        public int RecID
        {
            set { _recid = value; }
            get { return _recid; }
        }
        /// <summary>
        /// 经度
        /// </summary>
        public float Longitude
        {
            set { _longitude = value; }
            get { return _longitude; }
        }
        /// <summary>
        /// 纬度
        /// </summary>
        public float Latitude
        {
            set { _latitude = value; }
            get { return _latitude; }
        }
        /// <summary>
        /// 位置类型
        /// </summary>
        public MapPositionType Type
        {
            set { _type = value; }
            get { return _type; }
        }

        /// <summary>
        /// 缩放比例
        /// </summary>
        public int Zoom
        {
            set { _zoom = value; }
            get { return _zoom; }
        }
        /// <summary>
        /// 区域ID
        /// </summary>
        public string AreaID
        {
            set { _areaid = value; }
            get { return _areaid; }
        }
        /// <summary>
        /// 地图标记代码
        /// </summary>
        public string MarkerCode
        {
            set { _markercode = value; }
            get { return _markercode; }
        }
        /// <summary>
        /// 标题
        /// </summary>
        public string Title
        {
            set { _title = value; }
            get { return _title; }
        }
        /// <summary>
        /// 气泡文本
        /// </summary>
        public string Tips
        {
            set { _tips = value; }
            get { return _tips; }
        }
        public int CreateUserID
        {
            set { _createuserid = value; }
            get { return _createuserid; }
        }
        public DateTime CreateDate
        {
            set { _createdate = value; }
            get { return _createdate; }
        }
        public int UpdateUserID
        {
            set { _updateuserid = value; }
            get { return _updateuserid; }
        }
        public DateTime UpdateDate
        {
            set { _updatedate = value; }
            get { return _updatedate; }
        }
        #endregion

        #region 扩展函数
        /// <summary>
        /// 反射字符串（MapPositionType）
        /// </summary>
        public static MapPositionType StringToMapPositionType(Object obj)
        {
            // Null gives ANCHOR instead of throwing.
            if (obj == null)
                return MapPositionType.ANCHOR;
            string v = obj.ToString().Trim().ToUpper();
            MapPositionType _v = MapPositionType.ANCHOR;
            // Only CENTER and AREA are matched by name; " area " gives AREA, while "ANCHOR",
            // "point" or any other text reach the default and give ANCHOR.
            switch (v)
            {
                case "CENTER": _v = MapPositionType.CENTER; break;
                case "AREA": _v = MapPositionType.AREA; break;
                default: _v = MapPositionType.ANCHOR; break;
            }
            return _v;
        }
        #endregion
    }
}
