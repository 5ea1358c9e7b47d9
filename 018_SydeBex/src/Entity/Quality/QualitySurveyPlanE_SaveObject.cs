namespace SydeBex.Entity.Quality
{
    /// <summary>
    /// 保存品质查勘对象
    /// </summary>
    public class QualitySurveyPlanE_SaveObject
    {
        /// <summary>
        /// 计划ID
        /// </summary>
        private long _SurveyPlanID;

        /// <summary>
        /// 计划ID
        /// </summary>
        public long SurveyPlanID
        {
            // Input for creating a survey object. SurveyPlanID and HouseID are non-nullable, so
            // each is 0 if omitted.
            get { return _SurveyPlanID; }
            set { _SurveyPlanID = value; }
        }

        /// <summary>
        /// 房源ID
        /// </summary>
        private long _HouseID;

        /// <summary>
        /// 房源ID
        /// </summary>
        public long HouseID
        {
            get { return _HouseID; }
            set { _HouseID = value; }
        }

        /// <summary>
        /// 客户名称
        /// </summary>
        private string _CustomerName;

        /// <summary>
        /// 客户名称
        /// </summary>
        public string CustomerName
        {
            get { return _CustomerName; }
            set { _CustomerName = value; }
        }

        /// <summary>
        ///客户类型 
        /// </summary>
        private string _CustomerType;

        /// <summary>
        ///客户类型 
        /// </summary>
        public string CustomerType
        {
            get { return _CustomerType; }
            set { _CustomerType = value; }
        }

        /// <summary>
        /// 客户手机号码
        /// </summary>
        private string _MobilePhone;

        /// <summary>
        /// 客户手机号码
        /// </summary>
        public string MobilePhone
        {
            get { return _MobilePhone; }
            set { _MobilePhone = value; }
        }

        /// <summary>
        /// 房屋状态
        /// </summary>
        private int _HouseStatus;

        /// <summary>
        /// 房屋状态
        /// </summary>
        public int HouseStatus
        {
            // HouseStatus is an int code here, while the query and result responses carry it as a
            // string.
            get { return _HouseStatus; }
            set { _HouseStatus = value; }
        }

        /// <summary>
        /// 查勘纬度
        /// </summary>
        private string _SurveyLat;

        /// <summary>
        /// 查勘纬度
        /// </summary>
        public string SurveyLat
        {
            get { return _SurveyLat; }
            set { _SurveyLat = value; }
        }

        /// <summary>
        /// 查勘经度
        /// </summary>
        private string _SurveyLng;

        /// <summary>
        /// 查勘经度
        /// </summary>
        public string SurveyLng
        {
            // Latitude and longitude are strings, so no numeric range check (−90..90, −180..180)
            // happens here. Empty or non-numeric text is kept as given.
            get { return _SurveyLng; }
            set { _SurveyLng = value; }
        }

        /// <summary>
        /// 查勘定位
        /// </summary>
        private string _SurveyLocation;

        /// <summary>
        /// 查勘定位
        /// </summary>
        public string SurveyLocation
        {
            // SurveyLocation is free text stored beside the coordinates, and nothing keeps it
            // consistent with them.
            get { return _SurveyLocation; }
            set { _SurveyLocation = value; }
        }
    }
}
