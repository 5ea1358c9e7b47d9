/*
 * Simple name-and-phone pair, which, unlike most entities here, does not derive from NSEntityBase.
 */
using COSystemLib.Base;

namespace SydeBex.Entity.WyglClassEntity.Tenement
{
    public class GroupLeaderE
    {
        private string _name;
        /// <summary>
        /// 姓名
        /// </summary>
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        private string _phone;
        /// <summary>
        /// 联系方式
        /// </summary>
        public string Phone
        {
            get { return _phone; }
            set { _phone = value; }
        }
    }
}
