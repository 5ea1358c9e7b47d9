/*
 * Carries one problem under a record detail, ready for display: its IDs, position and status, the
 * names of the people and schedule involved, dates held as text, and its operation logs. Every
 * property reads and writes its field directly. Text such as ProblemStatusText or HouseName is
 * therefore whatever the filler supplied, and it is not derived from ProblemStatus or
 * CheckPosition here. LogList attaches UnderTakeRecordDetailProblemLogE entries, and the class
 * does not check that their ProblemID matches ID.
 */
using System.Collections.Generic;

namespace SydeBex.Entity.UnderTake
{
    /// <summary>
    /// 承接查验详情问题子项 - 实体类
    /// </summary>
    public class UnderTakeRecordDetailProblemE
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

        private long _RecordDetailID;
        /// <summary>
        /// 所属承接查验详情
        /// </summary>
        public long RecordDetailID
        {
            get { return _RecordDetailID; }
            set { _RecordDetailID = value; }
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

        private string _ProblemTitle;
        /// <summary>
        /// 问题标题
        /// </summary>
        public string ProblemTitle
        {
            get { return _ProblemTitle; }
            set { _ProblemTitle = value; }
        }

        /// <summary>
        /// A plain int, so the class keeps no list of allowed codes and stores any value unchanged,
        /// including values outside the ones listed.
        /// </summary>
        private int _ProblemStatus;
        /// <summary>
        /// 问题状态 -4 销单,-3暂停,-2挂单,-1报单,0-开始,1-验收,2-审批,3质量审批.4质量验收,5-财务审批,6-ioc审批,7-完成，组件也是-10 -9 -8 -7 -6
        /// </summary>
        public int ProblemStatus
        {
            get { return _ProblemStatus; }
            set { _ProblemStatus = value; }
        }


        private string _UserName;
        /// <summary>
        /// 整改人
        /// </summary>
        public string UserName
        {
            get { return _UserName; }
            set { _UserName = value; }
        }


        /// <summary>
        /// Set separately from ProblemStatus; changing one does not update the other, so the two
        /// must be set together to stay in agreement.
        /// </summary>
        private string _ProblemStatusText;
        /// <summary>
        /// 问题状态名称
        /// </summary>
        public string ProblemStatusText
        {
            get { return _ProblemStatusText; }
            set { _ProblemStatusText = value; }
        }


        private string _HouseName;
        /// <summary>
        /// 检查位置的全路径名称
        /// </summary>
        public string HouseName
        {
            get { return _HouseName; }
            set { _HouseName = value; }
        }

        /// <summary>
        /// Dates in this class are strings, so their format is whatever the source produced, and
        /// nothing here parses or compares them as dates.
        /// </summary>
        private string _CheckDate;
        /// <summary>
        /// 检查日期
        /// </summary>
        public string CheckDate
        {
            get { return _CheckDate; }
            set { _CheckDate = value; }
        }

        private string _ItemName;
        /// <summary>
        /// 检查项名称
        /// </summary>
        public string ItemName
        {
            get { return _ItemName; }
            set { _ItemName = value; }
        }

        private string _ScheduleName;
        /// <summary>
        /// 检查表名称
        /// </summary>
        public string ScheduleName
        {
            get { return _ScheduleName; }
            set { _ScheduleName = value; }
        }

        private string _CheckUserName;
        /// <summary>
        /// 检查人
        /// </summary>
        public string CheckUserName
        {
            get { return _CheckUserName; }
            set { _CheckUserName = value; }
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
        /// The name differs in letter case from ReviseRequirement in UnderTakeRecordDetailE_Save,
        /// so any case-sensitive name matching treats the two as different names.
        /// </summary>
        private string _ReviseReQuirement;
        /// <summary>
        /// 整改要求
        /// </summary>
        public string ReviseReQuirement
        {
            get { return _ReviseReQuirement; }
            set { _ReviseReQuirement = value; }
        }

        /// <summary>
        /// Holds 0 when unset, since long defaults to zero.
        /// </summary>
        private long _CheckFileID;
        /// <summary>
        /// 检查附件
        /// </summary>
        public long CheckFileID
        {
            get { return _CheckFileID; }
            set { _CheckFileID = value; }
        }

        private string _LimitDate;
        /// <summary>
        /// 限时整改日期
        /// </summary>
        public string LimitDate
        {
            get { return _LimitDate; }
            set { _LimitDate = value; }
        }

        /// <summary>
        /// Null until assigned, so code that reads the logs must handle both null and an empty
        /// list.
        /// </summary>
        List<UnderTakeRecordDetailProblemLogE> _LogList;
        /// <summary>
        /// 日志列表
        /// </summary>
        public List<UnderTakeRecordDetailProblemLogE> LogList
        {
            get { return _LogList; }
            set { _LogList = value; }
        }
    }
}
