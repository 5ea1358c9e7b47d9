/*
 * Bundles an ID, two integer status codes, a user ID, a file ID, a remark and a date string into
 * one object, each stored exactly as set.
 */
namespace SydeBex.Entity.UnderTake
{
    public class UnderTakeRecordDetailProblemE_Save
    {
        private long _ID;

        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        /// <summary>
        /// Status and ProblemStatus are separate ints with no link in this class; setting one
        /// leaves the other at its own value, which is 0 by default.
        /// </summary>
        private int _Status;

        public int Status
        {
            get { return _Status; }
            set { _Status = value; }
        }

        private long _UserID;

        public long UserID
        {
            get { return _UserID; }
            set { _UserID = value; }
        }
        private long _FileID;
        
        public long FileID
        {
            get { return _FileID; }
            set { _FileID = value; }
        }
        private int _ProblemStatus;

        public int ProblemStatus
        {
            get { return _ProblemStatus; }
            set { _ProblemStatus = value; }
        }
        private string _Remark;

        public string Remark
        {
            get { return _Remark; }
            set { _Remark = value; }
        }

        private string _Date;

        public string Date
        {
            get { return _Date; }
            set { _Date = value; }
        }

    }
}
