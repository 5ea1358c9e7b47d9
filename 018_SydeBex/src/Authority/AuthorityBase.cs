/*
 * Holds the permission set for one menu: five boolean flags for read, add, modify, delete and
 * print, plus an untyped slot for role-specific data. The constructor copies the flags from a
 * COSystemLib AuthorizationNoMsg built with the menu id. It then calls the virtual GetSpecialRole
 * hook, so a subclass can fill Specials after the flags are already set. AuthorityFactory builds
 * instances of it.
 */
using Obtelix.Common.Log;
using Obtelix.Model;
using Obtelix.Service.Mobile.Service;
using COSystemLib.Base;
using COSystemLib;
using CO.Framework;
using LogHelper;
using Obtelix.Service.Mobile.Entity;
using BPM.Client;

namespace SydeBex.Authority
{
    /// <summary>
    /// 权限基类
    /// </summary>
    public class AuthorityBase
    {
        private bool _read;//读权限
        private bool _add;//增权限
        private bool _modify;//改权限
        private bool _delete;//删权限
        private bool _print;//打印权限
        /// <summary>
        /// Typed as object so each subclass can store its own shape. It stays null unless a
        /// GetSpecialRole override sets it, so readers must cast it and check for null.
        /// </summary>
        private object _special;//特殊角色权限 具体类型在继承类中说明

        /// <summary>
        /// 读权限
        /// </summary>
        public bool Read
        {
            get
            {
                return _read;
            }
            set
            {
                _read = value;
            }
        }
        /// <summary>
        /// 增权限
        /// </summary>
        public bool Add
        {
            get
            {
                return _add;
            }
            set
            {
                _add = value;
            }
        }
        /// <summary>
        /// 改权限
        /// </summary>
        public bool Modify
        {
            get
            {
                return _modify;
            }
            set
            {
                _modify = value;
            }
        }
        /// <summary>
        /// 删权限
        /// </summary>
        public bool Delete
        {
            get
            {
                return _delete;
            }
            set
            {
                _delete = value;
            }
        }
        /// <summary>
        /// 打印权限
        /// </summary>
        public bool Print
        {
            get
            {
                return _print;
            }
            set
            {
                _print = value;
            }
        }
        /// <summary>
        /// 特殊角色权限
        /// </summary>
        public object Specials
        {
            get
            {
                return _special;
            }
            set
            {
                _special = value;
            }
        }
        /// <summary>
        /// 根据菜单ID获取权限信息
        /// </summary>
        /// <param name="menuid">菜单ID</param>
        public AuthorityBase(string menuid)
        {
            // A null or empty id skips the lookup entirely. Every flag keeps its default of false,
            // Specials stays null, and no exception is raised.
            if (!string.IsNullOrEmpty(menuid))
            {
                COSystemLib.Base.AuthorizationNoMsg AuthO = new COSystemLib.Base.AuthorizationNoMsg(menuid);
                this.Read = AuthO.Read;
                this.Add = AuthO.Add;
                this.Modify = AuthO.Modify;
                this.Delete = AuthO.Delete;
                this.Print = AuthO.Print;

                // Called after the flags are copied, so an override can read them. Because the
                // call comes from the base constructor, an override runs before the subclass
                // constructor body. It sees the subclass's field initializers but not values
                // assigned in that body.
                GetSpecialRole(menuid);
            }
        }

        /// <summary>
        /// 获取特殊角色权限方法(具体实现请在继承类中)
        /// </summary>
        /// <param name="menuid">菜单ID</param>
        protected virtual void GetSpecialRole(string menuid)
        {

        }
    }
}
