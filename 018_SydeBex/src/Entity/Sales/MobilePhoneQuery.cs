/*
 * Carries one mobile phone number as a string, null until set, with no format checking.
 */
namespace SydeBex.Entity.Sales
{
    public class MobilePhoneQuery
    {
        private string mobilePhone;//手机号码

        /// <summary>
        /// 手机号码
        /// </summary>
        public string MobilePhone
        {
            get { return mobilePhone; }
            set { mobilePhone = value; }
        }
    }
}
