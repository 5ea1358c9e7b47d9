/*
 * Queries a month of attendance by an account string and a month string. It has no base class and
 * carries no numeric user id.
 */
namespace SydeBex.Entity.HR.WorkCheck
{
    public class HR_WorkCheckInForByMonth
    {
        private string account;
        /// <summary>
        /// 账号
        /// </summary>
        public string Account
        {
            get { return account; }
            set { account = value; }
        }
        private string checkMonth;
        /// <summary>
        /// 月份
        /// </summary>
        public string CheckMonth
        {
            get { return checkMonth; }
            set { checkMonth = value; }
        }
    }
}
