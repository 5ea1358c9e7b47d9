/*
 * Hold one asset use application: its number, check status, start and return dates, description,
 * return remark, and the applicant's name and department name. Each property reads and writes a
 * private field directly, with no validation or conversion.
 */
using System;

namespace SydeBex.Entity.StorageEntity
{
    public class AssetsUseApply
    {
        private Int64 _id;
        private string _applyUseNo;
        private string _checkStatus;
        private string _startDate;
        /// <summary>
        /// StartDate and ReturnDate are plain strings, so nothing checks their format or that the
        /// return date is not earlier than the start date.
        /// </summary>
        private string _returnDate;
        private string _applyDescription;
        private string _returnRemark;
        /// <summary>
        /// The applicant is held by name only, with no user or department ID, so this type alone
        /// cannot support lookups by ID.
        /// </summary>
        private string _applyUserName;
        private string _applyDepartmentName;

        public Int64 ID
        {
            get { return _id; }
            set { _id = value; }
        }

        public string ApplyUseNo
        {
            get { return _applyUseNo; }
            set { _applyUseNo = value; }
        }
        public string CheckStatus
        {
            get { return _checkStatus; }
            set { _checkStatus = value; }
        }
        public string StartDate
        {
            get { return _startDate; }
            set { _startDate = value; }
        }
        public string ReturnDate
        {
            get { return _returnDate; }
            set { _returnDate = value; }
        }
        public string ApplyDescription
        {
            get { return _applyDescription; }
            set { _applyDescription = value; }
        }

        public string ReturnRemark
        {
            get { return _returnRemark; }
            set { _returnRemark = value; }
        }
        public string ApplyUserName
        {
            get { return _applyUserName; }
            set { _applyUserName = value; }
        }
        public string ApplyDepartmentName
        {
            get { return _applyDepartmentName; }
            set { _applyDepartmentName = value; }
        }
    }
}
