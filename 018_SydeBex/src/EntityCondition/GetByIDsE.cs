/*
 * Pairs an IDs string with a UserID. IDs is held as one unparsed string, so no splitting or
 * checking happens here.
 */
namespace SydeBex.EntityCondition
{
    public class GetByIDsE
    {
        private string _ids;
        public string IDs
        {
            get { return this._ids; }
            set { this._ids = value; }
        }

        private long _userID;
        public long UserID
        {
            get { return this._userID; }
            set { this._userID = value; }
        }


    }
}
