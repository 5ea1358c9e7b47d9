/*
 * Holds a user ID, a status code and paging values; all are ints or longs, so any member left
 * unset reads 0.
 */
namespace SydeBex.Entity.UnderTake
{
    public class UnderTakeRecordDetailProblemE_UserID
    {
        private long _UserID;

        /// <summary>
        /// 用户id
        /// </summary>
        public long UserID
        {
            get { return _UserID; }
            set { _UserID = value; }
        }

        private int _Status;

        public int Status
        {
            get { return _Status; }
            set { _Status = value; }
        }

        /// <summary>
        /// Nothing bounds PageSize or PageIndex, so zero or negative values pass through unchanged
        /// to whatever reads them.
        /// </summary>
        private int _size;

        public int PageSize
        {
            get { return _size; }
            set { _size = value; }
        }
        private int _index;

        public int PageIndex
        {
            get { return _index; }
            set { _index = value; }
        }

    }
}
