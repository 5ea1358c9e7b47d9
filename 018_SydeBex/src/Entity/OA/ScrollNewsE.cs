/*
 * Holds just a title and a publish date, a lighter record than the full news item, with both
 * values stored as given.
 */
using System;
using System.Web;

namespace SydeBex.Entity.OA
{
    public class ScrollNewsE
    {
        /// <summary>
        /// 公文名称
        /// </summary>
        private String _title;
        public String Title
        {
            get { return _title; }
            set { _title = value; }
        }

        /// <summary>
        /// 公文发布时间
        /// </summary>
        private DateTime _publicdate;
        /// <summary>
        /// A PublicDate that was never set reads DateTime.MinValue.
        /// </summary>
        public DateTime PublicDate
        {
            get { return _publicdate; }
            set { _publicdate = value; }
        }
    }
}
