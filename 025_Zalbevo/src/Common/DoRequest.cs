using System.Web;

namespace Zalbevo.Common
{
    /// <summary>What the module reads of the current request and site.</summary>
    public class DoRequest
    {
        /// <summary>The site's virtual root without a trailing slash ("" at the server's root).</summary>
        public static string GetRootPath
        {
            get
            {
                string root = HttpRuntime.AppDomainAppVirtualPath;
                if (string.IsNullOrEmpty(root) && HttpContext.Current != null)
                {
                    root = HttpContext.Current.Request.ApplicationPath;
                }
                return (root ?? string.Empty).TrimEnd('/');
            }
        }
    }
}
