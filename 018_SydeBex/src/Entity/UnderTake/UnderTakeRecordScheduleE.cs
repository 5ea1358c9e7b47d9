/*
 * Holds one schedule record as seven plain auto-properties with no logic or validation, so callers
 * may set any field in any order.
 */
using System;

namespace SydeBex.Entity.UnderTake
{
    public class UnderTakeRecordScheduleE
    {

        /// <summary>
        /// 排班名称
        /// </summary>
        public string ScheduleName
        {
            get;
            set;
        }


        /// <summary>
        /// 排班人名称
        /// </summary>
        public string ScheduleUserName
        {
            get;
            set;
        }


        /// <summary>
        /// 排班ID
        /// </summary>
        public long ScheduleID
        {
            get;
            set;
        }


        /// <summary>
        /// 排班开始时间
        /// </summary>
        public DateTime ScheduleStartDate
        {
            // As a non-nullable DateTime, an unset start reads as DateTime.MinValue, not null.
            get;
            set;
        }

        /// <summary>
        /// 排班结束时间
        /// </summary>
        public DateTime ScheduleEndDate
        {
            // Nothing ties this end to the start, so an earlier end is kept as given.
            get;
            set;
        }

        /// <summary>
        /// 排班年度
        /// </summary>
        public string ScheduleYear
        {
            get;
            set;
        }

        /// <summary>
        /// 专项名称
        /// </summary>
        public string CheckLayerName
        {
            get;
            set;
        }

    }
}
