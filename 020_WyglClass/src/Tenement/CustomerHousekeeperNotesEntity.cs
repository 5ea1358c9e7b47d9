/*
 * Holds one housekeeper note for a tenant customer as twelve get/set properties over private
 * fields, with no base class, checks or database access. Callers can create it empty and set
 * properties one at a time. They can also fill it in one call with the full constructor, which
 * copies each argument into its matching field.
 */
using System;

namespace WyglClass.Tenement
{
    public class CustomerHousekeeperNotesEntity
    {
        /// <summary>
        /// Leaves every field at its default: 0 for the IDs and NoteType, null for the strings and
        /// DateTime.MinValue for the three dates.
        /// </summary>
        public CustomerHousekeeperNotesEntity()
        {
        }

        /// <summary>
        /// Arguments are matched by position only. Several neighbouring arguments share a type,
        /// such as the long IDs, the three DateTime values and the last two strings. Swapping two
        /// of them still compiles but stores the values in the wrong properties.
        /// </summary>
        public CustomerHousekeeperNotesEntity(long iD,long customerID,int noteType,string noteContent,int noteContentID,long createUserID,string createUserName,DateTime createDate,DateTime inTime,DateTime outTime,string noteReason,string remarks)
        {
            // No argument is checked; null strings and any date values are stored as given.
            this._ID=iD;
            this._CustomerID=customerID;
            this._NoteType=noteType;
            this._NoteContent=noteContent;
            this._NoteContentID=noteContentID;
            this._CreateUserID=createUserID;
            this._CreateUserName=createUserName;
            this._CreateDate=createDate;
            this._InTime=inTime;
            this._OutTime=outTime;
            this._NoteReason=noteReason;
            this._Remarks=remarks;
        }
        
        #region Public Properties
        
        public long ID
        {
        	get
        	{
        		return this._ID;
        	}
        	set
        	{
                this._ID = value;
        	}
        }

        public long CustomerID
        {
        	get
        	{
        		return this._CustomerID;
        	}
        	set
        	{
                this._CustomerID = value;
        	}
        }

        /// <summary>
        /// NoteType and NoteContentID are int, unlike the long ID fields, so their values must fit
        /// in Int32.
        /// </summary>
        public int NoteType
        {
        	get
        	{
        		return this._NoteType;
        	}
        	set
        	{
                this._NoteType = value;
        	}
        }

        public string NoteContent
        {
        	get
        	{
        		return this._NoteContent;
        	}
        	set
        	{
                this._NoteContent = value;
        	}
        }

        public int NoteContentID
        {
        	get
        	{
        		return this._NoteContentID;
        	}
        	set
        	{
                this._NoteContentID = value;
        	}
        }

        public long CreateUserID
        {
        	get
        	{
        		return this._CreateUserID;
        	}
        	set
        	{
                this._CreateUserID = value;
        	}
        }

        public string CreateUserName
        {
        	get
        	{
        		return this._CreateUserName;
        	}
        	set
        	{
                this._CreateUserName = value;
        	}
        }

        public DateTime CreateDate
        {
        	get
        	{
        		return this._CreateDate;
        	}
        	set
        	{
                this._CreateDate = value;
        	}
        }

        /// <summary>
        /// InTime and OutTime are set independently; nothing here requires OutTime to be later than
        /// InTime.
        /// </summary>
        public DateTime InTime
        {
        	get
        	{
        		return this._InTime;
        	}
        	set
        	{
                this._InTime = value;
        	}
        }

        public DateTime OutTime
        {
        	get
        	{
        		return this._OutTime;
        	}
        	set
        	{
                this._OutTime = value;
        	}
        }

        public string NoteReason
        {
        	get
        	{
        		return this._NoteReason;
        	}
        	set
        	{
                this._NoteReason = value;
        	}
        }

        public string Remarks
        {
        	get
        	{
        		return this._Remarks;
        	}
        	set
        	{
                this._Remarks = value;
        	}
        }

        #endregion
        
        #region Private Member
        
        /// <summary>
        /// The backing fields are declared after the properties. Each property reads and writes its
        /// field directly, with no side effects.
        /// </summary>
        private long _ID;
        private long _CustomerID;
        private int _NoteType;
        private string _NoteContent;
        private int _NoteContentID;
        private long _CreateUserID;
        private string _CreateUserName;
        private DateTime _CreateDate;
        private DateTime _InTime;
        private DateTime _OutTime;
        private string _NoteReason;
        private string _Remarks;

        #endregion
    }
}
