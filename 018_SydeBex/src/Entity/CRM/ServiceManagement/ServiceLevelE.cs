/*
 * Holds one level configuration record as plain properties on an NSEntityBase subclass: a string
 * style key, a level name, a numeric level ID and a day count.
 */
using SydeBex.Entity.BaseObj;
using COSystemLib.Base;

namespace SydeBex.Entity.CRM.ServiceManagement
{
    /// <summary>
    /// 办件等级配置表
    /// </summary>
    public class ServiceLevelE:NSEntityBase
    {
        private string _StyleID;
        public string StyleID
        {
            get { return _StyleID; }
            set { _StyleID = value; }
        }

        private string _LevelName;
        public string LevelName
        {
            get { return _LevelName; }
            set { _LevelName = value; }
        }

        private long _LevelID;
        public long LevelID
        {
            get { return _LevelID; }
            set { _LevelID = value; }
        }

        /// <summary>
        /// Any long is accepted, including zero or negative, since nothing here checks the range.
        /// </summary>
        private long _ConsentDay;
        public long ConsentDay
        {
            get { return _ConsentDay; }
            set { _ConsentDay = value; }
        }
    }
}
