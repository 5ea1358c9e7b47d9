namespace SydeBex.Entity.CRM.ServiceManagement
{
    /// <summary>
    /// 项目信息
    /// </summary>
    public class Precinct
    {
        /// <summary>
        /// 项目ID
        /// </summary>
        private long _PrecinctID;

        /// <summary>
        /// 项目ID
        /// </summary>
        public long PrecinctID
        {
            // A long here, while HomePage carries the project id as a string.
            get { return _PrecinctID; }
            set { _PrecinctID = value; }
        }
    }
}
