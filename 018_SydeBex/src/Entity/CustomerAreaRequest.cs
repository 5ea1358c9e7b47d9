/*
 * Request data for an area lookup: an integer area type plus the name of the parent area. Both are
 * plain get/set pairs over private fields with no checks.
 */
namespace SydeBex.Entity
{
    public class CustomerAreaRequest
    {
        //地区类型
        private int _AreaType;
        /// <summary>
        /// 地区类型
        /// </summary>
        public int AreaType
        {
            get { return _AreaType; }
            set { _AreaType = value; }
        }

        //上级地区名称
        private string _ParentAreaName;
        /// <summary>
        /// 上级地区名称
        /// </summary>
        public string ParentAreaName
        {
            get { return _ParentAreaName; }
            set { _ParentAreaName = value; }
        }
    }
}
