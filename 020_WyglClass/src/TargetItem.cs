/*
 * Mutable holder pairing a target's index and name with an item's index and name. The four
 * properties read and write their backing fields without checks, and a new instance starts with
 * zero indexes and null names.
 */
using System.Web;

namespace WyglClass
{
    /// <summary>
    /// TargetItem 的摘要说明
    /// </summary>
    public class TargetItem
    {
        private int _targeIndex;
        private string _targeName;
        private int _itemIndex;
        private string _itemName;
        public int TargeIndex
        {
            set { _targeIndex = value; }
            get { return _targeIndex; }
        }
        public string TargeName
        {
            set { _targeName = value; }
            get { return _targeName; }
        }

        public int ItemIndex
        {
            set { _itemIndex = value; }
            get { return _itemIndex; }
        }
        public string ItemName
        {
            set { _itemName = value; }
            get { return _itemName; }
        }
    }
}
