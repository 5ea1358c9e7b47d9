/*
 * Holds one go-out record with a user, a planned time span, an actual time span, a type code with
 * its display name, and a title. No value is checked, so an end time earlier than its begin time,
 * or a code that does not match its name, is kept as given.
 */
using System;
using System.Web;

namespace SydeBex.Entity.OA
{
    public class GoOutE
    {
        private Int64 _id;
        public Int64 ID
        {
            get { return _id; }
            set { _id = value; }
        }

        private Int64 _userid;
        public Int64 UserID
        {
            get { return _userid; }
            set { _userid = value; }
        }

        private String _username;
        public String UserName
        {
            get { return _username; }
            set { _username = value; }
        }
        
        private String _ancestorname;
        public String AncestorName
        {
            get { return _ancestorname; }
            set { _ancestorname = value; }
        }

        /// <summary>
        /// Planned times are DateTime values, so each defaults to DateTime.MinValue when never set,
        /// not null.
        /// </summary>
        private DateTime _begintime;
        public DateTime BeginTime
        {
            get { return _begintime; }
            set { _begintime = value; }
        }
        
        private DateTime _endtime;
        public DateTime EndTime
        {
            get { return _endtime; }
            set { _endtime = value; }
        }
        /// <summary>
        /// Actual times are stored apart from the planned ones; nothing here copies one pair into
        /// the other or compares them.
        /// </summary>
        private DateTime _actualbegintime;
        public DateTime ActualBeginTime
        {
            get { return _actualbegintime; }
            set { _actualbegintime = value; }
        }
        private DateTime _actualendtime;
        public DateTime ActualEndTime
        {
            get { return _actualendtime; }
            set { _actualendtime = value; }
        }

        /// <summary>
        /// OutType and OutTypeName are separate fields, so setting the code does not update the
        /// name.
        /// </summary>
        private Int32 _outtype;
        public Int32 OutType
        {
            get { return _outtype; }
            set { _outtype = value; }
        }
        private String _outtypename;
        public String OutTypeName
        {
            get { return _outtypename; }
            set { _outtypename = value; }
        }

        private String _title;
        public String Title
        {
            get { return _title; }
            set { _title = value; }
        }
    }
}
