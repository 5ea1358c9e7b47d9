/*
 * Holds zero-based paging and sort settings and turns them into the inclusive row-number range
 * that CommonDao.GetList filters on.
 */
using System.Web;

namespace ObteLix.Project.Common
{
    public class Pager
    {
        private const string ORDERBY = "ID";

        public int PageSize { get; set; }

        public int CurrentPage { get; set; }

        public string OrderBy  { get; set; }

        public int Begin
        {
            get
            {
                // PageSize 20 gives 1 for CurrentPage 0 and 41 for CurrentPage 2.
                return (CurrentPage * PageSize) + 1;
            }
        }

        public int End
        {
            get
            {
                return PageSize * (CurrentPage + 1);
            }
        }

        public Pager(int pageSize, int currentPage, string order)
            : this(pageSize, currentPage, order, "")
        {

        }

        public Pager(int pageSize, int currentPage, string orderby,string indexName)
        {
            // Invalid values leave both at 0, so Begin is 1, End is 0 and no rows match.
            if (pageSize > 0 && currentPage >= 0)
            {
                PageSize = pageSize;
                CurrentPage = currentPage;
            }

            // An empty sort falls back to "ID".
            if (!string.IsNullOrEmpty(orderby))
                OrderBy = orderby;
            else
                OrderBy = ORDERBY;
        }
    }
}
