namespace OnlineServiceLib.GlobalVar
{
    /// <summary>
    /// 角色类型
    /// </summary>
    public enum RoleType
    {
        /// <summary>
        /// Utility.GetCurrRoleType never returns Unknow. It falls back to Normal.
        /// </summary>
        Unknow = -1,//未知类型

        Normal = 0,//每个管理活动的角色类型

        WYGLSiteAdmin=1,//某个物业公司的管理员

        ObteLixServicer=2//服务商工作人员
    }
}
