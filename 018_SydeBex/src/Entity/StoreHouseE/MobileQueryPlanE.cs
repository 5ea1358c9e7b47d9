/*
 * Carries the filters and paging for a plan query as get/set properties over private fields. The
 * filters are user, plan name, type, status, storehouse and a date range, with page size and page
 * index for paging. Every member is a plain store except PageSize, whose getter replaces any value
 * of zero or less with 50. Strings start null and numbers start at 0.
 */
namespace SydeBex.Entity.StoreHouseE
{
    /// <summary>
    /// 查询计划参数
    /// </summary>
    public class MobileQueryPlanE
    {
        /// <summary>
        /// 查询用户ID
        /// </summary>
        private long _UserId;
        public long UserId
        {
            get { return _UserId; }
            set { _UserId = value; }
        }
        /// <summary>
        /// 查询计划名称
        /// </summary>
        private string _PlanName;
        public string PlanName
        {
            get { return _PlanName; }
            set { _PlanName = value; }
        }
        /// <summary>
        /// 计划类型
        /// </summary>
        private string _InventoryType;
        public string InventoryType
        {
            get { return _InventoryType; }
            set { _InventoryType = value; }
        }
        /// <summary>
        /// 计划状态
        /// </summary>
        private string _SchemeStatus;
        public string SchemeStatus
        {
            get { return _SchemeStatus; }
            set { _SchemeStatus = value; }
        }
        /// <summary>
        /// 库房ID
        /// </summary>
        private int _StoreHouseId;
        /// <summary>
        /// StoreHouseId is an int here, while MobileQuerySchemeE and MobilePlanE use long, so a
        /// long value must be narrowed to fit.
        /// </summary>
        public int StoreHouseId
        {
            get { return _StoreHouseId; }
            set { _StoreHouseId = value; }
        }

        private int _pageSize;
        public int PageSize
        {
            get
            {
                // The field keeps the value as set, and only reads are substituted. Setting 0 or
                // -5 makes PageSize read 50, while setting 20 reads 20.
                if (_pageSize > 0)
                {
                    return _pageSize;
                }else
                {
                    return 50;
                }
            }
            set
            {
                _pageSize = value;
            }
        }

        /// <summary>
        /// PageIndex has no fallback and no lower bound, so an unset index reads 0 and a negative
        /// index is returned as given.
        /// </summary>
        private int _PageIndex;
        public int PageIndex
        {
            get { return _PageIndex; }
            set { _PageIndex = value; }
        }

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
    }
}
