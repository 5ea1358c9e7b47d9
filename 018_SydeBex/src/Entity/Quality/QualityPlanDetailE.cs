using System;
using Newtonsoft.Json;

namespace SydeBex.Entity.Quality
{
    /// <summary>
    /// 任务点检查内容
    /// </summary>
    public class QualityPlanDetailE
    {
        /// <summary>
        /// ID
        /// </summary>
        public long ID { get; set; }
        /// <summary>
        /// 计划ID
        /// </summary>
        public long PlanID { get; set; }
        /// <summary>
        /// 是否达标
        /// </summary>
        public short IsPass { get; set; }
        /// <summary>
        /// 检查得分
        /// </summary>
        public decimal CheckScore { get; set; }
        /// <summary>
        /// 检查备注
        /// </summary>
        public string CheckRemark { get; set; }
        /// <summary>
        /// 明细项目
        /// </summary>
        public string ItemName { get; set; }
        /// <summary>
        /// 明细项得分
        /// </summary>
        public decimal ItemScore { get; set; }
        /// <summary>
        /// 检查方法
        /// </summary>
        public string CheckMethod { get; set; }
        /// <summary>
        /// 附件ID
        /// </summary>
        public long FileID { get; set; }
        /// <summary>
        /// 图片是否上传 0：未上传  1：已上传
        /// </summary>
        public short IsUpLoad { get; set; }
        /// <summary>
        /// 0：输入框，1：数值框
        /// </summary>
        public short InputType { get; set; }
        /// <summary>
        /// 数值框最大值
        /// </summary>
        public decimal MaxValue { get; set; }
        /// <summary>
        /// 数值框最小值
        /// </summary>
        public decimal MinValue { get; set; }
        /// <summary>
        /// 输入数值框的值
        /// </summary>
        public decimal CheckValue { get; set; }
        /// <summary>
        /// 0:是否符合、1：有无、2：选项
        /// </summary>
        public short ItemStatus { get; set; }
        /// <summary>
        /// 是否必检项
        /// </summary>
        public short IsMustItem { get; set; }
        /// <summary>
        /// 明细项附件ID
        /// </summary>
        public long ItemFileID { get; set; }
    }

    /// <summary>
    /// 计划明细保存
    /// </summary>
    public class QualityPlanDetailE_Save
    {
        /// <summary>
        /// ID
        /// </summary>
        public long ID { get; set; }
        /// <summary>
        /// 前端GUID
        /// </summary>
        public string Guid { get; set; }
        /// <summary>
        /// 是否合格
        /// </summary>
        public short IsPass { get; set; }
        /// <summary>
        /// 检查得分
        /// </summary>
        public decimal CheckScore { get; set; }
        /// <summary>
        /// 检查备注
        /// </summary>
        public string CheckRemark { get; set; }
        /// <summary>
        /// 输入数值框的值
        /// </summary>
        public decimal CheckValue { get; set; }
        /// <summary>
        /// 附件ID
        /// </summary>
        public long FileID { get; set; }
        /// <summary>
        /// 是否整改通知单
        /// </summary>
        public int IsRevise { get; set; }
        /// <summary>
        /// 最后操作人
        /// </summary>
        public long UpdateUserID { get; set; }
        /// <summary>
        /// 更新时间
        /// </summary>
        public DateTime UpdateDate { get; set; }
        /// <summary>
        /// 提交状态
        /// </summary>
        public int IsChecked { get; set; }
        /// <summary>
        /// 缺陷类别
        /// </summary>
        public int ReviseType { get; set; }
        /// <summary>
        /// 整改期限
        /// </summary>
        public DateTime ReviseLimit { get; set; }
        /// <summary>
        /// 整改人
        /// </summary>
        public long ReviseUserID { get; set; }
        /// <summary>
        /// 复查人
        /// </summary>
        public long ReviewUserID { get; set; }
        /// <summary>
        /// 计划ID
        /// </summary>
        public long PlanID { get; set; }
        /// <summary>
        /// 纬度
        /// </summary>
        public string Pointlat { get; set; }
        /// <summary>
        /// 经度
        /// </summary>
        public string Pointlng { get; set; }
        /// <summary>
        /// Mac码
        /// </summary>
        public string UserIDMac { get; set; }
        /// <summary>
        /// 地址
        /// </summary>
        public string AddrStr { get; set; }
        /// <summary>
        /// 定位对象ID
        /// </summary>
        public long LocationID { get; set; }
        /// <summary>
        /// 整改治理方式
        /// </summary>
        public string PlanProblemList { get; set; }
        /// <summary>
        /// 整改期限天数
        /// </summary>
        public int DeadlineDays { get; set; }
        /// <summary>
        /// 是否下发整改单
        /// </summary>
        public int IsImprove { get; set; }
    }
}
