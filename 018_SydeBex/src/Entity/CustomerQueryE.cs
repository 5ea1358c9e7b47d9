/*
 * Holds customer query filters: a project ID and an employee ID plus page size and current page,
 * all plain settable values with no checks.
 */
namespace SydeBex.Entity
{
    /// <summary>
    /// 客户查询条件
    /// </summary>
    public class CustomerQueryE
    {
        private long _PrecinctID;
        /// <summary>
        /// 项目ID
        /// </summary>
        public long PrecinctID
        {
            get { return _PrecinctID; }
            set { _PrecinctID = value; }
        }
        private long _UserID;
        /// <summary>
        /// 员工ID
        /// </summary>
        public long UserID
        {
            get { return _UserID; }
            set { _UserID = value; }
        }
        private int _PageSize;
        public int PageSize
        {
            get { return _PageSize; }
            set { _PageSize = value; }
        }
        /// <summary>
        /// When unset, CurrentPage reads 0; this class does not say whether pages count from 0 or
        /// 1.
        /// </summary>
        private int _CurrentPage;
        public int CurrentPage
        {
            get { return _CurrentPage; }
            set { _CurrentPage = value; }
        }
    }
}
