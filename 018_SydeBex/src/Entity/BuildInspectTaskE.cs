using System;

namespace SydeBex.Entity
{
    /// <summary>
    /// 巡查任务表
    /// </summary>
    public class BuildInspectTaskE
    {
        /// <summary>
        /// 巡查任务ID
        /// </summary>
        public long ID { get; set; }
        /// <summary>
        /// 组团ID
        /// </summary>
        public long PrecinctID { get; set; }
        /// <summary>
        /// 任务编码
        /// </summary>
        public string TaskNo { get; set; }
        /// <summary>
        /// 任务名称
        /// </summary>
        public string TaskName { get; set; }
        /// <summary>
        /// 任务备注
        /// </summary>
        public string TaskRemark { get; set; }
        /// <summary>
        /// 任务日期
        /// </summary>
        public DateTime TaskDate { get; set; }
        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime BeginHour { get; set; }
        /// <summary>
        /// 结束时间
        /// </summary>
        public DateTime EndHour { get; set; }
        /// <summary>
        /// 负责人1
        /// </summary>
        public long FirstUserID { get; set; }
        /// <summary>
        /// 负责人2
        /// </summary>
        public long SecondUserID { get; set; }
        /// <summary>
        /// 巡查状态：0未发送 1已发送 2执行中 3部分巡查4任务巡查完成
        /// </summary>
        public int InspectStatus { get; set; }
        /// <summary>
        /// 巡查时间起始
        /// </summary>
        public DateTime InspectStartDate { get; set; }
        /// <summary>
        /// 巡查时间截止
        /// </summary>
        public DateTime InspectEndDate { get; set; }
        /// <summary>
        /// 发送截止时间
        /// </summary>
        public DateTime SendExpireDate { get; set; }
        /// <summary>
        /// 是否已发送
        /// </summary>
        public int IsSend { get; set; }
        /// <summary>
        /// 发送日期
        /// </summary>
        public DateTime SendDate { get; set; }
        /// <summary>
        /// 发送用户ID
        /// </summary>
        public long SendUserID { get; set; }
        /// <summary>
        /// 巡查人员
        /// </summary>
        public long TaskUserID { get; set; }
        /// <summary>
        /// 任务总数
        /// </summary>
        public int BuildCount { get; set; }
        /// <summary>
        /// 完成数量
        /// </summary>
        public int CompCount { get; set; }
        /// <summary>
        /// 任务所属组团
        /// </summary>
        public string PrecinctName { get; set; }
        /// <summary>
        /// 创建人ID
        /// </summary>
        public long CreateUserID { get; set; }
        /// <summary>
        /// 创建日期
        /// </summary>
        public DateTime CreateDate { get; set; }
        /// <summary>
        /// 巡查人姓名
        /// </summary>
        public string TaskUserName { get; set; }
        /// <summary>
        /// 已巡查轮次
        /// </summary>
        public long CycleCount { get; set; }
        /// <summary>
        /// 巡查周期类型
        /// </summary>
        public long CycleTypeID { get; set; }
        /// <summary>
        /// 周期具体配置：工作日取值为1，2；月取值为1-31集合； 周取值为1-7集合      每天取值为1-7
        /// </summary>
        public long CycleValue { get; set; }
        /// <summary>
        /// 任务对应周期描述
        /// </summary>
        public string CycleName { get; set; }
    }

    /// <summary>
    /// 巡查任务列表查询条件
    /// </summary>
    public class BuildInspectTaskE_GetIDList
    {
        /// <summary>
        /// 查询条件-巡查人
        /// </summary>
        public long TaskUserID { get; set; }
        /// <summary>
        /// 查询条件-任务日期
        /// </summary>
        public DateTime TaskDate { get; set; }
        /// <summary>
        /// 查询条件-组团
        /// </summary>
        public long HouseID { get; set; }
    }
}
