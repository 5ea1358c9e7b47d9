/*
 * Pairs a query type with its result row type. ServiceSearch gathers filter values, a sort key and
 * paging numbers, all taken as given. ServiceSearchModel holds one returned record, with
 * identifiers, contact data, state values and an attachment list. Neither type converts the
 * other's values, so the query's string PrecinctID and the result's long PrecinctID are matched
 * only by whatever code fills them.
 */
using System.Collections.Generic;
using SydeBex.Entity.BaseObj;
using COSystemLib.Base;

namespace SydeBex.Entity.CRM.ServiceManagement
{
    /// <summary>
    /// 办件查询
    /// </summary>
    public class ServiceSearch
    {
        /// <summary>
        /// Every filter here is a string kept as given, and this type does not decide whether null
        /// or empty means no filter.
        /// </summary>
        private string _PrecinctID;
        public string PrecinctID
        {
            get { return _PrecinctID; }
            set { _PrecinctID = value; }
        }
        private string _FlowCatalog;
        public string FlowCatalog
        {
            get { return _FlowCatalog; }
            set { _FlowCatalog = value; }
        }

        private string _Keyword;
        public string Keyword
        {
            get { return _Keyword; }
            set { _Keyword = value; }
        }

        private string _FlowState;
        public string FlowState
        {
            get { return _FlowState; }
            set { _FlowState = value; }
        }

        private string _ServiceLevel;
        public string ServiceLevel
        {
            get { return _ServiceLevel; }
            set { _ServiceLevel = value; }
        }

        private string _Sources;
        public string Sources
        {
            get { return _Sources; }
            set { _Sources = value; }
        }

        private string _ServiceKind;
        public string ServiceKind
        {
            get { return _ServiceKind; }
            set { _ServiceKind = value; }
        }

        private string _ServiceState;
        public string ServiceState
        {
            get { return _ServiceState; }
            set { _ServiceState = value; }
        }

        /// <summary>
        /// Carries the sort key as a plain string; how it is interpreted is left to the code that
        /// reads it.
        /// </summary>
        private string _OrderBy;
        public string OrderBy
        {
            get { return _OrderBy; }
            set { _OrderBy = value; }
        }

        /// <summary>
        /// Both paging values default to 0 and take any int. Nothing here checks that the size is
        /// positive or says whether the index counts from 0 or 1.
        /// </summary>
        private int _pageSize;
        public int pageSize
        {
            get { return _pageSize; }
            set { _pageSize = value; }
        }

        private int _pageindex;
        public int pageindex
        {
            get { return _pageindex; }
            set { _pageindex = value; }
        }

    }
     /// <summary>
    /// 办件查询返回数据
    /// </summary>
    public class ServiceSearchModel : NSEntityBase
    {
        
        /// <summary>
        /// BusinessID and ServicesID are separate properties of different types, and this class
        /// keeps no link between them.
        /// </summary>
        private long _BusinessID;
         public long BusinessID
         {
             get { return _BusinessID; }
             set { _BusinessID = value; }
         }

        private string _ServicesID;
         /// <summary>
         /// 业务ID
         /// </summary>
         public string ServicesID
         {
             get { return _ServicesID; }
             set { _ServicesID = value; }
         }

        private long _PrecinctID;
        public long PrecinctID
        {
            get { return _PrecinctID; }
            set { _PrecinctID = value; }
        }

        private string _PrecinctName;
        public string PrecinctName
        {
            get { return _PrecinctName; }
            set { _PrecinctName = value; }
        }

        private string _ContactAddress;
        public string ContactAddress
        {
            get { return _ContactAddress; }
            set { _ContactAddress = value; }
        }

        private string _ReceptionDate;
        public string ReceptionDate
        {
            get { return _ReceptionDate; }
            set { _ReceptionDate = value; }
        }

        private string _ReceiveUserName;
         public string ReceiveUserName
         {
             get { return _ReceiveUserName; }
             set { _ReceiveUserName = value; }
         }
         /// <summary>
         /// An int rather than a bool, so any integer is accepted; this class does not restrict it
         /// to two values.
         /// </summary>
         private int  _IsDelay;
         /// <summary>
         /// 是否延期
         /// </summary>
         public int IsDelay
         {
             get { return _IsDelay; }
             set { _IsDelay = value; }
         }

         private string _Title;
         /// <summary>
         /// 标题
         /// </summary>
         public string Title
         {
             get { return _Title; }
             set { _Title = value; }
         }

        /// <summary>
        /// The type ID and the type name below are independent, so setting one does not look up or
        /// change the other.
        /// </summary>
        private long _ServiceTypeID;
        public long ServiceTypeID
        {
            get { return _ServiceTypeID; }
            set { _ServiceTypeID = value; }
        }

        private string _ServiceTypeName;
        public string ServiceTypeName
        {
            get { return _ServiceTypeName; }
            set { _ServiceTypeName = value; }
        }
        /// <summary>
        /// 办件流程目录
        /// </summary>
        private string _FlowCatalog;
        public string FlowCatalog
        {
            get { return _FlowCatalog; }
            set { _FlowCatalog = value; }
        }
        /// <summary>
        /// 办理状态
        /// </summary>
        private string _ServiceState;
        public string ServiceState
        {
            get { return _ServiceState; }
            set { _ServiceState = value; }
        }
        /// <summary>
        /// 办理状态名称
        /// </summary>
        private string _ServiceStateName;
        /// <summary>
        /// The state name is stored next to ServiceState rather than derived from it, so the two
        /// can disagree if a caller sets only one.
        /// </summary>
        public string ServiceStateName
        {
            get { return _ServiceStateName; }
            set { _ServiceStateName = value; }
        }

        /// <summary>
        /// 附件ID
        /// </summary>
        private long _ReportPhoto;
        /// <summary>
        /// A single long kept apart from ReportPhotoList below. It is 0 when unset, and neither
        /// value is updated from the other.
        /// </summary>
        public long ReportPhoto
        {
            get { return _ReportPhoto; }
            set { _ReportPhoto = value; }
        }

        /// <summary>
        /// Contact name, phone and content are free strings with no length or format check here.
        /// </summary>
        private string _ContactName;   //联系人姓名
        public string ContactName
        {
            get { return _ContactName; }
            set { _ContactName = value; }
        }

        private string _ContactPhone;   //联系人电话
        public string ContactPhone
        {
            get { return _ContactPhone; }
            set { _ContactPhone = value; }
        }

        private string _Content;     // 办件内容
        public string Content
        {
            get { return _Content; }
            set { _Content = value; }
        }

        /// <summary>
        /// Null until assigned, so code that iterates it must check first.
        /// </summary>
        private List<ReportPhotoList> _ReportPhotoList;
        public List<ReportPhotoList> ReportPhotoList
        {
            get { return _ReportPhotoList; }
            set { _ReportPhotoList = value; }
        }

    }
}
