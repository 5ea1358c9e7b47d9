/*
 * Holds one reminder request for a service as a plain settable entity. It keeps the service
 * number, reminder text, phone, reminder time, reason, the reminding user's number and name, and a
 * numeric source. There is no logic, and every value is stored exactly as assigned.
 */
using System;

using COSystemLib.Base;

namespace ServiceLib.Entity
{
    //服务催办实体类
    public class ServiceUrgency : NSEntityBase
    {
       
        /// <summary>
        /// 服务ID
        /// </summary>
        private Int32 _businessID;
        /// <summary>
        /// BusinessID is Int32 here, so an Int64 service ID from elsewhere must fit in 32 bits
        /// before it is assigned.
        /// </summary>
        public Int32 BusinessID
        {
            set { _businessID = value; }
            get { return _businessID; }
        }

        /// <summary>
        /// 重要提醒
        /// </summary>
        private string _reminder;
        public string reminder
        {
            set { _reminder = value; }
            get { return _reminder; }
        }

        /// <summary>
        /// 电话
        /// </summary>
        private string _phone;
        public string phone
        {
            set { _phone = value; }
            get { return _phone; }
        }

        /// <summary>
        /// 催办时间
        /// </summary>
        private DateTime _remindTime;
        /// <summary>
        /// remindTime cannot be null, so an unset time reads as DateTime.MinValue.
        /// </summary>
        public DateTime remindTime
        {
            set { _remindTime = value; }
            get { return _remindTime; }
        }

        /// <summary>
        /// 催办原因
        /// </summary>
        private string _reason;
        public string reason
        {
            set { _reason = value; }
            get { return _reason; }
        }

        /// <summary>
        /// 催办人编号
        /// </summary>
        private string _FollowUserID;
        /// <summary>
        /// FollowUserID is a string, unlike the Int64 user IDs in the other entities, so numeric
        /// IDs must be converted to text first.
        /// </summary>
        public string FollowUserID
        {
            set { _FollowUserID = value; }
            get { return _FollowUserID; }
        }

        /// <summary>
        /// 催办人姓名
        /// </summary>
        private string _FollowUserName;
        public string FollowUserName
        {
            set { _FollowUserName = value; }
            get { return _FollowUserName; }
        }

        /// <summary>
        /// 催办源
        /// </summary>
        private int _Sources;
        public int sources
        {
            set { _Sources = value; }
            get { return _Sources; }
        }

    }
}
