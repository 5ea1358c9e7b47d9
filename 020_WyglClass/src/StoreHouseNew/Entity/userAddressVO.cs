/*
 * Holds one address record as string properties: third id, address, consignee, mobile, project id
 * and emsAccount, each a field behind a plain getter and setter.
 */
namespace WyglClass.StoreHouseNew.Entity
{
    public class userAddressVO
    {
        /// <summary>
        /// Every value, including mobile and projectId, is a string, so setting one does no format
        /// or numeric check.
        /// </summary>
        private string _thirdId;
        public string thirdId
        {
            get { return _thirdId; }
            set { _thirdId = value; }
        }
        private string _address;
        public string address
        {
            get { return _address; }
            set { _address = value; }
        }
        private string _consignee;
        public string consignee
        {
            get { return _consignee; }
            set { _consignee = value; }
        }
        private string _mobile;

        public string mobile
        {
            get { return _mobile; }
            set { _mobile = value; }
        }
        private string _projectId;

        public string projectId
        {
            get { return _projectId; }
            set { _projectId = value; }
        }
        private string _emsAccount;

        public string emsAccount
        {
            get { return _emsAccount; }
            set { _emsAccount = value; }
        }

    }
}
