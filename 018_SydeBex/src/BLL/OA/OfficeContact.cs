/*
 * Holds contact-search criteria (keyword, department and paging) and runs the search. Search turns
 * the zero-based PageIndex and PageSize into a one-based, inclusive row window. It then fetches
 * the matching contacts from AdministrationLib's Contact query and passes the table and the window
 * bounds to NSList.
 */
using Obtelix.Public.Base;
using Obtelix.OA.Logic;
using Obtelix.OA.Entity;
using System.Data;
using COSystemLib.Base;
using SydeBex.Entity.OA;

namespace SydeBex.BLL.OA
{
    /// <summary>
    /// 办公联系人
    /// </summary>
    public class OfficeContact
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

        private string _departmentId;
        /// <summary>
        /// 部门ID
        /// </summary>
        public string DepartmentId 
        {
            get { return _departmentId; }
            set { _departmentId = value; }
        }


        private int _pageIndex;
        /// <summary>
        /// 当前页码
        /// </summary>
        public int PageIndex
        {
            get { return _pageIndex; }
            set { _pageIndex = value; }
        }

        private int _pageSize;
        /// <summary>
        /// 每页条数
        /// </summary>
        public int PageSize
        {
            // An unset, zero or negative page size falls back to 20, so Search never derives a
            // zero-width window.
            get { return _pageSize > 0 ? _pageSize : 20; }
            set { _pageSize = value; }
        }


        public NSList<OfficeContactE> Search()
        {
            // PageIndex is zero-based: PageIndex 2 with PageSize 20 gives min 41 and max 60.
            int min = PageIndex * PageSize + 1;
            int max = (PageIndex + 1) * PageSize;
            // The query receives only department and keyword, so the table holds every match; the
            // window is applied only through the bounds handed to NSList.
            DataTable dt = new AdministrationLib.Public.Contact().Query(DepartmentId, Keyword);
            NSList<OfficeContactE> ret = new NSList<OfficeContactE>(dt, min, max);
            return ret;

        }
    }
}
