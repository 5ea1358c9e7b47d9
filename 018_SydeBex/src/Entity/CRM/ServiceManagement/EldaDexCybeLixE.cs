/*
 * Plain data holders: EldaDexCybeLixServiceList carries a query made of house IDs with a page size
 * and page number, EldaDexCybeLixServiceListE carries one row of a service list with its file
 * list, and EldaDexCybeLixServiceStatisticsE carries per-house counters. The classes share no
 * state and never call each other. The only logic is satisfactionPercent, which builds a
 * percentage string from accomplishCount and satisfactionCount each time it is read. Every other
 * member is a get/set pair that stores what it is given without checks.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization.Json;
using COSystemLib;
using COSystemLib.Base;
using System.Data.SqlClient;
using SydeBex.Entity.CRM;
namespace SydeBex.Entity.CRM.ServiceManagement
{
    public class EldaDexCybeLixServiceList
    {
        /// <summary>
        /// Stays null until a list is assigned; nothing here removes duplicate or zero IDs.
        /// </summary>
        private List<long> _Data;

        /// <summary>
        /// houseIds
        /// </summary>
        public List<long> houseIds
        {
            get { return _Data; }
            set { _Data = value; }
        }

        /// <summary>
        /// pageSize and pageNum are stored as given; zero or negative values are not rejected here,
        /// so any range rule belongs to the code that reads them.
        /// </summary>
        private int _pageSize;

        /// <summary>
        /// pageSize
        /// </summary>
        public int pageSize
        {
            get { return _pageSize; }
            set { _pageSize = value; }
        }

        private int _pageNum;

        /// <summary>
        /// pageNum
        /// </summary>
        public int pageNum
        {
            get { return _pageNum; }
            set { _pageNum = value; }
        }
    }

    /// <summary>
    /// Inherits from NSEntityBase; nothing in this class overrides or calls into the base.
    /// </summary>
    public class EldaDexCybeLixServiceListE : COSystemLib.Base.NSEntityBase
    {
        private long _id;
        /// <summary>
        /// id
        /// </summary>
        public long id
        {
            get { return _id; }
            set { _id = value; }
        }

        private string _title;

        /// <summary>
        /// title
        /// </summary>
        public string title
        {
            get { return _title; }
            set { _title = value; }
        }

        private string _servicesNo;

        /// <summary>
        /// servicesNo
        /// </summary>
        public string servicesNo
        {
            get { return _servicesNo; }
            set { _servicesNo = value; }
        }

        private string _houseName;

        /// <summary>
        /// houseName
        /// </summary>
        public string houseName
        {
            get { return _houseName; }
            set { _houseName = value; }
        }

        /// <summary>
        /// Dates in this row are kept as text, so their format is whatever the filling code wrote;
        /// no parsing or date check happens here.
        /// </summary>
        private string _serviceDelayDate;
        /// <summary>
        /// serviceDelayDate
        /// </summary>
        public string serviceDelayDate
        {
            get { return _serviceDelayDate; }
            set { _serviceDelayDate = value; }
        }

        private string _serviceStatusName;
        /// <summary>
        /// serviceStatusName
        /// </summary>
        public string serviceStatusName
        {
            get { return _serviceStatusName; }
            set { _serviceStatusName = value; }
        }

        private string _contactName;
        /// <summary>
        /// contactName
        /// </summary>
        public string contactName
        {
            get { return _contactName; }
            set { _contactName = value; }
        }

        private string _createDatetime;
        /// <summary>
        /// createDatetime
        /// </summary>
        public string createDatetime
        {
            get { return _createDatetime; }
            set { _createDatetime = value; }
        }

        private string _serviceTypeName;
        /// <summary>
        /// serviceTypeName
        /// </summary>
        public string serviceTypeName
        {
            get { return _serviceTypeName; }
            set { _serviceTypeName = value; }
        }

        /// <summary>
        /// Stored independently of fileList; nothing in this class keeps the ID and the list in
        /// step.
        /// </summary>
        private long _ReportPhotoID;
        public long ReportPhotoID
        {
            get { return _ReportPhotoID;}
            set { _ReportPhotoID = value; }
        }

        /// <summary>
        /// Null until assigned, so readers must handle a missing list as well as an empty one.
        /// </summary>
        private List<QWReportPhotoList> _fileList;

        public List<QWReportPhotoList> fileList
        {
            get { return _fileList; }
            set { _fileList = value; }
        }
    }

    /// <summary>
    /// 维护统计
    /// </summary>
    public class EldaDexCybeLixServiceStatisticsE
    {

        private long _id;
        public long id
        {
            get { return _id; }
            set { _id = value; }
        }

        private long _houseId;
        /// <summary>
        /// 房间编码
        /// </summary>
        public long houseId
        {
            get { return _houseId; }
            set { _houseId = value; }
        }

        /// <summary>
        /// repairCount and complaintCount are kept as text, unlike the long counters below, so
        /// callers format or parse these two values themselves.
        /// </summary>
        private string _repairCount;
        /// <summary>
        /// repairCount
        /// </summary>
        public string repairCount
        {
            get { return _repairCount; }
            set { _repairCount = value; }
        }

        private string _complaintCount;
        /// <summary>
        /// complaintCount
        /// </summary>
        public string complaintCount
        {
            get { return _complaintCount; }
            set { _complaintCount = value; }
        }

        private long _totalCount;
        /// <summary>
        /// totalCount
        /// </summary>
        public long totalCount
        {
            get { return _totalCount; }
            set { _totalCount = value; }
        }

        private long _accomplishCount;
        /// <summary>
        /// accomplishCount
        /// </summary>
        public long accomplishCount
        {
            get { return _accomplishCount; }
            set { _accomplishCount = value; }
        }

        /// <summary>
        /// Nothing caps this at accomplishCount, so satisfactionPercent can go above 100% when
        /// satisfactionCount is the larger value.
        /// </summary>
        private long _satisfactionCount;
        /// <summary>
        /// satisfactionCount
        /// </summary>
        public long satisfactionCount
        {
            get { return _satisfactionCount; }
            set { _satisfactionCount = value; }
        }

        /// <summary>
        /// satisfactionPercent
        /// </summary>
        public string satisfactionPercent
        {
            // Computed on each read and never stored, so it always reflects the current counters.
            get
            {
                // With no completed items the result is fixed at 100%, which also avoids dividing
                // by zero.
                if (accomplishCount == 0)
                {
                    return "100%";
                }
                else
                {
                    // Multiplying by 100.0 makes the division floating-point, so fractions are
                    // kept instead of being cut off by long division; the quotient then passes
                    // through PublicFuction.CNullToDec and is rounded to two places. Example:
                    // satisfactionCount 2 and accomplishCount 3 give 200.0 / 3 = 66.666…, which
                    // rounds to 66.67, so the result is 66.67%. ToString uses the current culture,
                    // so the decimal separator can vary.
                    return Math.Round(PublicFuction.CNullToDec((satisfactionCount * 100.0) / accomplishCount), 2).ToString() + "%";
                }
            }
        }
    }
}
