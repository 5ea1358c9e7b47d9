/*
 * Hold one asset return entry: its number, check status, start date, remark, and the starting
 * user's ID and name. Each value sits in a private field behind a property that stores it
 * unchanged. No member checks its input, so every string starts as null until set.
 */
using System;

namespace SydeBex.Entity.StorageEntity
{
    public class AssetsReturnList
    {
        private Int64 _id;
        private string _returnNo;
        private string _checkStatus;
        private string _startDate;
        private string _remark;
        /// <summary>
        /// StartUserId is text while ID is Int64, so the two cannot be used in place of each other
        /// without conversion.
        /// </summary>
        private string _startUserId;
        private string _startUserName;

        public Int64 ID
        {
            get { return _id; }
            set { _id = value; }
        }
        public string ReturnNo
        {
            get { return _returnNo; }
            set { _returnNo = value; }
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
        public string Remark
        {
            get { return _remark; }
            set { _remark = value; }
        }
        public string StartUserId
        {
            get { return _startUserId; }
            set { _startUserId = value; }
        }
        public string StartUserName
        {
            get { return _startUserName; }
            set { _startUserName = value; }
        }
    }
}
