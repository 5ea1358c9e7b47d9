/*
 * Wraps one string of comma-separated precinct IDs as a query argument; nothing here splits, trims
 * or checks it.
 */
namespace SydeBex.Entity.UnderTake
{
    /// <summary>
    /// 根据小区ID获取位置列表
    /// </summary>
    public class UnderTakePositionE_GetByPrecinctID
    {
        private string _PrecinctID;
        /// <summary>
        /// ,号分割字符串
        /// </summary>
        public string PrecinctID
        {
            get { return _PrecinctID; }
            set { _PrecinctID = value; }
        }
    }
}
