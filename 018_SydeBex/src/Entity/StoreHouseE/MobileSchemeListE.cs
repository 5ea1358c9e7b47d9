/*
 * Holds one row of a scheme list as plain get/set properties over private fields. The fields are
 * scheme name and ID, a cutoff date, a check flag and status text, plan name, storehouse ID and
 * name, checker name and department. SchemeID and StoreHouseID are long and IsCheck is an int. The
 * rest are strings, including the date, which is stored without parsing.
 */
namespace SydeBex.Entity.StoreHouseE
{
    /// <summary>
    /// 盘点方案列表 
    /// </summary>
    public class MobileSchemeListE
    {
        private string _SchemeName;
        /// <summary>
        /// 方案名称 
        /// </summary>
        public string SchemeName
        {
            get { return _SchemeName; }
            set { _SchemeName = value; }
        }
        private long _SchemeID;
        /// <summary>
        /// 方案ID
        /// </summary>
        public long SchemeID
        {
            get { return _SchemeID; }
            set { _SchemeID = value; }
        }
        /// <summary>
        /// ToDate is text, so comparing it with a date requires the caller to parse it, and its
        /// format is whatever the writer supplied.
        /// </summary>
        private string _ToDate;
        /// <summary>
        /// 截止日期
        /// </summary>
        public string ToDate
        {
            get { return _ToDate; }
            set { _ToDate = value; }
        }
        /// <summary>
        /// IsCheck starts at 0, which is neither listed value, so an unset row reads as neither
        /// state. The setter accepts any int.
        /// </summary>
        private int _IsCheck;
        /// <summary>
        /// 盘点标识
        /// 1：未盘点   2：已盘点
        /// </summary>
        public int IsCheck
        {
            get { return _IsCheck; }
            set { _IsCheck = value; }
        }
        /// <summary>
        /// CheckStatus is free text kept separately from IsCheck, and nothing here keeps the two
        /// consistent.
        /// </summary>
        private string _CheckStatus;
        /// <summary>
        /// 方案状态
        /// </summary>
        public string CheckStatus
        {
            get { return _CheckStatus; }
            set { _CheckStatus = value; }
        }
        private string _PlanName;
        /// <summary>
        /// 盘点计划名称
        /// </summary>
        public string PlanName
        {
            get { return _PlanName; }
            set { _PlanName = value; }
        }
        private long _StoreHouseID;
        /// <summary>
        ///  库房ID
        /// </summary>
        public long StoreHouseID
        {
            get { return _StoreHouseID; }
            set { _StoreHouseID = value; }
        }
        private string _StoreHouseName;
        /// <summary>
        /// 库房名称
        /// </summary>
        public string StoreHouseName
        {
            get { return _StoreHouseName; }
            set { _StoreHouseName = value; }
        }
        private string _CheckUserName;
        /// <summary>
        /// 盘点人用户名
        /// </summary>
        public string CheckUserName
        {
            get { return _CheckUserName; }
            set { _CheckUserName = value; }
        }
        private string _DeptName;
        /// <summary>
        /// 部门名称
        /// </summary>
        public string DeptName
        {
            get { return _DeptName; }
            set { _DeptName = value; }
        }
    }
}
