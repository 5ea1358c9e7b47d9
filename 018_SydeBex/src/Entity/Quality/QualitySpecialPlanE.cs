using System;
using System.Collections.Generic;

namespace SydeBex.Entity.Quality
{
    /// <summary>
    /// 专项计划
    /// </summary>
    public class QualitySpecialPlanE
    {
        /// <summary>
        /// 计划ID
        /// </summary>
        public long ID { get; set; }
        /// <summary>
        /// 检查完成（0未完成/1已完成）
        /// </summary>
        public int IsChecked { get; set; }
        /// <summary>
        /// 总计划数
        /// </summary>
        public int ItemCount { get; set; }
        /// <summary>
        /// 已检查数
        /// </summary>
        public int CheckCount { get; set; }
        /// <summary>
        /// 不合格数
        /// </summary>
        public int NoPassCount { get; set; }

        /// <summary>
        /// 计划开始时间
        /// </summary>
        public DateTime PlanStartDate { get; set; }

        /// <summary>
        /// 计划结束时间
        /// </summary>
        public DateTime PlanEndDate { get; set; }
        /// <summary>
        /// 计划提交用户
        /// </summary>
        public long PlanUserID { get; set; }
        
        /// <summary>
        /// 检查开始时间
        /// </summary>
        public DateTime CheckStart { get; set; }
            
        /// <summary>
        /// 更新日期
        /// </summary>
        public DateTime UpdateDate { get; set; }

        /// <summary>
        /// 检查结束时间
        /// </summary>
        public DateTime CheckEnd { get; set; }
        /// <summary>
        /// 检查项编号
        /// </summary>
        public string ItemCode { get; set; }
         /// <summary>
        /// 检查项ID
        /// </summary>
        public long ItemID { get; set; }
         /// <summary>
        /// 分类类型 
        /// </summary>
        public int ClassType { get; set; }
        /// <summary>
        /// 检查项名称
        /// </summary>
        public string ItemName { get; set; }
         /// <summary>
        /// 检查类型
        /// </summary>
        public string ClassTypeName { get; set; }
        /// <summary>
        /// 项目编号
        /// </summary>
        public long PrecinctID { get; set; }
         /// <summary>
        /// 项目名称
        /// </summary>
        public string HouseName { get; set; }
        /// <summary>
        /// 检查频率
        /// </summary>
        public int CycleCount { get; set; }

        /// <summary>
        /// 频率类型
        /// 0-按日  
        /// 1- 按月
        /// 2-不循环
        /// </summary>
        public int CycleType { get; set; }
        /// <summary>
        /// 检查周期 具体某一天 
        /// CycleType=1是设置开始日期和结束日期
        /// CycleValue=2 没有设置
        /// </summary>
        public int CycleValue { get; set; }
        /// <summary>
        /// 检查频率名称
        /// </summary>
        public string CycleName { get; set; }
         /// <summary>
        /// 检查间隔
        /// </summary>
        public long CheckInterval { get; set; }

        /// <summary>
        /// 是否上传 【0：未上传，1：已上传】
        /// </summary>
        public int IsUpload { get; set; }

        /// <summary>
        /// 是否延期 【1：延期，0：在期】
        /// </summary>
        public int IsDelay { get; set; }
        /// <summary>
        /// 合格率
        /// </summary>
        public decimal PassRate { get; set; }
        /// <summary>
        /// 覆盖率
        /// </summary>
        public decimal CoverRate { get; set; }
        /// <summary>
        /// 当日被否决数
        /// </summary>
        public int ReviseCount { get; set; }
        /// <summary>
        /// 计划日期
        /// </summary>
        public string SchduleRule { get; set; }

        /// <summary>
        /// 检查点列表
        /// </summary>
        public List<SpecialCheckPointListE> SpecialCheckPointList { get; set; }
        /// <summary>
        /// 检查内容列表
        /// </summary>
        public List<SpecialCheckContentListE> SpecialCheckContentList { get; set; }
        /// <summary>
        /// 问题列表
        /// </summary>
        public List<SpecialItemProblemListE> SpecialItemProblemList { get; set; }
        
    }

    /// <summary>
    ///专项检查计划-检查完成
    /// </summary>
    public class QualitySpecialPlanE_Save
    {
        /// <summary>
        /// 计划ID
        /// </summary>
        public int ID { get; set; }
        /// <summary>
        /// 总计划数
        /// </summary>
        public int ItemCount { get; set; }
        /// <summary>
        /// 已检查数
        /// </summary>
        public int CheckCount { get; set; }
        /// <summary>
        /// 当日被否决数
        /// </summary>
        public int ReviseCount { get; set; }
        /// <summary>
        /// 修改人
        /// </summary>
        public long UpdateUserID { get; set; }
        /// <summary>
        /// 检查完成（0未完成/1已完成）
        /// </summary>
        public short IsChecked { get; set; }
        /// <summary>
        /// 检查开始时间
        /// </summary>
        public DateTime CheckStart { get; set; }

        /// <summary>
        /// 检查结束时间
        /// </summary>
        public DateTime CheckEnd { get; set; }
        /// <summary>
        /// 计划内容集合
        /// </summary>
        public List<QualitySpecialPlanDetailE_Save> PlanDetailList { get; set; }
    }
    /// <summary>
    /// 专项计划查询模型--App下载
    /// </summary>
    public class QualitySpecialPlanE_DownRequest
    {
        /// <summary>
        /// Paging inputs for the app download query. This class has no record count of its own; the
        /// plan total comes back separately in QualitySpecialPlanE_DownCount.PlanCount, so paging
        /// and the count query should use the same PlanDate and CheckUserID filters or the pages
        /// will not add up to the count.
        /// </summary>
        public int PageIndex { get; set; }
        /// <summary>
        /// Page size for the app download. It has no default, so a request that omits it arrives as
        /// 0.
        /// </summary>
        public int PageSize { get; set; }
        /// <summary>
        /// 计划日期
        /// </summary>
        public DateTime PlanDate { get; set; }
        /// <summary>
        /// 人员ID
        /// </summary>
        public long CheckUserID { get; set; }
    }
    /// <summary>
    /// 数量
    /// </summary>
    public class QualitySpecialPlanE_DownCount
    {
        /// <summary>
        /// 计划数量
        /// </summary>
        public int PlanCount { get; set; }
    }
    /// <summary>
    /// 专项计划查询参数
    /// </summary>
    public class QualitySpecialPlan_Request
    {
        /// <summary>
        /// 计划日期
        /// </summary>
        public DateTime PlanDate { get; set; }
        /// <summary>
        /// 检查人ID
        /// </summary>
        public long CheckUserID { get; set; }
        /// <summary>
        /// 项目ID
        /// </summary>
        public long PrecinctID { get; set; }
        /// <summary>
        /// 排序 0 时间降序 1时间升序
        /// </summary>
        public int OrderBy { get; set; }
        /// <summary>
        /// 检查项ID
        /// </summary>
        public long ItemID { get; set; }

        /// <summary>
        /// 检查完成（0未完成/1已完成）
        /// </summary>
        public int IsChecked { get; set; }
        /// <summary>
        /// 是否延期 【1：延期，0：在期】
        /// </summary>
        public int IsDelay { get; set; }
        /// <summary>
        /// 页面大小
        /// </summary>
        public int PageSize { get; set; }
        /// <summary>
        /// 页码
        /// </summary>
        public int PageIndex { get; set; }
        /// <summary>
        /// 分类  自定义分类检查项类型【0：安全，1：环境，2：质量】
        /// </summary>        
        public int ClassType { get; set; }
        /// <summary>
        /// 计划ID
        /// </summary>
        public long ID { get; set; }
        /// <summary>
        /// 日期前
        /// </summary>
        public int DateBefore { get; set; }
        /// <summary>
        /// 日期后
        /// </summary>
        public int DateAfter { get; set; } /// <summary>
        /// 计划ID  0 查询字段
        /// </summary>
        public string IDs { get; set; }
        /// <summary>
        /// 复查状态
        /// </summary>
        public int ReviseStatus { get; set; }
        /// <summary>
        /// 复审状态
        /// </summary>
        public int ReviewStatus { get; set; }
        /// <summary>
        /// 频率 0只能新建未开始
        /// </summary>
        public int CycleType { get; set; }
        /// <summary>
        /// 检查点ID
        /// </summary>
        public string PointIDs { get; set; }
    }
    /// <summary>
    /// 专项检查计划-首页信息
    /// </summary>
    public class QualitySpecialPlanHomePageInfoE
    {
        /// <summary>
        /// 检查完成总数
        /// </summary>
        public int CheckTotalQuantity { get; set; }
        /// <summary>
        /// 复查完成总数
        /// </summary>
        public int ReviseTotalQuantity { get; set; }
        /// <summary>
        /// 复审完成总数
        /// </summary>
        public int ReviewTotalQuantity { get; set; }
        /// <summary>
        /// 检查完成率
        /// </summary>
        public decimal CheckFinishRate { get; set; }
        /// <summary>
        /// 复查完成率
        /// </summary>
        public decimal ReviseFinishRate { get; set; }
        /// <summary>
        /// 复审完成率
        /// </summary>
        public decimal ReviewFinishRate { get; set; }
    }
    /// <summary>
    /// A check point attached to a plan, listed in QualitySpecialPlanE.SpecialCheckPointList. Each
    /// entry carries both ItemID and PlanID, so one point can appear once per item and plan pair.
    /// PointType is an int here but a long in SpecialCheckPointTypeE, so matching a point to its
    /// type needs a conversion between the two. IsExamin is an int flag rather than a bool,
    /// following the 0/1 style of the other flags in these models.
    /// </summary>
    public class SpecialCheckPointListE
    {
        /// <summary>
        /// 检查项ID
        /// </summary>
        public long ItemID { get; set; }
        /// <summary>
        /// 点位类型  1巡逻点 2定位点
        /// </summary>
        public int PointType { get; set; }
        /// <summary>
        /// 是否需要检查内容
        /// </summary>
        public int IsExamin { get; set; }
        /// <summary>
        /// 检查点ID
        /// </summary>
        public long CheckPointID { get; set; }
        /// <summary>
        /// 检查点名称
        /// </summary>
        public string CheckPointName { get; set; }
        /// <summary>
        /// 点位GUID
        /// </summary>
        public string PointGuid { get; set; }
        /// <summary>
        /// 计划ID
        /// </summary>
        public long PlanID { get; set; }
    }
    /// <summary>
    /// 检查点类型
    /// </summary>
    public class SpecialCheckPointTypeE
    {
        //点位类型value
        public string ParamValue { get; set; }
        //点位类型
        public long PointType { get; set; }
        //点位类型name
        public string PointTypeName { get; set; }
        /// <summary>
        /// Ordering value for the point type list. It has the same name and int type as OrderID on
        /// SpecialItemProblemListE. Like the other members of this class, it has no XML summary and
        /// is described only by this comment.
        /// </summary>
        public int OrderID { get; set; }
    }
    /// <summary>
    /// A check content line attached to a plan, listed in
    /// QualitySpecialPlanE.SpecialCheckContentList. ItemID and PlanID together place it under one
    /// check item of one plan. IsMustItem uses 0 for optional and 1 for required, as its summary
    /// states. ItemScore is a decimal weight, so summing or comparing weights avoids floating point
    /// rounding. CheckContentID is the key that SpecialItemProblemListE refers back to.
    /// </summary>
    public class SpecialCheckContentListE
    {/// <summary>
     /// 检查项ID
     /// </summary>
        public long ItemID { get; set; }
        /// <summary>
        /// 检查内容ID
        /// </summary>
        public long CheckContentID { get; set; }
        /// <summary>
        /// 检查内容
        /// </summary>
        public string CheckContent { get; set; }
        /// <summary>
        /// 检查方式
        /// </summary>
        public string CheckMethod { get; set; }
        /// <summary>
        ///快捷检查方式
        /// </summary>
        public string CheckMethodDetail { get; set; }
        /// <summary>
        /// 项目权重
        /// </summary>
        public decimal ItemScore { get; set; }
        /// <summary>
        /// 计划ID
        /// </summary>
        public long PlanID { get; set; }
        /// <summary>
        /// 是否必查 0 不必查 1 必查
        ///     
        /// </summary>
        public int IsMustItem { get; set; }
        /// <summary>
        /// 样板图ID
        /// </summary>
        public long ItemFileID { get; set; }
    }
    /// <summary>
    /// A problem option for a plan, listed in QualitySpecialPlanE.SpecialItemProblemList. ID is
    /// this row's own auto-increment key and is separate from ProblemID. The same ProblemID can
    /// therefore occur in several rows, for example under different CheckContentID values within
    /// one plan. Code that removes duplicates or looks up entries should decide whether to use ID
    /// or the combination of ProblemID, ItemID, CheckContentID and PlanID. OrderID gives the
    /// ordering among these options.
    /// </summary>
    public class SpecialItemProblemListE
    {/// <summary>
     /// 自增ID
     /// </summary>
        public long ID { get; set; }
        /// <summary>
        /// 问题ID
        /// </summary>
        public long ProblemID { get; set; }
        /// <summary>
        /// 检查项ID
        /// </summary>
        public long ItemID { get; set; }

        /// <summary>
        /// 排序
        /// </summary>
        public int OrderID { get; set; }
        /// <summary>
        /// 问题名称
        /// </summary>
        public string ProblemName { get; set; }
        /// <summary>
        /// 计划ID
        /// </summary>
        public long PlanID { get; set; }
        /// <summary>
        /// 检查内容ID
        /// </summary>
        public long CheckContentID { get; set; }
    }
}
