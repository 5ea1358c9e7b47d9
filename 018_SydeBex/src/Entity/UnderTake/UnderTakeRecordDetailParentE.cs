/*
 * Groups the score totals of one parent entry in a record with the child detail rows under it. The
 * counts, scores and check flag are plain stored values. Nothing here sums RecordDetailList into
 * ItemCount, ItemScore, CheckScore or the Involve pair, so the code that builds the object must
 * keep them in step with its children.
 */
using System;
using System.Collections.Generic;

namespace SydeBex.Entity.UnderTake
{
    /// <summary>
    /// 承接查验记录详情 - 实体类 - 上1级父级
    /// </summary>
    public class UnderTakeRecordDetailParentE
    {
        private long _RecordID;
        /// <summary>
        /// 所属承接查验记录的ID
        /// </summary>
        public long RecordID
        {
            get { return _RecordID; }
            set { _RecordID = value; }
        }

        private long _ParentID;
        /// <summary>
        /// 所属父ID（分部）
        /// </summary>
        public long ParentID
        {
            get { return _ParentID; }
            set { _ParentID = value; }
        }

        private string _ParentItemName;
        /// <summary>
        /// 父项名称
        /// </summary>
        public string ParentItemName
        {
            get { return _ParentItemName; }
            set { _ParentItemName = value; }
        }

        private string _ParentAncestorName;
        /// <summary>
        /// 父项完整名称
        /// </summary>
        public string ParentAncestorName
        {
            get { return _ParentAncestorName; }
            set { _ParentAncestorName = value; }
        }

        private int _ItemCount;
        /// <summary>
        /// 评定条款数
        /// </summary>
        public int ItemCount
        {
            get { return _ItemCount; }
            set { _ItemCount = value; }
        }

        private decimal _ItemScore;
        /// <summary>
        /// 评定标准分
        /// </summary>
        public decimal ItemScore
        {
            get { return _ItemScore; }
            set { _ItemScore = value; }
        }

        private decimal _CheckScore;
        /// <summary>
        /// 检查得分
        /// </summary>
        public decimal CheckScore
        {
            get { return _CheckScore; }
            set { _CheckScore = value; }
        }

        /// <summary>
        /// An Int16 flag stored as given; it is not derived from the IsChecked values of the
        /// children in RecordDetailList.
        /// </summary>
        private Int16 _IsChecked;
        /// <summary>
        /// 是否已检查完，所有检查项都必须检查后，该项未检查则为未检查状态，允许保存
        /// </summary>
        public Int16 IsChecked
        {
            get { return _IsChecked; }
            set { _IsChecked = value; }
        }

        /// <summary>
        /// The Involve pair is stored separately from ItemScore and CheckScore, and the class keeps
        /// no rule between the two pairs, such as one never exceeding the other.
        /// </summary>
        private decimal _InvolveItemScore;
        /// <summary>
        /// 参评标准分
        /// </summary>
        public decimal InvolveItemScore
        {
            get { return _InvolveItemScore; }
            set { _InvolveItemScore = value; }
        }

        private decimal _InvolveCheckScore;
        /// <summary>
        /// 参评分
        /// </summary>
        public decimal InvolveCheckScore
        {
            get { return _InvolveCheckScore; }
            set { _InvolveCheckScore = value; }
        }

        /// <summary>
        /// The field has no access modifier, so it is private by C#'s default. Its name differs
        /// from the RecordDetailList property that exposes it, and it stays null until assigned.
        /// </summary>
        List<UnderTakeRecordDetailE> _List;
        /// <summary>
        /// 子项列表
        /// </summary>
        public List<UnderTakeRecordDetailE> RecordDetailList
        {
            get { return _List; }
            set { _List = value; }
        }
    }
}
