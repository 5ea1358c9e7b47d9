using System;

namespace SydeBex.Entity
{
    /// <summary>
    /// One uploaded result for a check item on a house's equipment, with the uploader, time and
    /// upload state.
    /// </summary>
    public class EmptyHouseItemInspectE
    {
        #region 私有变量

        private long _ID;
        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        /// <summary>
        /// 设备编码
        /// </summary>
        private long _EquipID;
        /// <summary>
        /// 设备编码
        /// </summary>
        public long EquipID
        {
            get { return _EquipID; }
            set { _EquipID = value; }
        }

        /// <summary>
        /// 房屋ID
        /// </summary>
        private long _HouseID;
        /// <summary>
        /// 房屋ID
        /// </summary>
        public long HouseID
        {
            get { return _HouseID; }
            set { _HouseID = value; }
        }

        /// <summary>
        /// 查验项ID
        /// </summary>
        private long _CheckItemID;
        /// <summary>
        /// 查验项ID
        /// </summary>
        public long CheckItemID
        {
            get { return _CheckItemID; }
            set { _CheckItemID = value; }
        }

        /// <summary>
        /// 查验结果(1正常，0有问题，9不涉及)
        /// </summary>
        private short _ItemResult;
        /// <summary>
        /// 查验结果(1正常，0有问题，9不涉及)
        /// </summary>
        public short ItemResult
        {
            get { return _ItemResult; }
            set { _ItemResult = value; }
        }

        /// <summary>
        /// 备注
        /// </summary>
        private string _ItemRemark;
        /// <summary>
        /// 备注
        /// </summary>
        public string ItemRemark
        {
            get { return _ItemRemark; }
            set { _ItemRemark = value; }
        }

        /// <summary>
        /// 上传人ID
        /// </summary>
        private long _OpUserID;
        /// <summary>
        /// 上传人ID
        /// </summary>
        public long OpUserID
        {
            get { return _OpUserID; }
            set { _OpUserID = value; }
        }

        /// <summary>
        /// 操作时间
        /// </summary>
        private DateTime _OpDate;
        /// <summary>
        /// 操作时间
        /// </summary>
        public DateTime OpDate
        {
            get { return _OpDate; }
            set { _OpDate = value; }
        }

        /// <summary>
        /// 客户端编号
        /// </summary>
        private long _ServerID;
        /// <summary>
        /// 客户端编号
        /// </summary>
        public long ServerID
        {
            get { return _ServerID; }
            set { _ServerID = value; }
        }

        /// <summary>
        /// 是否上传(0，未上传，1，已上传,2.已驳回
        /// </summary>
        private short _IsUpload;
        /// <summary>
        /// 是否上传(0，未上传，1，已上传,2.已驳回
        /// </summary>
        public short IsUpload
        {
            get { return _IsUpload; }
            set { _IsUpload = value; }
        }


        /// <summary>
        /// 查验图片路径
        /// </summary>
        private string[] _Photos;
        /// <summary>
        /// 查验图片路径
        /// </summary>
        public string[] Photos
        {
            get { return _Photos; }
            set { _Photos = value; }
        }

        #endregion
    }
}
