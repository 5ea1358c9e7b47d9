/*
 * Holds a customer profile: identity and contact fields, descriptive attributes such as nation,
 * education and marital status, the ExternalUserID and UnionID identifiers, and a list of linked
 * houses. CustomerHouse_QW describes one such link with a customer type, house and precinct names,
 * and a CustomerID. All members are plain stored values with no validation, so every string reads
 * null and every int 0 until assigned.
 */
using System.Collections.Generic;

namespace SydeBex.Entity.Charge
{
    public class CustomerInfo_QW_Rsp
    {
        /// <summary>
        /// CustomerID is an int here, while AddCustomerWeChatClasss carries its CustomerID as a
        /// string.
        /// </summary>
        private int  _CustomerID;
        public int  CustomerID
        {
            get { return _CustomerID; }
            set { _CustomerID = value; }
        }


        private string _CustomerName;
        public string  CustomerName
        {
            get { return _CustomerName; }
            set { _CustomerName = value; }
        }

        private string _Sex;
        public   string Sex
        {
            get { return _Sex; }
            set { _Sex = value; }
        }

        private string _MobilePhone;
        public   string MobilePhone
        {
            get { return _MobilePhone; }
            set { _MobilePhone = value; }
        }

        /// <summary>
        /// HouseLists stays null until a list is assigned, because nothing here creates an empty
        /// list, so check for null before iterating.
        /// </summary>
        private List<CustomerHouse_QW> _HouseLists;

        public List<CustomerHouse_QW> HouseLists
        {
            get { return _HouseLists; }
            set { _HouseLists = value; }
        }


        private string _Address;

        public string Address
        {
            get { return _Address; }
            set { _Address = value; }
        }

        private string _Nation;

        public string Nation
        {
            get { return _Nation; }
            set { _Nation = value; }
        }
        private string _NativePlace;

        public string NativePlace
        {
            get { return _NativePlace; }
            set { _NativePlace = value; }
        }

        /// <summary>
        /// BirthDate is an unparsed string, and AddCustomerWeChatClasss names the matching field
        /// BirthDay.
        /// </summary>
        private string _BirthDate;

        public string BirthDate
        {
            get { return _BirthDate; }
            set { _BirthDate = value; }
        }
        private string _Country;

        public string Country
        {
            get { return _Country; }
            set { _Country = value; }
        }

        /// <summary>
        /// CustomerLevel, MaritalStatus, Education and Industry are free strings with no code list
        /// defined in this class.
        /// </summary>
        private string _CustomerLevel;

        public string CustomerLevel
        {
            get { return _CustomerLevel; }
            set { _CustomerLevel = value; }
        }
        private string _MaritalStatus;

        public string MaritalStatus
        {
            get { return _MaritalStatus; }
            set { _MaritalStatus = value; }
        }

        private string _Education;

        public string Education
        {
            get { return _Education; }
            set { _Education = value; }
        }
        private string _Industry;

        public string Industry
        {
            get { return _Industry; }
            set { _Industry = value; }
        }

        private string _EmergencyContact;

        public string EmergencyContact
        {
            get { return _EmergencyContact; }
            set { _EmergencyContact = value; }
        }
        private string _EmergencyContactNumber;

        public string EmergencyContactNumber
        {
            get { return _EmergencyContactNumber; }
            set { _EmergencyContactNumber = value; }
        }
        /// <summary>
        /// ExternalUserID and UnionID are separate identifiers kept side by side, and neither is
        /// derived from the other here.
        /// </summary>
        private string _ExternalUserID;

        public string ExternalUserID
        {
            get { return _ExternalUserID; }
            set { _ExternalUserID = value; }
        }
        private string _UnionID;

        public string UnionID
        {
            get { return _UnionID; }
            set { _UnionID = value; }
        }
    }

    /// <summary>
    /// Describes one house linked to a customer. Each entry carries its own CustomerType, so one
    /// customer can hold different types across different houses.
    /// </summary>
    public class CustomerHouse_QW
    {
        private string _CustomerType;

        public string CustomerType
        {
            get { return _CustomerType; }
            set { _CustomerType = value; }
        }
        private string _ResName;

        public string ResName
        {
            get { return _ResName; }
            set { _ResName = value; }
        }
        private string _PrecinctName;

        public string PrecinctName
        {
            get { return _PrecinctName; }
            set { _PrecinctName = value; }
        }
        /// <summary>
        /// This CustomerID repeats the owning customer's id, but nothing here enforces that it
        /// matches CustomerInfo_QW_Rsp.CustomerID.
        /// </summary>
        private int _CustomerID;

        public int CustomerID
        {
            get { return _CustomerID; }
            set { _CustomerID = value; }
        }

    }
}
