/*
 * Holds a customer's phone, sex, birthday and precinct short name next to the UsingDBAccess and
 * DBID pair that recurs on the other request classes here. Every property is a plain get/set over
 * its private field, with no validation.
 */
namespace SydeBex.Entity.Charge
{
    public class AddCustomerWeChatClasss
    {
        /// <summary>
        /// CustomerID is a string here, while CustomerInfo_QW_Rsp types its CustomerID as an int,
        /// so values passed between the two need converting.
        /// </summary>
        private string _CustomerID;

        public string CustomerID
        {
            get { return _CustomerID; }
            set { _CustomerID = value; }
        }
        private string _MobilePhone;

        /// <summary>
        /// 手机号
        /// </summary>
        public string MobilePhone
        {
            get { return _MobilePhone; }
            set { _MobilePhone = value; }
        }
        private string _Sex;

        public string Sex
        {
            get { return _Sex; }
            set { _Sex = value; }
        }

        /// <summary>
        /// BirthDay is kept as a string, so no date format is parsed or enforced.
        /// </summary>
        private string _BirthDay;

        public string BirthDay
        {
            get { return _BirthDay; }
            set { _BirthDay = value; }
        }
        private string _PrecinctShortName;

        public string PrecinctShortName
        {
            get { return _PrecinctShortName; }
            set { _PrecinctShortName = value; }
        }

        /// <summary>
        /// An unset int reads 0 and an unset string reads null, so nothing marks a field as not
        /// filled in.
        /// </summary>
        private int _UsingDBAccess;

        public int UsingDBAccess
        {
            get { return _UsingDBAccess; }
            set { _UsingDBAccess = value; }
        }

        private string _DBID;

        public string DBID
        {
            get { return _DBID; }
            set { _DBID = value; }
        }

    }
}
