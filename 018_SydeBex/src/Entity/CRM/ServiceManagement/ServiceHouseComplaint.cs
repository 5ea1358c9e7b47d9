/*
 * Holds complaint counts per house: a house ID and name and four complaint sums, all stored as
 * strings, with no logic beyond what NSEntityBase provides.
 */
using COSystemLib.Base;

namespace SydeBex.Entity.CRM.ServiceManagement
{
    ///<summary>
    ///ServiceHouseComplaint
    ///</summary>
    public class ServiceHouseComplaint : NSEntityBase
    {


        #region Method

        /// <summary>
        /// GET,SET:HouseID
        /// </summary>
        private string _houseid;
        /// <summary>
        /// HouseID is a string here, unlike the Int64 keys in the repair entities, so it is
        /// compared as text.
        /// </summary>
        public string HouseID
        {
            get { return this._houseid; }
            set { this._houseid = value; }
        }

        /// <summary>
        /// GET,SET:HouseName
        /// </summary>
        private string _housename;
        public string HouseName
        {
            get { return this._housename; }
            set { this._housename = value; }
        }

        /// <summary>
        /// GET,SET:ComplaintNoSum
        /// </summary>
        private string _complaintnosum;
        /// <summary>
        /// Each sum is text, so adding two of them joins the strings: "3" + "4" gives "34". Parse
        /// them to numbers before any arithmetic.
        /// </summary>
        public string ComplaintNoSum
        {
            get { return this._complaintnosum; }
            set { this._complaintnosum = value; }
        }

        /// <summary>
        /// GET,SET:ComplaintOneSum
        /// </summary>
        private string _complaintonesum;
        public string ComplaintOneSum
        {
            get { return this._complaintonesum; }
            set { this._complaintonesum = value; }
        }

        /// <summary>
        /// GET,SET:ComplaintTwoSum
        /// </summary>
        private string _complainttwosum;
        public string ComplaintTwoSum
        {
            get { return this._complainttwosum; }
            set { this._complainttwosum = value; }
        }

        /// <summary>
        /// GET,SET:ComplaintFiveSum
        /// </summary>
        private string _complaintfivesum;
        /// <summary>
        /// The four sums are independent fields, and nothing here keeps a total of them.
        /// </summary>
        public string ComplaintFiveSum
        {
            get { return this._complaintfivesum; }
            set { this._complaintfivesum = value; }
        }



        #endregion
    }
}
