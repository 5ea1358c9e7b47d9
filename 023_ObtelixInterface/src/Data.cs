/*
 * Holds a title, name, publish date and URL for one item as plain settable strings, plus a
 * read-only source tag whose getter returns a fixed code.
 */
using COSystemLib.Base;
using COSystemLib.Interface;
using COSystemLib.Log;
using System.Web;
using COSystemLib;
using COSystemLib.Ado;
using static COSystemLib.Util;
using Newtonsoft.Json;

namespace Obtelix.Interface
{
    public class Data
    {
        public string title { get; set; }
        public string name { get; set; }
        public string publish_date { get; set; }
        public string url { get; set; }

        /// <summary>
        /// 来源标识
        /// </summary>
        public string FromThirdSystem
        {
            get { return "YSH"; }
        }
    }
}
