/*
 * Describes a project: its name, pinyin and attention flag, the larger area it belongs to, and
 * ordering keys for both the project and the area.
 */
namespace SydeBex.Entity.Sales
{
    /// <summary>
    /// The first four members are public fields, while the area and ordering members are properties
    /// over private fields. Code that reflects over properties only sees the latter.
    /// </summary>
    public class PrecinctEntity
    {
        /// <summary>
        /// 项目主键
        /// </summary>
        public long PrecinctID;
        /// <summary>
        /// 项目名称
        /// </summary>
        public string PrecinctName;
        /// <summary>
        /// 项目名称拼音
        /// </summary>
        public string PY;
        /// <summary>
        /// 是否是关注项目
        /// </summary>
        public bool IsAttention;

        private long _bigareaid;
        private string _bigareaname;
        /// <summary>
        /// Project order is text while area order is an int. Comparing PrecinctOrder values
        /// therefore compares characters, so "10" orders before "9".
        /// </summary>
        private string _precinctorderno;
        private int _bigareaorder;
        /// <summary>
        /// 大片区ID
        /// </summary>
        public long AreaID
        {
            get { return _bigareaid; }
            set { _bigareaid = value; }
        }
        /// <summary>
        /// 大片区名称
        /// </summary>
        public string AreaName
        {
            get { return _bigareaname; }
            set { _bigareaname = value; }
        }
        /// <summary>
        /// 项目排序
        /// </summary>
        public string PrecinctOrder
        {
            get { return _precinctorderno; }
            set { _precinctorderno = value; }
        }
        /// <summary>
        /// 大片区排序
        /// </summary>
        public int AreaOrder
        {
            get { return _bigareaorder; }
            set { _bigareaorder = value; }
        }
    }
}
