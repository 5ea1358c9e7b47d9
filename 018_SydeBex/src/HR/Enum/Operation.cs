namespace SydeBex.HR.Enum
{
    /// <summary>
    /// 人事流程回调的操作值（Package.cs 中同一判断写作 IsVerify != 1 与 ActionCode == 2）
    /// </summary>
    public enum Operation
    {
        /// <summary>
        /// IsVerify 为 1：流程只做校验，不落地数据
        /// </summary>
        Verify_Disable = 1,
        /// <summary>
        /// ActionCode 为 2：流程结束且同意，新增数据
        /// </summary>
        ADD = 2
    }
}
