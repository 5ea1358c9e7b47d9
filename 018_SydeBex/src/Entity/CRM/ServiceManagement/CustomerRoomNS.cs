/*
 * Mirrors the room fields of CustomerRoom but derives from NSEntityBase and names the region field
 * RegionName instead of Region; it overrides nothing, so anything the base class provides is
 * inherited unchanged.
 */
using System;
using COSystemLib.Base;

namespace SydeBex.Entity.CRM.ServiceManagement
{
    /// <summary>
    /// 房间信息
    /// </summary>
    public class CustomerRoomNS :NSEntityBase
    {
        /// <summary>
        /// 条件标识
        /// </summary>
        private String _Identification;

        /// <summary>
        /// 条件标识
        /// </summary>
        public String Identification
        {
            get { return _Identification; }
            set { _Identification = value; }
        }
        /// <summary>
        /// 物业名称
        /// </summary>
        private String _WYName;

        /// <summary>
        /// 物业名称
        /// </summary>
        public String WYName
        {
            get { return _WYName; }
            set { _WYName = value; }
        }

        /// <summary>
        /// This is called RegionName here and Region in CustomerRoom, so any mapping between the
        /// two types has to pair these fields by hand.
        /// </summary>
        private String _RegionName;

        public String RegionName
        {
            get { return _RegionName; }
            set { _RegionName = value; }
        }
        private String _Precinct;

        public String Precinct
        {
            get { return _Precinct; }
            set { _Precinct = value; }
        }
        private String _CustomerRoomName;

        public String CustomerRoomName
        {
            get { return _CustomerRoomName; }
            set { _CustomerRoomName = value; }
        }
        private String _MYID;

        public String MYID
        {
            get { return _MYID; }
            set { _MYID = value; }
        }

        /// <summary>
        /// Being a DateTime, this defaults to DateTime.MinValue when never set, and readers cannot
        /// tell that apart from a stored minimum.
        /// </summary>
        private DateTime _MingYuan_UpdateTime;

        public DateTime MingYuan_UpdateTime
        {
            get { return _MingYuan_UpdateTime; }
            set { _MingYuan_UpdateTime = value; }
        }
    }
}
