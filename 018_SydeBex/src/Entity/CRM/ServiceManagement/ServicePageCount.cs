/*
 * Carries four string values that are each set and read as is. None is computed, parsed or checked
 * against the others here, so a caller that needs arithmetic must parse them itself and handle
 * null or non-numeric text.
 */
using SydeBex.Entity.BaseObj;

namespace SydeBex.Entity.CRM.ServiceManagement
{
    public class ServicePageCount
    {
        private string _TodayTaskNum;
        public string TodayTaskNum
        {
            get { return _TodayTaskNum; }
            set { _TodayTaskNum = value; }
        }

        private string _TodayTaskSnum;
        public string TodayTaskSnum
        {
            get { return _TodayTaskSnum; }
            set { _TodayTaskSnum = value; }
        }

        private string _TodayTaskCnum;
        public string TodayTaskCnum
        {
            get { return _TodayTaskCnum; }
            set { _TodayTaskCnum = value; }
        }

        private string _TodayTaskFnum;
        public string TodayTaskFnum
        {
            get { return _TodayTaskFnum; }
            set { _TodayTaskFnum = value; }
        }

    }
}
