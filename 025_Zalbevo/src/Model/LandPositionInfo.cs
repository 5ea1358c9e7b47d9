/*
 * Holds one map point tied to a land parcel by LandID, with longitude, latitude, a MapPositionType
 * and tip text. A static parser turns stored text into that MapPositionType. Several rows can
 * share one LandID, told apart by Type, so one parcel can have more than one point.
 */
using System;

namespace Zalbevo.Model
{
    /// <summary>
    /// 实体类 LandPositionInfo 。(属性说明自动提取数据库字段的描述信息)
    /// </summary>
    [Serializable]
    public class LandPositionInfo
    {
        public LandPositionInfo()
        { }
        #region Model
        private int _id = 0;
        private int _landid = 0;
        /// <summary>
        /// Coordinates are float, which keeps roughly seven significant digits. A longitude such as
        /// 120.123456 is therefore held only to about five decimal places.
        /// </summary>
        private float _longitude = 0;
        private float _latitude = 0;
        /// <summary>
        /// ANCHOR is the default both here and in StringToMapPositionType.
        /// </summary>
        private MapPositionType _type = MapPositionType.ANCHOR;
        private string _tips = "";
        private int _createuserid = 0;
        private DateTime _createdate = DateTime.Now;
        private int _updateuserid = 0;
        private DateTime _updatedate = DateTime.Now;
        /// <summary>
        /// 表记录唯一标识
        /// </summary>
        public int ID
        {
            set { _id = value; }
            get { return _id; }
        }
        /// <summary>
        /// 地块ID
        /// </summary>
        public int LandID
        {
            set { _landid = value; }
            get { return _landid; }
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
        /// 类型(CENTER，AREA，ANCHOR)
        /// </summary>
        public MapPositionType Type
        {
            set { _type = value; }
            get { return _type; }
        }
        /// <summary>
        /// 详细信息
        /// </summary>
        public string Tips
        {
            set { _tips = value; }
            get { return _tips; }
        }
        /// <summary>
        /// 创建人编号
        /// </summary>
        public int CreateUserID
        {
            set { _createuserid = value; }
            get { return _createuserid; }
        }
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreateDate
        {
            set { _createdate = value; }
            get { return _createdate; }
        }
        /// <summary>
        /// 修改人编号
        /// </summary>
        public int UpdateUserID
        {
            set { _updateuserid = value; }
            get { return _updateuserid; }
        }
        /// <summary>
        /// 修改时间
        /// </summary>
        public DateTime UpdateDate
        {
            set { _updatedate = value; }
            get { return _updatedate; }
        }
        #endregion

        /// <summary>
        /// Trims and upper-cases the text, then matches CENTER, AREA or ANCHOR, so " area " gives
        /// AREA. Null and any unmatched text both give ANCHOR. The explicit ANCHOR case does not
        /// change the result.
        /// </summary>
        public static MapPositionType StringToMapPositionType(Object obj)
        {
            // Returned early because calling ToString on null would throw.
            if (obj == null) return MapPositionType.ANCHOR;
            string val = obj.ToString().Trim().ToUpper();

            MapPositionType type = MapPositionType.ANCHOR;
            switch (val)
            {
                case "CENTER":
                    type = MapPositionType.CENTER;
                    break;
                case "AREA":
                    type = MapPositionType.AREA;
                    break;
                case "ANCHOR":
                    type = MapPositionType.ANCHOR;
                    break;
            }

            return type;
            
        }
    }
}
