/*
 * Carries paging input, a tab index and a user ID for a go-out list query. All four values are
 * stored as given, so zero or negative page values are not rejected here.
 */
using System;
using System.Web;

namespace SydeBex.Entity.OA
{
    public class GoOutE_Query
    {
        private Int32 _pageindex;
        public Int32 PageIndex
        {
            get { return _pageindex; }
            set { _pageindex = value; }
        }

        private Int32 _pagesize;
        public Int32 PageSize
        {
            get { return _pagesize; }
            set { _pagesize = value; }
        }

        /// <summary>
        /// TabIndex is a plain integer; this class does not define which values are meaningful.
        /// </summary>
        private Int32 _tabindex;
        public Int32 TabIndex
        {
            get { return _tabindex; }
            set { _tabindex = value; }
        }

        private Int64 _userid;
        public Int64 UserID
        {
            get { return _userid; }
            set { _userid = value; }
        }
    }
}
