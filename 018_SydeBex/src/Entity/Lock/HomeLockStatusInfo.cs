namespace SydeBex.Entity.Lock
{
    /// <summary>
    /// Lock snapshot; the DoorLock status pairs are strings, and each AnalogValue only counts when
    /// its matching AnalogValid flag is 1.
    /// </summary>
    public class HomeLockStatusInfo : HomeLock
    {
        /// <summary>
        /// 锁门 0: 未锁 1:门关锁开 2:门开锁开 3:门开锁关 4:上锁 5:开锁(老数据结构)
        /// </summary>
        public string DoorLockStatus { get; set; }

        /// <summary>
        /// 锁门信号状态 2:门开锁开 3:门开锁关 4:上锁 5:开锁(老数据结构)
        /// </summary>
        public string DoorLockValidStatus { get; set; }

        /// <summary>
        /// 自动上锁状态 1:关闭 2:开启(老数据结构)
        /// </summary>
        public string DoorLockStatus1 { get; set; }

        /// <summary>
        /// 自动上锁信号状态(老数据结构)
        /// </summary>
        public string DoorLockValidStatus1 { get; set; }

        /// <summary>
        /// 虚拟卡密开关 1:关 2:开(老数据结构)
        /// </summary>
        public string DoorLockStatus2 { get; set; }

        /// <summary>
        /// 虚拟卡密开关信号(老数据结构)
        /// </summary>
        public string DoorLockValidStatus2 { get; set; }

        /// <summary>
        /// 电池电量有效标识 0:无效 1:有效
        /// </summary>
        public byte AnalogValid1 { get; set; }

        /// <summary>
        /// 电池电量
        /// </summary>
        public decimal AnalogValue1 { get; set; }

        /// <summary>
        /// 温度有效标识 0:无效 1:有效
        /// </summary>
        public byte AnalogValid2 { get; set; }

        /// <summary>
        /// 温度
        /// </summary>
        public decimal AnalogValue2 { get; set; }

        /// <summary>
        /// 湿度有效标识 0:无效 1:有效
        /// </summary>
        public byte AnalogValid3 { get; set; }

        /// <summary>
        /// 湿度
        /// </summary>
        public decimal AnalogValue3 { get; set; }

        /// <summary>
        /// 亮度有效标识 0:无效 1:有效
        /// </summary>
        public byte AnalogValid4 { get; set; }

        /// <summary>
        /// 亮度
        /// </summary>
        public decimal AnalogValue4 { get; set; }

        /// <summary>
        /// 是否有报警
        /// </summary>
        public byte IsHasAlarm { get; set; }

        /// <summary>
        /// 报警内容
        /// </summary>
        public string AlarmContent { get; set; }

        /// <summary>
        /// 状态时间
        /// </summary>
        public string StatusDate { get; set; }

        /// <summary>
        /// 状态类型 0: 报警状态 1: 最新状态
        /// </summary>
        public byte StatusType { get; set; }
    }
}
