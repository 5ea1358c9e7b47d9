/*
 * Carries a submit, approve or return request for one or more requisition or purchase bills,
 * together with the approval result and remark.
 */
namespace SydeBex.Entity.StorageEntity
{
    public class MaterialApplyBuyBillCheckPost
    {
        public string IDs { get; set; }  //物料申领/采购申请单ID串多个用英文分号隔开


        public int CheckType { get; set; }  //审核提交操作(1提交审核,2审核操作,3退回)


        public int ApproveResult { get; set; }  //审批状态（1同意，2驳回）


        public string ApproveRemark { get; set; }  //审批意见
    }
}
