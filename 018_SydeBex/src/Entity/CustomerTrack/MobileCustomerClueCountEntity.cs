/*
 * Describes summary counts for a mobile view. It holds a filter by PrecinctID, group and
 * consultant; a result row made of a typed summary value and its name; and an extended filter and
 * result pair for per-index statistics over a date range. The index filter inherits the three base
 * filter fields, so one object carries both the scope and the index selection. All types store
 * values as given, with IDs and codes defaulting to 0 and strings to null.
 */
using COSystemLib.Base;

namespace SydeBex.Entity.CustomerTrack
{
    public class MobileCustomerClueCountQueryEntity
    {
        #region "属性"
        private long _PrecinctID;
        /// <summary>
        /// 楼盘ID
        /// </summary>
        public long PrecinctID
        {
            get { return _PrecinctID; }
            set { _PrecinctID = value; }
        }
        private long _GroupID;
        /// <summary>
        /// 小组ID
        /// </summary>
        public long GroupID
        {
            get { return _GroupID; }
            set { _GroupID = value; }
        }
        private long _ConsultantID;
        /// <summary>
        /// 置业顾问ID
        /// </summary>
        public long ConsultantID
        {
            get { return _ConsultantID; }
            set { _ConsultantID = value; }
        }
        #endregion "属性"
    }
    public class MobileCustomerClueCountEntity 
    {
        
        #region "属性"
        /// <summary>
        /// Each result row pairs a type code with a long total and a display name, so one query can
        /// return several rows, one per SumValueType.
        /// </summary>
        private int _SumValueType;
        /// <summary>
        /// 汇总值类型
        /// </summary>
        public int SumValueType
        {
            get { return _SumValueType; }
            set { _SumValueType = value; }
        }

        /// <summary>
        /// SumValue is a long, so totals beyond the int range still fit.
        /// </summary>
        private long _SumValue;
        /// <summary>
        /// 汇总值
        /// </summary>
        public long SumValue
        {
            get { return _SumValue; }
            set { _SumValue = value; }
        }

        private string _SumValueName;
        /// <summary>
        /// 汇总名称
        /// </summary>
        public string SumValueName
        {
            get { return _SumValueName; }
            set { _SumValueName = value; }
        }
        #endregion "属性"
    }
    /// <summary>
    /// Adds index selection to the inherited PrecinctID, GroupID and ConsultantID. Its SumValueType
    /// is a separate field from MobileCustomerClueCountEntity.SumValueType, because the two classes
    /// are not related by inheritance.
    /// </summary>
    public class MobileCustomerClueCountIndexQueryEntity : MobileCustomerClueCountQueryEntity
    {
        #region "属性"
        private int _SumValueType;
        /// <summary>
        /// 汇总值类型
        /// </summary>
        public int SumValueType
        {
            get { return _SumValueType; }
            set { _SumValueType = value; }
        }
        private int _FirstVisiteWay;
        /// <summary>
        /// 首次来源方式
        /// </summary>
        public int FirstVisiteWay
        {
            get { return _FirstVisiteWay; }
            set { _FirstVisiteWay = value; }
        }
        private int _IndexType;
        /// <summary>
        /// 统计值类型
        /// </summary>
        public int IndexType
        {
            get { return _IndexType; }
            set { _IndexType = value; }
        }

        /// <summary>
        /// The statistics dates are strings; the range is not checked for order or format.
        /// </summary>
        private string _StatisticsBeginDate;
        /// <summary>
        /// 统计开始时间
        /// </summary>
        public string StatisticsBeginDate
        {
            get { return _StatisticsBeginDate; }
            set { _StatisticsBeginDate = value; }
        }
        private string _StatisticsEndDate;
        /// <summary>
        /// 统计结束时间
        /// </summary>
        public string StatisticsEndDate
        {
            get { return _StatisticsEndDate; }
            set { _StatisticsEndDate = value; }
        }
        #endregion "属性"
    }
    /// <summary>
    /// Result row for one index: a long value and its display name.
    /// </summary>
    public class MobileCustomerClueCountIndexEntity
    {
        #region "属性"
        private long _IndexValue;
        /// <summary>
        /// 指标值
        /// </summary>
        public long IndexValue
        {
            get { return _IndexValue; }
            set { _IndexValue = value; }
        }
        private string _IndexValueName;
        /// <summary>
        /// 指标值名称
        /// </summary>
        public string IndexValueName
        {
            get { return _IndexValueName; }
            set { _IndexValueName = value; }
        }
        #endregion "属性"
    }
    
}
