/*
 * Holds one record with a header of user, department, reason and amount, plus a ListData list of
 * file lines. The header and each line carry separate uuid strings, so a line is tied to its
 * header only by sitting in that list. All values are stored as given.
 */
using System.Collections.Generic;

namespace SydeBex.Entity.OA
{
    public class LCFileEntity
    {
        private string _title;

        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }

        private string _useraccount;

        public string UserAccount
        {
            get { return _useraccount; }
            set { _useraccount = value; }
        }

        /// <summary>
        /// FileArea is an int with no range enforced.
        /// </summary>
        private int _filearea;

        public int FileArea
        {
            get { return _filearea; }
            set { _filearea = value; }
        }

        private string _reasontype;

        public string ReasonType
        {
            get { return _reasontype; }
            set { _reasontype = value; }
        }

        /// <summary>
        /// Amount is a decimal, so a value such as 0.1 is kept exactly, without binary
        /// floating-point rounding.
        /// </summary>
        private decimal _amount;

        public decimal Amount
        {
            get { return _amount; }
            set { _amount = value; }
        }

        private string _reason;

        public string Reason
        {
            get { return _reason; }
            set { _reason = value; }
        }

        private string _uuid;

        /// <summary>
        /// This property is named in lower case, unlike the others; code that reads members by name
        /// must use uuid exactly as written.
        /// </summary>
        public string uuid
        {
            get { return _uuid; }
            set { _uuid = value; }
        }

        private long _userid;

        public long UserID
        {
            get { return _userid; }
            set { _userid = value; }
        }

        private string _username;

        public string UserName
        {
            get { return _username; }
            set { _username = value; }
        }

        /// <summary>
        /// DepartmentID is a string, unlike the numeric UserID.
        /// </summary>
        private string _departmentid;

        public string DepartmentID
        {
            get { return _departmentid; }
            set { _departmentid = value; }
        }

        private string _departmentname;

        public string DepartmentName
        {
            get { return _departmentname; }
            set { _departmentname = value; }
        }

        /// <summary>
        /// Starts null; a caller must assign a list before adding lines.
        /// </summary>
        private List<ListData> _listdata;

        public List<ListData> ListData
        {
            get { return _listdata; }
            set { _listdata = value; }
        }

    }
    /// <summary>
    /// One file line held in LCFileEntity.ListData; the class shares its name with that property.
    /// </summary>
    public class ListData
    {
        private string _fileid;

        public string FileID
        {
            get { return _fileid; }
            set { _fileid = value; }
        }

        private string _filenum;

        public string FileNum
        {
            get { return _filenum; }
            set { _filenum = value; }
        }

        private string _filename;

        public string FileName
        {
            get { return _filename; }
            set { _filename = value; }
        }

        /// <summary>
        /// UseType is an int code with no range check here.
        /// </summary>
        private int _usetype;

        public int UseType
        {
            get { return _usetype; }
            set { _usetype = value; }
        }

        private string _remark;

        public string Remark
        {
            get { return _remark; }
            set { _remark = value; }
        }

        /// <summary>
        /// This uuid belongs to the line itself and is separate from the header's uuid.
        /// </summary>
        private string _uuid;

        public string uuid
        {
            get { return _uuid; }
            set { _uuid = value; }
        }

    }
}
