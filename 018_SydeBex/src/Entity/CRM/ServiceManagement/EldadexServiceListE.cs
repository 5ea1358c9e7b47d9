/*
 * Holds one row of a service list for display: numeric IDs and a type number, text for the room,
 * reception date and user, title, content and state, and a list of report photos. Numeric fields
 * start at 0, and the strings and the photo list start at null, so an unfilled row reads as zeros
 * and nulls instead of failing. There is no logic, and every property reads and writes its backing
 * field directly.
 */
using System.Collections.Generic;
using System.Runtime.Serialization.Json;
using COSystemLib;
using COSystemLib.Base;
using System.Data.SqlClient;
using SydeBex.Entity.CRM;
namespace SydeBex.Entity.CRM.ServiceManagement
{
    public class EldadexServiceListE
    {
        #region 属性定义

        /// <summary>
        /// Zero here and in _ID and _ServiceTypeID is the value a row holds before anything sets
        /// it.
        /// </summary>
        private long _ReportPhotoID = 0;
        private string _CustomerRoomName;
        /// <summary>
        /// The reception date is text, not a DateTime, so its format depends on whoever fills it
        /// and no date check happens here.
        /// </summary>
        private string _ReceptionDate;
        private string _ReceptionUserName;
        private long _ID = 0;
        private int _ServiceTypeID = 0;
        private string _ServiceTypeName;
        private string _Title;
        private string _Content;
        /// <summary>
        /// _ServiceStateName and _ServiceState are set independently; nothing here keeps the name
        /// matching the state value.
        /// </summary>
        private string _ServiceStateName;
        private string _ServiceState;
        /// <summary>
        /// The service number is text and separate from the numeric _ID; the two are not tied
        /// together here.
        /// </summary>
        private string _ServicesID;
        /// <summary>
        /// Null until assigned; holds QWReportPhotoList items, each carrying a file name, a URL and
        /// two IDs.
        /// </summary>
        private List<QWReportPhotoList> _ReportPhotoList;
        #endregion

        #region 构造

        /// <summary>
        /// 构造
        /// </summary>
        public EldadexServiceListE()
        {
        }
        #endregion

        #region 属性

        /// <summary>
        /// 客户报修图片ID
        /// </summary>
        public long ReportPhotoID
        {
            get { return _ReportPhotoID; }
            set { _ReportPhotoID = value; }
        }

        /// <summary>
        /// 客户房间
        /// </summary>
        public string CustomerRoomName
        {
            get { return _CustomerRoomName; }
            set { _CustomerRoomName = value; }
        }

        /// <summary>
        /// 报修时间
        /// </summary>
        public string ReceptionDate
        {
            get { return _ReceptionDate; }
            set { _ReceptionDate = value; }
        }

        /// <summary>
        /// 经用人姓名
        /// </summary>
        public string ReceptionUserName
        {
            get { return _ReceptionUserName; }
            set { _ReceptionUserName = value; }
        }

        /// <summary>
        /// 主键
        /// </summary>
        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        /// <summary>
        /// 服务类型编号
        /// </summary>
        public int ServiceTypeID
        {
            get { return _ServiceTypeID; }
            set { _ServiceTypeID = value; }
        }

        /// <summary>
        /// 服务类型名称
        /// </summary>
        public string ServiceTypeName
        {
            get { return _ServiceTypeName; }
            set { _ServiceTypeName = value; }
        }
        /// <summary>
        /// 服务编号
        /// </summary>
        public string ServicesID
        {
            get { return _ServicesID; }
            set { _ServicesID = value; }
        }
        /// <summary>
        /// 标题
        /// </summary>
        public string Title
        {
            get { return _Title; }
            set { _Title = value; }
        }

        /// <summary>
        /// 内容
        /// </summary>
        public string Content
        {
            get { return _Content; }
            set { _Content = value; }
        }

        /// <summary>
        /// 当前状态
        /// </summary>
        public string ServiceStateName
        {
            get { return _ServiceStateName; }
            set { _ServiceStateName = value; }
        }

        /// <summary>
        /// 状态
        /// </summary>
        public string ServiceState
        {
            get { return _ServiceState; }
            set { _ServiceState = value; }
        }

        /// <summary>
        /// 客户报修图片列表
        /// </summary>
        public List<QWReportPhotoList> ReportPhotoList
        {
            get { return _ReportPhotoList; }
            set { _ReportPhotoList = value; }
        }
        #endregion
    }
}
