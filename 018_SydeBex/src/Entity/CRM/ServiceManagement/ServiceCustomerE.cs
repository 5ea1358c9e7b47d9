/*
 * Holds a summary of one customer service work order: number, customer, title, reception date and
 * user, state, type, level, progress, content, feedback category, ID, report photo ID and state
 * value. Every property reads and writes its field, with no checks or derived values.
 */
using System;
using COSystemLib;
using COSystemLib.Base;
namespace SydeBex.Entity.CRM.ServiceManagement
{
    /// <summary>
    /// 客户服务工单实体类
    /// </summary>
    public class ServiceCustomerE
    {
        #region 构造
        public ServiceCustomerE()
        {
        }
        #endregion
        #region 构造属性
        /// <summary>
        /// 来访编号
        /// </summary>
        private string _ServicesID;
        public string ServicesID
        {
            set { _ServicesID = value; }
            get { return _ServicesID; }
        }
        /// <summary>
        /// 客户ID
        /// </summary>
        private string _CustomerID;
        /// <summary>
        /// The customer ID is text here, while EldadexServiceRepairE stores CustomerID as a long,
        /// so values moved between them need converting.
        /// </summary>
        public string CustomerID
        {
            set { _CustomerID = value; }
            get { return _CustomerID; }
        }
        /// <summary>
        /// 客户姓名
        /// </summary>
        private string _CustomerName;
        public string CustomerName
        {
            set { _CustomerName = value; }
            get { return _CustomerName; }
        }
        /// <summary>
        /// 工单标题
        /// </summary>
        private string _Title;
        public string Title
        {
            set { _Title = value; }
            get { return _Title; }
        }
        /// <summary>
        /// 来访日期
        /// </summary>
        private DateTime _ReceptionDate;
        /// <summary>
        /// A non-nullable DateTime, so an unset reception date reads as DateTime.MinValue rather
        /// than null, and callers must treat that value as missing.
        /// </summary>
        public DateTime ReceptionDate
        {
            set { _ReceptionDate = value; }
            get { return _ReceptionDate; }
        }
        /// <summary>
        /// 经办人
        /// </summary>
        private string _ReceptionUserName;
        public string ReceptionUserName
        {
            set { _ReceptionUserName = value; }
            get { return _ReceptionUserName; }
        }
        /// <summary>
        /// 服务状态
        /// </summary>
        private string _ServiceStateName;
        public string ServiceStateName
        {
            set { _ServiceStateName = value; }
            get { return _ServiceStateName; }
        }
        /// <summary>
        /// 服务类型 
        /// </summary>
        private string _TypeName;
        /// <summary>
        /// Type and level are held only as display names here, with no numeric codes alongside
        /// them.
        /// </summary>
        public string TypeName
        {
            set { _TypeName = value; }
            get { return _TypeName; }
        }
        /// <summary>
        /// 服务级别
        /// </summary>
        private string _LevelName;
        public string LevelName
        {
            set { _LevelName = value; }
            get { return _LevelName; }
        }
        /// <summary>
        /// 进度状态
        /// </summary>
        private string _ProgressStatus;
        /// <summary>
        /// Stored separately from ServiceStateName and ServiceState; nothing here keeps the three
        /// consistent.
        /// </summary>
        public string ProgressStatus
        {
            set { _ProgressStatus = value; }
            get { return _ProgressStatus; }
        }
        /// <summary>
        /// 工单内容
        /// </summary>
        private string _Content;
        public string Content
        {
            set { _Content = value; }
            get { return _Content; }
        }
        /// <summary>
        /// 反馈分类
        /// </summary>
        private string _StyleCatalog;
        public string StyleCatalog
        {
            set { _StyleCatalog = value; }
            get { return _StyleCatalog; }
        }
        /// <summary>
        /// ID
        /// </summary>
        private long _ID;
        /// <summary>
        /// The numeric ID, separate from the text ServicesID above; the two are not tied together
        /// here.
        /// </summary>
        public long ID
        {
            set { _ID = value; }
            get { return _ID; }
        }
        /// <summary>
        /// 报修图片
        /// </summary>
        private long _ReportPhoto;
        /// <summary>
        /// A single photo ID that is 0 when unset; this class holds no photo list.
        /// </summary>
        public long ReportPhoto
        {
            set { _ReportPhoto = value; }
            get { return _ReportPhoto; }
        }

        /// <summary>
        /// Holds the state value while ServiceStateName holds its label; the two are set
        /// independently.
        /// </summary>
        private string _ServiceState;

        /// <summary>
        /// ServiceState
        /// </summary>
        public string ServiceState
        {
            get { return _ServiceState; }
            set { _ServiceState = value; }
        }
        #endregion
    }
    
}
