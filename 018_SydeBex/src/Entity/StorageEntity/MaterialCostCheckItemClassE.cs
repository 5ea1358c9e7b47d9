/*
 * Models cost-accounting subject categories. MaterialCostCheckItemClassE is a tree node with
 * parent, order, depth, ancestor paths and a full name. CostCheckClass pairs a category's ID, code
 * and name with a list of CostCheckList items, so one object can carry a category together with
 * its subjects. All properties simply read and write their backing fields.
 */
using Obtelix.Model;
using System.Xml.Serialization;

namespace SydeBex.Entity.StorageEntity
{
    /// <summary>
    /// 物资--成本核算基础科目类别
    /// </summary>
    public class MaterialCostCheckItemClassE
    {
        /// <summary>
        /// Category key, as referenced by ParentID on child nodes and by ClassID on items.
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
        private string _code;
        /// <summary>
        /// 编码
        /// </summary>        
        public string Code
        {
            get { return _code; }
            set { _code = value; }
        }
        private string _classname;
        /// <summary>
        /// 分类名称
        /// </summary>        
        public string ClassName
        {
            get { return _classname; }
            set { _classname = value; }
        }
        /// <summary>
        /// The full class name and the ancestor name path are separate strings, and neither is
        /// built from the other or from ClassName here.
        /// </summary>
        private string _fullclassname;
        /// <summary>
        /// 完整分类名称
        /// </summary>        
        public string FullClassName
        {
            get { return _fullclassname; }
            set { _fullclassname = value; }
        }
        /// <summary>
        /// Tree links. ParentID, LayerID and the ancestor strings must be kept consistent by the
        /// caller, since this class does not derive them.
        /// </summary>
        private long _parentid;
        /// <summary>
        /// 父节点
        /// </summary>        
        public long ParentID
        {
            get { return _parentid; }
            set { _parentid = value; }
        }
        private int _orderid;
        /// <summary>
        /// 排序ID
        /// </summary>        
        public int OrderID
        {
            get { return _orderid; }
            set { _orderid = value; }
        }
        private int _layerid;
        /// <summary>
        /// 层级
        /// </summary>        
        public int LayerID
        {
            get { return _layerid; }
            set { _layerid = value; }
        }
        private string _ancestorid;
        /// <summary>
        /// 完整层级ID
        /// </summary>        
        public string AncestorID
        {
            get { return _ancestorid; }
            set { _ancestorid = value; }
        }
        private string _ancestorname;
        /// <summary>
        /// 完整层级名称
        /// </summary>        
        public string AncestorName
        {
            get { return _ancestorname; }
            set { _ancestorname = value; }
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
    /// 物资--成本核算实体类
    /// </summary>
    public class CostCheckClass
    {
        /// <summary>
        /// Groups one category with its item list, typically for display or transfer.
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
        private string _code;
        /// <summary>
        /// 编码
        /// </summary>        
        public string Code
        {
            get { return _code; }
            set { _code = value; }
        }
        private string _classname;
        /// <summary>
        /// 名称
        /// </summary>        
        public string ClassName
        {
            get { return _classname; }
            set { _classname = value; }
        }
        /// <summary>
        /// The list field starts as null, not as an empty list. On a fresh object,
        /// CostCheckList.Add throws NullReferenceException until a list is assigned, and the getter
        /// returns that same list instance, so edits through either reference are shared.
        /// </summary>
        private global::System.Collections.Generic.List<CostCheckList> _costchecklist;
        public global::System.Collections.Generic.List<CostCheckList> CostCheckList
        {
            get { return _costchecklist; }
            set { _costchecklist = value; }
        }
    }
}
