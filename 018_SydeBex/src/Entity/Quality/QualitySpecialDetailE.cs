using System;
using System.Collections.Generic;

namespace SydeBex.Entity.Quality
{
    /// <summary>
    /// 特检记录
    /// </summary>
    public class QualitySpecialReviseE
    {
        /// <summary>
        /// Id标识
        /// </summary>
        public long ID { get; set; }

        /// <summary>
        /// 计划ID
        /// </summary>
        public long PlanID { get; set; }

        /// <summary>
        /// 计划的规则
        /// </summary>
        public string SchduleRule { get; set; }

        /// <summary>
        /// 检查项Id
        /// </summary>
        public long CheckContentID { get; set; }

        /// <summary>
        /// 检查项名称
        /// </summary>
        public string CheckContent { get; set; }

        /// <summary>
        /// 检查点ID
        /// </summary>
        public long PointID { get; set; }

        /// <summary>
        /// 检查点名称
        /// </summary>
        public string PointName { get; set; }

        /// <summary>
        /// 设备ID
        /// </summary>
        public long ItemID { get; set; }

        /// <summary>
        /// 设备名称
        /// </summary>
        public string ItemName { get; set; }

        /// <summary>
        /// 检查项设备巡检项目ID
        /// </summary>
        public long ItemFileID { get; set; }

        /// <summary>
        /// 检查人ID
        /// </summary>
        public long CheckUserID { get; set; }

        /// <summary>
        /// 检查人
        /// </summary>
        public string CheckUserName { get; set; }

        /// <summary>
        /// 检查日期
        /// </summary>
        public DateTime CheckDate { get; set; }

        /// <summary>
        /// 文件ID
        /// </summary>
        public long FileID { get; set; }

        /// <summary>
        /// 检查备注
        /// </summary>
        public string CheckRemark { get; set; }

        /// <summary>
        /// 整改状态(0:无需整改，1:未整改，2:已整改)
        /// </summary>
        public int ReviseStatus { get; set; }

        /// <summary>
        /// 整改截止日期
        /// </summary>
        public DateTime ReviseLimit { get; set; }

        /// <summary>
        /// 整改期限天数
        /// </summary>
        public int DeadlineDays { get; set; }

        /// <summary>
        /// 整改人ID
        /// </summary>
        public long ReviseUserID { get; set; }

        /// <summary>
        /// 整改人
        /// </summary>
        public string ReviseUserName { get; set; }

        /// <summary>
        /// 是否延期整改(0:否，1:是)
        /// </summary>
        public int IsDelay { get; set; }

        /// <summary>
        /// 整改日期
        /// </summary>
        public DateTime ReviseDate { get; set; }

        /// <summary>
        /// 整改文件ID
        /// </summary>
        public long ReviseFileID { get; set; }

        /// <summary>
        /// 整改原因
        /// </summary>
        public string ReviseReason { get; set; }

        /// <summary>
        /// 二次原因
        /// </summary>
        public string Revise2ndReason { get; set; }

        /// <summary>
        /// 维修一次原因
        /// </summary>
        public string ReviseReason1 { get; set; }

        /// <summary>
        /// 二次原因
        /// </summary>
        public string Revise2ndReason1 { get; set; }

        /// <summary>
        /// 整改措施
        /// </summary>
        public string ReviseSolution { get; set; }

        /// <summary>
        /// 整改方式
        /// </summary>
        public string ReviseAction { get; set; }

        /// <summary>
        /// 整改备注
        /// </summary>
        public string ReviseRemark { get; set; }

        /// <summary>
        /// 复核状态(0:未复核，1:已复核)
        /// </summary>
        public int ReviewStatus { get; set; }

        /// <summary>
        /// 复核是否通过(0:未通过，1:已通过)
        /// </summary>
        public int IsReviewPass { get; set; }

        /// <summary>
        /// 复核人ID
        /// </summary>
        public long ReviewUserID { get; set; }

        /// <summary>
        /// 复核人
        /// </summary>
        public string ReviewUserName { get; set; }

        /// <summary>
        /// 复核日期
        /// </summary>
        public DateTime ReviewDate { get; set; }

        /// <summary>
        /// 复核文件ID
        /// </summary>
        public long ReviewFileID { get; set; }

        /// <summary>
        /// 复核备注
        /// </summary>
        public string ReviewRemark { get; set; }

        /// <summary>
        /// 特检问题
        /// </summary>
        public string PlanProblemList { get; set; }

        /// <summary>
        /// 特检现象
        /// </summary>
        public string PlanSolutionList { get; set; }

        /// <summary>
        /// 是否可疑(0:否，1:是)
        /// </summary>
        public int IsDoubt { get; set; }

        /// <summary>
        /// 设备编码
        /// </summary>
        public string ItemCode { get; set; }

        /// <summary>
        /// 检查文件数量
        /// </summary>
        public long FileCount { get; set; }

        /// <summary>
        /// 判断照片数量
        /// </summary>
        public long ReviseFileCount { get; set; }


        /// <summary>
        /// 复查照片数量
        /// </summary>
        public long ReviewFileCount { get; set; }


        /// <summary>
        /// 小区ID
        /// </summary>
        public long PrecinctID { get; set; }

        /// <summary>
        /// 楼座名称
        /// </summary>
        public string HouseName { get; set; }


        /// <summary>
        /// 多问题
        /// </summary>
        public List<SpecialPlanDetailProblemListE> SpecialItemProblemList { get; set; }

        /// <summary>
        /// 多现象
        /// </summary>
        public List<SpecialPlanDetailSolutionItemE> SpecialItemSolutionList { get; set; }

        /// <summary>
        /// 地址
        /// </summary>
        public string AddrStr { get; set; }
    }


    /// <summary>
    /// One problem linked to an inspection record. DetailID refers to the ID of the
    /// QualitySpecialReviseE it belongs to, and OrderID sets its position among that record's
    /// problems.
    /// </summary>
    public class SpecialPlanDetailProblemListE
    {
        /// <summary>
        /// 系统ID
        /// </summary>
        public long ID { get; set; }
        /// <summary>
        /// 特检项id
        /// </summary>
        public long CheckContentID { get; set; }
        /// <summary>
        /// 问题Id
        /// </summary>
        public long ProblemID { get; set; }
        /// <summary>
        /// 问题名称
        /// </summary>
        public string ProblemName { get; set; }
        /// <summary>
        /// 排序
        /// </summary>
        public int OrderID { get; set; }
        /// <summary>
        /// 特检记录Id
        /// </summary>
        public long DetailID { get; set; }
    }

    /// <summary>
    /// One symptom linked to an inspection record. DetailID refers to the owning record's ID, and
    /// OrderID sets its position in the list. Unlike the problem entry, it is keyed by ItemID
    /// rather than CheckContentID.
    /// </summary>
    public class SpecialPlanDetailSolutionItemE
    {
        /// <summary>
        /// 系统ID
        /// </summary>
        public long ID { get; set; }
        /// <summary>
        /// 设备项id
        /// </summary>
        public long ItemID { get; set; }
        /// <summary>
        /// 现象名称
        /// </summary>
        public string SolutionName { get; set; }
        /// <summary>
        /// 现象Id
        /// </summary>
        public long SolutionID { get; set; }
        /// <summary>
        /// 排序
        /// </summary>
        public int OrderID { get; set; }
        /// <summary>
        /// 特检记录Id
        /// </summary>
        public long DetailID { get; set; }
    }


    /// <summary>
    /// 特检检查点--请求
    /// </summary>
    public class QualitySpecialPointE_Request
    {
        /// <summary>
        /// 分页条数
        /// </summary>
        public int PageSize { get; set; }

        /// <summary>
        /// 第几页
        /// </summary>
        public int PageIndex { get; set; }

        /// <summary>
        /// 小区id
        /// </summary>
        public long PrecinctID { get; set; }

        /// <summary>
        /// 1特检卡 2特检点
        /// </summary>
        public int PointType { get; set; }

        /// <summary>
        /// 关键字 
        /// </summary>
        public string KeyWord { get; set; }
        /// <summary>
        /// 设备Id
        /// </summary>
        public long ItemID { get; set; }
        /// <summary>
        /// 创建人
        /// </summary>
        public long CreateUserID { get; set; }
        /// <summary>
        /// 巡检对象Id
        /// </summary>
        public long PlanID { get; set; }
        /// <summary>
        /// 检查项Id
        /// </summary>
        public long CheckContentID { get; set; }
    }

    /// <summary>
    /// 特检检查点--响应
    /// </summary>
    public class QualitySpecialPointE
    {
        /// <summary>
        /// Record ID of the inspection point. The device point number is held separately, as a
        /// string, in PointID.
        /// </summary>
        public long ID { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string PointName { get; set; }

        /// <summary>
        /// 小区id
        /// </summary>
        public long PrecinctID { get; set; }

        /// <summary>
        /// 1特检卡 2特检点
        /// </summary>
        public int PointType { get; set; }

        /// <summary>
        /// 1特检卡 2特检点
        /// </summary>
        public string PointTypeName { get; set; }


        /// <summary>
        /// 设备巡检点编号
        /// </summary>
        public string PointID { get; set; }

        /// <summary>
        /// 楼座名称
        /// </summary>
        public string HouseName { get; set; }
        /// <summary>
        /// 是否已关联特检
        /// </summary>
        public int IsRelated { get; set; }

        /// <summary>
        /// 地址
        /// </summary>
        public string PointAddr { get; set; }
    }

    /// <summary>
    /// 添加检查点--请求
    /// </summary>
    public class QualitySpecialPointE_Add
    {
        /// <summary>
        /// ID of the point being added. PointIDs carries further point IDs as one string, and its
        /// separator is fixed by the code that parses it.
        /// </summary>
        public long PointID { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string PointName { get; set; }
        
        /// <summary>
        /// 区域id
        /// </summary>
        public long PrecinctID { get; set; }
        
        /// <summary>
        /// 1特检卡 2特检点
        /// </summary>
        public int PointType { get; set; }

        /// <summary>
        /// 巡检对象Id
        /// </summary>
        public long PlanID { get; set; }

        /// <summary>
        /// 检查项Id
        /// </summary>
        public long CheckContentID { get; set; }

        /// <summary>
        /// 必填  设备Id
        /// </summary>
        public long ItemID { get; set; }
        /// <summary>
        /// 选填检查点
        /// </summary>
        public string PointIDs { get; set; }
    }

    /// <summary>
    /// 特检记录临时数据保存
    /// </summary>
    public class QualitySpecialDetailLog_Save
    {
        /// <summary>
        /// ID of the inspection record being saved temporarily. Type tells whether this save
        /// belongs to the save step (1) or the review step (2).
        /// </summary>
        public long ID { get; set; }

        /// <summary>
        /// Token string kept with the record. Its content and format are set by whoever fills it
        /// in, not by this class.
        /// </summary>
        public string Guid { get; set; }
        /// <summary>
        /// 类型 1保存 2复查
        /// </summary>
        public int Type { get; set; }
    }
}
