/*
 * Holds one lock-open history record as plain data. It carries identifiers for the card, the
 * member and the lock-local user, text codes alongside their display names, and several status
 * strings. Every property stores and returns its value exactly as given, with no checks or
 * conversions. A record can also carry a list of HomeDoorLockActionEntity items, each pairing an
 * action text with an integer color.
 */
using System;
using System.Collections.Generic;
using System.Web;

namespace SydeBex.Entity.Lock
{
    public class HomeLockOpenHistoryEntity
    {
        /// <summary>
        /// A public field rather than a property, and never initialized here, so it stays null
        /// until a caller assigns a list; readers must check for null before iterating.
        /// </summary>
        public List<HomeDoorLockActionEntity> DoorLockActionList;

        private Int64 _tfcardid;
        public Int64 TFCardID
        {
            get { return _tfcardid; }
            set { _tfcardid = value; }
        }


        private String _lockname;
        public String LockName
        {
            get { return _lockname; }
            set { _lockname = value; }
        }


        private Int64 _memberid;
        public Int64 MemberID
        {
            get { return _memberid; }
            set { _memberid = value; }
        }


        private String _membername;
        public String MemberName
        {
            get { return _membername; }
            set { _membername = value; }
        }


        private Int64 _locklocaluserid;
        public Int64 LockLocalUserID
        {
            get { return _locklocaluserid; }
            set { _locklocaluserid = value; }
        }


        /// <summary>
        /// LockOpenType and LockOpenTypeName are separate fields, so setting the code leaves the
        /// name unchanged; a caller setting one must set the other to keep them matching.
        /// </summary>
        private String _lockopentype;
        public String LockOpenType
        {
            get { return _lockopentype; }
            set { _lockopentype = value; }
        }
        private String _lockopentypename;
        public String LockOpenTypeName
        {
            get { return _lockopentypename; }
            set { _lockopentypename = value; }
        }


        /// <summary>
        /// OpenTime is a string, not a DateTime, so no parsing or format check happens here and any
        /// text is accepted.
        /// </summary>
        private String _opentime;
        public String OpenTime
        {
            get { return _opentime; }
            set { _opentime = value; }
        }


        private String _doorlockvalidstatus;
        public String DoorLockValidStatus
        {
            get { return _doorlockvalidstatus; }
            set { _doorlockvalidstatus = value; }
        }


        /// <summary>
        /// The before, change and after statuses are independent strings; nothing in this class
        /// derives one from the others.
        /// </summary>
        private String _doorlockstatusbefore;
        public String DoorLockStatusBefore
        {
            get { return _doorlockstatusbefore; }
            set { _doorlockstatusbefore = value; }
        }


        private String _doorlockstatuschange;
        public String DoorLockStatusChange
        {
            get { return _doorlockstatuschange; }
            set { _doorlockstatuschange = value; }
        }


        private String _doorlockstatusafter;
        public String DoorLockStatusAfter
        {
            get { return _doorlockstatusafter; }
            set { _doorlockstatusafter = value; }
        }


        /// <summary>
        /// GPRSFlag is text with no fixed set of values enforced here.
        /// </summary>
        private String _gprsflag;
        public String GPRSFlag
        {
            get { return _gprsflag; }
            set { _gprsflag = value; }
        }


        private String _doorlockaction;
        public String DoorLockAction
        {
            get { return _doorlockaction; }
            set { _doorlockaction = value; }
        }
    }
    /// <summary>
    /// Element type of DoorLockActionList, pairing an action text with its color, both stored as
    /// given.
    /// </summary>
    public class HomeDoorLockActionEntity
    {
        private String _doorlockactioncontent;
        public String DoorLockActionContent
        {
            get { return _doorlockactioncontent; }
            set { _doorlockactioncontent = value; }
        }

        /// <summary>
        /// The color is a plain Int32 with no range or format enforced, so any integer is accepted.
        /// </summary>
        private Int32 _doorlockactioncontentcolor;
        public Int32 DoorLockActionContentColor
        {
            get { return _doorlockactioncontentcolor; }
            set { _doorlockactioncontentcolor = value; }
        }
    }
}
