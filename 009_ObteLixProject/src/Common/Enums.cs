using System.Web;
using COSystemLib.Base;

namespace ObteLix.Project.Common
{
    /// <summary>
    /// The values are explicit, so changing one changes the meaning of any integer already compared
    /// or stored. EContractType and EContractState start at 1, so default(0) is no named member.
    /// The other enums start at 0, so their default is Normal, NoChange or NotStarted.
    /// </summary>
    public class Enums
    {
        /// <summary>
        /// 合同类型
        /// </summary>
        public enum EContractType
        {
            /// <summary>
            /// 合同类型->劳务
            /// </summary>
            Labour =1,

            /// <summary>
            /// 合同类型->材料
            /// </summary>
            Material= 2,
            
            /// <summary>
            /// 合同类型->工程
            /// </summary>
            Project = 3,

            /// <summary>
            /// 审定合同
            /// </summary>
            Certification = 4
        }

        /// <summary>
        /// 合同状态
        /// </summary>
        public enum EContractState
        {
            /// <summary>
            /// 合同状态->意向洽谈
            /// </summary>
            Intent = 1,

            /// <summary>
            /// 合同状态->实质洽谈
            /// </summary>
            Signing = 2,

            /// <summary>
            /// 合同状态->已签合同
            /// </summary>
            Signed = 3,

            /// <summary>
            /// 合同状态->编制合同
            /// </summary>
            Create = 4,

            /// <summary>
            /// 合同状态->停止跟踪
            /// </summary>
            StopTrack = 5
        }

        /// <summary>
        /// 工配节点类型
        /// </summary>
        public enum EWorkItemType
        {
            /// <summary>
            /// 工配节点类型->普通
            /// </summary>
            Normal=0,

            /// <summary>
            /// 工配节点类型->工区
            /// </summary>
            Partition_Unit=1,

            /// <summary>
            /// 工配节点类型->批
            /// </summary>
            Partition_Sub=2,

            /// <summary>
            /// 工配节点类型->格
            /// </summary>
            Partition_Cell=3,

            /// <summary>
            /// 工配节点类型->计划节点
            /// </summary>
            Plan=4,

            /// <summary>
            /// 工配节点类型->自定义节点
            /// </summary>
            Custom =5
        }

        /// <summary>
        /// 版本变更类型
        /// </summary>
        public enum VersionChangeType
        {
            /// <summary>
            /// 版本改动状态->无变化
            /// </summary>
            NoChange = 0,

            /// <summary>
            /// 版本改动状态->修改
            /// </summary>
            Modify = 1,

            /// <summary>
            /// 版本改动状态->增加
            /// </summary>
            Add =2,

            /// <summary>
            /// 版本改动状态->删除
            /// </summary>
            Remove =3
        }

        /// <summary>
        /// A default-initialised value reads as NotStarted. The two timeout states tell
        /// late-finished work from work still unfinished.
        /// </summary>
        public enum WorkItemState
        {
            /// <summary>
            /// 工作节点状态->未开始
            /// </summary>
            NotStarted =0,

            /// <summary>
            /// 工作节点状态->按时完成
            /// </summary>
            FinishOnTime = 1,

            /// <summary>
            /// 工作节点状态->超时完成
            /// </summary>
            TimeoutFinish = 2,

            /// <summary>
            /// 工作节点状态->超时未完成
            /// </summary>
            TimeoutUnfinish =3
        }
    }
}
