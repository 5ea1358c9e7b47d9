/*
 * Holds a purchase request as a three-level tree: the request names its applicant and department,
 * lists its orders, and each order lists its goods lines.
 */
using System.Collections.Generic;

namespace SydeBex.Entity.Charge
{
    public class CGAndBXEntity
    {
        public string UserAccount { get; set; }
        public long UserID { get; set; }
        public string UserName { get; set; }
        public string DepartmentID { get; set; }
        public string DepartmentName { get; set; }
        public long CGSn { get; set; }
        public long OrderSn { get; set; }
        public string CGName { get; set; }
        public string OrganName { get; set; }
        /// <summary>
        /// Amounts here and in the order and goods classes are strings, so any sum or comparison
        /// needs the caller to parse them first.
        /// </summary>
        public string CGTotal { get; set; }
        public string CGDate { get; set; }
        public string CGReason { get; set; }
        public int IsOnline { get; set; }
        
        /// <summary>
        /// Left null until assigned, as nothing here creates the list; the same holds for each
        /// order's GoodsInfo.
        /// </summary>
        public List<OrderData> OrderData { get; set; }
    }

    public class OrderData
    {
        public string UserAccount { get; set; }
        public long OrderSn { get; set; }
        public string OrderTotal { get; set; }
        public string ReceivingOrgName { get; set; }
        public string BankAccount { get; set; }
        public string BankName { get; set; }
        public string GoodsStore { get; set; }
        public string TransCost { get; set; }

        public List<GoodsInfo> GoodsInfo { get; set; }
    }

    public class GoodsInfo
    {
        public string GoodsName { get; set; }
        public string GoodsPrice { get; set; }
        public string GoodsNum { get; set; }
        public string GoodsAmount { get; set; }
    }
}
