/*
 * Describes a menu entry with its ID, name, parent ID, layer, leaf flag, URL, icon index and
 * order, plus module ID, module name and two image URLs. Every member is plain storage with no
 * logic.
 */
using COSystemLib.Base;

namespace SydeBex.Entity.System
{
    public class MenuE : NSEntityBase
    {
        private string _menuID;
        public string MenuID
        {
            get { return _menuID; }
            set { _menuID = value; }
        }

        private string _menuName;
        public string MenuName
        {
            get { return _menuName; }
            set { _menuName = value; }
        }

        private string _fatherMenuID;
        public string FatherMenuID
        {
            get { return _fatherMenuID; }
            set { _fatherMenuID = value; }
        }

        private int _layer;
        public int Layer
        {
            get { return _layer; }
            set { _layer = value; }
        }

        /// <summary>
        /// An int with no bool wrapper, unlike DepartmentE.HasChild, so callers compare the number
        /// themselves.
        /// </summary>
        private int _isLeaf;
        public int IsLeaf
        {
            get { return _isLeaf; }
            set { _isLeaf = value; }
        }

        private string _url;
        public string URL
        {
            get { return _url; }
            set { _url = value; }
        }

        private string _iconIndex;
        public string IconIndex
        {
            get { return _iconIndex; }
            set { _iconIndex = value; }
        }

        /// <summary>
        /// Only stored; this class does no sorting by it.
        /// </summary>
        private int _orderID;
        public int OrderID
        {
            get { return _orderID; }
            set { _orderID = value; }
        }

        /// <summary>
        /// These auto-properties default to null like the string fields above.
        /// </summary>
        public string ModuleID { get; set; }

        public string ModuleName { get; set; }

        public string IconUrl { get; set; }

        /// <summary>
        /// mobile 图片
        /// </summary>
        public string ImgUrl { get; set; }
    }
}
