/*
 * Represents a timed message between users for data-contract serialization. It holds receiver and
 * sender IDs, the sender's name, content and location, the send, wake, read and business times,
 * and wake and read markers. The message ID goes through the NSEntityBase ID, while every other
 * property reads or writes its own private field without checks. Members are serialized in
 * DataMember Order 0 to 11.
 */
using System;
using System.Web;
using System.Runtime.Serialization;
using COSystemLib.Base;

namespace SydeBex.Entity.OA
{
    /// <summary>
    /// 消息实体
    /// </summary>
    [DataContract()]
    public class TimeMessageE : NSEntityBase
    {
        #region 流程对象的Fields
        private long _messageID;
        /// <summary>
        /// Receiver and sender are kept as numeric IDs. The sender's name is stored separately in
        /// _sendUserName and is not derived from _sendUserID.
        /// </summary>
        private long _toUserID;
        private long _sendUserID;
        private string _sendUserName;
        private string _content;
        /// <summary>
        /// Location is free-form text with no structure enforced.
        /// </summary>
        private string _location;
        /// <summary>
        /// All four timestamps are non-nullable DateTime, so an unread or not-yet-woken message
        /// still has a ReadDateTime or WakeDateTime; it is DateTime.MinValue unless set.
        /// </summary>
        private DateTime _sendDateTime;
        private DateTime _wakeDateTime;
        private DateTime _readDateTime;
        private DateTime _businessDateTime;
        /// <summary>
        /// IsWake and IsRead are strings, not booleans. The class fixes no encoding, so producers
        /// and consumers must agree on the values used.
        /// </summary>
        private string _isWake;
        private string _isRead;
        #endregion

        #region TimeMessageE的Property

        /// <summary>
        /// 获取消息ID
        /// </summary>
        [DataMember(Order = 0)]
        public long MessageID
        {
            // MessageID is taken from the base entity's ID and its private setter writes back to it,
            // so the message ID is set through the base class.
            get { return base.ID; }
            // Because the setter is private, code outside the class cannot assign MessageID;
            // DataContractSerializer can still set it while reading.
            private set { base.ID = value; }
        }

        /// <summary>
        /// 设置/获取接收人ID
        /// </summary>
        [DataMember(Order = 1)]
        public long ToUserID
        {
            get { return _toUserID; }
            set { _toUserID = value; }
        }

        /// <summary>
        /// 设置/获取发送人ID
        /// </summary>
        [DataMember(Order = 2)]
        public long SendUserID
        {
            get { return _sendUserID; }
            set { _sendUserID = value; }
        }

        /// <summary>
        /// 设置/获取发送人姓名
        /// </summary>
        [DataMember(Order = 3)]
        public string SendUserName
        {
            get { return _sendUserName; }
            set { _sendUserName = value; }
        }

        /// <summary>
        /// 设置/获取消息内容
        /// </summary>
        [DataMember(Order = 4)]
        public string Content
        {
            get { return _content; }
            set { _content = value; }
        }

        /// <summary>
        /// 设置/获取发送人位置
        /// </summary>
        [DataMember(Order = 5)]
        public string Location
        {
            get { return _location; }
            set { _location = value; }
        }

        /// <summary>
        /// 设置/获取发送时间
        /// </summary>
        [DataMember(Order = 6)]
        public DateTime SendDateTime
        {
            get { return _sendDateTime; }
            set { _sendDateTime = value; }
        }

        /// <summary>
        /// 设置/获取唤醒时间
        /// </summary>
        [DataMember(Order = 7)]
        public DateTime WakeDateTime
        {
            get { return _wakeDateTime; }
            set { _wakeDateTime = value; }
        }

        /// <summary>
        /// 设置/获取阅读时间
        /// </summary>
        [DataMember(Order = 8)]
        public DateTime ReadDateTime
        {
            get { return _readDateTime; }
            set { _readDateTime = value; }
        }

        /// <summary>
        /// 设置/获取业务时间
        /// </summary>
        [DataMember(Order = 9)]
        public DateTime BusinessDateTime
        {
            get { return _businessDateTime; }
            set { _businessDateTime = value; }
        }

        /// <summary>
        /// 设置/获取是否已经被唤醒
        /// </summary>
        [DataMember(Order = 10)]
        public string IsWake
        {
            get { return _isWake; }
            set { _isWake = value; }
        }

        /// <summary>
        /// 设置/获取是否已经阅读
        /// </summary>
        [DataMember(Order = 11)]
        public string IsRead
        {
            get { return _isRead; }
            set { _isRead = value; }
        }
        #endregion
    }
}
