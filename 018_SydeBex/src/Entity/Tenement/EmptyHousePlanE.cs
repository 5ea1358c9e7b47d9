/*
 * Three shapes of one empty-house plan: the date key for looking it up, the full plan as it is
 * read, and the smaller subset sent for saving. The save shape has no HouseName, PlanDate or
 * PlanStatus, so those can't be written from it. Both plan shapes carry their check items as a
 * list that stays null until it is assigned.
 */
using System;
using System.Collections.Generic;

namespace SydeBex.Entity.Tenement
{
    /// <summary>
    /// 空房进场计划：按日期取计划ID的条件(Wygl_Tenement_EmptyHouseItemInspectPlan_GetIDList_PDA)
    /// </summary>
    public class EmptyHousePlanE_PlanDate
    {
        public long HouseID { get; set; }
        public DateTime PlanDate { get; set; }
        public long OpUserID { get; set; }
    }

    /// <summary>
    /// 空房进场计划，ItemList 为其检查项
    /// </summary>
    public class EmptyHousePlanE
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
        /// An unassigned list is null, not empty, so readers must handle both cases.
        /// </summary>
        public List<EmptyHouseCheckItemE> ItemList { get; set; }
    }

    /// <summary>
    /// 空房进场计划的保存：序列化为XML交给 Wygl_Tenement_EmptyHouseItemInspectPlan_Save_PDA
    /// </summary>
    public class EmptyHousePlanE_Save
    {
        public long ID { get; set; }
        public long HouseID { get; set; }
        public long OpUserID { get; set; }
        public DateTime OpStartTime { get; set; }
        public DateTime OpEndTime { get; set; }
        public List<EmptyHouseCheckItemE> ItemList { get; set; }
    }
}
