/*
 * Holds one mail record on top of NSEntityBase, using its ID as the mail identity. EmailId reads
 * and writes that base ID. Every other property keeps its own field and returns it unchanged. The
 * type, the read flag and the counters are plain integers with no range checks.
 */
using System;
using COSystemLib.Base;

namespace SydeBex.Entity.OA
{
    public class EmailE : NSEntityBase
    {
        /// <summary>
        /// 邮件ID
        /// </summary>
        private Int64 _emailId;
        public Int64 EmailId
        {
            // Both get and set go to base.ID, so assigning EmailId changes the ID seen through
            // NSEntityBase, and the reverse also holds.
            get { return base.ID; }
            set { base.ID = value; }
        }

        /// <summary>
        /// 邮件标题
        /// </summary>
        private String _title;
        public String Title
        {
            get { return _title; }
            set { _title = value; }
        }

        /// <summary>
        /// 文件数量
        /// </summary>
        private Int32 _fileCount;
        public Int32 FileCount
        {
            get { return _fileCount; }
            set { _fileCount = value; }
        }

        /// <summary>
        /// 发送时间
        /// </summary>
        private DateTime _sendDate;
        /// <summary>
        /// SendDate and CreateTime are separate DateTime values; each reads DateTime.MinValue if
        /// never set.
        /// </summary>
        public DateTime SendDate
        {
            get { return _sendDate; }
            set { _sendDate = value; }
        }

        /// <summary>
        /// 发送人
        /// </summary>
        private String _sendUserName;
        public String SendUserName
        {
            get { return _sendUserName; }
            set { _sendUserName = value; }
        }

        /// <summary>
        /// 创建时间
        /// </summary>
        private DateTime _createTime;
        public DateTime CreateTime
        {
            get { return _createTime; }
            set { _createTime = value; }
        }

        /// <summary>
        /// 创建人ID
        /// </summary>
        private Int64 _createUserID;
        public Int64 CreateUserID
        {
            get { return _createUserID; }
            set { _createUserID = value; }
        }

        /// <summary>
        /// 评论数
        /// </summary>
        private Int32 _commentCount;
        /// <summary>
        /// CommentCount and ReadCount are stored as given and never derived from other data here.
        /// </summary>
        public Int32 CommentCount
        {
            get { return _commentCount; }
            set { _commentCount = value; }
        }

        /// <summary>
        /// 已阅人数
        /// </summary>
        private Int32 _readCount;
        public Int32 ReadCount
        {
            get { return _readCount; }
            set { _readCount = value; }
        }

        /// <summary>
        /// 当前人已阅
        /// </summary>
        private Int32 _isRead;
        /// <summary>
        /// IsRead is an Int32, not a bool, so any integer can be stored.
        /// </summary>
        public Int32 IsRead
        {
            get { return _isRead; }
            set { _isRead = value; }
        }

        /// <summary>
        /// 邮件类型（0，通知公告类邮件；1，邮件）
        /// </summary>
        private Int32 _emailType;
        /// <summary>
        /// Any Int32 is accepted; values outside the two documented ones are not rejected here.
        /// </summary>
        public Int32 EmailType
        {
            get { return _emailType; }
            set { _emailType = value; }
        }
    }
}
