/*
 * Describes cost-accounting subjects. MaterialCostCheckItemE is a full item with code, name, full
 * name, owning category ID and remark. CostCheckList is a trimmed ID/code/name form, and it is the
 * element type of CostCheckClass's list. Both are plain holders with no logic.
 */
using Obtelix.Model;
using System.Xml.Serialization;

namespace SydeBex.Entity.StorageEntity
{
    /// <summary>
    /// 物资--成本核算基础科目实体类
    /// </summary>
    public class MaterialCostCheckItemE
    {
        private long _id;
        /// <summary>
        /// ID
        /// </summary>        
        public long ID
        {
            get { return _id; }
            set { _id = value; }
        }
        /// <summary>
        /// Item code and name as free strings, with no uniqueness check here.
        /// </summary>
        private string _itemcode;
        /// <summary>
        /// 编码
        /// </summary>        
        public string ItemCode
        {
            get { return _itemcode; }
            set { _itemcode = value; }
        }
        private string _itemname;
        /// <summary>
        /// 名称
        /// </summary>        
        public string ItemName
        {
            get { return _itemname; }
            set { _itemname = value; }
        }
        /// <summary>
        /// The full name is stored separately and is not assembled from ItemName or from the
        /// category names.
        /// </summary>
        private string _fullitemname;
        /// <summary>
        /// 完整名称
        /// </summary>        
        public string FullItemName
        {
            get { return _fullitemname; }
            set { _fullitemname = value; }
        }
        /// <summary>
        /// Owning category by numeric ID. It stays 0 when unset, and nothing checks that such a
        /// category exists.
        /// </summary>
        private long _classid;
        /// <summary>
        /// 分类ID
        /// </summary>        
        public long ClassID
        {
            get { return _classid; }
            set { _classid = value; }
        }
        private string _remark;
        /// <summary>
        /// 备注
        /// </summary>        
        public string Remark
        {
            get { return _remark; }
            set { _remark = value; }
        }
    }
    /// <summary>
    /// 物资--成本核算实体
    /// </summary>
    public class CostCheckList
    {
        /// <summary>
        /// Lightweight item shape. Only ID, code and name travel with it, so ClassID and the
        /// remarks are not available from these objects.
        /// </summary>
        private long _id;
        /// <summary>
        /// ID
        /// </summary>        
        public long ID
        {
            get { return _id; }
            set { _id = value; }
        }
        private string _itemcode;
        /// <summary>
        /// 编码
        /// </summary>        
        public string ItemCode
        {
            get { return _itemcode; }
            set { _itemcode = value; }
        }
        private string _itemname;
        /// <summary>
        /// 名称
        /// </summary>        
        public string ItemName
        {
            get { return _itemname; }
            set { _itemname = value; }
        }
    }
}
