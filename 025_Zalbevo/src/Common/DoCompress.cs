/*
 * Declares an empty class whose only member is a parameterless constructor.
 */
using System.Web;
using System.IO.Compression;

namespace Zalbevo.Common
{
    public class DoCompress
    {
        public DoCompress()
        { }
    }
}
