/*
 * Data shapes for fitment inspection: a date key to find plans, and the plan with its check
 * details, both for reading and for saving. It also holds the plan's process log, illegal-fitment
 * records with their list query, follow-up records for reading, saving and deleting, and a
 * team-member row. The read shapes carry display text such as HouseName and UserName. The save
 * shapes leave that text out and hold only IDs, times, statuses and the detail list.
 */
using System;
using System.Collections.Generic;

namespace SydeBex.Entity.Tenement
{
    /// <summary>
    /// 装修巡查计划：按日期取计划ID的条件(Wygl_Tenement_FitmentInspectPlan_GetIDList_PDA)
    /// </summary>
    public class FitmentInspectPlanE_PlanDate
    {
        public long HouseID { get; set; }
        public DateTime PlanDate { get; set; }
        public long OpUserID { get; set; }
    }

    /// <summary>
    /// 装修巡查计划(Wygl_Tenement_FitmentInspectPlan_GetByIDs_PDA 的第一张表)，ItemList 为其检查明细
    /// </summary>
    public class FitmentInspectPlanE
    {
        public long ID { get; set; }
        public long HouseID { get; set; }
        public string HouseName { get; set; }
        public DateTime PlanDate { get; set; }
        public short PlanStatus { get; set; }
        public long OpUserID { get; set; }
        public DateTime OpStartTime { get; set; }
        public DateTime OpEndTime { get; set; }
        /// <summary>
        /// Null until assigned. The read and save plan shapes share the FitmentCheckDetailE element
        /// type, so a list read here can be set on FitmentInspectPlanE_Save unchanged.
        /// </summary>
        public List<FitmentCheckDetailE> ItemList { get; set; }
    }

    /// <summary>
    /// 装修巡查计划的保存：整个实体序列化为XML交给 Wygl_Tenement_FitmentInspectPlan_Save_PDA
    /// </summary>
    public class FitmentInspectPlanE_Save
    {
        public long ID { get; set; }
        public long HouseID { get; set; }
        public long OpUserID { get; set; }
        public DateTime OpStartTime { get; set; }
        public DateTime OpEndTime { get; set; }
        public List<FitmentCheckDetailE> ItemList { get; set; }
    }

    /// <summary>
    /// 装修巡查计划的处理过程(Wygl_Tenement_FitmentInspectPlan_ShowProcessByPlanID)
    /// </summary>
    public class FitmentInspectPlanE_ShowProcess
    {
        public long ID { get; set; }
        public long OpUserID { get; set; }
        public string UserName { get; set; }
        public DateTime OpDate { get; set; }
        public string OpRemark { get; set; }
    }

    /// <summary>
    /// 装修违章(整改)明细(Wygl_Tenement_FitmentIllegal_GetByQuery_PDA/GetOne_PDA)
    /// </summary>
    public class FitmentIllegalE
    {
        public long ID { get; set; }
        public long HouseID { get; set; }
        public string HouseName { get; set; }
        public string ItemContent { get; set; }
        public string UserName { get; set; }
        public DateTime CheckDate { get; set; }
        public int FollowStatus { get; set; }
        /// <summary>
        /// Status is text while FollowStatus is the number. The two are separate members, and
        /// nothing here keeps them in step.
        /// </summary>
        public string Status { get; set; }
    }

    /// <summary>
    /// 装修违章列表的查询条件；HouseID 为字符串，可带多个小区
    /// </summary>
    public class FitmentIllegalE_Requset
    {
        public int PageIndex { get; set; }
        public int PageSize { get; set; }
        public int FollowStatus { get; set; }
        /// <summary>
        /// This HouseID is a string, unlike the long HouseID of the other classes here, so it is
        /// carried as text and not parsed in this class.
        /// </summary>
        public string HouseID { get; set; }
        public long UserID { get; set; }
        public long FitmentCheckDetailID { get; set; }
    }

    /// <summary>
    /// 装修跟进记录(表 Wygl_Tenement_FitmentFollow)
    /// </summary>
    public class FitmentFollowE
    {
        public long ID { get; set; }
        public long FitmentCheckDetailID { get; set; }
        public DateTime FollowDate { get; set; }
        public int FollowStatus { get; set; }
        /// <summary>
        /// FollowStatusStr sits beside the numeric FollowStatus for display; FitmentFollowE_Save
        /// has no such member.
        /// </summary>
        public string FollowStatusStr { get; set; }
        public long FollowUserID { get; set; }
        public string UserName { get; set; }
        public long FileID { get; set; }
        /// <summary>
        /// FileCount is a count kept next to the single FileID; only FileID goes into the save
        /// shape.
        /// </summary>
        public int FileCount { get; set; }
    }

    /// <summary>
    /// 装修跟进记录的保存：序列化为XML交给 Wygl_Tenement_FitmentFollow_Save_PDA
    /// </summary>
    public class FitmentFollowE_Save
    {
        public long ID { get; set; }
        public long FitmentCheckDetailID { get; set; }
        public DateTime FollowDate { get; set; }
        public int FollowStatus { get; set; }
        public long FollowUserID { get; set; }
        /// <summary>
        /// An unset file looks like FileID 0, because a long defaults to 0.
        /// </summary>
        public long FileID { get; set; }
    }

    /// <summary>
    /// 删除跟进记录的请求
    /// </summary>
    public class FitmentFollowE_Requset
    {
        public long FitmentFollowID { get; set; }
    }

    /// <summary>
    /// 装修队人员明细(表 Wygl_Tenement_FitmentTeamDetail，MasterID 指向装修登记)
    /// </summary>
    public class FitmentTeamDetailE
    {
        public long ID { get; set; }
        public long MasterID { get; set; }
    }
}
