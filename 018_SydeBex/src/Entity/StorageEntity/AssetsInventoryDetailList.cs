/*
 * Define two row shapes for asset inventory work. One is a plan row with its name, department,
 * administrator, asset type, inventory type, status and planned dates. The other is a detail row
 * that describes one asset in a plan along with its inventory result. Both types only store values
 * in private fields behind pass-through properties. The detail row points to an asset through
 * AssetsID and also carries its own code, name, brand and status strings, which do not follow
 * later changes made elsewhere.
 */
using System;

namespace SydeBex.Entity.StorageEntity
{
    /// <summary>
    /// 资产盘点方案清单
    /// </summary>
    public class AssetsInventoryPlanList
    {
        private Int64 _id;
        private string _planName;
        private string _department;
        private string _departmentID;
        private string _adminUser;
        private string _assetsType;
        private string _inventoryType;
        /// <summary>
        /// SchemeStatus is free text, so no fixed set of states is enforced here.
        /// </summary>
        private string _schemeStatus;
        /// <summary>
        /// The planned dates are strings; nothing checks their format or that PlanBeginDate comes
        /// before PlanEndDate.
        /// </summary>
        private string _planBeginDate;
        private string _planEndDate;
        public Int64 ID
        {
            get { return _id; }
            set { _id = value; }
        }
        public string PlanName
        {
            get { return _planName; }
            set { _planName = value; }
        }
        public string Department
        {
            get { return _department; }
            set { _department = value; }
        }
        public string DepartmentID
        {
            get { return _departmentID; }
            set { _departmentID = value; }
        }
        public string AdminUser
        {
            get { return _adminUser; }
            set { _adminUser = value; }
        }
        public string AssetsType
        {
            get { return _assetsType; }
            set { _assetsType = value; }
        }
        public string InventoryType
        {
            get { return _inventoryType; }
            set { _inventoryType = value; }
        }
        public string SchemeStatus
        {
            get { return _schemeStatus; }
            set { _schemeStatus = value; }
        }
        public string PlanBeginDate
        {
            get { return _planBeginDate; }
            set { _planBeginDate = value; }
        }
        public string PlanEndDate
        {
            get { return _planEndDate; }
            set { _planEndDate = value; }
        }
    }
    /// <summary>
    /// 资产盘点方案具体清单
    /// </summary>
    public class AssetsInventoryPlanDetailList
    {
        private Int64 _id;
        /// <summary>
        /// AssetsID is held apart from ID, so the two values can differ; both are 64-bit and
        /// default to 0.
        /// </summary>
        private Int64 _assetsID;
        private string _assetsCode;
        private string _assetsName;
        private string _brand;
        private string _speType;
        private string _assetsStatus;
        private string _location;
        /// <summary>
        /// InventoryResult is a string, so an unset result reads null rather than a default value.
        /// </summary>
        private string _inventoryResult;
        /// <summary>
        /// TotalRecordCount is stored on each row, so in a list every row carries its own copy of
        /// the count, and it reads 0 when not filled.
        /// </summary>
        private int _totalRecordCount;
        public Int64 ID
        {
            get { return _id; }
            set { _id = value; }
        }

        public Int64 AssetsID
        {
            get { return _assetsID; }
            set { _assetsID = value; }
        }
        public string AssetsCode
        {
            get { return _assetsCode; }
            set { _assetsCode = value; }
        }
        public string AssetsName
        {
            get { return _assetsName; }
            set { _assetsName = value; }
        }
        public string Brand
        {
            get { return _brand; }
            set { _brand = value; }
        }
        public string SpeType
        {
            get { return _speType; }
            set { _speType = value; }
        }
        public string AssetsStatus
        {
            get { return _assetsStatus; }
            set { _assetsStatus = value; }
        }
        public string Location
        {
            get { return _location; }
            set { _location = value; }
        }
        public string InventoryResult
        {
            get { return _inventoryResult; }
            set { _inventoryResult = value; }
        }

        public int TotalRecordCount
        {
            get { return _totalRecordCount; }
            set { _totalRecordCount = value; }
        }
    }
}
