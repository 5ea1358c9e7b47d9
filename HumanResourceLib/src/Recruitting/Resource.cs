namespace HumanResourceLib.Recruitting
{
    /// <summary>
    /// 新闻公告(WEB_Resource，与招聘的 WEB_JobSeeker 同在 WEB_ 表中)：即 AdministrationLib.News.Resource。
    /// </summary>
    public class Resource : AdministrationLib.News.Resource
    {
    }
}
