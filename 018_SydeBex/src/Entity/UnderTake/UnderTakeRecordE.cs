/*
 * Holds one check record as a flat set of properties: department, check standard, checker, date
 * and total score, and submission state. It also holds counts of check items by outcome, the
 * revise and recheck people, and the related schedule. Every property just stores and returns its
 * private field. Any derived or related value, such as the counts or a name beside its ID, must
 * therefore be set consistently by the caller. The using directive serves the DateTime fields.
 */
using System;

namespace SydeBex.Entity.UnderTake
{
    public class UnderTakeRecordE
    {

        #region Model
        private long _id;
        /// <summary>
        /// The department ID is a string, while every other ID in the class is a long. So it is
        /// null when unset, unlike the numeric IDs, which default to 0.
        /// </summary>
        private string _departmentid;
        /// <summary>
        /// The ancestor name and the department's own name are separate strings; neither is built
        /// from DepartmentID or from the other here.
        /// </summary>
        private string _departmentancestorname;
        private string _departmentname;
        private long _checkstandardid;
        private string _checkstandardname;
        private long _checkuserid;
        private string _checkusername;
        /// <summary>
        /// Unset DateTime fields such as this one hold DateTime.MinValue rather than null, so a
        /// missing date cannot be told apart from that value.
        /// </summary>
        private DateTime _checkdate;
        /// <summary>
        /// Decimal total score for the record, held exactly as given; nothing here sums it from
        /// item scores.
        /// </summary>
        private decimal _checksumscore;
        private string _checkmodename;
        /// <summary>
        /// Stored as a short status code; the class gives its values no meaning.
        /// </summary>
        private short _submitstatus;
        private string _schdulerule;
        /// <summary>
        /// The quantity fields below are independent ints. Nothing checks that the pass, no-pass,
        /// no-involve, doubt and expired counts add up to TotalQuantity or stay non-negative. For
        /// example, TotalQuantity 10 with PassQuantity 7 and NoPassQuantity 5 is accepted as set.
        /// </summary>
        private int _totalquantity;
        private int _nopassquantity;
        private int _expiredquantity;
        private int _noinvolvequantity;
        private int _passquantity;
        /// <summary>
        /// The revised and unrevised counts are also stored separately, with no check against
        /// NoPassQuantity.
        /// </summary>
        private int _revisedquantity;
        private int _unrevisedquantity;
        private int _doubtquantity;
        private int _unreviewpasscount;
        /// <summary>
        /// CycErrBeginDate and CycErrEndDate form a pair of dates; nothing enforces begin before
        /// end, and each defaults to DateTime.MinValue.
        /// </summary>
        private DateTime _cycerrbegindate;
        private DateTime _cycerrenddate;
        /// <summary>
        /// Each person below appears as a long ID plus a separate name string; both halves must be
        /// set together to stay consistent.
        /// </summary>
        private long _reviseplanuserid;
        private string _reviseplankusername;
        private long _recheckuserid;
        private string _recheckusername;
        private long _reviseuserid;
        private string _reviseusername;
        /// <summary>
        /// PlanState is a long code; this class gives it no meaning.
        /// </summary>
        private long _planstate;
        /// <summary>
        /// Revise deadline as a DateTime; it is MinValue if never assigned.
        /// </summary>
        private DateTime _reviselimit;
        private long _precinctid;
        /// <summary>
        /// The schedule fields describe the related schedule: name, owner name, ID, start and end
        /// dates, and year.
        /// </summary>
        private string _schedulename;
        private string _scheduleusername;
        private long _scheduleid;
        private DateTime _schedulestartdate;
        private DateTime _scheduleenddate;
        /// <summary>
        /// The year is held as a string, not an int, so no range check or parsing applies.
        /// </summary>
        private string _scheduleyear;
        private string _checklayername;
        public long ID
        {
            set { _id = value; }
            get { return _id; }
        }
        public string DepartmentID
        {
            set { _departmentid = value; }
            get { return _departmentid; }
        }
        public string DepartmentAncestorName
        {
            set { _departmentancestorname = value; }
            get { return _departmentancestorname; }
        }
        public string DepartmentName
        {
            set { _departmentname = value; }
            get { return _departmentname; }
        }
        public long CheckStandardID
        {
            set { _checkstandardid = value; }
            get { return _checkstandardid; }
        }
        public string CheckStandardName
        {
            set { _checkstandardname = value; }
            get { return _checkstandardname; }
        }
        public long CheckUserID
        {
            set { _checkuserid = value; }
            get { return _checkuserid; }
        }
        public string CheckUserName
        {
            set { _checkusername = value; }
            get { return _checkusername; }
        }
        public DateTime CheckDate
        {
            set { _checkdate = value; }
            get { return _checkdate; }
        }
        public decimal CheckSumScore
        {
            set { _checksumscore = value; }
            get { return _checksumscore; }
        }
        public string CheckModeName
        {
            set { _checkmodename = value; }
            get { return _checkmodename; }
        }
        public short SubmitStatus
        {
            set { _submitstatus = value; }
            get { return _submitstatus; }
        }
        public string SchduleRule
        {
            set { _schdulerule = value; }
            get { return _schdulerule; }
        }
        public int TotalQuantity
        {
            set { _totalquantity = value; }
            get { return _totalquantity; }
        }
        public int NoPassQuantity
        {
            set { _nopassquantity = value; }
            get { return _nopassquantity; }
        }
        public int ExpiredQuantity
        {
            set { _expiredquantity = value; }
            get { return _expiredquantity; }
        }
        public int NoInvolveQuantity
        {
            set { _noinvolvequantity = value; }
            get { return _noinvolvequantity; }
        }
        public int PassQuantity
        {
            set { _passquantity = value; }
            get { return _passquantity; }
        }
        public int RevisedQuantity
        {
            set { _revisedquantity = value; }
            get { return _revisedquantity; }
        }
        public int UnRevisedQuantity
        {
            set { _unrevisedquantity = value; }
            get { return _unrevisedquantity; }
        }
        public int DoubtQuantity
        {
            set { _doubtquantity = value; }
            get { return _doubtquantity; }
        }
        public int UnReviewPassCount
        {
            set { _unreviewpasscount = value; }
            get { return _unreviewpasscount; }
        }
        public DateTime CycErrBeginDate
        {
            set { _cycerrbegindate = value; }
            get { return _cycerrbegindate; }
        }
        public DateTime CycErrEndDate
        {
            set { _cycerrenddate = value; }
            get { return _cycerrenddate; }
        }
        public long RevisePlanUserID
        {
            set { _reviseplanuserid = value; }
            get { return _reviseplanuserid; }
        }
        public string RevisePlankUserName
        {
            set { _reviseplankusername = value; }
            get { return _reviseplankusername; }
        }
        public long ReCheckUserID
        {
            set { _recheckuserid = value; }
            get { return _recheckuserid; }
        }
        public string ReCheckUserName
        {
            set { _recheckusername = value; }
            get { return _recheckusername; }
        }
        public long ReviseUserID
        {
            set { _reviseuserid = value; }
            get { return _reviseuserid; }
        }
        public string ReviseUserName
        {
            set { _reviseusername = value; }
            get { return _reviseusername; }
        }
        public long PlanState
        {
            set { _planstate = value; }
            get { return _planstate; }
        }
        public DateTime ReviseLimit
        {
            set { _reviselimit = value; }
            get { return _reviselimit; }
        }
        public long PrecinctID
        {
            set { _precinctid = value; }
            get { return _precinctid; }
        }
        public string ScheduleName
        {
            set { _schedulename = value; }
            get { return _schedulename; }
        }
        public string ScheduleUserName
        {
            set { _scheduleusername = value; }
            get { return _scheduleusername; }
        }
        public long ScheduleID
        {
            set { _scheduleid = value; }
            get { return _scheduleid; }
        }
        public DateTime ScheduleStartDate
        {
            set { _schedulestartdate = value; }
            get { return _schedulestartdate; }
        }
        public DateTime ScheduleEndDate
        {
            set { _scheduleenddate = value; }
            get { return _scheduleenddate; }
        }
        public string ScheduleYear
        {
            set { _scheduleyear = value; }
            get { return _scheduleyear; }
        }
        public string CheckLayerName
        {
            set { _checklayername = value; }
            get { return _checklayername; }
        }
        #endregion Model
    }
}
