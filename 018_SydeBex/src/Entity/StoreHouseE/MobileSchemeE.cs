/*
 * Packages a submission for one plan detail: its PlanDetailID, an Action code and a list of
 * InventoryDetail rows from WyglClass.StoreHouseNew.Entity. Detail is a public field rather than a
 * property and is null until a caller assigns a list.
 */
using System;
using System.Collections.Generic;
using WyglClass.StoreHouseNew.Entity;

namespace SydeBex.Entity.StoreHouseE
{
    /// <summary>
    /// 盘点方案
    /// </summary>
    public class MobileSchemeE
    {
        private long _PlanDetailID;
        /// <summary>
        /// 盘点详细ID
        /// </summary>
        public long PlanDetailID
        {
            get { return _PlanDetailID; }
            set { _PlanDetailID = value; }
        }
        /// <summary>
        /// Action is an unchecked int that starts at 0, so a value outside the two listed codes is
        /// stored without complaint.
        /// </summary>
        private int _Action;
        /// <summary>
        /// 操作类型
        /// 1：存为临时草稿   2：正式提交盘点
        /// </summary>
        public int Action
        {
            get { return _Action; }
            set { _Action = value; }
        }
        /// <summary>
        /// 盘点详细
        /// </summary>
        public List<InventoryDetail> Detail;
    }
}
