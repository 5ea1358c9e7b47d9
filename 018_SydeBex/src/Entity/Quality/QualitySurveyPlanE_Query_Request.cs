namespace SydeBex.Entity.Quality
{
    /// <summary>
    /// Filter and paging input for the survey list. All filters are strings with no parsing here,
    /// so null, empty and malformed text all pass through unchanged.
    /// </summary>
    public class QualitySurveyPlanE_Query_Request
    {
        /// <summary>
        /// 每页显示行数
        /// </summary>
        private int _PageSize;
        /// <summary>
        /// 每页显示行数
        /// </summary>
        public int PageSize
        {
            get { return _PageSize; }
            set { _PageSize = value; }
        }

        /// <summary>
        /// 当前页码
        /// </summary>
        private int _PageIndex;
        /// <summary>
        /// 当前页码
        /// </summary>
        public int PageIndex
        {
            // PageSize and PageIndex are unchecked ints, so zero or negative values pass through.
            // Whether PageIndex starts at 0 or 1 is not fixed by this class.
            get { return _PageIndex; }
            set { _PageIndex = value; }
        }

        /// <summary>
        /// 客户信息（姓名、手机号）
        /// </summary>
        private string _CustomerInfo;
        /// <summary>
        /// 客户信息（姓名、手机号）
        /// </summary>
        public string CustomerInfo
        {
            get { return _CustomerInfo; }
            set { _CustomerInfo = value; }
        }

        /// <summary>
        /// 房源ID
        /// </summary>
        private string _HouseID;
        /// <summary>
        /// 房源ID
        /// </summary>
        public string HouseID
        {
            // HouseID is a string here, unlike the long HouseID in the other requests, so it is
            // not guaranteed to be numeric.
            get { return _HouseID; }
            set { _HouseID = value; }
        }

        /// <summary>
        /// 查勘状态
        /// </summary>
        private string _SurveyStatus;
        /// <summary>
        /// 查勘状态
        /// </summary>
        public string SurveyStatus
        {
            get { return _SurveyStatus; }
            set { _SurveyStatus = value; }
        }

        /// <summary>
        /// 查勘日期
        /// </summary>
        private string _SurveyBeginDate;
        /// <summary>
        /// 查勘日期
        /// </summary>
        public string SurveyBeginDate
        {
            // Begin and end dates are strings, not DateTime. Their format, and whether the end
            // date is inclusive, are not enforced here.
            get { return _SurveyBeginDate; }
            set { _SurveyBeginDate = value; }
        }

        /// <summary>
        /// 查询结束日期
        /// </summary>
        private string _SurveyEndDate;
        /// <summary>
        /// 查询结束日期
        /// </summary>
        public string SurveyEndDate
        {
            get { return _SurveyEndDate; }
            set { _SurveyEndDate = value; }
        }


        /// <summary>
        /// 记录总数
        /// </summary>
        private int _totalCount;
        /// <summary>
        /// 记录总数
        /// </summary>
        public int totalCount
        {
            // totalCount sits on the request object beside the paging fields and defaults to 0.
            get { return _totalCount; }
            set { _totalCount = value; }
        }

    }
}
