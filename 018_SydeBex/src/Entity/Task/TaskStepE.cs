using System;

namespace SydeBex.Entity.Task
{
    /// <summary>
    /// 任务的一个处理步骤(派单、处理、跟进)
    /// </summary>
    public class TaskStepE
    {
        /// <summary>
        /// 步骤ID，0为新步骤
        /// </summary>
        public long ID { get; set; }

        /// <summary>
        /// 任务ID
        /// </summary>
        public long TaskID { get; set; }

        /// <summary>
        /// 步骤状态
        /// </summary>
        public byte StepStatus { get; set; }

        /// <summary>
        /// 处理人
        /// </summary>
        public long OpUserID { get; set; }

        /// <summary>
        /// 处理时间
        /// </summary>
        public DateTime OpDate { get; set; }

        /// <summary>
        /// 处理说明
        /// </summary>
        public string OpRemark { get; set; }

        /// <summary>
        /// 跟进人
        /// </summary>
        public long FollowUserID { get; set; }

        /// <summary>
        /// 处理结果
        /// </summary>
        public byte OpResult { get; set; }

        /// <summary>
        /// 关联的服务单ID
        /// </summary>
        public long ServiceID { get; set; }
    }
}
