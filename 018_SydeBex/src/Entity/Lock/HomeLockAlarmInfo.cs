namespace SydeBex.Entity.Lock
{
    /// <summary>
    /// One alarm record for a lock; GPRSFlag is the string "0" or "1" rather than a number.
    /// </summary>
    public class HomeLockAlarmInfo: HomeLock
    {
        /// <summary>
        /// 异常类型
        /// </summary>
        public int InfoType { get; set; }

        /// <summary>
        /// 异常类型名称
        /// </summary>
        public string InfoTypeName { get; set; }

        /// <summary>
        /// 报警等级
        /// </summary>
        public int InfoLevel { get; set; }

        /// <summary>
        /// 异常状态
        /// </summary>
        public int InfoStatus { get; set; }

        /// <summary>
        /// 异常状态名称
        /// </summary>
        public string InfoStatusName { get; set; }

        /// <summary>
        /// 联动标识：0-没有联动报警，1-联动报警
        /// </summary>
        public string GPRSFlag { get; set; }

        /// <summary>
        /// 日期
        /// </summary>
        public string AlarmDate { get; set; }
    }
}
