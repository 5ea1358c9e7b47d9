namespace ObteLix.BI.Global.BusinessScale
{
    /// <summary>
    /// 区域状态枚举
    /// </summary>
    public enum EPrecinctManageState
    {
        /// <summary>
        /// 未知
        /// </summary>
        Unknow = 0,
        /// <summary>
        /// 管理
        /// </summary>
        Manage = 1,
        /// <summary>
        /// 待进
        /// </summary>
        WaitForManage = 2,
        /// <summary>
        /// 已退
        /// </summary>
        Exit = 3,
        /// <summary>
        /// 全部
        /// </summary>
        All = 4
    }

    /// <summary>
    /// 区域是否本年度正常退出枚举
    /// </summary>
    public enum EPrecinctIsCurrYearExit
    {
        /// <summary>
        /// 未知
        /// </summary>
        UnKnow = 0,
        /// <summary>
        /// 是
        /// </summary>
        Yes = 1,
        /// <summary>
        /// 否
        /// </summary>
        No = 2
    }

    /// <summary>
    /// 区域是否本年度进枚举
    /// </summary>
    public enum EPrecinctIsCurrYearAdd
    { 
        /// <summary>
        /// 未知
        /// </summary>
        UnKnow = 0, 
        /// <summary>
        /// 是
        /// </summary>
        Yes = 1,
        /// <summary>
        /// 否
        /// </summary>
        No = 2
    }
}
