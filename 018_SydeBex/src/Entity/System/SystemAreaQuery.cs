/*
 * Carries the single parent area code used to list administrative areas one level at a time.
 */
namespace SydeBex.Entity.System
{
    /// <summary>
    /// 查询行政区划查询参数
    /// </summary>
    public class SystemAreaQuery
    {
        private string _ParentAreaCode;
        /// <summary>
        /// 查询根节点父ID = 0，子节点父ID=父节点id
        /// </summary>
        public string ParentAreaCode
        {
            get { return _ParentAreaCode; }
            set { _ParentAreaCode = value; }
        }

    }
}
