using System;

namespace SydeBex.Entity.Quality
{
    /// <summary>
    /// 响应客户查勘业务查询返回对象
    /// </summary>
    public class QualitySurveyPlanE_QueryList_Response
    {
        /// <summary>
        /// 客户ID
        /// </summary>
        private long _SurveyObjectID;

        /// <summary>
        /// 客户ID
        /// </summary>
        public long SurveyObjectID
        {
            // One row of the survey list query. SurveyObjectID has the same name and type as the
            // key taken by QualitySurveyPlanE_Result_Request.
            get { return _SurveyObjectID; }
            set { _SurveyObjectID = value; }
        }

        /// <summary>
        /// 客户姓名
        /// </summary>
        private string _CustomerName;

        /// <summary>
        /// 客户姓名
        /// </summary>
        public string CustomerName
        {
            get { return _CustomerName; }
            set { _CustomerName = value; }
        }

        /// <summary>
        /// 客户手机
        /// </summary>
        private string _MobilePhone;

        /// <summary>
        /// 客户手机
        /// </summary>
        public string MobilePhone
        {
            get { return _MobilePhone; }
            set { _MobilePhone = value; }
        }

        /// <summary>
        /// 客户类型 
        /// </summary>
        private string _CustomerType;

        /// <summary>
        /// 客户类型 
        /// </summary>
        public string CustomerType
        {
            get { return _CustomerType; }
            set { _CustomerType = value; }
        }

        /// <summary>
        /// 房源名称
        /// </summary>
        private string _HouseName;

        /// <summary>
        /// 房源名称
        /// </summary>
        public string HouseName
        {
            get { return _HouseName; }
            set { _HouseName = value; }
        }

        /// <summary>
        /// 房屋状态：空关、已租 
        /// </summary>
        private string _HouseStatus;

        /// <summary>
        /// 房屋状态：空关、已租 
        /// </summary>
        public string HouseStatus
        {
            // HouseStatus is a string here but an int in QualitySurveyPlanE_SaveObject, so the two
            // cannot be assigned directly.
            get { return _HouseStatus; }
            set { _HouseStatus = value; }
        }

        /// <summary>
        /// 查勘人 
        /// </summary>
        private string _OpName;

        /// <summary>
        /// 查勘人 
        /// </summary>
        public string OpName
        {
            get { return _OpName; }
            set { _OpName = value; }
        }

        /// <summary>
        /// 查勘时间 
        /// </summary>
        private DateTime _OpDate;

        /// <summary>
        /// 查勘时间 
        /// </summary>
        public DateTime OpDate
        {
            // OpDate is non-nullable, so a row without a survey time shows DateTime.MinValue
            // rather than null.
            get { return _OpDate; }
            set { _OpDate = value; }
        }

        /// <summary>
        /// 查勘地点
        /// </summary>
        private string _SurveyLocation;

        /// <summary>
        /// 查勘地点
        /// </summary>
        public string SurveyLocation
        {
            get { return _SurveyLocation; }
            set { _SurveyLocation = value; }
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
            // SurveyStatus is a string, the same type as the SurveyStatus filter on
            // QualitySurveyPlanE_Query_Request.
            get { return _SurveyStatus; }
            set { _SurveyStatus = value; }
        }
    }

}
