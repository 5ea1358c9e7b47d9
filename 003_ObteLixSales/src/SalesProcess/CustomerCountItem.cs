/*
 * One row of a customer statistics list. It carries the sales group and the consultant it is
 * counted for, the number of customers in each of the A, B, C and D categories, and the signed and
 * lost counts. It is a plain property bag on NSEntityBase: every value comes from whoever fills
 * it, and nothing is derived or checked here. Counts are int and IDs are long, so a consultant row
 * and its group share the same GroupID and GroupName when filled per group.
 */
using COSystemLib.Base;

namespace ObteLix.Sales.SalesProcess
{
    /// <summary>
    /// Every property is read-write with no validation, so negative or inconsistent counts are
    /// stored as given.
    /// </summary>
    public class CustomerCountItem : NSEntityBase  //客户统计列表
    {
        private long _GroupID;
        private string _GroupName;
        private long _ConsultantID;
        private string _ConsultantName;
        /// <summary>
        /// The four category counts are kept separately. No total is computed here, so any sum
        /// across categories must be taken by the caller.
        /// </summary>
        private int _ACount;
        private int _BCount;
        private int _CCount;
        private int _DCount;
        /// <summary>
        /// The signed and lost counts stand apart from the A to D category counts. Nothing in this
        /// class ties them to those totals.
        /// </summary>
        private int _SignCount;
        private int _LostCount;


        /// <summary>
        /// 小组编号
        /// </summary>
        public long GroupID
        {
            get { return _GroupID; }
            set { _GroupID = value; }
        }
        /// <summary>
        /// 小组名称
        /// </summary>
        public string GroupName
        {
            get { return _GroupName; }
            set { _GroupName = value; }
        }
        /// <summary>
        /// 置业顾问编号
        /// </summary>
        public long ConsultantID
        {
            get { return _ConsultantID; }
            set { _ConsultantID = value; }
        }
        /// <summary>
        /// 置业顾问姓名
        /// </summary>
        public string ConsultantName
        {
            get { return _ConsultantName; }
            set { _ConsultantName = value; }
        }
        /// <summary>
        /// A类客户数
        /// </summary>
        public int ACount
        {
            get { return _ACount; }
            set { _ACount = value; }
        }
        /// <summary>
        /// B类客户数
        /// </summary>
        public int BCount
        {
            get { return _BCount; }
            set { _BCount = value; }
        }
        /// <summary>
        /// C类客户数
        /// </summary>
        public int CCount
        {
            get { return _CCount; }
            set { _CCount = value; }
        }
        /// <summary>
        /// D类客户数
        /// </summary>
        public int DCount
        {
            get { return _DCount; }
            set { _DCount = value; }
        }
        /// <summary>
        /// 签约数
        /// </summary>
        public int SignCount
        {
            get { return _SignCount; }
            set { _SignCount = value; }
        }
        /// <summary>
        /// 失客数
        /// </summary>
        public int LostCount
        {
            get { return _LostCount; }
            set { _LostCount = value; }
        }

    }
}
