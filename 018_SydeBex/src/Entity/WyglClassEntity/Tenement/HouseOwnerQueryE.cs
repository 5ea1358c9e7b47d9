/*
 * Carries the filters and paging settings for a resident search: a keyword, precinct and house
 * IDs, page size and number, plus source-database options. It has no logic; values pass through
 * unchecked to whatever runs the query.
 */
using System;
using COSystemLib.Base;

namespace SydeBex.Entity.WyglClassEntity.Tenement
{
    /// <summary>
    /// 业主查询实体
    /// </summary>
    public class HouseOwnerQueryE
    {
        private string _keyword;
        /// <summary>
        /// 关键字
        /// </summary>
        public string Keyword
        {
            get { return _keyword; }
            set { _keyword = value; }
        }
        /// <summary>
        /// Int64 IDs default to 0 when unset; whether 0 means "no filter" is not decided here.
        /// </summary>
        private Int64 _precinctID;
        /// <summary>
        /// 小区ID
        /// </summary>
        public Int64 PrecinctID
        {
            get { return _precinctID; }
            set { _precinctID = value; }
        }

        private Int64 _houseID;
        /// <summary>
        /// 房屋ID
        /// </summary>
        public Int64 HouseID
        {
            get { return _houseID; }
            set { _houseID = value; }
        }

        /// <summary>
        /// No lower bound is enforced on PageSize or CurrentPage, so 0 or negative values are
        /// stored as given.
        /// </summary>
        private Int32 _pageSize;
        /// <summary>
        /// 每页行数
        /// </summary>
        public Int32 PageSize
        {
            get { return _pageSize; }
            set { _pageSize = value; }
        }
        private Int32 _currentPage;
        /// <summary>
        /// 当前页
        /// </summary>
        public Int32 CurrentPage
        {
            get { return _currentPage; }
            set { _currentPage = value; }
        }
        /// <summary>
        /// Only 1 is documented, as forcing the query onto the source database; other values have
        /// no stated meaning here.
        /// </summary>
        private Int32 _usingDBAccess;
        /// <summary>
        /// 1.强制要求从原库查询
        /// </summary>
        public Int32 UsingDBAccess
        {
            get { return _usingDBAccess; }
            set { _usingDBAccess = value; }
        }
        /// <summary>
        /// A string ID of the source database, documented for data separation in the subscription
        /// feature; nothing here checks its form.
        /// </summary>
        private string _dBID;
        /// <summary>
        /// 来源数据库ID 用于数据分离(订阅功能)
        /// </summary>
        public string DBID
        {
            get { return _dBID; }
            set { _dBID = value; }
        }
    }
}
