/*
 * Holds one room record as six text fields (condition identification, property name, region,
 * precinct, room name and MYID) plus a DateTime update stamp, all plain get/set pairs without
 * validation.
 */
using System;

namespace SydeBex.Entity.CRM.ServiceManagement
{
    /// <summary>
    /// 房间信息
    /// </summary>
    public class CustomerRoom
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
        /// Region here fills the slot that CustomerRoomNS names RegionName, so copying by property
        /// name between the two types skips it.
        /// </summary>
        private String _Region;

        public String Region
        {
            get { return _Region; }
            set { _Region = value; }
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
        /// DateTime is a value type, so an unset stamp reads as DateTime.MinValue rather than null.
        /// </summary>
        private DateTime _MingYuan_UpdateTime;

        public DateTime MingYuan_UpdateTime
        {
            get { return _MingYuan_UpdateTime; }
            set { _MingYuan_UpdateTime = value; }
        }
    }
}
