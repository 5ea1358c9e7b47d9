/*
 * Returns one user's month of work-check records: the user's id, name and account, plus a list of
 * WorkCheckRecord entries. Each entry holds a date, a named time type with its type code, and an
 * hour count.
 */
using System.Collections.Generic;

namespace SydeBex.Entity.HR.WorkCheck
{
    public class HR_WorkCheckInForByMonthForReponse
    {
       private long userID;
        public long UserID
        {
            get { return userID; }
            set { userID = value; }
        }
        private string userName;
        public string UserName
        {
            get { return userName; }
            set { userName = value; }
        }
        private string account;
        public string Account
        {
            get { return account; }
            set { account = value; }
        }
        /// <summary>
        /// WorkCheck is a public field, not a property, and it starts as an empty list so callers
        /// can Add without a null check. Reflection that reads only properties will not see it.
        /// </summary>
        public List<WorkCheckRecord> WorkCheck = new List<WorkCheckRecord>();
    }
    /// <summary>
    /// 记录结果
    /// </summary>
    public class WorkCheckRecord
    {
        private string checkDate;
        /// <summary>
        /// 日期YYYY-MM-DD
        /// </summary>
        public string CheckDate { get { return checkDate; } set { checkDate = value; } }
        private string workCheckName;
        /// <summary>
        /// 时间类型名称
        /// </summary>
        public string WorkCheckName { get { return workCheckName; } set { workCheckName = value; } }
        private decimal number;
        /// <summary>
        /// 小时数
        /// </summary>
        public decimal Number { get { return number; } set { number = value; } }
        /// <summary>
        /// TypeID and WorkCheckName are stored separately, so nothing here keeps the code and its
        /// name in step.
        /// </summary>
        private int typeID;
        /// <summary>
        /// 类型编码
        /// </summary>
        public int TypeID { get { return typeID; } set { typeID = value; } }
        
    }
}
