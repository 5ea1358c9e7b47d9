/*
 * Five task counts that together form one overview. Each is 0 until it is set, which is also how
 * an absent count looks.
 */
namespace SydeBex.Entity.Task
{
    /// <summary>
    /// 工作列表概览(Quality_Task_GetOverviewPDA)：按任务状态(Quality_Task.TaskStatus 0-3)与超期的计数
    /// </summary>
    public class TaskOverviewE
    {
        public int WaitCount { get; set; }
        public int DoingCount { get; set; }
        public int CompleteCount { get; set; }
        public int StopCount { get; set; }
        public int DelayCount { get; set; }
    }
}
