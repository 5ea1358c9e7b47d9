/*
 * Carries the input for a charge-detail transfer: a billing period as two date strings, the
 * operator ID, a string of detail IDs, a transfer amount and database-access settings. All of them
 * are plain get/set properties over private fields.
 */
using System;
namespace SydeBex.Entity.Charge
{
    /// <summary>
    /// 账单详情-转赠
    /// </summary>
    public class ChargeDetailSplitE_Req
    {
        //账期起始
        private string _startDate;

        public string StartDate
        {
            get { return _startDate; }
            set { _startDate = value; }
        }

        //账期截止
        private string _endDate;

        public string EndDate
        {
            get { return _endDate; }
            set { _endDate = value; }
        }

        //UserId
        private Int64 _userID;

        /// <summary>
        /// UserID is an Int64 here, whereas the add and delete requests keep UserID as a string.
        /// </summary>
        public Int64 UserID
        {
            get { return _userID; }
            set { _userID = value; }
        }

        //IDS
        private string _ids;

        /// <summary>
        /// The IDs are held as one string exactly as given, with no splitting or parsing here.
        /// </summary>
        public string IDs
        {
            get { return _ids; }
            set { _ids = value; }
        }

        //转赠金额
        private decimal _chargeSum1;

        /// <summary>
        /// The transfer amount is a decimal that defaults to 0. Nothing here ties it to the listed
        /// details or requires it to be positive.
        /// </summary>
        public decimal ChargeSum1
        {
            get { return _chargeSum1; }
            set { _chargeSum1 = value; }
        }

        //是否使用数据库链接
        private int _usingDBAccess;

        public int UsingDBAccess
        {
            get { return _usingDBAccess; }
            set { _usingDBAccess = value; }
        }

        //DBID
        private string _dbid;

        public string DBID
        {
            get { return _dbid; }
            set { _dbid = value; }
        }
    }
}
