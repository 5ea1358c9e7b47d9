/*
 * Holds a message record built on NSEntityBase: numeric ID, ServiceId and UserId, a text Reason
 * and an int IsRead, plus Condition, PageSize and PageIndex, so record fields and paging values
 * travel in one object. Every property simply reads and writes its own field.
 */
using System;
using COSystemLib.Base;
namespace SydeBex.Entity.CRM.ServiceManagement
{
    /// <summary>
    /// CRM服务消息
    /// </summary>
    public class SR_ServiceMessage
        : NSEntityBase
    {
        private Int64 _id;
        public Int64 ID
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// ServicesID is a string with its own field, separate from the Int64 ServiceId below;
        /// setting one never changes the other.
        /// </summary>
        private string _sercvicesID;
        public string ServicesID
        {
            get { return _sercvicesID; }
            set { _sercvicesID = value; }
        }

        /// <summary>
        /// 服务类型
        /// </summary>
        private Int64 _serviceId;
        /// <summary>
        /// 服务类型
        /// </summary>
        public Int64 ServiceId
        {
            get { return _serviceId; }
            set { _serviceId = value; }
        }

        /// <summary>
        /// 用户ID
        /// </summary>
        private Int64 _userId;
        /// <summary>
        /// 用户ID
        /// </summary>
        public Int64 UserId
        {
            get { return _userId; }
            set { _userId = value; }
        }

        private string reason;
        /// <summary>
        /// 备注
        /// </summary>
        public string Reason
        {
            get { return reason; }
            set { reason = value; }
        }

        /// <summary>
        /// An int, not a bool, so any integer can be stored; nothing limits it to 0 and 1.
        /// </summary>
        private int _isRead;

        public int IsRead
        {
            get { return _isRead; }
            set { _isRead = value; }
        }

        private string _condition;

        public string Condition
        {
            get { return _condition; }
            set { _condition = value; }
        }
        /// <summary>
        /// Despite its name, MessageUserName holds an Int64 number, not text.
        /// </summary>
        private Int64 _messageUserName;

        public Int64 MessageUserName
        {
            get { return _messageUserName; }
            set { _messageUserName = value; }
        }
        private int pageSiz;

        public int PageSize
        {
            get { return pageSiz; }
            set { pageSiz = value; }
        }

        private int pageIndex;

        public int PageIndex
        {
            get { return pageIndex; }
            set { pageIndex = value; }
        }
    }
}
