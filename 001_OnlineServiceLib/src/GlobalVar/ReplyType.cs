namespace OnlineServiceLib.GlobalVar
{
    /// <summary>
    /// 对话类型
    /// </summary>
    public enum ReplyType
    {
        /// <summary>
        /// Unknow (-1) is a sentinel value. Real reply types use 0 to 2.
        /// </summary>
        Unknow=-1,//未知

        Normal = 0,//正常对话
 
        SiteAdmin = 1,//站点管理员处理类型

        ObteLixServicer = 2,//服务商工作人员处理类型

    }
}
