/*
 * Describes one check item for a parking space and the result recorded for it. It holds the item's
 * identity, name, description and kind, the space and inspection it belongs to, the outcome with
 * its remark and attached file names, and any rework mode, request and deadline. The two-argument
 * constructor sets only the identity and name. Everything else is filled through properties, which
 * store values without checks.
 */
using System;

namespace SydeBex.Entity
{
    public class ParkingCheckItemE
    {
        long _ID;
        string _ItemName;
        long _ItemKind;
        private long _ParkingID;
        private string _ItemContent;
        private long _InspectID;
        /// <summary>
        /// IsServerID, ItemResult and ReworkMode are short codes that accept any short value, so
        /// the codes listed in the existing comments are not enforced.
        /// </summary>
        private short _IsServerID;
        private short _ItemResult;
        private string _ItemRemark;
        /// <summary>
        /// FileNames holds every name in one string; splitting on the separator is left to the
        /// caller, and the value stays null until set.
        /// </summary>
        private string _FileNames;
        private short _ReworkMode;
        private string _ReworkRequest;
        /// <summary>
        /// ReworkLimit is a DateTime value, so an unset deadline reads as DateTime.MinValue, not
        /// null.
        /// </summary>
        private DateTime _ReworkLimit;

        public ParkingCheckItemE()
        {
        }

        /// <summary>
        /// Sets only ID and ItemName; every other field keeps its default.
        /// </summary>
        public ParkingCheckItemE(long id, string name)
        {
            _ID = id;
            _ItemName = name;
        }

        /// <summary>
        /// 检查项目标识
        /// </summary>
        public long ID
        {
            get
            {
                return _ID;
            }
            set
            {
                _ID = value;
            }
        }
        /// <summary>
        /// 车位标识
        /// </summary>
		public long ParkingID
		{
			get { return _ParkingID; }
			set { _ParkingID = value; }
		}
        /// <summary>
        /// 检查项目名称
        /// </summary>
        public string ItemName
        {
            get
            {
                return _ItemName;
            }
            set
            {
                _ItemName = value;
            }
        }
        /// <summary>
        /// 检查项目描述
        /// </summary>
		public string ItemContent
		{
			get { return _ItemContent; }
			set { _ItemContent = value; }
		}
        /// <summary>
        /// 检查项目种类ID
        /// </summary>
        public long ItemKind
        {
            get
            {
                return _ItemKind;
            }
            set
            {
                _ItemKind = value;
            }
        }
        /// <summary>
        ///  巡检标识
        /// </summary>
		public long InspectID
		{
			get { return _InspectID; }
			set { _InspectID = value; }
		}
        /// <summary>
        ///  PC端标识ID 0－不存在，1－存在
        /// </summary>
		public short IsServerID
		{
			get { return _IsServerID; }
			set { _IsServerID = value; }
		}
        /// <summary>
        /// 检查结果 0--无异常，1--有异常
        /// </summary>
		public short ItemResult
		{
			get { return _ItemResult; }
			set { _ItemResult = value; }
		}
        /// <summary>
        /// 检查项备注
        /// </summary>
		public string ItemRemark
		{
			get { return _ItemRemark; }
			set { _ItemRemark = value; }
		}
        /// <summary>
        /// 文件名集合，以"|"分割
        /// </summary>
		public string FileNames
		{
			get { return _FileNames; }
			set { _FileNames = value; }
		}
        /// <summary>
        /// 整改类型
        /// </summary>
		public short ReworkMode
		{
			get { return _ReworkMode; }
			set { _ReworkMode = value; }
		}
        /// <summary>
        /// 整改要求
        /// </summary>
		public string ReworkRequest
		{
			get { return _ReworkRequest; }
			set { _ReworkRequest = value; }
		}
        /// <summary>
        /// 整改期限
        /// </summary>
		public DateTime ReworkLimit
		{
			get { return _ReworkLimit; }
			set { _ReworkLimit = value; }
		}
	}
}
