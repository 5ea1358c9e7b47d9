/*
 * Holds one friend entry: an entry ID, the owning user's ID, and the friend's identifying and
 * contact details. The class only stores values. Its friend fields do not read anything from the
 * friend's own record.
 */
using System;
using System.Web;

namespace SydeBex.Entity.OA
{
    public class MyFridendE
    {
        private Int64 _id;
        public Int64 ID
        {
            get { return _id; }
            set { _id = value; }
        }

        private Int64 _userid;
        public Int64 UserID
        {
            get { return _userid; }
            set { _userid = value; }
        }

        /// <summary>
        /// Two separate user IDs are kept, and nothing here stops them from being equal.
        /// </summary>
        private Int64 _frienduserid;
        public Int64 FriendUserID
        {
            get { return _frienduserid; }
            set { _frienduserid = value; }
        }

        private String _frienduserName;
        public String FriendUserName
        {
            get { return _frienduserName; }
            set { _frienduserName = value; }
        }

        private String _friendaccount;
        public String FriendAccount
        {
            get { return _friendaccount; }
            set { _friendaccount = value; }
        }

        private String _friendmobilephone;
        public String FriendMobilePhone
        {
            get { return _friendmobilephone; }
            set { _friendmobilephone = value; }
        }

        /// <summary>
        /// FriendDepartmentID is text, not a number.
        /// </summary>
        private String _frienddepartmentid;
        public String FriendDepartmentID
        {
            get { return _frienddepartmentid; }
            set { _frienddepartmentid = value; }
        }

        private String _friendancestorname;
        public String FriendAncestorName
        {
            get { return _friendancestorname; }
            set { _friendancestorname = value; }
        }

        /// <summary>
        /// FriendPhotoID is numeric and reads 0 when unset.
        /// </summary>
        private Int64 _frienedphotoid;
        public Int64 FriendPhotoID
        {
            get { return _frienedphotoid; }
            set { _frienedphotoid = value; }
        }
    }
}
