/*
 * Pairs a clue key with its customer key; CustomerClueEntity in this namespace derives from it,
 * and both values are 0 until set.
 */
using COSystemLib.Base;

namespace SydeBex.Entity.CustomerTrack
{
    public class ClueIDEntity
    {
        #region "Property"
        private long _ClueID;

        public long ClueID
        {
            get { return _ClueID; }
            set { _ClueID = value; }
        }

        private long _CustomerID;

        public long CustomerID
        {
            get { return _CustomerID; }
            set { _CustomerID = value; }
        }
        #endregion "Property"
    }
}
