/*
 * Holds the filter and result values for service statistics: customer, service, style catalog,
 * room, precinct and house identifiers, a Summary count, and settings for paging and a time range.
 * It derives from NSEntityBase and only stores values; nothing here applies the paging or the time
 * range.
 */
using COSystemLib.Base;
using System;

namespace SydeBex.Entity.CRM.ServiceManagement
{
    ///<summary>
    ///ServiceStatisticHD
    ///</summary>
    public class ServiceStatisticHD : NSEntityBase
    {
        #region Method

        /// <summary>
        /// GET,SET:CustomerID
        /// </summary>
        private string _customerid;
        /// <summary>
        /// CustomerID, ServicesID and precinctID are strings while CustomerRoomID is Int64, so
        /// these keys follow different comparison rules, and the text keys compare character by
        /// character.
        /// </summary>
        public string CustomerID
        {
            get { return this._customerid; }
            set { this._customerid = value; }
        }

        /// <summary>
        /// GET,SET:Summary
        /// </summary>
        private Int64 _summary;
        /// <summary>
        /// Summary is Int64 and defaults to 0, so an unset summary reads as zero.
        /// </summary>
        public Int64 Summary
        {
            get { return this._summary; }
            set { this._summary = value; }
        }

        /// <summary>
        /// GET,SET:ServicesID
        /// </summary>
        private string _servicesid;
        public string ServicesID
        {
            get { return this._servicesid; }
            set { this._servicesid = value; }
        }

        /// <summary>
        /// GET,SET:StyleCatalog
        /// </summary>
        private string _stylecatalog;
        public string StyleCatalog
        {
            get { return this._stylecatalog; }
            set { this._stylecatalog = value; }
        }

        /// <summary>
        /// GET,SET:CustomerRoomID
        /// </summary>
        private Int64 _customerroomid;
        public Int64 CustomerRoomID
        {
            get { return this._customerroomid; }
            set { this._customerroomid = value; }
        }

        /// <summary>
        /// GET,SET:precinctID
        /// </summary>
        private string _precinctid;
        public string precinctID
        {
            get { return this._precinctid; }
            set { this._precinctid = value; }
        }

        /// <summary>
        /// GET,SET:HouseName
        /// </summary>
        private string _housename;
        /// <summary>
        /// The auto-properties that follow, PageIndex, PageSize, BeginTime and EndTime, have no
        /// named backing fields. BeginTime and EndTime are strings whose format is not checked
        /// here.
        /// </summary>
        public string HouseName
        {
            get { return this._housename; }
            set { this._housename = value; }
        }
         ///<summary>
        ///页索引从0开始计数；如果为-1，系统不启用分页查询
        ///</summary>
        public int PageIndex { get; set; }

        /// <summary>
        /// 每页的总行数
        /// </summary>
        public int PageSize { get; set; }
        /// <summary>
        /// 开始时间
        /// </summary>
        public string BeginTime { get; set; }

        /// <summary>
        /// 结束时间
        /// </summary>
        public string EndTime { get; set; }

        #endregion
    }
}
