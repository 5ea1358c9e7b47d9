/*
 * Adds a string FlowStatus field to the approval step record it extends.
 */
namespace SydeBex.Entity.Charge
{
    public class BPMStepInfoExpandEntity : BPMStepInfoEntity
    {
        /// <summary>
        /// 审批状态(现远程的1-完成,0-待处理,-1-不通过)
        /// </summary>
        public string FlowStatus { get; set; }
    }
}
