/*
 * Carries paging values and a house id, held here as a string, together with a short ShowKind
 * flag.
 */
namespace SydeBex.Entity.System
{
    /// <summary>
    /// 通讯录房屋联系人查询
    /// </summary>
    public class UserE_GetByHouseID
    {

        private int _pageIndex;
        public int PageIndex
        {
            set { _pageIndex = value; }
            get { return _pageIndex; }
        }

        private int _pageSize;
        public int PageSize
        {
            set { _pageSize = value; }
            get { return _pageSize; }
        }

        /// <summary>
        /// This is a string, unlike the long HouseID on UserE, so it cannot be assigned to or from
        /// that property without a conversion.
        /// </summary>
        private string _houseID;
        public string HouseID
        {
            set { _houseID = value; }
            get { return _houseID; }
        }

        /// <summary>
        /// An unset value reads 0, which is the same as passing an explicit 0.
        /// </summary>
        private short _showKind;
        /// <summary>
        /// 显示种类不传或者传0显示所有的
        /// </summary>
        public short ShowKind
        {
            set { _showKind = value; }
            get { return _showKind; }
        }

    }
}
