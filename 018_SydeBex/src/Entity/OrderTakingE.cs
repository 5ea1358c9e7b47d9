/*
 * Pairs a task user ID held as a long with an ID held as a string. Both are plain get/set
 * properties, so the string is neither parsed nor checked.
 */
namespace SydeBex.Entity
{
    /// <summary>
    /// 获取任务时候传orderno过来
    /// </summary>
    public class OrderTakingE
    {
        private long _TaskUserID;
        private string _ID; 

        public long TaskUserID
        {
            get
            {
                return _TaskUserID;
            }
            set
            {
                _TaskUserID = value;
            }
        }

        public string ID
        {
            get
            {
                return _ID;
            }
            set
            {
                _ID = value;
            }
        }

    }
}
