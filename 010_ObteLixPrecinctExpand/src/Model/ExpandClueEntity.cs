using System;
using COSystemLib.Base;
using ObteLix.PrecinctExpand.Common;

namespace ObteLix.PrecinctExpand.Model
{
    /// <summary>
    /// The lead record holds a raw int beside a display name for each state, stage and node; only
    /// the contract state name is derived here, the others have to be filled in by whoever loads
    /// the record.
    /// </summary>
    public class ExpandClueEntity : NSEntityBase
    {
        /// <summary>
        /// 项目信息
        /// </summary>
        public ProjectEntity ProjectInfo { get; set; }
        /// <summary>
        /// 客户信息
        /// </summary>
        public CustomerEntity CustomerInfo { get; set; }
        /// <summary>
        /// 归属人ID
        /// </summary>
        public long OwnerMemberID { get; set; }
        /// <summary>
        /// 归属人
        /// </summary>
        public string OwnerMemberName { get; set; }
        /// <summary>
        /// 线索来源
        /// </summary>
        public string ClueFrom { get; set; }
        /// <summary>
        /// 线索提供者ID
        /// </summary>
        public long ClueProviderUserID { get; set; }
        /// <summary>
        /// 线索提供者
        /// </summary>
        public string ClueProviderName { get; set; }
        /// <summary>
        /// 项目性质
        /// </summary>
        public int ContractType { get; set; }
        /// <summary>
        /// 项目性质
        /// </summary>
        public string ContractTypeName { get; set; }
        /// <summary>
        /// 主要洽谈人ID
        /// </summary>
        public long MainTalkUserID { get; set; }
        /// <summary>
        /// 主要洽谈人
        /// </summary>        
        public string MainTalkUserName { get; set; }
        /// <summary>
        /// 接管部门ID
        /// </summary>
        public string TakeOverDepartID { get; set; }
        /// <summary>
        /// 接管部门名称
        /// </summary>
        public string TakeOverDepartName { get; set; }
        /// <summary>
        /// 是否需要招投标
        /// </summary>
        public int IsNeedBid { get; set; }
        /// <summary>
        /// 状态
        /// </summary>
        public int ClueState { get; set; }
        /// <summary>
        /// 线索状态
        /// </summary>
        public string ClueStateName { get; set; }
        /// <summary>
        /// 拓展阶段
        /// </summary>
        public int ExpandPeriod { get; set; }
        /// <summary>
        /// 拓展阶段
        /// </summary>
        public string ExpandPeriodName { get; set; }
        /// <summary>
        /// 当前节点
        /// </summary>
        public int CurrNodeWorkID { get; set; }
        /// <summary>
        /// 当前节点
        /// </summary>
        public string CurrNodeWorkName { get; set; }
        /// <summary>
        /// 合同签订状态
        /// </summary>
        public int ContractState { get; set; }
        /// <summary>
        /// 合同签订状态
        /// </summary>
        public string ContractStateName
        {
            // The name is computed once and cached, so changing ContractState after the first read
            // leaves the old name in place.
            get
            {
                if (_contractStateName == null)
                {
                    // Casting an int that is not defined in EContractState gives its digits as the
                    // name, e.g. 5 yields "5", so values outside 0 and 1 show as numbers instead
                    // of failing.
                    _contractStateName = ((Common.Enums.EContractState)this.ContractState).ToString();
                }
                return _contractStateName;
            }
        }
        /// <summary>
        /// Null means not yet computed; there is no setter, so the cache is only ever filled from
        /// ContractState.
        /// </summary>
        private string _contractStateName = null;

        /// <summary>
        /// 洽谈准备附件ID
        /// </summary>
        public long TalkPrepareFileID { get; set; }
        /// <summary>
        /// 服务方案附件ID
        /// </summary>
        public long ServicePlanFileID { get; set; }
        /// <summary>
        /// 接管审批任务ID
        /// </summary>
        public int TakeOverApprovalTaskID { get; set; }
        /// <summary>
        /// 意向协议评审任务ID
        /// </summary>
        public int IntentProtocolTaskID { get; set; }
        /// <summary>
        /// 意向协议附件ID
        /// </summary>
        public long IntentProtocolFileID { get; set; }
        /// <summary>
        /// 标书附件ID
        /// </summary>
        public long BidStartMeetingFileID { get; set; }
        /// <summary>
        /// 前期物业合同寄语评审任务ID
        /// </summary>
        public int ServiceProtocolTaskID { get; set; }
        /// <summary>
        /// 临管规约评审任务ID
        /// </summary>
        public int ManageRuleTaskID { get; set; }
        /// <summary>
        /// 合同签订评审任务ID
        /// </summary>
        public int ContractTaskID { get; set; }
        /// <summary>
        /// 补充协议任务ID
        /// </summary>
        public int SupplyContractTaskID { get; set; }
        /// <summary>
        /// 合同附件ID
        /// </summary>
        public long ContractFileID { get; set; }
        /// <summary>
        /// 标书评审任务ID
        /// </summary>
        public int BidBookTaskID { get; set; }
        /// <summary>
        /// 是否中标
        /// </summary>
        public int IsBided { get; set; }
        /// <summary>
        /// 标前/标后总结附件
        /// </summary>
        public long BidFinishMeetingFileID { get; set; }
        /// <summary>
        /// 合同是否备案
        /// </summary>
        public int IsContractArchive { get; set; }
        /// <summary>
        /// 合同备案文件ID
        /// </summary>
        public long ContractArchiveFileID { get; set; }
        /// <summary>
        /// 补充协议附件ID
        /// </summary>
        public long SupplyProtocolFileID { get; set; }
        /// <summary>
        /// 线索是否过审核
        /// </summary>
        public int ClueIsToCheck { get; set; }
        /// <summary>
        /// 线索审核人
        /// </summary>
        public long ClueCheckUserID { get; set; }
        /// <summary>
        /// 线索审核人
        /// </summary>
        public string ClueCheckUserName { get; set; }
        /// <summary>
        /// 线索提交审核时间
        /// </summary>
        public DateTime ClueToCheckDate { get; set; }
        /// <summary>
        /// 线索审核状态
        /// </summary>
        public int ClueCheckResult { get; set; }
        /// <summary>
        /// 线索审核状态
        /// </summary>
        public string ClueCheckResultName { get; set; }
        /// <summary>
        /// 线索审核时间
        /// </summary>
        public DateTime ClueCheckDateTime { get; set; }
        /// <summary>
        /// 线索审核备注
        /// </summary>
        public string ClueCheckRemark { get; set; }
        /// <summary>
        /// 是否提交节点审核
        /// </summary>
        public int NodeWorkIsToCheck { get; set; }
        /// <summary>
        /// 最后跟进时间
        /// </summary>
        public DateTime LastTrackDateTime { get; set; }
        /// <summary>
        /// 创建人
        /// </summary>
        public string CreateUserName { get; set; }
        /// <summary>
        /// 线索是否失败
        /// </summary>
        public int ClueIsToFailed { get; set; }
        /// <summary>
        /// 线索失败原因
        /// </summary>
        public string FailedReason { get; set; }
        /// <summary>
        /// 归属人用户ID，当编辑归属人时设置的用户ID
        /// </summary>
        public long OwnerMemberUserID { get; set; }

        /// <summary>
        /// 接管审批附件ID
        /// </summary>
        public long TackOverFileID { get; set; }
        /// <summary>
        /// 意向协议附件ID
        /// </summary>
        public long AgreementFileID { get; set; }
        /// <summary>
        /// 合同附件ID
        /// </summary>
        public long ProtocolFileID { get; set; }
        /// <summary>
        /// 投标附件ID
        /// </summary>
        public long BidFileID { get; set; }
        /// <summary>
        /// 补充协议附件ID
        /// </summary>
        public long SupplyFileID { get; set; }
        /// <summary>
        /// 总结附件ID
        /// </summary>
        public long ReviewFileID { get; set; }

        /// <summary>
        /// 是否管理员
        /// </summary>
        public bool IsGroupManager { get; set; }

        /// <summary>
        /// 是否已关闭
        /// </summary>
        public bool IsClose
        {
            get
            {
                // Any state above 2 counts as closed, so states 0, 1 and 2 are open and every
                // higher value, including new ones added later, is closed.
                return ClueState > 2;
            }
        }

        /// <summary>
        /// 是否可编辑归属人
        /// 线索已关闭或者非本团队组长，不可编辑
        /// </summary>
        public bool CanEditMemberUser
        {
            get
            {
                // Both conditions are required: a group manager cannot edit the owner once the
                // lead is closed, and an open lead stays locked to non-managers.
                return !IsClose && IsGroupManager;
            }
        }

        /// <summary>
        /// 团队名
        /// </summary>
        public string GroupName { get; set; }

        /// <summary>
        /// 线索阶段变更记录
        /// </summary>
        public string PeriodRecord { get; set; }
        /// <summary>
        /// 线索阶段变更记录最新时间
        /// </summary>
        public DateTime PrTime { get; set; }
    }
}
