/*
 * Carries the filters and paging for a scheme query as get/set properties over private fields. The
 * filters are user, plan and scheme names, storehouse, two date ranges and a check flag, with page
 * size and page index for paging. PageSize alone has logic: it reads as 50 whenever the stored
 * value is zero or less. Everything else is returned exactly as set, with strings starting null
 * and numbers at 0.
 */
namespace SydeBex.Entity.StoreHouseE
{
    /// <summary>
    /// 查询盘点方案参数
    /// </summary>
    public class MobileQuerySchemeE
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
        /// 查询方案名称
        /// </summary>
        private string _SchemeName;
        public string SchemeName
        {
            get { return _SchemeName; }
            set { _SchemeName = value; }
        }
        /// <summary>
        /// 仓库ID
        /// </summary>
        private long _StoreHouseId;
        public long StoreHouseId
        {
            get { return _StoreHouseId; }
            set { _StoreHouseId = value; }
        }
        /// <summary>
        /// 查询开始日期
        /// </summary>
        private string _BeginDate;
        public string BeginDate
        {
            get { return _BeginDate; }
            set { _BeginDate = value; }
        }
        /// <summary>
        /// 查询结束日期
        /// </summary>
        private string _EndDate;
        public string EndDate
        {
            get { return _EndDate; }
            set { _EndDate = value; }
        }

        /// <summary>
        /// CheckBeginDate and CheckEndDate form a second date range beside BeginDate and EndDate.
        /// All four are plain strings with no parsing, and nothing ties the two ranges together.
        /// </summary>
        private string _CheckBeginDate;
        public string CheckBeginDate
        {
            get { return _CheckBeginDate; }
            set { _CheckBeginDate = value; }
        }
        private string _CheckEndDate;
        public string CheckEndDate
        {
            get { return _CheckEndDate; }
            set { _CheckEndDate = value; }
        }
        /// <summary>
        /// IsCheck starts at 0, which is neither of the two values listed on
        /// MobileSchemeListE.IsCheck. The setter accepts any int.
        /// </summary>
        private int _IsCheck;
        public int IsCheck
        {
            get { return _IsCheck; }
            set { _IsCheck = value; }
        }


        private int _pageSize;
        public int PageSize
        {
            get
            {
                // The same rule applies as in MobileQueryPlanE.PageSize: a stored 0 (the default)
                // or a negative value reads back as 50, while a positive value such as 10 reads
                // back unchanged.
                if (_pageSize > 0)
                {
                    return _pageSize;
                }
                else
                {
                    return 50;
                }
            }
            set
            {
                _pageSize = value;
            }
        }

        private int _PageIndex;
        public int PageIndex
        {
            get { return _PageIndex; }
            set { _PageIndex = value; }
        }
    }
}
