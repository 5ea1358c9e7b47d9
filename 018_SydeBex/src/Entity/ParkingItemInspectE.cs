/*
 * Records one inspection result for a check item on a parking space: the space and item, the
 * result and remark, the operator and time, a server-side ID, an upload flag and photo paths.
 * Every property is a direct get and set of its field, with no checks.
 */
using System;

namespace SydeBex.Entity
{
    public class ParkingItemInspectE
    {
		private long _ID;
		private long _ParkingID;
		private long _CheckItemID;
		private short _ItemResult;
		private string _ItemRemark;
		private long _OpUserID;
		private DateTime _OpDate;
		private long _ServerID;
		/// <summary>
		/// IsUpload is a short flag and accepts any short.
		/// </summary>
		private short _IsUpload;
		/// <summary>
		/// Photos returns the same array that was set, so changing its elements through the getter
		/// changes this object's data; it stays null until assigned.
		/// </summary>
		private string[] _Photos;
        /// <summary>
        /// 车位巡检_检查项目标识
        /// </summary>
		public long ID
		{
			get { return _ID; }
			set { _ID = value; }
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
        /// 检查项目编码
        /// </summary>
		public long CheckItemID
		{
			get { return _CheckItemID; }
			set { _CheckItemID = value; }
		}
        /// <summary>
        /// 检查结果0--无异常，1--有异常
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
        /// 操作人
        /// </summary>
		public long OpUserID
		{
			get { return _OpUserID; }
			set { _OpUserID = value; }
		}
        /// <summary>
        /// 操作时间
        /// </summary>
		public DateTime OpDate
		{
			get { return _OpDate; }
			set { _OpDate = value; }
		}
        /// <summary>
        /// PC标识ID
        /// </summary>
		public long ServerID
		{
			get { return _ServerID; }
			set { _ServerID = value; }
		}
        /// <summary>
        /// 是否上传
        /// </summary>
		public short IsUpload
		{
			get { return _IsUpload; }
			set { _IsUpload = value; }
		}
        /// <summary>
        /// 照片路径
        /// </summary>
		public string[] Photos
		{
			get { return _Photos; }
			set { _Photos = value; }
		}
	}
}
