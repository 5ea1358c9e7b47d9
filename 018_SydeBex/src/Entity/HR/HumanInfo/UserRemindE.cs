/*
 * Holds one remind record as plain get/set properties on an NSEntityBase subclass: long ids for
 * the record, its kind and two stored files, plus HTML and URL text, with no validation or derived
 * values.
 */
using COSystemLib.Base;
using COSystemLib.Base.Attributes;

namespace SydeBex.Entity.HR.HumanInfo
{
    public class UserRemindE : NSEntityBase
    {
        private long _ID;
        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        private long _KindID;
        public long KindID
        {
            get { return _KindID; }
            set { _KindID = value; }
        }
        /// <summary>
        /// PicFileID and LogoFileID default to 0 when never set, so 0 cannot be told apart from an
        /// unassigned file id.
        /// </summary>
        private long _PicFileID;
        public long PicFileID
        {
            get { return _PicFileID; }
            set { _PicFileID = value; }
        }
        private long _LogoFileID;
        public long LogoFileID
        {
            get { return _LogoFileID; }
            set { _LogoFileID = value; }
        }
        private string _Html;
        public string Html
        {
            get { return _Html; }
            set { _Html = value; }
        }
        private string _URL;
        public string URL
        {
            get { return _URL; }
            set { _URL = value; }
        }

    }
}
