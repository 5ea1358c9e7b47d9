/*
 * Holds the header of an apply/buy bill with no logic of its own: the applying department and
 * operator, the class, type and way of buying, and the receiver of the goods. It also carries the
 * project, labour company and storehouse, the invoice and budget fields, and the creator.
 * ApplyBuyDate and MaterialComeinDate are strings, so their format rests with the caller.
 * BudgetPlanID is a string while the other IDs are long.
 */
namespace WyglClass.StoreHouse.Model
{
    /// <summary>
    /// A row of SH_MaterialApplyBuyBill (material apply/buy bill) as ApplyBuyBill.SaveMaterialApplyBill stores it.
    /// </summary>
    public class SH_MaterialApplyBuyBillModel
    {
        public long ID { get; set; }

        public string BillNo { get; set; }

        public long DepartmentID { get; set; }

        public long OperatorID { get; set; }

        public string BuyClass { get; set; }

        public string BuyType { get; set; }

        public string ApplyBuyDate { get; set; }

        public decimal ApplyPrice { get; set; }

        public string ServiceManagerName { get; set; }

        public long MaterialReceiveUserID { get; set; }

        public string MaterialReceiveUserName { get; set; }

        public string MaterialReceiveUserPhone { get; set; }

        public string MaterialReceiveAddress { get; set; }

        public long ProjectID { get; set; }

        public long LaborCompanyID { get; set; }

        public string MaterialComeinDate { get; set; }

        public string BidSection { get; set; }

        public string OperatorPhone { get; set; }

        /// <summary>
        /// StoreHouseID and StoreHouseName are set separately, and nothing here keeps them in step.
        /// </summary>
        public long StoreHouseID { get; set; }

        public string StoreHouseName { get; set; }

        public string InvoiceType { get; set; }

        public string InvoiceName { get; set; }

        public string PurchaseWay { get; set; }

        public string PlanSection { get; set; }

        public string BudgetPlanID { get; set; }

        public string BudgetPlanName { get; set; }

        public string BudgetItemCode { get; set; }

        public string BudgetItemName { get; set; }

        public long CreaterID { get; set; }

        public long DepMemberNum { get; set; }

        public string Remark { get; set; }
    }
}
