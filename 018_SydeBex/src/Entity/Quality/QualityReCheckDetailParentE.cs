/*
 * Groups the detail rows that share one parent item within a recheck. It carries the parent's
 * names, a completion flag and three counts alongside the list of QualityReCheckDetailE rows. The
 * counts are stored values, not computed from the list, so whoever fills the object must keep
 * ItemCount, PassCount and ConformCount in line with ReCheckDetailList; nothing here checks it.
 */
using System;
using System.Collections.Generic;

namespace SydeBex.Entity.Quality
{
    public class QualityReCheckDetailParentE
    {
        private long _ParentID;
        /// <summary>
        /// 检查项Parent
        /// </summary>
        public long ParentID
        {
            get { return _ParentID; }
            set { _ParentID = value; }
        }

        private long _ReCheckID;
        /// <summary>
        /// 检查信息ID
        /// </summary>
        public long ReCheckID
        {
            get { return _ReCheckID; }
            set { _ReCheckID = value; }
        }

        private string _ParentItemName;
        public string ParentItemName
        {
            get { return _ParentItemName; }
            set { _ParentItemName = value; }
        }

        private string _ParentAncestorName;
        public string ParentAncestorName
        {
            get { return _ParentAncestorName; }
            set { _ParentAncestorName = value; }
        }

        /// <summary>
        /// Int16 flag set from outside; it is not derived from the IsReChecked values of the detail
        /// rows.
        /// </summary>
        private Int16 _IsReChecked;
        /// <summary>
        /// 复查是否已经完整
        /// </summary>
        public Int16 IsReChecked
        {
            get { return _IsReChecked; }
            set { _IsReChecked = value; }
        }

        private Int32 _ItemCount;
        /// <summary>
        /// 所有检查项目数量
        /// </summary>
        public Int32 ItemCount
        {
            get { return _ItemCount; }
            set { _ItemCount = value; }
        }

        private Int32 _PassCount;
        /// <summary>
        /// 合格数量
        /// </summary>
        public Int32 PassCount
        {
            get { return _PassCount; }
            set { _PassCount = value; }
        }

        private Int32 _ConformCount;
        /// <summary>
        /// 整改后符合数量
        /// </summary>
        public Int32 ConformCount
        {
            get { return _ConformCount; }
            set { _ConformCount = value; }
        }

        /// <summary>
        /// Null until assigned; an empty group and an unset list are different states.
        /// </summary>
        private List<QualityReCheckDetailE> _ReCheckDetailList;
        public List<QualityReCheckDetailE> ReCheckDetailList
        {
            get { return _ReCheckDetailList; }
            set { _ReCheckDetailList = value; }
        }


    }
}
