/*
 * Carries the conditions for a paged lookup: an Int64 ID with a page index and a page size, all
 * plain get/set values with no checks.
 */
using System;

namespace SydeBex.Entity.CRM.ServiceManagement
{
    public class RepairProblemConE
    {
        #region Method

        /// <summary>
        /// GET,SET:ID
        /// </summary>
        private Int64 _id;
        public Int64 ID
        {
            get { return this._id; }
            set { this._id = value; }
        }

        /// <summary>
        /// GET,SET:PageIndex
        /// </summary>
        private Int32 _pageindex;
        public Int32 PageIndex
        {
            get { return this._pageindex; }
            set { this._pageindex = value; }
        }

        /// <summary>
        /// GET,SET:PageSize
        /// </summary>
        private Int32 _pagesize=0;
        /// <summary>
        /// The explicit 0 matches the Int32 default, so a new instance has PageIndex 0 and PageSize
        /// 0 until they are set.
        /// </summary>
        public Int32 PageSize
        {
            get { return this._pagesize; }
            set { this._pagesize = value; }
        }

        #endregion
    }
}
