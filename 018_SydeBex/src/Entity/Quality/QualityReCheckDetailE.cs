/*
 * Holds one checked item within a recheck: its own ID, the recheck and item IDs, a parent ID,
 * names, the first check result with its remark, date, photo ID and method, and the recheck result
 * with its own remark, date and photo ID. All flags are Int16, and every property only reads and
 * writes its field, so no rule links IsReChecked, IsConform and ConformCause. Callers must keep
 * those values consistent. Unset dates read as DateTime.MinValue and unset IDs as 0.
 */
using System;

namespace SydeBex.Entity.Quality
{
    public class QualityReCheckDetailE
    {
        private long _ID;
        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        /// <summary>
        /// Links this row to its recheck record; QualityReCheckDetailParentE also carries a
        /// ReCheckID, but nothing here checks that the two match.
        /// </summary>
        private long _ReCheckID;
        public long ReCheckID
        {
            get { return _ReCheckID; }
            set { _ReCheckID = value; }
        }

        private long _ItemID;
        /// <summary>
        /// 检查项ID
        /// </summary>
        public long ItemID
        {
            get { return _ItemID; }
            set { _ItemID = value; }
        }

        /// <summary>
        /// 0 when unset; nothing here checks that it names an existing parent item.
        /// </summary>
        private long _ParentID;
        /// <summary>
        /// 检查项Parent
        /// </summary>
        public long ParentID
        {
            get { return _ParentID; }
            set { _ParentID = value; }
        }

        private string _ItemName;
        public string ItemName
        {
            get { return _ItemName; }
            set { _ItemName = value; }
        }

        private string _AncestorName;
        public string AncestorName
        {
            get { return _AncestorName; }
            set { _AncestorName = value; }
        }

        private Int16 _IsChecked;
        /// <summary>
        /// 是否检查
        /// </summary>
        public Int16 IsChecked
        {
            get { return _IsChecked; }
            set { _IsChecked = value; }
        }

        private Int16 _IsPass;
        /// <summary>
        /// 是否合格
        /// </summary>
        public Int16 IsPass
        {
            get { return _IsPass; }
            set { _IsPass = value; }
        }

        private string _CheckRemark;
        /// <summary>
        /// 检查备注
        /// </summary>
        public string CheckRemark
        {
            get { return _CheckRemark; }
            set { _CheckRemark = value; }
        }

        private DateTime _CheckDate;
        /// <summary>
        /// 检查时间
        /// </summary>
        public DateTime CheckDate
        {
            get { return _CheckDate; }
            set { _CheckDate = value; }
        }

        /// <summary>
        /// Photo from the first check, kept separate from FileID below, which holds the recheck
        /// photo; 0 when no ID was set.
        /// </summary>
        private long _CheckFileID;
        /// <summary>
        /// 当时检查照片的ID
        /// </summary>
        public long CheckFileID
        {
            get { return _CheckFileID; }
            set { _CheckFileID = value; }
        }

        private string _CheckMethod;
        /// <summary>
        /// 检查方法
        /// </summary>
        public string CheckMethod
        {
            get { return _CheckMethod; }
            set { _CheckMethod = value; }
        }

        private Int16 _IsReChecked;
        /// <summary>
        /// 是否已复查
        /// </summary>
        public Int16 IsReChecked
        {
            get { return _IsReChecked; }
            set { _IsReChecked = value; }
        }

        private Int16 _IsConform;
        /// <summary>
        /// 是否符合
        /// </summary>
        public Int16 IsConform
        {
            get { return _IsConform; }
            set { _IsConform = value; }
        }

        /// <summary>
        /// Declared Int16 although named as a cause, so it stores a code rather than text, and no
        /// set of codes is checked here.
        /// </summary>
        private Int16 _ConformCause;
        /// <summary>
        /// 符合的原因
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

        private DateTime _ReCheckDate;
        /// <summary>
        /// 复查日期
        /// </summary>
        public DateTime ReCheckDate
        {
            get { return _ReCheckDate; }
            set { _ReCheckDate = value; }
        }

        private long _FileID;
        /// <summary>
        /// 当时复查照片的ID
        /// </summary>
        public long FileID
        {
            get { return _FileID; }
            set { _FileID = value; }
        }

        /// <summary>
        /// An int count set by whoever fills the object; nothing here keeps it in step with
        /// CheckFileID or FileID.
        /// </summary>
        private int _FileCount;
        /// <summary>
        /// 检查对象明细的图片个数
        /// </summary>
        public int FileCount
        {
            get { return _FileCount; }
            set { _FileCount = value; }
        }
    }
}
