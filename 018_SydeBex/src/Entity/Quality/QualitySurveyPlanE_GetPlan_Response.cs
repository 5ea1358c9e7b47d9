using System;

namespace SydeBex.Entity.Quality
{
    /// <summary>
    /// 响应客户查勘业务获取查勘任务列表
    /// </summary>
    public class QualitySurveyPlanE_GetPlan_Response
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
            // One row of the task list returned for a house. Owner and tenant details are copied
            // flat onto the plan row.
            get { return _SurveyPlanID; }
            set { _SurveyPlanID = value; }
        }

        /// <summary>
        /// 计划编码
        /// </summary>
        private string _SurveyPlanCode;

        /// <summary>
        /// 计划编码
        /// </summary>
        public string SurveyPlanCode
        {
            get { return _SurveyPlanCode; }
            set { _SurveyPlanCode = value; }
        }

        /// <summary>
        /// 查勘计划名称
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
        /// 是否查勘
        /// </summary>
        private Int32 _IsSurveied;

        /// <summary>
        /// 是否查勘
        /// </summary>
        public Int32 IsSurveied
        {
            // IsSurveied is an Int32 flag, not a bool. Any nonzero value reaches callers
            // unchanged, and an unset value is 0.
            get { return _IsSurveied; }
            set { _IsSurveied = value; }
        }

        /// <summary>
        /// 业主名称
        /// </summary>
        private string _OwnerName;

        /// <summary>
        /// 业主名称
        /// </summary>
        public string OwnerName
        {
            get { return _OwnerName; }
            set { _OwnerName = value; }
        }

        /// <summary>
        /// 业主手机号码
        /// </summary>
        private string _OwnerMobilePhone;

        /// <summary>
        /// 业主手机号码
        /// </summary>
        public string OwnerMobilePhone
        {
            // Phone numbers are kept as strings, so leading zeros and a leading '+' survive. No
            // format is checked.
            get { return _OwnerMobilePhone; }
            set { _OwnerMobilePhone = value; }
        }

        /// <summary>
        /// 租客名称
        /// </summary>
        private string _TenantName;

        /// <summary>
        /// 租客名称
        /// </summary>
        public string TenantName
        {
            get { return _TenantName; }
            set { _TenantName = value; }
        }

        /// <summary>
        /// 租客手机号码
        /// </summary>
        private string _TenantMobilePhone;
        
        /// <summary>
        /// 租客手机号码
        /// </summary>
        public string TenantMobilePhone
        {
            // Owner and tenant fields are separate pairs, and nothing here requires either pair to
            // be filled.
            get { return _TenantMobilePhone; }
            set { _TenantMobilePhone = value; }
        }


        /// <summary>
        /// 任务创建人
        /// </summary>
        private string _OpName;

        /// <summary>
        /// 任务创建人
        /// </summary>
        public string OpName
        {
            get { return _OpName; }
            set { _OpName = value; }
        }

        /// <summary>
        /// 任务创建时间
        /// </summary>
        private DateTime _OpDate;

        /// <summary>
        /// 任务创建时间
        /// </summary>
        public DateTime OpDate
        {
            // OpDate is a non-nullable DateTime, so an unset value is DateTime.MinValue rather
            // than null.
            get { return _OpDate; }
            set { _OpDate = value; }
        }
    }
}
