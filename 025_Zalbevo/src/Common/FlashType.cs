namespace Zalbevo.Common
{
    /// <summary>
    /// 处理方式
    /// </summary>
    public enum FlashType
    {
        /// <summary>
        /// 重命名
        /// </summary>
        RENAME = 0,
        /// <summary>
        /// Sits between RENAME and REPLACE with no description of its own.
        /// </summary>
        RENAMEIFBEGIN = 1,
        /// <summary>
        /// 替换
        /// </summary>
        REPLACE = 2
    }
}
