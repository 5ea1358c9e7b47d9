/*
 * Holds one recorded inspection result for one check item on one piece of equipment, along with
 * who recorded it and its sync state with a server. Every member is a plain get/set pair over a
 * private field with no validation, so whatever a caller assigns is stored as given. A new
 * instance starts with its numeric fields at 0, OpDate at DateTime.MinValue, and its string and
 * array members null.
 */
using System;

namespace SydeBex.Entity
{
    public class EquipItemInspectE
    {
        private long _ID;

        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        /// <summary>
        /// 设备ID
        /// </summary>
        private long _EquipID;

        public long EquipID
        {
            get { return _EquipID; }
            set { _EquipID = value; }
        }

        /// <summary>
        /// 楼盘及预约看房代替ID值
        /// </summary>
        private long _HouseID;

        public long HouseID
        {
            get { return _HouseID; }
            set { _HouseID = value; }
        }

        private long _CheckItemID;

        public long CheckItemID
        {
            get { return _CheckItemID; }
            set { _CheckItemID = value; }
        }

        /// <summary>
        /// 实测结果 0 不合格 1合格
        /// </summary>
        private short _ItemResult;

        /// <summary>
        /// A short defaults to 0, so an instance whose result was never assigned reads as the
        /// failing value rather than as unset.
        /// </summary>
        public short ItemResult
        {
            get { return _ItemResult; }
            set { _ItemResult = value; }
        }

        /// <summary>
        /// 验收备注
        /// </summary>
        private string _ItemRemark;

        public string ItemRemark
        {
            get { return _ItemRemark; }
            set { _ItemRemark = value; }
        }

        /// <summary>
        /// 操作人ID
        /// </summary>
        private long _OpUserID;

        public long OpUserID
        {
            get { return _OpUserID; }
            set { _OpUserID = value; }
        }

        /// <summary>
        /// 操作时间
        /// </summary>
        private DateTime _OpDate;

        public DateTime OpDate
        {
            get { return _OpDate; }
            set { _OpDate = value; }
        }

        /// <summary>
        /// 服务器上的更新号
        /// </summary>
        private long _ServerID;

        public long ServerID
        {
            get { return _ServerID; }
            set { _ServerID = value; }
        }

        /// <summary>
        /// 是否已经上传至服务器 0 没有上传 1已经上传
        /// </summary>
        private short _IsUpload;

        /// <summary>
        /// Starts at 0, so a freshly created record counts as not uploaded until a caller sets it
        /// to 1; nothing in this class changes it on its own.
        /// </summary>
        public short IsUpload
        {
            get { return _IsUpload; }
            set { _IsUpload = value; }
        }

        private string[] _Photos;

        /// <summary>
        /// Null unless assigned; the setter keeps the caller's array reference, so later changes to
        /// that array show through this property.
        /// </summary>
        public string[] Photos
        {
            get { return _Photos; }
            set { _Photos = value; }
        }
    }
}
