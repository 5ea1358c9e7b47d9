/*
 * Holds one stock document record as plain fields: bill number, warehouse ids, users, dates,
 * invoice data and transfer details. Every property is a direct get/set over its own field, with
 * no validation, conversion or derived value. Dates and times are kept as strings, and user ids
 * mix long and string types, so any parsing or conversion falls to the code that fills or reads
 * the object. Unset long and int members read as 0 and unset strings read as null, which callers
 * must tell apart from real values.
 */
namespace WyglClass.StoreHouseNew.Entity
{
    public class StoreHouseBillE
    {
        /// <summary>
        /// Defaults to 0 until assigned, so 0 reads the same as an unsaved bill with no id.
        /// </summary>
        private long m_ID;//单据ID
        private string m_BillNo;//单据编号
        /// <summary>
        /// A long, so a bill with no purchase bill reads as 0 rather than null.
        /// </summary>
        private long m_BuyBillID;//采购单ID
        private long m_StoreHouseID;//仓库ID
        /// <summary>
        /// A second warehouse id kept beside StoreHouseID, for the receiving side of a transfer.
        /// </summary>
        private long m_InStoreHouseID;//调入仓库ID
        /// <summary>
        /// A string, not a DateTime, so its format is whatever the caller stores.
        /// </summary>
        private string m_InOutOpdate;//出入库时间
        private string m_BusinessFlag;//业务标识
        /// <summary>
        /// Stored as a string while DrawUserID and CreateUserID are longs; code comparing user ids
        /// across these members must convert between them.
        /// </summary>
        private string m_InOutUserID;//出/入库用户ID
        private long m_DrawUserID;//领料人
        private long m_PurveyID;//供应商ID
        /// <summary>
        /// An int flag whose meaning is fixed by callers; it reads as 0 when never set.
        /// </summary>
        private int m_IsRed;//入库
        private string m_RefID;//引用ID
        private long m_CreateUserID;//创建人ID
        private string m_CreateDate;//创建时间
        /// <summary>
        /// A string id, though the creator id in CreateUserID is a long.
        /// </summary>
        private string m_UpdateUserID;//更新人ID
        private string m_UpdateDate;//更新时间
        /// <summary>
        /// An int flag for the stocktaking state; CheckUserID and CheckDate go with it.
        /// </summary>
        private int m_IsCheck;//是否已经盘点
        private long m_CheckUserID;//盘点人
        /// <summary>
        /// A string like the other dates, with no parsing here.
        /// </summary>
        private string m_CheckDate;//盘点时间
        private string m_Remark;//摘要
        /// <summary>
        /// Holds the invoice number as text; InvoiceDate keeps its date as a string as well.
        /// </summary>
        private string m_InvoiceNo;//发票号
        /// <summary>
        /// A string id, unlike the long ids used for the draw and check users.
        /// </summary>
        private string m_LossCheckUserID;//报损人
        /// <summary>
        /// Held as a string, not a bool or int, so the allowed values depend on callers.
        /// </summary>
        private string m_IsEstimated;//是否已核算
        private string m_MaterialUsage;//材料用途
        private string m_ManuBillNo;//生产厂商编码
        /// <summary>
        /// A string id, like the other department ids in this record.
        /// </summary>
        private string m_DrawDepartmentID;//领料人部门id
        private string m_FromBillId;//源任务单号
        private string m_PurveyCompanyName;//生产厂商名称
        /// <summary>
        /// A long, so a bill with no linked arrival bill reads as 0.
        /// </summary>
        private long m_ArrivalBillID;//ArrivalBillID
        private long m_FileID;//FileID
        /// <summary>
        /// Stores a display name beside DrawUserID; nothing here keeps the two in step.
        /// </summary>
        private string m_DrawUName;//DrawUName
        private long m_TaskID;//TaskID
        /// <summary>
        /// A string, like CostDeparmetID below; the two are set separately.
        /// </summary>
        private string m_ShareDeptID;//分摊部门
        private string m_CostDeparmetID;//成本分摊部门
        /// <summary>
        /// A string status; its values are set only by callers.
        /// </summary>
        private string m_TaskCheckStatus;//TaskCheckStatus
        private string m_BillSource;//BillSource
        /// <summary>
        /// Per its comment, a one-letter source code: I, S or D.
        /// </summary>
        private string m_BillType;//单据来源：I:集团下发,S:公司自建,D:部门下发
        /// <summary>
        /// Despite its name, its comment gives it a settlement stub number stored as text, not a
        /// date.
        /// </summary>
        private string m_BalanceDate;//结算存根编号
        private string m_InvoiceDate;//开票日期
        /// <summary>
        /// Fields from here on use a plain underscore prefix, but they work the same as the m_
        /// fields above.
        /// </summary>
        private string _applyDepartmentID;//申请部门
        private string _acceptTime;//验收时间
        /// <summary>
        /// Has no field comment; its property summary names it a business number.
        /// </summary>
        private string _RepairNo;
        /// <summary>
        /// The two dept ids go with MoveOutProject and MoveInProject below to describe a transfer.
        /// </summary>
        private string _MoveInDeptId;//调入部门
        private string _MoveOutDeptId;//调出部门
        private string _InOutUserName;//出/入库用户
        private string _MoveOutProject;//调出项目
        private string _MoveInProject;//调入项目
        /// <summary>
        /// Free text for a material transfer out of stock.
        /// </summary>
        private string _OutReason;//物料调拨出库原因
        

        /// <summary>
        /// 单据ID
        /// </summary>
        public long ID
        {
            // A direct field read; this record has no lazy or computed property.
            get { return m_ID; }
            set { m_ID = value; }
        }

        /// <summary>
        /// 单据编号
        /// </summary>
        public string BillNo
        {
            get { return m_BillNo; }
            set { m_BillNo = value; }
        }

        /// <summary>
        /// 采购单ID
        /// </summary>
        public long BuyBillID
        {
            get { return m_BuyBillID; }
            set { m_BuyBillID = value; }
        }

        /// <summary>
        /// 仓库ID
        /// </summary>
        public long StoreHouseID
        {
            get { return m_StoreHouseID; }
            set { m_StoreHouseID = value; }
        }

        /// <summary>
        /// 调入仓库ID
        /// </summary>
        public long InStoreHouseID
        {
            get { return m_InStoreHouseID; }
            set { m_InStoreHouseID = value; }
        }

        /// <summary>
        /// 出入库时间
        /// </summary>
        public string InOutOpdate
        {
            get { return m_InOutOpdate; }
            set { m_InOutOpdate = value; }
        }

        /// <summary>
        /// 业务标识
        /// </summary>
        public string BusinessFlag
        {
            get { return m_BusinessFlag; }
            set { m_BusinessFlag = value; }
        }

        /// <summary>
        /// 出/入库用户ID
        /// </summary>
        public string InOutUserID
        {
            get { return m_InOutUserID; }
            // Returns the string id as stored; no conversion to a number is made.
            set { m_InOutUserID = value; }
        }

        /// <summary>
        /// 领料人
        /// </summary>
        public long DrawUserID
        {
            get { return m_DrawUserID; }
            set { m_DrawUserID = value; }
        }

        /// <summary>
        /// 供应商ID
        /// </summary>
        public long PurveyID
        {
            get { return m_PurveyID; }
            set { m_PurveyID = value; }
        }

        /// <summary>
        /// 入库
        /// </summary>
        public int IsRed
        {
            get { return m_IsRed; }
            // Returns the raw int with no mapping to a named state.
            set { m_IsRed = value; }
        }

        /// <summary>
        /// 引用ID
        /// </summary>
        public string RefID
        {
            get { return m_RefID; }
            set { m_RefID = value; }
        }

        /// <summary>
        /// 创建人ID
        /// </summary>
        public long CreateUserID
        {
            get { return m_CreateUserID; }
            set { m_CreateUserID = value; }
        }

        /// <summary>
        /// 创建时间
        /// </summary>
        public string CreateDate
        {
            get { return m_CreateDate; }
            set { m_CreateDate = value; }
        }

        /// <summary>
        /// 更新人ID
        /// </summary>
        public string UpdateUserID
        {
            get { return m_UpdateUserID; }
            set { m_UpdateUserID = value; }
        }

        /// <summary>
        /// 更新时间
        /// </summary>
        public string UpdateDate
        {
            get { return m_UpdateDate; }
            set { m_UpdateDate = value; }
        }

        /// <summary>
        /// 是否已经盘点
        /// </summary>
        public int IsCheck
        {
            get { return m_IsCheck; }
            set { m_IsCheck = value; }
        }

        /// <summary>
        /// 盘点人
        /// </summary>
        public long CheckUserID
        {
            get { return m_CheckUserID; }
            set { m_CheckUserID = value; }
        }

        /// <summary>
        /// 盘点时间
        /// </summary>
        public string CheckDate
        {
            get { return m_CheckDate; }
            set { m_CheckDate = value; }
        }

        /// <summary>
        /// 摘要
        /// </summary>
        public string Remark
        {
            get { return m_Remark; }
            set { m_Remark = value; }
        }

        /// <summary>
        /// 发票号
        /// </summary>
        public string InvoiceNo
        {
            get { return m_InvoiceNo; }
            // A direct read of the invoice number.
            set { m_InvoiceNo = value; }
        }

        /// <summary>
        /// 报损人
        /// </summary>
        public string LossCheckUserID
        {
            get { return m_LossCheckUserID; }
            set { m_LossCheckUserID = value; }
        }

        /// <summary>
        /// 是否已核算
        /// </summary>
        public string IsEstimated
        {
            get { return m_IsEstimated; }
            // Returns the flag text as stored, which may be null.
            set { m_IsEstimated = value; }
        }

        /// <summary>
        /// 材料用途
        /// </summary>
        public string MaterialUsage
        {
            get { return m_MaterialUsage; }
            set { m_MaterialUsage = value; }
        }

        /// <summary>
        /// 生产厂商编码
        /// </summary>
        public string ManuBillNo
        {
            get { return m_ManuBillNo; }
            set { m_ManuBillNo = value; }
        }

        /// <summary>
        /// 领料人部门id
        /// </summary>
        public string DrawDepartmentID
        {
            get { return m_DrawDepartmentID; }
            set { m_DrawDepartmentID = value; }
        }

        /// <summary>
        /// 源任务单号
        /// </summary>
        public string FromBillId
        {
            get { return m_FromBillId; }
            set { m_FromBillId = value; }
        }

        /// <summary>
        /// 生产厂商名称
        /// </summary>
        public string PurveyCompanyName
        {
            get { return m_PurveyCompanyName; }
            set { m_PurveyCompanyName = value; }
        }

        /// <summary>
        /// ArrivalBillID
        /// </summary>
        public long ArrivalBillID
        {
            get { return m_ArrivalBillID; }
            set { m_ArrivalBillID = value; }
        }

        /// <summary>
        /// FileID
        /// </summary>
        public long FileID
        {
            get { return m_FileID; }
            set { m_FileID = value; }
        }

        /// <summary>
        /// DrawUName
        /// </summary>
        public string DrawUName
        {
            get { return m_DrawUName; }
            set { m_DrawUName = value; }
        }

        /// <summary>
        /// TaskID
        /// </summary>
        public long TaskID
        {
            get { return m_TaskID; }
            set { m_TaskID = value; }
        }

        /// <summary>
        /// 分摊部门
        /// </summary>
        public string ShareDeptID
        {
            get { return m_ShareDeptID; }
            set { m_ShareDeptID = value; }
        }

        /// <summary>
        /// 成本分摊部门
        /// </summary>
        public string CostDeparmetID
        {
            get { return m_CostDeparmetID; }
            set { m_CostDeparmetID = value; }
        }

        /// <summary>
        /// TaskCheckStatus
        /// </summary>
        public string TaskCheckStatus
        {
            get { return m_TaskCheckStatus; }
            set { m_TaskCheckStatus = value; }
        }

        /// <summary>
        /// BillSource
        /// </summary> 
        public string BillSource
        {
            get { return m_BillSource; }
            set { m_BillSource = value; }
        }

        /// <summary>
        /// 单据来源：I:集团下发,S:公司自建,D:部门下发
        /// </summary>
        public string BillType
        {
            get { return m_BillType; }
            // The code letter is returned as stored; nothing checks it against I, S or D.
            set { m_BillType = value; }
        }

        /// <summary>
        /// 结算存根编号
        /// </summary>
        public string BalanceDate
        {
            get { return m_BalanceDate; }
            // Returns the stub number text held under this date-like name.
            set { m_BalanceDate = value; }
        }

        /// <summary>
        /// 开票日期
        /// </summary>
        public string InvoiceDate
        {
            get { return m_InvoiceDate; }
            set { m_InvoiceDate = value; }
        }

        /// <summary>
        /// 申请部门
        /// </summary>
        public string ApplyDepartmentID
        {
            get { return _applyDepartmentID; }
            set { _applyDepartmentID = value; }
        }

        /// <summary>
        /// 验收时间
        /// </summary>
        public string AcceptTime
        {
            get { return _acceptTime; }
            set { _acceptTime = value; }
        }

        /// <summary>
        /// 业务编号
        /// </summary>
        public string RepairNo
        {
            get { return _RepairNo; }
            set { _RepairNo = value; }
        }

        /// <summary>
        /// 调入部门
        /// </summary>
        public string MoveInDeptId
        {
            get { return _MoveInDeptId; }
            set { _MoveInDeptId = value; }
        }

        /// <summary>
        /// 调出部门
        /// </summary>
        public string MoveOutDeptId
        {
            get { return _MoveOutDeptId; }
            set { _MoveOutDeptId = value; }
        }

        /// <summary>
        /// 出/入库用户
        /// </summary>
        public string InOutUserName
        {
            // The setter sits before the getter here; their order has no effect on behaviour.
            set { _InOutUserName = value; }
            get { return _InOutUserName; }
        }

        /// <summary>
        /// 调出项目
        /// </summary>
        public string MoveOutProject
        {
            get { return _MoveOutProject; }
            set { _MoveOutProject = value; }
        }

        /// <summary>
        /// 调入项目
        /// </summary>
        public string MoveInProject
        {
            get { return _MoveInProject; }
            set { _MoveInProject = value; }
        }
        /// <summary>
        /// 物料调拨出库原因
        /// </summary>
        public string OutReason
        {
            get { return _OutReason; }
            // The last member of the record; like the others it is a plain pass-through.
            set { _OutReason = value; }
        }

    }
}
