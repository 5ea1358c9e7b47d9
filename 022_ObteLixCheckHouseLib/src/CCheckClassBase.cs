using System;

namespace ObteLix.CheckHouseLib
{
    /// <summary>
    /// One node of the check-class tree. The position is encoded in OrderStr, AncestorID and
    /// AncestorName, and CCheckClass keeps these consistent on insert, rename and delete.
    /// </summary>
    public class CCheckClassBase
    {
        private long _ID;

        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }


        /// <summary>
        /// 检查类型名称
        /// </summary>
        private string _ClassName;

        /// <summary>
        /// 检查类型名称
        /// </summary>
        public string ClassName
        {
            get { return _ClassName; }
            set { _ClassName = value; }
        }


        /// <summary>
        /// 类型
        /// </summary>
        private int _Type;

        /// <summary>
        /// 类型
        /// </summary>
        public int Type
        {
            get { return _Type; }
            set { _Type = value; }
        }

        /// <summary>
        /// 检查大类型
        /// </summary>
        private int _ClassType;

        /// <summary>
        /// 检查大类型
        /// </summary>
        public int ClassType
        {
            get { return _ClassType; }
            set { _ClassType = value; }
        }

        /// <summary>
        /// 父级ID值
        /// </summary>
        private long _ParentID;

        /// <summary>
        /// 父级ID值
        /// </summary>
        public long ParentID
        {
            get { return _ParentID; }
            set { _ParentID = value; }
        }

        /// <summary>
        /// 层级
        /// </summary>
        private int _LayerID;

        /// <summary>
        /// 层级
        /// </summary>
        public int LayerID
        {
            // Root is 1. Each child is one more than its parent.
            get { return _LayerID; }
            set { _LayerID = value; }
        }

        /// <summary>
        /// 排序号
        /// </summary>
        private int _OrderID;

        /// <summary>
        /// 排序号
        /// </summary>
        public int OrderID
        {
            get { return _OrderID; }
            set { _OrderID = value; }
        }

        /// <summary>
        /// 排序字符串
        /// </summary>
        private string _OrderStr;

        /// <summary>
        /// 排序字符串
        /// </summary>
        public string OrderStr
        {
            // Chain of 5-digit padded OrderIDs from the root down, each followed by "|". Example:
            // "|00003|00012|". Sorting by this string gives tree order.
            get { return _OrderStr; }
            set { _OrderStr = value; }
        }

        /// <summary>
        /// 父级ID字符串
        /// </summary>
        private string _AncestorID;

        /// <summary>
        /// 父级ID字符串
        /// </summary>
        public string AncestorID
        {
            // Pipe-delimited IDs from the "|0|" root marker down to and including this node.
            // Example: "|0|42|57|". Subtree queries match on this prefix.
            get { return _AncestorID; }
            set { _AncestorID = value; }
        }

        /// <summary>
        /// 父级全名
        /// </summary>
        private string _AncestorName;

        /// <summary>
        /// 父级全名
        /// </summary>
        public string AncestorName
        {
            // Pipe-delimited names from the root down to this node. Example: "|A|B|".
            get { return _AncestorName; }
            set { _AncestorName = value; }
        }

        /// <summary>
        /// 检查说明
        /// </summary>
        private string _CheckDesc;

        /// <summary>
        /// 检查说明
        /// </summary>
        public string CheckDesc
        {
            get { return _CheckDesc; }
            set { _CheckDesc = value; }
        }

        /// <summary>
        /// 描述
        /// </summary>
        private string _Description;

        /// <summary>
        /// 描述
        /// </summary>
        public string Description
        {
            get { return _Description; }
            set { _Description = value; }
        }

        /// <summary>
        /// 备注
        /// </summary>
        private string _Remark;
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            get { return _Remark; }
            set { _Remark = value; }
        }

        /// <summary>
        /// 创建人ID
        /// </summary>
        private long _CreateUserID;

        /// <summary>
        /// 创建人ID
        /// </summary>
        public long CreateUserID
        {
            get { return _CreateUserID; }
            set { _CreateUserID = value; }
        }

        /// <summary>
        /// 创建时间
        /// </summary>
        private DateTime _CreateDate;

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreateDate
        {
            get { return _CreateDate; }
            set { _CreateDate = value; }
        }

        /// <summary>
        /// 更新人ID
        /// </summary>
        private long _UpdateUserID;

        /// <summary>
        /// 更新人ID
        /// </summary>
        public long UpdateUserID
        {
            get { return _UpdateUserID; }
            set { _UpdateUserID = value; }
        }

        /// <summary>
        /// 更新时间
        /// </summary>
        private DateTime _UpdateDate;

        /// <summary>
        /// 更新时间
        /// </summary>
        public DateTime UpdateDate
        {
            get { return _UpdateDate; }
            set { _UpdateDate = value; }
        }

        /// <summary>
        /// 是否末级节点
        /// </summary>
        private int _IsLeaf;

        /// <summary>
        /// 是否末级节点
        /// </summary>
        public int IsLeaf
        {
            // Set to 0 on the parent when a child is added. Set back to 1 when its last child is
            // deleted.
            get { return _IsLeaf; }
            set { _IsLeaf = value; }
        }

        /// <summary>
        /// 是否父节点
        /// </summary>
        private int _IsParent;

        /// <summary>
        /// 是否父节点
        /// </summary>
        public int IsParent
        {
            // Not filled when loading from a row, so it stays 0 unless set elsewhere.
            get { return _IsParent; }
            set { _IsParent = value; }
        }

        /// <summary>
        /// 公司类型
        /// </summary>
        private string _CompanyType;

        /// <summary>
        /// 公司类型
        /// </summary>
        public string CompanyType
        {
            get { return _CompanyType; }
            set { _CompanyType = value; }
        }



        private string _Positions;

        public string Positions
        {
            get { return _Positions; }
            set { _Positions = value; }
        }


       

    }
}
