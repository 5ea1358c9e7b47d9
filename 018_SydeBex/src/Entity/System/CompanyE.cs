/*
 * Pairs an integer company ID with the company name on top of NSEntityBase.
 */
using COSystemLib.Base;

namespace SydeBex.Entity.System
{
    public class CompanyE : NSEntityBase
    {
        /// <summary>
        /// An int, unlike the long IDs in most entities here, so values above Int32.MaxValue do not
        /// fit.
        /// </summary>
        private int _CompanyID;

        /// <summary>
        ///  公司ID
        /// </summary>
        public int CompanyID
        {
            get { return _CompanyID; }
            set { _CompanyID = value; }
        }

        private string _CompanyName;

        /// <summary>
        ///  公司名称
        /// </summary>
        public string CompanyName
        {
            get { return _CompanyName; }
            set { _CompanyName = value; }
        }

    }
}
