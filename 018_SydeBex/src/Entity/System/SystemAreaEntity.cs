namespace SydeBex.Entity.System
{
    /// <summary>
    ///行政区划实体类
    /// </summary>
    public class SystemAreaEntity
    {
        /// <summary>
        /// 行政区划编码
        /// </summary>
        private string _AreaCode;
        /// <summary>
        /// 行政区划编码
        /// </summary>
        public string AreaCode
        {
            // Area codes are strings, so leading zeros survive and comparisons are textual.
            get { return _AreaCode; }
            set { _AreaCode = value; }
        }

        /// <summary>
        /// 行政区划名称
        /// </summary>
        private string _AreaName;
        /// <summary>
        /// 行政区划名称
        /// </summary>
        public string AreaName
        {
            get { return _AreaName; }
            set { _AreaName = value; }
        }

        /// <summary>
        /// 行政区划父节点编码
        /// </summary>
        private string _ParentAreaCode;
        /// <summary>
        /// 行政区划父节点编码
        /// </summary>
        public string ParentAreaCode
        {
            // ParentAreaCode refers to another row's AreaCode. SystemAreaQuery documents 0 as the
            // parent of root rows.
            get { return _ParentAreaCode; }
            set { _ParentAreaCode = value; }
        }
    }
}
