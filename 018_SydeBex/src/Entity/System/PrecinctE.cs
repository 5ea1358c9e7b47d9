/*
 * Describes one region as a plain data record: its id, name, a UUID text field, the city it
 * belongs to by id and by name, a city code, a picture URL and a map coordinate string. Unlike
 * ParamValueE and ProjectE, it has no base class. Every property is a bare getter and setter over
 * its own field, with no validation.
 */
using System.Data.SqlClient;

using COSystemLib.Base;

namespace SydeBex.Entity.System
{
    /// <summary>
    /// 区域信息表实体
    /// </summary>
    public class PrecinctE
    {
        #region 属性

        /// <summary>
        /// ID
        /// </summary>
        private long m_PrecinctID;
        public long PrecinctID
        {
            get { return this.m_PrecinctID; }
            set { this.m_PrecinctID = value; }
        }

        /// <summary>
        /// 区域名称
        /// </summary>
        private string m_PrecinctName;
        public string PrecinctName
        {
            get { return this.m_PrecinctName; }
            set { this.m_PrecinctName = value; }
        }

        /// <summary>
        /// 省市区ID
        /// </summary>
        private string m_UUID;
        public string UUID
        {
            get { return this.m_UUID; }
            set { this.m_UUID = value; }
        }

        /// <summary>
        /// 所属城市ID
        /// </summary>
        private long m_CityID;
        /// <summary>
        /// CityID and CityName are stored separately, and setting one does not update the other, so
        /// callers must keep them matching.
        /// </summary>
        public long CityID
        {
            get { return this.m_CityID; }
            set { this.m_CityID = value; }
        }

        /// <summary>
        /// 所属城市名称
        /// </summary>
        private string m_CityName;
        public string CityName
        {
            get { return this.m_CityName; }
            set { this.m_CityName = value; }
        }

        /// <summary>
        /// 市区编码
        /// </summary>
        private string m_MainDataCode;
        public string MainDataCode
        {
            get { return this.m_MainDataCode; }
            set { this.m_MainDataCode = value; }
        }

        /// <summary>
        /// 区域图片URL
        /// </summary>
        private string m_PrecinctPicUrl;
        public string PrecinctPicUrl
        {
            get { return this.m_PrecinctPicUrl; }
            set { this.m_PrecinctPicUrl = value; }
        }

        /// <summary>
        /// 百度位置坐标
        /// </summary>
        private string _Baidu_LatLng;
        /// <summary>
        /// The coordinates are held as one unparsed string, so splitting them into latitude and
        /// longitude is left to the caller. The value is null until set.
        /// </summary>
        public string Baidu_LatLng
        {
            get { return this._Baidu_LatLng; }
            set { this._Baidu_LatLng = value; }
        }   
        #endregion
    }
}
