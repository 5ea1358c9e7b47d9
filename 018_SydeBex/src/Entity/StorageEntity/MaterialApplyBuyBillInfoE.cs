/*
 * Holds one purchase or requisition bill, with its header fields and line items, and carries dates
 * and type names as display text. The List of lines is null until set, so readers must handle null
 * as well as an empty list.
 */
using System.Collections.Generic;

namespace SydeBex.Entity.StorageEntity
{
    public class MaterialApplyBuyBillInfoE
    {
        public long ID { get; set; }  //物料申领/采购申请单ID


        public string BillNo { get; set; }  //单据编号


        public string ApplyBuyDateStr { get; set; }  //申请日期


        public string BuyType { get; set; }  //申请分类


        public string BuyTypeName { get; set; }  //申请分类名称


        public string BuyClass { get; set; }  //申领类型


        public string BuyClassName { get; set; }  //申领类型名称


        public long OperatorID { get; set; }  //领用人ID


        public string OperatorName { get; set; }  //领用人名称


        public long DepartmentID { get; set; }  //使用部门ID


        public string DepartmentName { get; set; }  //使用部门名称


        public long StoreHouseID { get; set; }  //仓库ID

        public string StoreHouseName { get; set; }  //仓库名称


        /// <summary>
        /// IsCheck is an int here but a string in MaterialApplyBuyBillPost.
        /// </summary>
        public int IsCheck { get; set; }  //是否提交审核


        public decimal ApplyPrice { get; set; }  //申请金额

        public List<MaterialApplyBuyBillDetailEN> List { get; set; }   //结果集
    }
}
