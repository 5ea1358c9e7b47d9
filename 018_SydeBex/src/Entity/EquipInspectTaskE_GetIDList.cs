/*
 * Holds a receiving user ID, a task date and a HouseID together as one object, each a plain
 * get/set property with no validation.
 */
using System;

namespace SydeBex.Entity
{
   public class EquipInspectTaskE_GetIDList
    {
        long _TaskUserID;
        /// <summary>
        /// _TaskDate is a full DateTime, so any time part set by a caller is kept along with the
        /// date.
        /// </summary>
        DateTime _TaskDate;
        long _HouseID;
        /// <summary>
        /// 任务接收人ID(原巡检任务表字段)
        /// </summary>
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

        /// <summary>
        /// 任务日期（原巡检任务表字段）
        /// </summary>
        public DateTime TaskDate
        {
            get
            {
                return _TaskDate;
            }
            set
            {
                _TaskDate = value;
            }
        }
        /// <summary>
        /// 任务Id条件（原巡检任务表字段）
        /// </summary>
        public long HouseID
        {
            get
            {
                return _HouseID;
            }
            set
            {
                _HouseID = value;
            }
        }
    }
}
