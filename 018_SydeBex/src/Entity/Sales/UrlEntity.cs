/*
 * Wraps a single file path string as a get/set property, with no checks.
 */
namespace SydeBex.Entity.Sales
{
    public class UrlEntity
    {
        private string _url;

        /// <summary>
        /// 文件路径
        /// </summary>
        public string Url { get { return _url; } set { _url = value; } }
    }
}
