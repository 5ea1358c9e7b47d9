using System;

namespace SydeBex.Entity
{
    /// <summary>
    /// One check item for a vacant house, carrying its result and, for failed checks, the rework
    /// mode, request and deadline.
    /// </summary>
    public class EmptyHouseCheckItemE
    {
        #region 构造函数
        public EmptyHouseCheckItemE() { }
        /// <summary>
        /// Sets only the ID, name and kind; every other field keeps its default, such as 0 for
        /// ItemResult.
        /// </summary>
        public EmptyHouseCheckItemE(long id, string name, long kindID)
        {
            _ID = id;
            _ItemName = name;
            _ItemKind = kindID;
        }
        #endregion

        #region 公开字段
        /// <summary>
        /// ID
        /// </summary>
        private long _ID;
        /// <summary>
        /// ID
        /// </summary>
        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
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
        /// 查验项名称
        /// </summary>
        private string _ItemName;
        /// <summary>
        /// 查验项
        /// </summary>
        public string ItemName
        {
            get { return _ItemName; }
            set { _ItemName = value; }
        }

        /// <summary>
        /// 查验项内容
        /// </summary>
        private string _ItemContent;
        /// <summary>
        /// 查验项内容
        /// </summary>
        public string ItemContent
        {
            get { return _ItemContent; }
            set { _ItemContent = value; }
        }


        /// <summary>
        /// 查验项类型(对应设备类型EquipType),参数类型：EquipCheckItemKind
        /// </summary>
        private long _ItemKind;
        /// <summary>
        /// 查验项类型(对应设备类型EquipType)
        /// </summary>
        public long ItemKind
        {
            get { return _ItemKind; }
            set { _ItemKind = value; }
        }

        /// <summary>
        /// 关联查验编码ID
        /// </summary>
        private long _InspectID;
        /// <summary>
        /// 关联查验编码ID
        /// </summary>
        public long InspectID
        {
            get { return _InspectID; }
            set { _InspectID = value; }
        }

        /// <summary>
        /// 是否为系统预设
        /// </summary>
        private short _IsServerID;
        /// <summary>
        /// 是否为系统预设
        /// </summary>
        public short IsServerID
        {
            get { return _IsServerID; }
            set { _IsServerID = value; }
        }

        /// <summary>
        /// 查验结果(0:有问题；1：正常，9：不涉及 ),对应YesNo
        /// </summary>
        private short _ItemResult;
        /// <summary>
        /// 查验结果(0:有问题；1：正常，9：不涉及 ),对应YesNo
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
        /// 查验图片路径
        /// </summary>
        private string _FileNames;
        /// <summary>
        /// 查验图片路径
        /// </summary>
        public string FileNames
        {
            get { return _FileNames; }
            set { _FileNames = value; }
        }

        /// <summary>
        /// 整改方式
        /// </summary>
        private short _ReworkMode;
        /// <summary>
        /// 整改方式
        /// </summary>
        public short ReworkMode
        {
            get { return _ReworkMode; }
            set { _ReworkMode = value; }
        }

        /// <summary>
        /// 整改要求
        /// </summary>
        private string _ReworkRequest;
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
        private DateTime _ReworkLimit;
        /// <summary>
        /// 整改期限
        /// </summary>
        public DateTime ReworkLimit
        {
            get { return _ReworkLimit; }
            set { _ReworkLimit = value; }
        }

        #endregion

    }
}
