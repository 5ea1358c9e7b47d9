/*
 * Holds request and response shapes for asset use applications, asset edits, asset and stock-take
 * searches and approval decisions. The members declared here only store values behind plain
 * get/set pairs. A caller fills the properties it needs, and any it leaves unset keep their
 * defaults: numbers read 0, strings read null and the details list reads null. Dates, statuses and
 * ID lists are carried as text and are neither parsed nor checked here, so their format is set by
 * whoever produces and reads them. AssetsUseApplyDetails extends AssetsUseApply with a list of
 * asset lines.
 */
using System.Collections.Generic;

namespace SydeBex.Entity.StorageEntity
{
    /// <summary>
    /// 资产用品领用和用品领用详情
    /// </summary>
    public class AssetsUseApplyDetails : AssetsUseApply
    {
        /// <summary>
        /// Backing field for AssetsDetails. It has no initializer, so the list is null until a
        /// caller assigns one, and code that enumerates AssetsDetails must handle null as well as
        /// an empty list. The getter returns this same list reference, so items added through it
        /// are seen by every holder of this object.
        /// </summary>
        private List<AssetsDetailsSimple> _assetsDetails;
        /// <summary>
        /// 资产用品明细
        /// </summary>
        public List<AssetsDetailsSimple> AssetsDetails { get { return _assetsDetails; } set { _assetsDetails = value; } }
    }


    /// <summary>
    /// 资产使用 领用  请求参数类
    /// </summary>
    public class AssetsApplyUse_Save
    {
        private long _id;
        /// <summary>
        /// Both dates are plain strings with no parsing, so an empty, null or malformed value
        /// passes through unchanged. Nothing here checks that the return date falls after the start
        /// date.
        /// </summary>
        private string _startDate;
        private string _returnDate;
        private string _applyDescription;
        /// <summary>
        /// Approval status is text in this save request, while ApplyApprovalParameter carries its
        /// status as an int, so a value moved between the two needs an explicit conversion.
        /// </summary>
        private string _checkStatus;
        /// <summary>
        /// An unset applicant ID reads 0, which the class cannot tell apart from a real ID of 0.
        /// </summary>
        private int _startUserID;
        /// <summary>
        /// All chosen asset IDs travel in one string. The class neither splits it nor checks for
        /// duplicates or empty entries, so the separator and any limits belong to the code that
        /// builds and reads it.
        /// </summary>
        private string _assetsIDs;

        /// <summary>
        /// ID
        /// </summary>
        public long ID { get { return _id; } set { _id = value; } }
        /// <summary>
        /// 报备日期
        /// </summary>
        public string StartDate { get { return _startDate; } set { _startDate = value; } }
        /// <summary>
        /// 预计归还日期
        /// </summary>
        public string ReturnDate { get { return _returnDate; } set { _returnDate = value; } }
        /// <summary>
        /// 使用说明
        /// </summary>
        public string ApplyDescription { get { return _applyDescription; } set { _applyDescription = value; } }
        /// <summary>
        /// 审批状态
        /// </summary>
        public string CheckStatus { get { return _checkStatus; } set { _checkStatus = value; } }
        /// <summary>
        /// 申领人ID
        /// </summary>
        public int StartUserID { get { return _startUserID; } set { _startUserID = value; } }
        /// <summary>
        /// 资产ID串
        /// </summary>
        public string AssetsIDs { get { return _assetsIDs; } set { _assetsIDs = value; } }
    }


    /// <summary>
    /// 资产信息 请求参数类
    /// </summary>
    public class AssetsParameter
    {
        private long _id;
        private string _assetsCode;
        private string _assetsStatus;
        private string _storageLocation;
        private string _remark;
        private string _fileIDs;
        private string _assetsImageID;
        /// <summary>
        /// Plan and plan detail IDs are int here but long in
        /// AssetsInventoryPlanDetailListParameter, so copying a plan ID from there needs a
        /// narrowing cast that overflows above int.MaxValue.
        /// </summary>
        private int _inventoryPlanDetailID;
        private int _inventoryPlanID;
        private string _inventoryDiffentRemark;
        /// <summary>
        /// InventoryResult starts at 0, which is none of the three codes in its summary, so a
        /// reader sees 0 whenever the caller set no result.
        /// </summary>
        private int _inventoryResult;
        private int _useUserID;
        private string _useDepartmentID;


        /// <summary>
        /// ID--数据修改时入参
        /// </summary>
        public long Id { get { return _id; } set { _id = value; } }
        /// <summary>
        /// 资产编码
        /// </summary>
        public string AssetsCode { get { return _assetsCode; } set { _assetsCode = value; } }
        /// <summary>
        /// 资产状态
        /// </summary>
        public string AssetsStatus { get { return _assetsStatus; } set { _assetsStatus = value; } }
        /// <summary>
        /// 存放地点
        /// </summary>
        public string StorageLocation { get { return _storageLocation; } set { _storageLocation = value; } }
        /// <summary>
        /// 备注说明
        /// </summary>
        public string Remark { get { return _remark; } set { _remark = value; } }
        /// <summary>
        /// 附件IDs
        /// </summary>
        public string FileIDs { get { return _fileIDs; } set { _fileIDs = value; } }
        /// <summary>
        /// 资产图片
        /// </summary>
        public string AssetsImageID { get { return _assetsImageID; } set { _assetsImageID = value; } }
        /// <summary>
        /// 盘点计划详细ID
        /// </summary>
        public int InventoryPlanDetailID { get { return _inventoryPlanDetailID; } set { _inventoryPlanDetailID = value; } }
        /// <summary>
        /// 盘点计划ID
        /// </summary>
        public int InventoryPlanID { get { return _inventoryPlanID; } set { _inventoryPlanID = value; } }
        /// <summary>
        /// 盘点异常说明
        /// </summary>
        public string InventoryDiffentRemark { get { return _inventoryDiffentRemark; } set { _inventoryDiffentRemark = value; } }
        /// <summary>
        /// 盘点结果 1无变化，2盘盈，3盘亏
        /// </summary>
        public int InventoryResult { get { return _inventoryResult; } set { _inventoryResult = value; } }
        /// <summary>
        /// 使用人
        /// </summary>
        public int UseUserID { get { return _useUserID; } set { _useUserID = value; } }
        /// <summary>
        /// 使用部门
        /// </summary>
        public string UseDepartmentID { get { return _useDepartmentID; } set { _useDepartmentID = value; } }
    }

    /// <summary>
    /// 领用 请求参数类
    /// </summary>
    public class AssetsUseApplyParameter
    {
        /// <summary>
        /// Every filter in this search is optional text. A null or empty value is stored as given,
        /// with no trimming, so how a missing filter is treated depends on whatever reads it.
        /// </summary>
        private string _keyWord;
        private string _checkStatus;
        private string _applyDateStart;
        private string _applyDateEnd;

        /// <summary>
        /// 检索关键字
        /// </summary>
        public string KeyWord { get { return _keyWord; } set { _keyWord = value; } }
        /// <summary>
        /// 审批状态
        /// </summary>
        public string CheckStatus { get { return _checkStatus; } set { _checkStatus = value; } }
        /// <summary>
        /// 开始时间
        /// </summary>
        public string ApplyDateStart { get { return _applyDateStart; } set { _applyDateStart = value; } }
        /// <summary>
        /// 结束时间
        /// </summary>
        public string ApplyDateEnd { get { return _applyDateEnd; } set { _applyDateEnd = value; } }
    }

    /// <summary>
    /// 资产信息 请求参数类
    /// </summary>
    public class AssetsListParameter
    {
        private string _keyWord;
        private string _assetsClass;
        private string _assetsStatus;

        /// <summary>
        /// 检索关键字
        /// </summary>
        public string KeyWord { get { return _keyWord; } set { _keyWord = value; } }
        /// <summary>
        /// 资产类型
        /// </summary>
        public string AssetsClass { get { return _assetsClass; } set { _assetsClass = value; } }
        /// <summary>
        /// 资产状态
        /// </summary>
        public string AssetsStatus { get { return _assetsStatus; } set { _assetsStatus = value; } }
    }

    /// <summary>
    /// 资产盘点 请求参数类
    /// </summary>
    public class AssetsInventoryPlanListParameter
    {
        private string _keyWord;
        private string _inventoryType;
        private string _schemeStatus;
        private string _planDate;


        /// <summary>
        /// 检索关键字
        /// </summary>
        public string KeyWord { get { return _keyWord; } set { _keyWord = value; } }
        /// <summary>
        /// 盘点范围
        /// </summary>
        public string InventoryType { get { return _inventoryType; } set { _inventoryType = value; } }
        /// <summary>
        /// 审批状态
        /// </summary>
        public string SchemeStatus { get { return _schemeStatus; } set { _schemeStatus = value; } }
        /// <summary>
        /// 盘点日期
        /// </summary>
        public string PlanDate { get { return _planDate; } set { _planDate = value; } }
    }

    /// <summary>
    /// 资产盘点详情 请求参数类
    /// </summary>
    public class AssetsInventoryPlanDetailListParameter
    {
        private string _keyWord;
        private string _schemeStatus;
        /// <summary>
        /// PlanID and DepartmentID are long, so when unset they read 0 rather than null, and 0
        /// cannot mean "no filter" apart from a real ID of 0.
        /// </summary>
        private long _planID;
        private long _departmentID;


        /// <summary>
        /// 检索关键字
        /// </summary>
        public string KeyWord { get { return _keyWord; } set { _keyWord = value; } }
        /// <summary>
        /// 进度状态
        /// </summary>
        public string SchemeStatus { get { return _schemeStatus; } set { _schemeStatus = value; } }
        /// <summary>
        /// 盘点计划ID
        /// </summary>
        public long PlanID { get { return _planID; } set { _planID = value; } }
        /// <summary>
        /// 部门ID
        /// </summary>
        public long DepartmentID { get { return _departmentID; } set { _departmentID = value; } }

    }

    /// <summary>
    /// 领用 请求参数类
    /// </summary>
    public class AssetsUseApplyDetailsParameter
    {
        private long _id;

        /// <summary>
        /// 领用申请ID
        /// </summary>
        public long ID { get { return _id; } set { _id = value; } }
    }


    /// <summary>
    /// 领用审批 请求参数类
    /// </summary>
    public class ApplyApprovalParameter
    {
        private long _id;
        /// <summary>
        /// The decision code is an int that defaults to 0, and Remark starts null, so an approval
        /// sent without a remark carries null, not an empty string.
        /// </summary>
        private int _checkStatus;
        private string _remark;

        /// <summary>
        /// ID
        /// </summary>
        public long ID { get { return _id; } set { _id = value; } }
        /// <summary>
        /// 审核状态
        /// </summary>
        public int CheckStatus { get { return _checkStatus; } set { _checkStatus = value; } }
        /// <summary>
        /// 审核意见
        /// </summary>
        public string Remark { get { return _remark; } set { _remark = value; } }
    }
}
