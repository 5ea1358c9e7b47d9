using System;

namespace OnlineServiceLib.GlobalVar
{
    /// <summary>
    /// These codes are strings, but OnlineServiceEmail passes them through Convert.ToInt32, so they
    /// must stay numeric.
    /// </summary>
    public class SystemParamType
    {
        /// <summary>
        /// 问题状态参数类型
        /// </summary>
        public const String PQuestState = "95000010";

        /// <summary>
        /// 产品基础信息
        /// </summary>
        public const String PBase = "95000005";

        /// <summary>
        /// 提醒相关人员邮箱地址
        /// </summary>
        public const String PToEmailAddress = "95000015";
    }
}
