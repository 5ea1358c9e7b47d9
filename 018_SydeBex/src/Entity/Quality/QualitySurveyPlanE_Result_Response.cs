using System;
using System.Collections.Generic;

namespace SydeBex.Entity.Quality
{
    /// <summary>
    /// 响应客户查勘业务获取查勘结果
    /// </summary>
    public class QualitySurveyPlanE_Result_Response
    {
        /// <summary>
        /// 品质查勘ID
        /// </summary>
        private Int64 _SurveyPlanID;

        /// <summary>
        /// 品质查勘ID
        /// </summary>
        public Int64 SurveyPlanID
        {
            // Full result of one survey: the plan header, house and customer fields copied flat,
            // and the nested questions with their answers.
            get { return _SurveyPlanID; }
            set { _SurveyPlanID = value; }
        }

        /// <summary>
        /// 品质查勘编码
        /// </summary>
        private string _SurveyPlanCode;

        /// <summary>
        /// 计划编码
        /// </summary>
        public string SurveyPlanCode
        {
            // Both SurveyPlanCode and SurveyPlanName are free strings with no format rule here,
            // and both may be null.
            get { return _SurveyPlanCode; }
            set { _SurveyPlanCode = value; }
        }

        /// <summary>
        /// 品质查勘名称
        /// </summary>
        private string _SurveyPlanName;

        /// <summary>
        /// 查勘计划名称
        /// </summary>
        public string SurveyPlanName
        {
            get { return _SurveyPlanName; }
            set { _SurveyPlanName = value; }
        }

        /// <summary>
        /// 查勘类型
        /// </summary>
        private Int32 _SurveyPlanType;

        /// <summary>
        /// 查勘类型
        /// </summary>
        public Int32 SurveyPlanType
        {
            // SurveyPlanType is a raw Int32 code whose meaning is not defined here. It is 0 when
            // unset.
            get { return _SurveyPlanType; }
            set { _SurveyPlanType = value; }
        }


        /// <summary>
        /// 查勘计划描述
        /// </summary>
        private string _SurveyPlanRemark;

        /// <summary>
        /// 查勘计划描述
        /// </summary>
        public string SurveyPlanRemark
        {
            get { return _SurveyPlanRemark; }
            set { _SurveyPlanRemark = value; }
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
            // HouseStatus is a string here but an int in QualitySurveyPlanE_SaveObject, so the
            // value is not shared by direct assignment.
            get { return _HouseStatus; }
            set { _HouseStatus = value; }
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
            // OpDate is non-nullable, so an unset survey time reads as DateTime.MinValue.
            get { return _OpDate; }
            set { _OpDate = value; }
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
        /// 问题列表
        /// </summary>
        private List<QualitySurveyPlanE_QuestionDetail> _QuestionDetailList;

        /// <summary>
        /// 问题列表
        /// </summary>
        public List<QualitySurveyPlanE_QuestionDetail> QuestionDetailList
        {
            // This class never creates the list, so it stays null until assigned. Iterating it
            // without a null check throws NullReferenceException.
            get { return _QuestionDetailList; }
            set { _QuestionDetailList = value; }
        }



    }
}
