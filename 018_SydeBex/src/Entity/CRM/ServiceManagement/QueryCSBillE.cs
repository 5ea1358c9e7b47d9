/*
 * Query parameters: a start time, an end time and an array of strings, all held in plain get/set
 * properties.
 */
namespace SydeBex.Entity.CRM.ServiceManagement
{
    public class QueryCSBillE
    {
        #region Property
        private string _startTime;
        public string startTime
        {
            get { return _startTime; }
            set { _startTime = value; }
        }
        private string _endTime;
        public string endTime
        {
            get { return _endTime; }
            set { _endTime = value; }
        }
        /// <summary>
        /// The array is null until assigned; null and empty are not told apart here.
        /// </summary>
        private string[] _lists;
        public string[] lists
        {
            get { return _lists; }
            set { _lists = value; }
        }
        #endregion
    }
}
