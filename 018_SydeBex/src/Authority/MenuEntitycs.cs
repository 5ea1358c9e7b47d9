/*
 * Data holder that pairs a menu id with its display name. Both values are plain get/set strings
 * with no validation, and both stay null until they are assigned.
 */
namespace SydeBex.Authority
{
    /// <summary>
    /// 菜单实体
    /// </summary>
    internal class MenuEntitycs
    {
        private string _menuID;//菜单ID
        private string _menuName;//菜单名称

        /// <summary>
        /// 菜单ID
        /// </summary>
        public string MenuID
        {
            get
            {
                return _menuID;
            }
            set
            {
                _menuID = value;
            }
        }
        /// <summary>
        /// 菜单名称
        /// </summary>
        public string MenuName
        {
            get
            {
                return _menuName;
            }
            set
            {
                _menuName = value;
            }
        }
    }
}
