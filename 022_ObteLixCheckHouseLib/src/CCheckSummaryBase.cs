/*
 * Holds one row of any summary produced by CCheckSummary. Each method fills only the properties
 * its procedure returns and leaves the rest at their defaults: null strings, zero numbers and
 * DateTime.MinValue. Result, ResultText and ICount serve the status summaries, CheckClassID and
 * ClassName the class summary, and the date, week and Result0–Result9 fields the history series.
 * Every property is a direct get/set over a private field, with no validation.
 */
namespace ObteLix.CheckHouseLib
{
    using COSystemLib.Base;
    using System;

    public class CCheckSummaryBase
    {
        /// <summary>
        /// Holds a result code as text for status rows and "-9" on total rows. In history rows it
        /// holds the sum of the four ResultN counts.
        /// </summary>
        private string _Result;
        private string _ResultText;
        /// <summary>
        /// Row count; on total rows it is the sum of the other rows' counts.
        /// </summary>
        private long _ICount;
        private string _ClassName;
        /// <summary>
        /// Set to -9 on the total row of a class summary.
        /// </summary>
        private long _CheckClassID;
        /// <summary>
        /// Label built from the period in history rows: the short date, the week number,
        /// year-dash-month, or the year.
        /// </summary>
        private string _X_Name;
        private System.DateTime _SpecDate;
        private string _WeekName;
        private int _WeekNo;
        private int _Year;
        private int _Month;
        private System.DateTime _BeginDate;
        private System.DateTime _EndDate;
        /// <summary>
        /// The four ResultN counts stay strings exactly as read from the procedure; CCheckSummary
        /// parses them only to compute Result.
        /// </summary>
        private string _Result9;
        private string _Result0;
        private string _Result1;
        private string _Result2;

        public string Result
        {
            get
            {
                return _Result;
            }
            set
            {
                _Result = value;
            }
        }

        public string ResultText
        {
            get
            {
                return _ResultText;
            }
            set
            {
                _ResultText = value;
            }
        }

        public long ICount
        {
            get
            {
                return _ICount;
            }
            set
            {
                _ICount = value;
            }
        }

        public string ClassName
        {
            get
            {
                return _ClassName;
            }
            set
            {
                _ClassName = value;
            }
        }

        public long CheckClassID
        {
            get
            {
                return _CheckClassID;
            }
            set
            {
                _CheckClassID = value;
            }
        }

        public string X_Name
        {
            get
            {
                return _X_Name;
            }
            set
            {
                _X_Name = value;
            }
        }

        public System.DateTime SpecDate
        {
            get
            {
                return _SpecDate;
            }
            set
            {
                _SpecDate = value;
            }
        }

        public string WeekName
        {
            get
            {
                return _WeekName;
            }
            set
            {
                _WeekName = value;
            }
        }

        public int WeekNo
        {
            get
            {
                return _WeekNo;
            }
            set
            {
                _WeekNo = value;
            }
        }

        public int Year
        {
            get
            {
                return _Year;
            }
            set
            {
                _Year = value;
            }
        }

        public int Month
        {
            get
            {
                return _Month;
            }
            set
            {
                _Month = value;
            }
        }

        public System.DateTime BeginDate
        {
            get
            {
                return _BeginDate;
            }
            set
            {
                _BeginDate = value;
            }
        }

        public System.DateTime EndDate
        {
            get
            {
                return _EndDate;
            }
            set
            {
                _EndDate = value;
            }
        }

        public string Result9
        {
            get
            {
                return _Result9;
            }
            set
            {
                _Result9 = value;
            }
        }

        public string Result0
        {
            get
            {
                return _Result0;
            }
            set
            {
                _Result0 = value;
            }
        }

        public string Result1
        {
            get
            {
                return _Result1;
            }
            set
            {
                _Result1 = value;
            }
        }

        public string Result2
        {
            get
            {
                return _Result2;
            }
            set
            {
                _Result2 = value;
            }
        }
    }
}
