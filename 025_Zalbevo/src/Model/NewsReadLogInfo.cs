/*
 * Records one read of a news item: which item was read, by which user, from which client address
 * and when.
 */
using System;

namespace Zalbevo.Model
{
    public class NewsReadLogInfo
    {
        #region Model

        private int _id = 0;
        private int _newsid = 0;
        private int _userid = 0;
        private string _clientip = "";
        /// <summary>
        /// CreateDate takes DateTime.Now when the object is built, so a log entry carries its local
        /// creation time unless that is overwritten.
        /// </summary>
        private DateTime _createdate = DateTime.Now;
        public int ID
        {
            set { _id = value; }
            get { return _id; }
        }
        public int NewsID
        {
            set { _newsid = value; }
            get { return _newsid; }
        }
        public int UserID
        {
            set { _userid = value; }
            get { return _userid; }
        }
        public string ClientIP
        {
            set { _clientip = value; }
            get { return _clientip; }
        }
        public DateTime CreateDate
        {
            set { _createdate = value; }
            get { return _createdate; }
        }
        #endregion
    }
}
