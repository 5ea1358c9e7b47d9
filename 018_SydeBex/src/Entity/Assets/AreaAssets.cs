/*
 * Holds the criteria for an area-assets query: property type, year, and a page size and page
 * index. Each value sits in a private field behind a plain get/set property, with no checks.
 */
using System;

namespace SydeBex.Entity.Assets
{
    public class AreaAssets
    {
        /// <summary>
        /// The property type is kept as a string, so type codes are held as text rather than
        /// numbers.
        /// </summary>
        private String _houseType;
        private String _year;
        /// <summary>
        /// Both paging values are 0 until set, and nothing here requires them to be positive.
        /// </summary>
        private int _pageSize;
        private int _pageIndex;
        /// <summary>
        /// 物业类型：1 住宅 2 商办 3 地下室车位
        /// </summary>
        public String houseType
        {
            get { return _houseType; }
            set { _houseType = value; }
        }
        /// <summary>
        /// 年度
        /// </summary>
        public String year
        {
            get { return _year; }
            set { _year = value; }
        }
        /// <summary>
        /// 每页大小
        /// </summary>
        public int pageSize
        {
            get { return _pageSize; }
            set { _pageSize = value; }
        }
        /// <summary>
        /// 当前页
        /// </summary>
        public int pageIndex
        {
            get { return _pageIndex; }
            set { _pageIndex = value; }
        }
    }
}
