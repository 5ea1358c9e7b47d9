/*
 * Describes one node of a news category tree for data-contract serialization: its ID and name, its
 * parent, its layer, its leaf markers, its ancestor ID and name, and an on/off state. Each
 * property reads or writes its private field without checks, so any int reaches IsLeaf, Flag or
 * State unchanged. The class has no access modifier, so it is internal to its assembly.
 */
using System.Web;
using System.Runtime.Serialization;
using COSystemLib.Base;
 
 

namespace SydeBex.Entity.OA
{
    /// <summary>
    /// 分类实体
    /// </summary>
    [DataContract()]
    class NewsKindE : NSEntityBase
    {
        #region NewsKindE的Fields
        private string _kindId;
        private string _kindName;
        private string _parent; //父级分类		
        private int _layer; //级别		
        private int _isLeaf; //是否末级(1末级，0非末级)		
        private string _ancestorID; //祖先ID		
        private string _ancestorName; //祖先名称
        private int _flag; //标志(1叶子，2分支)
        private int _state; //状态(0停用，1使用)
        /// <summary>
        /// Backs Status, which IgnoreDataMember keeps out of serialized output and input, so this
        /// value lives only in memory.
        /// </summary>
        private string _status; 
        #endregion
 
        [IgnoreDataMember]
        public string Status
        {
            get { return _status; }
            set { _status = value; }
        }
        /// <summary>
        /// KindId, KindName, Layer and IsLeaf are IsRequired, so DataContractSerializer throws when
        /// any of them is missing from input. The other members may be absent and keep their
        /// defaults; for example, State then stays 0.
        /// </summary>
        [DataMember(IsRequired = true)]
        public string KindId
        {
            get { return _kindId; }
            set { _kindId = value; }
        }

        [DataMember(IsRequired = true)]
        public string KindName
        {
            get { return _kindName; }
            set { _kindName = value; }
        }

        [DataMember(IsRequired = false)]
        public string Parent
        {
            get { return _parent; }
            set { _parent = value; }
        }

        [DataMember(IsRequired = true)]
        public int Layer
        {
            get { return _layer; }
            set { _layer = value; }
        }

        [DataMember(IsRequired = true)]
        public int IsLeaf
        {
            get { return _isLeaf; }
            set { _isLeaf = value; }
        }

        [DataMember(IsRequired = false)]
        public int Flag
        {
            get { return _flag; }
            set { _flag = value; }
        }
        [DataMember(IsRequired = false)]
        public string AncestorID
        {
            get { return _ancestorID; }
            set { _ancestorID = value; }
        }

        [DataMember(IsRequired = false)]
        public string AncestorName
        {
            get { return _ancestorName; }
            set { _ancestorName = value; }
        }
        [DataMember(IsRequired = false)]
        public int State
        {
            get { return _state; }
            set { _state = value; }
        }
    }
}
