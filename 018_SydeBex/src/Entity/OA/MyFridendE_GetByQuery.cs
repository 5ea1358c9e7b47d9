/*
 * Carries paging values, a user ID, and two free-text strings for filtering and ordering a friend
 * list query.
 */
using System;
using System.Web;

namespace SydeBex.Entity.OA
{
    public class MyFridendE_GetByQuery
    {
        private Int32 _pagesize;
        public Int32 PageSize
        {
            get { return _pagesize; }
            set { _pagesize = value; }
        }

        private Int32 _pageindex;
        public Int32 PageIndex
        {
            get { return _pageindex; }
            set { _pageindex = value; }
        }

        private Int64 _userid;
        public Int64 UserID
        {
            get { return _userid; }
            set { _userid = value; }
        }

        /// <summary>
        /// Condition and OrderStr are stored verbatim, with no escaping or validation in this
        /// class, so whatever reads them must handle arbitrary text.
        /// </summary>
        private String _condition;
        public String Condition
        {
            get { return _condition; }
            set { _condition = value; }
        }

        private String _orderStr;
        public String OrderStr
        {
            get { return _orderStr; }
            set { _orderStr = value; }
        }
    }
}
