/*
 * Describes one app record as an NSEntityBase subclass: its identifying code and name, brand and
 * model text, a data type, a condition string and SQL text, a status, a sync flag, owner and
 * creator ids, and a DateTime value. Every public member is a plain stored value with no
 * validation or derivation.
 */
using System;
using COSystemLib.Base;

namespace SydeBex.Entity.HR.WorkCheck
{
    public class AppE : NSEntityBase
    {
        private long _ID;
        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        
        private string _AppCode;
        public string AppCode
        {
            get { return _AppCode; }
            set { _AppCode = value; }
        }
        
        private string _AppName;
        public string AppName
        {
            get { return _AppName; }
            set { _AppName = value; }
        }
        
        /// <summary>
        /// Brands and BrandsName are separate strings, so keeping the name in step with the value
        /// is left to whoever assigns them.
        /// </summary>
        private string _Brands;
        public string Brands
        {
            get { return _Brands; }
            set { _Brands = value; }
        }
        
        private string _BrandsName;
        public string BrandsName
        {
            get { return _BrandsName; }
            set { _BrandsName = value; }
        }
        
        private string _Model;
        public string Model
        {
            get { return _Model; }
            set { _Model = value; }
        }
        
        private string _DataType;
        public string DataType
        {
            get { return _DataType; }
            set { _DataType = value; }
        }
        
        /// <summary>
        /// ConditionString and SQLText are stored exactly as given, and nothing in this class
        /// parses, checks or runs them.
        /// </summary>
        private string _ConditionString;
        public string ConditionString
        {
            get { return _ConditionString; }
            set { _ConditionString = value; }
        }
        
        private string _SQLText;
        public string SQLText
        {
            get { return _SQLText; }
            set { _SQLText = value; }
        }
        
        private string _Remark;
        public string Remark
        {
            get { return _Remark; }
            set { _Remark = value; }
        }
        
        /// <summary>
        /// Status is an int whose values are not defined here, and it defaults to 0 for a new
        /// instance.
        /// </summary>
        private int _Status;
        public int Status
        {
            get { return _Status; }
            set { _Status = value; }
        }
        
        /// <summary>
        /// IsSync is a string rather than a bool, so any text, including null, may be stored in it.
        /// </summary>
        private string _IsSync;
        public string IsSync
        {
            get { return _IsSync; }
            set { _IsSync = value; }
        }
        
        private long _ManageUserID;
        public long ManageUserID
        {
            get { return _ManageUserID; }
            set { _ManageUserID = value; }
        }
        
        private long _CreateUserID;
        public long CreateUserID
        {
            get { return _CreateUserID; }
            set { _CreateUserID = value; }
        }
        
        /// <summary>
        /// Content holds a DateTime, which equals DateTime.MinValue when unset rather than null.
        /// </summary>
        private DateTime _Content;
        public DateTime Content
        {
            get { return _Content; }
            set { _Content = value; }
        }
        
        private DateTime _SyncTime;
        private DateTime SyncTime
        {
            get { return _SyncTime; }
            set { _SyncTime = value; }
        }
        
        private DateTime _LastConnTime;
        private DateTime LastConnTime
        {
            get { return _LastConnTime; }
            set { _LastConnTime = value; }
        }

		
        /// <summary>
        /// The constructor sets nothing, so long members start at 0, strings at null and DateTime
        /// members at DateTime.MinValue.
        /// </summary>
        public AppE()
        {
		}
    }
}
