/*
 * Carries a request with an app key, random string, signature and an array of third-party ids,
 * plus a separate type holding a single id.
 */
namespace WyglClass.StoreHouseNew.Entity
{
    public class ConsigneeInfoDelE
    {
        private string _appKey;

        public string appKey
        {
            get { return _appKey; }
            set { _appKey = value; }
        }
        private string _randomStr;

        public string randomStr
        {
            get { return _randomStr; }
            set { _randomStr = value; }
        }
        private string _sign;

        public string sign
        {
            get { return _sign; }
            set { _sign = value; }
        }
        /// <summary>
        /// Ids are kept directly as a string array.
        /// </summary>
        private string[] _thirdIds;

        public string[] thirdIds
        {
            get { return _thirdIds; }
            set { _thirdIds = value; }
        }

    }
    /// <summary>
    /// Wraps one thirdId string; ConsigneeInfoDelE keeps its ids as plain strings, not as this
    /// type.
    /// </summary>
    public class thirdIdList
    {
        private string _thirdId;

        public string thirdId
        {
            get { return _thirdId; }
            set { _thirdId = value; }
        }
    }
}
