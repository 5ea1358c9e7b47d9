namespace SydeBex.Entity.CRM.ServiceManagement
{
    /// <summary>
    /// 投诉保存返回实体类
    /// </summary>
    public class ComplainantResponData
    {
        /// <summary>
        /// 返回状态信息
        /// </summary>
        private string _message;
        /// <summary>
        /// 返回状态信息
        /// </summary>
        public string message
        {
            // message carries the status text returned with the result.
            get { return _message; }
            set { _message = value; }
        }
        /// <summary>
        /// 接口返回状态 
        /// </summary>
        private string _states;
        /// <summary>
        /// 接口返回状态 
        /// </summary>
        public string states
        {
            // states is the returned status code, held as a string, so success must be checked by
            // string comparison.
            get { return _states; }
            set { _states = value; }
        }
    }
}
