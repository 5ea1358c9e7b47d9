/*
 * Describes one check point type: a numeric type code, its display name, a parameter value and a
 * sort position, all plain settable fields.
 */
namespace SydeBex.Entity.Quality
{
    /// <summary>
    /// 检查点类型
    /// </summary>
    public class CheckPointTypeE
    {

        /// <summary>
        /// 参数值
        /// </summary>
        private string _ParamValue;

        public string ParamValue
        {
            get { return _ParamValue; }
            set { _ParamValue = value; }
        }
        /// <summary>
        /// 点类型编号
        /// </summary>
        private long _PointType;

        /// <summary>
        /// PointType is a long, wider than the int PointType on CheckPointListE.
        /// </summary>
        public long PointType
        {
            get { return _PointType; }
            set { _PointType = value; }
        }
        /// <summary>
        /// 点类型名称
        /// </summary>
        private string _PointTypeName;

        public string PointTypeName
        {
            get { return _PointTypeName; }
            set { _PointTypeName = value; }
        }
        /// <summary>
        /// 排序
        /// </summary>
        private int _OrderID;

        /// <summary>
        /// OrderID is only stored; this class does not sort by it.
        /// </summary>
        public int OrderID
        {
            get { return _OrderID; }
            set { _OrderID = value; }
        }
    }
}
