namespace SydeBex.Entity
{
    /// <summary>
    /// One check item for a piece of equipment, tied to an equipment class rather than a house, and
    /// with no rework fields.
    /// </summary>
    public class EquipCheckItemE
    {
        #region 构造函数
        public EquipCheckItemE() { }
        /// <summary>
        /// Sets only the ID, name and kind; EquipClassID and all other fields keep their defaults.
        /// </summary>
        public EquipCheckItemE(long id, string name, long kindID)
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

        /// <summary>
        /// 设备类型
        /// </summary>
        private long _EquipClassID;
        /// <summary>
        /// 设备类型
        /// </summary>
        public long EquipClassID
        {
            get { return _EquipClassID; }
            set { _EquipClassID = value; }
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

        #endregion

    }
}
