/*
 * Holds one arrival bill line with no logic of its own. It records its own bill, the purchase bill
 * and line and the apply bill and line it traces back to, the material and the count that arrived,
 * and the create and update stamps. Its three object properties stay null until a query fills
 * them.
 */
using System;
using System.Collections.Generic;
using COSystemLib.Base;

namespace WyglClass.StoreHouse.Model
{
    /// <summary>
    /// Arrival bill line (SH_MaterialArrivalBillDetail); ArrivalBillDetail adds the material, the apply bill and the purchase line it came from.
    /// </summary>
    public class ArrivalBillDetailEntity : NSEntityBase
    {
        public long ID { get; set; }

        public long MaterialArrivalBillID { get; set; }

        public long MaterialBuyBillID { get; set; }

        public long MaterialBuyBillDetailID { get; set; }

        public long MaterialApplyBuyBillID { get; set; }

        public long MaterialApplyBuyBillDetailID { get; set; }

        public long MaterialID { get; set; }

        public decimal MaterialArrivalCount { get; set; }

        public string Remark { get; set; }

        public DateTime CreateDateTime { get; set; }

        public long CreateUserID { get; set; }

        public DateTime UpdateDateTime { get; set; }

        public long UpdateUserID { get; set; }

        public MaterialEntity Material { get; set; }

        public ApplyBuyBillEntity ApplyBuyBill { get; set; }

        public BuyBillDetailEntity BuyBillDetail { get; set; }
    }
}
