/*
 * Plain property bags that carry filter, paging and action values for mobile reserve, payment,
 * online, visit, staff, file deletion and user rights queries. None of these types holds logic or
 * validates input. Every member is an auto-property, so an unset number reads 0 and an unset
 * string reads null. Dates are kept as strings, so any parsing or range check belongs to the code
 * that reads these objects. Two paging styles coexist here: PageIndex with PageSize, and
 * CurrentPage with PageSize.
 */
using System;

namespace SydeBex.Entity.Sales
{
    /// <summary>
    /// 移动小订查询实体类
    /// </summary>
    public class MobileSmallReserveQueryEntity
    {
        /// <summary>
        /// PrecinctID is 64-bit while the paging fields are int, so a large ID would be lost if
        /// copied into an int.
        /// </summary>
        public Int64 PrecinctID { get; set; }
        public string HouseCustomerName { get; set; }
        /// <summary>
        /// BStatus and IsSubmitCheck are strings rather than enums or booleans, so any text is
        /// accepted and null means the caller left them unset.
        /// </summary>
        public string BStatus { get; set; }
        public string IsSubmitCheck { get; set; }
        public Int64 BusinessUserID { get; set; }
        /// <summary>
        /// The begin and end dates are unparsed strings; nothing here checks their format or that
        /// the begin date comes first.
        /// </summary>
        public string BeginSmallReserveDate { get; set; }
        public string EndSmallReserveDate { get; set; }
        public int SearchSource { get; set; }
        /// <summary>
        /// PageIndex and PageSize default to 0 when not set, and no lower bound is enforced on this
        /// type.
        /// </summary>
        public int PageIndex { get; set; }
        public int PageSize { get; set; }
    }
   
     /// <summary>
     /// 移动收费统计查询
     /// </summary>
    public class MobilePaidQueryEntity
    {
        public Int64 PrecinctID { get; set; }
        public string HouseCustomerName { get; set; }
        public string ChargeType { get; set; }
        public string IsCheck { get; set; }
        public string BeginDate { get; set; }
        public string EndDate { get; set; }
        public int SearchSource { get; set; }
        public int PageIndex { get; set; }
        public int PageSize { get; set; }
    }
    /// <summary>
    /// 移动销售是否提交审核
    /// </summary>
    public class MobileSalesIsSubmitCheckQuery
    {
        public Int64 ID { get; set; }
        public int BusinessType { get; set; }
    }
    /// <summary>
    /// 移动收费审核查询
    /// </summary>
    public class MobilePaidCheckQuery
    {
        public Int64 ID { get; set; }
        public string BillNum { get; set; }
        /// <summary>
        /// OpType is a bare int with no named values here, so its meaning comes only from the code
        /// that reads it.
        /// </summary>
        public int OpType { get; set; }
        public string CheckRemark { get; set; }
        public string SquareTypeID { get; set; }
        public string BankAccountValue { get; set; }
        /// <summary>
        /// RealDoDate, like the other dates in these types, is text and is not checked for format.
        /// </summary>
        public string RealDoDate { get; set; }
       
    }

    public class UserOnlineLogQuery 
    {
         /// <summary>
         /// TypeID is the only value this query carries.
         /// </summary>
         public int TypeID{get;set;}
    }
    public class CustomerVisiteWaySumQuery
    {
         public Int64 PrecinctID { get; set; }
         public int TypeID { get; set; }
         public string  BeginDate { get; set; }
        public string EndDate { get; set; }
    }
    public class MobileOnlineDetailQuery 
    {
        public Int64 PrecinctID { get; set; }
        public string BeginDate { get; set; }
        public string EndDate { get; set; }
        public string KeyName { get; set; }
        public Int64 UserID { get; set; }
        public int PageSize { get; set; }
        /// <summary>
        /// This query pages with CurrentPage rather than the PageIndex used by the reserve and paid
        /// queries, so code that fills both kinds must set the matching property.
        /// </summary>
        public int CurrentPage { get; set; }
    }

    public class CustomerVisiteWayPrecinctRankQuery
    {
        public Int64 PrecinctID { get; set; }
        public int TypeID { get; set; }
        public string BeginDate { get; set; }
        public string EndDate { get; set; }
        /// <summary>
        /// VisiteWayID is a string, unlike the numeric PrecinctID and TypeID beside it.
        /// </summary>
        public string VisiteWayID { get; set; }
        public int PageSize { get; set; }
        public int CurrentPage { get; set; }
    }
    /// <summary>
    /// 删除文件查询实体类
    /// </summary>
    public class DeleteFileQuery
    {

         public Int64 ID { get; set; }
         /// <summary>
         /// ID and FileID are separate 64-bit values that both default to 0, so a request that sets
         /// only one still carries 0 in the other.
         /// </summary>
         public Int64 FileID { get; set; }
         public string FileName { get; set; }
    }
   /// <summary>
   /// 判断是否为销售人员
   /// </summary>
    public class JudgeIsStaffQuery 
    {
        public string MobilePhone { get; set; }
        public string UserName { get; set; }
    }

    /// <summary>
    /// 移动审批流查询
    /// </summary>
    public class MobileMyWorkFlowQueryEntity
    {
        public int  TypeID { get; set; }
        public string SearchContent { get; set; }
        public int PageIndex { get; set; }
        public int PageSize { get; set; }
       
    }

    public class SalesPrecinctQuery
    {
        public string BeginDate { get; set; }
        public string EndDate { get; set; }
    }

    /// <summary>
    /// 销售顾问排名
    /// </summary>
    public class SalesConsultantQuery
    {
        public Int64 PrecinctID { get; set; }
        public string BeginDate { get; set; }
        public string EndDate { get; set; }
    }
    public class JudgeSalesConsultantQuery
    {
        public Int64 PrecinctID { get; set; }
        /// <summary>
        /// MobilePhone is plain text; no format is enforced here.
        /// </summary>
        public string MobilePhone { get; set; }
    }
    public class SalesContractQuery
    {
        public Int64 PrecinctID { get; set; }
        public string BeginDate { get; set; }
        public string EndDate { get; set; }
    }

    /// <summary>
    /// 判断用户操作权限
    /// </summary>
    public class JudgeUserOperateRightQuery
    {
        /// <summary>
        /// All three values are strings, MenuID included, so this type performs no numeric
        /// conversion.
        /// </summary>
        public string MenuID { get; set; }
        public string PageName { get; set; }
        public string PropertyValue { get; set; }
    }
}
