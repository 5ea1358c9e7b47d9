/*
 * Groups creator, checker and reviser IDs, four 0/1 flags as documented on their properties, a
 * begin and end date, a schedule and a department ID, and paging values into one object. Each
 * property only stores its field; no member combines or checks them.
 */
using System;

namespace SydeBex.Entity.UnderTake
{
    public class UnderTakeRecordE_GetByUserID
    {
        private long _CreateUserID;
        private long _CheckUserID;
        private long _ReviseUserID;
        /// <summary>
        /// Because 0 is both the type default and the documented "not submitted" value, an instance
        /// whose SubmitStatus is never set reads the same as one set to not submitted. IsReexamine,
        /// IsRevised and IsExpired behave the same way for their own 0 meanings.
        /// </summary>
        private short _SubmitStatus;
        private short _IsReexamine;
        /// <summary>
        /// The flags mix types: SubmitStatus and IsReexamine are short, while IsRevised and
        /// IsExpired are int, so assigning IsRevised to a short needs an explicit cast.
        /// </summary>
        private int _IsRevised;
        private int _IsExpired;
        /// <summary>
        /// Unset dates hold DateTime.MinValue; nothing here requires BeginDate to come before
        /// EndDate.
        /// </summary>
        private DateTime _BeginDate;
        private DateTime _EndDate;
        private long _ScheduleID;
        /// <summary>
        /// DepartmentID is a string and may be null, unlike the long IDs above, which default to 0.
        /// </summary>
        private string _DepartmentID;

        /// <summary>
        /// 检查人ID
        /// </summary>
        public long CreateUserID
        {
            get { return _CreateUserID; }
            set { _CreateUserID = value; }
        }

        /// <summary>
        /// 被检查人ID
        /// </summary>
        public long CheckUserID
        {
            get { return _CheckUserID; }
            set { _CheckUserID = value; }
        }
        
        /// <summary>
        /// 整改人ID
        /// </summary>
        public long ReviseUserID
        {
            get { return _ReviseUserID; }
            set { _ReviseUserID = value; }
        }

        


        /// <summary>
        /// 提交状态
        /// 0 未提交
        /// 1 已提交
        /// </summary>
        public short SubmitStatus
        {
            get { return _SubmitStatus; }
            set { _SubmitStatus = value; }
        }

        /// <summary>
        /// 是否反检
        /// 0 没有反检
        /// 1 有反检
        /// </summary>
        public short IsReexamine
        {
            get { return _IsReexamine; }
            set { _IsReexamine = value; }
        }

        /// <summary>
        /// 是否整改
        /// 0 未整改
        /// 1 已整改
        /// </summary>
        public int IsRevised
        {
            get { return _IsRevised; }
            set { _IsRevised = value; }
        }

        /// <summary>
        /// 是否过期
        /// 0 未过期
        /// 1 已过期
        /// </summary>
        public int IsExpired
        {
            get { return _IsExpired; }
            set { _IsExpired = value; }
        }
        public DateTime BeginDate
        {
            get { return _BeginDate; }
            set { _BeginDate = value; }
        }
        public DateTime EndDate
        {
            get { return _EndDate; }
            set { _EndDate = value; }
        }
        /// <summary>
        /// 计划id
        /// </summary>
        public long ScheduleID
        {
            get { return _ScheduleID; }
            set { _ScheduleID = value; }
        }
        public string DepartmentID
        {
            get { return _DepartmentID; }
            set { _DepartmentID = value; }
        }

        /// <summary>
        /// PageSize and PageIndex accept any int, including zero or negative values.
        /// </summary>
        private int _size;

        public int PageSize
        {
            get { return _size; }
            set { _size = value; }
        }
        private int _index;

        public int PageIndex
        {
            get { return _index; }
            set { _index = value; }
        }
    }
}
