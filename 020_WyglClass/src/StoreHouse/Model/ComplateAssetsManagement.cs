/*
 * Plain data holder for one completion record of an asset management request. It has get/set
 * properties over private fields, with no logic and no base class.
 */
using System;

namespace WyglClass.StoreHouse.Model
{
    public class ComplateAssetsManagement
    {
        private long _id;

        public long ID
        {
            get { return _id; }
            set { _id = value; }
        }
        private string _managementComplateNo;

        public string ManagementComplateNo
        {
            get { return _managementComplateNo; }
            set { _managementComplateNo = value; }
        }
        private long _adminUserID;

        public long AdminUserID
        {
            get { return _adminUserID; }
            set { _adminUserID = value; }
        }
        private long _managementApplyID;

        public long ManagementApplyID
        {
            get { return _managementApplyID; }
            set { _managementApplyID = value; }
        }
        /// <summary>
        /// Integer code for the management way. This class defines no values for it and checks
        /// none.
        /// </summary>
        private int _managementWay;

        public int ManagementWay
        {
            get { return _managementWay; }
            set { _managementWay = value; }
        }
        private string _complateDescription;

        public string ComplateDescription
        {
            get { return _complateDescription; }
            set { _complateDescription = value; }
        }
        private long _startUserID;

        public long StartUserID
        {
            get { return _startUserID; }
            set { _startUserID = value; }
        }
        /// <summary>
        /// DepartmentID is a string here, while the other IDs in this class are long. Callers must
        /// pass it as text.
        /// </summary>
        private string _departmentID;

        public string DepartmentID
        {
            get { return _departmentID; }
            set { _departmentID = value; }
        }
        /// <summary>
        /// Reads as DateTime.MinValue until a start date is assigned.
        /// </summary>
        private DateTime _startDate;

        public DateTime StartDate
        {
            get { return _startDate; }
            set { _startDate = value; }
        }
        /// <summary>
        /// Stays 0 until assigned, because a long field defaults to 0.
        /// </summary>
        private long _fileID;

        public long FileID
        {
            get { return _fileID; }
            set { _fileID = value; }
        }
    }
}
