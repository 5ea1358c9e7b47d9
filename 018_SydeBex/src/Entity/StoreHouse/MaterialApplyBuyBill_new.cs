namespace SydeBex.Entity.StoreHouse
{
    /// <summary>
    /// 申购单 包装类
    /// </summary>
    public class MaterialApplyBuyBill_new
    {
        /// <summary>
        /// The wrapper has exactly two parts: the workflow task and the form data. The property
        /// names Task and BoData are the node names the data is sent under.
        /// </summary>
        private M_Task _Task;//表示Task节点 下包括 eventType：表示事件类型 taskId：出差申请的taskId，取审批后（正在执行中的taskId） actionName：执行操作
        private M_BoData _BoData;//表示BoData节点 下包括 wlsg：物料申购单 详情传对应物料申购单的信息

        /// <summary>
        /// task属性
        /// </summary>
        public M_Task Task
        {
            get { return _Task; }
            set { _Task = value; }
        }

        /// <summary>
        /// BoData属性
        /// </summary>
        public M_BoData BoData
        {
            get { return _BoData; }
            set { _BoData = value; }
        }
    }

    /// <summary>
    /// Task属性
    /// </summary>
    public class M_Task
    {
        /// <summary>
        /// Held as a string, not a number: "0" save, "1" submit, "2" close. It is meant to match
        /// actionName (Save, Submit, Close); the setters do not check that the two agree.
        /// </summary>
        private string EventType;//事件类型 0 类型保存 1 类型提交 2 类型关闭

        /// <summary>
        /// For a bill already in approval this must be the task currently running, not the one it
        /// started from.
        /// </summary>
        private string TaskId;//出差申请的taskId，取审批后（正在执行中的taskId）

        private string ActionName;//执行动作 Save 保存 Submit 提交 Close 关闭

        /// <summary>
        /// 事件类型
        /// </summary>
        public string eventType
        {
            get { return EventType; }
            set { EventType = value; }
        }

        /// <summary>
        /// 出差申请的taskId，取审批后（正在执行中的taskId）
        /// </summary>
        public string taskId
        {
            get { return TaskId; }
            set { TaskId = value; }
        }

        /// <summary>
        /// 执行操作
        /// </summary>
        public string actionName
        {
            get { return ActionName; }
            set { ActionName = value; }
        }

    }

    /// <summary>
    /// BoData属性
    /// </summary>
    public class M_BoData
    {
        /// <summary>
        /// wlsg：物料申购单,
        /// </summary>
        public M_ccsg wlsg { get; set; }
    }

    /// <summary>
    /// wlsg属性
    /// </summary>
    public class M_ccsg
    {
        public long ID { get; set; }

        public string BillNo { get; set; }

        /// <summary>
        /// Dates, budget and the line amounts are all strings, so no format or number check happens
        /// here. The sender must format them as the workflow expects.
        /// </summary>
        public string ApplicationTime { get; set; }

        public string PurchaseCategory { get; set; }

        public string ProcessNumber { get; set; }

        public string ApplicationDepartment { get; set; }

        public string Budget { get; set; }

        public string Applicant { get; set; }

        public string Remark { get; set; }

        /// <summary>
        /// 表t_material详细列表
        /// </summary>
        public global::System.Collections.Generic.List<sub_wlsgzbs> sub_wlsgzbs { get; set; }

        /// <summary>
        /// initData holds a single line of the same shape as the entries in sub_wlsgzbs.
        /// </summary>
        public wlsgzbs initData { get; set; }

    }

    /// <summary>
    /// wlsgzbs属性
    /// </summary>
    public class wlsgzbs
    {
        /// <summary>
        /// 表t_material详细列表
        /// </summary>
        public sub_wlsgzbs sub_wlsgzbs { get; set; }

    }

    /// <summary>
    /// sub_wlsgzbs属性
    /// </summary>
    public class sub_wlsgzbs
    {
        public string Number { get; set; }

        public string Name { get; set; }

        public string Usage { get; set; }

        public string Spec { get; set; }

        public string Unit { get; set; }

        public string Price { get; set; }

        public string Amount { get; set; }

        public string Balance { get; set; }

        public string Stock { get; set; }

        public string Remark { get; set; }

        /// <summary>
        /// Identifies one line within the form; it is a string and gets no uniqueness check here.
        /// </summary>
        public string sub_guid { get; set; }

    }
}
