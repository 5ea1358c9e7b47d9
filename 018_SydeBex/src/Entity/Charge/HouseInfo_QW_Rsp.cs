/*
 * Describes one house with its owner, precinct and project. Every id here (houseId, precinctId,
 * ownerId) is a string, unlike the int ids on BillInfoDetail_QW_Rsp, so comparing the two requires
 * conversion.
 */
namespace SydeBex.Entity.Charge
{
    public class HouseInfo_QW_Rsp
    {
        private string _houseId;

        public string houseId
        {
            get { return _houseId; }
            set { _houseId = value; }
        }
        private string _ownerName;

        public string ownerName
        {
            get { return _ownerName; }
            set { _ownerName = value; }
        }

        private string _precinctId;

        public string precinctId
        {
            get { return _precinctId; }
            set { _precinctId = value; }
        }

        private string _houseFullName;

        public string houseFullName
        {
            get { return _houseFullName; }
            set { _houseFullName = value; }
        }
        /// <summary>
        /// Because ownerId is a string, a numeric owner id from elsewhere must be formatted before
        /// it can be matched.
        /// </summary>
        private string _ownerId;

        public string ownerId
        {
            get { return _ownerId; }
            set { _ownerId = value; }
        }

        private string _projectName;

        public string projectName
        {
            get { return _projectName; }
            set { _projectName = value; }
        }
        /// <summary>
        /// mobilePhone is stored as given, with no format check.
        /// </summary>
        private string _mobilePhone;

        public string mobilePhone
        {
            get { return _mobilePhone; }
            set { _mobilePhone = value; }
        }


    }
}
