/*
 * Holds one problem line tied to a repair: the RepairID and ProblemID keys, free-text Content and
 * Remark, and a Num value, with no logic beyond what NSEntityBase provides.
 */
using System;
using COSystemLib.Base;

namespace SydeBex.Entity.CRM.ServiceManagement
{
    ///<summary>
    ///RepairProblemE
    ///</summary>
    public class RepairProblemE : NSEntityBase
    {

        #region Method
        /// <summary>
        /// GET,SET:RepairID
        /// </summary>
        private Int64 _repairid;
        /// <summary>
        /// Both keys are Int64 and default to 0, so an unset key reads the same here as an explicit
        /// 0.
        /// </summary>
        public Int64 RepairID
        {
            get { return this._repairid; }
            set { this._repairid = value; }
        }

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
        /// GET,SET:Content
        /// </summary>
        private String _content;
        public String Content
        {
            get { return this._content; }
            set { this._content = value; }
        }

        /// <summary>
        /// GET,SET:Remark
        /// </summary>
        private String _remark;
        public String Remark
        {
            get { return this._remark; }
            set { this._remark = value; }
        }

        /// <summary>
        /// GET,SET:Num
        /// </summary>
        private String _num;
        /// <summary>
        /// Num is a String, not a number, so nothing here parses it, and values such as "" or null
        /// are kept as they are.
        /// </summary>
        public String Num
        {
            get { return this._num; }
            set { this._num = value; }
        }



        #endregion
    }
}
