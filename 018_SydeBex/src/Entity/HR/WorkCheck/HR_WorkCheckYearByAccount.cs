/*
 * Carries only an account string, with no base class and no other members.
 */
namespace SydeBex.Entity.HR.WorkCheck
{
    public class HR_WorkCheckYearByAccount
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
    }
}
