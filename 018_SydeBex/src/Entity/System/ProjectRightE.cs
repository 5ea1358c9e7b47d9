/*
 * Pairs a user id with a house id as one access-right record on top of NSEntityBase. Both are
 * longs that default to 0, and nothing here checks that either one refers to an existing record.
 */
using System.Data.SqlClient;

using COSystemLib.Base;
using COSystemLib.Service;
using ServiceLib.DataPager;
using Obtelix.Mobile.Util;

namespace SydeBex.Entity.System
{
    /// <summary>
    /// 楼盘权限实体
    /// </summary>
    public class ProjectRightE : NSEntityBase
    {
        #region 属性

        /// <summary>
        /// 楼盘ID
        /// </summary>
        private long m_HouseID;
        public long HouseID
        {
            get { return this.m_HouseID; }
            set { this.m_HouseID = value; }
        }

        /// <summary>
        /// 用户ID
        /// </summary>
        private long m_UserID;
        public long UserID
        {
            get { return this.m_UserID; }
            set { this.m_UserID = value; }
        }
        #endregion
    }
}
