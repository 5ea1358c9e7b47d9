/*
 * Holds count summaries keyed by group and consultant. TrackSummaryCountItem keeps one set of
 * period counts: today, yesterday, this week, this month, previous month and this year.
 * TrackSummaryCount keeps a row number plus two parallel sets, Old and New, each covering today,
 * yesterday, this week, previous week, this month and previous month. Neither type computes
 * anything; every figure is exactly what the code that fills it sets.
 */
namespace ObteLix.Sales.SalesProcess
{
    /// <summary>
    /// One summary row: GroupID and ConsultantID say whose counts these are, and each count is
    /// stored on its own with no link to the others.
    /// </summary>
    public class TrackSummaryCountItem : COSystemLib.Base.NSEntityBase
    {

        #region private field
        /// <summary>
        /// 案场Id
        /// </summary>
        private long _groupID;
        /// <summary>
        /// 案场名称
        /// </summary>
        private string _groupName;
        /// <summary>
        /// 顾问Id
        /// </summary>
        private long _consultantID;
        /// <summary>
        /// 顾问姓名
        /// </summary>
        private string _consultantName;
        /// <summary>
        /// 本日统计
        /// </summary>
        private int _dayCount;
        /// <summary>
        /// 昨日统计
        /// </summary>
        private int _yesterdayCount;
        /// <summary>
        /// 本周统计
        /// </summary>
        private int _weekCount;
        /// <summary>
        /// 本月统计
        /// </summary>
        private int _monthCount;


        /// <summary>
        /// 上月统计
        /// </summary>
        private int _prevMonthTotal;


        /// <summary>
        /// 本年统计
        /// </summary>
        private int _yearCount;
        #endregion

        #region business property
        /// <summary>
        /// 案场Id
        /// </summary>
        public long GroupID
        {
            // Holds the precinct id, per the field comment; with ConsultantID it identifies the
            // row.
            get { return _groupID; }
            set { _groupID = value; }
        }
        /// <summary>
        /// 案场名称
        /// </summary>
        public string GroupName
        {
            get { return _groupName; }
            set { _groupName = value; }
        }
        /// <summary>
        /// 顾问Id
        /// </summary>
        public long ConsultantID
        {
            get { return _consultantID; }
            set { _consultantID = value; }
        }
        /// <summary>
        /// 顾问姓名
        /// </summary>
        public string ConsultantName
        {
            get { return _consultantName; }
            set { _consultantName = value; }
        }
        /// <summary>
        /// 本日计数
        /// </summary>
        public int DayCount
        {
            // DayCount and YesterdayCount are separate fields, so rolling today's figure into
            // yesterday's is never done here and must be handled by whoever fills the object.
            get { return _dayCount; }
            set { _dayCount = value; }
        }
        /// <summary>
        /// 本周计数
        /// </summary>
        public int WeekCount
        {
            get { return _weekCount; }
            set { _weekCount = value; }
        }
        /// <summary>
        /// 本月计数
        /// </summary>
        public int MonthCount
        {
            get { return _monthCount; }
            set { _monthCount = value; }
        }
        /// <summary>
        /// 本年计数
        /// </summary>
        public int YearCount
        {
            // Year total; it is not checked against the week or month figures, so a filler can set
            // values that do not add up.
            get { return _yearCount; }
            set { _yearCount = value; }
        }

        /// <summary>
        /// Backed by _yesterdayCount; unlike most siblings it has no doc comment, but it behaves
        /// the same plain get/set way.
        /// </summary>
        public int YesterdayCount
        {
            get
            {
                return _yesterdayCount;
            }
            set
            {
                _yesterdayCount = value;
            }
        }

        /// <summary>
        /// 上月计数
        /// </summary>
        public int PrevMonthTotal
        {
            // Named Total rather than Count, unlike the other period properties, so any source
            // matched by name must supply PrevMonthTotal exactly.
            get
            {
                return _prevMonthTotal;
            }
            set
            {
                _prevMonthTotal = value;
            }
        }

        #endregion
    }
    /// <summary>
    /// Two independent count sets, Old and New, side by side; neither set has a year figure, unlike
    /// TrackSummaryCountItem, and the Old set does not feed the New one.
    /// </summary>
    public class TrackSummaryCount : COSystemLib.Base.NSEntityBase
    {
        #region private field
        /// <summary>
        /// 行数
        /// </summary>
        private int _rowCount;
        /// <summary>
        /// 案场Id
        /// </summary>
        private long _groupID;
        /// <summary>
        /// 案场名称
        /// </summary>
        private string _groupName;
        /// <summary>
        /// 顾问Id
        /// </summary>
        private long _consultantID;
        /// <summary>
        /// 顾问姓名
        /// </summary>
        private string _consultantName;
        /// <summary>
        /// 本日统计1
        /// </summary>
        private int _onewDayCount;
        /// <summary>
        /// 昨日统计1
        /// </summary>
        private int _oldyesterdayCount;
        /// <summary>
        /// 本周统计1
        /// </summary>
        private int _onewWeekCount;
        /// <summary>
        /// 上周统计1
        /// </summary>
        private int _oldprevWeekCount;
        /// <summary>
        /// 本月统计1
        /// </summary>
        private int _onewMonthCount;
        /// <summary>
        /// 昨月统计1
        /// </summary>
        private int _oldprevMonthCount;

        /// <summary>
        /// 本日统计2
        /// </summary>
        private int _newDayCount;
        /// <summary>
        /// 昨日统计2
        /// </summary>
        private int _newyesterdayCount;
        /// <summary>
        /// 本周统计2
        /// </summary>
        private int _newWeekCount;
        /// <summary>
        /// 上周统计2
        /// </summary>
        private int _newprevWeekCount;
        /// <summary>
        /// 本月统计2
        /// </summary>
        private int _newMonthCount;
        /// <summary>
        /// 昨月统计2
        /// </summary>
        private int _newprevMonthCount;


        #endregion

        #region business property

        /// <summary>
        /// 行数
        /// </summary>
        public int RowCount
        {
            // Stored as given; nothing in this class derives it from the other fields.
            get { return _rowCount; }
            set { _rowCount = value; }
        }
        /// <summary>
        /// 案场Id
        /// </summary>
        public long GroupID
        {
            get { return _groupID; }
            set { _groupID = value; }
        }
        /// <summary>
        /// 案场名称
        /// </summary>
        public string GroupName
        {
            get { return _groupName; }
            set { _groupName = value; }
        }
        /// <summary>
        /// 顾问Id
        /// </summary>
        public long ConsultantID
        {
            get { return _consultantID; }
            set { _consultantID = value; }
        }
        /// <summary>
        /// 顾问姓名
        /// </summary>
        public string ConsultantName
        {
            get { return _consultantName; }
            set { _consultantName = value; }
        }

        /// <summary>
        /// The Old properties map onto two field families: yesterday and previous-period values use
        /// _old fields, while today, this week and this month use _onew fields. Renaming either
        /// side must keep this pairing.
        /// </summary>
        public int OldYesterdayCount
        {
            get
            {
                return _oldyesterdayCount;
            }
            set
            {
                _oldyesterdayCount = value;
            }
        }


        /// <summary>
        /// 本日计数
        /// </summary>
        public int OldDayCount
        {
            // Reads and writes _onewDayCount, not a field named after OldDayCount; the same holds
            // for OldMonthCount and OldWeekCount.
            get { return _onewDayCount; }
            set { _onewDayCount = value; }
        }
        /// <summary>
        /// Paired with OldMonthCount as the previous-month and current-month figures of the first
        /// set.
        /// </summary>
        public int OldPrevMonthCount
        {
            get { return _oldprevMonthCount; }
            set { _oldprevMonthCount = value; }
        }
        /// <summary>
        /// 本月计数
        /// </summary>
        public int OldMonthCount
        {
            get { return _onewMonthCount; }
            set { _onewMonthCount = value; }
        }
        /// <summary>
        /// Paired with OldWeekCount; the previous week is stored apart from the current week.
        /// </summary>
        public int OldPrevWeekCount
        {
            get { return _oldprevWeekCount; }
            set { _oldprevWeekCount = value; }
        }
        /// <summary>
        /// 本周计数
        /// </summary>
        public int OldWeekCount
        {
            get { return _onewWeekCount; }
            set { _onewWeekCount = value; }
        }


        //第二套统计  

        public int NewYesterdayCount
        {
            // From here each New property maps one to one onto a _new field, so the second set is
            // stored wholly apart from the first; writing a New value never changes an Old value.
            get
            {
                return _newyesterdayCount;
            }
            set
            {
                _newyesterdayCount = value;
            }
        }


        /// <summary>
        /// 本日计数
        /// </summary>
        public int NewDayCount
        {
            get { return _newDayCount; }
            set { _newDayCount = value; }
        }
        /// <summary>
        /// NewPrevMonthCount and NewMonthCount mirror OldPrevMonthCount and OldMonthCount for the
        /// second set.
        /// </summary>
        public int NewPrevMonthCount
        {
            get { return _newprevMonthCount; }
            set { _newprevMonthCount = value; }
        }
        /// <summary>
        /// 本月计数
        /// </summary>
        public int NewMonthCount
        {
            get { return _newMonthCount; }
            set { _newMonthCount = value; }
        }
        /// <summary>
        /// Previous-week figure of the second set, kept apart from NewWeekCount.
        /// </summary>
        public int NewPrevWeekCount
        {
            get { return _newprevWeekCount; }
            set { _newprevWeekCount = value; }
        }
        /// <summary>
        /// 本周计数
        /// </summary>
        public int NewWeekCount
        {
            get { return _newWeekCount; }
            set { _newWeekCount = value; }
        }
        #endregion
    }


}
