namespace SydeBex.Entity.CRM.ServiceManagement
{
    /// <summary>
    /// 投诉保存实体类
    /// </summary>
    public class ContentE
    {


        /// <summary>
        /// 来电标识
        /// </summary>
        private string _isWBX;

        /// <summary>
        /// 来电标识
        /// </summary>
        public string isWBX
        {
            // isWBX is documented as an incoming-call flag and is held as a string.
            get { return _isWBX; }
            set { _isWBX = value; }
        }
        /// <summary>
        /// 投诉内容
        /// </summary>
        private string _complaintsContent;

        /// <summary>
        /// 投诉内容
        /// </summary>
        public string complaintsContent
        {
            // complaintsContent holds the text of one complaint item.
            get { return _complaintsContent; }
            set { _complaintsContent = value; }
        }
    }
}
