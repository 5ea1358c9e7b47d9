/*
 * Holds one row of a repair listing: an Int64 ID plus string fields for the service, customer
 * room, customer, contact, user, reception date and service state. Each value is stored as given,
 * except that the reception date also has a read-only view, ReceptionDate_T, which blanks one
 * placeholder timestamp. The class derives from NSEntityBase and adds no logic beyond that one
 * getter.
 */
using System;
using COSystemLib.Base;

namespace SydeBex.Entity.CRM.ServiceManagement
{
    ///<summary>
    ///RepairListE
    ///</summary>
    public class RepairListE : NSEntityBase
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
        /// GET,SET:ServicesID
        /// </summary>
        private String _servicesid;
        public String ServicesID
        {
            get { return this._servicesid; }
            set { this._servicesid = value; }
        }

        /// <summary>
        /// GET,SET:CustomerRoomName
        /// </summary>
        private String _customerroomname;
        public String CustomerRoomName
        {
            get { return this._customerroomname; }
            set { this._customerroomname = value; }
        }

        /// <summary>
        /// GET,SET:CustomerName
        /// </summary>
        private String _customername;
        public String CustomerName
        {
            get { return this._customername; }
            set { this._customername = value; }
        }

        /// <summary>
        /// GET,SET:ContactName
        /// </summary>
        private String _contactname;
        public String ContactName
        {
            get { return this._contactname; }
            set { this._contactname = value; }
        }

        /// <summary>
        /// GET,SET:ContactPhone
        /// </summary>
        private String _contactphone;
        public String ContactPhone
        {
            get { return this._contactphone; }
            set { this._contactphone = value; }
        }

        /// <summary>
        /// GET,SET:UserName 
        /// </summary>
        private String _username;
        public String UserName
        {
            get { return this._username; }
            set { this._username = value; }
        }
        /// <summary>
        /// GET,SET:ReceptionDate 
        /// </summary>
        private String _receptiondate;
        /// <summary>
        /// The date is held as text, not DateTime, so nothing here parses it or checks its format,
        /// and ReceptionDate_T compares against it character for character.
        /// </summary>
        public String ReceptionDate
        {
            get { return this._receptiondate; }
            set { this._receptiondate = value; }
        }
        /// <summary>
        /// GET,SET:ReceptionDate_T 
        /// </summary>
        public String ReceptionDate_T
        {
            get {
                // Only the exact string "1900-01-01 00:00" becomes an empty string. For example,
                // "1900-01-01 00:00" gives "", while "1900-01-01" or "1900-01-01 00:00:00" come
                // back unchanged, and null passes through as null.
                if (this.ReceptionDate == "1900-01-01 00:00")
                    return "";
                else
                    return this.ReceptionDate;
            }
        }

        /// <summary>
        /// GET,SET:ServiceStateName
        /// </summary>
        private String _servicestatename;
        /// <summary>
        /// The state is carried as a name, not a code, so nothing here checks it against a set of
        /// allowed states.
        /// </summary>
        public String ServiceStateName
        {
            get { return this._servicestatename; }
            set { this._servicestatename = value; }
        }



        #endregion
    }
}
