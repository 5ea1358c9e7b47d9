/*
 * Describes one kind of map marker: its code and name, a semicolon-separated list of state images,
 * text and colour styling, and whether it draws as a marker, a line or an area. It also carries a
 * priority and an order for display. It is a plain property holder with no parsing or validation.
 * Unlike the other entities in this namespace, it is not marked Serializable.
 */
namespace Zalbevo.Model
{
    /// <summary>
    /// 实体类 MapMarkerTypeInfo 。(属性说明自动提取数据库字段的描述信息)
    /// </summary>
    public class MapMarkerTypeInfo
    {
        public MapMarkerTypeInfo()
        { }
        #region Model
        private int _markerid = 0;
        private string _code = "";
        private string _name = "";
        /// <summary>
        /// Per the property's comment, this holds four image names separated by semicolons in a
        /// fixed order: default, default hover, selected, selected hover. Nothing here splits the
        /// string or checks the count.
        /// </summary>
        private string _images = "";
        /// <summary>
        /// Colours and font size are kept as text, so any format is accepted and nothing here
        /// parses them.
        /// </summary>
        private string _fontcolor = "";
        private string _fontsize = "";
        private string _linecolor = "";
        private string _paddingcolor = "";
        /// <summary>
        /// Starts as "marker", the default kind named in the MarkerType comment. Line and area are
        /// the other kinds listed there, but any string is accepted.
        /// </summary>
        private string _markertype = "marker";
        /// <summary>
        /// Priority and OrderID are float, so a new entry can sit between existing ones without
        /// renumbering, e.g. 1.5 between 1 and 2.
        /// </summary>
        private float _priority = 0;
        private float _orderid = 0;
        /// <summary>
        /// 表记录唯一标记
        /// </summary>
        public int MarkerID
        {
            set { _markerid = value; }
            get { return _markerid; }
        }
        /// <summary>
        /// 标注语意码
        /// </summary>
        public string Code
        {
            set { _code = value; }
            get { return _code; }
        }
        /// <summary>
        /// 标注名称
        /// </summary>
        public string Name
        {
            set { _name = value; }
            get { return _name; }
        }
        /// <summary>
        /// 标注图片（多个状态跗分号），格式<默认标注图片>;<默认标注图片Over>;<选中的标注图片>;<选中的标注图片Over>
        /// </summary>
        public string Images
        {
            set { _images = value; }
            get { return _images; }
        }
        /// <summary>
        /// 标注名称文字颜色
        /// </summary>
        public string FontColor
        {
            set { _fontcolor = value; }
            get { return _fontcolor; }
        }
        /// <summary>
        /// 标注名称文字大小
        /// </summary>
        public string FontSize
        {
            set { _fontsize = value; }
            get { return _fontsize; }
        }
        /// <summary>
        /// 区域的边际线颜色
        /// </summary>
        public string LineColor
        {
            set { _linecolor = value; }
            get { return _linecolor; }
        }
        /// <summary>
        /// 区域的填充颜色
        /// </summary>
        public string PaddingColor
        {
            set { _paddingcolor = value; }
            get { return _paddingcolor; }
        }
        /// <summary>
        /// 标注类型（marker，覆盖物标注-默认,line，路线标注，area区域标注）
        /// </summary>
        public string MarkerType
        {
            set { _markertype = value; }
            get { return _markertype; }
        }
        /// <summary>
        /// 优先显示级别
        /// </summary>
        public float Priority
        {
            set { _priority = value; }
            get { return _priority; }
        }
        /// <summary>
        /// 数据排序
        /// </summary>
        public float OrderID
        {
            set { _orderid = value; }
            get { return _orderid; }
        }
        #endregion Model

    }
}
