namespace SydeBex.Entity.Task
{
    /// <summary>
    /// 工程项目工作列表/概览的查询条件；各数值的含义见 Quality_Task.GetByQueryForHX
    /// </summary>
    public class TaskQuery_Requst
    {
        public int PageIndex { get; set; }
        public int PageSize { get; set; }
        /// <summary>1:按时间 2:按类型 3:按优先级</summary>
        public int OrderBy { get; set; }
        public long PrecinctID { get; set; }
        /// <summary>最近几天内创建</summary>
        public int DateBefore { get; set; }
        /// <summary>0:正常 1:超期</summary>
        public int IsDelay { get; set; }
        /// <summary>1:全部 2:待完成 3:进行中 4:完成 5:终止</summary>
        public int TaskStatus { get; set; }
        /// <summary>1:经办 2:经手 3:发出 4:审核</summary>
        public int TaskState { get; set; }
        /// <summary>1:一般 2:较高 3:最高优先级</summary>
        public int TaskTag { get; set; }
        public int ClassType { get; set; }
        /// <summary>1:内部 2:投诉</summary>
        public int TaskSource { get; set; }
    }
}
