/*
 * Holds the fields of one plan row as plain get/set properties over private fields. The fields
 * cover its name, begin and end dates, type, mold and asset-type texts, scheme status, storehouse
 * identity, manager name and three workflow identifiers. Only PlanDetailID and StoreHouseID are
 * long. Everything else, dates included, is a string that starts null and is stored without
 * parsing or checks.
 */
namespace SydeBex.Entity.StoreHouseE
{
    public class MobilePlanE
    {
        private string _PlanName;
        public string PlanName
        {
            get { return _PlanName; }
            set { _PlanName = value; }
        }
        /// <summary>
        /// PlanDetailID is a long, the same type as MobileSchemeE.PlanDetailID, so the value passes
        /// between them without conversion.
        /// </summary>
        private long _PlanDetailID;
        public long PlanDetailID
        {
            get { return _PlanDetailID; }
            set { _PlanDetailID = value; }
        }
        /// <summary>
        /// Begin and end dates are plain strings. Comparing or sorting them as dates requires the
        /// caller to parse them, and nothing here ensures the begin date comes before the end date.
        /// </summary>
        private string _PlanBeginDate;
        public string PlanBeginDate
        {
            get { return _PlanBeginDate; }
            set { _PlanBeginDate = value; }
        }
        private string _PlanEndDate;
        public string PlanEndDate
        {
            get { return _PlanEndDate; }
            set { _PlanEndDate = value; }
        }
        private string _InventoryType;
        public string InventoryType
        {
            get { return _InventoryType; }
            set { _InventoryType = value; }
        }
        private string _InventoryMold;
        public string InventoryMold
        {
            get { return _InventoryMold; }
            set { _InventoryMold = value; }
        }
        private string _InventoryAssetType;
        public string InventoryAssetType
        {
            get { return _InventoryAssetType; }
            set { _InventoryAssetType = value; }
        }
        private string _SchemeStatus;
        public string SchemeStatus
        {
            get { return _SchemeStatus; }
            set { _SchemeStatus = value; }
        }
        /// <summary>
        /// StoreHouseID is a long here, as in MobileSchemeListE and MobileQuerySchemeE, while
        /// MobileQueryPlanE holds its StoreHouseId as an int.
        /// </summary>
        private long _StoreHouseID;
        public long StoreHouseID
        {
            get { return _StoreHouseID; }
            set { _StoreHouseID = value; }
        }
        private string _StoreHouseName;
        public string StoreHouseName
        {
            get { return _StoreHouseName; }
            set { _StoreHouseName = value; }
        }
        private string _SHManageUserName;
        public string SHManageUserName
        {
            get { return _SHManageUserName; }
            set { _SHManageUserName = value; }
        }
        /// <summary>
        /// ErpProcessTaskID, StepID and LanLingBPMIncident are opaque strings that no member here
        /// reads or combines.
        /// </summary>
        private string _ErpProcessTaskID;
        public string ErpProcessTaskID
        {
            get { return _ErpProcessTaskID; }
            set { _ErpProcessTaskID = value; }
        }
        private string _StepID;
        public string StepID
        {
            get { return _StepID; }
            set { _StepID = value; }
        }
        private string _LanLingBPMIncident;
        public string LanLingBPMIncident
        {
            get { return _LanLingBPMIncident; }
            set { _LanLingBPMIncident = value; }
        }
    }
}
