using COSystemLib.Base;
namespace SydeBex.Entity.CRM.ServiceManagement
{
    /// <summary>
    /// 服务方式：ServiceTypeE
    /// </summary>
    public class ServiceTypeE
     : NSEntityBase
    {
        /// <summary>
        /// 服务类型（方式）编号
        /// </summary>
        private string _styleId;
        /// <summary>
        /// 服务类型（方式）编号
        /// </summary>
        public string StyleID
        {
            get { return _styleId; }
            set { _styleId = value; }
        }

        /// <summary>
        /// 服务类型编号
        /// </summary>
        private long _serviceTypeId;
        /// <summary>
        /// 服务类型编号
        /// </summary>
        public long ServiceTypeID
        {
            get { return _serviceTypeId; }
            set { _serviceTypeId = value; }
        }

        /// <summary>
        /// 服务类型名称
        /// </summary>
        private string _serviceTypeName;
        /// <summary>
        /// 服务类型名称
        /// </summary>
        public string ServiceTypeName
        {
            get { return _serviceTypeName; }
            set { _serviceTypeName = value; }
        }

        /// <summary>
        /// 父节点
        /// </summary>
        private int _fatherId;
        /// <summary>
        /// 父节点
        /// </summary>
        public int FatherID
        {
            // FatherID is an int and ParentID below is a string; both name the parent node and
            // neither is kept in step with the other.
            get { return _fatherId; }
            set { _fatherId = value; }
        }

        /// <summary>
        /// 树的层数
        /// </summary>
        private int _layerId;
        /// <summary>
        /// 树的层数
        /// </summary>
        public int LayerID
        {
            // LayerID gives the depth of this node in the type tree; nothing checks that it is one
            // more than the parent's depth.
            get { return _layerId; }
            set { _layerId = value; }
        }

        /// <summary>
        /// 为叶子节点
        /// </summary>
        private int _isLeaf;
        /// <summary>
        /// 为叶子节点
        /// </summary>
        public int IsLeaf
        {
            // IsLeaf is an int flag, not a bool, and is stored rather than worked out from whether
            // any child exists.
            get { return _isLeaf; }
            set { _isLeaf = value; }
        }

        /// <summary>
        /// 时限
        /// </summary>
        private int _consentDay;
        /// <summary>
        /// 时限
        /// </summary>
        public int ConsentDay
        {
            // ConsentDay is the time limit in days for this service type; zero or negative values
            // are accepted.
            get { return _consentDay; }
            set { _consentDay = value; }
        }

        /// <summary>
        /// 父节点
        /// </summary>
        private string _parentId;
        /// <summary>
        /// 父节点
        /// </summary>
        public string ParentID
        {
            get { return _parentId; }
            set { _parentId = value; }
        }

        private string _keyword;

        /// <summary>
        /// Keyword has no setter logic; it may be null when not loaded.
        /// </summary>
        public string Keyword
        {
            get { return _keyword; }
            set { _keyword = value; }
        }


    }
}
