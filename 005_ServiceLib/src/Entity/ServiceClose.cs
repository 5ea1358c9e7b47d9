/*
 * Holds the data for closing a service as a plain entity. It keeps the service and assisting
 * company numbers, title, reason, task content, detail text, an attachment ID, the close date, the
 * closing user and the company name. It has no methods, so nothing checks that fields agree, for
 * example that PurveyCompanyName matches PurveyCompanyID.
 */
using System;

using COSystemLib.Base;

namespace ServiceLib.Entity
{
    //服务办结实体类
    public class ServiceClose : NSEntityBase
    {
        /// <summary>
        /// ServiceID and PurveyCompanyID are int here, while other entities keep IDs as Int64, so
        /// values copied from those must fit in 32 bits.
        /// </summary>
        private int _serviceID;
        /// <summary>
        /// 服务ID
        /// </summary>
        public int ServiceID
        {
            set { _serviceID = value; }
            get { return _serviceID; }
        }
        private string _submitTitle;
        /// <summary>
        /// 办结标题
        /// </summary>
        public string SubmitTitle
        {
            set { _submitTitle = value; }
            get { return _submitTitle; }
        }
        private string _submitReason;
        /// <summary>
        /// 办结原因
        /// </summary>
        public string SubmitReason
        {
            set { _submitReason = value; }
            get { return _submitReason; }
        }
        private int _purveyCompanyID;
        /// <summary>
        /// 协办公司编号
        /// </summary>
        public int PurveyCompanyID
        {
            set { _purveyCompanyID = value; }
            get { return _purveyCompanyID; }
        }
        private string _taskContent;
        /// <summary>
        /// 任务内容
        /// </summary>
        public string TaskContent
        {
            set { _taskContent = value; }
            get { return _taskContent; }
        }
        private string _submitDetail;
        /// <summary>
        /// 办结详细信息
        /// </summary>
        public string SubmitDetail
        {
            set { _submitDetail = value; }
            get { return _submitDetail; }
        }
        private Int64 _fileID;
        /// <summary>
        /// 附件ID
        /// </summary>
        public Int64 FileID
        {
            set { _fileID = value; }
            get { return _fileID; }
        }
        /// <summary>
        /// SubmitDate is a non-nullable DateTime, so an unset close date reads as DateTime.MinValue
        /// rather than null.
        /// </summary>
        private DateTime _submitDate;
        /// <summary>
        /// 办结时间
        /// </summary>
        public DateTime SubmitDate
        {
            set { _submitDate = value; }
            get { return _submitDate; }
        }
        /// <summary>
        /// The closing user is stored as text, not as a numeric user ID.
        /// </summary>
        private string _submitUser;
        /// <summary>
        /// 办结人
        /// </summary>
        public string SubmitUser
        {
            set { _submitUser = value; }
            get { return _submitUser; }
        }

        private string _purveyCompanyName;
        /// <summary>
        /// 协办公司名称
        /// </summary>
        public string PurveyCompanyName
        {
            set { _purveyCompanyName = value; }
            get { return _purveyCompanyName; }
        }
    }
}
