/*
 * Declares two plain data holders with no logic. PageInfo carries a page's meta title, keywords,
 * description and body text. UrlInfo carries one map link's address, display text, hover text and
 * a type number. The string fields start as empty strings rather than null, so callers can read
 * them without null checks.
 */
namespace Zalbevo.Common.Tools
{
    /// <summary>
    /// 页面信息
    /// </summary>
    public class PageInfo
    {
        private string _title = "";

        /// <summary>
        /// Meta标题
        /// </summary>
        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }

        private string _keywords = "";

        /// <summary>
        /// Meta关键字
        /// </summary>
        public string Keywords
        {
            get { return _keywords; }
            set { _keywords = value; }
        }

        private string _description = "";

        /// <summary>
        /// Meta描述
        /// </summary>
        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        private string _contents = "";

        /// <summary>
        /// 文章主体内容
        /// </summary>
        public string Contents
        {
            get { return _contents; }
            set { _contents = value; }
        }
    }

    /// <summary>
    /// 地图网址参数
    /// </summary>
    public class UrlInfo
    {
        /// <summary>
        /// The link address is stored as given, with no checks or encoding.
        /// </summary>
        private string _loc = "";

        /// <summary>
        /// 地图网址
        /// </summary>
        public string Loc
        {
            get { return _loc; }
            set { _loc = value; }
        }

        private string _text = "";

        /// <summary>
        /// 显示文字
        /// </summary>
        public string Text
        {
            get { return _text; }
            set { _text = value; }
        }

        private string _title = "";

        /// <summary>
        /// 鼠标提示文字
        /// </summary>
        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }
        
        /// <summary>
        /// Starts at -1 while no type has been assigned; no other values are defined in this class.
        /// </summary>
        private int _loctype = -1;

        /// <summary>
        /// 地图类型
        /// </summary>
        public int Loctype
        {
            get { return _loctype; }
            set { _loctype = value; }
        }
    }
}
