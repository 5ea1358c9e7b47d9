/*
 * Represents one asset line inside an inventory task. It links InventoryID to AssetsID and carries
 * the count status, the result, the user who counted it and attachment information. A second group
 * of fields copies descriptive data from the asset itself, such as code, name, spec, purchase
 * date, original value, place, the people involved and departments. All members are plain
 * properties over private fields, and there is no logic linking the two groups.
 */
using System;

namespace SydeBex.Entity.Assets
{
    public class InventoryDetailE
    {
        /// <summary>
        /// The long keys default to 0 when unset, and nothing here rejects a zero or duplicate ID.
        /// </summary>
        private long iD;
        private long inventoryID;
        private long assetsID;
        /// <summary>
        /// Status holds 0 or 1 according to its doc comment, but as an int it accepts any value.
        /// </summary>
        private int status;
        /// <summary>
        /// The mobile-count flag and the upload flag are ints, not bools, so any integer can be
        /// stored in them.
        /// </summary>
        private int mobileInventory;
        /// <summary>
        /// CreateTime is a value type and holds DateTime.MinValue when not assigned.
        /// </summary>
        private DateTime createTime;
        /// <summary>
        /// The result is a bare long, and its meaning is not defined in this class.
        /// </summary>
        private long result;
        private String remark;
        private long userID;
        /// <summary>
        /// The attachment ID and the attachment count are set independently, so a count above zero
        /// with FileId 0 is not prevented.
        /// </summary>
        private long fileId;
        private int fileCount;
        private int isUpLoad;

        

        /// <summary>
        /// 行ID
        /// </summary>
        public long ID
        {
            get { return iD; }
            set { iD = value; }
        }

        /// <summary>
        /// 盘点任务ID
        /// </summary>
        public long InventoryID
        {
            get { return inventoryID; }
            set { inventoryID = value; }
        }
        /// <summary>
        /// 资产ID
        /// </summary>
        public long AssetsID
        {
            get { return assetsID; }
            set { assetsID = value; }
        }
        /// <summary>
        /// 0未盘点 1已盘点
        /// </summary>
        public int Status
        {
            get { return status; }
            set { status = value; }
        }
        /// <summary>
        /// 是否手机端盘点
        /// </summary>
        public int MobileInventory
        {
            get { return mobileInventory; }
            set { mobileInventory = value; }
        }
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreateTime
        {
            get { return createTime; }
            set { createTime = value; }
        }
        /// <summary>
        /// 盘点结果
        /// </summary>
        public long Result
        {
            get { return result; }
            set { result = value; }
        }
        /// <summary>
        /// 备注
        /// </summary>
        public String Remark
        {
            get { return remark; }
            set { remark = value; }
        }
    
        /// <summary>
        /// 盘点人
        /// </summary>
        public long UserID
        {
            get { return userID; }
            set { userID = value; }
        }
        /// <summary>
        /// 盘点时的附件ID
        /// </summary>
        public long FileId
        {
            get { return fileId; }
            set { fileId = value; }
        }
        /// <summary>
        /// 附件数量
        /// </summary>
        public int FileCount
        {
            get { return fileCount; }
            set { fileCount = value; }
        }
        /// <summary>
        /// 是否已上报
        /// </summary>
        public int IsUpLoad
        {
            get { return isUpLoad; }
            set { isUpLoad = value; }
        }
        

        /// <summary>
        /// UserName sits beside UserID, and both are set independently; nothing keeps the name
        /// matched to the ID.
        /// </summary>
        private String userName;
        public String UserName
        {
            get { return userName; }
            set { userName = value; }
        }
        // 资产上的字段
        private String assetsCode;
        private String assetsName;
        private String spec;
        /// <summary>
        /// The purchase date and original value are value types that default to DateTime.MinValue
        /// and 0 when the asset data is missing.
        /// </summary>
        private DateTime opDate;
        private Decimal orgValue;
        private String place;
        private String managerUserName;
        private String nowUserName;
        private String manageDepartmentName;
        private String departmentName;
        private String statusName;
        private String custodianName;
        /// <summary>
        /// The custodian ID is a string, unlike the long IDs above, so it is compared as text.
        /// </summary>
        private String custodianID;

        /// <summary>
        /// 保管人
        /// </summary>
        public String CustodianName
        {
            get { return custodianName; }
            set { custodianName = value; }
        }
        /// <summary>
        /// 保管人ID
        /// </summary>
        public String CustodianID
        {
            get { return custodianID; }
            set { custodianID = value; }
        }
        /// <summary>
        /// 资产状态
        /// </summary>
        public String StatusName
        {
            get { return statusName; }
            set { statusName = value; }
        }
        /// <summary>
        /// 资产编码
        /// </summary>
        public String AssetsCode
        {
            get { return assetsCode; }
            set { assetsCode = value; }
        }
        /// <summary>
        /// 资产名称
        /// </summary>
        public String AssetsName
        {
            get { return assetsName; }
            set { assetsName = value; }
        }
        /// <summary>
        /// 型号规格
        /// </summary>
        public String Spec
        {
            get { return spec; }
            set { spec = value; }
        }
        /// <summary>
        /// 购买时间
        /// </summary>
        public DateTime OpDate
        {
            get { return opDate; }
            set { opDate = value; }
        }
        /// <summary>
        /// 原值
        /// </summary>
        public Decimal OrgValue
        {
            get { return orgValue; }
            set { orgValue = value; }
        }
        /// <summary>
        /// 存放地点
        /// </summary>
        public String Place
        {
            get { return place; }
            set { place = value; }
        }
        /// <summary>
        /// 资产管理人
        /// </summary>
        public String ManagerUserName
        {
            get { return managerUserName; }
            set { managerUserName = value; }
        }
        /// <summary>
        /// 当前使用人
        /// </summary>
        public String NowUserName
        {
            get { return nowUserName; }
            set { nowUserName = value; }
        }
        /// <summary>
        /// 管理部门
        /// </summary>
        public String ManageDepartmentName
        {
            get { return manageDepartmentName; }
            set { manageDepartmentName = value; }
        }
        /// <summary>
        /// 当前使用科室
        /// </summary>
        public String DepartmentName
        {
            get { return departmentName; }
            set { departmentName = value; }
        }

        /// <summary>
        /// This explicit parameterless constructor leaves every field at its default value.
        /// </summary>
        public InventoryDetailE() { }
    }
}
