/*
 * Holds one position row as a mutable data carrier: every property reads and writes its private
 * field directly, with no validation, defaults or derived values. ParentID, LayerID, OrderStr,
 * AncestorID and AncestorName together place the row in a parent and child tree. Nothing here
 * computes or checks them, so whoever fills the object must keep them consistent with each other.
 */
namespace SydeBex.Entity.UnderTake
{
    /// <summary>
    /// 承接查验位置 - 实体类
    /// </summary>
    public class UnderTakePositionE
    {
        private long _ID;
        /// <summary>
        /// 编码
        /// </summary>
        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        /// <summary>
        /// Stays 0 unless assigned, since long defaults to zero, so the class cannot tell an unset
        /// parent from a parent whose ID is 0.
        /// </summary>
        private long _ParentID;
        /// <summary>
        /// 所属父ID
        /// </summary>
        public long ParentID
        {
            get { return _ParentID; }
            set { _ParentID = value; }
        }

        private string _Position;
        /// <summary>
        /// 位置
        /// </summary>
        public string Position
        {
            get { return _Position; }
            set { _Position = value; }
        }

        private long _PrecinctID;
        /// <summary>
        /// 小区编码
        /// </summary>
        public long PrecinctID
        {
            get { return _PrecinctID; }
            set { _PrecinctID = value; }
        }

        private int _ResKind;
        /// <summary>
        /// 位置类型
        /// </summary>
        public int ResKind
        {
            get { return _ResKind; }
            set { _ResKind = value; }
        }

        private int _OrderID;
        /// <summary>
        /// 排序
        /// </summary>
        public int OrderID
        {
            get { return _OrderID; }
            set { _OrderID = value; }
        }

        private int _LayerID;
        /// <summary>
        /// 层级
        /// </summary>
        public int LayerID
        {
            get { return _LayerID; }
            set { _LayerID = value; }
        }

        /// <summary>
        /// Held as a string rather than a number, so anywhere it is sorted as text the order is by
        /// character, for example "10" before "9".
        /// </summary>
        private string _OrderStr;
        /// <summary>
        /// 根据父ID下的排序
        /// </summary>
        public string OrderStr
        {
            get { return _OrderStr; }
            set { _OrderStr = value; }
        }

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
        /// Both ancestor fields are free strings that start as null, and the class defines neither
        /// their separator nor the order of the IDs or names inside them.
        /// </summary>
        private string _AncestorID;
        /// <summary>
        /// 所有父ID
        /// </summary>
        public string AncestorID
        {
            get { return _AncestorID; }
            set { _AncestorID = value; }
        }

        private string _AncestorName;
        /// <summary>
        /// 层级名称
        /// </summary>
        public string AncestorName
        {
            get { return _AncestorName; }
            set { _AncestorName = value; }
        }
    }
}
