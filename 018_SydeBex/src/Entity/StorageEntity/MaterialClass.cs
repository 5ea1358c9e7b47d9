/*
 * Describes material categories. MaterialClass is a full tree node with code, name, parent link,
 * sort order, depth, ancestor ID and name paths, audit fields and a remark. MaterialClassE is a
 * reduced form with only ID, code, name and a has-children flag. Both are plain holders whose
 * properties just read and write backing fields, so nothing here builds or checks the tree.
 */
using System;
using Obtelix.Model;
using System.Xml.Serialization;

namespace SydeBex.Entity.StorageEntity
{
    /// <summary>
    /// 物资--材料类别
    /// </summary>
    public class MaterialClass
    {
        /// <summary>
        /// Category key. Other nodes point at it through their ParentID.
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
        /// 编号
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
        /// Parent link as a long. A node with no parent assigned reads 0, and nothing prevents a
        /// node from naming itself or a missing ID as parent.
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
        /// <summary>
        /// Sort position among siblings. It is just an int and is not renumbered when siblings
        /// change.
        /// </summary>
        private int _orderid;
        /// <summary>
        /// 排序
        /// </summary>
        public int OrderID
        {
            get { return _orderid; }
            set { _orderid = value; }
        }
        /// <summary>
        /// LayerID, AncestorID and AncestorName all describe the same position in the tree, but
        /// none is derived from ParentID here. Moving a node means updating all four together.
        /// </summary>
        private int _layerid;
        /// <summary>
        /// 层级
        /// </summary>
        public int LayerID
        {
            get { return _layerid; }
            set { _layerid = value; }
        }
        /// <summary>
        /// The ancestor ID path is stored as one string, and no separator or format is enforced by
        /// this class.
        /// </summary>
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
        private long _createuserid;
        /// <summary>
        /// 创建人ID
        /// </summary>
        public long CreateUserID
        {
            get { return _createuserid; }
            set { _createuserid = value; }
        }
        /// <summary>
        /// The audit fields here are named CreateDate and UpdateDate, while the bill entities use
        /// CreateDateTime and UpdateDateTime.
        /// </summary>
        private DateTime _createdate;
        /// <summary>
        /// 创建日期
        /// </summary>
        public DateTime CreateDate
        {
            get { return _createdate; }
            set { _createdate = value; }
        }
        private long _updateuserid;
        /// <summary>
        /// 修改人
        /// </summary>
        public long UpdateUserID
        {
            get { return _updateuserid; }
            set { _updateuserid = value; }
        }
        private DateTime _updatedate;
        /// <summary>
        /// 修改日期
        /// </summary>
        public DateTime UpdateDate
        {
            get { return _updatedate; }
            set { _updatedate = value; }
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
    /// 物资--材料类别
    /// </summary>
    public class MaterialClassE
    {
        /// <summary>
        /// Reduced category view. It carries no ParentID, so the tree cannot be rebuilt from these
        /// objects alone.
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
        /// 编号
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
        /// The child flag is a long. Although only 0 and 1 are described, any value is accepted and
        /// nothing computes it from actual children.
        /// </summary>
        private long _isHaveChild;
        /// <summary>
        /// 是否有子:0没有;1有
        /// </summary>
        public long IsHaveChild
        {
            get
            {
                return _isHaveChild;
            }
            set
            {
                _isHaveChild = value;
            }
        }
    }
}
