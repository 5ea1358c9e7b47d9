/*
 * Models the payload for saving one record detail together with the problems raised against it.
 * UnderTakeRecordDetailE_Save holds the check, review and revision results, and its ProblemList
 * holds UnderTakeRecordDetailE_Save_Problem items, each carrying a DetailID. The classes only
 * store values. The order described on DetailID, where the detail is saved first and its ID is
 * then written into each problem, is left to the caller, and so is the -1 convention for
 * RectificationUserID.
 */
using System;
using System.Collections.Generic;

namespace SydeBex.Entity.UnderTake
{
    /// <summary>
    /// 承接查验记录详情 - 实体类 - 保存专用
    /// </summary>
    public class UnderTakeRecordDetailE_Save
    {
        private long _ID;
        /// <summary>
        /// 编码
        /// </summary>
        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }


        /// <summary>
        /// Stored as an Int16 code; the class checks neither the precondition in the comment, that
        /// the involvement score is above zero, nor which codes are allowed.
        /// </summary>
        private Int16 _IsPass;
        /// <summary>
        /// 检查结果 优良中，前提条件参评分大于0
        /// </summary>
        public Int16 IsPass
        {
            get { return _IsPass; }
            set { _IsPass = value; }
        }

        /// <summary>
        /// Decimal, so a score such as 8.5 is held exactly, without binary floating-point rounding.
        /// </summary>
        private decimal _CheckScore;
        /// <summary>
        /// 检查得分
        /// </summary>
        public decimal CheckScore
        {
            get { return _CheckScore; }
            set { _CheckScore = value; }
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
        /// <summary>
        /// Int16 flag with no link to the individual checks; the class applies no rule tying its
        /// value to whether every item has been checked.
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
        /// A non-nullable DateTime, so an unset instance holds DateTime.MinValue rather than null,
        /// and "no date" cannot be told apart from that value here.
        /// </summary>
        private DateTime _CheckDate;
        /// <summary>
        /// 检查日期
        /// </summary>
        public DateTime CheckDate
        {
            get { return _CheckDate; }
            set { _CheckDate = value; }
        }

        /// <summary>
        /// PassCount and AllCount are independent ints; nothing here keeps PassCount at or below
        /// AllCount or derives a ratio from them.
        /// </summary>
        private int _PassCount;
        /// <summary>
        /// 合格条款数
        /// </summary>
        public int PassCount
        {
            get { return _PassCount; }
            set { _PassCount = value; }
        }

        private int _AllCount;
        /// <summary>
        /// 应查验条款数
        /// </summary>
        public int AllCount
        {
            get { return _AllCount; }
            set { _AllCount = value; }
        }

        /// <summary>
        /// Stored as int while the other flags in this class are Int16, and any int value is
        /// accepted.
        /// </summary>
        private int _IsInvolve;
        /// <summary>
        /// 是否参评
        /// </summary>
        public int IsInvolve
        {
            get { return _IsInvolve; }
            set { _IsInvolve = value; }
        }

        private Int16 _IsDoubt;
        /// <summary>
        /// 是否质疑
        /// </summary>
        public Int16 IsDoubt
        {
            get { return _IsDoubt; }
            set { _IsDoubt = value; }
        }

        private string _ReviseRequirement;
        /// <summary>
        /// 整改要求
        /// </summary>
        public string ReviseRequirement
        {
            get { return _ReviseRequirement; }
            set { _ReviseRequirement = value; }
        }

        private Int16 _IsReviewedPass;
        /// <summary>
        /// 复查结果是否合格
        /// </summary>
        public Int16 IsReviewedPass
        {
            get { return _IsReviewedPass; }
            set { _IsReviewedPass = value; }
        }

        private string _ReviewResult;
        /// <summary>
        /// 复查结果
        /// </summary>
        public string ReviewResult
        {
            get { return _ReviewResult; }
            set { _ReviewResult = value; }
        }

        private string _ReviewRemark;
        /// <summary>
        /// 复查备注
        /// </summary>
        public string ReviewRemark
        {
            get { return _ReviewRemark; }
            set { _ReviewRemark = value; }
        }

        private Int16 _IsRevisedPass;
        /// <summary>
        /// 整改结果是否合格
        /// </summary>
        public Int16 IsRevisedPass
        {
            get { return _IsRevisedPass; }
            set { _IsRevisedPass = value; }
        }

        /// <summary>
        /// A string, unlike CheckDate, so no date parsing or range check happens here and the text
        /// is stored exactly as given.
        /// </summary>
        private string _ReviseDate;
        /// <summary>
        /// 整改日期
        /// </summary>
        public string ReviseDate
        {
            get { return _ReviseDate; }
            set { _ReviseDate = value; }
        }

        private string _ReviseResult;
        /// <summary>
        /// 整改完成情况
        /// </summary>
        public string ReviseResult
        {
            get { return _ReviseResult; }
            set { _ReviseResult = value; }
        }

        private string _CorrectMeasure;
        /// <summary>
        /// 纠正措施
        /// </summary>
        public string CorrectMeasure
        {
            get { return _CorrectMeasure; }
            set { _CorrectMeasure = value; }
        }

        /// <summary>
        /// Null until assigned, because a new instance creates no list, so code that enumerates
        /// ProblemList must allow for null as well as for an empty list.
        /// </summary>
        private List<UnderTakeRecordDetailE_Save_Problem> _ProblemList;
        /// <summary>
        /// 问题项，单个传入时
        /// </summary>
        public List<UnderTakeRecordDetailE_Save_Problem> ProblemList
        {
            get { return _ProblemList; }
            set { _ProblemList = value; }
        }
    }

    /// <summary>
    /// Element type of ProblemList: one problem raised under the detail being saved, with its
    /// position, severity, description, deadline, advice, photo and responsible user.
    /// </summary>
    public class UnderTakeRecordDetailE_Save_Problem
    {
        /// <summary>
        /// Nothing in this class fills the value. An unset problem carries 0, which the class does
        /// not distinguish from a real detail ID.
        /// </summary>
        private long _DetailID;
        /// <summary>
        /// 承接查验详情ID，对于新增情况，要等子项先保存，然后传入的时刻再填入
        /// </summary>
        public long DetailID
        {
            get { return _DetailID; }
            set { _DetailID = value; }
        }

        private string _CheckPosition;
        /// <summary>
        /// 检查位置
        /// </summary>
        public string CheckPosition
        {
            get { return _CheckPosition; }
            set { _CheckPosition = value; }
        }

        /// <summary>
        /// A plain int with no reference to any position object; the class does not check that the
        /// value exists.
        /// </summary>
        private int _PositionID;
        /// <summary>
        /// 所属位置类型
        /// </summary>
        public int PositionID
        {
            get { return _PositionID; }
            set { _PositionID = value; }
        }

        private int _SeverityStatus;
        /// <summary>
        /// 问题类型
        /// </summary>
        public int SeverityStatus
        {
            get { return _SeverityStatus; }
            set { _SeverityStatus = value; }
        }

        private string _ProblemDescribe;
        /// <summary>
        /// 问题描述
        /// </summary>
        public string ProblemDescribe
        {
            get { return _ProblemDescribe; }
            set { _ProblemDescribe = value; }
        }

        private string _ReviseLimit;
        /// <summary>
        /// 整改限时
        /// </summary>
        public string ReviseLimit
        {
            get { return _ReviseLimit; }
            set { _ReviseLimit = value; }
        }

        private string _ProblemAdvise;
        /// <summary>
        /// 问题建议
        /// </summary>
        public string ProblemAdvise
        {
            get { return _ProblemAdvise; }
            set { _ProblemAdvise = value; }
        }

        /// <summary>
        /// Holds 0 when no photo ID has been set, since long defaults to zero.
        /// </summary>
        private long _ProblemFileID;
        /// <summary>
        /// 关联查验照片
        /// </summary>
        public long ProblemFileID
        {
            get { return _ProblemFileID; }
            set { _ProblemFileID = value; }
        }

        /// <summary>
        /// A new instance holds 0 rather than -1, so the caller must assign -1 explicitly for the
        /// empty case described above.
        /// </summary>
        private long _RectificationUserID;
        /// <summary>
        /// 整改责任人，为空为-1，责任人=当前用户，自动添加该操作
        /// </summary>
        public long RectificationUserID
        {
            get { return _RectificationUserID; }
            set { _RectificationUserID = value; }
        }
    }
}
