/*
 * Holds one activity site record: name and code, owning precinct and province IDs, area count,
 * capacity figures, remark, and create and update audit stamps with user IDs and names. Most
 * values sit in private backing fields behind plain get/set properties. PrecinctName is an
 * auto-property that carries a display name beside PrecinctID. Only a parameterless constructor
 * exists, so every value starts at its default and is filled through the setters.
 */
using System;

namespace ObteLix.TrainActivity.Entity
{
    public class ActivitySiteEntity:COSystemLib.Base.NSEntityBase
    {
        #region 字段

        private string _SiteName;
        private string _SiteCode;
        /// <summary>
        /// PrecinctID and ProvinceID are set independently; nothing here checks that the precinct
        /// lies in the province.
        /// </summary>
        private long _PrecinctID;
        private long _ProvinceID;
        private int _AreaCount;
        /// <summary>
        /// Capacity and MaxCapacity are separate ints with no link in this class, so Capacity can
        /// be set above MaxCapacity.
        /// </summary>
        private int _Capacity;
        private int _MaxCapacity;
        private string _Remark;
        private DateTime _CreateDateTime;
        private long _CreateUserID;
        private string _CreateUserName;
        private DateTime _UpdateDateTime;
        private long _UpdateUserID;
        private string _UpdateUserName;

        #endregion

        #region 属性

        /// <summary>
        /// 地点
        /// </summary>
        public string SiteName
        {
            get { return _SiteName; }
            set { _SiteName = value; }
        }

        /// <summary>
        /// 地点编号
        /// </summary>
        public string SiteCode
        {
            get { return _SiteCode; }
            set { _SiteCode = value; }
        }

        /// <summary>
        /// 所属市区
        /// </summary>
        public long PrecinctID
        {
            get { return _PrecinctID; }
            // Assigning PrecinctID does not update PrecinctName; the two must be set together.
            set { _PrecinctID = value; }
        }
        /// <summary>
        /// 所属市区
        /// </summary>
        public string PrecinctName { get; set; }
        /// <summary>
        /// 所属辖省
        /// </summary>
        public long ProvinceID
        {
            get { return _ProvinceID; }
            set { _ProvinceID = value; }
        }

        /// <summary>
        /// 区域个数
        /// </summary>
        public int AreaCount
        {
            get { return _AreaCount; }
            set { _AreaCount = value; }
        }

        /// <summary>
        /// 容量
        /// </summary>
        public int Capacity
        {
            // Left unset, Capacity, MaxCapacity and AreaCount read as zero.
            get { return _Capacity; }
            set { _Capacity = value; }
        }
        /// <summary>
        /// 最大承载
        /// </summary>
        public int MaxCapacity
        {
            get { return _MaxCapacity; }
            set { _MaxCapacity = value; }
        }
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            get { return _Remark; }
            set { _Remark = value; }
        }

        /// <summary>
        /// 建立日期
        /// </summary>
        public DateTime CreateDateTime
        {
            get { return _CreateDateTime; }
            set { _CreateDateTime = value; }
        }

        /// <summary>
        /// 建立人员
        /// </summary>
        public long CreateUserID
        {
            get { return _CreateUserID; }
            set { _CreateUserID = value; }
        }

        /// <summary>
        /// 建立人员名称
        /// </summary>
        public string CreateUserName
        {
            get { return _CreateUserName; }
            // CreateUserName is stored as given rather than derived from CreateUserID.
            set { _CreateUserName = value; }
        }

        /// <summary>
        /// 更新日期
        /// </summary>
        public DateTime UpdateDateTime
        {
            get { return _UpdateDateTime; }
            set { _UpdateDateTime = value; }
        }

        /// <summary>
        /// 修改人员
        /// </summary>
        public long UpdateUserID
        {
            get { return _UpdateUserID; }
            set { _UpdateUserID = value; }
        }

        /// <summary>
        /// 修改人员名称
        /// </summary>
        public string UpdateUserName
        {
            get { return _UpdateUserName; }
            // UpdateUserName and UpdateUserID are kept apart, so an update that sets only one
            // leaves the other stale.
            set { _UpdateUserName = value; }
        }
        #endregion
        #region 构造方法

        /// <summary>
        /// 构造方法
        /// </summary>
        public ActivitySiteEntity() { }
        #endregion
    }
}
