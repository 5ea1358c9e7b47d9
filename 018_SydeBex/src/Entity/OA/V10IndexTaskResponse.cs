using System.Web;
using System.Runtime.Serialization;

namespace SydeBex.Entity.OA
{
    /// <summary>
    /// 待办任务实体（用于实时待办任务查询）
    /// </summary>
    [DataContract()]
    public class V10IndexTaskResponse
    {
        /// <summary>
        /// 任务编号
        /// </summary>
        [DataMember(IsRequired = true, Name = "TaskID")]
        public long TaskID { get; set; }

        /// <summary>
        /// 步骤编号
        /// </summary>
        [DataMember(IsRequired = true, Name = "StepID")]
        public long StepID { get; set; }

        /// <summary>
        /// 标题
        /// </summary>
        [DataMember(IsRequired = true, Name = "Title")]
        public string Title { get; set; }

        /// <summary>
        /// 页面URL
        /// </summary>
        [DataMember(IsRequired = true, Name = "URL")]
        public string URL { get; set; }

        /// <summary>
        /// 接收日期
        /// </summary>
        [DataMember(IsRequired = true, Name = "ReceiveAt")]
        public string ReceiveAt { get; set; }

        /// <summary>
        /// 办理人
        /// </summary>
        [DataMember(IsRequired = true, Name = "OwnerUserName")]
        public string OwnerUserName { get; set; }

        /// <summary>
        /// 办理人所在部门
        /// </summary>
        [DataMember(IsRequired = true, Name = "OwnerUserDepartmentName")]
        public string OwnerUserDepartmentName { get; set; }
        
        /// <summary>
        /// 步骤名称
        /// </summary>
        [DataMember(IsRequired = true, Name = "StepName")]
        public string StepName { get; set; }

        /// <summary>
        /// 流程名称
        /// </summary>
        [DataMember(IsRequired = true, Name = "ProcessName")]
        public string ProcessName { get; set; }
    }
}
