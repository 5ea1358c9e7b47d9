/*
 * Three shapes of one parking inspection plan, laid out like the empty-house plan classes: a date
 * key for finding plan IDs, the full plan as it is read, and the smaller shape sent for saving.
 * The save shape has no HouseName, PlanDate or PlanStatus.
 */
using System;
using System.Collections.Generic;

namespace SydeBex.Entity.Tenement
{
    /// <summary>
    /// 车位巡查计划：按日期取计划ID的条件(Wygl_Tenement_ParkingInspectPlan_GetIDList_PDA)
    /// </summary>
    public class ParkingPlanE_PlanDate
    {
        public long HouseID { get; set; }
        public DateTime PlanDate { get; set; }
        public long OpUserID { get; set; }
    }

    /// <summary>
    /// 车位巡查计划，ItemList 为其检查项
    /// </summary>
    public class ParkingPlanE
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
        /// ParkingPlanE_Save uses the same ParkingCheckItemE element type, so an item list that was
        /// read can be reassigned for saving as it is.
        /// </summary>
        public List<ParkingCheckItemE> ItemList { get; set; }
    }

    /// <summary>
    /// 车位巡查计划的保存：序列化为XML交给 Wygl_Tenement_ParkingItemInspectPlan_Save_PDA
    /// </summary>
    public class ParkingPlanE_Save
    {
        public long ID { get; set; }
        public long HouseID { get; set; }
        public long OpUserID { get; set; }
        public DateTime OpStartTime { get; set; }
        public DateTime OpEndTime { get; set; }
        public List<ParkingCheckItemE> ItemList { get; set; }
    }
}
