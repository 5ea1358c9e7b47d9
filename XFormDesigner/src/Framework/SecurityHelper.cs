using System;
using COSystemLib.Base;

namespace XFormDesigner.Framework
{
    /// <summary>
    /// The token with which a link opens a BPM task page: the task ID and the time it was made,
    /// encrypted with the program's own Encrypt, so that the BPM site can read both back.
    /// </summary>
    public static class SecurityHelper
    {
        public static string GenToken(string taskID)
        {
            return PublicFuction.Encrypt(taskID + "|" + DateTime.Now.ToString("yyyyMMddHHmmss"));
        }
    }
}
