namespace SydeBex.Entity.System
{
    /// <summary>
    /// 枚举： 操作系统类型
    /// 
    /// </summary>
    public enum OSTypeEnum
    {
        /// <summary>
        /// android
        /// </summary>
        Android = 1,
        /// <summary>
        /// 苹果
        /// </summary>
        IOS = 2
    }

    /// <summary>
    /// 枚举： 应用程序类型
    /// 
    /// </summary>
    public enum AppTypeEnum
    {
        /// <summary>
        /// This identifier is a Chinese name, and its value 1 may be stored or sent, so renumbering
        /// it changes stored data.
        /// </summary>
        移动销售 = 1
    }
}
