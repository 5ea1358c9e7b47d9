/*
 * Carries the conditions for a paged lookup keyed on an Int64 ProblemID, with a page index and a
 * page size, all plain get/set values without validation.
 */
using System;

namespace SydeBex.Entity.CRM.ServiceManagement
{
    public class RepairVisaConE
    {
        #region Method

        /// <summary>
        /// GET,SET:ProblemID
        /// </summary>
        private Int64 _problemid;
        public Int64 ProblemID
        {
            get { return this._problemid; }
            set { this._problemid = value; }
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
        /// The field initializer of 0 equals the Int32 default, so PageSize and PageIndex both
        /// start at 0.
        /// </summary>
        public Int32 PageSize
        {
            get { return this._pagesize; }
            set { this._pagesize = value; }
        }

        #endregion
    }
}
