/*
 * Holds one monthly contract report record: title, statistics month, date range, a string of
 * company IDs, creator and updater IDs with names and dates, and a remark. It derives from
 * NSEntityBase and is a plain property bag with no logic. Its second constructor fills all
 * thirteen fields in one call.
 */
using System;
using COSystemLib.Base;

namespace ObteLix.Project.Model
{
    public class ContractMonthReportEntity : NSEntityBase
    {
        /// <summary>
        /// Leaves IDs at 0, strings null and every DateTime at DateTime.MinValue until the
        /// properties are set.
        /// </summary>
        public ContractMonthReportEntity()
        { 
        }

        /// <summary>
        /// Assigns every field from its argument, each stored exactly as given without checks.
        /// </summary>
        public ContractMonthReportEntity(long iD, string title, DateTime statMonth, DateTime statDateBegin, DateTime statDateEnd, string subCompanyIDs, long createUserID, string createUserName, DateTime createDate, long updateUserID, string updateUserName, DateTime updateDate, string remark)
        { 
            _ID= iD;
            _Title= title;
            _StatMonth= statMonth;
            _StatDateBegin= statDateBegin;
            _StatDateEnd= statDateEnd;
            // The subCompanyIDs argument is stored in Area2CompanyIDs.
            _Area2CompanyIDs= subCompanyIDs;
            _CreateUserID= createUserID;
            _CreateUserName = createUserName;
            _CreateDate= createDate;
            _UpdateUserID= updateUserID;
            _UpdateUserName = updateUserName;
            _UpdateDate= updateDate;
            _Remark = remark;
        }

        long _ID;
        public long ID
        {
          get { return _ID; }
          set { _ID = value; }
        }

        string _Title;
        public string Title
        {
          get { return _Title; }
          set { _Title = value; }
        }

        /// <summary>
        /// StatMonth and the two range dates are non-nullable DateTime values, so an unset value is
        /// DateTime.MinValue rather than null.
        /// </summary>
        DateTime _StatMonth;
        public DateTime StatMonth
        {
          get { return _StatMonth; }
          set { _StatMonth = value; }
        }

        DateTime _StatDateBegin;
        public DateTime StatDateBegin
        {
          get { return _StatDateBegin; }
          set { _StatDateBegin = value; }
        }

        /// <summary>
        /// Nothing here checks that StatDateEnd is not earlier than StatDateBegin.
        /// </summary>
        DateTime _StatDateEnd;
        public DateTime StatDateEnd
        {
          get { return _StatDateEnd; }
          set { _StatDateEnd = value; }
        }

        /// <summary>
        /// Holds the company IDs as a single string; this class neither splits nor validates it.
        /// </summary>
        string _Area2CompanyIDs;
        public string Area2CompanyIDs
        {
          get { return _Area2CompanyIDs; }
          set { _Area2CompanyIDs = value; }
        }

        long _CreateUserID;
        public long CreateUserID
        {
          get { return _CreateUserID; }
          set { _CreateUserID = value; }
        }

        /// <summary>
        /// The creator's name is stored separately from CreateUserID and is not derived from it
        /// here.
        /// </summary>
        string _CreateUserName;
        public string CreateUserName
        {
            get { return _CreateUserName; }
            set { _CreateUserName = value; }
        }

        DateTime _CreateDate;
        public DateTime CreateDate
        {
          get { return _CreateDate; }
          set { _CreateDate = value; }
        }

        long _UpdateUserID;
        public long UpdateUserID
        {
            get { return _UpdateUserID; }
            set { _UpdateUserID = value; }
        }

        string _UpdateUserName;
        public string UpdateUserName
        {
            get { return _UpdateUserName; }
            set { _UpdateUserName = value; }
        }

        /// <summary>
        /// UpdateDate is set only through this property or the full constructor; nothing stamps it
        /// automatically.
        /// </summary>
        DateTime _UpdateDate;
        public DateTime UpdateDate
        {
            get { return _UpdateDate; }
            set { _UpdateDate = value; }
        }

        string _Remark;
        public string Remark
        {
            get { return _Remark; }
            set { _Remark = value; }
        }
    }
}
