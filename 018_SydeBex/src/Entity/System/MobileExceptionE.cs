/*
 * Records an error sent from a mobile client: version ID, server ID, error text, device details,
 * the user ID and the creation time, each held as plain storage.
 */
using COSystemLib.Base;
using System;

namespace SydeBex.Entity.System
{
    public class MobileExceptionE : NSEntityBase
    {
        private string _versionId;
        public string VersionId
        {
            get { return _versionId; }
            set { _versionId = value; }
        }

        private int _serverId;
        public int ServerId
        {
            get { return _serverId; }
            set { _serverId = value; }
        }

        private string _errorInfo;
        public string ErrorInfo
        {
            get { return _errorInfo; }
            set { _errorInfo = value; }
        }

        private string _mobileInfo;
        public string MobileInfo
        {
            get { return _mobileInfo; }
            set { _mobileInfo = value; }
        }

        private long _dataUserId;
        public long DataUserId
        {
            get { return _dataUserId; }
            set { _dataUserId = value; }
        }

        /// <summary>
        /// Stays DateTime.MinValue unless set; this class does not stamp the current time.
        /// </summary>
        private DateTime _dataCreateDate;
        public DateTime DataCreateDate
        {
            get { return _dataCreateDate; }
            set { _dataCreateDate = value; }
        }
    }
}
