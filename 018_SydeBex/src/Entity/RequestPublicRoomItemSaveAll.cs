/*
 * Pairs one string of IDs with an OpUserID. IDs is kept as a single unparsed string, and nothing
 * here splits or checks it.
 */
namespace SydeBex.Entity
{
    public class RequestPublicRoomItemSaveAll
    {
        private string _ids;
        public string IDs
        {
            get { return this._ids; }
            set { this._ids = value; }
        }

        private long _opUserID;
        public long OpUserID
        {
            get { return this._opUserID; }
            set { this._opUserID = value; }
        }


    }
}
