/*
 * Holds one repair tax-rate record for a precinct: three decimal rates, a close flag, and who
 * created and last updated the record and when. Each property reads and writes its backing field
 * directly with no checks or conversions, so values are only as valid as what callers assign.
 */
using System;

namespace ServiceLib.RepairManagement
{
    /// <summary>
    /// 维修税率实体
    /// </summary>
    public class RepairTaxRateEntity   
    {
        private long _ID;

        private long _PrecinctID;

        private string _PrecinctName;

        /// <summary>
        /// The three rates are decimal and are stored exactly as assigned; nothing here rounds them
        /// or checks their range.
        /// </summary>
        private decimal _SumRate;

        private decimal _ProfitRate;

        private decimal _TaxRate;

        private int _IsClose;

        private long _CreateUserID;

        private string _CreateUserName;

        private DateTime _CreateDate;

        private long _UpdateUserID;

        private string _UpdateUserName;

        private DateTime _UpdateDate;

        /// <summary>
        /// The parameterless constructor leaves numbers at zero, strings null and dates at
        /// DateTime.MinValue, so the record is filled through the properties.
        /// </summary>
        public RepairTaxRateEntity() { }

        /// <summary>
        /// PrecinctName is not among the parameters, so it stays null until its property is set.
        /// isClose arrives as a Byte and is widened into the int field, so only 0 to 255 can come
        /// in this way.
        /// </summary>
        public RepairTaxRateEntity(long iD, long precinctID,  decimal sumRate, decimal profitRate, decimal taxRate, Byte isClose, long createUserID, string createUserName, DateTime createDate, long updateUserID, string updateUserName, DateTime updateDate)
        {
            this._ID = iD;
            this._PrecinctID = precinctID;
            this._SumRate = sumRate;
            this._ProfitRate = profitRate;
            this._TaxRate = taxRate;
            this._IsClose = isClose;
            this._CreateUserID = createUserID;
            this._CreateUserName = createUserName;
            this._CreateDate = createDate;
            this._UpdateUserID = updateUserID;
            this._UpdateUserName = updateUserName;
            this._UpdateDate = updateDate;
        }

        public long ID
        {
            get
            {
                return _ID;
            }
            set
            {
                _ID = value;
            }
        }

        public long PrecinctID
        {
            get
            {
                return _PrecinctID;
            }
            set
            {
                _PrecinctID = value;
            }
        }

        public string PrecinctName
        {
            get { return _PrecinctName; }
            set { _PrecinctName = value; }
        }
        public decimal SumRate
        {
            get
            {
                return _SumRate;
            }
            set
            {
                _SumRate = value;
            }
        }

        public decimal ProfitRate
        {
            get
            {
                return _ProfitRate;
            }
            set
            {
                _ProfitRate = value;
            }
        }

        public decimal TaxRate
        {
            get
            {
                return _TaxRate;
            }
            set
            {
                _TaxRate = value;
            }
        }

        /// <summary>
        /// Exposed as int, although the full constructor takes it as Byte; nothing here limits it
        /// to 0 or 1.
        /// </summary>
        public int IsClose
        {
            get
            {
                return _IsClose;
            }
            set
            {
                _IsClose = value;
            }
        }

        public long CreateUserID
        {
            get
            {
                return _CreateUserID;
            }
            set
            {
                _CreateUserID = value;
            }
        }

        public string CreateUserName
        {
            get
            {
                return _CreateUserName;
            }
            set
            {
                _CreateUserName = value;
            }
        }

        /// <summary>
        /// CreateDate and UpdateDate are non-nullable DateTime, so an unset date reads as
        /// DateTime.MinValue rather than null.
        /// </summary>
        public DateTime CreateDate
        {
            get
            {
                return _CreateDate;
            }
            set
            {
                _CreateDate = value;
            }
        }

        public long UpdateUserID
        {
            get
            {
                return _UpdateUserID;
            }
            set
            {
                _UpdateUserID = value;
            }
        }

        public string UpdateUserName
        {
            get
            {
                return _UpdateUserName;
            }
            set
            {
                _UpdateUserName = value;
            }
        }

        public DateTime UpdateDate
        {
            get
            {
                return _UpdateDate;
            }
            set
            {
                _UpdateDate = value;
            }
        }
    }
}
