/*
 * Summarises a project's images of one type: how many there are and one thumbnail URL, with a
 * label derived from the type code.
 */
namespace SydeBex.Entity.Sales
{
    public class PrecinctImageEntity
    {
        private int _typeid;
        private int _count;
        private string _thumbimageurl;

        /// <summary>
        /// 类型
        /// </summary>
        public int TypeID { get { return _typeid; } set { _typeid = value; } }
        /// <summary>
        /// 数量
        /// </summary>
        public int Count { get { return _count; } set { _count = value; } }

        /// <summary>
        /// 缩略图
        /// </summary>
        public string ThumbImageUrl { get { return _thumbimageurl; } set { _thumbimageurl = value; } }
        /// <summary>
        /// 类型名称
        /// </summary>
        public string TypeName
        {
            get 
            {
                // Computed on each get, with no setter. TypeID 1 and 2 map to fixed labels, and
                // any other value, including an unset 0, gives an empty string.
                switch (TypeID)
                {
                    case 1:
                        return "效果图";
                    case 2:
                        return "实景图";
                    default:
                        return "";
                }
            }
        }
    }
}
