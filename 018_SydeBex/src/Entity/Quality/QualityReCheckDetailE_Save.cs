/*
 * Holds the recheck outcome for one detail row: its ID, three Int16 values, a remark and a date.
 * The fields mirror the recheck part of QualityReCheckDetailE but carry none of the first-check
 * data, and no property validates its value.
 */
using System;

namespace SydeBex.Entity.Quality
{
    public class QualityReCheckDetailE_Save
    {
        private long _ID;
        /// <summary>
        /// 检查对象明细表ID
        /// </summary>
        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        private Int16 _IsReChecked;
        /// <summary>
        /// 是否已经复查
        /// </summary>
        public Int16 IsReChecked
        {
            get { return _IsReChecked; }
            set { _IsReChecked = value; }
        }

        /// <summary>
        /// Int16 rather than bool, so values other than 0 and 1 are stored without complaint.
        /// </summary>
        private Int16 _IsConform;
        /// <summary>
        /// 复查是否符合
        /// </summary>
        public Int16 IsConform
        {
            get { return _IsConform; }
            set { _IsConform = value; }
        }

        private Int16 _ConformCause;
        /// <summary>
        /// 符合原因
        /// </summary>
        public Int16 ConformCause
        {
            get { return _ConformCause; }
            set { _ConformCause = value; }
        }

        private string _ReCheckRemark;
        /// <summary>
        /// 复查备注
        /// </summary>
        public string ReCheckRemark
        {
            get { return _ReCheckRemark; }
            set { _ReCheckRemark = value; }
        }

        /// <summary>
        /// Non-nullable, so an unset date reads as DateTime.MinValue.
        /// </summary>
        private DateTime _ReCheckDate;
        /// <summary>
        /// 复查日期
        /// </summary>
        public DateTime ReCheckDate
        {
            get { return _ReCheckDate; }
            set { _ReCheckDate = value; }
        }
    }
}
