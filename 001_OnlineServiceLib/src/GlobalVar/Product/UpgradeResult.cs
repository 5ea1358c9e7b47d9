/*
 * Upgrade stage outcomes: zero while running, then success or failure.
 */
namespace OnlineServiceLib.GlobalVar.Product
{
    public enum UpgradeResult
    {
        /// <summary>
        /// 执行中
        /// </summary>
        Unknow=0,

        Success=1,

        Failure=2
    }
}
