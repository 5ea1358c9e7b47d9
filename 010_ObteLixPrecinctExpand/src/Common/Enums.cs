/*
 * Enums for the expansion-clue workflow: clue review results, contract signing, node submission,
 * talk type, workflow nodes, bid results, node review and log change types. Entity int fields are
 * cast to these types, so member values must match the stored numbers.
 */
using COSystemLib.Base;

namespace ObteLix.PrecinctExpand.Common
{
    #region 自定义业务枚举类型

    /// <summary>
    /// 泛自定义业务枚举
    /// </summary>
    public class Enums
    {

        #region 06、拓展舰队-拓展线索

        /// <summary>
        /// Values are implicit, counting up from 0 to 3.
        /// </summary>
        public enum EClueCheckResult
        {
            未审核,
            同意,
            退回重填,
            无效
        }
        /// <summary>
        /// ExpandClueEntity shows the name of its ContractState value through ToString, so renaming
        /// a member changes the displayed text.
        /// </summary>
        public enum EContractState
        {
            未签订,
            已签订
        }

        public enum ENodeWorkIsToCheck
        {
            /// <summary>
            /// UnSubmit and Submited follow as 0 and 1.
            /// </summary>
            Unknow = -1,
            UnSubmit,
            Submited
        }

        /// <summary>
        /// 线索性质
        /// </summary>
        public enum ETalkType
        {
            首次洽谈 = 1,
            深入洽谈 = 2,
        }

        /// <summary>
        /// 节点名称
        /// </summary>
        public enum ENodeWorkConfig
        {
            未知 = 0,
            前期洽谈准备 = 1,
            服务方案提交 = 3,
            接管审批 = 5,
            意向协议的评审 = 6,
            意向协议的签订 = 7,
            招投标工作启动会 = 8,
            标书评审 = 10,
            开标 = 11,
            招投标标后总结会议 = 12,
            相关合同评审 = 14,
            /// <summary>
            /// Members are not in numeric order, and 2 and 4 have no member. Casting either gives
            /// only the number from ToString.
            /// </summary>
            前期物业服务协议与临时管理规约评审 = 9,
            前期物业服务合同补充协议评审 = 13,
            相关合同签订 = 15,
            前期物业服务合同补充协议签订 = 17,
            相关合同备案 = 16
        }

        /// <summary>
        /// 招标结果状态枚举
        /// </summary>
        public enum EBidState
        {
            未知 = 0,
            中标 = 1,
            未中标 = 2,
        }

        /// <summary>
        /// 节点审核枚举
        /// </summary>
        public enum ENodeWorkCheckResult
        {
            未审核 = 0,
            审核通过 = 1,
            重新处理 = 2
        }

        /// <summary>
        /// 日志操作类型
        /// </summary>
        public enum ELogChangeType
        {
            普通操作,
            状态变更,
            阶段变更,
            节点变更
        }
        #endregion


    }
    #endregion
}
