/*
 * Builds the mobile list of inventory plans. The query filters go into a Hashtable of named
 * parameters, and the plan query returns a page of rows. Each row is mapped to a MobilePlanE, with
 * stored numeric codes turned into enum or display names.
 */
using COSystemLib.Ado;
using COSystemLib.Base;
using SydeBex.Entity.StoreHouseE;
using System;
using System.Collections.Generic;
using System.Data;

using StHouseInventory = WyglClass.StoreHouseNew.Inventory;
using StHouseNew = WyglClass.StoreHouseNew.Entity;
using System.Collections;

namespace SydeBex.BLL.StoreHouse
{
    public class InventoryBll
    {
        public List<MobilePlanE> GetInventoryPlanList(MobileQueryPlanE e)
        {
            long totalCount = 0;
            Hashtable ht = new Hashtable();
            ht.Add("@PageNum", e.PageIndex);
            ht.Add("@PageSize", e.PageSize);
            ht.Add("@PlanName", e.PlanName);
            ht.Add("@InventoryType", PublicFuction.CNullToStr(e.InventoryType));
            ht.Add("@SchemeStatus", e.SchemeStatus);
            // The store house filter is added only for a positive ID. The other filters are always
            // passed, even when empty.
            if (e.StoreHouseId > 0)
            {
                ht.Add("@StoreHouseId", e.StoreHouseId);
            }
            // SystemUsers.UserID is read statically, so the search is scoped to whichever user
            // that value currently holds.
            ht.Add("@SearchUserID", SystemUsers.UserID);
            ht.Add("@PlanBeginDate", e.PlanBeginDate);
            ht.Add("@PlanEndDate", e.PlanEndDate);
            DataTable outTable = new StHouseInventory().QueryPlanDetailList(ht, out totalCount);

            List<MobilePlanE> list = new List<MobilePlanE>();
            MobilePlanE m;
            foreach (DataRow dr in outTable.Rows)
            {
                m = new MobilePlanE();
                m.PlanName = PublicFuction.CNullToStr(dr["PlanName"]);
                m.PlanDetailID = PublicFuction.CNullToInt(dr["ID"]);
                m.PlanBeginDate = PublicFuction.CNullToDateString(dr["PlanBeginDate"]);
                m.PlanEndDate = PublicFuction.CNullToDateString(dr["PlanEndDate"]);
                // Enum.GetName returns null when the stored number has no matching member, so
                // unknown codes come out as null.
                m.InventoryType = Enum.GetName(typeof(StHouseNew.Enums.InventoryType), PublicFuction.CNullToInt(dr["InventoryType"]));
                // The digits 1 to 4 are converted by plain text replacement, so a multi-value
                // string such as "1,3" becomes two names joined by the same comma.
                m.InventoryAssetType = PublicFuction.CNullToStr(dr["MaterialType"])
                    .Replace("1", "物料")
                    .Replace("2", "低值易耗品")
                    .Replace("3", "固定资产")
                    .Replace("4", "成本类资产");
                m.SchemeStatus = Enum.GetName(typeof(StHouseNew.Enums.InventoryStatus), PublicFuction.CNullToInt(dr["SchemeStatus"]));
                m.StoreHouseID = PublicFuction.CNullToInt64(dr["StoreHouseID"]);
                m.StoreHouseName = PublicFuction.CNullToStr(dr["StoreHouseName"]);
                m.SHManageUserName = PublicFuction.CNullToStr(dr["SHManageUserName"]);
                m.ErpProcessTaskID = PublicFuction.CNullToStr(dr["ErpProcessTaskID"]);
                m.StepID = PublicFuction.CNullToStr(dr["StepID"]);
                m.InventoryMold = Enum.GetName(typeof(StHouseNew.Enums.InventoryMold), PublicFuction.CNullToInt(dr["InventoryMold"]));
                m.LanLingBPMIncident = PublicFuction.CNullToStr(dr["LanLingBPMIncident"]);
                list.Add(m);
            }
             
            return list;

        }
    }
}
