/*
 * Declares plain data-holder classes for quality-control dashboards and mobile audit documents.
 * Each class is a set of get/set properties over private backing fields, with no logic, validation
 * or state shared between classes. The dashboard side pairs small statistic rows (a label plus
 * counts, or a city plus a rate) with three single-property wrapper classes, the last holding an
 * untyped record list. The audit side covers a paged query request, list rows, an add form, a
 * detail view that repeats every add-form field and adds display names, delay and approval data,
 * and per-step action records. Properties can be set in any order, and unset ones keep their type
 * defaults.
 */
using System;
using System.Collections.Generic;
using SydeBex.Entity.TenementAudit;
using SydeBex;
namespace SydeBex.Entity.Quality
{
    /// <summary>
    /// 核心指标质控的核心指标
    /// </summary>
    public class QualityIndicatorE
    {
        /// <summary>
        /// 核心指标名称
        /// </summary>
        private string xField;
        /// <summary>
        /// Stores and returns xField unchanged, with no trimming or null check; a new instance
        /// reads null here.
        /// </summary>
        public string x
        {
            get { return this.xField; }
            set { this.xField = value; }
        }

        /// <summary>
        /// 已完成数
        /// </summary>
        private long yField;
        /// <summary>
        /// Accepts any long, including negatives, and reads 0 until assigned. No total or ratio is
        /// derived from y and s in this class: with y = 8 and s = 2 the object simply holds 8 and
        /// 2.
        /// </summary>
        public long y
        {
            get { return this.yField; }
            set { this.yField = value; }
        }

        /// <summary>
        /// 待整改数
        /// </summary>
        private long sField;
        /// <summary>
        /// Set independently of y, so nothing here keeps the two counts consistent with each other.
        /// </summary>
        public long s
        {
            get { return this.sField; }
            set { this.sField = value; }
        }
    }
    /// <summary>
    /// 核心指标质控的城市
    /// </summary>
    public class QualityCityE
    {
        /// <summary>
        /// 城市
        /// </summary>
        private string cityField;
        /// <summary>
        /// Holds the city label as given; a new instance reads null.
        /// </summary>
        public string city
        {
            get { return this.cityField; }
            set { this.cityField = value; }
        }

        /// <summary>
        /// 完成率
        /// </summary>
        private string rateField;
        /// <summary>
        /// Kept as text, so this type does no parsing, arithmetic or range check on the rate.
        /// Whatever string is assigned, formatted or not, is returned unchanged.
        /// </summary>
        public string rate
        {
            get { return this.rateField; }
            set { this.rateField = value; }
        }
    }
    /// <summary>
    /// 任务超时统计
    /// </summary>
    public class TaskExpiredE
    {
        /// <summary>
        /// 任务名称
        /// </summary>
        private string xField;
        /// <summary>
        /// Has the same x/y shape as QualityIndicatorE but lacks the s count. The classes are
        /// unrelated types, so moving data between them means copying each property.
        /// </summary>
        public string x
        {
            get { return this.xField; }
            set { this.xField = value; }
        }

        /// <summary>
        /// 超时数
        /// </summary>
        private long yField;
        /// <summary>
        /// Reads 0 until assigned, so an unset count cannot be told apart from a real zero.
        /// </summary>
        public long y
        {
            get { return this.yField; }
            set { this.yField = value; }
        }
    }
    /// <summary>
    /// 大项任务完成情况分析
    /// </summary>
    public class MajorTaskFinishE
    {
        /// <summary>
        /// 大项任务
        /// </summary>
        private string xField;
        /// <summary>
        /// Has the same three members with the same types as QualityIndicatorE. It is still a
        /// separate type, so an instance of one cannot stand in for the other without copying x, y
        /// and s one by one.
        /// </summary>
        public string x
        {
            get { return this.xField; }
            set { this.xField = value; }
        }

        /// <summary>
        /// 已完成数
        /// </summary>
        private long yField;
        /// <summary>
        /// Any long is accepted, negatives included; the default is 0.
        /// </summary>
        public long y
        {
            get { return this.yField; }
            set { this.yField = value; }
        }

        /// <summary>
        /// 待整改数
        /// </summary>
        private long sField;
        /// <summary>
        /// Assigned separately from y; no sum of the two is kept.
        /// </summary>
        public long s
        {
            get { return this.sField; }
            set { this.sField = value; }
        }
    }
    /// <summary>
    /// 大屏数据回传
    /// </summary>
    public class RsponseLargeScreen
    {
        private RsponsePackage Response1;

        /// <summary>
        /// Exposes Response1 with no check on assignment. Before any set it holds its type's
        /// default.
        /// </summary>
        public RsponsePackage Response
        {
            get { return Response1; }
            set { Response1 = value; }
        }
    }
    /// <summary>
    /// 大屏数据回传
    /// </summary>
    public class RsponsePackageLargeScreen
    {
        #region 自有字段
        private ResponseData Data1;
        #endregion

        /// <summary>
        /// Exposes Data1 with no check on assignment. Before any set it holds its type's default.
        /// </summary>
        public ResponseData Data
        {
            get { return Data1; }
            set { Data1 = value; }
        }
    }
    /// <summary>
    /// 大屏数据回传
    /// </summary>
    public class ResponseDataLargeScreen
    {
        #region 自有字段

        private List<object> Record1;
        #endregion
        /// <summary>
        /// Typed as List&lt;object&gt;, so any mix of element types can be stored, and readers must
        /// test each element's runtime type. The list is null on a new instance, so calling Add
        /// before assigning a list throws NullReferenceException.
        /// </summary>
        public List<object> Record
        {
            get { return Record1; }
            set { Record1 = value; }
        }
    }
    public class QualityMobileAuditE
    {

    }

    /// <summary>
    /// Carries paging, user, id and filter values in one object. Unset filters keep their defaults
    /// (0, null, DateTime.MinValue), so nothing in this type marks which filters a caller actually
    /// supplied.
    /// </summary>
    public class QualityMobileAudit_RequstE
    {
        /// <summary>
        /// 页码
        /// </summary>
        private int PageIndex1;
        /// <summary>
        /// No range check: zero or negative page numbers are stored as given. Whether the first
        /// page is 0 or 1 is not fixed by this type.
        /// </summary>
        public int PageIndex
        {
            get { return this.PageIndex1; }
            set { this.PageIndex1 = value; }
        }
        /// <summary>
        /// 每页显示行数
        /// </summary>
        private int PageSize1;
        /// <summary>
        /// Also unchecked. A PageSize of 0 is stored as 0, the same as leaving it unset.
        /// </summary>
        public int PageSize
        {
            get { return this.PageSize1; }
            set { this.PageSize1 = value; }
        }
        /// <summary>
        /// 用户ID
        /// </summary>
        private long UserID1;
        /// <summary>
        /// Reads 0 until assigned.
        /// </summary>
        public long UserID
        {
            get { return this.UserID1; }
            set { this.UserID1 = value; }
        }
        /// <summary>
        /// ID
        /// </summary>
        private long ID1;
        /// <summary>
        /// Stands apart from IDs. Both can be set at once, and nothing here decides which one wins.
        /// </summary>
        public long ID
        {
            get { return this.ID1; }
            set { this.ID1 = value; }
        }
        /// <summary>
        /// IDs
        /// </summary>
        private string IDs1;
        /// <summary>
        /// Stored as raw text with no splitting or parsing. Any list format is left to the code
        /// that reads it.
        /// </summary>
        public string IDs
        {
            get { return this.IDs1; }
            set { this.IDs1 = value; }
        }
        /// <summary>
        /// 模块类型（1=我发起的，2=我协同的，3=我的接待列表）
        /// </summary>
        private int MenuKind1;
        /// <summary>
        /// Any int is accepted. The default 0 matches none of the documented values 1, 2 or 3, so
        /// an unset request carries a kind outside that set.
        /// </summary>
        public int MenuKind
        {
            get { return this.MenuKind1; }
            set { this.MenuKind1 = value; }
        }
        /// <summary>
        /// 被检查部门ID（AuditObjectDepartmentID）
        /// </summary>
        private string AuditObjectDepartmentID1;
        /// <summary>
        /// Department identifiers are kept as strings here, while user and document IDs in this
        /// class are longs.
        /// </summary>
        public string AuditObjectDepartmentID
        {
            get { return this.AuditObjectDepartmentID1; }
            set { this.AuditObjectDepartmentID1 = value; }
        }
        /// <summary>
        /// 检查项目（AuditKind）
        /// </summary>
        private int AuditKind1;
        /// <summary>
        /// Like the other type codes below, this is a bare int that defaults to 0, with no mapping
        /// to names in this class.
        /// </summary>
        public int AuditKind
        {
            get { return this.AuditKind1; }
            set { this.AuditKind1 = value; }
        }
        /// <summary>
        /// 问题等级
        /// </summary>
        private int ProblemLevel1;
        public int ProblemLevel
        {
            get { return this.ProblemLevel1; }
            set { this.ProblemLevel1 = value; }
        }
        /// <summary>
        /// 改进建议类型
        /// </summary>
        private int AuditSuggestionType1;
        public int AuditSuggestionType
        {
            get { return this.AuditSuggestionType1; }
            set { this.AuditSuggestionType1 = value; }
        }
        /// <summary>
        /// 整改措施类型
        /// </summary>
        private int MeasureType1;
        public int MeasureType
        {
            get { return this.MeasureType1; }
            set { this.MeasureType1 = value; }
        }
        /// <summary>
        /// 计划日期（开始）
        /// </summary>
        private DateTime PlanDateBegin1;
        /// <summary>
        /// Defaults to DateTime.MinValue, which cannot be told apart from a deliberately assigned
        /// minimum date.
        /// </summary>
        public DateTime PlanDateBegin
        {
            get { return this.PlanDateBegin1; }
            set { this.PlanDateBegin1 = value; }
        }
        /// <summary>
        /// 计划日期（结束）
        /// </summary>
        private DateTime PlanDateEnd1;
        /// <summary>
        /// No check that PlanDateEnd is on or after PlanDateBegin; a reversed pair is stored as
        /// given.
        /// </summary>
        public DateTime PlanDateEnd
        {
            get { return this.PlanDateEnd1; }
            set { this.PlanDateEnd1 = value; }
        }
        /// <summary>
        /// 关键词查询
        /// </summary>
        private string KeyWord1;
        /// <summary>
        /// Null until set and returned exactly as assigned, with no trimming or case change.
        /// </summary>
        public string KeyWord
        {
            get { return this.KeyWord1; }
            set { this.KeyWord1 = value; }
        }
    }
    /// <summary>
    /// 模块信息
    /// </summary>
    public class MobileAuditPageViewE
    {
        /// <summary>
        /// 菜单名称
        /// </summary>
        private string MenuName1;
        /// <summary>
        /// Pairs a menu label with a row count, each set separately.
        /// </summary>
        public string MenuName
        {
            get { return this.MenuName1; }
            set { this.MenuName1 = value; }
        }
        /// <summary>
        /// 行数
        /// </summary>
        private int RecordCount1;
        /// <summary>
        /// A plain int, not tied to any list in this class, so it reflects only what the caller
        /// assigned.
        /// </summary>
        public int RecordCount
        {
            get { return this.RecordCount1; }
            set { this.RecordCount1 = value; }
        }
    }
    /// <summary>
    /// 获取单据实体
    /// </summary>
    public class MobileAuditListE
    {
        /// <summary>
        /// 检查项目
        /// </summary>
        private string AuditItem1;
        /// <summary>
        /// One list row. Its members match MobileAuditDetailE by name and type except IsDelay,
        /// which only this class has; a row can be filled from a detail object by copying each
        /// matching property.
        /// </summary>
        public string AuditItem
        {
            get { return this.AuditItem1; }
            set { this.AuditItem1 = value; }
        }
        /// <summary>
        /// 单据编号
        /// </summary>
        private string DocNumber1;
        public string DocNumber
        {
            get { return this.DocNumber1; }
            set { this.DocNumber1 = value; }
        }
        /// <summary>
        /// 整改负责人
        /// </summary>
        private string CorrectionUserName1;
        public string CorrectionUserName
        {
            get { return this.CorrectionUserName1; }
            set { this.CorrectionUserName1 = value; }
        }
        /// <summary>
        /// 整改负责人id
        /// </summary>
        private long CorrectionUserID1;
        /// <summary>
        /// Set independently of CorrectionUserName, so nothing here keeps the id and the name
        /// referring to the same person.
        /// </summary>
        public long CorrectionUserID
        {
            get { return this.CorrectionUserID1; }
            set { this.CorrectionUserID1 = value; }
        }
        /// <summary>
        /// 计划完成日期
        /// </summary>
        private DateTime CorrectionPlanDate1;
        /// <summary>
        /// Reads DateTime.MinValue until assigned.
        /// </summary>
        public DateTime CorrectionPlanDate
        {
            get { return this.CorrectionPlanDate1; }
            set { this.CorrectionPlanDate1 = value; }
        }
        /// <summary>
        /// 被检查部门
        /// </summary>
        private string AuditObjectDepartmentName1;
        public string AuditObjectDepartmentName
        {
            get { return this.AuditObjectDepartmentName1; }
            set { this.AuditObjectDepartmentName1 = value; }
        }
        /// <summary>
        /// 问题描述
        /// </summary>
        private string AuditProblem1;
        public string AuditProblem
        {
            get { return this.AuditProblem1; }
            set { this.AuditProblem1 = value; }
        }
        /// <summary>
        /// 当前状态名称
        /// </summary> 
        private string AuditStatusName1;
        /// <summary>
        /// Held alongside AuditStatus, and neither value is derived from the other.
        /// </summary>
        public string AuditStatusName
        {
            get { return this.AuditStatusName1; }
            set { this.AuditStatusName1 = value; }
        }
        /// <summary>
        /// 当前状态
        /// </summary> 
        private int AuditStatus1;
        /// <summary>
        /// Bare int status code; the matching text lives in AuditStatusName and must be kept in
        /// step by whoever sets both.
        /// </summary>
        public int AuditStatus
        {
            get { return this.AuditStatus1; }
            set { this.AuditStatus1 = value; }
        }
        /// <summary>
        /// 是否延期申请（1=是）
        /// </summary>
        private int IsDelay1;
        /// <summary>
        /// Any int is accepted. Only 1 has a documented meaning, and the default is 0.
        /// </summary>
        public int IsDelay
        {
            get { return this.IsDelay1; }
            set { this.IsDelay1 = value; }
        }
        /// <summary>
        /// 是否废弃单据（1=是）
        /// </summary>
        private int IsTemp1;
        /// <summary>
        /// Same convention as IsDelay: an int flag with a default of 0 and no range check.
        /// </summary>
        public int IsTemp
        {
            get { return this.IsTemp1; }
            set { this.IsTemp1 = value; }
        }

        /// <summary>
        /// ID
        /// </summary>
        private long ID1;
        /// <summary>
        /// Reads 0 until assigned.
        /// </summary>
        public long ID
        {
            get { return this.ID1; }
            set { this.ID1 = value; }
        }
    }
    /// <summary>
    /// Input shape for creating a document. Every member here also exists in MobileAuditDetailE
    /// with the same name and type, so copying into a detail object is a one-to-one, name-by-name
    /// assignment. The display-name, file, delay and approval fields exist only on the detail side.
    /// </summary>
    public class MobileAuditAddE
    {
        /// <summary>
        /// 被检查部门ID
        /// </summary>
        private string AuditObjectDepartmentID1;
        /// <summary>
        /// Text identifier, matching the string-typed department id used in the request class.
        /// </summary>
        public string AuditObjectDepartmentID
        {
            get { return this.AuditObjectDepartmentID1; }
            set { this.AuditObjectDepartmentID1 = value; }
        }
        /// <summary>
        /// 整改负责人的用户ID
        /// </summary>
        private long CorrectionUserID1;
        /// <summary>
        /// Like the other user IDs below, this is a long that reads 0 until assigned.
        /// </summary>
        public long CorrectionUserID
        {
            get { return this.CorrectionUserID1; }
            set { this.CorrectionUserID1 = value; }
        }
        /// <summary>
        /// 审核领导用户ID
        /// </summary>
        private long AuditLeaderUserID1;
        public long AuditLeaderUserID
        {
            get { return this.AuditLeaderUserID1; }
            set { this.AuditLeaderUserID1 = value; }
        }
        /// <summary>
        /// 稽核员用户ID
        /// </summary>
        private long AuditUserID1;
        public long AuditUserID
        {
            get { return this.AuditUserID1; }
            set { this.AuditUserID1 = value; }
        }
        /// <summary>
        /// 单据编号
        /// </summary>
        private string DocNumber1;
        public string DocNumber
        {
            get { return this.DocNumber1; }
            set { this.DocNumber1 = value; }
        }
        /// <summary>
        /// 检查项目
        /// </summary>
        private string AuditItem1;
        public string AuditItem
        {
            get { return this.AuditItem1; }
            set { this.AuditItem1 = value; }
        }
        /// <summary>
        /// 问题级别
        /// </summary>
        private int AuditKind1;
        /// <summary>
        /// Same name and int type as AuditKind in the request and detail classes.
        /// </summary>
        public int AuditKind
        {
            get { return this.AuditKind1; }
            set { this.AuditKind1 = value; }
        }
        /// <summary>
        /// 问题等级
        /// </summary>
        private int ProblemLevel1;
        public int ProblemLevel
        {
            get { return this.ProblemLevel1; }
            set { this.ProblemLevel1 = value; }
        }
        /// <summary>
        /// 问题描述
        /// </summary>
        private string AuditProblem1;
        public string AuditProblem
        {
            get { return this.AuditProblem1; }
            set { this.AuditProblem1 = value; }
        }
        /// <summary>
        /// 问题建议类型
        /// </summary>
        private int AuditSuggestionType1;
        public int AuditSuggestionType
        {
            get { return this.AuditSuggestionType1; }
            set { this.AuditSuggestionType1 = value; }
        }
        /// <summary>
        /// 整改类型
        /// </summary>
        private int MeasureType1;
        public int MeasureType
        {
            get { return this.MeasureType1; }
            set { this.MeasureType1 = value; }
        }
        /// <summary>
        /// 计划完成日期
        /// </summary>
        private DateTime CorrectionPlanDate1;
        /// <summary>
        /// Defaults to DateTime.MinValue. No ordering against CreateAuditDate is enforced.
        /// </summary>
        public DateTime CorrectionPlanDate
        {
            get { return this.CorrectionPlanDate1; }
            set { this.CorrectionPlanDate1 = value; }
        }
        /// <summary>
        /// 质量改进措施建议
        /// </summary>
        private string AuditSuggestion1;
        public string AuditSuggestion
        {
            get { return this.AuditSuggestion1; }
            set { this.AuditSuggestion1 = value; }
        }
        /// <summary>
        /// 稽核日期
        /// </summary>
        private DateTime CreateAuditDate1;
        /// <summary>
        /// Set by the caller; this class does not stamp the current time.
        /// </summary>
        public DateTime CreateAuditDate
        {
            get { return this.CreateAuditDate1; }
            set { this.CreateAuditDate1 = value; }
        }
        /// <summary>
        /// 是否废弃单据（1=是）
        /// </summary>
        private int IsTemp1;
        /// <summary>
        /// An int flag where only 1 is documented; it defaults to 0.
        /// </summary>
        public int IsTemp
        {
            get { return this.IsTemp1; }
            set { this.IsTemp1 = value; }
        }



        /// <summary>
        /// ID
        /// </summary>
        private long ID1;

        /// <summary>
        /// 交付物
        /// </summary>
        private string Deliverables1;
        /// <summary>
        /// Separate from CorrectionFinishDelivery on the detail side; the two strings are never
        /// linked here.
        /// </summary>
        public string Deliverables
        {
            get { return this.Deliverables1; }
            set { this.Deliverables1 = value; }
        }
        /// <summary>
        /// Backed by ID1, which is declared above Deliverables. Declaration order has no effect on
        /// how the property reads or writes.
        /// </summary>
        public long ID
        {
            get { return this.ID1; }
            set { this.ID1 = value; }
        }
     
    }
    /// <summary>
    /// 根据ID获取存储实体
    /// </summary>
    public class MobileAuditDetailE
    {
        /// <summary>
        /// 被检查部门ID
        /// </summary>
        private string AuditObjectDepartmentID1;
        /// <summary>
        /// Full view of one document. It holds every MobileAuditAddE member and adds names for each
        /// id and type code, file ids, the department opinion, delay data, the evaluation result,
        /// completion text, status and approval remarks.
        /// </summary>
        public string AuditObjectDepartmentID
        {
            get { return this.AuditObjectDepartmentID1; }
            set { this.AuditObjectDepartmentID1 = value; }
        }
        /// <summary>
        /// 整改负责人的用户ID
        /// </summary>
        private long CorrectionUserID1;
        public long CorrectionUserID
        {
            get { return this.CorrectionUserID1; }
            set { this.CorrectionUserID1 = value; }
        }
        /// <summary>
        /// 审核领导用户ID
        /// </summary>
        private long AuditLeaderUserID1;
        public long AuditLeaderUserID
        {
            get { return this.AuditLeaderUserID1; }
            set { this.AuditLeaderUserID1 = value; }
        }
        /// <summary>
        /// 稽核员用户ID
        /// </summary>
        private long AuditUserID1;
        public long AuditUserID
        {
            get { return this.AuditUserID1; }
            set { this.AuditUserID1 = value; }
        }
        /// <summary>
        /// 单据编号
        /// </summary>
        private string DocNumber1;
        public string DocNumber
        {
            get { return this.DocNumber1; }
            set { this.DocNumber1 = value; }
        }
        /// <summary>
        /// 检查项目
        /// </summary>
        private string AuditItem1;
        public string AuditItem
        {
            get { return this.AuditItem1; }
            set { this.AuditItem1 = value; }
        }
        /// <summary>
        /// 问题级别
        /// </summary>
        private int AuditKind1;
        /// <summary>
        /// Stored separately from AuditKindName. The same holds for ProblemLevel,
        /// AuditSuggestionType and MeasureType against their *Name counterparts below, so a code
        /// and its name can disagree if only one is set.
        /// </summary>
        public int AuditKind
        {
            get { return this.AuditKind1; }
            set { this.AuditKind1 = value; }
        }
        /// <summary>
        /// 问题等级
        /// </summary>
        private int ProblemLevel1;
        public int ProblemLevel
        {
            get { return this.ProblemLevel1; }
            set { this.ProblemLevel1 = value; }
        }
        /// <summary>
        /// 问题描述
        /// </summary>
        private string AuditProblem1;
        public string AuditProblem
        {
            get { return this.AuditProblem1; }
            set { this.AuditProblem1 = value; }
        }
        /// <summary>
        /// 问题建议类型
        /// </summary>
        private int AuditSuggestionType1;
        public int AuditSuggestionType
        {
            get { return this.AuditSuggestionType1; }
            set { this.AuditSuggestionType1 = value; }
        }
        /// <summary>
        /// 整改类型
        /// </summary>
        private int MeasureType1;
        public int MeasureType
        {
            get { return this.MeasureType1; }
            set { this.MeasureType1 = value; }
        }
        /// <summary>
        /// 计划完成日期
        /// </summary>
        private DateTime CorrectionPlanDate1;
        public DateTime CorrectionPlanDate
        {
            get { return this.CorrectionPlanDate1; }
            set { this.CorrectionPlanDate1 = value; }
        }
        /// <summary>
        /// 质量改进措施建议
        /// </summary>
        private string AuditSuggestion1;
        public string AuditSuggestion
        {
            get { return this.AuditSuggestion1; }
            set { this.AuditSuggestion1 = value; }
        }
        /// <summary>
        /// 稽核日期
        /// </summary>
        private DateTime CreateAuditDate1;
        public DateTime CreateAuditDate
        {
            get { return this.CreateAuditDate1; }
            set { this.CreateAuditDate1 = value; }
        }
        /// <summary>
        /// 是否废弃单据（1=是）
        /// </summary>
        private int IsTemp1;
        public int IsTemp
        {
            get { return this.IsTemp1; }
            set { this.IsTemp1 = value; }
        }



        /// <summary>
        /// ID
        /// </summary>
        private long ID1;
        /// <summary>
        /// Reads 0 until assigned.
        /// </summary>
        public long ID
        {
            get { return this.ID1; }
            set { this.ID1 = value; }
        }

        /// <summary>
        /// 被检查部门名称
        /// </summary>
        private string AuditObjectDepartmentName1;
        /// <summary>
        /// Name counterpart of AuditObjectDepartmentID. It is not looked up from the id here.
        /// </summary>
        public string AuditObjectDepartmentName
        {
            get { return this.AuditObjectDepartmentName1; }
            set { this.AuditObjectDepartmentName1 = value; }
        }
        /// <summary>
        /// 整改负责人的姓名
        /// </summary>
        private string CorrectionUserName1;
        /// <summary>
        /// Assigned independently of CorrectionUserID.
        /// </summary>
        public string CorrectionUserName
        {
            get { return this.CorrectionUserName1; }
            set { this.CorrectionUserName1 = value; }
        }
        /// <summary>
        /// 审核领导姓名
        /// </summary>
        private string AuditLeaderUserName1;
        public string AuditLeaderUserName
        {
            get { return this.AuditLeaderUserName1; }
            set { this.AuditLeaderUserName1 = value; }
        }
        /// <summary>
        /// 稽核员姓名
        /// </summary>
        private string AuditUserName1;
        public string AuditUserName
        {
            get { return this.AuditUserName1; }
            set { this.AuditUserName1 = value; }
        }
        /// <summary>
        /// 事件级别名称
        /// </summary>
        private string AuditKindName1;
        /// <summary>
        /// Text shown for AuditKind. Nothing here fills it from the code.
        /// </summary>
        public string AuditKindName
        {
            get { return this.AuditKindName1; }
            set { this.AuditKindName1 = value; }
        }
        /// <summary>
        /// 问题等级名称
        /// </summary>
        private string ProblemLevelName1;
        public string ProblemLevelName
        {
            get { return this.ProblemLevelName1; }
            set { this.ProblemLevelName1 = value; }
        }
        /// <summary>
        /// 改进建议类型名称
        /// </summary>
        private string AuditSuggestionTypeName1;
        public string AuditSuggestionTypeName
        {
            get { return this.AuditSuggestionTypeName1; }
            set { this.AuditSuggestionTypeName1 = value; }
        }
        /// <summary>
        /// 整改措施类型名称
        /// </summary>
        private string MeasureTypeName1;
        public string MeasureTypeName
        {
            get { return this.MeasureTypeName1; }
            set { this.MeasureTypeName1 = value; }
        }
        /// <summary>
        /// 整改完成文件ID
        /// </summary>
        private long CorrectionFinishFileID1;
        /// <summary>
        /// A long that reads 0 until assigned, the same as AuditProblemFileID.
        /// </summary>
        public long CorrectionFinishFileID
        {
            get { return this.CorrectionFinishFileID1; }
            set { this.CorrectionFinishFileID1 = value; }
        }
        /// <summary>
        /// 稽核文件ID
        /// </summary>
        private long AuditProblemFileID1;
        public long AuditProblemFileID
        {
            get { return this.AuditProblemFileID1; }
            set { this.AuditProblemFileID1 = value; }
        }
        /// <summary>
        /// 被检查部门意见
        /// </summary>
        private string AuditedBodyOpinion1;
        /// <summary>
        /// Free text stored as given; null on a new instance.
        /// </summary>
        public string AuditedBodyOpinion
        {
            get { return this.AuditedBodyOpinion1; }
            set { this.AuditedBodyOpinion1 = value; }
        }
        /// <summary>
        /// 延期天数
        /// </summary>
        private int DelayDays1;
        /// <summary>
        /// Any int is accepted, negatives included. It does not change CorrectionPlanDate: with
        /// DelayDays = 5, the plan date keeps whatever value was assigned.
        /// </summary>
        public int DelayDays
        {
            get { return this.DelayDays1; }
            set { this.DelayDays1 = value; }
        }
        /// <summary>
        /// 延期原因
        /// </summary>
        private string DelayReason1;
        /// <summary>
        /// Kept apart from DelayDays, so a reason can exist with zero days or the other way round.
        /// </summary>
        public string DelayReason
        {
            get { return this.DelayReason1; }
            set { this.DelayReason1 = value; }
        }
        /// <summary>
        /// 评价是否通过
        /// </summary>
        private int IsPass1;
        /// <summary>
        /// Int flag; this class does not define which values mean pass or fail.
        /// </summary>
        public int IsPass
        {
            get { return this.IsPass1; }
            set { this.IsPass1 = value; }
        }
        /// <summary>
        /// 整改完成情况
        /// </summary>
        private string CorrectionFinishRemark1;
        public string CorrectionFinishRemark
        {
            get { return this.CorrectionFinishRemark1; }
            set { this.CorrectionFinishRemark1 = value; }
        }
        /// <summary>
        /// 交付物
        /// </summary>
        private string CorrectionFinishDelivery1;
        /// <summary>
        /// Distinct from Deliverables further down. Both strings can hold different values on the
        /// same object.
        /// </summary>
        public string CorrectionFinishDelivery
        {
            get { return this.CorrectionFinishDelivery1; }
            set { this.CorrectionFinishDelivery1 = value; }
        }
        /// <summary>
        /// 当前状态名称
        /// </summary>
        private string AuditStatusName1;
        public string AuditStatusName
        {
            get { return this.AuditStatusName1; }
            set { this.AuditStatusName1 = value; }
        }
        /// <summary>
        /// 当前状态
        /// </summary>
        private int AuditStatus1;
        /// <summary>
        /// Status code paired with AuditStatusName above; the two are set separately.
        /// </summary>
        public int AuditStatus
        {
            get { return this.AuditStatus1; }
            set { this.AuditStatus1 = value; }
        }


        /// <summary>
        /// 创建单据的时候所添加的注释
        /// </summary>
        private string CreateAuditRemark1;
        /// <summary>
        /// Stored separately from the two approval remarks that follow. Each is null until
        /// assigned.
        /// </summary>
        public string CreateAuditRemark
        {
            get { return this.CreateAuditRemark1; }
            set { this.CreateAuditRemark1 = value; }
        }
        /// <summary>
        /// 质量评价专员初审领导审批的时候的时候所添加的注释
        /// </summary>
        private string Evaluate1ApprovalRemark1;
        /// <summary>
        /// Independent of Evaluate2ApprovalRemark; setting one leaves the other untouched.
        /// </summary>
        public string Evaluate1ApprovalRemark
        {
            get { return this.Evaluate1ApprovalRemark1; }
            set { this.Evaluate1ApprovalRemark1 = value; }
        }
        /// <summary>
        /// 质量评价专员终审领导审批的时候的时候所添加的注释
        /// </summary>
        private string Evaluate2ApprovalRemark1;
        public string Evaluate2ApprovalRemark
        {
            get { return this.Evaluate2ApprovalRemark1; }
            set { this.Evaluate2ApprovalRemark1 = value; }
        }
        /// <summary>
        /// 交付物
        /// </summary>
        private string Deliverables1;
        /// <summary>
        /// Same name and type as MobileAuditAddE.Deliverables, which allows direct copying between
        /// the two.
        /// </summary>
        public string Deliverables
        {
            get { return this.Deliverables1; }
            set { this.Deliverables1 = value; }
        }

    }
    /// <summary>
    /// 审批单据用到的东西
    /// </summary>
    public class MobileAuditStepE
    {
        /// <summary>
        /// 序号
        /// </summary>
        private long ID1;
        /// <summary>
        /// One action record for a document. AuditID ties it to that document's ID, but nothing
        /// here enforces that the referenced document exists.
        /// </summary>
        public long ID
        {
            get { return this.ID1; }
            set { this.ID1 = value; }
        }
        /// <summary>
        /// 单据Id
        /// </summary>
        private long AuditID1;
        /// <summary>
        /// Several step objects can carry the same AuditID; this class places no limit on that.
        /// </summary>
        public long AuditID
        {
            get { return this.AuditID1; }
            set { this.AuditID1 = value; }
        }
        /// <summary>
        /// 操作者
        /// </summary>
        private string ActionUserName1;
        public string ActionUserName
        {
            get { return this.ActionUserName1; }
            set { this.ActionUserName1 = value; }
        }
        /// <summary>
        /// 操作留言
        /// </summary>
        private string ActionRemark1;
        /// <summary>
        /// Free text, null until set.
        /// </summary>
        public string ActionRemark
        {
            get { return this.ActionRemark1; }
            set { this.ActionRemark1 = value; }
        }
        /// <summary>
        /// 操作时间
        /// </summary>
        private DateTime ActionDate1;
        /// <summary>
        /// The only time value on a step, so any ordering of steps must rely on it. It reads
        /// DateTime.MinValue until assigned.
        /// </summary>
        public DateTime ActionDate
        {
            get { return this.ActionDate1; }
            set { this.ActionDate1 = value; }
        }
        /// <summary>
        /// 操作人当时岗位
        /// </summary>
        private string ActionUserPosition1;
        /// <summary>
        /// Plain text held on the step itself, with no link to any user record.
        /// </summary>
        public string ActionUserPosition
        {
            get { return this.ActionUserPosition1; }
            set { this.ActionUserPosition1 = value; }
        }
    }
}
