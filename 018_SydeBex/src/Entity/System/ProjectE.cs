/*
 * Carries the identifying and address details of a project, keyed by HouseID, as a record derived
 * from NSEntityBase. Each property stores and returns its own private field, so values come back
 * exactly as assigned. Longs default to 0 and strings to null, and nothing is trimmed or checked.
 */
using System.Data.SqlClient;

using Obtelix.Mobile.Util;
using COSystemLib.Base;
using COSystemLib.Service;
using ServiceLib.DataPager;
using HumanResourceLib.Service;
using Obtelix.Mobile.Base;

namespace SydeBex.Entity.System
{
    /// <summary>
    /// 项目实体
    /// </summary>
    public class ProjectE : NSEntityBase
    {
        #region 属性

        /// <summary>
        /// 项目ID
        /// </summary>
        private long m_HouseID;
        public long HouseID
        {
            get { return this.m_HouseID; }
            set { this.m_HouseID = value; }
        }

        /// <summary>
        /// 项目名称
        /// </summary>
        private string m_HouseName;
        public string HouseName
        {
            get { return this.m_HouseName; }
            set { this.m_HouseName = value; }
        }

        /// <summary>
        /// 项目经营统计数据
        /// </summary>
        private string m_OrderStr;
        /// <summary>
        /// Although it holds statistics, this is a single string, and this class does not parse or
        /// build any structure inside it.
        /// </summary>
        public string OrderStr
        {
            get { return this.m_OrderStr; }
            set { this.m_OrderStr = value; }
        }

        /// <summary>
        /// 所属组织机构ID
        /// </summary>
        private string m_DepartmentID;
        /// <summary>
        /// The department id is a string here, not a long like HouseID, so a caller converting
        /// between the two must parse it.
        /// </summary>
        public string DepartmentID
        {
            get { return this.m_DepartmentID; }
            set { this.m_DepartmentID = value; }
        }

        /// <summary>
        /// 地址
        /// </summary>
        private string m_Address;
        public string Address
        {
            get { return this.m_Address; }
            set { this.m_Address = value; }
        }

        /// <summary>
        /// 心情人ID
        /// </summary>
        private string m_RectorID;
        /// <summary>
        /// Kept as a string id, with no lookup or validation against users in this class.
        /// </summary>
        public string RectorID
        {
            get { return this.m_RectorID; }
            set { this.m_RectorID = value; }
        }

        /// <summary>
        /// 邮编
        /// </summary>
        private string m_ZipCode;
        public string ZipCode
        {
            get { return this.m_ZipCode; }
            set { this.m_ZipCode = value; }
        }

        /// <summary>
        /// 项目所属城区
        /// </summary>
        private string m_CommunityBelong;
        /// <summary>
        /// CommunityBelong and SubDistrictBelong are independent strings, and nothing ties them to
        /// each other or to Address.
        /// </summary>
        public string CommunityBelong
        {
            get { return this.m_CommunityBelong; }
            set { this.m_CommunityBelong = value; }
        }

        /// <summary>
        /// 项目所属市区
        /// </summary>
        private string m_SubDistrictBelong;
        public string SubDistrictBelong
        {
            get { return this.m_SubDistrictBelong; }
            set { this.m_SubDistrictBelong = value; }
        }

        #endregion
    }
}
