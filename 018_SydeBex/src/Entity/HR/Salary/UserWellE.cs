namespace SydeBex.Entity.HR.Salary
{
    /// <summary>
    /// 添加谁的绩效表
    /// </summary>
    public class UserWellE
    {
        /// <summary>
        /// Defaults to 0 when not supplied.
        /// </summary>
        public long UserID { get => _userID; set => _userID = value; }
        public string WellName { get => _wellName; set => _wellName = value; }

        /// <summary>
        /// 员工ID
        /// </summary>
        private long _userID;

        /// <summary>
        /// 要计算的绩效名称
        /// </summary>
        private string _wellName;
    }

    /// <summary>
    /// 批量赋值工资单
    /// </summary>
    public class UserWellMutiE
    {
        public long UserID { get => _userID; set => _userID = value; }
        /// <summary>
        /// Kept as a string, so the date format is not checked here; whatever text the caller sends
        /// is passed on as is.
        /// </summary>
        public string StartDate { get => _StartDate; set => _StartDate=value; }
        /// <summary>
        /// Null unless the caller sets it, and an empty array carries no values, so readers must
        /// check both.
        /// </summary>
        public UserWellArrE[] WellArray { get => _wellArray; set => _wellArray = value; }
        private string _StartDate;

        /// <summary>
        /// 数据层ID
        /// </summary>
        private long _userID;

        /// <summary>
        /// 绩效数据
        /// </summary>
        private UserWellArrE[] _wellArray;
    }

    /// <summary>
    /// 需要批量赋值的绩效
    /// </summary>
    public class UserWellArrE
    {
        public long WellID { get => _wellID; set => _wellID = value; }
        public string WellName { get => _wellName; set => _wellName = value; }
        /// <summary>
        /// Stored as text whatever the field's type, so any number parsing happens wherever the
        /// value is applied.
        /// </summary>
        public string WellValue { get => _wellValue; set => _wellValue = value; }

        /// <summary>
        /// 绩效ID
        /// </summary>
        private long _wellID;

        /// <summary>
        /// 字段名
        /// </summary>
        private string _wellName;

        /// <summary>
        /// 字段值
        /// </summary>
        private string _wellValue;
    }
}
