/*
 * Holds one start-up picture record as nine read-write properties. Each property is a plain
 * wrapper over its own private field, with no checks, defaults or derived values. Long and int
 * members read 0 and string members read null until they are set. StartDate and EndDate are kept
 * as strings, so nothing here parses them or keeps StartDate before EndDate; whoever fills or
 * reads the object owns that rule.
 */
namespace SydeBex.Entity.System
{
    public class StartAppPictureE
    {

        private long _id;
        public long ID
        {
            set
            {
                _id = value;
            }
            get
            {            return _id;}
        }

        /// <summary>
        /// FileID is kept separate from URL, and setting one does not update the other.
        /// </summary>
        private long _fileID;
        public long FileID
        {
            set
            {
                _fileID = value;
            }
            get
            {            return _fileID;}
        }

        private string _startDate;
        public string StartDate
        {
            set
            {
                _startDate = value;
            }
            get
            {            return _startDate;}
        }

        private string _endDate;
        public string EndDate
        {
            set
            {
                _endDate = value;
            }
            get
            {            return _endDate;}
        }

        private string _title;
        public string Title
        {
            set
            {
                _title = value;
            }
            get
            {            return _title;}
        }

        private int _showForgetFwd;
        public int ShowForgetFwd
        {
            set
            {
                _showForgetFwd = value;
            }
            get
            {            return _showForgetFwd;}
        }

        private long _pid;
        public long PID
        {
            set
            {
                _pid = value;
            }
            get
            {            return _pid;}
        }

        /// <summary>
        /// This has the same int type as the Category on StartAppPictureRequest.
        /// </summary>
        private int _category;
        public int Category
        {
            set
            {
                _category = value;
            }
            get
            {            return _category;}
        }

        private string _url;
        public string URL
        {
            set
            {
                _url = value;
            }
            get
            {            return _url;}
        }

    }
}
