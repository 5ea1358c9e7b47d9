/*
 * Builds a permission set from a menu id. It always returns a plain AuthorityBase, never a
 * subclass, so GetSpecialRole does nothing for objects made here.
 */
using CO.Framework;
using COSystemLib;
using COSystemLib.Base;
using Obtelix.Common.Log;

namespace SydeBex.Authority
{
    /// <summary>
    /// 权限工厂类
    /// </summary>
    public static class AuthorityFactory
    {
        /// <summary>
        /// 获取当前权限
        /// </summary>
        /// <param name="menuid">菜单ID</param>
        /// <returns>权限类</returns>
        public static AuthorityBase Create(string menuid)
        {
            AuthorityBase result = null;
            result = new AuthorityBase(menuid);
            return result;
        }
    }
}
