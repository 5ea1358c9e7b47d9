/*
 * Declares two plain data classes. TimeMessageBody carries an account with a page number, a page
 * size and a read-status value. TimeMessageEntity holds one message with its sender, content,
 * times, link and read flag. Both only store what they are given, and neither class refers to the
 * other.
 */
namespace SydeBex.Entity.System
{
    public class TimeMessageBody
    {
            private string _account;
            public string Account
            {
                set { _account = value; }
                get { return _account; }
            }

            /// <summary>
            /// Both paging values are ints that read 0 when unset, and no range or minimum is
            /// enforced here.
            /// </summary>
            private int _page;
            public int page
            {
                set { _page = value; }
                get { return _page; }
            }

            private int _pageSize;
            public int pageSize
            {
                set { _pageSize = value; }
                get { return _pageSize; }
            }

            /// <summary>
            /// The read status is kept as a string, matching the string isread on
            /// TimeMessageEntity.
            /// </summary>
            private string _readStatus;
            public string readStatus
            {
                set { _readStatus = value; }
                get { return _readStatus; }
            }
 
    }

    public class TimeMessageEntity
    {
        private string _id;
        public string id
        {
            set { _id = value; }
            get { return _id; }
        }

        private string _sendUserID;
        public string sendUserID
        {
            set { _sendUserID = value; }
            get { return _sendUserID; }
        }

        private string _userName;
        public string userName
        {
            set { _userName = value; }
            get { return _userName; }
        }

        private string _content;
        public string content
        {
            set { _content = value; }
            get { return _content; }
        }

        /// <summary>
        /// Every member, including the two times and the read flag, is a string, so no date format
        /// or allowed value is checked.
        /// </summary>
        private string _sendDateTime;
        public string sendDateTime
        {
            set { _sendDateTime = value; }
            get { return _sendDateTime; }
        }

        private string _url;
        public string url
        {
            set { _url = value; }
            get { return _url; }
        }

        private string _wakeDateTime;
        public string wakeDateTime
        {
            set { _wakeDateTime = value; }
            get { return _wakeDateTime; }
        }

        private string _isread;
        public string isread
        {
            set { _isread = value; }
            get { return _isread; }
        }
    }
}
